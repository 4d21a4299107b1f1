/*
 * Picks the CanvasScaler width/height match from the screen aspect, and rechecks it every fixed
 * step so that resolution or orientation changes are followed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class CanvasAdjuster : MonoBehaviour
{
    private CanvasScaler scaler;

    private void Start()
    {
        scaler = GetComponent<CanvasScaler>();
        Adjust();
    }

    private void FixedUpdate()
    {
        Adjust();
    }

    private void Adjust()
	{
		float aspect = (float)Screen.width / Screen.height;

		// 9:16 = 0.5625
		float defResVal = 0.5625f;
		// 0 matches width, 1 matches height. Example: 1080x2340 gives aspect 0.46, so width;
		// 1080x1920 gives 0.5625 with height 1920, so height; 1536x2048 gives 0.75, so half and
		// half.
		if(aspect < defResVal)
		{
			scaler.matchWidthOrHeight = 0;
		}
		else if(aspect > 0.7f)
		{
			// Ipad 2048 x 1536
            scaler.matchWidthOrHeight = 0.5f;
        }
		else
		{
            int height = Screen.height;
            if (height < 1920)
            {
                scaler.matchWidthOrHeight = 0;
            }
            else if(height == 1920)
			{
				// Standart Resolution
                scaler.matchWidthOrHeight = 1;
            }
            else
            {
				// big resolution
                scaler.matchWidthOrHeight = 1;
            }
        }
	}
}
