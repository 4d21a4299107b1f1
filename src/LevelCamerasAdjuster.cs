/*
 * Tints the bound sprites with the scene's fill colour. In Start and every physics step it then
 * sets the orthographic size of every child camera from the screen's height-to-width ratio,
 * placing the top and bottom bounds just past the view.
 */
using UnityEngine;

public class LevelCamerasAdjuster : MonoBehaviour
{

	public SpriteRenderer leftBound;
	public SpriteRenderer rightBound;
	public SpriteRenderer topBound;
	public SpriteRenderer bottomBound;

	Camera[] cameras;

	void Start()
	{
		Color fillColor = ScenesManager.instance.fill.color;
		if (this.leftBound != null)
		{
			this.leftBound.color = fillColor;
		}
		if (this.rightBound != null)
		{
			this.rightBound.color = fillColor;
		}
		if (this.topBound != null)
		{
			this.topBound.color = fillColor;
		}
		if (this.bottomBound != null)
		{
			this.bottomBound.color = fillColor;
		}
		this.cameras = this.GetComponentsInChildren<Camera>();
		this.Adjust();
	}

	void FixedUpdate()
	{
		this.Adjust();
	}

	void Adjust()
	{
		float aspectRatio = 16f / 9f;
		float currentAspectRatio = (float) Screen.height / Screen.width;
		// This works out to 5.4·height/width. A 1080×1920 portrait screen gives 9.6, while 3:4
		// gives 7.2 and is raised to the 8.6 minimum.
		float sizeAtCurrentAspectRatio = currentAspectRatio * 9.6f / aspectRatio;
		if (sizeAtCurrentAspectRatio < 8.6f)
		{
			sizeAtCurrentAspectRatio = 8.6f;

			Color boundColor = ScenesManager.instance.fill.color;
			// Scaling by 0.8 and lerping back 30% makes the side bounds 6% darker than the fill,
			// with alpha unchanged.
			boundColor.r *= 0.8f;
			boundColor.g *= 0.8f;
			boundColor.b *= 0.8f;
			boundColor = Color.Lerp(ScenesManager.instance.fill.color, boundColor, 0.3f);
			if (this.leftBound != null)
			{
				this.leftBound.color = boundColor;
			}
			if (this.rightBound != null)
			{
				this.rightBound.color = boundColor;
			}
		}
		for (int i = 0; i < this.cameras.Length; i++)
		{
			this.cameras[i].orthographicSize = sizeAtCurrentAspectRatio;
		}
		if (this.topBound != null)
		{
			// The orthographic size is half the view height, so the bounds sit 2 units beyond the
			// top and bottom edges.
			this.topBound.transform.position = new Vector3(0f, sizeAtCurrentAspectRatio + 2f, 0f);
		}
		if (this.bottomBound != null)
		{
			this.bottomBound.transform.position = new Vector3(0f, -(sizeAtCurrentAspectRatio + 2f), 0f);
		}
	}

}
