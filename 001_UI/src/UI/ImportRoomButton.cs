/*
 * Lets the user pick a saved box JSON file and loads it into the scene. Start prepares a projects
 * folder under the file system's default writeable directory, and OnClick opens the file browser
 * there. The chosen path goes through OnFileSelected into a coroutine that shows the loading
 * screen, waits, hands the path to the shared exporter and then deactivates the plan loading
 * button. Inject must run before Start, because Start uses the injected file system.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;
using Plugins.GalreVik.Util.FileBrowserSystem;
using Plugins.GalreVik.Util.FileSystem;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI
{
	[RequireComponent(typeof(Button))]
	[DisallowMultipleComponent]
	public class ImportRoomButton : MonoBehaviour
	{
		private IFileBrowserSystem fileBrowserSystem;

		private const string FileBrowserTitle = "Box wählen";

		private static readonly ExtensionFilter ExtensionFilter = new ExtensionFilter("Box", new List<string> { "json" }.ToArray());

		private IFileSystem fileSystem;
		private string defaultImportRoomFolder;
		private const string DefaultImportRoomFolderName = "projects";

		[Inject, UsedImplicitly]
		private void Inject(IFileBrowserSystem fileBrowserSys, IFileSystem fileSys)
		{
            fileBrowserSystem = fileBrowserSys;

	        fileSystem = fileSys;
		}
		
		private void Start()
		{
			TryCreateDefaultImportFolder();
		}
		
		private void TryCreateDefaultImportFolder()
		{
			// If the directory lookup or the write-access check fails, defaultImportRoomFolder
			// stays null and OnClick passes null as the initial folder.
			var defaultWriteableDirectory = fileSystem.GetDefaultWriteableDirectory();
			if (string.IsNullOrEmpty(defaultWriteableDirectory))
			{
				Debug.LogError("Unable to find default writeable location");
				return;
			}

			var path = System.IO.Path.Combine(defaultWriteableDirectory, DefaultImportRoomFolderName);
			if (!fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(path))
			{
				Debug.LogError("Unable to create directory for room exports at " + path);
				return;
			}

			defaultImportRoomFolder = path;
		}

		/// <summary>
		/// Nothing in this class subscribes this to the button; the browser hands the chosen path
		/// to OnFileSelected.
		/// </summary>
		public void OnClick()
        {
            // 1. Den SaveFileBrowser starten (show)
            //& 2.1 den User die Datei auswählen lassen

            fileBrowserSystem.OpenFile(FileBrowserTitle, defaultImportRoomFolder, 
                ExtensionFilter,
                OnFileSelected);
        }

        private void OnFileSelected(string path)
        {
            StartCoroutine(LoadCoroutine(path));
        }

        private IEnumerator LoadCoroutine(string path)
        {
            // for loading animation
			Box.ManagerClass.Instance.UIC.ShowLoadingScreen(true);
	        // Yielding for a second lets the loading screen render before Load runs, since Load
	        // executes synchronously inside this coroutine step and would hold the frame until it
	        // finishes.
	        yield return new WaitForSeconds(1);

            Box.ManagerClass.Instance.exporter.Load(path);

	        // to make sure the plan loading button gets disabled (in case of an error while loading a room)
	        Box.ManagerClass.Instance.UIC.DeactivatePlanLoadingButton();
        }
    }
}
