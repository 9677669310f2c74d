/*
 * Builds the triangle node lists for a river-valley relief model in three static steps. BorderY
 * works through the sections in pairs. It starts from the bank edge at a-1 and keeps picking the
 * scattered point that forms the widest angle over the current edge. Each closed triangle is
 * written as four consecutive entries, with the last repeating the first. SecondTre reads
 * triangles in that same four-entry layout, drops duplicates by centroid and keeps, as an open
 * front, sides for which in_out is positive at both ends; it then grows triangles from that front
 * over the xt/yt nodes, pass by pass, until no new side is left. NodeFirst keeps only the
 * digitized points touched by three or more line ends, and every size problem is reported with a
 * MessageBox followed by an early return.
 */
using System;
using System.Windows.Forms;

namespace MyProfile
{
    internal partial class BorderPointMerger
    {

        //************************************************************************** 
        //                  ESTIMATED NODES ALONG OTHER SIDE OF FLOOD PLAIN
        //
        //  Output  
        //  ------
        //     1) kTin - number of nodes written to nTin, xTin, yTin, zTin
        //
        //**************************************************************************

        public static void BorderY(double xh, double yh, double xk, double yk, Int32 kPnt, Int32[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt, out Int32 kTin, Int32[] nTin, double[] xTin, double[] yTin, double[] zTin, Int32[] nDop, Int32 kp, double[] xp, double[] yp, Int32[] np1, double[] xp1, double[] yp1, double[] zp1, Int32[] np2, double[] xp2, double[] yp2, double[] zp2)
        {
            int a, b, c, d, e, f, g, h, i, j, t;
            double k, l, m, n, w, x, y, z, aa, al, am, ao, ar, @as, av, az, bb, bf, bg, bh;

            // Slots 1-4 hold the working triangle: 1 and 2 are the current base edge, 3 is the
            // chosen apex and 4 is a copy of 1 that closes the ring on output.
            int[] nTriang = new int[10];
            double[] xTriang = new double[10];
            double[] yTriang = new double[10];
            double[] zTriang = new double[10];

            double p, q, bs = 0, xmin, ymin, xmax, ymax;

            int h1, h2;

            // nSkan is the number of scattered points expected inside one search square when the
            // radius bs is derived below; nOut is passed by reference to TwoLine and set to 1
            // before each call.
            int nOut = 0, nSkan = 30;

            // kTin stays 0 until the last line, so an early return on overflow reports no entries
            // even though some were already written.
            kTin = 0;
            int nLim = 999999;

            // Each helper receives nLim by reference, and the value left after the four calls caps
            // the write index e below.
            intArray(nTin, ref nLim);
            doubleArray(xTin, ref nLim);
            doubleArray(yTin, ref nLim);
            doubleArray(zTin, ref nLim);

            // The margin matters because e is tested before it is incremented and a triangle takes
            // four entries.
            nLim = nLim - 5;

            // The bounding box covers points 0..kPnt inclusive, that is, kPnt+1 entries.
            xmin = 9.9999999e+6;
            ymin = 9.9999999e+6;
            xmax = -9.9999999e+6;
            ymax = -9.9999999e+6;
            for (a = 0; a <= kPnt; a++)
            {
                if (xPnt[a] < xmin) xmin = xPnt[a];
                if (yPnt[a] < ymin) ymin = yPnt[a];
                if (xPnt[a] > xmax) xmax = xPnt[a];
                if (yPnt[a] > ymax) ymax = yPnt[a];
            }
            // bs is the side of a square that would hold nSkan points at the average density: for
            // a 100 x 50 box with kPnt 150, ao is 5000, am is 30*5000/150 = 1000 and bs is about
            // 31.6. A kPnt of zero makes the quotient infinite or NaN.
            aa = xmax - xmin;
            al = ymax - ymin;
            ao = aa * al;
            am = Convert.ToDouble(nSkan * ao / kPnt);
            bs = Math.Sqrt(am);
            // If the y span of the section points, yp[kp] - yp[1], is larger than bs, bs becomes
            // that span less 1; a span of 40 against 31.6 gives a bs of 39.
            am = yp[kp] - yp[1];
            if (am > bs)
            {
                bs = am - 1.0;
            }

            //         WorkWithRight = 2
            //         WorkWithLeft = 3

            int WorkWithRight = 2, WorkWithLeft = 3;
            p = 0;
            q = 0;

            // e is the running 1-based write index into the output arrays and g is the count of
            // node numbers stored in nDop; both carry over across all sections. d holds 2
            // (WorkWithRight) while no apex is found and 3 (WorkWithLeft, the apex slot) once one
            // is.
            d = 0;
            e = 0;
            g = 0;
            // Sections come in pairs: a-1 and a index matching entries of xp/yp and of the two
            // bank arrays, so kp is expected to cover whole pairs. h1 and h2 are the bank node
            // numbers at the closing end.
            for (a = WorkWithRight; a <= kp; a = a + 2)
            {
                h1 = np1[a];
                h2 = np2[a];

                // bg, bh mark how far along the section the front has moved; w, x and y, z hold
                // the fixed ends of the segment from point a-1 to point a. The first base edge is
                // the bank pair at a-1.
                bg = xp[a - 1];
                bh = yp[a - 1];
                w = xp[a - 1];
                x = yp[a - 1];
                y = xp[a];
                z = yp[a];

                //      bank

                nTriang[1] = np1[a - 1];
                xTriang[1] = xp1[a - 1];
                yTriang[1] = yp1[a - 1];
                zTriang[1] = zp1[a - 1];
                nTriang[2] = np2[a - 1];
                xTriang[2] = xp2[a - 1];
                yTriang[2] = yp2[a - 1];
                zTriang[2] = zp2[a - 1];

                // h and i stay 0 until an apex lands on h1 or h2; after that, h holds the other
                // end node and i holds the one that was reached.
                h = 0;
                i = 0;
                // b only bounds the number of triangles tried in one section, and the breaks below
                // end it early. If no apex is found, nothing changes and the next pass repeats the
                // same scan.
                for (b = 0; b <= kPnt; b++)
                {
                    // ar is the squared base length used in the law of cosines; am restarts as a
                    // large sentinel so that the first valid candidate always wins.
                    aa = xTriang[2] - xTriang[1];
                    al = yTriang[2] - yTriang[1];
                    ar = aa * aa + al * al;
                    am = 9.9999999e+006;
                    d = WorkWithRight;
                    for (c = 0; c <= kPnt; c++)
                    {
                        // A cheap x-window around the front rejects far points before any
                        // distances are computed.
                        aa = xPnt[c] - bg;
                        if (Math.Abs(aa) > bs) continue;

                        // Points whose node number already sits in nDop[1..g] are skipped, so a
                        // node that has served as a base vertex is never chosen as an apex.
                        nOut = 0;
                        if (g > 0)
                        {
                            for (j = 1; j <= g; j++)
                            {
                                if (nDop[j] == nPnt[c])
                                {
                                    nOut = nOut + 1;
                                    break;
                                }
                            }
                        }
                        if (nOut > 0) continue;

                        // Both distances must be within bs. A point exactly on a base vertex gives
                        // 0/0 in the cosine below, and that NaN fails the comparison, so the point
                        // is skipped.
                        aa = xPnt[c] - xTriang[1];
                        al = yPnt[c] - yTriang[1];
                        @as = aa * aa + al * al;       //  NODE - P1
                        bb = Math.Sqrt(@as);

                        aa = xPnt[c] - xTriang[2];
                        al = yPnt[c] - yTriang[2];
                        av = aa * aa + al * al;       // NODE - P2
                        bf = Math.Sqrt(av);

                        if (bb > bs) continue;
                        if (bf > bs) continue;

                        // The existing signature note names p, q as the crossing point. A
                        // candidate is dropped when either TwoLine call returns a nonzero q at or
                        // below bh, the y position the front has already reached.
                        nOut = 1;
                        //             TwoLine (x1,y1,       x2,y2,                                x3,y3,   x4,y4, xs,ys, nout)
                        //                     bank1(first)  bank2(second)                         bank(first)  end of the bank
                        TwoLine(xTriang[1], yTriang[1], w, yh, xPnt[c], yPnt[c], y, yk, out p, out q, ref nOut);
                        if (q != 0 && q <= bh) continue;

                        nOut = 1;
                        TwoLine(xTriang[2], yTriang[2], w, yh, xPnt[c], yPnt[c], y, yk, out p, out q, ref nOut);
                        if (q != 0 && q <= bh) continue;

                        // az is the cosine of the angle at the candidate opposite the base; the
                        // smallest cosine is the widest angle. For base (0,0)-(2,0), candidate
                        // (1,1) gives (2+2-4)/(2*2) = 0 and candidate (1,3) gives (10+10-4)/20 =
                        // 0.8, so (1,1) is kept.
                        az = (@as + av - ar) / (2 * bb * bf);

                        if (!(az < am)) continue;
                        am = az;
                        // Reaching this line means an apex was found; slot 3 is overwritten
                        // whenever a wider angle appears later in the scan.
                        d = WorkWithLeft;

                        nTriang[d] = nPnt[c];
                        xTriang[d] = xPnt[c];
                        yTriang[d] = yPnt[c];
                        zTriang[d] = zPnt[c];
                    }
                    // Both base vertices go into nDop, which keeps them from being picked as
                    // apexes in this section or any later one.
                    if (d >= WorkWithLeft)
                    {
                        g = g + 1;
                        nDop[g] = nTriang[1];

                        g = g + 1;
                        nDop[g] = nTriang[2];

                        //      bank

                        d = 4;
                        // Slot 4 repeats slot 1, so each triangle is stored as four consecutive
                        // entries forming a closed ring, and readers step through the output in
                        // blocks of four.
                        nTriang[d] = nTriang[1];
                        xTriang[d] = xTriang[1];
                        yTriang[d] = yTriang[1];
                        zTriang[d] = zTriang[1];
                        for (c = 1; c <= d; c++)
                        {
                            // The bound is tested before the increment. On overflow the method
                            // returns without setting kTin.
                            if (e > nLim)
                            {
                                MessageBox.Show("Index array BorderY");
                                return;
                            }
                            e = e + 1;
                            nTin[e] = nTriang[c];
                            xTin[e] = xTriang[c];
                            yTin[e] = yTriang[c];
                            zTin[e] = zTriang[c];
                        }

                        // Once an end node has been reached (h is set), the method tries to close
                        // the section onto the bank pair at a.
                        if (h > 0)
                        {
                            // If the apex is the other end node h, the last triangle is built on
                            // the edge p1[a]-p2[a]. Of sides 1-3 and 2-3, the one whose midpoint
                            // is nearer that edge's midpoint gives up its non-apex vertex as the
                            // third corner.
                            if (nTriang[WorkWithLeft] == h)
                            {
                                p = 0.5 * (xp1[a] + xp2[a]);  // middle of the bank triangle
                                q = 0.5 * (yp1[a] + yp2[a]);

                                k = 0.5 * (xTriang[1] + xTriang[3]);  // first side of the island triangle
                                l = 0.5 * (yTriang[1] + yTriang[3]);

                                // A side whose midpoint lies within 0.003 of the edge midpoint
                                // already is that edge, so the section ends without another
                                // triangle.
                                aa = k - p;                         //  check of closeness
                                al = l - q;
                                am = Math.Sqrt(aa * aa + al * al);
                                if (am < 0.003) break;

                                n = 0.5 * (xTriang[2] + xTriang[3]);  // second side of the island triangle
                                m = 0.5 * (yTriang[2] + yTriang[3]);
                                aa = n - p;
                                al = m - q;
                                ao = Math.Sqrt(aa * aa + al * al);
                                if (ao < 0.003) break;

                                // If am equals ao, neither branch runs and the current triangle is
                                // written again as it stands.
                                if (am < ao)
                                {
                                    // The vertex is saved first because slots 1 and 2 are about to
                                    // be overwritten with the bank pair at a.
                                    f = nTriang[1];
                                    k = xTriang[1];
                                    l = yTriang[1];
                                    m = zTriang[1];

                                    nTriang[1] = np1[a];
                                    xTriang[1] = xp1[a];
                                    yTriang[1] = yp1[a];
                                    zTriang[1] = zp1[a];
                                    nTriang[2] = np2[a];
                                    xTriang[2] = xp2[a];
                                    yTriang[2] = yp2[a];
                                    zTriang[2] = zp2[a];
                                    nTriang[3] = f;
                                    xTriang[3] = k;
                                    yTriang[3] = l;
                                    zTriang[3] = m;
                                }
                                if (ao < am)
                                {
                                    f = nTriang[2];
                                    n = xTriang[2];
                                    m = yTriang[2];
                                    av = zTriang[2];

                                    nTriang[1] = np1[a];
                                    xTriang[1] = xp1[a];
                                    yTriang[1] = yp1[a];
                                    zTriang[1] = zp1[a];
                                    nTriang[2] = np2[a];
                                    xTriang[2] = xp2[a];
                                    yTriang[2] = yp2[a];
                                    zTriang[2] = zp2[a];

                                    nTriang[3] = f;
                                    xTriang[3] = n;
                                    yTriang[3] = m;
                                    zTriang[3] = av;
                                }
                                nTriang[4] = nTriang[1];
                                xTriang[4] = xTriang[1];
                                yTriang[4] = yTriang[1];
                                zTriang[4] = zTriang[1];
                                d = 4;
                                for (c = 1; c <= d; c++)
                                {
                                    if (e > nLim)
                                    {
                                        MessageBox.Show("Index array BorderY");
                                        return;
                                    }
                                    e = e + 1;
                                    nTin[e] = nTriang[c];
                                    xTin[e] = xTriang[c];
                                    yTin[e] = yTriang[c];
                                    zTin[e] = zTriang[c];
                                }
                                break;
                            }

                            // Otherwise, when the vertex that reached end node i is still a base
                            // vertex, TwoLine is tried on the lines from p1[a] and p2[a] to the
                            // other two vertices. If p and q come back nonzero, the triangle
                            // becomes p1[a], the remaining vertex and p2[a]. j counts such
                            // rebuilds, and any rebuild writes the triangle and ends the section.
                            j = 0;
                            k = xp1[a];
                            l = yp1[a];
                            n = xp2[a];
                            m = yp2[a];
                            if (nTriang[1] == i)
                            {
                                nOut = 1;
                                TwoLine(k, l, xTriang[2], yTriang[2], n, m, xTriang[3], yTriang[3], out p, out q, ref nOut);
                                if (p != 0 && q != 0)
                                {
                                    j = j + 1;
                                    nTriang[1] = np1[a];
                                    xTriang[1] = xp1[a];
                                    yTriang[1] = yp1[a];
                                    zTriang[1] = zp1[a];
                                    nTriang[3] = np2[a];
                                    xTriang[3] = xp2[a];
                                    yTriang[3] = yp2[a];
                                    zTriang[3] = zp2[a];
                                }

                            }
                            if (nTriang[2] == i)
                            {
                                nOut = 1;
                                TwoLine(k, l, xTriang[1], yTriang[1], n, m, xTriang[3], yTriang[3], out p, out q, ref nOut);
                                if (p != 0 && q != 0)
                                {
                                    j = j + 1;
                                    nTriang[2] = np1[a];
                                    xTriang[2] = xp1[a];
                                    yTriang[2] = yp1[a];
                                    zTriang[2] = zp1[a];
                                    nTriang[3] = np2[a];
                                    xTriang[3] = xp2[a];
                                    yTriang[3] = yp2[a];
                                    zTriang[3] = zp2[a];
                                }
                            }
                            if (j > 0)
                            {
                                nTriang[4] = nTriang[1];
                                xTriang[4] = xTriang[1];
                                yTriang[4] = yTriang[1];
                                zTriang[4] = zTriang[1];
                                d = 4;
                                for (c = 1; c <= d; c++)
                                {
                                    if (e > nLim)
                                    {
                                        MessageBox.Show("Index array BorderY");
                                        return;
                                    }
                                    e = e + 1;
                                    nTin[e] = nTriang[c];
                                    xTin[e] = xTriang[c];
                                    yTin[e] = yTriang[c];
                                    zTin[e] = zTriang[c];
                                }
                                break;
                            }
                        }

                        // h and i are set only once per section, by the first apex equal to h1 or
                        // h2.
                        if (h == 0)
                        {
                            if (nTriang[3] == h1)
                            {
                                h = h2;
                                i = h1;
                            }
                            if (nTriang[3] == h2)
                            {
                                h = h1;
                                i = h2;
                            }
                        }

                        // Both base vertices are saved because the new base keeps one of them
                        // together with the apex.
                        f = nTriang[1];
                        k = xTriang[1];
                        l = yTriang[1];
                        m = zTriang[1];

                        t = nTriang[2];
                        n = xTriang[2];
                        av = yTriang[2];
                        az = zTriang[2];

                        // The front advances by crossing side 1-3, or failing that side 2-3, with
                        // the segment from w,x to y,z. A crossing at or beyond z ends the section,
                        // and a crossing past bh moves the front there and makes that side the new
                        // base.
                        nOut = 1;

                        TwoLine(k, l, w, x, xTriang[3], yTriang[3], y, z, out p, out q, ref nOut);
                        if (q >= z) break;
                        if (p != 0 && q != 0)
                        {
                            // If side 1-3 crosses at or behind bh, nothing changes and side 2-3 is
                            // not tried.
                            if (!(q <= bh))
                            {
                                bg = p;
                                bh = q;
                                nTriang[1] = f;
                                xTriang[1] = k;
                                yTriang[1] = l;
                                zTriang[1] = m;
                                nTriang[2] = nTriang[3];
                                xTriang[2] = xTriang[3];
                                yTriang[2] = yTriang[3];
                            }
                        }
                        else
                        {
                            nOut = 1;
                            TwoLine(n, av, w, x, xTriang[3], yTriang[3], y, z, out p, out q, ref nOut);
                            if (q >= z) break;
                            if (p != 0 && q != 0)
                            {
                                if (!(q <= bh))
                                {
                                    bg = p;
                                    bh = q;
                                    nTriang[1] = t;
                                    xTriang[1] = n;
                                    yTriang[1] = av;
                                    zTriang[1] = az;
                                    nTriang[2] = nTriang[3];
                                    xTriang[2] = xTriang[3];
                                    yTriang[2] = yTriang[3];
                                    zTriang[2] = zTriang[3];
                                }
                            }
                        }
                    }
                }
            }
            // kTin is the count of entries written, four per triangle, indexed 1..kTin.
            kTin = e;
        }
        #region sec tre
        //************************************************************************** 
        //                      BUILDING TRIANGLES FOR ISLANDS 
        //
        //     Output Argument 
        //  ------------------
        //      a set of data for building the grid 
        //
        //     nth  ) identifier of the staring node for the each line of the island
        //     xth  )
        //     yth  )
        //     zth  ) depth of the node  
        //
        //     ntk  ) identifier of the ending node for the each line of the island
        //     xtk  )
        //     ytk  )
        //     ztk  )
        //
        //     ind  ) identifier of the node from the other line for building the grids
        //     xnd  )
        //     ynd  )
        //     znd  ) depth of the node
        //
        //     xtd  ) coordinates of one of the nodes for the building the grids
        //     ytd  )
        //
        //     xcs  ) coordinates of the middle point for the each line
        //     ycs  )
        //
        //************************************************************************** 

        public static void SecondTre(Int32 kg, double[] xg, double[] yg, Int32 kt, Int32[] nt, double[] xt, double[] yt, double[] zt,
                                                                           Int32 ktin, Int32[] ntin, double[] xtin, double[] ytin, double[] ztin, out Int32 kti,
                                    double[] tPntxc, double[] tPntyc, Int32[] nth, double[] xth, double[] yth, double[] zth, Int32[] ntk, double[] xtk, double[] ytk,
                                    double[] ztk, Int32[] ind, double[] xnd, double[] ynd, double[] znd, double[] xcs, double[] ycs, Int32[] ntd, double[] xtd, double[] ytd,
                                    double[] ztd, double[] xn1, double[] yn1, double[] xn2, double[] yn2, StatusBarPanel panel)
        {
            Int32 a, b, c, d, e, g, h, i, j, k, l, m, n, p, q, r, s;
            double w, x, y, z, aa, al, am, ao, ar, @as, av, az, bb, bf, bg, bh, bi;

            // Slots 1-4 hold one closed triangle ring in the same layout as the input.
            Int32[] nTriang = new Int32[5];
            double[] xTriang = new double[5];
            double[] yTriang = new double[5];
            double[] zTriang = new double[5];

            Int32 nLim;

            kti = 0;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;


            //
            //  1) Checking sizes of array
            //

            nLim = 999999;
            // Each check passes nLim by reference to the helpers and compares a count with what is
            // left; a failure shows a message and returns with kti still 0.
            doubleArray(xg, ref nLim);
            doubleArray(yg, ref nLim);
            if (kg > nLim)
            {
                MessageBox.Show("Index array SecondTre");
                return;
            }

            nLim = 999999;
            intArray(nt, ref nLim);
            doubleArray(xt, ref nLim);
            doubleArray(yt, ref nLim);
            doubleArray(zt, ref nLim);
            if (kt > nLim)
            {
                MessageBox.Show("Index array SecondTre");
                return;
            }

            nLim = 999999;
            intArray(ntin, ref nLim);
            doubleArray(xtin, ref nLim);
            doubleArray(ytin, ref nLim);
            doubleArray(ztin, ref nLim);
            // The tin arrays keep a margin of three entries below the limit.
            nLim = nLim - 3;
            if (ktin > nLim)
            {
                MessageBox.Show("Index array SecondTre");
                return;
            }

            //
            //  2) Create triangles modelling the island
            //
            s = 0;
            // r counts kept triangles, whose centroids go to tPntxc/tPntyc; j is the compacted
            // write index into the tin arrays; g counts recorded front lines; s counts triangles
            // for the progress text.
            r = 0;
            j = 0;
            g = 0;
            // The input is read as ktin/4 closed triangles of four entries each, with b stepping
            // 1, 5, 9, ...; any remainder of ktin below a multiple of 4 is ignored.
            e = ktin / 4;
            b = 1 - 4;
            for (c = 1; c <= e; c++)
            {
                // The record is copied into the local ring before anything is written back,
                // because compaction overwrites earlier entries of the same arrays.
                s = s + 1;
                b = b + 4;
                // на треугольник
                nTriang[1] = ntin[b]; xTriang[1] = xtin[b]; yTriang[1] = ytin[b]; zTriang[1] = ztin[b];
                nTriang[2] = ntin[b + 1]; xTriang[2] = xtin[b + 1]; yTriang[2] = ytin[b + 1]; zTriang[2] = ztin[b + 1];
                nTriang[3] = ntin[b + 2]; xTriang[3] = xtin[b + 2]; yTriang[3] = ytin[b + 2]; zTriang[3] = ztin[b + 2];

                nTriang[4] = ntin[b + 3]; xTriang[4] = xtin[b + 3]; yTriang[4] = ytin[b + 3]; zTriang[4] = ztin[b + 3];

                //             1) zipper to line
                //
                i = 4;

                // A triangle whose centroid lies within 0.003 of a kept centroid is treated as a
                // duplicate and skipped entirely, front lines included.
                h = 0;
                if (r > 0)
                {
                    // Входит ли этот треугольник в ранее построенный остров
                    w = (xtin[b] + xtin[b + 1] + xtin[b + 2]) / 3;
                    x = (ytin[b] + ytin[b + 1] + ytin[b + 2]) / 3;
                    for (a = 1; a <= r; a++)
                    {
                        y = tPntxc[a] - w;
                        z = tPntyc[a] - x;
                        al = Math.Sqrt(y * y + z * z);
                        if (!(al < 0.003)) continue;
                        h = h + 1;
                        break;
                    }
                }
                if (h > 0) continue;

                //     новый остров

                for (a = 1; a <= i; a++)
                {
                    // Kept triangles are compacted in place. j never passes the current record, so
                    // the later reads of entries b..b+3 still see this triangle's own nodes.
                    j++;
                    if (j > nLim)
                    {
                        MessageBox.Show("Index array SecondTre");
                        return;
                    }
                    ntin[j] = nTriang[a]; xtin[j] = xTriang[a]; ytin[j] = yTriang[a]; ztin[j] = zTriang[a];
                }

                r++;
                tPntxc[r] = (xtin[b] + xtin[b + 1] + xtin[b + 2]) / 3;
                tPntyc[r] = (ytin[b] + ytin[b + 1] + ytin[b + 2]) / 3;


                // The first side whose two ends both give a positive in_out result becomes a front
                // line: start node in nth..zth, end node in ntk..ztk, opposite vertex in
                // ind/xnd/ynd and side midpoint in xcs/ycs. Only one side per triangle is
                // recorded.
                p = in_out(kg, ref xg, ref yg, xtin[b], ytin[b]);
                q = in_out(kg, ref xg, ref yg, xtin[b + 1], ytin[b + 1]);
                if (p > 0 && q > 0)
                {
                    g = g + 1;
                    nth[g] = ntin[b]; xth[g] = xtin[b]; yth[g] = ytin[b]; zth[g] = ztin[b];
                    ntk[g] = ntin[b + 1]; xtk[g] = xtin[b + 1]; ytk[g] = ytin[b + 1]; ztk[g] = ztin[b + 1];
                    ind[g] = ntin[b + 2]; xnd[g] = xtin[b + 2]; ynd[g] = ytin[b + 2];
                    xcs[g] = 0.5 * (xtin[b] + xtin[b + 1]);
                    ycs[g] = 0.5 * (ytin[b] + ytin[b + 1]);
                    continue;
                }

                // For side 2-3 the opposite vertex is entry b+3, the closing copy of vertex 1.
                p = in_out(kg, ref xg, ref yg, xtin[b + 1], ytin[b + 1]);
                q = in_out(kg, ref xg, ref yg, xtin[b + 2], ytin[b + 2]);
                if (p > 0 && q > 0)
                {
                    g = g + 1;
                    nth[g] = ntin[b + 1]; xth[g] = xtin[b + 1]; yth[g] = ytin[b + 1]; zth[g] = ztin[b + 1];
                    ntk[g] = ntin[b + 2]; xtk[g] = xtin[b + 2]; ytk[g] = ytin[b + 2]; ztk[g] = ztin[b + 2];
                    ind[g] = ntin[b + 3]; xnd[g] = xtin[b + 3]; ynd[g] = ytin[b + 3];
                    xcs[g] = 0.5 * (xtin[b + 1] + xtin[b + 2]);
                    ycs[g] = 0.5 * (ytin[b + 1] + ytin[b + 2]);
                    continue;
                }

                // Side 3-4 is side 3-1, and vertex 2 is the opposite one.
                p = in_out(kg, ref xg, ref yg, xtin[b + 2], ytin[b + 2]);
                q = in_out(kg, ref xg, ref yg, xtin[b + 3], ytin[b + 3]);
                if (p > 0 && q > 0)
                {
                    g = g + 1;
                    nth[g] = ntin[b + 2]; xth[g] = xtin[b + 2]; yth[g] = ytin[b + 2]; zth[g] = ztin[b + 2];
                    ntk[g] = ntin[b + 3]; xtk[g] = xtin[b + 3]; ytk[g] = ytin[b + 3]; ztk[g] = ztin[b + 3];
                    ind[g] = ntin[b + 1]; xnd[g] = xtin[b + 1]; ynd[g] = ytin[b + 1];
                    xcs[g] = 0.5 * (xtin[b + 2] + xtin[b + 3]);
                    ycs[g] = 0.5 * (ytin[b + 2] + ytin[b + 3]);
                }
            }
            // From here on ktin counts only the kept, de-duplicated entries, and new triangles are
            // appended after them.
            ktin = j;   //  число узлов в островах
            kti = ktin;

            //
            //  5) zipper
            //

            l = 0;
            // l indexes the list of segments that new sides must not cross. It starts at 0 once
            // and is not reset between passes, so the list keeps growing. d only caps the number
            // of passes at kt.
            for (d = 1; d <= kt; d++)
            {
                // Each pass first appends the current front lines to the segment list; on the
                // first pass this replaces the opposite-vertex data stored in ind, xnd and ynd.
                for (b = 1; b <= g; b++)
                {
                    l = l + 1;
                    ind[l] = l;
                    xnd[l] = xth[b];
                    ynd[l] = yth[b];
                    xtd[l] = xtk[b];
                    ytd[l] = ytk[b];
                    xcs[l] = 0.5 * (xth[b] + xtk[b]);
                    ycs[l] = 0.5 * (yth[b] + ytk[b]);
                }

                // k counts triangles built in this pass, and m counts new sides that match no
                // front line.
                k = 0;
                m = 0;
                for (b = 1; b <= g; b++)
                {
                    // A line with both node numbers zero has already been used, either as a base
                    // or closed by a new side.
                    if (nth[b] == 0 && ntk[b] == 0) continue;
                    i = 2;
                    nTriang[1] = nth[b];
                    xTriang[1] = xth[b];
                    yTriang[1] = yth[b];
                    zTriang[1] = zth[b];
                    nTriang[2] = ntk[b];
                    xTriang[2] = xtk[b];
                    yTriang[2] = ytk[b];
                    zTriang[2] = ztk[b];
                    // The line is marked used before the search, so it is not tried again whether
                    // or not a triangle is found.
                    nth[b] = 0;
                    ntk[b] = 0;
                    y = xTriang[2] - xTriang[1];
                    z = yTriang[2] - yTriang[1];
                    @as = y * y + z * z;
                    aa = 9.9999999e+006;
                    // Each xt/yt node is tried as the apex. CheckTriang, SelIntersect (against the
                    // l listed segments) and CheckTriangleInTin (against the existing triangles)
                    // each reject it by returning a positive n, and points within 0.003 of a base
                    // end are skipped.
                    for (a = 1; a <= kt; a++)
                    {
                        CheckTriang(xTriang[1], yTriang[1], xTriang[2], yTriang[2], xt[a], yt[a], out n, out bi);
                        if (n > 0) continue;
                        SelIntersect(xTriang[1], yTriang[1], xTriang[2], yTriang[2], xt[a], yt[a], l, xnd, ynd, xtd, ytd, out n, out w, out x);
                        if (n > 0) continue;
                        CheckTriangleInTin(xTriang[1], yTriang[1], xTriang[2], yTriang[2], xt[a], yt[a], ktin, xtin, ytin, out n);
                        if (n > 0) continue;
                        y = xt[a] - xTriang[1];
                        z = yt[a] - yTriang[1];
                        av = y * y + z * z;
                        am = Math.Sqrt(av);
                        if (am < 0.003) continue;
                        y = xt[a] - xTriang[2];
                        z = yt[a] - yTriang[2];
                        az = y * y + z * z;
                        ao = Math.Sqrt(az);
                        if (ao < 0.003) continue;
                        // The same smallest-cosine rule as in BorderY applies. For base
                        // (0,0)-(4,0) and apex (2,2), av = az = 8 and @as = 16, so ar =
                        // (8+8-16)/(2*sqrt8*sqrt8) = 0, a right angle.
                        ar = (av + az - @as) / (2 * am * ao);
                        if (!(ar < aa)) continue;
                        aa = ar;
                        i = 3;
                        xTriang[i] = xt[a];
                        yTriang[i] = yt[a];
                        zTriang[i] = zt[a];
                    }

                    // If no apex was found, the line stays used and produces no triangle.
                    if (i < 3) continue;

                    k = k + 1;
                    i = 4;
                    xTriang[i] = xTriang[1];
                    yTriang[i] = yTriang[1];
                    zTriang[i] = zTriang[1];
                    // Side 1-3 is appended to the segment list with its depths and midpoint.
                    l = l + 1;
                    ind[l] = l;
                    xnd[l] = xTriang[1];
                    ynd[l] = yTriang[1];
                    znd[l] = zTriang[1];
                    xtd[l] = xTriang[3];
                    ytd[l] = yTriang[3];
                    ztd[l] = zTriang[3];
                    xcs[l] = 0.5 * (xTriang[1] + xTriang[3]);
                    ycs[l] = 0.5 * (yTriang[1] + yTriang[3]);
                    // If the new side's midpoint lies within 0.003 of a front line's midpoint, it
                    // closes that line, which is marked used; otherwise it joins the next front in
                    // xn1..yn2.
                    n = 0;
                    for (a = 1; a <= g; a++)
                    {
                        // Проверка,  если эти треугольники уже есть
                        w = 0.5 * (xth[a] + xtk[a]);
                        x = 0.5 * (yth[a] + ytk[a]);
                        y = xcs[l] - w;
                        z = ycs[l] - x;
                        al = Math.Sqrt(y * y + z * z);
                        if (!(al < 0.003)) continue;
                        n = n + 1;
                        nth[a] = 0;
                        ntk[a] = 0;
                        break;
                    }
                    if (n == 0)
                    {
                        m = m + 1;
                        xn1[m] = xnd[l];
                        yn1[m] = ynd[l];
                        xn2[m] = xtd[l];
                        yn2[m] = ytd[l];
                    }
                    // Side 2-3 gets the same treatment.
                    l = l + 1;
                    ind[l] = l;
                    xnd[l] = xTriang[2];
                    ynd[l] = yTriang[2];
                    znd[l] = zTriang[2];
                    xtd[l] = xTriang[3];
                    ytd[l] = yTriang[3];
                    ztd[l] = zTriang[3];
                    xcs[l] = 0.5 * (xTriang[2] + xTriang[3]);
                    ycs[l] = 0.5 * (yTriang[2] + yTriang[3]);
                    n = 0;
                    for (a = 1; a <= g; a++)
                    {
                        w = 0.5 * (xth[a] + xtk[a]);
                        x = 0.5 * (yth[a] + ytk[a]);
                        y = xcs[l] - w;
                        z = ycs[l] - x;
                        al = Math.Sqrt(y * y + z * z);
                        if (!(al < 0.003)) continue;
                        n = n + 1;
                        nth[a] = 0;
                        ntk[a] = 0;
                        break;
                    }
                    if (n == 0)
                    {
                        m = m + 1;
                        xn1[m] = xnd[l];
                        yn1[m] = ynd[l];
                        xn2[m] = xtd[l];
                        yn2[m] = ytd[l];
                    }
                    // The closed triangle is appended as four entries after the existing ones;
                    // only x, y and z are written for these entries.
                    for (a = 1; a <= i; a++)
                    {
                        ktin = ktin + 1;
                        xtin[ktin] = xTriang[a];
                        ytin[ktin] = yTriang[a];
                        ztin[ktin] = zTriang[a];
                    }
                    // s continues from the count of input triangles, so the status panel shows a
                    // running total.
                    s = s + 1;
                    panel.Text = "Wait..Model of Relief " + String.Format("{0}", s);
                }

                // The passes stop once a pass builds nothing or every new side closed an existing
                // line.
                if (k == 0 || m == 0) break;

                // A side made by two new triangles appears twice with the same midpoint, and both
                // copies are dropped. For sides with midpoints (1,1), (3,1) and (1,1), the first
                // and third are removed and only (3,1) remains.
                if (m > 1)
                {
                    for (a = 1; a < m; a++)
                    {
                        ind[a] = a;
                    }

                    for (a = 1; a < m; a++)
                    {
                        if (ind[a] == 0) continue;
                        bb = 0.5 * (xn1[a] + xn2[a]);
                        bf = 0.5 * (yn1[a] + yn2[a]);
                        k = a + 1;
                        n = 0;
                        for (b = k; b <= m; b++)
                        {
                            if (ind[b] == 0) continue;
                            bg = 0.5 * (xn1[b] + xn2[b]);
                            bh = 0.5 * (yn1[b] + yn2[b]);
                            y = bb - bg;
                            z = bf - bh;
                            al = Math.Sqrt(y * y + z * z);
                            if (!(al < 0.003)) continue;
                            n = n + 1;
                            ind[b] = 0;
                        }
                        if (n != 0)
                        {
                            ind[a] = 0;
                        }
                    }
                    // The survivors are packed to the front of xn1..yn2.
                    e = 0;
                    for (a = 1; a <= m; a++)
                    {
                        if (ind[a] == 0) continue;
                        e = e + 1;
                        xn1[e] = xn1[a];
                        yn1[e] = yn1[a];
                        xn2[e] = xn2[a];
                        yn2[e] = yn2[a];
                    }
                    m = e;
                }

                if (m == 0) break;
                // The surviving sides become the front lines for the next pass.
                g = m;
                for (a = 1; a <= m; a++)
                {
                    ind[a] = a;
                    xth[a] = xn1[a];
                    yth[a] = yn1[a];
                    xtk[a] = xn2[a];
                    ytk[a] = yn2[a];
                    xcs[a] = 0.5 * (xth[a] + xtk[a]);
                    ycs[a] = 0.5 * (yth[a] + ytk[a]);
                }
                // Node numbers and depths for the new front ends are looked up in xt/yt within
                // 0.003; an end with no match keeps whatever was held at that index.
                for (b = 1; b <= g; b++)
                {
                    for (a = 1; a <= kt; a++)
                    {
                        y = xth[b] - xt[a];
                        z = yth[b] - yt[a];
                        al = Math.Sqrt(y * y + z * z);
                        if (al < 0.003)
                        {
                            nth[b] = nt[a];
                            zth[b] = zt[a];
                        }
                        y = xtk[b] - xt[a];
                        z = ytk[b] - yt[a];
                        al = Math.Sqrt(y * y + z * z);
                        if (al < 0.003)
                        {
                            ntk[b] = nt[a];
                            ztk[b] = zt[a];
                        }
                    }
                }
            }
            // kti is the total entry count: the kept input triangles plus the appended ones, four
            // entries each.
            kti = ktin;
        }
        #endregion sec trei

        //************************************************************************** 
        //           CHECKING USING NODE COORDINATES FROM THE DIGITIZED LINE BOTTOM
        //**************************************************************************

        public static void NodeFirst(Int32 kPnt, ref double[] xpn, ref double[] ypn, Int32 kLin, ref Int32[] k1, ref Int32[] k2, ref double[] x, ref double[] y, out Int32 kn, ref double[] xn, ref double[] yn, double tol, ref Int32[] nLine)
        {
            int k2temp = 0, k1temp = 0, a, b;
            double xtmp, ytmp, dlt = 0;
            ytmp = xtmp = dlt = 0;
            //
            //     START
            //
            //-----Sizes array

            a = a = 0;
            // kn counts the selected nodes, which are stored 1-based in xn/yn.
            kn = 0;
            // The matching tolerance never drops below 0.003.
            if (tol < 0.003)
                tol = 0.003;
            // nLim is passed by reference to the helpers, and that value less 2 caps kn.
            int nLim = 999999;
            doubleArray(xn, ref nLim);
            doubleArray(yn, ref nLim);

            nLim = nLim - 2;

            // numbers of nodes for each of digitazed pointes

            for (a = 0; a <= kPnt; a++)
            {
                nLine[a] = 0;
                for (b = 1; b <= kLin; b++)
                {
                    k1temp = k1[b];
                    k2temp = k2[b];
                    xtmp = xpn[a] - x[k1temp];
                    ytmp = ypn[a] - y[k1temp];
                    dlt = Math.Sqrt(xtmp * xtmp + ytmp * ytmp);
                    if (dlt < tol)
                        nLine[a] = nLine[a] + 1;
                    xtmp = xpn[a] - x[k2temp];
                    ytmp = ypn[a] - y[k2temp];
                    dlt = Math.Sqrt(xtmp * xtmp + ytmp * ytmp);
                    if (dlt < tol)
                        nLine[a] = nLine[a] + 1;
                }
            }

            // select only nodes of lines
            for (a = 0; a <= kPnt; a++)
            {
                // Only points touched by three or more line ends are kept: three lines meeting at
                // one point give 3 and are kept, while a point where one line ends and another
                // starts gives 2 and is dropped.
                if (nLine[a] > 2)
                {
                    // On overflow the method returns with kn holding the nodes selected so far.
                    if (kn > nLim)
                    {
                        MessageBox.Show("Index array NodeFirst");
                        return;
                    }

                    kn = kn + 1;
                    xn[kn] = xpn[a];
                    yn[kn] = ypn[a];


                }
            }
        }
    }
}
