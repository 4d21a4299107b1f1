/*
 * Draws a finished level as a thumbnail. After LevelsList has set index and level, Start loads the
 * level info, paints the background and, for each area that has a fill, clones a hidden template
 * and gives the clone a flat colored mesh built from the area's fill coordinates. Each area gets
 * its own copy of the material, so setting one area's color never changes another's.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompletedLevelItem : LevelItem
{
    public Image back;
    public GameObject sourceArea;
    public Material areaMaterial;

    protected override void Start()
    {
        base.Start();
        // index defaults to -1, so only items that were given a position by their owner go on to
        // draw.
        if (index < 0)
        {
            return;
        }

        Profile.currentLevelsList.LoadLevelInfo(level.id);
        back.color = level.info.backgroundColor;
        title.text = string.Empty;
        for (int i = 0; i < level.info.areas.Length; i++)
        {
            if (level.info.areas[i].hasFill)
            {
                GameObject area = AddArea(level.info.areas[i]);
                DrawFill(area, level.info.areas[i].fillCoords, level.info.areas[i].color.value);
            }
        }
    }

    private GameObject AddArea(AreaInfo info)
    {
        GameObject area = Instantiate(sourceArea);
        area.name = "Area" + info.id;
        area.transform.SetParent(sourceArea.transform.parent, false);
        area.SetActive(true);
        return area;
    }

    private void DrawFill(GameObject area, Vector3[] coords, Color color)
    {
        CanvasRenderer canvasRenderer = area.GetComponent<CanvasRenderer>();
        // The copy lets this area's color be set without changing areaMaterial or any other area.
        Material mat = new Material(areaMaterial);
        mat.color = color;
        canvasRenderer.SetMaterial(mat, null);
        Mesh mesh = new Mesh();

        List<Vector3> vertices = new List<Vector3>(coords);
        // A closed outline repeats its first point at the end; dropping that duplicate keeps the
        // triangulation from using the same position twice.
        if (vertices[0].Equals(vertices[vertices.Count - 1]))
        {
            vertices.RemoveAt(vertices.Count - 1);
        }
        for (int i = 0; i < vertices.Count; i++)
        {
            // Stored coordinates are scaled by a fixed 19.4 into the item's local space, the same
            // factor UncompletedLevelItem applies to outlines.
            vertices[i] *= 19.4f;
        }

        // Triangulates by zigzagging inward from both ends and needs at least three vertices. For
        // 6 vertices it emits (0,1,5),(1,4,5),(1,2,4),(2,3,4), which is n-2 triangles. For 5 it
        // emits (0,1,4),(1,3,4),(1,2,3).
        List<int> triangles = new List<int>();
        int first = 0;
        int last = vertices.Count - 1;
        while (true)
        {
            triangles.Add(first);
            triangles.Add(first + 1);
            triangles.Add(last);

            if (first + 1 == last - 1)
            {
                break;
            }

            triangles.Add(first + 1);
            triangles.Add(last - 1);
            triangles.Add(last);
            first++;
            last--;

            if (first + 1 == last)
            {
                break;
            }
        }

        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);
        canvasRenderer.SetMesh(mesh);
    }
}
