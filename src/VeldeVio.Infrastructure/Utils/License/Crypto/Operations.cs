/*
 * Blowfish ECB helpers over Base64 text, used for license data and for stored credentials. A
 * license is opened in two stages: the name decrypts the signature, then the name followed by that
 * result is the key for the data, which is read as LicenseInfo JSON. Credentials are serialized to
 * JSON and encrypted or decrypted with the key from getIdentifier. Each string-level helper prints
 * its exception message and returns an empty string on failure.
 */
using System;
using System.Text;
using VeldeVio.Infrastructure.Utils.License.Api;
using VeldeVio.Infrastructure.Utils.License.Serialization;

namespace VeldeVio.Infrastructure.Utils.License.Crypto
{
    internal static class Operations
    {


        internal static string Decrypt(string key, string json)
        {
            try
            {
                var blowFish = new BlowFish(Encoding.UTF8.GetBytes(key));
                var ret = Convert.FromBase64String(json);
                var ret1 = blowFish.Decrypt_ECB(ret);
                // NUL characters are removed, such as zero padding left at the end of the last
                // cipher block.
                return Encoding.UTF8.GetString(ret1).Replace("\0", "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return "";
            }

        }

        internal static LicenseInfo Decrypt(LicenseResponse licenseResponse)
        {
            // If this stage fails, key1 is empty and the data is decrypted with the name alone.
            var key1 = Decrypt(licenseResponse.name, licenseResponse.signature);
            var json = Decrypt(licenseResponse.name + key1, licenseResponse.data);
            return Serializer.fromJson<LicenseInfo>(json);
        }

        internal static string EncryptCredentials(string key, string data)
        {
            try
            {
                var blowFish = new BlowFish(Encoding.UTF8.GetBytes(key));
                return Convert.ToBase64String(blowFish.Encrypt_ECB(Encoding.UTF8.GetBytes(data)));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return "";
            }
        }

        private static string getIdentifier()
        {
            return "<CREDENTIALS_KEY>";
        }

        /// <summary>
        /// Same steps as Decrypt(string, string), applied to credential text.
        /// </summary>
        internal static string DecryptCredentials(string key, string json)
        {
            try
            {
                var blowFish = new BlowFish(Encoding.UTF8.GetBytes(key));
                var ret = Convert.FromBase64String(json);
                var ret1 = blowFish.Decrypt_ECB(ret);
                return Encoding.UTF8.GetString(ret1).Replace("\0", "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return "";
            }

        }

        internal static string encryptCredentials(Credentials credentials)
        {
            return EncryptCredentials(getIdentifier(), credentials.ToJson());
        }

        internal static Credentials decryptCredentials(string credentials)
        {
            // A failed decryption passes an empty string to fromJson.
            return Serializer.fromJson<Credentials>(DecryptCredentials(getIdentifier(), credentials));
        }



    }
}
