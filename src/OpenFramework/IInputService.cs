/*
 * A service that reads the engine's input each frame through IUpdate.
 */
namespace OpenFramework
{
    public interface IInputService : IService, IUpdatable
    {
    }
}
