// Stand-in for Emgu CV, which no registry here serves: a Mat holding its pixels in managed memory.
using System;

namespace Emgu.CV
{
    public class Mat
    {
        private readonly byte[] m_Data;

        public Mat(int rows, int cols, CvEnum.DepthType depthType, int channels)
        {
            Rows = rows;
            Cols = cols;
            m_Data = new byte[rows * cols * channels];
        }

        public readonly int Rows, Cols;

        public void SetTo(byte[] data)
        {
            Array.Copy(data, m_Data, m_Data.Length);
        }

        public byte[] GetRawData()
        {
            return m_Data;
        }
    }
}

namespace Emgu.CV.CvEnum
{
    public enum DepthType
    {
        Cv8U
    }
}

namespace Emgu.CV.Reg
{
    public class Placeholder
    {
    }
}
