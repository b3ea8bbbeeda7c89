/*
 * Declares the operations a camera plug-in offers its host and a plain record of driver details.
 * It also holds a key=value reader and writer for CameraPara.ini beside the program. The ini class
 * caches nothing: every read or write reloads the whole file, every write rewrites it, and both
 * find keys through FindKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Emgu.CV;

namespace CL_CCDBasicDataType;

/// <summary>
/// The base of the camera plug-ins.
/// </summary>
public abstract class Class_CameraBasic
{
    public abstract CameraInfoEx GetCameraName();
    public abstract int InitCameraDevice();
    public abstract void SetCameraExposure(int index, int Exposure);
    public abstract Mat GetCameraIntptr(int index);
    public abstract int SetRGBGain(int index, int R, int G, int B);
    public abstract int SetOtherPara01(int index, int p1, int p2, int p3);
    public abstract int SetOtherPara02(int index, double p1, double p2, double p3);
    public abstract void OpenCameraPara(int index);
    public abstract void CloseCameraDevice();
}

/// <summary>
/// A driver's description.
/// </summary>
public class CameraInfoEx
{
    public string CameraName;
    public int m_IsHaveDevice;
    public string m_SoftVER;
    public string m_WriteName;
    public string m_ChangeTime;
}

/// <summary>
/// The camera ini file: CameraPara.ini in the program's folder.
/// </summary>
public class XProfIniFile_CameraPara
{
    public static readonly XProfIniFile_CameraPara Instance = new();
    private readonly string m_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CameraPara.ini");

    /// <summary>
    /// A missing file reads as no lines, so reads return their defaults and the first write creates
    /// the file.
    /// </summary>
    private string[] Lines => File.Exists(m_Path) ? File.ReadAllLines(m_Path) : new string[0];

    public int ReadInt(string section, string key, int defaultValue)
    {
        string[] lines = Lines;
        int line = FindKey(lines, section, key, out _);
        // The value is the text after the first '=' and goes through int.TryParse, which allows
        // surrounding spaces. So "RX0 = 1" gives 1, while "RY0=x" or an absent key gives
        // defaultValue.
        return line >= 0 && int.TryParse(lines[line].Substring(lines[line].IndexOf('=') + 1), out int value) ? value : defaultValue;
    }

    public void WriteInt(string section, string key, int value)
    {
        List<string> lines = new(Lines);
        int line = FindKey(lines, section, key, out int end);
        // An absent key goes right after its section's last non-blank line. For example, [X],
        // Open1=1, [Basler_System], Open0=1 gains the key as its fifth line. An absent section is
        // appended as a header with the key below it.
        if (line < 0)
        {
            if (end < 0)
            {
                lines.Add("[" + section + "]");
                end = lines.Count;
            }
            lines.Insert(line = end, "");
        }
        lines[line] = key + "=" + value;
        File.WriteAllLines(m_Path, lines);
    }

    // The key's line, else -1; end: where the section ends, -1 if there is none.
    private static int FindKey(IList<string> lines, string section, string key, out int end)
    {
        string current = null;
        end = -1;
        for (int i = 0; i < lines.Count; i++)
        {
            string line = lines[i].Trim();
            current = line.StartsWith("[") ? line : current;
            // Headers match trimmed and case-sensitively, and blank lines never advance end. A key
            // counts only inside the named section, so Open1 under [X] is not found in
            // [Basler_System].
            if (current == "[" + section + "]" && line.Length > 0)
            {
                end = i + 1;
                if (line.Split('=')[0].Trim() == key)
                {
                    return i;
                }
            }
        }
        return -1;
    }
}
