using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stand for a plate which represents, in this case, a skillet only
/// </summary>
public class BurnContainer : Container {
}
