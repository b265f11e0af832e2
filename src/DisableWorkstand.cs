/*
 * Declares an event action holding a WorkStand reference; it overrides nothing, so it runs the
 * base action lifecycle.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class DisableWorkstand : BaseCsimEventAction
{
    public WorkStand workstandToDisable;

}
