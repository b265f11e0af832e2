/*
 * Shows an experience value in a row that fades in. Toggle switches the row on or off with alpha
 * reset to 0, FadeIn tweens it to full over fadeDuration, and Visible is true once alpha reaches
 * 0.5.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GUIExpNameValuePair : MonoBehaviour
{
    [SerializeField] CanvasGroup fader;
    [SerializeField] float fadeDuration;

    [SerializeField] Text txtName;
    [SerializeField] TextMeshProUGUI tmpValue;

    public bool Visible
    {
        get
        {
            return fader.alpha >= 0.5f;
        }
    }

    public bool Active
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public void Toggle(bool active)
    {
        gameObject.SetActive(active);
        fader.alpha = 0;
    }

    public void FadeIn()
    {
        fader.DOFade(1, fadeDuration);
    }

    public void SetData(int expValue)
    {
        tmpValue.text = expValue.ToString() + " " + Localization.Get("ui_xp");
    }
}
