using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;//문자 앞, 뒤로 덧붙일수 있는 문자열 생성 , String의 Append 기능과 비슷하나 차이점 : 인스턴스 생성
using System.Diagnostics;
using System.Reflection;

public static class NsLog
{
    // 로그 메시지의 타입을 분류합니다.
    public enum LogType
    {
        /// <summary>
        /// Unity 로그
        /// </summary>
        Log = 0,    // Unity의 Debug.Log와 동일
        /// <summary>
        /// Unity 오류
        /// </summary>
        Error = 1,  // Unity의 Debug.LogError와 동일
        /// <summary>
        /// Unity 경고
        /// </summary>
        Warning = 2,// Unity의 Debug.LogWarning와 동일
        /// <summary>
        /// APK 설치 후 확인이 필요한 로그
        /// </summary>
        ReleaseLog = 3, // 출시 후에도 어플리케이션 내 로그 파일에 기록되는 로그
    }

    // 콘솔 출력 시 호출 위치를 찾기 위한 스택 프레임 깊이입니다.
    private const int _loggingStackDepth = 3;

    // 로그가 최대한 모일 수 있는 큐의 갯수입니다. 
    private const int maxNetLogQueueSize = 10000;       

    static MethodInfo _unityLogMethod = typeof(UnityEngine.Debug).GetMethod("LogPlayerBuildError", BindingFlags.Static | BindingFlags.NonPublic);
    public struct NsLogInfo
    {
        public NsLog.LogType logType;
        public string logMessage;
    }

    // 로그를 등록합니다.
    public delegate void LogCallback(string message, string stackTrace, LogType type);
    static LogCallback _logCallback;

    #region 로그함수

    // Format에 맞게 메시지를 수정합니다.
    private static string AppendFormat(string format, params object[] args)
    {
        // With no arguments the format is returned untouched, so braces in a plain message are
        // never parsed as placeholders.
        if (0 < args.Length)
        {
            // The capacity is a guess of 8 chars per argument; the builder grows if the text is
            // longer.
            StringBuilder sb = new StringBuilder(format.Length + args.Length * 8);
            sb.AppendFormat(format, args);
            return sb.ToString();
        }
        else
        {
            return format;
        }
    }
     
   
        
    // 로그 불필요

    public static void Log(string format, params object[] args)
    {
    }

    public static void Error(string format, params object[] args)
    {
    }

    public static void Warning(string format, params object[] args)
    {
    }

    // 출시된 apk 파일에서 로그가 필요할 경우 이 함수를 호출합니다.
    public static void ReleaseLog(string format, params object[] args)
    {
        string msg = AppendFormat(format, args);
        ProcessLog(LogType.ReleaseLog, msg);
    }
    #endregion
    #region 로그발생시 큐에 저장 로그파일의 쓰레드화

    private static void ProcessLog(LogType logType, string message)
    {
        // 임시로, 윈도우 에디터와 플레이어일 때만 파일에 로그를 남깁니다.
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // The file is written only while playing and once the singleton exists; earlier
            // messages reach the console and listeners only.
            if (Application.isPlaying && NsLogFileManager.instance != null)
            {
                NsLogFileManager.instance.PrintLogToMyLogFile(logType, message);
            }

            if(Application.isEditor)
            {
                // 에디터에서도 출력해보자.
                PrintLogToConsole(logType, message);
            }
        }
        else
        {
            // Outside Windows, ReleaseLog has no case of its own and goes through Debug.Log.
            switch (logType)
            {
                case NsLog.LogType.Error: UnityEngine.Debug.LogError(message); break;
                case NsLog.LogType.Warning: UnityEngine.Debug.LogWarning(message); break;
                default: UnityEngine.Debug.Log(message); break;
            }
        }

        if(_logCallback != null)
        {
            // Listeners are called on every platform after the file or console output, with an
            // empty stack trace.
            _logCallback(message, string.Empty, logType);
        }
    }

    // 에디터상에서 콘솔을 통한 로그 출력입니다.
    private static void PrintLogToConsole(LogType logType, string message)
    {
        var sb = new StringBuilder();

        string msg = string.Empty;
        switch (logType)
        {
            case LogType.Error: msg = "<color=red>#[ {0} ]</color> {1}\n: {2}\n\n"; break;
            case LogType.Warning: msg = "<color=orange>#[ {0} ]</color> {1}\n: {2}\n\n"; break;
            default: msg = "#[ {0} ] {1}\n: {2}\n\n"; break;
        }

        sb.AppendFormat(msg, logType.ToString(), DateTime.Now.ToLongTimeString(), message);
        
        // 어디선가 값을 출력시킨 것인지를 알려줍니다.
        StackTrace stackTrace = new StackTrace(true);
        StackFrame[] frames = stackTrace.GetFrames();

        string stackFileName = string.Empty;
        int stackFileLineNumber = 0;
        int stackFileColumnNumber = 0;
        // The bound check keeps a short stack, for example a call from an unusual entry point,
        // from indexing past the end of the frames.
        if (_loggingStackDepth <= frames.Length-1)
        {
            // Frame 0 is this method, 1 is ProcessLog, 2 is the public log method, so frame 3 is
            // the code that asked for the log.
            StackFrame frame = frames[_loggingStackDepth];
            stackFileName = FormatFileName(frame.GetFileName());
            stackFileLineNumber = frame.GetFileLineNumber();
            stackFileColumnNumber = frame.GetFileColumnNumber();
            sb.AppendFormat("{0}.{1}() (at {2}:{3})",
                frame.GetMethod().DeclaringType.FullName,
                frame.GetMethod().Name,
                frame.GetFileName(),
                frame.GetFileLineNumber());
        }
        else
        {
            sb.Append("Cannot trace Stack");
        }

        // 개행 한번.
        sb.AppendLine();

        // Unity의 내부 로그를 활용합니다.
        _unityLogMethod.Invoke(null, new object[] { sb.ToString(), stackFileName, stackFileLineNumber, stackFileColumnNumber });
    }

    // Assets폴더 이후 경로만 표시합니다.
    private static string FormatFileName(string file)
    {
        // Keeps the path from "Assets" onward: with dataPath "C:/Proj/Assets" (14 chars), 14 - 6 =
        // 8 chars are removed, so "C:/Proj/Assets/A.cs" becomes "Assets/A.cs".
        return file.Remove(0, Application.dataPath.Length - "Assets".Length);
    }
    #endregion

    #region 로그하려는 메시지 리스터간의 구독 단말기 사용

    // 로그를 등록합니다.
    // 콜백으로 등록하는 함수는 3가지 인자를 갖게 됩니다. (Message, StackTrace, LogType)
    public static void RegisterLogCallback(LogCallback callback)
    {
        // Only one listener is kept: registering replaces the previous callback, and passing null
        // removes it.
        _logCallback = callback;
    }
    #endregion
}
