/*
 * Draws survey map symbols and point labels on a printed page from parallel arrays of world
 * coordinates. Both methods first check the arrays against the requested item count. They then
 * copy five frame corners, taken from xCorner and yCorner at indices 1 to 5, into a zero-based
 * polygon that is passed to in_out. For each point that passes the in_out test, the offset from
 * corner 2 is converted to page pixels anchored at (ix, iy), with the y axis flipped. In both
 * methods, iColorPrint of 0 selects black, a positive value selects colour, and a negative value
 * draws nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Draws kitDraw items with a 1-based loop. indexLine[jt] maps draw slot jt to item j.
        /// Type, colour index, text and kit are read at j, while xit, yit and azim are read at jt,
        /// so the caller must fill them in draw-slot order. sPixInch and iScaleMap together set the
        /// world-to-pixel scale.
        /// </summary>
        public static void Print_AllItemDraw(PrintPageEventArgs e, double sPixInch,
        int iScaleMap, double[] xCorner, double[] yCorner, int kitDraw, ref int[] indexLine, ref double[] xit,
        ref double[] yit, ref double[] azim, int[] nitLine, int[] itLoc, int[] itColor, string[] scrLine,
        SolidBrush[] brColor, Pen[] pnColor, int iColorPrint, int ix, int iy)
        {
            int itype;
            int jt, iclr, ixx, iyy, ixNew, iyNew;
            int ix3, iy3, j, klenp, kit, ix1, ix2, iy1, iy2;
            int ix1New, iy1New, ix2New, iy2New, ix3New, iy3New, ixh, iyh, iIn;
            // Fixed length of 22 used by cases 8 to 10. It serves as a world-unit offset when
            // finding a direction and as a pixel length for arrows.
            int klenArrow = 22;
            double dx, dy, beta, angle, betaI;
            double x1, y1, x2, y2;
            string scr;
            // Truncated pi. Every angle wrap below compares against 2 * this value, not Math.PI.
            double pi = 3.1415926;
            double xTopN, yTopN, xBotN, yBotN, hDistX, ahor;
            int kxh, kyh;
            // Buffers of ten slots, of which only the first five receive frame corners.
            double[] xSdv = new double[10];
            double[] ySdv = new double[10];
            // kitElem starts at 999999 and goes by ref through every array helper below. The value
            // it comes back with is the bound checked against kitDraw.
            int kitElem = 999999;
            intArray(indexLine, ref kitElem);
            doubleArray(xit, ref kitElem);
            doubleArray(yit, ref kitElem);
            doubleArray(azim, ref kitElem);
            intArray(nitLine, ref kitElem);
            intArray(itLoc, ref kitElem);
            intArray(itColor, ref kitElem);
            stringArray(scrLine, ref kitElem);
            // If kitDraw exceeds the bound, the method shows a message and returns before drawing
            // anything.
            if (kitDraw > kitElem)
            {
                MessageBox.Show("Index array Print_AllItemDraw");
                return;
            }
            // Scale step. For example, iScaleMap = 1000 gives hDistX = 10, and then a world offset
            // of 50 with sPixInch = 2 maps to 10 * 50 / 10 / 2 = 25 pixels.
            hDistX = 0.01 * iScaleMap;
            // kitElem is reused as a polygon index. After the loop it holds 4, and that is the
            // value in_out receives.
            kitElem = -1;
            // Reads xCorner[1] through xCorner[5], so both corner arrays need at least six
            // entries.
            for (int i = 1; i <= 5; i++)
            {
                kitElem++;
                xSdv[kitElem] = xCorner[i];
                ySdv[kitElem] = yCorner[i];
            }
            for (jt = 1; jt <= kitDraw; jt++)
            {
                j = indexLine[jt];
                // Default symbol size of 10. Types 5, 8, 9, 10 and any code not listed in this
                // switch keep it.
                klenp = 10;
                itype = nitLine[j];
                switch (itype)
                {
                    case 1: // недоступные точки
                        klenp = 8;
                        break;
                    case 2:
                        klenp = 7;
                        break;
                    case 3: // засечка прямая
                        klenp = 8;
                        break;
                    case 4: // задняя дуга
                        klenp = 8;
                        break;
                    case 6: // задняя плосконость
                        klenp = 8;
                        break;
                    case 7: // задняя засечка
                        klenp = 8;
                        break;
                    case 11: // геоид гравиметрия
                        klenp = 5;
                        break;

                }
                // iclr indexes both brColor and pnColor, so it must be valid for both arrays.
                iclr = itColor[j];
                SolidBrush brColorI = brColor[iclr];
                Pen pen = pnColor[iclr];
                scr = scrLine[j];
                kit = itLoc[j];
                // A fresh black brush and pen are created for every item and disposed at the end
                // of the same iteration, whether or not the point is drawn.
                SolidBrush brushBlack = new SolidBrush(Color.Black);
                Pen penBlack = new Pen(Color.Black);
                // A nonzero result from in_out lets the item be drawn. A zero result skips it but
                // still reaches the disposal at the loop end.
                iIn = in_out(kitElem, ref xSdv, ref ySdv, xit[jt], yit[jt]);
                if (iIn != 0)
                {
                    // The anchor is measured from frame corner 2. Convert.ToInt32 rounds to the
                    // nearest integer, with ties going to even, and throws OverflowException if
                    // the pixel value exceeds the int range.
                    dx = xit[jt] - xCorner[2];
                    dy = yit[jt] - yCorner[2];
                    ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                    iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                    ix3 = ix + ixx;
                    // Subtracting flips the axis, because world y grows upward while page y grows
                    // downward.
                    iy3 = iy - iyy;
                    // For kit 1 or 3, the anchor is moved sideways before the symbol is drawn.
                    // Both world endpoints are projected to pixels so that the offset follows the
                    // on-page direction rather than the world one.
                    if (kit == 1 || kit == 3) // засечка прямая обратная
                    {
                        // Two world points, 0.5 * klenp either side of the item, are placed along
                        // the azimuth plus a quarter turn.
                        beta = azim[jt] + 0.5 * pi;
                        if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                        xTopN = xit[jt] + 0.5 * klenp * Math.Cos(beta);
                        yTopN = yit[jt] + 0.5 * klenp * Math.Sin(beta);
                        xBotN = xit[jt] - 0.5 * klenp * Math.Cos(beta);
                        yBotN = yit[jt] - 0.5 * klenp * Math.Sin(beta);
                        dx = xTopN - xCorner[2];
                        dy = yTopN - yCorner[2];
                        ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                        iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                        kxh = ix + ixx;
                        kyh = iy - iyy;
                        dx = xBotN - xCorner[2];
                        dy = yBotN - yCorner[2];
                        ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                        iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                        ixNew = ix + ixx;
                        iyNew = iy - iyy;
                        x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                        // Direction of the projected segment in page pixels, normalised to [0,
                        // 2pi). If both endpoints round to the same pixel, Atan2(0, 0) returns 0
                        // and the offset runs along +x.
                        ahor = Math.Atan2(y2 - y1, x2 - x1);
                        if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                        // The shift is 0.6 * klenp pixels. With klenp = 8 that is 4.8, so azim = 0
                        // gives ahor = pi/2 and moves the anchor 5 pixels down the page for kit 1
                        // or up for kit 3.
                        ix1 = ix3 + Convert.ToInt32(0.6 * klenp * Math.Cos(ahor));
                        iy1 = iy3 + Convert.ToInt32(0.6 * klenp * Math.Sin(ahor));
                        ix2 = ix3 - Convert.ToInt32(0.6 * klenp * Math.Cos(ahor));
                        iy2 = iy3 - Convert.ToInt32(0.6 * klenp * Math.Sin(ahor));
                        // Kit 1 takes the plus end and kit 3 the minus end. Other kit values leave
                        // ix3 and iy3 at the projected point.
                        if (kit == 1) { ix3 = ix1; iy3 = iy1; }
                        if (kit == 3) { ix3 = ix2; iy3 = iy2; }
                    }
                    // Chooses the symbol shape by type code. Codes without a case here draw
                    // nothing, even though the point passed in_out.
                    switch (itype)
                    {
                        case 1: // недоступные точки
                            // betaI is 360 minus the RadGrad value of the azimuth. It is truncated
                            // to int when passed as the text angle.
                            betaI = RadGrad(azim[jt]);
                            betaI = 360 - betaI;
                            if (iColorPrint == 0) { RotTextPrevPrint(e, scr, ix3, iy3, 12, (int)betaI, brushBlack, 1); }
                            if (iColorPrint > 0) { RotTextPrevPrint(e, scr, ix3, iy3, 12, (int)betaI, brColorI, 1); }
                            break;
                        case 2: // засечка обращенная
                            // A fixed 225-degree offset. For klenp = 7, (7 - 2) * cos(225°) ≈
                            // -3.54 rounds to -4, so the 7-by-7 disc's box starts 4 pixels up and
                            // left of the anchor.
                            angle = (pi + (0.25 * pi));
                            ix1 = ix3 + Convert.ToInt32(((double)klenp - 2) * Math.Cos(angle));
                            iy1 = iy3 + Convert.ToInt32(((double)klenp - 2) * Math.Sin(angle));
                            if (iColorPrint == 0) { e.Graphics.FillEllipse(brushBlack, ix1, iy1, klenp, klenp); }
                            if (iColorPrint > 0) { e.Graphics.FillEllipse(brColorI, ix1, iy1, klenp, klenp); }
                            break;
                        case 3: // засечка прямая
                            // Setting Width on pen changes the Pen object stored in pnColor, so
                            // the width stays on that pen for later items and after the method
                            // returns.
                            penBlack.Width = 1; pen.Width = 1;
                            // Adding an eighth turn to the azimuth tilts the cross drawn below.
                            beta = azim[jt] + 0.25 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            xTopN = xit[jt] + 0.5 * klenp * Math.Cos(beta);
                            yTopN = yit[jt] + 0.5 * klenp * Math.Sin(beta);
                            xBotN = xit[jt] - 0.5 * klenp * Math.Cos(beta);
                            yBotN = yit[jt] - 0.5 * klenp * Math.Sin(beta);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            // The first arm runs 0.5 * klenp pixels either side of the anchor.
                            // With klenp = 8 that is 4 pixels each way.
                            ix1 = ix3 + Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1, iy1, ix2, iy2); }
                            if (iColorPrint > 0) { e.Graphics.DrawLine(pen, ix1, iy1, ix2, iy2); }
                            // The second arm is rotated a quarter turn from the first, which
                            // completes a cross centred on the anchor.
                            ahor = ahor + 0.5 * pi;
                            if (ahor >= 2.0 * pi) ahor = ahor - 2.0 * pi;
                            ix1 = ix3 + Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1, iy1, ix2, iy2); }
                            if (iColorPrint > 0) { e.Graphics.DrawLine(pen, ix1, iy1, ix2, iy2); }
                            break;
                        case 4: // задняя дуга
                            penBlack.Width = 1; pen.Width = 1;
                            beta = azim[jt] + 0.5 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            xTopN = xit[jt] + 0.5 * klenp * Math.Cos(beta);
                            yTopN = yit[jt] + 0.5 * klenp * Math.Sin(beta);
                            xBotN = xit[jt] - 0.5 * klenp * Math.Cos(beta);
                            yBotN = yit[jt] - 0.5 * klenp * Math.Sin(beta);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            // Main bar along the projected direction, with ends (ix1, iy1) and
                            // (ix2, iy2). The bar itself is not drawn in this case.
                            ix1 = ix3 + Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            // The perpendicular at each bar end carries a tick of half-length 0.25
                            // * klenp. For klenp = 8 that is 2 pixels each way.
                            beta = ahor + 0.5 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            // Tick at the first end. ix1New/iy1New is its plus end and
                            // ix2New/iy2New its minus end.
                            ix1New = ix1 + Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy1New = iy1 + Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            ix2New = ix1 - Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy2New = iy1 - Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1New, iy1New, ix2New, iy2New); }
                            if (iColorPrint > 0)
                            {
                                e.Graphics.DrawLine(pen, ix1New, iy1New, ix2New, iy2New);
                            }
                            // Tick at the second end. ix2New and iy2New are overwritten here with
                            // this tick's minus end.
                            ix3New = ix2 + Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy3New = iy2 + Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            ix2New = ix2 - Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy2New = iy2 - Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            // Draws the second tick, then a line from the first tick's plus end to
                            // the second tick's minus end, because ix2New now holds the new value.
                            if (iColorPrint == 0)
                            {
                                e.Graphics.DrawLine(penBlack, ix2New, iy2New, ix3New, iy3New);
                                e.Graphics.DrawLine(penBlack, ix1New, iy1New, ix2New, iy2New);
                            }
                            if (iColorPrint > 0)
                            {
                                e.Graphics.DrawLine(pen, ix2New, iy2New, ix3New, iy3New);
                                e.Graphics.DrawLine(pen, ix1New, iy1New, ix2New, iy2New);
                            }
                            break;
                        case 5: // задняя плосконость
                            // Width 3 with the default klenp of 10 gives one thick 10-pixel bar
                            // perpendicular to the azimuth, centred on the anchor.
                            penBlack.Width = 3; pen.Width = 3;
                            beta = azim[jt] + 0.5 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            xTopN = xit[jt] + 0.5 * klenp * Math.Cos(beta);
                            yTopN = yit[jt] + 0.5 * klenp * Math.Sin(beta);
                            xBotN = xit[jt] - 0.5 * klenp * Math.Cos(beta);
                            yBotN = yit[jt] - 0.5 * klenp * Math.Sin(beta);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            ix1 = ix3 + Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1, iy1, ix2, iy2); }
                            if (iColorPrint > 0) { e.Graphics.DrawLine(pen, ix1, iy1, ix2, iy2); }
                            break;
                        case 6: // задняя плосконость углов
                            penBlack.Width = 1; pen.Width = 1;
                            // Unlike the other cases, the direction is taken from the azimuth
                            // itself, with no quarter-turn added.
                            angle = azim[jt];
                            xTopN = xit[jt] + 0.5 * klenp * Math.Cos(angle);
                            yTopN = yit[jt] + 0.5 * klenp * Math.Sin(angle);
                            xBotN = xit[jt] - 0.5 * klenp * Math.Cos(angle);
                            yBotN = yit[jt] - 0.5 * klenp * Math.Sin(angle);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            // Short base of ±0.2 * klenp. For klenp = 8 that is ±1.6, which rounds
                            // to ±2 pixels.
                            ix1 = ix3 + Convert.ToInt32(0.2 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.2 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.2 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.2 * klenp * Math.Sin(ahor));
                            angle = ahor + 0.5 * pi;
                            if (angle >= 2.0 * pi) angle = angle - 2.0 * pi;
                            // At each base end, a stroke of ±0.5 * klenp is drawn across the base.
                            // This gives two parallel 8-pixel lines about 4 pixels apart when
                            // klenp = 8.
                            ix1New = ix1 + Convert.ToInt32(0.5 * klenp * Math.Cos(angle));
                            iy1New = iy1 + Convert.ToInt32(0.5 * klenp * Math.Sin(angle));
                            ix2New = ix1 - Convert.ToInt32(0.5 * klenp * Math.Cos(angle));
                            iy2New = iy1 - Convert.ToInt32(0.5 * klenp * Math.Sin(angle));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1New, iy1New, ix2New, iy2New); }
                            if (iColorPrint > 0) { e.Graphics.DrawLine(pen, ix1New, iy1New, ix2New, iy2New); }
                            ix1New = ix2 + Convert.ToInt32(0.5 * klenp * Math.Cos(angle));
                            iy1New = iy2 + Convert.ToInt32(0.5 * klenp * Math.Sin(angle));
                            ix2New = ix2 - Convert.ToInt32(0.5 * klenp * Math.Cos(angle));
                            iy2New = iy2 - Convert.ToInt32(0.5 * klenp * Math.Sin(angle));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1New, iy1New, ix2New, iy2New); }
                            if (iColorPrint > 0) { e.Graphics.DrawLine(pen, ix1New, iy1New, ix2New, iy2New); }
                            break;
                        case 7: // задняя засечка
                            penBlack.Width = 1; pen.Width = 1;
                            beta = azim[jt] + 0.5 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            xTopN = xit[jt] + 0.5 * klenp * Math.Cos(beta);
                            yTopN = yit[jt] + 0.5 * klenp * Math.Sin(beta);
                            xBotN = xit[jt] - 0.5 * klenp * Math.Cos(beta);
                            yBotN = yit[jt] - 0.5 * klenp * Math.Sin(beta);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            ix1 = ix3 + Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            beta = ahor + 0.5 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            // Ticks are built as in case 4. The first tick's minus end is saved in
                            // ixh and iyh before ix2New is reused.
                            ix1New = ix1 + Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy1New = iy1 + Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            ix2New = ix1 - Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy2New = iy1 - Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1New, iy1New, ix2New, iy2New); }
                            if (iColorPrint > 0)
                            {
                                e.Graphics.DrawLine(pen, ix1New, iy1New, ix2New, iy2New);
                            }
                            ixh = ix2New; iyh = iy2New;
                            ix3New = ix2 + Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy3New = iy2 + Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            ix2New = ix2 - Convert.ToInt32(0.25 * klenp * Math.Cos(beta));
                            iy2New = iy2 - Convert.ToInt32(0.25 * klenp * Math.Sin(beta));
                            // Draws the second tick, a line from the first tick's plus end to the
                            // second tick's minus end, and a line from the second tick's plus end
                            // to the saved point. The two diagonals cross between the ticks.
                            if (iColorPrint == 0)
                            {
                                e.Graphics.DrawLine(penBlack, ix2New, iy2New, ix3New, iy3New);
                                e.Graphics.DrawLine(penBlack, ix1New, iy1New, ix2New, iy2New);
                                e.Graphics.DrawLine(penBlack, ix3New, iy3New, ixh, iyh);
                            }
                            if (iColorPrint > 0)
                            {
                                e.Graphics.DrawLine(pen, ix2New, iy2New, ix3New, iy3New);
                                e.Graphics.DrawLine(pen, ix1New, iy1New, ix2New, iy2New);
                                e.Graphics.DrawLine(pen, ix3New, iy3New, ixh, iyh);
                            }
                            break;
                        case 8: // ПЗ Лаплас.точка
                            // Width 4. klenArrow sets only the world spread used to find the
                            // direction, while the drawn bar uses klenp. With the default of 10,
                            // the bar runs 5 pixels either side of the anchor.
                            penBlack.Width = 4; pen.Width = 4;
                            angle = azim[jt];
                            xTopN = xit[jt] + 0.5 * klenArrow * Math.Cos(angle);
                            yTopN = yit[jt] + 0.5 * klenArrow * Math.Sin(angle);
                            xBotN = xit[jt] - 0.5 * klenArrow * Math.Cos(angle);
                            yBotN = yit[jt] - 0.5 * klenArrow * Math.Sin(angle);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            ix1 = ix3 + Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.5 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.5 * klenp * Math.Sin(ahor));
                            if (iColorPrint == 0) { e.Graphics.DrawLine(penBlack, ix1, iy1, ix2, iy2); }
                            if (iColorPrint > 0) { e.Graphics.DrawLine(pen, ix1, iy1, ix2, iy2); }
                            break;
                        case 9: // стрелка Ay or Ax
                            penBlack.Width = 1; pen.Width = 1;
                            // The direction comes straight from the azimuth, projected to the page
                            // so the flipped y axis is accounted for.
                            angle = azim[jt];
                            xTopN = xit[jt] + 0.5 * klenArrow * Math.Cos(angle);
                            yTopN = yit[jt] + 0.5 * klenArrow * Math.Sin(angle);
                            xBotN = xit[jt] - 0.5 * klenArrow * Math.Cos(angle);
                            yBotN = yit[jt] - 0.5 * klenArrow * Math.Sin(angle);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            // The arrow start is placed 0.5 * klenArrow = 11 pixels back from the
                            // anchor, against ahor. That start, the length of 22 and ahor go to
                            // Print_DrawArrow.
                            ix1 = ix3 - Convert.ToInt32(0.5 * klenArrow * Math.Cos(ahor));
                            iy1 = iy3 - Convert.ToInt32(0.5 * klenArrow * Math.Sin(ahor));
                            if (iColorPrint == 0) { Print_DrawArrow(e, ix1, iy1, klenArrow, ahor, brushBlack, penBlack); }
                            if (iColorPrint > 0) { Print_DrawArrow(e, ix1, iy1, klenArrow, ahor, brColorI, pen); }
                            break;
                        case 10: // стрелка Axy
                            penBlack.Width = 1; pen.Width = 1;
                            beta = azim[jt] + 0.5 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            xTopN = xit[jt] + 0.5 * klenp * Math.Cos(beta);
                            yTopN = yit[jt] + 0.5 * klenp * Math.Sin(beta);
                            xBotN = xit[jt] - 0.5 * klenp * Math.Cos(beta);
                            yBotN = yit[jt] - 0.5 * klenp * Math.Sin(beta);
                            dx = xTopN - xCorner[2];
                            dy = yTopN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            kxh = ix + ixx;
                            kyh = iy - iyy;
                            dx = xBotN - xCorner[2];
                            dy = yBotN - yCorner[2];
                            ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                            iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                            ixNew = ix + ixx;
                            iyNew = iy - iyy;
                            x1 = kxh; y1 = kyh; x2 = ixNew; y2 = iyNew;
                            ahor = Math.Atan2(y2 - y1, x2 - x1);
                            if (ahor < 0.0) ahor = ahor + 2.0 * pi;
                            // Anchor points at ±0.35 * klenp along the direction. With klenp = 10
                            // each is about 3.5 pixels out, rounded per axis.
                            ix1 = ix3 + Convert.ToInt32(0.35 * klenp * Math.Cos(ahor));
                            iy1 = iy3 + Convert.ToInt32(0.35 * klenp * Math.Sin(ahor));
                            ix2 = ix3 - Convert.ToInt32(0.35 * klenp * Math.Cos(ahor));
                            iy2 = iy3 - Convert.ToInt32(0.35 * klenp * Math.Sin(ahor));
                            beta = ahor + 0.5 * pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            // The first arrow points along the perpendicular beta and starts 0.4 *
                            // 22 = 8.8 pixels back from its anchor point.
                            ix1New = ix1 - Convert.ToInt32(0.4 * klenArrow * Math.Cos(beta));
                            iy1New = iy1 - Convert.ToInt32(0.4 * klenArrow * Math.Sin(beta));
                            if (iColorPrint == 0) { Print_DrawArrow(e, ix1New, iy1New, klenArrow, beta, brushBlack, penBlack); }
                            if (iColorPrint > 0) { Print_DrawArrow(e, ix1New, iy1New, klenArrow, beta, brColorI, pen); }
                            // Reversing beta by half a turn makes the second arrow, from the other
                            // anchor point, point the opposite way.
                            beta = beta + pi;
                            if (beta >= 2.0 * pi) beta = beta - 2.0 * pi;
                            ix1New = ix2 - Convert.ToInt32(0.4 * klenArrow * Math.Cos(beta));
                            iy1New = iy2 - Convert.ToInt32(0.4 * klenArrow * Math.Sin(beta));
                            if (iColorPrint == 0) { Print_DrawArrow(e, ix1New, iy1New, klenArrow, beta, brushBlack, penBlack); }
                            if (iColorPrint > 0) { Print_DrawArrow(e, ix1New, iy1New, klenArrow, beta, brColorI, pen); }
                            break;
                        case 11: // геоид гравиметрия
                            penBlack.Width = 3; pen.Width = 3;
                            // Same 225-degree placement as case 2. With klenp = 5, 3 * cos(225°) ≈
                            // -2.12 rounds to -2, so a 5-by-5 outline circle of width 3 sits about
                            // on the anchor.
                            angle = (pi + (0.25 * pi));
                            ix1 = ix3 + Convert.ToInt32(((double)klenp - 2) * Math.Cos(angle));
                            iy1 = iy3 + Convert.ToInt32(((double)klenp - 2) * Math.Sin(angle));
                            if (iColorPrint == 0) { e.Graphics.DrawEllipse(penBlack, ix1, iy1, klenp, klenp); }
                            if (iColorPrint > 0)
                            {
                                e.Graphics.DrawEllipse(pen, ix1, iy1, klenp, klenp);
                            }
                            break;
                    }
                }
                // Runs for every item, including items that in_out rejected or whose type code has
                // no case.
                brushBlack.Dispose();
                penBlack.Dispose();
            }
        }
        /// <summary>
        /// Writes kPol labels with a 1-based loop. Each label gets its name text and a marker at
        /// (xLab, yLab), using the same frame test and pixel mapping as the symbol method.
        /// </summary>
        public static void Labels_PrevPrint(PrintPageEventArgs e, double sPixInch,
        int iScaleMap, double[] xCorner, double[] yCorner, int kPol, string[] namePol, double[] xLab, double[] yLab,
        int[] iHorVer, int iParam, int iColorPrint, int ix, int iy)
        {
            double hDistX, dx, dy;
            int ix1, iy1, k = -1, ixx, iyy;
            double[] xSdv = new double[10];
            double[] ySdv = new double[10];
            int q = 0;
            // Font size of 12, also used as the pixel unit for text offsets and marker size.
            int ik = 12;
            // The same ref-bound check as the symbol method. If kPol exceeds the bound, nothing is
            // drawn and no brushes are created.
            int kitElem = 999999;
            stringArray(namePol, ref kitElem);
            intArray(iHorVer, ref kitElem);
            doubleArray(xLab, ref kitElem);
            doubleArray(yLab, ref kitElem);
            if (kPol > kitElem)
            {
                MessageBox.Show("Index array Labels_PrevPrint");
                return;
            }
            SolidBrush brushBlack = new SolidBrush(Color.Black);
            SolidBrush brushBlue = new SolidBrush(Color.Blue);
            hDistX = 0.01 * iScaleMap;
            // k ends at 4 and is passed to in_out as the polygon value.
            for (int i = 1; i <= 5; i++)
            {
                k++;
                xSdv[k] = xCorner[i];
                ySdv[k] = yCorner[i];
            }
            for (int i = 1; i <= kPol; i++)
            {
                // Only a strictly positive in_out result lets the label be drawn, so a negative
                // result skips it here.
                q = in_out(k, ref xSdv, ref ySdv, xLab[i], yLab[i]);
                if (q > 0)
                {
                    dx = xLab[i] - xCorner[2];
                    dy = yLab[i] - yCorner[2];
                    ixx = Convert.ToInt32(10.0 * dx / hDistX / sPixInch);
                    iyy = Convert.ToInt32(10.0 * dy / hDistX / sPixInch);
                    ix1 = ix + ixx;
                    iy1 = iy - iyy;
                    // iHorVer of 0 draws the name upright and a positive value draws it rotated
                    // 270 degrees. A negative value draws no name but still draws the marker.
                    if (iHorVer[i] == 0)
                    {
                        // The upright text starts ik / 2 = 6 pixels right of the point and ik = 12
                        // pixels above it. The font is created and disposed on each draw.
                        if (iColorPrint == 0) { using (Font fnt = new Font("Bold", ik)) { e.Graphics.DrawString(namePol[i], fnt, brushBlack, ix1 + ik / 2, iy1 - ik); } }
                        if (iColorPrint > 0) { using (Font fnt = new Font("Bold", ik)) { e.Graphics.DrawString(namePol[i], fnt, brushBlue, ix1 + ik / 2, iy1 - ik); } }
                    }
                    if (iHorVer[i] > 0)
                    {
                        // Rotated text is placed at the point, raised by ik / 2 = 6 pixels.
                        if (iColorPrint == 0) { RotTextPrevPrint(e, namePol[i], ix1, iy1 - ik / 2, ik, 270, brushBlack, 0); }
                        if (iColorPrint > 0) { RotTextPrevPrint(e, namePol[i], ix1, iy1 - ik / 2, ik, 270, brushBlue, 0); }
                    }
                    // Any iParam other than 3 draws a filled ik / 2 = 6-pixel square whose corner
                    // is offset by -3 on each axis, so the square is centred on the point.
                    if (iParam != 3)
                    {
                        if (iColorPrint == 0) { e.Graphics.FillRectangle(brushBlack, ix1 - ik / 4, iy1 - ik / 4, ik / 2, ik / 2); }
                        if (iColorPrint > 0) { e.Graphics.FillRectangle(brushBlue, ix1 - ik / 4, iy1 - ik / 4, ik / 2, ik / 2); }
                    }
                    if (iParam == 3)
                    {
                        // iParam 3 draws an X from two 2-pixel-wide diagonals reaching 4 pixels
                        // from the point in each direction. The X uses dark green instead of blue
                        // when colour is on.
                        Point[] ptLine = new Point[2];
                        ptLine[0].X = ix1 - 4; ptLine[0].Y = iy1 - 4;
                        ptLine[1].X = ix1 + 4; ptLine[1].Y = iy1 + 4;
                        if (iColorPrint == 0) { using (Pen pn = new Pen(Color.Black, 2)) { e.Graphics.DrawLines(pn, ptLine); } }
                        if (iColorPrint > 0) { using (Pen pn = new Pen(Color.DarkGreen, 2)) { e.Graphics.DrawLines(pn, ptLine); } }
                        ptLine[0].X = ix1 + 4; ptLine[0].Y = iy1 - 4;
                        ptLine[1].X = ix1 - 4; ptLine[1].Y = iy1 + 4;
                        if (iColorPrint == 0) { using (Pen pn = new Pen(Color.Black, 2)) { e.Graphics.DrawLines(pn, ptLine); } }
                        if (iColorPrint > 0) { using (Pen pn = new Pen(Color.DarkGreen, 2)) { e.Graphics.DrawLines(pn, ptLine); } }
                    }
                }
            }
            // The two brushes are disposed once, after all labels are drawn.
            brushBlack.Dispose();
            brushBlue.Dispose();
        }
    }
}
