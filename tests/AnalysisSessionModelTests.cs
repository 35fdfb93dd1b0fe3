/*
 * Checks how AnalysisSessionModel turns job results into session list items and tracks resource
 * type, baseline and oldest run. Each test starts from a model limited to the "profile" resource
 * type. The constructor points the shared ServiceFacade connection at localhost:8080, and the
 * expected location URLs are built from that host and port. Jobs and Job build job-result batches
 * whose bundle ids, names and sources all come from the job number.
 */
using System;
using Elvizo.ESD.Common.Applications.Analysis.UI;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Xunit;

namespace Elvizo.ESD.Tests
{
    public class AnalysisSessionModelTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own model, but the
        /// ServiceFacade singleton set below is shared across tests.
        /// </summary>
        private readonly AnalysisSessionModel model = new AnalysisSessionModel { ResourceTypes = new[] { "profile" } };

        public AnalysisSessionModelTests()
        {
            ServiceFacade.Instance.Connection = new ServiceConnection { Host = "localhost", Port = 8080 };
        }

        private static JobResultCollection Jobs(params JobResult[] jobs)
        {
            JobResultCollection collection = new JobResultCollection();
            collection.AddRange(jobs);
            return collection;
        }

        /// <summary>
        /// Each type yields one bundle with id "b"+num, source "src"+num and the single location
        /// "east". For example, Job(7, d, "profile") gives bundle b7 from src7.
        /// </summary>
        private static JobResult Job(int num, DateTime started, params string[] types)
        {
            return new JobResult
            {
                num = num, name = "job" + num, started = started,
                resourceBundles = Array.ConvertAll(types, type => new ResourceBundleDescriptor { id = "b" + num, name = "bundle", type = type, source = "src" + num, locationNames = new[] { "east" } })
            };
        }

        [Fact]
        public void JobResultsBecomeItemsWithLocationUrls()
        {
            DateTime started = new DateTime(2026, 1, 2);
            model.AddJobResults(Jobs(Job(7, started, "profile")));
            AnalysisSessionListItem item = Assert.Single(model.SessionItems);
            // Packing the values into object arrays lets one assertion cover the job number as a
            // string, the name and the start date.
            Assert.Equal(new object[] { "7", "job7", started }, new object[] { item.JobId, item.JobName, item.StartDate });
            // The URL joins the connection's host and port, a fixed jobs path, the bundle id b7
            // and the location name east.
            Assert.Equal("http://localhost:8080/managers/PlatformConfiguration/jobs/resourcebundle/b7/east", item.ResourceBundles[0].LocationMap["east"]);
            Assert.Equal("profile", model.CurrentResourceType);
            Assert.Equal("job7", item.ToString());
            // Show joins the job id and the bundle source with a comma.
            Assert.Equal("7, src7", item.Show());
        }

        [Fact]
        public void UnsupportedBundlesAreSkipped()
        {
            model.ResourceTypes = new[] { "other" };
            model.AddJobResults(Jobs(Job(1, DateTime.Now, "profile")));
            Assert.Empty(model.SessionItems);
            // Only the lower-case type is listed, and the test expects the capitalised name not to
            // be reported as supported.
            Assert.False(model.Supports("Other"));
        }

        [Fact]
        public void MixedBatchesAndOtherTypesAreRefused()
        {
            model.ResourceTypes = new[] { "profile", "other" };
            // A batch whose jobs carry different types is dropped as a whole, and nothing is
            // added.
            model.AddJobResults(Jobs(Job(1, DateTime.Now, "profile"), Job(2, DateTime.Now, "other")));
            Assert.Empty(model.SessionItems);
            model.AddJobResults(Jobs(Job(3, DateTime.Now, "profile")));
            // Job 3 fixed the current type as "profile", so this "other" batch is refused and only
            // job 3 remains.
            model.AddJobResults(Jobs(Job(4, DateTime.Now, "other")));
            Assert.Equal("3", Assert.Single(model.SessionItems).JobId);
        }

        [Fact]
        public void DuplicatesAreAddedOnce()
        {
            model.AddJobResults(Jobs(Job(1, DateTime.Now, "profile")));
            // Adding the same job a second time must not create a second item.
            model.AddJobResults(Jobs(Job(1, DateTime.Now, "profile")));
            Assert.Single(model.SessionItems);
        }

        [Fact]
        public void BaselineFlagMovesWithTheBaseline()
        {
            model.AddJobResults(Jobs(Job(1, DateTime.Now, "profile"), Job(2, DateTime.Now, "profile")));
            model.CurrentBaseline = model.SessionItems[0];
            // Moving the baseline clears the flag on the previous item's bundles and sets it on
            // the new one.
            model.CurrentBaseline = model.SessionItems[1];
            Assert.False(model.SessionItems[0].ResourceBundles[0].IsBaseline);
            Assert.True(model.SessionItems[1].ResourceBundles[0].IsBaseline);
        }

        [Fact]
        public void OldestJobExecutionHasTheEarliestStart()
        {
            // Start dates are out of order on purpose: job 2 (Jan 1) is earliest even though it
            // was added second.
            model.AddJobResults(Jobs(Job(1, new DateTime(2026, 3, 1), "profile"), Job(2, new DateTime(2026, 1, 1), "profile"), Job(3, new DateTime(2026, 2, 1), "profile")));
            Assert.Equal("2", model.GetOldestJobExecution().JobId);
        }
    }
}
