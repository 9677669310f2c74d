/*
 * Static plane-geometry routines that work on parallel coordinate arrays. Two of them build
 * triangles along the line from (xh,yh) to (xk,yk) across scattered numbered points with heights.
 * Two clip a polyline against polygons, and the last picks a point and an angle on a polyline.
 * Arrays are indexed from 1 in most places; each triangle is written as four consecutive records,
 * the fourth repeating the first vertex. No fields are used: each method works only on its
 * arguments and locals, with segment crossings from TwoLine and point-in-polygon tests from
 * in_out.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Triangulates along the h–k line inside a border polyline (vertices 0..kBord) from points
        /// 0..kPnt. It finds the border segments crossed by that line, sorts the crossings and
        /// walks a chain of triangles between each pair of crossings. Results go to
        /// nTin/xTin/yTin/zTin from index 1, and kTin is the last index written. nDop collects
        /// point numbers that may not be reused, and nWork/zWork hold the point number and height
        /// matched to each border vertex.
        /// </summary>
        public static void BorderX(double xh, double yh, double xk, double yk, int kBord, double[] xBord, double[] yBord, int kPnt, int[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt, out int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin, int[] nDop, int[] nWork, double[] zWork)
        {
            int i, i1, i2, i4, i5, j, k;
            double x1, x2, x3, y1, y2, y3, z1, z2, e, tr1, tr2, crt1, crt2, xCr1, yCr1, xCr2, yCr2, sCross, a1, a2, b, b1, b2, b3;
            // Slots 1 and 2 hold the current edge, slot 3 the chosen third vertex and slot 4 a
            // copy of slot 1 that closes the triangle record.
            int[] nn = new int[10];
            double[] xx = new double[10];
            double[] yy = new double[10];
            double[] zz = new double[10];
            // The per-crossing arrays are filled from index 1 and hold at most kBord crossings, so
            // kBord+1 entries (at least 20) are enough.
            int[] mmin = new int[Math.Max(20, kBord + 1)];
            double[] xmin = new double[Math.Max(20, kBord + 1)];
            double[] ymin = new double[Math.Max(20, kBord + 1)];
            double[] zmin = new double[Math.Max(20, kBord + 1)];
            int[] mmax = new int[Math.Max(20, kBord + 1)];
            double[] xmax = new double[Math.Max(20, kBord + 1)];
            double[] ymax = new double[Math.Max(20, kBord + 1)];
            double[] zmax = new double[Math.Max(20, kBord + 1)];
            double[] crmin = new double[Math.Max(20, kBord + 1)];
            double[] crmax = new double[Math.Max(20, kBord + 1)];
            double xmi, ymi, xma, yma, dx, dy, ss, s;
            int ke, nt;

            // Set first so that the early return at no crossings reports zero records.
            kTin = 0;
            // The bounding box starts from ±9.9999999e+06, so every coordinate inside that range
            // replaces the start values.
            xmi = 9.9999999e+06;
            ymi = 9.9999999e+06;
            xma = -9.9999999e+06;
            yma = -9.9999999e+06;
            for (i = 0; i <= kPnt; i++)
            {
                if (xPnt[i] < xmi) xmi = xPnt[i];
                if (yPnt[i] < ymi) ymi = yPnt[i];
                if (xPnt[i] > xma) xma = xPnt[i];
                if (yPnt[i] > yma) yma = yPnt[i];
            }
            dx = xma - xmi;
            dy = yma - ymi;
            ss = dx * dy;
            nt = 30;
            // e is the side of a square covering 30 times the average area per point. For example,
            // a 1000 by 1000 box with kPnt = 3000 gives s = 30·1e6/3000 = 10000 and e = 100.
            // Candidates farther than e from an edge end are ignored.
            s = Convert.ToDouble(nt) * ss / Convert.ToDouble(kPnt);
            e = Math.Sqrt(s);

            // Each border vertex takes the number and height of the first point lying within 0.003
            // of it. Vertices with no such point keep whatever nWork/zWork already held.
            for (i = 0; i <= kBord; i++)
            {
                for (j = 0; j <= kPnt; j++)
                {
                    dx = xBord[i] - xPnt[j];
                    dy = yBord[i] - yPnt[j];
                    s = Math.Sqrt(dx * dx + dy * dy);
                    if (s < 0.003)
                    {
                        nWork[i] = nPnt[j];
                        zWork[i] = zPnt[j];
                        break;
                    }
                }
            }

            // TwoLine pairs the border segment (arguments 1-2 and 5-6) with the h–k line
            // (arguments 3-4 and 7-8). A nonzero output counts as a crossing, and the segment's
            // two ends are stored with it under index ke.
            ke = 0;
            for (i = 1; i <= kBord; i++)
            {
                x1 = xBord[i - 1];
                y1 = yBord[i - 1];
                x3 = xBord[i];
                y3 = yBord[i];
                j = 1;
                crt1 = 0;
                crt2 = 0;
                TwoLine(x1, y1, xh, yh, x3, y3, xk, yk, out crt1, out crt2, j);
                if (crt1 != 0 || crt2 != 0)
                {
                    ke++;
                    crmin[ke] = crt1;
                    crmax[ke] = crt2;
                    mmin[ke] = nWork[i - 1];
                    xmin[ke] = xBord[i - 1];
                    ymin[ke] = yBord[i - 1];
                    zmin[ke] = zWork[i - 1];
                    mmax[ke] = nWork[i];
                    xmax[ke] = xBord[i];
                    ymax[ke] = yBord[i];
                    zmax[ke] = zWork[i];
                }
            }
            if (ke == 0) return;

            // An exchange sort orders the crossings by their first output. All ten parallel arrays
            // are swapped together so that each crossing keeps its own segment ends.
            for (i = 1; i < ke; i++)
            {
                i1 = i + 1;
                for (i2 = i1; i2 <= ke; i2++)
                {
                    if (crmin[i] > crmin[i2])
                    {
                        tr1 = crmin[i];
                        tr2 = crmax[i];
                        i4 = mmin[i];
                        x1 = xmin[i];
                        y1 = ymin[i];
                        zz[1] = zmin[i];
                        i5 = mmax[i];
                        x3 = xmax[i];
                        y3 = ymax[i];
                        zz[2] = zmax[i];
                        crmin[i] = crmin[i2];
                        crmax[i] = crmax[i2];
                        mmin[i] = mmin[i2];
                        xmin[i] = xmin[i2];
                        ymin[i] = ymin[i2];
                        zmin[i] = zmin[i2];
                        mmax[i] = mmax[i2];
                        xmax[i] = xmax[i2];
                        ymax[i] = ymax[i2];
                        zmax[i] = zmax[i2];
                        crmin[i2] = tr1;
                        crmax[i2] = tr2;
                        mmin[i2] = i4;
                        xmin[i2] = x1;
                        ymin[i2] = y1;
                        zmin[i2] = zz[1];
                        mmax[i2] = i5;
                        xmax[i2] = x3;
                        ymax[i2] = y3;
                        zmax[i2] = zz[2];
                    }
                }
            }

            // If the crossings spread farther than e, the search radius grows to that spread minus
            // one. For example, e = 100 with crossings at 10 and 250 gives e = 239.
            s = crmin[ke] - crmin[1];
            if (s > e) e = s - 1;
            i4 = 0;
            i5 = 0;
            nt = 0;
            // Crossings are taken in pairs (1,2), (3,4) and so on; with an odd ke the last one is
            // left unused. The border segment of the first crossing in a pair becomes the first
            // triangle edge.
            for (i = 2; i <= ke; i += 2)
            {
                // sCross is the furthest position reached so far. A new edge must cross beyond it
                // for the walk to advance.
                sCross = crmin[i - 1];
                xCr1 = crmin[i - 1];
                yCr1 = crmax[i - 1];
                xCr2 = crmin[i];
                yCr2 = crmax[i];
                nn[1] = mmin[i - 1];
                xx[1] = xmin[i - 1];
                yy[1] = ymin[i - 1];
                zz[1] = zmin[i - 1];
                nn[2] = mmax[i - 1];
                xx[2] = xmax[i - 1];
                yy[2] = ymax[i - 1];
                zz[2] = zmax[i - 1];

                // At most kPnt+1 triangles are made per pair. The walk also stops when no
                // candidate is found or when a new edge reaches the second crossing.
                for (k = 0; k <= kPnt; k++)
                {
                    dx = xx[2] - xx[1];
                    dy = yy[2] - yy[1];
                    a2 = dx * dx + dy * dy;
                    s = 9.9999999e+06;
                    i4 = 2;
                    // The candidate scan skips the following points: those listed in nDop, those
                    // within 0.003 of either edge end, those farther than e from either end, and
                    // those whose links to the edge ends cross the guide line at or before sCross.
                    for (i1 = 0; i1 <= kPnt; i1++)
                    {
                        j = 0;
                        if (nt > 0)
                        {
                            for (i2 = 1; i2 <= nt; i2++)
                            {
                                if (nDop[i2] == nPnt[i1])
                                {
                                    j++;
                                    break;
                                }
                            }
                        }

                        if (j <= 0)
                        {
                            dx = xPnt[i1] - xx[1];
                            dy = yPnt[i1] - yy[1];
                            a1 = dx * dx + dy * dy;
                            b1 = Math.Sqrt(a1);
                            if (!(b1 < 0.003))
                            {
                                dx = xPnt[i1] - xx[2];
                                dy = yPnt[i1] - yy[2];
                                b2 = dx * dx + dy * dy;
                                b = Math.Sqrt(b2);
                                if (!(b < 0.003))
                                {
                                    if (!(b1 > e || b > e))
                                    {
                                        j = 1;
                                        crt1 = 0;
                                        crt2 = 0;
                                        // The guide line for the candidate test runs from
                                        // (xh,yCr1) to (xk,yCr2). It mixes the line's end x values
                                        // with the crossings' y values.
                                        TwoLine(xx[1], yy[1], xh, yCr1, xPnt[i1], yPnt[i1], xk, yCr2, out crt1, out crt2, j);
                                        if (!(crt1 != 0 && crt1 <= sCross))
                                        {
                                            j = 1;
                                            crt1 = 0;
                                            crt2 = 0;
                                            TwoLine(xx[2], yy[2], xh, yCr1, xPnt[i1], yPnt[i1], xk, yCr2, out crt1, out crt2, j);
                                            if (!(crt1 != 0 && crt1 <= sCross))
                                            {
                                                // This is the law of cosines for the angle at the
                                                // candidate, opposite the edge. The smallest cosine
                                                // gives the widest angle. For example, an
                                                // equilateral triangle gives 0.5 and a right angle
                                                // at the candidate gives 0, so the right angle wins.
                                                b3 = (a1 + b2 - a2) / (2.0 * b1 * b);
                                                if (b3 < s)
                                                {
                                                    s = b3;
                                                    i4 = 3;
                                                    nn[i4] = nPnt[i1];
                                                    xx[i4] = xPnt[i1];
                                                    yy[i4] = yPnt[i1];
                                                    zz[i4] = zPnt[i1];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // i4 stays 2 when no point passed the tests, which ends the walk for this
                    // pair.
                    if (i4 < 3) break;

                    // Both ends of the edge just used are added to nDop so that later scans skip
                    // them as candidates.
                    nt = nt + 1;
                    nDop[nt] = nn[1];
                    nt = nt + 1;
                    nDop[nt] = nn[2];
                    // Slot 4 repeats slot 1, so each triangle takes four records with the outline
                    // closed.
                    i4 = 4;
                    nn[i4] = nn[1];
                    xx[i4] = xx[1];
                    yy[i4] = yy[1];
                    zz[i4] = zz[1];

                    for (i1 = 1; i1 <= i4; i1++)
                    {
                        i5 = i5 + 1;
                        nTin[i5] = nn[i1];
                        xTin[i5] = xx[i1];
                        yTin[i5] = yy[i1];
                        zTin[i5] = zz[i1];
                    }

                    // The current edge's ends are saved before nn/xx/yy/zz slots 1 and 2 are
                    // overwritten by the advance below.
                    i1 = nn[1];
                    x1 = xx[1];
                    y1 = yy[1];
                    z1 = zz[1];
                    i2 = nn[2];
                    x2 = xx[2];
                    y2 = yy[2];
                    z2 = zz[2];

                    j = 1;
                    crt1 = 0;
                    crt2 = 0;
                    // The new edge from end 1 to the third vertex is tested against the segment
                    // between the pair's two crossings. A first output at or beyond xCr2 means the
                    // second crossing is reached, and the walk ends.
                    TwoLine(x1, y1, xCr1, yCr1, xx[3], yy[3], xCr2, yCr2, out crt1, out crt2, j);
                    if (crt1 >= xCr2) break;
                    if (crt1 != 0 || crt2 != 0)
                    {
                        // The walk advances only when the crossing lies past sCross. The new edge
                        // is then end 1 plus the third vertex. Otherwise the edge stays unchanged.
                        if (!(crt1 <= sCross))
                        {
                            sCross = crt1;
                            nn[1] = i1;
                            xx[1] = x1;
                            yy[1] = y1;
                            zz[1] = z1;
                            nn[2] = nn[3];
                            xx[2] = xx[3];
                            yy[2] = yy[3];
                            zz[2] = zz[3];
                        }
                    }
                    else
                    {
                        // Only when edge 1–3 does not cross at all is edge 2–3 tried, with the
                        // same rules.
                        j = 1;
                        crt1 = 0;
                        crt2 = 0;
                        TwoLine(x2, y2, xCr1, yCr1, xx[3], yy[3], xCr2, yCr2, out crt1, out crt2, j);
                        if (crt1 >= xCr2) break;
                        if (crt1 != 0 || crt2 != 0)
                        {
                            if (!(crt1 <= sCross))
                            {
                                sCross = crt1;
                                nn[1] = i2;
                                xx[1] = x2;
                                yy[1] = y2;
                                zz[1] = z2;
                                nn[2] = nn[3];
                                xx[2] = xx[3];
                                yy[2] = yy[3];
                                zz[2] = zz[3];
                            }
                        }
                    }
                }
            }
            // i5 counts records, so kTin/4 triangles were written.
            kTin = i5;
        }

        /// <summary>
        /// Builds triangles along the h–k line through points 1..kt, keeping only points within
        /// sDop of both edge ends. It walks from the start toward (xk,yk), restarting up to 100
        /// times from a point shifted past the last crossing, then adds one triangle before the
        /// first. Centroids of the triangles written so far are kept in xcr/ycr to avoid
        /// duplicates. nt/xt/yt/zt are sorted in place, so the caller's arrays come back reordered.
        /// </summary>
        public static void FirstTrex(double xh, double yh, double xk, double yk, int kt, int[] nt, double[] xt, double[] yt, double[] zt, out int ktin, int[] ntin, double[] xtin, double[] ytin, double[] ztin, double sDop, double[] xcr, double[] ycr)
        {
            int a, b, i1, i3, i4, j, j1, js, js2, kFirst, iLow, iHigh, n1, n2;
            double s, x1, y1, ss1, ss2, s1, s2, s3, sMin, sEnd, cosA, shift, tol;
            double xCr1, yCr1, xCr2, yCr2, xc1, yc1, xNext, yNext, xMax, xFirst;
            double xa, ya, za, xb, yb, zb;
            int[] nnt = new int[5];
            double[] xxt = new double[5];
            double[] yyt = new double[5];
            double[] zzt = new double[5];

            xMax = 0;
            yNext = 0;
            xNext = 0;
            yCr2 = 0;
            xCr2 = 0;
            sEnd = 0;
            i4 = 0;
            i3 = 0;
            ktin = 0;
            // The wait cursor is shown during the search and is not reset here.
            Cursor.Current = Cursors.WaitCursor;

            // size starts at 999999 and goes by ref through each array helper. A kt above the
            // returned size shows a message and returns with ktin = 0.
            int size = 999999;
            intArray(nt, ref size);
            doubleArray(xt, ref size);
            doubleArray(yt, ref size);
            doubleArray(zt, ref size);
            if (kt > size)
            {
                MessageBox.Show("Index array FirstTre");
                return;
            }

            // The exchange sort puts points in ascending x, moving number, y and height with each
            // x. The later scans rely on this order for their early breaks and for finding the
            // first point past a shifted x.
            for (a = 1; a < kt; a++)
            {
                int b1 = a + 1;
                for (b = b1; b <= kt; b++)
                {
                    if (xt[a] > xt[b])
                    {
                        int ni1 = nt[a];
                        double xt1 = xt[a], yt1 = yt[a], zt1 = zt[a];
                        nt[a] = nt[b];
                        xt[a] = xt[b];
                        yt[a] = yt[b];
                        zt[a] = zt[b];
                        nt[b] = ni1;
                        xt[b] = xt1;
                        yt[b] = yt1;
                        zt[b] = zt1;
                    }
                }
            }

            // j counts stored centroids, shift grows by 0.1·sDop each pass, and the search starts
            // at the line's start point.
            j = 0;
            xCr1 = xh;
            yCr1 = yh;
            shift = 0;

            for (j1 = 1; j1 <= 100; j1++)
            {
                for (i1 = 1; i1 <= 100; i1++)
                {
                    // For the current crossing point, this finds the nearest point below the
                    // line's start y (slot 1) and the nearest above it (slot 2). Points exactly at
                    // yh are in neither group.
                    ss2 = 9.9999999e+06;
                    ss1 = 9.9999999e+06;
                    for (a = 1; a <= kt; a++)
                    {
                        if (yt[a] < yh)
                        {
                            x1 = xt[a] - xCr1;
                            y1 = yt[a] - yCr1;
                            s = Math.Sqrt(x1 * x1 + y1 * y1);
                            if (s < ss2)
                            {
                                ss2 = s;
                                nnt[1] = nt[a];
                                xxt[1] = xt[a];
                                yyt[1] = yt[a];
                                zzt[1] = zt[a];
                            }
                        }
                        if (yt[a] > yh)
                        {
                            x1 = xt[a] - xCr1;
                            y1 = yt[a] - yCr1;
                            s = Math.Sqrt(x1 * x1 + y1 * y1);
                            if (s < ss1)
                            {
                                ss1 = s;
                                nnt[2] = nt[a];
                                xxt[2] = xt[a];
                                yyt[2] = yt[a];
                                zzt[2] = zt[a];
                            }
                        }
                    }
                    // The previous crossing is kept in xCr2/yCr2 so the loop can stop once the
                    // crossing moves less than 0.1.
                    xCr2 = xCr1;
                    yCr2 = yCr1;
                    js = 0;
                    xCr1 = 0;
                    yCr1 = 0;
                    // This call uses mode 0, unlike the crossing tests elsewhere. Its outputs
                    // become the new crossing, and sEnd is that crossing's distance to the line
                    // end.
                    TwoLine(xh, yh, xxt[1], yyt[1], xk, yk, xxt[2], yyt[2], out xCr1, out yCr1, js);
                    x1 = xk - xCr1;
                    y1 = yk - yCr1;
                    sEnd = Math.Sqrt(x1 * x1 + y1 * y1);
                    x1 = xxt[2] - xxt[1];
                    y1 = yyt[2] - yyt[1];
                    s = Math.Sqrt(x1 * x1 + y1 * y1);
                    // The loop settles either when the straddling pair is closer than sDop or when
                    // the crossing barely moves. At most 100 rounds are run.
                    if (s < sDop) break;
                    x1 = xCr2 - xCr1;
                    y1 = yCr2 - yCr1;
                    s = Math.Sqrt(x1 * x1 + y1 * y1);
                    if (s < 0.1) break;
                }

                // Starting from the straddling edge, each step adds the best third point. At most
                // kt steps are taken.
                for (i1 = 1; i1 <= kt; i1++)
                {
                    i4 = 2;
                    x1 = xxt[2] - xxt[1];
                    y1 = yyt[2] - yyt[1];
                    s1 = x1 * x1 + y1 * y1;
                    sMin = 9.9999999e+06;
                    for (a = 1; a <= kt; a++)
                    {
                        // A candidate must differ in number from both edge ends and lie within
                        // sDop of each.
                        if (nnt[1] != nt[a] && nnt[2] != nt[a])
                        {
                            x1 = xt[a] - xxt[1];
                            y1 = yt[a] - yyt[1];
                            ss1 = Math.Sqrt(x1 * x1 + y1 * y1);
                            x1 = xt[a] - xxt[2];
                            y1 = yt[a] - yyt[2];
                            ss2 = Math.Sqrt(x1 * x1 + y1 * y1);
                            if (!(ss1 > sDop) && !(ss2 > sDop))
                            {
                                js = 1;
                                xCr1 = 0;
                                yCr1 = 0;
                                // If the link from end 1 to the candidate crosses the line, two
                                // cases end the test. A crossing past xk ends the whole candidate
                                // scan. A crossing no nearer the end than sEnd skips this
                                // candidate, so only links that move toward the end are accepted.
                                TwoLine(xh, yh, xxt[1], yyt[1], xk, yk, xt[a], yt[a], out xCr1, out yCr1, js);
                                if (xCr1 != 0 && yCr1 != 0)
                                {
                                    if (xCr1 > xk) break;
                                    x1 = xk - xCr1;
                                    y1 = yk - yCr1;
                                    s = Math.Sqrt(x1 * x1 + y1 * y1);
                                    if (s >= sEnd) continue;
                                }

                                js = 1;
                                xCr2 = 0;
                                yCr2 = 0;
                                TwoLine(xh, yh, xxt[2], yyt[2], xk, yk, xt[a], yt[a], out xCr2, out yCr2, js);
                                if (xCr2 != 0 && yCr2 != 0)
                                {
                                    if (xCr2 > xk) break;
                                    x1 = xk - xCr2;
                                    y1 = yk - yCr2;
                                    s = Math.Sqrt(x1 * x1 + y1 * y1);
                                    if (s >= sEnd) continue;
                                }

                                x1 = xt[a] - xxt[1];
                                y1 = yt[a] - yyt[1];
                                s2 = x1 * x1 + y1 * y1;
                                ss1 = Math.Sqrt(s2);
                                x1 = xt[a] - xxt[2];
                                y1 = yt[a] - yyt[2];
                                s3 = x1 * x1 + y1 * y1;
                                ss2 = Math.Sqrt(s3);
                                // This is the cosine of the angle at the candidate, as in BorderX.
                                // The smallest value, meaning the widest angle, is kept in slot 3.
                                cosA = (s2 + s3 - s1) / (2.0 * ss1 * ss2);
                                if (cosA < sMin)
                                {
                                    sMin = cosA;
                                    i4 = 3;
                                    nnt[i4] = nt[a];
                                    xxt[i4] = xt[a];
                                    yyt[i4] = yt[a];
                                    zzt[i4] = zt[a];
                                }
                            }
                        }
                    }
                    if (i4 < 3) break;
                    if (i4 == 3)
                    {
                        // The centroid identifies the triangle. If it lies within 0.003 of a
                        // stored one, the triangle is not written again and the step is repeated.
                        xc1 = (xxt[1] + xxt[2] + xxt[3]) / 3.0;
                        yc1 = (yyt[1] + yyt[2] + yyt[3]) / 3.0;
                        js2 = 0;
                        if (j > 0)
                        {
                            for (b = 1; b <= j; b++)
                            {
                                x1 = xcr[b] - xc1;
                                y1 = ycr[b] - yc1;
                                s = Math.Sqrt(x1 * x1 + y1 * y1);
                                if (s < 0.003)
                                {
                                    js2++;
                                    break;
                                }
                            }
                        }
                        if (js2 > 0) continue;
                        j++;
                        xcr[j] = xc1;
                        ycr[j] = yc1;
                        // Slot 4 repeats slot 1, and the four records are appended at i3+1..i3+4.
                        i4++;
                        nnt[i4] = nnt[1];
                        xxt[i4] = xxt[1];
                        yyt[i4] = yyt[1];
                        zzt[i4] = zzt[1];
                        for (b = 1; b <= i4; b++)
                        {
                            i3++;
                            ntin[i3] = nnt[b];
                            xtin[i3] = xxt[b];
                            ytin[i3] = yyt[b];
                            ztin[i3] = zzt[b];
                        }
                        // The edge 1–3 is tried first. If it crosses the line, the walk continues
                        // from it with sEnd updated. Otherwise the edge 3–2 is tried. If neither
                        // crosses, the edge stays unchanged.
                        js = 1;
                        xCr1 = 0;
                        yCr1 = 0;
                        TwoLine(xh, yh, xxt[1], yyt[1], xk, yk, xxt[3], yyt[3], out xCr1, out yCr1, js);
                        if (xCr1 != 0 && yCr1 != 0)
                        {
                            x1 = xk - xCr1;
                            y1 = yk - yCr1;
                            sEnd = Math.Sqrt(x1 * x1 + y1 * y1);
                            nnt[2] = nnt[3];
                            xxt[2] = xxt[3];
                            yyt[2] = yyt[3];
                            zzt[2] = zzt[3];
                            continue;
                        }
                        js = 1;
                        xCr2 = 0;
                        yCr2 = 0;
                        TwoLine(xh, yh, xxt[2], yyt[2], xk, yk, xxt[3], yyt[3], out xCr2, out yCr2, js);
                        if (xCr2 != 0 && yCr2 != 0)
                        {
                            x1 = xk - xCr2;
                            y1 = yk - yCr2;
                            sEnd = Math.Sqrt(x1 * x1 + y1 * y1);
                            nnt[1] = nnt[3];
                            xxt[1] = xxt[3];
                            yyt[1] = yyt[3];
                            zzt[1] = zzt[3];
                        }
                    }
                    if (i4 < 3) break;
                }

                // The shift is cumulative. With sDop = 5, passes move 0.5, 1.0, 1.5 and so on past
                // the last crossing. The xCr2 crossing, when set, overrides xCr1.
                shift += 0.1 * sDop;
                if (xCr1 != 0 && yCr1 != 0)
                {
                    xNext = xCr1 + shift;
                    yNext = yCr1;
                }
                if (xCr2 != 0 && yCr2 != 0)
                {
                    xNext = xCr2 + shift;
                    yNext = yCr2;
                }

                // Because of the sort, kFirst is the first point with x beyond xNext. When no
                // point lies beyond it, the passes end.
                kFirst = 0;
                js = 0;
                iLow = 0;
                iHigh = 0;
                for (a = 1; a <= kt; a++)
                {
                    if (xt[a] > xNext) js++;
                    if (js == 1) kFirst = a;
                }
                if (js == 0) break;
                // The first points at or after kFirst below and above yNext form the restart pair.
                // The passes end if either is missing or if their segment does not cross the line.
                for (a = 1; a <= kt; a++)
                {
                    if (a >= kFirst && yt[a] < yNext)
                    {
                        iLow = a;
                        break;
                    }
                }
                for (a = 1; a <= kt; a++)
                {
                    if (a >= kFirst && yt[a] > yNext)
                    {
                        iHigh = a;
                        break;
                    }
                }
                if (iLow == 0 || iHigh == 0) break;
                js = 1;
                xCr1 = 0;
                yCr1 = 0;
                TwoLine(xh, yh, xt[iLow], yt[iLow], xk, yk, xt[iHigh], yt[iHigh], out xCr1, out yCr1, js);
                if (xCr1 == 0 && yCr1 == 0) break;
            }

            // The first two records, the edge of the first triangle written, seed one more
            // triangle on the side toward the line start.
            n1 = ntin[1];
            xa = xtin[1];
            ya = ytin[1];
            za = ztin[1];
            n2 = ntin[2];
            xb = xtin[2];
            yb = ytin[2];
            zb = ztin[2];
            // xMax is the larger x of that edge. Because of the sort, the scan below stops at the
            // first point beyond it.
            if (xa <= xb) xMax = xb;
            if (xa > xb) xMax = xa;
            js = 1;
            xCr1 = 0;
            yCr1 = 0;
            // xFirst is where that edge crosses the line. Candidates must reach the line before
            // it.
            TwoLine(xh, yh, xa, ya, xk, yk, xb, yb, out xCr1, out yCr1, js);
            if (xCr1 != 0 && yCr1 != 0)
            {
                xFirst = xCr1;
                nnt[1] = n1;
                xxt[1] = xa;
                yyt[1] = ya;
                zzt[1] = za;
                nnt[2] = n2;
                xxt[2] = xb;
                yyt[2] = yb;
                zzt[2] = zb;
                i4 = 2;
                x1 = xxt[2] - xxt[1];
                y1 = yyt[2] - yyt[1];
                s1 = x1 * x1 + y1 * y1;
                sMin = 9.9999999e+06;
                for (a = 1; a <= kt; a++)
                {
                    if (xt[a] > xMax) break;
                    if (nnt[1] != nt[a] && nnt[2] != nt[a])
                    {
                        x1 = xt[a] - xxt[1];
                        y1 = yt[a] - yyt[1];
                        ss1 = Math.Sqrt(x1 * x1 + y1 * y1);
                        x1 = xt[a] - xxt[2];
                        y1 = yt[a] - yyt[2];
                        ss2 = Math.Sqrt(x1 * x1 + y1 * y1);
                        if (!(ss1 > sDop) && !(ss2 > sDop))
                        {
                            js = 1;
                            xCr1 = 0;
                            yCr1 = 0;
                            TwoLine(xh, yh, xxt[1], yyt[1], xk, yk, xt[a], yt[a], out xCr1, out yCr1, js);
                            if (xCr1 != 0 && yCr1 != 0)
                            {
                                // A link from end 1 that crosses at or past xFirst skips the
                                // candidate.
                                if (xCr1 >= xFirst) continue;
                                x1 = xt[a] - xxt[1];
                                y1 = yt[a] - yyt[1];
                                s2 = x1 * x1 + y1 * y1;
                                ss1 = Math.Sqrt(s2);
                                x1 = xt[a] - xxt[2];
                                y1 = yt[a] - yyt[2];
                                s3 = x1 * x1 + y1 * y1;
                                ss2 = Math.Sqrt(s3);
                                cosA = (s2 + s3 - s1) / (2.0 * ss1 * ss2);
                                if (cosA < sMin)
                                {
                                    sMin = cosA;
                                    i4 = 3;
                                    nnt[i4] = nt[a];
                                    xxt[i4] = xt[a];
                                    yyt[i4] = yt[a];
                                    zzt[i4] = zt[a];
                                }
                            }
                            // The link from end 2 is tried only while no candidate has been chosen
                            // yet in this scan.
                            if (i4 < 3)
                            {
                                js = 1;
                                xCr2 = 0;
                                yCr2 = 0;
                                TwoLine(xh, yh, xxt[2], yyt[2], xk, yk, xt[a], yt[a], out xCr2, out yCr2, js);
                                if (xCr2 != 0 && yCr2 != 0 && !(xCr2 >= xFirst))
                                {
                                    x1 = xt[a] - xxt[1];
                                    y1 = yt[a] - yyt[1];
                                    s2 = x1 * x1 + y1 * y1;
                                    ss1 = Math.Sqrt(s2);
                                    x1 = xt[a] - xxt[2];
                                    y1 = yt[a] - yyt[2];
                                    s3 = x1 * x1 + y1 * y1;
                                    ss2 = Math.Sqrt(s3);
                                    cosA = (s2 + s3 - s1) / (2.0 * ss1 * ss2);
                                    if (cosA < sMin)
                                    {
                                        sMin = cosA;
                                        i4 = 3;
                                        nnt[i4] = nt[a];
                                        xxt[i4] = xt[a];
                                        yyt[i4] = yt[a];
                                        zzt[i4] = zt[a];
                                    }
                                }
                            }
                        }
                    }
                }
                // When a third vertex was found, the triangle is appended with its closing record,
                // like the others.
                if (i4 == 3)
                {
                    i4++;
                    nnt[i4] = nnt[1];
                    xxt[i4] = xxt[1];
                    yyt[i4] = yyt[1];
                    zzt[i4] = zzt[1];
                    for (b = 1; b <= i4; b++)
                    {
                        i3++;
                        ntin[i3] = nnt[b];
                        xtin[i3] = xxt[b];
                        ytin[i3] = yyt[b];
                        ztin[i3] = zzt[b];
                    }
                }
            }
            // FirstLast receives the records with a tolerance of 0.5. Its count output becomes the
            // final ktin.
            tol = 0.5;
            FirstLast(tol, i3, ntin, xtin, ytin, ztin, out kFirst);
            i3 = kFirst;
            ktin = i3;
        }

        /// <summary>
        /// Clips the polyline xt/yt (points 0..kt) against polygons 1..kPol, whose vertices lie in
        /// x/y from kp1[l] to kp2[l]. With iParam 0, crossings are inserted into the line and the
        /// result goes to xr/yr with kr as its last index. With iParam above 0, the parts whose
        /// segment midpoints lie outside every polygon go to xc/yc as kc runs described by kp, k1
        /// and k2. A negative iParam leaves kc and kr at 0.
        /// </summary>
        public static void Clip_Line(int iParam, int kPol, int[] kp1, int[] kp2, double[] x, double[] y, int kt, double[] xt, double[] yt, out int kc, int[] kp, int[] k1, int[] k2, double[] xc, double[] yc, out int kr, double[] xr, double[] yr)
        {
            int i, i2, mode, kSeg, kOut, kPart, found, k, l, iBeg, iEnd, kPoly, kCross, inside;
            double x1, y1, x2, y2, x3, y3, x4, y4, xCr, yCr, dx, dy, xm, ym, s;

            kOut = 0;
            kc = 0;
            kr = 0;
            int size = 999999;
            intArray(kp1, ref size);
            intArray(kp2, ref size);
            intArray(kp, ref size);
            intArray(k1, ref size);
            intArray(k2, ref size);
            if (kPol > size)
            {
                MessageBox.Show("Index array Clip_line");
                return;
            }
            // kp2[kPol] is the last vertex index of the last polygon. It is checked against the
            // double arrays' size before any copying.
            kPoly = kp2[kPol];
            size = 999999;
            doubleArray(x, ref size);
            doubleArray(y, ref size);
            doubleArray(xt, ref size);
            doubleArray(yt, ref size);
            doubleArray(xc, ref size);
            doubleArray(yc, ref size);
            doubleArray(xr, ref size);
            doubleArray(yr, ref size);
            if (kPoly > size)
            {
                MessageBox.Show("Index array Clip_line");
                return;
            }

            if (iParam == 0)
            {
                found = 0;
                for (l = 1; l <= kPol; l++)
                {
                    // The polygon's vertices are copied into xc/yc from index 0, so xc/yc serve as
                    // scratch in this mode. Only edges between consecutive copied vertices are
                    // tested.
                    iBeg = kp1[l];
                    iEnd = kp2[l];
                    kPoly = -1;
                    for (k = iBeg; k <= iEnd; k++)
                    {
                        kPoly++;
                        xc[kPoly] = x[k];
                        yc[kPoly] = y[k];
                    }
                    // Each pass rebuilds the line in xr/yr: the start point, then for each segment
                    // its crossings followed by its end point.
                    kCross = 0;
                    kOut = 0;
                    xr[kOut] = xt[0];
                    yr[kOut] = yt[0];
                    for (i = 1; i <= kt; i++)
                    {
                        x1 = xt[i - 1];
                        y1 = yt[i - 1];
                        x2 = xt[i];
                        y2 = yt[i];
                        for (i2 = 1; i2 <= kPoly; i2++)
                        {
                            x3 = xc[i2 - 1];
                            y3 = yc[i2 - 1];
                            x4 = xc[i2];
                            y4 = yc[i2];
                            mode = 1;
                            xCr = 0;
                            yCr = 0;
                            // The line segment (arguments 1-2 and 5-6) is crossed with the polygon
                            // edge (arguments 3-4 and 7-8). Only a crossing with both outputs
                            // nonzero counts.
                            TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out xCr, out yCr, mode);
                            if (xCr != 0 && yCr != 0)
                            {
                                kCross++;
                                dx = xt[i] - xCr;
                                dy = yt[i] - yCr;
                                s = Math.Sqrt(dx * dx + dy * dy);
                                // A crossing within 0.003 of the segment end is not added, because
                                // the end point follows anyway. It also stops the edge scan for
                                // that segment.
                                if (s < 0.003) break;
                                kOut++;
                                xr[kOut] = xCr;
                                yr[kOut] = yCr;
                            }
                        }
                        kOut++;
                        xr[kOut] = xt[i];
                        yr[kOut] = yt[i];
                    }
                    // The line with crossings inserted replaces xt/yt, so the caller's arrays
                    // change. The next polygon is then clipped against the longer line. kt changes
                    // only locally.
                    if (kCross > 0)
                    {
                        found++;
                        kt = kOut;
                        for (i = 0; i <= kOut; i++)
                        {
                            xt[i] = xr[i];
                            yt[i] = yr[i];
                        }
                    }
                    // With no crossing, a line with any vertex inside the polygon is copied whole
                    // to xr/yr. The polygon loop then stops and later polygons are not tested.
                    if (kCross == 0)
                    {
                        inside = 0;
                        for (i = 0; i <= kt; i++)
                        {
                            mode = in_out(kPoly, ref xc, ref yc, xt[i], yt[i]);
                            if (mode > 0)
                            {
                                inside++;
                                break;
                            }
                        }
                        if (inside > 0)
                        {
                            found++;
                            kOut = kt;
                            for (i = 0; i <= kOut; i++)
                            {
                                xr[i] = xt[i];
                                yr[i] = yt[i];
                            }
                            break;
                        }
                    }
                }
                // With no polygon crossed or containing the line, kr stays 0.
                if (found == 0) return;
                // Points within 0.003 of the last kept point are dropped. For example, points at x
                // = 0, 0.001 and 1 keep 0 and 1, so kr = 1.
                i2 = 0;
                for (i = 1; i <= kOut; i++)
                {
                    dx = xr[i] - xr[i2];
                    dy = yr[i] - yr[i2];
                    s = Math.Sqrt(dx * dx + dy * dy);
                    if (!(s < 0.003))
                    {
                        i2++;
                        xr[i2] = xr[i];
                        yr[i2] = yr[i];
                    }
                }
                kr = i2;
            }

            if (iParam > 0)
            {
                kPart = 0;
                kSeg = 0;
                kOut = 0;
                for (i = 1; i <= kt; i++)
                {
                    // The midpoint of each segment decides whether the segment is kept. xr/yr hold
                    // the polygon's vertices as scratch here.
                    xm = 0.5 * (xt[i - 1] + xt[i]);
                    ym = 0.5 * (yt[i - 1] + yt[i]);
                    found = 0;
                    for (l = 1; l <= kPol; l++)
                    {
                        iBeg = kp1[l];
                        iEnd = kp2[l];
                        kPoly = -1;
                        for (k = iBeg; k <= iEnd; k++)
                        {
                            kPoly++;
                            xr[kPoly] = x[k];
                            yr[kPoly] = y[k];
                        }
                        mode = in_out(kPoly, ref xr, ref yr, xm, ym);
                        if (mode > 0)
                        {
                            found++;
                            break;
                        }
                    }
                    // A midpoint inside any polygon ends the current run and stores its vertex
                    // count in kp.
                    if (found > 0)
                    {
                        if (kSeg > 0)
                        {
                            kPart++;
                            kp[kPart] = kSeg;
                            kSeg = 0;
                        }
                    }
                    else if (kSeg == 0)
                    {
                        // A new run stores both ends of its first segment. Later segments in the
                        // same run add only their end point, so the runs are stored one after
                        // another in xc/yc from index 1.
                        kSeg++;
                        kOut++;
                        xc[kOut] = xt[i - 1];
                        yc[kOut] = yt[i - 1];
                        kSeg++;
                        kOut++;
                        xc[kOut] = xt[i];
                        yc[kOut] = yt[i];
                    }
                    else if (kSeg > 0)
                    {
                        kSeg++;
                        kOut++;
                        xc[kOut] = xt[i];
                        yc[kOut] = yt[i];
                    }
                }
                // Fewer than two stored points leaves kc at 0.
                if (kOut < 2) return;
                if (kSeg > 0)
                {
                    kPart++;
                    kp[kPart] = kSeg;
                }
                // When the line closes on itself (first and last stored points within 0.003) and
                // more than one run exists, the first run is joined onto the end of the last.
                dx = xc[1] - xc[kOut];
                dy = yc[1] - yc[kOut];
                s = Math.Sqrt(dx * dx + dy * dy);
                if (s < 0.003 && kPart > 1)
                {
                    // The first run's vertices 2..kp[1] are appended after the last run, skipping
                    // the shared point. The arrays are then shifted left past the first run. For
                    // example, kp = 3,2,4 (9 points) becomes 2,6 over 8 points.
                    found = kp[1];
                    kSeg = kp[kPart];
                    for (i = 2; i <= found; i++)
                    {
                        kSeg++;
                        kOut++;
                        xc[kOut] = xc[i];
                        yc[kOut] = yc[i];
                    }
                    kp[kPart] = kSeg;
                    mode = found + 1;
                    i2 = 0;
                    for (i = mode; i <= kOut; i++)
                    {
                        i2++;
                        xc[i2] = xc[i];
                        yc[i2] = yc[i];
                    }
                    kOut = i2;
                    i2 = 0;
                    for (i = 2; i <= kPart; i++)
                    {
                        i2++;
                        kp[i2] = kp[i];
                    }
                    kPart = i2;
                }
                // k1/k2 give each run's first and last index in xc/yc. For example, kp = 2,6 gives
                // runs 1..2 and 3..8.
                kc = kPart;
                if (kPart > 0)
                {
                    k1[1] = 1;
                    k2[1] = kp[1];
                    if (kPart > 1)
                    {
                        for (i = 2; i <= kPart; i++)
                        {
                            k1[i] = k2[i - 1] + 1;
                            k2[i] = k2[i - 1] + kp[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the parts of the polyline xt/yt whose segment midpoints in_out reports inside the
        /// single polygon x/y with k. It stores them in xc/yc from index 1 as kc runs with vertex
        /// counts in kp and index ranges in k1/k2. Unlike Clip_Line, the ends of a closed line are
        /// not joined.
        /// </summary>
        public static void ContourClip(int k, double[] x, double[] y, int kt, double[] xt, double[] yt, out int kc, int[] kp, int[] k1, int[] k2, double[] xc, double[] yc)
        {
            kc = 0;
            int i, inside, kSeg, kOut, kPart;
            double xm, ym;
            // The polygon's size, then the polyline's, is checked against the size returned by the
            // helpers. A message and return leave kc at 0.
            int size = 999999;
            doubleArray(x, ref size);
            doubleArray(y, ref size);
            if (k > size)
            {
                MessageBox.Show("Index array ContourClip");
                return;
            }
            size = 999999;
            doubleArray(xt, ref size);
            doubleArray(yt, ref size);
            doubleArray(xc, ref size);
            doubleArray(yc, ref size);
            if (kt > size)
            {
                MessageBox.Show("Index array ContourClip");
                return;
            }
            // The run count is checked against the int arrays' size each time a run is closed.
            size = 999999;
            intArray(k1, ref size);
            intArray(k2, ref size);
            intArray(kp, ref size);

            kPart = 0;
            kSeg = 0;
            kOut = 0;
            for (i = 1; i <= kt; i++)
            {
                xm = 0.5 * (xt[i - 1] + xt[i]);
                ym = 0.5 * (yt[i - 1] + yt[i]);
                // A zero result marks the midpoint as outside. That segment is dropped and any
                // open run is closed.
                inside = in_out(k, ref x, ref y, xm, ym);
                if (inside == 0)
                {
                    if (kSeg > 0)
                    {
                        kPart++;
                        if (kPart > size)
                        {
                            MessageBox.Show("Index array ContourClip");
                            return;
                        }
                        kp[kPart] = kSeg;
                        kSeg = 0;
                    }
                }
                else if (kSeg == 0)
                {
                    // A new run stores both ends of its first segment. Later segments add only
                    // their end, as in Clip_Line.
                    kSeg++;
                    kOut++;
                    xc[kOut] = xt[i - 1];
                    yc[kOut] = yt[i - 1];
                    kSeg++;
                    kOut++;
                    xc[kOut] = xt[i];
                    yc[kOut] = yt[i];
                }
                else if (kSeg > 0)
                {
                    kSeg++;
                    kOut++;
                    xc[kOut] = xt[i];
                    yc[kOut] = yt[i];
                }
            }
            // Fewer than two stored points leaves kc at 0.
            if (kOut < 2) return;
            if (kSeg > 0)
            {
                kPart++;
                if (kPart > size)
                {
                    MessageBox.Show("Index array ContourClip");
                    return;
                }
                kp[kPart] = kSeg;
            }
            // k1/k2 are built as in Clip_Line. For example, kp = 4,3 gives runs 1..4 and 5..7.
            kc = kPart;
            if (kPart > 0)
            {
                k1[1] = 1;
                k2[1] = kp[1];
                if (kPart > 1)
                {
                    for (i = 2; i <= kPart; i++)
                    {
                        k1[i] = k2[i - 1] + 1;
                        k2[i] = k2[i - 1] + kp[i];
                    }
                }
            }
        }

        /// <summary>
        /// Picks the three-point window of xs/ys whose middle point DistPnt finds closest to its
        /// chord. It returns the chord's midpoint in xins/yins, its direction in angle and its end
        /// indices in j1/j2. If no window qualifies, all outputs stay 0.
        /// </summary>
        public static void CoordInscr(int ks, double[] xs, double[] ys, out double xins, out double yins, out double angle, out int j1, out int j2)
        {
            int i, i2, jStart, jEnd, jMid, step, found, kBest, lBest;
            double dx, dy, sMin, dist;
            // Pi is kept to seven decimals here and is used only to make negative angles positive.
            double pi = 3.1415926;
            xins = 0;
            yins = 0;
            angle = 0;
            j1 = 0;
            j2 = 0;
            double xp, yp;
            int size = 999999;
            doubleArray(xs, ref size);
            doubleArray(ys, ref size);
            if (ks > size)
            {
                MessageBox.Show("Index array CoordInscr");
                return;
            }
            sMin = 9.9999999e+06;
            jStart = 1;
            jEnd = 3;
            step = 2;
            kBest = 0;
            lBest = 0;
            // Windows run from jStart = 2 upward with jEnd = jStart + 2 and jMid in between, and
            // stop once jEnd reaches ks. For example, ks = 6 tests windows 2..4 and 3..5.
            for (i2 = 1; i2 <= ks; i2++)
            {
                jStart++;
                jEnd = jStart + step;
                if (jEnd >= ks) break;
                jMid = (jStart + jEnd) / 2;
                for (i = jStart; i <= jEnd; i++)
                {
                    // A window counts only when DistPnt's found output is positive. The smallest
                    // distance wins, so the straightest stretch is chosen.
                    DistPnt(xs[jMid], ys[jMid], xs[jStart], ys[jStart], xs[jEnd], ys[jEnd], out dist, out found, out xp, out yp);
                    if (found > 0 && sMin > dist)
                    {
                        sMin = dist;
                        kBest = jStart;
                        lBest = jEnd;
                    }
                }
            }
            if (lBest > kBest)
            {
                dx = xs[lBest] - xs[kBest];
                dy = ys[lBest] - ys[kBest];
                // Atan2 gives the chord direction in (−π, π]. Negative angles get a full turn
                // added, so the result is non-negative.
                angle = Math.Atan2(dy, dx);
                if (angle < 0) angle = angle + 2.0 * pi;
                xins = 0.5 * (xs[kBest] + xs[lBest]);
                yins = 0.5 * (ys[kBest] + ys[lBest]);
                j1 = kBest;
                j2 = lBest;
            }
        }
    }
}
