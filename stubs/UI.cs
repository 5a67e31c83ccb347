// Stand-in for the engine's UI parts (UnityEngine.UI) and the text mesh package (TMPro): the members
// that the game's scripts call; a change that a player would see is printed by the renderer's stand-in.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        Sprite picture;

        public Sprite sprite
        {
            get => picture;
            set
            {
                picture = value;
                Engine.Print(gameObject, "picture " + value?.name);
            }
        }
    }

    public class Button : Component
    {
        bool usable = true;

        public bool interactable
        {
            get => usable;
            set
            {
                if (usable != value) Engine.Print(gameObject, value ? "enabled" : "disabled");
                usable = value;
            }
        }
    }

    public class InputField : Component
    {
        public string text = "";
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        string shown = "";

        public string text
        {
            get => shown;
            set
            {
                if (shown != value) Engine.Print(gameObject, value);
                shown = value;
            }
        }

        public void SetText(string value) => text = value;

        public void SetText(string value, float arg) => text = value;
    }
}
