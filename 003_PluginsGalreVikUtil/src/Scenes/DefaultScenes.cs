/*
 * Describes each default scene in several forms: an enum, numeric indices, scene names and display
 * names. Only three scenes have indices, 1 to 3, and Count equals that number of index constants.
 * DefaultSceneName holds lower-case strings for those three scenes, and UIDefaultSceneName holds
 * capitalised ones.
 */
namespace Plugins.GalreVik.Util.Scenes
{
    public enum DefaultScene
    {
        Login, 
        MainInterface, 
        Jesuitensaal, 
        Waggon31,
        Patio
    }
    
    public static class DefaultSceneIndex
    {
        public const int Count = 3;
        
        public const int Jesuitensaal = 1;
        public const int Waggon = 2;
        public const int Patio = 3;
    }

    public static class DefaultSceneName
    {
        public const string Login = "Login";
        public const string MainInterface = "MainInterface";
        
        public const string Jesuitensaal = "jesuitensaal";
        public const string Waggon = "waggon";
        public const string Patio = "patio";
    }

    public static class UIDefaultSceneName
    {
        public const string Login = "Login";
        public const string MainInterface = "MainInterface";
        
        public const string Jesuitensaal = "Jesuitensaal";
        public const string Waggon = "Waggon";
        public const string Patio = "Patio";
    }
}
