/*
 * Lifts the bottom edge of this RectTransform by the banner height while a banner is shown, and
 * drops it back to zero when the banner hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class RectTransformAdjuster : MonoBehaviour
{
	private RectTransform rectTransform;
	/// <summary>
	/// Read once in Start, so a later change to the banner height is not picked up.
	/// </summary>
	private int padding;

	private void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		padding = AdsManager.bannerHeight;
		AdsManager.OnBannerShow += OnBannerShow;
		AdsManager.OnBannerHide += OnBannerHide;
		Adjust();
	}

	private void OnDestroy()
	{
		AdsManager.OnBannerShow -= OnBannerShow;
		AdsManager.OnBannerHide -= OnBannerHide;
	}

	private void OnBannerShow()
	{
		Adjust();
	}

	private void OnBannerHide()
	{
		Adjust();
	}

	private void Adjust()
	{
		rectTransform.offsetMin = new Vector2(0, AdsManager.isBannerShown ? padding : 0);
	}
}
