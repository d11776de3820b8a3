/*
 * Reads a settings XML file once at construction and exposes each setting as a read-only property.
 * Every getter queries the in-memory document under the /option root and supplies its own default
 * when the node is absent. Nothing is cached, so each read queries the document again. Password is
 * the one getter with side effects: it can rewrite the document and call Save, which writes it
 * back to the path given at construction.
 */
using System.IO;
using System.Security;
using System.Xml;
using Brainloop.Client.Tools.Helpers;

namespace SendTo
{
	public class ArgumentXmlFile
	{
		/// <summary>
		/// Not readonly because the Password getter passes it by ref to XmlHelpers during the
		/// password migration.
		/// </summary>
		private XmlDocument mXmlDoc;
		/// <summary>
		/// Kept so Save writes back to the same file the constructor loaded.
		/// </summary>
		private readonly string msXmlFilePath;

		public string Server
		{
			// The format call builds "/option/Server", the same path shape as the other getters.
			get { return XmlHelpers.GetString(mXmlDoc, string.Format("/{0}/Server", "option"), null); }
		}

		public bool EnableCertificatePinning
		{
			get { return XmlHelpers.GetBool(mXmlDoc, "/option/EnableCertificatePinning", false); }
		}

		public string Username
		{
			get { return XmlHelpers.GetString(mXmlDoc, "/option/Username", null); }
		}

		public SecureString Password
		{
			get
			{
				// The encrypted form takes priority, so the plaintext node is only consulted when
				// EncryptedPassword is absent.
				var encryptedPassword = XmlHelpers.GetString(mXmlDoc, "/option/EncryptedPassword", null);
				if (encryptedPassword == null)
				{
					// if no encrypted password was found, try to get the old plaintext password and save it encrypted
					var password = XmlHelpers.GetString(mXmlDoc, "/option/Password", null);
					if (password != null)
					{
						// Encrypted before the plaintext node is removed, so the value is still in
						// hand when the new node is added.
						encryptedPassword = StringUtil.EncryptStringUtf8(password);

						// remove plaintext password node
						XmlHelpers.RemoveNode(ref mXmlDoc, "/option/Password");
						XmlHelpers.AddSettingToXml(ref mXmlDoc, "option/EncryptedPassword", encryptedPassword);
						// Persisting here means the next run finds EncryptedPassword and skips
						// this branch, so merely reading Password can write to disk.
						Save();
					}
				}

				// Reached with null only when neither password node exists.
				if (encryptedPassword == null)
				{
					return null;
				}

				// Decrypted again on every read into a SecureString.
				return StringUtil.DecryptStringUtf8(encryptedPassword);
			}
		}

		public string CertIssuer
		{
			get { return XmlHelpers.GetString(mXmlDoc, "/option/CertIssuer", null); }
		}

		public string CertSubject
		{
			// Backed by the CertName node, not a node named CertSubject.
			get { return XmlHelpers.GetString(mXmlDoc, "/option/CertName", null); }
		}

		public string CertSerialnumber
		{
			get { return XmlHelpers.GetString(mXmlDoc, "/option/CertSerial", null); }
		}

		public bool WindowsLogin
		{
			get { return XmlHelpers.GetBool(mXmlDoc, "/option/WindowsLogin", false); }
		}

		public string[] LocalPath
		{
			// An empty array default lets callers enumerate without a null check.
			get { return XmlHelpers.GetStringArray(mXmlDoc, "/option/LocalPath", new string[]{}); }
		}

		public string[] ExclusionFilter
		{
			get { return XmlHelpers.GetStringArray(mXmlDoc, "/option/ExclusionFilter", new string[] { }); }
		}

		public string TargetObjectPath
		{
			get { return XmlHelpers.GetString(mXmlDoc, "/option/TargetPath", null); }
		}

		public int TargetObjectID
		{
			get { return XmlHelpers.GetInt(mXmlDoc, "/option/ObjectID", 0); }
		}

		public int DataroomID
		{
			get { return XmlHelpers.GetInt(mXmlDoc, "/option/DataroomID", 0); }
		}

		public string DataroomName
		{
			// Defaults to an empty string, unlike the other string settings, which default to
			// null.
			get { return XmlHelpers.GetString(mXmlDoc, "/option/DataroomName", string.Empty); }
		}

		public bool LaunchedFromTrayController
		{
			get { return XmlHelpers.GetBool(mXmlDoc, "/option/LaunchedFromTrayController", false); }
		}

		public bool Simulation
		{
			get { return XmlHelpers.GetBool(mXmlDoc, "/option/Simulation", false); }
		}

		public bool IgnoreRoot
		{
			get { return XmlHelpers.GetBool(mXmlDoc, "/option/IgnoreRoot", false); }
		}

		public bool Move
		{
			get { return XmlHelpers.GetBool(mXmlDoc, "/option/Move", false); }
		}

		public bool HasUI
		{
			get { return XmlHelpers.GetBool(mXmlDoc, "/option/HasUI", false); }
		}

		public string ReportPath
		{
			// The default is read from Program._settings on every call, even when the node exists,
			// because C# evaluates arguments before the call.
			get { return XmlHelpers.GetString(mXmlDoc, "/option/ReportPath", Program._settings.ReportPath); }
		}

		public Code.Enums.TransferMode TransferMode
		{
			get
			{
				// Lowercased so "Down" or "DOWNLOAD" match the cases below; a missing node becomes
				// "up".
				var sMode = XmlHelpers.GetString(mXmlDoc, "/option/Mode", "up").ToLower();
				switch (sMode)
				{
					case "download":
					case "down":
						return Code.Enums.TransferMode.Download;
					// Any other value, such as "up", "upload" or a misspelling, is treated as
					// Upload.
					default:
						return Code.Enums.TransferMode.Upload;
				}
			}
		}

		public ArgumentXmlFile(string sXmlFilePath)
		{
			msXmlFilePath = sXmlFilePath;
			mXmlDoc = new XmlDocument();
			// A missing file leaves an empty document rather than throwing.
			if (File.Exists(sXmlFilePath))
			{
				mXmlDoc.Load(sXmlFilePath);
			}
		}

		public void Save()
		{
			// Any existing file is deleted before the document is written to the path.
			if (File.Exists(msXmlFilePath))
			{
				File.Delete(msXmlFilePath);
			}
			mXmlDoc.Save(msXmlFilePath);
		}
	}
}
