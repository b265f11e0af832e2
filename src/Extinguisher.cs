/*
 * An extinguisher that alt-click toggles between armed and idle while it is in the player's hand;
 * while armed it sprays for as long as the left button is held. Arming blocks putting it down and
 * makes OnDrop refuse. Disarming, throwing, or leaving a spawn point turns the spray off. The
 * spray state drives the stopFire object, particle emission, a following sound and a tweened
 * trigger rotation.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class Extinguisher : DummyMovable
{
    private bool active = false;
    private bool leftKey = false;

    public GameObject stopFire;
    public ParticleSystem particles;
    public Transform trigger;
    public Vector3 triggerStartRot;
    public Vector3 triggerEndRot;

 

    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            // Assigning the current value again does nothing, so sounds and crossfades fire only
            // on a real change.
            if (active != value)
            {
                active = value;

                BlockPuttingDown = active;

                // Passes 0 to the action crossfade when arming and 1 when disarming.
                AnimationController.CrossFade(MovableAnimationType.ACTION, active ? 0 : 1);

                if(!active)
                {
                    Set(false);
                    MasterAudio.PlaySound3DAtTransform("ExtinguisherPinWithDelay", null);
                }
                else
                {
                    MasterAudio.PlaySound3DAtTransform("ExtinguisherPin", null);
                }

                KitchenInput.Me.EnableClick();
            }
        }
    }

    public bool StopFireActive { get { return stopFire.activeSelf; } }

    public override void OnMoveEnd(SpawnPoint to, Vector3 offset)
    {
        base.OnMoveEnd(to, offset);
        
        if(to == Player.Me.HandSpawnPoint)
        {
            transform.rotation = Player.Me.HandSpawnPoint.transform.rotation;
        }    
    }

    public override void Update()
    {
        if (GameManager.Paused)
            return;

        base.Update();

        if (KitchenInput.IsInPlayerHand(this) && JoyfulInput.GetButtonDown("AltClick"))
        {
            Active = !Active;
        }

        if (Active)
        {
            // Comparing against the previous state means Set runs only on the frames where the
            // button goes down or up, not on every frame it is held.
            bool oldLeftKey = leftKey;

            if (JoyfulInput.GetButtonDown("LeftClick"))
            {
                leftKey = true;
              
            }
            if (JoyfulInput.GetButtonUp("LeftClick"))
            {
                leftKey = false;
            }
            if(leftKey != oldLeftKey)
            {
                Set(leftKey);
            }
        }
    }

    void Set(bool s)
    {
        stopFire.SetActive(s);
        
        particles.EnableEmission(s);
        
        if (s)
        {
            MasterAudio.PlaySound3DFollowTransform("Fire_Extinguisher_Audio", transform);
            // Killing running tweens first lets a quick press and release reverse the 0.3 second
            // trigger rotation without two tweens competing.
            trigger.DOKill();
            trigger.DOLocalRotate(triggerEndRot, 0.3f);
        }
        else
        {
            MasterAudio.StopAllSoundsOfTransform(transform);
            trigger.DOKill();
            trigger.DOLocalRotate(triggerStartRot, 0.3f);
        }
    }

    public override SpawnPoint OnDrop(SpawnPoint where)
    {
        if(Active)
        {
            return null;
        }

        return base.OnDrop(where);
    }

    public override void OnThrow()
    {
        base.OnThrow();
        Set(false);
    }

    public override void UnRegisterFromSpawnPoint()
    {
        // Disarming before unregistering stops the spray and releases the put-down block.
        if (Active)
            Active = false;

        if (OwnerSpawnPoint is ExtinguisherSpawnPoint)
            MasterAudio.PlaySound("ExtinguisherPick");

        base.UnRegisterFromSpawnPoint();
    }


}
