using System;


namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	/// <summary>
	/// Holds the columns, rows and detected types of one preview.
	/// </summary>
	public class PreviewData
	{
		/// <summary>
		/// event fired after columns are changed
		/// </summary>
		public event EventHandler ColumnsChanged;

		/// <summary>
		/// event fired after records are changed
		/// </summary>
		public event EventHandler RecordsChanged;


		private PreviewColumns previewColumns;
		private PreviewRecords previewRecords;
		private DetectedTypes detectedTypes;


		public PreviewData()
		{
			previewColumns = new PreviewColumns();
			previewRecords = new PreviewRecords();
            detectedTypes = new DetectedTypes();
		}

		/// <summary>
		/// This constructor leaves DetectedTypes null, so GetRecordType fails on such an instance
		/// unless the property is set first.
		/// </summary>
		public PreviewData(PreviewColumns Columns, PreviewRecords Records)
		{
			previewColumns = Columns;
			previewRecords = Records;
		}

        public DetectedTypes DetectedTypes
        {
            get { return detectedTypes; }
            set { detectedTypes = value; }
        }

        /// <summary>
        /// preview columns for this dataset
        /// </summary>
		public PreviewColumns PreviewColumns
		{
			get { return (previewColumns); }
			// Only replacing the whole collection raises ColumnsChanged; adding to the existing
			// collection raises nothing.
			set { previewColumns = value; OnColumnsChanged(new EventArgs()); }
		}

        /// <summary>
        /// list of preview records for this dataset
        /// </summary>
		public PreviewRecords PreviewRecords
		{
			get { return (previewRecords); }
			// Like PreviewColumns, only assignment raises RecordsChanged.
			set { previewRecords = value; OnRecordsChanged(new EventArgs()); }
		}


		private void OnColumnsChanged(EventArgs e)
		{
			if (ColumnsChanged != null)
			{
				ColumnsChanged(this, e);
			}
		}

		private void OnRecordsChanged(EventArgs e)
		{
			if (RecordsChanged != null)
			{
				RecordsChanged(this, e);
			}
		}
	}
}
