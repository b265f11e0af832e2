/*
 * Plays a looping frame animation for a cursor built from child Image objects, showing exactly one
 * frame at a time. Reinit collects the frames, skipping any Image with a
 * CustomCursorStaticElement, and works out how long each frame lasts and the length of one full
 * loop. Each Update takes the time since Reinit modulo the loop length, maps it to a frame index,
 * and turns that frame on and all others off. Reinit must run before the first Update, so Start
 * calls it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomCursorDisplay : MonoBehaviour {

	public CustomCursor cursorType;

	/// <summary>
	/// Used for any frame without a positive frame count on a CustomCursorFrame.
	/// </summary>
	public const float defaultFrameTime = 1f / 3;
	/// <summary>
	/// Length of one sub-frame; a CustomCursorFrame with frameCount 6 lasts 6 / 30 = 0.2 s.
	/// </summary>
	public const float subframeTime = 1f / 30;

	private Image[] frames;
	private float[] frameLengths;
	private float allFramesLength = 0;
	private float startTime;
	
	void Start () {
		Reinit();
	}

	public void Reinit()
	{
		// Passing true includes inactive children, which matters because every frame but one is
		// kept inactive.
		this.frames = GetComponentsInChildren<Image>(true).Where(x => x.GetComponent<CustomCursorStaticElement>() == null).ToArray();
		this.frameLengths = new float[this.frames.Length];
		this.allFramesLength = 0;

		for(int i = 0; i < this.frames.Length; i++)
		{
			var frameChange = this.frames[i].GetComponent<CustomCursorFrame>();

			if(frameChange && frameChange.frameCount > 0)
			{
				this.frameLengths[i] = frameChange.frameCount * subframeTime;
			}
			else
			{
				this.frameLengths[i] = defaultFrameTime;
			}

			this.allFramesLength += this.frameLengths[i];
		}

		// Restarting the clock here makes every Reinit begin the animation again from frame 0.
		startTime = Time.time;
	}
	
	void Update ()
	{
		if (this.frames.Length > 1)
		{
			float tolaltime = Time.time - startTime;
			// Example with frames of 1/3 s, 0.1 s and 1/3 s: the loop lasts about 0.767 s, so at
			// 1.0 s elapsed one loop has passed and the time within the loop is about 0.233 s,
			// which is frame 0.
			int loopsCount = (int)(tolaltime / this.allFramesLength);
						
			float currentLoopTime = tolaltime - (loopsCount * this.allFramesLength);
						
			int frameIndex = GetFrameIndexByTime(currentLoopTime);

			for (int i = 0; i < this.frames.Length; i++)
			{
				// SetActive is called only when the state would actually change, so frames already
				// in the right state are left alone.
				if(this.frames[i].gameObject.activeSelf != (i == frameIndex))
				{
					this.frames[i].gameObject.SetActive(i == frameIndex);
				}
			}
		}
		else if (this.frames.Length > 0 && !this.frames[0].gameObject.activeSelf)
		{
			this.frames[0].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Walks the running sum of frame lengths and returns the first frame whose end is past the
	/// given time; 0.4 s in the example above falls after 1/3 s but before 0.433 s, so it gives
	/// frame 1.
	/// </summary>
	private int GetFrameIndexByTime(float currentLoopTime)
	{
		float sumTime = 0f;

		for (int i = 0; i < this.frameLengths.Length; i++)
		{
			sumTime += this.frameLengths[i];

			if(currentLoopTime < sumTime)
			{
				return i;
			}
		}

		// Reached only if the time equals or passes the full loop length, for example through
		// float rounding, and then wraps to the first frame.
		return 0;
	}
}
