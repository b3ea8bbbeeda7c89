/*
 * Output window whose single shared Instance holds a read-only text box. ShowTexts appends one
 * line, so text accumulates for the whole process.
 */
using System;
using System.Windows.Forms;

namespace FormTextShow;

/// <summary>
/// The output window; the host shows it.
/// </summary>
public class Form_Output : Form
{
    public static readonly Form_Output Instance = new();
    public readonly TextBox m_TextBox = new() { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill };

    public Form_Output()
    {
        Controls.Add(m_TextBox);
    }

    public void ShowTexts(string text)
    {
        m_TextBox.AppendText(text + Environment.NewLine);
    }
}
