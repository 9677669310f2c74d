/*
 * Draws survey map content onto a WinForms paint surface: points with classifier symbols and
 * labels, filled polygons with hole outlines, free inscriptions, and lines with dash and offset
 * patterns. Every drawing method first passes its arrays to stringArray, intArray or doubleArray
 * with mArray starting at 999999, then stops with a message box if the requested count exceeds the
 * adjusted mArray. Map coordinates are turned into window pixels through XYtoWIN, and a (0,0)
 * pixel result is always treated as a point to skip. Symbols are looked up by subobject code first
 * and object code second, and the caller supplies the colour tables and the scratch arrays that
 * the methods overwrite.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


using System.Drawing.Text;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Draws points 0..kPnt inclusive. iParam &lt; 0 draws markers and symbols only; iParam ==
        /// 0 also writes each point's name; iParam &gt; 0 also writes its z value with two
        /// decimals. The names of points whose object or subobject code has no symbol are gathered
        /// in sChar, and kChar counts them. Pens taken from pnCol are caller-owned, so the width
        /// set on them here stays set after the call.
        /// </summary>
        public static void PointDraw(PaintEventArgs e, int iParam, int kPnt, String[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt,
                                     double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt, double scaleWin, double xBeg, double yBeg, int xWin, int yWin, int kSymb,
                                     int[] nSign1, int[] nSign2, int[] nCode1, int[] nCode2, int[] nColor, SolidBrush[] brCol, Pen[] pnCol)
        {
            //*  Инициализация
            Graphics g = e.Graphics;
            // s1 holds the formatted z label used by the iParam > 0 branch.
            string sChar, s1;
            sChar = "";
            int kChar = 0;
            int xPt = 0;
            int yPt = 0;
            // kHeight is both the label font size and the pixel offset of labels from the marker;
            // kInd lifts symbols 10 px above the point.
            int kHeight = 7;
            int kInd = 10;
            int nSymb = 0;
            int nColor0 = 0;

            //  Проверка значений входных параметров
            if (kPnt <= 0)
                return;

            // Starts high so the array helpers can bring it down to a usable bound; kPnt is an
            // inclusive last index, so it must not exceed that bound.
            int mArray = 999999;

            // The code arrays nCode1 and nCode2 and the colour tables are not passed to any of
            // these checks.
            stringArray(namePnt, ref mArray);
            intArray(iHorVerPnt, ref mArray);
            doubleArray(xPnt, ref mArray);
            doubleArray(yPnt, ref mArray);
            doubleArray(zPnt, ref mArray);
            doubleArray(xPntInscr, ref mArray);
            doubleArray(yPntInscr, ref mArray);
            if (kPnt > mArray)
            {
                MessageBox.Show("Index array PointDraw");
                return;
            }

            // Only the brush and pen created here are disposed at the end. drawBrush and redPen
            // are later reassigned to caller-owned entries of brCol and pnCol, which must not be
            // disposed here.
            SolidBrush blackBrush = new SolidBrush(Color.Black); // первоначальная Черная площадь для точки
            SolidBrush drawBrush = new SolidBrush(Color.Black); // первоначальная Черная площадь для символа
            Pen redPen = new Pen(Color.Black);
            redPen.Width = 1.0f;
            // These keep references to the locally created brush and pen, so they can still be
            // disposed after drawBrush and redPen point into the caller's tables.
            SolidBrush drawBrush0 = drawBrush;
            Pen redPen0 = redPen;

            //  Обработка без подписи
            if (iParam < 0)
            {
                // Unlabelled mode: the loop bound is inclusive, so index kPnt is drawn too.
                for (int k = 0; k <= kPnt; k++)
                {
                    //  Перевод координат точки из метров в пиксели окна вывода
                    XYtoWIN(xPnt[k], yPnt[k], scaleWin, xBeg, yBeg, xWin, yWin, out xPt, out yPt);
                    // XYtoWIN returning (0,0) means the point is skipped, including any symbol for
                    // it.
                    if (xPt == 0 && yPt == 0) continue;
                    // A 2×2 marker centred on the pixel; the labelled mode below uses 3×3.
                    g.FillRectangle(blackBrush, xPt - 1, yPt - 1, 2, 2);
                    // nColor0 records the colour index of the last symbol found for this point; 0
                    // means no symbol matched.
                    nColor0 = 0;

                    //  Обработка  символа по литере объекта
                    if (nCode1[k] > 0)
                    {
                        //**  Выбор символа для точки по коду
                        SelPntCode(nCode1[k], kSymb, nSign1, nSign2, out nSymb);
                        //**  Запись в строку литер несуществующих объектов
                        if (nSymb < 0)
                        {
                            // A code with no matching symbol still leaves the marker drawn; only
                            // the name is collected.
                            kChar++;
                            sChar = sChar + namePnt[k] + ",";
                        }
                        // nSymb indexes nColor, whose value then picks both the brush and the pen
                        // from the caller's tables.
                        if (nSymb >= 0)
                        {
                            nColor0 = nColor[nSymb];
                            drawBrush = brCol[nColor0];
                            redPen = pnCol[nColor0];
                            // Resets the shared pen to 1 px, because DrawLine may have left a
                            // wider width on the same pen object.
                            redPen.Width = 1.0f;
                            DrawSymbol(nSymb, xPt, yPt - kInd, e, drawBrush, redPen);
                        }
                    }

                    //  Обработка  символа по литере подобъекта
                    if (nCode2[k] > 0)
                    {
                        //**  Выбор символа для точки по коду
                        SelPntCode(nCode2[k], kSymb, nSign1, nSign2, out nSymb);
                        //**  Запись в строку литер несуществующих объектов
                        if (nSymb < 0)
                        {
                            kChar++;
                            sChar = sChar + namePnt[k] + ",";
                        }
                        if (nSymb >= 0)
                        {
                            nColor0 = nColor[nSymb];
                            drawBrush = brCol[nColor0];
                            redPen = pnCol[nColor0];
                            redPen.Width = 1.0f;
                            DrawSymbol(nSymb, xPt, yPt - kInd, e, drawBrush, redPen);
                        }

                    }
                }
                // This early return disposes only the three locally created objects, which is the
                // same cleanup as at the end of the method.
                blackBrush.Dispose();
                drawBrush0.Dispose();
                redPen0.Dispose();
                return;

                //  Обработка с подписями
            }
            else
            {
                // Labelled mode: symbols are drawn exactly as in the unlabelled loop, and the text
                // is then placed at the inscription coordinates rather than at the point itself.
                for (int k = 0; k <= kPnt; k++)
                {
                    //  Перевод координат точки из метров в пиксели окна вывода
                    XYtoWIN(xPnt[k], yPnt[k], scaleWin, xBeg, yBeg, xWin, yWin, out xPt, out yPt);
                    // A skipped point gets no marker, no symbol and no label.
                    if (xPt == 0 && yPt == 0) continue;
                    // Draws a 3×3 marker whose top-left corner is one pixel up and left of the
                    // point.
                    g.FillRectangle(blackBrush, xPt - 1, yPt - 1, 3, 3);
                    nColor0 = 0;
                    //  Обработка  символа по литере объекта
                    if (nCode1[k] > 0)
                    {
                        //**  Выбор символа для точки по коду
                        SelPntCode(nCode1[k], kSymb, nSign1, nSign2, out nSymb);
                        //**  Запись в строку литер несуществующих объектов
                        if (nSymb < 0)
                        {
                            kChar++;
                            sChar = sChar + namePnt[k] + ",";
                        }
                        if (nSymb >= 0)
                        {
                            nColor0 = nColor[nSymb];
                            drawBrush = brCol[nColor0];
                            redPen = pnCol[nColor0];
                            redPen.Width = 1.0f;
                            DrawSymbol(nSymb, xPt, yPt - kInd, e, drawBrush, redPen);
                        }
                    }

                    //  Обработка  символа по литере подобъекта
                    if (nCode2[k] > 0)
                    {
                        //**  Выбор символа для точки по коду
                        SelPntCode(nCode2[k], kSymb, nSign1, nSign2, out nSymb);
                        //**  Запись в строку литер несуществующих объектов
                        if (nSymb < 0)
                        {
                            kChar++;
                            sChar = sChar + namePnt[k] + ",";
                        }
                        if (nSymb >= 0)
                        {
                            nColor0 = nColor[nSymb];
                            drawBrush = brCol[nColor0];
                            redPen = pnCol[nColor0];
                            redPen.Width = 1.0f;
                            DrawSymbol(nSymb, xPt, yPt - kInd, e, drawBrush, redPen);
                        }

                    }

                    //*  Обработка с названиями точек
                    if (iParam == 0)
                    {
                        // xPt and yPt are overwritten with the label anchor. From here on the
                        // point's own pixel position is no longer used.
                        XYtoWIN(xPntInscr[k], yPntInscr[k], scaleWin, xBeg, yBeg, xWin, yWin, out xPt, out yPt);
                        // An off-window label anchor skips only the label; the marker and symbol
                        // are already drawn.
                        if (xPt == 0 && yPt == 0) continue;
                        //* точка принадлежит векторному классификатору
                        if (nColor0 > 0)
                        {

                            // A point with a symbol gets its horizontal name 7 px right of the
                            // anchor; a point without one gets it 3 px right (kHeight / 2 with
                            // integer division). In both cases the top edge is kHeight − 2 = 5 px
                            // above the anchor.
                            if (iHorVerPnt[k] == 0)
                            {
                                // The Font is created and disposed for each label by the using
                                // statement.
                                using (Font fnt = new Font("Bold", kHeight)) g.DrawString(namePnt[k], fnt, blackBrush, xPt+kHeight, yPt - kHeight + 2);
                            }

                            if (iHorVerPnt[k] > 0)
                            {
                                // A positive iHorVerPnt draws the text rotated 270° about a centre
                                // 3 px above the anchor, with near alignment from RotText's iParam
                                // 0.
                                RotText(e, namePnt[k], xPt, yPt - kHeight/2, kHeight, 270, blackBrush, 0);
                            }
                        }

                        //* точка принадлежит машинному классификатору
                        if (nColor0 == 0)
                        {
                            if (iHorVerPnt[k] == 0)
                            {
                                // Same placement as the symbol case but closer: xPt + 3 instead of
                                // xPt + 7.
                                using (Font fnt = new Font("Bold", kHeight)) g.DrawString(namePnt[k], fnt, blackBrush, xPt + kHeight/2, yPt - kHeight + 2);
                            }

                            if (iHorVerPnt[k] > 0)
                            {
                                RotText(e, namePnt[k], xPt, yPt - kHeight / 2, kHeight, 270, blackBrush, 0);
                            }
                        }
                    }

                    //*  Обработка с атрибутами точек
                    if (iParam > 0)
                    {
                        XYtoWIN(xPntInscr[k], yPntInscr[k], scaleWin, xBeg, yBeg, xWin, yWin, out xPt, out yPt);
                        if (xPt == 0 && yPt == 0) continue;
                        // Formats z with two decimals, so 12.345 becomes "12.35" under the current
                        // culture. A z of exactly 0 is never written.
                        s1 = string.Format("{0:F2}", zPnt[k]);
                        //* точка принадлежит векторному классификатору
                        if (nColor0 > 0 && zPnt[k] != 0)
                        {
                            if (iHorVerPnt[k] == 0)
                            {
                                using (Font fnt = new Font("Bold", kHeight)) g.DrawString(s1, fnt, blackBrush, xPt + kHeight, yPt - kHeight + 2);
                            }

                            if (iHorVerPnt[k] > 0)
                            {
                                RotText(e, s1, xPt, yPt - kHeight / 2, kHeight, 270, blackBrush, 0);
                            }
                        }

                        //* точка принадлежит машинному классификатору
                        if (nColor0 == 0 && zPnt[k] != 0)
                        {
                            if (iHorVerPnt[k] == 0)
                            {
                                using (Font fnt = new Font("Bold", kHeight)) g.DrawString(s1, fnt, blackBrush, xPt + kHeight / 2, yPt - kHeight + 2);
                            }

                            if (iHorVerPnt[k] > 0)
                            {
                                RotText(e, s1, xPt, yPt - kHeight / 2, kHeight, 270, blackBrush, 0);
                            }
                        }
                    }
                }
            }
            blackBrush.Dispose();
            drawBrush0.Dispose();
            redPen0.Dispose();
        }

        /// <summary>
        /// Returns in nSymb the row index whose code matches nCode. nSign2 is searched first and
        /// only positive entries count; nSign1 is searched second with plain equality. Rows
        /// 0..kSymbPnt inclusive are scanned. For example, with nSign2 = {0,0,5} and nCode 5, the
        /// result is 2. With no match the result is -1, and a non-positive nCode gives 0.
        /// </summary>
        public static void SelPntCode(int nCode, int kSymbPnt, int[] nSign1, int[] nSign2, out int nSymb)
        {
            //*  Инициализация
            nSymb = -1;

            // If the table bound check fails, nSymb stays -1, so callers treat the code as having
            // no symbol.
            int mArray = 999999;
            intArray(nSign1, ref mArray);
            intArray(nSign2, ref mArray);
            if (kSymbPnt > mArray)
            {
                MessageBox.Show("Index array SelPntCode");
                return;
            }

            // A non-positive code maps to row 0 without searching.
            if (nCode <= 0)
            {
                nSymb = 0;
                return;
            }

            //* Поиск символа нарисовки точек по литере подобъекта
            for (int j = 0; j <= kSymbPnt; j++)
            {
                // The nSign2[j] > 0 test stops rows with no subobject code from matching.
                if (nSign2[j] > 0 && nSign2[j] == nCode)
                {
                    nSymb = j;
                    return;
                }
            }

            //* Поиск символа нарисовки точек по литере объекта
            if (nSymb < 0)
            {
                // The first match wins, so duplicate codes in nSign1 resolve to the lowest row.
                for (int j = 0; j <= kSymbPnt; j++)
                {
                    if (nSign1[j] == nCode)
                    {
                        nSymb = j;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Draws tText rotated by angle degrees about (x, y), over a white strip that masks what
        /// lies beneath it. iParam 0 aligns the text start at the centre and 1 centres the text on
        /// it. Any other value draws only the strip. The TextRenderingHint set here stays on the
        /// Graphics after the call.
        /// </summary>
        public static void RotText(PaintEventArgs e, string tText, int x, int y, int hText, int angle, SolidBrush iColor, int iParam)
        {
            double arg = 0;
            // This value approximates π and is used only to convert degrees to radians.
            double pi = 3.1415926;
            int xb, yb, xe, ye;

            Graphics g = e.Graphics;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            Font f1 = new Font("Verdana", hText, FontStyle.Bold);

            Point pc = new Point(x, y);

            // Turns upside-down angles into readable ones: 91..179 become 271..359, and 180..269
            // become 0..89. For example, 120 becomes 300 and 200 becomes 20. Angles of exactly 90
            // and 270 are left unchanged.
            if (angle > 90 && angle < 180)
                angle += 180;
            if (angle >= 180 && angle < 270)
                angle -= 180;

            // The strip's half-length is 0.5 × characters × hText pixels along the angle. For
            // "ABC" at hText 7 and angle 270, that is 10.5, which Convert.ToInt32 rounds to 10, so
            // the endpoints lie about 10 px below and above (x, y).
            arg = angle * pi / 180;
            xb = x - Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(arg));
            yb = y - Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(arg));
            xe = x + Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(arg));
            ye = y + Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(arg));

            Point a = new Point(xb, yb);
            Point b = new Point(xe, ye);
            // The white strip is hText / 2 px wide (integer division, so 7 gives 3) and is drawn
            // before the transform, in untransformed coordinates.
            Pen p1 = new Pen(Brushes.White);
            p1.Width = hText / 2;
            g.DrawLine(p1, a, b);

            // Translating first and then rotating makes the drawing origin (0,0) the rotation
            // centre, so the string is drawn at 0,0.
            g.TranslateTransform(pc.X, pc.Y);   // Центр поворота
            g.RotateTransform(angle);           // shifted transformation
            // The NoClip flag lets text run past the layout point. LineAlignment Center centres
            // the text vertically on the rotation axis.
            if (iParam < 2)
            {
                StringFormat lStrFormat1 = new StringFormat(StringFormatFlags.NoClip);

                if (iParam == 0)
                    lStrFormat1.Alignment = StringAlignment.Near;
                if (iParam == 1)
                    lStrFormat1.Alignment = StringAlignment.Center;
                lStrFormat1.LineAlignment = StringAlignment.Center;
                g.DrawString(tText, f1, iColor, 0, 0, lStrFormat1);
                lStrFormat1.Dispose();
            }
            // Undoes the rotation and then the translation, in reverse order. Without this,
            // everything drawn later on this Graphics during the paint would stay rotated and
            // shifted.
            g.RotateTransform(-angle);          // Восстановление координат неподвижной точки
            g.TranslateTransform(-pc.X, -pc.Y);
            f1.Dispose();
            p1.Dispose();
        }

        /// <summary>
        /// Draws polygons 1..kPoly. Vertices of polygon j are xPol/yPol[kPol1[j]..kPol2[j]], and
        /// xLab/yLab hold its label point. Symbols 0–3 get only a brown label. Any other symbol
        /// gets filled, then has any smaller polygons whose vertices fall inside it collected as
        /// holes, and is finally passed with those holes to PolyFill and PolyItemDraw. xa/ya,
        /// xi/yi, ki1/ki2 and xb/yb are caller-supplied scratch arrays that are overwritten for
        /// each polygon.
        /// </summary>
        public static void PolyDraw(PaintEventArgs e, int kPoly, String[] namePoly, int[] kPol1, int[] kPol2, double[] xLab, double[] yLab, double[] arCalc, double[] arLeg, int[] nSymb,
                                    double[] xPol, double[] yPol, int[] nBase, int[] nBackCol, int[] nItem, string[] sInscr, int[] iHorVer, int[] nItmCol, int hItem, SolidBrush[] brColor, Pen[] pnColor,
                                    double scaleWin, double xBeg, double yBeg, int xWin, int yWin, double[] xa, double[] ya, double[] xb, double[] yb, int[] ki1, int[] ki2, double[] xi, double[] yi,
                                    int kSymbPoly, int[] np1Sign, int[] np2Sign, string[] spInscr)
        {
            //***  Вывод полигонов в масштабе, при прокрутке в текущем окне на панель
            int n1, n2, kXyPol, n1Symb, nBase1, nBack, nItem1, nInsCol, nBase2, nBackCol1, nItemCol;
            // nHei, a third of hItem with integer division, is passed on as a height to PolyFill
            // and PolyItemDraw.
            int nEnd, nHole1, kHole, nHorVer1, xPix, yPix, xLab1, yLab1;
            Graphics g = e.Graphics;
            string sInscr1 = "";
            n2 = 0;
            kXyPol = 0;
            n1Symb = 0;
            nBase1 = 0;
            nBack = 0;
            nItem1 = 0;
            nInsCol = 0;
            nBase2 = 0;
            nBackCol1 = 0;
            nItemCol = 0;
            int nHei = hItem / 3;

            //  Проверка значений индексов полигонов
            int mArray = 999999;
            // Only the per-polygon arrays are checked here; nBase, nBackCol, nItem, nItmCol and
            // spInscr are indexed later without a check.
            stringArray(namePoly, ref mArray);
            intArray(kPol1, ref mArray);
            intArray(kPol2, ref mArray);
            intArray(nSymb, ref mArray);
            doubleArray(xLab, ref mArray);
            doubleArray(yLab, ref mArray);
            doubleArray(arCalc, ref mArray);
            doubleArray(arLeg, ref mArray);
            if (kPoly > mArray)
            {
                MessageBox.Show("Index array PolyDraw");
                return;
            }
            //* Проверка значений индексов полигональных данных
            kXyPol = kPol2[kPoly];
            mArray = 999999;
            doubleArray(xPol, ref mArray);
            doubleArray(yPol, ref mArray);
            // The check uses the end index of the last polygon as the highest vertex index, which
            // holds when polygons are stored in ascending order.
            if (kXyPol > mArray)
            {
                MessageBox.Show("Index array PolyDraw");
                return;
            }

            //  Загрузка в память индексов признаков нарисовки полигонов под цвет
            kXyPol = 0;
            // Polygon indices start at 1, so entry 0 of the per-polygon arrays is not drawn.
            for (int j = 1; j <= kPoly; j++)
            {
                n1Symb = 0;
                // The lookup returns the object code np1Sign[i], not the row i. For example, if
                // nSymb[j] = 42, np2Sign[3] = 42 and np1Sign[3] = 12, then n1Symb = 12 and indexes
                // nBase, nBackCol, nItem, spInscr and nItmCol directly.
                for (int i = 0; i <= kSymbPoly; i++)
                {
                    if (np2Sign[i] > 0 && np2Sign[i] == nSymb[j])
                    {
                        n1Symb = np1Sign[i];
                        break;
                    }
                }

                // This is the fallback match on object code. If neither search matches, n1Symb
                // stays 0 and the polygon gets the label-only treatment below.
                if (n1Symb == 0)
                {
                    for (int i = 0; i <= kSymbPoly; i++)
                    {
                        if (np1Sign[i] > 0 && np1Sign[i] == nSymb[j])
                        {
                            n1Symb = np1Sign[i];
                            break;
                        }
                    }
                }

                // All style values come from the symbol's table row. The two colours derived from
                // nBase1 are used only when that base row is positive; otherwise they fall back to
                // colour 0.
                nHorVer1 = iHorVer[j];
                nBase1 = nBase[n1Symb];
                nBack = nBackCol[n1Symb];
                nItem1 = nItem[n1Symb];
                sInscr1 = spInscr[n1Symb];
                nInsCol = nItmCol[n1Symb];
                // nBase1 points to another symbol row, whose background and inscription colours
                // are used as the base fill and the third writing colour.
                if (nBase1 > 0)
                {
                    nBase2 = nBackCol[nBase1];
                    nItemCol = nItmCol[nBase1];
                }
                else
                {
                    nBase2 = 0;
                    nItemCol = 0;
                }

                // Загрузка цветовых карандашей
                SolidBrush drawBrush;
                Pen redPen;
                // The brushes and pens are caller-owned entries picked by colour index, and they
                // are not disposed here.
                drawBrush = brColor[nBack]; redPen = pnColor[nBack];

                SolidBrush drawWrite = brColor[nInsCol]; Pen WritePen = pnColor[nInsCol];
                SolidBrush drawWrite1 = brColor[nBase2]; Pen WritePen1 = pnColor[nBase2];
                SolidBrush drawWrite2 = brColor[nItemCol]; Pen WritePen2 = pnColor[nItemCol];

                //* Пропуск нарисовки полигональных меток

                if (n1Symb == 0 || n1Symb == 1 || n1Symb == 2 || n1Symb == 3)
                {
                    // Symbols 0–3 draw a 5×5 brown square at the label point with the polygon name
                    // 3 px right and 7 px up, and no outline or fill.
                    SolidBrush blackBrush = new SolidBrush(Color.Brown);
                    XYtoWIN(xLab[j], yLab[j], scaleWin, xBeg, yBeg, xWin, yWin, out xPix, out yPix);
                    // Unlike the other skips, this test draws unless both pixel coordinates are 0.
                    if (xPix != 0 || yPix != 0)
                    {
                        using (Font fnt = new Font("Bold", 7)) g.DrawString(namePoly[j], fnt, blackBrush, xPix + 3, yPix - 7);
                        g.FillRectangle(blackBrush, xPix - 2, yPix - 2, 5, 5);
                    }
                    blackBrush.Dispose();
                }
                else
                {
                    //* Для остальных полигоносимволов
                    //** Выборка полигона в массив хх+уу
                    n1 = kPol1[j];
                    // xa/ya first receive the outline in map units, because in_out needs those to
                    // test whether hole candidates lie inside it. This copy must come before xa/ya
                    // are overwritten with pixel values below.
                    nEnd = kPol2[j];
                    n2 = -1;
                    // After this loop n2 is the last index in xa/ya, which is the vertex count
                    // minus one.
                    for (int k = n1; k <= nEnd; k++)
                    {
                        n2 = n2 + 1;
                        xa[n2] = xPol[k];
                        ya[n2] = yPol[k];
                    }

                    // Поиск дыр в полигонах
                    kXyPol = 0;
                    // kXyPol now counts hole pixels stored in xi/yi from index 1 upward.
                    kHole = 0;
                    // Every other polygon with a smaller arCalc value is a hole candidate. Its
                    // vertices that fall inside the outline, and are visible on screen, are
                    // converted to pixels and appended to xi/yi.
                    for (int k = 1; k <= kPoly; k++)
                    {
                        // Two polygons with equal arCalc are never taken as holes of each other.
                        if (j != k && arCalc[k] < arCalc[j])
                        {
                            nHole1 = kPol1[k];
                            nBackCol1 = kPol2[k];
                            // nInsCol is reused as a per-candidate counter and nBackCol1 as the
                            // candidate's last vertex index. The inscription brush was already
                            // fetched from nInsCol above, so that brush is unaffected.
                            nInsCol = 0;
                            for (int i = nHole1; i <= nBackCol1; i++)
                            {
                                // Only a positive in_out result adds the vertex.
                                if (in_out(n2, ref xa, ref ya, xPol[i], yPol[i]) > 0)
                                {
                                    //* Перевод координат точки подполигона в окно измерения
                                    XYtoWIN(xPol[i], yPol[i], scaleWin, xBeg, yBeg, xWin, yWin, out xPix, out yPix);
                                    // An off-window vertex is left out of the hole, so a hole is
                                    // clipped to its visible vertices.
                                    if (xPix == 0 && yPix == 0)
                                        continue;
                                    nInsCol++;
                                    kXyPol++;
                                    xi[kXyPol] = xPix;
                                    yi[kXyPol] = yPix;
                                }
                            }
                            // A candidate with only one inside vertex is not recorded as a hole,
                            // but its pixel stays in xi/yi outside any ki1..ki2 range.
                            if (nInsCol > 1)
                            {
                                kHole++;
                                if (kHole == 1)
                                {
                                    // Hole ranges are 1-based and inclusive. For example, a first
                                    // hole with 4 inside points gives kXyPol 4 and range 1..4, and
                                    // a second hole with 3 gives kXyPol 7 and range 5..7. The
                                    // kHole == 1 and kHole > 1 branches store the same thing.
                                    ki1[1] = kXyPol - nInsCol + 1;
                                    ki2[1] = kXyPol;
                                }
                                if (kHole > 1)
                                {
                                    ki1[kHole] = kXyPol - nInsCol + 1;
                                    ki2[kHole] = kXyPol;
                                }
                            }
                        }
                    }

                    //** Очистка внутренних точек и перевод координат в пиксели
                    n2 = -1;
                    // Overwrites xa/ya with pixel coordinates, dropping off-window vertices. n2
                    // becomes the last kept index, which PolyFill and PolyItemDraw use.
                    for (int k = n1; k <= nEnd; k++)
                    {
                        //* Перевод координат точки полигона в окно измерения
                        XYtoWIN(xPol[k], yPol[k], scaleWin, xBeg, yBeg, xWin, yWin, out xPix, out yPix);
                        // A dropped vertex shortens the outline, so a partly visible polygon is
                        // filled along its visible vertices only.
                        if (xPix == 0 && yPix == 0)
                            continue;
                        n2 = n2 + 1;
                        xa[n2] = xPix;
                        ya[n2] = yPix;
                    }
                    //* Формирование массива для полигонов и дыр в них
                    Point[] points = new Point[n2 + 1];
                    // Pixel values are already integers stored as doubles, so Convert.ToInt32
                    // changes nothing here.
                    for (int i = 0; i <= n2; i++)
                    {
                        points[i].X = Convert.ToInt32(xa[i]);
                        points[i].Y = Convert.ToInt32(ya[i]);
                    }

                    //*  Выбор цвета заливки полигона
                    if (n1Symb < 10)
                    {
                        //**  Заливка по основному цвету для дыр
                        if (nBack > 0)
                        {
                            // Symbols below 10 fill with their own background colour, or with
                            // white when that colour index is 0.
                            g.FillPolygon(drawBrush, points);
                        }

                        //**  Поверхность для дыр
                        if (nBack == 0)
                        {
                            SolidBrush drawBack = new SolidBrush(Color.White);
                            g.FillPolygon(drawBack, points);
                        }
                    }


                    //**  Выбор цвета заливки полигона с условной сеткой
                    if (n1Symb > 9)
                    {
                        //*** Заливка полигона по основному фону
                        if (nBase2 > 0)
                        {
                            // Symbols 10 and above fill with the base row's background when it is
                            // set. Otherwise they fill with white when a base row exists but the
                            // own background is 0, and with their own background in all other
                            // cases.
                            g.FillPolygon(drawWrite1, points);
                        }
                        //*** Выбор цвета для условной сетки
                        if (nBase2 == 0)
                        {
                            if (nBase1 > 0 && nBack == 0)
                            {
                                SolidBrush drawBack = new SolidBrush(Color.White);
                                g.FillPolygon(drawBack, points);
                            }
                            else
                            {
                                g.FillPolygon(drawBrush, points);
                            }
                        }
                    }

                    //**  Инициализация отметки полигона
                    XYtoWIN(xLab[j], yLab[j], scaleWin, xBeg, yBeg, xWin, yWin, out xLab1, out yLab1);
                    // An off-window label point ends this polygon after the fill. PolyFill and
                    // PolyItemDraw are then not called, so no hatching, inscription or outline is
                    // drawn for it.
                    if (xLab1 == 0 && yLab1 == 0)
                        continue;

                    //**  Заливка полигона
                    PolyFill(e, n2, xa, ya, nItem1, xLab1, yLab1, sInscr1, nHorVer1, kHole, ki1, ki2, xi, yi, n1Symb, nBase1, drawWrite, WritePen, drawWrite1,
                             WritePen1, drawWrite2, WritePen2, nBase2, nHei, xb, yb);

                    //**  Перо для лини и штыковой каймы полигона
                    PolyItemDraw(e, n2, xa, ya, kHole, ki1, ki2, xi, yi, nItem1, nHei, drawWrite, WritePen, xb, yb);
                }

            }
        }

        //**  Вывод дополнительных надписей горизонтально или вертикально
        public static void AddInscrDraw(PaintEventArgs e, int kAddInscr, string[] txtInscr, double[] xInscr, double[] yInscr, int[] nHorVer, int[] nInsCol, SolidBrush[] brBrush,
                                        double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
        {
            // mHeight1 is first a colour index and is then reused as a half-width in pixels. nCc
            // is both the font size and the vertical offset.
            int xc, yc, nCc, mHeight1, nHorVert;
            string txt;

            Graphics g = e.Graphics;

            //* Инициализация
            nCc = 9;

            // The brush table brBrush is not passed to any check, so nInsCol values must be valid
            // indices into it.
            int mArray = 999999;
            stringArray(txtInscr, ref mArray);
            doubleArray(xInscr, ref mArray);
            doubleArray(yInscr, ref mArray);
            intArray(nHorVer, ref mArray);
            intArray(nInsCol, ref mArray);
            if (kAddInscr > mArray)
            {
                MessageBox.Show("Index array AddInscrDraw");
                return;
            }

            // Inscriptions are numbered from 1; index 0 is not drawn.
            for (int k = 1; k <= kAddInscr; k++)
            {
                // The colour index picks the caller's brush, which is not disposed here.
                mHeight1 = nInsCol[k];

                SolidBrush iRooms = brBrush[mHeight1];
                txt = txtInscr[k];

                // Estimates half the text width as 3 px per character, so "ABCD" gives 12.
                // Horizontal text then starts 12 px left of the anchor, which roughly centres it.
                mHeight1 = 6 * txt.Length / 2;
                nHorVert = nHorVer[k];

                // Визуализация надписи
                XYtoWIN(xInscr[k], yInscr[k], scaleWin, xBeg, yBeg, xWin, yWin, out xc, out yc);
                // Off-window anchors are skipped entirely.
                if (xc == 0 && yc == 0)
                    continue;
                // Горизонтальная надпись
                if (nHorVert == 0)
                {
                    // Horizontal text has its top 9 px above the anchor. When nHorVert > 0,
                    // DrawVertical is called instead with x shifted 4 px left (9 / 2) and y
                    // shifted up by the half-width estimate.
                    using (Font fnt = new Font("Bold", nCc)) g.DrawString(txt, fnt, iRooms, xc - mHeight1, yc - nCc);
                }

                // Вертикальная надпись
                if (nHorVert > 0)
                    DrawVertical(e, txt, xc - nCc / 2, yc - mHeight1, nCc, iRooms);
            }

        }

        public static void DrawLine(PaintEventArgs e, int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin, int[] nSymb, double[] sWid, double[] rRad, double[] xRad, double[] yRad,
                                    double scaleWin, double xBeg, double yBeg, int xWin, int yWin, int[] nColLine, int[] iWd1, int[] iWd2, int[] iSt1, int[] iSt2, int[] nBase, double[] xd, double[] yd,
                                    double[] xit, double[] yit, double[] xr, double[] yr, int kSymbLine, int[] n1Sign, int[] n2Sign, int[] nItem, string[] sInscr, SolidBrush[] brColor, Pen[] pnColor)
        {
            //*** Вывод линии во вьюворе в масштабе
            Graphics g = e.Graphics;

            // kIns, kLine1, n1 and n2 each serve several roles in turn. Their meaning is given
            // where they are reassigned.
            int n1, n2, kLine1, nLine1, kGar1, kCol1, kStl0, kStl1, nStl1, nStl2, kIns, nBase1, n, nGap;
            int n0 = 0, x01, y01, x11, y11;
            string kInscr;
            double rRad1, xRad1, yRad1;
            double pi =3.1415926;
            // h is the offset, in map units, between the source line or arc and each of its two
            // parallels.
            double h = 1;
            double xta = 0, yta = 0, xua = 0, xha = 0, yha = 0;
            double xaa = 0, hhha = 0, yaa = 0, wwwha = 0;
            double angle = 0;
            double angle1 = 0;
            //*  Вывод линий в масштабе, при прокрутке в текущем окне на панель
            rRad1 = 0;
            xRad1 = 0;
            yRad1 = 0;
            kGar1 = 0;
            kCol1 = 0;
            kStl0 = 0;
            kStl1 = 0;
            nStl1 = 0;
            nStl2 = 0;
            kIns = 0;
            nBase1 = 0;
            n1 = 0;
            n2 = 0;
            kLine1 = 0;
            nLine1 = 0;

            //*  Проверка значений индексов линий
            if (kLine == 0)
                return;
            // A zero kLine returns early. A negative kLine skips the loop, since it starts at 1.
            int mArray = 999999;
            intArray(k1, ref mArray);
            intArray(k2, ref mArray);
            intArray(nSymb, ref mArray);

            doubleArray(sWid, ref mArray);
            doubleArray(rRad, ref mArray);
            doubleArray(xRad, ref mArray);
            doubleArray(yRad, ref mArray);

            // The style tables nColLine, iWd1, iWd2, iSt1, iSt2, nBase, nItem and sInscr are not
            // passed to any check, so symbol codes must be valid indices into them.
            if (kLine > mArray)
            {
                MessageBox.Show("Index array DrawLine");
                return;
            }

            //*  Проверка значений входных параметров
            kLine1 = k2[kLine];
            // The bound is checked against the last line's end index, k2[kLine], which holds when
            // lines are stored in ascending order.
            mArray = 999999;
            doubleArray(xLin, ref mArray);
            doubleArray(yLin, ref mArray);
            doubleArray(xd, ref mArray);
            doubleArray(yd, ref mArray);
            doubleArray(xr, ref mArray);
            doubleArray(yr, ref mArray);
            doubleArray(xit, ref mArray);
            doubleArray(yit, ref mArray);

            if (kLine1 > mArray)
            {
                MessageBox.Show("Index array DrawLine");
                return;
            }

            //  Загрузка в память индексов признаков линий в символах нарисовки
            kLine1 = 0;
            // The lookup returns the object code n1Sign[i], which then indexes every style table.
            // With no match nLine1 is 0, and a line with rRad ≤ 1 is then drawn plain in colour 0.
            for (int j = 1; j <= kLine; j++)
            {
                nLine1 = 0;
                // Subobject codes take priority, and a zero entry in n2Sign never matches.
                for (int i = 0; i <= kSymbLine; i++)
                {
                    if (n2Sign[i] > 0 && n2Sign[i] == nSymb[j])
                    {
                        nLine1 = n1Sign[i];
                        break;
                    }
                }

                // This is the fallback match on the object code itself.
                if (nLine1 == 0)
                {
                    for (int i = 0; i <= kSymbLine; i++)
                    {
                        if (n1Sign[i] > 0 && n1Sign[i] == nSymb[j])
                        {
                            nLine1 = n1Sign[i];
                            break;
                        }
                    }
                }

                kCol1 = nColLine[nLine1];
                kStl0 = iWd1[nLine1];
                kStl1 = iWd2[nLine1];
                nStl1 = iSt1[nLine1];
                nStl2 = iSt2[nLine1];
                kInscr = sInscr[nLine1];
                kIns = nItem[nLine1];
                nBase1 = nBase[nLine1];
                // Карандашизация линий
                SolidBrush drawLine = brColor[kCol1];
                // penLine is a caller-owned pen shared with other lines of the same colour. The
                // widths set below therefore persist on it until they are set again.
                Pen penLine = pnColor[kCol1];

                //* Загрузка координат точек и перевод в пиксели
                n1 = k1[j];
                n2 = k2[j];
                // kLine1 becomes the last pixel index in xd/yd, and kIns the last map-unit index
                // in xr/yr. Both start at -1, so a line whose vertices are all off-window leaves
                // them at -1 and nothing is drawn.
                kLine1 = -1;
                kIns = -1;
                for (int i = n1; i <= n2; i++)
                {
                    //* Перевод координат линии из метров в пиксели окна вывода
                    XYtoWIN(xLin[i], yLin[i], scaleWin, xBeg, yBeg, xWin, yWin, out x01, out y01);
                    // A vertex that lands on (0,0) is left out of both xd/yd and xr/yr, so the two
                    // arrays stay the same length.
                    if (x01 == 0 && y01 == 0)
                        continue;
                    kLine1 = kLine1 + 1;
                    xd[kLine1] = x01;
                    yd[kLine1] = y01;
                    // This replaces the nItem value loaded above; kIns is a point count from here
                    // on.
                    kIns++;
                    xr[kIns] = xLin[i];
                    yr[kIns] = yLin[i];
                }

                //  Обработка линий в виде дуг
                if (rRad[j] > 1)
                {
                    // Only the first style and width are used here; the second pair serves only
                    // the base-15 parallel arcs.
                    int hLine = nStl1;
                    int nWidth = kStl0;

                    // Base values below 15 draw the arc's own densified vertices. Dash lengths are
                    // counted in vertices, not pixels, so the spacing on screen follows the vertex
                    // density.
                    if (nBase1 < 15)
                    {

                        //** Обработка прямоугольных линий
                        if (hLine == 8 || hLine == 9)
                        {
                            // The width stays on the shared pen after this line is drawn.
                            penLine.Width = nWidth;

                            // Styles 8 and 9 join consecutive pixel vertices into a solid
                            // polyline.
                            for (int i = 1; i <= kLine1; i++)
                            {
                                x01 = Convert.ToInt32(xd[i - 1]);
                                y01 = Convert.ToInt32(yd[i - 1]);

                                x11 = Convert.ToInt32(xd[i]);
                                y11 = Convert.ToInt32(yd[i]);
                                g.DrawLine(penLine, x01, y01, x11, y11);
                            }
                        }
                        //** Линия пунктирная крупно
                        if (hLine == 10 || hLine == 11)
                        {
                            // Dash pattern: draw n vertex steps, then skip kIns vertices. For
                            // example, with kLine1 = 40 and style 10, it draws 0→20, skips to 25,
                            // draws 25→40 (with n2 clamped to 40), and stops when n1 reaches 45.
                            penLine.Width = nWidth;

                            // Style 10 uses 20-step dashes with 5-vertex gaps; style 11 uses
                            // 10-step dashes with 3-vertex gaps.
                            n = 20;
                            // kIns is reused as the gap here. The base-15 branch, which passes
                            // kIns as a point count, does not run for these lines.
                            kIns = 5;
                            if (hLine == 11)
                            {
                                n = 10;
                                kIns = 3;
                            }

                            // n1..n2 is the current dash range. If the line is shorter than one
                            // dash, n2 is clamped to the last vertex.
                            n1 = 0;
                            n2 = n;
                            if (n2 > kLine1)
                                n2 = kLine1;
                            for (int i = 1; i <= kLine1; i++)
                            {
                                for (int j1 = n1 + 1; j1 <= n2; j1++)
                                {
                                    x01 = Convert.ToInt32(xd[j1 - 1]);
                                    y01 = Convert.ToInt32(yd[j1 - 1]);

                                    x11 = Convert.ToInt32(xd[j1]);
                                    y11 = Convert.ToInt32(yd[j1]);
                                    g.DrawLine(penLine, x01, y01, x11, y11);
                                }
                                // The next dash starts one gap past the end of the last dash.
                                n1 = n2 + kIns;
                                n2 = n1 + n;
                                if (n1 < kLine1 && n2 > kLine1)
                                    n2 = kLine1;
                                // The loop stops once the next dash would start past the last
                                // vertex. The outer for only limits how many rounds can run.
                                if (n1 > kLine1 && n2 > kLine1) break;
                            }
                        }

                        //** Линия прерывистая
                        if (hLine == 12)
                        {
                            // Style 12 alternates long and short dashes, 20 and 10 steps, with
                            // 4-vertex gaps. For example: 0→20, gap to 24, 24→34, gap to 38, then
                            // 38→58.
                            penLine.Width = nWidth;

                            n = 20;
                            kIns = 4;
                            kGar1 = 20;
                            n1 = 0;
                            n2 = n;
                            if (n2 > kLine1)
                                n2 = kLine1;
                            for (int j1 = 0; j1 <= kLine1; j1++)
                            {
                                for (int l1 = n1 + 1; l1 <= n2; l1++)
                                {
                                    x01 = Convert.ToInt32(xd[l1 - 1]);
                                    y01 = Convert.ToInt32(yd[l1 - 1]);

                                    x11 = Convert.ToInt32(xd[l1]);
                                    y11 = Convert.ToInt32(yd[l1]);
                                    g.DrawLine(penLine, x01, y01, x11, y11);
                                }
                                // kGar1 holds the length just used, so it flips between 20 and 10
                                // on each round.
                                if (kGar1 == 20)
                                    n = 10;
                                if (kGar1 == 10)
                                    n = 20;
                                // The gap is added before the new length is applied.
                                n1 = n2 + kIns;
                                n2 = n1 + n;
                                kGar1 = n;
                                if (n1 < kLine1 && n2 > kLine1)
                                    n2 = kLine1;
                                if (n1 > kLine1 && n2 > kLine1) break;
                            }
                        }

                        //** Линия штрихпунктирная крупно
                        if (hLine == 13)
                        {
                            penLine.Width = nWidth;

                            // Style 13 is a dash-dot pattern: a 20-step dash, a 4-vertex gap, a
                            // dot, another 4-vertex gap. For example: 0→20, a dot at 24, then a
                            // dash 28→48.
                            n = 20;
                            kIns = 4;
                            n1 = 0;
                            n2 = n;
                            if (n2 > kLine1)
                                n2 = kLine1;
                            for (int j1 = 0; j1 <= kLine1; j1++)
                            {
                                for (int l1 = n1 + 1; l1 <= n2; l1++)
                                {
                                    x01 = Convert.ToInt32(xd[l1 - 1]);
                                    y01 = Convert.ToInt32(yd[l1 - 1]);

                                    x11 = Convert.ToInt32(xd[l1]);
                                    y11 = Convert.ToInt32(yd[l1]);
                                    g.DrawLine(penLine, x01, y01, x11, y11);
                                }
                                // If the dot position is past the last vertex, the loop stops
                                // without drawing the dot.
                                n1 = n2 + kIns;
                                if (n1 > kLine1) break;
                                x01 = Convert.ToInt32(xd[n1]);
                                y01 = Convert.ToInt32(yd[n1]);
                                // The dot is a 2×2 square in the line's colour brush rather than
                                // the pen.
                                g.FillRectangle(drawLine, x01 - 1, y01 - 1, 2, 2);
                                n1 = n1 + kIns;
                                n2 = n1 + n;
                                if (n1 < kLine1 && n2 > kLine1)
                                    n2 = kLine1;
                                if (n1 > kLine1 && n2 > kLine1) break;
                            }
                        }
                        //** Линия всегда точечная
                        if (hLine == 14)
                        {
                            // Style 14 draws only a 2×2 dot at every fourth pixel vertex: 0, 4, 8
                            // and so on.
                            for (int i = 0; i <= kLine1; i = i + 4)
                            {
                                x01 = Convert.ToInt32(xd[i]);
                                y01 = Convert.ToInt32(yd[i]);
                                g.FillRectangle(drawLine, x01 - 1, y01 - 1, 2, 2);
                            }
                        }
                    }

                    // Base 15 draws two arcs concentric with the source arc, at radius minus h and
                    // plus h. The inner arc uses style 1 and width 1; the outer uses style 2 and
                    // width 2.
                    if (nBase1 == 15)
                    {
                        //* Поиск параллельных дуг на расстоянии h по обе стороны
                        for (int mni = 1; mni <= 2; mni++)
                        {
                            if (mni == 1)
                            {
                                // rRad1, xRad1 and yRad1 are passed by ref and are reloaded on
                                // each side, so that changes made by ParallelArcCircle do not
                                // carry over to the second arc.
                                rRad1 = rRad[j] - h;
                                hLine = nStl1;
                                nWidth = kStl0;
                            }
                            if (mni == 2)
                            {
                                rRad1 = rRad[j] + h;
                                hLine = nStl2;
                                nWidth = kStl1;
                            }
                            xRad1 = xRad[j];
                            yRad1 = yRad[j];

                            // Built from the kIns map-unit points in xr/yr, the result arrives in
                            // xd/yd as n0 points. These are then converted in place with XYtoWIN,
                            // so they are in map units.
                            ParallelArcCircle(kIns, ref xr, ref yr, ref rRad1, ref xRad1, ref yRad1, out n0, ref xd, ref yd, out xta, out yta, out xua, ref xit, ref yit);

                            // An arc with fewer than three points (n0 < 2) is skipped for this
                            // side only.
                            if (n0 < 2) continue;

                            //** Перевод координат линии из метров в пиксели окна вывода
                            for (int i = 0; i <= n0; i++)
                            {
                                // Converts in place. The same pattern code as above then runs on
                                // n0 instead of kLine1.
                                XYtoWIN(xd[i], yd[i], scaleWin, xBeg, yBeg, xWin, yWin, out x01, out y01);

                                if (x01 == 0 && y01 == 0)
                                    continue;
                                xd[i] = x01;
                                yd[i] = y01;
                            }
                            //** Обработка прямоугольных линий
                            if (hLine == 8 || hLine == 9)
                            {
                                // Solid style for this side. The continue moves on to the second
                                // side.
                                penLine.Width = nWidth;

                                for (int i = 1; i <= n0; i++)
                                {
                                    x01 = Convert.ToInt32(xd[i - 1]);
                                    y01 = Convert.ToInt32(yd[i - 1]);

                                    x11 = Convert.ToInt32(xd[i]);
                                    y11 = Convert.ToInt32(yd[i]);
                                    g.DrawLine(penLine, x01, y01, x11, y11);
                                }
                                // This continue and the ones after each pattern keep one style
                                // from also falling into the later style tests for the same side.
                                continue;
                            }

                            //** Линия пунктирная крупно
                            if (hLine == 10 || hLine == 11)
                            {
                                penLine.Width = nWidth;

                                // nGap is used here instead of kIns, because kIns must stay the
                                // point count for the second call to ParallelArcCircle.
                                n = 20;
                                nGap = 5;
                                if (hLine == 11)
                                {
                                    n = 10;
                                    nGap = 3;
                                }

                                n1 = 0;
                                n2 = n;
                                if (n2 > n0)
                                    n2 = n0;
                                for (int i = 1; i <= n0; i++)
                                {
                                    for (int j1 = n1 + 1; j1 <= n2; j1++)
                                    {
                                        x01 = Convert.ToInt32(xd[j1 - 1]);
                                        y01 = Convert.ToInt32(yd[j1 - 1]);

                                        x11 = Convert.ToInt32(xd[j1]);
                                        y11 = Convert.ToInt32(yd[j1]);
                                        g.DrawLine(penLine, x01, y01, x11, y11);
                                    }
                                    // The gap step is the same as in the non-arc dash pattern, but
                                    // with n0 as the last index.
                                    n1 = n2 + nGap;
                                    n2 = n1 + n;
                                    if (n1 < n0 && n2 > n0)
                                        n2 = n0;
                                    if (n1 > n0 && n2 > n0) break;
                                }
                                continue;
                            }

                            //** Линия прерывистая
                            if (hLine == 12)
                            {
                                penLine.Width = nWidth;

                                n = 20;
                                nGap = 4;
                                kGar1 = 20;

                                n1 = 0;
                                n2 = n;
                                if (n2 > n0)
                                    n2 = n0;
                                for (int j1 = 0; j1 <= n0; j1++)
                                {
                                    for (int l1 = n1 + 1; l1 <= n2; l1++)
                                    {
                                        x01 = Convert.ToInt32(xd[l1 - 1]);
                                        y01 = Convert.ToInt32(yd[l1 - 1]);

                                        x11 = Convert.ToInt32(xd[l1]);
                                        y11 = Convert.ToInt32(yd[l1]);
                                        g.DrawLine(penLine, x01, y01, x11, y11);
                                    }
                                    // The long and short dash lengths alternate, as in style 12
                                    // above.
                                    if (kGar1 == 20) n = 10;
                                    if (kGar1 == 10) n = 20;
                                    n1 = n2 + nGap;
                                    n2 = n1 + n;
                                    kGar1 = n;
                                    if (n1 < n0 && n2 > n0)
                                        n2 = n0;
                                    if (n1 > n0 && n2 > n0) break;
                                }
                                continue;
                            }

                            //** Линия штрихпунктирная крупно
                            if (hLine == 13)
                            {
                                penLine.Width = nWidth;

                                n = 20;
                                nGap = 4;

                                n1 = 0;
                                n2 = n;
                                if (n2 > n0)
                                    n2 = n0;
                                for (int j1 = 0; j1 <= n0; j1++)
                                {
                                    for (int l1 = n1 + 1; l1 <= n2; l1++)
                                    {
                                        x01 = Convert.ToInt32(xd[l1 - 1]);
                                        y01 = Convert.ToInt32(yd[l1 - 1]);

                                        x11 = Convert.ToInt32(xd[l1]);
                                        y11 = Convert.ToInt32(yd[l1]);
                                        g.DrawLine(penLine, x01, y01, x11, y11);
                                    }
                                    // The dot sits one gap after the dash, and the next dash
                                    // starts one more gap later.
                                    n1 = n2 + nGap;
                                    if (n1 > n0) break;
                                    x01 = Convert.ToInt32(xd[n1]);
                                    y01 = Convert.ToInt32(yd[n1]);
                                    g.FillRectangle(drawLine, x01 - 1, y01 - 1, 2, 2);
                                    n1 = n1 + nGap;
                                    n2 = n1 + n;
                                    if (n1 < n0 && n2 > n0)
                                        n2 = n0;
                                    if (n1 > n0 && n2 > n0) break;
                                }
                                continue;
                            }

                            //** Линия всегда точечная
                            if (hLine == 14)
                            {
                                // Every fourth converted arc point gets a 2×2 dot.
                                for (int i = 0; i <= n0; i = i + 4)
                                {
                                    x01 = Convert.ToInt32(xd[i]);
                                    y01 = Convert.ToInt32(yd[i]);
                                    g.FillRectangle(drawLine, x01 - 1, y01 - 1, 2, 2);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Нарисовка линий без символа
                    if (nLine1 == 0)
                    {
                        // Lines without a matched symbol join their pixel vertices in 1 px using
                        // the caller's pen at index 0. That pen's width is set to 1 on every
                        // segment.
                        Pen penLine1 = pnColor[0];
                        for (int l = 1; l <= kLine1; l++)
                        {
                            // The width is set inside the loop, so it is not set at all when there
                            // is no segment to draw.
                            penLine1.Width = 1;
                            x01 = Convert.ToInt32(xd[l - 1]);
                            y01 = Convert.ToInt32(yd[l - 1]);

                            x11 = Convert.ToInt32(xd[l]);
                            y11 = Convert.ToInt32(yd[l]);
                            g.DrawLine(penLine1, x01, y01, x11, y11);
                        }
                    }
                    else
                    {
                        // Нарисовка линий по точкам и в текущий момент
                        if (nBase1 < 15)
                        {
                            // LineStyle receives map-unit points xr/yr with kIns as their count,
                            // not the pixel arrays.
                            LineStyle(e, penLine, nStl1, kStl0, kIns, xr, yr, scaleWin, xBeg, yBeg, xWin, yWin);
                        }

                        // Обработка линии для обваловки
                        if (nBase1 == 15)
                        {
                            // The offset direction comes from the first segment only. Its angle is
                            // normalised to [0, 2π), then turned by −90°. For example, from (0,0)
                            // to (0,5): angle π/2, angle1 0, and the first offset point is (1,
                            // 2.5).
                            xaa=xr[1]-xr[0];
                            yaa=yr[1]-yr[0];
                            // Atan2 gives (−π, π]; adding 2π to negative values keeps angle1 in
                            // [0, 2π) after the subtraction below.
                            angle = Math.Atan2(yaa, xaa);
                            if (angle < 0)
                                angle += 2 * pi;
                            // A −90° turn points to the clockwise side of the segment direction.
                            angle1 = angle - 0.5 * pi;
                            if (angle1 < 0)
                                angle1 += 2 * pi;

                            //* Поиск параллельной линии левой
                            hhha = 0.5 * (xr[1] + xr[0]);
                            // The midpoint of the first segment is the base for both offset
                            // points.
                            wwwha = 0.5 * (yr[1] + yr[0]);
                            // This first offset point lies at distance h from the midpoint along
                            // angle1, on the opposite side from the second point below.
                            xha = hhha + h * Math.Cos(angle1);
                            yha = wwwha + h * Math.Sin(angle1);
                            kLine1 = 0;
                            // ParallelLine fills xit/yit and returns the last index in kLine1.
                            // That side is drawn with the first style and width.
                            ParallelLine(xha, yha, h, kIns, ref xr, ref yr, out kLine1, ref xit, ref yit);
                            // If no parallel is produced, continue moves on to the next line. That
                            // skips the second side and the width reset at the end of this branch.
                            if (kLine1 < 1) continue;
                            LineStyle(e, penLine, nStl1, kStl0, kLine1, xit, yit, scaleWin, xBeg, yBeg, xWin, yWin);

                            //* Поиск параллельной линии правой
                            xha = hhha - h * Math.Cos(angle1);
                            // The second offset point is the mirror of the first through the
                            // segment midpoint.
                            yha = wwwha - h * Math.Sin(angle1);
                            kLine1 = 0;
                            ParallelLine(xha, yha, h, kIns, ref xr, ref yr, out kLine1, ref xit, ref yit);
                            // This side is drawn with the second style and width.
                            if (kLine1 < 1) continue;
                            LineStyle(e, penLine, nStl2, kStl1, kLine1, xit, yit, scaleWin, xBeg, yBeg, xWin, yWin);
                        }
                        // Restores the shared pen to 1 px after a styled line, but only on this
                        // branch.
                        penLine.Width = 1;

                    }
                }
            }
        }
    }
}
