/*
 * Fits a smooth surface z(x, y) through up to 25 scattered points and evaluates it, and also holds
 * print-preview helpers that draw map items, line pieces, labels and nodes. Spl_apro centres the
 * points and calls BuildApproximation. BuildApproximation counts the polynomial terms and has Spal
 * normalise the coordinates and build a symmetric block system of radial kernel values and
 * monomials; Jobal then solves it with a ridge step into the coefficient array. EvaluatePoint and
 * Val later rebuild the surface value at any point from the coefficients, exponents, amin and dm
 * that the fit returned through ref parameters. The printing methods copy five frame corners, draw
 * only objects for which in_out gives a nonzero (for labels and nodes, positive) result, and scale
 * offsets from corner 2 into page pixels with y flipped.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace MyProfile
{
    partial class BorderPointMerger
    {
#region Apack
        /// <summary>
        /// Entry point of the fit. On return, yd holds kernel weights at 1..k and polynomial
        /// coefficients at k+1..k+ii, and aDop holds the normalised node coordinates. j1 holds the
        /// monomial exponents, and m, n1, ii, n2, amin and dm hold what Val needs. xh, yh and zh
        /// are the centroid removed before fitting. dps is the residual tolerance Jobal compares
        /// each entry against.
        /// </summary>
        public static void Spl_apro(
        ref int k, ref double[] x, ref double[] y, ref double[] z,
        ref double dps, ref double xh, ref double yh, ref double zh,
        ref int[,] j1, ref double[,] aDop, ref int m, ref int ii,
        ref int n1, ref int n2, ref double amin, ref double dm, ref double[] yd)
        {
            // The work matrices are 30 by 30 with 1-based indexing, so n2 = k + ii may reach at
            // most 29; with k capped at 25 and ii = 3 it reaches 28.
            const int N3 = 30;
            int[,] j2 = new int[N3, N3];
            double[,] a = new double[N3, N3];
            double[,] h = new double[N3, N3];
            // The flat buffers of 800 hold an n2 by n2 matrix row by row from index 1; for n2 = 28
            // that needs 784 entries.
            int[] iVec = new int[800];
            int[] jVec = new int[800];
            double[] at = new double[800];
            double[] b = new double[800];
            double[] c = new double[800];
            double[] d = new double[800];
            double[] e = new double[800];
            double[] f = new double[800];
            double[] g = new double[800];
            int[] jj1 = new int[800];
            xh = 0.0;
            yh = 0.0;
            zh = 0.0;
            n2 = 0;
            dm = 0.0;
            ii = 0;
            // Only the first 25 points take part in the fit, which keeps n2 inside the 30-size
            // work arrays; k is ref, so the caller sees the reduced count.
            if (k > 25)
                k = 25;
            // x, y and z are shifted in place by their means, and xh, yh, zh receive those means.
            CoordCentre(k, ref x, ref y, ref z, ref xh, ref yh, ref zh);
            double r = 0.0000001;
            // m = 2 with n1 = 2 dimensions selects the r^2 log r^2 kernel in Spal and Val (the
            // thin-plate spline) plus the three monomials 1, x, y.
            m = 2;
            n1 = 2;
            // i becomes ro in Spal, so zero puts zeros on the kernel diagonal and the fit passes
            // through the points. inc becomes both h and s in Jobal, so 1e-7 + 1e-7 = 2e-7 is
            // added to the diagonal of the squared matrix.
            double i = 0.0, inc = r, dps1 = dps;
            amin = -r;
            // The local a receives the raw x and y as ao inside BuildApproximation, while the
            // caller's aDop receives the normalised copies that Val needs later.
            BuildApproximation(ref a, k, ref x, ref y, ref z, ref h, ref m, ref n2, ref j1, ref j2, ref i, ref inc, ref dps1, ref at, ref b, ref c,
                 ref d, ref yd, ref e, ref n1, ref jj1, ref amin, ref dm, ref ii, ref f, ref iVec, ref aDop, ref g, ref jVec);
            // Restores the caller's points to their original frame. The fitted surface itself
            // stays in the centred frame, so a query point needs xh and yh subtracted before
            // EvaluatePoint and zh added to its result.
            for (int j = 1; j <= k; j++)
            {
                x[j] = x[j]+xh;
                y[j] = y[j]+yh;
                z[j] = z[j]+zh;
            }
        }
        /// <summary>
        /// Evaluates the fitted surface at (x, y) into z. k must be the node count of the fit, ao
        /// the normalised nodes (aDop from Spl_apro), and y1 the coefficient array yd. m, n1, ii,
        /// n2, j1, amin and dm must be the values Spl_apro returned.
        /// </summary>
        public static void EvaluatePoint(int k, ref double x, ref double y, ref int m, ref int n1, ref int ii, ref int n2, ref int[,] j1,
                               ref double[,] ao, ref double amin, ref double dm, ref double z, ref double[] y1)
        {
            // XY - GIVE POINT
            // Z - WANTED VALUE
            // AL - GIVES PARABOLA FORM,CORRESPONDING TO N1
            double[] al = new double[10];
            double[] cb = new double[10];
            z = 0.0;
            // cb is read from index 1, so slots 1 and 2 are the two coordinates Val normalises;
            // the arrays of 10 limit n1 to 9.
            cb[1] = x;
            cb[2] = y;
            Val(ref k, ref m, ref n1, ref ii, ref n2, ref cb, ref al, ref y1, ref j1, ref ao, ref amin, ref dm, ref z);
        }
        /// <summary>
        /// Counts the monomials of degree below m in n1 variables and sizes the system as n2. Spal
        /// then builds the system matrix in h, the right-hand side is padded with zeros, and Jobal
        /// solves into yd. ao gets the raw coordinates and a the normalised ones.
        /// </summary>
        public static void BuildApproximation(ref double[,] ao,
                            int k, ref double[] x, ref double[] y, ref double[] z, ref double[,] h, ref int m,
                            ref int n2, ref int[,] j1, ref int[,] j2, ref double ro, ref double al, ref double p, ref double[] ata,
                            ref double[] asa, ref double[] rvek, ref double[] t1, ref double[] yd, ref double[] av, ref int n1,
                            ref int[] jj1, ref double amin, ref double dm, ref int ii, ref double[] hh, ref int[] jj2,
                            ref double[,] a, ref double[] hDop, ref int[] jDop)
        {
            // ii is the binomial coefficient C(n1 + m - 1, n1), computed as n!/(n1!*(m-1)!). For m
            // = 2 and n1 = 2: n = 3, 3! = 6, 2! = 2, 1! = 1, so ii = 6 / 2 = 3 (1, x, y). The int
            // factorials overflow once n passes 12.
            int n = n1 + m - 1;
            int m1 = m - 1;
            int j1n = 1, j2n = 1, j3n = 1;
            for (int j = 1; j <= n; j++)
            {
                j1n *= j;
            }
            for (int j = 1; j <= n1; j++)
            {
                j2n *= j;
            }
            for (int j = 1; j <= m1; j++)
            {
                j3n *= j;
            }
            ii = j1n / (j2n * j3n);
            // There is one unknown weight per point plus one coefficient per monomial, so the
            // system is (k + ii) square; 25 points give 28.
            n2 = k + ii;
            for (int j = 1; j <= k; j++)
            {
                ao[j, 1] = x[j];
                ao[j, 2] = y[j];
            }
            double amax = 0.0;
            int ie = 0;
            // ro is the value placed on the kernel diagonal. amax and ie are filled by Spal but
            // stay local here.
            Spal(k, m, n1, ref ro, ref ao, ref a, ref h, ref j1, ref j2, ref ii, ref n2,
                      ref amin, ref amax, ref dm, ref ie);
            double inc = al;
            // Rows k+1..n2 are the side conditions that the kernel weights sum to zero against
            // each monomial, so their right-hand side is zero; z must therefore have at least n2 +
            // 1 elements.
            for (int j = k + 1; j <= n2; j++)
            {
                z[j] = 0;
            }
            // al is passed both as the start value h and the step s. The solution lands in yd,
            // which is Jobal's c.
            Jobal(ref inc, ref al, ref p, ref n2, ref h, ref z, ref yd, ref ata, ref asa, ref rvek, ref jj1,
                  ref j2, ref t1, ref av, ref hDop, ref jDop);
            return;
        }  /* BuildApproximation */
        // subroutine for evaluation
        public static void Val(ref int n, ref int m, ref int n1, ref int ii, ref int n2, ref double[] c1, ref double[] c, ref double[] b, ref int[,] j1, ref double[,] a,
                                      ref double amin, ref double dm, ref double tk)
        {
            int mDop;
            double asDop, dDop;
            //CALCULATION OF VALUE FUNCTION AT THE PT C1
            for (int j = 1; j <= n1; j++)
            {
                // Maps the point into the same normalised range as Spal by amin and dm. It then
                // sums each node's kernel term weighted by b[1..n] and adds each monomial weighted
                // by b[n+1..n+ii]. The odd or even n1 choice of kernel matches Spal's, so the
                // coefficients fit these values.
                c[j] = (c1[j] - amin) / dm;
            }
            tk = 0.0;
            dDop = 0.0;
            asDop = 0.0;
            // asDop is n1 mod 2 as a double: 1 for odd n1, 0 for even.
            int is2 = n1 / 2;
            asDop = (double)(n1 - 2 * is2);
            if (asDop != 0.0)
            {
                // For odd n1 the kernel is r^(2m - n1), computed as exp(mDop * log r).
                mDop = 2 * m - n1;
                for (int j = 1; j <= n; j++)
                {
                    dDop = 0.0;
                    for (int l = 1; l <= n1; l++)
                    {
                        dDop = dDop + (c[l] - a[j, l]) * (c[l] - a[j, l]);
                    }
                    tk = tk + b[j] * Math.Exp((double)mDop * Math.Log(Math.Sqrt(dDop)));
                }
            }
            if (asDop == 0.0)
            {
                // For even n1 the kernel is written with the squared distance as (r^2)^mDop *
                // log(r^2), with mDop = m - n1/2. For m = 2 and n1 = 2 this is r^2 log r^2; a
                // squared distance of 0.25 gives 0.25 * log 0.25, about -0.347.
                mDop = m - n1 / 2;
                for (int j = 1; j <= n; j++)
                {
                    dDop = 0.0;
                    for (int l = 1; l <= n1; l++)
                    {
                        dDop = dDop + (c[l] - a[j, l]) * (c[l] - a[j, l]);
                    }
                    // The term tends to zero with the distance while log of zero is not finite, so
                    // nodes within a squared distance of 0.000001 add nothing.
                    if (dDop > 0.000001)
                    {
                        tk = tk + b[j] * Math.Exp((double)mDop * Math.Log(dDop)) * Math.Log(dDop);
                    }
                }
            }
            // Monomials are formed as exp(exponent * log c), so coordinates near zero are lifted
            // to 0.000001 to keep the log finite; a zero exponent still gives a factor of 1.
            for (int j = 1; j <= n1; j++)
                if (Math.Abs(c[j]) <= 0.000001)
                    c[j] = 0.000001;
            // Monomial j is the product of c[l]^j1[l, j] over the variables. With the exponents
            // Spal builds for m = 2 and n1 = 2, the three terms are b[n+1], b[n+2]*x and b[n+3]*y.
            for (int j = 1; j <= ii; j++)
            {
                dDop = b[j + n];
                for (int l = 1; l <= n1; l++)
                {
                    dDop *= Math.Exp((double)j1[l, j] * Math.Log(c[l]));
                }
                tk += dDop;
            }
        }  /* Val */
        /// <summary>
        /// Subtracts the mean of points 1..k from each coordinate in place and returns the means. k
        /// must be positive: with k zero the sums are 0 and each mean becomes 0/0, which is NaN.
        /// </summary>
        public static void CoordCentre(int k, ref double[] x, ref double[] y, ref double[] z, ref double xCent, ref double yCent, ref double zCent)
        {
            //  ASKING CENTRE OF GRAVITY CIRCLES
            xCent = 0.0;
            yCent = 0.0;
            zCent = 0.0;
            for (int j = 1; j <= k; j++)
            {
                xCent = xCent + x[j];
                yCent = yCent + y[j];
                zCent = zCent + z[j];
            }
            xCent = xCent / k;
            yCent = yCent / k;
            zCent = zCent / k;
            for (int j = 1; j <= k; j++)
            {
                x[j] = x[j]-xCent;
                y[j] = y[j]-yCent;
                z[j] = z[j]-zCent;
            }
        }
        /// <summary>
        /// Normalises n nodes of n1 coordinates and builds the monomial exponent table j1. It fills
        /// h with the symmetric system [K P; P^T 0]: K is the n by n kernel matrix of node
        /// distances, P the n by ii matrix of monomial values at each node, and the lower-right ii
        /// by ii block is zero. On either guard failure ie becomes 1 and the method returns before
        /// any of this is built.
        /// </summary>
        public static void Spal(int n, int m, int n1, ref double ro, ref double[,] ao, ref double[,] a, ref double[,] h, ref int[,] j1,
            ref int[,] j2, ref int ii, ref int n2, ref double amin, ref double amax, ref double dm, ref int ie)
        {
            // TO CALCULATE PREPARATIONS FOR INTERPOLATION AND EVALUATION
            //
            // N>II - INTERPOLATION REASONABLE
            // N1.LE.M*2 - EVALUATION REASONABLE
            amin = 0.0;
            amax = 0.0;
            dm = 0.0;
            ie = 0;
            int nc, lz, k, n3, j;
            double sum, s = 0.0;
            double asd = 0.0;
            int i;
            nc = n + 1;
            if (n <= ii)
            {
                ie = 1;
                return;
            }
            if (n1 > m * 2)
            {
                ie = 1;
                return;
            }
            // Sentinels for the min and max search; coordinates beyond plus or minus 9.9999999e+06
            // do not move them.
            amin = 9.9999999e+06;
            amax = -9.9999999e+06;
            for (k = 1; k <= n; k++)
            {
                for (i = 1; i <= n1; i++)
                {
                    if (ao[k, i] < amin) amin = ao[k, i];
                    if (ao[k, i] > amax) amax = ao[k, i];
                }
            }
            // amin is lowered slightly so every normalised coordinate is strictly positive, which
            // the log-based powers here and in Val need. A single dm serves all axes, so the shape
            // of the point cloud keeps its aspect. Example: x in [10, 20] and y in [12, 15] give
            // amin 9.99999 and dm 10.00001, and (20, 15) maps to about (1.0, 0.5).
            amin = amin-0.00001;
            dm = amax-amin;
            for (k = 1; k <= n; k++)
            {
                for (i = 1; i <= n1; i++)
                {
                    a[k, i] = (ao[k, i]-amin) / dm;
                }
            }
            sum = 0.0;
            for (i = 1; i <= n1; i++)
            {
                for (n3 = 1; n3 <= ii; n3++)
                {
                    j2[i, n3] = 0;
                    j1[i, n3] = 0;
                }
            }
            // Column k of j1 and j2 holds the power of each variable in monomial k. The first
            // variable gets powers 0..m-1 in the first m columns, and all other rows start at 0.
            for (i = 1; i <= m; i++)
            {
                j1[1, i] = i - 1;
                j2[1, i] = j1[1, i];
            }
            n3 = m;
            // Each pass adds the next variable. For every existing column whose total degree lz is
            // below m - 1, new columns copy it and raise the new variable to 1, 2, ... up to the
            // degree limit; the pass stops once ii columns exist. For m = 2 and n1 = 2, columns
            // (0,0) and (1,0) exist, column 1 has lz 0, so column 3 becomes (0,1) and n3 reaches
            // ii = 3.
            for (i = 1; i <= n1 - 1; i++)
            {
                int kMax = n3;
                for (k = 1; k <= kMax; k++)
                {
                    lz = 0;
                    for (j = 1; j <= n1; j++)
                    {
                        lz = lz + j2[j, k];
                    }
                    if (lz < m - 1)
                    {
                        int n3p1 = n3 + 1;
                        int n3pm1mlz = n3 + m - 1 - lz;
                        for (j = n3p1; j <= n3pm1mlz; j++)
                        {
                            for (int l = 1; l <= i; l++)
                            {
                                j2[l, j] = j2[l, k];
                                j2[i + 1, j] = j - n3;
                            }
                        }
                        n3 = n3 + m - lz - 1;
                    }
                    if (n3 >= ii) break;
                }
                // j2 is the working table, and j1 receives its first ii columns after each pass.
                for (j = 1; j <= ii; j++)
                {
                    for (k = 1; k <= n1; k++)
                    {
                        j1[k, j] = j2[k, j];
                    }
                }
            }
            // Fills the P blocks (columns and rows n+1..n+ii) with the monomial values at each
            // node, mirrored so h stays symmetric. After the amin shift no normalised coordinate
            // is zero, so the logs here are finite.
            for (i = 1; i <= n; i++)
            {
                for (k = 1; k <= ii; k++)
                {
                    sum = 1.0;
                    for (j = 1; j <= n1; j++)
                    {
                        if (a[i, j] != 0.0)
                        {
                            s = Math.Exp((double)j1[j, k] * Math.Log(a[i, j]));
                            sum = sum * s;
                        }
                        else
                        {
                            sum = 0.0;
                        }
                    }
                    h[i, k + n] = sum;
                    h[k + n, i] = sum;
                }
            }
            // In the kernel block, odd n1 uses r^(2m - n1) and even n1 uses (r^2)^(m - n1/2) * log
            // r^2, the same forms Val evaluates. Coincident nodes get 0, and only the upper
            // triangle is computed before being mirrored.
            int is2 = n1 / 2;
            s = (double)(n1 - 2 * is2);
            if (s != 0.0)
            {
                lz = 2 * m - n1;
                for (i = 1; i <= n; i++)
                {
                    int im1 = i + 1;
                    for (k = im1; k <= n; k++)
                    {
                        sum = 0.0;
                        for (j = 1; j <= n1; j++)
                        {
                            sum = sum + (a[i, j] - a[k, j]) * (a[i, j] - a[k, j]);
                        }
                        if (sum != 0.0)
                        {
                            h[i, k] = Math.Exp((double)lz * Math.Log(Math.Sqrt(sum)));
                            h[k, i] = 0;
                        }
                        if (sum == 0.0)
                        {
                            h[i, k] = 0;
                        }
                        h[k, i] = h[i, k];
                    }
                }
            }
            if (s == 0.0)
            {
                lz = m - n1 / 2;
                for (i = 1; i <= n - 1; i++)
                {
                    int ip1 = i + 1;
                    for (k = ip1; k <= n; k++)
                    {
                        sum = 0.0;
                        for (j = 1; j <= n1; j++)
                        {
                            sum = sum + (a[i, j] - a[k, j]) * (a[i, j] - a[k, j]);
                        }
                        if (sum != 0.0)
                        {
                            h[i, k] = Math.Log(sum) * Math.Exp((double)lz * Math.Log(sum));
                        }
                        if (sum == 0.0)
                        {
                            h[i, k] = 0d;
                        }
                        h[k, i] = h[i, k];
                    }
                }
            }

            // With ro zero, as Spl_apro passes, the kernel diagonal is 0 and the fit interpolates
            // the nodes.
            if (ro != 0.0)
            {
                is2 = Convert.ToInt32((n1 - 1) / 2 + 0.1);
                asd %= is2 / 2;
                if (asd != 0.0)
                {
                    sum = -1d / ro;
                }
                if (asd == 0.0)
                {
                    sum = 1.0;
                }
            }
            if (ro == 0.0)
            {
                sum = 0.0;
            }
            for (i = 1; i <= n; i++)
            {
                h[i, i] = sum;
            }
            // The monomial-by-monomial block must be zero for the side conditions to hold.
            for (i = nc; i <= n2; i++)
            {
                for (k = nc; k <= n2; k++)
                {
                    h[i, k] = 0;
                }
            }
            return;
        }  /* Spal */
        /// <summary>
        /// Solves aa*c = bb for the m by m symmetric matrix aa with a ridge step, c = (aa*aa +
        /// kI)^-1 * aa * bb, where k = h + s. It then forms the residual aa*c - bb. If every entry
        /// is within p it returns at once; otherwise by[1] receives the mean absolute residual.
        /// bx[1] records the k used, and with w = 1 only one k is tried.
        /// </summary>
        public static void Jobal(ref double h, ref double s, ref double p, ref int m, ref double[,] aa, ref double[] bb, ref double[] c, ref double[] dd, ref double[] g, ref double[] gg,
                                 ref int[] ll, ref int[,] mm, ref double[] bx, ref double[] by, ref double[] aDop, ref int[] jDop)
        {
            int a, b, d, e, i, j;
            double k, l, n, q, r;
            int w = 1;
            r = 0.0;
            a = m;
            k = h;
            b = m * m;
            j = 0;

            // Flattens aa row by row into aDop from index 1, the layout passed to Gmprd and Minv:
            // entry (x, y) sits at (x-1)*m + y, so m = 28 fills 784 slots.
            for (int x = 1; x <= m; x++)
            {
                for (int y = 1; y <= m; y++)
                {
                    j = j + 1;
                    aDop[j] = aa[x, y];
                }
            }
            for (int z = 1; z <= m; z++)
            {
                jDop[z] = mm[z, 1];
            }
            // d = m + 1 is the step between diagonal entries in the flat layout: positions 1, m+2,
            // 2m+3, and so on.
            d = m + 1;
            Gmprd(aDop, aDop, ref g, m, m, m);// G=MATMUL(A,A)
            for (i = 1; i <= w; i++)
            {
                for (int iCopy = 1; iCopy <= b; iCopy++)
                {
                    dd[iCopy] = g[iCopy];
                }
                // With Spl_apro's values, h = s = 1e-7, so k = 2e-7 is added to each diagonal
                // entry of aa*aa.
                k = k + s;
                bx[i] = k;
                l = 0.0;
                n = 0.0;
                int iDiag = 1;
                while (iDiag <= b)
                {
                    dd[iDiag] = g[iDiag] + k;
                    iDiag += d;
                }
                // After this call dd is used as the inverse of aa*aa + kI; r is an out value that
                // is not read here.
                Minv(ref dd, m, out r, ref ll, ref jDop);
                Gmprd(dd, aDop, ref gg, m, m, m);// GG=MATMUL(DD,AA)
                Gmprd(gg, bb, ref c, m, m, 1);// C=MATMUL(GG,BB)
                // dd is reused to hold aa*c, so it can be compared with bb entry by entry.
                Gmprd(aDop, c, ref dd, m, m, 1);// DD=MATMUL(AA,C)
                e = 0;
                // A single entry off by more than p is enough to fail the check.
                for (int iChk = 1; iChk <= a; iChk++)
                {
                    q = Math.Abs(dd[iChk] - bb[iChk]);
                    if (q > p)
                    {
                        e = e + 1;
                        break;
                    }
                }
                if (e == 0)
                {
                    return;
                }
                // The mean absolute residual is taken over all m entries and stored for the
                // current trial.
                for (int iSum = 1; iSum <= a; iSum++)
                {
                    q = Math.Abs(dd[iSum] - bb[iSum]);
                    n = n + 1;
                    l = l + q;
                }
                by[i] = l / n;
                e = 1;
            }
            return;
        }  /* Jobal */
        /// <summary>
        /// Returns in i1 the index from neInd[1..ken], and in i2 the index from nfInd[1..kfn],
        /// whose point (xPnt, yPnt) lies nearest to (x1, y1). An empty list leaves its result at 0,
        /// and on equal distances the earlier index wins because the comparison is strict.
        /// </summary>
        public static void PointBox(double x1, double y1, int ken, int[] neInd, int kfn, int[] nfInd,
            double[] xPnt, double[] yPnt, out int i1, out int i2)
        {
            i1 = 0;
            i2 = 0;
            int n;
            double x, y;
            double dRastmin = 9.9999999e+06;
            double dRast;
            for (int i = 1; i <= ken; i++)
            {
                n = neInd[i];
                x = xPnt[n] - x1;
                y = yPnt[n] - y1;
                dRast = Math.Sqrt(x * x + y * y);
                if (dRastmin > dRast)
                {
                    dRastmin = dRast;
                    i1 = n;
                }
            } // for
            dRastmin = 9.9999999e+06;
            for (int i = 1; i <= kfn; i++)
            {
                n = nfInd[i];
                x = xPnt[n] - x1;
                y = yPnt[n] - y1;
                dRast = Math.Sqrt(x * x + y * y);
                if (dRastmin > dRast)
                {
                    dRastmin = dRast;
                    i2 = n;
                }
            } // for
        }

        // --- PrevPrint ---------------
        public static void Print_ItemLine(PrintPageEventArgs e, string fitemLine, double sPixInch, int iScaleMap,
                                          double[] xCorner, double[] yCorner, int kItem, int[] numSign, int[] numItem,
                                          double[] xItem, double[] yItem, double[] azim, int[] itemLoc, int[] nBaseSymb,
                                          string[] sInscr, double[] hInscr, int[] iColInscr, int[] ixSqu, int[] iySqu,
                                          int[] nColorItm, int[] nDop1, int[] nDop2, SolidBrush[] brColor, Pen[] pnColor,
                                          int iColorPrint, int xPageBeg, int yPageBeg)
        {
            // Draws each item with a nonzero numItem that lies inside the frame. When SelItemLine
            // accepts it, the inscription is drawn at a place chosen by itemLoc; otherwise the
            // item's sign shape is drawn, rotated by its azimuth. Positions are mapped to page
            // pixels relative to corner 2 and (xPageBeg, yPageBeg).
            int j, jn, iaccept, iColor, ih, iw, nc, imod;
            double pi = 3.1415926;
            string s = "";
            int iDopHixX, iDopHixY, nLenLine;
            double dDoplog;
            double[] xFrames = new double[10];
            double[] yFrames = new double[10];
            iaccept = 0;
            iColor = 0;
            ih = 0;
            iw = 0;
            nc = 0;
            int iGrMap;
            int ixRasch, iyRasch, ixRasch1, iyRasch1;

            // maxNeap passes by reference through doubleArray for each array; if kItem exceeds the
            // value left afterwards, a message is shown and nothing is drawn.
            int maxNeap = 999999;
            doubleArray(xItem, ref maxNeap);
            doubleArray(yItem, ref maxNeap);
            doubleArray(azim, ref maxNeap);
            if (kItem > maxNeap)
            {
                System.Windows.Forms.MessageBox.Show("Index array Print_ItemLine");
                return;
            }
            SolidBrush brBlack = new SolidBrush(Color.Black);
            // iScaleMap is read as a percentage, so 100 gives dMastab 1.0.
            double dMastab = 0.01 * (double)iScaleMap;
            // Corners 1..5 go to xFrames[0..4], leaving j = 4 as the last index that in_out
            // receives.
            j = -1;
            for (int i = 1; i <= 5; i++)
            {
                j++;
                xFrames[j] = xCorner[i];
                yFrames[j] = yCorner[i];
            }
            /* *   PRINT OF NEAP (LINE & SQVARYK & INSCRIPTION) *********/
            for (int neapObj = 1; neapObj <= kItem; neapObj++)
            {
                if (numItem[neapObj] == 0)
                {
                    continue;
                }
                double azimObj = azim[neapObj];
                // azimRad is the direction perpendicular to the item's azimuth, wrapped so it
                // stays within 2 pi; inscriptions and signs are shifted along it.
                double azimRad = azimObj + 0.5 * pi;
                if (azimRad > 2.0 * pi)
                    azimRad -= 2.0 * pi;
                int isign = numSign[neapObj];
                int iLoc = itemLoc[isign];// for sign line or square
                int symbInd = nBaseSymb[isign];
                int iInside = in_out(j, ref xFrames, ref yFrames, xItem[neapObj], yItem[neapObj]);
                if (iInside == 0)
                    continue;
                double x = xItem[neapObj] - xCorner[2];
                double y = yItem[neapObj] - yCorner[2];
                // Offsets from corner 2 become pixels through 10/(dMastab*sPixInch), and the y
                // offset is subtracted because page y grows downward. Example: iScaleMap 100,
                // sPixInch 0.5 and an x offset of 5 give 10*5/1/0.5 = 100 pixels.
                int xCoord = Convert.ToInt32(10.0 * x / dMastab / sPixInch);
                int yCoord = Convert.ToInt32(10.0 * y / dMastab / sPixInch);
                int ixx0 = xPageBeg + xCoord;  // CENTR ITEM
                int iyy0 = yPageBeg - yCoord;
                // For a negative numItem, SelItemLine is not called, so iaccept, iw, ih, nc, s and
                // iColor keep the previous item's values (0 and empty before the first).
                if (numItem[neapObj] > 0)
                {
                    SelItemLine(fitemLine, numItem[neapObj], out iaccept, out iw, out ih, out nc, ixSqu, iySqu,
                                nColorItm, out s, out iColor);
                }
                //
                //     print the line, square and inscription for the point when the sing is defined
                //
                if (iaccept > 0)
                {
                    // nLenLine is the length of the text SelItemLine returned, read before s is
                    // replaced by the sign's inscription; it sizes the white line below.
                    nLenLine = s.Length;
                    s = sInscr[isign]; // inscription of current item (type  *s)
                    dDoplog = hInscr[isign];  // format of inscription         
                    iColor = iColInscr[isign];
                    SolidBrush brColor1 = brColor[iColor];
                    // Text height in pixels is the inscription format divided by sPixInch, and
                    // iLetPix, 80 percent of it, is the spacing unit.
                    ih = Convert.ToInt32(dDoplog / sPixInch);
                    int iLetPix = Convert.ToInt32((double)ih * 0.8);
                    imod = RadGrad(azim[neapObj]);
                    if (iLoc == 2) // if geomLine
                    {
                        // A 5-pixel white line of half length nLenLine*iLetPix runs along the
                        // azimuth through the centre, and the text is drawn over it. Example: 3
                        // characters with iLetPix 8 reach 24 pixels each way.
                        ixRasch = Convert.ToInt32((double)ixx0 - (double)nLenLine * iLetPix * Math.Cos(azimObj));
                        iyRasch = Convert.ToInt32((double)iyy0 - (double)nLenLine * iLetPix * Math.Sin(azimObj));
                        ixRasch1 = Convert.ToInt32((double)ixx0 + (double)nLenLine * iLetPix * Math.Cos(azimObj));
                        iyRasch1 = Convert.ToInt32((double)iyy0 + (double)nLenLine * iLetPix * Math.Sin(azimObj));
                        Pen pnBr = new Pen(Color.White);
                        pnBr.Width = 5f;
                        e.Graphics.DrawLine(pnBr, ixRasch, iyRasch, ixRasch1, iyRasch1);
                        pnBr.Dispose();
                        // iColorPrint 0 draws in black and a positive value in the sign's colour;
                        // a negative value draws no text.
                        if (iColorPrint == 0)
                            RotTextPrevPrint(e, s, ixx0, iyy0, ih, imod, brBlack, 1);
                        if (iColorPrint > 0)
                            RotTextPrevPrint(e, s, ixx0, iyy0, ih, imod, brColor1, 1);
                    }
                    //
                    if (iLoc == 1) // ierramped to the left
                    {
                        iGrMap = 1;
                        iDopHixX = 0;
                        iDopHixY = 0;
                        // Left placement moves the text back along the perpendicular by iLetPix
                        // for symbol indexes below 8, and by the full height for index 8. Any
                        // other index leaves both coordinates at 0.
                        if (symbInd < 8)
                        {  //graf.alfanumer or symbols
                            iDopHixX = ixx0 - Convert.ToInt32((double)iLetPix * Math.Cos(azimRad));
                            iDopHixY = iyy0 - Convert.ToInt32((double)iLetPix * Math.Sin(azimRad));
                        }
                        if (symbInd == 8)
                        { // vectorgram
                            iDopHixX = ixx0 - Convert.ToInt32((double)ih * Math.Cos(azimRad));
                            iDopHixY = iyy0 - Convert.ToInt32((double)ih * Math.Sin(azimRad));
                        }
                        if (iColorPrint == 0)
                            RotTextPrevPrint(e, s, iDopHixX, iDopHixY, ih, imod, brBlack, iGrMap);
                        if (iColorPrint > 0)
                            RotTextPrevPrint(e, s, iDopHixX, iDopHixY, ih, imod, brColor1, iGrMap);
                    }
                    //
                    if (iLoc == 3)
                    { // to the right
                        iGrMap = 1;
                        iDopHixX = 0;
                        iDopHixY = 0;
                        // Right placement mirrors the left case, moving forward along the
                        // perpendicular.
                        if (symbInd < 8)
                        {// graphems
                            iDopHixX = ixx0 + Convert.ToInt32((double)iLetPix * Math.Cos(azimRad));
                            iDopHixY = iyy0 + Convert.ToInt32((double)iLetPix * Math.Sin(azimRad));
                        }
                        if (symbInd == 8)
                        { // vectorgram
                            iDopHixX = ixx0 + Convert.ToInt32((double)ih * Math.Cos(azimRad));
                            iDopHixY = iyy0 + Convert.ToInt32((double)ih * Math.Sin(azimRad));
                        }
                        if (iColorPrint == 0)
                            RotTextPrevPrint(e, s, iDopHixX, iDopHixY, ih, imod, brBlack, iGrMap);
                        if (iColorPrint > 0)
                            RotTextPrevPrint(e, s, iDopHixX, iDopHixY, ih, imod, brColor1, iGrMap);
                    }
                }
                //
                //     the printing of inscriptions was switced off
                //
                if (iaccept == 0)
                {  // Sing print
                    // The start point moves back by half the height along the perpendicular and
                    // half the width along the azimuth, so the sign is centred on the item.
                    jn = iw / 2;
                    imod = ih / 2;
                    iDopHixX = ixx0 - Convert.ToInt32((double)imod * Math.Cos(azimRad));
                    iDopHixY = iyy0 - Convert.ToInt32((double)imod * Math.Sin(azimRad));
                    iDopHixX = iDopHixX - Convert.ToInt32((double)jn * Math.Cos(azimObj));
                    iDopHixY = iDopHixY - Convert.ToInt32((double)jn * Math.Sin(azimObj));
                    // Each outline vertex of the sign is rotated by azimObj with the usual
                    // rotation formula into nDop1 and nDop2; each product is rounded on its own
                    // before the sum.
                    for (int kgc = 1; kgc <= nc; kgc++)
                    {
                        nDop1[kgc] = Convert.ToInt32((double)ixSqu[kgc] * Math.Cos(azimObj)) -
                                     Convert.ToInt32((double)iySqu[kgc] * Math.Sin(azimObj));
                        nDop2[kgc] = Convert.ToInt32((double)ixSqu[kgc] * Math.Sin(azimObj)) +
                                     Convert.ToInt32((double)iySqu[kgc] * Math.Cos(azimObj));
                    }
                    Print_SignDraw(e, iDopHixX, iDopHixY, nc, nDop1, nDop2, nColorItm, brColor, iColorPrint);
                }
                /*   END OF NEAP & INSCRIPTION PRINT */
            } // for (neapOb
            // Only the black brush created here is disposed; brColor and pnColor belong to the
            // caller.
            brBlack.Dispose();
        }  /* Print_ItemLine */

        //  This function prints the part of graph includes profiles,
        //  nodes and parts of some arbitrary lines
        public static void Print_PartLines(PrintPageEventArgs e, double sPixInch, int iScaleMap,
                                           double[] xCorner, double[] yCorner, int kp, double[] xp, double[] yp, int[] np,
                                           int kl, double[] xa, double[] ya, double[] xb, double[] yb, int[] nw, int[] nc, double[] xc, double[] yc,
                                           double[] xd, double[] yd, double[] xt, double[] yt, int[] nDop, int[] nDop1, int[] nDop2,
                                           SolidBrush[] brColor, Pen[] pnColor, int ix, int iy, int iColorPrint)
        {
            // Marks kp points as 2 by 2 squares and draws kl segments from (xa, ya) to (xb, yb),
            // cut to the frame by ClipLine. ix and iy are the page position of corner 2.
            int iMm;
            Pen pn;
            double x, y;
            double[] xFrames = new double[10];
            double[] yFrames = new double[10];
            int i, j, i1, i2, iFrag, k, ix0, iy0, ixx0, iyy0, nn, iyy1, jj, kk;
            double x0k = 0.0, dMin = 0, dMax = 0;
            int indLeft = 0;

            if (kp == 0 & kl == 0) return;
            double sMap = 0.01 * iScaleMap;
            //
            j = -1;
            for (i1 = 1; i1 <= 5; i1++)
            {
                j += 1;
                xFrames[j] = xCorner[i1];
                yFrames[j] = yCorner[i1];
            }
            // SQUARE PRINT
            if (kp > 0)
            {
                for (i2 = 1; i2 <= kp; i2++)
                {
                    iFrag = in_out(j, ref xFrames, ref yFrames, xp[i2], yp[i2]);
                    if (iFrag != 0)
                    {
                        x = xp[i2] - xCorner[2];
                        y = yp[i2] - yCorner[2];
                        ix0 = Convert.ToInt32(10.0 * x / sMap / sPixInch);
                        iy0 = Convert.ToInt32(10.0 * y / sMap / sPixInch);
                        ixx0 = ix + ix0;
                        iyy0 = iy - iy0;
                        iMm = np[i2];
                        // Monochrome printing uses colour index 1 for every point and line.
                        if (iColorPrint == 0) iMm = 1;
                        SolidBrush brColor1 = brColor[iMm];
                        e.Graphics.FillRectangle(brColor1, ixx0 - 1, iyy0 - 1, 2, 2);
                    }
                }
            }

            // OUTPUT OF LINES (CLIPPING USING) 
            if (kl == 0) return;
            //
            for (int il = 1; il <= kl; il++)
            {
                /* IS THE REQUIRED RANGE OR LINES CROSSING OR FULLY UNDER PROFILE */
                i1 = in_out(j, ref xFrames, ref yFrames, xa[il], ya[il]);
                // A segment goes to ClipLine only if at least one endpoint lies inside the frame;
                // one with both ends outside is skipped even if it crosses the frame.
                i2 = in_out(j, ref xFrames, ref yFrames, xb[il], yb[il]);
                //---------------------------------------------------------------
                if (i1 != 0 || i2 != 0)
                {
                    // The segment becomes a two-vertex polyline in xt and yt at indexes 0 and 1,
                    // with k = 1 as its last index.
                    k = 0;
                    xt[k] = xa[il];
                    yt[k] = ya[il];
                    k += 1;
                    xt[k] = xb[il];
                    yt[k] = yb[il];
                    dMin = 0.0;
                    dMax = 0.0;
                    iMm = 0;
                    ClipLine(j, xFrames, yFrames, k, xt, yt, dMin, dMax, x0k, out indLeft, nDop1, nDop2, xc, yc, nDop,
                             xd, yd);
                    // ClipLine returns in indLeft the last index of the kept pieces (negative when
                    // there are none), and for piece i the index range nDop1[i]..nDop2[i] into xc
                    // and yc. Each consecutive pair of points in that range is drawn as one
                    // sub-segment.
                    if (indLeft >= 0)
                    {  // there is something to print
                        for (i = 0; i <= indLeft; i++)
                        {
                            jj = nDop1[i];
                            kk = nDop2[i];
                            iFrag = jj + 1;
                            for (k = iFrag; k <= kk; k++)
                            {
                                x = xc[k - 1] - xCorner[2];
                                y = yc[k - 1] - yCorner[2];
                                ix0 = Convert.ToInt32(10.0 * x / sMap / sPixInch);
                                iy0 = Convert.ToInt32(10.0 * y / sMap / sPixInch);
                                ixx0 = ix + ix0;
                                iyy0 = iy - iy0;
                                x = xc[k] - xCorner[2];
                                y = yc[k] - yCorner[2];
                                ix0 = Convert.ToInt32(10.0 * x / sMap / sPixInch);
                                iy0 = Convert.ToInt32(10.0 * y / sMap / sPixInch);
                                nn = ix + ix0;
                                iyy1 = iy - iy0;
                                //
                                Point aa = new Point(ixx0, iyy0);
                                Point b1 = new Point(nn, iyy1);
                                iFrag = nw[il];
                                iMm = nc[il];
                                if (iColorPrint == 0) iMm = 1;
                                pn = pnColor[iMm];
                                // The width is set on the caller's shared pen, so it stays changed
                                // for later users of that pen.
                                pn.Width = (float)iFrag;
                                e.Graphics.DrawLine(pn, aa, b1);
                            } // for (k
                        } // for (i
                    } // indLeft >= 0
                } // i1 != 0 || i2 != 0
            } // for (il
            return;
        }  /* Print_PartLines */
        // 
        // The function prints the labels and notes
        public static void Labels_PrevPrint(PrintPageEventArgs e, double sPixInch, int iScaleMap, double[] xCorner,
                                            double[] yCorner, int kPol, string[] namePol, double[] xLab, double[] yLab,
                                            int[] iHorVer, int iParam, int iColorPrint, int ix, int iy)
        {
            // Draws each of kPol labels whose anchor is inside the frame: the name horizontally,
            // or rotated 270 degrees when iHorVer is positive, plus a marker. The marker is a
            // small filled square, or an X when iParam is 3. In colour mode text is blue and the X
            // dark green; otherwise everything is black.
            double x, y;
            int ix0, iy0, ixx0, iyy0;
            int j = -1;
            double[] xFrames = new double[10];
            double[] yFrames = new double[10];
            int iFrag = 0;
            // iLetPix 12 is both the font size and the spacing unit: text starts 6 pixels right of
            // and 12 above the anchor, and the square is 6 by 6 centred on it.
            int iLetPix = 12;
            int maxNpol = 999999;
            stringArray(namePol, ref maxNpol);
            intArray(iHorVer, ref maxNpol);
            doubleArray(xLab, ref maxNpol);
            doubleArray(yLab, ref maxNpol);
            // maxNpol passes through each array helper and is reduced by 2 before the check; more
            // labels than that shows a message and draws nothing.
            maxNpol -= 2;
            if (kPol > maxNpol)
            {
                System.Windows.Forms.MessageBox.Show("Index array Labels_PrevPrint");
                return;
            }
            SolidBrush brColor1 = new SolidBrush(Color.Black);
            SolidBrush brColor2 = new SolidBrush(Color.Blue);
            double sMap = 0.01 * (double)iScaleMap;
            for (int i = 1; i <= 5; i++)
            {
                j += 1;
                xFrames[j] = xCorner[i];
                yFrames[j] = yCorner[i];
            }
            for (int i = 1; i <= kPol; i++)
            {
                iFrag = in_out(j, ref xFrames, ref yFrames, xLab[i], yLab[i]);   // Часть полигона в экране
                if (iFrag > 0)
                {
                    x = xLab[i] - xCorner[2];
                    y = yLab[i] - yCorner[2];
                    ix0 = Convert.ToInt32(10.0 * x / sMap / sPixInch);
                    iy0 = Convert.ToInt32(10.0 * y / sMap / sPixInch);
                    ixx0 = ix + ix0;
                    iyy0 = iy - iy0;
                    if (iHorVer[i] == 0)
                    {
                        if (iColorPrint == 0)
                            using (Font fnt = new Font("Bold", iLetPix))
                                e.Graphics.DrawString(namePol[i], fnt, brColor1,
                                                      ixx0 + iLetPix / 2, iyy0 - iLetPix);
                        if (iColorPrint > 0)
                            using (Font fnt = new Font("Bold", iLetPix))
                                e.Graphics.DrawString(namePol[i], fnt, brColor2,
                                                      ixx0 + iLetPix / 2, iyy0 - iLetPix);
                    } // for (iHorVer[i] == 0)
                    if (iHorVer[i] > 0)
                    {
                        if (iColorPrint == 0)
                            RotTextPrevPrint(e, namePol[i], ixx0, iyy0 - iLetPix / 2, iLetPix, 270, brColor1, 0);
                        if (iColorPrint > 0)
                            RotTextPrevPrint(e, namePol[i], ixx0, iyy0 - iLetPix / 2, iLetPix, 270, brColor2, 0);
                    } // for (iHorVer[i] > 0)
                    if (iParam != 3)
                    {
                        if (iColorPrint == 0)
                            e.Graphics.FillRectangle(brColor1, ixx0 - iLetPix / 4, iyy0 - iLetPix / 4, iLetPix / 2,
                                                     iLetPix / 2);
                        if (iColorPrint > 0)
                            e.Graphics.FillRectangle(brColor2, ixx0 - iLetPix / 4, iyy0 - iLetPix / 4, iLetPix / 2,
                                                     iLetPix / 2);
                    } // for if (iParam != 3
                    if (iParam == 3)
                    { // tetragon lines
                        // The X is two 8-pixel diagonals through the anchor, drawn 2 pixels wide.
                        Point[] poinPrn = new Point[2];
                        poinPrn[0].X = ixx0 - 4;
                        poinPrn[0].Y = iyy0 - 4;
                        poinPrn[1].X = ixx0 + 4;
                        poinPrn[1].Y = iyy0 + 4;
                        if (iColorPrint == 0)
                            using (Pen pn = new Pen(Color.Black, 2.0f)) e.Graphics.DrawLines(pn, poinPrn);
                        if (iColorPrint > 0)
                            using (Pen pn = new Pen(Color.DarkGreen, 2.0f)) e.Graphics.DrawLines(pn, poinPrn);
                        Point[] poinPrn1= new Point[2];
                        poinPrn1[0].X = ixx0 + 4;
                        poinPrn1[0].Y = iyy0 - 4;
                        poinPrn1[1].X = ixx0 - 4;
                        poinPrn1[1].Y = iyy0 + 4;
                        if (iColorPrint == 0)
                            using (Pen pn = new Pen(Color.Black, 2.0f)) e.Graphics.DrawLines(pn, poinPrn1);
                        if (iColorPrint > 0)
                            using (Pen pn = new Pen(Color.DarkGreen, 2.0f)) e.Graphics.DrawLines(pn, poinPrn1);
                    } // for (iParam == 3)
                }
            }
            brColor1.Dispose();
            brColor2.Dispose();
        }  /* Labels_PrevPrint */
        //
        // The fanction prints the nodes
        public static void Nodes_PrevPrint(PrintPageEventArgs e, double sPixInch, int iScaleMap, double[] xCorner,
                                           double[] yCorner, int kPol, string[] namePol, double[] xLab, double[] yLab, int[] iHorVer,
                                           int iParam, int iColorPrint, int ix, int iy)
        {
            // Works like Labels_PrevPrint, but names are always horizontal, the size is 10, and
            // one font object serves all nodes.
            double x, y, sMap;
            int ix0, iy0, ixx0, iyy0;
            int j = -1;
            double[] xFrames = new double[10];
            double[] yFrames = new double[10];
            int Frag = 0;
            int iLetPix = 10;
            int maxNpol = 999999;
            stringArray(namePol, ref maxNpol);
            doubleArray(xLab, ref maxNpol);
            doubleArray(yLab, ref maxNpol);
            intArray(iHorVer, ref maxNpol);
            maxNpol -= 2;
            if (kPol > maxNpol)
            {
                System.Windows.Forms.MessageBox.Show("Index array Nodes_PrevPrint");
                return;
            }
            // A second check requires the corner arrays to leave at least 5 after the reduction by
            // 2, because corners 1..5 are read.
            maxNpol = 999999;
            doubleArray(xCorner, ref maxNpol);
            doubleArray(yCorner, ref maxNpol);
            maxNpol -= 2;
            if (maxNpol < 5)
            {
                System.Windows.Forms.MessageBox.Show("Index array Nodes_PrevPrint");
                return;
            }
            SolidBrush brColor1 = new SolidBrush(Color.Black);
            SolidBrush brColor2 = new SolidBrush(Color.Blue);
            Font labFont = new Font("Bold", iLetPix);
            sMap = 0.01 * iScaleMap;
            for (int i = 1; i <= 5; i++)
            {
                j += 1;
                xFrames[j] = xCorner[i];
                yFrames[j] = yCorner[i];
            }
            for (int i = 1; i <= kPol; i++)
            {
                Frag = in_out(j, ref xFrames, ref yFrames, xLab[i], yLab[i]);  
                if (Frag > 0)
                {
                    x = xLab[i] - xCorner[2];
                    y = yLab[i] - yCorner[2];
                    ix0 = Convert.ToInt32(10.0 * x / sMap / sPixInch);
                    iy0 = Convert.ToInt32(10.0 * y / sMap / sPixInch);
                    ixx0 = ix + ix0;
                    iyy0 = iy - iy0;
                    if (iColorPrint == 0)
                        e.Graphics.DrawString(namePol[i], labFont, brColor1,
                                               ixx0 + iLetPix / 2, iyy0 - iLetPix);
                    if (iColorPrint > 0)
                        e.Graphics.DrawString(namePol[i], labFont, brColor2,
                                               ixx0 + iLetPix / 2, iyy0 - iLetPix);
                    if (iParam != 3)
                    {
                        if (iColorPrint == 0)
                            e.Graphics.FillRectangle(brColor1, ixx0 - iLetPix / 4, iyy0 - iLetPix / 4, iLetPix / 2,
                                                     iLetPix / 2);
                        if (iColorPrint > 0)
                            e.Graphics.FillRectangle(brColor2, ixx0 - iLetPix / 4, iyy0 - iLetPix / 4, iLetPix / 2,
                                                     iLetPix / 2);
                    } // if (iParam != 3
                    if (iParam == 3)
                    {
                        Point[] poinPrn = new Point[2];
                        poinPrn[0].X = ixx0 - 4;
                        poinPrn[0].Y = iyy0 - 4;
                        poinPrn[1].X = ixx0 + 4;
                        poinPrn[1].Y = iyy0 + 4;
                        if (iColorPrint == 0)
                            using (Pen pn = new Pen(Color.Black, 2.0f)) e.Graphics.DrawLines(pn, poinPrn);
                        if (iColorPrint > 0)
                            using (Pen pn = new Pen(Color.DarkGreen, 2.0f)) e.Graphics.DrawLines(pn, poinPrn);
                        Point[] poinPrn1= new Point[2];
                        poinPrn1[0].X = ixx0 + 4;
                        poinPrn1[0].Y = iyy0 - 4;
                        poinPrn1[1].X = ixx0 - 4;
                        poinPrn1[1].Y = iyy0 + 4;
                        if (iColorPrint == 0)
                            using (Pen pn = new Pen(Color.Black, 2.0f)) e.Graphics.DrawLines(pn, poinPrn1);
                        if (iColorPrint > 0)
                            using (Pen pn = new Pen(Color.DarkGreen, 2.0f)) e.Graphics.DrawLines(pn, poinPrn1);
                    } // for (iParam == 3)
                }
            }
            labFont.Dispose();
        }  /* Nodes_PrevPrint */
        /*     ==================================================================                      */
#endregion
    }
}
