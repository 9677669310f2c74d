/*
 * Prints a survey map sheet and its report tables with GDI+ inside a PrintPage handler. The map
 * part frames the area, writes corner and grid coordinates with inward ticks, and places node
 * names, markers and extra inscriptions that lie within the area's corner polygon. Map coordinates
 * become page pixels the same way throughout: subtract a corner coordinate, multiply by 10, and
 * divide by 0.01 times the scale denominator and by sPixInch. Page y grows downward, so map y is
 * subtracted. All methods but the arrow first pass their arrays through the shared size helpers,
 * and show a message box and draw nothing if a size check fails. The table methods parse message
 * lines with ShareString and print the slice k1[nIndex]..k2[nIndex] belonging to the current page,
 * with all arrays read from index 1.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

namespace GeneralDll { public partial class SurveyGeometry
{
    //--------------------------------------------------
    //  Draw nodes
    //--------------------------------------------------
    public static void Nodes_PrevPrint(PrintPageEventArgs e, double sPixInch,
    int iScaleMap, double[] xCorner, double[] yCorner,
    int kPol, string[] namePol, double[] xLab, double[] yLab,
    int[] iHorVer, int iParam, int iColorPrint,
    int ix, int iy)
    {
        double sMap, ax, ay;
        int iLabel, mLabel, loY;
        int xLab0, yLab0;
        int m = -1;
        // Only the first five slots are used: the corner loop copies xCorner[1..5] and
        // yCorner[1..5] into x[0..4] and y[0..4].
        double[] x = new double[10];
        double[] y = new double[10];
        int iin = 0;
        //                                          Array size
        int nSize = 999999;
        // nSize starts very large and passes through each size helper by ref. The value left in it
        // is compared with kPol, and a kPol above it stops the whole method before anything is
        // drawn.
        stringArray(namePol, ref nSize);
        doubleArray(xLab, ref nSize);
        doubleArray(yLab, ref nSize);
        intArray(iHorVer, ref nSize);
        if (kPol > nSize)
        {
            MessageBox.Show("Index array Nodes_PrevPrint");
            return;
        }
        // nSize is reset so the corner arrays get their own check, which is compared with 5
        // because the corner loop reads indices 1 to 5.
        nSize = 999999;
        doubleArray(xCorner, ref nSize);
        doubleArray(yCorner, ref nSize);
        if (nSize < 5)
        {
            MessageBox.Show("Index array Nodes_PrevPrint");
            return;
        }

        // loY is both the font size and the unit for offsets. The name sits loY/2 = 5 pixels right
        // of and loY = 10 above the node, and the square marker is loY/2 = 5 wide, starting loY/4
        // = 2 (integer division) left of and above the point.
        loY = 10;
        SolidBrush brBlack = new SolidBrush(System.Drawing.Color.Black);
        SolidBrush brBlue = new SolidBrush(System.Drawing.Color.Blue);
        Font labFont = new Font("Bold", loY);

        // sMap is the scale denominator divided by 100. At scale 500, sMap is 5, so a 50-unit
        // offset with sPixInch 1 becomes 10*50/5/1 = 100 pixels.
        sMap = 0.01 * iScaleMap;

        //     Area corner points
        for (int i = 1; i <= 5; i++)
        {
            // After the loop m is 4, the last filled index, and it is passed to in_out with the
            // x/y polygon.
            m = m + 1;
            x[m] = xCorner[i];
            y[m] = yCorner[i];
        }

        // Nodes are 1-based, and only those for which in_out returns a positive value are drawn.
        // The others are skipped without notice.
        for (int i = 1; i <= kPol; i++)
        {
            iin = in_out(m, ref x, ref y, xLab[i], yLab[i]);
            if (iin > 0)
            {
                // Offsets are measured from corner 2, which lands at (ix, iy). The x offset is
                // added and the y offset subtracted because page y grows downward.
                ax = xLab[i] - xCorner[2];
                ay = yLab[i] - yCorner[2];
                xLab0 = Convert.ToInt32(10 * ax / sMap / sPixInch);
                yLab0 = Convert.ToInt32(10 * ay / sMap / sPixInch);
                iLabel = ix + xLab0;
                mLabel = iy - yLab0;
                //                                    Print the name
                if (iColorPrint == 0)
                {
                    e.Graphics.DrawString(namePol[i],
                        labFont, brBlack, iLabel + loY/2, mLabel - loY);
                }
                if (iColorPrint > 0)
                {
                    e.Graphics.DrawString(namePol[i],
                        labFont, brBlue, iLabel + loY/2, mLabel - loY);
                }
                //                                    A carcass
                if (iParam != 3)
                {
                    if (iColorPrint == 0)
                    {
                        e.Graphics.FillRectangle(brBlack, 
                        iLabel - loY/4, mLabel - loY/4,
                        loY/2, loY/2);
                    }
                    if (iColorPrint > 0)
                    {
                        e.Graphics.FillRectangle(brBlue, 
                        iLabel - loY/4, mLabel - loY/4,
                        loY/2, loY/2);
                    }
                }
                //                              cross
                if (iParam == 3)
                {
                    // First diagonal of the cross, top-left to bottom-right, 4 pixels each side of
                    // the point with a 2-pixel pen. A positive iColorPrint uses dark green here,
                    // not the blue used for the name.
                    Point[] bPoint = { new Point(), new Point() };
                    bPoint[0].X = iLabel - 4;
                    bPoint[0].Y = mLabel - 4;
                    bPoint[1].X = iLabel + 4;
                    bPoint[1].Y = mLabel + 4;
                    if (iColorPrint == 0)
                    {
                        using (Pen crossPen = new System.Drawing.Pen(Color.Black, 2.0F)) e.Graphics.DrawLines(crossPen, bPoint);
                    }
                    if (iColorPrint > 0)
                    {
                        using (Pen crossPen = new System.Drawing.Pen(Color.DarkGreen, 2.0F)) e.Graphics.DrawLines(crossPen, bPoint);
                    }

                    // Second diagonal, top-right to bottom-left, which completes the X.
                    Point[] bPoint1 = { new Point(), new Point() };
                    bPoint1[0].X = iLabel + 4;
                    bPoint1[0].Y = mLabel - 4;
                    bPoint1[1].X = iLabel - 4;
                    bPoint1[1].Y = mLabel + 4;
                    if (iColorPrint == 0)
                    {
                        using (Pen crossPen = new System.Drawing.Pen(System.Drawing.Color.Black, 2.0F)) e.Graphics.DrawLines(crossPen, bPoint1);
                    }
                    if (iColorPrint > 0)
                    {
                        using (Pen crossPen = new System.Drawing.Pen(Color.DarkGreen, 2.0F)) e.Graphics.DrawLines(crossPen, bPoint1);
                    }
                }
            }
        }
        labFont.Dispose();
    }

    //----------------------------------------------------
    // Create arrow
    //----------------------------------------------------
    public static void Print_DrawArrow(PrintPageEventArgs e,
    int xi, int yi, int iLeng, double az, SolidBrush iColor, Pen jColor)
    {
        // az is in radians in page coordinates, where y grows downward, so a larger az turns the
        // arrow clockwise on paper.
        Graphics g = e.Graphics;
        double azPlus;
        int xf, yf;
        double pi = 3.1415926;
        // This changes the caller's pen, and the solid style remains on it after the method
        // returns.
        jColor.DashStyle = DashStyle.Solid;
        // Tip of the shaft, iLeng pixels from the start along az. With az 0 and iLeng 100 the tip
        // is (xi+100, yi).
        xf = xi + Convert.ToInt32(iLeng * Math.Cos(az));
        yf = yi + Convert.ToInt32(iLeng * Math.Sin(az));
        g.DrawLine(jColor, xi, yi, xf, yf);
        Point[] p = { new Point(), new Point(), new Point(), new Point()}; 
        p[0].X = xf;
        p[0].Y = yf;
        // azPlus is perpendicular to the shaft. Wrapping it below 2*pi leaves its sine and cosine
        // unchanged.
        azPlus = az + 0.5 * pi;
        if (azPlus >= 2 * pi)
            azPlus = azPlus - 2 * pi;
        // The head's base is centred on the shaft midpoint, with a half-width of 0.13*iLeng along
        // azPlus. For iLeng 100 and az 0 the base corners are (xi+50, yi+13) and (xi+50, yi-13),
        // so the head covers the outer half of the shaft.
        xf = xi + Convert.ToInt32(0.5 * iLeng * Math.Cos(az));
        yf = yi + Convert.ToInt32(0.5 * iLeng * Math.Sin(az));
        p[1].X = xf + Convert.ToInt32(0.13 * iLeng * Math.Cos(azPlus));
        p[1].Y = yf + Convert.ToInt32(0.13 * iLeng * Math.Sin(azPlus));
        p[2].X = xf - Convert.ToInt32(0.13 * iLeng * Math.Cos(azPlus));
        p[2].Y = yf - Convert.ToInt32(0.13 * iLeng * Math.Sin(azPlus));
        // The tip is repeated as the last point so the triangle is closed explicitly before
        // FillPolygon.
        p[3].X = p[0].X;
        p[3].Y = p[0].Y;
        e.Graphics.FillPolygon(iColor, p);
    }

    //---------------------------------------------------
    //  Print Additional Inscriptions in Printer
    //---------------------------------------------------
    public static void Print_AddInscr(PrintPageEventArgs e, int kAddInscr,
        string[] txtInscr, double[] xInscr, double[] yInscr,
        int[] nHorVer,
        int[] nInsCol, SolidBrush[] brBrush, double sPixInch, int iScaleMap,
    double[] xCorner, double[] yCorner,
    int xPrintBeg, int yPrintBeg)
    {
        Graphics g = e.Graphics;
        int ix, iy, loY;
        string inscript = "";
        int nLength, iInscrCol, yHor;
        // mapScale plays the same role as sMap in the node method: scale denominator / 100 in the
        // pixel formula.
        double mapScale = 0.01 * iScaleMap;
        int m = -1;
        double[] x = new double[10];
        double[] y = new double[10];
        int indx = 0;
        double ax, ay;
        //                                        Array size
        int nSize = 999999;
        // This is the same size check as for the nodes, now covering the colour-index array too.
        // kAddInscr above the remaining nSize stops the method.
        stringArray(txtInscr, ref nSize);
        doubleArray(xInscr, ref nSize);
        doubleArray(yInscr, ref nSize);
        intArray(nHorVer, ref nSize);
        intArray(nInsCol, ref nSize);
        if (kAddInscr > nSize)
        {
            MessageBox.Show("Index array Print_AddInscr");
            return;
        }
        nSize = 999999;
        doubleArray(xCorner, ref nSize);
        doubleArray(yCorner, ref nSize);
        if (nSize < 5)
        {
            MessageBox.Show("Index array Print_AddInscr");
            return;
        }

        //     Area corner points
        for (int i = 1; i <= 5; i++)
        {
            m = m + 1;
            x[m] = xCorner[i];
            y[m] = yCorner[i];
        }

        loY = 10;
        // Inscriptions are 1-based. Any non-zero in_out result draws the text, whereas node labels
        // need a positive one.
        for (int k = 1; k <= kAddInscr; k++)
        {
            indx = in_out(m, ref x, ref y, xInscr[k], yInscr[k]);
            //                              If IN or ON
            if (indx != 0)
            {
                iInscrCol = nInsCol[k];
                // nInsCol[k] is used directly as the index into brBrush to choose the text colour.
                SolidBrush cBrush = brBrush[iInscrCol];
                inscript = txtInscr[k];
                // nLength is a half-width estimate of 3 pixels per character, and 6*Length is
                // computed before /2 so nothing is lost to rounding. "ABCD" gives 12, and the text
                // is moved back by that much to centre it on the point.
                nLength = 6 * inscript.Length/2;
                // nHorVer 0 draws horizontal text, a positive value hands the text to
                // Print_Vertical, and a negative value draws nothing.
                yHor = nHorVer[k];
                ax = xInscr[k] - xCorner[2];
                ay = yInscr[k] - yCorner[2];
                int xInscr0 = Convert.ToInt32(10 * ax / mapScale / sPixInch);
                int yInscr0 = Convert.ToInt32(10 * ay / mapScale / sPixInch);
                ix = xPrintBeg + xInscr0;
                iy = yPrintBeg - yInscr0;
                //                                    Horizontal inscription
                if (yHor == 0)
                {
                    using (Font inscrFont = new Font("Bold", loY))
                        g.DrawString(inscript, inscrFont,
                        cBrush, ix - nLength, iy - loY);
                }
                //                                    Vertical inscription
                if (yHor > 0)
                {
                    // Vertical text starts nLength above the point and loY/2 left of it, so it is
                    // centred on the point along its length.
                    Print_Vertical(e, inscript, ix - loY/2, 
                    iy - nLength, loY, cBrush);
                }
            }
        }
    }

    //---------------------------------------------------
    //  Draw a map area
    //---------------------------------------------------
    public static void Page_PrevPrint(PrintPageEventArgs e, 
        double sPixInch, int iScaleMap,
        double[] xCorner, double[] yCorner,
        int ix, int iy, int ixPixel, int iyPixel, int nPage)
    {
        Graphics g = e.Graphics;
        double sMap, sCountr, kMap, k;
        int ixText, iyText;
        double s = 0;
        sMap = 0.01 * iScaleMap;
        int iby, ibx, k1;
        // Only the corner arrays are checked here, since the method reads corners 1 to 4.
        int nSize = 999999;
        doubleArray(xCorner, ref nSize);
        doubleArray(yCorner, ref nSize);
        if (nSize < 5)
        {
            MessageBox.Show("Index array Page_PrevPrint");
            return;
        }
        // s selects the grid step factor. It is 10 for the 1-2-5 scale series and 8 for the
        // 125-250-625 series. Any other scale leaves s at 0, which gives step k = 0, and both tick
        // loops then exit on their first pass.
        switch (iScaleMap)
        {
            case (100):
            case (200):
            case (500):
            case (1000):
            case (2000):
            case (5000):
            case (10000):
            case (20000):
                {
                s = 10;
                break;
            }
        }
        switch (iScaleMap)
        {
            case (125):
            case (250):
            case (625):
            case (1250):
            case (2500):
            case (6250):
            case (12500):
                {
                s = 8;
                break;
            }
        }
        string txt = "";
        txt = "Page  " + string.Format("{0}", nPage);
        Font myFont = new Font("Arial", 12, FontStyle.Regular);
        // The page number and, later, the scale caption are placed at fixed page x positions (370
        // and 350), not relative to ix.
        g.DrawString(txt, myFont, System.Drawing.Brushes.Black, 370, 10);
        //                                Coord.plane
        using (Pen framePen = new System.Drawing.Pen(Color.Black, 2.0F)) g.DrawRectangle(framePen, ix, iy, ixPixel, iyPixel);
        // -------------------------стороны рамки документа --------------------------------
        k1 = 10;
        myFont.Dispose();
        // The 12-point font is swapped for a k1-point one used for all coordinate labels. k1 also
        // sets the label offsets; for example, ix - 5*k1 - k1/2 = ix - 55 leaves room left of the
        // frame for Y values.
        myFont = new Font("Arial", k1, FontStyle.Regular);
        // Corner Y values are placed as follows: corners 1 and 2 at the bottom-left and top-left,
        // corners 3 and 4 at the top-right and bottom-right. Each is raised by k1 so its text sits
        // level with its corner.
        txt = string.Format("{0}", yCorner[1]);
        ixText = ix - 5 * k1 - k1 / 2;  //  views for Y
        iyText = iy + iyPixel - k1;
        g.DrawString(txt, myFont, System.Drawing.Brushes.Black, ixText, iyText);
        txt = string.Format("{0}", yCorner[2]);
        ixText = ix - 5 * k1 - k1 / 2;
        iyText = iy - k1;
        g.DrawString(txt, myFont, System.Drawing.Brushes.Black, ixText, iyText);
        txt = string.Format("{0}", yCorner[3]);
        ixText = ix + ixPixel + k1 / 2;
        iyText = iy - k1;
        g.DrawString(txt, myFont, System.Drawing.Brushes.Black, ixText, iyText);
        txt = string.Format("{0}", yCorner[4]);
        ixText = ix + ixPixel + k1 / 2;
        iyText = iy + iyPixel - k1;
        g.DrawString(txt, myFont, System.Drawing.Brushes.Black, ixText, iyText);
        // Corner X values are written rotated to 270 degrees through RotTextPrevPrint. Corners 1
        // and 4 go below the frame at iy+iyPixel+6*k1, and corners 2 and 3 go at the top edge iy.
        SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
        txt = string.Format("{0}", xCorner[1]);
        ixText = ix + k1 / 4;
        iyText = iy + iyPixel + 6 * k1;
        RotTextPrevPrint(e, txt, ixText, iyText, k1, 270, blackBrush, 0);
        txt = string.Format("{0}", xCorner[2]);
        ixText = ix + k1 / 4; //  for X
        iyText = iy;
        RotTextPrevPrint(e, txt, ixText, iyText, k1, 270, blackBrush, 0);
        txt = string.Format("{0}", xCorner[3]);
        ixText = ix + ixPixel + k1 / 4;
        iyText = iy;
        RotTextPrevPrint(e, txt, ixText, iyText, k1, 270, blackBrush, 0);
        txt = string.Format("{0}", xCorner[4]);
        ixText = ix + ixPixel + k1 / 4;
        iyText = iy + iyPixel + 6 * k1;
        RotTextPrevPrint(e, txt, ixText, iyText, k1, 270, blackBrush, 0);
        // -----------------------along Y ------------------------------------------
        k = s * sMap;
        Pen tickPen = new System.Drawing.Pen(Color.Black, 3.0F);
        // The counter starts at -10000000 and steps by k, so ticks fall on -10000000 + n*k rather
        // than on yCorner[1] itself. The walk takes about (yCorner[1] + 10000000)/k steps before
        // the first tick.
        sCountr = -10000000;
        do
        {
            sCountr = sCountr + k;
            // The loop stops before reaching yCorner[2], so ticks appear only strictly between the
            // bottom value yCorner[1] and the top value yCorner[2]. A step of k <= 0 stops at once
            // instead of looping forever.
            if (k <= 0 || sCountr >= yCorner[2]) break;
            if (sCountr > yCorner[1])
            {
                txt = string.Format("{0}", sCountr);
                kMap = sCountr - yCorner[1];
                // iby is the tick's height above the bottom edge iy+iyPixel. The value is written
                // left of the frame and again right of it, each with a 10-pixel tick pointing
                // inward.
                iby = Convert.ToInt32(10 * kMap / sMap / sPixInch);
                ixText = ix - 5 * k1 - k1 / 2;
                iyText = iy + iyPixel - iby - k1;
                g.DrawString(txt, myFont, System.Drawing.Brushes.Black, ixText, iyText);
                iyText = iy + iyPixel - iby;
                int xLine1 = ix;
                int yLine1 = iyText;
                int xLine2 = ix + 10;
                int yLine2 = yLine1;
                g.DrawLine(tickPen, xLine1, yLine1, xLine2, yLine2);// division small line

                ixText = ix + ixPixel + k1 / 2; // along Y
                iyText = iy + iyPixel - iby - k1;
                g.DrawString(txt, myFont, System.Drawing.Brushes.Black, ixText, iyText);
                xLine1 = ix + ixPixel;
                yLine1 = iy + iyPixel - iby;
                xLine2 = ix + ixPixel - 10;
                // yLine2 equals yLine1 because iyText + k1 = iy + iyPixel - iby, so the right-side
                // tick is horizontal too.
                yLine2 = iyText + k1;
                g.DrawLine(tickPen, xLine1, yLine1, xLine2, yLine2); //division small line
            }
        } while (sCountr < yCorner[2]);
        // -------------------------along X -------------------------------------------
        k = s * sMap;
        // The same walk runs along X between xCorner[1] on the left and xCorner[4] on the right.
        // It writes rotated labels with inward ticks at both the bottom and top edges.
        sCountr = -10000000;
        do
        {
            sCountr = sCountr + k;
            if (k <= 0 || sCountr >= xCorner[4]) break;
            if (sCountr > xCorner[1])
            {
                txt = string.Format("{0}", sCountr);
                kMap = sCountr - xCorner[1];
                ibx = Convert.ToInt32(10 * kMap / sMap / sPixInch);
                ixText = ix + ibx + k1 / 4;
                iyText = iy + iyPixel + 6 * k1;
                RotTextPrevPrint(e, txt, ixText, iyText, k1, 270, blackBrush, 0);

                int xLine1 = ix + ibx;
                int yLine1 = iy + iyPixel;
                int xLine2 = ix + ibx;
                int yLine2 = iy + iyPixel - 10;
                g.DrawLine(tickPen, xLine1, yLine1, xLine2, yLine2);// division small line

                ixText = ix + ibx + k1 / 4;
                iyText = iy;
                RotTextPrevPrint(e, txt, ixText, iyText, k1, 270, blackBrush, 0);
                xLine1 = ix + ibx;
                yLine1 = iy;
                xLine2 = ix + ibx;
                yLine2 = iy + 10;
                g.DrawLine(tickPen, xLine1, yLine1, xLine2, yLine2);//division small line
            }
        } while (sCountr < xCorner[4]);
        //
        txt = "Scale 1 : " + string.Format("{0}", iScaleMap);
        // The scale caption goes back to a 12-point font and sits on the same line as the bottom X
        // labels.
        myFont.Dispose();
        myFont = new Font("Arial", 12, FontStyle.Regular);
        g.DrawString(txt, myFont, System.Drawing.Brushes.Black,
        350, iy + iyPixel + 6 * k1);
        tickPen.Dispose();
        myFont.Dispose();
        blackBrush.Dispose();
    }
    //---------------------------------------------------------------------
    //     Print Table of Actions
    //---------------------------------------------------------------------
    public static void Print_Report(System.Drawing.Printing.PrintPageEventArgs e,
        double sPixInch, int dxSheet, int dySheet, int hText,
        int k, string[] sMess, int kPage, int[] k1, int[] k2, int nIndex,
        int newTable, out int nTable, int iSquare, int iPrecision,
        string[] sNew)
    {
        string sTr = "";
        string sKind = "";
        string sNewAreaNew = "";
        string txtDivision = "";
        string[] sTxt;
        string sMess1 = "";
        int nMake, kTr, indx, kT, kOld3;
        char[] sMas = new char[2];
        sMas[0] = ' ';
        sMas[1] = ',';
        // Every line is split by ShareString with limit 50 and space or comma separators. Its type
        // output means: 0 ends the method, 1 is plain text, 2 is a begin line, 3 is an end line.
        // The fields come back in sTxt from index 1.
        int limit = 50;
        int kRightEnd = 0;
        int kCopyRight = 0;
        int kIndex = 0;
        int nMake0 = 0;
        int k22;
        // nTable starts from newTable and counts each table heading drawn. The final count is
        // returned, so numbering can continue from a previous value.
        nTable = 0;
        int nSize = 999999;
        // sMess and sNew are checked together against k, then k1 and k2 against kPage. A failed
        // check returns before anything is drawn, with nTable left at 0.
        stringArray(sMess, ref nSize);
        stringArray(sNew, ref nSize);
        if (k > nSize)
        {
            MessageBox.Show("Index array Print_Report");
            return;
        }
        nSize = 999999;
        intArray(k1, ref nSize);
        intArray(k2, ref nSize);
        if (kPage > nSize)
        {
            MessageBox.Show("Index array Print_Report");
            return;
        }
        // lineH and lineW are reused further down: lineH becomes the page's first message index,
        // and lineW the running y position, starting at 30.
        int lineH = 1;             // Line length
        int lineW = 30;            // Column length

        // The table fills the middle half of the sheet width: the left edge sits at a quarter
        // (tableW), the width is a half (tableL), and there are four columns of tableD. With
        // dxSheet 800 and sPixInch 1 that gives tableW 200, tableL 400 and tableD 100. tableLh =
        // 1.5*hText is the row advance.
        int tableW = Convert.ToInt32(0.25 * dxSheet / sPixInch);
        int tableL = Convert.ToInt32(0.5 * dxSheet / sPixInch);
        int tableH = Convert.ToInt32(dySheet / sPixInch);
        int tableD = tableL/4;
        int tableLh = hText + hText / 2;
        //                                 Limits of the table
        int xLimit1 = 0;
        int yLimit1 = 0;
        int xLimit2 = 0;
        int yLimit2 = 0;

        nTable = newTable;
        SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
        Pen blackPen = new Pen(System.Drawing.Color.Black);
        blackPen.Width = 1.0F;
        // k1[nIndex]..k2[nIndex] is this page's slice of sMess, and kT is its last index.
        lineH = k1[nIndex];
        kT = k2[nIndex];
        e.Graphics.DrawString("Table of Actions",
               new Font("Bold", (hText + hText / 2)),
               blackBrush, (tableW+tableL/3-10), lineW); 
        lineW = lineW + tableLh;
        // Each outer pass draws at most one table starting from kTr, then resumes after the last
        // consumed line (kIndex). The number of passes is capped by k, and a start equal to kT
        // ends the loop.
        kTr = lineH;
        for (int i = 1; i <= k; i++)
        {
            if (kTr == kT) break;
            sMess1 = "";
            for (int j = kTr; j <= kT; j++)
            {
                kIndex = j;
                txtDivision = sMess[j];
                ShareString(txtDivision, limit, sMas, out nMake, out sTxt);
                // A type 0 line ends the whole method, leaving the rest of the page undrawn and
                // nTable as counted so far.
                if (nMake == 0) return;
                //                          nMake = 1 - simple text
                //                          nMake = 2 - beginning
                //                          nMake = 3 - end
                if (nMake == 1) continue;
                if (nMake == 2)
                {
                    // The begin line's code in sTxt[1] names the table. Codes 210 to 290 in tens
                    // mean Division, and 10, 310, 320 and 410 mean Merge; either one increments
                    // nTable. Any other code keeps the previous heading, and a non-numeric field
                    // throws FormatException. The table's rows start after this line.
                    nMake0 = Convert.ToInt32(sTxt[1]);
                    switch (nMake0)      // for Make
                    {
                        case (210):
                        case (220):
                        case (230):
                        case (240):
                        case (250):
                        case (260):
                        case (270):
                        case (280):
                        case (290):
                            {  //  for Division
                            nTable = nTable + 1;
                            sMess1 = string.Format("{0}", nTable) + ". Division";
                            break;
                        }
                    }
                    switch (nMake0)      // for Make
                    {
                        case (10):
                        case (310):
                        case (320):
                        case (410):
                            {  //  for Merger
                            nTable = nTable + 1;
                            sMess1 = string.Format("{0}", nTable) + ". Merge";
                            break;
                        } 
                    }

                    kRightEnd = kIndex;
                }
                if (nMake == 3)
                  {
                    // This is reached only when no begin line came first in this pass. It scans
                    // back from kIndex-1 toward 1 for the nearest begin line to name the table,
                    // possibly on an earlier page. kRightEnd = kIndex-1 makes the end line itself
                    // the first row collected.
                    kOld3 = kIndex;
                    for (int iOld = 1; iOld < kIndex; iOld++)
                    {
                        kOld3 = kOld3 - 1;
                        txtDivision = sMess[kOld3];
                        ShareString(txtDivision, limit, sMas, out indx, out sTxt);
                        if (indx == 0) return;
                        if (indx == 2)
                        {
                            nMake0 = Convert.ToInt32(sTxt[1]);
                            switch (nMake0)      // for Make
                            {
                                case (210):
                                case (220):
                                case (230):
                                case (240):
                                case (250):
                                case (260):
                                case (270):
                                case (280):
                                case (290):
                                    {  //  for Division
                                    nTable = nTable + 1;
                                    sMess1 = string.Format("{0}", nTable) + ". Division";
                                    break;
                                }
                            }
                            switch (nMake0)      // for Make
                            {
                                case (10):
                                case (310):
                                case (320):
                                case (410):
                                    {  //  for Merger
                                    nTable = nTable + 1;
                                    sMess1 = string.Format("{0}", nTable) + ". Merge";
                                    break;
                                }
                            }
                            kRightEnd = kIndex - 1;
                            break;
                        }
                    }
                }
                //                            ------------------- table -------------------
                //                                          divisions, mergings
                //                             
                lineW = lineW + tableLh;
                e.Graphics.DrawString(sMess1, new Font("Bold", (hText)), 
                     blackBrush, (tableW + tableL / 2 - 40), lineW);

                lineW = lineW + 2 * hText;
                e.Graphics.DrawLine(blackPen, tableW, lineW, tableW + tableL, lineW);
                xLimit1 = tableW;
                yLimit1 = lineW;
                //                                position "Area"
                lineW = lineW + hText / 2;
                e.Graphics.DrawString("Area,", new Font("Bold", (hText)),
                    blackBrush, (tableW + 30), lineW);
                e.Graphics.DrawString("Name of Parcel", new Font("Bold", (hText)),
                    blackBrush, (tableW + 2 * tableD), lineW);
                
                lineW = lineW + hText + hText / 2;
                e.Graphics.DrawLine(blackPen, tableW + tableD, lineW, tableW + tableL, lineW);
                
                xLimit2 = tableW + 2*tableD;
                yLimit2 = lineW;
                lineW = lineW + hText / 2;
                string
                sSq = "";
                // iSquare 1 to 4 selects the area unit printed under "Area,". Any other value
                // prints an empty unit.
                if (iSquare == 1) sSq = "sq.m";
                if (iSquare == 2) sSq = "hectare";
                if (iSquare == 3) sSq = "acre";
                if (iSquare == 4) sSq = "dunam";
                e.Graphics.DrawString(sSq, new Font("Bold", (hText)),
                    blackBrush, (tableW + 30), lineW);
                e.Graphics.DrawString("Final", new Font("Bold", (hText)),
                    blackBrush, (tableW + tableD + 20), lineW);
                e.Graphics.DrawString("Temporary", new Font("Bold", (hText)),
                    blackBrush, (tableW + 2*tableD + 10), lineW);

                lineW = lineW + hText + hText / 2;
                e.Graphics.DrawLine(blackPen, tableW, lineW, tableW + tableL, lineW);
                // New area
                kCopyRight = 999;
                k22 = 0;
                do
                {
                    kRightEnd = kRightEnd + 1;
                    txtDivision = sMess[kRightEnd];
                    ShareString(txtDivision, limit, sMas, out indx, out sTxt);
                    if (indx == 0) return;
                    if (indx == 1)
                    {
                        kCopyRight = 0;
                        break;
                    }
                    k22 = k22 + 1;
                    sNew[k22] = txtDivision;
                } while (kCopyRight != 0);
                // kIndex moves to the plain line that stopped the collection, so the next pass
                // starts after it.
                kIndex = kRightEnd;
                // sNew[1] supplies the summary row: sTxt[1] is its area value and sTxt[3] the text
                // for the first column. Rows 2..k22 are drawn above it.
                ShareString(sNew[1], limit, sMas, out indx, out sTxt);
                if (indx == 0) return;
                sTr = sTxt[1];      // final
                sKind = sTxt[3];    // type of map - old, new M,new T

                for (int i22 = 2; i22 <= k22; i22++)
                {
                    ShareString(sNew[i22], limit, sMas, out indx, out sTxt);
                    if (indx == 0) return;
                    e.Graphics.DrawString(sTxt[3], new Font("Bold", (hText)),
                      blackBrush, (tableW + 10), lineW);
                    sNewAreaNew = sTxt[1];
                    // A value starting with 'F' goes to the Final column, and one starting with
                    // 'T' or a digit goes to Temporary. Any other first character is not drawn,
                    // and an empty field throws IndexOutOfRangeException at [0].
                    if (sNewAreaNew[0] == 'F')
                    {
                        e.Graphics.DrawString(sNewAreaNew, new Font("Bold", (hText)),
                          blackBrush, (tableW + tableD + 10), lineW);
                    }
                    if (sNewAreaNew[0] == 'T' || (Char.IsDigit(sNewAreaNew[0])))
                    {
                        e.Graphics.DrawString(sNewAreaNew, new Font("Bold", (hText)),
                          blackBrush, (tableW + 2*tableD + 10), lineW);
                    }
                    lineW = lineW + hText + hText / 2;
                }
                // The summary row follows a rule and uses the same first-character rule, with an
                // inset of 20 instead of 10.
                e.Graphics.DrawLine(blackPen, tableW, lineW, tableW + tableL, lineW);
                e.Graphics.DrawString(sKind, new Font("Bold", (hText)),
                  blackBrush, (tableW + 10), lineW);

                if (sTr[0] == 'F')
                {
                    e.Graphics.DrawString(sTr, new Font("Bold", (hText)),  
                      blackBrush, (tableW + tableD + 20), lineW);
                }
                if (sTr[0] == 'T' || Char.IsDigit(sTr[0]))
                {
                    e.Graphics.DrawString(sTr, new Font("Bold", (hText)),
                      blackBrush, (tableW + 2*tableD + 20), lineW);
                }

                lineW = lineW + hText + hText / 2;
                e.Graphics.DrawLine(blackPen, tableW, lineW, tableW + tableL, lineW);
                // Vertical lines close the table. The left edge, first divider and right edge run
                // from yLimit1; the dividers at 2*tableD and 3*tableD run only from yLimit2, under
                // the merged header.
                e.Graphics.DrawLine(blackPen, xLimit1, yLimit1, xLimit1, lineW);
                e.Graphics.DrawLine(blackPen, xLimit1 + tableD, yLimit1, xLimit1 + tableD, lineW);
                e.Graphics.DrawLine(blackPen, xLimit1 + tableL, yLimit1, xLimit1 + tableL, lineW);
                e.Graphics.DrawLine(blackPen, xLimit2, yLimit2, xLimit2, lineW);
                e.Graphics.DrawLine(blackPen, xLimit2 + tableD, yLimit2, xLimit2 + tableD, lineW);
                // Only one table is drawn per outer pass. The break leaves the inner loop so kTr
                // can advance past the lines it used.
                break;
            }
            kTr = kIndex + 1;
        }
    }
    //-------------------------------------------------------------------
    //      Table of areas
    //------------------------------------------------------------------
    public static void Print_Area(PrintPageEventArgs e,
        double sPixInch, int dxSheet, int dySheet, int hText,
        int k, string[] sMess, int kPage, int[] k1, int[] k2, int nIndex,
        int iSquare, int iPrecision, int iToler, char[] sFormula)
    {
        string[] sTxt;
        string txtIn = "";
        char[] sMas = new char[2];
        sMas[0] = ' ';
        sMas[1] = ',';
        int limit = 50;

        // sSquare and sTemp add up the calculated and legal areas of every data line up to the end
        // of the last page (k2[kPage]). This lets the last page print grand totals, while each
        // page's rows cover only its own slice.
        double sCalc, sLegal, sDifferen, sTemp, sSquare;
        sCalc = 0;
        sLegal = 0;
        sDifferen = 0;
        sTemp = 0;
        sSquare = 0;
        int kIndex = 0;
        int k22;
        int nSize = 999999;
        stringArray(sMess, ref nSize);
        if (k > nSize)
        {
            MessageBox.Show("Index array Print_Report");
            return;
        }
        nSize = 999999;
        intArray(k1, ref nSize);
        intArray(k2, ref nSize);
        if (kPage > nSize)
        {
            MessageBox.Show("Index array Print_Report");
            return;
        }
        // The table is five equal columns across 80% of the sheet width, starting at 10%: name,
        // calculated, legal, difference, tolerance. With dxSheet 1000 and sPixInch 1 this gives
        // tableLeft 100, tableW 800 and tableD 160.
        int tableW = Convert.ToInt32(0.8 * dxSheet / sPixInch);
        int tableLeft = Convert.ToInt32(0.1 * dxSheet / sPixInch);
        int lineW = 30;            // Column length
        int tableH = Convert.ToInt32(dySheet / sPixInch);
        int tableD = tableW/5;
        int tableLh = hText + hText / 2;
        //                               Limits of the table
        int xLimit1 = 0;
        int yLimit1 = 0;
        int xLimit2 = 0;
        int yLimit2 = 0;
        //                               find sSquare
        k22 = 1;
        int kPageEnd = k2[kPage];
        // i22 takes its start from k22 = 1 once. After that k22 is reused as ShareString's type
        // output, which changes neither the counter nor the bound.
        for (int i22 = k22; i22 <= kPageEnd; i22++)
        {
            txtIn = sMess[i22];
            ShareString(txtIn, limit, sMas, out k22, out sTxt);
            if (k22 == 0) return;
            if (k22 != 1 && k22 != 2)
            {
                sCalc = Convert.ToDouble(sTxt[2]);
                sLegal = Convert.ToDouble(sTxt[3]);
                sSquare = sSquare + sCalc;
                sTemp = sTemp + sLegal;
            }
        }
        SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
        Pen blackPen = new Pen(System.Drawing.Color.Black);
        blackPen.Width = 1.0F;
        // From here on k22 and kPageEnd bound only this page's slice, k1[nIndex]..k2[nIndex].
        k22 = k1[nIndex];
        kPageEnd = k2[nIndex];
        // nIndex 1 prints the plain title and later pages the continuation title. An nIndex below
        // 1 prints no title.
        if (nIndex == 1)
        {
            e.Graphics.DrawString("Table of Areas", new Font("Bold", (hText + hText / 2)),
               blackBrush, (tableLeft + tableW / 3), lineW);
        }
        if (nIndex > 1)
        {
            e.Graphics.DrawString("Table of Areas(continuation)", new Font("Bold", (hText + hText / 2)),
               blackBrush, (tableLeft + tableW / 3), lineW);
        }
        lineW = lineW + 2 * tableLh;
        // xLimit1 holds the y of the table's top rule despite its name. Later xLimit2 holds the
        // bottom y, while yLimit2 and xLimit3 both hold the left x.
        xLimit1 = lineW;
        e.Graphics.DrawLine(blackPen, tableLeft, lineW, tableLeft + tableW, lineW);
        lineW = lineW + hText / 2;
        e.Graphics.DrawString("Name of", new Font("Bold", (hText)),
            blackBrush, (tableLeft+tableD/4), lineW);
        if (iSquare == 1)
        {
            e.Graphics.DrawString("Area, sq.m", new Font("Bold", (hText)),
                blackBrush, (tableLeft+2*tableD+tableD/4), lineW);
        }
        if (iSquare == 2)
        {
            e.Graphics.DrawString("Area, hectare", new Font("Bold", (hText)),
                blackBrush, (tableLeft + 2 * tableD + tableD / 4), lineW);
        }
        if (iSquare == 3)
        {
            e.Graphics.DrawString("Area, acre", new Font("Bold", (hText)),
                blackBrush, (tableLeft + 2 * tableD + tableD / 4), lineW);
        }
        if (iSquare == 4)
        {
            e.Graphics.DrawString("Area, dunam", new Font("Bold", (hText)),
                blackBrush, (tableLeft + 2 * tableD + tableD / 4), lineW);
        }
        lineW = lineW + tableLh;
        // yLimit1 is the y of the rule under the "Area" header, where the inner dividers start.
        // That header spans the Calculated through Tolerance columns.
        yLimit1 = lineW;
        e.Graphics.DrawLine(blackPen, tableLeft + tableD, lineW, tableLeft + tableW, lineW);
        lineW = lineW + hText / 2;

        e.Graphics.DrawString("Parcel", new Font("Bold", (hText)),
            blackBrush, (tableLeft + tableD/4), lineW);
        e.Graphics.DrawString("Calculated", new Font("Bold", (hText)),
            blackBrush, (tableLeft + tableD + tableD/4), lineW);
        e.Graphics.DrawString("Legal", new Font("Bold", hText),
            blackBrush, (tableLeft + 2 * tableD + tableD/4), lineW);
        
        e.Graphics.DrawString("Difference", new Font("Bold", (hText)),
            blackBrush, (tableLeft + 3 * tableD + tableD/4), lineW);
        e.Graphics.DrawString("Tolerance", new Font("Bold", (hText)), 
            blackBrush, (tableLeft + 4*tableD + tableD / 4), lineW);

        lineW = lineW + tableLh;

        e.Graphics.DrawLine(blackPen, tableLeft, lineW, tableLeft + tableW, lineW);
        lineW = lineW + hText / 2;

        for (int i22 = k22; i22 <= kPageEnd; i22++)
        {
            txtIn = sMess[i22];
            ShareString(txtIn, limit, sMas, out kIndex, out sTxt);
            if (kIndex == 0) return;
            if (kIndex != 1 && kIndex != 2)
            {
                e.Graphics.DrawString(sTxt[1], new Font("Bold", (hText)),
                    blackBrush, (tableLeft+tableD/4), lineW);
                e.Graphics.DrawString(sTxt[2], new Font("Bold", (hText)),
                    blackBrush, (tableLeft+tableD + tableD/4), lineW);
                e.Graphics.DrawString(sTxt[3], new Font("Bold", (hText)),
                    blackBrush, (tableLeft+2*tableD + tableD/4), lineW);

                sCalc = Convert.ToDouble(sTxt[2]);
                sLegal = Convert.ToDouble(sTxt[3]);
                // The difference is legal minus calculated: calculated 1000.0 and legal 1002.5
                // give 2.5, which Precision_Set then formats according to iPrecision.
                sDifferen = sLegal - sCalc;
                string sTemp2;
                double dParam;
                Precision_Set(iPrecision, sDifferen, out sTemp2, out dParam);
                e.Graphics.DrawString(sTemp2, new Font("Bold", (hText)),
                   blackBrush, (tableLeft+3*tableD + tableD/4), lineW);
                // The tolerance column is filled only when iToler is positive. Its value comes
                // from TolerFormula, given sFormula by ref and the row's calculated area.
                if (iToler > 0)
                {
                    double sToleran;
                    TolerFormula(ref sFormula, sCalc, out sToleran);
                    Precision_Set(iPrecision, sToleran, out sTemp2, out dParam);
                    e.Graphics.DrawString(sTemp2, new Font("Bold", (hText)),
                       blackBrush, (tableLeft + 4*tableD + tableD / 4), lineW);
                }
                lineW = lineW + tableLh;
            }
        }
        e.Graphics.DrawLine(blackPen, tableLeft, lineW, tableLeft + tableW, lineW);
        xLimit2 = lineW;
        yLimit2 = tableLeft;
        int xLimit3 = tableLeft;
        // These full-height verticals start at the top rule: the left edge, the first divider and
        // the right edge.
        e.Graphics.DrawLine(blackPen, yLimit2, xLimit1, xLimit3, xLimit2);
        e.Graphics.DrawLine(blackPen, yLimit2 + tableD, xLimit1, xLimit3 + tableD, xLimit2);
        e.Graphics.DrawLine(blackPen, yLimit2 + tableW, xLimit1, xLimit3 + tableW, xLimit2);
        // The remaining dividers start lower, at yLimit1, so the "Area" header stays merged across
        // four columns. The tableD divider is drawn a second time over itself.
        xLimit1 = yLimit1;
        e.Graphics.DrawLine(blackPen, yLimit2 + tableD, xLimit1, xLimit3 + tableD, xLimit2);
        e.Graphics.DrawLine(blackPen, yLimit2 + 2*tableD, xLimit1, xLimit3 + 2*tableD, xLimit2);
        e.Graphics.DrawLine(blackPen, yLimit2 + 3*tableD, xLimit1, xLimit3 + 3*tableD, xLimit2);
        e.Graphics.DrawLine(blackPen, yLimit2 + 4*tableD, xLimit1, xLimit3 + 4*tableD, xLimit2);

        // Only the last page (nIndex == kPage) prints the totals. They go on a row below the
        // bottom rule, under the Calculated and Legal columns.
        if (nIndex == kPage)
        {
            string sTemp2;
            double dParam;
            Precision_Set(iPrecision, sSquare, out sTemp2, out dParam);
            lineW = lineW + tableLh;
            e.Graphics.DrawString(sTemp2, new Font("Bold", (hText)),
               blackBrush, (tableLeft + tableD + tableD/4), lineW);

            Precision_Set(iPrecision, sTemp, out sTemp2, out dParam);
            e.Graphics.DrawString(sTemp2, new Font("Bold", (hText)),
               blackBrush, (tableLeft + 2*tableD + tableD/4), lineW);
        }
    }
}
}
