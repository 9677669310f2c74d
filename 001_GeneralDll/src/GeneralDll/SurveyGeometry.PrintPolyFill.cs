/*
 * Fills a survey polygon on a printed page with a repeated mark pattern and then places a label or
 * symbol inside it. Both methods work the same way. They find the polygon's bounding box, walk a
 * staggered grid over it, and test a few sample points around each grid cell with in_out. A mark
 * is drawn only when every sample point lies inside the xg/yg polygon and inside the polygon being
 * filled, and no sample point falls inside any of the vegetation items listed through ki1/ki2.
 * Print_PolyFill picks hatch-like marks by pattern code. Print_PolyItem repeats a symbol drawn by
 * the Print_X, Print_Maple, Print_Pine or Print_Bush helpers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Printing;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Draws the pattern for nCode with jCol/iCol and, in the same pass, the pattern for nBas
        /// with jBasItm/iBasItm. The pattern blocks are independent, so two different codes give
        /// two overlaid patterns. Equal codes draw both colours at each grid cell, with the nBas
        /// mark on top. Polygons are passed as a last vertex index plus coordinate arrays (kpn for
        /// xpn/ypn, kg for xg/yg). Vegetation items are numbered 1..ki in ki1/ki2, and xa/ya are
        /// scratch arrays that are overwritten. ih sets the grid spacing and must be positive,
        /// because a zero or negative ih never advances the row and column counters.
        /// </summary>
        public static void Print_PolyFill(PrintPageEventArgs e, int kpn, double[] xpn, double[] 
                                          ypn, int nit, int ixLab, int iyLab, string scr, int iHor,
                                          int ki, int[] ki1, int[] ki2, double[] xi, double[]yi,
                                          int nCode, int nBas, SolidBrush iCol, Pen jCol, SolidBrush
                                          iBasCol, Pen jBasCol, SolidBrush iBasItm, Pen jBasItm, 
                                          int numBas, int ih, double[] xa, double[] ya, 
                                          int kg, double[] xg, double[] yg) {
            Graphics g = e.Graphics;
            int i, j, k, l, ik, jval, ig1, ig2, m, n, kj;
            double xgmin, ygmax, xgmax, ygmin, x, y, xv, yv;
            // Sample point buffers are 1-based: index 0 is never used, and at most six entries
            // (zig-zag) are filled per grid cell.
            double[] xb = new double[9]; double[] yb = new double[9];
            // compute limits of domain
            xgmin = 9.9999999E+6; ygmin = 9.9999999E+6;
            // The starting sentinels mean coordinates are expected to lie within about ±9,999,999.
            // If kpn is negative the loop below is skipped and the bounds keep these sentinels.
            xgmax = -9.9999999E+6; ygmax = -9.9999999E+6;
            // Runs to kpn inclusive, because kpn is the index of the last vertex, not the vertex
            // count.
            for (k = 0; k <= kpn; k++) {
                if (xpn[k] < xgmin) { xgmin = xpn[k]; }
                if (xpn[k] > xgmax) { xgmax = xpn[k]; }
                if (ypn[k] < ygmin) { ygmin = ypn[k]; }
                if (ypn[k] > ygmax) { ygmax = ypn[k]; }
            }
            // filled dot pattern
            if (nCode == 4 || nBas == 4) {
                // l alternates between rows so that every other row is shifted sideways by ih/2,
                // giving a brick-like stagger instead of a square grid.
                l = 1; j = 0;
                m = System.Convert.ToInt32(ygmin);
                do {
                    // Row pitch is ih + ih/4 in integer arithmetic. For ih = 8 that is 10, so with
                    // ygmin = 50 the first row is at m = 60. The first row already sits one pitch
                    // inside the box.
                    m = m + ih + ih / 4;
                    yb[1] = System.Convert.ToDouble(m);
                    yb[2] = System.Convert.ToDouble(m - (ih / 3));
                    yb[3] = System.Convert.ToDouble(m);
                    yb[4] = System.Convert.ToDouble(m + (ih / 3));
                    yv = System.Convert.ToDouble(m);
                    // The first row toggles l to 2. For ih = 8 and xgmin = 100 that gives j = 96,
                    // so the first dot is at 106. The next row gets l = 1, j = 92, first dot at
                    // 102, which is the 4-unit stagger.
                    if (l == 1) { l = 2; } else { l = 1; }
                    if (l == 1) { j = (System.Convert.ToInt32(xgmin)) - ih; }
                    if (l == 2) { j = (System.Convert.ToInt32(xgmin)) - (ih / 2); }
                    // A do-while runs at least once per row, and the columns stop only after a
                    // column has reached or passed xgmax. The same holds for rows against ygmax,
                    // so the grid can overrun the box by one pitch on each axis. The polygon tests
                    // below reject those cells.
                    do {
                        j = j + ih + ih / 4;
                        // The four sample points form a diamond of radius ih/3 around (j, m):
                        // left, top, right, bottom. For ih = 8 and (106, 60) they are (104,60),
                        // (106,58), (108,60) and (106,62).
                        xb[1] = System.Convert.ToDouble(j - (ih / 3));
                        xb[2] = System.Convert.ToDouble(j);
                        xb[3] = System.Convert.ToDouble(j + (ih / 3));
                        xb[4] = System.Convert.ToDouble(j);
                        xv = System.Convert.ToDouble(j);
                        // check point in domain
                        ik = 0;
                        // A zero result from in_out rejects the point. The loop breaks at the
                        // first rejected point, so ik stays non-zero only if all four points pass.
                        for (k = 1; k <= 4; k++) {
                            ik = in_out(kg, ref xg, ref yg, xb[k], yb[k]);
                            if (ik == 0) { break; }
                        }
                        if (ik != 0) {
                            ik = 0;
                            for (k = 1; k <= 4; k++) {
                                // The same all-points test against the polygon being filled, run
                                // only after the xg/yg test has passed.
                                ik = in_out(kpn, ref xpn, ref ypn, xb[k], yb[k]);
                                if (ik == 0) { break; }
                            }
                            if (ik != 0) {
                                // check point outside of all vegetation items
                                jval = 0;
                                // Each vegetation item's vertices xi/yi[ki1[k]..ki2[k]] are copied
                                // to the start of xa/ya. After the copy i equals ki2[k] - ki1[k],
                                // the last vertex index that in_out expects. xa/ya must hold at
                                // least that many entries plus one.
                                if (ki > 0) {
                                    for (k = 1; k <= ki; k++) {
                                        ig1 = ki1[k];
                                        ig2 = ki2[k];
                                        i = -1;
                                        for (n = ig1; n <= ig2; n++) {
                                            i++;
                                            xa[i] = xi[n];
                                            ya[i] = yi[n];
                                        }
                                        // check if any screen corners in item k                                  
                                        ik = 0;
                                        for (n = 1; n <= 4; n++) {
                                            ik = in_out(kg, ref xg, ref yg, xb[n], yb[n]);
                                            if (ik == 0) { break; }
                                        }
                                        if (ik != 0) {
                                            for (n = 1; n <= 4; n++) {
                                                // Unlike the earlier tests, any single point with a
                                                // positive result is enough. The first point found
                                                // inside an item ends both this loop and the item
                                                // loop, leaving jval positive so the mark is
                                                // skipped.
                                                jval = in_out(i, ref xa, ref ya, xb[n], yb[n]);
                                                if (jval > 0) { break; }
                                            }
                                            if (jval > 0) { break; }
                                        }
                                    }
                                }
                                // Reached with jval = 0 when ki is 0 or no sample point fell
                                // inside an item. The nCode and nBas checks are separate, so
                                // either or both marks are drawn here.
                                if (jval <= 0) {
                                    if (nCode == 4) {
                                        // FillEllipse takes a top-left corner, so the 3×3 dot sits
                                        // at (j, m) to (j+3, m+3) rather than centred on the grid
                                        // point.
                                        g.FillEllipse(iCol, j, m, 3, 3);
                                    }
                                    if (nBas == 4) {
                                        g.FillEllipse(iBasItm, j, m, 3, 3);
                                    }
                                }
                            }
                        }

                    } while (xv < xgmax);
                } while (yv < ygmax);
            }
            // horizontal line pattern
            if (nCode == 5 || nBas == 5) {
                // Same grid and stagger as the dot pattern, but only two sample points: (j, m -
                // ih/2) and (j, m + ih/2), which are the two ends of the stroke.
                l = 1; j = 0;
                m = System.Convert.ToInt32(ygmin);
                do {
                    m = m + ih + ih / 4;
                    yb[1] = System.Convert.ToDouble(m - (ih / 2));
                    yb[2] = System.Convert.ToDouble(m + (ih / 2));
                    yv = System.Convert.ToDouble(m);
                    if (l == 1) { l = 2; } else { l = 1; }
                    if (l == 1) { j = (System.Convert.ToInt32(xgmin)) - ih; }
                    if (l == 2) { j = (System.Convert.ToInt32(xgmin)) - (ih / 2); }
                    do {
                        j = j + ih + ih / 4;
                        xb[1] = System.Convert.ToDouble(j);
                        xb[2] = System.Convert.ToDouble(j);
                        xv = System.Convert.ToDouble(j);
                        // check point in domain
                        ik = 0;
                        for (k = 1; k <= 2; k++) {
                            ik = in_out(kg, ref xg, ref yg, xb[k], yb[k]);
                            if (ik == 0) { break; }
                        }
                        if (ik != 0) {
                            ik = 0;
                            for (k = 1; k <= 2; k++) {
                                ik = in_out(kpn, ref xpn, ref ypn, xb[k], yb[k]);
                                if (ik == 0) { break; }
                            }
                            if (ik != 0) {
                                // check point outside of all vegetation items
                                jval = 0;
                                if (ki > 0) {
                                    for (k = 1; k <= ki; k++) {
                                        ig1 = ki1[k];
                                        ig2 = ki2[k];
                                        i = -1;
                                        for (n = ig1; n <= ig2; n++) {
                                            i++;
                                            xa[i] = xi[n];
                                            ya[i] = yi[n];
                                        }
                                        // check if any screen corners in item k
                                        ik = 0;
                                        for (n = 1; n <= 2; n++) {
                                            ik = in_out(kg, ref xg, ref yg, xb[n], yb[n]);
                                            if (ik == 0) { break; }
                                        }
                                        if (ik != 0) {
                                            for (n = 1; n <= 2; n++) {
                                                jval = in_out(i, ref xa, ref ya, xb[n], yb[n]);
                                                if (jval > 0) { break; }
                                            }
                                            if (jval > 0) { break; }
                                        }
                                    }
                                }
                                if (jval <= 0) {
                                    // The stroke stays at x = j and is pulled 2 units in from each
                                    // sample point. For ih = 8 and m = 60 it runs from (j, 58) to
                                    // (j, 62).
                                    ig1 = System.Convert.ToInt32(xb[1]);
                                    ig2 = (System.Convert.ToInt32(yb[1])) + 2;
                                    i = System.Convert.ToInt32(xb[2]);
                                    n = (System.Convert.ToInt32(yb[2])) - 2;
                                    if (nCode == 5) {
                                        g.DrawLine(jCol, ig1, ig2, i, n);
                                    }
                                    if (nBas == 5) {
                                        g.DrawLine(jBasItm, ig1, ig2, i, n);
                                    }
                                }
                            }
                        }
                    } while (xv < xgmax);
                } while (yv < ygmax);
            }
            // vertical line pattern
            if (nCode == 6 || nBas == 6) {
                // Same grid as above. Here the two sample points share y = m and lie at x = j ±
                // ih/2.
                l = 1; j = 0;
                m = System.Convert.ToInt32(ygmin);
                do {
                    m = m + ih + ih / 4;
                    yb[1] = System.Convert.ToDouble(m);
                    yb[2] = System.Convert.ToDouble(m);
                    yv = System.Convert.ToDouble(m);
                    if (l == 1) { l = 2; } else { l = 1; }
                    if (l == 1) { j = (System.Convert.ToInt32(xgmin)) - ih; }
                    if (l == 2) { j = (System.Convert.ToInt32(xgmin)) - (ih / 2); }
                    do {
                        j = j + ih + ih / 4;
                        xb[1] = System.Convert.ToDouble(j - (ih / 2));
                        xb[2] = System.Convert.ToDouble(j + (ih / 2));
                        xv = System.Convert.ToDouble(j);
                        // check point in domain
                        ik = 0;
                        for (k = 1; k <= 2; k++) {
                            ik = in_out(kg, ref xg, ref yg, xb[k], yb[k]);
                            if (ik == 0) { break; }
                        }
                        if (ik != 0) {
                            ik = 0;
                            for (k = 1; k <= 2; k++) {
                                ik = in_out(kpn, ref xpn, ref ypn, xb[k], yb[k]);
                                if (ik == 0) { break; }
                            }
                            if (ik != 0) {
                                // check point outside of all vegetation items
                                jval = 0;
                                if (ki > 0) {
                                    for (k = 1; k <= ki; k++) {
                                        ig1 = ki1[k];
                                        ig2 = ki2[k];
                                        i = -1;
                                        for (n = ig1; n <= ig2; n++) {
                                            i++;
                                            xa[i] = xi[n];
                                            ya[i] = yi[n];
                                        }
                                        // check if any screen corners in item k
                                        ik = 0;
                                        for (n = 1; n <= 2; n++) {
                                            ik = in_out(kg, ref xg, ref yg, xb[n], yb[n]);
                                            if (ik == 0) { break; }
                                        }
                                        if (ik != 0) {
                                            for (n = 1; n <= 2; n++) {
                                                jval = in_out(i, ref xa, ref ya, xb[n], yb[n]);
                                                if (jval > 0) { break; }
                                            }
                                            if (jval > 0) { break; }
                                        }
                                    }
                                }
                                if (jval <= 0) {
                                    // The stroke stays at y = m and is pulled 3 units in from each
                                    // end. For ih = 8 it runs from j - 1 to j + 1, and for ih
                                    // below 6 the endpoints cross over.
                                    ig1 = (System.Convert.ToInt32(xb[1])) + 3;
                                    ig2 = System.Convert.ToInt32(yb[1]);
                                    i = (System.Convert.ToInt32(xb[2])) - 3;
                                    n = System.Convert.ToInt32(yb[2]);
                                    if (nCode == 6) {
                                        g.DrawLine(jCol, ig1, ig2, i, n);
                                    }
                                    if (nBas == 6) {
                                        g.DrawLine(jBasItm, ig1, ig2, i, n);
                                    }
                                }
                            }
                        }
                    } while (xv < xgmax);
                } while (yv < ygmax);
            }
            // small circle pattern            
            if (nCode == 7 || nBas == 7) {
                l = 1; j = 0;
                m = System.Convert.ToInt32(ygmin);
                do {
                    // This pattern uses a wider pitch of ih + ih/2 on both axes. For ih = 8 that
                    // is 12 instead of 10. It uses the same diamond of sample points as the dot
                    // pattern.
                    m = m + ih + (ih / 2);
                    yb[1] = System.Convert.ToDouble(m);
                    yb[2] = System.Convert.ToDouble(m - (ih / 3));
                    yb[3] = System.Convert.ToDouble(m);
                    yb[4] = System.Convert.ToDouble(m + (ih / 3));
                    yv = System.Convert.ToDouble(m);
                    if (l == 1) { l = 2; } else { l = 1; }
                    if (l == 1) { j = (System.Convert.ToInt32(xgmin)) - ih; }
                    if (l == 2) { j = (System.Convert.ToInt32(xgmin)) - (ih / 2); }
                    do {
                        j = j + ih + (ih / 2);
                        xb[1] = System.Convert.ToDouble(j - (ih / 3));
                        xb[2] = System.Convert.ToDouble(j);
                        xb[3] = System.Convert.ToDouble(j + (ih / 3));
                        xb[4] = System.Convert.ToDouble(j);
                        xv = System.Convert.ToDouble(j);
                        // check point in domain
                        ik = 0;
                        for (k = 1; k <= 4; k++) {
                            ik = in_out(kg, ref xg, ref yg, xb[k], yb[k]);
                            if (ik == 0) { break; }
                        }
                        if (ik != 0) {
                            ik = 0;
                            for (k = 1; k <= 4; k++) {
                                ik = in_out(kpn, ref xpn, ref ypn, xb[k], yb[k]);
                                if (ik == 0) { break; }
                            }
                            if (ik != 0) {
                                // check point outside of all vegetation items
                                jval = 0;
                                if (ki > 0) {
                                    for (k = 1; k <= ki; k++) {
                                        ig1 = ki1[k];
                                        ig2 = ki2[k];
                                        i = -1;
                                        for (n = ig1; n <= ig2; n++) {
                                            i++;
                                            xa[i] = xi[n];
                                            ya[i] = yi[n];
                                        }
                                        // check if any screen corners in item k
                                        ik = 0;
                                        for (n = 1; n <= 4; n++) {
                                            ik = in_out(kg, ref xg, ref yg, xb[n], yb[n]);
                                            if (ik == 0) { break; }
                                        }
                                        if (ik != 0) {
                                            for (n = 1; n <= 4; n++) {
                                                jval = in_out(i, ref xa, ref ya, xb[n], yb[n]);
                                                if (jval > 0) { break; }
                                            }
                                            if (jval > 0) { break; }
                                        }
                                    }
                                }
                                if (jval <= 0) {
                                    if (nCode == 7) {
                                        // The 4×4 circle has its top-left at (j-2, m-2), so it is
                                        // centred on the grid point, unlike the filled dot.
                                        g.DrawEllipse(jCol, j - 2, m - 2, 4, 4);
                                    }
                                    if (nBas == 7) {
                                        g.DrawEllipse(jBasItm, j - 2, m - 2, 4, 4);
                                    }
                                }
                            }
                        }
                    } while (xv < xgmax);
                } while (yv < ygmax);
            }
            // inclined parallel pattern             
            if (nCode == 8 || nBas == 8) {
                l = 1; j = 0;
                m = System.Convert.ToInt32(ygmin);
                do {
                    // The pitch here is 2*ih on both axes, while the row stagger is still ih or
                    // ih/2 before the first step.
                    m = m + ih + ih;
                    // Together with the x values below, the four sample points are the corners of
                    // a square of side ih/4 whose top-left corner is at (j, m - ih/4)... more
                    // precisely, x runs over j and j + ih/4 and y over m ± ih/4.
                    yb[1] = System.Convert.ToDouble(m - (ih / 4));
                    yb[2] = System.Convert.ToDouble(m + (ih / 4));
                    yb[3] = System.Convert.ToDouble(m - (ih / 4));
                    yb[4] = System.Convert.ToDouble(m + (ih / 4));
                    yv = System.Convert.ToDouble(m);
                    if (l == 1) { l = 2; } else { l = 1; }
                    if (l == 1) { j = (System.Convert.ToInt32(xgmin)) - ih; }
                    if (l == 2) { j = (System.Convert.ToInt32(xgmin)) - (ih / 2); }
                    do {
                        j = j + ih + ih;
                        xb[1] = System.Convert.ToDouble(j);
                        xb[2] = System.Convert.ToDouble(j);
                        xb[3] = System.Convert.ToDouble(j + (ih / 4));
                        xb[4] = System.Convert.ToDouble(j + (ih / 4));
                        xv = System.Convert.ToDouble(j);
                        // check point in domain
                        ik = 0;
                        for (k = 1; k <= 4; k++) {
                            ik = in_out(kg, ref xg, ref yg, xb[k], yb[k]);
                            if (ik == 0) { break; }
                        }
                        if (ik != 0) {
                            ik = 0;
                            for (k = 1; k <= 4; k++) {
                                ik = in_out(kpn, ref xpn, ref ypn, xb[k], yb[k]);
                                if (ik == 0) { break; }
                            }
                            if (ik != 0) {
                                // check point outside of all vegetation items
                                jval = 0;
                                if (ki > 0) {
                                    for (k = 1; k <= ki; k++) {
                                        ig1 = ki1[k];
                                        ig2 = ki2[k];
                                        i = -1;
                                        for (n = ig1; n <= ig2; n++) {
                                            i++;
                                            xa[i] = xi[n];
                                            ya[i] = yi[n];
                                        }
                                        // check if any screen corners in item k
                                        ik = 0;
                                        for (n = 1; n <= 4; n++) {
                                            ik = in_out(kg, ref xg, ref yg, xb[n], yb[n]);
                                            if (ik == 0) { break; }
                                        }
                                        if (ik != 0) {
                                            for (n = 1; n <= 4; n++) {
                                                jval = in_out(i, ref xa, ref ya, xb[n], yb[n]);
                                                if (jval > 0) { break; }
                                            }
                                            if (jval > 0) { break; }
                                        }
                                    }
                                }
                                if (jval <= 0) {
                                    // Two parallel strokes run from y = m - ih/4 to m + ih/4, one
                                    // at x = j and one at x = j + ih/4. For ih = 8 and m = 60
                                    // these are at x = j and j + 2, from y = 58 to 62.
                                    i = System.Convert.ToInt32(xb[1]);
                                    ig1 = System.Convert.ToInt32(yb[1]);
                                    n = System.Convert.ToInt32(xb[2]);
                                    kj = System.Convert.ToInt32(yb[2]);
                                    if (nCode == 8) {
                                        g.DrawLine(jCol, i, ig1, n, kj);
                                    }
                                    if (nBas == 8) {
                                        g.DrawLine(jBasItm, i, ig1, n, kj);
                                    }
                                    i = System.Convert.ToInt32(xb[3]);
                                    ig1 = System.Convert.ToInt32(yb[3]);
                                    n = System.Convert.ToInt32(xb[4]);
                                    kj = System.Convert.ToInt32(yb[4]);
                                    if (nCode == 8) {
                                        g.DrawLine(jCol, i, ig1, n, kj);
                                    }
                                    if (nBas == 8) {
                                        g.DrawLine(jBasItm, i, ig1, n, kj);
                                    }
                                }
                            }
                        }
                    } while (xv < xgmax);
                } while (yv < ygmax);
            }
            // inclined zig-zag pattern
            if (nCode == 9 || nBas == 9) {
                l = 1; j = 0;
                m = System.Convert.ToInt32(ygmin);
                do {
                    // The pitch is 2*ih as for pattern 8. The six sample points are three columns
                    // (j - ih/4, j, j + ih/4), each with a top point at m - ih/4 and a bottom
                    // point at m + ih/4.
                    m = m + ih + ih;
                    yb[1] = System.Convert.ToDouble(m - (ih / 4));
                    yb[2] = System.Convert.ToDouble(m + (ih / 4));
                    yb[3] = System.Convert.ToDouble(m - (ih / 4));
                    yb[4] = System.Convert.ToDouble(m + (ih / 4));
                    yb[5] = System.Convert.ToDouble(m - (ih / 4));
                    yb[6] = System.Convert.ToDouble(m + (ih / 4));
                    yv = System.Convert.ToDouble(m);
                    if (l == 1) { l = 2; } else { l = 1; }
                    if (l == 1) { j = (System.Convert.ToInt32(xgmin)) - ih; }
                    if (l == 2) { j = (System.Convert.ToInt32(xgmin)) - (ih / 2); }
                    do {
                        j = j + ih + ih;
                        xb[1] = System.Convert.ToDouble(j - (ih / 4));
                        xb[2] = System.Convert.ToDouble(j - (ih / 4));
                        xb[3] = System.Convert.ToDouble(j);
                        xb[4] = System.Convert.ToDouble(j);
                        xb[5] = System.Convert.ToDouble(j + (ih / 4));
                        xb[6] = System.Convert.ToDouble(j + (ih / 4));
                        xv = System.Convert.ToDouble(j);
                        // check point in domain
                        ik = 0;
                        for (k = 1; k <= 6; k++) {
                            ik = in_out(kg, ref xg, ref yg, xb[k], yb[k]);
                            if (ik == 0) { break; }
                        }
                        if (ik != 0) {
                            ik = 0;
                            for (k = 1; k <= 6; k++) {
                                ik = in_out(kpn, ref xpn, ref ypn, xb[k], yb[k]);
                                if (ik == 0) { break; }
                            }
                            if (ik != 0) {
                                // check point outside of all vegetation items
                                jval = 0;
                                if (ki > 0) {
                                    for (k = 1; k <= ki; k++) {
                                        ig1 = ki1[k];
                                        ig2 = ki2[k];
                                        i = -1;
                                        for (n = ig1; n <= ig2; n++) {
                                            i++;
                                            xa[i] = xi[n];
                                            ya[i] = yi[n];
                                        }
                                        // check if any screen corners in item k
                                        ik = 0;
                                        for (n = 1; n <= 6; n++) {
                                            ik = in_out(kg, ref xg, ref yg, xb[n], yb[n]);
                                            if (ik == 0) { break; }
                                        }
                                        if (ik != 0) {
                                            for (n = 1; n <= 6; n++) {
                                                jval = in_out(i, ref xa, ref ya, xb[n], yb[n]);
                                                if (jval > 0) { break; }
                                            }
                                            if (jval > 0) { break; }
                                        }
                                    }
                                }
                                if (jval <= 0) {
                                    i = System.Convert.ToInt32(xb[1]);
                                    ig1 = System.Convert.ToInt32(yb[1]);
                                    n = System.Convert.ToInt32(xb[2]);
                                    kj = System.Convert.ToInt32(yb[2]);
                                    if (nCode == 9) {
                                        // Left stem: a one-unit diagonal tick from one unit left
                                        // of the top, then a vertical line down to the bottom
                                        // point.
                                        g.DrawLine(jCol, i - 1, ig1, i, ig1 + 1);
                                        g.DrawLine(jCol, i, ig1 + 1, n, kj);
                                    }
                                    if (nBas == 9) {
                                        g.DrawLine(jBasItm, i - 1, ig1, i, ig1 + 1);
                                        g.DrawLine(jBasItm, i, ig1 + 1, n, kj);
                                    }
                                    // Middle stem: a plain vertical line at x = j from top to
                                    // bottom.
                                    i = System.Convert.ToInt32(xb[3]);
                                    ig1 = System.Convert.ToInt32(yb[3]);
                                    n = System.Convert.ToInt32(xb[4]);
                                    kj = System.Convert.ToInt32(yb[4]);
                                    if (nCode == 9) {
                                        g.DrawLine(jCol, i, ig1, n, kj);
                                    }
                                    if (nBas == 9) {
                                        g.DrawLine(jBasItm, i, ig1, n, kj);
                                    }
                                    i = System.Convert.ToInt32(xb[5]);
                                    ig1 = System.Convert.ToInt32(yb[5]);
                                    n = System.Convert.ToInt32(xb[6]);
                                    kj = System.Convert.ToInt32(yb[6]);
                                    if (nCode == 9) {
                                        // Right stem: the same as the left, but the tick starts
                                        // one unit to the right.
                                        g.DrawLine(jCol, i + 1, ig1, i, ig1 + 1);
                                        g.DrawLine(jCol, i, ig1 + 1, n, kj);
                                    }
                                    if (nBas == 9) {
                                        g.DrawLine(jBasItm, i + 1, ig1, i, ig1 + 1);
                                        g.DrawLine(jBasItm, i, ig1 + 1, n, kj);
                                    }
                                    i = System.Convert.ToInt32(xb[1]);
                                    ig1 = System.Convert.ToInt32(yb[2]);
                                    n = System.Convert.ToInt32(xb[6]);
                                    kj = System.Convert.ToInt32(yb[2]);
                                    if (nCode == 9) {
                                        g.DrawLine(jCol, i, ig1 + 2, n, kj + 2);
                                    }
                                    if (nBas == 9) {
                                        g.DrawLine(jBasItm, i, ig1 + 2, n, kj + 2);
                                    }
                                }
                            }
                        }
                    } while (xv < xgmax);
                } while (yv < ygmax);
            }
            // The label or symbol is placed at (ixLab, iyLab) only if that point lies inside the
            // xg/yg polygon. Otherwise the method returns after the patterns.
            x = ixLab; y = iyLab;
            ik = in_out(kg, ref xg, ref yg, x, y);
            if (ik == 0) { return; }
            if (nit == 1 && iHor == 0) {
                // Text width is estimated at 5 units per character and halved to centre the text.
                // A 4-character string gives ik = 10, so drawing starts 10 left of ixLab and 8
                // above iyLab. Only iHor values of zero or above produce text, so a negative iHor
                // draws no label.
                ik = 5 * scr.Length / 2;
                using (Font fnt = new Font("Bold", 8)) {
                    g.DrawString(scr, fnt, iCol, ixLab - ik, iyLab - 8);
                }
            }
            // For a vertical label the same half-width estimate is applied along y, so the text is
            // centred vertically on iyLab and shifted 4 units left.
            if (nit == 1 && iHor > 0) {
                ik = 5 * scr.Length / 2;
                Print_Vertical(e, scr, ixLab - 4, iyLab - ik, 8, iCol);
            }
            // nit values 2 to 4 draw a single symbol raised by ih/2 above the label point. Other
            // nit values draw nothing here.
            if (nit == 2) {
                Print_Maple(e, ixLab, iyLab - (ih / 2), iCol, jCol);
            }
            if (nit == 3) {
                Print_Pine(e, ixLab, iyLab - (ih / 2), iCol, jCol);
            }
            if (nit == 4) {
                Print_Bush(e, ixLab, iyLab - (ih / 2), iCol, jCol);
            }
        }
        /// <summary>
        /// Fills a polygon (last vertex index k, coordinates x/y) with a staggered grid of symbols
        /// chosen by nit: 5 for Print_X, 6 for Print_Maple, 7 for Print_Pine and 8 for Print_Bush.
        /// Any other nit walks the grid but draws nothing. It uses the same acceptance rules as
        /// Print_PolyFill: all corners inside xg/yg and inside x/y, and no corner inside any
        /// vegetation item 1..ki. ih must be positive for the grid loops to advance.
        /// </summary>
        public static void Print_PolyItem(PrintPageEventArgs e, int k, 
                                          double[] x, double[] y, int ki, int[] ki1, int[] ki2, 
                                          double[] xi, double[]yi, int nit, int ih, SolidBrush iColor,
                                          Pen jColor, double[] xa, double[] ya, int kg, double[] xg, double[] yg) {
            // use vegetation marks to fill polygon, shifting pattern with each row
            int j, j1, i, j2, ik, jval, ig1, ig2, l;
            double x1, y1;
            double[] xb = new double[9]; double[] yb = new double[9];
            // compute limits of domain
            double xgmin = 9.9999999E+6; double ygmin = 9.9999999E+6;
            double xgmax = -9.9999999E+6; double ygmax = -9.9999999E+6;
            // Bounds cover vertices 0..k inclusive, and the sentinels assume coordinates within
            // about ±9,999,999.
            for (j = 0; j <= k; j++) {
                if (x[j] < xgmin) { xgmin = x[j]; }
                if (x[j] > xgmax) { xgmax = x[j]; }
                if (y[j] < ygmin) { ygmin = y[j]; }
                if (y[j] > ygmax) { ygmax = y[j]; }
            }
            // The pitch is 2*ih on both axes, and j1 alternates so that every other row is shifted
            // by ih. For ih = 10, xgmin = 100 and ygmin = 50, the first row is at j2 = 70 with its
            // first symbol at x = 110. The second row is at j2 = 90 and starts at x = 100.
            j1 = 1; j = 0;
            j2 = System.Convert.ToInt32(ygmin);
            do {
                j2 = j2 + (2 * ih);
                // The four sample points are the corners of an ih-by-ih square centred on (j, j2).
                // For ih = 10 at (110, 70) they are (105,65), (105,75), (115,65) and (115,75).
                yb[1] = System.Convert.ToDouble(j2 - (ih / 2));
                yb[2] = System.Convert.ToDouble(j2 + (ih / 2));
                yb[3] = System.Convert.ToDouble(j2 - (ih / 2));
                yb[4] = System.Convert.ToDouble(j2 + (ih / 2));
                y1 = System.Convert.ToDouble(j2);
                if (j1 == 1) { j1 = 2; } else { j1 = 1; }
                if (j1 == 1) { j = System.Convert.ToInt32(xgmin) - (2 * ih); }
                if (j1 == 2) { j = System.Convert.ToInt32(xgmin) - ih; }
                // As in Print_PolyFill, the do-while runs at least once and can overrun xgmax and
                // ygmax by one pitch. Those cells are removed by the polygon tests.
                do {
                    j = j + (2 * ih);
                    xb[1] = System.Convert.ToDouble(j - (ih / 2));
                    xb[2] = System.Convert.ToDouble(j - (ih / 2));
                    xb[3] = System.Convert.ToDouble(j + (ih / 2));
                    xb[4] = System.Convert.ToDouble(j + (ih / 2));
                    x1 = System.Convert.ToDouble(j);
                    // check point in domain
                    ik = 0;
                    for (l = 1; l <= 4; l++) {
                        ik = in_out(kg, ref xg, ref yg, xb[l], yb[l]);
                        if (ik == 0) { break; }
                    }
                    if (ik != 0) {
                        ik = 0;
                        for (l = 1; l <= 4; l++) {
                            ik = in_out(k, ref x, ref y, xb[l], yb[l]);
                            if (ik == 0) { break; }
                        }
                        if (ik != 0) {
                            // check point outside of all vegetation items
                            jval = 0;
                            if (ki > 0) {
                                for (l = 1; l <= ki; l++) {
                                    ig1 = ki1[l];
                                    ig2 = ki2[l];
                                    i = -1;
                                    // ik serves as the copy counter here, which is why it is reset
                                    // to 0 before the next test. i ends as the item's last vertex
                                    // index in xa/ya.
                                    for (ik = ig1; ik <= ig2; ik++) {
                                        i++;
                                        xa[i] = xi[ik];
                                        ya[i] = yi[ik];
                                    }
                                    // check if any screen corners in item k
                                    ik = 0;
                                    // ig1 is reused as the corner counter, since its value as the
                                    // item's first vertex index has already been used by the copy.
                                    for (ig1 = 1; ig1 <= 4; ig1++) {
                                        ik = in_out(kg, ref xg, ref yg, xb[ig1], yb[ig1]);
                                        if (ik == 0) { break; }
                                    }
                                    if (ik != 0) {
                                        for (ig1 = 1; ig1 <= 4; ig1++) {
                                            // The first corner with a positive result marks the
                                            // cell as covered by this item and stops the search
                                            // over all items.
                                            jval = in_out(i, ref xa, ref ya, xb[ig1], yb[ig1]);
                                            if (jval > 0) { break; }
                                        }
                                        if (jval > 0) { break; }
                                    }
                                }
                            }
                            // The symbol is placed at (j, j2 - ih), one ih above the centre of the
                            // tested square, and drawn with iColor and jColor.
                            if (jval <= 0) {
                                if (nit == 5) {
                                    Print_X(e, j, j2 - ih, iColor, jColor);
                                }
                                if (nit == 6) {
                                    Print_Maple(e, j, j2 - ih, iColor, jColor);
                                }
                                if (nit == 7) {
                                    Print_Pine(e, j, j2 - ih, iColor, jColor);
                                }
                                if (nit == 8) {
                                    Print_Bush(e, j, j2 - ih, iColor, jColor);
                                }
                            }
                        }
                    }
                } while (x1 < xgmax);
            } while (y1 < ygmax);
        }
        

    }
}
