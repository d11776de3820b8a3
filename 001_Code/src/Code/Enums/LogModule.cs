/*
 * Lists three log categories, Debug, Error and XFER, valued 0 to 2.
 */
namespace SendTo.Code.Enums
{
    public enum LogModule
    {
        Debug,
        Error,
        XFER
    }
}
