/*
 * Names the two kinds of license: a demo license and a full license.
 */
namespace Infrastructure.LoginAuthentication.Licensing
{
    public enum LicenseType
    {
        Demo,
        Full
    }
}
