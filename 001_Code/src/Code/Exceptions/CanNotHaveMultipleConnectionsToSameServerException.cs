/*
 * Marker exception with no message or data, built only through SendToException's parameterless
 * constructor.
 */
namespace SendTo.Code.Exceptions
{
    public class CanNotHaveMultipleConnectionsToSameServerException : SendToException
    {
        public CanNotHaveMultipleConnectionsToSameServerException()
            : base()
        {
            // Do nothing
        }
    }
}
