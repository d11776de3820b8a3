/*
 * Abstract base for the exceptions shown; its constructors are protected, so only subclasses can
 * create instances.
 */
using System;

namespace SendTo.Code.Exceptions
{
    public abstract class SendToException : Exception
    {
        protected SendToException() : base() { }
        protected SendToException(string message) : base(message) { }
    }
}
