using System;
using System.Reflection;
using UnityEngine;
public static class WindowsSecurityHelper
{
    /// <summary>
    /// Attempts to detect if the current Unity Editor process is running with administrator privileges.
    /// This method uses reflection to access System.Security.Principal.WindowsIdentity and WindowsPrincipal.
    /// </summary>
    /// <returns>
    ///  true if the current user is understood to have administrator privileges (BuiltInRole.Administrator); false otherwise.
    /// </returns>
    public static bool IsAdministrator()
    {
        // Types are looked up by name at runtime. Any missing type or member returns false instead
        // of throwing.
        try
        {
            // Get the System.Security.Principal.WindowsIdentity type
            Type windowsIdentityType = Type.GetType("System.Security.Principal.WindowsIdentity, System.Security.Principal.Windows", false);
            if (windowsIdentityType == null)
            {
                return false;
            }

            // Get the current Windows identity
            MethodInfo getCurrentMethod = windowsIdentityType.GetMethod("GetCurrent", Type.EmptyTypes);
            if (getCurrentMethod == null)
            {
                return false;
            }
            // GetCurrent is static, so it is invoked with no instance and no arguments.
            object currentIdentity = getCurrentMethod.Invoke(null, null);
            if (currentIdentity == null)
            {
                return false;
            }

            // Get the System.Security.Principal.WindowsPrincipal type
            Type windowsPrincipalType = Type.GetType("System.Security.Principal.WindowsPrincipal, System.Security.Principal.Windows", false);
            if (windowsPrincipalType == null)
            {
                return false;
            }

            // Create a new WindowsPrincipal instance using the current identity
            object windowsPrincipalInstance = Activator.CreateInstance(windowsPrincipalType, new object[] { currentIdentity });
            if (windowsPrincipalInstance == null)
            {
                return false;
            }

            // Get the System.Security.Principal.WindowsBuiltInRole type
            Type windowsBuiltInRoleType = Type.GetType("System.Security.Principal.WindowsBuiltInRole, System.Security.Principal.Windows", false);
            if (windowsBuiltInRoleType == null)
            {
                return false;
            }

            // Get the IsInRole method of the WindowsPrincipal type
            MethodInfo isInRoleMethod = windowsPrincipalType.GetMethod("IsInRole", new Type[] { windowsBuiltInRoleType });
            if (isInRoleMethod == null)
            {
                return false;
            }

            // Parse the enum value for Administrator
            object administratorEnumValue = Enum.Parse(windowsBuiltInRoleType, "Administrator");

            // Invoke IsInRole with the Administrator enum value
            return (bool)isInRoleMethod.Invoke(windowsPrincipalInstance, new object[] { administratorEnumValue });

        }
        catch (Exception ex)
        {
            // Any exception from the lookups or the invoked calls is logged and counted as not
            // administrator.
            Debug.Log("Detection Failure: " + ex.Message);
            return false;
        }
    }
}
