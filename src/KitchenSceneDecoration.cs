/*
 * Describes one decoratable kitchen surface and its selectable material levels. Each
 * DecorationLevel resolves its material lazily from a direct reference or an asset bundle and
 * exposes float properties, named in sliders and addressed by index. These are saved to and
 * restored from DecorationLevelSave lists. SetCoroutine applies a save by selecting the level and
 * restoring its sliders. It waits for any procedural texture rebuild, then assigns the material to
 * every listed renderer. Save records the current level's index and slider values.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.PostProcessing;
using LanleTix;
#pragma warning disable 618   // Disable obsolete warnings.

public class KitchenSceneDecoration : MonoBehaviour
{
	public enum DecorationType
	{
		WALL_0,
		WALL_1,
		WALL_2,
		FLOOR,
		CEILING,
		BEAMS,
	}

	#region Nested type: DecorationLevel

	[Serializable]
	public class DecorationLevel
	{
		public String materialFromResources = null;
		public String TextureName;
		public Material materialDirect = null;
        private Material material = null;
		public int ID = 0;
		public int Price = 1000;
		public string LocKey;
        public bool flamable = false;
        /// <summary>
        /// Scales Price by the BetterDecorationPrices skill multiplier and rounds it; for example,
        /// 1000 at 0.85 gives 850.
        /// </summary>
        public int RealPrice
        {
            get
            {
                return Mathf.RoundToInt(Price * SkillSystem.GetSkill<BetterDecorationPrices>().GetMultipler());
            }
        }

		/// <summary>
		/// Slider indices map to these property names. GetSlider returns 0 for an index past the
		/// end, while SetSlider expects an index below sliders.Count.
		/// </summary>
		private List<String> sliders = new List<string>();
        public Material Material
        {
            get
            {
                // Resolution order: cached value, then materialDirect, then a ProceduralMaterial,
                // then a plain Material named materialFromResources. A found material is cached,
                // but a miss is logged and retried on the next access.
                if (material == null)
                {
					if (materialDirect)
					{
						material = materialDirect;
					}
                    if (material == null)
                        material = AssetBundleManager.Me.
                            LoadAsset<ProceduralMaterial>(AssetBundleType.DECORATIONS, materialFromResources);
                    if (material == null)
                        material = AssetBundleManager.Me.
                            LoadAsset<Material>(AssetBundleType.DECORATIONS, materialFromResources);

                    if (material == null)
                    {
                        Debug.LogError("Missing material: " + materialFromResources);
                    }
                }

                return material;
            }

            set { this.material = value; }
        }

        public float GetSlider(int slider)
        {
            if (sliders.Count > slider)
            {
                if (Material is ProceduralMaterial)
                    return ((ProceduralMaterial) Material).GetProceduralFloat(sliders[slider]);
                else
                    return Material.GetFloat(sliders[slider]);
            }
            else
                return 0f;
        }

		public bool SetSlider(int slider, float value, bool synchrousBuild)
		{
            var needRebake = false;
			if (Material is ProceduralMaterial)
			{
                // Reads the old value before setting, so the method returns true only when a
                // procedural value really changed; plain materials always return false.
                needRebake = ((ProceduralMaterial)Material).GetProceduralFloat(sliders[slider]) != value;
				((ProceduralMaterial)Material).SetProceduralFloat (sliders[slider], value);
                if (synchrousBuild)
				    ((ProceduralMaterial)Material).RebuildTexturesImmediately ();
			}
			else
				Material.SetFloat(sliders[slider], value);
            return needRebake;
		}

        /// <summary>
        /// Sets the value without a synchronous build, then starts an asynchronous rebuild and
        /// yields each frame until it finishes. The callback fires only for procedural materials.
        /// </summary>
        public IEnumerator SetSliderAndRebuild(int slider, float value, Action OnRebuildComplete = null)
        {
            SetSlider(slider, value, false);
            if (Material is ProceduralMaterial)
            {
                ProceduralMaterial m = ((ProceduralMaterial)Material);
                m.RebuildTextures();
                while (m.isProcessing)
                {
                    yield return null;
                }

                if (OnRebuildComplete != null)
                    OnRebuildComplete();
            }
        }

        public DecorationLevelSave Save()
        {
            // Writes one float per slider name, in order; level stays 0 and color stays -1 for the
            // caller to set.
            var save = new DecorationLevelSave();
            save.sliders = new List<float>();
            foreach (var slider in sliders)
            {
                if (Material is ProceduralMaterial)
                    save.sliders.Add(((ProceduralMaterial)Material).GetProceduralFloat(slider));
                else
                    save.sliders.Add(Material.GetFloat(slider));
            }

            return save;
        }

        public IEnumerator LoadCoroutine(DecorationLevelSave save)
        {
            var needRebake = false;
            // Save values are applied by index, and one rebuild is run after all of them rather
            // than one per slider.
            for (var i = 0; i < save.sliders.Count; i++)
            {
                if (SetSlider(i, save.sliders[i], false))
                {
                    needRebake = true;
                }
            }

            if (Material is ProceduralMaterial && needRebake)
            {
                ProceduralMaterial m = ((ProceduralMaterial)Material);
                m.RebuildTextures();
                while (m.isProcessing)
                {
                    yield return null;
                }
            }

        }
    }

	#endregion

    [Serializable]
    public class DecorationLevelSave
    {
        public int level;
        public int color = -1;
        public List<float> sliders;
    }

    private DecorationLevel currentLevel;
	public Camera previewCamera;
	public DecorationType type;
	public List<Renderer> renderers;
	public List<DecorationLevel> levels;

    public DecorationLevel CurrentLevel
    {
        get
        {
            // Defaults to the first level when none has been chosen, and stays null if levels is
            // empty.
            if (currentLevel == null)
            {
                if (levels.Count > 0)
                    currentLevel = levels[0];
            }
            return currentLevel;
        }
        private set { this.currentLevel = value; }
    }

    public int DecorationIndex(DecorationLevel level)
	{
		return levels.IndexOf(level);
	}

    public IEnumerator SetCoroutine(DecorationLevelSave save)
    {
        // A null save or an out-of-range level index is ignored, leaving the current level and the
        // renderers unchanged.
        if (save != null && this.levels.Count > save.level)
        {
            CurrentLevel = levels[save.level];

            if (type == DecorationType.FLOOR)
            {
                // Only the floor passes its level's flamable flag on to FireManager.
                FireManager.Me.FloorIsBurnable = levels[save.level].flamable;
            }

            // The sliders are restored and any rebuild is finished before the material reaches the
            // renderers.
            yield return StartCoroutine(CurrentLevel.LoadCoroutine(save));

            foreach (var renderer in renderers)
            {
				Material previousMaterial = renderer.material;
				
				// For the "StandardWithMask" shader, the stain opacity and stain mask map are
				// copied from the renderer's previous material, so existing stains carry over to
				// the new level.
				if (levels[save.level].Material.shader.name == "StandardWithMask")
				{
					var mat = new Material(renderer.material);
					renderer.material = levels[save.level].Material;
					renderer.material.SetFloat("_StainOpacity",mat.GetFloat("_StainOpacity"));
					renderer.material.SetTexture("_StainMaskMap",mat.GetTexture("_StainMaskMap"));
                    }
				else
				{
					renderer.material = levels[save.level].Material;
				}
            }
        }
    }

	/// <summary>
	/// Returns mFirst unchanged; mSecond is not read.
	/// </summary>
	public Material CloneMaterialProperties(Material mFirst, Material mSecond)
	{
		return mFirst;
	}

    /// <summary>
    /// Takes the current level's slider values but labels them with the given level index.
    /// </summary>
    public DecorationLevelSave Save(int level)
    {
        var save = Save();
        save.level = level;
        return save;
    }

    public DecorationLevelSave Save()
    {
        var s = CurrentLevel.Save();
        // CurrentLevel on the line above has already filled currentLevel, so IndexOf finds it
        // whenever levels is non-empty.
        s.level = levels.IndexOf(currentLevel);
        return s;
    }

}
