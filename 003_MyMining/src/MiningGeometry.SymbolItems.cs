/*
 * Reads, trims and writes sequential binary record files of map symbols, lays out legend tables,
 * and draws text and patterned polylines on a WinForms Graphics. The record files have no index,
 * so the readers walk records from the start with BinaryReader. The two trimming methods rebuild a
 * target file by copying all but the last record from a source file, and cut it back to the last
 * complete record if a read fails. Every record begins with a string and an int iLong that picks
 * the layout: 0 for a pixel record, above 0 for a text record, below 0 for nothing more. Arrays
 * are used 1-based with slot 0 left alone, and no state is kept between calls beyond the files and
 * the caller's Pen.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace MyMining
{
     partial class MiningGeometry
    {
        /// <summary>
        /// Drops the last of kSymbPnt point-symbol records by recreating fsymbPnt from the first
        /// kSymbPnt - 1 records of fPointPixel, and writes the number actually kept back into
        /// kSymbPnt. A count of 0 or 1 just deletes fsymbPnt and sets the count to 0. If
        /// fPointPixel is missing, nothing changes, the count included. Example: kSymbPnt = 4
        /// copies records 1 to 3 and returns 3, or returns 2 if the third record ends early.
        /// </summary>
        public static void LastDelete(string fsymbPnt, string fPointPixel,ref int kSymbPnt)        
        {
            int  nfPix, k = 0, iLong, iWid, iHei, nloc, m, nColor, kk, kPix, ixPix, iyPix;
            string dscrs1;

            double x1, y1;
            kk = kSymbPnt;
            if(kk <= 1)
            {

                if (File.Exists(fsymbPnt))
                {
                    File.Delete(fsymbPnt);
                }
                kSymbPnt = 0;
                return;
               
            }
            if (File.Exists(fPointPixel))
            {
                // kk is the number of records to copy; it is returned through kSymbPnt unless a
                // read fails partway.
                kk = kSymbPnt - 1;
                // The old target is removed first because FileMode.CreateNew throws when the file
                // already exists.
                if (File.Exists(fsymbPnt))
                {
                    File.Delete(fsymbPnt);
                }

                FileStream wfs = new FileStream(fsymbPnt, FileMode.CreateNew);
                BinaryWriter w = new BinaryWriter(wfs);
                FileStream rfs = new FileStream(fPointPixel, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(rfs);
                long wPos = 0;
                try
                {
                    for (k = 1; k <= kk; k++)
                    {
                        // Remembers where this record starts in the output, so the catch can cut
                        // off a half-written record.
                        wPos = wfs.Position;
                        dscrs1 = r.ReadString();
                        iLong = r.ReadInt32();
                        w.Write(dscrs1);
                        w.Write(iLong);
                        // Pixel layout: an int, a string, two doubles, width, height, then a
                        // counted list of (double x, double y, int colour) entries and a counted
                        // list of (int x, int y, int colour) pixels, each copied field by field in
                        // read order.
                        if (iLong == 0)
                        {
                            nfPix = r.ReadInt32();
                            dscrs1 = r.ReadString();
                            x1 = r.ReadDouble();
                            y1 = r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();


                            w.Write(nfPix);
                            w.Write(dscrs1);
                            w.Write(x1);
                            w.Write(y1);
                            w.Write(iWid);
                            w.Write(iHei);

                         


                            nloc = r.ReadInt32();

                            w.Write(nloc);
                            // A count of 0 or less means no entries follow, so nothing more is
                            // read for that list.
                            if (nloc > 0)
                            {
                                for (m = 1; m <= nloc; m++)
                                {


                                    x1 = r.ReadDouble();
                                    y1 = r.ReadDouble();
                                    nColor = r.ReadInt32();
                                    w.Write(x1);
                                    w.Write(y1);
                                    w.Write(nColor);

                                }
                            }

                            kPix = r.ReadInt32();

                            w.Write(kPix);
                            if (kPix > 0)
                            {
                                for (m = 1; m <= kPix; m++)
                                {
                                    ixPix = r.ReadInt32();
                                    iyPix = r.ReadInt32();
                                    nColor = r.ReadInt32();
                                    w.Write(ixPix);
                                    w.Write(iyPix);
                                    w.Write(nColor);
                                }
                            }
                        }
                        // Text layout: two ints, the text string, then the same int, string, two
                        // doubles, width and height that open the pixel layout, with no lists; a
                        // negative iLong has no body, so only the string and iLong were copied.
                        if (iLong > 0)
                        {

                            int nfP1, mClor;
                            nfP1 = r.ReadInt32();
                            mClor = r.ReadInt32();

                            string sText1;
                            sText1 = r.ReadString();
                            nfPix = r.ReadInt32();
                            dscrs1 = r.ReadString();
                            x1 = r.ReadDouble();
                            y1 = r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();

                            w.Write(nfP1);
                            w.Write(mClor);
                            w.Write(sText1);
                            w.Write(nfPix);
                            w.Write(dscrs1);
                            w.Write(x1);
                            w.Write(y1);
                            w.Write(iWid);
                            w.Write(iHei);
                        }
                    }
                }
                catch (Exception ex)
                {
                   // Reached when fPointPixel holds fewer complete records than expected, for
                   // example through BinaryReader's EndOfStreamException: the writer is flushed so
                   // the stream length is current, the output is truncated to the start of the
                   // failed record, and the count drops to k - 1, the records copied in full.
                   Console.WriteLine("The Read operation failed as expected.");
                   w.Flush();
                   wfs.SetLength(wPos);
                   kk = k - 1;
                }
                r.Close();
                rfs.Close();
                w.Close();
                wfs.Close();
                // The count is written back only on this path and the early-return path above;
                // when fPointPixel is missing the caller's value stays as it was.
                kSymbPnt = kk;
            }
        }
     

    /// <summary>
    /// Finds the record belonging to code nCodePnt and returns its size, description, pixel list or
    /// text fields. The slot iRec is the first k in 1..kSymbPnt with numUser[k] == nCodePnt; the
    /// file is then read from the start, each record's leading string is parsed as an int, and
    /// reading stops once it equals iRec. Example: numUser[1..3] = {7, 12, 9} and nCodePnt = 12
    /// give iRec = 2, so reading stops at the record whose string is "2". Outputs stay zero or
    /// empty when nCodePnt is 0, when no slot matches, or when a read or parse fails.
    /// </summary>
    public static void SelSymbPnt(string fsymbPnt, int nCodePnt, int kSymbPnt,
            int[] numRec, int[] numUser, out int iLong, out int iWid, out int iHei, out string sDscr,
            out int kPix, int[] ixSqu, int[] iySqu, int[] nColor, out string sTxt, out int mClr)
        {
            // Every out value gets a default before the early returns, because C# requires each
            // out parameter to be assigned on every path.
            sDscr = "";
            
            int nfPix, k, nloc, iRec, fRec;
            string cRec;
          
            double x1, y1;
            iLong = 0;
            iWid = 0;
            iHei = 0;
            kPix = 0;
            mClr = 0;
            sTxt = "";
            iRec = 0;
            if (nCodePnt == 0)
            {
             
                return;
            }
            if (kSymbPnt > 0)
            {
                for (k = 1; k <= kSymbPnt; k++)
                {
                    // Only the first match counts; a later duplicate code in numUser is never
                    // reached.
                    if (numUser[k] == nCodePnt)
                    {
                        iRec = k;
                        break;
                    }
                }
            }
            if (iRec == 0)
            {
               
                return;
            }

            if (File.Exists(fsymbPnt))
            {

                FileStream rfs = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(rfs);
                try
                {
                    // Records have varying lengths, so they must be parsed in order. The loop
                    // reads at most kSymbPnt records, so when none carries iRec the outputs
                    // describe the last record read.
                    for (k = 1; k <= kSymbPnt; k++)
                    {

                        cRec = r.ReadString();
                        // Convert.ToInt32 throws FormatException on a non-numeric string; that
                        // lands in the catch below, which clears the outputs.
                        fRec = Convert.ToInt32(cRec);
                        iLong = r.ReadInt32();
                        if (iLong == 0)
                        {
                            nfPix = r.ReadInt32();
                            sDscr = r.ReadString();
                            x1 = r.ReadDouble();
                            y1 = r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();
                            // The double-valued nloc list is stepped over without being kept,
                            // since only the integer pixel list is returned.
                            nloc = r.ReadInt32();
                            if (nloc > 0)
                            {
                                for (int m = 1; m <= nloc; m++)
                                {


                                    x1 = r.ReadDouble();
                                    y1 = r.ReadDouble();
                                    r.ReadInt32();
                                  
                                }
                            }


                            kPix = r.ReadInt32();

                            if (kPix > 0)
                            {
                                for (int m = 1; m <= kPix; m++)
                                {


                                    // Each pixel record read on the way writes slots 1..kPix of
                                    // these arrays, so the caller's arrays need kPix + 1 slots and
                                    // end up holding the matching record's pixels.
                                    ixSqu[m] = r.ReadInt32();
                                    iySqu[m] = r.ReadInt32();
                                    nColor[m] = r.ReadInt32();
                                }
                            }
                        }
                        if (iLong > 0)
                        {

                            int nfP1;

                            string sText1;
                            nfP1 = r.ReadInt32();
                            mClr = r.ReadInt32();

                            sText1 = r.ReadString();
                            sTxt = sText1;
                            nfPix = r.ReadInt32();
                            sDscr = r.ReadString();
                            x1 = r.ReadDouble();
                            y1 = r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();

                         
                        }
                        // fRec is compared only after the whole record has been read, so the
                        // outputs hold this record's fields and the stream stays on a record
                        // boundary.
                        if (iRec == fRec) break;
                    }
                }
                catch (Exception ex)
                {
                    // The scalar outputs are reset here, but ixSqu, iySqu and nColor keep whatever
                    // was written before the failure.
                    Console.WriteLine("The Read operation failed as expected.");
                    iLong = 0;
                    iWid = 0;
                    iHei = 0;
                    kPix = 0;
                    sDscr = "";
                    sTxt = "";
                    mClr = 0;
                }
                r.Close();
                rfs.Close();

             
            }
        }
        /// <summary>
        /// Draws sText in bold Arial at pixel position (ixh, iyh) with brush brColor[mColor]. The
        /// size hText is in points, the default unit of this Font constructor. An empty string
        /// draws nothing, colour index 0 becomes 1, and heights under 5 are raised to 5. The Font
        /// is created per call and disposed after drawing, while the brush belongs to the caller's
        /// array and is left as is.
        /// </summary>
        public static void DrawText(PaintEventArgs e, string sText, int hText, int ixh, int iyh, int mColor, SolidBrush[] brColor)
        //--------Вывод текста
        {
        
            if (sText == "") return;

            if (mColor == 0) mColor = 1;
            if (hText < 5) hText = 5;
            Graphics g = e.Graphics;
            // * Установить размер и тип шрифта.

            Font fontObj = new Font("Arial", hText, FontStyle.Bold);

            SolidBrush drawBrush = brColor[mColor];


            g.DrawString(sText, fontObj, drawBrush, ixh, iyh);
            fontObj.Dispose();
        }

        /// <summary>
        /// Reads record nSelect of a profile item file and returns its width and height with either
        /// its integer pixel list or its text and colour. The file is walked from the first record
        /// and every record up to nSelect is parsed, so the outputs end up holding the last one
        /// read. After the string and iLong, a pixel record has two doubles, width, height and a
        /// counted (x, y, colour) pixel list; a text record has two ints, the text, two doubles,
        /// width and height.
        /// </summary>
        public static void SelItemProf(string fitemProf, int nSelect,
           out int iLong, out int iWid, out int iHei,  out int kPix, int[] ixSqu, int[] iySqu, int[] nColor, out string sTxt, out int mClr)
        //выб. Табл.
        {
            iLong = 0;
            iWid = 0;
            iHei = 0;
            
            kPix = 0;
            mClr = 0;
            sTxt = "";
            // nSelect is 1-based; 0 means nothing is selected and returns the zeroed outputs.
            if (nSelect == 0) return;

            if (File.Exists(fitemProf))
            {
                FileStream rfs = new FileStream(fitemProf, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(rfs);

                try
                {
                    // Fields that are not returned, such as the leading string and the two
                    // doubles, are still read so the position stays on record boundaries.
                    for (int k = 1; k <= nSelect; k++)
                    {
                        r.ReadString();

                        iLong = r.ReadInt32();

                        if (iLong == 0)
                        {
                          
                            r.ReadDouble();

                            r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();



                            kPix = r.ReadInt32();

                            if (kPix > 0)
                            {
                                for (int m = 1; m <= kPix; m++)
                                {


                                    ixSqu[m] = r.ReadInt32();
                                    iySqu[m] = r.ReadInt32();
                                    nColor[m] = r.ReadInt32();

                                }
                            }
                        }
                        // kPix and the pixel arrays are written only by pixel records, so after a
                        // text record they still hold values from an earlier pixel record in the
                        // walk.
                        if (iLong > 0)
                        {

                            r.ReadInt32();
                            mClr=r.ReadInt32();

                            sTxt = r.ReadString();
                            r.ReadDouble();
                            r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();

                          

                        }
                    }
                }
                catch (Exception ex)
                {
                    // A short or damaged file ends the walk here without an error reaching the
                    // caller; the outputs keep the last values read, which may mix a complete
                    // earlier record with part of the failed one.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                r.Close();
                rfs.Close();
            }
        }

        /// <summary>
        /// Same walk, record layout and failure handling as SelItemProf, applied to a polygon item
        /// file in the layout that PolyLastItem copies; it returns the fields of record nSelect.
        /// </summary>
        public static void SelItemPoly(string fitemPoly, int nSelect,
            out int iLong, out int iWid, out int iHei, out int kPix, int[] ixSqu, int[] iySqu, int[] nColor, out string sTxt, out int mClr)
        //выб. Табл.
        {
            iLong = 0;
            iWid = 0;
            iHei = 0;
            kPix = 0;
            mClr = 0;
            sTxt = "";
            if (nSelect == 0) return;

            if (File.Exists(fitemPoly))
            {
                FileStream rfs = new FileStream(fitemPoly, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(rfs);

                try
                {
                    // Example: nSelect = 3 parses records 1 and 2 in full, and their values are
                    // overwritten while record 3 is read.
                    for (int k = 1; k <= nSelect; k++)
                    {
                        r.ReadString();

                        iLong = r.ReadInt32();

                        if (iLong == 0)
                        {

                            r.ReadDouble();

                            r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();



                            kPix = r.ReadInt32();

                            if (kPix > 0)
                            {
                                for (int m = 1; m <= kPix; m++)
                                {


                                    ixSqu[m] = r.ReadInt32();
                                    iySqu[m] = r.ReadInt32();
                                    nColor[m] = r.ReadInt32();

                                }
                            }
                        }
                        if (iLong > 0)
                        {

                            r.ReadInt32();
                            mClr = r.ReadInt32();

                            sTxt = r.ReadString();
                            r.ReadDouble();
                            r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();



                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed read stops the walk and leaves the outputs at the values read so
                    // far.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                r.Close();
                rfs.Close();
            }
        }


        /// <summary>
        /// Moves a grid of rectangles down by one row spacing when the first row lies above y =
        /// 230, and otherwise sets iCond to 0 and leaves yRect unchanged. The row length kol is the
        /// number of leading entries whose rounded y is close to yRect[1]. The spacing dd is taken
        /// from the first entry of the next row, and rows are then shifted kol entries at a time.
        /// </summary>
        public static void DownItem(int kRect, double[] yRect, out int iCond)
        //выб. Табл.

        {
            int kol, yk, yk1, d = 0, k;
            double dd;
            int kkol;
            // iCond stays 99 when the shift is made, so 99 and 0 are the only values returned.
            iCond = 99;

            kol = 1;
            yk = Convert.ToInt32(yRect[1]);

            //+Определить кол. прямоугольников в ряду
            for (k = 2; k <= kRect; k++)
            {
                yk1 = Convert.ToInt32(yRect[k]);
                if (yk == yk1) kol++;
                else
                {
                    // d is the absolute gap to the first row's y. A gap above 2 ends the row, so
                    // rounding jitter of up to 2 pixels still counts as the same row.
                    if (yk > yk1) d = yk - yk1;

                    if (yk1 > yk) d = yk1 - yk;
                    if (d > 2) break;
                    kol++;
                }
            }
            //-Определить кол. прямоугольников в ряду

            yk1 = Convert.ToInt32(yRect[kol + 1]);

            // dd is the distance from the first row to the next, read from entry kol + 1. That
            // entry must exist in the array even when all kRect rectangles fit in one row.
            dd = 1.0 * (yk1 - yk);

            // kkol is the number of rows, rounded up for a partial last row: kRect = 5 and kol = 2
            // give 5 / 2 = 2, plus 1 for the remainder, so 3 rows.
            kkol = kRect / kol;
            d = kRect - kkol * kol;

            if (d > 0) kkol = kkol + 1;
            yk = Convert.ToInt32(yRect[1]);
            // Worked case: y = 10, 10, 30, 30, 50 gives kol = 2, dd = 20 and three rows starting
            // at kAll = 1, 3 and 5. The inner loop shifts the rest of each row, and the method
            // returns at kAll = 5, so all five values gain 20.
            if (yk < 230)
            {
                int kolK, kAll, kk, z, k0;

                kolK = kol;

                // kAll starts at 1 - kol so that the first += kol lands on index 1.
                kAll = -kol + 1;
                for (k = 1; k <= kkol; k++)
                {
                    kAll = kAll + kol;
                    kk = kAll;
                    yRect[kAll] = yRect[kAll] + 1.0 * dd;
                    // Reaching the last rectangle ends the method with iCond still 99.
                    if (kAll == kRect) return;

                    for (z = 1; z < kolK; z++)
                    {
                        kk = kk + 1;
                        yRect[kk] = yRect[kk] + 1.0 * dd;
                        if (kk == kRect) break;

                        // k0 and d test whether kk is the last index of its row, a multiple of
                        // kol, which ends the inner loop at the row boundary.
                        k0 = kk / kol;
                        d = kk - k0 * kol;
                        if (d == 0) break;
                    }
                }
            }
            else iCond = 0;
        }

        /// <summary>
        /// Fills the polygon symbol description table with one default entry in slot 1 and sets
        /// kPolySymb to 1. max starts at 999999 and is passed to stringArray. If it comes back
        /// below 9, a message is shown and the method returns with kPolySymb still 0.
        /// </summary>
        public static void PolyDescription(out int kPolySymb,
            string[] symbPoly, int[] nSign1, int[] nItem, int[] nSign2, int[] nBackCol,
            int[] npTxtCol, double[] hpFont, string[] sInscr, int[] kOneSymb)
        //выб. Табл.         
        {
            // Алфавиты условных знаков семейства "Полигоны"
            kPolySymb = 0;

            int max = 999999;

            stringArray(symbPoly, ref max);
            if (max < 9)
            {
            
                System.Windows.Forms.MessageBox.Show("Index array DescribePoly");
                return;
            }

            // Slot 0 is left alone, matching the 1-based loops of PolySymbolKeep and
            // PolySymbCoord.
            symbPoly[1] = "User's description";
            nSign1[1] = 1;
            nItem[1] = 0;
            nSign2[1] = 1;
            nBackCol[1] = 10;

            kOneSymb[1] = 0; //0-Стоянки по всему р-ну ; 1- Привязка к полигонам

            kPolySymb = 1;

            return;
        }



        /// <summary>
        /// Writes the polygon symbol table to fileSymbPoly as a header of kPolySymb and hSymbPoly,
        /// followed by kPolySymb entries of one string and fifteen ints in a fixed order.
        /// BinaryWriter stores no field names, so any reader must use the same order; a kPolySymb
        /// of 0 writes only the header. The file is deleted first because FileMode.CreateNew fails
        /// on an existing file.
        /// </summary>
        public static void PolySymbolKeep(string fileSymbPoly, int kPolySymb, int hSymbPoly,
          string[] sPolySymb, int[] npSign1, int[] xpSign1, int[] ypSign1, int[] xpSymb, int[] ypSymb,
         int[] npItem, int[] xpItem, int[] ypItem, int[] xpDescr, int[] ypDescr, int[] npSign2, int[] xpSign2, int[] ypSign2,
          int[] nBackCol, int[] nOneSymb)
        //алфавит семейства
        {
            int k;

            if (File.Exists(fileSymbPoly))
            {
                File.Delete(fileSymbPoly);
            }

            FileStream wfs = new FileStream(fileSymbPoly, FileMode.CreateNew);
            BinaryWriter w = new BinaryWriter(wfs);
            w.Write(kPolySymb);
            w.Write(hSymbPoly);

            // Arrays are read from index 1 to kPolySymb, so each needs kPolySymb + 1 slots.
            for (k = 1; k <= kPolySymb; k++)
            {
                w.Write(sPolySymb[k]);
                w.Write(npSign1[k]);
                w.Write(xpSign1[k]);
                w.Write(ypSign1[k]);
                w.Write(xpSymb[k]);
                w.Write(ypSymb[k]);
                w.Write(npItem[k]);
                w.Write(xpItem[k]);
                w.Write(ypItem[k]);
                w.Write(xpDescr[k]);
                w.Write(ypDescr[k]);
                w.Write(npSign2[k]);
                w.Write(xpSign2[k]);
                w.Write(ypSign2[k]);
                w.Write(nBackCol[k]);
                w.Write(nOneSymb[k]);
            }
            w.Close();
            wfs.Close();

        }

        /// <summary>
        /// Lays out kPolySymb legend rows for the polygon table, with fixed x columns 5, 30, 80,
        /// 120 and 275 and one row height between rows. Example: yBegin = 40 and hSymbol = 20 put
        /// rows 1 to 3 at y = 40, 60 and 80. intArray is called on xSymbol and ySymbol with kdeltx
        /// starting at 999999; if kPolySymb exceeds the resulting kdeltx, a message is shown and
        /// nothing is filled.
        /// </summary>
        public static void PolySymbCoord(int yBegin, int hSymbol, int kPolySymb,
               ref int[] xSign1, ref int[] ySign1, ref int[] xSymbol, ref int[] ySymbol, ref int[] xItem, ref int[] yItem,
               ref int[] xDescr, ref int[] yDescr, ref int[] xSign2, ref int[] ySign2)
        //tabl poly
        {

            int j, k, kdeltx;

            // j starts one row height above yBegin, so the += at the top of the loop puts row 1
            // exactly at yBegin.
            j = yBegin - hSymbol;

            kdeltx = 999999;

            intArray(xSymbol, ref kdeltx);
            intArray(ySymbol, ref kdeltx);
            if (kPolySymb > kdeltx)
            {
               
                System.Windows.Forms.MessageBox.Show("Index array PolySymbCoord");
                return;
            }

            for (k = 1; k <= kPolySymb; ++k)
            {

                j += hSymbol;

                xSign1[k] = 5;
                ySign1[k] = j;
                xSymbol[k] = 30;
                ySymbol[k] = j;
                xItem[k] = 80;
                yItem[k] = j;
                xDescr[k] = 120;
                yDescr[k] = j;
                xSign2[k] = 275;
                ySign2[k] = j;

            }
        }

        /// <summary>
        /// Drops the last of kItemPoly polygon item records by recreating fitemPoly from the first
        /// kItemPoly - 1 records of fPolyPixel, and returns the number kept through kItemPoly. It
        /// follows the same rules as LastDelete: a count of 0 or 1 deletes fitemPoly and sets 0, a
        /// missing fPolyPixel changes nothing, and a failed read truncates the output to the last
        /// complete record. The layout is the one read by SelItemProf, SelItemPoly and SelItemLine,
        /// not the point-symbol layout.
        /// </summary>
        public static void PolyLastItem(ref int kItemPoly, string fitemPoly, string fPolyPixel)
        //выб. Табл.
        {
            int k = 0, iLong, nloc, m, nColor, kk, ixPix, iyPix;
            string dscrs1;
            double x1, y1;
            kk = kItemPoly;

            if(kk <= 1)
            {

                if (File.Exists(fitemPoly))
                {
                    File.Delete(fitemPoly);
                }
                kItemPoly = 0;
                return;
            }
            if (File.Exists(fPolyPixel))
            {
                kk = kItemPoly - 1;
                if (File.Exists(fitemPoly))
                {
                    File.Delete(fitemPoly);
                }

                FileStream wfs = new FileStream(fitemPoly, FileMode.CreateNew);
                BinaryWriter w = new BinaryWriter(wfs);
                FileStream rfs = new FileStream(fPolyPixel, FileMode.Open, FileAccess.Read);
                long wPos = 0;
                BinaryReader r = new BinaryReader(rfs);

                try
                {
                    

                    for (k = 1; k <= kk; k++)
                    {
                        // Start of this record in the output, kept for truncation if the record
                        // cannot be read in full.
                        wPos = wfs.Position;
                        dscrs1 = r.ReadString();

                        iLong = r.ReadInt32();



                        w.Write(dscrs1);
                        w.Write(iLong);


                        // Pixel record: two doubles, width, height, then a counted list of integer
                        // (x, y, colour) triples. Unlike the point-symbol records, it has no
                        // second string and no double-valued list.
                        if (iLong == 0)
                        {
                            int fWid, fHei;
                            x1 = r.ReadDouble();
                            y1 = r.ReadDouble();
                            fWid = r.ReadInt32();
                            fHei = r.ReadInt32();
                       


                            w.Write(x1);
                            w.Write(y1);
                            w.Write(fWid);
                            w.Write(fHei);




                            nloc = r.ReadInt32();

                            w.Write(nloc);
                            if (nloc > 0)
                            {
                                for (m = 1; m <= nloc; m++)
                                {

                                   
                                    ixPix = r.ReadInt32();
                                    iyPix = r.ReadInt32();
                                    nColor = r.ReadInt32();
                                    w.Write(ixPix);
                                    w.Write(iyPix);
                                    w.Write(nColor);

                                }
                            }
                        }
                        // Text record: two ints, the text, two doubles, width and height; a
                        // negative iLong carries nothing after iLong.
                        if (iLong > 0)
                        {

                            int nfP1, mClr;
                            int fWid, fHei;
                            nfP1 = r.ReadInt32();
                            mClr = r.ReadInt32();

                            string sText1;
                            sText1 = r.ReadString();

                            x1 = r.ReadDouble();
                            y1 = r.ReadDouble();
                            fWid = r.ReadInt32();
                            fHei = r.ReadInt32();



                            w.Write(nfP1);
                            w.Write(mClr);
                            w.Write(sText1);
                            w.Write(x1);
                            w.Write(y1);
                            w.Write(fWid);
                            w.Write(fHei);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Same recovery as LastDelete: flush, cut the output back to where this record
                    // started, and keep k - 1 records.
                    Console.WriteLine("The Read operation failed as expected.");
                    w.Flush();
                    wfs.SetLength(wPos);
                    kk = k - 1;
                }
                r.Close();
                rfs.Close();
                w.Close();
                wfs.Close();
                kItemPoly=kk;
            }
        }



        /// <summary>
        /// Returns record nSelect of a line item file, with the same walk, layout and failure
        /// handling as SelItemProf. Because the walk starts at the first record, the work grows
        /// with nSelect, and a file with fewer than nSelect records leaves the outputs on the last
        /// record read before the end.
        /// </summary>
        public static void SelItemLine(string fitemLine, int nSelect,
          out int iLong, out int iWid, out int iHei, out int kPix, int[] ixSqu, int[] iySqu, int[] nColor, out string sTxt, out int mClr)
        //выб. Табл.
        {
            iLong = 0;
            iWid = 0;
            iHei = 0;
            kPix = 0;
            mClr = 0;
            sTxt = "";
            if (nSelect == 0) return;

            if (File.Exists(fitemLine))
            {
                FileStream rfs = new FileStream(fitemLine, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(rfs);

                try
                {
                    // Each pass overwrites the outputs, so only the values of record nSelect, or
                    // of the last record read before a failure, remain.
                    for (int k = 1; k <= nSelect; k++)
                    {
                        r.ReadString();

                        iLong = r.ReadInt32();

                        if (iLong == 0)
                        {
                            r.ReadDouble();

                            r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();



                            kPix = r.ReadInt32();

                            if (kPix > 0)
                            {
                                for (int m = 1; m <= kPix; m++)
                                {


                                    ixSqu[m] = r.ReadInt32();
                                    iySqu[m] = r.ReadInt32();
                                    nColor[m] = r.ReadInt32();

                                }
                            }
                        }
                        if (iLong > 0)
                        {

                            r.ReadInt32();
                            mClr = r.ReadInt32();

                            sTxt = r.ReadString();

                            r.ReadDouble();
                            r.ReadDouble();
                            iWid = r.ReadInt32();
                            iHei = r.ReadInt32();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                r.Close();
                rfs.Close();
            }
        }


        /// <summary>
        /// Places repeated item positions along the polyline through points 0..kAngle of xAng and
        /// yAng, writes them to xit and yit from index 1, and returns their count in kit. nBase
        /// picks a step length and a start offset. On each segment longer than the step, the first
        /// item sits at the offset from the segment start and further items follow at every step
        /// until the segment end. Segments no longer than the step, and nBase values outside 1 to
        /// 8, give no items.
        /// </summary>
        public static void CoordLineItem(int nDensity, int kAngle, double[] xAng, double[] yAng, int nBase,
            out int  kit, double[] xit, double[] yit)
        //выб. Табл.
        {
            double a, b, c, d;
            double lenghItem=0;
            double angSeg=0;
            double dd =0;
            kit = 0;

            int max = 999999;

            doubleArray(xit, ref max);
            doubleArray(yit, ref max);

            // max comes from doubleArray on xit and yit, then is lowered by 3. The kit > max
            // checks before each write stop with a message once it is passed, keeping the items
            // already placed.
            max -= 3;
            if (nBase == 1 || nBase == 2 || nBase == 3 || nBase ==7)
            {
                // знак+буква/цифра
                lenghItem = 28;
                dd = 12;
            }
            if (nBase == 4)
            {
                //3-угол напр. вершины вниз линии
                lenghItem = 32;
                dd = 7;
            }

            if (nBase == 5)
            {
                //4-нас. п-т
                lenghItem = 42;
                dd = 12;
            }
            if (nBase == 6)
            {
                //5-Колонка труб
                lenghItem = 33;
                dd = 13;
            }
            if (nBase == 8)
            {
                //8-угол напр. вершины вверх линии
                lenghItem = 32;
                dd = 7;
            }


            for (int k = 1; k <= kAngle; k++)
            {
                a = xAng[k] - xAng[k - 1];
                b = yAng[k] - yAng[k - 1];
                c = Math.Sqrt(a * a + b * b);
                // Atan2 gives the segment direction in any quadrant, including vertical segments
                // where a is 0.
                angSeg = Math.Atan2(b, a);

                d = 0;
                // Example with nBase = 4 (step 32, offset 7) on a segment of length 100: items
                // fall at 7, 39 and 71 from its start, and the next, 103, is not less than 100, so
                // the segment gets three items. Every offset is shorter than its step, so the
                // first item always lies inside a segment that passes this test.
                if (lenghItem > 0 && lenghItem < c)
                {

                    if (kit > max)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array CoordLineItem");
                        return;
                    }

                    d = dd;
                    kit = kit + 1;
                    xit[kit] = xAng[k - 1] + d * Math.Cos(angSeg);
                    yit[kit] = yAng[k - 1] + d * Math.Sin(angSeg);
                    do
                    {
                        d = d + lenghItem;
                        // The check after adding the step keeps every item strictly before the
                        // segment end; the while condition repeats it.
                        if (d >= c) break;
                        if (kit > max)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array CoordLineItem");
                            return;
                        }
                        kit++;
                        xit[kit] = xAng[k - 1] + d * Math.Cos(angSeg);
                        yit[kit] = yAng[k - 1] + d * Math.Sin(angSeg);

                    } while (d < c);
                }
            }




        }


        /// <summary>
        /// Draws the polyline through points 0..k of x and y with pen jColor, one segment at a
        /// time, in one of seven line styles. Styles 1 and 2 draw each segment solid, and style 7
        /// draws it with a width-2 custom dotted pattern. Styles 3 and 4 cut each segment into
        /// dashes, and styles 5 and 6 into a dash followed by a short mark; other style numbers
        /// draw nothing. The pen is changed in place: DashStyle is reset to Solid, Width is set to
        /// iWid, and style 7 leaves width 2 and its custom pattern on the pen after return.
        /// </summary>
        public static void LineSymbolStyle(PaintEventArgs e, Pen jColor, int iStyle, int k, double[] x, double[] y ,int iWid)
        //рисует ломаную линию в сист.коорд.экрана
        {
            Graphics g = e.Graphics;
            int delta = 0, nIn = 0, nskip = 0, ixpix, iypix, nswit, xk, yk;
            int plen;
            int space=0, skip=0, npoint = 0;
            double lenAbz, dxm, dym, angAbz;

            int max = 999999;

            doubleArray(x, ref max);
            doubleArray(y, ref max);

            // max comes from doubleArray on x and y, minus 3; a point count k above it shows a
            // message and draws nothing.
            max -= 3;
            if (k > max)
            {
              
                System.Windows.Forms.MessageBox.Show("Index array LineStyleSymbol");
                return;
            }

            jColor.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
             if(iStyle == 3)
            {
                // Линия сторожевая ЛС-ГО
                delta = 0;         
                nIn = 24;           //Размер штриха
                nskip = 4;          //Размер пропуска 
            }

            if (iStyle == 4)
            {
                //Линия разрушенная ЛР-ГО
                delta = 0;
                nIn = 12;           //Размер штриха
                nskip = 4;          //Размер пропуска 
            }
            if (iStyle == 5)
            {
                //Линии прочие ЛП-ГО
                delta = 0;
                nskip = 4;          //Размер пропуска 

                nIn = 24;           //Размер штриха
                delta = 10;

            }

            if (iStyle ==6)
            {
                //Скал,осы,грани,кромки сверху
                delta = 0;
              
             
                nIn = 24;           //Размер штриха
                nskip = 4;          //Размер пропуска 

                //Точка короткая
                delta = 2;

                if (iWid ==1) delta = 1;
            }

          

            if (iStyle == 1 || iStyle == 2 || iStyle==7)
            {
    
                delta = 0;
                nIn = 30;
                nskip = 0;
            }

            space = 0;
            skip = 0;
            npoint = 0;
            lenAbz = 0;
            angAbz = 0;
            skip = 0;
            plen = 0;
            


            int npix2 = 0;
            nswit = npix2;
            xk = npix2;
            yk = npix2;
            ixpix = npix2;
            iypix = npix2;

            // space is one pattern period and sets how many pattern steps each segment gets. It is
            // 28 for style 3, 16 for style 4, 38 for style 5, 30 for style 6 (29 at width 1) and
            // 30 for styles 1, 2 and 7.
            space = nIn + nskip + delta;
            jColor.Width = iWid;

                for (int iSeg = 1; iSeg <= k; iSeg++)
                {
                   

                    dxm = x[iSeg] - x[iSeg - 1];
                    dym = y[iSeg] - y[iSeg - 1];
                    lenAbz = Math.Sqrt(dxm * dxm + dym * dym);
                    angAbz = Math.Atan2(dym, dxm);
                    // plen is the rounded segment length in pixels; the dash loops measure
                    // progress along the segment in nswit against it.
                    plen = Convert.ToInt32(lenAbz);

                

                    if (space > 0)
                    {
                        // npoint is the number of pattern steps, rounded up: plen = 100 and space
                        // = 28 give 3 full steps and a remainder of 16, so 4.
                        npoint = Convert.ToInt32(plen / space);
                        skip = Convert.ToInt32(plen - npoint * space);
                        if (skip > 0) ++npoint;

                        // Each segment restarts its pattern at its own start point with nswit = 0,
                        // so dashes do not carry across vertices.
                        ixpix = Convert.ToInt32(x[iSeg - 1]);
                        iypix = Convert.ToInt32(y[iSeg - 1]);

                        nswit = 0;
                        if (iStyle == 3 || iStyle == 4)
                        {
                    // Worked case for style 3 on a horizontal 100-pixel segment: dashes 0-24,
                    // 28-52 and 56-80 are drawn and the start moves to 84. On the fourth step iPnt
                    // equals npoint, so the last dash runs from 84 to the end point, 16 pixels
                    // long.
                    for (int iPnt = 1; iPnt <= npoint; ++iPnt)
                    {
                        dxm = x[iSeg] - ixpix;
                        dym = y[iSeg] - iypix;
                        lenAbz = Math.Sqrt(dxm * dxm + dym * dym);
                        skip = Convert.ToInt32(lenAbz);
                    

                        // A remainder of 2 pixels or less to the end point is left undrawn.
                        if (skip <= 2 || nswit >= plen) break;
                        if (iPnt == npoint)
                        {
                            xk = Convert.ToInt32(x[iSeg]);
                            yk = Convert.ToInt32(y[iSeg]);
                         g.DrawLine(jColor, ixpix, iypix, xk, yk);
                            break;
                        }

                        nswit = nswit + nIn;
                        // When the next full dash would pass the end, it is drawn only as far as
                        // the segment end point.
                        if (nswit >= plen)
                        {

                            dxm = x[iSeg] - ixpix;
                            dym = y[iSeg] - iypix;
                            lenAbz = Math.Sqrt(dxm * dxm + dym * dym);
                            skip = Convert.ToInt32(lenAbz);
                     
                            if (skip <= 2) break;

                            xk = Convert.ToInt32(x[iSeg]);
                            yk = Convert.ToInt32(y[iSeg]);
                            g.DrawLine(jColor, ixpix, iypix, xk, yk);
                            break;
                        }



                        xk = ixpix + Convert.ToInt32(nIn * Math.Cos(angAbz));
                        yk = iypix + Convert.ToInt32(nIn * Math.Sin(angAbz));
                       

                       g.DrawLine(jColor,ixpix,iypix,xk,yk);
                        nswit = nswit + nskip;

                        if (nswit >= plen) break;

                        skip = Math.Abs(plen - nswit);
                        // If no more than one gap is left, the segment ends on that gap and no
                        // further dash starts.
                        if (skip <= nskip) break;
                        ixpix = xk + Convert.ToInt32(nskip * Math.Cos(angAbz));
                        iypix = yk + Convert.ToInt32(nskip * Math.Sin(angAbz));

                    }
                       
                    }
                      if (iStyle == 5 || iStyle == 6)
                        {
                        // Each step draws a dash of nIn, skips nskip, draws a short mark of delta
                        // and skips nskip again, so a step covers nIn + delta + 2 * nskip pixels.
                        // The loop also stops as soon as nswit reaches plen.
                        for (int iPnt = 1; iPnt <= npoint; iPnt++)
                        {
                            dxm = x[iSeg] - ixpix;
                            dym = y[iSeg] - iypix;
                            lenAbz = Math.Sqrt(dxm * dxm + dym * dym);
                            skip = Convert.ToInt32(lenAbz);

                            if (skip <= 2) break;

                            if (iPnt == npoint)
                            {
                                xk = Convert.ToInt32(x[iSeg]);
                                yk = Convert.ToInt32(y[iSeg]);
                                
                                g.DrawLine(jColor, ixpix, iypix, xk, yk);

                                break;
                            }

                            nswit = nswit + nIn;
                            if (nswit >= plen)
                            {

                                dxm = x[iSeg] - ixpix;
                                dym = y[iSeg] - iypix;
                                lenAbz = Math.Sqrt(dxm * dxm + dym * dym);
                                skip = Convert.ToInt32(lenAbz);
                                
                                if (skip <= 2) break;

                                xk = Convert.ToInt32(x[iSeg]);
                                yk = Convert.ToInt32(y[iSeg]);
                                
                                g.DrawLine(jColor, ixpix, iypix, xk, yk);
                                break;
                            }


                            xk = ixpix + Convert.ToInt32(nIn * Math.Cos(angAbz));
                            yk = iypix + Convert.ToInt32(nIn * Math.Sin(angAbz));
                            g.DrawLine(jColor, ixpix, iypix, xk, yk);
                            nswit = nswit + nskip;

                            if (nswit >= plen) break;

                            ixpix = xk + Convert.ToInt32(nskip * Math.Cos(angAbz));
                            iypix = yk + Convert.ToInt32(nskip * Math.Sin(angAbz));

                            // If the short mark would pass the segment end, a line is drawn from
                            // the current point to the end point instead and the segment is
                            // finished.
                            nswit = nswit + delta;
                            if (nswit >= plen)
                            {
                                xk = Convert.ToInt32(x[iSeg]);
                                yk = Convert.ToInt32(y[iSeg]);
                                g.DrawLine(jColor, ixpix, iypix, xk, yk);
                                break;
                            }

                            xk = ixpix + Convert.ToInt32(delta * Math.Cos(angAbz));
                            yk = iypix + Convert.ToInt32(delta * Math.Sin(angAbz));
                             

                            // The mark is drawn only after checking that the gap after it still
                            // fits, so a mark that would end at the segment end is dropped.
                            nswit = nswit + nskip;
                            if (nswit >= plen) break;

                            g.DrawLine(jColor, ixpix, iypix, xk, yk);
                            ixpix = xk + Convert.ToInt32(nskip * Math.Cos(angAbz));
                            iypix = yk + Convert.ToInt32(nskip * Math.Sin(angAbz));
                        }
                    }


                    if (iStyle == 1 || iStyle == 2 || iStyle == 7)
                    {

                        ixpix = Convert.ToInt32(x[iSeg - 1]);
                        iypix = Convert.ToInt32(y[iSeg - 1]);

                        xk = Convert.ToInt32(x[iSeg]);
                        yk = Convert.ToInt32(y[iSeg]);



                        // Here styles 1 and 2 are drawn the same way, as one solid line per
                        // segment.
                        if (iStyle == 1 || iStyle ==2) g.DrawLine(jColor, ixpix, iypix, xk, yk);
                        if (iStyle == 7)
                        {
                            jColor.Width = 2;

                            //Pen Dash -пунктир

                            jColor.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                      
                            // GDI+ scales DashPattern lengths by the pen width, so at width 2 this
                            // pattern gives 2-pixel dots with 4-pixel gaps.
                            jColor.DashPattern = new float[] {1, 2,1, 2};  
                            g.DrawLine(jColor, ixpix, iypix, xk, yk);
                        }

                       
                        for (int iPnt = 1; iPnt <= npoint; ++iPnt)
                        {
                            dxm = x[iSeg] - ixpix;
                            dym = y[iSeg] - iypix;
                            lenAbz = Math.Sqrt(dxm * dxm + dym * dym);
                            skip = Convert.ToInt32(lenAbz);

                            if (nswit >= plen) break;
                            if (iPnt == npoint)
                            {
                                xk = Convert.ToInt32(x[iSeg]);
                                yk = Convert.ToInt32(y[iSeg]);
                                break;
                            }

                            nswit = nswit + nIn;
                            if (nswit >= plen)
                            {

                                dxm = x[iSeg] - ixpix;
                                dym = y[iSeg] - iypix;
                                lenAbz = Math.Sqrt(dxm * dxm + dym * dym);
                                skip = Convert.ToInt32(lenAbz);
                          
                                if (skip <= 2) break;

                                xk = Convert.ToInt32(x[iSeg]);
                                yk = Convert.ToInt32(y[iSeg]);
                                
                                break;
                            }


                            xk = ixpix + Convert.ToInt32(nIn * Math.Cos(angAbz));
                            yk = iypix + Convert.ToInt32(nIn * Math.Sin(angAbz));

                            nswit = nswit + nIn;
                            ixpix = xk + Convert.ToInt32(nIn * Math.Cos(angAbz));
                            iypix = yk + Convert.ToInt32(nIn * Math.Sin(angAbz));

                            skip = plen - nswit;
                            if (skip < 0) break;
                        }
                    
                }
                    }
                }
            }
        
  

     
        /// <summary>
        /// Fills legend rows for kSymbLine line symbols. Row k gets y = yh + (k - 1) * hSymbLine, a
        /// sample line from xh to xk, fixed columns for description, density and the two signs, and
        /// default style, width, colour and inscription values. The style numbers follow the iStyle
        /// cases of LineSymbolStyle: rows 1 to 7 use styles 1 to 7 on both sides, row 8 uses style
        /// 3 on the left and 1 on the right, and later rows use style 1.
        /// </summary>
        public static void LineSymbCoord(int xh, int yh, int xk, int yk, int kSymbLine, int hSymbLine,
               ref int[] x1Line, ref int[] y1Line, ref int[] x2Line, ref int[] y2Line, ref int[] xDescr, ref int[] yDescr,
               ref int[] x1Dens, ref int[] y1Dens, ref int[] x1Sign, ref int[] y1Sign, ref int[] x2Sign, ref int[] y2Sign,
               ref int[] n1Sign, ref int[] n2Sign, ref int[] iStyle1, ref int[] iStyle2, ref int[] iWidth1, ref int[] iWidth2,
               ref int[] nColLine, ref int[] nItem, ref int[] itemLoc, ref int[] nBaseSymb,
               ref string[] sInscr, ref double[] hInscr, ref int[] iColInscr, ref int[] iDensity)


        {

            int k,  j, kdeltx;


            // j starts one row height above yh, so the first += puts row 1 at yh.
            j = yh - hSymbLine;

            kdeltx = 999999;

            intArray (x1Line, ref kdeltx);
            intArray(y1Line, ref kdeltx);
            intArray(x2Line, ref kdeltx);
            intArray(y2Line, ref kdeltx);

   
            // Only the four line-end arrays are checked against kdeltx after intArray; when
            // kSymbLine exceeds it, a message is shown and no row is filled.
            if (kSymbLine > kdeltx)
            {
               
                System.Windows.Forms.MessageBox.Show("Index array LineSymbCoord");
                kSymbLine = 0;
                return;
            }

            for (k = 1; k <= kSymbLine; ++k)
            {

                j += hSymbLine;

                x1Line[k] = xh;
                y1Line[k] = j;
                x2Line[k] = xk;
                y2Line[k] = j;

                xDescr[k] = 140;
                yDescr[k] = j;
                x1Dens[k] = 120;
                y1Dens[k] = j;

                x1Sign[k] = 2;
                y1Sign[k] = j;
                x2Sign[k] = 275;
                y2Sign[k] = j;

                // Sign and base-symbol numbers equal the row number, so row k refers to symbol k.
                n1Sign[k] = k;
                n2Sign[k] = k;
                iStyle1[k] = 1;
                iStyle2[k] = 1;

                iWidth1[k] = 1;
                iWidth2[k] = 1;

                // Rows 2 and 7 get width 2; every other row keeps width 1.
                if (k == 2)
                {//Скал,осы,грани сверху
                    iStyle1[k] = 2;
                    iStyle2[k] = 2;
                    iWidth1[k] = 2;
                    iWidth2[k] = 2;

                }

                if (k == 3)
                {// Линия сторожевая 
                    iStyle1[k] = 3;
                    iStyle2[k] = 3;

                }

                if (k == 4)
                {
                    iStyle1[k] = 4;
                    iStyle2[k] = 4;

                }

                if (k == 5)
                {
                    iStyle1[k] = 5;
                    iStyle2[k] = 5;
                }

                if (k == 6)
                {
                    iStyle1[k] = 6;
                    iStyle2[k] = 6;
                }
                if (k == 7)
                {
                    iWidth1[k] = 2;
                    iWidth2[k] = 2;
                    iStyle1[k] = 7;
                    iStyle2[k] = 7;
                }


                // Row 8 pairs style 3 dashes on one side with a solid style 1 line on the other.
                if (k == 8)
                {
                    iStyle1[k] = 3;
                    iStyle2[k] = 1;
                    iWidth1[k] = 1;
                    iWidth2[k] = 1;

                }



                // The remaining fields get the same values on every row: colour 1, item 0, item
                // location 2, inscription "abcd" at height 2 in colour 1, and density 0.
                nColLine[k] = 1;
                nItem[k] = 0;

                itemLoc[k] = 2;
                nBaseSymb[k] = k;
                sInscr[k] = "abcd";
                hInscr[k] = 2;
                iColInscr[k] = 1;
                iDensity[k] = 0;


            }

        }
  
    }
}
