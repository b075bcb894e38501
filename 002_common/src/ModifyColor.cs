/*
 * Holds two editable palettes of four Color32 values each, _colors and _colors_Team, as serialized
 * fields. The class has no methods, so Inspector values simply replace these defaults.
 */
using UnityEngine;

public class ModifyColor : MonoBehaviour
{
    public Color32[] _colors = new Color32[]
    {
        new Color32(0xFF, 0x61, 0x4E, 0xFF),
        new Color32(0x3B, 0x87, 0xE9, 0xFF),
        new Color32(0x8F, 0xDB, 0x57, 0xFF),
        new Color32(0xFF, 0xC7, 0x4D, 0xFF),
    };

    public Color32[] _colors_Team = new Color32[]
    {
        new Color32(0xFF, 0x61, 0x4E, 0xFF),
        new Color32(0xFF, 0x8B, 0xAB, 0xFF),
        new Color32(0x3B, 0x87, 0xE9, 0xFF),
        new Color32(0x72, 0xD3, 0xFE, 0xFF)
    };
}
