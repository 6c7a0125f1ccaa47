/*
 * Enum of license states, running from Starting and Valid through Expired, Blocked and
 * ClockBehind.
 */
namespace CYBEVO.Services
{
    public enum LicenseState
    {
        Starting,
        Valid,
        Expiring,
        Pending,
        Unverifiable,
        Expired,
        NotActivated,
        FreeEnded,
        Blocked,
        ClockBehind
    }
}
