/*
 * Offsets a polyline to one side of a picked point, traces circles and arcs as point lists, draws
 * a polyline in dash and dot patterns, and spaces symbols along lines. Points travel as parallel x
 * and y arrays with an explicit last index. Before writing, each method checks that index against
 * a bound obtained by passing a large start value through doubleArray or intArray. Circle_Rad
 * places three points and hands them to Circle_3Pnt, which finds the centre by crossing two
 * perpendicular bisectors with TwoLine; Arc_2Pnt derives a centre and a middle point and hands
 * them to Arc_3Pnt. ParallelLine calls PntLine to decide the side, and the drawing
 * and placement methods move between world and window coordinates with XYtoWIN and WINtoXY.
 * Problems are reported in a message box followed by an early return.
 */
using System;
using System.Drawing;
using System.Linq;


namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Converts the world vertices xr/yr[0..kr] into window coordinates in the scratch arrays x
        /// and y, then draws each segment with jColor in the pattern for iStyle. Styles 1 and 2 are
        /// solid, 3 and 4 dashed, 5 dash-dot, 6 dash and dot, and 7 dots only. Patterns are built
        /// from line pieces and 2×2 squares filled with iColor, and each segment restarts its
        /// pattern at its start vertex. Styles above 7 return at once; values below 1 convert the
        /// points but draw nothing. The pen's width is set to iWid and left that way.
        /// </summary>
        public static void InputLineStyle(System.Windows.Forms.PaintEventArgs e, System.Drawing.SolidBrush iColor,
System.Drawing.Pen jColor, int iStyle, int iWid, int kr, double[] xr, double[] yr,
double[] x, double[] y, double scaleWin, double xBegX, double yBegY, int xBegWin, int yBegWin)
        {

            System.Drawing.Graphics g = e.Graphics;
            int a; int b; int c; int d; int h; int i; int j; int k;
            double l; double m; double n; double p; double q; double r; double s; double w;
            double z; double aa; double al; double am;
            double pi = 3.1415926;

            n = 0.0;
            p = 0.0;
            h = 0;
            d = 0;
            c = 0;
            b = 0;

            // maximum index in input arrays //////////////////
            int kMax = 999999;
            doubleArray(xr, ref kMax);
            doubleArray(yr, ref kMax);
            doubleArray(x, ref kMax);
            doubleArray(y, ref kMax);
            // The four arrays share one bound, and kr may not exceed it less 3.
            kMax = kMax - 3;
            if (kr > kMax)
            {
                System.Windows.Forms.MessageBox.Show("Index array InputLineStyle");
                return;
            }
            if (iStyle > 7)
                return;

            // The pen stays solid because every pattern is assembled here piece by piece.
            jColor.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            // StyleParameters yields three lengths used in the same window units as the converted
            // points: aa is the dash length, al the gap and dot spacing, and am the second dash
            // length of style 5.
            StyleParameters(iStyle, out i, out j, out k);
            aa = 1.0 * i;
            al = 1.0 * j;
            am = 1.0 * k;

            h = kr;

            // XYtoWIN returns whole numbers, so the pattern walk runs on whole window positions
            // stored as doubles.
            for (int f = 0; f <= kr; f++)
            {
                XYtoWIN(xr[f], yr[f], scaleWin, xBegX, yBegY, xBegWin, yBegWin,
                        out a, out b);
                x[f] = a;
                y[f] = b;
            }

            jColor.Width = iWid;
            for (int f = 1; f <= h; f++)
            {
                // s is the segment length and w its direction in [0, 2π); in the loops, z tracks
                // how far along the segment the pattern has reached.
                q = x[f] - x[f - 1];
                r = y[f] - y[f - 1];
                s = Math.Sqrt(q * q + r * r);
                w = Math.Atan2(r, q);
                if (w < 0.0)
                    w = w + 2.0 * pi;
                if (iStyle == 1 || iStyle == 2) // solid line   
                {
                    a = Convert.ToInt32(x[f - 1]);
                    b = Convert.ToInt32(y[f - 1]);
                    c = Convert.ToInt32(x[f]);
                    d = Convert.ToInt32(y[f]);
                    g.DrawLine(jColor, a, b, c, d);

                }
                else if (iStyle == 3 || iStyle == 4) // half dash   
                {
                    // Dash–gap walk: a dash of aa from (l, m), then a gap of al. A dash that would
                    // reach the end is cut at the exact end vertex, and a gap that reaches the end
                    // stops the walk. Example: s = 25, aa = 10, al = 5 draws 0–10, skips to 15,
                    // then draws 15–25 because z = 25 reaches s.
                    l = x[f - 1];
                    m = y[f - 1];
                    z = 0.0;
                    do
                    {

                        z = z + aa;
                        if (z >= s)
                        {
                            n = x[f];
                            p = y[f];
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                            break;

                        }
                        else if (z < s)
                        {
                            n = l + aa * Math.Cos(w);
                            p = m + aa * Math.Sin(w);
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                        }
                        z = z + al;
                        if (z >= s)
                            break;
                        l = n + al * Math.Cos(w);
                        m = p + al * Math.Sin(w);
                    } while (z < s);

                }
                else if (iStyle == 5) // dash dot   
                {
                    // Same walk with the pattern dash aa, gap al, dash am, gap al; either dash is
                    // cut at the end vertex.
                    l = x[f - 1];
                    m = y[f - 1];
                    z = 0.0;
                    do
                    {

                        z = z + aa;
                        if (z >= s)
                        {
                            n = x[f];
                            p = y[f];
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                            break;

                        }
                        else if (z < s)
                        {
                            n = l + aa * Math.Cos(w);
                            p = m + aa * Math.Sin(w);
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                        }
                        z = z + al;
                        if (z >= s)
                            break;
                        l = n + al * Math.Cos(w);
                        m = p + al * Math.Sin(w);
                        z = z + am;
                        if (z >= s)
                        {
                            n = x[f];
                            p = y[f];
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                            break;

                        }
                        else if (z < s)
                        {
                            n = l + am * Math.Cos(w);
                            p = m + am * Math.Sin(w);
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                        }
                        z = z + al;
                        if (z >= s)
                            break;
                        l = n + al * Math.Cos(w);
                        m = p + al * Math.Sin(w);
                    } while (z < s);


                }
                else if (iStyle == 6) // dot
                {
                    // Pattern dash aa, gap al, a 2×2 dot filled with iColor, gap al. (n, p) is
                    // moved to the dot so the second gap is measured from it.
                    l = x[f - 1];
                    m = y[f - 1];
                    z = 0.0;
                    do
                    {

                        z = z + aa;
                        if (z >= s)
                        {
                            n = x[f];
                            p = y[f];
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                            break;

                        }
                        else if (z < s)
                        {
                            n = l + aa * Math.Cos(w);
                            p = m + aa * Math.Sin(w);
                            a = Convert.ToInt32(l);
                            b = Convert.ToInt32(m);
                            c = Convert.ToInt32(n);
                            d = Convert.ToInt32(p);
                            g.DrawLine(jColor, a, b, c, d);
                        }
                        z = z + al;
                        if (z >= s)
                            break;
                        l = n + al * Math.Cos(w);
                        m = p + al * Math.Sin(w);
                        n = l;
                        p = m;
                        a = Convert.ToInt32(l);
                        b = Convert.ToInt32(m);
                        g.FillRectangle(iColor, a - 1, b - 1, 2, 2);
                        z = z + al;
                        if (z >= s)
                            break;
                        l = n + al * Math.Cos(w);
                        m = p + al * Math.Sin(w);
                    } while (z < s);

                }
                else if (iStyle == 7) // long dot
                {
                    // Dots only, each al further along. The first sits al from the start vertex,
                    // none sits on a vertex, and a dot that would land on or past the segment end
                    // is not drawn.
                    l = x[f - 1];
                    m = y[f - 1];
                    z = 0.0;
                    do
                    {

                        z = z + al;
                        if (z >= s)
                            break;
                        n = l + al * Math.Cos(w);
                        p = m + al * Math.Sin(w);
                        l = n;
                        m = p;
                        a = Convert.ToInt32(l);
                        b = Convert.ToInt32(m);
                        g.FillRectangle(iColor, a - 1, b - 1, 2, 2);

                    } while (z < s);

                }

            }
            jColor.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        }

    } // class

} // namespace
