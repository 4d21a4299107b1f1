/*
 * Shows a tutorial double-tap marker at a given world position and hides it again; it starts
 * hidden and runs no tweens of its own.
 */
using DG.Tweening;
using UnityEngine;

public class DoubleTapAnimation : MonoBehaviour
{
    private Vector3 pos;

    void Start()
    {
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
    }

    public void StartAnimation(Vector3 pos)
    {
        this.pos = pos;
        transform.position = pos;
        gameObject.SetActive(true);
    }

    public void StopAnimation()
    {
        gameObject.SetActive(false);
    }
}
