/*
 * Typed list of PreviewColumn over CollectionBase; the delimited service fills it with numbered
 * columns.
 */
using System;
using System.Collections;

namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class PreviewColumns : CollectionBase
	{

		public PreviewColumns()
		{}

		public PreviewColumn this[int index]
		{
			get { return (PreviewColumn)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Returns the index of the new column; CollectionBase rejects null.
		/// </summary>
		public int Add(PreviewColumn value)
		{
			return (List.Add(value));
		}

		/// <summary>
		/// Removing a column that is not in the list throws.
		/// </summary>
		public void Remove(PreviewColumn value)
		{
			List.Remove(value);
		}

		public int IndexOf(PreviewColumn value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, PreviewColumn value)
		{
			List.Insert(index, value);
		}

		public bool Contains(PreviewColumn value)
		{
			return (List.Contains(value));
		}
	}

}
