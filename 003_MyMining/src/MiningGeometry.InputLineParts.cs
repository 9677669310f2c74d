/*
 * Breaks each polyline of a layer into straight pieces with a width and pen, and into single
 * marker points, according to the line's style. For each line the style index is looked up through
 * the n2Sign/n1Sign symbol table. Vertices are turned into integer coordinates with XYtoWIN,
 * distances along the path are measured in those units, and every cut point goes back through
 * WINtoXY into the 1-based outputs: xPart1/yPart1 to xPart2/yPart2 with iLineWid and nPenPart,
 * counted by kLinePart, and xPntPart/yPntPart/nBruPnt, counted by kPntPart. Lines with a positive
 * rRad are cut here, either by running length or by vertex counts; all other lines go to
 * FormLineStyle. Base style 8 draws two copies offset to each side by stPart. The x, y, xr, yr,
 * xit and yit arrays are scratch buffers that are overwritten for every line, while both counters
 * keep growing across all lines of one call.
 */
using System;
using System.Windows.Forms;
namespace MyMining
{
    internal partial class MiningGeometry
    {
        /*----------------------------------------------------------------------*/
        public static void FormInputLine
          (int kLine, int[] k1,int[] k2,double[] xLin,double[] yLin, int[] nSymb
            , double[] dstLine, double[] rRad, double[] xRad, double[] yRad
            , double scaleWin, double xBeg, double yBeg, int xWin, int yWin
            , int[] nColLine, int[] iWd1, int[] iWd2, int[] iSt1, int[] iSt2, int[] nBase
            , double[] x, double[] y, double[] xit, double[] yit, double[] xr, double[] yr
            , int kSymbLine, int[] n1Sign, int[] n2Sign
            , out int kLinePart, double[] xPart1, double[] yPart1
            , double[] xPart2, double[] yPart2, int[] iLineWid, int[] nPenPart
            , out int kPntPart, double[] xPntPart, double[] yPntPart, int[] nBruPnt
            , double scaleToGeo)
        {
            /*----------------------------------------------------------------------*/
            // разбивка ломаных линий на отдельные части для бесштриховых линий

            int i, i1, i2, i3, i4, i5, i6, iCol, j, jj, jj1, jj2, jj3, jj4, jj5;
            // k3 and kk3 hold the last filled index, not the count, of the integer-coordinate
            // buffer x/y and of the world buffer xr/yr. k3 is also reused as a size bound and as
            // the last index returned by the spline and offset helpers.
            int k3, kk, kk3, ku, kSpl, kPeriod;
            // Integer copies of buffer coordinates, used only as inputs to WINtoXY.
            int i31, i32, i33, i34;
            int xW, yW, xW1, yW1, xW2, yW2;
            // dst1 is the running length along the path, and dst_1, dst2, dst3 and dst4 are the
            // running lengths at which the next piece must close or open. dstLen is the total path
            // length, which serves as a threshold that the loops never reach before their final
            // vertex.
            double stRelt, dx, dy, dst1, dst_1, dst2, dst3, dst4, dstLen;
            double x1, y1, x4, y4, r1, a1, a2, a3, a4, dd4;
            // Angles below are brought into the range [0, 2*pi) with this constant.
            double pi = 3.1415926;
            // stPart is declared outside the line loop, so a line with a negative dstLine keeps
            // the value set for the previous line, or 0 for the first line.
            double stPart = 0d;

            // StyleParameters fills indices 1 to 3. Index 0 is never written or read in this
            // method.
            int[] iOut = new int[4];

            // Both counters are zeroed before any early return, so a caller always sees counts
            // from this call only.
            kLinePart = 0;
            kPntPart = 0;
            dd4 = 0d;
            if (kLine == 0)
                return;
            // The helpers receive indx_i by reference, starting from 999999. Afterwards kLine is
            // compared against it, and the method returns with a message box if kLine is larger.
            int indx_i = 999999;
            intArray(k1, ref indx_i);
            intArray(k2, ref indx_i);
            intArray(nSymb, ref indx_i);
            doubleArray(dstLine, ref indx_i);
            doubleArray(rRad, ref indx_i);
            doubleArray(xRad, ref indx_i);
            doubleArray(yRad, ref indx_i);

            if (kLine > indx_i)
            {
                MessageBox.Show("Index array DrawInputLine");
                return;
            }
            // The last line's end index, k2[kLine], is the bound checked against the eight point
            // and work arrays.
            k3 = k2[kLine];
            indx_i = 999999;
            doubleArray(xLin, ref indx_i);
            doubleArray(yLin, ref indx_i);
            doubleArray(x, ref indx_i);
            doubleArray(y, ref indx_i);
            doubleArray(xr, ref indx_i);
            doubleArray(yr, ref indx_i);
            doubleArray(xit, ref indx_i);
            doubleArray(yit, ref indx_i);
            if (k3 > indx_i)
            {
                MessageBox.Show("Index array DrawInputLine");
                return;
            }
            k3 = 0;
            // Input lines are numbered from 1 to kLine, matching the 1-based k1, k2, nSymb,
            // dstLine and rRad arrays.
            for (i1 = 1; i1 <= kLine; i1++)    /* цикл по всем отдельным линиям слоя */
            {
                // If no symbol entry matches, i stays 0, and every style attribute below is read
                // from index 0.
                i = 0;
                // The n2Sign column is searched first. A match in either column still yields the
                // n1Sign value of that entry as the style index.
                for (i2 = 1; i2 <= kSymbLine; i2++)
                {
                    if (n2Sign[i2] > 0 && n2Sign[i2] == nSymb[i1])
                    {
                        i = n1Sign[i2];
                        break;
                    }
                }

                // Only when no n2Sign entry matched is nSymb compared directly with n1Sign.
                if (i == 0)
                {
                    for (i2 = 1; i2 <= kSymbLine; i2++)
                    {
                        if (n1Sign[i2] > 0 && n1Sign[i2] == nSymb[i1])
                        {
                            i = n1Sign[i2];
                            break;
                        }
                    }
                }

                /* i - пернесенный стиль */
                iCol = nColLine[i];        /* цвет */
                // i2 and i3 are the widths, i4 and i5 the style codes, and i6 the base style that
                // picks the drawing method further on. The pass-2 values i3 and i5 are used only
                // when the base style is 8.
                i2 = iWd1[i];         /* ширина 1 */
                i3 = iWd2[i];         /* ширина 2 */
                i4 = iSt1[i];         /* стиль 1 */
                i5 = iSt2[i];         /* стиль 2 */
                i6 = nBase[i];      /* базовый стиль */
                // stRelt becomes the half offset stPart used by base style 8: a value of 0 gives
                // 1, and a positive value is halved, so 0.4 gives 0.2. A negative value leaves
                // stPart unchanged.
                stRelt = dstLine[i1];
                if (stRelt == 0d)
                    stPart = 1d;
                else if (stRelt > 0d) /* была линия с двойной штриховкой - 50% подставляем */
                    stPart = 0.5 * stRelt;

                // k1[i1] and k2[i1] bound this line's vertices in xLin/yLin, both ends inclusive.
                jj1 = k1[i1];
                jj2 = k2[i1];       /* начальные точки полилинии */
                // Starting at -1 means the first copied vertex lands at index 0.
                k3 = -1;

                kk3 = -1;
                for (jj = jj1; jj <= jj2; jj++)
                {
                    // XYtoWIN returns integers that are stored in the double arrays. The later
                    // Convert.ToInt32 calls on x and y therefore round nothing away unless a
                    // helper has written fractional values.
                    XYtoWIN(xLin[jj], yLin[jj], scaleWin, xBeg, yBeg, xWin, yWin, out xW1, out yW1);
                    k3 = k3 + 1;
                    x[k3] = xW1;
                    y[k3] = yW1;
                    kk3 = kk3 + 1;
                    // xr/yr keep the untransformed coordinates that the spline and offset helpers
                    // work on.
                    xr[kk3] = xLin[jj];
                    yr[kk3] = yLin[jj];
                } /* end for jj */

                // These defaults, the first style code and first width, are the values used unless
                // a base-style-8 pass replaces them.
                kk = i4;
                ku = i2;

                // The three lengths returned for style i4 drive the dash, gap and short-dash sizes
                // below, both as running lengths and, converted, as vertex counts.
                StyleParameters(kk, out iOut[1], out iOut[2], out iOut[3]);
                // A positive rRad sends the line through the vertex-by-vertex cutting below. Zero
                // or negative sends it to FormLineStyle in the else branch.
                if (rRad[i1] > 0d)
                {
                    // A value of exactly 1 replaces the copied vertices with the spline of xr/yr,
                    // and k3 becomes the spline's last index.
                    if (rRad[i1] == 1d)
                    {
                        SplineToSpl(kk3, xr, yr, out k3, xit, yit);
                        for (jj = 0; jj <= k3; jj++)
                        {
                            XYtoWIN(xit[jj], yit[jj], scaleWin, xBeg, yBeg, xWin, yWin, out xW, out yW);
                            x[jj] = xW;
                            y[jj] = yW;
                        }
                    }
                    /*
                     * параметры линейного стиля
                     */
                    jj1 = 0;
                    // jj1 adds up rounded segment lengths until the sum reaches iOut[1] or the
                    // last vertex is hit, then is replaced by that vertex index. For example, with
                    // segments 4.4, 3.6 and 5, and iOut[1] = 10, the sums are 4, 8 and 13, so jj1
                    // = 3. With a single vertex, k3 is 0 and jj1 stays 0.
                    for (jj = 1; jj <= k3; jj++)
                    {
                        dx = x[jj] - x[jj - 1];
                        dy = y[jj] - y[jj - 1];
                        dst1 = Math.Sqrt(dx * dx + dy * dy);
                        jj1 = jj1 + Convert.ToInt32(dst1);
                        if (jj1 >= iOut[1] || jj == k3)
                        {
                            jj1 = jj;
                            break;
                        }
                    } /* end for jj */
                    // jj2 is found in the same way as jj1, using iOut[2]. It is later used as a
                    // gap length counted in vertices.
                    jj2 = 0;
                    for (jj = 1; jj <= k3; jj++)
                    {
                        dx = x[jj] - x[jj - 1];
                        dy = y[jj] - y[jj - 1];
                        dst2 = Math.Sqrt(dx * dx + dy * dy);
                        jj2 = jj2 + Convert.ToInt32(dst2);
                        if (jj2 >= iOut[2] || jj == k3)
                        {
                            jj2 = jj;
                            break;
                        }
                    } /* end for jj */
                    // Unlike jj1 and jj2, this search has no forced stop at the last vertex. jj3
                    // becomes an index only when the sum reaches iOut[3].
                    jj3 = 0;
                    for (jj = 1; jj <= k3; jj++)
                    {
                        dx = x[jj] - x[jj - 1];
                        dy = y[jj] - y[jj - 1];
                        dst3 = Math.Sqrt(dx * dx + dy * dy);
                        jj3 = jj3 + Convert.ToInt32(dst3);
                        if (jj3 >= iOut[3])
                        {
                            jj3 = jj;
                            break;
                        }
                    }      /* end for jj */
                    /* 
                     * рисованиме неоднородных линий
                     */
                    if (i6 < 8)
                    {
                        // Style codes 1 and 2 split the line into consecutive touching pieces,
                        // each ending at the first vertex where the running length reaches the
                        // next multiple of about iOut[1]/4.
                        if (kk == 1 || kk == 2) /* сплошная и бесшляговая */
                        {
                            i31 = Convert.ToInt32(x[0]); i32 = Convert.ToInt32(y[0]);
                            WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                            kLinePart = kLinePart + 1;
                            xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                            dst1 = 0d;
                            // iOut is an int array, so this is integer division: iOut[1] = 10
                            // gives 2, and 3 gives 0, which closes a piece at every vertex.
                            dst_1 = iOut[1] / 4;
                            for (jj = 1; jj <= k3; jj++)
                            {
                                x1 = x[jj] - x[jj - 1];
                                y1 = y[jj] - y[jj - 1];
                                dst1 = dst1 + Math.Sqrt(x1 * x1 + y1 * y1);
                                // The final vertex always closes the current piece and ends the
                                // loop, before the threshold test can open a piece that would
                                // never be closed.
                                if (jj == k3)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1;
                                    yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    break;     /* end all polyline */
                                }
                                // A piece is cut only at a vertex, so a long segment can carry a
                                // piece past its threshold. The next threshold is measured from
                                // where the cut actually happened.
                                if (dst1 >= dst_1)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1;
                                    yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    dst_1 = dst1 + iOut[1] / 4;
                                    kLinePart = kLinePart + 1;
                                    xPart1[kLinePart] = x1;
                                    yPart1[kLinePart] = y1;
                                }
                            } /* end for jj */
                        }
                        /*
                         * cтрихпунктирная линия
                         */
                        if (kk == 3 || kk == 4)
                        {
                            // kPeriod only sets the first gap threshold. Because dst2 is reset
                            // when the first dash closes, kPeriod has no effect afterwards.
                            kPeriod = iOut[1] + iOut[2] + iOut[3];
                            i31 = Convert.ToInt32(x[0]); i32 = Convert.ToInt32(y[0]);
                            WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                            kLinePart = kLinePart + 1;
                            xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                            dst1 = 0d;
                            // Trace with iOut = (20, 5, 3) and vertices at running lengths 0, 12,
                            // 22, 26 and 30. At 22 the dash closes, dst_1 becomes 47 and dst2
                            // becomes 27. At 30 a new dash opens, dst_1 becomes 50 and dst2
                            // becomes 55.
                            dst_1 = iOut[1];
                            dst2 = kPeriod;

                            for (jj = 1; jj <= k3; jj++)
                            {
                                x1 = x[jj] - x[jj - 1];
                                y1 = y[jj] - y[jj - 1];
                                dst1 = dst1 + Math.Sqrt(x1 * x1 + y1 * y1);
                                // The final vertex becomes the end of piece number kLinePart, and
                                // the loop stops before the dash and gap tests run.
                                if (jj == k3)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1;
                                    yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    break;
                                } /* end if jj=k3 */
                                // Closing a dash moves the gap end to iOut[2] past this vertex,
                                // and the next dash end a further iOut[1] beyond that.
                                if (dst1 >= dst_1)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    dst_1 = dst1 + iOut[2] + iOut[1];
                                    dst2 = dst1 + iOut[2];
                                }
                                // This test runs after the closing test on the same vertex, so if
                                // iOut[2] is not positive a new dash opens at the same vertex that
                                // closed the last one.
                                if (dst1 >= dst2)
                                {
                                    i31 = Convert.ToInt32(x[jj]);
                                    i32 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kLinePart = kLinePart + 1;
                                    xPart1[kLinePart] = x1;
                                    yPart1[kLinePart] = y1;
                                    dst_1 = dst1 + iOut[1]; dst2 = dst1 + iOut[1] + iOut[2];
                                }
                            } /* end for jj */
                        }
                        /* 
                         * одинарный пунктир
                         */
                        if (kk == 5)
                        {
                            // The total length is computed first so that it can stand in for
                            // thresholds that must not fire yet. Only one of dst_1 to dst4 is live
                            // at a time.
                            dstLen = 0d;
                            for (jj = 1; jj <= k3; jj++)
                            {
                                x1 = x[jj] - x[jj - 1];
                                y1 = y[jj] - y[jj - 1];
                                dstLen = dstLen + Math.Sqrt(x1 * x1 + y1 * y1);
                            }

                            i31 = Convert.ToInt32(x[0]); i32 = Convert.ToInt32(y[0]);
                            WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                            kLinePart = kLinePart + 1;
                            xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                            // The cycle runs: dash until iOut[1], gap iOut[2], short dash iOut[3],
                            // gap iOut[2], and then a long dash again. For iOut = (10, 3, 2), cuts
                            // fall at the first vertices at or beyond 10, 13, 15, 18 and 28.
                            dst1 = 0d;
                            dst_1 = iOut[1];
                            dst2 = dstLen;
                            dst3 = dstLen;
                            dst4 = dstLen;
                            for (jj = 1; jj <= k3; jj++)
                            {
                                x1 = x[jj] - x[jj - 1];
                                y1 = y[jj] - y[jj - 1];
                                dst1 = dst1 + Math.Sqrt(x1 * x1 + y1 * y1);
                                if (jj == k3)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    break;
                                }
                                // Each of the four tests below arms the next threshold and disarms
                                // the others by setting them to dstLen, so the states follow each
                                // other in a fixed order.
                                if (dst1 >= dst_1)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    dst_1 = dstLen;
                                    dst2 = dst1 + iOut[2];
                                    dst3 = dstLen;
                                    dst4 = dstLen;
                                }
                                // The gap has ended, so a new piece opens here. The next state to
                                // wait for is the end of the short dash, iOut[3] further on.
                                if (dst1 >= dst2)
                                {
                                    i31 = Convert.ToInt32(x[jj]);
                                    i32 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kLinePart = kLinePart + 1;
                                    xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                    dst_1 = dstLen;
                                    dst2 = dstLen;
                                    dst3 = dst1 + iOut[3];
                                    dst4 = dstLen;
                                }
                                // The short dash closes here, and a second gap of iOut[2] follows
                                // before the next long dash.
                                if (dst1 >= dst3)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    dst_1 = dstLen;
                                    dst2 = dstLen;
                                    dst3 = dstLen;
                                    dst4 = dst1 + iOut[2];
                                }
                                // After the second gap a long dash opens, and its end is set
                                // iOut[1] ahead, which restarts the cycle.
                                if (dst1 >= dst4)
                                {
                                    i31 = Convert.ToInt32(x[jj]);
                                    i32 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kLinePart = kLinePart + 1;
                                    xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                    dst_1 = dst1 + iOut[1]; dst2 = dstLen;
                                    dst3 = dstLen;
                                    dst4 = dstLen;
                                }
                            } /* end for jj */
                        }
                        /* 
                         * двойной пунктир
                         */
                        if (kk == 6)
                        {
                            // In this branch, style code 6 runs exactly the same dash, gap,
                            // short-dash, gap sequence as style code 5.
                            dstLen = 0d;
                            for (jj = 1; jj <= k3; jj++)
                            {
                                x1 = x[jj] - x[jj - 1];
                                y1 = y[jj] - y[jj - 1];
                                dstLen = dstLen + Math.Sqrt(x1 * x1 + y1 * y1);
                            }

                            i31 = Convert.ToInt32(x[0]); i32 = Convert.ToInt32(y[0]);
                            WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                            kLinePart = kLinePart + 1;
                            xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                            dst1 = 0d;
                            dst_1 = iOut[1];
                            dst2 = dstLen;
                            dst3 = dstLen;
                            dst4 = dstLen;
                            for (jj = 1; jj <= k3; jj++)
                            {
                                x1 = x[jj] - x[jj - 1];
                                y1 = y[jj] - y[jj - 1];
                                dst1 = dst1 + Math.Sqrt(x1 * x1 + y1 * y1);
                                if (jj == k3)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    break;
                                }
                                if (dst1 >= dst_1)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    dst_1 = dstLen;
                                    dst2 = dst1 + iOut[2];
                                    dst3 = dstLen;
                                    dst4 = dstLen;
                                }
                                if (dst1 >= dst2)
                                {
                                    i31 = Convert.ToInt32(x[jj]);
                                    i32 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kLinePart = kLinePart + 1;
                                    xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                    dst_1 = dstLen;
                                    dst2 = dstLen;
                                    dst3 = dst1 + iOut[3];
                                    dst4 = dstLen;
                                }
                                if (dst1 >= dst3)
                                {
                                    i33 = Convert.ToInt32(x[jj]);
                                    i34 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i33, i34, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                    dst_1 = dstLen;
                                    dst2 = dstLen;
                                    dst3 = dstLen;
                                    dst4 = dst1 + iOut[2];
                                }
                                if (dst1 >= dst4)
                                {
                                    i31 = Convert.ToInt32(x[jj]);
                                    i32 = Convert.ToInt32(y[jj]);
                                    WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kLinePart = kLinePart + 1;
                                    xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                    dst_1 = dst1 + iOut[1]; dst2 = dstLen;
                                    dst3 = dstLen;
                                    dst4 = dstLen;
                                }
                            } /* end for jj */
                        }
                        /* 
                         * рисование пунктирной линии - реек
                         */
                        if (kk == 7)
                        {
                            // Markers go on every jj2-th vertex, strictly before the last one. For
                            // example, k3 = 10 and jj2 = 3 give points at vertices 3, 6 and 9. A
                            // non-positive jj2 produces no points.
                            jj5 = 0;
                            do
                            {
                                jj5 = jj5 + jj2;
                                if (jj5 >= k3 || jj2 <= 0)
                                    break;
                                i31 = Convert.ToInt32(x[jj5]); i32 = Convert.ToInt32(y[jj5]);
                                WINtoXY(i31, i32, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                kPntPart = kPntPart + 1;
                                xPntPart[kPntPart] = x1; yPntPart[kPntPart] = y1;
                                nBruPnt[kPntPart] = iCol;
                            } while (jj5 < k3);
                        } /* end if kk = 7 */
                    }
                    // Base style 8 draws two passes. Pass 1 uses style i4 and width i2, and pass 2
                    // uses style i5 and width i3. Both passes reuse jj1 to jj3, which were
                    // computed from style i4 on the unshifted path.
                    if (i6 == 8)
                    {
                        for (jj = 1; jj <= 2; jj++)
                        {
                            // For an rRad above 1, ParallelArcCircle builds the pass's path at
                            // radius rRad - stPart on pass 1 and rRad + stPart on pass 2. It
                            // receives xRad/yRad through local copies.
                            if (rRad[i1] > 1d)
                            {
                                if (jj == 1)
                                {
                                    dd4 = rRad[i1] - stPart;
                                    kk = i4;
                                    ku = i2;
                                }

                                if (jj == 2)
                                {
                                    dd4 = rRad[i1] + stPart;
                                    kk = i5;
                                    ku = i3;
                                }

                                var xRad1 = xRad[i1]; var yRad1 = yRad[i1];
                                ParallelArcCircle(kk3, ref xr, ref yr, ref dd4, ref xRad1, ref yRad1, out k3, ref x, ref y,
                                    out a1, out a2, out a3, ref xit, ref yit);
                                // A pass whose generated path has fewer than three vertices, that
                                // is a last index below 2, is skipped.
                                if (k3 < 2)
                                    continue;
                            }
                            // For an rRad of exactly 1, each pass offsets the line by stPart. The
                            // offset point is taken from the midpoint of the first segment along
                            // its normal, and the result is then smoothed with SplineToSpl.
                            if (rRad[i1] == 1d)
                            {
                                x4 = 0d;
                                y4 = 0d;
                                if (jj == 1)
                                {
                                    // Example: for a first segment from (0,0) to (10,0), a1 = 0
                                    // and a2 = 3*pi/2. With stPart = 0.5 and a midpoint of (5,0),
                                    // pass 1 uses (5,-0.5) and pass 2 uses (5,0.5). This step
                                    // reads xr[1], so it needs at least two vertices.
                                    x1 = xr[1] - xr[0];
                                    y1 = yr[1] - yr[0];
                                    a1 = Math.Atan2(y1, x1);
                                    if (a1 < 0d) a1 = a1 + 2 * pi;
                                    a2 = a1 - 0.5 * pi;
                                    if (a2 < 0d) a2 = a2 + 2 * pi;
                                    a3 = 0.5 * (xr[1] + xr[0]);
                                    a4 = 0.5 * (yr[1] + yr[0]);
                                    x4 = a3 + stPart * Math.Cos(a2);
                                    y4 = a4 + stPart * Math.Sin(a2);
                                    kk = i4;
                                    ku = i2;
                                }

                                if (jj == 2)
                                {
                                    x1 = xr[1] - xr[0];
                                    y1 = yr[1] - yr[0];
                                    a1 = Math.Atan2(y1, x1);
                                    if (a1 < 0d) a1 = a1 + 2 * pi;
                                    a2 = a1 - 0.5 * pi;
                                    if (a2 < 0d) a2 = a2 + 2 * pi;
                                    a3 = 0.5 * (xr[1] + xr[0]);
                                    a4 = 0.5 * (yr[1] + yr[0]);
                                    // Pass 2 goes to the opposite side of the first segment, at
                                    // the same distance stPart.
                                    x4 = a3 - stPart * Math.Cos(a2);
                                    y4 = a4 - stPart * Math.Sin(a2);
                                    kk = i5;
                                    ku = i3;
                                }
                                r1 = stPart;

                                // The offset line is written into x/y and then splined into
                                // xit/yit. The result is copied back because the steps below read
                                // only x/y.
                                ParallelLine(x4, y4, r1, kk3, ref xr, ref yr, out k3, ref x, ref y);
                                SplineToSpl(k3, x, y, out kSpl, xit, yit);
                                k3 = kSpl;
                                for (j = 0; j <= k3; j++)
                                {
                                    x[j] = xit[j]; y[j] = yit[j];
                                }
                            }

                            // The pass's path is in the same coordinates as xr/yr at this point.
                            // It is converted to integers here so that the cutting below matches
                            // the other branches.
                            for (j = 0; j <= k3; j++)
                            {
                                XYtoWIN(x[j], y[j], scaleWin, xBeg, yBeg, xWin, yWin, out xW, out yW);
                                x[j] = xW; y[j] = yW;
                            } /* end for j */

                            // Style codes 1 and 2 in base style 8 emit every segment as its own
                            // piece, with no length-based merging.
                            if (kk == 1 || kk == 2)
                            {
                                for (j = 1; j <= k3; j++)
                                {
                                    xW1 = Convert.ToInt32(x[j - 1]);
                                    yW1 = Convert.ToInt32(y[j - 1]);
                                    xW2 = Convert.ToInt32(x[j]);
                                    yW2 = Convert.ToInt32(y[j]);
                                    WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kLinePart = kLinePart + 1;
                                    xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                    WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                    iLineWid[kLinePart] = ku;
                                    nPenPart[kLinePart] = iCol;
                                } /* end for j */
                            } /* end if kk=1 or kk=2 */

                            if (kk == 3 || kk == 4)
                            {
                                // In this branch dashes and gaps are counted in vertices rather
                                // than length: jj1 segments are drawn and then jj2 vertices are
                                // skipped. For example, k3 = 10, jj1 = 3 and jj2 = 2 draw vertices
                                // 0 to 3 and 5 to 8.
                                jj5 = 0;
                                jj4 = 0;
                                do
                                {
                                    jj4 = jj5 + jj1;
                                    // When the next dash would reach or pass the end, the
                                    // remaining segments up to k3 are drawn and the loop stops.
                                    if (jj5 < k3 && jj4 >= k3)
                                    {
                                        // A tail of only one segment is dropped rather than drawn.
                                        if (k3 - jj5 < 2)
                                            break;
                                        for (j = jj5 + 1; j <= k3; j++)
                                        {
                                            xW1 = Convert.ToInt32(x[j - 1]);
                                            yW1 = Convert.ToInt32(y[j - 1]);
                                            xW2 = Convert.ToInt32(x[j]);
                                            yW2 = Convert.ToInt32(y[j]);
                                            WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                            kLinePart = kLinePart + 1;
                                            xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                            WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                            xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                            iLineWid[kLinePart] = ku;
                                            nPenPart[kLinePart] = iCol;
                                        } /* endfor j */
                                        break;
                                    }
                                    for (j = jj5 + 1; j <= jj4; j++)
                                    {
                                        xW1 = Convert.ToInt32(x[j - 1]);
                                        yW1 = Convert.ToInt32(y[j - 1]);
                                        xW2 = Convert.ToInt32(x[j]);
                                        yW2 = Convert.ToInt32(y[j]);
                                        WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        kLinePart = kLinePart + 1;
                                        xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                        WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                        iLineWid[kLinePart] = ku;
                                        nPenPart[kLinePart] = iCol;
                                    } /* end for j */
                                    // The loop ends once the start of the next dash reaches k3, or
                                    // if jj1 + jj2 is 0, which would otherwise never advance.
                                    jj5 = jj4 + jj2;
                                } while (jj5 < k3 && jj4 < k3 && jj1 + jj2 > 0);
                            } /* end if kk=3 or kk=4 */
                            /*
                             *  линии одинарного пунктира
                             */
                            if (kk == 5)
                            {
                                // The vertex pattern here is: jj1 segments of dash, jj2 skipped,
                                // jj3 segments of short dash, and jj2 skipped again.
                                jj5 = 0;
                                jj4 = 0;
                                do
                                {
                                    jj4 = jj5 + jj1;
                                    if (jj5 < k3 && jj4 >= k3)
                                    {
                                        if (k3 - jj5 < 2)
                                            break;
                                        for (j = jj5 + 1; j <= k3; j++)
                                        {
                                            xW1 = Convert.ToInt32(x[j - 1]); yW1 = Convert.ToInt32(y[j - 1]);
                                            xW2 = Convert.ToInt32(x[j]); yW2 = Convert.ToInt32(y[j]);
                                            WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                            kLinePart = kLinePart + 1;
                                            xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                            WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                            xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                            iLineWid[kLinePart] = ku;
                                            nPenPart[kLinePart] = iCol;
                                        } /* end for  j */
                                        break;
                                    }
                                    for (j = jj5 + 1; j <= jj4; j++)
                                    {
                                        xW1 = Convert.ToInt32(x[j - 1]); yW1 = Convert.ToInt32(y[j - 1]);
                                        xW2 = Convert.ToInt32(x[j]); yW2 = Convert.ToInt32(y[j]);
                                        WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        kLinePart = kLinePart + 1;
                                        xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                        WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                        iLineWid[kLinePart] = ku;
                                        nPenPart[kLinePart] = iCol;
                                    } /* end for  j */
                                    jj5 = jj4 + jj2;
                                    // The loop stops if the gap after the long dash reaches the
                                    // end, so a trailing gap emits nothing.
                                    if (jj5 >= k3)
                                        break;
                                    jj4 = jj5 + jj3;
                                    // A short dash that would run past k3 is dropped, unlike the
                                    // long dash, whose tail is still drawn.
                                    if (jj4 > k3)
                                        break;
                                    for (j = jj5 + 1; j <= jj4; j++)
                                    {
                                        xW1 = Convert.ToInt32(x[j - 1]); yW1 = Convert.ToInt32(y[j - 1]);
                                        xW2 = Convert.ToInt32(x[j]); yW2 = Convert.ToInt32(y[j]);
                                        WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        kLinePart = kLinePart + 1;
                                        xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                        WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                        iLineWid[kLinePart] = ku;
                                        nPenPart[kLinePart] = iCol;
                                    } /* end for */
                                    jj5 = jj4 + jj2;
                                } while (jj5 < k3 && jj4 < k3 && jj1 + jj2 + jj3 > 0);
                            } /* end if kk=5 */
                            /* 
                             * линии двоного пунктира
                             */
                            if (kk == 6)
                            {
                                // The pattern here is: jj1 segments drawn, jj2 + jj3 vertices
                                // skipped, a marker point at the vertex reached, and then 2*jj2
                                // more skipped. For example, jj1 = 2, jj2 = 1, jj3 = 1 and k3 = 12
                                // give segments 0 to 2 and 6 to 8, with points at vertices 4 and
                                // 10.
                                jj5 = 0;
                                jj4 = 0;
                                do
                                {
                                    jj4 = jj5 + jj1;
                                    if (jj5 < k3 && jj4 >= k3)
                                    {
                                        if (k3 - jj5 < 2)
                                            break;
                                        for (j = jj5 + 1; j <= k3; j++)
                                        {
                                            xW1 = Convert.ToInt32(x[j - 1]); yW1 = Convert.ToInt32(y[j - 1]);
                                            xW2 = Convert.ToInt32(x[j]); yW2 = Convert.ToInt32(y[j]);
                                            WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                            kLinePart = kLinePart + 1;
                                            xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                            WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                            xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                            iLineWid[kLinePart] = ku;
                                            nPenPart[kLinePart] = iCol;
                                        } /* end for  j */
                                        break;
                                    }
                                    for (j = jj5 + 1; j <= jj4; j++)
                                    {
                                        xW1 = Convert.ToInt32(x[j - 1]); yW1 = Convert.ToInt32(y[j - 1]);
                                        xW2 = Convert.ToInt32(x[j]); yW2 = Convert.ToInt32(y[j]);
                                        WINtoXY(xW1, yW1, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        kLinePart = kLinePart + 1;
                                        xPart1[kLinePart] = x1; yPart1[kLinePart] = y1;
                                        WINtoXY(xW2, yW2, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                        xPart2[kLinePart] = x1; yPart2[kLinePart] = y1;
                                        iLineWid[kLinePart] = ku;
                                        nPenPart[kLinePart] = iCol;
                                    } /* end for  j */
                                    jj5 = jj4 + jj2 + jj3;

                                    if (jj5 >= k3)
                                        break;
                                    // The marker uses the same pen value iCol as the segments,
                                    // stored in nBruPnt.
                                    xW = Convert.ToInt32(x[jj5]); yW = Convert.ToInt32(y[jj5]);
                                    WINtoXY(xW, yW, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kPntPart = kPntPart + 1;
                                    xPntPart[kPntPart] = x1; yPntPart[kPntPart] = y1;
                                    nBruPnt[kPntPart] = iCol;
                                    jj5 = jj5 + 2 * jj2;
                                } while (jj5 < k3 && jj4 < k3 && jj1 + jj2 + jj3 > 0);
                            } /* end if kk=6 */
                            /* 
                             * рисование пунктирной линии - реек
                             */
                            if (kk == 7)
                            {
                                // Markers are placed every jj2 vertices along this pass's path, as
                                // in the single-line case above.
                                jj5 = 0;
                                do
                                {
                                    jj5 = jj5 + jj2;
                                    if (jj5 >= k3 || jj2 <= 0)
                                        break;
                                    xW = Convert.ToInt32(x[jj5]); yW = Convert.ToInt32(y[jj5]);
                                    WINtoXY(xW, yW, scaleToGeo, xBeg, yBeg, xWin, yWin, out x1, out y1);
                                    kPntPart = kPntPart + 1;
                                    xPntPart[kPntPart] = x1; yPntPart[kPntPart] = y1;
                                    nBruPnt[kPntPart] = iCol;
                                } while (jj5 < k3);
                            } /* end if kk=7 */
                        } /* end for jj */
                    }
                }
                else
                {
                    /* 
                     * рисование  неоднородных линий - ряд линий
                     */
                    if (i6 < 8)
                    {
                        // For base styles below 8, the cutting of this style is left to
                        // FormLineStyle, which receives the raw world points and the shared
                        // counters by reference.
                        FormLineStyle(iCol, i4, i2, kk3, xr, yr, x, y, scaleWin, xBeg, yBeg, xWin, yWin
                            , ref kLinePart, xPart1, yPart1, xPart2, yPart2
                            , iLineWid, nPenPart, ref kPntPart, xPntPart, yPntPart, nBruPnt
                            , scaleToGeo);
                    }
                    /* 
                     * рисование  для оснощения
                     */
                    if (i6 == 8)
                    {
                        // The two parallel copies are placed from the first segment's midpoint and
                        // normal, as in the rRad = 1 case. This reads xr[1], so it needs at least
                        // two vertices.
                        x1 = xr[1] - xr[0];
                        y1 = yr[1] - yr[0];
                        a1 = Math.Atan2(y1, x1);
                        if (a1 < 0d) a1 = a1 + 2 * pi;
                        a2 = a1 - 0.5 * pi;
                        if (a2 < 0d) a2 = a2 + 2 * pi;
                        a3 = 0.5 * (xr[1] + xr[0]);
                        a4 = 0.5 * (yr[1] + yr[0]);
                        x4 = a3 + stPart * Math.Cos(a2);
                        y4 = a4 + stPart * Math.Sin(a2);
                        kk = 0;
                        // ParallelLine writes into xit/yit here, leaving xr/yr available for the
                        // opposite copy built next.
                        ParallelLine(x4, y4, stPart, kk3, ref xr, ref yr, out kk, ref xit, ref yit);
                        // The second copy is built and drawn only when the first offset produced
                        // at least one segment.
                        if (kk >= 1)
                        {
                            FormLineStyle(iCol, i4, i2, kk, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin
                                , ref kLinePart, xPart1, yPart1, xPart2, yPart2
                                , iLineWid, nPenPart, ref kPntPart, xPntPart, yPntPart, nBruPnt
                                , scaleToGeo);
                            x4 = a3 - stPart * Math.Cos(a2);
                            y4 = a4 - stPart * Math.Sin(a2);
                            kk = 0;
                            ParallelLine(x4, y4, stPart, kk3, ref xr, ref yr, out kk, ref xit, ref yit);
                            if (kk >= 1)
                            {
                                // The second copy is drawn with the second style code i5 and width
                                // i3.
                                FormLineStyle(iCol, i5, i3, kk, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin
                                    , ref kLinePart, xPart1, yPart1, xPart2, yPart2
                                    , iLineWid, nPenPart, ref kPntPart, xPntPart, yPntPart, nBruPnt
                                    , scaleToGeo);
                            } /* end if kk=0 */
                        } /* end  if kk=0 */
                    }
                    /* 
                     * end 50-% образуемые рисуемые линии
                     */
                }
            } /* end for  i1 */
        } // FormInputLine
    }
}
