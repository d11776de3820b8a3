using System.Collections;
using System.Globalization;

namespace SendTo.Code.Cache
{
    /// <summary>
    /// Process-wide counters and caches shared by all jobs. Nothing here takes a lock, so callers
    /// that update them from several threads must serialize access themselves.
    /// </summary>
    public static class GlobalStatics
    {
        /// <summary>
		/// Hold cached DMOs - e.g. the subtree we do not need to iterate over all
		/// files next time.. performance fix.
        /// </summary>
        private static readonly Hashtable dmoCache = new Hashtable();

        private static long totalFilesize;

        private static int totalObjectsToProcess;

        private static int totalObjectsOk;

        private static int totalObjectsFailed;

        /// <summary>
        /// Gets all dmos.
        /// </summary>
        /// <value>All dmos.</value>
        public static Hashtable DMOCache
        {
            get
            {
                return dmoCache;
            }
        }

        /// <summary>
        /// Gets or sets the total filesize to process during GetTree.
        /// </summary>
        /// <value>The filesize of the tree total.</value>
        public static long GetTreeTotalFilesizeToProcess
        {
            get { return totalFilesize; }
            set { totalFilesize = value; }
        }

        /// <summary>
        /// Gets or sets the total objects to process (file + folder).
        /// </summary>
        /// <value>Total Objects to process</value>
        public static int TotalObjectsToProcess
        {
            get { return totalObjectsToProcess; }
            set { totalObjectsToProcess = value; }
        }

        /// <summary>
        /// Gets the total objects (folder + files) processed.
        /// </summary>
        public static int TotalObjectsProcessed
        {
            get
            {
                // Computed each time, not stored. With 7 ok and 2 failed this returns 9, so
                // resetting the two counters also resets this value.
                return TotalObjectsOk + TotalObjectsFailed;
            }
        }

        /// <summary>
        /// Gets or sets the total objects ok.
        /// </summary>
        /// <value>The total objects ok.</value>
        public static int TotalObjectsOk
        {
            get { return totalObjectsOk; }
            set { totalObjectsOk = value; }
        }

        /// <summary>
        /// Gets or sets the total objects failed.
        /// </summary>
        /// <value>The total objects failed.</value>
        public static int TotalObjectsFailed
        {
            get { return totalObjectsFailed; }
            set { totalObjectsFailed = value; }
        }

        public static readonly Hashtable PendingUploads = new Hashtable();

        public static readonly CultureInfo CiDefault;

        static GlobalStatics()
        {
            // InvariantCulture keeps number and date formatting independent of the user's regional
            // settings.
            CiDefault = CultureInfo.InvariantCulture;
        }
    }
}
