/*
 * Draws one printed map page with GDI+ and computes the geometry behind it. Print_Points plots
 * survey points that fall inside a page frame, with their symbols and labels. Page_PrevPrint draws
 * the frame, corner coordinates, grid ticks, page number and scale for the same page. BoundPage
 * splits the extent of all points into a grid of page rectangles and keeps only those that hold a
 * point. NewPointName, FirstPerpendicular and Perpendicular are separate geometry helpers that
 * build point names and construction points. Both print methods share one conversion: a map offset
 * becomes page pixels as 10 * delta / (0.01 * scale) / sPixInch.
 */
using System;

using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;

namespace MyMining
{
    internal partial class MiningGeometry
    {
        /// <summary>
        /// Called once per printed page, after Page_PrevPrint has fixed the frame origin. Each
        /// point is converted to page pixels relative to corner 2 and drawn only if in_out accepts
        /// it against the page frame. kPnt is the last valid index, not a count. Points with nCode1
        /// &gt; 0 get a symbol from SelSymbPnt. The label is the name when iParam is 0 and the
        /// elevation when iParam &gt; 0.
        /// </summary>
        public static void Print_Points(
            PrintPageEventArgs e,

            string fsymbPnt, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner,
            int kPnt, string[] pName, double[] xPnt, double[] yPnt, double[] zPnt, int iParam,
            double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt, int[] nCode1, int[] nCode2,
            int kSymbPnt, int[] numRec, int[] numbUser, int[] ixSqu, int[] iySqu, int[] nColor,
            int xPageBeg, int yPageBeg, SolidBrush[] brCol, Pen[] pnCol, int iBlack)
        {
            string symbName = "";
            double scale, dx, dy;
            int xPix, yPix, xSqu, ySqu, fontSize, xOffs, yOffs;
            // Starts at -1 so the first increment in the copy loop writes index 0; after the loop
            // it holds 4, the last frame index passed to in_out.
            int kCorner = -1;
            double[] xFrame = new double[10];
            double[] yFrame = new double[10];
            int codeP1 = 0;
            int iCol = 0;
            int inFrame = 0;
            int symbWidth = 0, symbHeight = 0, kSqu, symbType = 0, symbColor;
            string symbText = "";

            // Check parameters
            int kMax = 999999;
            // kMax starts high and is passed by ref through each helper; drawing is abandoned when
            // the result is below 5, because corners 1 to 5 are read below.
            doubleArray(xCorner, ref kMax);
            doubleArray(yCorner, ref kMax);
            if (kMax < 5)
            {
                MessageBox.Show("Index array Points_PrevPrint");
                return;
            }
            // The point arrays are checked as a second group, so kMax is reset before it is
            // narrowed again; the point loop reads up to index kPnt in every one of them.
            kMax = 999999;
            stringArray(pName, ref kMax);
            doubleArray(xPnt, ref kMax);
            doubleArray(yPnt, ref kMax);
            doubleArray(zPnt, ref kMax);
            doubleArray(xPntInscr, ref kMax);
            doubleArray(yPntInscr, ref kMax);
            intArray(iHorVerPnt, ref kMax);
            if (kPnt > kMax)
            {
                MessageBox.Show("Index array Points_PrevPrint");
                return;
            }

            SolidBrush brBlack = new SolidBrush(Color.Black);
            SolidBrush brRed = new SolidBrush(Color.Black);

            // Example: a map scale of 1:500 gives scale = 5, so dx = 50 with sPixInch = 1 maps to
            // 10 * 50 / 5 / 1 = 100 pixels.
            scale = 0.01 * iScaleMap;

            fontSize = 8;
            System.Drawing.Font ffName = new System.Drawing.Font("Arial", fontSize, FontStyle.Regular);

            // Corners 1 to 5 of the input are copied to frame slots 0 to 4, so in_out receives a
            // zero-based outline.
            for (int i5 = 1; i5 <= 5; i5++)
            {
                kCorner++;
                xFrame[kCorner] = xCorner[i5];
                yFrame[kCorner] = yCorner[i5];
            }

            // The loop is inclusive, so kPnt = 0 still processes one point.
            for (int i8 = 0; i8 <= kPnt; i8++)
            {
                // Points for which in_out returns 0 or less are skipped entirely, so no symbol or
                // label appears for them.
                inFrame = in_out(kCorner, ref xFrame, ref yFrame, xPnt[i8], yPnt[i8]);

                if (inFrame > 0)
                {
                    // Offsets are taken from corner 2, which the page draws at (xPageBeg,
                    // yPageBeg).
                    dx = xPnt[i8] - xCorner[2];
                    dy = yPnt[i8] - yCorner[2];
                    xOffs = Convert.ToInt32(10 * dx / scale / sPixInch);
                    yOffs = Convert.ToInt32(10 * dy / scale / sPixInch);
                    xPix = xPageBeg + xOffs;
                    // yOffs is subtracted because page pixels grow downward while map y grows
                    // upward.
                    yPix = yPageBeg - yOffs;

                    // Фиксированная точка
                    e.Graphics.FillRectangle(brBlack, xPix - 1, yPix - 1, 3, 3);

                    // codeP1 is reset for each point. A zero or negative nCode1 means no symbol,
                    // and the later label placement depends on this value.
                    codeP1 = 0;
                    if (nCode1[i8] > 0) { codeP1 = nCode1[i8]; }
                    if (codeP1 > 0)
                    {
                        SelSymbPnt(fsymbPnt, codeP1, kSymbPnt, numRec, numbUser, out symbType, out symbWidth, out symbHeight,
                                   out symbName, out kSqu, ixSqu, iySqu, nColor, out symbText, out symbColor);
                        // symbType 0 is a pixel pattern: the kSqu cells returned in ixSqu and
                        // iySqu are plotted one pixel each.
                        if (symbType == 0)
                        {
                            // White fill first erases the 3x3 black dot drawn just above, so only
                            // the pattern shows.
                            SolidBrush bhWhiteB = new SolidBrush(Color.White); // background
                            e.Graphics.FillRectangle(bhWhiteB, xPix - 1, yPix - 1, 3, 3);
                            bhWhiteB.Dispose();

                            // Cells are read from index 1 up to kSqu - 1; index 0 is not drawn.
                            for (int ii = 1; ii < kSqu; ii++)
                            {
                                // Subtracting half the symbol size centres the pattern on the
                                // point. With symbWidth 9 and ixSqu 0, the cell lands at xPix - 4
                                // (integer division).
                                xSqu = xPix + ixSqu[ii] - symbWidth / 2;
                                ySqu = yPix + iySqu[ii] - symbHeight / 2;

                                // iBlack > 0 colours each cell from the caller's brush palette by
                                // nColor; iBlack 0 prints every cell black.
                                if (iBlack > 0)
                                {
                                    iCol = nColor[ii];
                                    SolidBrush brGroya = brCol[iCol];

                                    e.Graphics.FillRectangle(brGroya, xSqu, ySqu, 1, 1);
                                }
                                if (iBlack == 0)
                                {
                                    SolidBrush brBlack1 = new SolidBrush(Color.Black);
                                    e.Graphics.FillRectangle(brBlack1, xSqu, ySqu, 1, 1);
                                    brBlack1.Dispose();
                                }
                            }
                        }
                        if (symbType > 0)
                        {
                            // For monochrome output the text symbol colour is forced to palette
                            // entry 1 before drawing.
                            if (iBlack == 0) { symbColor = 1; }
                            Print_DrawText(e, symbText, symbHeight, xPix - symbWidth, yPix, symbColor, brCol);
                        }
                    }

                    // Names are placed at the separate inscription coordinates, so xPix and yPix
                    // are recomputed here from xPntInscr and yPntInscr.
                    if (iParam == 0)
                    {
                        dx = xPntInscr[i8] - xCorner[2];
                        dy = yPntInscr[i8] - yCorner[2];
                        xOffs = Convert.ToInt32(10 * dx / scale / sPixInch);
                        yOffs = Convert.ToInt32(10 * dy / scale / sPixInch);
                        xPix = xPageBeg + xOffs;
                        yPix = yPageBeg - yOffs;
                        if (codeP1 > 0)
                        {
                            // With a symbol, a horizontal label is shifted right by half the
                            // symbol width so it clears the symbol. A value above 0 in iHorVerPnt
                            // rotates the label to 270 degrees instead.
                            if (iHorVerPnt[i8] == 0) { e.Graphics.DrawString(pName[i8], ffName, brBlack, xPix + symbWidth / 2, yPix - fontSize / 2); }
                            if (iHorVerPnt[i8] > 0) { RotTextPrevPrint(e, pName[i8], xPix, yPix, fontSize, 270, brRed, 0); }
                        }
                        if (codeP1 == 0)
                        {
                            if (iHorVerPnt[i8] == 0) { e.Graphics.DrawString(pName[i8], ffName, brBlack, xPix + fontSize / 4, yPix - fontSize + 2); }
                            if (iHorVerPnt[i8] > 0) { RotTextPrevPrint(e, pName[i8], xPix, yPix, fontSize, 270, brRed, 0); }
                        }
                    }

                    // Elevation labels keep xPix and yPix from the point itself, or from the
                    // symbol step, not from the inscription coordinates.
                    if (iParam > 0)
                    {
                        // Elevation is always shown with two decimals, for example 105.2 becomes
                        // "105.20".
                        string strZ = string.Format("{0:F2}", zPnt[i8]);
                        if (codeP1 > 0)
                        {
                            if (iHorVerPnt[i8] == 0) { e.Graphics.DrawString(strZ, ffName, brBlack, xPix + symbWidth / 2, yPix - fontSize + 2); }

                            if (iHorVerPnt[i8] > 0) { RotTextPrevPrint(e, strZ, xPix, yPix, fontSize, 270, brRed, 0); }
                        }
                        if (codeP1 == 0)
                        {
                            if (iHorVerPnt[i8] == 0) { e.Graphics.DrawString(strZ, ffName, brBlack, xPix + fontSize / 4, yPix - fontSize + 2); }

                            if (iHorVerPnt[i8] > 0) { RotTextPrevPrint(e, strZ, xPix, yPix, fontSize, 270, brRed, 0); }
                        }
                    }
                }
            }
            // Only the objects created here are released. The palette brushes in brCol and the
            // pens in pnCol are left to the caller.
            brBlack.Dispose();
            brRed.Dispose();
            ffName.Dispose();
        }


        /// <summary>
        /// Draws the page furniture around a frame of ixPixel by iyPixel pixels at (ix, iy). Corner
        /// 1 is treated as bottom-left, 2 as top-left, 3 as top-right and 4 as bottom-right, and
        /// each is labelled. Grid ticks fall on multiples of gridStep * scale map units and are
        /// placed between yCorner[1] and yCorner[2] and between xCorner[1] and xCorner[4].
        /// </summary>
        public static void Page_PrevPrint(
            PrintPageEventArgs e, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner,
            int ix, int iy, int ixPixel, int iyPixel, int nPage)
        {
            System.Drawing.Graphics grPrint = e.Graphics;
            double scale, stepX, stepY, delta;
            int xText, yText, xEnd, yEnd;
            double gridStep = 0;

            scale = 0.01 * iScaleMap;
            double xGrid, yGrid;
            int fontSize, xOffs, yOffs;

            // Check parameters
            int kMax = 999999;
            doubleArray(xCorner, ref kMax);
            doubleArray(yCorner, ref kMax);
            // Corners 1 to 4 are indexed below, so arrays shorter than the helpers allow abort the
            // page with a message.
            if (kMax < 5)
            {
                MessageBox.Show("Index array Page_PrevPrint");
                return;
            }

            // Scales in the 1-2-5 series get a 10 mm grid, and the 1.25 series gets 8 mm. Any
            // other scale leaves gridStep at 0, which makes both grid loops stop on their first
            // pass. Example: 1:1000 gives 10 * 10 = 100 map units between ticks, and 1:1250 gives
            // 8 * 12.5 = 100 as well.
            switch (iScaleMap)
            {
                case 100:
                case 200:
                case 500:
                case 1000:
                case 2000:
                case 5000:
                case 10000:
                case 20000:
                    gridStep = 10.0;
                    break;
            }

            switch (iScaleMap)
            {
                case 125:
                case 250:
                case 625:
                case 1250:
                case 2500:
                case 6250:
                case 12500:
                    gridStep = 8.0;
                    break;
            }

            string strText = "";
            // The page number is placed at a fixed page position, independent of the frame origin.
            strText = "Page  " + string.Format("{0}", nPage);
            System.Drawing.Font ffName = new System.Drawing.Font("Arial", 12, FontStyle.Regular);
            grPrint.DrawString(strText, ffName, Brushes.Black, 370, 10);

            // Отрисовка фрейма
            using (Pen pnFrame = new Pen(Color.Black, 2)) { grPrint.DrawRectangle(pnFrame, ix, iy, ixPixel, iyPixel); }

            fontSize = 10;
            ffName.Dispose();
            ffName = new System.Drawing.Font("Arial", fontSize, FontStyle.Regular);
            // yCorner values label the left side at the bottom and top, then the right side at the
            // top and bottom. They sit 55 pixels (5.5 font sizes) left of the frame or 5 pixels
            // right of it.
            strText = string.Format("{0}", yCorner[1]);
            xText = ix - 5 * fontSize - fontSize / 2;
            yText = iy + iyPixel - fontSize;
            grPrint.DrawString(strText, ffName, Brushes.Black, xText, yText);

            strText = string.Format("{0}", yCorner[2]);
            xText = ix - 5 * fontSize - fontSize / 2;
            yText = iy - fontSize;
            grPrint.DrawString(strText, ffName, Brushes.Black, xText, yText);

            strText = string.Format("{0}", yCorner[3]);
            xText = ix + ixPixel + fontSize / 2;
            yText = iy - fontSize;
            grPrint.DrawString(strText, ffName, Brushes.Black, xText, yText);

            strText = string.Format("{0}", yCorner[4]);
            xText = ix + ixPixel + fontSize / 2;
            yText = iy + iyPixel - fontSize;
            grPrint.DrawString(strText, ffName, Brushes.Black, xText, yText);

            SolidBrush brText = new SolidBrush(Color.Black);
            // xCorner values are drawn rotated to 270 degrees along the bottom and top edges.
            // Bottom labels start 6 font sizes below the frame, which leaves room for the rotated
            // text.
            strText = string.Format("{0}", xCorner[1]);
            xText = ix + fontSize / 4;
            yText = iy + iyPixel + 6 * fontSize;
            RotTextPrevPrint(e, strText, xText, yText, fontSize, 270, brText, 0);

            strText = string.Format("{0}", xCorner[2]);
            xText = ix + fontSize / 4;
            yText = iy;
            RotTextPrevPrint(e, strText, xText, yText, fontSize, 270, brText, 0);

            strText = string.Format("{0}", xCorner[3]);
            xText = ix + ixPixel + fontSize / 4;
            yText = iy;
            RotTextPrevPrint(e, strText, xText, yText, fontSize, 270, brText, 0);

            strText = string.Format("{0}", xCorner[4]);
            xText = ix + ixPixel + fontSize / 4;
            yText = iy + iyPixel + 6 * fontSize;
            RotTextPrevPrint(e, strText, xText, yText, fontSize, 270, brText, 0);


            // Проставим вертикальную сетку
            stepY = gridStep * scale;
            // The walk starts far below any coordinate and adds stepY each pass, so tick values
            // are whole multiples of the step. With a step of 100, ticks fall on ...1200, 1300...,
            // independent of the corner values.
            yGrid = -10000000.0; // start from

            do
            {
                yGrid = yGrid + stepY;
                // A zero step exits at once, and a value at or past the top corner stops the walk,
                // so no tick is drawn on the frame edge itself.
                if (stepY <= 0 || yGrid >= yCorner[2]) { break; }

                // Values up to the bottom corner are skipped, so only interior ticks are labelled.
                if (yGrid > yCorner[1])
                {
                    strText = string.Format("{0}", yGrid);
                    delta = yGrid - yCorner[1];
                    // The same pixel conversion as the point plot, measured up from the bottom
                    // edge. Example: a delta of 100 at 1:1000 with sPixInch 1 gives 100 pixels
                    // above the bottom.
                    yOffs = Convert.ToInt32(10 * delta / scale / sPixInch);
                    xText = ix - 5 * fontSize - fontSize / 2;
                    yText = iy + iyPixel - yOffs - fontSize;
                    grPrint.DrawString(strText, ffName, Brushes.Black, xText, yText);

                    yText = iy + iyPixel - yOffs;
                    xEnd = ix + 10;
                    yEnd = yText;
                    // Each label gets a 10 pixel tick pointing into the frame from the left edge,
                    // and later from the right edge.
                    using (Pen pnTick = new Pen(Color.Black, 3)) { grPrint.DrawLine(pnTick, ix, yText, xEnd, yEnd); }

                    xText = ix + ixPixel + fontSize / 2;
                    yText = iy + iyPixel - yOffs - fontSize;
                    grPrint.DrawString(strText, ffName, Brushes.Black, xText, yText);

                    xText = ix + ixPixel;
                    yText = iy + iyPixel - yOffs;
                    xEnd = ix + ixPixel - 10;
                    yEnd = yText;
                    using (Pen pnTick = new Pen(Color.Black, 3)) { grPrint.DrawLine(pnTick, xText, yText, xEnd, yEnd); }
                }
            } while (yGrid < yCorner[2]);

            // Проставим горизонтальную сетку
            stepX = gridStep * scale;
            xGrid = -10000000.0; // start from

            do
            {
                xGrid = xGrid + stepX;
                // The horizontal walk is bounded by corners 1 and 4, the bottom-left and
                // bottom-right x values, and has the same zero-step exit.
                if (stepX <= 0 || xGrid >= xCorner[4]) { break; }
                if (xGrid > xCorner[1])
                {
                    strText = string.Format("{0}", xGrid);
                    delta = xGrid - xCorner[1];
                    xOffs = Convert.ToInt32(10 * delta / scale / sPixInch);
                    // The rotated labels for x ticks are placed at the bottom and top, each with a
                    // 10 pixel inward tick.
                    xText = ix + xOffs + fontSize / 4;
                    yText = iy + iyPixel + 6 * fontSize;
                    RotTextPrevPrint(e, strText, xText, yText, fontSize, 270, brText, 0);

                    xText = ix + xOffs;
                    yText = iy + iyPixel;
                    xEnd = ix + xOffs;
                    yEnd = iy + iyPixel - 10;
                    using (Pen pnTick = new Pen(Color.Black, 3)) { grPrint.DrawLine(pnTick, xText, yText, xEnd, yEnd); }

                    xText = ix + xOffs + fontSize / 4;
                    yText = iy;
                    RotTextPrevPrint(e, strText, xText, yText, fontSize, 270, brText, 0);

                    xText = ix + xOffs;
                    yText = iy;
                    xEnd = ix + xOffs;
                    yEnd = iy + 10;
                    using (Pen pnTick = new Pen(Color.Black, 3)) { grPrint.DrawLine(pnTick, xText, yText, xEnd, yEnd); }
                }
            } while (xGrid < xCorner[4]);

            // Print scale
            strText = "Scale 1 : " + string.Format("{0}", iScaleMap);
            ffName.Dispose();
            ffName = new System.Drawing.Font("Arial", 12, FontStyle.Regular);
            // The scale text sits at the height of the bottom x labels. Every font and brush made
            // here is released before returning.
            grPrint.DrawString(strText, ffName, Brushes.Black, 350, iy + iyPixel + 6 * fontSize);
            ffName.Dispose();
            brText.Dispose();

        }


        /// <summary>
        /// Splits the bounding box of points 0 to kPnt into page-sized rectangles of xPage by yPage
        /// times the scale factor. The origin is snapped to a multiple of 10 and then moved down
        /// 10. Each rectangle is written at index 1 onward in corner order: 1 bottom-left, 2
        /// top-left, 3 top-right, 4 bottom-right. Rectangles that contain no point are then
        /// squeezed out, and kPage is the number kept.
        /// </summary>
        public static void BoundPage(
            int mapScale, int kPnt, double[] xPnt, double[] yPnt, int xPage, int yPage, out int kPage,
            double[] x1, double[] y1, double[] x2, double[] y2, double[] x3, double[] y3, double[] x4, double[] y4)
        {
            kPage = 0;
            int i1, i2, i3;
            int kx = 0, ky = 0, iStart = 0;
            int kMax, kRect = 0, kFound = 0;
            double scale, pageWidth, pageHeight, xRect, yRect;
            double xMin, yMin, xMax, yMax;
            double xOrig = 0, yOrig = 0, xLast = 0, yLast = 0;

            int xSize = xPage;
            int ySize = yPage;

            // Check parameters
            kMax = 999999;
            doubleArray(xPnt, ref kMax);
            doubleArray(yPnt, ref kMax);
            // The point loops read up to index kPnt, so a kPnt beyond what the helpers allow
            // aborts with kPage left at 0.
            if (kPnt > kMax)
            {
                MessageBox.Show("Index array BoundPage");
                return;
            }
            // kMax is narrowed over all eight output arrays; the grid fill below stops when kRect
            // would pass it.
            kMax = 999999;
            doubleArray(x1, ref kMax);
            doubleArray(y1, ref kMax);
            doubleArray(x2, ref kMax);
            doubleArray(y2, ref kMax);
            doubleArray(x3, ref kMax);
            doubleArray(y3, ref kMax);
            doubleArray(x4, ref kMax);
            doubleArray(y4, ref kMax);

            scale = 0.01 * mapScale;
            xMin = 9.9999999E+06;
            yMin = 9.9999999E+06;
            xMax = -9.9999999E+06;
            yMax = -9.9999999E+06;
            // Min/max start at about ±1e7, so coordinates beyond that range would not be picked
            // up.
            i1 = 0;
            while (i1 <= kPnt)
            {
                if (xPnt[i1] < xMin)
                {
                    xMin = xPnt[i1];
                }
                if (xPnt[i1] > xMax)
                {
                    xMax = xPnt[i1];
                }
                if (yPnt[i1] < yMin)
                {
                    yMin = yPnt[i1];
                }
                if (yPnt[i1] > yMax)
                {
                    yMax = yPnt[i1];
                }
                i1 = i1 + 1;
            }
            // Example: mapScale 1000 and xSize 30 give pageWidth = 10 * 30 = 300 map units.
            pageWidth = scale * xSize;
            // The 1e-6 nudge keeps an exact .5 from rounding to even. Example: xMin = 1234.5 gives
            // 123.45, which rounds to 123, so xOrig = 1230 - 10 = 1220.
            iStart = Convert.ToInt32(0.1 * xMin + 1.0E-06);
            xOrig = 10 * iStart - 10.0;
            kx = 0;
            xLast = xOrig;
            // Counts the pages across: add widths until the right edge reaches xMax. Example:
            // xOrig 1220, width 300, xMax 1600 gives 1520 and then 1820, so kx = 2.
            while (true)
            {
                xLast = xLast + pageWidth;
                kx = kx + 1;
                if (xLast >= xMax)
                {
                    break;
                }
            }
            while (true)
            {
                xLast = xLast - 10;
                if (xLast <= xMax)
                {
                    break;
                }
            }
            xLast = xLast + 20;
            // The same origin snap and page count, applied along y to give ky.
            pageHeight = scale * ySize;
            iStart = Convert.ToInt32(0.1 * yMin + 1.0E-06);
            yOrig = 10 * iStart - 10.0;
            ky = 0;
            yLast = yOrig;
            while (true)
            {
                yLast = yLast + pageHeight;
                ky = ky + 1;
                if (yLast >= yMax)
                {
                    break;
                }
            }
            while (true)
            {
                yLast = yLast - 10;
                if (yLast <= yMax)
                {
                    break;
                }
            }
            yLast = yLast + 20;
            // Rows run bottom to top and columns left to right, so rectangle k = (row - 1) * kx +
            // column.
            kRect = 0;
            yRect = yOrig - pageHeight;
            i1 = 1;
            while (i1 <= ky)
            {
                yRect = yRect + pageHeight;
                xRect = xOrig - pageWidth;
                i2 = 1;
                while (i2 <= kx)
                {
                    xRect = xRect + pageWidth;
                    kRect = kRect + 1;
                    // Stops before writing past the narrowed bound; kPage stays 0 on this exit.
                    if (kRect > kMax)
                    {
                        MessageBox.Show("Index array BoundPage");
                        return;
                    }
                    x1[kRect] = xRect;
                    y1[kRect] = yRect;
                    x2[kRect] = xRect;
                    y2[kRect] = yRect + pageHeight;
                    x3[kRect] = xRect + pageWidth;
                    y3[kRect] = yRect + pageHeight;
                    x4[kRect] = xRect + pageWidth;
                    y4[kRect] = yRect;
                    i2 = i2 + 1;
                }
                i1 = i1 + 1;
            }
            // In-place compaction. The write index i2 never passes the read index i3, so copying
            // forward cannot overwrite a rectangle not yet tested.
            i2 = 0;
            i3 = 1;
            while (i3 <= kRect)
            {
                kFound = 0;
                i1 = 0;
                while (i1 <= kPnt)
                {
                    // Bounds are inclusive, so a point exactly on a shared edge keeps both
                    // neighbouring pages. The first hit is enough to keep a page.
                    if (xPnt[i1] >= x1[i3] && xPnt[i1] <= x4[i3] && yPnt[i1] >= y1[i3] && yPnt[i1] <= y2[i3])
                    {
                        kFound = kFound + 1;
                        break;
                    }
                    i1 = i1 + 1;
                }
                if (kFound > 0)
                {
                    i2 = i2 + 1;
                    x1[i2] = x1[i3];
                    y1[i2] = y1[i3];
                    x2[i2] = x2[i3];
                    y2[i2] = y2[i3];
                    x3[i2] = x3[i3];
                    y3[i2] = y3[i3];
                    x4[i2] = x4[i3];
                    y4[i2] = y4[i3];
                }
                i3 = i3 + 1;
            }
            kRect = i2;
            kPage = kRect;
            return;
        }


        /// <summary>
        /// Returns one more than the largest number found among point names, both as an int and as
        /// a string. Every digit in a name is joined into one number, so letters between digits are
        /// ignored. If no name yields a number, the first result is 999.
        /// </summary>
        public static void NewPointName(int kPnt, string[] pntName,
            out int nName, out string sName)
        {
            int kMax;
            int kDigit = 0;
            int number = 0;
            string sTmp;
            string sDigits;
            nName = -9999999;
            sName = "";

            // A negative kPnt returns nName = -9999999 and an empty sName.
            if (kPnt < 0) { return; }

            // Check parameters
            kMax = 999999;
            stringArray(pntName, ref kMax);
            // The bound reported for the name array is reduced by 3 before it is compared with
            // kPnt.
            kMax = kMax - 3;
            if (kPnt > kMax)
            {
                MessageBox.Show("Index array NewPointName");
                return;
            }

            // Empty names are skipped.
            for (int i1 = 0; i1 <= kPnt; i1++)
            {
                if (pntName[i1] == "") { continue; }
                sDigits = "";
                sTmp = "aa" + pntName[i1];
                kDigit = -1;
                // Digits are joined wherever they occur. Example: "P12a3" yields "123", and "N-5"
                // yields 5 because the sign is dropped.
                for (int i2 = 0; i2 < sTmp.Length; i2++)
                {
                    if (Char.IsDigit(sTmp[i2]))
                    {
                        kDigit = kDigit + 1;
                        sDigits = sDigits + sTmp[i2];
                    }
                }
                if (sDigits == "" || kDigit < 0) { continue; }
                // A digit string too long for int fails TryParse, so that name is ignored.
                if (!int.TryParse(sDigits, out number)) { continue; }
                if (number > nName) { nName = number; }
            }
            // Example: names "A5" and "B17" give 17, so the new name is "18". With no numeric
            // names it becomes 998 + 1 = 999.
            if (nName < 0) { nName = 998; } // first auto point will be 999
            nName = nName + 1;
            sName = Convert.ToString(nName);
            return;
        }


        /// <summary>
        /// Builds a crossing line through the contour xPar/yPar (vertices 0 to kPar) starting from
        /// the chord between the first and last selected points xSel[0] and xSel[kSel]. diag, the
        /// contour's bounding-box diagonal, serves as a length long enough to cross the whole
        /// contour. selRad &lt;= 0 works from the chord midpoint across the contour. selRad &gt; 0
        /// works from the selected polyline itself. Results are the move point, a construction
        /// point, and the two directions in radians from 0 to 2π.
        /// </summary>
        public static void FirstPerpendicular(
            int iParam, double arDat, double arParc, int kPar, ref double[] xPar, ref double[] yPar,
            ref int kSel, ref double[] xSel, ref double[] ySel, double selRad, double xSelRad, double ySelRad,
            out double xMove, out double yMove, out double xPoint, out double yPoint, out double azHor, out double azVer,
            ref double[] xr, ref double[] yr, ref double[] dr)
        {
            int i1, i2, kMax, kr, iNext, iHalf, iFound, iOnLine, iFlag;
            double xMid, yMid, dist, distMin, dx, dy, xBeg, yBeg, xEnd, yEnd, azH, azV, pi;
            double xCross, yCross, diag, xTest, yTest;
            int iInside = 0;

            // Init
            xMove = 0;
            yMove = 0;
            xPoint = 0;
            yPoint = 0;
            azHor = 0;
            azVer = 0;

            // All outputs are zeroed first, so the early returns below leave (0, 0) and zero
            // angles.
            pi = 3.1415926;
            Cursor.Current = Cursors.WaitCursor;

            // Check parameters
            kMax = 999999;
            doubleArray(xPar, ref kMax);
            doubleArray(yPar, ref kMax);
            doubleArray(xSel, ref kMax);
            doubleArray(ySel, ref kMax);
            doubleArray(xr, ref kMax);
            doubleArray(yr, ref kMax);
            doubleArray(dr, ref kMax);
            // Only kPar is checked against the narrowed bound; the selection and result arrays are
            // indexed by kSel and by the crossing count.
            if (kPar > kMax)
            {
                MessageBox.Show("Index array FirstPerpendicular");
                return;
            }

            kr = 0;
            xMid = yMid = dist = distMin = 0;
            xCross = yCross = diag = 0;
            dx = dy = 0;
            iOnLine = iFlag = iNext = 0;
            xBeg = yBeg = xEnd = yEnd = 0;
            azH = azV = 0;
            xTest = yTest = 0;

            // Bounding box of the contour vertices; its diagonal gives a line length that spans
            // the contour from any interior point.
            xBeg = 9.9999999E+06;
            yBeg = 9.9999999E+06;
            xEnd = -9.9999999E+06;
            yEnd = -9.9999999E+06;
            i1 = 0;
            while (i1 <= kPar)
            {
                if (xPar[i1] < xBeg)
                {
                    xBeg = xPar[i1];
                }

                if (xPar[i1] > xEnd)
                {
                    xEnd = xPar[i1];
                }

                if (yPar[i1] < yBeg)
                {
                    yBeg = yPar[i1];
                }

                if (yPar[i1] > yEnd)
                {
                    yEnd = yPar[i1];
                }

                i1 = i1 + 1;
            }

            dx = xEnd - xBeg;
            dy = yEnd - yBeg;
            diag = Math.Sqrt(dx * dx + dy * dy);

            if (selRad <= 0)
            {
                // azH is the chord direction and azV the direction turned +90 degrees. Example: a
                // chord from (0,0) to (10,0) gives azH = 0 and azV = π/2.
                xMid = 0.5 * (xSel[0] + xSel[kSel]);
                yMid = 0.5 * (ySel[0] + ySel[kSel]);
                dx = xSel[kSel] - xSel[0];
                dy = ySel[kSel] - ySel[0];
                azH = Math.Atan2(dy, dx);
                if (azH < 0) { azH = azH + 2 * pi; }
                azV = azH + 0.5 * pi;
                if (azV >= 2 * pi) { azV = azV - 2 * pi; }
                // A test point 0.02 units back along azV is checked with in_out. If it returns 0,
                // azV is reversed so that the step back from the midpoint lands on the side in_out
                // accepts.
                xTest = xMid - 0.02 * Math.Cos(azV);
                yTest = yMid - 0.02 * Math.Sin(azV);
                iFlag = in_out(kPar, ref xPar, ref yPar, xTest, yTest);
                if (iFlag == 0)
                {
                    azV = azV - pi;
                    if (azV < 0) { azV = azV + 2 * pi; }
                    xTest = xMid - 0.02 * Math.Cos(azV);
                    yTest = yMid - 0.02 * Math.Sin(azV);
                    iFlag = in_out(kPar, ref xPar, ref yPar, xTest, yTest);
                }
                // The perpendicular line runs diag in both directions from the midpoint, so it
                // crosses every contour edge it meets.
                xBeg = xMid - diag * Math.Cos(azV);
                yBeg = yMid - diag * Math.Sin(azV);
                xEnd = xMid + diag * Math.Cos(azV);
                yEnd = yMid + diag * Math.Sin(azV);

                kr = 0;
                i1 = 1;
                // Edges are taken as vertex pairs (i-1, i) for i from 1 to kPar, so a closed
                // contour needs its first vertex repeated at index kPar.
                while (i1 <= kPar)
                {
                    iFlag = 1;
                    TwoLine(xBeg, yBeg, xPar[i1 - 1], yPar[i1 - 1],
                                              xEnd, yEnd, xPar[i1], yPar[i1],
                                              out xCross, out yCross, ref iFlag);
                    // A crossing returned as exactly (0, 0) counts as no crossing, and its
                    // distance from the line start is kept for sorting.
                    if (xCross != 0 || yCross != 0)
                    {
                        kr = kr + 1;
                        xr[kr] = xCross;
                        yr[kr] = yCross;
                        dx = xCross - xBeg;
                        dy = yCross - yBeg;
                        dr[kr] = Math.Sqrt(dx * dx + dy * dy);
                    }
                    i1 = i1 + 1;
                }
                // With fewer than two crossings no span can be formed, so the zeroed outputs are
                // returned.
                if (kr < 2) { return; }
                if (kr > 1)
                {
                    // Exchange sort by distance along the line, so the crossings alternate entry
                    // and exit along it.
                    i1 = 1;
                    while (i1 < kr)
                    {
                        iNext = i1 + 1;
                        i2 = iNext;
                        while (i2 <= kr)
                        {
                            if (dr[i1] > dr[i2])
                            {
                                xCross = xr[i1];
                                yCross = yr[i1];
                                distMin = dr[i1];
                                xr[i1] = xr[i2];
                                yr[i1] = yr[i2];
                                dr[i1] = dr[i2];
                                xr[i2] = xCross;
                                yr[i2] = yCross;
                                dr[i2] = distMin;
                            }
                            i2 = i2 + 1;
                        }
                        i1 = i1 + 1;
                    }
                    // An odd crossing count keeps only the nearest and the farthest, which leaves
                    // a single span 1–2.
                    iHalf = kr / 2;
                    iNext = kr - 2 * iHalf;
                    if (iNext > 0)
                    {
                        xCross = xr[kr];
                        yCross = yr[kr];
                        kr = 2;
                        xr[kr] = xCross;
                        yr[kr] = yCross;
                    }
                    // Finds the first span between consecutive crossings for which DistPnt reports
                    // the test point on it. Without such a span the method returns with the zeroed
                    // outputs.
                    iFound = 0;
                    i1 = 2;
                    while (i1 <= kr)
                    {
                        DistPnt(xTest, yTest, xr[i1 - 1], yr[i1 - 1], xr[i1], yr[i1],
                                out dist, out iOnLine, out xCross, out yCross);
                        if (iOnLine > 0)
                        {
                            iFound = i1;
                            break;
                        }
                        i1 = i1 + 1;
                    }
                    if (iFound == 0) { return; }
                    // The move point is the middle of that span, and azV is redirected from the
                    // chord midpoint toward it.
                    xMove = 0.5 * (xr[iFound - 1] + xr[iFound]);
                    yMove = 0.5 * (yr[iFound - 1] + yr[iFound]);
                    dx = xMove - xMid;
                    dy = yMove - yMid;
                    azV = Math.Atan2(dy, dx);
                    if (azV < 0) { azV = azV + 2 * pi; }
                    azH = azV + 0.5 * pi;
                    if (azH >= 2 * pi) { azH = azH - 2 * pi; }
                    // A second line runs from diag along azH back to the move point. The crossing
                    // nearest the move point becomes xr[1].
                    xBeg = xMove + diag * Math.Cos(azH);
                    yBeg = yMove + diag * Math.Sin(azH);
                    kr = 0;
                    distMin = 9.9999999E+06;
                    i1 = 1;
                    while (i1 <= kPar)
                    {
                        iFlag = 1;
                        TwoLine(xBeg, yBeg, xPar[i1 - 1], yPar[i1 - 1], xMove, yMove, xPar[i1], yPar[i1],
                                out xCross, out yCross, ref iFlag);
                        if (xCross != 0 || yCross != 0)
                        {
                            dx = xMove - xCross;
                            dy = yMove - yCross;
                            dist = Math.Sqrt(dx * dx + dy * dy);
                            if (dist < distMin)
                            {
                                distMin = dist;
                                kr = 1;
                                xr[kr] = xCross;
                                yr[kr] = yCross;
                            }
                        }
                        i1 = i1 + 1;
                    }
                    dx = xMove - xr[1];
                    dy = yMove - yr[1];
                    azH = Math.Atan2(dy, dx);
                    if (azH < 0) { azH = azH + 2 * pi; }
                    // The construction point sits 0.1 units in from that crossing, toward the move
                    // point.
                    xPoint = xr[1] + 0.1 * Math.Cos(azH);
                    yPoint = yr[1] + 0.1 * Math.Sin(azH);
                    iFlag = in_out(kPar, ref xPar, ref yPar, xPoint, yPoint);
                }
                azHor = azH;
                azVer = azV;
            }
            if (selRad > 0)
            {
                // Here xCross holds the chord midpoint, and the perpendicular is intersected with
                // the selected polyline. Only the first crossing found is kept in xMid/yMid.
                xCross = 0.5 * (xSel[0] + xSel[kSel]);
                yCross = 0.5 * (ySel[0] + ySel[kSel]);
                dx = xSel[kSel] - xSel[0];
                dy = ySel[kSel] - ySel[0];
                azH = Math.Atan2(dy, dx);
                if (azH < 0) { azH = azH + 2 * pi; }
                azV = azH + 0.5 * pi;
                if (azV >= 2 * pi) { azV = azV - 2 * pi; }
                xBeg = xCross - diag * Math.Cos(azV);
                yBeg = yCross - diag * Math.Sin(azV);
                xEnd = xCross + diag * Math.Cos(azV);
                yEnd = yCross + diag * Math.Sin(azV);
                kr = 0;
                i1 = 1;
                while (i1 <= kSel)
                {
                    iFlag = 1;
                    TwoLine(xBeg, yBeg, xSel[i1 - 1], ySel[i1 - 1], xEnd, yEnd, xSel[i1], ySel[i1],
                            out xMid, out yMid, ref iFlag);
                    if (xMid != 0 || yMid != 0)
                    {
                        kr = kr + 1;
                        break;
                    }
                    i1 = i1 + 1;
                }
                // The move point is 0.01 units back along azV from that crossing, with azV
                // reversed when in_out rejects the first choice.
                xMove = xMid - 0.01 * Math.Cos(azV);
                yMove = yMid - 0.01 * Math.Sin(azV);
                iFlag = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                if (iFlag == 0)
                {
                    azV = azV - pi;
                    if (azV < 0) { azV = azV + 2 * pi; }
                    xMove = xMid - 0.01 * Math.Cos(azV);
                    yMove = yMid - 0.01 * Math.Sin(azV);
                    iFlag = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
                }
                // azV is then redirected from the crossing toward the chord midpoint. The probe
                // point at 90% of that distance decides which branch follows.
                dx = xCross - xMid;
                dy = yCross - yMid;
                dist = Math.Sqrt(dx * dx + dy * dy);
                azV = Math.Atan2(dy, dx);
                if (azV < 0) { azV = azV + 2 * pi; }
                xCross = xMid + 0.9 * dist * Math.Cos(azV);
                yCross = yMid + 0.9 * dist * Math.Sin(azV);
                iInside = in_out(kPar, ref xPar, ref yPar, xCross, yCross);
                // If in_out returns 0 for the probe, a line from the move point along azV - 90° is
                // cut with the contour, and the nearest crossing is kept in xr[1].
                if (iInside == 0)
                {
                    azH = azV - 0.5 * pi;
                    if (azH < 0) { azH = azH + 2 * pi; }
                    xEnd = xMove + diag * Math.Cos(azH);
                    yEnd = yMove + diag * Math.Sin(azH);
                    kr = 0;
                    distMin = 9.9999999E+06;
                    i1 = 1;
                    while (i1 <= kPar)
                    {
                        iFlag = 1;
                        TwoLine(xMove, yMove, xPar[i1 - 1], yPar[i1 - 1], xEnd, yEnd, xPar[i1], yPar[i1],
                                out xMid, out yMid, ref iFlag);
                        if (xMid != 0 || yMid != 0)
                        {
                            dx = xMid - xMove;
                            dy = yMid - yMove;
                            dist = Math.Sqrt(dx * dx + dy * dy);
                            if (dist < distMin)
                            {
                                distMin = dist;
                                kr = 1;
                                xr[kr] = xMid;
                                yr[kr] = yMid;
                            }
                        }
                        i1 = i1 + 1;
                    }
                }
                // Otherwise a line from the probe along azV + 90° is cut with the selected
                // polyline, and every crossing is stored in turn from xr[1].
                if (iInside > 0)
                {
                    azH = azV + 0.5 * pi;
                    if (azH >= 2 * pi) { azH = azH - 2 * pi; }
                    xEnd = xCross + diag * Math.Cos(azH);
                    yEnd = yCross + diag * Math.Sin(azH);
                    kr = 0;
                    i1 = 1;
                    while (i1 <= kSel)
                    {
                        iFlag = 1;
                        TwoLine(xCross, yCross, xSel[i1 - 1], ySel[i1 - 1], xEnd, yEnd, xSel[i1], ySel[i1],
                                out xMid, out yMid, ref iFlag);
                        if (xMid != 0 || yMid != 0)
                        {
                            kr = kr + 1;
                            xr[kr] = xMid;
                            yr[kr] = yMid;
                        }
                        i1 = i1 + 1;
                    }
                }
                // The construction point is 0.15 units back from xr[1], against azH.
                xPoint = xr[1] - 0.15 * Math.Cos(azH);
                yPoint = yr[1] - 0.15 * Math.Sin(azH);
                azHor = azH;
                azVer = azV;
            }
        }



        /// <summary>
        /// Walks dist1 along the direction from (x1, y1) to (x2, y2), then dist2 sideways: iParam 1
        /// turns +90° and iParam 2 turns -90°. Any other iParam leaves azPerp at 0, so the side
        /// step runs along +x. Example: (0,0) to (10,0) with dist1 = 4 and dist2 = 3 gives about
        /// (4, 3) for iParam 1 and about (4, -3) for iParam 2.
        /// </summary>
        public static void Perpendicular(int iParam, double x1, double y1, double x2, double y2,
             double dist1, double dist2, out double xt, out double yt)
        {
            xt = 0;
            yt = 0;
            double dx = 0, dy = 0, azLine = 0;
            double azPerp = 0, xBase, yBase;
            double pi = 3.1415926;

            // Check parameters
            if (Double.IsNaN(x1) || Double.IsNaN(y1) || Double.IsNaN(x2) || Double.IsNaN(y2))
            {
                MessageBox.Show("Problem of data-Perpendicular");
                return;
            }
            if (Double.IsNaN(dist1) || Double.IsNaN(dist2))
            {
                MessageBox.Show("Problem of data-Perpendicular");
                return;
            }
            // When both distances are zero the result stays (0, 0), not (x1, y1).
            if (dist1 == 0 && dist2 == 0) { return; }

            dx = x2 - x1;
            dy = y2 - y1;
            azLine = Math.Atan2(dy, dx);
            // The angle is normalised to 0 to 2π so the ±90° turns can wrap with a single
            // correction.
            if (azLine < 0) { azLine = azLine + 2 * pi; }
            if (iParam == 1)
            {
                azPerp = azLine + 0.5 * pi;
                if (azPerp >= 2 * pi) { azPerp = azPerp - 2 * pi; }
            }
            if (iParam == 2)
            {
                azPerp = azLine - 0.5 * pi;
                if (azPerp < 0) { azPerp = azPerp + 2 * pi; }
            }
            xBase = x1 + dist1 * Math.Cos(azLine);
            yBase = y1 + dist1 * Math.Sin(azLine);
            xt = xBase + dist2 * Math.Cos(azPerp);
            yt = yBase + dist2 * Math.Sin(azPerp);
        }




    }
}
