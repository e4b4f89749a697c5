/*
 * Holds license fields and a list of license items for data-contract serialization, and finds an
 * item by part number.
 */
using VeldeVio.Infrastructure.Utils.License.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace VeldeVio.Infrastructure.Utils.License.Api
{
    [DataContract]
    internal class LicenseInfo : Serializer
    {
        [DataMember]
        internal string? name;

        [DataMember]
        internal string? validTill;

        [DataMember]
        internal string? issuedBy;

        [DataMember]
        internal string? principal;

        [DataMember]
        internal string? issuedDate;

        /// <summary>
        /// Starts as an empty list; in XML each entry is written under the element name items.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "items")]
        internal List<LicenseItem> items = new List<LicenseItem>();

        /// <summary>
        /// Uses ordinal string equality and returns the first match in list order, so later
        /// duplicates are never returned; null when none match.
        /// </summary>
        public LicenseItem? ItemByPartNumber(string partNumber)
        {
            foreach (var item in this.items)
            {
                if (item.partNumber == partNumber)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
