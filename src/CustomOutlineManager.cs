using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomOutlineManager : LanleTix.Singleton<CustomOutlineManager>
{
    /// <summary>
    /// These values are combined bit masks. Container, 50, is 32+16+2, so masks must be tested
    /// bitwise, not with ==.
    /// </summary>
    [Flags]
    public enum Mode
    {
        EmptyHand = 1, //just to empty hand
        Product = 2, //adding product to thin air or something, but happens also when showing products
        Knife = 4,
        Spice = 8, //used when you should only show spices
        /// <summary>
        /// 22 is 16+4+2.
        /// </summary>
        Bottle = 22,
        Container = 50, //used when you should only show containers, on purpouse it has 32 (delete knife) + 16 (important for carrot) + 2 (just to cut)
        Other = 100, //this has nothing to do with any of those...
        /// <summary>
        /// 296 is 256+32+8.
        /// </summary>
        MixContainer = 296,
        /// <summary>
        /// 598 is 512+64+16+4+2.
        /// </summary>
        BakeTray = 598,
        /// <summary>
        /// 1298 is 1024+256+16+2.
        /// </summary>
        FryerContainer = 1298
    }

    [Header("All Outlines (first is default)")]
    public List<Material> Outlines;
    [Header("Hologram material")]
    public Material Hologram;

    [Header("Actual Mode")]
    public Mode CurrentMode;
     
    public void SetCurrentMode(IMovable picked)
    {
        if (picked == null) 
        {
            CurrentMode = Mode.EmptyHand;
        }
        else if (picked is ProductPart)
        {
            CurrentMode = Mode.Product;
        }
        else if (picked is Container)
        {
            // Subclasses are checked before the plain Container fallback, so the most specific
            // mode wins.
            if (picked is MixContainer)
            {
                CurrentMode = Mode.MixContainer;
            }
            else if (picked is BakeTrayContainer)
            {
                CurrentMode = Mode.BakeTray;
            }
            else if(picked is FryerContainer)
            {
                CurrentMode = Mode.FryerContainer;
            }
            else
            {
                CurrentMode = Mode.Container;
            }
        }
        else if (picked is KnifeBetter)
        {
            CurrentMode = Mode.Knife;
        }
        else if (picked is InfiniteSpiceProduct)
        {
            CurrentMode = Mode.Spice;
        }
        else if (picked is InfiniteFluidProduct)
        {
            CurrentMode = Mode.Bottle;
        }
        else 
        {
            CurrentMode = Mode.Other;
        }
    }
}
