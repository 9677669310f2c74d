/*
 * Offsets a polyline to one side of a picked point, traces circles and arcs as point lists, draws
 * a polyline in dash and dot patterns, and spaces symbols along lines. Points travel as parallel x
 * and y arrays with an explicit last index. Before writing, each method checks that index against
 * a bound obtained by passing a large start value through doubleArray or intArray. Circle_Rad
 * places three points and hands them to Circle_3Pnt, which finds the centre by crossing two
 * perpendicular bisectors with TwoLine; Arc_2Pnt derives a centre and a middle point and hands
 * them to ArcThroughThreePoints. ParallelLine calls PntLine to decide the side, and the drawing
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
        /// Input vertices are x1/y1[0..k1], so k1 is the number of segments. The output gets one
        /// point per vertex: the start and end vertices are moved Dist along their segment's
        /// normal, and each inner vertex is moved to where the two neighbouring offset edges meet.
        /// k2 returns the last index written: -1 if the first bounds check fails and 0 if a later
        /// one does. Segments shorter than 0.001 in both axes produce no point, so k2 can be below
        /// k1.
        /// </summary>
        public static void ParallelLine(double xSel, double ySel, double Dist,
   int k1, ref double[] x1, ref double[] y1, out int k2, ref double[] x2, ref double[] y2)
        {

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l; double m; double n; double p; double q; double r;
            double s; double w; double x; double y; double z; double aa; double al; double am;
            double ao; double ar;
            int jj; int kr; int av; int az; int bb;

            bb = 0;
            c = 0.0;
            b = 0.0;
            a = 0.0;
            i = 0.0;
            h = 0.0;
            g = 0.0;
            e = 0.0;
            d = 0.0;
            r = 0.0;
            q = 0.0;
            p = 0.0;
            n = 0.0;
            m = 0.0;
            l = 0.0;
            y = 0.0;
            x = 0.0;
            w = 0.0;
            s = 0.0;
            ar = 0.0;
            ao = 0.0;
            am = 0.0;
            al = 0.0;
            aa = 0.0;
            z = 0.0;
            // j holds π to seven places and k a full turn; every angle below is normalised into
            // [0, k).
            j = 3.1415926;
            k = 2.0 * j;
            k2 = -1;
            az = -1;
            av = 0;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // find right start point ////////////////////////
            int kMax = 999999;
            // kMax starts high and is passed through doubleArray for both input arrays; after
            // subtracting 2 it must not be below k1, since the loops read x1[k1].
            doubleArray(x1, ref kMax);
            doubleArray(y1, ref kMax);
            kMax = kMax - 2;
            if (k1 > kMax)
            {
                System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                return;
            }
            else
            {
                // The same kind of bound is taken for the output arrays, and every write to x2/y2
                // below is checked against it before storing.
                kMax = 999999;
                doubleArray(x2, ref kMax);
                doubleArray(y2, ref kMax);
                kMax = kMax - 2;
                // q holds the smallest c found so far. Only segments where DistPnt reports kr > 0
                // and a positive c below q are used, so the side is judged from the segment with
                // the smallest positive c.
                q = 99999.9;
                for (jj = 1; jj <= k1; jj++)
                {
                    s = x1[jj - 1];
                    w = y1[jj - 1];
                    x = x1[jj];
                    y = y1[jj];
                    DistPnt(xSel, ySel, s, w, x, y,
                        out c, out kr, out ao, out ar);
                    if (kr > 0 && c > 0.0 && c < q)
                    {
                        q = c;
                        a = x - s;
                        b = y - w;
                        // check case (x,y)=(s,w)
                        if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                            continue;
                        d = Math.Atan2(b, a);
                        if (d < 0.0)
                            d = d + k;

                        // (l, m) is the foot of the perpendicular from the picked point to this
                        // segment's line; e is the direction from that foot to the picked point.
                        PntLine(xSel, ySel, s, w, x, y,
                                out l, out m);
                        a = xSel - l;
                        b = ySel - m;
                        // check case (xSel,ySel)=(l,m)
                        if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                            continue;
                        e = Math.Atan2(b, a);
                        if (e < 0.0)
                            e = e + k;
                        // g is the segment's left-hand normal d + π/2, and h is the unsigned
                        // difference between g and e, left unwrapped in [0, 2π).
                        g = d + 0.5 * j;
                        if (g >= k)
                            g = g - k;

                        if (e >= g)
                            h = e - g;
                        if (g > e)
                            h = g - e;
                    }
                }
            }

            // av selects the normal used for every offset. Example: a segment along +x has d = 0
            // and g = π/2. A point above gives e = π/2, h = 0 and av = 0, so offsets use d + π/2.
            // A point below gives e = 3π/2, h = π and av = 1, so offsets use d − π/2. If no
            // segment qualified, h stays 0 and av stays 0.
            if (h > 0.5 * j)
                av = 1;

            // move parallel line ////////////////////////////
            for (jj = 1; jj <= k1; jj++)
            {
                s = x1[jj - 1];
                w = y1[jj - 1];

                x = x1[jj];
                y = y1[jj];

                a = x - s;
                b = y - w;
                // check case (x,y)=(s,w)
                if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                    continue;
                d = Math.Atan2(b, a);
                if (d < 0.0)
                    d = d + k;
                // e is the offset normal of segment jj, on the side chosen by av.
                if (av == 0)
                {
                    e = d + 0.5 * j;
                    if (e >= k)
                        e = e - k;
                }

                if (av > 0)
                {
                    e = d - 0.5 * j;
                    if (e < 0.0)
                        e = e + k;
                }

                // The first segment contributes its start vertex moved Dist along e; it is written
                // before any corner point so x2 keeps vertex order.
                if (jj == 1)
                {
                    az = az + 1;
                    if (az > kMax)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                        k2 = 0;
                        return;
                    }
                    x2[az] = x1[jj - 1] + Dist * Math.Cos(e);
                    y2[az] = y1[jj - 1] + Dist * Math.Sin(e);
                }

                // The last segment contributes its end vertex moved along its own normal; with k1
                // = 1 the same segment writes both the start and end points.
                if (jj == k1)
                {
                    az = az + 1;
                    if (az > kMax)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                        k2 = 0;
                        return;
                    }
                    x2[az] = x1[jj] + Dist * Math.Cos(e);
                    y2[az] = y1[jj] + Dist * Math.Sin(e);
                }

                // For an inner vertex jj, h is the normal of the following segment, and the output
                // point joins the offset edges of segments jj and jj+1.
                if (jj < k1)
                {
                    a = x1[jj + 1] - x1[jj];
                    b = y1[jj + 1] - y1[jj];
                    // check case point jj+1 = point jj
                    if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                        continue;
                    g = Math.Atan2(b, a);
                    if (g < 0.0)
                        g = g + k;
                    if (av == 0)
                    {
                        h = g + 0.5 * j;
                        if (h >= k)
                            h = h - k;
                    }
                    if (av > 0)
                    {
                        h = g - 0.5 * j;
                        if (h < 0.0)
                            h = h + k;
                    }
                    // (z, aa) and (al, am) are vertex jj moved Dist along the normals of the
                    // incoming and outgoing segments.
                    z = x1[jj] + Dist * Math.Cos(e);
                    aa = y1[jj] + Dist * Math.Sin(e);
                    al = x1[jj] + Dist * Math.Cos(h);
                    am = y1[jj] + Dist * Math.Sin(h);
                    a = al - z;
                    b = am - aa;
                    q = Math.Sqrt(a * a + b * b);
                    // When the two offset points coincide, both segments share a direction and the
                    // plain offset point is already the corner.
                    if (q < 0.001)
                    {
                        az = az + 1;
                        if (az > kMax)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                            k2 = 0;
                            return;
                        }
                        x2[az] = x1[jj] + Dist * Math.Cos(e);
                        y2[az] = y1[jj] + Dist * Math.Sin(e);
                    }
                    else
                    {
                        // Otherwise the corner lies on the bisector through the midpoint (n, p) of
                        // the two offset points.
                        n = 0.5 * (z + al);
                        p = 0.5 * (aa + am);
                        // (a, b) runs from the vertex to that midpoint. It is zero when the two
                        // normals point opposite ways, where no corner can be formed, and the
                        // vertex then gets no output point.
                        a = n - x1[jj];
                        b = p - y1[jj];
                        // check case (n,p) = point jj
                        if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                            continue;
                        r = Math.Sqrt(a * a + b * b);
                        i = Math.Atan2(b, a);
                        if (i < 0.0)
                            i = i + k;
                        // For normals that differ by θ, r equals Dist·cos(θ/2), so Dist²/r =
                        // Dist/cos(θ/2) reaches the crossing of the two offset edges. Example: a
                        // 90° turn with Dist = 1 gives r ≈ 0.7071 and q ≈ 1.414.
                        q = Dist * Dist / r;
                        az = az + 1;
                        if (az > kMax)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                            k2 = 0;
                            return;
                        }
                        x2[az] = x1[jj] + q * Math.Cos(i);
                        y2[az] = y1[jj] + q * Math.Sin(i);
                    }

                }
            }

            // k2 is set before the closing step, which rewrites points but adds none.
            k2 = az;
            // First and last input vertices within 0.1 of each other mark a closed line. Both
            // output ends are then replaced by the crossing of the first and last offset edges, so
            // the offset closes in a corner.
            a = x1[k1] - x1[0];
            b = y1[k1] - y1[0];
            q = Math.Sqrt(a * a + b * b);
            if (q < 0.1)
            {
                s = x2[0];
                w = y2[0];
                x = x2[1];
                y = y2[1];

                z = x2[az];
                aa = y2[az];
                al = x2[az - 1];
                am = y2[az - 1];

                bb = 0;
                // TwoLine takes its points interleaved: line one's first point, line two's first,
                // line one's second, line two's second, as in PntLine and Circle_3Pnt. Here line
                // one is x2[0]–x2[1] and line two is x2[az]–x2[az−1].
                TwoLine(s, w, z, aa, x, y, al, am, out l, out m,
                     ref bb);
                x2[0] = l;
                y2[0] = m;
                x2[az] = l;
                y2[az] = m;
            }
        }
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

        /// <summary>
        /// Builds an arc of radius Rad from (xh, yh) to (xk, yk). The centre lies on the chord's
        /// perpendicular bisector, i = √(Rad² − h²) from the midpoint, where h is half the chord.
        /// iLong 0 puts it to the left of the chord direction, iLong 1 to the right, and any other
        /// value leaves it at (0, 0). The centre returns in xRad/yRad, the arc in xWork/yWork with
        /// kWork from ArcThroughThreePoints, and start, middle and end in xa/ya.
        /// </summary>
        public static void Arc_2Pnt(double xh, double yh, double xk, double yk,
double Rad, ref double xRad, ref double yRad, out int kWork,
ref double[] xWork, ref double[] yWork,
ref int iLong, ref double[] xa, ref double[] ya)
        {

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l;
            double[] xp = new double[5];
            double[] yp = new double[5];
            double p; double q; double r;
            int kWork2; int it; int i1; int i2;

            double z;
            z = 0.0;
            l = 3.1415926;
            i2 = 0;
            i1 = 0;
            it = 0;
            kWork = 0;
            j = k = 0.0;

            a = xk - xh;
            b = yk - yh;
            h = 0.5 * Math.Sqrt(a * a + b * b);
            // A radius no longer than half the chord cannot span both points, so no arc is made
            // and the centre is reset to (0, 0).
            if (Rad <= h)
            {
                kWork = 0;
                xRad = 0.0;
                yRad = 0.0;
                return;
            }

            // Coincident end points return with kWork 0 and xRad/yRad unchanged.
            z = Math.Sqrt(a * a + b * b);
            if (z < 0.001)
                return;

            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * l;

            c = 0.5 * (xh + xk);
            d = 0.5 * (yh + yk);
            g = e + 0.5 * l;
            if (g >= 2.0 * l)
                g = g - 2.0 * l;
            i = Math.Sqrt(Rad * Rad - h * h);
            if (iLong == 0)
            {
                j = c + i * Math.Cos(g);
                k = d + i * Math.Sin(g);
            }
            if (iLong == 1)
            {
                j = c - i * Math.Cos(g);
                k = d - i * Math.Sin(g);
            }
            xRad = j;
            yRad = k;
            c = j;
            d = k;
            // The middle point is Rad from the centre, opposite the direction g. Example: chord 8
            // (h = 4) and Rad = 5 give i = 3. With iLong 0 the middle point lies 2 from the chord
            // midpoint, away from the centre, which gives the short arc. With iLong 1 it lies 8
            // away on the centre's side, which gives the long arc.
            xp[1] = j - Rad * Math.Cos(g);
            yp[1] = k - Rad * Math.Sin(g);
            xp[0] = xh;
            yp[0] = yh;
            xp[2] = xk;
            yp[2] = yk;
            // ArcThroughThreePoints traces the arc through start, middle and end into xWork/yWork;
            // a kWork2 of 0 returns with kWork still 0.
            ArcThroughThreePoints(xp, yp, out p, out q, out r,
            out kWork2, ref xWork, ref yWork, ref it);
            if (kWork2 == 0)
                return;

            // maximum index in xWork and yWork
            int kMax = 999999;
            doubleArray(xWork, ref kMax);
            doubleArray(yWork, ref kMax);
            kMax = kMax - 2;
            // If kWork2 exceeds the work arrays' bound less 2, the arc is dropped and kWork reset
            // to 0.
            if (kWork2 > kMax)
            {
                System.Windows.Forms.MessageBox.Show("Index array Arc_2Pnt");
                kWork = 0;
                return;
            }
            kWork = kWork2;
            // The work point nearest the computed middle point, searched over indices 0 to
            // kWork2−1, is moved onto it so the middle point lies exactly on the polyline.
            i = 999999.9;
            for (int f = 0; f < kWork2; f++)
            {
                a = xWork[f] - xp[1];
                b = yWork[f] - yp[1];
                h = Math.Sqrt(a * a + b * b);
                if (h < i)
                {
                    i = h;
                    i1 = f;
                }
            }
            xWork[i1] = xp[1];
            yWork[i1] = yp[1];
            xa[0] = xh;
            ya[0] = yh;
            xa[1] = xp[1];
            ya[1] = yp[1];
            xa[2] = xk;
            ya[2] = yk;
        }

        /// <summary>
        /// Builds a full circle of radius Rad about (xRad, yRad). It places three points in xa/ya
        /// at π/4, π/4 + 2π/3 and π/4 + 4π/3, then lets Circle_3Pnt trace the polyline into
        /// xWork/yWork. kWork is the last index, or 0 when xa/ya are too small or Circle_3Pnt
        /// fails. Circle_3Pnt may swap xa[1] and xa[2].
        /// </summary>
        public static void Circle_Rad(double Rad, double xRad, double yRad, out int kWork,
                                ref double[] xWork, ref double[] yWork,
                                ref double[] xa, ref double[] ya)
        {
            double a; double b; double c; double d; double e; double g;
            int f;
            double h;
            g = 0.0;
            e = 0.0;
            d = 0.0;
            c = 0.0;
            b = 0.0;
            a = 0.0;

            kWork = 0;

            // maximum index in xa and ya
            int kMax = 999999;
            doubleArray(xa, ref kMax);
            doubleArray(ya, ref kMax);
            kMax = kMax - 3;
            if (kMax < 2)
            {
                System.Windows.Forms.MessageBox.Show("Index array Circle_rad");
                return;
            }

            h = 3.1415926;
            // g is a third of a turn, so the three points are spread evenly around the circle.
            g = 2.0 * h / 3.0;
            a = h / 4.0;
            xa[0] = xRad + Rad * Math.Cos(a);
            ya[0] = yRad + Rad * Math.Sin(a);
            a = a + g;
            xa[1] = xRad + Rad * Math.Cos(a);
            ya[1] = yRad + Rad * Math.Sin(a);
            a = a + g;
            xa[2] = xRad + Rad * Math.Cos(a);
            ya[2] = yRad + Rad * Math.Sin(a);
            // d, e and c receive Circle_3Pnt's radius and centre, which go unused here since both
            // are already known.
            Circle_3Pnt(xa, ya, out d, out e, out c,
                        out f, ref xWork, ref yWork);
            if (f == 0)
            {
                System.Windows.Forms.MessageBox.Show("Index array Circle_rad");
                return;
            }
            kWork = f;
        }
        /// <summary>
        /// Finds the circle through x/y[0..2] and traces it as a closed polyline in
        /// xWork/yWork[0..kWork]. The centre is the crossing of the perpendicular bisectors of
        /// p0–p1 and p1–p2, and the radius is the mean of the three centre distances. The trace
        /// runs from p0 by increasing angle back to p0. Coincident neighbouring points or a centre
        /// on p0 return with kWork 0; in the latter case xRad/yRad are already set.
        /// </summary>
        public static void Circle_3Pnt(
        double[] x, double[] y, out double Rad, out double xRad, out double yRad,
        out int kWork, ref double[] xWork, ref double[] yWork)


        {

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l; double m; double n; double p; double q; double r;
            double s; double w; double z;
            double aa; double al; double am; double ao;
            int ja; int jj; int jw; int jz;
            int k1; int k2; int Lt;

            ao = 0.0;
            am = 0.0;
            al = 0.0;
            aa = 0.0;
            z = 0.0;
            w = 0.0;
            s = 0.0;
            r = 0.0;
            q = 0.0;
            d = 0.0;
            c = 0.0;
            b = 0.0;
            a = 0.0;
            p = 0.0;
            i = 0.0;
            h = 0.0;
            g = 0.0;
            e = 0.0;
            m = 0.0;
            l = 0.0;
            k = 0.0;
            j = 0.0;
            Lt = 0;
            jz = 0;
            jw = 0;
            k2 = 0;
            k1 = 0;
            n = 3.1415926;
            Rad = 0.0;
            xRad = 0.0;
            yRad = 0.0;
            kWork = 0;

            // maximum index in input arrays //////////////////
            int kMax = 999999;
            doubleArray(x, ref kMax);
            doubleArray(y, ref kMax);
            // The input arrays must hold indices 0 to 2.
            if (kMax < 2)
            {
                System.Windows.Forms.MessageBox.Show("Index array Circle_3Pnt");
                return;
            }

            // maximum index in output arrays //////////////////
            kMax = 999999;
            doubleArray(xWork, ref kMax);
            doubleArray(yWork, ref kMax);
            kMax = kMax - 3;

            // check case {x[0],y[0]}=={x[1],y[1]}
            a = x[1] - x[0];
            b = y[1] - y[0];
            ao = Math.Sqrt(a * a + b * b);
            if (ao < 0.001)
                return;

            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * n;
            // (q, r)–(s, w) is the bisector of p0–p1: a segment through the chord midpoint along
            // its normal g, reaching h = |p2 − p0| each way.
            c = 0.5 * (x[0] + x[1]);
            d = 0.5 * (y[0] + y[1]);
            g = e + 0.5 * n;
            if (g >= 2.0 * n)
                g = g - 2.0 * n;
            a = x[2] - x[0];
            b = y[2] - y[0];
            h = Math.Sqrt(a * a + b * b);
            q = c + h * Math.Cos(g);
            r = d + h * Math.Sin(g);
            s = c - h * Math.Cos(g);
            w = d - h * Math.Sin(g);

            a = x[2] - x[1];
            b = y[2] - y[1];
            // check case {x[1],y[1]}=={x[2],y[2]}
            ao = Math.Sqrt(a * a + b * b);
            if (ao < 0.001)
                return;

            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * n;
            // (z, aa)–(al, am) is the bisector of p1–p2, built the same way with the same
            // half-length h.
            c = 0.5 * (x[1] + x[2]);
            d = 0.5 * (y[1] + y[2]);
            g = e + 0.5 * n;
            if (g >= 2.0 * n)
                g = g - 2.0 * n;
            z = c + h * Math.Cos(g);
            aa = d + h * Math.Sin(g);
            al = c - h * Math.Cos(g);
            am = d - h * Math.Sin(g);
            Lt = 0;
            // TwoLine crosses the two bisectors, giving the centre (c, d).
            TwoLine(q, r, z, aa, s, w, al, am, out c, out d,
                     ref Lt);
            xRad = c;
            yRad = d;
            // check case (xRad,yRad)==(x[0],y[0])
            a = x[0] - c;
            b = y[0] - d;
            ao = Math.Sqrt(a * a + b * b);
            if (ao < 0.001)
                return;

            // e is the angle of p0 seen from the centre; the trace starts there.
            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * n;
            j = Math.Sqrt(a * a + b * b);
            a = x[1] - c;
            b = y[1] - d;
            k = Math.Sqrt(a * a + b * b);
            a = x[2] - c;
            b = y[2] - d;
            l = Math.Sqrt(a * a + b * b);

            h = (j + k + l) / 3.0;
            Rad = h;

            // p is the circumference. The step i starts at 0.195, but the do-while adds 0.005
            // before its first test, so the smallest step is 0.2. It then grows by 0.005 until the
            // point count ja fits the work bound. Example: Rad = 10 gives p ≈ 62.83 and ja = 314
            // at step 0.2; with a bound of 200 the step grows to 0.315, giving ja = 199.
            p = 2 * n * h;

            // minimal step
            i = 0.195;
            ja = Convert.ToInt32(p / i + 0.000001);
            do
            {
                i = i + 0.005;
                ja = Convert.ToInt32(p / i + 0.000001);
            } while (ja > kMax);

            // m is the angular step. Points 1 to ja go round by increasing angle from p0, and
            // index ja is then overwritten with p0 so the polyline closes exactly.
            m = 2.0 * n / ja;
            xWork[0] = x[0];
            yWork[0] = y[0];
            g = e;
            for (jj = 1; jj <= ja; jj++)
            {
                g = g + m;
                if (g >= 2.0 * n)
                    g = g - 2.0 * n;
                xWork[jj] = c + h * Math.Cos(g);
                yWork[jj] = d + h * Math.Sin(g);
            }

            xWork[ja] = x[0];
            yWork[ja] = y[0];
            kWork = ja;

            // x[1], y[1]
            i = 999999.9;
            for (int f = 0; f < ja; f++)
            {
                a = xWork[f] - x[1];
                b = yWork[f] - y[1];
                h = Math.Sqrt(a * a + b * b);
                if (h < i)
                {
                    i = h;
                    jz = f;
                }
            }
            xWork[jz] = x[1];
            yWork[jz] = y[1];

            // x[2], y[2]
            i = 999999.9;
            for (int f = 0; f < ja; f++)
            {
                a = xWork[f] - x[2];
                b = yWork[f] - y[2];
                h = Math.Sqrt(a * a + b * b);
                if (h < i)
                {
                    i = h;
                    jw = f;
                }
            }
            xWork[jw] = x[2];
            yWork[jw] = y[2];

            // the same direction?
            if (jw < jz)
            {
                // If p2 landed at a lower index than p1, the two are swapped in the caller's x/y
                // so that x/y[0..2] follow the traced direction.
                c = x[2];
                d = y[2];
                x[2] = x[1];
                y[2] = y[1];
                x[1] = c;
                y[1] = d;
            }

        }

        /// <summary>
        /// Returns in (xm, ym) the foot of the perpendicular from (xx, yy) to the line through (x1,
        /// y1) and (x2, y2). It returns (0, 0) when those two points lie within 0.001 of each other
        /// in both axes.
        /// </summary>
        public static void PntLine(double xx, double yy, double x1, double y1, double x2, double y2,
         out double xm, out double ym)
        {

            // /////////////////////////////////////////////
            // The point normally to the line from the point
            // /////////////////////////////////////////////

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l; double m; double n;
            int jw;
            jw = 0;
            e = 0.0;
            d = 0.0;
            c = 0.0;
            b = 0.0;
            a = 0.0;
            i = 0.0;
            h = 0.0;
            k = 0.0;
            j = 0.0;
            l = 0.0;
            xm = 0.0;
            ym = 0.0;
            m = 3.1415926;
            n = 2.0 * m;

            h = x1 - xx;
            i = y1 - yy;
            j = Math.Sqrt(h * h + i * i);
            h = x2 - xx;
            i = y2 - yy;
            k = Math.Sqrt(h * h + i * i);
            // l, the larger distance from (xx, yy) to either end point, sets how far the crossing
            // line reaches; the distance to the line itself is never larger.
            if (j >= k)
                l = j;
            if (k > j)
                l = k;

            h = x2 - x1;
            i = y2 - y1;
            if (Math.Abs(h) < 0.001 && Math.Abs(i) < 0.001)
                return;
            e = Math.Atan2(i, h);
            if (e < 0.0)
                e = e + n;
            // g is the line's normal; (a, b) and (c, d) are placed on either side of (xx, yy)
            // using g and l, and TwoLine crosses that line with the given one.
            g = e + 0.5 * m;
            if (g >= n)
                g = g - n;
            a = xx - l * Math.Cos(g) - 1.0;
            b = yy - l * Math.Sin(g) - 1.0;
            c = xx + l * Math.Cos(g) + 1.0;
            d = yy + l * Math.Sin(g) + 1.0;

            jw = 0;
            TwoLine(x1, y1, a, b, x2, y2, c, d, out j, out k,
                    ref jw);
            xm = j;
            ym = k;

        }

        /// <summary>
        /// For each line j from 1 to kLine, looks up its symbol entry, picks the item and its
        /// spacing, and appends evenly spaced item positions along xLin/yLin[k1[j]..k2[j]]. Each
        /// placement is stored from index 1 upward: the symbol entry in numSign, the item in
        /// numItem, the world position in xItem/yItem and the direction in az. kItem returns the
        /// count. xr/yr and x/y are scratch copies of the current line. A line code with no symbol
        /// entry stops the whole run with a message.
        /// </summary>
        public static void LineItemCoor(string fitemLine,
                       int[] nColItem, int[] ixq, int[] iyq, int kLine,
                        double[] rRadLine, int[] k1, int[] k2, double[] xLin,
                        double[] yLin, int[] nSymb, int kSymbLine, int[] nItem, int[] n1Sign,
                        int[] n2Sign, int[] iDensity, out int kItem, int[] numSign, int[] numItem,
                        double[] xItem, double[] yItem, double[] az, double[] xr, double[] yr,
                        double[] x, double[] y,
                        double scaleWin, double xBeg, double yBeg, int xWin, int yWin, double scaleGeo)

        {

            string n1stat;
            string korr;
            int a; int b; int d; int e; int g; int h; int i; int itemCod; int j; int l;
            int m; int n; int p; int mSign; int mItem; int mItem2;
            int q; int r; int s; int ss; int w; int z;
            double aa; double al; double am; double ao; double ar;
            double bg; double n_max; double av; double bb; double alfa;
            double yis2; double xis2;

            int l1 = 0;
            int l2 = 0;

            double pi = 3.1415926;

            n = 0; g = 0; d = 0; i = 0;
            z = 0; s = 0; h = 0; w = 0; kItem = 0;
            n1stat = ""; korr = "";


            // With no lines, nothing is placed and kItem stays 0.
            if (kLine == 0)
                return;


            // maximum index in output array ////////////
            int n_max2 = 999999;
            // n_max2 is one bound shared by all five output arrays, less 3; kItem is compared with
            // it after each placement.
            intArray(numSign, ref n_max2);
            intArray(numItem, ref n_max2);
            doubleArray(xItem, ref n_max2);
            doubleArray(yItem, ref n_max2);
            doubleArray(az, ref n_max2);
            n_max2 = n_max2 - 3;

            for (j = 1; j <= kLine; j++)
            {
                korr = "";
                itemCod = 0;
                mSign = 0;
                // nSymb[j] is matched first against n2Sign and, only if that fails, against
                // n1Sign, reading entries from index 1. Either way, mSign becomes the n1Sign value
                // of the first matching entry.
                for (ss = 1; ss <= kSymbLine; ss++)
                {
                    if (n2Sign[ss] > 0 && n2Sign[ss] == nSymb[j])
                    {
                        mSign = n1Sign[ss];
                        break;
                    }
                }
                if (mSign == 0)
                {
                    for (ss = 1; ss <= kSymbLine; ss++)
                    {
                        if (n1Sign[ss] > 0 && n1Sign[ss] == nSymb[j])
                        {
                            mSign = n1Sign[ss];
                            break;
                        }
                    }
                }

                n1stat = string.Format("{0}", nSymb[j]);
                if (mSign == 0)
                {
                    System.Windows.Forms.MessageBox.Show(n1stat,
                    "User's code line error",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }

                // mSign then indexes nItem and iDensity directly, and a line whose entry has no
                // item is skipped.
                mItem = nItem[mSign];
                p = iDensity[mSign];
                if (mItem == 0)
                    continue;

                // SelItemLine fills the item's parameters from fitemLine. A positive itemCod skips
                // the line, and l sets both the spacing unit and the first offset below.
                SelItemLine(fitemLine, mItem, out itemCod, out l, out m, out d,
                                 ixq, iyq, nColItem, out korr, out e);

                if (itemCod > 0)
                    continue;

                l1 = k1[j];
                l2 = k2[j];
                a = -1;
                b = -1;
                // xr/yr keep the line's world coordinates and x/y its window coordinates; a ends
                // as the last vertex index.
                for (int f1 = l1; f1 <= l2; f1++)
                {
                    b = b + 1;
                    xr[b] = xLin[f1];
                    yr[b] = yLin[f1];
                    XYtoWIN(xLin[f1], yLin[f1], scaleWin, xBeg, yBeg, xWin, yWin,
                    out g, out h);
                    a = a + 1;
                    x[a] = g;
                    y[a] = h;
                }

                // Density 1 to 5 maps to a spacing w of 5l down to l, so a higher density packs
                // items closer. Example: l = 8 and p = 2 give w = 32.
                w = 0;
                if (p == 1)
                    w = 5 * l;
                if (p == 2)
                    w = 4 * l;
                if (p == 3)
                    w = 3 * l;
                if (p == 4)
                    w = 2 * l;
                if (p == 5)
                    w = l;


                // n_max is the line's total length in window units.
                aa = 0.0;
                for (int f = 1; f <= a; f++)
                {
                    al = x[f] - x[f - 1];
                    am = y[f] - y[f - 1];
                    ao = Math.Sqrt(al * al + am * am);
                    aa = aa + ao;
                }
                n_max = aa;
                // z positions are tried, the first at l/2 and then every w, with l/2 as integer
                // division. Example: length 100, l = 8, w = 32 gives z = Convert.ToInt32(3.125) +
                // 1 = 4 and positions 4, 36, 68 and 100. A position beyond the line's end finds no
                // segment and places nothing.
                z = Convert.ToInt32(n_max / w) + 1;
                av = 0.0;
                bb = 0.0;
                ar = -w + l / 2;
                for (int f = 1; f <= z; f++)
                {
                    ar = ar + w;
                    aa = 0.0;
                    q = 0;
                    // Walks the segments, accumulating length in aa, until the first one whose end
                    // reaches ar; bg is then how far into that segment ar falls.
                    for (int f2 = 1; f2 <= a; f2++)
                    {
                        al = x[f2] - x[f2 - 1];
                        am = y[f2] - y[f2 - 1];
                        ao = Math.Sqrt(al * al + am * am);
                        aa = aa + ao;

                        // For lines with rRadLine[j] > 0, the direction comes from a chord
                        // spanning up to two vertices either side of the segment, with a shorter
                        // chord used near the ends. In the remaining cases, such as the first or
                        // last segment, the segment's own direction stays.
                        if (rRadLine[j] > 0.0)
                        {
                            xis2 = f2;
                            yis2 = a - f2;
                            if (xis2 > 2 && yis2 > 2)
                            {
                                al = x[f2 + 2] - x[f2 - 2];
                                am = y[f2 + 2] - y[f2 - 2];
                            }
                            if (xis2 == 2 && yis2 > 2)
                            {
                                al = x[f2 + 2] - x[f2 - 1];
                                am = y[f2 + 2] - y[f2 - 1];
                            }
                            if (xis2 > 2 && yis2 == 2)
                            {
                                al = x[f2 + 1] - x[f2 - 2];
                                am = y[f2 + 1] - y[f2 - 2];
                            }
                        }

                        alfa = Math.Atan2(am, al);
                        if (alfa < 0.0)
                            alfa = alfa + 2.0 * pi;
                        // The item point is bg along alfa from the segment's start vertex, rounded
                        // to whole window units and converted back to world coordinates by
                        // WINtoXY.
                        if (ar <= aa)
                        {
                            bg = ao - (aa - ar);
                            g = Convert.ToInt32(x[f2 - 1] + bg * Math.Cos(alfa));
                            h = Convert.ToInt32(y[f2 - 1] + bg * Math.Sin(alfa));
                            WINtoXY(g, h, scaleGeo, xBeg, yBeg, xWin, yWin,
                            out bb, out av);
                            // kItem is incremented before storing, so index 0 of the outputs is
                            // never written; az receives alfa in [0, 2π).
                            q = q + 1;
                            kItem = kItem + 1;
                            numSign[kItem] = mSign;
                            numItem[kItem] = mItem;
                            xItem[kItem] = bb;
                            yItem[kItem] = av;
                            az[kItem] = alfa;
                            if (kItem > n_max2)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array LineItemCoor");
                                return;
                            }
                            // After one item is placed, the segment walk stops, and the next
                            // position starts again from the first segment.
                            break;

                        } // if


                    }
                } // for (int f = 1; f <= z; f++)
            }

        }

    } // class

} // namespace
