// Plain stand-in for Awesome.Iiko.ViewSession, the library that the plug-in's views run in inside iikoFront.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
