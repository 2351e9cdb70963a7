/*
 * Mutable holder pairing a Point with a double; the constructor assigns both through the public
 * setters, and neither value is checked.
 */
using System.Windows;

namespace GoogleSearchConvBeltPanel
{
    public class TransformationPosition
    {
        public TransformationPosition(Point tt, double st)
        {
            TT=tt;
            ST=st;
        }
        Point tt;

        public Point TT
        {
            get { return tt; }
            set { tt = value; }
        }

        double st;

        public double ST
        {
            get { return st; }
            set { st = value; }
        }
    }
}
