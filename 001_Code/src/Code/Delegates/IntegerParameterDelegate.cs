/*
 * Delegate type taking a single int and returning nothing.
 */
namespace SendTo.Code.Delegates
{
    public delegate void IntegerParameterDelegate(int iValue);
}
