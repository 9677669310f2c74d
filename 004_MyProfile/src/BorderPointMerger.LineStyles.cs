/*
 * Draws map inscriptions, filled polygons and rotated or vertical text through GDI+, and builds
 * line geometry. LineFinal gives each line of a second set the attributes of the nearest line of a
 * first set, FormLineStyle cuts a polyline into dash pieces and dot points, and GetCentre finds an
 * arc's centre. Coordinates pass between world and window space through XYtoWIN and WINtoXY, and a
 * window result of (0,0) is treated as a point to skip. Most arrays are 1-based with element 0
 * unused, while scratch buffers such as xa, xd and xi are filled as noted below. Several methods
 * check capacity through the array helpers first; a failed check shows a message box and returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
 
namespace MyProfile
{
partial class BorderPointMerger
	{
	    //******************************************************************
	    //  ЭТО КЛАСС АЛГОРИТМОВ
	    //**********************************************************/
	    public static void AddInscrDraw(PaintEventArgs e,int kAddInscr,string[] txtInscr,double[] xInscr,
	        double[] yInscr,int[] nHorVer,int[] nInsCol,SolidBrush[] brBrush,double scaleWin,
	        double xBeg,double yBeg,int xWin,int yWin)
	    {
	        // Draws each inscription k from 1 to kAddInscr, so element 0 of every input array is
	        // skipped. Colour index, text, orientation and position of one inscription share the
	        // same index k across the parallel arrays.
	        int xg,yg,nd;
	        string tt="";
	        Graphics graph = e.Graphics;
	        int sFont = 9;
	        //*****************************************************
	        int nGlobClsMax = 999999;
	        // nGlobClsMax starts at 999999 and passes by ref through one helper per input array;
	        // the value they leave, less 5, is the limit kAddInscr must not pass.
	        stringArray(txtInscr,ref nGlobClsMax);
	        doubleArray(xInscr,ref nGlobClsMax);
	        doubleArray(yInscr,ref nGlobClsMax);
	        intArray(nHorVer,ref nGlobClsMax);
	        intArray(nInsCol,ref nGlobClsMax);
	        //********************************************************
	        nGlobClsMax = nGlobClsMax - 5;
	        // With too many inscriptions nothing is drawn and only a message box appears.
	        if(kAddInscr > nGlobClsMax)
	        {
	            MessageBox.Show("Index array AddInscrDraw");
	            return;
	        }
	        //************************************************
	        for(int k= 1;k<=kAddInscr;k++)
	        {
	            // nd first holds the brush index taken from nInsCol, then is reused below as a
	            // half-width estimate.
	            nd = nInsCol[k];
	            SolidBrush brush=brBrush[nd];
	            tt = txtInscr[k];
	            // Half the text width is estimated at 3 pixels per character: a 10-character label
	            // gives nd = 30, so horizontal text is shifted 30 pixels left to centre it on its
	            // anchor.
	            nd = (6*tt.Length)/2;
	            int kPol = nHorVer[k];
	            XYtoWIN(xInscr[k],yInscr[k],scaleWin,xBeg,yBeg,xWin,yWin,out xg,out yg);
	            // A window result of (0,0) is taken as a point that could not be placed, and the
	            // label is skipped.
	            if(xg == 0 && yg == 0){continue;}
	            //***********************************************************
	            if(kPol == 0)
	            {
	                // Orientation 0 draws horizontal text in a 9-point font, centred by nd and
	                // raised by the font size so the anchor sits just below the text.
	                using(Font fnt = new Font("Bold",sFont)) graph.DrawString(tt,fnt,brush,xg-nd,yg-sFont);
	                continue;
	            }
	            if(kPol > 0)
	            {
	                // A positive orientation draws vertical text shifted left by sFont/2 (4 pixels
	                // by integer division) and up by nd, so it is centred on the anchor; negative
	                // orientations draw nothing.
	                DrawVertical(e,tt,xg-sFont/2,yg-nd,sFont,brush);
	                continue;
	            }
	        }
	    }
	    //**********************************************************/
	    public static void LineFinal(int kLine1,int[] iCod1,int[] iLong1,double[] sWid1,double[] sDist1,
	        double[] Rad1,double[] xRad1,double[] yRad1,int[] k11,int[] k12,
	        double[] xLin1,double[] yLin1, int kLine2,double[] Rad2,int[] k21,int[] k22,
	        double[] xLin2,double[] yLin2,out int kLine,int[] iCod,int[] iLong,double[] sWid,
	        double[] sDist,double[] Rad,double[] xRad,double[] yRad,
	        int[] k1,int[] k2,double[] xLin,double[] yLin,int[] kt,double[] xd,double[] yd,double tol)
	    {
	        // Every line of set 2 (points xLin2, bounds k21/k22, radius Rad2) is appended in order
	        // to the output set. It takes its code, width, spacing and centre from the closest
	        // line of set 1 when one lies within tol; unmatched lines get code 2. kLine counts
	        // output lines and is reset to 0 on any overflow.
	        kLine = 0;
	        // tol is floored at 0.003, so a zero or negative tolerance still allows near-exact
	        // matches.
	        if(tol < 0.003){tol = 0.003;}
	        double dist,distMin;
	        double x,y,xd1,yd1;
	        int ind1,ind2;
	        double v_x,v_y,v_w;
	        int nLenx;
	        //*********************************************
	        Cursor.Current = Cursors.WaitCursor;
	        //**********************************************
	        int nGlobClsMax = 999999;
	        // The limit for kTemp comes from passing xLin and yLin through the helpers, less 4.
	        doubleArray(xLin,ref nGlobClsMax);
	        doubleArray(yLin,ref nGlobClsMax);
	        nGlobClsMax = nGlobClsMax -4;
	        //***********************************************
	        int kTemp = 0;
	        // kTemp is the last filled index of xLin/yLin. All four copy branches share it, so
	        // output lines are packed back to back from index 1.
	        int nLine = 0;
	        int nBeg = 0;
	        int nEnd = 0;
	        int nBeg2 = 0;
	        int nEnd2 = 0;       
	        x = 0; y = 0;xd1= 0;yd1 = 0;
	        //*************************************************
	
	        for(int j2=1;j2<=kLine2;j2++)
	        {
	            // The reference point for straight matching is the midpoint of the line's first
	            // and last points.
	            nBeg2 = k21[j2];nEnd2 = k22[j2];
	            xd1 = 0.5*(xLin2[nBeg2] + xLin2[nEnd2]);
	            yd1 = 0.5*(yLin2[nBeg2] + yLin2[nEnd2]);
	
	            // distMin starts far above any tol, so only a distance under tol can ever select a
	            // line.
	            distMin = 9.9999999E6;
	            nLine = 0;
	            for(int j1=1;j1<=kLine1;j1++)
	            {
	                nBeg = k11[j1];
	                nEnd = k12[j1];
	                // First pass: straight lines of set 1 are candidates only when the set-2 line
	                // has at most one segment, that is, its end index minus its start index is no
	                // more than 1.
	                if(Rad1[j1] == 0)
	                {
	                    nLenx = nEnd2 - nBeg2;
	                    if(nLenx <= 1)
	                    {
	                        for(int k = nBeg+1;k<= nEnd;k++)
	                        {
	                            // DistPnt measures from the midpoint to segment k-1..k. Its
	                            // integer output, written into nLenx, must be positive for the
	                            // distance to count; nLenx is recomputed for the next set-1 line
	                            // at the top of the loop.
	                            DistPnt(xd1,yd1,xLin1[k-1],yLin1[k-1],xLin1[k],yLin1[k],
	                                out dist,out nLenx,out x,out y);
	                            if(nLenx <= 0){continue;}
	                            if(dist < distMin && dist < tol)
	                            {
	                                distMin = dist;
	                                nLine = j1;
	                            }
	                        }
	                    }
	                }
	            }
	
	            //*********************************************
	            if(nLine > 0)
	            {
	                // A straight match copies the whole set-2 line and takes the set-1 attributes,
	                // but forces Rad and iLong to 0.
	                nLenx = 0;
	                for(int k=nBeg2;k<= nEnd2;k++)
	                {
	                    // The check runs before kTemp grows, so the highest index written is one
	                    // above the reduced limit. On overflow the output is abandoned with kLine
	                    // = 0.
	                    if(kTemp > nGlobClsMax)
	                    {
	                        MessageBox.Show("Index array LineFinal");
	                        kLine = 0;
	                        return;
	                    }
	                    nLenx = nLenx +1;
	                    kTemp = kTemp +1;
	                    xLin[kTemp] =xLin2[k];
	                    yLin[kTemp] = yLin2[k];
	                }
	                kLine = kLine +1;
	                kt[kLine] = nLenx;
	                iCod[kLine] = iCod1[nLine];
	                iLong[kLine] = 0;
	                sWid[kLine] = sWid1[nLine];
	                sDist[kLine] = sDist1[nLine];
	                Rad[kLine] = 0;
	                xRad[kLine] = xRad1[nLine];
	                yRad[kLine] = yRad1[nLine];
	                continue;
	            }
	            //***********************************************************
	            distMin = 9.9999999E6;
	            nLine = 0;
	            // Second pass, against arcs of set 1. The reference point is the line's first
	            // point, or its middle point when the line has more than one segment; for example,
	            // indices 10..14 give ind2 = 12.
	            nLenx = nEnd2 - nBeg2;
	            xd1 = xLin2[nBeg2];
	            yd1 = yLin2[nBeg2];
	
	            if(nLenx > 1)
	            {
	                ind2 = (nBeg2+nEnd2)/2;
	                xd1 = xLin2[ind2];
	                yd1 = yLin2[ind2];
	            }
	
	            for(int j1=1;j1<=kLine1;j1++)
	            {
	                nBeg = k11[j1];
	                nEnd = k12[j1];
	                // Only arcs (Rad1 > 0) compete here, and distance is measured to their
	                // vertices, not to their segments.
	                if(Rad1[j1] > 0)
	                {
	                    for(int k=nBeg;k<= nEnd;k++)
	                    {
	                        v_x = xLin1[k] - xd1;
	                        v_y = yLin1[k] - yd1;
	                        v_w = Math.Sqrt(v_x*v_x + v_y*v_y);
	                        if(v_w < distMin && v_w < tol)
	                        {
	                            distMin = v_w;
	                            nLine = j1;
	                        }
	                    }
	                }
	            }
	            if(nLine > 0)
	            {
	                // ind1 starts at -1, so xd/yd are filled from index 0 and ind1 ends as the
	                // last index, the form that in_out and GetCentre take.
	                ind1 = -1;
	                nLenx = 0;
	                for(int k=nBeg2;k<= nEnd2;k++)
	                {
	                    if(kTemp > nGlobClsMax)
	                    {
	                        MessageBox.Show("Index array LineFinal");
	                        kLine = 0;
	                        return;
	                    }
	                    nLenx = nLenx+1;;
	                    kTemp = kTemp +1;
	                    xLin[kTemp] =xLin2[k];
	                    yLin[kTemp] = yLin2[k];
	                    ind1 = ind1 + 1;
	                    xd[ind1] =xLin2[k];
	                    yd[ind1] = yLin2[k];
	                }
	                kLine = kLine +1;
	                kt[kLine] = nLenx;
	                iCod[kLine] = iCod1[nLine];
	                iLong[kLine] = 0;
	                sWid[kLine] = sWid1[nLine];
	                sDist[kLine] = sDist1[nLine];
	                // An arc match keeps the set-1 radius and centre.
	                Rad[kLine] = Rad1[nLine];
	                xRad[kLine] = xRad1[nLine];
	                yRad[kLine] = yRad1[nLine];
	                //***********************************
	                nLenx = in_out(ind1,ref xd,ref yd,xRad[kLine],yRad[kLine]);
	                if(nLenx > 0){iLong[kLine] = 1;}
	                else{iLong[kLine] = 0;}
	                continue;
	            }
	            // With no match in either pass, the line keeps its own geometry and gets code 2. A
	            // straight one has all other attributes zeroed.
	            if(Rad2[j2] == 0)
	            {
	                nLenx = 0;
	                for(int k=nBeg2;k<= nEnd2;k++)
	                {
	                    if(kTemp > nGlobClsMax)
	                    {
	                        MessageBox.Show("Index array LineFinal");
	                        kLine = 0;
	                        return;
	                    }
	                    nLenx = nLenx +1;
	                    kTemp = kTemp +1;
	                    xLin[kTemp] =xLin2[k];
	                    yLin[kTemp] = yLin2[k];
	                }
	                kLine = kLine +1;
	                kt[kLine] = nLenx;
	                iCod[kLine] = 2;
	                iLong[kLine] = 0;
	                sWid[kLine] = 0;
	                sDist[kLine] = 0;
	                Rad[kLine] = 0;
	                xRad[kLine] = 0;
	                yRad[kLine] = 0;
	                continue;
	            }
	            //*************************************************
	            if(Rad2[j2] > 0)
	            {
	                // An unmatched arc keeps Rad2 as its radius. GetCentre finds its centre only
	                // when ind1 > 2, that is, four or more points; otherwise the centre stays
	                // (0,0). A line with negative Rad2 matches no branch and is left out of the
	                // output.
	                ind1 = -1;
	                nLenx = 0;
	                for(int k=nBeg2;k<= nEnd2;k++)
	                {
	                    if(kTemp > nGlobClsMax)
	                    {
	                        MessageBox.Show("Index array LineFinal");
	                        kLine = 0;
	                        return;
	                    }
	                    nLenx = nLenx + 1;
	                    kTemp = kTemp +1;
	                    xLin[kTemp] =xLin2[k];
	                    yLin[kTemp] = yLin2[k];
	                    ind1 = ind1 + 1;
	                    xd[ind1] =xLin2[k];
	                    yd[ind1] = yLin2[k];
	                }
	                kLine = kLine +1;
	                kt[kLine] = nLenx;
	                iCod[kLine] = 2;
	                iLong[kLine] = 0;
	                sWid[kLine] = 0;
	                sDist[kLine] = 0;
	                Rad[kLine] = Rad2[j2];
	                xRad[kLine] = 0;
	                yRad[kLine] = 0;
	                if(ind1 > 2)
	                {
	                    GetCentre(ind1,ref xd,ref yd,Rad[kLine],out xRad[kLine],out yRad[kLine]);
	                }
	                //***********************************
	                nLenx = in_out(ind1,ref xd,ref yd,xRad[kLine],yRad[kLine]);
	                if(nLenx > 0){iLong[kLine] = 1;}
	                else{iLong[kLine] = 0;}
	                continue;
	            }
	        }
	        //******************************************************
	        if(kLine <= 0){return;}
	        // k1/k2 become the 1-based start and end indices of each output line in xLin, built as
	        // running sums of kt. Counts 3, 5 and 2 give the ranges 1..3, 4..8 and 9..10.
	        k1[1] = 1;
	        k2[1] = kt[1];
	        if(kLine <= 1){return;}
	        for(int k=2;k<= kLine;k++)
	        {
	           k1[k] = k2[k-1] + 1;
	           k2[k] = k2[k-1] + kt[k];
	        }
	    }
	    //************************************************************
	    public static void DrawPoly(PaintEventArgs e,string fitemPoly,int kPoly,string[] namePoly,
	        int[] kPol1,int[] kPol2,double[] xLab,double[] yLab,double[] arCalc,
	        int[] nSymb,int[] iHorVer,double[] xPol,double[] yPol,
	        int[] ki1,int[] ki2,double[] xi,double[] yi,
	        //**************************************
	        int kSymbPoly,int[] np1Sign,int[] np2Sign,
	        int[] nItem,int[] nBackCol,int[] nOneSymb,int[] ixSqu,
	        int[] iySqu,int[] nColItem,
	        double scaleToWin,double xBegX,double yBegY,
	        int xBegWin,int yBegWin,
	        double[] xa,double[] ya,double[] xb,double[] yb,double[] xc,double[] yc,
	        SolidBrush[] brColor,Pen[] pnColor)
	    {
	        // Handles each polygon k (1..kPoly) in turn: picks its symbol entry, collects as hole
	        // runs the window points of smaller polygons that lie inside it, fills its background,
	        // then hands outline, holes and pattern to PolyFill. xa/ya, xi/yi, ki1/ki2 and xb..yc
	        // are scratch buffers overwritten for every polygon.
	        Graphics graph = e.Graphics;
	        //**********************************************
	        //            nSymb - номер для SymbPoly  (распределить кисти)
	        //            nBackCol - цвет фона одного пригона(на экран)
	        //***********************************************
	        double rScale;
	        int nx,xw,xg,yg,z1,z2,rLen,z3,z4;
	        int nCol,nItm;
	        string sItem="";
	        int znItem,izContItm,lenCntItm,rCorr,rf,rSymb,rSquare;
	        double xrCorr,yrCorr;
	        rScale = 0;
	        //***************************************************
	        for(int k=1;k<=kPoly;k++)
	        {
	            // znItem is found first by matching nSymb[k] against the positive entries of
	            // np2Sign and taking the paired np1Sign. Failing that, a positive np1Sign equal to
	            // nSymb[k] is used. With no match znItem stays 0, and entry 0 of nBackCol, nItem
	            // and nOneSymb is used.
	            znItem = 0;
	            for(int j=1;j<=kSymbPoly;j++)
	            {
	                if(np2Sign[j] <= 0){continue;}
	                if(np2Sign[j] != nSymb[k]){continue;}
	                znItem = np1Sign[j];
	                break;
	            }
	            if(znItem == 0)
	            {
	                for(int i=1;i<= kSymbPoly;i++)
	                {
	                    if(np1Sign[i] <= 0){continue;}
	                    if(np1Sign[i] != nSymb[k])continue;
	                    znItem = np1Sign[i];
	                    break;
	                }
	            }
	            //******************************************************
	            int j1 = kPol1[k];
	            int j2 = kPol2[k];
	            //******************************************************
	            xw = -1;
	            // The outline is copied in world coordinates from index 0, so in_out below can
	            // test other polygons' points against it; xw ends as the last index.
	            for(int j=j1;j<= j2;j++)
	            {
	                xw = xw+1;
	                xa[xw] = xPol[j];
	                ya[xw] = yPol[j];
	            }
	            z1 = 0;
	            z2 = 0;
	            // Holes: every other polygon with a smaller arCalc value contributes the vertices
	            // that in_out places inside this outline. They go to xi/yi in window coordinates
	            // from index 1, and z1 counts them across all holes.
	            if(kPoly > 1)
	            {
	                for(rf=1;rf<= kPoly;rf++)
	                {
	                    if(k == rf){continue;}
	                    if(arCalc[rf] >= arCalc[k]){continue;}
	                    z3 = kPol1[rf];
	                    z4 = kPol2[rf];
	                    nx = 0;
	                    for(int i=z3;i<= z4;i++)
	                    {
	                        rLen = in_out(xw,ref xa,ref ya,xPol[i],yPol[i]);
	                        if(rLen <= 0){continue;}
	                        XYtoWIN(xPol[i],yPol[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,
	                            out xg,out yg);
	                        if(xg == 0 && yg == 0){continue;}
	                        nx = nx + 1;
	                        z1 = z1+1;
	                        xi[z1] = xg;
	                        yi[z1] = yg;
	                    }
	                    // A hole needs at least two inside points to form a run. A single point
	                    // stays in xi but belongs to no run, since z1 has already advanced.
	                    if(nx <= 1){continue;}
	                    z2 = z2 +1;
	                    // Run z2 spans the last nx points: z1 = 7 after 4 points gives ki1 = 4 and
	                    // ki2 = 7. Both branches assign the same way.
	                    if(z2 == 1)
	                    {
	                        ki1[1] = z1 - nx + 1;
	                        ki2[1] = z1;
	                    }
	                    if(z2 > 1)
	                    {
	                        ki1[z2] = z1 - nx + 1;
	                        ki2[z2] = z1;
	                    }
	                }
	            }
	            //********************************************************
	            xw = -1;
	            // The outline is then rewritten in window coordinates over the same xa/ya, so this
	            // must follow the hole test. Points mapping to (0,0) are dropped and xw is
	            // recounted.
	            for(int j=j1;j<= j2;j++)
	            {
	                XYtoWIN(xPol[j],yPol[j],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,
	                    out xg,out yg);
	                if(xg == 0 && yg == 0){continue;}
	                xw = xw+1;
	                xa[xw] = xg;
	                ya[xw] = yg;
	            }
	            int kPnt= xw;
	            // curvePoints holds kPnt+1 points, indices 0..kPnt, rounded to whole pixels.
	            System.Drawing.Point[] curvePoints =  new System.Drawing.Point[kPnt+1];
	            for(int i=0;i<= kPnt;i++)
	            {
	                curvePoints[i].X = System.Convert.ToInt32(xa[i]);
	                curvePoints[i].Y = System.Convert.ToInt32(ya[i]);
	            }
	            //**********************************************
	            nCol = nBackCol[znItem];
	            // Background codes 0 and 10 fill white through a brush made and disposed here.
	            // Codes 1 to 9 use the caller's brColor brush, which is not disposed. Any other
	            // code leaves the background unfilled.
	            if(nCol == 0 || nCol == 10)
	            {
	                System.Drawing.Color myBack = System.Drawing.Color.White;
	                System.Drawing.SolidBrush myBackBrush = new SolidBrush(myBack);
	                graph.FillPolygon(myBackBrush,curvePoints);
	                myBackBrush.Dispose();
	            }
	            if(nCol > 0 && nCol < 10)
	            {
	                SolidBrush myBackBrush = brColor[nCol];
	                graph.FillPolygon(myBackBrush,curvePoints);
	            }
	            //*********************************************************
	            nItm = nItem[znItem];
	            // A polygon whose entry has pattern number 0 gets no fill pattern.
	            if(nItm == 0){continue;}
	            rSymb = nOneSymb[znItem];
	            // SelItemPoly looks up pattern nItm with fitemPoly and returns its layout values;
	            // rf, the hole loop counter, is reused for one of them.
	            SelItemPoly(fitemPoly,nItm,out izContItm,out lenCntItm,
	                out rCorr,out rf,ixSqu,iySqu,nColItem,out sItem,out rSquare);
	
	            // nOneSymb selects a spacing factor, from 2.0 for 0 or 1 down to 0 for 5. Other
	            // values keep rScale from the previous polygon, or 0 before any.
	            if(rSymb == 0 || rSymb == 1){rScale = 2.0;}
	            if(rSymb == 2){rScale = 1.5;}
	            if(rSymb == 3){rScale = 1.0;}
	            if(rSymb == 4){rScale = 0.5;}
	            if(rSymb == 5){rScale = 0;}
	
	            // Pattern spacing is the pattern size times (1 + rScale): lenCntItm = 10 with
	            // rSymb 2 gives xrCorr = 25.
	            xrCorr = lenCntItm + rScale*lenCntItm;
	            yrCorr = rCorr + rScale*rCorr;
	            PolyFill(e,kPnt,xa,ya,
	                z2,ki1,ki2,xi,yi,
	                xrCorr,yrCorr,
	                rf,ixSqu,
	                iySqu,nColItem,lenCntItm,rCorr,izContItm,xb,yb,xc,yc,
	                brColor,pnColor);
	            continue;
	        }
	    }
	    //***********************************************************/
	    public static void ContTextPrevPrint(System.Drawing.Printing.PrintPageEventArgs e,
	        string tText,int x,int y,int hText,int angle,SolidBrush iColor,int iParam,int iFont)
	    {
	        // Draws text on a print page, rotated by angle degrees about (x,y), over a white strip
	        // as long as the text's estimated width.
	        double texAngle = 0.0;
	        double graduce = 3.1415926;
	        int x1,yy1, x2,yy2;
	        System.Drawing.Graphics formGraphics = e.Graphics;
	        formGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
	        System.Drawing.Font drawFont = new Font("Verdana",hText,FontStyle.Bold);
	        System.Drawing.Font drawFact = new Font("Arial",hText);
	        //***********************************************************
	        System.Drawing.Point p1 = new System.Drawing.Point(x, y);
	        // Degrees become radians. The strip runs from (x1,yy1) to (x2,yy2), half of
	        // tText.Length*hText on each side of (x,y) along the angle; for "ABCD" with hText 10
	        // and angle 0 it spans x-20 to x+20.
	        texAngle = angle*graduce/180;
	        x1 = x - System.Convert.ToInt32(0.5*tText.Length*hText*Math.Cos(texAngle));
	        yy1 = y - System.Convert.ToInt32(0.5*tText.Length*hText*Math.Sin(texAngle));
	        x2 = x + System.Convert.ToInt32(0.5*tText.Length*hText*Math.Cos(texAngle));
	        yy2 = y + System.Convert.ToInt32(0.5*tText.Length*hText*Math.Sin(texAngle));
	
	        System.Drawing.Point p2 = new System.Drawing.Point(x1, yy1);
	        System.Drawing.Point p3 = new System.Drawing.Point(x2, yy2);
	
	        Pen pen = new Pen(Brushes.White);
	        // The strip width is hText/2 by integer division, so hText 9 gives 4.
	        pen.Width = hText/2;
	
	        formGraphics.DrawLine(pen,p2,p3);
	        pen.Dispose();
	        //*************************************************************
	        formGraphics.TranslateTransform(p1.X,p1.Y);
	        formGraphics.RotateTransform(angle);
	
	        // iParam 0 puts the text start at the anchor and 1 centres the text on it; 2 or more
	        // leaves only the strip. Text is always centred vertically.
	        if(iParam < 2)
	        {
	            StringFormat drawFormat = new StringFormat(StringFormatFlags.NoClip);
	            if(iParam == 0)
	            {
	                drawFormat.Alignment = StringAlignment.Near;
	            }
	            if(iParam == 1)
	            {
	                drawFormat.Alignment = StringAlignment.Center;
	            }
	            drawFormat.LineAlignment = StringAlignment.Center;
	            // iFont 1 uses bold Verdana and 2 uses Arial; any other value draws no text.
	            if(iFont == 1)
	            {
	                formGraphics.DrawString(tText,drawFont,iColor,0,0,drawFormat);
	            }
	            if(iFont == 2)
	            {
	                formGraphics.DrawString(tText,drawFact,iColor,0,0,drawFormat);
	            }
	            drawFormat.Dispose();
	        }
	
	        //***************************************************
	        formGraphics.RotateTransform(-angle);
	        formGraphics.TranslateTransform(-p1.X,-p1.Y);
	        drawFont.Dispose();
	        drawFact.Dispose();
	    }
	    //**********************************************
	    public static void Print_Vertical(System.Drawing.Printing.PrintPageEventArgs e,
	        string tText,int ix,int iy,int hText,SolidBrush dBrush)
	    {
	        // Print-page form of DrawVertical: draws text top to bottom at (ix,iy) in a font of
	        // size hText, disposing the font and format it creates.
	        System.Drawing.Graphics v_graph = e.Graphics;
	        System.Drawing.Font xfont = new Font("Bold",hText);
	        StringFormat strFormat = new StringFormat();
	        strFormat.FormatFlags = StringFormatFlags.DirectionVertical;
	        v_graph.DrawString(tText,xfont,dBrush,ix,iy,strFormat);
	        xfont.Dispose();
	        strFormat.Dispose();
	    }
	    //*********************************************************
	    public static void FormLineStyle(int nColor,int iStyle,int iWid,int kr,double[] xr,double[] yr,
	        double[] x,double[] y,
	        double scaleWin,double xBegX,double yBegY,int xBegWin,int yBegWin,
	        ref int kLinePart,double[] xPart1,double[] yPart1,double[] xPart2,double[] yPart2,
	        int[] iLineWid,int[] nPenPart,ref int kPntPart,double[] xPntPart,double[] yPntPart,
	        int[] nBruPnt,double scaleToGeo)
	    {
	        // Turns one polyline (points 0..kr in xr/yr, world coordinates) into line pieces and
	        // dot points for style iStyle, measured in window pixels. Pieces are appended after
	        // kLinePart with width iWid and colour nColor, and dots after kPntPart. Both counters
	        // are ref and pre-incremented, so the lists are 1-based and the caller sets their
	        // start values.
	        int k, p1, p2, nLen,leny,nWid,nTrans;
	        int iTransit;
	        double xt,yt,lenT,angle,graduce,sumz,nWidth;
	        double wTrans,w2,x1,y1,xPart,yPart;
	        //***********************************************************
	        int nGlobClsMax = 999999;
	        // The limit left in nGlobClsMax after the helpers is compared with kr; the output
	        // arrays are not checked.
	        doubleArray(xr,ref nGlobClsMax);
	        doubleArray(yr,ref nGlobClsMax);
	        doubleArray(x,ref nGlobClsMax);
	        doubleArray(y,ref nGlobClsMax);
	        //************************************************************
	        if(kr > nGlobClsMax)
	        {
	            MessageBox.Show("Index array FormLineStyle");
	            return;
	        }
	        //************************************************
	        if(iStyle > 7){return;}
	        //******************************************
	        graduce = 3.1415926;
	        // StyleParameters gives the dash length nWid, the gap nTrans and the second dash
	        // length iTransit for the style. Style 0 or below matches no branch and produces
	        // nothing.
	        StyleParameters(iStyle,out nWid,out nTrans,out iTransit);
	        nWidth = 1.0*nWid;
	        wTrans = 1.0*nTrans;
	        w2 = 1.0*iTransit;
	        x1 = 0;
	        y1 = 0;
	        k = kr;
	        //*********************************
	        for(int i=0;i<= kr;i++)
	        {
	            // All points are first converted to window pixels into x/y, overwriting them, so
	            // the lengths below are in pixels.
	            XYtoWIN(xr[i],yr[i],scaleWin,xBegX,yBegY,xBegWin,yBegWin,out p1,out p2);
	            x[i] = p1;
	            y[i] = p2;
	        }
	
	        for(int i=1;i<= k;i++)
	        {
	            xt = x[i] - x[i-1];
	            yt = y[i] - y[i-1];
	            // Segment length and direction; the angle is moved into the range 0..2π.
	            lenT = Math.Sqrt(xt*xt + yt*yt);
	            angle = Math.Atan2(yt,xt);
	            if(angle <0)
	            {
	                angle = angle + 2.0*graduce;
	            }
	            //****************************
	            if(iStyle == 1 || iStyle == 2)
	            {
	                // Styles 1 and 2 output each segment whole. Endpoints are rounded to pixels
	                // and mapped back to world coordinates with scaleToGeo.
	                p1 = System.Convert.ToInt32(x[i-1]);
	                p2 = System.Convert.ToInt32(y[i-1]);
	                nLen = Convert.ToInt32(x[i]);
	                leny = Convert.ToInt32(y[i]);
	                WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                kLinePart = kLinePart+1;
	                xPart1[kLinePart] = xPart;
	                yPart1[kLinePart] = yPart;
	                WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                xPart2[kLinePart] = xPart;
	                yPart2[kLinePart] = yPart;
	                //*************************************
	                iLineWid[kLinePart] = iWid;
	                nPenPart[kLinePart] = nColor;
	                continue;
	            }
	            //*************************************************
	            if(iStyle == 3 || iStyle == 4)
	            {
	                // Styles 3 and 4 alternate a dash of nWidth and a gap of wTrans, with sumz as
	                // the distance used so far. A dash that would pass the end is cut at x[i]. For
	                // lenT 25, dash 8 and gap 4, the dashes are 0..8, 12..20 and 24..25.
	                xt = x[i-1];
	                yt = y[i-1];
	                sumz = 0;
	                do
	                {
	                    sumz = sumz + nWidth;
	                    if(sumz >= lenT)
	                    {
	                        x1 = x[i];
	                        y1 = y[i];
	                        p1 = System.Convert.ToInt32(xt);
	                        p2 = System.Convert.ToInt32(yt);
	                        nLen = Convert.ToInt32(x1);
	                        leny = Convert.ToInt32(y1);
	                        WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        kLinePart = kLinePart+1;
	                        xPart1[kLinePart] = xPart;
	                        yPart1[kLinePart] = yPart;
	                        WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        xPart2[kLinePart] = xPart;
	                        yPart2[kLinePart] = yPart;
	                        //*************************************
	                        iLineWid[kLinePart] = iWid;
	                        nPenPart[kLinePart] = nColor;
	                        break;
	                    }
	                    x1 =  xt + nWidth*Math.Cos(angle);
	                    y1 =  yt + nWidth*Math.Sin(angle);
	                    p1 = System.Convert.ToInt32(xt);
	                    p2 = System.Convert.ToInt32(yt);
	                    nLen = Convert.ToInt32(x1);
	                    leny = Convert.ToInt32(y1);
	                    WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    kLinePart = kLinePart+1;
	                    xPart1[kLinePart] = xPart;
	                    yPart1[kLinePart] = yPart;
	                    WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    xPart2[kLinePart] = xPart;
	                    yPart2[kLinePart] = yPart;
	                    //*************************************
	                    iLineWid[kLinePart] = iWid;
	                    nPenPart[kLinePart] = nColor;
	                    //*************************************
	                    sumz = sumz + wTrans;
	                    // A segment that ends inside a gap emits nothing more, so the next segment
	                    // restarts the pattern from its own start.
	                    if(sumz >= lenT){break;}
	                    xt = x1 + wTrans*Math.Cos(angle);
	                    yt = y1 + wTrans*Math.Sin(angle);
	                }
	                while(sumz < lenT);
	                continue;
	            }
	            //************************************************
	            if(iStyle == 5)
	            {
	                // Style 5 repeats dash nWidth, gap wTrans, second dash w2, gap wTrans, and
	                // either dash is cut at the segment end.
	                xt = x[i-1];
	                yt = y[i-1];
	                sumz = 0;
	                do
	                {
	                    sumz = sumz + nWidth;
	                    if(sumz >= lenT)
	                    {
	                        x1 = x[i];
	                        y1 = y[i];
	                        p1 = System.Convert.ToInt32(xt);
	                        p2 = System.Convert.ToInt32(yt);
	                        nLen = Convert.ToInt32(x1);
	                        leny = Convert.ToInt32(y1);
	                        WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        kLinePart = kLinePart+1;
	                        xPart1[kLinePart] = xPart;
	                        yPart1[kLinePart] = yPart;
	                        WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        xPart2[kLinePart] = xPart;
	                        yPart2[kLinePart] = yPart;
	                        //*************************************
	                        iLineWid[kLinePart] = iWid;
	                        nPenPart[kLinePart] = nColor;
	                        break;
	                    }
	                    x1 =  xt + nWidth*Math.Cos(angle);
	                    y1 =  yt + nWidth*Math.Sin(angle);
	                    p1 = System.Convert.ToInt32(xt);
	                    p2 = System.Convert.ToInt32(yt);
	                    nLen = Convert.ToInt32(x1);
	                    leny = Convert.ToInt32(y1);
	                    WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    kLinePart = kLinePart+1;
	                    xPart1[kLinePart] = xPart;
	                    yPart1[kLinePart] = yPart;
	                    WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    xPart2[kLinePart] = xPart;
	                    yPart2[kLinePart] = yPart;
	                    //*************************************
	                    iLineWid[kLinePart] = iWid;
	                    nPenPart[kLinePart] = nColor;
	                    //*************************************
	                    sumz = sumz + wTrans;
	                    if(sumz >= lenT){break;}
	                    xt = x1 + wTrans*Math.Cos(angle);
	                    yt = y1 + wTrans*Math.Sin(angle);
	                    sumz = sumz + w2;
	                    if(sumz >= lenT)
	                    {
	                        x1 = x[i];
	                        y1 = y[i];
	                        p1 = System.Convert.ToInt32(xt);
	                        p2 = System.Convert.ToInt32(yt);
	                        nLen = Convert.ToInt32(x1);
	                        leny = Convert.ToInt32(y1);
	                        WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        kLinePart = kLinePart+1;
	                        xPart1[kLinePart] = xPart;
	                        yPart1[kLinePart] = yPart;
	                        WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        xPart2[kLinePart] = xPart;
	                        yPart2[kLinePart] = yPart;
	                        //*************************************
	                        iLineWid[kLinePart] = iWid;
	                        nPenPart[kLinePart] = nColor;
	                        break;
	                    }
	                    x1 =  xt + w2*Math.Cos(angle);
	                    y1 =  yt + w2*Math.Sin(angle);
	                    p1 = System.Convert.ToInt32(xt);
	                    p2 = System.Convert.ToInt32(yt);
	                    nLen = Convert.ToInt32(x1);
	                    leny = Convert.ToInt32(y1);
	                    WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    kLinePart = kLinePart+1;
	                    xPart1[kLinePart] = xPart;
	                    yPart1[kLinePart] = yPart;
	                    WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    xPart2[kLinePart] = xPart;
	                    yPart2[kLinePart] = yPart;
	                    //*************************************
	                    iLineWid[kLinePart] = iWid;
	                    nPenPart[kLinePart] = nColor;
	                    //*************************************
	                    sumz = sumz + wTrans;
	                    if(sumz >= lenT){break;}
	                    xt = x1 + wTrans*Math.Cos(angle);
	                    yt = y1 + wTrans*Math.Sin(angle);
	                }
	                while(sumz < lenT);
	                continue;
	            }
	            //****************************************************
	            if(iStyle == 6)
	            {
	                // Style 6 repeats dash, gap, dot, gap: after a dash and a gap, the point
	                // reached is stored as a dot, and another gap follows before the next dash.
	                xt = x[i-1];
	                yt = y[i-1];
	                sumz = 0;
	                do
	                {
	                    sumz = sumz + nWidth;
	                    if(sumz >= lenT)
	                    {
	                        x1 = x[i];
	                        y1 = y[i];
	                        p1 = System.Convert.ToInt32(xt);
	                        p2 = System.Convert.ToInt32(yt);
	                        nLen = Convert.ToInt32(x1);
	                        leny = Convert.ToInt32(y1);
	                        WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        kLinePart = kLinePart+1;
	                        xPart1[kLinePart] = xPart;
	                        yPart1[kLinePart] = yPart;
	                        WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                        xPart2[kLinePart] = xPart;
	                        yPart2[kLinePart] = yPart;
	                        //*************************************
	                        iLineWid[kLinePart] = iWid;
	                        nPenPart[kLinePart] = nColor;
	                        break;
	                    }
	                    x1 =  xt + nWidth*Math.Cos(angle);
	                    y1 =  yt + nWidth*Math.Sin(angle);
	                    p1 = System.Convert.ToInt32(xt);
	                    p2 = System.Convert.ToInt32(yt);
	                    nLen = Convert.ToInt32(x1);
	                    leny = Convert.ToInt32(y1);
	                    WINtoXY(p1,p2,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    kLinePart = kLinePart+1;
	                    xPart1[kLinePart] = xPart;
	                    yPart1[kLinePart] = yPart;
	                    WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    xPart2[kLinePart] = xPart;
	                    yPart2[kLinePart] = yPart;
	                    //*************************************
	                    iLineWid[kLinePart] = iWid;
	                    nPenPart[kLinePart] = nColor;
	                    //*************************************
	                    sumz = sumz + wTrans;
	                    if(sumz >= lenT){break;}
	                    xt = x1 + wTrans*Math.Cos(angle);
	                    yt = y1 + wTrans*Math.Sin(angle);
	
	                    // x1 is set to the dot, so the next gap is measured from it.
	                    x1 = xt;
	                    y1 = yt;
	                    nLen = Convert.ToInt32(xt);
	                    leny = Convert.ToInt32(yt);
	                    WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
	                    kPntPart = kPntPart +1;
	                    xPntPart[kPntPart] = xPart;
	                    yPntPart[kPntPart] = yPart;
	                    nBruPnt[kPntPart] = nColor;
	                    sumz = sumz + wTrans;
	                    if(sumz >= lenT){break;}
	                    xt = x1 + wTrans*Math.Cos(angle);
	                    yt = y1 + wTrans*Math.Sin(angle);
	                    //**************************************
	                }
	                while(sumz < lenT);
	                continue;
	            }
	
	            if(iStyle == 7)
	            {
	                // Style 7 stores only dots, one every wTrans pixels from the segment start;
	                // none is placed at the start itself or at or past the segment end.
	                xt = x[i-1];
	                yt = y[i-1];
	                sumz = 0;
	                do
	                {
	                    sumz = sumz + wTrans;
	                    if(sumz >= lenT){break;}
		                x1 = xt + wTrans*Math.Cos(angle);
		                y1 =  yt + wTrans*Math.Sin(angle);
		                xt = x1;
		                yt = y1;
		                nLen = Convert.ToInt32(xt);
		                leny = Convert.ToInt32(yt);
		                WINtoXY(nLen,leny,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xPart,out yPart);
		                kPntPart = kPntPart +1;
		                xPntPart[kPntPart] = xPart;
		                yPntPart[kPntPart] = yPart;
		                nBruPnt[kPntPart] = nColor;
		            }
	                while(sumz < lenT);
	                continue;
	            }
	            //*******************************************
	        }
	    }
	    //**********************************************
	    public static void DrawVertical(PaintEventArgs e,string tText,int ix,int iy,int hText,SolidBrush dBrush)
	    {
	        // Screen form used by AddInscrDraw: draws tText top to bottom with its top-left at
	        // (ix,iy) in a font of size hText.
	        Graphics v_graph = e.Graphics;
	        Font xfont = new Font("Bold",hText);
	        StringFormat strFormat = new StringFormat();
	        strFormat.FormatFlags = StringFormatFlags.DirectionVertical;
	        v_graph.DrawString(tText,xfont,dBrush,ix,iy,strFormat);
	        xfont.Dispose();
	        strFormat.Dispose();
	    }
	    //************************************************************
		public static void GetCentre(int k,ref double[] x,ref double[] y,double rad,out double xrad,
			out double yrad)
		{
			// Finds the centre of a circle of radius rad through x[0],y[0] and x[k],y[k] (0-based,
			// k the last index), picking the side by the middle point x[k/2],y[k/2]. The result is
			// (0,0) when k < 2, when the bound check fails, or when the ends are under 0.1 apart.
			// In the near-degenerate cases below it is the chord midpoint.
			double a,b,v1,v2,v3,v4,ra;
			double dist,t1,t2,t1d,t2d,pi,twopi;
			int nGlobClsMax;
			xrad = 0;
			yrad = 0;
			if(k < 2){return;}
			//*********************************************
			nGlobClsMax = 999999;
			doubleArray(x,ref nGlobClsMax);
			doubleArray(y,ref nGlobClsMax);
			// k must not exceed the limit from the helpers less 3.
			nGlobClsMax = nGlobClsMax - 3;
			if(k > nGlobClsMax)
			{
				MessageBox.Show("Index array GetCentre");
				return;
			}
			//**************************************
			v1 = x[0];
			v2 = y[0];
			v3 = x[k];
			v4 = y[k];
			a = v3 - v1;
			b = v4 - v2;
			dist = Math.Sqrt(a*a + b*b);
			if(dist < 0.1){return;}
			
			xrad = 0.5*(v1 + v3);
			yrad = 0.5*(v2 + v4);
			// When the chord is within 0.002 of the diameter, the centre is the chord midpoint.
			ra = dist - 2*rad;
			if(Math.Abs(ra) < 0.002){return;}
			//***************************************
			pi = 3.1415926;
			twopi = 2.0*pi;
			t1 = Math.Atan2(b,a);
			if(t1 < 0)
			{
				t1 = t1 + twopi;
			}
			// t2 is the direction perpendicular to the chord, along which both possible centres
			// lie.
			t2 = t1 + 0.5*pi;
			if(t2 >= twopi)
			{
				t2 = t2 - twopi;
			}
			t1 = 0.5*dist;
			// The centre lies sqrt(rad² − (chord/2)²) from the midpoint. When rad is shorter than
			// half the chord this is clamped to 0 and the midpoint is returned.
			dist = Math.Sqrt(Math.Max(0.0, rad*rad - t1*t1));
			if(dist < 0.002)
			{
				return;
			}
			t1d =xrad + dist*Math.Cos(t2);
			t2d =yrad + dist*Math.Sin(t2);
			// The candidate on the +t2 side is kept only if the middle point lies within 0.002 of
			// rad from it; otherwise the opposite candidate is taken without further test. For
			// ends (0,0) and (2,0) with rad √2 the candidates are (1,1) and (1,-1): middle point
			// (1,-0.414) is √2 from (1,1), so (1,1) is chosen, while (1,0.414) leads to (1,-1).
			a = x[k/2] - t1d;
			b = y[k/2] - t2d;
			t1 = Math.Sqrt(a*a+b*b);
			//***************************************
			ra = t1 - rad;
			if(Math.Abs(ra) < 0.002)
			{
				xrad = t1d;
				yrad = t2d;
				return;
			}
			//*****************************************
			t1d =xrad - dist*Math.Cos(t2);
			t2d =yrad - dist*Math.Sin(t2);
			xrad = t1d;
			yrad = t2d;
			return;
        }
	}
}
