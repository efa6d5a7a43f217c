using System;

namespace Plugins.GalreVik.Util.FileBrowserSystem
{
    /// <summary>
    /// Lets the user choose a file. onSelected is called with the chosen path, and not at all when
    /// the user cancels.
    /// </summary>
    public interface IFileBrowserSystem
    {
        void OpenFile(string title, string folder, ExtensionFilter filter, Action<string> onSelected);

        void SaveFile(string title, string folder, string defaultName, ExtensionFilter filter, Action<string> onSelected);
    }
}
