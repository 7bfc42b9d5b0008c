using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Collections.Generic;

public sealed class NsLogFileManager : NsSingletonManaged<NsLogFileManager>
{
    public string _logFilePath
    {
        get;
        set;
    }

    private const string _fileName = "ClientLog.txt";

    private System.Threading.Thread _logProcessThread;
    private static bool _exitThread;
    private static System.Threading.ManualResetEvent _workController;

    public NsLogFileManager()
    {
        _logQueue = new Queue<NsLog.NsLogInfo>(); 
        // 플래그 값을 초기화한다.
        _exitThread = false;        // 쓰레드를 종료시키는 변수

        _logFilePath = GetLogFilePath(Application.platform);    // 로그 파일의 위치입니다.
        _workController = new System.Threading.ManualResetEvent(false);

            if (!string.IsNullOrEmpty(_logFilePath))
            {
                _logProcessThread = new Thread(ProcessLogFunc);
                _logProcessThread.Start(_logFilePath);
            }
        
                
    }
    private static Queue<NsLog.NsLogInfo> _logQueue = null;

    #region 로그파일에 출력
    public void PrintLogToMyLogFile(NsLog.LogType logType, string message)
    {
        // 쓰레드가 생성되지 않았거나 비정상일 때
        if (_logProcessThread == null || !_logProcessThread.IsAlive)
        {
            return;
        }

        // 출시된 APK 파일에서는 debug log는 쓰지 않습니다.
        if (!Application.isEditor)
        {
            // In a non-debug player, plain Log entries are dropped here; Error, Warning and
            // ReleaseLog are still queued.
            if (!Debug.isDebugBuild && logType == NsLog.LogType.Log)
                return;		// release APK에서는 debug 로그를 쓰지 않습니다.
        }

        NsLog.NsLogInfo logInfo;
        logInfo.logType = logType;
        logInfo.logMessage = message;

        Monitor.Enter(_logQueue);		// 큐에 enqueue를 시키기 때문에 lock을 겁니다.
        try
        {
            _logQueue.Enqueue(logInfo);
        }
        finally
        {
            Monitor.Exit(_logQueue);
        }

        // 쓰레드가 동작하는 것을 이벤트를 통해 알려줍니다.
        _workController.Set();
    }

    public void Close()
    {
        if (_logProcessThread == null || !_logProcessThread.IsAlive)
            return;//쓰레드가 실행중이 아닐시 그대로 반환

            // Set wakes the writer if it is waiting; Join then blocks the caller until the totals
            // and end time are written and the file is closed.
            _exitThread = true;     
            _workController.Set();  
            _logProcessThread.Join();   
         //    스레드는 join 함수에 의해서 다른 스레드가 완료될 때까지 대기할 수 있다.
        
    }
    private static void ProcessLogFunc(object paramLogFilePath)
    {
        string logFilePath = paramLogFilePath as string;
        StreamWriter sw = null;
        int logCount = 0;
        int errorCount = 0;
        int warningCount = 0;

        sw = new StreamWriter(logFilePath);
        if (sw == null)
        {
            _workController.Close();
            return;
        }
        // AutoFlush puts each line on disk as it is written, so the file holds everything up to a
        // crash.
        sw.AutoFlush = true;

        sw.WriteLine("Start: " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString());

        while (true)
        {
            #region queue항목이 없다면 계속 대기합니다.
            // The event stays signaled while items remain, so the loop drains the queue one entry
            // per pass and resets only when it finds it empty.
            _workController.WaitOne();		// Set()이 불리기 전까지 여기서 블락됩니다.
            // 큐의 갯수가 없다면 로그의 큐를 채울 대기 상태로 이행합니다.
            if (_logQueue.Count == 0)
            {
                // Exit is checked only on an empty queue, so Close lets every queued message be
                // written before the summary lines.
                if (_exitThread)
                    break;
                _workController.Reset();    // 잠시 쓰레드를 멈춥니다.
                if (_logQueue.Count > 0 || _exitThread)
                    _workController.Set();
                continue;
            }
            #endregion

            // 로그 큐에서 하나를 꺼내어 출력합니다.
            NsLog.NsLogInfo logInfo;
            Monitor.Enter(_logQueue);		// Dequeue 동안에는 Lock을 겁니다.
            try
            {
                logInfo = _logQueue.Dequeue();
            }
            finally
            {
                Monitor.Exit(_logQueue);
            }

            string typeHeader = string.Empty;
            switch (logInfo.logType)
            {
                case NsLog.LogType.Log:
                // ReleaseLog shares the "Log" header and count; the headers are padded to 8 chars
                // so the columns line up.
                case NsLog.LogType.ReleaseLog:
                    typeHeader = "Log     ";
                    ++logCount;
                    break;
                case NsLog.LogType.Error:
                    typeHeader = "Error   ";
                    ++errorCount;
                    break;
                case NsLog.LogType.Warning:
                    typeHeader = "Warning ";
                    ++warningCount;
                    break;
            }

            sw.WriteLine("[ {0} / {1} ] {2}", typeHeader, DateTime.Now.ToLongTimeString(), logInfo.logMessage);

            // Loop 마다 잠시 1 Millisec. 정도 Sleep으로 재웁니다.
            Thread.Sleep(1);
        }

        sw.WriteLine("Log({0}) / Warning({1}) / Error({2})", logCount, warningCount, errorCount);
        sw.WriteLine("End:{0} {1}", System.DateTime.Now.ToShortDateString(), System.DateTime.Now.ToLongTimeString());

        sw.Close();
        _workController.Close();
    }

    // 큐에 대기중인 로그를 모두 기록했는지를 호출자가 판단하여 로그 대기 큐에서 대기합니다.
    // 일반 함수 호출은 대기가 불가능하므로 Life Cycle을 굴러가는 함수 안에서 대기해야 합니다.
    public void WaitProcessingLog()
    {
        if (_logProcessThread == null || !_logProcessThread.IsAlive)
        {
            return;
        }
        while (true)
        {
            Thread.Sleep(1);
            // Returns once the queue is empty, which can be while the last dequeued message is
            // still being written.
            if (_logQueue.Count == 0)
                return;
        }
    }
    #endregion

    #region 로컬 플랫폼에 로그 파일 경로 생성
    public static string GetLogFilePath(RuntimePlatform platform)
    {
        string path = string.Empty;

        switch (platform)
        {
            case RuntimePlatform.WindowsEditor:
                path = Application.dataPath;
                int temp = "/Assets".Length;
                // Strips the 7-char "/Assets", so "C:/Proj/Assets" becomes "C:/Proj" and the log
                // lands in the project root.
                path = path.Remove(path.Length - temp, temp);   // "Assets"를 제거합니다.
                break;
            case RuntimePlatform.WindowsPlayer:
                path = Application.dataPath;
                break;
            case RuntimePlatform.Android:
                path = Application.persistentDataPath;
                break;
            default:
                // 그 외 플랫폼에 대해서는 로그파일 미제공
                Debug.LogError("[" + platform.ToString() + "]은 Log를 지원하지 않습니다.");
                return string.Empty;
        }

        // 로그 파일의 최종 경로를 결정 짓습니다.
        path += "/Report";

        if(!Directory.Exists(path))
            Directory.CreateDirectory(path);
        // The file name is appended here, so the _fileName constant is not used.
        path += "/ClientLog.txt";

        return path;
    }
    #endregion
    
    
    
}
