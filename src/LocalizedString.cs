/*
 * Stores one text in several languages keyed by language code. When converted to a string it gives
 * the current language's text, falls back to the default language, and otherwise gives an empty
 * string.
 */
using System.Collections.Generic;
using UnityEngine;


public class LocalizedString  {

   public string key = string.Empty;
   public Dictionary<string, string> values = new Dictionary<string, string>();


   public LocalizedString() {

   }

   public LocalizedString(SimpleJSON.JSONNode jsonNode) {
      foreach (var k in jsonNode.Keys) {
         // Every entry other than key is a language code. Non-breaking spaces become plain spaces,
         // and Hindi text passes through HindiCorrector.Correct before it is stored.
         if (k == "key") {
            key = jsonNode[k];
         } else {
            string val = jsonNode[k];
            val = val.Replace('\u00A0', ' ');
            if (k == "hi") {
               val = HindiCorrector.Correct(val);
            }
            values.Add(k, val);
         }
      }
   }

   public static implicit operator string(LocalizedString str) {
      return str == null ? string.Empty : str.ToString();
   }

   public override string ToString() {
      string result = string.Empty;
      if (values.ContainsKey(Localizing.currentLanguage)) {
         result = values[Localizing.currentLanguage];
      }
      else if (values.ContainsKey(Localizing.defaultLanguage)) {
         result = values[Localizing.defaultLanguage];
      }
      else {
         result = string.Empty;
      }
      return result;
   }

   public string GetValue(string key) {
      string result = string.Empty;
      if (values.ContainsKey(key)) {
         result = values[key];
      }
      return result;
   }

   public void SetValue(string key, string value) {
      values[key] = value;
   }

   public string GetJSON() {
      string json = "{";
      if (!string.IsNullOrEmpty(key)) {
         json += "\"key\":\"" + key + "\",";
      }
      var keys = new List<string>(values.Keys);
      for (int i = 0; i < keys.Count; i++)
      {
         // Backslashes are escaped first, so the backslashes added for quotes, newlines and
         // carriage returns are not doubled: a value a"b is written as a\"b. Language codes and
         // the key field are written without escaping.
         json += "\"" + keys[i] + "\":\"" + values[keys[i]].Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
         if (i < keys.Count - 1) {
            json += ",";
         }
      }
      json += "}";
      return json;
   }


}
