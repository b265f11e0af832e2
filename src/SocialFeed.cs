/*
 * Serializable tables that group social post types by social group, each type with a feed count
 * and a 0-1 pick chance defaulting to 0.8.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SocialFeed
{
    public ESocialGroup eSocialGroup;
    public List<SocialTypes> socialTypes;
}

[Serializable]
public class SocialTypes
{
    public Recipe.ESocialType eSocialType;
    public int feedCount;
    [Range(0, 1f)]
    public float chanceToPick = 0.8f;
}
