/*
 * Draws survey points onto a print page and computes the overlap of two polygons. Points_PrevPrint
 * keeps only points inside a five-corner frame, converts their offsets from corner 2 into page
 * pixels, and draws a dot, up to two coded symbols and a name or height label. PolyIntersect finds
 * edge crossings with TwoLine and cuts both outlines at them. It keeps the pieces whose midpoints
 * in_out reports inside the other outline, then chains those pieces end to end into one ring. Both
 * methods depend on helpers of the partial class such as in_out, SelPntCode, PrintPntSymb,
 * RotTextPrevPrint and OrderPnt.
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
      /// Points are visited from index 0 to kPnt inclusive, so kPnt is the last index rather than a
      /// count. A page position is ix plus the x offset and iy minus the y offset, because page
      /// rows grow downward. Symbol brushes and pens come from brCol and pnCol, indexed through
      /// nColor.
      /// </summary>
      public static void Points_PrevPrint
          (PrintPageEventArgs e, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner,
           int kPnt, string[] pName, double[] xPnt, double[] yPnt, double[] zPnt, int iParam,
           double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt,
           int kSymb, int[] nSign1, int[] nSign2, int[] nCode1, int[] nCode2, int[] nColor,
           SolidBrush[] brCol, Pen[] pnCol, int ix, int iy)
      { 
          double RA, XPK, YPK;
          int IA, NP, JH, IP, IZAP, NPpr;
          int IM = -1;
          double[] XK = new double[10];
          double[] YK = new double[10];
          int kr = 0, n1 = 0, nn = 0;
          int KDiam = 10;
          int nPnt;
          // Starts at a large value and is passed by reference through each array helper; the
          // result is then compared against the highest indexes this method reads.
          int kxy = 999999;

          doubleArray(xCorner, ref kxy); doubleArray(yCorner, ref kxy);
          // The frame loop reads xCorner and yCorner up to index 5, so a result below 5 stops
          // before any drawing.
          if (kxy < 5) { MessageBox.Show("Index array Points_PrevPrint"); return; }

          kxy = 999999;
          stringArray(pName, ref kxy);
          doubleArray(xPnt, ref kxy); doubleArray(yPnt, ref kxy); doubleArray(zPnt, ref kxy);
          doubleArray(xPntInscr, ref kxy); doubleArray(yPntInscr, ref kxy);
          intArray(iHorVerPnt, ref kxy);
          // Every per-point array is read at indexes 0 to kPnt, so kPnt may not exceed the checked
          // value.
          if (kPnt > kxy) { MessageBox.Show("Index array Points_PrevPrint"); return; }

          System.Drawing.SolidBrush BrBlack = new SolidBrush(Color.Black);
          System.Drawing.SolidBrush BrWork = new SolidBrush(Color.Black);
          Pen PenWork = new Pen(Color.Black);
          // BrWork and PenWork are later pointed at caller-owned entries of brCol and pnCol; these
          // copies keep the objects created here so that only those are disposed at the end.
          SolidBrush brWorkOwn = BrWork;
          Pen penWorkOwn = PenWork;
          PenWork.Width = 1;
          
          // Scale factor used in the pixel conversion; for iScaleMap 500 it is 5.
          RA = 0.01*iScaleMap;
          
          JH = 10;
          System.Drawing.Font fontHeight = new System.Drawing.Font("Arial", JH, FontStyle.Regular);

          // Corner of Drawbox
          for (int ICX = 1; ICX <= 5; ICX++) 
          {
              // IM runs from -1 to 4, so XK and YK hold corners 1 to 5 at indexes 0 to 4, and IM
              // ends as the last index passed to in_out; corner 0 is not used.
              IM++;
              XK[IM] = xCorner[ICX];
              YK[IM] = yCorner[ICX];
          }
          
          for (int IC = 0; IC <= kPnt; IC++)        
          {
              // Point IC into a Drawbox?
              nn = in_out(IM, ref XK, ref YK, xPnt[IC], yPnt[IC]);
              // Points outside the frame get no dot, symbol or label.
              if(nn > 0)
              { 
                  XPK = xPnt[IC]-xCorner[2];
                  YPK = yPnt[IC]-yCorner[2];
                  // Worked example: XPK 12.7, RA 5 and sPixInch 0.254 give 10 × 12.7 / 5 / 0.254 =
                  // 100, so the dot lands 100 pixels right of ix.
                  NP = Convert.ToInt32(10d * XPK / RA / sPixInch);
                  NPpr = Convert.ToInt32(10d * YPK / RA / sPixInch);
                  IP = ix + NP;
                  IZAP = iy - NPpr;                  
                  // A 3 by 3 black square centred on the point.
                  e.Graphics.FillRectangle(BrBlack, IP-1, IZAP-1, 3, 3);
                  // kr is reset for each point and stays 0 when neither code resolves to a symbol;
                  // this later selects black labels with the narrower offset.
                  kr = 0;
                  if(nCode1[IC] > 0)
                  {
                      // SelPntCode looks the code up among kSymb symbol definitions; a negative n1
                      // means no match, and nothing is drawn.
                      SelPntCode(nCode1[IC], kSymb, nSign1, nSign2, out n1);
                      if(n1 >= 0)
                      { 
                          kr = nColor[n1];
                          BrWork = brCol[kr];
                          PenWork = pnCol[kr];
                          // This sets the width on the caller's pen from pnCol, not on a local
                          // object.
                          PenWork.Width = 1;
                          // Symbols are drawn KDiam pixels above the point.
                          PrintPntSymb(e, n1, IP, IZAP - KDiam, BrWork, PenWork); 
                      } 
                  }
                  // A second code draws its symbol at the same spot; when both codes resolve, kr,
                  // BrWork and PenWork end up taken from the second one.
                  if (nCode2[IC] > 0)
                  {
                      SelPntCode(nCode2[IC], kSymb, nSign1, nSign2, out n1);
                      if (n1 >= 0)
                      {
                          kr = nColor[n1];
                          BrWork = brCol[kr];
                          PenWork = pnCol[kr];
                          PenWork.Width = 1;
                          PrintPntSymb(e, n1, IP, IZAP - KDiam, BrWork, PenWork);
                      }
                  }

                  // An iParam of 0 labels the point with its name at the separate inscription
                  // position, and a positive iParam labels it with its height; a negative iParam
                  // prints no label.
                  if (iParam == 0)
                  {
                      XPK = xPntInscr[IC] - xCorner[2];
                      YPK = yPntInscr[IC] - yCorner[2];
                      NP = Convert.ToInt32(10d * XPK / RA / sPixInch);
                      NPpr = Convert.ToInt32(10d * YPK / RA / sPixInch);
                      IP = ix + NP;
                      IZAP = iy - NPpr;

                      // A nonzero colour index uses a 5-pixel gap (JH / 2) and the symbol colour
                      // for rotated text. Colour 0 uses a 2-pixel gap (integer 10 / 4) and black.
                      if (kr > 0)
                      {
                          if (iHorVerPnt[IC] == 0) 
                          {
                              // Horizontal text is black in both colour cases and sits JH - 2 = 8
                              // pixels above the anchor.
                              e.Graphics.DrawString(pName[IC], fontHeight, BrBlack, IP + JH / 2, IZAP - JH + 2);
                          }
                          if (iHorVerPnt[IC] > 0) 
                          {
                              // A positive iHorVerPnt prints the label turned 270 degrees; a
                              // negative value prints neither form.
                              RotTextPrevPrint(e, pName[IC], IP, IZAP, JH, 270, BrWork, 0);
                          }
                      }
                      if (kr == 0)
                      {
                          if (iHorVerPnt[IC] == 0) 
                          {
                              e.Graphics.DrawString(pName[IC], fontHeight, BrBlack, IP + JH / 4, IZAP - JH + 2);
                          }
                          if (iHorVerPnt[IC] > 0) 
                          {
                              RotTextPrevPrint(e, pName[IC], IP, IZAP, JH, 270, BrBlack, 0); ;
                          }
                      }
                  }
                  if (iParam > 0)
                  {
                      string SZK;
                      // Height labels are anchored at the point's own pixel position, because IP
                      // and IZAP are moved to the inscription point only in the name branch; F2
                      // prints 123.4 as 123.40.
                      SZK = String.Format("{0:F2}", zPnt[IC]);
                      if (kr > 0)
                      {
                          if (iHorVerPnt[IC] == 0) 
                          {
                              e.Graphics.DrawString(SZK, fontHeight, BrBlack, IP + JH / 2, IZAP - JH + 2);
                          }
                          if (iHorVerPnt[IC] > 0) 
                          {
                              RotTextPrevPrint(e, SZK, IP, IZAP, JH, 270, BrWork, 0);
                          }
                      }
                      if (kr == 0)
                      {
                          if (iHorVerPnt[IC] == 0) 
                          {
                              e.Graphics.DrawString(SZK, fontHeight, BrBlack, IP + JH / 4, IZAP - JH + 2);
                          }
                          if (iHorVerPnt[IC] > 0) 
                          {
                              RotTextPrevPrint(e, SZK, IP, IZAP, JH, 270, BrBlack, 0);
                          }
                      }
                  }
              }
          } 
          // Only the objects created here are disposed; brushes and pens from brCol and pnCol stay
          // with the caller.
          fontHeight.Dispose();
          BrBlack.Dispose();
          brWorkOwn.Dispose();
          penWorkOwn.Dispose();
      }

      /// <summary>
      /// Clips polygon x,y (vertices 0..k) against xExt,yExt (vertices 0..kExt) and returns the
      /// overlap in xInt,yInt with last index kInt, or kInt -1 when nothing is found. Edges join
      /// only consecutive vertices, so a closed outline needs its last vertex equal to its first.
      /// Kept boundary pieces are left in xd,yd as point pairs from index 1, with kd the number of
      /// points, and nInt records which pieces were chained.
      /// </summary>
      public static void PolyIntersect
       (int kExt, double[] xExt, double[] yExt, int k, double[] x, double[] y,
        out int kd, double[] xd, double[] yd, out int kInt, int[] nInt, double[] xInt, double[] yInt)
      {
         int nn, iw, kw, np;
         double xq, yq, x1, y1, x2, y2, x3, y3, x4, y4;
         // Crossings are stored from index 1, so at most 99 fit; nn1 and nn2 hold the x,y edge and
         // the xExt,yExt edge that produced each one.
         int[] nn1 = new int[100];
         int[] nn2 = new int[100];
         double[] xq1 = new double[100];
         double[] yq1 = new double[100];
         // Per-edge work lists, also 1-based, holding up to 49 crossings on one edge, with their
         // distances from the edge start in rw.
         double[] xw = new double[50];
         double[] yw = new double[50];
         double[] rw = new double[50];
         double vr, rr;

         kd = 0;                       
         kInt = -1; 
         
         iw = 0;         
         for (int i = 1; i <= k; i++) 
         {
             x1 = x[i-1]; y1 = y[i-1];
             x2 = x[i]; y2 = y[i];
             for (int j = 1; j <= kExt; j++) 
             {
                 x3 = xExt[j-1]; y3 = yExt[j-1];
                 x4 = xExt[j]; y4 = yExt[j];
                 nn = 1; xq = 0; yq = 0;
                 TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out xq, out yq, nn);
                 // A result of exactly (0,0) is treated as no crossing.
                 if (xq != 0 || yq != 0)
                 {
                     iw++;
                     nn1[iw] = i; nn2[iw] = j; xq1[iw] = xq; yq1[iw] = yq;
                 }
             }
         }          
          
         // With no crossings, the result is x,y itself when every vertex lies inside xExt;
         // otherwise it is empty.
         if (iw == 0)          
         {
             // np starts at -1, so it equals k exactly when all k + 1 vertices are inside.
             np = -1;
             for (int i = 0; i <= k; i++) 
             {
                 nn = in_out(kExt, ref xExt, ref yExt, x[i], y[i]);
                 if (nn > 0)np++;
             }
             if (np == k)
             {
                 kInt = k;                 
                 for (int i = 0; i <= k; i++) 
                 { 
                     xInt[i] = x[i]; yInt[i] = y[i];
                 } 
             }            
             return;
         }

         // Each edge of x,y is cut at its crossings, and each piece is kept as a start/end pair in
         // xd,yd only if its midpoint lies inside xExt.
         kd = 0;
         for (int i = 1; i <=k ; i++)
         {
             kw = 0;
             for (int j = 1; j <= iw; j++)           
             {
                 if (nn1[j] == i)
                 {                     
                     kw++;
                     xw[kw] = xq1[j]; yw[kw] = yq1[j];
                     vr = xq1[j] - x[i-1];
                     rr = yq1[j] - y[i-1];
                     rw[kw]=Math.Sqrt(vr*vr+rr*rr);
                 }
             }
             // With no crossing on it, the whole edge lies either in or out, so its midpoint
             // decides.
             if(kw == 0)
             {
                 xq = 0.5*(x[i-1]+x[i]); yq = 0.5*(y[i-1]+y[i]);
                 nn=in_out(kExt, ref xExt, ref yExt, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=x[i-1]; yd[kd]=y[i-1];
                     kd=kd+1; xd[kd]=x[i]; yd[kd]=y[i];
                 }                 
             }
             else if(kw == 1)
             {
                 xq = 0.5*(x[i-1]+xw[1]); yq = 0.5*(y[i-1]+yw[1]);
                 nn=in_out(kExt, ref xExt, ref yExt, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=x[i-1]; yd[kd]=y[i-1];
                     kd=kd+1; xd[kd]=xw[1]; yd[kd]=yw[1];
                 }
                 xq = 0.5*(xw[1]+x[i]); yq = 0.5*(yw[1]+y[i]);
                 nn=in_out(kExt, ref xExt, ref yExt, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=xw[1]; yd[kd]=yw[1];
                     kd=kd+1; xd[kd]=x[i]; yd[kd]=y[i];
                 }
             }
             else if(kw > 1)             
             {
                 // Pieces run from x[i-1] to xw[1], between each xw[j-1] and xw[j], and from
                 // xw[kw] to x[i]. For edge (0,0)-(10,0) with crossings at x 3 and 7, the pieces
                 // are 0-3, 3-7 and 7-10, tested at 1.5, 5 and 8.5.
                 OrderPnt(kw, ref xw, ref yw, ref rw);
                 xq = 0.5*(x[i-1]+xw[1]); yq = 0.5*(y[i-1]+yw[1]);
                 nn=in_out(kExt, ref xExt, ref yExt, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=x[i-1]; yd[kd]=y[i-1];
                     kd=kd+1; xd[kd]=xw[1]; yd[kd]=yw[1];
                 }
                 for (int j = 2; j <= kw; j++)                     
                 {
                     xq = 0.5*(xw[j-1]+xw[j]); yq = 0.5*(yw[j-1]+yw[j]);
                     nn=in_out(kExt, ref xExt, ref yExt, xq, yq);
                     if(nn > 0)
                     { 
                         kd=kd+1; xd[kd]=xw[j-1]; yd[kd]=yw[j-1];
                         kd=kd+1; xd[kd]=xw[j]; yd[kd]=yw[j];
                     }
                 }
                 xq = 0.5*(xw[kw]+x[i]); yq = 0.5*(yw[kw]+y[i]);
                 nn=in_out(kExt, ref xExt, ref yExt, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=xw[kw]; yd[kd]=yw[kw];
                     kd=kd+1; xd[kd]=x[i]; yd[kd]=y[i];
                 }
             }
         }
         // The same cutting is applied to xExt,yExt, keeping pieces whose midpoint lies inside
         // x,y; together with the pieces above, these trace the overlap's boundary.
         for (int i = 1; i <=kExt ; i++)
         {
             kw = 0;
             for (int j = 1; j <= iw; j++)           
             {
                 if (nn2[j] == i)
                 {                     
                     kw++;
                     xw[kw] = xq1[j]; yw[kw] = yq1[j];
                     vr = xq1[j] - xExt[i-1];
                     rr = yq1[j] - yExt[i-1];
                     rw[kw]=Math.Sqrt(vr*vr+rr*rr);
                 }
             }
             if(kw == 0)
             {
                 xq = 0.5*(xExt[i-1]+xExt[i]); yq = 0.5*(yExt[i-1]+yExt[i]);
                 nn=in_out(k, ref x, ref y, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=xExt[i-1]; yd[kd]=yExt[i-1];
                     kd=kd+1; xd[kd]=xExt[i]; yd[kd]=yExt[i];
                 }
             }
             else if(kw == 1)
             {
                 xq = 0.5*(xExt[i-1]+xw[1]); yq = 0.5*(yExt[i-1]+yw[1]);
                 nn=in_out(k, ref x, ref y, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=xExt[i-1]; yd[kd]=yExt[i-1];
                     kd=kd+1; xd[kd]=xw[1]; yd[kd]=yw[1];
                 }
                 xq = 0.5*(xw[1]+xExt[i]); yq = 0.5*(yw[1]+yExt[i]);
                 nn=in_out(k, ref x, ref y, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=xw[1]; yd[kd]=yw[1];
                     kd=kd+1; xd[kd]=xExt[i]; yd[kd]=yExt[i];
                 }
             }
             else if(kw > 1)             
             {
                 OrderPnt(kw, ref xw, ref yw, ref rw);
                 xq = 0.5*(xExt[i-1]+xw[1]); yq = 0.5*(yExt[i-1]+yw[1]);
                 nn=in_out(k, ref x, ref y, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=xExt[i-1]; yd[kd]=yExt[i-1];
                     kd=kd+1; xd[kd]=xw[1]; yd[kd]=yw[1];
                 }
                 for (int j = 2; j <= kw; j++)                     
                 {
                     xq = 0.5*(xw[j-1]+xw[j]); yq = 0.5*(yw[j-1]+yw[j]);
                     nn=in_out(k, ref x, ref y, xq, yq);
                     if(nn > 0)
                     { 
                         kd=kd+1; xd[kd]=xw[j-1]; yd[kd]=yw[j-1];
                         kd=kd+1; xd[kd]=xw[j]; yd[kd]=yw[j];
                     }
                 }
                 xq = 0.5*(xw[kw]+xExt[i]); yq = 0.5*(yw[kw]+yExt[i]);
                 nn=in_out(k, ref x, ref y, xq, yq);
                 if(nn > 0)
                 { 
                     kd=kd+1; xd[kd]=xw[kw]; yd[kd]=yw[kw];
                     kd=kd+1; xd[kd]=xExt[i]; yd[kd]=yExt[i];
                 }
             }
         }

         // If no piece was kept, kInt stays -1.
         if (kd == 0)
         {
             return;
         }


         // Chaining starts from the first piece; nInt[1] = 2 marks that piece as used by its end
         // index.
         kInt = kInt+1; xInt[kInt] = xd[1]; yInt[kInt] = yd[1];
         kInt = kInt+1; xInt[kInt] = xd[2]; yInt[kInt] = yd[2];
         kw = 1; nInt[kw] = 2;        
         // Each pass scans every unused piece and may append several; bounding the passes by kd
         // ends the loop even if the ring never closes.
         for (int j = 1; j <= kd; j++) 
         {
             // Pieces occupy index pairs (i-1, i), so i steps over the end indexes 4, 6, and so
             // on.
             for (int i = 4; i <= kd; i=i+2) 
             {
                 nn = 0;
                 for (int ki = 1; ki <= kw; ki++) 
                 { 
                     if (nInt[ki] == i)
                     { 
                         nn++; break; 
                     } 
                 }
                 if(nn <= 0)
                 {
                     vr = xInt[kInt]-xd[i-1];
                     rr = yInt[kInt]-yd[i-1];
                     rw[1]=Math.Sqrt(vr*vr+rr*rr);
                     // A piece whose start lies within 0.003 of the chain end adds its end point.
                     // A piece whose end matches adds its start instead, walking the piece
                     // backward.
                     if(rw[1] < .003)
                     {                 
                         kInt = kInt+1; xInt[kInt] = xd[i]; yInt[kInt] = yd[i];
                         kw = kw+1; nInt[kw] = i;
                         continue;
                     }
                     vr = xInt[kInt]-xd[i];
                     rr = yInt[kInt]-yd[i];
                     rw[1]=Math.Sqrt(vr*vr+rr*rr);
                     if(rw[1] < .003)
                     {                   
                         kInt = kInt+1; xInt[kInt] = xd[i-1]; yInt[kInt] = yd[i-1];
                         kw = kw+1; nInt[kw] = i;
                        continue;
                     }                    
                 }
             }
             // The ring closes when the newest point is within 0.003 of the first, so the last
             // point repeats the first. For example, pieces (A,B), (B,D) and (A,D) give A, B, D, A
             // in one pass. Pieces not linked to the first piece are never added.
             vr = xInt[kInt]-xInt[0];
             rr = yInt[kInt]-yInt[0];
             rw[1]=Math.Sqrt(vr*vr+rr*rr);
             if(rw[1] < .003)                                   
             {
                 return;
             }
         }
      }
    }
}
