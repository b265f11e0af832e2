/*
 * A Magnet subclass that also holds an achievement string and a texture.
 */
using UnityEngine;

public class FridgeMagnet : Magnet {
	private string achievement;
	private Texture tex;
}
