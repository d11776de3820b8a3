using System;
using static SendTo.ReportWriter;
using SendTo.Code.Enums;

namespace SendTo.Code.Process.Clean
{
    public static class Server
    {
        /// <summary>
        /// This function deletes all the Dataroom created folders and its contents on the remote Server system
        /// </summary>
        public static void CleanTree()
        {
            foreach (ProcessJob job in Program._jobs)
            {
                foreach (DMO dmo in job.ServerDMO.GetChildren())
                {
                    ReportEntry entry = new ReportEntry(dmo.Path, string.Empty, dmo.IsFolder);
                    if (Cleaner.CanBeCleaned(dmo))
                    {
                        try
                        {
                            //Actual Delete stuff goes here
                            Delete(dmo);
                            entry.CloseEntry(TransferStatus.DeleteOK, 0L, string.Empty, 0, string.Empty);
                        }
                        catch (Exception ex)
                        {
                            entry.CloseEntry(TransferStatus.DeleteFailed, 0L, string.Empty, 0, ex.Message);
                        }
                    }
                    else
                    {
                        entry.CloseEntry(TransferStatus.DeleteSkipped, 0L, string.Empty, 0, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// This function deletes the remote Dataroom created folders and its contents on the Server
        /// </summary>
        /// <param name="dmo"></param>
        private static void Delete(DMO dmo)
        {
            Util.ToLog("Server.Delete() Going to clean up [ " + dmo + " ] ", LogModule.Debug);
            Program._server.Delete(dmo);
        }
    }
}
