/*
 * Splits scattered survey points into a grid of rectangular cells and builds triangles along each
 * interior grid line, gathering them into one shared list that is read back in groups of four
 * entries. TreSquare chooses step lengths so that no grid line passes within 0.003 of a point and
 * cells are not over full. For every horizontal line it takes the points of the two adjoining rows
 * and hands them to BorderX or FirstTrex, depending on kBord. For every vertical line it does the
 * same with the adjoining columns and FirstTrey. FirstTrey walks up the vertical segment, picking
 * for each base edge the point that sees it under the widest angle, and checks new triangles
 * against earlier ones that cross the segment. The horizontal pass must run first because
 * FirstTrey reads its triangles from the shared output arrays.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Point inputs are read from index 0 to kPnt, while every output array is filled from
        /// index 1. kPntIn is the wanted number of points per cell and (x1,y1)-(x2,y2) the extent.
        /// Returns the grid line counts kxAxis and kyAxis, kSqu (non-empty cells) and ktin
        /// (collected triangle entries). On an early return after a message box, the counts keep
        /// whatever was set so far.
        /// </summary>
        public static void TreSquare(int kPntIn, double x1, double y1, double x2, double y2, int kPnt, int[] npn, double[] xpn,
          double[] ypn, double[] zpn, out int kxAxis, double[] xAxis, double[] yax1, double[] yax2,
          out int kyAxis, double[] yAxis, double[] xax1, double[] xax2, out int kSqu, double[] sqPntx1,
          double[] sqPnty1, double[] sqPntx2, double[] sqPnty2, int[] sqPntk1, int[] sqPntk2, int[] sqPntkt,
          int[] sqPntnt, double[] sqPntx, double[] sqPnty, double[] sqPntz, out int ktin, int[] tPntnt,
          double[] tPntx, double[] tPnty, double[] tPntz, int[] ntr, double[] xtr, double[] ytr, double[] ztr,
          int[] nt, double[] xt, double[] yt, double[] zt, double[] tPntxc, double[] tPntyc, int[] nth,
          double[] xth, double[] yth, double[] zth, int kBord, double[] xBord, double[] yBord, int[] nw1,
          int[] nw2)
        {
            int i, j, k, L, m, n, r1, r2, ks, k8, k9, kt, ll, ktr;
            double or, xk, yk, sHx, sHy, sHs, dstr, lx, ly, dx, dy;
            int k5 = 0, k6 = 0, k7 = 0;
            ktin = 0;
            kxAxis = 0;
            kyAxis = 0;
            kSqu = 0;
            kt = 0;
            ktr = 0;
            // The wait cursor is set here and is not reset anywhere in this method.
            Cursor.Current = Cursors.WaitCursor;
            // kk starts high and is passed by reference through the helper for each point buffer,
            // then serves as the largest index allowed; a kPnt above it aborts with all counts
            // zero.
            int kk = 999999;
            intArray(npn, ref kk);
            doubleArray(xpn, ref kk);
            doubleArray(ypn, ref kk);
            doubleArray(zpn, ref kk);

            if (kPnt > kk)
            {
                MessageBox.Show("Index array TreSquare");
                return;
            }

            // The bound is computed again over the triangle buffers; kt is checked against it for
            // every entry appended in the line passes.
            kk = 999999;
            intArray(tPntnt, ref kk);
            doubleArray(tPntx, ref kk);
            doubleArray(tPnty, ref kk);
            doubleArray(tPntz, ref kk);
            intArray(ntr, ref kk);
            doubleArray(xtr, ref kk);
            doubleArray(ytr, ref kk);
            doubleArray(ztr, ref kk);
            intArray(nt, ref kk);
            doubleArray(xt, ref kk);
            doubleArray(yt, ref kk);
            doubleArray(zt, ref kk);
            intArray(nth, ref kk);
            doubleArray(xth, ref kk);
            doubleArray(yth, ref kk);
            doubleArray(zth, ref kk);
            doubleArray(tPntxc, ref kk);
            doubleArray(tPntyc, ref kk);

            L = 0; xk = 0; or = 0; yk = 0; sHx = 0d; sHy = 0d; sHs = 0d; lx = 0;
            // The extents are taken before the 0.1 widening on each side. The widening keeps a
            // point lying on the given bounds inside the first cell, whose left and lower edges
            // are exclusive.
            dx = x2 - x1; dy = y2 - y1;
            x1 = x1 - 0.1; y1 = y1 - 0.1; x2 = x2 + 0.1; y2 = y2 + 0.1;

            // Both branches start the two steps at half the longer widened side: for a 100.2 by
            // 50.2 box, lx ≈ 1.996, sHx = 50.1 and yk = 1.996·25.1 ≈ 50.1.
            if (dx >= dy)
            {
                lx = (x2 - x1) / (y2 - y1);
                sHx = 0.5d * (x2 - x1);
                yk = lx * 0.5d * (y2 - y1);
            }
            if (dx < dy)
            {
                lx = (y2 - y1) / (x2 - x1);
                yk = 0.5d * (y2 - y1);
                sHx = lx * 0.5d * (x2 - x1);
            }

            // With fewer points than wanted per cell, both steps are set directly to the larger
            // half side, which gives the same start as above.
            if (kPnt < kPntIn)
            {
                xk = 0.5d * (x2 - x1); yk = 0.5d * (y2 - y1);
                if (xk <= yk)
                {
                    sHx = yk; yk = yk;
                }
                if (xk > yk)
                {
                    sHx = xk; yk = xk;
                }
            }

            // Each pass tries one pair of steps. It nudges them off the points, lays out columns
            // and rows, fills the cells, and shrinks both steps by 5 if the cells are too full.
            // After 500 passes, or once a step is 5 or less, the last layout stands.
            for (k5 = 1; k5 <= 500; k5++)
            {
                // Pre-decrementing by 0.001 makes the first trial use sHx unchanged. Each later
                // trial adds 0.001 until no line x1 + n·sHx up to x2 lies within 0.003 of any
                // point's x. For example, if 50.100 hits a point, 50.101, 50.102 and so on are
                // tried, up to 5000 times.
                sHx = sHx - 0.001;
                for (i = 1; i <= 5000; i++)
                {
                    dstr = x1; sHx = sHx + 0.001; m = 0;
                    for (n = 1; n <= 5000; n++)
                    {
                        dstr = dstr + sHx;
                        if (dstr > x2) break;
                        k6 = 0;
                        for (j = 0; j <= kPnt; j++)
                        {
                            dx = dstr - xpn[j];
                            if (Math.Abs(dx) < 0.003)
                            {
                                k6 = k6 + 1; break;
                            }
                        }
                        if (k6 > 0)
                        { m = m + 1; break; }
                    }
                    if (m == 0) break;
                }

                // Columns are counted from x1 with step sHx: column i spans (x1+(i−1)·sHx,
                // x1+i·sHx]. Counting stops at the first column holding no point, so r1 is the
                // number of leading non-empty columns.
                kxAxis = 0; r1 = 0;
                ly = x1 - sHx; dstr = x1;
                for (i = 1; i <= 50000; i++)
                {
                    ly = ly + sHx; dstr = dstr + sHx;
                    if (i > 1)
                    {
                        if (ly < x2)
                        {
                            dx = x2 - ly;
                            if (dx > 0.2 * sHx)
                            {
                                kxAxis = kxAxis + 1;
                                xAxis[kxAxis] = ly; yax1[kxAxis] = y1; yax2[kxAxis] = y2;
                            }
                        }
                    }

                    k6 = 0;
                    for (j = 0; j <= kPnt; j++)
                    {
                        if (xpn[j] > ly)
                        {
                            if (xpn[j] <= dstr)
                            {
                                k6++; break;
                            }
                        }
                    }
                    if (k6 == 0) break;
                    r1 = r1 + 1;
                }
                // A single column yields no interior line, so one vertical line is put at the
                // middle of the extent. It is moved right in 0.001 steps until it is at least
                // 0.003 from every point's x.
                if (r1 == 1)
                {
                    or = 0.5d * (x1 + x2); or = or - 0.001;
                    for (i = 1; i <= 5000; i++)
                    {
                        or = or + 0.001; m = 0;
                        for (j = 0; j <= kPnt; j++)
                        {
                            dx = or - xpn[j];
                            if (Math.Abs(dx) < 0.003)
                            { m++; break; }
                        }
                        if (m == 0) break;
                    }
                    kxAxis = 1;
                    xAxis[kxAxis] = or; yax1[kxAxis] = y1; yax2[kxAxis] = y2;
                }

                // The same nudging, row counting and single-row fallback follow for y, with yk as
                // the row step and xk as the running lower edge of a row.
                yk = yk - 0.001;
                for (i = 1; i <= 5000; i++)
                {
                    dstr = y1; yk = yk + 0.001; m = 0;
                    for (n = 1; n <= 5000; n++)
                    {
                        dstr = dstr + yk;
                        if (dstr > y2) break;
                        k6 = 0;
                        for (j = 0; j <= kPnt; j++)
                        {
                            dy = dstr - ypn[j];
                            if (Math.Abs(dy) < 0.003)
                            { k6 = k6 + 1; break; }
                        }
                        if (k6 > 0) { m = m + 1; break; }
                    }
                    if (m == 0) break;
                }

                kyAxis = 0; r2 = 0; xk = y1 - yk; dstr = y1;
                for (i = 1; i <= 50000; i++)
                {
                    xk = xk + yk; dstr = dstr + yk;
                    if (i > 1)
                    {
                        if (xk < y2)
                        {
                            dy = y2 - xk;
                            if (dy > 0.2 * yk)
                            {
                                kyAxis = kyAxis + 1;
                                yAxis[kyAxis] = xk; xax1[kyAxis] = x1; xax2[kyAxis] = x2;
                            }
                        }
                    }

                    k6 = 0;
                    for (j = 0; j <= kPnt; j++)
                    {
                        if (ypn[j] > xk)
                        {
                            if (ypn[j] <= dstr)
                            {
                                k6++; break;
                            }
                        }
                    }
                    if (k6 == 0) break;
                    r2 = r2 + 1;
                }
                if (r2 == 1)
                {
                    or = 0.5d * (y1 + y2); or = or - 0.001;
                    for (i = 1; i <= 5000; i++)
                    {
                        or = or + 0.001; m = 0;
                        for (j = 0; j <= kPnt; j++)
                        {
                            dy = or - ypn[j];
                            if (Math.Abs(dy) < 0.003) { m++; break; }
                        }
                        if (m == 0) break;
                    }
                    kyAxis = 1; yAxis[kyAxis] = or; xax1[kyAxis] = x1; xax2[kyAxis] = x2;
                }

                // Lays out r2 rows of r1 cells, row by row, with lower-left corners in
                // sqPntx1/sqPnty1 and upper-right corners in sqPntx2/sqPnty2. Because whole steps
                // are used, the last column or row can reach past the widened extent.
                k7 = 0; xk = y1 - yk; dstr = y1;
                for (k = 1; k <= r2; k++)
                {
                    xk = xk + yk; dstr = dstr + yk; ly = x1 - sHx; dx = x1;
                    for (k8 = 1; k8 <= r1; k8++)
                    {
                        ly = ly + sHx; dx = dx + sHx; k7 = k7 + 1; sqPntx1[k7] = ly; sqPnty1[k7] = xk;
                        sqPntx2[k7] = dx; sqPnty2[k7] = dstr;
                    }
                }

                // Each cell takes the points with x in (left, right] and y in (lower, upper],
                // appended to sqPntnt..sqPntz in cell order. Empty cells are dropped by moving
                // each kept cell's bounds and count down to index L. Doing this in place works
                // because L never exceeds k.
                r1 = 0; L = 0;
                for (k = 1; k <= k7; k++)
                {
                    ly = sqPntx1[k]; xk = sqPnty1[k]; dx = sqPntx2[k]; dstr = sqPnty2[k];
                    k6 = 0;
                    for (k8 = 0; k8 <= kPnt; k8++)
                    {
                        if (xpn[k8] > ly)
                        {
                            if (xpn[k8] <= dx)
                            {
                                if (ypn[k8] > xk)
                                {
                                    if (ypn[k8] <= dstr)
                                    {
                                        k6++; r1++; sqPntnt[r1] = npn[k8]; sqPntx[r1] = xpn[k8]; sqPnty[r1] = ypn[k8];
                                        sqPntz[r1] = zpn[k8];
                                    }
                                }
                            }
                        }
                    }
                    if (k6 > 0)
                    {
                        L = L + 1; sqPntkt[L] = k6; sqPntx1[L] = ly; sqPnty1[L] = xk;
                        sqPntx2[L] = dx; sqPnty2[L] = dstr;
                    }
                }

                // k6 sums the points in kept cells, and k9 counts cells holding more than twice
                // kPntIn. With kPntIn = 10 and counts 12, 8, 30 and 6, the integer average 56/4 =
                // 14 exceeds 10 and the 30-point cell exceeds 20, so either rule forces smaller
                // steps.
                k6 = 0; k9 = 0;
                for (k = 1; k <= L; k++)
                {
                    k6 = k6 + sqPntkt[k];
                    if (sqPntkt[k] > (2 * kPntIn)) k9++;
                }
                r1 = k6 / L;
                // Both steps shrink together by 5 and the pass repeats. If either step is already
                // 5 or less, the current layout is kept even though cells are still over full.
                if (k9 > 0)
                {
                    if (sHx <= 5 || yk <= 5) break;
                    sHx = sHx - 5; yk = yk - 5;
                    continue;
                }
                if (r1 > kPntIn)
                {
                    if (sHx <= 5 || yk <= 5) break;
                    sHx = sHx - 5; yk = yk - 5;
                    continue;
                }
                if (r1 <= kPntIn) break;
            }

            // sqPntk1/sqPntk2 hold each kept cell's first and last index in the collected points:
            // counts 3 and 5 give ranges 1..3 and 4..8.
            sqPntk1[1] = 1; sqPntk2[1] = sqPntkt[1];
            if (L > 1)
            {
                for (k = 2; k <= L; k++)
                {
                    sqPntk1[k] = sqPntk2[k - 1] + 1; sqPntk2[k] = sqPntk2[k - 1] + sqPntkt[k];
                }
            }

            // sHs, twice the larger step, is passed to FirstTrex and FirstTrey, where FirstTrey
            // uses it as the longest allowed distance between vertices. It must be taken here,
            // because sHx and yk are reused as scratch values in the line passes below.
            if (sHx >= yk) { sHs = 2 * sHx; }
            if (sHx < yk) { sHs = 2 * yk; }

            // Horizontal pass: for each y grid line, every cell whose lower or upper edge lies on
            // it within 0.003 supplies its points to nt..zt. That gathers the two rows touching
            // the line, which are then triangulated along the segment from x1 to x2. A result
            // longer than three entries is appended to the tPnt arrays.
            for (ll = 1; ll <= kyAxis; ll++)
            {
                ly = xax1[ll]; dstr = xax2[ll]; xk = yAxis[ll]; yk = yAxis[ll]; r2 = 0;
                for (k = 1; k <= L; k++)
                {
                    sHx = sqPnty1[k] - xk; sHy = sqPnty2[k] - yk;
                    if (Math.Abs(sHx) <= 0.003 || Math.Abs(sHy) <= 0.003)
                    {
                        k8 = sqPntk1[k]; k9 = sqPntk2[k];
                        for (j = k8; j <= k9; j++)
                        {
                            r2++; nt[r2] = sqPntnt[j]; xt[r2] = sqPntx[j]; yt[r2] = sqPnty[j]; zt[r2] = sqPntz[j];
                        }
                    }
                }

                // BorderX runs when kBord border points are given and FirstTrex when kBord is
                // zero. With a negative kBord neither runs, and ktr keeps its previous value.
                if (kBord > 0)
                {
                    BorderX(ly, xk, dstr, yk, kBord, xBord, yBord, r2, nt, xt,
                    yt, zt, out ktr, ntr, xtr, ytr, ztr, nw1, nw2, tPntyc);
                }
                if (kBord == 0)
                {
                    FirstTrex(ly, xk, dstr, yk, r2, nt, xt, yt, zt, out ktr, ntr, xtr, ytr, ztr, sHs,
                    tPntxc, tPntyc);
                }

                if (ktr > 3)
                {
                    for (k = 1; k <= ktr; k++)
                    {
                        kt = kt + 1;

                        // A return here leaves ktin and kSqu at zero, so the horizontal results
                        // already appended are not reported.
                        if ((kt) > kk)
                        {
                            MessageBox.Show("Index array TreSquare");
                            return;
                        }

                        tPntnt[kt] = ntr[k]; tPntx[kt] = xtr[k]; tPnty[kt] = ytr[k]; tPntz[kt] = ztr[k];
                    }
                }
            }
            // Counts are set here so that ks, the number of entries from the horizontal pass, can
            // be handed to FirstTrey. FirstTrey reads those entries back in groups of four.
            kSqu = L;
            ktin = kt;

            ks = kt;
            // Vertical pass: cells whose left or right edge lies on the line supply the points,
            // and FirstTrey triangulates along the segment from (line, y1) to (line, y2).
            // FirstTrey gets the same tPnt arrays this loop appends to, but reads only the first
            // ks entries.
            for (ll = 1; ll <= kxAxis; ll++)
            {
                xk = yax1[ll]; dstr = yax2[ll]; ly = xAxis[ll]; dx = xAxis[ll]; r2 = 0;
                for (k = 1; k <= L; k++)
                {
                    sHx = sqPntx1[k] - ly; sHy = sqPntx2[k] - dx;
                    if (Math.Abs(sHx) <= 0.003 || Math.Abs(sHy) <= 0.003)
                    {
                        k8 = sqPntk1[k]; k9 = sqPntk2[k];
                        for (j = k8; j <= k9; j++)
                        {
                            r2++; nt[r2] = sqPntnt[j]; xt[r2] = sqPntx[j]; yt[r2] = sqPnty[j]; zt[r2] = sqPntz[j];
                        }
                    }
                }

                FirstTrey(ks, ly, xk, dx, dstr, r2, nt, xt, yt, zt, out ktr, ntr, xtr, ytr, ztr, sHs,
                                tPntnt, tPntx, tPnty, tPntz, nth, xth, yth, zth,
                                tPntxc, tPntyc);

                if (ktr > 3)
                {
                    for (k = 1; k <= ktr; k++)
                    {
                        kt = kt + 1;

                        // A return here keeps kSqu and ktin at the values set after the horizontal
                        // pass.
                        if (kt > kk)
                        {
                            MessageBox.Show("Index array TreSquare");
                            return;
                        }

                        tPntnt[kt] = ntr[k]; tPntx[kt] = xtr[k]; tPnty[kt] = ytr[k]; tPntz[kt] = ztr[k];
                    }
                }
            }
            kSqu = L;
            ktin = kt;
        }

        /// <summary>
        /// Triangulates the kt strip points around the segment (xh,yh)-(xk,yk), walking from
        /// (xh,yh), and writes each triangle as four entries into ntin..ztin. The first ktrx
        /// entries of tPnt* are earlier triangles; those crossing the segment are copied to
        /// nth..zth and matched against new ones. xcr/ycr collect centroids of triangles made in
        /// this call, and sDop limits vertex distances. ktin is the count returned by FirstLast.
        /// </summary>
        public static void FirstTrey(int ktrx, double xh, double yh, double xk, double yk, int kt, int[] nt, double[] xt,
            double[] yt, double[] zt, out int ktin, int[] ntin, double[] xtin, double[] ytin, double[] ztin,
            double sDop, int[] tPntnt, double[] tPntx, double[] tPnty, double[] tPntz, int[] nth, double[] xth,
            double[] yth, double[] zth, double[] xcr, double[] ycr)
        {
            int i, j, k, n, m, it, ik, k8, k9, k11, k12, kth, kSqua, k13;
            double dstr1, dstr2, dy, Hmax, lx, lk, yc, xc, tA, tC, hs, kStr1,
                kStr2, kTrx, kTrA, kTrB, kTrC, ts1, ts2, ts31, ts32, tpxt, tpyt, tpzt, cs1, cx, ss1, ss2,
                cr1, cr2, kty, tsx, tsy, tsz, tex, tey, tez, sPntx;
            int kx1, kx2, n1, n2, n3, n4, k14, k002, k004;
            // ntr..ztr hold one stored triangle in slots 1 to 4. ntr1..ztr1 hold the triangle
            // being built: slots 1 and 2 are the base edge, 3 the apex and 4 a copy of slot 1.
            // Slot 0 is unused.
            int[] ntr = new int[5]; double[] xtr = new double[5]; double[] ytr = new double[5]; double[] ztr = new double[5];
            int[] ntr1 = new int[5]; double[] xtr1 = new double[5]; double[] ytr1 = new double[5]; double[] ztr1 = new double[5];

            sPntx = 0d; xc = 0d; yc = 0d; kTrx = 0d; kTrC = 0d; dy = 0d;
            k14 = k11 = 0; k004 = 0;

            ktin = 0;
            Cursor.Current = Cursors.WaitCursor;
            int kk = 999999;
            intArray(nt, ref kk);
            doubleArray(xt, ref kk);
            doubleArray(yt, ref kk);
            doubleArray(zt, ref kk);

            // A kt above the bound found for the strip buffers aborts with ktin still zero.
            if (kt > kk)
            {
                MessageBox.Show("Index array FirstTrey");
                return;
            }
            kk = 999999;
            intArray(ntin, ref kk);
            doubleArray(xtin, ref kk);
            doubleArray(ytin, ref kk);
            doubleArray(ztin, ref kk);
            intArray(tPntnt, ref kk);
            doubleArray(tPntx, ref kk);
            doubleArray(tPnty, ref kk);
            doubleArray(tPntz, ref kk);
            intArray(nth, ref kk);
            doubleArray(xth, ref kk);
            doubleArray(yth, ref kk);
            doubleArray(zth, ref kk);
            doubleArray(xcr, ref kk);
            doubleArray(ycr, ref kk);

            // Sorts the strip points by ascending y with a quadratic exchange sort. The restart
            // search and the last step below both rely on this order to find points above or below
            // a height.
            for (i = 1; i < kt; i++)
            {
                k = i + 1;
                for (j = k; j <= kt; j++)
                {
                    if (yt[i] > yt[j])
                    {
                        n = nt[i]; tpxt = xt[i]; tpyt = yt[i]; tpzt = zt[i]; nt[i] = nt[j];
                        xt[i] = xt[j]; yt[i] = yt[j]; zt[i] = zt[j]; nt[j] = n; xt[j] = tpxt; yt[j] = tpyt; zt[j] = tpzt;
                    }
                }
            }

            kth = 0;

            // Copies each earlier triangle that has an edge crossing the segment into nth..zth.
            // Here and throughout, a TwoLine result with both coordinates non-zero is taken as a
            // crossing. Sides 1–2, 2–3 and 3–4 cover all three edges when entry 4 repeats entry 1,
            // as in the groups this method writes.
            n1 = ktrx / 4;
            it = -3;
            for (i = 1; i <= n1; i++)
            {
                it = it + 4;
                ntr[1] = tPntnt[it]; xtr[1] = tPntx[it]; ytr[1] = tPnty[it]; ztr[1] = tPntz[it];
                ntr[2] = tPntnt[it + 1]; xtr[2] = tPntx[it + 1]; ytr[2] = tPnty[it + 1]; ztr[2] = tPntz[it + 1];
                ntr[3] = tPntnt[it + 2]; xtr[3] = tPntx[it + 2]; ytr[3] = tPnty[it + 2]; ztr[3] = tPntz[it + 2];
                ntr[4] = tPntnt[it + 3]; xtr[4] = tPntx[it + 3]; ytr[4] = tPnty[it + 3]; ztr[4] = tPntz[it + 3];
                k = 4;

                k11 = 0;
                for (j = 2; j <= k; j++)
                {
                    tA = xtr[j - 1];
                    tC = ytr[j - 1];
                    kStr1 = xtr[j];
                    kStr2 = ytr[j];
                    k11 = 0;
                    ik = 1;
                    kTrA = 0d; kTrB = 0d;
                    TwoLine(xh, yh, tA, tC, xk, yk, kStr1, kStr2, out kTrA, out kTrB, ik);
                    if (kTrA != 0d && kTrB != 0d)
                    {
                        k11++;
                        break;
                    }
                }
                if (k11 > 0)
                {
                    for (m = 1; m <= k; m++)
                    {
                        kth++;

                        if (kth > kk)
                        {
                            MessageBox.Show("Index array FirstTrey");
                            return;
                        }

                        nth[kth] = ntr[m]; xth[kth] = xtr[m];
                        yth[kth] = ytr[m]; zth[kth] = ztr[m];
                    }
                }

            }

            // k002 counts centroids in xcr/ycr and k004 entries in ntin. Both start at zero, so
            // values left from earlier calls are ignored.
            k002 = 0;

            // Each j pass, at most 100, finds a starting edge that crosses the segment near the
            // search point (kTrA,kTrB), grows a chain of triangles upward from it, then looks for
            // a restart point above a gap. The first search point is the segment start (xh,yh).
            kTrA = xh; kTrB = yh; Hmax = 0d;
            for (j = 1; j <= 100; j++)
            {
                // Finds the starting edge iteratively. It takes the point nearest the search point
                // on each side of x = xh and lets TwoLine in mode 0 give where their edge meets
                // the segment; that meeting point becomes the next search point. Stops when the
                // meeting point is within 0.1 of (xk,yk), when the edge is longer than sDop, or
                // when the point moved less than 0.1.
                for (n = 1; n <= 100; n++)
                {
                    lx = 9.9999999E+6; lk = 9.9999999E+6;
                    for (i = 1; i <= kt; i++)
                    {
                        if (xt[i] < xh)
                        {
                            kStr1 = xt[i] - kTrA;
                            kStr2 = yt[i] - kTrB;
                            hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                            if (hs < lx) { lx = hs; ntr1[1] = nt[i]; xtr1[1] = xt[i]; ytr1[1] = yt[i]; ztr1[1] = zt[i]; }
                        }
                        if (xt[i] > xh)
                        {
                            kStr1 = xt[i] - kTrA; kStr2 = yt[i] - kTrB;
                            hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                            if (hs < lk) { lk = hs; ntr1[2] = nt[i]; xtr1[2] = xt[i]; ytr1[2] = yt[i]; ztr1[2] = zt[i]; }
                        }
                    }

                    kTrC = kTrA; kTrx = kTrB; ik = 0; kTrA = 0d; kTrB = 0d;
                    TwoLine(xh, yh, xtr1[1], ytr1[1], xk, yk, xtr1[2], ytr1[2], out kTrA, out kTrB, ik);
                    // dy, the distance from this crossing to the far end (xk,yk), marks progress:
                    // a later candidate whose edge crosses the segment must cross closer to the
                    // far end than this.
                    kStr1 = xk - kTrA;
                    kStr2 = yk - kTrB;
                    dy = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                    if (dy < 0.1) break;
                    kStr1 = xtr1[2] - xtr1[1];
                    kStr2 = ytr1[2] - ytr1[1];
                    hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                    if (hs > sDop) break;
                    kStr1 = kTrC - kTrA;
                    kStr2 = kTrx - kTrB;
                    hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                    if (hs < 0.1) break;
                }

                // Grows the chain. For the base edge in slots 1 and 2, every other point within
                // sDop of both base ends is a candidate, and the one seeing the base under the
                // largest angle becomes the apex. The angle comes from the law of cosines with
                // squared sides ts31 and ts32 and squared base ts2; the smallest cosine wins.
                for (n = 1; n <= kt; n++)
                {
                    k14 = 2;

                    kStr1 = xtr1[2] - xtr1[1];
                    kStr2 = ytr1[2] - ytr1[1];
                    ts2 = kStr1 * kStr1 + kStr2 * kStr2; ts1 = 9.9999999E+6;

                    for (i = 1; i <= kt; i++)
                    {
                        if (ntr1[1] != nt[i] && ntr1[2] != nt[i])
                        {
                            kStr1 = xt[i] - xtr1[1]; kStr2 = yt[i] - ytr1[1]; dstr1 = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                            kStr1 = xt[i] - xtr1[2]; kStr2 = yt[i] - ytr1[2]; dstr2 = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                            if (dstr1 <= sDop && dstr2 <= sDop)
                            {
                                k13 = 1; kTrA = 0d; kTrB = 0d;
                                TwoLine(xh, yh, xtr1[1], ytr1[1], xk, yk, xt[i], yt[i], out kTrA, out kTrB, k13);
                                // If an edge from a base end to the candidate crosses the segment,
                                // it must cross nearer the far end than dy, or the candidate is
                                // skipped. A crossing above yk ends the candidate scan for this
                                // base altogether.
                                if (kTrA != 0d && kTrB != 0d)
                                {
                                    if (kTrB <= yk)
                                    {
                                        kStr1 = xk - kTrA; kStr2 = yk - kTrB; hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    if (hs >= dy) continue;
                                }

                                k13 = 1; kTrC = 0d; kTrx = 0d;
                                TwoLine(xh, yh, xtr1[2], ytr1[2], xk, yk, xt[i], yt[i], out kTrC, out kTrx, k13);
                                if (kTrC != 0d && kTrx != 0d)
                                {
                                    if (kTrx <= yk)
                                    {
                                        kStr1 = xk - kTrC; kStr2 = yk - kTrx; hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    if (hs >= dy) continue;
                                }

                                kStr1 = xt[i] - xtr1[1]; kStr2 = yt[i] - ytr1[1];
                                ts31 = kStr1 * kStr1 + kStr2 * kStr2;
                                dstr1 = Math.Sqrt(ts31);
                                kStr1 = xt[i] - xtr1[2]; kStr2 = yt[i] - ytr1[2];
                                ts32 = kStr1 * kStr1 + kStr2 * kStr2;
                                dstr2 = Math.Sqrt(ts32);
                                // Base length 2 (ts2 = 4): a candidate √2 from both ends gives
                                // (2+2−4)/(2·2) = 0, a right angle. One √5 from both ends gives
                                // (5+5−4)/10 = 0.6, about 53°, so the first is taken.
                                cs1 = (ts31 + ts32 - ts2) / (2d * dstr1 * dstr2);

                                if (cs1 < ts1)
                                {
                                    ts1 = cs1; k14 = 3; ntr1[k14] = nt[i]; xtr1[k14] = xt[i]; ytr1[k14] = yt[i]; ztr1[k14] = zt[i];
                                }
                            }
                        }
                    }

                    // Without a candidate the chain stops, and control goes to the restart search
                    // below.
                    if (k14 < 3) break;

                    if (k14 == 3)
                    {
                        ss1 = (xtr1[1] + xtr1[2] + xtr1[3]) / 3.0d;
                        ss2 = (ytr1[1] + ytr1[2] + ytr1[3]) / 3.0d;

                        // A triangle whose centroid lies within 0.003 of one already made in this
                        // call is skipped. The next round then searches again from the same base
                        // edge.
                        k12 = 0;

                        if (k002 > 0)
                        {
                            for (k = 1; k <= k002; k++)
                            {
                                kStr1 = xcr[k] - ss1;
                                kStr2 = ycr[k] - ss2;
                                hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                if (hs < 0.003d)
                                {
                                    k12++;
                                    break;
                                }
                            }
                        }

                        if (k12 > 0) continue;

                        k14++;

                        // Slot 4 repeats the first vertex, so the triangle is stored closed as
                        // four entries.
                        ntr1[k14] = ntr1[1]; xtr1[k14] = xtr1[1]; ytr1[k14] = ytr1[1]; ztr1[k14] = ztr1[1];

                        // Compares the new triangle with each copied crossing triangle not yet
                        // marked used (first number non-zero). k11 is set when the base matches
                        // side m−1,m in either direction, and it indexes the vertex opposite that
                        // side. With entries a,b,c,a, side a,b gives 3 (c), side b,c gives 4 (a)
                        // and side c,a gives 2 (b).
                        if (kth > 0)
                        {
                            k9 = kth / 4;

                            it = -3;
                            for (k8 = 1; k8 <= k9; k8++)
                            {
                                it = it + 4;

                                if (nth[it] == 0) continue;
                                ntr[1] = nth[it]; xtr[1] = xth[it]; ytr[1] = yth[it];
                                ztr[1] = zth[it];

                                ntr[2] = nth[it + 1]; xtr[2] = xth[it + 1]; ytr[2] = yth[it + 1];
                                ztr[2] = zth[it + 1];

                                ntr[3] = nth[it + 2]; xtr[3] = xth[it + 2]; ytr[3] = yth[it + 2];
                                ztr[3] = zth[it + 2];

                                ntr[4] = nth[it + 3]; xtr[4] = xth[it + 3]; ytr[4] = yth[it + 3];
                                ztr[4] = zth[it + 3];

                                k = 4;

                                k11 = 0; n3 = -1; n4 = -1;
                                for (m = 2; m <= k; m++)
                                {
                                    n3 = m - 1; n4 = m;

                                    if ((ntr1[1] == ntr[m - 1] && ntr1[2] == ntr[m]) && m < k)
                                    {
                                        k11 = m + 1; break;
                                    }
                                    if ((ntr1[1] == ntr[m - 1] && ntr1[2] == ntr[m]) && m == k)
                                    {
                                        k11 = 2; break;
                                    }

                                    if ((ntr1[1] == ntr[m] && ntr1[2] == ntr[m - 1]) && m < k)
                                    {
                                        k11 = m + 1; break;
                                    }
                                    if ((ntr1[1] == ntr[m] && ntr1[2] == ntr[m - 1]) && m == k)
                                    {
                                        k11 = 2; break;
                                    }
                                }
                                if (k11 > 0)
                                {
                                    cr1 = (xtr[1] + xtr[2] + xtr[3]) / 3.0;
                                    cr2 = (ytr[1] + ytr[2] + ytr[3]) / 3.0;

                                    kStr1 = cr1 - ss1;
                                    kStr2 = cr2 - ss2;
                                    hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                    // With the same centroid as the stored triangle, that triangle
                                    // is marked used and the new one is kept as built.
                                    if (hs < 0.003)
                                    {
                                        nth[it] = 0;
                                        break;
                                    }

                                    // Tests the four pairs of a base vertex and an end of the
                                    // shared side, skipping pairs within 0.003 of each other. When
                                    // the segment between them is reported crossing the segment
                                    // from the new apex to the opposite vertex, the apex becomes
                                    // that opposite vertex and the stored triangle is marked used.
                                    // Later tests use the replaced apex.
                                    kStr1 = xtr1[1] - xtr[n3];
                                    kStr2 = ytr1[1] - ytr[n3];
                                    hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                    if (hs > 0.003)
                                    {
                                        k13 = 1; kTrA = 0d; kTrB = 0d;
                                        TwoLine(xtr1[1], ytr1[1], xtr[n3], ytr[n3], xtr1[3], ytr1[3], xtr[k11], ytr[k11], out kTrA, out kTrB, k13);
                                        if (kTrA != 0d && kTrB != 0d)
                                        {
                                            ntr1[3] = ntr[k11]; xtr1[3] = xtr[k11]; ytr1[3] = ytr[k11]; ztr1[3] = ztr[k11]; nth[it] = 0;
                                        }
                                    }

                                    kStr1 = xtr1[2] - xtr[n3];
                                    kStr2 = ytr1[2] - ytr[n3];
                                    hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                    if (hs > 0.003)
                                    {
                                        k13 = 1; kTrA = 0d; kTrB = 0d;
                                        TwoLine(xtr1[2], ytr1[2], xtr[n3], ytr[n3], xtr1[3], ytr1[3], xtr[k11], ytr[k11], out kTrA, out kTrB, k13);
                                        if (kTrA != 0d && kTrB != 0d)
                                        {
                                            ntr1[3] = ntr[k11]; xtr1[3] = xtr[k11]; ytr1[3] = ytr[k11]; ztr1[3] = ztr[k11]; nth[it] = 0;
                                        }
                                    }

                                    kStr1 = xtr1[1] - xtr[n4];
                                    kStr2 = ytr1[1] - ytr[n4];
                                    hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                    if (hs > 0.003)
                                    {
                                        k13 = 1; kTrA = 0d; kTrB = 0d;
                                        TwoLine(xtr1[1], ytr1[1], xtr[n4], ytr[n4], xtr1[3], ytr1[3], xtr[k11], ytr[k11], out kTrA, out kTrB, k13);
                                        if (kTrA != 0d && kTrB != 0d)
                                        {
                                            ntr1[3] = ntr[k11]; xtr1[3] = xtr[k11]; ytr1[3] = ytr[k11]; ztr1[3] = ztr[k11]; nth[it] = 0;
                                        }
                                    }

                                    kStr1 = xtr1[2] - xtr[n4];
                                    kStr2 = ytr1[2] - ytr[n4];
                                    hs = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                                    if (hs > 0.003)
                                    {
                                        k13 = 1; kTrA = 0d; kTrB = 0d;
                                        TwoLine(xtr1[2], ytr1[2], xtr[n4], ytr[n4], xtr1[3], ytr1[3], xtr[k11], ytr[k11], out kTrA, out kTrB, k13);
                                        if (kTrA != 0d && kTrB != 0d)
                                        {
                                            ntr1[3] = ntr[k11]; xtr1[3] = xtr[k11]; ytr1[3] = ytr[k11]; ztr1[3] = ztr[k11]; nth[it] = 0;
                                        }
                                    }
                                }
                            }
                        }

                        // The centroid goes into xcr/ycr for the duplicate test, and the four
                        // entries are appended to ntin..ztin under the same bound check as before.
                        k002++;

                        xcr[k002] = ss1; ycr[k002] = ss2;

                        for (k = 1; k <= k14; k++)
                        {
                            k004++;

                            if (k004 > kk)
                            {
                                MessageBox.Show("Index array FirstTrey");
                                return;
                            }

                            ntin[k004] = ntr1[k]; xtin[k004] = xtr1[k]; ytin[k004] = ytr1[k]; ztin[k004] = ztr1[k];
                        }

                        // Moves the base up. If the side from vertex 1 to the apex crosses the
                        // segment, it becomes the new base and dy is updated to its crossing.
                        // Otherwise the side from vertex 2 to the apex is tried, and if neither
                        // crosses, the base stays as it was.
                        k13 = 1; kTrA = kTrB = 0d;
                        TwoLine(xh, yh, xtr1[1], ytr1[1], xk, yk, xtr1[3], ytr1[3], out kTrA, out kTrB, k13);
                        if (kTrA != 0d && kTrB != 0d)
                        {
                            kStr1 = xk - kTrA;
                            kStr2 = yk - kTrB;
                            dy = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                            ntr1[2] = ntr1[3];
                            xtr1[2] = xtr1[3];
                            ytr1[2] = ytr1[3];
                            ztr1[2] = ztr1[3];
                            continue;
                        }

                        k13 = 1; kTrC = kTrx = 0d;
                        TwoLine(xh, yh, xtr1[2], ytr1[2], xk, yk, xtr1[3], ytr1[3], out kTrC, out kTrx, k13);
                        if (kTrC != 0d && kTrx != 0d)
                        {
                            kStr1 = xk - kTrC;
                            kStr2 = yk - kTrx;
                            dy = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                            ntr1[1] = ntr1[3];
                            xtr1[1] = xtr1[3];
                            ytr1[1] = ytr1[3];
                            ztr1[1] = ztr1[3];
                        }
                    }

                    if (k14 < 3) break;
                }

                // Hmax grows by a tenth of sDop on every j pass (with sDop = 20: 2, 4, 6…) and is
                // added to the last crossing's y to give the restart height yc. The pair
                // kTrC/kTrx, when set, takes precedence over kTrA/kTrB.
                Hmax = Hmax + 0.1 * sDop;
                if (kTrA != 0d && kTrB != 0d) { xc = kTrA; yc = kTrB + Hmax; }
                if (kTrC != 0d && kTrx != 0d) { xc = kTrC; yc = kTrx + Hmax; }
                // Because the points are sorted by y, k13 equals 1 only at the first point above
                // yc, so n1 becomes that point's index. With no point above yc, the walk ends.
                n1 = 0; k13 = 0; n2 = 0; n3 = 0;
                for (i = 1; i <= kt; i++)
                {
                    if (yt[i] > yc) k13++;
                    if (k13 == 1) n1 = i;
                }
                if (k13 == 0) break;

                // From n1 on, the first point left and the first point right of xc give a new
                // edge. The walk ends if either side has none or if the edge does not meet the
                // segment; otherwise its crossing is the next search point.
                for (i = 1; i <= kt; i++)
                {
                    if (i >= n1 && xt[i] < xc)
                    {
                        n2 = i; break;
                    }
                }

                for (i = 1; i <= kt; i++)
                {
                    if (i >= n1 && xt[i] > xc)
                    {
                        n3 = i; break;
                    }
                }
                if (n2 == 0 || n3 == 0) break;
                k13 = 1; kTrA = kTrB = 0d;
                TwoLine(xh, yh, xt[n2], yt[n2], xk, yk, xt[n3], yt[n3], out kTrA, out kTrB, k13);
                if (kTrA == 0d && kTrB == 0d) break;
            }

            // Adds at most one triangle under the first stored one. The first two entries, that
            // triangle's base, are taken again, and sPntx is the higher of their y values. Because
            // of the sort, the scan can stop at the first point above that height.
            kx1 = ntin[1];
            tsx = xtin[1];
            tsy = ytin[1];
            tsz = ztin[1];
            kx2 = ntin[2];
            tex = xtin[2];
            tey = ytin[2];
            tez = ztin[2];

            if (tsy <= tey) sPntx = tey; if (tsy > tey) sPntx = tsy;
            k13 = 1; kTrA = kTrB = 0d;
            TwoLine(xh, yh, tsx, tsy, xk, yk, tex, tey, out kTrA, out kTrB, k13);
            // kty is where that base crosses the segment. A candidate qualifies only through an
            // edge crossing below kty, tested from vertex 1 and, while no apex has been found,
            // from vertex 2. The widest-angle rule picks the apex as in the chain above.
            if (kTrA != 0d && kTrB != 0d)
            {
                kty = kTrB; ntr1[1] = kx1; xtr1[1] = tsx; ytr1[1] = tsy;
                ztr1[1] = tsz; ntr1[2] = kx2; xtr1[2] = tex; ytr1[2] = tey; ztr1[2] = tez;
                k14 = 2;

                kStr1 = xtr1[2] - xtr1[1];
                kStr2 = ytr1[2] - ytr1[1];
                ts2 = kStr1 * kStr1 + kStr2 * kStr2;
                ts1 = 9.9999999E+6;

                for (i = 1; i <= kt; i++)
                {
                    if (yt[i] > sPntx) break;
                    if ((ntr1[1] != nt[i] && ntr1[2] != nt[i]) && (yt[i] <= sPntx))
                    {
                        kStr1 = xt[i] - xtr1[1];
                        kStr2 = yt[i] - ytr1[1];
                        dstr1 = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                        kStr1 = xt[i] - xtr1[2];
                        kStr2 = yt[i] - ytr1[2];
                        dstr2 = Math.Sqrt(kStr1 * kStr1 + kStr2 * kStr2);
                        if (dstr1 <= sDop && dstr2 <= sDop)
                        {
                            k13 = 1; kTrA = kTrB = 0d;
                            TwoLine(xh, yh, xtr1[1], ytr1[1], xk, yk, xt[i], yt[i], out kTrA, out kTrB, k13);
                            if (kTrA != 0d && kTrB != 0d)
                            {
                                if (kTrB >= kty) continue;

                                kStr1 = xt[i] - xtr1[1];
                                kStr2 = yt[i] - ytr1[1];
                                ts31 = kStr1 * kStr1 + kStr2 * kStr2;
                                dstr1 = Math.Sqrt(ts31);
                                kStr1 = xt[i] - xtr1[2];
                                kStr2 = yt[i] - ytr1[2];
                                ts32 = kStr1 * kStr1 + kStr2 * kStr2;
                                dstr2 = Math.Sqrt(ts32);
                                cx = (ts31 + ts32 - ts2) / (2d * dstr1 * dstr2);

                                if (cx < ts1)
                                {
                                    ts1 = cx;
                                    k14 = 3;
                                    ntr1[k14] = nt[i];
                                    xtr1[k14] = xt[i];
                                    ytr1[k14] = yt[i];
                                    ztr1[k14] = zt[i];
                                }
                            }

                            if (k14 < 3)
                            {
                                k13 = 1; kTrC = kTrx = 0d;
                                TwoLine(xh, yh, xtr1[2], ytr1[2], xk, yk, xt[i], yt[i], out kTrC, out kTrx, k13);
                                if (kTrC != 0d && kTrx != 0d && kTrx < kty)
                                {
                                    kStr1 = xt[i] - xtr1[1];
                                    kStr2 = yt[i] - ytr1[1];
                                    ts31 = kStr1 * kStr1 + kStr2 * kStr2;
                                    dstr1 = Math.Sqrt(ts31);
                                    kStr1 = xt[i] - xtr1[2];
                                    kStr2 = yt[i] - ytr1[2];
                                    ts32 = kStr1 * kStr1 + kStr2 * kStr2;
                                    dstr2 = Math.Sqrt(ts32);
                                    cx = (ts31 + ts32 - ts2) / (2d * dstr1 * dstr2);

                                    if (cx < ts1)
                                    {
                                        ts1 = cx;
                                        k14 = 3;
                                        ntr1[k14] = nt[i];
                                        xtr1[k14] = xt[i];
                                        ytr1[k14] = yt[i];
                                        ztr1[k14] = zt[i];
                                    }
                                }
                            }
                        }
                    }
                }

                // A found apex closes the triangle to four entries, appended after the chain.
                if (k14 == 3)
                {
                    k14++;
                    ntr1[k14] = ntr1[1]; xtr1[k14] = xtr1[1]; ytr1[k14] = ytr1[1]; ztr1[k14] = ztr1[1];

                    for (k = 1; k <= k14; k++)
                    {
                        k004++;

                        if (k004 > kk)
                        {
                            MessageBox.Show("Index array FirstTrey");
                            return;
                        }

                        ntin[k004] = ntr1[k];
                        xtin[k004] = xtr1[k];
                        ytin[k004] = ytr1[k];
                        ztin[k004] = ztr1[k];
                    }
                }
            }

            // FirstLast receives every entry collected in this call, and the count it returns
            // becomes ktin.
            FirstLast(sDop, k004, ntin, xtin, ytin, ztin, out kSqua);

            k004 = kSqua;
            ktin = k004;
        }

    }
}
