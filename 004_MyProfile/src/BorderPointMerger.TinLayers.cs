/*
 * Builds a triangulated relief model and the side-line geometry around it, working on parallel
 * 1-based arrays. TreArea gathers the triangles that meet each square window, hands each square to
 * SecondTre, and stages the results in a binary file. It then reloads that file into the triangle
 * arrays and drops triangles whose centroids repeat. TriangleForm swaps the shared edge between
 * neighbouring triangles, InsideLayer counts crossings between two value polylines, and
 * CheckLayer, CheckLines and LayerDivide test or extend side lines against a polygon. NodeTopology
 * merges the node lists from NodeFirst and NodeTopo, and throughout a triangle takes four
 * consecutive records, the fourth repeating the first.
 */
using System;
using System.IO;

using System.Windows.Forms;

namespace MyProfile
{
    internal partial class BorderPointMerger
    {
        /// <summary>
        /// Rebuilds the triangle list tPnt* square by square and writes ktin back as the new record
        /// count. tPnt* is read as the input list for every square, then overwritten with the
        /// reloaded and deduplicated output. The many scratch arrays are handed on to SecondTre
        /// unchanged.
        /// </summary>
        public static void TreArea(string fileAdd, 
          int kSqu, 
          double[] sqPntx1, double[] sqPnty1, double[] sqPntx2, double[] sqPnty2, 
          int[] sqPntk1, int[] sqPntk2, 
          int[] sqPntkt, int[] sqPntnt, double[] sqPntx, double[] sqPnty, double[] sqPntz, 
          ref int ktin, 
          ref int[] tPntnt, ref double[] tPntx, ref double[] tPnty, ref double[] tPntz, 
          int[] nt, double[] xt, double[] yt, double[] zt,
          int[] ntr, double[] xtr, double[] ytr, double[] ztr, int[] nth, 
          double[] xth, double[] yth, double[] zth, double[] tPntxc, double[] tPntyc,
          int[] ntk, double[] xtk, double[] ytk, double[] ztk, int[] ind,
          double[] xnd, double[] ynd, double[] znd, double[] xcs, double[] ycs, 
          int[] ntd, double[] xtd, double[] ytd, double[] ztd,
          double[] xp1, double[] yp1, double[] xp2, double[] yp2,  
          int kMaxTre, StatusBarPanel panel1)
        {
            int i, j, k, n, ktk, lTr, l1, kLevel, k1, k2, k3,
              m2, iBegin, kBegin, kBlock, w;
            double xv1, yv1, xv2, yv2, fe1, xp, yp,
               xt1, xt2, yt1, yt2;
            int ntd1, ntw1;
            int[] ntw;
            double[] xw, yw;
            double[] xtw, ytw, ztw;
            // Work buffers for one rectangle (xw/yw, vertices 0..4) and one triangle
            // (ntw/xtw/ytw/ztw, records 1..4).
            ntw = new int[10];
            xw = new double[10];
            yw = new double[10];
            xtw = new double[10];
            ytw = new double[10];
            ztw = new double[10];
            kBegin = 0;
            ntd1 = 0;
            w = 0;
            kLevel = 0;
            // Last point index of the last square, used as the total point count; above 5000 it
            // turns on the status-bar progress messages.
            ktk = sqPntk2[kSqu];
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            // FileMode.CreateNew throws when the file already exists, so an old staging file is
            // removed first.
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            FileStream fs = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter wr = new BinaryWriter(fs);
            wr.Write(kSqu);      //Write Total Count Squares
            for (k = 1; k <= kSqu; k++)
            {
                // Closed rectangle for square k: (x1,y1), (x1,y2), (x2,y2), (x2,y1), then back to
                // the first corner, so n = 4 edges run from vertex 0 to 4.
                xw[0] = sqPntx1[k];
                yw[0] = sqPnty1[k];
                xw[1] = sqPntx1[k];
                yw[1] = sqPnty2[k];
                xw[2] = sqPntx2[k];
                yw[2] = sqPnty2[k];
                xw[3] = sqPntx2[k];
                yw[3] = sqPnty1[k];
                xw[4] = xw[0];
                yw[4] = yw[0];
                n = 4;
                // Points sqPntk1[k]..sqPntk2[k] belong to square k and are copied into nt/xt/yt/zt
                // from index 1; when k1 > k2 the loop is skipped and lTr stays 0.
                k1 = sqPntk1[k];
                k2 = sqPntk2[k];
                lTr = 0;
                for (i = k1; i <= k2; i++)
                {
                    lTr = lTr + 1;
                    nt[lTr] = sqPntnt[i];
                    xt[lTr] = sqPntx[i];
                    yt[lTr] = sqPnty[i];
                    zt[lTr] = sqPntz[i];
                }
                // Triangles sit in blocks of four records, so m2 is the triangle count and iBegin
                // steps 1, 5, 9, and so on.
                m2 = ktin / 4;
                iBegin = -3;
                w = 0;
                for (j = 1; j <= m2; j++)
                {
                    iBegin = iBegin + 4;
                    ntw[1] = tPntnt[iBegin];
                    xtw[1] = tPntx[iBegin];
                    ytw[1] = tPnty[iBegin];
                    ztw[1] = tPntz[iBegin];
                    ntw[2] = tPntnt[iBegin + 1];
                    xtw[2] = tPntx[iBegin + 1];
                    ytw[2] = tPnty[iBegin + 1];
                    ztw[2] = tPntz[iBegin + 1];
                    ntw[3] = tPntnt[iBegin + 2];
                    xtw[3] = tPntx[iBegin + 2];
                    ytw[3] = tPnty[iBegin + 2];
                    ztw[3] = tPntz[iBegin + 2];
                    ntw[4] = tPntnt[iBegin + 3];
                    xtw[4] = tPntx[iBegin + 3];
                    ytw[4] = tPnty[iBegin + 3];
                    ztw[4] = tPntz[iBegin + 3];
                    k3 = 4;
                    // Tests triangle edges 1-2, 2-3 and 3-4 (the fourth record closes the
                    // triangle) against each rectangle edge.
                    for (k1 = 2; k1 <= k3; k1++)
                    {
                        xt1 = xtw[k1 - 1];
                        yt1 = ytw[k1 - 1];
                        xt2 = xtw[k1];
                        yt2 = ytw[k1];
                        l1 = 0;
                        for (k2 = 1; k2 <= n; k2++)
                        {
                            xv1 = xw[k2 - 1];
                            yv1 = yw[k2 - 1];
                            xv2 = xw[k2];
                            yv2 = yw[k2];
                            // i is reused as TwoLine's ref argument, so it is reset to 1 before
                            // every call.
                            i = 1;
                            xp = 0.0;
                            yp = 0.0;
                            TwoLine(xt1, yt1, xv1, yv1,
                              xt2, yt2, xv2, yv2, out xp, out yp,
                              ref i);
                            // A returned point other than (0,0) counts as a crossing. Only one
                            // crossing per triangle edge is needed, so the rectangle-edge loop
                            // stops there.
                            if (xp != 0.0 || yp != 0.0)
                            {
                                l1 = l1 + 1;
                                break;
                            }
                        }
                        // The whole four-record triangle is appended once and the edge loop ends,
                        // so a triangle with several crossing edges is not copied twice. Only
                        // triangles with a TwoLine hit for some edge pair are collected.
                        if (l1 > 0)
                        {
                            for (i = 1; i <= k3; i++)
                            {
                                w = w + 1;
                                ntr[w] = ntw[i];
                                xtr[w] = xtw[i];
                                ytr[w] = ytw[i];
                                ztr[w] = ztw[i];
                            }
                            break;
                        }
                    }
                }

                panel1.Text = "Wait..Model of Relief " + string.Format("{0}", k);
                // SecondTre gets the rectangle, the square's points and the w candidate records,
                // and returns ntw1. The first ntw1 records of ntr/xtr/ytr/ztr are written out
                // below.
                SecondTre(n, xw, yw, lTr, nt, xt, yt, zt,
                  w, ntr, xtr, ytr, ztr, out ntw1, tPntxc, tPntyc,
                  nth, xth, yth, zth, ntk, xtk, ytk, ztk, ind,
                  xnd, ynd, znd, xcs, ycs, ntd, xtd, ytd, ztd,
                  xp1, yp1, xp2, yp2, panel1);

                // Squares with ntw1 < 1 are left out of the file, while the header still holds
                // kSqu.
                if (ntw1 >= 1)
                {
                    // Per square the layout is: int n, then n+1 (x,y) doubles, int lTr, then lTr ×
                    // (int, x, y, z), int ntw1, then ntw1 × (int, x, y, z).
                    wr.Write(n);
                    for (i = 0; i <= n; i++)
                    {
                        wr.Write(xw[i]);
                        wr.Write(yw[i]);
                    }
                    wr.Write(lTr);
                    if (lTr > 0)
                    {
                        for (i = 1; i <= lTr; i++)
                        {
                            wr.Write(nt[i]);
                            wr.Write(xt[i]);
                            wr.Write(yt[i]);
                            wr.Write(zt[i]);
                        }
                    }
                    wr.Write(ntw1);
                    if (ntw1 > 0)
                    {
                        for (i = 1; i <= ntw1; i++)
                        {
                            ntd1++;
                            wr.Write(ntr[i]);
                            wr.Write(xtr[i]);
                            wr.Write(ytr[i]);
                            wr.Write(ztr[i]);
                        }
                    }
                    // ntd1 sums the records written across all squares. Once it passes kMaxTre,
                    // the user is told and no further squares are processed.
                    if (ntd1 > kMaxTre)
                    {
                        MessageBox.Show("Amount of information reached MAXIMUM");
                        break;
                    }
                    if (ktk > 5000)
                    {
                        // Progress is shown as an approximate triangle count, records / 4.
                        kLevel = ntd1 / 4;
                        panel1.Text = "Wait..Begin=" + string.Format("{0}", kLevel);
                    }
                }
            }
            wr.Close();
            fs.Close();
            // ntd1 is reused as the write index into tPnt* while the file is reloaded.
            ntd1 = 0;
            if (File.Exists(fileAdd))
            {
                FileStream fs1 = new FileStream(fileAdd, 
                  FileMode.Open, FileAccess.Read);
                BinaryReader br1 = new BinaryReader(fs1);
                try
                {
                    // The loop expects the kSqu square blocks laid out as written above.
                    kSqu = br1.ReadInt32();
                    for (k = 1; k <= kSqu; k++)
                    {
                        n = br1.ReadInt32();
                        for (i = 0; i <= n; i++)
                        {
                            xw[i] = br1.ReadDouble();
                            yw[i] = br1.ReadDouble();
                        }
                        lTr = br1.ReadInt32();
                        if (lTr > 0)
                        {
                            for (i = 1; i <= lTr; i++)
                            {
                                nt[i] = br1.ReadInt32();
                                xt[i] = br1.ReadDouble();
                                yt[i] = br1.ReadDouble();
                                zt[i] = br1.ReadDouble();
                            }
                        }
                        w = br1.ReadInt32();
                        if (w > 0)
                        {
                            for (i = 1; i <= w; i++)
                            {
                                ntr[i] = br1.ReadInt32();
                                xtr[i] = br1.ReadDouble();
                                ytr[i] = br1.ReadDouble();
                                ztr[i] = br1.ReadDouble();
                            }
                            // Reloaded records are appended to tPnt* from index 1, which replaces
                            // the input triangle list.
                            for (i = 1; i <= w; i++)
                            {
                                ntd1++;
                                tPntnt[ntd1] = ntr[i];
                                tPntx[ntd1] = xtr[i];
                                tPnty[ntd1] = ytr[i];
                                tPntz[ntd1] = ztr[i];
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fs1.Close();
                    br1.Close();
                }
            }
            // Removes repeated triangles. Each triangle's centroid is compared with the centroids
            // kept so far in tPntxc/tPntyc, and a triangle is kept only if no stored centroid lies
            // within 0.003. Kept blocks are moved down to position w.
            k3 = ntd1 / 4;
            iBegin = -3;
            w = 0;
            kLevel = 0;
            for (k = 1; k <= k3; k++)
            {
                iBegin = iBegin + 4;
                // The centroid uses the three distinct vertices, e.g. (0,0), (3,0), (0,3) gives
                // (1,1). The fourth record is only the closing copy.
                xv1 = (tPntx[iBegin] + tPntx[iBegin + 1] + tPntx[iBegin + 2]) / 3.0;
                yv1 = (tPnty[iBegin] + tPnty[iBegin + 1] + tPnty[iBegin + 2]) / 3.0;
                m2 = 0;
                if (kLevel > 0)
                {
                    for (i = 1; i <= kLevel; i++)
                    {
                        xp = tPntxc[i] - xv1;
                        yp = tPntyc[i] - yv1;
                        fe1 = Math.Sqrt(xp * xp + yp * yp);
                        if (fe1 < 0.003)
                        {
                            m2++;
                            break;
                        }
                    }
                }
                // Each kept block is written to 4·(kept−1)+1, which is never past iBegin. The
                // in-place copy therefore never overwrites a record it has not read yet.
                if (m2 <= 0)
                {
                    kLevel++;
                    tPntxc[kLevel] = xv1;
                    tPntyc[kLevel] = yv1;
                    w = w + 1;
                    tPntnt[w] = tPntnt[iBegin];
                    tPntx[w] = tPntx[iBegin];
                    tPnty[w] = tPnty[iBegin];
                    tPntz[w] = tPntz[iBegin];
                    w = w + 1;
                    tPntnt[w] = tPntnt[iBegin + 1];
                    tPntx[w] = tPntx[iBegin + 1];
                    tPnty[w] = tPnty[iBegin + 1];
                    tPntz[w] = tPntz[iBegin + 1];
                    w = w + 1;
                    tPntnt[w] = tPntnt[iBegin + 2];
                    tPntx[w] = tPntx[iBegin + 2];
                    tPnty[w] = tPnty[iBegin + 2];
                    tPntz[w] = tPntz[iBegin + 2];
                    w = w + 1;
                    tPntnt[w] = tPntnt[iBegin + 3];
                    tPntx[w] = tPntx[iBegin + 3];
                    tPnty[w] = tPnty[iBegin + 3];
                    tPntz[w] = tPntz[iBegin + 3];
                    if (ktk > 5000)
                    {
                        // With large inputs the status text is updated only when kLevel is a
                        // multiple of 500.
                        kBlock = kLevel / 500;
                        kBegin = kLevel - kBlock * 500;
                        if (kBegin == 0)
                        {
                            panel1.Text = "Wait..Triangle = " +
                              string.Format("{0}", kLevel);
                        }
                    }
                }
            }
            // The new record count is four times the number of unique triangles.
            ktin = w;
        }

        /// <summary>
        /// Swaps the shared edge of two adjacent triangles, in place in nTin/xTin/yTin/zTin. Two
        /// passes are made, or one when there are more than 20000 records, and work stops early
        /// after a pass with no swap. After the first swap for a triangle, the search moves on to
        /// the next triangle.
        /// </summary>
        public static void TriangleForm(ref int kTin, int[] nTin, 
          double[] xTin, double[] yTin, double[] zTin,  
          StatusBarPanel panel)
        {
            int i, j, k1, k2, k3, k4, k5, n2;
            int n12, j12, k121, k43, kCorrect;
            int[] isw, jsw1;
            double[] xsw, ysw, zsw;
            double[] xsw1, ysw1, zsw1;
            double xm, ym, zm, xm1, ym1, zm1, x121, y121, z121,
              x431, y431, z431, x21, y21;
            double dlen, dLm1, dLen, dLen1, dLen2, dLen3, dLen4,
              dLen5, dLen6, dTol1, dTol2;
            int m, m1;

            // Tol is the smallest relative position allowed for the crossing along one segment;
            // Tol1 is the largest allowed along the other.
            double Tol = 0.3;
            double Tol1 = 0.1;

            k1 = 0;
            k2 = 0;
            k3 = 0;
            k4 = 0;
            k5 = 0;
            n12 = 0;
            j12 = 0;
            k121 = 0;
            k43 = 0;
            kCorrect = 0;
            n2 = 0;
            m = 0;
            i = 0;
            j = 0;
            xm = 0.0;
            ym = 0.0;
            zm = 0.0;
            xm1 = 0.0;
            ym1 = 0.0;
            zm1 = 0.0;
            x121 = 0.0;
            y121 = 0.0;
            z121 = 0.0;
            x431 = 0.0;
            y431 = 0.0;
            z431 = 0.0;
            dlen = 0.0;
            dLen1 = 0.0;
            m1 = 0;
            isw = new int[10];
            xsw = new double[10];
            ysw = new double[10];
            zsw = new double[10];
            jsw1 = new int[10];
            xsw1 = new double[10];
            ysw1 = new double[10];
            zsw1 = new double[10];

            int k12 = 2;
            int m5;
            if (kTin > 20000) k12 = 1;
            for (int n13=1; n13<=k12; n13++)
            {
                // m1 walks the first record of each triangle: 1, 5, 9, and so on.
                m5 = kTin / 4;
                m1 = -3;
                i = 0;
                for (int j5 = 1; j5 <= m5; j5++)
                {
                    panel.Text = "Wait...Triangles correction-" + string.Format("{0}", j5);
                    m1 = m1 + 4;
                    isw[1] = nTin[m1];
                    xsw[1] = xTin[m1];
                    ysw[1] = yTin[m1];
                    zsw[1] = zTin[m1];
                    isw[2] = nTin[m1 + 1];
                    xsw[2] = xTin[m1 + 1];
                    ysw[2] = yTin[m1 + 1];
                    zsw[2] = zTin[m1 + 1];
                    isw[3] = nTin[m1 + 2];
                    xsw[3] = xTin[m1 + 2];
                    ysw[3] = yTin[m1 + 2];
                    zsw[3] = zTin[m1 + 2];
                    // Slot 4 repeats vertex 1, so edges 1-2, 2-3 and 3-1 can be taken as (k15−1,
                    // k15).
                    isw[4] = nTin[m1];
                    xsw[4] = xTin[m1];
                    ysw[4] = yTin[m1];
                    zsw[4] = zTin[m1];
                    // m keeps the start record of the current triangle for the rewrite below.
                    m = m1;
                    for (int k15 = 2; k15 <= 4; k15++)
                    {
                        xm = 0.5 * (xsw[k15 - 1] + xsw[k15]);
                        ym = 0.5 * (ysw[k15 - 1] + ysw[k15]);
                        j = k15;
                        n2 = -3;
                        k2 = 0;
                        // Only triangles after j5 are searched, so each pair is examined from its
                        // earlier member. n2 is advanced before the skip so that it stays the
                        // start record of triangle j15.
                        for (int j15 = 1; j15 <= m5; j15++)
                        {
                            n2 = n2 + 4;
                            if (j15 <= j5) continue;
                            xm = 0.5 * (xsw[k15 - 1] + xsw[k15]);
                            ym = 0.5 * (ysw[k15 - 1] + ysw[k15]);

                            jsw1[1] = nTin[n2];
                            xsw1[1] = xTin[n2];
                            ysw1[1] = yTin[n2];
                            zsw1[1] = zTin[n2];
                            jsw1[2] = nTin[n2 + 1];
                            xsw1[2] = xTin[n2 + 1];
                            ysw1[2] = yTin[n2 + 1];
                            zsw1[2] = zTin[n2 + 1];
                            jsw1[3] = nTin[n2 + 2];
                            xsw1[3] = xTin[n2 + 2];
                            ysw1[3] = yTin[n2 + 2];
                            zsw1[3] = zTin[n2 + 2];
                            jsw1[4] = nTin[n2];
                            xsw1[4] = xTin[n2];
                            ysw1[4] = yTin[n2];
                            zsw1[4] = zTin[n2];

                            // Two edges are taken as the same edge when their midpoints lie within
                            // 0.003. k3 becomes the neighbour's edge index, 2 to 4, and dLen1 is
                            // left holding that edge's length.
                            k3 = 0;
                            for (k4 = 2; k4 <= 4; k4++)
                            {
                                dlen = xsw1[k4] - xsw1[k4 - 1];
                                dLm1 = ysw1[k4] - ysw1[k4 - 1];
                                dLen1 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                                dLen = 0.5 * (xsw1[k4 - 1] + xsw1[k4]);
                                dLm1 = 0.5 * (ysw1[k4 - 1] + ysw1[k4]);
                                dlen = dLen - xm;
                                dLm1 = dLm1 - ym;
                                dTol2 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                                if (dTol2 < 0.003)
                                {
                                    k3 = k4;
                                    break;
                                }
                            }
                            if (k3 == 0) continue;

                            // k1 and k5 are the vertices opposite the shared edge: edge 1-2 faces
                            // 3, edge 2-3 faces 1, edge 3-1 faces 2.
                            if (j == 2) k1 = 3;
                            if (j == 3) k1 = 1;
                            if (j == 4) k1 = 2;
                            if (k3 == 2) k5 = 3;
                            if (k3 == 3) k5 = 1;
                            if (k3 == 4) k5 = 2;
                            dlen = xsw[k1] - xsw1[k5];
                            dLm1 = ysw[k1] - ysw1[k5];
                            dTol2 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                            // Work continues only when the shared edge is shorter than the
                            // distance between the two opposite vertices.
                            if (dLen1 >= dTol2) continue;

                            // Collects the shared edge's endpoints (n12 at slot j−1, j12 at slot
                            // j) and the two opposite vertices (k121 and k43).
                            n12 = isw[j - 1];
                            xm = xsw[j - 1];
                            ym = ysw[j - 1];
                            zm = zsw[j - 1];

                            j12 = isw[j];
                            xm1 = xsw[j];
                            ym1 = ysw[j];
                            zm1 = zsw[j];

                            k121 = isw[k1];
                            x121 = xsw[k1];
                            y121 = ysw[k1];
                            z121 = zsw[k1];

                            k43 = jsw1[k5];
                            x431 = xsw1[k5];
                            y431 = ysw1[k5];
                            z431 = zsw1[k5];

                            // TwoLine is given the shared edge and the opposite-vertex diagonal. A
                            // result of (0,0) is taken as no crossing.
                            k3 = 1;
                            TwoLine(xm, ym, x121, y121, xm1, ym1, x431, y431,
                              out x21, out y21, ref k3);
                            if (x21 == 0.0 && y21 == 0.0) continue;

                            // dLen is the shorter of the two parts the crossing cuts from the
                            // shared edge.
                            dlen = xm1 - xm;
                            dLm1 = ym1 - ym;
                            dLen1 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                            dlen = xm - x21;
                            dLm1 = ym - y21;
                            dLen2 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                            dLen3 = dLen1 - dLen2;
                            dLen = dLen2;
                            if (dLen3 < dLen2) dLen = dLen3;

                            // dLen2 is now the shorter part of the diagonal, and dLen6 is the
                            // diagonal's length.
                            dlen = x431 - x121;
                            dLm1 = y431 - y121;
                            dLen6 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                            dlen = x121 - x21;
                            dLm1 = y121 - y21;
                            dLen4 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                            dLen5 = dLen6 - dLen4;
                            dLen2 = dLen4;
                            if (dLen5 < dLen4) dLen2 = dLen5;

                            if (dLen6 == dLen1) continue;

                            // Both ratios lie in 0..0.5. Example: edge (0,0)-(10,0) crossed at
                            // (4,0) gives dTol2 = 4/10 = 0.4 > Tol. Diagonal (4,−0.5)-(4,20) gives
                            // dTol1 = 0.5/20.5 ≈ 0.024 < Tol1, and because the diagonal is longer
                            // the pair is selected.
                            dTol1 = dLen2 / dLen6;
                            dTol2 = dLen / dLen1;

                            if (dLen6 > dLen1)
                            {
                                if (dTol2 > Tol && dTol1 < Tol1)
                                {
                                    k2 = n2;
                                    break;
                                }
                            }
                            if (dLen1 > dLen6)
                            {
                                if (dTol1 > Tol && dTol2 < Tol1)
                                {
                                    k2 = n2;
                                    break;
                                }
                            }
                        }
                        // No qualifying neighbour across this edge; the next edge is tried.
                        if (k2 == 0) continue;

                        kCorrect++;
                        panel.Text = "Wait...Triangles correction-" + string.Format("{0}", kCorrect);
                        i++;
                        // The current triangle becomes (edge start, opposite, neighbour opposite)
                        // and the neighbour becomes (edge end, opposite, neighbour opposite). Each
                        // keeps its closing fourth record.
                        nTin[m] = n12;
                        xTin[m] = xm;
                        yTin[m] = ym;
                        zTin[m] = zm;

                        nTin[m + 1] = k121;
                        xTin[m + 1] = x121;
                        yTin[m + 1] = y121;
                        zTin[m + 1] = z121;

                        nTin[m + 2] = k43;
                        xTin[m + 2] = x431;
                        yTin[m + 2] = y431;
                        zTin[m + 2] = z431;

                        nTin[m + 3] = n12;
                        xTin[m + 3] = xm;
                        yTin[m + 3] = ym;
                        zTin[m + 3] = zm;


                        nTin[k2] = j12;
                        xTin[k2] = xm1;
                        yTin[k2] = ym1;
                        zTin[k2] = zm1;

                        nTin[k2 + 1] = k121;
                        xTin[k2 + 1] = x121;
                        yTin[k2 + 1] = y121;
                        zTin[k2 + 1] = z121;

                        nTin[k2 + 2] = k43;
                        xTin[k2 + 2] = x431;
                        yTin[k2 + 2] = y431;
                        zTin[k2 + 2] = z431;

                        nTin[k2 + 3] = j12;
                        xTin[k2 + 3] = xm1;
                        yTin[k2 + 3] = ym1;
                        zTin[k2 + 3] = zm1;
                        // isw/xsw still hold the old corners, so the edge loop ends here instead
                        // of testing stale edges.
                        break;
                    }
                }
                // A pass with no swaps ends the passes.
                if (i == 0) break;
            }
        }

        /// <summary>
        /// Counts crossings between polylines of values h1 and h2. kr counts the h2 segments that
        /// h1 segment i runs across from below to above; km counts the h1 segments that run across
        /// h2 segment j from above to below. Points within dTol count as touching. Example: h1
        /// segment 10→20 against h2 segment 12→18 gives 10 &lt; 12 and 20 &gt; 18, so kr is
        /// incremented.
        /// </summary>
        public static void InsideLayer(int i, int kh1, double[] h1,
          int j, int kh2, double[] h2, double dTol, 
          out int kr, out int km)
        {
          double dTol1;
          kr = 0;
          for (int k = 2; k <= kh2; k++)
          {
            // When the start values differ by more than dTol, the segments must cross strictly.
            // When they are within dTol, a higher end value is enough.
            dTol1 = Math.Abs(h1[i - 1] - h2[k - 1]);
            if (dTol1 > dTol)
            {
              if (h1[i - 1] < h2[k - 1])
              {
                if (h1[i] > h2[k])
                {
                  kr = kr + 1;
                  continue;
                }
              }
            }
            else
            {
              if (dTol1 <= dTol)
              {
                if (h1[i] > h2[k])
                {
                  kr = kr + 1;
                  continue;
                }
              }
            }
            // Reached when the start test did not count. Ends within dTol count if h1 starts
            // lower; otherwise the strict crossing is tested again.
            dTol1 = Math.Abs(h1[i] - h2[k]);
            if (dTol1 <= dTol)
            {
              if (h1[i - 1] < h2[k - 1])
              {
                if (dTol1 <= dTol)
                {
                  kr = kr + 1;
                }
              }
            }
            else
            {
              if (h1[i - 1] < h2[k - 1])
              {
                if (h1[i] > h2[k])
                {
                  kr = kr + 1;
                }
              }
            }
          }

          // Same tests as above with the roles reversed: every h1 segment is compared with h2
          // segment j, and the inequalities are flipped.
          km = 0;
          for (int k = 2; k <= kh1; k++)
          {
            dTol1 = Math.Abs(h1[k - 1] - h2[j - 1]);
            if (dTol1 > dTol)
            {
              if (h1[k - 1] > h2[j - 1])
              {
                if (h1[k] < h2[j])
                {
                  km = km + 1;
                  continue;
                }
              }
            }
            else
            {
              if (dTol1 <= dTol)
              {
                if (h1[k] < h2[j])
                {
                  km = km + 1;
                  continue;
                }
              }
            }
            dTol1 = Math.Abs(h1[k] - h2[j]);
            if (dTol1 <= dTol)
            {
              if (h1[k - 1] > h2[j - 1])
              {
                if (dTol1 <= dTol)
                {
                  km = km + 1;
                }
              }
            }
            else
            {
              if (h1[k - 1] > h2[j - 1])
              {
                if (h1[k] < h2[j])
                {
                  km = km + 1;
                }
              }
            }
          }

        }

        /// <summary>
        /// Sets iCheck to 1 if some side-line segment that is not also an edge of polygon xw/yw (kw
        /// edges, vertices 0..kw) gets a positive in_out result at its midpoint. The search stops
        /// at the first such segment.
        /// </summary>
        public static void CheckLayer( int kw,
          double[] xw, double[] yw, int kLineSide,
          int[] kSide, int[] kSide1, int[] kSide2,
          double[] xSideLine, double[] ySideLine,
          out int iCheck)
        {
          iCheck = 0;
          // kSide holds point counts per line, and the lines are stored one after another in
          // xSideLine. For example, counts 3 and 4 give ranges 1..3 and 4..7. kSide1/kSide2 are
          // filled here for later use.
          kSide1[1] = 1;
          kSide2[1] = kSide[1];
          if (kLineSide > 1)
          {
            for (int k = 2; k <= kLineSide; k++)
            {
              kSide1[k] = kSide2[k - 1] + 1;
              kSide2[k] = kSide2[k - 1] + kSide[k];
            }
          }

          for (int k = 1; k <= kLineSide; k++)
          {
            int i = kSide1[k];
            int j = kSide2[k];
            for (int k1 = i + 1; k1 <= j; k1++)
            {
              double xm = 0.5 * (xSideLine[k1 - 1] + xSideLine[k1]);
              double ym = 0.5 * (ySideLine[k1 - 1] + ySideLine[k1]);
              int k2 = 0;
              // A segment whose midpoint lies within 0.005 of a polygon edge midpoint is taken as
              // shared with the polygon and is skipped.
              for (int k3 = 1; k3 <= kw; k3++)
              {
                double xm1 = 0.5 * (xw[k3 - 1] + xw[k3]);
                double ym1 = 0.5 * (yw[k3 - 1] + yw[k3]);
                double dlen = xm1 - xm;
                double dLm1 = ym1 - ym;
                double dLen = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                if (dLen < 0.005)
                {
                  k2++;
                  break;
                }
              }
              if (k2 <= 0)
              {
                int ik = in_out(kw, ref xw, ref yw, xm, ym);
                if (ik > 0)
                {
                  iCheck = 1;
                  break;
                }
              }
            }
            if (iCheck > 0) break;
          }

        }

        /// <summary>
        /// Appends one five-point side line to xSideLine/ySideLine after index k and increments
        /// kLineSide. The line runs from where one layer line meets x = rr to where the next one
        /// does.
        /// </summary>
        public static void LayerDivide(
           double z1Well, int i, double[]h1,
           double z2Well, int j, double[]h2,
           double ss, double rr, ref int k, ref int kLineSide,
           int[] kSide1, int[] kSide2, int[] nd,
           double[] xSideLine, double[] ySideLine)
        {
          var xp1 = 0.0;
          // Levels are well elevation minus value. Each line runs from (0, z1Well − h1) to (ss,
          // z2Well − h2).
          var yp1 = z1Well - h1[i - 1];
          var xp2 = ss;
          var yp2 = z2Well - h2[j - 1];
          // The vertical segment at x = rr is made to reach 0.2 past the higher and the lower of
          // the two ends, so that it spans the layer line.
          var yp3 = yp1 + 0.2;
          if (yp2 > yp1) yp3 = yp2 + 0.2;
          var xp3 = rr;
          var yp4 = yp1 - 0.2;
          if (yp2 < yp1) yp4 = yp2 - 0.2;

          int j1 = 1;
          double xp, yp;
          TwoLine(xp1, yp1, xp3, yp3,
            xp2, yp2, xp3, yp4, out xp, out yp, ref j1);

          yp1 = z1Well - h1[i];
          yp2 = z2Well - h2[j];
          yp3 = yp1 + 0.2;
          if (yp2 > yp1) yp3 = yp2 + 0.2;
          yp4 = yp1 - 0.2;
          if (yp2 < yp1) yp4 = yp2 - 0.2;
          j1 = 1;
          double xp5, yp5;
          TwoLine(xp1, yp1, xp3, yp3,
            xp2, yp2, xp3, yp4, out xp5, out yp5, ref j1);

          // H2 is a quarter of the vertical gap between the two crossings. For example, yp = 10
          // and yp5 = 6 give H2 = 1.
          double H2 = (yp - yp5) / 4.0;

          // kSide1/kSide2 must already describe kLineSide lines, as CheckLayer or CheckLines set
          // them.
          int k1 = kSide1[kLineSide];
          int k2 = kSide2[kLineSide];
          xp1 = xSideLine[k1];
          yp1 = ySideLine[k1];
          xp2 = xSideLine[k2];
          yp2 = ySideLine[k2];
          int k3 = 1;
          double xp6, yp6;
          TwoLine(xp, yp, xp1, yp1, xp5, yp5,
            xp2, yp2, out xp6, out yp6, ref k3);

          // nd holds the point count of the new line; k is the last used slot in
          // xSideLine/ySideLine and is advanced for each point.
          kLineSide = kLineSide + 1;
          nd[kLineSide] = 5;

          k = k + 1;
          xSideLine[k] = xp;
          ySideLine[k] = yp;

          // The inner points zigzag ±2·H2 in x while stepping down H2 each time. With H2 = 1 the y
          // values run 10, 9, 8, 7, 6.
          k = k + 1;
          xSideLine[k] = xp - 2 * H2;
          ySideLine[k] = yp - H2;
          k = k + 1;
          xSideLine[k] = xp + 2 * H2;
          ySideLine[k] = yp - 2 * H2;
          k = k + 1;
          xSideLine[k] = xp - 2 * H2;
          ySideLine[k] = yp - 3 * H2;
          k = k + 1;
          xSideLine[k] = xp5;
          ySideLine[k] = yp5;
        }

        /// <summary>
        /// Same test as CheckLayer, except that segments touching polygon vertex 0 or 1 are excused
        /// when that vertex's code in nw is 95 to 99.
        /// </summary>
        public static void CheckLines(int kw, int[] nw,
          double[] xw, double[] yw, double z1Well, 
          double z2Well, int kLineSide, int[] kSide, 
          int[] kSide1, int[] kSide2,
          double[] xSideLine, double[] ySideLine,
          out int iCheck)
        {
          double dlen, dLm1;
          double xmin, xmax;
          double Tolerance = 0.003;

          iCheck = 0;
          // Takes the polygon's x range over vertices 0..kw, then narrows it by the tolerance at
          // each end.
          xmin = 9.9999999e6;
          xmax = -9.9999999e6;
          for (int i1 = 0; i1 <= kw; i1++)
          {
            if (xw[i1] < xmin) xmin = xw[i1];
            if (xw[i1] > xmax) xmax = xw[i1];
          }
          xmin = xmin + Tolerance;
          xmax = xmax - Tolerance;

          // Converts per-line counts into start and end indices, as in CheckLayer.
          kSide1[1] = 1;
          kSide2[1] = kSide[1];
          if (kLineSide > 1)
          {
            for (int k = 2; k <= kLineSide; k++)
            {
              kSide1[k] = kSide2[k - 1] + 1;
              kSide2[k] = kSide2[k - 1] + kSide[k];
            }
          }

          for (int k = 1; k <= kLineSide; k++)
          {
            int i = kSide1[k];
            int j = kSide2[k];
            for (int k1 = i + 1; k1 <= j; k1++)
            {
              // When vertex 0 coincides within 0.003 with one end of the segment, the segment is
              // skipped if the other end lies within 0.009 of z1Well in y or strictly inside the
              // narrowed x range.
              if (nw[0] > 94 && nw[0] < 100)
              {
                dlen = xw[0] - xSideLine[k1 - 1];
                dLm1 = yw[0] - ySideLine[k1 - 1];
                double dLen = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                if (dLen < Tolerance)
                {
                  dLm1 = Math.Abs(z1Well - ySideLine[k1]);
                  if (dLm1 < 9.0e-3 ||
                    (xSideLine[k1] > xmin && xSideLine[k1] < xmax))
                    continue;
                }
                dlen = xw[0] - xSideLine[k1];
                dLm1 = yw[0] - ySideLine[k1];
                dLen = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                if (dLen < Tolerance)
                {
                  dLm1 = Math.Abs(z1Well - ySideLine[k1 - 1]);
                  if (dLm1 < 9.0e-3 ||
                    (xSideLine[k1 - 1] > xmin && xSideLine[k1 - 1] < xmax))
                    continue;
                }
              }
              // Same rule for vertex 1.
              if (nw[1] > 94 && nw[1] < 100)
              {
                dlen = xw[1] - xSideLine[k1 - 1];
                dLm1 = yw[1] - ySideLine[k1 - 1];
                double dLen = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                if (dLen < Tolerance)
                {
                  dLm1 = Math.Abs(z1Well - ySideLine[k1]);
                  if (dLm1 < 9.0e-3 ||
                    (xSideLine[k1] > xmin && xSideLine[k1] < xmax))
                    continue;
                }
                dlen = xw[1] - xSideLine[k1];
                dLm1 = yw[1] - ySideLine[k1];
                dLen = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                if (dLen < Tolerance)
                {
                  dLm1 = Math.Abs(z1Well - ySideLine[k1 - 1]);
                  if (dLm1 < 9.0e-3 ||
                    (xSideLine[k1 - 1] > xmin && xSideLine[k1 - 1] < xmax))
                    continue;
                }
              }
              // Remaining segments get the shared-edge and in_out midpoint test from CheckLayer.
              double xm = 0.5 * (xSideLine[k1 - 1] + xSideLine[k1]);
              double ym = 0.5 * (ySideLine[k1 - 1] + ySideLine[k1]);
              int k2 = 0;
              for (int k3 = 1; k3 <= kw; k3++)
              {
                double xm1 = 0.5 * (xw[k3 - 1] + xw[k3]);
                double ym1 = 0.5 * (yw[k3 - 1] + yw[k3]);
                dlen = xm1 - xm;
                dLm1 = ym1 - ym;
                double dLen = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                if (dLen < 0.005)
                {
                  k2++;
                  break;
                }
              }
              if (k2 <= 0)
              {
                int ik = in_out(kw, ref xw, ref yw, xm, ym);
                if (ik > 0)
                {
                  iCheck = 1;
                  break;
                }
              }
            }
            if (iCheck > 0) break;
          }
        }

        /// <summary>
        /// Builds the node list xNode/yNode and returns its count in kNode, or 0 with knd 0 when a
        /// size check fails first. NodeFirst supplies the first nodes and NodeTopo supplies the
        /// points xPik/yPik; these are added when no node lies within tolerance.
        /// </summary>
        public static void NodeTopology(double tolerance, int kPnt,
          ref double[] xPnt, ref double[] yPnt, int kNew,
          ref int[] kt1, ref int[] kt2, ref double[] xWork1, ref double[] yWork1, 
          out int kNode, ref double[] xNode, ref double[] yNode, ref int[] nWork, 
          ref double[] xDop, ref double[] yDop, out int knd, ref double[] xPik,
          ref double[] yPik)
        {
          double dlen1 = 0.0;
          knd = 0;
          kNode = 0;
          // ndm starts at 999999 and is passed through doubleArray/intArray for each group of
          // arrays. It is reduced by 2 before being used as the index limit for that group.
          int ndm = 999999;
          doubleArray(xPnt, ref ndm);
          doubleArray(yPnt, ref ndm);
          ndm -= 2;
          if (kPnt > ndm)
          {
            MessageBox.Show("Index array NodeTopology");
            return;
          }
          ndm = 999999;
          intArray(kt1, ref ndm);
          intArray(kt2, ref ndm);
          ndm -= 2;
          if (kNew > ndm)
          {
            MessageBox.Show("Index array NodeTopology");
            return;
          }
          ndm = 999999;
          // iPnt, the last index in kt2 for kNew, is checked against the limit of the work arrays.
          int iPnt = kt2[kNew];
          doubleArray(xWork1, ref ndm);
          doubleArray(yWork1, ref ndm);
          doubleArray(xDop, ref ndm);
          doubleArray(yDop, ref ndm);
          doubleArray(xPik, ref ndm);
          doubleArray(yPik, ref ndm);
          intArray(nWork, ref ndm);
          ndm -= 2;
          if (iPnt > ndm)
          {
            MessageBox.Show("Index array NodeTopology");
            return;
          }
          ndm = 999999;
          doubleArray(xNode, ref ndm);
          doubleArray(yNode, ref ndm);
          ndm -= 2;
          // NodeFirst fills xNode/yNode from index 1 and returns the count nPk.
          NodeFirst(kPnt, ref xPnt, ref yPnt,
            kNew, ref kt1, ref kt2, ref xWork1, ref yWork1,
            out int nPk, ref xNode, ref yNode, tolerance,
            ref nWork);

          kNode = nPk;
          NodeTopo(kNew, ref kt1, ref kt2, ref xWork1, ref yWork1,
            out knd, ref xPik, ref yPik, tolerance);
          // Each NodeTopo point is appended unless a node within tolerance already exists. The
          // inner loop runs to the current nPk, so points appended earlier in this loop are
          // checked too.
          if (knd > 0 && nPk > 0)
          {
            for (int k = 1; k <= knd; k++)
            {
              int k21 = 0;
              for (int j = 1; j <= nPk; j++)
              {
                double dlen = xNode[j] - xPik[k];
                double dLm1 = yNode[j] - yPik[k];
                dlen1 = Math.Sqrt(dlen * dlen + dLm1 * dLm1);
                if (dlen1 <= tolerance)
                {
                  k21++;
                  break;
                }
              }
              if (k21 <= 0)
              {
                nPk++;
                if (nPk > ndm)
                {
                  MessageBox.Show("Index array NodeTopology");
                  return;
                }
                xNode[nPk] = xPik[k];
                yNode[nPk] = yPik[k];
              }
            }
            kNode = nPk;
          }

          // When NodeFirst found no nodes, all NodeTopo points are copied without the distance
          // check, still bounded by ndm.
          if (knd <= 0 || nPk != 0) return;

          for (int k = 1; k <= knd; k++)
          {
            kNode++;
            if (kNode > ndm)
            {
              MessageBox.Show("Index array NodeTopology");
              kNode = 0;
              return;
            }
            xNode[kNode] = xPik[k];
            yNode[kNode] = yPik[k];
          }
        }

    }

}
