/*
 * Keeps the program's settings in one XML document that is loaded from a per-user file under the
 * application-data folder, and writes changes back to that file. The constructor calls Refresh.
 * Refresh seeds the file from an embedded resource when it is missing. Otherwise it reads the file
 * with retries and then runs UpdateDefaultSettings, which stamps version-dependent defaults. Most
 * properties read a value through XmlHelpers with a fallback, and their setters write the value
 * into the document and call Save. The same document also stores server entries, recent locations,
 * sync settings and the certificate-pinning key lists, all sharing m_oSettingsXML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Xml;
using Brainloop.Client.Tools.Helpers;
using Evdavex.CertificatePinning;
using Evdavex.Globalization;
using SendTo.Code.Enums;
using SendTo.Code.Interfaces;

namespace SendTo
{
    /// <summary>
    /// Serves both as ISettings and as the storage for certificate pinning. The pinning members are
    /// explicit interface implementations, so they can only be reached through an
    /// ITrustedPublicKeyStorageService reference.
    /// </summary>
    public class Settings : ISettings, ITrustedPublicKeyStorageService
    {
        /// <summary>
        /// The single in-memory settings tree. Refresh replaces it with a new instance, and every
        /// accessor below reads or edits this instance in place.
        /// </summary>
        private XmlDocument m_oSettingsXML;
        /// <summary>
        /// Cache for SettingsFilepath, filled on first use and never cleared, not even by Refresh.
        /// </summary>
        private string m_sSettingsFilePath;
        /// <summary>
        /// Cache for TempPath; Refresh sets it to null so the environment variable is read again.
        /// </summary>
        private string m_sTempPath;
        /// <summary>
        /// This field and the other public fields below exist only in memory: they are never
        /// written to the XML and Refresh does not reset them.
        /// </summary>
        public bool IgnoreRoot;
        public bool Move;
        public bool Simulate = false;
        private string m_sReportpath;
        private string m_sLocalDownloadFolder;
        public string[] ExcludePatterns;
        /// <summary>
        /// Cache for SendToLogPath. Once set, it is kept for the life of the object because Refresh
        /// does not clear it.
        /// </summary>
        private string m_sLogpath;

        /// <summary>
        /// Constructor that loads settingsfile
        /// </summary>
        public Settings()
        {
            // The object is only usable after this returns. Refresh throws when an existing
            // settings file cannot be opened and parsed after its retries.
            Refresh();
        }

        /// <summary>
        /// Gets the last write time.
        /// </summary>
        public DateTime LastWriteTime
        {
            get
            {
                // Lets callers detect outside edits by comparing timestamps. A missing file yields
                // DateTime.MinValue instead of the placeholder time FileInfo reports for absent
                // files.
                var settingsInfo = new FileInfo(this.SettingsFilepath);
                if (!settingsInfo.Exists)
                {
                    return DateTime.MinValue;
                }

                return settingsInfo.LastWriteTime;
            }
        }

        /// <summary>
        /// Gets the settings filepath.
        /// </summary>
        /// <value>
        /// The settings filepath.
        /// </value>
        public string SettingsFilepath
        {
            get
            {
                // Resolved once and cached. Creating the folder here means Save and Refresh can
                // write and read the file later without checking the directory again.
                if (m_sSettingsFilePath == null)
                {
                    var sPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Evdavex\\";

                    if (!Directory.Exists(sPath))
                    {
                        Directory.CreateDirectory(sPath);
                    }

                    m_sSettingsFilePath = sPath + "sendto.xml";
                }

                return m_sSettingsFilePath;
            }
        }

        public string TempPath
        {
            get
            {
                if (this.m_sTempPath == null)
                {
                    // Read once per Refresh from the TEMP variable. If the variable is unset this
                    // stays null, and the paths built from it then start directly with a
                    // backslash.
                    this.m_sTempPath = Environment.GetEnvironmentVariable("temp");
                }

                return this.m_sTempPath;
            }
        }

        /// <summary>
        /// Gets the send to temp folder.
        /// </summary>
        public string SendToTempFolder
        {
            get
            {
                // Not cached: each read rebuilds the path from TempPath and recreates the folder
                // if it was removed in the meantime. The returned path ends with a backslash,
                // which DefaultReportPath relies on.
                string sPath = TempPath + "\\SendTo\\";

                if(!Directory.Exists(sPath))
                {
                    Directory.CreateDirectory(sPath);
                }

                return sPath;
            }
        }

        /// <summary>
        /// Gets or sets the report path.
        /// </summary>
        /// <value>
        /// The report path.
        /// </value>
        public string ReportPath
        {
            get
            {
                // Re-read from the XML on every access, so the field only mirrors the last read or
                // write.
                this.m_sReportpath = XmlHelpers.GetString(m_oSettingsXML, "/config/ReportPath");

                // An absent or empty value falls back to DefaultReportPath of the shared
                // Program._settings instance, not of this one.
                if (string.IsNullOrEmpty(this.m_sReportpath))
                {
                    return Program._settings.DefaultReportPath;
                }
                else
                {
                    return this.m_sReportpath;
                }
            }
            set
            {
                this.m_sReportpath = value;
                // Null or empty is stored as given, and the getter then reports the default path
                // instead.
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ReportPath", value);
                Save();
            }
        }


        public string LocalDownloadFolder
        {
            get
            {
                // Same pattern as ReportPath: re-read on each access, with an empty value falling
                // back through Program._settings.
                this.m_sLocalDownloadFolder = XmlHelpers.GetString(m_oSettingsXML, "/config/LocalDownloadFolder");

                if (string.IsNullOrEmpty(this.m_sLocalDownloadFolder))
                {
                    return Program._settings.DefaultLocalDownloadFolder;
                }
                else
                {
                    return this.m_sLocalDownloadFolder;
                }
            }
            set
            {
                this.m_sLocalDownloadFolder = value;
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/LocalDownloadFolder", value);
                Save();
            }
        }

        public string DefaultReportPath
        {
            get
            {
                // For example, with TEMP at C:\Temp this returns C:\Temp\SendTo\SendTo-Report.xls.
                // Because it goes through SendToTempFolder, reading it also creates that folder.
                return SendToTempFolder + "SendTo-Report.xls";
            }
        }

        public string DefaultLocalDownloadFolder
        {
            get
            {
                // SpecialFolder.Personal is the user's documents folder.
                return  Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [download folder content].
        /// </summary>
        /// <value>
        /// <c>true</c> if [download folder content]; otherwise, <c>false</c>.
        /// </value>
        public bool DownloadFolderContent
        {
            // A missing node reads as true. The setter stores bool.ToString, that is "True" or
            // "False".
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/DownloadFolderContent", true); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/DownloadFolderContent", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets the log directory.
        /// </summary>
        public string SendToLogPath
        {
            get
            {
                // The computed path is cached on first read, so later changes to TEMP or a Refresh
                // do not move the log location.
                string sLogPath = null;

                if (m_sLogpath != null)
                {
                    sLogPath = m_sLogpath;
                }
                else
                {
                    if (sLogPath == null)
                    {
                        sLogPath = this.TempPath;
                    }

                    // Ensures exactly one separator before the sendTo name, whether or not TEMP
                    // ends in a backslash.
                    if (!sLogPath.EndsWith("\\"))
                    {
                        sLogPath += "\\";
                    }

                    sLogPath += "sendTo";

                    // When Util.IsShellParallelProcessRunning reports true, Util.GetProcessID is
                    // appended so that concurrent processes use different paths. For example,
                    // C:\Temp\sendTo becomes C:\Temp\sendTo_4242 for process 4242.
                    if (Util.IsShellParallelProcessRunning())
                    {
                        sLogPath = string.Concat(sLogPath, "_", Util.GetProcessID());
                    }

                    m_sLogpath = sLogPath;
                }

                return sLogPath;
            }
        }

        public bool Debug
        {
            // Read-only here; a missing node reads as true.
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/debug", true); }
        }

        /// <summary>
        /// Gets the debug email.
        /// </summary>
        /// <value>
        /// The debug email.
        /// </value>
        public string DebugEmail
        {
            // Read-only; falls back to a built-in address when the node is missing.
            get { return XmlHelpers.GetString(m_oSettingsXML, "/config/DebugEmail", "errors@sendto.example"); }
        }
        
        /// <summary>
        /// Gets or sets the default language.
        /// </summary>
        /// <value>
        /// The default language.
        /// </value>
        public TranslationLanguage DefaultLanguage
        {
            get
            {
                TranslationLanguage lang;
                // A missing, empty or unknown name makes TryParse fail and yields AutoIndicator.
                // Enum.TryParse also accepts numeric text, so a stored "3" parses to the value 3
                // even if no member has it.
                if(Enum.TryParse(XmlHelpers.GetString(m_oSettingsXML, "/config/DefaultLanguage", string.Empty), out lang))
                {
                    return lang;
                }
                else
                {
                    return TranslationLanguage.AutoIndicator;
                }
            }
            set
            {
                // Stores the member name rather than the number. Enum.GetName returns null for a
                // value that is not a defined member.
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/DefaultLanguage", Enum.GetName(typeof(TranslationLanguage), value));
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        private string Version
        {
            // Lives at /Version rather than under /config. Only UpdateDefaultSettings uses it, to
            // decide which upgrade steps to run; the setter saves the whole document.
            get { return XmlHelpers.GetString(m_oSettingsXML, "/Version"); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/Version", value);
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the API timeout.
        /// </summary>
        /// <value>
        /// The API timeout.
        /// </value>
        public int APITimeout
        {
            // Defaults to 60 when the node is missing; the value is passed on as stored.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/APITimeout", 60); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/APITimeout", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the WSDL timeout.
        /// </summary>
        /// <value>
        /// The WSDL timeout.
        /// </value>
        public int WSDLTimeout
        {
            // Defaults to 3 when missing. UpdateDefaultSettings also writes 3 explicitly for files
            // from 2.2.5 or older.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/WSDLTimeout", 3); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/WSDLTimeout", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [start tray application on start].
        /// </summary>
        /// <value>
        /// <c>true</c> if [start tray application on start]; otherwise, <c>false</c>.
        /// </value>
        public bool StartTrayApplicationOnStart
        {
            // The getter defaults to true when the node is missing. UpdateDefaultSettings,
            // however, writes false for files from 2.2.10 or older and for files without a
            // version, so upgraded files read false.
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/StartTrayApplicationOnStart", true); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/StartTrayApplicationOnStart", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable sync].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable sync]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableSync
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/EnableSync", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/EnableSync", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [force CRC check].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force CRC check]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceCRCCheck
        {
            // The getter defaults to false, but UpdateDefaultSettings writes true for files from
            // 2.0.22 or older and for files without a version.
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/ForceCRCCheck", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ForceCRCCheck", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [run once].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [run once]; otherwise, <c>false</c>.
        /// </value>
        public bool RunOnce
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/RunOnce", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/RunOnce", value.ToString());
                Save();
            }
        }

        public bool ForceSSLOff
        {
            // Read-only; it can only be switched by editing the file.
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/ForceSSLOff", false); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use proxy].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use proxy]; otherwise, <c>false</c>.
        /// </value>
        public bool UseProxy
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/UseProxy", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/UseProxy", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic proxy].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic proxy]; otherwise, <c>false</c>.
        /// </value>
        public bool AutomaticProxy
        {
            // The XML node is named AutoProxy, not AutomaticProxy. A missing node reads as true.
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/AutoProxy", true); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/AutoProxy", value.ToString());
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the proxy host.
        /// </summary>
        /// <value>
        /// The proxy host.
        /// </value>
        public string ProxyHost
        {
            get { return XmlHelpers.GetString(m_oSettingsXML, "/config/ProxyHost"); }
            set
            { 
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ProxyHost", value);
                Save();
            }
        }

        /// <summary>
        /// Gets or sets the proxy port.
        /// </summary>
        /// <value>
        /// The proxy port.
        /// </value>
        public int ProxyPort
        {
            // Defaults to 8080 when the node is missing.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/ProxyPort", 8080); }
            set 
            { 
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ProxyPort", value.ToString());
                Save();
            }
        }

        public string ProxyUsername
        {
            get { return XmlHelpers.GetString(m_oSettingsXML, "/config/ProxyUsername"); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ProxyUsername", value);
                Save();
            }
        }

        public SecureString ProxyPassword
        {
            get
            {
                // The stored text is encrypted. Reading tries the current UTF-8 scheme first and
                // then the older machine-protection scheme.
                string encryptedPassword = XmlHelpers.GetString(m_oSettingsXML, "/config/ProxyPassword");
                try
                {
                    // Unlike GetServers, a password decrypted with the older scheme is not
                    // re-encrypted and saved here, so every read takes the fallback path again.
                    return StringUtil.DecryptStringUtf8(encryptedPassword);
                }
                catch (Exception)
                {
                    // Backward compatibility (Login data suffered from DP problems in Version before 3.3)
                    try
                    {
                        return SecurityUtil.GetSecureString(Util.DecryptStringWithMachineDP(encryptedPassword));
                    }
                    catch (Exception)
                    {
                        // If this is also not working, remove password
                        return null;
                    }
                }
            }
            set
            {
                // The password is always written in the current UTF-8 scheme, so after one set the
                // first decryption branch succeeds.
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ProxyPassword", StringUtil.EncryptStringUtf8(value));
                Save();
            }
        }

        public int ReminderDateDays
        {
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/ReminderDateDays", 7); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ReminderDateDays", value.ToString());
                Save();
            }
        }

        public int BufferSize
        {
            // Defaults to 1048576, which is 1024 * 1024.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/BufferSize", 1048576); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/BufferSize", value.ToString());
                Save();
            }
        }

        public int TrayRefreshMinutes
        {
            // Defaults to 2 when missing. UpdateDefaultSettings writes 2 for files from 2.2.6 or
            // older.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/TrayRefreshMinutes", 2); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/TrayRefreshMinutes", value.ToString());
                Save();
            }
        }

        public int DragDropBoxTop
        {
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/DragDropBoxTop", -1); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/DragDropBoxTop", value.ToString());
                Save();
            }
        }

        public int DragDropBoxLeft
        {
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/DragDropBoxLeft", -1); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/DragDropBoxLeft", value.ToString());
                Save();
            }
        }

        public double TrayOpacity
        {
            get { return XmlHelpers.GetDouble(m_oSettingsXML, "/config/TrayOpacity", 0.9); }
            set
            {
                // Uses the invariant culture so that 0.9 is stored as "0.9" and not "0,9" under
                // locales with a comma decimal separator.
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/TrayOpacity", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Save();
            }
        }

        public int RecentFolders
        {
            // The getter defaults to 3, but UpdateDefaultSettings writes 5 for files from 2.0.19
            // or older and for files without a version.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/RecentFolders", 3); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/RecentFolders", value.ToString());
                Save();
            }
        }

        public string[] KnownServers
        {
            // Read-only list taken from /KnownServers/url; an empty array when there are none.
            // This list is separate from the server entries that GetServers reads under
            // /evdavex/servers.
            get { return XmlHelpers.GetStringArray(m_oSettingsXML, "/KnownServers/url", new string[] { }); }
        }

        public int MaxRecipients
        {
            // Read-only; defaults to 25 when the node is missing.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/MaxRecipients", 25); }
        }

        public string[] RecentRecipients
        {
            get { return XmlHelpers.GetStringArray(m_oSettingsXML, "/RecentRecipients/Recipient", new string[] { }); }
            set
            {
                // The old list node is removed first so that the new array replaces the stored
                // recipients instead of being appended to them.
                XmlHelpers.RemoveNode(ref m_oSettingsXML, "/RecentRecipients");
                XmlHelpers.AddSettingArrayToXml(ref m_oSettingsXML, "/RecentRecipients", "Recipient", value);

                Save();
            }
        }

        public bool UseTargetFromCurrentlyOpenCVF
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/UseTargetFromCurrentlyOpenCVF", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/UseTargetFromCurrentlyOpenCVF", value.ToString());
                Save();
            }
        }

        public bool ShowSource
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/ShowSource", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ShowSource", value.ToString());
                Save();
            }
        }

        public bool ShowCueBallons
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/ShowCueBallons", true); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ShowCueBallons", value.ToString());
                Save();
            }
        }

        public bool EnableMoveOrCopy
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/EnableMoveOrCopy", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/EnableMoveOrCopy", value.ToString());
                Save();
            }
        }

        public bool DeleteSourceFilesOnSuccess
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/DeleteSourceFilesOnSuccess", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/DeleteSourceFilesOnSuccess", value.ToString());
                Save();
            }
        }

        public bool ShowOnlyLatestRecentDrop
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/ShowOnlyLatestRecentDrop", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ShowOnlyLatestRecentDrop", value.ToString());
                Save();
            }
        }

        public bool HideTargetFolderBrowser
        {
            get { return XmlHelpers.GetBool(m_oSettingsXML, "/config/HideTargetFolderBrowser", false); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/HideTargetFolderBrowser", value.ToString());
                Save();
            }
        }

        public int SyncHourOnly
        {
            // Defaults to 0. SyncTillHour, SyncFromHour and SyncMinutes below default to 24, 8 and
            // 10.
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/SyncHourOnly", 0); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/SyncHourOnly", value.ToString());
                Save();
            }
        }

        public int SyncTillHour
        {
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/SyncTillHour", 24); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/SyncTillHour", value.ToString());
                Save();
            }
        }

        public int SyncFromHour
        {
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/SyncFromHour", 8); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/SyncFromHour", value.ToString());
                Save();
            }
        }

        public int SyncMinutes
        {
            get { return XmlHelpers.GetInt(m_oSettingsXML, "/config/SyncMinutes", 10); }
            set
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/SyncMinutes", value.ToString());
                Save();
            }
        }

        public string SyncCustomer
        {
            // Read-only here; the value is written through SetCustomer. An empty string is
            // returned when it is missing.
            get { return XmlHelpers.GetString(m_oSettingsXML, "/config/SyncCustomer", string.Empty); }
        }

        /// <summary>
        /// Gets the stored settings of the sync (this settings file).
        /// </summary>
        public Settings SettingsDB
        {
            // Returns this same instance, so writes through SettingsDB go to the same document and
            // file.
            get { return this; }
        }

        public void SetCustomer(string userName)
        {
            // Writes and saves at once, like the property setters.
            XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/SyncCustomer", userName);
            Save();
        }

        /// <summary>
        /// Gives the sync of the settings file the interval set last.
        /// </summary>
        public void ResetSync()
        {
            // Copies the current SyncMinutes into the stored sync block and rewrites the block
            // only when the two differ, so an unchanged interval causes no save. For example, with
            // a stored block of 5 minutes and SyncMinutes at 10, the block is rewritten with 10
            // and saved through AddSyncSettings. Nothing happens when there is no stored sync
            // block.
            SyncSettings syncSettings = GetSyncSettings();
            if (syncSettings != null && syncSettings.Minutes != SyncMinutes)
            {
                syncSettings.Minutes = SyncMinutes;
                AddSyncSettings(syncSettings);
            }
        }

        public string HelpURL
        {
            get { return XmlHelpers.GetString(m_oSettingsXML, "/config/HelpURL", "http://www.sendto.example/help/%LANG%/send-to-download.htm").ToLower().Replace("%lang%", TranslationLanguageLookUpService.Get2LetterKey(Translations.TranslationService.Instance.CurrentCulture, "en").ToLower()); }
        }

        /// <summary>
        /// Refreshes the settings.
        /// </summary>
        public void Refresh()
        {
            // Forces TempPath to re-read the environment variable on its next use.
            this.m_sTempPath = null;

            // The flag ends the retry loop; sr is reopened on each attempt after a failure.
            FileStream sr = null;
            bool bSettinsLoaded = false;
            Stream stream;

            // Initialize Settings
            m_oSettingsXML = new XmlDocument();

            // On first run the embedded default is copied into the new file and the method returns
            // without calling UpdateDefaultSettings. The version stamp is therefore written only
            // on a later Refresh.
            if (!File.Exists(this.SettingsFilepath))
            {
                stream = Util.GetResourceStream("SendTo.Resources.sendto.xml");
                
                // If the resource stream is null, execution falls through to the retry loop.
                // Opening the missing file then fails on every attempt and ends in the exception
                // below.
                if (!(stream == null))
                {
                    using (stream)
                        m_oSettingsXML.Load(stream);
                    m_oSettingsXML.Save(this.SettingsFilepath);
                    return;
                }
            }

            // Allows at most three attempts with 250 ms between them, so about 500 ms of waiting
            // before the exception. A malformed file fails the same way as a locked one and also
            // ends in the exception.
            int iRetries = 3;
            int iCount = 0;
            
            while (!bSettinsLoaded)
            {
                try
                {
                    if (sr == null)
                    {
                        // FileShare.Read lets other readers open the file at the same time, but a
                        // process holding it open for writing makes this open fail and triggers a
                        // retry.
                        sr = new FileStream(this.SettingsFilepath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }

                    m_oSettingsXML.Load(sr);
                    bSettinsLoaded = true;
                }
                catch
                {
                    // Each failed attempt closes its stream and starts over with a fresh
                    // FileStream, so no handle stays open across retries.
                    if (sr != null)
                    {
                        sr.Close();
                    }

                    sr = null;
                    iCount += 1;

                    if (iCount == iRetries)
                    {
                        // At this point m_oSettingsXML is the new, possibly partly loaded document
                        // and not the previous settings.
                        throw new Exception("Unable to open settings file!");
                    }

                    Thread.Sleep(250);
                }
            }

            // The file must be closed before UpdateDefaultSettings runs, because that can call
            // Save. Save deletes and replaces the file, which an open handle would block.
            sr.Close();
            sr = null;

            // Update outdated settings file...
            UpdateDefaultSettings();
        }

        /// <summary>
        /// Update settings on new version
        /// </summary>
        internal void UpdateDefaultSettings()
        {
            Util.Version oOldVersion = null;
            Util.Version oNewVersion = null;
            
            // A file without a version is treated as older than any version, so every upgrade step
            // below runs.
            if (String.IsNullOrEmpty(this.Version))
            {
                oOldVersion = null;
            }
            else
            {
                oOldVersion = new Util.Version(this.Version);
            }

            oNewVersion = new Util.Version(Util.GetShortVersionInfo());

            // When the stored version equals the running one, nothing changes and nothing is
            // saved. Any other stored version, including a newer one, continues past this point.
            if (oOldVersion != null && oOldVersion.Equals(oNewVersion))
            {
                return;
            }
            
            // The steps run from oldest to newest threshold, and each one applies to every older
            // file, so later steps can override earlier ones. For example, a file at 2.0.10 first
            // gets the HelpURL from the 2.0.19 step, and the 2.0.30 step then replaces it with the
            // %lang% form.
            if (oOldVersion == null || oOldVersion.IsVersionLessThanOrEqualTo(2, 0, 19))
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/HelpURL", "http://www.sendto.example/help/send-to-download-de.htm");
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/RecentFolders", "5");
            }

            if (oOldVersion == null || oOldVersion.IsVersionLessThanOrEqualTo(2, 0, 22))
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/ForceCRCCheck", "true");
            }

            if (oOldVersion == null || oOldVersion.IsVersionLessThanOrEqualTo(2, 0, 30))
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/HelpURL", "http://www.sendto.example/help/%lang%/send-to-download.htm");
            }

            if (oOldVersion == null || oOldVersion.IsVersionLessThanOrEqualTo(2, 2, 5))
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/WSDLTimeout", "3");
            }

            if (oOldVersion == null || oOldVersion.IsVersionLessThanOrEqualTo(2, 2, 6))
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/TrayRefreshMinutes", "2");
            }

            if (oOldVersion == null || oOldVersion.IsVersionLessThanOrEqualTo(2, 2, 10))
            {
                XmlHelpers.AddSettingToXml(ref m_oSettingsXML, "/config/StartTrayApplicationOnStart", "false");
            }

            // Setting Version calls Save once, which also writes every step above to disk. The
            // steps themselves only change the in-memory document.
            this.Version = oNewVersion.FullVersion;
        }

        /// <summary>
        /// Save the Settings to file
        /// </summary>
        public void Save()
        {
            try
            {
                // written beside the old file first, so that a failed write leaves the old settings in place
                string newSettingsFilepath = this.SettingsFilepath + ".new";
                m_oSettingsXML.Save(newSettingsFilepath);

                // File.Move does not overwrite an existing target, so the old file has to be
                // deleted first.
                if (File.Exists(this.SettingsFilepath))
                {
                    File.Delete(this.SettingsFilepath);
                }

                File.Move(newSettingsFilepath, this.SettingsFilepath);
            }
            catch (Exception ex)
            {
                // Failures are only logged and not rethrown. Callers such as the setters cannot
                // tell that a save failed, and the in-memory value keeps the change.
                Util.ToLog("Unable to save settings file: " + ex, LogModule.Error);
            }
        }

        /// <summary>
        /// Extracts the email from domain user.
        /// </summary>
        /// <returns></returns>
        public static string GetEmailFromDomainUser()
        {
            // Returned unchanged when no domain is reachable, the user is not found or any error
            // occurs. Callers always get a string, empty on failure.
            string emailAddress = String.Empty;

            try
            {
                using (var principalContext = new PrincipalContext(ContextType.Domain))
                using (var currentId = WindowsIdentity.GetCurrent())
                if (currentId != null)
                {
                    // The lookups run in this order: SAM account name, then name, then any
                    // identity type. Select is lazy and FirstOrDefault stops at the first non-null
                    // principal, so later lookups run only when earlier ones find nothing.
                    var findIdentityFunctions = new List<Func<string, UserPrincipal>>
                    {
                        identityValue => UserPrincipal.FindByIdentity(principalContext, IdentityType.SamAccountName, identityValue),
                        identityValue => UserPrincipal.FindByIdentity(principalContext, IdentityType.Name, identityValue),
                        identityValue => UserPrincipal.FindByIdentity(principalContext, identityValue)
                    };

                    var userPrincipal = findIdentityFunctions
                        .Select(func => func.Invoke(currentId.Name))
                        .Where(principal => principal != null)
                        .FirstOrDefault();

                    if (userPrincipal != null)
                    {
                        using (userPrincipal)
                            emailAddress = userPrincipal.EmailAddress.ToLowerInvariant();
                    }
                }
            }
            catch (LdapException) { }
            catch (PrincipalServerDownException) { }
            catch (Exception)
            {
                // Break into the debugger if one is attached
                if (Debugger.IsAttached)
                {
                    // Any other exception is swallowed. With a debugger attached, execution stops
                    // here so it can be inspected.
                    Debugger.Break();
                }
            }

            return emailAddress;
        }

        /// <summary>
        /// Gets the sync settings.
        /// </summary>
        /// <returns></returns>
        public SyncSettings GetSyncSettings()
        {
            // The node may be null when no sync block exists. SyncSettings.GetSyncSettings decides
            // what that yields, and ResetSync checks the result for null.
            return SyncSettings.GetSyncSettings(m_oSettingsXML.SelectSingleNode("/evdavex/SyncSettings"));
        }

        /// <summary>
        /// Adds the sync settings.
        /// </summary>
        /// <param name="oSyncSettings">The o sync settings.</param>
        public void AddSyncSettings(SyncSettings oSyncSettings)
        {
            XmlNode syncSettingsNode = m_oSettingsXML.SelectSingleNode("/evdavex/SyncSettings");

            // Remove the old sync settings
            if (syncSettingsNode != null)
            {
                // RemoveChild on the root works because the sync block is a direct child of the
                // /evdavex root element.
                m_oSettingsXML.DocumentElement.RemoveChild(syncSettingsNode);
            }

            // Add the new sync settings
            if (oSyncSettings != null)
            {
                var evdaVexNode = m_oSettingsXML.SelectSingleNode("/evdavex");
                // ImportNode copies the element from the SyncSettings' own document, because a
                // node cannot be appended to a different XmlDocument.
                syncSettingsNode = m_oSettingsXML.ImportNode(oSyncSettings.XML.DocumentElement, true);
                evdaVexNode.AppendChild(syncSettingsNode);
            }

            this.Save();
        }

        /// <summary>
        /// Gets the servers.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Server> GetServers()
        {
            List<Server> servers = new List<Server>();
            // Entries without a url child are skipped, as are certificate entries whose
            // certificate cannot be found, so the result can hold fewer servers than there are
            // nodes.
            XmlNodeList nodes = m_oSettingsXML.SelectNodes("/evdavex/servers/server");

            if (nodes != null && nodes.Count > 0)
            {
                foreach (XmlNode serverNode in nodes)
                {
                    XmlNode urlNode = serverNode.SelectSingleNode("url");
                    XmlNode certificatePinningNode = serverNode.SelectSingleNode("EnableCertificatePinning");
                    if (urlNode != null) //mandatory node
                    {
                        string url = urlNode.InnerText;

                        bool enableCertificatePinning = false;
                        if (certificatePinningNode != null)
                        {
                            // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0". Any
                            // other text throws a FormatException, which is not caught here and
                            // aborts the whole call.
                            enableCertificatePinning = XmlConvert.ToBoolean(certificatePinningNode.InnerText);
                        }

                        Server server = null;
                        XmlNode samlUsernameNode = serverNode.SelectSingleNode("SamlUsername");
                        XmlNode certificateSerialnumberNode = serverNode.SelectSingleNode("CertificateSerialnumber");

                        // The login kind is chosen by the first match, in order: WindowsLogin,
                        // then SamlUsername, then CertificateSerialnumber, and username/password
                        // otherwise. For example, a node with both SamlUsername and Username
                        // becomes a SAML server.
                        if (serverNode.SelectSingleNode("WindowsLogin") != null)
                        {
                            server = new Server(url, enableCertificatePinning);
                        }
                        else if (samlUsernameNode != null)
                        {
                            string samlUsername = samlUsernameNode.InnerText;
                            server = new Server(url, samlUsername, enableCertificatePinning);
                        }
                        else if (certificateSerialnumberNode != null)
                        {
                            var serialNumber = certificateSerialnumberNode.InnerText;

                            var certificateIssuer = string.Empty;
                            var certificateSubject = string.Empty;

                            XmlNode certificateIssuerNode = serverNode.SelectSingleNode("CertificateIssuer");
                            if (certificateIssuerNode != null)
                            {
                                certificateIssuer = certificateIssuerNode.InnerText;
                            }
                            XmlNode certificateSubjectNode = serverNode.SelectSingleNode("CertificateSubject");
                            if (certificateSubjectNode != null)
                            {
                                certificateSubject = certificateSubjectNode.InnerText;
                            }

                            X509Certificate2 certificate;
                            // The certificate is searched by issuer, subject and serial number
                            // only when both issuer and subject are stored; otherwise the serial
                            // number alone is used.
                            if (!String.IsNullOrEmpty(certificateIssuer) && !String.IsNullOrEmpty(certificateSubject))
                            {
                                certificate = CertificateUtil.FindCertificate(certificateIssuer, certificateSubject, serialNumber, false);
                            }
                            else
                            {
                                certificate = CertificateUtil.FindCertificateBySerialNumber(serialNumber, false);
                            }

                            // If no certificate is found, server stays null and this entry is left
                            // out of the result.
                            if (certificate != null)
                            {
                                server = new Server(url, certificate, enableCertificatePinning);
                            }
                        }
                        else
                        {
                            XmlNode userNameNode = serverNode.SelectSingleNode("Username");
                            // A missing Username child yields a server with a null user name.
                            string sUserName = (userNameNode != null) ? userNameNode.InnerText : null;

                            XmlNode passWdNode = serverNode.SelectSingleNode("Password");
                            string encryptedPassword = (passWdNode != null) ? passWdNode.InnerText : null;

                            SecureString sPasswd = null;
                            if (!String.IsNullOrEmpty(encryptedPassword))
                            {
                                try
                                {
                                    sPasswd = StringUtil.DecryptStringUtf8(encryptedPassword);
                                }
                                catch (Exception)
                                {
                                    // Backward compatibility (Login data suffered from DP problems in Version before 3.3)
                                    try
                                    {
                                        string decryptedPassword = Util.DecryptStringWithMachineDP(encryptedPassword);
                                        sPasswd = SecurityUtil.GetSecureString(decryptedPassword);
                                        // A password that only the older scheme can decrypt is
                                        // re-encrypted in the current UTF-8 scheme and saved at
                                        // once, so the next load takes the first branch.
                                        passWdNode.InnerText = StringUtil.EncryptStringUtf8(decryptedPassword);
                                        Save();
                                    }
                                    catch (Exception)
                                    {
                                        // If this is also not working, remove password
                                        sPasswd = null;
                                    }

                                }
                            }

                            server = new Server(url, sUserName, sPasswd, enableCertificatePinning);

                            // Without a stored password, RememberPassword is turned off for this
                            // server.
                            if (String.IsNullOrEmpty(encryptedPassword))
                            {
                                server.RememberPassword = false;
                            }
                        }

                        if (server != null)
                        {
                            servers.Add(server);
                        }
                    }
                }
            }

            return servers;


        }

        /// <summary>
        /// Adds the server if neccessary.
        /// </summary>
        /// <param name="urlWithoutProtocol">The URL without protocol.</param>
        public void AddServerIfNecessary(string urlWithoutProtocol)
        {
            var servers = this.GetServers();
            // The match is an exact, case-sensitive comparison of URLWithoutProtocol. It only sees
            // servers that GetServers could build, so a url whose stored entry was skipped there
            // gets appended again.
            if (servers == null || !servers.Any(p => p.URLWithoutProtocol == urlWithoutProtocol))
            {
                XmlNode serversNode = m_oSettingsXML.SelectSingleNode("/evdavex/servers");

                // Create the servers node if missing
                if (serversNode == null)
                {
                    var servernodes = m_oSettingsXML.CreateElement("servers");
                    // The servers element is appended under the root when missing, so the
                    // AppendChild below always has a parent.
                    serversNode = m_oSettingsXML.DocumentElement.AppendChild(servernodes);
                }
                if (serversNode != null)
                {
                    // The new entry has an empty user name, a null password and pinning off. Its
                    // XML shape comes from Server.XML.
                    var settings = new Server(urlWithoutProtocol, string.Empty, null, false);
                    var importNode = m_oSettingsXML.ImportNode(settings.XML.DocumentElement, true);
                    serversNode.AppendChild(importNode);
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Updates the servers.
        /// </summary>
        public void UpdateServerXML()
        {
            XmlNode serversNode = m_oSettingsXML.SelectSingleNode("/evdavex/servers");
            XmlElement rootNode;

            // Remove the old servers
            if (serversNode != null)
            {
                // The whole servers element is replaced by the contents of Program._servers, kept
                // in array order. Servers removed from that array are therefore deleted from the
                // file as well.
                m_oSettingsXML.DocumentElement.RemoveChild(serversNode);
            }

            // Add the new servers
            rootNode = m_oSettingsXML.CreateElement("servers");
            serversNode = m_oSettingsXML.DocumentElement.AppendChild(rootNode);
            // A null or empty Program._servers leaves an empty servers element, which is still
            // saved.
            if (Program._servers != null)
            {
                if (Program._servers.Length > 0)
                {
                    Server[] servers = Program._servers;

                    for (int i = 0; i < servers.Length; i++)
                    {
                        Server oServer = servers[i];

                        XmlNode node = m_oSettingsXML.ImportNode(oServer.XML.DocumentElement, true);
                        serversNode.AppendChild(node);
                    }
                }
            }

            this.Save();
        }

        /// <summary>
        /// Updates the recent XML.
        /// </summary>
        public void UpdateRecentXML()
        {
            // Same replace-all pattern as UpdateServerXML, with Program._recents as the source.
            XmlNode recentNode = m_oSettingsXML.SelectSingleNode("/evdavex/RecentLocations");
            XmlElement rootNode;

            // Remove the old recent settings
            if (recentNode != null)
            {
                m_oSettingsXML.DocumentElement.RemoveChild(recentNode);
            }

            // Add the new recent settings
            rootNode = m_oSettingsXML.CreateElement("RecentLocations");
            recentNode = m_oSettingsXML.DocumentElement.AppendChild(rootNode);

            // A null or empty Program._recents leaves an empty RecentLocations element, which is
            // still saved.
            if (Program._recents != null)
            {
                if (Program._recents.Length > 0)
                {
                    Recent[] recents = Program._recents;

                    for (int i = 0; i < recents.Length; i++)
                    {
                        Recent recent = recents[i];

                        XmlNode node = m_oSettingsXML.ImportNode(recent.XML.DocumentElement, true);
                        recentNode.AppendChild(node);
                    }
                }
            }

            this.Save();
        }

        /// <summary>
        /// Gets the recent.
        /// </summary>
        /// <returns></returns>
        public Recent[] GetRecent()
        {
            Recent[] recents = null;
            // Returns an empty array rather than null when nothing is stored.
            XmlNodeList nodes = m_oSettingsXML.SelectNodes("/evdavex/RecentLocations/Recent");

            if (nodes != null && nodes.Count > 0)
            {
                recents = new Recent[nodes.Count];

                int intCount = 0;
                foreach (XmlNode node in nodes)
                {
                    // Each Recent node needs System, DataroomID and ObjectID children. A missing
                    // child throws NullReferenceException and non-numeric ids throw
                    // FormatException, which ends the whole read.
                    string strSystem = node["System"].InnerText;
                    int intDataroomId = Convert.ToInt32(node["DataroomID"].InnerText);
                    int intObjectId = Convert.ToInt32(node.SelectSingleNode("ObjectID").InnerText);

                    recents[intCount] = new Recent(strSystem, intObjectId, intDataroomId, true);
                    intCount += 1;
                }
            }
            else
            {
                recents = new Recent[0];
            }

            return recents;
        }

        IEnumerable<TrustedEntity> ITrustedPublicKeyStorageService.GetTrustedEntities()
        {
            List<TrustedEntity> trustedEntities = new List<TrustedEntity>();
            XmlNodeList nodes = m_oSettingsXML.SelectNodes("/evdavex/CertificatePinningTrustedPublicKeys/PublicKey");
            if (nodes != null && nodes.Count > 0)
            {
                // The publickeytype attribute is parsed ignoring case. A node without that
                // attribute, or with an unknown type name, throws and ends the read.
                trustedEntities.AddRange(nodes.Cast<XmlNode>().Select(n =>
                {
                    var trustedEntity = new TrustedEntity
                    {
                        PublicKeyType = (PublicKeyType)Enum.Parse(typeof(PublicKeyType), n.Attributes["publickeytype"].InnerText, true)
                    };
                    trustedEntity.PublicKey = n.InnerText;
                    return trustedEntity;
                }));
            }
            return trustedEntities;
        }

        void ITrustedPublicKeyStorageService.SetTrustedEntity(TrustedEntity trustedEntity)
        {
            var oldEntities = ((ITrustedPublicKeyStorageService)this).GetTrustedEntities();
            // A pair whose type and key both match an existing entry is ignored, so setting the
            // same key twice causes no write or save.
            if (oldEntities.All(t => t.PublicKeyType != trustedEntity.PublicKeyType || t.PublicKey != trustedEntity.PublicKey))
            {
                var publicKeyNode = m_oSettingsXML.SelectSingleNode("/evdavex/CertificatePinningTrustedPublicKeys");
                if (publicKeyNode == null)
                {
                    publicKeyNode = m_oSettingsXML.CreateElement("CertificatePinningTrustedPublicKeys");
                    m_oSettingsXML.DocumentElement.AppendChild(publicKeyNode);
                }

                // At most one element per key type is created here. A new key of an existing type
                // overwrites the old key text; for example, with key A stored for type T, setting
                // key B for T leaves only B. The XPath match is case-sensitive, while
                // GetTrustedEntities parses the type ignoring case. A hand-edited attribute in
                // different case is therefore read correctly but not matched here, and a second
                // element is appended.
                var trustedPublicNode = publicKeyNode.SelectSingleNode(String.Format("PublicKey[@publickeytype='{0}']", trustedEntity.PublicKeyType));
                if (trustedPublicNode == null)
                {
                    trustedPublicNode = m_oSettingsXML.CreateElement("PublicKey");
                    var trustedPublicAttr = m_oSettingsXML.CreateAttribute("publickeytype");
                    // Written with ToString so that the XPath above, which formats the enum the
                    // same way, finds this element next time.
                    trustedPublicAttr.InnerText = trustedEntity.PublicKeyType.ToString();
                    trustedPublicNode.Attributes.Append(trustedPublicAttr);
                    publicKeyNode.AppendChild(trustedPublicNode);
                }
                trustedPublicNode.InnerText = trustedEntity.PublicKey;
                Save();
            }
        }

        IEnumerable<string> ITrustedPublicKeyStorageService.GetCompromisedPublicKeys()
        {
            return XmlHelpers.GetStringArray(m_oSettingsXML, "/evdavex/CertificatePinningCompromisedPublicKeys/PublicKey", new string[] { });
        }

        void ITrustedPublicKeyStorageService.SetCompromisedPublicKey(string publicKey)
        {
            var compromisedPublicKeys = ((ITrustedPublicKeyStorageService)this).GetCompromisedPublicKeys().ToList();
            // The list works as an append-only set with exact, case-sensitive matching. The whole
            // element is rebuilt with the new key at the end, so the stored order is the order the
            // keys were added.
            if (!compromisedPublicKeys.Contains(publicKey))
            {
                XmlHelpers.RemoveNode(ref m_oSettingsXML, "/evdavex/CertificatePinningCompromisedPublicKeys");
                compromisedPublicKeys.Add(publicKey);
                XmlHelpers.AddSettingArrayToXml(ref m_oSettingsXML, "/evdavex/CertificatePinningCompromisedPublicKeys", "PublicKey", compromisedPublicKeys);
                Save();
            }
        }

        IEnumerable<string> ITrustedPublicKeyStorageService.GetValidPublicKeys()
        {
            return XmlHelpers.GetStringArray(m_oSettingsXML, "/evdavex/CertificatePinningValidPublicKeys/PublicKey", new string[] { });
        }

        void ITrustedPublicKeyStorageService.SetValidPublicKey(string publicKey)
        {
            var validPublicKeys = ((ITrustedPublicKeyStorageService)this).GetValidPublicKeys().ToList();

            // Same append-only set as the compromised list, stored under its own element and
            // rebuilt on each new key.
            if (!validPublicKeys.Contains(publicKey))
            {
                validPublicKeys.Add(publicKey);

                XmlHelpers.RemoveNode(ref m_oSettingsXML, "/evdavex/CertificatePinningValidPublicKeys");
                XmlHelpers.AddSettingArrayToXml(ref m_oSettingsXML, "/evdavex/CertificatePinningValidPublicKeys", "PublicKey", validPublicKeys);
                Save();
            }
        }
  
    }
}
