/*
 * Wraps the Windows shell call SHGetFileInfo to read a file's icon, display name and type name.
 * The constructor taking a path and flags stores them and queries at once, while the parameterless
 * one only sets default flags (icon, display name, type name, attributes), so FileName must be set
 * and GetInfo called before the results mean anything. Each GetInfo call drops the previous icon
 * and resets both names to empty, so a failed query leaves empty strings and a null icon. Dispose
 * releases the last icon copy.
 */
using System;

using SendTo.Code.Enums;

using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;

namespace SendTo
{
	/// <summary>
	/// Retrieves the shell icon, display name and type name of a file.
	/// </summary>
	public class FileIcon: IDisposable
	{
		public static Hashtable IconCache = new Hashtable();
        private string _fileName;
        private string _displayName;
        private string _typeName;
        private ShGetFileInfoConstants _flags;
        private Icon _shellIcon;

		public FileIcon ()
		{
			_flags = ShGetFileInfoConstants.SHGFI_ICON|
				ShGetFileInfoConstants.SHGFI_DISPLAYNAME|
				ShGetFileInfoConstants.SHGFI_TYPENAME|
				ShGetFileInfoConstants.SHGFI_ATTRIBUTES;
		}
		public FileIcon (string fileName, ShGetFileInfoConstants flags)
		{  
			_fileName = fileName;
			_flags = flags;
			GetInfo();
		}

        public void Dispose()
        {
            if( _shellIcon != null )
                _shellIcon.Dispose();
        }

		#region Properties
		public ShGetFileInfoConstants Flags
		{
			get
			{ 
				return _flags; 
			}
			set
			{
				_flags = value;
			}
		}
		public string FileName
		{
			get
			{ 
				return _fileName; 
			}
			set
			{
				_fileName = value;
			}
		}
		public Icon ShellIcon
		{
			get
			{ 
				return _shellIcon; 
			}
		}
		public string DisplayName
		{
			get
			{ 
				return _displayName; 
			}
		}
		public string TypeName
		{
			get
			{ 
				return _typeName; 
			}
		}
		
		#endregion


		/// <summary>
		/// ByValTStr fixes the display-name and type-name buffers inline at 260 and 80 characters,
		/// and GetInfo passes the resulting Marshal.SizeOf value to the shell.
		/// </summary>
		struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public int dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
			public string szTypeName;
		}
		#region DLL Calls
		[DllImport("shell32")]
		private static extern int SHGetFileInfo(string fileName, int fileAttributes, ref SHFILEINFO fileInfo, uint sizeFileInfo, uint flags);
		[DllImport("user32.dll")]
		private static extern int DestroyIcon(IntPtr iconHandle);
		[DllImport("kernel32")]
		private static extern int FormatMessage(
			int dwFlags,
			IntPtr lpSource,
			int dwMessageId,
			int dwLanguageId,  
			System.Text.StringBuilder lpBuffer,
			uint nSize,
			int argumentsLength);
		[DllImport("kernel32")]
		private static extern int GetLastError();
		#endregion

		public void GetInfo()
		{
			SHFILEINFO shinfo = new SHFILEINFO();
			// Disposing the earlier icon first keeps repeated GetInfo calls from holding on to old
			// icon handles.
			if (_shellIcon!=null)  
			{
				_shellIcon.Dispose();  
				_shellIcon=null;
			}
			_typeName = String.Empty;
			_displayName = String.Empty;
			uint fileInfoSize = (uint)Marshal.SizeOf(shinfo.GetType());
			// A zero return is treated as failure: only the error code and its system message text
			// are printed, and the fields keep the empty values set above.
			if( SHGetFileInfo(_fileName,0,ref shinfo, fileInfoSize,(uint)_flags) == 0 )
			{
				int err = GetLastError();
				Console.WriteLine("Error "+err);
				System.Text.StringBuilder text = new System.Text.StringBuilder(256);
				int num = FormatMessage(0x000001000+0x200,IntPtr.Zero,err,0,text,256,0);
				Console.WriteLine("Len "+num+ " text "+text);
			}
			else
			{
				// A zero handle means no icon came back, for example when SHGFI_ICON is not in the
				// flags; the names are still copied.
				if((IntPtr) 0 != shinfo.hIcon)
				{
					// FromHandle does not own the handle: keep a copy and destroy the shell's icon
					_shellIcon=(Icon)System.Drawing.Icon.FromHandle(shinfo.hIcon).Clone();
					DestroyIcon(shinfo.hIcon);
				}
				_typeName = shinfo.szTypeName;
				_displayName = shinfo.szDisplayName;
			}
		}
	}
}
