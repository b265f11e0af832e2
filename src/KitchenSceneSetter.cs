/*
 * Scene-wide singleton that switches the kitchen between loading and play by toggling configured
 * behaviours and game objects. It applies saved decorations from PlayerStats to each
 * KitchenSceneDecoration on its own GameObject and rebakes reflection probes against a chosen set
 * of renderers. SetKitchen(true) disables the inactive-after-load set and waits until every
 * decoration is applied. Only then does it enable the active-after-load set and lock the cursor.
 * Every frame, Update hides or shows the main camera's view and its AudioListener according to
 * GameManager.DuringGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.PostProcessing;
using LanleTix;

#pragma warning disable 618   // Disable obsolete warnings.

public class KitchenSceneSetter : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; Me falls back to a scene search if it is read before
	/// Awake runs.
	/// </summary>
	private static KitchenSceneSetter me;

	public List<Behaviour> activeAfterLoad;
	public List<Behaviour> inactiveAfterLoad;
	public List<Behaviour> activeDuringLoad;
	public List<GameObject> activeAfterLoadGameObjects;
	public List<GameObject> inactiveAfterLoadGameObjects;
	public List<GameObject> activeDuringLoadGameObjects;

    [HideInInspector]
    [SerializeField]
    private List<Renderer> reflectionRenderers = new List<Renderer>();

	public Camera mainCam;

	private List<KitchenSceneDecoration> kitchenDecoration;

	public static KitchenSceneSetter Me
	{
		get
		{
			if (me == null)
			{
#pragma warning disable 618
				me = FindObjectOfType<KitchenSceneSetter>();
#pragma warning restore 618
			}

			return me;
		}
	}

	public List<KitchenSceneDecoration> KitchenDecoration
	{
		get { return kitchenDecoration; }
	}

	private void Awake()
	{
		me = this;
		// Only decorations on this same GameObject are managed.
		kitchenDecoration = GetComponents<KitchenSceneDecoration>().ToList();
	}

	private void OnDestroy()
	{
		me = null;
	}

	public void SetLoadScreen(bool active, bool generateNewHint = false)
	{
		activeDuringLoad.ForEach(c => c.enabled = active);
		activeDuringLoadGameObjects.ForEach(go => go.SetActive(active));

		if (generateNewHint)
		{
			GUILoad.ShowNewHint();
		}
	}

	public IEnumerator SetKitchen(bool active)
	{
		inactiveAfterLoad.ForEach(c => c.enabled = !active);
		inactiveAfterLoadGameObjects.ForEach(go => go.SetActive(!active));
		// Decorations are applied before the active-after-load objects are switched on, so those
		// objects appear with the saved materials.
		if (active)
			yield return StartCoroutine(SetDecorationCoroutine());

		activeAfterLoad.ForEach(c => c.enabled = active);
		activeAfterLoadGameObjects.ForEach(go => go.SetActive(active));

		if (!active)
		{
			KitchenInput.Me.CursorLocked = false;
			KitchenInput.Me.CursorVisible = true;
			KitchenInput.Me.enabled = false;
		}
		else
		{
			KitchenInput.Me.CursorLocked = true;
			KitchenInput.Me.CursorVisible = false;
			KitchenInput.Me.enabled = true;
		}
        SetMainCameraSeesAnything(active);
	}

    public int GetIDFromReflectionList(GameObject sender)
    {
        // Looks for a renderer on the sender, then its children, then its parents; returns that
        // renderer's index in reflectionRenderers, or -1.
        Renderer rend = sender.GetComponent<Renderer>();
        if (rend == null)
            rend = sender.GetComponentInChildren<Renderer>();
        if (rend == null)
            rend = sender.GetComponentInParent<Renderer>(); 
        if (rend == null)
        {
            Debug.LogError("Sender without render");
            return -1;
        }
        var i = 0;
        foreach (var reflectionRenderer in reflectionRenderers)
        {
            if (reflectionRenderer == rend)
                return i;
            i++;
        }

        return -1;
    }

    public void SetRender(GameObject sender, int position)
    {
        Renderer rend = sender.GetComponent<Renderer>();
        if (rend == null)
            rend = sender.GetComponentsInChildren<Renderer>()[0];

        reflectionRenderers[position] = rend;
    }

	public void ChangeDecoration(KitchenSceneDecoration decoration, int level, Action onComplete)
    {
        // Stores the current slider values under the newly chosen level, then reapplies every
        // decoration, so the slider settings carry over to the new level.
        PlayerStats.Me.currentDecoration[decoration.type] = decoration.Save(level);
        StartCoroutine(SetDecorationCoroutine(onComplete));
    }

    public void SaveDecorations()
    {
        foreach (var decoration in kitchenDecoration)
        {
            PlayerStats.Me.currentDecoration[decoration.type] = decoration.Save();
        }
    }

    private IEnumerator SetDecorationCoroutine(Action onComplete = null)
	{
		foreach (KitchenSceneDecoration.DecorationType t in Enum.GetValues(typeof(KitchenSceneDecoration.DecorationType)))
		{
			// Missing types are filled with the current save of the first decoration of that type,
			// or with null, which SetCoroutine ignores.
			if (!PlayerStats.Me.currentDecoration.ContainsKey(t))
			{
				KitchenSceneDecoration.DecorationLevelSave save = null;

				foreach (var decor in Me.KitchenDecoration)
				{
					if (decor.type == t)
					{
						save = decor.Save();
						break;
					}
				}

				PlayerStats.Me.currentDecoration.Add(t, save);
			}
		}

		foreach (var kd in this.kitchenDecoration)
		{
            // Runs one decoration at a time, each waiting for its own texture rebuild.
            yield return StartCoroutine(kd.SetCoroutine(PlayerStats.Me.currentDecoration[kd.type]));
		}
        if (onComplete != null)
            onComplete();
	}

    public IEnumerator BakeDecorationCoroutine(Action onBakeEnd = null)
    {
        // Remembers which renderers were on, hides all of them except the reflection set and
        // renders each active probe. Then it restores only the renderers that were on before.
        var enabledRenderers = new List<Renderer>();

        var renderers = FindObjectsOfType<Renderer>();
        foreach (var r in renderers)
        {
            if (r.enabled)
                enabledRenderers.Add(r);
            r.enabled = false;
        }

        for (var i = 0; i < this.reflectionRenderers.Count; i++)
        {
            Renderer rr = this.reflectionRenderers[i];
            if (rr != null)
            {
                rr.enabled = true;
            }
        }

        // Two frames pass so the changed renderer states take effect before the probes render.
        yield return null;
        yield return null;

        ReflectionProbe[] reflectionProbes = FindObjectsOfType<ReflectionProbe>();
        foreach (ReflectionProbe refl in reflectionProbes)
        {
            if (refl.isActiveAndEnabled)
            {
                int id = refl.RenderProbe();
                yield return new WaitUntil(() => refl.IsFinishedRendering(id));
            }
        }

        yield return null;
        yield return null;
        
        foreach (var r in enabledRenderers)
        {
            if (r != null)
                r.enabled = true;
        }

        Resources.UnloadUnusedAssets();

        if (onBakeEnd != null)
        {
            onBakeEnd();
        }
    }

	public Texture GetDecorationSprite(String name)
	{
		return AssetBundleManager.Me.LoadAsset<Texture>(AssetBundleType.DECORATIONS, name);
	}

	void Update()
	{
        SetMainCameraSeesAnything(GameManager.DuringGame);
	}

    public void SetMainCameraSeesAnything(bool doesItSee)
    {
        // A near clip plane of 999 culls everything closer than 999 units; 0.01 restores normal
        // viewing. It is assigned only when the value differs.
        float target = doesItSee ? 0.01f : 999f;
        if (this.mainCam.nearClipPlane != target)
        {
            this.mainCam.nearClipPlane = target;
        }

        var al = mainCam.GetComponent<AudioListener>();
        // The listener follows the same flag, so audio is heard only while the camera can see.
        al.enabled = doesItSee;
    }
}
