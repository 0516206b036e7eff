/*
 * Text anchors: three plain horizontal values, followed by top, middle and bottom rows of left,
 * center and right.
 */
namespace DorvoTor.Geometry.Primitives
{
    public enum TextJustification
    {
        Left,
        Center,
        Right,
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
