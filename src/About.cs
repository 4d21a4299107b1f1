/*
 * Builds the credits list from the "about" text resource: every entry in its "strings" array
 * clones either the role or the name template and places it beside them. Each clone's AboutItem
 * then shows the entry's value and refreshes its label whenever the language changes.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class About : MonoBehaviour
{
    public GameObject sourceRoleItem;
    public GameObject sourceNameItem;

    void Start()
    {
        TextAsset aboutFile = Resources.Load<TextAsset>("about");
        var rootNode = JSON.Parse(aboutFile.ToString());

        // The templates stay hidden as prototypes; only the clones are made active.
        sourceRoleItem.SetActive(false);
        sourceNameItem.SetActive(false);

        for (var i = 0; i < rootNode["strings"].Count; i++) {
            var itemData = rootNode["strings"][i];

            var itemType = (string)itemData["type"];
            var source = sourceNameItem;

            // Any other type, including a missing one, falls back to the name template.
            if (itemType == "role")
                source = sourceRoleItem;

            var itemRoot = GameObject.Instantiate(source);

            itemRoot.name = "Item" + i;

            itemRoot.transform.SetParent(sourceRoleItem.transform.parent, false);
            itemRoot.SetActive(true);

            var item = itemRoot.GetComponent<AboutItem>();
            item.localizedString = new LocalizedString(rootNode["strings"][i]["value"]);
        }
    }
}

public class AboutItem : MonoBehaviour
{
    public Text label;

    [HideInInspector]
    public LocalizedString localizedString;

    void Start()
    {
        // It subscribes and then calls the handler once so the label is filled at once; OnDestroy
        // removes the handler again.
        Localizing.OnLanguageChange += OnLanguageChange;
        OnLanguageChange();
    }

    protected virtual void OnDestroy()
    {
        Localizing.OnLanguageChange -= OnLanguageChange;
    }

    protected virtual void OnLanguageChange()
    {
        label.text = localizedString;
    }
}
