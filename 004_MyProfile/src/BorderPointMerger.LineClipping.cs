/*
 * Clips, smooths and thins 2D polylines stored as parallel x/y coordinate arrays. Input lines are
 * read from index 0, while output runs and vertex lists are written from index 1. Clip_Line and
 * ContourClip test each segment's midpoint against polygons and return the kept parts as runs:
 * point counts in kp and start and end indices in k1/k2 over xc/yc. Clip_Line can instead insert
 * polygon-edge crossings into the line. NewLine repeatedly halves sharp spikes, Smooth1 and
 * Smooth2 pull a dense line toward a coarse control line, CoordInscr picks the straightest
 * three-point stretch, and TriangLine derives vertices along a segment from points on both sides
 * of it. Most methods first check counts against bounds worked out by intArray/doubleArray; on
 * failure they show a message box and return with zero counts.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;


namespace MyProfile
{
    partial class BorderPointMerger
    {

        /// <summary>
        /// With iParam 0, polygon j takes vertices kp1[j]..kp2[j] of x/y, and the line xt/yt
        /// (points 0..kt) is refined by each polygon in turn; the result goes to xr/yr with last
        /// index kr. With iParam above 0, the parts of the line outside every polygon are returned
        /// as kc runs in xc/yc, with point counts in kp and index ranges in k1/k2. Each mode leaves
        /// the other mode's count at 0. Each mode also uses spare arrays as scratch (xc/yc or
        /// xr/yr), and mode 0 may overwrite xt/yt and the local kt.
        /// </summary>
        public static void Clip_Line(
          int iParam, int kPol, int[] kp1, int[] kp2, double[] x, double[] y, int kt, double[] xt, double[] yt,
          out int kc, int[] kp, int[] k1, int[] k2, double[] xc, double[] yc, out int kr, double[] xr, double[] yr)
        {
            int i, i1, i2, j, j1, j2, k, kStart, kEnd, k3, k4, n, n1, n2, kFlag, kInside;
            double x1, y1, x2, y2, xM1, yM1, xM2, yM2, xP, yP, distP, xQ, yQ, dist;
            //
            //  iParam = 0  Line is clipped by polygons.
            //  iParam > 0  Polygons are missing on the line interval.
            //
            n = kEnd = kStart = kc = kr = 0;
            //
            //  Check maximum dimensions for arrays
            //
            int maxIndex = 999999;
            // Each int array is passed with the same maxIndex by reference, and kPol is then
            // refused when it is larger than the value left. On refusal a message box is shown and
            // both output counts stay 0.
            intArray(kp1, ref maxIndex);
            intArray(kp2, ref maxIndex);
            intArray(kp, ref maxIndex);
            intArray(k1, ref maxIndex);
            intArray(k2, ref maxIndex);
            if (kPol > maxIndex)
            {
                MessageBox.Show("Index array Clip_line");
                return;
            }
            //
            kEnd = kp2[kPol];
            // kEnd holds the closing vertex index of the last polygon. The double arrays then
            // bound it, and the bound is lowered by three before the comparison.
            maxIndex = 999999;
            doubleArray(x, ref maxIndex);
            doubleArray(y, ref maxIndex);
            doubleArray(xt, ref maxIndex);
            doubleArray(yt, ref maxIndex);
            doubleArray(xc, ref maxIndex);
            doubleArray(yc, ref maxIndex);
            doubleArray(xr, ref maxIndex);
            doubleArray(yr, ref maxIndex);
            maxIndex -= 3;
            if (kEnd > maxIndex)
            {
                MessageBox.Show("Index array Clip_line");
                return;
            }
            // kEnd was only needed for the bound check, so it is reset before the polygons are
            // walked.
            kEnd = 0;
            if (iParam == 0)
            {
                // kFlag counts polygons that either crossed the line or contained one of its
                // points. If it is still zero afterwards, the method returns with kr 0.
                kFlag = 0;
                for (j = 1; j <= kPol; j++)
                {
                    // The polygon's vertices are copied to xc/yc from index 0, so k3 ends as its
                    // last vertex index and edge i1 runs from vertex i1-1 to vertex i1.
                    kStart = kp1[j];
                    kEnd = kp2[j];
                    k3 = -1;
                    for (i = kStart; i <= kEnd; i++)
                    {
                        k3 = k3 + 1;
                        xc[k3] = x[i];
                        yc[k3] = y[i];
                    }
                    n1 = 0;
                    n = 0;
                    // xr/yr rebuild the line: its first point, then for each segment any edge
                    // crossings followed by the segment's end point. n1 counts the crossings found
                    // for this polygon.
                    xr[n] = xt[0];
                    yr[n] = yt[0];
                    for (i = 1; i <= kt; i++)
                    {
                        x1 = xt[i - 1];
                        y1 = yt[i - 1];
                        x2 = xt[i];
                        y2 = yt[i];
                        for (i1 = 1; i1 <= k3; i1++)
                        {
                            xM1 = xc[i1 - 1];
                            yM1 = yc[i1 - 1];
                            xM2 = xc[i1];
                            yM2 = yc[i1];
                            k4 = 1;
                            xP = 0;
                            yP = 0;
                            // TwoLine is asked for the crossing of segment i with edge i1. A
                            // result with either coordinate equal to zero is treated as no
                            // crossing.
                            TwoLine(x1, y1, xM1, yM1, x2, y2, xM2, yM2, out xP, out yP, ref k4);
                            if (xP != 0 && yP != 0)
                            {
                                n1 = n1 + 1;
                                // A crossing within 0.003 of the segment's end point is not
                                // inserted, because that end point is appended next anyway. The
                                // break also skips this polygon's remaining edges for the segment.
                                // Example: end (5,5) and crossing (5,5.002) give 0.000004, which
                                // is below 0.000009, so it is dropped.
                                distP = xt[i] - xP;
                                double distP2 = yt[i] - yP;
                                double check = distP * distP + distP2 * distP2;
                                if (check < 0.003 * 0.003)
                                {
                                    break;
                                }
                                n = n + 1;
                                xr[n] = xP;
                                yr[n] = yP;
                            }
                        }
                        n = n + 1;
                        xr[n] = xt[i];
                        yr[n] = yt[i];
                    }
                    // When crossings were found, the refined line replaces xt/yt and kt, so the
                    // next polygon clips a line that already holds this polygon's crossings.
                    if (n1 > 0)
                    {
                        kFlag = kFlag + 1;
                        kt = n;
                        for (i = 0; i <= n; i++)
                        {
                            xt[i] = xr[i];
                            yt[i] = yr[i];
                        }
                    }
                    // Without crossings, the polygon still counts when any line point gets a
                    // positive in_out result. The unchanged line is then copied to xr and the
                    // polygon loop stops, so later polygons are not applied.
                    if (n1 == 0)
                    {
                        n2 = 0;
                        for (i = 0; i <= kt; i++)
                        {
                            k4 = in_out(k3, ref xc, ref yc, xt[i], yt[i]);
                            if (k4 > 0)
                            {
                                n2 = n2 + 1;
                                break;
                            }
                        }
                        if (n2 > 0)
                        {
                            kFlag = kFlag + 1;
                            n = kt;
                            for (i = 0; i <= n; i++)
                            {
                                xr[i] = xt[i];
                                yr[i] = yt[i];
                            }
                            break;
                        }
                    }
                }
                if (kFlag == 0)
                    return;
                // Points closer than 0.003 to the last kept point are dropped while xr is
                // compacted in place. Point 0 is always kept and j1 is the last kept index.
                // Example: x values 0, 0.001, 1 keep 0 and 1, giving kr = 1.
                j1 = 0;
                for (i = 1; i <= n; i++)
                {
                    xP = xr[i] - xr[j1];
                    yP = yr[i] - yr[j1];
                    distP = Math.Sqrt(xP * xP + yP * yP);
                    if (distP >= 0.003)
                    {
                        j1++;
                        xr[j1] = xr[i];
                        yr[j1] = yr[i];
                    }
                }
                kr = j1;
            }
            //
            if (iParam > 0)
            {
                // Outside mode: each segment is judged by its midpoint, and kFlag is the point
                // count of the run now open, or 0 when none is open. Output points start at xc[1],
                // not xc[0].
                kFlag = 0;
                k3 = 0;
                n = 0;
                for (i = 1; i <= kt; i++)
                {
                    xQ = 0.5 * (xt[i - 1] + xt[i]);
                    yQ = 0.5 * (yt[i - 1] + yt[i]);
                    kInside = 0;
                    // xr/yr serve as scratch for each polygon's vertices. The loop stops at the
                    // first polygon whose in_out result for the midpoint is positive.
                    for (j = 1; j <= kPol; j++)
                    {
                        kStart = kp1[j];
                        kEnd = kp2[j];
                        k3 = -1;
                        for (i1 = kStart; i1 <= kEnd; i1++)
                        {
                            k3 = k3 + 1;
                            xr[k3] = x[i1];
                            yr[k3] = y[i1];
                        }
                        k4 = in_out(k3, ref xr, ref yr, xQ, yQ);
                        if (k4 > 0)
                        {
                            kInside = kInside + 1;
                            break;
                        }
                    }
                    if (kInside > 0)
                    {
                        // Part of line within polygon
                        if (kFlag > 0)
                        {
                            // A segment inside a polygon closes any open run and stores that run's
                            // point count as kp[kc].
                            kc = kc + 1;
                            kp[kc] = kFlag;
                            kFlag = 0;
                        }
                    }
                    else
                    {
                        // Part of line outside polygons
                        if (kFlag == 0)
                        {
                            // Opening a run stores both segment ends, so every run holds at least
                            // two points. Each following outside segment adds only its end point,
                            // because its start is already stored.
                            kFlag = kFlag + 1;
                            n = n + 1;
                            xc[n] = xt[i - 1];
                            yc[n] = yt[i - 1];
                            kFlag = kFlag + 1;
                            n = n + 1;
                            xc[n] = xt[i];
                            yc[n] = yt[i];
                        }
                        else
                        {
                            if (kFlag > 0)
                            {
                                kFlag = kFlag + 1;
                                n = n + 1;
                                xc[n] = xt[i];
                                yc[n] = yt[i];
                            }
                        }
                    }
                }
                // Fewer than two stored points means no segment lay outside, so kc stays 0.
                if (n < 2)
                    return;
                if (kFlag > 0)
                {
                    kc = kc + 1;
                    kp[kc] = kFlag;
                }
                // May join first and last part
                xP = xc[1] - xc[n];
                yP = yc[1] - yc[n];
                distP = Math.Sqrt(xP * xP + yP * yP);
                if (distP < 0.003)
                {
                    if (kc > 1)
                    {
                        k3 = kp[1];
                        kFlag = kp[kc];
                        for (i = 2; i <= k3; i++)
                        {
                            kFlag = kFlag + 1;
                            n = n + 1;
                            xc[n] = xc[i];
                            yc[n] = yc[i];
                        }
                        kp[kc] = kFlag;
                        //
                        kStart = k3 + 1;
                        n1 = 0;
                        for (i = kStart; i <= n; i++)
                        {
                            n1 = n1 + 1;
                            xc[n1] = xc[i];
                            yc[n1] = yc[i];
                        }
                        n = n1;
                        //
                        n1 = 0;
                        for (i = 2; i <= kc; i++)
                        {
                            n1 = n1 + 1;
                            kp[n1] = kp[i];
                        }
                        kc = n1;
                    }
                }
                //
                if (kc > 0)
                {
                    // k1[i]..k2[i] is the index range of run i in xc/yc, and each run starts right
                    // after the previous one. Example: kp = {3, 2} gives k1 = {1, 4} and k2 = {3,
                    // 5}.
                    k1[1] = 1;
                    k2[1] = kp[1];
                    if (kc > 1)
                    {
                        for (i = 2; i <= kc; i++)
                        {
                            k1[i] = k2[i - 1] + 1;
                            k2[i] = k2[i - 1] + kp[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the parts of line xt/yt (points 0..kt) whose segment midpoints are inside polygon
        /// x/y (vertices 0..k), with any nonzero in_out result counting as inside. It returns them
        /// as kc runs in xc/yc from index 1, with point counts in kp and index ranges in k1/k2
        /// built as in Clip_Line. The first and last runs are not joined here.
        /// </summary>
        public static void ContourClip(
          int k, double[] x, double[] y, int kt, double[] xt, double[] yt,
          out int kc, int[] kp, int[] k1, int[] k2, double[] xc, double[] yc)
        {
            int i, j, i1, i2, k3, n;
            double xQ, yQ;
            kc = 0;

            int maxIndex = 999999;
            doubleArray(x, ref maxIndex);
            doubleArray(y, ref maxIndex);
            if (k > maxIndex)
            {
                MessageBox.Show("Index array ContourClip");
                return;
            }
            maxIndex = 999999;
            doubleArray(xt, ref maxIndex);
            doubleArray(yt, ref maxIndex);
            doubleArray(xc, ref maxIndex);
            doubleArray(yc, ref maxIndex);
            maxIndex -= 2;
            if (kt > maxIndex)
            {
                MessageBox.Show("Index array ContourClip");
                return;
            }
            maxIndex = 999999;
            intArray(k1, ref maxIndex);
            intArray(k2, ref maxIndex);
            intArray(kp, ref maxIndex);
            // This bound, taken from the int arrays and lowered by two, limits the run counter i2,
            // which is checked before each kp write.
            maxIndex-=2;

            i2 = 0;
            n = 0;
            k3 = 0;
            // k3 is the point count of the open run (0 when none is open) and i2 the number of
            // closed runs. Opening a run stores both segment ends; later inside segments add only
            // their end point.
            for (i = 1; i <= kt; i++)
            {
                xQ = 0.5 * (xt[i - 1] + xt[i]);
                yQ = 0.5 * (yt[i - 1] + yt[i]);
                j = in_out(k, ref x, ref y, xQ, yQ);
                if (j == 0)
                {
                    // Part of line outside polygon
                    if (k3 > 0)
                    {
                        i2 = i2 + 1;
                        if(i2>maxIndex)
                        {
                            MessageBox.Show("Index array ContourClip");
                            return;
                        }
                        kp[i2] = k3;
                        k3 = 0;
                    }
                }
                else
                {
                    // Part of line within polygon
                    if (k3 == 0)
                    {
                        k3 = k3 + 1;
                        n = n + 1;
                        xc[n] = xt[i - 1];
                        yc[n] = yt[i - 1];
                        k3 = k3 + 1;
                        n = n + 1;
                        xc[n] = xt[i];
                        yc[n] = yt[i];
                    }
                    else if (k3 > 0)
                    {
                        k3 = k3 + 1;
                        n = n + 1;
                        xc[n] = xt[i];
                        yc[n] = yt[i];
                    }
                }
            }
            // Fewer than two points means no midpoint was inside, so kc stays 0.
            if (n < 2)
                return;
            if (k3 > 0)
            {
                i2 = i2 + 1;
                if (i2 > maxIndex)
                {
                    MessageBox.Show("Index array ContourClip");
                    return;
                }
                kp[i2] = k3;
            }
            // k1/k2 are chained exactly as in Clip_Line: each run starts one index after the
            // previous run ends.
            kc = i2;
            if (i2 > 0)
            {
                k1[1] = 1;
                k2[1] = kp[1];
                if (i2 > 1)
                {
                    for (i = 2; i <= i2; i++)
                    {
                        k1[i] = k2[i - 1] + 1;
                        k2[i] = k2[i - 1] + kp[i];
                    }
                }
            }
        }

        /// <summary>
        /// Searches line xs/ys (points 0..ks) for the window of three consecutive points whose
        /// middle point has the smallest DistPnt distance to the chord joining its outer points. A
        /// window counts only when DistPnt's flag is positive. The chord midpoint, the chord
        /// direction in [0, 2·pigreco) and the end indices are returned; when no window qualifies,
        /// every output stays 0.
        /// </summary>
        public static void CoordInscr(
          int ks, double[] xs, double[] ys,
          out double xins, out double yins, out double angle, out int j1, out int j2)
        {
            int i, i1, i2, i3, j, k, k1, k2, m;
            double dx, dy, dist, pigreco = 3.1415926;
            xins = 0;
            yins = 0;
            angle = 0;
            j1 = 0;
            j2 = 0;

            int maxIndex = 999999;
            doubleArray(xs, ref maxIndex);
            doubleArray(ys, ref maxIndex);
            if (ks > maxIndex)
            {
                MessageBox.Show("Index array CoordInscr");
                return;
            }

            double xQ, yQ;
            // distMin starts at a large value so that the first qualifying window always becomes
            // the best one.
            double distMin = 9.9999999e+6;
            k1 = 1;
            k2 = 3;
            i3 = 2;
            i1 = 0;
            i2 = 0;

            // k1 grows by one each pass, starting at 2, and k2 = k1 + i3 = k1 + 2. The loop stops
            // once k2 reaches ks. Example: ks = 6 tries windows (2,4) and (3,5), then stops at
            // (4,6).
            for (j = 1; j <= ks; j++)
            {
                k1 = k1 + 1;
                k2 = k1 + i3;
                if (k2 >= ks)
                {
                    break;
                }
                i = (k1 + k2) / 2;
                // The body reads only i, k1 and k2. A window replaces the best one only when its
                // distance is strictly smaller, so a tie keeps the earlier window.
                for (m = k1; m <= k2; m++)
                {
                    DistPnt(xs[i], ys[i], xs[k1], ys[k1], xs[k2], ys[k2],
                            out dist, out k, out xQ, out yQ);
                    if (k > 0)
                    {
                        if (distMin > dist)
                        {
                            distMin = dist;
                            i1 = k1;
                            i2 = k2;
                        }
                    }
                }
            }
            // i2 > i1 holds only when a window was recorded, since both start at 0. Example: a
            // chord from (0,0) to (0,-2) has Atan2 -π/2, which is raised to about 4.712.
            if (i2 > i1)
            {
                dx = xs[i2] - xs[i1];
                dy = ys[i2] - ys[i1];
                angle = Math.Atan2(dy, dx);
                if (angle < 0)
                {
                    angle = angle + 2 * pigreco;
                }
                xins = 0.5 * (xs[i1] + xs[i2]);
                yins = 0.5 * (ys[i1] + ys[i2]);
                j1 = i1;
                j2 = i2;
            }
        }

        /// <summary>
        /// First thins the control line x/y (points 0..k) in place, keeping only points within 0.6
        /// of some xs/ys point (0..ks). It then moves the xs/ys points lying between consecutive
        /// kept control points halfway toward that control segment. Both arrays are changed in
        /// place, and the thinned count is not passed back to the caller.
        /// </summary>
        public static void Smooth2(
          int k, double[] x, double[] y, int ks, double[] xs, double[] ys)
        {
            int i, j, i1, i2, i3, kk, k1, k2, k3, k4;
            double dx, dy, dist, distMin, xQ, yQ, xP, yP, angle, j1;
            double pigreco = 3.1415926;

            k3 = 2;
            i3 = k;
            k1 = k2 = 0;

            int maxIndex = 999999;
            doubleArray(x, ref maxIndex);
            doubleArray(y, ref maxIndex);
            if (k > maxIndex)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }
            maxIndex = 999999;
            doubleArray(xs, ref maxIndex);
            doubleArray(ys, ref maxIndex);
            if (ks > maxIndex)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }
            // Kept points are packed to the front of x/y, and i2 is the last kept index. The final
            // control point is always kept: as itself when it is within 0.6, otherwise replaced by
            // the last xs point.
            i2 = -1;
            for (j = 0; j <= k; j++)
            {
                distMin = 9.9999999e+6;
                for (i = 0; i <= ks; i++)
                {
                    dx = xs[i] - x[j];
                    dy = ys[i] - y[j];
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist < distMin)
                        distMin = dist;
                }
                if (distMin < 0.6)
                {
                    i2 = i2 + 1;
                    x[i2] = x[j];
                    y[i2] = y[j];
                }
                if (distMin >= 0.6 && j == k)
                {
                    i2 = i2 + 1;
                    x[i2] = xs[ks];
                    y[i2] = ys[ks];
                }
            }
          i3 = i2;
          //
          //  Smooth section
          //
          for (j = 1; j <= i3; j++)
          {
            // For control segment j, k1 is the xs index nearest its start and k2 the one nearest
            // its end. The first segment is forced to start at index 0 and the last to end at ks.
            // Because xs was already moved by earlier segments, the nearest searches see the moved
            // points.
            distMin = 9.9999999e+006;
            for (i = 0; i <= ks; i++)
              {
                dx = xs[i] - x[j - 1];
                dy = ys[i] - y[j - 1];
                dist = Math.Sqrt(dx * dx + dy * dy);
                if (dist < distMin)
                {
                  distMin = dist;
                  k1 = i;
                }
              }
            if (j == 1)
                k1 = 0;
            distMin = 9.9999999e+006;
            for (i = 0; i <= ks; i++)
              {
                dx = xs[i] - x[j];
                dy = ys[i] - y[j];
                dist = Math.Sqrt(dx * dx + dy * dy);
                if (dist < distMin)
                  {
                    distMin = dist;
                    k2 = i;
                  }
              }
            //
            if (j == i3)
              k2 = ks;
            // Only spans of at least four indices are smoothed, and only the points strictly
            // between k1 and k2 move. When k2 is below k1, i is negative and nothing happens.
            i = k2 - k1;
            //
              if (i >= 4)
              {
                for (i = k1 + 1; i < k2; i++)
                  {
                    xQ = 0;
                    yQ = 0;
                    // DistPnt gives the foot xQ,yQ of the point on the control segment, and points
                    // with a zero flag stay put. With k3 at 2, each point moves halfway to its
                    // foot: for example, (4,2) with foot (4,0) becomes (4,1).
                    DistPnt(xs[i], ys[i], x[j - 1], y[j - 1], x[j], y[j], out dist, out kk, out xQ, out yQ);
                    if (kk != 0)
                    {
                        if (k3 == 2)
                        {
                            xP = 0.5 * (xs[i] + xQ);
                            yP = 0.5 * (ys[i] + yQ);
                            xs[i] = xP;
                            ys[i] = yP;
                        }
                        else
                        {
                            dx = xs[i] - xQ;
                            dy = ys[i] - yQ;
                            dist = Math.Sqrt(dx * dx + dy * dy);
                            if (dist >= 0.05)
                              {
                                angle = Math.Atan2(dy, dx);
                                if (angle < 0)
                                    angle = angle + 2 * pigreco;
                                j1 = dist / k3;
                                xs[i] = xQ + j1 * Math.Cos(angle);
                                ys[i] = yQ + j1 * Math.Sin(angle);
                              }
                        }
                    }
                }
            }
          }
        }

        /// <summary>
        /// Finds vertices along segment h–k (heights zh, zk) from the points xPnt/yPnt/zPnt
        /// (0..kPnt) that lie in one of two rectangles flanking the segment, each half the segment
        /// length wide. Results go to xVert/yVert/zVert from index 1, with rVert as a distance
        /// measure and kVert as the count. neInd and nfInd receive each side's point indices from
        /// index 1 and are reused as working lists.
        /// </summary>
        public static void TriangLine(
          double xh, double yh, double zh, double xk, double yk, double zk, int kPnt, double[] xPnt,
          double[] yPnt, double[] zPnt, out int kVert, double[] xVert, double[] yVert, double[] zVert,
          double[] rVert, int[] neInd, int[] nfInd)
        {
            int i, j, i1, i2, j0, j1, j2, j3;
            double dx, dy, dist, distMin, xQ, yQ, zQ, xP, yP, zP, zM;

            kVert = 0;
            // Local 10-slot buffers hold the two closed rectangles (five corners, the last equal
            // to the first), which are passed to in_out with last index 4.
            double[] xb = new double[10], yb = new double[10], xc = new double[10], yc = new double[10];

            //
            double dx0 = xk - xh;
            double dy0 = yk - yh;
            double dist0 = Math.Sqrt(dx0 * dx0 + dy0 * dy0);
            double angle0 = Math.Atan2(dy0, dx0);
            double pigreco = 3.1415926;

            if (angle0 < 0)
                angle0 = angle0 + 2 * pigreco;
            // angle1 is the segment direction turned back a quarter turn and normalized to [0,
            // 2·pigreco). It gives the offset for rectangle b, and rectangle c uses the opposite
            // offset.
            double angle1 = angle0 - 0.5 * pigreco;
            if (angle1 < 0)
                angle1 = angle1 + 2 * pigreco;
            double xM = 0.5 * (xh + xk);
            double yM = 0.5 * (yh + yk);

            double x1 = xM - dist0 * Math.Cos(angle0);
            double y1 = yM - dist0 * Math.Sin(angle0);
            double x2 = xM + dist0 * Math.Cos(angle0);
            double y2 = yM + dist0 * Math.Sin(angle0);

            x1 = xh;
            y1 = yh;
            x2 = xk;
            y2 = yk;

            // Rectangle b runs h, h shifted by half the segment length along angle1, k shifted the
            // same way, k, and back to h. Example: h (0,0) and k (4,0) give corners of about
            // (0,0), (0,-2), (4,-2), (4,0), (0,0).
            xb[0] = x1;
            yb[0] = y1;
            xb[1] = x1 + 0.5 * dist0 * Math.Cos(angle1);
            yb[1] = y1 + 0.5 * dist0 * Math.Sin(angle1);
            xb[2] = x2 + 0.5 * dist0 * Math.Cos(angle1);
            yb[2] = y2 + 0.5 * dist0 * Math.Sin(angle1);
            xb[3] = x2;
            yb[3] = y2;
            xb[4] = x1;
            yb[4] = y1;
            int k0 = 4;

            xc[0] = x1;
            yc[0] = y1;
            xc[1] = x1 - 0.5 * dist0 * Math.Cos(angle1);
            yc[1] = y1 - 0.5 * dist0 * Math.Sin(angle1);
            xc[2] = x2 - 0.5 * dist0 * Math.Cos(angle1);
            yc[2] = y2 - 0.5 * dist0 * Math.Sin(angle1);
            xc[3] = x2;
            yc[3] = y2;
            xc[4] = x1;
            yc[4] = y1;
            int k00 = 4;
            //
            j1 = j2 = 0;
            // Points within 0.1 of either end are skipped. Every other point is listed in neInd
            // when inside b, or else in nfInd when inside c, so no point lands in both lists.
            for (i = 0; i <= kPnt; i++)
            {
                dx = xPnt[i] - xh;
                dy = yPnt[i] - yh;
                dist = Math.Sqrt(dx * dx + dy * dy);
                if (dist < 0.1)
                {
                    continue;
                }
                dx = xPnt[i] - xk;
                dy = yPnt[i] - yk;
                dist = Math.Sqrt(dx * dx + dy * dy);
                if (dist < 0.1)
                {
                    continue;
                }
                //
                j0 = in_out(k0, ref xb, ref yb, xPnt[i], yPnt[i]);
                if (j0 > 0)
                {
                    // Point on rigth side
                    j1 = j1 + 1;
                    neInd[j1] = i;
                    continue;
                }
                j0 = in_out(k00, ref xc, ref yc, xPnt[i], yPnt[i]);
                if (j0 > 0)
                {
                    // Point on left side
                    j2 = j2 + 1;
                    nfInd[j2] = i;
                }
            }
            if (j1 == 0 && j2 == 0)
                return;
            // With points on one side only, a single midpoint vertex can be made. It has the
            // averaged height and rVert equal to half the segment length, and it is made when any
            // of those points lies closer than that half length to the midpoint; otherwise no
            // vertex is made.
            if (j1 == 0 && j2 > 0)
            {
                xM = 0.5 * (xh + xk);
                yM = 0.5 * (yh + yk);
                zM = 0.5 * (zh + zk);
                for (i = 1; i <= j2; i++)
                {
                    dx = xk - xh;
                    dy = yk - yh;
                    distMin = 0.5 * Math.Sqrt(dx * dx + dy * dy);
                    i2 = nfInd[i];
                    dx = xPnt[i2] - xM;
                    dy = yPnt[i2] - yM;
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist < distMin)
                    {
                        kVert = kVert + 1;
                        xVert[kVert] = xM;
                        yVert[kVert] = yM;
                        zVert[kVert] = zM;
                        rVert[kVert] = distMin;
                        return;
                    }
                }
                return;
            }
            if (j1 > 0 && j2 == 0)
            {
                xM = 0.5 * (xh + xk);
                yM = 0.5 * (yh + yk);
                zM = 0.5 * (zh + zk);
                for (i = 1; i <= j1; i++)
                {
                    dx = xk - xh;
                    dy = yk - yh;
                    distMin = 0.5 * Math.Sqrt(dx * dx + dy * dy);
                    i2 = neInd[i];
                    dx = xPnt[i2] - xM;
                    dy = yPnt[i2] - yM;
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist < distMin)
                    {
                        kVert = kVert + 1;
                        xVert[kVert] = xM;
                        yVert[kVert] = yM;
                        zVert[kVert] = zM;
                        rVert[kVert] = distMin;
                        return;
                    }
                }
                return;
            }
            //
            xM = yM = zM = distMin = 0;
            xP = yP = zP = dist = 0;
            xQ = yQ = zQ = 0;
            j0 = 0;
            if (j1 > 0 && j2 > 0)
            {
                // Both sides have points, so nfInd is appended after the j1 entries of neInd, and
                // neInd[1..j0] then lists every side point.
                j0 = j1;
                for (i = 1; i <= j2; i++)
                {
                    j0 = j0 + 1;
                    neInd[j0] = nfInd[i];
                }
                for (i = 1; i <= j0; i++)
                {
                    i2 = neInd[i];
                    // Each point is projected onto h–k, and PointBox uses the foot to return two
                    // point indices i1 and i2. TwoLine is then called, with the same argument
                    // pattern as in Clip_Line, for the crossing of h–k with P–Q as xM,yM.
                    DistPnt(xPnt[i2], yPnt[i2], xh, yh, xk, yk, out dist, out j, out xQ, out yQ);
                    PointBox(xQ, yQ, j1, neInd, j2, nfInd, xPnt, yPnt, out i1, out i2);

                    xP = xPnt[i1];
                    yP = yPnt[i1];
                    zP = zPnt[i1];
                    xQ = xPnt[i2];
                    yQ = yPnt[i2];
                    zQ = zPnt[i2];
                    j = 1;
                    TwoLine(xh, yh, xP, yP, xk, yk, xQ, yQ, out xM, out yM, ref j);
                    // A height of 0 means unknown. zM is interpolated along h–k by distance from h
                    // when both end heights are nonzero, or else along P–Q when both of those
                    // heights are nonzero. Example: zh 10, zk 20, dist0 4 and xM 1 from h give zM
                    // 12.5.
                    zM = 0;
                    if (zh != 0 && zk != 0)
                    {
                        dx = xM - xh;
                        dy = yM - yh;
                        dist = Math.Sqrt(dx * dx + dy * dy);
                        zM = zh + dist * (zk - zh) / dist0;
                    }
                    if (zP != 0 && zQ != 0 && zM == 0)
                    {
                        dx = xQ - xP;
                        dy = yQ - yP;
                        distMin = Math.Sqrt(dx * dx + dy * dy);
                        dx = xM - xP;
                        dy = yM - yP;
                        dist = Math.Sqrt(dx * dx + dy * dy);
                        zM = zP + dist * (zQ - zP) / distMin;
                    }
                    // A crossing within 0.1 of an existing vertex is not added again. A new vertex
                    // gets its distance from h as rVert.
                    j = 0;
                    if (kVert > 0)
                    {
                        for (j3 = 1; j3 <= kVert; j3++)
                        {
                            dx = xVert[j3] - xM;
                            dy = yVert[j3] - yM;
                            dist = Math.Sqrt(dx * dx + dy * dy);
                            if (dist < 0.1)
                            {
                                j = j + 1;
                                break;
                            }
                        }
                    }
                    if (j == 0)
                    {
                        dx = xM - xh;
                        dy = yM - yh;
                        kVert = kVert + 1;
                        xVert[kVert] = xM;
                        yVert[kVert] = yM;
                        zVert[kVert] = zM;
                        rVert[kVert] = Math.Sqrt(dx * dx + dy * dy);
                    }
                }
            }
            // Vertices are sorted by ascending rVert, swapping all four arrays together so each
            // vertex stays whole.
            if (kVert > 1)
            {
                for (i = 1; i < kVert; i++)
                {
                    j = i + 1;
                    for (j1 = j; j1 <= kVert; j1++)
                    {
                        if (rVert[i] > rVert[j1])
                        {
                            xQ = xVert[i];
                            yQ = yVert[i];
                            zQ = zVert[i];
                            dist = rVert[i];
                            xVert[i] = xVert[j1];
                            yVert[i] = yVert[j1];
                            zVert[i] = zVert[j1];
                            rVert[i] = rVert[j1];
                            xVert[j1] = xQ;
                            yVert[j1] = yQ;
                            zVert[j1] = zQ;
                            rVert[j1] = dist;
                        }
                    }
                }
            }
            //
            //  Filling line tra cp esistenti
            //
            if (kVert > 1)
            {
                // For each neighbouring pair, the midpoint becomes a vertex when some side point
                // lies within half the pair's gap of it; its rVert is the earlier vertex's plus
                // half the gap. kVert is re-read on each pass, so vertices appended here are also
                // paired with the entry before them, and the list is not re-sorted.
                for (i = 2; i <= kVert; i++)
                {
                    dx = xVert[i] - xVert[i - 1];
                    dy = yVert[i] - yVert[i - 1];
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    xM = 0.5 * (xVert[i] + xVert[i - 1]);
                    yM = 0.5 * (yVert[i] + yVert[i - 1]);
                    zM = 0.5 * (zVert[i] + zVert[i - 1]);
                    for (j1 = 1; j1 <= j0; j1++)
                    {
                        i2 = neInd[j1];
                        dx = xPnt[i2] - xM;
                        dy = yPnt[i2] - yM;
                        dist0 = Math.Sqrt(dx * dx + dy * dy);
                        if (dist0 <= 0.5 * dist)
                        {
                            kVert = kVert + 1;
                            xVert[kVert] = xM;
                            yVert[kVert] = yM;
                            zVert[kVert] = zM;
                            rVert[kVert] = rVert[i - 1] + 0.5 * dist;
                            break;
                        }
                    }
                }
            }
            //
            //  Filling line verso estremitÓ MR
            //
            dx = xk - xVert[kVert];
            // The gap from the last entry to k, and below it the gap from h to entry 1, get the
            // same midpoint test. At least one vertex exists at this point, because the first side
            // point always adds one.
            dy = yk - yVert[kVert];
            dist = Math.Sqrt(dx * dx + dy * dy);
            xM = 0.5 * (xk + xVert[kVert]);
            yM = 0.5 * (yk + yVert[kVert]);
            zM = 0.5 * (zk + zVert[kVert]);
            for (j1 = 1; j1 <= j0; j1++)
            {
                i2 = neInd[j1];
                dx = xPnt[i2] - xM;
                dy = yPnt[i2] - yM;
                dist0 = Math.Sqrt(dx * dx + dy * dy);
                if (dist0 <= 0.5 * dist)
                {
                    kVert = kVert + 1;
                    xVert[kVert] = xM;
                    yVert[kVert] = yM;
                    zVert[kVert] = zM;
                    rVert[kVert] = rVert[kVert - 1] + 0.5 * dist;
                    break;
                }
            }
            //
            dx = xVert[1] - xh;
            dy = yVert[1] - yh;
            dist = Math.Sqrt(dx * dx + dy * dy);
            xM = 0.5 * (xh + xVert[1]);
            yM = 0.5 * (yh + yVert[1]);
            zM = 0.5 * (zh + zVert[1]);
            for (j1 = 1; j1 <= j0; j1++)
            {
                i2 = neInd[j1];
                dx = xPnt[i2] - xM;
                dy = yPnt[i2] - yM;
                dist0 = Math.Sqrt(dx * dx + dy * dy);
                if (dist0 <= 0.5 * dist)
                {
                    kVert = kVert + 1;
                    xVert[kVert] = xM;
                    yVert[kVert] = yM;
                    zVert[kVert] = zM;
                    rVert[kVert] = 0.5 * dist;
                    break;
                }
            }
        }

        /// <summary>
        /// Repeatedly flattens sharp spikes of line x/y (points 0..k) for up to 100 passes and
        /// returns the result in xt/yt with last index kt. x/y and the caller's k are overwritten
        /// with each pass's result. nd, xd/yd and xp/yp are per-pass work lists filled from index
        /// 1.
        /// </summary>
        public static void NewLine(
          ref int k, double[] x, double[] y, int[] nd, double[] xd, double[] yd,
          double[] xp, double[] yp, out int kt, double[] xt, double[] yt)
        {
            int i, j;
            int kFlag = 0;
            int n = 0;
            double distMin = 0;
            int k1, k2, kx1 = 0, kFlag2;
            double dx, dy, dist, dQsx = 0, dPsx = 0, dQdx = 0;

            //
            kt = 0;
            int maxIndex = 999999;
            doubleArray(x, ref maxIndex);
            doubleArray(y, ref maxIndex);
            intArray(nd, ref maxIndex);
            doubleArray(xd, ref maxIndex);
            doubleArray(yd, ref maxIndex);
            doubleArray(xp, ref maxIndex);
            doubleArray(yp, ref maxIndex);
            maxIndex -= 2;
            if (k > maxIndex)
            {
                MessageBox.Show("Index array NewLine");
                return;
            }
            maxIndex = 999999;
            doubleArray(xt, ref maxIndex);
            doubleArray(yt, ref maxIndex);
            maxIndex -= 3;
            //
            kFlag2 = 0;
            // A line whose ends lie within 0.1 of each other is treated as closed (kFlag2 1). In
            // that case the last point is judged with neighbours k-1 and 1.
            dx = x[k] - x[0];
            dy = y[k] - y[0];
            dist = Math.Sqrt(dx * dx + dy * dy);
            if (dist < 0.1)
                 kFlag2 = 1;
            for (k1 = 1; k1 <= 100; k1++)
            {
                kFlag = -1;
                distMin = 9.9999999e+006;
                n = 0;
                kx1 = -1;
                // For vertex i, dQsx is the chord from the previous to the next point, and dPsx,
                // dQdx are the two sides. distMin becomes the projection of dPsx onto the chord
                // (law of cosines), and dist is the vertex's height above the chord.
                for (i = 1; i <= k; i++)
                {
                    //
                    if (kFlag2 == 1)
                    {
                        if (i < k)
                        {
                            dx = x[i + 1] - x[i - 1];
                            dy = y[i + 1] - y[i - 1];
                            dQsx = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[i] - x[i - 1];
                            dy = y[i] - y[i - 1];
                            dPsx = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[i + 1] - x[i];
                            dy = y[i + 1] - y[i];
                            dQdx = Math.Sqrt(dx * dx + dy * dy);
                        }
                        if (i == k)
                        {
                            dx = x[i - 1] - x[1];
                            dy = y[i - 1] - y[1];
                            dQsx = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[i] - x[i - 1];
                            dy = y[i] - y[i - 1];
                            dPsx = Math.Sqrt(dx * dx + dy * dy);
                            dx = x[1] - x[i];
                            dy = y[1] - y[i];
                            dQdx = Math.Sqrt(dx * dx + dy * dy);
                        }
                    }
                    if (kFlag2 == 0 && i < k)
                    {
                        dx = x[i + 1] - x[i - 1];
                        dy = y[i + 1] - y[i - 1];
                        dQsx = Math.Sqrt(dx * dx + dy * dy);
                        dx = x[i] - x[i - 1];
                        dy = y[i] - y[i - 1];
                        dPsx = Math.Sqrt(dx * dx + dy * dy);
                        dx = x[i + 1] - x[i];
                        dy = y[i + 1] - y[i];
                        dQdx = Math.Sqrt(dx * dx + dy * dy);
                    }
                    //
                    distMin = (dQsx * dQsx + dPsx * dPsx - dQdx * dQdx) / (2 * dQsx);
                    dist = Math.Sqrt(dPsx * dPsx - distMin * distMin);
                    // A vertex counts as a spike when its chord is less than half its height; on
                    // an open line the last point is never marked. Example: (0,0), (0.5,10), (1,0)
                    // gives chord 1 and height 10, so it is marked and later replaced by (0.5,5).
                    if (dQsx < 0.5 * dist && (kFlag2 == 1 || i < k))
                    {
                        n = n + 1;
                        nd[n] = i;
                        xd[n] = 0.5 * (x[i - 1] + x[i < k ? i + 1 : 1]);
                        yd[n] = 0.5 * (y[i - 1] + y[i < k ? i + 1 : 1]);
                        xp[n] = x[i];
                        yp[n] = y[i];
                    }
                }
                // A pass that marks nothing ends the method, returning the current line unchanged.
                if (n == 0)
                {
                    // No arc changes, end
                    kt = k;
                    for (i = 0; i <= k; i++)
                    {
                        xt[i] = x[i];
                        yt[i] = y[i];
                    }
                    return;
                }
                // The next line keeps unmarked points and moves each marked point halfway toward
                // its chord midpoint. kx1 is checked against the xt bound before each write, and
                // overflowing that bound returns kt 0.
                for (i = 0; i <= k; i++)
                {
                    kFlag = 0;
                    for (j = 1; j <= n; j++)
                    {
                        if (nd[j] == i)
                        {
                            kFlag = j;
                            break;
                        }
                    }
                    if (kFlag == 0)
                    {
                        kx1 = kx1 + 1;
                        if (kx1 > maxIndex)
                        {
                            MessageBox.Show("Index array NewLine");
                            kt = 0;
                            return;
                        }
                        xt[kx1] = x[i];
                        yt[kx1] = y[i];
                    }
                    if (kFlag > 0)
                    {
                        kx1 = kx1 + 1;
                        if (kx1 > maxIndex)
                        {
                            MessageBox.Show("Index array NewLine");
                            kt = 0;
                            return;
                        }
                        xt[kx1] = 0.5 * (xd[kFlag] + xp[kFlag]);
                        yt[kx1] = 0.5 * (yd[kFlag] + yp[kFlag]);
                    }
                }
                // For a closed line, x[0] is appended again when the rebuilt end lies 0.003 or
                // more from the start, which happens when the last point was moved.
                if (kFlag2 > 0)
                {
                    // Trat chiusa
                    dx = xt[kx1] - xt[0];
                    dy = yt[kx1] - yt[0];
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist >= 0.003)
                    {
                        kx1 = kx1 + 1;
                        if (kx1 > maxIndex)
                        {
                            MessageBox.Show("Index array NewLine");
                            kt = 0;
                            return;
                        }
                        xt[kx1] = x[0];
                        yt[kx1] = y[0];
                    }
                }
                // The rebuilt line becomes the input of the next pass. After 100 passes the last
                // result is returned even if some spikes remain.
                k = kx1;
                for(i=0; i<=kx1; i++)
                  {
                    x[i] = xt[i];
                    y[i] = yt[i];
                  }
            }
            kt = kx1;
        }

        /// <summary>
        /// Pulls the dense line xs/ys (0..ks) toward the control line x/y (0..k), changing xs/ys in
        /// place, with strength set by hSect. Only exactly 0.5, 0.2 and 0.1 are accepted, giving
        /// divisor k1 = 2, 5 or 8; any other value returns with nothing changed. Unlike Smooth2,
        /// x/y are not thinned first.
        /// </summary>
        public static void Smooth1(double hSect, int k, double[] x, double[] y,
        int ks, double[] xs, double[] ys)
        {
            int i, j, i1, i2, i3, kk, k1, k2, k3, k4;
            double dx, dy, dist, dQMS, xQ, yQ, xP, yP, sProb, distMin, angle0, j1;
            double pigreco = 3.1415926;
            //
            i = 0;
            k4 = k3 = k2 = i;
            k1 = 0;

            int maxIndex = 999999;
            doubleArray(x, ref maxIndex);
            doubleArray(y, ref maxIndex);
            if (k > maxIndex)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }
            maxIndex = 999999;
            doubleArray(xs, ref maxIndex);
            doubleArray(ys, ref maxIndex);
            if (ks > maxIndex)
            {
                MessageBox.Show("Index array Smooth1");
                return;
            }

            if (hSect > 0.5)
                return;
            if (hSect == 0.5)
                k1 = 2;
            if (hSect == 0.2)
                k1 = 5;
            if (hSect == 0.1)
                k1 = 8;
            if (k1 == 0)
                return;
            // For control segment j, k3 and k4 are the xs indices nearest its start and end,
            // forced to 0 on the first segment and to ks on the last. Only points strictly between
            // them move, and only when the span is at least four. Points moved for one segment are
            // seen by the next segment's searches.
            for (j = 1; j <= k; j++)
            {
                distMin = 9.9999999e+006;
                for (i = 0; i <= ks; i++)
                {
                    dx = xs[i] - x[j - 1];
                    dy = ys[i] - y[j - 1];
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist < distMin)
                    {
                        distMin = dist;
                        k3 = i;
                    }
                }
                if (j == 1)
                    k3 = 0;
                distMin = 9.9999999e+006;
                for (i = 0; i <= ks; i++)
                {
                    dx = xs[i] - x[j];
                    dy = ys[i] - y[j];
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist < distMin)
                    {
                        distMin = dist;
                        k4 = i;
                    }
                }
                if (j == k)
                    k4 = ks;
                i = k4 - k3;
                if (i >= 4)
                {
                    for (i = k3 + 1; i < k4; i++)
                    {
                        xQ = 0;
                        yQ = 0;
                        // Points with a zero DistPnt flag stay put. With k1 2, the point moves
                        // halfway to its foot on the segment. Otherwise its offset from the foot
                        // is divided by k1 in the same direction, and offsets below 0.05 are left
                        // alone. Example: hSect 0.1 turns an offset of 1.6 into 0.2.
                        DistPnt(xs[i], ys[i], x[j - 1], y[j - 1], x[j], y[j], out dist, out kk, out xQ, out yQ);
                        if (kk != 0)
                        {
                            if (k1 == 2)
                            {
                                xP = 0.5 * (xs[i] + xQ);
                                yP = 0.5 * (ys[i] + yQ);
                                xs[i] = xP;
                                ys[i] = yP;
                            }
                            else
                            {
                                dx = xs[i] - xQ;
                                dy = ys[i] - yQ;
                                dist = Math.Sqrt(dx * dx + dy * dy);
                                if (dist >= 0.05)
                                {
                                    // The direction from foot to point is kept. Normalizing the
                                    // angle to [0, 2·pigreco) changes neither Cos nor Sin.
                                    angle0 = Math.Atan2(dy, dx);
                                    if (angle0 < 0)
                                        angle0 = angle0 + 2 * pigreco;
                                    j1 = dist / k1;
                                    xs[i] = xQ + j1 * Math.Cos(angle0);
                                    ys[i] = yQ + j1 * Math.Sin(angle0);
                                }
                            }
                        }
                    }
                }
            }
        }


    }
}
