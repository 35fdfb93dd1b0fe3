// The client's part, and no more: previews a delimited file through a plug-in context and adds the
// results of two job runs to an analysis session.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Elvizo.ESD.Common.Applications.Analysis.UI;
using Elvizo.ESD.Common.Applications.Dataflow.Preview;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Example
{
    internal static class Program
    {
        /// <summary>
        /// Runs two independent demonstrations one after the other: a file preview printed as
        /// columns, rows and detected types, then an analysis session built from two job runs and
        /// printed item by item.
        /// </summary>
        private static void Main(string[] args)
        {
            // Replaces the connection on the process-wide facade instance, so every later use of
            // ServiceFacade.Instance in this run sees this user, host and port.
            ServiceFacade.Instance.Connection = new ServiceConnection { UserName = "example", Host = "localhost", Port = 8080 };
            IPlugInContext context = PlugInContextFactory.Create(new ViewStateImpl(false, true), null, null);

            // The first command-line argument is required; without it, indexing args throws
            // IndexOutOfRangeException. A relative path is resolved against the current directory.
            string file = Path.GetFullPath(args[0]);
            // The delimiter, text qualifier and line separator are given as hex character codes,
            // two digits per character. SkipFirstRow asks for the first record to be left out of
            // the preview.
            CSVStreamDataSourceReaderConfiguration metadata = new CSVStreamDataSourceReaderConfiguration { DelimiterAsHex = "2C", TextQualifierAsHex = "22", LineSeparatorAsHex = "0A", SkipFirstRow = true };
            DelimitedPreviewService preview = new DelimitedPreviewService { PluginContext = context };
            PreviewData data = new PreviewData();
            preview.ReadRecords(data, metadata, file);
            preview.GetRecordType(data, metadata, file);
            // PreviewColumns is enumerated without a generic element type, so Cast is needed
            // before LINQ can select names; an element of another type would throw
            // InvalidCastException here.
            Console.WriteLine("Columns: " + string.Join(" | ", data.PreviewColumns.Cast<PreviewColumn>().Select(c => c.Name)));
            foreach (PreviewRecord record in data.PreviewRecords)
            {
                // string.Join prints a null field as an empty string, so missing values show up as
                // adjacent separators.
                Console.WriteLine("Row:     " + string.Join(" | ", record.Record));
            }
            Console.WriteLine("Types:   " + string.Join(" | ", data.DetectedTypes.types));

            AnalysisSessionModel session = new AnalysisSessionModel { ResourceTypes = new[] { "profile" } };
            session.AddJobResults(new JobResultCollection { Run(101, new DateTime(2026, 12, 1, 9, 0, 0)), Run(102, new DateTime(2026, 12, 2, 9, 0, 0)) });
            session.CurrentBaseline = session.SessionItems[0];
            foreach (AnalysisSessionListItem item in session.SessionItems)
            {
                Console.WriteLine("Session item: " + item.Show() + (item.ResourceBundles[0].IsBaseline ? " (baseline)" : ""));
                // A Hashtable enumerates in no defined order, so the entries are sorted by key to
                // make the output repeatable; this relies on the keys being mutually comparable,
                // which holds for the string location names set in Run.
                foreach (DictionaryEntry location in item.ResourceBundles[0].LocationMap.Cast<DictionaryEntry>().OrderBy(l => l.Key))
                {
                    Console.WriteLine("  " + location.Key + ": " + location.Value);
                }
            }
        }

        /// <summary>
        /// Builds one job result holding a single profile resource bundle with two location names.
        /// For example, num 101 gives the bundle id "rb101", and the result's num is 101.
        /// </summary>
        private static JobResult Run(int num, DateTime started)
        {
            ResourceBundleDescriptor bundle = new ResourceBundleDescriptor { id = "rb" + num, name = "customers", type = "profile", source = "customers.csv", locationNames = new[] { "details", "summary" } };
            return new JobResult { num = num, name = "Profile customers", started = started, resourceBundles = new[] { bundle } };
        }
    }
}
