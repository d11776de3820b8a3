/*
 * Declares the settings contract: file and folder paths, logging and debug flags, API and WSDL
 * timeouts, proxy details, tray and drag-drop box layout, and recent and known server lists.
 * Members without setters can only be read through this interface, while the rest can also be
 * assigned. Server, sync and recent data go through methods rather than properties.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Evdavex.Globalization;

namespace SendTo
{
    public interface ISettings
    {
        DateTime LastWriteTime { get; }

        String SettingsFilepath { get; }
        String TempPath { get; }
        String SendToTempFolder { get; }
        
        String ReportPath { get; set; }
        String LocalDownloadFolder { get; set; }

        String DefaultReportPath { get; }
        String DefaultLocalDownloadFolder { get; }

        bool DownloadFolderContent { get; set; }

        String SendToLogPath { get; }
        bool Debug { get; }
        String DebugEmail { get; }
        TranslationLanguage DefaultLanguage { get; set; }

        int APITimeout { get; set; }
        int WSDLTimeout { get; set; }

        bool StartTrayApplicationOnStart { get; set; }
        bool EnableSync { get; set; }
        bool ForceCRCCheck { get; set; }
        bool RunOnce { get; set; }
        bool ForceSSLOff { get; }

        bool UseProxy { get; set; }
        bool AutomaticProxy { get; set; }
        String ProxyHost { get; set; }
        int ProxyPort { get; set; }
        String ProxyUsername { get; set; }
        /// <summary>
        /// A SecureString, so the proxy password is not held as an ordinary immutable String.
        /// </summary>
        SecureString ProxyPassword { get; set; }

        int ReminderDateDays { get; set; }
        int BufferSize { get; set; }
        int TrayRefreshMinutes { get; set; }

        int DragDropBoxTop { get; set; }
        int DragDropBoxLeft { get; set; }
        /// <summary>
        /// TrayOpacity is the only double here; every other numeric setting is an int.
        /// </summary>
        double TrayOpacity { get; set; }

        int RecentFolders { get; set; }
        
        String[] KnownServers { get; }
        int MaxRecipients { get; }
        String[] RecentRecipients { get; set; }

        String HelpURL { get; }
        
        void Refresh();

        void Save();

        SyncSettings GetSyncSettings();
        void AddSyncSettings(SyncSettings oSyncSettings);
        IEnumerable<Server> GetServers();
        void AddServerIfNecessary(string urlWithoutProtocol);
        void UpdateServerXML();
        void UpdateRecentXML();
        Recent[] GetRecent();
    }
}
