/*
 * Typed list of SDK PreviewRecord objects over CollectionBase, filled by the preview services with
 * copies built from each response record.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;

namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class PreviewRecords : CollectionBase
	{

		public PreviewRecords()
		{}

		public PreviewRecord this[int index]
		{
			get { return (PreviewRecord)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Returns the index of the added record; CollectionBase rejects null, and the services
		/// skip null response records before adding.
		/// </summary>
		public int Add(PreviewRecord value)
		{
			return (List.Add(value));
		}

		public void Remove(PreviewRecord value)
		{
			List.Remove(value);
		}

		public int IndexOf(PreviewRecord value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, PreviewRecord value)
		{
			List.Insert(index, value);
		}

		public bool Contains(PreviewRecord value)
		{
			return (List.Contains(value));
		}
	}
}
