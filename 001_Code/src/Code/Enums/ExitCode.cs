/*
 * Numbered outcome codes: OK is 0, and the rest follow implicitly as 1 through 7.
 */
namespace SendTo.Code.Enums
{
    public enum ExitCode
    {
        OK = 0,
        UnknownError,
        ArgumentException,
        NoServersConfigured,
        DataroomNotFound,
        DestinationDMONotFound,
        OKWithErrors,
        ServerCannotConnect
    }
}
