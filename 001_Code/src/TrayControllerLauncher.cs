/*
 * Hands local files to a new process of the same executable so they are uploaded to a recent
 * dataroom folder. Launch writes the server, every file path, the target object and dataroom IDs
 * and UPLOAD mode into an XML options document. It saves the document under a random name in the
 * SendTo temp folder and starts the executing assembly with /traylaunch and that path. It returns
 * without waiting for the new process.
 */
namespace SendTo
{
    using System;
    using System.Reflection;
    using System.Xml;

    using SendTo.Code;

    /// <summary>
    ///     <para>PURPOSE: TrayControllerLauncher class</para>
    ///     <para>
    ///         DETAILS: Starts a new instance of the application that uploads the given files to a recent
    ///         dataroom folder
    ///     </para>
    /// </summary>
    public static class TrayControllerLauncher
    {
        #region Public Methods and Operators

        /// <summary>
        /// Launches the specified filenames.
        /// </summary>
        /// <param name="aFilenames">The filenames.</param>
        /// <param name="oRecent">The recent dataroom folder to upload to.</param>
        public static void Launch(string[] aFilenames, Recent oRecent)
        {
            const string STR_HEADER = "<evdavex>\n";
            // Built by string concatenation; server and file paths go through Util.EncodeXML so
            // characters such as & or < stay valid XML.
            var strXML = STR_HEADER;
            strXML = strXML + "\t<option>\n";
            strXML = strXML + "\t\t<Server>" + Util.EncodeXML(oRecent.Server.URLWithoutProtocol) + "</Server>\n";

            // One LocalPath element per file; an empty array writes none.
            foreach (var sFilename in aFilenames)
            {
                strXML = strXML + "\t\t<LocalPath>" + Util.EncodeXML(sFilename) + "</LocalPath>\n";
            }

            strXML = strXML + "\t\t<ObjectID>" + oRecent.ObjectID + "</ObjectID>\n";
            strXML = strXML + "\t\t<DataroomID>" + oRecent.DataroomID + "</DataroomID>\n";
            strXML = strXML + "\t\t<Mode>UPLOAD</Mode>\n";
            strXML = strXML + "\t\t<LaunchedFromTrayController>true</LaunchedFromTrayController>\n";
            strXML = strXML + "\t\t<HasUI>true</HasUI>\n";
            strXML = strXML + "\t</option>\n";
            strXML = strXML + "\t</evdavex>\n";

            var oXmlDocument = new XmlDocument();
            // Parsing before saving means malformed content throws here, before any file is
            // written or process started.
            oXmlDocument.LoadXml(strXML);

            // The folder and name are joined directly, so SendToTempFolder must end with a path
            // separator.
            var strFilename = Program._settings.SendToTempFolder + Util.GetRandomString(10) + ".xml";

            if (System.IO.File.Exists(strFilename))
            {
                System.IO.File.Delete(strFilename);
            }

            oXmlDocument.Save(strFilename);

            var oProcess = new System.Diagnostics.Process();
            oProcess.StartInfo.FileName = Assembly.GetExecutingAssembly().Location;
            // The path is quoted so that spaces in it stay within one argument.
            oProcess.StartInfo.Arguments = " /traylaunch \"" + strFilename + "\"";
            // The temporary XML file is left in place for the new process to read.
            oProcess.Start();
        }

        #endregion
    }
}
