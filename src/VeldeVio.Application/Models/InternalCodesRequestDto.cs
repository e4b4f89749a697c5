using System.Collections.Generic;

namespace VeldeVio.Application.Models
{
    /// <summary>
    /// Request payload listing the codes to check, each with an optional selling price.
    /// </summary>
    public class InternalCodesRequestDto
    {
        public required List<InternalCodeInfo> Codes { get; set; }
    }

    public class InternalCodeInfo
    {
        public required string Code { get; set; }
        public int? SellingPrice { get; set; }
    }
}
