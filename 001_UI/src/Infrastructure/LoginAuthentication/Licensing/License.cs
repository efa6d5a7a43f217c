using Infrastructure.LoginAuthentication.Cryptolense;
using Zenject;

namespace Infrastructure.LoginAuthentication.Licensing
{
    /// <summary>
    /// The program's licence, checked once at startup: Full only when authenticated, otherwise Demo.
    /// </summary>
    public class License
    {
        public LicenseType Type { get; }

        [Inject]
        public License(CryptolenseAuthenticationSystem auth)
        {
            Type = auth.IsAuthenticated ? LicenseType.Full : LicenseType.Demo;
        }
    }
}
