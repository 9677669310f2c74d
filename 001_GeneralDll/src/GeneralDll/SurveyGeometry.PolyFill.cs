/*
 * Fills survey polygons with staggered grids of small map symbols, labels them, and rebuilds a
 * circular arc from an arc's points. PolyFill and PolyItemDraw share one scheme. They take the
 * bounding box of the outer ring and walk a grid whose rows alternate their starting column by
 * half a cell. They test a few sample points per cell with in_out against the outer ring and
 * against each island ring, and draw only the cells that pass. Island rings are index ranges
 * ki1[k]..ki2[k] into xi/yi, copied one at a time into the caller's scratch arrays xa/ya before
 * testing. ParallelArcCircle derives an arc or a full circle from an arc's points, radius and
 * centre through in_out, Circle_Rad, TwoLine and Arc_2Pnt.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GeneralDll
{
  public partial class SurveyGeometry
  {
    /// <summary>
    /// Fills the ring xpn/ypn (indices 0..kpn inclusive) with the pattern picked by nCode and,
    /// independently, by nBas, for codes 4 to 9. nCode symbols use iCol/jCol and nBas symbols use
    /// iBasItm/jBasItm, so two different codes overlay in one call and equal codes draw twice. ih
    /// sets the cell size in pixels; spacing comes from integer divisions of ih, so small ih gives
    /// coarse steps. After the fill, nit picks the label: 1 draws scr as text, and 2 to 4 draw a
    /// symbol at (ixLab, iyLab - ih/2).
    /// </summary>
    static public void PolyFill(PaintEventArgs e,
int kpn, double[] xpn, double[] ypn, int nit, int ixLab, int iyLab, string scr,
int iHor, int ki, int[] ki1, int[] ki2, double[] xi, double[] yi, int nCode, int nBas,
SolidBrush iCol, Pen jCol, SolidBrush iBasCol, Pen jBasCol,
SolidBrush iBasItm, Pen jBasItm, int numBas, int ih, double[] xa, double[] ya)
    {
      int x1, x2, y1, y2, j, jj, ii, k, n, py, i1, i2, y;
      double min, max, ymin, ymax, ty, x;
      // Sample points are stored from index 1 upward, up to index 6 for the marsh tufts.
      double[] tx = new double[9];
      double[] ty1 = new double[9];

      Graphics g = e.Graphics;

      // The bounding box starts from ±9.9999999e6 sentinels, so coordinates must lie inside that
      // range to be picked up.
      min = 9.9999999e+6;
      max = 9.9999999e+6 * -1.0;
      ymin = 9.9999999e+6;
      ymax = 9.9999999e+6 * -1.0;
      for (ii = 0; ii <= kpn; ii++)
      {
        if (xpn[ii] < min) { min = xpn[ii]; }
        if (xpn[ii] > max) { max = xpn[ii]; }
        if (ypn[ii] < ymin) { ymin = ypn[ii]; }
        if (ypn[ii] > ymax) { ymax = ypn[ii]; }
      }

      // Each cell is tested at four points a third of ih left of, above, right of and below its
      // centre, a small diamond. Dots near the ring edge are therefore dropped whole rather than
      // clipped.
      if (nCode == 4 || nBas == 4) // fill with dots
      {
        py = 1;
        ii = 0;
        // y is advanced before use, so the first row is already one step below ymin. With ih = 8
        // the step is 8 + 8/4 = 10, giving rows at ymin+10, ymin+20 and so on.
        y = Convert.ToInt32(ymin);
        do
        {
          y = y + ih + ih / 4;
          ty1[1] = Convert.ToDouble(y);
          ty1[2] = Convert.ToDouble(y - ih / 3);
          ty1[3] = Convert.ToDouble(y);
          ty1[4] = Convert.ToDouble(y + ih / 3);
          ty = Convert.ToDouble(y);
          // py flips every row. The first row gets py = 2 and starts at min - ih/2, the next
          // starts at min - ih. With min = 100 and ih = 8, row 1 has columns 106, 116, ... and row
          // 2 has 102, 112, ...
          if (py == 1)
          {
            py = 2;
          }
          else
          {
            py = 1;
          }
          if (py == 1)
          {
            ii = Convert.ToInt32(min) - ih;
          }
          if (py == 2)
          {
            ii = Convert.ToInt32(min) - ih / 2;
          }
          do
          {
            ii = ii + ih + ih / 4;
            tx[1] = Convert.ToDouble(ii - ih / 3);
            tx[2] = Convert.ToDouble(ii);
            tx[3] = Convert.ToDouble(ii + ih / 3);
            tx[4] = Convert.ToDouble(ii);
            // x holds the column just handled and the loop test comes after the body. Columns
            // therefore run until one reaches max; the last one may lie past the ring and is
            // rejected by the sample test.
            x = Convert.ToDouble(ii);
            i1 = 0;
            // i1 ends at 0 as soon as one sample point gets 0 from in_out. A cell goes on only
            // when every sample point gets a nonzero result against the outer ring.
            for (k = 1; k <= 4; k++)
            {
              i1 = in_out(kpn, ref xpn, ref ypn, tx[k], ty1[k]);
              if (i1 == 0) { break; }
            }
            if (i1 != 0)
            {
              // With no islands i2 stays 0 and the cell is drawn. Otherwise each island's range is
              // copied into xa/ya from index 0, with n ending as its last index, so xa/ya must
              // hold the longest island. The first positive in_out result for any point of any
              // island breaks both loops and suppresses the cell.
              i2 = 0;
              if (ki > 0)
              {
                for (k = 1; k <= ki; k++)
                {
                  // i1 and i2 are reused here as the island's index range; the outer-ring result
                  // in i1 is no longer needed by this point.
                  i1 = ki1[k]; i2 = ki2[k];
                  n = -1;
                  for (j = i1; j <= i2; j++)
                  {
                    n = n + 1; xa[n] = xi[j]; ya[n] = yi[j];
                  }
                  for (jj = 1; jj <= 4; jj++)
                  {
                    i2 = in_out(n, ref xa, ref ya, tx[jj], ty1[jj]);
                    if (i2 > 0) { break; }
                  }
                  if (i2 > 0) { break; }
                }
              }
              if (i2 <= 0)
              {
                if (nCode == 4)
                {
                  // FillEllipse takes (ii, y) as the top-left corner, so each 3-pixel dot sits
                  // just right of and below the cell centre.
                  g.FillEllipse(iCol, ii, y, 3, 3);
                }
                if (nBas == 4)
                {
                  g.FillEllipse(iBasItm, ii, y, 3, 3);
                }
              }
            }
          } while (x < max);
        } while (ty < ymax);
      }
      // The samples are the two ends of a vertical stroke ih long, centred on (ii, y).
      if (nCode == 5 || nBas == 5) // fill with vertical water strokes
      {
        py = 1;
        ii = 0;
        y = Convert.ToInt32(ymin);
        do
        {
          y = y + ih + ih / 4;
          ty1[1] = Convert.ToDouble(y - +ih / 2);
          ty1[2] = Convert.ToDouble(y + ih / 2);
          ty = Convert.ToDouble(y);
          if (py == 1)
          {
            py = 2;
          }
          else
          {
            py = 1;
          }
          if (py == 1)
          {
            ii = Convert.ToInt32(min) - ih;
          }
          if (py == 2)
          {
            ii = Convert.ToInt32(min) - ih / 2;
          }
          do
          {
            ii = ii + ih + ih / 4;
            tx[1] = Convert.ToDouble(ii);
            tx[2] = Convert.ToDouble(ii);
            x = Convert.ToDouble(ii);
            i1 = 0;
            for (k = 1; k <= 2; k++)
            {
              i1 = in_out(kpn, ref xpn, ref ypn, tx[k], ty1[k]);
              if (i1 == 0) { break; }
            }
            if (i1 != 0)
            {
              i2 = 0;
              if (ki > 0)
              {
                for (k = 1; k <= ki; k++)
                {
                  i1 = ki1[k]; i2 = ki2[k];
                  n = -1;
                  for (j = i1; j <= i2; j++)
                  {
                    n = n + 1; xa[n] = xi[j]; ya[n] = yi[j];
                  }
                  for (jj = 1; jj <= 2; jj++)
                  {
                    i2 = in_out(n, ref xa, ref ya, tx[jj], ty1[jj]);
                    if (i2 > 0) { break; }
                  }
                  if (i2 > 0) { break; }
                }
              }
              if (i2 <= 0)
              {
                // The drawn stroke is 2 pixels shorter at each end than the sampled span, keeping
                // it off the ring edge.
                x1 = Convert.ToInt32(tx[1]);
                y1 = Convert.ToInt32(ty1[1]) + 2;
                x2 = Convert.ToInt32(tx[2]);
                y2 = Convert.ToInt32(ty1[2]) - 2;
                if (nCode == 5)
                {
                  g.DrawLine(jCol, x1, y1, x2, y2);
                }
                if (nBas == 5)
                {
                  g.DrawLine(jBasItm, x1, y1, x2, y2);
                }
              }
            }
          } while (x < max);
        } while (ty < ymax);
      }
      // The samples are the two ends of a horizontal stroke ih wide, centred on (ii, y).
      if (nCode == 6 || nBas == 6) // fill with horizontal water strokes
      {
        py = 1;
        ii = 0;
        y = Convert.ToInt32(ymin);
        do
        {
          y = y + ih + ih / 4;
          ty1[1] = Convert.ToDouble(y);
          ty1[2] = Convert.ToDouble(y);
          ty = Convert.ToDouble(y);
          if (py == 1)
          {
            py = 2;
          }
          else
          {
            py = 1;
          }
          if (py == 1)
          {
            ii = Convert.ToInt32(min) - ih;
          }
          if (py == 2)
          {
            ii = Convert.ToInt32(min) - ih / 2;
          }
          do
          {
            ii = ii + ih + ih / 4;
            tx[1] = Convert.ToDouble(ii - ih / 2);
            tx[2] = Convert.ToDouble(ii + ih / 2);
            x = Convert.ToDouble(ii);
            i1 = 0;
            for (k = 1; k <= 2; k++)
            {
              i1 = in_out(kpn, ref xpn, ref ypn, tx[k], ty1[k]);
              if (i1 == 0) { break; }
            }
            if (i1 != 0)
            {
              i2 = 0;
              if (ki > 0)
              {
                for (k = 1; k <= ki; k++)
                {
                  i1 = ki1[k]; i2 = ki2[k];
                  n = -1;
                  for (j = i1; j <= i2; j++)
                  {
                    n = n + 1; xa[n] = xi[j]; ya[n] = yi[j];
                  }
                  for (jj = 1; jj <= 2; jj++)
                  {
                    i2 = in_out(n, ref xa, ref ya, tx[jj], ty1[jj]);
                    if (i2 > 0) { break; }
                  }
                  if (i2 > 0) { break; }
                }
              }
              if (i2 <= 0)
              {
                // The line is 3 pixels shorter at each end. With ih = 8 the samples are at ii-4
                // and ii+4, so the stroke runs from ii-1 to ii+1.
                x1 = Convert.ToInt32(tx[1]) + 3;
                y1 = Convert.ToInt32(ty1[1]);
                x2 = Convert.ToInt32(tx[2]) - 3;
                y2 = Convert.ToInt32(ty1[2]);
                if (nCode == 6)
                {
                  g.DrawLine(jCol, x1, y1, x2, y2);
                }
                if (nBas == 6)
                {
                  g.DrawLine(jBasItm, x1, y1, x2, y2);
                }
              }
            }
          } while (x < max);
        } while (ty < ymax);
      }
      // Same layout as the dots but with a wider pitch of ih + ih/2 in both directions, which is
      // 12 pixels when ih = 8.
      if (nCode == 7 || nBas == 7) // fill with small circles
      {
        py = 1;
        ii = 0;
        y = Convert.ToInt32(ymin);
        do
        {
          y = y + ih + ih / 2;
          ty1[1] = Convert.ToDouble(y);
          ty1[2] = Convert.ToDouble(y - ih / 3);
          ty1[3] = Convert.ToDouble(y);
          ty1[4] = Convert.ToDouble(y + ih / 3);
          ty = Convert.ToDouble(y);
          if (py == 1)
          {
            py = 2;
          }
          else
          {
            py = 1;
          }
          if (py == 1)
          {
            ii = Convert.ToInt32(min) - ih;
          }
          if (py == 2)
          {
            ii = Convert.ToInt32(min) - ih / 2;
          }
          do
          {
            ii = ii + ih + ih / 2;
            tx[1] = Convert.ToDouble(ii - ih / 3);
            tx[2] = Convert.ToDouble(ii);
            tx[3] = Convert.ToDouble(ii + ih / 3);
            tx[4] = Convert.ToDouble(ii);
            x = Convert.ToDouble(ii);
            i1 = 0;
            for (k = 1; k <= 4; k++)
            {
              i1 = in_out(kpn, ref xpn, ref ypn, tx[k], ty1[k]);
              if (i1 == 0) { break; }
            }
            if (i1 != 0)
            {
              i2 = 0;
              if (ki > 0)
              {
                for (k = 1; k <= ki; k++)
                {
                  i1 = ki1[k]; i2 = ki2[k];
                  n = -1;
                  for (j = i1; j <= i2; j++)
                  {
                    n = n + 1; xa[n] = xi[j]; ya[n] = yi[j];
                  }
                  for (jj = 1; jj <= 4; jj++)
                  {
                    i2 = in_out(n, ref xa, ref ya, tx[jj], ty1[jj]);
                    if (i2 > 0) { break; }
                  }
                  if (i2 > 0) { break; }
                }
              }
              if (i2 <= 0)
              {
                if (nCode == 7)
                {
                  // A 4x4 box at (ii - 2, y - 2) centres each circle on the cell centre, unlike
                  // the dots.
                  g.DrawEllipse(jCol, ii - 2, y - 2, 4, 4);
                }
                if (nBas == 7)
                {
                  g.DrawEllipse(jBasItm, ii - 2, y - 2, 4, 4);
                }
              }
            }
          } while (x < max);
        } while (ty < ymax);
      }
      // The pitch is 2*ih. Each cell holds two vertical strokes, at ii and ii + ih/4, each from y
      // - ih/4 to y + ih/4, and all four stroke ends are sampled.
      if (nCode == 8 || nBas == 8) // fill with double strokes
      {
        py = 1;
        ii = 0;
        y = Convert.ToInt32(ymin);
        do
        {
          y = y + ih + ih;
          ty1[1] = Convert.ToDouble(y - ih / 4);
          ty1[2] = Convert.ToDouble(y + ih / 4);
          ty1[3] = Convert.ToDouble(y - ih / 4);
          ty1[4] = Convert.ToDouble(y + ih / 4);
          ty = Convert.ToDouble(y);
          if (py == 1)
          {
            py = 2;
          }
          else
          {
            py = 1;
          }
          if (py == 1)
          {
            ii = Convert.ToInt32(min) - ih;
          }
          if (py == 2)
          {
            ii = Convert.ToInt32(min) - ih / 2;
          }
          do
          {
            ii = ii + ih + ih;
            tx[1] = Convert.ToDouble(ii);
            tx[2] = Convert.ToDouble(ii);
            tx[3] = Convert.ToDouble(ii + ih / 4);
            tx[4] = Convert.ToDouble(ii + ih / 4);
            x = Convert.ToDouble(ii);
            i1 = 0;
            for (k = 1; k <= 4; k++)
            {
              i1 = in_out(kpn, ref xpn, ref ypn, tx[k], ty1[k]);
              if (i1 == 0) { break; }
            }
            if (i1 != 0)
            {
              i2 = 0;
              if (ki > 0)
              {
                for (k = 1; k <= ki; k++)
                {
                  i1 = ki1[k]; i2 = ki2[k];
                  n = -1;
                  for (j = i1; j <= i2; j++)
                  {
                    n = n + 1; xa[n] = xi[j]; ya[n] = yi[j];
                  }
                  for (jj = 1; jj <= 4; jj++)
                  {
                    i2 = in_out(n, ref xa, ref ya, tx[jj], ty1[jj]);
                    if (i2 > 0) { break; }
                  }
                  if (i2 > 0) { break; }
                }
              }
              if (i2 <= 0)
              {
                x1 = Convert.ToInt32(tx[1]);
                y1 = Convert.ToInt32(ty1[1]);
                x2 = Convert.ToInt32(tx[2]);
                y2 = Convert.ToInt32(ty1[2]);
                if (nCode == 8)
                {
                  g.DrawLine(jCol, x1, y1, x2, y2);
                }
                if (nBas == 8)
                {
                  g.DrawLine(jBasItm, x1, y1, x2, y2);
                }
                x1 = Convert.ToInt32(tx[3]);
                y1 = Convert.ToInt32(ty1[3]);
                x2 = Convert.ToInt32(tx[4]);
                y2 = Convert.ToInt32(ty1[4]);
                if (nCode == 8)
                {
                  g.DrawLine(jCol, x1, y1, x2, y2);
                }
                if (nBas == 8)
                {
                  g.DrawLine(jBasItm, x1, y1, x2, y2);
                }
              }
            }
          } while (x < max);
        } while (ty < ymax);
      }
      // The pitch is 2*ih. Each tuft is three vertical strokes at ii - ih/4, ii and ii + ih/4
      // spanning y - ih/4 to y + ih/4, sampled at all six ends.
      if (nCode == 9 || nBas == 9) // fill with marsh tufts
      {
        py = 1;
        ii = 0;
        y = Convert.ToInt32(ymin);
        do
        {
          y = y + ih + ih;
          ty1[1] = Convert.ToDouble(y - ih / 4);
          ty1[2] = Convert.ToDouble(y + ih / 4);
          ty1[3] = Convert.ToDouble(y - ih / 4);
          ty1[4] = Convert.ToDouble(y + ih / 4);
          ty1[5] = Convert.ToDouble(y - ih / 4);
          ty1[6] = Convert.ToDouble(y + ih / 4);
          ty = Convert.ToDouble(y);
          if (py == 1)
          {
            py = 2;
          }
          else
          {
            py = 1;
          }
          if (py == 1)
          {
            ii = Convert.ToInt32(min) - ih;
          }
          if (py == 2)
          {
            ii = Convert.ToInt32(min) - ih / 2;
          }
          do
          {
            ii = ii + ih + ih;
            tx[1] = Convert.ToDouble(ii - ih / 4);
            tx[2] = Convert.ToDouble(ii - ih / 4);
            tx[3] = Convert.ToDouble(ii);
            tx[4] = Convert.ToDouble(ii);
            tx[5] = Convert.ToDouble(ii + ih / 4);
            tx[6] = Convert.ToDouble(ii + ih / 4);
            x = Convert.ToDouble(ii);
            i1 = 0;
            for (k = 1; k <= 6; k++)
            {
              i1 = in_out(kpn, ref xpn, ref ypn, tx[k], ty1[k]);
              if (i1 == 0) { break; }
            }
            if (i1 != 0)
            {
              i2 = 0;
              if (ki > 0)
              {
                for (k = 1; k <= ki; k++)
                {
                  i1 = ki1[k]; i2 = ki2[k];
                  n = -1;
                  for (j = i1; j <= i2; j++)
                  {
                    n = n + 1; xa[n] = xi[j]; ya[n] = yi[j];
                  }
                  for (jj = 1; jj <= 6; jj++)
                  {
                    i2 = in_out(n, ref xa, ref ya, tx[jj], ty1[jj]);
                    if (i2 > 0) { break; }
                  }
                  if (i2 > 0) { break; }
                }
              }
              if (i2 <= 0)
              {
                x1 = Convert.ToInt32(tx[1]);
                y1 = Convert.ToInt32(ty1[1]);
                x2 = Convert.ToInt32(tx[2]);
                y2 = Convert.ToInt32(ty1[2]);
                if (nCode == 9)
                {
                  // The left stroke starts with a one-pixel kink from x1 - 1 before running down,
                  // and the right stroke mirrors it from x1 + 1, so both tops lean outward.
                  g.DrawLine(jCol, x1 - 1, y1, x1, y1 + 1);
                  g.DrawLine(jCol, x1, y1 + 1, x2, y2);
                }
                if (nBas == 9)
                {
                  g.DrawLine(jBasItm, x1 - 1, y1, x1, y1 + 1);
                  g.DrawLine(jBasItm, x1, y1 + 1, x2, y2);
                }
                x1 = Convert.ToInt32(tx[3]);
                y1 = Convert.ToInt32(ty1[3]);
                x2 = Convert.ToInt32(tx[4]);
                y2 = Convert.ToInt32(ty1[4]);
                if (nCode == 9)
                {
                  g.DrawLine(jCol, x1, y1, x2, y2);
                }
                if (nBas == 9)
                {
                  g.DrawLine(jBasItm, x1, y1, x2, y2);
                }
                x1 = Convert.ToInt32(tx[5]);
                y1 = Convert.ToInt32(ty1[5]);
                x2 = Convert.ToInt32(tx[6]);
                y2 = Convert.ToInt32(ty1[6]);
                if (nCode == 9)
                {
                  g.DrawLine(jCol, x1 + 1, y1, x1, y1 + 1);
                  g.DrawLine(jCol, x1, y1 + 1, x2, y2);
                }
                if (nBas == 9)
                {
                  g.DrawLine(jBasItm, x1 + 1, y1, x1, y1 + 1);
                  g.DrawLine(jBasItm, x1, y1 + 1, x2, y2);
                }
                // The base line joins the left and right stroke positions at the bottom y (ty1[2])
                // plus 2. With ih = 8 the strokes sit at ii-2, ii and ii+2 from y-2 to y+2, and
                // the base runs from ii-2 to ii+2 at y+4.
                x1 = Convert.ToInt32(tx[1]);
                y1 = Convert.ToInt32(ty1[2]);
                x2 = Convert.ToInt32(tx[6]);
                y2 = Convert.ToInt32(ty1[2]);
                if (nCode == 9)
                {
                  g.DrawLine(jCol, x1, y1 + 2, x2, y2 + 2);
                }
                if (nBas == 9)
                {
                  g.DrawLine(jBasItm, x1, y1 + 2, x2, y2 + 2);
                }
              }
            }
          } while (x < max);
        } while (ty < ymax);
      }

      // The label is centred by guessing its width at 5 pixels per character: a 6-character scr
      // gives i1 = 15, so text starts 15 pixels left of ixLab and 8 above iyLab. The font is
      // requested by the family name "Bold" at size 8, and the label always uses iCol.
      if (nit == 1 && iHor == 0)
      { i1 = 5 * scr.Length / 2; using (Font lFnt = new Font("Bold", 8)) { g.DrawString(scr, lFnt, iCol, ixLab - i1, iyLab - 8); } }
      // For a vertical label the same half-width estimate shifts the text up instead of left, and
      // it is drawn 4 pixels left of ixLab.
      if (nit == 1 && iHor > 0)
      { i1 = 5 * scr.Length / 2; DrawVertical(e, scr, ixLab - 4, iyLab - i1, 8, iCol); }
      if (nit == 2)
      { DrawMaple(e, ixLab, iyLab - ih / 2, iCol, jCol); }
      if (nit == 3)
      { DrawPine(e, ixLab, iyLab - ih / 2, iCol, jCol); }
      if (nit == 4)
      { DrawBush(e, ixLab, iyLab - ih / 2, iCol, jCol); }
    }


    /// <summary>
    /// Scatters item symbols picked by nit over the ring x/y (indices 0..k): 5 to 8 call DrawX,
    /// DrawMaple, DrawPine or DrawBush, and other values test cells but draw nothing. The grid has
    /// a pitch of 2*ih in both directions, and island rings are skipped as in PolyFill. A cell is
    /// kept only when all four corners of an ih-by-ih square centred on (i, n) get nonzero from
    /// in_out against the outer ring and none gets a positive result against an island. The symbol
    /// is placed at (i, n - ih), ih above the tested square's centre.
    /// </summary>
    static public void PolyItemDraw(PaintEventArgs e, int k, double[] x, double[] y, int ki, int[] ki1, int[] ki2,
 double[] xi, double[] yi, int nit, int ih, SolidBrush iColor, Pen jColor, double[] xa, double[] ya)
    {
      int i, j, jj, n, h, py, i1, i2;
      double min, max, ymin, ymax, xr, ii;
      double[] tx = new double[9];
      double[] ty = new double[9];

      // Uses the same ±9.9999999e6 bounding-box sentinels as PolyFill.
      min = 9.9999999e+6;
      max = 9.9999999e+6 * -1.0;
      ymin = 9.9999999e+6;
      ymax = 9.9999999e+6 * -1.0;
      for (i = 0; i <= k; i++)
      {
        if (x[i] < min) { min = x[i]; }
        if (x[i] > max) { max = x[i]; }
        if (y[i] < ymin) { ymin = y[i]; }
        if (y[i] > ymax) { ymax = y[i]; }
      }

      py = 1;
      i = 0;
      n = Convert.ToInt32(ymin);
      do
      {
        n = n + ih + ih;
        ty[1] = Convert.ToDouble(n - ih / 2);
        ty[2] = Convert.ToDouble(n + ih / 2);
        ty[3] = Convert.ToDouble(n - ih / 2);
        ty[4] = Convert.ToDouble(n + ih / 2);
        ii = Convert.ToDouble(n);
        // The first row gets py = 2 and starts at min - ih, so its first column is min + ih; the
        // next row starts at min - 2*ih, so it begins at min. With min = 100 and ih = 10, rows
        // alternate between columns 110, 130, ... and 100, 120, ...
        if (py == 1)
        {
          py = 2;
        }
        else
        {
          py = 1;
        }
        if (py == 1)
        {
          i = Convert.ToInt32(min) - 2 * ih;
        }
        if (py == 2)
        {
          i = Convert.ToInt32(min) - ih;
        }
        do
        {
          i = i + 2 * ih;
          tx[1] = Convert.ToDouble(i - ih / 2);
          tx[2] = Convert.ToDouble(i - ih / 2);
          tx[3] = Convert.ToDouble(i + ih / 2);
          tx[4] = Convert.ToDouble(i + ih / 2);
          // xr and ii hold the current column and row. Both loops test after the body, so a last
          // column or row past the box is tried and fails the corner test.
          xr = Convert.ToDouble(i);
          i1 = 0;
          for (j = 1; j <= 4; j++)
          {
            i1 = in_out(k, ref x, ref y, tx[j], ty[j]);
            if (i1 == 0) { break; }
          }
          if (i1 != 0)
          {
            i2 = 0;
            if (ki > 0)
            {
              for (j = 1; j <= ki; j++)
              {
                // As in PolyFill, i1 and i2 first hold the island's index range and i2 then
                // becomes the in_out result; h ends as the copied island's last index.
                i1 = ki1[j]; i2 = ki2[j];
                h = -1;
                for (jj = i1; jj <= i2; jj++)
                {
                  h = h + 1; xa[h] = xi[jj]; ya[h] = yi[jj];
                }
                for (jj = 1; jj <= 4; jj++)
                {
                  i2 = in_out(h, ref xa, ref ya, tx[jj], ty[jj]);
                  if (i2 > 0) { break; }
                }
                if (i2 > 0) { break; }
              }
            }
            if (i2 <= 0)
            {
              if (nit == 5)
              { DrawX(e, i, n - ih, iColor, jColor); }
              if (nit == 6)
              { DrawMaple(e, i, n - ih, iColor, jColor); }
              if (nit == 7)
              { DrawPine(e, i, n - ih, iColor, jColor); }
              if (nit == 8)
              { DrawBush(e, i, n - ih, iColor, jColor); }
            }
          }
        } while (xr < max);
      } while (ii < ymax);
    }

    /// <summary>
    /// Draws tText top to bottom at (ix, iy) using StringFormatFlags.DirectionVertical and a font
    /// requested by the family name "Bold" at size hText. The font and format are disposed after
    /// the single DrawString call.
    /// </summary>
    public static void DrawVertical(PaintEventArgs e, string tText,
  int ix, int iy, int hText, SolidBrush dBrush)
    {
      Graphics g = e.Graphics;

      Font fnt = new Font("Bold", hText);
      StringFormat sft = new StringFormat();
      sft.FormatFlags = StringFormatFlags.DirectionVertical;
      g.DrawString(tText, fnt, dBrush, ix, iy, sft);
      fnt.Dispose();
      sft.Dispose();
    }

    /// <summary>
    /// Builds an arc x2/y2 (last index k2) on the circle of the input arc x1/y1 (last index k1),
    /// spanning the same angles. If the first and last input points are under 0.1 apart, Circle_Rad
    /// builds a full circle instead. All out values are zeroed first, so early returns leave them
    /// defined. A failed index check, or an arc with fewer than two points, shows a message box and
    /// returns. xd/yd are passed through to Circle_Rad and Arc_2Pnt.
    /// </summary>
    static public void ParallelArcCircle(int k1, ref double[] x1, ref double[] y1, ref double rd1, ref double xrd1, ref double yrd1,
 out int k2, ref double[] x2, ref double[] y2, out double rd2, out double xrd2, out double yrd2,
 ref double[] xd, ref double[] yd)
    {
      int i, i2;
      double xr, yr, length, ang, zx1, zy1, zx2, zy2, tx, ty, r, xc, yc;
      double pi = 3.1415926;

      k2 = 0; rd2 = xrd2 = yrd2 = 0.0;
      i = i2 = 0; yr = xr = length = ang = 0.0; r = zx2 = zy2 = zx1 = zy1 = tx = ty = xc = yc = 0.0;

      // kk starts at 999999 and goes through doubleArray for x1 and y1; k1 is rejected if it
      // exceeds the value that comes back.
      int kk = 999999;
      doubleArray(x1, ref kk); doubleArray(y1, ref kk);
      if (k1 > kk) { MessageBox.Show("Index array ParallelArcCircle"); return; }

      kk = 999999;
      doubleArray(x2, ref kk); doubleArray(y2, ref kk);
      doubleArray(xd, ref kk); doubleArray(yd, ref kk);

      xr = x1[0] - x1[k1]; yr = y1[0] - y1[k1];
      length = Math.Sqrt(xr * xr + yr * yr);
      if (length < 0.1) { i = 1; }
      i2 = in_out(k1, ref x1, ref y1, xrd1, yrd1);

      // The output radius and centre are plain copies of the inputs, so both the circle and the
      // arc path build on the input circle.
      rd2 = rd1; xrd2 = xrd1; yrd2 = yrd1;
      if (i > 0)
      {
        Circle_Rad(rd2, xrd2, yrd2, out k2, ref x2, ref y2, ref xd, ref yd);
        return;
      }

      Cursor.Current = Cursors.WaitCursor;

      // Projects the first input point onto the circle: its angle from the centre, moved into
      // 0..2π, gives zx1/zy1 at distance rd2. For example, centre (0,0), point (0,-5) and rd2 = 10
      // give atan2 = -π/2, normalised to 3π/2, so (zx1, zy1) is (0, -10).
      xr = x1[0] - xrd1; yr = y1[0] - yrd1;
      ang = Math.Atan2(yr, xr); length = Math.Sqrt(xr * xr + yr * yr);
      if (ang < 0.0) { ang = ang + 2.0 * pi; }
      zx1 = xrd2 + rd2 * Math.Cos(ang); zy1 = yrd2 + rd2 * Math.Sin(ang);

      // The last input point is projected the same way to get zx2/zy2, and ang keeps its angle for
      // the next step.
      xr = x1[k1] - xrd1; yr = y1[k1] - yrd1;
      ang = Math.Atan2(yr, xr); length = Math.Sqrt(xr * xr + yr * yr);
      if (ang < 0.0) { ang = ang + 2.0 * pi; }
      zx2 = xrd2 + rd2 * Math.Cos(ang); zy2 = yrd2 + rd2 * Math.Sin(ang);

      // i2 records in_out for the centre against the input points and is handed by ref to
      // Arc_2Pnt.
      i2 = in_out(k1, ref x1, ref y1, xrd2, yrd2);
      // r is one degree (π/180) before the end angle, and (tx, ty) lies at that angle at twice the
      // radius. TwoLine is given the two ends, this point and the centre; an (xc, yc) of exactly
      // (0, 0) swaps the endpoints before the arc is built.
      r = ang - pi / 180.0;
      if (r < 0.0) { r = r + 2.0 * pi; }
      tx = xrd2 + 2.0 * rd2 * Math.Cos(r); ty = yrd2 + 2.0 * rd2 * Math.Sin(r);
      i = 1; TwoLine(zx1, zy1, tx, ty, zx2, zy2, xrd2, yrd2, out xc, out yc, i);
      if (xc == 0 && yc == 0) { tx = zx1; ty = zy1; zx1 = zx2; zy1 = zy2; zx2 = tx; zy2 = ty; }
      Arc_2Pnt(zx1, zy1, zx2, zy2, rd2, ref xrd2, ref yrd2, out k2, ref x2, ref y2, ref i2, ref xd, ref yd);
      if (k2 < 2)
      { MessageBox.Show("Index array ParallelArcCircle"); return; }
      // When i2 is positive after Arc_2Pnt, the original centre is tested against the new arc's
      // points. A result of 0 rebuilds the arc with the endpoints in the opposite order.
      if (i2 > 0)
      {
        i = in_out(k2, ref x2, ref y2, xrd1, yrd1);
        if (i == 0)
        {
          Arc_2Pnt(zx2, zy2, zx1, zy1, rd2, ref xrd2, ref yrd2, out k2, ref x2, ref y2, ref i2, ref xd, ref yd);
          if (k2 < 2)
          { MessageBox.Show("Index array ParallelArcCircle"); return; }
        }
      }

    }

  }
}
