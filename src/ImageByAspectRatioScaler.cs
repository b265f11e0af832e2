/*
 * Scales its object up on screens wider than MinimumScalingAspect and otherwise keeps the scale
 * captured in Awake. Scale runs on enable, then every frame or every real-time second depending on
 * Frequency.
 */
using UnityEngine;
using System.Collections;

public class ImageByAspectRatioScaler : MonoBehaviour
{
    public enum FrequencyType
    {
        EveryFrame,
        EverySecond
    }

    public FrequencyType Frequency;
    public float MinimumScalingAspect = 16.0f / 9.0f;
    public float StartScale = 1f;
    private void Awake()
    {
        // Awake replaces any inspector value with the transform's current x scale.
        StartScale = transform.localScale.x;
    }

    private void Start()
    {
        StartCoroutine(Loop());        
    }

    private void OnEnable()
    {
       Scale();
    }

    public void Scale()
    {
        // Не совершаем операций в случае, когда текущее соотношение сторон меньше или равно минимальному.
        float cam = (float)Screen.width / (float)Screen.height;
        if (cam <= MinimumScalingAspect) { transform.localScale = new Vector3(StartScale, StartScale, 1); }

        // Пропорционально изменяем масштаб изображения на основе текущего соотношения сторон.
        else 
        { 
            // For example, a 2:1 screen with the 16:9 minimum and StartScale 1 gives 2 / 1.778 =
            // 1.125.
            float ins = StartScale * (cam / MinimumScalingAspect);
            transform.localScale = new Vector3(ins, ins, 1); 
        }
    }

    private IEnumerator Loop()
    {
        while (true)
        {
            Scale();

            if (Frequency == FrequencyType.EveryFrame) { yield return new WaitForEndOfFrame(); }
            else { yield return new WaitForSecondsRealtime(1f); }
        }
    }
}
