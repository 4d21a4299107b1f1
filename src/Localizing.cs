/*
 * Tracks the active language and announces changes through the static OnLanguageChange event. Init
 * fills availableLanguages through Strings.Init. It then restores the stored choice from
 * PlayerPrefs or, if there is none, reads the Android default locale. When neither gives an
 * available language, en is kept. Only the currentLanguage setter saves to PlayerPrefs and raises
 * the event; Init does neither.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localizing {

   public static Action OnLanguageChange;

   const string LOCALIZING_VAR_NAME = "Language";

   public static string defaultLanguage {
      get {
         return "en";
      }
   }

   static string mCurrentLanguage = defaultLanguage;
   public static string currentLanguage { 
      get {
         return mCurrentLanguage;
      }
      // Ignores a value that equals the current language or is not in availableLanguages.
      set {
         if (!mCurrentLanguage.Equals(value)) {
            if (availableLanguages.Contains(value)) {
               mCurrentLanguage = value;
               PlayerPrefs.SetString(LOCALIZING_VAR_NAME, mCurrentLanguage);
               if (OnLanguageChange != null) {
                  OnLanguageChange();
               }
            }
         }
      }
   }


   public static List<string> availableLanguages;
   /// <summary>
   /// Cycles through availableLanguages: with en, ru, fr and fr current, index 2 becomes 3, equals
   /// the count and wraps to 0, giving en. If the current language is missing from the list,
   /// IndexOf gives -1, so the first entry is returned.
   /// </summary>
   public static string nextLanguage {
      get {
         int index = availableLanguages.IndexOf(mCurrentLanguage);
         index++;
         if (index == availableLanguages.Count) {
            index = 0;
         }
         return availableLanguages[index];
      }
   }

   public static void Init() {
      availableLanguages = new List<string>();
      Strings.Init();

      string language = string.Empty;
      if (PlayerPrefs.HasKey(LOCALIZING_VAR_NAME)) {
         language = PlayerPrefs.GetString(LOCALIZING_VAR_NAME);
      }
      if (string.IsNullOrEmpty(language)) {
         language = GetAndroidLanguage();
      }
      if (availableLanguages.Contains(language)) {
         mCurrentLanguage = language;
      }

   }

   static string GetSystemLanguage() {
      string lang = string.Empty;
      switch (Application.systemLanguage) {
         case SystemLanguage.English : lang = "en"; break;
         case SystemLanguage.Russian : lang = "ru"; break;
         case SystemLanguage.French: lang = "fr"; break;
         case SystemLanguage.German: lang = "de"; break;
         case SystemLanguage.Spanish: lang = "es"; break;
         case SystemLanguage.Portuguese: lang = "pt"; break;
         case SystemLanguage.Chinese: 
         case SystemLanguage.ChineseSimplified: 
         case SystemLanguage.ChineseTraditional: lang = "zh"; break;
         case SystemLanguage.Japanese: lang = "ja"; break;
         case SystemLanguage.Korean: lang = "ko"; break;
      }
      return lang;
   }

   /// <summary>
   /// Reads the language code of the Android default Locale through the Java bridge. Any exception
   /// is logged and an empty string is returned, which Init then treats as unavailable.
   /// </summary>
   static string GetAndroidLanguage() {
      string lang = string.Empty;
      try {
         AndroidJavaClass localeAJC = new AndroidJavaClass("java.util.Locale");
         AndroidJavaObject localeAJO = localeAJC.CallStatic<AndroidJavaObject>("getDefault");
         lang = localeAJO.Call<string>("getLanguage");
      } catch (System.Exception e) {
         Debug.Log(e.ToString());
      }
      return lang;
   }
}
