using System;
using System.IO;

namespace CL_LogNote;

/// <summary>
/// The log: timed lines in the day's file in Log beside the program.
/// </summary>
public class Class_Note
{
    public static readonly Class_Note Instance = new();

    public void ShowNote(string text)
    {
        string folder = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log")).FullName;
        File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), DateTime.Now.ToString("HH:mm:ss ") + text + Environment.NewLine);
    }

    public void ShowNote_Error(string text)
    {
        ShowNote("错误: " + text);
    }
}
