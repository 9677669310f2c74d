/*
 * Renders survey points onto a window's paint surface and onto print pages, and supplies geometry
 * helpers used alongside that drawing. PointsDraw and Print_Points walk the same parallel point
 * arrays (coordinates, heights, inscription anchors, orientation flags and symbol codes). For each
 * point they convert the position to device pixels, draw a small marker, and ask SelSymbPnt for
 * the symbol that belongs to its code. They then draw either a pixel pattern or a text glyph, and
 * optionally the point's name or formatted height, with vertical labels going through
 * rotate-draw-unrotate helpers. SelPoint finds the point nearest a position, ClipLine cuts a
 * polyline into the pieces inside a border polygon, and RadGrad turns radians into whole degrees;
 * point counts are last indices, so loops run from 0 to the count inclusive.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        //======================================================

        public static void PointsDraw(System.Windows.Forms.PaintEventArgs e,
            string fsymbPnt, int iParam, int kPnt,
            string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt, double[] xPntInscr, double[] yPntInscr,
            int[] iHorVerPnt,
            double scaleWin, double xBeg, double yBeg, int xWin, int yWin,
            int[] nCode1, int[] nCode2, int kSymbPnt, int[] numRec, int[] numbUser, int[] ixSqu, int[] iySqu, int[] nColor,
            SolidBrush[] brCol, Pen[] pnCol)
        {
            //  '-1'/'-2' - without text of opis points,
            //  '0'       - text of opis points,
            //  '>0'      - value of Z:,

            System.Drawing.Graphics gr = e.Graphics;

            // Draws points 0..kPnt inclusive on the window. Each world coordinate goes through
            // XYtoWIN with the view's scale and origin, and a window result of exactly (0,0) is
            // treated as not drawable, so that point, or only its label, is skipped. Per point the
            // order is: marker, symbol chosen by SelSymbPnt from the point's code, then the label
            // that the mode asks for.
            string sZ = "";
            string mySymb = "";

            int xp = 0;
            int yp = 0;

            // Label font size, also reused as a pixel offset for labels of points without a
            // symbol; with kk = 7 a horizontal label starts 3 px right of and 5 px above the point
            // (7 / 2 = 3 and 7 - 2 = 5 in integer arithmetic).
            int kk = 7;

            int kCode1 = 0;

            int widSymbPix, heiSymbPix, iBrush, jj, ii;

            string kod_Symb = "";

            int kSymb = 0;

            // ii, widSymbPix and heiSymbPix start at 0 and are only refreshed by SelSymbPnt. For a
            // point without a symbol code they therefore keep the values of the last symbol drawn,
            // which is why the kCode1 == 0 label branches use kk instead of them.
            ii = kSymb;
            heiSymbPix = kSymb;
            widSymbPix = kSymb;

            // Returns before drawing when kPnt <= 0; this includes kPnt = 0, where the loops below
            // would cover exactly one point at index 0.
            if (kPnt <= 0) return;

            SolidBrush brBlack = new SolidBrush(Color.Black);

            Pen penBlack = new Pen(Color.Black);
            penBlack.Width = 1;
            Font fontPnt = new Font("Bold", kk);

            // Mode -2 draws nothing at all; it is tested after the brushes and pen are created but
            // before any loop runs.
            if (iParam == -2)
            {
                brBlack.Dispose(); penBlack.Dispose(); fontPnt.Dispose();
                return;
            }

            // Symbol-only mode: every drawable point gets a 2x2 marker and its symbol, and no
            // inscription is drawn.
            if (iParam == -1)
            {

                //------ Without index

                for (int k = 0; k <= kPnt; k++)
                {
                    XYtoWIN(xPnt[k], yPnt[k], scaleWin, xBeg, yBeg, xWin, yWin, out xp, out yp);

                    if (xp != 0 || yp != 0)
                    {
                        gr.FillRectangle(brBlack, xp - 1, yp - 1, 2, 2);

                        kCode1 = 0;

                        // Only a positive code selects a symbol; a zero or negative code leaves
                        // kCode1 at 0, so only the marker is drawn.
                        if (nCode1[k] > 0) kCode1 = nCode1[k];

                        if (kCode1 > 0)
                        {

                            // SelSymbPnt resolves the code. ii = 0 selects a pattern that SignDraw
                            // paints from ixSqu, iySqu and nColor, using jj. ii > 0 selects the
                            // glyph kod_Symb, which DrawText paints with brush index iBrush at
                            // height heiSymbPix.
                            SelSymbPnt(fsymbPnt, kCode1, kSymbPnt, numRec, numbUser,
                                out ii, out widSymbPix, out heiSymbPix, out mySymb, out jj,
                                ixSqu, iySqu, nColor, out kod_Symb, out iBrush);

                            // Moves the anchor to the symbol's top-left corner so the symbol is
                            // centred on the point; for example xp = 100 and widSymbPix = 9 give
                            // xw = 96, since 9 / 2 = 4 in integer division.
                            int xw = xp - widSymbPix / 2;
                            int yw = yp - heiSymbPix / 2;
                            if (ii == 0) SignDraw(e, xw, yw, jj, ixSqu, iySqu, nColor, brCol);

                            if (ii > 0) DrawText(e, kod_Symb, heiSymbPix, xw, yw, iBrush, brCol);
                        }
                    }
                }

                brBlack.Dispose(); penBlack.Dispose(); fontPnt.Dispose();
                return;
            }

            // Modes 0 and above: a larger 3x3 marker plus the symbol, then either the name (mode
            // 0) or the height (mode > 0) at the point's inscription anchor.
            for (int k = 0; k <= kPnt; k++)
            {
                XYtoWIN(xPnt[k], yPnt[k], scaleWin, xBeg, yBeg, xWin, yWin, out xp, out yp);

                if (xp != 0 || yp != 0)
                {
                    // The square spans xp - 2 to xp, so it sits slightly up and left of the exact
                    // pixel rather than centred on it.
                    gr.FillRectangle(brBlack, xp - 2, yp - 2, 3, 3);

                    kCode1 = 0;

                    if (nCode1[k] > 0) kCode1 = nCode1[k];

                    if (kCode1 > 0)
                    {

                        SelSymbPnt(fsymbPnt, kCode1, kSymbPnt, numRec, numbUser,
                            out ii, out widSymbPix, out heiSymbPix, out mySymb, out jj,
                            ixSqu, iySqu, nColor, out kod_Symb, out iBrush);

                        int xw = xp - widSymbPix / 2;
                        int yw = yp - heiSymbPix / 2;
                        if (ii == 0) SignDraw(e, xw, yw, jj, ixSqu, iySqu, nColor, brCol);

                        if (ii > 0) DrawText(e, kod_Symb, heiSymbPix, xw, yw, iBrush, brCol);
                    }

                    if (iParam == 0)
                    {
                        // The label has its own world position in xPntInscr/yPntInscr, converted
                        // separately. xp/yp are overwritten here, so nothing after this line may
                        // rely on the marker's pixel position.
                        XYtoWIN(xPntInscr[k], yPntInscr[k], scaleWin, xBeg, yBeg, xWin, yWin, out xp, out yp);

                        // An undrawable label position skips only the label, because the marker
                        // and symbol are already drawn. The continue also bypasses the height
                        // block, which does not apply in mode 0 anyway.
                        if (xp == 0 && yp == 0) continue;

                        if (kCode1 > 0)
                        {
                            // A horizontal name beside a pattern symbol starts half a symbol width
                            // to the right, with its top level with the symbol's top edge.
                            // Vertical names, and every name beside a text glyph, are drawn
                            // rotated to 270 degrees and shifted 3 px upward.
                            if (iHorVerPnt[k] == 0 && ii == 0)
                                gr.DrawString(namePnt[k], fontPnt, brBlack,
                                    (float)(xp + widSymbPix / 2), (float)(yp - heiSymbPix / 2));

                            if (iHorVerPnt[k] > 0 || ii > 0)
                                RotText(e, namePnt[k], xp, yp - 3, kk, 270, brBlack, 0);
                        }

                        // Without a symbol the label offsets come from the font size kk instead of
                        // the symbol size.
                        if (kCode1 == 0)
                        {
                            if (iHorVerPnt[k] == 0)
                                gr.DrawString(namePnt[k], fontPnt, brBlack,
                                    (float)(xp + kk / 2), (float)(yp - kk + 2));

                            if (iHorVerPnt[k] > 0)
                                RotText(e, namePnt[k], xp, yp - kk / 2, kk, 270, brBlack, 0);
                        }
                    }

                    if (iParam > 0)
                    {
                        // Heights are also placed at the inscription anchor, converted from world
                        // to window like the name's anchor.
                        XYtoWIN(xPntInscr[k], yPntInscr[k], scaleWin, xBeg, yBeg, xWin, yWin, out xp, out yp);
                        if (xp != 0 || yp != 0)
                        {
                            // Formats the height with two decimals in the current culture; for
                            // example 12.3456 becomes "12.35", or "12,35" under a culture that
                            // uses a decimal comma.
                            sZ = string.Format("{0:F2}", zPnt[k]);

                            // A height of exactly 0 is taken as no value and gets no label, with
                            // or without a symbol.
                            if (kCode1 > 0 && zPnt[k] != 0)
                            {
                                if (iHorVerPnt[k] == 0 && ii == 0)
                                    gr.DrawString(sZ, fontPnt, brBlack,
                                        (float)(xp + widSymbPix / 2), (float)(yp - kk + 2));

                                if (iHorVerPnt[k] > 0 || ii > 0)
                                    RotText(e, sZ, xp, yp - 3, kk, 270, brBlack, 0);
                            }

                            if (kCode1 == 0 && zPnt[k] != 0)
                            {
                                if (iHorVerPnt[k] == 0)
                                    gr.DrawString(sZ, fontPnt, brBlack,
                                        (float)(xp + kk / 2), (float)(yp - kk + 2));

                                if (iHorVerPnt[k] > 0)
                                    RotText(e, sZ, xp, yp - kk / 2, kk, 270, brBlack, 0);
                            }
                        }
                    }
                }
            }
            brBlack.Dispose(); penBlack.Dispose(); fontPnt.Dispose();
        }

        //======================================================
        
        public static void SelPoint(int kPnt, double[] xp, double[] yp, double xx, double yy,
            out int indx)
        {
            // Linear search over indices 0..kPnt for the point nearest (xx, yy) by straight-line
            // distance. indx stays -1 in three cases: when kPnt is negative, when the bound check
            // below fails, or when every point lies at least d away.
            indx = -1;

            double a, b, c, d;

            // ms starts at a large value and is passed through doubleArray for both coordinate
            // arrays. If kPnt exceeds the result, a message is shown and the search does not run.
            int ms = 999999;
            doubleArray(xp, ref ms);
            doubleArray(yp, ref ms);
            if (kPnt > ms)
            {
                MessageBox.Show("Index array SelPoint");
                return;
            }

            // Initial search radius: a point at distance 9.9999999e+6 or more is never selected.
            d = 9.9999999e+6;

            for (int k = 0; k <= kPnt; k++)
            {
                a = xp[k] - xx;
                b = yp[k] - yy;

                c = Math.Sqrt(a * a + b * b);

                // The strict comparison keeps the earliest of equally near points; distances 3, 2,
                // 2 for indices 0, 1, 2 give indx = 1.
                if (c < d)
                {
                    indx = k;
                    d = c;
                }
            }
        }

        //===============================================================

        public static void ClipLine(int kp, double[] xp, double[] yp, int k, double[] x, double[] y,
            double rad, double xrd, double yrd,
            out int kl, int[] k1, int[] k2, double[] xl, double[] yl, int[] ind, double[] xr, double[] yr)
        {

            //  kl - count ClipLines

            //  k1,k2,xl,yl - results of calculations
            //   (k1 - index begin of subline,
            //    k2 - index end of subline,
            //    xl - x - coordinates of subline's point ,
            //    yl - y - coordinates of subline's point ,)

            //  ind,xr,yr - work arrays

            //  k = count points of input line
            //  x,y - input points of line

            //  kp - count vertex of map's border
            //  xp,yp - coordinates of map's border

            //  rad - '>0' - only vertices of line inside of border,
            //        other - intersections of line with border


            double xa, ya, xb, yb, xc, yc, xd, yd, xr1, yr1;
            // Works in one of two modes chosen by rad, and packs its results the same way in both.
            // The points of all sublines are stored one after another in xl/yl, and subline n
            // covers xl/yl indices k1[n] to k2[n] inclusive. kl is the index of the last subline,
            // or -1 when there is none.
            int isIn, is_in_1, is_in_2;
            int kxr;
            int ka, kz, kxz;

            // Scratch space for one segment at a time: each crossing's coordinates and its
            // distance from the segment's start vertex. It holds at most 200 crossings per
            // segment.
            double[] xro = new double[200];
            double[] yro = new double[200];
            double[] rrro = new double[200];

            double earth, rk, cosA;

            xr1 = yr1 = xd = yd = 0;

            // kl stays -1 on every early return. kxr is the last used index in xl/yl. ka, kz and
            // kxz are the last indices of, respectively, the current run or crossing list, the
            // subline list and the pending piece, and each is -1 while that list is empty.
            kl = -1;
            kxr = -1;
            ka = -1;

            // ma is passed through doubleArray and intArray for the input line and every output
            // and work array, then lowered by 2. An input line whose last index k exceeds it is
            // rejected with a message.
            int ma = 999999;
            doubleArray(x, ref ma);
            doubleArray(y, ref ma);
            doubleArray(xl, ref ma);
            doubleArray(yl, ref ma);
            doubleArray(xr, ref ma);
            doubleArray(yr, ref ma);

            intArray(ind, ref ma);
            ma -= 2;
            if (k > ma)
            {
                MessageBox.Show("Index array ClipLine");
                kl = -1;
                return;
            }

            // A separate bound for the subline range arrays k1/k2, checked against kz when a new
            // subline is opened.
            ma = 999999;
            intArray(k1, ref ma);
            intArray(k2, ref ma);
            ma -= 2;

            ka = -1;
            kz = -1;

            // Vertex mode: each vertex is tested against the border with in_out, and no crossing
            // points are computed.
            if (rad > 0.0)
            {

                //------------- Point inside / outside of border

                for (int j = 0; j <= k; j++)
                {
                    isIn = in_out(kp, ref xp, ref yp, x[j], y[j]);

                    if (isIn == 0)
                    {
                        // An outside vertex ends the current run. If the run already has at least
                        // one point (ka >= 0), this outside vertex is appended as the run's last
                        // point, so the segment leaving the border is kept whole, and the run
                        // becomes a subline.
                        if (ka >= 0)
                        {
                            ka++;
                            kxr++;
                            xl[kxr] = x[j];
                            yl[kxr] = y[j];

                            kz++;

                            if (kz > ma)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }

                            // Ranges are cumulative: the first subline starts at 0 and each later
                            // one starts right after the previous end. For example, runs with last
                            // indices ka = 3 and then ka = 2 give k1/k2 = 0/3 and 4/6.
                            if (kz == 0)
                            {
                                k1[kz] = 0;
                                k2[kz] = ka;
                            }

                            if (kz > 0)
                            {
                                k1[kz] = k2[kz - 1] + 1;
                                k2[kz] = k1[kz] + ka;
                            }
                        }

                        // Reset so that the next inside vertex starts a new run.
                        ka = -1;
                    }


                    if (isIn > 0)
                    {
                        // A run that begins after the first vertex is prefixed with the preceding
                        // outside vertex, so the segment entering the border is kept whole as
                        // well.
                        if (ka < 0 && j > 0)
                        {
                            ka++;
                            kxr++;
                            xl[kxr] = x[j - 1];
                            yl[kxr] = y[j - 1];
                        }

                        ka++;
                        kxr++;
                        xl[kxr] = x[j];
                        yl[kxr] = y[j];

                    }
                }

                // Closes a run that is still open at the last vertex, provided it has at least two
                // points.
                if (ka > 0)
                {
                    kz++;

                    if (kz > ma)
                    {
                        MessageBox.Show("Index array ClipLine");
                        kl = -1;
                        return;
                    }

                    if (kz == 0)
                    {
                        k1[kz] = 0;
                        k2[kz] = ka;
                    }

                    if (kz > 0)
                    {
                        k1[kz] = k2[kz - 1] + 1;
                        k2[kz] = k1[kz] + ka;
                    }
                }

                ka = -1;

                // The result is the last subline index, or -1 if no run reached two points.
                kl = kz;

                return;
            }


            //------------------------------------------------

            ka = -1;


            // Crossing mode, first pass: every line segment, from vertex jb - 1 to jb, is
            // intersected with every border edge ja. Each hit is recorded in ind/xr/yr, tagged
            // with the segment's end index jb.
            for (int jb = 1; jb <= k; jb++)
            {
                xa = x[jb - 1];
                ya = y[jb - 1];
                xb = x[jb];
                yb = y[jb];

                for (int ja = 1; ja <= kp; ja++)
                {
                    xc = xp[ja - 1];
                    yc = yp[ja - 1];
                    xd = xp[ja];
                    yd = yp[ja];


                    // isIn is passed by reference and is set to 1 before each TwoLine call. A hit
                    // is recorded only when both returned coordinates are non-zero.
                    isIn = 1;
                    TwoLine(xa, ya, xc, yc, xb, yb, xd, yd, out xr1, out yr1, ref isIn);
                    if (xr1 != 0 && yr1 != 0)
                    {
                        ka++;
                        ind[ka] = jb;
                        xr[ka] = xr1;
                        yr[ka] = yr1;
                    }

                }
            }


            // al = -1 : intersection point between segment and border were not detected


            if (ka < 0) //         No intersections!
            {
                // With no crossings, the vertex tests decide the outcome. If all vertices are
                // outside, the method returns with kl = -1. If all are inside, the line is copied
                // unchanged as the single subline 0..k. A mixture falls through to the segment
                // pass below.
                is_in_1 = 0;
                is_in_2 = 0;

                for (int j = 0; j <= k; j++)
                {
                    isIn = in_out(kp, ref xp, ref yp, x[j], y[j]);

                    if (isIn == 0) is_in_1++;
                    if (isIn > 0) is_in_2++;
                }

                //--------------------

                if (is_in_1 > 0 && is_in_2 == 0)  //      Line is outside!! Do-nothing.
                {
                    return;
                }

                if (is_in_1 == 0 && is_in_2 > 0)   //      Line is inside!!
                {
                    kl = 0;
                    k1[0] = 0;
                    k2[0] = k;

                    for (int j = 0; j <= k; j++)
                    {
                        xl[j] = x[j];
                        yl[j] = y[j];
                    }

                    return;
                }

            }


            // Second pass: walks the segments again, cuts each one at its crossings and keeps the
            // pieces whose midpoint lies inside the border. kxz is the last index of the pending
            // piece, which can grow across several segments until an outside piece, or the end of
            // the line, closes it.
            kxz = -1;
            kz = -1;

            for (int jb = 1; jb <= k; jb++)
            {
                xa = x[jb - 1];
                ya = y[jb - 1];
                xb = x[jb];
                yb = y[jb];

                // al becomes the last index of this segment's crossings, or -1 when it has none.
                int al = -1;
                for (int jj = 0; jj <= ka; jj++)
                {
                    if (ind[jj] == jb)
                    {
                        al++;
                        xro[al] = xr[jj];
                        yro[al] = yr[jj];

                        // Distance from the segment's start vertex to the crossing; a start of
                        // (0,0) and a crossing at (3,4) give 5.
                        earth = xr[jj] - xa;
                        rk = yr[jj] - ya;
                        cosA = Math.Sqrt(earth * earth + rk * rk);
                        rrro[al] = cosA;
                    }
                }

                // With two or more crossings, the crossings and their distances are handed to
                // OrderPnt. The piece logic below takes consecutive xro/yro entries as consecutive
                // cut points along the segment.
                if (al > 0) OrderPnt(al, ref xro, ref yro, ref rrro);


                // The inside/outside results for the two endpoints select one of the four cases
                // below.
                is_in_1 = in_out(kp, ref xp, ref yp, xa, ya);
                is_in_2 = in_out(kp, ref xp, ref yp, xb, yb);


                //--------------------------------

                if (is_in_1 > 0 && is_in_2 > 0)    // Both points are inside
                {
                    // al <= 0 treats a single crossing like no crossing at all: both endpoints are
                    // appended to the pending piece, which is then closed as a subline.
                    if (al <= 0)
                    {
                        kxz++;
                        kxr++;
                        xl[kxr] = xa;
                        yl[kxr] = ya;
                        kxz++;
                        kxr++;
                        xl[kxr] = xb;
                        yl[kxr] = yb;

                        kz++;

                        if (kz > ma)
                        {
                            MessageBox.Show("Index array ClipLine");
                            kl = -1;
                            return;
                        }

                        if (kz == 0)
                        {
                            k1[kz] = 0;
                            k2[kz] = kxz;
                        }

                        if (kz > 0)
                        {
                            k1[kz] = k2[kz - 1] + 1;
                            k2[kz] = k1[kz] + kxz;
                        }

                        kxz = -1;
                    }

                    // Pieces are tested by their midpoints. j = 0 covers start to first crossing,
                    // 0 < j < al covers crossing j - 1 to crossing j, and j = al covers last
                    // crossing to end. For example, crossings at x = 2 and 5 on a segment from x =
                    // 0 to 8 (al = 1) give midpoints 1 and 6.5.
                    if (al > 0)
                    {
                        for (int j = 0; j <= al; j++)
                        {
                            if (j == 0)
                            {
                                xd = 0.5 * (xa + xro[j]);
                                yd = 0.5 * (ya + yro[j]);
                            }


                            if (j > 0 && j < al)
                            {
                                xd = 0.5 * (xro[j - 1] + xro[j]);
                                yd = 0.5 * (yro[j - 1] + yro[j]);
                            }

                            if (j == al)
                            {
                                xd = 0.5 * (xro[j] + xb);
                                yd = 0.5 * (yro[j] + yb);
                            }


                            isIn = in_out(kp, ref xp, ref yp, xd, yd);

                            // An inside piece contributes both of its end points to the pending
                            // piece, which stays open so that adjacent inside pieces join into one
                            // subline.
                            if (isIn > 0)
                            {

                                if (j == 0)
                                {
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xa;
                                    yl[kxr] = ya;
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j];
                                    yl[kxr] = yro[j];
                                }

                                if (j > 0 && j < al)
                                {
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j - 1];
                                    yl[kxr] = yro[j - 1];
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j];
                                    yl[kxr] = yro[j];
                                }

                                if (j == al)
                                {
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j];
                                    yl[kxr] = yro[j];
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xb;
                                    yl[kxr] = yb;
                                }
                            }


                            // An outside piece closes the pending piece as a subline if it has at
                            // least two points, and then starts a new one.
                            if (isIn == 0)
                            {
                                if (kxz > 0)
                                {
                                    kz++;

                                    if (kz > ma)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kz == 0)
                                    {
                                        k1[kz] = 0;
                                        k2[kz] = kxz;
                                    }


                                    if (kz > 0)
                                    {
                                        k1[kz] = k2[kz - 1] + 1;
                                        k2[kz] = k1[kz] + kxz;
                                    }
                                }

                                kxz = -1;
                            }

                        }
                    }
                }



                // Start inside, end outside.
                if (is_in_1 > 0 && is_in_2 == 0) //   Beginning point is inside; end point - is outside
                {
                    // No crossing was recorded for this segment: the pending piece counter is
                    // reset and the segment contributes nothing.
                    if (al < 0)
                    {
                        kxz = -1;
                        continue;
                    }

                    // One crossing: the part from the start to the crossing is kept when its
                    // midpoint tests inside, and it is closed at once as its own subline.
                    if (al == 0)
                    {
                        xd = 0.5 * (xa + xro[0]);
                        yd = 0.5 * (ya + yro[0]);
                        isIn = in_out(kp, ref xp, ref yp, xd, yd);

                        if (isIn > 0)
                        {
                            kxz++;
                            kxr++;
                            xl[kxr] = xa;
                            yl[kxr] = ya;
                            kxz++;
                            kxr++;
                            xl[kxr] = xro[0];
                            yl[kxr] = yro[0];

                            kz++;

                            if (kz > ma)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }

                            if (kz == 0)
                            {
                                k1[kz] = 0;
                                k2[kz] = kxz;
                            }

                            if (kz > 0)
                            {
                                k1[kz] = k2[kz - 1] + 1;
                                k2[kz] = k1[kz] + kxz;
                            }

                            kxz = -1;
                        }
                    }

                    // j = 0 tests start to first crossing, and j > 0 tests crossing j - 1 to
                    // crossing j. The part after the last crossing leads to the outside end and is
                    // never tested. Each inside piece is closed at once as its own subline.
                    if (al > 0)
                    {
                        for (int j = 0; j <= al; j++)
                        {
                            if (j == 0)
                            {
                                xd = 0.5 * (xa + xro[j]);
                                yd = 0.5 * (ya + yro[j]);
                            }


                            if (j > 0 && j <= al)
                            {
                                xd = 0.5 * (xro[j - 1] + xro[j]);
                                yd = 0.5 * (yro[j - 1] + yro[j]);
                            }


                            isIn = in_out(kp, ref xp, ref yp, xd, yd);

                            if (isIn > 0)
                            {
                                if (j == 0)
                                {
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xa;
                                    yl[kxr] = ya;
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j];
                                    yl[kxr] = yro[j];

                                    kz++;

                                    if (kz == 0)
                                    {
                                        k1[kz] = 0;
                                        k2[kz] = kxz;
                                    }

                                    if (kz > 0)
                                    {
                                        k1[kz] = k2[kz - 1] + 1;
                                        k2[kz] = k1[kz] + kxz;
                                    }

                                    kxz = -1;
                                }

                                if (j > 0 && j <= al)
                                {
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j - 1];
                                    yl[kxr] = yro[j - 1];
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j];
                                    yl[kxr] = yro[j];

                                    kz++;

                                    if (kz > ma)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kz == 0)
                                    {
                                        k1[kz] = 0;
                                        k2[kz] = kxz;
                                    }

                                    if (kz > 0)
                                    {
                                        k1[kz] = k2[kz - 1] + 1;
                                        k2[kz] = k1[kz] + kxz;
                                    }

                                    kxz = -1;
                                }
                            }


                        }
                    }
                }


                // Start outside, end inside.
                if (is_in_1 == 0 && is_in_2 > 0) //   Beginning point is outside; end point - is inside
                {
                    if (al < 0)
                    {
                        kxz = -1;
                        continue;
                    }


                    if (al == 0)
                    {
                        xd = 0.5 * (xro[0] + xb);
                        yd = 0.5 * (yro[0] + yb);
                        isIn = in_out(kp, ref xp, ref yp, xd, yd);

                        // In this branch any non-zero in_out result counts as inside.
                        if (isIn != 0)
                        {
                            kxz++;
                            kxr++;
                            xl[kxr] = xro[0];
                            yl[kxr] = yro[0];
                            kxz++;
                            kxr++;
                            xl[kxr] = xb;
                            yl[kxr] = yb;

                            kz++;

                            if (kz > ma)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }

                            if (kz == 0)
                            {
                                k1[kz] = 0;
                                k2[kz] = kxz;
                            }

                            if (kz > 0)
                            {
                                k1[kz] = k2[kz - 1] + 1;
                                k2[kz] = k1[kz] + kxz;
                            }

                            kxz = -1;
                        }
                    }

                    // The loop starts at 1 because the piece before the first crossing begins
                    // outside. For 0 < j < al it tests crossing j - 1 to crossing j, and for j =
                    // al it tests the last crossing to the inside end. Each kept piece becomes its
                    // own subline.
                    if (al > 0)
                    {
                        for (int j = 1; j <= al; j++)
                        {
                            if (j > 0 && j < al)
                            {
                                xd = 0.5 * (xro[j - 1] + xro[j]);
                                yd = 0.5 * (yro[j - 1] + yro[j]);
                            }

                            if (j == al)
                            {
                                xd = 0.5 * (xro[j] + xb);
                                yd = 0.5 * (yro[j] + yb);
                            }


                            isIn = in_out(kp, ref xp, ref yp, xd, yd);

                            if (isIn > 0)
                            {

                                if (j > 0 && j < al)
                                {
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j - 1];
                                    yl[kxr] = yro[j - 1];
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j];
                                    yl[kxr] = yro[j];

                                    kz++;

                                    if (kz > ma)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kz == 0)
                                    {
                                        k1[kz] = 0;
                                        k2[kz] = kxz;
                                    }
                                    if (kz > 0)
                                    {
                                        k1[kz] = k2[kz - 1] + 1;
                                        k2[kz] = k1[kz] + kxz;
                                    }

                                    kxz = -1;
                                }

                                if (j == al)
                                {
                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xro[j];
                                    yl[kxr] = yro[j];

                                    kxz++;
                                    kxr++;
                                    xl[kxr] = xb;
                                    yl[kxr] = yb;

                                    kz++;

                                    if (kz > ma)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kz == 0)
                                    {
                                        k1[kz] = 0;
                                        k2[kz] = kxz;
                                    }

                                    if (kz > 0)
                                    {
                                        k1[kz] = k2[kz - 1] + 1;
                                        k2[kz] = k1[kz] + kxz;
                                    }

                                    kxz = -1;
                                }

                            }


                        }
                    }
                }


                //=============================================================================

                if (is_in_1 == 0 && is_in_2 == 0 && al > 0 && al > 0)
                {

                    // Both ends outside with two or more crossings: only the pieces between
                    // consecutive crossings can lie inside. Each one whose midpoint tests inside
                    // becomes a two-point subline, while a single crossing yields nothing.
                    for (int j = 1; j <= al; j++)
                    {
                        xd = 0.5 * (xro[j - 1] + xro[j]);
                        yd = 0.5 * (yro[j - 1] + yro[j]);

                        isIn = in_out(kp, ref xp, ref yp, xd, yd);

                        if (isIn > 0)
                        {
                            kxz++;
                            kxr++;
                            xl[kxr] = xro[j - 1];
                            yl[kxr] = yro[j - 1];
                            kxz++;
                            kxr++;
                            xl[kxr] = xro[j];
                            yl[kxr] = yro[j];

                            kz++;

                            if (kz > ma)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }

                            if (kz == 0)
                            {
                                k1[kz] = 0;
                                k2[kz] = kxz;
                            }

                            if (kz > 0)
                            {
                                k1[kz] = k2[kz - 1] + 1;
                                k2[kz] = k1[kz] + kxz;
                            }

                            kxz = -1;
                        }
                    }

                }

            }

            // Closes a piece still pending after the last segment, for example one built from
            // inside pieces of a both-inside segment with several crossings.
            if (kxz > 0)
            {
                kz++;

                if (kz > ma)
                {
                    MessageBox.Show("Index array ClipLine");
                    kl = -1;
                    return;
                }

                if (kz == 0)
                {
                    k1[kz] = 0;
                    k2[kz] = kxz;
                }

                if (kz > 0)
                {
                    k1[kz] = k2[kz - 1] + 1;
                    k2[kz] = k1[kz] + kxz;
                }

            }

            // Last subline index, or -1 if no piece was kept.
            kl = kz;

        }

        //=========================================

        public static int RadGrad(double rdn)
        {
            // Converts radians to degrees truncated toward zero. The magnitude times 10800 / pi,
            // which is sixty times the angle in degrees, is rounded to an integer. The sign is
            // then restored, and integer division by 60 drops the remainder. rdn = 1.0 gives a ≈
            // 3437.75, rG = 3438 and 3438 / 60 = 57, while rdn = -1.0 gives -57.
            int rG;
            int iSign;
            double pi, a, d;

            int bl = 0;

            // NaN input shows a message and returns 0.
            if (double.IsNaN(rdn))
            {
                MessageBox.Show("Data's problem RadGrad");
                return bl;
            }

            // A seven-decimal value of pi is used in place of Math.PI.
            pi = 3.1415926;

            iSign = 1;

            if (rdn < 0) iSign = -1;

            a = Math.Abs(rdn) * 10800 / pi;

            // Convert.ToInt32 rounds to the nearest integer, taking halves to even. It throws
            // OverflowException once a exceeds int.MaxValue, that is for |rdn| above roughly
            // 6.2e5.
            rG = Convert.ToInt32(a);

            d = a - rG * 1;

            if (d > 0.5) rG++;

            // (iSign * rG) / 60 is integer division, which truncates toward zero for both signs,
            // so -3438 / 60 gives -57, not -58.
            bl = iSign * rG / 60;

            return bl;

        }

        //========================================

        public static void RotTextPrevPrint(System.Drawing.Printing.PrintPageEventArgs e,
            string tText, int x, int y, int hText, int angle, SolidBrush iColor, int iParam)
        {
            //  iParam = 0 - LeftCenter
            //           1 - CenterCenter
            //           2 - No Stringformat

            Graphics gr = e.Graphics;
            // Draws text rotated about (x, y) on a print page. It moves the Graphics origin to
            // that point, rotates, draws at (0, 0), then undoes both steps in reverse order so
            // later drawing on the page is unaffected. The rendering hint set here is not restored
            // and stays in effect for the rest of the page.
            gr.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            // The font size is hText - 1 points, so hText must be above 1; the Font constructor
            // rejects sizes of 0 or less.
            System.Drawing.Font sFont = new System.Drawing.Font("Verdana", hText - 1, System.Drawing.FontStyle.Regular);
            System.Drawing.Point p = new System.Drawing.Point(x, y);

            // Angles in the upside-down range are turned by 180 degrees so the text stays
            // readable. 91..179 become 271..359, 180..269 become 0..89, and other angles are kept;
            // for example 100 becomes 280 and 200 becomes 20.
            if (angle > 90 && angle < 180) angle += 180;
            if (angle >= 180 && angle < 270) angle -= 180;

            // Translating before rotating makes the rotation pivot at (x, y) instead of at the
            // page origin.
            gr.TranslateTransform(p.X, p.Y);
            gr.RotateTransform(angle);

            // Mode 2 draws nothing; the transforms are still applied and undone.
            if (iParam < 2)
            {
                StringFormat sFormat = new StringFormat(StringFormatFlags.NoClip);
                if (iParam == 0) sFormat.Alignment = StringAlignment.Near;
                if (iParam == 1) sFormat.Alignment = StringAlignment.Center;
                // Text is centred vertically on the anchor line, and NoClip lets it run past the
                // layout point without being cut.
                sFormat.LineAlignment = StringAlignment.Center;

                gr.DrawString(tText, sFont, iColor, 0, 0, sFormat);
                sFormat.Dispose();
            }

            // Undoes the rotation first and then the translation, the reverse of the order in
            // which they were applied.
            gr.RotateTransform(-angle);
            gr.TranslateTransform(-p.X, -p.Y);
            sFont.Dispose();
        }

        //========================== Print Points =========================

        public static void Print_Points(System.Drawing.Printing.PrintPageEventArgs e,
            string fsymbPnt, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner, int kPnt,
            string[] pName, double[] xPnt, double[] yPnt, double[] zPnt,
            int iParam, double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt,
            int[] nCode1, int[] nCode2, int kSymbPnt, int[] numRec, int[] numbUser, int[] ixSqu, int[] iySqu, int[] nColor,
            int xPageBeg, int yPageBeg,
            SolidBrush[] brCol, Pen[] pnCol, int iBlack)
        {
            //  '-1'/'-2' - without text of opis,
            //  '0' - text of opis
            //  '>0' - value of z.

            string mySymb = "";

            // Prints the points that fall inside the map frame. Each world position is taken
            // relative to frame corner 2 and scaled by the map scale and by sPixInch into page
            // pixels from (xPageBeg, yPageBeg). It is then drawn as a 3x3 marker, a symbol and
            // optionally a name or height. iBlack = 0 forces black symbols; otherwise pattern
            // cells use their brCol colours.
            double xpl, ypl, kM;
            int kSymbSize, ii;

            int kMap = -1;

            // Frame polygon for in_out, filled from corners 1..5 into indices 0..4, so
            // xCorner/yCorner must reach index 5, which the check below enforces.
            double[] xMap = new double[10];
            double[] yMap = new double[10];

            int kCode1 = 0;
            int kSkSp = 0;
            int kBlack = 0;

            int kWid, kHei, kBrush;

            string kod_Symb="";

            int nx, ny, jSkSp;
            ii = kSymbSize = kWid = 0;

            int ma = 999999;
            doubleArray(xCorner, ref ma);
            doubleArray(yCorner, ref ma);
            if (ma < 5)
            {
                MessageBox.Show("Index array Points_PrevPrint");
                return;
            }

            ma = 999999;
            stringArray(pName, ref ma);
            doubleArray(xPnt, ref ma);
            doubleArray(yPnt, ref ma);
            doubleArray(zPnt, ref ma);
            doubleArray(xPntInscr, ref ma);
            doubleArray(yPntInscr, ref ma);
            intArray(iHorVerPnt, ref ma);
            // kPnt must not exceed the bound left after passing every per-point array through the
            // check helpers.
            if (kPnt > ma)
            {
                MessageBox.Show("Index array Points_PrevPrint");
                return;
            }

            SolidBrush brBlack = new SolidBrush(Color.Black);
            SolidBrush brBlack1 = new SolidBrush(Color.Black);

            // kM is a hundredth of the map scale; iScaleMap = 500 gives kM = 5.
            kM = 0.01 * iScaleMap;

            // Horizontal labels use Arial 8, while vertical ones go through RotTextPrevPrint,
            // which uses Verdana one point smaller.
            kHei = 8;
            System.Drawing.Font kFont = new System.Drawing.Font("Arial", kHei, System.Drawing.FontStyle.Regular);

            // kMap ends at 4 and is passed to in_out as the frame's last vertex index.
            for (int k = 1; k <= 5; k++)
            {
                kMap++;
                xMap[kMap] = xCorner[k];
                yMap[kMap] = yCorner[k];
            }

            for (int k = 0; k <= kPnt; k++)
            {
                // Points whose in_out result is 0 or less are skipped entirely, labels included.
                kBlack = in_out(kMap, ref xMap, ref yMap, xPnt[k], yPnt[k]);

                if (kBlack > 0)
                {
                    xpl = xPnt[k] - xCorner[2];
                    ypl = yPnt[k] - yCorner[2];

                    // Page offset in pixels: xpl = 100, kM = 5 and sPixInch = 4 give 10 * 100 / 5
                    // / 4 = 50. Convert.ToInt32 rounds to the nearest integer, taking halves to
                    // even.
                    nx = Convert.ToInt32(10 * xpl / kM / sPixInch);
                    ny = Convert.ToInt32(10 * ypl / kM / sPixInch);

                    int xp = xPageBeg + nx;
                    // y is subtracted, so a larger world y lands higher on the page.
                    int yp = yPageBeg - ny;

                    e.Graphics.FillRectangle(brBlack, xp - 1, yp - 1, 3, 3);

                    kCode1 = 0;

                    if (nCode1[k] > 0) kCode1 = nCode1[k];

                    if (kCode1 > 0)
                    {
                        SelSymbPnt(fsymbPnt, kCode1, kSymbPnt, numRec, numbUser,
                            out ii, out kWid, out kSymbSize, out mySymb, out jSkSp,
                            ixSqu, iySqu, nColor, out kod_Symb, out kBrush);

                        if (ii == 0)
                        {
                           // A pattern symbol first covers the black marker with a white 3x3
                           // square. It then sets one pixel per pattern cell, for indices 1 up to
                           // jSkSp - 1.
                           System.Drawing.SolidBrush brWhite = new SolidBrush(Color.White);

                            e.Graphics.FillRectangle(brWhite, xp - 1, yp - 1, 3, 3);
                            brWhite.Dispose();

                            for (int jj = 1; jj < jSkSp; jj++)
                            {
                                // Each cell is offset from the point so the pattern is centred on
                                // it; xp = 200, ixSqu = 3 and kWid = 8 give jp = 199.
                                int jp = xp + ixSqu[jj] - kWid / 2;
                                int jm = yp + iySqu[jj] - kSymbSize / 2;

                                if (iBlack > 0)
                                {
                                    // The cell's colour index nColor[jj] selects its brush from
                                    // brCol.
                                    kSkSp = nColor[jj];
                                    System.Drawing.SolidBrush brSkSp = brCol[kSkSp];
                                    e.Graphics.FillRectangle(brSkSp, jp, jm, 1, 1);
                                }

                                if (iBlack == 0)
                                {
                                    e.Graphics.FillRectangle(brBlack, jp, jm, 1, 1);
                                }
                            }
                        }

                        if (ii > 0)
                        {
                            // In black-only printing, brush index 1 is passed in place of the one
                            // SelSymbPnt chose.
                            if (iBlack == 0) kBrush = 1;

                            // Text glyphs are anchored a full symbol width left of the point, at
                            // the point's own y.
                            Print_DrawText(e, kod_Symb, kSymbSize, xp - kWid, yp, kBrush, brCol);
                        }
                    }

                    if (iParam == 0)
                    {
                        // Names use the inscription anchor, converted like the point itself; xp/yp
                        // are overwritten here.
                        xpl = xPntInscr[k] - xCorner[2];
                        ypl = yPntInscr[k] - yCorner[2];

                        nx = Convert.ToInt32(10 * xpl / kM / sPixInch);
                        ny = Convert.ToInt32(10 * ypl / kM / sPixInch);

                        xp = xPageBeg + nx;
                        yp = yPageBeg - ny;

                        if (kCode1 > 0)
                        {
                            // A horizontal name sits half a symbol width right of the anchor and
                            // half the font height above it.
                            if (iHorVerPnt[k] == 0)
                                e.Graphics.DrawString(pName[k], kFont, brBlack,
                                    (float)(xp + kWid / 2), (float)(yp - kHei / 2));

                            // Vertical names are rotated to 270 degrees with left-centre
                            // alignment.
                            if (iHorVerPnt[k] > 0)
                                RotTextPrevPrint(e, pName[k], xp, yp, kHei, 270, brBlack1, 0);
                        }

                        if (kCode1 == 0)
                        {
                            // Without a symbol, the horizontal offset is a quarter of the font
                            // height (8 / 4 = 2 px) and the text is raised by kHei - 2 = 6 px.
                            if (iHorVerPnt[k] == 0)
                                e.Graphics.DrawString(pName[k], kFont, brBlack,
                                    (float)(xp + kHei / 4), (float)(yp - kHei + 2));

                            if (iHorVerPnt[k] > 0)
                                RotTextPrevPrint(e, pName[k], xp, yp, kHei, 270, brBlack1, 0);
                        }
                    }

                    if (iParam > 0)
                    {
                        // Heights are placed relative to the point's own page position, since the
                        // inscription anchor is converted only in the name branch. Unlike the
                        // window drawing, a height of 0 is printed as "0.00", formatted in the
                        // current culture.
                        string kU = string.Format("{0:F2}", zPnt[k]);

                        if (kCode1 > 0)
                        {
                            if (iHorVerPnt[k] == 0)
                                e.Graphics.DrawString(kU, kFont, brBlack,
                                    (float)(xp + kWid / 2), (float)(yp - kHei + 2));

                            if (iHorVerPnt[k] > 0)
                                RotTextPrevPrint(e, kU, xp, yp, kHei, 270, brBlack1, 0);
                        }

                        if (kCode1 == 0)
                        {
                            if (iHorVerPnt[k] == 0)
                                e.Graphics.DrawString(kU, kFont, brBlack,
                                    (float)(xp + kHei / 4), (float)(yp - kHei + 2));

                            if (iHorVerPnt[k] > 0)
                                RotTextPrevPrint(e, kU, xp, yp, kHei, 270, brBlack1, 0);
                        }
                    }
                }
            }
            brBlack.Dispose();
            brBlack1.Dispose();
            kFont.Dispose();
        }
    }
}
