/*
 * Geometry and drawing helpers that share one binary item-record layout and 1-based arrays. Each
 * item record is a string followed by an int flag. A zero flag is followed by two doubles, two
 * ints, a pixel count and that many (x, y, density) int triples. A positive flag is followed by
 * two ints, a string, two doubles and two ints. PolyLastItem and LastLineItem drop the last record
 * by copying all the others, SelItemLine reads one record back, and LineSymbCoord fills legend
 * layout arrays that LineSymbolKeep then writes. CoordLineItem and LineSymbolStyle work along
 * polylines, GridCircle and CircleRad pass circle chords to GridLine, and CoorWin computes the
 * scale and origins that XYtoWIN and WINtoXY use.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace MyProfile
{
    internal partial class BorderPointMerger
    {
        /// <summary>
        /// kItemPoly is the record count on input and the new count on output. If fPolyPixel does
        /// not exist and the count is above 1, nothing changes: the count stays the same and
        /// fitemPoly is left alone. The two paths must name different files, because fitemPoly is
        /// deleted before fPolyPixel is opened.
        /// </summary>
        public static void PolyLastItem(ref int kItemPoly, string fitemPoly, string fPolyPixel)
        {
            // Read the file "fPolyPixel" and write all items but the last into the file "fitemPoly"
            int ip;
            string sident = "", sident1 = "";
            //
            ip = kItemPoly;
            // One or zero items leave nothing once the last is removed, so the output file is
            // removed and the count goes to 0.
            if (ip <= 1)
            {
                // Delete file "fitemPoly"
                if (File.Exists(fitemPoly)) File.Delete(fitemPoly);
                kItemPoly = 0;
                return;
            }
            // Check "fPolyPixel"
            if (File.Exists(fPolyPixel))
            {
                // Example: kItemPoly = 5 copies records 1 to 4 and sets the count to 4. The fifth
                // record is never read.
                ip = kItemPoly - 1;
                if (File.Exists(fitemPoly)) File.Delete(fitemPoly);
                //
                int nx1, ny1, ny2, ix, iy, nPix, idens, nd1, nd2, iWidth1, iWidth2;
                double x1, y1;
                //
                // Write information
                FileStream fsWrite = new FileStream(fitemPoly, FileMode.CreateNew);
                BinaryWriter bwWrite = new BinaryWriter(fsWrite);
                //
                // Read information
                FileStream fsRead = new FileStream(fPolyPixel, FileMode.Open, FileAccess.Read);
                BinaryReader bwRead = new BinaryReader(fsRead);
                long wPos = 0;
                int m = 1;
                try
                {
                    // The format has no index, so records are copied strictly in order. Each
                    // record is written field by field as soon as it is read, so the output keeps
                    // the input layout exactly.
                    for (m = 1; m <= ip; m++)
                    {
                        wPos = fsWrite.Position;
                        sident = bwRead.ReadString();
                        nx1 = bwRead.ReadInt32();
                        //
                        bwWrite.Write(sident);
                        bwWrite.Write(nx1);
                        //
                        if (nx1 == 0)
                        {
                            // Zero-flag record: two doubles, two ints, then a pixel count, and
                            // each pixel as three ints.
                            x1 = bwRead.ReadDouble();
                            y1 = bwRead.ReadDouble();
                            ny1 = bwRead.ReadInt32();
                            ny2 = bwRead.ReadInt32();
                            //
                            bwWrite.Write(x1);
                            bwWrite.Write(y1);
                            bwWrite.Write(ny1);
                            bwWrite.Write(ny2);
                            //
                            nPix = bwRead.ReadInt32();
                            bwWrite.Write(nPix);
                            // A count of zero or less writes only the count itself, with no pixel
                            // triples after it.
                            if (nPix > 0)
                            {
                                for (int k = 1; k <= nPix; k++)
                                {
                                    ix = bwRead.ReadInt32();
                                    iy = bwRead.ReadInt32();
                                    idens = bwRead.ReadInt32();
                                    //
                                    bwWrite.Write(ix);
                                    bwWrite.Write(iy);
                                    bwWrite.Write(idens);
                                }
                            }
                        }
                        if (nx1 > 0)
                        {
                            // Positive-flag record: two ints, a second string, two doubles and two
                            // ints. A negative flag has no body, so only the string and flag are
                            // copied.
                            nd1 = bwRead.ReadInt32();
                            nd2 = bwRead.ReadInt32();
                            sident1 = bwRead.ReadString();
                            x1 = bwRead.ReadDouble();
                            y1 = bwRead.ReadDouble();
                            iWidth1 = bwRead.ReadInt32();
                            iWidth2 = bwRead.ReadInt32();
                            bwWrite.Write(nd1);
                            bwWrite.Write(nd2);
                            bwWrite.Write(sident1);
                            bwWrite.Write(x1);
                            bwWrite.Write(y1);
                            bwWrite.Write(iWidth1);
                            bwWrite.Write(iWidth2);
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Reached when fPolyPixel holds fewer than ip complete records, so a read runs
                    // past the end. The part record is cut off, the records already written stay in
                    // fitemPoly, and the count below is set to their number.
                    System.Console.WriteLine("The Read operation failed as expected.");
                    bwWrite.Flush();
                    fsWrite.SetLength(wPos);
                    ip = m - 1;
                }
                // The streams are closed after the try, so both files are released whether or not
                // a read failed. Closing the writer flushes what was written.
                bwRead.Close();
                fsRead.Close();
                //
                bwWrite.Close();
                fsWrite.Close();
                // The count changes only on this path, after the copy.
                kItemPoly = ip;
            }
        }
        /// <summary>
        /// Lays out a vertical legend with one row per symbol, numbered 1 to kSymbLine. Each row is
        /// a horizontal line from xh to xk, and rows are spaced hSymbLine apart starting at yh.
        /// Example: yh = 40 and hSymbLine = 20 give rows at y = 40, 60 and 80. Text, density and
        /// sign anchors sit at fixed x columns on each row's y. All arrays are filled from index 1,
        /// so each needs kSymbLine + 1 slots.
        /// </summary>
        public static void LineSymbCoord(int xh, int yh, int xk, int yk, int kSymbLine, int hSymbLine,
                      ref int[] x1Line, ref int[] y1Line, ref int[] x2Line, ref int[] y2Line,
                      ref int[] xDescr, ref int[] yDescr, ref int[] x1Dens, ref int[] y1Dens,
                      ref int[] x1Sign, ref int[] y1Sign, ref int[] x2Sign, ref int[] y2Sign, ref int[] n1Sign, ref int[] n2Sign,
                      ref int[] iStyle1, ref int[] iStyle2, ref int[] iWidth1, ref int[] iWidth2, ref int[] nColLine,
                      ref int[] nItem, ref int[] itemLoc, ref int[] nBaseSymb,
                      ref string[] sInscr, ref double[] hInscr, ref int[] iColInscr, ref int[] iDensity)
        {
            // Define the canvas for displaying of linear symbols and order of item (vertical edges only)
            int iCanvasH; //Height of canvas in symbols (pixels)
            //
            iCanvasH = yh - hSymbLine;  // vertical extent of canvas
            // Define the minimal size of vectors
            int iMaxS = 999999;
            // kSymbLine is compared with the value iMaxS holds after these four calls. If
            // kSymbLine is larger, a message is shown and no array is filled.
            intArray(x1Line, ref iMaxS);
            intArray(y1Line, ref iMaxS);
            intArray(x2Line, ref iMaxS);
            intArray(y2Line, ref iMaxS);
            //
            if (kSymbLine > iMaxS)
            {
                MessageBox.Show("Index array LineSymbCoord");
                kSymbLine = 0;
                return;
            }
            for (int k = 1; k <= kSymbLine; k++)
            {
                // The canvas starts one step above yh, so adding the step first puts row 1 exactly
                // at yh.
                iCanvasH = iCanvasH + hSymbLine;
                x1Line[k] = xh;
                y1Line[k] = iCanvasH;
                x2Line[k] = xk;
                y2Line[k] = iCanvasH;
                //
                xDescr[k] = 140;
                yDescr[k] = iCanvasH;
                //
                x1Dens[k] = 120;
                y1Dens[k] = iCanvasH;
                //
                x1Sign[k] = 2;
                y1Sign[k] = iCanvasH;
                //
                x2Sign[k] = 275;
                y2Sign[k] = iCanvasH;
                // Both sign numbers follow the row index, so row k shows sign k at each end.
                n1Sign[k] = k;
                n2Sign[k] = k;
                //
                iStyle1[k] = 1;               // solid;
                iStyle2[k] = 1;
                iWidth1[k] = 1;
                iWidth2[k] = 1;
                // Rows get preset styles. Row 2 uses style 2 at width 2, rows 3 to 6 use their own
                // style number, and row 7 uses style 7 at width 2. Any row past 8 keeps style 1 at
                // width 1.
                if (k == 2)
                {
                    iStyle1[k] = 2;
                    iStyle2[k] = 2;
                    iWidth1[k] = 2;
                    iWidth2[k] = 2;
                }
                if (k == 3)
                {
                    iStyle1[k] = 3;
                    iStyle2[k] = 3;
                }
                if (k == 4)
                {
                    iStyle1[k] = 4;
                    iStyle2[k] = 4;
                }
                if (k == 5)
                {
                    iStyle1[k] = 5;
                    iStyle2[k] = 5;
                }
                if (k == 6)
                {
                    iStyle1[k] = 6;
                    iStyle2[k] = 6;
                }
                if (k == 7)
                {
                    iWidth1[k] = 2;
                    iWidth2[k] = 2;
                    iStyle1[k] = 7;
                    iStyle2[k] = 7;
                }
                if (k == 8)
                {
                    // Row 8 is the only row whose two styles differ: style 3 for the first and 1
                    // for the second.
                    iStyle1[k] = 3;
                    iStyle2[k] = 1;
                    iWidth1[k] = 1;
                    iWidth2[k] = 1;
                }
                //
                nColLine[k] = 1;   // number of line color
                // The remaining fields take the same defaults on every row, with the base symbol
                // number equal to the row index.
                nItem[k] = 0;
                itemLoc[k] = 2;
                nBaseSymb[k] = k;
                sInscr[k] = "abcd";
                hInscr[k] = 2;
                iColInscr[k] = 1;   // color inscription
                iDensity[k] = 0;
            }
            return;
        }
        /// <summary>
        /// Writes the legend as a header of two ints (count and row height), followed by one record
        /// per row from 1 to kSymbLine. Each record has these fields in this order: name string;
        /// line x1, y1, x2, y2; description x, y; density x, y; four sign coordinates; two sign
        /// numbers; two styles; two widths; line colour; item; location; base symbol; inscription
        /// string; inscription height as a double; inscription colour; density. A reader must use
        /// the same order and types. Every sSymbLine and sInscr entry must be non-null, because
        /// BinaryWriter.Write(string) throws on null.
        /// </summary>
        public static void LineSymbolKeep(string fileSymbLine,
                       int kSymbLine, int hSymbLine, string[] sSymbLine,
                       int[] x1Line, int[] y1Line, int[] x2Line, int[] y2Line,
                       int[] xDescr, int[] yDescr, int[] x1Dens, int[] y1Dens,
                       int[] x1Sign, int[] y1Sign, int[] x2Sign, int[] y2Sign, int[] n1Sign, int[] n2Sign,
                       int[] iStyle1, int[] iStyle2, int[] iWidth1, int[] iWidth2, int[] nColLine,
                       int[] nItem, int[] itemLoc, int[] nBaseSymb,
                       string[] sInscr, double[] hInscr, int[] iColInscr, int[] iDensity)
        {
            // Keeping of symbols in file "fileSymbLine", symbol canvas border
            //
            if (File.Exists(fileSymbLine)) File.Delete(fileSymbLine);
            // CreateNew refuses an existing file, so the old legend file is removed first.
            FileStream fs = new FileStream(fileSymbLine, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(fs);
            // First record
            bw.Write(kSymbLine); bw.Write(hSymbLine);
            //
            for (int k = 1; k <= kSymbLine; k++)
            {
                // The arrays are read from index 1, matching how LineSymbCoord fills them; slot 0
                // is never written to the file.
                bw.Write(sSymbLine[k]);
                //
                bw.Write(x1Line[k]); bw.Write(y1Line[k]); bw.Write(x2Line[k]); bw.Write(y2Line[k]);
                bw.Write(xDescr[k]); bw.Write(yDescr[k]);
                bw.Write(x1Dens[k]); bw.Write(y1Dens[k]);
                //
                bw.Write(x1Sign[k]); bw.Write(y1Sign[k]); bw.Write(x2Sign[k]); bw.Write(y2Sign[k]);
                bw.Write(n1Sign[k]); bw.Write(n2Sign[k]);
                //
                bw.Write(iStyle1[k]); bw.Write(iStyle2[k]); bw.Write(iWidth1[k]);
                bw.Write(iWidth2[k]); bw.Write(nColLine[k]);
                bw.Write(nItem[k]); bw.Write(itemLoc[k]); bw.Write(nBaseSymb[k]);
                //
                bw.Write(sInscr[k]); bw.Write(hInscr[k]); bw.Write(iColInscr[k]);
                bw.Write(iDensity[k]);
            }
            bw.Close();
            fs.Close();
            return;
        }
        /// <summary>
        /// Works the same way as PolyLastItem, with the same record layout. It copies the first
        /// kItemLine - 1 records from fLinePixel into fitemLine and lowers the count by one. A
        /// count of 1 or less removes fitemLine and sets the count to 0. A missing fLinePixel
        /// changes nothing.
        /// </summary>
        public static void LastLineItem(ref int kItemLine, string fitemLine, string fLinePixel)
        {
            // Read the file "fLinePixel" and write all items but the last into the file "fitemLine"
            int ip;
            string sident = "", sident1 = "";
            //
            ip = kItemLine;
            if (ip <= 1)
            {
                // Delete file "fitemLine"
                if (File.Exists(fitemLine)) File.Delete(fitemLine);
                kItemLine = 0;
                return;
            }
            // Check "fLinePixel"
            if (File.Exists(fLinePixel))
            {
                // Example: kItemLine = 3 copies records 1 and 2, and the count becomes 2.
                ip = kItemLine - 1;
                if (File.Exists(fitemLine)) File.Delete(fitemLine);
                //
                int nx1, ny1, ny2, ix, iy, nPix, idens, nd1, nd2, iWidth1, iWidth2;
                double x1, y1;
                //
                // Write information
                FileStream fsWrite = new FileStream(fitemLine, FileMode.CreateNew);
                BinaryWriter bwWrite = new BinaryWriter(fsWrite);
                //
                // Read information
                FileStream fsRead = new FileStream(fLinePixel, FileMode.Open, FileAccess.Read);
                BinaryReader bwRead = new BinaryReader(fsRead);
                try
                {
                    // Records are read and written in order. The loop stops before the last one,
                    // so the last record is never read.
                    for (int m = 1; m <= ip; m++)
                    {
                        sident = bwRead.ReadString();
                        nx1 = bwRead.ReadInt32();
                        //
                        bwWrite.Write(sident);
                        bwWrite.Write(nx1);
                        //
                        if (nx1 == 0)
                        {
                            x1 = bwRead.ReadDouble();
                            y1 = bwRead.ReadDouble();
                            ny1 = bwRead.ReadInt32();
                            ny2 = bwRead.ReadInt32();
                            //
                            bwWrite.Write(x1);
                            bwWrite.Write(y1);
                            bwWrite.Write(ny1);
                            bwWrite.Write(ny2);
                            //
                            nPix = bwRead.ReadInt32();
                            bwWrite.Write(nPix);
                            if (nPix > 0)
                            {
                                for (int k = 1; k <= nPix; k++)
                                {
                                    ix = bwRead.ReadInt32();
                                    iy = bwRead.ReadInt32();
                                    idens = bwRead.ReadInt32();
                                    //
                                    bwWrite.Write(ix);
                                    bwWrite.Write(iy);
                                    bwWrite.Write(idens);
                                }
                            }
                        }
                        if (nx1 > 0)
                        {
                            // Positive-flag body: two ints, a string, two doubles and two ints,
                            // copied unchanged.
                            nd1 = bwRead.ReadInt32();
                            nd2 = bwRead.ReadInt32();
                            sident1 = bwRead.ReadString();
                            x1 = bwRead.ReadDouble();
                            y1 = bwRead.ReadDouble();
                            iWidth1 = bwRead.ReadInt32();
                            iWidth2 = bwRead.ReadInt32();
                            bwWrite.Write(nd1);
                            bwWrite.Write(nd2);
                            bwWrite.Write(sident1);
                            bwWrite.Write(x1);
                            bwWrite.Write(y1);
                            bwWrite.Write(iWidth1);
                            bwWrite.Write(iWidth2);
                        }

                    }
                }
                catch (System.Exception)
                {
                    // A file shorter than the count ends the copy early. The records already
                    // copied remain, and the count is still lowered below.
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                bwRead.Close();
                fsRead.Close();
                //
                bwWrite.Close();
                fsWrite.Close();
                // The count changes only after both streams are closed on this path.
                kItemLine = ip;
            }
        }
        /// <summary>
        /// Places marker points along the polyline xAng/yAng[0..kAngle], one segment at a time. On
        /// each segment longer than the spacing dist, the first marker sits dAzim from the segment
        /// start and the next ones follow every dist. Points are stored in xit/yit from index 1,
        /// and kit returns how many were placed. Spacing restarts at every vertex, so the markers
        /// do not carry over from one segment to the next.
        /// </summary>
        public static void CoordLineItem(int nDensity, int kAngle, double[] xAng, double[] yAng, int nBase, out int kit, double[] xit, double[] yit)
        {
            double dx, dy, dxy;
            //
            //ash -line azimuth
            //dist -item divider
            //dAzim -offset of the first item
            double ash = 0;
            double dist = 0, dAzim = 0, dDist;
            kit = 0;
            //
            int iMax = 999999;
            doubleArray(xit, ref iMax);
            doubleArray(yit, ref iMax);
            // kit is checked against this bound before every marker.
            iMax = iMax - 3;
            //
            if (nBase == 1 || nBase == 2 || nBase == 3 || nBase == 7)
            {
                dist = 28;
                dAzim = 12;
            }
            if (nBase == 4)
            {
                dist = 32;
                dAzim = 7;                 /* cutter */
            }
            if (nBase == 5)
            {
                dist = 42;                    /* cote */
                dAzim = 12;
            }
            if (nBase == 6)
            {
                dist = 33;                    /* cote */
                dAzim = 13;
            }
            if (nBase == 8)
            {
                dist = 32;
                dAzim = 7;                 /* cutter */
            }
            for (int n = 1; n <= kAngle; n++)
            {
                dx = xAng[n] - xAng[n - 1];
                dy = yAng[n] - yAng[n - 1];
                dxy = Math.Sqrt(dx * dx + dy * dy);
                // Atan2 gives the segment direction in radians, so cos and sin of it step along
                // the segment from its start point.
                ash = Math.Atan2(dy, dx);
                //
                dDist = 0;
                // A segment no longer than dist gets no marker at all, and a base symbol with no
                // spacing gets none either.
                if (dist > 0 && dist < dxy)
                {
                    if (kit > iMax)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array CoordLineItem");
                        return;
                    }
                    dDist = dAzim;
                    kit = kit + 1;
                    xit[kit] = xAng[n - 1] + dDist * Math.Cos(ash);
                    yit[kit] = yAng[n - 1] + dDist * Math.Sin(ash);
                    do
                    {
                        // Example for nBase 1 on a segment of length 100: markers at 12, 40, 68
                        // and 96. The next step, 124, reaches past the end, so the loop stops with
                        // four markers.
                        dDist = dDist + dist;
                        if (dDist >= dxy) break;
                        if (kit > iMax)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array CoordLineItem");
                            return;
                        }
                        kit = kit + 1;
                        xit[kit] = xAng[n - 1] + dDist * Math.Cos(ash);
                        yit[kit] = yAng[n - 1] + dDist * Math.Sin(ash);
                    }
                    while (dDist < dxy);
                }
            }
            return;
        }
        /// <summary>
        /// Draws the polyline x/y[0..k] with the pen jColor in pattern iStyle. Each segment gets a
        /// budget hh, its rounded length. nPixLine counts how much of that budget the dashes and
        /// gaps have used, and drawing stops once it reaches hh. The pen is changed in place: its
        /// width, dash style and dash pattern stay set after the call returns.
        /// </summary>
        public static void LineSymbolStyle(System.Windows.Forms.PaintEventArgs e, Pen jColor, int iStyle, int k, double[] x, double[] y, int iWid)
        {
            Graphics g = e.Graphics;
            //
            int x1, y1, x2, y2, i, j, kk;
            int iR = 0, iR1 = 0, iR2 = 0;
            double dx, dy, sc, ash;
            int hh, ii = 0, m, nPixLine;
            //
            int iMax = 999999;
            doubleArray(x, ref iMax);
            doubleArray(y, ref iMax);
            iMax = iMax - 3;
            // 
            if (k > iMax)
            {
                MessageBox.Show("Index array LineStyleSymbol");
                return;
            }
            // Resets any custom dash pattern left on the pen by an earlier style 7 call, so that
            // patterns 3 to 6 are drawn as solid strokes.
            jColor.DashStyle = DashStyle.Solid;
            if (iStyle == 3) // dash
            {
                // For each style, iR is the long dash, iR1 the gap and iR2 the short dash, before
                // the adjustment below.
                iR2 = 0; iR = 24; iR1 = 4;
            }
            if (iStyle == 4)   // dot
            {
                iR2 = 0; iR = 12; iR1 = 4;
            }
            if (iStyle == 5)     // dashdot
            {
                iR = 24; iR1 = 4; iR2 = 10;
            }
            if (iStyle == 6)
            {
                iR = 24; iR1 = 4; iR2 = 2;
                if (iWid == 1)
                {
                    iR2 = 1;
                }
            }
            if (iStyle == 1 || iStyle == 2 || iStyle == 7)
            {
                iR2 = 0; iR = 30; iR1 = 0;
            }
            //
            x1 = y1 = x2 = y2 = i = j = m = 0;
            nPixLine = 0;
            dx = dy = sc = ash = 0;
            sc = 0;
            hh = ii = m = 0;
            // The long dash becomes the sum of all three values. Example: dash (style 3) draws
            // 28-pixel dashes with 4-pixel gaps; dot (style 4) draws 16 on and 4 off; style 5
            // draws 38 on, 4 off, 10 on, 4 off.
            iR = iR + iR1 + iR2;
            jColor.Width = iWid;
            for (int n = 1; n <= k; n++)
            {
                dx = x[n] - x[n - 1];
                dy = y[n] - y[n - 1];
                sc = Math.Sqrt(dx * dx + dy * dy);
                ash = Math.Atan2(dy, dx);
                // The rounded segment length is the budget that nPixLine is checked against.
                hh = Convert.ToInt32(sc);
                if (iR > 0)
                {
                    // m is the number of dash periods, rounded up. Example: hh = 100 and iR = 28
                    // give 3 with a remainder of 16, so m = 4.
                    m = Convert.ToInt32(hh / iR);
                    ii = Convert.ToInt32(hh - m * iR);      /*residual */
                    if (ii > 0) m = m + 1;
                    x1 = Convert.ToInt32(x[n - 1]);
                    y1 = Convert.ToInt32(y[n - 1]);
                    //
                    nPixLine = 0;
                    if (iStyle == 3 || iStyle == 4)
                    {
                        for (kk = 1; kk <= m; kk++)
                        {
                            dx = x[n] - x1;
                            dy = y[n] - y1;
                            sc = Math.Sqrt(dx * dx + dy * dy);
                            ii = Convert.ToInt32(sc);
                            // Stops when the pen position is within 2 pixels of the segment end or
                            // the budget is used up.
                            if (ii <= 2 || nPixLine >= hh) break;
                            // On the last counted period, the dash runs straight to the vertex, so
                            // the segment ends exactly on it.
                            if (kk == m)
                            {
                                x2 = Convert.ToInt32(x[n]);
                                y2 = Convert.ToInt32(y[n]);
                                g.DrawLine(jColor, x1, y1, x2, y2);
                                break;
                            }
                            nPixLine = nPixLine + iR;
                            if (nPixLine >= hh)
                            {
                                dx = x[n] - x1;
                                dy = y[n] - y1;
                                sc = Math.Sqrt(dx * dx + dy * dy);
                                ii = Convert.ToInt32(sc);
                                if (ii <= 2) break;
                                x2 = Convert.ToInt32(x[n]);
                                y2 = Convert.ToInt32(y[n]);
                                g.DrawLine(jColor, x1, y1, x2, y2);
                                break;
                            }
                            // Trace for style 3 with hh = 100: dashes are drawn from 0 to 28, 32
                            // to 60 and 64 to 92. After the third dash nPixLine is 96, which
                            // leaves 4 pixels; that is not more than the gap, so the loop ends.
                            x2 = x1 + Convert.ToInt32(iR * Math.Cos(ash));
                            y2 = y1 + Convert.ToInt32(iR * Math.Sin(ash));
                            g.DrawLine(jColor, x1, y1, x2, y2);
                            nPixLine = nPixLine + iR1;
                            if (nPixLine >= hh) break;
                            ii = Math.Abs(hh - nPixLine); /* residual */
                            // If no more than one gap is left, no new dash is started inside it.
                            if (ii <= iR1) break;
                            x1 = x2 + Convert.ToInt32(iR1 * Math.Cos(ash));
                            y1 = y2 + Convert.ToInt32(iR1 * Math.Sin(ash));
                        }
                    }
                    // Dash-dot styles: a long dash and a gap, then a short dash of iR2 and another
                    // gap. Any part of the budget still left when a step would pass hh is drawn
                    // straight to the vertex.
                    if (iStyle == 5 || iStyle == 6)
                    {
                        for (kk = 1; kk <= m; kk++)
                        {
                            dx = x[n] - x1;
                            dy = y[n] - y1;
                            sc = Math.Sqrt(dx * dx + dy * dy);
                            ii = Convert.ToInt32(sc);
                            if (ii <= 2) break;
                            if (kk == m)
                            {
                                x2 = Convert.ToInt32(x[n]);
                                y2 = Convert.ToInt32(y[n]);
                                g.DrawLine(jColor, x1, y1, x2, y2);
                                break;
                            }
                            nPixLine = nPixLine + iR;
                            if (nPixLine >= hh)
                            {
                                dx = x[n] - x1;
                                dy = y[n] - y1;
                                sc = Math.Sqrt(dx * dx + dy * dy);
                                ii = Convert.ToInt32(sc);
                                if (ii <= 2) break;
                                x2 = Convert.ToInt32(x[n]);
                                y2 = Convert.ToInt32(y[n]);
                                g.DrawLine(jColor, x1, y1, x2, y2);
                                break;
                            }
                            x2 = x1 + Convert.ToInt32(iR * Math.Cos(ash));
                            y2 = y1 + Convert.ToInt32(iR * Math.Sin(ash));
                            g.DrawLine(jColor, x1, y1, x2, y2);
                            nPixLine = nPixLine + iR1;
                            if (nPixLine >= hh) break;
                            x1 = x2 + Convert.ToInt32(iR1 * Math.Cos(ash));
                            y1 = y2 + Convert.ToInt32(iR1 * Math.Sin(ash));
                            nPixLine = nPixLine + iR2;
                            if (nPixLine >= hh)
                            {
                                x2 = Convert.ToInt32(x[n]);
                                y2 = Convert.ToInt32(y[n]);
                                g.DrawLine(jColor, x1, y1, x2, y2);
                                break;
                            }
                            x2 = x1 + Convert.ToInt32(iR2 * Math.Cos(ash));
                            y2 = y1 + Convert.ToInt32(iR2 * Math.Sin(ash));
                            // The gap after the short dash is counted before the short dash is
                            // drawn. If that gap would pass the budget, the short dash is skipped.
                            nPixLine = nPixLine + iR1;
                            if (nPixLine >= hh) break;
                            g.DrawLine(jColor, x1, y1, x2, y2);
                            x1 = x2 + Convert.ToInt32(iR1 * Math.Cos(ash));
                            y1 = y2 + Convert.ToInt32(iR1 * Math.Sin(ash));
                        }
                    }
                    if (iStyle == 1 || iStyle == 2 || iStyle == 7)          /* solid */
                    {
                        // Solid styles draw each whole segment in one call, from its rounded start
                        // to its rounded end.
                        x1 = Convert.ToInt32(x[n - 1]); y1 = Convert.ToInt32(y[n - 1]);
                        x2 = Convert.ToInt32(x[n]); y2 = Convert.ToInt32(y[n]);
                        if (iStyle == 1 || iStyle == 2)
                        {
                            g.DrawLine(jColor, x1, y1, x2, y2);
                        }
                        if (iStyle == 7)
                        {
                            // Style 7 forces width 2 and a 1-on, 2-off pattern on the pen; both
                            // remain on the pen after this call.
                            jColor.Width = 2;
                            float[] dashValues = { 1, 2, 1, 2 };
                            jColor.DashPattern = dashValues;
                            g.DrawLine(jColor, x1, y1, x2, y2);
                        }
                        for (kk = 1; kk <= m; kk++)
                        {
                            dx = x[n] - x1; dy = y[n] - y1;
                            sc = Math.Sqrt(dx * dx + dy * dy); ii = Convert.ToInt32(sc);
                            if (nPixLine >= hh) break;
                            if (kk == m)
                            {
                                x2 = Convert.ToInt32(x[n]); y2 = Convert.ToInt32(y[n]);
                                break;
                            }
                            nPixLine = nPixLine + iR; /* solid line */
                            if (nPixLine >= hh)
                            {
                                dx = x[n] - x1; dy = y[n] - y1;
                                sc = Math.Sqrt(dx * dx + dy * dy); ii = Convert.ToInt32(sc);
                                if (ii <= 2) break;
                                x2 = Convert.ToInt32(x[n]); y2 = Convert.ToInt32(y[n]);
                                break;
                            }
                            x2 = x1 + Convert.ToInt32(iR * Math.Cos(ash));
                            y2 = y1 + Convert.ToInt32(iR * Math.Sin(ash));
                            nPixLine = nPixLine + iR;
                            x1 = x2 + Convert.ToInt32(iR * Math.Cos(ash));
                            y1 = y2 + Convert.ToInt32(iR * Math.Sin(ash));
                            ii = hh - nPixLine;
                            if (ii < 0) break;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Traces a circle inscribed in the rectangle (x1, y1)-(x2, y2) as a closed ring of
        /// vertices in xe/ye, with ke the last index. Each chord of the ring is passed to GridLine,
        /// and the points it returns are appended to xCell/yCell from index 1, with kCell their
        /// count. xr and yr serve first as scratch arrays for the half arcs and then as GridLine's
        /// output buffer, so their earlier contents are overwritten.
        /// </summary>
        public static void GridCircle(double x1, double y1, double x2, double y2, double shag,
                       int kPxy, double[] x1Pix, double[] y1Pix, double[] x2Pix, double[] y2Pix,
                       out int kCell, double[] xCell, double[] yCell,
                       out int ke, double[] xe, double[] ye,
                       double[] xr, double[] yr, out int iCond)
        {
            iCond = 0;
            ke = 0;    // "number of points"
            kCell = 0;
            //
            double xBeg, yBeg, xEnd, yEnd, a, b, e, g, dx, dy, yc, xLast;
            //
            int nn, k, n, m, nCount;
            //
            // Define the   minimal size of vectors
            int iMax = 999999;
            doubleArray(xCell, ref iMax);
            doubleArray(yCell, ref iMax);
            doubleArray(xe, ref iMax);
            doubleArray(ye, ref iMax);
            int iMax1 = iMax - 10;
            //
            dx = x2 - x1;
            dy = y2 - y1;
            // The longer side is cut back to the shorter one, measured from (x1, y1), so the
            // circle fits a square. e is then the radius and (g, yc) the centre.
            if (dx > dy) x2 = x1 + dy;     /*square quadrant*/
            if (dy > dx) y2 = y1 + dx;     /*square quadrant*/
            e = 0.5 * (x2 - x1);
            g = 0.5 * (x1 + x2); yc = 0.5 * (y1 + y2);
            //
            nn = Convert.ToInt32(e / shag);
            xr[0] = x1; yr[0] = yc;         /*num of point=0*/
            //
            m = 0;
            for (n = 1; n <= nn; n++)        /*upper quadrant [nn-num of quadrants*/
            {
                // Continuing the example, the upper-left quadrant goes from (0, 3) through (1,
                // 5.24) and (2, 5.83) to the top point (3, 6).
                a = n * shag - e;
                b = Math.Sqrt(e * e - a * a);
                m = m + 1;
                xr[m] = g + a;
                yr[m] = yc + b;
            }
            nCount = m + 1;
            for (n = 0; n <= m; n++)
            {
                // Reversing the order makes the ring start at the top and run down to the left
                // point.
                nCount = nCount - 1;
                xe[n] = xr[nCount];
                ye[n] = yr[nCount];
            }
            ke = m;
            for (n = 1; n <= nn; n++)         /*lower quadrant Coords with signs*/
            {
                // The lower-left quadrant continues the ring from the left point to the bottom:
                // (1, 0.76), (2, 0.17), (3, 0).
                a = n * shag - e;
                b = Math.Sqrt(e * e - a * a);
                ke = ke + 1;
                if (ke > iMax1)
                {
                    System.Windows.Forms.MessageBox.Show("Index array GridCircle");
                    return;
                }
                xe[ke] = g + a;
                ye[ke] = yc - b;
            }
            // Revise array of coords from (xBeg,yBeg) to (xEnd,yEnd)   
            nCount = -1;
            for (k = 0; k <= ke; k++)
            {
                // Only points with x at or left of the centre are kept. A rounded-up nn can put a
                // point just past the centre, and this removes it.
                if (!(xe[k] > g))
                {
                    nCount = nCount + 1;
                    xe[nCount] = xe[k];
                    ye[nCount] = ye[k];
                }
            }
            ke = nCount;
            //
            xLast = xe[ke];
            xr[0] = x2; yr[0] = yc;        /*num of point=0*/
            m = 0;
            for (n = 1; n <= nn; n++)    /*lower quadrant*/
            {
                // The right half starts at (x2, yc). The lower-right quadrant is walked backwards
                // so the ring runs from the bottom to the right point, and the upper-right then
                // runs from the right point back to the top. In the example the ring closes at (3,
                // 6) with ke = 13.
                a = e - n * shag;
                b = Math.Sqrt(e * e - a * a);
                m = m + 1;
                xr[m] = g + a; yr[m] = yc - b;
            }
            nCount = m + 1;
            for (k = 0; k <= m; k++)
            {
                nCount = nCount - 1;
                if (xr[nCount] > xLast)
                {
                    ke = ke + 1;
                    if (ke > iMax1)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array GridCircle");
                        return;
                    }
                    xe[ke] = xr[nCount]; ye[ke] = yr[nCount];
                }
            }
            for (n = 1; n <= nn; n++)     /*upper quadrant*/
            {
                a = e - n * shag;
                b = Math.Sqrt(e * e - a * a);
                ke = ke + 1;
                if (ke > iMax1)
                {
                    System.Windows.Forms.MessageBox.Show("Index array GridCircle");
                    return;
                }
                xe[ke] = g + a; ye[ke] = yc + b;
            }
            // Draw cell
            m = 0;
            for (n = 1; n <= ke; n++)
            {
                xBeg = xe[n - 1];
                yBeg = ye[n - 1];
                xEnd = xe[n];
                yEnd = ye[n];
                //
                if (double.IsNaN(xBeg) || double.IsNaN(yBeg) || double.IsNaN(xEnd) || double.IsNaN(yEnd))
                {
                    iCond = -99; continue;
                }
                // GridLine returns m points in xr/yr from index 1, and they are copied to the end
                // of the cell list.
                int lc;
                GridLine(kPxy, x1Pix, y1Pix, x2Pix, y2Pix, xBeg, yBeg, xEnd, yEnd, out m, xr, yr, out lc);
                if (lc < 0) iCond = lc;
                if (m > 0)
                {
                    for (k = 1; k <= m; k++)
                    {
                        kCell = kCell + 1;
                        if (kCell > iMax1)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array GridArc");
                            return;
                        }
                        xCell[kCell] = xr[k];
                        yCell[kCell] = yr[k];
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Finds where the perpendicular from (xx, yy) meets the line through the two endpoints,
        /// using a test segment through the point in the perpendicular direction. The test
        /// segment's half-length dMax is the larger of the two endpoint distances. The
        /// perpendicular distance is never more than either of those, so the test segment always
        /// reaches the line. Example: segment (0, 0)-(10, 0) and point (5, 3) give dMax of about
        /// 5.83, a crossing at (5, 0) and dist 3.
        /// </summary>
        public static void DistPnt(double xx, double yy, double x1, double y1, double x2, double y2,
                            out double dist, out int ip, out double xp, out double yp)
        {
            // Distance between the point (xx,yy) and line (x1,y1),(x2,y2)
            // if point inside rectangle (ip=1), otherwise ip=0
            //
            double dx, dy;
            double dxBeg, dxEnd, dyBeg, dyEnd;
            double ash, ash1, ash2;
            //
            int nn;
            dist = 0;
            ip = 0;
            //
            double xs, ys, dxs, dys;
            //
            double[] x = new double[6];
            double[] y = new double[6];
            int npp = 4;
            xp = yp = 0;
            double dk1, dk2, dMax = 0;
            //
            ash = ash2 = 3.1415926;
            ash1 = 6.2831852;
            //
            /* distance from point to the beginning and end */
            dxBeg = x1 - xx; dyBeg = y1 - yy;
            dk1 = Math.Sqrt(dxBeg * dxBeg + dyBeg * dyBeg);/* first point */
            dxEnd = x2 - xx; dyEnd = y2 - yy;
            dk2 = Math.Sqrt(dxEnd * dxEnd + dyEnd * dyEnd);
            // dMax takes the larger of the two endpoint distances.
            if (dk1 >= dk2) dMax = dk1;
            if (dk2 > dk1) dMax = dk2;
            /* sizes and azimuth of vector */
            dx = x2 - x1; dy = y2 - y1;
            // Endpoints closer than 0.001 on both axes give no direction, so the method returns
            // with dist 0 and ip 0.
            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001) return;   /*coincide*/
            ash = Math.Atan2(dy, dx);
            // The azimuth is brought into the range 0 to 2π, and adding π/2 gives the
            // perpendicular, wrapped back into that range.
            if (ash < 0) ash = ash + ash1;
            ash2 = ash + 0.5 * ash2;  /*perpendicular azimuth*/
            if (ash2 >= ash1) ash2 = ash2 - ash1;
            //
            /* Coords testing vector with two points */
            xs = xx - dMax * Math.Cos(ash2); ys = yy - dMax * Math.Sin(ash2);
            dxs = xx + dMax * Math.Cos(ash2); dys = yy + dMax * Math.Sin(ash2);
            nn = 1;
            // TwoLine receives the segment and the test segment and returns the crossing point in
            // xp, yp.
            TwoLine(x1, y1, xs, ys, x2, y2, dxs, dys, out xp, out yp, ref nn);
            // Conditional test
            x[0] = x1; x[1] = xs; x[2] = x2; x[3] = dxs; x[4] = x1;
            y[0] = y1; y[1] = ys; y[2] = y2; y[3] = dys; y[4] = y1;
            nn = in_out(npp, ref x, ref y, xp, yp);
            if (nn == 0) return;  // outside
            dx = xp - xx;
            dy = yp - yy;
            dist = Math.Sqrt(dx * dx + dy * dy);  /* distance */
            ip = 1;
            return;
        }
        /// <summary>
        /// Approximates a circle of radius rad around (xo, yo) by nPoint chords of about length
        /// shag each. Every chord is passed to GridLine, and the returned points are appended to
        /// xCell/yCell from index 1.
        /// </summary>
        public static void CircleRad(double rad, double xo, double yo, double shag, int kPxy,
                     double[] x1Pix, double[] y1Pix, double[] x2Pix, double[] y2Pix,
                     out int kCell, double[] xCell, double[] yCell,
                     out int ke, double[] xe, double[] ye,
                     double[] xr, double[] yr, out int iCond)
        {
            double xBeg, yBeg, xEnd, yEnd;
            double dash, dxy;
            double dAge = 3.1415926;
            //
            iCond = 0;
            kCell = 0;
            //
            int n, m, nPoint;
            //
            int iMax = 999999;
            doubleArray(xe, ref iMax);
            doubleArray(ye, ref iMax);
            iMax = iMax - 2;
            //
            nPoint = Convert.ToInt32((2.0 * dAge * rad) / shag);
            dxy = 2.0 * dAge / nPoint;
            dash = 0;
            ke = 0;
            // The ring starts at angle 0 and the angle grows with each point. After nPoint steps
            // the last point lands back on the start, up to the precision of the π constant.
            xe[0] = xo + rad; ye[0] = yo;      /* beginning */
            for (n = 1; n <= nPoint; n++)
            {
                if (ke > iMax)
                {
                    System.Windows.Forms.MessageBox.Show("Index array CircleRad");
                    return;
                }
                dash = dash + dxy;
                ke = ke + 1;
                xe[ke] = xo + rad * Math.Cos(dash);       /*current*/
                ye[ke] = yo + rad * Math.Sin(dash);       /*current*/
            }
            m = 0;
            for (n = 1; n <= ke; n++)      /* for ALL!!! */
            {
                xBeg = xe[n - 1]; yBeg = ye[n - 1]; xEnd = xe[n]; yEnd = ye[n];
                if (double.IsNaN(xBeg) || double.IsNaN(yBeg) || double.IsNaN(xEnd) || double.IsNaN(yEnd))
                {
                    iCond = -99; continue;
                }
                //
                int lc;
                GridLine(kPxy, x1Pix, y1Pix, x2Pix, y2Pix, xBeg, yBeg, xEnd, yEnd, out m, xr, yr, out lc);
                if (lc < 0) iCond = lc;
                if (m > 0)
                {
                    for (nPoint = 1; nPoint <= m; nPoint++)
                    {
                        kCell = kCell + 1;
                        xCell[kCell] = xr[nPoint]; yCell[kCell] = yr[nPoint];
                    }
                }
            }
        }
        /// <summary>
        /// Fits the map rectangle (x1, y1)-(x2, y2) into 80% of the window with one uniform scale,
        /// the smaller of the two axis scales, so the map is not distorted. It returns the
        /// map-to-window scale, its inverse, the map origin, and the window corners. Window y grows
        /// downward, so yBegWin is the bottom edge on screen and yEndWin the top. XYtoWIN and
        /// WINtoXY need these outputs.
        /// </summary>
        public static void CoorWin(double x1, double y1, double x2, double y2, int iWidth,
                               int iHeight, out double scaleToWin, out double scaleToGeo,
                               out double xBegX, out double yBegY, out double xEndX, out double yEndY,
                               out int xBegWin, out int yBegWin, out int xEndWin, out int yEndWin, out int iCond)
        {
            int iWidX, iHeiY, ib, iv, x3, y3;
            double dScX, dScY;      //scales
            //
            scaleToWin = 0;
            scaleToGeo = 0;
            xBegX = yBegY = xEndX = yEndY = 0;
            xBegWin = yBegWin = 0;
            xEndWin = yEndWin = 0;
            iCond = 0;
            //
            if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
            {
                MessageBox.Show("CoorWin-Problem of data"); iCond = -99;
                return;
            }
            xBegX = x1;
            yBegY = y1;
            xEndX = x2;
            yEndY = y2;
            iWidX = Convert.ToInt32(0.8 * iWidth);
            iHeiY = Convert.ToInt32(0.8 * iHeight);
            // Margins are 7% of the usable width and 7.5% of the usable height. Example: a 1000 ×
            // 800 window gives a usable area of 800 × 640 and margins ib = 56, iv = 48.
            ib = Convert.ToInt32(0.07 * iWidX);
            iv = Convert.ToInt32(0.075 * iHeiY);
            // Scales in X,Y, equal scales
            dScX = iWidX / (x2 - x1);
            dScY = iHeiY / (y2 - y1);
            //
            if (dScX >= dScY) scaleToWin = dScY;
            if (dScY > dScX) scaleToWin = dScX;
            // Top left of window (0.07 horizontal and 0.075 vertical)
            x3 = Convert.ToInt32(ib + scaleToWin * (x2 - x1));
            y3 = Convert.ToInt32(iv + scaleToWin * (y2 - y1));
            // scaleToGeo is worked out from the rounded window extent. In the example, x3 = 856
            // and y3 = 448 give min(100/800, 50/400) = 0.125, which is 1/8.
            dScX = (x2 - x1) / (x3 - ib);
            dScY = (y2 - y1) / (y3 - iv);
            /* get scale for window */
            if (dScX >= dScY) scaleToGeo = dScY;
            if (dScY > dScX) scaleToGeo = dScX;
            /*   conversion of  LAT and LONG to screen window centered in the Left-Bottom(0.5 brickwork,0.5 on height) */
            xBegWin = ib + Convert.ToInt32((iWidX - (x2 - x1) * scaleToWin) / 2);    /*x-start of window on screen*/
            yBegWin = iv + iHeiY - Convert.ToInt32((iHeiY - (y2 - y1) * scaleToWin) / 2); /*y-end*/
            xEndWin = x3;     /*x-end of window on screen*/
            yEndWin = iv;    /*y-beginning*/
        }
        /// <summary>
        /// Maps a map point to window pixels using the CoorWin outputs, flipping y because screen y
        /// grows downward. Example: with the CoorWin values above, the point (50, 25) goes to (456,
        /// 368).
        /// </summary>
        public static void XYtoWIN(double xCur, double yCur, double scaleToWin, double xBegX, double yBegY,
                     int xBegWin, int yBegWin, out int xWin, out int yWin)
        {
            xWin = yWin = 0;
            //
            if (double.IsNaN(xCur) || double.IsNaN(yCur)) { MessageBox.Show("Problem of data"); return; }
            xWin = Convert.ToInt32(xBegWin + (xCur - xBegX) * scaleToWin);             /*X- geo to window*/
            yWin = Convert.ToInt32(yBegWin - (yCur - yBegY) * scaleToWin);             /*Y- geo to window*/
        }
        /// <summary>
        /// Inverse of XYtoWIN, converting pixels back to map units with scaleToGeo. Example: (456,
        /// 368) returns (50, 25) with the CoorWin values above.
        /// </summary>
        public static void WINtoXY(int xWin, int yWin, double scaleToGeo, double xBegX, double yBegY,
                                    int xBegWin, int yBegWin, out double xCur, out double yCur)
        {
            xCur = yCur = 0;
            //
            if (double.IsNaN(scaleToGeo)) { MessageBox.Show("Problem of data"); return; }

            xCur = xBegX + (xWin - xBegWin) * scaleToGeo;    /*(window - scaled geo)LON */
            yCur = yBegY + (yBegWin - yWin) * scaleToGeo;    /*(window - scaled geo)LAT */
        }
    }
}
