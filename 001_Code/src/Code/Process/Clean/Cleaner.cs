using System.Diagnostics;

namespace SendTo.Code.Process.Clean
{
    /// <summary>
    /// Dispatches cleanup by transfer mode. Any other mode does nothing.
    /// </summary>
    public static class Cleaner
    {
        /// <summary>
        /// Cleans the tree - removes empty folders, failed ones...
        /// </summary>
        public static void CleanTree()
        {
            if (Program._transferMode == Enums.TransferMode.Upload)
            {
                Local.CleanTree();
            }
            else if (Program._transferMode == Enums.TransferMode.Download)
            {
                Server.CleanTree();
            }
        }

        /// <summary>
        /// Determines if the children of the current object can be cleaned.
        /// </summary>
        /// <returns><c>true</c> if they can be cleaned; otherwise, <c>false</c>.</returns>
        /// <param name="oDMO">Dmo to check.</param>
        public static bool CanBeCleaned(DMO oDMO)
        {
            bool allChildrenCanBeCleaned = true;

            // A Fakeroot is not checked for a report entry, so only its children decide.
            if (oDMO.DmoType != Enums.DmoType.Fakeroot)
            {
                ReportWriter.ReportEntry oRE = oDMO.ReportEntry;

                // An item with no report entry, or with an error, blocks cleaning of itself and of
                // every ancestor.
                if (oRE == null)
                {
                    return false;
                }

                if (oRE.HasError == true)
                {
                    return false;
                }
            }

            DMO[] children = oDMO.GetChildren();

            // Recurses over the whole subtree. A folder with no children can be cleaned if its own
            // entry has no error.
            for (int i = 0; i < children.Length; ++i)
            {
                //we have hit a child that cannot be cleaned (an existing file for ex)
                if (CanBeCleaned(children[i]) == false)
                {
                    return false;
                }
            }

            return allChildrenCanBeCleaned;
        }
    }
}
