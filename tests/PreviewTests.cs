/*
 * Tests the preview services that read sample records and detect column types from files through a
 * plug-in context. Inputs are written to temporary files, and the services are given a fresh
 * context built like the one used in PlugInContextTests. The assembly-level attribute turns off
 * parallel runs for every test class in this assembly, because the classes reset shared static
 * state such as the ServiceFacade singleton. Errors are checked in two layers: local checks that
 * throw plain exceptions, and server-side failures that come back as PreviewException with a fixed
 * prefix.
 */
using System;
using System.IO;
using Elvizo.ESD.Common.Applications.Dataflow.Preview;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elvizo.ESD.Tests
{
    public class PreviewTests
    {
        /// <summary>
        /// A GUID name keeps each call's file apart. SupportTests reuses this helper, which is why
        /// it is internal.
        /// </summary>
        internal static string WriteFile(string text, string extension = ".txt")
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllText(file, text);
            return file;
        }

        private static T Service<T>() where T : PreviewService, new()
        {
            // Every service gets its own context, so no test sees another test's interfaces.
            return new T { PluginContext = PlugInContextFactory.Create(new ViewStateImpl(false, true), null, null) };
        }

        private static CSVStreamDataSourceReaderConfiguration Csv(bool skipFirstRow)
        {
            // The separators are given as hexadecimal character codes that match the sample files
            // below.
            return new CSVStreamDataSourceReaderConfiguration { DelimiterAsHex = "2C", TextQualifierAsHex = "22", LineSeparatorAsHex = "0A", SkipFirstRow = skipFirstRow };
        }

        [Fact]
        public void DelimitedWithHeaderRowNamesTheColumns()
        {
            PreviewData data = new PreviewData();
            // The header row is skipped as data and supplies the column names. The quoted "a,b"
            // stays one field.
            Service<DelimitedPreviewService>().ReadRecords(data, Csv(true), WriteFile("id,name\n1,\"a,b\"\n2,c\n"));
            // A column's ToString gives its name and its position counted from 1.
            Assert.Equal(new[] { "id, 1", "name, 2" }, new[] { data.PreviewColumns[0].ToString(), data.PreviewColumns[1].ToString() });
            Assert.Equal(2, data.PreviewRecords.Count);
            Assert.Equal(new[] { "1", "a,b" }, data.PreviewRecords[0].Record);
        }

        [Fact]
        public void DelimitedWithoutHeaderRowShowsTheFirstRowAsData()
        {
            PreviewData data = new PreviewData();
            Service<DelimitedPreviewService>().ReadRecords(data, Csv(false), WriteFile("id,name\n1,a\n"));
            // Without a header, names are generated from the position, so the second column is
            // Column2 and the header line becomes the first record.
            Assert.Equal("Column2", data.PreviewColumns[1].Name);
            Assert.Equal(2, data.PreviewRecords.Count);
            Assert.Equal(new[] { "id", "name" }, data.PreviewRecords[0].Record);
        }

        [Fact]
        public void DetectedTypesOneForEachColumn()
        {
            PreviewData data = new PreviewData();
            Service<DelimitedPreviewService>().GetRecordType(data, Csv(true), WriteFile("n,x,s\n1,1.5,a\n22,3,4\n"));
            // Column n holds 1 and 22, so it is integer. Column x holds 1.5 and 3, so it is
            // double. Column s holds a and 4, so the letter makes it string.
            Assert.Equal(new[] { "integer", "double", "string" }, data.DetectedTypes.types);
        }

        [Fact]
        public void FixedWidthRecordsAreRaw()
        {
            PreviewRecords records = new PreviewRecords();
            FWStreamDataSourceReaderConfiguration metadata = new FWStreamDataSourceReaderConfiguration { RecordLength = 4, Path = "in.txt" };
            Service<FixPreviewService>().LoadFixedWidthRecords(metadata, records, WriteFile("AAAABBBBCC"));
            // A length of 4 splits the 10 characters into 4, 4 and 2. The short last record is
            // kept, and each record is one raw field.
            Assert.Equal(new[] { "AAAA", "BBBB", "CC" }, new[] { records[0].Record[0], records[1].Record[0], records[2].Record[0] });
        }

        [Fact]
        public void LineSeparatedRecordsAreRaw()
        {
            PreviewRecords records = new PreviewRecords();
            LSStreamDataSourceReaderConfiguration metadata = new LSStreamDataSourceReaderConfiguration { RecordLength = 1, Path = "in.txt", LineSeparatorAsHex = "0D0A" };
            // RecordLength does not cut line-separated records: "first line" comes back whole, and
            // the trailing separator adds no empty record.
            Service<FixPreviewService>().LoadLSRecords(metadata, records, WriteFile("first line\r\nsecond\r\n"));
            Assert.Equal(2, records.Count);
            Assert.Equal("first line", records[0].Record[0]);
        }

        [Fact]
        public void FixedWidthChecksComeBeforeTheServer()
        {
            FixPreviewService service = Service<FixPreviewService>();
            // Both checks fail before the file name "missing" is ever used: a zero record length,
            // and an empty Path even when the length is valid.
            Exception length = Assert.Throws<Exception>(() => service.LoadFixedWidthRecords(new FWStreamDataSourceReaderConfiguration { RecordLength = 0 }, new PreviewRecords(), "missing"));
            Assert.Equal("The record length must be greater than zero.", length.Message);
            Exception path = Assert.Throws<Exception>(() => service.LoadLSRecords(new LSStreamDataSourceReaderConfiguration { RecordLength = 1, Path = "" }, new PreviewRecords(), "missing"));
            Assert.Equal("No file is defined.", path.Message);
        }

        [Fact]
        public void XmlRecordsAreCheckedAgainstTheSchema()
        {
            // The schema allows an items root of item elements. Each item needs a string name
            // child and has an int id attribute.
            string schema = WriteFile("<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='items'><xs:complexType><xs:sequence>"
                + "<xs:element name='item' maxOccurs='unbounded'><xs:complexType><xs:sequence><xs:element name='name' type='xs:string'/></xs:sequence>"
                + "<xs:attribute name='id' type='xs:int'/></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>", ".xsd");
            PreviewData data = new PreviewData();
            // Each XPath is read relative to an item and gives one column: the id attribute, then
            // the name child.
            XMLStreamDataSourceReaderConfiguration metadata = new XMLStreamDataSourceReaderConfiguration { XPaths = new[] { "@id", "name" } };
            XmlPreviewService service = Service<XmlPreviewService>();
            service.ReadRecords(data, metadata, WriteFile("<items><item id='1'><name>a</name></item><item id='2'><name>b</name></item></items>", ".xml"), schema);
            Assert.Equal(new[] { "2", "b" }, data.PreviewRecords[1].Record);
            // Here id is not an int and name is missing, so the schema check fails and is reported
            // as a server error.
            PreviewException invalid = Assert.Throws<PreviewException>(() => service.ReadRecords(new PreviewData(), metadata, WriteFile("<items><item id='x'/></items>", ".xml"), schema));
            Assert.StartsWith("The server reported an error: ", invalid.Message);
        }

        [Fact]
        public void ServerFailuresKeepTheTextAfterTheMarker()
        {
            // The GUID path is never created, so both calls fail on a missing file.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            DelimitedPreviewService service = Service<DelimitedPreviewService>();
            PreviewException preview = Assert.Throws<PreviewException>(() => service.ReadRecords(new PreviewData(), Csv(false), missing));
            PreviewException types = Assert.Throws<PreviewException>(() => service.GetRecordType(new PreviewData(), Csv(false), missing));
            foreach (PreviewException ex in new[] { preview, types })
            {
                Assert.StartsWith("The server reported an error: ", ex.Message);
                Assert.Contains(missing, ex.Message);
                // The message keeps the failing path but drops the text up to the "threw
                // exception" marker.
                Assert.DoesNotContain("threw exception", ex.Message);
            }
        }

        /// <summary>
        /// The context returns itself for every requested interface, so the preview service reaches
        /// its PreviewFile, which always fails with an access-denied message.
        /// </summary>
        private class DeniedContext : IPlugInContext, IPreviewFileService
        {
            public T GetInterface<T>() where T : class { return this as T; }
            public PreviewResponse PreviewFile(StreamDataSourceReaderConfiguration config) { throw new Exception("PreviewFile threw exception: Access is denied to the folder"); }
            public FieldsDataTypeResponse DetectType(StreamDataSourceReaderConfiguration config) { throw new NotSupportedException(); }
        }

        [Fact]
        public void AccessDeniedNamesTheFileServerConnection()
        {
            DelimitedPreviewService service = new DelimitedPreviewService { PluginContext = new DeniedContext() };
            PreviewException ex = Assert.Throws<PreviewException>(() => service.ReadRecords(new PreviewData(), Csv(false), "any.csv"));
            // An access-denied failure is rewritten to name the file server connection entity, and
            // the folder detail is dropped.
            Assert.Equal("Resource Connection.File Server Connection: Access is denied", ex.Message);
        }
    }
}
