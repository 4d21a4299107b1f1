/*
 * Builds a colourable polygon area from its AreaInfo and fills it when a matching ColorPoint
 * touches its outline. Start tints private material copies, then builds a hidden solid fill
 * collider, a triangulated mask mesh, a thin trigger strip along the outline and two line meshes.
 * OnTriggerEnter2D marks the area filled, locks linked areas, grows the fill object from the point
 * and later deactivates points inside it. The static lock fields are shared by every instance.
 * They stop other areas with the same colorId from reacting in the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using geniikw.DataRenderer2D;

public class ColorArea : MonoBehaviour
{
    public MeshFilter fillMask;
    public MeshRenderer fillMaskRenderer;
    public MeshRenderer fill;
    [Space]
    public WorldLine outline;
    public MeshRenderer outlineRenderer;
    [Space]
    public WorldLine outlineFlash;
    public MeshRenderer outlineFlashRenderer;
    [Space]
    public ParticleSystem particles;

    [Space]
    public PointColor color;
    public Color fillColor;

    [HideInInspector]
    public AreaInfo info;

    [HideInInspector]
    public bool filled;

    [HideInInspector]
    public PolygonCollider2D fillCollider;
    [HideInInspector]
    public PolygonCollider2D outlineCollider;

    /// <summary>
    /// Seconds of fill animation per unit of target scale; ShowFill multiplies it by the scale it
    /// computes.
    /// </summary>
    [HideInInspector]
	public float fillDurationFactor = 0.2f;

    /// <summary>
    /// Fill polygon with any closing duplicate removed; set only by DrawFill, and read by ShowFill
    /// and GetCenter.
    /// </summary>
    private List<Vector3> vertices;

    private float flashFactor;
    private Tween flashTween;

    private float fillAlpha;
    private Tween fillTween;

    private float outlineAlpha;
    private Tween outlineTween;
    
    /// <summary>
    /// Static, so one fill blocks every ColorArea sharing lockedColorId until UnlockColliders
    /// clears it at the end of the frame.
    /// </summary>
    private static bool collidersLocked;
    private static string lockedColorId;



    void Awake()
    {
        fill.gameObject.SetActive(false);
        particles.gameObject.SetActive(false);
    }

    void Start()
    {
        if (info == null)
            return;

        // The layer name comes from the numeric id unless info.layer is positive; id "3" with
        // layer 0 gives "ColorArea3". int.Parse throws if id is not numeric.
        int layerId = int.Parse(info.id);
        if (info.layer > 0)
            layerId = info.layer;

        SetLayerRecursively(gameObject, LayerMask.NameToLayer("ColorArea" + layerId));

        // "Color" plus the colour id must name an existing PointColor member, or Enum.Parse
        // throws.
        color = (PointColor)System.Enum.Parse(typeof(PointColor), "Color" + info.color.id);
        fillColor = info.color.value;

        // Each renderer gets its own material copy, so tinting here changes only this area; the
        // mask takes the level background colour.
        Material newMat = new Material(fillMaskRenderer.material);
        newMat.color = Profile.currentLevel.info.backgroundColor;
        fillMaskRenderer.material = newMat;
        
        Material newMatFill = new Material(fill.material);
        newMatFill.color = fillColor;
        fill.material = newMatFill;

        Material newMatOutline = new Material(outlineRenderer.material);
        newMatOutline.color = fillColor;
        outlineRenderer.material = newMatOutline;

        Material newMatOutlineFlash = new Material(outlineFlashRenderer.material);
        newMatOutlineFlash.color = fillColor;
        outlineFlashRenderer.material = newMatOutlineFlash;

        particles.startColor = fillColor;
        particles.gameObject.layer = LayerMask.NameToLayer("ColorPoints");

        // Only areas with a fill get fillCollider and vertices; ShowFill and GetCenter check
        // hasFill before touching them.
        if (info.hasFill)
        {
            CreateFillCollider(info.fillCoords);
            DrawFill(info.fillCoords);
        }

        CreateOutlineCollider(info.outlineCoords);
        DrawOutline(info.outlineCoords);
        DrawOutlineFlash(info.outlineCoords);

        // Per the note above, the WorldLine components are destroyed two frames later, and the
        // flash renderer is hidden until StartFlash turns it on.
        StartCoroutine(DestroyLines());
    }

    // low fps problem - we need a few frames to position our lines
    IEnumerator DestroyLines()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Destroy(outline);
        Destroy(outlineFlash);

        outlineFlashRenderer.gameObject.SetActive(false);
    }
    
	/// <summary>
	/// The tweens ignore time scale and their callbacks touch this object's renderers, so they are
	/// killed here to stop them running after destruction.
	/// </summary>
	void OnDestroy()
    {
		StopAllCoroutines();
		
		if (flashTween != null)
			flashTween.Kill();
		
		if (fillTween != null)
			fillTween.Kill();
		
		if (outlineTween != null)
			outlineTween.Kill();
	}

    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (obj == null)
            return;
        
        obj.layer = newLayer;
            
        foreach (Transform child in obj.transform)
        {
            if (child == null)
                continue;
            
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Solid (not trigger) and disabled; ShowFill enables it when the area is filled.
    /// </summary>
    void CreateFillCollider(Vector3[] coords)
    {
        Vector2[] points = new Vector2[coords.Length];

        for (int i = 0; i < coords.Length; i++)
            points[i] = (Vector2)coords[i];

        fillCollider = gameObject.AddComponent<PolygonCollider2D>();
        fillCollider.SetPath(0, points);
        fillCollider.isTrigger = false;
        fillCollider.enabled = false;
    }

    /// <summary>
    /// Triangulates by walking inward from both ends of the vertex list, giving n-2 triangles. With
    /// five vertices it emits (0,1,4), (1,3,4), (1,2,3). It expects at least three distinct
    /// vertices.
    /// </summary>
    void DrawFill(Vector3[] coords)
    {
        Mesh mesh = new Mesh();

        vertices = new List<Vector3>(coords);
        if (vertices[0].Equals(vertices[vertices.Count - 1]))
            vertices.RemoveAt(vertices.Count - 1);

        List<int> triangles = new List<int>();
        int i = 0;
        int j = vertices.Count - 1;

        while (true)
        {
            triangles.Add(i);
            triangles.Add(i + 1);
            triangles.Add(j);

            if (i + 1 == j - 1)
                break;

            triangles.Add(i + 1);
            triangles.Add(j - 1);
            triangles.Add(j);

            i++;
            j--;

            if (i + 1 == j)
                break;
        }

        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);

        fillMask.mesh = mesh;
    }

    /// <summary>
    /// Builds a closed strip 0.05 wide: the forward pass offsets each point +0.025 along its
    /// normal, and the backward pass offsets it −0.025, so the path loops back on the other side.
    /// </summary>
    void CreateOutlineCollider(Vector3[] coords)
    {
        int length = coords.Length;
        Vector2[] points = new Vector2[length * 2];

		float s = 0.05f;
        int j = 0;
        for (int i = 0; i < length; i++)
        {
            Vector3 norm = Vector3.zero;

            // Each point uses the segment ending at it; the first point has none, so it borrows
            // the first segment. At least two coords are required.
            if (i == 0)
                norm = GetNormal(coords[i], coords[i + 1]);
            else
                norm = GetNormal(coords[i - 1], coords[i]);

            points[j] = coords[i] + norm * s * 0.5f;
            j++;
        }

        for (int i = length - 1; i >= 0; i--)
        {
            Vector3 norm = Vector3.zero;

            if (i == 0)
                norm = GetNormal(coords[i], coords[i + 1]);
            else
                norm = GetNormal(coords[i - 1], coords[i]);

            points[j] = coords[i] - norm * s * 0.5f;
            j++;
        }

        outlineCollider = gameObject.AddComponent<PolygonCollider2D>();
        outlineCollider.SetPath(0, points);
        outlineCollider.isTrigger = true;
    }

    Vector3 GetNormal(Vector3 prevPos, Vector3 nextPos)
    {
        // Perpendicular rotates the XY direction 90° counterclockwise, ignoring z: segment
        // (0,0)→(2,0) gives (0,2), normalised to (0,1).
        Vector3 norm = Vector2.Perpendicular(nextPos - prevPos);
        norm.Normalize();

        return norm;
    }

    void DrawOutline(Vector3[] coords)
    {
        for (int i = 0; i < coords.Length; i++)
        {
            // The outline is forced to z −0.1, while the flash line keeps the coords' own z.
            outline.line.Push(new Point(new Vector3(coords[i].x, coords[i].y, -0.1f), Vector3.zero, Vector3.zero, 0.02f));
        }

        outline.MakeNewMesh();
    }
    
    void DrawOutlineFlash(Vector3[] coords)
    {
        for (int i = 0; i < coords.Length; i++)
        {
            outlineFlash.line.Push(new Point(coords[i], Vector3.zero, Vector3.zero, 0.06f));
        }

        outlineFlash.MakeNewMesh();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Another area with the same colorId already filled this frame, so this trigger is
        // ignored.
        if (collidersLocked && lockedColorId == info.colorId)
            return;
        
        if (collider.gameObject.tag == "ColorPoint")
        {
            ColorPoint point = collider.gameObject.GetComponent<ColorPoint>();

            if (color == point.color)
            {
                // HideFlash must run before filled is set, because it returns early once filled is
                // true; LockAsLinked keeps the same order.
                HideFlash();
                filled = true;

                collidersLocked = true;
                lockedColorId = info.colorId;
                
                for (int i = 0; i < info.linkedIds.Length; i++)
                {
                    string linkedId = info.linkedIds[i];
                    ColorArea linkedArea = Level.instance.GetArea(linkedId);
                    
                    if (linkedArea != null)
                    {
                        linkedArea.LockAsLinked();

                        // When this area has no fill of its own, the linked areas animate their
                        // fill from the point instead.
                        if (!info.hasFill)
                            linkedArea.ShowFill(point.transform.position);
                    }
                }

                // Disabling the outline trigger keeps this area from filling twice.
                outlineCollider.enabled = false;

                ShowFill(point.transform.position);
                ShowParticles(point.transform.position);
                point.DestroyPoint();

                StartCoroutine(UnlockColliders());
                StartCoroutine(DeactivatePoints());
				SoundManager.PlaySoundFX(SoundFX.FillArea);
            }
        }
    }
    
    IEnumerator UnlockColliders()
    {
        yield return new WaitForEndOfFrame();
        
        collidersLocked = false;
        lockedColorId = string.Empty;
    }

    IEnumerator DeactivatePoints()
    {
        // Waits ten frames, then deactivates active points whose nameOfOuterArea equals this
        // object's name.
        for (int i = 0; i < 10; i++)
            yield return new WaitForEndOfFrame();

        for (int i = 0; i < Level.instance.points.Count; i++)
        {
            ColorPoint colorPoint = Level.instance.points[i];

            if (colorPoint.isActive && colorPoint.nameOfOuterArea == this.name)
                colorPoint.Deactivate();
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "ColorPoint")
        {
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "ColorPoint")
        {}
    }

    public void ShowParticles(Vector3 pos)
    {
        particles.transform.position = pos;
        particles.gameObject.SetActive(true);
    }

    /// <summary>
    /// The fill object starts at zero scale at fromPos and grows until it covers the farthest
    /// vertex. With maxDist 4.9, scale is (4.9+0.1)/5 = 1, and the duration is 0.2 × 1 = 0.2 s.
    /// </summary>
    public void ShowFill(Vector3 fromPos)
    {
        if (!info.hasFill)
            return;

        fillCollider.enabled = true;

        float maxDist = 0;
        for (int i = 0; i < vertices.Count; i++)
            maxDist = Mathf.Max(Vector3.Distance(fromPos, vertices[i]), maxDist);

        float scale = (maxDist + 0.1f) / 5;
        
		if (fillTween != null) fillTween.Kill();
        fill.transform.localScale = Vector3.zero;
        fill.transform.position = fromPos;
        fill.gameObject.SetActive(true);
        fillTween = fill.transform.DOScale(scale, fillDurationFactor * scale).SetEase(Ease.Linear).SetUpdate(true);
    }
    
    /// <summary>
    /// Marks a linked area filled without any animation and disables its outline trigger, so later
    /// points cannot fill it.
    /// </summary>
    public void LockAsLinked()
    {
        HideFlash();
        filled = true;
        outlineCollider.enabled = false;
    }
    
    /// <summary>
    /// Restarts the flash alpha at 0 and tweens it to 1 over 0.2 s. StopFlash fades from the
    /// current value back to 0, then hides the renderer. Both do nothing once the area is filled.
    /// </summary>
    public void StartFlash()
    {
        if (filled)
            return;
        
        if (flashTween != null) flashTween.Kill();
        flashFactor = 0;
        UpdateFlash();

        outlineFlashRenderer.gameObject.SetActive(true);
        flashTween = DOTween.To(() => flashFactor, x => flashFactor = x, 1f, 0.2f).SetUpdate(true).OnUpdate(UpdateFlash).OnComplete(ShowFlashComplete);
    }
    
    public void StopFlash()
    {
        if (filled)
            return;
        
        if (flashTween != null) flashTween.Kill();
        flashTween = DOTween.To(() => flashFactor, x => flashFactor = x, 0f, 0.2f).SetUpdate(true).OnUpdate(UpdateFlash).OnComplete(HideFlashComplete);
    }
    
    public void HideFlash()
    {
        if (filled)
            return;
        
        if (flashTween != null) flashTween.Kill();
        flashFactor = 0;
        UpdateFlash();

        outlineFlashRenderer.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Copies the tweened flashFactor into the flash material's alpha.
    /// </summary>
    void UpdateFlash()
    {
        Color color = outlineFlashRenderer.material.color;
        color.a = flashFactor;
        outlineFlashRenderer.material.color = color;
    }

    void ShowFlashComplete()
    {}

    void HideFlashComplete()
    {
        outlineFlashRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plain average of the fill vertices; because the closing duplicate was removed, the first
    /// point is not counted twice. Returns zero for areas without a fill.
    /// </summary>
    public Vector3 GetCenter()
    {
        if (!info.hasFill)
            return Vector3.zero;

        Vector3 center = Vector3.zero;
        for (int i = 0; i < vertices.Count; i++)
            center += vertices[i];

        center /= vertices.Count;

        return center;
    }

    /// <summary>
    /// Checks coords 0, step, 2·step and so on; step 3 checks 0, 3, 6. Ties keep the earlier point,
    /// and step must be at least 1.
    /// </summary>
    public Vector3 GetNearestOutlinePosition(Vector3 pos, int step = 1)
    {
        Vector3 nearestPos = info.outlineCoords[0];
        float minDist = Vector3.Distance(pos, info.outlineCoords[0]);

        for (int i = step; i < info.outlineCoords.Length; i += step)
        {
            float dist = Vector3.Distance(pos, info.outlineCoords[i]);

            if (dist < minDist)
            {
                minDist = dist;
                nearestPos = info.outlineCoords[i];
            }
        }

        return nearestPos;
    }


    /// <summary>
    /// Collapses the fill to zero scale and hides the outline renderer.
    /// </summary>
    public void HideFillAndOutline()
    {
        fill.transform.localScale = Vector3.zero;
        outlineRenderer.gameObject.SetActive(false);
    }
}
