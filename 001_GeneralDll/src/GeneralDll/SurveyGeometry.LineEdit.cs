/*
 * Works on a drawing held as packed parallel arrays: entity i, numbered from 1 to kLine, owns the
 * points x[k1[i]]..x[k2[i]] and the matching y values, and a positive Rad[i] marks it as an arc
 * polyline with its center in xRad[i], yRad[i]. FindLine and FindEndLine pick the entity nearest
 * the cursor and copy its points into the caller's xp, yp from index 0, with kp as the last index.
 * PerpToLine works on such a zero-based point list. LineDelete removes one entity and repacks
 * every array, LengthenLine extends a line end or an arc to the nearest crossing, and ArcTangent
 * fits a circle of given radius to two circles. Each array-driven routine first checks its indices
 * and, on failure, shows a message box and returns with its outputs still at zero.
 */
using System;
using System.Linq;

namespace GeneralDll
{
    /// <summary>
    /// This class holds the routines that find, extend and delete lines and arcs.
    /// </summary>
    public partial class SurveyGeometry
    {
        /// <summary>
        /// This function finds the line or curve nearest to the mouse.
        /// It determines the index of the entity that the nearest line belongs to.
        /// It returns the radius of the curve or 0.
        /// It returns the pline points of the curve or line nearest to the mouse.
        /// Calls the DistPnt function.
        /// </summary>
        /// <param name="xx">The mouse x coordinate.</param>
        /// <param name="yy">The mouse y coordinate.</param>
        /// <param name="kLine">The number of entities.</param>
        /// <param name="k1">An integer array of the index of the first point of each entity.</param>
        /// <param name="k2">An integer array of the index of the last point of each entity.</param>
        /// <param name="Rad">An array of the arc radius of each entity (0 or less for lines).</param>
        /// <param name="xRad">An array of the x center locations of the arcs.</param>
        /// <param name="yRad">An array of the y center locations of the arcs.</param>
        /// <param name="x">An array of the points' x locations.</param>
        /// <param name="y">An array of the points' y locations.</param>
        /// <param name="rd">An output of the radius of the curve if it exists.</param>
        /// <param name="xrd">An output of the x center location of the curve if it exists.</param>
        /// <param name="yrd">An output of the y center location of the curve if it exists.</param>
        /// <param name="kp">An output index of the last point copied to xp and yp.</param>
        /// <param name="xp">An output array of the points' x locations.</param>
        /// <param name="yp">An output array of the points' y locations.</param>
        /// <param name="xr">A work array of the entity's x locations.</param>
        /// <param name="yr">A work array of the entity's y locations.</param>
        /// <param name="xs">An output x location of the nearest point on the nearest line.</param>
        /// <param name="ys">An output y location of the nearest point on the nearest line.</param>
        /// <param name="az">An output angle (in rads) of the nearest line.</param>
        /// <param name="indLine">An output index of the nearest line's order of creation.</param>
        public static void FindLine(double xx, double yy, int kLine, ref int[] k1, ref int[] k2,
                                    ref double[] Rad, ref double[] xRad, ref double[] yRad,
                                    ref double[] x, ref double[] y, out double rd, out double xrd, out double yrd,
                                    out int kp, ref double[] xp, ref double[] yp, ref double[] xr, ref double[] yr,
                                    out double xs, out double ys, out double az, out int indLine)
        {
            // Atan2 gives angles in (-pi, pi], and negative ones get 2*pi added with this value,
            // so a normalized angle ends in [0, 2*pi) to within about 1e-7.
            const double pi = 3.1415926;
            kp = 0;
            indLine = 0;
            xs = 0;
            ys = 0;
            az = 0;
            int i1 = 0, i2 = 0, j = 0, j1 = 0, j2 = 0;
            double t1 = 0.0, t2 = 0.0, d1 = 0.0, dmin = 0.0;
            double w1 = 0.0, w2 = 0.0, dx = 0.0, dy = 0.0, dm = 0.0;
            int inOut = 0;

            // Every output is set to 0 before any check, so each early return below hands back
            // zeros for rd, xrd, yrd, kp, xs, ys, az and indLine.
            rd = xrd = yrd = 0;
            double t10 = 0;
            double t20 = 0;
            double t11 = 0.0;
            double t21 = 0.0;
            double d10 = 0.0;
            double xs1 = 0.0, ys1 = 0.0, xs2 = 0.0, ys2 = 0.0;
            // nCt starts far above any real array size and is passed through intArray and
            // doubleArray for each array; the value they leave is the bound that kLine and the
            // point indices are checked against below.
            int nCt = 999999;

            intArray(k1, ref nCt);
            intArray(k2, ref nCt);
            doubleArray(Rad, ref nCt);
            doubleArray(xRad, ref nCt);
            doubleArray(yRad, ref nCt);
            // Entity numbers run from 1 to kLine, so kLine itself must lie within the bound of all
            // five per-entity arrays.
            if (kLine > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array FindLine");
                return;
            }
            // k2[kLine] is taken as the highest point index that will be read, which holds when
            // entities are packed in order, as LineDelete leaves them.
            j2 = k2[kLine];
            nCt = 999999;
            doubleArray(x, ref nCt);
            doubleArray(y, ref nCt);
            if (j2 > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array FindLine");
                return;
            }
            // The bound is recomputed for the four work arrays; it limits both the 1-based copy
            // into xr, yr and the 0-based copy into xp, yp.
            nCt = 999999;
            doubleArray(xp, ref nCt);
            doubleArray(yp, ref nCt);
            doubleArray(xr, ref nCt);
            doubleArray(yr, ref nCt);
            // dmin is the best distance over all entities so far and j1 the entity that gave it;
            // j1 stays 0 when kLine is below 1, and then nothing is copied out.
            dmin = 9999999.9;
            for (int i = 1; i <= kLine; i++)
            {
                i1 = k1[i];
                i2 = k2[i];
                // The entity's points are copied into xr, yr from index 1, so after the loop j
                // holds its point count; for k1[i] = 5 and k2[i] = 8, xr[1..4] get x[5..8] and j
                // is 4. Each write is checked against the work-array bound first.
                j = 0;
                for (int ii = i1; ii <= i2; ii++)
                {
                    j = j + 1;
                    if (j > nCt)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array FindLine");
                        return;
                    }
                    xr[j] = x[ii];
                    yr[j] = y[ii];
                }
                // Lines, meaning Rad of 0 or below, are scored by the distance from the cursor to
                // each of their segments as DistPnt measures it.
                if (Rad[i] <= 0)
                {
                    // dm is the best segment distance within this entity; w1, w2 keep the foot
                    // point DistPnt returned for that segment, and t10, t20, t11, t21 the chord
                    // ends used for the angle.
                    dm = 999999.9;
                    for (int k = 2; k <= j; k++)
                    {
                        // Only segments for which DistPnt reports inOut above zero are candidates,
                        // so a line with no such segment keeps dm at 999999.9.
                        DistPnt(xx, yy, xr[k-1], yr[k-1], xr[k], yr[k], out d1, out inOut, out t1, out t2);
                        if (dm > d1 && inOut > 0)
                        {
                            dm = d1;
                            w1 = t1;
                            w2 = t2;
                            t10 = xr[k-1];
                            t20 = yr[k-1];
                            t11 = xr[k];
                            t21 = yr[k];
                            dx = xr[k] - xr[k-1];
                            dy = yr[k] - yr[k-1];
                            d10 = System.Math.Sqrt(dx * dx + dy * dy);
                            // Sometimes, polyline vertices can get too close together,
                            // which can cause wild errors and false lines.
                            if (d10 < 0.1)
                            {
                                // For a chord shorter than 0.1 the angle is taken across two
                                // chords: from the vertex before it to its end when a chord
                                // precedes it (k above 2), otherwise from its start to the vertex
                                // after it. The foot point w1, w2 still comes from the short
                                // chord, and a lone short chord keeps its own ends.
                                if (k > 2)
                                {
                                    t10 = xr[k - 2];
                                    t20 = yr[k - 2];
                                    t11 = xr[k];
                                    t21 = yr[k];
                                }
                                else if (k < j)
                                {
                                    t10 = xr[k - 1];
                                    t20 = yr[k - 1];
                                    t11 = xr[k + 1];
                                    t21 = yr[k + 1];
                                }
                            }
                        }
                    }
                    // A line replaces the overall best only when its dm is smaller and it has a
                    // candidate segment, and only here are xs, ys and the angle chord xs1..ys2
                    // taken from it, so all of them describe the same winning segment.
                    if (dmin > dm && dm < 999999.9)
                    {
                        dmin = dm;
                        j1 = i;
                        xs = w1;
                        ys = w2;
                        xs1 = t10;
                        ys1 = t20;
                        xs2 = t11;
                        ys2 = t21;
                    }
                    // az is recomputed after every line entity, but from xs1..ys2, which belong to
                    // the best line so far. At the end it is the direction of the winning chord
                    // from its first point to its second, counter-clockwise from the x axis.
                    dx = xs2 - xs1;
                    dy = ys2 - ys1;
                    az = System.Math.Atan2(dy, dx);
                    if (az < 0)
                    {
                        az = az + 2 * pi;
                    }
                }
                // Arcs are scored only by the distance from the cursor to their nearest vertex,
                // not to their chords. An arc that wins sets j1 but leaves xs, ys and az as the
                // best line left them.
                if (Rad[i] > 0)
                {
                    dm = 999999.9;
                    for (int m = 1; m <= j; m++)
                    {
                        dx = xr[m] - xx;
                        dy = yr[m] - yy;
                        d1 = System.Math.Sqrt(dx * dx + dy * dy);
                        if (dm > d1)
                        {
                            dm = d1;
                        }
                    }
                    if (dmin > dm)
                    {
                        dmin = dm;
                        j1 = i;
                    }
                }
            }
            // The winner's radius and center are returned as stored, so rd is 0 or below when a
            // line wins.
            if (j1 > 0)
            {
                indLine = j1;
                i1 = k1[j1];
                i2 = k2[j1];
                rd = Rad[j1];
                xrd = xRad[j1];
                yrd = yRad[j1];
                // Starting j at -1 copies the winner's points to xp, yp from index 0, so kp is the
                // point count minus one; for points 5..8, xp[0..3] are filled and kp is 3.
                j = -1;
                for (int ii = i1; ii <= i2; ii++)
                {
                    j++;
                    if (j > nCt)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array FindLine");
                        return;
                    }
                    xp[j] = x[ii];
                    yp[j] = y[ii];
                }
                kp = j;
            }

        }

        /// <summary>
        /// This function finds the coordinates, angle, and side index of a point normal to nearest line.
        /// Returns xs, ys, indSide and az.
        /// </summary>
        /// <param name="xx">The mouse x coordinate.</param>
        /// <param name="yy">The mouse y coordinate.</param>
        /// <param name="k">The number of points in the line</param>
        /// <param name="x">An array of x locations of the points.</param>
        /// <param name="y">An array of y locations of the points.</param>
        /// <param name="xs">An output x location of the nearest point on the nearest line.</param>
        /// <param name="ys">An output y location of the nearest point on the nearest line.</param>
        /// <param name="az">An output angle (in rads) of the nearest line.</param>
        /// <param name="indSide">An output index of the nearest side of the nearest line.</param>
        public static void PerpToLine(double xx, double yy, int k,
            ref double[] x, ref double[] y,
            out double xs, out double ys, out double az, out int indSide)
        {
            const double pi = 3.1415926;

            // indSide stays 0 when no chord is accepted; az then comes from Atan2(0, 0), which is
            // 0.
            indSide = 0;
            xs = 0;
            ys = 0;
            az = 0;
            int j = 0;

            double dx = 0.0, dy = 0.0, d = 0.0, dmin = 0.0;
            double t1 = 0.0, t2 = 0.0;
            double dm = 0, d10 = 0, d20 = 0, d11 = 0, d21 = 0;
            int nCt = 999999;

            // Points are read from x[0] to x[k], so k is the last point index and the number of
            // chords, and it must lie within the bound left by doubleArray.
            doubleArray(x, ref nCt);
            doubleArray(y, ref nCt);
            if (k > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array PerpToLine");
                return;
            }
            dmin = 9999999.9;
            // Chord i runs from point i-1 to point i, so indSide names a chord by the index of its
            // end point; for a cursor nearest the chord from x[2] to x[3], indSide is 3.
            for (int i = 1; i <= k; i++)
            {
                // DistPnt's last two outputs are received in dx and dy and used as the foot point
                // on the chord; j receives its inOut flag, and only chords with j above zero
                // compete.
                DistPnt(xx, yy, x[i-1], y[i-1], x[i], y[i], out d, out j, out dx, out dy);
                if (dmin > d && j > 0)
                {
                    // indSide, the foot point and the chord ends are updated together, so they
                    // always describe the same chord.
                    indSide = i;
                    dmin = d;
                    xs = dx;
                    ys = dy;
                    d10 = x[i - 1];
                    d20 = y[i - 1];
                    d11 = x[i];
                    d21 = y[i];
                    t1 = x[i] - x[i - 1];
                    t2 = y[i] - y[i - 1];
                    dm = System.Math.Sqrt(t1 * t1 + t2 * t2);
                    // Sometimes, polyline vertices can get too close together,
                    // which can cause wild errors and false lines.
                    if (dm < 0.1)
                    {
                        // A chord shorter than 0.1 has its direction measured across two chords:
                        // x[i-2] to x[i] when a chord precedes it, otherwise x[0] to x[2] when a
                        // chord follows; a lone short chord keeps its own ends.
                        if (i > 1)
                        {
                            d10 = x[i - 2];
                            d20 = y[i - 2];
                            d11 = x[i];
                            d21 = y[i];
                        }
                        else if (i < k)
                        {
                            d10 = x[i - 1];
                            d20 = y[i - 1];
                            d11 = x[i + 1];
                            d21 = y[i + 1];
                        }
                    }
                }
                // az is recalculated on every pass from the stored ends of the best chord so far,
                // so it ends as that chord's direction in [0, 2*pi).
                t1 = d11 - d10;
                t2 = d21 - d20;
                az = System.Math.Atan2(t2, t1);
                if (az < 0)
                {
                    az = az + 2 * pi;
                }
            }
        }
        /// <summary>
        /// This function deletes an entity and its vertices from the vertex arrays.
        /// </summary>
        /// <param name="indLine">The index of the line to delete.</param>
        /// <param name="kLine">The number of lines.</param>
        /// <param name="k1">An integer array of the index of the first point of each entity.</param>
        /// <param name="k2">An integer array of the index of the last point of each entity.</param>
        /// <param name="kt">An integer array receiving the number of points of each remaining entity.</param>
        /// <param name="nCode">An integer array of the number command for each entity.</param>
        /// <param name="nLong">An integer array of the long value for each entity.</param>
        /// <param name="rWidth">An double array of the width value for each entity.</param>
        /// <param name="Rad">An array of the arc radius of each entity.</param>
        /// <param name="xRad">An array of the x center locations of the arcs.</param>
        /// <param name="yRad">An array of the y center locations of the arcs.</param>
        /// <param name="x">An array of the points' x locations.</param>
        /// <param name="y">An array of the points' y locations.</param>
        /// <param name="z">An array of the points' z locations.</param>
        /// <param name="kLin">An output number of the remaining lines.</param>
        /// <param name="xp">A work array of the points' x locations.</param>
        /// <param name="yp">A work array of the points' y locations.</param>
        /// <param name="zp">A work array of the points' z locations.</param>
        public static void LineDelete(int indLine, ref int kLine,
            ref int[] k1, ref int[] k2, ref int[] kt,
            ref int[] nCode, ref int[] nLong, ref double[] rWidth,
            ref double[] Rad, ref double[] xRad, ref double[] yRad,
            ref double[] x, ref double[] y, ref double[] z, out int kLin,
            ref double[] xp, ref double[] yp, ref double[] zp)
        {
            int kl = 0, ka = 0, kb = 0;
            int j1 = 0;

            // kLin counts the kept entities and is also their new, compacted number.
            kLin = 0;
            int nCt = 999999;

            intArray(k1, ref nCt);
            intArray(k2, ref nCt);
            intArray(kt, ref nCt);
            intArray(nCode, ref nCt);
            intArray(nLong, ref nCt);
            doubleArray(Rad, ref nCt);
            doubleArray(rWidth, ref nCt);
            doubleArray(xRad, ref nCt);
            doubleArray(yRad, ref nCt);
            if (kLine > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array LineDelete");
                return;
            }
            nCt = 999999;
            // As in the other routines, k2[kLine] is taken as the highest point index, and it must
            // fit the three point arrays and the three work arrays.
            j1 = k2[kLine];
            doubleArray(x, ref nCt);
            doubleArray(y, ref nCt);
            doubleArray(z, ref nCt);
            doubleArray(xp, ref nCt);
            doubleArray(yp, ref nCt);
            doubleArray(zp, ref nCt);
            if (j1 > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array LineDelete");
                return;
            }
            // j1 is reused as the running write index into xp, yp, zp, which are filled from index
            // 1.
            j1 = 0;
            for (int i = 1; i <= kLine; i++)
            {
                // Every entity except indLine moves down to slot kLin, and its points are appended
                // to the work arrays in entity order. An indLine outside 1..kLine drops nothing,
                // but the arrays are still repacked.
                if (i != indLine)
                {
                    kLin = kLin + 1;
                    // The per-entity attributes move with the entity, so nCode, nLong, rWidth,
                    // Rad, xRad and yRad stay aligned with the rebuilt k1 and k2.
                    nCode[kLin] = nCode[i];
                    nLong[kLin] = nLong[i];
                    rWidth[kLin] = rWidth[i];
                    Rad[kLin] = Rad[i];
                    xRad[kLin] = xRad[i];
                    yRad[kLin] = yRad[i];
                    ka = k1[i];
                    kb = k2[i];
                    kl = 0;
                    for (int k = ka; k <= kb; k++)
                    {
                        kl = kl + 1;
                        j1 = j1 + 1;
                        xp[j1] = x[k];
                        yp[j1] = y[k];
                        zp[j1] = z[k];
                    }
                    // kt records each kept entity's point count so that the ranges can be rebuilt
                    // once copying is done.
                    kt[kLin] = kl;
                }
            }
            // The ranges are rebuilt end to end from index 1: for kept entities of 4 and 3 points,
            // k1 becomes 1, 5 and k2 becomes 4, 7.
            kLine = kLin;
            k1[1] = 1;
            k2[1] = kt[1];
            if (kLin > 1)
            {
                for (int m = 2; m <= kLin; m++)
                {
                    k1[m] = k2[m-1] + 1;
                    k2[m] = k2[m-1] + kt[m];
                }
            }
            // The repacked points are copied back over x, y, z from index 1 to j1; entries beyond
            // j1 keep their old values.
            for (int ii = 1; ii <= j1; ii++)
            {
                x[ii] = xp[ii];
                y[ii] = yp[ii];
                z[ii] = zp[ii];
            }
        }

        /// <summary>
        /// Extends the line end nearest to the mouse location up to the nearest crossing line,
        /// or trims the nearest arc at its nearest crossing.
        /// Must have more than one line.
        /// </summary>
        /// <param name="xx">The mouse x coordinate.</param>
        /// <param name="yy">The mouse y coordinate.</param>
        /// <param name="kLine">The number of entities.</param>
        /// <param name="k1">An integer array of the index of the first point of each entity.</param>
        /// <param name="k2">An integer array of the index of the last point of each entity.</param>
        /// <param name="Rad">An array of the arc radius of each entity.</param>
        /// <param name="xRad">An array of the x center locations of the arcs.</param>
        /// <param name="yRad">An array of the y center locations of the arcs.</param>
        /// <param name="x">An array of the points' x locations.</param>
        /// <param name="y">An array of the points' y locations.</param>
        /// <param name="rd">An output of the radius of the curve if it exists.</param>
        /// <param name="xrd">An output of the x center location of the curve if it exists.</param>
        /// <param name="yrd">An output of the y center location of the curve if it exists.</param>
        /// <param name="kp">An output index of the last point copied to xp and yp.</param>
        /// <param name="xp">An output array of the points' x locations.</param>
        /// <param name="yp">An output array of the points' y locations.</param>
        /// <param name="xr">A work array of the entity's x locations.</param>
        /// <param name="yr">A work array of the entity's y locations.</param>
        /// <param name="xs">An output x location of the new end point.</param>
        /// <param name="ys">An output y location of the new end point.</param>

        public static void LengthenLine(double xx, double yy, int kLine,
            ref int[] k1, ref int[] k2,
            ref double[] Rad, ref double[] xRad, ref double[] yRad,
            ref double[] x, ref double[] y, out double rd, out double xrd, out double yrd,
            out int kp, ref double[] xp, ref double[] yp, ref double[] xr, ref double[] yr,
            out double xs, out double ys)
        {
            const double pi = 3.1415926;
            // xt, yt hold the three points given to Arc_3Pnt: the arc end nearer the cursor, a
            // point on the circle, and the far end.
            double[] xt = new double[5];
            double[] yt = new double[5];
            int i = 0, j = 0, k = 0, n1 = 0, nArc = 0;
            double d = 0.0, dm = 0.0, dx = 0.0, dy = 0.0;
            double dt0 = 0.0, dt1 = 0.0, dt2 = 0.0, xt1 = 0.0, yt1 = 0.0;
            int indCir = 0;
            double x0min = 0.0, x0max = 0.0;
            double y0min = 0.0, y0max = 0.0;

            kp = 0;
            xs = 0;
            ys = 0;
            double angLin = 0.0;
            double dRad = 0.0;
            rd = xrd = yrd = 0;
            double du1 = 0, du2 = 0, dw = 0;
            double xu11 = 0, xu21 = 0, yu11 = 0, yu21 = 0;
            double xu12 = 0, xu22 = 0, yu12 = 0, yu22 = 0;
            double xe1 = 0, ye1 = 0, xe2 = 0, ye2 = 0;
            int indMin = 0;
            int indSide = 0;
            int m = 0;
            int k2mx = 0;
            int nCt = 999999;

            // The wait cursor is shown while the searches below run over every entity.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            intArray(k1, ref nCt);
            intArray(k2, ref nCt);
            doubleArray(Rad, ref nCt);
            doubleArray(xRad, ref nCt);
            doubleArray(yRad, ref nCt);
            if (kLine > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array LengthenLine");
                return;
            }
            nCt = 999999;
            // k2[kLine] is the highest point index read below, so it must fit the point arrays and
            // the work arrays.
            k2mx = k2[kLine];
            doubleArray(x, ref nCt);
            doubleArray(y, ref nCt);
            doubleArray(xp, ref nCt);
            doubleArray(yp, ref nCt);
            doubleArray(xr, ref nCt);
            doubleArray(yr, ref nCt);
            if (k2mx > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array LengthenLine");
                return;
            }
            // The bounding box of every point gives dw, its diagonal, which serves as the probe
            // length so that a ray from any line end reaches past every point; for points spanning
            // 0..30 in x and 0..40 in y, dw is 50.
            k2mx = 0;
            x0min = 9999999.9;
            y0min = 9999999.9;
            x0max = -9999999.9;
            y0max = -9999999.9;
            for (i = 1; i <= kLine; i++)
            {
                j = k1[i];
                k = k2[i];
                for (int n = j; n <= k; n++)
                {
                    if (x[n] < x0min)
                    {
                        x0min = x[n];
                    }
                    if (y[n] < y0min)
                    {
                        y0min = y[n];
                    }
                    if (x[n] > x0max)
                    {
                        x0max = x[n];
                    }
                    if (y[n] > y0max)
                    {
                        y0max = y[n];
                    }
                }
            }
            dx = x0max - x0min;
            dy = y0max - y0min;
            dw = System.Math.Sqrt(dx * dx + dy * dy);
            dt1 = 9999999.9;
            dt2 = 9999999.9;
            du2 = 9999999.9;
            indMin = 0;
            for (i = 1; i <= kLine; i++)
            {
                // Only entities with Rad of 1 or below count as lines here, so an arc with a
                // radius up to 1 can be picked and extended like a line.
                if (Rad[i] <= 1)
                {
                    j = k1[i];
                    k = k2[i];
                    dx = x[j] - xx;
                    dy = y[j] - yy;
                    dm = System.Math.Sqrt(dx * dx + dy * dy);
                    if (dt1 > dm)
                    {
                        dt1 = dm;
                    }
                    dx = x[k] - xx;
                    dy = y[k] - yy;
                    dm = System.Math.Sqrt(dx * dx + dy * dy);
                    if (dt2 > dm)
                    {
                        dt2 = dm;
                    }
                    // dt1 and dt2 are not reset per entity, so they are running minima over all
                    // first ends and all last ends. du1 is the smaller of the two, and indMin
                    // moves to an entity only when one of its ends is nearer than every end seen
                    // before; a tie keeps the earlier entity.
                    if (dt1 <= dt2)
                    {
                        du1 = dt1;
                    }
                    if (dt2 < dt1)
                    {
                        du1 = dt2;
                    }
                    if (du2 > du1)
                    {
                        du2 = du1;
                        indMin = i;
                    }
                }
            }
            // When no line qualifies, indMin stays 0; the arc search below still runs, and the
            // method returns after it.
            if (indMin > 0)
            {
                j = k1[indMin];
                k = k2[indMin];
                rd = 0;
                xrd = 0;
                yrd = 0;
                dx = x[j] - xx;
                dy = y[j] - yy;
                dt1 = System.Math.Sqrt(dx * dx + dy * dy);
                dx = x[k] - xx;
                dy = y[k] - yy;
                dt2 = System.Math.Sqrt(dx * dx + dy * dy);
                // The nearer end of the chosen line starts the probe, and angLin points from the
                // neighbouring vertex out through that end, so the probe continues the line
                // outward. For an end at (10, 0) whose neighbour is (0, 0), angLin is 0 and the
                // probe runs along positive x. A tie takes the first end.
                if (dt1 <= dt2)
                {
                    xu11 = x[j];
                    yu11 = y[j];
                    dx = xu11 - x[j + 1];
                    dy = yu11 - y[j + 1];
                    angLin = System.Math.Atan2(dy, dx);
                    if (angLin < 0)
                    {
                        angLin = angLin + 2 * pi;
                    }
                }
                if (dt2 < dt1)
                {
                    xu11 = x[k];
                    yu11 = y[k];
                    dx = xu11 - x[k - 1];
                    dy = yu11 - y[k - 1];
                    angLin = System.Math.Atan2(dy, dx);
                    if (angLin < 0)
                    {
                        angLin = angLin + 2 * pi;
                    }
                }
                // The probe runs from the line end xu12, yu12 to xu21, yu21, a distance dw away
                // along angLin.
                xu12 = xu11;
                yu12 = yu11;
                xu21 = xu12 + dw * System.Math.Cos(angLin);
                yu21 = yu12 + dw * System.Math.Sin(angLin);

                // dt1 now tracks the distance from the line end to the nearest crossing found, and
                // xu22, yu22 hold that crossing.
                dt1 = 9999999.9;
                for (i = 1; i <= kLine; i++)
                {
                    if (i != indMin)
                    {
                        j = k1[i];
                        k = k2[i];
                        xu21 = xu12 + dw * System.Math.Cos(angLin);
                        yu21 = yu12 + dw * System.Math.Sin(angLin);
                        // Against an arc entity the probe is cut to the distance from the line end
                        // to the arc's farthest vertex. Every point on the arc's chords lies
                        // within that distance, so no crossing with this arc is lost.
                        if (Rad[i] > 0)
                        {
                            dRad = 0;
                            for (int n = j; n <= k; n++)
                            {
                                dx = x[n] - xu11;
                                dy = y[n] - yu11;
                                dt2 = System.Math.Sqrt(dx * dx + dy * dy);
                                if (dt2 > dRad)
                                {
                                    dRad = dt2;
                                }
                            }
                            if (dRad > 0)
                            {
                                xu21 = xu11 + dRad * System.Math.Cos(angLin);
                                yu21 = yu11 + dRad * System.Math.Sin(angLin);
                            }
                        }
                        // Each chord of every other entity is tested against the probe with
                        // TwoLine and indSide 1. A result of exactly (0, 0) is read as no
                        // crossing, and among the others the one closest to the line end is kept.
                        for (int n = j + 1; n <= k; n++)
                        {
                            xe1 = x[n - 1];
                            ye1 = y[n - 1];
                            xe2 = x[n];
                            ye2 = y[n];
                            indSide = 1;
                            TwoLine(xu12, yu12, xe1, ye1, xu21, yu21, xe2, ye2, out xt1, out yt1, indSide);
                            if (xt1 != 0 || yt1 != 0)
                            {
                                dx = xt1 - xu11;
                                dy = yt1 - yu11;
                                dt2 = System.Math.Sqrt(dx * dx + dy * dy);
                                if (dt2 < dt1)
                                {
                                    dt1 = dt2;
                                    xu22 = xt1;
                                    yu22 = yt1;
                                }
                            }
                        }
                    }
                }
            }

            // The arc search mirrors the line search: only entities with Rad above 1 take part,
            // the ends are scanned with running minima, m becomes the arc whose end is nearest the
            // cursor, and dt0 is that distance.
            dt0 = 9999999.9;
            dt1 = 9999999.9;
            dt2 = 9999999.9;
            m = 0;
            for (i = 1; i <= kLine; i++)
            {
                if (Rad[i] > 1 && i != indMin)
                {
                    j = k1[i];
                    k = k2[i];
                    dx = x[j] - xx;
                    dy = y[j] - yy;
                    d = System.Math.Sqrt(dx * dx + dy * dy);
                    if (dt1 > d)
                    {
                        dt1 = d;
                    }
                    dx = x[k] - xx;
                    dy = y[k] - yy;
                    d = System.Math.Sqrt(dx * dx + dy * dy);
                    if (dt2 > d)
                    {
                        dt2 = d;
                    }
                    if (dt1 <= dt2)
                    {
                        dm = dt1;
                    }
                    if (dt2 < dt1)
                    {
                        dm = dt2;
                    }
                    if (dt0 > dm)
                    {
                        dt0 = dm;
                        m = i;
                    }
                }
            }
            if (m > 0)
            {
                j = k1[m];
                k = k2[m];
                rd = Rad[m];
                xrd = xRad[m];
                yrd = yRad[m];
                // The arc's points go into xr, yr from index 0, with k2mx as the last index, the
                // form in which they are passed to in_out together with the center.
                k2mx = -1;
                for (int n = j; n <= k; n++)
                {
                    k2mx = k2mx + 1;
                    xr[k2mx] = x[n];
                    yr[k2mx] = y[n];
                }
                indSide = in_out(k2mx, ref xr, ref yr, xrd, yrd);
                // screening for trivial circle intersect
                dx = x[k] - x[j];
                dy = y[k] - y[j];
                dm = System.Math.Sqrt(dx * dx + dy * dy);
                dt1 = System.Math.Abs(2 * rd - dm);
                // indCir is 1 only when the end-to-end chord differs from a diameter by more than
                // 0.001 and in_out returned 0; it is handed to Arc_3Pnt through indSide and read
                // back afterwards.
                indCir = 0;
                if (dt1 > 0.001 && indSide == 0)
                {
                    indCir = 1;
                }
                dx = x[j] - xx;
                dy = y[j] - yy;
                dt1 = System.Math.Sqrt(dx * dx + dy * dy);
                dx = x[k] - xx;
                dy = y[k] - yy;
                dt2 = System.Math.Sqrt(dx * dx + dy * dy);
                // xt[0] is the arc end nearer the cursor and xt[2] the other end; when both ends
                // are equally near, the first point becomes xt[0].
                if (dt1 <= dt2)
                {
                    xt[0] = x[j];
                    yt[0] = y[j];
                    xt[2] = x[k];
                    yt[2] = y[k];
                }
                if (dt2 < dt1)
                {
                    xt[0] = x[k];
                    yt[0] = y[k];
                    xt[2] = x[j];
                    yt[2] = y[j];
                }
                // The middle point comes from the arc's middle vertex: d is the direction from
                // that vertex to the center, and xt[1] lies one radius from the center along it,
                // on the far side of the circle. For center (0, 0), radius 10 and middle vertex
                // (0, 10), d is 3*pi/2 and xt[1] is (0, -10), so the three points run around the
                // rest of the circle beyond the arc's ends.
                i = (j + k) / 2;
                xs = x[i];
                ys = y[i];
                dx = xrd - xs;
                dy = yrd - ys;
                d = System.Math.Atan2(dy, dx);
                if (d < 0)
                {
                    d = d + 2 * pi;
                }
                xt[1] = xrd + rd * System.Math.Cos(d);
                yt[1] = yrd + rd * System.Math.Sin(d);
                indSide = indCir;
                // Arc_3Pnt overwrites rd, xrd and yrd and fills xr, yr; the loop below reads
                // xr[0..nArc] as the chords of the new arc.
                Arc_3Pnt(xt, yt, out rd, out xrd, out yrd, out nArc, ref xr, ref yr, ref indSide);
                indCir = indSide;
                // Every chord of every entity except m, including the line picked above, is tested
                // against every chord of the new arc. The crossing wins that is nearest xt[0] in
                // straight-line distance, and n1 is set to the index of the end of the arc chord
                // it lies on.
                dt1 = 9999999.9;
                n1 = 0;
                for (i = 1; i <= kLine; i++)
                {
                    if (i != m)
                    {
                        j = k1[i];
                        k = k2[i];
                        for (int n = j + 1; n <= k; n++)
                        {
                            xe1 = x[n - 1];
                            ye1 = y[n - 1];
                            xe2 = x[n];
                            ye2 = y[n];
                            for (int p = 1; p <= nArc; p++)
                            {
                                xu12 = xr[p - 1];
                                yu12 = yr[p - 1];
                                xu21 = xr[p];
                                yu21 = yr[p];
                                indSide = 1;
                                TwoLine(xu12, yu12, xe1, ye1, xu21, yu21, xe2, ye2, out xt1, out yt1, indSide);
                                if (xt1 != 0 || yt1 != 0)
                                {
                                    dx = xt[0] - xt1;
                                    dy = yt[0] - yt1;
                                    dt2 = System.Math.Sqrt(dx * dx + dy * dy);
                                    if (dt2 < dt1)
                                    {
                                        dt1 = dt2;
                                        n1 = p;
                                        xs = xt1;
                                        ys = yt1;
                                    }
                                }
                            }
                        }
                    }
                }
                // The arc is cut at the crossing: the vertex that ends the crossed chord is
                // moved onto the crossing and becomes the last point, and xr[0..n1] is copied out
                // with kp = n1. No crossing leaves n1 = 0, and xp and kp untouched.
                if (n1 > 0)
                {
                    kp = n1;
                    xr[n1] = xs;
                    yr[n1] = ys;
                    for (int n = 0; n <= kp; n++)
                    {
                        xp[n] = xr[n];
                        yp[n] = yr[n];
                    }
                    xs = xp[kp];
                    ys = yp[kp];
                }
            }
            // Without a line candidate, the caller gets the arc result, if there is one.
            if (indMin == 0)
            {
                return;
            }
            // The line is preferred when its end is strictly nearer the cursor than the arc's end;
            // dt0 stays 9999999.9 when no arc exists. The result then becomes a two-point polyline
            // from the old end to the crossing, and the arc outputs go back to 0.
            if (du2 < dt0 && (xu22 != 0 || yu22 != 0))
            {
                kp = 1;
                xp[0] = xu11;
                yp[0] = yu11;
                xp[1] = xu22;
                yp[1] = yu22;
                rd = 0;
                xrd = 0;
                yrd = 0;
                xs = xu22;
                ys = yu22;
            }

        }
        /// <summary>
        /// This function builds an arc of a given radius tangent to two source arcs.
        /// </summary>
        /// <param name="iType">The tangency type: 1 for outer tangency, 2 for inner tangency.</param>
        /// <param name="RadArc">The radius of the new arc.</param>
        /// <param name="Rad1">The radius of the first arc.</param>
        /// <param name="xc1">The x coordinate of the first arc's center.</param>
        /// <param name="yc1">The y coordinate of the first arc's center.</param>
        /// <param name="Rad2">The radius of the second arc.</param>
        /// <param name="xc2">The x coordinate of the second arc's center.</param>
        /// <param name="yc2">The y coordinate of the second arc's center.</param>
        /// <param name="xArc">The output x coordinate of the new arc's center.</param>
        /// <param name="yArc">The output y coordinate of the new arc's center.</param>
        /// <param name="xh">The output x coordinate of the new arc's tangent point on the first arc.</param>
        /// <param name="yh">The output y coordinate of the new arc's tangent point on the first arc.</param>
        /// <param name="xk">The output x coordinate of the new arc's tangent point on the second arc.</param>
        /// <param name="yk">The output y coordinate of the new arc's tangent point on the second arc.</param>
        public static void ArcTangent(int iType, double RadArc, double Rad1, double xc1, double yc1,
            double Rad2, double xc2, double yc2, out double xArc, out double yArc, out double xh, out double yh,
            out double xk, out double yk)
        {
            const double pi = 3.1415926;
            double dx = 0.0, dy = 0.0, dm = 0.0, d = 0.0, psi = 0.0, phi = 0.0;
            int j = 0, k = 0;
            double dpx = 0.0, dpy = 0.0, pi2 = 0.0;
            double dpx1 = 0.0, dpy1 = 0.0, dpx2 = 0.0, dpy2 = 0.0;
            double delPsi = 0.0, delPhi = 0.0;

            // Every failure path returns with the outputs still 0: centers closer than 0.001, a
            // radius too small for the span, an iType other than 1 or 2, or a loop that runs out
            // without converging.
            pi2 = 2 * pi;
            xArc = 0;
            yArc = 0;
            xh = 0;
            yh = 0;
            xk = 0;
            yk = 0;

            dx = xc2-xc1;
            dy = yc2-yc1;
            dm = System.Math.Sqrt(dx*dx + dy*dy);
            if (dm < 0.001)
            {
                return;
            }
            // phi is the direction from the first center to the second, in [0, 2*pi).
            phi = System.Math.Atan2(dy, dx);
            if (phi < 0)
            {
                phi = phi + pi2;
            }
            if (iType == 1) // outer tangency
            {
                // For outer tangency the new circle must enclose both circles, so its diameter
                // must be at least the span d from the far side of one circle to the far side of
                // the other. With centers 10 apart and radii 1 and 2, d is 13 and RadArc must be
                // at least 6.5.
                d = System.Math.Sqrt(dx*dx + dy*dy) + Rad1 + Rad2;
                if (RadArc < 0.5 * d)
                {
                    return;
                }
                // At exactly that radius, tested by exact equality, the diameter is the span
                // itself. For centers (0, 0) and (10, 0), radii 1 and 2 and RadArc 6.5, the
                // tangent points are (-1, 0) and (12, 0), and the center is their midpoint (5.5,
                // 0).
                if (d == 2 * RadArc)
                {
                    dpx = xc1 - Rad1 * System.Math.Cos(phi);
                    dpy = yc1 - Rad1 * System.Math.Sin(phi);
                    dpx1 = xc2 + Rad2 * System.Math.Cos(phi);
                    dpy1 = yc2 + Rad2 * System.Math.Sin(phi);
                    xh = dpx;
                    yh = dpy;
                    xk = dpx1;
                    yk = dpy1;
                    xArc = 0.5 * (dpx + dpx1);
                    yArc = 0.5 * (dpy + dpy1);
                    return;
                }
                // Otherwise the center is searched for step by step, starting half a radius from
                // the midpoint of the two centers, a quarter turn to the left of the direction
                // phi.
                dx = 0.5 * (xc1 + xc2);
                dy = 0.5 * (yc1 + yc2);
                psi = phi + 0.5 * pi;
                if (psi >= pi2)
                {
                    psi = psi - pi2;
                }
                dpx = dx + 0.5 * RadArc * System.Math.Cos(psi);
                dpy = dy + 0.5 * RadArc * System.Math.Sin(psi);
                // The loop runs Convert.ToInt32(10 * RadArc) + 1 times, and Convert.ToInt32 rounds
                // half to even; for RadArc 6.5 that is 66 passes.
                k = System.Convert.ToInt32(10 * RadArc + 0.000001);
                for (j = 0; j <= k; j++)
                {
                    // Each pass measures, for both circles, the direction from the trial center to
                    // that circle's center (dpx1, dpy1) and the distance from the trial center to
                    // the circle's far side (dpx2, dpy2). The trial is accepted when both
                    // distances agree within 0.002 and their mean is within 0.002 of RadArc.
                    dx = xc1 - dpx;
                    dy = yc1 - dpy;
                    dm = System.Math.Sqrt(dx*dx + dy*dy);
                    // A trial center within 0.001 of either circle's center is neither tested nor
                    // moved, so every later pass does the same and the method returns with zeros.
                    if (!(dm < 0.001))
                    {
                        dpx1 = System.Math.Atan2(dy, dx);
                        if (dpx1 < 0)
                        {
                            dpx1 = dpx1 + pi2;
                        }
                        dpx2 = System.Math.Sqrt(dx*dx + dy*dy) + Rad1;
                        dx = xc2 - dpx;
                        dy = yc2 - dpy;
                        dm = System.Math.Sqrt(dx*dx + dy*dy);
                        if (!(dm < 0.001))
                        {
                            dpy1 = System.Math.Atan2(dy, dx);
                            if (dpy1 < 0)
                            {
                                dpy1 = dpy1 + pi2;
                            }
                            dpy2 = System.Math.Sqrt(dx*dx + dy*dy) + Rad2;
                            delPsi = System.Math.Abs(dpx2 - dpy2);
                            if (delPsi < 0.002)
                            {
                                delPhi = System.Math.Abs(RadArc - 0.5*(dpx2 + dpy2));
                                if (delPhi < 0.002)
                                {
                                    // At convergence each tangent point is the point of its circle
                                    // on the side away from the new center, one radius along the
                                    // direction from the new center through that circle's center.
                                    xh = xc1 + Rad1 * System.Math.Cos(dpx1);
                                    yh = yc1 + Rad1 * System.Math.Sin(dpx1);
                                    xk = xc2 + Rad2 * System.Math.Cos(dpy1);
                                    yk = yc2 + Rad2 * System.Math.Sin(dpy1);
                                    xArc = dpx;
                                    yArc = dpy;
                                    return;
                                }
                                // Until then, the trial moves toward a circle whose far side is
                                // farther than RadArc and away from one whose far side is nearer,
                                // by the difference, and both corrections are applied in the same
                                // pass. For a trial 7 from the first center with Rad1 1 and RadArc
                                // 6.5, it moves 1.5 toward that center.
                                if (dpx2 > RadArc)
                                {
                                    d = dpx2 - RadArc;
                                    dpx += d * System.Math.Cos(dpx1);
                                    dpy += d * System.Math.Sin(dpx1);
                                }
                                if (dpx2 < RadArc)
                                {
                                    d = RadArc - dpx2;
                                    dpx -= d * System.Math.Cos(dpx1);
                                    dpy -= d * System.Math.Sin(dpx1);
                                }
                                if (dpy2 > RadArc)
                                {
                                    d = dpy2 - RadArc;
                                    dpx += d * System.Math.Cos(dpy1);
                                    dpy += d * System.Math.Sin(dpy1);
                                }
                                if (dpy2 < RadArc)
                                {
                                    d = RadArc - dpy2;
                                    dpx -= d * System.Math.Cos(dpy1);
                                    dpy -= d * System.Math.Sin(dpy1);
                                }
                                continue;
                            }
                            // The same two corrections are applied when the two distances differ
                            // by 0.002 or more.
                            if (dpx2 > RadArc)
                            {
                                d = dpx2 - RadArc;
                                dpx += d * System.Math.Cos(dpx1);
                                dpy += d * System.Math.Sin(dpx1);
                            }
                            if (dpx2 < RadArc)
                            {
                                d = RadArc - dpx2;
                                dpx -= d * System.Math.Cos(dpx1);
                                dpy -= d * System.Math.Sin(dpx1);
                            }
                            if (dpy2 > RadArc)
                            {
                                d = dpy2 - RadArc;
                                dpx += d * System.Math.Cos(dpy1);
                                dpy += d * System.Math.Sin(dpy1);
                            }
                            if (dpy2 < RadArc)
                            {
                                d = RadArc - dpy2;
                                dpx -= d * System.Math.Cos(dpy1);
                                dpy -= d * System.Math.Sin(dpy1);
                            }
                            continue;
                        }
                    }
                }
            }
            else if (iType == 2)
            {
                // For inner tangency the new circle touches both circles from outside, so its
                // diameter must be at least the gap d between their facing sides. With centers 10
                // apart and radii 1 and 2, d is 7 and RadArc must be at least 3.5.
                d = System.Math.Sqrt(dx*dx + dy*dy) - Rad1 - Rad2;
                if (RadArc < 0.5 * d)
                {
                    return;
                }
                // At exactly that radius the tangent points are the facing points, (1, 0) and (8,
                // 0) for the example above, and the center is their midpoint (4.5, 0).
                if (d == 2 * RadArc)
                {
                    dpx = xc1 + Rad1 * System.Math.Cos(phi);
                    dpy = yc1 + Rad1 * System.Math.Sin(phi);
                    dpx1 = xc2 - Rad2 * System.Math.Cos(phi);
                    dpy1 = yc2 - Rad2 * System.Math.Sin(phi);
                    xh = dpx;
                    yh = dpy;
                    xk = dpx1;
                    yk = dpy1;
                    xArc = 0.5 * (dpx + dpx1);
                    yArc = 0.5 * (dpy + dpy1);
                    return;
                }
                dx = 0.5 * (xc1 + xc2);
                dy = 0.5 * (yc1 + yc2);
                psi = phi + 0.5 * pi;
                if (psi >= pi2)
                {
                    psi = psi - pi2;
                }
                dpx = dx + 0.5 * RadArc * System.Math.Cos(psi);
                dpy = dy + 0.5 * RadArc * System.Math.Sin(psi);
                k = System.Convert.ToInt32(10 * RadArc + 0.000001);
                for (j = 0; j <= k; j++)
                {
                    dx = xc1 - dpx;
                    dy = yc1 - dpy;
                    dm = System.Math.Sqrt(dx*dx + dy*dy);
                    if (!(dm < 0.001))
                    {
                        dpx1 = System.Math.Atan2(dy, dx);
                        if (dpx1 < 0)
                        {
                            dpx1 = dpx1 + pi2;
                        }
                        // Here dpx2 and dpy2 measure to the near side of each circle, so the
                        // search looks for a center RadArc away from both near sides.
                        dpx2 = System.Math.Sqrt(dx*dx + dy*dy) - Rad1;
                        dx = xc2 - dpx;
                        dy = yc2 - dpy;
                        dm = System.Math.Sqrt(dx*dx + dy*dy);
                        if (!(dm < 0.001))
                        {
                            dpy1 = System.Math.Atan2(dy, dx);
                            if (dpy1 < 0)
                            {
                                dpy1 = dpy1 + pi2;
                            }
                            dpy2 = System.Math.Sqrt(dx*dx + dy*dy) - Rad2;
                            delPsi = System.Math.Abs(dpx2 - dpy2);
                            if (delPsi < 0.002)
                            {
                                delPhi = System.Math.Abs(RadArc - 0.5*(dpx2 + dpy2));
                                if (delPhi < 0.002)
                                {
                                    // The tangent points lie on the side of each circle that faces
                                    // the new center, one radius back from that circle's center
                                    // toward the new center.
                                    xh = xc1 - Rad1 * System.Math.Cos(dpx1);
                                    yh = yc1 - Rad1 * System.Math.Sin(dpx1);
                                    xk = xc2 - Rad2 * System.Math.Cos(dpy1);
                                    yk = yc2 - Rad2 * System.Math.Sin(dpy1);
                                    xArc = dpx;
                                    yArc = dpy;
                                    return;
                                }
                                // The corrections follow the outer case: a trial too far from a
                                // near side moves toward that circle by the excess, and a trial
                                // too close moves away.
                                if (dpx2 > RadArc)
                                {
                                    d = dpx2 - RadArc;
                                    dpx += d * System.Math.Cos(dpx1);
                                    dpy += d * System.Math.Sin(dpx1);
                                }
                                if (dpx2 < RadArc)
                                {
                                    d = RadArc - dpx2;
                                    dpx -= d * System.Math.Cos(dpx1);
                                    dpy -= d * System.Math.Sin(dpx1);
                                }
                                if (dpy2 > RadArc)
                                {
                                    d = dpy2 - RadArc;
                                    dpx += d * System.Math.Cos(dpy1);
                                    dpy += d * System.Math.Sin(dpy1);
                                }
                                if (dpy2 < RadArc)
                                {
                                    d = RadArc - dpy2;
                                    dpx -= d * System.Math.Cos(dpy1);
                                    dpy -= d * System.Math.Sin(dpy1);
                                }
                                continue;
                            }
                            if (dpx2 > RadArc)
                            {
                                d = dpx2 - RadArc;
                                dpx += d * System.Math.Cos(dpx1);
                                dpy += d * System.Math.Sin(dpx1);
                            }
                            if (dpx2 < RadArc)
                            {
                                d = RadArc - dpx2;
                                dpx -= d * System.Math.Cos(dpx1);
                                dpy -= d * System.Math.Sin(dpx1);
                            }
                            if (dpy2 > RadArc)
                            {
                                d = dpy2 - RadArc;
                                dpx += d * System.Math.Cos(dpy1);
                                dpy += d * System.Math.Sin(dpy1);
                            }
                            if (dpy2 < RadArc)
                            {
                                d = RadArc - dpy2;
                                dpx -= d * System.Math.Cos(dpy1);
                                dpy -= d * System.Math.Sin(dpy1);
                            }
                            continue;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// This function finds the coordinates of points at open line ends.
        /// </summary>
        /// <param name="xx">The mouse x coordinate.</param>
        /// <param name="yy">The mouse y coordinate.</param>
        /// <param name="kLine">The number of entities.</param>
        /// <param name="k1">An integer array of the index of the first point of each entity.</param>
        /// <param name="k2">An integer array of the index of the last point of each entity.</param>
        /// <param name="x">An array of the points' x locations.</param>
        /// <param name="y">An array of the points' y locations.</param>
        /// <param name="kp">An output index of the last point copied to xp and yp.</param>
        /// <param name="xp">An output array of the points' x locations.</param>
        /// <param name="yp">An output array of the points' y locations.</param>
        /// <param name="indLine">An output index of the nearest line's order of creation.</param>
        /// <param name="nInd">An output index in xp and yp of the line end closest to the mouse.</param>
        public static void FindEndLine(double xx, double yy, int kLine,
            ref int[] k1, ref int[] k2,
            ref double[] x, ref double[] y,
            out int kp, ref double[] xp, ref double[] yp, out int indLine,
            out int nInd)
        {
            // All outputs start at 0 and stay so when kLine is below 1 or a bound check fails.
            kp = 0;
            indLine = 0;
            nInd = 0;
            int i1 = 0, i2 = 0;
            int j = 0;

            double dx = 0.0, dy = 0.0, d = 0.0, dmin = 0.0;
            int nCt = 999999;

            intArray(k1, ref nCt);
            intArray(k2, ref nCt);
            if (kLine > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array FindEndLine");
                return;
            }
            nCt = 999999;
            // k2[kLine] is taken as the highest point index read, so it must fit x, y, xp and yp.
            j = k2[kLine];
            doubleArray(x, ref nCt);
            doubleArray(y, ref nCt);
            doubleArray(xp, ref nCt);
            doubleArray(yp, ref nCt);
            if (j > nCt)
            {
                System.Windows.Forms.MessageBox.Show("Index array FindEndLine");
                return;
            }
            j = 0;
            dmin = 9999999.9;
            // The first and last points of every entity, line or arc, are candidates, and the code
            // does not check whether an end meets another entity. Because the comparison is
            // strict, a tie keeps the earlier entity.
            for (int i = 1; i <= kLine; i++)
            {
                i1 = k1[i];
                i2 = k2[i];
                dx = x[i1] - xx;
                dy = y[i1] - yy;
                d = System.Math.Sqrt(dx * dx + dy * dy);
                if (dmin > d)
                {
                    dmin = d;
                    j = i;
                }
                dx = x[i2] - xx;
                dy = y[i2] - yy;
                d = System.Math.Sqrt(dx * dx + dy * dy);
                if (dmin > d)
                {
                    dmin = d;
                    j = i;
                }
            }
            if (j > 0)
            {
                indLine = j;
                i1 = k1[j];
                i2 = k2[j];
                // The chosen entity's points are copied to xp, yp from index 0, so kp is its point
                // count minus one.
                j = -1;
                for (int i = i1; i <= i2; i++)
                {
                    j++;
                    xp[j] = x[i];
                    yp[j] = y[i];
                }
                kp = j;
                // nInd is the index in xp of the nearer end: 0 for the first point and kp for the
                // last, staying 0 on a tie. For a five-point entity whose last point is nearer,
                // nInd is 4.
                dx = xp[0] - xx;
                dy = yp[0] - yy;
                d = System.Math.Sqrt(dx * dx + dy * dy);
                dx = xp[j] - xx;
                dy = yp[j] - yy;
                dmin = System.Math.Sqrt(dx * dx + dy * dy);
                nInd = 0;
                if (dmin < d)
                {
                    nInd = kp;
                }
            }
        }
    }
}
