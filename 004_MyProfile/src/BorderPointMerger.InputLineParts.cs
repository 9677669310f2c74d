/*
 * Turns input polylines into printable pieces. Each line is a slice k1..k2 of the shared
 * coordinate arrays. The pieces are two-point parts (xPart1/yPart1 to xPart2/yPart2, with width
 * and pen) and single points (xPntPart/yPntPart, with brush), each stored from index 1 and counted
 * by the out totals. For each line the symbol number picks a style slot, the points are moved to
 * window coordinates, and the style's dash, gap and second-dash lengths are laid along the
 * window-space path. Every cut vertex is rounded and mapped back with WINtoXY and scaleToGeo. Arcs
 * and curves (rRad > 0) are cut here, straight lines (rRad <= 0) go to FormLineStyle, and lines of
 * coordinate base 8 are drawn as two offset copies, one per side.
 */
using System;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Both counters start at zero and grow across all lines, so the parts of every line are
        /// appended after those of the lines before it. Output writes start at index 1, so each
        /// output array must hold the total for all lines plus slot 0. Lines are numbered 1..kLine,
        /// and k1[cg]..k2[cg] is an inclusive range of point indices into xLin and yLin. The arrays
        /// x, y, xit, yit, xr and yr are overwritten for every line.
        /// </summary>
        public static void FormInputLine(int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin,
        int[] nSymb, double[] dstLine, double[] rRad, double[] xRad, double[] yRad,
        double scaleWin, double xBeg, double yBeg, int xWin, int yWin, int[] nColLine,
        int[] iWd1, int[] iWd2, int[] iSt1, int[] iSt2, int[] nBase, double[] x, double[] y,
        double[] xit, double[] yit, double[] xr, double[] yr,
        int kSymbLine, int[] n1Sign, int[] n2Sign,
        out int kLinePart, double[] xPart1, double[] yPart1, double[] xPart2, double[] yPart2, int[] iLineWid, int[] nPenPart,
        out int kPntPart, double[] xPntPart, double[] yPntPart, int[] nBruPnt, double scaleToGeo)
        {
         /* ---------------------------------------------------------------------------------------------------------- 
            Преобразование входных линий в массивы для печати (перенесено из WMS а потом исправлено)

            k1==================начало блока описания линии в массиве
            k2==================конец блока описания линии в массиве

            Исходные массивы
            xLin
            yLin

            nSymb==============номер условного знака линии
            dstLine=============ширина линии в мм 

    *Атрибуты радиуса:
            rRad, xRad, yRad

            rRad > 1 - дуга радиуса rRad, xRad, yRad - координаты центра дуги
            rRad == 1 - это реальная кривизна
            rRad <= 0 - линия

            scaleWin, xWin, yWin, xBeg, yBeg - данные видеокадра для преобразования из геодезии

            nColLine - цвет 
            iWd1, iWd2 - толщина линий
            iSt1, iSt2 - стиль линий
            nBase - база отсчета координат

            Рабочий массив точек
            x                               
            y                               
            xit                               
            yit                               
            xr                               
            yr                               

            Выходные массивы с координатами для построения ломаных линий

            ХХ==Массив X первых точек отрезков ломаных для построения линий
            ХХ==Массив Y первых точек отрезков ломаных для построения линий
            ХХ==Массив X вторых точек отрезков ломаных для построения линий
            ХХ==Массив Y вторых точек отрезков ломаных для построения линий
            ХХ==массив ширины линии построения элементов линии
            xPntPart
            yPntPart
            nBruPnt - цвет точек
            ---------------------------------------------------------------------------------------------------------- */

           double bl = 3.1415926, bm = 0;
            // c is the index of the last vertex held in the x/y workspace and al the index of the
            // last geodetic vertex in xr/yr. After the copy loop below both equal k2 - k1 of the
            // current line. c is reset whenever a spline or offset replaces the points.
            int a, b, c, d, e, g, h, i, j, k, l, m, n, p, q, r, s, w, z, aa, al;
            // am and ao hold segment deltas and also receive the geodetic results of WINtoXY. ar
            // is the running path length in window units. ass and av are angles in radians, with
            // bl used as the value of pi.
            double am,ao,ar,ass,av,az,bb,bf,bg,bh,bi,bj,bk;

            // ------------------------------------
            kLinePart = 0;
            kPntPart = 0;
            bh = 0;
            // ------------------------------------
            if (kLine == 0)
            {
                // With no lines, both counts stay zero and the method returns before any array is
                // read.
                return;
            }
            double bn, bo, bp;
            // bv, bw and bx are the dash, gap and second-dash lengths turned into vertex counts.
            // by and bz are the first and last vertex of the current run in the base-8 patterns.
            // bt and bu are the style and width in force for the part being drawn.
            int bq, br, bs, bt, bu, bv, bw, bx, by, bz;
            // ca, cb, cc and cd are path-length thresholds at which the open dash closes or the
            // next one opens. ce is the whole path length, which the walk reaches only at its
            // final vertex.
            double ca, cb, cc, cd, ce;

            // cf starts at 999999 and is passed by reference to a helper for each per-line array.
            // If kLine then exceeds the resulting cf, a message box is shown and the method
            // returns with both counts still zero.
            int cf = 999999;
            intArray(k1, ref cf);
            intArray(k2, ref cf);
            intArray(nSymb, ref cf);
            doubleArray(dstLine, ref cf);
            doubleArray(rRad, ref cf);
            doubleArray(xRad, ref cf);
            doubleArray(yRad, ref cf);
            if ((kLine) > cf)
            {
                System.Windows.Forms.MessageBox.Show("Index array " + "DrawInputLine");
                return;
            }


            // The second check uses the end index of the last line, k2[kLine], against the value
            // produced for the point and workspace arrays. It has the same message-and-return
            // outcome.
            c = k2[kLine];

            cf = 999999;
            doubleArray(xLin, ref cf);
            doubleArray(yLin, ref cf);
            doubleArray(x, ref cf);
            doubleArray(y, ref cf);
            doubleArray(xr, ref cf);
            doubleArray(yr, ref cf);
            doubleArray(xit, ref cf);
            doubleArray(yit, ref cf);
            if ((c) > cf)
            {
                System.Windows.Forms.MessageBox.Show("Index array " + "DrawInputLine");
                return;
            }

            // ------------------------------       

            // цикл по входным линиям
            c = 0;
            // Each pass handles line cg. The output counters carry over between passes, and so
            // does bm when dstLine is negative. Every other value the pass reads is set again
            // within it.
            for (int cg = 1; cg <= kLine; cg++)
            {
                // ---------------------------------------------------------------
                g = 0;
                // The symbol number is first sought among the nonzero n2Sign[1..kSymbLine]. The
                // first match maps it to the paired n1Sign entry, so several symbol numbers can
                // share one style slot.
                for (int ch = 1; ch <= kSymbLine; ch++)
                {
                    if (n2Sign[ch] > 0)
                    {
                        if (n2Sign[ch] == nSymb[cg])
                        {
                            g = n1Sign[ch];
                            break;
                        }
                    }
                }
                // Without a match in n2Sign, the symbol is sought directly among the nonzero
                // n1Sign entries, and a match yields that number itself as the slot. If neither
                // table holds it, g stays 0 and slot 0 of every style array is read.
                if (g == 0)
                {
                    for (int ci = 1; ci <= kSymbLine; ci++)
                    {
                        if (n1Sign[ci] > 0)
                        {
                            if (n1Sign[ci] == nSymb[cg])
                            {
                                g = n1Sign[ci];
                                break;
                            }
                        }
                    }
                }
                // ---------------------------------------------------------------
                h = nColLine[g];   //цвет линий
                i = iWd1[g];       //толщина абриса
                j = iWd2[g];       //толщина линий
                k = iSt1[g];       //Стиль элемент абриса линий
                l = iSt2[g];       //Стиль основных линий

                n = nBase[g];      //База отсчета координат для точек
                bk = dstLine[cg];  //Расстояние от геодезических линий до линий типа зелени
                                   // -----------------------------------------------------
                if (bk == 0) { bm = 1; }
                // bm is the half-offset used by the base-8 branch. A dstLine of 0 gives 1, and a
                // dstLine of 4 gives 0.5 * 4 = 2, so an arc of radius 10 gets side copies of
                // radius 8 and 12. A negative dstLine matches neither test and leaves bm as the
                // previous line set it, or 0 for the first line.
                if (bk > 0) { bm = 0.5 * bk; }
                // -----------------------------------------------------
                a = k1[cg];
                b = k2[cg];
                // -----------------------------------------------------
                c = -1;
                al = -1;
                // Each vertex is stored twice, starting at index 0: as rounded window coordinates
                // in x/y and as raw geodetic values in xr/yr. A line with k1 = 5 and k2 = 9 ends
                // with c = al = 4.
                for (int cj = a; cj <= b; cj++)// Цикл по массиву линии
                {
                    // Из геодезических координат в координаты монитора
                    XYtoWIN(xLin[cj], yLin[cj], scaleWin, xBeg, yBeg, xWin, yWin, out d, out e);
                    c++;                    //Количество точек в кадре
                    x[c - 1 + 1] = d;
                    y[c - 1 + 1] = e;
                    // -----------------------------------------------------
                    al++;                   //Количество точек в геодезических координатах
                    xr[al - 1 + 1] = xLin[cj];
                    yr[al - 1 + 1] = yLin[cj];
                    // -----------------------------------------------------
                }
                // ------------------------------
                bt = k;
                bu = i;
                StyleParameters(bt, out bq, out br, out bs);
                // Размеры штрихов
                // bq - длина штриха
                // br - длина прогала
                // bs - длина второго штриха
                if (rRad[cg] > 0)
                {
                    // For rRad == 1, SplineToSpl builds a spline through the geodetic points into
                    // xit/yit and sets c to its last index. Those points then overwrite x/y in
                    // window units. For rRad > 1, x/y keep the straight vertices copied above.
                    if (rRad[cg] == 1)
                    {
                        SplineToSpl(al, xr, yr, out c, xit, yit);
                        for (int ck = 0; ck <= c; ck++)
                        {
                            XYtoWIN(xit[ck], yit[ck], scaleWin, xBeg, yBeg, xWin, yWin, out d, out e);
                            x[ck] = d;
                            y[ck] = e;
                        }
                    }
                    // These loops turn a length into a vertex count. Segment lengths are rounded
                    // with Convert.ToInt32, which sends halves to the even integer, and summed
                    // until the total reaches the target or the last vertex is met. With segments
                    // of 3, 4 and 5 units and bq = 6, the sum is 3 and then 7 at vertex 2, so bv =
                    // 2. With c = 0 no loop runs and the count stays 0.
                    bv = 0;
                    for (int cl = 1; cl <= c; cl++)
                    {
                        am = x[cl] - x[cl - 1];
                        ao = y[cl] - y[cl - 1];
                        ar = Math.Sqrt(am * am + ao * ao);
                        m = Convert.ToInt32(ar);
                        bv += m;
                        if (bv >= bq || cl == c)
                        {
                            bv = cl;
                            break;
                        }
                    }
                    // bw is the same count for the gap length br. It serves as the skip between
                    // runs in the base-8 patterns and as the step between single points in style
                    // 7.
                    bw = 0;
                    for (int cm = 1; cm <= c; cm++)
                    {
                        am = x[cm] - x[cm - 1];
                        ao = y[cm] - y[cm - 1];
                        ar = Math.Sqrt(am * am + ao * ao);
                        m = Convert.ToInt32(ar);
                        bw += m;
                        if (bw >= br || cm == c)
                        {
                            bw = cm;
                            break;
                        }
                    }
                    // bx is the vertex count for the second dash length bs, used by styles 5 and 6
                    // of the base-8 branch.
                    bx = 0;
                    for (int cn = 1; cn <= c; cn++)
                    {
                        am = x[cn] - x[cn - 1];
                        ao = y[cn] - y[cn - 1];
                        ar = Math.Sqrt(am * am + ao * ao);
                        m = Convert.ToInt32(ar);
                        bx += m;
                        if (bx >= bs || cn == c)
                        {
                            bx = cn;
                            break;
                        }
                    }
                    // Bases below 8 draw the path once and cut it by accumulated length rather
                    // than by vertex counts. Of bv, bw and bx, only bw is read here, by style 7.
                    if (n < 8)
                    {
                        // Styles 1 and 2 chop the path into consecutive parts of at least bq
                        // units. A part opens at vertex 0 and closes at the first vertex where ar
                        // reaches ca, and the next part opens at that same vertex. With vertices
                        // at 0, 4, 9 and 15 units and bq = 5, the parts are 0-9 and 9-15.
                        if (bt == 1 || bt == 2)
                        {
                            // Линия из черточек
                            q = Convert.ToInt32(x[0]);
                            r = Convert.ToInt32(y[0]);
                            // Cut vertices are rounded to whole window coordinates before WINtoXY.
                            // The way back to geodetic values uses scaleToGeo, not scaleWin.
                            WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                            // kLinePart is raised before writing, so the first part lands at index
                            // 1. The open part's end, width and pen are filled in only when it
                            // closes.
                            kLinePart++;
                            xPart1[kLinePart - 1 + 1] = am;
                            yPart1[kLinePart - 1 + 1] = ao;
                            ar = 0;
                            ca = bq;
                            for (int co = 1; co <= c; co++)
                            {
                                am = x[co] - x[co - 1];
                                ao = y[co] - y[co - 1];
                                ar += Math.Sqrt(am * am + ao * ao);
                                // The last vertex is tested before the threshold, so the part at
                                // index kLinePart ends there and the walk stops, whatever ca
                                // holds.
                                if (co == c)
                                {
                                    s = Convert.ToInt32(x[co - 1 + 1]);
                                    w = Convert.ToInt32(y[co - 1 + 1]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    break;
                                }
                                if (ar >= ca)
                                {
                                    s = Convert.ToInt32(x[co - 1 + 1]);
                                    w = Convert.ToInt32(y[co - 1 + 1]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    // The next threshold is measured from the actual cut length
                                    // ar, not from the old threshold, so overshoot past bq is not
                                    // carried into the next part.
                                    ca = ar + bq;
                                    kLinePart++;
                                    xPart1[kLinePart - 1 + 1] = am;
                                    yPart1[kLinePart - 1 + 1] = ao;
                                }
                            }
                        }
                        // Styles 3 and 4 alternate a dash of about bq with a gap of about br: ca
                        // marks where the open dash closes and cb where the next one opens. With
                        // bq = 5 and br = 3, a close at ar = 6 sets ca = 14 and cb = 9. A
                        // reopening at ar = 10 then sets ca = 15 and cb = 18.
                        if (bt == 3 || bt == 4)
                        {
                            // Линия из точек
                            p = bq + br + bs;
                            q = Convert.ToInt32(x[0]);
                            r = Convert.ToInt32(y[0]);
                            WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                            kLinePart++;
                            xPart1[kLinePart - 1 + 1] = am;
                            yPart1[kLinePart - 1 + 1] = ao;
                            ar = 0;
                            ca = bq;
                            // cb starts at bq + br + bs, which is not below ca = bq for
                            // non-negative lengths, so the opening dash closes before any
                            // reopening.
                            cb = p;
                            for (int cp = 1; cp <= c; cp++)
                            {
                                am = x[cp] - x[cp - 1];
                                ao = y[cp] - y[cp - 1];
                                ar += Math.Sqrt(am * am + ao * ao);
                                if (cp == c)
                                {
                                    s = Convert.ToInt32(x[cp - 1 + 1]);
                                    w = Convert.ToInt32(y[cp - 1 + 1]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    break;
                                }
                                if (ar >= ca)
                                {
                                    s = Convert.ToInt32(x[cp - 1 + 1]);
                                    w = Convert.ToInt32(y[cp - 1 + 1]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    // After a close, cb waits br beyond this point. ca is pushed
                                    // one full dash past cb so it cannot fire before the reopening
                                    // resets it.
                                    ca = ar + br + bq;
                                    cb = ar + br;
                                }
                                // Both tests run on the same vertex, so with br = 0 a dash that
                                // closes here reopens at once at the same vertex.
                                if (ar >= cb)
                                {
                                    q = Convert.ToInt32(x[cp - 1 + 1]);
                                    r = Convert.ToInt32(y[cp - 1 + 1]);
                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    kLinePart++;
                                    xPart1[kLinePart - 1 + 1] = am;
                                    yPart1[kLinePart - 1 + 1] = ao;
                                    ca = ar + bq;
                                    cb = ar + bq + br;
                                }
                            }
                        }
                        // Style 5 cycles four thresholds. ca closes a dash of bq, cb opens after a
                        // gap of br, cc closes a second dash of bs, and cd opens after another gap
                        // of br. With bq = 4, br = 2, bs = 1 and a vertex at every unit, the first
                        // part closes at 4 and later parts run 6-7, 9-13 and 15-16.
                        if (bt == 5)
                        {
                            ce = 0;
                            for (int cq = 1; cq <= c; cq++)
                            {
                                am = x[cq] - x[cq - 1];
                                ao = y[cq] - y[cq - 1];
                                ce += Math.Sqrt(am * am + ao * ao);
                            }

                            // Штриховая линия из точек
                            q = Convert.ToInt32(x[1 - 1 + 1]);
                            r = Convert.ToInt32(y[1 - 1 + 1]);
                            WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                            kLinePart++;
                            xPart1[kLinePart - 1 + 1] = am;
                            yPart1[kLinePart - 1 + 1] = ao;
                            ar = 0;
                            ca = bq;
                            // Thresholds not yet armed are parked at ce. Before the final vertex,
                            // which the c test catches first, ar stays below ce unless the closing
                            // segments have zero length.
                            cb = ce;
                            cc = ce;
                            cd = ce;
                            for (int cr = 1; cr <= c; cr++)
                            {
                                am = x[cr] - x[cr - 1];
                                ao = y[cr] - y[cr - 1];
                                ar += Math.Sqrt(am * am + ao * ao);

                                if (cr == c)
                                {
                                    s = Convert.ToInt32(x[cr - 1 + 1]);
                                    w = Convert.ToInt32(y[cr - 1 + 1]);

                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    break;
                                }
                                // After each event only the next threshold in the cycle is armed,
                                // measured from the current ar. The four tests run in order on one
                                // vertex, so a zero gap lets a close and the following open happen
                                // together.
                                if (ar >= ca)
                                {
                                    s = Convert.ToInt32(x[cr - 1 + 1]);
                                    w = Convert.ToInt32(y[cr - 1 + 1]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    ca = ce;
                                    cb = ar + br;
                                    cc = ce;
                                    cd = ce;
                                }
                                if (ar >= cb)
                                {
                                    q = Convert.ToInt32(x[cr - 1 + 1]);
                                    r = Convert.ToInt32(y[cr - 1 + 1]);

                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    kLinePart++;
                                    xPart1[kLinePart - 1 + 1] = am;
                                    yPart1[kLinePart - 1 + 1] = ao;
                                    ca = ce;
                                    cb = ce;
                                    // Opening after the first gap arms cc, so the coming dash
                                    // closes after bs rather than bq.
                                    cc = ar + bs;
                                    cd = ce;
                                }
                                if (ar >= cc)
                                {
                                    s = Convert.ToInt32(x[cr - 1 + 1]);
                                    w = Convert.ToInt32(y[cr - 1 + 1]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    ca = ce;
                                    cb = ce;
                                    cc = ce;
                                    cd = ar + br;
                                }
                                // Closing the second dash armed cd for another gap of br. Opening
                                // here re-arms ca for a full bq dash, which starts the cycle
                                // again.
                                if (ar >= cd)
                                {
                                    q = Convert.ToInt32(x[cr - 1 + 1]);
                                    r = Convert.ToInt32(y[cr - 1 + 1]);
                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    kLinePart++;
                                    xPart1[kLinePart - 1 + 1] = am;
                                    yPart1[kLinePart - 1 + 1] = ao;
                                    ca = ar + bq;
                                    cb = ce;
                                    cc = ce;
                                    cd = ce;
                                }
                            }
                        }
                        // Style 6 runs the same four-threshold cycle with the same lengths as
                        // style 5. It indexes x[ct] directly, which is the same vertex that x[ct -
                        // 1 + 1] names above.
                        if (bt == 6)
                        {
                            ce = 0;
                            for (int cs = 1; cs <= c; cs++)
                            {
                                am = x[cs] - x[cs - 1];
                                ao = y[cs] - y[cs - 1];
                                ce += Math.Sqrt(am * am + ao * ao);
                            }

                            // Штриховая линия из очень маленьких точек
                            q = Convert.ToInt32(x[1 - 1 + 1]);
                            r = Convert.ToInt32(y[1 - 1 + 1]);
                            WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                            kLinePart++;
                            xPart1[kLinePart - 1 + 1] = am;
                            yPart1[kLinePart - 1 + 1] = ao;
                            ar = 0;
                            ca = bq;
                            cb = ce;
                            cc = ce;
                            cd = ce;
                            for (int ct = 1; ct <= c; ct++)
                            {
                                am = x[ct] - x[ct - 1];
                                ao = y[ct] - y[ct - 1];
                                ar += Math.Sqrt(am * am + ao * ao);
                                if (ct == c)
                                {
                                    s = Convert.ToInt32(x[ct]);
                                    w = Convert.ToInt32(y[ct]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    break;
                                }
                                if (ar >= ca)
                                {
                                    s = Convert.ToInt32(x[ct]);
                                    w = Convert.ToInt32(y[ct]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    ca = ce;
                                    cb = ar + br;
                                    cc = ce;
                                    cd = ce;
                                }
                                if (ar >= cb)
                                {
                                    q = Convert.ToInt32(x[ct]);
                                    r = Convert.ToInt32(y[ct]);
                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    kLinePart++;
                                    xPart1[kLinePart - 1 + 1] = am;
                                    yPart1[kLinePart - 1 + 1] = ao;
                                    ca = ce;
                                    cb = ce;
                                    cc = ar + bs;
                                    cd = ce;
                                }
                                if (ar >= cc)
                                {
                                    s = Convert.ToInt32(x[ct]);
                                    w = Convert.ToInt32(y[ct]);
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    nPenPart[kLinePart - 1 + 1] = h;
                                    ca = ce;
                                    cb = ce;
                                    cc = ce;
                                    cd = ar + br;
                                }
                                if (ar >= cd)
                                {
                                    q = Convert.ToInt32(x[ct]);
                                    r = Convert.ToInt32(y[ct]);
                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    kLinePart++;
                                    xPart1[kLinePart - 1 + 1] = am;
                                    yPart1[kLinePart - 1 + 1] = ao;
                                    ca = ar + bq;
                                    cb = ce;
                                    cc = ce;
                                    cd = ce;
                                }
                            }
                        }
                        // Style 7 records single points instead of parts. Starting from vertex 0,
                        // it steps bw vertices at a time and keeps each vertex below c, so c = 10
                        // and bw = 3 give points at vertices 3, 6 and 9. A bw of zero or less
                        // stops the loop before it could repeat the same vertex forever.
                        if (bt == 7)
                        {
                            by = 0;
                            do
                            {
                                by = by + bw;
                                if (by >= c || bw <= 0)
                                {
                                    break;
                                }
                                q = Convert.ToInt32(x[by - 1 + 1]);
                                r = Convert.ToInt32(y[by - 1 + 1]);
                                WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                // --------------------------------
                                kPntPart++;
                                xPntPart[kPntPart - 1 + 1] = am;
                                yPntPart[kPntPart - 1 + 1] = ao;
                                nBruPnt[kPntPart - 1 + 1] = h;
                            }
                            while (by < c);
                        }
                    }
                    // Base 8 draws the arc or curve on both sides. Pass cu = 1 uses the first
                    // style and width (k, i), and pass cu = 2 the second (l, j). bv, bw and bx
                    // were measured on the centre line before these passes and are reused for both
                    // sides.
                    if (n == 8)
                    {
                        for (int cu = 1; cu <= 2; cu++)
                        {
                            // For a true arc, ParallelArcCircle is given radius rRad - bm on pass
                            // 1 or rRad + bm on pass 2 around (xRad, yRad), and its result is read
                            // from x/y and c. When the returned c is below 2, nothing is drawn for
                            // that side.
                            if (rRad[cg] > 1)
                            {
                                if (cu == 1)
                                {
                                    bh = rRad[cg] - bm;
                                    bt = k;
                                    bu = i;
                                }
                                if (cu == 2)
                                {
                                    bh = rRad[cg] + bm;
                                    bt = l;
                                    bu = j;
                                }
                                bi = xRad[cg];
                                bj = yRad[cg];
                                ParallelArcCircle(al, ref xr, ref yr, ref bh, ref bi, ref bj, out c, ref x, ref y, out bn, out bo, out bp, ref xit, ref yit);
                                if (c < 2)
                                {
                                    continue;
                                }
                            }
                            // For a curve, the side is chosen from the first geodetic segment. The
                            // segment midpoint is moved bm along the turned direction av on pass
                            // 1, or against it on pass 2. For a first segment pointing along +x,
                            // ass = 0 and av = 3pi/2, so pass 1 uses the point bm below the
                            // midpoint in y and pass 2 the point bm above.
                            if (rRad[cg] == 1)
                            {
                                az = bb = 0;
                                if (cu == 1)
                                {
                                    // xr[1 - 1 + 1] is xr[1], so at least two geodetic vertices
                                    // are needed, and only the first segment sets the side.
                                    am = xr[1 - 1 + 1] - xr[0];
                                    ao = yr[1 - 1 + 1] - yr[0];
                                    // Math.Atan2 returns a value in (-pi, pi], so adding 2 * bl
                                    // brings it into [0, 2pi). av is that direction turned a
                                    // quarter turn clockwise in the x-right, y-up sense, again
                                    // wrapped to be non-negative.
                                    ass = Math.Atan2(ao, am);
                                    if (ass < 0)
                                    {
                                        ass = ass + 2 * bl;
                                    }
                                    av = ass - 0.5 * bl;
                                    if (av < 0)
                                    {
                                        av = av + 2 * bl;
                                    }
                                    bf = 0.5 * (xr[1 - 1 + 1] + xr[0]);
                                    bg = 0.5 * (yr[1 - 1 + 1] + yr[0]);
                                    az = bf + bm * Math.Cos(av);
                                    bb = bg + bm * Math.Sin(av);
                                    bt = k;
                                    bu = i;
                                }
                                // Pass 2 repeats the same angle work and flips only the sign of
                                // the displacement, so its point lies at the same distance bm on
                                // the opposite side.
                                if (cu == 2)
                                {
                                    am = xr[1 - 1 + 1] - xr[0];
                                    ao = yr[1 - 1 + 1] - yr[0];
                                    ass = Math.Atan2(ao, am);
                                    if (ass < 0)
                                    {
                                        ass = ass + 2 * bl;
                                    }
                                    av = ass - 0.5 * bl;
                                    if (av < 0)
                                    {
                                        av = av + 2 * bl;
                                    }
                                    bf = 0.5 * (xr[1 - 1 + 1] + xr[0]);
                                    bg = 0.5 * (yr[1 - 1 + 1] + yr[0]);
                                    az = bf - bm * Math.Cos(av);
                                    bb = bg - bm * Math.Sin(av);
                                    bt = l;
                                    bu = j;
                                }
                                // ParallelLine takes the displaced midpoint, bm and the al + 1
                                // geodetic vertices and returns c points in x/y. SplineToSpl then
                                // smooths them into xit/yit, c becomes the spline's last index aa,
                                // and the spline points are copied back into x/y.
                                ParallelLine(az, bb, bm, al, ref xr, ref yr, out c, ref x, ref y);
                                SplineToSpl(c, x, y, out aa, xit, yit);
                                c = aa;
                                for (int cv = 0; cv <= c; cv++)
                                {
                                    x[cv] = xit[cv];
                                    y[cv] = yit[cv];
                                }
                            }
                            // Both kinds of side copy are treated as geodetic values here. Every
                            // vertex 0..c is converted to rounded window coordinates before the
                            // patterns cut it.
                            for (int cw = 0; cw <= c; cw++)
                            {
                                XYtoWIN(x[cw], y[cw], scaleWin, xBeg, yBeg, xWin, yWin, out d, out e);
                                x[cw] = d;
                                y[cw] = e;
                            }
                            // Styles 1 and 2 on a side copy give one part per segment, so the copy
                            // is drawn solid at vertex resolution with width bu.
                            if (bt == 1 || bt == 2)
                            {
                                // Линия из черточек
                                for (int cx = 1; cx <= c; cx++)
                                {
                                    q = Convert.ToInt32(x[cx - 1]);
                                    r = Convert.ToInt32(y[cx - 1]);
                                    s = Convert.ToInt32(x[cx]);
                                    w = Convert.ToInt32(y[cx]);
                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    // -----------------
                                    kLinePart++;
                                    xPart1[kLinePart - 1 + 1] = am;
                                    yPart1[kLinePart - 1 + 1] = ao;
                                    WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    xPart2[kLinePart - 1 + 1] = am;
                                    yPart2[kLinePart - 1 + 1] = ao;
                                    iLineWid[kLinePart - 1 + 1] = bu;
                                    // -----------------
                                    nPenPart[kLinePart - 1 + 1] = h;
                                }
                            }
                            // Styles 3 and 4 draw runs of bv segments, from vertex by to bz, and
                            // then skip bw vertices. With c = 10, bv = 2 and bw = 1 the runs are
                            // 0-2, 3-5 and 6-8. The next run would pass the end, and with one
                            // segment left (c - by < 2) nothing more is drawn. The loop also ends
                            // when bv + bw is 0, since by would never advance.
                            if (bt == 3 || bt == 4)
                            {
                                // Линия из точек
                                by = 0;
                                bz = 0;
                                do
                                {
                                    bz = by + bv;
                                    // When a run would reach or pass the last vertex and at least
                                    // two segments remain, the remaining segments from by to c
                                    // form the final run, and the loop ends.
                                    if (by < c && bz >= c)
                                    {
                                        if (c - by < 2)
                                        {
                                            break;
                                        }
                                        for (int cy = by + 1; cy <= c; cy++)
                                        {
                                            q = Convert.ToInt32(x[cy - 1]);
                                            r = Convert.ToInt32(y[cy - 1]);
                                            s = Convert.ToInt32(x[cy]);
                                            w = Convert.ToInt32(y[cy]);
                                            WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                            // -----------------
                                            kLinePart++;
                                            xPart1[kLinePart - 1 + 1] = am;
                                            yPart1[kLinePart - 1 + 1] = ao;
                                            WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                            xPart2[kLinePart - 1 + 1] = am;
                                            yPart2[kLinePart - 1 + 1] = ao;
                                            iLineWid[kLinePart - 1 + 1] = bu;
                                            // -----------------
                                            nPenPart[kLinePart - 1 + 1] = h;
                                        }
                                        break;
                                    }
                                    // -------
                                    for (int cz = by + 1; cz <= bz; cz++)
                                    {
                                        q = Convert.ToInt32(x[cz - 1]);
                                        r = Convert.ToInt32(y[cz - 1]);
                                        s = Convert.ToInt32(x[cz]);
                                        w = Convert.ToInt32(y[cz]);
                                        // -----------------
                                        WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        kLinePart++;
                                        xPart1[kLinePart - 1 + 1] = am;
                                        yPart1[kLinePart - 1 + 1] = ao;
                                        WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        xPart2[kLinePart - 1 + 1] = am;
                                        yPart2[kLinePart - 1 + 1] = ao;
                                        iLineWid[kLinePart - 1 + 1] = bu;
                                        // -----------------
                                        nPenPart[kLinePart - 1 + 1] = h;
                                    }
                                    by = bz + bw;
                                }
                                while (by < c && bz < c && bv + bw > 0);
                            }
                            // Style 5 draws a run of bv segments, skips bw vertices, draws a run
                            // of bx segments and skips bw again, then repeats. The loop also stops
                            // when all three counts are 0.
                            if (bt == 5)
                            {
                                // Штриховая линия из точек
                                by = 0;
                                bz = 0;
                                do
                                {
                                    bz = by + bv;
                                    if (by < c && bz >= c)
                                    {
                                        if (c - by < 2)
                                        {
                                            break;
                                        }
                                        for (int da = by + 1; da <= c; da++)
                                        {
                                            q = Convert.ToInt32(x[da - 1]);
                                            r = Convert.ToInt32(y[da - 1]);
                                            s = Convert.ToInt32(x[da]);
                                            w = Convert.ToInt32(y[da]);
                                            // -----------------
                                            WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                            kLinePart++;
                                            xPart1[kLinePart - 1 + 1] = am;
                                            yPart1[kLinePart - 1 + 1] = ao;
                                            WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                            xPart2[kLinePart - 1 + 1] = am;
                                            yPart2[kLinePart - 1 + 1] = ao;
                                            iLineWid[kLinePart - 1 + 1] = bu;
                                            // -----------------
                                            nPenPart[kLinePart - 1 + 1] = h;
                                        }
                                        break;
                                    }
                                    // -------
                                    for (int db = by + 1; db <= bz; db++)
                                    {
                                        q = Convert.ToInt32(x[db - 1]);
                                        r = Convert.ToInt32(y[db - 1]);
                                        s = Convert.ToInt32(x[db]);
                                        w = Convert.ToInt32(y[db]);
                                        // -----------------
                                        WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        kLinePart++;
                                        xPart1[kLinePart - 1 + 1] = am;
                                        yPart1[kLinePart - 1 + 1] = ao;
                                        WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        xPart2[kLinePart - 1 + 1] = am;
                                        yPart2[kLinePart - 1 + 1] = ao;
                                        iLineWid[kLinePart - 1 + 1] = bu;
                                        // -----------------
                                        nPenPart[kLinePart - 1 + 1] = h;
                                    }
                                    // -------
                                    by = bz + bw;
                                    // If the skip after the first run lands on or past the last
                                    // vertex, nothing is left to draw.
                                    if (by >= c)
                                    {
                                        break;
                                    }
                                    bz = by + bx;
                                    // The second run is drawn only whole. If it would end past
                                    // vertex c it is not shortened, and the loop ends.
                                    if (bz > c)
                                    {
                                        break;
                                    }
                                    for (int dc = by + 1; dc <= bz; dc++)
                                    {
                                        q = Convert.ToInt32(x[dc - 1]);
                                        r = Convert.ToInt32(y[dc - 1]);
                                        s = Convert.ToInt32(x[dc]);
                                        w = Convert.ToInt32(y[dc]);
                                        // -----------------
                                        WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        kLinePart++;
                                        xPart1[kLinePart - 1 + 1] = am;
                                        yPart1[kLinePart - 1 + 1] = ao;
                                        WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        xPart2[kLinePart - 1 + 1] = am;
                                        yPart2[kLinePart - 1 + 1] = ao;
                                        iLineWid[kLinePart - 1 + 1] = bu;
                                        // -----------------
                                        nPenPart[kLinePart - 1 + 1] = h;
                                    }
                                    by = bz + bw;
                                }
                                while (by < c && bz < c && bv + bw + bx > 0);
                            }
                            // Style 6 draws a run of bv segments, skips bw + bx vertices, places a
                            // single point at the vertex reached, then skips 2 * bw more before
                            // the next run. With bv = 2, bw = 1, bx = 1 and c = 12, it draws run
                            // 0-2, a point at 4, run 6-8 and a point at 10. by then reaches 12 and
                            // the loop ends.
                            if (bt == 6)
                            {
                                // Штриховая линия из очень малых точек
                                by = 0;
                                bz = 0;
                                do
                                {
                                    bz = by + bv;
                                    if (by < c && bz >= c)
                                    {
                                        if (c - by < 2)
                                        {
                                            break;
                                        }
                                        for (int dd = by + 1; dd <= c; dd++)
                                        {
                                            q = Convert.ToInt32(x[dd - 1]);
                                            r = Convert.ToInt32(y[dd - 1]);
                                            s = Convert.ToInt32(x[dd]);
                                            w = Convert.ToInt32(y[dd]);
                                            // -----------------
                                            WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                            kLinePart++;
                                            xPart1[kLinePart - 1 + 1] = am;
                                            yPart1[kLinePart - 1 + 1] = ao;
                                            WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                            xPart2[kLinePart - 1 + 1] = am;
                                            yPart2[kLinePart - 1 + 1] = ao;
                                            iLineWid[kLinePart - 1 + 1] = bu;
                                            // -----------------
                                            nPenPart[kLinePart - 1 + 1] = h;
                                        }
                                        break;
                                    }
                                    // -------
                                    for (int de = by + 1; de <= bz; de++)
                                    {
                                        q = Convert.ToInt32(x[de - 1]);
                                        r = Convert.ToInt32(y[de - 1]);
                                        s = Convert.ToInt32(x[de]);
                                        w = Convert.ToInt32(y[de]);
                                        // -----------------
                                        WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        kLinePart++;
                                        xPart1[kLinePart - 1 + 1] = am;
                                        yPart1[kLinePart - 1 + 1] = ao;
                                        WINtoXY(s, w, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                        xPart2[kLinePart - 1 + 1] = am;
                                        yPart2[kLinePart - 1 + 1] = ao;
                                        iLineWid[kLinePart - 1 + 1] = bu;
                                        // -----------------
                                        nPenPart[kLinePart - 1 + 1] = h;
                                    }
                                    // -------
                                    by = bz + bw + bx;
                                    // When the jump reaches or passes the last vertex, no point is
                                    // placed and the loop ends.
                                    if (by >= c)
                                    {
                                        break;
                                    }
                                    q = Convert.ToInt32(x[by - 1 + 1]);
                                    r = Convert.ToInt32(y[by - 1 + 1]);
                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    // --------------------------------
                                    kPntPart++;
                                    xPntPart[kPntPart - 1 + 1] = am;
                                    yPntPart[kPntPart - 1 + 1] = ao;
                                    nBruPnt[kPntPart - 1 + 1] = h;
                                    by = by + 2 * bw;
                                }
                                while (by < c && bz < c && bv + bw + bx > 0);
                            }
                            // Style 7 on a side copy places single points every bw vertices,
                            // stopping before the last vertex, as in the lower-base branch.
                            if (bt == 7)
                            {
                                // Линия из очень малых точек
                                by = 0;
                                do
                                {
                                    by = by + bw;
                                    if (by >= c || bw <= 0)
                                    {
                                        break;
                                    }
                                    q = Convert.ToInt32(x[by - 1 + 1]);
                                    r = Convert.ToInt32(y[by - 1 + 1]);
                                    WINtoXY(q, r, scaleToGeo, xBeg, yBeg, xWin, yWin, out am, out ao);
                                    // --------------------------------
                                    kPntPart++;
                                    xPntPart[kPntPart - 1 + 1] = am;
                                    yPntPart[kPntPart - 1 + 1] = ao;
                                    nBruPnt[kPntPart - 1 + 1] = h;
                                }
                                while (by < c);
                            }
                        }
                    }
                }
                else
                {
                    // For a straight line, FormLineStyle receives the al + 1 geodetic vertices in
                    // xr/yr with the first style and width. It advances kLinePart and kPntPart
                    // through its ref arguments.
                    if (n < 8)
                    {
                        FormLineStyle(h, k, i, al, xr, yr, x, y, scaleWin, xBeg, yBeg, xWin, yWin, ref kLinePart, xPart1, yPart1, xPart2, yPart2, iLineWid, nPenPart, ref kPntPart, xPntPart, yPntPart, nBruPnt, scaleToGeo);
                    }
                    // Straight base-8 lines use the same midpoint construction as the curve
                    // passes: one reference point bm along the turned direction av, and one bm
                    // against it.
                    if (n == 8)
                    {
                        am = xr[1 - 1 + 1] - xr[0];
                        ao = yr[1 - 1 + 1] - yr[0];
                        ass = Math.Atan2(ao, am);
                        if (ass < 0)
                        {
                            ass = ass + 2 * bl;
                        }
                        av = ass - 0.5 * bl;
                        if (av < 0)
                        {
                            av = av + 2 * bl;
                        }
                        bf = 0.5 * (xr[1 - 1 + 1] + xr[0]);
                        bg = 0.5 * (yr[1 - 1 + 1] + yr[0]);
                        az = bf + bm * Math.Cos(av);
                        bb = bg + bm * Math.Sin(av);
                        // z is zeroed before each ParallelLine call, and a side is drawn only when
                        // z comes back at least 1. The second side, with style l and width j, is
                        // tried only after the first side was drawn.
                        z = 0;
                        ParallelLine(az, bb, bm, al, ref xr, ref yr, out z, ref xit, ref yit);
                        if (z >= 1)
                        {
                            //-------Линия 
                            FormLineStyle(h, k, i, z, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin, ref kLinePart, xPart1, yPart1, xPart2, yPart2, iLineWid, nPenPart, ref kPntPart, xPntPart, yPntPart, nBruPnt, scaleToGeo);
                            // The second side reuses bf, bg and av from the first and only flips
                            // the sign of the displacement.
                            az = bf - bm * Math.Cos(av);
                            bb = bg - bm * Math.Sin(av);
                            z = 0;
                            ParallelLine(az, bb, bm, al, ref xr, ref yr, out z, ref xit, ref yit);
                            if (z >= 1)
                            {
                                // --------Линия 
                                FormLineStyle(h, l, j, z, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin, ref kLinePart, xPart1, yPart1, xPart2, yPart2, iLineWid, nPenPart, ref kPntPart, xPntPart, yPntPart, nBruPnt, scaleToGeo);
                            }
                        }
                    }
                }
            }
        }
    }
}
