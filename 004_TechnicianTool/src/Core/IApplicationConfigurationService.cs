/*
 * Reports platform and device type and a device key, encrypts and decrypts hashes with a key the
 * caller supplies, and triggers re-authentication.
 */
using TechnicianTool.Common;

namespace TechnicianTool.Core
{
    public interface IApplicationConfigurationService
    {
        PlatformTypeEnum GetPlatformType();

        DeviceTypeEnum GetDeviceType();

        string GetDeviceKey();

        void ReAuthenticate();

        string DecryptHash(string encryptedHash, string key);
        string EncryptHash(string decryptedHash, string key);
    }
}
