using UnityEngine;

/// <summary>
/// Resets the chosen local axes to zero each frame. startPos is recorded but never used here.
/// </summary>
public class BlockLocalPos : MonoBehaviour {

    Vector3 startPos;

    public bool blockX;
    public bool blockY;
    public bool blockZ;

	// Use this for initialization
	void Start () {
        startPos = gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        gameObject.transform.localPosition = new Vector3(blockX ? 0 : transform.localPosition.x, blockY ? 0 : transform.localPosition.y, blockZ ? 0 : transform.localPosition.z);
	}
}
