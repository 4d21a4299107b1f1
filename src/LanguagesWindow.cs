/*
 * Builds one button per available language by cloning a hidden template. On a pick it sets the
 * current language, moves the mask to that button and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class LanguagesWindow : MaskedWindow
{
    [Space]
    public Transform maskPosition = null;
    public GameObject sourceButton = null;

    private List<LanguagesWindowButton> buttons;

    protected override void Start()
    {
		base.Start();
        minScale = 3.0f;
        mask.transform.position = maskPosition.position;

        // Hidden so that only the clones appear in the list.
        sourceButton.SetActive(false);
        buttons = new List<LanguagesWindowButton>();
        for (int i = 0; i < Localizing.availableLanguages.Count; i++)
        {
            GameObject b = Instantiate(sourceButton);
            b.name = "Button" + i;
            // Passing false keeps the template's local layout values under the shared parent; with
            // three languages the clones are named Button0 to Button2.
            b.transform.SetParent(sourceButton.transform.parent, false);
            b.SetActive(true);

            LanguagesWindowButton button = b.GetComponent<LanguagesWindowButton>();
            button.language = Localizing.availableLanguages[i];
            button.OnSelect += OnButtonSelect;
            buttons.Add(button);
        }
    }

    private void OnButtonSelect(LanguagesWindowButton button)
    {
        Localizing.currentLanguage = button.language;
        mask.transform.position = button.transform.position;
        Close();
    }
}
