/*
 * Draws one tile of a repeating mark pattern into the paint event's Graphics. Each mark is placed
 * on a fixed grid anchored at (xh, yh), and the spacing comes from ih. For each mark the code
 * works out a test point (a1, b1), passes it with k, x and y to in_out, and draws the mark only
 * when in_out returns a value above zero. The methods keep no state between calls; all of them are
 * static and read only their arguments. Draw9 builds its tile from Draw9_1 and Draw9_2 and passes
 * their start coordinates by ref, so it must reset those coordinates before each call.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GeneralDll { public partial class SurveyGeometry
{
    /// <summary>
    /// Stamps 20 filled 3x3 dots with iColor in four rows of five. Dots are 8 px apart across and
    /// rows are 8 px apart down, and the second and fourth rows are shifted 4 px right. ih only
    /// sets the vertical origin; the dot spacing and size do not scale with it.
    /// </summary>
    public static void Draw4(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih, SolidBrush iColor, Pen jColor)
    {
        Graphics g = e.Graphics;
        int x1 = xh;
        // The top row sits one and a half ih above yh, using integer division: ih = 10 gives y1 =
        // yh - 15, and ih = 7 gives y1 = yh - 10 because 7 / 2 is 3.
        int y1 = yh - ih - ih / 2;
        double a1 = x1;
        double b1 = y1;
        // The test point is the top-left corner of the dot's bounding box, not its centre, so a
        // dot whose corner is rejected is skipped even if most of it would fall inside. x and y go
        // by ref; a replacement made by in_out would be seen by the later tests in this call.
        int istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1, y1, 3, 3);
        }
        // Only a1 changes along a row while b1 keeps the row's y, so a1 must be updated before
        // every in_out call to match the x passed to FillEllipse.
        a1 = (x1 + 8);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1+8, y1, 3, 3);
        }
        a1 = (x1 + 16);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 16, y1, 3, 3);
        }
        a1 = (x1 + 24);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 24, y1, 3, 3);
        }
        a1 = (x1 + 32);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 32, y1, 3, 3);
        }
        // Second row: b1 moves down 8 px and the x positions shift by 4, giving dots at x1+4
        // through x1+36 that sit between the dots of the row above.
        a1 = x1 + 4;
        b1 = (y1 + 8);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 4, y1 + 8, 3, 3);
        }
        a1 = (x1 + 12);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 12, y1 + 8, 3, 3);
        }
        a1 = (x1 + 20);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 20, y1 + 8, 3, 3);
        }
        a1 = (x1 + 28);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 28, y1 + 8, 3, 3);
        }
        a1 = (x1 + 36);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 36, y1 + 8, 3, 3);
        }
        // Third row, 16 px below the first, repeats the unshifted x positions x1 to x1+32.
        a1 = x1;
        b1 = (y1 + 16);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1, y1 + 16, 3, 3);
        }
        a1 = (x1 + 8);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 8, y1 + 16, 3, 3);
        }
        a1 = (x1 + 16);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 16, y1 + 16, 3, 3);
        }
        a1 = (x1 + 24);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 24, y1 + 16, 3, 3);
        }
        a1 = (x1 + 32);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 32, y1 + 16, 3, 3);
        }
        // Fourth row, 24 px below the first, repeats the 4 px shift, so the tile alternates
        // shifted and unshifted rows.
        a1 = x1 + 4;
        b1 = (y1 + 24);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 4, y1 + 24, 3, 3);
        }
        a1 = x1 + 12;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 12, y1 + 24, 3, 3);
        }
        a1 = x1 + 20;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 20, y1 + 24, 3, 3);
        }
        a1 = (x1 + 28);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 28, y1 + 24, 3, 3);
        }
        a1 = x1 + 36;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.FillEllipse(iColor, x1 + 36, y1 + 24, 3, 3);
        }
    }
    /// <summary>
    /// Draws 18 short vertical strokes with jColor in four staggered rows. The rows hold five,
    /// four, five and four strokes, each about ih/2 long, and strokes in a row are ih apart. Each
    /// stroke is drawn only when its midpoint passes in_out.
    /// </summary>
    public static void Draw5(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih, SolidBrush iColor, Pen jColor)
    {
        Graphics g = e.Graphics;
        int x1, y1, x2, y2;
        int istatus = 0;
        x1 = xh;
        // Row one runs from yh - 1.5 ih down to yh - ih. With ih = 8 that is yh - 12 to yh - 8, so
        // the test point's b1 is yh - 10.
        y1 = yh - ih - ih / 2;
        x2 = xh;
        y2 = yh - ih;
        // The test point is the stroke's midpoint. Since x1 equals x2, a1 is simply the stroke's
        // x.
        double a1 = 0.5 * (x1 + x2);
        double b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        // x1 and x2 move by the same ih so each stroke stays vertical, and b1 is not recomputed
        // because the row's y range does not change.
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        // Row two is shifted ih/2 right and spans yh - ih + ih/4 to yh - ih/4. With ih = 8 that is
        // yh - 6 to yh - 2, so its strokes fall between row one's and below them.
        x1 = xh + ih / 2; y1 = yh - ih + ih / 4;
        x2 = xh + ih / 2; y2 = yh - ih / 4;
        a1 = 0.5 * (x1 + x2);
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 += ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 += ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        // Row three restarts at xh and spans yh to yh + ih/2; b1 must be recomputed here because
        // the y range changed.
        x1 = xh; y1 = yh; y2 = yh + ih / 2;
        x2 = xh;
        a1 = 0.5 * (x1 + x2);
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 += ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 += ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 += ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        // Row four repeats row two's ih/2 shift one ih lower, from yh + 3ih/4 to yh + ih + ih/4,
        // with four strokes.
        x1 = xh + ih / 2; y1 = yh + ih / 2 + ih / 4;
        x2 = xh + ih / 2; y2 = yh + ih + ih / 4;
        a1 = 0.5 * (x1 + x2);
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 += ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 += ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
    }
    /// <summary>
    /// Draws 18 horizontal dashes with jColor in four rows of five, four, five and four. Each dash
    /// and each gap is ih/2 wide, and alternate rows start half a step later. A dash is drawn only
    /// when its midpoint passes in_out.
    /// </summary>
    public static void Draw6(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih, SolidBrush iColor, Pen jColor)
    {
        Graphics g = e.Graphics;
        int x1, y1, x2, y2;
        int istatus = 0;
        // For a horizontal dash y1 equals y2, so b1 is just the row's y and stays fixed while a1
        // moves along the row.
        x1 = xh;
        y1 = yh - ih;
        x2 = xh + ih / 2;
        y2 = yh - ih;
        double a1 = 0.5 * (x1 + x2);
        double b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        // The next dash starts ih/2 after the previous one ends. All steps use integer ih/2: with
        // ih = 9 the row-one dashes are xh..xh+4, xh+8..xh+12 and so on, a period of 8 rather than
        // 9.
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        // Row two begins at xh + ih/2 and ends at xh + ih, half a row lower. Its first dash is ih
        // - ih/2 wide, which is 5 for ih = 9, so with odd ih it is one pixel longer than the
        // others.
        x1 = xh + ih / 2; y1 = yh - ih / 2;
        x2 = xh + ih; y2 = yh - ih / 2;
        a1 = 0.5 * (x1 + x2);
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        // Row three at yh restarts at xh with five dashes, so it lines up with row one.
        x1 = xh; y1 = yh;
        x2 = xh + ih / 2; y2 = yh;
        a1 = 0.5 * (x1 + x2);
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        // Row four at yh + ih/2 repeats row two's offset with four dashes.
        x1 = xh + ih / 2; y1 = yh + ih / 2;
        x2 = xh + ih; y2 = yh + ih / 2;
        a1 = 0.5 * (x1 + x2);
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }
        x1 = x2 + ih / 2;
        x2 = x1 + ih / 2;
        a1 = 0.5 * (x1 + x2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
        }            
    }
    /// <summary>
    /// Draws 20 hollow circles with jColor in four rows of five at yh - 2ih, yh - ih, yh and yh +
    /// ih. Circles are ih apart across, and the second and fourth rows are shifted ih/2 right.
    /// </summary>
    public static void Draw7(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih, SolidBrush iColor, Pen jColor)
    {
        Graphics g = e.Graphics;
        int x1, y1;
        int istatus = 0;
        double a1, b1;

        // The circle's bounding box is a fixed 4 px and does not scale with ih.
        int isize = 4;
        x1 = xh;
        y1 = yh - 2 * ih;
        a1 = x1;
        b1 = y1;
        // As in Draw4, the test point is the bounding box's top-left corner rather than the
        // circle's centre.
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1, y1, isize, isize);
        }
        a1 = (x1 + ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + ih, y1, isize, isize);
        }
        a1 = (x1 + 2 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 2 * ih, y1, isize, isize);
        }
        a1 = (x1 + 3 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 3 * ih, y1, isize, isize);
        }
        a1 = (x1 + 4 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 4 * ih, y1, isize, isize);
        }
        // x1 is still xh at this point because the first row only added offsets in the calls, so
        // += ih/2 yields xh + ih/2.
        x1 += ih / 2; y1 = yh - ih;
        a1 = x1;
        b1 = y1;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1, y1, isize, isize);
        }
        a1 = (x1 + ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + ih, y1, isize, isize);
        }
        a1 = (x1 + 2 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 2 * ih, y1, isize, isize);
        }
        a1 = (x1 + 3 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 3 * ih, y1, isize, isize);
        }
        a1 = (x1 + 4 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 4 * ih, y1, isize, isize);
        }
        // x1 is reset to xh before the third row; without the reset the fourth row would be
        // shifted by a full ih instead of ih/2.
        x1 = xh; y1 = yh;
        a1 = x1;
        b1 = y1;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1, y1, isize, isize);
        }
        a1 = (x1 + ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + ih, y1, isize, isize);
        }
        a1 = (x1 + 2 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 2 * ih, y1, isize, isize);
        }
        a1 = (x1 + 3 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 3 * ih, y1, isize, isize);
        }
        a1 = (x1 + 4 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 4 * ih, y1, isize, isize);
        }
        // The shift again relies on x1 having just been set to xh.
        x1 += ih / 2; y1 = yh + ih;
        a1 = x1;
        b1 = y1;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1, y1, isize, isize);
        }
        a1 = (x1 + ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + ih, y1, isize, isize);
        }
        a1 = (x1 + 2 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 2 * ih, y1, isize, isize);
        }
        a1 = (x1 + 3 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 3 * ih, y1, isize, isize);
        }
        a1 = (x1 + 4 * ih);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawEllipse(jColor, x1 + 4 * ih, y1, isize, isize);
        }
    }
    /// <summary>
    /// Draws 20 pairs of short vertical strokes with jColor in four rows of five. Each pair is ih/4
    /// tall, its two strokes are ih/4 apart, and pairs in a row are ih apart. Alternate rows are
    /// shifted ih/2 right and down.
    /// </summary>
    public static void Draw8(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih, SolidBrush iColor, Pen jColor)
    {
        Graphics g = e.Graphics;
        int x1, y1, x2, y2, x3, x4;
        int istatus = 0;
        x1 = xh;
        y1 = yh - ih;
        x2 = xh;
        y2 = yh - ih + ih / 4;
        // The test point is moved ih/8 right of the first stroke to sit between the pair. With ih
        // = 16 the pair is at x1 and x1 + 4 and is tested at x1 + 2. Because ih/8 uses integer
        // division, for ih below 8 the offset is 0 and the test lands on the first stroke.
        double a1 = 0.5 * (x1 + x2) + ih / 8;
        double b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            // The second stroke reuses y1 and y2 and only shifts x by ih/4, so both strokes of a
            // pair share the same height.
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        // Row two is shifted ih/2 right and starts at yh - ih/2. Unlike Draw5 and Draw6, it also
        // holds five marks.
        x1 = xh + ih / 2; y1 = yh - ih / 2;
        x2 = xh + ih / 2; y2 = yh - ih / 2 + ih / 4;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        // Row three restarts at xh on yh, and b1 must be recomputed for the new y range.
        x1 = xh; y1 = yh;
        x2 = xh; y2 = yh + ih / 4;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        // Row four repeats the ih/2 shift at yh + ih/2.
        x1 = xh + ih / 2; y1 = yh + ih / 2;
        x2 = xh + ih / 2; y2 = yh + ih / 2 + ih / 4;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }
        x1 += ih;
        x2 = x2 + ih;
        a1 = 0.5 * (x1 + x2) + ih / 8;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
        }

    }
    public static void Draw9_1(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih,
        ref int x1, ref int y1, ref int x2, ref int y2, SolidBrush iColor, Pen jColor)
    {
        Graphics g = e.Graphics;
        int x3, y3, x4, y4;
        int istatus = 0;
        // b1 is computed once from the incoming y1 and y2 and reused for every glyph in the row.
        // The added ih/4 puts a1 on the middle stroke when x1 equals x2.
        double a1 = 0.5 * (x1 + x2) + ih / 4;
        double b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            // When x1 equals x2 this is a one-pixel diagonal up and to the left at the top of the
            // first stroke.
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            // y3 and y4 hold x coordinates: the third stroke lies ih/4 right of the second. With
            // ih = 16 the strokes are at x1, x1 + 4 and x1 + 8.
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);

            // The base line joins the first stroke's x to the third's, 2 px below the strokes'
            // lower end.
            g.DrawLine(jColor, x1, y2 + 2, y4, y2 + 2);
        }
        // The start coordinates are overwritten from xh, not advanced from the caller's values, so
        // only the first glyph depends on what was passed in.
        x1 = (xh + ih); x2 = (xh + ih);
        a1 = 0.5 * (x1 + x2) + ih / 4;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);

            g.DrawLine(jColor, x1, y2 + 2, y4, y2 + 2);
        }
        x1 = (xh + 2 * ih); x2 = (xh + 2 * ih);
        a1 = 0.5 * (x1 + x2) + ih / 4;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);

            g.DrawLine(jColor, x1, y2 + 2, y4, y2 + 2);
        }
        x1 = (xh + 3 * ih); x2 = (xh + 3 * ih);
        a1 = 0.5 * (x1 + x2) + ih / 4;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);

            g.DrawLine(jColor, x1, y2 + 2, y4, y2 + 2);
        }
    }
    /// <summary>
    /// Same glyph row as Draw9_1, but after the first glyph the positions are xh + ih/2 plus one,
    /// two and three ih. When the caller passes x1 = xh + ih/2, all four glyphs fall halfway
    /// between those of a Draw9_1 row.
    /// </summary>
    public static void Draw9_2(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih,
        ref int x1, ref int y1, ref int x2, ref int y2, SolidBrush iColor, Pen jColor)
    {
        Graphics g = e.Graphics;
        int x3, y3, x4, y4;
        int istatus = 0;
        double a1 = 0.5 * (x1 + x2) + ih / 4;
        double b1 = 0.5 * (y1 + y2);
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);
            
            g.DrawLine(jColor,x1,y2+2, y4, y2+2);
        }
        // xh + ih + ih/2 equals the caller's start of xh + ih/2 plus one ih, and the next two
        // steps add further ih.
        x1 = (xh + ih + ih / 2); x2 = (xh + ih + ih / 2);
        a1 = 0.5 * (x1 + x2) + ih / 4;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);

            g.DrawLine(jColor, x1, y2 + 2, y4, y2 + 2);
        }
        x1 = (xh + 2 * ih + ih / 2); x2 = (xh + 2 * ih + ih / 2);
        a1 = 0.5 * (x1 + x2) + ih / 4;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);

            g.DrawLine(jColor, x1, y2 + 2, y4, y2 + 2);
        }
        x1 = (xh + 3 * ih + ih / 2); x2 = (xh + 3 * ih + ih / 2);
        a1 = 0.5 * (x1 + x2) + ih / 4;
        istatus = in_out(k, ref x, ref y, a1, b1);
        if (istatus > 0)
        {
            g.DrawLine(jColor, x1, y1, x2, y2);
            g.DrawLine(jColor, x1, y1, x2 - 1, y1 - 1);
            x3 = x1 + ih / 4;
            x4 = x2 + ih / 4;
            g.DrawLine(jColor, x3, y1, x4, y2);
            y3 = x3 + ih / 4;
            y4 = x4 + ih / 4;
            g.DrawLine(jColor, y3, y1, y4, y2);
            g.DrawLine(jColor, y3, y1, y4 + 1, y1 - 1);

            g.DrawLine(jColor, x1, y2 + 2, y4, y2 + 2);
        }
    }
    /// <summary>
    /// Builds a three-row glyph tile. The top and bottom rows come from Draw9_1 at xh, and the
    /// middle row from Draw9_2 shifted ih/2 right. Each row is ih/4 tall and ends at yh - ih, yh
    /// and yh + ih. Because the helpers change x1 and x2 through ref, all four coordinates are
    /// reset before each call.
    /// </summary>
    public static void Draw9(int k, double[] x, double[] y, PaintEventArgs e, int xh, int yh, int ih, SolidBrush iColor, Pen jColor)
    {
        int x1 = xh;
        // With ih = 16 the top row spans yh - 20 to yh - 16, and its base lines are drawn at yh -
        // 14.
        int y1 = yh - ih - ih / 4;
        int x2 = xh;
        int y2 = yh - ih;
        Draw9_1(k, x, y, e, xh, yh, ih, ref x1, ref y1, ref x2, ref y2, iColor, jColor);            
        // The middle row ends on yh and starts half a step right, so its glyphs sit between those
        // of the rows above and below.
        x1 = xh + ih / 2;
        y1 = yh - ih / 4;
        x2 = xh + ih / 2;
        y2 = yh;
        Draw9_2(k, x, y, e, xh, yh, ih, ref x1, ref y1, ref x2, ref y2, iColor, jColor);            
        // The bottom row mirrors the top row one ih below yh and again goes through Draw9_1 at xh.
        x1 = xh;
        y1 = yh + ih - ih / 4;
        x2 = xh;
        y2 = yh + ih;
        Draw9_1(k, x, y, e, xh, yh, ih, ref x1, ref y1, ref x2, ref y2, iColor, jColor);
    }
}
}
