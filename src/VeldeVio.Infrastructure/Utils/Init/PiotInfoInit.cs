/*
 * Starts a PIOT status check in the background at startup, without waiting for it to finish.
 */
using System.Threading.Tasks;
using VeldeVio.Application.Contracts;

namespace VeldeVio.Infrastructure.Utils.Init;

public class PiotInfoInit(IPiotService piotService) : IInitialization
{
    public void Run()
    {
        Task.Run(piotService.GetStatusAsync);
    }
}
