/*
 * Console host that drives the camera plug-in through one full cycle. It prints the driver
 * description, initialises the devices, and sets each camera's exposure and grabs one image. Then
 * it opens the parameter dialog for slot 0, closes the devices and prints whatever the shared
 * output window collected.
 */
using System;
using System.Linq;
using CL_CCDBasicDataType;
using Emgu.CV;
using FormTextShow;

namespace CM_AVT;

/// <summary>
/// Does the host's part: each call in turn; the argument is the exposure.
/// </summary>
internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        Class_CameraBasic camera = new Class_Camera_AVT();
        CameraInfoEx info = camera.GetCameraName();
        Console.WriteLine(string.Join(" ", info.CameraName, info.m_SoftVER, info.m_WriteName, info.m_ChangeTime, info.m_IsHaveDevice));
        int count = camera.InitCameraDevice();
        Console.WriteLine("相机数 " + count);
        for (int i = 0; i < count; i++)
        {
            // The exposure is the first argument or 10000. A non-numeric argument makes int.Parse
            // throw before the first grab.
            camera.SetCameraExposure(i, args.Length > 0 ? int.Parse(args[0]) : 10000);
            Mat image = camera.GetCameraIntptr(i);
            Console.WriteLine(i + (image == null ? " 无图像" : ": " + image.Cols + "x" + image.Rows + " " + image.GetRawData().Average(b => b)));
        }
        camera.OpenCameraPara(0);
        camera.CloseCameraDevice();
        Console.Write(Form_Output.Instance.m_TextBox.Text);
    }
}
