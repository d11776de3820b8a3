using System;
using static SendTo.ReportWriter;
using SendTo.Code.Enums;
using System.IO;

namespace SendTo.Code.Process.Clean
{
    public static class Local
    {
        /// <summary>
        /// This function deletes all the Dataroom created folders and its contents on the local system
        /// </summary>
        public static void CleanTree()
        {
            // Only the top-level children of each job's LocalDMO are judged. One that can be
            // cleaned is deleted along with its whole subtree.
            foreach (ProcessJob job in Program._jobs)
            {
                foreach (DMO dmo in job.LocalDMO.GetChildren())
                {
                    // Every top-level item gets a report entry, whether it is deleted, fails or is
                    // skipped.
                    ReportEntry entry = new ReportEntry(dmo.FullPath, string.Empty, dmo.IsFolder);
                    if (Cleaner.CanBeCleaned(dmo))
                    {
                        try
                        {
                            //Actual Delete stuff goes here
                            Delete(dmo);
                            // A failed deletion is recorded as DeleteFailed and does not stop the
                            // loop.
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
        /// This function deletes a Dataroom created folder with its contents, or a file, on the local system
        /// </summary>
        /// <param name="dmo"></param>
        private static void Delete(DMO dmo)
        {
            Util.ToLog(string.Format("Local.Delete() Going to clean up [ {0} ] ", dmo), LogModule.Debug);
            // Folders are deleted recursively. File.Delete does not throw for a missing file, but
            // Directory.Delete does throw for a missing folder.
            if (dmo.IsFolder)
                Directory.Delete(dmo.FullPath, true);
            else
                File.Delete(dmo.FullPath);
        }
    }
}
