/*
 * Thin wrapper over Vimba. Startup must run before CameraList, which copies the cameras into a new
 * list. A grab waits up to 2000 ms and returns the frame's buffer.
 */
using System.Collections.Generic;
using AVT.VmbAPINET;

namespace CM_AVT;

/// <summary>
/// Starts Vimba, lists its cameras, grabs frames.
/// </summary>
public class VimbaHelper
{
    private Vimba m_Vimba;

    public List<Camera> CameraList => new(m_Vimba.Cameras);

    public void Startup()
    {
        m_Vimba = new Vimba();
        m_Vimba.Startup();
    }

    public byte[] AcquireSingleImage(Camera camera, string id, out Frame frame)
    {
        frame = null;
        camera.AcquireSingleImage(ref frame, 2000);
        return frame.Buffer;
    }
}
