using System;
using Brainloop.Contracts.DataModel;

namespace SendTo
{
    public class UploadAsyncState
    {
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
