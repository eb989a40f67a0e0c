/*
 * Three internal exception types that differ only by name, each passing its message straight to
 * the base Exception constructor.
 */
using System;
using System.Net.Sockets;

namespace com.zenteza.runtime
{
internal class TimedoutWaiting : Exception
{
   internal TimedoutWaiting(string msg) : base(msg){}
}
internal class UnableToConnect : Exception
{
   internal UnableToConnect(string msg) : base(msg){}
}
internal class HttpError : Exception
{
   internal HttpError(string msg) : base(msg){}
}
}
