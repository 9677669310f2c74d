/*
 * Traces a closed outer border around a scattered set of survey points, then builds and refines a
 * triangulated surface inside that border. The border trace walks from the lowest point to nearby
 * points, turning by azimuth each time, and then inserts skipped points that lie close to the
 * border's edges. Surface building runs a fixed chain of helper steps and then copies the heights
 * of input points onto matching vertices. The other routines work on that surface: they size a
 * construction grid and an isoline step, compare two triangle sets at grid cell centres, merge
 * vertex sets, and smooth contour lines held in a binary file that is rewritten in place. The
 * routines share data only through the arrays the caller passes in, and progress goes to a status
 * bar panel.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
    partial class MiningGeometry
    {
        /// <summary>
        /// kPnt is the last valid index of xPnt/yPnt, not a count, and xPnt/yPnt are sorted in
        /// place, so the caller's arrays come back reordered by Y. The finished ring is returned
        /// 0-based in nOut/xOut/yOut with kOut as its last index. na/xa/ya are a 1-based working
        /// ring. azim/nIndex/xOut also serve as scratch space for the candidates of each step.
        /// </summary>
        public static void BorderBuilding(ref int kPnt, ref double[] xPnt, ref double[] yPnt,
                                          out int kOut, double[] xOut, double[] yOut, int[] na, 
                                          double[] xa, double[] ya, double[] azim, int[] nOut, 
                                          int[] nIndex, StatusBarPanel panel)
        {
            // The Method builds a border of points created Triangulation 
            //   by Point coordinate data input set

            const int RADFI = 30;
            int a, b, c, d, e, h, i, l2, l5, lim;
            double l, l4, n, p, q, r, w, x, y, x1, y1, x2, y2, x3, y3, x4, y4, radf;
            double m, S, area, azi; 
            double minX, minY, maxX, maxY;

            // n stands for pi here and is used for every azimuth value in both tracing passes.
            n = 3.1415926;

            kOut = 0;
            x = y = 0d;

            panel.Text = "Wait.....Points Sorting";
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // lim goes by reference into doubleArray and is later compared with output indexes as
            // an upper bound, so it must still hold that bound when the correction phase runs.
            lim = 999999;
            doubleArray(xOut, ref lim);
            doubleArray(yOut, ref lim);
            doubleArray(xa, ref lim);
            doubleArray(ya, ref lim);
            doubleArray(azim, ref lim);

            minX = 9999999.9;
            minY = 9999999.9;
            maxX = -9999999.9;
            maxY = -9999999.9;

            // The loop runs to kPnt inclusive, because kPnt is an index. The bounding box gives
            // the area that is used to size the search radius.
            for (e = 0; e <= kPnt; e++)
            {
                if (xPnt[e] < minX) minX = xPnt[e];
                if (yPnt[e] < minY) minY = yPnt[e];
                if (xPnt[e] > maxX) maxX = xPnt[e];
                if (yPnt[e] > maxY) maxY = yPnt[e];
            }

            // An exchange sort puts the points in ascending Y order, so index 0 becomes a lowest
            // point and the walk starts from it. Every index later stored in na and nOut refers to
            // this sorted order.
            for (e = 0; e < kPnt; e++)
            {
                b = e + 1;
                for (l5 = b; l5 <= kPnt; l5++)
                {
                    if (yPnt[e] > yPnt[l5])
                    {
                        p = xPnt[e];
                        q = yPnt[e];
                        xPnt[e] = xPnt[l5];
                        yPnt[e] = yPnt[l5];
                        xPnt[l5] = p;
                        yPnt[l5] = q;
                    }
                }
            }

            // This Block for the Larges Square GFS area 
            r = maxX - minX;
            w = maxY - minY;
            // S is the bounding box area. The radius comes from giving each point an equal share
            // of it, scaled by RADFI.
            S = r * w;

            // This Block for searhing Radius 
            m = System.Convert.ToDouble((RADFI * S) / (kPnt));
            radf = System.Math.Sqrt(m);

            // The ring starts at slot 1 with the lowest point. Its point index is 0 after the
            // sort.
            a = 1;
            na[a] = 0;
            xa[a] = xPnt[0];
            ya[a] = yPnt[0];

            // The starting reference azimuth is 1.5π. In Atan2 terms this points toward negative
            // Y, which is away from the cloud, since the start point has the lowest Y.
            azi = n + 0.5 * n;

            l2 = 1;

            // Each pass adds at most one point to the ring, so the walk is limited to kPnt+1
            // steps. It stops earlier when no candidate is left or the ring returns to its start.
            for (d = 0; d <= kPnt; d++)
            {

                panel.Text = "Wait.....Border building-1- " +
                    System.Convert.ToString(d);

                // While the ring holds only its first point, l2 is 1 and excludes it. After that,
                // l2 is 2, so the start point becomes a candidate again and the walk can close
                // onto it.
                if (a > 1) l2 = 2;

                e = -1;

                // Every point not already on the ring, except the first one, is tested as the next
                // ring point.
                for (l5 = 0; l5 <= kPnt; l5++)
                {
                    b = 0;
                    if (a > 0)
                    {
                        for (i = l2; i <= a; i++)
                        {
                            if (na[i] == l5)
                            {
                                b = b + 1;
                                break;
                            }
                        }
                    }
                    if (b <= 0)
                    {
                        c = 0;
                        // Once the ring has three or more points, the segment from the current end
                        // to the candidate is tested against each earlier ring edge (i-1, i)
                        // through TwoLine.
                        if (a > 2)
                        {
                            x1 = xa[a];
                            y1 = ya[a];
                            x4 = xPnt[l5];
                            y4 = yPnt[l5];

                            for (i = 2; i < a; i++)
                            {
                                x2 = xa[i - 1];
                                y2 = ya[i - 1];
                                x3 = xa[i];
                                y3 = ya[i];
                                x = 0d;
                                y = 0d;
                                b = 1;
                                TwoLine(x2, y2, x1, y1, x3, y3, x4, y4, out x, out y, ref b);
                                // A nonzero (x, y) from TwoLine counts as a hit. A hit within
                                // 0.003 of the start point is ignored, because the ring closes
                                // there. Any other hit rejects the candidate, so the border does
                                // not cross itself.
                                if ((x != 0) && (y != 0))
                                {
                                    r = xa[1] - x;
                                    w = ya[1] - y;
                                    l4 = System.Math.Sqrt(r * r + w * w);
                                    if (l4 < 0.003) break;
                                    c = c + 1;
                                    break;
                                }
                            }
                        }
                        if (c <= 0)
                        {
                            r = xPnt[l5] - xa[a];
                            w = yPnt[l5] - ya[a];
                            x = System.Math.Sqrt(r * r + w * w);
                            // Only candidates within radf are kept. The azimuth from the ring end
                            // to the candidate is brought into [0, 2π) so that it can be compared
                            // with azi.
                            if (x <= radf)
                            {
                                r = xPnt[l5] - xa[a];
                                w = yPnt[l5] - ya[a];
                                l = System.Math.Atan2(w, r);

                                if (l < 0) l = l + 2 * n;

                                // e is the last index of the candidate list. It starts at -1, so
                                // -1 means no candidate was found.
                                e = e + 1;
                                azim[e] = l;
                                nIndex[e] = l5;
                                xOut[e] = xPnt[l5];
                                yOut[e] = yPnt[l5];
                            }
                        }
                    }
                }
                // With no candidate in reach, the walk ends and the ring is left open.
                if (e < 0) break;

                // NearLine picks one of the e+1 candidates relative to the reference azimuth azi.
                // Mode 1 belongs to this first pass, and b comes back as an index into xPnt/yPnt.
                NearLine(e, azim, nIndex, azi, out b, 1);

                x = xPnt[b];
                y = yPnt[b];

                a = a + 1;
                na[a] = b;
                xa[a] = x;
                ya[a] = y;

                // If the new point lies within 0.003 of the ring start, the ring is closed and the
                // walk stops. This includes the start point itself being chosen again.
                r = xa[a] - xa[1];
                w = ya[a] - ya[1];
                l4 = System.Math.Sqrt(r * r + w * w);

                if (l4 < 0.003) break;

                // The next reference azimuth is the direction from the new end back to the
                // previous point, turned by 0.03π. Example: previous (0,0), new (10,0) gives
                // Atan2(0,-10) = π, so azi ≈ 1.03π ≈ 3.236.
                r = xa[a - 1] - xa[a];
                w = ya[a - 1] - ya[a];
                azi = System.Math.Atan2(w, r);
                if (azi < 0) azi = azi + 2 * n;
                azi = azi + 0.03 * n;
                if (azi >= 2 * n) azi = azi - 2 * n;
            }
            // end of d-loop
            //-------------------------------
            if (a < 4) return;
            // A ring with fewer than four slots (counting the closing point) ends the method with
            // kOut still 0. Otherwise the ring is copied 0-based, so kOut equals a-1.
            h = -1;
            for (i = 1; i <= a; i++)
            {
                h = h + 1;
                nOut[h] = na[i];
                xOut[h] = xa[i];
                yOut[h] = ya[i];
            }
            kOut = h;

            // A second pass runs only when the first ring did not return within 0.003 of its start
            // point.
            r = xOut[kOut] - xOut[0];
            w = yOut[kOut] - yOut[0];
            l = System.Math.Sqrt(r * r + w * w);
            if (l > 0.003)
            {

                // Block of Rotation in Left
                a = 1;
                // The second pass restarts from the lowest point with the same starting azimuth.
                // It differs from the first pass only in the NearLine mode and in how the next
                // azimuth is turned.
                na[a] = 0;
                xa[a] = xPnt[0];
                ya[a] = yPnt[0];
                azi = n + 0.5 * n;
                l2 = 1;


                for (d = 0; d <= kPnt; d++)
                {
                    panel.Text = "Wait.....Border building-2- " +
                        System.Convert.ToString(d);

                    if (a > 1) l2 = 2;

                    e = -1;

                    for (l5 = 0; l5 <= kPnt; l5++)
                    {
                        b = 0;
                        if (a > 0)
                        {
                            for (i = l2; i <= a; i++)
                            {
                                if (na[i] == l5)
                                {
                                    b = b + 1;
                                    break;
                                }
                            }
                        }
                        if (b <= 0)
                        {
                            c = 0;
                            if (a > 2)
                            {
                                x1 = xa[a];
                                y1 = ya[a];
                                x4 = xPnt[l5];
                                y4 = yPnt[l5];

                                for (i = 2; i < a; i++)
                                {
                                    x2 = xa[i - 1];
                                    y2 = ya[i - 1];
                                    x3 = xa[i];
                                    y3 = ya[i];
                                    x = 0d;
                                    y = 0d;
                                    b = 1;
                                    TwoLine(x2, y2, x1, y1, x3, y3, x4, y4, out x, out y, ref b);
                                    if ((x != 0) && (y != 0))
                                    {
                                        r = xa[1] - x;
                                        w = ya[1] - y;
                                        l4 = System.Math.Sqrt(r * r + w * w);
                                        if (l4 < 0.003) break;
                                        c = c + 1;
                                        break;
                                    }
                                }
                            }
                            if (c <= 0)
                            {
                                r = xPnt[l5] - xa[a];
                                w = yPnt[l5] - ya[a];
                                x = System.Math.Sqrt(r * r + w * w);
                                if (x <= radf)
                                {
                                    r = xPnt[l5] - xa[a];
                                    w = yPnt[l5] - ya[a];
                                    l = System.Math.Atan2(w, r);

                                    if (l < 0)
                                        l = l + 2 * n;

                                    e = e + 1;
                                    azim[e] = l;
                                    nIndex[e] = l5;
                                    xOut[e] = xPnt[l5];
                                    yOut[e] = yPnt[l5];
                                }
                            }
                        }
                    }
                    if (e < 0) break;

                    // Mode 2 is passed to NearLine for this second pass.
                    NearLine(e, azim, nIndex, azi, out b, 2);

                    x = xPnt[b];
                    y = yPnt[b];

                    a = a + 1;
                    na[a] = b;
                    xa[a] = x;
                    ya[a] = y;

                    r = xa[a] - xa[1];
                    w = ya[a] - ya[1];
                    l4 = System.Math.Sqrt(r * r + w * w);

                    if (l4 < 0.003) break;

                    // Here the back direction is turned by -0.5π and wrapped into [0, 2π).
                    // Example: a back direction of π gives azi = 0.5π.
                    r = xa[a - 1] - xa[a];
                    w = ya[a - 1] - ya[a];
                    azi = System.Math.Atan2(w, r);
                    if (azi < 0) azi = azi + 2 * n;
                    azi = azi - 0.5 * n;
                    if (azi < 0) azi = azi + 2 * n;

                }
                // In block end
                //--------------------------

                if (a < 4) return;
                // The second ring replaces the first in the output, under the same four-slot
                // minimum.
                h = -1;
                for (i = 1; i <= a; i++)
                {
                    h = h + 1;
                    nOut[h] = na[i];
                    xOut[h] = xa[i];
                    yOut[h] = ya[i];
                }
                kOut = h;
            }
            // The correction phase works on the ring left in na/xa/ya by whichever pass ran last.
            // It inserts points that the walk skipped.
            h = 0;
            nOut[h] = na[1];
            xOut[h] = xa[1];
            yOut[h] = ya[1];
            x1 = y1 = x2 = y2 = 0d;
            // Each round rebuilds the whole ring once. There are at most kPnt rounds, and the loop
            // ends early when a round inserts nothing.
            for (e = 1; e <= kPnt; e++)
            {
                panel.Text = "Wait.....Border correction " +
                    System.Convert.ToString(e);
                d = 0;
                h = 0;
                nOut[h] = na[1];
                xOut[h] = xa[1];
                yOut[h] = ya[1];
                // The ring is processed edge by edge, from slot i-1 to slot i, and m is the edge
                // length.
                for (i = 2; i <= a; i++)
                {
                    x3 = xa[i - 1];
                    y3 = ya[i - 1];
                    x4 = xa[i];
                    y4 = ya[i];
                    r = x4 - x3;
                    w = y4 - y3;
                    m = System.Math.Sqrt(r * r + w * w);
                    q = 9999999;
                    c = -1;
                    // Only points not already on the ring are considered. Each must lie within
                    // distance m of both edge ends, which is the lens-shaped area around the edge.
                    for (l5 = 0; l5 <= kPnt; l5++)
                    {
                        b = 0;
                        for (l2 = 1; l2 <= a; l2++)
                        {
                            if (na[l2] == l5)
                            {
                                b = b + 1;
                                break;
                            }
                        }
                        if (b <= 0)
                        {
                            r = xPnt[l5] - x3;
                            w = yPnt[l5] - y3;
                            S = System.Math.Sqrt(r * r + w * w);
                            if (S <= m)
                            {
                                r = xPnt[l5] - x4;
                                w = yPnt[l5] - y4;
                                S = System.Math.Sqrt(r * r + w * w);
                                if (S <= m)
                                {
                                    // DistPnt gives a value held in area, a flag b and a point (x,
                                    // y). Only results with a nonzero flag go on to be ranked.
                                    DistPnt(xPnt[l5], yPnt[l5], x3, y3, x4, y4, out area, out b, out x, out y);
                                    if (b != 0)
                                    {
                                        r = x - x3;
                                        w = y - y3;
                                        n = System.Math.Sqrt(r * r + w * w);
                                        r = x - x4;
                                        w = y - y4;
                                        radf = System.Math.Sqrt(r * r + w * w);
                                        // The point (x, y) must lie more than 5% of the edge
                                        // length from both ends. For a 10-unit edge, that is 0.5,
                                        // so points that project near a vertex are skipped. Among
                                        // the rest, the smallest area value wins.
                                        if ((n > 0.05 * m) && (radf > 0.05 * m))
                                        {
                                            if (q > area)
                                            {
                                                q = area;
                                                c = l5;
                                                x1 = xPnt[l5];
                                                y1 = yPnt[l5];
                                                x2 = x;
                                                y2 = y;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The winner is inserted before the edge end only when its area value is below
                    // 0.16*m, which is 1.6 for a 10-unit edge. d counts the insertions made in
                    // this round.
                    if (q < 0.16 * m)
                    {
                        d = d + 1;
                        h = h + 1;
                        // If an output index passes lim, a message is shown and the method
                        // returns. kOut keeps whatever value it held before.
                        if (h > lim)
                        {
                            MessageBox.Show("Index array PolyExterior");
                            return;
                        }
                        nOut[h] = c;
                        xOut[h] = x1;
                        yOut[h] = y1;
                    }
                    // The edge end is always copied after any inserted point, so the ring's order
                    // is kept.
                    h = h + 1;
                    if (h > lim)
                    {
                        MessageBox.Show("Index array PolyExterior");
                        return;
                    }
                    nOut[h] = na[i];
                    xOut[h] = xa[i];
                    yOut[h] = ya[i];
                }
                // end of l-loop
                if (d == 0) break;
                // The output is copied back into the 1-based working ring, so the next round also
                // tests the edges next to the inserted points. kOut is then set from h, the last
                // output index.
                a = 0;
                for (i = 0; i <= h; i++)
                {
                    a = a + 1;
                    if (a > lim)
                    {
                        MessageBox.Show("Index array PolyExterior");
                        return;
                    }
                    na[a] = nOut[i];
                    xa[a] = xOut[i];
                    ya[a] = yOut[i];
                }
            }
            // end of e-loop
            //========================

            kOut = h;

            // The cursor was set to the wait cursor at the start and is not reset here.
            panel.Text = "Ready...";
        }
        //--------------------------

        public static void TinCreate(string fileAdd, int kBorder, double[] xBorder, double[] yBorder,
                                int kPntVert, int[] nHeig, double[] xPnt, double[] yPnt, double[] zPnt,
                                out int kSqu, double[] xWork1, double[] yWork1, double[] xWork2,
                                double[] yWork2, int[] nDop1, int[] nDop2, int[] nDop3, int[] nPik,
                                double[] xPik, double[] yPik, double[] zPik, out int kTriang,
                                int[] nTre, double[] xTre, double[] yTre, double[] zTre,
                                int[] nWork1, double[] xAdd, double[] yAdd, double[] zAdd,
                                int[] nSour1, int[] nSour2, int[] nSpot, double[] xSpot,
                                double[] ySpot, double[] zSpot, double[] xOut, double[] yOut,
                                int[] nWork2, int[] np1, int[] np2, double[] xDop, double[] yDop,
                                double[] zDop, int[] nCent, double[] xCent, double[] yCent,
                                double[] zCent, double[] xPol, double[] yPol, int[] nWork,
                                double[] xWork, double[] yWork, double[] zWork, int[] nParc,
                                double[] xParc, double[] yParc, double[] zParc, double[] pWork,
                                double[] rWork, double[] xSel, double[] ySel, int kMaxTre, StatusBarPanel panel1)
        {
            // The Method creates TIN
            int a, h;
            // The steps run in a fixed order. DivideArea fills the working and triangle arrays,
            // and border clipping runs both before and after TreArea, so each later step sees a
            // clipped set. TriangleForm comes last, before heights are snapped.
            double x, y, z;

            // Both counts are zeroed first and are then filled through the out parameters of
            // DivideArea.
            kTriang = 0;
            kSqu = 0;

            // The box by borde
            DivideArea(kBorder, xBorder, yBorder, kPntVert, nHeig,
                      xPnt, yPnt, zPnt, out kSqu, xWork1, yWork1,
                      xWork2, yWork2, nDop1, nDop2, nDop3, nPik,
                      xPik, yPik, zPik, out kTriang, nTre, xTre, yTre,
                      zTre, nWork1, xAdd, yAdd, zAdd, nSour1, nSour2, nSpot,
                      xSpot, ySpot, zSpot, xOut, yOut, nWork2, np1, np2,
                      xDop, yDop, panel1);

            //-----------------------------------------------
            panel1.Text = "Wait......TIN sorting - 1";

            // Check of the borders
            TinInBorder(kBorder, xBorder, yBorder, ref kTriang, nTre, xTre, yTre, zTre);

            // TreArea receives the triangle arrays by reference and may change both them and
            // kTriang.
            panel1.Text = "Ready..";
            TreArea(fileAdd, kSqu, xWork1, yWork1, xWork2, yWork2, nDop1, nDop2, nDop3,
                    nPik, xPik, yPik, zPik, ref kTriang, ref nTre, ref xTre, ref yTre,
                    ref zTre, nWork1, xDop, yDop, zDop, nWork2, xAdd,
                    yAdd, zAdd, nCent, xCent, yCent, zCent, xPol, yPol, nSpot, xSpot, ySpot,
                    zSpot, nWork, xWork, yWork, zWork, xOut, yOut, nParc, xParc, yParc, zParc,
                    pWork, rWork, xSel, ySel, kMaxTre, panel1);

            panel1.Text = "Wait......TIN sorting - 2";
            // Chec of borders
            TinInBorder(kBorder, xBorder, yBorder, ref kTriang, nTre, xTre, yTre, zTre);

            panel1.Text = "Ready..";

            // Checking the TIN Near Contour
            panel1.Text = "Wait......TIN correction";
            TriangleForm(ref kTriang, nTre, xTre, yTre, zTre, panel1);
            panel1.Text = "Ready..";

            // It is correction of values Z of TIN in that TIN Pookint matche the initial of points
            for (h = 1; h <= kTriang; h++)
            {
                // Each vertex from index 1 to kTriang takes the height of the first input point
                // (scanned to kPntVert inclusive) within 0.09 horizontally. Example: vertex (5.00,
                // 5.05) and point (5.00, 5.00) are 0.05 apart, so the point's z is copied.
                for (a = 0; a <= kPntVert; a++)
                {
                    x = xTre[h] - xPnt[a];
                    y = yTre[h] - yPnt[a];
                    z = System.Math.Sqrt(x * x + y * y);
                    if (z < 0.09)
                    {
                        zTre[h] = zPnt[a];
                        break;
                    }
                }
            }
        }

        //-------------------------------
        public static void SmoothChange(string fAdd, string fCont,
                                        int iParam, double[] xtd, double[] ytd, double[] xnd,
                                        double[] ynd, double[] xta, double[] yta, StatusBarPanel panel1, int nVertex)
        {
            // The Method makes up the file of lines, that have been smoothed.
            // At most of lines is changed.

            int a, b, c, d, e, h, k, l, k2, k4, k6;
            // Each contour record is read from fCont and written to fAdd with its second polyline
            // changed. fAdd is then copied record by record back over fCont. fCont is deleted only
            // after fAdd has been fully written and closed.
            double x, y, z, dl, dh, dn, dp, dq, dr;
            double x1, x2, x3, x4, y1, y2, y3, y4;

            x1 = x2 = y1 = y2 = 0d;
            h = 0;
            // dl is the thinning distance used after spline insertion. Points closer than 0.5 to
            // the last kept point are dropped.
            dl = 0.5;
            dr = y2 = y3 = z = x = 0d;
            dp = 0d;
            k = l = 0;
            k2 = k4 = k6 = 0;
            k4 = 0;


            // iParam 1 smooths and iParam 2 adds spline points. With any other value, each record
            // is copied through unchanged.
            if (iParam == 1) panel1.Text = "Smoothness Lessen";
            if (iParam == 2) panel1.Text = "Smoothness Raise";

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Open the file
            if (!File.Exists(fCont)) return;
            // The file starts with a double and an int count d, followed by d contour records. A
            // missing fCont ends the method before anything is written.
            FileStream fs0 = new FileStream(fCont, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs0);
            x = br.ReadDouble();
            d = br.ReadInt32();

            b = 0;
            // Create the File
            if (File.Exists(fAdd)) File.Delete(fAdd);
            FileStream fs4 = new FileStream(fAdd, FileMode.CreateNew);
            BinaryWriter bw4 = new BinaryWriter(fs4);
            bw4.Write(x);
            bw4.Write(d);
            //------------------------------------
            for (c = 1; c <= d; c++)
            {
                // correction of smoothness in all counturs
                k = br.ReadInt32();
                // Each record holds: an int k and k+1 coordinate pairs; four doubles; three ints,
                // the last of which is e; and e+1 coordinate pairs. The arrays must hold at least
                // k+1 and e+1 entries.
                a = 0;

                for (a = 0; a <= k; a++)
                {
                    xtd[a] = br.ReadDouble();
                    ytd[a] = br.ReadDouble();
                }
                // The first polyline is written out unchanged. Only the second one (xta/yta) is
                // modified.
                bw4.Write(k);
                for (a = 0; a <= k; a++)
                {
                    bw4.Write(xtd[a]);
                    bw4.Write(ytd[a]);
                }
                // The four doubles and the first two ints are held only so they can be written
                // back unchanged in the same order.
                y2 = br.ReadDouble();
                dp = br.ReadDouble();
                z = br.ReadDouble();
                dq = br.ReadDouble();
                k2 = br.ReadInt32();
                l = br.ReadInt32();
                e = br.ReadInt32();

                for (int i = 0; i <= e; i++)
                {
                    xta[i] = br.ReadDouble();
                    yta[i] = br.ReadDouble();
                }

                // Smooth2 moves points of xta/yta in place and keeps e unchanged.
                if (iParam == 1)
                {
                    // Change in smoothness
                    Smooth2(k, xtd, ytd, e, xta, yta);
                }
                if (iParam == 2)
                {
                    // Add crossing points
                    Line_Spl(k, ref xtd, ref ytd, out e, ref xta, ref yta, ref xnd, ref ynd, nVertex);
                    // Line_Spl replaces xta/yta and e. The thinning that follows keeps the first
                    // point, drops points closer than dl to the last kept one, and keeps the last
                    // point unless it lies within 0.003.
                    if (e >= 2)
                    {
                        b = 0;

                        for (a = 1; a <= e; a++)
                        {
                            dh = xta[a] - xta[b];
                            dn = yta[a] - yta[b];
                            dr = System.Math.Sqrt(dh * dh + dn * dn);
                            // Example: x at 0, 0.3, 0.8, 1.0 (last). 0.3 is dropped, 0.8 is kept,
                            // and 1.0 is 0.2 from 0.8, so it is kept. This gives e = 2.
                            if ((dr < dl) && (a < e))
                                continue;
                            if ((dr < 0.003) && (a == e))
                                continue;
                            b = b + 1;
                            xta[b] = xta[a];
                            yta[b] = yta[a];
                        }
                        e = b;
                    }
                }

                // k6 is c modulo 50, so the status text updates every 50 contours.
                k4 = c / 50;
                k6 = c - k4 * 50;
                if (k6 == 0)
                    panel1.Text = "Wait...Contours = " +
                        string.Format("{0}", c);

                // Write the file
                bw4.Write(y2);
                bw4.Write(dp);
                bw4.Write(z);
                bw4.Write(dq);
                bw4.Write(k2);
                bw4.Write(l);
                bw4.Write(e);

                // e is written before the points, so the record length matches the changed
                // polyline.
                for (a = 0; a <= e; a++)
                {
                    bw4.Write(xta[a]);
                    bw4.Write(yta[a]);
                }
            }

            bw4.Close();
            fs4.Close();
            br.Close();
            fs0.Close();

            // Transfer from from changed in origin
            FileStream fs5 = new FileStream(fAdd, FileMode.Open, FileAccess.Read);
            // Copy-back pass: the record layout is read from fAdd and written to a recreated fCont
            // with no changes.
            BinaryReader br5 = new BinaryReader(fs5);
            x = br5.ReadDouble();
            d = br5.ReadInt32();
            if (File.Exists(fCont)) File.Delete(fCont);
            FileStream fs6 = new FileStream(fCont, FileMode.CreateNew);
            BinaryWriter bw6 = new BinaryWriter(fs6);
            bw6.Write(x);
            bw6.Write(d);

            for (int j = 1; j <= d; j++)
            {
                k = br5.ReadInt32();
                a = 0;
                for (a = 0; a <= k; a++)
                {
                    xtd[a] = br5.ReadDouble();
                    ytd[a] = br5.ReadDouble();
                }
                y2 = br5.ReadDouble();
                dp = br5.ReadDouble();
                z = br5.ReadDouble();
                dq = br5.ReadDouble();
                k2 = br5.ReadInt32();
                l = br5.ReadInt32();
                e = br5.ReadInt32();
                a = 0;
                for (a = 0; a <= e; a++)
                {
                    xta[a] = br5.ReadDouble();
                    yta[a] = br5.ReadDouble();
                }
                bw6.Write(k);
                a = 0;
                for (a = 0; a <= k; a++)
                {
                    bw6.Write(xtd[a]);
                    bw6.Write(ytd[a]);
                }
                bw6.Write(y2);
                bw6.Write(dp);
                bw6.Write(z);
                bw6.Write(dq);
                bw6.Write(k2);
                bw6.Write(l);
                bw6.Write(e);
                a = 0;
                for (a = 0; a <= e; a++)
                {
                    bw6.Write(xta[a]);
                    bw6.Write(yta[a]);
                }
            }

            bw6.Close();
            fs6.Close();
            br5.Close();
            fs5.Close();
        }
        //-------------------------------
        public static void Smooth2(int k, double[] x, double[] y, int ks,
                                      double[] xs, double[] ys)
        {
            // The Method removes points, that are not close
            // to the lines so smoothly.

            int a, b, c, d, e, h, i, j;
            // In stage one, the points of x/y that lie within 0.6 of the dense line xs/ys are
            // kept. In stage two, each stretch of xs/ys between two kept points is pulled toward
            // the chord joining them. Only xs/ys changes as seen by the caller, while x/y is
            // compacted in place.
            double l, m, n, p, q, r, w, z, aa, ab, ac;

            double PI = 3.1415926;

            // h is the pull divisor. With h at 2, each moved point goes halfway toward the chord.
            h = 2;
            j = k;
            c = d = 0;

            // e goes by reference into doubleArray and is then used as the upper bound checked
            // against k, and again against ks.
            e = 999999;
            doubleArray(x, ref e);
            doubleArray(y, ref e);
            if (k > e)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }

            e = 999999;
            doubleArray(xs, ref e);
            doubleArray(ys, ref e);
            if (ks > e)
            {
                System.Windows.Forms.MessageBox.Show("Index array Smooth1");
                return;
            }

            // Remove the closesses points 
            i = -1;
            // i never runs ahead of b, so each compaction write lands on a slot that has already
            // been read.
            for (b = 0; b <= k; b++)
            {
                p = 9999999.9;
                for (a = 0; a <= ks; a++)
                {
                    l = xs[a] - x[b];
                    m = ys[a] - y[b];
                    n = System.Math.Sqrt(l * l + m * m);
                    if (n < p) p = n;
                }
                // A point is kept only if some point of xs/ys lies within 0.6 of it.
                if (p < 0.6)
                {
                    i = i + 1;
                    x[i] = x[b];
                    y[i] = y[b];
                }
                // If the last point is not near the line, the last point of xs/ys is put in its
                // place, so the compacted list always ends at the line's end.
                if ((p >= 0.6) && (b == k))
                {
                    i = i + 1;
                    x[i] = xs[ks];
                    y[i] = ys[ks];
                }

            }
            // j is the last index of the compacted list. When nothing is kept, j is -1 and stage
            // two does nothing.
            j = i;

            // earch most close point but the initial points c and d
            //-----------------------------
            for (b = 1; b <= j; b++)
            {
                // c becomes the xs/ys index nearest to the chord's start, and d the index nearest
                // to its end.
                p = 9999999.9;
                for (a = 0; a <= ks; a++)
                {
                    l = xs[a] - x[b - 1];
                    m = ys[a] - y[b - 1];
                    n = System.Math.Sqrt(l * l + m * m);
                    if (n < p)
                    {
                        p = n;
                        c = a;
                    }
                }
                // The first chord is anchored at xs index 0 and the last chord at ks, so both ends
                // of the line are covered.
                if (b == 1) c = 0;
                p = 9999999.9;
                for (a = 0; a <= ks; a++)
                {
                    l = xs[a] - x[b];
                    m = ys[a] - y[b];
                    n = System.Math.Sqrt(l * l + m * m);
                    if (n < p)
                    {
                        p = n;
                        d = a;
                    }
                }
                if (b == j) d = ks;
                a = d - c;
                // Only stretches spanning four or more indexes are adjusted, and their end points
                // c and d stay fixed.
                if (a >= 4)
                {
                    for (a = c + 1; a < d; a++)
                    {
                        q = 0d;
                        r = 0d;

                        // DistPnt gives a flag e and a point (q, r) on or toward the chord. A
                        // point is moved only when the flag is nonzero.
                        DistPnt(xs[a], ys[a], x[b - 1], y[b - 1], x[b], y[b], out aa, out e, out q, out r);
                        if (e != 0)
                        {
                            if (h == 2)
                            {
                                // Example: point (2, 1) with (q, r) = (2, 0) moves to (2, 0.5).
                                w = 0.5 * (xs[a] + q);
                                z = 0.5 * (ys[a] + r);
                                xs[a] = w;
                                ys[a] = z;
                            }
                            else
                            {
                                l = xs[a] - q;
                                m = ys[a] - r;
                                n = System.Math.Sqrt(l * l + m * m);
                                if (n >= 0.05)
                                {
                                    ac = System.Math.Atan2(m, l);
                                    if (ac < 0) ac = ac + 2 * PI;
                                    ab = n / h;
                                    xs[a] = q + ab * System.Math.Cos(ac);
                                    ys[a] = r + ab * System.Math.Sin(ac);

                                }
                            }
                        }
                    }
                }
            }
        }
        //-------------------------------------
        public static void LatGrid(double shag, int kPnt, double[] xPnt, double[] yPnt,
                     out int kx, double[] xLat, out int ky, double[] yLat)
        {
            // The Method calculates the coordinates of knots of construction net
            int a, n;
            // The grid lines are stored from index 1, with kx and ky as the last indexes. They
            // cover the point extent with a margin of shag, plus rounding.
            double minX, minY, maxX, maxY;
            double x, y, x1, y1, x2, y2;

            minX = 9999999.9;
            minY = 9999999.9;
            maxX = -9999999.9;
            maxY = -9999999.9;
            kx = ky = 0;

            // n goes by reference into doubleArray and is used as the bound for kPnt and for the
            // grid line counts.
            n = 999999;
            doubleArray(xPnt, ref n);
            doubleArray(yPnt, ref n);
            if (kPnt > n)
            {
                MessageBox.Show("Index array Grid");
                return;
            }

            n = 999999;
            doubleArray(xLat, ref n);
            doubleArray(yLat, ref n);

            for (a = 0; a <= kPnt; a++)
            {
                if (xPnt[a] < minX) minX = xPnt[a];
                if (yPnt[a] < minY) minY = yPnt[a];
                if (xPnt[a] > maxX) maxX = xPnt[a];
                if (yPnt[a] > maxY) maxY = yPnt[a];
            }
            // The extent is padded by one step. It is then rounded with Convert.ToInt32, which
            // rounds halves to the nearest even number, and widened by 1 more.
            minX = minX - shag;
            minY = minY - shag;
            maxX = maxX + shag;
            maxY = maxY + shag;
            a = System.Convert.ToInt32(minX);
            x1 = System.Convert.ToDouble(a) - 1.0;
            a = System.Convert.ToInt32(maxX);
            x2 = System.Convert.ToDouble(a) + 1.0;
            a = System.Convert.ToInt32(minY);
            y1 = System.Convert.ToDouble(a) - 1.0;
            a = System.Convert.ToInt32(maxY);
            y2 = System.Convert.ToDouble(a) + 1.0;

            // Example: x from 10.2 to 47.6 with shag 5 gives x1 = 4 and x2 = 54. The lines are 4,
            // 9, …, 54, so kx = 11. The do loop always writes at least one line, and the last line
            // reaches or passes x2.
            x = x1 - shag;
            kx = 0;
            do
            {
                x = x + shag;
                kx = kx + 1;
                if (kx > n)
                {
                    MessageBox.Show("Index array Grid");
                    kx = 0;
                    return;
                }
                xLat[kx] = x;
            } while (x < x2);

            // Y lines are built the same way. A bound overflow clears the affected count and
            // returns.
            y = y1 - shag;
            ky = 0;
            do
            {
                y = y + shag;
                ky = ky + 1;
                if (ky > n)
                {
                    MessageBox.Show("Index array Grid");
                    ky = 0;
                    return;
                }
                yLat[ky] = y;
            } while (y < y2);
        }
        //----------------------
        public static void GridAttribute(int kBord, double[] xBord, double[] yBord, int kTre,
                                  double[] zTre, out double shagGrid, out double hIzoline,
                                  out double tolGrid)
        {
            // The Method defines parameter of calculated network
            // Size of a network on the area of a territory is calculated.
            // In addition minimum and greater amount of increments of height Z is found.

            int h;
            // The defaults are a 3-unit grid step and a 0.1 isoline interval. The step default
            // holds when there are fewer than four vertex entries.
            double S, zMin, zMax, zRange;

            shagGrid = 3d;
            hIzoline = 0.1;
            S = 0d;

            // fourth is the vertex entry count divided by 4. The grid step is half the mean cell
            // size S/fourth.
            int fourth = kTre / 4;

            // Example: S = 10000 with kTre = 400 gives fourth = 100, so the step is 0.5*sqrt(100)
            // = 5.
            PolyArea(kBord, xBord, yBord, out S);
            if (fourth > 0)
                shagGrid = 0.5 * System.Math.Sqrt(S / fourth);
            // Steps below 1 become 1.5, which Convert.ToInt32 then rounds (halves to even) to 2.
            // Every step ends up as a whole number.
            if (shagGrid < 1.0)
                shagGrid = 1.5;
            h = System.Convert.ToInt32(shagGrid);
            shagGrid = 1.0 * h;
            if (h == 0)
                shagGrid = 1;

            // Heights are scanned from index 1 to kTre inclusive.
            zMin = 9999999.9;
            zMax = -9999999.9;
            for (int i = 1; i <= kTre; i++)
            {
                if (zTre[i] < zMin) zMin = zTre[i];
                if (zTre[i] > zMax) zMax = zTre[i];
            }
            zRange = zMax - zMin;

            // The isoline interval goes up with the height range: 0.1 up to 2, 0.2 up to 5, 0.5 up
            // to 10, and 1.0 beyond. A range of 7.3 gives 0.5.
            if (zRange <= 2.0) hIzoline = 0.1;
            if ((zRange > 2.0) && (zRange <= 5.0)) hIzoline = 0.2;
            if ((zRange > 5.0) && (zRange <= 10.0)) hIzoline = 0.5;
            if (zRange > 10.0) hIzoline = 1.0;

            // Example: an interval of 0.5 gives a tolerance of 0.05.
            tolGrid = 0.1 * hIzoline;

        }
        //-------------
        public static void TinTreCompare(double tolerance, int kx, double[] xGrid, int ky,
                          double[] yGrid, int kTin, double[] xTin, double[] yTin, double[] zTin,
                          int kTre, double[] xTre, double[] yTre, double[] zTre, out int kPoint,
                          double[] xPoint, double[] yPoint, double[] dzPnt)
        {
            // Enought accurate method.
            // New point appear from knots of a network.
            // The height Z is founde both in TIN, and 
            //  in plais contures. The greataer delta-Z then
            // tolerance and then you know that inaccuracy.

            int e, h, l, k, m, n;
            // zpln is the height from the first set (TIN) and dznew the height from the second set
            // (Tre). A result of exactly 0 counts as no result.
            double x, y, zpln, dznew, dz;
            int index;
            // These four-slot buffers hold one group of four entries at a time, in the form
            // expected by in_out and Treyg.
            double[] x4 = new double[5];
            double[] y4 = new double[5];
            double[] z4 = new double[5];

            // kPoint and n are last indexes, so -1 means no differences were recorded.
            kPoint = -1;
            n = -1;
            for (h = 2; h <= ky; h++)
            {
                y = 0.5 * (yGrid[h - 1] + yGrid[h]);
                for (l = 2; l <= kx; l++)
                {
                    x = 0.5 * (xGrid[l - 1] + xGrid[l]);
                    // for TIN
                    zpln = 0d;
                    // Groups start at index 1 in steps of four (1, 5, 9, …). For kTin = 12, the
                    // groups cover indexes 1 to 12. Entries left over after the last full group
                    // are ignored.
                    k = kTin / 4;
                    m = -3;
                    for (e = 1; e <= k; e++)
                    {
                        m = m + 4;

                        x4[0] = xTin[m];
                        y4[0] = yTin[m];
                        z4[0] = zTin[m];
                        x4[1] = xTin[m + 1];
                        y4[1] = yTin[m + 1];
                        z4[1] = zTin[m + 1];
                        x4[2] = xTin[m + 2];
                        y4[2] = yTin[m + 2];
                        z4[2] = zTin[m + 2];
                        x4[3] = xTin[m + 3];
                        y4[3] = yTin[m + 3];
                        z4[3] = zTin[m + 3];

                        // in_out gets a count of 3. The first group it accepts and that yields a
                        // nonzero height ends the search.
                        index = in_out(3, ref x4, ref y4, x, y);
                        if (index > 0)
                        {
                            Treyg(x4, y4, z4, x, y, out zpln);
                            if (zpln != 0) break;
                        }
                    }
                    // for Triangle
                    dznew = 0d;
                    // The second set is searched only where the first set gave a height, so cells
                    // outside the first set are skipped.
                    if (zpln != 0d)
                    {
                        k = kTre / 4;
                        m = -3;
                        for (e = 1; e <= k; e++)
                        {
                            m = m + 4;
                            x4[0] = xTre[m];
                            y4[0] = yTre[m];
                            z4[0] = zTre[m];
                            x4[1] = xTre[m + 1];
                            y4[1] = yTre[m + 1];
                            z4[1] = zTre[m + 1];
                            x4[2] = xTre[m + 2];
                            y4[2] = yTre[m + 2];
                            z4[2] = zTre[m + 2];
                            x4[3] = xTre[m + 3];
                            y4[3] = yTre[m + 3];
                            z4[3] = zTre[m + 3];

                            index = in_out(3, ref x4, ref y4, x, y);
                            if (index > 0)
                            {
                                Treyg(x4, y4, z4, x, y, out dznew);
                                if (dznew != 0)
                                {
                                    break;
                                }
                            }
                        }
                        // Example: zpln 12.40, dznew 12.47 and tolerance 0.05 give dz = 0.07,
                        // recorded with its sign as +0.07.
                        if ((zpln != 0d) && (dznew != 0d))
                        {
                            dz = System.Math.Abs(dznew - zpln);
                            if (dz >= tolerance)
                            {
                                n = n + 1;
                                xPoint[n] = x;
                                yPoint[n] = y;
                                dzPnt[n] = dznew - zpln;
                            }
                        }
                    }
                }
            }
            kPoint = n;
        }
        //--------------------

        public static void MergePoints(int kBord, double[] xBord, double[] yBord, int kTin,
                                 double[] xTin, double[] yTin, double[] zTin, int kTre, double[] xTre,
                                 double[] yTre, double[] zTre, out int kPoint, double[] xPoint,
                                 double[] yPoint, double[] zPoint)
        {
            // Unite all points
            int h, i, k, k2;
            // The vertices of the second set are merged with the points of the first set, and any
            // point within 0.1 of one already taken is dropped. Results are 0-based and kPoint is
            // the last index.
            double x, y, r;

            kPoint = -1;
            // Fewer than four entries in the second set return kPoint = -1 with nothing written.
            if (kTre < 4) return;

            // The list is seeded with entry 1. When the loop reaches entry 1, it finds it already
            // present and skips it.
            k = 0;
            xPoint[k] = xTre[1];
            yPoint[k] = yTre[1];
            zPoint[k] = zTre[1];

            // by TIN
            for (h = 1; h <= kTre; h++)
            {
                k2 = 0;
                for (i = 0; i <= k; i++)
                {
                    x = xTre[h] - xPoint[i];
                    y = yTre[h] - yPoint[i];
                    r = System.Math.Sqrt(x * x + y * y);
                    // The duplicate test is a linear scan over everything kept so far, so the cost
                    // grows with the square of the point count.
                    if (r < 0.1)
                    {
                        k2 = k2 + 1;
                        break;
                    }
                }
                if (k2 <= 0)
                {
                    k = k + 1;
                    xPoint[k] = xTre[h];
                    yPoint[k] = yTre[h];
                    zPoint[k] = zTre[h];
                }
            }
            //------------------

            // by points Initial data
            for (h = 1; h <= kTin; h++)
            {
                // Entries of the first set are read from index 1 to kTin.
                k2 = 0;
                for (i = 0; i <= k; i++)
                {
                    x = xTin[h] - xPoint[i];
                    y = yTin[h] - yPoint[i];
                    r = System.Math.Sqrt(x * x + y * y);
                    if (r < 0.1)
                    {
                        k2 = k2 + 1;
                        break;
                    }
                }
                if (k2 <= 0)
                {
                    // A new point from the first set is added only when InOut, given the border
                    // polygon, returns zero or less.
                    k2 = InOut(kBord, ref xBord, ref yBord, xTin[h], yTin[h]);
                    if (k2 <= 0)
                    {
                        k = k + 1;
                        xPoint[k] = xTin[h];
                        yPoint[k] = yTin[h];
                        zPoint[k] = zTin[h];
                    }
                }
            }
            //--------------------

            kPoint = k;
        }
        //---------
    }
}
