/*
 * Fills a polygon with single-pixel icons on a Graphics surface, copies a binary store of camera
 * records between files, moves area codes from one set of boundary lines to the nearest line of
 * another set, and deletes short vertical sides that coincide with sign points. The geometry
 * routines work on 1-based parallel arrays in which each line or side owns a contiguous range of
 * point indices given by start and end arrays. Results are written in place into caller-supplied
 * buffers. PolyFill lays a staggered grid over the polygon's bounding box and plots each icon
 * pixel that is inside the outer border and not inside any inner contour. FinalInput and
 * CommonSideDelete compare coordinates with a tolerance of 0.003 or more.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        // fill polygon with icons
        public static void PolyFill
            (PaintEventArgs e, int k, double[] x, double[] y,
            int ki, int[] ki1, int[] ki2, double[] xi, double[] yi, double shx, double shy, int kPix,
            int[] ixSqu, int[] iySqu, int[] nColItem,
            int iWid, int iHei, int iLong, double[] xb, double[] yb, double[] xd, double[] yd,
            SolidBrush[] brColor, Pen[] pnColor)
        {
            // k - количество вершин границы полигона
            // x - массив координат Х вершин полигона
            // y - массив координат у вершин полигона
            // ki - количество внутренних контуров
            // ki1 - массив с координатами первых точек внутренних контуров
            // ki2 - массив с координатами конечных точек внутренних контуров
            // xi - массив координат Х точек внутренних контуров
            // yi - массив координат у точек внутренних контуров
            // shx - шаг по Х
            // shy - шаг по у

            // kPix - количество рисунков
            // ixSqu - массив с растровыми координатами центра квадрата в рисунке
            // iySqu - массив с растровыми координатами центра квадрата в рисунке
            // nColItem - массив с номерами цвета квадрата в карте

            // iWid - размер изображения для одного штриха по Х
            // iHei - размер изображения для одного штриха по у
            // iLong - тип штриха: iLong=0 - короткий при штриховке, iLong=1 - линейный при штриховке

            // проверить по всем координатам набора: попадает ли расчетная точка в полигон

            Graphics g = e.Graphics;
            // solidBrush - окраска штриха

            double xMin = 9.9999999e+006;
            double yMin = 9.9999999e+006;
            double xMax = -9.9999999e+006;
            double yMax = -9.9999999e+006;

            // Bounding box of the outer border. Vertices run from 0 to k inclusive, which is the
            // same form in which k is later passed to in_out. The ±9.9999999e+006 starting values
            // assume coordinates lie within that magnitude.
            for (int i = 0; i <= k; i++)
            {
                if (x[i] < xMin) xMin = x[i];
                if (y[i] < yMin) yMin = y[i];
                if (x[i] > xMax) xMax = x[i];
                if (y[i] > yMax) yMax = y[i];
            }

            // построить массив xd

            int nKol = 1;

            xd[1] = xMin;
            // Starting one step below xMin makes the first increment land on xMin itself.
            double xS = xMin - shx;

            do
            {
                xS = xS + shx;
                // If the step overshoots xMax by less than half a step, xMax is added as the last
                // line; otherwise the last stored step ends the grid. Example xMin=0, xMax=11,
                // shx=4: steps 0, 4, 8, then 12 overshoots by 1 < 2, so 11 is added. With xMax=10
                // the overshoot is 2, which is not below 2, so the grid stops at 8.
                if (xS > xMax)
                {
                    double deltx;
                    deltx = xS - xMax;
                    if (deltx < 0.5 * shx)
                    {
                        nKol++;
                        xd[nKol] = xMax;
                    }
                    break;
                }
                nKol++;
                xd[nKol] = xS;
            }
            while (xS < xMax);

            // This is reached only when the first step already passes xMax, as when the vertex
            // range is empty and the starting values remain. Adding xMax leaves at least one
            // column for the cell loop.
            if (nKol == 1)
            {
                nKol++;
                xd[nKol] = xMax;
            }

            // построить массив yd

            int nStr = 1;

            // Rows are built from shy in the same way, with the same half-step tail rule and the
            // same single-line guard.
            yd[nStr] = yMin;
            double yS = yMin - shy;

            do
            {
                yS = yS + shy;
                if (yS > yMax)
                {
                    double delty;
                    delty = yS - yMax;
                    if (delty < (0.5 * shy))
                    {
                        nStr++; yd[nStr] = yMax;
                    }
                    break;
                }
                nStr++;
                yd[nStr] = yS;
            }
            while (yS < yMax);
            if (nStr == 1)
            {
                nStr++;
                yd[nStr] = yMax;
            }

            // ifSh flips after every row, so alternate rows of cells are shifted right by half a
            // column step, giving a staggered pattern.
            int ifSh = 0, inPoly = 0;
            double X0, Y0, x1, y1;
                int iw1, iw2, iw3, iw4;

            for (int k1 = 2; k1 <= nStr; k1++)
            {
                // Cell centres are midpoints between consecutive grid lines, which is why both
                // loops start at index 2.
                Y0 = 0.5 * (yd[k1 - 1] + yd[k1]);
                for (int k2 = 2; k2 <= nKol; k2++)
                {
                    X0 = 0.5 * (xd[k2 - 1] + xd[k2]);

                    if (ifSh > 0) X0 = X0 + 0.50 * shx;

                    // The four corners of an iWid by iHei box around the centre are tested against
                    // the outer border only. A cell is kept when any corner is inside, so cells
                    // crossing the border are still handled pixel by pixel below.
                    x1 = X0 - 0.5 * iWid;
                    y1 = Y0 - 0.5 * iHei;
                    iw1 = in_out(k, ref x, ref y, x1, y1);

                    x1 = X0 + 0.5 * iWid;
                    y1 = Y0 - 0.5 * iHei;
                    iw2 = in_out(k, ref x, ref y, x1, y1);

                    x1 = X0 + 0.5 * iWid;
                    y1 = Y0 + 0.5 * iHei;
                    iw3 = in_out(k, ref x, ref y, x1, y1);

                    x1 = X0 - 0.5 * iWid;
                    y1 = Y0 + 0.5 * iHei;
                    iw4 = in_out(k, ref x, ref y, x1, y1);

                    if (iw1 != 0 || iw2 != 0 || iw3 != 0 || iw4 != 0)
                    {
                        // Convert.ToInt32 rounds to the nearest integer, with halves going to
                        // even: 2.5 becomes 2 and 3.5 becomes 4.
                        int ix0 = Convert.ToInt32(X0);
                        int iy0 = Convert.ToInt32(Y0);

                        // Only stroke type 0 draws. With any other iLong the cell is tested but
                        // nothing is plotted.
                        if (iLong == 0)
                        {
                            // Each of the kPix icon pixels (1-based) is offset from the cell
                            // centre by ixSqu/iySqu. Its colour number from nColItem indexes
                            // brColor.
                            for (int i = 1; i <= kPix; i++)
                            {
                                int ixc = ix0 + ixSqu[i] ;
                                int iyc = iy0 + iySqu[i];
                                int ic = nColItem[i];

                                // iWid/2 and iHei/2 use integer division, so iWid=5 gives a shift
                                // of 2. The pixel is tested and drawn at the same shifted point.
                                int ix = iWid / 2;
                                int iy = iHei / 2;
                                x1 = ixc - ix; 
                                y1 = iyc - iy; 


                                // ii marks a hit inside a hole. The scan stops at the first inner
                                // contour that contains the point.
                                int ii = 0;
                                if (ki > 0)
                                {
                                    for (int i1 = 1; i1 <= ki; i1++)
                                    {
                                        // The points ki1..ki2 of each hole are copied into xb/yb
                                        // from index 0, so ij ends as the last index, matching how
                                        // k describes the outer border. xb and yb are overwritten
                                        // for every hole and every pixel and must hold the longest
                                        // hole.
                                        int ia = ki1[i1];
                                        int ia1 = ki2[i1];
                                        int ij = -1;
                                        for (int i2 = ia; i2 <= ia1; i2++)
                                        {
                                            ij++;
                                            xb[ij] = xi[i2];
                                            yb[ij] = yi[i2];
                                        }
                                        // A hole counts only on a positive in_out result, while
                                        // the outer test below accepts any nonzero result.
                                        inPoly = in_out(ij, ref xb, ref yb, x1, y1);
                                        if (inPoly > 0)
                                        {
                                            ii++;
                                            break;
                                        }
                                    }
                                }

                                if (ii <= 0)
                                {
                                    // The outer border is tested again for each pixel because the
                                    // cell test only looked at the box corners.
                                    inPoly = in_out(k, ref x, ref y, x1, y1);
                                    if (inPoly != 0)
                                    {

                                        SolidBrush br = brColor[ic];


                                        // A 1×1 rectangle plots exactly one pixel.
                                        g.FillRectangle(br, ixc - ix, iyc - iy, 1, 1);

                                    }
                                }

                            }
                        }
                    }

                }

                // The toggle sits after the column loop, so every cell in a row shares the same
                // shift.
                if (ifSh == 0)
                {
                    ifSh = 1;
                }
                else
                    if (ifSh == 1) ifSh = 0;

            }

            
            
        }

        // Взаимное копирование базы данных основных точек
        public static void CameraStoreCopy(string fStore1, string fStore2)
        {

            // If the source file is missing, nothing is done and fStore2 is left as it was.
            if (File.Exists(fStore1))
            {

                int nOpis;
                int nFoto;

                string sText;

                string sNum="";
                string sType="";
                string sAxisB="";
                string sAxisL="";
                string sFocus="";
                string sHeigh="";
                string sDateF="";

                int kCam= 0;
                // These buffers are indexed from 1, so one record can carry at most 49
                // three-string entries and 149 two-string entries.
                string[] sNum1 = new string[50];
                string[] sType1 = new string[50];
                string[] sDat1 = new string[50];

                string[] sNum2= new string[150];
                string[] sType2 = new string[150];

                FileStream fStoreBase = new FileStream(fStore1, FileMode.Open, FileAccess.Read);
                BinaryReader bBase = new BinaryReader(fStoreBase);

                FileStream fs15;
                try
                {
                    // Any existing target is deleted first so that CreateNew can succeed. If this
                    // or the open fails, the reader is closed here before rethrowing, because the
                    // finally block below does not cover this step.
                    if (File.Exists(fStore2)) File.Delete(fStore2);
                    fs15 = new FileStream(fStore2, FileMode.CreateNew);
                }
                catch
                {
                    bBase.Close();
                    throw;
                }
                BinaryWriter bw15 = new BinaryWriter(fs15);

                try
                {
                    // Общее количество записей в базе данных
                    sText = bBase.ReadString();
                    // Layout: a count string, then for each record seven strings, where the sixth
                    // gives the number of three-string entries that follow and the seventh the
                    // number of two-string entries. Every string is written back unchanged and in
                    // the same order, using the length-prefixed form that ReadString expects.
                    bw15.Write(sText);
                    // The count is parsed only after it has been written, so a non-numeric count
                    // is already in the target when the exception is thrown.
                    kCam= Convert.ToInt32(sText);

                    for (int i = 1; i <= kCam; i++)
                    {
                        sNum = bBase.ReadString();
                        sType = bBase.ReadString();
                        sAxisB = bBase.ReadString();
                        sAxisL = bBase.ReadString();
                        sFocus = bBase.ReadString();
                        sHeigh = bBase.ReadString();
                        sDateF = bBase.ReadString();

                        bw15.Write(sNum);
                        bw15.Write(sType);
                        bw15.Write(sAxisB);
                        bw15.Write(sAxisL);
                        bw15.Write(sFocus);
                        bw15.Write(sHeigh);
                        bw15.Write(sDateF);

                        // All seven strings of the record are already in the target when these two
                        // counts are parsed.
                        nOpis = Convert.ToInt32(sHeigh);
                        nFoto = Convert.ToInt32(sDateF);

                        if (nOpis > 0)
                        {
                            for (int ii = 1; ii <= nOpis; ii++)
                            {
                                // Each group is read in full before it is written, which keeps the
                                // entry order of the source.
                                sNum1[ii] = bBase.ReadString();
                                sType1[ii] = bBase.ReadString();
                                sDat1[ii] = bBase.ReadString();
                            }
                            for (int ii = 1; ii <= nOpis; ii++)
                            {
                                bw15.Write(sNum1[ii]);
                                bw15.Write(sType1[ii]);
                                bw15.Write(sDat1[ii]);
                            }

                        }

                        if (nFoto > 0)
                        {
                            for (int ii = 1; ii <= nFoto; ii++)
                            {
                                sNum2[ii] = bBase.ReadString();
                                sType2[ii] = bBase.ReadString();
                            }
                            for (int ii = 1; ii <= nFoto; ii++)
                            {
                                bw15.Write(sNum2[ii]);
                                bw15.Write(sType2[ii]);
                            }
                        }


                    }
                }
                catch (Exception)
                {
                    // Read and parse failures, such as end of stream or a bad number, are logged
                    // and rethrown. The target is then left holding a partial copy.
                    Console.WriteLine("The Read operation failed as expected.");
                    throw;
                }
                finally
                {
                    // Both files are closed on success and on failure.
                    fStoreBase.Close();
                    bBase.Close();

                    fs15.Close();
                    bw15.Close();

                }

            }



        }

        // объединение векторных файлов картограммы и базы данных
        public static void FinalInput(int kLine1,
            int[] iCod1, double[] Rad1, int[] k11, int[] k12, double[] xLin1, double[] yLin1,
            int kLine2,
            int[] iCod2, double[] Rad2, int[] k21, int[] k22, double[] xLin2, double[] yLin2,
            double tol)
        {
            // The match tolerance is never below 0.003.
            if (tol < 0.003) tol = 0.003;

            int i = 0, i31 = 0;
            int in21 = i;
            int in22 = i;
            int in11 = i;
            int in12 = i;
            int in31 = i;
            double xf, yf, xp, yp, xRad, yRad;
            int ip;
            double rMin1 = 0.00;
            double rMin = rMin1;
            double yRad1 = rMin1;
            double xRad1 = rMin1;
            double d1 = rMin1;

            // 1 - найти заполнения с нулевым радиусом на 1 файле
            // 2 - отыскать такие же заполнения на 2 файле по минимуму расстояния
            // 3 - если заполнения с одинаковым номером существуют на плане
            // установить номер 2 файла в 1 файл
            for (int k1 = 1; k1 <= kLine1; k1++)
            {
                // k11/k12 give the first and last point index of the line in xLin1/yLin1.
                in11 = k11[k1];
                in12 = k12[k1];

                // проверить первое множество - нулевой радиус
                if (Rad1[k1] == 0.0)
                {
                    // проверить все прямоугольники границы
                    for (int k2 = in11 + 1; k2 <= in12; k2++)
                    {
                        // First pass, for zero-radius lines: the ends of segment k2 of the set-1
                        // line are compared with the midpoint of every segment of zero-radius
                        // set-2 lines.
                        xf = xLin1[k2 - 1];
                        yf = yLin1[k2 - 1];
                        xRad = xLin1[k2];
                        yRad = yLin1[k2];

                        // отыскать второе множество с другим номером
                        // выбрать с минимумом по расстоянию от 
                        // центра граничного прямоугольника на 1 файле
                        rMin = 9.9999999e+006;
                        // ip = 0 means no candidate was found, since set-2 lines are numbered from
                        // 1. The strict < keeps the first line found at the minimum distance.
                        ip = 0;
                        for (int k3 = 1; k3 <= kLine2; k3++)
                        {

                            // Set-2 lines that already carry this code are skipped, so only a
                            // different code can be adopted.
                            if (iCod1[k1] == iCod2[k3]) continue; // коды ареалов совпадают

                            in21 = k21[k3];
                            in22 = k22[k3];

                            // проверить все прямоугольники границы

                            if (Rad2[k3] == 0.0)
                            {
                                for (int k4 = in21 + 1; k4 <= in22; k4++)
                                {
                                    xp = 0.5 * (xLin2[k4 - 1] + xLin2[k4]);
                                    yp = 0.5 * (yLin2[k4 - 1] + yLin2[k4]);

                                    // DistPnt receives the midpoint and the segment ends. Its
                                    // distance d1 is used only when it sets i31 above zero.
                                    DistPnt(xp, yp, xf, yf, xRad, yRad, out d1, out i31, out xRad1, out yRad1);
                                    if (i31 > 0)
                                    {
                                        if (d1 < rMin)
                                        {
                                            rMin = d1;
                                            ip = k3;
                                        }
                                    }

                                }
                            }


                        }

                        // Если номер найден, сравнить с допустимым расстоянием, и в случае
                        // меньшего значения установить номер и выйти
                        if (ip > 0)
                        {
                            // On a match within tol, the set-1 line takes the set-2 code and its
                            // remaining segments are not checked.
                            if (rMin <= tol)
                            {

                                iCod1[k1] = iCod2[ip];
                                break;

                            }
                        }


                    }
                }

                
            }

            // Second pass, for positive-radius lines. The first pass only changed codes of
            // zero-radius lines, so it does not affect these comparisons.
            for (int k1 = 1; k1 <= kLine1; k1++)
            {
                in11 = k11[k1];
                in12 = k12[k1];

                // провести поиск для ненулевых радиусов
                if (Rad1[k1] > 0.0)
                {
                    // The reference point is the middle point index of the line. For example,
                    // points 10..15 give (10+15)/2 = 12 by integer division.
                    in31 = in11 + in12;
                    in31 = in31 / 2;
                    xf = xLin1[in31];
                    yf = yLin1[in31];
                    // отыскать второе множество с другим номером
                    // выбрать с минимумом по расстоянию от 
                    // центра граничного прямоугольника на 1 файле
                    rMin = 9.9999999e+006;
                    ip = 0;
                    for (int k3 = 1; k3 <= kLine2; k3++)
                    {

                        if (iCod1[k1] == iCod2[k3]) continue; // коды ареалов совпадают

                        in21 = k21[k3];
                        in22 = k22[k3];

                        // проверить все прямоугольники границы

                        if (Rad2[k3] > 0.0)
                        {
                            // This uses plain Euclidean distance to every point of positive-radius
                            // set-2 lines, ends included, rather than segment midpoints.
                            for (int k4 = in21; k4 <= in22; k4++)
                            {
                                xRad1 = xLin2[k4] - xf;
                                yRad1 = yLin2[k4] - yf;
                                d1 = xRad1 * xRad1 + yRad1 * yRad1;
                                d1 = Math.Sqrt(d1);

                                if (d1 < rMin)
                                {
                                    rMin = d1;
                                    ip = k3;
                                }


                            }
                        }


                    }

                    // Если номер найден, сравнить с допустимым расстоянием, и в случае
                    // меньшего значения установить номер и выйти
                    if (ip > 0)
                    {
                        if (rMin <= tol)
                        {

                            // Each line is assigned at most once, and continue simply moves on to
                            // the next line.
                            iCod1[k1] = iCod2[ip];
                            continue;

                        }
                    }

                }
            }

        }


        // поиск общих сторон и удаление ошибочных сторон
        public static void CommonSideDelete(ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine,
            int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign, int[] nd, int[] kn, double[] xn, double[] yn)
        {
            // kLineSide - количество сторон диаграммы
            // kSide1 - номер первой точки стороны
            // kSide2 - номер окончания стороны
            // xSideLine - координаты Х всех точек сторон
            // ySideLine - координаты у всех точек сторон

            // Выбрать все внутренние стороны

            int kPnt = kSide2[kLineSide];
            int k, kNew1, k11, k12, k21;
            double xMinSide = 9.9999999e+006;
            double xMaxSide = -9.9999999e+006;
            double ySide1, xSide1;
            double d, l2;
            // The x extent over all points, 1..kSide2[kLineSide], marks the left and right outer
            // edges of the diagram. This assumes sides are stored contiguously from index 1.
            for (int i = 1; i <= kPnt; i++)
            {
                if (xSideLine[i] < xMinSide) xMinSide = xSideLine[i];
                if (xSideLine[i] > xMaxSide) xMaxSide = xSideLine[i];

            }
            k = 0;
            // Candidates are sides with at most two points, that is k12 - k11 <= 1.
            for (int i = 1; i <= kLineSide; i++)
            {
                k11 = kSide1[i];
                k12 = kSide2[i];
                k21 = k12 - k11;
                if (k21 <= 1)
                {

                    k21 = 0;

                    // проверить на внешнюю границу
                    for (int i1 = k11; i1 <= k12; i1++)
                    {
                        // A side with any point within 0.003 of the left or right edge lies on the
                        // outer boundary and is kept.
                        d = System.Math.Abs(xSideLine[i1] - xMinSide);
                        if (d < .003)
                        {
                            k21++;
                            break;
                        }
                        d = System.Math.Abs(xSideLine[i1] - xMaxSide);
                        if (d < .003)
                        {
                            k21++;
                            break;
                        }
                    }
                    if (k21 <= 0)
                    {
                        // Only nearly vertical sides, whose end x values are within 0.003 of each
                        // other, are tested. The midpoint must match a sign point within 0.003 in
                        // both x and y. Example: ends (5.001, 2) and (5.000, 4) give midpoint
                        // (5.0005, 3), and a sign point at (5.0, 3.002) marks the side.
                        d = System.Math.Abs(xSideLine[k11] - xSideLine[k12]);

                        if (d < 0.003)
                        {
                            ySide1 = 0.5 * (ySideLine[k11] + ySideLine[k12]);
                            xSide1 = 0.5 * (xSideLine[k11] + xSideLine[k12]);

                            for (int j = 1; j <= kPntSign; j++)
                            {
                                d = System.Math.Abs(xPntSign[j] - xSide1);

                                if (d < 0.003)
                                {
                                    l2 = System.Math.Abs(yPntSign[j] - ySide1);

                                    if (l2 < 0.003)
                                    {

                                        // nd collects the marked side numbers in increasing order.
                                        // The break ensures each side is recorded at most once.
                                        k++;
                                        nd[k] = i;
                                        break;

                                    }
                                }


                            }
                        }

                    }

                }
            }


            // When nothing is marked, all arrays are left untouched.
            if (k == 0) return;

            // есть искомые стороны
            kPnt = 0; kNew1 = 0;
            // Unmarked sides are packed in their original order into xn/yn, and kn records each
            // kept side's point count.
            for (int i = 1; i <= kLineSide; i++)
            {
                k21 = 0;
                for (int i1 = 1; i1 <= k; i1++)
                {
                    if (nd[i1] == i)
                    {
                        k21++;
                        break;
                    }
                }
                if (k21 <= 0)
                {

                    k11 = kSide1[i];
                    k12 = kSide2[i];
                    k21 = 0;
                    for (int i1 = k11; i1 <= k12; i1++)
                    {
                        kPnt++;
                        k21++;
                        xn[kPnt] = xSideLine[i1];
                        yn[kPnt] = ySideLine[i1];
                    }
                    kNew1++;
                    kn[kNew1] = k21;
                }
                




            }
            // The packed points overwrite the front of xSideLine/ySideLine, and entries past kPnt
            // keep their old values.
            for (int i = 1; i <= kPnt; i++)
            {
                xSideLine[i] = xn[i];
                ySideLine[i] = yn[i];
            }



            // Side ranges are rebuilt as consecutive blocks. For example, kept counts kn = 2, 3
            // give side 1 as points 1..2 and side 2 as points 3..5.
            kLineSide = kNew1;
            kSide1[1] = 1;
            kSide2[1] = kn[1];

            if (kLineSide > 1)
            {
                for (int i = 2; i <= kLineSide; i++)
                {
                    kSide1[i]=kSide2[i-1]+1;
                    kSide2[i]=kSide2[i-1]+kn[i];
                }
            }
        }
    }
}
