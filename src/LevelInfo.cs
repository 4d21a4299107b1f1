/*
 * Parses one level's JSON description into colours, areas, points and an optional tutorial, then
 * reads a separate shapes text resource that adds outline and fill coordinates to the areas.
 * Colours are parsed first because each area and point looks up its ColorInfo by colorId while it
 * is being built. Shape blocks in the text file are matched to areas only by order, so the file's
 * sequence must follow the ars array. The lookup helpers scan linearly and return null when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LevelInfo {

   public string path;
   public LevelKind kind;
   public Color backgroundColor;
   public string shapesPath;
   public ColorInfo[] colors;
   public AreaInfo[] areas;
   public PointInfo[] points;
   public TutorialInfo tutorial;
   

   public LevelInfo(string path, SimpleJSON.JSONNode jsonNode) {
      this.path = path;
      // Without a k entry, kind keeps the enum's default value.
      if (jsonNode["k"] != null) {
         kind = (LevelKind)jsonNode["k"].AsInt;
      }
      string colorHex = jsonNode["b"];
      backgroundColor = MyUtils.HexToColor(colorHex);
      shapesPath = jsonNode["s"];

      colors = new ColorInfo[jsonNode["cls"].Count];
      for (int i = 0; i < jsonNode["cls"].Count; i++) {
         colors[i] = new ColorInfo(jsonNode["cls"][i]);
      }

      areas = new AreaInfo[jsonNode["ars"].Count];
      for (int i = 0; i < jsonNode["ars"].Count; i++) {
         var area = new AreaInfo(jsonNode["ars"][i]);
         // This works because colors was filled above; an unknown colorId leaves color null.
         area.color = GetColor(area.colorId);
         areas[i] = area;
      }

      points = new PointInfo[jsonNode["pts"].Count];
      for (int i = 0; i < jsonNode["pts"].Count; i++) {
         var point = new PointInfo(jsonNode["pts"][i]);
         point.color = GetColor(point.colorId);
         points[i] = point;
      }

      if (jsonNode["t"] != null) {
         tutorial = new TutorialInfo(jsonNode["t"]);
      }

      // Runs last because it writes into the areas array built above.
      LoadShapes();
   }

   /// <summary>
   /// A line starting with Line or Polygon opens a shape. The numeric lines after it, whose first
   /// character is a digit or a minus sign, add coordinates, and every value is divided by a fixed
   /// scale. The first non-numeric line closes the shape and gives it to the next area. An area
   /// with a fill takes two shapes in a row, the first as fillCoords and the second as
   /// outlineCoords. An area without a fill takes one shape as its outline. areaInfo holds an area
   /// that is still waiting for its outline.
   /// </summary>
   void LoadShapes() {
      TextAsset shapesData = Resources.Load<TextAsset>(path + "/" + shapesPath);
      int index = -1;
      AreaInfo areaInfo = null;
      bool readFlag = false;
      List<float> coords = new List<float>();
      string nums = "-1234567890";
      // The closing line ends the coordinates of the last shape, like the start of a new one.
      var lines = (shapesData.text + "\nEnd").Split('\n');
      for (int i = 0; i < lines.Length; i++) {
         string line = lines[i].Trim();
         if (line.EndsWith(";")) {
				line = line.Substring(0, line.Length - 1);
			}
         if (line.Length > 0) {
            // This close check runs before the start check, so a Line or Polygon line first
            // finishes the previous shape and then opens its own.
            if (!nums.Contains(line.Substring(0, 1)) && readFlag) {
               readFlag = false;
               if (coords.Count > 0) {
                  if (areaInfo == null) {
                     // index moves forward only when a new area begins, not for a filled area's
                     // second shape.
                     index++;
                     areaInfo = areas[index];
                     if (areaInfo.hasFill) {
                        areaInfo.fillCoords = CombineCoords(coords, 1);
                     }
                     else {
                        areaInfo.outlineCoords = CombineCoords(coords, 0);
                        areaInfo = null;
                     }
                  } else {
                     areaInfo.outlineCoords = CombineCoords(coords, 0);
                     areaInfo = null;
                  }
                  coords = new List<float>();
               }
            }
         }
         if (line.StartsWith("Line ") || line.StartsWith("Polygon ")) {
            readFlag = true;
            coords = new List<float>();
            var strs = line.Split(' ');
            for (int j = 1; j < strs.Length; j++) {
               double coord = double.Parse(strs[j]) / 352775.0;
               coords.Add((float)coord);
            }
         } else if (readFlag && line.Length > 0) {
            var strs = line.Split(' ');
            for (int j = 0; j < strs.Length; j++) {
               double coord = double.Parse(strs[j]) / 352775.0;
               coords.Add((float)coord);
            }
         }
      }
   }

   /// <summary>
   /// Pairs consecutive floats into points with z set to zero, skips any point equal to the one
   /// just added, and leaves out the last d pairs. Fill shapes pass d = 1: coords 0,0,1,0,1,0,0,0
   /// make four pairs, of which three are read, and the repeated 1,0 is dropped, giving (0,0) and
   /// (1,0). An odd trailing float is ignored because of the integer division.
   /// </summary>
   Vector3[] CombineCoords(List<float> coords, int d) {
      var nCoords = new List<Vector3>();
      for (int i = 0; i < coords.Count / 2 - d; i++) {
         Vector3 p = new Vector3(coords[i * 2], coords[i * 2 + 1], 0);
         if (nCoords.Count != 0) {
            if (nCoords[nCoords.Count - 1].Equals(p)) {
               continue;
            }
         }
         nCoords.Add(p);
      }
      return nCoords.ToArray();
   }

   public ColorInfo GetColor(string id) {
      foreach (var ci in colors) {
         if (ci.id == id) {
            return ci;
         }
      }
      return null;
   }

   public AreaInfo GetArea(string id) {
      foreach (var ai in areas) {
         if (ai.id == id) {
            return ai;
         }
      }
      return null;
   }

   public PointInfo GetPoint(string id) {
      foreach (var pi in points) {
         if (pi.id == id) {
            return pi;
         }
      }
      return null;
   }

   public PointInfo GetPointByOrder(int order) {
      foreach (var pi in points) {
         if (pi.order == order) {
            return pi;
         }
      }
      return null;
   }
}

public class PointInfo {
   public string id;
   public int order;
   public string colorId;
   public string parentId;
   public string groupId;
   public bool isFilled;
   public float x;
   public float y;
   public ColorInfo color;

   public PointInfo(SimpleJSON.JSONNode jsonNode) {
      id = jsonNode["id"];
      order = jsonNode["o"].AsInt;
      colorId = jsonNode["c"];
      parentId = jsonNode["p"];
      groupId = jsonNode["g"];
      // A point counts as filled unless an f entry is present and is not 1.
      isFilled = true;
      if (jsonNode["f"] != null) {
         isFilled = (jsonNode["f"].AsInt == 1);
      }
      x = jsonNode["x"].AsFloat;
      y = jsonNode["y"].AsFloat;
   }
}

public class TutorialInfo {
   public TutorialKind kind;
   public LocalizedString message;
   public string[] areas;
   public string[] points;


   public TutorialInfo(SimpleJSON.JSONNode jsonNode) {
      kind = (TutorialKind)jsonNode["k"].AsInt;
      message = new LocalizedString(jsonNode["m"]);
      // Both lists default to empty arrays, so callers get a zero-length array instead of null
      // when the entry is missing.
      areas = new string[0];
      if (jsonNode["ars"] != null) {
         areas = new string[jsonNode["ars"].Count];
         for (int i = 0; i < jsonNode["ars"].Count; i++) {
            areas[i] = jsonNode["ars"][i];
         }
      }
      points = new string[0];
      if (jsonNode["pts"] != null) {
         points = new string[jsonNode["pts"].Count];
         for (int i = 0; i < jsonNode["pts"].Count; i++) {
            points[i] = jsonNode["pts"][i];
         }
      }
   }
}
