/*
 * Contract for checking marking codes in bulk and for querying a status.
 */
using System.Threading.Tasks;
using VeldeVio.Application.Models;

namespace VeldeVio.Application.Contracts
{
    public interface IPiotService
    {
        Task<InternalCodesResponseDto> CheckCodesAsync(InternalCodesRequestDto request);
        Task GetStatusAsync();
    }
}
