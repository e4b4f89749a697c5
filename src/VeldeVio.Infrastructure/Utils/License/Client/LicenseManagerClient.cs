/*
 * Fetches a named license from a license service over HTTP and keeps the outcome in two fields:
 * LicenseResponse on success and LicenseError otherwise. The URL is fixed in the constructor.
 * getLicense runs there when readImmediately is true, or can be called later. Callers read the
 * result through the internal properties.
 */
using System;
using System.IO;
using System.Net;
using VeldeVio.Infrastructure.Utils.License.Api;
using VeldeVio.Infrastructure.Utils.License.Serialization;

namespace VeldeVio.Infrastructure.Utils.License.Client
{
    public class LicenseManagerClient
    {
        private readonly string _licenseName;
        private readonly string _licenseUrl;

        internal string LicenseName
        {
            get { return _licenseName; }
        }

        internal string LicenseUrl
        {
            get { return _licenseUrl; }
        }

        private LicenseError _licenseError;
        private LicenseResponse _licenseResponse;

        internal LicenseResponse LicenseResponse
        {
            get { return _licenseResponse; }
        }

        internal LicenseError LicenseError
        {
            get { return _licenseError; }
        }

        public LicenseManagerClient(string licenseServiceUri, string licenseName, bool readImmediately = false)
        {
            _licenseName = licenseName;
            if (string.IsNullOrEmpty(licenseServiceUri))
            {
                licenseServiceUri="";
            }
            // A null or empty service URI yields the relative /licenses/pro for license pro; base/
            // with pro gives base/licenses/pro.
            _licenseUrl = licenseServiceUri.TrimEnd('\\', '/') + "/licenses/" + _licenseName;
           
            if (readImmediately)
            {
                getLicense();
            }
        }

        /// <summary>
        /// Neither field is cleared at the start, so a failed call leaves an earlier
        /// LicenseResponse in place next to the new error.
        /// </summary>
        internal void getLicense()
        {
            try
            {
                var request = WebRequest.Create(_licenseUrl) as HttpWebRequest;
                request.Method = "GET";

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        _licenseError = new LicenseError {errorCode = -1, errorDescription = response.StatusDescription};
                        return;
                    }

                    var toRead = response.GetResponseStream();

                    var reader = new StreamReader(toRead);
                    var response1 = reader.ReadToEnd();

                    // The same body is read first as a LicenseError. A nonzero errorCode keeps
                    // that error and skips the license; 0 clears the error, and the body is read
                    // again as a LicenseResponse.
                    _licenseError = Serializer.fromJson<LicenseError>(response1);

                    if (_licenseError.errorCode != 0)
                        return;

                    _licenseError = null;
                    
                    _licenseResponse = Serializer.fromJson<LicenseResponse>(response1);
                }
            }
            catch (Exception e)
            {
                // Network, parse or null-response failures all become errorCode -1 with the
                // exception message.
                _licenseError = new LicenseError {errorCode = -1, errorDescription = e.Message};
            }

        }





    }
}
