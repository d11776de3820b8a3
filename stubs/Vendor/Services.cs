// STAND-IN for the vendor's dataroom service contracts (BrainloopClientLibrary.BrainloopServices): the data types the
// server answers with and the two services SendTo calls, each call sent to the dataroom server by ServiceClient.
namespace BrainloopClientLibrary.BrainloopServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Xml.Serialization;

    /// <summary>
    /// Imitates the dataroom and content services as thin wrappers over ServiceClient. Each method
    /// turns some of its arguments into query pairs and reads the XML answer into its result type,
    /// and several methods pass on fewer arguments than they take, such as fields, offset, count or
    /// order. Download takes the total length from an X-Length answer header and hands back the
    /// received bytes in a MemoryStream. Upload reads the whole content stream into memory and
    /// sends it as the request body. TreeItemCollection.Build links the flat item list by ParentID
    /// under the item named by RootID.
    /// </summary>
    public enum SendLinkType
    {
        Unknown = 0,
        ExternalsAnonymous = 1,
        Externals = 2,
        ExternalsWithPIN = 3,
        DRMembers = 4
    }

    public enum ItemType
    {
        Folder = 3,
        Document = 4
    }

    public enum ItemFields
    {
        All
    }

    public enum ItemOrder
    {
        FolderListing
    }

    public enum SortDirection
    {
        Ascending,
        Descending
    }

    public enum DataroomFields
    {
        All
    }

    public enum PermissionBits
    {
        CreateSubObject = 1
    }

    public enum VersionStatus
    {
        ContentFrozen = 18
    }

    public enum DownloadType
    {
        Original
    }

    public enum BrainloopFaultCode
    {
        Unknown,
        AccessDenied,
        AccessDenied_SMSRequired,
        AccessDenied_CertificateOrSMSRequired,
        AccessDenied_IncorrectPIN,
        ItemNotFound,
        InvalidArgument
    }

    public class BrainloopFault
    {
        public string Description { get; set; }

        public BrainloopFaultCode SubCode { get; set; }

        /// <summary>Where the server sent the PIN (with AccessDenied_SMSRequired).</summary>
        public string Receiver { get; set; }

        public int DataroomID { get; set; }
    }

    public class TreeItem
    {
        public int ID { get; set; }

        public int Version { get; set; }

        public int ParentID { get; set; }

        public ItemType ItemType { get; set; }

        public string Name { get; set; }

        public int DataroomID { get; set; }

        public int Status { get; set; }

        public string Path { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }

        public DateTime ContentModified { get; set; }

        public long Size { get; set; }

        public string Fingerprint { get; set; }

        public int SecurityCategoryID { get; set; }

        public int Versioning { get; set; }

        public SendLinkType MinLinkSecurity { get; set; }

        public bool AllowExternalBrainmarkDownload { get; set; }

        public bool AllowExternalOriginalDownload { get; set; }

        [XmlIgnore]
        public List<TreeItem> Children { get; } = new List<TreeItem>();
    }

    public class DataroomItem
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public int DRCID { get; set; }

        public string DRCName { get; set; }

        public int RootFolderID { get; set; }

        public int SMSLoginPolicy { get; set; }

        public string LogoUrl { get; set; }

        public string StylesheetUrl { get; set; }
    }

    public class ResultCollection<T>
    {
        public List<T> DataSource { get; set; } = new List<T>();
    }

    public class TreeItemCollection : ResultCollection<TreeItem>
    {
        public int RootID { get; set; }

        [XmlIgnore]
        public TreeItem Root { get; private set; }

        /// <summary>Hangs each item below its parent; the item asked for becomes the root.</summary>
        public void Build()
        {
            var byId = DataSource.ToDictionary(item => item.ID);
            foreach (TreeItem item in DataSource)
            {
                TreeItem parent;
                if (item.ID != RootID && byId.TryGetValue(item.ParentID, out parent))
                {
                    parent.Children.Add(item);
                }
            }

            TreeItem root;
            byId.TryGetValue(RootID, out root);
            Root = root;
        }
    }

    public class PermissionResult
    {
        public bool Value { get; set; }
    }

    public class SendOptions
    {
        public bool DownloadOriginal { get; set; }

        public bool DownloadBrainmark { get; set; }

        public bool AllowEdit { get; set; }
    }

    public class SendParameters
    {
        public string[] TOEmails { get; set; }

        public string Subject { get; set; }

        public string Comment { get; set; }

        public int ExpireDays { get; set; }

        public SendLinkType LinkType { get; set; }

        public bool DownloadOriginal { get; set; }

        public bool DownloadBrainmark { get; set; }

        public bool AllowEdit { get; set; }
    }

    public class User
    {
        public string Signature { get; set; }
    }

    public class DownloadItemParameters
    {
        public int ItemID { get; set; }

        public DownloadType DownloadType { get; set; }

        public long Offset { get; set; }

        public int Quota { get; set; }
    }

    public class DownloadItemRequest
    {
        public DownloadItemParameters Parameters { get; set; }
    }

    public class DownloadResult
    {
        public long Length { get; set; }
    }

    public class DownloadItemResponse
    {
        public DownloadResult ItemResult { get; set; }

        public Stream ContentStream { get; set; }
    }

    public class UploadItemParameters
    {
        public bool CreateNewVersion { get; set; }

        public string FileDescription { get; set; }

        public string FileName { get; set; }

        public int FolderID { get; set; }

        public int? ItemID { get; set; }

        public long Offset { get; set; }

        public int Quota { get; set; }

        public long Length { get; set; }
    }

    public class UploadItemRequest
    {
        public Stream ContentStream { get; set; }

        public UploadItemParameters ItemParameters { get; set; }
    }

    public class UploadResult
    {
        public int? ItemID { get; set; }
    }

    public class UploadItemResponse
    {
        public UploadResult Result { get; set; }
    }

    public interface IDataroomService
    {
        ResultCollection<DataroomItem> GetDatarooms(DataroomFields fields, string[] names, int offset, int count);

        ResultCollection<TreeItem> GetItems(int parentId, ItemType[] types, ItemFields fields, int offset, int count, ItemOrder order, SortDirection direction);

        TreeItemCollection GetSubtree(int rootId, int depth, ItemType[] types, ItemFields fields, int offset, int count);

        PermissionResult HasPermissionsForUser(int itemId, PermissionBits permission, bool inherited, int userId);

        SendOptions GetSendOptions(int itemId, int version);

        void SendItem(int itemId, SendParameters parameters, int version);

        void DeleteItem(int itemId);

        User GetUser(int userId, int dataroomId);

        void FreezeItem(int itemId, VersionStatus status, string comment);

        TreeItem CreateFolder(int parentId, string name, string description);

        TreeItem GetItemByPath(string path, int version);

        TreeItem GetItem(int itemId, int version);
    }

    public interface IContentService
    {
        DownloadItemResponse DownloadItem(DownloadItemRequest request);

        UploadItemResponse UploadItem(UploadItemRequest request);
    }

    internal class DataroomService : IDataroomService
    {
        private readonly ServiceClient client;

        internal DataroomService(ServiceClient client)
        {
            this.client = client;
        }

        public ResultCollection<DataroomItem> GetDatarooms(DataroomFields fields, string[] names, int offset, int count)
        {
            return client.Call<ResultCollection<DataroomItem>>("GetDatarooms", null);
        }

        public ResultCollection<TreeItem> GetItems(int parentId, ItemType[] types, ItemFields fields, int offset, int count, ItemOrder order, SortDirection direction)
        {
            return client.Call<ResultCollection<TreeItem>>("GetItems", null, "id", parentId, "types", types.Select(t => t.ToString()));
        }

        public TreeItemCollection GetSubtree(int rootId, int depth, ItemType[] types, ItemFields fields, int offset, int count)
        {
            return client.Call<TreeItemCollection>("GetSubtree", null, "id", rootId, "types", types.Select(t => t.ToString()));
        }

        public PermissionResult HasPermissionsForUser(int itemId, PermissionBits permission, bool inherited, int userId)
        {
            return client.Call<PermissionResult>("HasPermission", null, "id", itemId, "permission", permission);
        }

        public SendOptions GetSendOptions(int itemId, int version)
        {
            return client.Call<SendOptions>("GetSendOptions", null, "id", itemId);
        }

        public void SendItem(int itemId, SendParameters parameters, int version)
        {
            client.Call<object>(
                "SendItem",
                null,
                "id", itemId,
                "version", version,
                "to", parameters.TOEmails,
                "subject", parameters.Subject,
                "comment", parameters.Comment,
                "expire", parameters.ExpireDays,
                "link", parameters.LinkType,
                "original", parameters.DownloadOriginal,
                "brainmark", parameters.DownloadBrainmark,
                "edit", parameters.AllowEdit);
        }

        public void DeleteItem(int itemId)
        {
            client.Call<object>("DeleteItem", null, "id", itemId);
        }

        public User GetUser(int userId, int dataroomId)
        {
            return client.Call<User>("GetUser", null, "user", userId, "dataroom", dataroomId);
        }

        public void FreezeItem(int itemId, VersionStatus status, string comment)
        {
            client.Call<object>("FreezeItem", null, "id", itemId, "status", (int)status);
        }

        public TreeItem CreateFolder(int parentId, string name, string description)
        {
            return client.Call<TreeItem>("CreateFolder", null, "id", parentId, "name", name);
        }

        public TreeItem GetItemByPath(string path, int version)
        {
            return client.Call<TreeItem>("GetItemByPath", null, "path", path);
        }

        public TreeItem GetItem(int itemId, int version)
        {
            return client.Call<TreeItem>("GetItem", null, "id", itemId);
        }
    }

    internal class ContentService : IContentService
    {
        private readonly ServiceClient client;

        internal ContentService(ServiceClient client)
        {
            this.client = client;
        }

        public DownloadItemResponse DownloadItem(DownloadItemRequest request)
        {
            WebHeaderCollection headers;
            var parameters = request.Parameters;
            byte[] content = client.Send("Download", null, new object[] { "id", parameters.ItemID, "offset", parameters.Offset, "quota", parameters.Quota }, out headers);
            return new DownloadItemResponse
            {
                ItemResult = new DownloadResult { Length = long.Parse(headers["X-Length"]) },
                ContentStream = new MemoryStream(content)
            };
        }

        public UploadItemResponse UploadItem(UploadItemRequest request)
        {
            var parameters = request.ItemParameters;
            var content = new MemoryStream();
            request.ContentStream.CopyTo(content);
            return new UploadItemResponse
            {
                Result = client.Call<UploadResult>(
                    "Upload",
                    content.ToArray(),
                    "folder", parameters.FolderID,
                    "item", parameters.ItemID,
                    "name", parameters.FileName,
                    "offset", parameters.Offset,
                    "length", parameters.Length,
                    "newversion", parameters.CreateNewVersion)
            };
        }
    }
}
