/*
 * The base of a game's context: it registers services, hands each the context, finds them by the
 * interface they implement, runs their Init coroutines one after another in registration order and
 * then calls OnReadyCallback. It stays across scene loads and calls IUpdate on updatable services
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OpenFramework
{
    public delegate void OnReadyDelegate();

    public abstract class GameContext : MonoBehaviour
    {
        readonly List<IService> services = new List<IService>();

        public abstract event OnReadyDelegate OnReady;

        public abstract void SetupGameContext();

        protected virtual void OnReadyCallback()
        {
        }

        void Awake()
        {
            SetupGameContext();
        }

        void Update()
        {
            foreach (IService service in services)
                if (service is IUpdatable)
                    ((IUpdatable)service).IUpdate();
        }

        public void Register<T>() where T : IService, new()
        {
            T service = new T();
            service.context = this;
            services.Add(service);
        }

        public T GetService<T>()
        {
            return services.OfType<T>().FirstOrDefault();
        }

        public void Init(GameContext context)
        {
            MonoService.context = context;
            DontDestroyOnLoad(gameObject);
            StartCoroutine(InitServices());
        }

        IEnumerator InitServices()
        {
            foreach (IService service in services)
                yield return StartCoroutine(service.Init());
            OnReadyCallback();
        }
    }
}
