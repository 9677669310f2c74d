/*
 * Holds four independent geometry routines. LineStyle converts a polyline from metres to window
 * pixels through XYtoWIN. It then draws the line solid, or as dash, gap and dot patterns applied
 * segment by segment, or passes styles 8-14 to LineStyleSymbol. TreIntersect gathers stops on the
 * section line: boundary crossings, plus the lowest and highest crossing of each triangle strip
 * found by FindSection. It sorts the stops by their lower y and returns the gaps between them that
 * lie inside the boundary as (bottom, top) pairs, with node numbers and heights from TreNode.
 * PolyParallel shifts each vertex of a closed polygon along the bisector of its side normals.
 * LatToRelief picks a lattice step for about nRec points per cell and lists each cell as a closed
 * five-vertex ring.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /*******************************************************************/
        /**                     LineStyle                                 **/
        /*******************************************************************/
        public static void LineStyle(PaintEventArgs e, Pen pen, int iStyle, int iWidth, int kLast,
            double[] x, double[] y, double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
        {
            /********************************************************/
            /**    Draws the line x,y[0..kLast] (metres) on screen  **/
            /**    iStyle = Line Style: 1-2 solid, 3-4 dashed,     **/
            /**             5 dash-dash, 6 dash-dot, 7 dotted,     **/
            /**             8-14 as LineStyleSymbol                **/
            /**    iWidth = width of the line in pixels            **/
            /********************************************************/

            Graphics g = e.Graphics;
            int i, n, kPiece, kaz, kit, ix, iy, jx, jy;
            double dx, dy, s, sAll, disp, dEnd, cs, sn;
            double[] piece = new double[4];
            int[] kind = new int[4];             // 1 - dash, 0 - gap, 2 - dot

            // iii starts at a large bound and is passed through doubleArray for x and y. A kLast
            // above the result shows a message box and draws nothing.
            int iii = 999999;
            doubleArray(x, ref iii);
            doubleArray(y, ref iii);
            if (kLast > iii)
            {
                MessageBox.Show("Index array LineStyle");
                return;
            }
            // Fewer than two points or a style outside 1..14 draws nothing, with no message.
            if (kLast < 1 || iStyle < 1 || iStyle > 14)
                return;

            // Перевод координат линии из метров в пиксели окна вывода
            double[] xd = new double[kLast + 2];
            double[] yd = new double[kLast + 2];
            // sAll adds up the pixel length of every segment; its only use is to size the buffers
            // for the symbol styles.
            sAll = 0;
            for (i = 0; i <= kLast; i++)
            {
                // XYtoWIN returns integer pixels, so all lengths below are measured between
                // rounded screen points.
                XYtoWIN(x[i], y[i], scaleWin, xBeg, yBeg, xWin, yWin, out ix, out iy);
                xd[i] = ix;
                yd[i] = iy;
                if (i > 0)
                {
                    dx = xd[i] - xd[i - 1];
                    dy = yd[i] - yd[i - 1];
                    sAll = sAll + Math.Sqrt(dx * dx + dy * dy);
                }
            }

            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            if (iStyle >= 8)
            {
                // Условные знаки линий 8-14 в пикселях
                double[] az = new double[kLast + 2];
                // Buffer size for LineStyleSymbol: one slot per 4 pixels of total length, plus one
                // per vertex, plus 10. For example, 200 pixels over kLast = 5 gives 50 + 5 + 10 =
                // 65.
                n = Convert.ToInt32(sAll / 4) + kLast + 10;
                double[] xit = new double[n];
                double[] yit = new double[n];
                LineStyleSymbol(e, pen, iStyle, kLast, xd, yd, out kaz, ref az, iWidth, out kit, ref xit, ref yit);
                // LineStyleSymbol is given the same pen, so its dash style is set back to Solid
                // before returning.
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                return;
            }

            // Штрихи (20, 10) и пробелы (5) пикселей, как в StyleParameters
            kPiece = 1;
            // piece holds lengths in pixels and kind says what each entry draws. Styles 1-2 keep
            // one 20-pixel dash. 3 is dash 20, gap 5. 4 is dash 10, gap 5. 5 is dash 20, gap 5,
            // dash 10, gap 5. 6 replaces the second dash of 5 with a dot. 7 is gap 5, dot.
            piece[0] = 20; kind[0] = 1;
            if (iStyle == 3 || iStyle == 4)
            {
                kPiece = 2;
                if (iStyle == 4) piece[0] = 10;
                piece[1] = 5; kind[1] = 0;
            }
            if (iStyle == 5 || iStyle == 6)
            {
                kPiece = 4;
                piece[1] = 5; kind[1] = 0;
                piece[2] = 10; kind[2] = 1;
                if (iStyle == 6)
                {
                    // A dot has zero length, so it does not move disp and is stamped at the
                    // current position.
                    piece[2] = 0; kind[2] = 2;
                }
                piece[3] = 5; kind[3] = 0;
            }
            if (iStyle == 7)
            {
                kPiece = 2;
                piece[0] = 5; kind[0] = 0;
                piece[1] = 0; kind[1] = 2;
            }

            // brDot fills dots in the pen's colour and is disposed after the loop. pen.Width is
            // changed permanently for the caller.
            SolidBrush brDot = new SolidBrush(pen.Color);
            pen.Width = iWidth;
            for (i = 1; i <= kLast; i++)
            {
                dx = xd[i] - xd[i - 1];
                dy = yd[i] - yd[i - 1];
                s = Math.Sqrt(dx * dx + dy * dy);
                // Solid styles and segments shorter than one pixel are drawn as a single line. The
                // length test also keeps the division by s away from zero.
                if (iStyle <= 2 || s < 1)
                {
                    g.DrawLine(pen, Convert.ToInt32(xd[i - 1]), Convert.ToInt32(yd[i - 1]),
                        Convert.ToInt32(xd[i]), Convert.ToInt32(yd[i]));
                    continue;
                }
                cs = dx / s;
                sn = dy / s;
                // Рисунок начинается заново с начала каждого отрезка
                disp = 0;
                n = 0;
                // Each pattern entry starts at disp and is clipped at the segment end, and n wraps
                // after kPiece entries. For example, style 3 on a 47-pixel segment draws dashes
                // 0-20 and 25-45 and leaves gaps 20-25 and 45-47.
                while (disp < s)
                {
                    dEnd = disp + piece[n];
                    if (dEnd > s) dEnd = s;
                    ix = Convert.ToInt32(xd[i - 1] + disp * cs);
                    iy = Convert.ToInt32(yd[i - 1] + disp * sn);
                    if (kind[n] == 1)
                    {
                        jx = Convert.ToInt32(xd[i - 1] + dEnd * cs);
                        jy = Convert.ToInt32(yd[i - 1] + dEnd * sn);
                        g.DrawLine(pen, ix, iy, jx, jy);
                    }
                    if (kind[n] == 2)
                        g.FillRectangle(brDot, ix - 1, iy - 1, 2, 2);
                    disp = dEnd;
                    n = (n + 1) % kPiece;
                }
            }
            brDot.Dispose();
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        }

        /*******************************************************************/
        /**                     TreIntersect                              **/
        /*******************************************************************/
        public static void TreIntersect(double xmin, double ymin, double xmax, double ymax,
            int kBord, double[] xBord, double[] yBord,
            int kAdd, int[] nAdd, double[] xAdd, double[] yAdd, double[] zAdd,
            int kStrips, int[] kt1, int[] kt2, int[] ntr, double[] xtr, double[] ytr, double[] ztr,
            int[] nTin, double[] xTin, double[] yTin, double[] zTin,
            out int kSeg, double[] xp, double[] yp,
            int[] np1, double[] xp1, double[] yp1, double[] zp1,
            int[] np2, double[] xp2, double[] yp2, double[] zp2,
            double[] xv, double[] yv,
            int[] nv1, double[] xv1, double[] yv1, double[] zv1,
            int[] nv2, double[] xv2, double[] yv2, double[] zv2,
            int[] nWork, double[] zWork)
        {
            // Вертикальный разрез x = xmin от ymin до ymax.
            // Упоры разреза: пересечения с границей (нижний конец = верхний)
            // и полосы треугольников горизонтального прохода (самое нижнее и
            // самое верхнее пересечение со сторонами треугольников полосы);
            // упор kc хранится в xv..zv2 под номерами 2*kc-1 (низ) и 2*kc (верх).
            // Результат - пары пересечений (низ, верх) для BorderY: промежутки
            // между соседними упорами внутри границы.
            int i, j, k, l, n, kc, kh, kTop;
            double rx, ry, dx, dy, dist, ylo, yhi;

            // kSeg is zeroed first, so a return before the final loop reports no pairs, and a
            // return inside it reports the pairs made so far.
            kSeg = 0;

            // maxArray is passed through doubleArray for the output and work arrays and then
            // lowered by 2. Each write below is checked against it first.
            int maxArray = 999999;
            doubleArray(xp, ref maxArray);
            doubleArray(yp, ref maxArray);
            doubleArray(xv, ref maxArray);
            doubleArray(yv, ref maxArray);
            doubleArray(xTin, ref maxArray);
            maxArray = maxArray - 2;

            // Номера и высоты точек границы
            for (i = 0; i <= kBord; i++)
            {
                // Boundary vertices 0..kBord get their node number and height from TreNode, which
                // checks the added points first and the strip vertices second. nWork and zWork
                // follow xBord's indexing.
                TreNode(xBord[i], yBord[i], kAdd, nAdd, xAdd, yAdd, zAdd, kStrips, kt1, kt2, ntr, xtr, ytr, ztr, out nWork[i], out zWork[i]);
            }

            kc = 0;
            // Пересечения с границей
            for (l = 1; l <= kBord; l++)
            {
                TwoLine(xmin, ymin, xBord[l - 1], yBord[l - 1], xmax, ymax, xBord[l], yBord[l], out rx, out ry, 1);
                // A (0, 0) result from TwoLine is taken to mean this side does not cross the
                // section.
                if (rx == 0 && ry == 0)
                    continue;
                // A crossing within 0.003 of an earlier stop's upper point is skipped. This
                // catches a vertex shared by two adjacent sides that both report it.
                n = 0;
                for (k = 1; k <= kc; k++)
                {
                    dx = xv[2 * k] - rx;
                    dy = yv[2 * k] - ry;
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    if (dist < 0.003)
                    {
                        n++;
                        break;
                    }
                }
                if (n > 0)
                    continue;
                if (2 * kc + 2 > maxArray)
                {
                    MessageBox.Show("Index array TreIntersect");
                    return;
                }
                kc++;
                // Both slots of a boundary stop keep the crossed side's two ends with their node
                // numbers and heights. These are copied to the np1..zp2 outputs when the stop
                // bounds a gap.
                for (j = 2 * kc - 1; j <= 2 * kc; j++)
                {
                    xv[j] = rx;
                    yv[j] = ry;
                    nv1[j] = nWork[l - 1];
                    xv1[j] = xBord[l - 1];
                    yv1[j] = yBord[l - 1];
                    zv1[j] = zWork[l - 1];
                    nv2[j] = nWork[l];
                    xv2[j] = xBord[l];
                    yv2[j] = yBord[l];
                    zv2[j] = zWork[l];
                }
            }

            // Пересечения с полосами треугольников
            for (n = 1; n <= kStrips; n++)
            {
                kh = 0;
                // Strip n's vertices kt1[n]..kt2[n] are copied into nTin..zTin from index 1 as the
                // input for FindSection.
                for (i = kt1[n]; i <= kt2[n]; i++)
                {
                    if (kh > maxArray)
                    {
                        MessageBox.Show("Index array TreIntersect");
                        return;
                    }
                    kh++;
                    nTin[kh] = ntr[i];
                    xTin[kh] = xtr[i];
                    yTin[kh] = ytr[i];
                    zTin[kh] = ztr[i];
                }
                // l is the number of crossings returned in xp,yp[1..l] together with the crossed
                // sides' ends. A strip with none adds no stop. These arrays are scratch here; the
                // final loop rewrites them from index 1 with the result pairs.
                FindSection(xmin, ymin, xmax, ymax, kh, xTin, yTin, out l, xp, yp, xp1, yp1, xp2, yp2);
                if (l <= 0)
                    continue;
                if (2 * kc + 2 > maxArray)
                {
                    MessageBox.Show("Index array TreIntersect");
                    return;
                }
                kc++;
                // Самое нижнее (i) и самое верхнее (j) пересечение полосы
                i = 1;
                j = 1;
                ylo = yp[1];
                yhi = yp[1];
                // Only a strictly lower or higher y replaces a choice, so on ties the first
                // crossing found is kept.
                for (k = 2; k <= l; k++)
                {
                    if (yp[k] < ylo)
                    {
                        ylo = yp[k];
                        i = k;
                    }
                    if (yp[k] > yhi)
                    {
                        yhi = yp[k];
                        j = k;
                    }
                }
                for (k = 2 * kc - 1; k <= 2 * kc; k++)
                {
                    // The loop copies crossing i into the bottom slot, then switches to j so the
                    // top slot receives the highest crossing.
                    if (k == 2 * kc) i = j;
                    xv[k] = xp[i];
                    yv[k] = yp[i];
                    xv1[k] = xp1[i];
                    yv1[k] = yp1[i];
                    xv2[k] = xp2[i];
                    yv2[k] = yp2[i];
                    // Номера и высоты концов стороны из вершин полос
                    TreNode(xp1[i], yp1[i], -1, nAdd, xAdd, yAdd, zAdd, kStrips, kt1, kt2, ntr, xtr, ytr, ztr, out nv1[k], out zv1[k]);
                    TreNode(xp2[i], yp2[i], -1, nAdd, xAdd, yAdd, zAdd, kStrips, kt1, kt2, ntr, xtr, ytr, ztr, out nv2[k], out zv2[k]);
                }
            }
            // With fewer than two stops there is no gap between them and kSeg stays 0.
            if (kc < 2)
                return;

            // Упорядочение упоров по нижнему концу
            int[] nOrd = new int[kc + 1];
            // nOrd is exchange-sorted by each stop's bottom y in O(kc²) steps. The stop data stays
            // in place and only the stop numbers are reordered.
            for (k = 1; k <= kc; k++)
                nOrd[k] = k;
            for (k = 1; k < kc; k++)
            {
                for (l = k + 1; l <= kc; l++)
                {
                    if (yv[2 * nOrd[k] - 1] > yv[2 * nOrd[l] - 1])
                    {
                        n = nOrd[k];
                        nOrd[k] = nOrd[l];
                        nOrd[l] = n;
                    }
                }
            }

            // Промежутки между упорами
            kTop = nOrd[1];
            // kTop is the stop with the highest top seen so far, so a stop nested inside an
            // earlier one cannot open a false gap. For example, stops [0,10], [2,4] and [12,15]
            // give one gap, 10..12, not 4..12.
            for (k = 2; k <= kc; k++)
            {
                i = 2 * kTop;              // верх предыдущих упоров
                j = 2 * nOrd[k] - 1;       // низ следующего упора
                dist = yv[j] - yv[i];
                if (dist >= 0.003)
                {
                    n = 1;
                    // in_out is tested at the gap's midpoint on x = xmin only when kBord > 2;
                    // otherwise every gap is kept. A result of 0 drops the gap.
                    if (kBord > 2)
                        n = in_out(kBord, ref xBord, ref yBord, xmin, 0.5 * (yv[i] + yv[j]));
                    if (n != 0)
                    {
                        if (kSeg + 2 > maxArray)
                        {
                            MessageBox.Show("Index array TreIntersect");
                            return;
                        }
                        for (l = 1; l <= 2; l++)
                        {
                            kSeg++;
                            // The running top i is written first, then the next stop's bottom j.
                            // Each pair is therefore (bottom, top) of a gap, and the pairs come
                            // out in increasing y.
                            if (l == 2) i = j;
                            xp[kSeg] = xv[i];
                            yp[kSeg] = yv[i];
                            np1[kSeg] = nv1[i];
                            xp1[kSeg] = xv1[i];
                            yp1[kSeg] = yv1[i];
                            zp1[kSeg] = zv1[i];
                            np2[kSeg] = nv2[i];
                            xp2[kSeg] = xv2[i];
                            yp2[kSeg] = yv2[i];
                            zp2[kSeg] = zv2[i];
                        }
                    }
                }
                // kTop is updated after the gap test so the next gap is measured from the highest
                // top so far.
                if (yv[2 * nOrd[k]] > yv[2 * kTop])
                    kTop = nOrd[k];
            }
        }

        // Номер и высота точки (x, y): среди точек nAdd[0..kAdd], иначе в
        // вершинах полос треугольников 1..kStrips
        private static void TreNode(double x, double y, int kAdd, int[] nAdd, double[] xAdd, double[] yAdd, double[] zAdd,
            int kStrips, int[] kt1, int[] kt2, int[] ntr, double[] xtr, double[] ytr, double[] ztr,
            out int nNode, out double zNode)
        {
            int i;
            double dx, dy;
            // When no point lies within 0.003, number 0 and height 0.0 are returned.
            nNode = 0;
            zNode = 0.0;
            for (i = 0; i <= kAdd; i++)
            {
                dx = xAdd[i] - x;
                dy = yAdd[i] - y;
                // The first point closer than 0.003 wins, and added points are searched before
                // strip vertices.
                if (Math.Sqrt(dx * dx + dy * dy) < 0.003)
                {
                    nNode = nAdd[i];
                    zNode = zAdd[i];
                    return;
                }
            }
            if (kStrips < 1)
                return;
            // Strip vertices are scanned as one range, from the start of strip 1 to the end of
            // strip kStrips. This covers every strip only when they are stored one after another
            // in ntr..ztr.
            for (i = kt1[1]; i <= kt2[kStrips]; i++)
            {
                dx = xtr[i] - x;
                dy = ytr[i] - y;
                if (Math.Sqrt(dx * dx + dy * dy) < 0.003)
                {
                    nNode = ntr[i];
                    zNode = ztr[i];
                    return;
                }
            }
        }

        /*******************************************************************/
        /**                     PolyParallel                              **/
        /*******************************************************************/
        public static void PolyParallel(int iMode, double dist, int kLast, double[] x, double[] y,
            out int kOut, double[] xOut, double[] yOut)
        {
            // Замкнутая ломаная x,y[0..kLast], смещенная на dist:
            // iMode = 1 - наружу (охват точек контура), 2 - внутрь.
            // Результат xOut,yOut[0..kOut], xOut[kOut] = xOut[0].
            double x2, y2, angPrev, angNext, sArea, dl, cs, XN, YN;
            int i, kv, l_prev, l_next;

            kOut = 0;
            int maxArray = 999999;
            doubleArray(xOut, ref maxArray);
            doubleArray(yOut, ref maxArray);
            // The output needs indices 0..kv+1. If kLast + 1 exceeds the bound from doubleArray, a
            // message box is shown and kOut stays 0.
            if (kLast + 1 > maxArray)
            {
                MessageBox.Show("Index array PolyParallel");
                return;
            }

            kv = kLast;
            x2 = x[kLast] - x[0];
            y2 = y[kLast] - y[0];
            // When the last point repeats the first within 0.003, it is dropped so that one corner
            // is not offset twice.
            if (Math.Sqrt(x2 * x2 + y2 * y2) < 0.003)
                kv = kLast - 1;
            // Fewer than three distinct vertices produce no output.
            if (kv < 2)
                return;

            // Направление обхода: sArea > 0 - против часовой стрелки,
            // тогда нормаль влево от хода смотрит внутрь
            sArea = 0;
            // sArea is twice the signed shoelace area, with the last vertex wrapping to 0. For
            // example, the square (0,0), (1,0), (1,1), (0,1) gives 2, counter-clockwise.
            for (i = 0; i <= kv; i++)
            {
                l_next = i + 1;
                if (i == kv) l_next = 0;
                sArea = sArea + x[i] * y[l_next] - x[l_next] * y[i];
            }
            // Negating sArea for iMode 1 moves the offset to the other side. Any iMode other than
            // 1 behaves like 2.
            if (iMode == 1) sArea = -sArea;

            for (i = 0; i <= kv; i++)
            {
                l_prev = i - 1;
                l_next = i + 1;
                if (i == 0) l_prev = kv;
                if (i == kv) l_next = 0;
                // Биссектриса нормалей двух сторон вершины: каждая сторона
                // смещается ровно на dist
                angPrev = Math.Atan2(y[i] - y[l_prev], x[i] - x[l_prev]);
                angNext = Math.Atan2(y[l_next] - y[i], x[l_next] - x[i]);
                // The sum of the two left-hand unit normals (-sin, cos) of the incoming and
                // outgoing sides points along the corner bisector.
                x2 = -Math.Sin(angPrev) - Math.Sin(angNext);
                y2 = Math.Cos(angPrev) + Math.Cos(angNext);
                dl = Math.Sqrt(x2 * x2 + y2 * y2);
                cs = 1;
                // When the normals cancel, as where the path doubles back, dl is near 0. The
                // incoming side's normal is then used with cs = 1.
                if (dl < 0.001)
                {
                    x2 = -Math.Sin(angPrev);
                    y2 = Math.Cos(angPrev);
                }
                else
                {
                    x2 = x2 / dl;
                    y2 = y2 / dl;
                    // cs is the cosine between the bisector and the side normal, so dividing by it
                    // stretches the shift at corners. A 90-degree corner gives cs ≈ 0.707 and a
                    // shift of about 1.414·dist. The 0.1 floor caps a sharp spike at 10·dist.
                    cs = -x2 * Math.Sin(angPrev) + y2 * Math.Cos(angPrev);
                    if (cs < 0.1) cs = 0.1;
                }
                if (sArea > 0)
                {
                    XN = x[i] + dist / cs * x2;
                    YN = y[i] + dist / cs * y2;
                }
                else
                {
                    XN = x[i] - dist / cs * x2;
                    YN = y[i] - dist / cs * y2;
                }
                xOut[i] = XN;
                yOut[i] = YN;
            }
            // kOut is the closing index and repeats vertex 0. For example, 4 distinct vertices
            // give xOut[0..4].
            kOut = kv + 1;
            xOut[kOut] = xOut[0];
            yOut[kOut] = yOut[0];
        }

        /*******************************************************************/
        /**                     LatToRelief                               **/
        /*******************************************************************/
        public static void LatToRelief(int kPnt, double[] xPnt, double[] yPnt, int nRec,
            out int kLat, double[] xLat, out int kY, double[] yLat, out double step,
            out int kSq, double[] xSq, double[] ySq, StatusBarPanel panel)
        {
            // Решетка с шагом step, при котором в клетке около nRec точек:
            // xLat[1..kLat], yLat[1..kY] (как LatGrid), клетки - замкнутые
            // кольца по 5 вершин в xSq,ySq[1..kSq] (углы j и j+2).
            int k1, k2, j;
            double xmin, ymin, xmax, ymax, area;

            kLat = kY = kSq = 0;
            step = 0;

            int maxArray = 999999;
            doubleArray(xSq, ref maxArray);
            doubleArray(ySq, ref maxArray);

            // Fewer than three points (indices 0..kPnt) or nRec < 1 leave all outputs zero.
            if (kPnt < 2 || nRec < 1)
                return;

            panel.Text = "Wait.........LATTICE";
            // The bounding box starts from ±9.9999999E+06, so it is found only for coordinates
            // inside that range.
            xmin = 9.9999999E+06;
            ymin = 9.9999999E+06;
            xmax = -9.9999999E+06;
            ymax = -9.9999999E+06;
            for (k1 = 0; k1 <= kPnt; k1++)
            {
                if (xPnt[k1] < xmin) xmin = xPnt[k1];
                if (yPnt[k1] < ymin) ymin = yPnt[k1];
                if (xPnt[k1] > xmax) xmax = xPnt[k1];
                if (yPnt[k1] > ymax) ymax = yPnt[k1];
            }

            // Правило количества точек в окне (LatGrid расширяет область на 1)
            area = (xmax - xmin + 2.0) * (ymax - ymin + 2.0);
            // step is chosen so that a cell of area step² holds about nRec points. For example, a
            // 100 x 100 box gives area 102·102 = 10404; with kPnt = 1000 and nRec = 10, step =
            // √104.04 ≈ 10.2.
            step = Math.Sqrt(nRec * area / kPnt);

            LatGrid(step, kPnt, xPnt, yPnt, out kLat, xLat, out kY, yLat);
            // At least two lattice lines in each direction are needed to form a single cell.
            if (kLat < 2 || kY < 2)
                return;

            j = 0;
            for (k2 = 2; k2 <= kY; k2++)
            {
                for (k1 = 2; k1 <= kLat; k1++)
                {
                    // Each cell takes five slots. On overflow kSq is reset to 0, so the caller
                    // sees no cells even though some were written.
                    if (j + 5 > maxArray)
                    {
                        MessageBox.Show("Index array LatToRelief");
                        kSq = 0;
                        return;
                    }
                    // Corners are written as (k1-1, k2-1), (k1, k2-1), (k1, k2), (k1-1, k2) and
                    // then the first corner again. Cells run along x within each y row.
                    xSq[j + 1] = xLat[k1 - 1];
                    ySq[j + 1] = yLat[k2 - 1];
                    xSq[j + 2] = xLat[k1];
                    ySq[j + 2] = yLat[k2 - 1];
                    xSq[j + 3] = xLat[k1];
                    ySq[j + 3] = yLat[k2];
                    xSq[j + 4] = xLat[k1 - 1];
                    ySq[j + 4] = yLat[k2];
                    xSq[j + 5] = xSq[j + 1];
                    ySq[j + 5] = ySq[j + 1];
                    j = j + 5;
                }
            }
            // kSq is the last index written, five times the cell count. For example, 4 x 3 lattice
            // lines give 3·2 = 6 cells and kSq = 30.
            kSq = j;
        }
    }
}
