/*
 * Two geometry routines work on survey figures held as coordinate arrays with explicit last-index
 * counts. ParallelBorder builds a border polygon offset by sMove from a selection polyline, or
 * from ParallelArcCircle for an arc. It then splits a set of lines: lines that have a point
 * accepted by in_out against that border go to the LinInt arrays, and the rest are compacted in
 * place in the Line arrays. FirstParallel finds a start point and azimuths for a parallel line
 * inside a parcel polygon, and for a straight selection can replace the selection with the parcel
 * chord through that point. Both use TwoLine, in_out and the doubleArray/intArray bound checks,
 * and keep azimuths in [0, 2R).
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {

        #region метод ParallelBorder

        /// <summary>
        /// Selection points use indices 0..kSel. Lines use 1..kLine, with line i owning points
        /// kLine1[i]..kLine2[i] of xLine/yLine and the value rLine[i]. On return the touching lines
        /// sit in the LinInt arrays and nd holds their old numbers. kLine, kLine1, kLine2, rLine,
        /// xLine and yLine then describe only the remaining lines. kpp is scratch for per-line
        /// point counts, and xd/yd are only passed on to ParallelArcCircle.
        /// </summary>
        public static void ParallelBorder(double sMove, int kSel,
            ref double[] xSel, ref double[] ySel, double selRad,
            double xSelRad, double ySelRad,
            ref int kLine, ref double[] rLine, ref int[] kLine1,
            ref int[] kLine2, ref double[] xLine, ref double[] yLine,
            out int kLinInt, ref double[] rLinInt, ref int[] kLinInt1,
            ref int[] kLinInt2, ref double[] xLinInt, ref double[] yLinInt,
            out int kBord, ref double[] xBord, ref double[] yBord,
            ref int[] nd, ref int[] kpp, ref double[] xd, ref double[] yd)
        {
            int i, j, k, k0,
                k1, k2, kk, k00;
            int k01, kCount, kPnt;
            double x, y, z, r, A, B;
            double xp, yp,
                xm, ym, zm,
                Ap,
                xx, yy, x1, y1,
                x2, y2, x3, y3, x4, y4, R;
            double xmax, ymax, xmin, ymin;
            Double dAz = 0;
            double dAzNext;
            int iFirst;
            double[] xrr = new double[5];
            double[] yrr = new double[5];
            int kPoint;
            double[] xx1 = new double[5];
            double[] yy1 = new double[5];
            kk = 0;
            kCount = 0;
            kPnt = 0;

            // Both out counts are set before the bound checks, so an early return still reports
            // zero border points and zero touching lines.
            kLinInt = 0;
            kBord = 0;

            k0 = 0;
            k01 = 0;
            k00 = 0;
            k2 = 0;
            k1 = 0;

            // R holds pi to seven places; every azimuth below is brought into [0, 2R) by adding or
            // subtracting 2R once.
            R = 3.1415926;
            yy = xx = z = r = 0.0;
            ym = xm = A = B = 0.0;
            Ap = y = x = 0.0;
            y2 = x2 = y1 = x1 = 0.0;
            ymax = xmax = ymin = xmin = 0.0;
            dAz = dAzNext = 0.0;

            // With sMove 0, the outward walk near the end would never move, because r would stay
            // 0; the floor makes every step at least 0.1.
            if (sMove < 0.1)
                sMove = 0.1;

            // A radius of exactly 1.0 counts as no radius and sends control to the
            // straight-selection branch.
            if (selRad == 1.0)
                selRad = 0.0;

            // kMax restarts at 999999 for each group, is passed by reference through that group's
            // doubleArray/intArray calls, and is then compared with the group's largest index.
            // That index is kSel for the selection, kLine for the per-line arrays, and the last
            // point of the last line for the point arrays.
            int kMax = 999999;
            doubleArray(xSel, ref kMax);
            doubleArray(ySel, ref kMax);
            if (kSel > kMax)
            {
                MessageBox.Show("Index array ParallelBorder");
                return;
            }
            kMax = 999999;
            doubleArray(rLine, ref kMax);
            intArray(kLine1, ref kMax);
            intArray(kLine2, ref kMax);
            doubleArray(rLinInt, ref kMax);
            intArray(kLinInt1, ref kMax);
            intArray(kLinInt2, ref kMax);
            intArray(nd, ref kMax);
            intArray(kpp, ref kMax);

            if (kLine > kMax)
            {
                MessageBox.Show("Index array ParallelBorder");
                return;
            }

            // kLine2[kLine] is read only after kLine has passed its check; it serves as the
            // highest point index when point ranges ascend with the line number.
            k2 = kLine2[kLine];
            kMax = 999999;
            doubleArray(xLine, ref kMax);
            doubleArray(yLine, ref kMax);
            doubleArray(xLinInt, ref kMax);
            doubleArray(yLinInt, ref kMax);
            doubleArray(xBord, ref kMax);
            doubleArray(yBord, ref kMax);
            doubleArray(xd, ref kMax);
            doubleArray(yd, ref kMax);
            if (k2 > kMax)
            {
                MessageBox.Show("Index array ParallelBorder");
                return;
            }

            // The selection's bounding box gives the diagonal zm, which is used as the half-length
            // of every perpendicular probe so that each probe reaches across the whole selection.
            xmin = ymin = 9.9999999e+06;
            xmax = ymax = -9.9999999e+06;

            for (i = 0; i <= kSel; i++)
            {
                if (xSel[i] < xmin)
                    xmin = xSel[i];
                if (xSel[i] > xmax)
                    xmax = xSel[i];
                if (ySel[i] < ymin)
                    ymin = ySel[i];
                if (ySel[i] > ymax)
                    ymax = ySel[i];
            }

            xm = xmax - xmin;
            ym = ymax - ymin;
            zm = Math.Sqrt(xm * xm + ym * ym);

            // For each interior vertex i, the segments before and after it are probed
            // perpendicularly from their midpoints. Only when both probes find the opposite side
            // at least 2*sMove away is one border point placed sMove from the vertex.
            if (selRad <= 0)
            {
                for (i = 1; i < kSel; i++)
                {
                    xm = xSel[i] - xSel[i - 1];
                    ym = ySel[i] - ySel[i - 1];
                    B = Math.Atan2(ym, xm);
                    if (B < 0)
                        B = B + 2 * R;
                    // A is the segment azimuth turned a quarter turn; for example, B = 1.5R gives
                    // A = 2R, which wraps to 0.
                    A = B + 0.5 * R;
                    if (A >= 2 * R)
                        A = A - 2 * R;
                    yy = 0.5 * (ySel[i] + ySel[i - 1]);
                    xx = 0.5 * (xSel[i] + xSel[i - 1]);
                    y1 = yy + zm * Math.Sin(A);
                    x1 = xx + zm * Math.Cos(A);
                    y2 = yy - zm * Math.Sin(A);
                    x2 = xx - zm * Math.Cos(A);
                    // dAz tracks the nearest crossing of the probe with any other segment;
                    // xmin/ymin are reused to hold that crossing because the bounding box is no
                    // longer needed.
                    dAz = 9.9999999e+06;
                    kk = 0;
                    for (j = 1; j <= kSel; j++)
                    {
                        if (i != j)
                        {
                            x3 = xSel[j - 1];
                            y3 = ySel[j - 1];
                            x4 = xSel[j];
                            y4 = ySel[j];
                            k00 = 1;
                            // TwoLine in mode 1 crosses the probe ends x1/y1 and x2/y2 with the
                            // segment ends x3/y3 and x4/y4. A result of exactly (0,0) is treated
                            // as no crossing, and crossings closer than 0.0001 to the midpoint are
                            // skipped.
                            TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out x, out y, k00);
                            if (x != 0 || y != 0)
                            {
                                xm = x - xx;
                                ym = y - yy;
                                r = Math.Sqrt(xm * xm + ym * ym);
                                if (r < 0.0001)
                                    continue;
                                if (r < dAz)
                                {
                                    dAz = r;
                                    kk = j;
                                    xmin = x;
                                    ymin = y;
                                }
                            }
                        }
                    }
                    // The opposite side must lie at least 2*sMove away; with sMove 0.5 it must be
                    // 1.0 or farther. kk of 0 means no crossing was found.
                    if (dAz >= 2 * sMove && kk != 0)
                    {
                        // The same probe is repeated from the midpoint of segment i..i+1, keeping
                        // its nearest crossing in xmax/ymax and that crossing's distance in
                        // dAzNext. i stays below kSel, so i+1 is a valid index.
                        xm = xSel[i + 1] - xSel[i];
                        ym = ySel[i + 1] - ySel[i];
                        B = Math.Atan2(ym, xm);
                        if (B < 0)
                            B = B + 2 * R;
                        Ap = B + 0.5 * R;
                        if (Ap >= 2 * R)
                            Ap = Ap - 2 * R;
                        yp = 0.5 * (ySel[i] + ySel[i + 1]);
                        xp = 0.5 * (xSel[i] + xSel[i + 1]);
                        y1 = yp + zm * Math.Sin(Ap);
                        x1 = xp + zm * Math.Cos(Ap);
                        y2 = yp - zm * Math.Sin(Ap);
                        x2 = xp - zm * Math.Cos(Ap);
                        dAzNext = 9.9999999e+06;
                        kk = 0;
                        for (j = 1; j <= kSel; j++)
                        {
                            if (i + 1 != j)
                            {
                                x3 = xSel[j - 1];
                                y3 = ySel[j - 1];
                                x4 = xSel[j];
                                y4 = ySel[j];
                                k00 = 1;
                                TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out x, out y, k00);
                                if (x != 0 || y != 0)
                                {
                                    xm = x - xp;
                                    ym = y - yp;
                                    r = Math.Sqrt(xm * xm + ym * ym);
                                    if (r < 0.0001)
                                        continue;
                                    if (r < dAzNext)
                                    {
                                        dAzNext = r;
                                        kk = j;
                                        xmax = x;
                                        ymax = y;
                                    }
                                }
                            }
                        }
                        if (dAzNext >= 2 * sMove && kk != 0)
                        {
                            // The far crossing is pulled back to distance dAz along its own
                            // direction, and the midpoint of the two crossings fixes the direction
                            // from vertex i. For example, vertex (0,0) with that midpoint at (3,4)
                            // puts the point at (0.6*sMove, 0.8*sMove), which is mirrored through
                            // the vertex if in_out returns 0.
                            xm = xmax - xp;
                            ym = ymax - yp;
                            B = Math.Atan2(ym, xm);
                            if (B < 0)
                                B = B + 2 * R;
                            xmax = xp + dAz * Math.Cos(B);
                            ymax = yp + dAz * Math.Sin(B);
                            xp = 0.5 * (xmin + xmax);
                            yp = 0.5 * (ymin + ymax);
                            xm = xp - xSel[i];
                            ym = yp - ySel[i];
                            B = Math.Atan2(ym, xm);
                            if (B < 0)
                                B = B + 2 * R;
                            y = ySel[i] + sMove * Math.Sin(B);
                            x = xSel[i] + sMove * Math.Cos(B);
                            k00 = in_out(kSel, ref xSel, ref ySel, x, y);
                            if (k00 == 0)
                            {
                                y = ySel[i] - sMove * Math.Sin(B);
                                x = xSel[i] - sMove * Math.Cos(B);
                                k00 = in_out(kSel, ref xSel, ref ySel, x, y);
                            }
                            // Border points are stored from index 1 upward; index 0 is filled
                            // after the loop.
                            kBord = kBord + 1;
                            yBord[kBord] = y;
                            xBord[kBord] = x;
                        }
                    }
                }
                //извне соседней линии добавляем точку
                xm = xSel[1] - xSel[0];
                ym = ySel[1] - ySel[0];
                // For the first segment 0..1, a point sMove off its midpoint, on the side in_out
                // accepts, is handed to ParallelLine. B keeps this segment's azimuth for the
                // outward walk below.
                B = Math.Atan2(ym, xm);
                if (B < 0)
                    B = B + 2 * R;
                A = B + 0.5 * R;                //перпендикуляр
                if (A >= 2 * R)
                    A = A - 2 * R;
                yp = 0.5 * (ySel[1] + ySel[0]);
                xp = 0.5 * (xSel[1] + xSel[0]);
                y = yp + sMove * Math.Sin(A);
                x = xp + sMove * Math.Cos(A);
                k00 = in_out(kSel, ref xSel, ref ySel, x, y);
                if (k00 == 0)
                {
                    y = yp - sMove * Math.Sin(A);
                    x = xp - sMove * Math.Cos(A);
                    k00 = in_out(kSel, ref xSel, ref ySel, x, y);
                }
                k00 = in_out(kSel, ref xSel, ref ySel, x, y);
                yy1[0] = ySel[0];
                xx1[0] = xSel[0];
                yy1[1] = ySel[1];
                xx1[1] = xSel[1];
                kPoint = 1;
                // ParallelLine gets the two-point line xx1/yy1, whose last index is kPoint 1,
                // together with the offset point, and fills xrr/yrr; only xrr[0] and yrr[0] are
                // read here.
                ParallelLine(x, y, sMove, kPoint, ref xx1, ref yy1,
                    out iFirst, ref xrr, ref yrr);
                // The walk goes from xrr[0] along segment 0..1's azimuth in steps of sMove, at
                // most 1000 times, until in_out accepts the point. With sMove 0.5 it tries
                // distances 0.5, 1.0 and so on up to 500, and if no point is accepted the last
                // probe stays.
                r = 0;
                for (kk = 1; kk <= 1000; kk++)
                {
                    r = r + sMove;
                    xBord[0] = xrr[0] + r * Math.Cos(B);
                    yBord[0] = yrr[0] + r * Math.Sin(B);
                    k00 = in_out(kSel, ref xSel, ref ySel, xBord[0], yBord[0]);
                    if (k00 > 0)
                        break;
                }
                // The found point is kept at index 0 and repeated as the last border point, so the
                // border closes on itself.
                kBord = kBord + 1;
                xBord[kBord] = xBord[0];
                yBord[kBord] = yBord[0];
            }

            // граница для дуги
            if (selRad > 0)
            {
                // For an arc, ParallelArcCircle supplies kBord and the border with the radius
                // reduced by sMove; for example, selRad 50 and sMove 2 give 48.
                r = selRad - sMove;
                ParallelArcCircle(kSel, ref xSel, ref ySel, ref r,
                    ref xSelRad, ref ySelRad, out kBord, ref xBord, ref yBord,
                    out z, out xx, out yy, ref xd, ref yd);
            }


            // Each line is tested point by point against the border and counts as touching it at
            // the first point in_out accepts.
            k0 = 0;
            kPnt = 0;
            for (i = 1; i <= kLine; i++)
            {
                k1 = kLine1[i];
                k2 = kLine2[i];
                k00 = 0;
                for (j = k1; j <= k2; j++)
                {
                    xx = xLine[j];
                    yy = yLine[j];
                    k00 = in_out(kBord, ref xBord, ref yBord, xx, yy);
                    if (k00 > 0)
                        break;
                }
                // A two-point line whose ends are both rejected also gets its midpoint tested,
                // which catches a chord whose middle lies within the border while its ends do not.
                if (k00 == 0)
                {
                    k = k2 - k1;
                    if (k == 1)
                    {
                        xx = 0.5 * (xLine[k1] + xLine[k2]);
                        yy = 0.5 * (yLine[k1] + yLine[k2]);
                        k00 = in_out(kBord, ref xBord, ref yBord, xx, yy);
                    }
                }

                // Touching lines are appended to the LinInt point arrays from index 1. nd records
                // each line's old number and kpp the number of points copied; for example, a line
                // with points 7..9 adds 3.
                if (k00 > 0)
                {
                    k0 = k0 + 1;
                    nd[k0] = i;
                    kCount = 0;
                    for (j = k1; j <= k2; j++)
                    {
                        kPnt = kPnt + 1;
                        kCount = kCount + 1;
                        xLinInt[kPnt] = xLine[j];
                        yLinInt[kPnt] = yLine[j];
                    }
                    kLinInt = kLinInt + 1;
                    rLinInt[kLinInt] = rLine[i];
                    kpp[kLinInt] = kCount;
                }
            }
            // With no touching line, the method returns here, leaving kLine and every line array
            // unchanged and kLinInt at 0.
            if (k0 == 0)
                return;

            // Ranges are rebuilt from the counts as consecutive blocks, so counts 3 and 2 give
            // 1..3 and 4..5. kpp must be read here before it is reused for the kept lines below.
            kLinInt1[1] = 1;
            kLinInt2[1] = kpp[1];
            if (kLinInt > 0)
            {
                for (j = 2; j <= kLinInt; j++)
                {
                    kLinInt1[j] = kLinInt2[j - 1] + 1;
                    kLinInt2[j] = kLinInt2[j - 1] + kpp[j];
                }
            }
            kPnt = 0;
            k01 = 0;
            // Lines not listed in nd are compacted to the front of the same arrays. When the
            // original ranges ascend from index 1, each point moves to a slot no later than its
            // old one.
            for (i = 1; i <= kLine; i++)
            {
                k00 = 0;
                // nd is searched linearly, so this pass costs up to kLine times k0 comparisons.
                for (j = 1; j <= k0; j++)
                {
                    if (nd[j] == i)
                    {
                        k00 = k00 + 1;
                        break;
                    }
                }
                if (k00 <= 0)
                {
                    k1 = kLine1[i];
                    k2 = kLine2[i];
                    kCount = 0;
                    for (j = k1; j <= k2; j++)
                    {
                        kPnt = kPnt + 1;
                        kCount = kCount + 1;
                        xLine[kPnt] = xLine[j];
                        yLine[kPnt] = yLine[j];
                    }
                    k01 = k01 + 1;
                    rLine[k01] = rLine[i];
                    kpp[k01] = kCount;
                }
            }

            // kLine becomes the number of kept lines, and kLine1/kLine2 are rebuilt from kpp as
            // consecutive blocks, in the same way as for the touching lines.
            kLine = k01;
            kLine1[1] = 1;
            kLine2[1] = kpp[1];
            if (k01 > 1)
            {
                for (j = 2; j <= k01; j++)
                {
                    kLine1[j] = kLine2[j - 1] + 1;
                    kLine2[j] = kLine2[j - 1] + kpp[j];
                }
            }

        }

        #endregion


        #region метод FirstParallel

        /// <summary>
        /// Places a start point xMove/yMove inside the parcel polygon xPar/yPar, which uses indices
        /// 0..kPar. iParam 2 uses arDat as a distance, while iParam 1 and 3 use the share
        /// arDat/arParc of a parcel span. xPoint/yPoint is a reference point near the selection,
        /// and xr, yr and dr are scratch space for probe crossings.
        /// </summary>
        public static void FirstParallel(int iParam, double arDat,
            double arParc, int kPar,
            ref double[] xPar, ref double[] yPar,
            ref int kSel, ref double[] xSel, ref double[] ySel,
            double selRad, double xSelRad, double ySelRad,
            out double xMove, out double yMove,
            out double xPoint, out double yPoint,
            out double azHor, out double azVer,
            ref double[] xr, ref double[] yr, ref double[] dr)
        {
            int k, k1, iii;
            double dst, dx, r, R, ax, ay, xD1, yD1;
            double xMin, yMin, xMax, yMax, xm, ym;
            double ratio, step, azMove;
            double delL = 0.0;
            xMove = 0;
            yMove = 0;
            xPoint = 0;
            yPoint = 0;
            azHor = 0;
            azVer = 0;
            R = 3.1415926;
            Cursor.Current = Cursors.WaitCursor;
            // All seven arrays feed one kMax, but only kPar is compared with it.
            int kMax = 999999;
            doubleArray(xPar, ref kMax);
            doubleArray(yPar, ref kMax);
            doubleArray(xSel, ref kMax);
            doubleArray(ySel, ref kMax);
            doubleArray(xr, ref kMax);
            doubleArray(yr, ref kMax);
            doubleArray(dr, ref kMax);
            if (kPar > kMax)
            {
                MessageBox.Show("Index array FirstParallel");
                return;
            }
            k = 0;
            dst = ay = ax = dx = r = xD1 = yD1 = xMax = yMax = xMin = yMin = xm = ym = ratio = 0.0;
            k1 = iii = 0;
            delL = 0.0;
            // The parcel's bounding box gives the diagonal dx, the half-length of both probe
            // lines, so each probe spans the whole parcel.
            xMin = yMin = 9.9999999e+06;
            xMax = yMax = -9.9999999e+06;
            for (k = 0; k <= kPar; k++)
            {
                if (xPar[k] < xMin)
                    xMin = xPar[k];
                if (xPar[k] > xMax)
                    xMax = xPar[k];
                if (yPar[k] < yMin)
                    yMin = yPar[k];
                if (yPar[k] > yMax)
                    yMax = yPar[k];
            }
            xm = xMax - xMin;
            ym = yMax - yMin;
            dx = Math.Sqrt(xm * xm + ym * ym);
            if (selRad <= 0)
            {
                // For a straight selection, the probe runs perpendicular to the chord from the
                // first to the last selection point, through the chord's midpoint (ax, ay). r
                // keeps the chord azimuth and dst the perpendicular.
                ax = 0.5 * (xSel[0] + xSel[kSel]);
                ay = 0.5 * (ySel[0] + ySel[kSel]);
                xm = xSel[kSel] - xSel[0];
                ym = ySel[kSel] - ySel[0];
                r = Math.Atan2(ym, xm);
                if (r < 0)
                    r = r + 2 * R;
                dst = r + 0.5 * R;
                if (dst >= 2 * R)
                    dst = dst - 2 * R;
                xMin = ax - dx * Math.Cos(dst);
                yMin = ay - dx * Math.Sin(dst);
                xMax = ax + dx * Math.Cos(dst);
                yMax = ay + dx * Math.Sin(dst);
                // Trial points 0.3 and 0.1 along dst choose the side: when in_out returns 0 for
                // the 0.3 point, dst is turned by R.
                xMove = ax + 0.3 * Math.Cos(dst);
                yMove = ay + 0.3 * Math.Sin(dst);
                xPoint = ax + 0.1 * Math.Cos(dst);
                yPoint = ay + 0.1 * Math.Sin(dst);
                k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                if (k1 == 0)
                {
                    dst = dst - R;
                    if (dst < 0)
                        dst = dst + 2 * R;
                    xMove = ax + 0.3 * Math.Cos(dst);
                    yMove = ay + 0.3 * Math.Sin(dst);
                    xPoint = ax + 0.1 * Math.Cos(dst);
                    yPoint = ay + 0.1 * Math.Sin(dst);
                    k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                }
                k = 0;
                // Each parcel edge crossed by the probe adds an entry to xr/yr from index 1, with
                // dr holding its distance from the probe start (xMin, yMin). A crossing of exactly
                // (0,0) is treated as none.
                for (iii = 1; iii <= kPar; iii++)
                {
                    k1 = 1;
                    TwoLine(xMin, yMin, xPar[iii - 1], yPar[iii - 1], xMax, yMax,
                        xPar[iii], yPar[iii], out xD1, out yD1, k1);
                    if (xD1 != 0 || yD1 != 0)
                    {
                        k = k + 1;
                        xr[k] = xD1;
                        yr[k] = yD1;
                        xm = xD1 - xMin;
                        ym = yD1 - yMin;
                        dr[k] = Math.Sqrt(xm * xm + ym * ym);
                    }
                }
                // With fewer than two crossings the method ends, leaving the trial points as
                // results and azHor and azVer at 0.
                if (k < 2)
                    return;
                if (k > 1)
                {
                    // An odd count drops the last crossing found before sorting, so 5 becomes 4. A
                    // selection sort then orders the crossings by dr, with xD1, yD1 and ratio used
                    // as swap temporaries.
                    k1 = k / 2;
                    iii = k - 2 * k1;
                    if (iii > 0)
                        k = k - 1;
                    for (iii = 1; iii < k; iii++)
                    {
                        k1 = iii + 1;
                        for (int j = k1; j <= k; j++)
                        {
                            if (dr[iii] > dr[j])
                            {
                                xD1 = xr[iii];
                                yD1 = yr[iii];
                                ratio = dr[iii];
                                xr[iii] = xr[j];
                                yr[iii] = yr[j];
                                dr[iii] = dr[j];
                                xr[j] = xD1;
                                yr[j] = yD1;
                                dr[j] = ratio;
                            }
                        }
                    }
                    // ratio is set only here because the sort overwrites it; for example, arDat 2
                    // and arParc 10 give 0.2.
                    if (iParam == 1 || iParam == 3)
                        ratio = arDat / arParc;
                    // The first consecutive pair for which DistPnt reports k1 > 0 against the 0.3
                    // trial point decides the offset.
                    for (iii = 2; iii <= k; iii++)
                    {
                        DistPnt(xMove, yMove, xr[iii - 1], yr[iii - 1],
                            xr[iii], yr[iii], out delL, out k1, out xD1, out yD1);
                        if (k1 > 0)
                        {
                            // For iParam 2, xMove is placed arDat from the midpoint along dst, and
                            // dst is turned by R if in_out returns 0; the turned point is not
                            // tested again.
                            if (iParam == 2)
                            {
                                xMove = ax + arDat * Math.Cos(dst);
                                yMove = ay + arDat * Math.Sin(dst);
                                xPoint = ax + 0.1 * Math.Cos(dst);
                                yPoint = ay + 0.1 * Math.Sin(dst);
                                k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                                if (k1 != 0)
                                    break;
                                dst = dst - R;
                                if (dst < 0)
                                    dst = dst + 2 * R;
                                xMove = ax + arDat * Math.Cos(dst);
                                yMove = ay + arDat * Math.Sin(dst);
                                xPoint = ax + 0.1 * Math.Cos(dst);
                                yPoint = ay + 0.1 * Math.Sin(dst);
                                break;
                            }
                            // Otherwise the offset is ratio times the span length; ratio 0.2 on a
                            // span 50 long puts xMove 10 from the chord midpoint.
                            xm = xr[iii] - xr[iii - 1];
                            ym = yr[iii] - yr[iii - 1];
                            delL = Math.Sqrt(xm * xm + ym * ym);
                            xMove = ax + ratio * delL * Math.Cos(dst);
                            yMove = ay + ratio * delL * Math.Sin(dst);
                            xPoint = ax + 0.1 * Math.Cos(dst);
                            yPoint = ay + 0.1 * Math.Sin(dst);
                            k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                            if (k1 != 0)
                                break;

                            dst = dst - R;
                            if (dst < 0)
                                dst = dst + 2 * R;
                            xMove = ax + ratio * delL * Math.Cos(dst);
                            yMove = ay + ratio * delL * Math.Sin(dst);
                            xPoint = ax + 0.1 * Math.Cos(dst);
                            yPoint = ay + 0.1 * Math.Sin(dst);

                            break;
                        }
                    }
                }
                // The second probe runs through xMove along the chord azimuth r, and its crossings
                // are collected, trimmed and sorted the same way as the first probe's.
                xMin = xMove - dx * Math.Cos(r);
                yMin = yMove - dx * Math.Sin(r);
                xMax = xMove + dx * Math.Cos(r);
                yMax = yMove + dx * Math.Sin(r);
                k = 0;
                for (iii = 1; iii <= kPar; iii++)
                {
                    k1 = 1;
                    TwoLine(xMin, yMin, xPar[iii - 1], yPar[iii - 1], xMax, yMax,
                        xPar[iii], yPar[iii], out xD1, out yD1, k1);
                    if (xD1 != 0 || yD1 != 0)
                    {
                        k = k + 1;
                        xr[k] = xD1;
                        yr[k] = yD1;
                        xm = xD1 - xMin;
                        ym = yD1 - yMin;
                        dr[k] = Math.Sqrt(xm * xm + ym * ym);
                    }
                }

                if (k < 2)
                    return;
                if (k > 1)
                {
                    k1 = k / 2;
                    iii = k - 2 * k1;
                    if (iii > 0)
                        k = k - 1;
                    for (iii = 1; iii < k; iii++)
                    {
                        k1 = iii + 1;
                        for (int j = k1; j <= k; j++)
                        {
                            if (dr[iii] > dr[j])
                            {
                                xD1 = xr[iii];
                                yD1 = yr[iii];
                                ratio = dr[iii];
                                xr[iii] = xr[j];
                                yr[iii] = yr[j];
                                dr[iii] = dr[j];
                                xr[j] = xD1;
                                yr[j] = yD1;
                                dr[j] = ratio;
                            }
                        }
                    }
                    for (iii = 2; iii <= k; iii++)
                    {
                        DistPnt(xMove, yMove, xr[iii - 1], yr[iii - 1],
                            xr[iii], yr[iii], out delL, out k1, out xD1, out yD1);
                        // The first span that DistPnt matches with xMove becomes the new
                        // selection, kSel 1 with points 0 and 1, written into the caller's
                        // xSel/ySel arrays.
                        if (k1 > 0)
                        {
                            kSel = 1;
                            xSel[0] = xr[iii - 1];
                            ySel[0] = yr[iii - 1];
                            xSel[1] = xr[iii];
                            ySel[1] = yr[iii];
                            break;
                        }
                    }
                }
                // azHor is the chord azimuth and azVer is the azimuth from xPoint to xMove; xMove
                // is then pulled 0.01 back toward xPoint.
                azHor = r;
                xm = xMove - xPoint;
                ym = yMove - yPoint;
                azVer = Math.Atan2(ym, xm);
                if (azVer < 0)
                    azVer = azVer + 2 * R;
                xMove = xMove - 0.01 * Math.Cos(azVer);
                yMove = yMove - 0.01 * Math.Sin(azVer);
            } //селектор

            if (selRad > 0)
            {
                // For an arc, the middle vertex kSel/2 is the reference point (index 3 for kSel
                // 7), and dst is its azimuth from the arc centre.
                xPoint = xSel[kSel / 2];
                yPoint = ySel[kSel / 2];
                k1 = in_out(kPar, ref xPar, ref yPar, xPoint, yPoint);
                xm = xPoint - xSelRad;
                ym = yPoint - ySelRad;
                dst = Math.Atan2(ym, xm);
                if (dst < 0)
                    dst = dst + 2 * R;
                if (iParam == 2)
                {
                    // iParam 2 tries the radius selRad - arDat, then its mirror through the
                    // centre, then selRad + arDat. The second radius starts from whichever
                    // direction the first attempt ended on.
                    delL = selRad - arDat;
                    xMove = xSelRad + delL * Math.Cos(dst);
                    yMove = ySelRad + delL * Math.Sin(dst);
                    k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                    if (k1 == 0)
                    {
                        dst = dst - R;
                        if (dst < 0)
                            dst = dst + 2 * R;
                        xMove = xSelRad + delL * Math.Cos(dst);
                        yMove = ySelRad + delL * Math.Sin(dst);
                        k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                    }

                    if (k1 == 0)
                    {
                        delL = selRad + arDat;
                        xMove = xSelRad + delL * Math.Cos(dst);
                        yMove = ySelRad + delL * Math.Sin(dst);
                        k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                        if (k1 == 0)
                        {
                            dst = dst - R;
                            if (dst < 0)
                                dst = dst + 2 * R;
                            xMove = xSelRad + delL * Math.Cos(dst);
                            yMove = ySelRad + delL * Math.Sin(dst);
                            k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                        }


                    }
                }
                if (iParam == 1 || iParam == 3)
                {
                    ratio = arDat / arParc;
                    step = 0.0;
                    // The walk steps 0.1 at a time from xPoint toward the centre until in_out
                    // returns 0. A final step below 0.25 means the first or second step already
                    // failed, so the walk is repeated away from the centre. Neither loop has a
                    // step limit.
                    do
                    {
                        step = step + 0.1;
                        xD1 = xPoint - step * Math.Cos(dst);
                        yD1 = yPoint - step * Math.Sin(dst);
                        k1 = in_out(kPar, ref xPar, ref yPar, xD1, yD1);
                    } while (k1 > 0);
                    if (step < 0.25)
                    {
                        step = 0.0;
                        do
                        {
                            step = step + 0.1;
                            xD1 = xPoint + step * Math.Cos(dst);
                            yD1 = yPoint + step * Math.Sin(dst);
                            k1 = in_out(kPar, ref xPar, ref yPar, xD1, yD1);
                        } while (k1 > 0);
                    }
                    // Half the walked distance times ratio gives the radial offset; a step of
                    // about 3.0 with ratio 0.2 gives 0.3, so the first try uses radius selRad -
                    // 0.3. It has the same mirror and outer-radius fallbacks as iParam 2.
                    step = step / 2;
                    delL = selRad - ratio * step;
                    xMove = xSelRad + delL * Math.Cos(dst);
                    yMove = ySelRad + delL * Math.Sin(dst);
                    k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                    if (k1 == 0)
                    {
                        dst = dst - R;
                        if (dst < 0)
                            dst = dst + 2 * R;
                        xMove = xSelRad + delL * Math.Cos(dst);
                        yMove = ySelRad + delL * Math.Sin(dst);
                        k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                    }
                    if (k1 == 0)
                    {
                        delL = selRad + ratio * step;
                        xMove = xSelRad + delL * Math.Cos(dst);
                        yMove = ySelRad + delL * Math.Sin(dst);
                        k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                        if (k1 == 0)
                        {
                            dst = dst - R;
                            if (dst < 0)
                                dst = dst + 2 * R;
                            xMove = xSelRad + delL * Math.Cos(dst);
                            yMove = ySelRad + delL * Math.Sin(dst);
                            k1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                        }
                    }
                }
                // xPoint is moved 0.3 toward xMove, and both azimuths take the radial direction
                // dst.
                xm = xMove - xPoint;
                ym = yMove - yPoint;
                azMove = Math.Atan2(ym, xm);
                if (azMove < 0)
                    azMove = azMove + 2 * R;
                xPoint = xPoint + 0.3 * Math.Cos(azMove);
                yPoint = yPoint + 0.3 * Math.Sin(azMove);
                azHor = dst;
                azVer = dst;
            }
        }

        #endregion

    }
}
