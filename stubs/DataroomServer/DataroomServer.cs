// STAND-IN for the vendor's dataroom server, which cannot be had here. It answers the calls of the stand-in client
// library (stubs/Vendor) on 127.0.0.1:  mono DataroomServer.exe <port> <data folder>
// The data folder holds:
//   server.xml    users and dataroom settings, written by hand, e.g.
//                 <server apiversion="3.0.0">   (the API version it reports; 3.0.0 when left out)
//                   <user id="1" name="alice" password="secret" email="alice@example.com" certserial="0A1B" signature="Alice" denycreate="DR/ReadOnly" />
//                   <dataroom name="DR" pin="false" versioning="Manual" minlink="Externals" original="true" brainmark="true" edit="false" />
//                 </server>
//   <name>/       each top folder is a dataroom; its files and folders are the dataroom's documents and folders
//   .meta.xml     ids, versions and frozen status of the items (kept by the server)
//   .versions/    the content of replaced versions;  .outbox/  the messages the server "sends" (links, PINs)
namespace DataroomServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using BrainloopClientLibrary;
    using BrainloopClientLibrary.BrainloopServices;

    public class FaultException : Exception
    {
        public FaultException(BrainloopFaultCode code, string description)
            : base(description)
        {
            Fault = new BrainloopFault { SubCode = code, Description = description };
        }

        public BrainloopFault Fault { get; private set; }
    }

    public class Session
    {
        public XmlElement User;
        public HashSet<int> UnlockedDatarooms = new HashSet<int>();
    }

    public class Server
    {
        private readonly string root;
        private readonly XmlDocument config = new XmlDocument();
        private readonly XmlDocument meta = new XmlDocument();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, string> samlTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> pins = new Dictionary<string, string>();
        private readonly string baseUrl;

        public Server(string root, int port)
        {
            this.root = Path.GetFullPath(root);
            baseUrl = "http://127.0.0.1:" + port + "/";
            config.Load(Path.Combine(this.root, "server.xml"));
            string metaPath = Path.Combine(this.root, ".meta.xml");
            if (File.Exists(metaPath))
            {
                meta.Load(metaPath);
            }
            else
            {
                meta.LoadXml("<meta next=\"1\" />");
            }
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: DataroomServer.exe <port> <data folder>");
                Environment.Exit(2);
            }

            int port = int.Parse(args[0]);
            var server = new Server(args[1], port);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Dataroom server on http://127.0.0.1:{0}/ serving {1}", port, server.root);
            while (true)
            {
                server.Handle(listener.GetContext());
            }
        }

        public void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            byte[] answer = new byte[0];
            try
            {
                string call = context.Request.Url.AbsolutePath.TrimStart('/');
                var query = context.Request.QueryString;
                byte[] body;
                using (var memory = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(memory);
                    body = memory.ToArray();
                }

                if (call == "empty.htm")
                {
                    answer = Encoding.UTF8.GetBytes("<html></html>");
                }
                else if (call == "saml/signin")
                {
                    var form = System.Web.HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                    XmlElement user = FindUser(form["user"]);
                    if (user == null || user.GetAttribute("password") != form["password"])
                    {
                        throw new UnauthorizedAccessException("Sign-in refused");
                    }

                    string token = NewKey();
                    samlTokens[token] = user.GetAttribute("name");
                    answer = Encoding.UTF8.GetBytes(token);
                }
                else if (call == "api/Connect")
                {
                    answer = Serialize(Connect(query));
                }
                else if (call.StartsWith("api/"))
                {
                    Session session;
                    if (!sessions.TryGetValue(context.Request.Headers["X-Session"] ?? string.Empty, out session))
                    {
                        throw new UnauthorizedAccessException("No valid session");
                    }

                    answer = Call(call.Substring(4), query, body, session, response);
                    SaveMeta();
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                response.StatusCode = 401;
                answer = Encoding.UTF8.GetBytes(ex.Message);
            }
            catch (FaultException ex)
            {
                response.StatusCode = 500;
                answer = Serialize(ex.Fault);
            }
            catch (Exception ex)
            {
                response.StatusCode = 500;
                answer = Serialize(new BrainloopFault { SubCode = BrainloopFaultCode.Unknown, Description = ex.Message });
            }

            response.ContentLength64 = answer.Length;
            response.OutputStream.Write(answer, 0, answer.Length);
            response.Close();
        }

        private SessionInfo Connect(System.Collections.Specialized.NameValueCollection query)
        {
            XmlElement user = null;
            if (query["certificate"] != null)
            {
                var certificate = new X509Certificate2(Convert.FromBase64String(query["certificate"]));
                user = config.SelectNodes("/server/user").Cast<XmlElement>().FirstOrDefault(u =>
                    string.Equals(u.GetAttribute("certserial"), certificate.GetSerialNumberString(), StringComparison.OrdinalIgnoreCase));
                using (RSA key = certificate.GetRSAPublicKey())
                {
                    long age = DateTime.UtcNow.Ticks - long.Parse(query["stamp"]);
                    if (user != null && (Math.Abs(age) > TimeSpan.TicksPerMinute * 5 ||
                        !key.VerifyData(Encoding.UTF8.GetBytes(query["stamp"]), Convert.FromBase64String(query["signature"]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)))
                    {
                        user = null;
                    }
                }
            }
            else if (query["token"] != null)
            {
                string name;
                user = samlTokens.TryGetValue(query["token"], out name) ? FindUser(name) : null;
            }
            else
            {
                user = FindUser(query["user"]);
                if (user != null && user.GetAttribute("password") != query["password"])
                {
                    user = null;
                }
            }

            if (user == null)
            {
                throw new UnauthorizedAccessException("Login refused");
            }

            string sessionKey = NewKey();
            sessions[sessionKey] = new Session { User = user };
            return new SessionInfo { UserID = int.Parse(user.GetAttribute("id")), APIVersion = config.DocumentElement.HasAttribute("apiversion") ? config.DocumentElement.GetAttribute("apiversion") : "3.0.0", BDRSVersion = "8.0.0.0", Key = sessionKey };
        }

        private byte[] Call(string call, System.Collections.Specialized.NameValueCollection query, byte[] body, Session session, HttpListenerResponse response)
        {
            Func<string, int> number = name => int.Parse(query[name], CultureInfo.InvariantCulture);
            switch (call)
            {
                case "GetDatarooms":
                    return Serialize(new ResultCollection<DataroomItem>
                    {
                        DataSource = Directory.GetDirectories(root).Where(Visible).Select(d =>
                        {
                            int id = Id(Path.GetFileName(d));
                            return new DataroomItem
                            {
                                ID = id,
                                Name = Path.GetFileName(d),
                                RootFolderID = id,
                                DRCID = 1,
                                DRCName = Path.GetFileName(root),
                                SMSLoginPolicy = DataroomSetting(Path.GetFileName(d), "pin") == "true" ? 3 : 1
                            };
                        }).ToList()
                    });
                case "GetItems":
                case "GetSubtree":
                {
                    string folder = Resolve(number("id"), session);
                    string[] types = (query["types"] ?? "Folder\nDocument").Split('\n');
                    var items = new List<TreeItem>();
                    if (call == "GetSubtree")
                    {
                        items.Add(Item(folder));
                    }

                    AddChildren(folder, types, call == "GetSubtree", items);
                    var collection = call == "GetSubtree" ? new TreeItemCollection { RootID = number("id") } : new ResultCollection<TreeItem>();
                    collection.DataSource = items;
                    return call == "GetSubtree" ? Serialize((TreeItemCollection)collection) : Serialize(collection);
                }

                case "GetItem":
                    return Serialize(Item(Resolve(number("id"), session)));
                case "GetItemByPath":
                {
                    string relative = string.Join("/", query["path"].Split('/').Select(p => p.Trim()).Where(p => p.Length > 0));
                    if (relative.Length == 0 || !Exists(relative))
                    {
                        return new byte[0];
                    }

                    return Serialize(Item(Resolve(Id(relative), session)));
                }

                case "CreateFolder":
                {
                    string parent = Resolve(number("id"), session);
                    string relative = parent + "/" + CheckName(query["name"]);
                    CheckCreate(session, parent);
                    if (Exists(relative))
                    {
                        throw new FaultException(BrainloopFaultCode.InvalidArgument, "The name is not unique: " + relative);
                    }

                    Directory.CreateDirectory(Full(relative));
                    return Serialize(Item(relative));
                }

                case "Upload":
                    return Serialize(Upload(query, body, session));
                case "Download":
                {
                    string relative = Resolve(number("id"), session);
                    using (var file = File.OpenRead(Full(relative)))
                    {
                        long offset = long.Parse(query["offset"], CultureInfo.InvariantCulture);
                        var content = new byte[Math.Max(0, Math.Min(number("quota"), file.Length - offset))];
                        file.Position = offset;
                        int read = 0;
                        while (read < content.Length)
                        {
                            read += file.Read(content, read, content.Length - read);
                        }

                        response.Headers["X-Length"] = file.Length.ToString(CultureInfo.InvariantCulture);
                        return content;
                    }
                }

                case "DeleteItem":
                {
                    string relative = Resolve(number("id"), session);
                    if (Directory.Exists(Full(relative)))
                    {
                        Directory.Delete(Full(relative), true);
                    }
                    else
                    {
                        File.Delete(Full(relative));
                    }

                    foreach (XmlElement item in meta.DocumentElement.ChildNodes.Cast<XmlElement>().ToList())
                    {
                        if (item.GetAttribute("path") == relative || item.GetAttribute("path").StartsWith(relative + "/"))
                        {
                            meta.DocumentElement.RemoveChild(item);
                        }
                    }

                    return new byte[0];
                }

                case "FreezeItem":
                    Meta(Resolve(number("id"), session)).SetAttribute("status", query["status"]);
                    return new byte[0];
                case "HasPermission":
                {
                    string relative = Resolve(number("id"), session);
                    bool allowed = true;
                    try
                    {
                        CheckCreate(session, relative);
                    }
                    catch (FaultException)
                    {
                        allowed = false;
                    }

                    return Serialize(new PermissionResult { Value = allowed });
                }

                case "GetSendOptions":
                {
                    string dataroom = Resolve(number("id"), session).Split('/')[0];
                    return Serialize(new SendOptions
                    {
                        DownloadOriginal = DataroomSetting(dataroom, "original") != "false",
                        DownloadBrainmark = DataroomSetting(dataroom, "brainmark") != "false",
                        AllowEdit = DataroomSetting(dataroom, "edit") == "true"
                    });
                }

                case "SendItem":
                {
                    string relative = Resolve(number("id"), session);
                    var message = new StringBuilder();
                    message.AppendLine("From: " + session.User.GetAttribute("name"));
                    message.AppendLine("To: " + query["to"].Replace("\n", ", "));
                    message.AppendLine("Subject: " + query["subject"]);
                    message.AppendLine("Link: " + baseUrl + "link?id=" + number("id") + "&version=" + query["version"] + "&type=" + query["link"]);
                    message.AppendLine("Document: " + relative);
                    message.AppendLine("Expires: " + DateTime.UtcNow.AddDays(number("expire")).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    message.AppendLine("Download original: " + query["original"] + ", brainmark: " + query["brainmark"] + ", edit: " + query["edit"]);
                    message.AppendLine();
                    message.AppendLine(query["comment"]);
                    WriteOutbox("send", message.ToString());
                    return new byte[0];
                }

                case "GetUser":
                    return Serialize(new User { Signature = session.User.GetAttribute("signature") });
                case "SMSRequest":
                    SendPin(session, number("dataroom"));
                    return new byte[0];
                case "ResolvePIN":
                {
                    string key = PinKey(session, number("dataroom"));
                    string pin;
                    if (!pins.TryGetValue(key, out pin) || pin != query["pin"])
                    {
                        throw new FaultException(BrainloopFaultCode.AccessDenied_IncorrectPIN, "The PIN is not correct");
                    }

                    pins.Remove(key);
                    session.UnlockedDatarooms.Add(number("dataroom"));
                    return new byte[0];
                }

                default:
                    throw new FaultException(BrainloopFaultCode.InvalidArgument, "Unknown call " + call);
            }
        }

        private UploadResult Upload(System.Collections.Specialized.NameValueCollection query, byte[] body, Session session)
        {
            string folder = Resolve(int.Parse(query["folder"]), session);
            string relative = folder + "/" + CheckName(query["name"]);
            bool exists = File.Exists(Full(relative));
            if (exists != (query["item"] != null))
            {
                throw new FaultException(BrainloopFaultCode.InvalidArgument, exists ? "The name is not unique: " + relative : "Object " + query["item"] + " not found");
            }

            if (!exists)
            {
                CheckCreate(session, folder);
            }

            string part = Path.Combine(root, ".upload", Id(folder) + "_" + query["name"]);
            Directory.CreateDirectory(Path.GetDirectoryName(part));
            long offset = long.Parse(query["offset"], CultureInfo.InvariantCulture);
            using (var file = new FileStream(part, offset == 0 ? FileMode.Create : FileMode.OpenOrCreate))
            {
                if (file.Length != offset)
                {
                    throw new FaultException(BrainloopFaultCode.InvalidArgument, "Chunk at offset " + offset + " does not follow " + file.Length);
                }

                file.Position = offset;
                file.Write(body, 0, body.Length);
            }

            if (offset + body.Length < long.Parse(query["length"], CultureInfo.InvariantCulture))
            {
                return new UploadResult();
            }

            XmlElement item = Meta(relative);
            if (exists && query["newversion"] == "True")
            {
                string versions = Path.Combine(root, ".versions");
                Directory.CreateDirectory(versions);
                File.Copy(Full(relative), Path.Combine(versions, item.GetAttribute("id") + "." + item.GetAttribute("version")), true);
                item.SetAttribute("version", (int.Parse(item.GetAttribute("version")) + 1).ToString());
            }

            if (exists)
            {
                File.Delete(Full(relative));
            }

            File.Move(part, Full(relative));
            return new UploadResult { ItemID = int.Parse(item.GetAttribute("id")) };
        }

        private void AddChildren(string folder, string[] types, bool deep, List<TreeItem> items)
        {
            foreach (string entry in Directory.GetFileSystemEntries(Full(folder)).Where(Visible).OrderBy(e => e, StringComparer.Ordinal))
            {
                string relative = folder + "/" + Path.GetFileName(entry);
                bool isFolder = Directory.Exists(entry);
                if (types.Contains(isFolder ? "Folder" : "Document"))
                {
                    items.Add(Item(relative));
                }

                if (deep && isFolder)
                {
                    AddChildren(relative, types, true, items);
                }
            }
        }

        private TreeItem Item(string relative)
        {
            string full = Full(relative);
            bool isFolder = Directory.Exists(full);
            string[] parts = relative.Split('/');
            string parent = string.Join("/", parts.Take(parts.Length - 1));
            XmlElement item = Meta(relative);
            var written = isFolder ? Directory.GetLastWriteTimeUtc(full) : File.GetLastWriteTimeUtc(full);
            var modified = new DateTime(written.Ticks - (written.Ticks % 10), DateTimeKind.Unspecified);
            var result = new TreeItem
            {
                ID = int.Parse(item.GetAttribute("id")),
                Version = int.Parse(item.GetAttribute("version")),
                ParentID = parent.Length == 0 ? 0 : Id(parent),
                ItemType = isFolder ? ItemType.Folder : ItemType.Document,
                Name = parts.Last(),
                DataroomID = Id(parts[0]),
                Status = int.Parse(item.GetAttribute("status")),
                Path = "/" + (parent.Length == 0 ? string.Empty : parent + "/"),
                Created = DateTime.SpecifyKind(File.GetCreationTimeUtc(full), DateTimeKind.Unspecified),
                Modified = modified,
                ContentModified = modified,
                Versioning = (int)Enum.Parse(typeof(SendTo.Code.Enums.VersioningType), DataroomSetting(parts[0], "versioning") ?? "Off"),
                MinLinkSecurity = (SendLinkType)Enum.Parse(typeof(SendLinkType), DataroomSetting(parts[0], "minlink") ?? "Unknown"),
                AllowExternalOriginalDownload = DataroomSetting(parts[0], "original") != "false",
                AllowExternalBrainmarkDownload = DataroomSetting(parts[0], "brainmark") != "false"
            };
            if (!isFolder)
            {
                byte[] crc, reflected;
                SendTo.DocumentFingerprint.Create(new FileInfo(full), out crc, out reflected);
                result.Size = new FileInfo(full).Length;
                result.Fingerprint = SendTo.DocumentFingerprint.FormatFingerprint(reflected, true);
            }

            return result;
        }

        /// <summary>The path of an item the session may use; a dataroom that wants a PIN sends one first.</summary>
        private string Resolve(int id, Session session)
        {
            XmlElement item = meta.DocumentElement.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == id.ToString());
            if (item == null || !Exists(item.GetAttribute("path")))
            {
                throw new FaultException(BrainloopFaultCode.ItemNotFound, "Object " + id + " not found");
            }

            string relative = item.GetAttribute("path");
            int dataroomId = Id(relative.Split('/')[0]);
            if (DataroomSetting(relative.Split('/')[0], "pin") == "true" && !session.UnlockedDatarooms.Contains(dataroomId))
            {
                SendPin(session, dataroomId);
                throw new FaultException(BrainloopFaultCode.AccessDenied_SMSRequired, "The dataroom needs a PIN")
                {
                    Fault = { Receiver = session.User.GetAttribute("email"), DataroomID = dataroomId }
                };
            }

            return relative;
        }

        private void SendPin(Session session, int dataroomId)
        {
            string pin = new Random().Next(100000, 1000000).ToString();
            pins[PinKey(session, dataroomId)] = pin;
            WriteOutbox("pin", "To: " + session.User.GetAttribute("email") + Environment.NewLine + "PIN: " + pin + Environment.NewLine);
        }

        private static string PinKey(Session session, int dataroomId)
        {
            return session.User.GetAttribute("name") + "/" + dataroomId;
        }

        private void CheckCreate(Session session, string folder)
        {
            foreach (string denied in session.User.GetAttribute("denycreate").Split(';').Where(d => d.Length > 0))
            {
                if (folder == denied || folder.StartsWith(denied + "/"))
                {
                    throw new FaultException(BrainloopFaultCode.AccessDenied, "No permission to create objects in " + folder);
                }
            }
        }

        private static string CheckName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(new[] { '/', '\\' }) >= 0 || name.StartsWith("."))
            {
                throw new FaultException(BrainloopFaultCode.InvalidArgument, "Invalid name " + name);
            }

            return name;
        }

        private void WriteOutbox(string kind, string text)
        {
            string outbox = Path.Combine(root, ".outbox");
            Directory.CreateDirectory(outbox);
            File.WriteAllText(Path.Combine(outbox, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + kind + "-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt"), text);
        }

        /// <summary>The id of a path, given when the server first sees it.</summary>
        private int Id(string relative)
        {
            return int.Parse(Meta(relative).GetAttribute("id"));
        }

        private XmlElement Meta(string relative)
        {
            XmlElement item = meta.DocumentElement.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("path") == relative);
            if (item == null)
            {
                item = meta.CreateElement("item");
                int next = int.Parse(meta.DocumentElement.GetAttribute("next"));
                item.SetAttribute("id", next.ToString());
                item.SetAttribute("path", relative);
                item.SetAttribute("version", "1");
                item.SetAttribute("status", "0");
                meta.DocumentElement.SetAttribute("next", (next + 1).ToString());
                meta.DocumentElement.AppendChild(item);
            }

            return item;
        }

        private void SaveMeta()
        {
            meta.Save(Path.Combine(root, ".meta.xml"));
        }

        private string DataroomSetting(string dataroom, string name)
        {
            var element = config.SelectNodes("/server/dataroom").Cast<XmlElement>().FirstOrDefault(d => d.GetAttribute("name") == dataroom);
            return element != null && element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        private XmlElement FindUser(string name)
        {
            return config.SelectNodes("/server/user").Cast<XmlElement>().FirstOrDefault(u => string.Equals(u.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        private bool Exists(string relative)
        {
            return File.Exists(Full(relative)) || Directory.Exists(Full(relative));
        }

        private string Full(string relative)
        {
            return Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        private static bool Visible(string path)
        {
            return !Path.GetFileName(path).StartsWith(".") && Path.GetFileName(path) != "server.xml";
        }

        private static string NewKey()
        {
            var bytes = new byte[48];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            return Convert.ToBase64String(bytes);
        }

        private static byte[] Serialize<T>(T value)
        {
            using (var memory = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(memory, value);
                return memory.ToArray();
            }
        }
    }
}
