// Stands for the licence types of the maker's sign-in/licence framework (Syromex.AppFramework, "WAF").
// Two versions of its API are called: AuthorizationStatus carries both sets of names, the newer ones (available,
// none) being the same values as the older ones (Authorized, Unauthorized); WAFLicenseInfo is the newer License.
namespace Syromex.AppFramework.Services
{
    public enum AuthorizationStatus
    {
        Authorized,
        Unauthorized,
        Expired,
        PidNotMatch,
        DeviceOverLimit,
        available = Authorized,
        none = Unauthorized,
    }

    public enum LicenseType
    {
        TimeBase,
    }

    public class License
    {
        public LicenseType LicenseType { get; set; }
    }

    public class WAFLicenseInfo : License
    {
    }
}

namespace Syromex.AppFramework.UI.Model.Authentication
{
    // The signed-in member.
    public class Member
    {
        public string Email { get; set; }
        public string UserName { get; set; }
    }
}
