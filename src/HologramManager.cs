/*
 * Singleton holding hologram state as public fields: materials, product renderer, current movable,
 * bone bodies, trigger detector and a saved camera pose.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class HologramManager : Singleton<HologramManager>
{
	public Material HologramMaterial;
	public Renderer ProductRenderer;
	public Material ProductMaterial;
    public IMovable CurrentMoveable;
    public List<Rigidbody> Bones;
    public HologramTriggerDetector ProductTrigger;
	public Vector3 StartCameraPosition;
	public Quaternion StartCameraRotation;
	public bool ExitViaSetProduct;
}
