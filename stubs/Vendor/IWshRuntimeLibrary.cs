// STAND-IN for the Windows Script Host's shell library (IWshRuntimeLibrary, a COM interop assembly of Windows).
// A shortcut is kept as a small text file holding its target, arguments, description and icon, one "Name=value" a line.
namespace IWshRuntimeLibrary
{
    using System.IO;
    using System.Linq;

    public interface IWshShortcut
    {
        string Arguments { get; set; }

        string Description { get; set; }

        string IconLocation { get; set; }

        string TargetPath { get; set; }

        void Save();
    }

    public class WshShellClass
    {
        /// <summary>Opens the shortcut at the path, or a new one if there is none yet.</summary>
        public object CreateShortcut(string pathLink)
        {
            var shortcut = new Shortcut(pathLink);
            if (File.Exists(pathLink))
            {
                var values = File.ReadAllLines(pathLink).Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
                shortcut.TargetPath = values["TargetPath"];
                shortcut.Arguments = values["Arguments"];
                shortcut.Description = values["Description"];
                shortcut.IconLocation = values["IconLocation"];
            }

            return shortcut;
        }

        private class Shortcut : IWshShortcut
        {
            private readonly string path;

            public Shortcut(string path)
            {
                this.path = path;
            }

            public string Arguments { get; set; }

            public string Description { get; set; }

            public string IconLocation { get; set; }

            public string TargetPath { get; set; }

            public void Save()
            {
                File.WriteAllLines(path, new[] { "[Shortcut]", "TargetPath=" + TargetPath, "Arguments=" + Arguments, "Description=" + Description, "IconLocation=" + IconLocation });
            }
        }
    }
}
