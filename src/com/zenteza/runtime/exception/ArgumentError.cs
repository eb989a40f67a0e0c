/*
 * Exception thrown when constraint values or serialized constraint state strings cannot be used.
 */
using System;

namespace com.zenteza.runtime.exception
{
    public class ArgumentError : Exception
    {
        public ArgumentError(String s) : base(s) {}

        public ArgumentError(String s, Exception cause) : base(s, cause) {}
    }
}
