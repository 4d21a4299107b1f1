/*
 * Loads the level catalogue from the Levels/levels JSON resource into a static array of episodes
 * and answers lookups over it. Init must run before any other member, because each one reads
 * episodes. A level can be found by string id, by its position within its episode, or by a general
 * index that counts levels in episode order across the whole catalogue. Every lookup is a linear
 * scan that returns the first match.
 */
using UnityEngine;

public class Info {

   public static int levelsCount {get; private set;}  

   public static EpisodeInfo[] episodes;
   /// <summary>
   /// Rebuilds episodes from the eps array and adds up each episode's level count into levelsCount,
   /// so a second call replaces the earlier data instead of adding to it.
   /// </summary>
   public static void Init() {
      TextAsset infoData = Resources.Load<TextAsset>("Levels/levels");
      var N = SimpleJSON.JSON.Parse(infoData.ToString());
      episodes = new EpisodeInfo[N["eps"].Count];
      levelsCount = 0;
      for (int i = 0; i < N["eps"].Count; i++) {
         var episodeInfo = new EpisodeInfo(N["eps"][i]);
         episodes[i] = episodeInfo;
         levelsCount += episodeInfo.levels.Length;
      }
   }


   public static EpisodeInfo GetEpisode(string id) {
      foreach (var episode in episodes) {
         if (episode.id == id) {
            return episode;
         }
      }
      return null;
   }

   public static int GetEpisodeIndex(string id) {
      for (int i = 0; i < episodes.Length; i++) {
         if (episodes[i].id == id) {
            return i;
         }
      }
      return -1;
   }

   public static EpisodeInfo GetEpisodeByLevel(string id) {
      foreach (var episode in episodes) {
         foreach (var level in episode.levels) {
            if (level.id == id) {
               return episode;
            }
         }
      }
      return null;
   }

   public static LevelIdInfo GetLevel(string id) {
      foreach (var episode in episodes) {
         foreach (var level in episode.levels) {
            if (level.id == id) {
               return level;
            }
         }
      }
      return null;
   }

   /// <summary>
   /// Returns the level after the given one. At the end of an episode it moves to the first level
   /// of the next episode, and after the last episode it wraps to the first level of the first
   /// episode. With episodes of 3 and 2 levels, episode 0 slot 2 gives episode 1 slot 0, and
   /// episode 1 slot 1 gives episode 0 slot 0. Unknown ids give null.
   /// </summary>
   public static LevelIdInfo GetNextLevel(string id) {
      for (int i = 0; i < episodes.Length; i++) {
         for (int j = 0; j < episodes[i].levels.Length; j++) {
            if (episodes[i].levels[j].id == id) {
               int ei = i;
               int li = j + 1;
               if (li == episodes[ei].levels.Length) {
                  li = 0;
                  ei++;
                  if (ei == episodes.Length) {
                     ei = 0;
                  }
               }
               return episodes[ei].levels[li];
            }
         }
      }
      return null;
   }

   /// <summary>
   /// Joins the episode path and the level path with a slash; the id must belong to a loaded level,
   /// because neither lookup result is checked for null.
   /// </summary>
   public static string GetLevelPath(string id) {
      var episode = GetEpisodeByLevel(id);
      var level = GetLevel(id);
      return episode.path + "/" + level.path;
   }

   public static int GetLevelIndexInEpisode(string id) {
      var episode = GetEpisodeByLevel(id);
      for (int i = 0; i < episode.levels.Length; i++) {
         var level = episode.levels[i];
         if (level.id == id) {
            return i;
         }
      }
      return -1;
   }

   /// <summary>
   /// Counts every level passed before the match. With episodes of 3 and 2 levels, the second level
   /// of episode 1 has general index 3 + 1 = 4. GetLevelByGeneralIndex walks the same order to map
   /// an index back to a level.
   /// </summary>
   public static int GetGeneralLevelIndex(string id) {
      int index = 0;
      for (int i = 0; i < episodes.Length; i++) {
         for (int j = 0; j < episodes[i].levels.Length; j++) {
            var level = episodes[i].levels[j];
            if (level.id == id) {
               return index;
            }
            index++;
         }
      }
      return -1;
   }

   /// <summary>
   /// A negative index, or one at or past the total level count, gives null.
   /// </summary>
   public static LevelIdInfo GetLevelByGeneralIndex(int index) {
      int tempIndex = 0;
      for (int i = 0; i < episodes.Length; i++) {
         for (int j = 0; j < episodes[i].levels.Length; j++) {
            if (index == tempIndex) {
               return episodes[i].levels[j];
            }
            tempIndex++;
         }
      }
      return null;
   }

}




public class LevelIdInfo {

   public string id;
   public string path;
   public LocalizedString title;

   public LevelIdInfo(SimpleJSON.JSONNode jsonNode) {
      id = jsonNode["id"];
      path = jsonNode["p"];
      if (jsonNode["t"] != null) {
         title = new LocalizedString(jsonNode["t"]);
      }
      else {
         title = new LocalizedString();
      }
   }

}
