/*
 * A sprinkler that FireManager activates to play particles and a sound for a given time, counting
 * down in a coroutine before it shuts off. Its trigger stops the fire of any ThermalAreaChecker
 * trigger collider it touches. Its state, including the remaining countdown, can be captured in a
 * FireStopSave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class FireSprinkler : MonoBehaviour
{
    public bool SprinklerActive { get; set; }
    public int id;

    /// <summary>
    /// Seconds left before the sprinkler shuts off. StopSprinkler sets and counts it down, and
    /// SaveYourself copies it.
    /// </summary>
    private float remainingTime;
    public ParticleSystem particles;

    private void Start()
    {
        FireManager.Me.Register(this);
    }

    private void OnDestroy()
    {
        FireManager.Me.Unregister(this);
    }

    /// <summary>
    /// Stops the fire on contact whether or not SprinklerActive is set.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger)
        {
            var heatChecker = other.gameObject.GetComponent<ThermalAreaChecker>();
            if (heatChecker != null)
            {
                heatChecker.StopFire();
            }
        }        
    }

    private void OnDisable()
    {
        DeactivateSprinkler();
    }

    public void ActivateSprinkler(float time)
    {
        // If any step throws, the flag is reset, so FireManager tries to activate the sprinkler
        // again on a later frame.
        try
        {
            SprinklerActive = true;
            if (particles != null)
            {
                particles.Play();
            }
            else
            {
                Debug.LogWarning("No particles assigned");
            }

            MasterAudio.PlaySound3DAtTransformAndForget("Sprinklers", transform);
            
            StartCoroutine(StopSprinkler(time));
        }
        catch
        {
            SprinklerActive = false;
        }
    }

    public void DeactivateSprinkler()
    {
        SprinklerActive = false;

        MasterAudio.FadeOutSoundGroupOfTransform(transform, "Sprinklers", 1f);

        if (particles != null)
        {
            particles.Stop();
        }
        else
        {
            Debug.LogWarning("No particles assigned");
        }
    }

    /// <summary>
    /// Waits one frame before setting the countdown, so on the activation frame remainingTime still
    /// holds its previous value. Example: a time of 5 at 60 fps ends after about 300 frames plus
    /// one.
    /// </summary>
    IEnumerator StopSprinkler(float time)
    {
        yield return null;
        remainingTime = time;
        while (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;
            yield return null;
        }
        DeactivateSprinkler();
    }

    public ISaveable SaveYourself()
    {
        var saveItem = new FireStopSave();
        saveItem.id = id;
        saveItem.active = SprinklerActive;
        saveItem.time = remainingTime;
        return saveItem;
    }

    public class FireStopSave : ISaveable
    {
        public int id;
        public bool active;
        public float time;

        public void AfterLoad()
        {

        }

        public void BeforeSave()
        {

        }

        /// <summary>
        /// Reports no binary payload: it returns false with null data and int.MinValue as the id.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }
}
