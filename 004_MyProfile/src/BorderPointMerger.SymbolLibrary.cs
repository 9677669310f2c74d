/*
 * Static helpers for a map symbol library editor: they read and rewrite binary symbol files, lay
 * out and hit-test an on-screen pixel grid, and paint symbols on the screen or the printer. The
 * point-file methods share one record layout: a string tag and an integer kind, followed by a
 * simple-symbol body (kind 0) or a combined-symbol header (kind above 0). Loaders fill
 * caller-owned arrays from index 1, and copiers write each field to a new file as soon as it is
 * read. GridCreate yields line positions and cell rectangles that GridDraw paints and GridPoint
 * searches, and SetColour fills the brush table that the drawing methods index by colour number.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;



namespace MyProfile
{
    internal partial class BorderPointMerger
    {
        /// <summary>
        /// Clamps kArray down to the length of nArray and never raises it. Calling it for several
        /// arrays in turn leaves kArray at the smallest of the lengths and the starting value; for
        /// example, 999999 with lengths 50 and 40 gives 40.
        /// </summary>
        public static void intArray(int[] nArray, ref int kArray)
        {
            if (nArray.Length < kArray)
            {
                kArray = nArray.Length;
            }
        } // End of intArray

        /// <summary>
        /// Same clamp as intArray, for a string array: kArray ends as the smaller of its incoming
        /// value and sArray.Length.
        /// </summary>
        public static void stringArray(string[] sArray, ref int kArray)
        {
            if (sArray.Length < kArray)
            {
                kArray = sArray.Length;
            }
        } // End of stringArray

        /// <summary>
        /// Same clamp for a double array. GridPoint calls it on both of its output arrays to learn
        /// how many slots it may fill.
        /// </summary>
        public static void doubleArray(double[] dArray, ref int kArray)
        {
            if (dArray.Length < kArray)
            {
                kArray = dArray.Length;
            }
        } // End of doubleArray

        /// <summary>
        /// Returns the names of ready drives other than A and B that are not optical drives. The
        /// first accepted drive lands in sDrive[1], so slot 0 always stays empty and kDrive equals
        /// the last filled index. The array starts with ten slots and grows when more drives are ready.
        /// </summary>
        public static void DriveList (out int kDrive, out string[] sDrive)
        { // get list of drives
            kDrive = 0;
            DriveInfo[] driveInfo = DriveInfo.GetDrives(); // get drives list
            // Every slot is preset to an empty string, so slots past kDrive hold empty strings
            // rather than null.
            string[] sDrive1 = new string[10];
            sDrive1[0] = "";
            sDrive1[1] = "";
            sDrive1[2] = "";
            sDrive1[3] = "";
            sDrive1[4] = "";
            sDrive1[5] = "";
            sDrive1[6] = "";
            sDrive1[7] = "";
            sDrive1[8] = "";
            sDrive1[9] = "";
            sDrive = sDrive1;

            foreach (DriveInfo info in driveInfo)
            {
                // The && chain stops at the first false term, so IsReady is only checked after the
                // letter tests and DriveType is only tested on a drive that is ready.
                if (info.Name[0] != 'A' && info.Name[0] != 'a' && info.Name[0] != 'B' && info.Name[0] != 'b' &&
                    info.IsReady && info.DriveType != DriveType.CDRom)
                { // exclude 'A:' and 'B:' and 'CD' drives
                    // The count is raised before storing, which is why the first accepted drive
                    // goes to index 1.
                    kDrive++;
                    if (kDrive >= sDrive.Length) Array.Resize(ref sDrive, kDrive + 1);
                    sDrive[kDrive] = info.Name;
                }
            }
        } // End of DriveList

        /// <summary>
        /// Splits sLine at any of the characters in seps, drops empty pieces and stores the rest in
        /// sPart from index 1, with k the number kept. Example: " a,,b " with seps {','} is trimmed
        /// to "a,,b", splits into "a", an empty piece and "b", and gives sPart[1] = "a", sPart[2] =
        /// "b", k = 2. Slot 0 is unused, and sPart grows when there are kPart or more non-empty
        /// pieces.
        /// </summary>
        public static void ShareString(string sLine, int kPart, char[] seps, out int k, out string[] sPart)
        { // Разделение строки символов на kPart частей
            k = 0;
            sPart = new string[kPart];
            // With kPart of 0, sPart is an empty array, a message is shown and k stays 0.
            if (kPart < 1)
            {
                MessageBox.Show("Index array ShareString");
                return;
            }
            string[] words = new string[kPart];


            // Разделение строки на отдельные подстроки
            sLine = sLine.Trim();
            // Split keeps an empty piece between two adjacent separators, which is why the loop
            // below tests each piece's length.
            words = sLine.Split(seps);
            foreach (string word in words)
            {
                int kk;

                // Проверка содержит ли полученная подстрока символы (не null)
                kk = word.Length;
                // Only non-empty pieces are counted, so a run of separators acts as one.
                if (kk != 0 && word != "")
                {
                    k++;
                    if (k >= sPart.Length) Array.Resize(ref sPart, k + 1);
                    sPart[k] = word;
                }
            }

        } // End of ShareString

        /// <summary>
        /// Fills slots 0 to 15 of both arrays with matching brush and pen colours; slots 0 and 1
        /// are both black. Both arrays must have at least 16 elements. Print_SignDraw treats 15 as
        /// the highest colour number and maps larger numbers to 1.
        /// </summary>
        public static void SetColour (SolidBrush[] brColor, Pen[] pnColor)
        { // Set arrays SolidBrush[] brColor and Pen[] pnColor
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
        } // End of SetColour
        /// <summary>
        /// Scans a point symbol file and records, for each record in file order, its record number,
        /// its kUser value and a height value in numRec, numUser and heiSymb, starting at index 1;
        /// kSymbPnt returns the count. Every other field is read only to move the reader past it.
        /// Kind-0 records store heiSign in heiSymb, while combined records store numSymb there.
        /// </summary>
        public static void PointSymbLoad(string fsymbPnt, out int kSymbPnt, int[] numRec, int[] numUser, int[] heiSymb)
        { // Load from file array of point symbols
            string rdUnt = "";
            kSymbPnt = 0;
            // A missing file leaves kSymbPnt at 0 and the arrays untouched.
            if (File.Exists(fsymbPnt))
            {
                int nRec, kUser, k, nBase;
                int kGrid;
                // Open the file
                // Create a file stream 
                // starts the file reader.
                // Read it back.
                double x2Ms, y2Ms;
                int heiSign;
                int kSymb;
                int kSqGrid;
                int numSymb, kSymbol;
                double xdDop, idDop;
                int kDop;
                int xkGrid, ykGrid, iColor;
                FileStream fsSymb = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);
                BinaryReader brSymb = new BinaryReader(fsSymb);
                try
                {
                    // ReadString never returns null, so this loop runs until a read past the end
                    // throws EndOfStreamException. The catch below absorbs it, and the counts
                    // gathered so far stand. A record that ends early is dropped, because the
                    // counter is only raised after the record's last field.
                    while ((rdUnt = brSymb.ReadString()) != null)
                    {
                        // The record tag is a string holding the record number. Convert.ToInt32
                        // throws on text that is not an integer, which also ends the loop through
                        // the catch.
                        nRec = Convert.ToInt32(rdUnt);
                        kSymb = brSymb.ReadInt32();
                        // Kind 0 is a simple symbol whose body carries two variable-length lists.
                        // Its field order must match PointSymbolCopy and SymbolUpdate exactly, or
                        // every later record is misread.
                        if (kSymb == 0)
                        {
                            kUser = brSymb.ReadInt32();
                            rdUnt = brSymb.ReadString();
                            x2Ms = brSymb.ReadDouble();
                            y2Ms = brSymb.ReadDouble();
                            nBase = brSymb.ReadInt32();
                            heiSign = brSymb.ReadInt32();
                            kSqGrid = brSymb.ReadInt32();
                            // Each square-grid entry is two doubles and one integer (20 bytes). A
                            // count of 0 or less skips the list.
                            if (kSqGrid > 0)
                            {
                                for (k = 1; k <= kSqGrid; k++)
                                {
                                    xdDop = brSymb.ReadDouble();
                                    idDop = brSymb.ReadDouble();
                                    kDop = brSymb.ReadInt32();
                                }
                            }
                            // Each scheme entry is three integers: xkGrid, ykGrid and iColor.
                            kGrid = brSymb.ReadInt32();
                            if (kGrid > 0)
                            {
                                for (k = 1; k <= kGrid; k++)
                                {
                                    xkGrid = brSymb.ReadInt32();
                                    ykGrid = brSymb.ReadInt32();
                                    iColor = brSymb.ReadInt32();
                                }
                            }

                            // The arrays must have more slots than there are records, because
                            // filling starts at index 1.
                            kSymbPnt++;
                            heiSymb[kSymbPnt] = heiSign;
                            numRec[kSymbPnt] = nRec;
                            numUser[kSymbPnt] = kUser;
                        }

                        // A positive kind marks a combined symbol: a fixed header with two strings
                        // and no lists.
                        if (kSymb > 0)
                        {
                            numSymb = brSymb.ReadInt32();
                            kSymbol = brSymb.ReadInt32();
                            rdUnt = brSymb.ReadString();
                            kUser = brSymb.ReadInt32();
                            rdUnt = brSymb.ReadString();
                            x2Ms = brSymb.ReadDouble();
                            y2Ms = brSymb.ReadDouble();
                            nBase = brSymb.ReadInt32();
                            heiSign = brSymb.ReadInt32();
                            kSymbPnt++;
                            // Here heiSymb receives numSymb, not heiSign, so this array holds
                            // different quantities for the two record kinds.
                            heiSymb[kSymbPnt] = numSymb;
                            numRec[kSymbPnt] = nRec;
                            numUser[kSymbPnt] = kUser;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Every call that reaches the end of the file ends here, so the message also
                    // appears on normal completion.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // The finally block closes both streams whether the loop ends at end of file
                    // or on a malformed value.
                    brSymb.Close();
                    fsSymb.Close();
                }

            }
        } // End of PointSymbLoad

        /// <summary>
        /// Reads a line symbol file: a header with the symbol count and hSymbLine, then that many
        /// fixed-layout records. Each field goes to its own array at index jj, counting from 1, so
        /// every array must be longer than kSymbLine. On a read failure, entries already filled are
        /// kept, and kSymbLine is the number of records read whole.
        /// </summary>
        public static void LineSymbolLoad(string fSymbLine, out int kSymbLine, out int hSymbLine, string[] sSymbLine,
                                          int[] x1Line, int[] y1Line, int[] x2Line, int[] y2Line,
                                          int[] xDescr, int[] yDescr, int[] x1Dens, int[] y1Dens,
                                          int[] x1Sign, int[] y1Sign, int[] x2Sign, int[] y2Sign,
                                          int[] n1Sign, int[] n2Sign, int[] iStyle1, int[] iStyle2,
                                          int[] iWidth1, int[] iWidth2, int[] nColLine, int[] nItem,
                                          int[] itemLoc, int[] nBaseSymb, string[] sInscr, double[] hInscr,
                                          int[] iColInscr, int[] iDensity)
        { // Load from file array of line symbols
            kSymbLine = 0;
            hSymbLine = 0;
            int jj = 1;
            if (File.Exists(fSymbLine))
            {
                FileStream fsLine = new FileStream(fSymbLine, FileMode.Open, FileAccess.Read);
                BinaryReader brLine = new BinaryReader(fsLine);
                try
                {
                    // The header gives the record count up front, so unlike the point file, this
                    // loop does not rely on the end of the stream to stop.
                    kSymbLine = brLine.ReadInt32();
                    hSymbLine = brLine.ReadInt32();
                    // All fields are Int32 except sSymbLine and sInscr, which are length-prefixed
                    // strings, and hInscr, which is a double. Each record is therefore 24 integers
                    // and one double (104 bytes) plus its two strings.
                    for (jj = 1; jj <= kSymbLine; jj++)
                    {
                        sSymbLine[jj] = brLine.ReadString();
                        x1Line[jj] = brLine.ReadInt32();
                        y1Line[jj] = brLine.ReadInt32();
                        x2Line[jj] = brLine.ReadInt32();
                        y2Line[jj] = brLine.ReadInt32();
                        xDescr[jj] = brLine.ReadInt32();
                        yDescr[jj] = brLine.ReadInt32();
                        x1Dens[jj] = brLine.ReadInt32();
                        y1Dens[jj] = brLine.ReadInt32();
                        x1Sign[jj] = brLine.ReadInt32();
                        y1Sign[jj] = brLine.ReadInt32();
                        x2Sign[jj] = brLine.ReadInt32();
                        y2Sign[jj] = brLine.ReadInt32();
                        n1Sign[jj] = brLine.ReadInt32();
                        n2Sign[jj] = brLine.ReadInt32();
                        iStyle1[jj] = brLine.ReadInt32();
                        iStyle2[jj] = brLine.ReadInt32();
                        iWidth1[jj] = brLine.ReadInt32();
                        iWidth2[jj] = brLine.ReadInt32();
                        nColLine[jj] = brLine.ReadInt32();
                        nItem[jj] = brLine.ReadInt32();
                        itemLoc[jj] = brLine.ReadInt32();
                        nBaseSymb[jj] = brLine.ReadInt32();
                        sInscr[jj] = brLine.ReadString();
                        hInscr[jj] = brLine.ReadDouble();
                        iColInscr[jj] = brLine.ReadInt32();
                        iDensity[jj] = brLine.ReadInt32();
                    }
                }
                catch (Exception exc)
                {
                    kSymbLine = jj - 1;
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brLine.Close();
                    fsLine.Close();
                }
            }
        } // End of LineSymbolLoad


        /// <summary>
        /// Copies a point symbol file record by record into fsymbPnt2, reading each field and
        /// writing it back with the same type, so the output keeps the input's layout. Nothing
        /// happens if the source is missing. Copying stops at end of file through the caught
        /// exception, and the target then holds every field written up to that read.
        /// </summary>
        public static void PointSymbolCopy (string fsymbPnt1, string fsymbPnt2)
        { // Copy old point symbols to new
            string word1 = "";
            string word = "";
            string rdUnt = "";
            if (File.Exists(fsymbPnt1))
            {
                int kSymb, kUser, k;
                int nBase, kGrid;
                // Open the file
                // Create a file stream 
                // starts the file reader.
                // Read it back.
                double x2Ms, y2Ms;
                int heiSign;
                double xdDop, idDop;
                int kDop;
                int xkGrid, ykGrid, iColor;
                int numSymb, kSymbol;
                FileStream fsSymb1 = new FileStream(fsymbPnt1, FileMode.Open, FileAccess.Read);
                BinaryReader brSymb1 = new BinaryReader(fsSymb1);

                //Create new file New
                FileStream fsSymb2;
                try
                {
                    if (File.Exists(fsymbPnt2))
                    {// kill already exist new file if it so
                        // The target is removed first because FileMode.CreateNew throws IOException
                        // when the file already exists.
                        File.Delete(fsymbPnt2);
                    }
                    fsSymb2 = new FileStream(fsymbPnt2, FileMode.CreateNew);
                }
                catch
                {
                    brSymb1.Close();
                    fsSymb1.Close();
                    throw;
                }
                BinaryWriter bwSymb2 = new BinaryWriter(fsSymb2);
                try
                {
                    // The tag and kind are written before the body is read, so the output keeps
                    // the input's field order. The loop ends only through the exception raised at
                    // the end of the stream.
                    while ((rdUnt = brSymb1.ReadString()) != null)
                    {
                        kSymb = brSymb1.ReadInt32();
                        bwSymb2.Write(rdUnt);
                        bwSymb2.Write(kSymb);

                        if (kSymb == 0)
                        {
                            //write first global point symbol
                            kUser = brSymb1.ReadInt32();
                            word1 = brSymb1.ReadString();
                            x2Ms = brSymb1.ReadDouble();
                            y2Ms = brSymb1.ReadDouble();
                            nBase = brSymb1.ReadInt32();
                            heiSign = brSymb1.ReadInt32();
                            k = brSymb1.ReadInt32();
                            bwSymb2.Write(kUser);
                            bwSymb2.Write(word1);
                            bwSymb2.Write(x2Ms);
                            bwSymb2.Write(y2Ms);
                            bwSymb2.Write(nBase);
                            bwSymb2.Write(heiSign);

                            //Read and write square grid array
                            bwSymb2.Write(k);
                            // The square-grid count is written before its entries so the list can
                            // be read back. Each entry is two doubles and an integer.
                            if (k > 0)
                            {
                                for (int j = 1; j <= k; j++)
                                {
                                    xdDop = brSymb1.ReadDouble();
                                    idDop = brSymb1.ReadDouble();
                                    kDop = brSymb1.ReadInt32();
                                    bwSymb2.Write(xdDop);
                                    bwSymb2.Write(idDop);
                                    bwSymb2.Write(kDop);
                                }
                            }

                            // Scheme entries are copied as integer triples after their count, the
                            // same layout PointSymbLoad skips over.
                            kGrid = brSymb1.ReadInt32();
                            bwSymb2.Write(kGrid);
                            if (kGrid > 0)
                            {
                                //Read and write scheme symbol array
                                for (int j = 1; j <= kGrid; j++)
                                {
                                    xkGrid = brSymb1.ReadInt32();
                                    ykGrid = brSymb1.ReadInt32();
                                    iColor = brSymb1.ReadInt32();
                                    bwSymb2.Write(xkGrid);
                                    bwSymb2.Write(ykGrid);
                                    bwSymb2.Write(iColor);
                                }
                            }
                        }
                        // A combined symbol carries two strings, word and word1, each read and
                        // rewritten as a length-prefixed string.
                        if (kSymb > 0)
                        {
                            //write global point combined symbol
                            numSymb = brSymb1.ReadInt32();
                            kSymbol = brSymb1.ReadInt32();
                            word = brSymb1.ReadString();
                            kUser = brSymb1.ReadInt32();
                            word1 = brSymb1.ReadString();

                            x2Ms = brSymb1.ReadDouble();
                            y2Ms = brSymb1.ReadDouble();
                            nBase = brSymb1.ReadInt32();
                            heiSign = brSymb1.ReadInt32();
                            bwSymb2.Write(numSymb);
                            bwSymb2.Write(kSymbol);
                            bwSymb2.Write(word);
                            bwSymb2.Write(kUser);
                            bwSymb2.Write(word1);
                            bwSymb2.Write(x2Ms);
                            bwSymb2.Write(y2Ms);
                            bwSymb2.Write(nBase);
                            bwSymb2.Write(heiSign);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Closing the writer flushes its buffer. Reader and writer are both closed in
                    // the finally block, so the target is complete up to the last written field
                    // even when the loop ends through an exception.
                    brSymb1.Close();
                    fsSymb1.Close();
                    bwSymb2.Close();
                    fsSymb2.Close();
                }
            }
        } // End of PointSymbolCopy

        /// <summary>
        /// Copies a line item file to a new file field by field. Each record is a string tag and an
        /// integer kind. Kind 0 holds two doubles, two integers and a count of integer triples; a
        /// positive kind holds two integers, a string, two doubles and two integers. The target is
        /// deleted and recreated first, and copying ends when a read past the end throws.
        /// </summary>
        public static void LineItemCopy (string fitemLine1, string fitemLine2)
        { // Copy old line symbols to new
            string rdUnt1 = "";
            string rdUnt = "";
            if (File.Exists(fitemLine1))
            {
                int k, kSq;
                int i1, jx1;
                int k1, k2;
                double x2, y2;
                int x2Sign, y2Sign, iWid2;
                FileStream fsItem1 = new FileStream(fitemLine1, FileMode.Open, FileAccess.Read);
                BinaryReader brItem1 = new BinaryReader(fsItem1);

                //Create new file New
                FileStream fsItem2;
                try
                {
                    if (File.Exists(fitemLine2))
                    {// kill already exist new file if it so
                        File.Delete(fitemLine2);
                    }
                    fsItem2 = new FileStream(fitemLine2, FileMode.CreateNew);
                }
                catch
                {
                    brItem1.Close();
                    fsItem1.Close();
                    throw;
                }
                BinaryWriter bwItem2 = new BinaryWriter(fsItem2);
                try
                {
                    while ((rdUnt = brItem1.ReadString()) != null)
                    { // Read of item specification (line)
                        k = brItem1.ReadInt32();
                        bwItem2.Write(rdUnt);
                        bwItem2.Write(k);

                        // Kind 0 is the only record with a variable-length part: kSq integer
                        // triples follow its fixed fields.
                        if (k == 0)
                        {
                            x2 = brItem1.ReadDouble();
                            y2 = brItem1.ReadDouble();
                            x2Sign = brItem1.ReadInt32();
                            y2Sign = brItem1.ReadInt32();
                            bwItem2.Write(x2);
                            bwItem2.Write(y2);
                            bwItem2.Write(x2Sign);
                            bwItem2.Write(y2Sign);

                            kSq = brItem1.ReadInt32();
                            bwItem2.Write(kSq);
                            if (kSq > 0)
                            {
                                // square grid
                                for (int j = 1; j <= kSq; j++)
                                {
                                    k1 = brItem1.ReadInt32();
                                    k2 = brItem1.ReadInt32();
                                    iWid2 = brItem1.ReadInt32();
                                    bwItem2.Write(k1);
                                    bwItem2.Write(k2);
                                    bwItem2.Write(iWid2);
                                }
                            }
                        } // End of description Line item (line)

                        // A positive kind has a fixed body of two integers, one string, two
                        // doubles and two integers, so no count is read.
                        if (k > 0)
                        { // Description Line item (point)
                            i1 = brItem1.ReadInt32();
                            jx1 = brItem1.ReadInt32();
                            rdUnt1 = brItem1.ReadString();
                            x2 = brItem1.ReadDouble();
                            y2 = brItem1.ReadDouble();
                            x2Sign = brItem1.ReadInt32();
                            y2Sign = brItem1.ReadInt32();
                            bwItem2.Write(i1);
                            bwItem2.Write(jx1);
                            bwItem2.Write(rdUnt1);
                            bwItem2.Write(x2);
                            bwItem2.Write(y2);
                            bwItem2.Write(x2Sign);
                            bwItem2.Write(y2Sign);
                        } // End of description line item (point)
                    } // End of read one item specification (line)
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brItem1.Close();
                    fsItem1.Close();
                    bwItem2.Close();
                    fsItem2.Close();
                }
            }
        } // End of LineItemCopy

        /// <summary>
        /// Uses the same record layout and procedure as LineItemCopy, applied to a polygon item
        /// file. It deletes and recreates the target, then copies each tag, kind and body until the
        /// read at the end of the stream throws.
        /// </summary>
        public static void PolyItemCopy(string fitemPoly1, string fitemPoly2)
        { // Copy old polygon symbols to new
            string rdUnt1 = "";
            string rdUnt = "";
            if (File.Exists(fitemPoly1))
            {
                int k, kSq;
                int i1, jx1;
                int k1, k2;
                double x2, y2;
                int x2Sign, y2Sign, iWid2;
                FileStream fsItem1 = new FileStream(fitemPoly1, FileMode.Open, FileAccess.Read);
                BinaryReader brItem1 = new BinaryReader(fsItem1);

                //Create new file New
                FileStream fsItem2;
                try
                {
                    if (File.Exists(fitemPoly2))
                    {// kill already exist new file if it so
                        File.Delete(fitemPoly2);
                    }
                    fsItem2 = new FileStream(fitemPoly2, FileMode.CreateNew);
                }
                catch
                {
                    brItem1.Close();
                    fsItem1.Close();
                    throw;
                }
                BinaryWriter bwItem2 = new BinaryWriter(fsItem2);
                try
                {
                    while ((rdUnt = brItem1.ReadString()) != null)
                    { // Read of item specification (polygon)
                        k = brItem1.ReadInt32();
                        bwItem2.Write(rdUnt);
                        bwItem2.Write(k);

                        if (k == 0)
                        {
                            x2 = brItem1.ReadDouble();
                            y2 = brItem1.ReadDouble();
                            x2Sign = brItem1.ReadInt32();
                            y2Sign = brItem1.ReadInt32();
                            bwItem2.Write(x2);
                            bwItem2.Write(y2);
                            bwItem2.Write(x2Sign);
                            bwItem2.Write(y2Sign);

                            kSq = brItem1.ReadInt32();
                            bwItem2.Write(kSq);
                            if (kSq > 0)
                            { // square grid
                                for (int j = 1; j <= kSq; j++)
                                {
                                    k1 = brItem1.ReadInt32();
                                    k2 = brItem1.ReadInt32();
                                    iWid2 = brItem1.ReadInt32();
                                    bwItem2.Write(k1);
                                    bwItem2.Write(k2);
                                    bwItem2.Write(iWid2);
                                }
                            }
                        } // End of description polygon item (polygon)

                        if (k > 0)
                        { // Description polygon item (point)
                            i1 = brItem1.ReadInt32();
                            jx1 = brItem1.ReadInt32();
                            rdUnt1 = brItem1.ReadString();
                            x2 = brItem1.ReadDouble();
                            y2 = brItem1.ReadDouble();
                            x2Sign = brItem1.ReadInt32();
                            y2Sign = brItem1.ReadInt32();
                            bwItem2.Write(i1);
                            bwItem2.Write(jx1);
                            bwItem2.Write(rdUnt1);
                            bwItem2.Write(x2);
                            bwItem2.Write(y2);
                            bwItem2.Write(x2Sign);
                            bwItem2.Write(y2Sign);
                        } // End of description polygon item (point)
                    } // End of read one item specification (polygon)
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brItem1.Close();
                    fsItem1.Close();
                    bwItem2.Close();
                    fsItem2.Close();
                }
            }
        } // End of PolyItemCopy

        /// <summary>
        /// Checks that sText contains only digits and points, allowing one leading '+' or '-',
        /// before converting it. On success iCond is 0 and tText holds the value; any other
        /// character sets iCond to -99 and leaves tText at 0. Example: "-12.5" passes and gives
        /// -12.5, while "1-2" fails at the '-' in position 1.
        /// </summary>
        public static void CheckText(string sText, out double tText, out int iCond)
        { // check text for conversion text to double with matching input fields
            char cPoint = '.';
            char cMinus = '-';
            char cPlus = '+';
            tText = 0;
            iCond = 0;
            for (int k= 0; k<sText.Length; k++)
            {
                // The sign exemption applies only at index 0. At any later position, '+' and '-'
                // fall through to the digit check and fail it.
                if (k != 0 || (sText[k] != cMinus && sText[k] != cPlus))
                {
                    if (!Char.IsDigit (sText[k]) && sText[k] != cPoint)
                    {
                        iCond = -99;
                        break;
                    }
                }
            }
            if (iCond == 0 && !double.TryParse(sText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out tText))
            {
                iCond = -99;
            }
        } // End of CheckText

        /// <summary>
        /// Lays out an editing grid for a symbol of wSign by hSign units at sPixel units per cell.
        /// It returns kx vertical line positions in ixPix and ky horizontal ones in iyPix, both
        /// from index 1, the bounding box of those lines, and kPxy cell rectangles in x1Pix to
        /// y2Pix. If the symbol would need more than 90 cells on a side or more than 3600 cells, it
        /// warns and returns with all counts at 0 and the bounds at their starting values.
        /// </summary>
        public static void GridCreate (int iParam, int iWidth, int iHeight,
                                        double wSign, double hSign, double sPixel, out int kx, 
                                        int[] ixPix, out int ky, int[] iyPix, out int kPxy,
                                        double[] x1Pix, double[] y1Pix, double[] x2Pix, double[] y2Pix, 
                                        out int ix1Grid, out int iy1Grid, out int ix2Grid, out int iy2Grid,
                                        int pixWid, int pixHei)
        { // Create grid with sides in pixels
            {
                kPxy = 0;
                kx = 0;
                ky = 0;
                // The bounds start at opposite extremes, so the min/max scans below replace them
                // with real line positions.
                ix1Grid = 999999;
                iy1Grid = 999999;
                ix2Grid = -999999;
                iy2Grid = -999999;
                int lx, ly;
                int dx = 15;
                int dy = 15;
                int nSymbWid, nSymbHei, nSymbWid0, nSymbHei0;

                // Convert.ToInt32 rounds to the nearest integer, with halves going to even; for
                // example, 10 units at 0.4 per cell gives 25 cells, and 12.5 cells would round to
                // 12.
                nSymbWid = Convert.ToInt32(wSign / sPixel);
                nSymbHei = Convert.ToInt32(hSign / sPixel);
                if (nSymbWid > 90 || nSymbHei > 90)
                {
                    MessageBox.Show("Decrease size of symbol", "Grid creation", MessageBoxButtons.OK,
                                     MessageBoxIcon.Warning);
                    return;
                }
                if (nSymbWid*nSymbHei > 3600)
                {
                    MessageBox.Show("Decrease size of symbol", "Grid creation", MessageBoxButtons.OK,
                                     MessageBoxIcon.Warning);
                    return;
                }

                // The grid may take up to a third of the window in each direction; lx and ly are
                // those pixel budgets.
                lx = iWidth / 3;
                ly = iHeight / 3;
                // Cell sizes of 13, 11, 9, 7 and 5 pixels are tried in turn, keeping the first one
                // for which nSymbWid cells fit within lx, or 5 if none does. The loop never
                // reaches its tenth pass. Example: iWidth 1200 gives lx 400, and with 30 cells 13
                // * 30 = 390 fits, so dx is 13.
                for (int k = 1; k <= 10; k++)
                {
                    dx -= 2;
                    if (dx == 5 || lx > nSymbWid * dx)
                    { // monitor width for BitMap
                        break;
                    }
                }
                // Same search for the height. Example: iHeight 900 gives ly 300. With 30 cells, 13
                // and 11 are too large (390 and 330), but 9 * 30 = 270 fits, so dy is 9.
                for (int k = 1; k <= 10; k++)
                {
                    dy -= 2;
                    if (dy == 5 || ly > nSymbHei * dy)
                    { // monitor height for BitMap
                        break;
                    }
                }
                // Both sides take the smaller size so the cells stay square; with the examples
                // above, dx and dy both become 9.
                if (dx < dy)
                    dy = dx;
                if (dy < dx)
                    dx = dy;
                // kx lines bound nSymbWid columns. The left edge is placed so the grid sits
                // against the right side of a pixWid-wide area: the last line lands at pixWid -
                // 2*dx - 10, or at pixWid - 2*dx when iParam is 2, 3 or 4. Example: pixWid 800, dx
                // 9 and kx 31 give ixPix[1] = 800 - 288 - 10 = 502 and ixPix[31] = 772.
                kx = nSymbWid + 1;
                nSymbWid0 = pixWid - (kx + 1) * dx - 10;
                if (iParam == 2)
                {
                    nSymbWid0 = pixWid - (kx + 1) * dx;
                }
                if (iParam == 3)
                {
                    nSymbWid0 = pixWid - (kx + 1) * dx;
                }
                if (iParam == 4)
                {
                    nSymbWid0 = pixWid - (kx + 1) * dx;
                }
                ixPix[1] = nSymbWid0;
                for (int k = 2; k <= kx; k++)
                {
                    nSymbWid0 += dx;
                    ixPix[k] = nSymbWid0;
                }
                ky = nSymbHei + 1;
                // Rows always start 20 pixels from the top and step down by dy.
                nSymbHei0 = 20;
                iyPix[1] = nSymbHei0;
                for (int k = 2; k <= ky; k++)
                {
                    nSymbHei0 += dy;
                    iyPix[k] = nSymbHei0;
                }
                // Line positions increase with the index, so these scans leave ix1Grid = ixPix[1]
                // and ix2Grid = ixPix[kx], and likewise for y.
                for (int k = 1; k <= kx; k++)
                {
                    if (ixPix[k] < ix1Grid)
                        ix1Grid = ixPix[k];
                    if (ixPix[k] > ix2Grid)
                        ix2Grid = ixPix[k];
                }
                for (int k = 1; k <= ky; k++)
                {
                    if (iyPix[k] < iy1Grid)
                        iy1Grid = iyPix[k];
                    if (iyPix[k] > iy2Grid)
                        iy2Grid = iyPix[k];
                }
                double x1Sqm, x2Sqm, y1Sqm, y2Sqm;
                // Cells are numbered row by row from the top left, kPxy = (row - 1) * (kx - 1) +
                // column, ending at nSymbWid * nSymbHei (at most 3600). The four output arrays
                // therefore need more slots than the cell count.
                for (int k = 2; k <= ky; k++)
                {
                    x1Sqm = 1.0 * iyPix[k-1];
                    y2Sqm = 1.0 * iyPix[k];
                    for (int k1 = 2; k1 <= kx; k1++)
                    {
                        x2Sqm = 1.0 * ixPix[k1-1];
                        y1Sqm = 1.0 * ixPix[k1];
                        kPxy++;
                        // Through the temporaries, x1Pix receives the left line ixPix[k1-1], y1Pix
                        // the top line iyPix[k-1], x2Pix the right line ixPix[k1] and y2Pix the
                        // bottom line iyPix[k].
                        x1Pix[kPxy] = x2Sqm;
                        y1Pix[kPxy] = x1Sqm;
                        x2Pix[kPxy] = y1Sqm;
                        y2Pix[kPxy] = y2Sqm;
                    }
                }
            }
        } // End of GridCreate

        /// <summary>
        /// Draws the grid lines from GridCreate in gray: kx vertical lines spanning iyPix[1] to
        /// iyPix[ky], then ky horizontal lines spanning ixPix[1] to ixPix[kx]. Both counts must be
        /// at least 1, because the first and last positions set the line ends.
        /// </summary>
        public static void GridDraw (PaintEventArgs e, int kx, int[] ixPix, int ky, int[] iyPix)
        { // Draw grid on screen with monitor resolution
            Graphics g = e.Graphics;

            int x1Sqm, y1Sqm;
            int x2Sqm, y2Sqm;

            Pen pnGray = new Pen(Color.Gray, 1);

            y1Sqm = iyPix[1];
            y2Sqm = iyPix[ky];
            for (int k = 1; k <= kx; k++)
            {
                x1Sqm = ixPix[k];
                x2Sqm = ixPix[k];
                g.DrawLine(pnGray, x1Sqm, y1Sqm, x2Sqm, y2Sqm);
            }

            x1Sqm = ixPix[1];
            x2Sqm = ixPix[kx];
            for (int k = 1; k <= ky; k++)
            {
                y1Sqm = iyPix[k];
                y2Sqm = iyPix[k];
                g.DrawLine(pnGray, x1Sqm, y1Sqm, x2Sqm, y2Sqm);
            }
            pnGray.Dispose();
        } // End of GridDraw

        /// <summary>
        /// Rewrites the point symbol library fsymbPnt from the file fPointPixel, copying exactly
        /// kSymbPnt records. In record nSel, kUser and the description word1 are replaced by iUser
        /// and ssDescript, but only when the record kind fits iLong: a simple symbol (kind 0) when
        /// iLong is 0, or a combined symbol when iLong is above 0. Records past kSymbPnt in the
        /// source are not copied.
        /// </summary>
        public static void SymbolUpdate (string fsymbPnt, string fPointPixel, int kSymbPnt, int nSel, 
                                         string sDefault, int iLong, int iUser, string ssDescript)
        { // Update symbol library
            string word1 = "";
            string word = "";
            if (File.Exists(fPointPixel))
            {
                // The target is deleted before the source is opened, so the two paths must differ.
                // If fPointPixel is missing, nothing is touched.
                if (File.Exists(fsymbPnt))
                {// kill already exist file if it so
                    File.Delete(fsymbPnt);
                }
                int kSymb, k;
                int nBase, kGrid;
                // Open the file
                // Create a file stream 
                FileStream fsSymb = new FileStream(fsymbPnt, FileMode.CreateNew);
                BinaryWriter bwSymb = new BinaryWriter(fsSymb);
                // open old file
                double x2Ms, y2Ms;
                int heiSign;
                double xdDop, idDop;
                int kDop;
                int xkGrid, ykGrid, iColor;
                int kUser;
                int numSymb, kSymbol;
                FileStream fsSymb1;
                try
                {
                    fsSymb1 = new FileStream(fPointPixel, FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    bwSymb.Close();
                    fsSymb.Close();
                    throw;
                }
                BinaryReader brSymb1 = new BinaryReader(fsSymb1);
                try
                {
                    // jj counts records from 1 in file order, the same way PointSymbLoad numbers
                    // its array entries.
                    for (int jj = 1; jj <= kSymbPnt; jj++)
                    {
                        word = brSymb1.ReadString();
                        kSymb = brSymb1.ReadInt32();
                        bwSymb.Write(word);
                        bwSymb.Write(kSymb);
                        if (kSymb == 0)
                        {
                            //write first global point symbol
                            kUser = brSymb1.ReadInt32();
                            word1 = brSymb1.ReadString();
                            x2Ms = brSymb1.ReadDouble();
                            y2Ms = brSymb1.ReadDouble();
                            nBase = brSymb1.ReadInt32();
                            heiSign = brSymb1.ReadInt32();
                            k = brSymb1.ReadInt32();
                            // The replacement happens after the original fields are read, so the
                            // reader stays aligned; only the written values change.
                            if (jj == nSel && iLong == 0)
                            {//short description to long
                                kUser = iUser;
                                word1 = ssDescript;
                            }

                            bwSymb.Write(kUser);
                            bwSymb.Write(word1);
                            bwSymb.Write(x2Ms);
                            bwSymb.Write(y2Ms);
                            bwSymb.Write(nBase);
                            bwSymb.Write(heiSign);

                            //Read and write square grid array
                            bwSymb.Write(k);
                            // The grid lists are copied unchanged, count first and then entries.
                            if (k > 0)
                            {
                                for (int j = 1; j <= k; j++)
                                {
                                    xdDop = brSymb1.ReadDouble();
                                    idDop = brSymb1.ReadDouble();
                                    kDop = brSymb1.ReadInt32();
                                    bwSymb.Write(xdDop);
                                    bwSymb.Write(idDop);
                                    bwSymb.Write(kDop);
                                }
                            }

                            kGrid = brSymb1.ReadInt32();
                            bwSymb.Write(kGrid);
                            if (kGrid > 0)
                            {
                                //Read and write scheme symbol array
                                for (int j = 1; j <= kGrid; j++)
                                {
                                    xkGrid = brSymb1.ReadInt32();
                                    ykGrid = brSymb1.ReadInt32();
                                    iColor = brSymb1.ReadInt32();
                                    bwSymb.Write(xkGrid);
                                    bwSymb.Write(ykGrid);
                                    bwSymb.Write(iColor);
                                }
                            }
                        }
                        if (kSymb > 0)
                        {
                            //write global point combined symbol
                            numSymb = brSymb1.ReadInt32();
                            kSymbol = brSymb1.ReadInt32();
                            word = brSymb1.ReadString();
                            kUser = brSymb1.ReadInt32();
                            word1 = brSymb1.ReadString();
                            x2Ms = brSymb1.ReadDouble();
                            y2Ms = brSymb1.ReadDouble();
                            nBase = brSymb1.ReadInt32();
                            heiSign = brSymb1.ReadInt32();
                            // For a combined record the swap needs iLong above 0. The record's
                            // other fields, including its string word, pass through unchanged.
                            if (jj == nSel && iLong > 0)
                            {//short description to long
                                kUser = iUser;
                                word1 = ssDescript;
                            }

                            bwSymb.Write(numSymb);
                            bwSymb.Write(kSymbol);
                            bwSymb.Write(word);
                            bwSymb.Write(kUser);
                            bwSymb.Write(word1);
                            bwSymb.Write(x2Ms);
                            bwSymb.Write(y2Ms);
                            bwSymb.Write(nBase);
                            bwSymb.Write(heiSign);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                // After an exception the streams are still closed here, because the catch only
                // writes a message.
                brSymb1.Close();
                fsSymb1.Close();

                bwSymb.Close();
                fsSymb.Close();
            }
        } // End of SymbolUpdate

        /// <summary>
        /// Fills each square in an array of five-point rings with its colour. Points 1 to 5 form
        /// the first square, 6 to 10 the second, and so on; kSqu is the point count, so kSqu / 5
        /// squares are drawn. Width and height come from the first square's points 1, 2 and 4,
        /// which matches the corner order GridPoint writes (left-top, left-bottom, right-bottom,
        /// right-top, left-top). Every square is drawn at that size.
        /// </summary>
        public static void DrawGrid(PaintEventArgs e, int kSqu, double[] xSqu,
                                     double[] ySqu, int[] numCol, SolidBrush[] brColor)
        { // Drawn squares
            Graphics g = e.Graphics;
            int x1Sqm, y1Sqm, numNew;
            int i;
            int wide = Convert.ToInt32(xSqu[4] - xSqu[1]);
            int hei = Convert.ToInt32(ySqu[2] - ySqu[1]);
            int kk = kSqu / 5;
            // i starts at -4 so the first pass moves it to 1, then to 6, 11 and so on, the first
            // point of each ring. The colour comes from that point's numCol entry, which must be a
            // valid brColor index.
            i = -4;
            for (int k1 = 1; k1 <= kk; k1++)
            {
                i += 5;
                x1Sqm = Convert.ToInt32(xSqu[i]);
                y1Sqm = Convert.ToInt32(ySqu[i]);
                numNew = numCol[i];
                SolidBrush brCol = brColor[numNew];
                g.FillRectangle(brCol, x1Sqm, y1Sqm, wide, hei);

            }
        } // End of DrawGrid

        /// <summary>
        /// Prints a symbol as 1-by-1 rectangles at (ixh, iyh) plus each pixel offset, on a white
        /// box that starts one unit above and to the left of that origin and is sized by the
        /// largest offsets. With iPrintCol above 0, each pixel uses its colour number, and numbers
        /// above 15 are mapped to 1, which is black in SetColour's table. With iPrintCol at 0,
        /// every pixel is black. With kPixel at 0, the method returns before drawing anything.
        /// </summary>
        public static void Print_SignDraw(PrintPageEventArgs e, int ixh, int iyh, int kPixel, int[] ixSqu, int[] iySqu, int[] nColor, SolidBrush[] brColor, int iPrintCol)
        { // Drawn sign on printer
            Graphics g = e.Graphics;
            int x1Sqm, y1Sqm, numNew;
            int wid, hei, k;

            wid = hei = 0;
            if (kPixel == 0)
                return;

            // wid and hei start at 0, so only non-negative offsets widen the box. Example: offsets
            // (3,1) and (7,4) give an 8 by 5 box starting at (ixh-1, iyh-1).
            for (k = 1; k <= kPixel; k++)
            {
                if (ixSqu[k] > wid)
                    wid = ixSqu[k];
                if (iySqu[k] > hei)
                    hei = iySqu[k];
            }
            g.FillRectangle(Brushes.White, ixh - 1, iyh - 1, wid + 1, hei + 1);

            if (iPrintCol > 0)
            {
                for (k = 1; k <= kPixel; k++)
                {
                    x1Sqm = ixh + ixSqu[k];
                    y1Sqm = iyh + iySqu[k];
                    numNew = nColor[k];
                    if (numNew > 15)
                        numNew = 1;
                    SolidBrush brCol = brColor[numNew];
                    g.FillRectangle(brCol, x1Sqm, y1Sqm, 1, 1);
                }
            }
            if (iPrintCol == 0)
            {
                for (k = 1; k <= kPixel; k++)
                {
                    x1Sqm = ixh + ixSqu[k];
                    y1Sqm = iyh + iySqu[k];
                    numNew = nColor[k];
                    if (numNew > 15)
                        numNew = 1;
                    g.FillRectangle(Brushes.Black, x1Sqm, y1Sqm, 1, 1);
                }
            }


        } // End of Print_SignDraw

        /// <summary>
        /// Screen version of Print_SignDraw: the same white box and 1-by-1 pixels, always in
        /// colour. Unlike the printer method, it does not map colour numbers above 15, so every
        /// nColor entry must index brColor. With kPixel at 0 it still draws a 1-by-1 white box at
        /// (ixh-1, iyh-1).
        /// </summary>
        public static void SignDraw (PaintEventArgs e, int ixh, int iyh, int kPixel,
                            int[] ixSqu, int[] iySqu, int[] nColor, SolidBrush[] brColor)
        {
            Graphics g = e.Graphics; // Drawn sign on screen
            int x1Sqm, y1Sqm, numNew;
            int wid, hei, k;

            wid = hei = 0;
            for (k = 1; k <= kPixel; k++)
            {
                if (ixSqu[k] > wid)
                    wid = ixSqu[k];
                if (iySqu[k] > hei)
                    hei = iySqu[k];
            }
            g.FillRectangle(Brushes.White, ixh - 1, iyh - 1, wid + 1, hei + 1);

            for (k = 1; k <= kPixel; k++)
            {
                x1Sqm = ixh + ixSqu[k];
                y1Sqm = iyh + iySqu[k];
                numNew = nColor[k];
                SolidBrush brCol = brColor[numNew];
                g.FillRectangle(brCol, x1Sqm, y1Sqm, 1, 1);
            }
        } // End of SignDraw

        /// <summary>
        /// Removes every square, in an array of five-point rings, that contains the point (xDown,
        /// yDown). Each ring is passed to in_out, and a positive result counts as a hit; iCond
        /// returns the number of squares hit. The surviving points are then shifted down in order,
        /// and kSqu shrinks by five per hit. Example: kSqu 15 with a hit in the second square
        /// stores indices 6 to 10 in ind, keeps points 1-5 and 11-15 as 1-10, and sets kSqu to 10.
        /// </summary>
        public static void GridChange(ref int kSqu, ref double[] xSqu,ref double[] ySqu,ref int[] numCol,
                                       double xDown, double yDown, int[] ind, out int iCond)
        { // Change grid of symbol
            int kk, k, k1, ii, ki;
            // xx0l and yy0l hold one ring, points 0 to 4, and are passed by reference to in_out.
            double[] xx0l = new double[10];
            double[] yy0l = new double[10];
            iCond = 0;
            kk = kSqu / 5;
            k = -4;
            ki = 0;
            for (ii = 1; ii <= kk; ii++)
            {
                k += 5;
                xx0l[0] = xSqu[k];
                yy0l[0] = ySqu[k];
                xx0l[1] = xSqu[k + 1];
                yy0l[1] = ySqu[k + 1];
                xx0l[2] = xSqu[k + 2];
                yy0l[2] = ySqu[k + 2];
                xx0l[3] = xSqu[k + 3];
                yy0l[3] = ySqu[k + 3];
                xx0l[4] = xSqu[k + 4];
                yy0l[4] = ySqu[k + 4];
                k1 = 4;
                // k1 is overwritten by in_out's result, and that result alone decides the hit.
                k1 = in_out(k1, ref xx0l, ref yy0l, xDown, yDown);
                if (k1 > 0)
                { // square is found
                    ki++;
                    // ind collects point indices from slot 1, five per hit square, so it needs 5 *
                    // hits + 1 slots.
                    ind[ki] = k;
                    ki++;
                    ind[ki] = k + 1;
                    ki++;
                    ind[ki] = k + 2;
                    ki++;
                    ind[ki] = k + 3;
                    ki++;
                    ind[ki] = k + 4;
                    iCond++;
                }
            }
            // cancel squares
            int jj;
            kk = 0;
            // With no hit, the arrays and kSqu are left as they were.
            if (ki > 0)
            {
                // In-place compaction works because the write index kk never passes the read index
                // ii. numCol moves with its point, so each colour stays attached to its square.
                for (ii = 1; ii <= kSqu; ii++)
                {
                    k1 = 0;
                    for (jj = 1; jj <= ki; jj++)
                    {
                        if (ind[jj] == ii)
                        {
                            k1++;
                            break;
                        }
                    }
                    if (k1 <= 0)
                    { // square hasn't been found
                        kk++;
                        xSqu[kk] = xSqu[ii];
                        ySqu[kk] = ySqu[ii];
                        numCol[kk] = numCol[ii];
                    }
                }
                kSqu = kk; // new size of grid
            }
        } // End of GridChange

        /// <summary>
        /// Finds the first grid cell from GridCreate that contains (xt, yt) and returns it as a
        /// closed ring of five corners in xCell and yCell from index 1, so kCell is 5 on a hit and
        /// 0 otherwise. Cells are tested in GridCreate's row-by-row order, so if more than one cell
        /// reports a hit, the earliest in that order is returned.
        /// </summary>
        public static void GridPoint(int kPxy, double[] x1Pix,double[] y1Pix,double[] x2Pix,double[] y2Pix,
                                              double xt,double yt, out int kCell,double[] xCell, double[] yCell)
        { // Test location of point in grid
            {
                int k1, k2;
                double[] xp0 = new double[10];
                double[] yp0 = new double[10];
                kCell = 0;
                // iSize ends as the smaller of the two output array lengths, or 999999. iSize0
                // keeps ten slots in reserve, so a hit needs arrays of at least 15 elements. With
                // length 12, iSize0 is 2, and the third corner triggers the message with kCell
                // left at 3.
                int iSize = 999999;
                doubleArray(xCell, ref iSize);
                doubleArray(yCell, ref iSize);
                int iSize0 = iSize - 10;
                k2 = 0;
                for (int k = 1; k <= kPxy; k++)
                {
                    // Corners go left-top, left-bottom, right-bottom, right-top and back to
                    // left-top, closing the ring that in_out tests.
                    k1 = 4;
                    xp0[0] = x1Pix[k];
                    yp0[0] = y1Pix[k];
                    xp0[1] = x1Pix[k];
                    yp0[1] = y2Pix[k];
                    xp0[2] = x2Pix[k];
                    yp0[2] = y2Pix[k];
                    xp0[3] = x2Pix[k];
                    yp0[3] = y1Pix[k];
                    xp0[4] = x1Pix[k];
                    yp0[4] = y1Pix[k];
                    k2 = in_out(k1,ref xp0,ref yp0,xt,yt);
                    if (k2 > 0)
                    { // grid is found
                        // k1 was passed to in_out by value, so it is still 4 and the loop copies
                        // all five ring points, 0 to 4.
                        for (int k3 = 0; k3 <= k1; k3++)
                        {
                            kCell++;
                            if (kCell > iSize0)
                            {
                                MessageBox.Show("Index array GridLine");
                                return;
                            }
                            xCell[kCell] = xp0[k3];
                            yCell[kCell] = yp0[k3];
                        }
                        // The search stops at the first hit.
                        break;
                    }
                }
            }
        } // End GridPoint
    }
}
