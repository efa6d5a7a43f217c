/*
 * Registers the project-wide Zenject bindings that the UI buttons and licensing code receive by
 * injection. Each binding is a single shared instance. TextureManager and License are created at
 * install time through NonLazy, while the others are resolved on first request.
 */
using Infrastructure.LoginAuthentication.Cryptolense;
using Infrastructure.LoginAuthentication.Identification;
using Infrastructure.LoginAuthentication.Licensing;
using Persistence;
using Plugins.GalreVik.Util.FileBrowserSystem;
using Plugins.GalreVik.Util.FileSystem;
using Zenject;

namespace Zen
{
    // Hier findet die Installation für Zenject (alle Scripts die mit Zenject belastet sind) statt
	public class ProjectInstaller : MonoInstaller<ProjectInstaller>
	{
		public override void InstallBindings()
		{
			// Binds an instance created here instead of letting the container construct it.
			Container
				.Bind<DeviceId>()
				.FromInstance(new DeviceId())
				.AsSingle();

			Container
				.Bind<CryptolenseApi>()
				.AsSingle();

			Container
				.Bind<CryptolenseAuthenticationSystem>()
				.AsSingle();

            Container
                .Bind<IFileBrowserSystem>()
                .To<FileBrowserSystem>()
                .AsSingle();

            Container
                .Bind<IFileSystem>()
                .To<FileSystem>()
                .AsSingle();

            Container
	            .Bind<TextureManager>()
	            .AsSingle()
	            .NonLazy();

            // License can also be resolved through each interface it implements.
            Container
				.BindInterfacesAndSelfTo<License>()
				.AsSingle()
                .NonLazy();
        }
	}
}
