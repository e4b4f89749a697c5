using System.Collections.Generic;
using Newtonsoft.Json;

namespace VeldeVio.Domain.Models
{
    /// <summary>
    /// Codes check request sent to the verification service; each code is Base64 encoded.
    /// </summary>
    public class PiotCodesRequest
    {
        public required List<string> Codes { get; set; }
        [JsonProperty("client_info")]
        public required PiotClientInfo ClientInfo { get; set; }
    }

    public class PiotClientInfo
    {
        public required string Id { get; set; }
        public required string Name { get; set; }
        public required string Version { get; set; }
        public required string Token { get; set; }
    }
}
