/*
 * Prints a longitudinal profile page by page through a PrintPageEventArgs, turned so that stations
 * run down the page (Y) and elevations run across it (X) from a baseline column at elevation
 * hLevel. ProfPage splits the profile stations into ranges, one per page, and CheckPage picks a
 * baseline elevation for a range; their results match the pik1, pik2 and hLevel parameters that
 * the drawing methods take. PrintProfPage draws the frame, band table and axis for one page and
 * hands each band to its routine. Print_FakeWell and Print_Water overlay wells and water lines
 * using the same mapping, 10*(value-origin)/(0.01*scale)/sPixInch. InOut and Treyg are geometric
 * helpers: a winding-angle point-in-polygon test and a plane interpolation over a triangle.
 * Profile and well arrays are read from index 1, while the clipping buffers and the two helpers
 * work from index 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace MyProfile {
    internal partial class BorderPointMerger {
        /// <summary>
        /// Draws one page of the profile: a white sheet, the band table to the left of the baseline
        /// column ixBeg+xd, the vertical line for the page's station span, and each band's contents
        /// through the band routines. Page 1 gets the header box, the band titles and the
        /// accepted-level legend. Later pages start their lines at iyBeg and draw no header. As a
        /// side effect, every xp[1..kp] in the caller's array is rounded to a whole number.
        /// </summary>
        public static void PrintProfPage(PrintPageEventArgs e,double pikZero,double sPixInch,int nPage,double pik1, double pik2,
                                         int dxSheet,int dySheet,
                                         int ixBeg,int iyBeg, int iScaleHor, int iScaleVer,
                                         int xNet,int yNet,
                                         double hLevel,int kp,double [] xp,double [] yp,double heiFont,
                                         int kNet,int [] rNet, string [] sNet, int [] nNet, int [] iNet,
                                         int kTop, string [] nameTop, double[] xTop, double[] yTop,double[] pikTop,
                                         double[] angTop, double[] radTop, double[] tanTop,
                                         double[] curTop, double[] domTop,double[] bisTop,double[] begTop,
                                         double []xBegTop, double [] yBegTop, double[] endTop,
                                         double[] xEndTop, double[] yEndTop,int kAngle,
                                         double[] xAngle, double[] yAndle, int kLin, int[] nLineCode,
                                         int[] k1, int[] k2, double[] xLin, double[] yLin,
                                         double[] xf, double[] yf, int[] kt1, int[] kt2, double[] xt, double[] yt,
                                         int[] nt, double[] xr, double[] yr, int kSymbLine, int[] nSign, string[] sDescr,
                                         SolidBrush[] brColor,Pen[] pnColor)
        {
            Graphics gr= e.Graphics;
            int k,dx,dy,dx1,dy1,i4;
            int xd, yd, xq, heiPix;
            int dxSheetPix, dySheetPix;
            int iVer1, iVer2, yVer1, yVer2, xHor1, xHor2, yHor1, yHor2;
            double yVer;
            string s1="Accepted hor.="+String.Format("{0:F1}",hLevel);
            int indMem=999999;
            double a,d, xx;
            // indMem starts large and is passed through doubleArray for both point arrays; if kp
            // exceeds the value that comes back, a message box is shown and nothing is drawn.
            doubleArray(xp,ref indMem);
            doubleArray(yp,ref indMem);
            if(kp>indMem)
		    {
			    MessageBox.Show("Index array PrintRoutePaln");
			    return;
		    }
            // a is the station length per 0.01 of scale. With iScaleHor 1000, a is 10, so 100
            // station units give 10, and after the factor 10 used below they give 100 device units
            // when sPixInch is 1.
            a=0.010*iScaleHor;
            SolidBrush br1 = new SolidBrush(Color.Black);
            SolidBrush br2 = new SolidBrush(Color.White);
            Pen pen1 = new Pen(Color.Black);
            heiPix = Convert.ToInt32(heiFont / sPixInch);
            // The sheet size, font height and grid sizes arrive in the caller's units and are
            // divided by sPixInch to get the units that Graphics draws in.
            dxSheetPix = Convert.ToInt32(dxSheet / sPixInch);
            dySheetPix = Convert.ToInt32(dySheet / sPixInch);
            // Печать прямоугольной сетки+
            gr.FillRectangle(br2, 0, 0, dxSheetPix, dySheetPix);
            // xd is the width of the band table and yd the height of the page-1 header; i4 is a
            // 5-unit margin that shortens the header box and the header band lines.
            xd = Convert.ToInt32(xNet/sPixInch);
            yd = Convert.ToInt32(yNet/sPixInch);
            i4 = Convert.ToInt32(5.0 / sPixInch);
            pen1.Width = 1;
            // Only page 1 has the header box.
            if (nPage == 1) gr.DrawRectangle(pen1, ixBeg, iyBeg, xd, yd-i4);
            iVer1 = iVer2 = 0;
            // Each xp[k] is rounded in place (Convert.ToInt32 rounds halves to even). Then iVer1
            // and iVer2 record the last points whose station lies within 0.01 of pik1 and pik2. If
            // no point matches, the index stays 0; with iVer2 at 0, the loop below does not run
            // and yVer2 keeps 0.
            for (k = 1; k <= kp; k++)
            {
                dx =Convert.ToInt32(xp[k]);
                xp[k] = 1.0 * dx;
                xx = xp[k] + pikZero;
                d = Math.Abs(xx - pik1);
                if (d < 0.01) iVer1 = k;
                d = Math.Abs(xx - pik2);
                if (d < 0.01) iVer2 = k;
            }
            dx1 = Convert.ToInt32((pik2 - pik1) / a);
            yVer = Convert.ToInt32(10.0 * dx1 / sPixInch);
            // yVer1 is the page Y of station pik1: below the header on page 1, and at iyBeg on
            // later pages.
            yVer1 = iyBeg + yd;
            if (nPage > 1) yVer1 = iyBeg;
            yVer2 = 0;
            // Only the last pass matters: yVer2 ends as the page Y of point iVer2, that is, of
            // station pik2. Example: pik1 100, pik2 600, a 10 and sPixInch 1 give yVer2 = yVer1 +
            // 10*50 = yVer1 + 500.
            for (k = iVer1 + 1; k <= iVer2; k++)
            {
                xx = xp[k] + pikZero;
                d = (xx - pik1) / a;
                dx1 = Convert.ToInt32(10.0 * d / sPixInch);
                yVer2 = yVer1 + dx1;
            }
            // The line at ixBeg+xd is the baseline column where the band table ends; PrintOrdinat
            // gets this column and yVer1 as its origin.
            xHor1 = ixBeg + xd;
            xHor2 = xHor1;
            yHor1 = yVer1;
            yHor2 = yVer2;
            gr.DrawLine(pen1, xHor1, yHor1, xHor2, yHor2);
            PrintOrdinat(e,pikZero, sPixInch, pik1, pik2,
                xHor1, yVer1,hLevel,
                heiPix,iScaleHor,iScaleVer,
                kp, xp, yp,
                brColor,pnColor);

            // dy1 accumulates band widths, so the left edge of band k is xq = ixBeg+xd minus the
            // widths of bands 1..k; the bands stack leftward from the baseline.
            dy1 = 0;
            if (nPage == 1)
            {
                // вывод строчки
                xHor1 = ixBeg + xd + heiPix;
                // The legend is written rotated 90 degrees, one font height to the right of the
                // baseline and just above the table top.
                yHor1 = iyBeg - 5;
                RotTextPrevPrint(e, s1, xHor1, yHor1, heiPix, 90, br1, 0);
                 for (k = 1; k <= kNet; k++)
                {
                    dx = Convert.ToInt32(iNet[k] / sPixInch);
                    dy1 = dy1 + dx;
                    xq = ixBeg + xd - dy1;
                    xHor1 = xq;
                    yHor1 = iyBeg;
                    xHor2 = xHor1;
                    yHor2 = iyBeg + yd;
                    gr.DrawLine(pen1, xHor1, yHor1, xHor2, yHor2 - i4);
                    // Centres the title in the band by using half of the width left after the font
                    // height: a band of 30 with font 10 gives an offset of 10, and half a font
                    // height is then added.
                    dy = Convert.ToInt32(0.5*(iNet[k] - heiFont) / sPixInch);
                    xHor1 = xq + dy + heiPix / 2;
                    yHor1 = iyBeg + 2;
                    // Печать сетки
                    RotTextPrevPrint(e, sNet[k], xHor1, yHor1, heiPix, 90, br1, 0);
                    xHor1 = xq;
                    xHor2 = xHor1;
                    yHor1 = yVer1;
                    yHor2 = yVer2;
                    gr.DrawLine(pen1, xHor1, yHor1, xHor2, yHor2);
                    // rNet[k] picks what fills band k: 2 PrintRoutePlan, 3 PrintAltitude, 4
                    // PrintDistance, 5 PrintPicket, 6 Print_Curve. Other codes leave the band with
                    // only its line. Each routine gets the band width dx and the band's left line
                    // from yHor1 to yHor2.
                    if (rNet[k] == 2)
                    {
                        PrintRoutePlan(e, pikZero, sPixInch, pik1, pik2, dx,
                            xHor1, yHor1, xHor2, yHor2, heiPix,
                            iScaleHor,kTop, nameTop, xTop, yTop, pikTop, domTop,
                            begTop, xBegTop, yBegTop, endTop, xEndTop, yEndTop,
                            kAngle, xAngle, yAndle,
                            kLin, nLineCode, k1, k2, xLin, yLin,
                            xf, yf, kt1, kt2, xt, yt, nt, xr, yr,
                            kSymbLine, nSign, sDescr,
                            brColor, pnColor);
                    }
                    if (rNet[k] == 3) PrintAltitude(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1,yHor1,xHor2,yHor2,heiPix,
                        iScaleHor,kp,xp,yp,
                        brColor,pnColor);
                    if (rNet[k] == 4) PrintDistance(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1, yHor1, xHor2, yHor2, heiPix,
                        iScaleHor,kp,xp,yp,
                        brColor,pnColor);
                    if (rNet[k] == 5) PrintPicket(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1, yHor1, xHor2, yHor2, heiPix,
                        iScaleHor,kp,xp, yp,
                        brColor,pnColor);
                    if (rNet[k] == 6)
                    {
                        Print_Curve(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1, yHor1, xHor2, yHor2, heiPix,
                        iScaleHor,kTop, nameTop, xTop, yTop, pikTop, angTop, radTop,tanTop,
                        curTop, domTop,bisTop, begTop, endTop,
                        brColor,pnColor);
                    }
                 }
            }
            //в том случае, если печатается не первый лист
            //нарисуем только сетку и не будем рисовать легенду:"Принятый уровень..."
            if (nPage > 1)
            {
                 // Later pages repeat the band lines and contents without titles or legend; the
                 // lines run from iyBeg to yVer2, and yVer1 equals iyBeg here.
                 dy1 = 0;
                 for (k = 1; k <= kNet; k++)
                 {
                     dx = Convert.ToInt32(iNet[k] / sPixInch);
                     dy1 = dy1 + dx;
                     xq = ixBeg + xd - dy1;
                     xHor1 = xq;
                     yHor1 = iyBeg;
                     xHor2 = xHor1;
                     yHor2 = yVer2;
                    // Печать сетки
                    gr.DrawLine(pen1, xHor1, yHor1, xHor2, yHor2);
                     if (rNet[k] == 2)
                     {
                        PrintRoutePlan(e, pikZero, sPixInch, pik1, pik2, dx,
                            xHor1, yHor1, xHor2, yHor2, heiPix,
                            iScaleHor,kTop, nameTop, xTop, yTop, pikTop, domTop,
                            begTop, xBegTop, yBegTop, endTop, xEndTop, yEndTop,
                            kAngle, xAngle, yAndle,
                            kLin, nLineCode, k1, k2, xLin, yLin,
                            xf, yf, kt1, kt2, xt, yt, nt, xr, yr,
                            kSymbLine, nSign, sDescr,
                            brColor, pnColor);
                    }
                    if (rNet[k] == 3) PrintAltitude(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1, yHor1, xHor2, yHor2, heiPix,
                        iScaleHor, kp, xp, yp,
                        brColor, pnColor);
                    if (rNet[k] == 4) PrintDistance(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1, yHor1, xHor2, yHor2, heiPix,
                        iScaleHor, kp, xp, yp,
                        brColor, pnColor);
                    if (rNet[k] == 5) PrintPicket(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1, yHor1, xHor2, yHor2, heiPix,
                        iScaleHor, kp, xp, yp,
                        brColor, pnColor);
                    if (rNet[k] == 6)
                    {
                        Print_Curve(e, pikZero, sPixInch, pik1, pik2, dx,
                        xHor1, yHor1, xHor2, yHor2, heiPix,
                        iScaleHor, kTop, nameTop, xTop, yTop, pikTop, angTop, radTop, tanTop,
                        curTop, domTop, bisTop, begTop, endTop,
                        brColor, pnColor);
                    }
                }
            }
            // Only the brush and pen created here are disposed; brColor and pnColor are passed in
            // and left undisposed.
            br1.Dispose();
            br2.Dispose();
            pen1.Dispose();
        }
        /// <summary>
        /// For each well in the Fake arrays that falls on the page, draws a thick line at the
        /// well's station between the levels yFake and zFake, writes nameFake beside it, and marks
        /// cumulative layer depths from hFake with ticks and rotated labels.
        /// </summary>
        public static void Print_FakeWell(PrintPageEventArgs e,double pikZero,double sPixInch,double pik1, double pik2,int ixBeg,int iyBeg,int nPage,
                                         int xNet, int yNet, double hLevel,double heiFont,
                                         int iScaleHor,int iScaleVer,
                                         int kFake,string [] nameFake,double [] xFake,double [] yFake,double [] zFake,
                                         int [] kFake1,int [] kFake2,int [] nFake,double [] hFake,
                                         SolidBrush [] brColor,Pen [] pnColor)
        {
            Graphics gr = e.Graphics;
             int h1,h2,k,i;
             double a,xx,xc,d,dz;
             Pen penFakeLine = new Pen(Color.Black,3);
             int xNetPix, ySheetPix, iyHorLine1;
             int xWell,yWell,xwt,ywt;
             int nDeltaLine;
             string sWell;
             int lfont;
             double scaleHor,scaleVer;
             scaleHor=0.010*iScaleHor;
             scaleVer=0.010*iScaleVer;
             lfont=Convert.ToInt32(heiFont/sPixInch);
            // Печать скважин
             xNetPix = ixBeg + Convert.ToInt32(xNet / sPixInch);
             ySheetPix = Convert.ToInt32(yNet / sPixInch);
             iyHorLine1 = iyBeg + ySheetPix;
             if (nPage > 1) iyHorLine1 = iyBeg;
            //Рисуем ложные скважины
            SolidBrush brText=new SolidBrush(Color.Black);
            Font fontSimple = new Font("Arial", (float)lfont, FontStyle.Bold);
            for (k = 1; k <= kFake ; k++)
            {
                xc = xFake[k]+pikZero;
                // Wells outside pik1..pik2 are skipped, except the last well. That well is kept
                // when it lies inside the range, and when it is within 0.6 of pik2 it is moved
                // onto pik2. Example: with pik2 600, a last well at 600.4 is drawn at 600, and one
                // at 600.8 is skipped.
                if ((k < kFake) && ((xc < pik1) || (xc > pik2))) continue;
                if (k == kFake)
                {
                    d = Math.Abs(xc - pik2);
                    if ((d > 0.6) && ((xc < pik1) || (xc > pik2))) continue;
                    if (d <= 0.6) xc = pik2;
                }
                    // h1..h2 is the range in hFake that holds this well's layers.
                    h1 = kFake1[k];
                    h2 = kFake2[k];
                    // Station maps to Y and elevation to X by the same formula as the profile.
                    // Example: scaleVer 1, hLevel 72, zFake 80 and sPixInch 1 put xWell at xNetPix
                    // + 80.
                    a = (xc - pik1) / scaleHor;
                    yWell = iyHorLine1 + Convert.ToInt32(10.0 * a / sPixInch);
                    ywt = yWell;
                    a = (yFake[k] - hLevel) / scaleVer;
                    xwt = xNetPix + Convert.ToInt32(10.0 * a / sPixInch);
                    a = (zFake[k] - hLevel) / scaleVer;
                    xWell = xNetPix + Convert.ToInt32(10.0 * a / sPixInch);
                    gr.DrawLine(penFakeLine, xWell, yWell, xwt, ywt);
                    gr.DrawString(nameFake[k], fontSimple, brText, (float)xWell, (float)(yWell-lfont));
                    dz=0.0;
                    xx=0.0;
                    // dz sums layer thicknesses, so each tick marks zFake minus the total depth so
                    // far, with a tick 5 units long along Y. Example: layers 1.2 and 0.8 give
                    // ticks at zFake-1.2 and zFake-2.0, labelled 1.20 and 2.00.
                    for (i = h1; i <= h2; i++)
                    {
                        dz = dz + hFake[i];
                        xx = zFake[k] - dz;
                        a = (xx - hLevel) / scaleVer;
                        xWell = xNetPix + Convert.ToInt32(10.0 * a / sPixInch);
                        xwt=xWell;
                        ywt=yWell+5;
                        gr.DrawLine(penFakeLine, xWell, yWell, xwt, ywt);
                        sWell = String.Format("{0:F2}", dz);
                        // The white box under each label is lfont wide and (characters-1)*lfont
                        // long; "2.00" with lfont 10 gives 30. It blanks the area before the
                        // rotated text is drawn, and its fifth point repeats the first to close
                        // it.
                        nDeltaLine = sWell.Length * lfont - lfont;
                        Point[] polygonWell = new Point[5];
                        polygonWell[0].X = xwt-lfont/2;
                        polygonWell[0].Y = ywt;
                        polygonWell[1].X =xwt+lfont/2;
                        polygonWell[1].Y = ywt;
                        polygonWell[2].X = xwt+ lfont/2;
                        polygonWell[2].Y =ywt+nDeltaLine;
                        polygonWell[3].X = xwt - lfont / 2;
                        polygonWell[3].Y = ywt + nDeltaLine;
                        polygonWell[4].X = xwt - lfont / 2;
                        polygonWell[4].Y = ywt;
                        SolidBrush whiteBrushWell = new SolidBrush(Color.White);
                        gr.FillPolygon(whiteBrushWell, polygonWell);
                        whiteBrushWell.Dispose();
                        RotTextPrevPrint(e, sWell,xWell, ywt, lfont, 90,brText, 0);
                    }
            }
            penFakeLine.Dispose();
            brText.Dispose();
            fontSimple.Dispose();
        }
        /// <summary>
        /// Draws each water line in blue, clipped to the page's stations and to elevations from
        /// hLevel to just past the lines' largest elevation. Then it writes the zFake value of each
        /// well on the page in a white box at elevation yFake-zFake.
        /// </summary>
        public static void Print_Water(PrintPageEventArgs e, double pikZero, double sPixInch, int ixBeg, int iyBeg,
                                       int xNet, int yNet,
                                       int iScaleHor, int iScaleVer, int nPage,
                                       double pik1, double pik2, double hLevel,double heiFont,
                                       int kFake, double[] xFake, double[] yFake, double[] zFake,
                                       ref int kWaterLine,int [] kWat1,int [] kWat2,
                                       double [] xWaterLine, double[] yWaterLine,
                                       double[] x, double[] y, double[] xp, double[] yp,
                                       int []nr,double []xr,double []yr,int []kd1,int []kd2,
                                       SolidBrush[] brColor,Pen[] pnColor)
        {
            Graphics gr = e.Graphics;
            // xclip/yclip hold the closed clip rectangle in station/elevation coordinates; shClip
            // 4 is its last index, since point 4 repeats point 0.
            double [] xclip=new double[10];
            double[] yclip = new double[10];
             double d,scaleHor,scaleVer,yDown;
             int h1, h2, k, kd, keyClip;
             int k1,i,n1,n2,k11,k12;
             int xt, yt;
             double clipRight=0, clipLeft=0,clipDown;
             string s3;
             Pen penLine = new Pen(Color.Blue, 2);
             SolidBrush blackBrush = new SolidBrush(Color.Black);
             SolidBrush whiteBrush = new SolidBrush(Color.White);
             // Печать верхней границы воды
             int xNetPix, ySheetPix, yHorLine1, shClip;
             int xHor1, xHor2, yHor1, yHor2;
             int waterDelta = 5;
             double lengthLine=0.0, depthLine=0.0, lengthText=0.0;
             int nTempFont=Convert.ToInt32(heiFont/sPixInch);
             scaleHor=0.010*iScaleHor;
             scaleVer=0.010*iScaleVer;
             // Печать верхней границы воды
            xNetPix = ixBeg+Convert.ToInt32(xNet / sPixInch);
            ySheetPix = Convert.ToInt32(yNet / sPixInch);
            yHorLine1 = iyBeg + ySheetPix;
            if (nPage > 1) yHorLine1 = iyBeg;
            // Определение нижней границы области печати
            yDown=-9999999.9;
            for (k1=1;k1<=kWaterLine;k1++)
            {
                   h1=kWat1[k1];
                   h2=kWat2[k1];
                   for (i=h1;i<=h2;i++)
                   {
                        if (yWaterLine[i] > yDown) yDown = yWaterLine[i];
                   }
            }
            yDown = yDown+1;
            // Формирование прямоугольника отсечения
            clipRight=pik2+0.1;
            clipLeft=pik1-0.1;
            clipDown=yDown;
            xclip[0]=clipLeft;
            yclip[0]=hLevel;
            xclip[1]=clipLeft;
            yclip[1]=clipDown;
            xclip[2]=clipRight;
            yclip[2]=clipDown;
            xclip[3]=clipRight;
            yclip[3]=hLevel;
            xclip[4]=clipLeft;
            yclip[4]=hLevel;
            shClip=4;
             // The points kWat1..kWat2 of each line are copied into x,y from index 0 with pikZero
             // added, and kd is the last index. ClipLine reports the pieces through keyClip and
             // through the index ranges kd1/kd2 into xp,yp. Here xp, yp and xr, yr are used as
             // working buffers and are overwritten.
             for(k1=1;k1<=kWaterLine;k1++)
             {
                   h1=kWat1[k1];
                   h2=kWat2[k1];
                   kd=-1;
                   for(k=h1;k<=h2;k++)
                   {
                   kd=kd+1;
                   x[kd]=xWaterLine[k]+pikZero;
                   y[kd]=yWaterLine[k];
                   }
                   ClipLine(shClip,xclip,yclip,kd,x,y,lengthLine,depthLine,
                            lengthText,out keyClip,
                            kd1,kd2,xp,yp,nr,xr,yr);
                   //keyClip - ключ, определяющий буду ли мы рисовать клипированные линии
                   //        или не будем рисовать ничего
                   if(keyClip>=0)
                   {
                   for(k11=0;k11<=keyClip;k11++)
                   {
                   n1=kd1[k11];
                   n2=kd2[k11];
                   k=-1;
                   for(k12=n1;k12<=n2;k12++)
                   {
                    k=k+1;
                    xr[k]=xp[k12];
                    yr[k]=yp[k12];
                    }
                   // A piece with a single point (k of 0) has no segment to draw.
                   if(k>=1)
                   {
                    Point[] polygon1 = new Point[k+1];
                    for(i=0;i<=k;i++)
                    {
                        // Uses the same mapping as the profile: station to Y from yHorLine1, and
                        // elevation to X from xNetPix.
                        d=(xr[i] - pik1) / scaleHor;
                        polygon1[i].Y = yHorLine1 +
                            Convert.ToInt32(10.0 * d / sPixInch);
                        d = (yr[i] - hLevel) / scaleVer;
                        polygon1[i].X = xNetPix +
                            Convert.ToInt32(10.0 * d / sPixInch);
                     }
                     for(i=1;i<=k;i++)
                     {
                        xHor1=polygon1[i-1].X;
                        yHor1 = polygon1[i-1].Y;
                        xHor2=polygon1[i].X;
                        yHor2 = polygon1[i].Y;
                        gr.DrawLine(penLine, xHor1, yHor1, xHor2, yHor2);
                      }
                      }
                      }
                      }
                      }

            Point[] polygonText=new Point[5];
            //Ложные скважины
             for (k=1;k<=kFake ;k++)
            {
                // Wells with zFake 0 get no label, and wells before pik1 are skipped. The loop
                // stops at the first well more than 0.6 past pik2, so the wells are expected in
                // ascending station order.
                if (zFake[k] == 0.0) continue;
                if (xFake[k] + pikZero < pik1) continue;
                d = xFake[k] + pikZero - pik2;
                if (d > 0.6) break;
                d = (xFake[k] + pikZero - pik1) / scaleHor;
                yt = yHorLine1 + Convert.ToInt32(10.0 * d / sPixInch);
                // The label sits at elevation yFake minus zFake. Its white box starts waterDelta
                // below that point and runs three font heights, and the text starts half of
                // waterDelta in.
                d = (yFake[k] - zFake[k] - hLevel) / scaleVer;
                xt = xNetPix + Convert.ToInt32(10.0 * d / sPixInch);
                polygonText[0].X = xt-nTempFont/2;
                polygonText[0].Y=yt + waterDelta;
                polygonText[1].X = xt+nTempFont/2;
                polygonText[1].Y=yt + waterDelta;
                polygonText[2].X = xt+nTempFont/2;
                polygonText[2].Y=yt + waterDelta + 3*nTempFont;
                polygonText[3].X = xt-nTempFont/2;
                polygonText[3].Y=yt + waterDelta + 3*nTempFont;
                polygonText[4].X = xt-nTempFont/2;
                polygonText[4].Y=yt + waterDelta;
                gr.FillPolygon(whiteBrush, polygonText);
                s3 = String.Format("{0:F2}", zFake[k]);
                RotTextPrevPrint(e, s3, xt, yt+ waterDelta / 2, nTempFont, 90,blackBrush, 0);

            }
            penLine.Dispose();
            blackBrush.Dispose();
            whiteBrush.Dispose();
        }

        /// <summary>
        /// Splits the profile stations xp[1..kp] into page ranges pk1[n]..pk2[n], for n from 1 to
        /// kPage. Each range ends at the last profile point that still leaves at least scaleHor of
        /// room on the page, so page breaks fall on profile points and each page starts where the
        /// previous one ended. The results have pikZero added and are rounded to whole numbers,
        /// with halves going to even.
        /// </summary>
        public static void ProfPage(double pikZero,
                                    int dxPage, int dyPage,
                                    int iScaleHor,int iScaleVer,
                                    int xNet,int yNet,
                                    int kp,double [] xp,double [] yp,
                                    out int kPage,
                                    double[] pk1,double[] pk2)
        {
            //
            // Заполнение массивов pk1 и pk2 - граничных точек печатных листов
            //
            //pk1 - пикет начала листа
            //pk2 - пикет конца листа
            //pikZero-пикетное значение начальной точки (абсциссы), которое добавляется к
            //        абсциссе точек полилинии
            //
            double scaleHor,depthSheet=0;
            double wTemp;
            double dy,ddy,yLevel,dxx;
            int iwh;
            int i1,k1;
            int nn=999999;
            kPage = 0;
            // nn comes back from doubleArray for both page arrays and, less 3, caps the page
            // count, with a message box when it is exceeded.
            doubleArray(pk1,ref nn);
            doubleArray(pk2,ref nn);
            nn=nn-3;
            scaleHor=0.010*iScaleHor;
            // Sheet lengths scaled by 0.1 and by scaleHor become station lengths, and the first
            // page loses the header height yNet. Example: iScaleHor 1000, dyPage 1100 and yNet 300
            // give scaleHor 10, wTemp 110, yLevel 30 and depthSheet (110-30)*10 = 800 for page 1.
            yLevel=0.100*yNet;
            wTemp=0.100*dyPage;
            depthSheet=(wTemp-yLevel)*scaleHor;
            kPage=1;
            pk1[1]=xp[1];
            pk2[1]=0.0;
            // Walks forward until the room left would drop below scaleHor, and the page then ends
            // at the previous point. If every point fits, pk2[1] ends as xp[kp].
            for(k1=2;k1<=kp;k1++)
            {
                ddy=xp[k1]-xp[1];
                dy=depthSheet-ddy;
                if(dy<scaleHor)
                {
                   pk2[kPage]=xp[k1-1];
                   break;
                }
               else {pk2[1]=xp[k1];}
            }
            // When the whole profile fits on page 1, only the offset and the rounding remain.
            if(pk2[1]>pk1[1] && pk2[1]==xp[kp])
            {
                pk1[1]=pk1[1]+pikZero;
                pk2[1]=pk2[1]+pikZero;
                iwh=Convert.ToInt32(pk1[1]);
                pk1[1]=1.0*iwh;
                iwh=Convert.ToInt32(pk2[1]);
                pk2[1]=1.0*iwh;
                return;
            }
            // Later pages have no header, so they get the full wTemp*scaleHor, which is 1100 in
            // the example.
            depthSheet=wTemp*scaleHor;
            for(k1=1;k1<kp;k1++)
            {
                if(kPage>nn)
                {
                   MessageBox.Show("Index array ProfPage");
                   return;
                }
                kPage=kPage+1;
                pk1[kPage]=pk2[kPage-1];
                pk2[kPage]=0.0;
                // Points at or before the page start are skipped, and the page grows point by
                // point until the room left is under scaleHor.
                for(i1=2;i1<=kp;i1++)
                {
                   if(xp[i1]<=pk1[kPage]) continue;
                   dxx=xp[i1]-pk1[kPage];
                   dy=depthSheet-dxx;
                   if(dy<scaleHor)
                   {
                       pk2[kPage]=xp[i1-1];
                       break;
                   }
                    pk2[kPage]=xp[i1];
                }
                // Stops once a page reaches the last profile point.
                if(pk2[kPage] >= xp[kp]) break;
            }
               if(kPage>0)
               {
                for(k1=1;k1<=kPage;k1++)
                {
                pk1[k1]=pk1[k1]+pikZero;
                pk2[k1]=pk2[k1]+pikZero;
                iwh=Convert.ToInt32(pk1[k1]);
                pk1[k1]=1.0*iwh;
                iwh=Convert.ToInt32(pk2[k1]);
                pk2[k1]=1.0*iwh;
                }
                }
        }
        /// <summary>
        /// Chooses hLevel, the baseline elevation for a page covering pik1..pik2: the largest
        /// profile elevation on the page minus the elevation span that fits across the sheet, then
        /// rounded. iCond becomes -99 when hLevel is above the profile elevation near the deepest
        /// well minus that well's yw-zw; otherwise it stays 0.
        /// </summary>
        public static void CheckPage(double pikZero,
                                      double pik1,double pik2,
                                      int dxPage,int dyPage,
                                      int iScaleHor,int iScaleVer,
                                      int xNet,int yNet,
                                      int kp,double [] xp,double [] yp,
                                      int kw,double [] xw,double [] yw,double [] zw,
                                      out double hLevel,out int iCond)
        {
            iCond = 0;
            hLevel=0.0;
            double scaleVer;
            double yMinProf,yMaxProf;
            double dyDeltaDown, yLevel;
            double xx,yy,d1,d1Delta;
            int k,mos,wos;
            scaleVer=0.010*iScaleVer;
            // The elevation axis runs across the sheet width dxPage, less the table width xNet.
            // Example: dxPage 1100, xNet 300 and iScaleVer 100 give 80 elevation units, so a
            // largest elevation of 152.4 gives hLevel 72.4, rounded to 72.
            yLevel=0.100*xNet;
            double depthSheet=0.1*dxPage;
            dyDeltaDown=(depthSheet-yLevel)*scaleVer;
            //глубина на вертикальной оси
   //Диапазон отметок профиля на листе
         yMinProf=9999999.9;
         yMaxProf=-9999999.9;
         // Only points inside pik1..pik2 count.
         for(k=1;k<=kp;k++)
         {
             xx=xp[k]+pikZero;
             if(xx < pik1 || xx > pik2)continue;
             if(yp[k]<yMinProf) yMinProf=yp[k];
             if(yp[k]>yMaxProf) yMaxProf=yp[k];
         }
    //Самая глубокая ложная скважина на листе
        yy=0.0;
        // yy keeps the largest yw-zw among the wells on the page, and wos keeps that well's index;
        // since yy starts at 0, only positive differences are taken.
        wos=0;
        for(k=1;k<=kw;k++)
        {
             xx=xw[k]+pikZero;
             if(xx < pik1 || xx > pik2)continue;
             d1=yw[k]-zw[k];
             if(d1 > yy)
             {
                 yy=d1;
                wos=k;
             }
        }
        hLevel=yMaxProf - dyDeltaDown;
        mos=Convert.ToInt32(hLevel);
        hLevel=mos;
        d1=9999999.9;
        mos=0;
        // mos is the profile point whose station is nearest to the deepest well's station, with
        // both compared without pikZero.
        for(k=1;k<=kp;k++)
        {
           d1Delta=Math.Abs(xp[k]-xw[wos]);
           if(d1 > d1Delta)
           {
               mos=k;
               d1=d1Delta;
           }
        }
        d1Delta=yp[mos]-yy;
        // An elevation below hLevel maps to the left of the baseline column, into the band table,
        // which is the case this flag reports.
        if(hLevel > d1Delta)
        {
            iCond=-99;
        }
        return;
        }
    /// <summary>
    /// Returns 1 when (xt, yt) is inside the polygon x[0..k] or within 0.001 of one of its
    /// vertices, and 0 otherwise. It sums the signed angles that the edges subtend at the point;
    /// the total is about 2π in magnitude for a point inside and about 0 outside.
    /// </summary>
    public static int InOut(int k,ref double [] x,ref double [] y,double xt,double yt)
        {
        double a,b,a1,b1,b2,a2,c,d;
        int i,k1;
        double PI,PI2;
        double hhh,h2;
        int iret=0;
        PI=3.1415926;
        PI2=2*PI;
        int indMem=999999;
        doubleArray(x,ref indMem);
        doubleArray(y,ref indMem);
        if(k>indMem)
		{
			MessageBox.Show("Index array in_out");
			return iret;
		}
        // If the last vertex is more than 0.01 from the first, the polygon is closed by writing a
        // copy of x[0], y[0] at index k+1. The arrays therefore need one spare slot, the caller's
        // arrays are changed, and k then refers to that copy.
        a=x[0]-x[k];
        b=y[0]-y[k];
        c=Math.Sqrt(a*a+b*b);
        if(c>0.01)
        {
            k=k+1;
            x[k]=x[0];
            y[k]=y[0];
        }
        k1=k-1;
        b=y[0]-yt;
        a=x[0]-xt;
        b2=y[k]-yt;
        a2=x[k]-xt;
        // A point on the first or the last vertex counts as inside.
        if(Math.Abs(b)< 0.001 && Math.Abs(a)<0.001)
        {
            iret=1;
            return iret;
        }
        if(Math.Abs(b2)< 0.001 && Math.Abs(a2)<0.001)
        {
            iret=1;
            return iret;
        }
        hhh=Math.Atan2(b,a);
        if(hhh <0)hhh=hhh+PI2;
        h2=Math.Atan2(b2,a2);
        if(h2<0) h2=h2+PI2;
        // c starts as the angle between the first and the last vertex as seen from the point,
        // which is near zero once the polygon is closed.
        c=hhh-h2;
     for(i=0;i<=k1;i++)
     {
        b1=y[i+1]-yt;
        a1=x[i+1]-xt;
        b2=y[i]-yt;
        a2=x[i]-xt;
        if(Math.Abs(b1)< 0.001 && Math.Abs(a1)<0.001)
        {
            iret=1;
            return iret;
        }
        if(Math.Abs(b2)< 0.001 && Math.Abs(a2)<0.001)
        {
            iret=1;
            return iret;
        }
        hhh=Math.Atan2(b1,a1);
        if(hhh <0)hhh=hhh+PI2;
        h2=Math.Atan2(b2,a2);
        if(h2<0) h2=h2+PI2;
        d=hhh-h2;
        // Each edge's step is brought into -π..π by subtracting 2π with the sign of d, so a step
        // across the 0/2π seam counts as the short turn. Example: vertex i at 350° and vertex i+1
        // at 10° give d = -340°, which becomes +20°.
        if(Math.Abs(d)> PI)
        {
        d=d-PI2*Math.Abs(d)/d;
        }
        c=c+d;
    }
    // 6.2831 is just under 2π, so a full turn marks the point as inside.
    if(Math.Abs(c) > 6.2831) iret=1;
    return iret;
    }
    /// <summary>
    /// Interpolates the z value at (xt, yt) on the plane through the three points (x[i], y[i],
    /// z[i]), for i from 0 to 2. Example: the points (0,0,0), (1,0,2) and (0,1,3) give zt = 2*xt +
    /// 3*yt.
    /// </summary>
    public static void Treyg( double [] x, double [] y,double [] z, double xt,double yt, out double zt)
    {
       zt = 0.0;
    double ax,ay,bx,by,cx,cy;
    double d1,d2,d3,xt2,yt2;
    ax=x[1]-x[0];
    ay=y[1]-y[0];
    bx=x[2]-x[0];
    by=y[2]-y[0];
    cx=z[1]-z[0];
    cy=z[2]-z[0];
    xt2=xt-x[0];
    yt2=yt-y[0];
    // d1, d2 and d3 come from the cross product of the two edges leaving point 0. d3 is twice the
    // signed triangle area in the xy-plane and is used as a divisor, so it is zero when the three
    // points are collinear.
    d1=ay*cy-by*cx;
    d2=ax*cy-bx*cx;
    d3=ax*by-bx*ay;
    ax=xt2*d1/d3;
    bx=yt2*d2/d3;
    zt=z[0]-ax+bx;
    }
    }
}
