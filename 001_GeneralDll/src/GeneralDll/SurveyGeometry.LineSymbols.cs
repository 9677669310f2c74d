/*
 * Draws patterned survey polylines and small map symbols on a WinForms paint surface, and supplies
 * the plane geometry they rely on. LineStyleSymbol walks each segment of a polyline. It draws it
 * in one of several dash patterns, and it records each segment's azimuth plus the midpoints of the
 * drawn pieces, so a caller can place symbols along the line. DistPnt finds where the
 * perpendicular from a point meets a segment: it calls TwoLine to intersect the segment with that
 * perpendicular, then in_out to confirm the foot lies between the segment's ends. in_out and InOut
 * are the same angle-sum point-in-polygon test and differ only in how they treat a point sitting
 * on a vertex. DrawX, DrawMaple, DrawPine and DrawBush each draw a fixed pixel-size glyph offset
 * below a given anchor point.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /*******************************************************************/
        /**                     LineStyleSymbol                           **/
        /*******************************************************************/
        public static void LineStyleSymbol
        (System.Windows.Forms.PaintEventArgs e,
            Pen jColor, int iStyle, int k, double[] x, double[] y, 
            out int kaz, 
            ref double[] az, int iWid, 
            out int kit, ref double[] xit, ref double[] yit)
        {

            /********************************************************/
            /**    iStyle = Line Style                             **/
            /**    k = number of points along the line             **/
            /**    x, y = points along the line                    **/
            /**    kaz = number of azimuths                        **/
            /**    az = list of azimuths                           **/
            /**    iWid = width of the line                        **/
            /**    kit, xit, yit = midpoints of the drawn pieces   **/
            /********************************************************/

            Graphics g = e.Graphics;
            // mm,nn hold the rounded start of the piece being drawn and n,m its end. ig is the
            // rounded segment length, and iq is the nominal distance already used along that
            // segment. da is the number of pattern periods, and ifi is scratch for remaining or
            // leftover distance.
            int m, n, mm, nn, i, id, ii, ig, iq;
            int ig2, da, ifi;
            // ni is the long dash length, ng the gap after a dash, and iskip the short piece used
            // by styles 12 and 13, all in pixels.
            int ng = 0;
            int ni = 0;
            int iskip = 0;
            double delx, dely, daz, pi;
            double s;
            // This approximation of pi is used only to wrap atan2 results into [0, 2pi). The
            // wrapped angle is then fed back into cos and sin, so the small error shifts
            // directions only negligibly.
            pi = 3.1415926000;

            // Both counters are 1-based: az[1..kaz] and xit/yit[1..kit] are filled, and slot 0 is
            // left untouched.
            kit = 0;
            kaz = 0;

            // iii starts at 999999 and is passed by ref through doubleArray for x, y and az.
            // Whatever value it holds afterwards is the bound that k must not exceed, because kaz
            // climbs to k and az[kaz] is written.
            int iii = 999999;
            doubleArray(x, ref iii);
            doubleArray(y, ref iii);
            doubleArray(az, ref iii);

            if (k > iii)
            {
                MessageBox.Show("Index array LineStyleSymbol");
                return;
            }
            
            // The bound is recomputed from xit and yit alone. Every later "kit > iii" test guards
            // writes into those two arrays, and on failure it returns with kit reset to 0.
            iii = 999999;
            doubleArray(xit, ref iii);
            doubleArray(yit, ref iii);

            // Resetting to Solid on every call clears any custom dash pattern that an earlier
            // style-14 call left on this same Pen. The reset happens before the style check, so
            // even a rejected style leaves the pen solid.
            jColor.DashStyle = DashStyle.Solid;
            // Only styles 8 to 14 are handled; any other style draws nothing and returns with kit
            // and kaz both 0.
            if (iStyle < 8 || iStyle > 14)
            {
                return;
            }
            // Style 10 uses 24-pixel dashes separated by 4-pixel gaps.
            if (iStyle == 10)
            {
                iskip = 0; ni = 24; ng = 4;
            }
            // Style 11 uses 12-pixel dashes with 4-pixel gaps. After drawing, only every other
            // recorded midpoint is kept (see the thinning pass at the end).
            if (iStyle == 11)
            {
                iskip = 0; ni = 12; ng = 4;
            }
            // Style 12 repeats a 24-pixel dash, a 4-pixel gap, a 10-pixel short piece and another
            // 4-pixel gap.
            if (iStyle == 12)
            {
                ni = 24; ng = 4; iskip = 10;
            }
            // Style 13 follows the pattern of style 12, but its short piece is 2 pixels, or 1
            // pixel when the pen is 1 wide, which gives a dash-dot look.
            if (iStyle == 13)
            {
                ni = 24; ng = 4; iskip = 2;
                if (iWid == 1) iskip = 1;
            }
            // Styles 8, 9 and 14 draw each segment in one stroke. For them ni is only the marker
            // spacing step, and ng is 0.
            if (iStyle == 8 || iStyle == 9)
            {
                iskip = 0; ni = 30; ng = 0;
            }
            if (iStyle == 14)
            {
                iskip = 0; ni = 30; ng = 0;
            }

            mm = 0;
            nn = 0;
            n = 0;
            m = 0;
            daz = 0;
            delx = 0.00;
            dely = 0.00;
            ii = 0;
            da = 0;
            id = 0;
            iq = 0;

            // id is the length of one full pattern period. Example: style 12 gives 24 + 4 + 10 =
            // 38, style 10 gives 28, and styles 8/9/14 give 30.
            id = ni + ng + iskip;
            jColor.Width = (float)iWid;

            // Segment i runs from point i-1 to point i for i = 1..k, so x and y must hold k+1
            // points, indexes 0..k.
            for (i = 1; i <= k; i++)
            {
                delx = x[i] - x[i - 1];
                dely = y[i] - y[i - 1];
                s = Math.Sqrt(delx * delx + dely * dely);
                // Convert.ToInt32 on a double rounds to the nearest integer, with halves going to
                // the even neighbour, so ig is the segment length in whole pixels.
                ig = Convert.ToInt32(s);
                // ig/id is already integer division. Adding 1 when there is a remainder makes da
                // the ceiling. Example: ig = 100 and id = 28 give 3 with remainder 16, so da = 4
                // periods.
                da = Convert.ToInt32(ig / id);
                ifi = Convert.ToInt32(ig - da * id);
                if (ifi > 0) da++;

                // daz is the segment direction in radians, wrapped into [0, 2pi). It is stored
                // once per segment, so on return kaz equals k.
                daz = Math.Atan2(dely, delx);
                if (daz < 0.00) daz = daz + (2 * pi);
                kaz = kaz + 1;
                az[kaz] = daz;

                // Pen positions are rounded to integer pixels at every step. They can therefore
                // drift slightly off the exact line, while iq keeps counting nominal distance.
                mm = Convert.ToInt32(x[i - 1]);
                nn = Convert.ToInt32(y[i - 1]);
                iq = 0;

                // In styles 10/11 each loop pass draws one dash of length ni and then skips a gap
                // of ng, clipping the final dash at the segment end.
                if (iStyle == 10 || iStyle == 11)
                {
                    for (ii = 1; ii <= da; ii++)
                    {
                        // This is the true remaining distance from the current pen position to the
                        // segment end. Pieces shorter than 3 pixels are not drawn.
                        delx = x[i] - mm;
                        dely = y[i] - nn;
                        s = Math.Sqrt(delx * delx + dely * dely);
                        ifi = Convert.ToInt32(s);
                        if (ifi <= 2 || iq >= ig) break; ;
                        // The last period always runs to the exact segment end, whatever its
                        // length, so the pattern closes on the vertex.
                        if (ii == da)
                        {
                            n = Convert.ToInt32(x[i]);
                            m = Convert.ToInt32(y[i]);
                            g.DrawLine(jColor, mm, nn, n, m);
                            // A midpoint is recorded only for a final piece longer than half a
                            // dash: 12 pixels for ni = 24, or 6 for ni = 12. This keeps stubs from
                            // getting a symbol.
                            if (ifi <= ni / 2) break;
                            kit = kit + 1;

                            if (kit > iii)
                            {
                                MessageBox.Show("Index array LineStyleSymbol");
                                kit = 0; return;
                            }
                            // The sum is divided as an integer, so the midpoint is truncated
                            // before being stored as a double. Example: mm = 3 and n = 8 give 5,
                            // not 5.5.
                            xit[kit] = (mm + n) / 2;
                            yit[kit] = (nn + m) / 2;
                            break;
                        }
                        else
                        {
                            iq = iq + ni;
                            // If a full dash would reach or pass the segment length, the dash is
                            // clipped to end exactly on the vertex instead of overshooting it.
                            if (iq >= ig)
                            {
                                delx = x[i] - mm;
                                dely = y[i] - nn;
                                s = Math.Sqrt(delx * delx + dely * dely);
                                ifi = Convert.ToInt32(s);
                                if (ifi <= 2) break;
                                n = Convert.ToInt32(x[i]);
                                m = Convert.ToInt32(y[i]);
                                g.DrawLine(jColor, mm, nn, n, m);
                                if (ifi <= ni / 2) break;
                                kit = kit + 1;
                                if (kit > iii)
                                {
                                    MessageBox.Show("Index array LineStyleSymbol");
                                    kit = 0; return;
                                }
                                xit[kit] = (mm + n) / 2;
                                yit[kit] = (nn + m) / 2;
                                break;
                            }
                            // The dash end is projected ni pixels from the current start along daz
                            // and rounded to whole pixels.
                            n = mm + Convert.ToInt32(ni * Math.Cos(daz));
                            m = nn + Convert.ToInt32(ni * Math.Sin(daz));
                            g.DrawLine(jColor, mm, nn, n, m);
                            kit = kit + 1;
                            if (kit > iii)
                            {
                                MessageBox.Show("Index array LineStyleSymbol");
                                kit = 0; return;
                            }
                            xit[kit] = (mm + n) / 2;
                            yit[kit] = (nn + m) / 2;
                            // The gap is charged to iq before moving the pen. If the gap alone
                            // uses up the segment, nothing more is drawn.
                            iq = iq + ng;
                            if (iq >= ig)
                            {
                                break;
                            }
                            // If the leftover after the gap is no longer than one gap, the loop
                            // stops rather than drawing a sliver at the vertex.
                            ifi = Math.Abs(ig - iq);
                            if (ifi <= ng) break;
                            mm = n + Convert.ToInt32(ng * Math.Cos(daz));
                            nn = m + Convert.ToInt32(ng * Math.Sin(daz));
                        }
                    }
                }
                // For styles 12/13 one period is a long dash, a gap, a short piece and a second
                // gap. A midpoint is recorded only for long dashes.
                if (iStyle == 12 || iStyle == 13)
                {
                    for (ii = 1; ii <= da; ii++)
                    {
                        delx = x[i] - mm;
                        dely = y[i] - nn;
                        s = Math.Sqrt(delx * delx + dely * dely);
                        ifi = Convert.ToInt32(s);
                        // Only the remaining-distance test ends the loop at the top here. Running
                        // past the segment length is caught after each step below.
                        if (ifi <= 2) break;
                        if (ii == da)
                        {
                            n = Convert.ToInt32(x[i]);
                            m = Convert.ToInt32(y[i]);
                            g.DrawLine(jColor, mm, nn, n, m);
                            if (ifi <= ni / 2) break;
                            kit = kit + 1;
                            if (kit > iii)
                            {
                                MessageBox.Show("Index array LineStyleSymbol");
                                kit = 0; return;
                            }
                            xit[kit] = (mm + n) / 2;
                            yit[kit] = (nn + m) / 2;
                            break;
                        }
                        else
                        {
                            iq = iq + ni;
                            if (iq >= ig)
                            {
                                delx = x[i] - mm;
                                dely = y[i] - nn;
                                s = Math.Sqrt(delx * delx + dely * dely);
                                ifi = Convert.ToInt32(s);
                                if (ifi <= 2) break;
                                n = Convert.ToInt32(x[i]);
                                m = Convert.ToInt32(y[i]);
                                g.DrawLine(jColor, mm, nn, n, m);
                                if (ifi <= ni / 2) break;
                                kit = kit + 1;
                                if (kit > iii)
                                {
                                    MessageBox.Show("Index array LineStyleSymbol");
                                    kit = 0; return;
                                }
                                xit[kit] = (mm + n) / 2;
                                yit[kit] = (nn + m) / 2;
                                break;
                            }
                            n = mm + Convert.ToInt32(ni * Math.Cos(daz));
                            m = nn + Convert.ToInt32(ni * Math.Sin(daz));
                            g.DrawLine(jColor, mm, nn, n, m);
                            kit = kit + 1;
                            if (kit > iii)
                            {
                                MessageBox.Show("Index array LineStyleSymbol");
                                kit = 0; return;
                            }
                            xit[kit] = (mm + n) / 2;
                            yit[kit] = (nn + m) / 2;
                            iq = iq + ng;
                            if (iq >= ig)
                            {
                                break;
                            }
                            // This moves the pen past the first gap to where the short piece
                            // starts.
                            mm = n + Convert.ToInt32(ng * Math.Cos(daz));
                            nn = m + Convert.ToInt32(ng * Math.Sin(daz));
                            iq = iq + iskip;
                            // If the short piece itself reaches the segment length, it is drawn up
                            // to the vertex and the segment ends. No midpoint is recorded for it.
                            if (iq >= ig)
                            {
                                n = Convert.ToInt32(x[i]);
                                m = Convert.ToInt32(y[i]);
                                g.DrawLine(jColor, mm, nn, n, m);
                                break;
                            }
                            n = mm + Convert.ToInt32(iskip * Math.Cos(daz));
                            m = nn + Convert.ToInt32(iskip * Math.Sin(daz));
                            // The short piece is drawn only when the gap after it still fits
                            // within the segment. Otherwise the loop ends with that piece left
                            // undrawn.
                            iq = iq + ng;
                            if (iq >= ig)
                            {
                                break;
                            }
                            g.DrawLine(jColor, mm, nn, n, m);
                            mm = n + Convert.ToInt32(ng * Math.Cos(daz));
                            nn = m + Convert.ToInt32(ng * Math.Sin(daz));
                        }
                    }
                }
                // For these styles the whole segment is drawn first. The loop below draws nothing
                // and only places midpoints along it.
                if (iStyle == 8 || iStyle == 9 || iStyle == 14)
                {
                    // The pen position is reset to the segment start, so the marker loop measures
                    // from the first vertex of this segment.
                    mm = Convert.ToInt32(x[i - 1]);
                    nn = Convert.ToInt32(y[i - 1]);
                    n = Convert.ToInt32(x[i]);
                    m = Convert.ToInt32(y[i]);
                    if (iStyle == 8 || iStyle == 9) 
                        g.DrawLine(jColor, mm, nn, n, m);
                    else
                    {
                        // Width 2 overrides iWid for style 14. The Pen belongs to the caller, so
                        // its width and dash pattern stay changed after return until the next call
                        // resets the dash style.
                        jColor.Width=2;
                        // GDI+ scales dash pattern entries by the pen width, so at width 2 this
                        // gives 2-pixel dashes and 4-pixel spaces.
                        jColor.DashPattern = new float[]{1.0f,2.0f,1.0f,2.0f};
                        g.DrawLine(jColor, mm, nn, n, m);
                    }

                    for (ii = 1; ii <= da; ii++)
                    {
                        delx = x[i] - mm;
                        dely = y[i] - nn;
                        s = Math.Sqrt(delx * delx + dely * dely);
                        ifi = Convert.ToInt32(s);
                        if (iq >= ig)
                        {
                            break;
                        }
                        // On the final period a marker is placed midway between the current
                        // position and the vertex, provided more than ni/2 (15 pixels) remains.
                        if (ii == da)
                        {
                            n = Convert.ToInt32(x[i]);
                            m = Convert.ToInt32(y[i]);
                            if (ifi <= ni / 2) break;
                            kit = kit + 1;

                            if (kit > iii)
                            {
                                MessageBox.Show("Index array LineStyleSymbol");
                                kit = 0; return;
                            }
                            xit[kit] = (mm + n) / 2;
                            yit[kit] = (nn + m) / 2;
                            break;
                        }
                        else
                        {
                            // iq is advanced by ni here and again after the marker below. The pen
                            // also moves by ni twice, so each pass covers 2*ni.
                            iq = iq + ni;
                            if (iq >= ig)
                            {
                                delx = x[i] - mm;
                                dely = y[i] - nn;
                                s = Math.Sqrt(delx * delx + dely * dely);
                                ifi = Convert.ToInt32(s);
                                if (ifi <= 2) break;
                                n = Convert.ToInt32(x[i]);
                                m = Convert.ToInt32(y[i]);
                                if (ifi <= ni / 2) break;
                                kit = kit + 1;
                                if (kit > iii)
                                {
                                    MessageBox.Show("Index array LineStyleSymbol");
                                    kit = 0; return;
                                }
                                xit[kit] = (mm + n) / 2;
                                yit[kit] = (nn + m) / 2;
                                break;
                            }
                            // n,m is the end of a notional ni-long piece; only its midpoint is
                            // recorded.
                            n = mm + Convert.ToInt32(ni * Math.Cos(daz));
                            m = nn + Convert.ToInt32(ni * Math.Sin(daz));
                            kit = kit + 1;
                            if (kit > iii)
                            {
                                MessageBox.Show("Index array LineStyleSymbol");
                                kit = 0; return;
                            }
                            xit[kit] = (mm + n) / 2;
                            yit[kit] = (nn + m) / 2;
                            // The second advance shown here places markers every 60 pixels when ni
                            // = 30: at 15, 75, 135 and so on from the segment start.
                            iq = iq + ni;
                            mm = n + Convert.ToInt32(ni * Math.Cos(daz));
                            nn = m + Convert.ToInt32(ni * Math.Sin(daz));
                            ifi = ig - iq;
                            if (ifi < 0) break;
                            // When the used distance lands exactly on the segment length, one more
                            // marker is put between the last piece end n and the advanced position
                            // mm.
                            if (ifi == 0)
                            {
                                kit = kit + 1;
                                if (kit > iii)
                                {
                                    MessageBox.Show("Index array LineStyleSymbol");
                                    kit = 0; return;
                                }
                                xit[kit] = (mm + n) / 2;
                                yit[kit] = (nn + m) / 2;
                                break;
                            }
                        } // close else
                    } // close for
                }
            }
            // The thinning pass keeps the 1st, 3rd, 5th and so on entries, packed from index 1.
            // Example: kit = 5 keeps the original entries 1, 3 and 5 in slots 1 to 3, and kit = 4
            // keeps entries 1 and 3.
            if (iStyle == 11)
            {
                ig = -1;
                ig2 = 0;
                for (ii = 1; ii <= (kit + 1) / 2; ii++)
                {
                    ig = ig + 2;
                    ig2 = ig2 + 1;
                    xit[ig2] = xit[ig];
                    yit[ig2] = yit[ig];
                }
                kit = ig2;
            }
        }

        /*******************************************************************/
        /**                     DistPnt                                   **/
        /*******************************************************************/
        public static void DistPnt
        (double xx, double yy,
            double x1, double y1, double x2, double y2, out double dist,
            out int ip, out double xp, out double yp)
        {
            // Fills dist with the distance from (xx,yy) to its perpendicular foot (xp,yp) on the
            // segment (x1,y1)-(x2,y2). ip is 1 only when that foot is accepted; otherwise dist
            // stays 0.
            double x31, y31, x42, y42, x41, y41;
            double delx, dely, maxx, thetax, thetax2;
            double pi, po2, s1, s2;

            int j;
            // The arrays hold six entries because in_out may write a closing vertex one past the
            // last index it is given, which is index 5 here.
            double[] x = new double[6];
            double[] y = new double[6];
            int k = 4;

            // ip and dist stay 0 on every early exit, so callers must test ip before using dist.
            ip = 0;

            xp = 0.00000;
            yp = 0.00000;
            y42 = 0.00000;
            x42 = 0.00000;
            y31 = 0.00000;
            thetax2 = 0.00000;
            thetax = 0.00000;
            y41 = 0.00000;
            po2 = 0.00000;
            s1 = 0.00000;
            s2 = 0.00000;
            delx = 0.00000;
            dely = 0.00000;
            maxx = 0.00000;

            pi = 3.1415926;
            po2 = pi * 2.000;
            dist = 0.00000;
            ip = 0;

            // distances from the point to both ends of the segment
            delx = x1 - xx;
            dely = y1 - yy;
            s1 = Math.Sqrt(delx * delx + dely * dely);
            delx = x2 - xx;
            dely = y2 - yy;
            s2 = Math.Sqrt(delx * delx + dely * dely);
            // maxx is the larger endpoint distance. The point is never farther from the segment's
            // line than from either endpoint, so a perpendicular of half-length maxx always
            // reaches that line.
            if (s1 >= s2) maxx = s1;
            if (s2 > s1) maxx = s2;

            // get theta
            delx = x2 - x1;
            dely = y2 - y1;
            // A segment shorter than 0.001 in both x and y has no direction, so the method returns
            // with ip = 0 and xp, yp = 0.
            if (Math.Abs(delx) < 0.001 && Math.Abs(dely) < 0.001)
            {
                return;
            }
            // theta is the segment direction, wrapped into [0, 2pi) with the same 3.1415926
            // approximation used in the other methods.
            thetax = Math.Atan2(dely, delx);
            if (thetax < 0.00) thetax = thetax + po2;

            //  ortogonal theta value perpendicular to the line for map size
            thetax2 = thetax + (0.5 * pi);
            if (thetax2 >= po2) thetax2 -= po2;

            //  perpendicular through the point, extended to both sides
            x31 = xx - maxx * Math.Cos(thetax2);
            y31 = yy - maxx * Math.Sin(thetax2);
            x41 = (xx + maxx * Math.Cos(thetax2));
            y41 = (yy + maxx * Math.Sin(thetax2));

            // Passing 1 makes TwoLine reject an intersection that falls outside either the segment
            // or the perpendicular, reporting (0,0) instead.
            j = 1;
            //  get intersect point of two lines where there are right angles
            TwoLine(x1, y1, x31, y31, x2, y2, x41, y41, out x42, out y42, j);
            // xp,yp are set here even if the containment test below then leaves ip at 0.
            xp = x42;
            yp = y42;

            // get inout
            x[0] = x1; y[0] = y1;
            // The quadrilateral runs from one segment end, to one perpendicular end, to the other
            // segment end, to the other perpendicular end, and back. It is closed explicitly at
            // index 4, and k = 4 is the index of that closing vertex.
            x[1] = x31; y[1] = y31;
            x[2] = x2; y[2] = y2;
            x[3] = x41; y[3] = y41;
            x[4] = x1; y[4] = y1;
            // in_out counts a point within 0.001 of any vertex as outside. A foot landing on
            // either segment end therefore gives ip = 0.
            j = in_out(k, ref x, ref y, x42, y42);

            if (j == 0) return;

            // Example: point (5,5) with segment (0,0)-(10,0). This gives maxx = 7.07 and a
            // perpendicular from (5,-2.07) to (5,12.07). The foot is (5,0), so dist = 5 and ip =
            // 1.
            delx = x42 - xx;
            dely = y42 - yy;
            dist = Math.Sqrt(delx * delx + dely * dely);
            ip = 1;
            return;
        }

        /**************************************************************/
        /*       TwoLine                                              */
        /**************************************************************/
        public static void TwoLine(double x1, double y1, double x3, double y3,
            double x2, double y2, double x4, double y4, out double xm, out double ym,
            int ip)
        {
            // Intersects the infinite lines through (x1,y1)-(x2,y2) and (x3,y3)-(x4,y4) and
            // returns the point in xm,ym. Note the argument order: both points of the second line
            // are passed third and sixth. With ip not 0, a result outside either segment, or any
            // degenerate case, is reported as (0,0).
            double a, b, c, d, e, h, j, k, l, m, n, q, r, v, w, x, y, b1, b2,
                d1, d2, pi;
            double theta1, theta2;
            int t;

            // (0,0) is the value left in xm,ym by every rejection path below.
            xm = 0.000000;
            ym = 0.000000;

            // check if data is bad
            if (Double.IsNaN(x1) || Double.IsNaN(y1) ||
                Double.IsNaN(x2) || Double.IsNaN(y2) ||
                Double.IsNaN(x3) || Double.IsNaN(y3) ||
                Double.IsNaN(x4) || Double.IsNaN(y4)) 
            {
                // Any NaN coordinate shows a message box and returns (0,0) without further checks.
                MessageBox.Show("Problem of data");
                return;
            }

            k = 0.0000000;
            j = 0.0000000;
            h = 0.0000000;
            e = 0.0000000;
            d = 0.0000000;
            c = 0.0000000;
            b = 0.0000000;
            a = 0.0000000;

            y = 0.0000000;
            x = 0.0000000;
            w = 0.0000000;
            v = 0.0000000;
            pi = 3.1415926;

            //find if lines are too short
            m = x3 - x1;
            n = y3 - y1;
            b1 = Math.Sqrt(m * m + n * n);

            m = x4 - x1;
            n = y4 - y1;
            b2 = Math.Sqrt(m * m + n * n);

            m = x3 - x2;
            n = y3 - y2;
            d1 = Math.Sqrt(m * m + n * n);

            m = x4 - x2;
            n = y4 - y2;
            d2 = Math.Sqrt(m * m + n * n);

            t = 0;

            // Each cross pair (p1-p3, p1-p4, p2-p3, p2-p4) closer than 0.003 counts once. One
            // shared endpoint (t = 1) is allowed, but two or more near-coincident pairs, such as
            // identical or reversed segments, return (0,0).
            if (b1 < 0.003) t = t + 1;
            if (b2 < 0.003) t = t + 1;
            if (d1 < 0.003) t = t + 1;
            if (d2 < 0.003) t = t + 1;

            if (t > 1)
            {
                xm = 0.00000;
                ym = 0.00000;
                return;
            }

            // get intersect point as if through 0,0
            r = 0.00;
            q = 0.00;
            // a,b is the centroid of the four points. Subtracting it before the cross products
            // keeps the multiplied values small.
            a = x1 + x2 + x3 + x4;
            b = y1 + y2 + y3 + y4;
            a = a / 4.00000;
            b = b / 4.00000;

            x1 = x1 - a;
            x2 = x2 - a;
            x3 = x3 - a;
            x4 = x4 - a;

            y1 = y1 - b;
            y2 = y2 - b;
            y3 = y3 - b;
            y4 = y4 - b;

            c = x3 - x4;
            d = x2 - x1;
            e = y3 - y4;
            h = y2 - y1;
            j = y1 * x2 - x1 * y2;
            k = x3 * y4 - x4 * y3;
            // This is Cramer's rule: r = (c*j - d*k)/m and q = (e*j - h*k)/m, with m = d*e - c*h
            // as the shared denominator.
            l = (c * j) - (d * k);
            m = (d * e) - (c * h);
            // For parallel or nearly parallel lines m is replaced by 0.0001. The division then
            // yields a very large but finite point instead of infinity or NaN.
            if (Math.Abs(m) < 0.0001) m = 0.0001;
            // Example: p1 (0,0), p2 (2,2), p3 (0,2), p4 (2,0) have centroid (1,1). After centring,
            // j = k = 0 and m = 8, so r = q = 0, which maps back to the crossing point (1,1).
            r = l / m;
            l = (e * j) - (h * k);
            q = l / m;

            // With ip = 0 the infinite-line intersection is returned as is, whether or not it lies
            // on either segment.
            if (ip == 0)
            {
                r = r + a;
                q = q + b;
                xm = r;
                ym = q;

                x1 = x1 + a;
                x2 = x2 + a;
                x3 = x3 + a;
                x4 = x4 + a;
                y1 = y1 + b;
                y2 = y2 + b;
                y3 = y3 + b;
                y4 = y4 + b;
                return;
            }

            //special check of lines: radial and sinuosity
            if (x1 == x2 && y1 == y2)
            {
                // A segment whose two ends coincide exactly cannot define a line, so the result is
                // (0,0).
                r = 0.00000;
                q = 0.00000;
                xm = r;
                ym = q;

                x1 = x1 + a;
                x2 = x2 + a;
                x3 = x3 + a;
                x4 = x4 + a;
                y1 = y1 + b;
                y2 = y2 + b;
                y3 = y3 + b;
                y4 = y4 + b;
                return;
            }
            if (x3 == x4 && y3 == y4)
            {
                r = 0.00000;
                q = 0.00000;
                xm = r;
                ym = q;

                x1 = x1 + a;
                x2 = x2 + a;
                x3 = x3 + a;
                x4 = x4 + a;
                y1 = y1 + b;
                y2 = y2 + b;
                y3 = y3 + b;
                y4 = y4 + b;
                return;
            }

            //  check if segments overlap  - theta1 and theta2
            m = x2 - x1;
            n = y2 - y1;
            // Both directions are wrapped into [0, 2pi) so they can be compared after shifting by
            // pi.
            theta1 = Math.Atan2(n, m);
            if (theta1 < 0.00) theta1 = theta1 + 2 * pi;

            m = x4 - x3;
            n = y4 - y3;
            theta2 = Math.Atan2(n, m);
            if (theta2 < 0.00) theta2 = theta2 + 2 * pi;

            // Subtracting pi from the larger angle and finding equality means the two segments
            // point in exactly opposite directions. The exact floating comparison catches only an
            // exact match.
            if (theta1 > theta2)
            {
                theta1 -= pi;
                if (theta1 == theta2)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            if (theta2 > theta1)
            {
                theta2 -= pi;
                if (theta1 == theta2)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }

            // test if intersection point is on both lines
            // test 1 :: is r in between x1 and x2 for line 1
            if (x2 != x1)
            {
                if (x2 > x1) { v = x1; w = x2; };
                if (x2 < x1) { v = x2; w = x1; };
                // All range tests are inclusive and use the centred coordinates, so an
                // intersection exactly at a segment end passes.
                if (r < v || r > w)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            // test 2 :: is r in between x3 and x4 for line 2
            if (x4 != x3)
            {
                if (x4 > x3) { v = x3; w = x4; };
                if (x4 < x3) { v = x4; w = x3; };
                if (r < v || r > w)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            // test 3 :: is q in between y1 and y2 for line 1
            if (x2 == x1)
            {
                if (y2 > y1) { x = y1; y = y2; };
                if (y2 < y1) { x = y2; y = y1; };
                if (q < x || q > y)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            // test 4 :: is q in between y3 and y4 for line 2
            if (x4 == x3)
            {
                if (y4 > y3) { x = y3; y = y4; };
                if (y4 < y3) { x = y4; y = y3; };
                if (q < x || q > y)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            // test 5 :: is q in between y1 and y2 for line 1
            if (y2 != y1)
            {
                // Together with tests 1 to 4, these require r inside the x-extent of each
                // non-vertical segment and q inside the y-extent of each non-horizontal segment.
                if (y2 > y1) { x = y1; y = y2; };
                if (y2 < y1) { x = y2; y = y1; };
                if (q < x || q > y)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            // test 6 :: is q in between y3 and y4 for line 2
            if (y4 != y3)
            {
                if (y4 > y3) { x = y3; y = y4; };
                if (y4 < y3) { x = y4; y = y3; };
                if (q < x || q > y)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            // test 7 :: is r in between x1 and x2 for line 1
            if (y2 == y1)
            {
                if (x2 > x1) { v = x1; w = x2; };
                if (x2 < x1) { v = x2; w = x1; };
                if (r < v || r > w)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            // test 8 :: is r in between x3 and x4 for line 2
            if (y4 == y3)
            {
                if (x4 > x3) { v = x3; w = x4; };
                if (x4 < x3) { v = x4; w = x3; };
                if (r < v || r > w)
                {
                    r = 0.00000;
                    q = 0.00000;
                    xm = r;
                    ym = q;

                    x1 = x1 + a;
                    x2 = x2 + a;
                    x3 = x3 + a;
                    x4 = x4 + a;
                    y1 = y1 + b;
                    y2 = y2 + b;
                    y3 = y3 + b;
                    y4 = y4 + b;
                    return;
                }
            }
            //map back to original coordinate system
            r = r + a;
            q = q + b;

            x1 = x1 + a;
            x2 = x2 + a;
            x3 = x3 + a;
            x4 = x4 + a;

            y1 = y1 + b;
            y2 = y2 + b;
            y3 = y3 + b;
            y4 = y4 + b;
            xm = r;
            ym = q;
            return;
        }

        /***************************************************************/
        /**      in_out function                                      **/
        /***************************************************************/
        public static int in_out(int k, ref double[] x, ref double[] y, double xt, double yt)
        {
            // Returns 1 when (xt,yt) lies inside the polygon x[0..k], y[0..k], and 0 otherwise,
            // including when the point sits within 0.001 of a vertex. The test sums the signed
            // angle the polygon sweeps as seen from the point.
            double d, e, f, g, b, tot;
            int i, j;
            double tloc, tloc2, pi, po2;
            int inout;

            inout = 0;

            pi = 3.1415926;
            po2 = 2.0000 * pi;

            // The bound check follows the same doubleArray pattern as LineStyleSymbol. If k is too
            // large, a message box is shown and 0 is returned.
            int iii = 999999;
            doubleArray(x, ref iii);
            doubleArray(y, ref iii);

            if (k > iii)
            {
                MessageBox.Show("Index array in_out");
                return inout;
            }

            // if the polygon isn't closed, close it up
            d = x[0] - x[k];
            // If the last vertex is more than 0.01 from the first, a copy of the first is written
            // at k+1. This changes the caller's arrays and needs a spare slot.
            e = y[0] - y[k];
            tot = Math.Sqrt(d * d + e * e);
            if (tot > 0.01)
            {
                k++;
                x[k] = x[0]; y[k] = y[0];
            }

            // j = k-1 makes the loop cover the edges 0-1 through (k-1)-k, that is, every edge of
            // the closed ring.
            j = k - 1;
            d = y[0] - yt;
            e = x[0] - xt;
            g = y[k] - yt;
            f = x[k] - xt;

            if (Math.Abs(d) < 0.001 && Math.Abs(e) < 0.001)
            {
                inout = 0;
                return inout;
            }
            if (Math.Abs(g) < 0.001 && Math.Abs(f) < 0.001)
            {
                inout = 0;
                return inout;
            }

            // Angles are measured from the test point to each vertex and wrapped into [0, 2pi).
            tloc = Math.Atan2(d, e);
            if (tloc < 0.0000) tloc = tloc + po2;

            tloc2 = Math.Atan2(g, f);
            if (tloc2 < 0.0000) tloc2 = tloc2 + po2;

            // tot starts as the angle between the first and closing vertices, which is near zero
            // when they coincide. The edge turns are added to it.
            tot = tloc - tloc2;

            // subtract each vertice theta to its preceding
            // add each result to the sum and see if it makes a full turn

            for (i = 0; i <= j; i++)
            {
                d = y[i + 1] - yt;
                e = x[i + 1] - xt;
                g = y[i] - yt;
                f = x[i] - xt;

                if (Math.Abs(d) < 0.001 && Math.Abs(e) < 0.001)
                {
                    inout = 0;
                    return inout;
                }
                if (Math.Abs(g) < 0.001 && Math.Abs(f) < 0.001)
                {
                    inout = 0;
                    return inout;
                }

                tloc = Math.Atan2(d, e);
                if (tloc < 0.0000) tloc = tloc + po2;

                tloc2 = Math.Atan2(g, f);
                if (tloc2 < 0.0000) tloc2 = tloc2 + po2;

                b = tloc - tloc2;
                // A raw difference beyond pi is folded the short way round: Abs(b)/b is the sign
                // of b. Example: b = -3pi/2 becomes +pi/2.
                if (Math.Abs(b) > pi)
                {
                    b = b - po2 * Math.Abs(b) / b;
                }
                tot = tot + b;
            }
            // A full turn sums to about plus or minus 2pi, and zero when outside. Example: for the
            // square (0,0),(10,0),(10,10),(0,10) and point (5,5), four turns of pi/2 sum to 2pi,
            // above 6.2831, so 1 is returned.
            if (Math.Abs(tot) > 6.2831) inout = 1;
            return inout;
        }

        /*******************************************************************/
        /**                     InOut                                     **/
        /*******************************************************************/
        public static int InOut(int k, ref double[] x, ref double[] y,
            double xt, double yt)
        {
            // Same closure, bound check and angle-sum test as in_out, except that a point within
            // 0.001 of a vertex counts as inside here and returns 1.
            double d, e, f, g, q, tot;
            int ik, j;
            double tloc, tloc2, pi, po2;
            int inout;

            inout = 0;
            pi = 3.1415926;
            po2 = 2.000 * pi;

            int ii = 999999;
            doubleArray(x, ref ii);
            doubleArray(y, ref ii);

            if (k > ii)
            {
                MessageBox.Show("Index array in_out");
                return inout;
            }

            d = x[0] - x[k];
            e = y[0] - y[k];
            tot = Math.Sqrt(d * d + e * e);
            if (tot > 0.01)
            {
                k++;
                x[k] = x[0]; y[k] = y[0];
            }

            j = k - 1;
            d = y[0] - yt;
            e = x[0] - xt;
            g = y[k] - yt;
            f = x[k] - xt;

            // A vertex hit returns 1 here, where in_out returns 0.
            if (Math.Abs(d) < 0.001 && Math.Abs(e) < 0.001)
            {
                inout = 1;
                return inout;
            }
            if (Math.Abs(g) < 0.001 && Math.Abs(f) < 0.001)
            {
                inout = 1;
                return inout;
            }

            tloc = Math.Atan2(d, e);
            if (tloc < 0.000) tloc = tloc + po2;

            tloc2 = Math.Atan2(g, f);
            if (tloc2 < 0.000) tloc2 = tloc2 + po2;

            tot = tloc - tloc2;


            // subtract each vertice theta to its preceding
            // add each result to the sum and see if it makes a full turn

            for (ik = 0; ik <= j; ik++)
            {
                d = y[ik + 1] - yt;
                e = x[ik + 1] - xt;
                g = y[ik] - yt;
                f = x[ik] - xt;

                if (Math.Abs(d) < 0.001 && Math.Abs(e) < 0.001)
                {
                    inout = 1;
                    return inout;
                }
                if (Math.Abs(g) < 0.001 && Math.Abs(f) < 0.001)
                {
                    inout = 1;
                    return inout;
                }

                tloc = Math.Atan2(d, e);
                if (tloc < 0.000) tloc = tloc + po2;

                tloc2 = Math.Atan2(g, f);
                if (tloc2 < 0.000) tloc2 = tloc2 + po2;

                q = tloc - tloc2;
                if (Math.Abs(q) > pi)
                {
                    q = q - po2 * Math.Abs(q) / q;
                }

                tot = tot + q;
            }
            if (Math.Abs(tot) > 6.2831) inout = 1;
            return inout;
        }

        /*******************************************************************/
        /**                     DrawX                                     **/
        /*******************************************************************/
        public static void DrawX(System.Windows.Forms.PaintEventArgs e,
            int x, int y, SolidBrush iColor, Pen jColor)
        {
            // Draws an X from two diagonal strokes of the given pen, centred 10 pixels below
            // (x,y).
            Graphics g = e.Graphics;
            int diameter = 10;
            int wide = 6;

            int x1 = x;
            int y1 = y + diameter;

            // Each arm spans 3 pixels either side of the centre, so the X is 6 pixels across.
            // Example: anchor (50,20) gives strokes (47,27)-(53,33) and (47,33)-(53,27).
            int x2 = x1 - wide / 2;
            int y2 = y1 - wide / 2;
            int x3 = x1 + wide / 2;
            int y3 = y1 + wide / 2;

            Point p0 = new Point(x2, y2);
            Point p1 = new Point(x3, y3);
            g.DrawLine(jColor, p0, p1);

            x2 = x1 - wide / 2;
            y2 = y1 + wide / 2;
            x3 = x1 + wide / 2;
            y3 = y1 - wide / 2;

            Point p2 = new Point(x2, y2);
            Point p3 = new Point(x3, y3);
            g.DrawLine(jColor, p2, p3);
        }

        /*******************************************************************/
        /**                     DrawMaple                                 **/
        /*******************************************************************/
        public static void DrawMaple(System.Windows.Forms.PaintEventArgs e,
            int x, int y, SolidBrush iColor, Pen jColor)
        {
            // Draws a tree glyph: a 4-pixel base line and an 8-pixel vertical stem, topped by
            // three 4-pixel circles.
            Graphics g = e.Graphics;
            int ico = 10;
            int wide = 3;
            int dl = 4;

            int x1 = x;
            // The stem foot sits 13 pixels below the anchor, at ico + wide.
            int y1 = y + ico + wide;

            int x2 = x1 - dl / 2;
            int y2 = y1;
            int x3 = x1 + dl / 2;
            int y3 = y1;

            Point p0 = new Point(x2, y2);
            Point p1 = new Point(x3, y3);
            g.DrawLine(jColor, p0, p1);

            x2 = x1; y2 = y1;
            x3 = x1; y3 = y1 - 2 * dl;

            Point p2 = new Point(x2, y2);
            Point p3 = new Point(x3, y3);
            g.DrawLine(jColor, p2, p3);


            x2 = x1;
            y2 = y1 - wide;
            // The top circle is centred 9 pixels above the stem foot, 1 pixel above the stem top.
            y2 = y2 - 2 * wide;


            x3 = x1 + wide;
            // wide/2 is integer division and equals 1, so the side circles sit 5 pixels above the
            // foot and 3 pixels to each side. Example: anchor (0,0) puts the centres at (0,4),
            // (3,8) and (-3,8).
            y3 = y1 + wide / 2;
            y3 = y3 - 2 * wide;

            int x4 = x1 - wide;
            int y4 = y3;

            g.DrawEllipse(jColor, x2 - dl / 2, y2 - dl / 2, dl, dl);
            g.DrawEllipse(jColor, x3 - dl / 2, y3 - dl / 2, dl, dl);
            g.DrawEllipse(jColor, x4 - dl / 2, y4 - dl / 2, dl, dl);
        }

        /*******************************************************************/
        /**                     DrawPine                                  **/
        /*******************************************************************/
        public static void DrawPine(System.Windows.Forms.PaintEventArgs e,
            int x, int y, SolidBrush iColor, Pen jColor)
        {
            // Draws a pine glyph: the same base and stem as DrawMaple, topped by a closed
            // arrowhead outline.
            Graphics g = e.Graphics;
            int ico = 10;
            int wide = 3;
            int dl = 4;

            int x1 = x;
            int y1 = y + ico + wide;

            int x2 = x1 - dl / 2;
            int y2 = y1;
            int x3 = x1 + dl / 2;
            int y3 = y1;


            Point p0 = new Point(x2, y2);
            Point p1 = new Point(x3, y3);
            g.DrawLine(jColor, p0, p1);

            x2 = x1; y2 = y1;
            x3 = x1; y3 = y1 - 2 * dl;


            Point p2 = new Point(x2, y2);
            Point p3 = new Point(x3, y3);
            g.DrawLine(jColor, p2, p3);

            // The outline starts at the stem top, 8 pixels up, goes out to 3 pixels either side at
            // 3 pixels up, with a notch at 4 pixels up, and returns to the start to close.
            Point[] pts = new Point[5];
            pts[0].X = x1; pts[0].Y = y1 - 2 * dl;
            pts[1].X = x1 - wide; pts[1].Y = y1 - wide;
            pts[2].X = x1; pts[2].Y = y1 - dl;
            pts[3].X = x1 + wide; pts[3].Y = y1 - wide;
            pts[4].X = x1; pts[4].Y = y1 - 2 * dl;

            g.DrawLines(jColor, pts);
        }

        /*******************************************************************/
        /**                     DrawBush                                  **/
        /*******************************************************************/
        public static void DrawBush(System.Windows.Forms.PaintEventArgs e,
            int x, int y, SolidBrush iColor, Pen jColor)
        {
            // Draws a bush glyph as three 4-pixel circles around a point 10 pixels below the
            // anchor, with no stem.
            Graphics g = e.Graphics;
            int ico = 10;
            int wide = 3;
            int dl = 4;

            int x1 = x;
            int y1 = y + ico;


            int x2 = x1;
            int y2 = y1 - wide;

            int x3 = x1 + wide;
            // wide/2 is integer division, equal to 1. The two lower circles therefore sit 1 pixel
            // below the centre line and 3 pixels to each side, and the top circle sits 3 pixels
            // above it.
            int y3 = y1 + wide / 2;

            int x4 = x1 - wide;
            int y4 = y3;

            g.DrawEllipse(jColor, x2 - dl / 2, y2 - dl / 2, dl, dl);
            g.DrawEllipse(jColor, x3 - dl / 2, y3 - dl / 2, dl, dl);
            g.DrawEllipse(jColor, x4 - dl / 2, y4 - dl / 2, dl, dl);
        }
    }
}
