/*
 * Reads a colour entry's id and turns its "h" hex string into a Color.
 */
using SimpleJSON;
using UnityEngine;

public class ColorInfo
{
    public string id;
    public Color value;

    public ColorInfo(JSONNode jsonNode)
    {
        id = jsonNode["id"];
        var colorHex = (string)jsonNode["h"];

        value = colorHex.HexToColor();
    }
}
