/*
 * Holds a level's saved completion state and writes it out as a small JSON object with the id and
 * the state as a number.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class LevelProfile {

   public string id { get; private set; }
   public System.Action<LevelProfile> OnChanged;
   public LevelInfo info;

   LevelState _state;
   public LevelState state {
      get {
         return _state;
      }
      // OnChanged is raised only through this setter, and only when the value really changes;
      // UpdateFromJSON, Reset and Complete write the field directly and raise no event.
      set {
         if (_state != value) {
            _state = value;
            if (OnChanged != null) {
               OnChanged(this);
            }
         }
      }
   }

   public LevelProfile(string id) {
      this.id = id;
   }

   public LevelProfile(LevelInfo info) {
      this.info = info;
   }

   public void UpdateFromJSON(JSONNode jsonNode) {
      _state = (LevelState)jsonNode["s"].AsInt;
   }

   public void Reset() {
      _state = LevelState.Uncompleted;
   }

   public void Complete() {
      _state = LevelState.Completed;
   }

   public string GetJSON() {
      string json = "{";
      json += "\"id\":\"" + id +"\",";
      json += "\"s\":" + (int)_state;
      json += "}";
      return json;
   }
}
