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
                        if (ktin > nLim)
                        {
                            MessageBox.Show("Index array SecondTre");
                            return;
                        }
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
                    for (a = 1; a <= m; a++)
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

    }
}
