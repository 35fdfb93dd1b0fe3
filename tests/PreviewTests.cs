using System.IO;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflow.Preview;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elvizo.ESD.Tests
{
    public class PreviewTests
    {
        [Fact]
        public void DelimitedWithHeaderRow()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "id,name\n1,\"a,b\"\n2,c\n");
            DelimitedPreviewService service = new DelimitedPreviewService { PluginContext = PlugInContextFactory.Create(new ViewStateImpl(false, true), null, null) };
            PreviewData data = new PreviewData();
            CSVStreamDataSourceReaderConfiguration metadata = new CSVStreamDataSourceReaderConfiguration { DelimiterAsHex = "2C", TextQualifierAsHex = "22", LineSeparatorAsHex = "0A", SkipFirstRow = true };
            service.ReadRecords(data, metadata, file);
            Assert.Equal("id, 1", data.PreviewColumns[0].ToString());
            Assert.Equal(new[] { "1", "a,b" }, data.PreviewRecords[0].Record);
            Assert.Equal(2, data.PreviewRecords.Count);
        }
    }
}
