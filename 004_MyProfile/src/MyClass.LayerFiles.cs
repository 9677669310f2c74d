/*
 * Reads and writes the binary files behind a profile drawing: side-layer records, named polygon
 * layers with label positions, well records, the full polygon set and the profile line points.
 * Every file is written with BinaryWriter and read with BinaryReader. Counts come before their
 * items, and the items fill caller-supplied arrays in place from index 1, so each array must be
 * large enough for the indices the file holds. Polygon coordinates are stored as index ranges
 * (start, end) into shared coordinate arrays and restored at the same indices. Records keyed by a
 * pair of names match in either order. KeepPolyLayer replaces one named record in the polygon
 * library, LoadPolyLayer reads one back, and LabelGeoLayer computes label points by scanning
 * vertical lines across each polygon.
 */
using System;
using System.IO;
namespace MyProfile
{
    public partial class MyClass
    {
        //=====================================================================
        //
        //      Load SideLayer Data: line, polyline and labels for Profile
        //
        //=====================================================================
        public void LoadSideLayer(string fSideLayer, out int kPntProf, double[] xPntProf, double[] yPntProf,
                out int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign,
                out int kPntSide, double[] xPntSide, double[] yPntSide, out int kPointLine, 
                double[] xPointLake, double[] yPointLake, out int kSideTre, 
                string sName1, string sName2, double[] xWellLine, double[] yWellLine,
                out int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine)
        {

            // Every count is zeroed first, so a caller whose file is missing gets empty results
            // rather than stale values.
            kPntProf = 0;  kPntSign = 0;   kPntSide = 0; kPointLine = 0;   kSideTre = 0; kLineSide = 0;
            if (File.Exists(fSideLayer))
            {
                int a, b, c;
                // kount counts matched records and stays 0 when no record carries the requested
                // name pair; it decides the reset after the loop.
                int kount = 0; 
                string xx, yy;
                // File layout: an int record count, then for each record two name strings, eight
                // well-line points and five count-prefixed sections (profile points, sign points,
                // side points, line points, side lines).
                FileStream fs = new FileStream(fSideLayer, FileMode.Open, FileAccess.Read);
                BinaryReader binr = new BinaryReader(fs);
                try
                {

                //----------------------------------------------------------------------
                //
                //  Read polyline and punctual coordinates:
                //
                //    kPntSide - points
                //    kPointLine - lines
                //
                //----------------------------------------------------------------------
                kSideTre = binr.ReadInt32();
                // Each record is read in full into the same output arrays before its names are
                // compared, because that is the only way to move the stream to the next record.
                // After a match the loop breaks, so the arrays hold the matching record; otherwise
                // they hold the last record read.
                for (int kside = 1; kside <= kSideTre; kside = kside + 1)
                {
                    xx = binr.ReadString();
                    yy = binr.ReadString();
                    // Exactly eight points per record, stored at indices 1..8, so xWellLine and
                    // yWellLine need at least nine elements.
                    for (int k = 1; k <= 8; k = k + 1)
                    {
                        xWellLine[k] = binr.ReadDouble();
                        yWellLine[k] = binr.ReadDouble();
                    }
                    // These counts are overwritten by every record, so they end up describing
                    // whichever record was read last.
                    kPntProf = binr.ReadInt32();
                    if (kPntProf > 0)
                    { for (int n = 1; n <= kPntProf; n = n + 1)
                        {
                            xPntProf[n] = binr.ReadDouble();
                            yPntProf[n] = binr.ReadDouble();
                        }
                    }
                  
                    kPntSign = binr.ReadInt32();
                    if (kPntSign > 0)
                    {
                        for (int n = 1; n <= kPntSign;n = n + 1)
                        {
                            // Each sign point carries an int code before its coordinates; the code
                            // stays paired with the point by sharing index n.
                            nPntSign[n] = binr.ReadInt32();
                            xPntSign[n] = binr.ReadDouble();
                            yPntSign[n] = binr.ReadDouble();
                        }
                    }

                    kPntSide = binr.ReadInt32();
                    if (kPntSide > 0)
                    {
                        for (int n = 1; n <= kPntSide; n = n + 1)
                        {
                            xPntSide[n] = binr.ReadDouble();
                            yPntSide[n] = binr.ReadDouble();
                        }
                    }

                    kPointLine = binr.ReadInt32();
                    if (kPointLine > 0)
                    {
                        for (int n = 1; n <= kPointLine; n = n + 1)
                        {
                            xPointLake[n] = binr.ReadDouble();
                            yPointLake[n] = binr.ReadDouble();
                        }
                    }

                    // Each side line stores its own index range, and its coordinates go to
                    // xSideLine[a..b] at exactly those positions. For example, ranges 1..5 and
                    // 6..9 fill nine consecutive slots; the array must reach the largest end index
                    // in the file.
                    kLineSide = binr.ReadInt32();
                    if (kLineSide > 0)
                    {
                        for (int n = 1; n <= kLineSide; n = n + 1)
                        {
                            kSide1[n] = binr.ReadInt32();
                            kSide2[n] = binr.ReadInt32();
                            a = kSide1[n]; b = kSide2[n];
                            for (int i = a; i <= b; i = i + 1)
                            {
                                xSideLine[i] = binr.ReadDouble();
                                ySideLine[i] = binr.ReadDouble();
                            }
                        }
                    }
                    
                    c = 0;
                    // Names match in either order: a record stored as ("A","B") is found with
                    // sName1 = "B" and sName2 = "A" by the second test.
                    if (sName1 == xx && sName2 == yy) { c = c + 1; kount = kount + 1; }
                    // The c == 0 guard stops a record from being counted twice when it matches
                    // both ways, as with ("A","A").
                    if (c == 0 && sName2 == xx && sName1 == yy) { c = c + 1; kount = kount + 1; }
                    if (c > 0)
                    { break;}
                } // kSide=1
                
                }
                finally
                {
                    // The finally block closes the stream even when a read throws, for example at
                    // the end of a short file; the exception still reaches the caller and the
                    // reset below is then skipped.
                    fs.Close();
                    binr.Close();
                }
                // With no match, the counts are zeroed so the data left from the last record is
                // ignored. kSideTre keeps the file's record count and the well-line arrays keep
                // the last record's values.
                if (kount == 0) { kLineSide = 0; kPntProf = 0; kPntSign = 0; kPntSide = 0; kPointLine = 0; }
            }
        }


        //==========================================================
        //
        //         Geological Unit - labels
        //
        //==========================================================
        public void LabelGeoLayer(int kPolyLayer, int[] nLab, double[] xLab, double[] yLab,
                    int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
                    int kProfSymb, string[] sProfSymb, int[] nprSign1, int[] nprSign2,
                    double[] xr, double[] yr)
        {
            // For each polygon with a nonzero label code, finds its symbol text, then places the
            // label where a vertical line crosses the polygon along the longest stretch that lies
            // inside it. Results go to xLab/yLab; xr and yr serve as scratch copies of the polygon
            // vertices.
            string s1 = "";
            int n, k1, k2, kk, kPoint, kWords;
            double dx, xls, xrs, yls, yrs, dLoMax, dRight, dEdge;
            double xEnd, xRight, xRight1, yUp, yLower, xStop, xLef0, yUp0;
            double x1, y1, x2, y2, xdel, ydel, x00, y00, dLeft;
            double[] xPnt, yPnt;
            // These arrays collect the crossing points of one vertical line with the polygon
            // edges, filled from index 1, so one line can hold up to 99 crossings.
            xPnt = new double[100];
            yPnt = new double[100];
            int knmax = 50;
            char[] delimiters = new char[] {' ', ',', '\t' };
            string[] sWords;
            //----------------------------------------------

            double drAll = 0.01; // size of drawing
            // reSym (0.02) is the vertical offset added to every label's y position.
            double reSym = drAll * 2.0;
            // This starting value is replaced for each polygon at the step where delLet becomes
            // 10% of the label width.
            double delLet = .1;

            xRight = yUp = xRight1 = yLower = 0.0;

            //----------------------------------------------
            //
            for (int m = 1; m <= kPolyLayer; m = m + 1)
            {
                // Polygons whose label code is 0 are skipped and keep whatever xLab/yLab already
                // hold.
                if (nLab[m] != 0)
                {
                   //------------------------------------------------
                    n = 0; s1 = "abcd";
                    // The first symbol whose nprSign1 equals the code wins. nprSign2 is searched
                    // only if nothing matched. If neither matches, s1 keeps its initial
                    // four-character text and the width below is computed from length 4.
                    for (int nn = 1; nn <= kProfSymb; nn = nn + 1)
                    {
                        if (nprSign1[nn] == nLab[m])
                        { s1 = sProfSymb[nn]; n = n + 1; break; }
                    }
                    if (n == 0)
                    {
                        for (int nn = 1; nn <= kProfSymb; nn = nn + 1)
                        {
                            if (nprSign2[nn] == nLab[m])
                            { s1 = sProfSymb[nn]; n = n + 1; break; }
                        }
                    }
                    


                   //-------------------------------------------------
                    k1 = kPol1[m]; k2 = kPol2[m];
                    // Vertices k1..k2 are copied to xr/yr starting at index 0, so kPoint ends as
                    // the vertex count minus one, which is the number of consecutive vertex pairs
                    // tested below. If k2 < k1, kPoint stays -1.
                    kPoint = -1;
                    // The names are reversed from their look: xrs and yrs collect the minimum x
                    // and y, xls and yls the maximum. For vertices with x = 2, 5, 3, xrs ends at 2
                    // and xls at 5.
                    xrs = 9.9999999E6; yrs = 9.9999999E6;
                    xls = -9.9999999E6; yls = -9.9999999E6;
                    for (int n1 = k1; n1 <= k2; n1 = n1 + 1)
                    {
                        kPoint = kPoint + 1;
                        xr[kPoint] = xPol[n1];
                        yr[kPoint] = yPol[n1];
                        if (xr[kPoint] < xrs) { xrs = xr[kPoint]; }
                        if (xr[kPoint] > xls) { xls = xr[kPoint]; }
                        if (yr[kPoint] < yrs) { yrs = yr[kPoint]; }
                        if (yr[kPoint] > yls) { yls = yr[kPoint]; }
                    }

                    //----------------------------------------------------------------
                    //                 calculate label rectangle (xRight, xEnd, yUp, yLower)
                    //
                    //  n - number of symbol in the Unit's name
                    //----------------------------------------------------------------
                    n = s1.Length;
                    // The label width is 0.01 per character, so a two-character symbol gives dLeft
                    // = 0.02.
                    dLeft = drAll * n;
                    dx = xls - xrs;
                    // The scan keeps 20% of the polygon width clear at each side: with xrs = 0 and
                    // xls = 10, scanning starts at x = 2 and the label must end before xStop = 8.
                    dEdge = 0.2 * dx;
                    xRight = xRight1 = xrs + dEdge;
                    xEnd = xRight + dLeft;
                    // The vertical test segment reaches 0.5 beyond the polygon's y range at both
                    // ends, so it crosses every edge at that x.
                    yUp = yrs - 0.5;
                    yLower = yls + 0.5;
                    xStop = xls - dEdge;
                    // The scan step is 10% of the label width, so dLeft = 0.02 moves the line by
                    // 0.002 per step.
                    delLet = 0.1 * dLeft;
                    BorderPointMerger.ShareString(s1, knmax, delimiters, out kWords, out sWords);
                    dLoMax = 0.0;
                    xLef0 = yUp0 = 0.0;

                    // A polygon narrower than twice the label width is tested with one vertical
                    // line through the middle of its x range instead of a scan.
                    if (dx < (2.0 * dLeft))
                    {
                        xRight = 0.5 * (xrs + xls);  xRight1 = xRight;
                        kk = 0;
                        for (int i = 1; i <= kPoint; i = i + 1)
                        {
                            x1 = xr[i - 1]; y1 = yr[i - 1];
                            x2 = xr[i]; y2 = yr[i];
                            // n is reset to 1 before every call because TwoLine takes it by
                            // reference.
                            n = 1;
                            BorderPointMerger.TwoLine(xRight, yUp, x1, y1, xRight1, yLower,
                                x2, y2, out xdel, out ydel, ref n);
                            // A nonzero result from TwoLine is treated as a crossing and appended
                            // to xPnt/yPnt in edge order.
                            if (xdel != 0.0 || ydel != 0.0)
                            {
                                kk = kk + 1;
                                xPnt[kk] = xdel; yPnt[kk] = ydel;
                            }
                        } //----------------------------------------------

                        // With exactly two crossings, the label sits halfway between them. With
                        // fewer than two, xLef0 and yUp0 stay 0, so the label position is computed
                        // from the origin.
                        if (kk == 2)
                        {
                            xLef0 = xRight;
                            yUp0 = 0.5 * (yPnt[1] + yPnt[2]);
                        }

                        // With more than two crossings, the midpoint of each neighbouring pair is
                        // tested with in_out, and only inside midpoints compete. Take crossings at
                        // y = 1, 3, 7, 8: if midpoint 5 is outside, the stretches 1..3 (length 2)
                        // and 7..8 (length 1) remain, so yUp0 = 2.
                        if (kk > 2)
                        {
                            for (int k0 = 2; k0 <= kk; k0 = k0 + 1)
                            {
                                x00 = xRight;
                                y00 = 0.5 * (yPnt[k0 - 1] + yPnt[k0]);
                                n = BorderPointMerger.in_out(kPoint, ref xr, ref yr, x00, y00);
                                if (n != 0)
                                {
                                    dRight = System.Math.Abs(yPnt[k0] - yPnt[k0 - 1]);
                                    if (dRight > dLoMax)
                                    {
                                        dLoMax = dRight;
                                        xLef0 = xRight;  yUp0 = 0.5 *  (yPnt[k0 -1] + yPnt[k0]);
                                    }
                                }
                            }
                        }

                        // A single word is shifted left by half the label width, several words by
                        // a quarter. If kWords is 0, xLab/yLab are not changed. kWords comes from
                        // BorderPointMerger.ShareString applied to s1 with space, comma and tab as
                        // delimiters.
                        if (kWords == 1)
                        {
                            xLab[m] = xLef0 - 0.5 * dLeft;
                            yLab[m] = yUp0 + reSym;
                        }

                        if (kWords > 1)
                        {
                            xLab[m] = xLef0 - 0.25 * dLeft;
                            yLab[m] = yUp0 + reSym;
                        }
                        
                    }
                    else
                    {

                        // Wide polygon: the vertical line steps right by delLet and, at each
                        // position, the longest inside stretch seen so far is kept.
                        dLoMax = 0.0;
                        xLef0 = yUp0 = 0.0;

                        do
                        {                            
                            // The step happens before any test, so the first line examined is at
                            // xrs + dEdge + delLet.
                            xRight = xRight + delLet; xRight1 = xRight;
                            xEnd = xEnd + delLet;
                            kk = 0;

                            // The scan stops once the label's right end xEnd = xRight + dLeft
                            // would reach xStop. For xrs = 0, xls = 10 and dLeft = 0.02, positions
                            // from 2.002 up to just below 7.98 are tried.
                            if (xEnd >= xStop) { break; }
                            for (int i = 1; i <= kPoint; i = i + 1)
                            {
                                x1 = xr[i - 1]; y1 = yr[i - 1];
                                x2 = xr[i]; y2 = yr[i];
                                n = 1;
                                BorderPointMerger.TwoLine(xRight, yUp, x1, y1, xRight1, yLower,
                                    x2, y2, out xdel, out ydel, ref n);
                                if (xdel != 0.0 || ydel != 0.0)
                                {
                                    kk = kk + 1;
                                    xPnt[kk] = xdel; yPnt[kk] = ydel;
                                }
                            }
                            // A line with fewer than two crossings contributes nothing; continue
                            // goes straight to the loop condition.
                            if (kk < 2) { continue; }
                            //---------------------------------------------
                            //
                            if (kk == 2)  // pereseklo polilinii v 2 tochkah
                            {
                                // With two crossings the whole stretch between them is taken as
                                // inside, without an in_out test.
                                dRight = System.Math.Abs(yPnt[2] - yPnt[1]);
                                // The strict comparison keeps the first (leftmost) position when
                                // two stretches are equally long.
                                if (dRight > dLoMax)
                                {
                                    dLoMax = dRight;
                                    xLef0 = xRight; yUp0 = 0.5 * (yPnt[1] + yPnt[2]);
                                }
                            }

                            if (kk > 2)
                            {
                                for (int k0 = 2; k0 <= kk; k0 = k0 + 1)
                                {
                                    x00 = xRight;  y00 = 0.5 * (yPnt[k0 - 1] + yPnt[k0]);
                                    n = BorderPointMerger.in_out(kPoint, ref xr, ref yr, x00, y00);
                                    if (n != 0)
                                    {
                                        dRight = System.Math.Abs(yPnt[k0] - yPnt[k0 - 1]);
                                        if (dRight > dLoMax)
                                        {
                                            dLoMax = dRight;
                                            xLef0 = xRight; yUp0 = 0.5 * (yPnt[k0 - 1] + yPnt[k0]);
                                        }
                                    }
                                }
                            }
                        } while (xEnd < xStop);

                        //---------------------------------------------------------
                        //
                        //                   Koordinaty nads
                        //
                        //---------------------------------------------------------
                        if (kWords == 1)
                        {
                            xLab[m] = xLef0 - 0.5 * dLeft;
                            yLab[m] = yUp0 + reSym;
                        }

                        if (kWords > 1)
                        {
                            xLab[m] = xLef0 - 0.25 * dLeft;
                            yLab[m] = yUp0 + reSym;
                        }
                    }

                } // nLab != 0

            }  // po geo` polig OGS

        }




        //=====================================================
        //
        //     Keep data for geological polygonal layer (OGS)
        //=====================================================
        public void KeepPolyLayer(string fPolyLayer, string fileAdd, string sName1, string sName2, ref int kPolyLayer,
           int[] nLab, double[] xLab, double[] yLab, ref int[] kPoly1, ref int[] kPoly2, double[] xPol, double[] yPol,
           int[] kp1, int[] kp2, int[] nc, double[] xc, double[] yc, double[] sc, double[] xw, double[] yw)
        {
            // Stores the caller's polygon layer under the name pair in the library file
            // fPolyLayer. If the file does not exist, it is created holding just this record.
            // Otherwise every record with a different name pair is copied to fileAdd, the new
            // record is appended, and fileAdd is copied back over fPolyLayer with a fresh count.
            // kp1, kp2, nc, xc, yc, xw and yw serve only as buffers for the records being copied.
            int a, b, c, kount, kGeoMax, kLayer;
            string xx = "", yy = "";
            int kpol = 0;

            //----------------------------------------------------------------------
            //
            //       create file if it dosn't exist
            //
            //----------------------------------------------------------------------
            if (!(File.Exists(fPolyLayer)))
            {
                // Library layout: an int record count, then for each record two names and a layer
                // count, and for each layer a label code, label x and y, an index range and the
                // coordinates for that range.
                kpol = 1;
                FileStream fs = new FileStream(fPolyLayer, FileMode.CreateNew);
                BinaryWriter binw = new BinaryWriter(fs);
                binw.Write(kpol);
                for (int jj = 1; jj <= kpol; jj = jj + 1)
                {
                    binw.Write(sName1); binw.Write(sName2);
                    binw.Write(kPolyLayer);
                    for (int m = 1; m <= kPolyLayer; m = m + 1)
                    {
                        binw.Write(nLab[m]);
                        binw.Write(xLab[m]); binw.Write(yLab[m]);
                        binw.Write(kPoly1[m]); binw.Write(kPoly2[m]);
                        // The range is written as stored, so a reader puts the coordinates back at
                        // the same indices.
                        a = kPoly1[m]; b = kPoly2[m];
                        for (int k = a; k <= b; k = k + 1)
                        { binw.Write(xPol[k]); binw.Write(yPol[k]); }
                    }
                }
                // The new file already holds the record, so the method returns before the rewrite
                // path.
                fs.Close();
                binw.Close();
                return;
            }

            //--------------------------------------------------------
            //
            //   delete data with legenda already in the library
            //   (obnovlenie otdel`nyh sloev legendy hydrogeologii)
            //
            //--------------------------------------------------------
            if (File.Exists(fPolyLayer))
            {
                c = 0; kGeoMax = 0;

                FileStream fs = new FileStream(fPolyLayer, FileMode.Open, FileAccess.Read);
                BinaryReader binr = new BinaryReader(fs);

                // fileAdd is removed first because FileMode.CreateNew throws if the file already
                // exists.
                if (File.Exists(fileAdd)) File.Delete(fileAdd);
                FileStream fs1 = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter binw1 = new BinaryWriter(fs1);


                //----------------------------------------------------------------------
                //
                //         rewrite data except that for sName1 & sName2
                //   
                //----------------------------------------------------------------------
                try
                {

                    // Each stored record is read into the buffers and then either copied or
                    // dropped, so only one record is held at a time.
                    kpol = binr.ReadInt32();
                    for (int jj = 1; jj <= kpol; jj = jj + 1)
                    {

                        xx = binr.ReadString(); yy = binr.ReadString();
                        kLayer = binr.ReadInt32();
                        for (int i = 1; i <= kLayer; i = i + 1)
                        {
                            nc[i] = binr.ReadInt32();
                            xc[i] = binr.ReadDouble();
                            yc[i] = binr.ReadDouble();
                            kp1[i] = binr.ReadInt32(); kp2[i] = binr.ReadInt32();
                            a = kp1[i]; b = kp2[i];
                            for (int k = a; k <= b; k = k + 1)
                            {
                                xw[k] = binr.ReadDouble(); yw[k] = binr.ReadDouble();
                            }
                        }

                        c = 0;
                        // A record matching the name pair in either order is dropped. Every old
                        // copy of the pair is removed, not just the first.
                        if (sName1 == xx && sName2 == yy) { c = c + 1; }
                        if (c == 0 && sName2 == xx && sName1 == yy) { c = c + 1; }

                        if (c <= 0)
                        {
                            // kGeoMax counts the records written to fileAdd. That file has no
                            // leading count, so this number drives the second pass.
                            kGeoMax = kGeoMax + 1;
                            binw1.Write(xx); binw1.Write(yy);
                            binw1.Write(kLayer);
                            for (int i = 1; i <= kLayer; i = i + 1)
                            {
                                binw1.Write(nc[i]);
                                binw1.Write(xc[i]); binw1.Write(yc[i]);
                                binw1.Write(kp1[i]); binw1.Write(kp2[i]);
                                a = kp1[i]; b = kp2[i];
                                for (int k = a; k <= b; k = k + 1)
                                { binw1.Write(xw[k]); binw1.Write(yw[k]); }
                            }
                        }

                    }
                    // The caller's record is appended last, after all the kept records.
                    kGeoMax = kGeoMax + 1;
                    binw1.Write(sName1); binw1.Write(sName2);
                    binw1.Write(kPolyLayer);
                    for (int jj = 1; jj <= kPolyLayer; jj = jj + 1)
                    {
                        binw1.Write(nLab[jj]);
                        binw1.Write(xLab[jj]); binw1.Write(yLab[jj]);
                        binw1.Write(kPoly1[jj]); binw1.Write(kPoly2[jj]);
                        a = kPoly1[jj]; b = kPoly2[jj];
                        for (int k = a; k <= b; k = k + 1)
                        { binw1.Write(xPol[k]); binw1.Write(yPol[k]); }

                    }


                }
                catch (Exception)
                {
                    // On any read or write failure both files are closed and the method returns.
                    // fPolyLayer is left unchanged because it has only been read so far, while
                    // fileAdd may be partly written.
                    Console.WriteLine("The Read operation failed as expected.");
                    fs.Close(); binr.Close();
                    fs1.Close(); binw1.Close();
                    return;
                }

                fs.Close(); binr.Close();
                fs1.Close(); binw1.Close();


                //----------------------------------------------------------------------
                //
                //          open old and new file and keep only new
                //
                //----------------------------------------------------------------------
                kount = kGeoMax;
                FileStream fss = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader binn = new BinaryReader(fss);



                if (File.Exists(fPolyLayer)) File.Delete(fPolyLayer);
                FileStream fsss = new FileStream(fPolyLayer, FileMode.CreateNew);
                BinaryWriter binnn = new BinaryWriter(fsss);
                binnn.Write(kount);

                for (int jj = 1; jj <= kGeoMax; jj = jj + 1)
                {
                    // The caller's arrays act as the copy buffer. Because the new record was
                    // written last, they and kPolyLayer end up holding that same record's values
                    // again.
                    sName1 = binn.ReadString(); sName2 = binn.ReadString();
                    kPolyLayer = binn.ReadInt32();
                    binnn.Write(sName1); binnn.Write(sName2);
                    binnn.Write(kPolyLayer);
                    for (int m = 1; m <= kPolyLayer; m = m + 1)
                    {
                        nLab[m] = binn.ReadInt32();
                        xLab[m] = binn.ReadDouble(); yLab[m] = binn.ReadDouble();
                        kPoly1[m] = binn.ReadInt32(); kPoly2[m] = binn.ReadInt32();
                        a = kPoly1[m]; b = kPoly2[m];
                        for (int k = a; k <= b; k = k + 1)
                        { xPol[k] = binn.ReadDouble(); yPol[k] = binn.ReadDouble(); }

                        binnn.Write(nLab[m]);
                        binnn.Write(xLab[m]); binnn.Write(yLab[m]);
                        binnn.Write(kPoly1[m]); binnn.Write(kPoly2[m]);
                        a = kPoly1[m]; b = kPoly2[m];
                        for (int k = a; k <= b; k = k + 1)
                        { binnn.Write(xPol[k]); binnn.Write(yPol[k]); }
                    }

                }

                fss.Close(); binn.Close();
                fsss.Close(); binnn.Close();
            }



        }



        //===================================================
        //
        //    Load Data for Geological Layer - OGS
        //===================================================
        public void LoadPolyLayer(string fPolyLayer, string sName1, string sName2,
                                  out int kPolyLayer, int[] nLab, double[] xLab, double[] yLab,
                                  int[] kPoly1, int[] kPoly2, double[] xPol, double[] yPol, out int iCond)
        {

            // Scans the library for the record whose names match the pair. iCond is 0 for the same
            // order and 1 for the swapped order. The output arrays are filled with each record as
            // it is read, so after a match they hold that record.
            int a, b, c;
            string xx, yy;
            int kGeoMax = 0;
            iCond = 0; kPolyLayer = 0;
            xx = ""; yy = "";

            if (File.Exists(fPolyLayer))
            {
                c = 0;
                FileStream fs = new FileStream(fPolyLayer, FileMode.Open, FileAccess.Read);
                BinaryReader binr = new BinaryReader(fs);

                try
                {

                    // Every record is read completely before the comparison, since that is the
                    // only way to reach the next one.
                    kGeoMax = binr.ReadInt32();
                    for (int jj = 1; jj <= kGeoMax; jj = jj + 1)
                    {



                        xx = binr.ReadString();  yy = binr.ReadString();
                        kPolyLayer = binr.ReadInt32();

                        for (int m = 1; m <= kPolyLayer; m = m + 1)
                        {

                            nLab[m] = binr.ReadInt32();
                            xLab[m] = binr.ReadDouble();
                            yLab[m] = binr.ReadDouble();
                            kPoly1[m] = binr.ReadInt32();
                            kPoly2[m] = binr.ReadInt32();
                            a = kPoly1[m]; b = kPoly2[m];
                            for (int n = a; n <= b; n = n + 1)
                            {
                                xPol[n] = binr.ReadDouble();
                                yPol[n] = binr.ReadDouble();
                            }
                        }

                        c = 0;
                        // The same order is checked first. For a record stored as ("A","B"),
                        // sName1 = "A" and sName2 = "B" gives iCond = 0, while sName1 = "B" and
                        // sName2 = "A" gives iCond = 1.
                        if (sName1 == xx && sName2 == yy)
                        {
                            c = c + 1; iCond = 0;
                        }
                        if (c > 0) break;

                        if (sName2 == xx && sName1 == yy)
                        {
                            c = c + 1; iCond = 1;
                        }
                        if (c > 0) break;

                    }

                }
                catch (Exception)
                {
                    // A read failure is absorbed here. c still shows whether a match was made
                    // before it, and the check below handles the rest.
                    Console.WriteLine("The Read operation failed as expected.");
                }

                fs.Close(); binr.Close();
                // With no match, kPolyLayer is set to 0 so callers ignore the arrays, which still
                // hold the last record read.
                if (c == 0) { kPolyLayer = 0; }

            }

            return;

        }





        //=========================================
        //
        //     Profil's linya skrvazh` skvagini
        // + all information about wells. 
        //
        //=========================================
        public void LoadWellGeo(string fProfGeo, int[] nDop, double[] hDop, out int kFake, string[] sFake, 
                double[] xFake, double[] yFake, double[] zFake, double[] dFake, int[] kw, int[] kw1, int[] kw2,
                int[] nFake, double[] hFake)
        {

            // Reads well records one after another: a name, four doubles, a count k1, then k1
            // pairs of an int code and a double. The pairs of all wells are appended to the flat
            // arrays nFake/hFake, and kw keeps each well's count.
            int k1, kAll; string ss = "";
            kFake = 0;
            if (File.Exists(fProfGeo))
            {
                kAll = 0;
                double xx, yy, zz, dd;

                FileStream fs = new FileStream(fProfGeo, FileMode.Open, FileAccess.Read);
                BinaryReader binr = new BinaryReader(fs);
                //
                //    read all wells
                //
                try
                {

                    // BinaryReader.ReadString throws rather than returning null at the end of the
                    // stream, so the loop ends through the catch below. kFake is raised only after
                    // a whole record has been read, so a record cut short is not counted.
                    while ((ss = binr.ReadString()) != null)
                    {
                        xx = binr.ReadDouble(); yy = binr.ReadDouble();
                        zz = binr.ReadDouble(); dd = binr.ReadDouble();
                        k1 = binr.ReadInt32();
                        for (int k = 1; k <= k1; k = k + 1)
                        {
                            // nDop/hDop hold one well's pairs before they are appended to the flat
                            // arrays.
                            nDop[k] = binr.ReadInt32();
                            hDop[k] = binr.ReadDouble();
                        }
                        //
                        //       store information for a well
                        //
                        kFake = kFake + 1;
                        kw[kFake] = k1;
                        sFake[kFake] = ss;
                        xFake[kFake] = xx; yFake[kFake] = yy;
                        zFake[kFake] = zz; dFake[kFake] = dd;
                        for (int k = 1; k <= k1; k = k + 1)
                        {
                            kAll = kAll + 1;
                            nFake[kAll] = nDop[k];
                            hFake[kAll] = hDop[k];
                        }

                    }//end kSkb

                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                fs.Close(); binr.Close();

                // kw1/kw2 give each well's start and end index in nFake/hFake as running sums:
                // counts 3, 2, 4 produce ranges 1..3, 4..5 and 6..9.
                kw1[1] = 1; kw2[1] = kw[1];
                if (kFake > 1)
                {
                    for (int k = 2; k <= kFake; k = k + 1)
                    {
                        kw1[k] = kw2[k - 1] + 1;
                        kw2[k] = kw2[k - 1] + kw[k];
                    }
                }
            }
        }



        //====================================================
        //
        //              Keep dannye profilja
        //
        //  kPnt - tochki skvagin, xx-label symbol
        //====================================================
        public void KeepSidePoly(string fSidePoly, int kPoly, int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
                                 int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign)
        {
            // Writes sign points (count, then code, x, y for each), then polygons (count, then
            // index range and coordinates for each). Any existing file is replaced.
            int k1, b;
            if (File.Exists(fSidePoly))  File.Delete(fSidePoly);
            FileStream fs = new FileStream(fSidePoly, FileMode.CreateNew);
            BinaryWriter binw = new BinaryWriter(fs);
            try
            {

                binw.Write(kPntSign);
                if (kPntSign > 0)
                {
                    for (int k = 1; k <= kPntSign; k = k + 1)
                    {
                        binw.Write(nPntSign[k]);
                        binw.Write(xPntSign[k]);
                        binw.Write(yPntSign[k]);
                    }
                }
                binw.Write(kPoly);
                if (kPoly > 0)
                {
                    for (int k = 1; k <= kPoly; k = k + 1)
                    {
                        binw.Write(kPol1[k]);
                        binw.Write(kPol2[k]);
                        k1 = kPol1[k]; b = kPol2[k];
                        for (int m = k1; m <= b; m = m + 1)
                        {
                            binw.Write(xPol[m]);
                            binw.Write(yPol[m]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("The Read operation failed as expected.");
                fs.Close(); binw.Close();
                File.Delete(fSidePoly);
                // On a write failure the stream is closed, the partly written file is deleted and
                // the exception is rethrown to the caller.
                throw;
            }
            fs.Close(); binw.Close();
        }



        //====================================================
        //
        //              Keep dannye giprofdonnyh slov
        //
        //====================================================
        public void KeepProfFull(string fProfFull, int kPoly, int[] nLab, double[] xLab, double[] yLab,
                                 int[] kPol1, int[] kPol2, double[] xPol, double[] yPol)
        {
            // Writes polygons in the same per-layer layout as the library (code, label x and y,
            // range, coordinates) but without names or a record level. LoadProfFull reads this
            // layout back.
            int k1, b;
            if (File.Exists(fProfFull)) File.Delete(fProfFull);
            FileStream fs = new FileStream(fProfFull, FileMode.CreateNew);
            BinaryWriter binw = new BinaryWriter(fs);
            try
            {
                binw.Write(kPoly);
                if (kPoly > 0)
                {
                    for (int k = 1; k <= kPoly; k = k + 1)
                    {
                        binw.Write(nLab[k]);
                        binw.Write(xLab[k]);
                        binw.Write(yLab[k]);
                        binw.Write(kPol1[k]);
                        binw.Write(kPol2[k]);
                        k1 = kPol1[k];  b = kPol2[k];
                        for (int m = k1; m <= b; m = m + 1)
                        {
                            binw.Write(xPol[m]);
                            binw.Write(yPol[m]);
                        }
                    }

                }
            }
            catch (Exception)
            {
                // A failure is only logged, so the file keeps whatever was written before it.
                Console.WriteLine("The Read operation failed as expected.");
            }
            fs.Close(); binw.Close();
        }



        //======================================================
        //
        //       input ispol`zujetsja dlja legendy
        //
        //======================================================
        public void LoadProfFull(string fProfFull, out int kProfFull, int[] nLab, double[] xLab, double[] yLab,
                                 int[] kPol1, int[] kPol2, double[] xPol, double[] yPol)
        {
            // Mirrors KeepProfFull: each polygon's coordinates return to the same indices they
            // were saved from, so xPol and yPol must reach the largest end index in the file.
            int k1, b;
            kProfFull = 0;
            if (File.Exists(fProfFull))
            {
                FileStream fs = new FileStream(fProfFull, FileMode.Open, FileAccess.Read);
                BinaryReader binr = new BinaryReader(fs);

                try
                {
                    kProfFull = binr.ReadInt32();
                    if (kProfFull > 0)
                    {
                        for (int k = 1; k <= kProfFull; k = k + 1)
                        {
                            nLab[k] = binr.ReadInt32();
                            xLab[k] = binr.ReadDouble();
                            yLab[k] = binr.ReadDouble();
                            kPol1[k] = binr.ReadInt32();
                            kPol2[k] = binr.ReadInt32();
                            k1 = kPol1[k]; b = kPol2[k];
                            for (int m = k1; m <= b; m = m + 1)
                            {
                                xPol[m] = binr.ReadDouble();
                                yPol[m] = binr.ReadDouble();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // After a failure, kProfFull still holds the count from the header even if
                    // fewer polygons were actually read.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                fs.Close(); binr.Close();

            }
        }



        //======================================================
        //
        //       Keep (iParam = 1) or load (iParam = 2)
        //       the points of the profile line
        //
        //======================================================
        public void KeepLoadProf(int iParam, string fPntProf, ref int kPointProf, string[] nameProf,
                                 double[] xPntProf, double[] yPntProf)
        {
            // iParam 1 saves the profile points (count, then name, x and y for each). iParam 2
            // loads them. Any other value does nothing.
            if (iParam == 1)
            {
                // A profile needs at least two points. With fewer, nothing is written and any
                // existing file is kept.
                if (kPointProf < 2) return;
                if (File.Exists(fPntProf)) File.Delete(fPntProf);
                FileStream fs = new FileStream(fPntProf, FileMode.CreateNew);
                BinaryWriter binw = new BinaryWriter(fs);
                binw.Write(kPointProf);
                // Always true here, since fewer than two points returned above.
                if (kPointProf > 0)
                {
                    for (int k = 1; k <= kPointProf; k = k + 1)
                    {
                        binw.Write(nameProf[k]);
                        binw.Write(xPntProf[k]);
                        binw.Write(yPntProf[k]);
                    }
                }
                binw.Close(); fs.Close();
            }

            if (iParam == 2)
            {
                // The count is zeroed first so a missing file yields no points.
                kPointProf = 0;
                if (File.Exists(fPntProf))
                {
                    FileStream fs = new FileStream(fPntProf, FileMode.Open, FileAccess.Read);
                    BinaryReader binr = new BinaryReader(fs);
                    try
                    {
                        kPointProf = binr.ReadInt32();
                        // A stored count of 0 or 1 reads no points, yet kPointProf keeps that
                        // count; for a count of 1 the caller gets 1 with untouched arrays.
                        if (kPointProf > 1)
                        {
                            for (int k = 1; k <= kPointProf; k = k + 1)
                            {
                                nameProf[k] = binr.ReadString();
                                xPntProf[k] = binr.ReadDouble();
                                yPntProf[k] = binr.ReadDouble();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A failure partway through leaves kPointProf at the header count, with
                        // only the points read before the failure filled in.
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    fs.Close(); binr.Close();
                }
            }
        }
    }
}
