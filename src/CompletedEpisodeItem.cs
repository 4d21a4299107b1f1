/*
 * Draws a completed episode's tile as a filled preview of that episode's final level. After the
 * base setup, it loads the level's info and tints the background with the level's background
 * colour. For each area that has a fill, it clones the hidden template area and builds a coloured
 * mesh on the clone's CanvasRenderer. Every area gets its own copy of the material, so colours do
 * not leak between areas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompletedEpisodeItem : EpisodeItem {
	public Image back;
	public GameObject sourceArea;
	public Material areaMaterial;

	protected override void Start() {
		base.Start();
		// index stays -1 until EpisodesList assigns it, and without it there is no episode to
		// draw.
		if (index < 0) return;

		LevelProfile level = Profile.preset.GetLevel(Info.episodes[index].levels[Info.episodes[index].levels.Length - 1].id);
		Profile.currentLevelsList.LoadLevelInfo(level.id);
		back.color = level.info.backgroundColor;
		for (int i = 0; i < level.info.areas.Length; i++) {
			if (level.info.areas[i].hasFill == false) continue;
			GameObject area = AddArea(level.info.areas[i]);
			DrawFill(area, level.info.areas[i].fillCoords, level.info.areas[i].color.value);
		}
	}

	private GameObject AddArea(AreaInfo info) {
		GameObject area = Instantiate(sourceArea);
		area.name = "Area" + info.id;
		area.transform.SetParent(sourceArea.transform.parent, false);
		area.SetActive(true);
		return area;
	}

	private void DrawFill(GameObject area, Vector3[] coords, Color color) {
		CanvasRenderer canvasRenderer = area.GetComponent<CanvasRenderer>();
		Material mat = new Material(areaMaterial);
		mat.color = color;
		canvasRenderer.SetMaterial(mat, null);

		Mesh mesh = new Mesh();
		List<Vector3> vertices = new List<Vector3>(coords);
		if (vertices[0].Equals(vertices[vertices.Count - 1])) vertices.RemoveAt(vertices.Count - 1); //otherwise triangle results zero
		// Scales stored coordinates into canvas units, using the same factor as the outline code
		// in UncompletedEpisodeItem.
		for (int i = 0; i < vertices.Count; i++) {
			vertices[i] = vertices[i] * 42.2f;
		}

		List<int> triangles = new List<int>();
		int first = 0;
		int last = vertices.Count - 1;
		// Triangulates by zig-zagging in from both ends toward the middle. For 6 vertices it emits
		// (0,1,5), (1,4,5), (1,2,4) and (2,3,4), then stops when first+1 reaches last, giving n-2
		// triangles.
		while (true) {
			triangles.Add(first);
			triangles.Add(first + 1);
			triangles.Add(last);

			if (first + 1 == last - 1) break;
			triangles.Add(first + 1);
			triangles.Add(last - 1);
			triangles.Add(last);
			first++; last--;

			if (first + 1 == last) break;
		}

		mesh.SetVertices(vertices);
		mesh.SetTriangles(triangles, 0);
		canvasRenderer.SetMesh(mesh);
	}
}
