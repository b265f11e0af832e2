/*
 * Drives a group of lights, emissive renderers and reflection probes between a lit and a dark
 * state by tweening them from a Switch's on and off events, and can make the group flicker at
 * random. Awake records each light's intensity and each renderer's emission color as the values
 * that switching on and blinking restore to. Start then registers with the fire manager and hooks
 * the switch events. A group marked broken at start runs a loop that every few seconds picks one
 * light or renderer and runs a short Blink coroutine on it, and TurnedOn gates both the loop and
 * the blink.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

/// <summary>
/// Switch light condition of all attached lights.
/// </summary>
public class LightSwitch : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance: Awake adds the intensity of each non-null light of every group, so
    /// this sums the starting intensities of all groups and is not reset here.
    /// </summary>
    public static float startIntensity = 0;
    /// <summary>
    /// Shared list that Awake appends every non-null light of every group to; nothing here removes
    /// entries.
    /// </summary>
    public static List<Light> allLights = new List<Light>();
    public bool TurnedOn { get; private set; }

    /// <summary>
    /// Pairs a probe with the amount added to its intensity on switch-on and subtracted on
    /// switch-off.
    /// </summary>
    [System.Serializable]
    public class ProbeChange
    {
        public ReflectionProbe probe;
        public float delta;
    }

    public Switch sw;
    public string soundOn;
    public string soundOff;
    
    public List<Renderer> emissiveToChange;
    public List<Light> lightIntensityToChange;
    public List<ProbeChange> probesToChange_;

    public int groupID;
    public float lightChangeTime;
    public float emissiveChangeTime;
    public float probeChangeDelta;
    /// <summary>
    /// Filled in Awake with only the non-null entries; the on and blink paths look up list entries
    /// by key, so an entry added to a list after Awake has no stored value.
    /// </summary>
    private Dictionary<Renderer, Color> emissiveStartValues;
    private Dictionary<Light, float> lightStartValues;

    public int minimumSecondsBetweenBlinks = 5;
    public int maximumSecondsBetweenBlinks = 15;
    public bool brokenAtStart = false;

    /// <summary>
    /// Time before which the blink loop waits; switching on pushes it past the fade-in so a blink
    /// does not start during the fade.
    /// </summary>
    private float nextBlink;
    /// <summary>
    /// The component the latest Blink coroutine works on; starting a new Blink replaces it, which
    /// ends the loop of any older Blink.
    /// </summary>
    private Component currentBlinking;

    void Awake()
    {
        emissiveStartValues = new Dictionary<Renderer, Color>();
        foreach (Renderer r in emissiveToChange)
        {
            if (r != null)
            {
                // Renderer.material gives this renderer its own material instance, so the emission
                // tweens here do not change a shared material.
                emissiveStartValues.Add(r, r.material.GetColor("_EmissionColor"));
            }
        }

        lightStartValues = new Dictionary<Light, float>();
        foreach (Light l in lightIntensityToChange)
        {
            if (l != null)
            {
                lightStartValues.Add(l, l.intensity);
                startIntensity += l.intensity;
                allLights.Add(l);
            }
        }

        // The group starts lit, which lets the blink loop run straight away when brokenAtStart is
        // set.
        TurnedOn = true;
    }

    void Start()
    {
        LanleTix.Singleton<FireManager>.Me.Register(this);
        sw.OnSwitchOn += Sw_OnSwitchOn;
        sw.OnSwitchOff += Sw_OnSwitchOff;

        if (brokenAtStart)
        {
            StartCoroutine(RandomBlinkingTiming());
        }
    }

    private void Sw_OnSwitchOn()
    {
        // While the power is broken, switching on does nothing, so the group stays dark and
        // TurnedOn stays false.
        if (PowerDestruction.Me.Broken)
            return;

        TurnedOn = true;

        // Unless a blink is already scheduled later, the next blink waits for the longer fade; for
        // example emissive 0.5 s and light 1.2 s give now + 1.2 s.
        if (nextBlink < Time.time)
            nextBlink = Time.time + Mathf.Max(emissiveChangeTime, lightChangeTime);

        foreach (Renderer r in emissiveToChange)
        {
            // Fades back to the color stored in Awake; multiplying by white leaves it unchanged.
            r.material.DOColor(Color.white * emissiveStartValues[r], "_EmissionColor", emissiveChangeTime);
        }

        foreach (Light l in lightIntensityToChange)
        {
            l.DOIntensity(lightStartValues[l], lightChangeTime);
        }

        // Probe tweens always last 0.5 s and start from the probe's current intensity, so two on
        // events with no off between them raise it by delta twice.
        foreach (var pcC in probesToChange_)
        {
            // Local copy so each lambda captures its own entry rather than the loop variable.
            var pc = pcC;
            DOTween.To(
                    x => pc.probe.intensity = x,
                    pc.probe.intensity, 
                    pc.probe.intensity + pc.delta, 
                    0.5f);
        }

        if (!string.IsNullOrEmpty(soundOn))
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(soundOn, null, 1f, null, 0f, null, false, false);
        }

        // Reports the lights-off action with false here and with true from Sw_OnSwitchOff.
        LanleTix.Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.LightsTurnOff, false);
    }
    /// <summary>
    /// Has no power check, so switching off always runs; Broke reuses it to darken the group.
    /// </summary>
    public void Sw_OnSwitchOff()
    {
        TurnedOn = false;
        foreach (Renderer r in emissiveToChange)
        {
            r.material.DOColor(Color.black, "_EmissionColor", emissiveChangeTime);
        }

        foreach (Light l in lightIntensityToChange)
        {
            l.DOIntensity(0, lightChangeTime);
        }

        foreach (var pcC in probesToChange_)
        {
            var pc = pcC;
            DOTween.To(
                    x => pc.probe.intensity = x,
                    pc.probe.intensity,
                    pc.probe.intensity - pc.delta,
                    0.5f);
        }

        if (!string.IsNullOrEmpty(soundOff))
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(soundOff, null, 1f, null, 0f, null, false, false);
        }

        LanleTix.Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.LightsTurnOff, true);
    }

    public void Broke()
    {
        Sw_OnSwitchOff();
    }

    /// <summary>
    /// Loops for as long as the component runs; each pass waits until the scheduled time has passed
    /// and the group is on, schedules the next blink, then starts one Blink.
    /// </summary>
    IEnumerator RandomBlinkingTiming()
    {
        // Random.Range with int arguments excludes the maximum, so the defaults 5 and 15 give a
        // whole number of seconds from 5 to 14.
        nextBlink = Time.time + UnityEngine.Random.Range(minimumSecondsBetweenBlinks,
                                                         maximumSecondsBetweenBlinks);

        while (true)
        {
            while (Time.time < nextBlink || !TurnedOn)
            {
                yield return null;
            }

            nextBlink = Time.time + UnityEngine.Random.Range(minimumSecondsBetweenBlinks,
                                                             maximumSecondsBetweenBlinks);

            // Lights and renderers share one index space, lights first; for example 2 lights and 3
            // renderers give a count of 5, index 1 picks the second light and index 3 picks
            // emissiveToChange[1].
            int randomizedIndex = lightIntensityToChange.Count + emissiveToChange.Count;
            // If somehow there are no items to blink.
            if (randomizedIndex == 0)
                break;

            // The index of the item to blink.
            // Note: 0.01f keeps the upper bound of the inclusive float range below the item count.
            randomizedIndex = Mathf.FloorToInt(UnityEngine.Random.Range(0f, randomizedIndex - 0.01f));

            if (randomizedIndex < lightIntensityToChange.Count)
            {
                StartCoroutine(Blink(lightIntensityToChange[randomizedIndex]));
            }
            else
            {
                StartCoroutine(Blink(emissiveToChange[randomizedIndex - 
                                                        lightIntensityToChange.Count]));
            }
        }
    }

    /// <summary>
    /// Flickers one component an even number of times, alternating off and on, so it ends lit; it
    /// stops early when the switch turns off or another Blink takes over currentBlinking.
    /// </summary>
    IEnumerator Blink(Component c)
    {
        currentBlinking = c;

        bool nextOn = false;
        float nextChange = 0;
        // The int overload gives 1 to 4, so there are 2, 4, 6 or 8 toggles.
        int changesLeft = UnityEngine.Random.Range(1, 5) * 2; // always even.

        float changeTime = 0;

        while (currentBlinking == c && TurnedOn)
        {
            while (Time.time < nextChange)
            {
                yield return null;
            }
            if (!TurnedOn)
                break;

            // Each toggle fades over 0.05 to 0.17 s, and the next toggle waits a random 30 to 100
            // percent of that fade.
            changeTime = UnityEngine.Random.Range(0.05f, 0.17f);
            Change(c, nextOn, changeTime);

            nextOn = !nextOn;
            --changesLeft;

            if (changesLeft > 0)
            {
                nextChange = Time.time + changeTime *
                             UnityEngine.Random.Range(0.3f, 1.0f);
            }
            else
            {
                break;
            }
        }

        // Restores the item to on at the end while the switch is on, even after an early stop;
        // Change itself skips this if the group is destroyed.
        if (TurnedOn)
            Change(c, true, changeTime);
    }

    /// <summary>
    /// Tweens one light or renderer to dark, or back to the value stored in Awake, choosing the
    /// path by the component's type.
    /// </summary>
    private void Change(Component c, bool on, float time)
    {
        if (on)
        {
            // If this group is destroyed, stay off.
            if (PowerDestruction.groupIsDestroyed[groupID])
                return;

            if (c is Light)
            {
                Light li = c as Light;
                li.DOIntensity(lightStartValues[li], time);
            }
            else
            {
                Renderer r = c as Renderer;

                // Unity's implicit bool is false for a null or destroyed renderer, and also when
                // the component is not a Renderer.
                if (r)
                {
                    r.material.DOColor(Color.white * emissiveStartValues[r],
                                       "_EmissionColor",
                                       time);
                }
            }
        }
        else
        {
            if (c is Light)
            {
                Light li = c as Light;
                li.DOIntensity(0, time);
            }
            else
            {
                Renderer r = c as Renderer;

                try
                {
                    r.material.DOColor(Color.black, "_EmissionColor", time);
                }
                catch {  }
            }
        }
    }

    /// <summary>
    /// Pairs with the registration in Start.
    /// </summary>
    private void OnDestroy()
    {
        LanleTix.Singleton<FireManager>.Me.Unregister(this);
    }
}
