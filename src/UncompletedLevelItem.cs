/*
 * Draws an uncompleted or skipped level as a thumbnail of area outlines. For each area it clones a
 * hidden template that has a LineRenderer and feeds it the area's outline coordinates in one fixed
 * hex color, scaled by the same 19.4 as the filled thumbnails. The button blinker is turned on
 * only for uncompleted levels, not skipped ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UncompletedLevelItem : LevelItem
{
    public GameObject sourceArea;
    public ButtonBlinker blinker;

    protected override void Start()
    {
        base.Start();
        // index stays -1 unless the owner assigned a position, so only configured items draw.
        if (index < 0)
        {
            return;
        }

        Profile.currentLevelsList.LoadLevelInfo(level.id);
        title.text = string.Empty;
        for (int i = 0; i < level.info.areas.Length; i++)
        {
            GameObject area = AddArea(level.info.areas[i]);
            DrawOutline(area, level.info.areas[i].outlineCoords, MyUtils.HexToColor("526271"));
        }
        if(level.state == LevelState.Uncompleted)
        {
            blinker.isActive = true;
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

    private void DrawOutline(GameObject area, Vector3[] coords, Color color)
    {
        LineRenderer lineRenderer = area.GetComponent<LineRenderer>();
        // Each area gets a copy of the material, so setting its color leaves the template's
        // material untouched.
        Material mat = new Material(lineRenderer.material);
        mat.color = color;
        lineRenderer.material = mat;

        List<Vector3> vertices = new List<Vector3>(coords);
        for (int i = 0; i < vertices.Count; i++)
        {
            vertices[i] *= 19.4f;
        }

        // Sizing the line to the vertex count before SetPositions leaves no stale points; the
        // outline is drawn exactly as stored, with nothing added or removed.
        lineRenderer.positionCount = vertices.Count;
        lineRenderer.SetPositions(vertices.ToArray());
    }
}
