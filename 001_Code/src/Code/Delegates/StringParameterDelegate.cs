/*
 * Delegate type taking a single string and returning nothing.
 */
namespace SendTo.Code.Delegates
{
    public delegate void StringParameterDelegate(string sValue);
}
