// Stand-in for Unity's engine (no drawing): Time, Screen, Application, Debug, Animator, Canvas/RenderMode and
// the script attributes (SerializeField, RequireComponent, DisallowMultipleComponent, Header, ...).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        static string s_PersistentDataPath;
        // Stand-in only: the start sets the version; persistentDataPath defaults to $XDG_DATA_HOME (or
        // ~/.local/share) + "/Box" and is created on first use, like Unity's.
        public static string version { get; set; } = "0.1";
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    var xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                    if (string.IsNullOrEmpty(xdg))
                        xdg = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                    s_PersistentDataPath = Path.Combine(xdg, "Box");
                    try { Directory.CreateDirectory(s_PersistentDataPath); } catch (Exception) { }
                }
                return s_PersistentDataPath;
            }
            set => s_PersistentDataPath = value;
        }
        public static void Quit() => EngineLoop.QuitRequested = true;
        // The host is a player, never the editor; the platform is the system it runs on.
        public static bool isEditor => false;
        public static RuntimePlatform platform => OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13, WebGLPlayer = 17 }

    // Every line goes to Console.Out and to EngineLoop.Log.
    public static class Debug
    {
        static void Write(string line)
        {
            EngineLoop.Log.Add(line);
            Console.Out.WriteLine(line);
        }
        static string Text(object message) => message?.ToString() ?? "Null";
        public static void Log(object message) => Write(Text(message));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogException(Exception exception) => Write("Exception: " + exception);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Only records the value: no state machine runs, and a name the controller does not define
        /// is accepted silently, where Unity warns that the parameter does not exist.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }
}
