/*
 * Static helpers of MiningGeometry for map lines and points. One method writes a table of
 * line-symbol attributes to a binary file, and another rebuilds a line-item file from a pixel file
 * minus its last record. ClipLine cuts a polyline by a polygon into pieces held in flat coordinate
 * arrays indexed by k1/k2. The rest converts a radian angle to whole degrees, draws rotated text
 * on a print page, draws survey points with symbols, names or elevations, and picks the point
 * nearest a given position. The binary methods depend on exact field order, so writers and readers
 * of those files must change together.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace MyMining
{
    partial class MiningGeometry
    {
        #region 4. SYMBOLS

        #region 4.6. SYMBOL LINE

        /// <summary>
        /// Replaces fileSymbLine with a binary table: the count kSymbLine and hSymbLine as two
        /// Int32 values, then one record per symbol for indexes 1..kSymbLine. Every array therefore
        /// needs at least kSymbLine + 1 elements, and element 0 is never written. Each record holds
        /// 27 fields in the order below; strings are length-prefixed by BinaryWriter and hInscr is
        /// an 8-byte double. Any reader must take the fields in this same order. With kSymbLine = 0
        /// the file holds just the two header integers.
        /// </summary>
        public static void LineSymbolKeep(
            string fileSymbLine,
            int kSymbLine, int hSymbLine,
            string[] sSymbLine,
            int[] x1Line, int[] y1Line, int[] x2Line, int[] y2Line, int[] xDescr, int[] yDescr,
            int[] x1Dens, int[] y1Dens, int[] x1Sign, int[] y1Sign, int[] x2Sign, int[] y2Sign,
            int[] n1Sign, int[] n2Sign, int[] iStyle1, int[] iStyle2, int[] iWidth1, int[] iWidth2,
            int[] nColLine, int[] nItem, int[] itemLoc, int[] nBaseSymb,
            string[] sInscr, double[] hInscr, int[] iColInscr, int[] iDensity
            )
        //symbol.line file formation 
        {
            // The old file is removed first because FileMode.CreateNew throws if the file still
            // exists.
            if (File.Exists(fileSymbLine))
            {
                File.Delete(fileSymbLine);
            }
            FileStream fsymbLine = new FileStream(fileSymbLine, FileMode.CreateNew);
            BinaryWriter wsymbLine = new BinaryWriter(fsymbLine);
            
            wsymbLine.Write(kSymbLine);
            wsymbLine.Write(hSymbLine);
            for (int i = 1; i <= kSymbLine; i++)
            {
                wsymbLine.Write(sSymbLine[i]);
                wsymbLine.Write(x1Line[i]);
                wsymbLine.Write(y1Line[i]);
                wsymbLine.Write(x2Line[i]);
                wsymbLine.Write(y2Line[i]);
                wsymbLine.Write(xDescr[i]);
                wsymbLine.Write(yDescr[i]);

                wsymbLine.Write(x1Dens[i]);
                wsymbLine.Write(y1Dens[i]);
                wsymbLine.Write(x1Sign[i]);
                wsymbLine.Write(y1Sign[i]);
                wsymbLine.Write(x2Sign[i]);
                wsymbLine.Write(y2Sign[i]);
                wsymbLine.Write(n1Sign[i]);
                wsymbLine.Write(n2Sign[i]);

                wsymbLine.Write(iStyle1[i]);
                wsymbLine.Write(iStyle2[i]);
                wsymbLine.Write(iWidth1[i]);
                wsymbLine.Write(iWidth2[i]);
                wsymbLine.Write(nColLine[i]);
                wsymbLine.Write(nItem[i]);
                wsymbLine.Write(itemLoc[i]);
                wsymbLine.Write(nBaseSymb[i]);
                wsymbLine.Write(sInscr[i]);
                wsymbLine.Write(hInscr[i]);
                wsymbLine.Write(iColInscr[i]);
                wsymbLine.Write(iDensity[i]);
            }
            // Closing the writer first flushes its buffered data into the stream before the stream
            // itself is closed.
            wsymbLine.Close();
            fsymbLine.Close();
        }

        /// <summary>
        /// Drops the last of kItemLine items. With one item or none, fitemLine is deleted and
        /// kItemLine becomes 0. Otherwise, when fLinePixel exists, fitemLine is rewritten from the
        /// first kItemLine - 1 records of fLinePixel, and kItemLine is lowered by one. If
        /// fLinePixel is missing, neither the file nor the count changes. Records are copied field
        /// by field, so the layout read here must match the one the pixel file was written with.
        /// </summary>
        public static void LastLineItem(ref int kItemLine, string fitemLine, string fLinePixel)
        //last item deletion in file fitemLine
        //and corresponding record deletion in file fLinePixel
        {
            int kItemLin;
            string lineName = "";
            string sName = "";
            int iNover;
            double xAng, yAng;
            int x1, y1;
            int k, kOver, kAngl, iAngl;

            // Working on a copy leaves the ref count untouched until the copying has run.
            kItemLin = kItemLine;
            // With one item or none there is nothing to keep, so the item file is removed without
            // reading the pixel file.
            if (kItemLin <= 1)
            {
                if (File.Exists(fitemLine)) { File.Delete(fitemLine); }
                kItemLine = 0;
                return;
            }

            if (System.IO.File.Exists(fLinePixel))
            {
                // The count is cut before the loop so every record except the last is copied; for
                // kItemLine = 5, records 1..4 are copied.
                kItemLin -= 1;
                if (File.Exists(fitemLine)) { File.Delete(fitemLine); }

                FileStream fitemLin = new FileStream(fitemLine, FileMode.CreateNew);
                BinaryWriter witemLin = new BinaryWriter(fitemLin);
                // The two paths must differ, since fitemLine is deleted and recreated before
                // fLinePixel is opened.
                FileStream fLinPix = new FileStream(fLinePixel, FileMode.Open, FileAccess.Read);
                BinaryReader rLinPix = new BinaryReader(fLinPix);

                try
                {
                    for (int i = 1; i <= kItemLin; i++)
                    {
                        // Every record starts with a name and the count kOver. What follows
                        // depends on kOver, and with a negative kOver the record ends here.
                        sName = rLinPix.ReadString();
                        kOver = rLinPix.ReadInt32();
                        witemLin.Write(sName);
                        witemLin.Write(kOver);
                        // For kOver == 0 the record holds two doubles and two integers, then kAngl
                        // triples of integers. When kAngl <= 0, only the count is copied.
                        if (kOver == 0)
                        {
                            xAng = rLinPix.ReadDouble();
                            yAng = rLinPix.ReadDouble();
                            x1 = rLinPix.ReadInt32();
                            y1 = rLinPix.ReadInt32();
                            witemLin.Write(xAng);
                            witemLin.Write(yAng);
                            witemLin.Write(x1);
                            witemLin.Write(y1);

                            kAngl = rLinPix.ReadInt32();
                            witemLin.Write(kAngl);
                            if (kAngl > 0)
                            {
                                for (int j = 1; j <= kAngl; j++)
                                {
                                    iAngl = rLinPix.ReadInt32();
                                    iNover = rLinPix.ReadInt32();
                                    k = rLinPix.ReadInt32();
                                    witemLin.Write(iAngl);
                                    witemLin.Write(iNover);
                                    witemLin.Write(k);
                                }
                            }
                        }

                        // For kOver > 0 the record holds a fixed tail: two integers, a second
                        // name, two doubles and two integers.
                        if (kOver > 0)
                        {
                            k = rLinPix.ReadInt32();
                            iNover = rLinPix.ReadInt32();
                            lineName = rLinPix.ReadString();
                            xAng = rLinPix.ReadDouble();
                            yAng = rLinPix.ReadDouble();
                            x1 = rLinPix.ReadInt32();
                            y1 = rLinPix.ReadInt32();
                            witemLin.Write(k);
                            witemLin.Write(iNover);
                            witemLin.Write(lineName);
                            witemLin.Write(xAng);
                            witemLin.Write(yAng);
                            witemLin.Write(x1);
                            witemLin.Write(y1);
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                // The catch swallows the exception, so both files are closed on either path.
                rLinPix.Close();
                fLinPix.Close();
                witemLin.Close();
                fitemLin.Close();
                kItemLine = kItemLin;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Cuts the polyline x[0..k], y[0..k] by the polygon xp, yp and returns the kept parts as a
        /// flat list. Piece p runs from xl[k1[p]] to xl[k2[p]] (likewise yl) for p = 0..kl, and kl
        /// = -1 means nothing was kept or a size check failed. Points of consecutive pieces sit
        /// back to back, so k1[p] = k2[p - 1] + 1. A positive rad selects a vertex mode that keeps
        /// runs of inside vertices. Otherwise, crossings of each segment with polygon edges are
        /// found, and sub-spans are kept when their midpoint is inside.
        /// </summary>
        public static void ClipLine(
            int kp, double[] xp, double[] yp, int k, double[] x, double[] y, 
            double rad, double xrd, double yrd, out int kl, 
            int[] k1, int[] k2, double[] xl, double[] yl,
            int[] ind, double[] xr, double[] yr)
        //clip line by polygon
        //Input:
        //kp -polygon vertex number
        //xp,yp - polygon coordinates
        //k - broken line vertex number
        //x,y - broken line vertex coordinates
        //rad - the radius for one point search
        //xrd,yrd -point on the plane coordinates
        //Output:
        //kl - broken line vertex number
        //k1,k2 - indexes of line vertex, which are in polygon
        //xl,yl - coordinates of broken line vertex, which are in polygon
        //###arrays are increasing###
        // ind[] - number of binded broken line section
        // xr,yr - point's coordinates
        {
            double x1, y1, x2, y2, x3, y3, x4, y4, xin, yin, xt, yt, xtr, ytr;
            int n, m, md, md0, kT, j, k3, k4, kBeg, kEnd;
            // Per-segment scratch for crossing points and their distances from the segment start;
            // one segment can hold at most 200 crossings.
            double[] xtlin = new double[200];
            double[] ytlin = new double[200];
            double[] dst1 = new double[200];
            xin = yin = xtr = ytr = 0;
            kl = -1;
            // k3 is the last filled index of xl/yl, shared by every piece, so pieces never overlap
            // in storage.
            k3 = -1;
            // i starts high and is passed through doubleArray and intArray for each array. The
            // value it comes back with, less 2, is the limit that k is checked against.
            int i = 999999;
            MiningGeometry.doubleArray(x, ref i); MiningGeometry.doubleArray(y, ref i);
            MiningGeometry.doubleArray(xl, ref i); MiningGeometry.doubleArray(yl, ref i);
            MiningGeometry.doubleArray(xr, ref i); MiningGeometry.doubleArray(yr, ref i);
            MiningGeometry.intArray(ind, ref i);
            i -= 2;
            // If k exceeds that limit, a message is shown and kl = -1 is returned before any
            // output array is written.
            if (k > i)
            {
                MessageBox.Show("Index array ClipLine");
                kl = -1;
                return;
            }

            // The limit for the piece index j is taken separately, from k1 and k2.
            i = 999999;
            MiningGeometry.intArray(k1, ref i); MiningGeometry.intArray(k2, ref i);
            i -= 2;
            // j is the index of the last closed piece and n the last point index of the open
            // piece, both -1 when none. A piece is recorded with k2 = k1 + n, so n is its point
            // count minus one.
            n = -1;
            j = -1;
            // Vertex mode: in_out classifies each vertex, and the code reads 0 as outside and
            // above 0 as inside. A run of inside vertices is stored together with the outside
            // vertex before it and the one after it, so each piece reaches just past the boundary.
            // For vertices 0..3 being outside, in, in, outside, this gives xl[0..3] = vertices
            // 0..3, k1[0] = 0, k2[0] = 3 and kl = 0.
            if (rad > 0)
            {
                for (m = 0; m <= k; m++)
                {
                    kT = in_out(kp, ref xp, ref yp, x[m], y[m]);
                    if (kT == 0)
                    {
                        // An outside vertex that follows an open piece is appended and closes it.
                        if (n >= 0)
                        {
                            n += 1;
                            k3 += 1;
                            xl[k3] = x[m];
                            yl[k3] = y[m];
                            j += 1;
                            if (j > i)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }
                            if (j == 0)
                            {
                                k1[j] = 0; k2[j] = n;
                            }
                            if (j > 0)
                            {
                                k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                            }
                        }
                        n = -1;
                    }
                    if (kT > 0)//inside
                    {
                        // The first inside vertex of a run pulls in the vertex before it, unless
                        // the line starts inside (m == 0).
                        if (n < 0 && m > 0)
                        {
                            n += 1;
                            k3 += 1;
                            xl[k3] = x[m - 1];
                            yl[k3] = y[m - 1];
                        }
                        n += 1;
                        k3 += 1;
                        xl[k3] = x[m]; yl[k3] = y[m];
                    }
                }
                // A piece still open at the last vertex is closed here, but only when it has at
                // least two points (n > 0).
                if (n > 0)
                {
                    j += 1;
                    if (j > i)
                    {
                        MessageBox.Show("Index array ClipLine");
                        kl = -1;
                        return;
                    }
                    if (j == 0)
                    { k1[j] = 0;
                        k2[j] = n;
                    }
                    if (j > 0)
                    {
                        k1[j] = k2[j - 1] + 1;
                        k2[j] = k1[j] + n;
                    }
                }
                n = -1;
                kl = j;
                return;
            }


            // Crossing mode: segment m (vertex m - 1 to m) is tested against each polygon edge
            // xp[md - 1]..xp[md] for md = 1..kp. The closing edge is therefore only tested when
            // the caller repeats the first polygon vertex at index kp. Each crossing is appended
            // to ind/xr/yr with its segment number, and k4 ends as the last crossing index, or -1
            // if there is none.
            k4 = -1;
            for (m = 1; m <= k; m++)
            {
                x1 = x[m - 1]; y1 = y[m - 1]; x2 = x[m]; y2 = y[m];
                for (md = 1; md <= kp; md++)
                {
                    x3 = xp[md - 1]; y3 = yp[md - 1]; x4 = xp[md]; y4 = yp[md]; md0 = 1;
                    // md0 is set to 1 before each call because TwoLine takes it by ref.
                    TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out xin, out yin, ref md0);
                    // The code takes a result with both coordinates nonzero as a crossing.
                    if (xin != 0 && yin != 0)
                    {
                        k4 += 1;
                        ind[k4] = m;
                        xr[k4] = xin;
                        yr[k4] = yin;
                    }
                }
            }//m

            // Without crossings, all vertices outside returns with kl = -1, and all vertices
            // inside returns the whole line as the single piece 0..k. A mixed classification falls
            // through to the segment loop.
            if (k4 < 0)
            {
                md0 = 0;
                kT = 0;
                for (m = 0; m <= k; m++)
                {
                    md = in_out(kp, ref xp, ref yp, x[m], y[m]);
                    if (md == 0)
                    {
                        md0 += 1;
                    }
                    if (md > 0)
                    {
                        kT += 1;
                    }
                }
                if (md0 > 0 && kT == 0)
                {
                    return;
                }
                else if (md0 == 0 && kT > 0)
                {
                    kl = 0;
                    k1[0] = 0;
                    k2[0] = k;
                    for (m = 0; m <= k; m++)
                    {
                        xl[m] = x[m]; yl[m] = y[m];
                    }
                    return;
                }
            }

            // Segment loop: the crossings of segment m are copied out of the global list, then the
            // segment is handled by where its two ends lie. Kept spans join the open piece or form
            // their own piece, as each case below decides.
            n = -1;
            j = -1;
            for (m = 1; m <= k; m++)
            {
                x1 = x[m - 1]; y1 = y[m - 1]; x2 = x[m]; y2 = y[m];
                // md ends as the last index of this segment's crossings in xtlin/ytlin, or -1 when
                // there are none.
                md = -1;
                for (md0 = 0; md0 <= k4; md0++)//set points
                {
                    if (ind[md0] == m)
                    {
                        md += 1;
                        xtlin[md] = xr[md0];
                        ytlin[md] = yr[md0];
                        xt = xr[md0] - x1; yt = yr[md0] - y1;
                        dst1[md] = Math.Sqrt(xt * xt + yt * yt);
                    }
                }
                // With two or more crossings, OrderPnt is given their distances dst1 from the
                // segment start. The code below treats xtlin[0..md] as running from the start
                // toward the end of the segment.
                if (md > 0)
                {
                    OrderPnt(md, ref xtlin, ref ytlin, ref dst1);//from 0 to md
                }
                
                kBeg = in_out(kp, ref xp, ref yp, x1, y1); // 1st pnt position
                kEnd = in_out(kp, ref xp, ref yp, x2, y2); // last pnt position
                
                // Both ends inside. No crossing, or a single one (md == 0), keeps the whole
                // segment as its own two-point piece, so neighbouring inside segments become
                // separate pieces. With md > 0, the md + 2 spans start-c0, c0-c1 ... c_md-end are
                // tested by their midpoint. Kept spans join the open piece, and an outside
                // midpoint closes it. For md = 1 with the middle span outside, start-c0 becomes a
                // piece and c1-end stays open for the next segment or the final close.
                if (kBeg > 0 && kEnd > 0)//both points are inside the polygon 
                {
                    if (md <= 0)
                    {
                        n += 1;
                        k3 += 1;
                        xl[k3] = x1; yl[k3] = y1;
                        n += 1;
                        k3 += 1;
                        xl[k3] = x2; yl[k3] = y2;
                        j += 1;
                        if (j > i)
                        {
                            MessageBox.Show("Index array ClipLine");
                            kl = -1;
                            return;
                        }
                        if (j == 0)
                        {
                            k1[j] = 0; k2[j] = n;
                        }
                        if (j > 0)
                        {
                            k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                        }
                        n = -1;
                    }
                    if (md > 0)
                    {
                        // Each span writes both of its ends, so a crossing shared by two kept
                        // spans appears twice in xl/yl.
                        for (md0 = 0; md0 <= md + 1; md0++)
                        {
                            // xtr, ytr is the midpoint of the span under test: start to c0,
                            // c_(md0-1) to c_md0, or the last crossing to the end. For example,
                            // start (0, 0) and c0 (4, 2) give (2, 1).
                            if (md0 == 0)
                            {
                                xtr = 0.5 * (x1 + xtlin[md0]); ytr = 0.5 * (y1 + ytlin[md0]);
                            }
                            if (md0 > 0 && md0 <= md)
                            {
                                xtr = 0.5 * (xtlin[md0 - 1] + xtlin[md0]);
                                ytr = 0.5 * (ytlin[md0 - 1] + ytlin[md0]);
                            }
                            if (md0 == md + 1)
                            {
                                xtr = 0.5 * (xtlin[md0 - 1] + x2); ytr = 0.5 * (ytlin[md0 - 1] + y2);
                            }
                            kT = in_out(kp, ref xp, ref yp, xtr, ytr);
                            if (kT > 0)
                            {
                                if (md0 == 0)
                                {
                                    n++; k3++;
                                    xl[k3] = x1; yl[k3] = y1;
                                    n++; k3++;
                                    xl[k3] = xtlin[md0]; yl[k3] = ytlin[md0];
                                }
                                if (md0 > 0 && md0 <= md)
                                {
                                    n += 1; k3 += 1;
                                    xl[k3] = xtlin[md0 - 1]; yl[k3] = ytlin[md0 - 1];
                                    n += 1; k3 += 1;
                                    xl[k3] = xtlin[md0]; yl[k3] = ytlin[md0];
                                }
                                if (md0 == md + 1)
                                {
                                    n += 1; k3 += 1;
                                    xl[k3] = xtlin[md0 - 1]; yl[k3] = ytlin[md0 - 1];
                                    n += 1; k3 += 1;
                                    xl[k3] = x2; yl[k3] = y2;
                                }

                            }
                            if (kT == 0)
                            {
                                if (n > 0)
                                {
                                    j++;
                                    if (j > i)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }
                                    if (j == 0)
                                    {
                                        k1[j] = 0; k2[j] = n;
                                    }
                                    if (j > 0)
                                    {
                                        k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                                    }
                                }
                                n = -1;
                            }
                        }
                    }
                }

                // Start inside, end outside. With no crossing the segment is skipped, and with one
                // crossing start-c0 is kept if its midpoint is inside. With more crossings,
                // start-c0 and each c_(md0-1)-c_md0 are tested, and every kept span is closed at
                // once as its own two-point piece. The stretch after the last crossing, toward the
                // outside end, is not tested.
                if (kBeg > 0 && kEnd == 0)//the first point is inside the polygon 
                {
                    if (md < 0)
                    {
                        n = -1; continue;
                    }
                    if (md == 0)
                    {
                        xtr = 0.5 * (x1 + xtlin[0]); ytr = 0.5 * (y1 + ytlin[0]);
                        kT = in_out(kp, ref xp, ref yp, xtr, ytr);
                        if (kT > 0)
                        {
                            n++; k3++;
                            xl[k3] = x1; yl[k3] = y1;
                            n += 1; k3 += 1;
                            xl[k3] = xtlin[0]; yl[k3] = ytlin[0]; j++;
                            if (j > i)
                            {
                                MessageBox.Show("Index array ClipLine"); kl = -1; return;
                            }
                            if (j == 0)
                            {
                                k1[j] = 0; k2[j] = n;
                            }
                            if (j > 0)
                            {
                                k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                            }
                            n = -1;
                        }
                    }
                    if (md > 0)
                    {
                        for (md0 = 0; md0 <= md; md0++)
                        {
                            if (md0 == 0)
                            {
                                xtr = 0.5 * (x1 + xtlin[md0]); ytr = 0.5 * (y1 + ytlin[md0]);
                            }
                            if (md0 > 0 && md0 <= md)
                            {
                                xtr = 0.5 * (xtlin[md0 - 1] + xtlin[md0]);
                                ytr = 0.5 * (ytlin[md0 - 1] + ytlin[md0]);
                            }
                            kT = in_out(kp, ref xp, ref yp, xtr, ytr);
                            if (kT > 0)
                            {
                                if (md0 == 0)
                                {
                                    n += 1; k3 += 1;
                                    xl[k3] = x1; yl[k3] = y1;
                                    n += 1; k3 += 1;
                                    xl[k3] = xtlin[md0]; yl[k3] = ytlin[md0];
                                    j += 1;
                                    if (j == 0)
                                    {
                                        k1[j] = 0; k2[j] = n;
                                    }
                                    if (j > 0)
                                    {
                                        k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                                    }
                                    n = -1;
                                }
                                if (md0 > 0 && md0 <= md)
                                {
                                    n++; k3++;
                                    xl[k3] = xtlin[md0 - 1];
                                    yl[k3] = ytlin[md0 - 1];
                                    n++; k3++;
                                    xl[k3] = xtlin[md0]; yl[k3] = ytlin[md0];
                                    j++;
                                    if (j > i)
                                    {
                                        MessageBox.Show("Index array ClipLine"); kl = -1; return;
                                    }
                                    if (j == 0)
                                    {
                                        k1[j] = 0; k2[j] = n;
                                    }
                                    if (j > 0)
                                    {
                                        k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                                    }
                                    n = -1;
                                }
                            }
                        }
                    }
                }

                // Start outside, end inside. With no crossing the segment is skipped; with one,
                // c0-end is kept when its midpoint is inside. With more, md0 runs 1..md: for md0 <
                // md the span c_(md0-1)-c_md0 is tested, and at md0 == md the span from the last
                // crossing to the end. Each kept span becomes its own closed piece.
                if (kBeg == 0 && kEnd > 0)//the last point is inside the polygon 
                {
                    if (md < 0)
                    {
                        n = -1; continue;
                    }
                    if (md == 0)//only couple pnt
                    {
                        xtr = 0.5 * (xtlin[0] + x2); ytr = 0.5 * (ytlin[0] + y2);
                        kT = in_out(kp, ref xp, ref yp, xtr, ytr);
                        if (kT == 0)
                        {
                            continue;
                        }
                        n++; k3++;
                        xl[k3] = xtlin[0]; yl[k3] = ytlin[0];
                        n++; k3++;
                        xl[k3] = x2; yl[k3] = y2;
                        j++;
                        if (j > i)
                        {
                            MessageBox.Show("Index array ClipLine");
                            kl = -1;
                            return;
                        }
                        if (j == 0)
                        {
                            k1[j] = 0; k2[j] = n;
                        }
                        if (j > 0)
                        {
                            k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                        }
                        n = -1;
                    }
                    if (md > 0)
                    {
                        for (md0 = 1; md0 <= md; md0++)
                        {
                            if (md0 > 0 && md0 < md)
                            {
                                xtr = 0.5 * (xtlin[md0 - 1] + xtlin[md0]);
                                ytr = 0.5 * (ytlin[md0 - 1] + ytlin[md0]);
                            }
                            if (md0 == md)
                            {
                                xtr = 0.5 * (xtlin[md0] + x2); ytr = 0.5 * (ytlin[md0] + y2);
                            }
                            kT = in_out(kp, ref xp, ref yp, xtr, ytr);
                            if (kT > 0)
                            {
                                if (md0 > 0 && md0 < md)
                                {
                                    n++; k3++;
                                    xl[k3] = xtlin[md0 - 1];
                                    yl[k3] = ytlin[md0 - 1];
                                    n++; k3++;
                                    xl[k3] = xtlin[md0]; yl[k3] = ytlin[md0];
                                    j++;
                                    if (j > i)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1; return;
                                    }
                                    if (j == 0)
                                    {
                                        k1[j] = 0; k2[j] = n;
                                    }
                                    if (j > 0)
                                    {
                                        k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                                    }
                                    n = -1;
                                }
                                if (md0 == md)
                                {
                                    n += 1; k3 += 1;
                                    xl[k3] = xtlin[md0];
                                    yl[k3] = ytlin[md0];
                                    n += 1; k3 += 1;
                                    xl[k3] = x2; yl[k3] = y2;
                                    j++;
                                    if (j > i)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1; return;
                                    }
                                    if (j == 0)
                                    {
                                        k1[j] = 0; k2[j] = n;
                                    }
                                    if (j > 0)
                                    {
                                        k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                                    }
                                    n = -1;
                                }
                            }
                        }
                    }
                }


                // Both ends outside: only spans between consecutive crossings are tested, so a
                // single crossing keeps nothing. Each span with an inside midpoint becomes its own
                // two-point piece.
                if (kBeg == 0 && kEnd == 0 && md > 0 && md > 0)//both points are outside the polygon
                {
                    for (md0 = 1; md0 <= md; md0++)
                    {
                        xtr = 0.5 * (xtlin[md0 - 1] + xtlin[md0]);
                        ytr = 0.5 * (ytlin[md0 - 1] + ytlin[md0]);
                        kT = in_out(kp, ref xp, ref yp, xtr, ytr);
                        if (kT > 0)
                        {
                            n++; k3++;
                            xl[k3] = xtlin[md0 - 1]; yl[k3] = ytlin[md0 - 1];
                            n++; k3++;
                            xl[k3] = xtlin[md0]; yl[k3] = ytlin[md0];
                            j++;
                            if (j > i)
                            {
                                MessageBox.Show("Index array ClipLine"); kl = -1; return;
                            }
                            if (j == 0)
                            {
                                k1[j] = 0; k2[j] = n;
                            }
                            if (j > 0)
                            {
                                k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                            }
                            n = -1;
                        }
                    }
                }


            }//m
            // A piece left open by the last segment is closed here when it has at least two
            // points. kl then holds the index of the last piece, or -1 if there is none.
            if (n > 0)
            {
                j++;
                if (j > i)
                {
                    MessageBox.Show("Index array ClipLine");
                    kl = -1;
                    return;
                }
                if (j == 0)
                {
                    k1[j] = 0; k2[j] = n;
                }
                if (j > 0)
                {
                    k1[j] = k2[j - 1] + 1; k2[j] = k1[j] + n;
                }
            }
            kl = j;
        }// Clip line

        /// <summary>
        /// Turns radians into whole degrees. The magnitude becomes minutes of arc, with pi taken as
        /// 3.1415926, and is rounded to a whole minute. It is then divided by 60 with integer
        /// division, and the sign is restored. For rdn = 1.0, y = 3437.75, i1 = 3438 and the result
        /// is 3438 / 60 = 57; for -1.0 it is -57. NaN shows a message and returns 0.
        /// </summary>
        public static int RadGrad(double rdn)//4.14
        //Transfer radian => grad
        {
            int i0, i1;
            double x, y, z;
            int iradGrad = 0;
            if (Double.IsNaN(rdn))
            {
                MessageBox.Show("Data's problem RadGrad");
                return iradGrad;
            }

            x = 3.1415926;
            i0 = 1;
            if (rdn < 0)
            {
                i0 = -1;
            }

            y = Math.Abs(rdn) * (180.0 * 60.0) / x;
            // Convert.ToInt32 rounds y to the nearest whole minute, with ties going to the even
            // value.
            i1 = System.Convert.ToInt32(y);
            z = y - i1 * 1.0;
            if (z > 0.5)
            {
                i1 += 1;
            }
            // The sign is applied before dividing, and integer division truncates toward zero, so
            // RadGrad(-r) equals -RadGrad(r).
            iradGrad = i0 * i1 / 60;
            return iradGrad;
        }

        /// <summary>
        /// Draws tText on the print page rotated by angle degrees about (x, y). The page transform
        /// is moved to the anchor and rotated, the text is drawn at the origin, and both changes
        /// are undone in reverse order so later drawing on e.Graphics is unaffected. With iParam 0
        /// the text starts at the anchor, and with 1 it is centred there; in both cases it is
        /// centred vertically on the anchor. With 2 or more nothing is drawn.
        /// </summary>
        public static void RotTextPrevPrint(
            System.Drawing.Printing.PrintPageEventArgs e, string tText,
            int x, int y, int hText, int angle, System.Drawing.SolidBrush iColor, int iParam)
        //Vertical text drawing from left to right(hText- height in mm)  
        //iParam = 0 - from left to right; = 1 -from the center;
        {//RotText
            System.Drawing.Graphics gText = e.Graphics;
            gText.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // The size is hText - 1 in the constructor's default unit, points; hText must exceed
            // 1, since Font rejects a size of zero or below.
            System.Drawing.Font fInscr = new Font("Verdana", (float)(hText - 1), FontStyle.Regular);
            System.Drawing.Point point = new System.Drawing.Point(x, y);
            // Angles are folded so the text does not read upside down: 91..179 become 271..359,
            // and 180..269 become 0..89. For example, 120 turns into 300 and 200 into 20. Results
            // of the first fold are all 270 or more, so the second test leaves them alone.
            if (angle > 90 && angle < 180)
            {
                angle += 180;
            }
            if (angle >= 180 && angle < 270)
            {
                angle -= 180;
            }
            gText.TranslateTransform((float)point.X, (float)point.Y);
            gText.RotateTransform((float)angle);
            if (iParam < 2)
            {
                // NoClip stops text that extends past the layout point from being cut off; drawing
                // at (0, 0) after the transforms puts the text at the anchor.
                StringFormat sFormat = new StringFormat(StringFormatFlags.NoClip);
                if (iParam == 0)
                {
                    sFormat.Alignment = StringAlignment.Near;
                }
                if (iParam == 1)
                {
                    sFormat.Alignment = StringAlignment.Center;
                }
                sFormat.LineAlignment = StringAlignment.Center;
                gText.DrawString(tText, fInscr, iColor, 0, 0, sFormat);
                sFormat.Dispose();
            }
            gText.RotateTransform(-angle);
            gText.TranslateTransform(-point.X, -point.Y);
            // The font is created per call and disposed here, while the brush belongs to the
            // caller and is left alone.
            fInscr.Dispose();
        }//RotText

        /// <summary>
        /// Draws points 0..kPnt in window coordinates from XYtoWIN, each marked by a black dot. A
        /// point with nCode1 above 0 also gets the symbol chosen by SelSymbPnt, centred on the
        /// point; SignDraw draws it when nodePp is 0, and DrawText draws it otherwise. iParam picks
        /// the extras: -2 draws nothing, -1 a 2x2 dot and symbol only, 0 adds the name, above 0
        /// adds the elevation. Values of -3 and below give a 3x3 dot and symbol. Inscriptions go at
        /// xPntInscr, yPntInscr.
        /// </summary>
        public static void PointsDraw(System.Windows.Forms.PaintEventArgs e,
            string fsymbPnt,
            int iParam, int kPnt, string[] namePnt,
            double[] xPnt, double[] yPnt, double[] zPnt,
            double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt,
            double scaleWin, double xBeg, double yBeg, int xWin, int yWin,
            int[] nCode1, int[] nCode2,
            int kSymbPnt, int[] numRec, int[] numbUser,
            int[] ixSqu, int[] iySqu, int[] nColor,
            SolidBrush[] brCol, Pen[] pnCol)
        //Points drawing
        {
            System.Drawing.Graphics gpbPoint = e.Graphics;
            string RecString = "";
            String fileSymb;
            int x = 0, y = 0;
            int hFont = 7;
            int nodePp = 0;
            int ipnt, poinSize, xx, yy, isymb,
                iPoint, ikod, loc;
            string tText;
            ikod = loc = 0;
            iPoint = isymb = loc = xx = yy = 0;

            // A negative kPnt means there are no points; this return comes before any GDI object
            // is created.
            if (kPnt < 0)
            {
                return;
            }

            SolidBrush brushBlack = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            SolidBrush iStrk = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            System.Drawing.Pen penBl = new System.Drawing.Pen(System.Drawing.Color.Black);
            penBl.Width = 1;
            System.Drawing.Font fontPnt = new System.Drawing.Font("Bold", hFont);

            if (iParam == -2) //do not show points
            {
                brushBlack.Dispose(); iStrk.Dispose(); penBl.Dispose(); fontPnt.Dispose();
                return;
            }
            if (iParam == -1) //do not show points's inscription
            {
                for (ipnt = 0; ipnt <= kPnt; ipnt++)
                {
                    XYtoWIN(xPnt[ipnt], yPnt[ipnt], scaleWin, xBeg, yBeg,
                        xWin, yWin, out x, out y);
                    // A window position of (0, 0) from XYtoWIN is taken as not drawable, and the
                    // point is skipped.
                    if (x != 0 || y != 0)
                    {
                        gpbPoint.FillRectangle(
                            brushBlack, x - 1, y - 1, 2, 2);
                        poinSize = 0;
                        if (nCode1[ipnt] > 0)
                        {
                            poinSize = nCode1[ipnt];
                        }
                        if (poinSize > 0)
                        {
                            SelSymbPnt(fsymbPnt, poinSize,
                                kSymbPnt, numRec, numbUser, out nodePp, 
                                out xx, out yy, out fileSymb,
                                out iPoint, ixSqu, iySqu, nColor,
                                out RecString, out ikod);
                            // xx and yy serve as the symbol's extent; subtracting half of each
                            // centres the symbol on the point, so x = 100 and xx = 10 give isymb =
                            // 95.
                            isymb = x - xx / 2;
                            loc = y - yy / 2;
                            if (nodePp == 0)
                            {
                                SignDraw(e, isymb, loc, iPoint, ixSqu, iySqu,
                                    nColor, brCol);
                            }
                            if (nodePp > 0) //рисуем условный знак пункта
                            {
                                DrawText(e, RecString, yy, isymb, loc, ikod, brCol); 
                            }
                        }//poinSize>0
                    }//x!=0||y!=0
                }//ipnt
            }//-1

            if (iParam != -1) //show points  
            {
                for (ipnt = 0; ipnt <= kPnt; ipnt++)
                {
                    XYtoWIN(xPnt[ipnt], yPnt[ipnt], scaleWin, xBeg, yBeg,
                        xWin, yWin, out x, out y);
                    if (x != 0 || y != 0)
                    {
                        // This mode uses a 3x3 dot, against the 2x2 dot of the -1 mode.
                        gpbPoint.FillRectangle(
                            brushBlack, x - 2, y - 2, 3, 3);
                        poinSize = 0;
                        if (nCode1[ipnt] > 0)
                        {
                            poinSize = nCode1[ipnt];
                        }
                        if (poinSize > 0)
                        {
                            SelSymbPnt(fsymbPnt, poinSize,
                                kSymbPnt, numRec, numbUser, out nodePp, 
                                out xx, out yy, out fileSymb,
                                out iPoint, ixSqu, iySqu, nColor, 
                                out RecString, out ikod);
                            isymb = x - xx / 2;
                            loc = y - yy / 2;
                            if (nodePp == 0)
                            {
                                SignDraw(e, isymb, loc, iPoint, ixSqu, iySqu,
                                    nColor, brCol);
                            }
                            if (nodePp > 0) //рисуем условный знак пункта
                            {
                                DrawText(e, RecString, yy, isymb, loc, ikod, brCol);
                            }
                        }//poinSize>0
                        if (iParam == 0)//show points's scription
                        {
                            // The inscription anchor replaces x and y, and if it maps to (0, 0)
                            // the rest of this point is skipped.
                            XYtoWIN(xPntInscr[ipnt], yPntInscr[ipnt],
                                scaleWin, xBeg, yBeg, xWin, yWin, out x, out y);
                            if (x == 0 && y == 0)
                            {
                                continue;
                            }
                            // With a symbol, a horizontal name is shifted right by half the symbol
                            // width and up by half its height to clear the symbol. A vertical
                            // request, or a symbol drawn as text (nodePp > 0), draws the name
                            // turned to 270 degrees through RotText.
                            if (poinSize > 0)
                            {
                                if (iHorVerPnt[ipnt] == 0 && nodePp == 0)
                                {//scription - horizontal
                                    gpbPoint.DrawString(namePnt[ipnt],
                                        fontPnt,
                                        brushBlack, x + xx / 2, y - yy / 2);
                                }
                                if (iHorVerPnt[ipnt] > 0 || nodePp > 0)
                                {//scription - vertical
                                    RotText(e, namePnt[ipnt], x, y - 3,
                                        hFont, 270, brushBlack, 0);
                                }
                            }
                            // Without a symbol the offsets come from hFont = 7 instead; with
                            // integer division the text goes at x + 3 and y - 5.
                            if (poinSize == 0)
                            {
                                if (iHorVerPnt[ipnt] == 0)
                                {//scription - horizontal
                                    gpbPoint.DrawString(namePnt[ipnt],
                                        fontPnt,
                                        brushBlack, x + hFont / 2, y - hFont + 2);
                                }
                                if (iHorVerPnt[ipnt] > 0)
                                {//scription - vertical
                                    RotText(e, namePnt[ipnt], x,
                                        y - hFont / 2, hFont,
                                        270, brushBlack, 0);
                                }
                            }
                        }//iParam==0

                        if (iParam > 0)//show points name and height mark
                        {
                            XYtoWIN(xPntInscr[ipnt], yPntInscr[ipnt],
                                scaleWin, xBeg, yBeg, xWin, yWin, out x, out y);
                            if (x == 0 && y == 0)
                            {
                                continue;
                            }
                            // The elevation is written with two decimals, so 152.3 becomes
                            // "152.30", with the separator taken from the current culture. An
                            // elevation of exactly 0 is never labelled.
                            tText = String.Format("{0:F2}", zPnt[ipnt]);
                            if (poinSize > 0 && zPnt[ipnt] != 0)
                            {
                                {//Проставляем отметку пункта
                                    if (iHorVerPnt[ipnt] == 0 && nodePp == 0)
                                    {
                                        gpbPoint.DrawString(tText,
                                            fontPnt,
                                            brushBlack, x + xx / 2, y - hFont + 2);
                                    }
                                    if (iHorVerPnt[ipnt] > 0 || nodePp > 0)
                                    {
                                        RotText(e, tText, x, y - 3,
                                            hFont, 270, brushBlack, 0);
                                    }
                                }
                            }
                            if (poinSize == 0 && zPnt[ipnt] != 0)
                            {
                                {
                                    if (iHorVerPnt[ipnt] == 0)
                                    {
                                        gpbPoint.DrawString(tText,
                                            fontPnt,
                                            brushBlack, x + hFont / 2, y - hFont + 2);
                                    }
                                    if (iHorVerPnt[ipnt] > 0)
                                    {
                                        RotText(e, tText, x,
                                            y - hFont / 2, hFont, 270,
                                            brushBlack, 0);
                                    }
                                }
                            }
                        }//iParam>0
                    }
                }//ipnt
            }//!=-1
            // Only the brushes, pen and font made in this method are disposed; brCol and pnCol
            // stay with the caller.
            brushBlack.Dispose(); iStrk.Dispose(); penBl.Dispose(); fontPnt.Dispose();
        }//PointsDraw

        /// <summary>
        /// Returns in indx the index of the point among 0..kPnt nearest to (xx, yy) by
        /// straight-line distance. It is -1 when kPnt is negative, when the size check fails, or
        /// when every point is at least 9.9999999e6 away. Ties go to the lower index, since only a
        /// strictly smaller distance replaces the best.
        /// </summary>
        public static void SelPoint(int kPnt, double[] xp, double[] yp,
          double xx, double yy, out int indx)//4.8.
          //points selection
        {
            int m;
            double xa, ya, l, l1;
            indx = -1;

            // As in ClipLine, i is passed through doubleArray for both arrays, and the value it
            // returns with bounds kPnt.
            int i = 999999;
            MiningGeometry.doubleArray(xp, ref i);
            MiningGeometry.doubleArray(yp, ref i);
            if (kPnt > i)
            {
                MessageBox.Show("Index array SelPoint");
                return;
            }

            // This starting distance is also the largest search radius, since a point must be
            // strictly closer to be chosen.
            l1 = 9.9999999e+06;
            for (m = 0; m <= kPnt; m++)
            {
                xa = xp[m] - xx;
                ya = yp[m] - yy;
                l = Math.Sqrt(xa * xa + ya * ya);
                if (l < l1)
                {
                    indx = m;
                    l1 = l;
                }
            }
        }
    }
}
