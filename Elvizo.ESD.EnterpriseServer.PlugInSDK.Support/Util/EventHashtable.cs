/*
 * Hashtable whose Add, Remove, Clear and indexer setter each call the base, then raise
 * DictionaryChanged with empty arguments.
 */
using System;
using System.Collections;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Util
{
	/// <summary>
	/// Hashtable that raises an event whenever its contents change.
	/// </summary>
	public class EventHashtable : Hashtable
	{
		#region Overridden Methods
		public override void Add(object key, object value)
		{
			base.Add (key, value);
			// Skipped when base.Add throws on a duplicate key.
			OnDictionaryChanged();
		}

		public override void Remove(object key)
		{
			base.Remove (key);
			// Fires even for an absent key, which Hashtable.Remove ignores.
			OnDictionaryChanged();
		}
		public override void Clear()
		{
			base.Clear ();
			OnDictionaryChanged();
		}
		public override object this[object key]
		{
			get
			{
				return base[key];
			}
			set
			{
				base[key] = value;
				OnDictionaryChanged();
			}
		}
		#endregion
	
		#region Events
		public event EventHandler DictionaryChanged;

		protected virtual void OnDictionaryChanged()
		{
			// The local copy keeps a concurrent unsubscribe from nulling the handler between the
			// check and the call.
			EventHandler handler = DictionaryChanged;
			if (handler != null) 
			{
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
