/*
 * Reads sort settings and their bounds from the service facade's sort configuration service and
 * converts the SAL types into the plug-in SDK's sort types. The alias makes the SDK's
 * SortConfigurationBounds the return type, while the SAL type of the same name is written out in
 * full.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Sort;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using SortConfigurationBounds = Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Sort.SortConfigurationBounds;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    public class SortConfigurationServiceImpl : ISortConfigurationService
    {
        #region ISortConfigurationService Members

        public SortOptionsDescriptor GetSortConfiguration()
        {
            SortConfiguration config = ServiceFacade.Instance.SortConfigurationService.GetSortConfiguration();
            // Maps internalCacheSize to InMemoryRecordLimit, externalCacheSize to MaxTempFileUsage
            // and useCompressedStream to EnableCompression; the service must return a
            // configuration, since a null one throws here.
            return new SortOptionsDescriptor
            {
                InMemoryRecordLimit = config.internalCacheSize,
                MaxTempFileUsage = config.externalCacheSize,
                EnableCompression = config.useCompressedStream
            };
        }

        public SortConfigurationBounds GetSortConfigurationBounds()
        {
            Elvizo.ESD.SAL.DataTypes.SortConfigurationBounds configBounds = ServiceFacade.Instance.SortConfigurationService.GetSortConfigurationBounds();
            if (configBounds == null)
            {
                return null;
            }

            SortCacheBounds internalBounds = new SortCacheBounds();
            // A missing internal or external range still yields a SortCacheBounds with its default
            // Min and Max, so callers get null only when the whole bounds object is missing.
            if (configBounds.internalBounds != null)
            {
                internalBounds.Min = configBounds.internalBounds.min;
                internalBounds.Max = configBounds.internalBounds.max;
            }

            SortCacheBounds externalBounds = new SortCacheBounds();
            if (configBounds.externalBounds != null)
            {
                externalBounds.Min = configBounds.externalBounds.min;
                externalBounds.Max = configBounds.externalBounds.max;
            }

            return new SortConfigurationBounds
            {
                InternalBounds = internalBounds,
                ExternalBounds = externalBounds
            };
        }

        #endregion
    }
}
