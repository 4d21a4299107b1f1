/*
 * Loads keyed localized strings from two JSON resources into one dictionary. It also adds the
 * first resource's languages list to Localizing.availableLanguages, so that list must already
 * exist when Init runs. Entries without a key are skipped, and Dictionary.Add throws if a key
 * repeats across the two resources. Get returns an empty LocalizedString for an unknown key.
 */
using System.Collections.Generic;
using UnityEngine;


public class Strings {
   static Dictionary<string, LocalizedString> strings;

   public static void Init() {
      TextAsset stringsData = Resources.Load<TextAsset>("strings");
      var N = SimpleJSON.JSON.Parse(stringsData.ToString());
      for (int i = 0; i < N["languages"].Count; i++) {
         Localizing.availableLanguages.Add(N["languages"][i]);
      }
      strings = new Dictionary<string, LocalizedString>();
      for (int i = 0; i < N["strings"].Count; i++) {
         var str = new LocalizedString(N["strings"][i]);
         if (!string.IsNullOrEmpty(str.key)) {
            strings.Add(str.key, str);
         }
      }

      stringsData = Resources.Load<TextAsset>("strings-appodeal");
      N = SimpleJSON.JSON.Parse(stringsData.ToString());
      for (int i = 0; i < N["strings"].Count; i++) {
         var str = new LocalizedString(N["strings"][i]);
         if (!string.IsNullOrEmpty(str.key)) {
            strings.Add(str.key, str);
         }
      }
   }

   public static LocalizedString Get(string key) {
      if (strings.ContainsKey(key)) {
         return strings[key];
      }
      return new LocalizedString();
   }
}
