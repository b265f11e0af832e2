/*
 * Hand blender tool. While it is held, the alternate click toggles blending. A toggle tweens the
 * blade spin speed up or down, swaps the click and loop sounds, and drives controller vibration.
 * Dropping it sets a flag that makes the following move end tilt the tool.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Blender : MovableTool, IProductPartMixer
{
    public bool active;
    public bool MixActive
    {
        get
        {
            return this.active;
        }
    }

    public MixerBlades blades;
    public float bladesSpeed, bladesStartTime;
    private Quaternion myStartRotarion;
    private bool isDroping = false;

    public LayerMask raySpawnLayer, rayNonIgnoreLayer;

    public override void Awake()
    {
        base.Awake();
        myStartRotarion = transform.rotation;
    }

    /// <summary>
    /// Degrees per frame that the blades turn about their local forward axis. It is written only by
    /// the DOTween tweens in StartBlend and StopBlend, so spin-up and spin-down each take
    /// bladesStartTime seconds.
    /// </summary>
    float bladesCurrentSpeed;
    public override void Update()
    {
        if (GameManager.Paused)
            return;
    
        base.Update();
        if (KitchenInput.IsInPlayerHand(this))
        {
            if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH))
            {
                if (!active)
                {
                    StartBlend();
                }
                else
                {
                    StopBlend();
                }
            }
        }

        // Runs on every unpaused frame, held or not, so the blades keep coasting while a stop
        // tween winds the speed down to zero.
        blades.transform.Rotate(Vector3.forward,bladesCurrentSpeed,Space.Self);

      
        // Vibration is strong only while the blades are cutting something, and only for the
        // player's active movable. StopBlend sends zero to end it.
        if (active && Player.Me.ActiveMovable == this)
            LanleTix.Singleton<KitchenInput>.Me.ForceFeedbackVibration(blades.CutsStuff ? 0.5f : 0f, 0.4f);
    }


    public void StartBlend()
    {
        active = true;
        DOTween.To(x => bladesCurrentSpeed = x, bladesCurrentSpeed, bladesSpeed, bladesStartTime);
   
        // Sounds already on this transform are stopped first, so the switch click and the new loop
        // don't overlap the previous loop.
        MasterAudio.StopAllSoundsOfTransform(transform);
        MasterAudio.PlaySound3DFollowTransform("Light_Switch_Up_Click", transform);
        MasterAudio.PlaySound3DFollowTransform("Hand_Blender", transform, 1, null, 0, "SFX_Hand_Blender_LOOP");
    }

    public void StopBlend()
    {
        active = false;
        DOTween.To(x => bladesCurrentSpeed = x, bladesCurrentSpeed, 0, bladesStartTime);

        MasterAudio.StopAllSoundsOfTransform(transform);
        MasterAudio.PlaySound3DFollowTransform("Light_Switch_Down_Click", transform);
        MasterAudio.PlaySound3DFollowTransform("Blender_End", transform);
        LanleTix.Singleton<KitchenInput>.Me.ForceFeedbackVibration(0);
    }

    public override void OnLeftClick()
    {
        base.OnLeftClick();
    }

    public override SpawnPoint OnDrop(SpawnPoint where)
    {
        // Marks that the next OnMoveEnd comes from a drop, so only drops tilt the tool.
        isDroping = true;
        return base.OnDrop(where);
    }

    public override void OnMoveEnd(SpawnPoint to, Vector3 offset)
    {
        base.OnMoveEnd(to, offset);

        if (isDroping)
        {
            isDroping = false;

            // Builds an Euler target from the camera's right vector scaled by 45, then rotates
            // locally to its negation over 0.3 seconds once the move has ended.
            Vector3 offsetRot = Camera.main.transform.right * 45;
            offsetRot.y = transform.localRotation.y;
            transform.DOLocalRotate(-offsetRot, 0.3f);
        }
    }
}
