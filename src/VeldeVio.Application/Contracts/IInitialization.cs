/*
 * Contract for a component with one initialization step started by Run.
 */
namespace VeldeVio.Application.Contracts {
    public interface IInitialization
    {
        void Run();
    }
}
