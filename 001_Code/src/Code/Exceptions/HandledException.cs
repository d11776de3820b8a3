/*
 * SendToException that also records a HandledExceptionType, given at construction, readable
 * afterward and settable only inside the class.
 */
using SendTo.Code.Enums;

namespace SendTo.Code.Exceptions
{
    public class HandledException : SendToException
    {
        public HandledExceptionType HandledExceptionType { get; private set; }

        public HandledException(string message, HandledExceptionType type)
            : base(message)
        {
            HandledExceptionType = type;
        }
    }
}
