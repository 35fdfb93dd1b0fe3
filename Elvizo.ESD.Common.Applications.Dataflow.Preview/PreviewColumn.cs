/*
 * Abstract base for preview column definitions, holding a settable display name.
 */
namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public abstract class PreviewColumn
	{
		protected string name;

		public PreviewColumn(string Name)
		{
			name = Name;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}
}
