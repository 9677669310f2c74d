/*
 * Turns polylines into dash and dot patterns for drawing, builds a chain of triangles along a
 * cutting line inside a boundary polygon, prunes a triangle list, and finds where a segment
 * crosses triangle edges. Most arrays are filled and read from index 1 with a separate count. Each
 * triangle takes four consecutive entries, the fourth repeating the first vertex, and a count of
 * entries is four per triangle. A TwoLine result of (0,0) is read as no crossing. Two points
 * closer than 3e-3 are treated as the same point.
 */
using System;
using System.Windows.Forms;

namespace MyMining
{
    internal partial class MiningGeometry
    {
        /// <summary>
        /// Splits each segment of a polyline into drawable pieces for line style iStyle. Straight
        /// pieces are appended to the xPart1/yPart1 to xPart2/yPart2 arrays with width and colour,
        /// and single points to xPntPart/yPntPart with colour. Both counters are incremented before
        /// each write, so a call starting with kLinePart = 5 writes its first piece at index 6, and
        /// counts carry over between calls. Piece ends are rounded to whole window pixels, then
        /// converted back with WINtoXY using scaleToGeo. No index in the output arrays is
        /// bounds-checked.
        /// </summary>
        public static void FormLineStyle(
            int nColor, int iStyle, int iWid, int kr,
            double[] xr, double[] yr,
            double[] x, double[] y,
            double scaleWin, double xBegX, double yBegY,
            int xBegWin, int yBegWin,
            ref int kLinePart, double[] xPart1, double[] yPart1, double[] xPart2, double[] yPart2,
            int[] iLineWid, int[] nPenPart,
            ref int kPntPart, double[] xPntPart, double[] yPntPart, int[] nBruPnt, double scaleToGeo)
        {
            int xw1, yw1, xw2, yw2;
            int i;
            double xg1, yg1, wid, pix_len1, pix_len2, pix_durad;
            double len;
            double xx, yy;
            double x2, y2;
            double wx;
            double PI = 3.1415926;

            xx = yy = 0;

            xw1 = yw1 = xw2 = yw2 = 0;
            // Each doubleArray call can change arrSize, and the polyline is rejected with a
            // message when its last index kr is larger than the final value.
            int arrSize = 999999;
            doubleArray(xr, ref arrSize);
            doubleArray(yr, ref arrSize);
            doubleArray(x, ref arrSize);
            doubleArray(y, ref arrSize);
            if (kr > arrSize)
            {
                MessageBox.Show("Index array FormLineStyle");
                return;
            }

            // Styles above 7 produce nothing. Zero, negative or unknown styles still convert the
            // vertices into x and y but emit no pieces.
            if (iStyle > 7)
            {
                return;
            }

            // As the loops below use them, pix_len1 is the dash length, pix_len2 the gap length
            // and pix_durad the short dash of style 5, all in window pixels.
            StyleParameters(iStyle, out int a, out int b, out int c);
            pix_len1 = 1d * a;
            pix_len2 = 1d * b;
            pix_durad = 1d * c;
            i = kr;
            // The kr + 1 vertices are converted to window coordinates and overwrite x and y, which
            // serve only as scratch space here.
            for (int k = 0; k <= kr; k++)
            {
                XYtoWIN(xr[k], yr[k], scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xw1, out yw1);
                x[k] = xw1;
                y[k] = yw1;
            }

            // Every segment starts its pattern afresh, with wid set to 0, so dashes do not carry
            // over corners. A zero-length segment gives len = 0 and Atan2(0,0) = 0.
            for (int k = 1; k <= i; k++) // Полилинии состоит из kr отрезков
            {
                x2 = x[k] - x[k - 1];
                y2 = y[k] - y[k - 1];
                len = Math.Sqrt(x2 * x2 + y2 * y2);
                wx = Math.Atan2(y2, x2);
                // Only Cos and Sin of wx are used later, so shifting a negative angle into the
                // upper range keeps the same direction.
                if (wx < 0)
                {
                    wx += 2 * PI;
                }

                // The solid style emits each segment as one piece from its rounded start pixel to
                // its rounded end pixel.
                if (iStyle == 1)
                {
                    // Сплошная линия
                    xw1 = Convert.ToInt32(x[k - 1]);
                    yw1 = Convert.ToInt32(y[k - 1]);
                    xw2 = Convert.ToInt32(x[k]);
                    yw2 = Convert.ToInt32(y[k]);
                    WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                    kLinePart++;
                    xPart1[kLinePart] = x2;
                    yPart1[kLinePart] = y2;
                    WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                    xPart2[kLinePart] = x2;
                    yPart2[kLinePart] = y2;
                    iLineWid[kLinePart] = iWid;
                    nPenPart[kLinePart] = nColor;
                } // конец сплошной линии

                // Пунктир
                if (iStyle == 2)
                {
                    // Style 2 takes the same path as style 1 and emits the whole segment as one
                    // piece.
                    xw1 = Convert.ToInt32(x[k - 1]);
                    yw1 = Convert.ToInt32(y[k - 1]);
                    xw2 = Convert.ToInt32(x[k]);
                    yw2 = Convert.ToInt32(y[k]);
                    WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                    kLinePart++;
                    xPart1[kLinePart] = x2;
                    yPart1[kLinePart] = y2;
                    WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                    xPart2[kLinePart] = x2;
                    yPart2[kLinePart] = y2;
                    iLineWid[kLinePart] = iWid;
                    nPenPart[kLinePart] = nColor;
                } // конец пунктирной линии

                // Штриховая линия
                if (iStyle == 3 || iStyle == 4)
                {
                    // Styles 3 and 4 alternate a dash of pix_len1 with a gap of pix_len2. xx and
                    // yy hold the start of the current dash, and wid holds the distance covered
                    // along the segment.
                    xx = x[k - 1];
                    yy = y[k - 1];
                    wid = 0;
                    // Example: with len = 25, pix_len1 = 10 and pix_len2 = 5, the first dash
                    // covers 0 to 10 and the gap brings wid to 15. Then wid = 25 reaches len, so
                    // the last dash runs from 15 to the segment end.
                    do
                    {
                        wid += pix_len1;
                        // When the dash would reach or pass the end, it is cut at the exact
                        // segment end x[k], y[k] and the segment is finished.
                        if (wid >= len)
                        {
                            xg1 = x[k];
                            yg1 = y[k];
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                            break;
                        }
                        else
                        {
                            // A full dash runs pix_len1 along the segment direction from the
                            // current start.
                            xg1 = xx + pix_len1 * Math.Cos(wx);
                            yg1 = yy + pix_len1 * Math.Sin(wx);
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                        }

                        // When a gap reaches the segment end, no further dash is drawn, so the
                        // segment ends in a blank.
                        wid += pix_len2;
                        if (wid >= len)
                        {
                            break;
                        }

                        xx = xg1 + pix_len2 * Math.Cos(wx);
                        yy = yg1 + pix_len2 * Math.Sin(wx);
                    } while (wid < len);
                } // конец штриховой лини

                // Штриховая с тремя пунктами
                if (iStyle == 5)
                {
                    // Style 5 repeats a dash of pix_len1, a gap of pix_len2, a short dash of
                    // pix_durad and another gap of pix_len2. One cycle covers pix_len1 + 2 *
                    // pix_len2 + pix_durad.
                    xx = x[k - 1];
                    yy = y[k - 1];
                    wid = 0;
                    do
                    {
                        wid += pix_len1;
                        if (wid >= len)
                        {
                            xg1 = x[k];
                            yg1 = y[k];
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                            break;
                        }
                        else
                        {
                            xg1 = xx + pix_len1 * Math.Cos(wx);
                            yg1 = yy + pix_len1 * Math.Sin(wx);
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                        }

                        wid += pix_len2;
                        if (wid >= len)
                        {
                            break;
                        }

                        xx = xg1 + pix_len2 * Math.Cos(wx);
                        yy = yg1 + pix_len2 * Math.Sin(wx);
                        // The short dash starts after the first gap. Like the long dash, it is cut
                        // at the segment end when wid reaches len.
                        wid += pix_durad;
                        if (wid >= len)
                        {
                            xg1 = x[k];
                            yg1 = y[k];
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                            break;
                        }
                        else
                        {
                            // A full short dash runs pix_durad from the current start.
                            xg1 = xx + pix_durad * Math.Cos(wx);

                            yg1 = yy + pix_durad * Math.Sin(wx);
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                        }

                        wid += pix_len2;
                        if (wid >= len)
                        {
                            break;
                        }

                        xx = xg1 + pix_len2 * Math.Cos(wx);
                        yy = yg1 + pix_len2 * Math.Sin(wx);
                    } while (wid < len);
                } // Конец штриховой линии с тремя пунктами

                // Штрих-пунктир
                if (iStyle == 6)
                {
                    // Style 6 repeats a dash of pix_len1, a gap of pix_len2, a single point and
                    // another gap of pix_len2. One cycle covers pix_len1 + 2 * pix_len2.
                    xx = x[k - 1];
                    yy = y[k - 1];
                    wid = 0;
                    do
                    {
                        wid += pix_len1;
                        if (wid >= len)
                        {
                            xg1 = x[k];
                            yg1 = y[k];
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                            break;
                        }
                        else
                        {
                            xg1 = xx + pix_len1 * Math.Cos(wx);
                            yg1 = yy + pix_len1 * Math.Sin(wx);
                            xw1 = Convert.ToInt32(xx);
                            yw1 = Convert.ToInt32(yy);
                            xw2 = Convert.ToInt32(xg1);
                            yw2 = Convert.ToInt32(yg1);
                            WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            kLinePart++;
                            xPart1[kLinePart] = x2;
                            yPart1[kLinePart] = y2;
                            WINtoXY(xw2, yw2, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                            xPart2[kLinePart] = x2;
                            yPart2[kLinePart] = y2;
                            iLineWid[kLinePart] = iWid;
                            nPenPart[kLinePart] = nColor;
                        }

                        wid += pix_len2;
                        if (wid >= len)
                        {
                            break;
                        }

                        // The point lies one gap past the end of the dash. xg1 and yg1 are moved
                        // onto it so the next gap is measured from the point.
                        xx = xg1 + pix_len2 * Math.Cos(wx);
                        yy = yg1 + pix_len2 * Math.Sin(wx);
                        xg1 = xx;
                        yg1 = yy;
                        xw1 = Convert.ToInt32(xx);
                        yw1 = Convert.ToInt32(yy);
                        WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                        kPntPart++;
                        xPntPart[kPntPart] = x2;
                        yPntPart[kPntPart] = y2;
                        nBruPnt[kPntPart] = nColor;
                        // The gap after the point ends the segment if it reaches len. Otherwise
                        // the next dash starts one gap past the point.
                        wid += pix_len2;
                        if (wid >= len)
                        {
                            break;
                        }

                        xx = xg1 + pix_len2 * Math.Cos(wx);
                        yy = yg1 + pix_len2 * Math.Sin(wx);
                    } while (wid < len);
                } // конец штрих-пунктирной линии

                // Every style other than 7 has finished this segment here. The code below runs
                // only for the dotted style.
                if (iStyle != 7)
                {
                    continue;
                }

                // Линия из точек
                xg1 = x[k - 1];
                yg1 = y[k - 1];
                // Style 7 places points at distances pix_len2, 2 * pix_len2 and so on along the
                // segment, stopping before len. With len = 10 and pix_len2 = 4, points fall at 4
                // and 8 only, and neither vertex gets a point.
                wid = 0;
                do
                {
                    wid += pix_len2;
                    if (wid >= len)
                    {
                        break;
                    }

                    xg1 += pix_len2 * Math.Cos(wx);
                    yg1 += pix_len2 * Math.Sin(wx);
                    xx = xg1;
                    yy = yg1;
                    xw1 = Convert.ToInt32(xx);
                    yw1 = Convert.ToInt32(yy);
                    WINtoXY(xw1, yw1, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out x2, out y2);
                    kPntPart++;
                    xPntPart[kPntPart] = x2;
                    yPntPart[kPntPart] = y2;
                    nBruPnt[kPntPart] = nColor;
                } while (wid < len);
            }
        }

        // ----------------------------------------------------------
        // Процедура построения нерегулярной сети вдоль секущей (xh, yh) - (xk, yk)
        public static void BorderX(double xh, double yh, double xk, double yk,
            int kBord, double[] xBord, double[] yBord,
            int kPnt, int[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt,
            out int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin,
            int[] nDop, int[] nWork, double[] zWork)
        {
            // Walks along the cutting line through the area enclosed by the boundary polygon
            // xBord, yBord and builds triangles from the points, one per step. Each triangle is
            // written to nTin, xTin, yTin and zTin as four entries from index 1, closing on its
            // first vertex, and kTin receives the number of entries. nDop collects the ids of
            // base-edge vertices already used, and nWork and zWork hold the id and z found for
            // each boundary vertex.
            int i, k, i1, i2, nw, Kaab, Knew, Kbelow, Kbest, IPA, DopRa, KSAB;
            double xA, yA, zA, xB, yB, zB, XB, YB, PXX, PYY, SXX, SYY;
            double xxmin, yymin, xxmax, yymax, z, w, s, sommkv;
            double beta, areacd, cosa2, sinb2, gama, gamaMin, xLimit;
            // Crossing records are 1-based, and the boundary has at most kBord edges, so kBord + 1
            // slots hold them all. The minimum of 20 covers small polygons.
            double[] xCross = new double[Math.Max(20, kBord + 1)];
            double[] yCross = new double[Math.Max(20, kBord + 1)];
            int[] ia1 = new int[Math.Max(20, kBord + 1)];
            double[] xa1 = new double[Math.Max(20, kBord + 1)];
            double[] ya1 = new double[Math.Max(20, kBord + 1)];
            double[] za1 = new double[Math.Max(20, kBord + 1)];
            int[] ib1 = new int[Math.Max(20, kBord + 1)];
            double[] xb1 = new double[Math.Max(20, kBord + 1)];
            double[] yb1 = new double[Math.Max(20, kBord + 1)];
            double[] zb1 = new double[Math.Max(20, kBord + 1)];
            int[] ia2 = new int[10];
            double[] xa2 = new double[10];
            double[] ya2 = new double[10];
            double[] za2 = new double[10];

            // kTin stays 0 on the early return taken when the line crosses no boundary edge.
            kTin = 0;
            // These sentinels start the bounding-box search over points 0..kPnt.
            xxmin = 9.9999999E+06;
            yymin = 9.9999999E+06;
            xxmax = -9.9999999E+06;
            yymax = -9.9999999E+06;
            for (i = 0; i <= kPnt; i++)
            {
                if (xPnt[i] < xxmin)
                {
                    xxmin = xPnt[i];
                }

                if (yPnt[i] < yymin)
                {
                    yymin = yPnt[i];
                }

                if (xPnt[i] > xxmax)
                {
                    xxmax = xPnt[i];
                }

                if (yPnt[i] > yymax)
                {
                    yymax = yPnt[i];
                }
            }

            z = xxmax - xxmin;
            w = yymax - yymin;
            s = z * w;
            // sommkv is the search radius for candidate points, the side of a square covering 30
            // times the average area per point. For example, a 1000 by 500 box with kPnt = 150
            // gives sqrt(30 * 500000 / 150), about 316.
            sommkv = Convert.ToDouble(30 * s / kPnt);
            sommkv = Math.Sqrt(sommkv);

            // Проверяем, есть ли граничные точки среди внутренних:
            for (i = 0; i <= kBord; i++)
            {
                // A boundary vertex takes the id and z of any point within 3e-3 of it. Without a
                // match its zWork is 0 and its nWork entry keeps whatever it already held.
                zWork[i] = 0;
                for (k = 0; k <= kPnt; k++)
                {
                    z = xBord[i] - xPnt[k];
                    w = yBord[i] - yPnt[k];
                    s = Math.Sqrt(z * z + w * w);
                    if (s < 3e-3)
                    {
                        nWork[i] = nPnt[k];
                        zWork[i] = zPnt[k];
                        break;
                    }
                }
            }

            // Находим пересечение секущей с границами контура триангуляции.
            // Секущая должна быть построена таким образом,
            // чтобы ее конец находился вне контура.
            KSAB = 0;
            // Each boundary edge from vertex i - 1 to vertex i is intersected with the cutting
            // line. Every crossing keeps both edge endpoints with their ids and z values, for use
            // as a starting base edge.
            for (i = 1; i <= kBord; i++)
            {
                xA = xBord[i - 1];
                yA = yBord[i - 1];
                xB = xBord[i];
                yB = yBord[i];
                IPA = 1;
                XB = 0;
                YB = 0;
                TwoLine(xA, yA, xh, yh, xB, yB, xk, yk, out XB, out YB, ref IPA);
                // A real crossing lying exactly at (0,0) would also be dropped by this test.
                if (XB == 0 && YB == 0)
                {
                    continue; // сторона контура не пересекает секущую
                }

                KSAB++;
                xCross[KSAB] = XB;
                yCross[KSAB] = YB;
                ia1[KSAB] = nWork[i - 1];
                xa1[KSAB] = xBord[i - 1];
                ya1[KSAB] = yBord[i - 1];
                za1[KSAB] = zWork[i - 1];
                ib1[KSAB] = nWork[i];
                xb1[KSAB] = xBord[i];
                yb1[KSAB] = yBord[i];
                zb1[KSAB] = zWork[i];
            }

            // Without a boundary crossing, no interior stretch of the line exists to triangulate.
            if (KSAB == 0)
            {
                return; // контура нет
            }

            // Упорядочиваем найденные пересечения
            for (i = 1; i < KSAB; i++)
            {
                // Swap sort of the crossings by ascending x, carrying each crossing's edge data
                // along. After it, crossings 1 and 2, 3 and 4, and so on bound the stretches of
                // the line that lie inside the polygon.
                nw = i + 1;
                for (k = nw; k <= KSAB; k++)
                {
                    if (xCross[i] <= xCross[k])
                    {
                        continue;
                    }

                    XB = xCross[i];
                    YB = yCross[i];
                    Kbelow = ia1[i];
                    xA = xa1[i];
                    yA = ya1[i];
                    zA = za1[i];
                    Kbest = ib1[i];
                    xB = xb1[i];
                    yB = yb1[i];
                    zB = zb1[i];
                    xCross[i] = xCross[k];
                    yCross[i] = yCross[k];
                    ia1[i] = ia1[k];
                    xa1[i] = xa1[k];
                    ya1[i] = ya1[k];
                    za1[i] = za1[k];
                    ib1[i] = ib1[k];
                    xb1[i] = xb1[k];
                    yb1[i] = yb1[k];
                    zb1[i] = zb1[k];
                    xCross[k] = XB;
                    yCross[k] = YB;
                    ia1[k] = Kbelow;
                    xa1[k] = xA;
                    ya1[k] = yA;
                    za1[k] = zA;
                    ib1[k] = Kbest;
                    xb1[k] = xB;
                    yb1[k] = yB;
                    zb1[k] = zB;
                }
            }

            // если начало и конец секущей попали на один контур:
            s = xCross[KSAB] - xCross[1];
            // If the line's stretch inside the polygon is wider than the search radius, the radius
            // grows to just under that width. Crossings at x = 100 and x = 600 raise a radius of
            // 316 to 499.
            if (s > sommkv)
            {
                sommkv = s - 1;
            }

            Kaab = 0;
            Knew = 0;
            DopRa = 0;
            // Each odd-even pair of crossings is treated as entry and exit. PXX, PYY is the entry
            // point and SXX, SYY the exit point. Knew and DopRa keep counting across pairs.
            for (i = 2; i <= KSAB; i = i + 2)
            {
                // xLimit marks how far along x the chain of triangles has advanced on this
                // stretch. It only grows, and a new base edge must cross the line beyond it.
                xLimit = xCross[i - 1];
                PXX = xCross[i - 1];
                PYY = yCross[i - 1];
                SXX = xCross[i];
                SYY = yCross[i];

                // перепишем координаты секущей в отдельные массивы
                ia2[1] = ia1[i - 1]; //номер точки контура начала секущей
                // Slots 1 and 2 hold the current base edge, which starts as the boundary edge at
                // the entry crossing. Slot 3 receives the chosen apex and slot 4 repeats slot 1 to
                // close the triangle.
                xa2[1] = xa1[i - 1]; //координата вершины контура начала секущей
                ya2[1] = ya1[i - 1]; //координата вершины контура начала секущей
                za2[1] = za1[i - 1]; //координата вершины контура начала секущей
                ia2[2] = ib1[i - 1]; //номер точки контура конца секущей
                xa2[2] = xb1[i - 1]; //координата вершины контура конца секущей
                ya2[2] = yb1[i - 1]; //координата вершины контура конца секущей
                za2[2] = zb1[i - 1]; //координата вершины контура конца секущей

                // цикл вытачивания сегментов по контуру
                for (k = 0; k <= kPnt; k++)
                {
                    // длина секущей
                    z = xa2[2] - xa2[1];
                    // Each pass of the loop over k adds at most one triangle, so a stretch gets at
                    // most kPnt + 1 triangles. s is the squared length of the base edge.
                    w = ya2[2] - ya2[1];
                    s = z * z + w * w;
                    gamaMin = 9.9999999E+06;
                    // Kaab stays 2 unless some point qualifies as an apex in the scan below.
                    Kaab = 2;

                    // перебираем все точки
                    for (i1 = 0; i1 <= kPnt; i1++)
                    {
                        IPA = 0;

                        // Points whose id already appears in nDop, because they served as a
                        // base-edge vertex, are not considered again.
                        if (DopRa > 0)
                        {
                            for (i2 = 1; i2 <= DopRa; i2++)
                            {
                                if (nDop[i2] == nPnt[i1])
                                {
                                    IPA = IPA + 1;
                                    break;
                                }
                            }
                        }

                        // если точка не задействована в вытачиваемых сегментах
                        if (IPA > 0)
                        {
                            continue;
                        }

                        // расстояние точки от начала секущей
                        z = xPnt[i1] - xa2[1];
                        w = yPnt[i1] - ya2[1];
                        beta = z * z + w * w;
                        // beta and areacd stay squared for the cosine formula, while cosa2 and
                        // sinb2 are the plain distances of the candidate to the two base vertices.
                        cosa2 = Math.Sqrt(beta);

                        // если точка совпала с началом секущей
                        // переходим к сл.точке
                        if (cosa2 < 3e-3)
                        {
                            continue;
                        }

                        // расстояние новой точки от конца секущей
                        z = xPnt[i1] - xa2[2];
                        w = yPnt[i1] - ya2[2];
                        areacd = z * z + w * w;
                        sinb2 = Math.Sqrt(areacd);
                        if (sinb2 < 3e-3)
                        {
                            continue;
                        }

                        // берем только точки, расстояние до которых не > sommkv
                        if (cosa2 > sommkv || sinb2 > sommkv)
                        {
                            continue;
                        }

                        // The candidate lies within sommkv of both base vertices. It is also
                        // checked against the line from (xh, PYY) to (xk, SYY): a side from base
                        // vertex 1 or from base vertex 2 to the candidate must not cross that line
                        // at or before xLimit.
                        IPA = 1;
                        XB = 0;
                        YB = 0;
                        TwoLine(xa2[1], ya2[1], xh, PYY, xPnt[i1], yPnt[i1], xk, SYY, out XB, out YB, ref IPA);
                        if (XB == 0 || XB > xLimit)
                        {
                            IPA = 1;
                            XB = 0;
                            YB = 0;
                            TwoLine(xa2[2], ya2[2], xh, PYY, xPnt[i1], yPnt[i1], xk, SYY, out XB, out YB, ref IPA);
                            if (XB == 0 || XB > xLimit)
                            {
                                // Отсекаем сегменты, содержащие точки
                                gama = (beta + areacd - s) / (2.0 * cosa2 * sinb2);
                                // gama is the cosine of the angle at the candidate opposite the
                                // base edge, by the law of cosines. The smallest cosine, meaning
                                // the widest angle, wins. For a base from (0,0) to (2,0), the
                                // candidate (1,1) gives 0 and (1,3) gives 0.8, so (1,1) is chosen.
                                if (!(gama < gamaMin))
                                {
                                    continue;
                                }

                                gamaMin = gama;
                                Kaab = 3;
                                ia2[Kaab] = nPnt[i1];
                                xa2[Kaab] = xPnt[i1];
                                ya2[Kaab] = yPnt[i1];
                                za2[Kaab] = zPnt[i1];
                            }
                        }
                    }

                    // If no point qualifies, the chain on this stretch ends.
                    if (Kaab < 3)
                    {
                        break;
                    }

                    // Both base vertices are recorded as used before the triangle is written.
                    DopRa = DopRa + 1;
                    nDop[DopRa] = ia2[1];
                    DopRa = DopRa + 1;
                    nDop[DopRa] = ia2[2];
                    // Writes base vertex 1, base vertex 2, the apex and base vertex 1 again as the
                    // four entries of one closed triangle.
                    Kaab = 4;
                    ia2[Kaab] = ia2[1];
                    xa2[Kaab] = xa2[1];
                    ya2[Kaab] = ya2[1];
                    za2[Kaab] = za2[1];
                    for (nw = 1; nw <= Kaab; nw++)
                    {
                        Knew = Knew + 1;
                        nTin[Knew] = ia2[nw];
                        xTin[Knew] = xa2[nw];
                        yTin[Knew] = ya2[nw];
                        zTin[Knew] = za2[nw];
                    }

                    Kbelow = ia2[1];
                    xA = xa2[1];
                    yA = ya2[1];
                    zA = za2[1];
                    Kbest = ia2[2];
                    xB = xa2[2];
                    yB = ya2[2];
                    zB = za2[2];
                    IPA = 1;
                    XB = 0;
                    YB = 0;
                    // The next base edge is the triangle side that crosses the entry-to-exit
                    // segment furthest along. Side 1 to apex is tried first. A crossing at or past
                    // the exit x SXX ends the stretch.
                    TwoLine(xA, yA, PXX, PYY, xa2[3], ya2[3], SXX, SYY, out XB, out YB, ref IPA);
                    if (XB >= SXX)
                    {
                        break;
                    }

                    // Side 1 to apex becomes the base only if it crosses beyond xLimit. If it
                    // crosses at or before xLimit, side 2 to apex is not tried and the base stays
                    // as it is.
                    if (XB != 0 || YB != 0)
                    {
                        if (XB > xLimit)
                        {
                            xLimit = XB;
                            ia2[1] = Kbelow;
                            xa2[1] = xA;
                            ya2[1] = yA;
                            za2[1] = zA;
                            ia2[2] = ia2[3];
                            xa2[2] = xa2[3];
                            ya2[2] = ya2[3];
                            za2[2] = za2[3];
                        }
                    }
                    else
                    {
                        // When side 1 to apex does not cross, side 2 to apex is tried with the
                        // same exit and xLimit rules.
                        IPA = 1;
                        XB = 0;
                        YB = 0;
                        TwoLine(xB, yB, PXX, PYY, xa2[3], ya2[3], SXX, SYY, out XB, out YB, ref IPA);
                        if (XB >= SXX)
                        {
                            break;
                        }

                        if ((XB != 0 || YB != 0) && XB > xLimit)
                        {
                            xLimit = XB;
                            ia2[1] = Kbest;
                            xa2[1] = xB;
                            ya2[1] = yB;
                            za2[1] = zB;
                            ia2[2] = ia2[3];
                            xa2[2] = xa2[3];
                            ya2[2] = ya2[3];
                            za2[2] = za2[3];
                        }
                    }
                }
            }

            // kTin is four times the number of triangles written across all stretches.
            kTin = Knew;
        }

        /// <summary>
        /// Prunes the triangle list in nTre, xTre, yTre and zTre, stored as four entries per
        /// triangle from index 1. A triangle is dropped when in_out returns 0 for its centroid, or
        /// when its centroid lies within 3e-3 of an earlier triangle's centroid. Triangles are
        /// marked by setting their four ids to 0 and then compacted, with kTre updated. nDop1,
        /// nDop2, xDop and yDop are scratch arrays.
        /// </summary>
        public static void TriangRemove(int kBord, double[] xBord, double[] yBord,
            ref int kTre, ref int[] nTre, ref double[] xTre, ref double[] yTre, ref double[] zTre,
            int[] nDop1, int[] nDop2, double[] xDop, double[] yDop)
        {
            int i, j, k, kt1, kod2;
            double x, y, yy, z;
            int emptyТах, emptyTre;
            // i is the number of triangles. Their start indices are 1, 5, 9 and so on, because k
            // starts at -3 and grows by 4.
            i = kTre / 4;
            k = -3;
            emptyТах = 0;
            j = 0;
            for (int l = 1; l <= i; l++)
            {
                k = k + 4;
                // The centroid uses the three distinct vertices only, since the fourth entry
                // repeats the first.
                x = (xTre[k] + xTre[k + 1] + xTre[k + 2]) / 3;
                y = (yTre[k] + yTre[k + 1] + yTre[k + 2]) / 3;
                j = j + 1;
                nDop1[j] = k;
                xDop[j] = x;
                yDop[j] = y;
                // Triangles that in_out rejects are marked at once. Their centroids stay in xDop
                // and yDop and still take part in the duplicate search.
                kod2 = in_out(kBord, ref xBord, ref yBord, x, y);
                if (kod2 != 0)
                {
                    continue;
                }

                emptyТах = emptyТах + 1;
                nTre[k] = 0;
                nTre[k + 1] = 0;
                nTre[k + 2] = 0;
                nTre[k + 3] = 0;
            }

            kt1 = 0;
            // Each later triangle whose centroid lies within 3e-3 of an earlier one has its start
            // index saved in nDop2. Its centroid is then set to (0,0) so it is not matched again,
            // which means a real centroid at (0,0) is skipped as well.
            for (int l = 1; l <= j - 1; l++)
            {
                if (xDop[l] != 0 || yDop[l] != 0)
                {
                    kod2 = l + 1;
                    k = kod2;
                    for (; k <= j; k++)
                    {
                        if (xDop[k] == 0 && yDop[k] == 0)
                        {
                            continue;
                        }

                        y = xDop[l] - xDop[k];
                        yy = yDop[l] - yDop[k];
                        z = Math.Sqrt(y * y + yy * yy);
                        if (!(z < 3e-3d))
                        {
                            continue;
                        }

                        kt1 = kt1 + 1;
                        nDop2[kt1] = nDop1[k];
                        xDop[k] = 0;
                        yDop[k] = 0;
                    }
                }
            }

            // With nothing marked, the arrays and kTre are left exactly as they came in.
            if (emptyТах == 0 && kt1 == 0)
            {
                return;
            }

            // Duplicates are marked by finding each triangle's start index in nDop2.
            if (kt1 > 0)
            {
                k = -3;
                for (int l = 1; l <= i; l++)
                {
                    k = k + 4;
                    kod2 = 0;
                    for (int m = 1; m <= kt1; m++)
                    {
                        if (nDop2[m] == k)
                        {
                            kod2 = kod2 + 1;
                            break;
                        }
                    }

                    if (kod2 <= 0)
                    {
                        continue;
                    }

                    emptyТах = emptyТах + 1;
                    nTre[k] = 0;
                    nTre[k + 1] = 0;
                    nTre[k + 2] = 0;
                    nTre[k + 3] = 0;
                }
            }

            j = 0;
            k = -3;
            for (int l = 1; l <= i; l++)
            {
                k = k + 4;
                // An id of 0 is the removal mark, so a triangle whose four ids are all 0 is
                // dropped as well.
                if (nTre[k] == 0 && nTre[k + 1] == 0 && nTre[k + 2] == 0 && nTre[k + 3] == 0)
                {
                    continue;
                }

                // Kept triangles are copied down in order. The write index j never passes the read
                // index k, so no triangle is overwritten before it is read. For example, with 12
                // entries and the triangle at 5 removed, the one at 9 moves to 5 through 8.
                j = j + 1;
                nTre[j] = nTre[k];
                xTre[j] = xTre[k];
                yTre[j] = yTre[k];
                zTre[j] = zTre[k];
                j = j + 1;
                nTre[j] = nTre[k + 1];
                xTre[j] = xTre[k + 1];
                yTre[j] = yTre[k + 1];
                zTre[j] = zTre[k + 1];
                j = j + 1;
                nTre[j] = nTre[k + 2];
                xTre[j] = xTre[k + 2];
                yTre[j] = yTre[k + 2];
                zTre[j] = zTre[k + 2];
                j = j + 1;
                nTre[j] = nTre[k + 3];
                xTre[j] = xTre[k + 3];
                yTre[j] = yTre[k + 3];
                zTre[j] = zTre[k + 3];
            }

            // The new count is four times the number of kept triangles.
            emptyTre = j;
            kTre = emptyTre;
        }

        /// <summary>
        /// Finds the points where the segment from (x1, y1) to (x2, y2) crosses the sides of the
        /// triangles in xTin and yTin, stored as four entries per triangle. Results go to xs and ys
        /// from index 1, with the crossed side's endpoints in xs1, ys1 and xs2, ys2, in the order
        /// triangles and sides are visited, unsorted. kSect receives their count.
        /// </summary>
        public static void FindSection(double x1, double y1, double x2, double y2,
            int kTin, double[] xTin, double[] yTin,
            out int kSect, double[] xs, double[] ys, double[] xs1, double[] ys1, double[] xs2, double[] ys2)
        {
            int i, j, sectionsCount;
            double[] xn = new double[5];
            double[] yn = new double[5];
            kSect = 0;
            // j is the number of triangles. Each starts at index 1, 5, 9 and so on.
            j = kTin / 4;
            i = -3;
            sectionsCount = 0;
            for (int l = 1; l <= j; l++)
            {
                i = i + 4;
                xn[1] = xTin[i];
                yn[1] = yTin[i];
                xn[2] = xTin[i + 1];
                yn[2] = yTin[i + 1];
                xn[3] = xTin[i + 2];
                yn[3] = yTin[i + 2];
                xn[4] = xTin[i + 3];
                yn[4] = yTin[i + 3];
                // Since the fourth vertex repeats the first, sides 1-2, 2-3 and 3-4 cover all
                // three sides of the triangle.
                for (int m = 2; m <= 4; m++)
                {
                    double A = xn[m - 1];
                    double b = yn[m - 1];
                    double c = xn[m];
                    double d = yn[m];
                    int count = 1;
                    // The segment is passed as the first line and the triangle side as the second,
                    // in the same argument order that BorderX uses for boundary edges.
                    TwoLine(x1, y1, A, b, x2, y2, c, d, out var XB, out var YB, ref count);
                    // A zero result means this side is not crossed.
                    if (XB == 0 && YB == 0)
                    {
                        continue;
                    }

                    count = 0;
                    // A side shared by two neighbouring triangles gives the same crossing twice,
                    // so any crossing within 3e-3 of one already stored is skipped.
                    if (sectionsCount > 0)
                    {
                        for (int n = 1; n <= sectionsCount; n++)
                        {
                            double x3 = xs[n] - XB;
                            double y3 = ys[n] - YB;
                            var distance = Math.Sqrt(x3 * x3 + y3 * y3);
                            if (distance < 3e-3)
                            {
                                count = count + 1;
                                break;
                            }
                        }
                    }

                    if (count != 0)
                    {
                        continue;
                    }

                    // Only the first side to produce a crossing is recorded with it.
                    sectionsCount = sectionsCount + 1;
                    xs[sectionsCount] = XB;
                    ys[sectionsCount] = YB;
                    xs1[sectionsCount] = A;
                    ys1[sectionsCount] = b;
                    xs2[sectionsCount] = c;
                    ys2[sectionsCount] = d;
                }
            }

            // kSect stays 0 when no side is crossed.
            kSect = sectionsCount;
        }
    }
}
