/*
 * Raises a hint when something on the "Player" layer enters this object's required collider.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Collider))]
public class HintorialTrigger:MonoBehaviour
{
    public HintorialType type;
    public HintorialArgs args;

    private Collider c;
    public bool Enabled
    {
        get
        {
            // Enabled is the collider's state, so disabling it stops the trigger events.
            return this.c.enabled;
        }
        set
        {
            this.c.enabled = value;
        }
    }
    void Awake()
    {
        this.c = GetComponent<Collider>();
    }
    void Start()
    {
        // Runs in Start, after Awake has cached the collider that SetTrigger will toggle.
        LanleTix.Singleton<Hintorial>.Me.Register(this.type, this);
    }
    private void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            LanleTix.Singleton<Hintorial>.Me.Raise(this.type, this.args);
        }
    }
}
