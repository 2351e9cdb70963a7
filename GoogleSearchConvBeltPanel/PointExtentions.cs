/*
 * Rotates points about the origin, measures distance between points, and names a set of animation
 * speeds.
 */
using System;
using System.Windows;

namespace GoogleSearchConvBeltPanel
{
    public static class PointExtentions
    {
        public static Point GetRotatedFrom00(this Point p1, double Angle)
        {
            double lenght = System.Math.Pow(System.Math.Pow(p1.X, 2) + System.Math.Pow(p1.Y, 2), 0.5);
            // The point is converted to polar form; Angle, in radians, is added to its polar
            // angle, so (1,0) rotated by π/2 gives about (0,1).
            double tg = Math.Atan2(p1.Y, p1.X);
            return new Point(lenght * Math.Cos(tg + Angle), lenght * Math.Sin(tg + Angle));
        }

        public static  double Point2PointDistance(Point p1, Point p2)
        {
            // Euclidean distance: (0,0) to (3,4) gives 5.
            return System.Math.Pow(System.Math.Pow(p2.X - p1.X, 2) + System.Math.Pow(p2.Y - p1.Y, 2), 0.5);
        }
    }

    public enum AnimationSpeeds
    {
        /// <summary>
        /// Manual is 0, and s1 to s3 follow as 1 to 3.
        /// </summary>
        Manual=0,
        s1,
        s2,
        s3
    }
}
