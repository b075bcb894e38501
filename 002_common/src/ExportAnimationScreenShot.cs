/*
 * Steps an Animation through a list of clip ranges and prepares camera capture for each. Start
 * points the camera at a RenderTexture, clamps each range's end to its clip length, then opens the
 * first entry. MakeScreenShot holds an entry's clip at start_time with speed 0 and creates its
 * output folder. While takeHiResShot is set, Update replays the clip until its state time passes
 * end_time, then moves to the next entry or finishes. ani_index, takeHiResShot and
 * screen_shot_save_directory are the state these steps share.
 */
using UnityEngine;
using System;

public class ExportAnimationScreenShot : MonoBehaviour
{
    public Camera screen_shot_camera;
    public Animation play_animation_object;

    [Serializable]
    public class AnimationData
    {
        public AnimationClip animation_clip;
        /// <summary>
        /// Times are seconds within the clip. ConfirmData lowers end_time to the clip length; the
        /// default of 0 is left as is.
        /// </summary>
        public float start_time = 0.0f;
        public float end_time = 0.0f;
        public float frame_time = 0.01f;
    }

    public AnimationData[] animation_data;

    /// <summary>
    /// Index into animation_data of the entry in progress; Update and MakeScreenShot both read it.
    /// </summary>
    private int ani_index = 0;
    /// <summary>
    /// Raised by MakeScreenShot and lowered once the last entry is passed; Update does nothing
    /// while it is false.
    /// </summary>
    private bool takeHiResShot = false;
    private int screen_shot_index;

    public string output_path = "screen_shot";
    public int resWidth = 700;
    public int resHeight = 900;

    private string screen_shot_save_directory = string.Empty;

    /// <summary>
    /// For example, with the default 700x900, index 3 and a clip named Idle, this gives
    /// screen_shot/Idle/screen_700x900_3.png.
    /// </summary>
    public string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/screen_{1}x{2}_{3}.png",
            screen_shot_save_directory, width, height, screen_shot_index);
    }

    RenderTexture rt;
    Texture2D screenShot;

    // Use this for initialization
    void Start()
    {
        // rt & screenShot 생성
        rt = new RenderTexture(resWidth, resHeight, 24);
        // The camera renders into rt instead of the screen, at resWidth by resHeight.
        screen_shot_camera.targetTexture = rt;
        // A CPU-side texture with the same size as rt, without mipmaps.
        screenShot = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, false);

        ani_index = 0;
        // Clamping has to happen before the first entry is opened, so Update compares against
        // clamped end times.
        ConfirmData();
        MakeScreenShot();
    }

    /// <summary>
    /// 설정된 End Time이 Clip길이보다 길때
    /// 마지막이미지가 2번캡쳐됨으로
    /// 보정함
    /// </summary>
    private void ConfirmData()
    {
        foreach (AnimationData data in animation_data)
        {
            // The AnimationState is looked up by clip name, so every clip must be registered on
            // play_animation_object. For example, an end_time of 3.0 on a 2.5 s clip becomes 2.5.
            if (data.end_time > play_animation_object[data.animation_clip.name].length)
                data.end_time = play_animation_object[data.animation_clip.name].length;
        }
    }

    public void Update()
    {
        if (takeHiResShot)
        {
            // The test is strictly greater than, so an entry is left only after its state time has
            // gone past end_time.
            if (play_animation_object[animation_data[ani_index].animation_clip.name].time
                > (animation_data[ani_index].end_time))
            {
                // Past the last entry, capture ends; otherwise the next entry is set up the same
                // way Start set up the first.
                ++ani_index;
                if (ani_index >= animation_data.Length)
                {
                    takeHiResShot = false;
                    Debug.LogWarning("Took screenshot Finish");
                }
                else
                {
                    MakeScreenShot();
                }
            }

            else
            {
                // While the range is still running, Play is issued again for the same clip each
                // frame.
                play_animation_object.Play(animation_data[ani_index].animation_clip.name);
            }
        }
    }

    public void MakeScreenShot()
    {
        // start_time으로 강제이동
        play_animation_object[animation_data[ani_index].animation_clip.name].time = animation_data[ani_index].start_time;
        // play속도 0으로
        play_animation_object[animation_data[ani_index].animation_clip.name].speed = 0f;
        play_animation_object.Play(animation_data[ani_index].animation_clip.name);

        // One folder per clip name under output_path; CreateDirectory also creates any missing
        // parents.
        string save_dir = output_path + "/" + animation_data[ani_index].animation_clip.name;
        if (!System.IO.Directory.Exists(save_dir))
            System.IO.Directory.CreateDirectory(save_dir);

        screen_shot_save_directory = save_dir;
        takeHiResShot = true;
        // The file counter restarts for every entry, so the numbers in names restart inside each
        // clip folder.
        screen_shot_index = 0;
    }

    private void LateUpdate()
    {
    }
}
