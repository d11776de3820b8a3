/*
 * An exception type whose only constructor passes its message to SendToException.
 */
namespace SendTo.Code.Exceptions
{
    public class DataroomNotFoundException : SendToException
    {
        public DataroomNotFoundException(string message) : base(message) { }
    }
}
