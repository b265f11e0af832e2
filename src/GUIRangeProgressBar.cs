/*
 * A progress bar over a range of values. Fill stores the range and value, works out the fraction,
 * then updates the image fill and the optional text.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class GUIRangeProgressBar : MonoBehaviour {
    [SerializeField]
    [FormerlySerializedAs("progressMask")]
    protected Image progress;
    [SerializeField]
    protected Text progressText;
    public bool percentText;

    public float Start { get; protected set; }
    public float End { get; protected set; }

    public float Value { get; protected set; }
    public float Progress { get; protected set; }

    protected void Awake() {
        // These limits make the first real Fill call differ from the stored values, so it always
        // redraws.
        Start = int.MinValue;
        End = int.MaxValue;
    }

    public void CalculateProgress() {
        float progress = 0;
        // An empty or reversed range counts as full; otherwise the result is clamped to 0..1, for
        // example 100..200 with value 150 gives 0.5.
        if (End <= Start) {
            progress = 1;
        } else {
            progress = (Value - Start) / (End - Start);
            if (progress < 0) {
                progress = 0;
            } else if (progress > 1) {
                progress = 1;
            }
        }
        Progress = progress;
    }

    public void UpdateProgressText() {
        if(progressText != null) {
            if(percentText) {
                // The percentage is Value over End, not over the range, so 150 in 100..200 shows
                // "75%".
                progressText.text = Mathf.RoundToInt(Value / End * 100).ToString() + "%";
            } else {
                progressText.text = Value + " / " + End;
            }
        }
    }

    public virtual void Fill(float start, float end, float value) {
        // Nothing is redrawn when the range and value are unchanged.
        if (Start != start || End != end || Value != value) {
            Start = start;
            End = end;
            Value = value;

            CalculateProgress();
            UpdateFill();
            UpdateProgressText();
        }
    }

    public virtual void UpdateFill() {
        progress.fillAmount = Progress;
    }
}
