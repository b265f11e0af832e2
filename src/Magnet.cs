using DG.Tweening;
using UnityEngine;

// component that should be given to a fridge magnet
// requires: rigidbody
[RequireComponent(typeof(Rigidbody))]
public class Magnet : MonoBehaviour {
  /// <summary>
  /// Empty; the required Rigidbody is what MagneticSurface makes kinematic.
  /// </summary>
  void Start() {
  }

  // Update is called once per frame
  void Update() {
  }
}
