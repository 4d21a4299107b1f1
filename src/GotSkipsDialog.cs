/*
 * Tells the player how many skips were received, filling the localized message with the count and
 * a matching word form. The mask starts at the message and moves to the OK button after showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GotSkipsDialog : MaskedWindow
{
	[Space]
	public Text messageLabel = null;
    public GameObject okButton = null;

	[HideInInspector]
	public int skipsCount;

	protected override void Start()
	{
		base.Start();
        mask.transform.position = messageLabel.transform.position;

		string skipEnding = MyUtils.GetNumericEnding(skipsCount, Strings.Get("Skip_One"),
						Strings.Get("Skip_Two"),
						Strings.Get("Skip_Five"));
		messageLabel.text = string.Format(Strings.Get("GotSkipsDialog_Message"), skipsCount, skipEnding);
    }

    protected override void ShowWindowComplete()
    {
        base.ShowWindowComplete();
        mask.transform.position = okButton.transform.position;
    }
}
