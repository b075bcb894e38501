/*
 * Holds static build flags, version numbers and the web connection type for the whole process;
 * other classes read them, and the log and QA flags are also rewritten at runtime.
 */
using UnityEngine;

public static class BuildSetting
{
    public static bool _isVersion = true;
    public static ulong MajorVersion = 3;
    public static ulong MinorVersion = 5;
    public static ulong RevisionNum = 156218;

    public static bool _useResources;
    public static bool _isUseDebugConsole;
    public static bool _isShowLog;


    public static bool _isQA;
    public static bool _isChina;

    public static WebDefineURL.ConnectType WebConnectType = WebDefineURL.ConnectType.RELEASE;
    

    public static bool _useStreamingBundle;
}
