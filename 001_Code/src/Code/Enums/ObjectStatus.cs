/*
 * Object status codes with fixed values 15 to 18; no member has the value zero.
 */
namespace SendTo.Code.Enums
{
    public enum ObjectStatus
    {
        StatusInprogress = 15,
        StatusFrozen = 16,
        StatusDeepfrozen = 17,
        StatusContentfrozen = 18
    }
}
