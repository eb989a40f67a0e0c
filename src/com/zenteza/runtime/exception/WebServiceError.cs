/*
 * An Exception subtype that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace com.zenteza.runtime.exception
{
    public class WebServiceError : Exception
    {
        public WebServiceError(String s) : base(s) {}

        public WebServiceError(String s, Exception cause) : base(s, cause) {}
    }
}
