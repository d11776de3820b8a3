/*
 * Installer that, once installation is committed, starts SendTo.exe from the installed assembly's
 * folder with the "/tray" argument. Any error while launching is swallowed, so it cannot fail the
 * install. Install, Commit and Rollback only defer to the base class.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace SendTo
{
	[RunInstaller(true)]
	public class SendToInstaller : System.Configuration.Install.Installer
	{
		public SendToInstaller()
		{
			Committed += new InstallEventHandler(SendToInstaller_Committed);
		}

		private void SendToInstaller_Committed(object sender, InstallEventArgs e)
		{
			try
			{
				// With UseShellExecute false and no WorkingDirectory set, the started process
				// inherits this current directory, so it runs from the install folder.
				Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

				string path;

				path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SendTo.exe");

				System.Diagnostics.Process myProc = new System.Diagnostics.Process();
				myProc.StartInfo.FileName = path;
				myProc.StartInfo.Arguments = "/tray";
				myProc.StartInfo.UseShellExecute = false;
				myProc.Start();
			}
			catch
			{
			}
		}

		public override void Install(IDictionary savedState)
		{
			base.Install(savedState);
		}

		public override void Commit(IDictionary savedState)
		{
			base.Commit(savedState);
		}

		public override void Rollback(IDictionary savedState)
		{
			base.Rollback(savedState);
		}
	}
}
