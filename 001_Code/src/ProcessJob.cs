using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using SendTo.Translations;
using SendTo.Code.Interfaces;
using SendTo.Code.Cache;
using SendTo.Code.Enums;
using SendTo.Code.Exceptions;

namespace SendTo
{
    [Export(typeof(IProcessJob))]
    public class ProcessJob : IProcessJob
    {
        /// <summary>
        /// True once the serverside DMO has been retrieved
        /// </summary>
        private bool _serverDmoRetrieved;

        [ImportingConstructor]
        public ProcessJob()
        {

        }

        /// <summary>
        /// Constructor for a new ProcessJob
        /// </summary>
        /// <param name="sPath">The file or folder which can be processed</param>
        /// <param name="iServerID">The id of the serverside dmo</param>
        /// <param name="iDataroomID">The id of the dataroom</param>
        private ProcessJob(string sPath, int iServerID, int iDataroomID)
        {
            LocalPath = sPath;
            ServerDmoid = iServerID;
            DataroomID = iDataroomID;
        }

        /// <summary>
        /// returns a fresh copy of the ProcessJob
        /// </summary>
        /// <returns></returns>
        public ProcessJob Copy()
        {
            // The copy leaves out ServerDMO, LocalDMO, MailJob and DataroomName, and its retrieved
            // flag starts false, so GetServerDMO queries the server again for it.
            ProcessJob copy = new ProcessJob(LocalPath, ServerDmoid, DataroomID);

            //copy all informations necessary to reproduce the same job
            copy.FreezeUploadedDocuments = FreezeUploadedDocuments;
            copy.Dataroom = Dataroom;
            copy.TargetPath = TargetPath;

            return copy;
        }

        /// <summary>
        /// Full path to the local file or folder
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// DMOid for a serverside file or folder
        /// </summary>
        public int ServerDmoid { get; set; }
        
        /// <summary>
        /// dmo for a serverside file or folder
        /// </summary>
        public DMO ServerDMO { get; set; }

        /// <summary>
        /// local DMO for local file or folder
        /// </summary>
        public DMO LocalDMO { get; set; }

        /// <summary>
        /// The Identifier of the dataroom
        /// </summary>
        public int DataroomID { get; set; }

        /// <summary>
        /// The dataroom name
        /// </summary>
        public string DataroomName { get; set; }

        /// <summary>
        /// The dataroom that this job belongs to.
        /// </summary>
        public Dataroom Dataroom { get; set; }

        /// <summary>
        /// The addiotional informationens for sending an mail after the transfering
        /// </summary>
        public SendMailJob MailJob { get; set; }

        /// <summary>
        /// Freeze Uploaded Documents
        /// </summary>
        public bool FreezeUploadedDocuments { get; set; }

        /// <summary>
        /// TargetPath of the transfer result. Only used in combination with the commandline. Will be ignored if null.
        /// </summary>
        public string TargetPath { get; set; }

        /// <summary>
        /// True if the local processjob represents a folder
        /// </summary>
        public bool IsFolder
        {
            get
            {
                // This checks the disk on every access and is false for a path that does not
                // exist.
                return Directory.Exists(LocalPath);
            }
        }

        public bool IsBrainmarkAble
        {
            get
            {
                // Folders are never brainmarkable. Only files are passed to the utility check.
                if (IsFolder)
                    return false;
                else
                    return Util.IsBrainmarkable(LocalPath);
            }
        }

		public int GetDataroomIDFromJob()
		{
			int result;

			//some processes doesn't allow to have a dataroom object (e.g. transfer to QES)
			if (ServerDmoid!=0)
			{
				// A DMO that cannot be found yields 0 instead of throwing.
				result = Program._server.GetDMO(ServerDmoid)?.DataroomID ?? 0;
			}		
			else if (TargetPath!=null)
			{
				try
				{
					result = Program._server.GetDMO(TargetPath).DataroomID;
				}
				catch
				{
					result = 0;
				}
			}
			else
				result = 0;

			return result;
		}

        /// <summary>
        /// gets the serverside DMO
        /// </summary>
        [SuppressMessage("Brainloop.StyleCopRules.BrainloopRules", "BL1452:MethodTooLong100", Justification="Reviewed. Suppression is OK here.")]
        public void GetServerDMO(bool populateChildren)
        {
            //-- the serverside DMO was already retrieved
            if (_serverDmoRetrieved)
                return;

            if (!string.IsNullOrEmpty(DataroomName))
            {
                //-- get the dataroom from server
                this.Dataroom = Program._server.GetDataroom(DataroomName);
                // A name that does not resolve resets DataroomID to 0, so the lookup below derives
                // the ID from the job instead of using a stale one.
                DataroomID = this.Dataroom != null ? this.Dataroom.ID : 0;
            }

            if (this.Dataroom == null)
            {
                if (DataroomID == 0)
                    DataroomID = GetDataroomIDFromJob();

                //-- get the dataroom from server
                this.Dataroom = Program._server.GetDataroom(DataroomID);
            }

            // This is reached only when neither the name nor the ID resolves to a dataroom.
            if (this.Dataroom == null)
                throw new DataroomNotFoundException(TranslationService.Instance.Translate("CouldNotFindDataroom"));

            //first check if this object already exists in local cache
            bool bInCache = false;

            // A cached DMO is reused as is, and bInCache keeps its already loaded children from
            // being fetched from the server again.
            if (ServerDmoid != 0 && GlobalStatics.DMOCache[ServerDmoid] != null)
            {
                ServerDMO = (DMO)GlobalStatics.DMOCache[ServerDmoid];
                bInCache = true;
            }
            else if (ServerDmoid != 0)
            {
                //-- get the DMO from Server
                ServerDMO = Program._server.GetDMO(ServerDmoid);
            }

            //if server id is not available, try via targetpath
            else if (TargetPath != null)
            {
                // A failed lookup by path is swallowed here and leaves ServerDMO unchanged.
                try
                {
                    ServerDMO = (DMO)Program._server.GetDMO(TargetPath);

                    if (GlobalStatics.DMOCache[ServerDMO.ID]!= null)
                    {
                        ServerDMO = (DMO)GlobalStatics.DMOCache[ServerDMO.ID];
                        bInCache = true;
                    }
                }
                catch
                {
                    
                }
            }

            if (ServerDMO == null)
                throw new DestinationDMONotFoundException(TranslationService.Instance.Translate("CouldNotFindDestination"));

            //Set to false if the subtree of the serverside folder must not be loaded
            bool bLoadSubTree = true;

            if (populateChildren)
            {

                if (Program._transferMode == TransferMode.Upload)
                {
                    //-- we may have the root dmo but we are actually in an upload transfer, so we need the upload document
                    DMO foundDMO = null;

                    try
                    {
                        // A missing LocalDMO or an empty child list throws, which is caught, so
                        // foundDMO stays null.
                        DMO localChild = LocalDMO.GetChildren()[0];
                        // Spaces next to slashes are removed, e.g. "Room / Docs" plus "a.pdf"
                        // gives "Room/Docs/a.pdf".
                        string targetPath = ServerDMO.FullPath.Replace(" /", "/").Replace("/ ", "/") + "/" + localChild.Name;

                        foundDMO = Program._server.GetDMO(targetPath);
                    }
                    catch { }

                    // If the upload target is a document or is not on the server, the subtree is
                    // not loaded. The existing document becomes the only child.
                    if (foundDMO == null || !foundDMO.IsFolder)
                    {
                        if (foundDMO != null)
                            ServerDMO.AddChild(foundDMO);

                        // A false value here also keeps this partial DMO out of the cache below.
                        bLoadSubTree = false;
                    }
                }

                // A cached DMO already carries its children, so the subtree is only loaded on a
                // cache miss.
                if (!bInCache)
                {
                    if (ServerDMO.IsFolder && bLoadSubTree)
                        Program._server.GetSubTree(ServerDMO, false);
                    else
                        ServerDMO.AddChildren(new DMO[0]);
                }
            }

            //--Set DMO in cache, unless its subtree was not loaded or it holds only the uploaded document
            if (populateChildren && bLoadSubTree)
                GlobalStatics.DMOCache[ServerDMO.ID] = ServerDMO;
            // This is set even when populateChildren is false, so a later call asking for children
            // returns here without loading them.
            _serverDmoRetrieved = true;
        }
    }
}
