/*
 * Lays out and paints legend panels for point, line, polygon and profile symbols. The four Rect
 * methods fill 1-based arrays with one cell origin per symbol, in row-major order, and return the
 * cell size in idx and idy. The Symb*Draw methods run inside a Paint handler and read those arrays
 * back. For each cell they draw a "number-code" label, a gray frame and the symbol itself, using
 * MiningGeometry helpers to look up and draw pixel patterns. Brushes and pens in brColor and pnCol
 * belong to the caller. Only locally created GDI objects are disposed here.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyMining
{
    public partial class MyClass
    {
        //..................................................................................

        public void RectCoord(int pixWid, int pixHei,
                      int kSymbPnt, int[] hSymb,
                out   int kRect, int[] nRect, double[] xRect, double[] yRect,   
                out   int idx, out int idy) 
        {
          // Arranges kSymbPnt cells, four per row, in 120-pixel columns. The row height comes from
          // the tallest symbol in hSymb, which is read at indices 1..kSymbPnt. nRect, xRect and
          // yRect are written from index 1, so they need kSymbPnt+1 slots.
          kRect = 0; idx = idy = 0;
          int i, KolInRow;
          int  zce = 5; 
          idx = 120; i = 0;
          int j,Yco,Xco,jp,kp;
          // i starts at 0 and ends as the largest hSymb value.
          for (kp = 1; kp <= kSymbPnt; kp++)
          {
            if(hSymb[kp] > i)
			   i = hSymb[kp];
          }
          // Adds a fifth of the tallest height as spacing. For a maximum of 40, idy is 40 + 8 =
          // 48. Heights under 25 fall to the 30-pixel floor.
          idy = i + i/5;
		  if(idy < 30) idy = 30;

          // 525 / 120 gives 4 cells per row.
          KolInRow = 525/idx;
          // On an empty list, idx and idy are still returned, but kRect stays 0 and no array is
          // touched.
          if(kSymbPnt <= 0) return;
          // Starting half a row above zero makes the first row's Y equal idy/2. With idy = 48, the
          // rows sit at 24, 72, 120 and so on.
          jp = 0; Yco = -idy/2;
          do
          {
            Yco += idy;
            // The first increment brings the first column to X = 5, then 125, 245 and 365.
            Xco = -idx + zce;
            for(j = 1; j <= KolInRow; j++)
            {
              jp++; Xco += idx;
              // kRect and jp advance together, so nRect[k] is always k. The draw methods rely on
              // this when they index xRect and yRect by the symbol number.
              kRect = kRect + 1; nRect[kRect] = jp;xRect[kRect] = Xco;
                                 yRect[kRect] = Yco;
              // Both breaks are needed: the inner one stops the row, the outer one stops a new row
              // from starting once every symbol has a cell.
              if(jp == kSymbPnt) { break; }
            }
            if(jp == kSymbPnt) { break; }
          } while (jp < kSymbPnt);
          return;
        }//RectCoord

//...................................................................................

        public void RectLineSign(int pixWid, int pixHei,
                      int kSymbLine, int hSymbLine,
                out   int kRect, int[] nRect, double[] xRect, double[] yRect,   
                out   int idx, out int idy) 
        {
          // Uses the same grid scheme as RectCoord, but with fixed 150-pixel columns. The row
          // height is twice the hSymbLine argument rather than a maximum taken from an array.
          kRect = 0; idx = idy = 0;
          int zce = 5; 
          idx = 150;  idy = 2*hSymbLine;
          int Xco,Yco,jp;
          // 500 / 150 gives 3 columns, at X = 5, 155 and 305.
          int KolInRow = 500/idx;
          // A count of zero or less returns with kRect 0 and idx and idy already set.
          if(kSymbLine <= 0) return;

          jp = 0; Yco = -idy/2;
          do
          {
            Yco += idy;
            Xco = -idx + zce;
            for(int j = 1; j <= KolInRow; j++)
            {
              jp++; Xco += idx;
              kRect = kRect + 1; nRect[kRect] = jp;xRect[kRect] = Xco;
                                 yRect[kRect] = Yco;
              if(jp == kSymbLine) { break; }
            }
            if(jp == kSymbLine) { break; }
          } while (jp < kSymbLine);
          return;
        }//RectLineSign

//...................................................................................

        public void RectPolySign(int pixWid, int pixHei,
                      int kSymbLine, int hSymbLine,
                out   int kRect, int[] nRect, double[] xRect, double[] yRect,   
                out   int idx, out int idy) 
        {
          // Uses the same grid scheme for polygon symbols, with 90-pixel columns and rows twice
          // hSymbLine high.
          kRect = 0; idx = idy = 0;
          int zce = 5; 
          idx = 90;  idy = 2*hSymbLine;
          int Xco,Yco,jp;
          // 450 / 90 gives 5 columns, at X = 5, 95, 185, 275 and 365.
          int KolInRow = 450/idx;
          if(kSymbLine <= 0) return;

          jp = 0; Yco = -idy/2;
          do
          {
            Yco += idy;
            Xco = -idx + zce;
            for(int j = 1; j <= KolInRow; j++)
            {
              jp++; Xco += idx;
              kRect = kRect + 1; nRect[kRect] = jp;xRect[kRect] = Xco;
                                 yRect[kRect] = Yco;
              if(jp == kSymbLine) { break; }
            }
            if(jp == kSymbLine) { break; }
          } while (jp < kSymbLine);
          return;
        }//RectPolySign

//...................................................................................

        public void RectProfSign(int pixWid, int pixHei,
                      int kSymbLine, int hSymbLine,
                out   int kRect, int[] nRect, double[] xRect, double[] yRect,   
                out   int idx, out int idy) 
        {
          // Matches RectPolySign step for step, giving profile symbols the same 5-column, 90-pixel
          // grid.
          kRect = 0; idx = idy = 0;
          int zce = 5; 
          idx = 90;  idy = 2*hSymbLine;
          int Xco,Yco,jp;
          int KolInRow = 450/idx;
          if(kSymbLine <= 0) return;

          jp = 0; Yco = -idy/2;
          do
          {
            Yco += idy;
            Xco = -idx + zce;
            for(int j = 1; j <= KolInRow; j++)
            {
              jp++; Xco += idx;
              kRect = kRect + 1; nRect[kRect] = jp;xRect[kRect] = Xco;
                                 yRect[kRect] = Yco;
              if(jp == kSymbLine) { break; }
            }
            if(jp == kSymbLine) { break; }
          } while (jp < kSymbLine);
          return;
        }//RectProfSign

//...................................................................................

        public void SymbProfDraw(PaintEventArgs e, string fitemProf, 
                       int kRect, int[] nRect, double[] xRect, double[] yRect, 
                       int idx, int idy, 
                       int kProfSymb, int[] npSign2, int[] nBackCol,int[] nItem,
                       double[] kOneSymb, int[] ixp,int[] iyp,int[] nColItem,
                       SolidBrush[] brColor,Pen[] pnCol)
        {

    // Paints one profile-symbol cell for each of the kRect entries. Each cell gets a label, a
    // frame, a 25-pixel-wide background swatch and, when an item is assigned, the item's pixel
    // pattern centred in that swatch.
    Graphics g = e.Graphics;
    string str11 = "", str22 = "";
    int j, Xco, jp, Xtp, Ytp, ks, jj, irow, jtype, Yco;
     // The swatch height comes from the class member hSymbProf, not from idy.
     int nHei = hSymbProf;
    j = 8;
    int Xsize = 25;
		int nLine, kBack, kTp,i,nFill,jpp,iii,jjj;
    	int nCor,kCol,kTrue,Xs2,Ys2,kCol2,nCol,sRow,sCol,
            iy,ix,idss;

        // These three objects are created once per call and disposed after the loop.
        Font drawFont = new Font("Arial", j);
        SolidBrush drawBrush = new SolidBrush(Color.Black);
        Pen drawPen = new Pen(Color.Gray, 1);

        for (int h = 1; h <= kRect; ++h)
        {
          // Because nRect[h] equals h after a Rect call, jp is both the cell index and the symbol
          // number used in every per-symbol array.
          jp = nRect[h];
		  int jpr = npSign2[jp];
          irow = nItem[jp];    
            Xtp = Convert.ToInt32(xRect[jp]); Ytp = Convert.ToInt32(yRect[jp]);
            // The label reads "symbol number-npSign2 code", for example "3-17".
            str11 = string.Format("{0}",jp) + "-" + string.Format("{0}",jpr);
            g.DrawString(str11, drawFont,drawBrush, Xtp, Ytp);

            // The frame is raised 8 pixels (the font size j) so that the label at Ytp falls inside
            // it.
            g.DrawRectangle(drawPen, Xtp-1, Ytp-j, idx, idy);
            
            jtype = nBackCol[jp]; Xco = Xtp + 40; Yco = Ytp;
          // Code 10 means a white swatch. Codes below 10 select a caller brush. Codes above 10
          // leave the swatch area unpainted.
          if(jtype == 10)
            { SolidBrush brush0 = new SolidBrush(Color.White);
                g.FillRectangle( brush0, Xco, Yco, Xsize, nHei); brush0.Dispose(); }
          if(jtype < 10)
             { SolidBrush brush0 = brColor[jtype];
                 g.FillRectangle( brush0, Xco, Yco, Xsize, nHei); }

           Pen drawPen1 = new Pen(Color.Gray, 1);
		   if(irow != 0)
			{
				nLine = 0;
     // Reads item irow from fitemProf. It returns a status in iii, the pattern width and height in
     // jjj and jpp, and a pixel count in kTrue. It also fills ixp, iyp and nColItem from index 1.
     MiningGeometry.SelItemProf(fitemProf,irow,out iii,out jjj,out jpp,
                           out kTrue,ixp, iyp, nColItem,
                                 out str22,out kCol2);
				// The pattern is drawn only when the lookup reports 0.
				if(iii == 0)
				{
                   nLine = 1;
					   // With one line, Yco temporarily holds the horizontal margin. For jjj = 11,
					   // (25 - 11) / 2 = 7, so the pattern starts 7 pixels into the swatch.
					   Yco = (Xsize - nLine * jjj)/(nLine + 1);
					   Ys2 = Xco;
				   for(nFill = 1; nFill <= nLine; nFill++)
				   {

					   Ys2 += Yco;
					  for(i = 1; i <= kTrue; i++)
						{ 
						 // Each pattern pixel is offset from the swatch start. The X offset is the
						 // margin plus ixp[i], and the Y offset is the cell top plus iyp[i].
						 Xco = Ys2 + ixp[i];
						 Yco = Ytp + iyp[i];
                         kCol2 = nColItem[i];
                         SolidBrush brush1 = brColor[kCol2];
                         // sCol centres the pattern vertically. With nHei 20 and jpp 10, it shifts
                         // the pattern down 5 pixels. The horizontal placement comes only from
                         // Ys2.
                         sRow = (Xsize - jjj)/2;sCol = (nHei - jpp)/2;
                                    sRow = 0;
                         g.FillRectangle(brush1, Xco+sRow, Yco+sCol, 1, 1);
						}
                        Ys2 += jjj;
				    }
				}
			}
          drawPen1.Dispose();
        }

        drawFont.Dispose();
        drawBrush.Dispose();
        drawPen.Dispose();
    return;
        }//SymbProfDraw

//..................................................................................................

        public void SymbPntDraw(PaintEventArgs e, string fsymbPnt, 
                       int kRect, int[] nRect, double[] xRect, double[] yRect, 
                       int idx, int idy, 
                       int kSymbPnt, int[] nRec, int[] nUser,
                       int[] ixp,int[] iyp,int[] nClr, SolidBrush[] brColor)
        {

    // Paints one point-symbol cell for each of the kRect entries. Each symbol comes from fsymbPnt,
    // keyed by the nUser code. Depending on what the lookup returns, it is drawn either as a pixel
    // pattern or as text.
    Graphics g = e.Graphics;
    string str11 = "", str22 = "";
    int j, ks, jp, Xco, Yco, Xtp, Ytp, jj;
    j = 8;
		int nUse,mDel,mPoint,kClear,kTrue;

        Font drawFont = new Font("Arial", j);
        SolidBrush drawBrush = new SolidBrush(Color.Black);
        Pen drawPen = new Pen(Color.Gray, 1);
        for (int h = 1; h <= kRect; ++h)
        {
          jp = nRect[h];
		  nUse = nUser[jp];
          Xtp = Convert.ToInt32(xRect[jp]); Ytp = Convert.ToInt32(yRect[jp]);
            str11 = string.Format("{0}",jp) + "-" + string.Format("{0}",nUse);
            g.DrawString(str11, drawFont, drawBrush, Xtp, Ytp);

       // Besides the local outputs, this call writes the class members sText and mColor, which the
       // text branch below reads.
       MiningGeometry.SelSymbPnt(fsymbPnt, nUse,
                            kSymbPnt, nRec, nUser,
                          out mDel, out kClear, out mPoint,
                          out str22,out kTrue,
                          ixp,iyp,nClr,out sText,out mColor);

            // Centres the symbol horizontally and, using its size mPoint, vertically, then lifts
            // it 3 pixels. With idx 120, idy 48 and mPoint 20, the point is (Xtp + 60, Ytp + 11).
            Xco = Xtp + idx/2; Yco = Ytp + (idy - mPoint)/2 - 3;
       // mDel 0 draws the pattern, a positive mDel draws sText at size mPoint, and a negative
       // value draws only the label and frame.
       if(mDel == 0)
             MiningGeometry.SignDraw(e,Xco,Yco,kTrue,ixp,iyp,nClr,brColor);
       if(mDel > 0)
             MiningGeometry.DrawText(e,sText,mPoint, Xco,Ytp,mColor,brColor);
      
        // The point frame is raised by only half the font size (4 pixels), unlike the profile and
        // polygon frames.
        g.DrawRectangle(drawPen,Xtp-1,Ytp-j/2,idx, idy);

		}

        drawFont.Dispose();
        drawBrush.Dispose();
        drawPen.Dispose();
    return;
        }//SymbPntDraw

//..................................................

        public void SymbLineDraw(PaintEventArgs e, string fitemLine, 
                       int kRect, int[] nRect, double[] xRect, double[] yRect, 
                       int idx, int idy, 
                       int kSymbLine, int[] n2Sign, int[] nBaseSymb,
                       int[] nColLine,
                       int[] iWidth1,int[] iWidth2,int[] iStyle1,int[] iStyle2, 
                       int[] nItem,int[] itemLoc,int[] iDensity,int[] nColorItm,
                       int[] ixp,int[] iyp, SolidBrush[] brColor, Pen[] pnCol)
        {

    // Paints one line-symbol cell for each of the kRect entries. Each cell gets an 80-pixel sample
    // line in the style given by nBaseSymb, iStyle1/2 and iWidth1/2. When an item is assigned,
    // repeated item patterns are placed along the line, with spacing set by iDensity.
    Graphics g = e.Graphics;
    string str11 = "", str22 = "";
    int j, jp, Xco, Yco, Xtp, Ytp, kl;
    j = 8;
	  int jt,kbase,kZone,chk_t1,chk_t2,Xs,jRow,jCol;
      int kDensity,il,partU,ic,Yt2,nBase,nCol,jWid1,jWid2;
      int jjj,jtMult,kk,kolNow,kLin,jRowLast,Xs2;
      int iLoc,jColor,kLim;
      int jt1,jt2,iTp,iii,jpp,kTrue,kCol2,kRow,Ws2,Ys2,ds2;
	  // jt = 1 means the sample axis has two points, indices 0 and 1, in xAxPoint and yAxPoint.
	  jt = 1;
      double[] xAxPoint = new double[5];
      double[] yAxPoint = new double[5];

      double[] abcXp = new double[5];
      double[] abcYp = new double[5];

      double[] XnewPoint = new double[20];
      double[] YnewPoint = new double[20];
      
        j = 8;
        Font drawFont = new Font("Arial", j);
        SolidBrush drawBrush = new SolidBrush(Color.Black);
        Pen drawPen = new Pen(Color.Gray, 1);

        for (int h = 1; h <= kRect; ++h)
        {
          jp = nRect[h];
		  kl = n2Sign[jp];
            Xtp = Convert.ToInt32(xRect[jp]); Ytp = Convert.ToInt32(yRect[jp]);
            str11 = string.Format("{0}",jp) + "-" + string.Format("{0}",kl);
            g.DrawString(str11, drawFont, drawBrush, Xtp, Ytp);
       
            Xco = Xtp + 35; Yco = Ytp;
            
			// The axis runs horizontally from Xtp + 35 to Xtp + 115 at mid-cell height. It is
			// rebuilt every cell because the double-line branch below overwrites its Y values.
			xAxPoint[0] = 1.0 * Xco;xAxPoint[1] = 1.0 * (Xco+80);
			yAxPoint[0] = 1.0 * (Ytp + idy/2);yAxPoint[1] = 1.0 * (Ytp + idy/2);

          kbase = nBaseSymb[jp]; nCol = nColLine[jp];
          jWid1 = iWidth1[jp];jWid2 = iWidth2[jp];
          jt1 = iStyle1[jp];jt2 = iStyle2[jp];
          iTp = nItem[jp]; iLoc = itemLoc[jp];
          kDensity = iDensity[jp];
          SolidBrush brush0 = brColor[nCol];
          Pen drawPen1 = pnCol[nCol];
         // Item patterns are drawn before the line itself, so the line paints over them wherever
         // they overlap.
         if(iTp > 0) 
		{
		  MiningGeometry.SelItemLine(fitemLine,iTp,out iii,out jjj,out jpp,
                           out kTrue,ixp, iyp, nColorItm,
                                 out str22,out kCol2);
			
            // For density 1, the placement positions come from CoordLineItem, which returns kRow
            // points in XnewPoint and YnewPoint starting at index 1.
            if(kDensity == 1) 
			{ 
              for (int i = 0; i <= jt; i++)
                { abcXp[i] = xAxPoint[i];abcYp[i] = yAxPoint[i]; }
                MiningGeometry.CoordLineItem(kDensity,jt,abcXp,abcYp,
                                      kbase, out kRow, XnewPoint,YnewPoint);  
			  if(iii == 0)
			    {
         		   for (int i = 1; i <= kRow; i++)
                   {
		            Xco = Convert.ToInt32(XnewPoint[i]);
        		    Yco = Convert.ToInt32(YnewPoint[i]);
                    // For base types below 8, the pattern is centred on the point. iLoc 1 lifts it
                    // half a pattern height above the line and iLoc 3 drops it half a height
                    // below. Base types above 8 get no centring.
                    if(kbase < 8)
                      { Xco -= jjj/2;Yco -= jpp/2;
                        if(iLoc == 1) Yco -= jpp/2;if(iLoc == 3) Yco += jpp/2; }
                    // Base type 8 is the double line, so the above/below shift is a full pattern
                    // height to clear both strokes.
                    if(kbase == 8)
                      { Xco -= jjj/2;Yco -= jpp/2;
                        if(iLoc == 1) Yco -= jpp;if(iLoc == 3) Yco += jpp; }

                     MiningGeometry.SignDraw(e,Xco,Yco,kTrue,ixp,iyp,
                                      nColorItm,brColor);
                    }
                }
            }

            // Densities 2 to 5 place patterns directly along the axis at fixed steps. Only the Y
            // offset is adjusted, so each pattern starts at its step's X.
            if(kDensity > 1) 
		    {    
              kLin = 0;  
              if(iii == 0) 
				{
                  Xs2 = Convert.ToInt32(xAxPoint[0]);
                  Ws2 = Convert.ToInt32(xAxPoint[1]);
                  Ys2 = Convert.ToInt32(yAxPoint[0]);

                  // Higher density means a smaller step, from 4 times the pattern width at density
                  // 2 down to one width at density 5. Any other value leaves kLin 0.
                  if(kDensity == 1) kLin = 5 * jjj;
                  if(kDensity == 2) kLin = 4 * jjj;
                  if(kDensity == 3) kLin = 3 * jjj;
                  if(kDensity == 4) kLin = 2 * jjj;
                  if(kDensity == 5) kLin = jjj;

                  // This check also keeps the division below from running when the step is 0.
                  if(kLin > 0)
					    {
                          // For example, jjj = 8 at density 3 gives kLin = 24 and kRow = 80 / 24 +
                          // 1 = 4, so patterns fall at offsets 0, 24, 48 and 72.
                          kRow = (Ws2 - Xs2)/kLin + 1;
                          Xco = Xs2 - kLin;
					      for (int i = 1; i <= kRow; i++)
						   {
    	                    Xco += kLin;
                            Yco = Ys2;
                    if(kbase < 8)
                      { Yco -= jpp/2;
                        if(iLoc == 1) Yco -= jpp/2;if(iLoc == 3) Yco += jpp/2; }
                    if(kbase == 8)
                      { Yco -= jpp/2;
                        if(iLoc == 1) Yco -= jpp;if(iLoc == 3) Yco += jpp; }

                        	  MiningGeometry.SignDraw(e,Xco,Yco,kTrue,ixp,iyp,
                                       nColorItm,brColor);
						   }

					    }
				}
			}
		}

	// Base types 1 to 7 draw a single stroke along the axis in style jt1 with width jWid1. Base
	// type 0, and types above 8, draw no line.
	if(kbase == 1 || kbase == 2)
	{	
      Pen drawPenLine = pnCol[nCol];
	  // This sets Width on the caller's shared pen, so the change persists after this method
	  // returns.
	  drawPenLine.Width = jWid1;

      MiningGeometry.LineSymbolStyle
            (e,drawPenLine,jt1,jt,xAxPoint,yAxPoint, jWid1);
	  }//1

	if(kbase > 2 && kbase < 8)
	{	
      Pen drawPenLine = pnCol[nCol];
	  drawPenLine.Width = jWid1;

          MiningGeometry.LineSymbolStyle
            (e,drawPenLine,jt1,jt,xAxPoint,yAxPoint, jWid1);

	  }//2



	// Base type 8 draws two parallel strokes 6 pixels apart, 3 above and 3 below the cell's
	// mid-height. Each stroke has its own style and width.
	if(kbase == 8)
	{	

      Pen drawPenLine = pnCol[nCol];
       // The upper stroke uses jt1 and jWid1 and is drawn only for styles 1 to 7.
       ds2 = Ytp -3 + idy/2;
		   drawPenLine.Width = jWid1;

  if(jt1 == 1 || jt1 ==2)
          {   yAxPoint[0] = ds2; yAxPoint[1] = ds2;
            MiningGeometry.LineSymbolStyle(e, drawPenLine,
                      jt1, jt,xAxPoint,yAxPoint, jWid1);
          }

       if(jt1 > 2 && jt1 < 8)
          {   yAxPoint[0] = ds2; yAxPoint[1] = ds2;
            MiningGeometry.LineSymbolStyle(e, drawPenLine,
                      jt1, jt,xAxPoint,yAxPoint, jWid1);
          }

		   // The lower stroke reuses the same pen with width jWid2 and style jt2, again only for
		   // styles 1 to 7.
		   drawPenLine.Width = jWid2;
		   ds2 = Ytp + 3 + idy/2;

  if(jt2 == 1 || jt2 ==2)
          {   yAxPoint[0] = ds2; yAxPoint[1] = ds2;
            MiningGeometry.LineSymbolStyle(e, drawPenLine,
                 jt2, jt,xAxPoint,yAxPoint, jWid2);
          }

       if(jt2 > 2 && jt2 < 8)
          {   yAxPoint[0] = ds2; yAxPoint[1] = ds2;
            MiningGeometry.LineSymbolStyle(e, drawPenLine,
                jt2, jt,xAxPoint,yAxPoint, jWid2);
          }
	  }//8

        // Like the point frame, this one is raised by half the font size.
        g.DrawRectangle(drawPen, Xtp-1, Ytp-j/2,idx, idy);
        
   }
        // Only these locally created objects are disposed here. Pens and brushes taken from pnCol
        // and brColor are left to the caller.
        drawFont.Dispose();
        drawBrush.Dispose();
        drawPen.Dispose();
    return;
      }//SymbLineDraw

//..................................................

        public void SymbPolyDraw(PaintEventArgs e, string fitemPoly, 
                       int kRect, int[] nRect, double[] xRect, double[] yRect, 
                       int idx, int idy, 
                       int kPolySymb, int[] npSign2, int[] nBackCol,int[] nItem,
                       int[] nOneSymb,
                       int[] ixp,int[] iyp,int[] nColItem,
                       SolidBrush[] brColor,Pen[] pnCol)
        {

    // Follows the same steps as SymbProfDraw for polygon fill symbols: label, frame, background
    // swatch, then a centred item pattern.
    Graphics g = e.Graphics;
    string str11 = "", str22 = "";
    int j, Xco, jp, Xtp, Ytp, ks, jj, irow, jtype, Yco;
     // The swatch height comes from the class member hSymbPoly.
     int nHei = hSymbPoly;
    j = 8;
    int Xsize = 25;
		int nLine, kBack, kTp,i,nFill,jpp,iii,jjj;
    	int nCor,kCol,kTrue,Xs2,Ys2,kCol2,nCol,sRow,sCol,
            iy,ix,idss;

        Font drawFont = new Font("Arial", j);
        SolidBrush drawBrush = new SolidBrush(Color.Black);
        Pen drawPen = new Pen(Color.Gray, 1);

        for (int h = 1; h <= kRect; ++h)
        {
          jp = nRect[h];
		  int jpr = npSign2[jp];
          irow = nItem[jp];    
            Xtp = Convert.ToInt32(xRect[jp]); Ytp = Convert.ToInt32(yRect[jp]);
            str11 = string.Format("{0}",jp) + "-" + string.Format("{0}",jpr);
            g.DrawString(str11, drawFont, drawBrush, Xtp, Ytp);

            g.DrawRectangle(drawPen, Xtp-1, Ytp-j, idx, idy);
            
            jtype = nBackCol[jp]; Xco = Xtp + 40; Yco = Ytp;
          if(jtype == 10)
            { SolidBrush brush0 = new SolidBrush(Color.White);
                g.FillRectangle( brush0, Xco, Yco, Xsize, nHei); brush0.Dispose(); }
          if(jtype < 10)
             { SolidBrush brush0 = brColor[jtype];
                 g.FillRectangle( brush0, Xco, Yco, Xsize, nHei); }

           Pen drawPen1 = new Pen(Color.Gray, 1);
		   if(irow != 0)
			{
				nLine = 0;
     // Looks up the fill pattern for item irow in fitemPoly, returning the same outputs that the
     // profile lookup does.
     MiningGeometry.SelItemPoly(fitemPoly,irow,out iii,out jjj,out jpp,
                           out kTrue,ixp, iyp, nColItem,
                                 out str22,out kCol2);
				if(iii == 0)
				{
                   nLine = 1;
					   Yco = (Xsize - nLine * jjj)/(nLine + 1);
					   Ys2 = Xco;
				   for(nFill = 1; nFill <= nLine; nFill++)
				   {

					   Ys2 += Yco;
					  for(i = 1; i <= kTrue; i++)
						{ 
						 Xco = Ys2 + ixp[i];
						 Yco = Ytp + iyp[i];
                         kCol2 = nColItem[i];
                         SolidBrush brush1 = brColor[kCol2];
                         // As in the profile cells, only the vertical centring sCol changes the
                         // pixel position.
                         sRow = (Xsize - jjj)/2;sCol = (nHei - jpp)/2;
                                    sRow = 0;
                         g.FillRectangle(brush1, Xco+sRow, Yco+sCol, 1, 1);
						}
                        Ys2 += jjj;
				    }
				}
			}
          drawPen1.Dispose();
        }

        drawFont.Dispose();
        drawBrush.Dispose();
        drawPen.Dispose();
    return;
        }//SymbPolyDraw

//..................................................................................................

    }
}
