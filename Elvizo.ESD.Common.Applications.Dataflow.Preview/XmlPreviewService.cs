/*
 * Fetches preview rows for an XML file through the PreviewService base. It passes the caller's
 * field and XPath settings through with the given file and schema URLs. It then appends a copy of
 * each non-null row to the PreviewData records; a null reply adds nothing.
 */
using System.Text;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using log4net;


namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class XmlPreviewService : PreviewService
	{
		public void ReadRecords(PreviewData data, XMLStreamDataSourceReaderConfiguration metadata, string fileUrl, string schemaUrl)
		{
			XMLStreamDataSourceReaderConfiguration tgtConfig = new XMLStreamDataSourceReaderConfiguration
			{
				Encoding = metadata.Encoding,
				Url = fileUrl,
				XSDEncoding = metadata.XSDEncoding,
				XSDProtocol = metadata.XSDProtocol,
				XSDUrl = schemaUrl,
				Fields = metadata.Fields,
				XMLFields = metadata.XMLFields,
				XPaths = metadata.XPaths,
				XmlFields = metadata.XmlFields
			};

			PreviewResponse records = PreviewFile(tgtConfig);

			if (records == null)
			{
				return;
			}

			foreach (PreviewRecord record in records.Records)
			{
				if (record != null && data.PreviewRecords != null)
				{
					data.PreviewRecords.Add(new PreviewRecord(record.Record));
				}
			}
		}
	}
}
