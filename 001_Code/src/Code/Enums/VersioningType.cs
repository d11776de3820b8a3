/*
 * Versioning settings with explicit values: Off 0, Manual 1, Auto 2.
 */
namespace SendTo.Code.Enums
{
    public enum VersioningType
    {
        Off = 0,
        Manual = 1,
        Auto = 2
    }
}
