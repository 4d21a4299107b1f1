/*
 * Stand-in for the engine's cameras, renderers, meshes, text meshes, sound, particles and animator.
 * Nothing is drawn: they hold the values the game sets, for the host to print. A camera is
 * orthographic and maps screen pixels to world points and back.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public Color backgroundColor;

        /// <summary>The first enabled camera, in an active object, tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.liveObjects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera camera && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) / PixelsPerUnit, p.y + (screen.y - Screen.height / 2f) / PixelsPerUnit, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3(Screen.width / 2f + (world.x - p.x) * PixelsPerUnit, Screen.height / 2f + (world.y - p.y) * PixelsPerUnit, world.z - p.z);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
            name = source.name;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void SetVertices(List<Vector3> list) => vertices = list.ToArray();

        /// <summary>
        /// submesh is ignored and the list replaces all triangles, where Unity keeps a separate
        /// triangle list for each submesh.
        /// </summary>
        public void SetTriangles(List<int> list, int submesh) => triangles = list.ToArray();
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] values) => Array.Copy(values, positions, Math.Min(values.Length, positions.Length));

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                Console.WriteLine("sound: " + clip.name);
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        public void Play()
        {
            isPlaying = true;
            // time stays at zero apart from Simulate, where Unity advances a playing system's time
            // each frame.
            time = 0;
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            // withChildren is ignored and isPlaying is left as it was, while Unity pauses the
            // system after Simulate.
            time = restart ? t : time + t;
        }
    }

    public class Animator : Behaviour
    {
    }
}
