// Stand-in for the Allied Vision Vimba .NET API, a device SDK that no registry serves: each 8-bit
// binary PGM file in the folder named by VIMBA_CAMERAS is a camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace AVT.VmbAPINET;

[Flags]
public enum VmbAccessModeType
{
    VmbAccessModeFull = 1,
    VmbAccessModeRead = 2
}

public class Vimba
{
    private string[] m_Files;

    public Camera[] Cameras => Array.ConvertAll(m_Files, file => new Camera(file));

    public void Startup()
    {
        string folder = Environment.GetEnvironmentVariable("VIMBA_CAMERAS");
        m_Files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pgm") : new string[0];
        Array.Sort(m_Files, StringComparer.Ordinal);
    }
}

public class Feature
{
    public double FloatValue;
}

public class Frame
{
    public uint Width, Height;
    public byte[] Buffer;
}

/// <summary>
/// A camera; as a device's, its features and opener last the whole process.
/// </summary>
public class Camera
{
    private static readonly Dictionary<string, Camera> s_Openers = new();
    private static readonly Dictionary<string, Dictionary<string, Feature>> s_Features = new();
    private readonly string m_File;

    public Camera(string file)
    {
        m_File = file;
    }

    public string Id => Path.GetFileNameWithoutExtension(m_File);
    public Dictionary<string, Feature> Features => s_Features.TryGetValue(m_File, out var features) ? features : s_Features[m_File] = new() { { "ExposureTime", new() } };
    public VmbAccessModeType PermittedAccess => s_Openers.ContainsKey(m_File) ? VmbAccessModeType.VmbAccessModeRead : VmbAccessModeType.VmbAccessModeFull | VmbAccessModeType.VmbAccessModeRead;
    private string OpenedFile => s_Openers.TryGetValue(m_File, out Camera opener) && opener == this ? m_File : throw new InvalidOperationException(Id + ": not opened");

    /// <summary>
    /// This stub ignores the mode and records this instance as the opener, even over another one.
    /// Vimba opens the camera in the requested access mode.
    /// </summary>
    public void Open(VmbAccessModeType mode)
    {
        s_Openers[m_File] = this;
    }

    public void Close()
    {
        s_Openers.Remove(OpenedFile);
    }

    /// <summary>
    /// This stub ignores the timeout and reads the file at once, whereas Vimba waits up to timeout
    /// milliseconds for a frame.
    /// </summary>
    public void AcquireSingleImage(ref Frame frame, uint timeout)
    {
        byte[] file = File.ReadAllBytes(OpenedFile);
        Match header = Regex.Match(Encoding.ASCII.GetString(file), @"^P5(?:\s|#.*\n)+(\d+)(?:\s|#.*\n)+(\d+)(?:\s|#.*\n)+\d+\s");
        if (!header.Success)
        {
            throw new InvalidOperationException(Id + ": no 8-bit PGM");
        }
        frame = new Frame { Width = uint.Parse(header.Groups[1].Value), Height = uint.Parse(header.Groups[2].Value) };
        frame.Buffer = new byte[frame.Width * frame.Height];
        Array.Copy(file, header.Length, frame.Buffer, 0, frame.Buffer.Length);
    }
}
