/*
 * Names the color channels, RGB with alpha plus hue, saturation, value.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ColorValues
{
    R,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value
}
