using System.Collections.Generic;

namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
    /// <summary>
    /// Field type names from the server, in column order.
    /// </summary>
    public class DetectedTypes
    {
        public List<string> types = new List<string>();
    }
}
