using System;
using System.IO;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Management;
using Caffeine.Services.Auth.Requests;
using Newtonsoft.Json;
using UnityEngine;

namespace Caffeine.Editor.Nodes {
    /// <summary>
    /// Keeps Utilities.Nodes.Organizations (the user's organizations, from the auth service) and
    /// their "&lt;Id&gt;.org_data~" files under Utilities.Nodes.OrgPath in step.
    /// </summary>
    public static class OrganizationUpdater {
        public static async Task UpdateOrganizationsAsync() {
            if (!Session.Active) return;
            try {
                var organizations = await Session.ListOrganizationsAsync(OrganizationListRequest.Scopes.User);
                if (organizations == null) return;

                Utilities.Nodes.Organizations.Clear();
                Utilities.Nodes.Organizations.AddRange(organizations);

                ClearOrgsOnDisk();
                Directory.CreateDirectory(Utilities.Nodes.OrgPath);
                foreach (var organization in organizations) {
                    string path = Path.Combine(Utilities.Nodes.OrgPath, organization.OrganizationID + Utilities.Nodes.ORG_EXT);
                    await File.WriteAllTextAsync(path, JsonConvert.SerializeObject(organization));
                }
            }
            catch (Exception e) {
                Debug.Log("Error Updating Organizations: " + e.Message);
            }
        }

        public static void ClearOrgsOnDisk() {
            if (Directory.Exists(Utilities.Nodes.OrgPath)) {
                FileAndDirectoryUtilities.RemoveAllFilesInDirectoryPath(Utilities.Nodes.OrgPath);
            }
        }
    }
}
