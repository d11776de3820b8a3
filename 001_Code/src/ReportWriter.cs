/*
 * Collects one record per transferred file or folder and writes them all once as a report at the
 * configured report path. A ReportEntry stamps its start time when constructed. CloseEntry then
 * records the outcome and adds the entry to the shared Program._report writer. The writer deletes
 * any old report when it is built and accepts entries under a lock. Close turns the entries into
 * an XML tree and either saves it as raw XML or runs it through an embedded XSLT stylesheet,
 * depending on the path's ending. A flag stops a second Close from writing again.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Diagnostics;
using System.Collections.Generic;

using System.IO;


using SendTo.Code;
using SendTo.Code.Enums;

namespace SendTo
{
	public class ReportWriter
	{
		/// <summary>
		/// An entry only appears in the report once CloseEntry is called, because that is the only
		/// place it is added to the writer.
		/// </summary>
		public class ReportEntry
		{
			private readonly string _source;
			private readonly string _destination;
			private readonly string _type;
			private TransferStatus _status;
			private DateTime _start;
			private DateTime _end;
			private long _bytes;
			private string _fingerprint;
			private int _objectID;
			private string _error;
			
			public bool HasError {
				get {
					// Only the status decides this, so an error text stored with any other status
					// does not count as an error.
					return (_status == TransferStatus.Error);
				}
			}

			/// <summary>
			/// This overload leaves the type empty, so the entry's "type" attribute is written as
			/// an empty string.
			/// </summary>
			public ReportEntry(string source, string destination) {
				_source = string.Empty;
				_destination = string.Empty;
				_type = string.Empty;
				_status = TransferStatus.NotChanged;
				_start = DateTime.MinValue;
				_end = DateTime.MinValue;
				_fingerprint = string.Empty;
				_error = string.Empty;
			
				_source = source;
				_destination = destination;
				_start = DateTime.Now;
			}

			public ReportEntry(string source, string destination, bool isFolder) {
				_source = string.Empty;
				_destination = string.Empty;
				_type = string.Empty;
				_start = DateTime.MinValue;
				_end = DateTime.MinValue;
				_fingerprint = string.Empty;
				
				_error = string.Empty;

				// The label is translated at construction, so it uses the language active at that
				// moment.
				_type = isFolder ? SendTo.Translations.TranslationService.Instance.Translate("Type_Folder") : SendTo.Translations.TranslationService.Instance.Translate("Type_File");
				_status = TransferStatus.NotChanged;
				
				_source = source;
				_destination = destination;

				_start = DateTime.Now;
			}

			public void CloseEntry(TransferStatus eStatus, long lBytes, string sFingerprint, int iObjectID, string sError) {
				_status = eStatus;
				_end = DateTime.Now;
				_bytes = lBytes;
				_fingerprint = sFingerprint;
				_objectID = iObjectID;
				_error = sError;

				// AddEntry does not check for duplicates, so closing the same entry twice lists it
				// twice.
				Program._report.AddEntry(this);
			}

			/// <summary>
			/// Builds an "Entry" element holding every field as an attribute. Dates and numbers use
			/// their default ToString, so date text follows the current culture.
			/// </summary>
			public XmlNode ToXML(XmlDocument oDoc) {
				XmlNode oEntry = oDoc.CreateNode(XmlNodeType.Element, "Entry", null);
				
				oEntry.Attributes.Append(oDoc.CreateAttribute("type"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("status"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("start"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("end"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("bytes"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("objectID"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("CRC"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("source"));
				oEntry.Attributes.Append(oDoc.CreateAttribute("dest"));

				oEntry.Attributes["type"].Value = _type;
				// The status is looked up by its enum name, so Error becomes the key
				// "Status_Error".
				oEntry.Attributes["status"].Value = SendTo.Translations.TranslationService.Instance.Translate("Status_" + _status.ToString());
				oEntry.Attributes["start"].Value = _start.ToString();
				oEntry.Attributes["end"].Value = _end.ToString(); ;
				oEntry.Attributes["dest"].Value = _destination;
				oEntry.Attributes["bytes"].Value = _bytes.ToString();
				oEntry.Attributes["objectID"].Value = _objectID.ToString();
				oEntry.Attributes["CRC"].Value = _fingerprint.ToString();
				oEntry.Attributes["source"].Value = _source;

				// The "error" attribute is written only when there is error text, so readers must
				// treat it as optional.
				if (!string.IsNullOrEmpty(_error)) {
					oEntry.Attributes.Append(oDoc.CreateAttribute("error"));
					oEntry.Attributes["error"].Value = _error;
				}

				return oEntry;
			}
		}

		private readonly List<ReportEntry> _entries;
		private readonly string _finalURL;
		private readonly string _strMode;
		/// <summary>
		/// This is set after either output branch, not only the XSLT one.
		/// </summary>
		private bool _bXSLTResultSuccessfullyWrittenToFile;

		public int CountOfReportEntries {
			get { return _entries.Count; }
		}

		public ReportWriter(string sURL, string sMode) {
			_entries = new List<ReportEntry>();
			_finalURL = string.Empty;
			_strMode = string.Empty;

			_finalURL = sURL;
			_strMode = sMode;

			// Removing the previous report means no stale file remains if Close is never reached.
			if (File.Exists(Program._settings.ReportPath))
				File.Delete(Program._settings.ReportPath);
		}

		public void AddEntry(ReportEntry reportEntry) {
			lock (_entries) {
				_entries.Add(reportEntry);
			}
		}

		public void Close() {
			XmlDocument oDoc;
			XmlNode oRoot;
			XmlNode oServerReport;

			// Repeated Close calls return here, leaving the first written file untouched.
			if (_bXSLTResultSuccessfullyWrittenToFile == true) // Skip writing of second result file
				return;

			Util.ToLog("ReportWriter.Close() Going to write [ " + _entries.Count + " ] report entries", 
				LogModule.Debug);

			oDoc = new XmlDocument();
			oRoot = oDoc.CreateNode(XmlNodeType.Element, "root", null);

			oServerReport = oDoc.CreateNode(XmlNodeType.Element, "Server", null);
			oServerReport.InnerText = Util.EncodeXML(_finalURL);
			oRoot.AppendChild(oServerReport);

			XmlNode oMode = oDoc.CreateNode(XmlNodeType.Element, "Mode", null);
			oMode.InnerText = Util.EncodeXML(_strMode);
			oRoot.AppendChild(oMode);

			foreach (ReportEntry oEntry in _entries) {
				oRoot.AppendChild(oEntry.ToXML(oDoc));
			}

			oDoc.AppendChild(oRoot);

			// The match ignores case and needs no dot, so "report.XML" and "reportxml" are saved
			// raw, while ".html" goes through XSLT.
			if (Program._settings.ReportPath.ToLower().EndsWith("xml"))
			{
				oDoc.Save(Program._settings.ReportPath);
			}

			else
			{
				// Translated column labels become attributes of one "LocaleString" node. It is
				// added after the entries, so it is the root's last child, where the stylesheet
				// can read it.
				XmlNode oLocale = oDoc.CreateNode(XmlNodeType.Element, "LocaleString", null);

				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "Type");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "Status");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "Start");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "End");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "Bytes");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "fingerprint");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "ObjectID");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "Source");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "Destination");
				oLocale = AddTextAndAttributeNode(oLocale, oDoc, "Error");

				oRoot.AppendChild(oLocale);

				XslCompiledTransform oXsltTransformator;
				oXsltTransformator = new XslCompiledTransform();
				using (Stream stream = Util.GetResourceStream( "SendTo.Resources.report.xslt" ))
					oXsltTransformator.Load(new XmlTextReader(stream), null, null);

				// FileMode.Create overwrites any existing file, and FileShare.Read lets others
				// read it while the transform writes.
				using (FileStream XsltTarget = File.Open(Program._settings.ReportPath, FileMode.Create, FileAccess.Write, FileShare.Read))
					oXsltTransformator.Transform(oDoc, null, XsltTarget);
			}

			_bXSLTResultSuccessfullyWrittenToFile = true;
		}

		/// <summary>
		/// Adds an attribute named after the text, valued with the translation of "Report_" plus
		/// that text. It returns the same node so calls can be chained.
		/// </summary>
		private static XmlNode AddTextAndAttributeNode(XmlNode oNode, XmlDocument oDoc, string sNodeText)
		{
			oNode.Attributes.Append(oDoc.CreateAttribute(sNodeText));

			oNode.Attributes[sNodeText].Value = SendTo.Translations.TranslationService.Instance.Translate("Report_" + sNodeText);
			return oNode;
		}
	}
}
