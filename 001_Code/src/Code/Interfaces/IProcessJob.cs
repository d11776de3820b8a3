namespace SendTo.Code.Interfaces
{
    /// <summary>
    /// A transfer job, as exported to the MEF container.
    /// </summary>
    public interface IProcessJob
    {
    }
}
