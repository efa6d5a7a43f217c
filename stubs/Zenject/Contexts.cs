// Stand-in for Zenject's MonoInstaller, ProjectContext and SceneContext: when the engine stand-in has built
// a scene (EngineLoop.SceneBuilt, before any Awake), the ProjectContext's installers fill a project
// container, the SceneContext's installers a child container, NonLazy bindings are resolved, then every
// MonoBehaviour of the scene (inactive ones included) gets its [Inject] members.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings() { }

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        static Context() { EngineLoop.SceneBuilt += OnSceneBuilt; }

        private void Install(DiContainer container)
        {
            Container = container;
            foreach (var installer in Installers) if (installer != null) installer.Install(container);
            container.ResolveNonLazy();
        }

        private static void OnSceneBuilt(IReadOnlyList<GameObject> roots)
        {
            var components = roots.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToList();
            var sceneContext = components.OfType<SceneContext>().FirstOrDefault();
            if (sceneContext == null) return;
            var project = new DiContainer(null, roots);
            components.OfType<ProjectContext>().FirstOrDefault()?.Install(project);
            var scene = new DiContainer(project, roots);
            sceneContext.Install(scene);
            foreach (var mb in components.OfType<MonoBehaviour>()) if (mb != null) scene.Inject(mb);
        }
    }

    public class ProjectContext : Context { }

    public class SceneContext : Context { }
}
