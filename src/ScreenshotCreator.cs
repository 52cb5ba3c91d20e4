/*
 * On F12 or a TakeScreenshot call, waits for the end of the frame and renders each camera in array
 * order into one off-screen render texture at resWidth by resHeight. It copies that texture into a
 * Texture2D and writes it as a PNG under the persistent data path, in a file named with a
 * timestamp and the size. A flag blocks a second capture while one is still pending.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class ScreenshotCreator : MonoBehaviour
{
    //assign on the editor
    public Camera[] camerasInOrder;
    /// <summary>
    /// Output size in pixels; the render texture, the Texture2D and the file name all use these
    /// values.
    /// </summary>
    public int resWidth = 2550;
    public int resHeight = 3300;

    private bool isTakingScreenshot;

    public static string ScreenShotName(int width, int height)
    {
        return string.Format(
            "{0}/Screenshots/Screenshot {1} {2}x{3}.png", 
            Application.persistentDataPath,
            DateTime.Now.ToString("yyyyMMddHHmmss"),
            width,
            height);
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.F12))
        {
            TakeScreenshot();
        }
    }

    public void TakeScreenshot()
    {
        // Ignores requests while a capture is pending, so repeated presses before the frame ends
        // produce one file.
        if(isTakingScreenshot)
            return;

        StartCoroutine(TakeScreenshotCoroutine());
    }

    private IEnumerator TakeScreenshotCoroutine()
    {
        isTakingScreenshot = true;

        // take screenshot at the end of the frame
        yield return new WaitForEndOfFrame();
        
        var screenShot = CaptureFromAllCamera();
        SaveImage(screenShot);
        Destroy(screenShot);

        isTakingScreenshot = false;
    }

    private Texture2D CaptureFromAllCamera()
    {
        var renderTexture = new RenderTexture(resWidth, resHeight, 24);

        //actual take screenshot step
        for (var i = 0; i < camerasInOrder.Length; i++)
        {
            // Every camera renders into the same texture, so later cameras draw over earlier ones
            // where they overlap, depending on their clear flags.
            camerasInOrder[i].targetTexture = renderTexture;
            camerasInOrder[i].Render();

            //remove target texture
            camerasInOrder[i].targetTexture = null;
        }

        // ReadPixels copies from the active render texture, so it is bound first and unbound
        // afterwards.
        RenderTexture.active = renderTexture;

        var image = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        RenderTexture.active = null;

        Destroy(renderTexture);

        return image;
    }

    private void SaveImage(Texture2D screenShot)
    {
        var bytes = screenShot.EncodeToPNG();
        var screenShotName = ScreenShotName(resWidth, resHeight);

        // WriteAllBytes needs an existing folder; CreateDirectory does nothing when the folder
        // already exists.
        Directory.CreateDirectory(string.Format("{0}/Screenshots/", Application.persistentDataPath));

        File.WriteAllBytes(screenShotName, bytes);        
        Logger.Log(string.Format("Took screenshot to: {0}", screenShotName));
    }
}
