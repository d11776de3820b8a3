/*
 * Holds the state of one asynchronous upload of a local DMO within a ProcessJob, tied to its
 * report entry. The constructor gives each upload a fresh Guid and a local start time, while
 * ServerDMO and IsComplete are left to be set later.
 */
using System;

namespace SendTo
{
    public class UploadAsyncState
    {
        public UploadAsyncState(ReportWriter.ReportEntry reportEntry, ProcessJob job, DMO localChild, bool existsOnServer)
        {
            ReportEntry = reportEntry;
            Job = job;
            LocalChild = localChild;
            // IsNew is true when the item did not yet exist on the server.
            IsNew = !existsOnServer;
            Guid = Guid.NewGuid();
            StartTime = DateTime.Now;
        }

        public DMO LocalChild { get; private set; }
        public DMO ServerDMO { get; set; }
        public bool IsNew { get; set; }
        public ReportWriter.ReportEntry ReportEntry { get; private set; }
        public ProcessJob Job { get; private set; }
        public Guid Guid { get; private set; }
        public DateTime StartTime { get; set; }
        public bool IsComplete { get; set; }
    }
}
