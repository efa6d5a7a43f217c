/*
 * Lets the user choose a JPG or PNG ground plan and loads it into the scene. Start prepares a
 * plans folder under the default writeable directory, and pressing the button opens the file
 * browser there. The selected path goes to the manager's LoadGroundPlanLocally; a non-null result
 * triggers the ground plan building notice, and a null one shows a size-limit message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using Plugins.GalreVik.Util.FileBrowserSystem;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;
using System.Runtime.InteropServices;
using Plugins.GalreVik.Util.FileSystem;
using Persistence;

namespace UI
{
	[RequireComponent(typeof(Button))]
	[DisallowMultipleComponent]
	public class LoadPlanButton : MonoBehaviour
	{

        private IFileBrowserSystem fileBrowserSystem;

		private const string FileBrowserTitle = "Plan wählen";

		private static readonly ExtensionFilter ExtensionFilter = new ExtensionFilter("Plan", new List<string> { "jpg", "png" }.ToArray());
		private BPInterfaceBrowser bpInterface;

		private IFileSystem fileSystem;

		[DllImport("__Internal", EntryPoint = "FocusFileUploader")]
		static extern void FocusFileUploader();

		private string defaultPlanFolder;
		private const string DefaultPlanFolderName = "plans";

        [Inject, UsedImplicitly]
		private void Inject(IFileBrowserSystem fileBrowserSys, IFileSystem fileSys, BPInterfaceBrowser bpInterface)
        {
            fileBrowserSystem = fileBrowserSys;

			fileSystem = fileSys;

			// Subscribes to pointer down rather than click, so the browser opens as soon as the
			// button is pressed instead of on release; AddTo ends the subscription when this
			// component is destroyed.
			this.GetComponent<Button>().OnPointerDownAsObservable().Subscribe(_ =>
			{ OnClick(); }).AddTo(this);
		}

        private void Start()
        {
			TryCreateDefaultPlanFolder();
        }

        private void TryCreateDefaultPlanFolder()
        {
	        // On either failure defaultPlanFolder stays null, which OnClick then passes as the
	        // initial path.
	        var defaultWriteableDirectory = fileSystem.GetDefaultWriteableDirectory();
	        if (string.IsNullOrEmpty(defaultWriteableDirectory))
	        {
		        Debug.LogError("Unable to find default writeable location");
		        return;
	        }

            var path = System.IO.Path.Combine(defaultWriteableDirectory, DefaultPlanFolderName);
	        if (!fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(path))
	        {
		        Debug.LogError("Unable to create directory for room exports at " + path);
		        return;
	        }
	        
	        defaultPlanFolder = path;
        }

        private void OnClick()
        {
			fileBrowserSystem.OpenFile(
		        FileBrowserTitle, // Title of the window
		        defaultPlanFolder, // Initial path to open the file picker at
		        ExtensionFilter, // File extension filter
		        OnFileSelected // Callback for submitting the selected file
	        );
        }

        private void OnFileSelected(string path)
        {
	        var group = Box.ManagerClass.Instance.LoadGroundPlanLocally(path);
	        // A null group is reported as an oversized image: the message tells the user the plan
	        // exceeds 8000 x 8000 pixels.
	        if (group != null)
            {
	             Box.ManagerClass.Instance.UIC.NotifyGroundPlanBuilding();
	        }
	        else
	        {
				Box.ManagerClass.Instance.UIC.ActivateOkCheck("Ihr Bauplan überschreitet                      die maximale Größe                         von 8000 x 8000 Px.");
			}
		}

		/// <summary>
		/// Calls to this method are compiled only when the DEBUG_LOADPLANBUTTON symbol is defined,
		/// and the body is empty either way.
		/// </summary>
		[Conditional("DEBUG_LOADPLANBUTTON")]
		private static void Log(string msg)
		{
		}
		
    }
}
