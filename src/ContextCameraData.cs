/*
 * Serializable camera placement settings: a shared base with a flexibility flag, an anchor
 * transform and sizes, plus variants keyed to one object type or one object group that add a fixed
 * camera point.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseContextCameraData {
    public bool IsFlexible;
    public Transform CameraPosition;
    public float Height;
    public float Width;
    public float Distance;
    public float SliderValue;
}

[Serializable]
public class ContextTypeCameraData : BaseContextCameraData {
    public ContextObjectsTypes Type;
    public Transform CameraPoint;
}

[Serializable]
public class ContextGroupCameraData : BaseContextCameraData {
    public ContextObjectsGroups Group;
    public Transform CameraPoint;
}
