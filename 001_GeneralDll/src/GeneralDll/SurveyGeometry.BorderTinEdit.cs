/*
 * Plots survey points onto a print page, runs traverse angle, azimuth and coordinate calculations,
 * locates an unknown point from directions and distances to known stations, and edits a border
 * polyline and a triangulated network (TIN). Count arguments usually give the last valid index
 * rather than a length, and many arrays are used from index 1, so callers must size arrays for
 * that index plus any extra slots a routine writes. TIN triangles are stored as four consecutive
 * entries starting at index 1, with the fourth repeating the first, and TinInBorder and
 * NewDiagonal rewrite those arrays in place and return the new last index in kTin. The routines
 * share no state. They rely on other members of the class, such as in_out, DistPnt, TwoLine and
 * XYtoWIN, and read their results as flags and coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace GeneralDll
{


    public partial class SurveyGeometry
    {
        /// <summary>
        /// Draws every point (indices 0..kPnt) that in_out places inside the frame given by corners
        /// 1..5. Each point gets a dot, up to two coded symbols, and a label: the point name when
        /// iParam is 0, or its height when iParam is positive. Points whose name appears in
        /// nameGeo[1..kGeo] are drawn red only when iColPrint &gt; 0. All other marks and labels
        /// are black, except symbols, which use colours from brCol and pnCol.
        /// </summary>
        public static void Geo_PrevPrint(PrintPageEventArgs e, double sPixInch, int iScaleMap,
                                      double[] xCorner, double[] yCorner,
                                      int kPnt, string[] pName, double[] xPnt, double[] yPnt, double[] zPnt,
                                      int iParam, double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt,
                                      int kGeo, string[] nameGeo,
                                      int kSymb, int[] nSign1, int[] nSign2, int[] nCode1, int[] nCode2, int[] nColor,
                                      SolidBrush[] brCol, Pen[] pnCol, int ix, int iy, int iColPrint)
        {
            double bas, p, q;
            int kx, ky;
            int size;
            int i, kk, jColor;
            int iIn;
            int iExt;
            int ip;
            string str;
            Font sf;

            int index;
            // index starts large and is passed by ref through each array helper, and the test
            // below compares it with the highest index that will be read. A short array then stops
            // the print with a message instead of throwing.
            index = 999999;
            doubleArray(xCorner, ref index);
            doubleArray(yCorner, ref index);
            // Corners are read at indices 1 to 5, so the bound must reach 5.
            if (index < 5)
            {
                System.Windows.Forms.MessageBox.Show("Index array Geo_PrevPrint");
                return;
            }

            index = 999999;
            stringArray(pName, ref index);
            doubleArray(xPnt, ref index);
            doubleArray(yPnt, ref index);
            doubleArray(zPnt, ref index);
            doubleArray(xPntInscr, ref index);
            doubleArray(yPntInscr, ref index);
            intArray(iHorVerPnt, ref index);
            // Point arrays are read from 0 to kPnt inclusive, so kPnt must not exceed the bound.
            if (kPnt > index)
            {
                System.Windows.Forms.MessageBox.Show("Index array Geo_PrevPrint");
                return;
            }

            index = 999999;
            stringArray(nameGeo, ref index);
            if (kGeo > index)
            {
                System.Windows.Forms.MessageBox.Show("Index array Geo_PrevPrint");
                return;
            }

            SolidBrush blackBrush = new SolidBrush(Color.Black);
            // 色 and 画 start as the black brush and pen and are switched to a symbol's colour when
            // one is found. 画0 keeps the original pen, so only the pen created here is disposed at
            // the end, never one taken from pnCol.
            SolidBrush 色 = blackBrush;
            SolidBrush redBrush = new SolidBrush(Color.Red);
            Pen 画 = new Pen(Color.Black);
            Pen 画0 = 画;

            画.Width = 1.0f;
            // bas turns the map scale into a factor; for example, scale 500 gives bas 5.
            bas = 0.01 * iScaleMap;
            size = 10;
            sf = new Font("Arial", size, FontStyle.Regular);

            int pn_xDraw = -1;
            double[] xx = new double[10];
            double[] yy = new double[10];



            // Copies corners 1..5 into slots 0..4, leaving pn_xDraw at 4, the last index that
            // in_out receives.
            for (i = 1; i <= 5; i++)
            {
                pn_xDraw += 1;
                xx[pn_xDraw] = xCorner[i];
                yy[pn_xDraw] = yCorner[i];
            }



            for (i = 0; i <= kPnt; i++)
            {
                //判断点是否落在了矩形内部
                iIn = in_out(pn_xDraw, ref xx, ref yy, xPnt[i], yPnt[i]);
                //如果在矩形内部
                if (iIn > 0)
                {
                    // iExt becomes 1 when the point's name equals some nameGeo[1..kGeo]; it
                    // controls dot size and whether red may be used.
                    iExt = 0;
                    //当控制点的名和地物的名相同，那么就说明找到了这个控制点
                    for (kk = 1; kk <= kGeo; kk++)
                    {
                        if (pName[i] == nameGeo[kk])
                        {
                            iExt++;
                            break;
                        }

                    }
                    //计算偏移的距离
                    q = xPnt[i] - xCorner[2];
                    p = yPnt[i] - yCorner[2];

                    //将浮点型数四舍五入转为整形
                    kx = System.Convert.ToInt32(10.0 * q / bas / sPixInch);
                    ky = System.Convert.ToInt32(10.0 * p / bas / sPixInch);
                    // The rounded offsets are measured from corner 2 in page units. For example, q
                    // 25, bas 5 and sPixInch 1 give 10*25/5/1 = 50, so kx = ix + 50.
                    // Convert.ToInt32 rounds halves to even.
                    kx = ix + kx;
                    // Page y grows downward, so the northward offset is subtracted from iy.
                    ky = iy - ky;

                    //判断是否找到控制点
                    if (iExt == 0)
                    {
                        // Dot size marks the match: 3x3 for points not in nameGeo, 4x4 for
                        // matching points.
                        e.Graphics.FillRectangle(blackBrush, kx - 1, ky - 1, 3, 3);
                    }

                    if (iExt > 0)
                    {
                        if (iColPrint == 0)
                        {
                            e.Graphics.FillRectangle(blackBrush, kx - 2, ky - 2, 4, 4);
                        }
                        if (iColPrint > 0)
                        {
                            e.Graphics.FillRectangle(redBrush, kx - 2, ky - 2, 4, 4);
                        }
                    }

                    // jColor stays 0 unless a symbol is found, and it later picks the label
                    // offset. The offset is size/2 = 5 pixels when a symbol with a nonzero colour
                    // index was drawn, otherwise size/4 = 2 pixels by integer division.
                    jColor = 0;
                    if (nCode1[i] > 0)
                    {
                        //查询控制点的符号
                        SelPntCode(nCode1[i], kSymb, nSign1, nSign2, out ip);
                        //如果有对应的符号
                        if (0 <= ip)
                        {
                            //得到对应的颜色
                            jColor = nColor[ip];
                            色 = brCol[jColor];

                            画 = pnCol[jColor];
                            // The width is set on the caller's pen from pnCol, so the change
                            // remains after this method returns.
                            画.Width = 1;
                            //绘制控制点符号
                            PrintPntSymb(e, ip, kx, ky - size, 色, 画);
                        }
                    }

                    // The second code draws at the same spot. When both codes resolve, the second
                    // symbol's colour decides jColor and the brush used for rotated labels.
                    if (nCode2[i] > 0)
                    {
                        SelPntCode(nCode2[i], kSymb, nSign1, nSign2, out ip);
                        if (0 <= ip)
                        {
                            jColor = nColor[ip];
                            色 = brCol[jColor];

                            画 = pnCol[jColor];
                            画.Width = 1;
                            PrintPntSymb(e, ip, kx, ky - size, 色, 画);
                        }
                    }

                    // Name labels are placed at the separate inscription coordinates, converted
                    // with the same scale and corner-2 origin as the point itself.
                    if (iParam == 0)
                    {
                        q = xPntInscr[i] - xCorner[2];
                        p = yPntInscr[i] - yCorner[2];
                        kx = System.Convert.ToInt32(10.0 * q / bas / sPixInch);
                        ky = System.Convert.ToInt32(10.0 * p / bas / sPixInch);
                        kx = ix + kx;
                        ky = iy - ky;
                        if (jColor > 0)
                        {
                            // iHorVerPnt 0 gives horizontal text; a positive value gives text
                            // turned 270 degrees through RotTextPrevPrint.
                            if (iHorVerPnt[i] == 0)
                            {
                                if (iExt == 0)
                                {
                                    e.Graphics.DrawString(pName[i], sf, blackBrush, kx + size / 2, ky - size + 2);
                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        e.Graphics.DrawString(pName[i], sf, blackBrush, kx + size / 2, ky - size + 2);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        e.Graphics.DrawString(pName[i], sf, redBrush, kx + size / 2, ky - size + 2);
                                    }
                                }
                            }
                            if (iHorVerPnt[i] > 0)
                            {
                                if (iExt == 0)
                                {
                                    // Rotated labels use 色, the symbol brush, rather than black,
                                    // unless the red case applies.
                                    RotTextPrevPrint(e, pName[i], kx, ky, size, 270, 色, 0);

                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        RotTextPrevPrint(e, pName[i], kx, ky, size, 270, 色, 0);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        RotTextPrevPrint(e, pName[i], kx, ky, size, 270, redBrush, 0);
                                    }
                                }
                            }
                        }
                        if (jColor == 0)
                        {
                            if (iHorVerPnt[i] == 0)
                            {
                                if (iExt == 0)
                                {
                                    e.Graphics.DrawString(pName[i], sf, blackBrush, kx + size / 4, ky - size + 2);
                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        e.Graphics.DrawString(pName[i], sf, blackBrush, kx + size / 4, ky - size + 2);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        e.Graphics.DrawString(pName[i], sf, redBrush, kx + size / 4, ky - size + 2);
                                    }
                                }
                            }

                            if (iHorVerPnt[i] > 0)
                            {
                                if (iExt == 0)
                                {
                                    RotTextPrevPrint(e, pName[i], kx, ky, size, 270, 色, 0);

                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        RotTextPrevPrint(e, pName[i], kx, ky, size, 270, 色, 0);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        RotTextPrevPrint(e, pName[i], kx, ky, size, 270, redBrush, 0);
                                    }
                                }
                            }
                        }
                    }

                    // Height labels have two decimals. Unlike names, they are placed from the
                    // point's own position, because kx and ky are not recomputed in this branch.
                    if (iParam > 0)
                    {
                        str = String.Format("{0:F2}", zPnt[i]);

                        if (jColor > 0)
                        {
                            if (iHorVerPnt[i] == 0)
                            {
                                if (iExt == 0)
                                {
                                    e.Graphics.DrawString(str, sf, blackBrush, kx + size / 2, ky - size + 2);

                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        e.Graphics.DrawString(str, sf, blackBrush, kx + size / 2, ky - size + 2);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        e.Graphics.DrawString(str, sf, redBrush, kx + size / 2, ky - size + 2);
                                    }
                                }
                            }
                            if (iHorVerPnt[i] > 0)
                            {
                                if (iExt == 0)
                                {
                                    RotTextPrevPrint(e, str, kx, ky, size, 270, 色, 0);

                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        RotTextPrevPrint(e, str, kx, ky, size, 270, 色, 0);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        RotTextPrevPrint(e, str, kx, ky, size, 270, redBrush, 0);
                                    }
                                }
                            }
                        }
                        if (jColor == 0)
                        {
                            if (iHorVerPnt[i] == 0)
                            {
                                if (iExt == 0)
                                {
                                    e.Graphics.DrawString(str, sf, blackBrush, kx + size / 4, ky - size + 2);
                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        e.Graphics.DrawString(str, sf, blackBrush, kx + size / 4, ky - size + 2);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        e.Graphics.DrawString(str, sf, redBrush, kx + size / 4, ky - size + 2);
                                    }
                                }
                            }
                            if (iHorVerPnt[i] > 0)
                            {
                                if (iExt == 0)
                                {
                                    RotTextPrevPrint(e, str, kx, ky, size, 270, 色, 0);
                                }
                                if (iExt > 0)
                                {
                                    if (iColPrint == 0)
                                    {
                                        RotTextPrevPrint(e, str, kx, ky, size, 270, 色, 0);
                                    }
                                    if (iColPrint > 0)
                                    {
                                        RotTextPrevPrint(e, str, kx, ky, size, 270, redBrush, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Only the brushes, pen and font created here are disposed; brCol and pnCol stay with
            // the caller.
            blackBrush.Dispose();
            redBrush.Dispose();
            画0.Dispose();
            sf.Dispose();
        }
        /// <summary>
        /// Traverse inverse over points 1..k. For each leg i (point i to i+1, i = 1..k-1) it fills
        /// dist[i] and azimuth az[i]. For i = 1..k-2 it fills ang[i], the angle at the vertex
        /// joining legs i and i+1.
        /// </summary>
        public static void AdjustLine(int k, ref string[] namePnt, ref double[] x, ref double[] y, ref double[] dist, ref double[] ang, ref double[] az)
        {
            double pi, ang1;
            double d, x1, y1;
            int i;


            pi = 3.1415926;
            for (i = 1; i < k; i++)
            {
                az[i] = 0.0;
                x1 = x[i + 1] - x[i];
                y1 = y[i + 1] - y[i];
                d = Math.Sqrt(x1 * x1 + y1 * y1);
                dist[i] = d;

                // Atan2(dy, dx) measures from the x axis, and negative results are wrapped into
                // [0, 2π).
                az[i] = Math.Atan2(y1, x1);
                if (az[i] < 0)
                {
                    az[i] = az[i] + 2.0 * pi;
                }
            }
            for (i = 1; i < k - 1; i++)
            {
                // ang1 is the back azimuth of leg i, and the vertex angle is measured from it to
                // the forward azimuth of leg i+1, wrapped to [0, 2π). Example: az 0 then π/2 gives
                // back azimuth π and angle π/2 − π + 2π = 3π/2.
                ang1 = az[i] - pi;
                if (ang1 < 0)
                {
                    ang1 = ang1 + 2.0 * pi;
                }
                ang[i] = az[i + 1] - ang1;
                if (ang[i] < 0)
                {
                    ang[i] = ang[i] + 2.0 * pi;
                }
            }
        }
        /// <summary>
        /// Sets ang[i-1] = hor[i] − rev[i-1], wrapped into [0, 2π), for i = 2..k. This fills
        /// ang[1..k-1] and leaves ang[k] at 0, so arrays need k+1 slots. With k below 3, ang is
        /// left untouched.
        /// </summary>
        public static void CalcAngle(int k, ref double[] rev, ref double[] hor, ref double[] ang)
        {
            double pi;
            int i;





            pi = 3.1415926;
            if (k < 3)
            {
                return;
            }


            for (i = 1; i <= k; i++)
            {
                ang[i] = 0.0;
            }

            for (i = 2; i <= k; i++)
            {
                ang[i - 1] = 0.0;
                ang[i - 1] = hor[i] - rev[i - 1];
                if (ang[i - 1] < 0)
                {
                    ang[i - 1] = ang[i - 1] + 2.0 * pi;
                }
            }
        }
        /// <summary>
        /// Forward traverse using the same angle convention as AdjustLine. Points 1 and 2 only fix
        /// the first azimuth; then az[2..k] and x, y[2..k] are rebuilt from ang and dist. Point 2
        /// is recomputed from dist[1], so it moves unless dist[1] equals the actual 1–2 distance.
        /// </summary>
        public static void CalcLine(int k, ref double[] x, ref double[] y, ref double[] dist, ref double[] ang, ref double[] az)
        {
            double x1, y1;
            double pi, ang1;
            int i;


            x1 = 0.0;
            ang1 = x1;
            y1 = x1;
            pi = 3.1415926;

            x1 = x[2] - x[1];
            y1 = y[2] - y[1];


            az[1] = Math.Atan2(y1, x1);
            if (az[1] < 0)
            {
                az[1] = az[1] + 2.0 * pi;
            }

            // With fewer than three points, only az[1] is produced.
            if (k < 3)
            {
                return;
            }

            for (i = 2; i <= k; i++)
            {
                // Example matching AdjustLine: az[1] 0 and ang[1] 3π/2 give back azimuth π, so
                // az[2] = π + 3π/2 − 2π = π/2.
                ang1 = az[i - 1] - pi;
                if (ang1 < 0)
                {
                    ang1 += 2.0 * pi;
                }

                az[i] = ang1 + ang[i - 1];
                // A single subtraction wraps correctly while ang1 + ang stays below 4π, which
                // holds when both lie in [0, 2π).
                if (az[i] >= 2.0 * pi)
                {
                    az[i] = az[i] - 2.0 * pi;
                }

                // Point i uses the previous leg's azimuth and length; az[i] is kept for the next
                // pass.
                x[i] = x[i - 1] + dist[i - 1] * Math.Cos(az[i - 1]);
                y[i] = y[i - 1] + dist[i - 1] * Math.Sin(az[i - 1]);
            }
        }
        /// <summary>
        /// Estimates an unknown point from stations 0..k, each with a direction dir observed from
        /// that point and a distance rs to it. Stations are sorted by direction, and each adjacent
        /// pair gives two estimates by the law of sines; the result is the mean of all estimates.
        /// The arrays are reordered in place and need k+2 slots, because index k+1 receives a copy
        /// of the first station.
        /// </summary>
        public static void GeoInverse(int k, ref double[] x, ref double[] y, ref double[] dir, ref double[] rs, out double xpt, out double ypt)
        {
            double pi, x1;
            double dir1, r1, ss, psi, pp, del, dd, ang, alf;
            double x00, y00;
            int j, j1, jj, jk;

            pi = 3.1415926;
            x1 = 2.0 * pi;

            // Exchange sort on dir in ascending order; coordinates and distances move together
            // with their direction.
            for (j = 0; j < k; j++)
            {
                jj = j + 1;
                for (j1 = jj; j1 <= k; j1++)
                {
                    if (dir[j] > dir[j1])
                    {
                        x00 = x[j];
                        y00 = y[j];
                        dir1 = dir[j];
                        r1 = rs[j];

                        x[j] = x[j1];
                        y[j] = y[j1];
                        dir[j] = dir[j1];
                        rs[j] = rs[j1];

                        x[j1] = x00;
                        y[j1] = y00;
                        dir[j1] = dir1;
                        rs[j1] = r1;
                    }
                }
            }
            // The copy closes the ring, so the last pair processed is station k with station 0.
            jk = k + 1;
            x[jk] = x[0];
            y[jk] = y[0];
            dir[jk] = dir[0];
            rs[jk] = rs[0];

            jj = 0;
            x00 = 0.0;
            y00 = x00;
            for (j = 1; j <= jk; j++)
            {
                dd = x[j] - x[j - 1];
                pp = y[j] - y[j - 1];
                ang = Math.Atan2(pp, dd);
                if (ang < 0)
                {
                    ang = ang + x1;
                }
                r1 = Math.Sqrt(dd * dd + pp * pp);

                // del is the angle at the unknown point between two stations; pairs at π or wider
                // are skipped.
                del = dir[j] - dir[j - 1];
                if (del >= pi)
                {
                    continue;
                }
                // Law of sines in the triangle formed by the two stations and the unknown point.
                // The station-to-station side r1 faces del, and rs[j] faces psi, the angle at
                // station j-1.
                ss = rs[j] * Math.Sin(del) / r1;
                psi = Math.Asin(ss);
                alf = ang + psi;
                if (alf >= x1)
                {
                    alf = alf - x1;
                }
                // First estimate: go from station j-1 along the station-to-station azimuth turned
                // by psi, at distance rs[j-1].
                dd = x[j - 1] + rs[j - 1] * Math.Cos(alf);
                pp = y[j - 1] + rs[j - 1] * Math.Sin(alf);
                jj += 1;
                x00 = x00 + dd;
                y00 = y00 + pp;
                // The angle at station j is π − del − psi. The second estimate goes from station j
                // along the back azimuth turned the other way by that angle, at distance rs[j].
                psi = pi - del - psi;
                ang = ang + pi;
                if (ang >= x1)
                {
                    ang = ang - x1;
                }
                alf = ang - psi;
                if (alf < 0)
                {
                    alf = alf + x1;
                }
                dd = x[j] + rs[j] * Math.Cos(alf);
                pp = y[j] + rs[j] * Math.Sin(alf);
                jj += 1;
                x00 = x00 + dd;
                y00 = y00 + pp;
            }
            // jj counts estimates, two per accepted pair. If every pair is skipped it stays 0, and
            // both outputs are 0/0, which is NaN in double arithmetic.
            xpt = x00 / jj;
            ypt = y00 / jj;
        }
        /// <summary>
        /// Draws the selected polyline, vertices 0..kSel, in gold on a window. Vertices whose
        /// window position comes back as (0, 0) are dropped, and nothing is drawn unless at least
        /// two positions remain.
        /// </summary>
        public static void DrawSelLine(PaintEventArgs e, int kSel, ref double[] xLin, ref double[] yLin, double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
        {
            int kx, ky;
            Graphics gr = e.Graphics;

            kx = 0;
            ky = 0;
            if (kSel < 1)
            {
                return;
            }




            int jtemp, index;
            index = 999999;
            doubleArray(xLin, ref index);
            doubleArray(yLin, ref index);
            if (kSel > index)
            {
                System.Windows.Forms.MessageBox.Show("Index array DrawSelLine");
                return;
            }

            Point[] pooo = new Point[kSel + 1];
            int kDraw = 0;
            for (jtemp = 0; jtemp <= kSel; jtemp++)
            {
                XYtoWIN(xLin[jtemp], yLin[jtemp], scaleWin, xBeg, yBeg, xWin, yWin, out kx, out ky);
                if (kx == 0 && ky == 0)
                {
                    continue;
                }
                pooo[kDraw].X = kx;
                pooo[kDraw].Y = ky;
                kDraw++;
            }
            // Trimming the array means DrawLines receives only the kept points.
            Array.Resize(ref pooo, kDraw);
            if (kDraw > 1)
                using (Pen goldPen = new Pen(Color.Gold, 1)) gr.DrawLines(goldPen, pooo);
        }
        /// <summary>
        /// Edits a border held at indices 0..kBord, and kBord is updated to the new last index.
        /// iParam 1 inserts the selected point into the edge nearest to it. iParam 2 removes the
        /// vertex nearest to it. Any other value changes nothing.
        /// </summary>
        public static void BorderCorrect(int iParam, double xSel, double ySel, ref int kBord, double[] xBord, double[] yBord, double[] xa, double[] ya)
        {
            int i, k;
            int kk = 0;
            double ss;
            double dx, dy, s;

            if (iParam == 1)
            {
                ss = 9.9999999e+06;
                for (i = 1; i <= kBord; i++)
                {
                    // Only edges for which DistPnt returns a positive flag are candidates. kk
                    // holds the end index of the nearest edge and stays 0 if no edge qualifies.
                    DistPnt(xSel, ySel, xBord[i - 1], yBord[i - 1], xBord[i], yBord[i],
                            out s, out k, out dx, out dy);
                    if (k > 0)
                    {
                        if (s < ss)
                        {
                            ss = s;
                            kk = i;
                        }
                    }
                }

                // Rebuilds the border in xa, inserting the selected point before vertex kk.
                // Example: kBord 4 and kk 2 give B0, B1, Sel, B2, B3, B4, and kBord becomes 5; xa
                // and xBord both need kBord+2 slots. With kk 0 the border is copied unchanged.
                k = 0;
                xa[k] = xBord[0];
                ya[k] = yBord[0];

                for (i = 1; i <= kBord; i++)
                {
                    if (i == kk)
                    {
                        k += 1;
                        xa[k] = xSel;
                        ya[k] = ySel;
                    }
                    k += 1;
                    xa[k] = xBord[i];
                    ya[k] = yBord[i];
                }

                kBord = k;
                for (i = 0; i <= kBord; i++)
                {
                    xBord[i] = xa[i];
                    yBord[i] = ya[i];
                }
            }


            if (iParam == 2)
            {
                ss = 9.9999999e+06;
                // The vertex search covers every index including 0; on a tie, the first vertex is
                // kept.
                for (i = 0; i <= kBord; i++)
                {
                    dx = xBord[i] - xSel;
                    dy = yBord[i] - ySel;
                    s = Math.Sqrt(dx * dx + dy * dy);
                    if (s < ss)
                    {
                        ss = s;
                        kk = i;
                    }
                }

                // Removing vertex 0 shifts every later vertex left by one, so kBord drops by one.
                if (kk == 0)
                {
                    k = -1;
                    for (i = 1; i <= kBord; i++)
                    {
                        k += 1;
                        xBord[k] = xBord[i];
                        yBord[k] = yBord[i];
                    }

                    kBord = k;
                }

                // Any other vertex is skipped while compacting in place; the write index never
                // passes the read index, so no vertex is overwritten before it is read.
                if (kk > 0)
                {
                    k = -1;
                    for (i = 0; i <= kBord; i++)
                    {
                        if (kk != i)
                        {
                            k += 1;
                            xBord[k] = xBord[i];
                            yBord[k] = yBord[i];
                        }
                    }

                    kBord = k;
                }
            }
        }
        /// <summary>
        /// Collects the crossings of segment (xh, yh)–(xk, yk) with each border edge into xp and yp
        /// from index 1, with count kp. It then sorts them by x and returns the leftmost as (xa,
        /// ya) and the rightmost as (xb, yb). With no crossing, every output is 0.
        /// </summary>
        public static void BorderPoints(double xh, double yh, double xk, double yk, int kBord, double[] xBord, double[] yBord, out int kp, double[] xp, double[] yp, out double xa, out double ya, out double xb, out double yb)
        {
            int i;
            int kcross;
            double xcr; double ycr;

            kp = 0;
            xa = 0.0;
            ya = xa;
            xb = xa;
            yb = xa;

            for (i = 1; i <= kBord; i++)
            {
                kcross = 1;
                xcr = 0.0;
                ycr = 0.0;

                TwoLine(xBord[i - 1], yBord[i - 1],
                               xh, yh,
                        xBord[i], yBord[i],
                        xk, yk, out xcr, out ycr, kcross);

                // A (0, 0) result from TwoLine is treated as no crossing and skipped.
                if (xcr == 0.0 && ycr == 0.0)
                {
                    continue;
                }
                kp = kp + 1;
                xp[kp] = xcr;
                yp[kp] = ycr;
            }

            if (kp == 0)
            {
                return;
            }

            int jj; int jk;
            // Exchange sort by ascending x, so xp[1] is the smallest and xp[kp] the largest.
            for (jj = 1; jj < kp; jj++)
            {
                kcross = jj + 1;
                for (jk = kcross; jk <= kp; jk++)
                {
                    if (xp[jj] > xp[jk])
                    {
                        xcr = xp[jj];
                        ycr = yp[jj];
                        xp[jj] = xp[jk];
                        yp[jj] = yp[jk];
                        xp[jk] = xcr;
                        yp[jk] = ycr;
                    }
                }
            }

            xa = xp[1];
            ya = yp[1];
            xb = xp[kp];
            yb = yp[kp];
        }
        /// <summary>
        /// Densifies a line. It first collects, in vertex order, the stored points lying within
        /// 0.003 of line vertices 1..k. It then places new points every sDist along each leg
        /// between consecutive collected points, with z interpolated. Results go to xt, yt and zt
        /// from index 1, with count kt. A negative radLine generates nothing.
        /// </summary>
        public static void AddVertex(double sDist, int k, string[] sName, double[] x, double[] y, double[] z, double radLine, int kPnt, double[] xPnt, double[] yPnt, double[] zPnt, out int kt, double[] xt, double[] yt, double[] zt, double[] xd, double[] yd, double[] zd)
        {
            int i, ip;
            double x1, y1, dist;
            double x3, y3, z3;
            double t, dl, z1;
            double ang; double pi;

            t = 0.0;
            pi = 3.1415926;
            kt = 0;
            ip = 0;

            for (i = 1; i <= k; i++)
            {
                for (int j = 0; j <= kPnt; j++)
                {
                    x1 = x[i] - xPnt[j];
                    y1 = y[i] - yPnt[j];
                    dist = Math.Sqrt(x1 * x1 + y1 * y1);
                    // The first stored point within tolerance is taken for each vertex, so xd, yd,
                    // zd carry stored heights and ip counts matched vertices. Unmatched vertices
                    // are left out.
                    if (dist < 0.003)
                    {
                        ip += 1;
                        xd[ip] = xPnt[j];
                        yd[ip] = yPnt[j];
                        zd[ip] = zPnt[j];
                        break;
                    }
                }
            }

            if (radLine == 0.0)
            {
                kt = 0;
                t = 0.0;
                for (i = 2; i <= ip; i++)
                {
                    x1 = xd[i] - xd[i - 1];
                    y1 = yd[i] - yd[i - 1];
                    dist = Math.Sqrt(x1 * x1 + y1 * y1);
                    // Legs no longer than sDist get no extra points.
                    if (dist <= sDist)
                    {
                        continue;
                    }
                    ang = Math.Atan2(y1, x1);
                    if (ang < 0)
                    {
                        ang = ang + 2.0 * pi;
                    }
                    z1 = zd[i] - zd[i - 1];
                    t = 0;
                    // In a do-while, continue jumps to the while test, so t >= dist ends the leg
                    // and a short remainder only skips that step. Example: dist 10 and sDist 3
                    // give t 3 and 6 (kept), t 9 (remainder 1 ≤ 1.5, skipped) and t 12 (stop).
                    do
                    {
                        t = t + sDist;
                        if (t >= dist)
                        {
                            continue;
                        }
                        dl = dist - t;
                        if (dl <= 0.5 * sDist)
                        {
                            continue;
                        }
                        x3 = xd[i - 1] + t * Math.Cos(ang);
                        y3 = yd[i - 1] + t * Math.Sin(ang);
                        // Height is linear between the leg's end heights.
                        z3 = zd[i - 1] + t * z1 / dist;
                        kt = kt + 1;
                        xt[kt] = x3;
                        yt[kt] = y3;
                        zt[kt] = z3;
                    }
                    while (t < dist);
                }
            }

            // Generates points exactly as the radLine 0 branch does, then moves each one onto a
            // line vertex.
            if (radLine > 0.0)
            {
                kt = 0;
                t = 0.0;
                for (i = 2; i <= ip; i++)
                {
                    x1 = xd[i] - xd[i - 1];
                    y1 = yd[i] - yd[i - 1];
                    dist = Math.Sqrt(x1 * x1 + y1 * y1);
                    if (dist <= sDist)
                    {
                        continue;
                    }
                    ang = Math.Atan2(y1, x1);
                    if (ang < 0)
                    {
                        ang = ang + 2.0 * pi;
                    }
                    z1 = zd[i] - zd[i - 1];
                    t = 0;
                    do
                    {
                        t = t + sDist;
                        if (t >= dist)
                        {
                            continue;
                        }
                        dl = dist - t;
                        if (dl <= 0.5 * sDist)
                        {
                            continue;
                        }
                        x3 = xd[i - 1] + t * Math.Cos(ang);
                        y3 = yd[i - 1] + t * Math.Sin(ang);
                        z3 = zd[i - 1] + t * z1 / dist;
                        kt = kt + 1;
                        xt[kt] = x3;
                        yt[kt] = y3;
                        zt[kt] = z3;
                    }
                    while (t < dist);
                }

                int i1;
                // Each generated point takes the x, y of the nearest line vertex 1..k, keeping its
                // interpolated z.
                for (i = 1; i <= kt; i++)
                {
                    t = 9.9999999e+06;
                    i1 = 0;
                    for (int j = 1; j <= k; j++)
                    {
                        x1 = xt[i] - x[j];
                        y1 = yt[i] - y[j];
                        dist = Math.Sqrt(x1 * x1 + y1 * y1);
                        if (dist < t)
                        {
                            t = dist;
                            i1 = j;
                        }
                    }
                    xt[i] = x[i1];
                    yt[i] = y[i1];
                }
            }
        }
        public static void LinesToPoints(int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin, double[] zLin, out int kp, string[] sName, double[] xp, double[] yp, double[] zp, int[] np1, int[] np2)
        {
            int i, k, kz, j;
            double x, y, s;

            kp = -1;

            for (j = 1; j <= kLine; j++)
            {
                for (k = k1[j]; k <= k2[j]; k++)
                {

                    kz = 0;
                    if (kp > -1)
                    {
                        for (i = 0; i <= kp; i++)
                        {

                            x = xLin[k] - xp[i];
                            y = yLin[k] - yp[i];
                            s = Math.Sqrt(x * x + y * y);
                            if (s < 0.003)
                            {
                                kz += 1;
                                break;
                            }

                        }
                    }
                    if (kz > 0)
                    {
                        continue;
                    }
                    kp = kp + 1;
                    kz = kp + 1;
                    sName[kp] = $"{kz}";
                    xp[kp] = xLin[k];
                    yp[kp] = yLin[k];
                    zp[kp] = zLin[k];
                    np1[kp] = 0;
                    np2[kp] = 0;

                }
            }
        }
        /// <summary>
        /// Keeps only triangles whose centroid in_out reports as inside the border (nonzero),
        /// compacting nTin, xTin, yTin and zTin in place. kTin/4 triangles are read, and kTin
        /// becomes the new last index. Example: triangle 2 occupies entries 5..8; if triangle 1 is
        /// dropped, triangle 2 moves to 1..4.
        /// </summary>
        public static void TinInBorder(int kBord, double[] xBord, double[] yBord, ref int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin)
        {
            int i, j, k, m;
            int[] n3 = new int[10];
            double[] x3 = new double[10];
            double[] y3 = new double[10];
            double[] z3 = new double[10];
            double x, y;

            j = 0;
            // Integer division ignores trailing entries that do not form a full group of four.
            k = kTin / 4;
            m = -3;
            for (i = 1; i <= k; i++)
            {
                m += 4;
                n3[1] = nTin[m];
                x3[1] = xTin[m];
                y3[1] = yTin[m];
                z3[1] = zTin[m];

                n3[2] = nTin[m + 1];
                x3[2] = xTin[m + 1];
                y3[2] = yTin[m + 1];
                z3[2] = zTin[m + 1];

                n3[3] = nTin[m + 2];
                x3[3] = xTin[m + 2];
                y3[3] = yTin[m + 2];
                z3[3] = zTin[m + 2];

                n3[4] = nTin[m];
                x3[4] = xTin[m];
                y3[4] = yTin[m];
                z3[4] = zTin[m];

                // The centroid of the three distinct vertices decides inside or outside, so edges
                // that cross the border do not matter.
                x = (x3[1] + x3[2] + x3[3]) / 3.0;
                y = (y3[1] + y3[2] + y3[3]) / 3.0;


                int n = in_out(kBord, ref xBord, ref yBord, x, y);

                // j never runs ahead of m, so copying back into the same arrays does not overwrite
                // a triangle before it is read.
                if (n != 0)
                {
                    for (int l = 1; l <= 4; l++)
                    {
                        j += 1;
                        nTin[j] = n3[l];
                        xTin[j] = x3[l];
                        yTin[j] = y3[l];
                        zTin[j] = z3[l];
                    }
                }
            }
            kTin = j;
        }
        /// <summary>
        /// Flips the diagonal nearest the selected point. It finds the nearest triangle edge, then
        /// the nearest edge of a different triangle, and takes the vertex opposite each edge. If
        /// the check passes, it replaces both triangles with two triangles split along the line
        /// joining those opposite vertices. The other triangles are copied forward unchanged, the
        /// two new ones are appended at the end, and kTin becomes the new last index.
        /// </summary>
        public static void NewDiagonal(double xSel, double ySel, ref int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin)
        {
            int i, j, kp, kTri1, kTri2, kSide1, kSide2, kOpp1, kOpp2;
            int nA, nB, nC, nD;
            int[] n3 = new int[10];
            double[] x3 = new double[10];
            double[] y3 = new double[10];
            double[] z3 = new double[10];
            int[] n31 = new int[10];
            double[] x31 = new double[10];
            double[] y31 = new double[10];
            double[] z31 = new double[10];
            double s, sMin, x00, y00;
            double xA, yA, zA, xB, yB, zB, xC, yC, zC, xD, yD, zD;

            kSide1 = kSide2 = kOpp1 = kOpp2 = 0;
            kTri1 = kTri2 = 0;
            x00 = y00 = 0.0;

            // Number of complete triangles, using the same four-entry layout as TinInBorder.
            kp = kTin / 4;


            i = -3;
            kTri1 = 0;
            sMin = 9.9999999e+06;
            for (int ll = 1; ll <= kp; ll++)
            {
                i = i + 4;
                n3[1] = nTin[i];
                x3[1] = xTin[i];
                y3[1] = yTin[i];
                z3[1] = zTin[i];

                n3[2] = nTin[i + 1];
                x3[2] = xTin[i + 1];
                y3[2] = yTin[i + 1];
                z3[2] = zTin[i + 1];

                n3[3] = nTin[i + 2];
                x3[3] = xTin[i + 2];
                y3[3] = yTin[i + 2];
                z3[3] = zTin[i + 2];

                n3[4] = nTin[i];
                x3[4] = xTin[i];
                y3[4] = yTin[i];
                z3[4] = zTin[i];

                // ii 2, 3 and 4 mean edges 1–2, 2–3 and 3–1, because entry 4 repeats entry 1;
                // kSide2 serves here only as DistPnt's flag.
                for (int ii = 2; ii <= 4; ii++)
                {
                    DistPnt(xSel, ySel, x3[ii - 1], y3[ii - 1], x3[ii], y3[ii], out s, out kSide2, out x00, out y00);
                    // kTri1 records the triangle's start index and kSide1 its edge.
                    if (kSide2 > 0 && s < sMin)
                    {
                        sMin = s;
                        kTri1 = i;
                        kSide1 = ii;
                    }
                }
            }


            i = -3;
            kTri2 = 0;
            sMin = 9.9999999e+06;
            for (int ll = 1; ll <= kp; ll++)
            {
                i = i + 4;
                // Skipping the first triangle makes this search find the nearest edge of a
                // different triangle; kOpp1 serves only as DistPnt's flag here.
                if (kTri1 == i)
                {
                    continue;
                }
                n3[1] = nTin[i];
                x3[1] = xTin[i];
                y3[1] = yTin[i];
                z3[1] = zTin[i];

                n3[2] = nTin[i + 1];
                x3[2] = xTin[i + 1];
                y3[2] = yTin[i + 1];
                z3[2] = zTin[i + 1];

                n3[3] = nTin[i + 2];
                x3[3] = xTin[i + 2];
                y3[3] = yTin[i + 2];
                z3[3] = zTin[i + 2];

                n3[4] = nTin[i];
                x3[4] = xTin[i];
                y3[4] = yTin[i];
                z3[4] = zTin[i];

                for (int ii = 2; ii <= 4; ii++)
                {
                    DistPnt(xSel, ySel, x3[ii - 1], y3[ii - 1], x3[ii], y3[ii], out s, out kOpp1, out x00, out y00);
                    if (kOpp1 > 0 && s < sMin)
                    {
                        sMin = s;
                        kTri2 = i;
                        kSide2 = ii;
                    }
                }
            }




            i = kTri1;
            n3[1] = nTin[i];
            x3[1] = xTin[i];
            y3[1] = yTin[i];
            z3[1] = zTin[i];

            n3[2] = nTin[i + 1];
            x3[2] = xTin[i + 1];
            y3[2] = yTin[i + 1];
            z3[2] = zTin[i + 1];

            n3[3] = nTin[i + 2];
            x3[3] = xTin[i + 2];
            y3[3] = yTin[i + 2];
            z3[3] = zTin[i + 2];

            n3[4] = nTin[i];
            x3[4] = xTin[i];
            y3[4] = yTin[i];
            z3[4] = zTin[i];


            i = kTri2;
            n31[1] = nTin[i];
            x31[1] = xTin[i];
            y31[1] = yTin[i];
            z31[1] = zTin[i];

            n31[2] = nTin[i + 1];
            x31[2] = xTin[i + 1];
            y31[2] = yTin[i + 1];
            z31[2] = zTin[i + 1];

            n31[3] = nTin[i + 2];
            x31[3] = xTin[i + 2];
            y31[3] = yTin[i + 2];
            z31[3] = zTin[i + 2];

            n31[4] = nTin[i];
            x31[4] = xTin[i];
            y31[4] = yTin[i];
            z31[4] = zTin[i];

            // If no edge qualified, the TIN is left unchanged.
            if (kSide1 == 0)
            {
                return;
            }
            // Maps each edge to the vertex opposite it: edge 1–2 to 3, edge 2–3 to 1, edge 3–1 to
            // 2.
            switch (kSide1)
            {
                case 2:
                    kOpp1 = 3;
                    break;
                case 3:
                    kOpp1 = 1;
                    break;
                case 4:
                    kOpp1 = 2;
                    break;
            }

            switch (kSide2)
            {
                case 2:
                    kOpp2 = 3;
                    break;
                case 3:
                    kOpp2 = 1;
                    break;
                case 4:
                    kOpp2 = 2;
                    break;
            }


            // A and B end the chosen edge of the first triangle, C is that triangle's opposite
            // vertex, and D is the opposite vertex of the second triangle.
            nA = n3[kSide1 - 1];
            xA = x3[kSide1 - 1];
            yA = y3[kSide1 - 1];
            zA = z3[kSide1 - 1];

            nB = n3[kSide1];
            xB = x3[kSide1];
            yB = y3[kSide1];
            zB = z3[kSide1];

            nC = n3[kOpp1];
            xC = x3[kOpp1];
            yC = y3[kOpp1];
            zC = z3[kOpp1];

            nD = n31[kOpp2];
            xD = x31[kOpp2];
            yD = y31[kOpp2];
            zD = z31[kOpp2];

            kSide2 = 1;
            // TwoLine receives A–B and C–D interleaved in the same order BorderPoints uses for a
            // border edge and a cut line. A (0, 0) result aborts the flip with the TIN unchanged.
            TwoLine(xA, yA, xC, yC, xB, yB, xD, yD, out x00, out y00, kSide2);

            if (x00 == 0 && y00 == 0)
            {
                return;
            }

            // Builds the two replacement triangles A, C, D and B, C, D, each closed by repeating
            // its first vertex.
            n31[1] = nA;
            x31[1] = xA;
            y31[1] = yA;
            z31[1] = zA;

            n31[2] = nC;
            x31[2] = xC;
            y31[2] = yC;
            z31[2] = zC;

            n31[3] = nD;
            x31[3] = xD;
            y31[3] = yD;
            z31[3] = zD;

            n31[4] = nA;
            x31[4] = xA;
            y31[4] = yA;
            z31[4] = zA;

            n31[5] = nB;
            x31[5] = xB;
            y31[5] = yB;
            z31[5] = zB;

            n31[6] = nC;
            x31[6] = xC;
            y31[6] = yC;
            z31[6] = zC;

            n31[7] = nD;
            x31[7] = xD;
            y31[7] = yD;
            z31[7] = zD;

            n31[8] = nB;
            x31[8] = xB;
            y31[8] = yB;
            z31[8] = zB;



            i = -3;
            j = 0;
            // Copies forward every triangle except the two being replaced; the write index stays
            // behind the read index.
            for (int jst = 1; jst <= kp; jst++)
            {
                i += 4;
                if (i == kTri1 || i == kTri2)
                {
                    continue;
                }

                n3[1] = nTin[i];
                x3[1] = xTin[i];
                y3[1] = yTin[i];
                z3[1] = zTin[i];

                n3[2] = nTin[i + 1];
                x3[2] = xTin[i + 1];
                y3[2] = yTin[i + 1];
                z3[2] = zTin[i + 1];

                n3[3] = nTin[i + 2];
                x3[3] = xTin[i + 2];
                y3[3] = yTin[i + 2];
                z3[3] = zTin[i + 2];

                n3[4] = nTin[i];
                x3[4] = xTin[i];
                y3[4] = yTin[i];
                z3[4] = zTin[i];


                for (int jkr = 1; jkr <= 4; jkr++)
                {
                    j += 1;
                    nTin[j] = n3[jkr];
                    xTin[j] = x3[jkr];
                    yTin[j] = y3[jkr];
                    zTin[j] = z3[jkr];
                }
            }


            // Appends the eight new entries. The triangle count is unchanged, because two
            // triangles are removed and two are added.
            for (i = 1; i <= 8; i++)
            {
                j += 1;
                nTin[j] = n31[i];
                xTin[j] = x31[i];
                yTin[j] = y31[i];
                zTin[j] = z31[i];
            }
            kTin = j;
        }
    }
}
