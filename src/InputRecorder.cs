/*
 * Singleton queue of per-step input snapshots. SaveInput appends the four direction flags plus the
 * player position, and ReadInput consumes the snapshots first in, first out. The replay flag is
 * only stored here.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelnelin;

[UnitySingleton(UnitySingletonAttribute.Type.CreateOnNewGameObject, true, "")]
public class InputRecorder : UnitySingleton<InputRecorder> {


    [System.Serializable]
    public class InputData {
        public bool left;
        public bool right;
        public bool up;
        public bool down;
        public Vector2 playerPos;
    }
    
    public bool replay;

    public List<InputData> inputList = new List<InputData>();

    public void SaveInput(bool left, bool right, bool up, bool down, Vector2 playerPos) {
        inputList.Add(new InputData { left = left, right = right, up = up, down = down, playerPos = playerPos });
    }

    /// <summary>
    /// On an empty queue it returns false, with every flag false and a zero position. Removing
    /// index 0 shifts the whole list on each read.
    /// </summary>
    public bool ReadInput(out bool left, out bool right, out bool up, out bool down, out Vector2 playerPos) {
        if (inputList.Count != 0) {
            left = inputList[0].left;
            right = inputList[0].right;
            up = inputList[0].up;
            down = inputList[0].down;
            playerPos = inputList[0].playerPos;
            inputList.RemoveAt(0);
            return true;
        } else {
            left = false;
            right = false;
            up = false;
            down = false;
            playerPos = Vector2.zero;
            return false;
        }

    }
}
