/*
 * Exposes three bitmaps by name from the assembly's SendTo.Properties.Resources resource set. The
 * ResourceManager is created on first use and reused after that.
 */
namespace SendTo.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The images of Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return resourceManager ?? (resourceManager = new ResourceManager("SendTo.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static Bitmap folder
        {
            // GetObject returns null for a missing name and a new object for each get. The cast
            // throws if the entry is not a Bitmap.
            get { return (Bitmap)ResourceManager.GetObject("folder"); }
        }

        internal static Bitmap document
        {
            get { return (Bitmap)ResourceManager.GetObject("document"); }
        }

        internal static Bitmap delete
        {
            get { return (Bitmap)ResourceManager.GetObject("delete"); }
        }
    }
}
