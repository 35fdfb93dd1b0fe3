using System;
using System.Collections;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support
{
	/// <summary>
	/// This class defines what the status field can control.
	/// </summary>
	public class StatusFieldManager
	{
		#region Member Variables
		/// <summary>
		/// Keyed by the item itself so ContainsItem is a hash lookup; duplicate names in the list
		/// collapse to one entry.
		/// </summary>
		private IDictionary excludes = new Hashtable();
		#endregion

		/// <summary>
		/// Gets/Sets the list of exclusions
		/// </summary>
		public string[] ExcludeList 
		{
			get { return excludeList; }
			set
			{
				excludeList = value;
				excludes.Clear();
				// A null value throws here after excludeList has already been replaced and the
				// lookup cleared.
				foreach (string item in value)
				{
					excludes[item] = item;
				}
			}
		}
		private string[] excludeList;

		/// <summary>
		/// Returns true if the item is excluded.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool ContainsItem(string item)
		{
			return excludes.Contains(item);
		}

	}
}
