/*
 * Fills the attached Text with the string looked up by key, once in Start and again on each
 * language change, and unsubscribes from the static event when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
   public string key;

   Text textField;

   void Start()
   {
      textField = GetComponent<Text>();
      OnLanguageChange();
      Localizing.OnLanguageChange += OnLanguageChange;
   }

   void OnDestroy() {
      Localizing.OnLanguageChange -= OnLanguageChange;
      textField = null;
   }

   void OnLanguageChange() {
      if (!string.IsNullOrEmpty(key)) {
         textField.text = Strings.Get(key);
      }
   }
}
