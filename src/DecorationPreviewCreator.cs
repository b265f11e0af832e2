/*
 * On F1, renders five preview cameras into textures at screenWidth by screenHeight. Each is
 * written as a JPEG named after its surface into Application.persistentDataPath.
 * RenderCameraToTexture2DWithResolution does the capture: it points the camera at a temporary
 * RenderTexture, renders once and reads the pixels back through RenderTexture.active. It then
 * restores both and destroys the render texture.
 */
using UnityEngine;
using System.IO;

public class DecorationPreviewCreator : MonoBehaviour
{
    public Camera FloorCam;
    public Camera CeilingCam;
    public Camera BrickCam;
    public Camera WallTopCam;
    public Camera WallDownCam;
    private Texture2D FloorTex;
    private Texture2D CeilingTex;
    private Texture2D BrickTex;
    private Texture2D WallTopTex;
    private Texture2D WallDownTex;
    
    [SerializeField]
    private int screenWidth = 1280;
    
    [SerializeField]
    private int screenHeight = 720;

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.F1))
        {
            FloorTex = RenderCameraToTexture2DWithResolution(this.FloorCam, screenWidth, screenHeight);
            byte[] bytes = FloorTex.EncodeToJPG();
            SaveJpgToFile(@"Floor", bytes);
            
            CeilingTex = RenderCameraToTexture2DWithResolution(this.CeilingCam, screenWidth, screenHeight);
            byte[] bytes2 = CeilingTex.EncodeToJPG();
            SaveJpgToFile(@"Ceiling", bytes2);
            
            BrickTex = RenderCameraToTexture2DWithResolution(this.BrickCam, screenWidth, screenHeight);
            byte[] bytes3 = BrickTex.EncodeToJPG();
            SaveJpgToFile(@"Brick", bytes3);
            
            WallTopTex = RenderCameraToTexture2DWithResolution(this.WallTopCam, screenWidth, screenHeight);
            byte[] bytes4 = WallTopTex.EncodeToJPG();
            SaveJpgToFile(@"WallTop", bytes4);
            
            WallDownTex = RenderCameraToTexture2DWithResolution(this.WallDownCam, screenWidth, screenHeight);
            byte[] bytes5 = WallDownTex.EncodeToJPG();
            SaveJpgToFile(@"WallDown", bytes5);
        }
    }
    
    private void SaveJpgToFile(string fileName, byte[] jpgData)
    {
        // Overwrites any earlier file of the same name, such as Floor.jpg.
        File.WriteAllBytes(Application.persistentDataPath + Path.DirectorySeparatorChar + fileName + ".jpg", jpgData);
    }
    
    public static Texture2D RenderCameraToTexture2DWithResolution(Camera cam, int width, int height)
    {
        RenderTexture rt = new RenderTexture(width, height, 24);
        // RGB24 has no alpha, so the saved image is opaque; mipmaps are off.
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        cam.targetTexture = rt;
        cam.Render();
        // ReadPixels copies from the active render texture, so rt must be active before the read.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenShot.Apply();
        // Clearing targetTexture sends the camera back to drawing on screen, and clearing active
        // makes later ReadPixels calls read the screen again.
        cam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        return screenShot;
    }
}
