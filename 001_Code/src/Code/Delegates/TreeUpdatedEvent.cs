/*
 * Parameterless delegate type returning nothing, usable as an event handler type.
 */
namespace SendTo.Code.Delegates
{
    public delegate void TreeUpdatedEvent();
}
