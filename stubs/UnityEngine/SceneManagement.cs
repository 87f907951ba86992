// Stand-in for the Unity engine: scenes, loaded by the builders registered with Engine.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        /// <summary>Takes effect at the end of the frame; an unknown scene throws.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.HasScene(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            Engine.sceneToLoad = sceneName;
        }
    }
}
