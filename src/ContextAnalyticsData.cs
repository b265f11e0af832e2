/*
 * Bundles a source object, a destination object and a float time into one record whose values can
 * be set only by the constructor.
 */
using UnityEngine;

public class ContextAnalyticsData : MonoBehaviour {
	public ContextAnalyticsData(ContextObjectData scrData, ContextObjectData destData, float time) {
		this.SrcData = scrData;
		this.DestData = destData;
		this.Time = time;
	}

	public ContextObjectData SrcData { get; private set; }
	public ContextObjectData DestData { get; private set; }
	public float Time { get; private set; }
}
