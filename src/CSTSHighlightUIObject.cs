/*
 * Holds a list of target images and an on/off flag, and exposes the serialized atFinale as
 * AtFinale; Apply performs no action.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CSTSHighlightUIObject : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    [SerializeField]
    private bool atFinale;
    
    [SerializeField]
    private List<Image> targets;

    [SerializeField]
    private bool onOff = true;

    public bool AtFinale => atFinale;

    public void Apply()
    {

    }
}
