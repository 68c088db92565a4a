// Stand-in for the HSV picker's ColorPicker: a colour with a change event and three child
// sliders, R, G and B, that a player moves to choose it. Not the picker's own code.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour
{
    Color color;
    Slider[] channels;

    public UnityEvent<Color> onValueChanged = new UnityEvent<Color>();

    public Color CurrentColor
    {
        get => color;
        set
        {
            if (color.Equals(value)) return;
            color = value;
            Show();
            onValueChanged.Invoke(color);
        }
    }

    void Show()
    {
        if (channels == null) return;
        channels[0].value = color.r;
        channels[1].value = color.g;
        channels[2].value = color.b;
    }

    void Awake()
    {
        channels = GetComponentsInChildren<Slider>(true);
        Show();
        channels[0].onValueChanged.AddListener(v => CurrentColor = new Color(v, color.g, color.b, color.a));
        channels[1].onValueChanged.AddListener(v => CurrentColor = new Color(color.r, v, color.b, color.a));
        channels[2].onValueChanged.AddListener(v => CurrentColor = new Color(color.r, color.g, v, color.a));
    }
}
