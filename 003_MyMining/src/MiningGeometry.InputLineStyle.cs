/*
 * Draws polylines in several dash and dot styles on a WinForms paint surface, draws rotated labels
 * over a white backing stroke, resamples a polyline at a fixed spacing, and searches an angle
 * table for the nearest direction. InputLineStyle converts the world coordinates in xr/yr to
 * window pixels through XYtoWIN, writing them into x/y, and then walks each segment along its
 * heading, emitting dashes, marks and dots. AddVertex keeps the polyline vertices that coincide
 * with known points and then generates interpolated points between them. NearLine turns a search
 * angle in half-arc-minute steps until some table direction falls within tolerance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace MyMining
{
   internal partial class MiningGeometry
   {
      /// <summary>
      /// Draws points 0..kr as one polyline. The caller's x and y arrays are overwritten with
      /// window coordinates, jColor is left at width iWid, and iColor is used only for the dots of
      /// styles 6 and 7.
      /// </summary>
      public static void InputLineStyle(PaintEventArgs e, SolidBrush iColor, Pen jColor,
         int iStyle, int iWid, int kr, double[] xr, double[] yr, double[] x, double[] y,
         double scaleWin, double xBegX, double yBegY, int xBegWin, int yBegWin)
      {
         Graphics g = e.Graphics;

         int x1, y1, x2, y2,
            ik, il, kk, km;
         double xp, yp, xq, yq,
               diffX, diffY, dist, attack,
               dLine, gapLine, gapMark, pPi = 3.1415926;

         xq = yq = 0.00;

         x1 = y1 = y2 = x2 = 0;
         // number starts very large and is passed by reference to doubleArray for each of the four
         // arrays; kr is then checked against that result minus 3.
         int number = 999999;

         doubleArray(xr, ref number);
         doubleArray(yr, ref number);
         doubleArray(x, ref number);
         doubleArray(y, ref number);
         number = number - 3;

         // An out-of-range kr shows a message box and draws nothing.
         if (kr > number)
         {
            MessageBox.Show("Index array InputLineStyle");
            return;
         }

         // Styles above 7 return before any conversion. Styles below 1 still convert x/y and set
         // the pen width, but they match no drawing branch.
         if (iStyle > 7)
            return;

         jColor.DashStyle = DashStyle.Solid;
         // km, kk and il become dash length, gap length and mark length, measured in window pixels
         // along each segment.
         StyleParameters(iStyle,        // Provides style of displayed line
                  out km, out kk, out il);
                  // km, kk, il = display parameters of line style

         dLine = 1.00 * km;
         gapLine = 1.00 * kk;
         gapMark = 1.00 * il;

         ik = kr;

         // Conversion runs before any drawing, so every segment below reads x/y in pixels, never
         // xr/yr.
         for (int k = 0; k <= kr; k++)
         {
            XYtoWIN(xr[k], yr[k], scaleWin, xBegX, yBegY, xBegWin, yBegWin,
               out int xout, out int yout);
            x[k] = xout;
            y[k] = yout;
         }

         jColor.Width = iWid;

         for (int i = 1; i <= ik; i++)
         {
            diffX = x[i] - x[i - 1];
            diffY = y[i] - y[i - 1];
            dist = Math.Sqrt(diffX * diffX + diffY * diffY);
            // The heading is normalised into [0, 2π). Cos and sin of it give the unit step used to
            // place each dash end.
            attack = Math.Atan2(diffY, diffX);

            if (attack < 0.00)
               attack = attack + 2.00 * pPi;

            // Styles 1 and 2 draw the same plain segment, with no pattern.
            if (iStyle == 1 || iStyle == 2)
            {
               x1 = Convert.ToInt32(x[i - 1]);
               y1 = Convert.ToInt32(y[i - 1]);
               x2 = Convert.ToInt32(x[i]);
               y2 = Convert.ToInt32(y[i]);
               g.DrawLine(jColor, x1, y1, x2, y2);
            }

            // Dash-gap pattern restarting at every vertex. For example, with dist 25, dLine 10 and
            // gapLine 5, ker reaches 10 and a dash is drawn over 0..10; ker then becomes 15, so
            // the next dash starts at 15; ker reaches 25 ≥ dist, so the last dash runs from 15 to
            // the vertex. The loop grows only by dLine and gapLine, so it ends only when their sum
            // is positive.
            if (iStyle == 3 || iStyle == 4)
            {
               xp = x[i - 1];
               yp = y[i - 1];
               double ker = 0.0;
               do
               {
                  ker = ker + dLine;
                  // When the dash would reach the segment end, it is cut at the vertex itself, so
                  // no dash overshoots into the next segment.
                  if (ker >= dist)
                  {
                     xq = x[i];
                     yq = y[i];
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                     break;
                  }
                  else
                  {
                     xq = xp + dLine * Math.Cos(attack);
                     yq = yp + dLine * Math.Sin(attack);
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                  }

                  // A gap that reaches the end leaves the rest of the segment blank.
                  ker = ker + gapLine;
                  if (ker >= dist)
                     break;

                  xp = xq + gapLine * Math.Cos(attack);
                  yp = yq + gapLine * Math.Sin(attack);
               } while (ker < dist);
            }

            // Style 5 repeats dash, gap, short mark of length gapMark, gap. Each part is clipped
            // at the vertex the same way as the style 3/4 dash.
            if (iStyle == 5)
            {
               xp = x[i - 1];
               yp = y[i - 1];
               double ker = 0.0;
               do
               {
                  ker = ker + dLine;
                  if (ker >= dist)
                  {
                     xq = x[i];
                     yq = y[i];
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                     break;
                  }
                  else
                  {
                     xq = xp + dLine * Math.Cos(attack);
                     yq = yp + dLine * Math.Sin(attack);
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                  }

                  ker = ker + gapLine;
                  if (ker >= dist)
                     break;

                  xp = xq + gapLine * Math.Cos(attack);
                  yp = yq + gapLine * Math.Sin(attack);
                  ker = ker + gapMark;
                  if (ker >= dist)
                  {
                     xq = x[i];
                     yq = y[i];
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                     break;
                  }
                  else
                  {
                     xq = xp + gapMark * Math.Cos(attack);
                     yq = yp + gapMark * Math.Sin(attack);
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                  }

                  ker = ker + gapLine;
                  if (ker >= dist)
                     break;

                  xp = xq + gapLine * Math.Cos(attack);
                  yp = yq + gapLine * Math.Sin(attack);
               } while (ker < dist);
            }

            // Style 6 repeats dash, gap, dot, gap. The dot adds nothing to ker, so it sits between
            // two gaps of length gapLine.
            if (iStyle == 6)
            {
               xp = x[i - 1];
               yp = y[i - 1];
               double ker = 0.0;
               do
               {
                  ker = ker + dLine;
                  if (ker >= dist)
                  {
                     xq = x[i];
                     yq = y[i];
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                     break;
                  }
                  else
                  {
                     xq = xp + dLine * Math.Cos(attack);
                     yq = yp + dLine * Math.Sin(attack);
                     x1 = Convert.ToInt32(xp);
                     y1 = Convert.ToInt32(yp);
                     x2 = Convert.ToInt32(xq);
                     y2 = Convert.ToInt32(yq);
                     g.DrawLine(jColor, x1, y1, x2, y2);
                  }

                  ker = ker + gapLine;
                  if (ker >= dist)
                     break;

                  xp = xq + gapLine * Math.Cos(attack);
                  yp = yq + gapLine * Math.Sin(attack);
                  // The next gap is measured from the dot's centre, so xq is moved onto the dot.
                  xq = xp;
                  yq = yp;
                  x1 = Convert.ToInt32(xp);
                  y1 = Convert.ToInt32(yp);
                  // The 2×2 square offset by one pixel centres the dot on the rounded position.
                  g.FillRectangle(iColor, x1 - 1, y1 - 1, 2, 2);

                  ker = ker + gapLine;
                  if (ker >= dist)
                     break;

                  xp = xq + gapLine * Math.Cos(attack);
                  yp = yq + gapLine * Math.Sin(attack);
               } while (ker < dist);
            }

            // Style 7 places a dot every gapLine pixels. No dot is drawn at the start vertex, nor
            // at a position exactly at dist, because ker ≥ dist breaks first.
            if (iStyle == 7)
            {
               xp = x[i - 1];
               yp = y[i - 1];
               double ker = 0.0;
               do
               {
                  ker = ker + gapLine;
                  if (ker >= dist)
                     break;

                  xq = xp + gapLine * Math.Cos(attack);
                  yq = yp + gapLine * Math.Sin(attack);
                  xp = xq;
                  yp = yq;
                  x1 = Convert.ToInt32(xp);
                  y1 = Convert.ToInt32(yp);
                  g.FillRectangle(iColor, x1 - 1, y1 - 1, 2, 2);
               } while (ker < dist);
            }
         }

         // The pen leaves with a solid dash style for later callers.
         jColor.DashStyle = DashStyle.Solid;
      }

      /// <summary>
      /// Draws tText at (x, y), turned by angle degrees. hText is the font size and also sets the
      /// backing stroke. iParam 0 starts the text at the point, iParam 1 centres it, and 2 or more
      /// draws only the backing. iFont 1 selects bold Verdana, iFont 2 selects Arial, and other
      /// values draw no text.
      /// </summary>
      public static void ContourText(PaintEventArgs e, string tText,
         int x, int y, int hText, int angle, SolidBrush iColor, int iParam, int iFont)
      {
         double mPi = 3.1415926, alpha = 0.00;
         int x1, y1, x2, y2;

         Graphics g = e.Graphics;

         g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
         Font TextFont = new Font("Verdana", hText, FontStyle.Bold);
         Font ArialFont = new Font("Arial", hText);
         Point origin = new Point(x, y);

         alpha = angle * mPi / 180.000;
         // The white backing stroke is an estimate of the text's extent, about tText.Length·hText
         // long and always centred on (x, y), even when the text is left-aligned. For example, 4
         // characters at hText 10 and angle 0 give a stroke from x−20 to x+20, with width 10/2 = 5
         // by integer division.
         x1 = x - Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(alpha));
         y1 = y - Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(alpha));
         x2 = x + Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(alpha));
         y2 = y + Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(alpha));

         Point begLine = new Point(x1, y1);
         Point endLine = new Point(x2, y2);
         Pen blankPen = new Pen(Brushes.White);
         blankPen.Width = hText / 2;
         g.DrawLine(blankPen, begLine, endLine);
         blankPen.Dispose();

         // Translating before rotating makes (0, 0) the anchor and rotates the text about it.
         // Screen y grows downward, so a positive angle turns the text clockwise, matching the
         // sin/cos direction of the backing stroke.
         g.TranslateTransform(origin.X, origin.Y);
         g.RotateTransform(angle);

         if (iParam < 2)
         {
            StringFormat format = new StringFormat(StringFormatFlags.NoClip);
            if (iParam == 0)
            {
               format.Alignment = StringAlignment.Near;
            }
            if (iParam == 1)
            {
               format.Alignment = StringAlignment.Center;
            }
            format.LineAlignment = StringAlignment.Center;
            if (iFont == 1)
            {
               g.DrawString(tText, TextFont, iColor, 0, 0, format);
            }
            if (iFont == 2)
            {
               g.DrawString(tText, ArialFont, iColor, 0, 0, format);
            }
            format.Dispose();
         }

         // The rotation and translation are undone in reverse order, so later drawing on g uses
         // the transform it had before this call.
         g.RotateTransform(-angle);
         g.TranslateTransform(-origin.X, -origin.Y);
         TextFont.Dispose();
         ArialFont.Dispose();
      }

      /// <summary>
      /// Reads vertices 1..k of x/y and points 0..kPnt of xPnt/yPnt/zPnt. It writes kt generated
      /// points into xt/yt/zt from index 1 and uses xd/yd/zd as scratch from index 1. Only the sign
      /// of radLine is tested.
      /// </summary>
      public static void AddVertex(
         double sDist, int k, string[] sName,        // Arguments of input
         double[] x, double[] y, double[] z,         // Data in
         double radLine, int kPnt, double[] xPnt,    // Data in
         double[] yPnt, double[] zPnt,               // Data in
         out int kt, double[] xt, double[] yt, double[] zt, // Data out
         double[] xd, double[] yd, double[] zd)             // Working arrays
      {
         int i1, i2;
         double diffX, diffY, diffZ, dist, xnew, ynew, znew,
               ker, distC, attack, dzw,
               tol = 0.003, pPi = 3.1415926;

         // Each vertex keeps the first known point within tol in plan (x, y only), copying that
         // point's z. Vertices with no such point are dropped, and i2 counts the survivors.
         kt = 0;
         i2 = 0;
         for (int i = 1; i <= k; i++)
         {
            for (int j = 0; j <= kPnt; j++)
            {
               diffX = x[i] - xPnt[j];
               diffY = y[i] - yPnt[j];
               dist = Math.Sqrt(diffX * diffX + diffY * diffY);
               if (dist < tol)
               {
                  i2 = i2 + 1;
                  xd[i2] = xPnt[j];
                  yd[i2] = yPnt[j];
                  zd[i2] = zPnt[j];
                  break;
               }
            }
         }

         // A negative radLine matches neither branch, so kt stays 0.
         if (radLine == 0.00)
         {
            kt = 0;
            ker = 0.00;
            for (int i = 2; i <= i2; i++)
            {
               diffX = xd[i] - xd[i - 1];
               diffY = yd[i] - yd[i - 1];
               dist = Math.Sqrt(diffX * diffX + diffY * diffY);
               // Segments no longer than sDist produce no points. The loop below ends only if
               // sDist is positive.
               if (dist <= sDist)
                  continue;

               attack = Math.Atan2(diffY, diffX);
               if (attack < 0.00)
                  attack = attack + 2.00 * pPi;

               dzw = zd[i] - zd[i - 1];
               ker = 0.00;

               // Points are placed every sDist from the segment start, with z interpolated
               // linearly. With dist 10 and sDist 3, ker 3 and 6 add points; ker 9 leaves 1 ≤ 1.5
               // to the end and is skipped, and ker 12 stops. The vertices themselves are never
               // copied into xt.
               do
               {
                  ker = ker + sDist;
                  if (ker < dist)
                  {
                     distC = dist - ker;
                     if (distC > 0.50 * sDist)
                     {
                        xnew = xd[i - 1] + ker * Math.Cos(attack);
                        ynew = yd[i - 1] + ker * Math.Sin(attack);
                        znew = zd[i - 1] + ker * dzw / dist;
                        kt = kt + 1;
                        xt[kt] = xnew;
                        yt[kt] = ynew;
                        zt[kt] = znew;
                     }
                  }
               } while (ker < dist);
            }
         }

         // The same resampling as the radLine 0 branch, followed by snapping.
         if (radLine > 0.00)
         {
            kt = 0;
            ker = 0.00;
            for (int i = 2; i <= i2; i++)
            {
               diffX = xd[i] - xd[i - 1];
               diffY = yd[i] - yd[i - 1];
               dist = Math.Sqrt(diffX * diffX + diffY * diffY);
               if (dist <= sDist)
                  continue;

               attack = Math.Atan2(diffY, diffX);
               if (attack < 0.00)
                  attack = attack + 2.00 * pPi;

               dzw = zd[i] - zd[i - 1];
               ker = 0.00;

               do
               {
                  ker = ker + sDist;
                  if (ker < dist)
                  {
                     distC = dist - ker;
                     if (distC > 0.50 * sDist)
                     {
                        xnew = xd[i - 1] + ker * Math.Cos(attack);
                        ynew = yd[i - 1] + ker * Math.Sin(attack);
                        znew = zd[i - 1] + ker * dzw / dist;
                        kt = kt + 1;
                        xt[kt] = xnew;
                        yt[kt] = ynew;
                        zt[kt] = znew;
                     }
                  }
               } while (ker < dist);
            }

            // Each generated point is moved in plan onto the nearest input vertex 1..k, while its
            // interpolated z is kept. If k is below 1, i1 stays 0 and x[0]/y[0] is used.
            for (int i = 1; i <= kt; i++)
            {
               dist = 9999999.0;
               i1 = 0;
               for (int j = 1; j <= k; j++)
               {
                  diffX = xt[i] - x[j];
                  diffY = yt[i] - y[j];
                  distC = Math.Sqrt(diffX * diffX + diffY * diffY);
                  if (distC < dist)
                  {
                     dist = distC;
                     i1 = j;
                  }
               }
               xt[i] = x[i1];
               yt[i] = y[i1];
            }
         }
      }

      /// <summary>
      /// Looks through directions 0..kDir of dirAngle, starting at dirLine. numLine receives the
      /// nIndex of the first direction found, and stays 0 when none matches or ik is neither 1 nor
      /// 2.
      /// </summary>
      public static void NearLine(int kDir,
         double[] dirAngle, int[] nIndex,  // Data in
         double dirLine,                   // Data in
         out int numLine, int ik)          // Data out
      {
         numLine = 0;
         double tolOrient, tolOrient2, pPi = 3.1415926;
         // 2·360·60 steps of 2π/43200 radians (half an arc-minute) cover one full turn. The loop
         // runs id + 1 times, so the start angle is tested again at the end.
         int id = 2 * 360 * 60;

         tolOrient = 2.00 * pPi / 43200.00;
         // The tolerance is 1% wider than the step, so the windows of neighbouring steps overlap
         // and a direction lying between two steps is still caught.
         tolOrient2 = tolOrient + 0.01 * tolOrient;
         double attack = dirLine;

         if (ik == 1)
         {
            // Backing off one step before the first increment makes dirLine itself the first angle
            // tested. ik 1 sweeps toward increasing angles and wraps at 2π.
            attack = attack - tolOrient;
            for (int i = 0; i <= id; i++)
            {
               attack = attack + tolOrient;
               if (attack >= 2.00 * pPi)
                  attack = attack - 2.00 * pPi;

               for (int j = 0; j <= kDir; j++)
               {
                  double diffAngle = dirAngle[j] - attack;
                  if (Math.Abs(diffAngle) <= tolOrient2)
                  {
                     numLine = nIndex[j];
                     return;
                  }
               }
            }
         }

         if (ik == 2)
         {
            // ik 2 mirrors this, sweeping toward decreasing angles and wrapping below 0. Its first
            // tested angle is again dirLine.
            attack = attack + tolOrient;
            for (int i = 0; i <= id; i++)
            {
               attack = attack - tolOrient;
               if (attack < 0.00)
                  attack = attack + 2.00 * pPi;

               for (int j = 0; j <= kDir; j++)
               {
                  double diffAngle = dirAngle[j] - attack;
                  if (Math.Abs(diffAngle) <= tolOrient2)
                  {
                     numLine = nIndex[j];
                     return;
                  }
               }
            }
         }
      }
   }
}
