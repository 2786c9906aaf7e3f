/*
 * Two text layout directions, left-to-right and right-to-left.
 */
namespace PeldaVex.Common.ViewModels.View
{
    public enum FlowDirectionEnum
    {
        LeftToRight,
        RightToLeft
    }
}
