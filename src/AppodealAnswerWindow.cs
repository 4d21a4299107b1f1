/*
 * Message dialog that places the mask at the message text on start and moves it to the OK button
 * once the show animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppodealAnswerWindow : MaskedWindow
{
	[Space]
	public Text message = null;
    [Space]
    public GameObject okButton = null;

    protected override void Start()
	{
		base.Start();
        mask.transform.position = message.transform.position;
    }

    protected override void ShowWindowComplete()
    {
        base.ShowWindowComplete();
        mask.transform.position = okButton.transform.position;
    }
}
