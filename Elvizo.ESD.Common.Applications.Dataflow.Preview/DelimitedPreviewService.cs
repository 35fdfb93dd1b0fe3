/*
 * Builds the preview of a delimited file for a PreviewData through the PreviewService base.
 * GetRecordType copies the caller's delimiter settings onto a request for fileUrl and appends the
 * detected type names. ReadRecords fetches rows, turns the first row into column definitions, and
 * adds the rows as records. A null reply from the base means no preview service was found, and it
 * leaves the PreviewData unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{

	public class DelimitedPreviewService:PreviewService
	{
		public void GetRecordType(PreviewData data, CSVStreamDataSourceReaderConfiguration metadata, string fileUrl)
		{
			CSVStreamDataSourceReaderConfiguration tgtConfig = new CSVStreamDataSourceReaderConfiguration()
			{
				DelimiterAsHex = metadata.DelimiterAsHex,
				TextQualifierAsHex = metadata.TextQualifierAsHex,
				LineSeparatorAsHex = metadata.LineSeparatorAsHex,
				Encoding = metadata.Encoding,
				SkipFirstRow = metadata.SkipFirstRow,
				StrictlyEnforceColumnCount = metadata.StrictlyEnforceColumnCount,
				Url = fileUrl
			};
			
			FieldsDataTypeResponse fieldType = GetDataTypes(tgtConfig);

			if (fieldType == null)
			{
				return;
			}

			// Type names are appended in column order without clearing, so a second call adds a
			// second set.
			for (int i = 0; i < fieldType.fieldDataType.Length; i++)
			{
				data.DetectedTypes.types.Add(fieldType.fieldDataType[i]);
			}
		}

		public void ReadRecords(PreviewData data, CSVStreamDataSourceReaderConfiguration metadata, string fileUrl)
		{
			// SkipFirstRow is forced off so any header row comes back as row 0 and can become the
			// column names below.
			CSVStreamDataSourceReaderConfiguration tgtConfig = new CSVStreamDataSourceReaderConfiguration()
			{
				DelimiterAsHex = metadata.DelimiterAsHex,
				TextQualifierAsHex = metadata.TextQualifierAsHex,
				LineSeparatorAsHex = metadata.LineSeparatorAsHex,
				Encoding = metadata.Encoding,
				SkipFirstRow = false,
				StrictlyEnforceColumnCount = metadata.StrictlyEnforceColumnCount,
				Url=fileUrl
			};

			PreviewResponse records = PreviewFile(tgtConfig);

			if (records == null)
			{
				return;
			}

			PreviewRecord[] recordArray = records.Records;

			for (int i = 0; i < recordArray.Length; i++)
			{
				PreviewRecord r = recordArray[i];

				if (r != null)
				{
					// Only the first element builds columns. With SkipFirstRow, a header "id,name"
					// yields ("id",1) and ("name",2) and is not added as data. Otherwise it yields
					// ("Column1",1) and ("Column2",2) and stays as the first record. A null first
					// element builds no columns.
					if (i == 0)
					{
						UpdateColumns(r.Record, data.PreviewColumns, metadata.SkipFirstRow);

						if (!metadata.SkipFirstRow)
						{
							data.PreviewRecords.Add(new PreviewRecord(r.Record));
						}
					}
					else
					{
						data.PreviewRecords.Add(new PreviewRecord(r.Record));
					}
				}
			}
		}

		private static void UpdateColumns(IEnumerable<string> columns, PreviewColumns previewColumns, bool useColumnNames)
		{
			try
			{
				int p = 1;
				foreach (string c in columns)
				{
					previewColumns.Add(useColumnNames ? new PreviewDelimitedColumn(c, p) : new PreviewDelimitedColumn("Column" + p, p));
					p++;
				}
			}
			catch
			{
				// Any failure while adding columns is rethrown as a plain Exception carrying only
				// the resource message.
				throw new Exception(Properties.Resources.ErrorLoadingDelimitedColumns);
			}
		}
	}
}
