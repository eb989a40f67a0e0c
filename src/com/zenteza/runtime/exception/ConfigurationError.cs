/*
 * An ApplicationException subtype that carries only a message, with no cause.
 */
using System;

namespace com.zenteza.runtime.exception
{
    public class ConfigurationError : ApplicationException
    {
        public ConfigurationError(String s) : base(s) {}
    }
}
