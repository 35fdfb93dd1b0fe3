/*
 * Fixed-width column defined by a start position and a length, both read-only after construction.
 */
namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class PreviewFixColumn : PreviewColumn
	{
		private int length;
		private int startPosition;
        
        public PreviewFixColumn(string Name, int StartPosition, int Length)
			: base(Name)
        {
            length = Length;
            startPosition = StartPosition;
        }

		public int StartPosition
		{
			get { return (startPosition); }
		}

		public int Length
		{
			get { return (length); }
		}


		/// <summary>
		/// Name "amount" at start 10 with length 8 gives "amount, 10, 8"; an empty name gives "10,
		/// 8".
		/// </summary>
		public override string ToString()
		{
			if (Name != "")
				return (string.Format("{0}, {1}, {2}", Name, this.startPosition, this.length));

			return (string.Format("{0}, {1}", this.startPosition, this.length));
		}
	}
}
