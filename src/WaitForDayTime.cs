/// <summary>
/// Finishes once TimeManager reports the day time stored in the float property F_dayTimeToWaitFor,
/// checking again on each Update call.
/// </summary>
public class WaitForDayTime : BaseCsimEventAction
{
	public DayTimeType F_dayTimeToWaitFor;
	public WaitForDayTime(){}

	public override void Initialize(CsimEventAction cEvent)
	{
		// The float is truncated to int and then cast to the enum, so 2.0 maps to the enum value
		// 2.
		F_dayTimeToWaitFor = (DayTimeType)(int)cEvent.GetFloatPropertyValue ("F_dayTimeToWaitFor");
		base.Initialize (cEvent);
	}

	public override void EndAction(){
		IsFinished = true;
		base.EndAction();
	}

	public override void Update(float pTime)
	{
		if (TimeManager.Me.GetCurrentDayTime == F_dayTimeToWaitFor){
			EndAction ();
		}
	}
}
