using System.Drawing;

namespace Obnolin
{
    static class BoundsUtilities
    {
        // The union of two rectangles; starting from the empty rectangle at 0,0 it always takes in
        // the origin.
        public static Rectangle AddBounds(Rectangle sourceBounds, Rectangle newBounds)
        {
            return Rectangle.Union(sourceBounds, newBounds);
        }

        // The rectangle moved by the offset that brings negative coordinates to 0.
        public static Rectangle ZeroRectangle(Rectangle sourceRectangle, Point offset)
        {
            return new Rectangle(sourceRectangle.X + offset.X, sourceRectangle.Y + offset.Y, sourceRectangle.Width, sourceRectangle.Height);
        }
    }
}
