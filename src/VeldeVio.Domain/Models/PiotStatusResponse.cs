namespace VeldeVio.Domain.Models
{
    /// <summary>
    /// Status answer of the verification service; only its presence is checked.
    /// </summary>
    public class PiotStatusResponse
    {
    }
}
