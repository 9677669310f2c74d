/*
 * Static helpers for a survey plotting window. They list drives, split text lines into tokens, fit
 * a geodesic extent into a window, and convert points between geodesic and pixel coordinates. They
 * also draw rotated text and arrows, turn radians into whole degrees, and fill the description,
 * colour and legend-layout tables for point, line and polygon symbols. CoorWin has to run before
 * XYtoWIN and WindowToGeo, because its scale and origin outputs are their inputs. The Describe*
 * methods return the highest filled index, which is the inclusive upper bound that the Coord*
 * layout loops use. On bad input, most methods show a MessageBox and return default outputs
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        // ***************************************************
        // List of drives
        // ***************************************************     
        public static void DriveList(out int kDrive, out string[] sDrive)
        {
            // kDrive counts the accepted drives, and each drive is stored at index kDrive. So
            // sDrive[0] stays "" and sDrive[1..kDrive] hold the drive names.
            kDrive = 0;
            DriveInfo[] allDrives;
            // Ten empty slots mean unused entries read as "" rather than null. The array grows
            // only when the tenth accepted drive arrives.
            sDrive = new string[10] { "", "", "", "", "", "", "", "", "", "" };
            allDrives = DriveInfo.GetDrives();
            foreach (DriveInfo d in allDrives)
            {
                // Drives whose name starts with A or B are skipped, and so are drives that are not
                // ready. The name test comes first in the && chain, so IsReady is never queried
                // for those letters.
                if (d.Name[0] != 'A' && d.Name[0] != 'a' && d.Name[0] != 'B' && d.Name[0] != 'b' && d.IsReady == true)
                {
                    if (d.DriveType != DriveType.CDRom)
                    {
                        kDrive = kDrive + 1;
                        // The array is resized to kDrive + 1 so that index kDrive exists. For
                        // example, with 10 slots the tenth drive resizes it to 11.
                        if (kDrive >= sDrive.Length) Array.Resize(ref sDrive, kDrive + 1);
                        sDrive[kDrive] = d.Name;
                    }
                }
            }
        } // end of "DriveList"

        // ***************************************************
        // Splitting a string
        // ***************************************************
        public static void ShareString(string sLine, int kPart, char[] seps, out int k, out string[] sPart)
        {
            // kPart is only the starting capacity of sPart. Tokens are stored from index 1 upward
            // and k returns the number found, so sPart[0] stays null.
            k = 0;
            sPart = new string[kPart];
            // When kPart is below 1, the caller gets k = 0 and an empty sPart after the message.
            if (kPart < 1) { MessageBox.Show("Index array ShareString"); return; }
            string[] inPart = new string[kPart];
            sLine = sLine.Trim();
            // Split keeps an empty string between adjacent separators. For example, "12 ,, 5"
            // split on ' ' and ',' gives "12", "", "", "", "5", and the loop below reduces this to
            // k = 2, sPart[1] = "12", sPart[2] = "5".
            inPart = sLine.Split(seps);
            int nLeng;
            foreach (string s in inPart)
            {
                nLeng = s.Length;
                // Only non-empty tokens are kept, so runs of separators act as one separator.
                if (nLeng != 0 && s != "")
                {
                    k = k + 1;
                    // The array grows to k + 1 so that index k fits. With kPart = 3, the third
                    // token forces a resize to 4.
                    if (k >= sPart.Length) Array.Resize(ref sPart, k + 1);
                    sPart[k] = s;
                }
            }
        } // end of "ShareString"

        // ***************************************************
        // Calculation scale and coordinates
        // ***************************************************
        public static void CoorWin(double x1, double y1, double x2, double y2,
                                   int iWidth, int iHeight,
                                   out double scaleToWin, out double scaleToGeo,
                                   out double xBegX, out double yBegY, out double xEndX, out double yEndY,
                                   out int xBegWin, out int yBegWin, out int xEndWin, out int yEndWin, out int iCond)
        {
            // The working field is 80% of the given window size. Margins are then taken from that
            // field, and one common scale is chosen so the whole extent fits on both axes.
            int iW, iH, xMarg, yMarg, xWin0, yWin0;
            double scaleWin1 = 0.0;
            double scaleWin2 = 0.0;

            scaleToWin = 0.0;
            scaleToGeo = 0.0;
            xBegX = yBegY = xEndX = yEndY = 0.0;
            xBegWin = yBegWin = 0;
            xEndWin = yEndWin = 0;
            // iCond stays 0 on success. It is -99 when any corner is NaN, and in that case all
            // other outputs stay 0.
            iCond = 0;

            if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
            {
                MessageBox.Show("CoorWin-Problem of data");
                iCond = -99;
                return;
            }

            // Transfer of the initial data
            xBegX = x1; yBegY = y1; xEndX = x2; yEndY = y2;

            // Size of working field (pixels)
            iW = Convert.ToInt32(0.8 * iWidth);
            // For example, iWidth = 1000 and iHeight = 500 give iW = 800 and iH = 400.
            iH = Convert.ToInt32(0.8 * iHeight);

            // The margins are 7% of the working width and 7.5% of the working height. The example
            // gives xMarg = 56 and yMarg = 30.
            xMarg = Convert.ToInt32(0.07 * iW);
            yMarg = Convert.ToInt32(0.075 * iH);

            // Work size (scale to window)
            scaleWin1 = iW / (x2 - x1);
            // This is pixels per geodesic unit on each axis, and x2 must exceed x1 and y2 exceed
            // y1. With x from 0 to 200 and y from 0 to 50, scaleWin1 = 4 and scaleWin2 = 8.
            scaleWin2 = iH / (y2 - y1);
            // The smaller scale is kept so that the longer side fits and both axes share one
            // scale. In the example, scaleToWin = 4.
            if (scaleWin1 >= scaleWin2) { scaleToWin = scaleWin2; }
            if (scaleWin2 > scaleWin1) { scaleToWin = scaleWin1; }

            // These are the right edge and bottom of the scaled extent, measured from the margins.
            // The example gives xWin0 = 56 + 800 = 856 and yWin0 = 30 + 200 = 230.
            xWin0 = Convert.ToInt32(xMarg + scaleToWin * (x2 - x1));
            yWin0 = Convert.ToInt32(yMarg + scaleToWin * (y2 - y1));

            // Work size (scale to geometry)
            scaleWin1 = (x2 - x1) / (xWin0 - xMarg);
            // This is the inverse scale, in geodesic units per pixel, computed from the rounded
            // pixel extents so that it matches what was drawn. The example gives 200/800 and
            // 50/200, both 0.25.
            scaleWin2 = (y2 - y1) / (yWin0 - yMarg);
            if (scaleWin1 >= scaleWin2) { scaleToGeo = scaleWin2; }
            if (scaleWin2 > scaleWin1) { scaleToGeo = scaleWin1; }

            // Coordinates of angles of a window (pixels)
            xBegWin = xMarg + Convert.ToInt32((iW - (x2 - x1) * scaleToWin) / 2);
            // (xBegWin, yBegWin) is the pixel for the geodesic corner (x1, y1), and the axis with
            // spare room is centred in it. The example gives xBegWin = 56 + 0 = 56 and yBegWin =
            // 30 + 400 - 100 = 330.
            yBegWin = yMarg + iH - Convert.ToInt32((iH - (y2 - y1) * scaleToWin) / 2);
            xEndWin = xWin0;
            // xEndWin is the left margin plus the scaled width, and yEndWin is the top margin,
            // because window y grows downward.
            yEndWin = yMarg;
        }  // end of "CoorWin"

        // ************************************************************************
        // Transfer from geodesic system of coordinates to window's system of coordinates
        // ************************************************************************
        public static void XYtoWIN(double xCur, double yCur, double scaleToWin,
                                   double xBegX, double yBegY, int xBegWin, int yBegWin,
                                   out int xWin, out int yWin)
        {
            // When either coordinate is NaN, both outputs remain 0.
            xWin = yWin = 0;

            if (double.IsNaN(xCur) || double.IsNaN(yCur)) { MessageBox.Show("Problem of data"); return; }

            // The offset from the origin corner is scaled into pixels. Window y grows downward
            // while geodesic y grows upward, so the y offset is subtracted. Using the CoorWin
            // example, point (100, 25) maps to (56 + 400, 330 - 100) = (456, 230).
            xWin = Convert.ToInt32(xBegWin + (xCur - xBegX) * scaleToWin);
            yWin = Convert.ToInt32(yBegWin - (yCur - yBegY) * scaleToWin);

        } // end of "XYtoWIN"

        // ************************************************************************
        // Transfer from window's system of coordinates to geodesic system of coordinates
        // ************************************************************************
        public static void WindowToGeo(int xWin, int yWin,
                                   double scaleToGeo,
                                   double xBegX, double yBegY, int xBegWin, int yBegWin,
                                   out double xCur, out double yCur)
        {
            // Only scaleToGeo is checked for NaN, since the pixel inputs are integers.
            xCur = yCur = 0.0;

            if (double.IsNaN(scaleToGeo)) { MessageBox.Show("Problem of data"); return; }

            // This is the inverse of XYtoWIN and uses scaleToGeo. Pixel (456, 230) gives x = 0 +
            // 400 * 0.25 = 100 and y = 0 + (330 - 230) * 0.25 = 25.
            xCur = xBegX + (xWin - xBegWin) * scaleToGeo;
            yCur = yBegY + (yBegWin - yWin) * scaleToGeo;

        } // end of "WindowToGeo"       

        // ***************************************************
        // Text along a certain line
        // ***************************************************
        public static void ContourText(PaintEventArgs e, string tText, int x, int y,
                                       int hText, int angle, SolidBrush iColor,
                                       int iParam, int iFont)
        {
            // The text is drawn at (x, y), rotated by angle degrees. A white band is drawn under
            // it first, along the same direction.
            double aRad = 0.0;
            double pi = 3.1415926;
            int xa, ya, xb, yb;

            Graphics g = e.Graphics;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            Font fontText = new Font("Verdana", hText, FontStyle.Bold);
            Font fontText2 = new Font("Arial", hText, FontStyle.Regular);
            Point radp = new Point();
            radp.X = x; radp.Y = y;
            aRad = angle * pi / 180.0;
            // The band's half-length assumes each character is about hText pixels wide. For "abcd"
            // with hText = 10 at angle 0, the band runs from x - 20 to x + 20.
            xa = x - Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(aRad));
            ya = y - Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(aRad));
            xb = x + Convert.ToInt32(0.5 * tText.Length * hText * Math.Cos(aRad));
            yb = y + Convert.ToInt32(0.5 * tText.Length * hText * Math.Sin(aRad));
            Point pointA = new Point(xa, ya);
            Point pointB = new Point(xb, yb);
            Pen x1 = new Pen(Brushes.White);
            // Integer division applies here, so hText = 5 gives a 2-pixel-wide band.
            x1.Width = hText / 2;
            // The band is drawn before the transform is changed, so its end points are in
            // untransformed window coordinates. Cos and sin of the same angle give it the same
            // clockwise-on-screen direction as the rotated text.
            g.DrawLine(x1, pointA, pointB);

            // Translating and then rotating makes the origin (0, 0) of the DrawString calls land
            // at (x, y), with the text turned about that point.
            g.TranslateTransform(radp.X, radp.Y);
            g.RotateTransform(angle);
            // iParam 0 starts the text at the point and iParam 1 centres it there. Any value of 2
            // or more draws only the band. The text is always centred vertically on the point.
            if (iParam < 2)
            {
                StringFormat tx = new StringFormat(StringFormatFlags.NoClip);
                if (iParam == 0) tx.Alignment = StringAlignment.Near;
                if (iParam == 1) tx.Alignment = StringAlignment.Center;
                tx.LineAlignment = StringAlignment.Center;

                // iFont 1 selects bold Verdana and iFont 2 selects regular Arial. Any other value
                // draws no text.
                if (iFont == 1) g.DrawString(tText, fontText, iColor, 0.0f, 0.0f, tx);
                if (iFont == 2) g.DrawString(tText, fontText2, iColor, 0.0f, 0.0f, tx);
                tx.Dispose();
            }
            // The rotation and the translation are undone in reverse order, which restores the
            // caller's transform exactly. Drawing after this call is therefore not rotated.
            g.RotateTransform(-angle);
            g.TranslateTransform(-radp.X, -radp.Y);
            fontText.Dispose();
            fontText2.Dispose();
            x1.Dispose();

        } // end of "ContourText            

        // ***************************************************
        // Angle's translation from radians into "grad-min"
        // ***************************************************
        public static int RadGrad(double rdn)
        {
            // The angle is converted to arc minutes and rounded to whole minutes. Integer division
            // by 60 then leaves whole degrees, truncated toward zero with the sign reapplied.
            int val, val1;
            double p, minute, ost;
            int RadGrad = 0;

            // NaN input returns 0.
            if (double.IsNaN(rdn)) { MessageBox.Show("Data's problem RadGrad"); return RadGrad; }

            p = 3.1415926;
            val = 1;
            if (rdn < 0) val = -1;

            // 10800 is the number of arc minutes in 180 degrees. For example, rdn = 0.5 gives
            // about 1718.87 minutes.
            minute = Math.Abs(rdn) * 10800.0 / p;
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
            // neighbour. So 1718.87 becomes 1719.
            val1 = Convert.ToInt32(minute);
            ost = minute - val1 * 1.0;
            if (ost > 0.5) val1++;

            // In the example, 1719 / 60 = 28. For rdn = -0.5, -1 * 1719 / 60 gives -28, because
            // integer division truncates toward zero.
            RadGrad = val * val1 / 60;

            return RadGrad;
        } // end of "RadGrad"       

        /// <summary>
        /// Both arrays need at least 16 elements, and indexes 0 to 15 are filled with a new brush
        /// and pen of the same colour. Entries 1 to 15 use the colours that SelectColour names for
        /// those numbers.
        /// </summary>
        public static void SetColour(SolidBrush[] brColor, Pen[] pnColor)
        {

            brColor[0] = new SolidBrush(Color.Black);
            pnColor[0] = new Pen(Color.Black);

            brColor[1] = new SolidBrush(Color.Black);
            pnColor[1] = new Pen(Color.Black);

            brColor[2] = new SolidBrush(Color.Red);
            pnColor[2] = new Pen(Color.Red);

            brColor[3] = new SolidBrush(Color.Green);
            pnColor[3] = new Pen(Color.Green);

            brColor[4] = new SolidBrush(Color.Blue);
            pnColor[4] = new Pen(Color.Blue);

            brColor[5] = new SolidBrush(Color.Magenta);
            pnColor[5] = new Pen(Color.Magenta);

            brColor[6] = new SolidBrush(Color.Cyan);
            pnColor[6] = new Pen(Color.Cyan);

            brColor[7] = new SolidBrush(Color.Yellow);
            pnColor[7] = new Pen(Color.Yellow);

            brColor[8] = new SolidBrush(Color.Brown);
            pnColor[8] = new Pen(Color.Brown);

            brColor[9] = new SolidBrush(Color.Gray);
            pnColor[9] = new Pen(Color.Gray);

            brColor[10] = new SolidBrush(Color.Orange);
            pnColor[10] = new Pen(Color.Orange);

            brColor[11] = new SolidBrush(Color.Pink);
            pnColor[11] = new Pen(Color.Pink);

            brColor[12] = new SolidBrush(Color.Sienna);
            pnColor[12] = new Pen(Color.Sienna);

            brColor[13] = new SolidBrush(Color.Violet);
            pnColor[13] = new Pen(Color.Violet);

            brColor[14] = new SolidBrush(Color.Gold);
            pnColor[14] = new Pen(Color.Gold);

            brColor[15] = new SolidBrush(Color.Olive);
            pnColor[15] = new Pen(Color.Olive);

        }       // End of "SetColour"

        // ***************************************************
        // Setting of characters for available point Symbols
        // ***************************************************
        public static void DescribePnt(out int kSymbPnt, string[] sSymb)
        {
            // n ends up as the array length, capped at 999999. The array needs at least 38
            // elements for indexes 0 to 37, and a shorter one leaves kSymbPnt = 0 and the array
            // untouched.
            kSymbPnt = 0;
            int n = 999999;
            stringArray(sSymb, ref n);
            if (n <= 37) { MessageBox.Show("Index array DescribePnt"); return; }

            sSymb[0] = "Point with indefinite codes (0)";
            sSymb[1] = "Point of old border parcel";
            sSymb[2] = "Point of new border parcel";
            sSymb[3] = "High precision of geodesy basis point";
            sSymb[4] = "Middle precision of geodesy basis points";
            sSymb[5] = "Other geodesy basis points";
            sSymb[6] = "Benchmark";
            sSymb[7] = "Different surveing points";
            sSymb[8] = "Altitude of building entrance";
            sSymb[9] = "Water-distribution altitude";
            sSymb[10] = "Water-delivery or water-tower tap";
            sSymb[11] = "Anti-fire tap";
            sSymb[12] = "Output air point";
            sSymb[13] = "Water pourng out point";
            sSymb[14] = "Water-supply counting";
            sSymb[15] = "Sewer well";
            sSymb[16] = "Down pour sewerage tap";
            sSymb[17] = "Water receiving tap";
            sSymb[18] = "Electric pole low tension";
            sSymb[19] = "Electric pole low tension";
            sSymb[20] = "Electric pole high tension";
            sSymb[21] = "Electric pole high tension";
            sSymb[22] = "Electric-delivery tap";
            sSymb[23] = "Lighting pole";
            sSymb[24] = "Tap of earthing of tension";
            sSymb[25] = "Light signal";
            sSymb[26] = "Road sign";
            sSymb[27] = "Deciduous tree";
            sSymb[28] = "Coniferous tree";
            sSymb[29] = "Bush";
            sSymb[30] = "Your description";
            sSymb[31] = "Your description";
            sSymb[32] = "Your description";
            sSymb[33] = "Your description";
            sSymb[34] = "Your description";
            sSymb[35] = "Your description";
            sSymb[36] = "Your description";
            sSymb[37] = "Your description";
            // kSymbPnt is the highest filled index, not the count, so there are 38 descriptions.
            kSymbPnt = 37;
        }  //  end of "DescribePnt"

        // ********************************************
        // Setting of coordinates for point's drawing
        // ********************************************
        public static void CoordSymb(int xh, int yh, int hSymb, int kSymbPnt,
                                     ref int[] xSymb, ref int[] ySymb, ref int[] xSign1, ref int[] ySign1,
                                     ref int[] xSign2, ref int[] ySign2, ref int[] xColor, ref int[] yColor,
                                     ref int[] nSign1, ref int[] nSign2, ref int[] nColor)
        {
            // Each symbol index gets one legend row. The symbol, two sign fields and a colour
            // field sit at fixed x offsets from xh, and all of them share the row's y.
            int yCur = yh;
            // The chained calls reduce n to the shortest of the eleven array lengths.
            int n = 999999;
            intArray(xSymb, ref n);
            intArray(ySymb, ref n);
            intArray(xSign1, ref n);
            intArray(ySign1, ref n);
            intArray(xSign2, ref n);
            intArray(ySign2, ref n);
            intArray(xColor, ref n);
            intArray(yColor, ref n);
            intArray(nSign1, ref n);
            intArray(nSign2, ref n);
            intArray(nColor, ref n);
            // The loop writes index kSymbPnt, so it must be below the shortest length.
            if (kSymbPnt >= n) { MessageBox.Show("Index array CoordSymb"); kSymbPnt = 0; return; }

            for (int i = 0; i <= kSymbPnt; i++)
            {
                xSymb[i] = xh;
                // yCur moves down before the first store, so row 0 already sits one step below yh.
                // With hSymb = 15, the step is 15 + 7 = 22, because the half uses integer
                // division.
                yCur = yCur + hSymb + hSymb / 2;
                ySymb[i] = yCur;
                xSign1[i] = xh + 290;
                ySign1[i] = yCur;
                xSign2[i] = xh + 350;
                ySign2[i] = yCur;
                // The first sign starts as the row's own index, the second as 0, and the colour as
                // index 1, which is black in SetColour.
                nSign1[i] = i;
                nSign2[i] = 0;
                xColor[i] = xh + 400;
                yColor[i] = yCur;
                nColor[i] = 1;
            }
        } // end of "CoordSymb"

        // ***********************************************************
        // Setting of characters for available line Symbols
        // ***********************************************************
        public static void CoordSymbLine(int xh, int yh, int xk, int yk,
                                         int hSymbLine, int kSymbLine, ref int[] x1Line, ref int[] y1Line,
                                         ref int[] x2Line, ref int[] y2Line, ref int[] xDescr, ref int[] yDescr,
                                         ref int[] x1Sign, ref int[] y1Sign, ref int[] x2Sign, ref int[] y2Sign,
                                         ref int[] xColLine, ref int[] yColLine, ref int[] nItem, ref int[] xItem,
                                         ref int[] yItem, ref double[] dDist, ref int[] nColorItm, ref int[] itemLoc,
                                         ref int[] nBaseSymb, ref int[] n1Sign, ref int[] n2Sign, ref int[] xColorLine, ref int[] yColorLine,
                                         ref int[] nColorLine, ref int[] iWidth1, ref int[] iWidth2, ref int[] iStyle1, ref int[] iStyle2,
                                         ref string[] sInscr, ref double[] distLine)
        {
            // Starting one step above yh makes the first row land exactly on yh. Each later row is
            // hSymbLine lower, so hSymbLine = 20 and yh = 100 give rows at 100, 120, 140 and so
            // on.
            int yCur = yh - hSymbLine;
           
            // The bound comes from the four line-end arrays. All the other arrays are written at
            // the same indexes, so they need kSymbLine + 1 elements too.
            int n = 999999;
            intArray(x1Line, ref n);
            intArray(y1Line, ref n);
            intArray(x2Line, ref n);
            intArray(y2Line, ref n);
            if (kSymbLine >= n) { MessageBox.Show("Index array CoordSymbLine"); kSymbLine = 0; return; }

            for (int i = 0; i <= kSymbLine; i++)
            {
                // The sample line runs from xh to xk. The description, the two sign fields and the
                // colour field follow at fixed offsets to the right of xk.
                yCur = yCur + hSymbLine;
                x1Line[i] = xh; y1Line[i] = yCur;
                x2Line[i] = xk; y2Line[i] = yCur;
                xDescr[i] = xk + 10; yDescr[i] = yCur;
                x1Sign[i] = xk + 235; y1Sign[i] = yCur;
                x2Sign[i] = xk + 295; y2Sign[i] = yCur;
                n1Sign[i] = i;
                n2Sign[i] = 0;
                xColorLine[i] = xk + 360; yColorLine[i] = yCur;
                nColorLine[i] = 1;
                // Rows default to colour 1. Rows 3 and 6 take colour 3 and rows 4, 5 and 7 take
                // colour 8, which are green and brown in SetColour.
                if (i == 3 || i == 6) nColorLine[i] = 3;
                if (i == 4 || i == 5 || i == 7) nColorLine[i] = 8;
                iWidth1[i] = 1; iWidth2[i] = 1;
                // Rows 1, 2, 7 and 9 get width 2, and row 14 gets it further down. Every other row
                // stays at width 1.
                if (i == 1 || i == 2 || i == 7 || i == 9) { iWidth1[i] = 2; iWidth2[i] = 2; }
                // Later tests override earlier ones. For example, row 7 ends with width 2 and
                // style 13, and only row 15 gets different first and second styles, 10 and 8.
                iStyle1[i] = 8; iStyle2[i] = 8;
                if (i == 1 || i == 2 || i == 9) { iStyle1[i] = 9; iStyle2[i] = 9; }
                if (i == 5 || i == 7) { iStyle1[i] = 13; iStyle2[i] = 13; }
                if (i == 3 || i == 6) { iStyle1[i] = 13; iStyle2[i] = 13; }
                if (i == 10) { iStyle1[i] = 10; iStyle2[i] = 10; }
                if (i == 11) { iStyle1[i] = 11; iStyle2[i] = 11; }
                if (i == 12) { iStyle1[i] = 12; iStyle2[i] = 12; }
                if (i == 13) { iStyle1[i] = 13; iStyle2[i] = 13; }
                if (i == 14) { iWidth1[i] = 2; iWidth2[i] = 2; iStyle1[i] = 14; iStyle2[i] = 14; }
                if (i == 15) { iStyle1[i] = 10; iStyle2[i] = 8; iWidth1[i] = 1; iWidth2[i] = 1; }
                distLine[i] = 0;
                // Every row gets the same sample inscription, and its distance starts at 0.
                sInscr[i] = "abcd";

                nItem[i] = 0;
                // Rows 2 and 5 get item code 2 and rows 3 and 6 get item code 3. Only these four
                // rows get a distance of 30, and rows 3 and 6 also take item colour 3.
                if (i == 2 || i == 5) nItem[i] = 2;
                if (i == 3 || i == 6) nItem[i] = 3;
                // The item column is at absolute x 650, not relative to xh or xk.
                xItem[i] = 650; yItem[i] = yCur;
                dDist[i] = 0;
                if (i == 2 || i == 3 || i == 5 || i == 6) dDist[i] = 30;
                nColorItm[i] = 1;
                if (i == 5) nColorItm[i] = 8;
                if (i == 3 || i == 6) nColorItm[i] = 3;
                itemLoc[i] = 2;
                nBaseSymb[i] = 0;
                // Rows above 7 point to themselves as their base symbol, and the rest use 0.
                if (i > 7) nBaseSymb[i] = i;
            }
        } // end of "CoordSymbLine"       

        // ***********************************************************
        // Setting of coordinates for available polygon Symbols
        // ***********************************************************
        public static void CoordSymbPoly(int xh, int yh, int xk, int yk,
                                         int hSymbPoly, int kSymbPoly, ref int[] xLine, ref int[] yLine,
                                         ref int[] xDescr, ref int[] yDescr, ref int[] x1Sign, ref int[] y1Sign,
                                         ref int[] x2Sign, ref int[] y2Sign, ref int[] xColLine, ref int[] yColLine,
                                         ref int[] nItem, ref int[] xItem, ref int[] yItem, ref int[] nColorItm,
                                         ref int[] nBaseSymb, ref int[] n1Sign, ref int[] n2Sign, ref int[] nColLine,
                                         ref string[] sInscr)
        {
            // The layout follows CoordSymbLine, with the first row on yh and each later row
            // hSymbPoly lower.
            int yCur = yh - hSymbPoly;
            int n = 999999;
            intArray(xLine, ref n);
            intArray(yLine, ref n);
            intArray(xDescr, ref n);
            intArray(yDescr, ref n);
            // The bound comes from four arrays, and the remaining arrays are written up to
            // kSymbPoly as well.
            if (kSymbPoly >= n) { MessageBox.Show("Index array CoordSymbPoly"); return; }

            for (int i = 0; i <= kSymbPoly; i++)
            {
                yCur = yCur + hSymbPoly;
                xLine[i] = xh; yLine[i] = yCur;
                xDescr[i] = xk + 10; yDescr[i] = yCur;
                x1Sign[i] = xk + 235; y1Sign[i] = yCur;
                x2Sign[i] = xk + 295; y2Sign[i] = yCur;
                n1Sign[i] = i;
                n2Sign[i] = 0;
                xColLine[i] = xk + 360; yColLine[i] = yCur;
                // Outline colour 0 is the value SelectColour names White.
                nColLine[i] = 0;
                sInscr[i] = "";
                // Only row 0 carries the sample inscription, and the others get an empty string.
                if (i == 0) sInscr[i] = "abcd";

                nItem[i] = 0;
                // The item column is at absolute x 520.
                xItem[i] = 520; yItem[i] = yCur;
                nColorItm[i] = 1;
                nBaseSymb[i] = 0;
            }
        } // end of "CoordSymbPoly"

        // ***********************************************************
        // - Size of one-dimensional digit's massif
        // ***********************************************************
        public static void intArray(int[] nArray, ref int kArray)
        {
            // This never raises kArray; it only lowers it to the length. Chaining the call over
            // several arrays with a large start value leaves the shortest length.
            if (nArray.Length < kArray) kArray = nArray.Length;

        } // end of "intArray"

        /// <summary>
        /// This is the same clamp for string arrays. The Describe* methods use it to check
        /// capacity.
        /// </summary>
        public static void stringArray(string[] sArray, ref int kArray)
        {
            if (sArray.Length < kArray) kArray = sArray.Length;

        } // end of "stringArray"

        /// <summary>
        /// This is the same clamp for double arrays.
        /// </summary>
        public static void doubleArray(double[] dArray, ref int kArray)
        {
            if (dArray.Length < kArray) kArray = dArray.Length;

        } // end of "doubleArray"

        // ***********************************************************
        // Setting of characters for available line Symbols
        // ***********************************************************
        public static void DescribeLine(out int kSymbLine, string[] symbLine)
        {
            // The array needs at least 16 elements, for indexes 0 to 15. If it is shorter,
            // kSymbLine stays 0 and nothing is written.
            kSymbLine = 0;
            int n = 999999;
            stringArray(symbLine, ref n);
            if (n <= 15) { MessageBox.Show("Index array DescribeLine"); return; }
            symbLine[0] = "Line with indefinite code";
            symbLine[1] = "Parcel's boundary";
            symbLine[2] = "Parcel's new boundary";
            symbLine[3] = "Parcel's canceled boundary";
            symbLine[4] = "Municipal boundary";
            symbLine[5] = "Municipal new boundary";
            symbLine[6] = "Municipal canceled boundary";
            symbLine[7] = "Regional boundary";
            symbLine[8] = "Your description";
            symbLine[9] = "Your description";
            symbLine[10] = "Your description";
            symbLine[11] = "Your description";
            symbLine[12] = "Your description";
            symbLine[13] = "Your description";
            symbLine[14] = "Your description";
            // Index 15 is also the row that CoordSymbLine gives mixed styles 10 and 8.
            symbLine[15] = "Line with measurements by axis";

            // This is the highest index filled, so there are 16 entries.
            kSymbLine = 15;
        } // end of "DescribeLine"

        // ***********************************************************
        // Setting of characters for available polygon Symbols
        // ***********************************************************
        public static void DescribePoly(out int kSymbPoly, string[] symbPoly)
        {
            // The array needs at least 10 elements, for indexes 0 to 9. If it is shorter,
            // kSymbPoly stays 0 and nothing is written.
            kSymbPoly = 0;
            int n = 999999;
            stringArray(symbPoly, ref n);
            if (n <= 9) { MessageBox.Show("Index array DescribePoly"); return; }
            symbPoly[0] = "Parcel with indefinite codes";
            symbPoly[1] = "Registered Parcel";
            symbPoly[2] = "Temporary Parcel";
            symbPoly[3] = "Your description";
            symbPoly[4] = "Your description";
            symbPoly[5] = "Your description";
            symbPoly[6] = "Your description";
            symbPoly[7] = "Your description";
            symbPoly[8] = "Your description";
            symbPoly[9] = "Your description";
            kSymbPoly = 9;
        }
        /// <summary>
        /// The colour numbers 0 to 15 map to names. Any other number leaves sColour as the caller
        /// passed it, since the parameter is ref.
        /// </summary>
        public static void SelectColour(int nSel, ref string sColour)
        {
            if (nSel == 0) sColour = "White";
            if (nSel == 1) sColour = "Black";
            if (nSel == 2) sColour = "Red";
            if (nSel == 3) sColour = "Green";
            if (nSel == 4) sColour = "Blue";
            if (nSel == 5) sColour = "Magenta";
            if (nSel == 6) sColour = "Cyan";
            if (nSel == 7) sColour = "Yellow";
            if (nSel == 8) sColour = "Brown";
            if (nSel == 9) sColour = "Gray";
            if (nSel == 10) sColour = "Orange";
            if (nSel == 11) sColour = "Pink";
            if (nSel == 12) sColour = "Sienna";
            if (nSel == 13) sColour = "Violet";
            if (nSel == 14) sColour = "Gold";
            if (nSel == 15) sColour = "Olive";
        }
        /// <summary>
        /// A line of length iLeng is drawn from (xi, yi) in direction az, in radians. Because
        /// window y points down, az turns clockwise on screen. A filled triangle then marks the
        /// direction, with its tip at the line's end and its base across the midpoint.
        /// </summary>
        public static void DrawArrow(PaintEventArgs e, int xi, int yi, int iLeng, double az, SolidBrush iColor, Pen jColor)
        {
            Graphics g = e.Graphics;
            double azRed = 0.0;
            double p = 3.1415926;

            // This changes the caller's pen, and the solid style stays set after the call.
            jColor.DashStyle = DashStyle.Solid;
            int xk = xi + Convert.ToInt32(iLeng * Math.Cos(az));
            int yk = yi + Convert.ToInt32(iLeng * Math.Sin(az));
            g.DrawLine(jColor, xi, yi, xk, yk); // черта

            Point[] points = new Point[4];
            points[0].X = xk;
            points[0].Y = yk;

            // azRed is the direction at right angles to the line, used for the triangle's base.
            // Wrapping it below 2π does not change its sine or cosine.
            azRed = az + 0.5 * p;
            if (azRed >= 2.0 * p) azRed = azRed - 2.0 * p;

            xk = xi + Convert.ToInt32(0.5 * iLeng * Math.Cos(az));
            yk = yi + Convert.ToInt32(0.5 * iLeng * Math.Sin(az));
            // The base corners sit 0.13 * iLeng on each side of the midpoint. For iLeng = 100, az
            // = 0 and a start at (0, 0), the points are (100, 0), (50, 13) and (50, -13).
            points[1].X = xk + Convert.ToInt32(0.13 * iLeng * Math.Cos(azRed));
            points[1].Y = yk + Convert.ToInt32(0.13 * iLeng * Math.Sin(azRed));

            points[2].X = xk - Convert.ToInt32(0.13 * iLeng * Math.Cos(azRed));
            points[2].Y = yk - Convert.ToInt32(0.13 * iLeng * Math.Sin(azRed));

            // The fourth point repeats the tip, so the point list closes on itself.
            points[3].X = points[0].X;
            points[3].Y = points[0].Y;

            g.FillPolygon(iColor, points); // стрелка
        }  // end of "DrawArrow"

    }
} // end of "SurveyGeometry"
