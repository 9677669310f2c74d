/*
 * Builds layer columns, as layer labels with thicknesses, at a point between two wells, and keeps
 * the binary files that hold layer polygons, water-bearing boundary lines and slope-facies
 * boundary lines. ProfWells reads the layer polygons saved for a well pair and crosses them with a
 * vertical line at the drilling point. It then turns the sorted crossings into layers. GeolDat
 * chooses, for one point, between a profile column built by Kolonka and a stored well record read
 * by LoadWell, by comparing two distances from SelSideTre. When KeepLoadWater and KeepBordSide
 * change a file, they delete it and write it again whole, with a leading count. Most arrays belong
 * to the caller and are used from index 1, with their counts returned through out or ref
 * parameters.
 */
using System;

namespace MyProfile {
    public partial class MyClass {

        /// <summary>
        /// Расчет разреза по скважине, который был добурен до нужной глубины или основания пласта
        /// </summary>
        /// <param name="fPolyLayer">полигоны со свойствами слоев в скважинах</param>
        /// <param name="hMin">минимальная мощность (округление)</param>
        /// <param name="sNam1">имя левой скважины</param>
        /// <param name="x1Well">координата Х левой скважины</param>
        /// <param name="y1Well">координата Y левой скважины</param>
        /// <param name="sNam2">имя правой скважины</param>
        /// <param name="x2Well">координата Х правой скважины</param>
        /// <param name="y2Well">координата Y правой скважины</param>
        /// <param name="xTop">координата Х точки бурения</param>
        /// <param name="yTop">координата Y точки бурения</param>
        /// <param name="nLab">номер разреза</param>
        /// <param name="xLab">координата Х стратотипа/полигона</param>
        /// <param name="yLab">координата Y стратотипа/полигона</param>
        /// <param name="sPoly">отметка кровли слоя в полигоне</param>
        /// <param name="kPoly1">начальный номер вершины полигона слоя со свойствами</param>
        /// <param name="kPoly2">конечный номер вершины полигона слоя со свойствами</param>
        /// <param name="xPol">координата Х вершины полигона слоя со свойствами</param>
        /// <param name="yPol">координата Y вершины полигона слоя со свойствами</param>
        /// <param name="zWell">глубина добуривания</param>
        /// <param name="kLayer">число построенных слоев в разрезе</param>
        /// <param name="nLayer">номер слоя</param>
        /// <param name="hLayer">мощность слоя</param>
        /// <param name="xr">временная переменная</param>
        /// <param name="yr">временная переменная</param>
        /// <param name="nd">номер разреза пересекающего слои</param>
        /// <param name="yd">координата дальности минимума разреза</param>
        /// <param name="zd">координата высоты минимума разреза</param>
        /// <param name="kq">переменная связанная с числом слоев разреза</param>
        /// <param name="nq">номер слоя</param>
        /// <param name="yq">координата дальности точки пересечения</param>
        /// <param name="zq">координата высоты точки пересечения</param>
        public void ProfWells(string fPolyLayer, double hMin, string sNam1, double x1Well, double y1Well,
           string sNam2, double x2Well, double y2Well, double xTop, double yTop, int[] nLab, double[] xLab, double[] yLab,
           double[] sPoly, int[] kPoly1, int[] kPoly2, double[] xPol, double[] yPol, out double zWell,
           out int kLayer, int[] nLayer, double[] hLayer, double[] xr, double[] yr, int[] nd, double[] yd, double[] zd, out int kq, int[] nq, double[] yq, double[] zq) {
            int iParam = 0, jParam = 0, k, kk, i1, i2, ii, jj;
            string name1, name2;
            int kL = 0, kR = 0;
            // AA and BB hold one polygon's crossings from index 1: AA the polygon label, BB the
            // crossing height. At most 29 crossings per polygon fit in these arrays.
            int[] AA;
            AA = new int[30];
            double[] BB;
            BB = new double[30];
            int LL, d, e;

            // The outputs start at zero. A missing file, or a file with no record for this pair,
            // returns kLayer = 0, zWell = 0 and kq = 0.
            kLayer = 0;
            zWell = 0;
            name1 = "";
            name2 = "";
            double x1, y1, x2, y2, h, hTop;
            kq = 0;
            double xmax, xmin, ymax, ymin, p, scale, S = 0;
            double xx, yy, xx1, yy1, xx2, yy2;
            // hTop is the distance from the left well to the drilling point, and h is the well
            // spacing. Example: left well (0,0), right well (30,40) and drill point (6,8) give
            // hTop = 10 and h = 50.
            x1 = xTop - x1Well; y1 = yTop - y1Well;
            hTop = Math.Sqrt(x1 * x1 + y1 * y1);
            x1 = x2Well - x1Well; y1 = y2Well - y1Well;
            h = Math.Sqrt(x1 * x1 + y1 * y1);
            iParam = 0;
            // If the file is absent, nothing is read and the zero outputs stand.
            if (System.IO.File.Exists(fPolyLayer) == true) {     // Файл с полигонами слоев в скважинах
                System.IO.FileStream fileStream = new System.IO.FileStream(fPolyLayer, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
                try {
                    // The file holds a record count. Each record then holds two well names and a
                    // polygon count kR, and each polygon has its label, label point, vertex index
                    // range and the vertices in that range.
                    kL = reader.ReadInt32();
                    for (k = 1; k <= kL; k++) {
                        name1 = reader.ReadString(); name2 = reader.ReadString();
                        kR = reader.ReadInt32();
                        for (kk = 1; kk <= kR; kk++) {
                            // Every record is read in full, even when its names do not match, so
                            // that the reader reaches the next record. nLab, xLab, yLab, kPoly1,
                            // kPoly2 and the vertex arrays are overwritten by each record in turn.
                            nLab[kk] = reader.ReadInt32();
                            xLab[kk] = reader.ReadDouble(); yLab[kk] = reader.ReadDouble();
                            kPoly1[kk] = reader.ReadInt32(); kPoly2[kk] = reader.ReadInt32();
                            i1 = kPoly1[kk]; i2 = kPoly2[kk];
                            // The vertex ranges come from the file, so xPol and yPol must reach
                            // the highest kPoly2 stored.
                            for (ii = i1; ii <= i2; ii++) {
                                xPol[ii] = reader.ReadDouble(); yPol[ii] = reader.ReadDouble();
                            }
                        }
                        // jParam marks a record stored in the same left-right order as sNam1 and
                        // sNam2, and jj marks one stored in reverse order.
                        jParam = 0; jj = 0;
// Определяем расположение полигона слоя в скважинах на создаваемой стратиграфии
                        if (sNam1 == name1 && sNam2 == name2) {
                            jParam = jParam + 1;
                        }
                        else if (sNam2 == name1 && sNam1 == name2) {
                            // A reversed record is measured from the right well, so hTop becomes
                            // the distance from the drill point to that well. With the example
                            // above, this is sqrt(24² + 32²) = 40.
                            x1 = xTop - x2Well; y1 = yTop - y2Well;
                            hTop = Math.Sqrt(x1 * x1 + y1 * y1);
                            jj = jj + 1;
                        }
                        // Only the first matching record is processed, because the break at the
                        // end of this block ends the record loop.
                        if (jParam != 0 || jj != 0) {     // Прочли в нужном направлении
                            iParam++;
                            // h is recomputed from the same coordinates, so it keeps the value it
                            // had before the loop.
                            x1 = x2Well - x1Well; y1 = y2Well - y1Well;
                            h = Math.Sqrt(x1 * x1 + y1 * y1);
                            // The bounding box covers every vertex of every polygon in the record,
                            // and only its x span is used below.
                            xmin = 9.9999999E+6; xmax = -9.9999999E+6; ymin = 9.9999999E+6; ymax = -9.9999999E+6;
                            int i, j;
                            for (i = 1; i <= kR; i++) {    // Поиск габаритов полигона слоя в скважине
                                i1 = kPoly1[i]; i2 = kPoly2[i];
                                for (j = i1; j <= i2; j++) {
                                    if (xPol[j] < xmin) xmin = xPol[j];
                                    if (xPol[j] > xmax) xmax = xPol[j];
                                    if (yPol[j] < ymin) ymin = yPol[j];
                                    if (yPol[j] > ymax) ymax = yPol[j];
                                }
                            }
                            // scale maps the polygons' x span onto the real well spacing. Example:
                            // vertices spanning x from 0 to 200 with h = 50 give scale = 0.25. A
                            // zero span divides by zero.
                            y2 = xmax - xmin;
                            scale = h / y2;
                            // LLL is a constant zero used to reset the counters.
                            int LLL = 0;
                            LL = LLL;
                            int kMax;
                            kq = LLL;
                            d = LLL;
                            // S collects the highest crossing over all polygons, which is the top
                            // of the column in this first pass.
                            S = -9.9999999E+6;
                            // In the first pass the vertices are used unscaled, so hTop is
                            // compared with the polygons' own x coordinates.
                            for (i = 1; i <= kR; i++) {   // Расчет для каждого полигона слоя в скважине
                                i1 = kPoly1[i]; i2 = kPoly2[i];
                                ymin = 9.9999999E+6; ymax = -9.9999999E+6;
                                // d ends as the last 0-based index in xr and yr, so the polygon
                                // has d + 1 vertices and d edges are tested.
                                d = -1;
                                for (j = i1; j <= i2; j++) {
                                    d = d + 1;
                                    xr[d] = xPol[j];
                                    yr[d] = yPol[j];
                                    if (yr[d] < ymin) ymin = yr[d];
                                    if (yr[d] > ymax) ymax = yr[d];
                                }
                                // The vertical segment reaches 0.5 beyond the polygon's y range at
                                // both ends.
                                ymin = ymin - 0.5;
                                ymax = ymax + 0.5;
                                // The segment is x = hTop from height ymin to ymax. TwoLine
                                // receives its ends as (y1, x1) and (y2, x2), where y1 and y2 hold
                                // hTop and x1, x2 hold the heights. LL restarts at zero for each
                                // polygon.
                                y1 = hTop; y2 = y1; x1 = ymin; x2 = ymax; LL = LLL;
                                // Each edge runs from vertex j - 1 to vertex j. The closing edge
                                // back to vertex 0 is tested only when the stored ring repeats its
                                // first vertex at the end.
                                for (j = 1; j <= d; j++) {
                                    xx1 = xr[j - 1];
                                    yy1 = yr[j - 1];
                                    xx2 = xr[j];
                                    yy2 = yr[j];
                                    kk = 1;
                                    BorderPointMerger.TwoLine(y1, x1, xx1, yy1, y2, x2, xx2, yy2, out xx, out yy, ref kk);
                                    // A crossing is counted when TwoLine returns any point other
                                    // than (0, 0), and its height yy is kept.
                                    if (xx != 0 || yy != 0) {
                                        LL = LL + 1;
                                        AA[LL] = nLab[i];
                                        BB[LL] = yy;
                                    }
                                }
                                // At least two crossings are needed to bound an interval inside
                                // the polygon.
                                if (LL >= 2) {
                                    // This exchange sort puts BB in descending order and moves the
                                    // labels in AA along with it. Example: BB = 3, 7, 5 becomes 7,
                                    // 5, 3.
                                    for (j = 1; j < LL; j++) {
                                        kk = j + 1;
                                        for (k = kk; k <= LL; k++) {
                                            if (BB[j] < BB[k]) {
                                                kMax = AA[j];
                                                p = BB[j];
                                                AA[j] = AA[k];
                                                BB[j] = BB[k];
                                                AA[k] = kMax;
                                                BB[k] = p;
                                            }
                                        }
                                    }
                                    for (j = 1; j <= LL; j++) {
                                        if (BB[j] > S) S = BB[j];
                                    }
                                    // Each pair of neighbouring crossings bounds an interval, and
                                    // in_out tests the interval's midpoint at hTop. An inside
                                    // interval is stored with the polygon label in nq, the
                                    // midpoint in yq and the lower crossing in zq. Example:
                                    // crossings 7 and 5 give p = 6, and if (hTop, 6) is inside, zq
                                    // gets 5.
                                    for (j = 2; j <= LL; j++) {
                                        p = 0.5 * (BB[j - 1] + BB[j]);
                                        kk = BorderPointMerger.in_out(d, ref xr, ref yr, y1, p);
                                        if (kk != 0) {
                                            kq = kq + 1;
                                            nq[kq] = AA[j];
                                            yq[kq] = p;
                                            zq[kq] = BB[j];
                                        }
                                    }
                                }
                            }
                            // The pieces from all polygons are sorted by midpoint, highest first,
                            // so the column reads from top to bottom.
                            if (kq > 1) {
                                for (j = 1; j < kq; j++) {
                                    kk = j + 1;
                                    for (k = kk; k <= kq; k++) {
                                        if (yq[j] < yq[k]) {
                                            kMax = nq[j];
                                            p = yq[j];
                                            y2 = zq[j];
                                            nq[j] = nq[k];
                                            yq[j] = yq[k];
                                            zq[j] = zq[k];
                                            nq[k] = kMax;
                                            yq[k] = p;
                                            zq[k] = y2;
                                        }
                                    }
                                }
                            }
                            //                  Округление пересечений слоев разреза
                            for (k = 1; k <= 2; k++) {
                                // The merge and compaction run twice, so a gap closed in the first
                                // round can expose another thin gap for the second round. A bottom
                                // lying within hMin above the next bottom is moved down to it.
                                for (j = 2; j <= kq; j++) {
                                    y2 = zq[j - 1] - zq[j];
                                    if (y2 <= hMin) zq[j - 1] = zq[j];
                                }
                                // Compaction keeps entry 1 and each entry lying at least 0.003
                                // below the one before it, and only nq and zq shift. Example with
                                // hMin = 0.5: bottoms 10, 9.8, 7 become 9.8, 9.8, 7 and then 9.8,
                                // 7, so the thin piece joins the piece above it.
                                LL = 1;
                                for (j = 2; j <= kq; j++) {
                                    y2 = zq[j - 1] - zq[j];
                                    if (!(y2 < 0.003)) {
                                        LL = LL + 1;
                                        nq[LL] = nq[j]; zq[LL] = zq[j];
                                    }
                                }
                                kq = LL;
                            }

                            // If the top piece is no thicker than hMin below S, it is dropped, and
                            // the next piece then starts at S.
                            y2 = Math.Abs(S - zq[1]);
                            if (y2 <= hMin) {
                                LL = 0;
                                for (j = 2; j <= kq; j++) {
                                    LL = LL + 1;
                                    nq[LL] = nq[j]; zq[LL] = zq[j];
                                }
                                kq = LL;
                            }
                            // The first layer runs from S down to the first bottom, and each later
                            // layer is the gap between consecutive bottoms.
                            kLayer = kLayer + 1;
                            nLayer[kLayer] = nq[1];
                            hLayer[kLayer] = S - zq[1];
                            if (kq > 1) {
                                for (j = 2; j <= kq; j++) {
                                    kLayer = kLayer + 1;
                                    nLayer[kLayer] = nq[j];
                                    hLayer[kLayer] = zq[j - 1] - zq[j];
                                }
                                // Neighbouring layers with the same label are joined: the upper
                                // one is marked 0 and its thickness is added to the lower one. A
                                // run of three equal labels ends as one layer with the summed
                                // thickness. Since 0 marks a removed entry, a layer labelled 0 is
                                // also dropped below.
                                for (j = 2; j <= kLayer; j++) {
                                    if (nLayer[j - 1] == nLayer[j]) {
                                        nLayer[j - 1] = 0;
                                        hLayer[j] = hLayer[j] + hLayer[j - 1];
                                    }
                                }
                                // Compaction copies labels from nq rather than nLayer. The two
                                // agree at every kept index, because nLayer was filled from nq
                                // with the same indices.
                                k = 0;
                                for (j = 1; j <= kLayer; j++) {
                                    if (nLayer[j] != 0) {
                                        k = k + 1;
                                        nLayer[k] = nq[j];
                                        hLayer[k] = hLayer[j];
                                    }
                                }
                                kLayer = k;
                            }
                            // kq, nq and zq now hold the first-pass column as labels and
                            // thicknesses instead of bottoms.
                            kq = kLayer;
                            for (j = 1; j <= kLayer; j++) {
                                nq[j] = nLayer[j]; zq[j] = hLayer[j];
                            }
                            // A bottom layer no thicker than hMin is added to the layer above it
                            // and removed.
                            if (zq[kq] <= hMin) {
                                zq[kq - 1] = zq[kq - 1] + zq[kq];
                                kq = kq - 1;
                            }

                            // yq[1] carries the first-pass top S out to the caller.
                            yq[1] = S;
                            // For the second pass, hWell is the smallest gap between h and any
                            // polygon's scaled right edge. Example: h = 50 and scaled maxima 45
                            // and 48 give hWell = 2.
                            double hWell = 999999.9;
                            for (i = 1; i <= kR; i++) {
                                i1 = kPoly1[i]; i2 = kPoly2[i];
                                d = -1;
                                xmin = 9.9999999E+6; xmax = -9.9999999E+6;
                                for (j = i1; j <= i2; j++) {
                                    d = d + 1;
                                    xr[d] = xPol[j] * scale;
                                    yr[d] = yPol[j];
                                    if (xr[d] < xmin) xmin = xr[d];
                                    if (xr[d] > xmax) xmax = xr[d];
                                }

                                x1 = Math.Abs(h - xmax);
                                if (x1 < hWell) hWell = x1;
                            }
                            // kLayer, e and zWell restart so the outputs describe only the second
                            // pass. zWell collects the highest crossing, as S did in the first
                            // pass.
                            kLayer = 0;
                            e = 0;
                            d = 0;
                            zWell = -9.9999999E+6;

                            for (i = 1; i <= kR; i++) {   // Расчет для каждого полигона слоя в скважине
                                i1 = kPoly1[i]; i2 = kPoly2[i];
                                xmin = 9.9999999E+6; xmax = -9.9999999E+6;
                                ymin = 9.9999999E+6; ymax = -9.9999999E+6;
                                d = -1;
                                for (j = i1; j <= i2; j++) {
                                    d = d + 1;
                                    xr[d] = xPol[j] * scale;
                                    yr[d] = yPol[j];
                                    if (xr[d] < xmin) xmin = xr[d];
                                    if (xr[d] > xmax) xmax = xr[d];
                                    if (yr[d] < ymin) ymin = yr[d];
                                    if (yr[d] > ymax) ymax = yr[d];
                                }
                                ymin = ymin - 0.5;
                                ymax = ymax + 0.5;
                                double xPol2;
                                // Each polygon is stretched from x = 0 by the factor 1 + hWell /
                                // xmax, using its own xmax, which moves its right edge out by
                                // exactly hWell. Example: hWell = 2 moves an edge at 48 to 50 and
                                // an edge at 45 to 47. A zero xmax divides by zero.
                                xPol2 = hWell / xmax;
                                for (j = 0; j <= d; j++) {
                                    xr[j] = xr[j] + xr[j] * xPol2;
                                }
                                // From here the first pass is repeated on the stretched vertices,
                                // with results in nd, yd, zd and count e in place of nq, yq, zq
                                // and kq.
                                y1 = hTop; y2 = y1; x1 = ymin; x2 = ymax; LL = LLL;
                                for (j = 1; j <= d; j++) {
                                    xx1 = xr[j - 1];
                                    yy1 = yr[j - 1];
                                    xx2 = xr[j];
                                    yy2 = yr[j];
                                    kk = 1;
                                    BorderPointMerger.TwoLine(y1, x1, xx1, yy1, y2, x2, xx2, yy2, out xx, out yy, ref kk);
                                    if (xx != 0 || yy != 0) {
                                        LL = LL + 1;
                                        AA[LL] = nLab[i];
                                        BB[LL] = yy;
                                    }
                                }
                                if (LL >= 2) {
                                    for (j = 1; j < LL; j++) {
                                        kk = j + 1;
                                        for (k = kk; k <= LL; k++) {
                                            if (BB[j] < BB[k]) {
                                                kMax = AA[j];
                                                p = BB[j];
                                                AA[j] = AA[k];
                                                BB[j] = BB[k];
                                                AA[k] = kMax;
                                                BB[k] = p;
                                            }
                                        }
                                    }
                                    for (j = 1; j <= LL; j++) {
                                        if (BB[j] > zWell) zWell = BB[j];
                                    }
                                    // Midpoints are tested with in_out against the stretched
                                    // polygon, and each inside interval is kept with its label and
                                    // lower crossing.
                                    for (j = 2; j <= LL; j++) {
                                        p = 0.5 * (BB[j - 1] + BB[j]);
                                        kk = BorderPointMerger.in_out(d, ref xr, ref yr, y1, p);
                                        if (kk != 0) {
                                            e = e + 1;
                                            nd[e] = AA[j];
                                            yd[e] = p;
                                            zd[e] = BB[j];
                                        }
                                    }
                                }
                            }
                            // The pieces are sorted by midpoint, highest first.
                            if (e > 1) {
                                for (j = 1; j < e; j++) {
                                    kk = j + 1;
                                    for (k = kk; k <= e; k++) {
                                        if (yd[j] < yd[k]) {
                                            kMax = nd[j];
                                            p = yd[j];
                                            y2 = zd[j];
                                            nd[j] = nd[k];
                                            yd[j] = yd[k];
                                            zd[j] = zd[k];
                                            nd[k] = kMax;
                                            yd[k] = p;
                                            zd[k] = y2;
                                        }
                                    }
                                }
                            }
                            //                  Округление пересечений слоев разреза
                            for (k = 1; k <= 2; k++) {
                                // This is the same two-round thin-gap merge and compaction as in
                                // the first pass, using hMin and 0.003.
                                for (j = 2; j <= e; j++) {
                                    y2 = zd[j - 1] - zd[j];
                                    if (y2 <= hMin) zd[j - 1] = zd[j];
                                }
                                LL = 1;
                                for (j = 2; j <= e; j++) {
                                    y2 = zd[j - 1] - zd[j];
                                    if (!(y2 < 0.003)) {
                                        LL = LL + 1;
                                        nd[LL] = nd[j]; zd[LL] = zd[j];
                                    }
                                }
                                e = LL;
                            }
                            // A top piece within hMin of zWell is dropped, so the next piece
                            // starts at zWell.
                            y2 = Math.Abs(zWell - zd[1]);
                            if (y2 <= hMin) {
                                LL = 0;
                                for (j = 2; j <= e; j++) {
                                    LL = LL + 1;
                                    nd[LL] = nd[j]; zd[LL] = zd[j];
                                }
                                e = LL;
                            }
                            // The final outputs are nLayer and hLayer, holding labels and
                            // thicknesses from zWell downward. Same-label neighbours are joined,
                            // as in the first pass.
                            kLayer = kLayer + 1;
                            nLayer[kLayer] = nd[1];
                            hLayer[kLayer] = zWell - zd[1];
                            if (e > 1) {
                                for (j = 2; j <= e; j++) {
                                    kLayer = kLayer + 1;
                                    nLayer[kLayer] = nd[j];
                                    hLayer[kLayer] = zd[j - 1] - zd[j];
                                }
                                for (j = 2; j <= kLayer; j++) {
                                    if (nLayer[j - 1] == nLayer[j]) {
                                        nLayer[j - 1] = 0;
                                        hLayer[j] = hLayer[j] + hLayer[j - 1];
                                    }
                                }
                                // Labels come from nd, which matches nLayer at every kept index.
                                k = 0;
                                for (j = 1; j <= kLayer; j++) {
                                    if (nLayer[j] != 0) {
                                        k = k + 1;
                                        nLayer[k] = nd[j];
                                        hLayer[k] = hLayer[j];
                                    }
                                }
                                kLayer = k;
                            }
                            // This ends the record loop after the first record that matched the
                            // pair in either direction.
                            if (iParam > 0) break;
                        }
                    }
                }
                catch (Exception) {
                    // A read error, including a file shorter than its counts claim, ends reading,
                    // and the outputs keep whatever was filled before it.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally {
                    // Both objects are closed whether reading finished or failed.
                    fileStream.Close(); reader.Close();
                }
            }
        }

        // Выбор скважины или разреза для построения одного слоя модели
        public void GeolDat(string fPolyLayer, string fileWell, double xx, double yy, int kTriang, double[] xTre, double[] yTre, double[] zTre,
            int kWellTre, string[] sWellTre, double[] xWellTre, double[] yWellTre, int[] nWork1, double[] xWork1, double[] yWork1,
            int[] nDop1, int[] nDop2, double[] xWork2, double[] yWork2, double[] rWork, int[] nLayer, double[] hLayer, double[] xDop, double[] yDop, double[] xAdd,
            string[] listWell, double[] xHole, double[] yHole, double[] zHole, double hMin,
            out double zz, out double dw, out int kAdd, int[] nParc, double[] yAdd) {
            string name1, name2, nameKu1 = "", nameKu2;
            double rr, S1, x1, y1;
            double x1Well, y1Well, x2Well, y2Well, rWell, xPnt, yPnt, xFirst, yFirst, xSecond, ySecond;
            int kR, iParam, i1, ii;
            // x1 and y1 are reused: the triangle loop leaves the last offset in them, and they are
            // then passed by ref to LoadWell.
            x1 = y1 = 0;
            kAdd = 0;
            zz = dw = 0;

            // rr starts above any expected distance, so the first triangle point closer than that
            // is taken.
            rr = 9.9999999E+6;                               // Начальное минимальное расстояние
// Поиск координат поверхности земли из уже созданных на поверхности треугольников
            int i;
            // zz takes the height of the closest triangle point, with triangles counted from 1. A
            // strict comparison keeps the earlier point on ties, and with kTriang = 0 zz stays 0.
            for (i = 1; i <= kTriang; i++) {   // Пoиск ближайшей поверхности коры выветривания      
                x1 = xTre[i] - xx; y1 = yTre[i] - yy;
                S1 = Math.Sqrt(x1 * x1 + y1 * y1);
                if (rr > S1) {
                    rr = S1; zz = zTre[i];
                }
            }           // <--по i
                        // Поиск ближайшей траншеи
            SelSideTre(xx, yy, kWellTre, sWellTre, xWellTre, yWellTre,
                out name1, out x1Well, out y1Well, out name2, out x2Well, out y2Well, out rr, out nameKu2, out rWell);

// Проверка, расчет для скважины или профиля
            if (rr < rWell) {                           // Профиль
                // The profile branch runs when rr from SelSideTre is below rWell, and a tie goes
                // to the well branch, so one of the two branches runs for ordinary numbers.
                // LoadPolyLayer loads the polygons stored for the pair name1, name2 and reports
                // iParam.
                LoadPolyLayer(fPolyLayer, name1, name2, out kR, nWork1, xWork1, yWork1, nDop1, nDop2, xWork2, yWork2, out iParam);
                // DistPnt gives the point xPnt, yPnt on the line between the wells, which is where
                // the column is built. rr is overwritten here.
                BorderPointMerger.DistPnt(xx, yy, x1Well, y1Well, x2Well, y2Well, out rr, out i1, out xPnt, out yPnt);

                xFirst = x1Well; yFirst = y1Well; xSecond = x2Well; ySecond = y2Well;        // Левая скважина первая
                if (iParam > 0) {                      // Правая скважина первая
                    xFirst = x2Well; yFirst = y2Well; xSecond = x1Well; ySecond = y1Well;
                }

                int kkk = 0;
                // Kolonka builds the column at the projected point. zz is an out parameter, so the
                // triangle height found above is replaced in this branch.
                Kolonka(xPnt, yPnt, hMin, xFirst, yFirst, xSecond, ySecond, kR, nWork1, xWork1, yWork1, rWork, nDop1, nDop2, xWork2, yWork2,
                    out ii, nLayer, hLayer, out zz, xDop, yDop, nParc, xAdd, yAdd);
                // The column is copied into nParc and yAdd, which both branches fill, with kAdd as
                // the count.
                kAdd = ii;
                for (kkk = 1; kkk <= ii; kkk++) {
                    nParc[kkk] = nLayer[kkk];
                    yAdd[kkk] = hLayer[kkk];
                }
            }           // <-- профиль

            if (rWell <= rr) {                                   // Скважина
                // The well branch reads the record named nameKu2 from fileWell. zz, dw and kAdd
                // pass by ref, so the triangle height stays if LoadWell leaves zz unchanged.
                LoadWell(fileWell, nameKu2, out i1, listWell, xHole, yHole, zHole, ref nameKu1, ref x1, ref y1, ref zz, ref dw, ref kAdd, nParc, yAdd);
            }
        }           // <--GeolDat

        /// <summary>
        /// Запись или считывание ограничивающих линий и точек для беспорядочных водоносных слоев 
        /// </summary>
        /// <param name="fWaterFix">файл с фиксированными ограничивающими линиями и точками водоносного слоя </param>
        /// <param name="iParam">=0 запись ограничивающих линий и точек беспорядочного водоносного слоя, =1 перезапись линий с сохранением точек из файла, =2 считывание файла, =3 удаление всех линий</param>
        /// <param name="kFake"> количество точек ограничивающих беспорядочный водоносный слой</param>
        /// <param name="xFake">координаты Х фиксированных точек ограничивающих беспорядочный водоносный слой</param>
        /// <param name="zFake">координаты Z фиксированных точек ограничивающих беспорядочный водоносный слой</param>
        /// <param name="dFake">мощности периодического водоносного слоя выше точек xFake, zFake</param>
        /// <param name="kWaterLine">число линий беспорядочных водоносных слоев</param>
        /// <param name="kWat1">начальный номер связки точек обрезающая беспорядочный водоносный слой</param>
        /// <param name="kWat2">конечный номер связки точек обрезающая беспорядочный водоносный слой</param>
        /// <param name="xWaterLine">Х координата точек ограничивающих беспорядочный водоносный слой</param>
        /// <param name="yWaterLine"> Y координата точек ограничивающих беспорядочный водоносный слой</param>
        /// <param name="kWat">число точек в связке в беспорядочном водоносном слое</param>
        public void KeepLoadWater(string fWaterFix, int iParam, int kFake, double[] xFake,
            double[] zFake, double[] dFake, ref int kWaterLine, int[] kWat1, int[] kWat2, double[] xWaterLine,
            double[] yWaterLine, int[] kWat) {
            int i1, i2, i;
            // iParam = 0 rebuilds the lines from the fixed points and rewrites the whole file.
            if (iParam == 0) {    // Запись новых данных или перезапись по старому имени
                kWaterLine = 0;
                int jj = 0, kk = 0;
                // Формирование линий беспорядочных водоносных слоев
                if (kFake > 1) {
                    // Each neighbouring pair of fixed points gives one two-point line. A point
                    // with positive dFake contributes its roof z - d, and a point with dFake = 0
                    // contributes z itself. A pair where both are 0, or where either is negative,
                    // gives no line. Example: z = 10, 8 with d = 2, 0 gives the line (x1, 8) to
                    // (x2, 8).
                    for (i = 2; i <= kFake; i++) {
                        if (dFake[i - 1] > 0 && dFake[i] > 0) {    //  Прочли два кровли беспорядочного водоносного слоя
                            // jj runs over all stored points, so the lines lie one after another
                            // in xWaterLine and yWaterLine.
                            jj = jj + 1;
                            xWaterLine[jj] = xFake[i - 1]; yWaterLine[jj] = zFake[i - 1] - dFake[i - 1];
                            jj = jj + 1;
                            xWaterLine[jj] = xFake[i]; yWaterLine[jj] = zFake[i] - dFake[i];
                            kk = 2; kWaterLine = kWaterLine + 1; kWat[kWaterLine] = kk;
                        }
                        if (dFake[i - 1] > 0 && dFake[i] == 0) {  // Прочли кровля и подошву беспорядочного водоносного слоя
                            jj = jj + 1;
                            xWaterLine[jj] = xFake[i - 1]; yWaterLine[jj] = zFake[i - 1] - dFake[i - 1];
                            jj = jj + 1;
                            xWaterLine[jj] = xFake[i]; yWaterLine[jj] = zFake[i];
                            kk = 2; kWaterLine = kWaterLine + 1; kWat[kWaterLine] = kk;
                        }
                        if (dFake[i - 1] == 0 && dFake[i] > 0) {  // Прочли подошву и кровлю беспорядочного водоносного слоя
                            jj = jj + 1;
                            xWaterLine[jj] = xFake[i - 1]; yWaterLine[jj] = zFake[i - 1];
                            jj = jj + 1;
                            xWaterLine[jj] = xFake[i]; yWaterLine[jj] = zFake[i] - dFake[i];
                            kk = 2; kWaterLine = kWaterLine + 1; kWat[kWaterLine] = kk;
                        }
                    }
                }             //  Конец формирования линий беспорядочных водоносных слоев
                              // Обработка данных
                if (kWaterLine > 0) {
                    // kWat1 and kWat2 turn the per-line point counts into index ranges. Example:
                    // three lines of 2 points get the ranges 1..2, 3..4 and 5..6.
                    kWat1[1] = 1; kWat2[1] = kWat[1];
                    if (kWaterLine > 1) {
                        for (i = 2; i <= kWaterLine; i++) {
                            kWat1[i] = kWat2[i - 1] + 1;
                            kWat2[i] = kWat2[i - 1] + kWat[i];
                        }
                    }
                }
                // The old file is deleted first so that CreateNew can succeed.
                if (System.IO.File.Exists(fWaterFix) == true) {
                    System.IO.File.Delete(fWaterFix);
                }
                System.IO.FileStream fileStream = new System.IO.FileStream(fWaterFix, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream);
                // The file holds kFake, then x, z and d for each fixed point, then kWaterLine, and
                // for each line its range followed by the points in that range.
                writer.Write(kFake);
                if (kFake > 0) {
                    for (int k = 1; k <= kFake; k++) {
                        writer.Write(xFake[k]); writer.Write(zFake[k]); writer.Write(dFake[k]);
                    }
                }
                writer.Write(kWaterLine);                           // Записываем ограничивающие линии беспорядочного водоносного слоя
                if (kWaterLine > 0) {
                    for (int k = 1; k <= kWaterLine; k++) {
                        writer.Write(kWat1[k]); writer.Write(kWat2[k]);
                        i1 = kWat1[k]; i2 = kWat2[k];
                        for (int j = i1; j <= i2; j++) {
                            writer.Write(xWaterLine[j]); writer.Write(yWaterLine[j]);
                        }
                    }
                }
                fileStream.Close(); writer.Close();
            }                         // <-- iParam = 0
            // iParam = 1 needs an existing file and at least one line from the caller. It rereads
            // the fixed points from the file into xFake, zFake and dFake, then rewrites the file
            // with those points and the caller's current lines.
            if (iParam == 1 && System.IO.File.Exists(fWaterFix) == true && kWaterLine > 0) {   //Новое считывание и перезапись старых
                System.IO.FileStream fileStream = new System.IO.FileStream(fWaterFix, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
                try {
                    // kFake is a value parameter, so the count read here drives only this call,
                    // and the caller sees the points through the arrays.
                    kFake = reader.ReadInt32();
                    if (kFake > 0) {
                        for (int k = 1; k <= kFake; k++) {
                            xFake[k] = reader.ReadDouble(); zFake[k] = reader.ReadDouble(); dFake[k] = reader.ReadDouble();
                        }
                    }
                }
                catch (Exception) {
                    // After a read error, the points read so far are kept and the file is still
                    // rewritten below.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally {
                    fileStream.Close(); reader.Close();
                }
                if (System.IO.File.Exists(fWaterFix) == true) {
                    System.IO.File.Delete(fWaterFix);
                }
                System.IO.FileStream fileStream1 = new System.IO.FileStream(fWaterFix, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream1);
                writer.Write(kFake);
                if (kFake > 0) {
                    for (int k = 1; k <= kFake; k++) {
                        writer.Write(xFake[k]); writer.Write(zFake[k]); writer.Write(dFake[k]);
                    }
                }
                writer.Write(kWaterLine);                           // Записываем ограничивающие линии беспорядочного водоносного слоя
                if (kWaterLine > 0) {
                    for (int k = 1; k <= kWaterLine; k++) {
                        writer.Write(kWat1[k]); writer.Write(kWat2[k]);
                        i1 = kWat1[k]; i2 = kWat2[k];
                        for (int j = i1; j <= i2; j++) {
                            writer.Write(xWaterLine[j]); writer.Write(yWaterLine[j]);
                        }
                    }
                }
                fileStream1.Close(); writer.Close();

            }             
            // iParam = 2 only reads. kWaterLine is cleared first so that a missing file reports no
            // lines.
            if (iParam == 2) {
                kWaterLine = 0;
                if (System.IO.File.Exists(fWaterFix) == true) {
                    System.IO.FileStream fileStream = new System.IO.FileStream(fWaterFix, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
                    try {

                        kFake = reader.ReadInt32();
                        if (kFake > 0) {
                            for (int k = 1; k <= kFake; k++) {
                                xFake[k] = reader.ReadDouble(); zFake[k] = reader.ReadDouble(); dFake[k] = reader.ReadDouble();
                            }
                        }
                        // The line ranges read from the file are used directly as array indices,
                        // so the arrays must reach the highest kWat2 stored.
                        kWaterLine = reader.ReadInt32();
                        if (kWaterLine > 0) {
                            for (int k = 1; k <= kWaterLine; k++) {
                                kWat1[k] = reader.ReadInt32(); kWat2[k] = reader.ReadInt32();
                                i1 = kWat1[k]; i2 = kWat2[k];
                                for (int j = i1; j <= i2; j++) {
                                    xWaterLine[j] = reader.ReadDouble();
                                    yWaterLine[j] = reader.ReadDouble();
                                }
                            }
                        }
                    }
                    catch (Exception) {
                        // A read error keeps the counts and points read before it.
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally {
                        fileStream.Close(); reader.Close();
                    }
                }
            }        // <-- iParam = 2

            // iParam = 3 keeps the fixed points and writes the file back with zero lines. It acts
            // only when the file exists and the caller's kWaterLine is positive. Reading here has
            // no try block, so a read error reaches the caller.
            if (iParam == 3 && System.IO.File.Exists(fWaterFix) == true && kWaterLine > 0) {   // Удаление всех ограничивающих линий беспорядочного водоносного слоя
                System.IO.FileStream fileStream = new System.IO.FileStream(fWaterFix, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
                kFake = reader.ReadInt32();
                if (kFake > 0) {
                    for (i = 1; i <= kFake; i++) {
                        xFake[i] = reader.ReadDouble(); zFake[i] = reader.ReadDouble(); dFake[i] = reader.ReadDouble();
                    }
                }
                reader.Close(); fileStream.Close();
                if (System.IO.File.Exists(fWaterFix) == true) {
                    System.IO.File.Delete(fWaterFix);
                }
                System.IO.FileStream fileStream1 = new System.IO.FileStream(fWaterFix, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream1);
                writer.Write(kFake);
                if (kFake > 0) {
                    for (i = 1; i <= kFake; i++) {
                        writer.Write(xFake[i]); writer.Write(zFake[i]); writer.Write(dFake[i]);
                    }
                }
                // kWaterLine is a ref parameter, so the caller also sees zero lines.
                kWaterLine = 0;
                writer.Write(kWaterLine);
                writer.Close(); fileStream1.Close();
            }                      // iParam = 3 - удаление всех ограничивающих линий беспорядочных водоносных слоев
        }

        /// <summary>
        /// Запись границ Склоновых фаций для разреза между двумя скважинами
        /// </summary>
        public void KeepBordSide(string fBordSide, string fileAdd, string sName1, string sName2, ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine,
            double[] xr, double[] yr, int[] kr1, int[] kr2) {
            int i1, i2, kk, jj, kr;
            string nameS1, nameS2;
            int iParam = 0;
            // fBordSide holds a record count, then for each record two well names, a line count,
            // and for each line its index range and points. With no file, a file with this pair as
            // its single record is written and the method returns.
            if (System.IO.File.Exists(fBordSide) == false) {                        // Перый раз записываем в файл
                iParam = 1;
                System.IO.FileStream fileStream = new System.IO.FileStream(fBordSide, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream);
                writer.Write(iParam);
                for (int j = 1; j <= iParam; j++) {
                    writer.Write(sName1); writer.Write(sName2);
                    writer.Write(kLineSide);
                    if (kLineSide > 0) {
                        for (int k = 1; k <= kLineSide; k++) {
                            writer.Write(kSide1[k]); writer.Write(kSide2[k]);
                            i1 = kSide1[k]; i2 = kSide2[k];
                            for (int ii = i1; ii <= i2; ii++) {
                                writer.Write(xSideLine[ii]); writer.Write(ySideLine[ii]);
                            }
                        }
                    }
                }
                fileStream.Close(); writer.Close();
                return;
            }           // <--Пишем в пустой файл граничные линии Склоновых фаций
            // Otherwise the file is rebuilt through fileAdd: records for other pairs are copied,
            // this pair's record is appended last, and the result is copied back over fBordSide.
            if (System.IO.File.Exists(fBordSide) == true) { // Файл с записанными ранее ограничивающими линиями со Склоновыми фациями
                jj = 0; kk = 0;
                System.IO.FileStream fileStream = new System.IO.FileStream(fBordSide, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
// Открытие временного файла
                if (System.IO.File.Exists(fileAdd) == true) {
                    System.IO.File.Delete(fileAdd);
                }
                // fileAdd is deleted first so that CreateNew succeeds, and it is left on disk when
                // the method ends.
                System.IO.FileStream fileStreamAdd = new System.IO.FileStream(fileAdd, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter writerAdd = new System.IO.BinaryWriter(fileStreamAdd);

                iParam = reader.ReadInt32();
                for (int k = 1; k <= iParam; k++) {
                    nameS1 = reader.ReadString(); nameS2 = reader.ReadString();
                    // xr, yr, kr1 and kr2 are scratch buffers for each stored record, and its
                    // stored ranges index them directly.
                    kr = reader.ReadInt32();
                    if (kr > 0) {
                        for (int j = 1; j <= kr; j++) {
                            kr1[j] = reader.ReadInt32(); kr2[j] = reader.ReadInt32();
                            i1 = kr1[j]; i2 = kr2[j];
                            for (int ii = i1; ii <= i2; ii++) {
                                xr[ii] = reader.ReadDouble();
                                yr[ii] = reader.ReadDouble();
                            }
                        }
                    }
                    jj = 0;
// Комбинируем два варианта. Нужен или удален
                    if (sName1 == nameS1 && sName2 == nameS2) jj = jj + 1;
                    if (jj == 0 && sName2 == nameS1 && sName1 == nameS2) jj = jj + 1;
                    if (jj <= 0) {
                        kk = kk + 1;
                        writerAdd.Write(nameS1); writerAdd.Write(nameS2);
                        writerAdd.Write(kr);
                        if (kr > 0) {
                            for (int j = 1; j <= kr; j++) {
                                writerAdd.Write(kr1[j]); writerAdd.Write(kr2[j]);
                                i1 = kr1[j]; i2 = kr2[j];
                                for (int ii = i1; ii <= i2; ii++) {
                                    writerAdd.Write(xr[ii]); writerAdd.Write(yr[ii]);
                                }
                            }
                        }
                    }
                }             // <-- по k
              // Добавляем полигоны в конец файла
                kk = kk + 1;
                // The current record is written last from the caller's arrays, even when kLineSide
                // is 0.
                writerAdd.Write(sName1); writerAdd.Write(sName2);
                writerAdd.Write(kLineSide);
                if (kLineSide > 0) {
                    for (int k = 1; k <= kLineSide; k++) {
                        writerAdd.Write(kSide1[k]); writerAdd.Write(kSide2[k]);
                        i1 = kSide1[k]; i2 = kSide2[k];
                        for (int ii = i1; ii <= i2; ii++) {
                            writerAdd.Write(xSideLine[ii]); writerAdd.Write(ySideLine[ii]);
                        }
                    }
                }
                // All four objects are closed before fileAdd is reopened for reading and fBordSide
                // is replaced.
                fileStream.Close(); reader.Close(); fileStreamAdd.Close(); writerAdd.Close();
                // iParam now holds the record count of the new file.
                iParam = kk;
                // Открытие временного файла
                System.IO.FileStream fileStreamAdd1 = new System.IO.FileStream(fileAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader readerAdd = new System.IO.BinaryReader(fileStreamAdd1);
                // Удаление старого файла
                if (System.IO.File.Exists(fBordSide) == true) {
                    System.IO.File.Delete(fBordSide);
                }
                System.IO.FileStream fileStreamNew = new System.IO.FileStream(fBordSide, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter writerNew = new System.IO.BinaryWriter(fileStreamNew);
                writerNew.Write(iParam);
                // Считывание и запись нового файла
                for (int k = 1; k <= iParam; k++) {
                    sName1 = readerAdd.ReadString(); sName2 = readerAdd.ReadString();
                    writerNew.Write(sName1); writerNew.Write(sName2);
                    kLineSide = readerAdd.ReadInt32();
                    writerNew.Write(kLineSide);
                    if (kLineSide > 0) {
                        for (int j = 1; j <= kLineSide; j++) {
                            kSide1[j] = readerAdd.ReadInt32(); kSide2[j] = readerAdd.ReadInt32();
                            writerNew.Write(kSide1[j]); writerNew.Write(kSide2[j]);
                            i1 = kSide1[j]; i2 = kSide2[j];
                            for (int ii = i1; ii <= i2; ii++) {
                                xSideLine[ii] = readerAdd.ReadDouble(); ySideLine[ii] = readerAdd.ReadDouble();
                                writerNew.Write(xSideLine[ii]); writerNew.Write(ySideLine[ii]);
                            }
                        }
                    }
                }   // <-- по k
                fileStreamAdd1.Close(); readerAdd.Close(); fileStreamNew.Close(); writerNew.Close();
            }      //  <-- Файл с записанными ранее ограничивающими линиями со Склоновыми фациями
        }          //   <-- KeepBordSide

    }
}
