/*
 * Geometry and raster helpers for cadastral lines, polygons and symbols, all static, working on
 * parallel arrays indexed from 1. In these arrays a pair of start and end arrays (k1/k2,
 * kt1Fin/kt2Fin and the like) gives each object's range in a shared vertex array. TwoLine
 * intersects two lines or segments, and DrawGrid, GridPixel and SignDraw paint squares stored five
 * entries per square, reducing them to integer cell indices on the way. LineFinal and SymbolTrans
 * carry codes and attributes from one line set to another by nearest distance, and PolyFinal
 * copies polygons into the final arrays. LineItemCoor spaces symbol items along lines, and
 * LineItemOut then drops items that in_out reports positive for a final polygon unless they lie
 * near its edges. Several methods cap their output counts with a bound passed through intArray or
 * doubleArray and stop with a message box once a count passes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyCadastre
{
    internal partial class CadastreFileStore : GeneralDll.SurveyGeometry
    {
        /// <summary>
        ///  Процедура  TwoLine
        ///
        ///  Эта процедура вычисляет точку пересечения линий,
        ///  соединяющих точки (x1,y1),(x2,y2); (x3,y3),(x4,y4).
        ///
        ///  			входные параметры:
        ///  x1, y1, x3, y3, x2, y2, x4, y4  - координаты
        ///  				точек двух отрезков.
        ///  ip - 0: точка пересечения прямых без проверки отрезков;
        ///       иначе точка должна лежать на обоих отрезках.
        ///
        ///  			выходные параметры:
        ///  xm, ym  - координаты искомой точки (0, 0 - пересечения нет).
        ///  ip=-99 - одна из координат не задана (NaN).
        ///
        /// </summary>
        public static void TwoLine(double x1, double y1, double x3, double y3, double x2, double y2, double x4, double y4,
                                   out double xm, out double ym, ref int ip)
        {
            // Parameters are ordered point 1, point 3, point 2, point 4, while the lines run 1–2
            // and 3–4, so a caller passing four points A, B, C, D in sequence intersects line A–C
            // with line B–D. ip is read as the mode flag and is written only on NaN input.
            int Error;
            double cros1, cros2, osx, osy, p, k, kk, dd1, dd2, dd3, dd4, min, max;
            xm = ym = 0;

            // Any NaN coordinate sets ip to -99 and leaves (0, 0) as the result; this is the only
            // path that changes ip.
            if (Double.IsNaN(x1) || Double.IsNaN(y1) || Double.IsNaN(x2) || Double.IsNaN(y2) ||
                Double.IsNaN(x3) || Double.IsNaN(y3) || Double.IsNaN(x4) || Double.IsNaN(y4))
            {
                ip = -99;
                return;
            }

            cros1 = cros2 = osx = osy = min = max = 0;
            // p approximates π and is used for the angle reduction below.
            p = 3.1415926;
            // dd1..dd4 are the four cross distances between an endpoint of the first line and an
            // endpoint of the second (1–3, 1–4, 2–3, 2–4).
            k = x3 - x1; kk = y3 - y1; dd1 = Math.Sqrt(k * k + kk * kk);
            k = x4 - x1; kk = y4 - y1; dd2 = Math.Sqrt(k * k + kk * kk);
            k = x3 - x2; kk = y3 - y2; dd3 = Math.Sqrt(k * k + kk * kk);
            k = x4 - x2; kk = y4 - y2; dd4 = Math.Sqrt(k * k + kk * kk);
            Error = 0;
            // Each endpoint pair closer than 0.003 counts once, so one shared endpoint is allowed
            // but two or more return (0, 0) with ip untouched. Example: (0,0)-(10,0) against
            // (0,0)-(10,0.001) gives dd1 = 0 and dd4 = 0.001, so Error = 2.
            if (dd1 < 0.003) Error++;
            if (dd2 < 0.003) Error++;
            if (dd3 < 0.003) Error++;
            if (dd4 < 0.003) Error++;
            if (Error > 1)
            {
                xm = 0; ym = 0;
                return;
            }
            //________________________________________________________
            // point1 & point2 - линия
            // point3 & point4 - линия
            double x0, y0, delta1, delta2, delta3, delta4, delta5, delta6, delta;
            x0 = y0 = 0;
            // All points are shifted so their mean sits at the origin; with large survey
            // coordinates this keeps products such as y1 * x2 small and limits cancellation in the
            // determinant, and the mean is added back to the result.
            cros1 = x1 + x2 + x3 + x4; cros2 = y1 + y2 + y3 + y4; osx = cros1 / 4; osy = cros2 / 4;
            x1 -= osx; x2 -= osx; x3 -= osx; x4 -= osx; y1 -= osy; y2 -= osy; y3 -= osy; y4 -= osy;
            // delta5 and delta6 are the cross products of each line's endpoints, and k is the
            // determinant (x2 - x1)(y3 - y4) - (x3 - x4)(y2 - y1) of the direction vectors; x0, y0
            // follow by Cramer's rule. Example: (0,0)-(2,2) with (0,2)-(2,0) shifts by (1,1),
            // giving delta5 = delta6 = 0 and k = 8, so (x0, y0) = (0, 0) and the result is (1, 1).
            delta1 = x3 - x4; delta2 = x2 - x1; delta3 = y3 - y4; delta4 = y2 - y1; delta5 = y1 * x2 - x1 * y2;
            delta6 = x3 * y4 - x4 * y3;
            delta = delta1 * delta5 - delta2 * delta6;
            k = delta2 * delta3 - delta1 * delta4;
            // A determinant below 0.0001 in magnitude, as for parallel or nearly parallel lines,
            // is replaced by +0.0001, which gives a distant point instead of a division by zero.
            if (Math.Abs(k) < 0.0001) k = 0.0001;
            x0 = delta / k;
            delta = delta3 * delta5 - delta4 * delta6;
            y0 = delta / k;
            //________________________________________________________
            if (ip == 0)
            {
                x0 += osx; y0 += osy; xm = x0; ym = y0;
                x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy;
                return;
            }
            else
                if (x1 == x2 && y1 == y2)
                {
                    x0 = 0; y0 = 0; xm = x0; ym = y0;
                    x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy;
                    return;
                }
                else
                    if (x3 == x4 && y3 == y4)
                    {
                        x0 = 0; y0 = 0; xm = x0; ym = y0;
                        x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy;
                        return;
                    }
                    else
                    {
                        //________________________________________________________
                        // point1 & point2 - линия
                        // point3 & point4 - линия
                        // Расчет углов.
                        double ygol1 = 0;
                        double ygol2 = 0;
                        // Both direction angles come from Atan2 and are moved into [0, 2p). p is
                        // then subtracted from the larger one, and an exact equality after either
                        // subtraction ends with (0, 0); since the test is exact, near-parallel
                        // pairs pass on to the range checks.
                        ygol1 = Math.Atan2(y2 - y1, x2 - x1);
                        if (ygol1 < 0) ygol1 += 2 * p;
                        ygol2 = Math.Atan2(y4 - y3, x4 - x3);
                        if (ygol2 < 0) ygol2 += 2 * p;
                        if (ygol1 > ygol2)
                        {
                            ygol1 -= p;
                            if (ygol1 == ygol2) { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (ygol2 > ygol1)
                        {
                            ygol2 -= p;
                            if (ygol1 == ygol2) { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        //_____________________________________________________________
                        if (x2 != x1)
                        {
                            if (x2 > x1) { min = x1; max = x2; }
                            if (x2 < x1) { min = x2; max = x1; }
                            if (x0 < min || x0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (x4 != x3)
                        {
                            if (x4 > x3) { min = x3; max = x4; }
                            if (x4 < x3) { min = x4; max = x3; }
                            if (x0 < min || x0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (x2 == x1)
                        {
                            if (y2 > y1) { min = y1; max = y2; }
                            if (y2 < y1) { min = y2; max = y1; }
                            if (y0 < min || y0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (x4 == x3)
                        {
                            if (y4 > y3) { min = y3; max = y4; }
                            if (y4 < y3) { min = y4; max = y3; }
                            if (y0 < min || y0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (y2 != y1)
                        {
                            if (y2 > y1) { min = y1; max = y2; }
                            if (y2 < y1) { min = y2; max = y1; }
                            if (y0 < min || y0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (y4 != y3)
                        {
                            if (y4 > y3) { min = y3; max = y4; }
                            if (y4 < y3) { min = y4; max = y3; }
                            if (y0 < min || y0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (y2 == y1)
                        {
                            if (x2 > x1) { min = x1; max = x2; }
                            if (x2 < x1) { min = x2; max = x1; }
                            if (x0 < min || x0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        if (y4 == y3)
                        {
                            if (x4 > x3) { min = x3; max = x4; }
                            if (x4 < x3) { min = x4; max = x3; }
                            if (x0 < min || x0 > max)
                            { x0 = 0; y0 = 0; xm = x0; ym = y0; x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy; return; }
                        }
                        // Only a point that passed every check is shifted back and returned; every
                        // rejection path above writes (0, 0), which callers read as no
                        // intersection.
                        x0 += osx; y0 += osy;
                        x1 += osx; x2 += osx; x3 += osx; x4 += osx; y1 += osy; y2 += osy; y3 += osy; y4 += osy;
                        xm = x0; ym = y0;
                    }
        }

        public static void DrawGrid(System.Windows.Forms.PaintEventArgs e, int kSqu, double[] xSqu, double[] ySqu, int[] numCol,
                    SolidBrush[] brColor)
        {
            Graphics g = e.Graphics;

            int x, y, numCl;
            // Width and height come from the first square alone (xSqu[4] - xSqu[1], ySqu[2] -
            // ySqu[1]), so every square is drawn at that size.
            int lx = Convert.ToInt32(xSqu[4] - xSqu[1]); int ly = Convert.ToInt32(ySqu[2] - ySqu[1]);
            // kSqu counts entries, five per square starting at index 1, so kSqu / 5 squares are
            // drawn and a trailing partial group is ignored; with kSqu = 15 the corners are j = 1,
            // 6, 11.
            int k_ = kSqu / 5; int j = -4;
            for (int i = 1; i <= k_; i++)
            {
                j += 5;
                x = Convert.ToInt32(xSqu[j]);
                y = Convert.ToInt32(ySqu[j]);
                numCl = numCol[j];
                SolidBrush brGreen = brColor[numCl];
                // Convert.ToInt32 rounds coordinates to the nearest integer, ties to even, before
                // filling; numCol[j] must be a valid index into brColor.
                g.FillRectangle(brGreen, x, y, lx, ly);
            }
        }

        public static void GridPixel(int kSqu, double[] xSqu, double[] ySqu, int[] numCol, out int kPixel,
                                     int[] ixSqu, int[] iySqu, int[] nColor, int ix1Grid, int iy1Grid)
        {
            // Turns each square into integer cell indices (l, m) on a grid whose origin is
            // ix1Grid, iy1Grid, and writes them with the square's colour into ixSqu, iySqu and
            // nColor from index 1, counting them in kPixel.
            kPixel = 0;
            int lx, ly, k_, j, kp, jm, l, m, ix, iy, ixd, iyd;
            int jndex = 999999;
            // jndex starts at 999999 and is passed by reference through intArray for both index
            // arrays; jndex - 10 is then the largest kPixel accepted.
            intArray(ixSqu, ref jndex);
            intArray(iySqu, ref jndex);

            int jndex0 = jndex - 10;
            lx = Convert.ToInt32(xSqu[4] - xSqu[1]); 
            ly = Convert.ToInt32(ySqu[2] - ySqu[1]);
            // ix, iy is the centre of the first grid cell, because lx and ly are the size of the
            // first square.
            ix = ix1Grid + lx / 2;
            iy = iy1Grid + ly / 2;
            k_ = kSqu / 5;
            j = -4; l = m = 0;
            for (int i = 1; i <= k_; i++)
            {
                j += 5;
                jm = j + 2;
                // Each square's centre is the midpoint of its entries j and j + 2, taken as
                // opposite corners, measured from the first cell centre.
                ixd = Convert.ToInt32(0.5 * (xSqu[j] + xSqu[jm])) - ix;
                iyd = Convert.ToInt32(0.5 * (ySqu[j] + ySqu[jm])) - iy;
                // Division truncates toward zero and the remainder test rounds up past half a
                // cell. Example: lx = 10 and ix1Grid = 100 give ix = 105; a centre at 134 yields
                // ixd = 29, l = 2 and remainder 9 > 5, so l = 3, while 127 keeps l = 2. lx and ly
                // must be nonzero or the integer division throws.
                l = ixd / lx;
                kp = ixd - lx * l; if (kp > lx / 2) l++;
                m = iyd / ly;
                kp = iyd - ly * m; if (kp > ly / 2) m++;
                kPixel++;
                // When the count passes the cap, a message is shown and the method returns,
                // keeping the entries already written.
                if (kPixel > jndex0)
                {
                    MessageBox.Show("Index array GridPixel");
                    return;
                }
                ixSqu[kPixel] = l; iySqu[kPixel] = m;
                nColor[kPixel] = numCol[j];
            }
        }

        public static void SignDraw(System.Windows.Forms.PaintEventArgs e, int ixh, int iyh, int kPixel, int[] ixSqu, int[] iySqu, int[] nColor,
                    SolidBrush[] brColor)
        {
            Graphics g = e.Graphics;
            int x, y, numCl;
            x = y = 0;
            // The first loop finds the largest cell indices, starting from 0, to size the white
            // background cleared from (ixh - 1, iyh - 1). The second loop paints each cell as one
            // pixel at (ixh, iyh) plus its indices with brColor[nColor[i]].
            for (int i = 1; i <= kPixel; i++)
            {
                if (ixSqu[i] > x) x = ixSqu[i]; if (iySqu[i] > y) y = iySqu[i];
            }
            g.FillRectangle(Brushes.White, ixh - 1, iyh - 1, x + 1, y + 1);
            for (int i = 1; i <= kPixel; i++)
            {
                x = ixh + ixSqu[i]; y = iyh + iySqu[i]; numCl = nColor[i];
                SolidBrush brUser = brColor[numCl];
                g.FillRectangle(brUser, x, y, 1, 1);
            }
        }

        public static void LineFinal(int kLine1, int[] iCod1, int[] iLong1, double[] sWid1, double[] sDist1, double[] Rad1, double[] xRad1, double[] yRad1,
                                     int[] k11, int[] k12, double[] xLin1, double[] yLin1, int kLine2, double[] Rad2, int[] k21, int[] k22,
                                     double[] xLin2, double[] yLin2, out int kLine,
                                     int[] iCod, int[] iLong, double[] sWid, double[] sDist, double[] Rad, double[] xRad, double[] yRad,
                                     int[] k1, int[] k2, double[] xLin, double[] yLin, int[] kt, double[] xd, double[] yd, double tol)
        {
            // Builds the output line set from the geometry of set 2 (kLine2 lines, vertex ranges
            // k21..k22 in xLin2/yLin2) and the attributes of the nearest set-1 line. Every branch
            // copies vertices from set 2; set 1 supplies only code, width, distance, radius and
            // centre.
            kLine = 0;
            // tol is raised to at least 0.003 and limits both searches below.
            if (tol < 0.003) tol = 0.003;
            Cursor.Current = Cursors.WaitCursor;
            int k1b, k2b, kPoint, j1, j2, j0, num, imfin;
            double x, y, dis, disf, distance, xx, yy, p, q, r, s;
            // indexMax, after passing by reference through doubleArray for xLin and yLin, is the
            // largest vertex count accepted in the output.
            int indexMax = 999999;
            doubleArray(xLin, ref indexMax);
            doubleArray(yLin, ref indexMax);
            int k = 0; j0 = k; j2 = k; j1 = k; kPoint = k; k1b = k; k2b = k;
            imfin = 0;
            dis = disf = x = y = 0;

            for (int n = 1; n <= kLine2; n++)
            {
                k1b = k21[n]; k2b = k22[n];
                // The straight search point is the midpoint of the first and last vertex of the
                // set-2 line.
                x = 0.5 * (xLin2[k1b] + xLin2[k2b]);
                y = 0.5 * (yLin2[k1b] + yLin2[k2b]);
                distance = 9.9999999e+06; imfin = 0;
                for (int i = 1; i <= kLine1; i++)
                {
                    j1 = k11[i]; j2 = k12[i];
                    if (Rad1[i] == 0)
                    {
                        // Only set-2 lines with at most two vertices (k2b - k1b <= 1) are matched
                        // against straight set-1 lines, segment by segment. DistPnt must return a
                        // positive flag and a distance under both tol and the best so far, so the
                        // nearest qualifying line wins and ties keep the lower index. Longer set-2
                        // lines go to the arc search.
                        j0 = k2b - k1b;
                        if (j0 <= 1)
                        {
                            for (int j = j1 + 1; j <= j2; j++)
                            {
                                DistPnt(x, y, xLin1[j - 1], yLin1[j - 1], xLin1[j], yLin1[j], out dis, out j0, out p, out q);
                                if ((j0 > 0) && (dis < distance) && (dis < tol)) { distance = dis; imfin = i; }
                            }
                        }
                    }
                }
                if (imfin > 0)
                {
                    j0 = 0;
                    // A straight match appends the set-2 vertices after kPoint and takes code,
                    // width and distance from set 1, with radius 0.
                    for (int j = k1b; j <= k2b; j++) { j0++; kPoint++; if (kPoint > indexMax) { MessageBox.Show("Index array LineFinal"); kLine = 0; return; } xLin[kPoint] = xLin2[j]; yLin[kPoint] = yLin2[j]; }
                    kLine++;
                    kt[kLine] = j0; iCod[kLine] = iCod1[imfin];
                    iLong[kLine] = 0; sWid[kLine] = sWid1[imfin];
                    sDist[kLine] = sDist1[imfin]; Rad[kLine] = 0;
                    xRad[kLine] = xRad1[imfin]; yRad[kLine] = yRad1[imfin];
                }//_____________________________________________________
                else
                {
                    distance = 9.9999999e+06; imfin = 0; j0 = k2b - k1b;
                    // The arc search uses the first vertex, or the middle one at (k1b + k2b) / 2
                    // when there are three or more, and picks the set-1 arc having a vertex
                    // nearest to it within tol. Example: k1b = 10 and k2b = 14 use vertex 12.
                    xx = xLin2[k1b]; yy = yLin2[k1b];
                    if (j0 > 1)
                    {
                        num = (k1b + k2b) / 2;
                        xx = xLin2[num]; yy = yLin2[num];
                    }

                    for (int i = 1; i <= kLine1; i++)
                    {
                        j1 = k11[i]; j2 = k12[i];
                        if (Rad1[i] > 0)
                        {
                            for (int j = j1; j <= j2; j++)
                            {
                                r = xLin1[j] - xx; s = yLin1[j] - yy; q = Math.Sqrt(r * r + s * s);
                                if ((q < distance) && (q < tol)) { distance = q; imfin = i; }
                            }
                        }
                    }//_______________________________
                    if (imfin > 0)
                    {
                        j0 = 0; r = s = 0; num = -1;
                        for (int j = k1b; j <= k2b; j++)
                        {
                            j0++; kPoint++;
                            // On overflow the method shows a message and returns with kLine = 0,
                            // leaving k1 and k2 unset.
                            if (kPoint > indexMax) { MessageBox.Show("Index array LineFinal"); kLine = 0; return; }
                            xLin[kPoint] = xLin2[j]; yLin[kPoint] = yLin2[j];
                            // xd, yd get a 0-based copy of the vertices with num as the last
                            // index; a positive in_out result for the arc centre sets iLong to 1.
                            num++; xd[num] = xLin2[j]; yd[num] = yLin2[j];
                        }//___________________________________________________
                        kLine = kLine + 1; kt[kLine] = j0; iCod[kLine] = iCod1[imfin];
                        iLong[kLine] = 0; sWid[kLine] = sWid1[imfin];
                        sDist[kLine] = sDist1[imfin]; Rad[kLine] = Rad1[imfin];
                        xRad[kLine] = xRad1[imfin]; yRad[kLine] = yRad1[imfin];
                        j0 = in_out(num, ref xd, ref yd, xRad[kLine], yRad[kLine]);
                        if (j0 > 0) iLong[kLine] = 1;
                    }//______________________________________________
                    else
                    {
                        // With no match in set 1, the line keeps its own geometry with code 1 and
                        // zero width, distance and centre. A set-2 radius of 0 gives a straight
                        // line and a positive one an arc; a negative radius takes neither branch,
                        // so that line is not copied.
                        if (Rad2[n] == 0)
                        {
                            j0 = 0;
                            for (int j = k1b; j <= k2b; j++)
                            {
                                j0++; kPoint++;
                                if (kPoint > indexMax) { MessageBox.Show("Index array LineFinal"); kLine = 0; return; }
                                xLin[kPoint] = xLin2[j]; yLin[kPoint] = yLin2[j];
                            }//_____________________________
                            kLine++;
                            kt[kLine] = j0; iCod[kLine] = 1;
                            iLong[kLine] = 0; sWid[kLine] = 0;
                            sDist[kLine] = 0; Rad[kLine] = 0;
                            xRad[kLine] = 0; yRad[kLine] = 0;
                        }

                        if (Rad2[n] > 0)
                        {
                            j0 = 0; r = s = 0; num = -1;
                            for (int j = k1b; j <= k2b; j++)
                            {
                                j0++; kPoint++;
                                if (kPoint > indexMax) { MessageBox.Show("Index array LineFinal"); kLine = 0; return; }
                                xLin[kPoint] = xLin2[j]; yLin[kPoint] = yLin2[j];
                                num++; xd[num] = xLin2[j]; yd[num] = yLin2[j];
                            }
                            kLine++;
                            kt[kLine] = j0; iCod[kLine] = 1;
                            iLong[kLine] = 0; sWid[kLine] = 0;
                            sDist[kLine] = 0; Rad[kLine] = Rad2[n];
                            xRad[kLine] = 0; yRad[kLine] = 0;
                            // GetCentre runs only with at least four vertices (num > 2); otherwise
                            // the centre stays (0, 0) and in_out is tested against that point.
                            if (num > 2) GetCentre(num, ref xd, ref yd, Rad[kLine], out xRad[kLine], out yRad[kLine]);
                            j0 = in_out(num, ref xd, ref yd, xRad[kLine], yRad[kLine]);
                            if (j0 > 0) iLong[kLine] = 1;
                        }
                    }
                }
            }
            // k1 and k2 are rebuilt from the per-line vertex counts kt, since vertices were
            // appended contiguously. Example: kt = 2, 5, 3 gives ranges 1..2, 3..7 and 8..10.
            if (kLine > 0)
            {
                k1[1] = 1; k2[1] = kt[1];
                if (kLine > 1)
                {
                    for (int m = 2; m <= kLine; m++)
                    {
                        k1[m] = k2[m - 1] + 1; k2[m] = k2[m - 1] + kt[m];
                    }
                }
            }
        }

        public static void PolyFinal(int kPol, string[] namePol, double[] xLab, double[] yLab, double[] aCalc, double[] aLeg, int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
                                     out int kPolFin, string[] nameFin, double[] xCentr, double[] yCentr, double[] arCalc, double[] arLeg, int[] nSymb,
                                     int[] kFin1, int[] kFin2, double[] xFin, double[] yFin)
        {
            // Copies kPol polygons into the final arrays and keeps each vertex index range, so
            // kFin1/kFin2 address xFin/yFin as kPol1/kPol2 address xPol/yPol. Label points become
            // centres and nSymb is reset to 0.
            kPolFin = 0;
            Cursor.Current = Cursors.WaitCursor;
            int i, m, indexMax = 999999;
            // kPol2[kPol], the end of the last polygon, is taken as the highest vertex index,
            // which holds when polygons are stored in ascending order. If it exceeds the bound
            // left by doubleArray, nothing is copied and kPolFin stays 0.
            int kpol0 = kPol2[kPol];
            doubleArray(xPol, ref indexMax);
            doubleArray(yPol, ref indexMax);
            doubleArray(xFin, ref indexMax);
            doubleArray(yFin, ref indexMax);
            if (kpol0 > indexMax)
            {
                MessageBox.Show("Index array PolyFinal");
                return;
            }
            kPolFin = kPol;
            for (int k = 1; k <= kPol; k++)
            {
                nameFin[k] = namePol[k]; xCentr[k] = xLab[k]; yCentr[k] = yLab[k];
                arCalc[k] = aCalc[k]; arLeg[k] = aLeg[k]; nSymb[k] = 0;
                kFin1[k] = kPol1[k]; kFin2[k] = kPol2[k];
                i = kPol1[k]; m = kPol2[k];
                {
                    for (int j = i; j <= m; j++)
                    {
                        xFin[j] = xPol[j];
                        yFin[j] = yPol[j];
                    }
                }
            }
        }

        public static void LineItemCoor(string fitemLine, int[] nColItem, int[] ixq, int[] iyq, int kLine,
                double[] rRadLine, int[] k1, int[] k2, double[] xLin, double[] yLin, int[] nSymb, int kSymbLine, int[] nItem, int[] n1Sign, int[] n2Sign, int[] iDensity,
                out int kItem, int[] numSign, int[] numItem, double[] xItem, double[] yItem, double[] az,
                double[] xr, double[] yr, double[] x, double[] y, double scaleWin, double xBeg, double yBeg, int xWin, int yWin, double scaleGeo)
        {
            string a1 = "";
            string s1 = "";
            double pi = 3.1415926;
            int n1, m1, j11, j21, j, ns, numsign, l, k, kp, m, jndex, k2m, i1, i2, kBefore, kAfter;
            double az0, szap, zag, az1, seg, x1, y1, x11, y11;
            // Places repeated symbol items along each line. The line's code selects a sign entry
            // and its density sets the spacing; for each target distance along the line, in window
            // pixels, the point and direction are found and stored in geographic coordinates from
            // index 1.
            kItem = 0;
            if (kLine == 0) return;
            jndex = 999999;
            intArray(numSign, ref jndex); intArray(numItem, ref jndex); doubleArray(xItem, ref jndex);
            doubleArray(yItem, ref jndex); doubleArray(az, ref jndex);
            // The bound left in jndex after intArray and doubleArray is lowered by 3 to give the
            // largest kItem accepted.
            jndex -= 3;

            for (int i = 1; i <= kLine; i++)
            {
                a1 = "";
                k = 0; numsign = 0; ns = nSymb[i];
                // The first entry whose positive n2Sign equals the line's code supplies its n1Sign
                // as the sign number; failing that, an entry whose n1Sign equals the code is used
                // directly.
                for (j = 1; j <= kSymbLine; j++)
                {
                    if (n2Sign[j] > 0 && n2Sign[j] == ns)
                    {
                        numsign = n1Sign[j]; break;
                    }
                }
                if (numsign == 0)
                {
                    for (l = 1; l <= kSymbLine; l++)
                    {
                        if (n1Sign[l] > 0 && n1Sign[l] == ns)
                        {
                            numsign = n1Sign[l]; break;
                        }
                    }
                }
                s1 = string.Format("{0}", nSymb[i]);
                // A code with no sign entry shows a warning and ends the whole method; items
                // placed for earlier lines stay counted in kItem.
                if (numsign == 0) { MessageBox.Show(s1, "User's code line error", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                j11 = nItem[numsign];
                n1 = iDensity[numsign];
                // A sign whose nItem is 0 places nothing. Otherwise SelItemLine is called, and
                // placement runs only when its output k is zero or less, using m1 as the base
                // spacing.
                if (j11 != 0)
                {
                    SelItemLine(fitemLine, j11, out k, out m1, out l, out m, ixq, iyq, nColItem, out a1, out kp);

                    if (k <= 0)
                    {
                        j21 = k1[i]; kp = k2[i];
                        k2m = -1; l = -1;
                        // The line's vertices are copied in geographic form to xr, yr and
                        // converted by XYtoWIN into window coordinates in x, y, both 0-based with
                        // k2m as the last index.
                        for (int j1 = j21; j1 <= kp; j1++)
                        {
                            l++;
                            xr[l] = xLin[j1]; yr[l] = yLin[j1];
                            XYtoWIN(xLin[j1], yLin[j1], scaleWin, xBeg, yBeg, xWin, yWin, out i1, out i2);
                            k2m++;
                            x[k2m] = i1; y[k2m] = i2;
                        }//j1
                         //________________________________________________________________
                        k = 0;
                        // Density 1 to 5 gives a step of (6 - density) * m1, so density 2 with m1
                        // = 10 spaces items 40 pixels apart. Any other density leaves k at 0,
                        // making szap / k infinite or NaN, which Convert.ToInt32 rejects with an
                        // OverflowException.
                        if (n1 == 1) k = 5 * m1;
                        if (n1 == 2) k = 4 * m1;
                        if (n1 == 3) k = 3 * m1;
                        if (n1 == 4) k = 2 * m1;
                        if (n1 == 5) k = m1;
                        szap = 0;
                        for (j = 1; j <= k2m; j++)
                        {
                            x1 = x[j] - x[j - 1]; y1 = y[j] - y[j - 1];
                            seg = Math.Sqrt(x1 * x1 + y1 * y1);
                            szap = szap + seg;
                        }//j
                        // ns is the rounded number of steps in the line length plus one, and the
                        // first item sits m1 / 2 (integer division) along the line. Example:
                        // length 118, k = 40 and m1 = 10 give ns = 4 targets at 5, 45, 85 and 125;
                        // the last exceeds 118 and finds no segment, so three items are placed.
                        ns = Convert.ToInt32(szap / k) + 1;
                        x11 = y11 = 0;
                        az0 = -k + m1 / 2;
                        for (int iSign = 1; iSign <= ns; iSign++)
                        {
                            az0 = az0 + k;
                            szap = 0;
                            n1 = 0;
                            for (j = 1; j <= k2m; j++)
                            {
                                x1 = x[j] - x[j - 1]; y1 = y[j] - y[j - 1];
                                seg = Math.Sqrt(x1 * x1 + y1 * y1);
                                szap = szap + seg;
                                // On arcs the direction is taken from a wider chord through
                                // neighbouring vertices (j - 2 to j + 2 where both exist) to
                                // smooth it over short segments. The segment length seg is already
                                // taken and stays unchanged, and with too few neighbours the
                                // segment's own direction is kept.
                                if (rRadLine[i] > 0)
                                {
                                    kBefore = j; kAfter = k2m - j;
                                    if (kBefore > 2 && kAfter > 2) { x1 = x[j + 2] - x[j - 2]; y1 = y[j + 2] - y[j - 2]; }
                                    if (kBefore == 2 && kAfter > 2) { x1 = x[j + 2] - x[j - 1]; y1 = y[j + 2] - y[j - 1]; }
                                    if (kBefore > 2 && kAfter == 2) { x1 = x[j + 1] - x[j - 2]; y1 = y[j + 1] - y[j - 2]; }
                                }
                                az1 = Math.Atan2(y1, x1);
                                if (az1 < 0) az1 += 2 * pi;
                                zag = 0;
                                // Segments are walked until the running length reaches the target
                                // az0. zag is then the distance from vertex j - 1 into segment j,
                                // so the item lands there along az1 and is converted back with
                                // WindowToGeo; each target places at most one item.
                                if (az0 > szap) continue;
                                zag = seg - (szap - az0);
                                i1 = Convert.ToInt32(x[j - 1] + zag * Math.Cos(az1));
                                i2 = Convert.ToInt32(y[j - 1] + zag * Math.Sin(az1));
                                WindowToGeo(i1, i2, scaleGeo, xBeg, yBeg, xWin, yWin, out x11, out y11);
                                n1++; kItem++; numSign[kItem] = numsign; numItem[kItem] = j11;
                                xItem[kItem] = x11; yItem[kItem] = y11; az[kItem] = az1;
                                // Once kItem passes the bound, a message is shown and the method
                                // stops.
                                if (kItem > jndex)
                                {
                                    MessageBox.Show("Index array LineItemCoor");
                                    return;
                                }
                                break;
                            }//********************
                        }//iSign
                    }//__k=0          _____if_line
                }//_if j11 
            }//iLine
        }

        public static void LineItemOut(ref int kItemCoord, int[] numSign, int[] numItem, double[] xItem, double[] yItem, double[] azItem,
                                  int kPolyFinal, int[] kt1Fin, int[] kt2Fin, double[] xPolFin, double[] yPolFin, double[] xWork, double[] yWork)
        {
            int i1, i2, k;

            // Dropped items are marked (0, 0) inside the polygon loop and then removed by a
            // compaction that keeps the order of the rest.
            if (kItemCoord > 0)
            {
                for (int k1 = 1; k1 <= kPolyFinal; k1++)
                {
                    // Each polygon's vertices are copied 0-based into xWork, yWork with k as the
                    // last index, the form that in_out and the edge loop read.
                    i1 = kt1Fin[k1]; i2 = kt2Fin[k1]; k = -1;
                    for (int k2 = i1; k2 <= i2; k2++)
                    {
                        k++;
                        xWork[k] = xPolFin[k2]; yWork[k] = yPolFin[k2];
                    }
                    for (int i = 1; i <= kItemCoord; i++)
                    {
                        // (0, 0) is the deletion marker, so an item already there is skipped here
                        // and removed by the compaction.
                        if (xItem[i] == 0 && yItem[i] == 0) continue;
                        i2 = in_out(k, ref xWork, ref yWork, xItem[i], yItem[i]);
                        if (i2 > 0)
                        {
                            i1 = 0;
                            for (int j1 = 1; j1 <= k; j1++)
                            {
                                double x1, y1, x2, y2, distance, x0, y0, d1, d2;
                                x1 = xWork[j1 - 1]; y1 = yWork[j1 - 1];
                                x2 = xWork[j1]; y2 = yWork[j1];
                                DistPnt(xItem[i], yItem[i], x1, y1, x2, y2, out distance, out i2, out x0, out y0);
                                // One edge with a positive DistPnt flag and a distance under 0.3
                                // is enough to keep the item.
                                if (i2 > 0 && distance < 0.3) { i1++; break; }
                            }
                            if (i1 <= 0) { xItem[i] = 0; yItem[i] = 0; }
                        }
                    }
                }//k1
                //____________________________
                k = 0;
                // Survivors are moved down in place, and since k never exceeds i, no entry is
                // overwritten before it is read; kItemCoord becomes the new count.
                for (int i = 1; i <= kItemCoord; i++)
                {
                    if (xItem[i] != 0 || yItem[i] != 0)
                    {
                        k++;
                        numSign[k] = numSign[i]; numItem[k] = numItem[i];
                        xItem[k] = xItem[i]; yItem[k] = yItem[i]; azItem[k] = azItem[i];
                    }
                }
                kItemCoord = k;
            }//_k>0
        }
        /// <summary>
        ///  ***   S y m b o l T r a n s   ***
        /// </summary>
        public static void SymbolTrans(int kLineInput, int[] nLineCode, double[] rRadLine, int[] k1, int[] k2, double[] xLin, double[] yLin,
                                       int kLineTopo, int[] nTopoCode, double[] radLine, int[] kl1, int[] kl2, double[] xTopo, double[] yTopo,
                                       double tol)
        {
            // Gives each topo line whose code is not positive the code of the nearest input line.
            // Distances run from one point of the topo line to the segments of straight input
            // lines and to the vertices of arcs.
            if (tol < 0.003) tol = 0.003;
            int k1l, k2l, l1, l2, j1, j2, imfin, jj, jndex, jndex0;
            double x, y, dis, disf, distance, mdist, mn, mk, md, nn, nk, nd, rd, ld;
            x = y = 0;
            jndex = 999999;
            doubleArray(xLin, ref jndex); doubleArray(yLin, ref jndex);
            // k2[kLineInput], the end of the last input line, is checked against the bound left by
            // doubleArray before any search.
            jndex0 = k2[kLineInput];
            if (jndex0 > jndex)
            {
                MessageBox.Show("Index array SymbolTrans");
                return;
            }
            for (int i = 1; i <= kLineTopo; i++)//*********************************
            {
                if (nTopoCode[i] <= 0)//_________________________
                {
                    k1l = kl1[i]; k2l = kl2[i];
                    // A straight topo line is measured from the midpoint of its first segment and
                    // an arc from its middle vertex; e.g. kl1 = 20 and kl2 = 26 use vertex 23.
                    if (radLine[i] == 0)
                    {
                        x = 0.5 * (xTopo[k1l] + xTopo[k1l + 1]);
                        y = 0.5 * (yTopo[k1l] + yTopo[k1l + 1]);
                    }
                    if (radLine[i] > 0)
                    {
                        jndex0 = (k1l + k2l) / 2; x = xTopo[jndex0]; y = yTopo[jndex0];
                    }
                    imfin = 0; distance = 9.9999999e+06;
                    for (int j = 1; j <= kLineInput; j++)
                    {
                        l1 = k1[j]; l2 = k2[j];
                        if (rRadLine[j] == 0)
                        {
                            for (jj = l1 + 1; jj <= l2; jj++)
                            {
                                mn = xLin[jj - 1]; mk = yLin[jj - 1];
                                md = xLin[jj]; nd = yLin[jj];
                                DistPnt(x, y, mn, mk, md, nd, out disf, out j1, out nn, out nk);
                                // For segments DistPnt's flag must be positive, while arc vertices
                                // count by plain distance; the smallest distance over all input
                                // lines wins and ties keep the earlier line.
                                if ((j1 > 0) && (distance > disf)) { distance = disf; imfin = nLineCode[j]; }
                            }
                        }//_________________________________
                        if (rRadLine[j] > 0)
                        {
                            for (int jk = l1; jk <= l2; jk++)
                            {
                                rd = xLin[jk] - x; ld = yLin[jk] - y; disf = Math.Sqrt(rd * rd + ld * ld);
                                if (distance > disf) { distance = disf; imfin = nLineCode[j]; }
                            }
                        }
                    }//_______________________________________________________________
                    // A winner whose code is 0 leaves nTopoCode unchanged.
                    if (imfin != 0) nTopoCode[i] = imfin;
                }//_________________________________________________________
            }//********************************************************************
        }//*****  SymbolTrans
    }
}
