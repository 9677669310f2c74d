/*
 * Estimates a water depth at a point (xc, yc) that lies between two wells, then reshapes the lake
 * section points and profile points around it. DepthPoint gets the depth in one of three ways.
 * When both wells carry a qualifying depth, it weights them by distance. When only one does, it
 * uses Treyg, or it scales along a ray to a contour edge if that well lies inside the same
 * enclosing contour as the point. It then rewrites the lake point arrays as three points and sets
 * kPointLine to 3. ProfilLake removes profile points lying between the lake section points and
 * flattens the y values at the cut; its kPointLine == 3 branch reads index 3 of the lake arrays,
 * which is where DepthPoint moves the original second lake point. The lake, depth and profile
 * arrays are used from index 1, while xr and yr are filled from index 0 as scratch storage.
 */
using System;
using System.Windows.Forms;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Results go back through the caller's arrays: the lake arrays get three points,
        /// kPointLine becomes 3, and xr/yr keep the vertices of the last contour examined. k1 and
        /// k2 give the first and last xLin/yLin index of each of the kLineInput lines, and
        /// nLineCode gives each line's code.
        /// </summary>
        public static void DepthPoint(double xc, double yc, 
                    double x1Well, double y1Well, int[] nDep1, double[] Dep1,
                    double x2Well, double y2Well, int[] nDep2, double[] Dep2,
                    int kLineInput, int[] k1, int[] k2, int[] nLineCode, double[] xLin, double[] yLin,
                    ref int kPointLine, double[] xPointLake, double[] yPointLake, double[] zPointLake,
                    double[] xr,double[] yr)
        {// Определение координат в створе
            int k = 0, iWell1 = 0, iOne, nn1, nn2, iDep1, iDep2, p;
            double dN, dx, dy, rmax = 0d, www = 0d, xIn = 0d, yIn = 0d;
            double dN1, l4, dddd, xa, ya, dDepth = 0d;
            double xn4, yn4, n44, l44, xr1, yr1, x31, y31, x32, y32, xCross, yCross, s44;
            double[] u0 = new double[6];
            double[] v0 = new double[6];
            double[] w0 = new double[6];

            // Scans lines with codes 91 to 99 in order. The first one whose vertices, once copied
            // into xr/yr, give a positive in_out result for (xc, yc) sets rmax and stops the scan.
            // If none does, iWell1 ends at 0 and k holds the last vertex index of the last such
            // line.
            if (kLineInput > 0)
            {// Определение радиуса круга
                iWell1 = 0;
                rmax = 0d;
                for (int i = 1; i <= kLineInput; i++)
                {
                    if (nLineCode[i] >= 91 && nLineCode[i] <= 99)
                    {
                        nn1 = k1[i];
                        nn2 = k2[i];
                        k = -1;
                        for (int k11 = nn1; k11 <= nn2; k11++)
                        {
                            k++;
                            xr[k] = xLin[k11];
                            yr[k] = yLin[k11];
                        }
                        iWell1 = in_out(k, ref xr, ref yr, xc, yc);
                        if (iWell1 > 0)
                        {
                            for (int k12 = 0; k12 <= k; k12++)
                            {
                                dx = xr[k12] - xc;
                                dy = yr[k12] - yc;
                                dN = Math.Sqrt(dx * dx + dy * dy);
                                if (dN > rmax)
                                    rmax = dN;
                            }
                            // rmax is the largest vertex distance from (xc, yc) enlarged by half,
                            // so a distance of 40 gives 60; it is the length of the ray cast later
                            // from the well.
                            rmax += 0.5 * rmax;
                            break;
                        }
                    }
                }
            }

            // Координаты створа
            u0[0] = xPointLake[1];
            v0[0] = yPointLake[1];
            w0[0] = 0d;
            u0[1] = xPointLake[2];
            v0[1] = yPointLake[2];
            w0[1] = 0d;
            // A depth counts only when its code at index 1 is between 91 and 99 and the depth
            // itself is positive.
            iDep1 = iDep2 = 0;
            if (nDep1[1] > 90 && nDep1[1] < 100 && Dep1[1] > 0d)
                iDep1++;
            if (nDep2[1] > 90 && nDep2[1] < 100 && Dep2[1] > 0d)
                iDep2++;
            // With both wells usable, the depth is interpolated linearly by distance. With Dep1 =
            // 2, Dep2 = 6, a distance of 30 to well 1 and 10 to well 2, dDepth = 2 + 4 * 30 / 40 =
            // 5. The result is stored and the method returns early, skipping the single-well logic
            // below.
            if (iDep1 > 0 && iDep2 > 0)
            {
                dx = x1Well - xc;
                dy = y1Well - yc;
                dN1 = Math.Sqrt(dx * dx + dy * dy);
                dx = x2Well - xc;
                dy = y2Well - yc;
                l4 = Math.Sqrt(dx * dx + dy * dy);
                dddd = Dep2[1] - Dep1[1];
                dDepth = Dep1[1] + dddd * dN1 / (dN1 + l4);
                xn4 = xPointLake[2];
                yn4 = yPointLake[2];
                n44 = zPointLake[2];
                // The new middle point sits at the mean level of the two lake points minus the
                // depth, so levels 100 and 102 with depth 5 give 96. The original second point
                // moves to index 3, so the section runs point 1, then (xc, yc), then the old point
                // 2.
                l44 = 0.5 * (zPointLake[1] + zPointLake[2]);
                xPointLake[2] = xc;
                yPointLake[2] = yc;
                zPointLake[2] = l44 - dDepth;
                xPointLake[3] = xn4;
                yPointLake[3] = yn4;
                zPointLake[3] = n44;
                kPointLine = 3;
                return;
            }

            // iOne stays 0 unless the single usable well is tested against the contour found above
            // and in_out returns a positive value; only then is the ray method below used instead
            // of Treyg.
            iOne = 0;
            if (iDep1 > 0 && iDep2 == 0)
            {// Метерология 1
                if (iWell1 > 0 && k > 0)
                {
                    iOne = in_out(k, ref xr, ref yr, x1Well, y1Well);
                    if (iOne > 0)
                    {
                        xIn = x1Well;
                        yIn = y1Well;
                        www = Dep1[1];
                    }
                }
                // When the well is outside the contour, or no contour was found, Treyg receives
                // the two lake points at depth 0, the well with its depth, and the triangle's
                // centroid, and it returns dDepth.
                if (iOne == 0)
                {
                    u0[2] = x1Well;
                    v0[2] = y1Well;
                    w0[2] = Dep1[1];
                    xa = (u0[0] + u0[1] + u0[2]) / 3d;
                    ya = (v0[0] + v0[1] + v0[2]) / 3d;
                    Treyg(u0, v0, w0, xa, ya, out dDepth);
                }
            }

            if (iDep1 == 0 && iDep2 > 0)
            {// Метерология 2
                if (iWell1 > 0 && k > 0)
                {
                    iOne = in_out(k, ref xr, ref yr, x2Well, y2Well);
                    if (iOne > 0)
                    {
                        xIn = x2Well;
                        yIn = y2Well;
                        www = Dep2[1];
                    }
                }
                if (iOne == 0)
                {
                    u0[2] = x2Well;
                    v0[2] = y2Well;
                    w0[2] = Dep2[1];
                    xa = (u0[0] + u0[1] + u0[2]) / 3d;
                    ya = (v0[0] + v0[1] + v0[2]) / 3d;
                    Treyg(u0, v0, w0, xa, ya, out dDepth);
                }
            }

            // Ray method: takes the direction from the well toward (xc, yc) as an angle folded
            // into 0..2π, then extends it by rmax to reach (xr1, yr1).
            if (iOne > 0)
            {
                // Расчет угловых коэффициентов кандидатов в створа
                dx = xc - xIn;
                dy = yc - yIn;
                dN = Math.Atan2(dy, dx);
                if (dN < 0d)
                    dN += 6.283185;
                xr1 = xIn + rmax * Math.Cos(dN);
                yr1 = yIn + rmax * Math.Sin(dN);

                // Расчет створов
                s44 = 9.9999999e+6;
                // Each contour edge from xr[i-1] to xr[i] is tested against the segment from the
                // well to (xr1, yr1), and a returned crossing of exactly (0, 0) is treated as
                // none. s44 keeps the smallest crossing distance to (xc, yc), and the depth scales
                // the well depth by it: a depth of 4, s44 = 10 and a well distance of 30 give 4 *
                // 10 / 40 = 1. dN is reused here after its angle value has been consumed.
                for (int i = 1; i <= k; i++)
                {
                    x31 = xr[i - 1];
                    y31 = yr[i - 1];
                    x32 = xr[i];
                    y32 = yr[i];
                    p = 1;
                    TwoLine(xIn, yIn, x31, y31, xr1, yr1, x32, y32, out xCross, out yCross, ref p);
                    if (xCross != 0d || yCross != 0d)
                    {
                        dx = xCross - xc;
                        dy = yCross - yc;
                        dN = Math.Sqrt(dx * dx + dy * dy);
                        if (s44 > dN)
                            s44 = dN;
                        dx = xIn - xc;
                        dy = yIn - yc;
                        dN = Math.Sqrt(dx * dx + dy * dy);
                        dDepth = www * s44 / (s44 + dN);
                    }
                }
            }

            // Same reshaping as the two-well case. If no well depth qualified, dDepth is still 0
            // and the middle point gets the mean level of the two lake points.
            xn4 = xPointLake[2];
            yn4 = yPointLake[2];
            n44 = zPointLake[2];
            l44 = 0.5 * (zPointLake[1] + zPointLake[2]);
            xPointLake[2] = xc;
            yPointLake[2] = yc;
            zPointLake[2] = l44 - dDepth;
            xPointLake[3] = xn4;
            yPointLake[3] = yn4;
            zPointLake[3] = n44;
            kPointLine = 3;
        }

        /// <summary>
        /// Edits the profile arrays in place and updates kPntProf. yPointLake[1], and yPointLake[3]
        /// in the kPointLine == 3 case, are also overwritten with the flattened level, while
        /// nameProf and nameLake are only read.
        /// </summary>
        public static void ProfilLake(int iParam, int[] n1Layer, int[] n2Layer,
                            ref int kPntProf, string[] nameProf, double[] xPntProf, double[] yPntProf,
                            int kPointLine, string[] nameLake, double[] xPointLake, double[] yPointLake)
        {// Вертикализация створов озера по профилю дна
            int k0, k1, ns, ne, k2, n1, n2, iPnt, kEnd, kmax;
            double lmin, ll;

            // kPointLine == 1 runs the two sections independently; when both layer codes lie
            // between 95 and 99, the second section works on the profile already cut by the first.
            if (kPointLine == 1)
            {// Определение координат створа при отсутствии базы данных
                if (n1Layer[1] > 94 && n1Layer[1] < 100)
                {// Участок озера 1
                    k0 = 0;
                    lmin = 9.9999999e+6;
                    // Picks, among profile points whose name matches the first lake name, the one
                    // with x closest to xPointLake[1]; k0 stays 0 when no name matches.
                    for (k1 = 1; k1 <= kPntProf; k1++)
                    {
                        if (nameProf[k1] == nameLake[1])
                        {//  Название стыкуемого профиля озера
                            ll = Math.Abs(xPntProf[k1] - xPointLake[1]);
                            if (ll < lmin)
                            {
                                lmin = ll;
                                k0 = k1;
                            }
                        }
                    }
                    // After copying the previous y into point k0, the cut keeps index 1 and every
                    // index from k0 on. With kPntProf = 8 and k0 = 5, points 1, 5, 6, 7 and 8
                    // remain and kPntProf becomes 5.
                    if (k0 > 2)
                    {
                        yPntProf[k0] = yPntProf[k0 - 1];
                        yPointLake[1] = yPntProf[k0 - 1];
                        ns = 1;
                        ne = k0;
                        n1 = 1;
                        n2 = kPntProf;
                        k2 = 0;
                        for (k1 = n1; k1 <= n2; k1++)
                        {
                            if (k1 <= ns || k1 >= ne)
                            {
                                k2++;
                                xPntProf[k2] = xPntProf[k1];
                                yPntProf[k2] = yPntProf[k1];
                            }
                        }
                        kPntProf = k2;
                    }
                    // A positive iParam reduces the profile to three points: the first point, the
                    // lake point, then the last point.
                    if (iParam > 0)
                    {
                        iPnt = 2;
                        xPntProf[iPnt] = xPointLake[1];
                        yPntProf[iPnt] = yPointLake[1];
                        iPnt = 3;
                        xPntProf[iPnt] = xPntProf[kPntProf];
                        yPntProf[iPnt] = yPntProf[kPntProf];
                        kPntProf = iPnt;
                    }
                }
                if (n2Layer[1] > 94 && n2Layer[1] < 100)
                {// Участок озера 2
                    k0 = 0;
                    lmin = 9.9999999e+6;
                    for (k1 = 1; k1 <= kPntProf; k1++)
                    {
                        if (nameProf[k1] == nameLake[1])
                        {//  Название стыкуемого профиля озера
                            ll = Math.Abs(xPntProf[k1] - xPointLake[1]);
                            if (ll < lmin)
                            {
                                lmin = ll;
                                k0 = k1;
                            }
                        }
                    }
                    // Here the points after k0 are removed instead. ne first checks that more than
                    // two points follow k0, then is reset to kPntProf so that only the last one
                    // survives; with kPntProf = 8 and k0 = 3, points 1, 2, 3 and 8 remain.
                    ns = k0;
                    ne = kPntProf - ns;
                    if (k0 > 0 && ne > 2)
                    {
                        yPntProf[k0] = yPntProf[k0 + 1];
                        yPointLake[1] = yPntProf[k0 + 1];
                        ne = kPntProf;
                        n1 = 1;
                        n2 = kPntProf;
                        k2 = 0;
                        for (k1 = n1; k1 <= n2; k1++)
                        {
                            if (k1 <= ns || k1 >= ne)
                            {
                                k2++;
                                xPntProf[k2] = xPntProf[k1];
                                yPntProf[k2] = yPntProf[k1];
                            }
                        }
                        kPntProf = k2;
                    }
                    if (iParam > 0)
                    {
                        iPnt = 2;
                        xPntProf[iPnt] = xPointLake[1];
                        yPntProf[iPnt] = yPointLake[1];
                        iPnt = 3;
                        xPntProf[iPnt] = xPntProf[kPntProf];
                        yPntProf[iPnt] = yPntProf[kPntProf];
                        kPntProf = iPnt;
                    }
                    // The lake point takes the y of the next-to-last profile point, and that level
                    // is also copied to the first profile point whose name matches.
                    yPointLake[1] = yPntProf[kPntProf - 1];
                    for (k1 = 1; k1 <= kPntProf; k1++)
                    {
                        if (nameProf[k1] == nameLake[1])
                        {//  Название стыкуемого профиля озера
                            yPntProf[k1] = yPointLake[1];
                            break;
                        }
                    }
                }
            }
            // kPointLine == 3 matches lake points 1 and 3 to the profile by x alone, without the
            // name test.
            if (kPointLine == 3)
            {// Определение координат створа при наличии базы данных
                k0 = 0;
                lmin = 9.9999999e+6;
                for (k1 = 1; k1 <= kPntProf; k1++)
                {
                    ll = Math.Abs(xPntProf[k1] - xPointLake[1]);
                    if (ll < lmin)
                    {
                        lmin = ll;
                        k0 = k1;
                    }
                }
                kEnd = 0;
                lmin = 9.9999999e+6;
                for (k1 = 1; k1 <= kPntProf; k1++)
                {
                    ll = Math.Abs(xPntProf[k1] - xPointLake[3]);
                    if (ll < lmin)
                    {
                        lmin = ll;
                        kEnd = k1;
                    }
                }

                // If there are fewer than two steps from k0 to kEnd, including when kEnd comes
                // before k0, everything is left unchanged.
                kmax = kEnd - k0;
                if (kmax < 2)
                    return;
                // Points k0 and kEnd take the y of their inner neighbours, and the lake points
                // copy those levels. Everything strictly between them is then dropped, so kPntProf
                // = 10, k0 = 3 and kEnd = 7 keeps points 1, 2, 3, 7, 8, 9 and 10.
                yPntProf[k0] = yPntProf[k0 + 1];
                yPointLake[1] = yPntProf[k0 + 1];
                yPntProf[kEnd] = yPntProf[kEnd - 1];
                yPointLake[3] = yPntProf[kEnd - 1];
                ns = k0;
                ne = kEnd;
                n1 = 1;
                n2 = kPntProf;
                k2 = 0;
                for (k1 = n1; k1 <= n2; k1++)
                {
                    if (k1 <= ns || k1 >= ne)
                    {
                        k2++;
                        xPntProf[k2] = xPntProf[k1];
                        yPntProf[k2] = yPntProf[k1];
                    }
                }
                kPntProf = k2;

                // A positive iParam reduces the profile to four points: the first point, lake
                // point 1, lake point 3, then the last point.
                if (iParam > 0)
                {
                    iPnt = 2;
                    xPntProf[iPnt] = xPointLake[1];
                    yPntProf[iPnt] = yPointLake[1];
                    iPnt = 3;
                    xPntProf[iPnt] = xPointLake[3];
                    yPntProf[iPnt] = yPointLake[3];
                    iPnt = 4;
                    xPntProf[iPnt] = xPntProf[kPntProf];
                    yPntProf[iPnt] = yPntProf[kPntProf];
                    kPntProf = iPnt;
                }
            }     
        }
    }
}
