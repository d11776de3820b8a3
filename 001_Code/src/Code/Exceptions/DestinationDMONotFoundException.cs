/*
 * SendToException subtype whose only constructor passes its message to the base.
 */
namespace SendTo.Code.Exceptions
{
    public class DestinationDMONotFoundException : SendToException
    {
        public DestinationDMONotFoundException(string message) : base(message) { }
    }
}
