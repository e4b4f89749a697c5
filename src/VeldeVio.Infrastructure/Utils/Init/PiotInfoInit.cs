using System.Threading.Tasks;
using VeldeVio.Application.Contracts;

namespace VeldeVio.Infrastructure.Utils.Init;

public class PiotInfoInit(IPiotService piotService) : IInitialization
{
    public void Run()
    {
        #pragma warning disable CS4014
        Task.Run(piotService.GetStatusAsync);
        #pragma warning restore CS4014
    }
}
