/*
 * Holds one lazily created console object, with a prefab path, a string builder, two tables of
 * named commands that take a text argument, and two static debug flags. Its entry points cover
 * Unity log messages, resolution refresh, setup and opening the console.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class DebugConsole
{
    private static DebugConsole _instance = null;
    public static DebugConsole Instance
    {
        get
        {
            // The instance is built on first access, so field initializers such as the model path
            // run then, not at startup.
            if (_instance == null)
            {
                _instance = new DebugConsole();
            }
            return _instance;
        }
    }

    private GameObject _goDebugConsole;
    private DebugConsoleMono _debugConsoleMono;

    /// <summary>
    /// Built once per instance by putting StringManager's asset bundle path in front of the fixed
    /// "/DebugConsole/UI_DebugConsole" suffix.
    /// </summary>
    private string _szModelPath = string.Format("{0}/DebugConsole/UI_DebugConsole", StringManager.Instance().ExcludeAssetBundlePath);
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Maps a command name to a handler that receives the command's argument text; hidden commands
    /// are kept in a separate table of the same shape.
    /// </summary>
    private Dictionary<string, Action<string>> _lstCommand = new Dictionary<string, Action<string>>();
    private Dictionary<string, Action<string>> _lstHiddenCommand = new Dictionary<string, Action<string>>();

    /// <summary>
    /// Static flags shared by all callers, independent of the console instance.
    /// </summary>
    public static bool _isDebugShop = false;
    public static bool _isDebugEndingPopup = false;

    public void OnHandleUnityLog(string log, string stackTrace, LogType type)
    {
        
    }

    public void ForceUpdateResolution()
    {

    }

    public void Init()
    {
        
    }

    public void Open(bool isOpenThenClose)
    {
        
    }
}
