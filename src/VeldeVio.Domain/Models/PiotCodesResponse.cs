/*
 * Shapes the verification service's codes check answer for Newtonsoft.Json as an outer list of
 * inner responses, each holding request metadata and one entry per checked code. Properties marked
 * with JsonProperty take the service's own field names, and the others bind by property name.
 * AddCodes, as its tests show, copies only the first inner response.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VeldeVio.Domain.Models
{
    /// <summary>
    /// Codes check answer of the verification service.
    /// </summary>
    public class PiotCodesResponse
    {
        /// <summary>
        /// Null when the answer has no such field, so readers must check it before use.
        /// </summary>
        [JsonProperty("codesResponse")]
        public List<PiotCodesResponseInternal>? CodesResponseInternal { get; set; }
    }

    public class PiotCodesResponseInternal
    {
        [JsonProperty("reqId")]
        public string? RequestId { get; set; }
        /// <summary>
        /// Unix time in milliseconds.
        /// </summary>
        [JsonProperty("reqTimestamp")]
        public long RequestTimestamp { get; set; }
        public bool IsCheckedOffline { get; set; }
        [JsonProperty("inst")]
        public string? Instance { get; set; }
        public string? Version { get; set; }
        /// <summary>
        /// Starts empty, so an answer that has no codes field leaves an empty list instead of null.
        /// </summary>
        public List<PiotCodeResponse> Codes { get; set; } = new();
    }

    public class PiotCodeResponse
    {
        public string? Cis { get; set; }
        public bool Valid { get; set; }
        public bool Found { get; set; }
        public bool Verified { get; set; }
        public bool Utilised { get; set; }
        public bool Realizable { get; set; }
        public bool GrayZone { get; set; }
        public bool Sold { get; set; }
        public bool IsBlocked { get; set; }
        /// <summary>
        /// IsValid compares this with the current time: a past date adds the expiry reason online.
        /// </summary>
        public DateTime? ExpireDate { get; set; }
        /// <summary>
        /// Maximum retail price as a whole number. IsValid compares it with SellingMrp, and
        /// AddCodes carries it into the result's SellingMrp (15000 in, 15000 out in the tests).
        /// </summary>
        public int? Mrp { get; set; }
        public int? Smp { get; set; }
        public int? PackageQuantity { get; set; }
        public string? Message { get; set; }
        /// <summary>
        /// Selling price taken from the request; the service does not send it.
        /// </summary>
        public int? SellingMrp { get; set; }
    }
}
