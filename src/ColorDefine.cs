using UnityEngine;

/// <summary>
/// The interface's colours, the same as the colour codes of LabelTool.
/// </summary>
public class ColorDefine
{
    public static readonly Color White = new Color(1f, 1f, 1f, 1f);
    public static readonly Color Black = new Color(0f, 0f, 0f, 1f);
    // [777777]
    public static readonly Color Grey = new Color(0x77 / 255f, 0x77 / 255f, 0x77 / 255f, 1f);
    // [35D700]
    public static readonly Color Green = new Color(0x35 / 255f, 0xD7 / 255f, 0f, 1f);
    // [ff0000]
    public static readonly Color Red = new Color(1f, 0f, 0f, 1f);
    // [ffd400]
    public static readonly Color Yellow = new Color(1f, 0xD4 / 255f, 0f, 1f);
    // [FFD700]
    public static readonly Color Golden = new Color(1f, 0xD7 / 255f, 0f, 1f);
    // [F4A460]
    public static readonly Color SandyBeige = new Color(0xF4 / 255f, 0xA4 / 255f, 0x60 / 255f, 1f);
    // [D2691E]
    public static readonly Color Chocolate = new Color(0xD2 / 255f, 0x69 / 255f, 0x1E / 255f, 1f);
}
