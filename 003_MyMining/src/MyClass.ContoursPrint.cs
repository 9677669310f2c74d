/*
 * Reads and writes several small binary files of coordinate records and draws their contents with
 * GDI+, either in a window paint handler or on a printed page. Symbol records are found by a user
 * code and read in sequence from a binary file. Point-height records are read, sorted by Y,
 * thinned of near duplicates and written back. Contour lines are clipped against a five-corner
 * frame, passed through two temporary files and NewInscript, then drawn with level labels. Many
 * methods share class-level arrays and counters (kHeight, kTriang, xTre, nWork, xWork1 and
 * others), so the method that fills them must run before the one that draws or writes them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace MyMining
{
	/// <summary>
	/// Summary description for MyClass.
	/// </summary>
	public partial class MyClass
	{
		#region proceeds from the variable

#region SYMBOLs

        /// <summary>
        /// Looks up nCodePnt in numUser[1..kSymbPnt], then reads the symbol file record by record
        /// until it reaches the record whose stored number equals the matching slot, and returns
        /// that record's size, description, text, colour and pixel list through the out parameters
        /// and the ixSqu/iySqu/nColor arrays.
        /// </summary>
        public void SelSymbPnt(string fsymbPnt,
                       int nCodePnt,
                       int kSymbPnt,
                       int[] numRec,
                       int[] numUser,
                       out int iLong,
                       out int iWid,
                       out int iHei,
                       out string sDscr,
                       out int kPix,
                       int[] ixSqu,
                       int[] iySqu,
                       int[] nColor,
                       out string sTxt,
                       out int mClr)
        {
            // Every out value is set before the first return, so each early exit hands back zeros
            // and empty strings.
            sDscr = "";
            string nr = "";
            int l1 = 0;
            int i = 0;
            int j = 0;
            int k = 0;

            iLong = 0;
            iWid = 0;
            iHei = 0;
            kPix = 0;
            mClr = 0;
            sTxt = "";

            // A code of zero selects no symbol; the method returns the defaults.
            if (nCodePnt == 0)
            {
                return;
            }

            // Takes the first 1-based slot whose numUser entry equals the code. For example,
            // numUser[1..3] = {5, 7, 7} with code 7 gives l1 = 2. If no slot matches, l1 stays 0.
            if (kSymbPnt > 0)
            {
                for (i = 1; i <= kSymbPnt; i++)
                {
                    if (numUser[i] == nCodePnt)
                    {
                        l1 = i;
                        break;
                    }
                }
            }
            // The code is not listed, so the file is never opened.
            if (l1 == 0)
            {
                return;
            }

            //  Binary file symbol scheme

            if (File.Exists(fsymbPnt) == true)
            {
#pragma warning disable 618
                // Opened read-only. If the file does not exist, the defaults set above are
                // returned.
                FileStream fs = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
                BinaryReader br = new BinaryReader(fs);

                try
                {
                    // Records have variable length and cannot be skipped by seeking, so each
                    // record before the wanted one is read in full and overwrites the outputs. The
                    // loop stops after the record whose stored number j equals l1, not after the
                    // l1-th record. If no stored number matches, the values from the last record
                    // read remain.
                    for (i = 1; i <= kSymbPnt; i++)
                    {
                        nr = br.ReadString();
                        // The record number is stored as a string; int.Parse throws on non-numeric
                        // text, and the catch below then clears all outputs.
                        j = int.Parse(nr);
                        iLong = br.ReadInt32();
                        // Layout when iLong is 0: an unused int, the description, two unused
                        // doubles, width, height, a count k of (double, double, int) entries that
                        // are skipped, and then kPix pixel triples.
                        if (iLong == 0)
                        {
                            br.ReadInt32();
                            sDscr = br.ReadString();
                            br.ReadDouble();
                            br.ReadDouble();
                            iWid = br.ReadInt32();
                            iHei = br.ReadInt32();
                            k = br.ReadInt32();
                            if (k > 0)
                            {
                                for (int l3 = 1; l3 <= k; l3++)
                                {
                                    br.ReadDouble();
                                    br.ReadDouble();
                                    br.ReadInt32();
                                }
                            }
                            kPix = br.ReadInt32();
                            if (kPix > 0)
                            {
                                // Pixel triples are stored from index 1, so ixSqu, iySqu and
                                // nColor need at least kPix + 1 elements. An overrun throws, and
                                // the catch zeroes the scalar outputs.
                                for (int l3 = 1; l3 <= kPix; l3++)
                                {
                                    ixSqu[l3] = br.ReadInt32();
                                    iySqu[l3] = br.ReadInt32();
                                    nColor[l3] = br.ReadInt32();
                                }
                            }
                        }

                        // Layout when iLong is positive: an unused int, the colour mClr, the text,
                        // an unused int, the description, two unused doubles, width and height. A
                        // negative iLong reads nothing more for that record.
                        if (iLong > 0)
                        {
                            br.ReadInt32();
                            mClr = br.ReadInt32();
                            sTxt = br.ReadString();
                            br.ReadInt32();
                            sDscr = br.ReadString();
                            br.ReadDouble();
                            br.ReadDouble();
                            iWid = br.ReadInt32();
                            iHei = br.ReadInt32();
                        }
                        if (l1 == j)
                        {
                            break;
                        }
                    }
                }

                catch (Exception)
                {
                    // Any read failure, including reaching the end of the stream before a match,
                    // resets every scalar output. Array elements already written keep their
                    // values.
                    Console.WriteLine("The Read operation failed as expected.");
                    iLong = iWid = iHei = kPix = mClr = 0;
                    sDscr = sTxt = "";
                }
                finally
                {
                    // Runs on both success and failure, so the file handle is always released.
                    br.Close();
                    fs.Close();
                }
            }
        }

#endregion SYMBOLs

#region BORDER
        /// <summary>
        /// Draws border line
        /// </summary>
        public void DrawBorder(PaintEventArgs e,
                               int kSel,
                               ref double[] xLin,
                               ref double[] yLin,
                               double scaleWin,
                               double xBeg,
                               double yBeg,
                               int xWin,
                               int yWin)
        {
            // Converts the world points xLin/yLin[0..kSel] to window pixels and draws them as one
            // red polyline.
            Graphics paper = e.Graphics;

            int x1, y1;
            x1 = y1 = 0;

            // DrawLines needs at least two points. With kSel below 1 the array would hold fewer
            // than two.
            if (kSel < 1)
            {
                return;
            }

            // longAr starts large and is passed by reference to doubleArray for both arrays. kSel
            // is then checked against whatever value the calls leave in it.
            int longAr = 999999;

            MiningGeometry.doubleArray(xLin, ref longAr);
            MiningGeometry.doubleArray(yLin, ref longAr);

            if (kSel > longAr)
            {
                MessageBox.Show("Index array DrawSelLine");
                return;
            }

            // The array holds kSel + 1 points, so the coordinate arrays are read from index 0
            // through kSel inclusive.
            Point[] pnt = new Point[kSel + 1];

            for (int i = 0; i <= kSel; i++)
            {
                MiningGeometry.XYtoWIN(xLin[i], yLin[i], scaleWin, xBeg, yBeg, xWin, yWin, out x1, out y1);
                // When XYtoWIN yields (0, 0), the element keeps its default (0, 0) and is still
                // part of the drawn polyline.
                if (x1 != 0 || y1 != 0)
                {
                    pnt[i].X = x1;
                    pnt[i].Y = y1;
                }
            }

            using (Pen penR = new Pen(Color.Red, 1F))
                paper.DrawLines(penR, pnt);
        }
#endregion BORDER

#region CrossSect
        /// <summary>
        /// Draws cross-section
        /// </summary>
        public void DrawCross(PaintEventArgs e,
                              double scaleWin,
                              double xBeg,
                              double yBeg,
                              int xWin,
                              int yWin)
        {
            // Draws every cross-section in the class arrays as a green segment from its begin
            // point to its end point. Each end gets a 3×3 marker and the section number from
            // nCross.
            Graphics paper = e.Graphics;

            int x1, y1;
            x1 = y1 = 0;

            string sOut = "";

            // With no sections there is nothing to draw, and the GDI objects below are not
            // created.
            if (kCrossSect < 1)
            {
                return;
            }

            // Same bound check as DrawBorder, applied here with the begin-point arrays.
            int longAr = 999999;

            MiningGeometry.doubleArray(xCrossBeg, ref longAr);
            MiningGeometry.doubleArray(yCrossBeg, ref longAr);

            if (kCrossSect > longAr)
            {
                MessageBox.Show("Index array draw cross-section");
                return;
            }

            // A single two-point array is reused for every section's segment.
            Point[] pnt = new Point[2];

            SolidBrush brushB = new SolidBrush(Color.Black);
            SolidBrush brushBlue = new SolidBrush(Color.Blue);
            Font font6 = new Font("Bold", 6);
            Pen penG = new Pen(Color.Green, 1F);

            for (int i = 1; i <= kCrossSect; i++)
            {
                MiningGeometry.XYtoWIN(xCrossBeg[i], yCrossBeg[i], scaleWin, xBeg, yBeg, xWin, yWin, out x1, out y1);
                sOut = string.Format("{0}", nCross[i]);

                // The 3×3 square starts one pixel up and left, so it is centred on the converted
                // point. The begin point is drawn blue and the end point black.
                paper.FillRectangle(brushBlue, x1 - 1, y1 - 1, 3, 3);
                paper.DrawString(sOut, font6, brushBlue, x1, y1);

                pnt[0].X = x1;
                pnt[0].Y = y1;


                MiningGeometry.XYtoWIN(xCrossEnd[i], yCrossEnd[i], scaleWin, xBeg, yBeg, xWin, yWin, out x1, out y1);
                paper.FillRectangle(brushB, x1 - 1, y1 - 1, 3, 3);
                paper.DrawString(sOut, font6, brushB, x1, y1);
                pnt[1].X = x1;
                pnt[1].Y = y1;

                paper.DrawLines(penG, pnt);
            }
            // The pens, brushes and font are created once outside the loop and disposed after it.
            penG.Dispose();
            font6.Dispose();
            brushBlue.Dispose();
            brushB.Dispose();
        }
#endregion CrossSect

#region RECT
        /// <summary>
        /// write rectangle-file
        /// </summary>
        /// <param name="fCurTriang"></param>
        public void KeepTriang(string fCurTriang)
        {
            // Fewer than four points writes nothing, so any existing file is left unchanged.
            if (kTriang < 4)
            {
                return;
            }

            int i;
            // The bounds start at ±9999999.9 and shrink to the extent of xTre/yTre[1..kTriang].
            double xmin1 = 9999999.9;
            double ymin1 = 9999999.9;
            double xmax1 = -9999999.9;
            double ymax1 = -9999999.9;

            for (i = 1; i <= kTriang; i++)
            {
                if (xTre[i] < xmin1)
                    xmin1 = xTre[i];

                if (xTre[i] > xmax1)
                    xmax1 = xTre[i];

                if (yTre[i] < ymin1)
                    ymin1 = yTre[i];

                if (yTre[i] > ymax1)
                    ymax1 = yTre[i];
            }


            // FileMode.CreateNew throws if the file exists, so any old file is deleted first and
            // the file is always written from scratch.
            if (File.Exists(fCurTriang) == true)
            {
                File.Delete(fCurTriang);
            }
#pragma warning disable 618
            FileStream fs = new FileStream(fCurTriang, FileMode.CreateNew);
#pragma warning restore 618
            BinaryWriter bw = new BinaryWriter(fs);
            // File layout: xmin, ymin, xmax, ymax, the count kTriang, then nTre, x, y and z for
            // each point 1..kTriang.
            bw.Write(xmin1);
            bw.Write(ymin1);
            bw.Write(xmax1);
            bw.Write(ymax1);
            bw.Write(kTriang);


            for (i = 1; i <= kTriang; i++)
            {
                bw.Write(nTre[i]);
                bw.Write(xTre[i]);
                bw.Write(yTre[i]);
                bw.Write(zTre[i]);
            }

            // Closing the writer flushes its buffer before the stream is closed.
            bw.Close();
            fs.Close();
        }
#endregion


#region POINT

        /// <summary>
        /// reads marks file
        /// </summary>
        /// <param name="fCurHeig">name of file</param>
        public void PointHeight(string fCurHeig)
        {
            // Cleared first, so a missing file leaves no points.
            kHeight = 0;

            if (File.Exists(fCurHeig) == true)
            {
#pragma warning disable 618
                FileStream fs = new FileStream(fCurHeig, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
                BinaryReader r = new BinaryReader(fs);
                try
                {
                    // The stored count is the last index, not the number of records. A stored 2
                    // reads the three records 0, 1 and 2 into nameHeig/xHeig/yHeig/zHeig.
                    kHeight = r.ReadInt32();
                    for (int i = 0; i <= kHeight; i++)
                    {
                        nameHeig[i] = r.ReadString();
                        xHeig[i] = r.ReadDouble();
                        yHeig[i] = r.ReadDouble();
                        zHeig[i] = r.ReadDouble();
                    }
                }

                catch (Exception)
                {
                    // On a read failure the count drops to 0, but elements already read stay in
                    // the arrays.
                    Console.WriteLine("The Read operation failed as expected.");
                    kHeight = 0;
                }
                finally
                {
                    fs.Close();
                    r.Close();
                }

                // Numbers the points 1, 2, … in array order. This also runs when kHeight is 0,
                // which sets nHeig[0] = 1.
                for (int i = 0; i <= kHeight; i++)
                {
                    nHeig[i] = i + 1;
                }
            }
        }

        /// <summary>
        /// Sorting 
        /// </summary>
        /// <param name="fCurHeig">name of file</param>
        public void HeightSorting(string fCurHeig, StatusBarPanel panel)
        {
            // Reads the height file as PointHeight does and records the X/Y/Z extent in the class
            // fields xmin…zmax. If there are enough points, it sorts them by Y, drops near
            // duplicates, and writes the result back to the same file.
            string sTmp1 = "";

            kHeight = 0;
            Cursor.Current = Cursors.WaitCursor;
            panel.Text = "Wait.........SORTING POINTS";

            // The extent fields are reset here, then widened record by record during reading.
            // After a read failure they hold the extent of the records read so far.
            xmin = 9999999.9;
            ymin = 9999999.9;
            xmax = -9999999.9;
            ymax = -9999999.9;
            zmin = 9999999.9;
            zmax = -9999999.9;


            double x1, y1, z1, deltX, deltY, deltH, SPntLength;

            if (File.Exists(fCurHeig) == true)
            {
#pragma warning disable 618
                FileStream fs = new FileStream(fCurHeig, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
                BinaryReader r = new BinaryReader(fs);
                try
                {
                    kHeight = r.ReadInt32();
                    for (int i = 0; i <= kHeight; i++)
                    {
                        nameHeig[i] = r.ReadString();
                        xHeig[i] = r.ReadDouble();
                        yHeig[i] = r.ReadDouble();
                        zHeig[i] = r.ReadDouble();

                        if (xHeig[i] < xmin)
                            xmin = xHeig[i];
                        if (yHeig[i] < ymin)
                            ymin = yHeig[i];
                        if (zHeig[i] < zmin)
                            zmin = zHeig[i];
                        if (xHeig[i] > xmax)
                            xmax = xHeig[i];
                        if (yHeig[i] > ymax)
                            ymax = yHeig[i];
                        if (zHeig[i] > zmax)
                            zmax = zHeig[i];
                    }
                }

                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    kHeight = 0;
                }
                finally
                {
                    fs.Close();
                    r.Close();
                }
            }

            // kHeight is a last index, so at least four records are needed before sorting. With
            // fewer, the file is left as read and only nHeig is renumbered.
            if (kHeight > 2)
            {
                int l1 = 0;
                int l2 = 0;

                // sorting y - cordinate
                for (l1 = 0; l1 < kHeight; l1++)
                {
                    // Exchange sort: in each pass, every later record with a smaller y is swapped
                    // into position l1, so l1 ends up holding the smallest remaining y. Name, x, y
                    // and z are swapped together so each record stays intact.
                    l2 = l1 + 1;
                    for (int j1 = l2; j1 <= kHeight; j1++)
                    {
                        if (yHeig[l1] > yHeig[j1])
                        {
                            sTmp1 = nameHeig[l1];
                            x1 = xHeig[l1];
                            y1 = yHeig[l1];
                            z1 = zHeig[l1];

                            nameHeig[l1] = nameHeig[j1];
                            xHeig[l1] = xHeig[j1];
                            yHeig[l1] = yHeig[j1];
                            zHeig[l1] = zHeig[j1];

                            nameHeig[j1] = sTmp1;
                            xHeig[j1] = x1;
                            yHeig[j1] = y1;
                            zHeig[j1] = z1;
                        }
                    }
                    // Shows the pass index on each outer pass, so the user can see the quadratic
                    // sort advancing.
                    panel.Text = "Wait...SORTING POINTS" + string.Format("{0}", l1);
                }


                // keep of identical 
                l2 = 0;
                // Compacts in place. l2 is the last kept index, and each record is compared only
                // with the last kept one. A record is kept if it lies at least 0.05 away in plan
                // or at least 0.05 away in height. For example, kept (0, 0, 10) followed by (0.03,
                // 0, 10.02) is dropped, because both differences are below 0.05.
                for (int j1 = 1; j1 <= kHeight; j1++)
                {
                    deltX = (xHeig[l2] - xHeig[j1]);
                    deltY = (yHeig[l2] - yHeig[j1]);
                    SPntLength = Math.Sqrt(deltX * deltX + deltY * deltY);
                    deltH = Math.Abs(zHeig[l2] - zHeig[j1]);

                    if (SPntLength >= 0.05 || deltH >= 0.05)
                    {
                        l2 = l2 + 1;
                        nameHeig[l2] = nameHeig[j1];
                        xHeig[l2] = xHeig[j1];
                        yHeig[l2] = yHeig[j1];
                        zHeig[l2] = zHeig[j1];
                    }
                }
                // The count becomes the last kept index, matching the convention of the stored
                // count.
                kHeight = l2;

                // write
                if (File.Exists(fCurHeig) == true)
                {
                    // Rewrites the same file in the layout that PointHeight reads: the count
                    // first, then name, x, y and z for indices 0..kHeight.
                    File.Delete(fCurHeig);
                }

#pragma warning disable 618
                FileStream fs = new FileStream(fCurHeig, FileMode.CreateNew);
#pragma warning restore 618
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(kHeight);

                for (int i = 0; i <= kHeight; i++)
                {
                    bw.Write(nameHeig[i]);
                    bw.Write(xHeig[i]);
                    bw.Write(yHeig[i]);
                    bw.Write(zHeig[i]);
                }

                bw.Close();
                fs.Close();
            }

            // Renumbers the points after the sort and thinning, so nHeig follows the new order.
            for (int i = 0; i <= kHeight; i++)
            {
                nHeig[i] = i + 1;
            }
        }
#endregion

#region CONTOUR

        /// <summary>
        /// Draws the contour file on a printed page in three passes. The first clips each contour
        /// to the frame from xCorner/yCorner[1..5] and writes the pieces to fileAdd. The second
        /// copies those pieces, with a header, into the class file ftmpPoly. NewInscript is then
        /// called on ftmpPoly, and the file is reread to draw each piece and its rounded level
        /// label at page offset (ix, iy).
        /// </summary>
        public void Contours_PrevPrint(System.Drawing.Printing.PrintPageEventArgs e,
                                       string fileAdd,
                                       string fileContour,
                                       double sPixInch,
                                       int iScaleMap,
                                       double[] xCorner,
                                       double[] yCorner,
                                       double[] xtd,
                                       double[] ytd,
                                       double[] xta,
                                       double[] yta,
                                       int iColorPrint,
                                       int ix,
                                       int iy,
                                       int ixPixel,
                                       int iyPixel)
        {
            double x1, y1, scaleMap;
            int ix1, ix2, iy1, iy2, ixC, ixOff, iyOff, j1, hLabel;
            double[] xW = new double[10];
            double[] yW = new double[10];
            int kAdd = 0;
            int i1, i2, iBeg, iEnd, kAddd, kWrite, kPart;
            int misst = 1;
            kPart = 0;
            // j1 is passed unchanged as an argument to every ContTextPrevPrint call below.
            j1 = 10;
            double hLevel, angleText, xText, yText;

            SolidBrush brushB = new SolidBrush(Color.Black);
            Pen penB = new Pen(Color.Black);
            penB.Width = 1;

            SolidBrush brushSienna = new SolidBrush(Color.Sienna);
            Pen penSienna = new Pen(Color.Sienna);
            penSienna.Width = 1;

            // For example, iScaleMap 1000 gives scaleMap 10. It divides every coordinate offset in
            // the pixel conversion.
            scaleMap = 0.01 * iScaleMap;

            // Copies corners 1..5 into xW/yW[0..4]. kAddd ends at 4 and is passed to ContourClip
            // as the frame's last index.
            kAddd = -1;
            for (int i = 1; i <= 5; i++)
            {
                kAddd = kAddd + 1;
                xW[kAddd] = xCorner[i];
                yW[kAddd] = yCorner[i];
            }

            //%
            //%  reads isoline
            //%
            int i9 = 0;
            // If the contour file is missing, kAdd stays 0 and the method returns below after
            // disposing its GDI objects.
            if (File.Exists(fileContour) == true)
            {
                if (File.Exists(fileAdd) == true)
                {
                    File.Delete(fileAdd);
                }
#pragma warning disable 618
                FileStream fs1 = new FileStream(fileAdd, FileMode.CreateNew);
#pragma warning restore 618
                BinaryWriter bw1 = new BinaryWriter(fs1);

#pragma warning disable 618
                FileStream fs = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
                BinaryReader r = new BinaryReader(fs);
                // Contour file layout: hSect, a record count, and then for each record: i2 and i2
                // + 1 (x, y) pairs, the level, label angle, label x, label y, iBeg, iEnd, ixC, and
                // ixC + 1 (x, y) pairs forming the polyline.
                hSect = r.ReadDouble();
                misst = r.ReadInt32();
                for (i1 = 1; i1 <= misst; i1++)
                {
                    i2 = r.ReadInt32();
                    for (int k = 0; k <= i2; k++)
                    {
                        xtd[k] = r.ReadDouble();
                        ytd[k] = r.ReadDouble();
                    }

                    hLevel = r.ReadDouble();
                    angleText = r.ReadDouble();
                    xText = r.ReadDouble();
                    yText = r.ReadDouble();
                    iBeg = r.ReadInt32();
                    iEnd = r.ReadInt32();
                    ixC = r.ReadInt32();

                    for (int i = 0; i <= ixC; i++)
                    {
                        xta[i] = r.ReadDouble();
                        yta[i] = r.ReadDouble();
                    }

                    // As the code below uses the results, kPart is the number of pieces inside the
                    // frame. Piece iPart occupies xWork1/yWork1 from nWork1[iPart] to
                    // nWork2[iPart].
                    MiningGeometry.ContourClip(kAddd, xW, yW, ixC, xta, yta, out kPart, nWork, nWork1, nWork2, xWork1, yWork1);

                    if (kPart != 0)
                    {
                        // Each piece becomes its own record in fileAdd. The record copies the
                        // original header fields, but its iBeg/iEnd and point list describe only
                        // the piece. kWrite is the piece's last index; for example, iBeg 3 and
                        // iEnd 7 give kWrite 4, which is five points.
                        kAdd = kAdd + kPart;
                        for (int iPart = 1; iPart <= kPart; iPart++)
                        {
                            bw1.Write(i2);
                            for (int k = 0; k <= i2; k++)
                            {
                                bw1.Write(xtd[k]);
                                bw1.Write(ytd[k]);
                            }

                            bw1.Write(hLevel);
                            bw1.Write(angleText);
                            bw1.Write(xText);
                            bw1.Write(yText);
                            iBeg = nWork1[iPart];
                            iEnd = nWork2[iPart];
                            bw1.Write(iBeg);
                            bw1.Write(iEnd);
                            kWrite = -1;
                            for (int k = iBeg; k <= iEnd; k++)
                            {
                                kWrite = kWrite + 1;
                                xAdd[kWrite] = xWork1[k];
                                yAdd[kWrite] = yWork1[k];
                            }
                            bw1.Write(kWrite);
                            for (int k = 0; k <= kWrite; k++)
                            {
                                bw1.Write(xAdd[k]);
                                bw1.Write(yAdd[k]);
                            }
                        }
                    }
                }
                bw1.Close();
                fs1.Close();
                r.Close();
                fs.Close();
            }

            // No piece of any contour lies inside the frame, so there is nothing to print.
            if (kAdd == 0)
            {
                brushB.Dispose(); penB.Dispose(); brushSienna.Dispose(); penSienna.Dispose();
                return;
            }

            //
            //   2-d time processing
            //
            if (File.Exists(fileAdd) == true)
            {
                // Records in fileAdd have no header. This pass copies them into ftmpPoly behind
                // hSect and kAdd, giving ftmpPoly the same layout as the contour file.
                if (File.Exists(ftmpPoly) == true)
                {
                    File.Delete(ftmpPoly);
                }
#pragma warning disable 618
                FileStream fs2 = new FileStream(ftmpPoly, FileMode.CreateNew);
#pragma warning restore 618
                BinaryWriter bw2 = new BinaryWriter(fs2);
                bw2.Write(hSect);
                bw2.Write(kAdd);

#pragma warning disable 618
                FileStream fs = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
                BinaryReader r = new BinaryReader(fs);
                for (i1 = 1; i1 <= kAdd; i1++)
                {
                    i2 = r.ReadInt32();

                    for (int k = 0; k <= i2; k++)
                    {
                        xtd[k] = r.ReadDouble();
                        ytd[k] = r.ReadDouble();
                    }

                    hLevel = r.ReadDouble();
                    angleText = r.ReadDouble();
                    xText = r.ReadDouble();
                    yText = r.ReadDouble();
                    iBeg = r.ReadInt32();
                    iEnd = r.ReadInt32();
                    ixC = r.ReadInt32();
                    for (int i = 0; i <= ixC; i++)
                    {
                        xta[i] = r.ReadDouble();
                        yta[i] = r.ReadDouble();
                    }

                    bw2.Write(i2);

                    for (int k = 0; k <= i2; k++)
                    {
                        bw2.Write(xtd[k]);
                        bw2.Write(ytd[k]);
                    }

                    bw2.Write(hLevel);
                    bw2.Write(angleText);
                    bw2.Write(xText);
                    bw2.Write(yText);
                    bw2.Write(iBeg);
                    bw2.Write(iEnd);
                    bw2.Write(ixC);
                    for (int i = 0; i <= ixC; i++)
                    {
                        bw2.Write(xta[i]);
                        bw2.Write(yta[i]);
                    }
                }

                bw2.Close();
                fs2.Close();
                r.Close();
                fs.Close();
            }


            // sTmp is a class field. After NewInscript, the file is read again from its header, so
            // it must still be in the contour-file layout at that point.
            sTmp = ftmpPoly;
            NewInscript(sTmp, xWork1, yWork1, xWork2, yWork2);

#pragma warning disable 618
            FileStream fs3 = new FileStream(sTmp, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
            BinaryReader r3 = new BinaryReader(fs3);
            hSect = r3.ReadDouble();
            // The record count is taken from the file rather than from kAdd.
            misst = r3.ReadInt32();

            for (i1 = 1; i1 <= misst; i1++)
            {
                i2 = r3.ReadInt32();
                for (int k = 0; k <= i2; k++)
                {
                    xtd[k] = r3.ReadDouble();
                    ytd[k] = r3.ReadDouble();
                }
                hLevel = r3.ReadDouble();
                angleText = r3.ReadDouble();
                xText = r3.ReadDouble();
                yText = r3.ReadDouble();
                iBeg = r3.ReadInt32();
                iEnd = r3.ReadInt32();
                ixC = r3.ReadInt32();

                for (int i = 0; i <= ixC; i++)
                {
                    xta[i] = r3.ReadDouble();
                    yta[i] = r3.ReadDouble();
                }

                // Each segment i-1 → i is converted to page pixels. The offset from corner 2 is
                // multiplied by 10 and divided by scaleMap and sPixInch, and Y is subtracted
                // because page Y grows downward. For example, an x offset of 50 with scaleMap 10
                // and sPixInch 2 gives 10·50/10/2 = 25 pixels right of ix.
                for (int i = 1; i <= ixC; i++)
                {
                    x1 = xta[i - 1] - xCorner[2];
                    y1 = yta[i - 1] - yCorner[2];
                    ixOff = Convert.ToInt32((10 * x1 / scaleMap / sPixInch));
                    iyOff = Convert.ToInt32((10 * y1 / scaleMap / sPixInch));
                    ix1 = ix + ixOff;
                    iy1 = iy - iyOff;

                    x1 = xta[i] - xCorner[2];
                    y1 = yta[i] - yCorner[2];
                    ixOff = Convert.ToInt32((10 * x1 / scaleMap / sPixInch));
                    iyOff = Convert.ToInt32((10 * y1 / scaleMap / sPixInch));
                    ix2 = ix + ixOff;
                    iy2 = iy - iyOff;

                    // iColorPrint 0 prints black and any positive value prints sienna. A negative
                    // value draws neither.
                    if (iColorPrint == 0)
                    {
                        e.Graphics.DrawLine(penB, ix1, iy1, ix2, iy2);
                    }

                    if (iColorPrint > 0)
                    {
                        e.Graphics.DrawLine(penSienna, ix1, iy1, ix2, iy2);
                    }
                }

                // A label is placed only when both label coordinates are nonzero.
                if (xText != 0 && yText != 0)
                {
                    x1 = xText - xCorner[2];
                    y1 = yText - yCorner[2];
                    ixOff = Convert.ToInt32((10 * x1 / scaleMap / sPixInch));
                    iyOff = Convert.ToInt32((10 * y1 / scaleMap / sPixInch));
                    ix1 = ix + ixOff;
                    iy1 = iy - iyOff;

                    // The angle from RadGrad is mirrored as 360 minus the value before drawing.
                    // The level is rounded by Convert.ToInt32, which rounds halves to even, so
                    // 152.5 prints as 152.
                    i9 = MiningGeometry.RadGrad(angleText);
                    i9 = 360 - i9;
                    hLabel = Convert.ToInt32(hLevel);
                    string myString = string.Format("{0}", hLabel);

                    if (iColorPrint == 0)
                    {
                        MiningGeometry.ContTextPrevPrint(e, myString, ix1, iy1, j1, i9, brushB, 1, 2);
                    }

                    if (iColorPrint > 0)
                    {
                        MiningGeometry.ContTextPrevPrint(e, myString, ix1, iy1, j1, i9, brushSienna, 1, 2);
                    }
                }
            }
            // The reader for the final pass is closed, and the brushes and pens are disposed on
            // this path as well as on the early return.
            r3.Close();
            fs3.Close();
            brushB.Dispose(); penB.Dispose(); brushSienna.Dispose(); penSienna.Dispose();
        }

        /// <summary>
        /// selects contour interval for the triangle heights
        /// </summary>
        public void ContNumber(int kTriang,
                               double[] zTre,
                               out double sSech)
        {
            // Stays 0.0 if no candidate step qualifies.
            sSech = 0.0;
            double hmin, hmax;
            double hStep = 0.0;

            // Height range over zTre[1..kTriang]. With kTriang 0 the sentinels remain, and no step
            // qualifies.
            hmin = 9999999.9;
            hmax = -9999999.9;
            for (int i = 1; i <= kTriang; i++)
            {
                if (zTre[i] < hmin)
                    hmin = zTre[i];
                if (zTre[i] > hmax)
                    hmax = zTre[i];
            }

            // Tries steps 1, 0.5, 0.2 and 0.1 in that order. Levels start just above hmin rounded
            // to an integer, and the first step giving more than three levels wins. For example,
            // with hmin 100.2 and hmax 103.9, step 1 counts 101.001, 102.001, 103.001 and 104.001.
            // The last level passing hmax still counts, because the test comes after the
            // increment, so the count is 4 and sSech is 1.0.
            int hSectorBeg = Convert.ToInt32(hmin);
            for (int i = 1; i <= 4; i++)
            {
                int nCount = 0;
                double hCurSect = Convert.ToDouble(hSectorBeg + 0.001);
                if (i == 1)
                    hStep = 1.0;
                if (i == 2)
                    hStep = 0.5;
                if (i == 3)
                    hStep = 0.2;
                if (i == 4)
                    hStep = 0.1;

                do
                {
                    hCurSect = hCurSect + hStep;
                    if (hCurSect > hmin)
                    {
                        nCount = nCount + 1;
                    }
                }
                while (hCurSect <= hmax);


                // Flat data, such as hmin = hmax = 100, counts only one level even at step 0.1, so
                // sSech stays 0.
                if (nCount > 3)
                {
                    sSech = hStep;
                    return;
                }
            }
        }
#endregion // CONTOUR

#region CORE INTERFERENCE
        public void DrawPointGrid(PaintEventArgs e,
                                  int kPnt,
                                  double[] xPnt,
                                  double[] yPnt,
                                  double[] zPnt,
                                  double scaleToWin,
                                  double xBegX,
                                  double yBegY,
                                  int xBegWin,
                                  int yBegWin)
        {
            // Marks each point 0..kPnt with a 3×3 black square and prints its Z value with two
            // decimals, 4 pixels above the point.
            Graphics paper = e.Graphics;

            int x1, y1;
            x1 = y1 = 0;

            string sOut = "";

            if (kPnt < 1)
            {
                return;
            }

            SolidBrush brushB = new SolidBrush(Color.Black);
            Font font7 = new Font("Bold", 7);

            for (int i = 0; i <= kPnt; i++)
            {
                MiningGeometry.XYtoWIN
                    (xPnt[i], yPnt[i], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out x1, out y1);

                // A point whose window position comes back as (0, 0) is skipped entirely.
                if (x1 != 0 || y1 != 0)
                {
                    sOut = string.Format("{0:F2}", zPnt[i]);
                    paper.FillRectangle(brushB, x1 - 1, y1 - 1, 3, 3);
                    paper.DrawString(sOut, font7, brushB, x1, y1 - 4);
                }
            }
            font7.Dispose();
        }
#endregion // CORE INTERFERENCE

#region SPLIT
        /// <summary>
        /// file split
        /// </summary>
        public void SplitFile(int iParam,
                              double xSplit,
                              double ySplit,
                              ref int kSplit,
                              ref double[] xSpl,
                              ref double[] ySpl)
        {
            // Works on the class file fileSplit, which stores a count followed by (x, y) pairs
            // kept at indices 1..kSplit. iParam 1 loads the file, adds one point and saves. iParam
            // 2 only loads. iParam 3 saves the caller's kSplit and arrays. Any other iParam does
            // nothing.
            int i;

            if (iParam == 1)
            {
                kSplit = 0;

                if (File.Exists(fileSplit) == true)
                {
#pragma warning disable 618
                    FileStream fs = new FileStream(fileSplit, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
                    BinaryReader r = new BinaryReader(fs);
                    kSplit = r.ReadInt32();

                    if (kSplit > 0)
                    {
                        for (i = 1; i <= kSplit; i++)
                        {
                            xSpl[i] = r.ReadDouble();
                            ySpl[i] = r.ReadDouble();
                        }
                    }
                    r.Close();
                    fs.Close();
                }

                // A candidate is considered only when both coordinates are nonzero. It is not
                // added if it lies within 0.5 of an existing point. For example, existing (10, 10)
                // and new (10.3, 10.3) are about 0.42 apart, so the new point is not added.
                if (xSplit != 0 && ySplit != 0)
                {
                    int j = 0;
                    if (kSplit > 0)
                    {
                        for (i = 1; i <= kSplit; i++)
                        {
                            double x1 = xSpl[i] - xSplit;
                            double y1 = ySpl[i] - ySplit;
                            double rad = Math.Sqrt(x1 * x1 + y1 * y1);

                            if (rad < 0.5)
                            {
                                j = j + 1;
                                break;
                            }
                        }
                    }

                    if (j == 0)
                    {
                        kSplit = kSplit + 1;
                        xSpl[kSplit] = xSplit;
                        ySpl[kSplit] = ySplit;
                    }
                }

                // The file is rewritten here even when no point was added.
                if (File.Exists(fileSplit) == true)
                {
                    File.Delete(fileSplit);
                }

#pragma warning disable 618
                FileStream fs1 = new FileStream(fileSplit, FileMode.CreateNew);
#pragma warning restore 618
                BinaryWriter bw = new BinaryWriter(fs1);
                bw.Write(kSplit);

                if (kSplit > 0)
                {
                    for (i = 1; i <= kSplit; i++)
                    {
                        bw.Write(xSpl[i]);
                        bw.Write(ySpl[i]);
                    }
                }
                bw.Close();
                fs1.Close();
            }

            if (iParam == 2)
            {
                kSplit = 0;

                if (File.Exists(fileSplit) == true)
                {
#pragma warning disable 618
                    FileStream fs = new FileStream(fileSplit, FileMode.Open, FileAccess.Read);
#pragma warning restore 618
                    BinaryReader r = new BinaryReader(fs);
                    kSplit = r.ReadInt32();

                    if (kSplit > 0)
                    {
                        for (i = 1; i <= kSplit; i++)
                        {
                            xSpl[i] = r.ReadDouble();
                            ySpl[i] = r.ReadDouble();
                        }
                    }
                    r.Close();
                    fs.Close();
                }
            }

            if (iParam == 3)
            {
                if (File.Exists(fileSplit) == true)
                {
                    File.Delete(fileSplit);
                }

#pragma warning disable 618
                FileStream fs = new FileStream(fileSplit, FileMode.CreateNew);
#pragma warning restore 618
                BinaryWriter bw = new BinaryWriter(fs);
                // In this mode the incoming kSplit and arrays are written as given, with no
                // merging or duplicate check.
                bw.Write(kSplit);

                if (kSplit > 0)
                {
                    for (i = 1; i <= kSplit; i++)
                    {
                        bw.Write(xSpl[i]);
                        bw.Write(ySpl[i]);
                    }
                }

                bw.Close();
                fs.Close();
            }
        }
#endregion // SPLIT

#region LINE


        /// <summary>
        /// Reads lines 
        /// </summary>
        public void LinesMining(int kPnt,
                                string[] namePnt,
                                double[] xPnt,
                                double[] yPnt,
                                double[] zPnt,
                                out int kLine,
                                int[] nLineCode,
                                int[] nLongRad,
                                double[] sWidLine,
                                double[] dstLine,
                                double[] rRadLine,
                                double[] xRadLine,
                                double[] yRadLine,
                                int[] k1,
                                int[] k2,
                                string[] nameLin,
                                double[] xLin,
                                double[] yLin,
                                double[] zLin,
                                out int iCond,
                                int[] kt,
                                string[] nameAdd,
                                double[] xAdd,
                                double[] yAdd,
                                double[] zAdd)
        {
            // Reads a text file chosen by the user. A line with one token starts a new line
            // definition, and "2" sets its radius flag rRadLine to 1. The names on other lines are
            // gathered in nameAdd and resolved against namePnt[0..kPnt]. Each resolved line
            // appends its points to xLin/yLin/zLin and its index range to k1/k2. iCond is -99 on
            // cancel, a bad type token, or any unresolved name.
            Stream myStream;
            char[] delim;
            string[] array;
            string smyStream, sTmp = "";
            string message = "";
            int l1, j, i, iMiss, kTask, iFound;
            double rad1 = 0;
            kTask = 0;
            iCond = 0;
            kLine = 0;
            j = i = iMiss = 0;
            message = "Points weren't found: ";

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Title = "Lines' Data";
            openFileDialog1.Filter = "All files (*.*)|*.*";
            openFileDialog1.FileName = sTmp;
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            // Cancelling the dialog leaves kLine 0 and sets iCond to -99.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if ((myStream = openFileDialog1.OpenFile()) != null)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    sTmp = openFileDialog1.FileName;

                    // The file is opened a second time by name for line reading. Both readers are
                    // disposed by the using statements below.
                    StreamReader sr = new StreamReader(sTmp);
                    l1 = 0;
                    iMiss = 0;
                    delim = new char[2]; delim[0] = ' '; delim[1] = ',';

                    int nBegSimb = 0;
                    int nCountMaxSimvol = 50;
                    rad1 = 0;
                    kTask = 0;

                    using (myStream)
                    using (sr)
                    while ((smyStream = sr.ReadLine()) != null)
                    {
                        l1 = l1 + 1;
                        // As the code below uses them, nBegSimb is the token count and the tokens
                        // are in array[1..nBegSimb]. A blank line gives 0 and is skipped.
                        MiningGeometry.ShareString(smyStream, nCountMaxSimvol, delim, out nBegSimb, out array);

                        if (nBegSimb == 0)
                        {
                            continue;
                        }

                        // The first one-token line is accepted whatever its text. Only "2" sets
                        // the radius flag.
                        if (nBegSimb == 1 && kTask == 0)
                        {
                            rad1 = 0;
                            if (array[1] == "2")
                                rad1 = 1;
                            continue;
                        }

                        // Later one-token lines must be "1" or "2". Otherwise the 1-based file
                        // line number is shown and reading stops with iCond -99.
                        if (nBegSimb == 1 && array[1] != "1" && array[1] != "2")
                        {
                            sTmp = Convert.ToString(l1);
                            MessageBox.Show(sTmp, "File's line - error line's type");
                            iCond = -99;
                            return;
                        }

                        // A new header closes the line gathered so far if it has at least two
                        // names. With exactly one name gathered, the header falls through to the
                        // loop below and is stored as another name.
                        if (nBegSimb == 1 && kTask > 1)
                        {
                            for (i = 1; i <= kTask; i++)
                            {
                                iFound = 0;
                                for (int i1 = 0; i1 <= kPnt; i1++)
                                {
                                    if (nameAdd[i] == namePnt[i1])
                                    {
                                        iFound = iFound + 1;
                                        xAdd[i] = xPnt[i1];
                                        yAdd[i] = yPnt[i1];
                                        zAdd[i] = zPnt[i1];
                                        break;
                                    }
                                }

                                // Missing names accumulate in one message across the whole file.
                                // The eleventh missing name aborts at once with iCond -99.
                                if (iFound == 0)
                                {
                                    iMiss = iMiss + 1;
                                    message = message + nameAdd[i] + ";";
                                    if (iMiss > 10)
                                    {
                                        MessageBox.Show(message, "Lines' Forming",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Warning);
                                        iCond = -99;
                                        return;
                                    }
                                }
                            }

                            // Only the point count kt and the radius flag carry data. The other
                            // per-line attributes are set to 1 or 0.
                            kLine = kLine + 1;
                            kt[kLine] = kTask;
                            nLineCode[kLine] = 1;
                            nLongRad[kLine] = 0;
                            sWidLine[kLine] = 0;
                            dstLine[kLine] = 0;
                            rRadLine[kLine] = rad1;
                            xRadLine[kLine] = 0;
                            yRadLine[kLine] = 0;


                            // j continues across lines, so the points of all lines sit one after
                            // another in xLin from index 1. Each point is named by its running
                            // index.
                            for (i = 1; i <= kTask; i++)
                            {
                                j = j + 1;
                                nameLin[j] = string.Format("{0}", j);
                                xLin[j] = xAdd[i];
                                yLin[j] = yAdd[i];
                                zLin[j] = zAdd[i];
                            }

                            kTask = 0;
                            rad1 = 0;
                            if (array[1] == "2")
                                rad1 = 1;
                            continue;
                        }

                        // Each token of a non-header line is one point name appended to the
                        // current line.
                        for (int i1 = 1; i1 <= nBegSimb; i1++)
                        {
                            kTask = kTask + 1;
                            nameAdd[kTask] = array[i1];
                        }
                    }
                }
                myStream.Close();

                // After the last line of the file, the final gathered line is closed in the same
                // way as at a header.
                if (kTask > 1)
                {
                    for (i = 1; i <= kTask; i++)
                    {
                        l1 = 0;
                        for (int i1 = 0; i1 <= kPnt; i1++)
                        {
                            if (nameAdd[i] == namePnt[i1])
                            {
                                l1 = l1 + 1;
                                xAdd[i] = xPnt[i1];
                                yAdd[i] = yPnt[i1];
                                zAdd[i] = zPnt[i1];
                                break;
                            }
                        }

                        if (l1 == 0)
                        {
                            iMiss = iMiss + 1;
                            message = message + nameAdd[i] + ";";
                            if (iMiss > 10)
                            {
                                MessageBox.Show(message, "Lines' Forming",
                                                 MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                iCond = -99;
                                return;
                            }
                        }
                    }

                    kLine = kLine + 1;
                    kt[kLine] = kTask;

                    nLineCode[kLine] = 1;
                    nLongRad[kLine] = 0;
                    sWidLine[kLine] = 0;
                    dstLine[kLine] = 0;
                    rRadLine[kLine] = rad1;
                    xRadLine[kLine] = 0;
                    yRadLine[kLine] = 0;

                    for (i = 1; i <= kTask; i++)
                    {
                        j = j + 1;
                        nameLin[j] = string.Format("{0}", j);
                        xLin[j] = xAdd[i];
                        yLin[j] = yAdd[i];
                        zLin[j] = zAdd[i];
                    }
                }

                // First and last xLin index of each line. For example, kt[1] = 3 and kt[2] = 4
                // give k1/k2 = 1/3 and 4/7. With kLine 0 this still reads kt[1].
                k1[1] = 1;
                k2[1] = kt[1];
                if (kLine > 1)
                {
                    for (l1 = 2; l1 <= kLine; l1++)
                    {
                        k1[l1] = k2[l1 - 1] + 1;
                        k2[l1] = k2[l1 - 1] + kt[l1];
                    }
                }

                // Even when lines were built, any missing name ends with a warning and iCond -99.
                if (iMiss > 0)
                {
                    MessageBox.Show(message, "Lines' Forming", MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    iCond = -99;
                    return;
                }
            }
            else
                iCond = -99;
        }
#endregion // LINE
		#endregion
    }
}
