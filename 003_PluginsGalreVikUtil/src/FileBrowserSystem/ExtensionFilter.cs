namespace Plugins.GalreVik.Util.FileBrowserSystem
{
    /// <summary>
    /// Named group of file extensions (without dot) a file browser offers, e.g. "Textur": jpg, png.
    /// </summary>
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string name, string[] extensions)
        {
            Name = name;
            Extensions = extensions;
        }
    }
}
