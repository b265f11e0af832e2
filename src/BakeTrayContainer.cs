using UnityEngine;

/// <summary>
/// Tray on the oven (put there and taken from the oven)
/// </summary>
public class BakeTrayContainer : Container {

}
