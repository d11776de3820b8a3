/*
 * Delegate type that maps a string key to a returned string.
 */
namespace SendTo.Code.Delegates
{
    public delegate string TranslateDelegate(string key);
}
