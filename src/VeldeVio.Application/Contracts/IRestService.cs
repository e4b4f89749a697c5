/*
 * Contract for a generic REST call that returns a typed result, with an optional body and token.
 */
using System.Threading.Tasks;

namespace VeldeVio.Application.Contracts
{
    public interface IRestService
    {
        Task<T> SendRequest<T>(string url,
            string endpoint,
            object? request = null,
            string? token = null,
            string? tokenHeader = null,
            string method = "GET");
    }
}
