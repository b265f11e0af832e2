/*
 * Declares the settings and counters for measuring frames per second over half-second periods,
 * with minimum, maximum and average readings exposed read-only.
 */
using UnityEngine;
using LanleTix;

public class FPSMeasureManager : Singleton<FPSMeasureManager>
{
	private const float FpsMeasurePeriod = 0.5f;
	public bool ShowDebug;

	private int _fpsAccumulator;
	private float _fpsNextPeriod;
	private int _fpsCounter;
	private int _currentFps;

	public int MinFps { get; private set; }
	public int MaxFps { get; private set; }
	public int AvgFps { get; private set; }
	bool _canSetCustom;

	public int AvgFrameRange = 60;

	int[] _fpsBuffer;
	int _fpsBufferIndex;

	Coroutine _waitForSeconds;
}
