/*
 * Error record used in license service replies and in local license operations, holding an
 * errorCode and its text.
 */
using System.Runtime.Serialization;
using VeldeVio.Infrastructure.Utils.License.Serialization;

namespace VeldeVio.Infrastructure.Utils.License.Api
{
   
    [DataContract]
    internal class LicenseError : Serializer
    {
        /// <summary>
        /// Numbered from 100; the shown client treats errorCode 0 as success and uses -1 for local
        /// exceptions.
        /// </summary>
        public enum Code
        {
            ERROR_INCORRECT_REQUEST = 100,
            ERROR_UNKNOWN_PATH = 101,
            ERROR_PROCESS_LICENSE_REQUEST = 102,
            ERROR_PROCESS_LICENSE_ITEM = 103,
            ERROR_PROCESS_LICENSE = 104,
            ERROR_UNKNOWN_LICENSE_NAME = 105,
            ERROR_FILE_NOT_FOUND = 106,
            ERROR_DECRYPT_ERROR=107,
            ERROR_LICENSE_ITEM_NOT_FOUND = 108,
        }

        [DataMember] internal int errorCode;
        [DataMember] internal string errorDescription;

    }
    
}
