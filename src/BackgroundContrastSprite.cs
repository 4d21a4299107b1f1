/*
 * Tints the SpriteRenderer to stand out from the ScenesManager fill colour. A dark fill, averaging
 * below 0.5, has each channel doubled; otherwise 0.8 becomes 0.512.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BackgroundContrastSprite : MonoBehaviour
{
    void Start()
    {
        Color c = ScenesManager.instance.fill.color;
        float avg = (c.r + c.g + c.b) / 3;
        if (avg < 0.5f)
        {
            c.r *= 2;
            c.g *= 2;
            c.b *= 2;
        }
        else
        {
            c.r = (c.r * c.r) * 0.8f;
            c.g = (c.g * c.g) * 0.8f;
            c.b = (c.b * c.b) * 0.8f;
        }
        var s = GetComponent<SpriteRenderer>();
        s.color = c;
    }
}
