/*
 * Intro returns an IEnumerator, so it can run as a coroutine; Running and Finished are plain
 * calls.
 */
using System.Collections;

namespace OpenFramework
{
    //This interface force a service to have an intro and running phases
    public interface IGameService : IService {
        IEnumerator Intro();
        void Running();
        void Finished();
    }
}
