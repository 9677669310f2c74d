/*
 * Geometry routines for polylines held in flat coordinate arrays: line k, for k from 1 to kLine,
 * owns the points x[k1[k]]..x[k2[k]] and the matching y values, and Rad, xRad and yRad give each
 * line a radius and a center. LengthenLine takes a picked point and finds two candidates: the
 * nearest end of a line with Rad at most 1, and the nearest end of a line with Rad above 1. It
 * extends each candidate until it meets another line and returns the nearer result in xp, yp and
 * kp. FindEndLine copies out the line whose end lies nearest a picked point. ArcTangent iterates
 * toward the center of an arc of a given radius that touches two circles. BlindAlley builds ten
 * outline points from two segments and two radii, and every method reports only through out and
 * ref arguments.
 */
using System;
using System.Windows.Forms;

namespace MyMining
{
    partial class MiningGeometry
    {
        /// <summary>
        /// Returns the extension as points xp, yp at indices 0..kp, with xs, ys the far end of the
        /// extension and rd, xrd, yrd the radius and center of the arc used, zeroed when the
        /// straight extension is chosen. kp stays 0 when nothing is built, and xr, yr serve as
        /// scratch arrays. The straight result wins only when a straight candidate exists and its
        /// end is strictly nearer the pick than every arc end.
        /// </summary>
        public static void LengthenLine(double xx, double yy, int kLine, ref int[] k1,
            ref int[] k2, ref double[] Rad, ref double[] xRad, ref double[] yRad, 
            ref double[] x, ref double[] y, out double rd, out double xrd, 
            out double yrd, out int kp, ref double[] xp, ref double[] yp,
        ref double[] xr, ref double[] yr, out double xs, out double ys)
        {
            int iStart, iEnd, flag, idx, hitIndex, arcCount;
            double xi, yi, minLineDist, length, nearDist, dx, dy, xStart, yStart, temp, pi;
            double xa1, ya1, xa2, ya2, xb1, yb1, xb2, yb2, xHit, yHit;
            double[] xm = new double[5];
            double[] ym = new double[5];
            double xmin, ymin, xmax, ymax, dstmax, dist1, dist2;
            int ks, ksArc;

            int nArray;
            int jord;
            // Angles from Math.Atan2 are shifted into the range 0 to 2*pi with this constant.
            pi = 3.1415926;
            // Every out argument gets a value here, so the early returns below leave them at zero.
            kp = 0;
            xs = ys = 0;
            temp = xStart = nearDist = length = minLineDist = yi = xi = 0.0;
            yStart = dy = dx = 0.0;

            rd = xrd = yrd = 0.0;
            ya2 = xa2 = ya1 = xa1 = 0.0;
            yb2 = xb2 = yb1 = xb1 = 0.0;
            xHit = yHit = 0.0;

            jord = 0;
            arcCount = hitIndex = idx = flag = iEnd = iStart = jord;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // nArray starts at 999999 and is passed by reference through intArray and doubleArray.
            // The value it holds afterwards bounds kLine; when kLine is larger, the method shows a
            // message and returns with every output still zero.
            nArray = 999999;
            intArray(k1, ref nArray);
            intArray(k2, ref nArray);
            doubleArray(Rad, ref nArray);
            doubleArray(xRad, ref nArray);
            doubleArray(yRad, ref nArray);
            if (kLine > nArray)
            {
                MessageBox.Show("Index array LengthenLine");
                return;
            }

            // The second check compares the last point index of the last line, k2[kLine], with the
            // bound gathered from the coordinate arrays and the output arrays.
            nArray = 999999;
            idx = k2[kLine];
            doubleArray(x, ref nArray);
            doubleArray(y, ref nArray);
            doubleArray(xp, ref nArray);
            doubleArray(yp, ref nArray);
            doubleArray(xr, ref nArray);
            doubleArray(yr, ref nArray);
            if (idx > nArray)
            {
                MessageBox.Show("Index array LengthenLine");
                return;
            }

            idx = 0;

            xmin = ymin = 9.9999999E+6;
            xmax = ymax = -9.9999999E+6;
            for (int k1k = 1; k1k <= kLine; k1k++)
            {
                iStart = k1[k1k];
                iEnd = k2[k1k];
                for (int m1k = iStart; m1k <= iEnd; m1k++)
                {
                    if (x[m1k] < xmin)
                    {
                        xmin = x[m1k];
                    }
                    if (y[m1k] < ymin)
                    {
                        ymin = y[m1k];
                    }
                    if (x[m1k] > xmax)
                    {
                        xmax = x[m1k];
                    }
                    if (y[m1k] > ymax)
                    {
                        ymax = y[m1k];
                    }
                }
            }

            // dstmax is the box diagonal, the longest distance between any two points in the box,
            // and it serves as the ray length so that a ray from an end can reach any other line.
            // Example: x spanning 0..30 and y spanning 0..40 gives dstmax 50.
            dx = xmax - xmin;
            dy = ymax - ymin;
            dstmax = Math.Sqrt(dx * dx + dy * dy);

            // dist1 and dist2 hold running minima over all lines scanned so far, not values for
            // each line.
            dist1 = 9.9999999E+6;
            dist2 = 9.9999999E+6;
            minLineDist = 9.9999999E+6;

            ks = 0;
            for (int k1k = 1; k1k <= kLine; k1k++)
            {
                if (Rad[k1k] <= 1)
                {
                    iStart = k1[k1k];
                    iEnd = k2[k1k];

                    dx = x[iStart] - xx;
                    dy = y[iStart] - yy;
                    temp = Math.Sqrt(dx * dx + dy * dy);
                    if (dist1 > temp)
                    {
                        dist1 = temp;
                    }

                    dx = x[iEnd] - xx;
                    dy = y[iEnd] - yy;
                    temp = Math.Sqrt(dx * dx + dy * dy);
                    if (dist2 > temp)
                    {
                        dist2 = temp;
                    }

                    if (dist1 <= dist2)
                    {
                        nearDist = dist1;
                    }

                    if (dist2 < dist1)
                    {
                        nearDist = dist2;
                    }

                    if (minLineDist > nearDist)
                    {
                        minLineDist = nearDist;
                        ks = k1k;
                    }
                }
            }

            // ks is 0 when no line has Rad at most 1, and then no straight ray is built.
            if (ks > 0)
            {
                iStart = k1[ks];
                iEnd = k2[ks];
                rd = 0;
                xrd = 0;
                yrd = 0;

                dx = x[iStart] - xx;
                dy = y[iStart] - yy;
                dist1 = Math.Sqrt(dx * dx + dy * dy);

                dx = x[iEnd] - xx;
                dy = y[iEnd] - yy;
                dist2 = Math.Sqrt(dx * dx + dy * dy);

                // The end nearer the pick is extended, with the start winning a tie. The direction
                // runs from the neighbouring point out through the end, so the chosen line needs
                // at least two points. Example: end (10, 0) with neighbour (0, 0) gives angle 0
                // and a ray to (10 + dstmax, 0).
                if (dist1 <= dist2)
                {
                    xStart = x[iStart];
                    yStart = y[iStart];
                    dx = xStart - x[iStart + 1];
                    dy = yStart - y[iStart + 1];
                    temp = Math.Atan2(dy, dx);
                    if (temp < 0)
                    {
                        temp += 2.0 * pi;
                    }
                }

                if (dist2 < dist1)
                {
                    xStart = x[iEnd];
                    yStart = y[iEnd];
                    dx = xStart - x[iEnd - 1];
                    dy = yStart - y[iEnd - 1];
                    temp = Math.Atan2(dy, dx);
                    if (temp < 0)
                    {
                        temp += 2.0 * pi;
                    }
                }

                // (xa1, ya1) stays the ray start for every segment test; only the far end (xa2,
                // ya2) changes.
                xa1 = xStart;
                ya1 = yStart;
                xa2 = xa1 + dstmax * Math.Cos(temp);
                ya2 = ya1 + dstmax * Math.Sin(temp);

                // dist1 now tracks the distance from the extended end to the nearest hit over all
                // other lines together.
                dist1 = 9.9999999E+6;

                for (int k1k = 1; k1k <= kLine; k1k++)
                {
                    if (k1k != ks)
                    {
                        iStart = k1[k1k];
                        iEnd = k2[k1k];
                        // The far end is reset for each line because a previous line with Rad
                        // above 0 may have shortened the ray.
                        xa2 = xa1 + dstmax * Math.Cos(temp);
                        ya2 = ya1 + dstmax * Math.Sin(temp);

                        // For a line with Rad above 0, the ray is cut to the distance from the
                        // extended end to that line's farthest point. Example: a farthest point 12
                        // away gives a ray of length 12 instead of dstmax. If every point
                        // coincides with the end, length stays 0 and dstmax is kept.
                        if (Rad[k1k] > 0)
                        {
                            length = 0;
                            for (int m1k = iStart; m1k <= iEnd; m1k++)
                            {
                                dx = x[m1k] - xStart;
                                dy = y[m1k] - yStart;
                                dist2 = Math.Sqrt(dx * dx + dy * dy);
                                if (dist2 > length)
                                {
                                    length = dist2;
                                }
                            }
                            if (length > 0)
                            {
                                xa2 = xStart + length * Math.Cos(temp);
                                ya2 = yStart + length * Math.Sin(temp);
                            }
                        }

                        // Each consecutive pair of the other line's points forms a segment, and
                        // TwoLine tests it against the ray in mode 1.
                        for (int m1k = iStart + 1; m1k <= iEnd; m1k++)
                        {
                            xb1 = x[m1k - 1];
                            yb1 = y[m1k - 1];
                            xb2 = x[m1k];
                            yb2 = y[m1k];

                            flag = 1;
                            TwoLine(xa1, ya1, xb1, yb1, xa2, ya2, xb2, yb2, out xi, out yi, ref flag);

                            // A returned point of exactly (0, 0) is read as no intersection. Any
                            // other point is kept if it is nearer the extended end than every
                            // earlier hit, which leaves the overall nearest hit in xHit, yHit.
                            if (xi != 0 || yi != 0)
                            {
                                dx = xi - xStart;
                                dy = yi - yStart;

                                dist2 = Math.Sqrt(dx * dx + dy * dy);

                                if (dist2 < dist1)
                                {
                                    dist1 = dist2;
                                    xHit = xi;
                                    yHit = yi;
                                }
                            }
                        }
                    }
                }

            }

            // The distances are reset for the arc pass. nearDist ends as the distance from the
            // pick to the nearest arc end and is compared with minLineDist at the end.
            nearDist = 9.9999999E+6;
            dist1 = 9.9999999E+6;
            dist2 = 9.9999999E+6;

            ksArc = 0;
            // Second pass, over lines with Rad above 1. It uses the same carried minima, so ksArc
            // ends as the arc with the nearest end.
            for (int k1k = 1; k1k <= kLine; k1k++)
            {
                if (Rad[k1k] > 1)
                {
                    if (k1k != ks)
                    {
                        iStart = k1[k1k];
                        iEnd = k2[k1k];


                        dx = x[iStart] - xx;
                        dy = y[iStart] - yy;
                        temp = Math.Sqrt(dx * dx + dy * dy);
                        if (dist1 > temp)
                        {
                            dist1 = temp;
                        }

                        dx = x[iEnd] - xx;
                        dy = y[iEnd] - yy;
                        temp = Math.Sqrt(dx * dx + dy * dy);
                        if (dist2 > temp)
                        {
                            dist2 = temp;
                        }

                        if (dist1 <= dist2)
                        {
                            length = dist1;
                        }

                        if (dist2 < dist1)
                        {
                            length = dist2;
                        }

                        if (nearDist > length)
                        {
                            nearDist = length;
                            ksArc = k1k;
                        }
                    }
                }
            }

            // ksArc is 0 when no line has Rad above 1, and the arc result then stays empty.
            if (ksArc > 0)
            {
                iStart = k1[ksArc];
                iEnd = k2[ksArc];
                // Radius and center of the chosen arc; the Arc_3Pnt call below replaces them with
                // the values it returns.
                rd = Rad[ksArc];
                xrd = xRad[ksArc];
                yrd = yRad[ksArc];

                // The arc's points go into xr, yr from index 0, so idx ends as the last filled
                // index, one less than the point count.
                idx = -1;
                for (int m1k = iStart; m1k <= iEnd; m1k++)
                {
                    idx++;
                    xr[idx] = x[m1k];
                    yr[idx] = y[m1k];
                }

                flag = in_out(idx, ref xr, ref yr, xrd, yrd);

                // jord becomes 1 only when the chord between the arc's ends differs from the
                // diameter by more than 0.001 and in_out returned 0; it is then passed to Arc_3Pnt
                // as its flag. Example: rd 5 with ends 10 apart gives 0 and jord 0. Ends 8 apart
                // give 2, and jord 1 if in_out returned 0.
                dx = x[iEnd] - x[iStart];
                dy = y[iEnd] - y[iStart];
                length = Math.Sqrt(dx * dx + dy * dy);
                dist1 = Math.Abs(2.0 * rd - length);
                jord = 0;
                if (dist1 > 0.001 && flag == 0)
                {
                    jord = 1;
                }

                dx = x[iStart] - xx;
                dy = y[iStart] - yy;
                dist1 = Math.Sqrt(dx * dx + dy * dy);

                dx = x[iEnd] - xx;
                dy = y[iEnd] - yy;
                dist2 = Math.Sqrt(dx * dx + dy * dy);

                // xm[0] is the arc end nearer the pick, with the start winning a tie, and xm[2] is
                // the other end. Hits are later measured from xm[0].
                if (dist1 <= dist2)
                {
                    xm[0] = x[iStart];
                    ym[0] = y[iStart];
                    xm[2] = x[iEnd];
                    ym[2] = y[iEnd];
                }

                if (dist2 < dist1)
                {
                    xm[0] = x[iEnd];
                    ym[0] = y[iEnd];
                    xm[2] = x[iStart];
                    ym[2] = y[iStart];
                }

                // The stored point at the middle index stands for the arc's middle, and xm[1] is
                // placed on the circle of radius rd on the far side of the center from it.
                // Example: center (0, 0), rd 5 and middle point (0, 5) give an angle of 3*pi/2 and
                // xm[1] = (0, -5).
                idx = (iStart + iEnd) / 2;
                xs = x[idx];
                ys = y[idx];

                dx = xrd - xs;
                dy = yrd - ys;
                temp = Math.Atan2(dy, dx);
                if (temp < 0)
                {
                    temp += 2.0 * pi;
                }

                xm[1] = xrd + rd * Math.Cos(temp);
                ym[1] = yrd + rd * Math.Sin(temp);

                // Arc_3Pnt receives the three points and jord, and returns a radius and center in
                // rd, xrd, yrd and a last index in arcCount. The loop below reads xr, yr from 0 to
                // arcCount as the new arc's points, and the flag value comes back into jord.
                flag = jord;
                Arc_3Pnt(xm, ym, out rd, out xrd, out yrd, out arcCount, ref xr, ref yr, ref flag);
                jord = flag;

                // Every chord xr[m2k-1]..xr[m2k] of the new arc is tested against every segment of
                // the other lines, and the hit nearest xm[0] is kept. hitIndex holds that chord's
                // end index, so it is at least 1 when a hit exists and 0 otherwise. A (0, 0)
                // result again counts as a miss.
                dist1 = 9.9999999E+6;
                hitIndex = 0;
                for (int k1k = 1; k1k <= kLine; k1k++)
                {
                    if (k1k != ksArc)
                    {
                        iStart = k1[k1k];
                        iEnd = k2[k1k];

                        for (int m1k = iStart + 1; m1k <= iEnd; m1k++)
                        {
                            xb1 = x[m1k - 1];
                            yb1 = y[m1k - 1];
                            xb2 = x[m1k];
                            yb2 = y[m1k];

                            for (int m2k = 1; m2k <= arcCount; m2k++)
                            {
                                xa1 = xr[m2k - 1];
                                ya1 = yr[m2k - 1];
                                xa2 = xr[m2k];
                                ya2 = yr[m2k];

                                flag = 1;
                                TwoLine(xa1, ya1, xb1, yb1, xa2, ya2, xb2, yb2, out xi, out yi, ref flag);

                                if (xi != 0 || yi != 0)
                                {
                                    dx = xm[0] - xi;
                                    dy = ym[0] - yi;

                                    dist2 = Math.Sqrt(dx * dx + dy * dy);

                                    if (dist2 < dist1)
                                    {
                                        dist1 = dist2;
                                        hitIndex = m2k;
                                        xs = xi;
                                        ys = yi;
                                    }
                                }
                            }
                        }
                    }
                }

                // The arc is cut at the hit. The chord's end point is replaced by the hit, points
                // 0..hitIndex are copied into xp, yp, and kp and xs, ys give the last index and
                // the hit point. Example: a hit on chord 3 gives kp 3, with xp[3] the hit.
                if (hitIndex > 0)
                {
                    kp = hitIndex;
                    xr[hitIndex] = xs;
                    yr[hitIndex] = ys;
                    for (int m1k = 0; m1k <= kp; m1k++)
                    {
                        xp[m1k] = xr[m1k];
                        yp[m1k] = yr[m1k];
                    }
                    xs = xp[kp];
                    ys = yp[kp];
                }
            }

            // With no straight candidate, the arc result, or kp 0, stands.
            if (ks == 0)
            {
                return;
            }

            // nearDist here is the nearest arc end from the second pass, or 9.9999999E+6 when
            // there are no arcs. When the straight end is strictly nearer and there is no hit, kp
            // becomes 0 and the method returns. When it is nearer and has a hit, the extension is
            // the two points end and hit, and the arc values are cleared. When an arc end is as
            // near or nearer, the arc result built above is kept.
            if (minLineDist < nearDist && xHit == 0 && yHit == 0)
            {
                kp = 0;
                return;
            }

            if (minLineDist < nearDist)
            {
                kp = 1;
                xp[0] = xStart;
                yp[0] = yStart;
                xp[1] = xHit;
                yp[1] = yHit;
                rd = 0;
                xrd = 0;
                yrd = 0;
                xs = xHit;
                ys = yHit;
            }
        }

        /// <summary>
        /// Finds the center (xArc, yArc) of an arc of radius RadArc that touches circle 1 (center
        /// xc1, yc1, radius Rad1) and circle 2, returning the touch points in (xh, yh) and (xk,
        /// yk). iType 1 seeks a center at RadArc minus each circle's radius from that circle's
        /// center, so the circles sit inside the arc. iType 2 seeks RadArc plus each radius, so
        /// they sit outside. Any other iType, coincident centers, a radius that is too small or no
        /// convergence leaves every output at zero.
        /// </summary>
        public static void ArcTangent(int iType, double RadArc, double Rad1, double xc1, double yc1, double Rad2, double xc2, double yc2, out double xArc, out double yArc, out double xh, out double yh, out double xk, out double yk)
        {
            double dx, dy, dst, sum, err, diff, xMid, yMid, angle, perpAngle, pi, twoPi, angle1, angle2;
            double xp1, yp1, xp2, yp2, xc, yc, dist1, dist2;
            int ii;

            xArc = yArc = 0.0;
            xh = yh = 0.0;
            xk = yk = 0.0;

            dx = dy = dst = 0.0;
            sum = err = diff = 0.0;
            xMid = yMid = angle = perpAngle = 0.0;
            angle1 = angle2 = 0.0;
            xp1 = yp1 = xp2 = yp2 = 0.0;
            xc = yc = dist1 = dist2 = 0.0;

            ii = 0;

            pi = 3.1415926;

            twoPi = 2.0 * pi;

            dx = xc2 - xc1;
            dy = yc2 - yc1;
            dst = Math.Sqrt(dx * dx + dy * dy);
            // Centers closer than 0.001 give no direction, so all outputs stay zero.
            if (dst < 0.001)
            {
                return;
            }

            angle = Math.Atan2(dy, dx);
            if (angle < 0.0)
            {
                angle += twoPi;
            }

            if (iType == 1)
            {
                // The arc's diameter must at least cover the span across both circles along the
                // center line, which is the center distance plus both radii. Example: centers (0,
                // 0) and (4, 0) with radii 1 give sum 6, so any RadArc below 3 returns with zeros.
                sum = Math.Sqrt(dx * dx + dy * dy) + Rad1 + Rad2;
                if (RadArc < 0.5 * sum)
                {
                    return;
                }

                // When the diameter exactly equals that span, the touch points are the far sides
                // of the circles on the center line and the center is their midpoint. With RadArc
                // 3 in the example above, the points are (-1, 0) and (5, 0) and the center is (2,
                // 0). The test is exact floating-point equality.
                if (sum == 2.0 * RadArc)
                {
                    xp1 = xc1 - Rad1 * Math.Cos(angle);
                    yp1 = yc1 - Rad1 * Math.Sin(angle);

                    xp2 = xc2 + Rad2 * Math.Cos(angle);
                    yp2 = yc2 + Rad2 * Math.Sin(angle);

                    xh = xp1;
                    yh = yp1;
                    xk = xp2;
                    yk = yp2;

                    xArc = 0.5 * (xp1 + xp2);
                    yArc = 0.5 * (yp1 + yp2);
                    return;
                }

                // The starting guess is the midpoint of the two centers moved half of RadArc along
                // the direction 90 degrees anticlockwise from angle.
                xMid = 0.5 * (xc1 + xc2);
                yMid = 0.5 * (yc1 + yc2);

                perpAngle = angle + 0.5 * pi;
                if (perpAngle >= twoPi)
                {
                    perpAngle = perpAngle - twoPi;
                }

                xc = xMid + 0.5 * RadArc * Math.Cos(perpAngle);
                yc = yMid + 0.5 * RadArc * Math.Sin(perpAngle);

                // Convert.ToInt32 rounds, so the loop makes at most the rounded value of 10*RadArc
                // plus one correction passes; RadArc 3 gives 31 passes. If no pass converges, the
                // outputs stay zero.
                ii = Convert.ToInt32(10.0 * RadArc + 1.0E-6);
                for (; ii >= 0; ii--)
                {
                    dx = xc1 - xc;
                    dy = yc1 - yc;
                    dst = Math.Sqrt(dx * dx + dy * dy);
                    // When the guess lands on a center, the pass is skipped without moving xc, so
                    // later passes repeat the same test until the counter runs out.
                    if (dst < 1.0E-3)
                    {
                        //find another p
                        continue;
                    }

                    // angle1 points from the guess toward circle 1's center. dist1 is the guess's
                    // distance to the far side of circle 1, which should equal RadArc.
                    angle1 = Math.Atan2(dy, dx);
                    if (angle1 < 0.0)
                    {
                        angle1 += twoPi;
                    }

                    dist1 = Math.Sqrt(dx * dx + dy * dy) + Rad1;

                    dx = xc2 - xc;
                    dy = yc2 - yc;
                    dst = Math.Sqrt(dx * dx + dy * dy);
                    if (dst < 1.0E-3)
                    {
                        //find another p
                        continue;
                    }

                    angle2 = Math.Atan2(dy, dx);
                    if (angle2 < 0.0)
                    {
                        angle2 += twoPi;
                    }

                    dist2 = Math.Sqrt(dx * dx + dy * dy) + Rad2;

                    // The search has converged when both distances agree within 0.002 and their
                    // mean is within 0.002 of RadArc. Each touch point is then its circle's center
                    // pushed one radius further along the direction from the guess, which is the
                    // circle's far side.
                    diff = Math.Abs(dist1 - dist2);
                    if (diff < 0.002)
                    {
                        err = Math.Abs(RadArc - 0.5 * (dist1 + dist2));
                        if (err < 0.002)
                        {
                            xh = xc1 + Rad1 * Math.Cos(angle1);
                            yh = yc1 + Rad1 * Math.Sin(angle1);
                            xk = xc2 + Rad2 * Math.Cos(angle2);
                            yk = yc2 + Rad2 * Math.Sin(angle2);
                            xArc = xc;
                            yArc = yc;
                            return;
                        }

                        // Each correction moves the guess along the line to a center by that
                        // distance's error: toward the center when the distance is too long, away
                        // from it when too short. Example: dist1 3.5 with RadArc 3 moves xc 0.5
                        // toward circle 1. The circle 2 correction uses angle2, computed before
                        // the first move, and both branches apply the same corrections.
                        if (dist1 > RadArc)
                        {
                            diff = dist1 - RadArc;
                            xc = xc + diff * Math.Cos(angle1);
                            yc = yc + diff * Math.Sin(angle1);
                        }
                        if (dist1 < RadArc)
                        {
                            diff = RadArc - dist1;
                            xc = xc - diff * Math.Cos(angle1);
                            yc = yc - diff * Math.Sin(angle1);
                        }

                        if (dist2 > RadArc)
                        {
                            diff = dist2 - RadArc;
                            xc = xc + diff * Math.Cos(angle2);
                            yc = yc + diff * Math.Sin(angle2);
                        }
                        if (dist2 < RadArc)
                        {
                            diff = RadArc - dist2;
                            xc = xc - diff * Math.Cos(angle2);
                            yc = yc - diff * Math.Sin(angle2);
                        }
                    }

                    else
                    {
                        if (dist1 > RadArc)
                        {
                            diff = dist1 - RadArc;
                            xc = xc + diff * Math.Cos(angle1);
                            yc = yc + diff * Math.Sin(angle1);
                        }
                        if (dist1 < RadArc)
                        {
                            diff = RadArc - dist1;
                            xc = xc - diff * Math.Cos(angle1);
                            yc = yc - diff * Math.Sin(angle1);
                        }

                        if (dist2 > RadArc)
                        {
                            diff = dist2 - RadArc;
                            xc = xc + diff * Math.Cos(angle2);
                            yc = yc + diff * Math.Sin(angle2);
                        }
                        if (dist2 < RadArc)
                        {
                            diff = RadArc - dist2;
                            xc = xc - diff * Math.Cos(angle2);
                            yc = yc - diff * Math.Sin(angle2);
                        }
                    }
                }
            }

            // For iType 2, dx and dy still hold the vector between the centers because the iType 1
            // block did not run. The span is the gap between the circles: the center distance
            // minus both radii. Example: centers (0, 0) and (6, 0) with radii 1 give a gap of 4,
            // so RadArc below 2 returns zeros, while RadArc exactly 2 gives touch points (1, 0)
            // and (5, 0) and center (3, 0).
            if (iType == 2)
            {
                sum = Math.Sqrt(dx * dx + dy * dy) - Rad1 - Rad2;
                if (RadArc < 0.5 * sum)
                {
                    return;
                }

                if (sum == 2.0 * RadArc)
                {
                    xp1 = xc1 + Rad1 * Math.Cos(angle);
                    yp1 = yc1 + Rad1 * Math.Sin(angle);

                    xp2 = xc2 - Rad2 * Math.Cos(angle);
                    yp2 = yc2 - Rad2 * Math.Sin(angle);

                    xh = xp1;
                    yh = yp1;
                    xk = xp2;
                    yk = yp2;

                    xArc = 0.5 * (xp1 + xp2);
                    yArc = 0.5 * (yp1 + yp2);
                    return;
                }

                xMid = 0.5 * (xc1 + xc2);
                yMid = 0.5 * (yc1 + yc2);

                perpAngle = angle + 0.5 * pi;
                if (perpAngle >= twoPi)
                {
                    perpAngle = perpAngle - twoPi;
                }

                xc = xMid + 0.5 * RadArc * Math.Cos(perpAngle);
                yc = yMid + 0.5 * RadArc * Math.Sin(perpAngle);

                ii = Convert.ToInt32(10.0 * RadArc + 1.0E-6);

                for (; ii >= 0; ii--)
                {
                    dx = xc1 - xc;
                    dy = yc1 - yc;
                    dst = Math.Sqrt(dx * dx + dy * dy);
                    if (dst < 1.0E-3)
                    {
                        //find another p
                        continue;
                    }

                    angle1 = Math.Atan2(dy, dx);
                    if (angle1 < 0.0)
                    {
                        angle1 += twoPi;
                    }

                    // Here dist1 is the distance from the guess to the near side of circle 1,
                    // which should equal RadArc.
                    dist1 = Math.Sqrt(dx * dx + dy * dy) - Rad1;

                    dx = xc2 - xc;
                    dy = yc2 - yc;
                    dst = Math.Sqrt(dx * dx + dy * dy);
                    if (dst < 1.0E-3)
                    {
                        //find another p
                        continue;
                    }

                    angle2 = Math.Atan2(dy, dx);
                    if (angle2 < 0.0)
                    {
                        angle2 += twoPi;
                    }

                    dist2 = Math.Sqrt(dx * dx + dy * dy) - Rad2;

                    diff = Math.Abs(dist1 - dist2);
                    if (diff < 0.002)
                    {
                        err = Math.Abs(RadArc - 0.5 * (dist1 + dist2));
                        // On convergence, each touch point is its circle's center moved back
                        // toward the guess by that circle's radius, which is the near side of the
                        // circle.
                        if (err < 0.002)
                        {
                            xh = xc1 - Rad1 * Math.Cos(angle1);
                            yh = yc1 - Rad1 * Math.Sin(angle1);
                            xk = xc2 - Rad2 * Math.Cos(angle2);
                            yk = yc2 - Rad2 * Math.Sin(angle2);
                            xArc = xc;
                            yArc = yc;
                            return;
                        }

                        if (dist1 > RadArc)
                        {
                            diff = dist1 - RadArc;
                            xc = xc + diff * Math.Cos(angle1);
                            yc = yc + diff * Math.Sin(angle1);
                        }
                        if (dist1 < RadArc)
                        {
                            diff = RadArc - dist1;
                            xc = xc - diff * Math.Cos(angle1);
                            yc = yc - diff * Math.Sin(angle1);
                        }

                        if (dist2 > RadArc)
                        {
                            diff = dist2 - RadArc;
                            xc = xc + diff * Math.Cos(angle2);
                            yc = yc + diff * Math.Sin(angle2);
                        }
                        if (dist2 < RadArc)
                        {
                            diff = RadArc - dist2;
                            xc = xc - diff * Math.Cos(angle2);
                            yc = yc - diff * Math.Sin(angle2);
                        }
                    }

                    else
                    {
                        if (dist1 > RadArc)
                        {
                            diff = dist1 - RadArc;
                            xc = xc + diff * Math.Cos(angle1);
                            yc = yc + diff * Math.Sin(angle1);
                        }
                        if (dist1 < RadArc)
                        {
                            diff = RadArc - dist1;
                            xc = xc - diff * Math.Cos(angle1);
                            yc = yc - diff * Math.Sin(angle1);
                        }

                        if (dist2 > RadArc)
                        {
                            diff = dist2 - RadArc;
                            xc = xc + diff * Math.Cos(angle2);
                            yc = yc + diff * Math.Sin(angle2);
                        }
                        if (dist2 < RadArc)
                        {
                            diff = RadArc - dist2;
                            xc = xc - diff * Math.Cos(angle2);
                            yc = yc - diff * Math.Sin(angle2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the line, from all lines regardless of Rad, whose start or end lies nearest (xx,
        /// yy), and copies its points into xp, yp from index 0. kp returns the last index, indLine
        /// the line number, and nInd the index in xp of the nearer end: 0 for the start, kp for the
        /// end. Example: a line on points 10..14 gives xp[0..4] and kp 4, and a pick nearer x[14]
        /// gives nInd 4. With no lines, or a failed bound check, all three stay 0.
        /// </summary>
        public static void FindEndLine(double xx, double yy, int kLine, ref int[] k1, ref int[] k2, ref double[] x, ref double[] y, out int kp, ref double[] xp, ref double[] yp, out int indLine, out int nInd)
        {
            int iStart, iEnd, nearest, idx, iLine;
            double minDist, dist, dx, dy;

            kp = 0;
            indLine = 0;
            nInd = 0;

            iStart = iEnd = nearest = idx = 0;
            minDist = dist = 0;
            dx = dy = 0;

            // The same bound checks as in LengthenLine: kLine against the bound gathered from k1
            // and k2, then k2[kLine] against the bound from x, y, xp and yp. A failure shows a
            // message and returns.
            int nArray = 999999;
            intArray(k1, ref nArray);
            intArray(k2, ref nArray);
            if (kLine > nArray)
            {
                MessageBox.Show("Index array FindEndLine");
                return;
            }

            nArray = 999999;
            idx = k2[kLine];
            doubleArray(x, ref nArray);
            doubleArray(y, ref nArray);
            doubleArray(xp, ref nArray);
            doubleArray(yp, ref nArray);
            if (idx > nArray)
            {
                MessageBox.Show("Index array FindEndLine");
                return;
            }

            idx = 0;

            minDist = 9.9999999E+6;

            // The start is tested before the end with a strict comparison, so ties go to the
            // earlier line and to its start.
            for (iLine = 1; iLine <= kLine; iLine++)
            {
                iStart = k1[iLine];
                iEnd = k2[iLine];

                dx = x[iStart] - xx;
                dy = y[iStart] - yy;
                dist = Math.Sqrt(dx * dx + dy * dy);
                if (minDist > dist)
                {
                    minDist = dist;
                    nearest = iLine;
                }

                dx = x[iEnd] - xx;
                dy = y[iEnd] - yy;
                dist = Math.Sqrt(dx * dx + dy * dy);
                if (minDist > dist)
                {
                    minDist = dist;
                    nearest = iLine;
                }
            }
            if (nearest > 0)
            {
                indLine = nearest;
                iStart = k1[nearest];
                iEnd = k2[nearest];

                idx = -1;
                for (int iPt = iStart; iPt <= iEnd; iPt++)
                {
                    idx++;
                    xp[idx] = x[iPt];
                    yp[idx] = y[iPt];
                }

                kp = idx;
                // The ends are measured again on the copy; nInd switches to the end only when the
                // end is strictly nearer than the start.
                dx = xp[0] - xx;
                dy = yp[0] - yy;
                dist = Math.Sqrt(dx * dx + dy * dy);

                dx = xp[idx] - xx;
                dy = yp[idx] - yy;
                minDist = Math.Sqrt(dx * dx + dy * dy);

                nInd = 0;
                if (minDist < dist)
                {
                    nInd = kp;
                }
            }
        }

        /// <summary>
        /// Builds ten outline points in xt[0..9] from segment A (x1, y1)-(x2, y2), segment B (x3,
        /// y3)-(x4, y4), the selected point and the radii rRad and pRad, and sets kt to 9, the last
        /// index. The form xt[n - 1] stores point n of 1..10 at index n - 1. kt stays -1 on every
        /// early return; returns after the first writes leave xt partly filled.
        /// </summary>
        public static void BlindAlley(double xSel, double ySel, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, double rRad, double pRad,
            out int kt, ref double[] xt, ref double[] yt)
        {
            double dx, dy, dist, dist1, dist2, rA;
            double pi, twoPi, a1, a2, aPerp1, aPerp2, aAxis, a;
            double xc, yc, xn1, yn1, xn2, yn2, xi1, yi1, xi2, yi2;
            double xAxis, yAxis, xTmp, yTmp, xTop, yTop;
            int nom;

            kt = -1;
            dx = dy = dist = dist1 = dist2 = rA = 0;
            a1 = a2 = aPerp1 = aPerp2 = aAxis = a = 0;
            xc = yc = xn1 = yn1 = xn2 = yn2 = 0;
            xi1 = yi1 = xi2 = yi2 = 0;
            xAxis = yAxis = xTmp = yTmp = xTop = yTop = 0;
            nom = 0;

            pi = 3.1415926;
            twoPi = 2.0 * pi;

            // A is reordered so that (x1, y1) is its end nearer the selected point, and then B so
            // that (x3, y3) is its end nearer (x1, y1). a1 and a2 are the directions from these
            // near ends along each segment.
            dx = xSel - x1;
            dy = ySel - y1;
            dist1 = Math.Sqrt(dx * dx + dy * dy);

            dx = xSel - x2;
            dy = ySel - y2;
            dist2 = Math.Sqrt(dx * dx + dy * dy);

            if (dist1 > dist2)
            {
                xTmp = x1;
                yTmp = y1;
                x1 = x2;
                y1 = y2;
                x2 = xTmp;
                y2 = yTmp;
            }

            dx = x2 - x1;
            dy = y2 - y1;

            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            a1 = Math.Atan2(dy, dx);
            if (a1 < 0)
            {
                a1 = a1 + twoPi;
            }

            dx = x1 - x3;
            dy = y1 - y3;
            dist1 = Math.Sqrt(dx * dx + dy * dy);

            dx = x1 - x4;
            dy = y1 - y4;
            dist2 = Math.Sqrt(dx * dx + dy * dy);

            if (dist1 > dist2)
            {
                xTmp = x3;
                yTmp = y3;
                x3 = x4;
                y3 = y4;
                x4 = xTmp;
                y4 = yTmp;
            }

            // dist1 is A's full length, which is later used as the length of both normals drawn
            // from A's midpoint.
            dx = x2 - x1;
            dy = y2 - y1;
            dist1 = Math.Sqrt(dx * dx + dy * dy);

            dx = x4 - x3;
            dy = y4 - y3;
            dist2 = Math.Sqrt(dx * dx + dy * dy);

            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            a2 = Math.Atan2(dy, dx);
            if (a2 < 0)
            {
                a2 = a2 + twoPi;
            }

            // From A's midpoint (xc, yc), two lines of length dist1 are drawn, one along A's
            // normal and one along B's normal. TwoLine in mode 0 intersects each with B, giving
            // (xi1, yi1) and (xi2, yi2).
            xc = 0.5 * (x1 + x2);
            yc = 0.5 * (y1 + y2);

            aPerp1 = a1 + 0.5 * pi;
            if (aPerp1 >= twoPi)
            {
                aPerp1 = aPerp1 - twoPi;
            }

            aPerp2 = a2 + 0.5 * pi;
            if (aPerp2 >= twoPi)
            {
                aPerp2 = aPerp2 - twoPi;
            }

            xn1 = xc + dist1 * Math.Cos(aPerp1);
            yn1 = yc + dist1 * Math.Sin(aPerp1);
            xn2 = xc + dist1 * Math.Cos(aPerp2);
            yn2 = yc + dist1 * Math.Sin(aPerp2);

            nom = 0;
            TwoLine(xc, yc, x3, y3, xn1, yn1, x4, y4, out xi1, out yi1, ref nom);

            nom = 0;
            TwoLine(xc, yc, x3, y3, xn2, yn2, x4, y4, out xi2, out yi2, ref nom);

            dx = xi2 - xi1;
            dy = yi2 - yi1;
            // rA is the gap between the two intersections. A value of 0.005 or less means both
            // normals meet B at nearly the same point, as happens when A and B are parallel.
            rA = Math.Sqrt(dx * dx + dy * dy);

            // Near-parallel case: xAxis lies halfway between A's midpoint and the averaged
            // intersection, and xi2 becomes that average. aPerp1 and aPerp2 point toward xAxis,
            // from A's midpoint and from xi2 respectively.
            if (rA <= 0.005)
            {
                xTmp = 0.5 * (xc + xi1);
                yTmp = 0.5 * (yc + yi1);

                xAxis = 0.5 * (xc + xi2);
                yAxis = 0.5 * (yc + yi2);

                xAxis = 0.5 * (xAxis + xTmp);
                yAxis = 0.5 * (yAxis + yTmp);

                xi2 = 0.5 * (xi1 + xi2);
                yi2 = 0.5 * (yi1 + yi2);

                dx = xAxis - xc;
                dy = yAxis - yc;

                if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
                {
                    return;
                }

                aPerp1 = Math.Atan2(dy, dx);
                if (aPerp1 < 0.0)
                {
                    aPerp1 += twoPi;
                }

                dx = xAxis - xi2;
                dy = yAxis - yi2;

                if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
                {
                    return;
                }

                aPerp2 = Math.Atan2(dy, dx);
                if (aPerp2 < 0.0)
                {
                    aPerp2 += twoPi;
                }
            }

            // General case: aPerp1 runs from A's midpoint to xi1 and aPerp2 from xi2 to A's
            // midpoint, with dist1 and dist2 their lengths. dist = d1*d2/(d1 + d2), half their
            // harmonic mean, so d1 = d2 = 4 gives 2 and d1 = 2, d2 = 6 gives 1.5. xAxis lies that
            // far from A's midpoint toward xi1, and xi2 becomes the point that far from xAxis
            // against aPerp2.
            if (rA > 0.005)
            {
                dx = xi1 - xc;
                dy = yi1 - yc;

                if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
                {
                    return;
                }

                aPerp1 = Math.Atan2(dy, dx);
                if (aPerp1 < 0.0)
                {
                    aPerp1 += twoPi;
                }

                dist1 = Math.Sqrt(dx * dx + dy * dy);

                dx = xc - xi2;
                dy = yc - yi2;
                if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
                {
                    return;
                }

                aPerp2 = Math.Atan2(dy, dx);
                if (aPerp2 < 0.0)
                {
                    aPerp2 += twoPi;
                }

                dist2 = Math.Sqrt(dx * dx + dy * dy);

                dist = dist1 * dist2 / (dist1 + dist2);

                xAxis = xc + dist * Math.Cos(aPerp1);
                yAxis = yc + dist * Math.Sin(aPerp1);

                xi2 = xAxis - dist * Math.Cos(aPerp2);
                yi2 = yAxis - dist * Math.Sin(aPerp2);

            }

            // The near ends are evened out. dist1 is A's half length and dist2 the distance from
            // B's near end to xi2. The shorter one is kept, and the other near end is moved back
            // along its own segment direction so that it lies that far from its reference point.
            dx = x1 - xc;
            dy = y1 - yc;
            dist1 = Math.Sqrt(dx * dx + dy * dy);

            dx = x3 - xi2;
            dy = y3 - yi2;
            dist2 = Math.Sqrt(dx * dx + dy * dy);

            if (dist1 <= dist2)
            {
                dist = dist1;
                x3 = xi2 - dist * Math.Cos(a2);
                y3 = yi2 - dist * Math.Sin(a2);
            }

            if (dist1 > dist2)
            {
                dist = dist2;
                x1 = xc - dist * Math.Cos(a1);
                y1 = yc - dist * Math.Sin(a1);
            }

            // Points are built only when the near ends are closer together than rRad + pRad.
            // Example: rRad 2 and pRad 1 with the ends 4 apart returns with kt -1.
            dx = x3 - x1;
            dy = y3 - y1;
            dist2 = Math.Sqrt(dx * dx + dy * dy);

            dist1 = rRad + pRad;
            if (dist1 <= dist2)
            {
                return;
            }

            // The center (xc, yc) is the midpoint of the near ends in the parallel case. Otherwise
            // it is the intersection, found by TwoLine in mode 0, of the line from x1 along aPerp1
            // with the line from x3 along aPerp2, each dist long.
            if (rA <= 0.005)
            {
                xc = 0.5 * (x1 + x3);
                yc = 0.5 * (y1 + y3);
            }

            if (rA > 0.005)
            {
                xn1 = x1 + dist * Math.Cos(aPerp1);
                yn1 = y1 + dist * Math.Sin(aPerp1);

                xn2 = x3 + dist * Math.Cos(aPerp2);
                yn2 = y3 + dist * Math.Sin(aPerp2);
                nom = 0;

                TwoLine(x1, y1, x3, y3, xn1, yn1, xn2, yn2, out xc, out yc, ref nom);
            }

            // aAxis is the direction from xAxis to this center; the top point is pushed along it
            // below.
            dx = xc - xAxis;
            dy = yc - yAxis;
            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            aAxis = Math.Atan2(dy, dx);
            if (aAxis < 0.0)
            {
                aAxis += twoPi;
            }

            // aPerp1 and aPerp2 are derived again, now as the directions from the center to the
            // two near ends, and dist is the mean of the two distances. xn1 and xn2, stored as
            // points 1 and 2, lie pRad beyond that mean radius along those directions.
            dx = x1 - xc;
            dy = y1 - yc;
            dist1 = Math.Sqrt(dx * dx + dy * dy);

            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            aPerp1 = Math.Atan2(dy, dx);
            if (aPerp1 < 0.0)
            {
                aPerp1 = aPerp1 + twoPi;
            }

            dx = x3 - xc;
            dy = y3 - yc;
            dist2 = Math.Sqrt(dx * dx + dy * dy);

            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            aPerp2 = Math.Atan2(dy, dx);
            if (aPerp2 < 0.0)
            {
                aPerp2 = aPerp2 + twoPi;
            }

            dist = 0.5 * (dist1 + dist2);

            xn1 = xc + (dist + pRad) * Math.Cos(aPerp1);
            yn1 = yc + (dist + pRad) * Math.Sin(aPerp1);

            xn2 = xc + (dist + pRad) * Math.Cos(aPerp2);
            yn2 = yc + (dist + pRad) * Math.Sin(aPerp2);

            xt[1 - 1] = xn1;
            yt[1 - 1] = yn1;
            xt[2 - 1] = xn2;
            yt[2 - 1] = yn2;

            // The top point starts midway between the near ends and steps 0.001 along aAxis until
            // it is at least rRad + pRad from xn1; travelling 5 units takes 5000 steps.
            xTop = 0.5 * (x1 + x3);
            yTop = 0.5 * (y1 + y3);

            dist = rRad + pRad;

            do
            {
                xTop = xTop + 0.001 * Math.Cos(aAxis);
                yTop = yTop + 0.001 * Math.Sin(aAxis);

                dx = xTop - xn1;
                dy = yTop - yn1;
                dist2 = Math.Sqrt(dx * dx + dy * dy);
            } while (dist2 < dist);

            xt[3 - 1] = xTop;
            yt[3 - 1] = yTop;

            dx = xTop - xn1;
            dy = yTop - yn1;
            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            a = Math.Atan2(dy, dx);
            if (a < 0.0)
            {
                a += twoPi;
            }

            // Point 4 is A's near end. Point 6 lies pRad from xn1 on the segment toward the top
            // point, and so about rRad from the top. Point 5 lies pRad from xn1 toward the
            // midpoint of points 4 and 6.
            xt[4 - 1] = x1;
            yt[4 - 1] = y1;

            xt[6 - 1] = xn1 + pRad * Math.Cos(a);
            yt[6 - 1] = yn1 + pRad * Math.Sin(a);

            xc = 0.5 * (xt[4 - 1] + xt[6 - 1]);
            yc = 0.5 * (yt[4 - 1] + yt[6 - 1]);

            dx = xc - xn1;
            dy = yc - yn1;

            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            a = Math.Atan2(dy, dx);
            if (a < 0.0)
            {
                a += twoPi;
            }

            xt[5 - 1] = xn1 + pRad * Math.Cos(a);
            yt[5 - 1] = yn1 + pRad * Math.Sin(a);

            dx = xTop - xn2;
            dy = yTop - yn2;

            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            a = Math.Atan2(dy, dx);
            if (a < 0.0)
            {
                a += twoPi;
            }

            // Points 7 to 9 mirror points 4 to 6 around xn2. The stepping loop fixed the top's
            // distance only from xn1, so the top is not forced to lie rRad + pRad from xn2.
            xt[7 - 1] = x3;
            yt[7 - 1] = y3;

            xt[9 - 1] = xn2 + pRad * Math.Cos(a);
            yt[9 - 1] = yn2 + pRad * Math.Sin(a);

            xAxis = 0.5 * (xt[7 - 1] + xt[9 - 1]);
            yAxis = 0.5 * (yt[7 - 1] + yt[9 - 1]);

            dx = xAxis - xn2;
            dy = yAxis - yn2;

            if (Math.Abs(dx) < 0.001 && Math.Abs(dy) < 0.001)
            {
                return;
            }

            a = Math.Atan2(dy, dx);
            if (a < 0.0)
            {
                a += twoPi;
            }

            xt[8 - 1] = xn2 + pRad * Math.Cos(a);
            yt[8 - 1] = yn2 + pRad * Math.Sin(a);

            // Point 10 lies rRad beyond the top along aAxis, so points 6 and 10 both lie about
            // rRad from the top.
            xt[10 - 1] = xTop + rRad * Math.Cos(aAxis);
            yt[10 - 1] = yTop + rRad * Math.Sin(aAxis);

            kt = 9;
        }
    }
}
