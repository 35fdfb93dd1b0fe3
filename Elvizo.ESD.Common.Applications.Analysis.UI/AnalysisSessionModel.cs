/*
 * Collects job execution results into a list of AnalysisSessionListItem rows and tracks which
 * row's bundle is the baseline. AddJobResults takes a JobResultCollection and first checks that
 * all its bundle types agree with the model's current type. It turns each bundle whose type is
 * listed in ResourceTypes into its own row, with one IResourceBundle whose LocationMap links each
 * location name to a URL built by FormatUrl. A row is appended only if ContainsItem finds no
 * match. ResourceTypes must be set before adding, or nothing is accepted. The first accepted
 * bundle fixes CurrentResourceType for all later calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Common.Applications.Analysis.Interfaces;
using ESDCommonUI.Utilities;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Common.Applications.Analysis.UI
{
    /// <summary>
    /// One job execution row; SelectedResourceBundleIndex chooses which entry of ResourceBundles
    /// Show and the model's baseline setter act on.
    /// </summary>
    public class AnalysisSessionListItem
    {
        private string jobId = null;
        private string jobName = null;
        private DateTime startDate;
        /// <summary>
        /// Zero points at the first bundle, so any row used by Show or as a baseline needs at least
        /// one bundle at this index; the index is not range-checked here.
        /// </summary>
        private int selectedResourceBundleIndex = 0;

        private IList<IResourceBundle> resourceBundles = new List<IResourceBundle>();

        /// <summary>
        /// Gets or sets the job's identifier.
        /// </summary>
        public string JobId
        {
            get
            {
                return jobId;
            }

            set
            {
                jobId = value;
            }
        }

        public string JobName
        {
            get
            {
                return jobName;
            }
            set
            {
                jobName = value;
            }
        }

        public DateTime StartDate
        {
            get
            {
                return startDate;
            }
            set
            {
                startDate = value;
            }
        }

        public IList<IResourceBundle> ResourceBundles
        {
            get
            {
                return resourceBundles;
            }
            set
            {
                resourceBundles = value;
            }
        }

        public int SelectedResourceBundleIndex
        {
            get
            {
                return selectedResourceBundleIndex;
            }
            set
            {
                selectedResourceBundleIndex = value;
            }
        }

        /// <summary>
        /// The list shows the job name; this returns null if JobName was never set.
        /// </summary>
        public override string ToString()
        {
            return jobName;
        }

        /// <summary>
        /// Needs a non-null JobId and a bundle at SelectedResourceBundleIndex; for example JobId
        /// "42" with a selected bundle Source "srv" gives "42, srv".
        /// </summary>
        public string Show()
        {
            return jobId.ToString() + ", " + ResourceBundles[SelectedResourceBundleIndex].Source;
        }
    }

    /// <summary>
    /// Instances AnalysisSessionModel class creates a model that holds all the important information
    /// used in the AnalysisSessionView for displaying jobs and resource bundles.
    /// </summary>
    public class AnalysisSessionModel
    {
        /// <summary>
        /// The following line sets the path to reource bundle WebAPI endpoint
        /// </summary>
        private static readonly string ResourceBundlePathFormat = "/managers/PlatformConfiguration/jobs/resourcebundle/{0}/{1}";

        private static readonly ILog log = LogManager.GetLogger(typeof(AnalysisSessionModel));
        /// <summary>
        /// The collection of job execution results (resource bundles).
        /// </summary>   
        private IList<AnalysisSessionListItem> sessionItems;

        /// <summary>
        /// The currently displayed base line resource bundle.
        /// </summary>
        private AnalysisSessionListItem currentBaseline;

        private int maxSessionItems;
        /// <summary>
        /// Allowed bundle types, read by Supports; while null, AddJobResults accepts no bundle.
        /// </summary>
        private string[] resourceTypes;
        /// <summary>
        /// Type of the bundles already held; it stays null or empty until the first accepted bundle
        /// sets it, and AddJobResults then rejects collections of any other type.
        /// </summary>
        private string currentResourceType;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisSessionModel"/> class.
        /// </summary>
        public AnalysisSessionModel()
        {
            Initialize();
        }

        /// <summary>
        /// Gets or sets the collection of job execution results (resource bundles).
        /// </summary>
        public IList<AnalysisSessionListItem> SessionItems
        {
            get
            {
                return sessionItems;
            }

            set
            {
                sessionItems = value;
            }
        }

        /// <summary>
        /// Gets or sets the currently displayed base line resource bundle.
        /// </summary>
        public AnalysisSessionListItem CurrentBaseline
        {
            get
            {
                return currentBaseline;
            }

            set
            {
                // Assigning null only clears the reference and leaves every IsBaseline flag as it
                // was.
                if (value != null)
                {
                    // Reassigning the same row skips the clear, so its flag stays true.
                    if (currentBaseline != null && currentBaseline != value)
                    {
                        // current baseline is not null and no longer the current one
                        currentBaseline.ResourceBundles[currentBaseline.SelectedResourceBundleIndex].IsBaseline = false;
                    }

                    // The flag goes on the bundle at the row's index at assignment time; the clear
                    // above uses the old row's index at the next assignment, so changing that
                    // index in between clears a different bundle.
                    value.ResourceBundles[value.SelectedResourceBundleIndex].IsBaseline = true;
                }

                currentBaseline = value;
            }
        }

        public string[] ResourceTypes
        {
            get
            {
                return resourceTypes;
            }
            set
            {
                resourceTypes = value;
            }
        }

        public string CurrentResourceType
        {
            get
            {
                return currentResourceType;
            }
            set
            {
                currentResourceType = value;
            }
        }

        public int MaxSessionItems
        {
            get
            {
                return maxSessionItems;
            }
            set
            {
                maxSessionItems = value;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // The list starts empty, never null, so the loops in GetOldestJobExecution and
            // ContainsItem can run at once; currentResourceType is not touched and stays null.
            sessionItems = new List<AnalysisSessionListItem>();
            currentBaseline = null;
            maxSessionItems = 0;
            resourceTypes = null;
        }

        private readonly object syncRoot = new object();

        /// <summary>
        /// Gets the oldest job execution.
        /// </summary>
        /// <returns>The session item with the earliest start date.</returns>
        public AnalysisSessionListItem GetOldestJobExecution()
        {
            // Linear scan that returns null for an empty list; because the test is a strict
            // less-than, ties keep the earlier row, e.g. start times 10:00, 08:00, 08:00 yield the
            // second row.
            AnalysisSessionListItem oldestSessionItem = null;

            foreach (AnalysisSessionListItem item in SessionItems)
            {
                if (oldestSessionItem == null)
                {
                    oldestSessionItem = item;
                }

                if (item.StartDate < oldestSessionItem.StartDate)
                {
                    oldestSessionItem = item;
                }
            }

            return oldestSessionItem;
        }

        /// <summary>
        /// Add the results of the specified jobs to this AnalysisSessionModel instance.
        /// </summary>
        /// <param name="jobs">The jobsTo add.</param>
        public void AddJobResults(JobResultCollection jobs)
        {
            // Serializes concurrent AddJobResults calls; the other members read and write the list
            // without taking this lock.
            lock (syncRoot)
            {
                log.Debug("add job results to AnalysisSessionModel");
                // Rejects the whole collection if any bundle's type differs from
                // currentResourceType, or from the first bundle's type while that is empty; with
                // current type "A" and bundles A and B, nothing is added.
                if (jobs == null || !this.IsSameResourceType(jobs, currentResourceType))
                {
                    return;
                }

                // Reassigned for every accepted bundle, so each row holds exactly one bundle, and
                // a job with two supported bundles produces two rows sharing one JobId.
                AnalysisSessionListItem currentListItem = null;
                foreach (JobResult result in jobs)
                {
                    if (result.resourceBundles == null)
                    {
                        continue;
                    }

                    foreach (ResourceBundleDescriptor bundle in result.resourceBundles)
                    {
                        log.DebugFormat("bundle to add, resource type = {0}, model resource type = {1}", bundle.type, this.ResourceTypes);
                        // The type check above only proves the types agree; this also requires the
                        // type to be in ResourceTypes.
                        if (Supports(bundle.type))
                        {
                            log.Debug("adding resource bundle, types did match");

                            // once a first resource bundle is added we need to be able to provide required types
                            if (String.IsNullOrEmpty(currentResourceType))
                            {
                                // Fixes the model's type on the first accepted bundle, so later
                                // collections of another type fail the check at the top.
                                currentResourceType = bundle.type;
                            }

                            currentListItem = new AnalysisSessionListItem()
                            {
                                JobId = Convert.ToString(result.num),
                                JobName = result.name,
                                StartDate = result.started
                            };

                            IResourceBundle item = new ResourceBundleImpl()
                            {
                                JobId = Convert.ToString(result.num),
                                JobName = result.name,
                                Source = bundle.source,
                                LocationMap = new Hashtable(),
                                IsBaseline = false,
                                Name = bundle.name,
                                Type = bundle.type
                            };

                            // Hashtable.Add throws on a duplicate key, so repeated location names
                            // abort the call midway, and rows added before that point remain.
                            foreach (string locationName in bundle.locationNames)
                            {
                                // With bundle id "7" and location "east", the path becomes
                                // /managers/PlatformConfiguration/jobs/resourcebundle/7/east
                                // before FormatUrl expands it.
                                item.LocationMap.Add(locationName, FormatUrl(bundle.id, locationName));
                            }

                            currentListItem.ResourceBundles.Add(item);

                            // Adding the same job results again is a no-op, because matching rows
                            // are found by JobId and the first bundle's Source and Name.
                            if (!ContainsItem(currentListItem))
                            {
                                this.SessionItems.Add(currentListItem);
                            }
                        }
                        else
                        {
                            log.Debug("skipping resource bundle, types did not match");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passing an empty type makes the first bundle's type the reference, so this only checks
        /// that the collection agrees with itself.
        /// </summary>
        public bool IsSameResourceType(JobResultCollection jobs)
        {
            return IsSameResourceType(jobs, string.Empty);
        }

        /// <summary>
        /// A null collection, or one with no bundles, counts as the same type; resourceType is a
        /// local copy, so the caller's value is never changed.
        /// </summary>
        public bool IsSameResourceType(JobResultCollection jobs, string resourceType)
        {
            bool sameResourceType = true;

            if (jobs != null)
            {
                foreach (JobResult jobResult in jobs)
                {
                    if (jobResult.resourceBundles != null)
                    {
                        foreach (ResourceBundleDescriptor bundle in jobResult.resourceBundles)
                        {
                            if(string.IsNullOrEmpty(resourceType))
                            {
                                resourceType = bundle.type;
                            }
                            else if (!resourceType.Equals(bundle.type))
                            {
                                sameResourceType = false;
                                // This break leaves only the bundle loop; the check below then
                                // stops the job loop as well.
                                break;
                            }
                        }

                        if (!sameResourceType)
                        {
                            break;
                        }
                    }
                }
            }


            return sameResourceType;
        }

        public bool Supports(string resourceType)
        {
            // Uses a case-sensitive Equals; when ResourceTypes is null every type is unsupported.
            return this.ResourceTypes != null && this.ResourceTypes.Any(type => type.Equals(resourceType));
        }

        public bool ContainsItem(AnalysisSessionListItem item)
        {
            // Only index 0 of each row is compared, so both rows need at least one bundle; this
            // holds for rows built by AddJobResults, which have exactly one.
            foreach (AnalysisSessionListItem curItem in sessionItems)
            {
                if (curItem.JobId == item.JobId &&
                    curItem.ResourceBundles[0].Source == item.ResourceBundles[0].Source &&
                    curItem.ResourceBundles[0].Name == item.ResourceBundles[0].Name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Formats the URL to be used to retrieve the resource bundle.
        /// </summary>
        /// <param name="bundleId">The bundle identifier.</param>
        /// <param name="location">The location.</param>
        /// <returns>Url to retrieve resource bundle.</returns>
        private static string FormatUrl(string bundleId, string location)
        {
            // The id and location are placed into the path format as given, and the result is
            // passed to the shared service connection's GetUrl to obtain the URL stored in
            // LocationMap.
            string path = string.Format(ResourceBundlePathFormat, bundleId, location);
            return ServiceFacade.Instance.Connection.GetUrl(path);
        }
    }
}
