// Stand-in for the PhysSound package's impact-sound component: makes no sound. It lives here because
// TickTock ticks it through the game's own ITicking.
using UnityEngine;

namespace PhysSound
{
    public class PhysSoundObject : MonoBehaviour, ITicking
    {
        public void Tick() { }
    }
}
