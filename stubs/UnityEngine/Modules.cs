// Stand-in for the Unity engine's UI and SceneManagement modules, not Unity itself: only the
// members that src/ and host/ call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public sealed class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public sealed class Text : Component
    {
        public string text = "";
    }

    // Which handler a button calls is the start's binding, as the inspector's is in Unity.
    public sealed class Button : Component
    {
    }

    public sealed class GridLayoutGroup : Component
    {
        public Vector2 cellSize;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects() => SceneManager.objects.Where(o => o.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        // Stand-in only: the scenes in build order, each with the code that builds it; the start sets it.
        public static (string name, Action build)[] scenesInBuild = { };
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(Array.FindIndex(scenesInBuild, s => s.name == sceneName));

        public static void LoadScene(int sceneBuildIndex)
        {
            objects.Clear();
            active = new Scene { name = scenesInBuild[sceneBuildIndex].name, buildIndex = sceneBuildIndex };
            scenesInBuild[sceneBuildIndex].build();
        }
    }
}
