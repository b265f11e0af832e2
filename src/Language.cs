/*
 * Serializable entry holding one language's ID and its various names.
 */
using System;
using UnityEngine;


[Serializable]
public class Language {
	public int ID;
	public string CommonName;
	public string NativeName;
	public string SteamName;
	public SystemLanguage SystemName;
}
