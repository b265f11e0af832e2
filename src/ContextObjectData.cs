/*
 * Scene component that describes one context object: its type, flag groups, clickable colliders
 * and camera settings per type and per group. On Start it registers itself with the
 * ContextStrategyController singleton. The other methods edit the two camera settings lists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ContextObjectData : MonoBehaviour
{
    public ContextObjectsTypes Type;
    public ContextObjectsGroups Groups;
    public List<Collider> ClickableCollider;
    public List<Collider> InvertedClickableCollider;
    public Transform StartObjectPosition;
    public Transform DefaultCameraSettings;
    public List<ContextTypeCameraData> CameraTypeSettings;
    public List<ContextGroupCameraData> CameraGroupsSettings;

    private void Start()
    {
        RegisterContextObject();
    }

    private void RegisterContextObject()
    {
        LanleTix.Singleton<ContextStrategyController>.Me.AddContextObjects(this);
    }

    public void AddNewCameraTypeSettings()
    {
        // The lists are created on first add, so the add methods also work on a fresh component.
        if (CameraTypeSettings == null)
            CameraTypeSettings = new List<ContextTypeCameraData>();
        CameraTypeSettings.Add(new ContextTypeCameraData());
    }

    public void AddNewCameraGroupsSettings()
    {
        if (CameraGroupsSettings == null)
            CameraGroupsSettings = new List<ContextGroupCameraData>();
        CameraGroupsSettings.Add(new ContextGroupCameraData());
    }

    public void RemoveTypeSettings(int index)
    {
        // Throws on an index outside the list.
        CameraTypeSettings.RemoveAt(index);
    }

    public void RemoveGroupSettings(int index)
    {
        CameraGroupsSettings.RemoveAt(index);
    }

    /// <summary>
    /// Drops duplicate entries and keeps the first one for each Type or Group, in list order, so
    /// [t1, t2, t1'] becomes [t1, t2].
    /// </summary>
    public void CheckCorrectness()
    {
        CameraTypeSettings =
            CameraTypeSettings.GroupBy(value => value.Type).Select(value => value.First()).ToList();
        CameraGroupsSettings = CameraGroupsSettings.GroupBy(value => value.Group).Select(value => value.First())
            .ToList();
    }

    public override string ToString()
    {
        return $"[{gameObject.name} - {Type} - {Groups}]";
    }
}
