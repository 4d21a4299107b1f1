/*
 * Shows a language's icon sprite and localized name, and reports clicks through OnSelect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LanguagesWindowButton : MonoBehaviour
{
    public Action<LanguagesWindowButton> OnSelect = null;
    public Image icon = null;
    public Text label = null;

    [HideInInspector]
    public string language = string.Empty;

    private void Start()
    {
        // Without a language code there is nothing to load, so the button keeps its inspector
        // contents.
        if (string.IsNullOrEmpty(language))
        {
            return;
        }

        string name = "language_" + language;
        // The icon path is Windows/LanguagesWindow/language_ followed by the language code.
        Sprite sprite = Resources.Load<Sprite>("Windows/LanguagesWindow/" + name);
        icon.sprite = sprite;
        label.text = Strings.Get("LanguageName").values[language];
    }

    public void OnButtonClick()
    {
        OnSelect?.Invoke(this);
    }
}
