using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="ISecurityService"/> interface.
    /// </summary>
    public class SecurityServiceImpl : ISecurityService
    {
        // member variables
        private Elvizo.ESD.SAL.Services.AclService AclService;

        #region ISecurityService Members

        /// <summary>
        /// Determine if the user has the permission for a given security type and sub id.
        /// </summary>
        /// <param name="id">id of the entity</param>
        /// <param name="type">Security type.  Valid types are located in the AclEntries.xml</param>
        /// <param name="permission">Either Permission.Create, Permission.Read, Permission.Write, Permission.Delete</param>
        /// <returns>True if the user has permission for the type and id, false otherwise</returns>
        public bool HasPermission(string id, string type, int permission)
        {
            // The ACL service is fetched on the first call and reused for the life of this
            // instance. Both methods share this cached reference.
            if (AclService == null)
            {
                AclService = Elvizo.ESD.SAL.ServiceFacade.Instance.AclService;
            }
            return AclService.HasPermission(id, type, permission);
        }

        /// <summary>
        /// Determine if the user has the permission for a given security type.  
        /// If it doesn't it falls back to check if the user has the permission for the type of "Default"
        /// </summary>
        /// <param name="type">Security type.  Valid types are located in the AclEntries.xml</param>
        /// <param name="permission">Either Permission.Create, Permission.Read, Permission.Write, Permission.Delete</param>
        /// <returns>True if the user has permission for the type, false otherwise</returns>
        public bool HasDefaultOrOverridePermission(string type, int permission)
        {
            // Same lazy lookup as HasPermission. The fallback to the "Default" type happens inside
            // the ACL service.
            if (AclService == null)
            {
                AclService = Elvizo.ESD.SAL.ServiceFacade.Instance.AclService;
            }
            return AclService.HasDefaultOrOverridePermission(type, permission);
        }
        #endregion
    }
}
