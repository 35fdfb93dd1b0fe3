/*
 * XML column identified only by its name, with no position or length.
 */
namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class PreviewXmlColumn : PreviewColumn
	{
		public PreviewXmlColumn(string Name) : base(Name)
        {
        }

	}
}
