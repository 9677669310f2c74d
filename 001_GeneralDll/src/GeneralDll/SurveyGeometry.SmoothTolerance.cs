/*
 * Smooths and filters survey polylines and point lists, interpolates a height at a point from
 * groups of four points that TwoTriangle treats as triangles, and evaluates short tolerance
 * formulas held in char arrays. Most arrays are 1-based. FirstLast, RestoreTre and TwoTriangle all
 * step through point lists in strides of four. NewLine, Smooth1 and Smooth2 overwrite caller
 * arrays in place, so callers see changed input after a call. TolerForm2 drives the formula path:
 * TolerAction finds brackets, operators and operands, TolerForm1 reads a number, and the values
 * are put in text order before TolerSum combines them. Most size checks show a MessageBox and
 * return early.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Trims groups of four points from both ends of a 1-based list while AnalyseTre reports a
        /// cosine below 0.060 for them, then shifts the remaining points down to start at index 1
        /// and returns their count in ktin. At most ten groups are dropped from each end.
        /// </summary>
        public static void FirstLast(double sech, int ki, int[] ntin, double[] xtin, double[] ytin, double[] ztin, out int ktin)
        {
            //  Tolerance Check Tre om forste og check
            int i = 0, j = 0, k = 0, n = 0, l;
            // Slots 1 to 4 hold the current group; slot 0 is never filled.
            double[] x1 = new double[5] {0, 0, 0, 0, 0};
            double[] y1 = new double[5] {0, 0, 0, 0, 0};
            double[] z1 = new double[5] {0, 0, 0, 0, 0};
            double cosVin = 0, xmin, xmax;
            ktin = 0;

            // With four or fewer points nothing is scanned or moved, and ktin is simply ki.
            if (ki > 4)
            {
                j = 1;
                // k starts at -3 so the first k += 4 lands on index 1; groups then start at 1, 5,
                // 9 and so on.
                k = 1 * (-3);
                for (i = 1; i <= 10; i++) //  Punktene kan 10 deles
                {
                    // Stops once j has moved past the last point, which happens when every group
                    // has been dropped.
                    if (j >= ki)
                        break;
                    k = k + 4;
                    // Fyll en 3-D matrix  x1(4),Y1(4),Z1(4)
                    x1[1] = xtin[k];
                    y1[1] = ytin[k];
                    z1[1] = ztin[k];
                    x1[2] = xtin[k + 1];
                    y1[2] = ytin[k + 1];
                    z1[2] = ztin[k + 1];
                    x1[3] = xtin[k + 2];
                    y1[3] = ytin[k + 2];
                    z1[3] = ztin[k + 2];
                    x1[4] = xtin[k + 3];
                    y1[4] = ytin[k + 3];
                    xmin = 9.9999999E+6;
                    xmax = -9.9999999E+6;
                    for (n = 1; n <= 3; n++)
                    {
                        if (z1[n] < xmin)
                            xmin = z1[n];
                        if (z1[n] > xmax)
                            xmax = z1[n];
                    }

                    AnalyseTre(x1, y1, out cosVin);  //  Kobler 4 pkt om tretanter til 1 plan
                    // A cosine of 0.060 or more keeps this group and ends the forward scan; a
                    // smaller value drops it by moving j on by four, so j ends on the first index
                    // of the first kept group.
                    if (!(cosVin < 0.060))
                        break;
                    j = j + 4;
                }

                l = ki;
                // k starts at ki + 1 so the first k -= 4 gives ki - 3, the start of the last
                // group; l ends on the last index of the last kept group.
                k = ki + 1;
                for (i = 1; i <= 10; i++)
                {
                    // Stops when the backward scan reaches the point where the forward scan
                    // stopped, so no group is tested twice.
                    if (l <= j)
                        break;
                    k = k - 4;
                    // Fyll en 3-D matrix  x1(4),Y1(4),Z1(4)
                    x1[1] = xtin[k];
                    y1[1] = ytin[k];
                    z1[1] = ztin[k];
                    x1[2] = xtin[k + 1];
                    y1[2] = ytin[k + 1];
                    z1[2] = ztin[k + 1];
                    x1[3] = xtin[k + 2];
                    y1[3] = ytin[k + 2];
                    z1[3] = ztin[k + 2];
                    x1[4] = xtin[k + 3];
                    y1[4] = ytin[k + 3];
                    xmin = 9.9999999E+6;
                    xmax = -9.9999999E+6;
                    for (n = 1; n <= 3; n++)
                    {
                        if (z1[n] < xmin)
                            xmin = z1[n];
                        if (z1[n] > xmax)
                            xmax = z1[n];
                    }

                    AnalyseTre(x1, y1, out cosVin);  //  Kobler 4 pkt om tretanter til 1 plan
                    if (!(cosVin < 0.060))
                        break;
                    l = l - 4;
                }

                // Compacts points j..l down to 1..n. Example: ki = 12, group 1 has cosine 0.02 and
                // group 5 has 0.5, so j = 5; group 9 has 0.01 and group 5 stops the backward scan,
                // so l = 8; points 5..8 move to 1..4 and ktin = 4. If every group is dropped, j
                // ends above l, the copy does not run and ktin = 0.
                ki = 0;
                for (i = j; i <= l; i++)
                {
                    ki = ki + 1;
                    ntin[ki] = ntin[i];
                    xtin[ki] = xtin[i];
                    ytin[ki] = ytin[i];
                    ztin[ki] = ztin[i];
                }
            }

            ktin = ki;
        }


        /// <summary>
        /// Repeatedly flattens sharp spikes in the polyline x[0..k], y[0..k] over up to 100 passes
        /// and returns the result in xt, yt with last index kt. Each pass rewrites x, y and k with
        /// the new line, so the caller's arrays and k change. nd, xd, yd, xp and yp are per-pass
        /// work arrays.
        /// </summary>
        public static void NewLine(ref int k, double[] x, double[] y, int[] nd, double[] xd, double[] yd, double[] xp, double[] yp, out int kt, double[] xt, double[] yt)
        {
            int i = 0, j, kk = 0, itel;
            double aa = 0;
            double dx, dy, dist, c = aa, a = aa, b = aa, R, yci;
            kt = 0;
            int eq = 1;
            int kt0 = 0;

            // ksizeXY starts high and is passed through doubleArray and intArray for every array;
            // the value left in it is the limit that k, and later each written index, must not
            // exceed.
            int ksizeXY = 999999;
            doubleArray(x, ref ksizeXY);
            doubleArray(y, ref ksizeXY);

            intArray(nd, ref ksizeXY);
            doubleArray(xd, ref ksizeXY);
            doubleArray(yd, ref ksizeXY);
            doubleArray(xp, ref ksizeXY);
            doubleArray(yp, ref ksizeXY);
            if (k > ksizeXY)
            {
                MessageBox.Show("Index array NewLine");
                return;
            }

            ksizeXY = 999999;
            doubleArray(xt, ref ksizeXY);
            doubleArray(yt, ref ksizeXY);

            // A line whose ends lie within 0.1 of each other is handled as closed (eq = 1), so its
            // last vertex is also tested against point 1.
            dx = x[k] - x[0];
            dy = y[k] - y[0];
            dist = Math.Sqrt(dx * dx + dy * dy);
            if (dist < 0.1)
                eq = 1;
            else
                eq = 0;

            // A pass that flags no vertex returns at once; otherwise after 100 passes kt is the
            // last index of the final pass.
            for (itel = 1; itel <= 100; itel++)
            {
                kk = -1;
                R = 9.9999999E+6;
                int jk = 0;
                kt0 = -1;
                for (i = 1; i <= k; i++)
                {
                    if (eq == 1)
                    {
                        // For each vertex i, c is the chord from its previous to its next
                        // neighbour, b runs from the previous neighbour to i, and a from i to the
                        // next neighbour.
                        if (i < k)
                        {
                            dx = x[i + 1] - x[i - 1];
                            dy = y[i + 1] - y[i - 1];
                            c = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[i] - x[i - 1];
                            dy = y[i] - y[i - 1];
                            b = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[i + 1] - x[i];
                            dy = y[i + 1] - y[i];
                            a = Math.Sqrt(dx * dx + dy * dy);
                        }

                        // On a closed line point k duplicates point 0, so the next neighbour of
                        // the last vertex is taken as point 1.
                        if (i == k)
                        {
                            dx = x[i - 1] - x[1];
                            dy = y[i - 1] - y[1];
                            c = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[i] - x[i - 1];
                            dy = y[i] - y[i - 1];
                            b = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[1] - x[i];
                            dy = y[1] - y[i];
                            a = Math.Sqrt(dx * dx + dy * dy);
                        }
                    }

                    // On an open line the last vertex keeps the a, b, c of the vertex before it,
                    // but the test below excludes it, so an open line's end points are never
                    // moved.
                    if (eq == 0 && i < k)
                    {
                        dx = x[i + 1] - x[i - 1];
                        dy = y[i + 1] - y[i - 1];
                        c = Math.Sqrt(dx * dx + dy * dy);
                        dx = x[i] - x[i - 1];
                        dy = y[i] - y[i - 1];
                        b = Math.Sqrt(dx * dx + dy * dy);
                        dx = x[i + 1] - x[i];
                        dy = y[i + 1] - y[i];
                        a = Math.Sqrt(dx * dx + dy * dy);
                    }

                    // By the law of cosines R is how far along the chord the vertex projects, and
                    // yci is the vertex's height above the chord. If b*b - R*R rounds below zero,
                    // yci is NaN and the comparison below is false, so the vertex is kept.
                    R = (c * c + b * b - a * a) / (2 * c);
                    yci = Math.Sqrt(b * b - R * R);
                    // A vertex standing more than twice as high as its chord is long is a spike.
                    // Example: neighbours (0,0) and (1,0) with vertex (0.5,3) give c = 1, R = 0.5,
                    // yci = 3, and 1 < 1.5 flags it.
                    if (c < 0.5 * yci && (eq == 1 || i < k))  //  point i is part of a fasetbrudd
                    {
                        jk++;
                        nd[jk] = i;
                        // Stores the midpoint of the two neighbours, wrapping to point 1 for the
                        // last vertex of a closed line, together with the vertex itself.
                        xd[jk] = 0.5 * (x[i - 1] + x[i < k ? i + 1 : 1]);
                        yd[jk] = 0.5 * (y[i - 1] + y[i < k ? i + 1 : 1]);
                        xp[jk] = x[i];
                        yp[jk] = y[i];
                    }
                }

                // No spike left means the line is final: it is copied unchanged to xt, yt and kt =
                // k.
                if (jk == 0)
                {
                    kt = k;
                    for (i = 0; i <= k; i++)
                    {
                        xt[i] = x[i];
                        yt[i] = y[i];
                    }

                    return;
                }
                // Rebuilds the line: unflagged vertices are copied, and each flagged one is found
                // in nd by linear search.
                for (i = 0; i <= k; i++)
                {
                    kk = 0;
                    for (j = 1; j <= jk; j++)
                    {
                        if (nd[j] == i)
                        {
                            kk = j;
                            break;
                        }
                    }

                    if (kk == 0)
                    {
                        kt0 = kt0 + 1;
                        if (kt0 > ksizeXY)
                        {
                            MessageBox.Show("Index array NewLine");
                            kt = 0;
                            return;
                        }
                        xt[kt0] = x[i];
                        yt[kt0] = y[i];
                    }
                    if (kk > 0)
                    {
                        kt0 = kt0 + 1;
                        if (kt0 > ksizeXY)
                        {
                            MessageBox.Show("Index array NewLine");
                            kt = 0;
                            return;
                        }
                        // A flagged vertex moves halfway toward its neighbours' midpoint, halving
                        // its height. In the example, (0.5,3) becomes (0.5,1.5); in the next pass
                        // c = 1 is not below 0.75, so it stays.
                        xt[kt0] = 0.5 * (xd[kk] + xp[kk]);
                        yt[kt0] = 0.5 * (yd[kk] + yp[kk]);
                    }
                }

                // Point 0 is never moved, so on a closed line point 0 is appended again when the
                // rebuilt last point lies 0.003 or more from it, which keeps the ring closed.
                if (eq > 0)
                {
                    dx = xt[kt0] - xt[0];
                    dy = yt[kt0] - yt[0];
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist >= 0.003)
                    {
                        kt0 = kt0 + 1;
                        if (kt0 > ksizeXY)
                        {
                            MessageBox.Show("Index array NewLine");
                            kt = 0;
                            return;
                        }
                        xt[kt0] = x[0];
                        yt[kt0] = y[0];
                    }
                }

                // The rebuilt line becomes the input of the next pass.
                k = kt0;
                for (i = 0; i <= kt0; i++)
                {
                    x[i] = xt[i];
                    y[i] = yt[i];
                }
            }
            kt = kt0;
        }


        /// <summary>
        /// Pulls the dense line xs[0..ks], ys[0..ks] toward the coarse line x[0..k], y[0..k], one
        /// coarse segment at a time, rewriting xs and ys in place. hSect selects how far each point
        /// moves.
        /// </summary>
        public static void Smooth1(double hSect, int k, double[] x, double[] y, int ks, double[] xs, double[] ys)
        {
            int i, j, k1, k2, iSec;
            double vx, vy, ux, vu;
            int ip = 0;
            iSec = ip;
            k2 = ip;
            k1 = ip;
            double Pi = 3.1415926;

            int ksizeXY = 999999;
            doubleArray(x, ref ksizeXY);
            doubleArray(y, ref ksizeXY);
            if (k > ksizeXY)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }

            ksizeXY = 999999;
            doubleArray(xs, ref ksizeXY);
            doubleArray(ys, ref ksizeXY);
            if (ks > ksizeXY)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }

            // Only hSect values exactly equal to 0.5, 0.2 or 0.1 map to the divisors 2, 5 and 8;
            // any other value returns without changes.
            if (hSect > 0.5)
                return;
            if (hSect == 0.5)
                iSec = 2;
            if (hSect == 0.2)
                iSec = 5;
            if (hSect == 0.1)
                iSec = 8;
            if (iSec == 0)
                return;
            // Coarse segment j runs from x[j-1] to x[j]; k1 and k2 are the dense indices nearest
            // to its two ends, found by brute-force search.
            for (j = 1; j <= k; j++)
            {
                double den = 9.9999999E+6;
                for (i = 0; i <= ks; i++)
                {
                    vx = xs[i] - x[j - 1];
                    vy = ys[i] - y[j - 1];
                    vu = Math.Sqrt(vx * vx + vy * vy);
                    if (vu < den)
                    {
                        den = vu;
                        k1 = i;
                    }
                }
                // The first segment always starts at dense index 0 and the last always ends at ks,
                // so the dense line's own ends bound the search.
                if (j == 1)
                    k1 = 0;
                den = 9.9999999E+6;
                for (i = 0; i <= ks; i++)
                {
                    vx = xs[i] - x[j];
                    vy = ys[i] - y[j];
                    vu = Math.Sqrt(vx * vx + vy * vy);
                    if (vu < den)
                    {
                        den = vu;
                        k2 = i;
                    }
                }
                if (j == k)
                    k2 = ks;
                i = k2 - k1;
                // Dense spans of fewer than four steps are left alone; only the points strictly
                // between k1 and k2 can move.
                if (i >= 4)
                {
                    for (i = k1 + 1; i < k2; i++)
                    {
                        double xk = 0;
                        double yk = 0;
                        //  x=xs+t*vx,y=ys+t*vy,tangent der t=0,1   x=p1+t*(p2-p1),y=p1+t*(p2-p1),tangent der t=0..1
                        DistPnt(xs[i], ys[i], x[j - 1], y[j - 1], x[j], y[j], out den, out ip, out xk, out yk);
                        // A point moves only when DistPnt reports a nonzero ip for it against the
                        // current segment, toward the point (xk, yk) that DistPnt returns.
                        if (ip != 0)
                        {
                            // With divisor 2 the point goes halfway toward (xk, yk).
                            if (iSec == 2)  //  Plasser p‡ midtvei
                            {
                                double xi = 0.5 * (xs[i] + xk);
                                double yi = 0.5 * (ys[i] + yk);
                                xs[i] = xi;
                                ys[i] = yi;
                            }
                            else   //   Plasser p‡ en sirkel med radius hSect  alpha=atan2(Yp(i)-Yk(i),Xp(i)-Xk(i))  Xp=Xk+hSect*COS(alpha),Yp=Yk+hSect*SIN(alpha)
                            {
                                vx = xs[i] - xk;
                                vy = ys[i] - yk;
                                vu = Math.Sqrt(vx * vx + vy * vy);
                                // Points already within 0.05 of (xk, yk) are left where they are.
                                if (vu < 0.05)
                                {
                                    continue;  //  avstand for h¯y
                                }
                                double alpha = Math.Atan2(vy, vx);
                                if (alpha < 0)
                                    alpha = alpha + 2 * Pi;
                                // Keeps the direction away from (xk, yk) and divides the distance
                                // by iSec. Example: 1.0 away with hSect 0.2 (iSec 5) puts the
                                // point 0.2 from (xk, yk).
                                ux = vu / iSec;
                                xs[i] = xk + ux * Math.Cos(alpha);
                                ys[i] = yk + ux * Math.Sin(alpha);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops coarse points that lie far from the dense line xs, ys, then pulls the dense points
        /// halfway toward the remaining coarse segments, as Smooth1 does for hSect 0.5. Both x, y
        /// and xs, ys are rewritten in place.
        /// </summary>
        public static void Smooth2(int k,double[] x,double[] y,int ks,double[] xs,double[] ys)
        {
            int i, j, k1, k2,iSec,jj;
            double pi, px, qx, pp, rx, ry, vx, vy, wx, vu;
            double Pi = 3.1415926;
            iSec = 2;
            jj = k;
            k1 = k2 = 0;

            int ksizeXY = 999999;
            doubleArray(x, ref ksizeXY);
            doubleArray(y, ref ksizeXY);
            if (k > ksizeXY)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }

            ksizeXY = 999999;
            doubleArray(xs, ref ksizeXY);
            doubleArray(ys, ref ksizeXY);
            if (ks > ksizeXY)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }


            // Keeps, in order, only the coarse points within 0.60 of some dense point and compacts
            // them to the front of x and y.
            jj = -1;
            for (j = 0; j <= k; j++)  //  Pkt maÂ vek minst 0.6 fra beregnede pkt
            {
                double den = 9.9999999E+6;
                for (i = 0; i <= ks; i++)
                {
                    vx = xs[i] - x[j];
                    vy = ys[i] - y[j];
                    vu = Math.Sqrt(vx * vx + vy * vy);
                    if (vu < den)
                        den = vu;
                }
                if (den < 0.60)
                {
                    jj = jj + 1;
                    x[jj] = x[j];
                    y[jj] = y[j];
                }
                // When the last coarse point is too far, the last dense point is put in its place,
                // so the kept line still ends where the dense line ends.
                if(den >=0.60&&j==k)
                {
                    jj = jj + 1;
                    x[jj] = xs[ks];
                    y[jj] = ys[ks];
                }
            }
            // j1 is the last kept index; if nothing was kept it is -1 and no smoothing follows.
            int j1 = jj;

            // Same segment walk as Smooth1: k1 and k2 are nearest dense indices, forced to 0 on
            // the first segment and ks on the last.
            for (j = 1; j <= j1; j++)
            {
                double den = 9.9999999E+6;
                for (i = 0; i <= ks; i++)
                {
                    pi = xs[i] - x[j - 1];
                    pp = ys[i] - y[j - 1];
                    vu = Math.Sqrt(pi * pi + pp * pp);
                    if (vu < den)
                    {
                        den = vu;
                        k1 = i;
                    }
                }
                if (j == 1)
                    k1 = 0;
                den = 9.9999999E+6;
                for (i = 0; i <= ks; i++)
                {
                    pi = xs[i] - x[j];
                    pp = ys[i] - y[j];
                    vu = Math.Sqrt(pi * pi + pp * pp);
                    if (vu < den)
                    {
                        den = vu;
                        k2 = i;
                    }
                }
                if (j == j1)
                    k2 = ks;
                i = k2 - k1;
                if (i >= 4)
                {
                    for (i = k1 + 1; i < k2; i++)
                    {
                        qx = 0;
                        ry = 0;
                        //  x=xs+t*vx,y=ys+t*vy,tangent der t=0,1   x=p1+t*(p2-p1),y=p1+t*(p2-p1),tangent der t=0..1
                        DistPnt(xs[i], ys[i], x[j - 1], y[j - 1], x[j], y[j], out den, out jj, out qx, out ry);
                        // jj is reused here as the flag that DistPnt sets; nonzero moves the dense
                        // point halfway toward (qx, ry).
                        if (jj != 0)
                        {
                            if (iSec == 2)  //  Plasser p‡ midtvei
                            {
                                rx = 0.5 * (xs[i] + qx);
                                wx = 0.5 * (ys[i] + ry);
                                xs[i] = rx;
                                ys[i] = wx;
                            }
                            else   //   Plasser p‡ en sirkel med radius hSect  alpha=atan2(Yp(i)-Yk(i),Xp(i)-Xk(i))  Xp=Xk+hSect*COS(alpha),Yp=Yk+hSect*SIN(alpha)
                            {
                                pi = xs[i] - qx;
                                pp = ys[i] - ry;
                                vu = Math.Sqrt(pi * pi + pp * pp);
                                if (vu < 0.05)
                                {
                                    continue;  //  avstand for h¯y
                                }
                                double alpha = Math.Atan2(pp, pi);
                                if (alpha < 0)
                                    alpha = alpha + 2 * Pi;
                                px = vu / iSec;
                                xs[i] = qx + px * Math.Cos(alpha);
                                ys[i] = ry + px * Math.Sin(alpha);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Collects into nt, xt, yt, zt (from index 1, count k) the points of every entry i whose
        /// span sqPnty1[i]..sqPnty2[i] matches the y values yh and yk, then hands them with the end
        /// points (xh, yh), (xk, yk) to FirstTrex, which fills ktr and the tr arrays.
        /// </summary>
        public static void TrexAxis(double xh,double yh,double xk,double yk, double sDop,int kSqu,int[] sqPntk1,int[] sqPntk2,double[] sqPnty1,double[] sqPnty2,int[] sqPntnt,double[] sqPntx,double[] sqPnty,double[] sqPntz, out int k,int[] nt,double[] xt,double[] yt,double[] zt, out int ktr,int[] ntr,double[] xtr,double[] ytr,double[] ztr,double[] xcr,double[] ycr)
        {
            ktr = 0;
            // Sets the wait cursor for the work that follows.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            k = 0;
            {
                int ifa;
                for (int i = 1; i <= kSqu; i++)
                {
                    ifa = 0;
                    double dy1 = sqPnty1[i] - yh;
                    double dy2 = sqPnty2[i] - yk;
                    // An entry counts when its first y lies within 0.003 of yh or its second
                    // within 0.003 of yk, or when yh lies strictly between the two; meeting both
                    // tests still copies its points once.
                    if (Math.Abs(dy1) < 0.003 || Math.Abs(dy2) < 0.003)
                        ifa = ifa + 1;
                    if (yh > sqPnty1[i] && yh < sqPnty2[i])
                        ifa = ifa + 1;
                    if (ifa != 0)
                    {
                        int ia = sqPntk1[i];
                        int ie = sqPntk2[i];
                        // Copies point indices sqPntk1[i] to sqPntk2[i] inclusive.
                        for (int ii = ia; ii <= ie; ii++)
                        {
                            k = k + 1;
                            nt[k] = sqPntnt[ii];
                            xt[k] = sqPntx[ii];
                            yt[k] = sqPnty[ii];
                            zt[k] = sqPntz[ii];
                        }
                    }
                }
            }
            FirstTrex(xh, yh, xk, yk, k, nt, xt, yt, zt, out ktr, ntr, xtr, ytr, ztr, sDop, xcr, ycr);
        }

        /// <summary>
        /// Removes up to two groups of four points from ntr, xtr, ytr, ztr, appends the rows of the
        /// n1 and n2 lists, and returns the new count in kti; rows 1..ktr are then copied into the
        /// tPnt arrays.
        /// </summary>
        public static void RestoreTre(int j1,int j2,ref int ktr,ref int[] ntr,ref double[] xtr,ref double[] ytr,ref double[] ztr,ref int k1,ref int[] n1,ref double[] x1,ref double[] y1,ref double[] z1,ref int k2,ref int[] n2,ref double[] x2,ref double[] y2,ref double[] z2, out int kti,ref int[] tPntnt,ref double[] tPntx,ref double[] tPnty,ref double[] tPntz)
        {
            kti = 0;
            // The list holds ktr / 4 groups; a remainder of up to three points is not copied.
            int k = ktr / 4;
            int kj = -3;
            int ki = 0;
            int i,ifa;
            double xn, xm, yn, ym;


            // Each set of arrays is checked against its own limit, which the doubleArray and
            // intArray calls leave in ksizeXY; on failure kti stays 0.
            int ksizeXY = 999999;
            intArray(n1, ref ksizeXY);
            doubleArray(x1, ref ksizeXY);
            doubleArray(y1, ref ksizeXY);
            doubleArray(z1, ref ksizeXY);
            if (k1 > ksizeXY)
            {
                MessageBox.Show("Index array RestoreTre");
                return;
            }

            ksizeXY = 999999;
            intArray(n2, ref ksizeXY);
            doubleArray(x2, ref ksizeXY);
            doubleArray(y2, ref ksizeXY);
            doubleArray(z2, ref ksizeXY);
            if (k2 > ksizeXY)
            {
                MessageBox.Show("Index array RestoreTre");
                return;
            }

            ksizeXY = 999999;
            intArray(tPntnt, ref ksizeXY);
            doubleArray(tPntx, ref ksizeXY);
            doubleArray(tPnty, ref ksizeXY);
            doubleArray(tPntz, ref ksizeXY);
            if (ktr > ksizeXY)
            {
                MessageBox.Show("Index array RestoreTre");
                return;
            }

            ksizeXY = 999999;
            intArray(ntr, ref ksizeXY);
            doubleArray(xtr, ref ksizeXY);
            doubleArray(ytr, ref ksizeXY);
            doubleArray(ztr, ref ksizeXY);
            if (ktr > ksizeXY)
            {
                MessageBox.Show("Index array RestoreTre");
                return;
            }

            kj = -3;
            ki = 0;
            for (i = 1; i <= k; i++)  //   Gamle rader kopieres
            {
                kj = kj + 4;
                ifa = 0;
                // j1 and j2 name groups by their first index (1, 5, 9, ...); any other value
                // removes nothing.
                if (j1 == kj || j2 == kj)
                    ifa = 1;
                if (ifa == 0)
                {
                    // Kept groups are compacted toward the front in place; ki never passes kj, so
                    // no row is overwritten before it is read. Example: ktr = 12, j1 = 5 removes
                    // rows 5..8, moves 9..12 to 5..8 and leaves ki = 8.
                    ki = ki + 1;
                    ntr[ki] = ntr[kj];
                    xtr[ki] = xtr[kj];
                    ytr[ki] = ytr[kj];
                    ztr[ki] = ztr[kj];

                    ki = ki + 1;
                    ntr[ki] = ntr[kj + 1];
                    xtr[ki] = xtr[kj + 1];
                    ytr[ki] = ytr[kj + 1];
                    ztr[ki] = ztr[kj + 1];

                    ki = ki + 1;
                    ntr[ki] = ntr[kj + 2];
                    xtr[ki] = xtr[kj + 2];
                    ytr[ki] = ytr[kj + 2];
                    ztr[ki] = ztr[kj + 2];

                    ki = ki + 1;
                    ntr[ki] = ntr[kj + 3];
                    xtr[ki] = xtr[kj + 3];
                    ytr[ki] = ytr[kj + 3];
                    ztr[ki] = ztr[kj + 3];
                }
            }

            // The new lists are 0-based and inclusive, so k1 + 1 rows come from the first list and
            // k2 + 1 from the second.
            for (i = 0; i <= k1; i++)  //    Nye rader
            {
                ki = ki + 1;
                // Passing the limit returns at once with kti still 0 and the row arrays partly
                // rewritten.
                if (ki > ksizeXY)
                {
                    return;
                }
                ntr[ki] = n1[i];
                xtr[ki] = x1[i];
                ytr[ki] = y1[i];
                ztr[ki] = z1[i];
            }

            for (i = 0; i <= k2; i++)  //    Nye rader
            {
                ki = ki + 1;
                if (ki > ksizeXY)
                {
                    return;
                }
                ntr[ki] = n2[i];
                xtr[ki] = x2[i];
                ytr[ki] = y2[i];
                ztr[ki] = z2[i];
            }
            kti = ki;
            xm = 9.9999999E+6;
            ym = 9.9999999E+6;
            xn = -9.9999999E+6;
            yn = -9.9999999E+6;
            // The copy to the tPnt arrays runs over the ktr passed in.
            for (i = 1; i <= ktr; i++)
            {
                tPntnt[i] = ntr[i];
                tPntx[i] = xtr[i];
                tPnty[i] = ytr[i];
                tPntz[i] = ztr[i];
                if (xtr[i] < xm)
                    xm = xtr[i];
                if (ytr[i] < ym)
                    ym = ytr[i];
                if (xtr[i] > xn)
                    xn = xtr[i];
                if (ytr[i] > yn)
                    yn = ytr[i];
            }
            xm = xm - 0.2;
            ym = ym - 0.2;
            xn = xn + 0.2;
            yn = yn + 0.2;
        }



        /// <summary>
        /// Estimates a height zz at (xx, yy) from the groups of four points in xe, ye, ze. For each
        /// of kpr directions it cuts a line through the point across every group, builds a height
        /// profile along the cut, splines it with Line_Spl and reads the height nearest the point;
        /// zz is the mean of those readings.
        /// </summary>
        public static void TwoTriangle(int iAngle,double xx,double yy,ref int ke,ref double[] xe,ref double[] ye,ref double[] ze, out double zz, out int kpr,double[] zc,ref double[] xth,ref double[] zth,ref double[] xti,ref double[] zti,ref double[] xcr,ref double[] ycr)
        {
            int k, kmax = 98;
            kpr = 0;
            double xp = 0, yp = 0, x, ab, azh, zh, zti1;
            double Pi = 3.1415926;
            double[] xa = new double[50];
            double[] ya = new double[50];
            double[] za = new double[50];   //   z-verdiar i polygon
            double[] xb = new double[100];
            double[] yb = new double[100];
            double[] zb = new double[100];   //   z-verdiar i skj‡ringspkt
            double[] zbi = new double[100];   //   avstand fr† skj‡ringspunkt til startpunkt
            int i, kp, ki, kb, kk, kl;
            double xm, ym, xn, yn, azt;
            double dx, dy, dist, seg, az, al;
            double yc;
            double rei = 0, amm, tim, aok, ami;

            zz = 0;
            xm = 9.9999999E+6;
            ym = 9.9999999E+6;
            xn = -9.9999999E+6;
            yn = -9.9999999E+6;
            // The diagonal of the points' bounding box is used as the half-length of each cut, so
            // each cut reaches past every point.
            for (i = 1; i <= ke; i++)
            {
                if (xe[i] < xm)
                    xm = xe[i];
                if (xe[i] > xn)
                    xn = xe[i];
                if (ye[i] < ym)
                    ym = ye[i];
                if (ye[i] > yn)
                    yn = ye[i];
            }
            dx = xn - xm;
            dy = yn - ym;
            dist = Math.Sqrt(dx * dx + dy * dy);
            amm = 1*iAngle;
            tim = Pi*amm/180;
            azh = 0;
            // iAngle must be greater than zero. The step is iAngle degrees, and the 0.000001
            // guards rounding in the conversion. Example: iAngle = 45 gives kpr = 4 directions at
            // 45, 90, 135 and 180 degrees.
            kpr =Convert.ToInt32((180/amm)+0.000001);
            for (k = 1; k <= kpr; k++)
            {   //   one line through xx,yy per direction
                azh = azh + tim;
                // The cut runs from (ami, rei) to (aok, azt), dist either side of (xx, yy).
                ami = xx + dist * Math.Cos(azh);
                rei = yy + dist * Math.Sin(azh);
                aok = xx - dist * Math.Cos(azh);
                azt = yy - dist * Math.Sin(azh);
                kb = -3;
                kp = 0;
                // Each group of four points gives three sides, from point 0 to 1, 1 to 2 and 2 to
                // 3.
                ki = ke / 4;
                for (i = 1; i <= ki; i++)
                {    //  Alle trekanter
                    kb = kb + 4;
                    xa[0] = xe[kb];
                    ya[0] = ye[kb];
                    za[0] = ze[kb];
                    xa[1] = xe[kb + 1];
                    ya[1] = ye[kb + 1];
                    za[1] = ze[kb + 1];
                    xa[2] = xe[kb + 2];
                    ya[2] = ye[kb + 2];
                    za[2] = ze[kb + 2];
                    xa[3] = xe[kb + 3];
                    ya[3] = ye[kb + 3];
                    za[3] = ze[kb + 3];
                    int jmax = 3;

                    for (int j = 1; j <= jmax; j++)
                    {
                        xm = xa[j-1];
                        ym =  ya[j-1];
                        az = za[j-1];
                        xn = xa[j];
                        yn = ya[j];
                        al = za[j];
                        dx = xn - xm;
                        dy = yn - ym;
                        seg = Math.Sqrt(dx * dx + dy * dy);
                        int j1 = 1;
                        xp = 0;
                        yp = 0;
                        //  intersection of the line with the side of the triangle
                        TwoLine(ami, rei, xm, ym, aok, azt, xn, yn, out xp,out yp, j1);
                        // An intersection counts only if TwoLine leaves both coordinates nonzero.
                        if (xp != 0 && yp != 0)   //  intersection
                        {
                            dx = xx - xp;
                            dy = yy - yp;
                            x = Math.Sqrt(dx * dx + dy * dy);
                            // Cuts within 0.10 of (xx, yy) are skipped, so the profile holds only
                            // points around the target.
                            if (x < 0.10)
                                continue;  //  skj‡rt i hovedpunktet
                            int i1 = 0;  //  0 forel¯pig
                            // A cut within 0.003 of one already stored is kept once, so an
                            // intersection found on more than one side is not doubled.
                            if (kp > 0)
                            {
                                for (int j2 = 1; j2 <= kp; j2++)
                                {  //  new intersection point ?   
                                    dx = xb[j2] - xp;
                                    dy = yb[j2] - yp;
                                    x = Math.Sqrt(dx * dx + dy * dy);
                                    if (x < 0.003)
                                    {
                                        i1 = i1 + 1;
                                        break;
                                    }
                                }
                            }

                            if (i1 == 0)        //  new point
                            {  
                                kp = kp + 1;
                                xb[kp] = xp;
                                yb[kp] = yp;
                                dx = xp - xm;
                                dy = yp - ym;
                                x = Math.Sqrt(dx * dx + dy * dy);
                                // Height is interpolated linearly along the side. Example: ends at
                                // heights 10 and 14, side length 4, cut 1 from the start gives 11.
                                zh = az + x * (al - az) / seg;   //  height in intersection point
                                zb[kp] = zh;  //  store height in cut  point
                            }
                        }
                    }
                }
                // Fewer than four cut points ends the whole method, not just this direction, with
                // zz still 0.
                if (kp < 4)
                    return;
                xm = 9.9999999E+6;
                ym = 9.9999999E+6;
                xn = -9.9999999E+6;
                yn = -9.9999999E+6;      //  check span in plan
                int ik = 0;    int i2 = 0;
                int i3 = 0;
                for (i = 1; i <= kp; i++)
                {
                    if (xb[i] < xm)
                    {
                        xm = xb[i];
                        ik = i;
                    }
                    if (xb[i] > xn)
                        xn = xb[i];
                    if (yb[i] < ym)
                    {
                        ym = yb[i];
                        i2 = i;
                    }
                    if (yb[i] > yn)
                        yn = yb[i];
                }
                dx = xn - xm;
                dy = yn - ym;
                // Distances along the cut are measured from the cut point with the smallest x when
                // the cut spans more in x than in y, otherwise from the one with the smallest y.
                if (dx >= dy)
                {
                    xp = xb[ik];
                    yp = yb[ik];
                }
                if (dx < dy)
                {
                    xp = xb[i2];
                    yp = yb[i2];
                }         //   ny x,y start med punkt mot xx,yy
                for (i = 1; i <= kp; i++)
                {
                    dx = xb[i] - xp;
                    dy = yb[i] - yp;
                    zbi[i] = Math.Sqrt(dx * dx + dy * dy);
                }
                // ab is the distance of (xx, yy) along the same cut, since every cut point and
                // (xx, yy) lie on one line.
                dx = xx - xp;
                dy = yy - yp;
                ab = Math.Sqrt(dx * dx + dy * dy);
                // Exchange sort by distance, carrying x, y and height along so the profile runs in
                // order along the cut.
                for (i = 1; i < kp; i++)
                {           //   New order of points
                    kk = i + 1;
                    for (int j = kk; j <= kp; j++)
                    {
                        if (zbi[i] > zbi[j])
                        {
                            xp = xb[i];
                            yp = yb[i];
                            zh = zb[i];
                            al = zbi[i];
                            xb[i] = xb[j];
                            yb[i] = yb[j];
                            zb[i] = zb[j];
                            zbi[i] = zbi[j];
                            xb[j] = xp;
                            yb[j] = yp;
                            zb[j] = zh;
                            zbi[j] = al;
                        }
                    }
                }
                // The profile is stored 0-based in xth, zth, so i3 ends at kp - 1, which Line_Spl
                // receives as the last index; kmax = 98 is passed with it.
                i3 = -1;
                for (i = 1; i <= kp; i++)
                {

                    i3 = i3 + 1;
                    xth[i3] = zbi[i];
                    zth[i3] = zb[i];
                }
                Line_Spl(i3,ref xth, ref zth,out kl, ref xti, ref zti, ref xcr, ref ycr,kmax);
                azt = 9.9999999E+6;
                // The spline sample closest in distance to ab gives this direction's height in
                // zc[k].
                for (i = 0; i <=kl; i++)
                {
                    yc = Math.Abs(xti[i] - ab);
                    if (yc < azt)
                    {
                        azt = yc;
                        zc[k] = zti[i];
                    }
                }
            }
            //         Unweighted Interpolation
            zti1 = 0;
            // Plain mean of the kpr direction heights. Example: 10.0, 10.2, 10.1 and 10.3 give zz
            // = 10.15.
            for(k = 1; k <= kpr; k++)
            {
                zti1 = zti1 + zc[k];
            }
            zti1 = zti1 / kpr; 
            zz = zti1;
        }


        /// <summary>
        /// Scans a formula in sFormula[0..k] and reports its top-level bracket groups (start k1,
        /// end k2, count kt), its operators outside brackets (position kai, char code kac, count
        /// ka) and where operands start (position ksi, char code ksm, count ks). All outputs are
        /// 1-based.
        /// </summary>
        public static void TolerAction(int k,ref char[] sFormula,out int kt,ref int[] k1,ref int[] k2,out int ka,ref int[] kai, ref int[] kac,out int ks,ref int[] ksi,ref int[] ksm)
        {        //           k =  antall tegn    sFormula = tolerance streng 
            kt = 0; ka = 0; ks = 0;
            int i = 0,j, j1, j2, n;
            int p, q, r, hp;
            int h;
            int it, ie;
            int i1 = 0, i2 = 0;
            char q1;
            int ie1 = 0, ie2=0;

            it = 0;
            hp = it;
            ie = it;
            ie1 = it;
            ie2 = it;
            i1 = it;
            i2 = it;
            i = 0;
            int ip, q2, q3;
            int jj = 0;
            int ik = jj;
            ip = jj; 
            q2 = jj;
            q3 = jj;
            p = ip;
            q = q2;
            r = q3;
            ie1 = 0;
            // A leading * + - or / is skipped, so scanning starts at index 1.
            ip = sFormula[i];
            if (ip == 42 || ip == 43 || ip == 45 || ip == 47)
                i = i + 1;   //       * + - /   ignoreres først
            j1 = 0;
            j2 = 0;
            n = 0;
            // j1 counts opening and j2 closing brackets since the last group; when they match, a
            // top-level group ends, and it marks its first opening bracket.
            for (j = i; j <= k; j++)
            {
                q1 = sFormula[j];
                ip = q1;
                if (ip == 40)     // (
                {
                    j1 = j1 + 1;
                    if (j1 == 1)
                        it = j;
                }
                if (ip == 41)     //  )
                {
                    j2 = j2 + 1;
                    if (j1 == j2)
                    {
                        ie = j;
                        n = n + 1;
                        k1[n] = it;
                        ik = 0;
                        // If the character four places before the bracket is S or s, the group
                        // starts there, covering the SQRT( or sqrt( prefix.
                        if (it >= 4)    //  room for SQRT before (
                        {
                            q1 = sFormula[it-4];
                            ik = q1;
                        }
                        if (ik == 83 || ik == 115)  //  SQRT eller sqrt
                            k1[n] = it - 4;
                        k2[n] = ie;
                        j1 = 0; j2 = 0;
                    }
                }
            }
            kt = n;

            i1 = 0;
            // The first scanned character counts as an operand start unless it is S or s, which
            // begins a bracket group instead.
            ip = sFormula[i];
            switch (ip)
            {
                case 83:
                    break;
                case 115:
                    break;
                default:
                    i1 = i1 + 1;
                    ksi[i1] = i;
                    ksm[i1] = ip;
                    break;
            }

            //          i2, + - * / not in paraentheses
            i2 = 0;
            ie2 = 0;
            // Operators strictly inside any group are ignored, since the group is evaluated on its
            // own. Example with k = 10 on 2*SQRT(A)+A: the group is 2..8, the operators are at 1
            // and 9, and the operands start at 0 and 10.
            for (j = i; j < k; j++)
            {
                q1 = sFormula[j];
                ik = q1;
                switch (ik)
                {
                    case 42:  //   *
                    case 43:  //   +
                    case 45:  //   -
                    case 47:  //   /
                        if (kt > 0)
                        {
                            hp = 0;
                            for (h = 1; h <= kt; h++)
                            {
                                if (j > k1[h] && j < k2[h])
                                {
                                    hp = hp + 1;
                                    break;
                                }
                            }
                            if (hp > 0)
                                continue;
                        }

                        i2 = i2 + 1;
                        kai[i2] = j;
                        kac[i2] = ik;
                        // The character after an operator starts an operand unless it is S, s or
                        // an opening bracket, which all start a group.
                        if (j < k)
                        {
                            q1 = sFormula[j + 1];
                            ik = q1;
                            switch (ik)
                            {
                                case 83:  //  S
                                    continue;
                                case 115:  //   s
                                    continue;
                            }
                            if (ik != 40)
                            {
                                i1 = i1 + 1;
                                ksi[i1] = j + 1;
                                ksm[i1] = ik;
                            }
                        }
                        break;
                }
            }
            ka = i2;
            ks = i1;
        }


        /// <summary>
        /// Evaluates the formula sTemp[0..k] for the value A into aNum: each top-level group is
        /// worked out by TolerForm3 (with a square root applied for SQRT or sqrt), each number by
        /// TolerForm1 and each A or a becomes A. The values and the operator list are then passed
        /// to TolerSum.
        /// </summary>
        public static void TolerForm2(int k,ref char[] sTemp, double A,out double aNum)
        {
            char q1;

            char[] s3 = new char[20];
            int j, m, n, p, q, r, h, r1, ic, l, r2;
            int[] k1 = new int[10];
            int[] k2 = new int[10];
            int[] z = new int[10];
            int[] aa = new int[10];
            int[] ab = new int[10];
            int[] ac = new int[10];
            int[] ad = new int[10];
            double ae = 0;
            double[] af = new double[10];
            aNum = 0;
            // The work arrays have ten slots and are filled from index 1, so at most nine groups,
            // operators or operands fit.
            TolerAction(k, ref sTemp, out m, ref k1, ref k2, out q, ref aa, ref z, out r, ref ac, ref ab);
    
            // Parenteser  k1(),k2()
            r2 = 0;
            // ad collects each value's position in the text and af the value itself, so they can
            // be put in text order later.
            if (m > 0)
            {
                for (h = 1; h <= m; h++)
                {
                    j = k1[h];
                    r1 = k2[h];
                    n = j;
                    q1 = sTemp[j];
                    ic = q1;
                    // For SQRT( the inner text starts five characters after the group start, for a
                    // plain bracket one after; it always ends before the closing bracket.
                    if (ic == 83 || ic == 115)  //    SQRT(  sqrt(
                        n = j + 5;
                    if (ic == 40)  // (
                        n = j + 1;
                    l = -1;
                    for (p = n; p < r1; p++)
                    {
                        l = l + 1;
                        s3[l] = sTemp[p];
                    }
                    l = l + 1;
                    // The inner text and its terminator must fit the 20-slot buffer s3, so a
                    // group's inner text may be at most 19 characters.
                    s3[l] = '\0';   //   \0  terminere i C# char array
                    TolerForm3(l, ref s3, A,out ae);
                    if (ic == 83 || ic == 115)
                        ae = Math.Sqrt(ae);
                    r2 = r2 + 1;
                    ad[r2] = k1[h];     //  old k1
                    af[r2] = ae;
                }
            }

            // Sjekk  verdier utenfor parenteser
            if (r > 0)
            {
                for (h = 1; h <= r; h++)
                {
                    ic = ab[h];
                    // An operand starting with a digit is read as the run of digits and points
                    // that follows.
                    if (ic > 47 && ic < 58)  //  tall 0-9
                    {
                        j = ac[h];
                        l = -1;
                        for (n = j; n <= k; n++)
                        {
                            q1 = sTemp[n];
                            p = q1;
                            if (p == 46)  // .   point 
                            {
                                l = l + 1;
                                s3[l] = sTemp[n];
                            }
                            else
                            {
                                if (p < 48 || p > 57) //   numbers
                                {
                                    break;
                                }
                                l = l + 1;
                                s3[l] = sTemp[n];
                            }
                        }
                        l = l + 1;
                        s3[l] = '\0';
                        TolerForm1(l, ref s3, out ae);
                        r2 = r2 + 1;
                        ad[r2] = ac[h];
                        af[r2] = ae;
                    }
                    // Other operand characters, such as a bracket or an unknown letter, add no
                    // value.
                    if (ic == 65 || ic == 97)  //  A,a 
                    {
                        r2 = r2 + 1;
                        ad[r2] = ac[h];
                        af[r2] = A;
                    }
                }
            }

            //   Order the resuls

            for (l = 1; l < r2; l++)
            {
                // Sorting by text position restores formula order, since group values were
                // collected first. Example: for 2*SQRT(A)+A the positions 2, 0, 10 become 0, 2,
                // 10.
                j = l + 1;
                for (p = j; p <= r2; p++)
                {
                    if (ad[l] > ad[p])
                    {
                        h = ad[l];
                        ae = af[l];
                        ad[l] = ad[p];
                        af[l] = af[p];
                        ad[p] = h;
                        af[p] = ae;
                    }
                }
            }
            //     Reuce
            TolerSum(r2, ref ad, ref af, q, ref aa, ref z, out ae);
            // TolerSum combines the ordered values with the q operators at their positions aa with
            // codes z.
            aNum = ae;
   }


        /// <summary>
        /// Reads the number at the start of sTemp[0..km] and converts it to a double in aNum.
        /// </summary>
        public static void TolerForm1(int km,ref char[] sTemp,out double aNum)
        {
            char[] a = new char[10];
            int k = 0;
            char q1;
            int r, n;
            int ik = k;
            n = k;
            r = k;
            aNum = 0;
            n = -1;
            // Digits and points are copied into a; the first character outside codes 46 to 57
            // stops the scan.
            for (k = 0; k <= km; k++)
            {
                q1 = sTemp[k];
                ik = q1;           //      Check if in 0-9  or decimal 46
                if (ik > 47 && ik < 58)
                {
                    n = n + (1);
                    a[n] = sTemp[k];
                }
                if (ik == 46)
                {
                    n = n + (1);
                    a[n] = sTemp[k];
                }
                if (ik < 46 || ik > 57)
                    break;
            }
            // a has ten slots, so at most nine number characters fit with the terminator.
            n = n + 1;
            a[n] = '\0';
            // The string is built from all ten slots, including the terminator and any empty slots
            // after it.
            string b = "";
            for (int ii = 0; ii < a.Length;ii++)
            {
                b = b + Convert.ToString(a[ii]);
            }
            // The invariant culture makes the point the decimal separator whatever the machine's
            // locale.
            aNum = Convert.ToDouble(b, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
