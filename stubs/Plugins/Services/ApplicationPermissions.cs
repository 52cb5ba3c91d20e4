/*
 * Stand-in for Android's runtime permissions: a permission starts not granted, as on a fresh
 * install, and a request is granted (the player accepts the system dialog).
 */
using System.Collections.Generic;

public static class ApplicationPermissions
{
    private static readonly HashSet<PermissionType> granted = new HashSet<PermissionType>();

    public static bool CheckPermission(PermissionType permission)
    {
        return granted.Contains(permission);
    }

    public static void RequestPermissions(PermissionType permission)
    {
        granted.Add(permission);
    }
}
