namespace VeldeVio.Domain.Models
{
    /// <summary>
    /// Error body of the verification service's API v1.
    /// </summary>
    public class PiotErrorResponse
    {
        public string? Message { get; set; }
    }

    /// <summary>
    /// Error body of the verification service's API v2.
    /// </summary>
    public class PiotErrorResponseV2
    {
        public string? Message { get; set; }
    }
}
