/*
 * Reads and writes the binary section-profile files and paints a cross-section view during a
 * Windows Forms paint event. The view covers point and line geometry, the two bounding wells with
 * their layer depths, pattern items stored for a well pair, a single-well layer column with
 * pattern fills, and the choice of the well pair nearest a picked point. PointsDraw, LinesDraw and
 * SideWellDraw map world coordinates to pixels through BorderPointMerger.XYtoWIN. The file methods
 * use BinaryWriter/BinaryReader with length-prefixed strings, so each reader must consume fields
 * in exactly the order its writer stored them. Counts read from files drive loops that start at
 * index 1, while PointsDraw runs from 0 through kPnt. Several methods also rely on instance
 * members such as fileAdd, nVert, xVert, brColor, pnColor and fsymbPnt.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace MyProfile
{
    public partial class MyClass
    {
//**************************************************************************
//                            KeepLoadNet
//**************************************************************************        
        public void KeepLoadNet(int iParam, string fNetProfile, ref double azLine, ref double distLine, ref int kGeoLine, int[] nDop1, int[] nDop2, string[] sWork1, string[] sWork2,
            double[] xDop, double[] yDop)
        {
            // Saves (iParam 1) or loads (iParam 2) a section-line record, and any other iParam
            // does nothing. The record is azimuth and distance doubles, then a group count. For
            // each group k from 1 come its begin and end indices, then for every index in that
            // inclusive range two strings and an x and y double. Group ranges come from
            // nDop1/nDop2, so the item arrays must be sized past the largest end index.
            int kBeg, kEnd;
            if (iParam == 1)
            {
                // The file is deleted first so that FileMode.CreateNew below cannot fail on an
                // existing file; the new file then holds only this save.
                if (File.Exists(fNetProfile))
                {
                    File.Delete(fNetProfile);
                }
                FileStream fProj = new FileStream(fNetProfile, FileMode.CreateNew);
                BinaryWriter binWriter = new BinaryWriter(fProj);

                binWriter.Write(azLine);//double
                binWriter.Write(distLine);
                binWriter.Write(kGeoLine);
                // With kGeoLine zero or negative only the three header values are written, and
                // loading such a file leaves the arrays untouched.
                if (kGeoLine > 0)
                {
                    for (int k = 1; k <= kGeoLine; k++)
                    {
                        binWriter.Write(nDop1[k]); //int
                        binWriter.Write(nDop2[k]);
                        kBeg = nDop1[k];
                        kEnd = nDop2[k];
                        // Example: groups [1..3] and [4..4] store indices 1, 2, 3 and then 4;
                        // ranges are written as given, so overlapping ranges store the same items
                        // twice.
                        for (int i = kBeg; i <= kEnd; i++)
                        {
                            binWriter.Write(sWork1[i]);
                            // BinaryWriter prefixes each string with its length, which is what
                            // lets ReadString below find where one string ends and the next value
                            // starts.
                            binWriter.Write(sWork2[i]); //string поэтому читать из файла ниже
                            binWriter.Write(xDop[i]);
                            binWriter.Write(yDop[i]);
                        }
                    }
                }

                binWriter.Close();
                fProj.Close();
            }

            if (iParam == 2)
            {
                // The count is cleared before the existence check, so a missing file reads as no
                // groups while azLine and distLine keep the values passed in.
                kGeoLine = 0;
                if (File.Exists(fNetProfile))
                {
                    FileStream fProj = new FileStream(fNetProfile, FileMode.Open, FileAccess.Read);
                    BinaryReader binReader = new BinaryReader(fProj);
                    try
                    {
                        azLine = binReader.ReadDouble();
                        distLine = binReader.ReadDouble();
                        kGeoLine = binReader.ReadInt32();
                        if (kGeoLine > 0)
                        {
                            // Reads mirror the write order exactly; any change to the field order
                            // above must be made here too, or every value after it is misread.
                            for (int k1 = 1; k1 <= kGeoLine; k1++)
                            {
                                nDop1[k1] = binReader.ReadInt32();
                                nDop2[k1] = binReader.ReadInt32();
                                kBeg = nDop1[k1];
                                kEnd = nDop2[k1];
                                for (int i = kBeg; i <= kEnd; i++)
                                {
                                    sWork1[i] = binReader.ReadString();
                                    sWork2[i] = binReader.ReadString();
                                    xDop[i] = binReader.ReadDouble();
                                    yDop[i] = binReader.ReadDouble();
                                }
                            }
                        }
                    }
                    catch (Exception theException)
                    {
                        // A truncated or malformed file raises an exception that is only reported
                        // on the console; whatever was read before the failure stays in the ref
                        // arguments and arrays.
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        fProj.Close();
                        binReader.Close();
                    }
                }
            }
        }

//**************************************************************************
//                            KeepChange
//**************************************************************************        
        public void KeepChange(string fileWell, int nOrder, string wellName, double xWell, double yWell, double zWell,
            double subSoil, int kLayer, int[] nLayer, double[] hLayer)
        {
            // Replaces the nOrder-th record (counting from 1) of the well file with the given
            // well. Every record is copied into the scratch file fileAdd with the new values
            // substituted at that position, then the scratch file is copied back over the
            // original. Each record is a name, four doubles, a layer count and that many
            // int/double pairs. kRec counts the records written to the scratch file and is how
            // many get copied back.
            int kv = 0, nr = 0, kRec = 0;
            string wellName2;
            double xWell2, yWell2, zWell2, subSoil2;
            int kLayer2;

            // When the well file is absent nothing is read, kRec stays 0 and neither file is
            // touched.
            if (File.Exists(fileWell))
            {
                if (File.Exists(fileAdd))
                {
                    File.Delete(fileAdd);
                }
                FileStream fProj = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter binWriter = new BinaryWriter(fProj);

                FileStream fProj2 = new FileStream(fileWell, FileMode.Open, FileAccess.Read);
                BinaryReader binReader = new BinaryReader(fProj2);
                try
                {
                    // BinaryReader.ReadString does not return null, so this loop ends only when a
                    // read past the end of the file throws; the catch below absorbs that as the
                    // end of the scan.
                    while ((wellName2 = binReader.ReadString()) != null)
                    {
                        xWell2 = binReader.ReadDouble();    //double
                        yWell2 = binReader.ReadDouble();    //double
                        zWell2 = binReader.ReadDouble();    //double
                        subSoil2 = binReader.ReadDouble();  //double
                        kv = binReader.ReadInt32();         //integer
                        // The instance arrays nVert and xVert serve as a buffer for the old
                        // record's layer pairs, so they must be large enough for the biggest layer
                        // count in the file.
                        for (int k = 1; k <= kv; k++)
                        {
                            nVert[k] = binReader.ReadInt32();
                            xVert[k] = binReader.ReadDouble();
                        }
                        nr++;
                        // Only a record read in full reaches this point, so a record cut short by
                        // end of file is never copied. If nOrder is 0 or larger than the record
                        // count, every record is copied unchanged and the rewrite below keeps the
                        // same content.
                        if (nr == nOrder)
                        {
                            // The old record at this position has already been consumed above, so
                            // the replacement takes its slot rather than being inserted beside it.
                            kRec++;
                            binWriter.Write(wellName);
                            binWriter.Write(xWell);
                            binWriter.Write(yWell);
                            binWriter.Write(zWell);
                            binWriter.Write(subSoil);
                            binWriter.Write(kLayer);
                            kLayer2 = kLayer;
                            for (int k = 1; k <= kLayer2; k++)
                            {
                                binWriter.Write(nLayer[k]);
                                binWriter.Write(hLayer[k]);
                            }
                        }
                        else
                        {
                            kRec++;
                            binWriter.Write(wellName2);
                            binWriter.Write(xWell2);
                            binWriter.Write(yWell2);
                            binWriter.Write(zWell2);
                            binWriter.Write(subSoil2);
                            binWriter.Write(kv);
                            for (int k = 1; k <= kv; k++)
                            {
                                binWriter.Write(nVert[k]);
                                binWriter.Write(xVert[k]);
                            }
                        }
                    }
                }
                catch (Exception theException)
                {
                    // End of file ends the loop through this handler, so the message is printed on
                    // every run that reaches the end, not only for a damaged file.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fProj2.Close();
                    binReader.Close();
                    binWriter.Close();
                    fProj.Close();
                }
            }

            // The copy-back reads exactly the kRec records the first pass wrote. It reuses the
            // parameter variables and the caller's nLayer and hLayer arrays as buffers, so those
            // arrays must fit the largest layer count. After the call they hold the layers of the
            // last record in the file.
            if (kRec > 0)
            {
                if (File.Exists(fileWell))
                {
                    // Delete then CreateNew, as above, so the well file is rebuilt from the
                    // scratch copy alone.
                    File.Delete(fileWell);
                }
                FileStream fProj = new FileStream(fileWell, FileMode.CreateNew);
                BinaryWriter binWriter = new BinaryWriter(fProj);

                FileStream fProj2 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader binReader = new BinaryReader(fProj2);
                for (int k = 1; k <= kRec; k++)
                {
                    wellName = binReader.ReadString();  //string
                    xWell = binReader.ReadDouble();
                    yWell = binReader.ReadDouble();
                    zWell = binReader.ReadDouble();
                    subSoil = binReader.ReadDouble();
                    kLayer = binReader.ReadInt32();
                    for (int k1 = 1; k1 <= kLayer; k1++)
                    {
                        nLayer[k1] = binReader.ReadInt32();
                        hLayer[k1] = binReader.ReadDouble();
                    }
                    binWriter.Write(wellName);
                    binWriter.Write(xWell);
                    binWriter.Write(yWell);
                    binWriter.Write(zWell);
                    binWriter.Write(subSoil);
                    binWriter.Write(kLayer);
                    for (int k1 = 1; k1 <= kLayer; k1++)
                    {
                        binWriter.Write(nLayer[k1]);
                        binWriter.Write(hLayer[k1]);
                    }
                }
                fProj2.Close();
                binReader.Close();
                binWriter.Close();
                fProj.Close();
            }
        }

//**************************************************************************
//                                 PointsDraw
//**************************************************************************
        public void PointsDraw(PaintEventArgs e, int iParam, int kPnt, string[] namePnt, double[] xPnt, double[] yPnt,
            double[] zPnt, double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt, double scaleWin, double xBeg,
            double yBeg, int xWin, int yWin, int[] nCode1, int[] nCode2, int kSymbPnt, int[] numRec, int[] numbUser,
            int[] ixSqu, int[] iySqu, int[] nColor, SolidBrush[] brCol, Pen[] pnCol)
        {
            // Draws each point k from 0 through kPnt, so the arrays need kPnt + 1 entries. Below
            // -1 nothing is drawn, and -1 draws a 2×2 marker plus the point's symbol. At 0 or
            // above a 3×3 marker and symbol are drawn, followed by a label at the separate
            // inscription position: the name when iParam is 0 and the Z value when it is greater.
            int ipen;
            string s2, s3, rovn;
            int kVertex = 0, ixScr, iyScr, ixScr1, iyScr1, ih, iOrder = 0;
            int ixSquare = 0, iySquare = 0, nColor2;

            Graphics g = e.Graphics;
            // ih is the label font size in points and also the pixel offset used to place labels
            // of points that have no symbol.
            ih = 7;
            // A count of zero or less returns before any GDI object is made, so point 0 is drawn
            // only when kPnt is at least 1.
            if (kPnt <= 0)
            {
                return;
            }
            SolidBrush sBrush7 = new SolidBrush(Color.Black);
            SolidBrush sBrush2 = new SolidBrush(Color.Black);
            Pen mypen = new Pen(Color.Black);
            mypen.Width = 1;
            Font fontPnt = new Font("Bold", (float)ih);
            // The brushes, pen and font already exist at this check, so this early exit must
            // dispose them itself.
            if (iParam < -1)
            {
                sBrush7.Dispose(); sBrush2.Dispose(); mypen.Dispose(); fontPnt.Dispose();
                return;
            }
            if (iParam == -1)
            {
                for (int k = 0; k <= kPnt; k++)
                {   //draw points
                    BorderPointMerger.XYtoWIN(xPnt[k], yPnt[k], scaleWin, xBeg, yBeg, xWin, yWin, out ixScr, out iyScr);
                    // A point is skipped only when both pixel coordinates come back as zero.
                    if (ixScr != 0 || iyScr != 0)
                    {
                        g.FillRectangle(sBrush7, ixScr - 1, iyScr - 1, 2, 2);
                        kVertex = 0;
                        // A positive nCode1 entry is the symbol code passed to SelSymbPnt with
                        // fsymbPnt; zero or negative means a bare marker with no symbol.
                        if (nCode1[k] > 0)
                        {
                            kVertex = nCode1[k];

                        }
                        if (kVertex > 0)
                        {
                            SelSymbPnt(fsymbPnt, kVertex, kSymbPnt, numRec, numbUser, out iOrder, out ixSquare,
                                out iySquare, out s3, out nColor2, ixSqu, iySqu, nColor, out rovn, out ipen);
                            // The symbol box is centered on the point: with ixScr 100 and a box 9
                            // wide, integer division gives 100 - 4 = 96 as its left edge.
                            ixScr1 = ixScr - ixSquare / 2;
                            iyScr1 = iyScr - iySquare / 2;
                            // iOrder 0 paints the symbol as a pixel pattern through SignDraw from
                            // ixSqu/iySqu/nColor. A positive iOrder draws it as the text rovn with
                            // height iySquare. brColor here is the instance field.
                            if (iOrder == 0)
                            {
                                BorderPointMerger.SignDraw(e, ixScr1, iyScr1, nColor2, ixSqu, iySqu, nColor, brColor);
                            }
                            if (iOrder > 0)
                            {
                                BorderPointMerger.DrawText(e, rovn, iySquare, ixScr1, iyScr1, ipen, brColor);
                            }

                        }
                    }
                }
            }
            else  //iParam >= 0
            {
                for (int k = 0; k <= kPnt; k++)
                {
                    BorderPointMerger.XYtoWIN(xPnt[k], yPnt[k], scaleWin, xBeg, yBeg, xWin, yWin, out ixScr, out iyScr);
                    if (ixScr != 0 || iyScr != 0)
                    {  //draw points
                        g.FillRectangle(sBrush7, ixScr - 2, iyScr - 2, 3, 3);
                        kVertex = 0;
                        if (nCode1[k] > 0)
                        {
                            kVertex = nCode1[k];

                        }
                        if (kVertex > 0)
                        {
                            SelSymbPnt(fsymbPnt, kVertex, kSymbPnt, numRec, numbUser, out iOrder, out ixSquare,
                                out iySquare, out s3, out nColor2, ixSqu, iySqu, nColor, out rovn, out ipen);
                            ixScr1 = ixScr - ixSquare / 2;
                            iyScr1 = iyScr - iySquare / 2;
                            if (iOrder == 0)
                            {
                                BorderPointMerger.SignDraw(e, ixScr1, iyScr1, nColor2, ixSqu, iySqu, nColor, brColor);
                            }
                            if (iOrder > 0)
                            {
                                BorderPointMerger.DrawText(e, rovn, iySquare, ixScr1, iyScr1, ipen, brColor);
                            }
                        }

                        // The label has its own world position in xPntInscr/yPntInscr and is
                        // converted separately from the point itself.
                        if (iParam == 0)
                        {
                            BorderPointMerger.XYtoWIN(xPntInscr[k], yPntInscr[k], scaleWin, xBeg, yBeg, xWin, yWin,
                                out ixScr, out iyScr);
                            if (ixScr != 0 || iyScr != 0)
                            {
                                // With a symbol, a horizontal name starts at the box's right edge
                                // and top. It is rotated 270 degrees instead when iHorVerPnt is
                                // positive or the symbol is text.
                                if (kVertex > 0)
                                {
                                    if (iHorVerPnt[k] == 0 && iOrder == 0)
                                    {
                                        g.DrawString(namePnt[k], fontPnt, sBrush7,
                                                        (float)(ixScr + ixSquare / 2), (float)(iyScr - iySquare / 2));
                                    }
                                    if (iHorVerPnt[k] > 0 || iOrder > 0)
                                    {//RotateText
                                        BorderPointMerger.RotText(e, namePnt[k], ixScr, iyScr - 3, ih, 270, sBrush7, 0);
                                    }
                                }

                                if (kVertex == 0)
                                {
                                    // Without a symbol the offsets come from ih: with ih 7 a
                                    // horizontal name starts 3 pixels right and 5 pixels above the
                                    // inscription point (7 / 2 = 3 in integer division, -7 + 2 =
                                    // -5).
                                    if (iHorVerPnt[k] == 0)
                                    {
                                        g.DrawString(namePnt[k], fontPnt, sBrush7,
                                                        (float)(ixScr + ih / 2), (float)(iyScr - ih + 2));
                                    }
                                    if (iHorVerPnt[k] > 0)
                                    {//RotateText
                                        BorderPointMerger.RotText(e, namePnt[k], ixScr, iyScr - ih / 2, ih, 270, sBrush7, 0);
                                    }
                                }
                            }
                        }
                        if (iParam > 0)
                        {  //точки надписи Z
                            BorderPointMerger.XYtoWIN(xPntInscr[k], yPntInscr[k], scaleWin, xBeg, yBeg, xWin, yWin,
                                out ixScr, out iyScr);
                            if (ixScr != 0 || iyScr != 0)
                            {
                                // Z is formatted with two decimals, e.g. 12.3 becomes "12.30";
                                // points whose Z is exactly 0 get no label.
                                s2 = string.Format("{0:F2}", zPnt[k]);
                                if (kVertex > 0 && zPnt[k] != 0)
                                {
                                    if (iHorVerPnt[k] == 0 && iOrder == 0)
                                    {
                                        g.DrawString(s2, fontPnt, sBrush7,
                                                        (float)(ixScr + ixSquare / 2), (float)(iyScr - ih + 2));
                                    }
                                    if (iHorVerPnt[k] > 0 || iOrder > 0)
                                    {//RotateText
                                        BorderPointMerger.RotText(e, s2, ixScr, iyScr - 3, ih, 270, sBrush7, 0);
                                    }
                                }
                                if (kVertex == 0 && zPnt[k] != 0)
                                {
                                    if (iHorVerPnt[k] == 0)
                                    {
                                        g.DrawString(s2, fontPnt, sBrush7,
                                                        (float)(ixScr + ih / 2), (float)(iyScr - ih + 2));
                                    }
                                    if (iHorVerPnt[k] > 0)
                                    {//RotateText
                                        BorderPointMerger.RotText(e, s2, ixScr, iyScr - ih / 2, ih, 270, sBrush7, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            sBrush7.Dispose(); sBrush2.Dispose(); mypen.Dispose(); fontPnt.Dispose();
        }

//************************************************************************************************
//                            LinesDraw
//************************************************************************************************
        public void LinesDraw(PaintEventArgs e, int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin, double scaleWin,
            double xBeg, double yBeg, int xWin, int yWin, int iPar)
        {
            // Draws kLine polylines. Polyline i runs over vertices k1[i] through k2[i] and is
            // drawn segment by segment from vertex j - 1 to j with the pen pnColor[iPar].
            Graphics g = e.Graphics;
            int kBeg, kEnd, iyScr, ixScr, ixScr1, iyScr1;
            if (kLine <= 0)
            {
                return;
            }
            double dxLin, dyLin, rLin;
            // The pen comes from the instance array and is shared, so setting its Width below also
            // leaves it at 2 for every other user of pnColor[iPar].
            Pen mypen = pnColor[iPar];
            if (kLine > 0)
            {
                for (int i = 1; i <= kLine; i++)
                {
                    kBeg = k1[i];
                    kEnd = k2[i];
                    // A polyline whose k1[i] equals k2[i] has one vertex and draws nothing.
                    for (int j = kBeg + 1; j <= kEnd; j++)
                    {
                        dxLin = xLin[j] - xLin[j - 1];
                        dyLin = yLin[j] - yLin[j - 1];
                        rLin = Math.Sqrt(dxLin * dxLin + dyLin * dyLin);
                        // Segments shorter than 0.003 world units are skipped; for example a step
                        // of (0.002, 0.001) has length about 0.0022 and is not drawn.
                        if (rLin < 0.003)
                        {
                            continue;
                        }

                        BorderPointMerger.XYtoWIN(xLin[j - 1], yLin[j - 1], scaleWin, xBeg, yBeg, xWin, yWin, out ixScr, out iyScr);
                        // Unlike PointsDraw, a segment is dropped when either pixel coordinate of
                        // either end is zero.
                        if (ixScr != 0 && iyScr != 0)
                        {
                            BorderPointMerger.XYtoWIN(xLin[j], yLin[j], scaleWin, xBeg, yBeg, xWin, yWin, out ixScr1, out iyScr1);
                            if (ixScr1 != 0 && iyScr1 != 0)
                            {
                                Point p3 = new Point(ixScr, iyScr);
                                Point p4 = new Point(ixScr1, iyScr1);
                                mypen.Width = 2;
                                g.DrawLine(mypen, p3, p4);

                            }
                        }
                    }
                }
            }
        }

//************************************************************************************************
//                            SideWellDraw
//************************************************************************************************
        public void SideWellDraw(PaintEventArgs e, double xminWell, double yminWell, double xmaxWell, double ymaxWell,
            double scaleWellToWin, double xWellBegX, double yWellBegY, int xWellBegWin, int yWellBegWin,
            string sName1, double x1Well, double y1Well, double z1Well, double s1Soil, int k1Layer, int[] n1Layer,
            double[] h1Layer, string sName2, double x2Well, double y2Well, double z2Well, double s2Soil, int k2Layer,
            int[] n2Layer, double[] h2Layer)
        {
            // Labels the two wells bounding a section, the left well at xminWell and the right one
            // at xmaxWell. Each well gets its name and top elevation, a tick with the cumulative
            // depth at the base of each layer, and the layer number halfway down each layer.
            // Depths go down from the well top z by the thicknesses in h1Layer/h2Layer summed from
            // index 1.
            Graphics g = e.Graphics;
            double xWell, yWell, summa, summa2;
            int xWinScr, yWinScr, xWinScr2, yWinScr2;
            int ih = 10, ih2 = 10; 
            string s;
            Pen mypen;
            Font fh11;
            Font fh10;
            SolidBrush brYellow;
            mypen = new Pen(Color.Black, 2);

            fh11 = new Font("Arial", ih, FontStyle.Italic);
            // brColor[1] comes from the instance array and is not disposed here, unlike the pen
            // and fonts created in this method.
            brYellow = brColor[1];
            fh10 = new Font("Arial", ih2, FontStyle.Bold);

            summa = 0;
            for (int i = 1; i <= k1Layer; i++)
            {
                summa += h1Layer[i];
            }
            summa2 = 0;
            for (int i = 1; i <= k2Layer; i++)
            {
                summa2 += h2Layer[i];
            }

//***************************************
//  1 Left Well
//***************************************
            xWell = xminWell;
            yWell = z1Well - summa;

            BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                        out xWinScr, out yWinScr);

            yWell = z1Well;
            BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                        out xWinScr2, out yWinScr2);

            // The header is the name, a dash and the top elevation with two decimals, e.g. well
            // "W1" at 120.5 gives "W1-120.50". It is placed 3·ih left of and 2·ih above the top.
            s = sName1 + "-" + string.Format("{0:F2}", z1Well); //изобразим z coord 
            g.DrawString(s, fh11, brYellow, (float)(xWinScr2 - 3 * ih), (float)(yWinScr2 - 2 * ih));

            // summa is reset because the total computed above is reused as the running depth.
            // Example with z1Well 100 and thicknesses 2 and 3: layer 1 gets its number at 99 and a
            // tick at 98 labelled "2.00"; layer 2 gets a tick at 95 labelled "5.00" and its number
            // at 96.5.
            summa = 0; 
            for (int i = 1; i <= k1Layer; i++) {
                summa += h1Layer[i];
                if (i == 1)
                {
                    // For the first layer the midpoint is z - h/2, the same value the i > 1 branch
                    // would give, since summa then equals h1Layer[1].
                    yWell = z1Well - 0.5 * h1Layer[i]; // глубина точки обрезки слоев
                    BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                                out xWinScr, out yWinScr);

                    s = String.Format("{0}", n1Layer[i]); //номера слоев
                    g.DrawString(s, fh10, brYellow, (float)(xWinScr - 3 * ih), (float)(yWinScr - ih));
                }
                yWell = z1Well - summa ; //куда поставить метку длины слоя
                BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                            out xWinScr, out yWinScr);

                // Left-well ticks extend 5 pixels to the left and their labels sit left of the
                // well; the right-well loop below mirrors this toward the right.
                g.DrawLine(mypen, xWinScr, yWinScr, xWinScr - 5, yWinScr);

                s = String.Format("{0:F2}", summa); //длина слоя по абсолютной оси z в ПС
                g.DrawString(s, fh11, brYellow, (float)(xWinScr - 3 * ih - ih / 2), (float)(yWinScr - ih));

                if (i > 1)
                {
                    yWell = z1Well - summa + 0.5 * h1Layer[i];
                    BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                                out xWinScr, out yWinScr);

                    s = String.Format("{0}", n1Layer[i]);
                    g.DrawString(s, fh10, brYellow, (float)(xWinScr - 3 * ih), (float)(yWinScr - ih));
                }
            }

//***************************************
//  2 Right Well
//***************************************
            xWell = xmaxWell;
            yWell = z2Well - summa2;

            BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                        out xWinScr, out yWinScr);

            yWell = z2Well;
            BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                        out xWinScr2, out yWinScr2);

            s = sName2 + "-" + string.Format("{0:F2}", z2Well);
            // The right header is shifted a fixed 15 pixels left rather than 3·ih.
            g.DrawString(s, fh11, brYellow, (float)(xWinScr2 - 15), (float)(yWinScr2 - 2 * ih));


            summa2 = 0;
            for (int i = 1; i <= k2Layer; i++)
            {
                summa2 += h2Layer[i];
                if (i == 1)
                {
                    yWell = z2Well - 0.5 * h2Layer[i]; // глубина точки обрезки слоев
                    BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                                out xWinScr, out yWinScr);

                    s = String.Format("{0}", n2Layer[i]);
                    g.DrawString(s, fh10, brYellow, (float)(xWinScr + ih), (float)(yWinScr - ih));
                }
                yWell = z2Well - summa2; //куда поставить метку обрезки слоя
                BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                            out xWinScr, out yWinScr);

                g.DrawLine(mypen, xWinScr, yWinScr, xWinScr + 5, yWinScr);

                s = String.Format("{0:F2}", summa2); //длина слоя по абсолютной оси z в ПС
                g.DrawString(s, fh11, brYellow, (float)(xWinScr + ih / 2), (float)(yWinScr - ih));

                if (i > 1)
                {
                    yWell = z2Well - summa2 + 0.5 * h2Layer[i];
                    BorderPointMerger.XYtoWIN(xWell, yWell, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin,
                                out xWinScr, out yWinScr);
                    s = String.Format("{0}", n2Layer[i]);
                    g.DrawString(s, fh10, brYellow, (float)(xWinScr + ih), (float)(yWinScr - ih));
                }
            }
            mypen.Dispose();
            fh11.Dispose();
            fh10.Dispose();
        }
//**************************************************************************************
//                              LoadProfItem
//**************************************************************************************
        public void LoadProfItem(PaintEventArgs e, string fProfItem, string sName1, string sName2,
              int[] ixSqu, int[] iySqu, int[] nColorItm, SolidBrush[] brColor)
        {
            // Scans the item file and draws each record whose well pair matches sName1/sName2 in
            // either order. A record holds two names, an int kept in ixSquare, a pixel anchor ix,
            // iy and a point count. A positive count is followed by that many offset/color
            // triples, and a zero count by a font size and a text.
            Graphics g = e.Graphics;
            string name1;
            string name2;

            string s = "";
            int ix, iy, kColor, icolor;
            int ih = 50;

            // Separators handed to ShareString when the text label is split.
            char[] znaki = { ' ', ',', '\t' };
            int k;

            int ixSquare;
            int kPntItm, ixScr1, iyScr1, korder = 0;
            if (File.Exists(fProfItem))
            {
                FileStream f = new FileStream(fProfItem, FileMode.Open, FileAccess.Read);
                BinaryReader binReader = new BinaryReader(f);
                try
                {
                    // ReadString never yields null, so the scan ends when reading past the last
                    // record throws and the catch below handles it; records already drawn stay on
                    // screen.
                    while ((name1 = binReader.ReadString()) != null)
                    {
                        name2 = binReader.ReadString();     //string

                        ixSquare = binReader.ReadInt32();   //integer
                        ix = binReader.ReadInt32();         //integer
                        iy = binReader.ReadInt32();         //integer
                        kPntItm = binReader.ReadInt32();    //integer
                        // A negative count reads neither triples nor text, so the next field read
                        // is taken as the following record's name.
                        if (kPntItm > 0)
                        {
                            for (int i = 1; i <= kPntItm; i++)
                            {
                                // The caller's ixSqu, iySqu and nColorItm arrays are overwritten
                                // by each record's pattern, so after the scan they hold the last
                                // pattern read.
                                ixSqu[i] = binReader.ReadInt32();
                                iySqu[i] = binReader.ReadInt32();
                                nColorItm[i] = binReader.ReadInt32();
                            }
                        }
                        if (kPntItm == 0)
                        {
                            korder = binReader.ReadInt32();   //integer
                            s = binReader.ReadString();     //string
                        }
                        kColor = 0;
                        // kColor marks a match, so the pair W1/W2 matches a record stored as W1/W2
                        // or as W2/W1.
                        if (sName1 == name1 && sName2 == name2)
                        {
                            kColor++;
                        }
                        else
                        {
                            if (sName1 == name2 && sName2 == name1)
                            {
                                kColor++;
                            }
                        }
                        if (kColor != 0)
                        {
                            if (kPntItm > 0)
                            {
                                for (int i = 1; i <= kPntItm; i++)
                                {  //draw points
                                    ixScr1 = ix + ixSqu[i];
                                    iyScr1 = iy + iySqu[i];
                                    icolor = nColorItm[i];
                                    // Color index 0 leaves the pixel unpainted; other indexes pick
                                    // a brush from the brColor parameter.
                                    if (icolor != 0)
                                    {
                                        SolidBrush mySquareB = brColor[icolor];
                                        g.FillRectangle(mySquareB, ixScr1, iyScr1, 1, 1);
                                    }
                                }
                            }

                            if (kPntItm == 0)
                            {
//   1) переносим строку после первого слова
                                string[] fKol;
                                int n;
                                // ShareString gets the text, ih (50) and the separators above, and
                                // returns n pieces in fKol, read from index 1.
                                BorderPointMerger.ShareString(s, ih, znaki, out n, out fKol);
                                if (n > 1)
                                {

                                    // With pieces "Clay", "soft", "wet" the label becomes "Clay",
                                    // a line break, then " soft wet", so the second line starts
                                    // with a space; a single piece leaves s unchanged.
                                    s = fKol[1] + "\r\n";
                                    for (k = 2; k <= n; k++)
                                    {
                                        s = s + " " + fKol[k];
                                    }
                                }
//   2) рисуем надпись
                                using (SolidBrush mySquareB = new SolidBrush(Color.Black))
                                using (Font myfont7 = new Font("Arial", korder, FontStyle.Regular))
                                {
                                    g.DrawString(s, myfont7, mySquareB, (float)ix, (float)iy);
                                }
                            }
                        }

                    }
                }
                catch (Exception theException)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    binReader.Close();
                    f.Close();
                }
            }
        }
//*************************************************************************************
//                             Colomn
//*************************************************************************************
        public void ColomnDraw(PaintEventArgs e, string fitemProf, int ix, int iy, int jx, int jy, int ih,
            double xSelect, double ySelect, int kLayerCol, int[] nLayerCol, double[] hLayerCol,
            SolidBrush[] brColor, int kProfSymb, string[] sProfSymb, int[] nprSign1, int[] nprSign2, int[] nprItem,
            int[] nColItem, double[] kOneProf, int[] ixSqu, int[] iySqu, int[] iLayer, double[] dLayer)
        {
            // Draws a single-well layer column in the pixel box (ix, iy, jx, jy) with a
            // description table to its right. Each layer's height is scaled from its thickness,
            // its base is labelled with the cumulative depth, and it is filled with the dot
            // patterns of every profile symbol tied to its layer number, clipped to the layer's
            // rectangle. dLayer and iLayer are caller arrays filled here with cumulative depths
            // and their pixel offsets.
            Graphics g = e.Graphics;
            string s3 = "", s = "", s2 = "";
            double[] ax = new double[10];
            double[] ay = new double[10];
            int iy1, ix2, ix3, iy3, iy4, k;
            ix2 = 0;
            iy1 = 0;
            double s1, ww, hh, xx, yy;
            int numItem, width, height, koef, nLay, ix1, iy2, numColor, in_Ot, ixScr1;
            int kSquareItem, ixBeg, iyBeg, ixStep, iyStep, ixCell, iyCell, ixDot, iyDot, nx, ny;
            s1 = 0;
            // Example: thicknesses 1 and 2 with jy 300 give s1 = 3, dLayer 1 and 3, and iLayer 100
            // and 300. With no layers s1 stays 0, jy / s1 is infinite or NaN, and Convert.ToInt32
            // throws an OverflowException.
            for (int i = 1; i <= kLayerCol; i++)
            {
                s1 += hLayerCol[i];
                dLayer[i] = s1;
            }
            iy1 = System.Convert.ToInt32(jy / s1);
            for (int i = 1; i <= kLayerCol; i++)
            { //iy - ордината положения колонки, jy / s1 - коэф. для отложения высоты слоя
                // Convert.ToInt32 rounds a double to the nearest integer, with halves going to the
                // even one, so offsets can differ by a pixel from the exact proportion.
                iLayer[i] = System.Convert.ToInt32(jy / s1 * dLayer[i]);
            }

            SolidBrush sBrush7 = new SolidBrush(Color.Black);
            Pen mypen = new Pen(Color.Black);
            mypen.Width = 2;
            Font myfont5 = new Font("Arial", ih);
            SolidBrush myBrush5 = brColor[1];
            Font myfont9 = new Font("Arial", 9, FontStyle.Bold);
            SolidBrush myBrush9 = brColor[4];
            Pen myBlackPen2 = new Pen(Color.Black);

            ix1 = System.Convert.ToInt32(xSelect);
            iy2 = System.Convert.ToInt32(ySelect);
            // The name line joins the two coordinates rounded to integers with no separator, e.g.
            // 512.6 and 48.2 give "Name: 51348".
            s = "Name: " + string.Format("{0}", ix1) + string.Format("{0}", iy2);
            g.DrawString(s, myfont5, myBrush5, ix, iy - ih * 2);

            s = "X = " + string.Format("{0:F2}", xSelect);
            g.DrawString(s, myfont5, myBrush5, ix, iy - ih * 6);
            s = "Y = " + string.Format("{0:F2}", ySelect);
            g.DrawString(s, myfont5, myBrush5, ix, iy - ih * 4);
            
            g.DrawRectangle(mypen, ix, iy, jx, jy);

            ixScr1 = ix + jx;
            ix2 = ix3 = ixScr1 + 5 * ih;
            iy3 = 10;
            iy4 = iy + jy;

            g.DrawLine(myBlackPen2, ix2, iy3, ix3, iy4);
            ix2 = ix3 = ixScr1 + 25 * ih;  //1 о.л.
            g.DrawLine(myBlackPen2, ix2, iy3, ix3, iy4);
            for (int i = 1; i <= 5; i += 1)
            {
                ix2 += 66;
                ix3 = ix2;
                g.DrawLine(myBlackPen2, ix2, iy3, ix3, iy4);
            }

            ix2 = ixScr1 + 5 * ih;
            ix3 = 640;
            g.DrawLine(myBlackPen2, ix2, iy, ix3, iy);
            g.DrawString("Description", new Font("Arial", 10, FontStyle.Bold), myBrush5,
                            (float)(ix2 + 40), (float)(iy - 30));

            for (int i = 1; i <= kLayerCol; i++)
            {
                iy2 = iy + iLayer[i];
                // The last layer's base is pinned to the box bottom, so rounding in iLayer cannot
                // leave a gap or overshoot there.
                if (i == kLayerCol)
                {
                    iy2 = iy + jy;
                }

                ww = iy2;
                g.DrawLine(mypen, ix, iy2, ix + jx, iy2);
                g.DrawLine(myBlackPen2, ix2, iy2, ix3, iy2);

                s = string.Format("{0:F2}", dLayer[i]);
                // The depth label is placed just right of the column, ih pixels above the base
                // line.
                g.DrawString(s, myfont9, myBrush9, (float)(ixScr1 + ih / 2), (float)(iy2 - ih));
                
                // ix1, iy1 place the layer's description text at the layer's vertical middle; e.g.
                // iLayer values 100 and 300 give middles at iy + 50 and iy + 200, each raised by
                // ih.
                if (i == 1)
                {
                    ix1 = ix + jx + 10 - ih;
                    iy1 = iy + iLayer[i] / 2 - ih;
                }
                if (i > 1)
                {
                    ix1 = ix + jx + 10 - ih;
                    iy1 = iy + (iLayer[i] + iLayer[i - 1]) / 2 - ih;
                }

                //iPoint, ax, ay
                k = 4;
                ax[0] = ix;
                if (i == 1)
                {
                    ay[0] = iy;
                }
                if (i > 1)
                {
                    ay[0] = ww - iLayer[i] + iLayer[i - 1];
                }

                ax[1] = ix + jx;
                ay[1] = ay[0];
                ax[2] = ax[1];
                ay[2] = ww;
                ax[3] = ix;
                ay[3] = ay[2];
                ax[4] = ix;
                ay[4] = ay[0];
                ixBeg = System.Convert.ToInt32(ax[0]);
                iyBeg = System.Convert.ToInt32(ay[0]);

                koef = 0;
                hh = 0;
                // Every symbol whose first or second sign equals the layer number is applied. One
                // layer can therefore receive several overlapping patterns and several description
                // texts drawn at the same spot.
                for (int j = 1; j <= kProfSymb; j++)
                {
                    if ( (nprSign1[j] == nLayerCol[i]) || (nprSign2[j] == nLayerCol[i]) ) {
                        numItem = nprItem[j];
                        koef = System.Convert.ToInt32(kOneProf[j]);
                        s2 = sProfSymb[j];
                        if (numItem != 0)
                        {
                            // koef, the symbol's rounded kOneProf, sets the gap between pattern
                            // tiles as a fraction of tile size. Values 0 or 1 give 2, 2 gives 1.5,
                            // 3 gives 1, 4 gives 0.5 and 5 gives 0. Any other value keeps hh from
                            // the previous matching symbol in this layer, or 0.
                            if (koef == 0 || koef == 1)
                            {
                                hh = 2;
                            }
                            if (koef == 2)
                            {
                                hh = 1.5;

                            }
                            if (koef == 3)
                            {
                                hh = 1;
                            }
                            if (koef == 4)
                            {
                                hh = .5;
                            }
                            if (koef == 5)
                            {
                                hh = 0;
                            }
                            g.DrawString(s2, myfont5, myBrush5, (float)(ix1 + 5 * ih), (float)(iy1));

                            // SelItemProf fills ixSqu, iySqu and nColItem with the item's dot
                            // pattern from fitemProf and returns its tile width, height and dot
                            // count.
                            BorderPointMerger.SelItemProf(fitemProf, numItem, out nLay, out width, out height, out kSquareItem,
                                        ixSqu, iySqu, nColItem, out s3, out numColor);

                            // The tile step is size times (1 + hh), so a 4-pixel-wide item with
                            // koef 2 steps 4 + 1.5·4 = 10 pixels. A step of 0 makes jx / ixStep
                            // throw DivideByZeroException.
                            xx = width + hh * width;
                            yy = height + hh * height;
                            ixStep = System.Convert.ToInt32(xx);
                            iyStep = System.Convert.ToInt32(yy);
                            ixCell = ixBeg - ixStep;
                            // nx and ny cover the whole box plus one extra tile. Tiles start at
                            // the layer's top-left corner, and dots falling outside the layer
                            // rectangle are dropped by in_out.
                            nx = jx / ixStep + 1;
                            ny = jy / iyStep + 1;
                            for (int ik = 1; ik <= nx; ik++)
                            {
                                ixCell += ixStep;
                                iyCell = iyBeg - iyStep;
                                for (int ij = 1; ij <= ny; ij++)
                                {
                                    iyCell += iyStep;
                                    for (int k1 = 1; k1 <= kSquareItem; k1++)
                                    {

                                        ixDot = ixCell + ixSqu[k1];
                                        iyDot = iyCell + iySqu[k1];

                                        xx = ixDot;       //harac-i tochki 
                                        yy = iyDot;

                                        in_Ot = BorderPointMerger.in_out(k, ref ax, ref ay, xx, yy);
                                        if (in_Ot != 0)
                                        {
                                            // The dot's color index picks a brush from the brColor
                                            // parameter, so every index in nColItem must exist in
                                            // that array.
                                            numColor = nColItem[k1];
                                            SolidBrush mySquareB = brColor[numColor];
                                            g.FillRectangle(mySquareB, ixDot, iyDot, 1, 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            sBrush7.Dispose();
            mypen.Dispose();
            myfont5.Dispose();
            myfont9.Dispose();
            myBlackPen2.Dispose();
        }
//************************************************************************************
//                          Select  side   
//************************************************************************************
        public void SelectSide(string fileSide, double xSelect, double ySelect, out string s1Well, out string s2Well)
        {
            // Picks the well pair whose connecting segment lies nearest the point (xSelect,
            // ySelect). The file holds a count, then for each pair a name with x and y for each
            // end, plus extra doubles that are read past. Both outputs stay empty when the file is
            // missing, holds no pairs or has no qualifying segment.
            s1Well = "";
            s2Well = "";
            if (File.Exists(fileSide))
            {
                int k, kIn;
                string s1, s2;
                double x1, y1, x2, y2;
                double hx3, hy3;
                double distPnt, dist;
                FileStream f = new FileStream(fileSide, FileMode.Open, FileAccess.Read);
                BinaryReader binReader = new BinaryReader(f);
                try
                {
                    // This is the initial best distance, so segments at this distance or farther
                    // are never chosen.
                    dist = 9.9999999E6;
                    k = binReader.ReadInt32();
                    for (int i = 1; i <= k; i++)
                    {
                        s1 = binReader.ReadString();
                        x1 = binReader.ReadDouble();
                        y1 = binReader.ReadDouble();
                        // This double and the three after the second point are skipped, but they
                        // must still be read to stay aligned with the next record.
                        binReader.ReadDouble();

                        s2 = binReader.ReadString();
                        x2 = binReader.ReadDouble();
                        y2 = binReader.ReadDouble();
                        binReader.ReadDouble();
                        binReader.ReadDouble();
                        binReader.ReadDouble();

                        // DistPnt returns the distance from the picked point to the segment, and
                        // only segments with a positive kIn are candidates.
                        BorderPointMerger.DistPnt(xSelect, ySelect, x1, y1, x2, y2, out distPnt, out kIn, out hx3, out hy3);

                        // Strict less-than keeps the first of equally near segments.
                        if (kIn > 0 && distPnt < dist)
                        {
                            dist = distPnt;
                            s1Well = s1;
                            s2Well = s2;
                        }

                    }  // for

                }
                catch (Exception theException)
                {
                    // A short file stops the scan here, keeping the best pair among the records
                    // read so far.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    binReader.Close();
                    f.Close();
                }
            }
        }
    }
}
