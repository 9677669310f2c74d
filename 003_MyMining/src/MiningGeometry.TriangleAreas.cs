/*
 * Builds a triangulated relief model for a set of rectangles, tidies its triangles, and provides
 * planar helpers for area, containment, projection and height lookup. Triangles are stored from
 * index 1 as four consecutive records: three vertices, then a copy of the first, so a record count
 * divided by 4 gives the triangle count. TreArea takes the triangles that cross each rectangle and
 * passes them to SecondTre. It writes each rectangle's result to a binary file, reads the file
 * back into the tPnt arrays, and drops repeated triangles by centroid. TriangleForm then flips
 * shared edges between pairs of triangles in the same arrays. Several methods use TwoLine and
 * treat a returned point of (0,0) as "no crossing"; progress is shown on the status panel.
 */
using System;
using System.IO;

namespace MyMining
{
    partial class MiningGeometry
    {
        /// <summary>
        /// Rebuilds tPnt/ktin from the rectangles 1..kSqu, where rectangle k spans sqPntx1..sqPntx2
        /// by sqPnty1..sqPnty2 and owns the points sqPntk1[k]..sqPntk2[k]. The many array
        /// parameters are scratch buffers that SecondTre fills or reads; they must be large enough
        /// for one rectangle's points and triangles.
        /// </summary>
        public static void TreArea(string fileAdd, int kSqu, double[] sqPntx1,
            double[] sqPnty1, double[] sqPntx2, double[] sqPnty2,
            int[] sqPntk1, int[] sqPntk2, int[] sqPntkt, int[] sqPntnt,
            double[] sqPntx, double[] sqPnty, double[] sqPntz,
            ref int ktin, ref int[] tPntnt, ref double[] tPntx, ref double[] tPnty, ref double[] tPntz,
            int[] nt, double[] xt, double[] yt, double[] zt,
            int[] ntr, double[] xtr, double[] ytr, double[] ztr,
            int[] nth, double[] xth, double[] yth, double[] zth,
            double[] tPntxc, double[] tPntyc,
            int[] ntk, double[] xtk, double[] ytk, double[] ztk,
            int[] ind, double[] xnd, double[] ynd, double[] znd,
            double[] xcs, double[] ycs,
            int[] ntd, double[] xtd, double[] ytd, double[] ztd,
            double[] xp1, double[] yp1, double[] xp2, double[] yp2,
			int kMaxTre, System.Windows.Forms.StatusBarPanel panel1)
        {
            int i, j, k, m, ma, mb, mc, jj, jk, iy, ix, iz, jz, jd, ja;
            double xx, yy, x1, y1, x2, y2, x3, y3, x4, y4, re;
            //vars
            int[] n1 = new int[10];
            double[] x01 = new double[10];
            double[] y01 = new double[10];
            double[] z01 = new double[10];

            // xk/yk hold the rectangle as a closed ring in slots 0..4, so slot 4 repeats slot 0
            // and side j runs from slot j-1 to slot j.
            double[] xk = new double[10];
            double[] yk = new double[10];
            int ii, l3, l4, pr1, pr2;
            jj = jk = iy = 0;

            //trianlges of area
            ix = 0;
            ma = 0;
            ix = 0;
            iz = 0;
            // ii is the last point index of the final rectangle; it is used only as a size
            // threshold for showing progress.
            ii = sqPntk2[kSqu];
            System.Windows.Forms.Cursor.Current =
                System.Windows.Forms.Cursors.WaitCursor;
            // FileMode.CreateNew throws if the file already exists, so any old file is deleted
            // first.
            if (System.IO.File.Exists(fileAdd))
            {
                System.IO.File.Delete(fileAdd);
            }
            System.IO.FileStream relFile =
               new System.IO.FileStream(fileAdd, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter binWrite =
                new System.IO.BinaryWriter(relFile);
            // The header is kSqu, but a block is written only for rectangles whose SecondTre
            // result count iz is at least 1.
            binWrite.Write(kSqu);
            for (k = 1; k <= kSqu; k++)
            {
                // Corners go (x1,y1), (x1,y2), (x2,y2), (x2,y1) and back to (x1,y1).
                xk[0] = sqPntx1[k]; yk[0] = sqPnty1[k];
                xk[1] = sqPntx1[k]; yk[1] = sqPnty2[k];
                xk[2] = sqPntx2[k]; yk[2] = sqPnty2[k];
                xk[3] = sqPntx2[k]; yk[3] = sqPnty1[k];
                xk[4] = xk[0]; yk[4] = yk[0];
                l4 = 4;
                l3 = sqPntk1[k];
                j = sqPntk2[k];
                jj = 0;
                // Copies this rectangle's points into nt/xt/yt/zt at 1..jj; jj stays 0 when
                // sqPntk1[k] exceeds sqPntk2[k].
                for (i = l3; i <= j; i++)
                {
                    jj = jj + 1;
                    nt[jj] = sqPntnt[i];
                    xt[jj] = sqPntx[i];
                    yt[jj] = sqPnty[i];
                    zt[jj] = sqPntz[i];
                }
                // Walks the current model one triangle at a time: ma takes the values 1, 5, 9, …,
                // the first of each group of four records, and ix counts the records collected in
                // ntr.
                mc = ktin / 4; ma = -3; ix = 0;
                for (mb = 1; mb <= mc; mb++)
                {
                    ma = ma + 4;
                    n1[1] = tPntnt[ma]; x01[1] = tPntx[ma];
                    y01[1] = tPnty[ma]; z01[1] = tPntz[ma];
                    n1[2] = tPntnt[ma + 1]; x01[2] = tPntx[ma + 1];
                    y01[2] = tPnty[ma + 1]; z01[2] = tPntz[ma + 1];
                    n1[3] = tPntnt[ma + 2]; x01[3] = tPntx[ma + 2];
                    y01[3] = tPnty[ma + 2]; z01[3] = tPntz[ma + 2];
                    n1[4] = tPntnt[ma + 3]; x01[4] = tPntx[ma + 3];
                    y01[4] = tPnty[ma + 3]; z01[4] = tPntz[ma + 3];
                    re = 4; l3 = 2;
                    // Checks triangle sides 1–2, 2–3 and 3–4, where record 4 repeats record 1.
                    // This test only picks triangles whose sides cross the rectangle outline.
                    for (i = l3; i <= re; i++)
                    {
                        xx = x01[i - 1]; yy = y01[i - 1];
                        x1 = x01[i]; y1 = y01[i];
                        jk = 0; l4 = 1;
                        for (j = l4; j <= 4; j++)
                        {
                            x2 = xk[j - 1]; y2 = yk[j - 1];
                            x3 = xk[j]; y3 = yk[j];
                            jd = 1;
                            x4 = 0; y4 = 0;
                            // TwoLine gets a triangle side (first and third point pairs) and a
                            // rectangle side (second and fourth). A non-zero result point counts
                            // as a crossing, and one crossing is enough to stop testing the other
                            // rectangle sides.
                            TwoLine(xx, yy, x2, y2, x1, y1, x3, y3,
                                out x4, out y4, ref jd);
                            if (x4 != 0 || y4 != 0)
                            {
                                jk = jk + 1;
                                break;
                            }
                        }
                        // All four records of a crossing triangle are copied, and the side loop
                        // ends so the triangle is not added twice.
                        if (jk > 0)
                        {
                            for (jz = 1; jz <= re; jz++)
                            {
                                ix = ix + 1;
                                ntr[ix] = n1[jz];
                                xtr[ix] = x01[jz];
                                ytr[ix] = y01[jz];
                                ztr[ix] = z01[jz];
                            }
                            break;
                        }
                    }
                }

                panel1.Text = "Wait..Model of Relief " + String.Format("{0}", k);
                // SecondTre works on this rectangle, its jj points and the ix collected records.
                // It returns a record count in iz, and the records written below are read from
                // ntr/xtr/ytr/ztr after this call.
                SecondTre(4, xk, yk, jj, nt, xt, yt, zt,
                    ix, ntr, xtr, ytr, ztr,
                    out iz, tPntxc, tPntyc,
                    nth, xth, yth, zth,
                    ntk, xtk, ytk, ztk,
                    ind, xnd, ynd, znd,
                    xcs, ycs,
                    ntd, xtd, ytd, ztd,
                    xp1, yp1, xp2, yp2, panel1);

                // Block layout: the int 4, five (x,y) corner pairs, jj, jj point records (int, x,
                // y, z), iz, then iz triangle records. The reader below must follow this order
                // exactly.
                if (iz >= 1)
                {
                    binWrite.Write(4);
                    for (m = 0; m <= 4; m++)
                    {
                        binWrite.Write(xk[m]);
                        binWrite.Write(yk[m]);
                    }
                    binWrite.Write(jj);
                    if (jj > 0)
                    {
                        for (m = 1; m <= jj; m++)
                        {
                            binWrite.Write(nt[m]);
                            binWrite.Write(xt[m]);
                            binWrite.Write(yt[m]);
                            binWrite.Write(zt[m]);
                        }
                    }
                    binWrite.Write(iz);
                    if (iz > 0)
                    {
                        for (m = 1; m <= iz; m++)
                        {
                            iy = iy + 1;
                            binWrite.Write(ntr[m]);
                            binWrite.Write(xtr[m]);
                            binWrite.Write(ytr[m]);
                            binWrite.Write(ztr[m]);
                        }
                    }
                    // iy counts all triangle records written so far. Once it passes kMaxTre, the
                    // message is shown and no further rectangles are processed.
                    if (iy > kMaxTre)
                    {
                        System.Windows.Forms.MessageBox.Show("Amount of information reached MAXIMUM");
                        break;
                    }
                    if (ii > 5000)
                    {
                        pr1 = iy / 4;
                        panel1.Text = "Wait..Begin=" + String.Format("{0}", pr1);
                    }
                }
            }
            binWrite.Close();
            relFile.Close();

            iy = 0;
            // Reads the file back and appends every block's triangle records to tPnt* from index
            // 1, replacing the earlier model.
            if (System.IO.File.Exists(fileAdd))
            {
                System.IO.FileStream finStr = new System.IO.FileStream(
                      fileAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader bin = new System.IO.BinaryReader(finStr);
                try
                {
                    // The loop reads up to kSqu blocks, but fewer may have been written. Running
                    // past the last block throws at the end of the stream, and the catch ends
                    // reading while keeping everything already copied.
                    kSqu = bin.ReadInt32();
                    for (k = 1; k <= kSqu; k++)
                    {
                        j = bin.ReadInt32();
                        // j is the 4 stored in the block, so five corner pairs (0..4) are read.
                        for (i = 0; i <= j; i++)
                        {
                            xk[i] = bin.ReadDouble();
                            yk[i] = bin.ReadDouble();
                        }
                        jj = bin.ReadInt32();
                        if (jj > 0)
                        {
                            for (i = 1; i <= jj; i++)
                            {
                                nt[i] = bin.ReadInt32();
                                xt[i] = bin.ReadDouble();
                                yt[i] = bin.ReadDouble();
                                zt[i] = bin.ReadDouble();
                            }
                        }
                        iz = bin.ReadInt32();
                        if (iz > 0)
                        {
                            for (i = 1; i <= iz; i++)
                            {
                                ntr[i] = bin.ReadInt32();
                                xtr[i] = bin.ReadDouble();
                                ytr[i] = bin.ReadDouble();
                                ztr[i] = bin.ReadDouble();
                            }
                            // iy continues across blocks, so triangles from every rectangle end up
                            // in one list; a triangle shared by two rectangles appears twice.
                            for (i = 1; i <= iz; i++)
                            {
                                iy = iy + 1;
                                tPntnt[iy] = ntr[i];
                                tPntx[iy] = xtr[i];
                                tPnty[iy] = ytr[i];
                                tPntz[iy] = ztr[i];
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    System.Console.WriteLine
                       ("The Read operation failed as expected.");
                }
                finally
                {
                    finStr.Close();
                    bin.Close();
                }
            }

            // Removes repeated triangles: the centroid of the first three vertices is compared
            // with every centroid kept so far in tPntxc/tPntyc[1..ja]. For example, a triangle
            // with centroid (10,20) stored for rectangles 3 and 4 is kept once, because the second
            // copy is at distance 0. The cost grows with the square of the triangle count.
            mc = iy / 4; ma = -3; ix = 0; ja = 0;
            for (mb = 1; mb <= mc; mb++)
            {
                ma = ma + 4;
                xx = (tPntx[ma] + tPntx[ma + 1] + tPntx[ma + 2]) / 3;
                yy = (tPnty[ma] + tPnty[ma + 1] + tPnty[ma + 2]) / 3;
                jk = 0;
                if (ja > 0)
                {
                    for (i = 1; i <= ja; i++)
                    {
                        x1 = tPntxc[i] - xx;
                        y1 = tPntyc[i] - yy;
                        re = Math.Sqrt(x1 * x1 + y1 * y1);
                        // 0.003 is the distance below which two centroids are treated as the same
                        // triangle.
                        if (re < 0.003) { jk++; break; }
                    }
                }
                if (jk <= 0)
                {
                    // Kept groups are packed to the front in place. ix never exceeds ma+3, so no
                    // unread record is overwritten.
                    ja++; tPntxc[ja] = xx; tPntyc[ja] = yy;
                    //1 point of triangle
                    ix++; tPntnt[ix] = tPntnt[ma];
                    tPntx[ix] = tPntx[ma]; tPnty[ix] = tPnty[ma];
                    tPntz[ix] = tPntz[ma];
                    //2 point of triangle
                    ix++; tPntnt[ix] = tPntnt[ma + 1];
                    tPntx[ix] = tPntx[ma + 1]; tPnty[ix] = tPnty[ma + 1];
                    tPntz[ix] = tPntz[ma + 1];
                    //3 point of triangle
                    ix++; tPntnt[ix] = tPntnt[ma + 2];
                    tPntx[ix] = tPntx[ma + 2]; tPnty[ix] = tPnty[ma + 2];
                    tPntz[ix] = tPntz[ma + 2];
                    //duplicate 1 point of triangle
                    ix++; tPntnt[ix] = tPntnt[ma + 3];
                    tPntx[ix] = tPntx[ma + 3]; tPnty[ix] = tPnty[ma + 3];
                    tPntz[ix] = tPntz[ma + 3];
                    // For large inputs the panel is updated every 500 kept triangles (ja = 500,
                    // 1000, …).
                    if (ii > 5000)
                    {
                        pr1 = ja / 500;
                        pr2 = ja - pr1 * 500;
                        if (pr2 == 0)
                        {
                            panel1.Text = "Wait..Triangle = " + String.Format("{0}", ja);
                        }
                    }
                }
            }
            // ktin becomes the record count after removal, still four records per triangle.
            ktin = ix;

        }

        /// <summary>
        /// Improves the triangulation in place by flipping the shared edge of two triangles when
        /// that edge is shorter than the opposite diagonal and the two lines cross near the middle
        /// of one and near an end of the other. Each flip rewrites both four-record groups.
        /// </summary>
        public static void TriangleForm(ref int kTin, int[] nTin, double[] xTin,
               double[] yTin, double[] zTin,
               System.Windows.Forms.StatusBarPanel panel)
        {
            //nTin - point number, xTin, yTin, zTin - coordinats 
            //vars
            const double lMax = 0.3;
            // lMax and lMin bound the relative crossing positions: above 0.3 means near the middle
            // of a line, below 0.1 means near one of its ends.
            const double lMin = 0.1;
            int i, j, k, ix, l, jR, jStepWh, jz;
            int[] ntr = new int[10];
            double[] xtr = new double[10];
            double[] ytr = new double[10];
            double[] ztr = new double[10];

            int[] nt = new int[10];
            double[] xt = new double[10];
            double[] yt = new double[10];
            double[] zt = new double[10];
            double xm, ym, lRab, x1, y1, x2, y2, lRab2, lRab1, xu, yu, xv, yv,
                    lUV, xx3, xx4, yy3, yy4, lRY3, lRY4, lRX3, lRX4, lR;
            double zz1, zz2, zz3, zz4;
            int nr1, nr2, nr3, nr4, nr5, nh1, nh2, ip, i1, i2, i3, i4;
            int ko, nr42, ja;
            xm = ym = lRab = x1 = y1 = x2 = y2 = lRab2 = lRab1 = xu = yu = xv = yv = 0;
            nr1 = nr2 = nr3 = nr4 = nr5 = nh1 = nh2 = 0;
            i1 = i2 = i3 = i4 = 0;
            zz1 = zz2 = zz3 = zz4 = 0;
            lUV = xx3 = xx4 = yy3 = yy4 = lRY3 = lRY4 = lRX3 = lRX4 = lR = 0;
            ko = nr42 = ja = 0;

            ip = 0;
            jz = 0;
            jStepWh = 2;
            // Two full passes are made, but only one when there are more than 20000 records. A
            // pass that makes no flip returns at once.
            if (kTin > 20000)
            {
                jStepWh = 1;
            }
            for (jR = 1; jR <= jStepWh; jR++)
            {
                nh2 = kTin / 4; nh1 = -3; ko = 0;
                for (l = 1; l <= nh2; l++)
                {
                    panel.Text = "Wait...Triangles correction-" + String.Format("{0}", l);
                    nh1 = nh1 + 4;
                    ntr[1] = nTin[nh1]; xtr[1] = xTin[nh1];
                    ytr[1] = yTin[nh1]; ztr[1] = zTin[nh1];
                    ntr[2] = nTin[nh1 + 1]; xtr[2] = xTin[nh1 + 1];
                    ytr[2] = yTin[nh1 + 1]; ztr[2] = zTin[nh1 + 1];
                    ntr[3] = nTin[nh1 + 2]; xtr[3] = xTin[nh1 + 2];
                    ytr[3] = yTin[nh1 + 2]; ztr[3] = zTin[nh1 + 2];
                    // Record 4 of ntr repeats record 1, so sides ix = 2..4 cover all three edges.
                    ntr[4] = nTin[nh1]; xtr[4] = xTin[nh1];
                    ytr[4] = yTin[nh1]; ztr[4] = zTin[nh1];
                    nr42 = nh1;
                    //side
                    for (ix = 2; ix <= 4; ix++)
                    {
                        // Each side of triangle l is identified by its midpoint (xm,ym).
                        xm = 0.5 * (xtr[ix - 1] + xtr[ix]);
                        ym = 0.5 * (ytr[ix - 1] + ytr[ix]);
                        nr1 = ix;
                        nh2 = kTin / 4; nr2 = -3;
                        ip = 0;
                        for (ja = 1; ja <= nh2; ja++)
                        {
                            nr2 = nr2 + 4;
                            // Only triangles after l are searched, so each pair is examined once
                            // per pass from the earlier triangle.
                            if (ja > l)
                            {
                                // xm/ym are recomputed because a rejected candidate further down
                                // overwrites them with vertex i1.
                                xm = 0.5 * (xtr[ix - 1] + xtr[ix]);
                                ym = 0.5 * (ytr[ix - 1] + ytr[ix]);
                                nt[1] = nTin[nr2]; xt[1] = xTin[nr2];
                                yt[1] = yTin[nr2]; zt[1] = zTin[nr2];
                                nt[2] = nTin[nr2 + 1]; xt[2] = xTin[nr2 + 1];
                                yt[2] = yTin[nr2 + 1]; zt[2] = zTin[nr2 + 1];
                                nt[3] = nTin[nr2 + 2]; xt[3] = xTin[nr2 + 2];
                                yt[3] = yTin[nr2 + 2]; zt[3] = zTin[nr2 + 2];
                                nt[4] = nTin[nr2]; xt[4] = xTin[nr2];
                                yt[4] = yTin[nr2]; zt[4] = zTin[nr2];
                                nr3 = 0;
                                //сторона
                                for (i = 2; i <= 4; i++)
                                {
                                    x1 = x2 = xt[i] - xt[i - 1];
                                    y1 = y2 = yt[i] - yt[i - 1];
                                    lRab1 = Math.Sqrt(x1 * x1 + y1 * y1);
                                    xu = 0.5 * (xt[i - 1] + xt[i]);
                                    yu = 0.5 * (yt[i - 1] + yt[i]);
                                    xv = xu - xm; yv = yu - ym;
                                    lUV = Math.Sqrt(xv * xv + yv * yv);
                                    // Two sides are taken as the same edge when their midpoints
                                    // are within 0.003. lRab1 keeps the length of the matching
                                    // side.
                                    if (lUV < 0.003)
                                    {
                                        nr3 = i;
                                        break;
                                    }
                                }
                                if (nr3 != 0)
                                {
                                    // Gives the vertex opposite the shared side: side 1–2 maps to
                                    // 3, side 2–3 to 1, and side 3–1 to 2. The same mapping is
                                    // used for both triangles.
                                    if (nr1 == 2) nr4 = 3;
                                    if (nr1 == 3) nr4 = 1;
                                    if (nr1 == 4) nr4 = 2;

                                    if (nr3 == 2) nr5 = 3;
                                    if (nr3 == 3) nr5 = 1;
                                    if (nr3 == 4) nr5 = 2;

                                    xx3 = xtr[nr4] - xt[nr5];
                                    yy3 = ytr[nr4] - yt[nr5];
                                    lRab = Math.Sqrt(xx3 * xx3 + yy3 * yy3);
                                    // A flip is considered only when the shared edge is shorter
                                    // than the diagonal joining the two opposite vertices.
                                    if (lRab1 >= lRab) continue;

                                    // i1 and i2 are the shared edge ends, i3 is the vertex of
                                    // triangle l opposite it, and i4 is the vertex of the other
                                    // triangle. Their coordinates are held in xm/ym, x2/y2, x1/y1
                                    // and xx4/yy4.
                                    i1 = ntr[nr1 - 1];
                                    xm = xtr[nr1 - 1]; ym = ytr[nr1 - 1];
                                    zz1 = ztr[nr1 - 1];

                                    i2 = ntr[nr1];
                                    x2 = xtr[nr1]; y2 = ytr[nr1];
                                    zz2 = ztr[nr1];

                                    i3 = ntr[nr4];
                                    x1 = xtr[nr4]; y1 = ytr[nr4];
                                    zz3 = ztr[nr4];

                                    i4 = nt[nr5];
                                    xx4 = xt[nr5]; yy4 = yt[nr5];
                                    zz4 = zt[nr5];
                                    k = 1;
                                    // Crosses the shared edge i1–i2 with the diagonal i3–i4. A
                                    // (0,0) result is treated as no crossing and the candidate is
                                    // skipped.
                                    TwoLine(xm, ym, x1, y1, x2, y2, xx4, yy4,
                                        out lRX4, out lRY4, ref k);
                                    if (lRX4 != 0 || lRY4 != 0)
                                    {
                                        xv = x2 - xm; yv = y2 - ym;
                                        lR = Math.Sqrt(xv * xv + yv * yv);
                                        xv = xm - lRX4; yv = ym - lRY4;
                                        lUV = Math.Sqrt(xv * xv + yv * yv);
                                        // lRab2 is the crossing's distance to the nearer end of
                                        // the shared edge, and yy3 is its distance to the nearer
                                        // end of the diagonal. Dividing each by its line's length
                                        // gives a position from 0 (at an end) to 0.5 (at the
                                        // middle).
                                        lRab1 = lR - lUV; lRab2 = lUV;
                                        if (lRab1 < lUV)
                                        {
                                            lRab2 = lRab1;
                                        }

                                        xv = xx4 - x1; yv = yy4 - y1;
                                        lRab = Math.Sqrt(xv * xv + yv * yv);
                                        xv = x1 - lRX4; yv = y1 - lRY4;
                                        lUV = Math.Sqrt(xv * xv + yv * yv);

                                        xx3 = lRab - lUV; yy3 = lUV;
                                        if (xx3 < lUV)
                                        {
                                            yy3 = xx3;
                                        }
                                        if (lRab != lR)
                                        {
                                            lRX3 = yy3 / lRab; lRY3 = lRab2 / lR;
                                            // Example: edge (0,0)–(10,0), diagonal (5,-1)–(5,20).
                                            // The crossing at (5,0) gives lRY3 = 5/10 = 0.5 > 0.3
                                            // and lRX3 = 1/21 ≈ 0.048 < 0.1, and the diagonal (21)
                                            // is longer than the edge (10), so ip marks the
                                            // partner triangle.
                                            if (lRab > lR && lRY3 > lMax && lRX3 < lMin)
                                            {
                                                ip = nr2;
                                                break;
                                            }
                                            if (lR > lRab && lRX3 > lMax && lRY3 < lMin)
                                            {
                                                ip = nr2;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Flip: triangle l becomes (i1,i3,i4,i1) and the partner becomes
                        // (i2,i3,i4,i2), so the diagonal replaces the shared edge. The break moves
                        // on to the next triangle l, because this triangle's stored vertices are
                        // now stale.
                        if (ip != 0)
                        {
                            jz++;
                            panel.Text = "Wait...Triangles correction-" + String.Format("{0}", jz);
                            ko++;
                            nTin[nr42] = i1; xTin[nr42] = xm;
                            yTin[nr42] = ym; zTin[nr42] = zz1;
                            nTin[nr42 + 1] = i3; xTin[nr42 + 1] = x1;
                            yTin[nr42 + 1] = y1; zTin[nr42 + 1] = zz3;
                            nTin[nr42 + 2] = i4; xTin[nr42 + 2] = xx4;
                            yTin[nr42 + 2] = yy4; zTin[nr42 + 2] = zz4;
                            nTin[nr42 + 3] = i1; xTin[nr42 + 3] = xm;
                            yTin[nr42 + 3] = ym; zTin[nr42 + 3] = zz1;

                            nTin[ip] = i2; xTin[ip] = x2;
                            yTin[ip] = y2; zTin[ip] = zz2;
                            nTin[ip + 1] = i3; xTin[ip + 1] = x1;
                            yTin[ip + 1] = y1; zTin[ip + 1] = zz3;
                            nTin[ip + 2] = i4; xTin[ip + 2] = xx4;
                            yTin[ip + 2] = yy4; zTin[ip + 2] = zz4;
                            nTin[ip + 3] = i2; xTin[ip + 3] = x2;
                            yTin[ip + 3] = y2; zTin[ip + 3] = zz2;
                            break;
                        }
                    }
                }
                // ko counts flips in this pass; none means the mesh is stable and later passes are
                // skipped.
                if (ko == 0) return;
            }
        }



        /// <summary>
        /// Area of a polygon whose points are x[0..k], by the shoelace sum Σ x_i·(y_{i+1} −
        /// y_{i−1}) taken cyclically. The result is made positive, so vertex order does not matter.
        /// </summary>
        public static void PolyArea(int k, double[] x, double[] y, out double sArea)
        {
            int i, nMax;
            double dx, dy, d, h1, h2;
            i = nMax = 0;
            double xc, yc, yp, yn;
            double h = 0;
            yn = yp = h2 = h1 = d = dx = dy = yc = xc = 0; sArea = 0;
            dx = x[k] - x[0];
            dy = y[k] - y[0];
            d = Math.Sqrt(dx * dx + dy * dy);
            // If the last point lies within 0.1 of the first, it is treated as the closing copy
            // and left out of the cycle.
            if (d < 0.1) nMax = k - 1;
            if (d >= 0.1) nMax = k;
            xc = yc = 0;
            for (i = 0; i <= nMax; i++)
            {
                xc = xc + x[i];
                yc = yc + y[i];
            }
            // Coordinates are taken relative to (xc,yc). Around a closed cycle the y differences
            // sum to zero, so this offset does not change the area.
            xc = xc / nMax; yc = yc / nMax;
            h = 0;
            for (i = 0; i <= nMax; i++)
            {
                h1 = x[i] - xc;
                if (i == 0)
                {
                    yp = y[i + 1] - yc; yn = y[nMax] - yc;

                }
                if (i > 0 && i < nMax)
                {
                    yp = y[i + 1] - yc;
                    yn = y[i - 1] - yc;
                }
                if (i == nMax)
                {
                    yp = y[0] - yc; yn = y[nMax - 1] - yc;
                }
                // Example: unit square (0,0),(1,0),(1,1),(0,1),(0,0) with k=4 gives nMax=3. The
                // terms are 0, 1·(1−0), 1·(1−0) and 0, so h=2 and the area is 1.
                h = h + (h1 * (yp - yn));
            }
            sArea = 0.5 * Math.Abs(h);
        }


        /// <summary>
        /// Returns 1 if (xt,yt) lies inside the contour x[0..k] or within 0.001 of any vertex, and
        /// 0 otherwise. It works by summing the signed angles each edge subtends at the test point.
        /// </summary>
        public static int InOut(int k, ref double[] x, ref double[] y, double xt, double yt)
        {
            //k - amount points contur
            double a, d1, d2, y1, y2, x1, x2, x3, x4, y3, y4, d4, x7, y7;
            int i, j;
            double f1d, f1n, f1, pi, d3, pi2;
            //points and point
            //result=0.-outside;result=1.-inside
            j = 0;
            pi = 3.1415926d;
            pi2 = 2.0d * pi;
            int MaxSq;
            MaxSq = 999999;
            // MaxSq passes through doubleArray for both arrays; if k is greater than the resulting
            // value, a message is shown and 0 is returned.
            doubleArray(x, ref MaxSq);
            doubleArray(y, ref MaxSq);
            if (k > MaxSq)
            {
                System.Windows.Forms.MessageBox.Show("Index array in_out");
                return (j);
            }
            x4 = x[0] - x[k]; y4 = y[0] - y[k];
            d4 = Math.Sqrt(x4 * x4 + y4 * y4);
            //если контур не замкнут
            if (d4 > 0.01)
            {
                // An open contour is closed by writing a copy of point 0 at k+1; this changes the
                // caller's arrays.
                k = k + 1; x[k] = x[0]; y[k] = y[0];
            }
            // The first term is the angle from point k to point 0, which is near zero for a closed
            // contour. The loop below then adds edges 0→1 through (k−1)→k.
            i = k - 1; y2 = y[0] - yt; x2 = x[0] - xt; y1 = y[k] - yt; x1 = x[k] - xt;
            if (Math.Abs(y2) < 0.001 && Math.Abs(x2) < 0.001)
            {
                j = 1;
                return (j);
            }
            if (Math.Abs(y1) < 0.001 && Math.Abs(x1) < 0.001)
            {
                j = 1;
                return (j);
            }
            // Angles from Atan2 are shifted into [0, 2π) before they are subtracted.
            f1d = Math.Atan2(y2, x2);
            if (f1d < 0) f1d = f1d + pi2;
            f1n = Math.Atan2(y1, x1);
            if (f1n < 0) f1n = f1n + pi2;
            a = f1d - f1n;
            for (j = 0; j <= i; j++)
            {
                y2 = y[j + 1] - yt; x2 = x[j + 1] - xt; y1 = y[j] - yt; x1 = x[j] - xt;
                if (Math.Abs(y2) < 0.001 && Math.Abs(x2) < 0.001)
                {
                    j = 1;
                    return (j);
                }
                if (Math.Abs(y1) < 0.001 && Math.Abs(x1) < 0.001)
                {
                    j = 1;
                    return (j);
                }
                f1d = Math.Atan2(y2, x2);
                if (f1d < 0) f1d = f1d + pi2;
                f1n = Math.Atan2(y1, x1);
                if (f1n < 0) f1n = f1n + pi2;
                f1 = f1d - f1n;
                // Each edge's angle change is brought into (−π, π] by subtracting or adding 2π, so
                // the total is the winding angle.
                if (Math.Abs(f1) > pi) f1 = f1 - (pi2 * Math.Abs(f1) / f1);
                a = a + f1;
            }
            j = 0;
            // A point inside sums to about ±2π, and a point outside to about 0. 6.2831 sits just
            // under 2π so rounding still counts as inside.
            if (Math.Abs(a) > 6.2831) j = 1;
            return (j);
        }

        /// <summary>
        /// Projects (xx,yy) onto the line through (x1,y1) and (x2,y2) and returns the foot in
        /// (xm,ym). If the two line points coincide within 0.001, it returns (0,0).
        /// </summary>
        public static void PntLine(double xx, double yy, double x1, double y1, double x2, double y2, out double xm, out double ym)
        {
            double hh, h1, h2, h3, nn, d1, d3, d4, d2, xn1, yn1, rmax, pi, pi2;
            int j;
            double x3, y3, x4, y4, dmax;
            hh = h1 = h2 = h3 = nn = d1 = d3 = d4 = d2 = dmax = xn1 = yn1 = rmax = x3 = y3 = x4 = y4 = 0;
            j = 0;
            pi = 3.1415926d;
            pi2 = 2.0d * pi;
            //вычисление расстояние от пересечения и точки перелома
            h1 = x1 - xx; h2 = y1 - yy;
            d1 = Math.Sqrt(h1 * h1 + h2 * h2);
            h1 = x2 - xx; h2 = y2 - yy;
            d2 = Math.Sqrt(h1 * h1 + h2 * h2);
            // dmax is the point's larger distance to the two line ends. The perpendicular built
            // below reaches dmax+1 each way, so it always spans the point's distance to the line.
            if (d1 >= d2) dmax = d1;
            if (d2 > d1) dmax = d2;
            //определение перпендикуляра к линии перелома
            h1 = x2 - x1; h2 = y2 - y1;
            if (Math.Abs(h1) < 0.001 && Math.Abs(h2) < 0.001)
            {
                xm = 0; ym = 0;
                return;	//конец программы
            }
            h1 = Math.Atan2(h2, h1);
            if (h1 < 0) h1 = h1 + pi2;
            // h3 is the line direction turned by 90°, wrapped back into [0, 2π).
            h3 = h1 + 0.5 * pi;
            if (h3 >= pi2) h3 = h3 - pi2;
            x3 = xx - (dmax + 1) * Math.Cos(h3);
            y3 = yy - (dmax + 1) * Math.Sin(h3);
            x4 = xx + (dmax + 1) * Math.Cos(h3);
            y4 = yy + (dmax + 1) * Math.Sin(h3);
            j = 0;
            // Example: point (2,3) and line (0,0)–(10,0) give dmax ≈ 8.54 and a perpendicular from
            // (2,−6.54) to (2,12.54), which crosses the line at (2,0).
            TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out d1, out d2, ref j);
            xm = d1; ym = d2;

        }

        /// <summary>
        /// Finds a triangle of the model containing (xPoint,yPoint) and lets Treyg give the height
        /// there. zPoint stays 0 if no triangle matches.
        /// </summary>
        public static void PointTreyg(double xPoint, double yPoint, int kTin, double[] xTin,
                              double[] yTin, double[] zTin, out double zPoint)
        {
            //находим точку в треугольниках
            int jTreyg, inOut, onLine, i, j, k;
            double[] xTre = new double[10];
            double[] yTre = new double[10];
            double[] zTre = new double[10];
            double dist, d3, d4;
            zPoint = 0;
            // Triangles are read four records at a time from index 1, and each is closed in
            // xTre[0..3] for the containment test.
            jTreyg = kTin / 4;
            k = -3;
            for (i = 1; i <= jTreyg; i++)
            {
                k += 4;
                xTre[0] = xTin[k]; yTre[0] = yTin[k]; zTre[0] = zTin[k];
                xTre[1] = xTin[k + 1]; yTre[1] = yTin[k + 1]; zTre[1] = zTin[k + 1];
                xTre[2] = xTin[k + 2]; yTre[2] = yTin[k + 2]; zTre[2] = zTin[k + 2];
                xTre[3] = xTin[k]; yTre[3] = yTin[k]; zTre[3] = zTin[k];
                j = 3;
                // An in_out result above 0 ends the search with this triangle's height.
                inOut = in_out(j, ref xTre, ref yTre, xPoint, yPoint);
                if (inOut > 0)
                {
                    Treyg(xTre, yTre, zTre, xPoint, yPoint, out zPoint);
                    return;	//конец цикла
                }
                inOut = 0;
                // If the point is not found inside, it still counts when DistPnt reports it on a
                // side at a distance under 0.01.
                for (j = 1; j <= 3; j++)
                {
                    DistPnt(xPoint, yPoint, xTre[j - 1], yTre[j - 1],
                             xTre[j], yTre[j], out dist, out onLine, out d3, out d4);
                    if (onLine > 0)
                    {
                        if (dist < 0.01)
                        {
                            inOut++;
                            break;
                        }
                    }
                }
                // This branch does not return, so the scan continues and a later triangle that
                // matches replaces zPoint.
                if (inOut > 0)
                {
                    Treyg(xTre, yTre, zTre, xPoint, yPoint, out zPoint);
                }
            }
        }

        /// <summary>
        /// Joins two contours into xOut/yOut. It takes the span of contour d (points 1..kd) and the
        /// reversed span of contour r (points 1..kr) that lie away from each other, each widened by
        /// one point on both sides. kOut is the last filled index, so kOut+1 points are written; it
        /// stays −1 only if nothing is copied.
        /// </summary>
        public static void CrossPoly(int kd, double[] xd, double[] yd, int kr, double[] xr, double[] yr,
            out int kOut, double[] xOut, double[] yOut)
        {
            int i, ir1, ir2, id1, id2, ie;
            double xc, dx;
            kOut = -1;
            //first point of the second contour lying off the first contour
            ir1 = 0;
            // A point counts as off the other contour when ContourX finds a crossing at its y and
            // the x values differ by at least 0.1. A zero ContourX result is skipped as "no
            // crossing".
            for (i = 1; i <= kr; i++)
            {
                xc = ContourX(yr[i], kd, xd, yd);
                if (xc != 0)
                {
                    dx = Math.Abs(xr[i] - xc);
                    if (dx >= 0.1)
                    {
                        ir1 = i;
                        // Stepping back one point keeps the last shared point, so the two pieces
                        // meet.
                        if (i > 1) ir1 = i - 1;
                        break;
                    }
                }
            }
            //first point of the first contour lying off the second contour
            id1 = 0;
            for (i = 1; i <= kd; i++)
            {
                xc = ContourX(yd[i], kr, xr, yr);
                if (xc != 0)
                {
                    dx = Math.Abs(xd[i] - xc);
                    if (dx >= 0.1)
                    {
                        id1 = i;
                        if (i > 1) id1 = i - 1;
                        break;
                    }
                }
            }
            //last point of the second contour lying off the first contour
            ir2 = 0;
            for (i = kr; i >= 1; i--)
            {
                xc = ContourX(yr[i], kd, xd, yd);
                if (xc != 0)
                {
                    dx = Math.Abs(xr[i] - xc);
                    if (dx >= 0.1)
                    {
                        ir2 = i;
                        // Stepping forward one point keeps the first shared point at the far end.
                        if (i < kr) ir2 = i + 1;
                        break;
                    }
                }
            }
            //last point of the first contour lying off the second contour
            id2 = 0;
            for (i = kd; i >= 1; i--)
            {
                xc = ContourX(yd[i], kr, xr, yr);
                if (xc != 0)
                {
                    dx = Math.Abs(xd[i] - xc);
                    if (dx >= 0.1)
                    {
                        id2 = i;
                        if (i < kd) id2 = i + 1;
                        break;
                    }
                }
            }
            // Example: id1=2, id2=5, ir1=3, ir2=6 gives d[2..5] at kOut 0..3, then r[6], r[5],
            // r[4], r[3] at kOut 4..7, ending with kOut=7. An index that was never set stays 0,
            // and its range then starts at element 0.
            for (i = id1; i <= id2; i++)
            {
                kOut = kOut + 1;
                xOut[kOut] = xd[i];
                yOut[kOut] = yd[i];
            }
            // ie starts one past ir2 and is decreased before use, so r is copied from ir2 down to
            // ir1.
            ie = ir2 + 1;
            for (i = ir1; i <= ir2; i++)
            {
                ie--;
                kOut = kOut + 1;
                xOut[kOut] = xr[ie];
                yOut[kOut] = yr[ie];
            }
        }

        /// <summary>
        /// Returns the x where the contour's first segment rising through yPoint reaches that
        /// level. Only points 1..kp are used, and the result is 0 when no such segment exists.
        /// </summary>
        private static double ContourX(double yPoint, int kp, double[] xp, double[] yp)
        {
            //x of the contour segment crossing the level yPoint, 0 if none
            double dx, dy, dyp, xc;
            xc = 0;
            for (int m = 2; m <= kp; m++)
            {
                // The test yp[m−1] < yPoint ≤ yp[m] only matches segments going up in y.
                if (yPoint > yp[m - 1] && yPoint <= yp[m])
                {
                    dx = xp[m] - xp[m - 1];
                    dy = yp[m] - yp[m - 1];
                    dyp = yPoint - yp[m - 1];
                    // Segments rising by 0.05 or less are not interpolated and give their upper x.
                    // Otherwise, for example, (2,10)–(6,20) at y=15 gives 2 + 4·5/10 = 4.
                    if (dy <= 0.05) xc = xp[m];
                    if (dy > 0.05) xc = xp[m - 1] + dx * dyp / dy;
                    break;
                }
            }
            return xc;
        }

    }
}
