/*
 * Draws one of a set of small point glyphs onto the Graphics of a WinForms paint event, choosing
 * the glyph by an integer code from 0 to 37. The method keeps no state between calls. Each code is
 * tested in its own if block, so at most one block draws, and codes outside 0..37 draw nothing.
 * The caller supplies a brush for filled parts and a pen for outlines and strokes. All sizes are
 * fixed pixel counts halved with integer division, and most glyphs are centred 10 pixels below the
 * passed point.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// nCode picks the glyph and (x, y) is the anchor point. iColor fills solid areas and
        /// jColor strokes outlines and lines; code 25 ignores both and uses fixed colours. Neither
        /// brush nor pen is disposed here, so the caller keeps ownership of both.
        /// </summary>
        public static void DrawSymbol( int nCode, int x, int y, PaintEventArgs e, SolidBrush iColor, Pen jColor )
        {
            Graphics g = e.Graphics;
            int x1, y1;
            int x2, y2;
            int x3, y3;
            int x4, y4;
            // Vertical offset from the anchor to the glyph centre. Every block starts from y1 = y
            // + wide, so changing this value moves every symbol up or down together. Codes 27, 28
            // and 37 add a further offset on top of it.
            int wide = 10;

            // Codes 0 and 7 share the same glyph. The filled 3x3 square starts one pixel up and
            // left of the centre, so it covers x-1..x+1 and y+9..y+11 and is centred on (x, y+10).
            if( nCode == 0 || nCode == 7 )
            {
                x1 = x;
                y1 = y + wide;
                g.FillRectangle( iColor, x1 - 1, y1 - 1, 3, 3 );
            }

            // Two concentric outlined circles. The bounding box of each starts at centre minus
            // half its size: the ring of 8 spans x-4..x+4, and the dot of 4 spans x-2..x+2. Both
            // are stroked with jColor, so nothing is filled.
            if( nCode == 1 )
            {
                int size = 8;
                int dot = 4;

                x1 = x - size / 2;
                y1 = y + wide - size / 2;
                g.DrawEllipse( jColor, x1, y1, size, size );

                x1 = x - dot / 2;
                y1 = y + wide - dot / 2;
                g.DrawEllipse( jColor, x1, y1, dot, dot );
            }

            // A single outlined circle of diameter 4, centred on (x, y+10).
            if( nCode == 2 )
            {
                int Diameter = 4;

                x1 = x - Diameter / 2;
                y1 = y + wide - Diameter / 2;
                g.DrawEllipse( jColor, x1, y1, Diameter, Diameter );
            }

            // Outlined triangle with a 2x2 filled centre. With isqrt 6 and islim 4, the apex is
            // (x, y+4) and the base corners are (x+4, y+13) and (x-4, y+13), because isqrt / 2 is
            // 3. The three DrawLine calls close the triangle edge by edge.
            if( nCode == 3 )
            {
                int isqrt = 6;
                int islim = 4;

                x1 = x;
                y1 = y + wide;
                g.FillRectangle( iColor, x1 - 1, y1 - 1, 2, 2 );

                x2 = x1;
                y2 = y1 - isqrt;

                x3 = x1 + islim;
                y3 = y1 + isqrt / 2;

                x4 = x1 - islim;
                y4 = y3;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
                g.DrawLine( jColor, new Point( x4, y4 ), new Point( x3, y3 ) );
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x4, y4 ) );
            }

            // A 2x2 filled centre inside an outlined 8-pixel square, with the square's corner at
            // (x-4, y+6).
            if( nCode == 4 )
            {
                int itri = 8;
                x1 = x;
                y1 = y + wide;

                g.FillRectangle( iColor, x1 - 1, y1 - 1, 2, 2 );
                g.DrawRectangle( jColor, x1 - itri / 2, y1 - itri / 2, itri, itri );
            }

            // Same filled centre as code 4, but framed by a circle of diameter 8 instead of a
            // square.
            if( nCode == 5 )
            {
                int itri = 8;
                x1 = x;
                y1 = y + wide;

                g.FillRectangle( iColor, x1 - 1, y1 - 1, 2, 2 );
                g.DrawEllipse( jColor, x1 - itri / 2, y1 - itri / 2, itri, itri );
            }

            // An X drawn from two diagonals inside an 8-pixel circle. The first stroke runs from
            // (x-3, y+13) to (x+3, y+7), and the second runs from (x-3, y+7) to (x+3, y+13).
            if( nCode == 6 )
            {
                int isqod = 8;
                int ijian = 3;

                x1 = x;
                y1 = y + wide;

                x2 = x1 - ijian;
                y2 = y1 + ijian;

                x3 = x1 + ijian;
                y3 = y1 - ijian;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 - ijian;
                y2 = y1 - ijian;

                x3 = x1 + ijian;
                y3 = y1 + ijian;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                g.DrawEllipse( jColor, x1 - isqod / 2, y1 - isqod / 2, isqod, isqod );
            }

            // Plus sign with arms of 6, a circle of 8, then two filled wedges in opposite
            // quarters. ijian is reused for the cross first and only then set to 4 for the wedges.
            // Moving that reassignment earlier would shrink the cross.
            if( nCode == 8 )
            {
                int idec = 8;
                int ijian = 6;

                x1 = x;
                y1 = y + wide;

                x2 = x1;
                y2 = y1 + ijian;

                x3 = x1;
                y3 = y1 - ijian;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 - ijian;
                y2 = y1;

                x3 = x1 + ijian;
                y3 = y1;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                g.DrawEllipse( jColor, x1 - idec / 2, y1 - idec / 2, idec, idec );

                ijian = 4;

                // Upper-right wedge: (x, y+10), then (x, y+6), then (x+3, y+8), then (x+4, y+10),
                // and back to the centre. The closing point repeats the first.
                Point[] pl = new Point[5];
                pl[0].X = x1;
                pl[0].Y = y1;

                pl[1].X = x1;
                pl[1].Y = y1 - ijian;

                pl[2].X = x1 + ijian - 1;
                pl[2].Y = y1 - ijian / 2;

                pl[3].X = x1 + ijian;
                pl[3].Y = y1;

                pl[4].X = x1;
                pl[4].Y = y1;

                g.FillPolygon( iColor, pl );

                // Mirror of the previous wedge through the centre. This fills the lower-left
                // quarter, out to (x-4, y+10) and (x, y+14).
                Point[] pr = new Point[5];
                pr[0].X = x1;
                pr[0].Y = y1;

                pr[1].X = x1;
                pr[1].Y = y1 + ijian;

                pr[2].X = x1 - ijian + 1;
                pr[2].Y = y1 + ijian / 2;

                pr[3].X = x1 - ijian;
                pr[3].Y = y1;

                pr[4].X = x1;
                pr[4].Y = y1;

                g.FillPolygon( iColor, pr );
            }

            // Starts with the same X-in-circle as code 6, then adds two small filled triangles
            // whose apexes meet at the centre.
            if( nCode == 9 )
            {
                int idec = 8;
                int ijian = 3;

                x1 = x;
                y1 = y + wide;

                x2 = x1 - ijian;
                y2 = y1 + ijian;

                x3 = x1 + ijian;
                y3 = y1 - ijian;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 - ijian;
                y2 = y1 - ijian;

                x3 = x1 + ijian;
                y3 = y1 + ijian;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                g.DrawEllipse( jColor, x1 - idec / 2, y1 - idec / 2, idec, idec );

                // 画一个实心的三角形
                idec = 3;
                // idec and ijian are reused as the triangles' height (3) and half-width (2), after
                // the circle has already been drawn with idec at 8.
                ijian = 2;

                // The upper triangle has its apex at the centre and its base from (x-2, y+7) to
                // (x+2, y+7). The fourth point repeats the apex.
                Point[] pl = new Point[4];
                pl[0].X = x1;
                pl[0].Y = y1;

                pl[1].X = x1 - ijian;
                pl[1].Y = y1 - idec;

                pl[2].X = x1 + ijian;
                pl[2].Y = y1 - idec;

                pl[3].X = x1;
                pl[3].Y = y1;

                g.FillPolygon( iColor, pl );

                // The lower triangle mirrors the upper one, with its base at y+13.
                Point[] pr = new Point[4];
                pr[0].X = x1;
                pr[0].Y = y1;

                pr[1].X = x1 - ijian;
                pr[1].Y = y1 + idec;

                pr[2].X = x1 + ijian;
                pr[2].Y = y1 + idec;

                pr[3].X = x1;
                pr[3].Y = y1;

                g.FillPolygon( iColor, pr );
            }

            // A flat, closed bowtie shape. Two crossing diagonals run from x-5 to x+5 while
            // swinging 2 pixels each way in y. Two short vertical end caps then close each side.
            if( nCode == 10 )
            {
                int isqrt = 10;
                int gong = 2;

                x1 = x;
                y1 = y + wide;

                x2 = x1 - isqrt / 2;
                y2 = y1 - gong;

                x3 = x1 + isqrt / 2;
                y3 = y1 + gong;

                // This stroke runs from (x-5, y+8) to (x+5, y+12).
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 - isqrt / 2;
                y2 = y1 + gong;

                x3 = x1 + isqrt / 2;
                y3 = y1 - gong;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                // Left end cap, vertical at x-5 from y+8 to y+12. The next block draws the
                // matching right cap at x+5.
                x2 = x1 - isqrt / 2;
                y2 = y1 - gong;

                x3 = x1 - isqrt / 2;
                y3 = y1 + gong;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 + isqrt / 2;
                y2 = y1 - gong;

                x3 = x1 + isqrt / 2;
                y3 = y1 + gong;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // A small circle hangs below the centre with an inverted triangle above it. The
            // circle's box starts at y1 itself, not y1 - gong/2, so the circle spans y+10..y+14.
            if( nCode == 11 )
            {
                int islqrt = 7;
                int gong = 4;

                x1 = x;
                y1 = y + wide;

                g.DrawEllipse( jColor, x1 - gong / 2, y1, gong, gong );

                // The triangle's apex sits at the centre (x, y+10). Its top edge runs from (x-2,
                // y+3) to (x+2, y+3), seven pixels higher.
                x2 = x1;
                y2 = y1;

                x3 = x1 - gong / 2;
                y3 = y1 - islqrt;

                x4 = x1 + gong / 2;
                y4 = y3;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
                g.DrawLine( jColor, new Point( x4, y4 ), new Point( x3, y3 ) );
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x4, y4 ) );
            }

            // A filled 6x4 block below the centre, a stem rising 8 pixels to (x, y+2), and a
            // filled triangle pointing up from the stem tip. The triangle's base lies at y+7, from
            // x-3 to x+3.
            if( nCode == 12 )
            {
                int isqrt = 8;
                int gong = 6;

                x1 = x;
                y1 = y + wide;

                g.FillRectangle( iColor, x1 - gong / 2, y1, gong, isqrt / 2 );

                x2 = x1;
                y2 = y1;

                x3 = x1;
                y3 = y1 - isqrt;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                Point[] pl = new Point[4];
                pl[0].X = x1;
                pl[0].Y = y1 - isqrt;

                pl[1].X = x1 - gong / 2;
                pl[1].Y = y1 - gong / 2;

                pl[2].X = x1 + gong / 2;
                pl[2].Y = y1 - gong / 2;

                pl[3].X = x1;
                pl[3].Y = y1 - isqrt;

                g.FillPolygon( iColor, pl );
            }

            // Vertical mirror of code 12. The block occupies y+6..y+10 above the centre, the stem
            // drops to y+18, and the filled triangle points down with its base at y+13.
            if( nCode == 13 )
            {
                int isqrt = 8;
                int gong = 6;

                x1 = x;
                y1 = y + wide;

                g.FillRectangle( iColor, x1 - gong / 2, y1 - isqrt / 2, gong, isqrt / 2 );

                x2 = x1;
                y2 = y1;

                x3 = x1;
                y3 = y1 + isqrt;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                Point[] pl = new Point[4];
                pl[0].X = x1;
                pl[0].Y = y1 + isqrt;

                pl[1].X = x1 - gong / 2;
                pl[1].Y = y1 + gong / 2;

                pl[2].X = x1 + gong / 2;
                pl[2].Y = y1 + gong / 2;

                pl[3].X = x1;
                pl[3].Y = y1 + isqrt;

                g.FillPolygon( iColor, pl );
            }

            // isqrt / 4 gives 2 here. The open polyline zigzags (x+3, y+8), (x-3, y+8), (x+1,
            // y+10), (x-3, y+12), (x+3, y+12), all inside a circle of 8.
            if( nCode == 14 )
            {
                int isqrt = 8;
                int gong = 3;

                x1 = x;
                y1 = y + wide;

                Point[] pl = new Point[5];
                pl[0].X = x1 + gong;
                pl[0].Y = y1 - isqrt / 4;

                pl[1].X = x1 - gong;
                pl[1].Y = y1 - isqrt / 4;

                pl[2].X = x1 + 1;
                pl[2].Y = y1;

                pl[3].X = x1 - gong;
                pl[3].Y = y1 + isqrt / 4;

                pl[4].X = x1 + gong;
                pl[4].Y = y1 + isqrt / 4;

                g.DrawLines( jColor, pl );

                g.DrawEllipse( jColor, x1 - isqrt / 2, y1 - isqrt / 2, isqrt, isqrt );

                // A filled cap above the zigzag, between the top stroke at y+8 and the point (x,
                // y+6).
                Point[] pt = new Point[4];
                pt[0].X = x1 - gong;
                pt[0].Y = y1 - isqrt / 4;

                pt[1].X = x1 + gong;
                pt[1].Y = y1 - isqrt / 4;

                pt[2].X = x1;
                pt[2].Y = y1 - isqrt / 2;

                pt[3].X = x1 - gong;
                pt[3].Y = y1 - isqrt / 4;
                g.FillPolygon( iColor, pt );

                // The matching filled cap below, between y+12 and (x, y+14).
                Point[] py = new Point[4];
                py[0].X = x1 - gong;
                py[0].Y = y1 + isqrt / 4;

                py[1].X = x1 + gong;
                py[1].Y = y1 + isqrt / 4;

                py[2].X = x1;
                py[2].Y = y1 + isqrt / 2;

                py[3].X = x1 - gong;
                py[3].Y = y1 + isqrt / 4;

                g.FillPolygon( iColor, py );
            }

            // Circle of 6 with a filled patch in its lower-right part.
            if( nCode == 15 )
            {
                int isqrt = 6;
                int gong = 2;

                x1 = x;
                y1 = y + wide;

                g.DrawEllipse( jColor, x1 - isqrt / 2, y1 - isqrt / 2, isqrt, isqrt );

                // The vertices are (x-2, y+12), (x+2, y+8), (x+3, y+10) and (x, y+13). The last
                // two entries repeat the first point, which adds no area.
                Point[] pl = new Point[6];
                pl[0].X = x1 - gong;
                pl[0].Y = y1 + gong;

                pl[1].X = x1 + gong;
                pl[1].Y = y1 - gong;

                pl[2].X = x1 + isqrt / 2;
                pl[2].Y = y1;

                pl[3].X = x1;
                pl[3].Y = y1 + isqrt / 2;

                pl[4].X = x1 - gong;
                pl[4].Y = y1 + gong;

                pl[5].X = x1 - gong;
                pl[5].Y = y1 + gong;

                g.FillPolygon( iColor, pl );
            }

            // Same circle and filled patch as code 15, framed by an 8x6 rectangle that spans
            // x-4..x+4 and y+7..y+13.
            if( nCode == 16 )
            {
                int idiam = 6;
                int idx = 8;

                x1 = x;
                y1 = y + wide;

                g.DrawEllipse( jColor, x1 - idiam / 2, y1 - idiam / 2, idiam, idiam );
                g.DrawRectangle( jColor, x1 - idx / 2, y1 - idiam / 2, idx, idiam );

                int gong = 2;
                Point[] pl = new Point[6];
                pl[0].X = x1 - gong;
                pl[0].Y = y1 + gong;

                pl[1].X = x1 + gong;
                pl[1].Y = y1 - gong;

                pl[2].X = x1 + idiam / 2;
                pl[2].Y = y1;

                pl[3].X = x1;
                pl[3].Y = y1 + idiam / 2;

                pl[4].X = x1 - gong;
                pl[4].Y = y1 + gong;

                pl[5].X = x1 - gong;
                pl[5].Y = y1 + gong;

                g.FillPolygon( iColor, pl );
            }

            // A solid circle of 6 filled with iColor, inside the same 8x6 rectangle used by code
            // 16.
            if( nCode == 17 )
            {
                int idiam = 6;
                int idx = 8;

                x1 = x;
                y1 = y + wide;

                g.FillEllipse( iColor, x1 - idiam / 2, y1 - idiam / 2, idiam, idiam );
                g.DrawRectangle( jColor, x1 - idx / 2, y1 - idiam / 2, idx, idiam );
            }

            // Circle of 6 with a small X whose arms reach 2 pixels from the centre, staying inside
            // the circle.
            if( nCode == 18 )
            {
                int idiam = 6;
                int ilinel = 2;

                x1 = x;
                y1 = y + wide;
                g.DrawEllipse( jColor, x1 - idiam / 2, y1 - idiam / 2, idiam, idiam );
                x2 = x1 - ilinel;
                y2 = y1 + ilinel;
                x3 = x1 + ilinel;
                y3 = y1 - ilinel;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
                x2 = x1 - ilinel;
                y2 = y1 - ilinel;
                x3 = x1 + ilinel;
                y3 = y1 + ilinel;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // A 6x4 rectangle from (x-3, y+8) to (x+3, y+12) with both diagonals drawn corner to
            // corner.
            if( nCode == 19 )
            {
                int arris = 6;
                int broad = 4;

                x1 = x;
                y1 = y + wide;
                g.DrawRectangle( jColor, x1 - arris / 2, y1 - broad / 2, arris, broad );

                x2 = x1 - arris / 2;
                y2 = y1 + broad / 2;
                x3 = x1 + arris / 2;
                y3 = y1 - broad / 2;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 - arris / 2;
                y2 = y1 - broad / 2;
                x3 = x1 + arris / 2;
                y3 = y1 + broad / 2;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // Circle of 6 with an X. ilinel + 1 is 3, so each arm ends at a corner of the circle's
            // bounding box, such as (x+3, y+7), and reaches past the circle's edge.
            if( nCode == 20 )
            {
                int idiam = 6;

                int ilinel = 2;

                x1 = x;
                y1 = y + wide;
                g.DrawEllipse( jColor, x1 - idiam / 2, y1 - idiam / 2, idiam, idiam );
                x2 = x1 - idiam / 2;
                y2 = y1 + ilinel + 1;
                x3 = x1 + idiam / 2;
                y3 = y1 - ilinel - 1;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
                x2 = x1 - idiam / 2;
                y2 = y1 - ilinel - 1;
                x3 = x1 + idiam / 2;
                y3 = y1 + ilinel + 1;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // A 6-pixel square with both diagonals, corner to corner.
            if( nCode == 21 )
            {
                int idx = 6;

                x1 = x;
                y1 = y + wide;
                g.DrawRectangle( jColor, x1 - idx / 2, y1 - idx / 2, idx, idx );

                x2 = x1 - idx / 2;
                y2 = y1 + idx / 2;
                x3 = x1 + idx / 2;
                y3 = y1 - idx / 2;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 - idx / 2;
                y2 = y1 - idx / 2;
                x3 = x1 + idx / 2;
                y3 = y1 + idx / 2;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // Circle of 6 with its lower half filled. The polygon runs along the horizontal
            // diameter from (x-3, y+10) to (x+3, y+10), then follows (x+2, y+12), (x, y+13) and
            // (x-2, y+12) back up.
            if( nCode == 22 )
            {
                int idx = 6;

                int ibro = 2;

                x1 = x;
                y1 = y + wide;
                g.DrawEllipse( jColor, x1 - idx / 2, y1 - idx / 2, idx, idx );
                Point[] pl = new Point[6];
                pl[0].X = x1 - idx / 2;
                pl[0].Y = y1;

                pl[1].X = x1 + idx / 2;
                pl[1].Y = y1;

                pl[2].X = x1 + ibro;
                pl[2].Y = y1 + ibro;

                pl[3].X = x1;
                pl[3].Y = y1 + idx / 2;

                pl[4].X = x1 - ibro;
                pl[4].Y = y1 + ibro;

                pl[5].X = x1 - idx / 2;
                pl[5].Y = y1;
                g.FillPolygon( iColor, pl );
            }

            // Flag shape. A pole rises from (x, y+10) to (x, y+2), and an arm runs right to (x+4,
            // y+2).
            if( nCode == 23 )
            {
                int arris = 8;

                x1 = x;
                y1 = y + wide;

                x2 = x1;
                y2 = y1;

                x3 = x1;
                y3 = y1 - arris;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
                x4 = x1 + arris / 2;
                y4 = y1 - arris;

                g.DrawLine( jColor, new Point( x4, y4 ), new Point( x3, y3 ) );

                // arris is reused as the circle size only after both lines are drawn. The circle's
                // box starts at the arm's end (x+4, y), so it spans x+4..x+8 and y..y+4 and is
                // centred level with the arm.
                arris = 4;

                g.DrawEllipse( jColor, x4, y4 - arris / 2, arris, arris );
            }

            // Circle of 6 crossed by a three-segment zigzag. With ilinel / 2 equal to 1, the path
            // runs (x-3, y+10) to (x-1, y+9), then to (x+1, y+11), then to (x+3, y+10).
            if( nCode == 24 )
            {
                int idiam = 6;
                int ilinel = 2;

                x1 = x;
                y1 = y + wide;
                g.DrawEllipse( jColor, x1 - idiam / 2, y1 - idiam / 2, idiam, idiam );
                x2 = x1 - idiam / 2;
                y2 = y1;
                x3 = x1 - ilinel / 2;
                y3 = y1 - ilinel / 2;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
                x4 = x1 + ilinel / 2;
                y4 = y1 + ilinel / 2;

                g.DrawLine( jColor, new Point( x3, y3 ), new Point( x4, y4 ) );
                // x3 and y3 are overwritten only after the middle segment has used them, so that
                // segment still starts at (x-1, y+9).
                x3 = x1 + idiam / 2;
                y3 = y1;

                g.DrawLine( jColor, new Point( x4, y4 ), new Point( x3, y3 ) );
            }

            // Three dots placed at the corners of a small triangle. isqrt / 2 is 1, so the centres
            // are (x, y+7), (x+3, y+11) and (x-3, y+11).
            if( nCode == 25 )
            {
                int isqrt = 3;
                int islrt = 4;

                x1 = x;
                y1 = y + wide;

                x2 = x1;
                y2 = y1 - isqrt;

                x3 = x1 + isqrt;
                y3 = y1 + isqrt / 2;

                x4 = x1 - isqrt;
                y4 = y3;

                // Each dot uses its own fixed colour instead of iColor and jColor. Each brush and
                // pen pair is created and disposed within its using block. The fill and outline
                // share one box, of diameter 4 centred on the dot.
                using( SolidBrush brRed = new SolidBrush( Color.Red ) )
                using( Pen pnRed = new Pen( Color.Red, 1 ) )
                {
                    g.FillEllipse( brRed, x2 - islrt / 2, y2 - islrt / 2, islrt, islrt );
                    g.DrawEllipse( pnRed, x2 - islrt / 2, y2 - islrt / 2, islrt, islrt );
                }

                using( SolidBrush brGreen = new SolidBrush( Color.Green ) )
                using( Pen pnGreen = new Pen( Color.Green, 1 ) )
                {
                    g.FillEllipse( brGreen, x3 - islrt / 2, y3 - islrt / 2, islrt, islrt );
                    g.DrawEllipse( pnGreen, x3 - islrt / 2, y3 - islrt / 2, islrt, islrt );
                }

                using( SolidBrush brPink = new SolidBrush( Color.Pink ) )
                using( Pen pnPink = new Pen( Color.Pink, 1 ) )
                {
                    g.FillEllipse( brPink, x4 - islrt / 2, y4 - islrt / 2, islrt, islrt );
                    g.DrawEllipse( pnPink, x4 - islrt / 2, y4 - islrt / 2, islrt, islrt );
                }
            }

            // A solid circle of diameter 7. 7 / 2 is 3, so the box runs from x-3 to x+4, and the
            // circle sits half a pixel right of and below the centre.
            if( nCode == 26 )
            {
                int iqund = 7;

                x1 = x;
                y1 = y + wide;
                g.FillEllipse( iColor, x1 - iqund / 2, y1 - iqund / 2, iqund, iqund );
            }

            // y1 starts 3 pixels lower than usual, at y+13. A 4-pixel base line and an 8-pixel
            // stem rising to y+5 come first, then three small circles.
            if( nCode == 27 )
            {
                int ijian = 3;
                int islim = 4;

                x1 = x;
                y1 = y + wide + ijian;

                x2 = x1 - islim / 2;
                y2 = y1;

                x3 = x1 + islim / 2;
                y3 = y1;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1;
                y2 = y1;

                x3 = x1;
                y3 = y1 - 2 * islim;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                // y2 ends up at y1 - 3 - 6, which is y+4. y3 is y1 + 1 - 6, which is y+8. So the
                // circles are centred at (x, y+4), (x+3, y+8) and (x-3, y+8), above the stem top.
                x2 = x1;
                y2 = y1 - ijian;

                y2 = y2 - 2 * ijian;

                x3 = x1 + ijian;
                y3 = y1 + ijian / 2;

                y3 = y3 - 2 * ijian;

                x4 = x1 - ijian;
                y4 = y3;

                g.DrawEllipse( jColor, x2 - islim / 2, y2 - islim / 2, islim, islim );
                g.DrawEllipse( jColor, x3 - islim / 2, y3 - islim / 2, islim, islim );
                g.DrawEllipse( jColor, x4 - islim / 2, y4 - islim / 2, islim, islim );
            }

            // Same base line and stem as code 27, here topped by an arrowhead outline instead of
            // circles.
            if( nCode == 28 )
            {
                int ijian = 3;
                int islim = 4;

                x1 = x;
                y1 = y + wide + ijian;

                x2 = x1 - islim / 2;
                y2 = y1;

                x3 = x1 + islim / 2;
                y3 = y1;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1;
                y2 = y1;

                x3 = x1;
                y3 = y1 - 2 * islim;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                // The path runs (x, y+5), (x-3, y+10), (x, y+9), (x+3, y+10), then back to (x,
                // y+5). Repeating the first point is what closes the outline, because DrawLines
                // does not close by itself.
                Point[] pl = new Point[5];
                pl[0].X = x1;
                pl[0].Y = y1 - 2 * islim;

                pl[1].X = x1 - ijian;
                pl[1].Y = y1 - ijian;

                pl[2].X = x1;
                pl[2].Y = y1 - islim;

                pl[3].X = x1 + ijian;
                pl[3].Y = y1 - ijian;

                pl[4].X = x1;
                pl[4].Y = y1 - 2 * islim;

                g.DrawLines( jColor, pl );
            }

            // The same three-dot layout as code 25, at (x, y+7), (x+3, y+11) and (x-3, y+11). Here
            // the dots are outlined with jColor instead of filled in fixed colours.
            if( nCode == 29 )
            {
                int ijian = 3;
                int islim = 4;

                x1 = x;
                y1 = y + wide;

                x2 = x1;
                y2 = y1 - ijian;

                x3 = x1 + ijian;
                y3 = y1 + ijian / 2;

                x4 = x1 - ijian;
                y4 = y3;

                g.DrawEllipse( jColor, x2 - islim / 2, y2 - islim / 2, islim, islim );
                g.DrawEllipse( jColor, x3 - islim / 2, y3 - islim / 2, islim, islim );
                g.DrawEllipse( jColor, x4 - islim / 2, y4 - islim / 2, islim, islim );
            }

            // A plain outlined circle of diameter 6.
            if( nCode == 30 )
            {
                int idiam = 6;

                x1 = x;
                y1 = y + wide;
                g.DrawEllipse( jColor, x1 - idiam / 2, y1 - idiam / 2, idiam, idiam );
            }

            // Circle of 6 with a plus sign whose arms end exactly on the circle at distance 3.
            if( nCode == 31 )
            {
                int idiam = 6;

                x1 = x;
                y1 = y + wide;
                g.DrawEllipse( jColor, x1 - idiam / 2, y1 - idiam / 2, idiam, idiam );

                x2 = x1 - idiam / 2;
                y2 = y1;
                x3 = x1 + idiam / 2;
                y3 = y1;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1;
                y2 = y1 + idiam / 2;
                x3 = x1;
                y3 = y1 - idiam / 2;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // A plain outlined 6-pixel square, spanning x-3..x+3 and y+7..y+13.
            if( nCode == 32 )
            {
                int idx = 6;

                x1 = x;
                y1 = y + wide;
                g.DrawRectangle( jColor, x1 - idx / 2, y1 - idx / 2, idx, idx );
            }

            // The square of code 32 with a plus sign joining the midpoints of opposite sides.
            if( nCode == 33 )
            {
                int idx = 6;

                x1 = x;
                y1 = y + wide;
                g.DrawRectangle( jColor, x1 - idx / 2, y1 - idx / 2, idx, idx );

                x2 = x1 - idx / 2;
                y2 = y1;
                x3 = x1 + idx / 2;
                y3 = y1;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1;
                y2 = y1 + idx / 2;
                x3 = x1;
                y3 = y1 - idx / 2;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // A diamond with half-diagonal 3 and corners at (x±3, y+10) and (x, y+7)/(x, y+13). It
            // is closed by repeating the first corner as the fifth point.
            if( nCode == 34 )
            {
                int artri = 6;

                x1 = x;
                y1 = y + wide;

                Point[] pl = new Point[5];
                pl[0].X = x1 - artri / 2;
                pl[0].Y = y1;

                pl[1].X = x1;
                pl[1].Y = y1 - artri / 2;

                pl[2].X = x1 + artri / 2;
                pl[2].Y = y1;

                pl[3].X = x1;
                pl[3].Y = y1 + artri / 2;

                pl[4].X = x1 - artri / 2;
                pl[4].Y = y1;

                g.DrawLines( jColor, pl );
            }

            // The diamond of code 34 plus a cross joining its opposite corners.
            if( nCode == 35 )
            {
                int artri = 6;

                x1 = x;
                y1 = y + wide;

                Point[] pl = new Point[5];
                pl[0].X = x1 - artri / 2;
                pl[0].Y = y1;

                pl[1].X = x1;
                pl[1].Y = y1 - artri / 2;

                pl[2].X = x1 + artri / 2;
                pl[2].Y = y1;

                pl[3].X = x1;
                pl[3].Y = y1 + artri / 2;

                pl[4].X = x1 - artri / 2;
                pl[4].Y = y1;

                g.DrawLines( jColor, pl );

                x2 = x1 - artri / 2;
                y2 = y1;
                x3 = x1 + artri / 2;
                y3 = y1;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1;
                y2 = y1 + artri / 2;
                x3 = x1;
                y3 = y1 - artri / 2;
                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // An unframed X with arms reaching 3 pixels from the centre diagonally.
            if( nCode == 36 )
            {
                int idx = 6;

                x1 = x;
                y1 = y + wide;

                x2 = x1 - idx / 2;
                y2 = y1 - idx / 2;
                x3 = x1 + idx / 2;
                y3 = y1 + idx / 2;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );

                x2 = x1 - idx / 2;
                y2 = y1 + idx / 2;
                x3 = x1 + idx / 2;
                y3 = y1 - idx / 2;

                g.DrawLine( jColor, new Point( x2, y2 ), new Point( x3, y3 ) );
            }

            // y1 is pushed 2 pixels lower, to y+12. The zigzag stroke runs (x+1, y+12), (x+1,
            // y+6), (x-1, y+9), (x-1, y+3), climbing in steps with a 2-pixel sideways jog.
            if( nCode == 37 )
            {
                int idx = 6;
                int idwid = 2;

                x1 = x;
                y1 = y + wide + idwid;

                Point[] pl = new Point[4];
                pl[0].X = x1 + idwid / 2;
                pl[0].Y = y1;

                pl[1].X = x1 + idwid / 2;
                pl[1].Y = y1 - idx;

                pl[2].X = x1 - idwid / 2;
                pl[2].Y = y1 - idx / 2;

                pl[3].X = x1 - idwid / 2;
                pl[3].Y = y1 - idx - idx / 2;
                g.DrawLines( jColor, pl );

                // A filled head above the zigzag. Its points are (x-4, y+5), (x-1, y), (x+2, y+3)
                // and (x-3, y+5). The tip reaches the anchor row y, the only part of this glyph
                // that high.
                Point[] tl = new Point[4];
                tl[0].X = x1 - idx / 2 - 1;
                tl[0].Y = y1 - idx - idwid / 2;

                tl[1].X = x1 - idwid / 2;
                tl[1].Y = y1 - idx - idx;

                tl[2].X = x1 + idwid;
                tl[2].Y = y1 - idx - idx / 2;

                tl[3].X = x1 - idx / 2;
                tl[3].Y = y1 - idx - idwid / 2;
                g.FillPolygon( iColor, tl );
            }
        }
    }
}
