/*
 * Draws a profile strip for a section line on a print page and builds the geometry behind it.
 * PrintLineSect clips mapped lines to a rectangle around the section. It plots each clipped point
 * with chainage along the vertical pixel axis and signed offset across it. Print_Curve draws that
 * chainage axis with tick labels, or with marks where route curves begin and end. LineSpln
 * densifies a control polyline into a smooth cubic curve, and BorderX builds a strip of triangles
 * along the section inside a border polygon. FindSection intersects the section with those
 * triangles, reading them in the four-vertices-per-triangle, 1-based layout that BorderX writes.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace MyProfile { internal partial class BorderPointMerger : GeneralDll.SurveyGeometry
{
   /// <summary>
   /// Plots the parts of each line k (points k1[k]..k2[k] of xLin, yLin, for k from 1 to kLin) that
   /// fall inside a rectangle centred on the section (x1,y1)-(x2,y2). Chainage maps to vertical
   /// pixels from iy1, and offset maps to horizontal pixels about ix1 + ih/2. PrintIntersect is
   /// handed each drawn segment so it can be labelled.
   /// </summary>
   public static void PrintLineSect(PrintPageEventArgs e, 
              double efk, double pik1, double pik2, 
              double x1, double y1, double x2, double y2,
              int kLin, int[] nLineCode, int[] k1, int[] k2, 
              double[] xLin, double[] yLin, int kSymbLine,
              string[] sDescr, int[] nSign,
              int ix1, int iy1, int ix2, int iy2, double pikBeg,
              double sPixInch, int iScaleHor, int ih, int iFont,
              int kb, 
              double[] xb, double[] yb, double[] xf, double[] yf, 
              int[] kd1, int[] kd2, double[] xd, double[] yd, 
              int[] nr, double[] xr, double[] yr )
   {
      Graphics gr = e.Graphics;
      string sIND = "";
      // s1r approximates pi and is the constant behind every angle wrap into [0, 2*s1r) below.
      double pik, x, y, Alpha, Alpha1, alpha2, asum, ro, ro1,
          s1r = 3.1415926;

      // PrintIntersect fills ni and nsect through k5; after the loop they are read back from index
      // 1 as the vertical pixel positions and numbers of the labels.
      int[] ni = new int[15];
      int[] nsect = new int[15];

      double[] xppp = new double[10];
      double[] yppp = new double[10];

      pik = x = y = 0.0;

      Pen myPen = new Pen( Color.Black );
      SolidBrush myBrush = new SolidBrush( Color.Black );

      SolidBrush myBrushW = new SolidBrush( Color.White ); 

      double x2y2, sx2y2, angle, angle1;
      double xback, yback;
      double xbeg, ybeg, xend, yend;
      double sxy, swidth, dss;
      double ff, fi3;
      double difang, difang1;
      int nf, ih2;
      int n, nv, k, kk, kss;
      int i1, i2;
      int j1, j2;
      int ii2, jj2;
      int ll, nd, k5;

      x2y2 = x2 - x1;
      sx2y2 = y2 - y1;

      // sxy is the section length less 0.1, so the rectangle stops 0.05 short of each end;
      // (0,0)-(10,0) gives sxy = 9.9, with ends at x = 0.05 and 9.95.
      sxy = Math.Sqrt(x2y2 * x2y2 + sx2y2 * sx2y2) - 0.1;

      angle = Math.Atan2(sx2y2, x2y2);

      if (angle < 0)
         angle = angle + 2 * s1r;

      // angle1 is the section direction turned a quarter turn; the rectangle's long sides are
      // offset along it.
      angle1 = angle + 0.5 * s1r;
      if (angle1 > 2 * s1r)
         angle1 = angle1 - 2 * s1r;

      xback = 0.5 * (x1 + x2);
      yback = 0.5 * (y1 + y2);

      xbeg = xback - 0.5 * sxy * Math.Cos(angle);
      ybeg = yback - 0.5 * sxy * Math.Sin(angle);
      xend = xback + 0.5 * sxy * Math.Cos(angle);
      yend = yback + 0.5 * sxy * Math.Sin(angle);

      x2y2 = xb[3] - xb[0];
      sx2y2 = yb[3] - yb[0];
      // swidth is the full rectangle width, so each long side lies 0.5 * swidth from the section
      // line; a distance of 4.1 between xb[0] and xb[3] puts the sides at offsets of plus and
      // minus 2.0.
      swidth = Math.Sqrt(x2y2 * x2y2 + sx2y2 * sx2y2) - 0.1;

      ih2 = ih / 2;

      //Четыре точки полигона обрамления
      xppp[0] = xbeg + 0.5 * swidth * Math.Cos(angle1);
      yppp[0] = ybeg + 0.5 * swidth * Math.Sin(angle1);

      xppp[1] = xend + 0.5 * swidth * Math.Cos(angle1);
      yppp[1] = yend + 0.5 * swidth * Math.Sin(angle1);

      xppp[2] = xend - 0.5 * swidth * Math.Cos(angle1);
      yppp[2] = yend - 0.5 * swidth * Math.Sin(angle1);

      xppp[3] = xbeg - 0.5 * swidth * Math.Cos(angle1);
      yppp[3] = ybeg - 0.5 * swidth * Math.Sin(angle1);

      // The fifth vertex repeats the first to close the polygon, and nf = 4 is the number of sides
      // passed to ClipLine.
      xppp[4] = xppp[0];
      yppp[4] = yppp[0];

      nf = 4;

      // A ground length d takes 10 * d / (dss * sPixInch) pixels: iScaleHor 500 gives dss 5, and
      // with sPixInch 0.25 an offset of 2.5 lands 20 pixels from the axis.
      dss = 0.01 * iScaleHor;

      // k5 counts the labels PrintIntersect has stored; it is passed by reference and decides
      // whether the label pass after the loop runs.
      k5 = 0;

      //Отсечь линии полигоном обрамления
      for (k = 1; k <= kLin; k++)
      {
         i1 = k1[k];
         i2 = k2[k];
         // Each line's points are copied into xf, yf from index 0, leaving nv as the index of the
         // last point rather than the count.
         nv = -1;
         for (n = i1; n <= i2; n++)
         {
            nv = nv + 1;
            xf[nv] = xLin[n];
            yf[nv] = yLin[n];
         }

         // The code below reads nd as the index of the last clipped piece and skips the line when
         // nd is negative; piece n spans xd, yd from kd1[n] to kd2[n].
         ClipLine(nf, xppp, yppp, nv, xf, yf, pik, x, y, out nd, kd1, kd2, xd, yd, nr, xr, yr);

         if (nd >= 0)
         {
            //определить точки пересечения
            for (n = 0; n <= nd; n++)
            {
               j1 = kd1[n];
               j2 = kd2[n];
               // kss restarts at 0 for each piece, so xr, yr hold that piece's points at indexes
               // 1..kss, and a piece with one point draws nothing.
               kss = 0;

               for (ll = j1; ll <= j2; ll++)
               {
                  //Определить текущую ориентацию выработки
                  ff = x2 - x1;
                  fi3 = y2 - y1;

                  alpha2 = Math.Atan2(fi3, ff);

                  if (alpha2 < 0)
                     alpha2 = alpha2 + 2 * s1r;

                  // Alpha and Alpha1 are the directions a quarter turn to either side of the
                  // section, wrapped into [0, 2*s1r); they do not depend on the point and come out
                  // the same on every pass.
                  Alpha = alpha2 + 0.5 * s1r;
                  if (Alpha >= 2 * s1r)
                     Alpha = Alpha - 2 * s1r;

                  Alpha1 = alpha2 - 0.5 * s1r;
                  if (Alpha1 < 0)
                     Alpha1 = Alpha1 + 2 * s1r;

                  //определить расстояние от точки до линии сечения
                  DistPnt(xd[ll], yd[ll], x1, y1, x2, y2,
                            out asum, out nv, out xback, out yback);

                  // Only when the nv that DistPnt returns is positive is asum given a sign, using
                  // the foot point (xback, yback) from the same call.
                  if (nv > 0)
                  {
                     ro = asum;
                     ff = xd[ll] - xback;
                     fi3 = yd[ll] - yback;

                     ro1 = Math.Atan2(fi3, ff);

                     if (ro1 < 0)
                        ro1 = ro1 + 2 * s1r;

                     // difang and difang1 are the angular gaps between the foot-to-point direction
                     // and each side direction, folded into [0, s1r]; a point whose direction is
                     // nearer Alpha gets a negative offset. For a section along +x, Alpha is a
                     // quarter turn, so a point on the +y side becomes negative.
                     difang = Math.Abs(Alpha - ro1);
                     if (difang > s1r)
                        difang = 2 * s1r - difang;
                     difang1 = Math.Abs(Alpha1 - ro1);
                     if (difang1 > s1r)
                        difang1 = 2 * s1r - difang1;

                     if (difang < difang1)
                        asum = -ro;
                  }

                  //Определить растояние от х1у1 до текущей точки
                  if (efk > 0)
                  {
                     ff = xback - x1;
                     fi3 = yback - y1;
                  }
                  if (efk < 0)
                  {
                     ff = xback - x2;
                     fi3 = yback - y2;
                  }

                  // The foot point's chainage is measured from (x1,y1) when efk is positive and
                  // from (x2,y2) when it is negative, then scaled by efk. With efk = -1, a foot 3
                  // units from (x2,y2) gets pikBeg - 3; efk = 0 puts every point at pikBeg.
                  ro1 = efk * Math.Sqrt(ff * ff + fi3 * fi3);

                  kss++;
                  xr[kss] = pikBeg + ro1;
                  yr[kss] = asum;
               }

               if (kss > 1)
               {
                  //Произвести основные построения
                  for (kk = 2; kk <= kss; kk++)
                  {
                     //Верхние границы линий пересечения
                     ro1 = yr[kk - 1] / dss;
                     // Offset maps to horizontal pixels about the centre column ix1 + ih2, with
                     // positive offsets to the left; yr = 2.5 with dss 5 and sPixInch 0.25 gives
                     // 20 pixels left of centre.
                     i1 = ix1 + ih2 - Convert.ToInt32(10.0 * ro1 / sPixInch);
                     //Нижние границы линий пересечения
                     ro1 = yr[kk] / dss;
                     i2 = ix1 + ih2 - Convert.ToInt32(10.0 * ro1 / sPixInch);
                     //Координаты по пикетажу
                     ro1 = (xr[kk - 1] - pik1) / dss;
                     // Chainage maps to vertical pixels counted down from iy1, with pik1 at iy1.
                     j1 = iy1 + Convert.ToInt32(10.0 * ro1 / sPixInch);
                     ro1 = (xr[kk] - pik1) / dss;
                     j2 = iy1 + Convert.ToInt32(10.0 * ro1 / sPixInch);

                     // A segment is drawn and labelled only when its second end j2 stays at or
                     // above the bottom edge iy2.
                     if (j2 <= iy2)
                     {
                        myPen.Width = 1f;

                        gr.DrawLine(myPen,
                            i1, j1, i2, j2);

                        // The label anchor is the centre column at the middle height of the drawn
                        // segment.
                        ii2 = ix1 + ih2 ;
                        jj2 = (j1 + j2) / 2;

                        PrintIntersect(e, kSymbLine, sDescr, nSign, nLineCode[k],
                                    xr[kk - 1], yr[kk - 1],
                                    xr[kk], yr[kk], ii2, jj2, iFont, ref k5, ni, nsect);
                     }
                  }
               }
            }
         }
      }

      // Both brushes outlive the line loop because the label pass uses them; both return paths
      // dispose them.
      myPen.Dispose();

      if (k5 == 0)
      {
         myBrush.Dispose();
         myBrushW.Dispose();
         return;
      }

      //Нанесение отметок отсеченных участков
      for (ll = 1; ll <= k5; ll++)
      {
         ii2 = ix1 + ih2;
         jj2 = ni[ll];

         sIND = String.Format("{0}", nsect[ll]);

         // Each label is a white box that wipes what lies under it, with the number drawn over it
         // rotated by 90.
         gr.FillRectangle(myBrushW, ii2 - iFont - 3, jj2 - iFont, iFont, 2 * iFont);

         RotTextPrevPrint(e, sIND,
                     ii2 - iFont / 2 - 2,
                     jj2 - iFont, iFont, 90, 
                     myBrush, 0);
      }

      myBrush.Dispose();
      myBrushW.Dispose();
   }

   /// <summary>
   /// Draws the chainage axis as a vertical line at ix1 + ih/2 from iy1 down to pik2. With exactly
   /// two vertices in kTop it adds tick labels every 100 units; with more vertices it marks where
   /// each interior vertex's curve begins and ends and draws an offset line along that curve's
   /// extent.
   /// </summary>
   public static void Print_Curve(PrintPageEventArgs e,
                double pikZero, double sPixInch, double pik1,
                double pik2, int ih,
                int ix1, int iy1, int ix2, int iy2, int iFont,
                int iScaleHor, int kTop, string[] nameTop,
                double[] xTop, double[] yTop, double[] pikTop,
                double[] angTop, double[] radTop, double[] tanTop,
                double[] curTop, double[] domTop, double[] bisTop,
                double[] begTop, double[] endTop, 
                SolidBrush[] brColor, Pen[] pnColor)
   {
      Graphics gr = e.Graphics;
      string ss = "";
      int idel, ii2, i5, ibase_X, ibaseY, iy3, iy4;
      int i;

      double dx, fi2, cosal, alphaback;
      double sk, sx1, rrr, px;

      double smpik1;

      double xnp1 = 0d;
      double ynp1 = 0d;
      double s1r = 3.1415926;

      double xxt;
      double yyt;

      double bb;
      double alf;

      double xnp4;
      double ynp4;

      double xnp5;
      double ynp5;

      ii2 = 0;
      i5 = 0;
      iy3 = 0;

      // This early return comes before the pikZero shift, so the arrays are left unchanged.
      if (kTop < 2)
         return;

      Pen myPen = new Pen(Color.Black);

      Pen myPenW = new Pen(Color.White, 2);

      SolidBrush myBrush = new SolidBrush(Color.Black);

      SolidBrush myBrushW = new SolidBrush(Color.White);

      dx = 0.01 * iScaleHor;

      //Вычислить необходимые величины
      for (i = 1; i <= kTop; i++)
      {
         // pikTop, begTop and endTop are shifted by pikZero in place for drawing and shifted back
         // before either later return; zero or negative begTop and endTop entries are not shifted.
         pikTop[i] = pikTop[i] + pikZero;
         if (begTop[i] > 0)
            begTop[i] = begTop[i] + pikZero;

         if (endTop[i] > 0)
            endTop[i] = endTop[i] + pikZero;
      }

      // smpik1 is ih pixels expressed in ground units, the inverse of the pixel formula: ih 200,
      // sPixInch 0.25 and dx 5 give 0.1 * 200 * 0.25 * 5 = 25.
      smpik1 = 0.1 * ih * sPixInch * dx;

      //центральная линия
      alphaback = pik1;

      // cosal is the chainage span in scale steps, giving an axis length of 10 * cosal / sPixInch
      // pixels; alphaback keeps pik1 as the chainage of the axis top.
      cosal = (pik2 - pik1) / dx;

      ibase_X = ix1 + ih / 2;
      ibaseY = iy1;

      // From here ix1, iy1, ix2 and iy2 are reused as drawing positions; the caller's values only
      // set the centre column and the top.
      ix1 = ibase_X;
      iy1 = ibaseY;
      ix2 = ibase_X;

      iy2 = ibaseY + Convert.ToInt32(10 * cosal / sPixInch);

      gr.DrawLine(myPen, ix1, iy1, ix2, iy2);

      if (kTop == 2)
      {
         // Ticks fall on multiples of 100 counted from 0. With pik1 250 and pik2 520, the values
         // 0, 100 and 200 are skipped, and 300, 400 and 500 get 6-pixel ticks to the left labelled
         // 3, 4 and 5. The continue jumps to the while test, so skipping still advances idel.
         idel = -100;

         do
         {
            idel += 100;
            if (idel < pik1)
               continue;

            if (idel > pik2)
               break;

            Int32 iss = Convert.ToInt32(0.01 * idel + 0.0001);
            ss = String.Format("{0}", iss);

            ix2 = ibase_X - iFont;

            fi2 = (idel - alphaback) / dx;

            iy2 = ibaseY + Convert.ToInt32(10 * fi2 / sPixInch);

            myPen.Width = 3f;
            gr.DrawLine(myPen, ix1, iy2, ix1 - 6, iy2);

            RotTextPrevPrint(e, ss,
                          ix2, iy2, iFont, 90, 
                          myBrush,0);
         }

         while (idel <= pik2);

         // The pikZero shift is undone here as well, since this branch returns before the restore
         // at the end.
         for (i = 1; i <= kTop; i++)
         {
            pikTop[i] = pikTop[i] - pikZero;
            if (begTop[i] > 0)
               begTop[i] = begTop[i] - pikZero;

            if (endTop[i] > 0)
               endTop[i] = endTop[i] - pikZero;
         }

         myPen.Dispose();
         myPenW.Dispose();
         myBrush.Dispose();
         myBrushW.Dispose();
         return;
      }

      // iy3 holds the pixel of the latest begin mark and starts at the axis top, so a curve that
      // began before pik1 is drawn from the top; iy3, ii2 and i5 carry over from one vertex to the
      // next.
      ix1 = ibase_X;
      ix2 = ix1;
      iy3 = ibaseY;

      iy4 = 0;

      for (int k = 2; k < kTop; k++)
      {
         // For interior vertex k, bb is the direction of the incoming segment and alf is a quarter
         // turn from it; xnp4 and xnp5 lie half of smpik1 from the vertex on either side.
         xxt = xTop[k] - xTop[k - 1];
         yyt = yTop[k] - yTop[k - 1];
         bb = Math.Atan2(yyt, xxt);
         if (bb < 0)
            bb = bb + 2 * s1r;

         alf = bb + 0.5 * s1r;
         if (alf >= 2 * s1r)
            alf = alf - 2 * s1r;

         xnp4 = xTop[k] + 0.5 * smpik1 * Math.Cos(alf);
         ynp4 = yTop[k] + 0.5 * smpik1 * Math.Sin(alf);
         xnp5 = xTop[k] - 0.5 * smpik1 * Math.Cos(alf);
         ynp5 = yTop[k] - 0.5 * smpik1 * Math.Sin(alf);

         // xnp1 lies half of smpik1 from the vertex along the chord from vertex k-1 to k+1, so it
         // leans toward the side the route turns to; comparing its distances to xnp4 and xnp5
         // picks that side.
         xxt = xTop[k + 1] - xTop[k - 1];
         yyt = yTop[k + 1] - yTop[k - 1];
         bb = Math.Atan2(yyt, xxt);
         if (bb < 0)
            bb = bb + 2 * s1r;

         xnp1 = xTop[k] + 0.5 * smpik1 * Math.Cos(bb);
         ynp1 = yTop[k] + 0.5 * smpik1 * Math.Sin(bb);

         xxt = xnp4 - xnp1;
         yyt = ynp4 - ynp1;

         sk = Math.Sqrt(xxt * xxt + yyt * yyt);

         xxt = xnp5 - xnp1;
         yyt = ynp5 - ynp1;

         sx1 = Math.Sqrt(xxt * xxt + yyt * yyt);

         //Определить сторону поворота
         if (sk < sx1)
         {
            // A turn toward alf's side puts the marks ih/4 pixels left of the axis, with text
            // 3*iFont further left; a turn the other way puts them ih/4 to the right, with text
            // starting at the axis. When sk equals sx1, as on a straight run, ii2 and i5 keep
            // their previous values, which start at 0.
            ii2 = ibase_X - ih / 4;
            i5 = ibase_X - 3 * iFont;
         }
         if (sk > sx1)
         {
            ii2 = ibase_X + ih / 4;
            i5 = ibase_X;
         }

         //Добавить отметку начального сечения
         if ((begTop[k] > 0) && (begTop[k] > pik1) && (begTop[k] < pik2))
         {
            // The label is the chainage modulo 100 with one decimal. Convert.ToInt32 rounds to
            // nearest, so the remainder can go negative and is then lifted by 100: 1234.5 gives
            // iss 12 and 34.5, while 1267.3 gives iss 13, then -32.7, then 67.3.
            Int32 iss = Convert.ToInt32(0.01 * begTop[k] + 0.0001);

            rrr = begTop[k] - iss * 100.0;

            if (rrr < 0)
               rrr = rrr + 100;

            ss = String.Format("{0:F1}", rrr);

            fi2 = (begTop[k] - pik1) / dx;

            iy1 = ibaseY + Convert.ToInt32(10 * fi2 / sPixInch);

            // iy3 remembers this begin pixel as the top of the offset line drawn at the matching
            // end mark.
            iy2 = iy1;
            iy3 = iy2;

            gr.DrawLine(myPen, ix1, iy1,
                        ii2, iy2);

            RotTextPrevPrint(e, ss, i5, iy2 - iFont / 2,
                                     iFont, 0, myBrush, 0);
         }

         // An end mark inside the window draws its tick and a label below it, then the curve's
         // extent from iy3 to iy4.
         if (endTop[k] > 0)
         {
            //Добавить отметку конечного сечения
            if ((endTop[k] > pik1) && (endTop[k] < pik2))
            {
               Int32 iss = Convert.ToInt32(0.01 * endTop[k] + 0.0001);

               rrr = endTop[k] - iss * 100.0;

               if (rrr < 0)
                  rrr = rrr + 100;

               ss = String.Format("{0:F1}", rrr);

               fi2 = (endTop[k] - pik1) / dx;

               iy1 = ibaseY + Convert.ToInt32(10 * fi2 / sPixInch);

               iy2 = iy1;
               // Between iy3 and iy4, the 2-pixel white line blanks the centre line over the
               // curve, and the black line at ii2 takes its place on the turn side.
               iy4 = iy2;

               gr.DrawLine(myPen, ix1,
                           iy1, ii2, iy2);

               RotTextPrevPrint(e, ss, i5,
                            iy2 + iFont / 2 + 2, iFont, 0, myBrush, 0);

               //Нанести границу
               gr.DrawLine(myPenW, ix1, iy3, ix1, iy4);
               gr.DrawLine(myPen, ii2, iy3, ii2, iy4);
            }

            //Уточнить координаты конечной границы
            if (endTop[k] > pik2)
            {
               // A curve that runs past pik2 is cut at the bottom edge: iy4 is iy3 plus the pixel
               // length from begTop[k] to pik2. The lines are drawn only when begTop[k], rounded
               // to an integer, is below pik2.
               fi2 = (pik2 - begTop[k]) / dx;

               iy4 = iy3 + Convert.ToInt32(10 * fi2 / sPixInch);

               Int32 iss = Convert.ToInt32(begTop[k]);

               px = 1.0 * iss;
               if (px < pik2)
               {
                  gr.DrawLine(myPenW, ix1, iy3, ix1, iy4);
                  gr.DrawLine(myPen, ii2, iy3, ii2, iy4);
               }
            }
         }
      }

      // Undo the pikZero shift so the caller's arrays return to their input values, up to
      // rounding.
      for (i = 1; i <= kTop; i++)
      {
         pikTop[i] = pikTop[i] - pikZero;
         if (begTop[i] > 0)
            begTop[i] = begTop[i] - pikZero;

         if (endTop[i] > 0)
            endTop[i] = endTop[i] - pikZero;
      }

      myPen.Dispose();
      myPenW.Dispose();
      myBrush.Dispose();
      myBrushW.Dispose();
   }
   
   /// <summary>
   /// Построение  сплайна по контрольным точкам
   /// </summary>
   /// <param name="it">=-1 - разомкнутая линия; =1 - замкнутая линия</param>
   /// <param name="xb"> - массив исходных точек; xb[0] не участвует вычислениях</param>
   /// <param name="yb"> - то же самое</param>
   /// <param name="N"> - число точек в массиве без учета xb[0]</param>
   /// <param name="xt"> - выходной массив восстановленных координат</param>
   /// <param name="yt"> - то же самое</param>
   /// <param name="kxy"> - число восстановленных точек</param>
   /// <param name="shag"> - интервал между точками при восстановлении</param>
   public static void LineSpln( int it, ref double[] xb, ref double[] yb, int N,
                                ref double[] xt, ref double[] yt, out int kxy,
                                double shag )
   {         
      double dxb, dyb, sb, sb_bef, xppb, sr;
      double xnb, ynb, cnb, snb, xpb, ypb;
      double xkv, ykv, xpr, ypr;
      double dxt, dyt, dsb;
      double dt, t;
      int ntt;
      int j;
      int n, n1;
      int k, lim_k;

      dxt = dyt = dsb = 0;
      xpb = ypb = 0;
      n = 0;
      kxy = 0;
      // iM starts at a large bound and is passed to doubleArray with xt and yt; after that, iM
      // less 5 caps the output index k.
      int iM = 999999;
      doubleArray(xt, ref iM);
      doubleArray(yt, ref iM);

      iM = iM - 5;
      // The first point is copied past the last so the closing segment of a closed line ends at
      // xb[0]. xb and yb therefore need room for N + 2 entries even for an open line, and the
      // control points are xb[0]..xb[N].
      xb[N + 1] = xb[0];
      yb[N + 1] = yb[0];
      // dxb, dyb and sb describe the current chord from xb[n1-1] to xb[n1]; sb_bef keeps the first
      // chord's length for the closing tangent.
      dxb = xb[1] - xb[0];
      dyb = yb[1] - yb[0];
      sb = sb_bef = Math.Sqrt(dxb * dxb + dyb * dyb); /* первый элемент */

      // An open line's start tangent is 1.25 times the first unit chord direction minus 0.25 times
      // the second. A closed line's start tangent averages the unit directions of the closing
      // chord xb[N]->xb[0] and the first chord, and one extra segment is drawn.
      if (it <= 0)
      {
         n = N;
         xnb = xb[2] - xb[1];
         ynb = yb[2] - yb[1];
         xppb = Math.Sqrt(xnb * xnb + ynb * ynb);
         cnb = 1.25 * dxb / sb - 0.25 * (xb[2] - xb[1]) / xppb;
         snb = 1.25 * dyb / sb - 0.25 * (yb[2] - yb[1]) / xppb;
      }
      else
      {
         xnb = xb[0] - xb[N] ;
         ynb = yb[0] - yb[N] ;
         xppb = Math.Sqrt(xnb * xnb + ynb * ynb);
         cnb = 0.5 * ((xb[0] - xb[N]) / xppb + dxb / sb);
         snb = 0.5 * ((yb[0] - yb[N]) / xppb + dyb / sb);
         n = N + 1;
      }

      k = -1;
      for (n1 = 1; n1 <= n; n1++)
      {
         // Picks the segment's end tangent. Interior vertices, and the last vertex of a closed
         // line, average the unit directions of the chords on both sides. The last vertex of an
         // open line mirrors the start rule using the last two chords. The extra closing segment
         // reuses the start tangent, so the loop joins smoothly.
         if (n1 > N)
         {
            xpb = 0.5 * (dxb / sb + (xb[1] - xb[0]) / sb_bef);
            ypb = 0.5 * (dyb / sb + (yb[1] - yb[0]) / sb_bef);
         }
         else if (n1 == N && it <= 0)
         {
            xnb = xb[N - 1] - xb[N - 2];
            ynb = yb[N - 1] - yb[N - 2];
            sr = Math.Sqrt(xnb * xnb + ynb * ynb);
            xpb = 1.25 * dxb / sb - 0.25 * (xb[N - 1] - xb[N - 2]) / sr;
            ypb = 1.25 * dyb / sb - 0.25 * (yb[N - 1] - yb[N - 2]) / sr;
         }
         else if (n1 == N && it > 0)
         {
            dxt = xb[n1 + 1] - xb[n1];
            dyt = yb[n1 + 1] - yb[n1];
            dsb = Math.Sqrt(dxt * dxt + dyt * dyt);
            xpb = 0.5 * (dxb / sb + dxt / dsb);
            ypb = 0.5 * (dyb / sb + dyt / dsb);
         }
         else if (n1 < N)
         {
            dxt = xb[n1 + 1] - xb[n1];
            dyt = yb[n1 + 1] - yb[n1];
            dsb = Math.Sqrt(dxt * dxt + dyt * dyt);
            xpb = 0.5 * (dxb / sb + dxt / dsb);
            ypb = 0.5 * (dyb / sb + dyt / dsb);
         }

         // The segment is a cubic Hermite curve in t from 0 to sqrt(sb), with end tangents equal
         // to the unit tangents times the chord length. At t = sqrt(sb) the terms sum to exactly
         // the chord, so each segment ends on xb[n1].
         xnb = (cnb + xpb - 2.0 * dxb / sb) / Math.Sqrt(sb);
         ynb = (snb + ypb - 2.0 * dyb / sb) / Math.Sqrt(sb);
         xkv = 3.0 * dxb / sb - 2.0 * cnb - xpb;
         ykv = 3.0 * dyb / sb - 2.0 * snb - ypb;
         xpr = cnb * Math.Sqrt(sb);
         ypr = snb * Math.Sqrt(sb);
         // ntt is the chord length over shag, rounded to nearest and at least 1. A segment writes
         // samples at t = 0..(ntt-1)*dt and leaves its end to the next segment's start; only the
         // last segment also writes its end. sb 10 and shag 3 give ntt 3, with samples at 0, 1/3
         // and 2/3 of the segment.
         ntt = Convert.ToInt32(sb / shag + 1.0e-6);
         if (ntt < 1)
            ntt = 1;
         dt = Math.Sqrt(sb) / ntt;
         lim_k = ntt - 1;
         if (n1 == n)
            lim_k = ntt;

         for (j = 0; j <= lim_k; j++)
         {
            t = j * dt;
            // On overflow the routine reports it and returns kxy = 0, discarding what was written.
            if (k > iM)
            {
               MessageBox.Show("Index array LineSpln");
               kxy = 0;                  
               return;
            }
            k = k + 1;
            xt[k] = xb[n1 - 1] + xnb * (t * t * t) + xkv * (t * t) + xpr * t;
            yt[k] = yb[n1 - 1] + ynb * (t * t * t) + ykv * (t * t) + ypr * t;
         }

         // The end tangent and chord become the next segment's start tangent and chord.
         cnb = xpb;
         snb = ypb;
         dxb = dxt;
         dyb = dyt;
         sb = dsb;
      }

      // kxy is the last index written, so the curve holds kxy + 1 points from xt[0]: the sum of
      // ntt over all segments, plus one.
      kxy = k;
   }
   
   /// <summary>
   /// Рассчитать пересечения внешней области обрамления (трапеции) 
   /// с линией сечения и построить треугольники вдоль неё
   /// </summary>
   /// <param name="kBord">Количество точек обрамления [кол-во отрезков]</param>
   /// <param name="xBord">Массив координат обрамления - x</param>
   /// <param name="yBord">Массив координат обрамления - y</param>
   /// <param name="kPnt">Количество точек</param>
   /// <param name="nPnt">Номера точек</param>
   /// <param name="xPnt">Координаты - x</param>
   /// <param name="yPnt">Координаты - y</param>
   /// <param name="zPnt">Метки высот точек</param>
   /// <param name="kTin">Кол-во записанных вершин (по 4 на треугольник)</param>
   /// <param name="nTin">Массив сегментов номеров: n,( n+1), (n+2), (n+3)</param>
   /// <param name="xTin">Массив сегментов координат х</param>
   /// <param name="yTin">Массив сегментов координат у</param>
   /// <param name="zTin">Массив сегментов координат z</param>
   /// <param name="nDop">Рабочий массив номеров</param>
   /// <param name="nWork">Рабочий массив - сегменты обрамления - номер</param>
   /// <param name="zWork">Рабочий массив - сегменты обрамления - метки</param>
   public static void BorderX(double xh, double yh, double xk, double yk,
      int kBord, double[] xBord, double[] yBord,
      int kPnt, int[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt,
       out int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin,
       int[] nDop, int[] nWork, double[] zWork)
   {
      int[] nTri = new int[10];
      double[] xTri = new double[10];
      double[] yTri = new double[10];
      double[] zTri = new double[10];

      // Crossing data is stored from index 1 to kb; each array gets at least 20 slots and at least
      // kBord + 1, since each border side adds at most one crossing.
      int[] nTisn = new int[Math.Max(20, kBord + 1)];
      double[] x1Tisn = new double[Math.Max(20, kBord + 1)];
      double[] y1Tisn = new double[Math.Max(20, kBord + 1)];
      double[] z1Tisn = new double[Math.Max(20, kBord + 1)];
      int[] n2Tisn = new int[Math.Max(20, kBord + 1)];
      double[] x2Tisn = new double[Math.Max(20, kBord + 1)];
      double[] y2Tisn = new double[Math.Max(20, kBord + 1)];
      double[] z2Tisn = new double[Math.Max(20, kBord + 1)];
      double[] s13 = new double[Math.Max(20, kBord + 1)];
      double[] s103 = new double[Math.Max(20, kBord + 1)];

      int kb, i, j, n, k, k3, k4, k5, t12, i1, i2;
      double x1, y1, x2, y2, xx, yy, ss, sd;
      double u1, u2, v1, v2, xp3, yp3;
      double xoi, yoi, zoi, xoj, yoj, zoj;
      double sa, xs1, ys1, xs2, ys2;
      double sal, s3, s31, s4, s41, ss1, smin;
      double hmax = 0;
      int lk = 30;
      int nM;

      kTin = 0;

      // nM, as left by intArray and doubleArray from a large start value, less 5, bounds the
      // output index k.
      nM = 999999;
      intArray(nTin, ref nM);
      doubleArray(xTin, ref nM);
      doubleArray(yTin, ref nM);
      doubleArray(zTin, ref nM);
      nM = nM - 5;

      x1 = 9.9999999e+06;
      y1 = 9.9999999e+06;

      x2 = -9.9999999e+06;
      y2 = -9.9999999e+06;

      //определить минимальные и максимальные значения
      for (k = 0; k <= kPnt; k++)
      {
         // The box covers points 0..kPnt, so kPnt + 1 points are read even though the next step
         // divides by kPnt.
         if (xPnt[k] < x1)
            x1 = xPnt[k];

         if (yPnt[k] < y1)
            y1 = yPnt[k];

         if (xPnt[k] > x2)
            x2 = xPnt[k];

         if (yPnt[k] > y2)
            y2 = yPnt[k];
      }

      //Определить площадь поиска на точку
      xx = x2 - x1;
      yy = y2 - y1;

      ss = xx * yy;

      // hmax is the side of a square 30 times the box area per point: a 100 by 50 box with kPnt
      // 150 gives sd = 30 * 5000 / 150 = 1000 and hmax about 31.6. It caps how far an apex may lie
      // from either base vertex.
      sd = Convert.ToDouble(lk * ss / kPnt);

      //Максимальное расстояние между соседними точками
      hmax = Math.Sqrt(sd);

      //определить точки ближние к точкам обрамления
      for (k = 0; k <= kBord; k++)
      {
         // Each border vertex takes the number and elevation of the first point within 0.003 of
         // it; if no point is that close, nWork[k] and zWork[k] keep whatever the caller left
         // there.
         for (i = 0; i <= kPnt; i++)
         {
            xx = xBord[k] - xPnt[i];
            yy = yBord[k] - yPnt[i];

            ss = Math.Sqrt(xx * xx + yy * yy);

            if (ss < 0.003)
            {
               nWork[k] = nPnt[i];
               zWork[k] = zPnt[i];
               break;
            }
         }
      }

      //определить пересечения сторон обрамления с линией сечения
      kb = 0;
      for (k = 1; k <= kBord; k++)
      {
         u1 = xBord[k - 1];
         u2 = yBord[k - 1];
         v1 = xBord[k];
         v2 = yBord[k];

         k3 = 1;
         xp3 = 0;
         yp3 = 0;
         // TwoLine gets the border side (u1,u2)-(v1,v2) and the section (xh,yh)-(xk,yk); a result
         // of exactly (0,0) counts as no crossing.
         TwoLine(u1, u2, xh, yh, v1, v2, xk, yk, out xp3, out yp3, ref k3);

         if (xp3 == 0 && yp3 == 0)
            continue;

         //Имеется пересечение
         kb++;

         // s13 and s103 hold the crossing's x and y; the other arrays record the two border
         // vertices of the crossed side with their numbers and elevations.
         s13[kb] = xp3;
         s103[kb] = yp3;
         nTisn[kb] = nWork[k - 1];
         x1Tisn[kb] = xBord[k - 1];
         y1Tisn[kb] = yBord[k - 1];
         z1Tisn[kb] = zWork[k - 1];
         n2Tisn[kb] = nWork[k];
         x2Tisn[kb] = xBord[k];
         y2Tisn[kb] = yBord[k]; 
         z2Tisn[kb] = zWork[k];
      }

      if (kb == 0)
         return;

      //упорядочить массивы линий пересечения
      for (i = 1; i < kb; i++)
      {
         // Exchange sort by crossing x that swaps every parallel array together, so each crossing
         // keeps its side.
         k = i + 1;

         for (k3 = k; k3 <= kb; k3++)
         {
            if (s13[i] > s13[k3])
            {
               xp3 = s13[i];
               yp3 = s103[i];
               i1 = nTisn[i];
               xoi = x1Tisn[i];
               yoi = y1Tisn[i];
               zoi = z1Tisn[i];
               i2 = n2Tisn[i];
               xoj = x2Tisn[i];
               yoj = y2Tisn[i];
               zoj = z2Tisn[i];

               s13[i] = s13[k3];
               s103[i] = s103[k3];
               nTisn[i] = nTisn[k3];
               x1Tisn[i] = x1Tisn[k3];
               y1Tisn[i] = y1Tisn[k3];
               z1Tisn[i] = z1Tisn[k3];
               n2Tisn[i] = n2Tisn[k3];
               x2Tisn[i] = x2Tisn[k3];
               y2Tisn[i] = y2Tisn[k3];
               z2Tisn[i] = z2Tisn[k3];

               s13[k3] = xp3;
               s103[k3] = yp3;
               nTisn[k3] = i1;
               x1Tisn[k3] = xoi;
               y1Tisn[k3] = yoi;
               z1Tisn[k3] = zoi;
               n2Tisn[k3] = i2;
               x2Tisn[k3] = xoj;
               y2Tisn[k3] = yoj;
               z2Tisn[k3] = zoj;
            }
         }
      }

      //определить размер области поиска
      ss = s13[kb] - s13[1];

      // When the crossings span more than hmax, the radius becomes the span less 1, so apexes
      // across the whole stretch can be reached.
      if (ss > hmax)
         hmax = ss - 1.0;

      //Создать первый массив треугольников
      k = 0;
      t12 = 0;
      k5 = 0;

      // Crossings are taken in pairs (1,2), (3,4) and so on, and the section is treated as inside
      // the border between the two crossings of a pair. The side crossed at the first of each pair
      // is the first base, and an unpaired last crossing is ignored.
      for (i = 2; i <= kb; i = i + 2)
      {
         // sa is how far along x the strip has advanced; xs1,ys1 to xs2,ys2 is the stretch of
         // section to cover.
         sa = s13[i - 1];
         xs1 = s13[i - 1];
         ys1 = s103[i - 1];
         xs2 = s13[i];
         ys2 = s103[i];

         nTri[1] = nTisn[i - 1];
         xTri[1] = x1Tisn[i - 1];
         yTri[1] = y1Tisn[i - 1];
         zTri[1] = z1Tisn[i - 1];
         nTri[2] = n2Tisn[i - 1];
         xTri[2] = x2Tisn[i - 1];
         yTri[2] = y2Tisn[i - 1];
         zTri[2] = z2Tisn[i - 1];

         // Makes at most kPnt + 1 triangles per stretch. Each pass picks one apex for the current
         // base, and the loop stops when no candidate qualifies or the strip reaches xs2.
         for (k4 = 0; k4 <= kPnt; k4++)
         {
            //квадрат длины основания треугольника
            xx = xTri[2] - xTri[1];
            yy = yTri[2] - yTri[1];
            sal = xx * xx + yy * yy;
            smin = 9.9999999e+06;
            t12 = 2;

            for (j = 0; j <= kPnt; j++)
            {
               //Проверка - не использована ли вершина ранее
               k3 = 0;
               // Points already used as base vertices, listed in nDop[1..k5], are excluded as
               // apexes.
               if (k5 > 0)
               {
                  for (n = 1; n <= k5; n++)
                     if (nDop[n] == nPnt[j])
                     {
                        k3++;
                        break;
                     }
               }

               if (k3 <= 0)
               {
                  //Определить расстояние от точки до вершин основания
                  xx = xPnt[j] - xTri[1];
                  yy = yPnt[j] - yTri[1];

                  s3 = xx * xx + yy * yy;
                  s31 = Math.Sqrt(s3);

                  // A candidate is skipped when it sits on a base vertex or lies farther than hmax
                  // from either one.
                  if (s31 < 0.003)
                     continue;

                  xx = xPnt[j] - xTri[2];
                  yy = yPnt[j] - yTri[2];

                  s4 = xx * xx + yy * yy;
                  s41 = Math.Sqrt(s4);

                  if (s41 < 0.003)
                     continue;

                  //Вершины должны находиться в зоне обработки
                  if (s31 > hmax || s41 > hmax)
                     continue;

                  //Предварительное условие выполнено. Проверить пересечения
                  k3 = 1;
                  xp3 = 0;
                  yp3 = 0;

                  // A candidate is rejected when the edge from a base vertex to it crosses the
                  // line from (xh, ys1) to (xk, ys2) at a nonzero x no further than sa.
                  TwoLine(xTri[1], yTri[1], xh, ys1, xPnt[j], yPnt[j],
                          xk, ys2, out xp3, out yp3, ref k3);

                  if (xp3 != 0 && xp3 <= sa)
                     continue;

                  k3 = 1;
                  xp3 = 0;
                  yp3 = 0;

                  TwoLine(xTri[2], yTri[2], xh, ys1, xPnt[j], yPnt[j],
                          xk, ys2, out xp3, out yp3, ref k3);

                  if (xp3 != 0 && xp3 <= sa)
                     continue;

                  // ss1 is the cosine of the angle at the candidate, by the law of cosines, so the
                  // smallest cosine gives the widest angle. For a base of length 2 and a candidate
                  // 1.5 from each end: (2.25 + 2.25 - 4) / (2 * 1.5 * 1.5) = 0.111.
                  ss1 = (s3 + s4 - sal) / (2 * s31 * s41);

                  if (ss1 < smin)
                  {
                     //Предварительная вершина найдена
                     smin = ss1;
                     t12 = 3;

                     nTri[t12] = nPnt[j];
                     xTri[t12] = xPnt[j];
                     yTri[t12] = yPnt[j];
                     zTri[t12] = zPnt[j];
                  }
               }
            }

            if (t12 < 3)
               break;

            // Both base vertices are marked used; the apex is not, so it can serve as a base
            // vertex next.
            k5++;
            nDop[k5] = nTri[1];
            k5++;
            nDop[k5] = nTri[2];

            //Замкнуть треугольник
            t12 = 4;
            // Each triangle is written as four vertices with the first repeated, so FindSection
            // can walk its three sides in order.
            nTri[t12] = nTri[1];
            xTri[t12] = xTri[1];
            yTri[t12] = yTri[1];
            zTri[t12] = zTri[1];

            //Вывести треугольник в выходные массивы
            for (j = 1; j <= t12; j++)
            {
               // On overflow the routine reports it and returns with kTin still 0.
               if (k > nM)
               {
                  MessageBox.Show("Index array BorderX");
                  return;
               }
               k++;

               nTin[k] = nTri[j];
               xTin[k] = xTri[j];
               yTin[k] = yTri[j];
               zTin[k] = zTri[j];
            }

            //запомнить основание
            i1 = nTri[1];
            // The old base is saved because nTri[1] and nTri[2] are overwritten when the base
            // moves.
            xoi = xTri[1];
            yoi = yTri[1];
            zoi = zTri[1];
            i2 = nTri[2];
            xoj = xTri[2];
            yoj = yTri[2];
            zoj = zTri[2];

            //Треугольник к левому концу
            k3 = 1;
            xp3 = 0;
            yp3 = 0;
            TwoLine(xoi, yoi, xs1, ys1, xTri[3], yTri[3], xs2, ys2, out xp3, out yp3, ref k3);

            // A crossing at or beyond xs2 ends the stretch. A crossing past sa makes the edge from
            // the first base vertex to the apex the new base and advances sa. A crossing at or
            // before sa keeps the same base for another pass.
            if (xp3 >= xs2)
               break;

            if (xp3 != 0 || yp3 != 0)
            {
               if (xp3 <= sa)
                  continue;

               sa = xp3;

               nTri[1] = i1;
               xTri[1] = xoi;
               yTri[1] = yoi;
               zTri[1] = zoi;

               nTri[2] = nTri[3];
               xTri[2] = xTri[3];
               yTri[2] = yTri[3];
               zTri[2] = zTri[3];

               continue;
            }

            //Треугольник к правому концу
            k3 = 1;
            xp3 = 0;
            yp3 = 0;
            // The same test is made on the edge from the second base vertex; if neither edge
            // crosses, the loop runs again with the same base.
            TwoLine(xoj, yoj, xs1, ys1, xTri[3], yTri[3], xs2, ys2, out xp3, out yp3, ref k3);

            if (xp3 >= xs2)
               break;

            if (xp3 != 0 || yp3 != 0)
            {
               if (xp3 <= sa)
                  continue;

               sa = xp3;

               nTri[1] = i2;
               xTri[1] = xoj;
               yTri[1] = yoj;
               zTri[1] = zoj;

               nTri[2] = nTri[3];
               xTri[2] = xTri[3];
               yTri[2] = yTri[3];
               zTri[2] = zTri[3];
            }
         }
      }

      // kTin is the last index written, four entries per triangle starting at index 1.
      kTin = k;
   }

   /// <summary>
   /// Найти точки пересечения линии сечения со сторонами треугольников
   /// </summary>
   public static void FindSection(double x1, double y1, double x2, double y2,
                                  int kTin, double[] xTin, double[] yTin, out int kSect,
                                  double[] xs, double[] ys, double[] xs1, double[] ys1,
                                  double[] xs2, double[] ys2)
   {
      double[] xTri = new double[5];
      double[] yTri = new double[5];
      int kTri, l, i, j, n, k, kLine, nM;
      double xp, yp, xa, ya, xe, ye, dx, dy, ds;

      kSect = 0;

      nM = 999999;
      doubleArray(xs, ref nM);
      doubleArray(ys, ref nM);
      doubleArray(xs1, ref nM);
      doubleArray(ys1, ref nM);
      doubleArray(xs2, ref nM);
      doubleArray(ys2, ref nM);
      nM = nM - 4;

      // Triangles are read four entries at a time from index 1 (1-4, 5-8 and so on); if kTin is
      // not a multiple of 4, the remainder is dropped.
      kTri = kTin / 4;
      l = -3;
      k = 0;

      for (i = 1; i <= kTri; i++)
      {
         l = l + 4;
         for (j = 1; j <= 4; j++)
         {
            xTri[j] = xTin[l + j - 1];
            yTri[j] = yTin[l + j - 1];
         }

         //Пересечения секущей со сторонами треугольника
         for (j = 2; j <= 4; j++)
         {
            // The sides are the vertex pairs 1-2, 2-3 and 3-4; the fourth vertex is the first
            // repeated, so all three sides are tested.
            xa = xTri[j - 1];
            ya = yTri[j - 1];
            xe = xTri[j];
            ye = yTri[j];

            kLine = 1;
            // TwoLine gets the section (x1,y1)-(x2,y2) and the side; an exact (0,0) result counts
            // as no crossing.
            TwoLine(x1, y1, xa, ya, x2, y2, xe, ye, out xp, out yp, ref kLine);

            if (xp == 0 && yp == 0)
               continue;

            //Проверить, не найдена ли точка ранее
            kLine = 0;
            for (n = 1; n <= k; n++)
            {
               dx = xs[n] - xp;
               dy = ys[n] - yp;
               ds = Math.Sqrt(dx * dx + dy * dy);
               if (ds < 0.003)
               {
                  kLine++;
                  break;
               }
            }

            if (kLine > 0)
               continue;

            k++;
            // Each crossing keeps the endpoints of the side it lies on in xs1,ys1 and xs2,ys2.
            xs[k] = xp;
            ys[k] = yp;
            xs1[k] = xa;
            ys1[k] = ya;
            xs2[k] = xe;
            ys2[k] = ye;

            // The bound is checked after the write; on overflow the routine reports it and returns
            // with kSect still 0.
            if (k > nM)
            {
               MessageBox.Show("Index array FindSection");
               return;
            }
         }
      }

      // kSect counts the crossings, stored from index 1 in the order the triangles and their sides
      // were visited, not sorted along the section.
      kSect = k;
   }
} }
