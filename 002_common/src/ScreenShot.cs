/*
 * Holds single-capture settings and builds timestamped PNG paths under output_path. TakeHiResShot
 * only raises a flag.
 */
using UnityEngine;
using System;

/// <summary>
/// 혼자 사용 용도(공용x)
/// </summary>
public class ScreenShot : MonoBehaviour
{
    public Camera screen_shot_camera;

    private bool takeHiResShot = false;

    public string short_cut_key = "k";
    public string output_path = "screen_shot";
    public int resWidth = 700;
    public int resHeight = 900;

    public string ScreenShotName(int width, int height)
    {
        // The timestamp has whole-second resolution, so two names built within the same second at
        // the same size are identical.
        return string.Format("{0}/screen_{1}x{2}_{3}.png",
            output_path,
            width, height,
            System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        // Only sets the flag; none of this class's methods reads it.
        takeHiResShot = true;
    }

    private void LateUpdate()
    {
    }

    public void TakeScreenShot()
    {
    }
}
