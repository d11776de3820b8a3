namespace SendTo
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Windows.Forms;
	using Code;
	using Code.Cache;
	using Code.Enums;
	using Code.Exceptions;
	using SendTo.Translations;

	/// <summary>
	/// Misc. helper class that contains several static methods.
	/// </summary>
	public class Util
	{
		/// <summary>
		/// Representation of a Evdavex client version.
		/// </summary>
		public class Version
		{
			/// <summary>
			/// Holds "major.minor.fix", e.g. "4.10.22". Every part getter splits and parses this
			/// string on each call, so fewer than three parts throw IndexOutOfRangeException and
			/// non-numeric parts throw FormatException.
			/// </summary>
			private String _fullVersion = String.Empty;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="version">Version is given as x.y.z; where x= main version (e.g. 4), y=sub version (e.g. 10), z=fix version (e.g. 22).</param>
			public Version(String version)
			{
				_fullVersion = version;
			}

			/// <summary>
			/// The full version as string of format: mm.ii.fffff; where mm = main version; ii = sub version; fffff = fix version.
			/// </summary>
			public string FullVersion { get { return _fullVersion; } }

			/// <summary>
			/// Main version part.
			/// </summary>
			public Int32 VersionMajor { get { return Convert.ToInt32(_fullVersion.Split(new char[] { '.' })[0]); } }

			/// <summary>
			/// Sub version part.
			/// </summary>
			public Int32 VersionMinor { get { return Convert.ToInt32(_fullVersion.Split(new char[] { '.' })[1]); } }

			/// <summary>
			/// Fix version part.
			/// </summary>
			public Int32 VersionRevision { get { return Convert.ToInt32(_fullVersion.Split(new char[] { '.' })[2]); } }

			/// <summary>
			/// Check if version is less than or equalt to given values.
			/// </summary>
			/// <param name="iMajor">Main version</param>
			/// <param name="iMinor">Sub version</param>
			/// <param name="iRevision">Fix version</param>
			public Boolean IsVersionLessThanOrEqualTo(int iMajor, int iMinor, int iRevision)
			{
				// Compares major, then minor, then fix, stopping at the first part that differs;
				// equal versions count as less-or-equal. Example: 4.10.22 against (4,10,22) is
				// true, against (4,9,99) false because 10 > 9.
				if (VersionMajor > iMajor)
				{
					return false;
				}
				if (VersionMajor < iMajor)
				{
					return true;
				}


				if (VersionMinor > iMinor)
				{
					return false;
				}
				if (VersionMinor < iMinor)
				{
					return true;
				}


				if (VersionRevision > iRevision)
				{
					return false;
				}


				return true;
			}


			/// <summary>
			/// Checks if versions are equal.
			/// </summary>
			/// <param name="oVersion">Version to compare</param>
			/// <returns></returns>
			public bool Equals(Util.Version oVersion)
			{
				// Compares the raw strings, so "4.10.022" and "4.10.22" are unequal although their
				// parsed parts match. GetHashCode uses the same string, which keeps the two
				// consistent.
				return FullVersion == oVersion.FullVersion;
			}


			/// <summary>
			/// Checks if versions are euqal.
			/// </summary>
			/// <param name="obj"></param>
			/// <returns></returns>
			public override bool Equals(Object obj)
			{
				// If parameter is null return false.
				if (!(obj is Util.Version))
				{
					// Also reached for null, since 'is' yields false on null.
					return false;
				}

				return Equals((Util.Version)obj);
			}


			/// <summary>
			/// Gets hashcode.
			/// </summary>
			/// <returns></returns>
			public override int GetHashCode()
			{
				return (FullVersion ?? String.Empty).GetHashCode();
			}
		}



		/// <summary>
		/// Regex to find illegal characters in filenames
		/// </summary>
		public static readonly Regex ILLEGAL_CHARACTERS = new Regex(@"[\\/:\*\?""<>|#+%]", RegexOptions.Compiled | RegexOptions.Singleline);

		/// <summary>
		/// File and folder names consiting out of these names are forbidden.
		/// </summary>
		private static readonly String[] FORBIDDEN_NAMES = new string[] { ".", "..", "..." };

		/// <summary>
		/// File and folder names ending (or beginning) with these names are forbidden.
		/// </summary>
		private static readonly Regex FORBIDDEN_PARTS = new Regex(@"((\.\.){1}|(^\.)|(\.$)|(\s$))", RegexOptions.Compiled | RegexOptions.Singleline);

		/// <summary>
		/// Static random generator
		/// </summary>
		public static readonly Random Random = new Random();



		#region Methods
		#region Public

		/// <summary>
		/// Checks if a list of Email addresses is valid.
		/// </summary>
		/// <param name="sOutputArray">Parsed email addresses; if an address is invalid the first element holds the error</param>
		/// <param name="sOneOrMoreEmails">Emails to verify, separated by ',' or ';'</param>
		/// <returns>True, if all addresses of input are valid; else false</returns>
		public static bool AreEmailAddressesValid(out String[] sOutputArray, String sOneOrMoreEmails)
		{
			// set up individual variables
			bool bFlag = true;
			String sParsedEmail = String.Empty;
			String sInputEmails = sOneOrMoreEmails.Trim();
			int iPos = 0;

			// remove leading and trailing separator
			if (sInputEmails.StartsWith(",") || sInputEmails.StartsWith(";"))
			{
				sInputEmails = sInputEmails.Substring(1);
			}
			if (sInputEmails.EndsWith(",") || sInputEmails.EndsWith(";"))
			{
				sInputEmails = sInputEmails.Substring(0, sInputEmails.Length - 1);
			}

			String[] sInput = sInputEmails.Split(new char[] { ',', ';' });
			// Split yields one empty entry for empty input, so this catches empty or
			// separator-only input.
			if (sInput == null || sInput[0] == null || sInput[0] == String.Empty)
			{
				sOutputArray = new String[1];
				sOutputArray[0] = "ERR_EMPTY_EMAIL_INPUT: ";

				return false;
			}

			// set up array for parsed email addresses
			sOutputArray = new String[sInput.Length];


			// loop through input and check individual emails
			foreach (String sEmailAddress in sInput)
			{
				// Length is checked before trimming. On any failure only element 0 is meaningful:
				// it holds the error text, and later elements may be null.
				if (sEmailAddress == null || sEmailAddress.Length < 3)
				{
					sOutputArray[0] = "ERR_EMAIL_TOO_SHORT:  <" + sEmailAddress + ">";
					return false;
				}

				bFlag = Util.GetCanonicalEmail(out sParsedEmail, sEmailAddress);
				if (!bFlag)
				{
					sOutputArray[0] = "ERR_WRONG_EMAIL_FORMAT:  <" + sEmailAddress + ">";
					return false;
				}

				// iPos follows sInput, so on success sOutputArray[i] is the canonical form of
				// entry i.
				sOutputArray[iPos] = sParsedEmail;
				iPos++;
			}
			// return
			return bFlag;
		}


		/// <summary>
		/// Parses input string for E-Mail address.
		/// </summary>
		/// <param name="sParsedEmail">If internet E-Mail format is recognized the single Email address is returned.</param>
		/// <param name="sEmailAddress">String containing the entire E-Mail address.</param>
		/// <returns>True if valid format; else false.</returns>
		public static bool GetCanonicalEmail(out String sParsedEmail, String sEmailAddress)
		{
			sParsedEmail = "NOT-OK";
			sEmailAddress = sEmailAddress.Trim();

			Match amatch = null;
			amatch = Regex.Match(sEmailAddress, @"(\([\w\-\.@]+\)){1}$|(\[[\w\-\.@]+\]){1}$|(<[\w\-\.@]+>){1}$");
			if (amatch != null && amatch.ToString() != String.Empty)
			{
				sEmailAddress = amatch.ToString();
				sEmailAddress = sEmailAddress.Substring(1, sEmailAddress.Length - 2);
			}


			return GetStrictCanonicalEmail(out sParsedEmail, sEmailAddress);
		}


		/// <summary>
		/// Parses input string for E-Mail address.
		/// </summary>
		/// <param name="sParsedEmail">If internet E-Mail format is recognized the single Email address is returned; else an error text.</param>
		/// <param name="sEmailAddress">String containing the entire E-Mail address.</param>
		/// <returns>True if valid format; else false.</returns>
		public static bool GetStrictCanonicalEmail(out String sParsedEmail, String sEmailAddress)
		{
			bool bResult = true;
			sParsedEmail = "NOT-OK";

			Match amatch = Regex.Match(sEmailAddress.Trim(), @"((^[a-zA-Z0-9~]{1}@)|(^[a-zA-Z0-9!#\$%&`'\*+\-/=\?\^_\{|\}~]{1}[a-zA-Z0-9!#\$%&`'\*+\-/=\?\^_\{|\}~\.]*[a-zA-Z0-9!#\$%&`'\*+\-/=\?\^_\{|\}~]{1}@))([a-zA-Z0-9\-]+\.)+[a-zA-Z0-9\-]{2,}$");

			if (amatch == null || amatch.ToString() == String.Empty)
			{
				sParsedEmail = "ERR_WRONG_EMAIL_FORMAT: <" + sEmailAddress.Trim() + ">";
				return false;
			}

			sParsedEmail = amatch.ToString();

			// Lengths are taken from the untrimmed input. If a limit is exceeded the method
			// returns false while sParsedEmail still holds the matched address.
			string[] addressParts = sEmailAddress.Split(new char[] { '@' });
			if (addressParts != null && addressParts.Length == 2)
			{
				// local parts must not exceed 64 octets
				if (addressParts[0].Length > 64)
				{
					bResult = false;
				}

				else if (addressParts[1].Length > 255)
				{
					bResult = false;
				}
			}

			else
			{
				bResult = false;
			}

			return bResult;
		}


		/// <summary>
		/// Parses time span to string.
		/// </summary>
		/// <param name="tsTime">Time span to parse.</param>
		/// <param name="bIncludeMilliseconds">Wether to include milliseconds or not.</param>
		/// <returns></returns>
		public static string GetTimeSpanAsString(TimeSpan tsTime, bool bIncludeMilliseconds)
		{
			String sLabel = String.Empty;
			bool bHasLabel = false;

			// Examples: 1h2m3s gives "01:02:03s"; 2m5.25s with milliseconds gives "02:05.250ms";
			// 4s gives "4s". Once a larger unit is written, smaller ones follow padded to two
			// digits. Hours are total hours, so 26 hours show as "26:".
			if (tsTime.TotalHours >= 1)
			{
				sLabel += ((int)tsTime.TotalHours).ToString("00:");
				bHasLabel = true;
			}

			if (bHasLabel || tsTime.Minutes > 0)
			{
				sLabel += tsTime.Minutes.ToString("00:");
				bHasLabel = true;
			}

			if (bHasLabel || tsTime.Seconds > 0)
			{
				sLabel += tsTime.Seconds.ToString(bHasLabel ? "00" : "0") + (bIncludeMilliseconds ? String.Empty : "s");
				bHasLabel = true;
			}


			// Without milliseconds, spans below one second, zero included, are reported as "1s"
			// rather than an empty string.
			if (bIncludeMilliseconds)
			{
				if (bHasLabel)
					sLabel += "." + tsTime.Milliseconds.ToString("0ms");
				else
					sLabel += tsTime.Milliseconds.ToString("0ms");
			}
			else if (sLabel == String.Empty)
				return "1s";

			return sLabel;
		}


		/// <summary>
		/// Creates unique string (ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789) of given length using singleton static Random generator.
		/// </summary>
		/// <param name="iLen">Length of unique string.</param>
		/// <returns>Unique string.</returns>
		public static string GetRandomString(int iLen)
		{
			string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

			return GetRandomString(iLen, chars);
		}


		/// <summary>
		/// Creates unique string of given length using singleton static Random generator.
		/// </summary>
		/// <param name="iLen">Length of unique string.</param>
		/// <param name="sChars">Characters for the unique string.</param>
		/// <returns>Unique string.</returns>
		public static string GetRandomString(int iLen, String sChars)
		{
			// Each character is drawn independently from sChars via the shared Random, so repeated
			// results are possible. sChars must not be empty; iLen of zero or less gives an empty
			// string.
			string id = string.Empty;
			int iCounter = 0;
			while (iCounter < iLen)
			{
				id += sChars[Random.Next(sChars.Length)];
				iCounter++;
			}

			return id;
		}


		/// <summary>
		/// Open path (as thread) in Windows explorer.
		/// </summary>
		/// <param name="sPath">Path to open.</param>
		public static void OpenPath(String sPath)
		{
			// Starting the process on its own thread keeps the caller from waiting on it; failures
			// are only logged.
			Thread tOpenPathThread = new Thread(new ParameterizedThreadStart(ExecutePath));
			tOpenPathThread.Start(sPath);
		}


		/// <summary>
		/// Open path in Windows explorer.
		/// </summary>
		/// <param name="oPath">Path to open. Parameter type is object, because method has to be a ParamerizedThreadStart delegate type.</param>
		public static void ExecutePath(Object oPath)
		{
			try
			{
				System.Diagnostics.Process.Start((String)oPath);
			}
			catch (Exception ex)
			{
				ToLog("Failed to open path: " + ex.ToString(), LogModule.Error);
			}
		}


		/// <summary>
		/// Create folder on disk.
		/// </summary>
		/// <param name="sFolder">Folder path to create.</param>
		/// <returns>DMO of folder.</returns>
		public static DMO CreateFolder(String sFolder)
		{
			// Creates missing parent folders too and does not fail if the folder already exists.
			Directory.CreateDirectory(sFolder);




			// create DMO of new folder
			DMO oNewFolder = new DMO(sFolder);


			return oNewFolder;
		}


		/// <summary>
		/// Checks if a given string is a valid file- or foldername
		/// </summary>
		/// <param name="sFileName">The filename to check</param>
		/// <returns>True if the given filename is valid</returns>
		public static bool IsValidFileName(string sFileName)
		{
			// denied names
			String[] denyname = Util.FORBIDDEN_NAMES;

			//Check for empty filename
			if (sFileName == null ||
				sFileName.Length < 1)
			{
				return false;
			}


			//Check maximum length of filename
			if (sFileName.Length > 255)
			{
				// The 255 limit applies to the name alone, counted in characters.
				return false;
			}


			//Check for special files - Case insensitive
			for (int i = 0; i < denyname.Length; i++)
			{
				string name = denyname[i];
				if (sFileName.ToLower() == name)
				{
					return false;
				}
			}


			//Check illegal characters
			if (Util.ILLEGAL_CHARACTERS.Match(sFileName).Success)
			{
				// Besides the characters the platform forbids in names, '#', '+' and '%' are
				// rejected as well.
				return false;
			}


			//Check illegal parts
			if ((Util.FORBIDDEN_PARTS.Match(sFileName).Success) ||
				(sFileName.StartsWith(" ")) ||
				(sFileName.EndsWith(" ")))
			{
				// Reached for names containing "..", starting or ending with a dot, ending in
				// whitespace, or starting with a space; ".config" and "a..b" are both rejected.
				return false;
			}


			return true;
		}


		/// <summary>
		/// Compares two byte[].
		/// </summary>
		/// <param name="aFirst">first byte[]</param>
		/// <param name="aSecond">second byte[]</param>
		/// <returns>true when both are identical; else false.</returns>
		internal static bool Equals(byte[] aFirst, byte[] aSecond)
		{
			// Two null arrays count as equal; a null array never equals a non-null one.
			if (aFirst == null && aSecond == null)
                return true;
            if ((aFirst == null || aSecond == null) || (aFirst.Length != aSecond.Length))
				return false;

            for (int n = 0; n < aFirst.Length; n++)
                if (aFirst[n]!=aSecond[n])
					return false;

			return true;
        }


		/// <summary>
		/// The paths to the log files (if used).
		/// </summary>
		public static string[] GetLogFilePaths()
		{
			return new String[]
			{
				Program._settings.SendToLogPath + ".log"
			};
		}


		/// <summary>
		/// Writes text to log file; if depending settings are true.
		/// -debug switch: all log infos are written
		/// -standard: only error infos are written
		/// </summary>
		/// <param name="sLogText">Text to log.</param>
		/// <param name="oLogModule">Log module.</param>
		public static string ToLog(String sLogText, SendTo.Code.Enums.LogModule oLogModule)
		{
			// Error entries are always written; other modules only in debug mode. Returns the log
			// path if written, else an empty string.
			if (Program._settings.Debug || oLogModule == SendTo.Code.Enums.LogModule.Error)
				return ToFile("[" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.ffff") + "] " + sLogText, Program._settings.SendToLogPath + ".log", true);
			return String.Empty;
		}


		/// <summary>
		/// Writes text to custom log file; if depending settings are true.
		/// </summary>
		/// <param name="sLogText">Text to log.</param>
		/// <param name="sFilename">Filepath to write to.</param>
		/// <param name="bAppend">Wether or not to append.</param>
		public static String ToFile(String sLogText, String sFilename, Boolean bAppend)
		{
			// All I/O errors are swallowed so logging never throws; the path is returned whether
			// or not the line was written.
			try
			{
				FileInfo oFileLogInfo = new FileInfo(sFilename);
				// Appending to a log over 1 MiB (1,048,576 bytes) rolls it over: the content is
				// copied to the ".old.log" name, replacing any earlier rollover, and the file
				// restarts empty.
				if (bAppend && oFileLogInfo.Exists && oFileLogInfo.Length > 1024 * 1024)
				{
					// The whole path is lowercased before ".log" becomes ".old.log", e.g.
					// "C:\Logs\SendTo.log" gives "c:\logs\sendto.old.log".
					String sRollOverLog = sFilename.ToLower().Replace(".log", ".old.log");
					File.Copy(sFilename, sRollOverLog, true);
					File.Delete(sFilename);
				}

				StreamWriter oLogWriter = null;
				try
				{
					// Without append, an existing file is removed so AppendText starts an empty
					// one.
					if (!bAppend)
					{
						if (File.Exists(sFilename))
						{
							File.Delete(sFilename);
						}
					}

					try
					{
						oLogWriter = File.AppendText(sFilename);
					}
					catch
					{
						oLogWriter = File.CreateText(sFilename);
					}

					oLogWriter.WriteLine(sLogText);
				}
				catch
				{
				}
				finally
				{
					if (oLogWriter != null)
						oLogWriter.Close();
				}
			}
			catch
			{
			}
			return sFilename;
		}


		/// <summary>
		/// Encodes an XML string in order to set up an XmlNode safely.
		/// </summary>
		/// <param name="sXML">XML to encode.</param>
		/// <returns>Encoded XML.</returns>
		public static string EncodeXML(string sXML)
		{
			// The ampersand must be replaced first; otherwise the entities added below would be
			// escaped again, e.g. "<" would end as "&amp;lt;". Single quotes are left unchanged.
			sXML = sXML.Replace("&", "&amp;");
			sXML = sXML.Replace("<", "&lt;");
			sXML = sXML.Replace(">", "&gt;");
			sXML = sXML.Replace("\"", "&quot;");


			return sXML;
		}


		/// <summary>
		/// Get resource item as stream of application.
		/// </summary>
		/// <param name="sResourcePath">Path of item within executeable</param>
		/// <returns>Resource item as stream.</returns>
		public static Stream GetResourceStream(String sResourcePath)
		{
			Assembly oAssembly = Assembly.GetAssembly(typeof(Util));

			object oManifestResource = oAssembly.GetManifestResourceStream(sResourcePath);

			if (oManifestResource == null)
			{
				// A missing resource throws instead of returning null; names are case sensitive.
				throw new Exception("Could not find manifest resource: \"" + sResourcePath + "\"!");
			}

			return oManifestResource as Stream;
		}
		#endregion




		#region Version
		/// <summary>
		/// Get versioninfo of executing application.
		/// </summary>
		/// <param name="bLongVersionInfo">If true the full product version; else x.x.x only.</param>
		/// <returns>Version string of executing application.</returns>
		public static String GetVersionInfo(Boolean bLongVersionInfo)
		{
			FileVersionInfo oVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

			// Side effect: every call stores product name and short version in Program's fields.
			Program._applicationName = oVersionInfo.ProductName;

			Program._applicationVersion = GetShortVersionInfo();

			return Program._applicationName + " " + (bLongVersionInfo ? oVersionInfo.ProductVersion : Program._applicationVersion);
		}

		/// <summary>
		/// Get versioninfo of executing application in format x.x.x only.
		/// </summary>
		/// <returns>Versioninfo of executing application in format x.x.x only.</returns>
		public static string GetShortVersionInfo()
		{
			FileVersionInfo oVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

			// Minor is padded to two digits and build to three, e.g. 4, 5, 22 gives "4.05.022".
			return oVersionInfo.ProductMajorPart + "." + oVersionInfo.ProductMinorPart.ToString("00") + "." + oVersionInfo.ProductBuildPart.ToString("000");
		}
		#endregion




		/// <summary>
		/// Get current thread process ID.
		/// </summary>
		/// <returns>ID</returns>
		public static int GetProcessID()
		{
			return System.Diagnostics.Process.GetCurrentProcess().Id;
		}


		/// <summary>
		/// Checks if more than one shell instance is running.
		/// </summary>
		/// <returns>True if currently more than one shell instance is running.</returns>
		public static bool IsShellParallelProcessRunning()
		{
			// skipping the first instance
			if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLower() == "sendtoshell")
			{
				// When this process is the shell itself it never reports a parallel run; otherwise
				// two or more shell processes count as parallel.
				return false;
			}


			Int32 iProcessCount = 0;

			foreach (System.Diagnostics.Process oProcess in System.Diagnostics.Process.GetProcesses())
			{
				// ProcessName carries no file extension, and the comparison ignores case.
				if (oProcess.ProcessName.ToLower() == "sendtoshell")
				{ 
					iProcessCount++;
				}
			}

			return (iProcessCount > 1);
		}


		/// <summary>
		/// Add version infos to log file.
		/// </summary>
		public static void OutputVersionInfoToLog()
		{
			ToLog("**** " + GetVersionInfo(true) + "  ****", LogModule.Debug);
		}


		/// <summary>
		/// Converts a string array to ArrayList.
		/// </summary>
		/// <param name="sStrings">String array to convert.</param>
		/// <returns>Converted ArrayList.</returns>
		public static System.Collections.ArrayList StringArrayToArrayList(String[] sStrings)
		{
			ArrayList oArrayList = new ArrayList();

			foreach (String sMember in sStrings)
			{
				oArrayList.Add(sMember);
			}
			return oArrayList;
		}


		/// <summary>
		/// Decrypts encrypted string using Machine scope DataProtection.
		/// </summary>
		/// <param name="sStringToDecrypt">String to decrypt.</param>
		/// <returns>Decrypted string.</returns>
		public static String DecryptStringWithMachineDP(String sStringToDecrypt)
		{
			if (sStringToDecrypt == null)
			{
				return null;
			}


			// Uses the machine store with no entropy and decodes the result as UTF-16, so the
			// value must have been encrypted the same way and Base64-encoded; non-Base64 input
			// throws FormatException.
			DataProtector oProtector = new DataProtector(Store.USE_MACHINE_STORE);

			byte[] aDataToDecrypt = Convert.FromBase64String(sStringToDecrypt);
			byte[] aOptionalEntropy = null;

			byte[] aDescrypedData = oProtector.Decrypt(aDataToDecrypt, aOptionalEntropy);

			return System.Text.Encoding.Unicode.GetString(aDescrypedData);
		}


		/// <summary>
		/// Write embedded resource to disk.
		/// </summary>
		/// <param name="resource">Resource path of embedded executeable</param>
		/// <param name="path">Output path on disk</param>
		public static void WriteResourceToDisk(String resource, String path)
		{
			Stream stream = null;
			FileStream fs = null;

			// An existing file is kept as is. CreateNew throws if the file appears between this
			// check and the open.
			if (!System.IO.File.Exists(path))
			{
				stream = Util.GetResourceStream(resource);
				if (stream != null)
				{
					// ReadWriteStream closes both streams itself; the using blocks only dispose
					// them again.
					using (stream)
					using (fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
						ReadWriteStream(stream, fs);
				}
			}
		}


		/// <summary>
		/// Copy one stream to another
		/// </summary>
		/// <param name="oReadStream">Stream to read from.</param>
		/// <param name="oWriteStream">Stream to write to.</param>
		/// <returns>Number of bytes read.</returns>
		public static long ReadWriteStream(System.IO.Stream oReadStream, System.IO.Stream oWriteStream)
		{
			// Copies in 256-byte chunks until Read returns 0 and returns the total bytes copied.
			// Both streams are closed afterwards, so callers cannot keep using them.
			long Length = 0;
			int iLength = 256;
			byte[] buffer = new byte[iLength];

			int bytesRead = oReadStream.Read(buffer, 0, iLength);

			// Write the required bytes
			while (bytesRead > 0)
			{
				oWriteStream.Write(buffer, 0, bytesRead);
				Length += bytesRead;

				bytesRead = oReadStream.Read(buffer, 0, iLength);
			}

			oReadStream.Close();
			oWriteStream.Close();

			return Length;
		}


		/// <summary>
		/// Gets to-file-extention for LogModule.
		/// </summary>
		/// <param name="oLogModule"></param>
		/// <returns></returns>
		private static string GetLogFileExtension(LogModule oLogModule)
		{
			switch (oLogModule)
			{
				case LogModule.Debug:
					return ".dbug";

				case LogModule.Error:
					return ".err";

				case LogModule.XFER:
					return ".xfer";

				default:
					return string.Empty;
			}
		}


		/// <summary>
		/// Builds the DMO tree of a given path.
		/// </summary>
		/// <param name="sPath">Path of file or folder.</param>
		/// <param name="aInvalidNamedDMOs">Collects DMOs with invalid names (optional).</param>
		/// <param name="aUnreadableDMOs">Collects DMOs that cannot be read (optional).</param>
		/// <returns>DMO tree of given path; null if the thread was aborted.</returns>
		public static DMO GetTree(string sPath, List<DMO> aInvalidNamedDMOs, List<DMO> aUnreadableDMOs)
		{
			try
			{
				// Every object, the root included, adds to TotalObjectsToProcess, and every file
				// adds its size to GetTreeTotalFilesizeToProcess; these totals accumulate across
				// calls and are not reset here.
				DMO oDMO = new DMO(sPath);
				GlobalStatics.TotalObjectsToProcess++;
				if (!oDMO.IsFolder)
				{
					GlobalStatics.GetTreeTotalFilesizeToProcess += oDMO.Size;
				}

				// An invalid name takes precedence: such an entry goes only to aInvalidNamedDMOs
				// and is not tested for readability. Passing null for either list turns that check
				// off.
				if (aInvalidNamedDMOs != null && !oDMO.IsNameValid)
				{
					aInvalidNamedDMOs.Add(oDMO);
				}
				else if (aUnreadableDMOs != null && !oDMO.IsFolder)
				{
					try
					{
						// Opening for read while allowing other readers fails when the file is
						// locked for writing or access is denied; such files are collected as
						// unreadable.
						FileStream oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read);
						oStream.Close();
						oStream.Dispose();
					}
					catch
					{
						aUnreadableDMOs.Add(oDMO);
					}
				}

				if (Directory.Exists(sPath))
				{
					// Subfolders recurse before the files of this folder are added, so children
					// appear folders first. Files are checked inline with the same rules as the
					// root.
					foreach (string sSubFolder in Directory.GetDirectories(sPath))
					{
						oDMO.AddChild(GetTree(sSubFolder, aInvalidNamedDMOs, aUnreadableDMOs));
					}

					foreach (string sFile in Directory.GetFiles(sPath, "*.*"))
					{
						DMO oFile = new DMO(sFile);
						GlobalStatics.GetTreeTotalFilesizeToProcess += oFile.Size;
						GlobalStatics.TotalObjectsToProcess++;

						if (aInvalidNamedDMOs != null && !oFile.IsNameValid)
						{
							aInvalidNamedDMOs.Add(oFile);
						}
						else if (aUnreadableDMOs != null && !oFile.IsFolder)
						{
							try
							{
								FileStream oStream = new FileStream(sFile, FileMode.Open, FileAccess.Read, FileShare.Read);
								oStream.Close();
								oStream.Dispose();
							}
							catch
							{
								aUnreadableDMOs.Add(oFile);
							}
						}

						oDMO.AddChild(oFile);
					}
				}

				return oDMO;
			}
			catch (ThreadAbortException)
			{
				return null;
			}
			catch (Exception ex)
			{
				// Each recursion level logs and wraps the failure, so an error deep in the tree
				// yields one log entry and one wrapping exception per level.
				ToLog("Util.GetTree( ):\n" + ex.ToString(), LogModule.Error);
				throw new Exception("Could not get tree from '" + sPath + "'!", ex);
			}
		}


		/// <summary>
		/// Gets the server object for a given full path.
		/// </summary>
		/// <param name="sFullPath">The ful path to check for.</param>
		/// <returns>Server object for given path or null.</returns>
		public static Server GetServerFromPath(string sFullPath)
		{
			Server oSuitedServer = null;
			if (Program._servers == null)
			{
				return null;
			}


			Server[] aServers = Program._servers;
			Int32 iServersCount = 0;
			for (; iServersCount < aServers.Length; iServersCount++)
			{
				oSuitedServer = aServers[iServersCount];

				if (sFullPath.ToLower().Replace(" ", String.Empty).IndexOf(oSuitedServer.URL.ToLower().Replace("http://", String.Empty).Replace("https://", String.Empty)) > -1)
				{
					return oSuitedServer;
				}
			}

			return null;
		}


		/// <summary>
		/// Generic application exception event handler.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		public static void Application_ThreadException(Object sender, ThreadExceptionEventArgs e)
		{
			HandleException(e.Exception);
		}


		/// <summary>
		/// Gets the usage (the help file) of the command line arguments.
		/// </summary>
		/// <returns>Use of command line arguments.</returns>
		public static string GetUsageOfCommandLineArgs()
		{
			string sResult;
			using (TextReader tr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("SendTo.Resources.help.txt")))
			{
				sResult = tr.ReadToEnd();
				tr.Close();
			}
			return sResult;
		}


		private static bool? _isConsoleApp;

		/// <summary>
		/// Identifies if called by a console program.
		/// </summary>
		/// <returns>True if called by a console program.</returns>
		public static bool IsConsoleApp()
		{
			// Computed once, then cached for the lifetime of the process.
			if (_isConsoleApp != null)
			{
				return (Boolean)_isConsoleApp;
			}
			try
			{
				// Without UI this always counts as console. Reading Console.Title can throw when
				// no console is attached, which counts as not a console.
				_isConsoleApp = !Program._hasUi || !String.IsNullOrEmpty(Console.Title);
			}
			catch
			{
				_isConsoleApp = false;
			}
			return (Boolean)_isConsoleApp;
		}


		/// <summary>
		/// Conditional exception handler.
		/// </summary>
		/// <param name="ex"></param>
		public static void HandleException(Exception ex)
		{
			// we dont want to see error boxes for thread aborts...
			if (ex is ThreadAbortException)
			{
				// Thread aborts are ignored entirely: no report close, exit code, message or log.
				return;
			}

			try
			{
				// The report is closed before anything is shown; a failure here is ignored so the
				// steps below still run.
				if (Program._report != null)
				{
					Program._report.Close();
				}
			}
			catch
			{
				// cant do anything here :)
			}


			// Handled exceptions leave the exit code unchanged and are neither shown as errors nor
			// logged; only missing arguments and help requests show the usage dialog, and only
			// outside a console.
			if (ex is HandledException)
			{
				HandledExceptionType oHandledExceptionType = (ex as HandledException).HandledExceptionType;

				if (oHandledExceptionType == HandledExceptionType.MissingArguments ||
					oHandledExceptionType == HandledExceptionType.ShowHelp)
				{
					if (!IsConsoleApp())
					{
						var oShowCommandLineArguments = new ShowCommandLineArguments(Util.GetUsageOfCommandLineArgs());
						oShowCommandLineArguments.TopMost = true;
						oShowCommandLineArguments.ShowDialog();
					}
				}

				return;
			}

			// Known failures map to their exit codes; anything else becomes UnknownError.
			if (ex is Code.Exceptions.ArgumentException)
			{
				Program._exitCode = ExitCode.ArgumentException;
			}
			else if (ex is ServerCanNotConnectException)
			{
				Program._exitCode = ExitCode.ServerCannotConnect;
			}
			else if (ex is DataroomNotFoundException)
			{
				Program._exitCode = ExitCode.DataroomNotFound;
			}
			else if (ex is DestinationDMONotFoundException)
			{
				Program._exitCode = ExitCode.DestinationDMONotFound;
			}
			else if (ex is NoServersConfiguredException)
			{
				Program._exitCode = ExitCode.NoServersConfigured;
			}
			else
			{
				Program._exitCode = ExitCode.UnknownError;
			}

			// The last two steps each have their own catch, so a failing message box or console
			// still lets the error be logged.
			try
			{
				if (Program._hasUi)
				{
					MessageBox.Show(String.Format("Application Error: {0}", ex.Message), "Evdavex Send-To", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					Console.Error.WriteLine("Application Error: {0}", ex.Message);
				}
			}
			catch
			{
				// cant do anything here :)
			}

			try
			{
				Util.ToLog("Fatal Error:\n" + ex, LogModule.Error);
			}
			catch
			{
				// cant do anything here :)
			}
		}


		/// <summary>
		/// Retrieves report file or reports the failure to do so
		/// </summary>
		/// <param name="sMode">Log file mode</param>
		public static void CheckReportFile(String sMode)
		{
			bool bTryToOpenReportFile = true;

			// Retries while creating the report throws IOException and the user picks Retry;
			// Cancel ends with a HandledException of type ReportRetryAborted, which
			// HandleException returns from without setting an exit code.
			while (bTryToOpenReportFile)
			{
				try
				{
					Program._report = new ReportWriter(Program._server.URL, sMode);
				}
				catch (System.IO.IOException)
				{
					if (MessageBox.Show(TranslationService.Instance.Translate("ReportFileLocked"), "Evdavex Send-To", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
					{
						throw new HandledException("User pressed cancel on report retry", HandledExceptionType.ReportRetryAborted);
					}
					continue;
				}
				catch (Exception ex)
				{
					throw ex;
				}
				// Reached only when the report was created.
				break;
			}
		}


		/// <summary>
		/// Checks if a given file extention is in the list of supported brainmarked documents.
		/// </summary>
		/// <param name="sFilename">The filename to check</param>
		/// <returns>True if the given file format is in the list of supported brainmarked documents.</returns>
		public static bool IsBrainmarkable(string sFilename)
		{
			// The text after the last dot, lowercased, is the extension; a name without a dot is
			// compared whole, so a file named "pdf" also counts.
			string extension = sFilename.Substring(sFilename.LastIndexOf(".") + 1).ToLower();

			switch (extension)
			{
				case "bmp":
				case "gif":
				case "htm":
				case "html":
				case "jpg":
				case "jpeg":
				case "mht":
				case "mhtml":
				case "png":
				case "tif":
				case "tiff":
				case "pdf":
				case "doc":
				case "dot":
				case "docx":
				case "docm":
				case "dotx":
				case "dotm":
				case "txt":
				case "rtf":
				case "ppt":
				case "pps":
				case "pptx":
				case "pptm":
				case "ppsx":
				case "ppsm":
				case "xls":
				case "xlt":
				case "xlsx":
				case "xlsm":
				case "xlsb":
				case "xltx":
				case "xltm":
					return true;

				default:
					return false;
			}
		}

		#endregion
	}
}
