/*
 * Module contract that answers a permission check synchronously with a bool.
 */
namespace JALVIBEX.ConsoleManagers.Permissions
{
    public interface IPermissionsModule : IModularModuleBase
    {
        bool CheckForPermission(PermissionsManager.PermissionCheckData a_PermissionCheckData);
    }
}
