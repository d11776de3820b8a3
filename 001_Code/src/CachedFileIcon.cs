/*
 * Supplies small shell icons for file types and caches one bitmap per extension. GetIcon creates
 * an empty temporary file with the requested extension and builds a CachedFileIcon for it, whose
 * constructor calls GetInfo to query SHGetFileInfo. The resulting icon is turned into a bitmap and
 * stored in the static IconCache that all callers share. GetInfo keeps a managed copy of the
 * shell's icon handle and then frees the native handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using SendTo.Code.Enums;

namespace SendTo
{
	public class CachedFileIcon : IDisposable
	{
		#region Statics fields

		/// <summary>
		/// Keys are extensions as Path.GetExtension returns them, with the leading dot, compared
		/// ordinally, so ".TXT" and ".txt" get separate entries; entries are never removed.
		/// </summary>
		public static readonly Dictionary<string, Image> IconCache = new Dictionary<string, Image>();

		#endregion Statics fields

		#region Private fields

		private string _displayName = null;
		private string _fileName = null;
		/// <summary>
		/// Default request is icon, display name, type name and attributes; the two-argument
		/// constructor replaces it with the caller's flags.
		/// </summary>
		private ShGetFileInfoConstants _flags = ShGetFileInfoConstants.SHGFI_ICON | ShGetFileInfoConstants.SHGFI_DISPLAYNAME |
												ShGetFileInfoConstants.SHGFI_TYPENAME | ShGetFileInfoConstants.SHGFI_ATTRIBUTES;

		private Icon _shellIcon = null;
		private string _typeName = null;

		#endregion Private fields

		#region Native methods

		[DllImport("kernel32", EntryPoint = "FormatMessage")]
		private static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, string lpBuffer, uint nSize, int arguments);

		[DllImport("kernel32", EntryPoint = "GetLastError")]
		private static extern int GetLastError();

		[DllImport("user32.dll", EntryPoint = "DestroyIcon")]
		private static extern int DestroyIcon(IntPtr iconHandle);

		[DllImport("shell32", EntryPoint = "SHGetFileInfo")]
		private static extern int SHGetFileInfo(string pszPath, int dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

		/// <summary>
		/// The SizeConst values give inline string buffers of 260 and 80 characters, and GetInfo
		/// passes Marshal.SizeOf of this struct as the buffer size.
		/// </summary>
		private struct SHFILEINFO
		{
			public readonly IntPtr hIcon;
			public readonly int iIcon;
			public readonly int dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public readonly string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public readonly string szTypeName;
		}

		#endregion Native methods

		#region Constructors

		public CachedFileIcon()
		{
		}

		/// <summary>
		/// FileName and Flags are assigned before GetInfo runs, because GetInfo reads both.
		/// </summary>
		public CachedFileIcon(string fileName, ShGetFileInfoConstants flags)
		{
			FileName = fileName;
			Flags = flags;
			GetInfo();
		}

		#endregion Constructors

		#region Public properties

		public string DisplayName
		{
			get { return _displayName; }
			private set { _displayName = value; }
		}

		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		public ShGetFileInfoConstants Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		public Icon ShellIcon
		{
			get { return _shellIcon; }
			private set { _shellIcon = value; }
		}

		public string TypeName
		{
			get { return _typeName; }
			private set { _typeName = value; }
		}

		#endregion Public properties

		#region Public methods

		public static Image GetIcon(string filename)
		{
			string ext = null;

			// A name with no extension, such as "readme", yields an empty string, so the method
			// returns null without touching the cache.
			ext = Path.GetExtension(filename);

			if (!string.IsNullOrWhiteSpace(ext))
			{
				if (!IconCache.ContainsKey(ext))
				{
					Image img = null;
					try
					{
						// An empty file with the same extension is enough for the shell to pick
						// the type's icon, so the caller's own file is never opened.
						string fileTemp = CachedFileIcon.GetTempFileName(ext);
						// Dispose closes the writer so the newly created file is not held open.
						File.CreateText(fileTemp).Dispose();

						CachedFileIcon fileIcon = new CachedFileIcon(fileTemp, ShGetFileInfoConstants.SHGFI_ICON | ShGetFileInfoConstants.SHGFI_SMALLICON);
						Icon icon = fileIcon.ShellIcon;
						img = icon.ToBitmap();
						IconCache.Add(ext, img);

						icon.Dispose();
					}
					catch
					{
					}
					// If the try block failed before the bitmap was made, img is still null and
					// nothing was cached, so a later call for the same extension tries again.
					return img;
				}
				else
				{
					return IconCache[ext];
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Builds a path under %temp%\bl_icons, for example ".pdf" gives a name of the form "Tmp"
		/// plus four random characters plus ".pdf". Each call first deletes the files left in that
		/// folder, ignoring files that cannot be deleted, and creates the folder if it is missing.
		/// </summary>
		static string GetTempFileName(string extension)
		{
			string tempFileName = null;

			string temp = Environment.GetEnvironmentVariable("temp");
			string tempFolder = temp + System.IO.Path.DirectorySeparatorChar + "bl_icons";

			// Remove previous temp files
			if (Directory.Exists(tempFolder))
			{
				string[] tempFiles = Directory.GetFiles(tempFolder);
				for (int t = 0; t < tempFiles.Length; t++)
				{
					try
					{
						File.Delete(tempFiles[t]);
					}
					catch { }
				}
			}
			else
			{
				Directory.CreateDirectory(tempFolder);
			}

			// The leading backslash separates the folder from the file name.
			string newFile = "\\Tmp" + Util.GetRandomString(4) + extension;
			tempFileName = tempFolder + newFile;

			// If the name is already taken, the method calls itself for a new random name, which
			// also reruns the cleanup.
			if (File.Exists(tempFileName))
				return GetTempFileName(extension);

			return tempFileName;
		}

		/// <summary>
		/// Frees up the shell icon's resources.
		/// </summary>
		public void Dispose()
		{
			if (ShellIcon != null)
				ShellIcon.Dispose();
		}

		/// <summary>
		/// Retrieves the icon, display name and type name for the specific file. Before calling this method,
		/// make sure that the FileName property has been initialised. This method can be called if the information
		/// on the file needs refreshing. In normal usage, this method only needs to be called once when the file is initialised.
		/// </summary>
		public void GetInfo()
		{
			// Everything is reset first, so after a failed call the properties hold empty strings
			// and a null icon rather than the previous file's values.
			if (ShellIcon != null)
				ShellIcon.Dispose();
			ShellIcon = null;
			TypeName = string.Empty;
			DisplayName = string.Empty;

			SHFILEINFO shinfo = new SHFILEINFO();
			uint cbFileInfo = (uint)Marshal.SizeOf(shinfo.GetType());

			int iTotal = SHGetFileInfo(FileName, 0, ref shinfo, cbFileInfo, (uint)Flags);

			if (iTotal == 0)
			{
				int hr = GetLastError();

				string errorDesc = new string('\0', 256);
				FormatMessage(0x1200, new System.IntPtr(), hr, 0, errorDesc, 256, 0);
			}
			else
			{
				if (shinfo.hIcon != System.IntPtr.Zero)
				{
					// FromHandle does not own the handle: keep a copy and destroy the shell's icon
					ShellIcon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
					DestroyIcon(shinfo.hIcon);
				}
				else
				{
					ShellIcon = null;
				}

				TypeName = shinfo.szTypeName;
				DisplayName = shinfo.szDisplayName;
			}
		}


		#endregion Public methods
	}
}
