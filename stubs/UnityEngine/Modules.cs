// Stands in for the Unity engine, which can't be had here: scene loading and the UI.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene switches at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.next = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.loading = new AsyncOperation { scene = sceneName };
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick;

        // A struct, so that a copied button gets listeners of its own.
        public struct ButtonClickedEvent
        {
            System.Action calls;

            public void AddListener(System.Action call) => calls += call;

            public void Invoke() => calls?.Invoke();
        }
    }
}
