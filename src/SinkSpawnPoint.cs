/*
 * A SpawnPoint with no members of its own; all its behaviour is inherited.
 */
using UnityEngine;

public class SinkSpawnPoint : SpawnPoint
{
   
}
