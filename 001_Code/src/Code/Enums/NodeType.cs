/*
 * Kinds of tree node with explicit values from None (zero) to NoServers (eight).
 */
namespace SendTo.Code.Enums
{
    public enum NodeType
    {
        None = 0,
        System = 1,
        DRC = 2,
        DR = 3,
        DMO = 4,
        Waiting = 5,
        CreateNewServer = 6,
        Error = 7,
        NoServers = 8
    }
}
