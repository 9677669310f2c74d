/*
 * Static routines work on parallel 1-based arrays: slot 0 is never read, and a count argument says
 * how many slots from 1 hold data. Each routine first passes its arrays to doubleArray, intArray
 * or stringArray with USize reset to 999999, then compares its count with the USize they leave.
 * When the count is larger it shows a message box and returns. PhotoCorrect and the three radial
 * routines change photo coordinates. AbsOrient, DifCoord, MiddleCoord and Polynom match those
 * points by name to control points, where a zero coordinate means the component is not given.
 */
using System;
using System.Windows.Forms;
using System.Windows;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Brings the photo points into the fiducial frame. MonoMark sorts the measured marks
        /// (kMet, x, y) and the nominal marks (km, xm, ym). Every point is shifted by the offset
        /// TwoLine derives from marks 1 to 4, and per-axis least-squares coefficients fitted to the
        /// mark differences then correct x and y in place for slots 1 to k. iCond is 0 on success,
        /// -99 when an array is too short, -1 when either side has fewer than four marks, -2 for a
        /// count other than 4 or 8, and -3 for equal counts with different layout codes.
        /// </summary>
        public static void PhotoCorrect(int km, int[] nm, double[] xm, double[] ym, double xo, double yo,
            int kMet, int k, ref double[] x, ref double[] y, out int iCond)
        {
            int j, md, nd, mkMet, mkMar, n1;
            // Sized 11 so that up to ten marks fit in slots 1 to 10.
            int[] mdist = new int[11], mMar = new int[11];
            int[] index = new int[11];
            int[] col = new int[11];
            int m1Photo, nMet, nMar;
            double b, sdx, sdy, xop, yop, sxp, syp, sqx, sqy, shiftX, shiftY;
            double[] sx = new double[11];
            double[] sy = new double[11];
            // a and ar hold the x and y normal matrices, up to 10 by 10, in slots 1 to 100.
            double[] a = new double[101];
            double[] ar = new double[101];
            double[] wx = new double[11];
            double[] wy = new double[11];
            double[] xMet = new double[11];
            double[] yMet = new double[11];
            double[] xMar = new double[11];
            double[] yMar = new double[11];
            double[] xDif = new double[11];
            double[] yDif = new double[11];
            iCond = 0;
            // FactNorm and CoorPnt both get m1Photo, so the fit and its evaluation use the same
            // variant; md below is the mark count minus this value.
            m1Photo = 1;
            int USize = 999999;
            doubleArray(xm, ref USize);
            doubleArray(ym, ref USize);
            intArray(nm, ref USize);
            if (km > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array PhotoCorrect");
                iCond = -99;
                return;
            }
            USize = 999999;
            doubleArray(x, ref USize);
            doubleArray(y, ref USize);
            if (k > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array PhotoCorrect");
                iCond = -99;
                return;
            }
            // ==========поиск точек маркировки на снимке =================
            MonoMark(kMet, x, y, out nMet, ref mdist, ref xMet, ref yMet, out mkMet);
            // The nominal marks go through the same MonoMark call as the measured ones above,
            // giving a count, slots 1 to n, and a layout code that is compared with mkMet below.
            MonoMark(km, xm, ym, out nMar, ref mMar, ref xMar, ref yMar, out mkMar);
            // TwoLine reads marks 1 to 4, so four marks on each side is the minimum.
            if (nMet < 4 || nMar < 4)
            {
                iCond = -1;
                return;
            }
            // Only sets of 4 or 8 marks are handled; any other count on either side returns -2
            // before any point has been moved.
            switch (nMet)
            {
                case 4:
                case 8:
                    switch (nMar)
                    {
                        case 4:
                        case 8:
                            //==========редуцирование углов для 8 марок====================
                            if (mkMet != mkMar)
                            {
                                if (nMet == nMar)
                                {
                                    iCond = -3;
                                    return;
                                }
                                // Nominal code 8 against measured code 1: nominal marks 5 to 8
                                // move to slots 1 to 4 and are renumbered 1 to 4. The x/y exchange
                                // through xDif and yDif is undone on the copy back, so xMar[1]
                                // ends equal to the old xMar[5].
                                if (mkMet == 1 && mkMar == 8)
                                {
                                    xDif[1] = yMar[5];
                                    yDif[1] = xMar[5];
                                    xDif[2] = yMar[6];
                                    yDif[2] = xMar[6];
                                    xDif[3] = yMar[7];
                                    yDif[3] = xMar[7];
                                    xDif[4] = yMar[8];
                                    yDif[4] = xMar[8];
                                    nMar = 4;
                                    for (j = 1; j <= nMar; j++)
                                    {
                                        mMar[j] = j;
                                        yMar[j] = xDif[j];
                                        xMar[j] = yDif[j];
                                    }
                                }
                                // The mirror case: measured marks 5 to 8 move to slots 1 to 4 in
                                // the same way, and nMet drops to 4.
                                if (mkMet == 8 && mkMar == 1)
                                {
                                    nMet = 4;
                                    xDif[1] = yMet[5];
                                    yDif[1] = xMet[5];
                                    xDif[2] = yMet[6];
                                    yDif[2] = xMet[6];
                                    xDif[3] = yMet[7];
                                    yDif[3] = xMet[7];
                                    xDif[4] = yMet[8];
                                    yDif[4] = xMet[8];
                                    for (j = 1; j <= nMet; j++)
                                    {
                                        mdist[j] = j;
                                        yMet[j] = xDif[j];
                                        xMet[j] = yDif[j];
                                    }
                                }
                                // Measured code 8 against nominal code 4 keeps measured marks 1 to
                                // 4 unchanged just by cutting the count.
                                if (mkMet == 8 && mkMar == 4)
                                {
                                    nMet = 4;
                                }
                            }
                            //===========редуцирование координат снимка на одну точку=====
                            sdx = xMet[1];
                            sdy = yMet[1];
                            xop = xMet[2];
                            yop = yMet[2];
                            sxp = xMet[3];
                            syp = yMet[3];
                            sqx = xMet[4];
                            sqy = yMet[4];
                            shiftX = 0; shiftY = 0;
                            nd = 1;
                            // TwoLine gets marks 1 and 3 as one pair and marks 2 and 4 as the
                            // other, with nd = 1 passed in, and returns the offset in shiftX and
                            // shiftY.
                            TwoLine(sdx, sdy, sxp, syp, xop, yop, sqx, sqy, out shiftX, out shiftY, ref nd);
                            // The offset is taken off all k photo points and all nMet measured
                            // marks. The nominal marks are not shifted, so the differences below
                            // compare shifted measured marks against nominal ones.
                            for (j = 1; j <= k; j++)
                            {
                                x[j] = x[j] - shiftX;
                                y[j] = y[j] - shiftY;
                            }
                            for (j = 1; j <= nMet; j++)
                            {
                                xMet[j] = xMet[j] - shiftX;
                                yMet[j] = yMet[j] - shiftY;
                            }
                            //=============================================================
                            for (j = 1; j <= 100; j++)
                            {
                                // The matrices and sums are cleared because FactNorm receives them
                                // by reference.
                                a[j] = 0;
                                ar[j] = 0;
                            }
                            for (j = 1; j <= 10; j++)
                            {
                                sx[j] = 0;
                                sy[j] = 0;
                            }
                            for (j = 1; j <= nMet; j++)
                            {
                                // Each difference is measured minus nominal plus the offset; for
                                // example, measured x 105.02, nominal 105.00 and xo 0.5 give 0.52.
                                xDif[j] = xMet[j] - xMar[j] + xo;
                                yDif[j] = yMet[j] - yMar[j] + yo;
                            }
                            // With m1Photo 1, four marks give md = 3; FactNorm returns the number
                            // of unknowns in n1, which sizes the solve below.
                            md = nMet - m1Photo;
                            FactNorm(md, nMet, xMet, yMet, xDif, ref a, ref sx, out n1, m1Photo);
                            FactNorm(md, nMet, xMet, yMet, yDif, ref ar, ref sy, out n1, m1Photo);
                            // The sums are negated into wx and wy, and each is then multiplied by
                            // its inverted matrix, so sx and sy end up holding the solved
                            // coefficients for x and y. The determinant b is not used afterwards.
                            for (j = 1; j <= n1; j++)
                            {
                                wx[j] = -sx[j];
                                wy[j] = -sy[j];
                            }
                            Minv(ref a, n1, out b, ref index, ref col);
                            Gmprd(a, wx, ref sx, n1, n1, 1);
                            Minv(ref ar, n1, out b, ref index, ref col);
                            Gmprd(ar, wy, ref sy, n1, n1, 1);
                            //============исправление координат фототочек================
                            for (j = 1; j <= k; j++)
                            {
                                // xop and yop keep the point before its x changes, so the y
                                // correction is evaluated at the same uncorrected position as the
                                // x correction.
                                xop = x[j]; yop = y[j];
                                CoorPnt(n1, xop, yop, sx, out sdx, m1Photo);
                                x[j] = x[j] + sdx + xo;
                                CoorPnt(n1, xop, yop, sy, out sdx, m1Photo);
                                y[j] = y[j] + sdx + yo;
                            }
                            //============исправление координат марок под микроскопом======
                            for (j = 1; j <= nMet; j++)
                            {
                                // The measured marks are corrected with the same coefficients and
                                // offsets, so they end up in the same frame as the photo points.
                                xop = xMet[j]; yop = yMet[j];
                                CoorPnt(n1, xop, yop, sx, out sdx, m1Photo);
                                xMet[j] = xMet[j] + sdx + xo;
                                CoorPnt(n1, xop, yop, sy, out sdx, m1Photo);
                                yMet[j] = yMet[j] + sdx + yo;
                            }
                            break;

                        default:
                            iCond = -2;
                            return;
                    }
                    break;

                default:
                    iCond = -2;
                    return;
            }
        }

        //========================== коррекция за дисторсию объектива фотокамеры =========
        public static void RadialDist(double[] rDist, double[] dDist, double xp, double yp, out double x, out double y)
        {
            // The point comes back unchanged when r is at or below rDist[1] or above rDist[20],
            // since only a matching interval overwrites x and y; rDist must therefore rise through
            // slots 1 to 20.
            x = xp; y = yp;
            int i;
            double r, dr, dx, dy, delDist, dist;
            r = Math.Sqrt(xp * xp + yp * yp);
            // For the interval (rDist[i-1], rDist[i]] that holds r, dDist (scaled by 0.001) is
            // interpolated linearly between the interval ends to give the radial shift, which is
            // taken off along the radius.
            for (i = 2; i <= 20; i++)
            {
                if (r > rDist[i - 1] && r <= rDist[i])
                {
                    dr = 0.001 * dDist[i - 1];
                    delDist = 0.001 * dDist[i];
                    // Example: rDist 0 and 50, dDist 0 and 5, point (30, 40): r = 50, dist = 0.005
                    // * 50 / 50 = 0.005, and the point becomes (29.997, 39.996).
                    dist = dr + (delDist - dr) * (r - rDist[i - 1]) / (rDist[i] - rDist[i - 1]);
                    dx = xp * dist / r;
                    dy = yp * dist / r;
                    x = xp - dx; y = yp - dy;
                    return;
                }
            }
        }

        //+++++++++++++++++  учет кривизны Земли +++++++++++++
        public static void EarthCurv(double xp, double yp, double foc,
            double hs, double hp, out double x, out double y)
        {
            // rc is the earth radius in kilometres, and dr is hs - hp scaled by 0.001, which puts
            // heights given in metres into kilometres too.
            double r, dr, dx, dy, rc, cf;
            rc = 6372.2;
            dr = 0.001 * (hs - hp);
            x = xp; y = yp;
            r = Math.Sqrt(xp * xp + yp * yp);
            // A point at the origin has no radial direction; returning early avoids dividing by r
            // = 0.
            if (r == 0) return;

            // The shift grows with r cubed. With hs 2000, hp 0, foc 100 and point (60, 80): r =
            // 100, cf = 2e6 / (2 * 6372.2 * 1e4) ≈ 0.01569, and the point moves inward to about
            // (59.9906, 79.9874).
            cf = dr * r * r * r / (2.0 * rc * foc * foc);
            dx = xp * cf / r;
            dy = yp * cf / r;
            x = xp - dx;
            y = yp - dy;
        }

        /// <summary>
        /// Moves a point outward along its radius, the opposite sign to EarthCurv. hs and hp are
        /// scaled by 0.001 as there, and hs must be non-zero because pd divides by it.
        /// </summary>
        public static void Refraction(double xp, double yp, double foc,
            double hs, double hp, out double x, out double y)
        {
            double r, dx, dy;
            double cf, pd, ph, hp0, hs0;
            x = xp; y = yp;
            hs0 = 0.001 * hs; hp0 = 0.001 * hp;
            // ph depends on hs alone and pd on both heights; their difference times 1e-6 is the
            // coefficient. For hs 2000 and hp 0: ph = 4820 / 242 ≈ 19.917, pd = 0, cf ≈ 1.9917e-5.
            ph = 2410.0 * hs0 / (hs0 * hs0 - 6 * hs0 + 250.0);
            pd = 2410.0 * hp0 * hp0 / ((hp0 * hp0 - 6 * hp0 + 250.0) * hs0);
            r = Math.Sqrt(xp * xp + yp * yp);
            if (r == 0) return;
            cf = 0.000001 * (ph - pd);
            double cmp;
            // With foc 100 and point (60, 80), r = 100 and r³/foc² = 100, so cmp ≈ 1.9917e-5 * 200
            // ≈ 0.003983 and the point moves to about (60.0024, 80.0032).
            cmp = cf * (r + r * r * r / (foc * foc));
            dx = xp * cmp / r; dy = yp * cmp / r;
            x = xp + dx;
            y = yp + dy;
        }

        //=========================================================================================
        // взаимное ориентирование по координатам снимка
        public static void AbsOrient(int kGeo, string[] nameGeo, double[] xGeo, double[] yGeo, double[] zGeo, int kPnt,
            string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt, ref string[] dopName,
            ref double[] xDop, ref double[] yDop, ref string[] fotoName, ref double[] xFoto, ref double[] yFoto,
            ref double[] zFoto, out int kFin, ref string[] nameFin, ref double[] xFin, ref double[] yFin, ref double[] zFin)
        {
            // Runs GeoOrient on fresh copies of the kPnt photo points in four arrangements: as
            // given (m = 1), control x and y exchanged (m = 2), photo x and y exchanged (m = 3),
            // and both exchanged (m = 4). Each result is appended to the Fin arrays as a block of
            // k points and scored against the control. Pass 5 picks the lowest score, and the tail
            // moves that block to slots 1 to k.
            int i, j, m, nm, pf, k;
            // Slots 1 to 4 hold one value per arrangement: pFot is the better axis order (1
            // direct, 2 exchanged), qx and qz are the plan and height sums, and nFot and P are the
            // first and last Fin slot of each block.
            int[] pFot = new int[10];
            int[] nFot = new int[10];
            double rx0, rx;
            int[] P = new int[10];
            double[] qx = new double[10];
            double[] qz = new double[10];
            k = 0;
            nm = 0; kFin = 0; pf = 0;
            double dx, dy, dz, rz, rh;
            int USize = 999999;
            stringArray(nameGeo, ref USize);
            doubleArray(xGeo, ref USize);
            doubleArray(yGeo, ref USize);
            doubleArray(zGeo, ref USize);
            if (kGeo > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            USize = 999999;
            stringArray(namePnt, ref USize);
            doubleArray(xPnt, ref USize);
            doubleArray(yPnt, ref USize);
            doubleArray(zPnt, ref USize);
            if (kPnt > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            USize = 999999;
            stringArray(fotoName, ref USize);
            doubleArray(xFoto, ref USize);
            doubleArray(yFoto, ref USize);
            doubleArray(zFoto, ref USize);
            // The Foto and Dop arrays receive kPnt copies, so they are checked against kPnt.
            if (kPnt > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            USize = 999999;
            stringArray(dopName, ref USize);
            doubleArray(xDop, ref USize);
            doubleArray(yDop, ref USize);
            if (kPnt > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            USize = 999999;
            stringArray(nameFin, ref USize);
            doubleArray(xFin, ref USize);
            doubleArray(yFin, ref USize);
            doubleArray(zFin, ref USize);
            // j1 counts Fin slots across all four passes, so the Fin arrays need room for 4 * kPnt
            // entries; each slot is checked against the USize left by the helpers just above.
            int j1 = 0;
            for (m = 1; m <= 5; m++)
            {
                // Pass 5 adds each height sum to its plan sum and keeps the smallest total.
                // Because of the strict comparison, a tie goes to the earlier arrangement, and a
                // total of 9999999 or more is never picked.
                if (m == 5)
                {
                    qx[1] = qx[1] + qz[1];
                    qx[2] = qx[2] + qz[2];
                    qx[3] = qx[3] + qz[3];
                    qx[4] = qx[4] + qz[4];
                    rx = 9999999.0;
                    for (j = 1; j <= 4; j++)
                    {
                        if (qx[j] < rx)
                        {
                            rx = qx[j];
                            nm = pFot[j];
                            pf = j;
                        }
                    }
                    break;
                }
                // GeoOrient gets the Foto arrays by reference, so they are refilled on every pass
                // to give each arrangement the same input.
                k = kPnt;
                for (j = 1; j <= kPnt; j++)
                {
                    fotoName[j] = namePnt[j];
                    xFoto[j] = xPnt[j];
                    yFoto[j] = yPnt[j];
                    zFoto[j] = zPnt[j];
                }
                if (m == 1)
                {
                    // GeoOrient receives the control arrays, the count k and the photo arrays by
                    // reference; its output is read back from xFoto, yFoto and zFoto.
                    GeoOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, k, ref fotoName, ref xFoto, ref yFoto,
            ref zFoto, ref dopName, ref xDop, ref yDop);
                }
                if (m == 2)
                {
                    GeoOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, k, ref fotoName, ref xFoto, ref yFoto,
            ref zFoto, ref dopName, ref xDop, ref yDop);
                }
                if (m == 3)
                {
                    GeoOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, k, ref fotoName, ref yFoto, ref xFoto,
            ref zFoto, ref dopName, ref xDop, ref yDop);
                }
                if (m == 4)
                {
                    GeoOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, k, ref fotoName, ref yFoto, ref xFoto,
            ref zFoto, ref dopName, ref xDop, ref yDop);
                }
                for (j = 1; j <= k; j++)
                {
                    j1 = j1 + 1;
                    if (j1 > USize)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                        return;
                    }
                    nameFin[j1] = fotoName[j];
                    xFin[j1] = xFoto[j];
                    yFin[j1] = yFoto[j];
                    zFin[j1] = zFoto[j];
                }
                // rx sums plan distances to each matched control point with the axes as they
                // stand, and rx0 sums them with the result's x and y exchanged. A control point
                // with both x and y zero is skipped, and the break means only the first same-named
                // photo point is used.
                rx = 0.0; rx0 = 0.0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= k; j++)
                    {
                        if (nameGeo[i] == fotoName[j])
                        {
                            if (xGeo[i] == 0 && yGeo[i] == 0) break;
                            dx = xFoto[j] - xGeo[i]; dy = yFoto[j] - yGeo[i];
                            rx = rx + Math.Sqrt(dx * dx + dy * dy);
                            dx = yFoto[j] - xGeo[i]; dy = xFoto[j] - yGeo[i];
                            rx0 = rx0 + Math.Sqrt(dx * dx + dy * dy);
                            break;
                        }
                    }
                }
                // rz re-sums the distances in whichever order gave the smaller sum; when rx equals
                // rx0 neither branch adds, so rz stays 0. rh sums absolute height differences for
                // control points with non-zero z.
                rz = 0.0; rh = 0.0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= k; j++)
                    {
                        if (nameGeo[i] == fotoName[j])
                        {
                            if (xGeo[i] != 0 || yGeo[i] != 0)
                            {
                                if (rx < rx0)
                                {
                                    dx = xFoto[j] - xGeo[i]; dy = yFoto[j] - yGeo[i];
                                    rz = rz + Math.Sqrt(dx * dx + dy * dy);
                                }
                                if (rx0 < rx)
                                {
                                    dx = yFoto[j] - xGeo[i]; dy = xFoto[j] - yGeo[i];
                                    rz = rz + Math.Sqrt(dx * dx + dy * dy);
                                }
                            }
                            if (zGeo[i] == 0) break;
                            dz = zFoto[j] - zGeo[i];
                            rh = rh + Math.Sqrt(dz * dz);
                            break;
                        }
                    }
                }
                qx[m] = rz;
                qz[m] = rh;
                pFot[m] = 1;
                if (rx0 < rx) pFot[m] = 2;
            }
            // Block j spans slots (j-1)*k+1 to j*k; for example, with k = 10, nFot[3] = 21 and
            // P[3] = 30.
            nFot[1] = 1;
            P[1] = k;
            for (j = 2; j <= 4; j++)
            {
                nFot[j] = P[j - 1] + 1;
                P[j] = P[j - 1] + k;
            }
            int n1 = nFot[pf];
            int n2 = P[pf];
            j1 = 0;
            // The chosen block is copied forward to slot 1 in place. The source slot j is never
            // below the target j1, so no entry is overwritten before it is read. When nm is 2, x
            // and y are exchanged through rz, which also holds when j equals j1.
            for (j = n1; j <= n2; j++)
            {
                j1++;
                nameFin[j1] = nameFin[j];
                if (nm == 1)
                {
                    xFin[j1] = xFin[j];
                    yFin[j1] = yFin[j];
                }
                if (nm == 2)
                {
                    rz = yFin[j];
                    yFin[j1] = xFin[j];
                    xFin[j1] = rz;
                }
                zFin[j1] = zFin[j];
            }
            kFin = j1;
        }
        //*************************************************************
        public static void DifCoord(int kGeo, string[] geoName,
            double[] xGeo, double[] yGeo, double[] zGeo, int kFin,
            string[] nameFin, double[] xFin, double[] yFin, double[] zFin, out int kDif,
            ref string[] sName, ref double[] sDx, ref double[] sDy, ref double[] sDz, ref double[] sDif)
        { //рассчет невязок
            // Writes one residual row (result minus control) for every pairing of a control name
            // with a same-named Fin point, so a name repeated in nameFin produces several rows;
            // kDif returns the row count.
            kDif = 0;
            int i, j, l;
            double dx, dy, dz;
            int USize = 999999;
            stringArray(geoName, ref USize);
            doubleArray(xGeo, ref USize);
            doubleArray(yGeo, ref USize);
            doubleArray(zGeo, ref USize);
            if (kGeo > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array DifCoord");
                return;
            }
            USize = 999999;
            stringArray(nameFin, ref USize);
            doubleArray(xFin, ref USize);
            doubleArray(yFin, ref USize);
            doubleArray(zFin, ref USize);
            if (kFin > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array DifCoord");
                return;
            }
            USize = 999999;
            stringArray(sName, ref USize);
            doubleArray(sDx, ref USize);
            doubleArray(sDy, ref USize);
            doubleArray(sDz, ref USize);
            doubleArray(sDif, ref USize);
            l = 0;
            for (i = 1; i <= kGeo; i++)
            {
                for (j = 1; j <= kFin; j++)
                {
                    if (geoName[i] == nameFin[j])
                    {
                        //=============== case 1 ============
                        if (xGeo[i] != 0 && yGeo[i] != 0 && zGeo[i] != 0)
                        {
                            // Case 1 needs all three control coordinates non-zero. Example:
                            // control (100, 200, 50) and result (100.3, 199.6, 50) give dx 0.3, dy
                            // -0.4, dz 0 stored as 0.0001, and sDif ≈ 0.5.
                            dx = xFin[j] - xGeo[i]; dy = yFin[j] - yGeo[i]; dz = zFin[j] - zGeo[i];
                            l++;
                            if (l > USize)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array DifCoord");
                                return;
                            }
                            sName[l] = geoName[i];
                            // A difference of exactly zero is stored as 0.0001, which keeps it
                            // apart from the 0.0 written for a component the control point does
                            // not have.
                            if (dx == 0) dx = 0.0001;
                            if (dy == 0) dy = 0.0001;
                            if (dz == 0) dz = 0.0001;
                            sDx[l] = dx; sDy[l] = dy; sDz[l] = dz;
                            sDif[l] = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                        }
                        //=============== case 2 ============
                        if (xGeo[i] != 0 && yGeo[i] != 0 && zGeo[i] == 0)
                        {
                            // Case 2 is plan only (x and y given, z zero), so sDz is 0.0 and sDif
                            // is the plan distance.
                            dx = xFin[j] - xGeo[i]; dy = yFin[j] - yGeo[i];
                            l++;
                            if (l > USize)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array DifCoord");
                                return;
                            }
                            sName[l] = geoName[i];
                            if (dx == 0) dx = 0.0001;
                            if (dy == 0) dy = 0.0001;
                            sDx[l] = dx; sDy[l] = dy; sDz[l] = 0.0;
                            sDif[l] = Math.Sqrt(dx * dx + dy * dy);
                        }
                        //=============== case 3 ============
                        if (xGeo[i] == 0 && yGeo[i] == 0 && zGeo[i] != 0)
                        {
                            // Case 3 is height only (x and y both zero). A control point with just
                            // one of x and y zero matches no case and gets no row.
                            dz = zFin[j] - zGeo[i];
                            l++;
                            if (l > USize)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array DifCoord");
                                return;
                            }
                            sName[l] = geoName[i];
                            sDx[l] = 0.0; sDy[l] = 0.0;
                            if (dz == 0) dz = 0.0001;
                            sDz[l] = dz;
                            sDif[l] = Math.Sqrt(dz * dz);
                        }
                    }
                }
            }
            kDif = l;
        }
        //*************************************************************
        public static void MiddleCoord(int kFin, ref string[] nameFin, ref double[] xFin, ref double[] yFin,
            ref double[] zFin, out int kPnt, ref string[] namePnt, ref double[] xPnt, ref double[] yPnt,
            ref double[] zPnt, ref int[] ind)
        {//определять центральные точки

            // Merges entries that share a name into one averaged point. Each unused entry is
            // summed with every later entry of its name, and the average goes to the next Pnt
            // slot. Those later entries are then marked used by setting x, y and z to -1. Example:
            // names A, B, A with x 10, 20, 14 give A at 12 and B at 20, with kPnt = 2.
            kPnt = 0;
            int i, j, l, k, j1, n1;
            double rx, ry, rz;
            int USize = 999999;
            stringArray(nameFin, ref USize);
            doubleArray(xFin, ref USize);
            doubleArray(yFin, ref USize);
            doubleArray(zFin, ref USize);
            intArray(ind, ref USize);
            if (kFin > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array MiddleCoord");
                return;
            }
            USize = 999999;
            stringArray(namePnt, ref USize);
            doubleArray(xPnt, ref USize);
            doubleArray(yPnt, ref USize);
            doubleArray(zPnt, ref USize);

            l = 0;
            for (i = 1; i <= kFin; i++)
            {
                // An entry with x, y and z all equal to -1 counts as already merged and is
                // skipped, which also applies to a point that truly lies at (-1, -1, -1).
                if (xFin[i] != -1 || yFin[i] != -1 || zFin[i] != -1)
                {
                    rx = xFin[i]; ry = yFin[i]; rz = zFin[i];
                    j1 = 1;
                    k = 0;
                    if (i < kFin)
                    {
                        for (j = i + 1; j <= kFin; j++)
                        {
                            if (nameFin[i] == nameFin[j])
                            {
                                j1++;
                                rx = rx + xFin[j]; ry = ry + yFin[j]; rz = rz + zFin[j];
                                k = k + 1;
                                // ind is reused for each name, so only slots 1 to k list the
                                // current duplicates to be marked below.
                                ind[k] = j;
                            }
                        }
                    }
                    rx = rx / j1; ry = ry / j1; rz = rz / j1;
                    l = l + 1;
                    if (l > USize)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array MiddleCoord");
                        return;
                    }
                    namePnt[l] = nameFin[i];
                    xPnt[l] = rx; yPnt[l] = ry; zPnt[l] = rz;
                    if (k > 0)
                    {
                        for (n1 = 1; n1 <= k; n1++)
                        {
                            j1 = ind[n1];
                            xFin[j1] = -1; yFin[j1] = -1; zFin[j1] = -1;
                        }
                    }
                }
            }
            // The merged points are also written back to slots 1 to kPnt of the Fin arrays, in
            // order of first appearance; slots past kPnt keep their old values, including the -1
            // marks.
            for (i = 1; i <= l; i++)
            {
                nameFin[i] = namePnt[i];xFin[i] = xPnt[i];yFin[i] = yPnt[i];zFin[i] = zPnt[i];}
            kPnt = l;
        }
        //*************************************************************
        public static void Polynom(int iParam, int kGeo, string[] nameGeo,
            double[] xGeo, double[] yGeo, double[] zGeo, int kFin,
            ref string[] nameFin, ref double[] xFin, ref double[] yFin, ref double[] zFin, ref double[] xFot, ref double[] yFot,
            ref double[] zFot, ref double[] dxDop, ref double[] dyDop, ref double[] dzDop, ref double[] xDop, ref double[] yDop,
            ref double[] zDop, ref double[] xAdd, ref double[] yAdd)
        {
            // Refines the Fin coordinates with polynomial fits to the control points. iParam 1
            // corrects x and then y, iParam 3 corrects z, and any other value only copies Fin into
            // Dop. Each coordinate is fitted twice, with m1 = 1 on Fin and m1 = 2 on the Dop copy,
            // and Fin keeps whichever gives the smaller sum of absolute residuals at the control
            // points.
            int i, j, n, m1, npp, npi;
            double[] xy = new double[10];
            double Qx, r, dx, rx, rx0, dz;
            double Qx0, z, xc, yc, zc;
            int USize = 999999;

            stringArray(nameGeo, ref USize);
            doubleArray(xGeo, ref USize);
            doubleArray(yGeo, ref USize);
            doubleArray(zGeo, ref USize);
            if (kGeo > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array Polynom");
                return;
            }
            USize = 999999;
            stringArray(nameFin, ref USize);
            doubleArray(xFin, ref USize);
            doubleArray(yFin, ref USize);
            doubleArray(zFin, ref USize);
            doubleArray(xFot, ref USize);
            doubleArray(yFot, ref USize);
            doubleArray(zFot, ref USize);
            doubleArray(xDop, ref USize);
            doubleArray(yDop, ref USize);
            doubleArray(zDop, ref USize);
            doubleArray(dxDop, ref USize);
            doubleArray(dyDop, ref USize);
            doubleArray(dzDop, ref USize);
            doubleArray(xAdd, ref USize);
            doubleArray(yAdd, ref USize);
            if (kFin > USize)
            {
                System.Windows.Forms.MessageBox.Show("Index array Polynom");
                return;
            }
            // Dop starts as a copy of Fin, so the second variant begins from the same coordinates
            // as the first.
            for (i = 1; i <= kFin; i++)
            {
                xDop[i] = xFin[i]; yDop[i] = yFin[i]; zDop[i] = zFin[i];
            }
            //=================преобразование x,y=====================
            if (iParam == 1)
            {
                // xyzCenter fills npp, xc, yc, xFot, yFot, dxDop and dyDop from the coordinates
                // passed to it. xFot and yFot are then made relative to xc and yc before PolyFact
                // fits dxDop on them.
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xFin, ref yFin, ref zFin, out npp, out xc, out yc, ref xFot,
                    ref yFot, ref dxDop, ref dyDop, out npi, out zc, ref xAdd, ref yAdd, ref zFot, ref dzDop);

                for (i = 1; i <= npp; i++)
                {
                    xFot[i] = xFot[i] - xc; yFot[i] = yFot[i] - yc;
                }
                m1 = 1;
                PolyFact(npp, xFot, yFot, dxDop, out n, ref xy, m1);
                // Component 1 makes PolyCoor apply the n coefficients in xy to the x of all kFin
                // points.
                PolyCoor(kFin, 1, ref xFin, ref yFin, ref zFin, xc, yc, xc, n, xy, m1);
                //***********************************
                rx = 0.0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;
                            dx = xFin[j] - xGeo[i]; rx = rx + Math.Abs(dx);
                            break;
                        }
                    }
                }
                // xyzCenter overwrote the scratch arrays, so it is run again on the untouched Dop
                // copy before the m1 = 2 fit.
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xDop, ref yDop, ref zDop, out npp, out xc, out yc, ref xFot,
                    ref yFot, ref dxDop, ref dyDop, out npi, out zc, ref xAdd, ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= npp; i++)
                {
                    xFot[i] = xFot[i] - xc; yFot[i] = yFot[i] - yc;
                }
                m1 = 2;
                PolyFact(npp, xFot, yFot, dxDop, out n, ref xy, m1);
                PolyCoor(kFin, 1, ref xDop, ref yDop, ref zDop, xc, yc, xc, n, xy, m1);
                rx0 = 0.0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;
                            dx = xDop[j] - xGeo[i]; rx0 = rx0 + Math.Abs(dx);
                            break;
                        }
                    }
                }
                // The second variant replaces Fin only when it is strictly better; a tie keeps the
                // m1 = 1 result.
                if (rx0 < rx)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        xFin[j] = xDop[j]; yFin[j] = yDop[j]; zFin[j] = zDop[j];
                    }
                }
                //===============================
                for (j = 1; j <= kFin; j++) { xDop[j] = xFin[j]; yDop[j] = yFin[j]; zDop[j] = zFin[j]; }
                // Dop was just reset to the chosen x result, so both y trials start from the same
                // corrected x; the y fit uses dyDop and writes component 2.
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xFin, ref yFin, ref zFin, out npp, out xc, out yc, ref xFot,
                    ref yFot, ref dxDop, ref dyDop, out npi, out zc, ref xAdd, ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= npp; i++)
                {
                    xFot[i] = xFot[i] - xc; yFot[i] = yFot[i] - yc;
                }
                m1 = 1;
                PolyFact(npp, xFot, yFot, dyDop, out n, ref xy, m1);
                PolyCoor(kFin, 2, ref xFin, ref yFin, ref zFin, xc, yc, yc, n, xy, m1);
                //**********************************
                Qx = 0.0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;
                            r = yFin[j] - yGeo[i]; Qx = Qx + Math.Abs(r);
                            break;
                        }
                    }
                }
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xDop, ref yDop, ref zDop, out npp, out xc, out yc, ref xFot,
                    ref yFot, ref dxDop, ref dyDop, out npi, out zc, ref xAdd, ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= npp; i++)
                {
                    xFot[i] = xFot[i] - xc; yFot[i] = yFot[i] - yc;
                }
                m1 = 2;
                PolyFact(npp, xFot, yFot, dyDop, out n, ref xy, m1);
                PolyCoor(kFin, 2, ref xDop, ref yDop, ref zDop, xc, yc, yc, n, xy, m1);
                Qx0 = 0.0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;
                            r = yDop[j] - yGeo[i]; Qx0 = Qx0 + Math.Abs(r);
                            break;
                        }
                    }
                }
                if (Qx0 < Qx)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        xFin[j] = xDop[j]; yFin[j] = yDop[j]; zFin[j] = zDop[j];
                    }
                }
            }
            // Dop is refreshed again so the height trials start from the final plan coordinates.
            for (j = 1; j <= kFin; j++)
            {
                xDop[j] = xFin[j]; yDop[j] = yFin[j]; zDop[j] = zFin[j];
            }
            //=========== преобразование по высоте z ==============
            if (iParam == 3)
            {
                // The height fit uses the npi points in xAdd and yAdd, shifted by xc and yc, with
                // their differences in dzDop; the level z from xyzCenter goes to PolyCoor for
                // component 3.
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xFin, ref yFin, ref zFin, out npp, out xc, out yc, ref xFot,
                    ref yFot, ref dxDop, ref dyDop, out npi, out z, ref xAdd, ref yAdd, ref zFot, ref dzDop);
                m1 = 1;
                for (i = 1; i <= npi; i++)
                {
                    xAdd[i] = xAdd[i] - xc; yAdd[i] = yAdd[i] - yc;
                }
                PolyFact(npi, xAdd, yAdd, dzDop, out n, ref xy, m1);
                PolyCoor(kFin, 3, ref xFin, ref yFin, ref zFin, xc, yc, z, n, xy, m1);
                //*********************************
                Qx0 = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (zGeo[i] == 0) break;
                            dz = zFin[j] - zGeo[i]; Qx0 = Qx0 + Math.Abs(dz);
                            break;
                        }
                    }
                }
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xDop, ref yDop, ref zDop, out npp, out xc, out yc, ref xFot,
                    ref yFot, ref dxDop, ref dyDop, out npi, out z, ref xAdd, ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= npi; i++)
                {
                    xAdd[i] = xAdd[i] - xc; yAdd[i] = yAdd[i] - yc;
                }
                m1 = 2;
                PolyFact(npi, xAdd, yAdd, dzDop, out n, ref xy, m1);
                PolyCoor(kFin, 3, ref xDop, ref yDop, ref zDop, xc, yc, z, n, xy, m1);
                Qx = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (zGeo[i] == 0) break;
                            dz = zDop[j] - zGeo[i]; Qx = Qx + Math.Abs(dz);
                            break;
                        }
                    }
                }
                if (Qx < Qx0)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        xFin[j] = xDop[j]; yFin[j] = yDop[j]; zFin[j] = zDop[j];
                    }
                }
            }
        }
    }
}
