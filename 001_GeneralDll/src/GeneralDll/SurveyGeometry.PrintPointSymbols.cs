/*
 * Draws small map point symbols and rotated text labels onto the page Graphics of a print event.
 * PrintPntSymb picks one glyph by integer code and draws it at pixel sizes around a centre 10
 * units below the given point, using the caller's brush for fills and pen for outlines. The two
 * text methods shift and rotate the page transform to the anchor, draw the string at the new
 * origin, then undo the rotation and shift in reverse order so later drawing on the same page is
 * unaffected. ContTextPrevPrint first lays a white band under the text. Brushes and pens passed in
 * belong to the caller; each method disposes only the fonts, formats, pens and brushes it creates
 * itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Each branch is a separate if on a distinct code, so at most one runs; codes 0 to 37 each
        /// have a branch and any other value draws nothing. Most symbols centre on (x, y + r), and
        /// codes 27, 28 and 37 move that centre further down. Sizes are in the page's current units
        /// and are not scaled, and integer halves round down: 3 / 2 is 1.
        /// </summary>
        public static void PrintPntSymb(PrintPageEventArgs e, int nCode, int x, int y, SolidBrush iColor, Pen jColor)
        {
            Graphics nGraphics = e.Graphics;

            // Scratch coordinates reused by every branch: kxx, kyy hold the symbol centre, and the
            // numbered pairs hold line ends or circle centres.
            int kx1, ky1, kx2, ky2, kx3, ky3, kx4, ky4, kxx, kyy;
            // Vertical offset from the given point to the symbol centre: for y = 100 the centre
            // row is 110.
            int r = 5 * 2;

            // Точка
            if (nCode == 0 || nCode == 7)
            {
                kx1 = x; ky1 = y + r;
                // 3 by 3 square starting one unit up and left, so it covers kx1 - 1 to kx1 + 1 on
                // both axes.
                nGraphics.FillRectangle(iColor, kx1 - 1, ky1 - 1, 3, 3);
            }
            // Геодезический пункт
            if (nCode == 1)
            {
                int D1 = 4 * 2, D2 = 2 * 2;

                // Concentric circles: D1 = 8 starts 4 left of and 4 above the centre, and D2 = 4
                // starts 2 left and 2 above.
                kx1 = x - D1 / 2; ky1 = y + r - D1 / 2;
                nGraphics.DrawEllipse(jColor, kx1, ky1, D1, D1);
                kx1 = x - D2 / 2; ky1 = y + r - D2 / 2;
                nGraphics.DrawEllipse(jColor, kx1, ky1, D2, D2);
            }
            // Полигонометрический пункт
            if (nCode == 2)
            {
                int D1 = 2 * 2;

                kx1 = x - D1 / 2; ky1 = y + r - D1 / 2;
                nGraphics.DrawEllipse(jColor, kx1, ky1, D1, D1);
            }
            // Пункт нивелирования
            if (nCode == 3)
            {
                int D1 = 3 * 2, D2 = 2 * 2;

                kxx = x; kyy = y + r;
                nGraphics.FillRectangle(iColor, kxx - 1, kyy - 1, 2, 2);

                // Triangle with its apex 6 above the centre and its base corners at (kxx ± 4, kyy
                // + 3); the three DrawLine calls close it.
                kx1 = kxx; ky1 = kyy - D1; kx2 = kxx + D2; ky2 = kyy + D1 / 2; kx3 = kxx - D2; ky3 = ky2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                nGraphics.DrawLine(jColor, kx3, ky3, kx2, ky2);
                nGraphics.DrawLine(jColor, kx1, ky1, kx3, ky3);
            }
            // Пункт угловой засечки передний
            if (nCode == 4)
            {
                int nd = 4 * 2;

                kxx = x; kyy = y + r;
                nGraphics.FillRectangle(iColor, kxx - 1, kyy - 1, 2, 2);
                // Outlined 8 by 8 square centred on the filled 2 by 2 dot.
                nGraphics.DrawRectangle(jColor, kxx - nd / 2, kyy - nd / 2, nd, nd);
            }
            // Пункт угловой засечки приставной
            if (nCode == 5)
            {
                int nd = 4 * 2;

                kxx = x; kyy = y + r;
                nGraphics.FillRectangle(iColor, kxx - 1, kyy - 1, 2, 2);
                nGraphics.DrawEllipse(jColor, kxx - nd / 2, kyy - nd / 2, nd, nd);
            }
            // Пункт линейной засечки передний
            if (nCode == 6)
            {
                int nd = 4 * 2, nd1 = 3;

                kxx = x; kyy = y + r;
                // Diagonal cross with arms of ±3 on each axis; its tips lie about 4.24 from the
                // centre, just outside the radius 4 circle drawn after it.
                kx1 = kxx - nd1; ky1 = kyy + nd1; kx2 = kxx + nd1; ky2 = kyy - nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd1; ky1 = kyy - nd1; kx2 = kxx + nd1; ky2 = kyy + nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                nGraphics.DrawEllipse(jColor, kxx - nd / 2, kyy - nd / 2, nd, nd);
            }
            // Пункт линейной засечки в треугольнике
            if (nCode == 8)
            {
                // Upright cross with arms of ±6 that reach past the diameter 8 circle, then two
                // filled wedges in opposite quadrants.
                int nd = 4 * 2, nd1 = 6;
                kxx = x; kyy = y + r;
                kx1 = kxx; ky1 = kyy + nd1; kx2 = kxx; ky2 = kyy - nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd1; ky1 = kyy; kx2 = kxx + nd1; ky2 = kyy;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                nGraphics.DrawEllipse(jColor, kxx - nd / 2, kyy - nd / 2, nd, nd);

                // nd1 shrinks to 4 for the wedges: the first runs up 4 and right 4 from the
                // centre, the second mirrors it down and left. The first and last points are both
                // the centre, so the outline is closed explicitly.
                nd1 = 4;
                Point[] nPoints = new Point[5];
                nPoints[0].X = kxx; nPoints[0].Y = kyy;
                nPoints[1].X = kxx; nPoints[1].Y = kyy - nd1;
                nPoints[2].X = kxx + nd1 - 1; nPoints[2].Y = kyy - nd1 / 2;
                nPoints[3].X = kxx + nd1; nPoints[3].Y = kyy;
                nPoints[4].X = kxx; nPoints[4].Y = kyy;
                nGraphics.FillPolygon(iColor, nPoints);

                Point[] nPoints1 = new Point[5];
                nPoints1[0].X = kxx; nPoints1[0].Y = kyy;
                nPoints1[1].X = kxx; nPoints1[1].Y = kyy + nd1;
                nPoints1[2].X = kxx - nd1 + 1; nPoints1[2].Y = kyy + nd1 / 2;
                nPoints1[3].X = kxx - nd1; nPoints1[3].Y = kyy;
                nPoints1[4].X = kxx; nPoints1[4].Y = kyy;
                nGraphics.FillPolygon(iColor, nPoints1);
            }
            // Пункт линейной засечки приставной
            if (nCode == 9)
            {
                int nd = 4 * 2, nd1 = 3;
                kxx = x; kyy = y + r;
                kx1 = kxx - nd1; ky1 = kyy + nd1; kx2 = kxx + nd1; ky2 = kyy - nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd1; ky1 = kyy - nd1; kx2 = kxx + nd1; ky2 = kyy + nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                nGraphics.DrawEllipse(jColor, kxx - nd / 2, kyy - nd / 2, nd, nd);

                // nd and nd1 are reused as 3 and 2: two filled triangles meet at the centre, with
                // 4 wide bases 3 above and 3 below, making an hourglass over the circle.
                nd = 3; nd1 = 2;
                Point[] nPoints = new Point[4];
                nPoints[0].X = kxx; nPoints[0].Y = kyy;
                nPoints[1].X = kxx - nd1; nPoints[1].Y = kyy - nd;
                nPoints[2].X = kxx + nd1; nPoints[2].Y = kyy - nd;
                nPoints[3].X = kxx; nPoints[3].Y = kyy;
                nGraphics.FillPolygon(iColor, nPoints);

                Point[] nPoints1 = new Point[4];
                nPoints1[0].X = kxx; nPoints1[0].Y = kyy;
                nPoints1[1].X = kxx - nd1; nPoints1[1].Y = kyy + nd;
                nPoints1[2].X = kxx + nd1; nPoints1[2].Y = kyy + nd;
                nPoints1[3].X = kxx; nPoints1[3].Y = kyy;
                nGraphics.FillPolygon(iColor, nPoints1);
            }
            // Пункт створной засечки
            if (nCode == 10)
            {
                // Bow tie across a box 10 wide and 4 tall: the two diagonals from x - 5 to x + 5
                // and the two vertical end edges.
                int nd = 5 * 2, nd1 = 2;

                kxx = x; kyy = y + r;
                kx1 = kxx - nd / 2; ky1 = kyy - nd1; kx2 = kxx + nd / 2; ky2 = kyy + nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd / 2; ky1 = kyy + nd1; kx2 = kxx + nd / 2; ky2 = kyy - nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd / 2; ky1 = kyy - nd1; kx2 = kxx - nd / 2; ky2 = kyy + nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx + nd / 2; ky1 = kyy - nd1; kx2 = kxx + nd / 2; ky2 = kyy + nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Подвешенный центр
            if (nCode == 11)
            {
                int nd1 = 7, nd2 = 4;

                kxx = x; kyy = y + r;
                // Circle of diameter 4 hanging below the centre, with its top edge at kyy, under
                // an inverted triangle whose apex is the centre and whose base lies 7 above it,
                // from kxx - 2 to kxx + 2.
                nGraphics.DrawEllipse(jColor, kxx - nd2 / 2, kyy, nd2, nd2);
                kx1 = kxx; ky1 = kyy; kx2 = kxx - nd2 / 2; ky2 = kyy - nd1; kx3 = kxx + nd2 / 2; ky3 = ky2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                nGraphics.DrawLine(jColor, kx3, ky3, kx2, ky2);
                nGraphics.DrawLine(jColor, kx1, ky1, kx3, ky3);
            }
            // Сигнал полевой
            if (nCode == 12)
            {
                int nd1 = 8, nd2 = 6;

                kxx = x; kyy = y + r;
                // Filled 6 by 4 block below the centre, a staff running 8 up, and a filled
                // triangle whose apex is the staff top and whose base spans ±3 at 3 above the
                // centre.
                nGraphics.FillRectangle(iColor, kxx - nd2 / 2, kyy, nd2, nd1 / 2);
                kx1 = kxx; ky1 = kyy; kx2 = kxx; ky2 = kyy - nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                Point[] nPoints = new Point[4];
                nPoints[0].X = kxx; nPoints[0].Y = kyy - nd1;
                nPoints[1].X = kxx - nd2 / 2; nPoints[1].Y = kyy - nd2 / 2;
                nPoints[2].X = kxx + nd2 / 2; nPoints[2].Y = kyy - nd2 / 2;
                nPoints[3].X = kxx; nPoints[3].Y = kyy - nd1;
                nGraphics.FillPolygon(iColor, nPoints);
            }
            // Сигнал полевой лицевой визируемый
            if (nCode == 13)
            {
                int nd1 = 8, nd2 = 6;

                kxx = x; kyy = y + r;
                // Code 12 flipped vertically: the block sits above the centre, the staff runs 8
                // down, and the triangle base lies 3 below the centre.
                nGraphics.FillRectangle(iColor, kxx - nd2 / 2, kyy - nd1 / 2, nd2, nd1 / 2);
                kx1 = kxx; ky1 = kyy; kx2 = kxx; ky2 = kyy + nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                Point[] nPoints = new Point[4];
                nPoints[0].X = kxx; nPoints[0].Y = kyy + nd1;
                nPoints[1].X = kxx - nd2 / 2; nPoints[1].Y = kyy + nd2 / 2;
                nPoints[2].X = kxx + nd2 / 2; nPoints[2].Y = kyy + nd2 / 2;
                nPoints[3].X = kxx; nPoints[3].Y = kyy + nd1;
                nGraphics.FillPolygon(iColor, nPoints);
            }
            // Сигнал полевой визируемый
            if (nCode == 14)
            {
                int nd1 = 8, nd2 = 3;

                kxx = x; kyy = y + r;
                Point[] nPoints = new Point[5];
                // nd1 / 4 = 2 and nd1 / 2 = 4: a zig-zag through (kxx + 3, kyy - 2), (kxx - 3, kyy
                // - 2), (kxx + 1, kyy), (kxx - 3, kyy + 2), (kxx + 3, kyy + 2), inside a diameter
                // 8 circle, with filled triangles capping it whose apexes touch the circle top and
                // bottom.
                nPoints[0].X = kxx + nd2; nPoints[0].Y = kyy - nd1 / 4;
                nPoints[1].X = kxx - nd2; nPoints[1].Y = kyy - nd1 / 4;
                nPoints[2].X = kxx + 1; nPoints[2].Y = kyy;
                nPoints[3].X = kxx - nd2; nPoints[3].Y = kyy + nd1 / 4;
                nPoints[4].X = kxx + nd2; nPoints[4].Y = kyy + nd1 / 4;
                nGraphics.DrawLines(jColor, nPoints);
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                Point[] nPoints1 = new Point[4];
                nPoints1[0].X = kxx - nd2; nPoints1[0].Y = kyy - nd1 / 4;
                nPoints1[1].X = kxx + nd2; nPoints1[1].Y = kyy - nd1 / 4;
                nPoints1[2].X = kxx; nPoints1[2].Y = kyy - nd1 / 2;
                nPoints1[3].X = kxx - nd2; nPoints1[3].Y = kyy - nd1 / 4;
                nGraphics.FillPolygon(iColor, nPoints1);
                Point[] nPoints2 = new Point[4];
                nPoints2[0].X = kxx - nd2; nPoints2[0].Y = kyy + nd1 / 4;
                nPoints2[1].X = kxx + nd2; nPoints2[1].Y = kyy + nd1 / 4;
                nPoints2[2].X = kxx; nPoints2[2].Y = kyy + nd1 / 2;
                nPoints2[3].X = kxx - nd2; nPoints2[3].Y = kyy + nd1 / 4;
                nGraphics.FillPolygon(iColor, nPoints2);
            }
            // Основание башни геодезической
            if (nCode == 15)
            {
                int nd1 = 6, nd2 = 2;

                kxx = x; kyy = y + r;
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                // Filled shape bounded by the diagonal from (kxx - 2, kyy + 2) to (kxx + 2, kyy -
                // 2) and by points on the right and bottom of the radius 3 circle. The last two
                // points repeat the first, so the outline closes back on its start.
                Point[] nPoints = new Point[6];
                nPoints[0].X = kxx - nd2; nPoints[0].Y = kyy + nd2;
                nPoints[1].X = kxx + nd2; nPoints[1].Y = kyy - nd2;
                nPoints[2].X = kxx + nd1 / 2; nPoints[2].Y = kyy;
                nPoints[3].X = kxx; nPoints[3].Y = kyy + nd1 / 2;
                nPoints[4].X = kxx - nd2; nPoints[4].Y = kyy + nd2;
                nPoints[5].X = kxx - nd2; nPoints[5].Y = kyy + nd2;
                nGraphics.FillPolygon(iColor, nPoints);
            }
            // Вышка геодезическая на полигонометрическом пункте
            if (nCode == 16)
            {
                int nd1 = 6, nd2 = 8;

                kxx = x; kyy = y + r;
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                // Rectangle 8 wide and 6 tall around the diameter 6 circle, so its side edges sit
                // 1 outside the circle.
                nGraphics.DrawRectangle(jColor, kxx - nd2 / 2, kyy - nd1 / 2, nd2, nd1);

                // nd2 is reset to 2 so the filled wedge below matches the one drawn for code 15.
                nd2 = 2;
                Point[] nPoints = new Point[6];
                nPoints[0].X = kxx - nd2; nPoints[0].Y = kyy + nd2;
                nPoints[1].X = kxx + nd2; nPoints[1].Y = kyy - nd2;
                nPoints[2].X = kxx + nd1 / 2; nPoints[2].Y = kyy;
                nPoints[3].X = kxx; nPoints[3].Y = kyy + nd1 / 2;
                nPoints[4].X = kxx - nd2; nPoints[4].Y = kyy + nd2;
                nPoints[5].X = kxx - nd2; nPoints[5].Y = kyy + nd2;
                nGraphics.FillPolygon(iColor, nPoints);
            }
            // Вышка геодезическая на пункте геодезической сети
            if (nCode == 17)
            {
                int nd1 = 6, nd2 = 8;

                kxx = x; kyy = y + r;
                // Same layout as code 16 but with a solid circle and no wedge.
                nGraphics.FillEllipse(iColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                nGraphics.DrawRectangle(jColor, kxx - nd2 / 2, kyy - nd1 / 2, nd2, nd1);
            }
            // Марка высотная грунтовая
            if (nCode == 18)
            {
                int nd1 = 6, nd2 = 2;

                kxx = x; kyy = y + r;
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                // Diagonal cross of ±2, inside the radius 3 circle.
                kx1 = kxx - nd2; ky1 = kyy + nd2; kx2 = kxx + nd2; ky2 = kyy - nd2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd2; ky1 = kyy - nd2; kx2 = kxx + nd2; ky2 = kyy + nd2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Репер
            if (nCode == 19)
            {
                int nd1 = 6, nd2 = 4;

                kxx = x; kyy = y + r;
                // Rectangle 6 wide and 4 tall, with lines joining opposite corners.
                nGraphics.DrawRectangle(jColor, kxx - nd1 / 2, kyy - nd2 / 2, nd1, nd2);
                kx1 = kxx - nd1 / 2; ky1 = kyy + nd2 / 2; kx2 = kxx + nd1 / 2; ky2 = kyy - nd2 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd1 / 2; ky1 = kyy - nd2 / 2; kx2 = kxx + nd1 / 2; ky2 = kyy + nd2 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Скала
            if (nCode == 20)
            {
                int nd1 = 6, nd2 = 2;

                kxx = x; kyy = y + r;
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                // Diagonals of a 6 by 6 square (nd2 + 1 = 3 vertically); the corners lie about
                // 4.24 from the centre, past the radius 3 circle.
                kx1 = kxx - nd1 / 2; ky1 = kyy + nd2 + 1; kx2 = kxx + nd1 / 2; ky2 = kyy - nd2 - 1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd1 / 2; ky1 = kyy - nd2 - 1; kx2 = kxx + nd1 / 2; ky2 = kyy + nd2 + 1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Труба
            if (nCode == 21)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                // Unlike code 19, the box is square, 6 by 6, with both diagonals.
                nGraphics.DrawRectangle(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                kx1 = kxx - nd1 / 2; ky1 = kyy + nd1 / 2; kx2 = kxx + nd1 / 2; ky2 = kyy - nd1 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd1 / 2; ky1 = kyy - nd1 / 2; kx2 = kxx + nd1 / 2; ky2 = kyy + nd1 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Источник
            if (nCode == 22)
            {
                int nd1 = 6, nd2 = 2;

                kxx = x; kyy = y + r;
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                // Fills the lower half of the circle: from the left edge to the right edge along
                // the centre row, then round through (kxx + 2, kyy + 2), the bottom point and (kxx
                // - 2, kyy + 2).
                Point[] nPoints = new Point[6];
                nPoints[0].X = kxx - nd1 / 2; nPoints[0].Y = kyy;
                nPoints[1].X = kxx + nd1 / 2; nPoints[1].Y = kyy;
                nPoints[2].X = kxx + nd2; nPoints[2].Y = kyy + nd2;
                nPoints[3].X = kxx; nPoints[3].Y = kyy + nd1 / 2;
                nPoints[4].X = kxx - nd2; nPoints[4].Y = kyy + nd2;
                nPoints[5].X = kxx - nd1 / 2; nPoints[5].Y = kyy;
                nGraphics.FillPolygon(iColor, nPoints);
            }
            // Указатель ориентирный
            if (nCode == 23)
            {
                int nd1 = 8, nd2 = 4;

                kxx = x; kyy = y + r;
                // Staff 8 up from the centre, then an arm 4 to the right at its top.
                kx1 = kxx; ky1 = kyy; kx2 = kxx; ky2 = kyy - nd1;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx3 = kxx + nd1 / 2; ky3 = kyy - nd1;
                nGraphics.DrawLine(jColor, kx3, ky3, kx2, ky2);
                // The circle's left edge starts at the arm end and is centred vertically on the
                // arm, so the diameter 4 circle sits beyond the arm tip.
                nGraphics.DrawEllipse(jColor, kx3, ky3 - nd2 / 2, nd2, nd2);
            }
            // Пункт триангуляции опознанный
            if (nCode == 24)
            {
                int nd1 = 6, nd2 = 2;

                kxx = x; kyy = y + r;
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                // Circle of diameter 6 crossed by a three-segment stroke: from the left edge to
                // (kxx - 1, kyy - 1), then to (kxx + 1, kyy + 1), then to the right edge.
                kx1 = kxx - nd1 / 2; ky1 = kyy; kx2 = kxx - nd2 / 2; ky2 = kyy - nd2 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx3 = kxx + nd2 / 2; ky3 = kyy + nd2 / 2;
                nGraphics.DrawLine(jColor, kx2, ky2, kx3, ky3);
                kx2 = kxx + nd1 / 2; ky2 = kyy;
                nGraphics.DrawLine(jColor, kx3, ky3, kx2, ky2);
            }
            // Пункт триангуляции неопознанный
            if (nCode == 25)
            {
                int nd1 = 3, nd2 = 4;

                kxx = x; kyy = y + r;
                // Same three dot positions as code 29: (kxx, kyy - 3) and (kxx ± 3, kyy + 1). Each
                // dot is filled and outlined in fixed red, green and pink, ignoring iColor and
                // jColor.
                kx1 = kxx; ky1 = kyy - nd1; kx2 = kxx + nd1; ky2 = kyy + nd1 / 2; kx3 = kxx - nd1; ky3 = ky2;
                // Each temporary brush and pen serves one call and is disposed right after it by
                // its using block.
                using (SolidBrush rBrush = new SolidBrush(Color.Red)) nGraphics.FillEllipse(rBrush, kx1 - nd2 / 2, ky1 - nd2 / 2, nd2, nd2);
                using (Pen rPen = new Pen(Color.Red)) nGraphics.DrawEllipse(rPen, kx1 - nd2 / 2, ky1 - nd2 / 2, nd2, nd2);
                using (SolidBrush gBrush = new SolidBrush(Color.Green)) nGraphics.FillEllipse(gBrush, kx2 - nd2 / 2, ky2 - nd2 / 2, nd2, nd2);
                using (Pen gPen = new Pen(Color.Green)) nGraphics.DrawEllipse(gPen, kx2 - nd2 / 2, ky2 - nd2 / 2, nd2, nd2);
                using (SolidBrush pBrush = new SolidBrush(Color.Pink)) nGraphics.FillEllipse(pBrush, kx3 - nd2 / 2, ky3 - nd2 / 2, nd2, nd2);
                using (Pen pPen = new Pen(Color.Pink)) nGraphics.DrawEllipse(pPen, kx3 - nd2 / 2, ky3 - nd2 / 2, nd2, nd2);
            }

            // Кульминационная точка
            if (nCode == 26)
            {
                int nd1 = 7;

                kxx = x; kyy = y + r;
                nGraphics.FillEllipse(iColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
            }
            // Визирная цель на компенсаторе
            if (nCode == 27)
            {
                int nd1 = 3, nd2 = 4;

                // Centre moved 3 further down: for y = 100, kyy is 113, the 4 wide foot lies on
                // row 113 and the staff reaches row 105.
                kxx = x; kyy = y + r + nd1;
                kx1 = kxx - nd2 / 2; ky1 = kyy; kx2 = kxx + nd2 / 2; ky2 = kyy;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx3 = kxx; ky3 = kyy; kx4 = kxx; ky4 = kyy - 2 * nd2;
                nGraphics.DrawLine(jColor, kx3, ky3, kx4, ky4);
                // Code 29's three circle positions raised by 2 * nd1 = 6: the top circle centres
                // on kyy - 9, just above the staff top, and the other two on kyy - 5 at kxx ± 3.
                kx1 = kxx; ky1 = kyy - nd1;
                ky1 -= 2 * nd1;
                kx2 = kxx + nd1; ky2 = kyy + nd1 / 2;
                ky2 -= 2 * nd1;
                kx3 = kxx - nd1; ky3 = ky2;
                nGraphics.DrawEllipse(jColor, kx1 - nd2 / 2, ky1 - nd2 / 2, nd2, nd2);
                nGraphics.DrawEllipse(jColor, kx2 - nd2 / 2, ky2 - nd2 / 2, nd2, nd2);
                nGraphics.DrawEllipse(jColor, kx3 - nd2 / 2, ky3 - nd2 / 2, nd2, nd2);
            }
            // Вешка колющая
            if (nCode == 28)
            {
                int nd1 = 3, nd2 = 4;

                kxx = x; kyy = y + r + nd1;
                kx1 = kxx - nd2 / 2; ky1 = kyy; kx2 = kxx + nd2 / 2; ky2 = kyy;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx3 = kxx; ky3 = kyy; kx4 = kxx; ky4 = kyy - 2 * nd2;
                nGraphics.DrawLine(jColor, kx3, ky3, kx4, ky4);

                // Closed arrowhead at the staff top: from (kxx, kyy - 8) to (kxx - 3, kyy - 3), in
                // to (kxx, kyy - 4), out to (kxx + 3, kyy - 3) and back. DrawLines does not close
                // a figure, so the start point is repeated at the end.
                Point[] nPoints = new Point[5];
                nPoints[0].X = kxx; nPoints[0].Y = kyy - 2 * nd2;
                nPoints[1].X = kxx - nd1; nPoints[1].Y = kyy - nd1;
                nPoints[2].X = kxx; nPoints[2].Y = kyy - nd2;
                nPoints[3].X = kxx + nd1; nPoints[3].Y = kyy - nd1;
                nPoints[4].X = kxx; nPoints[4].Y = kyy - 2 * nd2;
                nGraphics.DrawLines(jColor, nPoints);
            }
            // Визирная цель на треноге
            if (nCode == 29)
            {
                int nd1 = 3, nd2 = 4;

                kxx = x; kyy = y + r;
                // nd1 / 2 is 1, so the two lower circle centres lie 1 below the centre and the top
                // one 3 above it; each diameter 4 circle is centred on its point.
                kx1 = kxx; ky1 = kyy - nd1; kx2 = kxx + nd1; ky2 = kyy + nd1 / 2; kx3 = kxx - nd1; ky3 = ky2;
                nGraphics.DrawEllipse(jColor, kx1 - nd2 / 2, ky1 - nd2 / 2, nd2, nd2);
                nGraphics.DrawEllipse(jColor, kx2 - nd2 / 2, ky2 - nd2 / 2, nd2, nd2);
                nGraphics.DrawEllipse(jColor, kx3 - nd2 / 2, ky3 - nd2 / 2, nd2, nd2);
            }
            // Пункт наблюдений за деформациями
            if (nCode == 30)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
            }
            // Коллиматорная марка
            if (nCode == 31)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                // Circle of diameter 6 with an upright cross reaching its edge.
                nGraphics.DrawEllipse(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                kx1 = kxx - nd1 / 2; ky1 = kyy; kx2 = kxx + nd1 / 2; ky2 = kyy;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx; ky1 = kyy + nd1 / 2; kx2 = kxx; ky2 = kyy - nd1 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Пункт треугольника
            if (nCode == 32)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                // Outlined 6 by 6 square centred on the point.
                nGraphics.DrawRectangle(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
            }
            // Пункт треугольника приставной
            if (nCode == 33)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                // Code 32's square with an upright cross reaching its edges.
                nGraphics.DrawRectangle(jColor, kxx - nd1 / 2, kyy - nd1 / 2, nd1, nd1);
                kx1 = kxx - nd1 / 2; ky1 = kyy; kx2 = kxx + nd1 / 2; ky2 = kyy;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx; ky1 = kyy + nd1 / 2; kx2 = kxx; ky2 = kyy - nd1 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Ромб
            if (nCode == 34)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                // Diamond through the four points 3 from the centre; the left point is repeated to
                // close the outline.
                Point[] nPoints = new Point[5];
                nPoints[0].X = kxx - nd1 / 2; nPoints[0].Y = kyy;
                nPoints[1].X = kxx; nPoints[1].Y = kyy - nd1 / 2;
                nPoints[2].X = kxx + nd1 / 2; nPoints[2].Y = kyy;
                nPoints[3].X = kxx; nPoints[3].Y = kyy + nd1 / 2;
                nPoints[4].X = kxx - nd1 / 2; nPoints[4].Y = kyy;
                nGraphics.DrawLines(jColor, nPoints);
            }
            // Ромб приставной
            if (nCode == 35)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                // Code 34's diamond with an upright cross joining its opposite points.
                Point[] nPoints = new Point[5];
                nPoints[0].X = kxx - nd1 / 2; nPoints[0].Y = kyy;
                nPoints[1].X = kxx; nPoints[1].Y = kyy - nd1 / 2;
                nPoints[2].X = kxx + nd1 / 2; nPoints[2].Y = kyy;
                nPoints[3].X = kxx; nPoints[3].Y = kyy + nd1 / 2;
                nPoints[4].X = kxx - nd1 / 2; nPoints[4].Y = kyy;
                nGraphics.DrawLines(jColor, nPoints);
                kx1 = kxx - nd1 / 2; ky1 = kyy; kx2 = kxx + nd1 / 2; ky2 = kyy;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx; ky1 = kyy + nd1 / 2; kx2 = kxx; ky2 = kyy - nd1 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Крест, направленный под углом 45 градусов
            if (nCode == 36)
            {
                int nd1 = 6;

                kxx = x; kyy = y + r;
                // Diagonal cross whose ends are the corners of a 6 by 6 square, with no frame.
                kx1 = kxx - nd1 / 2; ky1 = kyy - nd1 / 2; kx2 = kxx + nd1 / 2; ky2 = kyy + nd1 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
                kx1 = kxx - nd1 / 2; ky1 = kyy + nd1 / 2; kx2 = kxx + nd1 / 2; ky2 = kyy - nd1 / 2;
                nGraphics.DrawLine(jColor, kx1, ky1, kx2, ky2);
            }
            // Знак галс
            if (nCode == 37)
            {
                int nd1 = 6, nd2 = 2;

                // Centre moved 2 further down. The zig-zag runs through (kxx + 1, kyy), (kxx + 1,
                // kyy - 6), (kxx - 1, kyy - 3) and (kxx - 1, kyy - 9).
                kxx = x; kyy = y + r + nd2;
                Point[] nPoints = new Point[4];
                nPoints[0].X = kxx + nd2 / 2; nPoints[0].Y = kyy;
                nPoints[1].X = kxx + nd2 / 2; nPoints[1].Y = kyy - nd1;
                nPoints[2].X = kxx - nd2 / 2; nPoints[2].Y = kyy - nd1 / 2;
                nPoints[3].X = kxx - nd2 / 2; nPoints[3].Y = kyy - nd1 - nd1 / 2;
                nGraphics.DrawLines(jColor, nPoints);
                Point[] nPoints1 = new Point[4];
                // Filled head above the zig-zag through (kxx - 4, kyy - 7), (kxx - 1, kyy - 12),
                // (kxx + 2, kyy - 9) and (kxx - 3, kyy - 7), with nd1 / 2 = 3 and nd2 / 2 = 1.
                nPoints1[0].X = kxx - nd1 / 2 - 1; nPoints1[0].Y = kyy - nd1 - nd2 / 2;
                nPoints1[1].X = kxx - nd2 / 2; nPoints1[1].Y = kyy - nd1 - nd1;
                nPoints1[2].X = kxx + nd2; nPoints1[2].Y = kyy - nd1 - nd1 / 2;
                nPoints1[3].X = kxx - nd1 / 2; nPoints1[3].Y = kyy - nd1 - nd2 / 2;
                nGraphics.FillPolygon(iColor, nPoints1);
            }
        }

        /// <summary>
        /// Draws tText rotated by angle degrees around (x, y) in Verdana at hText - 1. For iParam 0
        /// the text starts at the anchor, for 1 it is centred on it, and in both cases it is
        /// centred vertically. hText of 1 or less gives a font size of zero or below, which the
        /// Font constructor rejects with an exception.
        /// </summary>
        public static void RotTextPrevPrint(PrintPageEventArgs e, string tText, int x, int y, int hText, int angle, SolidBrush iColor, int iParam)
        {
            // Поворот по углу angle (градусы)
            Graphics printGraphics = e.Graphics;
            // The hint is set on the page Graphics and not reset, so it also applies to text drawn
            // later on this page.
            printGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Font iFont = new Font("Verdana", hText - 1, FontStyle.Regular);
            Point center = new Point(x, y);

            // Angles above 90 and below 270 are turned half a round so the baseline points
            // rightward. For example 135 becomes 315 and 225 becomes 45, and 180 becomes 0. The
            // first result is 270 or more, so the second test never undoes it. Angles of 270 and
            // above, negative angles and exactly 90 are left as they are.
            if (angle > 90 && angle < 180)
                angle += 180;
            if (angle >= 180 && angle < 270)
                angle -= 180;
            // Translate first, then rotate: both calls prepend, so the rotation turns about the
            // anchor and a string drawn at (0, 0) lands at (x, y).
            printGraphics.TranslateTransform(center.X, center.Y);
            printGraphics.RotateTransform(angle);
            // Values below 2 draw text, and any negative value keeps the format's default Near
            // alignment, like 0. Values of 2 or more draw nothing, but the transform is still
            // applied and undone.
            if (iParam < 2)
            {
                // NoClip lets glyphs that extend past the layout point still be drawn.
                StringFormat sf = new StringFormat(StringFormatFlags.NoClip);
                if (iParam == 0)
                    sf.Alignment = StringAlignment.Near;
                if (iParam == 1)
                    sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                printGraphics.DrawString(tText, iFont, iColor, 0, 0, sf);
                sf.Dispose();
            }
            // The inverse steps run in reverse order, which returns the transform to what it was
            // before the call. Without them, every later drawing call on this page would be
            // shifted and rotated.
            printGraphics.RotateTransform(-angle);
            printGraphics.TranslateTransform(-center.X, -center.Y);
            iFont.Dispose();
        }

        /// <summary>
        /// Draws tText rotated around (x, y) over a white band, at the full hText size, in bold
        /// Verdana when iFont is 1 or regular Arial when it is 2. Any other iFont draws only the
        /// band. Unlike RotTextPrevPrint, angle is used as given with no half-turn correction.
        /// </summary>
        public static void ContTextPrevPrint(PrintPageEventArgs e, string tText, int x, int y, int hText, int angle, SolidBrush iColor, int iParam, int iFont)
        {
            // a is a seven-decimal value of pi, used to turn degrees into radians.
            double radAngle = 0, a = 3.1415926;
            int xx1, yy1, xx2, yy2;
            Graphics printGraphics = e.Graphics;
            printGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // Both fonts are created on every call, whichever one iFont selects, and both are
            // disposed at the end.
            Font iFont1 = new Font("Verdana", hText, FontStyle.Bold);
            Font iFont2 = new Font("Arial", hText, FontStyle.Regular);
            Point center = new Point(x, y);

            radAngle = angle * a / 180;          // радиан
            // Band end points lie half of tText.Length * hText from the anchor along the text
            // direction. For "AB", hText 10 and angle 0 the band runs from x - 10 to x + 10. Y
            // grows downward, so a positive sine moves the end down, matching the clockwise turn
            // of RotateTransform. A null tText throws here, before anything is drawn.
            xx1 = x - Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(radAngle));
            yy1 = y - Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(radAngle));
            xx2 = x + Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(radAngle));
            yy2 = y + Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(radAngle));
            Point pnt1 = new Point(xx1, yy1);
            Point pnt2 = new Point(xx2, yy2);
            Pen tPen = new Pen(Brushes.White);
            // Integer division: hText 5 gives a band 2 thick, and the line is centred on the
            // anchor row.
            tPen.Width = hText / 2;
            // The band is drawn before the transform changes, in page coordinates already turned
            // by the computed sine and cosine, so it lies under the rotated text. It is centred on
            // the anchor, which matches text centred with iParam 1.
            printGraphics.DrawLine(tPen, pnt1, pnt2);
            tPen.Dispose();
            printGraphics.TranslateTransform(center.X, center.Y);
            printGraphics.RotateTransform(angle);
            // Alignment rules match RotTextPrevPrint: 0 is Near, 1 is Center, negative values
            // default to Near, and 2 or more draws no text. The band is drawn in every case.
            if (iParam < 2)
            {
                StringFormat sf = new StringFormat(StringFormatFlags.NoClip);
                if (iParam == 0)
                    sf.Alignment = StringAlignment.Near;
                if (iParam == 1)
                    sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (iFont == 1)
                    printGraphics.DrawString(tText, iFont1, iColor, 0, 0, sf);
                if (iFont == 2)
                    printGraphics.DrawString(tText, iFont2, iColor, 0, 0, sf);
                sf.Dispose();
            }
            // Reverse of the translate-then-rotate above, restoring the page transform for later
            // drawing.
            printGraphics.RotateTransform(-angle);
            printGraphics.TranslateTransform(-center.X, -center.Y);
            iFont1.Dispose();
            iFont2.Dispose();
        }

    }
}
