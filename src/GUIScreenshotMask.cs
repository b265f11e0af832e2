/*
 * Captures the current screen into a reused texture and displays it through the RawImage on the
 * same object. The RawImage is looked up lazily, so CreateSnapshot works even when it is called
 * before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class GUIScreenshotMask : MonoBehaviour
{
    public Texture2D Snapshot { get { return texture; } }
    RawImage image;

    Texture2D texture;

    private void AcquireImage()
    {
        if (!image)
            image = GetComponent<RawImage>();
    }

    private void Start()
    {
        AcquireImage();
    }

    public void CreateSnapshot(bool show)
    {
        AcquireImage();

        // The texture is only reallocated when the screen size changed; the screen is read on
        // every call.
        if (texture == null || texture.width != Screen.width || texture.height != Screen.height)
        {
            texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        }
        // ReadPixels copies from the active render target, and Apply uploads the pixels so the
        // RawImage can display them.
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        image.texture = texture;

        if (show)
            SetShown(true);
    }

    public void SetShown(bool shown)
    {
        // The RawImage comes from GetComponent, so this toggles this component's own GameObject.
        image.gameObject.SetActive(shown);
    }
}
