/*
 * Builds mining cross-sections and the data and printed views derived from them, as static methods
 * that work on caller-supplied arrays filled from index 1, with counts returned through out
 * parameters. CrossSection lays parallel section lines across a closed outline. Profile and
 * ProfileDop cut a triangulated surface along one section line into points ordered by chainage,
 * with heights. Cross_PrevPrint and CrossArea take several profiles of one section, stored back to
 * back in shared point arrays and bounded by kp1/kp2, and merge each profile with the running
 * lower envelope of those before it. Cross_PrevPrint draws the result on a print page, and
 * CrossArea sums the areas of the polygons that CrossPoly returns.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace MyMining
{
    partial class MiningGeometry
    {
        /// <summary>
        /// Вычисление створов выемки
        /// </summary>
        /// <param name="azCross">Азимут створа</param>
        /// <param name="dCross">Расстояние между соседними створами</param>
        /// <param name="kBord">Количество точек в заданно контуре выемки</param>
        /// <param name="xBord">Массив координат Х контура выемки</param>
        /// <param name="yBord">Массив координат Y контура выемки</param>
        /// <param name="kCrossSect">Количество створов</param>
        /// <param name="nCross">Номер створа</param>
        /// <param name="xCrossBeg">Массив для координат Х начала створа</param>
        /// <param name="yCrossBeg">Массив для координат Y начала створа</param>
        /// <param name="xCrossEnd">Массив для координат Х конца створа</param>
        /// <param name="yCrossEnd">Массив для координат Y конца створа</param>
        /// <param name="xr">Временный массив координат Х</param>
        /// <param name="yr">Временный массив координат Y</param>
        /// <param name="dr">Временный массив расстояний от начала створа</param>
        public static void CrossSection(double azCross, double dCross, int kBord,
            double[] xBord, double[] yBord, out int kCrossSect, int[] nCross,
            double[] xCrossBeg, double[] yCrossBeg, double[] xCrossEnd, double[] yCrossEnd,
            double[] xr, double[] yr, double[] dr)
        {
            int i, j;
            double x0, y0, alph, beta, dist, rr, rt, xBeg, yBeg, xEnd, yEnd, xt, yt;
            double x1, y1, x2, y2, h;
            // Approximation of π, used only to turn the direction angles and wrap them into [0,
            // 2π).
            double рi = 3.1415926;

            // Sections are stored from index 1. The counter is raised only for lines that cross
            // the outline at two or more points.
            kCrossSect = 0;

            //учитывая направления диапазонов осей X и Y на экране,
            //первоначальное направление стврова принимается c направлением на СЮ
            alph = GradianToRadian(azCross);
            // beta is perpendicular to the section direction alph, and successive parallel lines
            // are shifted along it.
            beta = alph + 0.5 * рi; ;
            if (beta >= 2.0 * рi) beta -= 2.0 * рi;

            //определение A B C D - обрамляющего прямоугольника контура
            double xMin = 9.9999999E+6, yMin = 9.9999999E+6, xMax = -9.9999999E+6, yMax = -9.9999999E+6;
            // Outline points run from index 0 through kBord inclusive, and the edges below are the
            // pairs k-1, k. The outline is therefore closed only if the point at kBord repeats the
            // point at 0.
            for (int k = 0; k <= kBord; k++)
            {
                if (xBord[k] < xMin)xMin = xBord[k];
                if (yBord[k] < yMin) yMin = yBord[k];
                if (xBord[k] > xMax) xMax = xBord[k];
                if (yBord[k] > yMax) yMax = yBord[k];
            }
            double dx = xMax - xMin;
            double dy = yMax - yMin;
            // Twice the bounding-box diagonal plus one. Each trial line extends dist/2 each way
            // from its centre, which reaches across the whole outline at any azimuth; for a 30 by
            // 40 box the diagonal of 50 gives dist 101.
            dist = 2.0 * Math.Sqrt(dx * dx + dy * dy) + 1.0;
            // The outward search starts from the centre of the bounding box.
            x0 = 0.5 * (xMin + xMax);
            y0 = 0.5 * (yMin + yMax);

            //первоначально створ должен пересекать контур
            double sl = -1.0;
            // Steps outward from the centre in unit steps along beta, testing a line parallel to
            // alph at each step. The loop exits at the first line that crosses no edge, which lies
            // just outside the outline.
            do
            {
                sl += 1.0;
                rr = x0 + sl * Math.Cos(beta);
                rt = y0 + sl * Math.Sin(beta);
                j = 0;
                xBeg = rr - 0.5 * dist * Math.Cos(alph);
                yBeg = rt - 0.5 * dist * Math.Sin(alph);
                xEnd = rr + 0.5 * dist * Math.Cos(alph);
                yEnd = rt + 0.5 * dist * Math.Sin(alph);
                for (int k = 1; k <= kBord; k++)
                {
                    x1 = xBord[k - 1]; y1 = yBord[k - 1];
                    x2 = xBord[k]; y2 = yBord[k];
                    i = 1;
                    // i is passed by reference, so it is reset to 1 before every call. A returned
                    // point of exactly (0,0) is read as no crossing.
                    TwoLine(xBeg, yBeg, x1, y1, xEnd, yEnd, x2, y2, out xt, out yt, ref i);
                    if (xt != 0.0 || yt != 0.0)
                    {
                        j += 1;
                        break;
                    }
                }
            }
            while (j > 0);

            // The first line that misses the outline becomes the origin of the sweep.
            x0 = rr;
            y0 = rt;
            //дальше створы расположить параллельно начальному створу
            beta += рi;
            // After the half-turn, the sweep moves back across the outline from the outside point
            // it found.
            if (beta >= 2.0 * рi) beta -= 2.0 * рi;
            sl = 0.0;
            // Each pass shifts the line a further dCross from the origin and collects every edge
            // crossing. The sweep ends at the first line that crosses nothing, once it has passed
            // the far side of the outline.
            do
            {
                sl += dCross;
                rr = x0 + sl * Math.Cos(beta);
                rt = y0 + sl * Math.Sin(beta);
                j = 0;
                xBeg = rr - 0.5 * dist * Math.Cos(alph);
                yBeg = rt - 0.5 * dist * Math.Sin(alph);
                xEnd = rr + 0.5 * dist * Math.Cos(alph);
                yEnd = rt + 0.5 * dist * Math.Sin(alph);

                for (int k = 1; k <= kBord; k++)
                {
                    x1 = xBord[k - 1]; y1 = yBord[k - 1];
                    x2 = xBord[k]; y2 = yBord[k];
                    i = 1;
                    TwoLine(xBeg, yBeg, x1, y1, xEnd, yEnd, x2, y2, out xt, out yt, ref i);
                    if (xt != 0.0 || yt != 0.0)
                    {
                        j += 1;
                        // Crossings are stored from index 1 in xr and yr, and dr holds their
                        // distance from the line's start point. These scratch arrays must hold as
                        // many entries as crossings can occur on one line.
                        xr[j] = xt; yr[j] = yt;
                        double xx = xt - xBeg;
                        double yy = yt - yBeg;
                        dr[j] = Math.Sqrt(xx * xx + yy * yy);
                    }
                }
                // A line that touches the outline at only one point is not recorded, but the sweep
                // continues because j is still positive.
                if (j > 1)
                {
                    // Exchange sort by distance along the line, so xr[1] is the crossing nearest
                    // the start and xr[j] the farthest. For dr = 7, 2, 5 the order becomes 2, 5,
                    // 7.
                    for (int k = 1; k < j; k++)
                    {
                        i = k + 1;
                        for (int n = i; n <= j; n++)
                        {
                            if (dr[k] > dr[n])
                            {
                                xt = xr[k]; yt = yr[k]; h = dr[k];
                                xr[k] = xr[n]; yr[k] = yr[n]; dr[k] = dr[n];
                                xr[n] = xt; yr[n] = yt; dr[n] = h;
                            }
                        }
                    }
                    // The section spans from the first crossing to the last. Crossings in between
                    // are not kept, so on a non-convex outline the section runs straight across
                    // any gaps.
                    kCrossSect += 1;
                    nCross[kCrossSect] = kCrossSect;
                    xCrossBeg[kCrossSect] = xr[1];
                    yCrossBeg[kCrossSect] = yr[1];
                    xCrossEnd[kCrossSect] = xr[j];
                    yCrossEnd[kCrossSect] = yr[j];
                }

            } while (j > 0);

            //немного продлить створы (по 5м в обе стороны)
            for (int k = 1; k <= kCrossSect; k++)
            {
                // Both ends move outward by 5 units along alph, which makes every section 10 units
                // longer than the span of its crossings.
                xCrossBeg[k] -= 5.0 * Math.Cos(alph); yCrossBeg[k] -= 5.0 * Math.Sin(alph);
                xCrossEnd[k] += 5.0 * Math.Cos(alph); yCrossEnd[k] += 5.0 * Math.Sin(alph);
            }
        }

        /// <summary>
        /// Вычисление профиля по створу
        /// </summary>
        /// <param name="xBeg">Координата начала створа Х</param>
        /// <param name="yBeg">Координата начала створа Y</param>
        /// <param name="xEnd">Координата конца створа Х</param>
        /// <param name="yEnd">Координата конца створа Y</param>
        /// <param name="kTin">Количество вершин TIN</param>
        /// <param name="xTin">Массив координат X вершин TIN</param>
        /// <param name="yTin">Массив координат Y вершин TIN</param>
        /// <param name="zTin">Массив координат Z вершин TIN</param>
        /// <param name="kp">Количество точек профиля</param>
        /// <param name="xp">Массив координат X точек профиля</param>
        /// <param name="yp">Массив координат Y точек профиля</param>
        /// <param name="zp">Массив координат Z точек профиля</param>
        /// <param name="rp">Массив кандидатов для расстояний</param>
        /// <param name="hMin">Минимальная высота профиля</param>
        /// <param name="hMax">Максимальная высота профиля</param>
        public static void Profile(double xBeg, double yBeg, double xEnd, double yEnd,
            int kTin, double[] xTin, double[] yTin, double[] zTin,
            out int kp, double[] xp, double[] yp, double[] zp, double[] rp,
            out double hMin, out double hMax)
        {
            int i, n1;
            // Vertex buffers used at indices 1 to 4. Slot 4 repeats slot 1, so the edges m-1, m
            // for m = 2..4 cover all three sides of the triangle.
            double[] x = new double[10];
            double[] y = new double[10];
            double[] z = new double[10];
            kp = 0;
            // Sentinels for the height range. They change only when at least two candidates were
            // found; with zero or one crossing, the caller gets hMin greater than hMax.
            hMin = 9.9999999E+6; hMax = -9.9999999E+6;

            //пройти по всем треугольникам TIN и определить пересечения
            n1 = kTin / 4;
            // n starts at -3 and grows by 4, so triangle k uses the vertices at 4k-3, 4k-2 and
            // 4k-1 (1, 2, 3, then 5, 6, 7). The fourth slot of each group is not read, and the
            // triangle count is kTin / 4 rounded down.
            int n = -3;
            double bb, ein, zein, zaus, zwi, dist;
            for (int k = 1; k <= n1; k++)
            {
                n += 4;
                x[1] = xTin[n]; y[1] = yTin[n]; z[1] = zTin[n];
                x[2] = xTin[n + 1]; y[2] = yTin[n + 1]; z[2] = zTin[n + 1];
                x[3] = xTin[n + 2]; y[3] = yTin[n + 2]; z[3] = zTin[n + 2];
                // The closing copy of the first vertex lets the loop below walk the third side.
                x[4] = xTin[n]; y[4] = yTin[n]; z[4] = zTin[n];
                for (int m = 2; m <= 4; m++)
                {
                    double xx1 = x[m - 1], yy1 = y[m - 1], zz1 = z[m - 1];
                    double xx2 = x[m], yy2 = y[m], zz2 = z[m];
                    i = 1;
                    // zein and zaus receive the X and Y of the crossing between the section line
                    // and this edge, with (0,0) meaning none.
                    MiningGeometry.TwoLine(xBeg, yBeg, xx1, yy1, xEnd, yEnd, xx2, yy2, out zein, out zaus, ref i);
                    if (zein != 0.0 || zaus != 0.0)
                    {
                        bb = xx2 - xx1;
                        ein = yy2 - yy1;
                        zwi = Math.Sqrt(bb * bb + ein * ein);
                        bb = xx1 - zein;
                        ein = yy1 - zaus;
                        dist = Math.Sqrt(bb * bb + ein * ein);
                        kp += 1;
                        xp[kp] = zein;
                        yp[kp] = zaus;
                        // Height by linear interpolation along the edge from its first vertex. On
                        // an edge of length 20 from z 100 to z 110, a crossing 5 from the first
                        // vertex gets 100 + 5 * 10 / 20 = 102.5. PointTreyg later replaces this
                        // value.
                        zp[kp] = zz1 + dist * (zz2 - zz1) / zwi;
                        bb = zein - xBeg;
                        ein = zaus - yBeg;
                        // rp is the chainage of the crossing, measured from the section's start
                        // point, and serves as the sort key.
                        rp[kp] = Math.Sqrt(bb * bb + ein * ein);
                    }
                }//for
            }//for

            //сортировать кандидатов
            if (kp > 1)
            {
                // Exchange sort of the candidates by chainage. An edge that belongs to two
                // triangles is tested twice and yields the same crossing twice.
                for (int k = 1; k < kp; k++)
                {
                    i = k + 1;
                    for (int k1 = i; k1 <= kp; k1++)
                    {
                        if (rp[k] > rp[k1])
                        {
                            zein = xp[k]; zaus = yp[k]; zwi = zp[k]; dist = rp[k];
                            xp[k] = xp[k1]; yp[k] = yp[k1]; zp[k] = zp[k1]; rp[k] = rp[k1];
                            xp[k1] = zein; yp[k1] = zaus; zp[k1] = zwi; rp[k1] = dist;
                        }
                    }
                }
                //выделить среди кандидатов точки профиля
                n = 1;
                // A point is kept only if it lies at least 0.10 beyond the last kept point, and
                // kept points are compacted to the front. For chainages 0, 0.05, 3.2, 3.25, 7 the
                // kept points are 0, 3.2 and 7.
                for (int k = 2; k <= kp; k++)
                {
                    zwi = Math.Abs(rp[n] - rp[k]);
                    if (zwi >= 0.10)
                    {
                        n += 1;
                        xp[n] = xp[k];
                        yp[n] = yp[k];
                        zp[n] = zp[k];
                        rp[n] = rp[k];
                    }
                }
                kp = n;
                for (int k = 1; k <= kp; k++)
                {
                    // PointTreyg recomputes each kept point's height from the TIN, overwriting the
                    // interpolated value. The height range is gathered from these final heights.
                    PointTreyg(xp[k], yp[k], kTin, xTin, yTin, zTin, out zp[k]);
                    if (zp[k] < hMin) hMin = zp[k];
                    if (zp[k] > hMax) hMax = zp[k];
                }
            }
        }

        /// <summary>
        /// Печать профилей
        /// </summary>
        /// <param name="e">Контекст печати</param>
        /// <param name="sPixInch">Пиксели/дюйм</param>
        /// <param name="distMax">Максимальное расстояние проницания профиля до контура</param>
        /// <param name="scaleHor">Горизонтальный масштаб</param>
        /// <param name="heiMin">Минимальная высота</param>
        /// <param name="heiMax">Максимальная высота</param>
        /// <param name="scaleVert">Вертикальный масштаб</param>
        /// <param name="ixBeg">Условное смещение по горизонтали для печати</param>
        /// <param name="iyBeg">Условное смещение по вертикали для печати</param>
        /// <param name="ixPixel">Условная ширина листа для печати</param>
        /// <param name="iyPixel">Условная высота листа для печати</param>
        /// <param name="nCross">Номер створа</param>
        /// <param name="kProf">Количество профилей</param>
        /// <param name="kp1">Номер начальной точки профиля</param>
        /// <param name="kp2">Номер конечной точки профилей</param>
        /// <param name="xp">Координаты Х точек профилей</param>
        /// <param name="yp">Координаты Y точек профилей</param>
        /// <param name="zp">Координаты Z точек профилей</param>
        /// <param name="xr">Вспомогательный массив</param>
        /// <param name="yr">Вспомогательный массив</param>
        /// <param name="xd">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="yd">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="px">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="py">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="kOut">Число точек полигона выработанного пространства</param>
        /// <param name="xOut">Координаты X полигона выработанного пространства</param>
        /// <param name="yOut">Координаты Y полигона выработанного пространства</param>
        public static void Cross_PrevPrint(PrintPageEventArgs e,
        double sPixInch, double distMax, ref double scaleHor, double heiMin, double heiMax, ref double scaleVert,
        int ixBeg, int iyBeg, int ixPixel, int iyPixel,
        int nCross, int kProf, int[] kp1, int[] kp2, double[] xp, double[] yp, double[] zp,
        double[] xr, double[] yr, double[] xd, double[] yd, double[] px, double[] py,
        out int kOut, double[] xOut, double[] yOut)
        {
            Graphics g = e.Graphics;
            int i, j, n;
            int n1, n2;
            int a1, a2, scal, kv;
            double airs, scale, dQ, heiAbs, x1, x2, d, b1, b2, b0;

            // Height range of the first profile only. Its maximum fixes where every profile is
            // placed across the page.
            double minAbs = 9.9999999E+6, maxAbs = -9.9999999E+6;
            double deltaAbs = heiMax - heiMin;
            int ka = 0;
            kOut = 0;

            // The incoming heiMin and heiMax are discarded and recomputed from all points of all
            // profiles, kp1[i]..kp2[i] inclusive, so the height scale covers every profile.
            heiMin = 9.9999999E+6; heiMax = -9.9999999E+6;
            for (i = 1; i <= kProf; i++)
            {
                n1 = kp1[i]; n2 = kp2[i];
                for (n = n1; n <= n2; n++)
                {
                    if (zp[n] < heiMin) heiMin = zp[n];
                    if (zp[n] > heiMax) heiMax = zp[n];
                }
            }
            deltaAbs = heiMax - heiMin;
            // The drawing is turned on the page. Chainage runs down the page, with scaleHor in
            // pixels per unit over the frame height less 40. Height runs across the page, with
            // scaleVert over the frame width less 200. For iyPixel 840 and distMax 200, scaleHor
            // is 4.
            scaleHor = (iyPixel-40) / distMax;
            scaleVert = (ixPixel-200) / deltaAbs;
            int xx = ixBeg + 100;
            int yy = iyBeg + 20;
            // xx1 and xx2 are the column of the overall top height: 100 pixels in from the frame's
            // left edge plus the full height span at scaleVert.
            int xx1 = xx + System.Convert.ToInt32(deltaAbs * scaleVert);
            int yy1 = yy;
            int xx2 = xx1;
            int yy2 = yy;

            //печать названия створа
            string s = "";
            int size = 8;
            // The section number appears twice in the title.
            s = "Cross-section  " + string.Format("{0}", nCross) + " - " + string.Format("{0}", nCross);
            Font font = new Font("Arial", size, FontStyle.Regular);
            SolidBrush solidbrush = new SolidBrush(Color.Black);
            xx1 = ixBeg + ixPixel + 15;
            int Leng = 12;
            // The title is placed to the right of the frame and drawn through RotTextPrevPrint
            // with angle 90.
            RotTextPrevPrint(e, s, xx1, yy, Leng, 90, solidbrush, 0);
            g.DrawRectangle(new Pen(Color.Black, 2), ixBeg, iyBeg, ixPixel, iyPixel);

            font = new Font("Arial", size, FontStyle.Regular);
            //печать первого профиля
            n1 = kp1[1]; n2 = kp2[1];
            // b0 is the straight distance between the first and last points of the first profile,
            // and it is printed as the section length.
            b1 = xp[n2] - xp[n1];
            b2 = yp[n2] - yp[n1];
            b0 = Math.Sqrt(b1 * b1 + b2 * b2);
            for (n = n1; n <= n2; n++)
            {
                if (zp[n] < minAbs) minAbs = zp[n];
                if (zp[n] > maxAbs) maxAbs = zp[n];
            }
            // airs is how far the first profile rises above its own first point. Every profile's
            // first point is drawn airs*scaleVert to the left of xx2, so the first profile's
            // highest point falls on column xx2.
            airs = maxAbs - zp[n1];
            //печать длины первого профиля
            xx = ixBeg + 50;
            yy = iyBeg + 20;
            xx1 = xx;
            // Length bar 50 pixels inside the frame's left edge, with its height in pixels set by
            // scaleHor.
            yy1 = yy + System.Convert.ToInt32(b0 * scaleHor);
            g.DrawLine(new Pen(Color.Black, 2), xx, yy, xx1, yy1);

            int xt = xx1 - size - size / 2;
            int yt = (yy + yy1) / 2;
            s = string.Format("{0:F2}", b0) + " m";
            RotTextPrevPrint(e, s, xt, yt, Leng, 90, solidbrush, 0);

            // a1 is the label column near the right edge. scal, four character sizes, is used as a
            // label width in pixels.
            a1 = ixBeg + ixPixel - 60;
            scal = size * 4;
            // Each pass pairs heights with chainage from the profile's own first point (xr =
            // height, yr = chainage), merges this with the previous envelope, then draws and
            // labels it.
            for (int k = 1; k <= kProf; k++)
            {
                n = 0;
                //если не первый профиль, то сформировать предыдущий профиль и его привязку к длине текущего
                if (k > 1)
                {
                    n1 = kp1[k - 1]; n2 = kp2[k - 1];
                    for (i = n1; i <= n2; i++)
                    {
                        b1 = xp[i] - xp[n1];
                        b2 = yp[i] - yp[n1];
                        b0 = Math.Sqrt(b1 * b1 + b2 * b2);
                        n += 1;
                        xd[n] = zp[i];
                        yd[n] = b0;
                    }
                    // The lists used below come from px and py, the merged list kept at the end of
                    // the previous pass, with n = ka points. Entries beyond ka are ignored.
                    n = ka;
                    for (j = 1; j <= ka; j++)
                    {
                        xd[j] = px[j];
                        yd[j] = py[j];
                    }
                }

                n1 = kp1[k];
                n2 = kp2[k];
                j = 0;
                // Chainage is the straight distance from the profile's first point, so it
                // increases along the list only while the points lie in order along the section
                // line.
                for (i = n1; i <= n2; i++)
                {
                    b1 = xp[i] - xp[n1];
                    b2 = yp[i] - yp[n1];
                    b0 = Math.Sqrt(b1 * b1 + b2 * b2);
                    j += 1;
                    xr[j] = zp[i];
                    yr[j] = b0;
                }

                if (k > 1)
                {
                    //формирование полигона общих пространств
                    kv = j;
                    // Adds each previous-envelope point that lies lower than the current profile
                    // at the same chainage. x2 is the current height interpolated on the segment
                    // whose chainage bracket holds yd[i], or the segment's end height when the
                    // bracket is 0.05 or shorter. A segment from chainage 10 at 50 to chainage 20
                    // at 60 gives 54 for yd 14.
                    for (i = 1; i <= n; i++)
                    {
                        x2 = 0.0;
                        for (int m = 2; m <= j; m++)
                        {
                            if (yd[i] >= yr[m - 1] && yd[i] <= yr[m])
                            {
                                d = Math.Abs(yr[m] - yr[m - 1]);
                                dQ = yd[i] - yr[m - 1];
                                heiAbs = xr[m] - xr[m - 1];
                                if (d <= 0.05) x2 = xr[m];
                                if (d > 0.05) x2 = xr[m - 1] + dQ * heiAbs / d;
                                break;
                            }
                        }
                        // An x2 of exactly 0 marks not found. Points outside the current profile's
                        // chainage range, or whose interpolated height is 0, are not added.
                        if (!(x2 == 0.0) && x2 > xd[i])
                        {
                            kv += 1;
                            xr[kv] = xd[i];
                            yr[kv] = yd[i];
                        }
                    }
                    // j now counts the current points plus the added previous ones. The exchange
                    // sort below orders them by chainage so they form one profile again.
                    j = kv;
                    //сортировка полученного полигона
                    for (i = 1; i < j; i++)
                    {
                        kv = i + 1;
                        for (int m = kv; m <= j; m++)
                        {
                            if (yr[i] > yr[m])
                            {
                                b1 = xr[i];
                                b2 = yr[i];
                                xr[i] = xr[m];
                                yr[i] = yr[m];
                                xr[m] = b1;
                                yr[m] = b2;
                            }
                        }
                    }
                    //дополнить areal точками из предыдущего профиля
                    for (i = 1; i <= j; i++)
                    {
                        // Each point is lowered to the previous envelope's height at the same
                        // chainage where that height is lower, so xr ends as the pointwise minimum
                        // of both. CrossPoly then receives the previous envelope and this merged
                        // list, and returns kOut points in xOut and yOut.
                        x2 = 0.0;
                        for (int m = 2; m <= n; m++)
                        {
                            if (yr[i] >= yd[m - 1] && yr[i] <= yd[m])
                            {
                                d = Math.Abs(yd[m] - yd[m - 1]);
                                dQ = yr[i] - yd[m - 1];
                                heiAbs = xd[m] - xd[m - 1];
                                if (d <= 0.05) x2 = xd[m];
                                if (d > 0.05) x2 = xd[m - 1] + dQ * heiAbs / d;
                                break;
                            }
                        }
                        if (!(x2 == 0.0) && xr[i] > x2) xr[i] = x2;
                    }
                    //ищем выработанное пространство
                    CrossPoly(n, xd, yd, j, xr, yr, out kOut, xOut, yOut);
                }

                // The merged list becomes the previous envelope for the next pass, so each profile
                // is compared with the minimum of all profiles before it.
                ka = j;
                for (i = 1; i <= j; i++)
                {
                    px[i] = xr[i];
                    py[i] = yr[i];
                }
                xx = xx2 - System.Convert.ToInt32(airs * scaleVert);
                yy = iyBeg + 20;
                // One Point per list entry. Each step records the start of a segment, and the
                // final step also records its end, filling indices 0 to j-1. Positions accumulate
                // from differences, so only the first point's placement depends on airs.
                Point[] curvePoints = new Point[j];
                kv = -1;
                for (i = 2; i <= j; i++)
                {
                    b2 = yr[i] - yr[i - 1];
                    b1 = xr[i] - xr[i - 1];
                    xx1 = xx + System.Convert.ToInt32(b1 * scaleVert);
                    yy1 = yy + System.Convert.ToInt32(b2 * scaleHor);
                    kv += 1;
                    curvePoints[kv].X = xx;
                    curvePoints[kv].Y = yy;
                    xx = xx1;
                    yy = yy1;
                    if (j == i)
                    {
                        kv += 1;
                        curvePoints[kv].X = xx;
                        curvePoints[kv].Y = yy;
                    }
                }
                g.DrawLines(new Pen(Color.Black, 3), curvePoints);
                //просчитать для текущего профиля суммарное расстояние плюс два размера символа
                scale = (size + size / 2) / scaleHor;
                //сглаживание
                kv = 1;
                // Thins the list in place for labelling, using a minimum chainage gap of one and a
                // half character sizes converted by scaleHor (12 / 2 = 6 for size 8, scaleHor 2).
                // A point is kept when it is at least that gap past the last kept one, then the
                // final point goes into the last kept slot. For chainages 0, 2, 7, 9, 12 this
                // leaves 0 and 12. Since px and py were saved earlier, the stored envelope keeps
                // every point.
                xr[kv] = xr[1];
                yr[kv] = yr[1];
                for (i = 2; i <= j; i++)
                {
                    d = Math.Abs(yr[i] - yr[kv]);
                    if (d >= scale)
                    {
                        kv += 1;
                        xr[kv] = xr[i];
                        yr[kv] = yr[i];
                    }
                }
                xr[kv] = xr[j];
                yr[kv] = yr[j];
                j = kv;
                //печать текущего профиля
                xx = xx2 - System.Convert.ToInt32(airs * scaleVert);
                yy = iyBeg + 20;
                for (i = 2; i <= j; i++)
                {
                    b2 = yr[i] - yr[i - 1];
                    b1 = xr[i] - xr[i - 1];
                    xx1 = xx + System.Convert.ToInt32(b1 * scaleVert);
                    yy1 = yy + System.Convert.ToInt32(b2 * scaleHor);
                    // On the first profile, leader lines run right to column a1 with the height of
                    // each kept point, and the chainage gap of each step is printed beside it.
                    if (k == 1)
                    {
                        g.DrawLine(new Pen(Color.Black, 1), xx + 10, yy, a1, yy);
                        s = string.Format("{0:F2}", xr[i - 1]);
                        g.DrawString(s, font, Brushes.Black, a1 + 5, yy - size / 2 - 1);
                        if (i == j)
                        {
                            g.DrawLine(new Pen(Color.Black, 1), xx1 + 10, yy1, a1, yy1);
                            s = string.Format("{0:F2}", xr[i]);
                            g.DrawString(s, font, Brushes.Black, a1 + 5, yy1 - size / 2 - 1);
                        }
                        a2 = a1 - 3 * scal / 4;
                        yt = (yy + yy1) / 2 - size / 2 - 2;
                        s = string.Format("{0:F2}", b2);
                        g.DrawString(s, font, Brushes.Black, a2, yt);
                    }
                    // On the last profile, leader lines run left to the margin with the heights.
                    // With a single profile, both label sets are drawn.
                    if (k == kProf)
                    {
                        g.DrawLine(new Pen(Color.Black, 1), ixBeg + 60 + scal, yy, xx - 10, yy);
                        s = string.Format("{0:F2}", xr[i - 1]);
                        g.DrawString(s, font, Brushes.Black, ixBeg + 55, yy - size / 2 - 1);
                        if (i == j )
                        {
                            g.DrawLine(new Pen(Color.Black, 1), ixBeg + 60 + scal, yy1, xx1 - 10, yy1);
                            s = string.Format("{0:F2}", xr[i]);
                            g.DrawString(s, font, Brushes.Black, ixBeg + 55, yy1 - size / 2 - 1);
                        }
                    }
                    xx = xx1;
                    yy = yy1;
                }
                //профиль отработан

                //при k > 1 - снизу вверх будем заполнять длину выработанных пространств между профилями
                if (k > 1)
                {
                    // Width labels between profiles go on rows two character sizes apart (16
                    // pixels at size 8). scale is that spacing converted to chainage.
                    scale = 2 * size / scaleHor;
                    xx = xx2 - System.Convert.ToInt32(airs * scaleVert);
                    yy = iyBeg + 20;
                    x2 = 0;
                    yy2 = yy;
                    // The row count comes from the merged profile's total chainage, rounded by
                    // Convert.ToInt32 to the nearest integer with ties to even.
                    int nn = System.Convert.ToInt32(yr[j] / scale);
                    for (int m = 1; m <= nn; m++)
                    {
                        x2 += scale;
                        yy2 += 2 * size;
                        x1 = 0.0;
                        //ищем x1 - координата слева по предыдущему профилю
                        for (i = 2; i <= n; i++)
                        {
                            // x1 is the previous envelope's height at chainage x2. The lower bound
                            // is strict here, unlike in the merging steps, and 0 again means not
                            // found.
                            if (x2 > yd[i - 1] && x2 <= yd[i])
                            {
                                d = Math.Abs(yd[i] - yd[i - 1]);
                                dQ = x2 - yd[i - 1];
                                heiAbs = xd[i] - xd[i - 1];
                                if (d <= 0.05) x1 = xd[i];
                                if (d > 0.05) x1 = xd[i - 1] + dQ * heiAbs / d;
                                break;
                            }
                        }
                        if (!(x1 == 0.0))
                        {
                            //ищем x3 - координата справа по текущему профилю
                            double x3 = 0.0;
                            // x3 is the merged current profile's height at the same chainage, and
                            // is found the same way.
                            for (i = 2; i <= j; i++)
                            {
                                if (x2 > yr[i - 1] && x2 <= yr[i])
                                {
                                    d = Math.Abs(yr[i] - yr[i - 1]);
                                    dQ = x2 - yr[i - 1];
                                    heiAbs = xr[i] - xr[i - 1];
                                    if (d <= 0.05) x3 = xr[i];
                                    if (d > 0.05) x3 = xr[i - 1] + dQ * heiAbs / d;
                                    break;
                                }
                            }
                            if (!(x3 == 0.0))
                            {
                                //проверка принадлежности середины к выработанному пространству
                                d = 0.5 * (x1 + x3);
                                // The midpoint between the two heights at this chainage is tested
                                // against the polygon from CrossPoly, and a nonzero result counts
                                // as inside.
                                int i1 = in_out(kOut, ref xOut, ref yOut, d, x2);
                                if (i1 != 0)
                                {
                                    //печать текущей длины
                                    d = Math.Abs(x1 - x3);
                                    // The gap between the profiles on this row is labelled only
                                    // when wider than scal pixels, so the text fits. The label is
                                    // placed at the previous envelope's height relative to its
                                    // first point, offset from the common start column xx.
                                    int pixLen = System.Convert.ToInt32(d * scaleVert);
                                    heiAbs = x1 - xd[1];
                                    xx1 = System.Convert.ToInt32(heiAbs * scaleVert);
                                    yy1 = xx + xx1;
                                    if (pixLen > scal)
                                    {
                                        g.DrawLine(new Pen(Color.Black, 1), yy1, yy2, yy1 - 5, yy2);
                                        s = string.Format("{0:F2}", d);
                                        g.DrawString(s, font, Brushes.Black, yy1 - scal, yy2 - size / 2 - 2);
                                    }
                                }
                            }
                        }
                    }
                }

            }//for (int k
        }

        /// <summary>
        /// Вычисление профиля по створу
        /// </summary>
        /// <param name="xh">Координата начала створа Х</param>
        /// <param name="yh">Координата начала створа Y</param>
        /// <param name="zh">Координата начала створа z</param>
        /// <param name="xk">Координата конца створа Х</param>
        /// <param name="yk">Координата конца створа Y</param>
        /// <param name="zk">Координата конца створа z</param>
        /// <param name="kTin">Количество вершин TIN</param>
        /// <param name="xTin">Массив координат X вершин TIN</param>
        /// <param name="yTin">Массив координат Y вершин TIN</param>
        /// <param name="zTin">Массив координат Z вершин TIN</param>
        /// <param name="kp">Количество точек профиля</param>
        /// <param name="xp">Массив координат X точек профиля</param>
        /// <param name="yp">Массив координат Y точек профиля</param>
        /// <param name="zp">Массив координат Z точек профиля</param>
        /// <param name="rp">Массив кандидатов для расстояний</param>
        public static void ProfileDop(double xh, double yh, double zh, double xk, double yk, double zk,
            int kTin, double[] xTin, double[] yTin, double[] zTin,
            out int kp, double[] xp, double[] yp, double[] zp, double[] rp)
        {
            int i, n1;
            double[] x = new double[10];
            double[] y = new double[10];
            double[] z = new double[10];
            // The start point with its given height zh is always point 1 at chainage 0.
            kp = 1;
            xp[1] = xh; yp[1] = yh; zp[1] = zh; rp[1] = 0.0;
            //пройти по всем треугольникам TIN и определить пересечения
            n1 = kTin / 4;
            int n = -3;
            double bb, ein, zein, zaus, zwi, dist, xx, yy;
            // Triangles are walked exactly as in Profile.
            for (int k = 1; k <= n1; k++)
            {
                n += 4;
                x[1] = xTin[n]; y[1] = yTin[n]; z[1] = zTin[n];
                x[2] = xTin[n + 1]; y[2] = yTin[n + 1]; z[2] = zTin[n + 1];
                x[3] = xTin[n + 2]; y[3] = yTin[n + 2]; z[3] = zTin[n + 2];
                x[4] = xTin[n]; y[4] = yTin[n]; z[4] = zTin[n];
                for (int m = 2; m <= 4; m++)
                {
                    double xx1 = x[m - 1], yy1 = y[m - 1], zz1 = z[m - 1];
                    double xx2 = x[m], yy2 = y[m], zz2 = z[m];
                    i = 1;
                    MiningGeometry.TwoLine(xh, yh, xx1, yy1, xk, yk, xx2, yy2, out zein, out zaus, ref i);
                    if (zein != 0.0 || zaus != 0.0)
                    {
                        bb = zein - xh;
                        ein = zaus - yh;
                        zwi = Math.Sqrt(bb * bb + ein * ein);
                        // Crossings within 0.10 of the start point are skipped so they do not
                        // duplicate point 1.
                        if (zwi >= 0.10)
                        {
                            bb = xx2 - xx1;
                            ein = yy2 - yy1;
                            zwi = Math.Sqrt(bb * bb + ein * ein);
                            bb = xx1 - zein;
                            ein = yy1 - zaus;
                            dist = Math.Sqrt(bb * bb + ein * ein);
                            kp += 1;
                            xp[kp] = zein;
                            yp[kp] = zaus;
                            zp[kp] = zz1 + dist * (zz2 - zz1) / zwi;
                            bb = zein - xh;
                            ein = zaus - yh;
                            rp[kp] = Math.Sqrt(bb * bb + ein * ein);
                        }
                    }
                }//for
            }//for

            //сортировать кандидатов
            if (kp >= 1)
            {
                // kp is at least 1, so this block always runs. The start point stays first after
                // sorting because every other point is at least 0.10 away.
                for (int k = 1; k < kp; k++)
                {
                    i = k + 1;
                    for (int k1 = i; k1 <= kp; k1++)
                    {
                        if (rp[k] > rp[k1])
                        {
                            zein = xp[k]; zaus = yp[k]; zwi = zp[k]; dist = rp[k];
                            xp[k] = xp[k1]; yp[k] = yp[k1]; zp[k] = zp[k1]; rp[k] = rp[k1];
                            xp[k1] = zein; yp[k1] = zaus; zp[k1] = zwi; rp[k1] = dist;
                        }
                    }
                }
                //выделить среди кандидатов точки профиля
                n = 1;
                // Points closer than 0.10 in chainage to the last kept one are dropped, as in
                // Profile.
                for (int k = 2; k <= kp; k++)
                {
                    zwi = Math.Abs(rp[n] - rp[k]);
                    if (zwi >= 0.10)
                    {
                        n += 1;
                        xp[n] = xp[k];
                        yp[n] = yp[k];
                        zp[n] = zp[k];
                        rp[n] = rp[k];
                    }
                }
                kp = n;
                for (int k = 1; k <= kp; k++)
                {
                    // PointTreyg recomputes every height, including the start point's, which is
                    // then reset to zh.
                    PointTreyg(xp[k], yp[k], kTin, xTin, yTin, zTin, out zp[k]);
                }
                //поправить в начале и конце длины и высоты
                zp[1] = zh;        
                // If the last kept point lies within 0.10 of the given end, it takes height zk.
                // Otherwise the end point is appended with height zk and its chainage, so the
                // profile ends at (xk, yk) or within 0.10 of it.
                xx = xp[kp] - xk;
                yy = yp[kp] - yk;
                zein = Math.Sqrt(xx * xx + yy * yy);
                if (zein < 0.10) zp[kp] = zk;
                if (zein >= 0.10)
                {
                   kp += 1;
                    xp[kp] = xk;
                    yp[kp] = yk;
                    zp[kp] = zk;
                    xx = xp[kp] - xh;
                    yy = yp[kp] - yh;
                    rp[kp] = Math.Sqrt(xx * xx + yy * yy);
                }
            }
        }


        /// <summary>
        /// Вычисление площади выработанного пространства по створу
        /// </summary>
        /// <param name="nCross">Номер створа</param>
        /// <param name="kProf">Количество профилей</param>
        /// <param name="kp1">Номер начальной точки профиля</param>
        /// <param name="kp2">Номер конечной точки профилей</param>
        /// <param name="xp">Координаты Х точек профилей</param>
        /// <param name="yp">Координаты Y точек профилей</param>
        /// <param name="zp">Координаты Z точек профилей</param>
        /// <param name="xr">Вспомогательный массив</param>
        /// <param name="yr">Вспомогательный массив</param>
        /// <param name="xd">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="yd">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="px">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="py">Вспомогательный массив для печати предыдущего профиля</param>
        /// <param name="kOut">Число точек полигона выработанного пространства</param>
        /// <param name="xOut">Координаты X полигона выработанного пространства</param>
        /// <param name="yOut">Координаты Y полигона выработанного пространства</param>
        /// <param name="AreaCross">Площадь выработанного пространства</param>
        public static void CrossArea(int nCross, int kProf, int[] kp1, int[] kp2, double[] xp, double[] yp, double[] zp,
            double[] xr, double[] yr, double[] xd, double[] yd, double[] px, double[] py,
            out int kOut, double[] xOut, double[] yOut, out double AreaCross)
        {
            int i, j, n, n1, n2;
            double b1, b2, b0, dQ, d, heiAbs, x2, s;

            // s receives each polygon area from PolyArea.
            s = 0.0;

            int ka = 0;
            kOut = 0; AreaCross = 0.0;

            // Repeats the merge in Cross_PrevPrint without drawing. Each profile after the first
            // is reduced to the pointwise minimum with the envelope kept in px and py, and then
            // passed with it to CrossPoly.
            for (int k = 1; k <= kProf; k++)
            {
                n = 0;
                //если не первый профиль, то сформировать предыдущий профиль и его привязку к длине текущего
                if (k > 1)
                {
                    // n is the size of the previous envelope. For the first profile it stays 0 and
                    // no merge is done.
                    n = ka;
                    for (j = 1; j <= ka; j++)
                    {
                        xd[j] = px[j];
                        yd[j] = py[j];
                    }
                }

                n1 = kp1[k];
                n2 = kp2[k];
                j = 0;
                // The current profile as height (xr) over chainage from its first point (yr).
                for (i = n1; i <= n2; i++)
                {
                    b1 = xp[i] - xp[n1];
                    b2 = yp[i] - yp[n1];
                    b0 = Math.Sqrt(b1 * b1 + b2 * b2);
                    j += 1;
                    xr[j] = zp[i];
                    yr[j] = b0;
                }

                if (k > 1)
                {
                    //формирование полигона общих пространств
                    int kv = j;
                    // Previous-envelope points lower than the current profile at the same chainage
                    // join the list. An interpolated 0 means not found, and brackets of 0.05 or
                    // less take the end height.
                    for (i = 1; i <= n; i++)
                    {
                        x2 = 0.0;
                        for (int m = 2; m <= j; m++)
                        {
                            if (yd[i] >= yr[m - 1] && yd[i] <= yr[m])
                            {
                                d = Math.Abs(yr[m] - yr[m - 1]);
                                dQ = yd[i] - yr[m - 1];
                                heiAbs = xr[m] - xr[m - 1];
                                if (d <= 0.05) x2 = xr[m];
                                if (d > 0.05) x2 = xr[m - 1] + dQ * heiAbs / d;
                                break;
                            }
                        }
                        if (!(x2 == 0.0) && x2 > xd[i])
                        {
                            kv += 1;
                            xr[kv] = xd[i];
                            yr[kv] = yd[i];
                        }
                    }
                    // j now includes the added points, and the exchange sort below orders the list
                    // by chainage.
                    j = kv;
                    //сортировка полученного полигона
                    for (i = 1; i < j; i++)
                    {
                        kv = i + 1;
                        for (int m = kv; m <= j; m++)
                        {
                            if (yr[i] > yr[m])
                            {
                                b1 = xr[i];
                                b2 = yr[i];
                                xr[i] = xr[m];
                                yr[i] = yr[m];
                                xr[m] = b1;
                                yr[m] = b2;
                            }
                        }
                    }
                    //дополнить areal точками из предыдущего профиля
                    for (i = 1; i <= j; i++)
                    {
                        // Each point is clamped down to the previous envelope's interpolated
                        // height, giving the pointwise minimum of both profiles.
                        x2 = 0.0;
                        for (int m = 2; m <= n; m++)
                        {
                            if (yr[i] >= yd[m - 1] && yr[i] <= yd[m])
                            {
                                d = Math.Abs(yd[m] - yd[m - 1]);
                                dQ = yr[i] - yd[m - 1];
                                heiAbs = xd[m] - xd[m - 1];
                                if (d <= 0.05) x2 = xd[m];
                                if (d > 0.05) x2 = xd[m - 1] + dQ * heiAbs / d;
                                break;
                            }
                        }
                        if (!(x2 == 0.0) && xr[i] > x2) xr[i] = x2;
                    }
                    //ищем выработанное пространство
                    CrossPoly(n, xd, yd, j, xr, yr, out kOut, xOut, yOut);
                    // Only a polygon of two or more points is passed to PolyArea and added to the
                    // total. After return, kOut holds the count from the last profile, or 0 when
                    // kProf is 1.
                    if (kOut >= 2)
                    {
                        PolyArea(kOut, xOut, yOut, out s);
                        AreaCross += s;
                    }
                }

                // The merged list becomes the envelope for the next profile.
                ka = j;
                for (i = 1; i <= j; i++)
                {
                    px[i] = xr[i];
                    py[i] = yr[i];
                }
            }
        }  //CrossArea
    } //class
}//namespace
