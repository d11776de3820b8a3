/*
 * Result codes for transfers and deletes, numbered from Created (zero) to Filtered (eight).
 */
namespace SendTo.Code.Enums
{
    public enum TransferStatus
    {
        Created = 0,
        Updated,
        NotChanged,
        Error,
        DeleteOK,
        DeleteFailed,
        DeleteSkipped,
        OK,
        Filtered,
    }
}
