// Stand-in for Steamworks.Packsize (Steamworks.NET): the struct packing check; always passes here.
namespace Steamworks
{
    public static class Packsize
    {
        public static bool Test() => true;
    }
}
