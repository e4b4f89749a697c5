/*
 * Holds license server connection details as data-contract fields; Operations turns them into JSON
 * and Blowfish-encrypts them with a fixed key, or reverses that.
 */
using System.Runtime.Serialization;
using VeldeVio.Infrastructure.Utils.License.Serialization;

namespace VeldeVio.Infrastructure.Utils.License.Api
{
   
    [DataContract]
    internal class Credentials : Serializer
    {
        [DataMember] internal string server;
        [DataMember] internal string port;
        [DataMember] internal string userName;
        [DataMember] internal string password;
        [DataMember] internal string modificationDate;
    }
}
