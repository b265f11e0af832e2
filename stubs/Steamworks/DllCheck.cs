// Stand-in for Steamworks.DllCheck (Steamworks.NET): the native library check; always passes here.
namespace Steamworks
{
    public static class DllCheck
    {
        public static bool Test() => true;
    }
}
