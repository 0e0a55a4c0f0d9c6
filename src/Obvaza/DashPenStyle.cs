/*
 * Holds two pens, a dash style, a distance and a point rectangle as public fields copied one for
 * one from the constructor. Nothing is checked or derived, and the pens are kept by reference, so
 * later changes to a passed Pen show through this object.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Obvaza
{
    internal class DashPenStyle
    {
        public DashPenStyle(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, int in_distence, int in_point_x, int in_point_y, int in_point_w, int in_point_h)
        {
            this.FrontPen = in_pen_front;
            this.BackPen = in_pen_back;
            this.DashStyle = in_pen_style;
            this.Distance = in_distence;
            this.PointX = in_point_x;
            this.PointY = in_point_y;
            this.PointWidth = in_point_w;
            this.PointHeight = in_point_h;
        }

        public DashStyle DashStyle;

        public int Distance;

        public int PointX;

        public int PointY;

        public int PointWidth;

        public int PointHeight;

        public Pen FrontPen;

        public Pen BackPen;
    }
}
