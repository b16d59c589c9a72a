/*
 * Starts the custom assembly provider when the editor loads, if the builder settings enable it.
 * Otherwise it subscribes to the settings' initialization event and checks the flag again when
 * that event fires.
 */
using Caffeine.Scriptables.Cache;
using Doppio.CustomAssembly;
using UnityEditor;

namespace Caffeine.Initializers
{
    public static class Initializer
    {
        [InitializeOnLoadMethod]
        public static void InitializeIfEnabled()
        {
            if (BuilderSettings.Instance.IsInitialized && BuilderSettings.Instance.EnableCaffeinePlus)
            {
                CustomAssemblyProvider.Init();
            }
            else
            {
                BuilderSettings.Instance.OnInitialization += () =>
                {
                    if (BuilderSettings.Instance.EnableCaffeinePlus)
                    {
                        CustomAssemblyProvider.Init();
                    }
                };
            }
        }
    }
}
