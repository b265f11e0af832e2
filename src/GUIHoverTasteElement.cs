/*
 * One row of the tasting popup: Fill writes the product's localized name, the percentage text, the
 * bar fill and the group icon. Hide makes the row transparent, and ShowGradually fades it in and
 * then shifts the border from freshColor to standardColor. IsBeingShown lets the popup start each
 * fade only once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows information about how tasty is the product
/// </summary>
public class GUIHoverTasteElement : MonoBehaviour
{
    public Text nameText;
    public Text percentText;
    public Image fill;
    public Image border;
    public Image icon;
    public CanvasGroup canvasGroup;

    public Color freshColor;
    public Color standardColor;

    /// <summary>
    /// Starts true; the popup calls Hide right after Fill, which sets it false until the fade
    /// starts.
    /// </summary>
    private bool _isBeingShown = true;
        
    public bool IsBeingShown => _isBeingShown;

    public void Fill(int productId, float percentage)
    {
        nameText.text = Localization.Get("product_" + productId);
        // One decimal place: 0.456 becomes 45.6%.
        percentText.text = (percentage * 100f).ToString("F1") + "%";
        fill.fillAmount = percentage;
        var group = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(productId);
        if (group)
        {
            icon.sprite = group.icon;
            icon.enabled = (bool) icon.sprite;
        }
    }

    public void Hide()
    {
        canvasGroup.alpha = 0;
        _isBeingShown = false;
    }

    public void ShowGradually(float time = 0.2f, float finishingTime = 0.5f)
    {
        border.color = freshColor;
        StartCoroutine(_showGradually(time, 0.6f, finishingTime));
        _isBeingShown = true;
    }
        
    private System.Collections.IEnumerator _showGradually(float time, float pauseTime, float finishingTime)
    {
        float timeElapsed = 0f;

        while (timeElapsed <= time)
        {
            timeElapsed += Time.deltaTime;
            canvasGroup.alpha = timeElapsed / time;
            yield return null;
        }
            
        // The last loop step can push alpha past 1, so it is set to exactly 1 here.
        canvasGroup.alpha = 1f;
        // The pause length is fixed at 0.6 s, whatever arguments ShowGradually received.
        yield return new WaitForSeconds(pauseTime);
        timeElapsed = 0f;
        
        while (timeElapsed <= finishingTime)
        {
            timeElapsed += Time.deltaTime;
            border.color = Color.Lerp(freshColor, standardColor, timeElapsed / finishingTime);
            yield return null;
        }
    }
}
