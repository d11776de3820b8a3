/*
 * Creates Windows shell shortcuts to the running executable through the WSH COM library: one in
 * the Startup folder and one in the Send To folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SendTo.Code.Enums;
using SendTo.Code.Exceptions;
using SendTo.Translations;

namespace SendTo
{
	public static class Installer
	{
		public static void CreateStartUpShortcut()
		{
			// The shortcut goes in the current user's Startup folder.
			var startupShortcut = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\Evdavex Send-To.lnk");

			// create startup shortcut only if not present yet
			if (startupShortcut.Exists)
			{
				// An existing shortcut is left as it is, so its target is not updated if the
				// executable moves.
				return;
			}

			var executablePath = Assembly.GetExecutingAssembly().Location;
			var wsh = new IWshRuntimeLibrary.WshShellClass();
			var shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(startupShortcut.FullName);
			// shortcut properties
			shortcut.Arguments = "/tray";
			shortcut.Description = "Evdavex Send-To";
			shortcut.IconLocation = executablePath;
			shortcut.TargetPath = executablePath;
			shortcut.Save();
		}

		public static void Install()
		{
			// The Send To folder makes the program appear in Explorer's Send To menu.
			var installPath = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
			var executablePath = Assembly.GetExecutingAssembly().Location;
			var shortcutFile = new FileInfo(installPath + "\\Evdavex Secure Dataroom.lnk");

			// %InstallPath% in the translated prompt is replaced with the executable path.
			// Answering No throws a HandledException so callers can tell an abort apart from a
			// failure.
			if (MessageBox.Show(TranslationService.Instance.Translate("AreYouSureInstall").Replace("%InstallPath%", executablePath), "Evdavex Send To", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				throw new HandledException("Install aborted", HandledExceptionType.InstallAborted);
			}

			// install shortcut file to send to folder
			if (shortcutFile.Exists)
			{
				// Removed first so a repeat install replaces a shortcut that may point at an old
				// location.
				shortcutFile.Delete();
			}

			// create shortcut file
			var wsh = new IWshRuntimeLibrary.WshShellClass();
			// Unlike the startup shortcut, no Arguments are set.
			var shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(shortcutFile.FullName);
			shortcut.Description = "Evdavex Send-To";
			shortcut.IconLocation = executablePath;
			shortcut.TargetPath = executablePath;
			shortcut.Save();

			MessageBox.Show(TranslationService.Instance.Translate("ApplicationSetup"), "Evdavex Send To", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}
}
