using System;
using UnityEngine;

/// <summary>
/// A gaming platform implementation as GamingPlatformManager drives it.
/// </summary>
public interface IGamingPlatformInterfaceWithSubsystems : IGamingPlatformSubsystems, IGamingPlatformSystem
{
    event Action<ConnectionState> ConnectionStateChanged;

    /// <summary>
    /// True once Initialize has succeeded.
    /// </summary>
    bool Initialized { get; }

    GamingPlatformType GetPlatformType();

    /// <summary>
    /// Moves objects a platform plugin created into parent, so they live as long as the manager.
    /// </summary>
    void ReparentObjectsCreatedByPlugins(Transform parent);
}
