/*
 * Tile for an open but unfinished episode. It previews the episode's final level by cloning the
 * template area for each of its areas and outlining it with a LineRenderer in a fixed grey. It
 * then turns on the button blinker if this episode holds the level returned by Profile.lastLevel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UncompletedEpisodeItem : EpisodeItem {
	public GameObject sourceArea;
	public ButtonBlinker blinker;
	
	protected override void Start() {
		base.Start();
		if (index < 0) return;

		// Unlike the completed tile, this looks the level up through currentLevelsList and
		// outlines every area, not only the filled ones.
		LevelProfile level = Profile.currentLevelsList.GetLevel(Info.episodes[index].levels[Info.episodes[index].levels.Length - 1].id);
		Profile.currentLevelsList.LoadLevelInfo(level.id);
		for (int i = 0; i < level.info.areas.Length; i++) {
			GameObject area = AddArea(level.info.areas[i]);
			DrawOutline(area, level.info.areas[i].outlineCoords, MyUtils.HexToColor("526271"));
		}

		LevelProfile lastLevel = Profile.lastLevel;
		EpisodeInfo lastLevelEpisode = Info.GetEpisodeByLevel(lastLevel.id);
		// Episode infos are compared by reference.
		if (lastLevelEpisode == episodeInfo) blinker.isActive = true;
	}

	private GameObject AddArea(AreaInfo info) {
		GameObject area = Instantiate(sourceArea);
		area.name = "Area" + info.id;
		area.transform.SetParent(sourceArea.transform.parent, false);
		area.SetActive(true);
		return area;
	}

	private void DrawOutline(GameObject area, Vector3[] coords, Color color) {
		LineRenderer lineRenderer = area.GetComponent<LineRenderer>();
		// The material is copied so that setting this colour does not change the material shared
		// with other areas.
		Material mat = new Material(lineRenderer.material);
		mat.color = color;
		lineRenderer.material = mat;

		List<Vector3> vertices = new List<Vector3>(coords);
		for (int i = 0; i < vertices.Count; i++) {
			// Uses the same scale factor as the fill mesh in CompletedEpisodeItem.
			vertices[i] = vertices[i] * 42.2f;
		}

		// positionCount must match the array length before SetPositions is called.
		lineRenderer.positionCount = vertices.Count;
		lineRenderer.SetPositions(vertices.ToArray());
	}
}
