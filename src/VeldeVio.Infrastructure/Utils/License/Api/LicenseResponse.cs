/*
 * License package made of a name, a signature and encrypted data, stored on disk as JSON in a .lic
 * file named after the license. Save and Load do not throw: they return null on success and a
 * LicenseError with errorCode -1 on failure.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using VeldeVio.Infrastructure.Utils.License.Serialization;

namespace VeldeVio.Infrastructure.Utils.License.Api
{
   
    [DataContract]
    internal class LicenseResponse : Serializer
    {
        [DataMember] internal string name;
        [DataMember] internal string signature;
        [DataMember] internal string data;


        public LicenseError Save(string path,string licenseName)
        {
            try
            {
                // Trailing slashes and backslashes are trimmed before '/' is added, so path lic\
                // and name pro give lic/pro.lic.
                var fileName = path.TrimEnd('\\', '/') + "/" + licenseName + ".lic";
                File.WriteAllText(fileName, this.ToJson(), Encoding.UTF8);
            }
            catch (Exception e)
            {
                return new LicenseError {errorCode = -1, errorDescription = e.Message};
            }
            return null;
        }

        public static LicenseError Load(string path, string licenseName,out LicenseResponse licenseResponse)
        {
            // Set first, so a failed read leaves the out value null.
            licenseResponse = null;
            try
            {
                var fileName = path.TrimEnd('\\', '/') + "/" + licenseName + ".lic";
                var json = File.ReadAllText(fileName);
                licenseResponse= Serializer.fromJson<LicenseResponse>(json);
            }
            catch (Exception e)
            {
                return new LicenseError {errorCode = -1, errorDescription = e.Message};
            }
            return null;
        }
    }
}
