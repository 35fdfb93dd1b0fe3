/*
 * Delimited column with a 1-based position.
 */
namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class PreviewDelimitedColumn : PreviewColumn
	{
		private int position;

		public PreviewDelimitedColumn(string Name, int Position)
			: base(Name)
        {
            position = Position;
        }

		public int Position
		{
			get { return (position); }
		}

		/// <summary>
		/// Name "id" at position 1 gives "id, 1"; an empty name gives just "1".
		/// </summary>
		public override string ToString()
		{
			if (Name != "")
				return (string.Format("{0}, {1}", Name, this.position));

			return (string.Format("{0}", this.position));
		}
	}
}
