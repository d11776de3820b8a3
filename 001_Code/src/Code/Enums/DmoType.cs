/*
 * DMO kinds with fixed, non-contiguous numeric values; Unknown is zero, so keep each number as it
 * is.
 */
namespace SendTo.Code.Enums
{
    public enum DmoType
    {
        Unknown = 0,
        Dataroom = 2,
        Folder = 3,
        Document = 4,
        Rootfolder = 6,
        Seccat = 27,
        Fakeroot = 99
    }
}
