// Stand-ins for Basler's pylon SDK, which no registry serves: two unused fields name these types.
namespace PylonC.NET
{
    public class PylonBuffer<T>
    {
    }
}

namespace PylonC.NETSupportLibrary
{
    public class ImageProvider
    {
    }
}
