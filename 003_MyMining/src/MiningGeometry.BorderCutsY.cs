/*
 * Builds terrain triangles from numbered 3D points held in parallel arrays, storing each triangle
 * as four consecutive records whose fourth repeats the first. BorderY walks strips between pairs
 * of cut points. In each strip it advances a base edge by choosing the point that sees it under
 * the widest angle. SecondTre takes a triangle list in the same four-record layout and drops
 * repeated triangles. It then grows the mesh outward from edges whose ends lie inside a boundary
 * polygon, using the same widest-angle rule, and asks CheckTriang, SelIntersect and IsInsideTin to
 * reject flat, crossing or overlapping candidates.
 */
using System;
using System.Windows.Forms;

namespace MyMining
{
    partial class MiningGeometry
    {
        //+++++BORDY SUBROUTINE+++++
        //Processing of border cuts
        public static void BorderY(double xh, double yh, double xk, double yk,
        int kPnt, int[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt,
        out int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin,
        int[] nDop,
        int kp, double[] xp, double[] yp,
        int[] np1, double[] xp1, double[] yp1, double[] zp1,
        int[] np2, double[] xp2, double[] yp2, double[] zp2)
        {
            //Processing of border cuts
            int np0 = 0, npB = 0, np1n = 0, np2n = 0;
            // The cut pairs are read from xp/yp as (j-1, j) for j = 2, 4, …, kp. At each index,
            // np1/np2 and xp1…zp2 hold an edge whose two points open or close a strip. nDop
            // collects the numbers of points already used as base-edge ends and is shared by all
            // strips. Triangles go into nTin…zTin from index 1, four records each.
            int i3, j3, i4;
            double dx, dy, ratio, rr, xx1, yy1, xx3, yy3, ss, s, xxp, yyp;
            int[] np = new int[10]; double[] xpp = new double[10]; double[] ypp = new double[10]; double[] zpp = new double[10];
            int k4, mP, ip, j, jp1, i, kon, icn, iCond;
            double z, z13, z23, dd1, x21a, y21a, xc, yc, x13, y13, x23, y23, r23, x2,
                y2, xL, yL, x, y;
            // kTin is only assigned at the end, from k4, so it returns the number of records
            // written, which is four times the triangle count.
            kTin = 0;
            // The bounding box scans indices 0 to kPnt inclusive.
            double xMin = 9999999.9, yMin = 9999999.9, xMax = -9999999.9, yMax = -9999999.9;
            for (int ip1 = 0; ip1 <= kPnt; ip1++)
            {  //kPnt:#of point
                if (xPnt[ip1] < xMin) xMin = xPnt[ip1];
                if (yPnt[ip1] < yMin) yMin = yPnt[ip1];
                if (xPnt[ip1] > xMax) xMax = xPnt[ip1];
                if (yPnt[ip1] > yMax) yMax = yPnt[ip1];
            }
            dx = xMax - xMin;
            dy = yMax - yMin;
            rr = dx * dy;
            // The search radius is sqrt(30 × box area / kPnt), roughly the side of a square
            // holding 30 points at average density. For example, a 1000 × 500 box with 5000 points
            // gives sqrt(30 × 500000 / 5000) = sqrt(3000) ≈ 54.8.
            ratio = Convert.ToDouble(30 * rr / kPnt);
            ss = Math.Sqrt(ratio);
            // When the span of the cut points from yp[1] to yp[kp] is larger than that radius, the
            // radius becomes the span minus 1.
            ratio = yp[kp] - yp[1];//kp#of NewPoints
            if (ratio > ss) ss = ratio - 1;
            // k4 counts records written and mP counts entries in nDop. Neither is reset between
            // strips, so output and used points accumulate across the whole call.
            j3 = 0; k4 = 0; mP = 0;
            // Each pass handles one strip. The edge stored at index j-1 is the starting base edge,
            // and the edge at index j is the one the walk must reach.
            for (j = 2; j <= kp; j += 2)
            {
                // np1n and np2n are the point numbers of the closing edge, used to notice when a
                // new point touches it.
                np1n = np1[j];
                np2n = np2[j];
                // xc, yc is the walk's current position, moved forward to each crossing found. x,
                // y and x2, y2 stay fixed at the strip's two cut points.
                xc = xp[j - 1];
                yc = yp[j - 1];
                x = xp[j - 1];
                y = yp[j - 1];
                x2 = xp[j];
                y2 = yp[j];
                np[1] = np1[j - 1];
                xpp[1] = xp1[j - 1];
                ypp[1] = yp1[j - 1];
                zpp[1] = zp1[j - 1];
                np[2] = np2[j - 1];
                xpp[2] = xp2[j - 1];
                ypp[2] = yp2[j - 1];
                zpp[2] = zp2[j - 1];
                // ip and jp1 stay 0 until a new point equals one end of the closing edge. From
                // then on ip holds that end and jp1 the other end, which becomes the target.
                ip = 0;
                jp1 = 0;
                // i is only a step bound, allowing at most kPnt + 1 triangles per strip. The walk
                // normally leaves earlier through one of the breaks.
                for (i = 0; i <= kPnt; i++)
                {
                    dd1 = xpp[2] - xpp[1];
                    dx = dd1;
                    dd1 = ypp[2] - ypp[1];
                    dy = dd1;
                    // z is the squared length of the current base edge, recomputed each step
                    // because the base edge changes.
                    z = dx * dx + dy * dy;
                    s = 9999999.9;
                    // j3 stays 2 unless some candidate is accepted, which is how the code after
                    // the scan tells whether this step found a third point.
                    j3 = 2;
                    for (i3 = 0; i3 <= kPnt; i3++)
                    {
                        dd1 = xPnt[i3] - xc;
                        // This is a cheap x-distance filter before the exact distance tests.
                        if (Math.Abs(dd1) <= ss)
                        {
                            kon = 0;
                            // A point whose number is already in nDop is never picked as a third
                            // point.
                            if (mP > 0)
                            {
                                for (i4 = 1; i4 <= mP; i4++)
                                {
                                    if (nDop[i4] == nPnt[i3])
                                    {
                                        kon++;
                                        break;
                                    }
                                }
                            }
                            if (kon <= 0)
                            {
                                dx = xPnt[i3] - xpp[1];
                                dy = yPnt[i3] - ypp[1];
                                x21a = dx * dx + dy * dy;
                                xx1 = Math.Sqrt(x21a);
                                dx = xPnt[i3] - xpp[2];
                                dy = yPnt[i3] - ypp[2];
                                y21a = dx * dx + dy * dy;
                                yy1 = Math.Sqrt(y21a);
                                // Both base-edge ends must lie within the search radius of the
                                // candidate.
                                if (xx1 <= ss && yy1 <= ss)
                                {
                                    icn = 1;
                                    xxp = 0; yyp = 0;
                                    // TwoLine receives the line from base end 1 to the candidate
                                    // and the cut line from (x, yh) to (x2, yk). The candidate
                                    // survives if yyp comes back 0, read as no crossing, or if the
                                    // crossing lies beyond yc. The same test is then repeated for
                                    // base end 2.
                                    TwoLine(xpp[1], ypp[1], x, yh,
                                         xPnt[i3], yPnt[i3], x2, yk, out xxp, out yyp, ref icn);
                                    if (yyp == 0 || yyp > yc)
                                    {
                                        icn = 1;
                                        xxp = 0; yyp = 0;
                                        TwoLine(xpp[2], ypp[2], x, yh,
                                              xPnt[i3], yPnt[i3], x2, yk, out xxp, out yyp, ref icn);
                                        if (yyp == 0 || yyp > yc)
                                        {
                                            // This is the law of cosines for the angle at the
                                            // candidate, and the smallest cosine, meaning the
                                            // widest angle, wins. With base ends (0,0) and (2,0),
                                            // candidate (1,1) gives (2+2-4)/(2·√2·√2) = 0, while
                                            // candidate (1,3) gives (10+10-4)/(2·10) = 0.8, so
                                            // (1,1) is chosen.
                                            ratio = (x21a + y21a - z) / (2 * xx1 * yy1);
                                            if (ratio < s)
                                            {
                                                s = ratio; j3 = 3;
                                                np[j3] = nPnt[i3];
                                                xpp[j3] = xPnt[i3];
                                                ypp[j3] = yPnt[i3];
                                                zpp[j3] = zPnt[i3];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (j3 >= 3)
                    {
                        // Both base ends enter nDop, so neither can become a third point again in
                        // this strip or any later one.
                        mP++;
                        nDop[mP] = np[1];
                        mP++;
                        nDop[mP] = np[2];
                        // Record 4 repeats record 1 to close the triangle before the four records
                        // are appended.
                        j3 = 4;
                        np[j3] = np[1];
                        xpp[j3] = xpp[1];
                        ypp[j3] = ypp[1];
                        zpp[j3] = zpp[1];
                        for (i4 = 1; i4 <= j3; i4++)
                        {
                            k4++;
                            nTin[k4] = np[i4];
                            xTin[k4] = xpp[i4];
                            yTin[k4] = ypp[i4];
                            zTin[k4] = zpp[i4];
                        }
                        if (jp1 > 0)
                        {
                            // The new point is the target end of the closing edge, so one final
                            // triangle against the closing edge is written and the strip ends.
                            if (np[3] == jp1)
                            {
                                // xx3, yy3 is the closing edge's midpoint. rr and r23 are its
                                // distances to the midpoints of sides 1–3 and 2–3. A distance
                                // under 0.003 means that side already is the closing edge, so the
                                // strip ends without another triangle.
                                xx3 = 0.5 * (xp1[j] + xp2[j]);
                                yy3 = 0.5 * (yp1[j] + yp2[j]);
                                x13 = 0.5 * (xpp[1] + xpp[3]);
                                y13 = 0.5 * (ypp[1] + ypp[3]);
                                dd1 = x13 - xx3;
                                dx = dd1;
                                dd1 = y13 - yy3;
                                dy = dd1;
                                rr = Math.Sqrt(dx * dx + dy * dy);
                                if (rr < 0.003) break;
                                x23 = 0.5 * (xpp[2] + xpp[3]);
                                y23 = 0.5 * (ypp[2] + ypp[3]);
                                dd1 = x23 - xx3;
                                dx = dd1;
                                dd1 = y23 - yy3;
                                dy = dd1;
                                r23 = Math.Sqrt(dx * dx + dy * dy);
                                if (r23 < 0.003) break;
                                // The base end whose side midpoint is nearer the closing edge's
                                // midpoint becomes the third point of a triangle made with the
                                // closing edge's two points.
                                if (rr < r23)
                                {
                                    np0 = np[1];
                                    x13 = xpp[1];
                                    y13 = ypp[1];
                                    z = zpp[1];
                                    np[1] = np1[j];
                                    xpp[1] = xp1[j];
                                    ypp[1] = yp1[j];
                                    zpp[1] = zp1[j];
                                    np[2] = np2[j];
                                    xpp[2] = xp2[j];
                                    ypp[2] = yp2[j];
                                    zpp[2] = zp2[j];
                                    np[3] = np0;
                                    xpp[3] = x13;
                                    ypp[3] = y13;
                                    zpp[3] = z;
                                }
                                if (r23 < rr)
                                {
                                    np0 = np[2];
                                    x23 = xpp[2];
                                    y23 = ypp[2];
                                    z = zpp[2];
                                    np[1] = np1[j];
                                    xpp[1] = xp1[j];
                                    ypp[1] = yp1[j];
                                    zpp[1] = zp1[j];
                                    np[2] = np2[j];
                                    xpp[2] = xp2[j];
                                    ypp[2] = yp2[j];
                                    zpp[2] = zp2[j];
                                    np[3] = np0;
                                    xpp[3] = x23;
                                    ypp[3] = y23;
                                    zpp[3] = z;
                                }
                                np[4] = np[1];
                                xpp[4] = xpp[1];
                                ypp[4] = ypp[1];
                                zpp[4] = zpp[1];
                                j3 = 4;
                                for (i4 = 1; i4 <= j3; i4++)
                                {
                                    k4++;
                                    nTin[k4] = np[i4];
                                    xTin[k4] = xpp[i4];
                                    yTin[k4] = ypp[i4];
                                    zTin[k4] = zpp[i4];
                                }
                                break;
                            }
                            // Otherwise, for each base end equal to the touched point ip, the side
                            // from the other base end to the new point is tested against the
                            // closing edge line from (x13, y13) to (xL, yL).
                            iCond = 0;
                            x13 = xp1[j];
                            y13 = yp1[j];
                            xL = xp2[j];
                            yL = yp2[j];
                            if (np[1] == ip)
                            {
                                icn = 1;
                                xxp = 0; yyp = 0;
                                TwoLine(x13, y13, xpp[2], ypp[2], xL, yL,
                                        xpp[3], ypp[3], out xxp, out yyp, ref icn);
                                // On a crossing, the triangle becomes the closing edge plus the
                                // other base end.
                                if (xxp != 0 && yyp != 0)
                                {
                                    iCond++;
                                    np[1] = np1[j];
                                    xpp[1] = xp1[j];
                                    ypp[1] = yp1[j];
                                    zpp[1] = zp1[j];
                                    np[3] = np2[j];
                                    xpp[3] = xp2[j];
                                    ypp[3] = yp2[j];
                                    zpp[3] = zp2[j];
                                }
                            }
                            if (np[2] == ip)
                            {
                                icn = 1;
                                xxp = 0; yyp = 0;
                                TwoLine(x13, y13, xpp[1], ypp[1], xL, yL,
                                        xpp[3], ypp[3], out xxp, out yyp, ref icn);
                                if (xxp != 0 && yyp != 0)
                                {
                                    iCond++;
                                    np[2] = np1[j];
                                    xpp[2] = xp1[j];
                                    ypp[2] = yp1[j];
                                    zpp[2] = zp1[j];
                                    np[3] = np2[j];
                                    xpp[3] = xp2[j];
                                    ypp[3] = yp2[j];
                                    zpp[3] = zp2[j];
                                }
                            }
                            // k4 is wound back by 4, so the corrected triangle overwrites the one
                            // just written, and the strip ends.
                            if (iCond > 0)
                            {
                                k4 = k4 - 4;
                                np[4] = np[1];
                                xpp[4] = xpp[1];
                                ypp[4] = ypp[1];
                                zpp[4] = zpp[1];
                                j3 = 4;
                                for (i4 = 1; i4 <= j3; i4++)
                                {
                                    k4++;
                                    nTin[k4] = np[i4];
                                    xTin[k4] = xpp[i4];
                                    yTin[k4] = ypp[i4];
                                    zTin[k4] = zpp[i4];
                                }
                                break;
                            }
                        }
                        // On the first touch of the closing edge, the touched point becomes ip and
                        // the other end becomes the target jp1.
                        if (jp1 == 0)
                        {
                            if (np[3] == np1n)
                            {
                                jp1 = np2n;
                                ip = np1n;
                            }
                            if (np[3] == np2n)
                            {
                                jp1 = np1n;
                                ip = np2n;
                            }
                        }
                        // Copies of both base ends are kept so the next base edge can be either
                        // side that meets the new point.
                        np0 = np[1];
                        x13 = xpp[1];
                        y13 = ypp[1];
                        z13 = zpp[1];
                        npB = np[2];
                        x23 = xpp[2];
                        y23 = ypp[2];
                        z23 = zpp[2];
                        icn = 1;
                        xxp = 0; yyp = 0;
                        // The side from base end 1 to the new point is tested first against the
                        // strip segment (x, y)–(x2, y2). Only if it does not cross is side 2–3
                        // tried.
                        TwoLine(x13, y13, x, y, xpp[3], ypp[3], x2, y2, out xxp, out yyp, ref icn);
                        // A crossing at or past y2 means the walk has passed the strip's end
                        // point.
                        if (yyp >= y2) break;
                        if (xxp != 0 && yyp != 0)
                        {
                            // The crossing must lie beyond yc, so the walk only moves forward. If
                            // side 1–3 crosses but not beyond yc, nothing changes this step.
                            if (yyp > yc)
                            {
                                xc = xxp; yc = yyp;
                                np[1] = np0; xpp[1] = x13; ypp[1] = y13; zpp[1] = z13;
                                np[2] = np[3]; xpp[2] = xpp[3]; ypp[2] = ypp[3]; zpp[2] = zpp[3];
                            }
                        }
                        else
                        {
                            icn = 1;
                            xxp = 0; yyp = 0;
                            TwoLine(x23, y23, x, y, xpp[3], ypp[3], x2, y2,
                                                        out xxp, out yyp, ref icn);
                            if (yyp >= y2) break;
                            if (xxp != 0 && yyp != 0 && yyp > yc)
                            {
                                xc = xxp; yc = yyp;
                                np[1] = npB; xpp[1] = x23; ypp[1] = y23; zpp[1] = z23;
                                np[2] = np[3]; xpp[2] = xpp[3]; ypp[2] = ypp[3]; zpp[2] = zpp[3];
                            }
                        }
                    }
                }
            }
            kTin = k4;
        }
        //++++SECONDTRE+++++
        public static void SecondTre(int kg, double[] xg, double[] yg,
                               int kt, int[] nt, double[] xt, double[] yt, double[] zt,
                               int ktin, int[] ntin, double[] xtin, double[] ytin, double[] ztin,
                               out int kti,
                               double[] tPntxc, double[] tPntyc,
                               int[] nth, double[] xth, double[] yth, double[] zth,
                               int[] ntk, double[] xtk, double[] ytk, double[] ztk,
                               int[] ind, double[] xnd, double[] ynd, double[] znd,
                               double[] xcs, double[] ycs,
                               int[] ntd, double[] xtd, double[] ytd, double[] ztd,
                               double[] xn1, double[] yn1, double[] xn2, double[] yn2,
                               StatusBarPanel panel)
        {
            // The method works in two stages on 1-based arrays. First it compacts ntin…ztin, four
            // records per triangle, dropping any triangle whose centroid lies within 0.003 of an
            // earlier one, and takes at most one edge per kept triangle as a front edge. Then, for
            // up to kt passes, it adds one triangle from the kt points xt/yt/zt on each front edge
            // and makes the unmatched new sides the next front. kti returns the final record
            // count.
            int i, j, k, l, n, m4, iTinp, ip, mTr, i1, mNew, kon, last, nd, i1p;
            double dx, dy, ss, rr, rmin, xs, ys, xp, yp, ca, sa, l1, e34,
            r0, r1, x2, x, y;
            int[] kk = new int[5];
            double[] xx = new double[5];
            double[] yy = new double[5];
            double[] zz = new double[5];
            int[] nc = new int[7];
            yp = xp = 0;
            kti = 0;
            // The wait cursor is shown while the mesh is built.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            //SUBROUTINE SECONDTRE
            int kDl = 999999;// array size = kDl
            doubleArray(xg, ref kDl);
            doubleArray(yg, ref kDl);
            if (kg > kDl) { MessageBox.Show("Index array SecondTre"); return; }
            kDl = 999999;// array size = kDl
            intArray(nt, ref kDl);
            doubleArray(xt, ref kDl);
            doubleArray(yt, ref kDl);
            doubleArray(zt, ref kDl);
            if (kt > kDl) { MessageBox.Show("Index array SecondTre"); return; }
            kDl = 999999;// array size = kDl
            intArray(ntin, ref kDl);
            doubleArray(xtin, ref kDl);
            doubleArray(ytin, ref kDl);
            doubleArray(ztin, ref kDl);
            if (ktin > kDl) { MessageBox.Show("Index array SecondTre"); return; }
            // m4 = ktin / 4 is the number of whole triangles, and any remainder of 1–3 records is
            // not read. ip starts at -3 so the first triangle is read from records 1..4, the next
            // from 5..8, and so on.
            iTinp = 0; mTr = 0; last = 0; nd = 0; m4 = ktin / 4; ip = -3;
            for (i = 1; i <= m4; i++)
            {
                iTinp++;
                ip = ip + 4;
                kk[1] = ntin[ip + 0]; xx[1] = xtin[ip + 0]; yy[1] = ytin[ip + 0]; zz[1] = ztin[ip + 0];
                kk[2] = ntin[ip + 1]; xx[2] = xtin[ip + 1]; yy[2] = ytin[ip + 1]; zz[2] = ztin[ip + 1];
                kk[3] = ntin[ip + 2]; xx[3] = xtin[ip + 2]; yy[3] = ytin[ip + 2]; zz[3] = ztin[ip + 2];
                kk[4] = ntin[ip + 3]; xx[4] = xtin[ip + 3]; yy[4] = ytin[ip + 3]; zz[4] = ztin[ip + 3];
                j = 4;
                kon = 0;
                // This is the duplicate test: the centroid of records 1–3 is compared with the
                // centroids of all triangles kept so far.
                if (mTr > 0)
                {
                    dx = (xtin[ip + 0] + xtin[ip + 1] + xtin[ip + 2]) / 3;
                    dy = (ytin[ip + 0] + ytin[ip + 1] + ytin[ip + 2]) / 3;
                    for (l = 1; l <= mTr; l++)
                    {
                        ss = tPntxc[l] - dx;
                        rr = tPntyc[l] - dy;
                        rmin = Math.Sqrt(ss * ss + rr * rr);
                        if (rmin < 0.003) { kon++; break; }
                    }
                }
                if (kon <= 0)
                {
                    // Kept triangles are copied down to records last-3..last. Since last never
                    // exceeds ip+3, the copy never overwrites a triangle not yet read, and the
                    // centroid below still reads the right values.
                    for (l = 1; l <= j; l++)
                    {
                        last++;
                        if (last > kDl) { MessageBox.Show("Index array SecondTre"); return; }
                        ntin[last] = kk[l];
                        xtin[last] = xx[l];
                        ytin[last] = yy[l];
                        ztin[last] = zz[l];
                    }
                    mTr++;
                    tPntxc[mTr] = (xtin[ip + 0] + xtin[ip + 1] + xtin[ip + 2]) / 3;
                    tPntyc[mTr] = (ytin[ip + 0] + ytin[ip + 1] + ytin[ip + 2]) / 3;
                    // Edge 1–2 is tried first, then 2–3, then 3–1, where record 4 is the copy of
                    // record 1. The first edge whose two ends both get a positive in_out result
                    // against the kg-vertex polygon xg/yg becomes a front edge. Its ends go into
                    // th/tk, the remaining vertex into nd and its midpoint into cs.
                    i1 = in_out(kg, ref xg, ref yg, xtin[ip + 0], ytin[ip + 0]);
                    i1p = in_out(kg, ref xg, ref yg, xtin[ip + 1], ytin[ip + 1]);
                    if (i1 > 0 && i1p > 0)
                    {
                        nd++;
                        nth[nd] = ntin[ip + 0]; xth[nd] = xtin[ip + 0];
                        yth[nd] = ytin[ip + 0]; zth[nd] = ztin[ip + 0];
                        ntk[nd] = ntin[ip + 1]; xtk[nd] = xtin[ip + 1];
                        ytk[nd] = ytin[ip + 1]; ztk[nd] = ztin[ip + 1];
                        ind[nd] = ntin[ip + 2]; xnd[nd] = xtin[ip + 2];
                        ynd[nd] = ytin[ip + 2]; znd[nd] = ztin[ip + 2];
                        xcs[nd] = 0.5 * (xtin[ip + 0] + xtin[ip + 1]);//xc,yc moved over here
                        ycs[nd] = 0.5 * (ytin[ip + 0] + ytin[ip + 1]);
                    }
                    else
                    {
                        i1 = in_out(kg, ref xg, ref yg, xtin[ip + 1], ytin[ip + 1]);
                        i1p = in_out(kg, ref xg, ref yg, xtin[ip + 2], ytin[ip + 2]);
                        if (i1 > 0 && i1p > 0)
                        {
                            nd++;
                            nth[nd] = ntin[ip + 1]; xth[nd] = xtin[ip + 1];
                            yth[nd] = ytin[ip + 1]; zth[nd] = ztin[ip + 1];
                            ntk[nd] = ntin[ip + 2]; xtk[nd] = xtin[ip + 2];
                            ytk[nd] = ytin[ip + 2]; ztk[nd] = ztin[ip + 2];
                            ind[nd] = ntin[ip + 3]; xnd[nd] = xtin[ip + 3];
                            ynd[nd] = ytin[ip + 3]; znd[nd] = ztin[ip + 3];
                            xcs[nd] = 0.5 * (xtin[ip + 1] + xtin[ip + 2]);//xc,yc moved over here
                            ycs[nd] = 0.5 * (ytin[ip + 1] + ytin[ip + 2]);
                        }
                        else
                        {
                            i1 = in_out(kg, ref xg, ref yg, xtin[ip + 2], ytin[ip + 2]);
                            i1p = in_out(kg, ref xg, ref yg, xtin[ip + 3], ytin[ip + 3]);
                            if (i1 > 0 && i1p > 0)
                            {
                                nd++;
                                nth[nd] = ntin[ip + 2]; xth[nd] = xtin[ip + 2];
                                yth[nd] = ytin[ip + 2]; zth[nd] = ztin[ip + 2];
                                ntk[nd] = ntin[ip + 3]; xtk[nd] = xtin[ip + 3];
                                ytk[nd] = ytin[ip + 3]; ztk[nd] = ztin[ip + 3];
                                // For edge 3–1 the remaining vertex is record 2.
                                ind[nd] = ntin[ip + 1]; xnd[nd] = xtin[ip + 1];
                                ynd[nd] = ytin[ip + 1]; znd[nd] = ztin[ip + 1];
                                xcs[nd] = 0.5 * (xtin[ip + 2] + xtin[ip + 3]);//xc,yc moved over here
                                ycs[nd] = 0.5 * (ytin[ip + 2] + ytin[ip + 3]);
                            }
                        }
                    }
                }
            }
            // ktin now counts only the kept records, and new triangles are appended after it.
            ktin = last; kti = ktin;
            // n counts segments in the xnd/ynd–xtd/ytd list handed to SelIntersect. It is not
            // reset between passes, so the list keeps every front edge and new side seen so far.
            // ind, xnd, ynd and xcs are reused here, so the remaining-vertex data stored above is
            // overwritten.
            n = 0;
            // kt caps the number of passes. A pass that adds no triangle or leaves no new front
            // edge ends the loop early.
            for (k = 1; k <= kt; k++)
            {
                for (i = 1; i <= nd; i++)
                {
                    n = n + 1;
                    ind[n] = n;
                    xnd[n] = xth[i];
                    ynd[n] = yth[i];
                    xtd[n] = xtk[i];
                    ytd[n] = ytk[i];
                    xcs[n] = 0.5 * (xth[i] + xtk[i]);
                    ycs[n] = 0.5 * (yth[i] + ytk[i]);
                }
                last = 0;
                mNew = 0;
                for (i = 1; i <= nd; i++)
                {
                    // Front edges with both point numbers zero are skipped. These are edges
                    // already consumed or closed. The current edge is zeroed here as consumed.
                    if (nth[i] == 0 && ntk[i] == 0) continue;
                    j = 2;
                    kk[1] = nth[i]; xx[1] = xth[i]; yy[1] = yth[i]; zz[1] = zth[i];
                    kk[2] = ntk[i]; xx[2] = xtk[i]; yy[2] = ytk[i]; zz[2] = ztk[i];
                    nth[i] = 0;
                    ntk[i] = 0;
                    dx = xx[2] - xx[1];
                    dy = yy[2] - yy[1];
                    l1 = (dx * dx + dy * dy);
                    e34 = 9999999.9;
                    // Candidates are rejected in this order: flat triangle, a new side crossing
                    // any listed segment, overlap with any stored triangle including those added
                    // this pass, and lying within 0.003 of an edge end.
                    for (l = 1; l <= kt; l++)
                    {
                        CheckTriang(xx[1], yy[1], xx[2], yy[2], xt[l], yt[l], out i1, out ss);
                        if (i1 > 0) continue;
                        SelIntersect(xx[1], yy[1], xx[2], yy[2], xt[l], yt[l], n, xnd, ynd, xtd, ytd,
                            out i1, out xp, out yp);
                        if (i1 > 0) continue;
                        IsInsideTin(xx[1], yy[1], xx[2], yy[2], xt[l], yt[l], ktin, xtin, ytin, out i1);
                        if (i1 > 0) continue;
                        {
                            dx = xt[l] - xx[1];
                            dy = yt[l] - yy[1];
                            r1 = dx * dx + dy * dy;
                            ca = Math.Sqrt(r1);
                            if (ca < 0.003) continue;
                            dx = xt[l] - xx[2];
                            dy = yt[l] - yy[2];
                            x2 = dx * dx + dy * dy;
                            sa = Math.Sqrt(x2);
                            if (sa < 0.003) continue;
                            // This uses the same law-of-cosines rule as BorderY: the smallest e34
                            // is the widest angle at the candidate.
                            r0 = (r1 + x2 - l1) / (2 * ca * sa);
                            rr = r0;
                            if (rr < e34)
                            {
                                e34 = rr; j = 3;
                                xx[j] = xt[l]; yy[j] = yt[l]; zz[j] = zt[l];
                            }
                        }
                    }
                    // Both new sides, end 1–new point and end 2–new point, are appended to the
                    // segment list. A side whose midpoint is within 0.003 of a front edge's
                    // midpoint is that front edge, which is closed by zeroing its numbers and is
                    // not carried on. Any other side joins xn1…yn2 as a new front edge.
                    if (j >= 3)
                    {
                        last++;
                        j = 4;
                        xx[j] = xx[1]; yy[j] = yy[1]; zz[j] = zz[1];
                        n = n + 1;
                        ind[n] = n;
                        xnd[n] = xx[1]; ynd[n] = yy[1]; znd[n] = zz[1];
                        xtd[n] = xx[3]; ytd[n] = yy[3]; ztd[n] = zz[3];
                        xcs[n] = 0.5 * (xx[1] + xx[3]);
                        ycs[n] = 0.5 * (yy[1] + yy[3]);
                        i1 = 0;
                        for (l = 1; l <= nd; l++)
                        {
                            x = 0.5 * (xth[l] + xtk[l]);
                            y = 0.5 * (yth[l] + ytk[l]);
                            dx = xcs[n] - x;
                            dy = ycs[n] - y;
                            rr = Math.Sqrt(dx * dx + dy * dy);
                            if (rr < 0.003) { i1 = 1; nth[l] = 0; ntk[l] = 0; break; }
                        }
                        if (i1 <= 0)
                        {
                            mNew++;
                            xn1[mNew] = xnd[n]; yn1[mNew] = ynd[n]; xn2[mNew] = xtd[n]; yn2[mNew] = ytd[n];
                        }
                        n = n + 1;
                        ind[n] = n;
                        xnd[n] = xx[2]; ynd[n] = yy[2]; znd[n] = zz[2];
                        xtd[n] = xx[3]; ytd[n] = yy[3]; ztd[n] = zz[3];
                        xcs[n] = 0.5 * (xx[2] + xx[3]);
                        ycs[n] = 0.5 * (yy[2] + yy[3]);
                        i1 = 0;
                        for (l = 1; l <= nd; l++)
                        {
                            x = 0.5 * (xth[l] + xtk[l]);
                            y = 0.5 * (yth[l] + ytk[l]);
                            dx = xcs[n] - x;
                            dy = ycs[n] - y;
                            rr = Math.Sqrt(dx * dx + dy * dy);
                            if (rr < 0.003) { i1 = 1; nth[l] = 0; ntk[l] = 0; break; }
                        }
                        if (i1 <= 0)
                        {
                            mNew++;
                            xn1[mNew] = xnd[n]; yn1[mNew] = ynd[n]; xn2[mNew] = xtd[n]; yn2[mNew] = ytd[n];
                        }
                        // Only coordinates are appended to xtin/ytin/ztin for these records, and
                        // ntin is not written. ktin reaching kDl stops the method.
                        for (l = 1; l <= j; l++)
                        {
                            ktin++;
                            if (ktin >= kDl) { MessageBox.Show("Index array SecondTre"); return; }
                            xtin[ktin] = xx[l]; ytin[ktin] = yy[l]; ztin[ktin] = zz[l];
                        }
                        iTinp++;
                        panel.Text = "Wait..Model of Relief " + String.Format("{0}", iTinp);
                    }
                }
                // last counts the triangles added in this pass.
                if (last == 0 || mNew == 0) break;
                // A side produced by two new triangles in the same pass appears twice with the
                // same midpoint, lying between them. Both copies are dropped: the later one in the
                // inner loop and the earlier one through kon. For example, with sides A, B and A'
                // where A' matches A, only B remains.
                if (mNew > 1)
                {
                    for (i = 1; i <= mNew; i++) ind[i] = i;
                    for (i = 1; i < mNew; i++)
                    {
                        if (ind[i] == 0) continue;
                        x = 0.5 * (xn1[i] + xn2[i]);
                        y = 0.5 * (yn1[i] + yn2[i]);
                        i1 = i + 1;
                        kon = 0;
                        for (j = i1; j <= mNew; j++)
                        {
                            if (ind[j] == 0) continue;
                            xs = 0.5 * (xn1[j] + xn2[j]);
                            ys = 0.5 * (yn1[j] + yn2[j]);
                            dx = x - xs;
                            dy = y - ys;
                            rr = Math.Sqrt(dx * dx + dy * dy);
                            if (rr >= 0.003) continue;
                            kon++; ind[j] = 0;
                        }
                        if (kon <= 0) continue;
                        ind[i] = 0;
                    }
                    // nc[5] serves only as the compaction counter, and surviving edges keep their
                    // order.
                    nc[5] = 0;
                    for (i = 1; i <= mNew; i++)
                    {
                        if (ind[i] == 0) continue;
                        nc[5] = nc[5] + 1;
                        xn1[nc[5]] = xn1[i];
                        yn1[nc[5]] = yn1[i];
                        xn2[nc[5]] = xn2[i];
                        yn2[nc[5]] = yn2[i];
                    }
                    mNew = nc[5];
                }
                if (mNew == 0) break;
                // The surviving new edges replace th/tk as the front, and nd becomes their count.
                nd = mNew;
                for (i = 1; i <= mNew; i++)
                {
                    ind[i] = i;
                    xth[i] = xn1[i]; yth[i] = yn1[i]; xtk[i] = xn2[i]; ytk[i] = yn2[i];
                    xcs[i] = 0.5 * (xth[i] + xtk[i]);
                    ycs[i] = 0.5 * (yth[i] + ytk[i]);
                }
                // Point numbers and z for the new front ends are recovered by matching coordinates
                // to xt/yt within 0.003. An end that matches no point keeps whatever that slot
                // held before.
                for (i = 1; i <= nd; i++)
                {
                    for (j = 1; j <= kt; j++)
                    {
                        dx = xth[i] - xt[j];
                        dy = yth[i] - yt[j];
                        rr = Math.Sqrt(dx * dx + dy * dy);
                        if (rr >= 0.003) continue;
                        nth[i] = nt[j]; zth[i] = zt[j];
                    }
                    for (j = 1; j <= kt; j++)
                    {
                        dx = xtk[i] - xt[j];
                        dy = ytk[i] - yt[j];
                        rr = Math.Sqrt(dx * dx + dy * dy);
                        if (rr >= 0.003) continue;
                        ntk[i] = nt[j]; ztk[i] = zt[j];
                    }
                }
            }
            kti = ktin;
        }
        //++++CHECKTRIANG+++++
        public static void CheckTriang(double xa, double ya, double xb, double yb, double xc, double yc,
                                       out int iCond, out double h)
        {
            //Degenerate triangle test
            int i, iMax, iOpp;
            // The triangle is closed as vertices 1, 2, 3, 1 in xv/yv and its longest side is
            // found; strict ">" keeps the first of equal sides. The opposite vertex and that side
            // go to DistPnt, and an h under 0.004 sets iCond = 1. For example, with (0,0), (10,0),
            // (5,0.001) the sides measure 10, ≈5 and ≈5, so side 1–2 is the longest, iMax = 2 and
            // vertex 3 is opposite.
            double dx, dy, r, rMax, xo, yo, x1, y1, x2, y2;
            double[] xv = new double[5];
            double[] yv = new double[5];
            iCond = 0;
            h = 0;
            iMax = 0;
            xo = yo = x1 = y1 = x2 = y2 = 0;
            xv[1] = xa; yv[1] = ya; xv[2] = xb; yv[2] = yb;
            xv[3] = xc; yv[3] = yc; xv[4] = xa; yv[4] = ya;
            rMax = 0;
            for (i = 2; i <= 4; i++)
            {
                dx = xv[i] - xv[i - 1];
                dy = yv[i] - yv[i - 1];
                r = Math.Sqrt(dx * dx + dy * dy);
                if (r > rMax)
                {
                    rMax = r;
                    iMax = i;
                    x1 = xv[i - 1]; y1 = yv[i - 1];
                    x2 = xv[i]; y2 = yv[i];
                }
            }
            // iMax is the end vertex of the longest side: 2 for side 1–2, 3 for side 2–3, and 4
            // (the copy of vertex 1) for side 3–1. The opposite vertex is the one not on that
            // side.
            if (iMax == 2) { iOpp = 3; xo = xv[iOpp]; yo = yv[iOpp]; }
            if (iMax == 3) { iOpp = 1; xo = xv[iOpp]; yo = yv[iOpp]; }
            if (iMax == 4) { iOpp = 2; xo = xv[iOpp]; yo = yv[iOpp]; }
            DistPnt(xo, yo, x1, y1, x2, y2, out h, out iOpp, out dx, out dy);
            if (h < 0.004) iCond = 1;
        }
        //++++SELINTERSECT+++++
        public static void SelIntersect(double xh, double yh, double xk, double yk,
           double xv, double yv, int kSel, double[] xs1, double[] ys1, double[] xs2, double[] ys2,
           out int ip, out double xp, out double yp)
        {
            // The sides from (xh, yh) and from (xk, yk) to (xv, yv) are checked against the kSel
            // segments xs1/ys1–xs2/ys2, read from index 1. A crossing counts only if it is at
            // least 0.003 from all four end points, so segments that merely share a vertex pass.
            // The first such crossing sets ip = 1 and returns its point in xp, yp. The second side
            // is tested only when the first has none.
            ip = 0;
            xp = yp = 0;
            int i, j;
            double x1, x2, x3, x4, x, y, y1, y2, y3, y4, xx, yy, rr;
            for (j = 1; j <= kSel; j++)
            {
                x1 = xs1[j];
                y1 = ys1[j];
                x2 = xs2[j];
                y2 = ys2[j];
                x3 = xh;
                y3 = yh;
                x4 = xv;
                y4 = yv;
                i = 1;
                x = 0; y = 0;
                TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out x, out y, ref i);
                // A zero x or y from TwoLine is taken as no crossing.
                if (x == 0 || y == 0) continue;
                xx = x1 - x;
                yy = y1 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                xx = x2 - x;
                yy = y2 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                xx = x3 - x;
                yy = y3 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                xx = x4 - x;
                yy = y4 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                ip = 1;
                xp = x; yp = y;
                break;
            }
            if (ip > 0) return;
            for (j = 1; j <= kSel; j++)
            {
                x1 = xs1[j];
                y1 = ys1[j];
                x2 = xs2[j];
                y2 = ys2[j];
                x3 = xk;
                y3 = yk;
                x4 = xv;
                y4 = yv;
                i = 1;
                x = 0; y = 0;
                TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out x, out y, ref i);
                if (x == 0 || y == 0) continue;
                xx = x1 - x;
                yy = y1 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                xx = x2 - x;
                yy = y2 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                xx = x3 - x;
                yy = y3 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                xx = x4 - x;
                yy = y4 - y;
                rr = Math.Sqrt(xx * xx + yy * yy);
                if (rr < 0.003) continue;
                ip = 1;
                xp = x; yp = y;
                break;
            }
        }
        //++++IsInsideTin+++++
        public static void IsInsideTin(double x1, double y1, double x2, double y2, double x3, double y3,
                                    int kTin, double[] xTin, double[] yTin, out int iCond)
        {
            //Inside TIN test
            int i, j, k, l;
            // iCond becomes 1 when the candidate triangle's centroid lies inside a stored
            // triangle, or when a stored triangle's centroid lies inside the candidate. Stored
            // triangles are read from xTin/yTin four records at a time from index 1. Fewer than 4
            // records means no stored triangle, and iCond stays 0.
            double xc, yc, y, x;
            double[] xv = new double[5];
            double[] yv = new double[5];
            double[] xz = new double[5];
            double[] yz = new double[5];
            iCond = 0;
            if (kTin < 4) return;
            // Both triangles are closed in 0-based arrays with indices 0..3, the layout passed to
            // in_out with a vertex count of 3.
            xz[0] = x1; yz[0] = y1; xz[1] = x2; yz[1] = y2; xz[2] = x3;
            yz[2] = y3; xz[3] = x1; yz[3] = y1;
            xc = (x1 + x2 + x3) / 3; yc = (y1 + y2 + y3) / 3;
            i = kTin / 4;
            j = -3;
            for (l = 1; l <= i; l++)
            {
                j = j + 4;
                xv[0] = xTin[j]; yv[0] = yTin[j]; xv[1] = xTin[j + 1]; yv[1] = yTin[j + 1];
                xv[2] = xTin[j + 2]; yv[2] = yTin[j + 2]; xv[3] = xTin[j]; yv[3] = yTin[j];
                k = in_out(3, ref xv, ref yv, xc, yc);
                if (k > 0) { iCond = 1; return; }
                x = (xv[0] + xv[1] + xv[2]) / 3; y = (yv[0] + yv[1] + yv[2]) / 3;
                k = in_out(3, ref xz, ref yz, x, y);
                if (k > 0) { iCond = 1; return; }
            }
        }
    }
}
