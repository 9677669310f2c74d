using System;

namespace MyMining
{
    internal partial class MiningGeometry
    {
        /// <summary>
        /// Relative - relative orientation of one stereo pair (independent pair: left omega fixed at 0)
        /// from kobs points measured on the left (xl, yl) and right (xr, yr) image, focal length foc.
        /// Returns left a1 (phi), a2 (kappa), right a3 (phi), omega, kappa, the residual y-parallax of
        /// every point in remPar[1..kobs] and the mean x and y parallax (photo base) in xBaz, yBaz.
        /// All elements stay 0 when fewer than 5 points are given or the solution fails.
        /// </summary>
        public static void Relative(double foc, int kobs, double[] xl, double[] yl, double[] xr, double[] yr,
            out double a1, out double a2, out double a3, out double omega, out double kappa,
            double[] remPar, out double xBaz, out double yBaz)
        {
            double e1 = 0.0, e3 = 0.0, e4 = 0.0, e5 = 0.0, e6 = 0.0;
            double l11, l12, l13, l21, l22, l23, l31, l32, l33;
            double r11, r12, r13, r21, r22, r23, r31, r32, r33;
            double w1, w2;
            a1 = 0.0; a2 = 0.0; a3 = 0.0; omega = 0.0; kappa = 0.0;
            xBaz = 0.0; yBaz = 0.0;
            if (kobs < 5 || foc == 0.0) return;

            RelItems(kobs, xl, yl, xr, yr, foc, ref e1, ref e4, ref e5, ref e3, ref e6);
            if (double.IsNaN(e1 + e3 + e4 + e5 + e6) || double.IsInfinity(e1 + e3 + e4 + e5 + e6))
                return;

            // Residual y-parallaxes on the rectified images
            DirCosin(e1, 0.0, e3, out l11, out l12, out l13, out l21, out l22, out l23, out l31, out l32, out l33);
            DirCosin(e4, e5, e6, out r11, out r12, out r13, out r21, out r22, out r23, out r31, out r32, out r33);
            for (int i = 1; i <= kobs; i++)
            {
                w1 = (l31 * xl[i]) + (l32 * yl[i]) - (l33 * foc);
                w2 = (r31 * xr[i]) + (r32 * yr[i]) - (r33 * foc);
                remPar[i] = -foc * ((l21 * xl[i]) + (l22 * yl[i]) - (l23 * foc)) / w1
                          + foc * ((r21 * xr[i]) + (r22 * yr[i]) - (r23 * foc)) / w2;
                xBaz = xBaz + xl[i] - xr[i];
                yBaz = yBaz + yl[i] - yr[i];
            }
            xBaz = xBaz / kobs;
            yBaz = yBaz / kobs;

            a1 = e1; a2 = e3; a3 = e4; omega = e5; kappa = e6;
        }

        /// <summary>
        /// Ftmod - model coordinates of k points of model iModel by intersection of the rays
        /// (ModelIndepend): focal length fk, base bas along x, left angles e1, e2, e3, right angles
        /// e4, e5, e6. The left projection centre is the origin, the base of the model
        /// (right centre) goes to xBase/yBase/zBase[iModel], the points to xFoto/yFoto/zFoto[1..k],
        /// and factCos[1..k] receives the factor that stretches the left image ray to its point.
        /// </summary>
        public static void Ftmod(int iModel, double fk, double bas, double e1, double e2, double e3,
            double e4, double e5, double e6, int k, double[] xl, double[] yl, double[] xr, double[] yr,
            ref double[] xBase, ref double[] yBase, ref double[] zBase,
            ref double[] xFoto, ref double[] yFoto, ref double[] zFoto, ref double[] factCos)
        {
            ModelIndepend(fk, bas, e1, e2, e3, e4, e5, e6, k, xl, yl, xr, yr, ref xFoto, ref yFoto, ref zFoto);
            for (int i = 1; i <= k; i++)
                factCos[i] = -zFoto[i] / fk;
            xBase[iModel] = bas;
            yBase[iModel] = 0.0;
            zBase[iModel] = 0.0;
        }

        /// <summary>
        /// Basis - puts the model points i1..i2 (xF, yF, zF) into the strip system: the model's
        /// left centre goes to (x0, y0, z0) and the model is scaled by scale. Returns the right
        /// centre (x2, y2, z2) = start + scale * base; (0, 0, 0) when the base or scale is zero.
        /// </summary>
        public static void Basis(double x0, double y0, double z0, out double x2, out double y2, out double z2,
            double xB, double yB, double zB, double scale, int i1, int i2,
            double[] xF, double[] yF, double[] zF,
            ref double[] xBlock, ref double[] yBlock, ref double[] zBlock)
        {
            x2 = 0.0; y2 = 0.0; z2 = 0.0;
            if (scale == 0.0 || (xB == 0.0 && yB == 0.0 && zB == 0.0)) return;
            for (int i = i1; i <= i2; i++)
            {
                xBlock[i] = x0 + scale * xF[i];
                yBlock[i] = y0 + scale * yF[i];
                zBlock[i] = z0 + scale * zF[i];
            }
            x2 = x0 + scale * xB;
            y2 = y0 + scale * yB;
            z2 = z0 + scale * zB;
        }

        /// <summary>
        /// ModelPrecise - joins model k1..k2 to the previous model i1..i2 by all points of equal name:
        /// a spatial similarity transform (rotation, scale, shift) fitted to the common points by
        /// AbsItems and applied by AbsOrient2. Both take the model's x and y in swapped order, so the
        /// new model goes in as (y, x, z) and comes out as (x, y, z). The new model's points and its
        /// projection centre (x2, y2, z2) are transformed; nothing changes with fewer than 3 common points.
        /// </summary>
        public static void ModelPrecise(int i1, int i2, int k1, int k2, ref string[] name,
            ref double[] x, ref double[] y, ref double[] z, ref double x2, ref double y2, ref double z2)
        {
            int i, j, n = 0, m = k2 - k1 + 2;
            double xp = 0, yp = 0, zp = 0, xc = 0, yc = 0, zc = 0, sp = 0, sc = 0, scale;
            double e1, e2, e3, xs, ys, zs;
            string[] nameC = new string[m + 1];
            double[] xPrev = new double[m + 1], yPrev = new double[m + 1], zPrev = new double[m + 1];
            double[] xCur = new double[m + 1], yCur = new double[m + 1], zCur = new double[m + 1];
            for (j = k1; j <= k2; j++)
            {
                for (i = i1; i <= i2; i++)
                {
                    if (name[i] == name[j])
                    {
                        n = n + 1;
                        nameC[n] = name[j];
                        xPrev[n] = x[i]; yPrev[n] = y[i]; zPrev[n] = z[i];
                        xCur[n] = y[j]; yCur[n] = x[j]; zCur[n] = z[j];
                        xp = xp + x[i]; yp = yp + y[i]; zp = zp + z[i];
                        xc = xc + y[j]; yc = yc + x[j]; zc = zc + z[j];
                        break;
                    }
                }
            }
            if (n < 3) return;
            xp = xp / n; yp = yp / n; zp = zp / n;
            xc = xc / n; yc = yc / n; zc = zc / n;
            for (i = 1; i <= n; i++)
            {
                sp = sp + Math.Sqrt(Math.Pow(xPrev[i] - xp, 2) + Math.Pow(yPrev[i] - yp, 2) + Math.Pow(zPrev[i] - zp, 2));
                sc = sc + Math.Sqrt(Math.Pow(xCur[i] - xc, 2) + Math.Pow(yCur[i] - yc, 2) + Math.Pow(zCur[i] - zc, 2));
            }
            scale = 1.0;
            if (sc > 0 && sp > 0) scale = sp / sc;
            AbsItems(n, nameC, xPrev, yPrev, zPrev, n, nameC, xCur, yCur, zCur, scale, xp, yp, zp, xc, yc, zc,
                out e1, out e2, out e3, out xs, out ys, out zs, out scale);
            if (scale == 0.0 || double.IsNaN(e1 + e2 + e3 + xs + ys + zs + scale)) return;

            // the new model and its projection centre (last) in swapped order
            for (j = k1; j <= k2; j++)
            {
                xCur[j - k1 + 1] = y[j]; yCur[j - k1 + 1] = x[j]; zCur[j - k1 + 1] = z[j];
            }
            xCur[m] = y2; yCur[m] = x2; zCur[m] = z2;
            AbsOrient2(m, ref xCur, ref yCur, ref zCur, xs, ys, zs, xc, yc, zc, scale, e1, e2, e3);
            for (j = k1; j <= k2; j++)
            {
                x[j] = xCur[j - k1 + 1]; y[j] = yCur[j - k1 + 1]; z[j] = zCur[j - k1 + 1];
            }
            x2 = xCur[m]; y2 = yCur[m]; z2 = zCur[m];
        }

        /// <summary>
        /// BaseDefine - finds the photo stations among the n block points (names "-number", the
        /// negated photo number) and orders them by photo number into strips; a new strip starts
        /// where the numbers do not follow on. k returns the count of strips (0: none found);
        /// strip j holds ktPhoto[j] stations at k1Photo[j]..k2Photo[j] of namePhoto, e1..e3Photo.
        /// </summary>
        public static void BaseDefine(int n, string[] name, double[] x, double[] y, double[] z, out int k,
            ref int[] ktPhoto, ref int[] k1Photo, ref int[] k2Photo, ref string[] namePhoto,
            ref double[] e1Photo, ref double[] e2Photo, ref double[] e3Photo)
        {
            int i, j, m = 0, num;
            int[] numFoto = new int[n + 2];
            int[] index = new int[n + 2];
            k = 0;
            for (i = 1; i <= n; i++)
            {
                if (name[i] != null && name[i].StartsWith("-") && int.TryParse(name[i], out num) && num < 0)
                {
                    m = m + 1;
                    numFoto[m] = -num;
                    index[m] = i;
                }
            }
            if (m == 0) return;

            // Sorting by photo number
            for (i = 1; i < m; i++)
                for (j = i + 1; j <= m; j++)
                    if (numFoto[j] < numFoto[i])
                    {
                        num = numFoto[i]; numFoto[i] = numFoto[j]; numFoto[j] = num;
                        num = index[i]; index[i] = index[j]; index[j] = num;
                    }

            for (i = 1; i <= m; i++)
            {
                if (i == 1 || numFoto[i] != numFoto[i - 1] + 1)
                {
                    k = k + 1;
                    k1Photo[k] = i;
                    ktPhoto[k] = 0;
                }
                ktPhoto[k] = ktPhoto[k] + 1;
                k2Photo[k] = i;
                namePhoto[i] = name[index[i]];
                e1Photo[i] = x[index[i]];
                e2Photo[i] = y[index[i]];
                e3Photo[i] = z[index[i]];
            }
        }
    }
}
