using UnityEngine;

/// <summary>
/// A useful class for capturing screenshots at runtime.
/// </summary>

public class ScreenCapture
{
    /// <summary>
    /// One texture is shared by every capture, so each call overwrites the pixels of the texture
    /// returned earlier.
    /// </summary>
    static Texture2D tex;

    /// <summary>
    /// 화면 전체를 캡쳐.
    /// </summary>

    static public Texture2D Capture()
    {
        return Capture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), 0, 0);
    }

    /// <summary>
    /// 화면 캡쳐 주기. Texture2D 변수로 리턴.
    /// </summary>
    static public Texture2D Capture(Rect source, int destX, int destY)
    {
        // The destination offset is added so the texture can hold the source rectangle placed at
        // (destX, destY). A 1280x720 screen at offset 0,0 gives a 1280x720 texture.
        int width = destX + Mathf.RoundToInt(source.width);
        int height = destY + Mathf.RoundToInt(source.height);
        if (tex == null)
        {
            tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        }
        else if (tex.width != width || tex.height != height)
        {
            tex.Resize(width, height);
        }
        // This reads from the active render target, so callers must wait for the end of the frame
        // to get the finished image.
        tex.ReadPixels(source, destX, destY, false);
        tex.Apply();
        return tex;
    }
}
