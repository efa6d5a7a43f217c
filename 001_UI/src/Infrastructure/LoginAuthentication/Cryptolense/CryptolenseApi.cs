using Infrastructure.LoginAuthentication.Identification;
using LicenseServer;
using UnityEngine;
using Zenject;

namespace Infrastructure.LoginAuthentication.Cryptolense
{
    /// <summary>
    /// Client of the licence server: asks whether this device's licence is active.
    /// </summary>
    public class CryptolenseApi
    {
        private readonly DeviceId deviceId;

        [Inject]
        public CryptolenseApi(DeviceId deviceId)
        {
            this.deviceId = deviceId;
        }

        public bool IsLicenseActive()
        {
            // No licence key exists on this machine; the server decides.
            LicenseResponse response = LicenseService.Activate(new LicenseRequest { MachineCode = deviceId.Id, Key = null });
            if (!response.Activated)
            {
                Debug.Log("License check: " + response.Message);
            }
            return response.Activated;
        }
    }
}
