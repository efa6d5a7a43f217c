using System;
using System.IO;
using System.Linq;
using FileDialogs;

namespace Plugins.GalreVik.Util.FileBrowserSystem
{
    /// <summary>
    /// IFileBrowserSystem through the platform's file dialog.
    /// </summary>
    public class FileBrowserSystem : IFileBrowserSystem
    {
        public void OpenFile(string title, string folder, ExtensionFilter filter, Action<string> onSelected)
        {
            var path = FileDialog.Open(title, folder, filter.Name, filter.Extensions);
            if (!string.IsNullOrEmpty(path))
            {
                onSelected(path);
            }
        }

        /// <summary>
        /// A chosen name without one of the filter's extensions gets the first of them, e.g.
        /// "room" becomes "room.json".
        /// </summary>
        public void SaveFile(string title, string folder, string defaultName, ExtensionFilter filter, Action<string> onSelected)
        {
            var path = FileDialog.Save(title, folder, defaultName, filter.Name, filter.Extensions);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var extensions = filter.Extensions ?? new string[0];
            var extension = Path.GetExtension(path).TrimStart('.');
            if (extensions.Length > 0
                && !extensions.Any(e => string.Equals(e.TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase)))
            {
                path += "." + extensions[0].TrimStart('.');
            }

            onSelected(path);
        }
    }
}
