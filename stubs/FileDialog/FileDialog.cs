// Stand-in for the native file dialog (open/save panels) that FileBrowserSystem opens: it prints the
// dialog on the console and takes the chosen path from the host's typed input (a folder keeps the proposed
// name when saving); an empty line cancels.
using System;

namespace FileDialogs
{
    public static class FileDialog
    {
        // Where the answer comes from: the host's typed input (tests replace it).
        public static Func<string> ReadAnswer = () => Console.In.ReadLine();

        public static string Open(string title, string folder, string filterName, string[] extensions)
        {
            Console.Out.WriteLine("[Open file] " + title + " | folder: " + folder + " | filter: " + Filter(filterName, extensions));
            return Answer();
        }

        public static string Save(string title, string folder, string defaultName, string filterName, string[] extensions)
        {
            Console.Out.WriteLine("[Save file] " + title + " | folder: " + folder + " | name: " + defaultName + " | filter: " + Filter(filterName, extensions));
            string path = Answer();
            // A folder as the answer keeps the proposed name, as the dialog's name field would.
            return path != null && System.IO.Directory.Exists(path) ? System.IO.Path.Combine(path, defaultName) : path;
        }

        private static string Filter(string name, string[] extensions)
        {
            return name + " (" + string.Join(", ", Array.ConvertAll(extensions ?? new string[0], e => "*." + e.TrimStart('*', '.'))) + ")";
        }

        // null (end of input) or an empty line cancels.
        private static string Answer()
        {
            string line = ReadAnswer()?.Trim();
            return string.IsNullOrEmpty(line) ? null : line;
        }
    }
}
