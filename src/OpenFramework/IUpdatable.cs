/*
 * IUpdate is named apart from Unity's Update, so the engine never calls it on its own.
 */
namespace OpenFramework
{
    //This interface force a monobehaviour to have an Update method run under an updateservice control
    public interface IUpdatable {

        void IUpdate();
    }

}
