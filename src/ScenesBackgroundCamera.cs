/*
 * Copies the shared scene background colour to this camera once, at Start.
 */
using UnityEngine;

public class ScenesBackgroundCamera : MonoBehaviour
{
	private void Start()
	{
		Camera camera = GetComponent<Camera>();
		camera.backgroundColor = ScenesManager.backgroundColor;
	}

}
