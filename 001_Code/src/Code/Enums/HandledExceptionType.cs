/*
 * Reasons carried by HandledException; Unknown is zero and the others count up from one in
 * declaration order.
 */
namespace SendTo.Code.Enums
{
    public enum HandledExceptionType
    {
        Unknown = 0,
        ShowHelp,
        MissingArguments,
        CannotCreateServer,
        CannotFindServer,
        StartTrayApplicationOnStartIsFalse,
        InstallAborted,
        ReportRetryAborted
    }
}
