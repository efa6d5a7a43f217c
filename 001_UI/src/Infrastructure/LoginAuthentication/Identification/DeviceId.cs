/*
 * Computes one identifier at construction and keeps it read-only. A missing or blank machine-id
 * file falls through to the name-based hash, and so does a read that fails for IO or permission
 * reasons.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Infrastructure.LoginAuthentication.Identification
{
    /// <summary>
    /// This machine's id: /etc/machine-id, else a stable hash of the machine name.
    /// </summary>
    public class DeviceId
    {
        public string Id { get; }

        public DeviceId()
        {
            string id = null;
            try
            {
                id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : null;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            // SHA-256 gives 32 bytes, written as 64 lowercase hex characters, so the same machine
            // name always yields the same id.
            Id = string.IsNullOrEmpty(id)
                ? Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant()
                : id;
        }
    }
}
