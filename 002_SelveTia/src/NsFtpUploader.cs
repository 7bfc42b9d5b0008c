/*
 * Copies the client log and Unity's own log into the working directory, zips them and sends the
 * zip to an FTP server without blocking. Upload names the zip and builds the request, then
 * EndGetStreamCallback builds and streams the zip, and EndGetResponseCallback finishes the
 * transfer. Every path deletes the temporary files. _localFileFullPath is set in Upload and read
 * later by SharpZip on the callback thread, so it holds the name from the latest Upload call. A
 * failure lowers _tryUploadCount, and _waitingForUpload tells callers whether a transfer is in
 * flight.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Concurrent;

using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// Passed as AsyncState so each callback can reach its request and the zip file name.
/// </summary>
public class FtpState
{
    public FtpWebRequest _request = null;
    public string _fileName;
    public string _condition;
    public string _stackTrace;
    public LogType _logType;

    public FtpState(string condition, string stackTrace, LogType type)
    {
        _condition = condition;
        _stackTrace = stackTrace;
        _logType = type;
    }
}
public class NsFtpUploader : NsSingletonManaged<NsFtpUploader>
{
    private const string _clientLogFile = "Client.log";

    private string _unityLogFilePath;
    private string _unityLogFile;
    private string _localFileFullPath;

    private bool _waitingForUpload = false;
    /// <summary>
    /// Starts at 3 and drops by one on each failed attempt; nothing here resets it.
    /// </summary>
    private int _tryUploadCount = 3;

    public int tryUploadCount
    {
        get { return _tryUploadCount; }
    }
    public bool waitingForUpload
    {
        get { return _waitingForUpload; }
    }

    /// <summary>
    /// Picks the Unity log location by platform. On any other platform both fields stay null, so
    /// File.Copy in CreateUploadFile throws and the attempt ends in the catch path.
    /// </summary>
    public NsFtpUploader()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
                {
                    string unityLogPath = Application.temporaryCachePath;
                    // Keeps only the text before the first "Temp" in the cache path. For
                    // "C:/A/Local/Temp/X/Y", results[0] is "C:/A/Local/", and the log path is
                    // built under it.
                    string[] results = unityLogPath.Split(new string[] { "Temp" }, StringSplitOptions.RemoveEmptyEntries);
                    _unityLogFile = "Editor.log";
                    _unityLogFilePath = results[0] + "/Unity/Editor/" + _unityLogFile;
                }
                break;

            case RuntimePlatform.WindowsPlayer:
                {
                    _unityLogFile = "output_log.txt";
                    _unityLogFilePath = Application.dataPath + "/" + _unityLogFile;
                }
                break;
        }
    }

    private void CreateUploadFile()
    {
        string clientLogPath = NsSingletonManaged<NsLogFileManager>.instance._logFilePath;

        // Both copies overwrite any earlier copies with the same fixed names, and SharpZip then
        // reads from these copies.
        File.Copy(clientLogPath, _clientLogFile, true);
        File.Copy(_unityLogFilePath, _unityLogFile, true);

        SharpZip(_clientLogFile, _unityLogFile);
    }
    /// <summary>
    /// Writes each file as an entry named by its file name only, stamped with the current time,
    /// into the zip at _localFileFullPath.
    /// </summary>
    public void SharpZip(params string[] filenames)
    {
        using (ZipOutputStream s = new ZipOutputStream(File.Create(_localFileFullPath)))
        {
            byte[] buffer = new byte[4096];
            foreach (string file in filenames)
            {
                ZipEntry entry = new ZipEntry(Path.GetFileName(file));
                entry.DateTime = DateTime.Now;

                s.PutNextEntry(entry);

                using (FileStream fs = File.OpenRead(file))
                {
                    int sourceBytes;
                    do
                    {
                        // The final Read returns 0, so the last Write sends nothing and the loop
                        // stops.
                        sourceBytes = fs.Read(buffer, 0, buffer.Length);
                        s.Write(buffer, 0, sourceBytes);
                    } while (sourceBytes > 0);
                }
            }
            // Finish writes the zip directory. Without it the archive cannot be opened.
            s.Finish();
            s.Close();
        }
    }

    public void Upload(string condition, string stackTrace, LogType type)
    {
        // hh is the 12-hour clock with no AM/PM, so a morning time and an evening time with the
        // same hour give the same text.
        string time = DateTime.Now.ToString("yyMMdd.hhmm");
        string sessionId = NsSingletonManaged<NsMyInfo>.instance._sessionId.ToString();
        // The remote file name is built from time and session id; the local zip name is the same
        // without the colon, which Windows does not allow in file names.
        string remoteFileName = time + "(userID:" + sessionId + ").zip";
        _localFileFullPath = remoteFileName.Replace(":", "_");

        Uri serverUri = new Uri("ftp://" + NsSingletonBehaviour<NsMainScript>.instance._logServerIp + "/" + Path.Combine(NsSingletonBehaviour<NsMainScript>.instance._logServerPath, remoteFileName));
        FtpWebRequest reqFTP = (FtpWebRequest)FtpWebRequest.Create(serverUri);
        reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
        reqFTP.Credentials = new NetworkCredential(NsSingletonBehaviour<NsMainScript>.instance._logServerId, NsSingletonBehaviour<NsMainScript>.instance._logServerPass);

        FtpState state = new FtpState(condition, stackTrace, type);
        state._request = reqFTP;
        state._fileName = _localFileFullPath;
        // Only opens the data channel here. The zip is built later in EndGetStreamCallback, once
        // the server supplies a stream.
        reqFTP.BeginGetRequestStream(new AsyncCallback(EndGetStreamCallback), state);
        _waitingForUpload = true;
    }

    void EndGetStreamCallback(IAsyncResult ar)
    {
        FtpState state = (FtpState)ar.AsyncState;

        try
        {
            Stream requestStream = (Stream)state._request.EndGetRequestStream(ar);

            // The zip is made here, on the callback thread, after the request stream is obtained.
            CreateUploadFile();

            // Copy the file contents to the request stream.
            const int bufferLength = 2048;
            byte[] buffer = new byte[bufferLength];
            int count = 0;
            int readBytes = 0;
            FileStream stream = File.OpenRead(state._fileName);
            do
            {
                // Streams in 2048-byte chunks, and the final read of 0 bytes ends the loop.
                readBytes = stream.Read(buffer, 0, bufferLength);
                requestStream.Write(buffer, 0, readBytes);
                count += readBytes;
            }
            while (readBytes != 0);

            requestStream.Close();
            stream.Dispose();
            // The upload only completes once the server's response is received in
            // EndGetResponseCallback.
            state._request.BeginGetResponse(new AsyncCallback(EndGetResponseCallback), state);
        }
        catch (Exception e)
        {
            // On failure the counter drops, the flag clears, the temporary files are removed and
            // the request is aborted.
            _tryUploadCount--;
            _waitingForUpload = false;

            DeleteFile(state);
            state._request.Abort();

            Debug.Log("FTP UPLOAD - " + e);
        }
    }
    void EndGetResponseCallback(IAsyncResult ar)
    {
        FtpState state = (FtpState)ar.AsyncState;

        try
        {
            FtpWebResponse response = (FtpWebResponse)state._request.EndGetResponse(ar);
            response.Close();

            DeleteFile(state);

            Debug.Log("FTP Upload Completed");
        }
        catch (Exception e)
        {
            _tryUploadCount--;
            state._request.Abort();

            DeleteFile(state);

            Debug.Log("FTP UPLOAD - " + e);
        }
        // Cleared on both success and failure, after the files are deleted.
        _waitingForUpload = false;
    }
    /// <summary>
    /// Removes the zip and both log copies. File.Delete does nothing for a file that does not
    /// exist.
    /// </summary>
    void DeleteFile(FtpState state)
    {
        File.Delete(state._fileName);
        File.Delete(_clientLogFile);
        File.Delete(_unityLogFile);
    }
}
