/*
 * Holds one area read from JSON: its id, colour id, fill flag, layer and linked ids, with defaults
 * where optional keys are absent.
 */
using SimpleJSON;
using UnityEngine;

public class AreaInfo
{
    public string id;
    public string colorId;
    public bool hasFill;
    public int layer;
    public string[] linkedIds;

    public ColorInfo color;

    public Vector3[] fillCoords;
    public Vector3[] outlineCoords;

    public AreaInfo(JSONNode jsonNode)
    {
        id = jsonNode["id"];
        colorId = jsonNode["c"];

        // Fill defaults to true; when "f" is present, only the value 1 keeps it, so "f": 0 gives
        // false.
        hasFill = true;

        if (jsonNode["f"] != null)
            hasFill = jsonNode["f"].AsInt == 1;

        layer = 0;

        if (jsonNode["l"] != null)
            layer = jsonNode["l"].AsInt;

        // Starts as an empty array, not null, so callers can loop without a check.
        linkedIds = new string[]
        {
        };

        if (jsonNode["lid"] != null) {
            linkedIds = new string[jsonNode["lid"].Count];

            for (var i = 0; i < jsonNode["lid"].Count; i++) {
                linkedIds[i] = jsonNode["lid"][i];
            }
        }
    }
}
