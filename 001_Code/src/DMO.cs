/*
 * Models one dataroom object, a folder or document, that comes either from the server (raw fields
 * or a TreeItem) or from a local filesystem path, plus synthetic roots used to hang trees on.
 * Children are loaded lazily into _mChildren: server objects ask Program._server, local objects
 * enumerate the directory, and both build their lists through AddChild. AddChild skips duplicates
 * by name, because Equals and GetHashCode compare names only, ignoring case. The CRC is computed
 * from the file at FullPath when it was not supplied, and Fingerprint formats it. HasChanged
 * compares a source and a destination object by modification time and fingerprint.
 */
using System;
using static SendTo.ReportWriter;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BrainloopClientLibrary.BrainloopServices;
using SendTo.Code.Enums;
using SendTo.Properties;

namespace SendTo
{
    public class DMO
    {
        /// <summary>
        /// Fingerprint bytes; null means not yet known, and the CRC getter then computes and stores
        /// them.
        /// </summary>
        private byte[] _CRC;

        /// <summary>
        /// Cached formatted fingerprint; the empty string means it has not been formatted yet.
        /// </summary>
        private string _CRC_str;

        /// <summary>
        /// Child cache: null means not loaded yet; once set, GetChildren returns it without
        /// reloading, and AddChild replaces it with a new array.
        /// </summary>
        private DMO[] _mChildren;

        private readonly string Icn;

        /// <summary>
        /// Builds a server object from raw values; iType and iStatus are cast straight to the enums
        /// without checking that they are defined.
        /// </summary>
        public DMO(int iID, int iVersion, int parentID, int iType, string sName, int iDataroomID, int iStatus,
            string sPath, DateTime dtCreatedUTC, DateTime dtModifiedUTC, byte[] crc)
        {
            _CRC_str = string.Empty;

            IsNameValid = true;

            CommonConstructor();

            IsLocal = false;

            OwnerNameLong = null;

            ID = iID;
            Version = iVersion;
            ParentID = parentID;

            DmoType = (DmoType) iType;
            Name = sName;

            DataroomID = iDataroomID;

            Status = (ObjectStatus) iStatus;

            Path = sPath;

            // Only DmoType.Folder gets the trailing slash; Dataroom and Rootfolder paths are left
            // as given.
            if (DmoType == DmoType.Folder)
            {
                // put trailing slash if missing
                if (Path.EndsWith("/") == false)
                {
                    Path += "/";
                }
            }

            CreatedUTC = dtCreatedUTC;
            ModifiedUTC = dtModifiedUTC;

            _CRC = crc;
        }

        public DMO(string sLocalPath)
        {
            _CRC_str = string.Empty;

            CommonConstructor();

            IsLocal = true;

            // Trimming trailing separators makes GetFileName return the last segment:
            // "C:\data\docs\" becomes "C:\data\docs", giving Path "C:\data\" and Name "docs";
            // without the trim, Name would be empty.
            sLocalPath = System.IO.Path.GetFullPath(sLocalPath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            Path = System.IO.Path.GetDirectoryName(sLocalPath) + System.IO.Path.DirectorySeparatorChar;
            Name = System.IO.Path.GetFileName(sLocalPath);
            // Name validity is checked only for local objects; every other constructor sets it to
            // true.
            IsNameValid = Util.IsValidFileName(Name);

            // If the path is neither a directory nor a file, the type is Unknown and Size and the
            // timestamps keep their defaults.
            if (Directory.Exists(sLocalPath))
            {
                DmoType = DmoType.Folder;
                CreatedUTC = Directory.GetCreationTimeUtc(sLocalPath);
                ModifiedUTC = Directory.GetLastWriteTimeUtc(sLocalPath);
            }
            else if (File.Exists(sLocalPath))
            {
                DmoType = DmoType.Document;
                Size = new FileInfo(sLocalPath).Length;
                CreatedUTC = File.GetCreationTimeUtc(sLocalPath);
                ModifiedUTC = File.GetLastWriteTimeUtc(sLocalPath);
            }
            else
            {
                DmoType = DmoType.Unknown;
            }
        }

        /// <summary>
        /// The ItemType goes through GetDMOType(ItemType), so anything other than Folder or
        /// Document becomes Unknown; the second output of DocumentFingerprint.Create is discarded.
        /// </summary>
        public DMO(TreeItem oItem)
            : this(oItem.ID, oItem.Version, oItem.ParentID, (int)GetDMOType(oItem.ItemType), oItem.Name, oItem.DataroomID, oItem.Status,
                oItem.Path, oItem.Created, oItem.Modified, DocumentFingerprint.Create(oItem.Fingerprint, out _))
        {
            ContentModifiedUTC = oItem.ContentModified;
            Size = oItem.Size;
            SecurityCategoryID = oItem.SecurityCategoryID;
            Versioning = (VersioningType)oItem.Versioning;
            MinLinkSecurity = oItem.MinLinkSecurity;
            AllowExternalBrainmarkDownload = oItem.AllowExternalBrainmarkDownload;
            AllowExternalOriginalDownload = oItem.AllowExternalOriginalDownload;
        }

        /// <summary>
        /// Called by every constructor to reset the child cache and set the versioning and
        /// link-security defaults.
        /// </summary>
        private void CommonConstructor()
        {
            _mChildren = null;
            Versioning = VersioningType.Off;
            MinLinkSecurity = SendLinkType.Unknown;
        }

        /// <summary>
        /// Minimal server object that carries only type, ID and dataroom; Name and Path are null,
        /// so FullPath is the empty string.
        /// </summary>
        private DMO(DmoType dmoType, int iObjectID, int iDataroomID)
        {
            _CRC_str = string.Empty;

            IsNameValid = true;

            CommonConstructor();

            IsLocal = false;

            OwnerNameLong = null;

            Path = null;
            Status = 0;

            Name = null;
            Version = 0;

            DmoType = dmoType;
            ID = iObjectID;
            DataroomID = iDataroomID;
        }

        public int ID { get; private set; }

        public ReportEntry ReportEntry { get; set; }

        public int Version { get; private set; }

        public int ParentID { get; set; }

        public DmoType DmoType { get; set; }

        public string Name { get; set; }

        public int DataroomID { get; private set; }

        public DateTime CreatedUTC { get; private set; }

        public DateTime ModifiedUTC { get; private set; }

        public DateTime ContentModifiedUTC { get; private set; }

        public long Size { get; private set; }

        /// <summary>
        /// When no fingerprint was supplied, this reads the file at FullPath and stores the result,
        /// so later reads reuse it; the SHA-256 output of Create is discarded.
        /// </summary>
        public byte[] CRC
        {
            get
            {
                if (_CRC == null)
                {
                    byte[] pbSHA256;
                    DocumentFingerprint.Create(new FileInfo(FullPath), out pbSHA256, out _CRC);
                }

                return _CRC;
            }
        }

        /// <summary>
        /// Checks the _CRC field rather than the CRC property, so it never triggers a file read; it
        /// returns an empty string until bytes are present.
        /// </summary>
        public string Fingerprint
        {
            get
            {
                if ((_CRC != null) && (_CRC.Length != 0))
                {
                    if (string.IsNullOrEmpty(_CRC_str))
                    {
                        _CRC_str = DocumentFingerprint.FormatFingerprint(CRC, true);
                    }

                    return _CRC_str;
                }

                return string.Empty;
            }
        }

        public ObjectStatus Status { get; private set; }

        public string Path { get; private set; }

        /// <summary>
        /// Correct only because Path ends with a separator: "/a/b/" + "c.txt".
        /// </summary>
        public string FullPath
        {
            get { return Path + Name; }
        }

        public string Icon
        {
            get { return Icn; }
        }

        public string OwnerNameLong { get; private set; }

        /// <summary>
        /// True for the four container types; Document and Unknown are false.
        /// </summary>
        public bool IsFolder
        {
            get
            {
                if ((DmoType == DmoType.Folder) || (DmoType == DmoType.Dataroom) || (DmoType == DmoType.Fakeroot) ||
                    (DmoType == DmoType.Rootfolder))
                {
                    return true;
                }

                return false;
            }
        }

        public int SecurityCategoryID { get; set; }

        public VersioningType Versioning { get; set; }

        public string Extension
        {
            get { return System.IO.Path.GetExtension(Name); }
        }

        public bool IsNameValid { get; private set; }

        public bool IsLocal { get; private set; }

        public SendLinkType MinLinkSecurity { get; set; }

        public bool AllowExternalBrainmarkDownload { get; set; }

        public bool AllowExternalOriginalDownload { get; set; }

        public DMO[] GetChildren()
        {
            return GetChildren(false);
        }

        /// <summary>
        /// Returns the cached children, optionally filtered to folders; non-folders always yield an
        /// empty array.
        /// </summary>
        public DMO[] GetChildren(bool bFoldersOnly)
        {
            if (!IsLocal)
            {
                if (_mChildren == null)
                {
                    if (IsFolder)
                    {
                        // A folders-only result is returned without caching, because the cache
                        // must hold documents too.
                        if (bFoldersOnly)
                        {
                            // not kept: a later call may want the documents too
                            return Program._server.GetChildren(this, true);
                        }

                        _mChildren = Program._server.GetChildren(this, bFoldersOnly);
                    }
                    else
                    {
                        _mChildren = new DMO[0];
                    }
                }
            }
            else if (_mChildren == null)
            {
                if (IsFolder)
                {
                    // Starts with an empty array so the result is non-null even for an empty
                    // directory; subdirectories are added before files.
                    _mChildren = new DMO[0];
                    var sChildren = Directory.GetDirectories(FullPath);
                    for (var i = 0; i < sChildren.Length; i++)
                    {
                        var sChild = sChildren[i];
                        // AddChild drops entries whose names differ only in case from one already
                        // added.
                        AddChild(new DMO(sChild));
                    }

                    var sFiles = Directory.GetFiles(FullPath, "*.*");
                    for (var i = 0; i < sFiles.Length; i++)
                    {
                        var sFile = sFiles[i];
                        AddChild(new DMO(sFile));
                    }
                }
                else
                {
                    _mChildren = new DMO[0];
                }
            }

            // The folder filter runs over the cached full list, so a folders-only call after a
            // full load needs no new query.
            return bFoldersOnly ? _mChildren.Where(child => child.IsFolder).ToArray() : _mChildren;
        }

        /// <summary>
        /// The root is typed Dataroom but uses the dataroom's root folder ID as its ID.
        /// </summary>
        public static DMO GetDataroomRootFolder(Dataroom oDataroom)
        {
            var oDmo = new DMO(DmoType.Dataroom, oDataroom.RootFolderID, oDataroom.ID);
            return oDmo;
        }

        /// <summary>
        /// Named synthetic object with ID and DataroomID both 0; IsLocal is false until the caller
        /// changes it.
        /// </summary>
        private DMO(DmoType dmoType, string sName, string sPath)
        {
            _CRC_str = string.Empty;

            IsNameValid = true;

            CommonConstructor();

            IsLocal = false;

            OwnerNameLong = null;
            Status = 0;

            DataroomID = 0;

            Version = 0;

            ID = 0;

            DmoType = dmoType;
            Name = sName;
            Path = sPath;
        }

        /// <summary>
        /// With an empty Name, FullPath equals the trimmed path. IsLocal is set afterwards because
        /// the private constructor sets it to false.
        /// </summary>
        public static DMO CreateFakeLocalRoot(string sLocalPath, bool bAddChildren)
        {
            var oDMO = new DMO(DmoType.Fakeroot, string.Empty, sLocalPath.Trim());
            oDMO.IsLocal = true;

            if (bAddChildren)
            {
                // The tree from Util.GetTree becomes a single child; AddChild ignores null.
                oDMO.AddChild(Util.GetTree(sLocalPath.Trim(), null, null));
            }

            return oDMO;
        }

        /// <summary>
        /// Because AddChild fills _mChildren, GetChildren on this root returns the wrapped object
        /// without asking the server.
        /// </summary>
        public static DMO CreateFakeServerRoot(DMO oDMO)
        {
            var oRoot = new DMO(DmoType.Fakeroot, "SendToFakeRoot", "SendToFakeRoot");

            oRoot.AddChild(oDMO);
            return oRoot;
        }

        public void SetSize(long lSize)
        {
            Size = lSize;
        }

        /// <summary>
        /// Any non-document, including Unknown, shows the folder icon. Documents without an
        /// extension get the generic icon, and the rest get a per-file icon looked up by FullPath.
        /// </summary>
        public Image GetImage()
        {
            if (DmoType != DmoType.Document)
            {
                return Resources.folder;
            }

            if (string.IsNullOrWhiteSpace(Extension))
            {
                return Resources.document;
            }

            return CachedFileIcon.GetIcon(FullPath);
        }

        /// <summary>
        /// Local objects only: it searches the directory on disk, using the name as the search
        /// pattern, and wraps the first match in a new DMO. It returns null when this object is not
        /// a folder or nothing matches, and it neither reads nor updates the child cache.
        /// </summary>
        public DMO FindChild(DMO oDMO)
        {
            DMO found;

            if (IsLocal)
            {
                if (IsFolder)
                {
                    Util.ToLog(
                        "DMO.FindChild() Looking for [ " + oDMO.Name + " ] in Folder [ " + FullPath + " ]", LogModule.Debug);
                    var di = new DirectoryInfo(FullPath);

                    if (oDMO.IsFolder)
                    {
                        var sFolders = di.GetDirectories(oDMO.Name);
                        if (sFolders.Length > 0)
                        {
                            Util.ToLog(
                                "DMO.FindChild() Folder found in filesystem folder, creating DMO", LogModule.Debug);
                            found = new DMO(sFolders[0].FullName);
                        }
                        else
                        {
                            Util.ToLog(
                                "DMO.FindChild() Folder not found in filesystem folder", LogModule.Debug);
                            found = null;
                        }
                    }
                    else
                    {
                        var sFiles = di.GetFiles(oDMO.Name);
                        if (sFiles.Length > 0)
                        {
                            Util.ToLog(
                                "DMO.FindChild() File found in filesystem folder, creating DMO", LogModule.Debug);
                            found = new DMO(sFiles[0].FullName);
                        }
                        else
                        {
                            Util.ToLog(
                                "DMO.FindChild() File not found in filesystem folder", LogModule.Debug);
                            found = null;
                        }
                    }
                }
                else
                {
                    found = null;
                }
            }
            else
            {
                // Server objects throw instead of searching.
                throw new InvalidOperationException("Has child must be called only for LOCAL DMOs");
            }

            return found;
        }


        /// <summary>
        /// Rebuilds the array on every call, so adding n children costs O(n²). Contains uses the
        /// name-only Equals, so "Report.doc" after "report.DOC" is dropped.
        /// </summary>
        public void AddChild(DMO dmo)
        {
            if (dmo == null)
            {
                return;
            }

            var _mChildren_lst = new List<DMO>();

            if (_mChildren != null)
            {
                _mChildren_lst.AddRange(_mChildren);
            }

            if (_mChildren_lst.Contains(dmo))
            {
                return;
            }

            _mChildren_lst.Add(dmo);

            _mChildren = _mChildren_lst.ToArray();
        }

        public void AddChildren(DMO[] aDMOs)
        {
            // Even an empty input marks the children as loaded, so GetChildren will not enumerate
            // or query afterwards; aDMOs must not be null.
            if (_mChildren == null)
            {
                _mChildren = new DMO[0];
            }

            if (aDMOs.Length == 0)
            {
                return;
            }

            var sDMOs = aDMOs;

            for (var i = 0; i < sDMOs.Length; i++)
            {
                var dmo = sDMOs[i];
                AddChild(dmo);
            }
        }

        /// <summary>
        /// Folders are never reported as changed. Without a forced CRC check, the newer timestamp
        /// decides: source 10:00 and destination 09:00 gives true. Equal times fall through to the
        /// fingerprint comparison when the server's major version is 7 or higher.
        /// </summary>
        public static bool HasChanged(Server oServer, DMO oSource, DMO oDest)
        {
            // folder check
            if (oSource.DmoType == DmoType.Folder)
            {
                return false;
            }

            if (oDest.DmoType == DmoType.Folder)
            {
                return false;
            }

            // A forced check skips both timestamp comparisons, so only the fingerprints decide.
            var bCheckCrc = Program._settings.ForceCRCCheck && (oServer.BDRSVersionMajor >= 7);

            // modified time check
            if ((oDest.ModifiedUTC > oSource.ModifiedUTC) && !bCheckCrc)
            {
                return false;
            }

            if ((oSource.ModifiedUTC > oDest.ModifiedUTC) && !bCheckCrc)
            {
                Util.ToLog("DMO.HasChanged( ): YES [" + oSource.ModifiedUTC + " > " + oDest.ModifiedUTC + "]", LogModule.Debug);
                return true;
            }

            // crc check
            if (oServer.BDRSVersionMajor >= 7)
            {
                // Reading CRC here may hash a file on disk. If either side has no fingerprint, the
                // objects count as unchanged.
                if ((oSource.CRC != null) && (oSource.CRC.Length > 0) && (oDest.CRC != null) && (oDest.CRC.Length > 0))
                {
                    if (!Util.Equals(oSource.CRC, oDest.CRC))
                    {
                        Util.ToLog(
                            "DMO.HasChanged( ): YES [fingerprint] Source CRC [ " +
                            DocumentFingerprint.FormatFingerprint(oSource.CRC, true) +
                            " ] Destination CRC [ " +
                            DocumentFingerprint.FormatFingerprint(oDest.CRC, true) + " ]",
                            LogModule.Debug);
                        return true;
                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Only Folder and Document map; every other ItemType gives Unknown.
        /// </summary>
        public static DmoType GetDMOType(ItemType eType)
        {
            switch (eType)
            {
                case ItemType.Folder:
                    return DmoType.Folder;
                case ItemType.Document:
                    return DmoType.Document;
            }

            return DmoType.Unknown;
        }

        /// <summary>
        /// Unlike the constructor's direct cast, an integer outside the five known values gives
        /// Unknown.
        /// </summary>
        public static DmoType GetDMOType(int iObjectTypeID)
        {
            switch (iObjectTypeID)
            {
                case (int)DmoType.Dataroom:
                    return DmoType.Dataroom;
                case (int)DmoType.Rootfolder:
                    return DmoType.Rootfolder;
                case (int)DmoType.Folder:
                    return DmoType.Folder;
                case (int)DmoType.Document:
                    return DmoType.Document;
                case (int)DmoType.Fakeroot:
                    return DmoType.Fakeroot;
            }

            return DmoType.Unknown;
        }

        public override string ToString()
        {
            return "[" + ID + "] " + FullPath;
        }

        /// <summary>
        /// Compares names only, ignoring case with the current culture's lowercase; ID, path and
        /// type are ignored, so same-named files in different folders are equal. A null argument
        /// throws.
        /// </summary>
        public bool Equals(DMO oDMO)
        {
            if (Name == null)
            {
                return oDMO.Name == null;
            }

            if (oDMO.Name == null)
            {
                return false;
            }

            if (Name.ToLower() != oDMO.Name.ToLower())
            {
                return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is DMO))
            {
                return false;
            }

            return Equals((DMO) obj);
        }

        /// <summary>
        /// Matches Equals by hashing the lowercased name; a null name hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.ToLower().GetHashCode();
        }
    }
}
