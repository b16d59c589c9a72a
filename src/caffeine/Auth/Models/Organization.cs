/*
 * Describes an organization returned by the server; converting it to a string gives its Name.
 */
namespace Caffeine.Auth.Models
{
    public class Organization
    {
        public uint OrganizationID { get; set; }
        public int OwnerLoginID { get; set; }
        public int UserID { get; set; }

        public string LogoImageURL { get; set; }
        public string Name { get; set; }
        public string OrganizationType { get; set; }

        public override string ToString() => Name;
    }
}
