/*
 * Checklist editor for six camera slots, three items each, loaded through CameraUserDate. Items
 * run Open, RX, RY per slot, so slot i's items sit at 3i to 3i+2. Closing the form writes every
 * item back to the ini.
 */
using System.Windows.Forms;
using CL_CCDBasicDataType;

namespace CM_AVT;

/// <summary>
/// The six slots' Open, RX and RY, saved on closing.
/// </summary>
public class Form_CameraPara : Form
{
    public readonly CheckedListBox m_CheckedListBox = new() { CheckOnClick = true, Dock = DockStyle.Fill };

    public Form_CameraPara()
    {
        Text = "AVT";
        for (int i = 0; i < 6; i++)
        {
            CameraUserDate cameraUserDate = new();
            cameraUserDate.LoadCameraUserDate(i);
            m_CheckedListBox.Items.Add("Open" + i, cameraUserDate.Open);
            m_CheckedListBox.Items.Add("RX" + i, cameraUserDate.RX);
            m_CheckedListBox.Items.Add("RY" + i, cameraUserDate.RY);
        }
        Controls.Add(m_CheckedListBox);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        for (int i = 0; i < m_CheckedListBox.Items.Count; i++)
        {
            // The item text is the key, such as "RY2", under Basler_System. Unchecked items are
            // written as 0, so every key gets an explicit value.
            XProfIniFile_CameraPara.Instance.WriteInt("Basler_System", (string)m_CheckedListBox.Items[i], m_CheckedListBox.GetItemChecked(i) ? 1 : 0);
        }
        base.OnFormClosed(e);
    }
}
