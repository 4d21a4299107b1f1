/*
 * Reads an episode's id, path and localized title. Each entry of its "lvs" array becomes a
 * LevelIdInfo, kept in the same order as in the JSON.
 */
using UnityEngine;
using SimpleJSON;

public class EpisodeInfo
{
    public string id;
    public string path;
    public LocalizedString title;
    public LevelIdInfo[] levels;

    public EpisodeInfo(JSONNode jsonNode)
    {
        id = jsonNode["id"];
        path = jsonNode["p"];
        title = new LocalizedString(jsonNode["t"]);

        levels = new LevelIdInfo[jsonNode["lvs"].Count];

        for (var i = 0; i < jsonNode["lvs"].Count; i++) {
            levels[i] = new LevelIdInfo(jsonNode["lvs"][i]);
        }
    }
}
