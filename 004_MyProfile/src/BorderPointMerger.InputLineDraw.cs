/*
 * Draws each input line of a drawing into a Windows Forms paint event, taking its colour, pen
 * width and dash pattern from tables indexed by the line's symbol code. DrawInputLine converts a
 * line's physical points to window positions. It turns the pixel lengths from StyleParameters into
 * point counts and then draws solid, dashed, dash-dot-dash, dash-dot or dotted runs segment by
 * segment. Lines with base code 8 are drawn twice, once offset to each side: arcs through
 * ParallelArcCircle with a smaller and a larger radius, polylines through ParallelLine with
 * resampling by SplineToSpl. Pens from the shared pnColor array have their Width changed in place
 * while drawing, so that state outlives each call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Процедура рисует входные линии с согласованием толщин и стилей линий
        /// </summary>
        /// <param name="e">описатель окна</param>
        /// <param name="kLine">число линий</param>
        /// <param name="k1">массив: индексы начала линий в массивах xLin, yLin</param>
        /// <param name="k2">массив: индексы конца линий в массивах xLin, yLin</param>
        /// <param name="xLin">массив: исходные координаты х</param>
        /// <param name="yLin">массив: исходные координаты y</param>
        /// <param name="nSymb">массив: коды символов линий</param>
        /// <param name="dstLine">массив: расстояние между линиями двойной линии</param>
        /// <param name="rRad">массив: радиус дуги; rRad=1 - линия интерполируется сплайном</param>
        /// <param name="xRad">массив: координата х центра окружности</param>
        /// <param name="yRad">массив: координата у центра окружности</param>
        /// <param name="scaleWin">масштаб изображения Win = Phys*scaleWin</param>
        /// <param name="xBeg">координата х начала рисунка</param>
        /// <param name="yBeg">координата y начала рисунка</param>
        /// <param name="xWin">координата х окна рисунка</param>
        /// <param name="yWin">координата y окна рисунка</param>
        /// <param name="iParam">признак параметра</param>
        /// <param name="n1Sign">массив кодов символов, соответствующих описаниям линий для изображения</param>
        /// <param name="n2Sign">массив кодов символов, соответствующих описаниям линий для вывода в тексте</param>
        /// <param name="brColor">массив кистей</param>
        /// <param name="pnColor">массив перьев</param>
        /// <param name="iWd1">массив толщин линий</param>
        /// <param name="iWd2">массив толщин линий со смещением</param>
        /// <param name="iSt1">массив стилей линий</param>
        /// <param name="iSt2">массив стилей линий  со смещением</param>
        /// <param name="nBase">массив кодов линий (8 - двойная граничная линия)</param>
        /// <param name="nColLine">массив кодов цветов</param>
        public static void DrawInputLine(PaintEventArgs e, int kLine, int[] k1, int[] k2,
                    double[] xLin, double[] yLin, int[] nSymb, double[] dstLine,
                    double[] rRad,  double[] xRad, double[] yRad,
                    double scaleWin, double xBeg, double yBeg, int xWin, int yWin, int[] nColLine,
                    int[] iWd1, int[] iWd2, int[] iSt1, int[] iSt2, int[] nBase,
                    double[] x, double[] y, double[] xit, double[] yit, double[] xr, double[] yr, 
                    int kSymbLine, int[] n1Sign, int[] n2Sign, SolidBrush[] brColor, Pen[] pnColor, int iParam)
        {
            Graphics g = e.Graphics;
            int k, k1Lin, k2Lin, j, i1, i2, iw1, iw2, istl1, istl2, i, ind, num1, iLine, iBlank, iDop, kp, i4, iw3, kPar;
            double dl, xk1, yk1, xk2, yk2, x1, y1, x2, y2, ang, Her, ddd, dLin, PIG;
            // PIG is a truncated π, used only to bring angles into the range [0, 2π) and to turn a
            // direction by a quarter turn.
            PIG = 3.1415926;
            // dLin and Her are declared once for all lines, so a negative dstLine leaves dLin at
            // the value set for the previous line, or 0.0 for the first line.
            dLin = 0.0;
            Her = 0.0;
            // Lines are numbered from 1 in k1, k2, nSymb, dstLine and rRad, so kLine == 0 means
            // there is nothing to draw.
            if( kLine == 0 )
            {
                return;
            }
            double r1, d1, d, dd, rArc, xArc, yArc;
            int xx1, xx2, yx, yr1, iyy1, iyy2, i3;

            // numMax starts high and is handed through each helper for the per-line arrays in
            // turn. The value left afterwards, less 3, must cover kLine; otherwise a message is
            // shown and nothing is drawn.
            int numMax = 999999;
            intArray(k1, ref numMax);
            intArray(k2, ref numMax);
            intArray(nSymb, ref numMax);
            doubleArray(dstLine, ref numMax);
            doubleArray(rRad, ref numMax);
            doubleArray(xRad, ref numMax);
            doubleArray(yRad, ref numMax);
            numMax = numMax - 3;
            if( kLine > numMax )
            {
                MessageBox.Show( "Index array DrawInputLine" );
                return;
            }
            // k2[kLine], the last point index of the last line, is taken as the largest index into
            // the point and work arrays. This relies on the lines' point ranges ascending, and it
            // is checked against a second numMax pass over those arrays.
            k = k2[kLine];
            numMax = 999999;
            doubleArray(xLin, ref numMax);
            doubleArray(yLin, ref numMax);
            doubleArray(x, ref numMax);
            doubleArray(y, ref numMax);
            doubleArray(xr, ref numMax);
            doubleArray(yr, ref numMax);
            doubleArray(xit, ref numMax);
            doubleArray(yit, ref numMax);
            if ( k > numMax )
            {
                MessageBox.Show("Index array DrawInputLine");
                return;
            }
            k = 0;
            for( i=1; i<=kLine ; i++)
            {
                //определение символа на концах линии
                ind = 0;
                // The symbol code is first looked up through n2Sign. A match at position i4 yields
                // the drawing code n1Sign[i4], entries that are zero or negative are skipped, and
                // the search stops at the first match.
                for( i4=1; i4<=kSymbLine; i4++)
                {
                    if (n2Sign[i4] > 0)
                    {
                        if(n2Sign[i4] == nSymb[i])
                        {
                            ind = n1Sign[i4];
                            break;
                        }
                    }
                }
                // When no n2Sign entry matches, nSymb[i] is accepted as it is if it appears among
                // the n1Sign codes. Otherwise ind stays 0, and entry 0 of the tables supplies
                // colour, widths, styles and base code.
                if( ind == 0 )
                {
                    for( i4=1; i4<=kSymbLine; i4++)
                    {
                        if (n1Sign[i4] > 0)
                        {
                            if(n1Sign[i4] == nSymb[i])
                            {
                                ind = n1Sign[i4];
                                break;
                            }
                        }
                    }
                }
                // ind is a code, not a position, and it indexes nColLine, iWd1, iWd2, iSt1, iSt2
                // and nBase directly, so those arrays must reach the largest code. num1 in turn
                // indexes brColor and pnColor, and a positive iParam forces entry 3.
                num1 = nColLine[ind];
                if( iParam > 0 ) //iParam - признак параметра
                {
                    num1 = 3; //цвет params
                }
                // The first width and style draw a single line and the first side of a double
                // line. The second pair is used only for the other side of a double line.
                iw1 = iWd1[ind];
                iw2 = iWd2[ind];
                istl1 = iSt1[ind];
                istl2 = iSt2[ind];
                // i1 is the base code: below 8 draws a single line and 8 a double boundary line.
                // Larger values draw nothing in either branch below.
                i1 = nBase[ind];
                dl = dstLine[i];

                // dLin is how far each side of a double line lies from the centre line: half of
                // dstLine, or 1.0 when dstLine is zero. Example: dstLine 3.0 puts the sides 1.5 to
                // either side.
                if( dl == 0.0 )
                {
                    dLin = 1.0;
                }
                if( dl > 0.0 )
                {
                    dLin = 0.5 * dl;
                }

                // The brush fills the dots of the dotted styles, and the pen draws the segments.
                // Both are entries of the shared arrays, so any Width set on pnLine persists after
                // this method.
                SolidBrush brLine   = brColor[num1];
                Pen        pnLine   = pnColor[num1];

                // Points k1[i]..k2[i] are copied twice from index 0: rounded window positions into
                // x, y and physical coordinates into xr, yr. Afterwards k and ind both hold the
                // last index, which is the count minus 1; an empty range leaves them at -1.
                k1Lin  = k1[i];
                k2Lin  = k2[i];
                k = -1;
                ind = -1;
                for (i3 = k1Lin; i3 <= k2Lin; i3++)
                {
                   k++;
                   XYtoWIN(xLin[i3], yLin[i3], scaleWin, xBeg, yBeg, xWin, yWin, out xx1, out yr1);
                   x[k] = xx1; y[k] = yr1;
                   ind++;
                   xr[ind] = xLin[i3];
                   yr[ind] = yLin[i3];
                }
                // iyy1 and iyy2 are the style and width actually drawn with. The double-line code
                // overwrites them for each side.
                iyy1 = istl1;
                iyy2 = iw1;
                // These are the pattern lengths in window pixels for the first style: dash iLine,
                // gap iBlank and short dash iDop.
                StyleParameters(iyy1, out iLine, out iBlank, out iDop);
                // A positive radius means the line is drawn here point by point: rRad == 1 marks a
                // free polyline that is resampled, rRad > 1 an arc about xRad, yRad. A zero or
                // negative radius goes to InputLineStyle in the else branch.
                if( rRad[i] > 0.0 )
                {
                    if( rRad[i] == 1.0 ) //интерполяция входной линии сплайном
                    {
                        // Resampling runs on the physical points at a fixed step, and x, y are
                        // then replaced by the window positions of the new points, with k as their
                        // last index. For an arc, x, y keep the copied points.
                        SplineToSpl(ind, xr, yr, out k, xit, yit);
                        for( j=0; j<=k; j++)
                        {
                            XYtoWIN(xit[j], yit[j], scaleWin, xBeg, yBeg, xWin, yWin, out xx1, out yr1);
                            x[j] = xx1; y[j] = yr1;
                        }
                    }
                    // Converts the dash length iLine into a number of segments: rounded segment
                    // lengths are summed until they reach iLine, and d1 becomes that segment
                    // count. Example: with segments of 4 px and iLine 20 the sums run 4, 8, 12,
                    // 16, 20, so d1 = 5. If the whole line is shorter than iLine, the loop ends
                    // without a break and d1 holds the summed pixel length instead.
                    d1 = 0.0;
                    for( j=1; j<=k; j++)
                    {
                        xk1 = x[j]-x[j-1];
                        yk1 = y[j]-y[j-1];
                        dd = Math.Sqrt(xk1*xk1+yk1*yk1);
                        i2 = Convert.ToInt32(dd);
                        d1=d1+i2;
                        if( d1 >= iLine )
                        {
                            d1=j;
                            break;
                        }
                    }

                    // The same conversion for the gap iBlank. With 4 px segments and iBlank 5 the
                    // sums are 4 and 8, so r1 = 2; iBlank 0 gives r1 = 1, because the first sum
                    // already reaches it.
                    r1 = 0.0;
                    for( j=1; j<=k; j++)
                    {
                        xk1 = x[j]-x[j-1];
                        yk1 = y[j]-y[j-1];
                        dd = Math.Sqrt(xk1*xk1+yk1*yk1);
                        i2 = Convert.ToInt32(dd);
                        r1=r1+i2;
                        if( r1 >= iBlank )
                        {
                            r1=j;
                            break;
                        }
                    }

                    // The same conversion for the short dash iDop: 4 px segments with iDop 10 give
                    // d = 3, and iDop 0 gives d = 1. When k is 0 or less, all three loops are
                    // skipped, d1 and d stay 0 and r1 is 1.
                    d = 0.0;
                    for( j=1; j<=k; j++)
                    {
                        xk1 = x[j]-x[j-1];
                        yk1 = y[j]-y[j-1];
                        dd = Math.Sqrt(xk1*xk1+yk1*yk1);
                        i2 = Convert.ToInt32(dd);
                        d=d+i2;
                        if( d >= iDop )
                        {
                            d=j;
                            break;
                        }
                    }

                    if( r1 < 1 )
                    {
                        r1 = 1;
                    }

                    // Single lines: x, y hold window positions with last index k, and each style
                    // walks them by point index using the counts d1, r1 and d.
                    if( i1 < 8)
                    {
                        // Styles 1 and 2 draw a solid polyline, one DrawLine per pair of
                        // neighbouring rounded points.
                        if( istl1 == 1 || istl1 ==2 )
                        {
                            pnLine.Width = iyy2;
                            for( j=1; j<=k; j++)
                            {
                                xx1=Convert.ToInt32(x[j-1]);
                                yx=Convert.ToInt32(y[j-1]);
                                xx2=Convert.ToInt32(x[j]);
                                yr1=Convert.ToInt32(y[j]);
                                g.DrawLine(pnLine,xx1,yx,xx2,yr1);
                            }
                        }
                        // Styles 3 and 4 draw dashes of d1 segments separated by gaps of r1
                        // skipped points. Example: k = 22, d1 = 5 and r1 = 2 draw points 0–5, 7–12
                        // and 14–19, and the next dash would start at 21.
                        if( istl1 ==3 || istl1 ==4 )
                        {
                            pnLine.Width = iyy2;
                            i3=0;
                            kp = 0;
                            do
                            {
                                kp=i3+(int)d1;
                                // When the next dash would pass the last point, the rest of the
                                // line is drawn as a shortened dash, but only if at least two
                                // segments remain. In the example above, 22 − 21 = 1, so nothing
                                // more is drawn; with k = 24, points 21–24 would be drawn.
                                if( i3 < k && kp >= k )
                                {
                                    if( k-i3 < 2 )
                                    {
                                        break;
                                    }
                                    for( j=i3+1; j<=k; j++)
                                    {
                                        xx1=Convert.ToInt32(x[j-1]);
                                        yx=Convert.ToInt32(y[j-1]);
                                        xx2=Convert.ToInt32(x[j]);
                                        yr1=Convert.ToInt32(y[j]);
                                        g.DrawLine(pnLine,xx1,yx,xx2,yr1);
                                    }
                                    break;
                                }
                                for( j=i3+1; j<=kp; j++)
                                {
                                    xx1 = Convert.ToInt32(x[j - 1]);
                                    yx = Convert.ToInt32(y[j - 1]);
                                    xx2 = Convert.ToInt32(x[j]);
                                    yr1 = Convert.ToInt32(y[j]);
                                    g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                }
                                i3=kp+(int)r1;
                            } while(i3 < k && kp < k );
                        }
                        // Style 5 repeats a long dash of d1, a gap of r1, a short dash of d and
                        // another gap of r1. A short dash that would pass the last point is
                        // dropped rather than shortened. Example: k = 30, d1 = 5, r1 = 2 and d = 3
                        // draw points 0–5, 7–10, 12–17, 19–22 and 24–29.
                        if( istl1 == 5 )
                        {
                            pnLine.Width = iyy2;
                            i3=0;
                            kp = 0;
                            do
                            {
                                kp=i3+(int)d1;
                                if( i3 < k && kp >= k )
                                {
                                    if( k-i3 < 2 )
                                    {
                                        break;
                                    }
                                    for( j=i3+1; j<=k; j++)
                                    {
                                        xx1=Convert.ToInt32(x[j-1]);
                                        yx=Convert.ToInt32(y[j-1]);
                                        xx2=Convert.ToInt32(x[j]);
                                        yr1=Convert.ToInt32(y[j]);
                                        g.DrawLine(pnLine,xx1,yx,xx2,yr1);
                                    }
                                    break;
                                }
                                for( j=i3+1; j<=kp; j++)
                                {
                                    xx1=Convert.ToInt32(x[j-1]);
                                    yx=Convert.ToInt32(y[j-1]);
                                    xx2=Convert.ToInt32(x[j]);
                                    yr1=Convert.ToInt32(y[j]);
                                    g.DrawLine(pnLine,xx1,yx,xx2,yr1);
                                }
                                i3=kp+(int)r1;
                                if( i3 >= k ) //обработка окончания
                                {
                                    break;
                                }
                                kp=i3+(int)d;
                                if( kp > k ) //обработка окончания
                                {
                                    break;
                                }
                                for( j=i3+1; j<=kp; j++)
                                {
                                    xx1=Convert.ToInt32(x[j-1]);
                                    yx=Convert.ToInt32(y[j-1]);
                                    xx2=Convert.ToInt32(x[j]);
                                    yr1=Convert.ToInt32(y[j]);
                                    g.DrawLine(pnLine,xx1,yx,xx2,yr1);
                                }
                                i3=kp+(int)r1;
                            } while(i3 < k && kp < k );
                        }
                        // Style 6 draws a long dash of d1, skips r1 + d points and fills a 2×2
                        // pixel square at that point, then skips r1 more points before the next
                        // dash. Example: d1 = 5, r1 = 2 and d = 1 give a dash over 0–5, a dot at
                        // point 8 and the next dash from point 10.
                        if( istl1 == 6 )
                        {
                            pnLine.Width = iyy2;
                            i3=0;
                            kp = 0;
                            do
                            {
                                kp=i3+(int)d1;
                                if( i3 < k && kp >= k )
                                {
                                    if( k-i3 < 2 )
                                    {
                                        break;
                                    }
                                    for( j=i3+1; j<=k; j++)
                                    {
                                        xx1=Convert.ToInt32(x[j-1]);
                                        yx=Convert.ToInt32(y[j-1]);
                                        xx2=Convert.ToInt32(x[j]);
                                        yr1=Convert.ToInt32(y[j]);
                                        g.DrawLine(pnLine,xx1,yx,xx2,yr1);
                                    }
                                    break;
                                }
                                for( j=i3+1; j<=kp; j++)
                                {
                                    xx1=Convert.ToInt32(x[j-1]);
                                    yx=Convert.ToInt32(y[j-1]);
                                    xx2=Convert.ToInt32(x[j]);
                                    yr1=Convert.ToInt32(y[j]);
                                    g.DrawLine(pnLine,xx1,yx,xx2,yr1);
                                }
                                i3=kp+(int)r1+(int)d;
                                if( i3 >= k )
                                {
                                    break;
                                }
                                xx1=Convert.ToInt32(x[i3]);
                                yx=Convert.ToInt32(y[i3]);
                                g.FillRectangle(brLine, xx1-1,yx-1,2,2 );
                                i3=i3+(int)r1;
                            } while(i3 < k && kp < k );
                        }
                        // Style 7 draws no segments, only a filled square at every r1-th point
                        // starting from point r1. The last point gets no dot because the loop
                        // stops at i3 >= k, and the pen width is not set here.
                        if( istl1 == 7 )
                        {
                            i3=0;
                            do
                            {
                                i3=i3+(int)r1;
                                if( i3 >= k )
                                {
                                    break;
                                }
                                xx1=Convert.ToInt32(x[i3]);
                                yx=Convert.ToInt32(y[i3]);
                                g.FillRectangle(brLine, xx1-1,yx-1,2,2 );
                            } while(i3 < k );
                        }
                    }
                    // граничные линии - двойные
                    if( i1 == 8 )
                    {
                        // A double line is drawn as two sides: i4 = 1 uses the first style and
                        // width, i4 = 2 the second. The counts d1, r1 and d were derived from the
                        // first style and the centre line's points, and both sides reuse them.
                        for( i4=1; i4<=2; i4++)
                        {
                            if( rRad[i] > 1.0 ) // разделенная дуга двойная линия
                            {
                                // координаты смещенных дуг
                                if( i4 == 1 )
                                {
                                    // For an arc, the sides are concentric arcs about xRad, yRad
                                    // with radius rRad − dLin and rRad + dLin. Example: rRad 10
                                    // and dstLine 2 give radii 9 and 11.
                                    Her = rRad[i] - dLin;
                                    iyy1 = istl1;
                                    iyy2= iw1;
                                }
                                if( i4 == 2 )
                                {
                                    Her = rRad[i] + dLin;
                                    iyy1 = istl2;
                                    iyy2= iw2;
                                }
                                // ParallelArcCircle reads the physical points xr, yr with last
                                // index ind and writes the new arc's physical points into x, y
                                // with k as their last index; xit, yit are scratch. A result with
                                // fewer than three points skips this side.
                                ddd = xRad[i];
                                dd = yRad[i];
                                ParallelArcCircle( ind, ref xr, ref yr, ref Her, ref ddd, ref dd, 
                                                    out k, ref x, ref y, out rArc, out xArc, out yArc, ref xit, ref yit);
                                if( k < 2 )
                                {
                                    continue;
                                }
                            }
                            if( rRad[i] == 1.0 ) // простая граничная двойная линия
                            {
                                x1 = y1 = 0.0;
                                // For a polyline, each side is anchored dLin away from the
                                // midpoint of the first segment, along the direction angle minus
                                // π/2 kept in [0, 2π). Example: a first segment from (0,0) to
                                // (10,0) gives ang 0 and normal angle 3π/2, so side 1 is anchored
                                // at (5, −dLin) and side 2 at (5, +dLin).
                                if( i4 == 1)
                                {
                                    xk1 = xr[1] - xr[0];
                                    yk1 = yr[1] - yr[0];
                                    ang = Math.Atan2(yk1, xk1);
                                    if( ang < 0.0 )
                                    {
                                        ang = ang + 2.0 * PIG;
                                    }
                                    dl = ang - 0.5 * PIG;
                                    if( dl < 0.0 )
                                    {
                                        dl = dl + 2.0 * PIG;
                                    }
                                    xk2 = 0.5 * (xr[1] + xr[0]);
                                    yk2 = 0.5 * (yr[1] + yr[0]);
                                    x1 = xk2 + dLin * Math.Cos(dl);
                                    y1 = yk2 + dLin * Math.Sin(dl);

                                    iyy1 = istl1;
                                    iyy2 = iw1;
                                }
                                if( i4 == 2)
                                {
                                    xk1 = xr[1] - xr[0];
                                    yk1 = yr[1] - yr[0];
                                    ang = Math.Atan2(yk1, xk1);
                                    if( ang < 0.0 )
                                    {
                                        ang = ang + 2.0 * PIG;
                                    }
                                    dl = ang - 0.5 * PIG;
                                    if( dl < 0.0 )
                                    {
                                        dl = dl + 2.0 * PIG;
                                    }
                                    xk2 = 0.5 * (xr[1] + xr[0]);
                                    yk2 = 0.5 * (yr[1] + yr[0]);
                                    x1 = xk2 - dLin * Math.Cos(dl);
                                    y1 = yk2 - dLin * Math.Sin(dl);

                                    iyy1 = istl2;
                                    iyy2= iw2;
                                }
                                // ParallelLine builds the offset polyline from the anchor into x,
                                // y with k as its last index. SplineToSpl then resamples it at the
                                // fixed step into xit, yit, and the result is copied back so the
                                // drawing code below always reads x, y.
                                ParallelLine( x1, y1, dLin, ind, ref xr, ref yr, out k, ref x, ref y);
                                SplineToSpl(k, x, y, out iw3, xit, yit);
                                k = iw3;
                                for( j=0; j<=k; j++)
                                {
                                    x[j] = xit[j];
                                    y[j] = yit[j];
                                }
                            }
                            // Arcs and polylines alike come back in physical coordinates, so they
                            // are converted to window positions in place before drawing.
                            for( j=0; j<=k; j++)
                            {
                                XYtoWIN(x[j], y[j], scaleWin, xBeg, yBeg, xWin, yWin, out xx1, out yr1);
                                x[j] = xx1; y[j] = yr1;
                            }
                            // вывод линии на экран
                            if( iyy1 == 1 || iyy1 ==2 )
                            {
                                // The drawing below repeats the single-line patterns, using the
                                // side's own style iyy1 and width iyy2.
                                pnLine.Width = iyy2;
                                for( j=1; j<=k; j++)
                                {
                                    xx1 = Convert.ToInt32(x[j - 1]);
                                    yx = Convert.ToInt32(y[j - 1]);
                                    xx2 = Convert.ToInt32(x[j]);
                                    yr1 = Convert.ToInt32(y[j]);
                                    g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                }
                            }
                            if( iyy1 ==3 || iyy1 ==4 )
                            {
                                pnLine.Width = iyy2;
                                i3=0;
                                kp = 0;
                                do
                                {
                                    kp=i3+(int)d1;
                                    if( i3 < k && kp >= k )
                                    {
                                        if( k-i3 < 2 )
                                        {
                                            break;
                                        }
                                        for( j=i3+1; j<=k; j++)
                                        {
                                            xx1 = Convert.ToInt32(x[j - 1]);
                                            yx = Convert.ToInt32(y[j - 1]);
                                            xx2 = Convert.ToInt32(x[j]);
                                            yr1 = Convert.ToInt32(y[j]);
                                            g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                        }
                                        break;
                                    }
                                    for( j=i3+1; j<=kp; j++)
                                    {
                                        xx1 = Convert.ToInt32(x[j - 1]);
                                        yx = Convert.ToInt32(y[j - 1]);
                                        xx2 = Convert.ToInt32(x[j]);
                                        yr1 = Convert.ToInt32(y[j]);
                                        g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                    }
                                    i3=kp+(int)r1;
                                } while(i3 < k && kp < k );
                            }
                            if( iyy1 == 5 )
                            {
                                pnLine.Width = iyy2;
                                i3=0;
                                kp = 0;
                                do
                                {
                                    kp=i3+(int)d1;
                                    if( i3 < k && kp >= k )
                                    {
                                        if( k-i3 < 2 )
                                        {
                                            break;
                                        }
                                        for( j=i3+1; j<=k; j++)
                                        {
                                            xx1 = Convert.ToInt32(x[j - 1]);
                                            yx = Convert.ToInt32(y[j - 1]);
                                            xx2 = Convert.ToInt32(x[j]);
                                            yr1 = Convert.ToInt32(y[j]);
                                            g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                        }
                                        break;
                                    }
                                    for( j=i3+1; j<=kp; j++)
                                    {
                                        xx1 = Convert.ToInt32(x[j - 1]);
                                        yx = Convert.ToInt32(y[j - 1]);
                                        xx2 = Convert.ToInt32(x[j]);
                                        yr1 = Convert.ToInt32(y[j]);
                                        g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                    }
                                    i3=kp+(int)r1;
                                    if( i3 >= k ) //обработка окончания
                                    {
                                        break;
                                    }
                                    kp=i3+(int)d;
                                    if( kp > k ) //обработка окончания
                                    {
                                        break;
                                    }
                                    for( j=i3+1; j<=kp; j++)
                                    {
                                        xx1 = Convert.ToInt32(x[j - 1]);
                                        yx = Convert.ToInt32(y[j - 1]);
                                        xx2 = Convert.ToInt32(x[j]);
                                        yr1 = Convert.ToInt32(y[j]);
                                        g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                    }
                                    i3=kp+(int)r1;
                                } while(i3 < k && kp < k );
                            }
                            if( iyy1 == 6 )
                            {
                                pnLine.Width = iyy2;
                                i3=0;
                                kp = 0;
                                do
                                {
                                    kp=i3+(int)d1;
                                    if( i3 < k && kp >= k )
                                    {
                                        if( k-i3 < 2 )
                                        {
                                            break;
                                        }
                                        for( j=i3+1; j<=k; j++)
                                        {
                                            xx1 = Convert.ToInt32(x[j - 1]);
                                            yx = Convert.ToInt32(y[j - 1]);
                                            xx2 = Convert.ToInt32(x[j]);
                                            yr1 = Convert.ToInt32(y[j]);
                                            g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                        }
                                        break;
                                    }
                                    for( j=i3+1; j<=kp; j++)
                                    {
                                        xx1 = Convert.ToInt32(x[j - 1]);
                                        yx = Convert.ToInt32(y[j - 1]);
                                        xx2 = Convert.ToInt32(x[j]);
                                        yr1 = Convert.ToInt32(y[j]);
                                        g.DrawLine(pnLine, xx1, yx, xx2, yr1);
                                    }
                                    i3=kp+(int)r1+(int)d;
                                    if( i3 >= k )
                                    {
                                        break;
                                    }
                                    xx1=Convert.ToInt32(x[i3]);
                                    yx=Convert.ToInt32(y[i3]);
                                    g.FillRectangle(brLine, xx1-1,yx-1,2,2 );
                                    // Unlike the single-line dash-dot, the pointer here moves on
                                    // by twice r1 after each dot before the next dash starts.
                                    i3=i3+2*(int)r1;
                                } while(i3 < k && kp < k );
                            }
                            if( iyy1 == 7 )
                            {
                                i3=0;
                                do
                                {
                                    i3=i3+(int)r1;
                                    if( i3 >= k )
                                    {
                                        break;
                                    }
                                    xx1=Convert.ToInt32(x[i3]);
                                    yx=Convert.ToInt32(y[i3]);
                                    g.FillRectangle(brLine, xx1-1,yx-1,2,2 );
                                } while(i3 < k );
                            }
                        }
                    }
                }
                else
                {
                    if( i1 < 8 )
                    {
                        // With a non-positive radius, drawing is handed to InputLineStyle with the
                        // physical points xr, yr, their last index ind, the first style and the
                        // first width. x, y are passed as work arrays.
                        InputLineStyle( e, brLine, pnLine, istl1, iw1, ind, xr, yr, x, y, scaleWin, xBeg, yBeg, xWin, yWin);
                    }
                    if( i1 == 8 )
                    {
                        // Uses the same first-segment normal as the double arc and polyline case,
                        // but here ParallelLine writes each side into xit, yit, which go to
                        // InputLineStyle without resampling.
                        xk1 = xr[1] - xr[0];
                        yk1 = yr[1] - yr[0];
                        ang = Math.Atan2(yk1, xk1);
                        if( ang < 0.0 )
                        {
                            ang = ang + 2.0 * PIG;
                        }
                        dl = ang - 0.5 * PIG;
                        if( dl < 0.0 )
                        {
                            dl = dl + 2.0 * PIG;
                        }
                        xk2 = 0.5 * (xr[1] + xr[0]);
                        yk2 = 0.5 * (yr[1] + yr[0]);
                        x1 = xk2 + dLin * Math.Cos(dl);
                        y1 = yk2 + dLin * Math.Sin(dl);
                        ParallelLine( x1, y1, dLin, ind, ref xr, ref yr, out kPar, ref xit, ref yit);
                        // A side without a segment ends the work on this line. The second side and
                        // the pen width reset below are both skipped.
                        if( kPar < 1 )
                        {
                            continue;
                        }
                        InputLineStyle( e, brLine, pnLine, istl1, iw1, kPar, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin);
                        x2 = xk2 - dLin * Math.Cos(dl);
                        y2 = yk2 - dLin * Math.Sin(dl);
                        ParallelLine( x2, y2, dLin, ind, ref xr, ref yr, out kPar, ref xit, ref yit);
                        if( kPar < 1 )
                        {
                            continue;
                        }
                        InputLineStyle( e, brLine, pnLine, istl2, iw2, kPar, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin);
                    }
                    // The shared pen is set back to width 1 after this branch, whereas the rRad >
                    // 0 branch leaves the width it last set.
                    pnLine.Width = 1;
                }
            }
        }

        /// <summary>
        /// Gives pattern lengths in window pixels for a style code: iLine is the dash, iBlank the
        /// gap and iDop the short dash. Styles 1 and 2 give 20, 0, 0 (solid); style 3 gives a 20 px
        /// dash with 5 px gaps and style 4 a 10 px dash. Style 5 adds a 10 px short dash, and
        /// styles 6 and 7 set iDop to 2. Any other code gives 0, 5, 0.
        /// </summary>
        public static void StyleParameters(int iStyle, out int iLine, out int iBlank, out int iDop)
        {
            iLine = 0;
            iBlank = 5;
            iDop = 0;
            if( iStyle == 1 || iStyle ==2 )
            {
                iLine = 20;
                iBlank = 0;
            }
            if( iStyle == 3 )
            {
                iLine = 20;
            }
            if( iStyle == 4 )
            {
                iLine = 10;
            }
            if( iStyle == 5 )
            {
                iLine = 20;
                iDop = 10;
            }
            if( iStyle == 6 )
            {
                iLine = 20;
                iDop = 2;
            }
            if( iStyle == 7 )
            {
                iLine = 20;
                iDop = 2;
            }
        }

        /// <summary>
        /// Resamples the polyline with points 0..k at a fixed step, writing the new points into xs,
        /// ys and their last index into ks. Every input point is kept; segments no longer than the
        /// step are copied unchanged, and longer ones get interior points spaced one step apart
        /// along their direction, so all new points lie on the original straight segments.
        /// </summary>
        public static void SplineToSpl(int k, double[] x, double[] y, out int ks, double[] xs, double[] ys)
        {
            int i, numMax;
            double xk, yk, dl, dl1, PIG, ss, dlt, rest;
            PIG = 3.1415926;
            // The step is in the input's coordinate units; both callers pass physical coordinates
            // here.
            dlt = 0.2; //длина разбивки линии кривой
            // ks is checked against this limit before every increment. An overrun shows a message
            // and returns, leaving the points written so far with ks at the last one.
            numMax = 999999;
            doubleArray(xs, ref numMax);
            doubleArray(ys, ref numMax);
            numMax = numMax - 3;
            ks = 0;
            xs[ks] = x[0];
            ys[ks] = y[0];
            for (i = 1; i <= k; i++)
            {
                xk = x[i] - x[i - 1];
                yk = y[i] - y[i - 1];
                dl = Math.Sqrt(xk * xk + yk * yk);
                // A segment no longer than the step gets only its endpoint appended.
                if (dl <= dlt)
                {
                    if (ks > numMax)
                    {
                        MessageBox.Show("Index array SplineToSpl");
                        return;
                    }
                    ks++;
                    xs[ks] = x[i];
                    ys[ks] = y[i];
                    continue;
                }
                // The direction angle is normalised into [0, 2π), which does not change its cosine
                // or sine used for the interior points.
                dl1 = Math.Atan2(yk, xk);
                if (dl1 < 0.0)
                {
                    dl1 = dl1 + 2.0 * PIG;
                }
                // ss walks along the segment one step at a time, and each new interior point lies
                // at distance ss from the segment start.
                ss = 0.0;
                do
                {
                    ss = ss + dlt;
                    // ss has passed the endpoint. If it overshoots by less than 0.2·dlt (0.04),
                    // the endpoint is appended; otherwise the last interior point, never the
                    // segment start, is replaced by the endpoint. Example: dl = 0.65 gives 0.2,
                    // 0.4 and 0.6, then ss = 0.8 overshoots by 0.15, and 0.6 is replaced, ending
                    // 0.2, 0.4, 0.65.
                    if (ss >= dl)
                    {
                        rest = ss - dl;
                        if (rest < 0.2 * dlt)
                        {
                            if (ks > numMax)
                            {
                                MessageBox.Show("Index array SplineToSpl");
                                return;
                            }
                            ks++;
                            xs[ks] = x[i];
                            ys[ks] = y[i];
                            break;
                        }
                        xs[ks] = x[i];
                        ys[ks] = y[i];
                        break;
                    }
                    // ss is still short of the endpoint. Within 0.04 of it, the endpoint is
                    // appended in place of the point at ss; for example, dl = 0.62 ends 0.2, 0.4,
                    // 0.62. Otherwise an interior point at distance ss is added.
                    if (ss < dl)
                    {
                        rest = dl - ss;
                        if (rest < 0.2 * dlt)
                        {
                            if (ks > numMax)
                            {
                                MessageBox.Show("Index array SplineToSpl");
                                return;
                            }
                            ks++;
                            xs[ks] = x[i];
                            ys[ks] = y[i];
                            break;
                        }
                        if (ks > numMax)
                        {
                            MessageBox.Show("Index array SplineToSpl");
                            return;
                        }
                        ks++;
                        xs[ks] = x[i - 1] + ss * Math.Cos(dl1);
                        ys[ks] = y[i - 1] + ss * Math.Sin(dl1);
                    }
                } while (ss < dl);
            }
        }

        /// <summary>
        /// Builds an arc of radius rd1 about xrd1, yrd1 spanning the same angles as the points x1,
        /// y1 with last index k1. It writes the points into x2, y2 with last index k2 and returns
        /// the radius and centre in rd2, xrd2, yrd2. A source whose ends lie within 0.1 of each
        /// other counts as a full circle and goes to Circle_Rad. Otherwise start and end are
        /// projected radially onto the new radius and Arc_2Pnt joins them, with xd, yd as work
        /// arrays.
        /// </summary>
        public static void ParallelArcCircle(int k1, ref double[] x1, ref double[] y1, ref double rd1, ref double xrd1, ref double yrd1, out int k2, ref double[] x2,  ref double[] y2, out double rd2, out double xrd2, out double yrd2, 
                                            ref double[] xd, ref double[] yd)
        {
            int kType1, k;
            double r, cs, sn, c1, d1, PIG, a1, a2, x0, y0, xn, yn, xq, yq;
            PIG = 3.1415926;
            k2 = 0;
            rd2 = xrd2 = yrd2 = 0.0;
            kType1 = k = 0;
            x0 = y0 = xn = yn = xq = yq = r = cs = sn = c1 = d1 = a1 = a2 = 0.0;
            int numMax = 999999;
            doubleArray(x1, ref numMax);
            doubleArray(y1, ref numMax);
            numMax = numMax - 2;
            if (k1 > numMax)
            {
                MessageBox.Show("Index array ParallelArcCircle");
                return;
            }
            numMax = 999999;
            doubleArray(x2, ref numMax);
            doubleArray(y2, ref numMax);
            doubleArray(xd, ref numMax);
            doubleArray(yd, ref numMax);
            numMax = numMax - 2;
            // The distance between the first and last source points decides between a full circle
            // and an open arc.
            c1 = x1[0] - x1[k1];
            d1 = y1[0] - y1[k1];
            r = Math.Sqrt(c1 * c1 + d1 * d1);
            if (r < 0.1)
            {
                kType1 = 1;
            }
            k = in_out(k1, ref x1, ref y1, xrd1, yrd1);
            rd2 = rd1;
            xrd2 = xrd1;
            yrd2 = yrd1;
            if (kType1 > 0)
            {
                Circle_Rad(rd2, xrd2, yrd2, out k2, ref x2, ref y2, ref xd, ref yd);
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            // The start point's angle about the centre, in [0, 2π), places xn, yn on the new
            // radius. Example: centre (0,0), start (10,0) and rd1 9 give (9,0).
            c1 = x1[0] - xrd1;
            d1 = y1[0] - yrd1;
            cs = Math.Atan2(d1, c1);
            r = Math.Sqrt(c1 * c1 + d1 * d1);
            if (cs < 0.0)
            {
                cs = cs + 2.0 * PIG;
            }
            xn = xrd2 + rd2 * Math.Cos(cs);
            yn = yrd2 + rd2 * Math.Sin(cs);
            // The end point is projected the same way to give xq, yq; cs keeps the end angle for
            // the probe below.
            c1 = x1[k1] - xrd1;
            d1 = y1[k1] - yrd1;
            cs = Math.Atan2(d1, c1);
            r = Math.Sqrt(c1 * c1 + d1 * d1);
            if (cs < 0.0)
            {
                cs = cs + 2.0 * PIG;
            }
            xq = xrd2 + rd2 * Math.Cos(cs);
            yq = yrd2 + rd2 * Math.Sin(cs);
            // k comes from in_out over the source points and this centre. It is passed to Arc_2Pnt
            // by reference and then decides whether the direction check at the end runs.
            k = in_out(k1, ref x1, ref y1, xrd2, yrd2);
            // A probe point one degree before the end angle, at twice the new radius, goes to
            // TwoLine with the start, end and centre. A result of exactly (0,0) swaps start and
            // end before the arc is built.
            sn = cs - PIG / 180.0;
            if (sn < 0.0)
            {
                sn = sn + 2.0 * PIG;
            }
            a1 = xrd2 + 2.0 * rd2 * Math.Cos(sn);
            a2 = yrd2 + 2.0 * rd2 * Math.Sin(sn);
            kType1 = 1;
            TwoLine(xn, yn, a1, a2, xq, yq, xrd2, yrd2, out x0, out y0, ref kType1);
            if (x0 == 0.0 && y0 == 0.0)
            {
                a1 = xn;
                a2 = yn;
                xn = xq;
                yn = yq;
                xq = a1;
                yq = a2;
            }
            // The arc is built from xn, yn to xq, yq. Fewer than three points shows a message and
            // returns with whatever Arc_2Pnt left in k2, x2 and y2.
            Arc_2Pnt(xn, yn, xq, yq, rd2, ref xrd2, ref yrd2, out k2, ref x2, ref y2, ref k, ref xd, ref yd);
            if (k2 < 2)
            {
                MessageBox.Show("Index array ParallelArcCircle");
                return;
            }
            // When k is positive, the new arc points are tested with in_out against the original
            // centre. A zero result rebuilds the arc in the other direction, from xq, yq to xn,
            // yn.
            if (k > 0)
            {
                kType1 = in_out(k2, ref x2, ref y2, xrd1, yrd1);
                if (kType1 == 0)
                {
                    Arc_2Pnt(xq, yq, xn, yn, rd2, ref xrd2, ref yrd2, out k2, ref x2, ref y2, ref k, ref xd, ref yd);
                    if (k2 < 2)
                    {
                        MessageBox.Show("Index array ParallelArcCircle");
                        return;
                    }
                }
            }
        }
    }
}
