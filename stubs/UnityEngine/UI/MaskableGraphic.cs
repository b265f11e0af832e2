// Stand-in for UnityEngine.UI.MaskableGraphic (Unity engine): a graphic that masks can clip; flags held.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
