/*
 * Keeps a chain of child rigidbody bones together. LateUpdate pulls any bone that has drifted
 * farther from the next one back to the gap recorded at startup. Awake gathers bones (skipping the
 * "PredictCollision" layer), their colliders and rigidbodies, limits their velocities, and records
 * those gaps. FixedUpdate pushes back bones whose hinge force exceeds ForceToCorrect. The order of
 * Bones, HingeJoints, BonesRigidbodies and Force matters, because entries are matched by index.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JointCorrections : MonoBehaviour
{
    public const string PredictCollision = "PredictCollision";
    public List<GameObject> Bones = new List<GameObject>();
    [SerializeField]
    private List<Collider> _bonesColliders;
    public List<HingeJoint> HingeJoints = new List<HingeJoint>();
    public List<Rigidbody> BonesRigidbodies = new List<Rigidbody>();
    /// <summary>
    /// Must be assigned with at least as many entries as HingeJoints; Update and FixedUpdate write
    /// into it by index.
    /// </summary>
    public float[] Force;
    public const float SleepTreshold = 0.2f;
    public float ForceToCorrect = 75;
    public bool IsSet = false;
    /// <summary>
    /// Gap from each bone to the next. The last entry has no successor and stays 0.
    /// </summary>
    private float[] StartDistances = null;

    private float sleepTimer;

    [ContextMenu("Set bones to joint corrections")]
    private void SetBones()
    {
        this.Bones.Clear();
        var allRigidbodies = this.GetComponentsInChildren<Rigidbody>();

        foreach (var rigid in allRigidbodies.Where(value => value.gameObject.layer != LayerMask.NameToLayer(PredictCollision)))
        {
            Bones.Add(rigid.gameObject);
        }
    }

    void Awake()
    {
        SetBones();
        foreach (var b in Bones)
        {
            if (b != null)
            {
                var col = b.GetComponentInChildren<Collider>();
                if (col != null)
                {
                    this._bonesColliders.Add(col);
                }
            }
        }

        foreach (var b in Bones)
        {
            if (b.GetComponent<Rigidbody>() != null)
            {
                var rig = b.GetComponent<Rigidbody>();
                if (rig != null)
                {
                    rig.maxAngularVelocity = 10;
                    BonesRigidbodies.Add(rig);
                }
            }
        }

        foreach (var rig in BonesRigidbodies)
        {
            // This overrides the 10 set above, so each bone ends at an angular limit of 0.5.
            rig.maxAngularVelocity = 0.5f;
            rig.maxDepenetrationVelocity = 0.5f;
        }
        SetStartDistances();
    }

    void Start()
    {
        if (this._bonesColliders.Count > 1)
        {
            for (int i = 1; i < this._bonesColliders.Count; i++)
            {
                // Only consecutive colliders in the list stop colliding with each other.
                Physics.IgnoreCollision(this._bonesColliders[i - 1], this._bonesColliders[i]);
            }
        }

        this.BonesRigidbodies.ForEach(value => value.sleepThreshold = SleepTreshold);
    }

    [ContextMenu("Set start distances")]
    public void SetStartDistances()
    {
        StartDistances = new float[Bones.Count];
        for (int i = 0; i < Bones.Count - 1; i++)
        {
            StartDistances[i] = Vector3.Distance(Bones[i].transform.position, Bones[i + 1].transform.position);
        }
        IsSet = true;
    }

    /// <summary>
    /// The first three blocks only log which index or array is out of range. The last block returns
    /// false when the gap is too long or on any exception.
    /// </summary>
    private bool DistanceIsCorrect(int i)
    {
        try
        {
            var p = Bones[i].transform.position;
        }
        catch
        {
            Debug.LogError("Joint correction I: " + i);
        }

        try
        {
            var p = Bones[i + 1].transform.position;
        }
        catch
        {
            Debug.LogError("Joint correction I1: " + (i + 1));
        }

        try
        {
            var p = StartDistances[i];
        }
        catch
        {
            Debug.LogError("Joint correction Distance: " + i);
        }

        try
        {
            if (Vector3.Distance(Bones[i].transform.position, Bones[i + 1].transform.position) > StartDistances[i])
            {
                return false;
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    void Update()
    {
        int i = 0;
        foreach (HingeJoint hj in this.HingeJoints)
        {
            this.Force[i] = hj.currentForce.magnitude;
            i++;
        }
    }

    void FixedUpdate()
    {
        int i = 0;
        foreach (HingeJoint hj in this.HingeJoints)
        {
            this.Force[i] = hj.currentForce.magnitude;
            if (this.Force[i] > this.ForceToCorrect)
            {
                // Uses the rigidbody with the same index as the joint, so the two lists must line
                // up.
                this.BonesRigidbodies[i].AddForce(-hj.currentForce);
                this.BonesRigidbodies[i].velocity = Vector3.zero;
            }
            i++;
        }
    }

    void LateUpdate()
    {
        if (!IsSet)
        {
            return;
        }

        // Walks from the second-to-last bone toward the first, so each bone is placed against a
        // neighbour that is already corrected. A bone 0.8 away from one with a start gap of 0.5 is
        // moved to 0.5 along the same direction. Closer bones are left as they are.
        for (int i = Bones.Count - 2; i >= 0; i--)
        {
            if (!DistanceIsCorrect(i))
            {
                Vector3 distNormal = Bones[i].transform.position - Bones[i + 1].transform.position;
                distNormal = distNormal.normalized;
                Bones[i].transform.position = Bones[i + 1].transform.position + (distNormal * StartDistances[i]);
            }
        }
    }
    public bool IncorrectForceFixed = false;
    public void SetKinematic(bool value)
    {
        foreach (Rigidbody rig in this.BonesRigidbodies)
        {
            rig.isKinematic = value;
        }
    }

    /// <summary>
    /// Tweens sleepTimer from 0 to 1 over one second. On each tween step it wakes any bone that
    /// fell asleep.
    /// </summary>
    public void WakeUpWhenIsSleeping(float value = -1)
    {
        this.sleepTimer = 0;
        var tween = DOTween.To(() => this.sleepTimer, (x) => {
            this.sleepTimer = x;

            foreach (var rigidbody in this.BonesRigidbodies)
            {
                if (rigidbody.IsSleeping())
                {
                    rigidbody.WakeUp();
                }
            }
        }, 1f, 1);
    }
}
