/*
 * Response models for a code check, with request metadata and one result entry for each code.
 */
using System.Collections.Generic;

namespace VeldeVio.Application.Models
{
    public class InternalCodesResponseDto
    {
        public string? RequestId { get; set; }
        public long RequestTimestamp { get; set; }
        public List<InternalCodeResponseDto>? Codes { get; set; }
        public bool OfflineMode { get; set; }
        public string? Instance { get; set; }
        public string? Version { get; set; }
    }

    public class InternalCodeResponseDto
    {
        public string? Code { get; set; }
        /// <summary>
        /// AddCodes fills this from the checked code's Mrp value.
        /// </summary>
        public int? SellingMrp { get; set; }
        public bool Valid { get; set; }
        /// <summary>
        /// Null when the code is valid; otherwise holds every reason collected by IsValid.
        /// </summary>
        public List<string>? Errors { get; set; }
        public string? Uuid { get; set; }
        /// <summary>
        /// Unix time in milliseconds as a string, as set by AddCodes.
        /// </summary>
        public string? Time { get; set; }
    }
}
