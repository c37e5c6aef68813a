// Stand-in for the Unity engine's UI components: they hold what the screen would show.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Image : Component
    {
    }

    public class Toggle : Component
    {
        public bool isOn;
    }
}
