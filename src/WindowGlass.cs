/*
 * One window pane. Awake adds an unnamed child one unit along local -Z, which the controller and
 * Break use to find the pane's normal. A collision with a body that has a rigidbody, or any
 * collision once the fractured object is missing, goes to WindowController.Me.ReportHit. Break
 * hides the intact pane, detaches and activates the fractured copy, pushes its shards and destroys
 * them after five seconds. SetAsBreak only hides the pane and marks it broken.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class WindowGlass : MonoBehaviour {
    
    public int id;
    [SerializeField] private Renderer renderer;
    [SerializeField] private GameObject _fracturedObject;
    public int TimesHit;
    private bool broken;

    public bool Broken => broken;

    public int frontMarker = 1;

    public Transform inFrontObject { get; private set; }

	
    private void Awake (){
        inFrontObject = new GameObject().transform;
        inFrontObject.SetParent(this.transform);
        inFrontObject.localRotation = Quaternion.Euler(0, 0, 0);
        // The marker's offset defines the pane's front side for direction and decal placement.
        inFrontObject.localPosition = new Vector3(0,0,-1);
    }

    public void Hide() {
        renderer.enabled = false;
        // Hiding also disables the collider, so a hidden pane stops reporting hits.
        GetComponent<Collider>().enabled = false;
    }

    public void SetAsBreak() {
        broken = true;
        Hide();
    }

    public void Break(Vector3 direction) {
        Hide();

        // Tilts the push toward the pane's local +Z side by 0.3 of the marker offset.
        direction += (transform.position - inFrontObject.position) * 0.3f;

        _fracturedObject.SetActive(true);
        // Detached while keeping its world pose, so the shards stay in place when they stop
        // following the pane.
        _fracturedObject.transform.SetParent(null, true);

        MasterAudio.StopAllSoundsOfTransform(transform);
        MasterAudio.PlaySound3DAtTransformAndForget("Bottle_Break", transform);
        broken = true;

        SpreadGlass(direction);
    }



    private void SpreadGlass(Vector3 direction) {
        direction = direction.normalized;

        var fracturedTransforms = _fracturedObject.GetComponentsInChildren<Transform>();

        //add force
        foreach (var childTransform in fracturedTransforms) {
            var rigidbody = childTransform.GetComponent<Rigidbody>();
            if (rigidbody != null) {
                // Each shard gets one push of 300 along the direction, up to 80 in a random
                // direction and 80 upward.
                rigidbody.AddForce(direction * 300 + Random.insideUnitSphere * 80 + new Vector3(0,80,0));
            }
        }

        // Colliders on the fractured object and its shards are disabled, so the shards collide
        // with nothing as they fall.
        foreach (var childTransform in fracturedTransforms) {
            var rigidbody = childTransform.GetComponent<Collider>();
            if (rigidbody != null) {
                rigidbody.enabled = false;
            }
        }

        // The fractured object and its shards are removed five seconds after the break.
        Object.Destroy(_fracturedObject,5);
    }

    public void SetActiveRenderer(bool state) {
        renderer.enabled = state;
    }

    public void OnCollisionEnter(Collision collision) {

        Rigidbody rigidbody = collision.rigidbody;
        if(rigidbody || !_fracturedObject) {
            MasterAudio.StopAllSoundsOfTransform(transform);

            WindowController.Me.ReportHit(this, collision, rigidbody);
        }
    }
}
