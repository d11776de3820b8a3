/*
 * Sync directions with None as zero and three explicit sync modes.
 */
namespace SendTo.Code.Enums
{
    public enum SyncMethod
    {
        None = 0,
        TwoWaySync = 1,
        OneWaySyncToLocal = 2,
        OneWaySyncToDataroom = 3
    }
}
