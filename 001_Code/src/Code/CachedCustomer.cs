/*
 * Represents a sync account by user name and server. Equality, the hash code and the == operator
 * against a string all compare the ToString text, so text from a combo box can be matched to an
 * item.
 */
namespace SendTo
{
    /// <summary>
    /// An account a sync can run as, as an item of a combo box.
    /// </summary>
    public class CachedCustomer
    {
        public CachedCustomer(string userName, string server)
        {
            UserName = userName;
            Server = server;
        }

        public string UserName { get; private set; }

        public string Server { get; private set; }

        public static bool operator ==(CachedCustomer customer, string text)
        {
            // The object cast does a reference null check. Written as customer != null, the null
            // would convert to string and call the != overload below, which calls this one again
            // without end. A null customer equals no text, not even null.
            return (object)customer != null && customer.ToString() == text;
        }

        public static bool operator !=(CachedCustomer customer, string text)
        {
            return !(customer == text);
        }

        public override bool Equals(object obj)
        {
            return obj is CachedCustomer && ToString() == obj.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            // For example, user u on server s gives "u @ s (Synchronization)".
            return UserName + " @ " + Server + " (Synchronization)";
        }
    }
}
