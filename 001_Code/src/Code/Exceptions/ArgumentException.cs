/*
 * Message-only exception under SendToException; shadows System.ArgumentException inside this
 * namespace.
 */
using System;

namespace SendTo.Code.Exceptions
{
    public class ArgumentException : SendToException
    {
        public ArgumentException(string message) : base(message) { }
    }
}
