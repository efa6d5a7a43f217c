using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Plugins.GalreVik.Util.FileBrowserSystem;
using Plugins.GalreVik.Util.FileSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI
{
	[RequireComponent(typeof(Button))]
	[DisallowMultipleComponent]
	public class ExportRoomButton : MonoBehaviour
	{
		private IFileBrowserSystem fileBrowserSystem;
		
		private const string DefaultBoxName = "box";
		private const string FileBrowserTitle = "Speicherort wählen";
		
		private static readonly ExtensionFilter ExtensionFilter = new ExtensionFilter("Box", new List<string> { "json" }.ToArray());

		[Inject, UsedImplicitly]
		private void Inject(IFileBrowserSystem fileBrowserSys, IFileSystem fileSys)
        {
            // Die Werte die hier zugewiesen werden, könnten in die Box verschoben werden
            // Damit würde man keinen nutzen ziehen, außer, dass man die Werte in der GUI in Zukunft ändern kann

            fileBrowserSystem = fileBrowserSys;

	        fileSystem = fileSys;

            // AddTo ties the subscription to this object's lifetime, so clicks stop firing after
            // it is destroyed.
            GetComponent<Button>().OnClickAsObservable().Subscribe(_=>
            { OnClick(); })
                .AddTo(this);
            // OnClick() ist die Funktion die den FileBrowser (Graphische Oberfläche eines Explorers) öffnet.
        }

        private void Start()
        {
	        // If creating the folder fails, defaultExportRoomFolder stays null and the browser
	        // opens with no start folder.
	        TryCreateDefaultExportFolder();
        }
        
        private void TryCreateDefaultExportFolder()
        {
	        var defaultWriteableDirectory = fileSystem.GetDefaultWriteableDirectory();
	        if (string.IsNullOrEmpty(defaultWriteableDirectory))
	        {
		        Debug.LogError("Unable to find default writeable location");
		        return;
	        }

            var path = System.IO.Path.Combine(defaultWriteableDirectory, DefaultExportRoomFolderName);
	        if (!fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(path))
	        {
		        Debug.LogError("Unable to create directory for room exports at " + path);
		        return;
	        }
	        
	        defaultExportRoomFolder = path;
        }
        
        private string defaultExportRoomFolder;
        private const string DefaultExportRoomFolderName = "projects";
        
		private IFileSystem fileSystem;
		
		private void OnClick()
        {
            // 1. Den SaveFileBrowser starten (show)

            //& 2.1 den User die Datei auswählen lassen
            //& 2.2 und schließlich die Datei über dem Exporter exportieren

            fileBrowserSystem.SaveFile(FileBrowserTitle, defaultExportRoomFolder, GetDefaultFileName(),
                ExtensionFilter, // abbr. lambda expression
                (string path) => 
                { 
                    // Called only when the user confirms a path.
                    Box.ManagerClass.Instance.exporter.Save(path); 
                });
        }

        private string GetDefaultFileName()
        {
            var currRoomName = Box.ManagerClass.Instance.currRoomName;
            
            // set box name to 'box' if no name was set, yet
            if (string.IsNullOrEmpty(currRoomName))
                currRoomName = DefaultBoxName;
            
            // Remove all special chars from name and set it to lowercase
            currRoomName = new Regex("[^a-zA-Z0-9 -]+")
                .Replace(currRoomName, string.Empty)
                .Trim()
                .ToLower();
            
            return currRoomName;
        }
    }
}
