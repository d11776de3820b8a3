using System.Drawing;

namespace SendTo
{
    /// <summary>
    /// This class encapsulates information about the progress of a running job. Can be used by a <see cref="System.ComponentModel.BackgroundWorker"/> to communicate with another counterpage, for example a <see cref="System.Windows.Forms.Form"/> or a <see cref="System.Windows.Controls.Page"/>.
    /// </summary>
    public class RunJobsInformation
    {
       
        /// <summary>
        /// The Total (incremental) Filesize of all files which are to be processed. Needed for the Progress-Bars - but incremental. 
        /// </summary>
        public long TotalFilesizeToProcess { get; set; }

        /// <summary>
        /// Same rule as with <see cref="TotalFilesizeToProcess"/>. But this contains the total size of all files already processed. 
        /// </summary>
        public long TotalFilesizeProcessed { get; set; }

        /// <summary>
        /// Contains the name of the actual DMO which is currently being uploaded. 
        /// </summary>
        public string NameOfCurrentDMO { get; set; }

        /// <summary>
        /// The <see cref="System.Drawing.Image"/> of the current DMO. Usually the display the icon (e.g. as as file, a folder, etc.)
        /// </summary>
        public Image ImageOfCurrentDMO { get; set; }
        
        /// <summary>
        /// The complete Filesize Percentage. Typically used for a Progress Bar.
        /// </summary>
        public decimal? FilesizePercentage { get; set; }
    }
}
