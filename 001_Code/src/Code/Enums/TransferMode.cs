/*
 * Transfer direction: Upload is 1 and Download follows as 2, so zero is unused.
 */
namespace SendTo.Code.Enums
{
    public enum TransferMode
    {
        Upload = 1,
        Download,
    }
}
