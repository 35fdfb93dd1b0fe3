/*
 * Loads raw preview rows for fixed-width and line-separated files into a caller-supplied
 * PreviewRecords, through the PreviewService base. Both methods check the caller's metadata, then
 * send a request for fileUrl that describes one string field starting at position 1. Each returned
 * row therefore arrives as a single unsplit string. A null reply or a null records collection adds
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using log4net;


namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class FixPreviewService: PreviewService
	{
		public void LoadFixedWidthRecords(FWStreamDataSourceReaderConfiguration metadata, PreviewRecords records, string fileUrl)
		{

			if (metadata.RecordLength <= 0)
			{
				throw new Exception(Properties.Resources.DataLengthError);
			}

			// Only an empty Path is rejected here; the request itself is addressed by fileUrl, not
			// by Path.
			if (metadata.Path == "")
			{
				throw new Exception(Properties.Resources.NoFileDefnined);
			}


			// Create the metadata to be send
			List<FWField> fwFields = new List<FWField>();
			// The single field covers the full RecordLength, keeping each record whole.
			FWField field1 = new FWField
			{
				Name = "field1",
				Type = "string",
				StartPosition = 1,
				Length = metadata.RecordLength
			};
			fwFields.Add(field1);

			FWStreamDataSourceReaderConfiguration tgtConfig = new FWStreamDataSourceReaderConfiguration()
			{
				RecordLength = metadata.RecordLength,
				Url =fileUrl,
				Encoding = metadata.Encoding,
				Fields = fwFields.ToArray(),
			};

			//call it
			PreviewResponse previewResponse = PreviewFile(tgtConfig);

			if (previewResponse == null)
			{
				return;
			}

			// finally assign to this
			foreach (PreviewRecord record in previewResponse.Records)
			{
				if (record != null && records != null)
				{
					records.Add(new PreviewRecord(record.Record));
				}
			}

		}


		public void LoadLSRecords(LSStreamDataSourceReaderConfiguration metadata, PreviewRecords records, string fileUrl)
		{

			if (metadata.RecordLength <= 0)
			{
				throw new Exception(Properties.Resources.DataLengthError);
			}

			if (metadata.Path == "")
			{
				throw new Exception(Properties.Resources.NoFileDefnined);
			}

			// Create the metadata to be send
			List<FWField> fwFields = new List<FWField>();
			FWField field1 = new FWField
			{
				Name = "field1",
				Type = "string",
				StartPosition = 1
			};
			fwFields.Add(field1);

			// The request sends a record length of zero and a field with no length, so the line
			// separator is the only record boundary given. The caller's RecordLength is only
			// checked above.
			LSStreamDataSourceReaderConfiguration tgtConfig = new LSStreamDataSourceReaderConfiguration()
			{
				LineSeparatorAsHex = metadata.LineSeparatorAsHex,
				RecordLength = 0,
				Encoding = metadata.Encoding,
				Url = fileUrl,
				Fields = fwFields.ToArray()
			};


			//call it
			PreviewResponse previewResponse = PreviewFile(tgtConfig);

			if (previewResponse == null)
			{
				return;
			}

			// finally assign to this
			foreach (PreviewRecord record in previewResponse.Records)
			{
				if (record != null && records != null)
				{
					records.Add(new PreviewRecord(record.Record));
				}
			}

		}
	}
}
