/*
 * Contract exposing the current license data, which may be null.
 */
using VeldeVio.Application.Models;

namespace VeldeVio.Application.Contracts {
    public interface ILicenseMonitoring
    {
        LicenseData? License { get; }
    }
}
