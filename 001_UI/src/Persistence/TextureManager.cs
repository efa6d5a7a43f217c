using System;
using System.IO;
using Plugins.GalreVik.Util.FileSystem;
using UnityEngine;
using Zenject;

namespace Persistence
{
    /// <summary>
    /// Keeps the textures folder and puts texture files on items. Saved rooms refer to a texture by
    /// its path (PathToTex, "N/A" for none); a texture name is its file name, so a file that moved
    /// is still found in the textures folder.
    /// </summary>
    public class TextureManager
    {
        private const string TextureFolderName = "textures";
        private const string NoTexture = "N/A";

        private readonly IFileSystem fileSystem;

        public string TextureDirectory => Path.Combine(fileSystem.GetDefaultWriteableDirectory(), TextureFolderName);

        [Inject]
        public TextureManager(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        public bool TryCreateDirectories()
        {
            if (!fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(TextureDirectory))
            {
                Debug.LogError("Unable to create directory for textures at " + TextureDirectory);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the image at path (or the file of that name in the textures folder) and puts it on
        /// the target's item. False, with nothing changed, when there is no such image.
        /// </summary>
        public bool TrySetTexture(GameObject target, string path)
        {
            if (target == null)
            {
                return false;
            }

            var item = target.GetComponent<Item>();
            var file = FindTextureFile(path);
            if (item == null || file == null)
            {
                return false;
            }

            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.LogWarning("Unable to read texture " + file + ": " + e.Message);
                return false;
            }

            // LoadImage resizes the texture to the image
            var texture = new Texture2D(1, 1);
            if (!texture.LoadImage(bytes))
            {
                Debug.LogWarning("Unable to decode texture " + file);
                return false;
            }
            texture.name = Path.GetFileName(file);

            item.SetTexture(texture);
            item.Texture = texture;
            item.UpdateMaterialProperties();
            return true;
        }

        private string FindTextureFile(string path)
        {
            if (string.IsNullOrEmpty(path) || path == NoTexture)
            {
                return null;
            }

            if (File.Exists(path))
            {
                return path;
            }

            // saved on another machine: look for the file name in our textures folder (the path
            // may use either separator)
            var fileName = path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            if (fileName.Length == 0)
            {
                return null;
            }

            var inTextureDirectory = Path.Combine(TextureDirectory, fileName);
            return File.Exists(inTextureDirectory) ? inTextureDirectory : null;
        }
    }
}
