/*
 * Moves a pointer over the environment GUI to this object's screen position. Start removes the
 * object when no EnviroGUI exists; otherwise it makes a FakeCanvasPointer on that GUI's raycaster.
 * Update then feeds it the position each frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class GUIPointerEnviro : MonoBehaviour {
    private FakeCanvasPointer pointer;
    
    public Vector2 GetPositionOnScreen() {
        return transform.position;
    }

    void Start() {
        if(EnviroGUI.Me == null) {
            // The object is removed at once, so Update, which relies on pointer, never runs.
            DestroyImmediate(gameObject);
            return;
        }

        pointer = new FakeCanvasPointer(EnviroGUI.Me.Raycaster);
    }

    // Update is called once per frame
    void Update () {
        pointer.Update(GetPositionOnScreen());
    }
}
