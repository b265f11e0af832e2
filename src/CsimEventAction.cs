/*
 * Stores a named action as parallel name and value arrays for float and string properties, which
 * are looked up by name. Entry i of each name array pairs with entry i of the matching value
 * array.
 */
using System;

[Serializable]
public class CsimEventAction
{
	public string ActionName;

	public float[] FloatPropertiesValues;
	public string[] StringPropertiesValues;

	public string[] FloatPropertiesNames;
	public string[] StringPropertiesNames;

	public CsimEventAction()
	{
		Initialize ();
	}
	public CsimEventAction(string name)
	{
		Initialize ();
		ActionName = name;
	}
	public void Initialize()
	{
		FloatPropertiesValues = new float[0];
		FloatPropertiesNames = new string[0];
		StringPropertiesNames = new string[0];
		ActionName = string.Empty;
	}

	public string GetStringPropertyValue(string propertyName)
	{
		// A linear scan returns the value for the first matching name. An absent name yields an
		// empty string, and GetFloatPropertyValue likewise yields 0.
		for (int i = 0; i < StringPropertiesNames.Length; i++)
		{
			if (StringPropertiesNames[i].Equals (propertyName)) {
				return StringPropertiesValues [i];
			}
		}
		return string.Empty;
	}

	public float GetFloatPropertyValue(string propertyName)
	{
		for (int i = 0; i < FloatPropertiesNames.Length; i++)
		{
			if (FloatPropertiesNames[i].Equals (propertyName)) {
				return FloatPropertiesValues [i];
			}
		}
		return 0f;
	}
}
