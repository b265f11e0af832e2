/*
 * Dish preview window: Show asks the manager to set up the plate and turns on a preview camera.
 * The camera renders into a 600x600 RenderTexture displayed by a RawImage. Hide turns the camera
 * off, and Next/Prev switch sets through the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIDishes : ScreenGUIWindowBase
{
    [SerializeField]
    private Camera cameraForPreview;
    [SerializeField]
    private RawImage display;

    private RenderTexture cameraTexture;

    private void Start()
    {

    }

    public override void Show()
    {
        base.Show();
        DishesSetMenager.Me.SetPlate();
        SetCamera();
    }

    public override void Hide()
    {
        base.Hide();
        cameraForPreview.gameObject.SetActive(false);
    }

    private void SetCamera()
    {
        cameraForPreview.gameObject.SetActive(true);
        // The render texture is created once and kept, so later shows only reactivate the camera.
        if (cameraTexture != null)
        {
            return;
        }

        // 600x600 with a 24-bit depth buffer.
        cameraTexture = new RenderTexture(600, 600, 24);
        display.texture = cameraTexture;
        cameraForPreview.targetTexture = cameraTexture;

    }
    public void Next()
    {
        DishesSetMenager.Me.SetNextSet();
    }
    public void Prev()
    {
        DishesSetMenager.Me.SetPrevSet();
    }

	
}
