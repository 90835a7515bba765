/*
 * Records a run of frames from the main camera as numbered PNG files. Start locks game time to the
 * capture frame rate, builds a timestamp prefix and starts the capture coroutine. Each pass of the
 * coroutine points the camera at an off-screen texture, waits for rendering to finish, reads the
 * pixels back and writes one PNG into a folder for this run. The target stays hidden for the first
 * five frames, and the editor pauses once the last frame is written.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class MakePNGSequence : MonoBehaviour
{
    public GameObject target;

    private int frameCount = 0;

    public int frameCaptureCount = 100;

    public int captureWidth = 1920;

    public int frameRate = 60;

    private string filePrefix = string.Empty;

    private void Start()
    {
        // With captureFramerate set, game time moves on by exactly 1/frameRate per frame however
        // long a frame really takes, so slow PNG writes drop no animation.
        Time.captureFramerate = this.frameRate;
        // The prefix has the form yyyyMMdd_HHmm_, so each run gets its own folder and folders sort
        // by start time.
        this.filePrefix = DateTime.Now.Year.ToString();
        this.filePrefix += DateTime.Now.Month.ToString("D2");
        this.filePrefix = this.filePrefix + DateTime.Now.Day.ToString("D2") + "_";
        this.filePrefix += DateTime.Now.Hour.ToString("D2");
        this.filePrefix = this.filePrefix + DateTime.Now.Minute.ToString("D2") + "_";
        base.StartCoroutine(this.TakeScreenshot());
    }

    private IEnumerator TakeScreenshot()
    {
        int ScreenshotWidth = this.captureWidth;
        int width = ScreenshotWidth;
        // Height follows the camera's aspect and is truncated by the cast: width 1920 at aspect
        // 16/9 gives 1080.
        int height = (int)((float)ScreenshotWidth / Camera.main.aspect);
        RenderTexture renderTexture = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);
        Texture2D screenshotTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // Application.dataPath plus "/../" puts the captures folder one level above the data
        // folder.
        string path = Application.dataPath + "/../captures/" + this.filePrefix + this.target.name + "/";
        Directory.CreateDirectory(path);
        this.target.SetActive(false);
        // The test uses <=, so frameCaptureCount + 1 files are written, numbered 0 to
        // frameCaptureCount (101 with the default of 100).
        while (this.frameCount <= this.frameCaptureCount)
        {
            // The target appears from frame 5 on, so files 0 to 4 show the scene without it.
            if (this.frameCount == 5)
            {
                this.target.SetActive(true);
            }
            RenderTexture prevCameraTexture = Camera.main.targetTexture;
            Camera.main.targetTexture = renderTexture;
            // Reading only after WaitForEndOfFrame ensures the render texture holds this frame's
            // finished camera output.
            yield return new WaitForEndOfFrame();
            RenderTexture prevRenderTexture = RenderTexture.active;
            // ReadPixels copies from whichever render texture is active, so ours is made active
            // here and the previous one is restored below.
            RenderTexture.active = renderTexture;
            screenshotTexture.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
            screenshotTexture.Apply();
            byte[] bytes = screenshotTexture.EncodeToPNG();
            // D8 pads the frame number to eight digits (42 becomes 00000042), so files sort in
            // frame order.
            string name = path + this.target.name + this.frameCount.ToString("D8") + ".png";
            File.WriteAllBytes(name, bytes);
            this.frameCount++;
            Camera.main.targetTexture = prevCameraTexture;
            RenderTexture.active = prevRenderTexture;
            Debug.Log("Screenshot Captured! = " + name);
        }
        // Debug.Break pauses the editor when capture ends, leaving the scene where the last frame
        // was taken.
        Debug.Break();
        yield break;
    }
}
