/*
 * Tints this object's Image with the shared scene background colour once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenesBackgroundImage : MonoBehaviour
{
	private void Start()
	{
		Image image = GetComponent<Image>();
		image.color = ScenesManager.backgroundColor;
	}
}
