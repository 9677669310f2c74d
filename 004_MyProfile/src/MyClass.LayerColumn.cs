/*
 * Draws and stores parts of a section made of labelled polygons. PrintLayers clips each polygon to
 * a picket window, then fills, outlines and patterns it on a print page, and DrawWaterLevel draws
 * depth marks and water lines on a window. LoadSymbFull and KeepSymbFull read and append records
 * of one binary symbol file, so both must keep the same record layout. SelSymbPnt reads a second
 * binary file sequentially up to a requested record. SelSideTre and Kolonka work in model
 * coordinates: the first finds the nearest segment and point among four-point groups, and the
 * second cuts every polygon with a vertical line to list layer labels and thicknesses. Most
 * counted arrays are indexed from 1, while vertex buffers passed to the polygon routines start at
 * 0.
 */
using System;
using System.Windows.Forms;
using System.IO;          // FileStream, BinaryReader

using System.Drawing;      // for Pen 

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Prints every layer polygon, or the part of it that falls between pickets pik1 and pik2
        /// and above hLevel. Picket distance is plotted down the page (page Y) and level across it
        /// (page X), so the section appears turned by a quarter turn. Labels below 1 are only
        /// outlined. Other labels are filled from the symbol table, outlined and patterned, then
        /// handed to PrintItem and PrintText. x, y, xp, yp, xr, yr and nr are caller-owned scratch
        /// buffers that must hold the largest polygon and its clipped result.
        /// </summary>
        public void PrintLayers(System.Drawing.Printing.PrintPageEventArgs e, string fitemProf, 
            double pikZero, double sPixInch, int ixBeg, int iyBeg, int xNet, int yNet,
            int iScaleHor, int iScaleVer, int nPage, double pik1, double pik2, double hLevel, double heiFont, 
            int kPoly, int[] nLab, double[] xLab, double[] yLab, int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
            int kProfSymb, string[] sProfSymb, int[] nprSign1, int[] nprSign2, int[] nprItem, int[] nprBackCol, double[] kOneProf,
            int[] ixSqu, int[] iySqu, int[] nColItm,
            int kItm, int[] nuItm, double[] xItm, double[] yItm,
            int kTxt, double[] xTxt, double[] yTxt, int[] iTxt, string[] sTxt,
            double[] x, double[] y, double[] xp, double[] yp,
            int[] nr, double[] xr, double[] yr, SolidBrush[] brColor, Pen[] pnColor) 
        {
            Graphics gr = e.Graphics;
            string line = "";
            double xnum, ynum, xyy, yy, xx;
            int npts, i, j, k, m, mPoly, nPoly;
            double[] s = new double[10];
            double[] w = new double[10];
            int ix1 = 0;
            int ix2 = 0;
            int ix3 = 0;
            int iy1 = 0;
            int iy2 = 0;
            int iy3 = 0;
            double hHeight = heiFont;
            int xy_pix, i1_pix, i2_pix, j1_pix, j2_pix, kBrushNum, mBrush;
            int kp1, kp2, kPix, kFix;
            int iLab;
            int kOne = 0;
            int numitem;
            int iBrand, kBranding, mmBranding, jBranding;
            double px, py;
            int iPenWidth;

            iLab = 0;
            npts = 0;

            var pen3 = new Pen(Color.Black);
            SolidBrush aBrush = new SolidBrush(Color.Black);

            // Scales are given in hundredths: iScaleHor 200 gives xnum 2, so a picket offset of 4
            // units becomes xx 2 below.
            xnum = 0.01 * iScaleHor;
            ynum = 0.01 * iScaleVer;

            hHeight = Convert.ToInt32(heiFont / sPixInch);

            // The net offsets are divided by sPixInch and rounded to give the drawing origin
            // ix1/iy1 inside the page margins ixBeg/iyBeg.
            int xStart = Convert.ToInt32(xNet / sPixInch);
            ix1 = ixBeg + xStart;

            int jStart = Convert.ToInt32(yNet / sPixInch);
            iy1 = iyBeg + jStart;

            // Only the first page keeps the vertical net offset; later pages start at the bare top
            // margin iyBeg.
            if (nPage > 1)
            {
                iy1 = iyBeg;
            }

            // Finds the highest vertex level over all polygons; the clip window's upper edge is
            // set one unit above it, so every polygon top lies strictly inside the window.
            xyy = -9.9999999e6;
            for (k = 1; k <= kPoly; k++)
            {
                kp1 = kPol1[k];
                kp2 = kPol2[k];
                for (j = kp1; j <= kp2; j++)
                {
                    if (yPol[j] > xyy)
                    {
                        xyy = yPol[j];
                    }
                }
            }

            xyy = xyy + 1.0;

            // Closed clip rectangle in (picket, level) terms: five vertices with the first
            // repeated, widened by 0.1 at both picket ends, running from hLevel up to xyy.
            // Example: pik1 10, pik2 50, hLevel 0 and xyy 121 give corners (9.9,0), (9.9,121),
            // (50.1,121) and (50.1,0).
            s[0] = pik1 - 0.1;
            w[0] = hLevel;

            s[1] = pik1 - 0.1;
            w[1] = xyy;

            s[2] = pik2 + 0.1;
            w[2] = xyy;

            s[3] = pik2 + 0.1;
            w[3] = hLevel;

            s[4] = pik1 - 0.1;
            w[4] = hLevel;

            nPoly = 4;     // (4 vertex)

            // Polygon k owns the vertex range kPol1[k]..kPol2[k] in xPol/yPol. That range is
            // copied into x/y from index 0 with pikZero added, so m ends as the last index, one
            // less than the vertex count.
            for (k = 1; k <= kPoly; k++)
            {
                kp1 = kPol1[k];
                kp2 = kPol2[k];
                m = -1;
                for (j = kp1; j <= kp2; j++)
                {
                    m++;
                    x[m] = xPol[j] + pikZero;
                    y[m] = yPol[j];
                }

                // межа для перетину полігонів:
                BorderPointMerger.PolyIntersect(nPoly, s, w, m, x, y, out npts, xp, yp, out mPoly, nr, xr, yr);  // перетин двох полігонів   

                // A clipped result with fewer than three points cannot be filled or outlined as an
                // area, so the polygon is skipped.
                if (mPoly < 3)
                {
                    continue;
                }

                // mPoly + 1 points are taken from xr/yr (indices 0..mPoly). The edge loops below
                // draw the mPoly segments between consecutive points.
                int mx = mPoly + 1;
                Point[] ptss = new Point[mx];

                for (int i3 = 0; i3 < mx; i3++)
                {
                    // перехід до графіки:
                    xx = (xr[i3] - pik1) / xnum;
                    // The picket offset becomes page Y. With iScaleHor 100 (xnum 1) and sPixInch
                    // 0.1, a point 3 units past pik1 lands 10*3/0.1 = 300 pixels below iy1.
                    xy_pix = Convert.ToInt32(10.0 * xx / sPixInch);
                    ptss[i3].Y = iy1 + xy_pix;


                    // The level above hLevel becomes page X in the same way, using the vertical
                    // scale, so higher levels move to the right of ix1.
                    yy = (yr[i3] - hLevel) / ynum;                   // iScaleVer - масштаб по вертикали (en.: vertical scale)                    
                    int xy_picc = Convert.ToInt32(10.0 * yy / sPixInch);
                    ptss[i3].X = ix1 + xy_picc;
                }


                // Labels 0 and below get no fill. Label 0 is drawn as a red 2-pixel outline, and a
                // negative label as a black outline whose width comes from xLab[k].
                if (nLab[k] < 1)   // номер слоя
                {
                    if (nLab[k] == 0)
                    {
                        var pen2 = new Pen(Color.Red, 2);

                        for (j = 1; j <= mPoly; j++)
                        {
                            ix2 = ptss[j - 1].X;
                            iy2 = ptss[j - 1].Y;
                            ix3 = ptss[j].X;
                            iy3 = ptss[j].Y;

                            gr.DrawLine(pen2, ix2, iy2, ix3, iy3);
                        }
                        pen2.Dispose();
                    }

                    if (nLab[k] < 0)
                    {
                        // Widths above 5 are reset to 1, and the reset is written back into the
                        // caller's xLab array. Convert.ToInt32 rounds halves to even, so 2.5 gives
                        // a width of 2.
                        if (xLab[k] > 5.0)
                        {
                            xLab[k] = 1.0;
                        }

                        iPenWidth = Convert.ToInt32(xLab[k]);
                        var pen1 = new Pen(Color.Black, iPenWidth);

                        for (j = 1; j <= mPoly; j++)
                        {
                            ix2 = ptss[j - 1].X;
                            iy2 = ptss[j - 1].Y;
                            ix3 = ptss[j].X;
                            iy3 = ptss[j].Y;

                            gr.DrawLine(pen1, ix2, iy2, ix3, iy3);
                        }
                        pen1.Dispose();
                    }

                }
                else
                {

                    // These defaults apply when no symbol entry matches the label: brush index 0,
                    // no pattern item, kOne 0 and an empty name.
                    mBrush = 0;
                    iLab = 0;
                    kOne = 0;
                    line = "";
                   

                    // The first entry whose nprSign1 or nprSign2 equals the label wins; later
                    // matches are ignored.
                    for (j = 1; j <= kProfSymb; j++)           // on symbule from ProfSymb.dat
                    {
                        if (nprSign1[j] == nLab[k] || nprSign2[j] == nLab[k])
                        {
                            mBrush = nprBackCol[j];
                            kOne = Convert.ToInt32(kOneProf[j]);
                            line = sProfSymb[j];
                            iLab = nprItem[j];
                            break;
                        }
                    }

                    // Background code 10 gives a white fill, and codes below 10 index brColor
                    // directly. Codes above 10 leave the polygon unfilled but still outlined.
                    if (mBrush == 10)     
                    {

                        SolidBrush bBrush = new SolidBrush(Color.White);
                        gr.FillPolygon(bBrush, ptss); // Заполняет многоугольник указанным кистью объекта Graphics (Fills the polygon specified by the brush of the Graphics object)
                        bBrush.Dispose();

                    }


                    if (mBrush < 10)         // callage
                    {
                        // brColor entries belong to the caller and are not disposed here, unlike
                        // the local white brush above.
                        SolidBrush cBrush = brColor[mBrush];
                        gr.FillPolygon(cBrush, ptss);

                    }



                    // обводка полигона и дырок контуром

                    for (j = 1; j <= mPoly; j++)
                    {
                        ix2 = ptss[j - 1].X;
                        iy2 = ptss[j - 1].Y;
                        ix3 = ptss[j].X;
                        iy3 = ptss[j].Y;

                        // pen3 is shared across all polygons, and its width is set to 2 before
                        // each segment of the black outline drawn over the fill.
                        pen3.Width = 2;
                        gr.DrawLine(pen3, ix2, iy2, ix3, iy3);
                    }



                    // The pixel outline is copied into xp/yp (indices 0..mPoly). The
                    // point-in-polygon test, the pattern placement and PrintItem/PrintText all
                    // then work in page pixels rather than model units.
                    npts = mPoly;
                    for (i = 0; i <= mPoly; i++)
                    {
                        xp[i] = ptss[i].X;
                        yp[i] = ptss[i].Y;
                    }



                    // A positive item number from the symbol table turns on a pattern. SelItemProf
                    // returns the item's sizes and fills ixSqu, iySqu and nColItm, which are read
                    // as one pattern pixel per index. FullPolySymb then returns kFix placement
                    // centres in xCent/yCent for this outline.
                    if (iLab > 0)// символ (ПКМ _Fill polygon_)
                    {
                        // ПКМ на полигоне - его SQ
                        BorderPointMerger.SelItemProf(fitemProf, iLab, out iBrand, out numitem, out kBranding, out mmBranding, ixSqu, iySqu, nColItm, out line, out jBranding);

                        // центр полигона (заплатки) 
                        BorderPointMerger.FullPolySymb(npts, xp, yp, kOne, kBranding, numitem, out kFix, xCent, yCent);

                        if (kFix > 0)
                        {

                        // Each of the kFix centres gets one copy of the pattern; a kFix of 0 draws
                        // none.
                        for (i = 1; i <= kFix; i++)            // Full symbol - (заплатка _Full symbol_) - symbol-фрагмент в центре полигона (many on item)
                        {
                            // Each copy is centred: its corner is the centre minus half of numitem
                            // across and half of kBranding down, using integer division.
                            i1_pix = Convert.ToInt32(xCent[i]) - numitem / 2;
                            j1_pix = Convert.ToInt32(yCent[i]) - kBranding / 2;

                            for (j = 1; j <= mmBranding; j++)
                            {
                                // Pattern axes are swapped to match the turned section: kBranding
                                // - iySqu goes along page X and ixSqu along page Y. Example:
                                // corner (100,200), kBranding 16, ixSqu 3 and iySqu 5 give the
                                // pixel (111,203).
                                i2_pix = i1_pix + kBranding - iySqu[j];
                                j2_pix = j1_pix + ixSqu[j];

                                px = i2_pix;
                                py = j2_pix;
                                // Only pattern pixels that in_out reports as inside the pixel
                                // outline (a nonzero result) are painted, so copies near an edge
                                // are trimmed to the polygon's shape.
                                kPix = BorderPointMerger.in_out(npts, ref xp, ref yp, px, py);   // Hit or missed    // находится ли найденная координата вершины в пределах полигона - (3 If the point is in polygon)

                                if (kPix != 0)
                                {
                                    kBrushNum = nColItm[j];
                                    SolidBrush dBrush = brColor[kBrushNum];
                                    gr.FillRectangle(dBrush, i2_pix, j2_pix, 1, 1);
                                }
                            }
                        }
                        }
                    }

                    // Items and texts are printed once for every polygon with a label of 1 or
                    // more. Each call gets this polygon's pixel outline in xp/yp, together with
                    // the same origin and scales.
                    BorderPointMerger.PrintItem(e, fitemProf, pikZero, kItm, nuItm, xItm, yItm, ixSqu, iySqu, nColItm, ix1, iy1,
                                    hLevel, npts, xp, yp, pik1, pik2, iScaleHor, iScaleVer, sPixInch, brColor);



                    // Print text in profil

                    BorderPointMerger.PrintText(e, pikZero, kTxt, xTxt, yTxt, iTxt, sTxt, ix1, iy1,
                               hLevel, npts, xp, yp, pik1, pik2, iScaleHor, iScaleVer, sPixInch);
                }
            }

        }


        // 28.06.2020:

        public void LoadSymbFull(string fSymbFull, int[] ixSqu, int[] iySqu, int[] nColorItm,
                                out int kSymbolFull, int[] nPoly, int[] nItem, double[] xSel, double[] ySel)
        {
            // Reads the full-symbol file into the 1-based arrays nPoly, nItem, xSel and ySel, one
            // entry per record, and returns the record count in kSymbolFull; the count is 0 if the
            // file is missing or a read fails. The two ints after each record's doubles are read
            // and dropped. Pixel triples go into ixSqu/iySqu/nColorItm from index 1, and each
            // record overwrites the previous one. Afterwards these arrays hold the last record's
            // pixels, with higher entries left over from longer earlier records.
            int numb, numitm, ixs, iys;
            int kPixes;
            double rx, ry;

            kSymbolFull = 0;

            if (File.Exists(fSymbFull))
            {
                // The layout read here must match what KeepSymbFull writes: an int count, then for
                // each record int, int, double, double, int, int, an int pixel count and that many
                // int triples.
                FileStream fs6 = new FileStream(fSymbFull, FileMode.Open, FileAccess.Read);
                BinaryReader br6 = new BinaryReader(fs6);
                try
                {
                    kSymbolFull = br6.ReadInt32();

                    if (kSymbolFull > 0)
                    {
                        for (int i = 1; i <= kSymbolFull; i++)
                        {
                            numitm = br6.ReadInt32();
                            numb = br6.ReadInt32();

                            rx = br6.ReadDouble();
                            ry = br6.ReadDouble();

                            ixs = br6.ReadInt32();
                            iys = br6.ReadInt32();

                            kPixes = br6.ReadInt32();

                            nPoly[i] = numitm;
                            nItem[i] = numb;

                            xSel[i] = rx;
                            ySel[i] = ry;

                            if (kPixes > 0)
                            {
                                for (int j = 1; j <= kPixes; j++)
                                {
                                    ixSqu[j] = br6.ReadInt32();
                                    iySqu[j] = br6.ReadInt32();
                                    nColorItm[j] = br6.ReadInt32();
                                }
                            }
                        }
                    }



                }
                catch (Exception)
                {
                    // A short or damaged file ends here with the count reset to 0, though arrays
                    // already filled keep their values.
                    Console.WriteLine("The Read operation failed as expected.");
                    kSymbolFull = 0;
                }
                finally
                {
                    br6.Close();
                    fs6.Close();
                }
            }

        }




        /// <summary>
        /// Appends one record to the full-symbol file and raises its count by one. The record holds
        /// nPoly, numItem, xCur, yCur, ixItem, iyItem and kPixes pixel triples from
        /// ixSqu/iySqu/nColItem. An existing file is first copied record by record into fileAdd
        /// without its count, and the new record is added there. fSymbFull is then rebuilt from
        /// fileAdd under the new count. A missing file is instead created with count 1 and the
        /// single record.
        /// </summary>
        public void KeepSymbFull(string fSymbFull, string fileAdd, int nPoly, int numItem, double xCur, double yCur, int ixItem, int iyItem,
                                int kPixes, int[] ixSqu, int[] iySqu, int[] nColItem,
                                int[] ipx, int[] ipy, int[] ipc)
        {
            // symbol: fragment single for one numItem 

            int kSymbolFull;

            kSymbolFull = 0;

            if (File.Exists(fSymbFull))
            {
                int numb, numitm, ixs, iys;
                int kPixFull;
                double rx, ry;

                FileStream fs11 = new FileStream(fSymbFull, FileMode.Open, FileAccess.Read);
                BinaryReader br11 = new BinaryReader(fs11);

                // fileAdd is recreated on every call, because FileMode.CreateNew below throws if
                // the file is still present.
                if (File.Exists(fileAdd))
                {
                    File.Delete(fileAdd);
                }

                FileStream fs12 = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter bw12 = new BinaryWriter(fs12);
                try
                {

                // Read failures in this first pass are not caught here. finally closes all four
                // streams, and the exception leaves the method before fSymbFull is touched.
                kSymbolFull = br11.ReadInt32();

                if (kSymbolFull > 0)
                {
                    for (int i = 1; i <= kSymbolFull; i++)
                    {
                        numitm = br11.ReadInt32();
                        numb = br11.ReadInt32();

                        rx = br11.ReadDouble();
                        ry = br11.ReadDouble();

                        ixs = br11.ReadInt32();
                        iys = br11.ReadInt32();

                        kPixFull = br11.ReadInt32();

                        if (kPixFull > 0)
                        {
                            for (int j = 1; j <= kPixFull; j++)
                            {
                                // ipx/ipy/ipc are only scratch space for carrying each old
                                // record's pixels across to fileAdd.
                                ipx[j] = br11.ReadInt32();
                                ipy[j] = br11.ReadInt32();
                                ipc[j] = br11.ReadInt32();
                            }
                        }

                        bw12.Write(numitm);
                        bw12.Write(numb);
                        bw12.Write(rx);
                        bw12.Write(ry);
                        bw12.Write(ixs);
                        bw12.Write(iys);
                        bw12.Write(kPixFull);

                        if (kPixFull > 0)
                        {
                            for (int k = 1; k <= kPixFull; k++)
                            {
                                bw12.Write(ipx[k]);
                                bw12.Write(ipy[k]);
                                bw12.Write(ipc[k]);
                            }
                        }
                    }
                }

                // The new record goes after all copied ones, so its index in the rebuilt file
                // equals the new count.
                bw12.Write(nPoly);
                bw12.Write(numItem);
                bw12.Write(xCur);
                bw12.Write(yCur);
                bw12.Write(ixItem);
                bw12.Write(iyItem);
                bw12.Write(kPixes);

                if (kPixes > 0)
                {
                    for (int i = 1; i <= kPixes; i++)
                    {
                        bw12.Write(ixSqu[i]);
                        bw12.Write(iySqu[i]);
                        bw12.Write(nColItem[i]);
                    }
                }

                // An existing file whose count is 0 also reaches this point, so it ends with count
                // 1 after the rebuild below.
                kSymbolFull = kSymbolFull + 1;
                }
                finally
                {
                    fs11.Close();
                    br11.Close();
                    fs12.Close();
                    bw12.Close();
                }
            }

            // kSymbolFull is positive here only when an existing file was read and copied.
            // fSymbFull is then deleted and rewritten with the count header first, followed by the
            // records from fileAdd.
            if (kSymbolFull > 0)
            {
                int numb, kFix, kBrand, irr, nn, k_pix;
                double xxx, xy;

                // general part
                FileStream fs12 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader br12 = new BinaryReader(fs12);

                if (File.Exists(fSymbFull))
                {
                    File.Delete(fSymbFull);
                }

                FileStream fs13 = new FileStream(fSymbFull, FileMode.CreateNew);
                BinaryWriter bw13 = new BinaryWriter(fs13);

                try
                {
                    bw13.Write(kSymbolFull);

                    if (kSymbolFull > 0)
                    {
                        for (irr = 1; irr <= kSymbolFull; irr++)
                        {
                            nn = br12.ReadInt32();
                            numb = br12.ReadInt32();
                            xxx = br12.ReadDouble();
                            xy = br12.ReadDouble();
                            // The field names differ from the first pass, but the order is the
                            // same: two ints, two doubles, two ints, then the pixel count.
                            kFix = br12.ReadInt32();
                            kBrand = br12.ReadInt32();
                            k_pix = br12.ReadInt32();

                            if (k_pix > 0)
                            {
                                for (int i = 1; i <= k_pix; i++)
                                {
                                    // The caller's ixSqu/iySqu/nColItem are reused as scratch
                                    // here. Because the new record is copied last, they end up
                                    // holding its pixels again.
                                    ixSqu[i] = br12.ReadInt32();
                                    iySqu[i] = br12.ReadInt32();
                                    nColItem[i] = br12.ReadInt32();
                                }
                            }

                            bw13.Write(nn);
                            bw13.Write(numb);
                            bw13.Write(xxx);
                            bw13.Write(xy);
                            bw13.Write(kFix);
                            bw13.Write(kBrand);
                            bw13.Write(k_pix);

                            if (k_pix > 0)
                            {
                                for (int i = 1; i <= k_pix; i++)
                                {
                                    bw13.Write(ixSqu[i]);
                                    bw13.Write(iySqu[i]);
                                    bw13.Write(nColItem[i]);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A read failure during the copy-back leaves fSymbFull with the full count
                    // header but only the records written before the failure.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    br12.Close();
                    fs12.Close();
                    bw13.Close();
                    fs13.Close();
                }
            }

            // The file can be absent here only if it was absent on entry, because the rebuild
            // above recreates it whenever it existed.
            if (!File.Exists(fSymbFull))
            {
                FileStream fs13 = new FileStream(fSymbFull, FileMode.CreateNew);
                BinaryWriter bw13 = new BinaryWriter(fs13);
                try
                {
                    kSymbolFull = 1;
                    bw13.Write(kSymbolFull);

                    bw13.Write(nPoly);
                    bw13.Write(numItem);
                    bw13.Write(xCur);
                    bw13.Write(yCur);
                    bw13.Write(ixItem);
                    bw13.Write(iyItem);
                    bw13.Write(kPixes);

                    if (kPixes > 0)
                    {
                        for (int i = 1; i <= kPixes; i++)
                        {
                            bw13.Write(ixSqu[i]);
                            bw13.Write(iySqu[i]);
                            bw13.Write(nColItem[i]);
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                fs13.Close();
                bw13.Close();
            }
        }



        //                   __________________________________
        //
        //                   The closest nghbors  (side wells)
        //                   __________________________________ 
        //
        public void SelSideTre(double xSel, double ySel, int kt, string[] st, double[] xt, double[] yt,
                               out string sName1, out double xh, out double yh, out string sName2, out double xk, out double yk,
                               out double distLine, out string nameWell, out double distWell)
        {
            // For the point (xSel, ySel), finds the nearest segment inside the four-point groups
            // of st/xt/yt and, separately, the nearest single point. Group g uses indices
            // 4g-3..4g, and its three segments join consecutive points. kt = 10 gives groups 1-4
            // and 5-8, so points 9 and 10 take part only in the point search. A segment counts
            // only when DistPnt returns a positive it1, and ties keep the earlier segment because
            // the comparison is strict.
            int i, iTre, it, kTre, it1, it2;
            string[] stt = new string[5];
            double[] xtt = new double[5];
            double[] ytt = new double[5];
            double x2, y2, xxh, xyh, xxk, xyk, distLin, distMin;
            double xpe, ype;

            sName1 = "";
            sName2 = "";
            nameWell = "";
            distLine = 0.0;
            distWell = 0.0;
            xh = 0.0; yh = 0.0; xk = 0.0; yk = 0.0;

            // LINE   (IZOLNIA)
            distMin = 9.9999999e6;

            // it starts at -3 so that the first += 4 lands on index 1.
            it = -3;
            kTre = kt / 4;

            for (iTre = 1; iTre <= kTre; iTre++)
            {
                it = it + 4;

                stt[0] = st[it];
                xtt[0] = xt[it];
                ytt[0] = yt[it];

                stt[1] = st[it + 1];
                xtt[1] = xt[it + 1];
                ytt[1] = yt[it + 1];

                stt[2] = st[it + 2];
                xtt[2] = xt[it + 2];
                ytt[2] = yt[it + 2];

                stt[3] = st[it + 3];
                xtt[3] = xt[it + 3];
                ytt[3] = yt[it + 3];
                it2 = 3;

                for (i = 1; i <= it2; i++)
                {
                    xxh = xtt[i - 1];
                    xyh = ytt[i - 1];
                    xxk = xtt[i];
                    xyk = ytt[i];

                    BorderPointMerger.DistPnt(xSel, ySel, xxh, xyh, xxk, xyk,
                            out distLin, out it1, out xpe, out ype);

                    if (it1 > 0 && distMin > distLin)
                    {
                        distMin = distLin;
                        sName1 = stt[i - 1];
                        xh = xxh;
                        yh = xyh;
                        sName2 = stt[i];
                        xk = xxk;
                        yk = xyk;
                    }
                }
            }

            // If no segment qualified, distLine keeps the 9.9999999e6 start value and both segment
            // names stay empty.
            distLine = distMin;

            // points:

            distMin = 9.9999999e6;
            // Plain Euclidean distance is measured to every point 1..kt. With kt 0, distWell
            // reports the 9.9999999e6 start value and nameWell stays empty.
            for (i = 1; i <= kt; i++)
            {
                x2 = xt[i] - xSel;
                y2 = yt[i] - ySel;

                distLin = Math.Sqrt((x2 * x2) + (y2 * y2));

                if (distMin > distLin)
                {
                    distMin = distLin;
                    nameWell = st[i];
                }
            }

            distWell = distMin;
        }



        //-------07.07.2020

        public void Kolonka(double xSel, double ySel, double hMin,
                            double x1Well, double y1Well, double x2Well, double y2Well,
                            int kPoly, int[] nLab, double[] xLab, double[] yLab, double[] sPoly,
                            int[] kPoly1, int[] kPoly2, double[] xPol, double[] yPol,
                            out int kLayer, int[] nLayer, double[] hLayer, out double zKol,
                            double[] xr, double[] yr, int[] nq, double[] yq, double[] zq)
        {
            // Builds a layer column for the point (xSel, ySel) relative to the line from well 1 to
            // well 2. Section x values are rescaled to distance along that line, and a vertical
            // line at the point's distance is cut against every polygon. The intervals lying
            // inside polygons become layers listed top down. The output is kLayer entries in
            // nLayer (label) and hLayer (thickness), with zKol as the highest crossing. xr/yr are
            // per-polygon scratch from index 0, and nq/yq/zq collect the intervals from index 1.
            int k, mPol, n1, n2, j, j1, j2, nff, kColKol;
            int[] jPol = new int[30];
            double[] pPol = new double[30];
            double hhh, dDxx, dDzz, zzn;
            double zzn3, zzn4;
            double pmin, pmax, xmin, xmax,
                   dDlKol, dDlWell,
                   fn, fp, fq, fr, fs, fw, fx, fy, fz, fa, fal, fam;

            zKol = 0.0;
            kLayer = 0;

            zzn = -9.99999999e+7;

            // dDlKol is the straight distance from well 1 to the point; it is not projected onto
            // the line between the wells.
            dDxx = xSel - x1Well;
            dDzz = ySel - y1Well;
            dDlKol = Math.Sqrt(dDxx * dDxx + dDzz * dDzz);

            dDxx = x2Well - x1Well;
            dDzz = y2Well - y1Well;
            dDlWell = Math.Sqrt(dDxx * dDxx + dDzz * dDzz);

            // Only pmin/pmax from this pass are used, to set the section's horizontal span. The
            // level range found here is reset for each polygon below.
            pmin = 9.9999999e+6;
            pmax = -9.9999999e+6;
            xmin = 9.9999999e+6;
            xmax = -9.9999999e+6;

            for (k = 1; k <= kPoly; k++)
            {
                j1 = kPoly1[k];
                j2 = kPoly2[k];

                for (j = j1; j <= j2; j++)
                {
                    if (xPol[j] < pmin)
                    {
                        pmin = xPol[j];
                    }

                    if (xPol[j] > pmax)
                    {
                        pmax = xPol[j];
                    }

                    if (yPol[j] < xmin)
                    {
                        xmin = yPol[j];
                    }

                    if (yPol[j] > xmax)
                    {
                        xmax = yPol[j];
                    }
                }
            }

            dDxx = pmax - pmin;
            // fn maps section x to distance along the well line without subtracting pmin. Wells
            // 500 apart and a section spanning 0..250 give fn 2, so a dDlKol of 250 cuts at
            // section x 125.
            fn = dDlWell / dDxx;

            n1 = 0;
            n2 = n1;
            mPol = n1;

            zzn = -9.9999999e+6;

            for (k = 1; k <= kPoly; k++)      // poly begin
            {
                j1 = kPoly1[k];
                j2 = kPoly2[k];

                xmin = 9.9999999e+6;
                xmax = -9.9999999e+6;

                mPol = -1;

                for (j = j1; j <= j2; j++)
                {
                    mPol = mPol + 1;
                    xr[mPol] = xPol[j] * fn;
                    yr[mPol] = yPol[j];

                    if (yr[mPol] < xmin)
                    {
                        xmin = yr[mPol];
                    }

                    if (yr[mPol] > xmax)
                    {
                        xmax = yr[mPol];
                    }
                }

                // The cut line runs from 0.5 below to 0.5 above this polygon's level range, so it
                // spans the polygon's full height.
                xmin = xmin - 0.5;
                xmax = xmax + 0.5;

                fq = dDlKol;
                fs = fq;

                fr = xmin;
                fw = xmax;

                n1 = 0;

                // Each edge j-1 to j (mPol edges over indices 0..mPol) is tested with TwoLine. A
                // nonzero fal or fam counts as a crossing, and fam is stored as its level together
                // with the polygon's label. jPol/pPol hold at most 29 crossings per polygon.
                for (j = 1; j <= mPol; j++)
                {
                    fx = xr[j - 1];
                    fy = yr[j - 1];
                    fz = xr[j];
                    fa = yr[j];

                    kColKol = 1;

                    BorderPointMerger.TwoLine(fq, fr, fx, fy, fs, fw, fz, fa, out fal, out fam, ref kColKol);

                    if (fal != 0 || fam != 0)
                    {
                        n1 = n1 + 1;
                        jPol[n1] = nLab[k];
                        pPol[n1] = fam;
                    }
                }

                // A single crossing cannot bound an interval, so such a polygon adds nothing.
                if (n1 < 2)
                {
                    continue;
                }

                // A pairwise exchange sort puts the crossings in falling level order, keeping each
                // label and level together.
                for (j = 1; j <= n1 - 1; j++)
                {
                    kColKol = j + 1;
                    for (j1 = kColKol; j1 <= n1; j1++)
                    {
                        if (pPol[j] < pPol[j1])
                        {
                            nff = jPol[j];
                            fp = pPol[j];

                            jPol[j] = jPol[j1];
                            pPol[j] = pPol[j1];

                            jPol[j1] = nff;
                            pPol[j1] = fp;
                        }
                    }
                }

                // zzn becomes the highest crossing over all polygons, and later the top of the
                // column.
                for (j = 1; j <= n1; j++)
                {
                    if (pPol[j] > zzn)
                    {
                        zzn = pPol[j];
                    }
                }

                // Each gap between neighbouring crossings is tested at its mid-level with in_out.
                // Only gaps inside the polygon become intervals, recorded with the label, the
                // mid-level (yq) and the lower crossing as the bottom (zq).
                for (j = 2; j <= n1; j++)
                {
                    fp = 0.5 * (pPol[j - 1] + pPol[j]);
                    kColKol = BorderPointMerger.in_out(mPol, ref xr, ref yr, fq, fp);
                    if (kColKol != 0)
                    {
                        n2 = n2 + 1;
                        nq[n2] = jPol[j];
                        yq[n2] = fp;
                        zq[n2] = pPol[j];
                    }
                }
            }

            // All intervals from all polygons are sorted by falling mid-level, so the list runs
            // from the top of the column down and zq normally holds descending bottoms.
            if (n2 > 1)
            {
                for (j = 1; j <= n2 - 1; j++)
                {
                    kColKol = j + 1;
                    for (j1 = kColKol; j1 <= n2; j1++)
                    {
                        if (yq[j] < yq[j1])
                        {
                            nff = nq[j]; fp = yq[j];
                            zzn3 = zq[j];

                            nq[j] = nq[j1];
                            yq[j] = yq[j1];
                            zq[j] = zq[j1];

                            nq[j1] = nff;
                            yq[j1] = fp;
                            zq[j1] = zzn3;
                        }
                    }
                }
            }

            // With no intervals, kLayer and zKol stay 0.
            if (n2 == 0)
            {
                return;
            }

            // Two rounds of thin-interval merging. An interval no thicker than hMin (the bottom
            // above minus its own bottom) is absorbed by moving the upper bottom down to it.
            // Compaction then drops entries less than 0.003 below the previous one. Example with
            // hMin 0.5 and bottoms 10, 9.7, 8: the first bottom becomes 9.7, and the list compacts
            // to 9.7, 8, losing the second interval's label.
            for (j = 1; j <= 2; j++)
            {

                for (j1 = 2; j1 <= n2; j1++)
                {
                    hhh = zq[j1 - 1] - zq[j1];
                    if (hhh <= hMin)
                    {
                        zq[j1 - 1] = zq[j1];
                    }
                }

                n1 = 1;
                for (j1 = 2; j1 <= n2; j1++)
                {
                    hhh = zq[j1 - 1] - zq[j1];
                    if (hhh >= 0.003)
                    {
                        n1 = n1 + 1;
                        nq[n1] = nq[j1];
                        zq[n1] = zq[j1];
                    }
                }
                n2 = n1;
            }

            // A top layer whose first bottom lies within hMin of the highest crossing is dropped
            // by shifting the list up one place.
            zzn4 = Math.Abs(zzn - zq[1]);
            if (zzn4 <= hMin)
            {
                n1 = 0;
                for (j1 = 2; j1 <= n2; j1++)
                {
                    n1 = n1 + 1;
                    nq[n1] = nq[j1];
                    zq[n1] = zq[j1];
                }
                n2 = n1;
            }

            // The first layer runs from zKol down to its bottom, and each later one from the
            // previous bottom to its own. Example: zKol 20 and bottoms 18, 15 give thicknesses 2
            // and 3.
            zKol = zzn;

            kLayer = kLayer + 1;
            nLayer[kLayer] = nq[1];
            hLayer[kLayer] = zzn - zq[1];

            if (n2 > 1)
            {
                for (j = 2; j <= n2; j++)
                {
                    kLayer = kLayer + 1;
                    nLayer[kLayer] = nq[j];
                    hLayer[kLayer] = zq[j - 1] - zq[j];
                }


                // Neighbours with the same label are joined: the upper one is zeroed and its
                // thickness carried down, so a run of three equal labels ends as one layer with
                // their summed thickness.
                for (j = 2; j <= kLayer; j++)
                {
                    if (nLayer[j - 1] == nLayer[j])
                    {
                        nLayer[j - 1] = 0;
                        hLayer[j] = hLayer[j] + hLayer[j - 1];
                    }
                }

                // Compaction keeps the non-zeroed entries in order. nq[j] still equals the label
                // set at nLayer[j] above, so labels are taken from nq.
                kColKol = 0;
                for (j = 1; j <= kLayer; j++)
                {
                    if (nLayer[j] != 0)
                    {
                        kColKol = kColKol + 1;
                        nLayer[kColKol] = nq[j];
                        hLayer[kColKol] = hLayer[j];
                    }
                }

                kLayer = kColKol;
            }
        }

        // 28.06.2020:


        public void SelSymbPnt(string fsymbPnt,
                               int nCodePnt, int kSymbPnt, int[] numRec, int[] numUser, out int iLong, out int iWid, out int iHei,
                               out string sDscr, out int kPix, int[] ixSqu, int[] iySqu, int[] nColor, out string sTxt, out int mClr)
        {
            // Looks up point-symbol code nCodePnt in numUser[1..kSymbPnt], then reads the file
            // sequentially until the record whose stored number equals the found index kRec.
            // Records with iLong 0 carry a pixel pattern (copied to ixSqu/iySqu/nColor, with the
            // count in kPix). Records with iLong above 0 carry text (sTxt, colour mClr). Both
            // kinds give sDscr, iWid and iHei. Every record read overwrites the outputs, so fields
            // the matching record does not set keep values from earlier records.
            int kRec, mxRec, iLn, iKod, nLin, iTp;
            double kx, ky, xx, xy;
            string str;

            sDscr = "";
            str = "";
            kRec = 0;
            mxRec = 0;
            iLong = 0;
            iWid = 0;
            iHei = 0;
            kPix = 0;
            mClr = 0;
            sTxt = "";

            // Code 0, or a code missing from numUser, returns the zeroed outputs without opening
            // the file.
            if (nCodePnt == 0)
            {
                return;
            }

            if (kSymbPnt > 0)
            {
                for (int i = 1; i <= kSymbPnt; i++)
                {
                    if (numUser[i] == nCodePnt)
                    {
                        kRec = i;
                        break;
                    }
                }
            }

            if (kRec == 0)
            {
                return;
            }

            if (File.Exists(fsymbPnt))
            {
                FileStream fs10 = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);
                BinaryReader br10 = new BinaryReader(fs10);

                try
                {
                    for (int i = 1; i <= kSymbPnt; i++)
                    {
                        // Each record starts with its number written as a string and parsed by
                        // Convert.ToInt32; a non-numeric value throws and lands in the catch.
                        str = br10.ReadString();
                        mxRec = Convert.ToInt32(str);

                        iLong = br10.ReadInt32();

                        if (iLong == 0)
                        {
                            iKod = br10.ReadInt32();
                            sDscr = br10.ReadString();

                            kx = br10.ReadDouble();
                            ky = br10.ReadDouble();

                            iWid = br10.ReadInt32();
                            iHei = br10.ReadInt32();

                            nLin = br10.ReadInt32();

                            // Line entries (two doubles and an int each) are read only to move
                            // past them; nothing from them is returned.
                            if (nLin > 0)
                            {
                                for (int j = 1; j <= nLin; j++)
                                {
                                    xx = br10.ReadDouble();
                                    xy = br10.ReadDouble();
                                    iLn = br10.ReadInt32();
                                }
                            }

                            kPix = br10.ReadInt32();

                            if (kPix > 0)
                            {
                                for (int j = 1; j <= kPix; j++)
                                {
                                    ixSqu[j] = br10.ReadInt32();
                                    iySqu[j] = br10.ReadInt32();
                                    nColor[j] = br10.ReadInt32();
                                }
                            }
                        }

                        if (iLong > 0)
                        {
                            iKod = br10.ReadInt32();
                            mClr = br10.ReadInt32();
                            sTxt = br10.ReadString();

                            iTp = br10.ReadInt32();
                            sDscr = br10.ReadString();

                            xx = br10.ReadDouble();
                            xy = br10.ReadDouble();

                            iWid = br10.ReadInt32();
                            iHei = br10.ReadInt32();
                        }

                        // If no record number matches, the loop stops after kSymbPnt records and
                        // the outputs describe the last record read.
                        if (kRec == mxRec)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // A failed read resets the scalar outputs, but the pixel arrays keep whatever
                    // was copied before the failure.
                    Console.WriteLine("The Read operation failed as expected.");
                    iLong = 0;
                    iWid = 0;
                    iHei = 0;
                    kPix = 0;
                    sDscr = "";
                    sTxt = "";
                    mClr = 0;
                }

                br10.Close();
                fs10.Close();
            }


        }


        //11.08.2020

        public void DrawWaterLevel(PaintEventArgs  e, int iParam, 
                                  string fWaterFix, 
                                  int kFake, string[] nameFake,  double[] zFake, double[] dFake,
                                  int[] kFake1, int[] kFake2, double[] xFake, int[] nFake, 
                                  double[] yFake,
                                  ref int kWaterLine, 
                                  int[] kWat1, int[] kWat2, double[] xWaterLine, double[] yWaterLine, int[] kWat,
                                  double scaleToWin, double xBegX, double yBegY, int xBegWin, int yBegWin,
                                  SolidBrush[] brColor, Pen[] pnColor)
        {

            // Draws on a window, but only when the file fWaterFix exists; its contents are not
            // read here. With iParam above 0, each well's depth intervals are drawn as ticks and
            // white label boxes, plus a vertical line and the rotated name. Each water line is
            // then drawn as a blue polyline. Finally, every well with a nonzero dFake gets a blue
            // tick and label at that depth. All points go through XYtoWIN with the same scale and
            // origin arguments.
            Graphics gr = e.Graphics;  // 26.07.2021

            string line = "";
            int i, ii, j, jj, ix1, iy1, ix2, iy2;
            double xx, xy;
            int iHei = 7;

            var pen1 = new Pen(Color.Black, 1);

            var aBrush = new SolidBrush(Color.Black);

            Font drawFont = new Font("Arial", iHei, FontStyle.Regular);

            // One five-point buffer is reused for every label box; the fifth point repeats the
            // first to close it.
            Point[] ptss = new Point[5];

            SolidBrush cBrush = new SolidBrush(Color.White);

            var pen2 = new Pen(Color.Blue, 1);

            SolidBrush bBrush = new SolidBrush(Color.Blue);


            if (File.Exists(fWaterFix))
            {
                // Main water level:

                if (iParam > 0)
                {
                    for (i = 1; i <= kFake; i++)
                    {
                        ii = kFake1[i];
                        jj = kFake2[i];

                        // xx accumulates interval lengths from the well top, so each tick sits at
                        // zFake minus the running sum. Example: zFake 100 with intervals 2 and 3
                        // puts ticks at 98 and 95, labelled 2.00 and 3.00, which are the interval
                        // values rather than the depths.
                        xx = 0.0;
                        xy = 0.0;

                        for (j = ii; j <= jj; j++)
                        {
                            xx += yFake[j];                            
                            xy = zFake[i] - xx;                            
                            
                            BorderPointMerger.XYtoWIN(xFake[i], xy, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out ix1, out iy1);
                            
                            // Each tick is iHei (7) pixels long. The white box after it is 3*iHei
                            // = 21 pixels wide and 6 high, centred on the tick, so the label sits
                            // on a clear background.
                            ix2 = ix1 + iHei;
                            iy2 = iy1;                               // y top
                            
                            gr.DrawLine(pen1, ix1, iy1, ix2, iy2);
                            
                            ptss[0].X = ix2;
                            ptss[0].Y = iy2 - 3;
                            
                            ptss[1].X = ix2 + 3 * iHei;
                            ptss[1].Y = iy2 - 3;
                            
                            ptss[2].X = ix2 + 3 * iHei;
                            ptss[2].Y = iy2 + 3;
                            
                            ptss[3].X = ix2;
                            ptss[3].Y = iy2 + 3;
                            
                            ptss[4].X = ix2;
                            ptss[4].Y = iy2 - 3; 

                            gr.FillPolygon(cBrush, ptss);
                            
                            line = string.Format("{0:F2}", yFake[j]);
                            gr.DrawString(line, drawFont, aBrush, ix2 - 2, iy2 - iHei);
                        }


                        // After the interval loop, xx is the total length, so the line runs from
                        // the well top to the bottom of the last interval. With no intervals, the
                        // line has zero length.
                        BorderPointMerger.XYtoWIN(xFake[i], zFake[i], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out ix1, out iy1);
                       
                        xy = zFake[i] - xx ;                        
                        BorderPointMerger.XYtoWIN(xFake[i], xy, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out ix2, out iy2);
                        gr.DrawLine(pen1, ix1, iy1, ix2, iy2);   // to izoliniyka for X(Ox)

                        // The well name is rotated 270 degrees and starts two font heights above
                        // the well top.
                        BorderPointMerger.RotText( e ,nameFake[i], ix1, iy1 - 2 * iHei, iHei, 270, aBrush, 1);
                    }
                }


                //water level:

                if (kWaterLine > 0)
                {
                    // lines:
                    for (i = 1; i <= kWaterLine; i++)
                    {
                        ii = kWat1[i];
                        jj = kWat2[i];

                        // Water line i spans kWat1[i]..kWat2[i] in xWaterLine/yWaterLine and is
                        // drawn as segments j-1 to j, so a single-point line draws nothing.
                        for (j = ii + 1; j <= jj; j++)
                        {
                            xx = xWaterLine[j - 1];
                            xy = yWaterLine[j - 1];

                            BorderPointMerger.XYtoWIN(xx, xy, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out ix1, out iy1);

                            xx = xWaterLine[j];
                            xy = yWaterLine[j];

                            BorderPointMerger.XYtoWIN(xx, xy, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out ix2, out iy2);
                            gr.DrawLine(pen2, ix1, iy1, ix2, iy2);
                        }
                    }
                }

                // add symbol:
                for (i = 1; i <= kFake; i++)
                {
                    // A dFake of zero means no level for that well. Otherwise the mark sits dFake
                    // below the well top zFake, with a 4-pixel tick and the value in blue.
                    if (dFake[i] != 0)
                    {                            
                        xx = xFake[i];
                        xy = zFake[i] - dFake[i];
                        
                        BorderPointMerger.XYtoWIN(xx, xy, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out ix1, out iy1);
                        
                        ix2 = ix1 + 4;
                        iy2 = iy1;                  // y top

                        gr.DrawLine(pen2, ix1, iy1, ix2, iy2);                            
                      
                        ptss[0].X = ix2;
                        ptss[0].Y = iy2 - 3;
                        
                        ptss[1].X = ix2 + 3 * iHei;
                        ptss[1].Y = iy2 - 3;
                        
                        ptss[2].X = ix2 + 3 * iHei;
                        ptss[2].Y = iy2 + 3;
                        
                        ptss[3].X = ix2;
                        ptss[3].Y = iy2 + 3;
                        
                        ptss[4].X = ix2;
                        ptss[4].Y = iy2 - 3;                            
                        
                        gr.FillPolygon(cBrush, ptss);                           
                        
                        line = string.Format("{0:F2}", dFake[i]);
                        gr.DrawString(line, drawFont, bBrush, ix2, iy2 - iHei);
                    }
                }
            }

            // Only the objects created at the top of this method are released; brColor and pnColor
            // belong to the caller.
            pen1.Dispose();
            aBrush.Dispose();
            drawFont.Dispose();
            cBrush.Dispose();
            pen2.Dispose();
            bBrush.Dispose();
        }

    }
}
