/*
 * Lets the user pick a JPG or PNG texture and applies it through the manager's LoadTexture. Start
 * asks the injected TextureManager to create its directories, and the file browser opens at that
 * manager's TextureDirectory, so Inject must have run before either of them.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Plugins.GalreVik.Util.FileBrowserSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;
using System.Runtime.InteropServices;
using Persistence;

namespace UI
{
    [RequireComponent(typeof(Button))]
	[DisallowMultipleComponent]
	public class LoadTextureButton : MonoBehaviour
	{
		public IFileBrowserSystem fileBrowserSystem;

		private const string FileBrowserTitle = "Textur wählen";

        private static readonly ExtensionFilter ExtensionFilter = new ExtensionFilter("Textur", new List<string> { "jpg", "png" }.ToArray());
		
		private TextureManager textureManager;

		[Inject, UsedImplicitly]
		private void Inject(IFileBrowserSystem fileBrowserSys, TextureManager textureMgr)
        {
		
			fileBrowserSystem = fileBrowserSys;

			textureManager = textureMgr;

			this.GetComponent<Button>().OnClickAsObservable().Subscribe(_=>
			{ OnClick(); });
		}
		
		private void Start()
		{
			// Done in Start, so creating the texture folder is attempted before any click can open
			// the browser there.
			textureManager.TryCreateDirectories();
		}

        private void OnClick()
        {
            fileBrowserSystem.OpenFile(FileBrowserTitle, textureManager.TextureDirectory, ExtensionFilter, (path =>
            {
                    // setze texture über Manager ein
                    Box.ManagerClass.Instance.LoadTexture(path);

            }));
        }
    }
}
