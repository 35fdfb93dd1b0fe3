// Stand-in for the service access layer's web service data types (the server's own classes can't
// be had): plain holders, set by their caller.
using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>The server's sort configuration.</summary>
    public class SortConfiguration
    {
        public int internalCacheSize;
        public int externalCacheSize;
        public bool useCompressedStream;
    }

    /// <summary>The server's bounds for the sort caches; either bound may be missing.</summary>
    public class SortConfigurationBounds
    {
        public sortCacheBounds internalBounds;
        public sortCacheBounds externalBounds;
    }

    public class sortCacheBounds
    {
        public int min;
        public int max;
    }

    public class DirectoryItem
    {
    }

    /// <summary>A stage's defaults on one server; local marks the client's own server.</summary>
    public class serverStageDefaults
    {
        public string serverId;
        public bool local;
    }

    /// <summary>The job results of one batch.</summary>
    public class JobResultCollection : List<JobResult>
    {
    }

    public class JobResult
    {
        public int num;
        public string name;
        public DateTime started;
        public ResourceBundleDescriptor[] resourceBundles;
    }

    public class ResourceBundleDescriptor
    {
        public string id;
        public string name;
        public string type;
        public string source;
        public string[] locationNames;
    }
}

namespace Elvizo.ESD.SAL
{
    /// <summary>One of the server's file server connections.</summary>
    public class FileServerConnection
    {
        public string Name { get; set; }
    }
}

namespace Elvizo.ESD.WebServiceProxies.JdbcDataSource
{
    public class DataRow
    {
    }

    public class JdbcDataSourceReaderConfiguration
    {
    }

    public class JdbcDataSourceWriterConfiguration
    {
    }
}
