/*
 * Reads and writes keys in a config.ini file through the Win32 private-profile functions, so it
 * works only on Windows. The editor uses a file under Assets/Resources, while a built player uses
 * config.ini next to the working directory.
 */
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

public class NsINIUtil
{
    private string _path;

    [DllImport("kernel32", CharSet = CharSet.Ansi)]
    private static extern int GetPrivateProfileString(string section
                            , string key
                            , string def
                            , StringBuilder retVal
                            , int size
                            , string filePath);

    [DllImport("kernel32")]
    private static extern long WritePrivateProfileString(string section
                                , string key
                                , string val
                                , string filePath);

    /// <summary>
    /// The path is fixed here, and every GetValue and SetValue call uses it.
    /// </summary>
    public NsINIUtil()
    {
        if (true != Application.isEditor)
        {
            _path = "./config.ini";
        }
        else
        {
            _path = "Assets/Resources/ScriptEncrypted/config.ini";
        }
    }

    public string GetValue(string Section, string Key)
    {
        StringBuilder strTemp = new StringBuilder(255);
        // Values longer than the 255-character buffer come back truncated. A missing section or
        // key gives the empty default.
        GetPrivateProfileString(Section, Key, string.Empty, strTemp, 255, _path);
        return strTemp.ToString();
    }

    public void SetValue(string Section, string Key, string Value)
    {
        WritePrivateProfileString(Section, Key, Value, _path);
    }
}
