/*
 * Numeric helpers on 1-based arrays (index 0 unused) for least-squares fitting, rotating
 * coordinate sets and picking marker points. Fits first accumulate normal equations with
 * FormMatrix in column-major n x n layout, with entry (row, col) at n*(col-1)+row. Minv then
 * inverts that matrix in place, and Gmprd is called with the result; PolyFact and RelItems both
 * follow this order. FactNorm and CoorPnt build the same seven-term polynomial basis for a given
 * iParam, so coefficients fitted through PolyFact can be applied by PolyCoor. GeoOrient chains
 * TransItems, AbsItems and AbsOrient2, passing the centroids and scale from the first into the
 * others. MonoMark and StereoMark fill numbered slots with points from three x windows: one around
 * the minimum, one around the maximum and one in the middle.
 */
using System;
using System.Windows.Forms;

namespace MyMining
{
    internal partial class MiningGeometry
    {
        /// <summary>
        /// Minv - in-place inversion of an n x n matrix held in a 1-based array.
        /// d is set to 0 when the matrix is singular.
        /// </summary>
        public static void Minv(ref double[] a, int n, out double d, ref int[] l, ref int[] m)
        {
            // d only flags singularity: it stays 1.0 on success and becomes 0.0 when a zero pivot
            // is met; no determinant is accumulated.
            d = 1.0;
            // b is the offset of column c: starting at -n makes the first b += n give 0, so a[b +
            // r] is row r of column c and e = b + c is the diagonal entry.
            int b = -n;
            int c = 1;
            int h, i;

            // Gauss-Jordan elimination with full pivoting, one pivot per pass; l[c] and m[c]
            // record the row and column chosen so the second loop can undo the interchanges. a
            // needs at least n*n + 1 entries and l and m at least n + 1.
            while (c <= n)
            {
                b += n;
                l[c] = c;
                m[c] = c;
                int e = b + c;
                double ab = a[e];
                h = c;
                // Search rows and columns c..n for the entry of largest absolute value; the test
                // is strict, so the diagonal keeps the pivot unless another entry is strictly
                // larger.
                while (h <= n)
                {
                    int j = n * (h - 1);
                    i = c;
                    while (i <= n)
                    {
                        int k = j + i;
                        if (Math.Abs(ab) < Math.Abs(a[k]))
                        {
                            ab = a[k];
                            l[c] = i;
                            m[c] = h;
                        }
                        i++;
                    }
                    h++;
                }
                h = l[c];
                // Swap row c with the pivot row h in every column, negating one side; the matching
                // swap in the final loop negates again, so the signs cancel.
                if (h > c)
                {
                    int p = c - n;
                    i = 1;
                    while (i <= n)
                    {
                        p = p + n;
                        double ac = -a[p];
                        int q = p - c + h;
                        a[p] = a[q];
                        a[q] = ac;
                        i++;
                    }
                }
                i = m[c];
                // Swap column c with the pivot column i, again negating one side.
                if (i > c)
                {
                    int w = n * (i - 1);
                    h = 1;
                    while (h <= n)
                    {
                        int x = b + h;
                        int q = w + h;
                        double ac = -a[x];
                        a[x] = a[q];
                        a[q] = ac;
                        h++;
                    }
                }
                // A zero pivot means every remaining entry is zero; the routine then returns with
                // a partly transformed array, so d must be checked before a is used.
                if (ab == 0.0)
                {
                    d = 0.0;
                    return;
                }
                i = 1;
                // Divide the pivot column, except the pivot itself, by minus the pivot.
                while (i <= n)
                {
                    if (i != c)
                    {
                        int r = b + i;
                        a[r] = a[r] / (-ab);
                    }
                    i++;
                }
                i = 1;
                // Eliminate: each entry outside the pivot row and column gains its row's
                // pivot-column value times the pivot-row value of its own column (a[y] is row c of
                // the same column as a[k]).
                while (i <= n)
                {
                    int r = b + i;
                    double ac = a[r];
                    int k = i - n;
                    h = 1;
                    while (h <= n)
                    {
                        k += n;
                        if (i != c && h != c)
                        {
                            int y = k - i + c;
                            a[k] = (ac * a[y]) + a[k];
                        }
                        h++;
                    }
                    i++;
                }
                int z = c - n;
                h = 1;
                // Divide the pivot row by the pivot, then replace the pivot by its reciprocal.
                // Example with n = 1 and a[1] = 4: no swaps or off-pivot work happen and a[1]
                // becomes 0.25.
                while (h <= n)
                {
                    z = z + n;
                    if (h != c)
                    {
                        a[z] = a[z] / ab;
                    }
                    h++;
                }
                a[e] = 1.0 / ab;

                c++;
            }

            // Undo the interchanges in reverse order for c = n-1 down to 1; pass n never swaps
            // because its search area is only entry (n, n). A row interchange from the first loop
            // is undone here as a column swap, and a column interchange as a row swap.
            c = n;
            while (true)
            {
                c--;
                if (c <= 0)
                {
                    return;
                }
                i = l[c];
                if (i > c)
                {
                    int p = n * (c - 1);
                    int z = n * (i - 1);
                    h = 1;
                    while (h <= n)
                    {
                        int x = p + h;
                        double ac = a[x];
                        int q = z + h;
                        a[x] = -a[q];
                        a[q] = ac;
                        h++;
                    }
                }
                h = m[c];
                if (h > c)
                {
                    int p = c - n;
                    i = 1;
                    while (i <= n)
                    {
                        p = p + n;
                        double ac = a[p];
                        int q = p - c + h;
                        a[p] = -a[q];
                        a[q] = ac;
                        i++;
                    }
                }
            }
        } // end Minv


        /// <summary>
        /// MonoMark - works with 1-based arrays.
        /// </summary>
        public static void MonoMark(int kMet, double[] x, double[] y, out int kMark,
            ref int[] nt, ref double[] xt, ref double[] yt, out int iprz)
        {
            // Fixed ten-slot buffers hold one window's points; more than nine points in one window
            // exceed them and throw IndexOutOfRangeException.
            double n, p;
            double[] q = new double[10];
            double[] r = new double[10];
            double i, j, k, l, m;
            int a, b, c, d, e, h;

            n = 0.0;
            p = 0.0;
            iprz = 0;
            // Sentinels for the running minimum and maximum of x over 1..kMet.
            i = 9.9999999e6;
            j = -9.9999999e6;

            for (a = 1; a <= kMet; a++)
            {
                if (x[a] < i)
                    i = x[a];
                if (x[a] > j)
                    j = x[a];
            }
            // k is a quarter of the x range. For x from 0 to 100, k = 25, and the open windows are
            // (-25, 25) around the minimum, (75, 125) around the maximum and (25, 75) in the
            // middle.
            k = (j - i) / 4.0;
            h = 0;

            // Windows run in order 1, 2, 3, and h carries the last slot written from one window to
            // the next; window 3 reads it to tell how many points window 2 held.
            for (c = 1; c <= 3; c++)
            {
                if (c == 1)
                {
                    n = i - k;
                    p = i + k;
                }
                if (c == 2)
                {
                    n = j - k;
                    p = j + k;
                }
                if (c == 3)
                {
                    n = i + k;
                    p = j - k;
                }
                e = 0;
                for (a = 1; a <= kMet; a++)
                {
                    // The bounds are strict, so a point exactly on a window edge falls in no
                    // window.
                    if (x[a] > n && x[a] < p)
                    {
                        e += 1;
                        q[e] = x[a];
                        r[e] = y[a];
                    }
                }
                // A lone point near the minimum goes to slot 1 and near the maximum to slot 2; a
                // lone middle point is dropped. Every lone point sets iprz to 1, replacing any
                // earlier value.
                if (e == 1)
                {
                    iprz = 1;
                    if (c == 1)
                    {
                        h = 1;
                        nt[h] = 1;
                        xt[h] = q[1];
                        yt[h] = r[1];
                    }
                    if (c == 2)
                    {
                        h = 2;
                        nt[h] = 2;
                        xt[h] = q[1];
                        yt[h] = r[1];
                    }
                }
                if (e > 1)
                {
                    // bubble sort
                    for (a = 1; a < e; a++)
                    {
                        // Exchange sort by y ascending, with x swapped alongside, so slot choice
                        // below follows y order.
                        d = a + 1;
                        for (b = d; b <= e; b++)
                        {
                            if (r[a] > r[b])
                            {
                                l = q[a];
                                m = r[a];
                                q[a] = q[b];
                                r[a] = r[b];
                                q[b] = l;
                                r[b] = m;
                            }
                        }
                    }

                    // region c=1
                    if (c == 1)
                    {
                        // Near the minimum, the lowest y goes to slot 1 and the highest to slot 3;
                        // with three points the middle one goes to slot 5. iprz becomes 4 or 8,
                        // and four or more points are sorted but not written.
                        if (e == 2)
                        {
                            iprz = 4;
                            nt[1] = 1;
                            xt[1] = q[1];
                            yt[1] = r[1];
                            h = 3;
                            nt[3] = 3;
                            xt[3] = q[2];
                            yt[3] = r[2];
                        }
                        else if (e == 3)
                        {
                            iprz = 8;
                            nt[1] = 1;
                            xt[1] = q[1];
                            yt[1] = r[1];
                            h = 5;
                            nt[5] = 5;
                            xt[5] = q[2];
                            yt[5] = r[2];
                            nt[3] = 3;
                            xt[3] = q[3];
                            yt[3] = r[3];
                        }
                    }
                    // region c=2
                    else if (c == 2)
                    {
                        // Near the maximum, the highest y goes to slot 2 and the lowest to slot 4;
                        // with three points the middle one goes to slot 6. iprz is not changed
                        // here.
                        if (e == 2)
                        {
                            nt[2] = 2;
                            xt[2] = q[2];
                            yt[2] = r[2];
                            h = 4;
                            nt[4] = 4;
                            xt[4] = q[1];
                            yt[4] = r[1];
                        }
                        else if (e == 3)
                        {
                            nt[2] = 2;
                            xt[2] = q[3];
                            yt[2] = r[3];
                            h = 6;
                            nt[6] = 6;
                            xt[6] = q[2];
                            yt[6] = r[2];
                            nt[4] = 4;
                            xt[4] = q[1];
                            yt[4] = r[1];
                        }
                    }
                    // region c=3
                    else if (c == 3 && e == 2)
                    {
                        // The middle pair is used only when h is 2 (window 2 held one point) or 6
                        // (window 2 held three). The lower y goes to slot 3 or 7 and the higher to
                        // 4 or 8; for any other h the pair is dropped.
                        if (h == 2)
                        {
                            nt[3] = 3;
                            xt[3] = q[1];
                            yt[3] = r[1];
                            h = 4;
                            nt[4] = 4;
                            xt[4] = q[2];
                            yt[4] = r[2];
                        }
                        else if (h == 6)
                        {
                            nt[7] = 7;
                            xt[7] = q[1];
                            yt[7] = r[1];
                            h = 8;
                            nt[8] = 8;
                            xt[8] = q[2];
                            yt[8] = r[2];
                        }
                    }
                }
            }
            // kMark is the slot number of the last write, not a count. One point near each end
            // plus two in the middle fill slots 1 to 4 and give 4. Three points near the minimum
            // with window 2 empty give 5, with only slots 1, 3 and 5 filled.
            kMark = h;
        } // end MonoMark


        /// <summary>
        /// FactNorm
        /// </summary>
        public static void FactNorm(int nEqua, int k,
            double[] x, double[] y, double[] dv,
            ref double[] aa, ref double[] b,
            out int nDeg, int iParam)
        {
            // Basis buffer: iParam 1 gives 1, x, y, x², xy, y², x³, and iParam 2 gives the same
            // terms with x and y exchanged; any other iParam leaves it all zeros.
            double[] d = new double[10];
            int c = 0;
            for (int a = 1; a <= k; a++)
            {
                double e = x[a];
                double h = y[a];

                // setup basis
                if (iParam == 1)
                {
                    d[1] = 1.0;
                    d[2] = e;
                    d[3] = h;
                    d[4] = e * e;
                    d[5] = e * h;
                    d[6] = h * h;
                    d[7] = e * e * e;
                }
                if (iParam == 2)
                {
                    d[1] = 1.0;
                    d[2] = h;
                    d[3] = e;
                    d[4] = h * h;
                    d[5] = e * h;
                    d[6] = e * e;
                    d[7] = h * h * h;
                }

                // choose polynomial deg
                c = nEqua;
                if (nEqua > 7)
                    c = 7;
                if (nEqua <= 1)
                {
                    if (k < 6)
                        c = k - 1;
                    else
                        c = 5;
                }

                // Adds this point's outer product to aa and its basis times dv[a] to b. Both only
                // accumulate, so the caller must zero them first; aa needs c*c + 1 entries.
                FormMatrix(d, ref aa, dv[a], ref b, c, 1.0);
            }

            // nDeg is a number of terms, not a polynomial degree; with k = 0 the loop never runs
            // and it is 0 whatever nEqua is.
            nDeg = c;
        }


        /// <summary>
        /// CoorPnt - 1-based
        /// </summary>
        public static void CoorPnt(int nEqua, double x, double y, double[] a, out double xt, int iParam)
        {
            double[] d = new double[10];
            xt = 0.0;
            // check array size
            int bigIndex = 999999;
            // doubleArray may change bigIndex; when nEqua exceeds the value it leaves, a message
            // box is shown and xt stays 0.0.
            doubleArray(a, ref bigIndex);
            if (nEqua > bigIndex)
            {
                MessageBox.Show("Index array CoorPnt");
                return;
            }

            // Same basis as FactNorm for the same iParam, so coefficients fitted there are applied
            // to the matching terms here.
            if (iParam == 1)
            {
                d[1] = 1.0;
                d[2] = x;
                d[3] = y;
                d[4] = x * x;
                d[5] = x * y;
                d[6] = y * y;
                d[7] = x * x * x;
            }
            if (iParam == 2)
            {
                d[1] = 1.0;
                d[2] = y;
                d[3] = x;
                d[4] = y * y;
                d[5] = x * y;
                d[6] = x * x;
                d[7] = y * y * y;
            }

            double var = 0.0;
            // xt is the sum of the first nEqua coefficients times the basis, and slots 8 and 9 of
            // d are always zero. Example: a = (2, 0.5, -1), nEqua 3, iParam 1, x = 4, y = 1 gives
            // 2 + 2 - 1 = 3.
            for (int b = 1; b <= nEqua; b++)
            {
                var += a[b] * d[b];
            }
            xt = var;
        }


        /// <summary>
        /// GeoOrient
        /// </summary>
        public static void GeoOrient(int kGeo, string[] nameGeo,
            double[] xGeo, double[] yGeo, double[] zGeo,
            int kFot, ref string[] fotoName,
            ref double[] xFoto, ref double[] yFoto, ref double[] zFoto,
            ref string[] dopName, ref double[] xDop, ref double[] yDop)
        {
            // TransItems, then AbsItems, then AbsOrient2

            int kDop;
            // b carries the scale from t0[7] into AbsItems.
            double b;
            // t0 receives TransItems' pFact: Geo centroid in 1..3, Foto centroid in 4..6, scale in
            // 7, angle in 8. xDop and yDop are passed as dopScl and dopAng, so on return they hold
            // per-point scales and angles sorted by scale.
            double[] t0 = new double[10];
            // TransItems:
            TransItems(kGeo, nameGeo, xGeo, yGeo, zGeo, kFot, fotoName,
                       xFoto, yFoto, zFoto,
                       out kDop, ref dopName, ref xDop, ref yDop, ref t0);

            // The Geo centroid (d1, e1, h1) goes only to AbsItems; AbsOrient2 gets the Foto
            // centroid, the scale-like s and the six other AbsItems outputs.
            double s;
            double d1 = t0[1], e1 = t0[2], h1 = t0[3];
            double j1 = t0[4], k1 = t0[5], l1 = t0[6];
            b = t0[7];

            double q, r, w, x, y, z;
            AbsItems(kGeo, nameGeo, xGeo, yGeo, zGeo, kFot, fotoName,
                     xFoto, yFoto, zFoto, b, d1, e1, h1,
                     j1, k1, l1,
                     out q, out r, out w, out x, out y, out z, out s);

            // then AbsOrient2
            AbsOrient2(kFot,
                       ref xFoto, ref yFoto, ref zFoto,
                       x, y, z,
                       j1, k1, l1, s,
                       q, r, w);
        }


        /// <summary>
        /// xyzCenter
        /// </summary>
        public static void xyzCenter(int kGeo, string[] nameGeo,
            double[] xGeo, double[] yGeo, double[] zGeo,
            int kFin, ref string[] nameFin,
            ref double[] xFin, ref double[] yFin, ref double[] zFin,
            out int kxy, out double xc, out double yc,
            ref double[] xFot, ref double[] yFot,
            ref double[] dxDop, ref double[] dyDop,
            out int kz, out double zc,
            ref double[] xDop, ref double[] yDop,
            ref double[] zFot, ref double[] dzDop)
        {
            // Running sums of matched Fin x, y and z, used for the centroids.
            double e = 0.0, h = 0.0, i = 0.0;

            int c = 0;  // count xy
            int d = 0;  // count Z
            for (int a = 1; a <= kGeo; a++)
            {
                for (int b = 1; b <= kFin; b++)
                {
                    // Only the first Fin point with the same name is used, because of the break.
                    // The zero pattern of the Geo coordinates decides the lists a match enters:
                    // all three non-zero gives both lists. A point with exactly one of x and y
                    // zero enters no list.
                    if (nameGeo[a] == nameFin[b])
                    {
                        // if x,y nonzero and z nonzero
                        if (xGeo[a] != 0.0 && yGeo[a] != 0.0 && zGeo[a] != 0.0)
                        {
                            c += 1;
                            xFot[c] = xFin[b];
                            yFot[c] = yFin[b];
                            // Plan list (count c): Fin x and y, with the Fin-minus-Geo offsets in
                            // dxDop and dyDop.
                            dxDop[c] = xFin[b] - xGeo[a];
                            dyDop[c] = yFin[b] - yGeo[a];
                            e += xFin[b];
                            h += yFin[b];

                            d += 1;
                            // Height list (count d): Fin x and y go into xDop and yDop, Fin z into
                            // zFot, and the Fin-minus-Geo height offset into dzDop.
                            xDop[d] = xFin[b];
                            yDop[d] = yFin[b];
                            zFot[d] = zFin[b];
                            dzDop[d] = zFin[b] - zGeo[a];
                            i += zFin[b];
                        }
                        // if x,y nonzero but z==0
                        if (xGeo[a] != 0.0 && yGeo[a] != 0.0 && zGeo[a] == 0.0)
                        {
                            c += 1;
                            xFot[c] = xFin[b];
                            yFot[c] = yFin[b];
                            dxDop[c] = xFin[b] - xGeo[a];
                            dyDop[c] = yFin[b] - yGeo[a];
                            e += xFin[b];
                            h += yFin[b];
                        }
                        // if xy==0 but z!=0
                        if (xGeo[a] == 0.0 && yGeo[a] == 0.0 && zGeo[a] != 0.0)
                        {
                            d += 1;
                            xDop[d] = xFin[b];
                            yDop[d] = yFin[b];
                            zFot[d] = zFin[b];
                            dzDop[d] = zFin[b] - zGeo[a];
                            i += zFin[b];
                        }
                        break;  // break out of inner loop when found matching name
                    }
                }
            }

            // Kxy = c, kz = d
            kxy = c;
            kz = d;

            // Centroids use Fin coordinates only. With no plan matches, c is 0 and xc and yc are
            // NaN (0.0/0 in double); zc is NaN likewise when d is 0.
            xc = e / c;
            yc = h / c;
            zc = i / d;
        }


        /// <summary>
        /// PolyFact
        /// </summary>
        public static void PolyFact(int kp, double[] xp, double[] yp, double[] dz,
            out int mm,
            ref double[] b, int iParam)
        {
            // e and h record Minv's interchanges, j holds the normal matrix (up to 7x7 in slots
            // 1..49) and k the negated right-hand side.
            int[] e = new int[10];
            int[] h = new int[10];
            double[] j = new double[51];
            double[] k = new double[10];
            double inv;

            // Initialize
            for (int a = 1; a <= 50; a++)
            {
                // Zeroing is required because FactNorm only adds to j and b.
                j[a] = 0.0;
            }
            for (int a = 1; a <= 7; a++)
            {
                b[a] = 0.0;
            }

            // nEqua 0 makes FactNorm take the term count from kp: kp - 1 below six points, else 5.
            // For iParam 1, kp = 4 fits 1, x, y and kp = 8 fits 1, x, y, x², xy.
            int nEqua = 0;
            int nDeg;

            FactNorm(nEqua, kp, xp, yp, dz, ref j, ref b, out nDeg, iParam);

            // k(...) = -b(...)
            for (int a = 1; a <= nDeg; a++)
            {
                k[a] = -b[a];
            }

            // j is replaced by its inverse in place and inv gets the singularity flag. Gmprd is
            // then given the inverse, k and b with sizes nDeg, nDeg, 1. mm returns the term count
            // for use as CoorPnt's nEqua.
            Minv(ref j, nDeg, out inv, ref e, ref h);

            Gmprd(j, k, ref b, nDeg, nDeg, 1);
            mm = nDeg;
        }


        /// <summary>
        /// PolyCoor
        /// </summary>
        public static void PolyCoor(int kf, int nRec,
            ref double[] xf, ref double[] yf, ref double[] zf,
            double xh, double yh, double zh,
            int m, double[] b, int iParam)
        {
            // The polynomial is evaluated at x and y shifted by (xh, yh); z is never a polynomial
            // argument, only a possible target.
            for (int a = 1; a <= kf; a++)
            {
                double xt = xf[a] - xh;
                double yt = yf[a] - yh;
                double zt = zf[a] - zh;

                double t;
                // Adding the shift back leaves the chosen coordinate at its own value plus t: nRec
                // 1 changes x, 2 changes y, 3 changes z, and any other value changes nothing.
                // Example: xf = 105, xh = 100, t = 0.3 and nRec 1 give 105.3.
                CoorPnt(m, xt, yt, b, out t, iParam);

                // record # in xf, yf, or zf
                if (nRec == 1) xf[a] = xt + t + xh;
                if (nRec == 2) yf[a] = yt + t + yh;
                if (nRec == 3) zf[a] = zt + t + zh;
            }
        }



        /// <summary>
        /// FormMatrix
        /// </summary>
        public static void FormMatrix(double[] a, ref double[] aa,
            double w, ref double[] b, int n, double p)
        {
            // c is the start of column e in aa, so entry (d, e) is at d + n*(e - 1), the layout
            // Minv expects. Example: n = 2, a = (1, x) adds 1, x, x, x² to aa[1..4] and w, x*w to
            // b, each times p.
            int c = 1;
            for (int e = 1; e <= n; e++)
            {
                for (int d = 1; d <= n; d++)
                {
                    int h = d + c - 1;
                    aa[h] = aa[h] + a[d] * a[e] * p;
                }
                c = c + n;
                b[e] = b[e] + a[e] * w * p;
            }
        }


        /// <summary>
        /// RelItems
        /// </summary>
        public static void RelItems(int k,
            double[] x1, double[] y1,
            double[] x2, double[] y2,
            double fk,
            ref double e1, ref double e4, ref double e5,
            ref double e3, ref double e6)
        {
            // d and e record Minv's interchanges, and i holds the 5x5 normal matrix in slots
            // 1..25. j holds the right-hand side and then the corrections; h holds each point's
            // row and then the negated right-hand side.
            int[] d = new int[15];
            int[] e = new int[15];
            double[] h = new double[15];
            double[] i = new double[125];
            double[] j = new double[15];
            double l, m, n, p;

            // p fixes the second angle of the first DirCosin call at zero; only e1 and e3 for the
            // first set and e4, e5 and e6 for the second are solved.
            p = 0.0;
            // Up to ten passes of linearised least squares. Each pass recomputes the DirCosin
            // values from the current angles and adds the solved corrections to them.
            for (int b = 1; b <= 10; b++)
            {
                // reset
                for (int a = 1; a <= 5; a++)
                    j[a] = 0.0;
                // The normal equations are rebuilt from zero on every pass, since FormMatrix only
                // accumulates.
                for (int a = 1; a <= 25; a++)
                    i[a] = 0.0;

                DirCosin(e1, p, e3, out l, out m, out n, out double q, out double r, out double w,
                                    out double x, out double y, out double z);
                DirCosin(e4, e5, e6, out double aa, out double ab, out double ac,
                                      out double ad, out double ae, out double af,
                                      out double ag, out double ah, out double ai);

                // For each point, aj..al and am..ao apply the two sets of nine DirCosin values to
                // (x, y, -fk) from each list. h[1..5] is the row for the five unknowns, and aw is
                // the right-hand value accumulated with it.
                for (int a = 1; a <= k; a++)
                {
                    double aj = l * x1[a] + m * y1[a] - n * fk;
                    double ak = q * x1[a] + r * y1[a] - w * fk;
                    double al = x * x1[a] + y * y1[a] - z * fk;
                    double am = aa * x2[a] + ab * y2[a] - ac * fk;
                    double an = ad * x2[a] + ae * y2[a] - af * fk;
                    double ao = ag * x2[a] + ah * y2[a] - ai * fk;
                    double ap = r * x1[a] - q * y1[a];
                    double aq = y * x1[a] - x * y1[a];
                    double ar = ae * x2[a] - ad * y2[a];
                    double as_ = ah * x2[a] - ag * y2[a];
                    double at = an * Math.Cos(e4);
                    double au = x2[a] * Math.Sin(e6) - y2[a] * Math.Cos(e6);
                    double av = af * au + fk * Math.Cos(e5);

                    h[1] = -aj * an;
                    h[2] = am * ak;
                    h[3] = ak * at - al * av;
                    h[4] = ap * ao - aq * an;
                    h[5] = as_ * ak - al * ar;

                    double aw = ak * ao - an * al;
                    FormMatrix(h, ref i, aw, ref j, 5, 1.0);
                }

                // The right-hand side is negated before solving, as in PolyFact.
                for (int a = 1; a <= 5; a++)
                    h[a] = -j[a];

                // Minv
                Minv(ref i, 5, out double det, ref d, ref e);

                // Gmprd
                Gmprd(i, h, ref j, 5, 5, 1);

                // The corrections in j follow the column order of h, so they are added as e1, e4,
                // e5, e3, e6.
                e1 += j[1];
                e4 += j[2];
                e5 += j[3];
                e3 += j[4];
                e6 += j[5];

                // Iteration stops once every correction is at most 0.00003 in size; c is only a
                // flag, set by the first larger one. After ten passes the routine returns with the
                // last corrections applied.
                int c = 0;
                for (int a = 1; a <= 5; a++)
                {
                    double ax = j[a];
                    if (Math.Abs(ax) > 0.00003)
                    {
                        c += 1;
                        break;
                    }
                }
                if (c == 0) return; // nothing significant
            }
        }


        /// <summary>
        /// Parallax
        /// </summary>
        public static void Parallax(int kt, double[] remPar, ref double[] y2)
        {
            // c keeps the entry of largest absolute value; the test is strict, so ties keep the
            // earlier index.
            double c = 0.0;
            int b = 0;
            for (int a = 1; a <= kt; a++)
            {
                if (Math.Abs(remPar[a]) > Math.Abs(c))
                {
                    b = a;
                    c = remPar[a];
                }
            }
            // b stays 0 when kt < 1 or every entry is zero, and then y2 is unchanged. Example:
            // remPar = (0.2, -0.5, 0.3) gives b = 2 and y2[2] += -0.5.
            if (b == 0) return;

            // Adjust y
            y2[b] = y2[b] + c;
        }


        /// <summary>
        /// Factors
        /// </summary>
        public static void Factors(double e1, double e2, double e3,
                                   double e4, double e5, double e6,
                                   double f1, double f2, double f3,
                                   double f4, double f5, double f6,
                                   double f7, double f8, double f9,
                                   ref double[] r1, ref double[] r2)
        {
            // We get direction cosines e1..e3
            DirCosin(e1, e2, e3, out double i, out double j, out double k,
                                 out double l, out double m, out double n,
                                 out double p, out double q, out double r);

            // Treat the nine DirCosin outputs as a 3x3 matrix M read row by row, and f1..f9 as F
            // likewise; r1 = F times M transposed, stored row by row.
            r1[1] = f1 * i + f2 * j + f3 * k;
            r1[2] = f1 * l + f2 * m + f3 * n;
            r1[3] = f1 * p + f2 * q + f3 * r;
            r1[4] = f4 * i + f5 * j + f6 * k;
            r1[5] = f4 * l + f5 * m + f6 * n;
            r1[6] = f4 * p + f5 * q + f6 * r;
            r1[7] = f7 * i + f8 * j + f9 * k;
            r1[8] = f7 * l + f8 * m + f9 * n;
            r1[9] = f7 * p + f8 * q + f9 * r;

            DirCosin(e4, e5, e6, out double ax, out double ay, out double az,
                                 out double af, out double ag, out double ah,
                                 out double ai, out double aj, out double ak);

            // r2 = r1 times N, where N is the second DirCosin matrix, also stored row by row; r1
            // returns the intermediate product, and both arrays need at least ten entries.
            r2[1] = ax * r1[1] + af * r1[2] + ai * r1[3];
            r2[2] = ay * r1[1] + ag * r1[2] + aj * r1[3];
            r2[3] = az * r1[1] + ah * r1[2] + ak * r1[3];
            r2[4] = ax * r1[4] + af * r1[5] + ai * r1[6];
            r2[5] = ay * r1[4] + ag * r1[5] + aj * r1[6];
            r2[6] = az * r1[4] + ah * r1[5] + ak * r1[6];
            r2[7] = ax * r1[7] + af * r1[8] + ai * r1[9];
            r2[8] = ay * r1[7] + ag * r1[8] + aj * r1[9];
            r2[9] = az * r1[7] + ah * r1[8] + ak * r1[9];
        }


        /// <summary>
        /// StereoMark
        /// </summary>
        public static void StereoMark(int kMark,
            double[] x, double[] y, double[] p, double[] q,
            out int kLab,
            ref int[] nm, ref double[] xm, ref double[] ym, ref double[] pm, ref double[] qm)
        {
            // Same window and slot scheme as MonoMark, with p and q carried alongside x and y;
            // each buffer holds at most nine points per window.
            double[] aa = new double[10];
            double[] ab = new double[10];
            double[] ac = new double[10];
            double[] ad = new double[10];

            double i, j, k, l, m, n, r, w, z;
            int a, b, c, d, e, h;
            h = 0;
            e = 0;
            d = 0;
            c = 0;
            b = 0;
            a = 0;

            double af = 0.0;
            m = af;
            l = af;
            k = af;
            double ag = 0.0;
            z = ag;
            w = ag;
            r = ag;
            n = ag;
            // Sentinels for the running minimum and maximum of x over 1..kMark.
            i = 9.9999999e+06;  // big
            j = -9.9999999e+06; // small

            // find min and max of x
            for (a = 1; a <= kMark; a++)
            {
                if (x[a] < i) i = x[a];
                if (x[a] > j) j = x[a];
            }
            // k is a quarter of the x range. The windows are (min - k, min + k), (max - k, max +
            // k) and (min + k, max - k), all open at both ends.
            k = (j - i) / 4.0;
            e = 0;
            c = 1;

            // e carries the last slot written from one window to the next; window 3 relies on it.
            while (c <= 3)
            {
                if (c == 1)
                {
                    n = i - k;
                    r = i + k;
                }
                if (c == 2)
                {
                    n = j - k;
                    r = j + k;
                }
                if (c == 3)
                {
                    n = i + k;
                    r = j - k;
                }
                h = 0;
                for (a = 1; a <= kMark; a++)
                {
                    if (x[a] > n && x[a] < r)
                    {
                        h += 1;
                        aa[h] = x[a];
                        ab[h] = y[a];
                        ac[h] = p[a];
                        ad[h] = q[a];
                    }
                }
                // A lone point near the minimum fills slot 1 and near the maximum slot 2; a lone
                // point in the middle window is dropped.
                if (h == 1)
                {
                    if (c == 1)
                    {
                        e = 1;
                        nm[e] = 1;
                        xm[e] = aa[1];
                        ym[e] = ab[1];
                        pm[e] = ac[1];
                        qm[e] = ad[1];
                    }
                    if (c == 2)
                    {
                        e = 2;
                        nm[e] = 2;
                        xm[e] = aa[1];
                        ym[e] = ab[1];
                        pm[e] = ac[1];
                        qm[e] = ad[1];
                    }
                }
                if (h > 1)
                {
                    // sort by "ab"
                    for (a = 1; a < h; a++)
                    {
                        d = a + 1;
                        b = d;
                        for (; b <= h; b++)
                        {
                            if (ab[a] > ab[b])
                            {
                                l = aa[a];
                                m = ab[a];
                                w = ac[a];
                                z = ad[a];
                                aa[a] = aa[b];
                                ab[a] = ab[b];
                                ac[a] = ac[b];
                                ad[a] = ad[b];
                                aa[b] = l;
                                ab[b] = m;
                                ac[b] = w;
                                ad[b] = z;
                            }
                        }
                    }

                    // After sorting by y ascending, with all four values moved together: near the
                    // minimum, the lowest y goes to slot 1 and the highest to slot 3; the middle
                    // of three goes to slot 5. Four or more points write nothing.
                    if (c == 1)
                    {
                        if (h == 2)
                        {
                            nm[1] = 1;
                            xm[1] = aa[1];
                            ym[1] = ab[1];
                            pm[1] = ac[1];
                            qm[1] = ad[1];
                            e = 3;
                            nm[3] = 3;
                            xm[3] = aa[2];
                            ym[3] = ab[2];
                            pm[3] = ac[2];
                            qm[3] = ad[2];
                        }
                        if (h == 3)
                        {
                            nm[1] = 1;
                            xm[1] = aa[1];
                            ym[1] = ab[1];
                            pm[1] = ac[1];
                            qm[1] = ad[1];
                            e = 5;
                            nm[5] = 5;
                            xm[5] = aa[2];
                            ym[5] = ab[2];
                            pm[5] = ac[2];
                            qm[5] = ad[2];
                            nm[3] = 3;
                            xm[3] = aa[3];
                            ym[3] = ab[3];
                            pm[3] = ac[3];
                            qm[3] = ad[3];
                        }
                    }
                    // Near the maximum, the highest y goes to slot 2 and the lowest to slot 4; the
                    // middle of three goes to slot 6.
                    if (c == 2)
                    {
                        if (h == 2)
                        {
                            nm[2] = 2;
                            xm[2] = aa[2];
                            ym[2] = ab[2];
                            pm[2] = ac[2];
                            qm[2] = ad[2];
                            e = 4;
                            nm[4] = 4;
                            xm[4] = aa[1];
                            ym[4] = ab[1];
                            pm[4] = ac[1];
                            qm[4] = ad[1];
                        }
                        if (h == 3)
                        {
                            nm[2] = 2;
                            xm[2] = aa[3];
                            ym[2] = ab[3];
                            pm[2] = ac[3];
                            qm[2] = ad[3];
                            e = 6;
                            nm[6] = 6;
                            xm[6] = aa[2];
                            ym[6] = ab[2];
                            pm[6] = ac[2];
                            qm[6] = ad[2];
                            nm[4] = 4;
                            xm[4] = aa[1];
                            ym[4] = ab[1];
                            pm[4] = ac[1];
                            qm[4] = ad[1];
                        }
                    }
                    // The middle pair is used only after window 2 set e to 2 (one point) or 6
                    // (three points); otherwise it is dropped.
                    if (c == 3 && h == 2)
                    {
                        if (e == 2)
                        {
                            nm[3] = 3;
                            xm[3] = aa[1];
                            ym[3] = ab[1];
                            pm[3] = ac[1];
                            qm[3] = ad[1];
                            e = 4;
                            nm[4] = 4;
                            xm[4] = aa[2];
                            ym[4] = ab[2];
                            pm[4] = ac[2];
                            qm[4] = ad[2];
                        }
                        if (e == 6)
                        {
                            nm[7] = 7;
                            xm[7] = aa[1];
                            ym[7] = ab[1];
                            pm[7] = ac[1];
                            qm[7] = ad[1];
                            e = 8;
                            nm[8] = 8;
                            xm[8] = aa[2];
                            ym[8] = ab[2];
                            pm[8] = ac[2];
                            qm[8] = ad[2];
                        }
                    }
                }

                c += 1; // next loop
            }
            // kLab is the slot number of the last write, not a count of filled slots.
            kLab = e;
        }


        /// <summary>
        /// TransItems
        /// </summary>
        public static void TransItems(
            int kPnt, string[] namePnt,
            double[] xPnt, double[] yPnt, double[] zPnt,
            int kFot, string[] fotName,
            double[] xFot, double[] yFot, double[] zFot,
            out int kDop,
            ref string[] dopName,
            ref double[] dopScl,
            ref double[] dopAng,
            ref double[] pFact)
        {
            // The first pass forms centroids of the matched points. The second builds a scale and
            // angle for each point relative to those centroids. These are sorted by scale and a
            // middle value is kept.
            kDop = 0;

            string aa = "";
            double j = 0.0, i = 0.0;
            double n = 0.0, p = 0.0, q = 0.0, r = 0.0, w = 0.0, x = 0.0, y = 0.0, z = 0.0;

            // sum up
            for (int a = 1; a <= kPnt; a++)
            {
                // Only the first fotName with the same name counts here, because of the break. A
                // match enters the plan sums when x or y is non-zero, and the height sums when z
                // is non-zero.
                for (int b = 1; b <= kFot; b++)
                {
                    if (namePnt[a] == fotName[b])
                    {
                        if (xPnt[a] != 0.0 || yPnt[a] != 0.0)
                        {
                            n += xPnt[a];
                            p += yPnt[a];
                            r += xFot[b];
                            w += yFot[b];
                            y += 1.0;
                        }
                        if (zPnt[a] != 0.0)
                        {
                            q += zPnt[a];
                            x += zFot[b];
                            z += 1.0;
                        }
                        break;
                    }
                }
            }
            // With no plan matches y is 0.0, so n, p, r and w become NaN. The height means are
            // divided only when z > 0 and otherwise stay 0.0.
            n = n / y; p = p / y;
            if (z > 0.0) q = q / z;
            r = r / y; w = w / y;
            if (z > 0.0) x = x / z;

            // fill arrays dopScl, dopAng, etc.
            int d = 0;
            for (int a = 1; a <= kPnt; a++)
            {
                // This pass has no break, so a name repeated in fotName adds one entry per match.
                for (int b = 1; b <= kFot; b++)
                {
                    if (namePnt[a] == fotName[b])
                    {
                        if (xPnt[a] != 0.0 || yPnt[a] != 0.0)
                        {
                            double e = xPnt[a] - n;
                            double h = yPnt[a] - p;
                            double k = xFot[b] - r;
                            double l = yFot[b] - w;

                            // ScaleFact gets the Pnt and Fot offsets from their centroids. Entries
                            // with a scale below 0.001 are skipped as a whole, so dopName, dopScl
                            // and dopAng keep the same index for one point.
                            ScaleFact(h, e, k, l, out double mm);
                            if (!(mm < 0.001))
                            {
                                d += 1;
                                dopName[d] = namePnt[a];
                                dopAng[d] = AngleDifference(h, e, k, l);
                                dopScl[d] = mm;
                            }
                        }
                    }
                }
            }

            // sort by dopScl
            for (int a = 1; a < d; a++)
            {
                // Exchange sort ascending by scale, moving names and angles with it.
                int c = a + 1;
                for (int b = c; b <= d; b++)
                {
                    if (dopScl[a] > dopScl[b])
                    {
                        aa = dopName[a];
                        j = dopScl[a];
                        i = dopAng[a];
                        dopName[a] = dopName[b];
                        dopScl[a] = dopScl[b];
                        dopAng[a] = dopAng[b];
                        dopName[b] = aa;
                        dopScl[b] = j;
                        dopAng[b] = i;
                    }
                }
            }
            // kDop is the number of kept entries.
            kDop = d;

            // scale and angle from the sorted list
            if (d == 2)
            {
                // With exactly two entries, scale and angle are their means. With 0 or 1 entries
                // neither branch runs, and both stay 0.0, since the sort that reuses j and i as
                // swap space runs only for two or more.
                j = 0.5 * (dopScl[1] + dopScl[2]);
                i = 0.5 * (dopAng[1] + dopAng[2]);
            }
            if (d > 2)
            {
                // (d + 1) / 2 is the median index for odd d and the lower middle for even d: d = 5
                // picks 3, d = 4 picks 2.
                int a = (d + 1) / 2;
                j = dopScl[a];
                i = dopAng[a];
            }

            // store results
            pFact[1] = n;  // c-pnt x
            // pFact needs at least nine entries, since index 0 is unused.
            pFact[2] = p;  // c-pnt y
            pFact[3] = q;  // c-pnt z
            pFact[4] = r;  // c-pop x
            pFact[5] = w;  // c-pop y
            pFact[6] = x;  // c-pop z
            pFact[7] = j;  // scale
            pFact[8] = i;  // angle
        }
    }
}
