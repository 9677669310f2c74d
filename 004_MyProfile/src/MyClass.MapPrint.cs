/*
 * Renders map layers onto a printed page and moves map data to and from binary record files. Every
 * drawing method turns a map coordinate into a page pixel the same way: subtract sheet corner 2,
 * multiply by 10/(0.01*iScaleMap)/sPixInch, add the page origin, and subtract the y part so map
 * north points up the page. Print_Polygons clips each polygon to the five sheet corners, then
 * fills it and stamps its pattern. Contours_PrevPrint clips contour records from fileContour into
 * fileAdd, copies them into ftmpPoly for NewInscript, and draws lines and labels from that file.
 * Print_Points draws markers, symbols and labels for points inside the sheet. The Keep... methods
 * fix file layouts by their write order, and PolyItemDraw paints legend entries from the item file
 * on screen.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace MyProfile
{
public partial class MyClass
{
	    /// <summary>
	    /// Draws polygons 1..kPoly on the print page. For each one it picks a symbol entry, clips
	    /// the pixel outline to the sheet outline, fills the clipped shape with a background colour
	    /// and then stamps its item pattern inside. kPol1[k]..kPol2[k] give the vertex range of
	    /// polygon k in xPol/yPol. xa, ya, xb, yb, nf, xf, yf, xi, yi, ki1 and ki2 are caller-owned
	    /// work buffers and are overwritten. Nothing is drawn when kPoly is 0 or less or when a
	    /// size check fails.
	    /// </summary>
	    public void Print_Polygons(PrintPageEventArgs e,
         string fitemPoly,  
         int kPoly, string[] namePoly, int[] kPol1, int[] kPol2,
         double[] xLab, double[] yLab, double[] arCalc, double[] arLeg, 
         int[] nSymb, int[] iHorVer,
         double[] xPol, double[] yPol, 
         int[] ki1, int[] ki2, double[] xi, double[] yi,
         int kSymbPoly, int[] np1Sign, int[] np2Sign, 
         int[] nItem, int[] nBackCol, int[] npTxtCol,
         double[] hpFont, string[] sInscr,
         int[] nOneSymb, int[] ixSqu, int[] iySqu, int[] nColItem, 
         SolidBrush[] brColor, Pen[] pnColor, double sPixInch, int iScaleMap, 
         double[] xCorner, double[] yCorner, 
         int xPrintBeg, int yPrintBeg, 
         int iColorPrint, 
        //===== просечки
                     double[] xa, double[] ya, double[] xb, double[] yb, 
                     int[] nf, double[] xf, double[] yf)
  {
        Graphics gContour = e.Graphics;
        string s="";
        int klev, k24, ixPixel, iyPixel;
        int ka, kb, kp, nw;
        int ii1, ii2;
        int pPix,qPix;
        int k1, k2;
        double axCorner, ayCorner;
        int hItem, ixSymbItem, iySymbItem, kLista, iLongBack, kBeg;

        // Scale divisor for every coordinate conversion; e.g. iScaleMap 500 gives dMap 5, and with
        // sPixInch 0.5 a map offset of 25 becomes 10*25/5/0.5 = 100 pixels.
        double dMap = 0.01*iScaleMap;
        // Sheet outline in page pixels, filled at indices 0..4 by the corner loop.
        double[] xgo = new double[10];
	    double[] ygo = new double[10];
	    
	    // Last used index of xgo/ygo; the corner loop leaves it at 4, and it is passed to
	    // PolyIntersect as the outline's last index.
	    int kc = -1;

      if(kPoly <= 0) return;

      // iLim starts far above any real length and is passed by reference through a check of each
      // per-polygon array. If kPoly ends above it, indexing 1..kPoly could run past an array, so a
      // message is shown and nothing is printed.
      int iLim=999999;
      BorderPointMerger.stringArray(namePoly,ref iLim);
      BorderPointMerger.intArray(kPol1,ref iLim);
      BorderPointMerger.intArray(kPol2,ref iLim);

      BorderPointMerger.intArray(nSymb,ref iLim);
      BorderPointMerger.doubleArray(xLab,ref iLim);
      BorderPointMerger.doubleArray(yLab,ref iLim);

      BorderPointMerger.doubleArray(arCalc,ref iLim);
      BorderPointMerger.doubleArray(arLeg,ref iLim);
      if(kPoly > iLim)
      {
          MessageBox.Show("Index array Print_PolyDraw");
          return;
      }

      // The last polygon's end index is the highest vertex index read, so it is the value tested
      // against the vertex arrays.
      k2 = kPol2[kPoly];
      iLim=999999;
      BorderPointMerger.doubleArray(xPol,ref iLim);
      BorderPointMerger.doubleArray(yPol,ref iLim);
      if(k2 > iLim)
      {
          MessageBox.Show("Index array Print_PolyDraw");
          return;
      }

      iLim=999999;
      BorderPointMerger.doubleArray(xCorner,ref iLim);
      BorderPointMerger.doubleArray(yCorner,ref iLim);
      // Corners are read at indices 1..5 below, so the limit must reach 5.
      if(iLim < 5)
      {
          MessageBox.Show("Index array Print_PolyDraw");
          return;
      }
      
//==== контур листа в экран
    for (int k = 1; k <= 5; k++)
   	{
   	    axCorner = xCorner[k]-xCorner[2];
        ayCorner = yCorner[k]-yCorner[2];

        ii1 = Convert.ToInt32(10.0 * axCorner/dMap/sPixInch);
        ii2 = Convert.ToInt32(10.0 * ayCorner/dMap/sPixInch);

        k1 = xPrintBeg + ii1;
        // Subtracted because page y grows downward while map y grows upward.
        k2 = yPrintBeg - ii2;

        kc = kc + 1;

        xgo[kc] = (float)k1;
        ygo[kc] = (float)k2;
   }

   //=========================  зарисовка полигонов
   for(int kky=1;kky <= kPoly;kky++)
   { 
         // Finds the symbol entry: first an entry whose np2Sign equals the polygon's nSymb, taking
         // that entry's np1Sign. Example: nSymb 7 with np2Sign[3] = 7 and np1Sign[3] = 2 gives
         // iCol 2. Only a positive np2Sign can match here.
         int iCol=0;
         for(int ky=1;ky <= kSymbPoly;ky++) 
         {
             if(np2Sign[ky] > 0 && 
                np2Sign[ky] == nSymb[kky])
             {
                 iCol=np1Sign[ky];
                 break;
             }
         }
         // Fallback: an entry whose own np1Sign equals nSymb. With no match at all, iCol stays 0
         // and index 0 of nItem, nBackCol and nOneSymb is used.
         if(iCol == 0)
         {
             for(int ik=1;ik <= kSymbPoly;ik++) 
             {
                 if(np1Sign[ik] > 0 && 
                    np1Sign[ik]== nSymb[kky])
                 {
                     iCol=np1Sign[ik];
                     break;
                 }
             }
         }
         // Item pattern number; 0 leaves the polygon with only its background fill.
         int n0=nItem[iCol];

         int k1a=kPol1[kky];
         int k2a=kPol2[kky];

         // Copies the polygon's map-coordinate vertices into xa/ya from index 0; kb ends as the
         // last index, the form in_out is given here.
         kb = -1;
         for(int i1=k1a;i1 <= k2a;i1++)
         {
             kb=kb+1;
             xa[kb] = xPol[i1];
             ya[kb] = yPol[i1];
         }

         // Collects, in pixels, the vertices of other polygons with a smaller arCalc that fall
         // inside this one. k1 counts all such vertices in xi/yi from index 1. Each polygon
         // contributing more than one vertex adds a run ki1[nw]..ki2[nw]; e.g. 3 inside vertices
         // after 4 earlier ones give run 5..7.
         k1=0;
         nw=0;
         for(int k=1;k <= kPoly;k++) 
         {
                // Skips the polygon itself and every polygon whose arCalc is not smaller.
                if(kky == k || arCalc[k] >= arCalc[kky]) continue;

                int k1b=kPol1[k];
                int k2b=kPol2[k];
            
                    kp=0;
                    for(int i1=k1b;i1 <= k2b;i1++)
                    {
    	                klev= 
    	                BorderPointMerger.in_out(kb,ref xa,ref ya,
    	                              xPol[i1],yPol[i1]);
     	                // A positive in_out result counts as inside; that vertex is converted with
     	                // the same formula as the sheet corners.
     	                if(klev > 0)
                        {
                            axCorner = xPol[i1]-xCorner[2];
                            ayCorner = yPol[i1]-yCorner[2];

                            ii1 = Convert.ToInt32(10.0*axCorner/dMap/sPixInch);
                            ii2 = Convert.ToInt32(10.0*ayCorner/dMap/sPixInch);

                            pPix = xPrintBeg + ii1;
                            qPix = yPrintBeg - ii2;

                            kp = kp+1;
                            k1 = k1+1;
    	                    xi[k1] = pPix;
    	                    yi[k1] = qPix;
    	                }
    	            }
                    // A polygon with only one vertex inside adds to xi/yi but gets no run.
                    if(kp > 1)
                    {
                          nw=nw+1;
                          if(nw == 1)
                          {
                              ki1[1] = k1-kp+1;
                              ki2[1] = k1;
                          }
                          if(nw > 1)
                          {
                              ki1[nw] = k1-kp+1;
                              ki2[nw] = k1;
                          }
                    }
        }

        // Overwrites xa/ya with this polygon in page pixels. This must follow the inside tests
        // above, which compared map coordinates against the map-coordinate copy.
        kb = -1;
        for(int i1=k1a;i1 <= k2a;i1++)
        {
    	    axCorner = xPol[i1]-xCorner[2];
        	ayCorner = yPol[i1]-yCorner[2];

        	ii1 = Convert.ToInt32(10.0 * axCorner/dMap/sPixInch);
        	ii2 = Convert.ToInt32(10.0 * ayCorner/dMap/sPixInch);

        	pPix = xPrintBeg + ii1;
        	qPix = yPrintBeg - ii2;

            kb=kb+1;
    	    xa[kb] = pPix;
    	    ya[kb] = qPix;
        }
    
       // Intersects the pixel polygon with the sheet outline. The result is in xf/yf at indices
       // 0..iyPixel, and a negative iyPixel is taken to mean nothing is left to draw.
       BorderPointMerger.PolyIntersect(kc,xgo,ygo,kb,xa,ya,out ixPixel, xb, yb, out iyPixel, nf, xf, yf);
       if(iyPixel >= 0)
       {
           // Convert.ToInt32 rounds each coordinate to the nearest integer, halves to even, before
           // filling.
           Point[] pLine = new Point[iyPixel+1];
           
           for(int i=0;i <= iyPixel;i++)
		   {
                   pLine[i].X = Convert.ToInt32(xf[i]);
     		       pLine[i].Y = Convert.ToInt32(yf[i]);
           }
           
           // Fill rules: white for background 0 or 10, or for any monochrome print. In monochrome,
           // background 1 is then painted black over the white. In colour, backgrounds 1..9 use
           // brColor[nBack], and values outside 0..10 get no fill.
           int nBack=nBackCol[iCol]; //== фоновая заливка

           if(nBack == 0 || nBack == 10 || iColorPrint == 0)
           {
                  SolidBrush tBr5 = new SolidBrush(Color.White);
                  gContour.FillPolygon(tBr5,pLine);
                  tBr5.Dispose();
           }

               if(nBack == 1 && iColorPrint == 0)
               {    
                   SolidBrush tBr1 = new SolidBrush(Color.Black);
                   gContour.FillPolygon(tBr1,pLine);
                   tBr1.Dispose();
               }

               if(nBack > 0 && nBack < 10 && iColorPrint > 0)
               {
                   // The brush comes from the caller's array and is used again for later polygons,
                   // so it is not disposed here.
                   SolidBrush tBr = brColor[nBack];
                   gContour.FillPolygon(tBr,pLine);
               }
            
            if(n0 != 0) 
            {
              // Reads pattern n0 from fitemPoly. Below, ixSymbItem and iySymbItem are used as the
              // symbol size for centring. ixSqu, iySqu and nColItem at 1..kLista serve as pixel
              // offsets and colour indices.
              BorderPointMerger.SelItemPoly(fitemPoly,n0,
                        out hItem, 
                        out ixSymbItem,
                        out iySymbItem,
                        out kLista,
                        ixSqu,iySqu,nColItem,
                        out s,out iLongBack);
              k24 = nOneSymb[iCol];
              // Returns kBeg placement points in xa/ya from index 1, used to repeat the symbol
              // over the clipped shape; xa/ya no longer hold the outline after this.
              BorderPointMerger.FullPolySymb(iyPixel,xf,yf,
                           k24,iySymbItem,
                           ixSymbItem,out kBeg,xa,ya);
              
              // With no placement point the polygon keeps only its fill.
              if(kBeg != 0)
              {
                  for(int klj=1;klj <= kBeg;klj++) 
                  {
                      // Shifts from the placement point to the symbol's top-left corner; e.g. a
                      // 10-pixel-wide symbol at x 200 starts at 195.
                      int xMidSymb = Convert.ToInt32(xa[klj])-ixSymbItem/2;
                      int yMidSymb = Convert.ToInt32(ya[klj])-iySymbItem/2;

                      for(int ij=1;ij <= kLista;ij++)
                      {
                         int xSquPix0 = xMidSymb + ixSqu[ij]; 
                         int ySquPix0 = yMidSymb + iySqu[ij];

                         double xCurSquPix = xSquPix0;
                         double yCurSquPix = ySquPix0;
                     
                         // A pattern pixel is drawn only when in_out finds it inside the clipped
                         // polygon, so symbols at the edge are cut along the outline.
                         ka= 
                         BorderPointMerger.in_out(iyPixel,ref xf, ref yf, xCurSquPix, yCurSquPix);
                         if(ka == 0) continue;
                     
                         SolidBrush brCol = brColor[nColItem[ij]];
                         // A 1 by 1 rectangle paints a single pixel.
                         gContour.FillRectangle(brCol, xSquPix0, ySquPix0, 1,1);
                      }
                  }
              }
            }
       }                
  }
}

  /// <summary>
  /// Prints contour lines in three passes over binary files. First each record of fileContour is
  /// clipped to the sheet outline, and every clipped piece goes to fileAdd. Then the pieces are
  /// copied into ftmpPoly behind a header and passed to NewInscript. Finally that file is read back
  /// to draw lines and labels. A record holds kp, kp+1 xtd/ytd pairs, an, bn, cn, rn, k1, k2,
  /// summPnt and summPnt+1 xta/yta pairs. ix and iy are the page origin, and the fields hSect,
  /// nWork1, nWork2, xWork1, yWork1, xAdd and yAdd are overwritten.
  /// </summary>
  public void Contours_PrevPrint(PrintPageEventArgs e,
        double sPixInch, int iScaleMap, 
        double[] xCorner, double[] yCorner, 
        double[] xtd, double[] ytd, double[] xta, double[] yta, 
       int iColorPrint, int ix, int iy, int ixPixel, int iyPixel)
  {
         double dMap, x1, y1;
	    int xPixel, yPixel;
	    int kBeg = 0;
	    double[] xrt = new double[10];
        double[] yrt = new double[10];
         double an;
         double bn;
         double cn;
         double rn;
         int kp, k1, k2, k5, n1, n2, summPnt;
         int i, j2;
	    // Counts the corners copied into xrt; it ends at 4, the outline's last index.
	    int kBack=-1;
	    int fontSize=10;

	   // Black pen and brush serve monochrome printing (iColorPrint 0); the sienna ones serve
	   // colour printing.
	   SolidBrush brText = new SolidBrush(Color.Black);
	   Pen penContour=new Pen(Color.Black);
	   penContour.Width = 1.0F;

	   SolidBrush brText1 = new SolidBrush(Color.Sienna);
	   Pen penContour1=new Pen(Color.Sienna);
	   penContour1.Width = 1.0F;
	    
	    dMap = 0.01*iScaleMap;
	                          
	    for(int k=1;k <= 5;k++)
	    {
        	kBack=kBack+1;
		    xrt[kBack] = xCorner[k];
		    yrt[kBack] = yCorner[k];
	    }

	   int k24=0;

        // With no source file nothing is clipped, k24 stays 0 and the method returns below.
        if(System.IO.File.Exists(fileContour))
	    {
                // fileAdd is rebuilt on each call; FileMode.CreateNew throws if the file already
                // exists, so it is deleted first.
                if(System.IO.File.Exists(fileAdd))
                            System.IO.File.Delete(fileAdd);

	            FileStream wr8= 
                          new FileStream(fileAdd,
                          FileMode.CreateNew);
                BinaryWriter rw8 = 
                          new BinaryWriter(wr8);

                FileStream ry= 
                          new FileStream(fileContour, 
                          FileMode.Open,FileAccess.Read);
                BinaryReader ay = 
                          new BinaryReader(ry);

                // Header: a double kept in hSect, then the record count.
                hSect = ay.ReadDouble();
                int kCont= ay.ReadInt32();

                for(int k = 1;k <= kCont;k++) 
                {
                       kp = ay.ReadInt32();
                       // kp is the last index, not a count, so kp+1 points are read.
                       for(i=0;i <= kp;i++)
                       {
                             xtd[i] = ay.ReadDouble();
                             ytd[i] = ay.ReadDouble();
                       }
                       an = ay.ReadDouble();
                       bn = ay.ReadDouble();
                       cn = ay.ReadDouble();
                       rn = ay.ReadDouble();

                       k1 = ay.ReadInt32();
                       k2 = ay.ReadInt32();
                       summPnt = ay.ReadInt32();

                      for(i=0;i <= summPnt;i++)
                      {
                          xta[i] = ay.ReadDouble();
                          yta[i] = ay.ReadDouble();
                      }

                      // Clips the contour's points against the sheet outline. kBeg pieces come
                      // back, piece i spanning xWork1/yWork1 indices nWork1[i]..nWork2[i].
                      BorderPointMerger.ContourClip(kBack,xrt,yrt,
                           summPnt,xta,yta,out kBeg, 
                           nWork, nWork1, nWork2,
                           xWork1,yWork1);    
                      if(kBeg != 0)
                      {
                          // k24 totals the pieces over all contours and becomes the record count
                          // of the copied file.
                          k24=k24+kBeg;
                          for(i=1;i <= kBeg;i++)
                          {
                              // Each piece becomes its own record carrying the original kp points
                              // and an, bn, cn, rn; k1 and k2 become the piece bounds, and the
                              // point list becomes the piece.
                              rw8.Write(kp);
                              for(j2=0;j2 <= kp;j2++)
                              {
                                  rw8.Write(xtd[j2]);
                                  rw8.Write(ytd[j2]);
                              }
                                  
                              rw8.Write(an);  
                              rw8.Write(bn);
                              rw8.Write(cn);
                              rw8.Write(rn);
                              
                              k1 = nWork1[i];
                              k2 = nWork2[i];

                              rw8.Write(k1);
                              rw8.Write(k2);
                              // k5 ends as the piece's last index and is written where summPnt
                              // stands, so the same reading loop works; e.g. bounds 12..20 give k5
                              // = 8 and 9 points.
                              k5 = -1;
                              for(int ii=k1;ii <= k2;ii++)
                              {
                                  k5=k5+1;
                                  xAdd[k5] = xWork1[ii];
                                  yAdd[k5] = yWork1[ii];
                              }
                              rw8.Write(k5);
                              for(j2=0;j2 <= k5;j2++)
                              {
                                  rw8.Write(xAdd[j2]);
                                  rw8.Write(yAdd[j2]);
                              }
                          } 
                      }
          }
          rw8.Close();
          wr8.Close();

          ay.Close();
          ry.Close();
      }
        //===  прибавили дополнительные изолинии
               
      if(k24 == 0)
      {
          brText.Dispose();
          penContour.Dispose();
          brText1.Dispose();
          penContour1.Dispose();
          return;
      }

        // пробег по присоединенным записям

     if(System.IO.File.Exists(fileAdd))
	 {
                if(System.IO.File.Exists(ftmpPoly))
                             System.IO.File.Delete(ftmpPoly);
                FileStream wr8= 
                          new FileStream(ftmpPoly,
                          FileMode.CreateNew);
                BinaryWriter rw8 = 
                          new BinaryWriter(wr8);

                rw8.Write(hSect);
                rw8.Write(k24);
                FileStream ry= 
                          new FileStream(fileAdd, 
                          FileMode.Open,FileAccess.Read);
                BinaryReader ay = 
                          new BinaryReader(ry);

               for(int n=1;n <= k24;n++)
               {
                     kp=ay.ReadInt32();
                     for(i=0;i <= kp;i++)
                     {
                        xtd[i] = ay.ReadDouble();
                        ytd[i] = ay.ReadDouble();
                     }
                     an = ay.ReadDouble();
                     bn = ay.ReadDouble();
                     cn = ay.ReadDouble();
                     rn = ay.ReadDouble();
                     k1 = ay.ReadInt32();
                     k2 = ay.ReadInt32();

                     summPnt = ay.ReadInt32();

                     for(int j=0;j <= summPnt;j++)
                     {
                         xta[j] = ay.ReadDouble();
                         yta[j] = ay.ReadDouble();
                     }
                   
                     rw8.Write(kp);
                     for(i=0;i <= kp;i++)
                     {
                         rw8.Write(xtd[i]);
                         rw8.Write(ytd[i]);
                     }
                     rw8.Write(an);  
                     rw8.Write(bn);
                     rw8.Write(cn);
                     rw8.Write(rn);
                     rw8.Write(k1);
                     rw8.Write(k2);
                     rw8.Write(summPnt);
    
                     for(i=0;i <= summPnt;i++)
                     {
                          rw8.Write(xta[i]);
                          rw8.Write(yta[i]);
                     }
         }
         rw8.Close();
         wr8.Close();

         ay.Close();
         ry.Close();
      }
         
      // The file is reopened only after NewInscript returns, so the drawing loop sees whatever
      // that call leaves in it.
      sTmp= ftmpPoly;
                    
     NewInscript(sTmp,xWork1,yWork1,xWork2,yWork2);
     
     FileStream ry1= 
                 new FileStream(sTmp, 
                 FileMode.Open,FileAccess.Read);
     BinaryReader ay1 = new BinaryReader(ry1);

     hSect = ay1.ReadDouble();
     // The record count is read from the file rather than taken from k24.
     int kContL = ay1.ReadInt32();
     
     for(int kL=1;kL <= kContL;kL++) 
     {
        int kLen1 = ay1.ReadInt32();
                 
        for(i=0;i <= kLen1;i++)
        {
             xtd[i] = ay1.ReadDouble();
             ytd[i] = ay1.ReadDouble();
        }

        an = ay1.ReadDouble();
        bn = ay1.ReadDouble();
        cn = ay1.ReadDouble();
        rn = ay1.ReadDouble();
        
        k1 = ay1.ReadInt32();
        k2 = ay1.ReadInt32();
        summPnt = ay1.ReadInt32();
        
        for(i=0;i <= summPnt;i++)
        {
                          xta[i] = ay1.ReadDouble();
                          yta[i] = ay1.ReadDouble();
        }
       
        // Draws summPnt segments joining consecutive points 0..summPnt, converting both endpoints
        // of each segment.
        for(int l23=1;l23 <= summPnt;l23++)
        {
                    x1  = xta[l23-1]-xCorner[2];
                    y1  = yta[l23-1]-yCorner[2];
 
                    n1 = Convert.ToInt32(10.0 * x1/dMap/sPixInch);
                    n2 = Convert.ToInt32(10.0 * y1/dMap/sPixInch);
                    
                    xPixel = ix +n1;   
                    yPixel = iy -n2; 
                    
                    x1  = xta[l23]-xCorner[2];
                    y1  = yta[l23]-yCorner[2];
 
                    n1 = Convert.ToInt32(10.0 * x1/dMap/sPixInch);
                    n2 = Convert.ToInt32(10.0 * y1/dMap/sPixInch);
                    
                    ixPixel = ix +n1;   
                    iyPixel = iy -n2; 
                    
                    // iColorPrint selects the pen; a negative value draws no line.
                    if(iColorPrint == 0)
                        e.Graphics.DrawLine(penContour,
                              xPixel,yPixel,ixPixel,iyPixel);
                    if(iColorPrint > 0)
                        e.Graphics.DrawLine(penContour1,
                              xPixel,yPixel,ixPixel,iyPixel);
         }
        //------ подпись изолинии
         if(cn != 0 && rn != 0)
         {
             // The label goes at (cn, rn) in map coordinates and is skipped when either is zero.
             // bn goes through RadGrad, and 360 minus the result is passed as the drawing angle.
             x1 = cn-xCorner[2];
             y1 = rn-yCorner[2];

             n1 = Convert.ToInt32(10.0 * x1/dMap/sPixInch);
             n2 = Convert.ToInt32(10.0 * y1/dMap/sPixInch);

             xPixel = ix + n1;
             yPixel = iy - n2;
 
             int kAngle = BorderPointMerger.RadGrad(bn);
                     kAngle = 360-kAngle;

             // Convert.ToInt32 rounds halves to even, so an of 12.5 is labelled 12 and 13.5 is
             // labelled 14.
             int iCurCont=Convert.ToInt32(an);
         
             string s24 =  string.Format("{0}", iCurCont);
             
             if(iColorPrint == 0)
                  BorderPointMerger.ContTextPrevPrint(e,s24,xPixel,yPixel,
                                 fontSize,kAngle,brText,1,2); 
             if(iColorPrint > 0)
                  BorderPointMerger.ContTextPrevPrint(e,s24,xPixel,yPixel,
                    fontSize,kAngle,brText1,1,2);
         }
     }
       // Reached only after at least one piece was written, so all four drawing objects are
       // released on both exits.
       brText.Dispose();
       penContour.Dispose();
       brText1.Dispose();
       penContour1.Dispose();
       ay1.Close();
       ry1.Close();           
  }
	
  /// <summary>
  /// Draws points 0..kPnt that lie inside the sheet outline: a 3x3 black dot, an optional symbol
  /// from fsymbPnt chosen by nCode1, and a label. The label is the name at its inscription position
  /// when iParam is 0, or z with two decimals at the point when iParam is above 0. iBlack 0 forces
  /// black pattern pixels; otherwise brCol colours them. Unlike the polygon arrays, points start at
  /// index 0.
  /// </summary>
  public void Print_Points(PrintPageEventArgs e, 
      string fsymbPnt,     
              double sPixInch, int iScaleMap, 
             double[] xCorner, double[] yCorner, 
             int kPnt, string[] pName,
             double[] xPnt, double[] yPnt, double[] zPnt,
             int iParam,
             double[] xPntInscr, double[] yPntInscr,
             int[] iHorVerPnt, int[] nCode1, int[] nCode2,
             int kSymbPnt, int[] numRec, int[] numbUser, 
             int[] ixSqu, int[] iySqu, int[] nColor,
             int xPageBeg, int yPageBeg,
             SolidBrush[] brCol, Pen[] pnCol, int iBlack)
   {
	        double dMap, dx, dy;
	        int n1, n2,  xPixel, yPixel;
	        string sText="";
	        int fontSize=8;
	        int kp, i, j, iCol;
	        int symbSiz;
	        int iThick;
	        double[] xrt = new double[10];
            double[] yrt = new double[10];
            int k1, j1; 
             int it= 0;
             int kfnt=0; 
	         int kfs=0;
       int ikc=-1;
	   string s="";
    	 
      SolidBrush brText = new SolidBrush(Color.Black);

       // Corners 1..5 and points 0..kPnt are indexed below, so the limits gathered by reference
       // must reach 5 and kPnt.
       int lim=999999;
             BorderPointMerger.doubleArray(xCorner,ref lim);
             BorderPointMerger.doubleArray(yCorner,ref lim);
             if(lim < 5)
             {
                 MessageBox.Show("Index array Points_PrevPrint");
                 return;
             }
             
             lim=999999;
             BorderPointMerger.stringArray(pName,ref lim);
             BorderPointMerger.doubleArray(xPnt,ref lim);
             BorderPointMerger.doubleArray(yPnt,ref lim);
             BorderPointMerger.doubleArray(zPnt,ref lim);
             BorderPointMerger.doubleArray(xPntInscr,ref lim);
             BorderPointMerger.doubleArray(yPntInscr,ref lim);
             BorderPointMerger.intArray(iHorVerPnt,ref lim);
             if(kPnt > lim)
             {
                 MessageBox.Show("Index array Points_PrevPrint");
                 return;
             }

      SolidBrush Front1 = new SolidBrush(Color.Black);

       dMap = 0.01*iScaleMap;

 Font fnt=new Font("Arial",fontSize, FontStyle.Regular);

      // Copies corners 1..5 into xrt from index 0; ikc ends at 4 and is the outline's last index
      // for in_out.
      for(i=1;i <= 5;i++)
      {
            ikc=ikc+1;
            xrt[ikc] = xCorner[i];
            yrt[ikc] = yCorner[i];
      }

      // The bound is inclusive, so kPnt is the last index rather than a count.
      for(i=0;i <= kPnt;i++) 
      {
          // Points outside the sheet are skipped entirely, labels included.
          int iout=BorderPointMerger.in_out(ikc,ref xrt,ref yrt,
                                xPnt[i],yPnt[i]);
          if(iout > 0)
          {
              dx = xPnt[i]-xCorner[2];
              dy = yPnt[i]-yCorner[2];

              n1 = Convert.ToInt32(10.0 * dx/dMap/sPixInch);
              n2 = Convert.ToInt32(10.0 * dy/dMap/sPixInch);

              xPixel = xPageBeg + n1;
              yPixel = yPageBeg - n2; 

              // A 3x3 square centred on the point, starting one pixel up and left.
              e.Graphics.FillRectangle(Front1, 
                                     xPixel-1, yPixel-1, 3, 3);
              kp=0;
              // Only a positive nCode1 selects a symbol. kp 0 also selects the label offsets used
              // for a bare dot.
              if(nCode1[i] > 0)
              {
                  kp = nCode1[i];
              }
              if(kp > 0)
              {
                  // Looks up symbol kp. Below, iCol 0 is treated as a pixel pattern of symbSiz-1
                  // pixels and iCol above 0 as text. it and kfs are halved to centre the pattern.
                  SelSymbPnt(fsymbPnt,kp,kSymbPnt, numRec,numbUser,
                                    out iCol,out it,
                                    out kfs,out s,out symbSiz,
                                    ixSqu,iySqu, nColor, out sText,out iThick);

                  // Pixel pattern: the white square clears the dot drawn above, then pixels j =
                  // 1..symbSiz-1 are placed around the point.
                  if(iCol == 0) 
                  {
                      SolidBrush white = 
                                 new SolidBrush(Color.White);
                      e.Graphics.FillRectangle(white, 
                                     xPixel-1, yPixel-1, 3, 3);
                      white.Dispose();
                      //==== draw 1 pixel --------
                      for(j=1;j < symbSiz;j++)
                       {
                              // Centres the pattern; e.g. it 8 and offset ixSqu[j] 3 put the pixel
                              // at xPixel - 1.
                              k1 = xPixel + ixSqu[j]- it/2;
                              j1 = yPixel + iySqu[j]- kfs/2;
                              if(iBlack > 0)
                              {
                                  kfnt=nColor[j];
                                  SolidBrush brx = brCol[kfnt];
                                  e.Graphics.FillRectangle(brx, k1, j1, 1, 1);
                              }
                              if(iBlack == 0)
                              { 
                                       SolidBrush black = brText;
                  		               e.Graphics.FillRectangle(black, k1, j1, 1, 1);
                  		               black.Dispose();
                  		     }
                       }
                  }
                  
                  // Text symbol: drawn starting it pixels left of the point; monochrome output
                  // forces thickness 1.
                  if(iCol > 0) 
                  {
                       if(iBlack == 0) iThick=1; 
                       BorderPointMerger.Print_DrawText(e,sText,kfs,xPixel-it,yPixel,iThick,brCol);
                  }          
              }
               
              // Name label at the separate inscription position. When iHorVerPnt is above 0 it is
              // drawn rotated by 270 degrees instead.
              if(iParam == 0)
              {
                  dx = xPntInscr[i]-xCorner[2];
                  dy = yPntInscr[i]-yCorner[2];

                  n1 = Convert.ToInt32(10.0 * dx/dMap/sPixInch);
                  n2 = Convert.ToInt32(10.0 * dy/dMap/sPixInch);

                  xPixel = xPageBeg + n1;
                  yPixel = yPageBeg - n2; 

                  // With a symbol the name starts it/2 right and fontSize/2 = 4 above the
                  // position. With a bare dot it starts fontSize/4 = 2 right and fontSize-2 = 6
                  // above.
                  if(kp > 0)
                  {
                      if(iHorVerPnt[i]==0)
                          e.Graphics.DrawString(pName[i], fnt, Front1, 
                                 xPixel + it/2, yPixel - fontSize/2);

                     if(iHorVerPnt[i]>0)
                         BorderPointMerger.RotTextPrevPrint(e, pName[i], xPixel, yPixel,
                                      fontSize,270, brText, 0);
                  }
                  
                  if(kp == 0)
                  {
                      if(iHorVerPnt[i]==0)
                          e.Graphics.DrawString(pName[i], fnt, Front1, 
                                 xPixel + fontSize/4, yPixel -fontSize+2);

                     if(iHorVerPnt[i]>0)
                         BorderPointMerger.RotTextPrevPrint(e, pName[i], xPixel, yPixel,
                                      fontSize,270, brText, 0);
                  }
              }
              
              // Value label: xPixel and yPixel still hold the point's own position, since only the
              // iParam 0 branch moves them. F2 gives two decimals; e.g. 152.347 prints as 152.35
              // in a culture using a point.
              if(iParam > 0)
              {
                  s =  string.Format("{0:F2}", zPnt[i]);
                   
                  if(kp > 0)
                  {
                      if(iHorVerPnt[i]==0)
                      e.Graphics.DrawString(s, fnt, Front1, 
                             xPixel + it/2, yPixel -fontSize+2);

                      if(iHorVerPnt[i]>0)
                      BorderPointMerger.RotTextPrevPrint(e, s, xPixel, yPixel,
                              fontSize,270, brText, 0);
                  }
                  if(kp==0)
                  {
                      if(iHorVerPnt[i]==0)
                      e.Graphics.DrawString(s, fnt, Front1, 
                             xPixel + fontSize/4, yPixel -fontSize+2);
                      if(iHorVerPnt[i]>0)
                      BorderPointMerger.RotTextPrevPrint(e, s, xPixel, yPixel,
                              fontSize,270, brText, 0);
                  }
              }
           }
        }
        brText.Dispose();
        Front1.Dispose();
        fnt.Dispose();
    }// end Print_Points
 
 /// <summary>
 /// Saves (iParam 1) or loads (iParam 2) a set of points and segments in fPntLine; other iParam
 /// values do nothing. Layout: kp, then for k = 1..kp two doubles and an int; then kl, then for k =
 /// 1..kl four doubles xa, ya, xb, yb and two ints nw, nc. Arrays are used from index 1, so they
 /// need kp+1 and kl+1 slots.
 /// </summary>
 public void KeepLoadParts(int iParam,
                     string fPntLine,
                     ref int kp,
                     double[] xp,
                     double[] yp,
                      int[] np,
                     ref int kl,
                     double[] xa,
                     double[] ya,
                     double[] xb,
                     double[] yb,
                      int[] nw,
                      int[] nc)
   {
	    int k,k1;
	     
	    if(iParam==1)
	    {
	       if(System.IO.File.Exists(fPntLine))
                                System.IO.File.Delete(fPntLine);
           FileStream wr= new FileStream(fPntLine,FileMode.CreateNew);
           BinaryWriter	rw = new BinaryWriter(wr);
           rw.Write(kp);
           if(kp > 0)
           {
	            for (k=1;k <= kp;k++)
             	{
                        rw.Write(xp[k]);
                        rw.Write(yp[k]);
                        rw.Write(np[k]);
             	}
             }
             rw.Write(kl);
             if(kl > 0)
             {
	            for (k=1;k <= kl;k++)
	            {
                    rw.Write(xa[k]);
                    rw.Write(ya[k]);
                    rw.Write(xb[k]);
                    rw.Write(yb[k]);
                    rw.Write(nw[k]);
                    rw.Write(nc[k]);
             	}
             }
           rw.Close();
           wr.Close();
	    }
	    //==========  read
	    if(iParam==2)
	    {
           // Counts start at zero, so a missing file reads as an empty set.
           kp=kl=0;
           if(System.IO.File.Exists(fPntLine))
           {
               FileStream ry = new FileStream(fPntLine,
                            FileMode.Open,FileAccess.Read);
               BinaryReader ay = new BinaryReader(ry);
               try
               {
                   kp=ay.ReadInt32();
                   if(kp > 0)
                   {
                       for(k=1;k<=kp;k++)
                       {
                         xp[k]=ay.ReadDouble();
                         yp[k]=ay.ReadDouble();
                         np[k]=ay.ReadInt32();
                       }
                   }
                   kl=ay.ReadInt32();
                   if(kl > 0)
                   {
                       for(k1=1;k1<=kl;k1++)
                       {
                            xa[k1]=ay.ReadDouble();
                            ya[k1]=ay.ReadDouble();
                            xb[k1]=ay.ReadDouble();
                            yb[k1]=ay.ReadDouble();
                            nw[k1]=ay.ReadInt32();
                            nc[k1]=ay.ReadInt32();
                        }
                   }
               }
               catch(Exception)
               {
                   System.Console.WriteLine(
                            "The Read operation failed as expected.");
                   // A read error resets both counts to 0; slots filled before the error keep
                   // their new values.
                   kp=kl=0;
               }
               finally
               {
                   ay.Close();
                   ry.Close();
               }
           }
        } //iParam==2
  }
  
   /// <summary>
   /// Writes the final polygons to fpolyFinal: kPolyFinal, then for each polygon 1..kPolyFinal its
   /// name, label x and y, arCalcFin, legend area, nSymbFin, PolyHorVerFlags value, start and end
   /// indices, and vertices start..end. With no polygons it returns before touching the file, so an
   /// existing file stays as it was.
   /// </summary>
   public void KeepPolyFin()
   {
	    int i,p,k1,k2;
	    if(kPolyFinal < 1) return;
	    if(System.IO.File.Exists(fpolyFinal))
                                System.IO.File.Delete(fpolyFinal);  
        FileStream wr8= new FileStream(fpolyFinal,FileMode.CreateNew);
        
        BinaryWriter	rw8 = new BinaryWriter(wr8);
	      rw8.Write(kPolyFinal);

         for(i=1;i <= kPolyFinal;i++)
         {
                rw8.Write(namePolyFin[i]);
                rw8.Write(FinalLabelX[i]);
                rw8.Write(FinalLabelY[i]);
                rw8.Write(arCalcFin[i]);
                rw8.Write(FinalPolyLegendArea[i]);
                rw8.Write(nSymbFin[i]);
                rw8.Write(PolyHorVerFlags[i]);
                
                rw8.Write(FinalPolyStart[i]);
                rw8.Write(FinalPolyEnd[i]);
                // Vertices follow the start/end pair just written, so a reader can size the block
                // from those two values; e.g. 40..55 stores 16 vertices.
                k1=FinalPolyStart[i];
                k2=FinalPolyEnd[i];
			    for(p=k1;p <= k2;p++)
			    {
			                rw8.Write(FinalPolyX[p]);
			                rw8.Write(FinalPolyY[p]);
			    }
          }
          rw8.Close();
          wr8.Close();
   }

   /// <summary>
   /// Paints legend entries 1..kItemPoly from fitemPoly onto a screen surface, entry k1a at height
   /// hItemPoly[k1a]; the hItem argument is replaced for each entry. An entry starts with a name
   /// string and an int kind. Kind 0 holds two doubles, two ints, a count n and n triples of x, y
   /// and colour index. A positive kind holds font size, colour index, text, two doubles and two
   /// ints. Names go at x 10, pattern pixels 40 further right, and text symbols over the name.
   /// </summary>
   public void PolyItemDraw(PaintEventArgs e, string fitemPoly,
               int hItem, int kItemPoly,
               int[] hItemPoly,
               SolidBrush[] brColor)
					{
        Graphics gContour = e.Graphics;
        int xPixel, yPixel, k1;
        string Text2="";
        
          int k, it, j1, j2;
          int xch=10;
          int kk=0;
          int fontsize=8;

       int kf,nf;

       Font fitem = new Font("Arial",fontsize);

       SolidBrush szOne = new SolidBrush(Color.Black);
       
       string s1;

           if(kItemPoly > 0)
           {
             FileStream ry = new FileStream(fitemPoly,
                                   FileMode.Open,FileAccess.Read);
             BinaryReader ay = new BinaryReader(ry);
             
             try
             {
                 for(int k1a=1;k1a <= kItemPoly;k1a++)
                 {
                     s1 = ay.ReadString();
                     k = ay.ReadInt32();

                     hItem=hItemPoly[k1a]; 
                   
                     //-- только легенда
                     if(k == 0)
                     {
                          double xcm=ay.ReadDouble();
                          double ycm=ay.ReadDouble();
                          int hCm=ay.ReadInt32();
                          int hPix = ay.ReadInt32();
                          int n = ay.ReadInt32();
                          // Small patterns are lowered by half their height: hPix 6 gives kk 3,
                          // while hPix 8 or more gives 0.
                          kk=hPix/2;
                          if(hPix >= fontsize) kk = 0;

                          // With n 0 the entry has no pixel triples and no name is drawn.
                          if(n > 0)
                          {
                              gContour.DrawString(s1, fitem, 
                                     szOne,xch, hItem);
                         
                              for(kf=1;kf <= n;kf++)
                              {
                                   nf=ay.ReadInt32();
                                   xPixel = nf;
                    
                                   nf=ay.ReadInt32();
                                   yPixel=nf;

                                   j1 = ay.ReadInt32();
                                   SolidBrush xbr = brColor[j1];
                                   
                                   k1 = xch+xPixel;   
                                   j2 = hItem + yPixel + kk; 

                                   gContour.FillRectangle(
                                           xbr,k1+40,j2,1,1);
                               }
                           }
                      }
                   
                      if(k > 0)
                      {
                           it = ay.ReadInt32();
                           j1 = ay.ReadInt32();

                           Text2 = ay.ReadString();
                           
                           // A font of the stored size is built per entry and released after
                           // drawing; brColor entries belong to the caller.
                           Font fitem2 = new Font("Arial", it,FontStyle.Regular); 
                           SolidBrush xbr = brColor[j1];
                           
                           double hCm =ay.ReadDouble();
                           double vCm= ay.ReadDouble();
                           int nPix = ay.ReadInt32();
                           int hPix = ay.ReadInt32();
                           
                           gContour.DrawString(s1, fitem, 
		                                            szOne,xch, hItem);
                           gContour.DrawString(Text2, fitem2, 
		                                            xbr,xch, hItem);
                           fitem2.Dispose();
                      }
                 }
               }
               catch(Exception)
               {
                   // A read error ends the loop; entries drawn before it stay on the surface.
                   System.Console.WriteLine(
                            "The Read operation failed as expected.");
               }
           ay.Close();  
           ry.Close(); 
         }
       fitem.Dispose();
       szOne.Dispose();
   }
   
   /// <summary>
   /// Writes the final points to fpointFinal: FinalPointCount, the bounds xmin, ymin, zmin, xmax,
   /// ymax, zmax, then each point's name, x, y, z, nCode1Fin and nCode2Fin. A count of 0 returns
   /// without touching the file.
   /// </summary>
   public void KeepPointFin()
   {
	    int p;
	    if(FinalPointCount==0) return;
	    if(System.IO.File.Exists(fpointFinal))
                                System.IO.File.Delete(fpointFinal);
	      FileStream wr = new FileStream(fpointFinal, 
	                         FileMode.CreateNew);
          BinaryWriter rw = new BinaryWriter(wr);
          
          rw.Write(FinalPointCount);
          rw.Write(xmin);
          rw.Write(ymin);
          rw.Write(zmin);
          rw.Write(xmax);
          rw.Write(ymax);
          rw.Write(zmax); 

        // Indices 0..FinalPointCount inclusive, so count+1 records follow the header.
        for(p=0;p <= FinalPointCount;p++)
        {
            rw.Write(namePntFin[p]);
            rw.Write(FinalPointX[p]);
            rw.Write(FinalPointY[p]);
            rw.Write(FinalPointZ[p]);
 
			rw.Write(nCode1Fin[p]);
			rw.Write(nCode2Fin[p]);
        }
        rw.Close();
        wr.Close();
   }
   
   public void KeepLineFin()
   {
	    int p;
	    int k1=0, k2=0;
	    if(System.IO.File.Exists(flineFinal))
                                System.IO.File.Delete(flineFinal);
      FileStream wr=new FileStream(flineFinal, FileMode.CreateNew);
      BinaryWriter rw = new BinaryWriter(wr);
      rw.Write(kLineFinal);
      
       for(p=1;p <= kLineFinal;p++)
       {
			    rw.Write(nCodeFin[p]);
			    rw.Write(nLongFin[p]);
			    rw.Write(FinalLineWidths[p]);
			    rw.Write(distFin[p]);
			    rw.Write(FinalLineRadii[p]);
			    rw.Write(FinalRadiusX[p]); 
			    rw.Write(FinalRadiusY[p]); 
			    
                rw.Write(FinalLineStart[p]);
                rw.Write(FinalLineEnd[p]);
                k1=FinalLineStart[p];
                k2=FinalLineEnd[p];
			    for(int i1=k1;i1 <= k2;i1++)
			    {
			                rw.Write(FinalLineX[i1]);
			                rw.Write(FinalLineY[i1]);
			    }
       }
       rw.Close();
       wr.Close();
   }
}
}
