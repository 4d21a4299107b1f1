/*
 * Click handler that asks WindowsManager to open the window named SettingsWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour
{
	public void OnButtonClick()
	{
		WindowsManager.ShowWindow("SettingsWindow", false);
	}
}
