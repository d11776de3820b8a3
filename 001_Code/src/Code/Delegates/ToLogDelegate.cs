/*
 * Delegate type taking log text and a LogModule and returning a string.
 */
using SendTo.Code.Enums;

namespace SendTo.Code.Delegates
{
    public delegate string ToLogDelegate(string logText, LogModule logModule);
}
