/*
 * Formats messages, keeps the most recent ones and forwards them to the Unity Console. Every
 * public logging method first runs the message through MakeLog, which converts it to text, applies
 * the optional filter and length limit, adds a frame and time prefix, and stores the result in a
 * bounded queue while the application is playing. Only then is the LogEnable flag checked, so
 * messages are recorded even while console output is off. Turning LogEnable on replays the stored
 * messages, and LogCritical also passes the text and a stack trace to an optional callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;

namespace GodLib
{
    /// <summary>
    /// UnityEngine.Debugの拡張版
    /// </summary>
    public static class MLog
    {
        #region Extend

        /// <summary>
        /// クリティカルログ出力イベント
        /// </summary>
        public delegate void CbWriteCriticalLog(string log,string stackTrace);

        #endregion

        #region Fields

        /// <summary>
        /// ログの最大保持数
        /// </summary>
        private const int _maxQueueCount = 40; 

        /// <summary>
        /// フレーム数を使用する
        /// </summary>
        static bool _useFrameCount = true;

        /// <summary>
        /// Shared by all MakeLog calls and cleared at the start of each one, so the result is
        /// copied out with ToString before the method returns.
        /// </summary>
        static StringBuilder _sb = new StringBuilder();

        /// <summary>
        /// ログの保存用キュー
        /// </summary>
        public static Queue<string> _QueueLog = new Queue<string>();

        /// <summary>
        /// クリティカルログが書き込まれた時に呼ばれるイベント
        /// </summary>
        public static CbWriteCriticalLog _cbWriteCriticalLog = null;

        /// <summary>
        /// ログのフィルター
        /// </summary>
        public static string[] _filters = null;

        #region Property

        /// <summary>
        /// ログ出力が有効かどうか
        /// </summary>
        static bool _logEnable = false;
        public static bool LogEnable
        {
            get
            {
                return _logEnable;
            }
            set
            {
                // Replay happens only on a change from false to true; setting the same value again
                // does nothing.
                if(_logEnable != value)
                {
                    _logEnable = value;

                    if(_logEnable)
                    {
                        // A copy of the queue is walked because Log calls MakeLog, which enqueues
                        // and may dequeue on _QueueLog during the loop.
                        var itr = new Queue<string>(_QueueLog).GetEnumerator();
                        while(itr.MoveNext())
                        {
                            // Each replayed entry goes through MakeLog again, so it gets the
                            // current frame and time prefix in front of its stored one and is
                            // added to the queue once more.
                            Log(itr.Current);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// １行のログの最大文字数
        /// </summary>
        static int _maxLineLength = 0;
        public static int MaxLineLength
        {
            set
            {
                _maxLineLength = value;
            }
        }
        #endregion

        #endregion

        #region Method

        /// <summary>
        /// ログの作成
        /// </summary>
        static string MakeLog(object message)
        {
            _sb.Length = 0;


            string log = null;
            // A null message becomes the text "null"; any other non-string is converted with
            // ToString.
            if(message != null && message.GetType() == typeof(string))
            {
                log = message as string;
            }
            else if (message == null)
            {
                log = "null";
            }
            else
            {
                log = message.ToString();
            }
            // When a filter array is set, a message passes only if it contains at least one filter
            // entry. An empty array lets nothing through.
            if(_filters != null)
            {
                bool isContine = false;
                for (int i = 0; i < _filters.Length; i++)
                {
                    var filter = _filters[i];
                    if(log.Contains(filter))
                    {
                        isContine = true;
                        break;
                    }
                }
                if(!isContine)
                {
                    // Null tells every caller to stop without writing or recording anything.
                    return null;
                }
            }

            // A limit of zero or less turns truncation off. With a limit of 10, a 25-character
            // message keeps its first 10 characters, and the prefix is added after the cut.
            if (0 < _maxLineLength && _maxLineLength < log.Length)
            {
                log = log.Substring(0, _maxLineLength);
            }

            if (_useFrameCount)
            {
                // Frame 120 at 3.5 seconds gives "[120:3.500] text". Because the format has no
                // digit before the point, 0.25 seconds shows as ".250".
                _sb.AppendFormat("[{0}:{1:.000}] {2}", Time.frameCount, Time.realtimeSinceStartup, log);
            }
            else
            {
                _sb.Append(log);
            }

            //再生中のみログを保存する
            if(Application.isPlaying)
            {
                //ログの最大件数を超えていた場合は先頭を削除する
                if (_QueueLog.Count >= _maxQueueCount)
                {
                    // Caps the history at 40 entries by dropping the oldest before adding the
                    // newest.
                    _QueueLog.Dequeue();
                }

                //ログのフォーマーマットを保存
                _QueueLog.Enqueue(_sb.ToString());
            }

            return _sb.ToString();
        }

        /// <summary>
        /// Unity の Console にログを書き込むメソッド
        /// </summary>
        public static void Log(object message)
        {
            // MakeLog runs before the LogEnable check, so filtered-in messages are queued even
            // while output is disabled.
            string log = MakeLog(message);
            if(string.IsNullOrEmpty(log))
            {
                return;
            }
            if(!LogEnable)
            {
                return;
            }
            UnityEngine.Debug.Log(log);
        }

        /// <summary>
        /// Unity の Console にログを書き込むメソッド
        /// </summary>
        public static void Log(object message, UnityEngine.Object context)
        {
            string log = MakeLog(message);
            if (string.IsNullOrEmpty(log))
            {
                return;
            }
            if (!LogEnable)
            {
                return;
            }
            // The context object is passed to Unity so the Console entry can point to it.
            UnityEngine.Debug.Log(log, context);
        }

        /// <summary>
        /// Unity の Console にエラーを書き込むメソッド
        /// </summary>
        public static void LogError(object message)
        {
            string log = MakeLog(message);
            if (string.IsNullOrEmpty(log))
            {
                return;
            }
            if (!LogEnable)
            {
                return;
            }
            // Same path as Log, but the message is written at error severity.
            UnityEngine.Debug.LogError(log);
        }

        /// <summary>
        /// Unity の Console にエラーを書き込むメソッド
        /// </summary>
        public static void LogError(object message, UnityEngine.Object context)
        {
            string log = MakeLog(message);
            if (string.IsNullOrEmpty(log))
            {
                return;
            }
            if (!LogEnable)
            {
                return;
            }
            UnityEngine.Debug.LogError(log, context);
        }

        /// <summary>
        /// Unity の Console に警告を書き込むメソッド
        /// </summary>
        public static void LogWarning(object message)
        {
            string log = MakeLog(message);
            if (string.IsNullOrEmpty(log))
            {
                return;
            }
            if (!LogEnable)
            {
                return;
            }
            // Same path as Log, written at warning severity.
            UnityEngine.Debug.LogWarning(log);
        }

        /// <summary>
        /// LogErrorとスタックトレースを記録する
        /// </summary>
        public static void LogCritical(object message)
        {
            string log = MakeLog(message);
            if (string.IsNullOrEmpty(log))
            {
                return;
            }

            //スタックトレースを記録する
            string stackTrace = StackTraceUtility.ExtractStackTrace();
            // Drops everything up to and including the first newline. If there is no newline,
            // IndexOf returns -1 and the whole trace is kept.
            stackTrace = stackTrace.Substring(stackTrace.IndexOf("\n") + 1);
            // The callback runs before the LogEnable check, so critical messages reach it even
            // when console output is off. Filtered-out messages never reach it.
            if(_cbWriteCriticalLog != null)
            {
                _cbWriteCriticalLog(log, stackTrace);
            }

            if(!LogEnable)
            {
                return;
            }
            // Written with error severity, without the trace that was passed to the callback.
            UnityEngine.Debug.LogError(log);
        }        
        #endregion

        
    }
}
