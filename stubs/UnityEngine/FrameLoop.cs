// Stand-in for the Unity engine: the player loop that calls the scene's MonoBehaviours. It is not
// Unity's API; the example and the tests drive it.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        /// <summary>
        /// Empties the scene, so that a new one can be built.
        /// </summary>
        public static void Clear()
        {
            GameObject.Scene.Clear();
        }

        /// <summary>
        /// Runs one frame: each MonoBehaviour's Start once before its first frame, then every
        /// FixedUpdate, every Update and every LateUpdate. As in Unity, an exception in one of them
        /// is logged and the frame goes on.
        /// </summary>
        public static void RunFrame()
        {
            var behaviours = GameObject.Scene.SelectMany(gameObject => gameObject.Components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(behaviour => !behaviour.HasStarted))
            {
                behaviour.HasStarted = true;
                Call(behaviour, "Start");
            }
            foreach (var method in new[] { "FixedUpdate", "Update", "LateUpdate" })
            {
                behaviours.ForEach(behaviour => Call(behaviour, method));
            }
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Console.Error.WriteLine(exception.InnerException);
            }
        }
    }
}
