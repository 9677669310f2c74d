/*
 * Draws and edits the geometry of a triangulated surface in a Windows Forms view. The paint
 * methods draw polylines, contour lines read from a binary file, and TIN triangles, converting
 * each point with XYtoWIN; a converted point of (0,0) is treated as not shown, and its segment is
 * skipped. The editing methods change border polygons and triangle lists in place and return new
 * counts by ref or out. Triangles are stored as blocks of four entries starting at index 1; where
 * these methods write a block, the fourth entry repeats the first, so entries 1-2, 2-3 and 3-4
 * give the three edges.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

namespace MyMining

{
	internal partial class MiningGeometry

	{

    /// <summary>
    /// Each line i from 1 to kLine spans point indices k1[i]..k2[i] in xLin/yLin. If rRadLine[i] is
    /// 0, every segment is drawn. If it is positive, every segment is drawn solid unless iPar is 3,
    /// in which case only alternate four-point chords are drawn. A negative value draws nothing.
    /// The pen from pnColor[iPar] is changed in place, so its Width and DashStyle remain set after
    /// the call.
    /// </summary>
    public static void LineDraw(PaintEventArgs e, int kLine, int[] k1,
                                int[] k2, double[] xLin, double[] yLin,
                                double[] rRadLine, double scaleWin, double xBeg, double yBeg,
                                int xWin, int yWin, Pen[] pnColor, int iPar)

    // Program draws LINES for given parameters and color

    {
      Graphics g = e.Graphics;

      int a, b;
      int n;
      int xWin1 = 0, yWin1 = 0, xWin2 = 0, yWin2 = 0;
      Pen pn = pnColor[iPar];
      pn.Width = 1;
      // iPar 3 is the heavier style: width 2 here, and dashed for straight lines below.
      if (iPar == 3) pn.Width = 2;

      if (kLine > 0)
      {
        for (int i = 1; i <= kLine; i++)
        {
          a = k1[i];
          b = k2[i];

          if (rRadLine[i] == 0.0)
          {
            for (n = (a + 1); n <= b; n++)
            {
              XYtoWIN(xLin[n - 1], yLin[n - 1], scaleWin, xBeg, yBeg, xWin, yWin,
                      out xWin1, out yWin1);
              // A (0,0) result from XYtoWIN means the point cannot be shown, so the segment is
              // dropped rather than drawn to the window corner.
              if (xWin1 == 0 && yWin1 == 0) continue;
              XYtoWIN(xLin[n], yLin[n], scaleWin, xBeg, yBeg, xWin, yWin, out xWin2,
                      out yWin2);
              if (xWin2 == 0 && yWin2 == 0) continue;
              Point point1 = new Point(xWin1, yWin1);
              Point point2 = new Point(xWin2, yWin2);
              // DashStyle is reset for every segment because the shared pen may still be dashed
              // from an earlier iPar 3 call.
              pn.DashStyle = DashStyle.Solid;

              if (iPar == 3)
                pn.DashStyle = DashStyle.Dash;

              g.DrawLine(pn, point1, point2);
            }
          }

          if (rRadLine[i] > 0 && iPar != 3)
          {
            for (n = (a + 1); n <= b; n++)
            {
              XYtoWIN(xLin[n - 1], yLin[n - 1], scaleWin, xBeg, yBeg, xWin, yWin,
                      out xWin1, out yWin1);
              if (xWin1 == 0 && yWin1 == 0) continue;
              XYtoWIN(xLin[n], yLin[n], scaleWin, xBeg, yBeg, xWin, yWin, out xWin2,
                      out yWin2);
              if (xWin2 == 0 && yWin2 == 0) continue;
              Point point1 = new Point(xWin1, yWin1);
              Point point2 = new Point(xWin2, yWin2);
              pn.DashStyle = DashStyle.Solid;
              g.DrawLine(pn, point1, point2);
            }
          }

          if (rRadLine[i] > 0 && iPar == 3)
          {
            // Draws chords from point n-4 to n with n stepping by 8. For a = 0 this joins 0-4,
            // 8-12, 16-20 and leaves gaps between them. The loop stops once n passes b, so a
            // trailing run shorter than four points is not drawn.
            for (n = (a + 4); n <= b; n += 8)
            {
              XYtoWIN(xLin[n - 4], yLin[n - 4], scaleWin, xBeg, yBeg, xWin, yWin,
                      out xWin1, out yWin1);
              if (xWin1 == 0 && yWin1 == 0) continue;
              XYtoWIN(xLin[n], yLin[n], scaleWin, xBeg, yBeg, xWin, yWin, out xWin2,
                      out yWin2);
              if (xWin2 == 0 && yWin2 == 0) continue;
              Point point1 = new Point(xWin1, yWin1);
              Point point2 = new Point(xWin2, yWin2);
              g.DrawLine(pn, point1, point2);
            }
          }
        }
      }
    } //end of LineDraw              

    /// <summary>
    /// Draws contour lines from the binary file fCurContour in Sienna and returns at once if the
    /// file is missing. Each record holds a first point block, the contour value, a label angle, a
    /// label anchor, three counts and a second point block; only the second block and the label are
    /// drawn. Counts are last indices, so the arrays must hold count+1 points for the largest
    /// record.
    /// </summary>
    public static void ContourDraw(PaintEventArgs e, string fCurContour, double[] xDop,
                                   double[] yDop, double[] xOut, double[] yOut,
                                   double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
    {
      Graphics g = e.Graphics;

      int n, m;
      int k = 0;

      double ring;
      double curValue = 0.0, rGrad = 0.0, xCur = 0.0, yCur = 0.0;

      int grad;
      string label = "";

      int xWin1 = 0, yWin1 = 0, xWin2 = 0, yWin2 = 0;


      if (!File.Exists(fCurContour)) return;
      {
        Cursor.Current = Cursors.WaitCursor;

        Pen pencolor = new Pen(Color.Sienna);


        FileStream fl = new FileStream(fCurContour, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fl);
        try
        {
          // ring and the later counts k and kk are read to move the stream past those fields. The
          // read order must match the file layout exactly, or every later value shifts.
          ring = br.ReadDouble();
          n = br.ReadInt32();

          for (int i = 1; i <= n; i++)
          {
            k = br.ReadInt32();

            // m runs 0..k inclusive, so a stored k of 5 reads six points.
            for (m = 0; m <= k; m++)
            {
              xDop[m] = br.ReadDouble();
              yDop[m] = br.ReadDouble();
            }

            curValue = br.ReadDouble();
            rGrad = br.ReadDouble();
            xCur = br.ReadDouble();
            yCur = br.ReadDouble();
            k = br.ReadInt32();
            int kk = br.ReadInt32();
            int mm = br.ReadInt32();

            for (m = 0; m <= mm; m++)
            {
              xOut[m] = br.ReadDouble();
              yOut[m] = br.ReadDouble();
            }

            for (m = 1; m <= mm; m++)
            {
              XYtoWIN(xOut[m - 1], yOut[m - 1], scaleWin, xBeg, yBeg, xWin, yWin,
                      out xWin1, out yWin1);
              if (xWin1 == 0 && yWin1 == 0) continue;
              XYtoWIN(xOut[m], yOut[m], scaleWin, xBeg, yBeg, xWin, yWin, out xWin2,
                      out yWin2);
              if (xWin2 == 0 && yWin2 == 0) continue;
              g.DrawLine(pencolor, xWin1, yWin1, xWin2, yWin2);
            }

            // Nulevaya tochka, grad

            if (xCur != 0 && yCur != 0)
            {
              // A label is drawn only when both anchor coordinates are nonzero, so an anchor lying
              // on either axis gets no label.
              SolidBrush myBrush =
                new SolidBrush(Color.Sienna);

              XYtoWIN(xCur, yCur, scaleWin, xBeg, yBeg, xWin, yWin, out xWin1,
                      out yWin1);
              // The brush is disposed before continue, because skipping to the next record would
              // otherwise bypass the Dispose below.
              if (xWin1 == 0 && yWin1 == 0) { myBrush.Dispose(); continue; }

              // The converted angle is mirrored as 360 minus it before being passed to
              // ContourText; for example, 30 becomes 330.
              grad = RadGrad(rGrad);
              grad = 360 - grad;

              // Convert.ToInt32 rounds to the nearest integer with ties to even, so a value of
              // 12.5 is labelled 12 and 13.5 is labelled 14.
              int j = Convert.ToInt32(curValue);
              label = String.Format("{0}", j);

              // text, posit, C, shrift, grad, color, iflag, minus                      
              ContourText(e, label, xWin1, yWin1, 7, grad, myBrush, 1, 2);
              myBrush.Dispose();

            }

          }
        }

        catch (Exception)
        {
          // Any read failure, including reaching the end of a truncated file, ends drawing with
          // only a console message. Contours already drawn stay on screen.
          Console.WriteLine("The Read operation failed as expected.");
        }
        finally
        {
          // Closing in finally releases the file even when a read throws.
          br.Close();
          fl.Close();
          pencolor.Dispose();

        }

      }
    } //end of Contour

    /// <summary>
    /// Draws each triangle as three blue edges and each of the kCent centre points as a 2x2 blue
    /// square. ktin/4 triangles are drawn and any remainder below four is ignored; for ktin 8, the
    /// blocks are entries 1-4 and 5-8.
    /// </summary>
    public static void DrawTre(PaintEventArgs e, int ktin, double[] xtin, double[] ytin,
                               int kCent, double[] xCent, double[] yCent,
                               double scaleWin, double xBeg, double yBeg, int xWin, int yWin)

    // DrawTre it draws all triangle TIN for need.

    {
      Graphics g = e.Graphics;

      int n, m;
      int j, k, l, p;
      double[] xt = new double[5];
      double[] yt = new double[5];

      Cursor.Current = Cursors.WaitCursor;

      // Error control !!!!!

      n = 999999;
      // n starts at 999999 and is passed through doubleArray for each array. A ktin above the
      // resulting n aborts with a message before anything is drawn.
      doubleArray(xtin, ref n);
      doubleArray(ytin, ref n);

      if (ktin > n)
      {
        MessageBox.Show("Index array DrawTre");
        return;
      }

      n = 999999;
      doubleArray(xCent, ref n);
      doubleArray(yCent, ref n);

      if (kCent > n)
      {
        MessageBox.Show("Index array DrawTre");
        return;
      }
      // End error control !!!!!

      SolidBrush myBrush =
        new SolidBrush(Color.Blue);

      Pen mypen = new Pen(Color.Blue);

      int nt = ktin / 4;
      int kk = -3;

      for (int i = 1; i <= nt; i++)
      {
        // kk takes the values 1, 5, 9, …, so entries kk..kk+3 form one triangle including its
        // closing point.
        kk += 4;

        xt[1] = xtin[kk];
        yt[1] = ytin[kk];

        xt[2] = xtin[kk + 1];
        yt[2] = ytin[kk + 1];

        xt[3] = xtin[kk + 2];
        yt[3] = ytin[kk + 2];

        xt[4] = xtin[kk + 3];
        yt[4] = ytin[kk + 3];

        n = 4;
        // Edges 1-2, 2-3 and 3-4 are drawn; the fourth point closes the triangle back to its first
        // vertex.
        for (m = 2; m <= n; m++)
        {
          XYtoWIN(xt[m - 1], yt[m - 1], scaleWin, xBeg, yBeg, xWin, yWin,
                  out j, out k);
          if (j == 0 && k == 0) continue;
          XYtoWIN(xt[m], yt[m], scaleWin, xBeg, yBeg, xWin, yWin, out l,
                  out p);
          if (l == 0 && p == 0) continue;
          g.DrawLine(mypen, j, k, l, p);
        }
      }

      if (kCent > 0)
      {
        for (int i = 1; i <= kCent; i++)
        {
          XYtoWIN(xCent[i], yCent[i], scaleWin, xBeg, yBeg, xWin, yWin,
                  out j, out k);
          if (j == 0 && k == 0) continue;
          // The square is offset by one pixel so that it sits centred on the converted point.
          g.FillRectangle(myBrush, (j - 1), (k - 1), 2, 2);
        }
      }
      myBrush.Dispose();
      mypen.Dispose();
    }  //End of DrawTre
    
    /// <summary>
    /// Inserts points from xPnt/yPnt (indices 0..kPnt) into the border held 1-based in na/xa/ya
    /// with ka vertices. Each pass rebuilds the border 0-based in nOut/xOut/yOut, inserting at most
    /// one point per edge, then copies it back from index 1. Passes repeat until one inserts
    /// nothing or kPnt passes have run. kOut is the last index written to the out arrays.
    /// </summary>
    public static void BorderFix(int kPnt, double[] xPnt, double[] yPnt, int ka, int[] na,
                                 double[] xa, double[] ya, out int kOut, double[] xOut,
                                 double[] yOut, int[] nOut, StatusBarPanel panel)

    // Found border points near border

    {
      kOut = 0;
      int i, j, n;
      int m = 0;

      double x1 = 0.0, y1 = 0.0;

      double d, dt, xt, yt;
      double x, y;

      panel.Text = "Wait.....Points Sorting";
      Cursor.Current = Cursors.WaitCursor;


      // Error control !!!!!

      n = 999999;
      doubleArray(xOut, ref n);
      doubleArray(yOut, ref n);
      doubleArray(xa, ref n);
      doubleArray(ya, ref n);
      // End error control !!!!!

      m = 0;
      // The first vertex is seeded before the loop, so the out arrays and kOut = 0 are valid even
      // when kPnt is below 1.
      nOut[m] = na[1];
      xOut[m] = xa[1];
      yOut[m] = ya[1];

      for (int kIter = 1; kIter <= kPnt; kIter++)
      {
        panel.Text = "Wait.....Border correction " + Convert.ToString(kIter);

        j = 0;
        m = 0;
        nOut[m] = na[1];
        xOut[m] = xa[1];
        yOut[m] = ya[1];

        for (int k = 2; k <= ka; k++)
        {
          double x2 = xa[k - 1];
          double y2 = ya[k - 1];
          double xx2 = xa[k];
          double yy2 = ya[k];

          double x3 = xx2 - x2;
          double y3 = yy2 - y2;
          double l = Math.Sqrt(x3 * x3 + y3 * y3);

          double s = 9999999.0;
          int mm = -1;

          for (int kPoint = 0; kPoint <= kPnt; kPoint++)
          {
            // Points already on the border are skipped by a linear search of na, so each pass
            // costs about edges × points × border vertices.
            i = 0;
            for (int mj = 1; mj <= ka; mj++)
            {
              if (na[mj] == kPoint)
              {
                i++;
                break;
              }
            }
            if (i > 0) continue;
            // A candidate must lie within the edge length l of both endpoints; this is a cheap
            // filter applied before calling DistPnt.
            x3 = xPnt[kPoint] - x2;
            y3 = yPnt[kPoint] - y2;
            d = Math.Sqrt(x3 * x3 + y3 * y3);
            if (d > l) continue;
            x3 = xPnt[kPoint] - xx2;
            y3 = yPnt[kPoint] - yy2;
            d = Math.Sqrt(x3 * x3 + y3 * y3);
            if (d > l) continue;
            DistPnt(xPnt[kPoint], yPnt[kPoint], x2, y2, xx2, yy2, out dt, out i, out xt,
                    out yt);
            // A zero flag from DistPnt rejects the point. xt, yt is the foot point it reports on
            // the edge.
            if (i == 0) continue;
            x3 = xt - x2;
            y3 = yt - y2;
            double l1 = Math.Sqrt(x3 * x3 + y3 * y3);
            x3 = xt - xx2;
            y3 = yt - yy2;
            double l2 = Math.Sqrt(x3 * x3 + y3 * y3);

            // Feet within 5% of the edge length of either end are rejected, so no point is
            // inserted next to an existing vertex; for l = 100, the foot must be more than 5 from
            // both ends.
            if (l1 <= 0.05 * l || l2 <= 0.05 * l) continue;
            if (s > dt)
            {
              s = dt;
              mm = kPoint;
              x1 = xPnt[kPoint];
              y1 = yPnt[kPoint];
            }
          }

          // The nearest candidate is inserted only if its distance is below 16% of the edge length
          // (for example, below 16 for an edge of 100). It is placed before vertex k, between the
          // edge's two ends.
          if (s < 0.16 * l)
          {
            j++;
            m++;
            // n is the bound from doubleArray above. Exceeding it aborts with a message, leaving
            // kOut at 0 and na/xa/ya as they were after the previous pass.
            if (m > n)
            {
              MessageBox.Show("Index array PolyExterior");
              return;
            }
            nOut[m] = mm;
            xOut[m] = x1;
            yOut[m] = y1;
          }

          m++;
          if (m > n)
          {
            MessageBox.Show("Index array PolyExterior");
            return;
          }
          nOut[m] = na[k];
          xOut[m] = xa[k];
          yOut[m] = ya[k];
        }

        // A pass with no insertion ends the iteration, and the out arrays then hold the unchanged
        // border.
        if (j == 0) break;
        // The rebuilt border is copied back with ka recounted from 1, so the next pass also tests
        // the newly split, shorter edges.
        ka = 0;

        for (int kk = 0; kk <= m; kk++)
        {
          ka++;
          if (ka > n)
          {
            MessageBox.Show("Index array PolyExterior");
            return;
          }
          na[ka] = nOut[kk];
          xa[ka] = xOut[kk];
          ya[ka] = yOut[kk];
        }
      }
      kOut = m;
      panel.Text = "Ready...";

      return;

    }  //End of BorderFix

    /// <summary>
    /// Edits the border in xBord/yBord at indices 0..kBord. iParam 1 inserts (xSel, ySel) before
    /// vertex m, where m is the end of the nearest edge that DistPnt flags positive; if no edge
    /// qualifies, nothing is inserted. iParam 2 deletes the vertex nearest to the point and lowers
    /// kBord by one. xa/ya are scratch arrays and need kBord+2 entries for an insertion.
    /// </summary>
    public static void BorderCorrect(int iParam, double xSel, double ySel,
                                     ref int kBord, double[] xBord, double[] yBord,
                                     double[] xa, double[] ya)

    {
      int n;
      int m = 0;

      double s, vmax;
      double d, xt, yt, x, y;


      if (iParam == 1)
      // Add point in nearest line
      {
        s = 9.9999999e6;
        for (int k = 1; k <= kBord; k++)
        {
          DistPnt(xSel, ySel, xBord[k - 1], yBord[k - 1], xBord[k], yBord[k], out vmax,
                  out n,
                  out xt, out yt);
          // Ties keep the first edge found, because only a strictly smaller distance replaces s.
          if (n <= 0 || s <= vmax) continue;
          s = vmax;
          m = k;
        }
        n = 0;
        xa[n] = xBord[0];
        ya[n] = yBord[0];

        // For kBord 3 and m 2, the new order is 0, 1, selected point, 2, 3, and kBord becomes 4.
        for (int k = 1; k <= kBord; k++)
        {
          if (k == m)
          {
            n++;
            xa[n] = xSel;
            ya[n] = ySel;
          }

          n++;
          xa[n] = xBord[k];
          ya[n] = yBord[k];
        }

        kBord = n;
        for (int k = 0; k <= kBord; k++)
        {
          xBord[k] = xa[k];
          yBord[k] = ya[k];
        }
      }

      if (iParam == 2)
      // Del point if near
      {
        s = 9.9999999e6;
        for (int k = 0; k <= kBord; k++)
        {
          x = xBord[k] - xSel;
          y = yBord[k] - ySel;
          vmax = Math.Sqrt(x * x + y * y);
          if (s <= vmax) continue;
          s = vmax;
          m = k;
        }
        // Deleting vertex 0 shifts all other vertices down one place. The m > 0 branch skips index
        // m in the same way; for kBord 4 and m 2, it keeps 0, 1, 3, 4 as indices 0..3 with kBord
        // 3.
        if (m == 0)
        {
          n = -1;
          for (int k = 1; k <= kBord; k++)
          {
            n++;
            xBord[n] = xBord[k];
            yBord[n] = yBord[k];
          }
          kBord = n;
        }
        if (m > 0)
        {
          n = -1;
          for (int k = 0; k <= kBord; k++)
          {
            if (m == k) continue;
            n++;
            xBord[n] = xBord[k];
            yBord[n] = yBord[k];
          }
          kBord = n;
        }
      }
      return;
    }  // end of BorderCorrect

    /// <summary>
    /// Straight lines (Rad ≤ 0) are scored by the distance DistPnt gives to their nearest hit
    /// segment, and radial lines by the distance to their nearest vertex. Both kinds compete on one
    /// running minimum. xr/yr are scratch copies of each line's points. When no line wins, kp and
    /// indLine stay 0 and the other outputs stay 0.
    /// </summary>
    public static void FindLine(double xx, double yy, int kLine, ref int[] k1, ref int[] k2,
                                ref double[] Rad,
                                ref double[] xRad, ref double[] yRad, ref double[] x,
                                ref double[] y,
                                out double rd,
                                out double xrd, out double yrd, out int kp, ref double[] xp,
                                ref double[] yp, ref double[] xr, ref double[] yr, out double xs,
                                out double ys,
                                out double az, out int indLine)

    // Finder line for find point (x,y). Result: rd and xrd,yrd - radius and center of line, if line is radial; 
    // kp, xp[], yp[] - index and list points of found trace; xs, ys - coordinates of near start point of trace
    // on line

    {
      double p = 3.1415926;
      int kod;
      int n, m, j, k, mj, kMax;
      double d, vt, dt, xt, yt, dj, vj, dvj, yyt, xxt, xxj, yyj, xj, yj, s;
      double xxx, yyy, xx1, yy1, xx2, yy2;

      kp = 0;
      indLine = 0;
      xs = ys = az = 0.0;

      dt = rd = xrd = yrd = 0.0;
      xt = yt = d = vt = dj = vj = dvj = yyt = xxt = xxj = yyj = xj = yj = s = 0.0;
      xxx = yyy = xx1 = yy1 = xx2 = yy2 = 0.0;

      kod = 0;
      n = m = j = k = mj = 0;

      // Error control !!!!!

      n = 999999;
      intArray(k1, ref n);
      intArray(k2, ref n);
      doubleArray(Rad, ref n);
      doubleArray(xRad, ref n);
      doubleArray(yRad, ref n);

      if (kLine > n)
      {
        MessageBox.Show("Index array FindLine");
        return;
      }

      // k2[kLine] is taken as the highest point index in use, so it is checked against the bound
      // of x and y.
      k = k2[kLine];

      n = 999999;
      doubleArray(x, ref n);
      doubleArray(y, ref n);

      if (k > n)
      {
        MessageBox.Show("Index array FindLine");
        return;
      }

      kMax = 999999;
      doubleArray(xp, ref kMax);
      doubleArray(yp, ref kMax);

      doubleArray(xr, ref kMax);
      doubleArray(yr, ref kMax);
      // End error control !!!!!


      dj = 9.9999999e6;
      for (mj = 1; mj <= kLine; mj++)
      {
        j = k1[mj];
        m = k2[mj];
        k = 0;
        // The line's points are copied 1-based into xr/yr, with k counting them.
        for (n = j; n <= m; n++)
        {
          k++;
          if (k > kMax)
          {
            MessageBox.Show("Index array FindLine");
            return;
          }
          xr[k] = x[n];
          yr[k] = y[n];
        }

        if (Rad[mj] <= 0.0)
        {
          vj = 999999.9;
          for (int i = 2; i <= k; i++)
          {
            DistPnt(xx, yy, xr[i - 1], yr[i - 1], xr[i], yr[i], out vt, out n,
                    out xt,
                    out yt);
            // Segments that DistPnt flags as not hit (n ≤ 0) are skipped, and only a strictly
            // closer segment replaces the best one.
            if (vj <= vt || n <= 0) continue;
            vj = vt;
            xxj = xt;
            yyj = yt;
            xxt = xr[i - 1];
            yyt = yr[i - 1];
            yyy = yr[i];
            xxx = xr[i];
            yj = yyy - yyt;
            xj = xxx - xxt;
            s = Math.Sqrt(xj * xj + yj * yj);

            // Eliminate small line if have line more large length

            if (s < 0.1)
            {
              // When the closest segment is shorter than 0.1, its ends are widened to neighbouring
              // vertices (i-2..i, or i-1..i+1 at the start), so the kept segment ends span more
              // than that tiny piece.
              if (i > 2)
              {
                xxt = xr[i - 2];
                yyt = yr[i - 2];
                xxx = xr[i];
                yyy = yr[i];
              }
              else if (i < k)
              {
                xxt = xr[i - 1];
                yyt = yr[i - 1];
                xxx = xr[i + 1];
                yyy = yr[i + 1];
              }
            }
          }

          // The foot point and segment ends are kept only when this line beats all earlier lines
          // and at least one segment was hit. vj stays at its start value when no segment was hit.
          if (dj > vj && vj < 999999.9)
          {
            dj = vj;
            kod = mj;
            xs = xxj;
            ys = yyj;

            xx1 = xxt;
            yy1 = yyt;
            xx2 = xxx;
            yy2 = yyy;
          }
          yj = yy2 - yy1;
          xj = xx2 - xx1;
          s = Math.Atan2(yj, xj);
          // Atan2 returns values in (-π, π]; adding 2p maps them to [0, 2p), so -π/2 becomes about
          // 3π/2.
          if (s < 0.0) s += 2.0 * p;
        }

        // Radial lines produce no foot point, so xs and ys keep whatever the last winning straight
        // line set, or 0.
        if (Rad[mj] > 0.0)
        {
          vj = 999999.9;
          for (int i = 1; i <= k; i++)
          {
            xj = xr[i] - xx;
            yj = yr[i] - yy;
            vt = Math.Sqrt(xj * xj + yj * yj);
            if (vj > vt)
            {
              vj = vt;
            }
          }

          if (dj > vj)
          {
            dj = vj;
            kod = mj;
          }

        }
      }

      //  FOUND INLIN     

      if (kod > 0)
      {
        indLine = kod;

        j = k1[kod];
        m = k2[kod];
        rd = Rad[kod];
        xrd = xRad[kod];
        yrd = yRad[kod];

        // This copy is 0-based, unlike the 1-based xr copy, so kp equals k2 - k1 of the found
        // line.
        k = -1;
        for (n = j; n <= m; n++)
        {
          k++;
          if (k > kMax)
          {
            MessageBox.Show("Index array FindLine");
            return;
          }
          xp[k] = x[n];
          yp[k] = y[n];
        }
        kp = k;
      }
    }  //end of FindLine

  /// <summary>
  /// Flips an edge between two triangles. The first search picks the triangle edge nearest to
  /// (xSel, ySel); the second picks the nearest edge in any other triangle. Each triangle's vertex
  /// opposite its chosen edge becomes an end of the new edge. Both old triangles are removed, the
  /// rest are compacted from index 1, and the two new triangles are appended, so kTin is unchanged
  /// when both triangles were found. Nothing changes if no edge is hit or TwoLine returns (0,0).
  /// </summary>
  public static void NewDiagonal(double xSel, double ySel, ref int kTin, int[] nTin,
                                  double[] xTin,
                                  double[] yTin, double[] zTin)

    {
      int n, m, i, t, kk;
      int p1 = 0, j = 0, k = 0, l = 0, kTr1 = 0, kTr2 = 0;
      int kDirect1 = 0, kDirect2 = 0;
      int[] np1 = new int[10];
      int[] np2 = new int[10];
      double[] xp1 = new double[10];
      double[] xp2 = new double[10];
      double[] yp1 = new double[10];
      double[] yp2 = new double[10];
      double[] zp1 = new double[10];
      double[] zp2 = new double[10];


      kk = 0;
      l = kk;
      k = kk;
      j = kk;
      t = kk;
      n = kk;
      i = kk;

      double d, dmin, xt, yt, x, y, z, x1, y1, z1, x2, y2, z2, x3, y3, z3;
      xt = yt = 0.0;
      x = y = z = x1 = y1 = z1 = x2 = y2 = z2 = x3 = y3 = z3 = 0.0;

      // There are m triangles starting at entries 1, 5, 9, …. The fourth slot is filled from the
      // first vertex, so n = 2..4 covers edges 1-2, 2-3 and 3-1.
      m = kTin / 4;
      k = -3;
      kTr1 = 0;
      dmin = 9.9999999e6;
      for (int mm = 1; mm <= m; mm++)
      {
        k += 4;
        np1[1] = nTin[k];
        xp1[1] = xTin[k];
        yp1[1] = yTin[k];
        zp1[1] = zTin[k];
        np1[2] = nTin[k + 1];
        xp1[2] = xTin[k + 1];
        yp1[2] = yTin[k + 1];
        zp1[2] = zTin[k + 1];
        np1[3] = nTin[k + 2];
        xp1[3] = xTin[k + 2];
        yp1[3] = yTin[k + 2];
        zp1[3] = zTin[k + 2];
        np1[4] = nTin[k];
        xp1[4] = xTin[k];
        yp1[4] = yTin[k];
        zp1[4] = zTin[k];
        for (n = 2; n <= 4; n++)
        {
          DistPnt(xSel, ySel, xp1[n - 1], yp1[n - 1], xp1[n], yp1[n], out d, out i,
                  out xt,
                  out yt);
          // kDirect1 records n, the edge that ends at vertex n. A DistPnt flag of 0 or less skips
          // the edge.
          if (i <= 0 || dmin <= d) continue;
          dmin = d;
          kTr1 = k;
          kDirect1 = n;
        }
      }

      k = -3;
      kTr2 = 0;
      dmin = 9.9999999e6;
      for (int mm = 1; mm <= m; mm++)
      {
        k += 4;
        // Skipping kTr1 makes this the nearest edge in any other triangle. For a point beside an
        // interior edge, that is the same edge as seen from the neighbouring triangle, since both
        // copies lie at the same distance.
        if (kTr1 == k) continue;
        np1[1] = nTin[k];
        xp1[1] = xTin[k];
        yp1[1] = yTin[k];
        zp1[1] = zTin[k];
        np1[2] = nTin[k + 1];
        xp1[2] = xTin[k + 1];
        yp1[2] = yTin[k + 1];
        zp1[2] = zTin[k + 1];
        np1[3] = nTin[k + 2];
        xp1[3] = xTin[k + 2];
        yp1[3] = yTin[k + 2];
        zp1[3] = zTin[k + 2];
        np1[4] = nTin[k];
        xp1[4] = xTin[k];
        yp1[4] = yTin[k];
        zp1[4] = zTin[k];
        for (int kk5 = 2; kk5 <= 4; kk5++)
        {
          DistPnt(xSel, ySel, xp1[kk5 - 1], yp1[kk5 - 1], xp1[kk5], yp1[kk5], out d, out n,
                  out xt,
                  out yt);
          if (n <= 0 || dmin <= d) continue;
          dmin = d;
          kTr2 = k;
          kDirect2 = kk5;
        }
      }

      k = kTr1;
      np1[1] = nTin[k];
      xp1[1] = xTin[k];
      yp1[1] = yTin[k];
      zp1[1] = zTin[k];
      np1[2] = nTin[k + 1];
      xp1[2] = xTin[k + 1];
      yp1[2] = yTin[k + 1];
      zp1[2] = zTin[k + 1];
      np1[3] = nTin[k + 2];
      xp1[3] = xTin[k + 2];
      yp1[3] = yTin[k + 2];
      zp1[3] = zTin[k + 2];
      np1[4] = nTin[k];
      xp1[4] = xTin[k];
      yp1[4] = yTin[k];
      zp1[4] = zTin[k];

      n = kTr2;
      np2[1] = nTin[n];
      xp2[1] = xTin[n];
      yp2[1] = yTin[n];
      zp2[1] = zTin[n];
      np2[2] = nTin[n + 1];
      xp2[2] = xTin[n + 1];
      yp2[2] = yTin[n + 1];
      zp2[2] = zTin[n + 1];
      np2[3] = nTin[n + 2];
      xp2[3] = xTin[n + 2];
      yp2[3] = yTin[n + 2];
      zp2[3] = zTin[n + 2];
      np2[4] = nTin[n];
      xp2[4] = xTin[n];
      yp2[4] = yTin[n];
      zp2[4] = zTin[n];

      // Maps each edge to its opposite vertex: edge 1-2 gives 3, 2-3 gives 1, and 3-1 gives 2.
      if (kDirect1 == 2) j = 3;

      if (kDirect1 == 3) j = 1;

      if (kDirect1 == 4) j = 2;

      if (kDirect2 == 2) k = 3;

      if (kDirect2 == 3) k = 1;

      if (kDirect2 == 4) k = 2;

      if (kDirect1 == 0) return;

      // t and p1 are the ends of the old edge; l and i are the opposite vertices of the first and
      // second triangle.
      t = np1[kDirect1 - 1];
      x3 = xp1[kDirect1 - 1];
      y3 = yp1[kDirect1 - 1];
      z3 = zp1[kDirect1 - 1];
      p1 = np1[kDirect1];
      x1 = xp1[kDirect1];
      y1 = yp1[kDirect1];
      z1 = zp1[kDirect1];

      l = np1[j];
      x = xp1[j];
      y = yp1[j];
      z = zp1[j];

      i = np2[k];
      x2 = xp2[k];
      y2 = yp2[k];
      z2 = zp2[k];

      n = 1;
      // A (0,0) result from TwoLine aborts the flip before any array is changed.
      TwoLine(x3, y3, x, y, x1, y1, x2, y2, out xt, out yt, ref n);
      if (xt == 0.0 && yt == 0.0) return;

      // The new triangles are (t, l, i) and (p1, l, i), each closed by repeating its first vertex,
      // so edge l-i replaces edge t-p1.
      np2[1] = t;
      xp2[1] = x3;
      yp2[1] = y3;
      zp2[1] = z3;
      np2[2] = l;
      xp2[2] = x;
      yp2[2] = y;
      zp2[2] = z;
      np2[3] = i;
      xp2[3] = x2;
      yp2[3] = y2;
      zp2[3] = z2;
      np2[4] = t;
      xp2[4] = x3;
      yp2[4] = y3;
      zp2[4] = z3;

      np2[5] = p1;
      xp2[5] = x1;
      yp2[5] = y1;
      zp2[5] = z1;
      np2[6] = l;
      xp2[6] = x;
      yp2[6] = y;
      zp2[6] = z;
      np2[7] = i;
      xp2[7] = x2;
      yp2[7] = y2;
      zp2[7] = z2;
      np2[8] = p1;
      xp2[8] = x1;
      yp2[8] = y1;
      zp2[8] = z1;

      k = -3;
      t = 0;
      for (int mm = 1; mm <= m; mm++)
      {
        k += 4;
        // Each block is read into np1 before being written at t, which never runs ahead of k+3, so
        // compacting in place never overwrites an entry not yet read.
        if (k == kTr1 || k == kTr2) continue;
        np1[1] = nTin[k];
        xp1[1] = xTin[k];
        yp1[1] = yTin[k];
        zp1[1] = zTin[k];
        np1[2] = nTin[k + 1];
        xp1[2] = xTin[k + 1];
        yp1[2] = yTin[k + 1];
        zp1[2] = zTin[k + 1];
        np1[3] = nTin[k + 2];
        xp1[3] = xTin[k + 2];
        yp1[3] = yTin[k + 2];
        zp1[3] = zTin[k + 2];
        np1[4] = nTin[k];
        xp1[4] = xTin[k];
        yp1[4] = yTin[k];
        zp1[4] = zTin[k];
        for (int kk1 = 1; kk1 <= 4; kk1++)
        {
          t++;
          nTin[t] = np1[kk1];
          xTin[t] = xp1[kk1];
          yTin[t] = yp1[kk1];
          zTin[t] = zp1[kk1];
        }
      }

      for (int mm = 1; mm <= 8; mm++)
      {
        t++;
        nTin[t] = np2[mm];
        xTin[t] = xp2[mm];
        yTin[t] = yp2[mm];
        zTin[t] = zp2[mm];
      }
      kTin = t;

    }  //end of NewDiagonal


    /// <summary>
    /// Deletes every triangle that in_out reports as containing (xSelect, ySelect). If none
    /// contains the point, it deletes the triangle whose centroid is nearest instead. Remaining
    /// triangles are compacted in place from index 1, and kt becomes four times their number.
    /// </summary>
    public static void TreDelete(double xSelect, double ySelect, ref int kt, ref int[] nt,
                                 ref double[] xt, ref double[] yt, ref double[] zt)

    {
      int m, n, k, j, i, jn, ind;
      int[] np = new int[5];
      double[] xtt = new double[5];
      double[] ytt = new double[5];
      double[] zt1 = new double[5];

      double xt1 = 0.0, t, r, x, y;


      // Error control !!!!!

      Cursor.Current = Cursors.WaitCursor;

      n = 999999;
      intArray(nt, ref n);
      doubleArray(xt, ref n);
      doubleArray(yt, ref n);
      doubleArray(zt, ref n);

      if (kt > n)
      {
        MessageBox.Show("Index array TreDelete");
        return;
      }
      // End error control !!!!!

      j = kt / 4;
      i = -3;
      k = 0;
      jn = 0;
      for (int mm = 1; mm <= j; mm++)
      {
        i += 4;
        np[0] = nt[i];
        xtt[0] = xt[i];
        ytt[0] = yt[i];
        zt1[0] = zt[i];
        np[1] = nt[i + 1];
        xtt[1] = xt[i + 1];
        ytt[1] = yt[i + 1];
        zt1[1] = zt[i + 1];
        np[2] = nt[i + 2];
        xtt[2] = xt[i + 2];
        ytt[2] = yt[i + 2];
        zt1[2] = zt[i + 2];
        np[3] = nt[i + 3];
        xtt[3] = xt[i + 3];
        ytt[3] = yt[i + 3];
        zt1[3] = zt[i + 3];

        m = 3;
        // in_out receives the four 0-based points with m = 3. A positive result counts the
        // triangle as containing the point, and it is dropped.
        n = in_out(m, ref xtt, ref ytt, xSelect, ySelect);

        if (n > 0) jn++;

        if (n <= 0)
        {
          k++;
          nt[k] = np[0];
          xt[k] = xtt[0];
          yt[k] = ytt[0];
          zt[k] = zt1[0];

          k++;
          nt[k] = np[1];
          xt[k] = xtt[1];
          yt[k] = ytt[1];
          zt[k] = zt1[1];

          k++;
          nt[k] = np[2];
          xt[k] = xtt[2];
          yt[k] = ytt[2];
          zt[k] = zt1[2];

          k++;
          nt[k] = np[3];
          xt[k] = xtt[3];
          yt[k] = ytt[3];
          zt[k] = zt1[3];
        }
      }

      kt = k;
      // If any triangle was removed, the method ends here. Otherwise compaction rewrote each block
      // in its own place, leaving the arrays unchanged for the centroid search.
      if (jn > 0) return;

      // Nothing point in triangle TIN

      // Search triangle near point

      xt1 = 9.9999999e6;
      ind = 0;
      i = -3;
      for (int mm = 1; mm <= j; mm++)
      {
        i += 4;

        xtt[1] = xt[i];
        ytt[1] = yt[i];
        xtt[2] = xt[i + 1];
        ytt[2] = yt[i + 1];
        xtt[3] = xt[i + 2];
        ytt[3] = yt[i + 2];

        // The centroid is the mean of the three vertices; for (0,0), (3,0), (0,3) it is (1,1).
        t = (xtt[1] + xtt[2] + xtt[3]) / 3.0;
        y = (ytt[1] + ytt[2] + ytt[3]) / 3.0;
        x = xSelect - t;
        y = ySelect - y;
        r = Math.Sqrt(x * x + y * y);

        // Only a strictly nearer centroid replaces ind, so ties keep the first triangle. When
        // there are no triangles, ind stays 0 and nothing is removed.
        if (r >= xt1) continue;
        xt1 = r;
        ind = i;
      }

      // End search triangle near point

      // Elimination triangle near point

      i = -3;
      k = 0;
      for (int mm = 1; mm <= j; mm++)
      {
        i += 4;

        np[0] = nt[i];
        xtt[0] = xt[i];
        ytt[0] = yt[i];
        zt1[0] = zt[i];
        np[1] = nt[i + 1];
        xtt[1] = xt[i + 1];
        ytt[1] = yt[i + 1];
        zt1[1] = zt[i + 1];
        np[2] = nt[i + 2];
        xtt[2] = xt[i + 2];
        ytt[2] = yt[i + 2];
        zt1[2] = zt[i + 2];
        np[3] = nt[i + 3];
        xtt[3] = xt[i + 3];
        ytt[3] = yt[i + 3];
        zt1[3] = zt[i + 3];

        if (ind == i) continue;

        k++;
        nt[k] = np[0];
        xt[k] = xtt[0];
        yt[k] = ytt[0];
        zt[k] = zt1[0];

        k++;
        nt[k] = np[1];
        xt[k] = xtt[1];
        yt[k] = ytt[1];
        zt[k] = zt1[1];

        k++;
        nt[k] = np[2];
        xt[k] = xtt[2];
        yt[k] = ytt[2];
        zt[k] = zt1[2];

        k++;
        nt[k] = np[3];
        xt[k] = xtt[3];
        yt[k] = ytt[3];
        zt[k] = zt1[3];
      }

      kt = k;
      return;

    }  //End of TreDelete

  }





}
