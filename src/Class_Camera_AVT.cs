/*
 * Wraps the cameras found through a Vimba helper behind the Class_CameraBasic interface.
 * GetCameraName reloads six slots of open and flip flags from an ini profile. InitCameraDevice
 * then starts the helper and opens each enabled camera that grants full access. GetCameraIntptr
 * grabs one frame per call into a cached 8-bit single-channel Mat. Slot flags are indexed in
 * parallel with the camera list, so GetCameraName must run before InitCameraDevice; otherwise,
 * with any camera present, indexing the empty slot list throws and init returns 0.
 * CloseCameraDevice closes only slots still marked open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PylonC.NET;
using PylonC.NETSupportLibrary;
using CL_CCDBasicDataType;
using Emgu.CV;
using CL_LogNote;
using AVT.VmbAPINET;
using Emgu.CV.Reg;
using FormTextShow;


namespace CM_AVT
{
    public class Class_Camera_AVT : CL_CCDBasicDataType.Class_CameraBasic
    {
        private string DLLName = "Class_Camera_AVT";
        private List<AVT.VmbAPINET.Camera> cameras = new List<Camera>();
        /// <summary>
        /// Overwritten for each camera opened, so it ends up holding the id of the last one.
        /// </summary>
        private string cameraID = null;
        private VimbaHelper vimbaHelper = new VimbaHelper();
        public List<ImageProvider> m_ListImageProvider = new List<ImageProvider>();
        private PylonBuffer<Byte> m_ingBuf = null;
        /// <summary>
        /// Sized to the camera count at init; each entry holds the latest grab for that index and
        /// stays null until the first one.
        /// </summary>
        Mat[] m_outImg_Arr;
        /// <summary>
        /// Holds one entry per slot, 0 to 5, matched to cameras by list position.
        /// </summary>
        List<CameraUserDate> m_ListUserDate = new List<CameraUserDate>();

        /// <summary>
        /// Besides describing the driver, this loads the settings of the six camera slots anew.
        /// </summary>
        public override CameraInfoEx GetCameraName()
        {
            CL_CCDBasicDataType.CameraInfoEx camInfo = new CL_CCDBasicDataType.CameraInfoEx();
            camInfo.CameraName = "AVT";
            camInfo.m_IsHaveDevice = 0;
            camInfo.m_SoftVER = "1.0.0";
            camInfo.m_WriteName = "XZ";
            camInfo.m_ChangeTime = "2021-09-29";
            m_ListUserDate.Clear();
            // Slot i reads the keys Open{i}, RX{i} and RY{i}, so slot 0 uses Open0.
            for (int i = 0; i < 6; i++)
            {
                CameraUserDate cameraUserDate= new CameraUserDate();
                cameraUserDate.LoadCameraUserDate(i);
                m_ListUserDate.Add(cameraUserDate);
            }



            return camInfo;
        }


        /// <summary>
        /// 初始化设备AVT工业相机
        /// </summary>
        public override int InitCameraDevice()
        {
            try
            {
                vimbaHelper.Startup();
                cameras = vimbaHelper.CameraList;
                for (int i = 0; i < cameras.Count; i++)
                {
                    // Index 6 is the seventh camera; it and any after it are never opened.
                    if (i>5)
                    {
                        MessageBox.Show("最多只支持6个相机");
                        CL_LogNote.Class_Note.Instance.ShowNote("最多只支持6个相机");
                        break;
                    }
                    if (m_ListUserDate[i].Open)
                    {
                        AVT.VmbAPINET.Camera camera = cameras[i];
                        VmbAccessModeType accessModes = camera.PermittedAccess;
                        // A camera is opened only when full access is permitted; otherwise it is
                        // skipped and its slot turned off.
                        m_ListUserDate[i].Open = (accessModes & VmbAccessModeType.VmbAccessModeFull) == VmbAccessModeType.VmbAccessModeFull;
                        if (m_ListUserDate[i].Open)
                        {
                            cameraID = camera.Id;
                            camera.Open(VmbAccessModeType.VmbAccessModeFull);
                            Form_Output.Instance.ShowTexts("打开相机" + i.ToString());
                            CL_LogNote.Class_Note.Instance.ShowNote("打开相机" + i.ToString());
                        }
   
                    }
                  
                }

                // Covers every detected camera, including ones past the sixth or left closed, as
                // does the returned count.
                m_outImg_Arr = new Mat[cameras.Count];



                return cameras.Count;

            }
            catch (Exception ex)
            {
                Form_Output.Instance.ShowTexts("InitCameraDevice" + ex.ToString());
                MessageBox.Show("InitCameraDevice" + ex.ToString());
                return 0;
            }
        }
        private void CameraInitPara(int index)
        {

         

        }
        /// <summary>
        /// 设置相机曝光
        /// </summary>
        public override void SetCameraExposure(int index,int Exposure)
        {

            try
            {
                // The integer exposure is written to a float feature; a bad index or a missing
                // feature is only reported in the output window.
                cameras[index].Features["ExposureTime"].FloatValue = Exposure;
            }
            catch (Exception ex)
            {
                Form_Output.Instance.ShowTexts(ex.ToString());
                
            }

        }
        public override Mat GetCameraIntptr(int index)
        {
            try
            {
                // A closed slot returns the Mat cached from an earlier grab, or null if there was
                // none.
                if (m_ListUserDate[index].Open==false)
                {
                    CL_LogNote.Class_Note.Instance.ShowNote("该相机未被打开");
                    return m_outImg_Arr[index];
                }
                Form_Output.Instance.ShowTexts("取图相机ID" + cameras[index].Id);
                AVT.VmbAPINET.Frame frame = null;
                byte[] data = vimbaHelper.AcquireSingleImage(cameras[index], cameras[index].Id, out frame);

                // The frame is taken as one byte per pixel. For a 1280 by 1024 frame, that means
                // 1,310,720 bytes are copied in.
                m_outImg_Arr[index] = new Mat((int)frame.Height, (int)frame.Width, Emgu.CV.CvEnum.DepthType.Cv8U, 1);
                m_outImg_Arr[index].SetTo(data);

                return m_outImg_Arr[index];
            }
            catch (Exception ex)
            {
                CL_LogNote.Class_Note.Instance.ShowNote_Error("取图" + ex.ToString());

                Form_Output.Instance.ShowTexts("取图异常" + m_outImg_Arr?.Length);
                MessageBox.Show("InitCameraDevice" + ex.ToString());
                // A failed grab returns null, but any earlier cached Mat stays in the array.
                return null;
            }

        }

        /// <summary>
        /// Does not touch the camera; it reports 0 to the caller.
        /// </summary>
        public override int SetRGBGain(int index, int R, int G, int B)
        {
            return 0;
        }
        public override int SetOtherPara01(int index, int p1, int p2, int p3)
        {
            return 0;
        }
        public override int SetOtherPara02(int index, double p1, double p2, double p3)
        {
            return 0;
        }

        /// <summary>
        /// The index is ignored; the dialog is modal and blocks the caller until it closes.
        /// </summary>
        public override void OpenCameraPara(int index)
        {
            Form_CameraPara form_CameraPara = new Form_CameraPara();
            form_CameraPara.ShowDialog();
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        public override void CloseCameraDevice()
        {

            CL_LogNote.Class_Note.Instance.ShowNote("关闭相机");
            for (int i = 0; i < cameras.Count; i++)
            {
                if (i>5)
                {
                    break;
                }
                // Slots turned off at init, by config or by denied access, are skipped here.
                if (m_ListUserDate[i].Open)
                {
                    cameras[i].Close();
                }
            }
            Form_Output.Instance.ShowTexts("关闭相机");

        }

    }

    public class CameraUserDate
    {
        public bool Open=true;
        public bool RX = true;
        public bool RY = true;

        public void LoadCameraUserDate(int Index = 0)
        {
            // Reads section Basler_System. A missing key reads as 0, which sets the flag false and
            // overrides the true initializers.
            Open = CL_CCDBasicDataType.XProfIniFile_CameraPara.Instance.ReadInt("Basler_System", "Open" + Index, 0) == 1;
            RX = CL_CCDBasicDataType.XProfIniFile_CameraPara.Instance.ReadInt("Basler_System", "RX" + Index, 0) == 1;
            RY = CL_CCDBasicDataType.XProfIniFile_CameraPara.Instance.ReadInt("Basler_System", "RY" + Index, 0) == 1;
            
        }


    }
}
