/*
 * Every service carries its GameContext and a ready flag; Init returns an IEnumerator, so it can
 * run as a coroutine.
 */
using System.Collections;

namespace OpenFramework
{
    //This interface force a service to have an intro and running phases
    public interface IService
    {
        GameContext context { get; set; }
        bool ready { get; set; }
        IEnumerator Init();
        void StartService();
        void StopService();
    }
}
