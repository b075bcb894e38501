/*
 * Captures Unity exceptions and critical logs as text files under an Exceptions folder and later
 * posts them to a report URL. HandleLog runs while the component is enabled and is subscribed to
 * Application.logMessageReceived. WriteCriticalLog is hooked into MLog in Start. Both build a
 * file-name tail from the message and the first stack frame and pass it to WriteLogFile, which
 * adds device details and recent debug lines. SendLog starts DoSendLog, which reads the saved
 * files, skips duplicates, posts up to 30 of them one at a time through DoSendWWWPost, reports
 * back and can empty the folder. FileUtilEx maps every relative path to a per-platform root, and
 * most of its methods catch their own IO errors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class ExceptionManager : MonoBehaviour
{
    /// <summary>
    /// Receives the text of _sbSendResult when a send run ends, including the early end when no log
    /// folder exists.
    /// </summary>
    public delegate void SendFinishCb(string result);

    /// <summary>
    /// A relative folder; FileUtilEx.PathForDocumentsFile turns it into the platform path for every
    /// read, write and delete.
    /// </summary>
    const string _logPath = "Exceptions";
    /// <summary>
    /// Separates the parts of a saved file name, and the name from the content in a posted value;
    /// DoSendLog's duplicate check looks for its last occurrence in a name.
    /// </summary>
    const string _delim = "___";
    /// <summary>
    /// Seconds DoSendWWWPost waits on one post before giving up and moving on.
    /// </summary>
    const float _timeOut = 10f;
    /// <summary>
    /// Cap on posts per DoSendLog run; skipped files do not count toward it.
    /// </summary>
    const int _maxSendNum = 30;
    /// <summary>
    /// When false, DoSendLog posts only the first file for each exception-and-location tail within
    /// one run.
    /// </summary>
    const bool _allowDuplication = false;

    /// <summary>
    /// Set by Instance() and tested with Unity's implicit bool, so a destroyed component counts as
    /// missing and is recreated on the next call.
    /// </summary>
    static ExceptionManager _instance = null;
    static GameObject _container = null;
    static HashSet<string> _hsException = new HashSet<string>();

    /// <summary>
    /// Stored by SendLog and read when DoSendLog ends; a second SendLog call before that point
    /// replaces it.
    /// </summary>
    SendFinishCb _sendFinishCb = null;

    [Multiline(20)]
    public string _Log = null;

    /// <summary>
    /// True while a DoSendLog run owns the log folder; later runs wait a frame at a time until it
    /// clears.
    /// </summary>
    bool _isWork = false;

    #region EditorItem

    /// <summary>
    /// Overwritten from WebDefineURL.ExceptionReportURL in Start and again before every post.
    /// </summary>
    public string _url = string.Empty;
    /// <summary>
    /// Written as-is into each report header; until assigned, reports carry the literal text _Seq
    /// and _Nick.
    /// </summary>
    public string _Seq = "_Seq";
    public string _Nick = "_Nick";
    /// <summary>
    /// Deletes every file in the log folder after a send run, including files left over by the
    /// 30-post cap or skipped as duplicates.
    /// </summary>
    public bool _ClearLogAfterSend = true;
    /// <summary>
    /// Adds MLog's queued log lines, frame count, real time and current scene to each report.
    /// </summary>
    public bool _AppendDebugLog = true;

    #endregion

    #region LogInfoVariable
    /// <summary>
    /// Reused buffer for one report at a time; WriteLogFile empties it before and after each use.
    /// </summary>
    System.Text.StringBuilder _sbContent = new System.Text.StringBuilder();
    System.Text.StringBuilder _sbSendResult = new System.Text.StringBuilder();

    /// <summary>
    /// These getters read live values when a report is written, so each file records the state at
    /// that moment.
    /// </summary>
    public string _DeviceID
    {
        get
        {
            return Welmeza.DradevoInfoSettings.Instance.Account.udid;
        }
    }

    public string _OS
    {
        get
        {
            return SystemInfo.operatingSystem;
        }
    }

    public string _DeviceModel
    {
        get
        {
            return SystemInfo.deviceModel;
        }
    }

    public string _ResouceLangType
    {
        get
        {
            return ResourceManager.LangType.ToString();
        }
    }

    public string _Mcc
    {
        get
        {
            return Welmeza.DradevoInfoSettings.Instance.Account.mcc.ToString();
        }
    }
    #endregion

    /// <summary>
    /// Creates a container object lazily and adds the component to it; outside play mode it returns
    /// null and creates nothing, so editor-time callers must check the result.
    /// </summary>
    public static ExceptionManager Instance()
    {
        if (!_instance)
        {
            if (!Application.isPlaying)
                return null;

            _container = new GameObject();
            _container.name = "ExceptionManagerContainer";
            _instance = _container.AddComponent<ExceptionManager>();
            MLog.Log("ExceptionManager was created");
        }

        return _instance;
    }

    #region Unity Life Cycle

    /// <summary>
    /// Runs after Awake, on the component's first active frame; from then on MLog's critical-log
    /// callback points at WriteCriticalLog.
    /// </summary>
    void Start()
    {
        _url = WebDefineURL.ExceptionReportURL;
        MLog._cbWriteCriticalLog = WriteCriticalLog;
    }

    /// <summary>
    /// Parents this object under a shared ControllerBase root. A root created here is marked
    /// DontDestroyOnLoad, so as its child this object also survives scene loads.
    /// </summary>
    void Awake()
    {
        var baseObj = GameObject.Find("ControllerBase");
        if (baseObj == null)
        {
            baseObj = new GameObject("ControllerBase");
            DontDestroyOnLoad(baseObj);
        }

        // Resets the root's transform every time a manager wakes, whether the root was found or
        // created.
        baseObj.transform.localPosition = Vector3.zero;
        baseObj.transform.localScale = Vector3.one;
        baseObj.transform.localRotation = Quaternion.identity;

        //root는 ControllerBase하위로.
        transform.parent = baseObj.transform;

    }

    /// <summary>
    /// Subscribing here and removing the handler in OnDisable stops HandleLog while the component
    /// is disabled and avoids a second handler after re-enabling.
    /// </summary>
    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    #endregion

    /// <summary>
    /// filePath arrives as only the name tail from HandleLog or WriteCriticalLog. The folder, UTC
    /// date, BuildSetting.RevisionNum and a time down to ten-thousandths of a second are put in
    /// front, giving Exceptions/{date}___{revision}___{HHmmssffff}___X_[msg]_[frame].
    /// FileUtilEx.Write opens with FileMode.Create, so two reports with the same tail in the same
    /// tick leave only the last.
    /// </summary>
    void WriteLogFile(string log, string stackTrace, string filePath)
    {
        if (!_hsException.Contains(filePath))
        {
            _hsException.Add(filePath);
        }

        // Makes sure the folder exists before writing; CreateDir returns early when it is already
        // there.
        FileUtilEx.CreateDir(_logPath);

        System.DateTime nowUTC = System.DateTime.UtcNow;
        filePath = string.Format("{0}/{1}{2}{3}{4}{5}{6}{7}", _logPath,
            nowUTC.ToString("yyyy-MM-dd"), _delim, BuildSetting.RevisionNum, _delim,
            nowUTC.ToString("HHmmssffff"), _delim, filePath);

        _sbContent.Length = 0;
        _sbContent.AppendLine("OccurUTCTime: " + nowUTC.ToString("yyyy-MM-dd HH:mm:ss"));
        _sbContent.AppendLine("Seq: " + _Seq);
        _sbContent.AppendLine("Nick: " + _Nick);
        _sbContent.AppendLine("DeviceID: " + _DeviceID);
        _sbContent.AppendLine("OS: " + _OS);
        _sbContent.AppendLine("DeviceModel: " + _DeviceModel);
        _sbContent.AppendLine("ResourceLangType: " + _ResouceLangType);
        _sbContent.AppendLine("DradevoMCC: " + _Mcc);
        _sbContent.AppendLine(string.Empty);
        _sbContent.AppendLine(log);
        _sbContent.AppendLine(stackTrace);

        // MLog._QueueLog supplies lines logged before the exception; the final line stamps the
        // frame count, seconds since startup to three decimals and GameGlobal's current scene.
        if (_AppendDebugLog)
        {
            _sbContent.AppendLine("----------- log ----------");
            foreach (var s in MLog._QueueLog)
            {
                _sbContent.AppendLine(s);
            }
            _sbContent.AppendLine(string.Format("[{0}:{1:.000}] CurrentScene:{2}", Time.frameCount, Time.realtimeSinceStartup, GameGlobal.Instance().GetCurrentScene()));
        }

        FileUtilEx.Write(_sbContent.ToString(), filePath);
        _sbContent.Length = 0;
    }

    /// <summary>
    /// Every Unity log line goes to DebugConsole first, but only LogType.Exception is saved. The
    /// file tail joins the cleaned message with the stack trace text before its first space.
    /// </summary>
    void HandleLog(string log, string stackTrace, LogType type)
    {
        DebugConsole.Instance.OnHandleUnityLog(log, stackTrace, type);

        if (type != LogType.Exception)
            return;

        var exceptionString = FileNamePart(log);
        // With no space, IndexOf gives -1 and Mathf.Max turns it into 0. The substring is then
        // empty and the exception is dropped instead of throwing.
        var fileString = stackTrace.Substring(0, Mathf.Max(0, stackTrace.IndexOf(' ')));
        if (string.IsNullOrEmpty(fileString))
            return;

        // X_ marks reports from Unity's log hook; WriteCriticalLog uses C_.
        string filePath = string.Format("X_[{0}]_[{1}]", exceptionString, fileString);

        WriteLogFile(log, stackTrace, filePath);
    }

    /// <summary>
    /// Colons and other characters not allowed in file names are replaced, and the message is cut to
    /// 100 characters, so the message can be used in a file name.
    /// </summary>
    static string FileNamePart(string message)
    {
        var part = message.Replace(':', '.');
        foreach (var c in System.IO.Path.GetInvalidFileNameChars())
            part = part.Replace(c, '.');
        // Example: a 150-character message keeps only its first 100 characters after replacement.
        return part.Length > 100 ? part.Substring(0, 100) : part;
    }

    /// <summary>
    /// Forwards to DebugConsole as an exception. It then names the file from the message text after
    /// its first ']' and the stack trace up to and including its first ')'.
    /// </summary>
    public void WriteCriticalLog(string log, string stackTrace)
    {
        DebugConsole.Instance.OnHandleUnityLog(log, stackTrace, LogType.Exception);

        // When the message has no ']', IndexOf gives -1 and the whole message is used; '[tag] Null
        // ref' becomes ' Null ref'.
        var exceptionString = FileNamePart(log.Substring(log.IndexOf(']') + 1));

        // With no ')', the length is 0, the tail is empty and nothing is written.
        var fileString = stackTrace.Substring(0, stackTrace.IndexOf(')') + 1);
        if (string.IsNullOrEmpty(fileString))
            return;

        // The frame text does not pass through FileNamePart, so only ':', '<' and '>' are handled
        // here.
        fileString = fileString.Replace(":", ".");
        fileString = fileString.Replace("<", string.Empty);
        fileString = fileString.Replace(">", string.Empty);

        string filePath = string.Format("C_[{0}]_[{1}]", exceptionString, fileString);

        WriteLogFile(log, stackTrace, filePath);
    }

    /// <summary>
    /// Deletes the files inside the log folder but keeps the folder itself.
    /// </summary>
    public void ClearLog()
    {
        FileUtilEx.DeleteAll(_logPath);
    }

    /// <summary>
    /// Empty; calling Instance().MakeInstance() only forces the lazy creation.
    /// </summary>
    public void MakeInstance() { }

    /// <summary>
    /// Clears the result buffer and starts DoSendLog on this component, so the send stops if its
    /// GameObject is deactivated or destroyed.
    /// </summary>
    public void SendLog(SendFinishCb sendFinishCb, string forceURL = null)
    {
        _sendFinishCb = sendFinishCb;

        _sbSendResult.Length = 0;
        StartCoroutine(DoSendLog(forceURL));
    }

    /// <summary>
    /// Waits frame by frame while another run holds _isWork, then takes it; with no folder it only
    /// reports and releases. Otherwise it walks the files in Directory.GetFiles order, skipping
    /// missing, short or duplicate ones. It posts each remaining file and waits for that post to
    /// end before the next.
    /// </summary>
    IEnumerator DoSendLog(string forceURL = null)
    {
        while (_isWork)
        {
            yield return null;
        }

        _isWork = true;

        string path = FileUtilEx.PathForDocumentsFile(_logPath);
        if (!System.IO.Directory.Exists(path))
        {
            _isWork = false;
            if (_sendFinishCb != null)
            {
                _sendFinishCb(_sbSendResult.ToString());
            }
            yield break;
        }

        Dictionary<string, int> dicFileAndFunctionName = new Dictionary<string, int>();

        var sendCount = 0;
        string[] arrFilePath = System.IO.Directory.GetFiles(path);
        MLog.Log("FileCount:" + arrFilePath.Length);
        
        for (int i = 0; i < arrFilePath.Length; ++i)
        {
            if (sendCount >= _maxSendNum)
            {
                break;
            }

            string filePath = arrFilePath[i];
            if (!System.IO.File.Exists(filePath))
            {
                MLog.LogError("Invalid file: " + filePath);
                continue;
            }

            // Normalised to forward slashes so the name after the last '/' is found on Windows
            // paths too. The file is reread through FileUtilEx with the relative folder, which
            // maps back to the same directory.
            filePath = filePath.Replace('\\', '/');
            string fileName = filePath.Substring(filePath.LastIndexOf('/') + 1);
            string fileContent = FileUtilEx.Read(_logPath + "/" + fileName);
            // Content shorter than 5 characters, or null from a failed read, is skipped without
            // counting toward the cap.
            if (fileContent == null || fileContent.Length < 5)
            {
                continue;
            }

            if (!_allowDuplication)
            {
                // The key starts one character into the last '___', so the date, revision and time
                // before it are dropped. Two reports of the same exception at the same place share
                // a key, and only the first listed is posted this run.
                string serverFiles = fileName.Substring(fileName.LastIndexOf(_delim) + 1);

                if (dicFileAndFunctionName.ContainsKey(serverFiles))
                {
                    continue;
                }

                dicFileAndFunctionName.Add(serverFiles, 0);
            }

            // Posted under form field ExceptionValue as the file name, '___', then the content, so
            // the receiver can recover the name.
            string wwwValue = string.Format("{0}{1}{2}", fileName, _delim, fileContent);
            // Yielding the nested coroutine keeps posts strictly one after another.
            yield return StartCoroutine(DoSendWWWPost("ExceptionValue", wwwValue, forceURL));
            ++sendCount;
        }

        dicFileAndFunctionName.Clear();
        dicFileAndFunctionName = null;

        if (_sendFinishCb != null)
        {
            _sendFinishCb(_sbSendResult.ToString());
        }

        if (_ClearLogAfterSend)
        {
            ClearLog();
        }

        // Released only after the callback and clean-up, so a waiting run never starts on a
        // half-deleted folder.
        _isWork = false;
        _sbSendResult.Length = 0;
    }

    /// <summary>
    /// Rereads the report URL before each post, so forceURL applies to this post only. The loop
    /// ends when the request is done, reports an error, or about _timeOut seconds of frame time
    /// have passed; no result is read here.
    /// </summary>
    IEnumerator DoSendWWWPost(string key, string value, string forceURL = null)
    {
        WWWForm form = new WWWForm();
        form.AddField(key, value);

        var elapsed = 0f;

        _url = WebDefineURL.ExceptionReportURL;
        if (forceURL != null)
        {
            _url = forceURL;
        }

        WWW www = new WWW(_url, form);

        MLog.Log("SendException to: " + _url);


        while ( !www.isDone && string.IsNullOrEmpty(www.error) && elapsed < _timeOut)
        {
            // Counts scaled frame time: at Time.timeScale 0.5 the 10-second limit takes about 20
            // real seconds.
            elapsed += Time.deltaTime;
            yield return null;
        }
    }
}

/// <summary>
/// Static file helpers whose relative names pass through PathForDocumentsFile. The IO helpers catch
/// their own exceptions, so a failed write leaves no file and Read returns null instead of
/// throwing.
/// </summary>
public static class FileUtilEx
{
    /// <summary>
    /// Unity's EncodeToPNG needs a readable texture; any existing file is overwritten and failures
    /// are logged as warnings.
    /// </summary>
    public static void WritePng(Texture2D tex, string filename)
    {
        try
        {
            byte[] bytes = tex.EncodeToPNG();

            string pathEx = PathForDocumentsFile(filename);
            using (var stream = new System.IO.FileStream(pathEx, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            using (var writer = new System.IO.BinaryWriter(stream))
            {
                writer.Write(bytes);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex.ToString());
            ex.Unused();
        }
    }

    public static Texture2D ReadPng(string filename)
    {
        Texture2D tex = null;

        try
        {
            string path = PathForDocumentsFile(filename);
            if (!System.IO.File.Exists(path))
            {
                return null;
            }

            byte[] bytes = System.IO.File.ReadAllBytes(path);

            // Starts as a 2x2 texture; LoadImage replaces its size and pixels with the decoded
            // image.
            tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.LoadImage(bytes);
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }

        return tex;
    }

    /// <summary>
    /// FileMode.Create truncates an existing file, so each call replaces the whole content.
    /// </summary>
    public static void Write(string str, string filename)
    {
        try
        {
            string pathEx = PathForDocumentsFile(filename);
            using (var stream = new System.IO.FileStream(pathEx, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            using (var writer = new System.IO.StreamWriter(stream))
            {
                writer.Write(str);
            }
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }
    }

    /// <summary>
    /// FileMode.Append creates the file if needed and writes at its end.
    /// </summary>
    public static void Append(string str, string filename)
    {
        try
        {
            string pathEx = PathForDocumentsFile(filename);
            using (var stream = new System.IO.FileStream(pathEx, System.IO.FileMode.Append, System.IO.FileAccess.Write))
            using (var writer = new System.IO.StreamWriter(stream))
            {
                writer.Write(str);
            }
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }
    }

    /// <summary>
    /// Returns null both when the file is missing and when reading fails.
    /// </summary>
    public static string Read(string filename)
    {
        string str = null;

        try
        {
            string path = PathForDocumentsFile(filename);
            if (!System.IO.File.Exists(path))
            {
                return null;
            }

            using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (var reader = new System.IO.StreamReader(stream))
            {
                str = reader.ReadToEnd();
            }
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }

        return str;
    }

    public static void Delete(string filename)
    {
        try
        {
            string pathEx = PathForDocumentsFile(filename);
            if (!System.IO.File.Exists(pathEx))
            {
                return;
            }

            System.IO.File.Delete(pathEx);
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }
    }

    public static void DeleteAll(string dirPath)
    {
        try
        {
            string path = PathForDocumentsFile(dirPath);
            if (!System.IO.Directory.Exists(path))
            {
                return;
            }

            string[] files = System.IO.Directory.GetFiles(path);
            for ( int i = 0; i < files.Length; ++i)
            {
                if (System.IO.File.Exists(files[i]))
                {
                    System.IO.File.Delete(files[i]);
                }
            }
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }
    }

    /// <summary>
    /// Deletes the folder's files whose last UTC write time is earlier than limitTime as converted
    /// by TimeManager.ToCSharpTime; subfolders are not visited.
    /// </summary>
    public static void DeleteAllByDateLimit(string dirPath, long limitTime)
    {
        try
        {
            var limitDateTime = TimeManager.ToCSharpTime(limitTime);
            string path = PathForDocumentsFile(dirPath);
            if (!System.IO.Directory.Exists(path))
            {
                return;
            }

            var files = System.IO.Directory.GetFiles(path);

            for (int i = 0; i < files.Length; i++)
            {
                if (System.IO.File.Exists(files[i]) && System.IO.File.GetLastWriteTimeUtc(files[i]) < limitDateTime)
                {
                    System.IO.File.Delete(files[i]);
                }
            }
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }
    }

    public static void CreateDir(string dirPath)
    {
        try
        {
            string path = PathForDocumentsFile(dirPath);
            if (System.IO.Directory.Exists(path))
            {
                return;
            }

            System.IO.Directory.CreateDirectory(path);
        }
        catch (System.Exception ex)
        {
            ex.Unused();
        }
    }

    /// <summary>
    /// Depth-first: each directory is added before its own children, so parents come before their
    /// descendants in resultDirPaths.
    /// </summary>
    public static void GetChildDir(string sourcePath, ref List<string> resultDirPaths)
    {
        string[] curDirs = System.IO.Directory.GetDirectories(sourcePath);
        for (var i = 0; i < curDirs.Length; i++)
        {
            resultDirPaths.Add(curDirs[i]);
            GetChildDir(curDirs[i], ref resultDirPaths);
        }
    }

    /// <summary>
    /// Destination paths swap the sourcePath prefix for destPath: source /a, file /a/b/c.txt and
    /// dest /z give /z/b/c.txt. Existing files are overwritten, and with deleteFile each source
    /// file is removed after its copy. IO errors reach the caller here.
    /// </summary>
    public static void CopyDir(string sourcePath, string destPath, bool deleteFile = false)
    {
        if (!System.IO.Directory.Exists(destPath))
            System.IO.Directory.CreateDirectory(destPath);
        
        var childDirs = new List<string>();
        GetChildDir(sourcePath, ref childDirs);
        
        for (var i = 0; i < childDirs.Count; i++)
        {
            var dirPath = destPath + childDirs[i].Substring(sourcePath.Length);
            if (!System.IO.Directory.Exists(dirPath))
            {
                System.IO.Directory.CreateDirectory(dirPath);
            }

            // Copy files
            string[] filePaths = System.IO.Directory.GetFiles(childDirs[i]);
            for (var j = 0; j < filePaths.Length; j++)
            {
                var filePath = destPath + filePaths[j].Substring(sourcePath.Length);
                System.IO.File.Copy(filePaths[j], filePath, true);

                if (deleteFile)
                {
                    System.IO.File.Delete(filePaths[j]);
                }
            }
        }
    }

    /// <summary>
    /// Maps a relative name to a writable root per platform. iOS and WebGL use persistentDataPath,
    /// and desktop editors and players use the parent of Application.dataPath. Other platforms log
    /// an error and get null.
    /// </summary>
    public static string PathForDocumentsFile(string filename)
    {
        // iOS
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string path = Application.persistentDataPath;            
            return path + "/" + filename;
        }

        // Android
        else if (Application.platform == RuntimePlatform.Android)
        {
            // Uses the external files directory when WRITE_EXTERNAL_STORAGE is granted, and
            // persistentDataPath otherwise.
            string path = Application.persistentDataPath;
            if (DradevoController.instance.IsPermissionGranted("WRITE_EXTERNAL_STORAGE"))
            {
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (var unityObj = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                using (AndroidJavaObject dirs = unityObj.Call<AndroidJavaObject>("getExternalFilesDir", (object[])null))
                {
                    path = dirs.Call<string>("getCanonicalPath");
                }
            }

            // Drops the last path segment in both cases, so files sit in the parent of the chosen
            // directory.
            path = path.Substring(0, path.LastIndexOf('/'));

            MLog.Log("[PathForDocumentsFile] " + path + "/" + filename);

            return path + "/" + filename;
        }

        // Mac OSX PlayerSetting
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // In the editor, dataPath is the project's Assets folder, so files land in the project
            // root.
            string path = Application.dataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return path + "/" + filename;
        }

        // Windows PlayerSetting
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            string path = Application.dataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return path + "/" + filename;
        }

        // WebGL
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            string path = Application.persistentDataPath;
            return path + "/" + filename;
        }

        MLog.LogError("Invalid platform type: " + Application.platform);
        return null;
    }
}
