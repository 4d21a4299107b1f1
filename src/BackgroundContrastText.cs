/*
 * Tints the Text to stand out from the ScenesManager fill colour: it doubles each channel for a
 * dark fill, otherwise squares it and scales by 0.8, keeping alpha.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Text))]
public class BackgroundContrastText : MonoBehaviour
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
        var t = GetComponent<Text>();
        t.color = c;
    }
}
