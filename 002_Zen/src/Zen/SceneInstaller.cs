/*
 * Binds, as eagerly created scene singletons, the BPInterfaceBrowser found in the hierarchy and a
 * SaveLoader.
 */
using UnityEngine;
using Zenject;
using Persistence;

namespace Zen
{
    public class SceneInstaller : MonoInstaller<SceneInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<BPInterfaceBrowser>().FromComponentInHierarchy().AsSingle().NonLazy();
            Container.Bind<SaveLoader>().AsSingle().NonLazy();
        }
    }
}
