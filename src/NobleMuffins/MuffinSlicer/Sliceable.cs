// Stand-in for the slicer package's Sliceable component (the cutting itself is in stubs/MuffinSlicer);
// it lives here because the pieces it hands back are the game's ProductParts.
namespace NobleMuffins.MuffinSlicer
{
    public class Sliceable : SliceableCore<ProductPart> { }
}
