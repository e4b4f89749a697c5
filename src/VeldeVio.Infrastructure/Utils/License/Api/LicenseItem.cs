/*
 * Serialized pair of a part number and the quantity licensed for it.
 */
using System.Runtime.Serialization;
using VeldeVio.Infrastructure.Utils.License.Serialization;

namespace VeldeVio.Infrastructure.Utils.License.Api
{
   
    [DataContract]
    internal class LicenseItem : Serializer
    {
        [DataMember] internal string partNumber;
        [DataMember] internal int quantity;  
           
    }
    
}
