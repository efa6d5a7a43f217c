using Zenject;

namespace Infrastructure.LoginAuthentication.Cryptolense
{
    /// <summary>
    /// Authenticated when the licence server says this device's licence is active.
    /// </summary>
    public class CryptolenseAuthenticationSystem
    {
        private readonly CryptolenseApi api;

        [Inject]
        public CryptolenseAuthenticationSystem(CryptolenseApi api)
        {
            this.api = api;
        }

        public bool IsAuthenticated => api.IsLicenseActive();
    }
}
