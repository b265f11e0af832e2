/*
 * Movable reward object whose texture shows a prize level. It has a nested save type that
 * recreates it from an asset bundle on load. SetPrizeType picks a texture from textures and
 * remembers the index, so RewardSave can store it.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleTix;
using UnityEngine.UI;

public class Reward : DummyMovable, IInstantiable<Reward>
{
    public List<Texture2D> textures;
    public Text myText;

    MeshRenderer myRenderer;

    int currentTextureID = 0;

    public override void Awake()
    {
        base.Awake();

        myRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
    }
    /// <summary>
    /// Clones this whole GameObject and returns the Reward component on the copy.
    /// </summary>
    public Reward GetInstance()
    {
        Reward result;
        result = Instantiate(gameObject).GetComponent<Reward>();
        return result;
    }

    public override MovableSave SaveYourself()
    {
        return new RewardSave().Set(this);
    }

    public void OnCreate(SpawnPoint where)
    {
    }

    /// <summary>
    /// A level that is not below textures.Count is ignored, keeping the current texture and index.
    /// Example: with 3 textures, level 3 does nothing.
    /// </summary>
    public void SetPrizeType(int prizeLevel)
    {
        if (textures.Count > prizeLevel)
        {
            currentTextureID = prizeLevel;
            myRenderer.material.SetTexture("_MainTex", textures[prizeLevel]);
        }
    }

    public class RewardSave : MovableSave
    {
        public int id;
        public int texID;
        public override MovableSave Set(IMovable movable)
        {
            base.Set(movable);
            var reward = (Reward)movable;

            id = reward.id;
            texID = reward.currentTextureID;

            return this;
        }

        /// <summary>
        /// Loads the prefab by assetId, then restores the texture, id and transform. Instantiate
        /// runs Awake on an active copy, so myRenderer is set before SetPrizeType. A missing prefab
        /// logs an error and returns null.
        /// </summary>
        public override IMovable AfterLoadMovable()
        {
            GameObject prefab = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.REWARDS, assetId.ToString());
            if (prefab != null)
            {
                Reward reward = Instantiate(prefab).GetComponent<Reward>();
                reward.SetPrizeType(texID);
                reward.id = id;

                reward.transform.position = position;
                reward.transform.rotation = rotation;
                reward.transform.localScale = scale;

                return reward;
            }
            else
            {
                Debug.LogError("LOAD: Missing ProductPart " + movableId + " " + assetId);
                return null;
            }
        }
    }
}
