/*
 * Matches the lines of a second set to lines of a first set by distance, and places symbol
 * positions along polylines. LineFinal gives each second-set line the code, width, radius and
 * centre of the nearest first-set polyline or arc, or a default code of 2 when nothing is close.
 * It uses GetCentre to find a centre for unmatched arcs. PolyFinal copies polygon records
 * one-to-one. LineItemCoord looks up each line's style in the symbol table, copies its vertices to
 * scratch arrays and calls CoordItems, which returns positions and azimuths that are appended to
 * the caller's output. Record arrays are indexed from 1, and each record's vertices are the
 * inclusive range between its start and end index arrays. Each method compares its indices against
 * a bound n that doubleArray or intArray adjusts by reference; when an index passes that bound, it
 * shows a message box and returns with its count set to zero.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    /// <summary>
    /// классы работы с объектами (линиями, областями) из словаря
    /// </summary>
    public partial class SurveyGeometry
    {
        #region Линейные объекты
        /// <summary>
        /// Объединение пересекающихся  линейных объектов
        /// </summary>
        /// 
        /// <param name="kLine1"></param>
        /// <param name="iCod1"></param>
        /// <param name="iLong1"></param>
        /// <param name="sWid1"></param>
        /// <param name="sDist1"></param>
        /// <param name="Rad1"></param>
        /// <param name="xRad1"></param>
        /// <param name="yRad1"></param>
        /// <param name="k11"></param>
        /// <param name="k12"></param>
        /// <param name="xLin1"></param>
        /// <param name="yLin1"></param>
        ///
        /// <param name="kLine2"></param>
        /// <param name="Rad2"></param>
        /// <param name="k21"></param>
        /// <param name="k22"></param>
        /// <param name="xLin2"></param>
        /// <param name="yLin2"></param>
        ///
        /// <param name="kLine"></param>
        /// <param name="iCod"></param>
        /// <param name="iLong"></param>
        /// <param name="sWid"></param>
        /// <param name="sDist"></param>
        /// <param name="Rad"></param>
        /// <param name="xRad"></param>
        /// <param name="yRad"></param>
        /// <param name="k1"></param>
        /// <param name="k2"></param>
        /// <param name="xLin"></param>
        /// <param name="yLin"></param>
        ///
        /// <param name="kt"></param>
        /// <param name="xd"></param>
        /// <param name="yd"></param>
        /// <param name="tol"></param>
        public static void LineFinal(int kLine1, int[] iCod1, int[] iLong1, double[] sWid1, double[] sDist1, double[] Rad1,
            double[] xRad1, double[] yRad1, int[] k11, int[] k12, double[] xLin1, double[] yLin1,
            int kLine2, double[] Rad2, int[] k21, int[] k22, double[] xLin2, double[] yLin2,
            out int kLine, int[] iCod, int[] iLong, double[] sWid, double[] sDist, double[] Rad,
            double[] xRad, double[] yRad, int[] k1, int[] k2, double[] xLin, double[] yLin,
            int[] kt, double[] xd, double[] yd, double tol)
        {
            // Set before anything else, so that the overflow returns below report zero output
            // lines.
            kLine = 0;

            // A floor on the match tolerance: a caller passing 0.001 still gets matches up to
            // 0.003.
            if (tol < 0.003)
                tol = 0.003;

            Cursor.Current = Cursors.WaitCursor;
            int i, i1, i2, j1, j2, k, k3, kp;
            double x1, y1, dd, dmin;
            int kmin, kd;
            double xx, yy, xt, yt, r;

            // n starts at 999999 and is passed by reference to doubleArray for both output vertex
            // arrays. Every later check of kp > n uses the value it leaves.
            int n = 999999;
            doubleArray(xLin, ref n);
            doubleArray(yLin, ref n);

            // kp is the last index written in xLin/yLin. It starts at 0, so the first copied
            // vertex lands at index 1, which matches k1[1] = 1 set at the end.
            k = 0; kp = k; k3 = k; j2 = k; j1 = k; i2 = k; i1 = k; kmin = kd = 0;
            x1 = y1 = dd = dmin = xx = yy = xt = yt = r = 0.0;
            // Each second-set line goes through up to three stages: a match against first-set
            // polylines, then a match against first-set arcs, then a default record. The first
            // stage that succeeds ends the iteration with continue.
            for (i = 1; i <= kLine2; i++)
            {

                // i1 and i2 are the first and last vertex indices of line i. x1, y1 is the
                // midpoint of those two end vertices, and only the polyline stage uses it.
                i1 = k21[i]; i2 = k22[i];
                x1 = 0.5 * (xLin2[i1] + xLin2[i2]);
                y1 = 0.5 * (yLin2[i1] + yLin2[i2]);

                // поиск первого совпадения
                dmin = 9.9999999e+6; kmin = 0;
                // kmin ends as the first-set line with the smallest distance below tol. Because
                // the test is strict, a later line at the same distance does not replace an
                // earlier one.
                for (int i3 = 1; i3 <= kLine1; i3++)
                {
                    j1 = k11[i3]; j2 = k12[i3];

                    if (Rad1[i3] == 0)     //только ломаные линии
                    {
                        // Recomputed for every first-set line because DistPnt below overwrites k3
                        // through its out parameter.
                        k3 = i2 - i1;
                        // Only second-set lines with at most two vertices (i2 - i1 of 0 or 1) are
                        // tried against polylines. Longer lines skip straight to the arc stage.
                        if (k3 <= 1)     //середина короткой линии
                        {
                            for (k = j1 + 1; k <= j2; k++)
                            {
                                // Each segment (k-1, k) of the first-set polyline is measured
                                // against the midpoint. A segment counts only when DistPnt returns
                                // a positive flag and its distance is below both tol and the best
                                // so far.
                                DistPnt(x1, y1, xLin1[k - 1], yLin1[k - 1], xLin1[k], yLin1[k], out dd, out k3, out xx, out yy);

                                if ((k3 > 0) && (dd < dmin) && (dd < tol))
                                {
                                    dmin = dd;
                                    kmin = i3;
                                }
                            }
                        }  //середина короткой линии
                    } //только ломаные линии
                }

                // The line keeps its own vertices. Only the attributes come from the matched
                // first-set line.
                if (kmin > 0)
                {
                    //занесем ЭТУ линию
                    k3 = 0;
                    // Vertices are appended after kp, and k3 counts them into kt for the range
                    // rebuild at the end.
                    for (k = i1; k <= i2; k++)
                    {
                        k3++;
                        kp++;
                        // Stops the whole merge when the output vertex arrays would overflow.
                        // Lines already written are discarded by resetting kLine.
                        if (kp > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array LineFinal");
                            kLine = 0;
                            return;
                        }
                        xLin[kp] = xLin2[k];
                        yLin[kp] = yLin2[k];
                    }
                    // kLine is incremented before use, so output records start at index 1. The
                    // radius is forced to 0 because only polylines were searched, and iLong starts
                    // at 0.
                    kLine = kLine + 1;
                    kt[kLine] = k3;
                    iCod[kLine] = iCod1[kmin];
                    iLong[kLine] = 0;
                    sWid[kLine] = sWid1[kmin];
                    sDist[kLine] = sDist1[kmin];
                    Rad[kLine] = 0.0;
                    xRad[kLine] = xRad1[kmin];
                    yRad[kLine] = yRad1[kmin];
                    continue;
                }  //конец поиска 1-го совпадения

                //поиск 2-го совпадения
                dmin = 9.9999999e+6; kmin = 0;

                // The arc-stage probe point is the first vertex, or the middle vertex when the
                // line has at least three vertices. For example, i1 = 10 and i2 = 12 give k3 = 2,
                // so the probe is vertex 11; i1 = 10 and i2 = 11 give k3 = 1, so the probe is
                // vertex 10.
                k3 = i2 - i1;                 //середина линии
                x1 = xLin2[i1]; y1 = yLin2[i1];
                if (k3 > 1)                  //середина линии
                {
                    k = (i1 + i2) / 2;
                    x1 = xLin2[k]; y1 = yLin2[k];
                }

                // Only first-set lines with Rad1 > 0 are searched. Distance is measured from the
                // probe to every vertex of the arc, not to its segments, so the probe must lie
                // within tol of an actual vertex.
                for (int i3 = 1; i3 <= kLine1; i3++)
                {
                    j1 = k11[i3]; j2 = k12[i3];
                    if (Rad1[i3] > 0)      //только дуги
                    {
                        for (k = j1; k <= j2; k++)
                        {
                            xt = xLin1[k] - x1; yt = yLin1[k] - y1;
                            r = Math.Sqrt(xt * xt + yt * yt);

                            if ((r < dmin) && (r < tol))
                            {
                                dmin = r;
                                kmin = i3;
                            }
                        }
                    }

                }

                if (kmin > 0)       //это дуга    Rad1[kmin] > 0  
                {
                    // kd starts at -1 so that xd/yd are filled from index 0. kd ends as the last
                    // filled index, which is the count form in_out and GetCentre expect.
                    k3 = 0;
                    kd = -1;

                    for (k = i1; k <= i2; k++)
                    {
                        k3++;
                        kp++;
                        if (kp > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array LineFinal");
                            kLine = 0;
                            return;
                        }
                        xLin[kp] = xLin2[k];
                        yLin[kp] = yLin2[k];

                        kd++;
                        xd[kd] = xLin2[k];
                        yd[kd] = yLin2[k];
                    }
                    kLine = kLine + 1;
                    kt[kLine] = k3;
                    iCod[kLine] = iCod1[kmin];
                    iLong[kLine] = 0;
                    sWid[kLine] = sWid1[kmin];
                    sDist[kLine] = sDist1[kmin];
                    // Radius and centre are taken from the matched arc rather than recomputed from
                    // this line's vertices.
                    Rad[kLine] = Rad1[kmin];
                    xRad[kLine] = xRad1[kmin];
                    yRad[kLine] = yRad1[kmin];

                    // When in_out returns a positive value for the vertex list and centre, the
                    // record is marked with iLong = 1.
                    k3 = in_out(kd, ref xd, ref yd, xRad[kLine], yRad[kLine]);
                    if (k3 > 0) iLong[kLine] = 1;

                    continue;
                }    //поиск 2-го совпадения

                //внесем несовпавшие:
                if (Rad2[i] == 0)           //это не дуга
                {
                    // An unmatched straight line (Rad2 == 0) gets code 2 and zero width, distance,
                    // radius and centre.
                    k3 = 0;
                    for (k = i1; k <= i2; k++)
                    {
                        k3++;
                        kp++;
                        if (kp > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array LineFinal");
                            kLine = 0;
                            return;
                        }
                        xLin[kp] = xLin2[k];
                        yLin[kp] = yLin2[k];
                    }
                    kLine = kLine + 1;
                    kt[kLine] = k3;
                    iCod[kLine] = 2;
                    iLong[kLine] = 0;
                    sWid[kLine] = 0.0;
                    sDist[kLine] = 0.0;
                    Rad[kLine] = 0.0;
                    xRad[kLine] = 0;
                    yRad[kLine] = 0;
                }

                // An unmatched arc keeps its own radius. A line with negative Rad2 satisfies
                // neither this branch nor the previous one, so it is not written to the output.
                if (Rad2[i] > 0)           //это дуга
                {
                    k3 = 0;
                    kd = -1;

                    for (k = i1; k <= i2; k++)
                    {
                        k3++;
                        kp++;
                        if (kp > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array LineFinal");
                            kLine = 0;
                            return;
                        }
                        xLin[kp] = xLin2[k]; yLin[kp] = yLin2[k];

                        kd++;
                        xd[kd] = xLin2[k]; yd[kd] = yLin2[k];
                    }
                    kLine = kLine + 1;
                    kt[kLine] = k3;
                    iCod[kLine] = 2;
                    iLong[kLine] = 0;
                    sWid[kLine] = 0.0;
                    sDist[kLine] = 0.0;
                    Rad[kLine] = Rad2[i];
                    xRad[kLine] = 0;
                    yRad[kLine] = 0;

                    // A centre is computed only when kd > 2, that is, when there are at least four
                    // vertices. With fewer, the centre stays (0, 0), and in_out receives that
                    // point.
                    if (kd > 2)      //центр дуги
                        GetCentre(kd, ref xd, ref yd, Rad[kLine], out xRad[kLine], out yRad[kLine]);

                    k3 = in_out(kd, ref xd, ref yd, xRad[kLine], yRad[kLine]);
                    if (k3 > 0) iLong[kLine] = 1;

                }

            }  //for (i = 1; i <= kLine2; i++)

            // Rebuilds the start and end vertex ranges from the per-line counts. For example, kt =
            // {_, 3, 5} gives k1[1] = 1, k2[1] = 3, k1[2] = 4, k2[2] = 8. With no output lines, k1
            // and k2 are left untouched.
            if (kLine > 0)
            {
                k1[1] = 1;
                k2[1] = kt[1];
                if (kLine > 1)
                {
                    for (i = 2; i <= kLine; i++)
                    {
                        k1[i] = k2[i - 1] + 1;
                        k2[i] = k2[i - 1] + kt[i];
                    }
                }
            }

        }
        #endregion

        #region Полигоны
        /// <summary>
        /// объединение пересекающихся полигонов
        /// </summary>
        /// <param name="kPol"></param>
        /// <param name="namePol"></param>
        /// <param name="xLab"></param>
        /// <param name="yLab"></param>
        /// <param name="aCalc"></param>
        /// <param name="aLeg"></param>
        /// <param name="kPol1"></param>
        /// <param name="kPol2"></param>
        /// <param name="xPol"></param>
        /// <param name="yPol"></param>
        /// <param name="kPolFin"></param>
        /// <param name="nameFin"></param>
        /// <param name="xCentr"></param>
        /// <param name="yCentr"></param>
        /// <param name="arCalc"></param>
        /// <param name="arLeg"></param>
        /// <param name="nSymb"></param>
        /// <param name="kFin1"></param>
        /// <param name="kFin2"></param>
        /// <param name="xFin"></param>
        /// <param name="yFin"></param>
        public static void PolyFinal(int kPol, string[] namePol, double[] xLab, double[] yLab, double[] aCalc, double[] aLeg,
            int[] kPol1, int[] kPol2, double[] xPol, double[] yPol, out int kPolFin, string[] nameFin, double[] xCentr, double[] yCentr,
            double[] arCalc, double[] arLeg, int[] nSymb, int[] kFin1, int[] kFin2, double[] xFin, double[] yFin)
        {
            // Set first so that the overflow return reports no polygons.
            kPolFin = 0;
            Cursor.Current = Cursors.WaitCursor;
            int i, i1, i2;
            int n = 999999;
            // The last vertex index of the last polygon is the highest index read from xPol or
            // written to xFin. It is checked against the bound left by all four doubleArray calls.
            // kPol2[kPol] is read even when kPol is 0.
            int k2 = kPol2[kPol];
            doubleArray(xPol, ref n); doubleArray(yPol, ref n); doubleArray(xFin, ref n); doubleArray(yFin, ref n);
            if (k2 > n)
            {
                System.Windows.Forms.MessageBox.Show("Index array PolyFinal");
                return;
            }

            // The output has exactly the same number of polygons as the input, and each polygon
            // keeps its vertex index range, so xFin/yFin must cover the same indices as xPol/yPol.
            // nSymb is cleared to 0 for every polygon.
            kPolFin = kPol;

            for (i = 1; i <= kPol; i++)
            {
                nameFin[i] = namePol[i];
                xCentr[i] = xLab[i]; yCentr[i] = yLab[i];
                arCalc[i] = aCalc[i]; arLeg[i] = aLeg[i]; nSymb[i] = 0;
                kFin1[i] = kPol1[i]; kFin2[i] = kPol2[i];
                i1 = kPol1[i]; i2 = kPol2[i];
                for (int k = i1; k <= i2; k++)
                {
                    xFin[k] = xPol[k]; yFin[k] = yPol[k];
                }
            }
        }
        #endregion

        #region Дуги
        /// <summary>
        /// Координаты центра дуги
        /// </summary>
        /// 
        /// <param name="k"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="rad"></param>
        /// <param name="xrad"></param>
        /// <param name="yrad"></param>
        public static void GetCentre(int k, ref double[] x, ref double[] y, double rad, out double xrad, out double yrad)
        {
            double d = 0, l2, l ,d1 ;
            double xn = 0, yn = 0, xk = 0, yk = 0, dxy = 0, dd = 0;
            double x2 = 0, y2 = 0, x1 = 0, y1 = 0;
            // This pi has seven decimals, so the angles below carry that rounding.
            double pi = 3.1415926, pi2 = 2.0 * pi;
            double angn = 0, angk;
            // Zeroed first, so every early return yields the centre (0, 0).
            xrad = yrad = 0.0;
            // k is the last index of the points x[0..k]. Fewer than three points returns (0, 0).
            if (k < 2)
                return;

            int n = 999999;
            doubleArray(x, ref n); doubleArray(y, ref n);
            // Nothing is read from x or y until k has been checked against the bound left by
            // doubleArray.
            if (k > n)
            {
                System.Windows.Forms.MessageBox.Show("Index array GetCentre");
                return;
            }
            // The chord runs from the first point to the last. A chord shorter than 0.1 returns
            // (0, 0).
            xn = x[0]; yn = y[0]; xk = x[k]; yk = y[k];

            x2 = xk - xn; y2 = yk - yn;
            d = Math.Sqrt(x2 * x2 + y2 * y2);
            if (d < 0.1)
                return;

            dxy = 0.5 * (xn + xk); 
            dd = 0.5 * (yn + yk);
            // When the chord equals the diameter to within 0.002, the arc is a half circle and the
            // centre is the chord midpoint. For example, endpoints (0,0) and (10,0) with rad 5
            // give centre (5,0).
            d1 = d - 2.0 * rad;
            if (Math.Abs(d1) < 0.002)
            {
                xrad = dxy; yrad = dd;
                return;
            }

            // The chord direction is normalised to [0, 2π), and angk is that direction turned +90°
            // and wrapped back into the same range.
            angn = Math.Atan2(y2, x2);
            if (angn < 0)
                angn = angn + pi2;

            angk = angn + 0.5 * pi;
            if (angk >= pi2)
                angk = angk - pi2;

            // l is the distance from the chord midpoint to the centre, from rad² = (d/2)² + l².
            // Math.Max clamps a negative value to 0 when rad is smaller than half the chord, and l
            // below 0.002 falls back to the midpoint.
            l2 = 0.5 * d;
            l = Math.Sqrt(Math.Max(0.0, rad * rad - l2 * l2));
            if (l < 0.002)
            {
                xrad = dxy; yrad = dd;
                return;
            }

            // This is the candidate centre on the +90° side of the chord. Endpoints (0,0) and
            // (6,0) with rad 5 give d = 6, l2 = 3, l = 4 and a candidate at (3,4).
            x1 = dxy + l * Math.Cos(angk);
            y1 = dd + l * Math.Sin(angk);

            // The candidate is accepted when the middle point x[k/2] lies on its circle to within
            // 0.002. In the example, a middle point at (3,-1) is 5 from (3,4), so (3,4) is
            // returned.
            x2 = x[k / 2] - x1; y2 = y[k / 2] - y1;
            l2 = Math.Sqrt(x2 * x2 + y2 * y2);
            d1 = l2 - rad;
            if (Math.Abs(d1) < 0.002)
            {
                xrad = x1; yrad = y1;
                return;
            }

            // Otherwise the mirror centre is returned without a check. In the example, a middle
            // point at (3,1) is 3 from (3,4), so the result is (3,-4).
            x1 = dxy - l * Math.Cos(angk);
            y1 = dd - l * Math.Sin(angk);
            xrad = x1; yrad = y1;

        }
        #endregion

        #region Координаты условных знаков
        /// <summary>
        /// координаты условных знаков по линиям
        /// </summary>
        /// <param name="kPnt"></param>
        /// <param name="xPnt"></param>
        /// <param name="yPnt"></param>
        /// <param name="kLine"></param>
        /// <param name="k1"></param>
        /// <param name="k2"></param>
        /// <param name="xLin"></param>
        /// <param name="yLin"></param>
        /// <param name="nSymb"></param>
        /// <param name="rRad"></param>
        /// <param name="iWdt"></param>
        /// <param name="iStl"></param>
        /// <param name="nitLine"></param>
        /// <param name="kitDraw"></param>
        /// <param name="indexLine"></param>
        /// <param name="xit"></param>
        /// <param name="yit"></param>
        /// <param name="az"></param>
        /// <param name="xd"></param>
        /// <param name="yd"></param>
        /// <param name="xr"></param>
        /// <param name="yr"></param>
        /// <param name="zr"></param>
        /// <param name="kSymbLine"></param>
        /// <param name="n1Sign"></param>
        /// <param name="n2Sign"></param>
        /// <param name="iDop"></param>
        public static void LineItemCoord(int kPnt, double[] xPnt, double[] yPnt,
            int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin, int[] nSymb, double[] rRad, int[] iWdt, int[] iStl, int[] nitLine,
            out int kitDraw, ref int[] indexLine, ref double[] xit, ref double[] yit, ref double[] az,
            ref double[] xd, ref double[] yd, ref double[] xr, ref double[] yr, ref double[] zr, 
                int kSymbLine, int[] n1Sign, int[] n2Sign, int[] iDop)
        {

            // Assigned first so that every early return reports no symbol positions.
            kitDraw = 0;
            int i, i1, i2, k, kd, k3, ks1, iStyle, nit, kit;
            i = 0; i2 = i; i1 = i; k = i; kd = k; k3 = k; ks1 = k; iStyle = k; nit = k; kit = k;
            double rad = 0;

            Cursor.Current = Cursors.WaitCursor;
            int n = 999999;

            //внешние массивы
            i2 = k2[kLine];
            // i2 is the last vertex index of the last line, checked against the bound doubleArray
            // leaves for xLin/yLin. The check runs before the kLine == 0 test, so k2[0] is read
            // when there are no lines.
            doubleArray(xLin, ref n); doubleArray(yLin, ref n);
            if (i2 > n)
            {
                System.Windows.Forms.MessageBox.Show("Index array LineItemCoord");
                return;
            }

            // n is reset so that the output-array bound is computed separately from the input
            // bound and then checked against kitDraw.
            n = 999999;
            doubleArray(xit, ref n); doubleArray(yit, ref n); doubleArray(az, ref n);
            intArray(indexLine, ref n);
            doubleArray(xr, ref n); doubleArray(yr, ref n); doubleArray(zr, ref n);

            if (kLine == 0)
                return;

            i2 = 0;
            for (i = 1; i <= kLine; i++)
            {     //цикл по линиям
                ks1 = 0;
                // The first pass looks for a table entry whose n2Sign equals the line's symbol
                // number, and takes that entry's n1Sign. Entries with n2Sign ≤ 0 are skipped. The
                // first hit wins.
                for (k = 0; k <= kSymbLine; k++)
                {     //цикл по номерам знаков из таблицы kos.dat
                    if ((n2Sign[k] > 0) && (n2Sign[k] == nSymb[i]))     // form.Sign not freeLine
                    {
                        ks1 = n1Sign[k]; break;     // form.Sign not freeLine
                    }
                }     //цикл по номерам знаков из таблицы kos.dat
                // Fallback pass: a table entry whose n1Sign equals the symbol number, which makes
                // ks1 equal to the symbol number itself.
                if (ks1 == 0)
                {     //цикл по номерам знаков из таблицы kos.dat
                    for (k = 0; k <= kSymbLine; k++)
                    {      //цикл по номерам знаков из таблицы kos.dat
                        if ((n1Sign[k] > 0) && (n1Sign[k] == nSymb[i]))  // form.Sign freeLine
                        {
                            ks1 = n1Sign[k]; break;     //   form.Sign freeLine
                        }
                    }             // цикл по номерам знаков из таблицы kos.dat
                }
                // If neither pass finds an entry, ks1 stays 0, and width, style and nit come from
                // index 0 of the style arrays.
                rad = rRad[i];
                k3 = iWdt[ks1]; iStyle = iStl[ks1]; nit = nitLine[ks1];
                i1 = k1[i]; i2 = k2[i];
                // The line's vertices are copied into xd/yd starting at 0, so kd ends as the last
                // index, the form CoordItems expects for its k parameter.
                kd = -1;
                for (int j = i1; j <= i2; j++)
                {
                    kd++;
                    xd[kd] = xLin[j]; yd[kd] = yLin[j];
                }      // цикл j

                // CoordItems writes its positions and azimuths to xr/yr/zr from index 1 to kit.
                // These scratch arrays are reused for every line.
                CoordItems(kPnt, xPnt, yPnt, iStyle, k3, rad, nit, kd, xd, yd, out kit, ref xr, ref yr, ref zr, iDop);

                if (kit > 0)
                {
                    // Positions are appended after the previous lines' positions, each tagged with
                    // the table index ks1 in indexLine.
                    for (k = 1; k <= kit; k++)
                    {
                        kitDraw = kitDraw + 1;
                        if (kitDraw > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array LineItemCoord");
                            kitDraw = 0;
                            return;
                        }
                        indexLine[kitDraw] = ks1;
                        xit[kitDraw] = xr[k]; yit[kitDraw] = yr[k]; az[kitDraw] = zr[k];
                    }
                }

            }   //цикл по линиям
        }


        /// <summary>
        /// определение координат условных знаков по одной линии
        /// </summary>
        /// 
       /// <param name="kPnt"></param>
        /// <param name="xPnt"></param>
        /// <param name="yPnt"></param>
        /// <param name="iStyle"></param>
        /// <param name="iWid"></param>
        /// <param name="rad"></param>
        /// <param name="nit"></param>
        /// <param name="k"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// 
       /// <param name="kit"></param>
        /// <param name="xit"></param>
        /// <param name="yit"></param>
        /// <param name="az"></param>
        /// <param name="ind"></param>
        public static void CoordItems(int kPnt, double[] xPnt, double[] yPnt, int iStyle, int iWid, double rad, int nit, int k, double[] x, double[] y,
                    out int kit, ref double[] xit, ref double[] yit, ref double[] az, int[] ind)
        {
            int k1, k2, k3, k4, navt , m1, k5, i1, i2, kInd;
            double lt, delt, dmin;
            double r5 = 0, s5 = 0, d51 = 0;
            double p20, x1 ,y1, x2, y2;
            double pi = 3.1415926;

            // kit is the number of positions written to xit/yit/az, starting at index 1.
            kit = 0;

            // A table entry with nit = 0 produces no symbols.
            if (nit == 0)
                return;

            int n = 999999;
            doubleArray(xPnt, ref n); doubleArray(yPnt, ref n);
            if (kPnt > n)
            {
                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                return;
            }
            n = 999999;
            doubleArray(x, ref n); doubleArray(y, ref n);
            if (k > n)
            {
                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                return;
            }
            n = 999999;
            doubleArray(xit, ref n); doubleArray(yit, ref n); doubleArray(az, ref n); intArray(ind, ref n);

            // Only styles 8 to 14 produce symbols.
            if (iStyle < 8 || iStyle > 14)
                return;

            // For the full-set mode, r5 is the length of one symbol piece, s5 the gap after each
            // piece, and d51 an extra gap used by styles 12 and 13. For example, style 11 uses
            // 4-unit pieces with 0.7-unit gaps.
            if (iStyle == 10)
            {
                d51 = 0.0; r5 = 8.0; s5 = 1.1;
            }
            if (iStyle == 11)
            {
                d51 = 0.0; r5 = 4.0; s5 = 0.7;
            }
            if (iStyle == 12)
            {
                r5 = 8.0; s5 = 1.0; d51 = 4.0;
            }
            if (iStyle == 13)
            {
                r5 = 8.0; s5 = 1.0; d51 = 0.3;
            }
            if (iStyle == 8 || iStyle == 9 || iStyle == 14)
            {
                d51 = 0.0; r5 = 8.0; s5 = 0.0;
            }


            k4 = 0; k3 = k4; k2 = k4; k1 = k4;
            m1 = 0;
            k5 = 0;

            y1 = x1 = y2 = x2 = p20 = 0.0;
            double kx = 0, ky = 0, d = 0;

            // rad selects the mode. Exactly 1.0 places one symbol between each pair of matching
            // points; above 1.0 uses fixed vertex windows; 0 or below covers every segment. A rad
            // strictly between 0 and 1 matches no mode, so kit stays 0.
            if (rad == 1.0)      //условные знаки в точках соответствия
            {
                // This mode needs at least 12 vertices (k ≥ 11). It covers only nit 1, 9 and 10.
                // Any other nit falls through to the later branches, but none of them accepts rad
                // = 1.0.
                if (k < 11)
                    return;

                switch (nit)
                {
                    case 1:
                    case 9:
                    case 10:

                        // ind[1] = 0 makes the line's start act as the first anchor. The vertices
                        // that follow are added as anchors in order of their index.
                        kInd = 1; ind[kInd] = 0;
                        for (k2 = 1; k2 <= k; k2++)
                        {
                            lt = 9.9999999e+6;     //поиск точки соответствия
                            k3 = 0;
                            for (k4 = 0; k4 <= kPnt; k4++)
                            {
                                kx = x[k2] - xPnt[k4]; ky = y[k2] - yPnt[k4];
                                d = Math.Sqrt(kx * kx + ky * ky);
                                // A vertex becomes an anchor when it lies within 0.005 of any
                                // point xPnt[0..kPnt]. The first such point is enough.
                                if (d < 0.005)
                                {
                                    k3 = k2; break;
                                }
                            }

                            if (k3 > 0)
                            {
                                kInd = kInd + 1;
                                ind[kInd] = k3;
                            }
                        }     //поиск точки соответствия
                        // navt = 12 is the half-width of the window. A symbol is placed only
                        // between anchors more than 24 vertices apart after the 13-vertex offset
                        // from the previous anchor.
                        navt = 12;
                        for (k2 = 2; k2 <= kInd; k2++)
                        {     //цикл по точкам соответствия
                            // The search runs from 13 vertices after the previous anchor. For
                            // example, anchors 0 and 60 give m1 = 13 and k3 = 47 > 24, so vertices
                            // 13 to 47 are tried; the loop breaks at k4 = 48 because 48 + 12
                            // reaches 60.
                            m1 = ind[k2 - 1] + navt + 1;
                            k5 = ind[k2];
                            k3 = k5 - m1;
                            if (k3 <= 2 * navt)   //точек мало
                                continue;
                            k3 = 0;
                            dmin = 9.9999999e+6;
                            for (k4 = m1; k4 <= k5; k4++)
                            {    //цикл по строкам
                                i1 = k4 - navt;
                                i2 = k4 + navt;
                                if (i2 >= k5) break;
                                // The deviation of vertex k4 from the chord joining the vertices
                                // 12 before and 12 after it. The vertex with the smallest accepted
                                // deviation gets the symbol, oriented along that chord.
                                DistPnt(x[k4], y[k4], x[i1], y[i1], x[i2], y[i2], out lt, out k1, out x1, out y1);

                                if (k1 > 0 && lt < dmin)
                                {
                                    dmin = lt;
                                    k3 = k4;
                                    kx = x[i2] - x[i1]; ky = y[i2] - y[i1];
                                    d = Math.Atan2(ky, kx);
                                    if (d < 0)
                                        d = d + 2.0 * pi;
                                }
                            }      //цикл по строкам
                            // No symbol is placed when no window gave a positive DistPnt flag.
                            if (k3 != 0)
                            {
                                kit = kit + 1;
                                if (kit > n)
                                {
                                    System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                    kit = 0;
                                    return;
                                }
                                xit[kit] = x[k3]; yit[kit] = y[k3]; az[kit] = d;
                            }
                        }      //цикл по точкам
                        return;
                    default:
                        break;
                }
            }      //условные знаки в точках соответствия

            // Window mode. For nit 1, 9 and 10 the windows are 150 vertices wide regardless of
            // style, and the method returns after them.
            if (rad > 1.0)   //условные в определенном шаге смещения
            {
                switch (nit)
                {
                    case 1:
                    case 9:
                    case 10:

                        // m1 starts at -149, so the first window is vertices 1 to 151. For k =
                        // 400, the windows 1–151 and 151–301 give symbols at vertices 76 and 226;
                        // the next end, 451, reaches k and stops the loop. A line with k ≤ 151
                        // gets no symbol.
                        k4 = 150;   //заносим только точки ичсходя из требуемо шага
                        m1 = -k4 + 1; navt = k4;
                        for (k2 = 1; k2 < k; k2++)
                        {
                            m1 = m1 + k4; navt = m1 + k4;     //границы участка
                            if (navt >= k) break;   //конец
                            kx = x[navt] - x[m1]; ky = y[navt] - y[m1];
                            d = Math.Atan2(ky, kx);
                            if (d < 0)
                                d = d + 2.0 * pi;
                            k3 = (m1 + navt) / 2;

                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }
                            xit[kit] = x[k3]; yit[kit] = y[k3]; az[kit] = d;

                        }
                        return;    //заносим только точки ичсходя из требуемо шага
                    default:
                        break;
                }

                // Styles 8 and 9 use back-to-back windows of 25 vertices, the last one clipped to
                // k. For k = 60 the windows are 0–25, 25–50 and 50–60, giving symbols at vertices
                // 12, 37 and 55. A symbol sits at each window's middle vertex, oriented along the
                // chord joining the window's ends.
                if (iStyle == 8 || iStyle == 9)    //условные знаки через 25 точек
                {
                    k4 = 25;
                    m1 = 0; navt = k4 + m1;
                    if (navt > k) navt = k;
                    for (k2 = 1; k2 <= k; k2++)
                    {
                        x1 = x[m1]; y1 = y[m1]; x2 = x[navt]; y2 = y[navt];
                        kx = x2 - x1; ky = y2 - y1;
                        d = Math.Atan2(ky, kx);
                        if (d < 0)
                            d = d + 2.0 * pi;
                        k3 = (m1 + navt) / 2;
                        kit = kit + 1;
                        if (kit > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                            kit = 0;
                            return;
                        }
                        xit[kit] = x[k3]; yit[kit] = y[k3]; az[kit] = d;
                        m1 = m1 + k4; navt = navt + k4;
                        if (m1 < k && navt > k) navt = k;

                        // The loop ends once the next window would start at or beyond the last
                        // vertex.
                        if (m1 >= k && navt > k)
                            break;
                    }     //цикл по точкам
                }    //условные знаки через 25 точек
                // Styles 10 and 14 use 20-vertex windows with 5-vertex gaps; style 11 uses 10 and
                // 3. For style 10 with k = 60, the windows are 0–20, 25–45 and 50–60, giving
                // symbols at 10, 35 and 55.
                if (iStyle == 10 || iStyle == 11 || iStyle == 14)    // условные знаки заданного размера
                {
                    k4 = 20; k5 = 5;
                    if (iStyle == 11)
                    {
                        k4 = 10; k5 = 3;
                    }
                    m1 = 0; navt = k4 + m1;
                    if (navt > k) navt = k;
                    for (k2 = 1; k2 <= k; k2++)
                    {
                        x1 = x[m1]; y1 = y[m1]; x2 = x[navt]; y2 = y[navt];
                        kx = x2 - x1; ky = y2 - y1;
                        d = Math.Atan2(ky, kx);
                        if (d < 0)
                            d = d + 2.0 * pi;
                        k3 = (m1 + navt) / 2;
                        kit = kit + 1;
                        if (kit > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                            kit = 0;
                            return;
                        }
                        xit[kit] = x[k3]; yit[kit] = y[k3]; az[kit] = d;
                        m1 = navt + k5; navt = m1 + k4;
                        if (m1 < k && navt > k) navt = k;

                        if (m1 >= k && navt > k)
                            break;
                    }    //цикл по точкам
                }    // условные знаки заданного размера

                // Windows alternate between 20 and 10 vertices, with gaps of 4, and p20 tracks the
                // last length. For k = 60 the windows are 0–20, 24–34 and 38–58, giving symbols at
                // 10, 29 and 48; the next start, 62, ends the loop.
                if (iStyle == 12)    //titul -точки
                {
                    k3 = 20; k5 = 4; p20 = 20;
                    m1 = 0; navt = k3 + m1;
                    if (navt > k) navt = k;
                    for (k2 = 0; k2 <= k; k2++)
                    {
                        x1 = x[m1]; y1 = y[m1]; x2 = x[navt]; y2 = y[navt];
                        kx = x2 - x1; ky = y2 - y1;
                        d = Math.Atan2(ky, kx);
                        if (d < 0)
                            d = d + 2.0 * pi;
                        k4 = (m1 + navt) / 2;
                        kit = kit + 1;
                        if (kit > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                            kit = 0;
                            return;
                        }
                        xit[kit] = x[k4]; yit[kit] = y[k4]; az[kit] = d;
                        if (p20 == 20) k3 = 10;
                        if (p20 == 10) k3 = 20;
                        m1 = navt + k5; navt = m1 + k3; p20 = k3;
                        if (m1 < k && navt > k) navt = k;
                        if (m1 >= k && navt > k)
                            break;
                    }    // цикл по точкам
                }     //titul -точки

                // Windows of 20 vertices are separated by a doubled gap of 8, giving windows 0–20,
                // 28–48, 56 to k, and so on.
                if (iStyle == 13)    //bron- точки
                {
                    k3 = 20; k5 = 4;
                    m1 = 0; navt = k3 + m1;
                    if (navt > k) navt = k;
                    for (k2 = 0; k2 <= k; k2++)
                    {
                        x1 = x[m1]; y1 = y[m1]; x2 = x[navt]; y2 = y[navt];
                        kx = x2 - x1; ky = y2 - y1;
                        d = Math.Atan2(ky, kx);
                        if (d < 0)
                            d = d + 2.0 * pi;
                        k4 = (m1 + navt) / 2;
                        kit = kit + 1;
                        if (kit > n)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                            kit = 0;
                            return;
                        }
                        xit[kit] = x[k4]; yit[kit] = y[k4]; az[kit] = d;
                        m1 = navt + k5; m1 = m1 + k5; navt = m1 + k3;
                        if (m1 < k && navt > k) navt = k;
                        if (m1 >= k && navt > k)
                            break;
                    }    //цикл по точкам
                }    //bron- точки
            }    //условные в определенном шаге смещения


            // Full-set mode. For nit 1, 9 and 10 there is one symbol at the midpoint of each
            // segment, oriented along it, so a line with k segments gets exactly k positions.
            if (rad <= 0.0)   //полный набор знаков
            {
                switch (nit)
                {    //заносим все точки
                    case 1:
                    case 9:
                    case 10:
                        for (k2 = 1; k2 <= k; k2++)
                        {
                            kx = x[k2] - x[k2 - 1]; ky = y[k2] - y[k2 - 1];
                            lt = Math.Sqrt(kx * kx + ky * ky);
                            d = Math.Atan2(ky, kx);
                            if (d < 0)
                                d = d + 2.0 * pi;
                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }
                            xit[kit] = (x[k2 - 1] + x[k2]) / 2.0; yit[kit] = (y[k2 - 1] + y[k2]) / 2.0; az[kit] = d;
                        }
                        return;   //заносим все точки
                    default:
                        break;
                }

                // In this mode each segment is handled on its own, with lt as its length and d as
                // its azimuth in [0, 2π).
                for (k2 = 1; k2 <= k; k2++)  //цикл по точкам
                {
                    kx = x[k2] - x[k2 - 1]; ky = y[k2] - y[k2 - 1];
                    lt = Math.Sqrt(kx * kx + ky * ky);
                    d = Math.Atan2(ky, kx);
                    if (d < 0)
                        d = d + 2.0 * pi;

                    // A segment no longer than r5 gets a single symbol at its midpoint. Longer
                    // segments are cut into pieces of length r5, the last one ending at the
                    // segment's end vertex, and each piece gets a symbol at its middle.
                    if (iStyle == 8 || iStyle == 9 || iStyle == 14)  //условные знаки через 8ми точки
                    {
                        x1 = x[k2 - 1]; y1 = y[k2 - 1]; delt = 0.0;
                        if (lt <= r5)
                        {
                            x2 = x[k2]; y2 = y[k2];
                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }
                            xit[kit] = (x1 + x2) / 2.0; yit[kit] = (y1 + y2) / 2.0; az[kit] = d;
                            continue;
                        } //конец короткой дистанции
                        // With r5 = 8 and s5 = 0, a 20-unit segment gives the pieces 0–8, 8–16 and
                        // 16–20, with symbols at 4, 12 and 18 along it.
                        do
                        {   //цикл отрисовки по шаблону (дистанция больше rad)
                            delt = delt + r5;
                            if (delt < lt)
                            {
                                x2 = x1 + r5 * Math.Cos(d); y2 = y1 + r5 * Math.Sin(d);
                            }

                            if (delt >= lt)
                            {
                                x2 = x[k2]; y2 = y[k2];
                            }
                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }
                            xit[kit] = (x1 + x2) / 2.0; yit[kit] = (y1 + y2) / 2.0; az[kit] = d;
                            x1 = x2 + s5 * Math.Cos(d); y1 = y2 + s5 * Math.Sin(d);
                            delt = delt + s5;

                        } while (delt < lt);   //цикл отрисовки по шаблону
                    }  //условные знаки через 8ми точки

                    // The same cutting as above, but each piece is followed by a gap of s5. For
                    // style 10 on a 20-unit segment, the pieces are 0–8, 9.1–17.1 and 18.2–20,
                    // with symbols at 4, 13.1 and 19.1.
                    if (iStyle == 10 || iStyle == 11)  //условные знаки с интервалом
                    {
                        x1 = x[k2 - 1]; y1 = y[k2 - 1]; delt = 0.0;
                        if (lt <= r5)
                        {
                            x2 = x[k2]; y2 = y[k2];
                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }
                            xit[kit] = (x1 + x2) / 2.0; yit[kit] = (y1 + y2) / 2.0; az[kit] = d;
                            continue;
                        } //конец короткой дистанции
                        do
                        {   //цикл отрисовки по шаблону (дистанция больше rad)
                            delt = delt + r5;
                            if (delt < lt)
                            {
                                x2 = x1 + r5 * Math.Cos(d); y2 = y1 + r5 * Math.Sin(d);
                            }

                            if (delt >= lt)
                            {
                                x2 = x[k2]; y2 = y[k2];
                            }
                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }
                            xit[kit] = (x1 + x2) / 2.0; yit[kit] = (y1 + y2) / 2.0; az[kit] = d;
                            x1 = x2 + s5 * Math.Cos(d); y1 = y2 + s5 * Math.Sin(d);
                            delt = delt + s5;

                        } while (delt < lt);   //цикл отрисовки по шаблону
                    }  //условные знаки с интервалом


                    // After each piece and its s5 gap, an extra d51 skip and another s5 gap
                    // follow, but only when the skip still ends inside the segment. For style 12
                    // on a 30-unit segment, the pieces are 0–8, 14–22 and 28–30, with symbols at
                    // 4, 18 and 29.
                    if (iStyle == 12 || iStyle == 13)   //условные знаки титул- бронетранспортеры
                    {
                        x1 = x[k2 - 1]; y1 = y[k2 - 1]; delt = 0.0;
                        if (lt <= r5)
                        {
                            x2 = x[k2]; y2 = y[k2];
                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }
                            xit[kit] = (x1 + x2) / 2.0; yit[kit] = (y1 + y2) / 2.0; az[kit] = d;
                            continue;
                        } //конец короткой дистанции
                        do
                        {   //цикл отрисовки по шаблону (дистанция больше rad)
                            delt = delt + r5;
                            if (delt < lt)
                            {
                                x2 = x1 + r5 * Math.Cos(d); y2 = y1 + r5 * Math.Sin(d);
                            }

                            if (delt >= lt)
                            {
                                x2 = x[k2]; y2 = y[k2];
                            }
                            kit = kit + 1;
                            if (kit > n)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array CoordItems");
                                kit = 0;
                                return;
                            }

                            xit[kit] = (x1 + x2) / 2.0; yit[kit] = (y1 + y2) / 2.0; az[kit] = d;
                            x1 = x2 + s5 * Math.Cos(d); y1 = y2 + s5 * Math.Sin(d);
                            delt = delt + s5;
                            // Stops once the piece and its gap reach the segment end, so no extra
                            // skip is added past it.
                            if (delt >= lt)      //проверка завершения
                                break;

                            delt = delt + d51;
                            if (delt < lt)
                            {
                                x2 = x1 + d51 * Math.Cos(d); y2 = y1 + d51 * Math.Sin(d);
                                x1 = x2 + s5 * Math.Cos(d); y1 = y2 + s5 * Math.Sin(d);
                                delt = delt + s5;
                            }
                        } while (delt < lt);   //цикл отрисовки по шаблону
                    }  //условные знаки титул- бронетранспортеры
                }   //цикл по точкам
            }     //полный набор знаков
        }

        #endregion

    }
}
