/*
 * Cuts a survey parcel into straight or circular working lines. The outer contour is x/y with
 * vertex indices 0..k. Inner contours are xin/yin ranges from kn1[i] to kn2[i]; line pieces inside
 * them are excluded. FirstPerpendicular turns a selection line into a move point, a start point
 * and two azimuths, xMove, yMove, azHor and azVer, which match by name the inputs of the other two
 * methods. ParallelParcel cuts along azHor or along a circle. PerpendicularParcel builds a line
 * along azVer and passes the work to ParcelIntersect. Across these methods, in_out returning 0
 * means outside, TwoLine returning (0,0) means no crossing, and output arrays are filled from
 * index 1.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Builds the line pieces that lie in the outer contour and outside every inner contour.
        /// The pieces come from a straight line through (xMove, yMove) at azHor when selRad is 0,
        /// or from a circle around (xSelRad, ySelRad) when selRad &gt; 0. All pieces are packed
        /// into xp/yp from index 1. Line n uses xp[kp1[n]..kp2[n]], and outRad[n] is 0 for straight
        /// pieces or the circle radius for arcs. xr, yr, sr, xa and ya are used as scratch space,
        /// and their contents are overwritten.
        /// </summary>
        public static void ParallelParcel(double xMove, double yMove, double azHor, int k, ref double[] x, ref double[] y, int kin, ref int[] kn1, ref int[] kn2, ref double[] xin, ref double[] yin, double selRad, double xSelRad, double ySelRad, out int kLin, ref double[] outRad, ref int[] kp1, ref int[] kp2, ref double[] xp, ref double[] yp, ref double[] xr, ref double[] yr, ref double[] sr, ref double[] xa, ref double[] ya)
        {
            int i, j, k1, k2, k3, k4;
            double x1, y1, x2, y2, a, a1, a2, b, b1, b2, t, td, x3, y3, x4 = 0, y4, xmn, ymn, xmx, ymx, xm, ym, px, py, rad = 0, dist, dx, dy, dm, dm1;
            int kx, ky, kz, kcr = 0, klx = 0, kx1 = 0, kx2=0, ii, jj, kk; ;
            // kx3, xrd and yrd start at 100 slots and are enlarged through GrowRdArrays as
            // crossings are found. kx3 holds the chord index of each crossing, and later the point
            // count of each output line.
            int[] kx3 = new int[100];
            double[] xrd = new double[100], yrd = new double[100];
            i = j = k1 = k2 = k3 = 0;
            t = dx = dy = td = dist = rad = dm = dm1 = x3 = y3 = x4 = y4 = a = b = a1 = a2 = b1 = b2 = 0;
            xmn = ymn = xmx = ymx = 0;
            kLin = 0;
            // maxArr starts at 999999 and is passed by reference to doubleArray/intArray for every
            // array. The contour count k is then checked against whatever value it holds.
            int maxArr = 999999;
            doubleArray(x, ref maxArr);
            doubleArray(y, ref maxArr);
            doubleArray(xin, ref maxArr);
            doubleArray(yin, ref maxArr);
            doubleArray(xp, ref maxArr);
            doubleArray(yp, ref maxArr);
            doubleArray(xr, ref maxArr);
            doubleArray(yr, ref maxArr);
            doubleArray(sr, ref maxArr);
            doubleArray(xa, ref maxArr);
            doubleArray(ya, ref maxArr);
            doubleArray(outRad, ref maxArr);
            intArray(kn1, ref maxArr);
            intArray(kn2, ref maxArr);
            intArray(kp1, ref maxArr);
            intArray(kp2, ref maxArr);
            // When the check fails, a message box is shown and the method returns with kLin = 0
            // and no output written.
            if (k > maxArr)
            {
                MessageBox.Show("Index array ParallelParcel");
                return;
            }
            //Цикл по контуру
            xmn = 9.9999999E+06;
            ymn = 9.9999999E+06;
            xmx = -9.9999999E+06;
            ymx = -9.9999999E+06;
            // Bounding box of the outer contour. The ±9.9999999E+06 start values mean coordinates
            // beyond that magnitude would not be picked up.
            for (i = 0; i <= k; i++)
            {
                if (x[i] < xmn) xmn = x[i];
                if (x[i] > xmx) xmx = x[i];
                if (y[i] < ymn) ymn = y[i];
                if (y[i] > ymx) ymx = y[i];
            }
            dx = xmx - xmn;
            dy = ymx - ymn;
            // dist is the bounding-box diagonal. A line reaching dist on each side of a point
            // inside the box is long enough to cross the whole contour.
            dist = Math.Sqrt(dx * dx + dy * dy);
            // Only selRad == 0 takes the straight-line path. A negative selRad matches neither
            // branch, so kLin stays 0.
            if (selRad == 0)
            {
                // The bounding-box variables are reused as the two ends of the cutting line. Every
                // crossing distance in sr is measured from the (xmn, ymn) end.
                xmn = xMove - dist * Math.Cos(azHor); ;
                ymn = yMove - dist * Math.Sin(azHor);
                xmx = xMove + dist * Math.Cos(azHor);
                ymx = yMove + dist * Math.Sin(azHor);
                //Поиск пересечений контура и секущей линии
                k2 = 0;   //k2 -число точек пересечения
                // Each edge runs from vertex i-1 to vertex i, so edges 1..k are tested.
                for (i = 1; i <= k; i++)
                {
                    x1 = x[i - 1];
                    y1 = y[i - 1];
                    x2 = x[i];
                    y2 = y[i];
                    j = 1;
                    TwoLine(xmn, ymn, x1, y1, xmx, ymx, x2, y2, out x4, out y4, j);
                    // An output of exactly (0, 0) from TwoLine is read as no crossing. Real
                    // crossings are stored in xr/yr/sr starting at slot 1.
                    if ((x4 != 0) || (y4 != 0))
                    {
                        k2++;
                        xr[k2] = x4;
                        yr[k2] = y4;
                        dx = x4 - xmn;
                        dy = y4 - ymn;
                        sr[k2] = Math.Sqrt(dx * dx + dy * dy);
                    }
                }
                //Поиск пересечений с контурами участков в пределах с секущей
                if (kin > 0)
                {
                    // Inner contour i occupies xin/yin from kn1[i] to kn2[i]. Its edges are tested
                    // the same way and appended to the same crossing list.
                    for (i = 1; i <= kin; i++)
                    {
                        k1 = kn1[i];
                        k3 = kn2[i];
                        for (jj = k1 + 1; jj <= k3; jj++)
                        {
                            x1 = xin[jj - 1];
                            y1 = yin[jj - 1];
                            x2 = xin[jj];
                            y2 = yin[jj];
                            j = 1;
                            TwoLine(xmn, ymn, x1, y1, xmx, ymx, x2, y2, out x4, out y4, j);
                            if ((x4 != 0) || (y4 != 0))
                            {
                                k2++;
                                xr[k2] = x4;
                                yr[k2] = y4;
                                dx = x4 - xmn;
                                dy = y4 - ymn;
                                sr[k2] = Math.Sqrt(dx * dx + dy * dy);
                            }
                        }
                    }
                }
                // With fewer than two crossings no piece can be formed, so kLin stays 0.
                if (k2 > 1)
                {
                    //Сортировка точек n.p. по расстоянию n начала
                    j = k2 / 2;
                    k3 = k2 - j * 2;
                    // Exchange sort by sr in ascending order, moving xr/yr with each swap. After
                    // this, the crossings follow one another along the cutting line.
                    for (i = 1; i < k2; i++)
                    {
                        j = i + 1;
                        for (j = j; j <= k2; j++)
                        {
                            if (sr[i] > sr[j])
                            {
                                td = sr[i];
                                dx = xr[i];
                                dy = yr[i];
                                sr[i] = sr[j];
                                xr[i] = xr[j];
                                yr[i] = yr[j];
                                sr[j] = td;
                                xr[j] = dx;
                                yr[j] = dy;
                            }
                        }
                    }
                    // From here k3 is the running write index into xp/yp.
                    k3 = 0;
                    //Формирование отрезков в пределах parcel
                    for (i = 2; i <= k2; i++)
                    {
                        dx = xr[i - 1] - xr[i];
                        dy = yr[i - 1] - yr[i];
                        dist = Math.Sqrt(dx * dx + dy * dy);
                        // Pairs closer than 0.1 units, including identical points, are skipped.
                        // This keeps near-zero-length pieces out of the output.
                        if (dist >= 0.1)
                        {
                            // Consecutive sorted crossings bound a stretch that holds no other
                            // boundary point. Its midpoint therefore decides whether the whole
                            // stretch is inside or outside. A non-zero in_out result is read as
                            // inside the outer contour.
                            px = 0.5 * (xr[i - 1] + xr[i]);
                            py = 0.5 * (yr[i - 1] + yr[i]);
                            j = in_out(k, ref x, ref y, px, py);
                            if (j != 0)
                            {
                                kcr = 0;
                                if (kin > 0)
                                {
                                    // Each inner contour is copied into xa/ya from index 0, with
                                    // ky as its last index, because in_out takes a whole array and
                                    // its last index. One hit is enough, so the loop breaks.
                                    for (ii = 1; ii <= kin; ii++)
                                    {
                                        k1 = kn1[ii];
                                        kx2 = kn2[ii];
                                        ky = -1;
                                        for (jj = k1; jj <= kx2; jj++)
                                        {
                                            ky = ky + 1;
                                            xa[ky] = xin[jj];
                                            ya[ky] = yin[jj];
                                        }
                                        j = in_out(ky, ref xa, ref ya, px, py);
                                        if (j > 0)
                                        {
                                            kcr = kcr + 1;
                                            break;
                                        }
                                    }
                                }
                                // The stretch is kept only if it is not inside any inner contour.
                                // It adds two points and a line with radius 0. Example: the third
                                // kept stretch writes xp[5] and xp[6].
                                if (kcr <= 0)
                                {
                                    kLin = kLin + 1;
                                    outRad[kLin ] = 0;
                                    k3 = k3 + 1;
                                    xp[k3 ] = xr[i - 1];
                                    yp[k3 ] = yr[i - 1];
                                    k3 = k3 + 1;
                                    xp[k3 ] = xr[i];
                                    yp[k3 ] = yr[i];
                                }
                            }
                        }
                    }
                }
                //Формирование строк
                kp1[1] = 1;
                // Straight pieces always hold exactly two points, so line j spans xp[2j-1..2j].
                // For example, kLin = 3 gives (1,2), (3,4) and (5,6). Slot 1 is written even when
                // kLin is 0.
                kp2[1] = 2;
                if (kLin > 1)
                {
                    for (j = 2; j <= kLin; j++)
                    {
                        kp1[j] = kp2[j - 1] + 1;
                        kp2[j] = kp2[j - 1] + 2;
                    }
                }
            }
            // Circle mode uses the circle through the move point, centred at (xSelRad, ySelRad).
            if (selRad > 0)
            {
                dx = xMove - xSelRad;
                dy = yMove - ySelRad;
                // The radius is the distance from the centre to the move point. For example, the
                // move point (3,4) with centre (0,0) gives rad = 5.
                rad = Math.Sqrt(dx * dx + dy * dy);
                // Circle_Rad returns klx and the circle points in xa/ya with indices 0..klx. Chord
                // i runs from xa[i-1] to xa[i].
                Circle_Rad(rad, xSelRad, ySelRad, out klx, ref xa, ref ya, ref xr, ref yr);
                // The three arrays are sized so that indices up to klx+2 are valid before any
                // crossing is stored.
                GrowRdArrays(ref kx3, ref xrd, ref yrd, klx + 2);
                k1 = 0;
                // Every chord is tested against every edge of the outer and inner contours. Each
                // hit grows the arrays if needed and records the chord index in kx3 and the point
                // in xrd/yrd. k1 counts the hits.
                for (i = 1; i <= klx; i++)
                {
                    x2 = xa[i - 1];
                    y2 = ya[i - 1];
                    x3 = xa[i];
                    y3 = ya[i];
                    px = x3;
                    py = y3;
                    for (j = 1; j <= k; j++)
                    {
                        a1 = x[j - 1];
                        b1 = y[j - 1];
                        a2 = x[j];
                        b2 = y[j];
                        k2 = 1;
                        TwoLine(x2, y2, a1, b1, px, py, a2, b2, out x4, out y4, k2);
                        if ((x4 != 0) || (y4 != 0))
                        {
                            k1 = k1 + 1;
                            GrowRdArrays(ref kx3, ref xrd, ref yrd, k1);
                            kx3[k1] = i;
                            xrd[k1] = x4;
                            yrd[k1] = y4;
                        }
                    }
                    if (kin > 0)
                    {
                        for (jj = 1; jj <= kin; jj++)
                        {
                            ky = kn1[jj];
                            k2 = kn2[jj];
                            for (kk = ky + 1; kk <= k2; kk++)
                            {
                                a1 = xin[kk - 1];
                                b1 = yin[kk - 1];
                                a2 = xin[kk];
                                b2 = yin[kk];
                                j = 1;
                                TwoLine(x2, y2, a1, b1, px, py, a2, b2, out x4, out y4, j);
                                if ((x4 != 0) || (y4 != 0))
                                {
                                    k1 = k1 + 1;
                                    GrowRdArrays(ref kx3, ref xrd, ref yrd, k1);
                                    kx3[k1] = i;
                                    xrd[k1] = x4;
                                    yrd[k1] = y4;
                                }
                            }
                        }
                    }
                }
                //Построение отрезков
                if (k1 == 0)
                {
                    // When the circle crosses no boundary, it is split into two arcs that share
                    // the middle point, without any inside test. For example, klx = 36 gives
                    // indices 0..18 as xp[1..19] and 18..36 as xp[20..38], each with 19 points.
                    j = 0;
                    k2 = 0;
                    k3 = klx / 2;
                    for (i = 0; i <= k3; i++)
                    {
                        j = j + 1;
                        k2 = k2 + 1;
                        xp[j] = xa[i];
                        yp[j] = ya[i];
                    }
                    if (k2 > 1)
                    {
                        kLin = kLin + 1;
                        kx3[kLin] = k2;
                        outRad[kLin ] = rad;
                    }
                    k2 = 0;
                    for (i = k3; i <= klx; i++)
                    {
                        j = j + 1;
                        k2 = k2 + 1;
                        xp[j] = xa[i];
                        yp[j] = ya[i];
                    }
                    if (k2 > 1)
                    {
                        kLin = kLin + 1;
                        kx3[kLin] = k2;
                        outRad[kLin] = rad;
                    }
                    //формирование 
                    kp1[1] = 1;
                    // Line ranges are built by adding up the per-line point counts in kx3. With
                    // counts 19 and 19 this gives ranges 1..19 and 20..38.
                    kp2[1] = kx3[1];
                    for (i = 2; i <= kLin; i++)
                    {
                        kp1[i] = kp2[i - 1] + 1;
                        kp2[i] = kp2[i - 1] + kx3[i];
                    }
                    // The early return skips the end-point snapping below, which needs at least
                    // one crossing.
                    return;
                }
                // The pass order depends on whether the last circle point xa[klx] is inside the
                // outer contour.
                j = in_out(k, ref x, ref y, xa[klx], ya[klx]);   //j- начальная точка
                k2 = 0;
                //first - внутри
                if (j > 0)
                {
                    // Walks back from the end while points stay inside. k3 ends at the last
                    // outside index, or at -1 if every point is inside.
                    k3 = klx + 1;
                    do
                    {
                        k3 = k3 - 1;
                        if (k3 < 0) break;
                        kcr = in_out(k, ref x, ref y, xa[k3], ya[k3]);
                    } while (kcr > 0);
                    // k4 is the first point of the inside run that reaches the end of the array.
                    k4 = k3 + 1;
                    //четные
                    kz = 0;
                    // First pass over the closing inside run. Points inside an inner contour end
                    // the current arc. kz counts the points of the arc being built, and k2 is the
                    // write index into xp.
                    for (i = k4; i <= klx; i++)
                    {
                        kcr = in_out(k, ref x, ref y, xa[i], ya[i]);
                        if (kcr == 0)
                            break;
                        // Each inner contour is copied into xr/yr from index 0, overwriting
                        // whatever Circle_Rad left there.
                        kx = 0;
                        if (kin > 0)
                        {
                            for (ii = 1; ii <= kin; ii++)
                            {
                                ky = kn1[ii];
                                kx2 = kn2[ii];
                                kx1 = -1;
                                for (jj = ky; jj <= kx2; jj++)
                                {
                                    kx1 = kx1 + 1;
                                    xr[kx1] = xin[jj];
                                    yr[kx1] = yin[jj];
                                }
                                kx = in_out(kx1, ref xr, ref yr, xa[i], ya[i]);
                                if (kx > 0) break;
                            }
                        }
                        // A point outside all inner contours extends the arc. Hitting an inner
                        // contour closes the arc only if it already has more than one point.
                        if (kx == 0)
                        {
                            kz = kz + 1;
                            k2 = k2 + 1;
                            xp[k2] = xa[i];
                            yp[k2] = ya[i];
                        }
                        else if ((kx > 0) && (kz > 1))
                        {
                            kLin = kLin + 1;
                            kx3[kLin] = kz;
                            outRad[kLin] = rad;
                            kz = 0;
                        }
                    }
                    // With no earlier outside point (k3 of 0 or -1), nothing continues the run, so
                    // the arc is closed here.
                    if ((kz > 1) && (k3 <= 0))
                    {
                        kLin = kLin + 1;
                        kx3[kLin] = kz;
                        outRad[kLin] = rad;
                    }
                    //нечетные
                    if (k3 > 0)
                    {
                        // Otherwise the open arc continues from index 1 rather than 0, joining the
                        // points at the start of the array into the same line. The loop runs to
                        // k3, which is outside, so that point closes the arc.
                        for (i = 1; i <= k3; i++)
                        {
                            kcr = in_out(k, ref x, ref y, xa[i], ya[i]);
                            // Leaving the outer contour ends the current arc, but only when it has
                            // more than one point.
                            if ((kcr == 0) && (kz > 1))
                            {
                                kLin = kLin + 1;
                                kx3[kLin] = kz;
                                outRad[kLin] = rad;
                                kz = 0;
                            }
                            if (kcr > 0)
                            {
                                kx = 0;
                                if (kin > 0)
                                {
                                    for (ii = 1; ii <= kin; ii++)
                                    {
                                        ky = kn1[ii];
                                        kx2 = kn2[ii];
                                        kx1 = -1;
                                        for (jj = ky; jj <= kx2; jj++)
                                        {
                                            kx1 += 1;
                                            xr[kx1] = xin[jj];
                                            yr[kx1] = yin[jj];
                                        }
                                        kx = in_out(kx1, ref xr, ref yr, xa[i], ya[i]);
                                        if (kx > 0) break;
                                    }
                                }
                                if (kx == 0)
                                {
                                    kz = kz + 1;
                                    k2 = k2 + 1;
                                    xp[k2] = xa[i];
                                    yp[k2] = ya[i];
                                }
                                else if ((kx > 0) && (kz > 1))
                                {
                                    kLin = kLin + 1;
                                    kx3[kLin] = kz;
                                    outRad[kLin] = rad;
                                    kz = 0;
                                }
                            }
                        }
                    }
                }
                //first - вне. points четные
                if (j == 0)
                {
                    // When the last point is outside, a single pass from 0 to klx is enough. The
                    // final point is outside, so any open arc with more than one point is closed
                    // at the end.
                    kz = 0;
                    for (i = 0; i <= klx; i++)
                    {
                        kcr = in_out(k, ref x, ref y, xa[i], ya[i]);
                        if (kcr == 0)
                        {
                            if (kz > 1)
                            {
                                kLin = kLin + 1;
                                kx3[kLin] = kz;
                                outRad[kLin] = rad;
                                kz = 0;
                            }
                        }
                        else
                        {
                            kx = 0;
                            if (kin > 0)
                            {
                                for (ii = 1; ii <= kin; ii++)
                                {
                                    ky = kn1[ii];
                                    kx2 = kn2[ii];
                                    kx1 = -1;
                                    for (jj = ky; jj <= kx2; jj++)
                                    {
                                        kx1 += 1; ;
                                        xr[kx1] = xin[jj];
                                        yr[kx1] = yin[jj];
                                    }
                                    kx = in_out(kx1, ref xr, ref yr, xa[i], ya[i]);
                                    if (kx > 0) break;
                                }
                            }
                            if (kx == 0)
                            {
                                kz = kz + 1;
                                k2 = k2 + 1;
                                xp[k2] = xa[i];
                                yp[k2] = ya[i];
                            }
                            else if ((kx > 0) && (kz > 1))
                            {
                                kLin = kLin + 1;
                                kx3[kLin] = kz;
                                outRad[kLin] = rad;
                                kz = 0;
                            }
                        }
                    }
                }
                //Формирование линий
                if (kLin > 0)
                {
                    // Converts the per-line counts in kx3 into xp ranges, as in the no-crossing
                    // case.
                    kp1[1] = 1;
                    kp2[1] = kx3[1];
                    if (kLin > 1)
                    {
                        for (i = 2; i <= kLin; i++)
                        {
                            kp1[i] = kp2[i - 1] + 1;
                            kp2[i] = kp2[i - 1] + kx3[i];
                        }
                    }
                    //формирование ближайших к маршруту стартовой/завершающей точек
                    if (k1 > 0)

                    {
                        // Moves the first and last point of each arc onto the nearest recorded
                        // boundary crossing, so each arc ends exactly on a contour edge. The
                        // per-line counts are no longer needed here, so kx3[1] serves as scratch
                        // for the index of the best crossing.
                        for (i = 1; i <= kLin; i++)
                        {
                            k2 = kp1[i];
                            k3 = kp2[i];
                            // The large start value means any real crossing distance replaces it.
                            td = 9.9999999e+6;
                            for (j = 1; j <= k1; j++)
                            {
                                dx = xrd[j] - xp[k2];
                                dy = yrd[j] - yp[k2];
                                dist = Math.Sqrt(dx * dx + dy * dy);
                                if (dist < td)
                                {
                                    td = dist;
                                    kx3[1] = j;
                                }
                            }
                            // The first point takes the nearest crossing. The last point, kp2[i],
                            // is handled the same way next.
                            xp[k2] = xrd[kx3[1]];
                            yp[k2] = yrd[kx3[1]];
                            td = 9.9999999e+06;
                            for (j = 1; j <= k1; j++)
                            {
                                dx = xrd[j] - xp[k3];
                                dy = yrd[j] - yp[k3];
                                dist = Math.Sqrt(dx * dx + dy * dy);
                                if (dist < td)
                                {
                                    td = dist;
                                    kx3[1] = j;
                                }
                            }
                            xp[k3] = xrd[kx3[1]];
                            yp[k3] = yrd[kx3[1]];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Makes n a valid index in all three arrays. If any array is too short, all three are
        /// resized to 2n+1, for example n = 150 gives 301. Array.Resize keeps the existing values.
        /// </summary>
        private static void GrowRdArrays(ref int[] a, ref double[] b, ref double[] c, int n)
        {
            // Returns without change when every array already has more than n slots.
            if (n < a.Length && n < b.Length && n < c.Length) return;
            Array.Resize(ref a, 2 * n + 1);
            Array.Resize(ref b, 2 * n + 1);
            Array.Resize(ref c, 2 * n + 1);
        }
        /// <summary>
        /// Finds a move point and two azimuths inside parcel xPar/yPar, with indices 0..kPar, from
        /// a selection line xSel/ySel with indices 0..kSel. azVer is the direction found from the
        /// selection, and azHor is set a quarter turn from it. xPoint/yPoint is a point just inside
        /// a parcel edge. Every output starts at 0, and an early return leaves them that way.
        /// </summary>
        public static void FirstPerpendicular(int iParam, double arDat, double arParc, int kPar, ref double[] xPar, ref double[] yPar, ref int kSel, ref double[] xSel, ref double[] ySel, double selRad, double xSelRad, double ySelRad, out double xMove, out double yMove, out double xPoint, out double yPoint, out double azHor, out double azVer, ref double[] xr, ref double[] yr, ref double[] dr)
        {
            int kp, type, i, j, i1, i2;
            double xp, yp, x, y, xms, yms, dx, dy, dms, dist, t, td, xmx, xmn, ymx, ymn, cx, cy, cxm, cym, dcm, pi = 3.1415926, fi, fil, fim, fimn;
            int kin = 0, kz;
            xMove = yMove = xPoint = yPoint = azHor = azVer = 0;
            // The cursor is set to the wait cursor for the duration of the computation.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            int maxArr = 999999;
            doubleArray(xPar, ref maxArr);
            doubleArray(yPar, ref maxArr);
            doubleArray(xSel, ref maxArr);
            doubleArray(ySel, ref maxArr);
            doubleArray(xr, ref maxArr);
            doubleArray(yr, ref maxArr);
            doubleArray(dr, ref maxArr);
            // When the count check fails, a message box is shown and the outputs stay at 0.
            if (kPar > maxArr)
            {
                MessageBox.Show("Index array FirstPerpendicular");
                return;
            }
            kz = 0;
            cxm = cym = dcm = cx = cy = t = td = dist = fim = fimn = 0;
            dx = dy = dms = xms = yms = yp = xp = y = x = 0;
            i = j = i1 = i2 = 0;
            cxm = cym = 0;
            xmn = ymn = xmx = ymx = 0;
            xmn = 9.9999999E+06;
            ymn = 9.9999999E+06;
            xmx = -9.9999999E+06;
            ymx = -9.9999999E+06;
            // The bounding-box diagonal dist is computed as in ParallelParcel and gives the
            // half-length of the probe lines.
            for (i = 0; i <= kPar; i++)
            {
                if (xPar[i] < xmn) xmn = xPar[i];
                if (xPar[i] > xmx) xmx = xPar[i];
                if (yPar[i] < ymn) ymn = yPar[i];
                if (yPar[i] > ymx) ymx = yPar[i];
            }
            dx = xmx - xmn;
            dy = ymx - ymn;
            dist = Math.Sqrt(dx * dx + dy * dy);
            // Any selRad of zero or below takes the straight-line path.
            if (selRad <= 0)
            {
                // Only the first and last selection points are used. Their midpoint is (cx, cy),
                // and fi is the chord azimuth normalised to [0, 2π).
                cx = 0.5 * (xSel[0] + xSel[kSel]);
                cy = 0.5 * (ySel[0] + ySel[kSel]);
                dx = xSel[kSel] - xSel[0];
                dy = ySel[kSel] - ySel[0];
                fi = Math.Atan2(dy, dx);
                if (fi < 0) fi = fi + 2 * pi;
                // fil is the chord azimuth plus a quarter turn, kept below 2π.
                fil = fi + 0.5 * pi;
                if (fil >= 2 * pi)
                    fil = fil - 2 * pi;
                // A test point 0.02 units behind the midpoint along fil shows whether that side
                // lies in the parcel.
                xms = cx - 0.02 * Math.Cos(fil);
                yms = cy - 0.02 * Math.Sin(fil);
                j = in_out(kPar, ref xPar, ref yPar, xms, yms);
                // If the test point is outside, fil is turned by π, so xms/yms moves to the other
                // side of the chord.
                if (j == 0)
                {
                    fil = fil - pi;
                    if (fil < 0)
                        fil = fil + 2 * pi;
                    xms = cx - 0.02 * Math.Cos(fil);
                    yms = cy - 0.02 * Math.Sin(fil);
                    j = in_out(kPar, ref xPar, ref yPar, xms, yms);
                }
                // The probe line runs dist each way from the chord midpoint along fil.
                xmn = cx - dist * Math.Cos(fil);
                ymn = cy - dist * Math.Sin(fil);
                xmx = cx + dist * Math.Cos(fil);
                ymx = cy + dist * Math.Sin(fil);
                kz = 0;
                // Parcel-edge crossings are stored in xr/yr from slot 1, with dr holding the
                // distance from the (xmn, ymn) end.
                for (i = 1; i <= kPar; i++)
                {
                    j = 1;
                    TwoLine(xmn, ymn, xPar[i - 1], yPar[i - 1], xmx, ymx, xPar[i], yPar[i], out t, out td, j);
                    if ((t != 0) || (td != 0))
                    {
                        kz = kz + 1;
                        xr[kz] = t;
                        yr[kz] = td;
                        dx = t - xmn;
                        dy = td - ymn;
                        dr[kz] = Math.Sqrt(dx * dx + dy * dy);
                    }
                }
                // With fewer than two crossings there is no span, and the method returns with zero
                // outputs.
                if (kz < 2) return;
                //Сортировка
                if (kz > 1)
                {
                    // Exchange sort by dr in ascending order, so the crossings follow one another
                    // along the probe line.
                    for (i = 1; i < kz; i++)
                    {
                        i1 = i + 1;
                        for (j = i1; j <= kz; j++)
                        {
                            if (dr[i] > dr[j])
                            {
                                t = xr[i];
                                td = yr[i];
                                dms = dr[i];
                                xr[i] = xr[j];
                                yr[i] = yr[j];
                                dr[i] = dr[j];
                                xr[j] = t;
                                yr[j] = td;
                                dr[j] = dms;
                            }
                        }
                    }
                    // For an odd count, only the first and last crossings are kept as a single
                    // pair. For example, kz = 5 keeps xr[1] and moves xr[5] into slot 2.
                    j = kz / 2;
                    i = kz - 2 * j;
                    if (i > 0)
                    {
                        t = xr[kz];
                        td = yr[kz];
                        kz = 2;
                        xr[kz] = t;
                        yr[kz] = td;
                    }
                    // Finds the first consecutive pair of crossings for which DistPnt reports kp >
                    // 0 for the test point. j is the upper index of that pair.
                    j = 0;    ///нач points внутри
                    for (i = 2; i <= kz; i++)
                    {
                        DistPnt(xms, yms, xr[i - 1], yr[i - 1], xr[i], yr[i], out dms, out kp, out t, out td);
                        if (kp > 0)
                        {
                            j = i;    //нач внутри
                            break;
                        }
                    }
                    // If no pair qualifies, the method returns with zero outputs.
                    if (j == 0) return;
                    //формирование перпендикуляра от центра строки
                    xMove = xp = 0.5 * (xr[j - 1] + xr[j]);
                    yMove = yp = 0.5 * (yr[j - 1] + yr[j]);
                    dx = xMove - cx;
                    dy = yMove - cy;
                    // fi is the azimuth from the chord midpoint to the move point, and fim is a
                    // quarter turn from fi.
                    fi = Math.Atan2(dy, dx);
                    if (fi < 0)
                        fi = fi + 2 * pi;
                    fim = fi + 0.5 * pi;
                    if (fim >= 2 * pi)
                        fim = fim - 2 * pi;
                    // A ray runs from the move point for dist along fim. Its end is computed
                    // before the loop because dist is overwritten inside it.
                    xmn = xp + dist * Math.Cos(fim);
                    ymn = yp + dist * Math.Sin(fim);
                    kz = 0;
                    td = 9.9999999E+06;
                    // Only the crossing nearest the move point is kept, in xr[1].
                    for (i = 1; i <= kPar; i++)
                    {
                        j = 1;
                        TwoLine(xmn, ymn, xPar[i - 1], yPar[i - 1], xp, yp, xPar[i], yPar[i], out t, out dms, j);
                        if ((t != 0) || (dms != 0))
                        {
                            dx = xp - t;
                            dy = yp - dms;
                            dist = Math.Sqrt(dx * dx + dy * dy);
                            if (dist < td)
                            {
                                td = dist;
                                kz = 1;
                                xr[kz] = t;
                                yr[kz] = dms;
                            }
                        }
                    }
                    // fim is turned to point from that crossing back to the move point.
                    // xPoint/yPoint lies 0.1 units inside from the crossing.
                    dx = xp - xr[1];
                    dy = yp - yr[1];
                    fim = Math.Atan2(dy, dx);
                    if (fim < 0) fim = fim + 2 * pi;
                    xPoint = xr[1] + 0.1 * Math.Cos(fim);
                    yPoint = yr[1] + 0.1 * Math.Sin(fim);
                    j = in_out(kPar, ref xPar, ref yPar, xPoint, yPoint);
                }
                // Sets azHor and azVer from this branch's two angles.
                azHor = fim;
                azVer = fi;
            }
            // Circle mode builds the move point next to the selection line itself.
            if (selRad > 0)
            {
                //формирование первого отрезка n.p. секущей линии
                t = 0.5 * (xSel[0] + xSel[kSel]);
                // t/td is the selection chord midpoint, and fil is perpendicular to the chord.
                td = 0.5 * (ySel[0] + ySel[kSel]);
                dx = xSel[kSel] - xSel[0];
                dy = ySel[kSel] - ySel[0];
                fi = Math.Atan2(dy, dx);
                if (fi < 0) fi = fi + 2 * pi;
                fil = fi + 0.5 * pi;
                if (fil >= 2 * pi)
                    fil = fil - 2 * pi;
                xmn = t - dist * Math.Cos(fil);
                ymn = td - dist * Math.Sin(fil);
                xmx = t + dist * Math.Cos(fil);
                ymx = td + dist * Math.Sin(fil);
                kz = 0;
                // Only the first selection segment crossed by the perpendicular probe is used,
                // because of the break. Its crossing point is x/y.
                for (i = 1; i <= kSel; i++)
                {
                    kp = 1;
                    TwoLine(xmn, ymn, xSel[i - 1], ySel[i - 1], xmx, ymx, xSel[i], ySel[i], out x, out y, kp);
                    if ((x != 0) || (y != 0))
                    {
                        kz = kz + 1;
                        break;
                    }
                }
                // The move point sits 0.01 units from that crossing, against fil.
                xMove = x - 0.01 * Math.Cos(fil);
                yMove = y - 0.01 * Math.Sin(fil);
                kp = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                // If the move point falls outside the parcel, fil is turned by π and the move
                // point is placed on the other side.
                if (kp == 0)
                {
                    fil = fil - pi;
                    if (fil < 0) fil = fil + 2 * pi;
                    xMove = x - 0.01 * Math.Cos(fil);
                    yMove = y - 0.01 * Math.Sin(fil);
                    kp = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                }
                //remote от точки отрезка секущей линии до пересечения с контуром
                dx = t - x;
                dy = td - y;
                dms = Math.Sqrt(dx * dx + dy * dy);
                // fil now points from the crossing back toward the chord midpoint, which is dms
                // away.
                fil = Math.Atan2(dy, dx);
                if (fil < 0)
                    fil = fil + 2 * pi;
                // The test point is 90% of the way from the crossing to the midpoint. Whether it
                // is inside the parcel decides which branch below runs.
                t = x + 0.9 * dms * Math.Cos(fil);
                td = y + 0.9 * dms * Math.Sin(fil);
                i2 = in_out(kPar, ref xPar, ref yPar, t, td);
                // при необходимости формирование второго отрезка
                if (i2 == 0)
                {
                    // Outside: the ray turns a quarter turn clockwise from fil and starts at the
                    // move point.
                    fimn = fil - 0.5 * pi;
                    if (fimn < 0)
                        fimn = fimn + 2 * pi;
                    // The ray end is computed before the loop because dist is overwritten inside
                    // it. The nearest parcel-edge crossing is kept in xr[1].
                    xmx = xMove + dist * Math.Cos(fimn);
                    ymx = yMove + dist * Math.Sin(fimn);
                    kz = 0;
                    td = 9.9999999E+06;
                    for (i = 1; i <= kPar; i++)
                    {
                        kp = 1;
                        TwoLine(xMove, yMove, xPar[i - 1], yPar[i - 1], xmx, ymx, xPar[i], yPar[i], out x, out y, kp);
                        if ((x != 0) || (y != 0))
                        {
                            dx = x - xMove;
                            dy = y - yMove;
                            dist = Math.Sqrt(dx * dx + dy * dy);
                            if (dist < td)
                            {
                                td = dist;
                                kz = 1;
                                xr[kz] = x;
                                yr[kz] = y;
                            }
                        }
                    }
                }
                if (i2 > 0)
                {
                    // Inside: the ray turns a quarter turn counter-clockwise from fil and starts
                    // at the test point. Its crossings with the selection line go into xr/yr from
                    // slot 1 in edge order.
                    fimn = fil + 0.5 * pi;
                    if (fimn >= 2 * pi)
                        fimn = fimn - 2 * pi;
                    xmx = t + dist * Math.Cos(fimn);
                    ymx = td + dist * Math.Sin(fimn);
                    kz = 0;
                    for (i = 1; i <= kSel; i++)
                    {
                        kp = 1;
                        TwoLine(t, td, xSel[i - 1], ySel[i - 1], xmx, ymx, xSel[i], ySel[i], out x, out y, kp);
                        if ((x != 0) || (y != 0))
                        {
                            kz = kz + 1;
                            xr[kz] = x;
                            yr[kz] = y;
                        }
                    }
                }
                //расчет перпендикуляра
                xPoint = xr[1] - 0.15 * Math.Cos(fimn);
                // xPoint/yPoint lies 0.15 units from xr[1], against fimn. fimn becomes azHor and
                // fil becomes azVer.
                yPoint = yr[1] - 0.15 * Math.Sin(fimn);
                azHor = fimn;
                azVer = fil;
            }
        }
        /// <summary>
        /// Builds a line through (xMove, yMove) along azVer that spans the whole outer contour, and
        /// passes it with all contour and output arrays to ParcelIntersect. kLin and the output
        /// arrays receive whatever ParcelIntersect produces.
        /// </summary>
        public static void PerpendicularParcel(double xMove, double yMove, double azVer, int k, ref double[] x, ref double[] y, int kin, ref int[] kn1, ref int[] kn2, ref double[] xin, ref double[] yin, double selRad, double xSelRad, double ySelRad, out int kLin, ref double[] outRad, ref int[] kp1, ref int[] kp2, ref double[] xp, ref double[] yp, ref double[] xr, ref double[] yr, ref double[] sr, ref double[] xa, ref double[] ya, ref int[] nr, double tol)
        {
            int i, j, k1, k2, k3;
            double x1, y1, x2, y2, a, a1, a2, b, b1, b2, t, td, x3, y3, x4 = 0, y4, xmn, ymn, xmx, ymx, xm, ym, px, py, rad = 0, dist, dx, dy, dm, dm1;
            int kx, ky, kz, kcr = 0, klx = 0, kx1 = 0;
            kLin = 0;
            i = j = k1 = k2 = k3 = 0;
            t = dx = dy = td = dist = rad = dm = dm1 = x3 = y3 = x4 = y4 = a = b = a1 = a2 = b1 = b2 = 0;
            xmn = ymn = xmx = ymx = 0;
            int maxArr = 999999;
            doubleArray(x, ref maxArr);
            doubleArray(y, ref maxArr);
            doubleArray(xin, ref maxArr);
            doubleArray(yin, ref maxArr);
            doubleArray(xp, ref maxArr);
            doubleArray(yp, ref maxArr);
            doubleArray(xr, ref maxArr);
            doubleArray(yr, ref maxArr);
            doubleArray(sr, ref maxArr);
            doubleArray(xa, ref maxArr);
            doubleArray(ya, ref maxArr);
            doubleArray(outRad, ref maxArr);
            intArray(kn1, ref maxArr);
            intArray(kn2, ref maxArr);
            intArray(kp1, ref maxArr);
            intArray(kp2, ref maxArr);
            intArray(nr, ref maxArr);
            // When the count check fails, a message box is shown and the method returns with kLin
            // = 0.
            if (k > maxArr)
            {
                MessageBox.Show("Index array PerpendicularParcel");
                return;
            }
            //Цикл по контуру 
            xmn = 9.9999999E+06;
            ymn = 9.9999999E+06;
            xmx = -9.9999999E+06;
            ymx = -9.9999999E+06;
            for (i = 0; i <= k; i++)
            {
                if (x[i] < xmn)
                    xmn = x[i];
                if (x[i] > xmx)
                    xmx = x[i];
                if (y[i] < ymn)
                    ymn = y[i];
                if (y[i] > ymx)
                    ymx = y[i];
            }
            dx = xmx - xmn;
            dy = ymx - ymn;
            // The line runs dist each way from the move point along azVer. For example, a 30 by 40
            // bounding box gives dist = 50, so the line is 100 units long.
            dist = Math.Sqrt(dx * dx + dy * dy);      ///Max length пересечения
            xmn = xMove - dist * Math.Cos(azVer);
            ymn = yMove - dist * Math.Sin(azVer);
            xmx = xMove + dist * Math.Cos(azVer);
            ymx = yMove + dist * Math.Sin(azVer);
            // tol is passed through unchanged. selRad, xSelRad and ySelRad take no part in this
            // computation.
            ParcelIntersect(xmn, ymn, xmx, ymx, k, ref x, ref y, kin, ref kn1, ref kn2, ref xin, ref yin, out kLin, ref kp1, ref  kp2,  ref  xp, ref  yp, ref  xr, ref yr, ref  sr,  ref  xa, ref  ya, ref  nr, tol);
        }
    }
}
