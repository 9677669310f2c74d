/*
 * Draws cadastre map content (cancelled lines, points with symbols and labels, filled polygons
 * with pattern symbols, legend rows, plain text) onto print-page or window Graphics, and saves or
 * loads small binary files of points, lines and triangles. Print methods share one map-to-page
 * conversion: take the offset from the frame's second corner, multiply by 10, divide by
 * 0.01·iScaleMap and by sPixInch, then add x to the page origin and subtract y because screen y
 * grows downward. The frame is five corner entries at indices 1..5, copied to 0..4 and handed to
 * in_out, ClipLine or PolyIntersect so that content outside it is skipped or clipped. Input arrays
 * are mostly 1-based, while the work buffers those helpers fill are 0-based. Each binary file is
 * read back in exactly the field order it was written.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace MyCadastre
{
    internal partial class CadastreFileStore
    {
        /// <summary>
        /// Draws each of kLine lines, clipped to the frame, as dashed strokes. Vertices
        /// k1[kk]..k2[kk] of line kk are copied 0-based into xta/yta. ClipLine returns in inn the
        /// last index of the surviving pieces, and each piece's vertex range sits in nWork1/nWork2
        /// over xWork1/yWork1. Pieces are converted to page pixels in xd/yd. Pen colour is black
        /// when iColorPrint is 0 and dark green when it is positive; with a negative value nothing
        /// is stroked.
        /// </summary>
        public static void Print_CancelLine(PrintPageEventArgs e, double sPixInch, int iScaleMap,
 double[] xCorner, double[] yCorner, int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin,
 double[] rRad, int[] nWork, int[] nWork1, int[] nWork2, double[] xWork1,
 double[] yWork1, double[] xWork2, double[] yWork2, double[] xta, double[] yta,
 double[] xd, double[] yd, double[] xit, double[] yit, int iColorPrint, int ix, int iy)
        {
            int ia, ib, ic, id, inn;
            double xx, yy, dd, xg, yg;
            double sDinCorner = 0;
            // Map units per page centimetre as used by the conversion: iScaleMap 500 gives 5.
            sDinCorner = 0.01 * iScaleMap;
            // This return comes before the pens are created, so nothing needs disposing on it.
            if (kLine == 0) return;
            int n, px, py, pxk, pyk, xx1, yy1, xx2, yy2;
            Pen penBlack = new Pen(Color.Black);
            penBlack.Width = 2;
            Pen penGreen = new Pen(Color.DarkGreen);
            penGreen.Width = 2;
            n = -1;
            // Corners 1..5 become entries 0..4 of xit/yit, so n ends at 4 and is passed to
            // ClipLine as the frame's last index.
            for (int ii = 1; ii <= 5; ii++)
            {
                n = n + 1;
                xit[n] = xCorner[ii];
                yit[n] = yCorner[ii];
            }
            for (int kk = 1; kk <= kLine; kk++)
            {
                ia = k1[kk];
                ib = k2[kk];
                id = -1;
                // id ends as the last 0-based index of this line's copy. With k1=3 and k2=7 it
                // fills entries 0..4 and id is 4.
                for (int i = ia; i <= ib; i++)
                {
                    id = id + 1;
                    xta[id] = xLin[i];
                    yta[id] = yLin[i];
                }
                dd = rRad[kk];
                xg = yg = 0.0;
                ClipLine(n, xit, yit, id, xta, yta, dd, xg, yg, out inn, nWork1, nWork2, xWork1, yWork1, nWork, xWork2, yWork2);
                // A negative inn means ClipLine left nothing of this line inside the frame.
                if (inn < 0) continue;
                if (inn <= -1) continue;
                for (int k = 0; k <= inn; k++)
                {
                    ia = nWork1[k];
                    ib = nWork2[k];
                    ic = -1;
                    for (int i = ia; i <= ib; i++)
                    {
                        xx = xWork1[i] - xCorner[2];
                        yy = yWork1[i] - yCorner[2];
                        // Worked conversion: with an offset of 12.7, iScaleMap 500 (sDinCorner 5)
                        // and sPixInch 0.254, 10·12.7/5/0.254 gives 100 pixels right of ix.
                        pxk = Convert.ToInt32(10.0 * xx / sDinCorner / sPixInch);
                        pyk = Convert.ToInt32(10.0 * yy / sDinCorner / sPixInch);
                        px = ix + pxk;
                        // Subtracted because map y grows upward while page y grows downward.
                        py = iy - pyk;
                        ic = ic + 1;
                        xd[ic] = px;
                        yd[ic] = py;
                    }
                    if (rRad[kk] == 0.0)
                    {
                        // Straight pieces join consecutive points. A piece with a single point (ic
                        // 0) draws nothing.
                        for (int i = 1; i <= ic; i++)
                        {
                            xx1 = Convert.ToInt32(xd[i - 1]);
                            yy1 = Convert.ToInt32(yd[i - 1]);
                            xx2 = Convert.ToInt32(xd[i]);
                            yy2 = Convert.ToInt32(yd[i]);
                            Point sta = new Point(xx1, yy1);
                            Point dest = new Point(xx2, yy2);
                            if (iColorPrint == 0)
                            {
                                penBlack.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                e.Graphics.DrawLine(penBlack, sta, dest);
                            }
                            if (iColorPrint > 0)
                            {
                                penGreen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                e.Graphics.DrawLine(penGreen, sta, dest);
                            }
                        }
                    }
                    if (rRad[kk] > 0.0)
                    {
                        // Arc pieces are dense polylines, so the dash is made by drawing a chord
                        // from point i-4 to i every 6 points. With ic=13, chords 0→4 and 6→10 are
                        // drawn and points 11..13 are left blank.
                        for (int i = 4; i <= ic; i = i + 6)
                        {
                            xx1 = Convert.ToInt32(xd[i - 4]);
                            yy1 = Convert.ToInt32(yd[i - 4]);
                            xx2 = Convert.ToInt32(xd[i]);
                            yy2 = Convert.ToInt32(yd[i]);
                            Point sta = new Point(xx1, yy1);
                            Point dest = new Point(xx2, yy2);
                            if (iColorPrint == 0) e.Graphics.DrawLine(penBlack, sta, dest);
                            if (iColorPrint > 0) e.Graphics.DrawLine(penGreen, sta, dest);
                        }
                    }
                }
            }
            penBlack.Dispose();
            penGreen.Dispose();
        }


        /// <summary>
        /// Draws legend rows for polygon items on a window, reading kItemPoly sequential records
        /// from fitemPoly. Row iItem is placed at vertical pixel hItemPoly[iItem]. Each record is a
        /// name string and an int iDig. When iDig is 0, the record continues with two doubles, an
        /// int, k3 and k4, then k4 triples (x offset, y offset, colour index) that are plotted as
        /// single dots. When iDig is positive, it continues with a font size, a colour index, a
        /// description string, two doubles and two ints, and the name and description are drawn as
        /// text.
        /// </summary>
        public static void PolyItemDraw(PaintEventArgs e, string fitemPoly, int hItem, int kItemPoly, int[] hItemPoly, SolidBrush[] brColor)
        {
            Graphics g = e.Graphics;
            int pxText, pyText;
            string dscrItem = "";
            string nameItem = "";
            int iDig, i1, i2, k1, k2, k3, k4;
            int pixLeft = 10;
            int pixRight = 10;
            int pixTop = 0;
            int pixFont = 8;
            int iSpace = 0;
            SolidBrush brBlack = new SolidBrush(Color.Black);
            Pen penBlack = new Pen(Color.Black, 1);
            Font fntText = new Font("Arial", pixFont);
            Font fntBoldItem = new Font("Arial", pixFont, FontStyle.Bold);
            SolidBrush br = new SolidBrush(Color.Black);
            if (kItemPoly > 0)
            {
                // The file is opened outside the try block, so an error opening it propagates to
                // the caller instead of being caught below.
                FileStream filostrItemP = new
                FileStream(fitemPoly, FileMode.Open, FileAccess.Read);
                BinaryReader binREADItemP = new BinaryReader(filostrItemP);
                try
                {
                    for (int iITem = 1; iITem <= kItemPoly; iITem++)
                    {
                        nameItem = binREADItemP.ReadString();
                        iDig = binREADItemP.ReadInt32();
                        pixTop = hItemPoly[iITem];
                        if (iDig == 0)
                        {
                            binREADItemP.ReadDouble();
                            binREADItemP.ReadDouble();
                            binREADItemP.ReadInt32();
                            k3 = binREADItemP.ReadInt32();
                            k4 = binREADItemP.ReadInt32();
                            // Small symbols are shifted down by half their height and larger ones
                            // are not. k3=6 gives 3 pixels, while k3=10 is at least pixFont (8)
                            // and gives 0.
                            iSpace = k3 / 2;
                            if (k3 >= pixFont) iSpace = 0;
                            // The name is drawn only when the record carries at least one dot.
                            if (k4 > 0)
                            {
                                g.DrawString(nameItem, fntText, br, pixLeft, pixTop);
                                for (int i = 1; i <= k4; i++)
                                {
                                    i1 = binREADItemP.ReadInt32();
                                    i2 = binREADItemP.ReadInt32();
                                    k2 = binREADItemP.ReadInt32();
                                    SolidBrush br1 = brColor[k2];
                                    pxText = pixRight + i1;
                                    pyText = pixTop + i2 + iSpace;
                                    // Each dot lands at 10+i1+40 across, so offset 0 is drawn 50
                                    // pixels from the left, to the right of the name.
                                    g.FillRectangle(br1, pxText + 40, pyText, 1, 1);
                                }
                            }
                        }


                        if (iDig > 0)
                        {
                            k1 = binREADItemP.ReadInt32();
                            k2 = binREADItemP.ReadInt32();
                            dscrItem = binREADItemP.ReadString();
                            // Font requires a positive size. A zero k1 from the file throws here,
                            // and the catch below ends the reading.
                            Font fntItemDscr = new Font("Arial", k1, FontStyle.Regular);
                            SolidBrush brushDscr = brColor[k2];
                            binREADItemP.ReadDouble();
                            binREADItemP.ReadDouble();
                            binREADItemP.ReadInt32();
                            k3 = binREADItemP.ReadInt32();
                            g.DrawString(nameItem, fntText, br, pixLeft, pixTop);
                            g.DrawString(dscrItem, fntItemDscr, brushDscr, pixRight, pixTop);
                            fntItemDscr.Dispose();
                        }
                    }
                }
                catch (Exception)
                {
                    // Any read or drawing error stops the remaining records, and rows already
                    // drawn stay on screen. The streams are still closed afterwards.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                binREADItemP.Close();
                filostrItemP.Close();
            }
            brBlack.Dispose();
            penBlack.Dispose();
            fntText.Dispose();
            fntBoldItem.Dispose();
            br.Dispose();
        }

        /// <summary>
        /// Draws bold Arial text at (ixh, iyh) with size hText in points. Empty text and sizes
        /// under 5 are skipped, and colour 0 is replaced by index 1. The brush belongs to the
        /// caller's brColor table, so only the font is disposed here.
        /// </summary>
        public static void Print_DrawText(PrintPageEventArgs e, string sText, int hText, int ixh, int iyh, int mColor, SolidBrush[] brColor)
        {
            if (sText == "") return;
            if (mColor == 0) mColor = 1;
            if (hText < 5) return;
            Graphics g = e.Graphics;
            Font ftxPrint = new Font("Arial", hText, FontStyle.Bold);
            SolidBrush brush = brColor[mColor];
            g.DrawString(sText, ftxPrint, brush, ixh, iyh);
            ftxPrint.Dispose();
        }

        /// <summary>
        /// Saves (iParam 1) or loads (iParam 2) a point set and a segment set in one binary file;
        /// other values do nothing. Layout: int kp, then kp records of (double x, double y, int n);
        /// then int kl, then kl records of (double xa, double ya, double xb, double yb, int nw, int
        /// nc). Arrays are 1-based, so index 0 is neither written nor filled, and the caller's
        /// arrays must hold kp+1 and kl+1 entries.
        /// </summary>
        public static void KeepLoadParts(int iParam, string fPntLine, ref int kp, double[] xp, double[] yp, int[] np, ref int kl, double[] xa,
        double[] ya, double[] xb, double[] yb, int[] nw, int[] nc)
        {
            if (iParam == 1)
            {
                // FileMode.CreateNew throws if the file exists, so any old copy is deleted first.
                if (File.Exists(fPntLine))
                {
                    File.Delete(fPntLine);
                }

                //Создать файл
                FileStream filt = new FileStream(fPntLine, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(filt);
                bw.Write(kp);

                if (kp > 0)
                {
                    for (int i = 1; i <= kp; i++)
                    {
                        bw.Write(xp[i]);
                        bw.Write(yp[i]);
                        bw.Write(np[i]);
                    }
                }
                //Запись количества линий
                bw.Write(kl);
                if (kl > 0)
                {
                    for (int i = 1; i <= kl; i++)
                    {
                        bw.Write(xa[i]);
                        bw.Write(ya[i]);
                        bw.Write(xb[i]);
                        bw.Write(yb[i]);
                        bw.Write(nw[i]);
                        bw.Write(nc[i]);
                    }
                }
                bw.Close();
                filt.Close();
            }
            if (iParam == 2)
            {
                // Counts are cleared before reading, so a missing file yields empty sets.
                kp = 0;
                kl = 0;
                if (File.Exists(fPntLine))
                {
                    FileStream filo = new FileStream(fPntLine, FileMode.Open, FileAccess.Read);
                    BinaryReader br = new BinaryReader(filo);
                    try
                    {
                        kp = br.ReadInt32();
                        if (kp > 0)
                        {
                            for (int i = 1; i <= kp; i++)
                            {
                                xp[i] = br.ReadDouble();
                                yp[i] = br.ReadDouble();
                                np[i] = br.ReadInt32();
                            }
                        }
                        kl = br.ReadInt32();
                        if (kl > 0)
                        {
                            for (int i = 1; i <= kl; i++)
                            {
                                xa[i] = br.ReadDouble();
                                ya[i] = br.ReadDouble();
                                xb[i] = br.ReadDouble();
                                yb[i] = br.ReadDouble();
                                nw[i] = br.ReadInt32();
                                nc[i] = br.ReadInt32();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // On a read failure both counts return to zero, although arrays may
                        // already hold part of the file's data.
                        Console.WriteLine("The Read operation failed as expected.");
                        kp = 0;
                        kl = 0;
                    }
                    finally
                    {
                        br.Close();
                        filo.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Draws point marks for indices 0..kPnt that fall inside the frame, with an optional
        /// symbol and a label. iParam 0 labels with pName at the inscription position
        /// xPntInscr/yPntInscr. A positive iParam labels with the elevation zPnt at the point
        /// itself. iBlack 0 prints the symbols all in black, while a positive value uses their own
        /// colours. nSize starts at 999999 and is passed through each array helper. If the
        /// resulting value is under 5 for the corners, or under kPnt for the point arrays, a
        /// message is shown and nothing is drawn.
        /// </summary>
        public static void Print_Points(PrintPageEventArgs e, string fsymbPnt, double sPixInch, int iScaleMap,
double[] xCorner, double[] yCorner, int kPnt, string[] pName, double[] xPnt, double[] yPnt, double[] zPnt,
int iParam, double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt, int[] nCode1, int[] nCode2, int kSymbPnt, int[] numRec, int[] numbUser,
int[] ixSqu, int[] iySqu, int[] nColor, int xPageBeg, int yPageBeg, SolidBrush[] brCol, Pen[] pnCol, int iBlack)
        {
            string symbName = "";
            double sDinCorner, scaleX, scaleY;
            int m1, m2, k1 = 0, k2, k3, i1, i2, pxPoint, pyPoint;
            int nVertic = -1;
            double[] xx = new double[10];
            double[] yy = new double[10];
            int iCode1 = 0;
            int numbSymbPos = 0;
            int isymbCol = 0;
            int inOut = 0;
            int k5, k6;
            string sOsnDscr = "";
            k5 = k6 = 0;

            int nSize = 999999;
            doubleArray(xCorner, ref nSize); doubleArray(yCorner, ref nSize);
            if (nSize < 5) { MessageBox.Show("Index array Points_PrevPrint"); return; }
            nSize = 999999;
            stringArray(pName, ref nSize); doubleArray(xPnt, ref nSize); doubleArray(yPnt, ref nSize); doubleArray(zPnt, ref nSize);
            doubleArray(xPntInscr, ref nSize); doubleArray(yPntInscr, ref nSize); intArray(iHorVerPnt, ref nSize);
            if (kPnt > nSize) { MessageBox.Show("Index array Points_PrevPrint"); return; }

            SolidBrush br = new SolidBrush(Color.Black);
            SolidBrush brcol = new SolidBrush(Color.Black);
            sDinCorner = 0.01 * iScaleMap;

            k3 = 8;
            Font ftsmall = new Font("Arial", k3, FontStyle.Regular);
            // The five corners become xx/yy entries 0..4, and nVertic ends at 4 for in_out.
            for (int ii = 1; ii <= 5; ii++)
            {
                nVertic = nVertic + 1;
                xx[nVertic] = xCorner[ii];
                yy[nVertic] = yCorner[ii];
            }
            // The loop runs from 0 up to kPnt inclusive, so entry 0 is processed as a point too.
            for (int kk = 0; kk <= kPnt; kk++)
            {
                inOut = in_out(nVertic, ref xx, ref yy, xPnt[kk], yPnt[kk]);
                // Only points for which in_out returns a positive value are drawn.
                if (inOut <= 0) continue;
                scaleX = xPnt[kk] - xCorner[2];
                scaleY = yPnt[kk] - yCorner[2];
                pxPoint = Convert.ToInt32(10.0 * scaleX / sDinCorner / sPixInch);
                pyPoint = Convert.ToInt32(10.0 * scaleY / sDinCorner / sPixInch);
                m1 = xPageBeg + pxPoint;
                m2 = yPageBeg - pyPoint;
                // A 3×3 black square centred on the point's pixel.
                e.Graphics.FillRectangle(br, m1 - 1, m2 - 1, 3, 3);

                iCode1 = 0;
                if (nCode1[kk] > 0) iCode1 = nCode1[kk];
                if (iCode1 > 0)
                {
                    // SelSymbPnt looks up symbol code iCode1. It returns in numbSymbPos whether
                    // the symbol is a pixel pattern (0) or a text glyph (positive), k1 and k2 as
                    // the width and height used for centring, k5 as the pattern length with pixel
                    // offsets in ixSqu/iySqu and colours in nColor, and sOsnDscr with colour k6
                    // for text glyphs.
                    SelSymbPnt(fsymbPnt, iCode1, kSymbPnt, numRec, numbUser, out numbSymbPos, out k1, out k2, out symbName, out k5,
                    ixSqu, iySqu, nColor, out sOsnDscr, out k6);
                    if (numbSymbPos == 0)
                    {
                        // The white square erases the centre dot so that it does not show through
                        // the pattern.
                        SolidBrush brWhite = new SolidBrush(Color.White);
                        e.Graphics.FillRectangle(brWhite, m1 - 1, m2 - 1, 3, 3);
                        brWhite.Dispose();

                        // Pattern pixels are centred on the point by subtracting half of k1 and
                        // k2. The loop stops before k5, so it plots entries 1..k5-1.
                        for (int i = 1; i < k5; i++)
                        {
                            i1 = m1 + ixSqu[i] - k1 / 2;
                            i2 = m2 + iySqu[i] - k2 / 2;
                            if (iBlack > 0)
                            {
                                isymbCol = nColor[i];
                                e.Graphics.FillRectangle(brCol[isymbCol], i1, i2, 1, 1);
                            }
                            if (iBlack == 0)
                            {
                                e.Graphics.FillRectangle(br, i1, i2, 1, 1);
                            }
                        }
                    }
                    if (numbSymbPos > 0)
                    {
                        // In monochrome the glyph colour is forced to index 1. It is drawn k1
                        // pixels left of the point with k2 as the text height.
                        if (iBlack == 0) k6 = 1;
                        Print_DrawText(e, sOsnDscr, k2, m1 - k1, m2, k6, brCol);
                    }
                } // End of symbol

                if (iParam == 0)
                {
                    // Names are placed at their own inscription point, so m1/m2 are recomputed
                    // here. The elevation branch below keeps the point's own m1/m2.
                    scaleX = xPntInscr[kk] - xCorner[2];
                    scaleY = yPntInscr[kk] - yCorner[2];
                    pxPoint = Convert.ToInt32(10.0 * scaleX / sDinCorner / sPixInch);
                    pyPoint = Convert.ToInt32(10.0 * scaleY / sDinCorner / sPixInch);
                    m1 = xPageBeg + pxPoint;
                    m2 = yPageBeg - pyPoint;
                    if (iCode1 > 0)  // Symbol
                    {
                        if (iHorVerPnt[kk] == 0)  // Horizontal
                        {
                            // With a symbol, the label starts half the symbol width right of the
                            // point and k3/2 (4) pixels above it.
                            e.Graphics.DrawString(pName[kk], ftsmall, br, m1 + k1 / 2, m2 - k3 / 2);   // После отрисовки знака надпись ниже
                        }
                        if (iHorVerPnt[kk] > 0)  // Вертикальная надпись
                        {
                            // Vertical labels are drawn rotated to 270 degrees at the anchor.
                            RotTextPrevPrint(e, pName[kk], m1, m2, k3, 270, brcol, 0);
                        }
                    }
                    if (iCode1 == 0)  // Нет Symbol
                    {
                        if (iHorVerPnt[kk] == 0)  // Horizontal
                        {
                            // Without a symbol the label sits k3/4 (2) pixels right of the point
                            // and k3-2 (6) pixels above it.
                            e.Graphics.DrawString(pName[kk], ftsmall, br, m1 + k3 / 4, m2 - k3 + 2);   // После отрисовки знака надпись ниже
                        }
                        if (iHorVerPnt[kk] > 0)  // Вертикальная надпись
                        {
                            RotTextPrevPrint(e, pName[kk], m1, m2, k3, 270, brcol, 0);
                        }
                    }
                }   // END of Names


                if (iParam > 0)  // Отметки
                {
                    // Elevations are printed with two decimals, so 123.456 becomes "123.46".
                    string sz = string.Format("{0:F2}", zPnt[kk]);
                    if (iCode1 > 0)  // Symbol
                    {
                        if (iHorVerPnt[kk] == 0)  // Horizontal
                        {
                            e.Graphics.DrawString(sz, ftsmall, br, m1 + k1 / 2, m2 - k3 + 2);   // После отрисовки знака надпись ниже
                        }
                        if (iHorVerPnt[kk] > 0)  // Вертикальная надпись
                        {
                            RotTextPrevPrint(e, sz, m1, m2, k3, 270, brcol, 0);
                        }
                    }
                    if (iCode1 == 0)  // Нет Symbol
                    {
                        if (iHorVerPnt[kk] == 0)  // Horizontal
                        {
                            e.Graphics.DrawString(sz, ftsmall, br, m1 + k3 / 4, m2 - k3 + 2);   // После отрисовки знака надпись ниже
                        }
                        if (iHorVerPnt[kk] > 0)  // Вертикальная надпись
                        {
                            RotTextPrevPrint(e, sz, m1, m2, k3, 270, brcol, 0);
                        }
                    }
                }
            } // END ОТРИСОВКА

        }


        /// <summary>
        /// Fills each polygon clipped to the frame and then scatters its item pattern symbol
        /// inside. For every polygon it finds a style index NDEF, collects the vertices of smaller
        /// polygons that lie inside it, converts its own vertices to pixels and clips them with
        /// PolyIntersect into xf/yf. It then fills the clipped shape according to the style's
        /// background colour and colour mode. xa/ya serve first as map coordinates for the
        /// containment test, then as pixel vertices, and finally as symbol anchor positions, so the
        /// order of these steps matters.
        /// </summary>
        public static void Print_Polygons(PrintPageEventArgs e, string fitemPoly, int kPoly, string[] namePoly, int[] kPol1, int[] kPol2,
double[] xLab, double[] yLab, double[] arCalc, double[] arLeg, int[] nSymb, int[] iHorVer, double[] xPol, double[] yPol, int[] ki1, int[] ki2, double[] xi, double[] yi,
int kSymbPoly, int[] np1Sign, int[] np2Sign, int[] nItem, int[] nBackCol, int[] npTxtCol, double[] hpFont, string[] sInscr, int[] nOneSymb,
int[] ixSqu, int[] iySqu, int[] nColItem, SolidBrush[] brColor, Pen[] pnColor, double sPixInch, int iScaleMap,
double[] xCorner, double[] yCorner, int xPrintBeg, int yPrintBeg, int iColorPrint, double[] xa, double[] ya, double[] xb, double[] yb, int[] nf, double[] xf, double[] yf)
        {
            Graphics g = e.Graphics;
            string itemName;
            int k, k1, k2, i1, i2, iManner;
            int nColorPoly;
            int ixItem, iyItem, NDEF, iSymbH, iSymbW, nColSymb;
            int bFillOneSymb, sizOne, nColorItem, ip;
            int pxPoint, pyPoint, ixPoint, iyPoint, ix, n, ij, inOut;
            double scaleX, scaleY;
            double xlab, ylab;
            double sDinCorner = 0.01 * iScaleMap;
            double[] xx = new double[10];
            double[] yy = new double[10];
            double x1d, y1d;
            int nCorner = -1;
            int nVertic = -1;

            if (kPoly <= 0) return;

            int nSize = 999999;
            stringArray(namePoly, ref nSize); intArray(kPol1, ref nSize); intArray(kPol2, ref nSize); intArray(nSymb, ref nSize);
            doubleArray(xLab, ref nSize); doubleArray(yLab, ref nSize); doubleArray(arCalc, ref nSize); doubleArray(arLeg, ref nSize);
            if (kPoly > nSize) { MessageBox.Show("Index array Print_PolyDraw"); return; }

            // The end index of the last polygon is checked as the highest vertex index, so
            // polygons are expected to be stored in ascending ranges.
            i2 = kPol2[kPoly]; nSize = 999999;
            doubleArray(xPol, ref nSize); doubleArray(yPol, ref nSize);
            if (i2 > nSize) { MessageBox.Show("Index array Print_PolyDraw"); return; }
            nSize = 999999;
            doubleArray(xCorner, ref nSize); doubleArray(yCorner, ref nSize);
            if (nSize < 5) { MessageBox.Show("Index array Print_PolyDraw"); return; }
            i2 = 0;
            // Unlike the point method, the frame is converted to pixels here, because
            // PolyIntersect works on pixel polygons.
            for (int ii1 = 1; ii1 <= 5; ii1++)
            {
                scaleX = xCorner[ii1] - xCorner[2];
                scaleY = yCorner[ii1] - yCorner[2];
                pxPoint = Convert.ToInt32(10.0 * scaleX / sDinCorner / sPixInch);
                pyPoint = Convert.ToInt32(10.0 * scaleY / sDinCorner / sPixInch);
                ixPoint = xPrintBeg + pxPoint;
                iyPoint = yPrintBeg - pyPoint;
                nCorner = nCorner + 1;
                xx[nCorner] = ixPoint;
                yy[nCorner] = iyPoint;
            }

            for (int ii1 = 1; ii1 <= kPoly; ii1++)
            {
                // The polygon's code nSymb is looked up first among the np2Sign codes and then
                // among the np1Sign codes. Either match stores np1Sign[iii] as the style index.
                // With no match NDEF stays 0, and the index-0 entries of nItem, nBackCol and
                // nOneSymb are used.
                NDEF = 0;
                for (int iii = 1; iii <= kSymbPoly; iii++)
                {
                    if (np2Sign[iii] > 0)
                    {
                        if (np2Sign[iii] == nSymb[ii1])
                        {
                            NDEF = np1Sign[iii]; break;
                        }
                    }
                }
                if (NDEF == 0)
                {
                    for (int iii = 1; iii <= kSymbPoly; iii++)
                    {
                        if (np1Sign[iii] > 0)
                        {
                            if (np1Sign[iii] == nSymb[ii1])
                            {
                                NDEF = np1Sign[iii]; break;
                            }
                        }
                    }
                }
                k1 = iHorVer[ii1];  // Надпись
                // k holds the item's position in the item file at this point. It is reused later
                // for the count of pattern anchors.
                k = nItem[NDEF];  // Позиция описания предмета в файле _.itemPoly
                k1 = kPol1[ii1];
                k2 = kPol2[ii1];
                nVertic = -1;
                // Map-coordinate copy of this polygon, 0-based, used only for the in_out test
                // against other polygons' vertices.
                for (int i = k1; i <= k2; i++)
                {
                    nVertic = nVertic + 1;
                    xa[nVertic] = xPol[i];
                    ya[nVertic] = yPol[i];
                }

                ix = 0;

                n = 0;
                // Only polygons with a smaller computed area than the current one are tested.
                // Their vertices inside it are appended as pixels to xi/yi, continuing one running
                // 1-based counter ix across all of them.
                for (int ip1 = 1; ip1 <= kPoly; ip1++)
                {
                    if (ii1 == ip1) continue;
                    if (arCalc[ip1] >= arCalc[ii1]) continue;
                    i1 = kPol1[ip1];
                    i2 = kPol2[ip1];
                    ij = 0;
                    for (int i = i1; i <= i2; i++)
                    {
                        inOut = in_out(nVertic, ref xa, ref ya, xPol[i], yPol[i]);
                        if (inOut <= 0) continue;
                        scaleX = xPol[i] - xCorner[2];
                        scaleY = yPol[i] - yCorner[2];
                        pxPoint = Convert.ToInt32(10.0 * scaleX / sDinCorner / sPixInch);
                        pyPoint = Convert.ToInt32(10.0 * scaleY / sDinCorner / sPixInch);
                        ixPoint = xPrintBeg + pxPoint;
                        iyPoint = yPrintBeg - pyPoint;
                        ij = ij + 1;
                        ix = ix + 1;
                        xi[ix] = ixPoint; yi[ix] = iyPoint;
                    } // End of  i=i1,i2 Вершины ChildPoly
                    // A polygon contributes a ki1/ki2 range only when more than one of its
                    // vertices fell inside. With ix reaching 12 after 5 hits, the range is 8..12.
                    if (ij > 1)  // Есть точки ChildPoly внутри ParPoly - KeepPart
                    {
                        n = n + 1;
                        if (n == 1)
                        {
                            ki1[1] = ix - ij + 1;
                            ki2[1] = ix;
                        }
                        if (n > 1)
                        {
                            ki1[n] = ix - ij + 1;
                            ki2[n] = ix;
                        }
                    }
                }  // End of "Кольца"

                nVertic = -1;
                for (int i = k1; i <= k2; i++)
                {
                    scaleX = xPol[i] - xCorner[2];
                    scaleY = yPol[i] - yCorner[2];
                    pxPoint = Convert.ToInt32(10.0 * scaleX / sDinCorner / sPixInch);
                    pyPoint = Convert.ToInt32(10.0 * scaleY / sDinCorner / sPixInch);
                    ixPoint = xPrintBeg + pxPoint;
                    iyPoint = yPrintBeg - pyPoint;
                    nVertic = nVertic + 1;
                    xa[nVertic] = ixPoint;
                    ya[nVertic] = iyPoint;
                }


                i1 = 0;
                i2 = 0;
                // i2 receives the last index of the clipped pixel polygon in xf/yf. A negative
                // value means nothing of it lies inside the frame.
                PolyIntersect(nCorner, xx, yy, nVertic, xa, ya, out i1, xb, yb, out i2, nf, xf, yf);
                if (i2 < 0) continue;
                Point[] pp = new Point[i2 + 1];
                for (int i = 0; i <= i2; i++)
                {
                    pp[i].X = Convert.ToInt32(xf[i]);
                    pp[i].Y = Convert.ToInt32(yf[i]);
                }

                nColorPoly = nBackCol[NDEF];
                // Monochrome always paints white first. In colour mode, white is used for
                // background codes 0 and 10.
                if (nColorPoly == 0 || nColorPoly == 10 || iColorPrint == 0)
                {
                    SolidBrush br = new SolidBrush(Color.White);
                    g.FillPolygon(br, pp);
                    br.Dispose();
                }


                // In monochrome, code 1 is painted black over the white. Other codes stay white.
                if (nColorPoly == 1 && iColorPrint == 0)
                {
                    SolidBrush br = new SolidBrush(Color.Black);
                    g.FillPolygon(br, pp);
                    br.Dispose();
                }
                // Codes 1..9 in colour mode use the shared brColor brush, which is not disposed
                // because the table owns it.
                if (nColorPoly > 0 && nColorPoly < 10 && iColorPrint > 0)
                {
                    SolidBrush br = brColor[nColorPoly];
                    g.FillPolygon(br, pp);
                }

                if (k != 0)  // Отрисовка фона
                {
                    // SelItemPoly reads the item at file position k. It returns the symbol size
                    // iSymbW×iSymbH, sizOne pattern pixels with offsets in ixSqu/iySqu and colours
                    // in nColItem.
                    SelItemPoly(fitemPoly, k, out bFillOneSymb, out iSymbW, out iSymbH, out sizOne, ixSqu, iySqu, nColItem,
                    out itemName, out nColSymb);

                    iManner = nOneSymb[NDEF];
                    // FullPolySymb places anchors over the clipped polygon in the style's manner
                    // and returns their count in k, with positions in xa/ya from index 1. With no
                    // anchors, the loop moves on to the next polygon.
                    FullPolySymb(i2, xf, yf, iManner, iSymbH, iSymbW, out k, xa, ya);
                    if (k == 0) continue;
                    for (int kk = 1; kk <= k; kk++)
                    {
                        // The symbol is centred on the anchor. An anchor at 200 with iSymbW 15
                        // gives a left edge of 200-7=193.
                        xlab = Convert.ToInt32(xa[kk]) - iSymbW / 2;
                        ylab = Convert.ToInt32(ya[kk]) - iSymbH / 2;

                        for (int nj = 1; nj <= sizOne; nj++)  // FillOneSymb - Заполнить знаком
                        {
                            ixItem = Convert.ToInt32(xlab) + ixSqu[nj];
                            iyItem = Convert.ToInt32(ylab) + iySqu[nj];
                            x1d = ixItem; y1d = iyItem;
                            // Pattern pixels falling outside the clipped polygon are skipped, so
                            // symbols near the border are cut at its edge.
                            ip = in_out(i2, ref xf, ref yf, x1d, y1d);
                            if (ip == 0) continue;
                            nColorItem = nColItem[nj];
                            SolidBrush brItem = brColor[nColorItem];
                            g.FillRectangle(brItem, ixItem, iyItem, 1, 1);
                        }                       // End of Заполнить знаком
                    }     // End of Фоновый знак
                }
            }
        }


        /// <summary>
        /// Saves the triangle points to fileTrian: four doubles (x1, y1, x2, y2), the count kTre,
        /// then kTre records of (int, double x, double y, double z) taken from 1-based arrays. With
        /// fewer than 4 points it returns before touching the file, so any existing file is left
        /// unchanged.
        /// </summary>
        public static void KeepTriang(string fileTrian, double x1, double y1, double x2, double y2,
 int kTre, int[] nTre, double[] xTre, double[] yTre, double[] zTre)
        {
            if (kTre < 4) { return; }
            //Если файл есть - удалить
            if (File.Exists(fileTrian))
            {
                File.Delete(fileTrian);
            }
            //Создать файл
            FileStream filt = new FileStream(fileTrian, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(filt);
            bw.Write(x1);
            bw.Write(y1);
            bw.Write(x2);
            bw.Write(y2);
            bw.Write(kTre);
            for (int i = 1; i <= kTre; i++)
            {
                bw.Write(nTre[i]);
                bw.Write(xTre[i]);
                bw.Write(yTre[i]);
                bw.Write(zTre[i]);
            }
            bw.Close();
            filt.Close();
        }

        /// <summary>
        /// Fills default legend layout arrays for kSymbLine line rows. Row i lies at
        /// yh+(i-1)·hSymbLine, so yh 20 with a step of 15 gives rows at 20, 35 and 50. Each row
        /// runs from xh to xk, with fixed columns at 2, 120, 140 and 275 and sign numbers equal to
        /// the row. The bounds check covers only the four line-coordinate arrays, so the other
        /// arrays must hold kSymbLine+1 entries as well.
        /// </summary>
        public static void LineSymbCoord(int xh, int yh, int xk, int yk,
        int kSymbLine, int hSymbLine, ref int[] x1Line, ref int[] y1Line, ref int[] x2Line, ref int[] y2Line, ref int[] xDescr, ref int[] yDescr,
        ref int[] x1Dens, ref int[] y1Dens, ref int[] x1Sign, ref int[] y1Sign,
        ref int[] x2Sign, ref int[] y2Sign, ref int[] n1Sign, ref int[] n2Sign, ref int[] iStyle1, ref int[] iStyle2, ref int[] iWidth1, ref int[] iWidth2,
        ref int[] nColLine, ref int[] nItem, ref int[] itemLoc, ref int[] nBaseSymb, ref string[] sInscr, ref double[] hInscr, ref int[] iColInscr, ref int[] iDensity)
        {
            int yy = yh - hSymbLine;
            int nSize = 999999;
            intArray(x1Line, ref nSize); intArray(y1Line, ref nSize); intArray(x2Line, ref nSize); intArray(y2Line, ref nSize);
            if (kSymbLine > nSize) { MessageBox.Show("Index array LineSymbCoord"); kSymbLine = 0; return; }
            for (int i = 1; i <= kSymbLine; i++)
            {
                yy = yy + hSymbLine;
                x1Line[i] = xh; y1Line[i] = yy;
                x2Line[i] = xk; y2Line[i] = yy;

                xDescr[i] = 140; yDescr[i] = yy;

                x1Dens[i] = 120; y1Dens[i] = yy;

                x1Sign[i] = 2; y1Sign[i] = yy;
                x2Sign[i] = 275; y2Sign[i] = yy;
                n1Sign[i] = i; n2Sign[i] = i;
                iStyle1[i] = 1; iStyle2[i] = 1;
                iWidth1[i] = 1; iWidth2[i] = 1;
                // Rows 2 to 7 take their own row number as the dash style on both ends. Rows 2 and
                // 7 are drawn 2 wide. Row 8 combines style 3 with style 1. Any other row keeps
                // style 1, width 1.
                if (i == 2)
                {
                    iStyle1[i] = 2;
                    iStyle2[i] = 2;
                    iWidth1[i] = 2;
                    iWidth2[i] = 2;
                }
                if (i == 3)
                {
                    iStyle1[i] = 3;
                    iStyle2[i] = 3;
                }
                if (i == 4) { iStyle1[i] = 4; iStyle2[i] = 4; }
                if (i == 5)
                {
                    iStyle1[i] = 5;
                    iStyle2[i] = 5;
                }
                if (i == 6)
                {
                    iStyle1[i] = 6;
                    iStyle2[i] = 6;
                }
                if (i == 7)
                {
                    iWidth1[i] = 2;
                    iWidth2[i] = 2;
                    iStyle1[i] = 7;
                    iStyle2[i] = 7;
                }
                if (i == 8)
                {
                    iStyle1[i] = 3;
                    iStyle2[i] = 1;
                    iWidth1[i] = 1;
                    iWidth2[i] = 1;
                }
                nColLine[i] = 1;
                nItem[i] = 0;
                itemLoc[i] = 2;
                nBaseSymb[i] = i;
                sInscr[i] = "abcd";              //  Поясняющая надпись
                hInscr[i] = 2;
                iColInscr[i] = 1;
                iDensity[i] = 0;
            }  // i
        }

        /// <summary>
        /// Draws kLine lines on a window through XYtoWIN, which maps map coordinates to window
        /// pixels. A segment is skipped when either end maps to (0,0). The pen is the caller's
        /// pnColor[iPar] object itself, so the width and dash set here remain on that pen after the
        /// call. iPar 3 draws 2 pixels wide and dashed, and every other value draws 1 wide and
        /// solid.
        /// </summary>
        public static void LineDraw(PaintEventArgs e, int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin, double[] rRadLine,
        double scaleWin, double xBeg, double yBeg, int xWin, int yWin, Pen[] pnColor, int iPar)
        {
            Graphics gra = e.Graphics;
            int iStart = 0;
            int iEnd = 0;
            int y1, y2, x2, x1;
            y1 = y2 = x2 = x1 = 0;
            Pen lineRed = pnColor[iPar];
            lineRed.Width = 1;
            if (iPar == 3) lineRed.Width = 2;
            // The pen width is set before this check, so even an empty call leaves the pen
            // changed.
            if (kLine <= 0) return;
            for (int i = 1; i <= kLine; i++)
            {
                iStart = k1[i];
                iEnd = k2[i];
                if (rRadLine[i] == 0.0)
                {
                    for (int k = iStart + 1; k <= iEnd; k++)
                    {
                        XYtoWIN(xLin[k - 1], yLin[k - 1], scaleWin, xBeg, yBeg, xWin, yWin, out x1, out y1);
                        if (x1 == 0 && y1 == 0) continue;
                        XYtoWIN(xLin[k], yLin[k], scaleWin, xBeg, yBeg, xWin, yWin, out x2, out y2);
                        if (x2 == 0 && y2 == 0) continue;

                        Point sss = new Point(x1, y1);
                        Point ddd = new Point(x2, y2);
                        // The dash style is reset on every segment because the shared pen may
                        // still carry Dash from an earlier iPar 3 call.
                        lineRed.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        if (iPar == 3) lineRed.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        gra.DrawLine(lineRed, sss, ddd);
                    }
                }
                // Outside mode 3, arcs are drawn as their full dense polyline.
                if (rRadLine[i] > 0.0 && iPar != 3)
                {
                    for (int k = iStart + 1; k <= iEnd; k++)
                    {
                        XYtoWIN(xLin[k - 1], yLin[k - 1], scaleWin, xBeg, yBeg, xWin, yWin, out x1, out y1);
                        if (x1 == 0 && y1 == 0) continue;
                        XYtoWIN(xLin[k], yLin[k], scaleWin, xBeg, yBeg, xWin, yWin, out x2, out y2);
                        if (x2 == 0 && y2 == 0) continue;
                        Point sss = new Point(x1, y1);
                        Point ddd = new Point(x2, y2);
                        lineRed.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        gra.DrawLine(lineRed, sss, ddd);
                    }            // End of  Arc is modeling in lines
                }    // End of Arc Mod LINE
                if (rRadLine[i] > 0.0 && iPar == 3)
                {
                    // In mode 3, arcs are dashed by drawing chords k-4→k every 8 points. With
                    // iStart 10 and iEnd 30, the chords are 10→14, 18→22 and 26→30.
                    for (int k = iStart + 4; k <= iEnd; k = k + 8)
                    {
                        XYtoWIN(xLin[k - 4], yLin[k - 4], scaleWin, xBeg, yBeg, xWin, yWin, out x1, out y1);
                        if (x1 == 0 && y1 == 0) continue;
                        XYtoWIN(xLin[k], yLin[k], scaleWin, xBeg, yBeg, xWin, yWin, out x2, out y2);
                        if (x2 == 0 && y2 == 0) continue;
                        Point sss = new Point(x1, y1);
                        Point ddd = new Point(x2, y2);
                        gra.DrawLine(lineRed, sss, ddd);
                    }
                }
            }
        }   //End of Method
    }
}
