// Stand-in for the licence server (the remote licensing web service the program's CryptolenseApi asks):
// an in-process service that refuses every request. Nothing (key, flag, setting) makes it say yes.
namespace LicenseServer
{
    public sealed class LicenseRequest
    {
        public string MachineCode;
        public string Key;
    }

    public sealed class LicenseResponse
    {
        internal LicenseResponse(string message)
        {
            Message = message;
        }

        // Never true: there is no licence to activate.
        public bool Activated => false;
        public string Message { get; }
    }

    public static class LicenseService
    {
        public static LicenseResponse Activate(LicenseRequest request)
        {
            return new LicenseResponse("Licence not activated for device " + (request?.MachineCode ?? "?")
                + ": " + (string.IsNullOrEmpty(request?.Key) ? "no licence key." : "the key is not valid for this device."));
        }
    }
}
