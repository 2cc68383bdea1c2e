// Stand-in for the Unity engine: the player's settings, logger, screen, input and resources, with
// only the members that the scripts call and the setters that the example needs.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// True until the example says it is a built player.
        /// </summary>
        public static bool isEditor = true;
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static Logger unityLogger = new Logger();
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static Resolution currentResolution { get; set; }
    }

    /// <summary>
    /// The example says what the mouse does in each frame.
    /// </summary>
    public static class Input
    {
        private static bool LeftButton;
        private static float MouseX;
        private static float MouseY;

        public static void SetMouse(bool leftButton, float mouseX, float mouseY)
        {
            LeftButton = leftButton;
            MouseX = mouseX;
            MouseY = mouseY;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && LeftButton;
        }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? MouseX : axisName == "Mouse Y" ? MouseY : 0f;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// One object of the type for each file in Resources/path beside the program, named by the
        /// file's name without its extension.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder).OrderBy(file => file).Select(file =>
            {
                var asset = (Object)Activator.CreateInstance(systemTypeInstance);
                asset.name = Path.GetFileNameWithoutExtension(file);
                return asset;
            }).ToArray();
        }
    }
}
