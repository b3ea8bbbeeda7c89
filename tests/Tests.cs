/*
 * NUnit tests drive the plug-in as its host does. The cameras are stub PGM files in a fresh
 * temporary folder, and CameraPara.ini is rewritten in the base directory each time. The stub
 * keeps opener and feature state statically per file path, so new Camera objects from Device see
 * the plug-in's effects. The fresh folder per Start keeps that state from leaking between tests,
 * while Form_Output's text does accumulate.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AVT.VmbAPINET;
using CL_CCDBasicDataType;
using FormTextShow;
using NUnit.Framework;

namespace CM_AVT.Tests;

/// <summary>
/// The plug-in as the host calls it.
/// </summary>
public class Tests_Camera_AVT
{
    private string m_Folder;

    private static Camera Device(int index)
    {
        Vimba vimba = new();
        vimba.Startup();
        return vimba.Cameras[index];
    }

    private void WritePgm(int index, int width, int first)
    {
        // Writes an 8-bit PGM two rows high, with pixel values counting up from first. For
        // example, WritePgm(0, 3, 10) gives a header of "P5 3 2 255\n" and pixels 10 to 15.
        File.WriteAllBytes(m_Folder + index + ".pgm", ("P5 " + width + " 2 255\n").Select(c => (byte)c).Concat(Enumerable.Range(first, width * 2).Select(i => (byte)i)).ToArray());
    }

    // Two PGM cameras, slot 1 off.
    private Class_CameraBasic Start(string ini = "Open0=1")
    {
        // Open1=1 sits under [X], so slot 1 stays off unless ini sets it under [Basler_System].
        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CameraPara.ini", "[X]\nOpen1=1\n[Basler_System]\n" + ini);
        m_Folder = Directory.CreateDirectory(Path.GetTempPath() + Path.GetRandomFileName()).FullName + "/";
        // The files are named 0.pgm and 1.pgm, and Startup sorts them ordinally, so camera index
        // matches file number.
        Environment.SetEnvironmentVariable("VIMBA_CAMERAS", m_Folder);
        WritePgm(0, 3, 10);
        WritePgm(1, 1, 0);
        Class_CameraBasic camera = new Class_Camera_AVT();
        CameraInfoEx info = camera.GetCameraName();
        Assert.AreEqual("AVT 1.0.0 XZ 2021-09-29", string.Join(" ", info.CameraName, info.m_SoftVER, info.m_WriteName, info.m_ChangeTime));
        Assert.AreEqual(2, camera.InitCameraDevice());
        return camera;
    }

    [Test]
    public void GetCameraName_SlotOnOnlyWhenKeyIsOne()
    {
        // RX0 with spaces still parses to 1. Open1=2 is expected unchecked, and RY0=x fails to
        // parse, so only Open0 and RX0 end up checked.
        Start("Open0=1\nRX0 = 1\nOpen1=2\nRY0=x");
        Assert.AreEqual("Open0 RX0", string.Join(" ", new Form_CameraPara().m_CheckedListBox.CheckedItems.Cast<string>()));
    }

    [Test]
    public void InitCameraDevice_OpensCamerasWhoseSlotIsOpen()
    {
        Start();
        // An opened camera reports read-only access, so camera 0 is expected open and camera 1,
        // whose slot is off, untouched.
        Assert.AreEqual("VmbAccessModeRead VmbAccessModeFull, VmbAccessModeRead", Device(0).PermittedAccess + " " + Device(1).PermittedAccess);
    }

    [Test]
    public void SetCameraExposure_ReachesCamera_ErrorGoesToOutput()
    {
        Class_CameraBasic camera = Start();
        camera.SetCameraExposure(0, 5000);
        // Index 2 is past both cameras; the test expects the failure to appear as
        // ArgumentOutOfRange text in the output window rather than as an exception.
        camera.SetCameraExposure(2, 1);
        Assert.AreEqual(5000, Device(0).Features["ExposureTime"].FloatValue);
        StringAssert.Contains("ArgumentOutOfRange", Form_Output.Instance.m_TextBox.Text);
    }

    [Test]
    public void GetCameraIntptr_GrabsAnew_SlotOffGivesNull()
    {
        Class_CameraBasic camera = Start();
        Emgu.CV.Mat image = camera.GetCameraIntptr(0);
        // For the 3x2 image, byte 5 is the last pixel, 10 + 5 = 15.
        Assert.AreEqual(new[] { 2, 3, 10, 15 }, new[] { image.Rows, image.Cols, image.GetRawData()[0], image.GetRawData()[5] });
        WritePgm(0, 1, 200);
        Assert.AreEqual(new[] { 200, 201 }, camera.GetCameraIntptr(0).GetRawData());
        Assert.IsNull(camera.GetCameraIntptr(1));
    }

    [Test]
    public void UnsupportedSetters_ReturnZero()
    {
        Class_CameraBasic camera = Start();
        Assert.AreEqual(0, camera.SetRGBGain(0, 1, 2, 3) + camera.SetOtherPara01(0, 1, 2, 3) + camera.SetOtherPara02(0, 1, 2, 3));
    }

    [Test]
    public void CloseCameraDevice_FreesOpenedCameras_NotSkippedOnes()
    {
        Class_CameraBasic camera = Start("Open0=1\nOpen1=1");
        camera.CloseCameraDevice();
        // Another Camera object now holds camera 0. The stub's Close throws for a non-opener, so
        // the second close is expected to free camera 1 while leaving camera 0 alone.
        Device(0).Open(VmbAccessModeType.VmbAccessModeFull);
        camera.InitCameraDevice();
        camera.CloseCameraDevice();
        Assert.True(Device(1).PermittedAccess.HasFlag(VmbAccessModeType.VmbAccessModeFull));
    }

    [Test]
    public void CameraPara_SavedOnClose_NextInitUsesIt()
    {
        Class_CameraBasic camera = Start("Open0=1\nRX0=1");
        camera.CloseCameraDevice();
        Form_CameraPara form = new();
        form.Show();
        // Item 3 is Open1, slot 1's first item. Closing writes it as 1, so the next init is
        // expected to open camera 1 while RX0 keeps its saved 1.
        form.m_CheckedListBox.SetItemChecked(3, true);
        form.Close();
        Application.DoEvents();
        camera.GetCameraName();
        camera.InitCameraDevice();
        Assert.AreEqual(VmbAccessModeType.VmbAccessModeRead, Device(1).PermittedAccess);
        Assert.AreEqual(1, XProfIniFile_CameraPara.Instance.ReadInt("Basler_System", "RX0", 0));
    }
}
