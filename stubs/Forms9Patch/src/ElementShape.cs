// Stands in for Forms9Patch's ElementShape.
namespace Forms9Patch
{
    public enum ElementShape
    {
        Rectangle,
        Square,
        Circle
    }
}
