/*
 * Four archive routines each call a loader that fills shared 1-based class arrays, pick a start
 * and an end point from them, and pass those points with the shared work arrays to KeepArchLayer
 * under an nProc code of 700, 800, 900 or 750. ForthArchive, SixthArchive and SeventhArchive step
 * through consecutive pairs of entries, while FifthArchive pairs the first and last entry of each
 * named polyline. DrawProfilGeo paints labelled polygons in layers, using GetWinPoints to turn a
 * point range into window Points and DrawBorder for entries whose label is below 1. SideCheck
 * gathers the points at the smallest and largest x of one side line and counts repeats of their y
 * values, raising kError when too few repeat.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Runs each neighbouring pair of entries as one section; the loop starts at 2 so
        /// kPolyLayer = 4 gives pairs 1-2, 2-3 and 3-4, and a kPolyLayer below 2 gives no section.
        /// </summary>
        public void ForthArchive()
        {
            int nFromBase;
            int nLastBase;
            int i;
            int kTemp;
            int kPolyLayer;

            int k = 0;
            double xBeg = 0.0, yBeg = 0.0, zBeg = 0.0, pBeg = 0.0;
            double xEnd = 0.0, yEnd = 0.0, zEnd = 0.0, pEnd = 0.0;

            string sPolName = "";
            string namePolyEnd = "";

            LoadWellGeo(f700Geo, nWork, zWork, out kPolyLayer, namePik, xPik, yPik, zPik, pWork,
                nDop3, nDop1, nDop2, nSpot, zSpot);

            for (int nWell = 2; nWell <= kPolyLayer; nWell++)
            {
                sPolName = namePik[nWell - 1];
                xBeg = xPik[nWell - 1];
                yBeg = yPik[nWell - 1];
                zBeg = zPik[nWell - 1];
                pBeg = pWork[nWell - 1];
                // nDop1 and nDop2 hold, for each entry, the first and last index of its run in
                // nSpot and zSpot; they are read here, before the same arrays are handed to
                // LoadProfLayer and to KeepArchLayer by ref.
                nFromBase = nDop1[nWell - 1];
                nLastBase = nDop2[nWell - 1];

                kTemp = 0;

                // Copies the start entry's run into n1Layer and h1Layer from index 1, so nDop1 = 5
                // and nDop2 = 7 gives n1Layer[1..3] = nSpot[5..7]; if the last index is below the
                // first, nothing is copied and older contents stay.
                for (i = nFromBase; i <= nLastBase; i++)
                {
                    kTemp = kTemp + 1;
                    n1Layer[kTemp] = nSpot[i];
                    h1Layer[kTemp] = zSpot[i];
                }

                // The end entry is the next index, so it becomes the start entry of the following
                // pass.
                namePolyEnd = namePik[nWell];
                xEnd = xPik[nWell];
                yEnd = yPik[nWell];
                zEnd = zPik[nWell];
                pEnd = pWork[nWell];
                nFromBase = nDop1[nWell];
                nLastBase = nDop2[nWell];

                kTemp = 0;

                // Fills n2Layer and h2Layer with the end entry's run in the same way; both layer
                // pairs are class fields, not arguments of the calls below.
                for (i = nFromBase; i <= nLastBase; i++)
                {
                    kTemp = kTemp + 1;
                    n2Layer[kTemp] = nSpot[i];
                    h2Layer[kTemp] = zSpot[i];
                }

                // k comes back from LoadProfLayer and goes on by ref into KeepArchLayer.
                LoadProfLayer(fProfLayer, sPolName, namePolyEnd, out k, nWork1, xWork1, yWork1, zAdd,
                    nDop1, nDop2, xWork2, yWork2);

                // nProc is a class field set just before the call, and it is also passed to
                // KeepArchLayer as an argument.
                nProc = 700;

                KeepArchLayer(fArchLayer, fileAdd, sPolName, xBeg, yBeg, zBeg, pBeg,
                    namePolyEnd, xEnd, yEnd, zEnd, pEnd, ref k, nWork1, xWork1, yWork1,
                    ref nDop1, ref nDop2, xWork2, yWork2, kParc1, kParc2,
                    nWork, xWork, yWork, zWork, xAdd, yAdd, nProc);
            }
        }

        /// <summary>
        /// The first Load800Full call, in mode 1 with an empty name, gives the count k52 and the
        /// names in namePolyFin; each name is then handled by Load800Geo and a mode 2 Load800Full
        /// call, and k52 = 0 writes nothing.
        /// </summary>
        public void FifthArchive()
        {
            int i;
            int kParcProf;
            int kLineProf;
            int kTemp;

            int k52;
            int kPolyLayer;

            double xBeg, yBeg, zBeg, pBeg, xEnd, yEnd, zEnd, pEnd;

            string sPolName = "";
            string namePolyBeg = "";
            string namePolyEnd = "";

            // Both counters start at zero and are passed by ref, so each Load800Full call receives
            // the values the previous call left; kLineProf later goes into KeepArchLayer.
            kParcProf = kLineProf = 0;

            Load800Full(1, f800Full, sPolName, ref kParcProf, nameParc, xLinParc, yLinParc, ref kLineProf,
                nWork1, xWork1, yWork1, nDop1, nDop2, xWork2, yWork2, out k52, namePolyFin);

            for (i = 1; i <= k52; i++)
            {
                sPolName = namePolyFin[i];

                Load800Geo(f800Geo, sPolName, out kPolyLayer, namePik, xPik, yPik, zPik, zSour,
                    nDop1, nDop2, nSpot, zSpot);

                Load800Full(2, f800Full, sPolName, ref kParcProf, nameParc, xLinParc, yLinParc, ref kLineProf,
                    nWork1, xWork1, yWork1, nDop1, nDop2, xWork2, yWork2, out kTemp, nameAdd);

                // Unlike the pairing routines, the section runs from entry 1 to entry kPolyLayer
                // of this polyline, and the p values come from zSour rather than pWork.
                namePolyBeg = namePik[1];
                xBeg = xPik[1];
                yBeg = yPik[1];
                zBeg = zPik[1];
                pBeg = zSour[1];

                namePolyEnd = namePik[kPolyLayer];
                xEnd = xPik[kPolyLayer];
                yEnd = yPik[kPolyLayer];
                zEnd = zPik[kPolyLayer];
                pEnd = zSour[kPolyLayer];

                nProc = 800;

                KeepArchLayer(fArchLayer, fileAdd, namePolyBeg, xBeg, yBeg, zBeg, pBeg,
                    namePolyEnd, xEnd, yEnd, zEnd, pEnd, ref kLineProf, nWork1, xWork1, yWork1,
                    ref nDop1, ref nDop2, xWork2, yWork2, kParc1, kParc2,
                    nWork, xWork, yWork, zWork, xAdd, yAdd, nProc);
            }
        }

        /// <summary>
        /// Walks consecutive pairs like ForthArchive, with f900Geo and f900Layer as inputs, but
        /// copies no spot runs into the layer arrays.
        /// </summary>
        public void SixthArchive()
        {
            int j, kTemp;
            string sPolName = "", namePolyEnd = "";
            double xBeg, yBeg, zBeg, pBeg, xEnd, yEnd, zEnd, pEnd;

            LoadWellGeo(f900Geo, nWork, zWork, out j, namePik, xPik, yPik, zPik, pWork,
                nDop3, nDop1, nDop2, nSpot, zSpot);

            for (int i = 2; i <= j; i++)
            {
                sPolName = namePik[i - 1];
                xBeg = xPik[i - 1];
                yBeg = yPik[i - 1];
                zBeg = zPik[i - 1];
                pBeg = pWork[i - 1];

                namePolyEnd = namePik[i];
                xEnd = xPik[i];
                yEnd = yPik[i];
                zEnd = zPik[i];
                pEnd = pWork[i];

                // kTemp is filled here and handed by ref to KeepArchLayer.
                LoadProfLayer(f900Layer, sPolName, namePolyEnd, out kTemp, nWork1, xWork1, yWork1, zAdd,
                    nDop1, nDop2, xWork2, yWork2);

                nProc = 900;

                KeepArchLayer(fArchLayer, fileAdd, sPolName, xBeg, yBeg, zBeg, pBeg,
                    namePolyEnd, xEnd, yEnd, zEnd, pEnd, ref kTemp, nWork1, xWork1, yWork1,
                    ref nDop1, ref nDop2, xWork2, yWork2, kParc1, kParc2,
                    nWork, xWork, yWork, zWork, xAdd, yAdd, nProc);
            }
        }

        /// <summary>
        /// Follows the same steps as ForthArchive, using f750Geo and f750Poly and the code 750.
        /// </summary>
        public void SeventhArchive()
        {
            int i;

            string sPolName = "", namePolyEnd = "";

            int k = 0;
            double xBeg = 0.0, yBeg = 0.0, zBeg = 0.0, pBeg = 0.0;
            double xEnd = 0.0, yEnd = 0.0, zEnd = 0.0, pEnd = 0.0;
            int kPolyLayer;
            int nFromBase;
            int nLastBase;
            int kTemp;

            LoadWellGeo(f750Geo, nWork, zWork, out kPolyLayer, namePik, xPik, yPik, zPik, pWork,
                nDop3, nDop1, nDop2, nSpot, zSpot);

            for (int nWell = 2; nWell <= kPolyLayer; nWell++)
            {
                sPolName = namePik[nWell - 1];
                xBeg = xPik[nWell - 1];
                yBeg = yPik[nWell - 1];
                zBeg = zPik[nWell - 1];
                pBeg = pWork[nWell - 1];
                nFromBase = nDop1[nWell - 1];
                nLastBase = nDop2[nWell - 1];

                kTemp = 0;

                for (i = nFromBase; i <= nLastBase; i++)
                {
                    kTemp = kTemp + 1;
                    n1Layer[kTemp] = nSpot[i];
                    h1Layer[kTemp] = zSpot[i];
                }

                namePolyEnd = namePik[nWell];
                xEnd = xPik[nWell];
                yEnd = yPik[nWell];
                zEnd = zPik[nWell];
                pEnd = pWork[nWell];
                nFromBase = nDop1[nWell];
                nLastBase = nDop2[nWell];

                // A separate counter indexes n2Layer and h2Layer; like the first run, it starts
                // the copy at index 1.
                int kTemp2 = 0;

                for (i = nFromBase; i <= nLastBase; i++)
                {
                    kTemp2 = kTemp2 + 1;
                    n2Layer[kTemp2] = nSpot[i];
                    h2Layer[kTemp2] = zSpot[i];
                }

                LoadProfLayer(f750Poly, sPolName, namePolyEnd, out k, nWork1, xWork1, yWork1, zAdd,
                    nDop1, nDop2, xWork2, yWork2);

                nProc = 750;

                KeepArchLayer(fArchLayer, fileAdd, sPolName, xBeg, yBeg, zBeg, pBeg,
                    namePolyEnd, xEnd, yEnd, zEnd, pEnd, ref k, nWork1, xWork1, yWork1,
                    ref nDop1, ref nDop2, xWork2, yWork2, kParc1, kParc2,
                    nWork, xWork, yWork, zWork, xAdd, yAdd, nProc);
            }
        }

        /// <summary>
        /// All label, polygon and style arrays are 1-based up to kPolyLayer, and kPol1[j]..kPol2[j]
        /// is the index range of polygon j in xPol and yPol; iParam 1 draws the label numbers,
        /// iParam 2 draws fills and symbol text, and outlines are drawn for any iParam.
        /// </summary>
        public void DrawProfilGeo(PaintEventArgs e, int iParam, int kPolyLayer, int[] nLab, double[] xLab,
            double[] yLab, int[] kPol1, int[] kPol2, double[] xPol, double[] yPol, int kProfSymb,
            string[] sProfSymb, int[] nprSign2, int[] nprItem, int[] nprBackCol, double scaleWellToWin,
            double xWellBegX, double yWellBegY, int xWellBegWin, int yWellBegWin, SolidBrush[] brColor,
            Pen[] pnColor, double[] xr, double[] yr)
        {
            Graphics g = e.Graphics;

            string sTempStr = "";

            int i = kPolyLayer;
            int j, xWin, yWin, xWin2, yWin2;

            double x, y;

            int nLab1 = 8;

            int j34j, nTemp, nFromNPoint, nToPoint;

            const int ktemp40 = 50;

            char[] stLmtrs = { ' ', ',', '\t' };
            string[] saSubStr = new string[ktemp40];

            int kNItem = 0;

            Point[] winPoints;

            // Entries with a label of 1 or more get their number drawn at (xLab, yLab) mapped to
            // the window; entries below 1 are drawn as borders instead.
            if (iParam == 1)
            {
                for (j = 1; j <= i; j++)
                {
                    if (nLab[j] < 1)
                    {
                        winPoints = GetWinPoints(kPol1[j], kPol2[j], xPol, yPol, xr, yr, scaleWellToWin,
                            xWellBegX, yWellBegY, xWellBegWin, yWellBegWin);

                        DrawBorder(g, winPoints, nLab[j], xLab, j);

                        continue;
                    }

                    x = xLab[j];
                    y = yLab[j];

                    BorderPointMerger.XYtoWIN(x, y, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                        out xWin, out yWin);

                    sTempStr = Convert.ToString(nLab[j]);
                    using (Font fnLab = new Font("Bold", nLab1))
                        g.DrawString(sTempStr, fnLab, Brushes.Black, xWin, yWin);
                }
            }

            // Fills come first so that text and outlines painted later are not covered.
            if (iParam == 2)
            {
                for (j = 1; j <= i; j++)
                {
                    winPoints = GetWinPoints(kPol1[j], kPol2[j], xPol, yPol, xr, yr, scaleWellToWin,
                        xWellBegX, yWellBegY, xWellBegWin, yWellBegWin);

                    if (nLab[j] < 1)
                    {
                        DrawBorder(g, winPoints, nLab[j], xLab, j);

                        continue;
                    }

                    nTemp = 0;

                    // The first entry in nprSign2 that equals the label supplies the background
                    // code; with no match nTemp stays 0 and nothing is filled.
                    for (j34j = 1; j34j <= kProfSymb; j34j++)
                        if (nprSign2[j34j] == nLab[j])
                        {
                            nTemp = nprBackCol[j34j];
                            break;
                        }

                    // A code of 10 fills white, a code below 10 is used as an index into brColor,
                    // and codes above 10 are not filled.
                    if (nTemp != 0)
                    {
                        if (nTemp == 10)
                            g.FillPolygon(Brushes.White, winPoints);

                        if (nTemp < 10)
                            g.FillPolygon(brColor[nTemp], winPoints);
                    }
                }
            }

            // The second iParam 2 pass writes the symbol text found for each label; a label with
            // no match draws an empty string.
            if (iParam == 2)
            {
                for (j = 1; j <= i; j++)
                {
                    if (nLab[j] < 1)
                    {
                        winPoints = GetWinPoints(kPol1[j], kPol2[j], xPol, yPol, xr, yr, scaleWellToWin,
                            xWellBegX, yWellBegY, xWellBegWin, yWellBegWin);

                        DrawBorder(g, winPoints, nLab[j], xLab, j);

                        continue;
                    }

                    sTempStr = "";

                    for (j34j = 1; j34j <= kProfSymb; j34j++)
                        if (nprSign2[j34j] == nLab[j])
                        {
                            sTempStr = sProfSymb[j34j];
                            break;
                        }

                    BorderPointMerger.ShareString(sTempStr, ktemp40, stLmtrs, out kNItem, out saSubStr);

                    x = xLab[j];
                    y = yLab[j];

                    BorderPointMerger.XYtoWIN(x, y, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                        out xWin, out yWin);

                    using (Font fnLab = new Font("Bold", nLab1))
                        g.DrawString(sTempStr, fnLab, Brushes.Black, xWin, yWin);
                }
            }

            // Draws every positive-label polygon as black segments from point kPol1 to point
            // kPol2; there is no segment back from the last point to the first, so the outline is
            // only closed if the data repeats the first point. Borders are drawn again in this
            // pass, so under iParam 2 each one is drawn three times.
            for (j = 1; j <= i; j++)
            {
                if (nLab[j] < 1)
                {
                    winPoints = GetWinPoints(kPol1[j], kPol2[j], xPol, yPol, xr, yr, scaleWellToWin,
                        xWellBegX, yWellBegY, xWellBegWin, yWellBegWin);

                    DrawBorder(g, winPoints, nLab[j], xLab, j);

                    continue;
                }

                nFromNPoint = kPol1[j];
                nToPoint = kPol2[j];

                for (var j73 = nFromNPoint + 1; j73 <= nToPoint; j73++)
                {
                    BorderPointMerger.XYtoWIN(xPol[j73 - 1], yPol[j73 - 1], scaleWellToWin, xWellBegX, yWellBegY,
                        xWellBegWin, yWellBegWin, out xWin, out yWin);

                    BorderPointMerger.XYtoWIN(xPol[j73], yPol[j73], scaleWellToWin, xWellBegX, yWellBegY,
                        xWellBegWin, yWellBegWin, out xWin2, out yWin2);

                    g.DrawLine(Pens.Black, xWin, yWin, xWin2, yWin2);
                }
            }
        }

        /// <summary>
        /// Copies points nFromNPoint..nToPoint into xr and yr from index 0, overwriting them as
        /// scratch, then maps each one through XYtoWIN; a range of 3..6 gives four Points, and a
        /// reversed range leaves nPointCount at -1 and returns an empty array.
        /// </summary>
        private Point[] GetWinPoints(int nFromNPoint, int nToPoint, double[] xPol, double[] yPol,
            double[] xr, double[] yr, double scaleWellToWin, double xWellBegX, double yWellBegY,
            int xWellBegWin, int yWellBegWin)
        {
            int xWin, yWin;
            int nPointCount = -1;

            for (int j61 = nFromNPoint; j61 <= nToPoint; j61++)
            {
                nPointCount = nPointCount + 1;
                xr[nPointCount] = xPol[j61];
                yr[nPointCount] = yPol[j61];
            }

            Point[] winPoints = new Point[nPointCount + 1];

            for (int j61 = 0; j61 <= nPointCount; j61++)
            {
                BorderPointMerger.XYtoWIN(xr[j61], yr[j61], scaleWellToWin, xWellBegX, yWellBegY,
                    xWellBegWin, yWellBegWin, out xWin, out yWin);

                winPoints[j61].X = xWin;
                winPoints[j61].Y = yWin;
            }

            return winPoints;
        }

        /// <summary>
        /// Positive labels draw nothing here; label 0 gives a red open line of width 2, and a
        /// negative label gives a black open line whose width is read from xLab[j].
        /// </summary>
        private void DrawBorder(Graphics g, Point[] winPoints, int nLabel, double[] xLab, int j)
        {
            if (nLabel == 0)
            {
                Pen pnRed = new Pen(Color.Red, 2);

                for (int j61 = 1; j61 < winPoints.Length; j61++)
                    g.DrawLine(pnRed, winPoints[j61 - 1].X, winPoints[j61 - 1].Y,
                        winPoints[j61].X, winPoints[j61].Y);

                pnRed.Dispose();
            }

            if (nLabel < 0)
            {
                // Widths above 5 are reset to 1 and written back into the caller's xLab array, so
                // later draws see the new value.
                if (xLab[j] > 5)
                {
                    xLab[j] = 1;
                }

                // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
                // neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                int nWidth = Convert.ToInt32(xLab[j]);
                Pen pnBlack = new Pen(Color.Black, nWidth);

                for (int j61 = 1; j61 < winPoints.Length; j61++)
                    g.DrawLine(pnBlack, winPoints[j61 - 1].X, winPoints[j61 - 1].Y,
                        winPoints[j61].X, winPoints[j61].Y);

                pnBlack.Dispose();
            }
        }

        /// <summary>
        /// kError counts the sides that fail, from 0 to 2; a side fails as soon as one of its
        /// distinct y values has too few points.
        /// </summary>
        public void SideCheck(string sName1, string sName2, int kLineSide, int[] kSide1, int[] kSide2,
            double[] xSideLine, double[] ySideLine, out int kError, double[] xr, double[] yr, double[] zr,
            double[] hr)
        {
            kError = 0;

            int j34, j, k63;
            // The x range is taken over points kSide1[kLineSide]..kSide2[kLineSide] of the side
            // line.
            var k2 = kSide2[kLineSide];
            var xMin = 999999.9;
            var xMax = -999999.9;

            for (int j51 = kSide1[kLineSide]; j51 <= k2; j51++)
            {
                if (xSideLine[j51] < xMin)
                    xMin = xSideLine[j51];

                if (xSideLine[j51] > xMax)
                    xMax = xSideLine[j51];
            }

            // Side 1 looks at the points lying exactly on xMin and side 2 at those exactly on
            // xMax; the test is exact equality, so a point that is off by rounding is left out.
            for (int nSide = 1; nSide <= 2; nSide++)
            {
                j34 = 0;

                if (nSide == 1)
                {
                    for (int i = kSide1[kLineSide]; i <= k2; i++)
                    {
                        if (xSideLine[i] == xMin)
                        {
                            ++j34;
                            // zr gets a copy of y, so the repeat counting below works on y values;
                            // filling starts at index 1 and j34 ends as the count.
                            xr[j34] = xMin;
                            yr[j34] = ySideLine[i];
                            zr[j34] = ySideLine[i];
                        }
                    }
                }

                if (nSide == 2)
                {
                    for (int i = kSide1[kLineSide]; i <= k2; i++)
                    {
                        if (xSideLine[i] == xMax)
                        {
                            ++j34;
                            xr[j34] = xMax;
                            yr[j34] = ySideLine[i];
                            zr[j34] = ySideLine[i];
                        }
                    }
                }

                // OrderPnt receives the count and all three arrays by ref, so the order of zr used
                // from here on is whatever it leaves.
                BorderPointMerger.OrderPnt(j34, ref xr, ref yr, ref zr);

                // Builds hr as the distinct values of zr in their order of first appearance; zr =
                // 0,0,5,5,5,10,10 gives hr = 0,5,10 and k63 = 3.
                k63 = 1;
                hr[k63] = zr[1];

                for (int k65 = 1; k65 <= j34; k65++)
                {
                    j = 0;

                    for (int j69 = 1; j69 <= k63; j69++)
                    {
                        if (zr[k65] == hr[j69])
                        {
                            ++j;
                            break;
                        }
                    }

                    if (j <= 0)
                    {
                        ++k63;
                        hr[k63] = zr[k65];
                    }
                }

                // The first and last distinct values need at least two points and each value
                // between them needs at least three; with the counts 2,3,2 from the example there
                // is no error, while a 5 that occurs only twice adds 1 to kError. If there is only
                // one distinct value, it needs two points.
                for (int n = 1; n <= k63; n++)
                {
                    var k71 = 0;

                    for (int j71 = 1; j71 <= j34; j71++)
                    {
                        if (hr[n] == zr[j71])
                            ++k71;
                    }

                    if (n == 1 && k71 < 2)
                    {
                        ++kError;
                        // Stops checking this side after its first failure, so one side adds at
                        // most 1.
                        break;
                    }

                    if (n > 1 && n < k63 && k71 < 3)
                    {
                        ++kError;
                        break;
                    }

                    if (n == k63 && k71 < 2)
                    {
                        ++kError;
                        break;
                    }
                }
            }
        }
    }
}
