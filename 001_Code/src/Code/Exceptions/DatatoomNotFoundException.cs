namespace SendTo.Code.Exceptions
{
    public class DatatoomNotFoundException : SendToException
    {
        public DatatoomNotFoundException(string message) : base(message) { }
    }
}
