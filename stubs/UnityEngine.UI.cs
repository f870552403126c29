// Stand-in for Unity's UI components that the scripts use: they hold their state and draw nothing.
namespace UnityEngine.UI;

public class Graphic : Component
{
    public Color color = new Color(1f, 1f, 1f);
}

public class Image : Graphic
{
}

public class Text : Graphic
{
}

public class Button : Component
{
    public bool interactable = true;
}
