/*
 * Builds and post-processes triangulated surfaces held as 1-based parallel arrays. Each triangle
 * takes four consecutive entries, and the centroid test uses the first three, so counts like
 * kTriang are four times the triangle count. TinCreate drives the model: DivideArea splits the
 * boundary into squares, TreArea rebuilds triangles square by square through a binary scratch
 * file, and the result is passed through TinInBorder and TriangleForm and then given heights from
 * nearby surveyed points. ContToDraw thins, splines and smooths contour polylines, marks index
 * contours for labels and writes a contour file that ContourDraw reads back and paints.
 * TinTreCompare, Volume, GridAttribute and MergePoints work on two surfaces, and caller-supplied
 * work arrays filled by one step are often the input of the next.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {        
        // Programs for tre model
        public static void TreArea(string fileAdd, int kSqu, double[] sqPntx1, double[] sqPnty1,
         double[] sqPntx2, double[] sqPnty2, int[] sqPntk1, int[] sqPntk2, int[] sqPntkt, int[] sqPntnt,
         double[] sqPntx, double[] sqPnty, double[] sqPntz, ref int ktin, ref int[] tPntnt, ref double[] tPntx,
         ref double[] tPnty, ref double[] tPntz, int[] nt, double[] xt, double[] yt, double[] zt, int[] ntr,
         double[] xtr, double[] ytr, double[] ztr, int[] nth, double[] xth, double[] yth, double[] zth,
         double[] tPntxc, double[] tPntyc, int[] ntk, double[] xtk, double[] ytk, double[] ztk, int[] ind,
         double[] xnd, double[] ynd, double[] znd, double[] xcs, double[] ycs, int[] ntd, double[] xtd, double[] ytd,
         double[] ztd, double[] xp1, double[] yp1, double[] xp2, double[] yp2, int kMaxTre, StatusBarPanel panel1)
        {
            // Rebuilds the triangle list one square at a time. For square k it gathers the
            // rectangle, the points in sqPntk1[k]..sqPntk2[k], and every existing triangle with an
            // edge crossing the rectangle, then hands them to SecondTre, which returns q entries.
            // Each square with q ≥ 1 is written to fileAdd. The file is then read back into tPnt*,
            // replacing the input triangles, and duplicates are removed by centroid. ktin holds
            // the entry count on entry and on exit.
            int j = 0, k, m, n, q, jj, jx, lx, k1, k2, ioPnt, m4,
            kVer, kk, j3, j5, je, js, jc;
            double dx, dy, dz, x1, y1, x2, y2, x3, y3, x4, y4, x5, y5;
            // Ten-slot buffers: ncs/tx/ty/tz hold one triangle's four entries in slots 1..4, and
            // sqtPntx1/sqtPnty1 hold the rectangle as five corners, with slot 4 closing it back to
            // slot 0.
            int[] ncs = new int[10];
            double[] tx = new double[10];
            double[] ty = new double[10];
            double[] tz = new double[10];
            double[] sqtPntx1 = new double[10];
            double[] sqtPnty1 = new double[10];
            int iPanel, jPanel;
            iPanel = jPanel = 0;

            lx = 0;
            q = 0;
            kVer = 0;
            // n is the last point index of the final square and is used only as a size gauge:
            // above 5000 the status bar shows progress.
            n = sqPntk2[kSqu];

            Cursor.Current = Cursors.WaitCursor;

            // The scratch file is recreated on every call. Its first int is kSqu, followed by one
            // record per square that produced triangles.
            if (File.Exists(fileAdd)) File.Delete(fileAdd);

            FileStream f1 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter f2 = new BinaryWriter(f1);
            f2.Write(kSqu);

            for (k = 1; k <= kSqu; k++)
            {
                // Corners run (x1,y1), (x1,y2), (x2,y2), (x2,y1) and back to the start, so edges
                // js-1..js for js = 1..4 cover the whole outline.
                sqtPntx1[0] = sqPntx1[k];
                sqtPnty1[0] = sqPnty1[k];
                sqtPntx1[1] = sqPntx1[k];
                sqtPnty1[1] = sqPnty2[k];
                sqtPntx1[2] = sqPntx2[k];
                sqtPnty1[2] = sqPnty2[k];
                sqtPntx1[3] = sqPntx2[k];
                sqtPnty1[3] = sqPnty1[k];
                sqtPntx1[4] = sqtPntx1[0];
                sqtPnty1[4] = sqtPnty1[0];
                m = 4;

                k1 = sqPntk1[k];
                k2 = sqPntk2[k];
                // The square's points are copied 1-based into nt/xt/yt/zt; j ends as their count,
                // which is 0 when k1 > k2.
                j = 0;
                for (jj = k1; jj <= k2; jj++)
                {
                    j++;
                    nt[j] = sqPntnt[jj];
                    xt[j] = sqPntx[jj];
                    yt[j] = sqPnty[jj];
                    zt[j] = sqPntz[jj];
                }

                // Triangles are read four entries at a time: jx runs 1, 5, 9, ..., and the edge
                // loop below walks edges 1-2, 2-3 and 3-4.
                ioPnt = ktin / 4;
                jx = -3;
                lx = 0;
                for (jj = 1; jj <= ioPnt; jj++)
                {
                    jx = jx + 4;
                    ncs[1] = tPntnt[jx];
                    tx[1] = tPntx[jx];
                    ty[1] = tPnty[jx];
                    tz[1] = tPntz[jx];
                    ncs[2] = tPntnt[jx + 1];
                    tx[2] = tPntx[jx + 1];
                    ty[2] = tPnty[jx + 1];
                    tz[2] = tPntz[jx + 1];
                    ncs[3] = tPntnt[jx + 2];
                    tx[3] = tPntx[jx + 2];
                    ty[3] = tPnty[jx + 2];
                    tz[3] = tPntz[jx + 2];
                    ncs[4] = tPntnt[jx + 3];
                    tx[4] = tPntx[jx + 3];
                    ty[4] = tPnty[jx + 3];
                    tz[4] = tPntz[jx + 3];
                    m4 = 4;
                    for (je = 2; je <= m4; je++)
                    {
                        x1 = tx[je - 1];
                        y1 = ty[je - 1];
                        x2 = tx[je];
                        y2 = ty[je];
                        kk = 0;
                        for (js = 1; js <= m; js++)
                        {
                            x3 = sqtPntx1[js - 1];
                            y3 = sqtPnty1[js - 1];
                            x4 = sqtPntx1[js];
                            y4 = sqtPnty1[js];
                            j3 = 1;
                            x5 = 0.0;
                            y5 = 0.0;
                            // TwoLine reports a crossing through x5/y5. A result other than
                            // (0,0) is taken as a hit, and one hit stops the scan of the
                            // rectangle's edges.
                            TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out x5, out y5, j3);
                            if (x5 != 0d || y5 != 0d)
                            {
                                kk++;
                                break;
                            }
                        }

                        // A triangle with any crossing edge is copied whole, all four entries,
                        // into ntr..ztr, with lx counting entries. The edge loop then stops so the
                        // triangle is never copied twice.
                        if (kk > 0)
                        {
                            for (j5 = 1; j5 <= m4; j5++)
                            {
                                lx++;
                                ntr[lx] = ncs[j5];
                                xtr[lx] = tx[j5];
                                ytr[lx] = ty[j5];
                                ztr[lx] = tz[j5];
                            }
                            break;
                        }
                    }
                }

                panel1.Text = "Wait..Model of Relief " + String.Format("{0}", k);

                // The record below takes its q entries from ntr..ztr after this call, so whatever
                // SecondTre leaves there is what gets stored.
                SecondTre(m, sqtPntx1, sqtPnty1, j, nt, xt, yt, zt, lx, ntr, xtr, ytr, ztr, out q, tPntxc, tPntyc,
                 nth, xth, yth, zth, ntk, xtk, ytk, ztk, ind, xnd, ynd, znd, xcs, ycs, ntd, xtd, ytd, ztd,
                 xp1, yp1, xp2, yp2, panel1);

                if (q >= 1)
                {
                    // Record layout: int m, m+1 corner pairs, int j, then j points as (int, x, y,
                    // z), then int q and q entries as (int, x, y, z). The read-back loop below
                    // must follow the same order.
                    f2.Write(m);
                    for (jj = 0; jj <= m; jj++)
                    {
                        f2.Write(sqtPntx1[jj]);
                        f2.Write(sqtPnty1[jj]);
                    }

                    f2.Write(j);
                    if (j > 0)
                    {
                        for (jj = 1; jj <= j; jj++)
                        {
                            f2.Write(nt[jj]);
                            f2.Write(xt[jj]);
                            f2.Write(yt[jj]);
                            f2.Write(zt[jj]);
                        }
                    }

                    f2.Write(q);
                    if (q > 0)
                    {
                        for (jj = 1; jj <= q; jj++)
                        {
                            kVer++;
                            f2.Write(ntr[jj]);
                            f2.Write(xtr[jj]);
                            f2.Write(ytr[jj]);
                            f2.Write(ztr[jj]);
                        }
                    }

                    // kVer totals the stored entries across squares. Once it passes kMaxTre no
                    // further squares are processed, but the records already written are still
                    // loaded.
                    if (kVer > kMaxTre)
                    {
                        MessageBox.Show("Amount of information reached MAXIMUM");
                        break;
                    }

                    if (n > 5000)
                    {
                        // kVer / 4 is the number of triangles stored so far.
                        iPanel = kVer / 4;
                        panel1.Text = "Wait..Begin=" + String.Format("{0}", iPanel);
                    }
                }
            }

            // The file must be closed here: it is reopened below for reading, and the buffered
            // records have to reach it first.
            f2.Close();
            f1.Close();

            // Second phase: the records are loaded back, and every square's entries are appended
            // to tPnt* from index 1, replacing the input triangles. kVer becomes the new entry
            // count.
            kVer = 0;
            if (File.Exists(fileAdd))
            {
                FileStream f12 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader f22 = new BinaryReader(f12);
                try
                {
                    // The header count drives the loop. A read past the end of the stream is
                    // caught and ends the load, keeping the entries appended so far.
                    kSqu = f22.ReadInt32();
                    for (k = 1; k <= kSqu; k++)
                    {
                        m = f22.ReadInt32();
                        for (jj = 0; jj <= m; jj++)
                        {
                            sqtPntx1[jj] = f22.ReadDouble();
                            sqtPnty1[jj] = f22.ReadDouble();
                        }

                        j = f22.ReadInt32();
                        if (j > 0)
                        {
                            for (jj = 1; jj <= j; jj++)
                            {
                                nt[jj] = f22.ReadInt32();
                                xt[jj] = f22.ReadDouble();
                                yt[jj] = f22.ReadDouble();
                                zt[jj] = f22.ReadDouble();
                            }
                        }

                        q = f22.ReadInt32();
                        if (q > 0)
                        {
                            for (jj = 1; jj <= q; jj++)
                            {
                                ntr[jj] = f22.ReadInt32();
                                xtr[jj] = f22.ReadDouble();
                                ytr[jj] = f22.ReadDouble();
                                ztr[jj] = f22.ReadDouble();
                            }
                            for (jj = 1; jj <= q; jj++)
                            {
                                kVer++;
                                tPntnt[kVer] = ntr[jj];
                                tPntx[kVer] = xtr[jj];
                                tPnty[kVer] = ytr[jj];
                                tPntz[kVer] = ztr[jj];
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
                    f12.Close();
                    f22.Close();
                }
            }

            // Third phase: a triangle whose centroid lies within 0.003 of an already kept centroid
            // is treated as the same triangle and dropped. Kept centroids are stored in
            // tPntxc/tPntyc at 1..k.
            ioPnt = kVer / 4;
            jx = -3;
            lx = 0;
            k = 0;
            for (jj = 1; jj <= ioPnt; jj++)
            {
                jx = jx + 4;
                // The centroid comes from the first three entries; e.g. vertices (0,0), (3,0) and
                // (0,3) give (1,1).
                x1 = (tPntx[jx] + tPntx[jx + 1] + tPntx[jx + 2]) / 3.0;
                y1 = (tPnty[jx] + tPnty[jx + 1] + tPnty[jx + 2]) / 3.0;
                kk = 0;
                if (k > 0)
                {
                    for (jc = 1; jc <= k; jc++)
                    {
                        dx = tPntxc[jc] - x1;
                        dy = tPntyc[jc] - y1;
                        dz = Math.Sqrt(dx * dx + dy * dy);
                        if (dz < 0.003)
                        {
                            kk++;
                            break;
                        }
                    }
                }

                // Kept triangles are compacted in place. At most four entries are written per
                // triangle read, so the write index lx never passes the read index jx+3 and no
                // unread entry is overwritten.
                if (kk <= 0)
                {
                    k++;
                    tPntxc[k] = x1;
                    tPntyc[k] = y1;
                    lx++;
                    tPntnt[lx] = tPntnt[jx];
                    tPntx[lx] = tPntx[jx];
                    tPnty[lx] = tPnty[jx];
                    tPntz[lx] = tPntz[jx];
                    lx++;
                    tPntnt[lx] = tPntnt[jx + 1];
                    tPntx[lx] = tPntx[jx + 1];
                    tPnty[lx] = tPnty[jx + 1];
                    tPntz[lx] = tPntz[jx + 1];
                    lx++;
                    tPntnt[lx] = tPntnt[jx + 2];
                    tPntx[lx] = tPntx[jx + 2];
                    tPnty[lx] = tPnty[jx + 2];
                    tPntz[lx] = tPntz[jx + 2];
                    lx++;
                    tPntnt[lx] = tPntnt[jx + 3];
                    tPntx[lx] = tPntx[jx + 3];
                    tPnty[lx] = tPnty[jx + 3];
                    tPntz[lx] = tPntz[jx + 3];
                    if (n > 5000)
                    {
                        // With more than 5000 points, the status bar is refreshed only when k is a
                        // multiple of 500.
                        iPanel = k / 500;
                        jPanel = k - (iPanel * 500);
                        if (jPanel == 0)
                        {
                            panel1.Text = "Wait..Triangle = " + String.Format("{0}", k);
                        }
                    }
                }
            }

            // ktin now counts the entries of unique triangles, four per triangle.
            ktin = lx;
        }

        // Programs for contours
        public static void TinCreate(string fileAdd, int kBorder, double[] xBorder, double[] yBorder,
         int kPntVert, int[] nHeig, double[] xPnt, double[] yPnt, double[] zPnt, out int kSqu, double[] xWork1,
         double[] yWork1, double[] xWork2, double[] yWork2, int[] nDop1, int[] nDop2, int[] nDop3,
         int[] nPik, double[] xPik, double[] yPik, double[] zPik, out int kTriang, int[] nTre,
         double[] xTre, double[] yTre, double[] zTre, int[] nWork1, double[] xAdd, double[] yAdd,
         double[] zAdd, int[] nSour1, int[] nSour2, int[] nSpot, double[] xSpot, double[] ySpot,
         double[] zSpot, double[] xOut, double[] yOut, int[] nWork2, int[] np1, int[] np2,
         double[] xDop, double[] yDop, double[] zDop, int[] nCent, double[] xCent, double[] yCent,
         double[] zCent, double[] xPol, double[] yPol, int[] nWork, double[] xWork, double[] yWork,
         double[] zWork, int[] nParc, double[] xParc, double[] yParc, double[] zParc, double[] pWork,
         double[] rWork, double[] xSel, double[] ySel, int kMaxTre, StatusBarPanel panel1)
        {
            // Runs the full model build and leaves kTriang entries, four per triangle, in
            // nTre/xTre/yTre/zTre. The order matters: DivideArea fills the square bounds
            // (xWork1..yWork2), the per-square ranges (nDop1, nDop2) and the points (nPik..zPik)
            // that TreArea reads. TreArea starts from the triangles left in the *Tre arrays. The
            // other arrays are work space passed through to the helpers, several of them reused by
            // different steps.
            kTriang = 0;
            kSqu = 0;
            DivideArea(kBorder, xBorder, yBorder, kPntVert, nHeig, xPnt, yPnt, zPnt, out kSqu, xWork1,
             yWork1, xWork2, yWork2, nDop1, nDop2, nDop3, nPik, xPik, yPik, zPik, out kTriang,
             nTre, xTre, yTre, zTre, nWork1, xAdd, yAdd, zAdd, nSour1, nSour2, nSpot, xSpot, ySpot, zSpot,
             xOut, yOut, nWork2, np1, np2, xDop, yDop, panel1);

            panel1.Text = "Wait......TIN sorting - 1";
            // TinInBorder works on the triangles from DivideArea, updating kTriang by reference,
            // before TreArea uses them as its starting list.
            TinInBorder(kBorder, xBorder, yBorder, ref kTriang, nTre, xTre, yTre, zTre);
            panel1.Text = "Ready..";

            TreArea(fileAdd, kSqu, xWork1, yWork1, xWork2, yWork2, nDop1, nDop2, nDop3, nPik, xPik, yPik, zPik,
             ref kTriang, ref nTre, ref xTre, ref yTre, ref zTre, nWork1, xDop, yDop, zDop,
             nWork2, xAdd, yAdd, zAdd, nCent, xCent, yCent, zCent, xPol, yPol, nSpot, xSpot, ySpot, zSpot,
             nWork, xWork, yWork, zWork, xOut, yOut, nParc, xParc, yParc, zParc, pWork, rWork,
             xSel, ySel, kMaxTre, panel1);

            panel1.Text = "Wait......TIN sorting - 2";
            // TinInBorder runs again because TreArea has replaced the whole triangle list.
            TinInBorder(kBorder, xBorder, yBorder, ref kTriang, nTre, xTre, yTre, zTre);
            panel1.Text = "Ready..";

            panel1.Text = "Wait......TIN correction";
            // TriangleForm gets the final list and may change kTriang, which the height pass below
            // then uses.
            TriangleForm(ref kTriang, nTre, xTre, yTre, zTre, panel1);
            panel1.Text = "Ready..";

            // Each vertex entry takes the height of the first input point (indices 0..kPntVert)
            // within 0.09 in plan, so vertices on surveyed points carry the measured z. Entries
            // with no such point keep their z.
            double dx, dy, dr;
            for (int jt = 1; jt <= kTriang; jt++)
            {
                for (int jh = 0; jh <= kPntVert; jh++)
                {
                    dx = xTre[jt] - xPnt[jh];
                    dy = yTre[jt] - yPnt[jh];
                    dr = Math.Sqrt(dx * dx + dy * dy);
                    if (dr < 0.09)
                    {
                        zTre[jt] = zPnt[jh];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares contours for display; contour kk uses points k1[kk]..k2[kk] of xg/yg at height
        /// zcon[kk]. Each line is thinned, simplified by NewLine when long, splined by Line_Spl,
        /// thinned again and smoothed by Smooth1, and index contours get label data. Records go to
        /// fileAdd and are then copied to fCurContour, behind a header of hSect and the number of
        /// records actually written. ContourDraw reads that file.
        /// </summary>
        public static void ContToDraw(string fileAdd, string fCurContour, double hSect, int kCont, double[] zcon,
         int[] k1, int[] k2, double[] xg, double[] yg, int[] ntd, double[] xtd, double[] ytd, double[] xnd,
         double[] ynd, double[] xta, double[] yta, double[] xSel, double[] ySel, StatusBarPanel panel1, int nVertex)
        {
            int nt, j, m, ioPnt, kk, n;
            double hMinSect, dX, dY, dr, zhKont, zz, s1, hIzoline, kOut, dOut;
            int m0, ih, jPanel, j1, j2;
            int kCurrCont = 0;
            // This is the minimum spacing, in plan units, between kept vertices in every thinning
            // pass below.
            hMinSect = 0.5;
            nt = 0;
            s1 = 0.0;
            zhKont = s1;
            zz = s1;
            dX = s1;
            dY = s1;
            kk = 0;
            m = m0 = 0;
            dr = 0.0;
            jPanel = j1 = j2 = 0;

            panel1.Text = "Smoothing Contours";

            // The index-contour spacing is ten, five or four times hSect depending on its value;
            // e.g. hSect 0.5 gives 2.0 and hSect 1 gives 5.0. Any other hSect leaves it at 0,
            // and then no contour is labeled.
            hIzoline = 0.0;
            if (hSect == 0.1) hIzoline = 10.0 * hSect;
            if (hSect == 0.2 || hSect == 1 || hSect == 2 || hSect == 10 || hSect == 20) hIzoline = 5 * hSect;
            if (hSect == 0.25 || hSect == 0.5 || hSect == 5 || hSect == 25) hIzoline = 4 * hSect;

            if (File.Exists(fileAdd)) File.Delete(fileAdd);

            FileStream f1 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter f2 = new BinaryWriter(f1);
            try
            {

            for (kk = 1; kk <= kCont; kk++)
            {
                j1 = k1[kk];
                j2 = k2[kk];
                zhKont = zcon[kk];
                // j is the last 0-based index, so j < 2 means fewer than three points and the
                // contour is skipped.
                j = -1;
                for (nt = j1; nt <= j2; nt++)
                {
                    j++;
                    xtd[j] = xg[nt];
                    ytd[j] = yg[nt];
                }

                if (j < 2)
                {
                    continue;
                }

                // Thinning keeps slot 0 and then any point at least hMinSect from the last kept
                // one; e.g. x = 0, 0.3, 0.8, 1.0 keeps only 0 and 0.8.
                m = 0;
                for (nt = 1; nt <= j; nt++)
                {
                    dX = xtd[nt] - xtd[m];
                    dY = ytd[nt] - ytd[m];
                    dr = Math.Sqrt(dX * dX + dY * dY);
                    if (dr < hMinSect)
                    {
                        continue;
                    }
                    m++;
                    xtd[m] = xtd[nt];
                    ytd[m] = ytd[nt];
                }
                j = m;
                if (j < 2) continue;

                ioPnt = 0;
                // Lines with more than five points go through NewLine, which can change j and
                // returns ioPnt points in xSel/ySel. A result below one point drops the contour.
                if (j > 4)
                {
                    NewLine(ref j, xtd, ytd, ntd, xnd, ynd, xta, yta, out ioPnt, xSel, ySel);
                    if (ioPnt < 1) continue;
                }

                // When j is below 5, whether after thinning or after NewLine, the line is copied
                // unchanged into xSel as input for the next step.
                if (j < 5)
                {
                    ioPnt = j;
                    for (nt = 0; nt <= ioPnt; nt++)
                    {
                        xSel[nt] = xtd[nt];
                        ySel[nt] = ytd[nt];
                    }
                }

                // This second thinning pass on xSel is also copied back to xtd, so the record's
                // first polyline is this thinned line, not the original.
                m = 0;
                for (nt = 1; nt <= ioPnt; nt++)
                {
                    dX = xSel[nt] - xSel[m];
                    dY = ySel[nt] - ySel[m];
                    dr = Math.Sqrt(dX * dX + dY * dY);
                    if (dr < hMinSect)
                    {
                        continue;
                    }
                    m++;
                    xSel[m] = xSel[nt];
                    ySel[m] = ySel[nt];
                }
                ioPnt = m;
                j = ioPnt;
                for (nt = 0; nt <= j; nt++)
                {
                    xtd[nt] = xSel[nt];
                    ytd[nt] = ySel[nt];
                }
                if (ioPnt < 2)
                {
                    continue;
                }

                // Line_Spl builds the curve from ioPnt+1 points into xta/yta, with m as its last
                // index.
                Line_Spl(ioPnt, ref xSel, ref ySel, out m, ref xta, ref yta, ref xnd, ref ynd, nVertex);
                if (m < 2)
                {
                    continue;
                }

                // Curve thinning keeps every point at least hMinSect from the last kept one and
                // always tries the final point. The final point is dropped only when it lies
                // within 0.003 of the last kept one, so the curve never ends on two near-identical
                // vertices.
                m0 = 0;
                for (nt = 1; nt <= m; nt++)
                {
                    dX = xta[nt] - xta[m0];
                    dY = yta[nt] - yta[m0];
                    dr = Math.Sqrt(dX * dX + dY * dY);
                    if (!(dr < hMinSect) || nt >= m)
                    {
                        if (dr < 0.003 && nt == m)
                        {
                            continue;
                        }
                        m0++;
                        xta[m0] = xta[nt];
                        yta[m0] = yta[nt];
                    }
                }
                m = m0;

                // Smooth1 gets the thinned line xtd (last index j) and the curve xta (last index
                // m).
                Smooth1(hSect, j, xtd, ytd, m, xta, yta);
                zz = 0.0;
                s1 = 0.0;
                ih = 0;
                ioPnt = 0;
                dr = 0.0;
                kOut = 0.0;
                dOut = 0.0;
                // Only index contours are labeled. With hIzoline 2.0, zhKont 6.0 gives n = 3 and
                // dX = 0, so CoordInscr is called. zhKont 7.0 gives 3.50001, which rounds to 4, so
                // dX = -1 and there is no label.
                n = hIzoline > 0 ? Convert.ToInt32(zhKont / hIzoline + 0.00001) : 0;
                dX = zhKont - n * hIzoline;
                if (hIzoline > 0 && Math.Abs(dX) < 0.01)
                {
                    // CoordInscr's dr, kOut and dOut become the record's zz, s1 and dOut.
                    // Unlabeled contours keep all three at 0, which ContourDraw takes as no label.
                    CoordInscr(m, xta, yta, out dr, out kOut, out dOut, out ih, out ioPnt);
                    zz = dr;
                    s1 = kOut;
                    n = Convert.ToInt32(zhKont + 0.000001);
                }

                kCurrCont++;
                // Record layout shared with ContourDraw: int j, j+1 line pairs, then zhKont, dOut,
                // zz and s1 as doubles, ih and ioPnt as ints, then int m and m+1 curve pairs.
                f2.Write(j);
                for (nt = 0; nt <= j; nt++)
                {
                    f2.Write(xtd[nt]);
                    f2.Write(ytd[nt]);
                }
                f2.Write(zhKont);
                f2.Write(dOut);
                f2.Write(zz);
                f2.Write(s1);
                f2.Write(ih);
                f2.Write(ioPnt);
                f2.Write(m);
                for (nt = 0; nt <= m; nt++)
                {
                    f2.Write(xta[nt]);
                    f2.Write(yta[nt]);
                }
            }

            }
            finally
            {
                f2.Close();
                f1.Close();
            }

            // With no usable contours the method returns before touching fCurContour, so an older
            // contour file stays on disk.
            if (kCurrCont == 0)
            {
                return;
            }

            // kCont is a value parameter, so this sets only the count used for the header and the
            // copy loop; the caller's value is unchanged.
            kCont = kCurrCont;

            if (File.Exists(fCurContour)) File.Delete(fCurContour);

            // fCurContour is written only after fileAdd is complete, starting with hSect and the
            // record count.
            FileStream f1A = new FileStream(fCurContour, FileMode.CreateNew);
            BinaryWriter f1B = new BinaryWriter(f1A);

            f1B.Write(hSect);
            f1B.Write(kCont);

            FileStream f12 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader f22 = new BinaryReader(f12);
            try
            {
                for (int kp = 1; kp <= kCont; kp++)
                {
                    j = f22.ReadInt32();
                    for (nt = 0; nt <= j; nt++)
                    {
                        xtd[nt] = f22.ReadDouble();
                        ytd[nt] = f22.ReadDouble();
                    }
                    zhKont = f22.ReadDouble();
                    dOut = f22.ReadDouble();
                    zz = f22.ReadDouble();
                    s1 = f22.ReadDouble();
                    ih = f22.ReadInt32();
                    ioPnt = f22.ReadInt32();
                    m = f22.ReadInt32();
                    for (nt = 0; nt <= m; nt++)
                    {
                        xta[nt] = f22.ReadDouble();
                        yta[nt] = f22.ReadDouble();
                    }

                    f1B.Write(j);
                    for (nt = 0; nt <= j; nt++)
                    {
                        f1B.Write(xtd[nt]);
                        f1B.Write(ytd[nt]);
                    }
                    f1B.Write(zhKont);
                    f1B.Write(dOut);
                    f1B.Write(zz);
                    f1B.Write(s1);
                    f1B.Write(ih);
                    f1B.Write(ioPnt);
                    f1B.Write(m);
                    for (nt = 0; nt <= m; nt++)
                    {
                        f1B.Write(xta[nt]);
                        f1B.Write(yta[nt]);
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("The Read operation failed as expected.");
            }
            finally
            {
                f1B.Close();
                f1A.Close();
                f22.Close();
                f12.Close();
            }
        }

        /// <summary>
        /// Paints the contours stored by ContToDraw on the paint event's Graphics. Each record's
        /// curve is drawn as Sienna segments, and records with a nonzero label position get their
        /// height as text. xDop/yDop and xOut/yOut are caller buffers that must hold the largest
        /// line and curve in the file. Nothing is drawn when fCurContour does not exist.
        /// </summary>
        public static void ContourDraw(System.Windows.Forms.PaintEventArgs e, string fCurContour, double[] xDop,
         double[] yDop, double[] xOut, double[] yOut, double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
        {
            Graphics g1 = e.Graphics;
            int nt, m, j1, j2, jx, jy, lx, ly;
            int kCont = 0;
            double zhKont, zz, s1, x0, y0;
            int kCurve;
            String scon = "";

            jx = 0;
            double dZero = 0.0;
            zz = dZero;
            s1 = dZero;
            x0 = dZero;
            y0 = dZero;

            int iZero = 0;
            ly = iZero;
            lx = iZero;
            jy = iZero;
            jx = iZero;

            if (!File.Exists(fCurContour))
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            Pen redPen = new Pen(Color.Sienna);

            FileStream f1 = new FileStream(fCurContour, FileMode.Open, FileAccess.Read);
            BinaryReader f2 = new BinaryReader(f1);

            try
            {
                // The hSect header is not needed for drawing and is skipped.
                f2.ReadDouble();
                kCont = f2.ReadInt32();

                for (int kp = 1; kp <= kCont; kp++)
                {
                    jx = f2.ReadInt32();
                    for (nt = 0; nt <= jx; nt++)
                    {
                        xDop[nt] = f2.ReadDouble();
                        yDop[nt] = f2.ReadDouble();
                    }
                    // Fields are read in ContToDraw's order, so zz holds the value written as dOut
                    // (the label angle), and x0/y0 hold the values written as zz and s1 (the label
                    // position). j1 and j2 are read only to keep the stream aligned.
                    zhKont = f2.ReadDouble();
                    zz = f2.ReadDouble();
                    x0 = f2.ReadDouble();
                    y0 = f2.ReadDouble();
                    j1 = f2.ReadInt32();
                    j2 = f2.ReadInt32();
                    m = f2.ReadInt32();
                    for (nt = 0; nt <= m; nt++)
                    {
                        xOut[nt] = f2.ReadDouble();
                        yOut[nt] = f2.ReadDouble();
                    }

                    // Only the smoothed curve in xOut is drawn. A segment is skipped when either
                    // end comes back from XYtoWIN as (0, 0).
                    for (kCurve = 1; kCurve <= m; kCurve++)
                    {
                        XYtoWIN(xOut[kCurve - 1], yOut[kCurve - 1], scaleWin, xBeg, yBeg, xWin, yWin, out jx, out jy);
                        if (jx == 0 && jy == 0)
                        {
                            continue;
                        }

                        XYtoWIN(xOut[kCurve], yOut[kCurve], scaleWin, xBeg, yBeg, xWin, yWin, out lx, out ly);
                        if (lx == 0 && ly == 0)
                        {
                            continue;
                        }

                        g1.DrawLine(redPen, jx, jy, lx, ly);
                    }

                    // A zero x or y means no label. The continue below moves to the next contour
                    // when the label point maps to (0, 0).
                    if (x0 != 0 && y0 != 0)
                    {
                        SolidBrush redBrush = new SolidBrush(Color.Sienna);

                        XYtoWIN(x0, y0, scaleWin, xBeg, yBeg, xWin, yWin, out jx, out jy);
                        if (jx == 0 && jy == 0)
                        {
                            redBrush.Dispose();
                            continue;
                        }

                        // The angle passed to ContourText is 360 minus RadGrad's result. The text
                        // is the height rounded by Convert.ToInt32: to nearest, with halves going
                        // to even.
                        nt = RadGrad(zz);
                        nt = 360 - nt;
                        kCurve = Convert.ToInt32(zhKont);
                        scon = String.Format("{0}", kCurve);
                        ContourText(e, scon, jx, jy, 7, nt, redBrush, 1, 2);
                        redBrush.Dispose();
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("The Read operation failed as expected.");
            }
            finally
            {
                f2.Close();
                f1.Close();
                redPen.Dispose();
            }
        }

        /// <summary>
        /// Samples both surfaces at grid-cell centres. At each centre, the first containing
        /// triangle of each surface gives a height through Treyg, and a height of exactly 0.0 is
        /// treated as no triangle found. Centres where the heights differ by at least tolerance are
        /// stored from index 0 with the signed difference zTre − zTin. kPoint is the last index
        /// used, or -1 when none qualify.
        /// </summary>
        public static void TinTreCompare(double tolerance, int kx, double[] xGrid, int ky, double[] yGrid,
         int kTin, double[] xTin, double[] yTin, double[] zTin, int kTre, double[] xTre, double[] yTre,
         double[] zTre, out int kPoint, double[] xPoint, double[] yPoint, double[] dzPnt)
        {
            int nt, m, iPanel, mTre;
            double xGr, yGr, zGrTin, zGrTre, dz;
            double[] px = new double[5];
            double[] py = new double[5];
            double[] pz = new double[5];

            kPoint = -1;
            iPanel = -1;
            for (int jy = 2; jy <= ky; jy++)
            {
                // Each centre lies midway between neighbouring grid lines; e.g. lines at 10 and 12
                // give 11.
                yGr = 0.5 * (yGrid[jy - 1] + yGrid[jy]);
                for (int jx = 2; jx <= kx; jx++)
                {
                    xGr = 0.5 * (xGrid[jx - 1] + xGrid[jx]);
                    zGrTin = 0.0;
                    // The TIN is read four entries per triangle, and in_out gets the four slots
                    // with a count of 3.
                    mTre = kTin / 4;
                    m = -3;
                    for (int km = 1; km <= mTre; km++)
                    {
                        m = m + 4;
                        px[0] = xTin[m];
                        py[0] = yTin[m];
                        pz[0] = zTin[m];
                        px[1] = xTin[m + 1];
                        py[1] = yTin[m + 1];
                        pz[1] = zTin[m + 1];
                        px[2] = xTin[m + 2];
                        py[2] = yTin[m + 2];
                        pz[2] = zTin[m + 2];
                        px[3] = xTin[m + 3];
                        py[3] = yTin[m + 3];
                        pz[3] = zTin[m + 3];
                        nt = in_out(3, ref px, ref py, xGr, yGr);
                        if (nt > 0)
                        {
                            Treyg(px, py, pz, xGr, yGr, out zGrTin);
                            if (zGrTin != 0.0)
                            {
                                break;
                            }
                        }
                    }
                    // Without a TIN height, the Tre surface is not searched at all.
                    if (zGrTin == 0.0)
                    {
                        continue;
                    }

                    zGrTre = 0.0;
                    mTre = kTre / 4;
                    m = -3;
                    for (int km = 1; km <= mTre; km++)
                    {
                        m = m + 4;
                        px[0] = xTre[m];
                        py[0] = yTre[m];
                        pz[0] = zTre[m];
                        px[1] = xTre[m + 1];
                        py[1] = yTre[m + 1];
                        pz[1] = zTre[m + 1];
                        px[2] = xTre[m + 2];
                        py[2] = yTre[m + 2];
                        pz[2] = zTre[m + 2];
                        px[3] = xTre[m + 3];
                        py[3] = yTre[m + 3];
                        pz[3] = zTre[m + 3];
                        nt = in_out(3, ref px, ref py, xGr, yGr);
                        if (nt > 0)
                        {
                            Treyg(px, py, pz, xGr, yGr, out zGrTre);
                            if (zGrTre != 0.0)
                            {
                                break;
                            }
                        }
                    }
                    if (zGrTin == 0.0 || zGrTre == 0.0)
                    {
                        continue;
                    }

                    // E.g. with tolerance 0.05, heights 101.20 and 101.23 differ by 0.03 and are
                    // skipped, while TIN 101.20 and Tre 100.90 store -0.30.
                    dz = Math.Abs(zGrTre - zGrTin);
                    if (dz < tolerance)
                    {
                        continue;
                    }

                    iPanel++;
                    xPoint[iPanel] = xGr;
                    yPoint[iPanel] = yGr;
                    dzPnt[iPanel] = zGrTre - zGrTin;
                }
            }
            kPoint = iPanel;
        }

        /// <summary>
        /// Builds one point set that prefers Tre. First it adds every Tre entry not within 0.003 of
        /// an already kept point, then each TIN point lying outside every Tre triangle, using the
        /// same duplicate test. Output starts at index 0 and kPoint is the last index, or -1 when
        /// kTre is below 4 (less than one triangle).
        /// </summary>
        public static void MergePoints(int kTin, double[] xTin, double[] yTin, double[] zTin,
         int kTre, double[] xTre, double[] yTre, double[] zTre, out int kPoint, double[] xPoint,
         double[] yPoint, double[] zPoint)
        {
            int m, km, mTre, im, flag, mt;
            double dx, dy, dr;
            double[] px = new double[5];
            double[] py = new double[5];
            double[] pz = new double[5];

            kPoint = -1;
            if (kTre < 4) return;

            m = 0;
            // Slot 0 is seeded with the first Tre entry, so the loop from ji = 1 finds it as a
            // duplicate and moves on to the rest.
            xPoint[m] = xTre[1];
            yPoint[m] = yTre[1];
            zPoint[m] = zTre[1];
            for (int ji = 1; ji <= kTre; ji++)
            {
                flag = 0;
                for (int jy = 0; jy <= m; jy++)
                {
                    dx = xTre[ji] - xPoint[jy];
                    dy = yTre[ji] - yPoint[jy];
                    dr = Math.Sqrt(dx * dx + dy * dy);
                    if (dr < 0.003)
                    {
                        flag++;
                        break;
                    }
                }
                if (flag <= 0)
                {
                    m++;
                    xPoint[m] = xTre[ji];
                    yPoint[m] = yTre[ji];
                    zPoint[m] = zTre[ji];
                }
            }

            mTre = kTre / 4;
            mt = -3;
            // TIN points are walked one by one over 1..kTin, not per triangle. Each is tested
            // against every Tre triangle, and the search stops at the first positive InOut result.
            for (int jt = 1; jt <= kTin; jt++)
            {
                flag = 0;
                mt = -3;
                for (km = 1; km <= mTre; km++)
                {
                    mt = mt + 4;
                    px[0] = xTre[mt];
                    py[0] = yTre[mt];
                    pz[0] = zTre[mt];
                    px[1] = xTre[mt + 1];
                    py[1] = yTre[mt + 1];
                    pz[1] = zTre[mt + 1];
                    px[2] = xTre[mt + 2];
                    py[2] = yTre[mt + 2];
                    pz[2] = zTre[mt + 2];
                    px[3] = xTre[mt + 3];
                    py[3] = yTre[mt + 3];
                    pz[3] = zTre[mt + 3];
                    flag = InOut(3, ref px, ref py, xTin[jt], yTin[jt]);
                    if (flag > 0)
                    {
                        break;
                    }
                }
                // The point is kept only when the search ends with flag 0: no triangle gave a
                // positive result and the last test gave 0.
                if (flag == 0)
                {
                    flag = 0;
                    for (im = 0; im <= m; im++)
                    {
                        dx = xTin[jt] - xPoint[im];
                        dy = yTin[jt] - yPoint[im];
                        dr = Math.Sqrt(dx * dx + dy * dy);
                        if (dr < 0.003)
                        {
                            flag++;
                            break;
                        }
                    }
                    if (flag <= 0)
                    {
                        m++;
                        xPoint[m] = xTin[jt];
                        yPoint[m] = yTin[jt];
                        zPoint[m] = zTin[jt];
                    }
                }
            }
            kPoint = m;
        }

        /// <summary>
        /// Suggests a grid step, a contour interval and a comparison tolerance from the boundary
        /// area and the height range of the Tre entries.
        /// </summary>
        public static void GridAttribute(int kBord, double[] xBord, double[] yBord, int kTre, double[] zTre,
         out double shagGrid, out double hIzoline, out double tolGrid)
        {
            shagGrid = 3.0;
            hIzoline = 0.1;
            double square = 0.0;

            int kPnt = kTre / 4;
            PolyArea(kBord, xBord, yBord, out square);

            // The step is half the side of a square with the average triangle area, rounded by
            // Convert.ToInt32 with halves going to even. Area 10000 with 400 triangles gives
            // 0.5·√25 = 2.5, which becomes 2. Values below 1 are first set to 1.5, which becomes
            // 2, while values from 1 up to 1.5 round to 1.
            if (kPnt > 0)
                shagGrid = 0.5 * Math.Sqrt(square / kPnt);
            if (shagGrid < 1) shagGrid = 1.5;

            int it = Convert.ToInt32(shagGrid);
            shagGrid = 1.0 * it;
            if (it == 0) shagGrid = 1;

            double zMin = 9.9999999e6;
            double zMax = -9.9999999e6;
            double z1;
            for (int jt = 1; jt <= kTre; jt++)
            {
                if (zTre[jt] < zMin) zMin = zTre[jt];
                if (zTre[jt] > zMax) zMax = zTre[jt];
            }

            // The contour interval depends on the height range: up to 2 gives 0.1, up to 5 gives
            // 0.2, up to 10 gives 0.5, and more gives 1. E.g. a range of 7.3 gives 0.5 and a
            // tolerance of 0.05.
            z1 = zMax - zMin;
            if (z1 <= 2) hIzoline = 0.1;
            if (z1 > 2 && z1 <= 5) hIzoline = 0.2;
            if (z1 > 5 && z1 <= 10) hIzoline = 0.5;
            if (z1 > 10) hIzoline = 1;

            tolGrid = 0.1 * hIzoline;
        }

        /// <summary>
        /// Sums cut and fill as prisms: each grid point stands for a square cell of side shagGrid,
        /// so its volume is shagGrid² × dz. Negative differences go to VolMinus, which is therefore
        /// zero or negative, and positive ones go to VolPlus; zero differences go to neither.
        /// dzGrid is read from index 0 to kPntGrid. E.g. a step of 2 and dz -0.3 add -1.2 to
        /// VolMinus.
        /// </summary>
        public static void Volume(double shagGrid, int kPntGrid, double[] dzGrid,
         out double VolMinus, out double VolPlus)
        {
            VolMinus = VolPlus = 0.0;
            double a1 = shagGrid * shagGrid;

            for (int ig = 0; ig <= kPntGrid; ig++)
            {
                if (dzGrid[ig] < 0.0)
                {
                    double z1 = a1 * dzGrid[ig];
                    VolMinus = VolMinus + z1;
                }
                if (dzGrid[ig] > 0.0)
                {
                    double z2 = a1 * dzGrid[ig];
                    VolPlus = VolPlus + z2;
                }
            }
        }
    }
}
