/*
 * Trims, copies and scans binary files of point, line and polygon records, saves and loads symbol
 * tables, and names nodes by nearby points. Point, line and polygon record files have no
 * delimiters. Each record is a string, then an int type that decides which fields follow. Every
 * method that walks such a file must therefore read every field of each record, in order, to stay
 * aligned. The trim methods rebuild a target file from a separate source file. The Keep and Load
 * pairs must write and read table fields in the same order.
 */
using System;
using System.IO;


namespace MyCadastre
{
    partial class CadastreFileStore
    {
        /// <summary>
        /// Rebuilds fsymbPnt from the first kSymbPnt-1 point records of fPointPixel and sets
        /// kSymbPnt to the number kept. A point record is a string and an int nT. Type 0 adds an
        /// int, a string, two doubles and three ints, the last (nO) counting (double, double, int)
        /// triples, then an int counting int triples. A positive type adds two ints, a string, an
        /// int, a string, two doubles and two ints. A negative type adds nothing.
        /// </summary>
        public static void LastDelete(string fsymbPnt, string fPointPixel, ref int kSymbPnt)
        {

            string sPoint = "";
            string sInscript = "";
            string sT = "";
            int i;

            i = kSymbPnt;

            // With one record or none, removing the last leaves nothing, so the target is deleted
            // without reading the source and the count becomes 0.
            if (i <= 1)
            {
                if (File.Exists(fsymbPnt))
                {
                    File.Delete(fsymbPnt);
                }

                kSymbPnt = 0;

                return;
            }


            // If the source file is missing, neither the target file nor kSymbPnt changes.
            if (File.Exists(fPointPixel))
            {
                i = kSymbPnt - 1;

                // FileMode.CreateNew throws when the file already exists, so any old copy has to
                // be deleted first.
                if (File.Exists(fsymbPnt))
                {
                    File.Delete(fsymbPnt);
                }

                FileStream fsB = new FileStream(fsymbPnt, FileMode.CreateNew);

                BinaryWriter bwB = new BinaryWriter(fsB);

                FileStream fsA = new FileStream(fPointPixel, FileMode.Open, FileAccess.Read);

                BinaryReader brA = new BinaryReader(fsA);

                // wPos holds the output length at the start of the record being copied and ix its
                // number, so a failure can roll back to the last whole record.
                long wPos = 0;
                int ix = 1;
                try
                {
                    for (ix = 1; ix <= i; ix++)
                    {
                        // Taken before any field of this record is written, so a failure anywhere
                        // inside the record truncates back to this point.
                        wPos = fsB.Position;
                        sT = brA.ReadString();

                        int nT = brA.ReadInt32();

                        bwB.Write(sT);
                        bwB.Write(nT);

                        // Fields are written back as soon as they are read, so the output keeps
                        // the exact byte layout of the source.
                        if (nT == 0)
                        {
                            int nP = brA.ReadInt32();
                            sPoint = brA.ReadString();
                            double x = brA.ReadDouble();
                            double y = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();
                            int nO = brA.ReadInt32();

                            bwB.Write(nP);
                            bwB.Write(sPoint);
                            bwB.Write(x);
                            bwB.Write(y);
                            bwB.Write(nS);
                            bwB.Write(nD);
                            bwB.Write(nO);

                            if (nO > 0)
                            {
                                for (int j = 1; j <= nO; j++)
                                {
                                    double xR = brA.ReadDouble();
                                    double yR = brA.ReadDouble();
                                    int nN = brA.ReadInt32();

                                    bwB.Write(xR);
                                    bwB.Write(yR);
                                    bwB.Write(nN);
                                }

                            }

                            int n1 = brA.ReadInt32();

                            bwB.Write(n1);

                            if (n1 > 0)
                            {
                                for (int j = 1; j <= n1; j++)
                                {

                                    int n2 = brA.ReadInt32();
                                    int n3 = brA.ReadInt32();
                                    int n4 = brA.ReadInt32();

                                    bwB.Write(n2);
                                    bwB.Write(n3);
                                    bwB.Write(n4);
                                }
                            }
                        } // nT == 0

                        // Positive types carry the inscription layout; negative types have no more
                        // fields and move straight to the next record.
                        if (nT > 0)
                        {
                            int nA = brA.ReadInt32();
                            int nB = brA.ReadInt32();
                            sInscript = brA.ReadString();
                            int nC = brA.ReadInt32();
                            sPoint = brA.ReadString();
                            double xx = brA.ReadDouble();
                            double yy = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(nA);
                            bwB.Write(nB);
                            bwB.Write(sInscript); ;
                            bwB.Write(nC);
                            bwB.Write(sPoint);
                            bwB.Write(xx);
                            bwB.Write(yy);
                            bwB.Write(nS);
                            bwB.Write(nD);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Reached when the source ends (EndOfStreamException) or holds bad data.
                    // Example: kSymbPnt 5 asks for 4 records; if the source ends inside the 4th,
                    // ix is 4. The partly written 4th record is then cut off at wPos and the count
                    // becomes 3.
                    Console.WriteLine("The Read operation failed as expected.");
                    bwB.Flush();
                    fsB.SetLength(wPos);
                    i = ix - 1;
                }

                brA.Close();
                fsA.Close();
                bwB.Close();
                fsB.Close();

                // i is kSymbPnt-1 when every requested record was copied, or the number of whole
                // records copied after a failure.
                kSymbPnt = i;

            }// if (File.Exists(fPointPixel))

        }
        /// <summary>
        /// Names every node 1..kNode as "no" plus its index, then replaces that with the name of
        /// the first point (0..kPnt) lying closer than kPrec. Example: node 3 at (100.000, 50.000)
        /// and point "A" at (100.002, 50.001) are about 0.0022 apart, so node 3 becomes "A"; with
        /// no point that near it stays "no3". Points are 0-based and nodes 1-based, so point arrays
        /// need kPnt+1 entries and node arrays kNode+1.
        /// </summary>
        public static void NameActNode(int kPnt, string[] namePnt, double[] xPnt,
                                              double[] yPnt, ref int kNode, ref string[] nameNode,
                                              ref double[] xNode, ref double[] yNode)
        {

            // Match tolerance in coordinate units; the distance must be strictly less than it.
            const double kPrec = 0.003;

            double x, y, Dist, zero = 0.0;

            Dist = zero; x = zero; y = zero;

            // With no nodes nothing is named, not even the default labels.
            if (kNode == 0)
            {
                return;
            }

            for (int i = 1; i <= kNode; i++)
            {
                nameNode[i] = "no" + string.Format("{0}", i);
            }

            // A negative kPnt means there are no points, so every node keeps its default label.
            if (kPnt < 0)
            {
                return;
            }

            for (int i = 1; i <= kNode; i++)
            {
                for (int j = 0; j <= kPnt; j++)
                {
                    x = xNode[i] - xPnt[j];
                    y = yNode[i] - yPnt[j];
                    Dist = Math.Sqrt(x * x + y * y);

                    if (Dist < kPrec)
                    {
                        nameNode[i] = namePnt[j];
                        // Stops at the first match, so when several points lie within tolerance
                        // the lowest point index wins.
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// Rebuilds fitemLine from the first kItemLine-1 line records of fLinePixel. A line record
        /// is a string and an int nT. Type 0 adds two doubles, two ints and an int counting int
        /// triples. A positive type adds two ints, a string, two doubles and two ints. A negative
        /// type adds nothing. The 0-or-1 record and missing-source cases behave as in LastDelete.
        /// </summary>
        public static void LastLineItem(ref int kItemLine, string fitemLine, string fLinePixel)
        {

            string sLine = "";
            string sT = "";
            int i;

            i = kItemLine;

            if (i <= 1)
            {
                if (File.Exists(fitemLine))
                {
                    File.Delete(fitemLine);
                }

                kItemLine = 0;

                return;
            }


            if (File.Exists(fLinePixel))
            {
                // Number of records to copy: one fewer than the current count.
                i = kItemLine - 1;

                if (File.Exists(fitemLine))
                {
                    File.Delete(fitemLine);
                }

                FileStream fsB = new FileStream(fitemLine, FileMode.CreateNew);

                BinaryWriter bwB = new BinaryWriter(fsB);

                FileStream fsA = new FileStream(fLinePixel, FileMode.Open, FileAccess.Read);

                BinaryReader brA = new BinaryReader(fsA);

                try
                {
                    // Records are read and written in step, field by field, as in LastDelete.
                    for (int ix = 1; ix <= i; ix++)
                    {
                        sT = brA.ReadString();

                        int nT = brA.ReadInt32();

                        bwB.Write(sT);
                        bwB.Write(nT);

                        if (nT == 0)
                        {
                            double x = brA.ReadDouble();
                            double y = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(x);
                            bwB.Write(y);
                            bwB.Write(nS);
                            bwB.Write(nD);

                            int n1 = brA.ReadInt32();

                            bwB.Write(n1);

                            if (n1 > 0)
                            {
                                for (int j = 1; j <= n1; j++)
                                {

                                    int n2 = brA.ReadInt32();
                                    int n3 = brA.ReadInt32();
                                    int n4 = brA.ReadInt32();

                                    bwB.Write(n2);
                                    bwB.Write(n3);
                                    bwB.Write(n4);
                                }
                            }
                        } // nT == 0

                        if (nT > 0)
                        {
                            int nA = brA.ReadInt32();
                            int nB = brA.ReadInt32();
                            sLine = brA.ReadString();
                            double xx = brA.ReadDouble();
                            double yy = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(nA);
                            bwB.Write(nB);
                            bwB.Write(sLine); ;
                            bwB.Write(xx);
                            bwB.Write(yy);
                            bwB.Write(nS);
                            bwB.Write(nD);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Here a failed read only logs. The output keeps whatever bytes were written
                    // before the failure, and kItemLine is still set to one less than on entry.
                    Console.WriteLine("The Read operation failed as expected.");
                }

                brA.Close();
                fsA.Close();
                bwB.Close();
                fsB.Close();

                kItemLine = i;

            }// if (File.Exists(fLinePixel))

        }
        /// <summary>
        /// Copies every line record of fitemLine1 to fitemLine2, replacing the target. Each field
        /// is read and rewritten using the line layout described for LastLineItem. Nothing happens
        /// when the source is missing.
        /// </summary>
        public static void LineItemCopy(string fitemLine1, string fitemLine2)
        {

            string sLine1 = "";
            string sT = "";

            if (File.Exists(fitemLine1))
            {

                FileStream fsA = new FileStream(fitemLine1, FileMode.Open, FileAccess.Read);

                BinaryReader brA = new BinaryReader(fsA);

                FileStream fsB;
                // If the old target can't be deleted or the new one created, the reader is closed
                // before the exception passes to the caller.
                try
                {
                    if (File.Exists(fitemLine2))
                    {
                        File.Delete(fitemLine2);
                    }

                    fsB = new FileStream(fitemLine2, FileMode.CreateNew);
                }
                catch
                {
                    brA.Close();
                    fsA.Close();
                    throw;
                }

                BinaryWriter bwB = new BinaryWriter(fsB);

                try
                {
                    // ReadString never returns null. The loop ends when a read past the end throws
                    // EndOfStreamException, which the catch absorbs. If the source ends inside a
                    // record, the fields of that record already written stay in the target.
                    while ((sT = brA.ReadString()) != null)
                    {
                        int nT = brA.ReadInt32();

                        bwB.Write(sT);
                        bwB.Write(nT);

                        if (nT == 0)
                        {
                            double x = brA.ReadDouble();
                            double y = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(x);
                            bwB.Write(y);
                            bwB.Write(nS);
                            bwB.Write(nD);

                            int n1 = brA.ReadInt32();

                            bwB.Write(n1);

                            if (n1 > 0)
                            {
                                for (int j = 1; j <= n1; j++)
                                {

                                    int n2 = brA.ReadInt32();
                                    int n3 = brA.ReadInt32();
                                    int n4 = brA.ReadInt32();

                                    bwB.Write(n2);
                                    bwB.Write(n3);
                                    bwB.Write(n4);
                                }
                            }
                        } // nT == 0

                        // Positive types carry a second string between the two ints and the
                        // coordinates; negative types carry nothing more.
                        if (nT > 0)
                        {
                            int nA = brA.ReadInt32();
                            int nB = brA.ReadInt32();
                            sLine1 = brA.ReadString();
                            double xx = brA.ReadDouble();
                            double yy = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(nA);
                            bwB.Write(nB);
                            bwB.Write(sLine1); ;
                            bwB.Write(xx);
                            bwB.Write(yy);
                            bwB.Write(nS);
                            bwB.Write(nD);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Reader and writer streams are closed whether the copy ended at end of file
                    // or on another error.
                    brA.Close();
                    fsA.Close();
                    bwB.Close();
                    fsB.Close();
                }

            }
        }
        /// <summary>
        /// Saves a line symbol table: kSymbLine and hSymbLine, then, for each index 1..kSymbLine,
        /// 27 fields in fixed order (two strings, one double, the rest ints). LineSymbolLoad reads
        /// them in exactly this order. Index 0 of each array is not written, so every array needs
        /// at least kSymbLine+1 entries. Entries of sSymbLine and sInscr must be non-null because
        /// BinaryWriter.Write(string) throws on null.
        /// </summary>
        public static void LineSymbolKeep(string fileSymbLine,
                                          int kSymbLine, int hSymbLine, string[] sSymbLine,
                              int[] x1Line, int[] y1Line, int[] x2Line, int[] y2Line,
                              int[] xDescr, int[] yDescr, int[] x1Dens, int[] y1Dens,
                              int[] x1Sign, int[] y1Sign, int[] x2Sign, int[] y2Sign,
                              int[] n1Sign, int[] n2Sign, int[] iStyle1, int[] iStyle2,
                              int[] iWidth1, int[] iWidth2, int[] nColLine, int[] nItem,
                              int[] itemLoc, int[] nBaseSymb,
                              string[] sInscr, double[] hInscr, int[] iColInscr, int[] iDensity)
        {
            // The table file is replaced on each save, never appended to.
            if (File.Exists(fileSymbLine))
            {
                File.Delete(fileSymbLine);
            }

            FileStream fsB = new FileStream(fileSymbLine, FileMode.CreateNew);

            BinaryWriter bwB = new BinaryWriter(fsB);

            // Header first: the count tells the loader how many entries follow.
            bwB.Write(kSymbLine);
            bwB.Write(hSymbLine);

            for (int i = 1; i <= kSymbLine; i++)
            {

                bwB.Write(sSymbLine[i]);
                bwB.Write(x1Line[i]);
                bwB.Write(y1Line[i]);
                bwB.Write(x2Line[i]);
                bwB.Write(y2Line[i]);
                bwB.Write(xDescr[i]);
                bwB.Write(yDescr[i]);
                bwB.Write(x1Dens[i]);
                bwB.Write(y1Dens[i]);
                bwB.Write(x1Sign[i]);
                bwB.Write(y1Sign[i]);
                bwB.Write(x2Sign[i]);
                bwB.Write(y2Sign[i]);
                bwB.Write(n1Sign[i]);
                bwB.Write(n2Sign[i]);
                bwB.Write(iStyle1[i]);
                bwB.Write(iStyle2[i]);
                bwB.Write(iWidth1[i]);
                bwB.Write(iWidth2[i]);
                bwB.Write(nColLine[i]);
                bwB.Write(nItem[i]);
                bwB.Write(itemLoc[i]);
                bwB.Write(nBaseSymb[i]);
                bwB.Write(sInscr[i]);
                bwB.Write(hInscr[i]);
                bwB.Write(iColInscr[i]);
                bwB.Write(iDensity[i]);

            }

            bwB.Close();
            fsB.Close();

        }
        /// <summary>
        /// Fills the caller's arrays at indices 1..kSymbLine from a file written by LineSymbolKeep
        /// and returns the stored count and height. The arrays are not resized, so they must
        /// already hold at least the stored count plus one. A missing file returns 0 for both
        /// values and leaves the arrays untouched.
        /// </summary>
        public static void LineSymbolLoad(string fSymbLine,
                                          out int kSymbLine, out int hSymbLine, string[] sSymbLine, 
                              int[] x1Line, int[] y1Line, int[] x2Line, int[] y2Line, 
                              int[] xDescr, int[] yDescr, int[] x1Dens, int[] y1Dens, 
                              int[] x1Sign, int[] y1Sign, int[] x2Sign, int[] y2Sign,
                              int[] n1Sign, int[] n2Sign, int[] iStyle1, int[] iStyle2, 
                              int[] iWidth1, int[] iWidth2, int[] nColLine, int[] nItem, 
                              int[] itemLoc, int[] nBaseSymb, 
                              string[] sInscr, double[] hInscr, int[] iColInscr, int[] iDensity)
        {

            // Out parameters must be set on every path, including when the file is missing.
            kSymbLine = 0; hSymbLine = 0;
            int i = 1;

            if (File.Exists(fSymbLine))
            {

                FileStream fsN = new FileStream(fSymbLine, FileMode.Open, FileAccess.Read);

                BinaryReader brN = new BinaryReader(fsN);

                try
                {
                    kSymbLine = brN.ReadInt32();
                    hSymbLine = brN.ReadInt32();

                    for (i = 1; i <= kSymbLine; i++)
                    {


                sSymbLine[i] = brN.ReadString();
                x1Line[i] = brN.ReadInt32();
                y1Line[i] = brN.ReadInt32();
                x2Line[i] = brN.ReadInt32();
                y2Line[i] = brN.ReadInt32();
                xDescr[i] = brN.ReadInt32();
                yDescr[i] = brN.ReadInt32();
                x1Dens[i] = brN.ReadInt32();
                y1Dens[i] = brN.ReadInt32();
                x1Sign[i] = brN.ReadInt32();
                y1Sign[i] = brN.ReadInt32();
                x2Sign[i] = brN.ReadInt32();
                y2Sign[i] = brN.ReadInt32();
                n1Sign[i] = brN.ReadInt32();
                n2Sign[i] = brN.ReadInt32();
                iStyle1[i] = brN.ReadInt32();
                iStyle2[i] = brN.ReadInt32();
                iWidth1[i] = brN.ReadInt32();
                iWidth2[i] = brN.ReadInt32();
                nColLine[i] = brN.ReadInt32();
                nItem[i] = brN.ReadInt32();
                itemLoc[i] = brN.ReadInt32();
                nBaseSymb[i] = brN.ReadInt32();
                sInscr[i] = brN.ReadString();
                hInscr[i] = brN.ReadDouble();
                iColInscr[i] = brN.ReadInt32();
                iDensity[i] = brN.ReadInt32();
                    }
                }
                catch (Exception e)
                {
                    // i is the record that failed, so the count keeps only records read in full.
                    // Example: the header says 10 and the file ends inside record 7, so kSymbLine
                    // becomes 6 and index 7 may mix new and old values. A failure while reading
                    // the header gives i 1 and a count of 0. An index past the end of a caller's
                    // array is caught the same way.
                    kSymbLine = i - 1;
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brN.Close();
                    fsN.Close();
                }

            }

        }
        /// <summary>
        /// Gives each node the name of the first point within kPrec, as NameActNode does. A node
        /// with no such point is instead named with the next number after num. Example: num 100 and
        /// three nodes where only the second lies near point "A" gives "101", "A", "102". num is
        /// passed by value, so the caller's counter is not advanced.
        /// </summary>
        public static void NameNode(int num, int kPnt, string[] namePnt, double[] xPnt,
                                              double[] yPnt, ref int kNode, ref string[] nameNode,
                                              ref double[] xNode, ref double[] yNode)
        {

            const double kPrec = 0.003;

            double x, y, Dist, zero = 0.0;

            Dist = zero; x = zero; y = zero;

            // Match counter for the current node; it can reach only 1 because the inner loop
            // breaks on the first match.
            int nPnt = 0;

            // With no nodes the method returns at once and num is never used.
            if (kNode == 0)
            {
                return;
            }


            for (int i = 1; i <= kNode; i++)
            {
                nPnt = 0;

                // With kPnt below 0 this loop does not run, so every node receives a number.
                for (int j = 0; j <= kPnt; j++)
                {
                    x = xNode[i] - xPnt[j];
                    y = yNode[i] - yPnt[j];
                    Dist = Math.Sqrt(x * x + y * y);

                    if (Dist < kPrec)
                    {
                        nPnt = nPnt + 1;

                        nameNode[i] = namePnt[j];

                        break;
                    }
                }

                // Numbering happens in node order, so unmatched nodes get consecutive numbers
                // whatever matches lie between them.
                if (nPnt == 0)
                {
                    num = num + 1;

                    nameNode[i] = string.Format("{0}", num);
                }

            }// for (int i = 1; i <= kNode; i++)

        }
        /// <summary>
        /// Copies every point record of fsymbPnt1 to fsymbPnt2, replacing the target. Each field is
        /// read and rewritten using the point layout described for LastDelete. Nothing happens when
        /// the source file is missing.
        /// </summary>
        public static void PointSymbolCopy(string fsymbPnt1, string fsymbPnt2)
        {

            string sPoint = "";
            string sInscript = "";
            string sT = "";

            if (File.Exists(fsymbPnt1))
            {

                FileStream fsA = new FileStream(fsymbPnt1, FileMode.Open, FileAccess.Read);

                BinaryReader brA = new BinaryReader(fsA);


                FileStream fsB;
                // If the old target can't be deleted or recreated, the open reader is closed
                // before the exception passes to the caller.
                try
                {
                    if (File.Exists(fsymbPnt2))
                    {
                        File.Delete(fsymbPnt2);
                    }

                    fsB = new FileStream(fsymbPnt2, FileMode.CreateNew);
                }
                catch
                {
                    brA.Close();
                    fsA.Close();
                    throw;
                }

                BinaryWriter bwB = new BinaryWriter(fsB);

                try
                {
                    // Ends when ReadString throws at the end of the stream. A record cut short in
                    // the source leaves its already written fields in the target.
                    while ((sT = brA.ReadString()) != null)
                    {
                        int nT = brA.ReadInt32();

                        bwB.Write(sT);
                        bwB.Write(nT);

                        if (nT == 0)
                        {
                            int nP = brA.ReadInt32();
                            sPoint = brA.ReadString();
                            double x = brA.ReadDouble();
                            double y = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();
                            int nO = brA.ReadInt32();

                            bwB.Write(nP);
                            bwB.Write(sPoint);
                            bwB.Write(x);
                            bwB.Write(y);
                            bwB.Write(nS);
                            bwB.Write(nD);
                            bwB.Write(nO);

                            if (nO > 0)
                            {
                                for (int j = 1; j <= nO; j++)
                                {
                                    double xR = brA.ReadDouble();
                                    double yR = brA.ReadDouble();
                                    int nN = brA.ReadInt32();

                                    bwB.Write(xR);
                                    bwB.Write(yR);
                                    bwB.Write(nN);
                                }

                            }

                            int n1 = brA.ReadInt32();

                            bwB.Write(n1);

                            if (n1 > 0)
                            {
                                for (int j = 1; j <= n1; j++)
                                {

                                    int n2 = brA.ReadInt32();
                                    int n3 = brA.ReadInt32();
                                    int n4 = brA.ReadInt32();

                                    bwB.Write(n2);
                                    bwB.Write(n3);
                                    bwB.Write(n4);
                                }
                            }
                        } // nT == 0

                        if (nT > 0)
                        {
                            int nA = brA.ReadInt32();
                            int nB = brA.ReadInt32();
                            sInscript = brA.ReadString();
                            int nC = brA.ReadInt32();
                            sPoint = brA.ReadString();
                            double xx = brA.ReadDouble();
                            double yy = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(nA);
                            bwB.Write(nB);
                            bwB.Write(sInscript); ;
                            bwB.Write(nC);
                            bwB.Write(sPoint);
                            bwB.Write(xx);
                            bwB.Write(yy);
                            bwB.Write(nS);
                            bwB.Write(nD);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brA.Close();
                    fsA.Close();
                    bwB.Close();
                    fsB.Close();
                }

            }// if (File.Exists(fsymbPnt1))

        }
        /// <summary>
        /// Scans a point file and records three values at the next index from 1 for each type 0 or
        /// positive record. numRec gets the leading string parsed as an int, numUser a user number
        /// and heiSymb one int field. kSymbPnt returns how many were stored. Fields not kept are
        /// still read so the reader stays aligned, and the arrays must be large enough for every
        /// record in the file.
        /// </summary>
        public static void PointSymbLoad(string fsymbPnt, out int kSymbPnt,
                                         int[] numRec, int[] numUser, int[] heiSymb)
        {

            string sT;

            // Set before the file check, so a missing file returns a count of 0.
            kSymbPnt = 0;

            if (File.Exists(fsymbPnt))
            {

                FileStream fsN = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);

                BinaryReader brN = new BinaryReader(fsN);

                try
                {
                    while ((sT = brN.ReadString()) != null)
                    {
                        // The leading string must hold an integer; otherwise Convert.ToInt32
                        // throws and the catch ends the scan with the records counted so far.
                        int nT = Convert.ToInt32(sT);
                        int nR = brN.ReadInt32();

                        // For type 0, heiSymb gets nH and numUser gets nP; the coordinates and
                        // both triple lists are read only to move past them.
                        if (nR == 0)
                        {
                            int nP = brN.ReadInt32();
                            String sPoint = brN.ReadString();
                            double xx = brN.ReadDouble();
                            double yy = brN.ReadDouble();
                            int iC = brN.ReadInt32();
                            int nH = brN.ReadInt32();
                            int nL = brN.ReadInt32();

                            if (nL > 0)
                            {
                                for (int j = 1; j <= nL; j++)
                                {
                                    double xr = brN.ReadDouble();
                                    double yr = brN.ReadDouble();
                                    int iCr = brN.ReadInt32();
                                }
                            }

                            int n1 = brN.ReadInt32();

                            if (n1 > 0)
                            {
                                for (int j = 1; j <= n1; j++)
                                {

                                    int ixb = brN.ReadInt32();
                                    int iyb = brN.ReadInt32();
                                    int ibs = brN.ReadInt32();
                                }
                            }

                            // Incremented before storing, so the first record lands at index 1 and
                            // index 0 is never written.
                            kSymbPnt = kSymbPnt + 1;

                            heiSymb[kSymbPnt] = nH;
                            numRec[kSymbPnt] = nT;
                            numUser[kSymbPnt] = nP;
                        } // nR == 0

                        // For positive types, heiSymb gets the first int nA and numUser gets nC,
                        // which follows the inscription string. Negative types have no further
                        // fields and are not counted.
                        if (nR > 0)
                        {
                            int nA = brN.ReadInt32();
                            int nB = brN.ReadInt32();
                            String sInscript = brN.ReadString();
                            int nC = brN.ReadInt32();
                            String sPoint = brN.ReadString();
                            double xx = brN.ReadDouble();
                            double yy = brN.ReadDouble();
                            int nS = brN.ReadInt32();
                            int nD = brN.ReadInt32();

                            kSymbPnt = kSymbPnt + 1;

                            heiSymb[kSymbPnt] = nA;
                            numRec[kSymbPnt] = nT;
                            numUser[kSymbPnt] = nC;
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brN.Close();
                    fsN.Close();
                }

            }// if (File.Exists(fsymbPnt))

        }
        /// <summary>
        /// Rebuilds fitemPoly from the first kItemPoly-1 records of fPolyPixel. Records use the
        /// line layout described for LastLineItem, with the rollback of LastDelete. On a read
        /// failure the output is cut back to the last whole record, and the count becomes the
        /// number of whole records copied.
        /// </summary>
        public static void PolyLastItem(ref int kItemPoly, string fitemPoly, string fPolyPixel)
        {

            string sPoly = "";
            string sT = "";
            int i;

            i = kItemPoly;

            // With one record or none, the target is deleted and the count set to 0 without
            // reading the source.
            if (i <= 1)
            {
                if (File.Exists(fitemPoly))
                {
                    File.Delete(fitemPoly);
                }

                kItemPoly = 0;

                return;
            }


            // A missing source leaves the target file and kItemPoly unchanged.
            if (File.Exists(fPolyPixel))
            {
                i = kItemPoly - 1;

                if (File.Exists(fitemPoly))
                {
                    File.Delete(fitemPoly);
                }

                FileStream fsB = new FileStream(fitemPoly, FileMode.CreateNew);

                BinaryWriter bwB = new BinaryWriter(fsB);

                FileStream fsA = new FileStream(fPolyPixel, FileMode.Open, FileAccess.Read);

                BinaryReader brA = new BinaryReader(fsA);

                long wPos = 0;
                int ix = 1;
                try
                {
                    for (ix = 1; ix <= i; ix++)
                    {
                        // Output length before this record, used as the truncation point if any
                        // read inside it fails.
                        wPos = fsB.Position;
                        sT = brA.ReadString();

                        int nT = brA.ReadInt32();

                        bwB.Write(sT);
                        bwB.Write(nT);

                        if (nT == 0)
                        {
                            double x = brA.ReadDouble();
                            double y = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(x);
                            bwB.Write(y);
                            bwB.Write(nS);
                            bwB.Write(nD);

                            int n1 = brA.ReadInt32();

                            bwB.Write(n1);

                            if (n1 > 0)
                            {
                                for (int j = 1; j <= n1; j++)
                                {

                                    int n2 = brA.ReadInt32();
                                    int n3 = brA.ReadInt32();
                                    int n4 = brA.ReadInt32();

                                    bwB.Write(n2);
                                    bwB.Write(n3);
                                    bwB.Write(n4);
                                }
                            }
                        } // nT == 0

                        if (nT > 0)
                        {
                            int nA = brA.ReadInt32();
                            int nB = brA.ReadInt32();
                            sPoly = brA.ReadString();
                            double xx = brA.ReadDouble();
                            double yy = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(nA);
                            bwB.Write(nB);
                            bwB.Write(sPoly); ;
                            bwB.Write(xx);
                            bwB.Write(yy);
                            bwB.Write(nS);
                            bwB.Write(nD);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Example: kItemPoly 4 asks for 3 records. If reading record 2 fails, ix is 2,
                    // the file is cut at wPos (the end of record 1) and kItemPoly becomes 1.
                    Console.WriteLine("The Read operation failed as expected.");
                    bwB.Flush();
                    fsB.SetLength(wPos);
                    i = ix - 1;
                }

                brA.Close();
                fsA.Close();
                bwB.Close();
                fsB.Close();

                kItemPoly = i;

            }// if (File.Exists(fPolyPixel))

        }
        /// <summary>
        /// Computes row positions for kPolySymb symbols. Row i gets y = yBegin + (i-1)*hSymbol in
        /// all five coordinate pairs, with fixed x values of 5, 30, 80, 120 and 275. Example:
        /// yBegin 40 and hSymbol 20 give rows at y 40, 60 and 80.
        /// </summary>
        public static void PolySymbCoord(int yBegin, int hSymbol, int kPolySymb,
                                ref int[] xSign1, ref int[] ySign1,
                                ref int[] xSymbol, ref int[] ySymbol,
                                ref int[] xItem, ref int[] yItem,
                                ref int[] xDescr, ref int[] yDescr,
                                ref int[] xSign2, ref int[] ySign2)
        {

            // Starts one step above yBegin so the first increment in the loop lands exactly on
            // yBegin.
            int y = yBegin - hSymbol;
            // numb starts at 999999 and is passed by ref to intArray for xSymbol and then ySymbol.
            // If kPolySymb then exceeds it, a message box is shown and no array is filled.
            int numb = 999999;
            intArray(xSymbol, ref numb);
            intArray(ySymbol, ref numb);

            if (kPolySymb > numb)
            {
                System.Windows.Forms.MessageBox.Show("Index array PolySymbCoord");
                return;
            }

            // Indices start at 1, so each output array needs kPolySymb+1 entries.
            for (int i = 1; i <= kPolySymb; i++)
            {
                y = y + hSymbol;

                xSign1[i] = 5;
                ySign1[i] = y;

                xSymbol[i] = 30;
                ySymbol[i] = y;

                xItem[i] = 80;
                yItem[i] = y;

                xDescr[i] = 120;
                yDescr[i] = y;

                xSign2[i] = 275;
                ySign2[i] = y;
            }
        }
        /// <summary>
        /// Copies every polygon record of fitemPoly1 to fitemPoly2, replacing the target, field by
        /// field with the line and polygon layout. Nothing happens when the source is missing. The
        /// loop ends on the EndOfStreamException at the end of the source, which the catch absorbs.
        /// </summary>
        public static void PolyItemCopy(string fitemPoly1, string fitemPoly2)
        {

            string sPoly = "";
            string sT = "";

            if (File.Exists(fitemPoly1))
            {

                FileStream fsA = new FileStream(fitemPoly1, FileMode.Open, FileAccess.Read);

                BinaryReader brA = new BinaryReader(fsA);

                FileStream fsB;
                // On a failure to delete or create the target, the reader is closed and the
                // exception rethrown.
                try
                {
                    if (File.Exists(fitemPoly2))
                    {
                        File.Delete(fitemPoly2);
                    }

                    fsB = new FileStream(fitemPoly2, FileMode.CreateNew);
                }
                catch
                {
                    brA.Close();
                    fsA.Close();
                    throw;
                }

                BinaryWriter bwB = new BinaryWriter(fsB);

                try
                {
                    while ((sT = brA.ReadString()) != null)
                    {
                        int nT = brA.ReadInt32();

                        bwB.Write(sT);
                        bwB.Write(nT);

                        if (nT == 0)
                        {
                            double x = brA.ReadDouble();
                            double y = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(x);
                            bwB.Write(y);
                            bwB.Write(nS);
                            bwB.Write(nD);

                            int n1 = brA.ReadInt32();

                            bwB.Write(n1);

                            if (n1 > 0)
                            {
                                for (int j = 1; j <= n1; j++)
                                {

                                    int n2 = brA.ReadInt32();
                                    int n3 = brA.ReadInt32();
                                    int n4 = brA.ReadInt32();

                                    bwB.Write(n2);
                                    bwB.Write(n3);
                                    bwB.Write(n4);
                                }
                            }
                        } // nT == 0

                        if (nT > 0)
                        {
                            int nA = brA.ReadInt32();
                            int nB = brA.ReadInt32();
                            sPoly = brA.ReadString();
                            double xx = brA.ReadDouble();
                            double yy = brA.ReadDouble();
                            int nS = brA.ReadInt32();
                            int nD = brA.ReadInt32();

                            bwB.Write(nA);
                            bwB.Write(nB);
                            bwB.Write(sPoly); ;
                            bwB.Write(xx);
                            bwB.Write(yy);
                            bwB.Write(nS);
                            bwB.Write(nD);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brA.Close();
                    fsA.Close();
                    bwB.Close();
                    fsB.Close();
                }

            }
        }
        /// <summary>
        /// Sets one default polygon entry at index 1 and returns kPolySymb 1. numb is passed by ref
        /// to stringArray for symbPoly; if it then is below 9, a message box is shown and kPolySymb
        /// stays 0. Only index 1 of symbPoly, nSign1, nItem, nSign2, nBackCol and kOneSymb is
        /// written; other entries keep their earlier values.
        /// </summary>
        public static void PolyDescription(out int kPolySymb, string[] symbPoly, int[] nSign1, int[] nItem, int[] nSign2, int[] nBackCol, int[] npTxtCol, double[] hpFont, string[] sInscr, int[] kOneSymb)
        {

            // Set first so the early return still reports an empty list.
            kPolySymb = 0;

            int numb = 999999;
            stringArray(symbPoly, ref numb);

            if (numb < 9)
            {
                System.Windows.Forms.MessageBox.Show("Index array DescribePoly");
                return;
            }

            symbPoly[1] = "User's description";
            nSign1[1] = 1;
            nItem[1] = 0;
            nSign2[1] = 1;
            nBackCol[1] = 10;
            kOneSymb[1] = 0;

            kPolySymb = 1;

        }
        /// <summary>
        /// Saves a polygon symbol table: kPolySymb and hSymbPoly, then 16 fields for each index
        /// 1..kPolySymb, sPolySymb first and then 15 ints in parameter order. The file is replaced
        /// on each save, and any reader must use the same field order. Arrays need kPolySymb+1
        /// entries, and sPolySymb entries must be non-null.
        /// </summary>
        public static void PolySymbolKeep(string fileSymbPoly,
                                          int kPolySymb, int hSymbPoly, string[] sPolySymb,
                              int[] npSign1, int[] xpSign1, int[] ypSign1,
                              int[] xpSymb, int[] ypSymb,
                              int[] npItem, int[] xpItem, int[] ypItem,
                              int[] xpDescr, int[] ypDescr, int[] npSign2,
                              int[] xpSign2, int[] ypSign2,
                              int[] nBackCol, int[] nOneSymb)
        {
            if (File.Exists(fileSymbPoly))
            {
                File.Delete(fileSymbPoly);
            }

            FileStream fsB = new FileStream(fileSymbPoly, FileMode.CreateNew);

            BinaryWriter bwB = new BinaryWriter(fsB);

            bwB.Write(kPolySymb);
            bwB.Write(hSymbPoly);

            for (int i = 1; i <= kPolySymb; i++)
            {

                bwB.Write(sPolySymb[i]);
                bwB.Write(npSign1[i]);
                bwB.Write(xpSign1[i]);
                bwB.Write(ypSign1[i]);
                bwB.Write(xpSymb[i]);
                bwB.Write(ypSymb[i]);
                bwB.Write(npItem[i]);
                bwB.Write(xpItem[i]);
                bwB.Write(ypItem[i]);
                bwB.Write(xpDescr[i]);
                bwB.Write(ypDescr[i]);
                bwB.Write(npSign2[i]);
                bwB.Write(xpSign2[i]);
                bwB.Write(ypSign2[i]);
                bwB.Write(nBackCol[i]);
                bwB.Write(nOneSymb[i]);

            }

            bwB.Close();
            fsB.Close();
        }
        /// <summary>
        /// Reads point records 1..nSelect in order and returns fields of the last one read. sOrder
        /// gets its leading string, sUser its user number as text, sDescript the string read into
        /// sPoint and iLong its type int. Records vary in length, so reaching record nSelect means
        /// reading every field of the ones before it, in the layout described for LastDelete.
        /// </summary>
        public static void SymbolSelect(string fsymbPnt, int nSelect, out string sOrder,
                                        out string sUser, out string sDescript, out int iLong)
        {

            string sPoint = "";
            string sSymbPnt = "";
            string sInscript = "";

            sOrder = ""; sUser = ""; sDescript = "";
            // Defaults: when the file exists but nSelect is 0 or less, the loop does not run and
            // the outputs are "", "0", "" and 0. When there is no file, sUser stays "".
            int num; int nUser = 0; iLong = 0;

            num = 0;

            if (File.Exists(fsymbPnt))
            {

                FileStream fsN = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);

                BinaryReader brN = new BinaryReader(fsN);

                try
                {
                    for (int j = 1; j <= nSelect; j++)
                    {
                        sSymbPnt = brN.ReadString();
                        num = brN.ReadInt32();

                        // For type 0, the user number is the first int after the type; everything
                        // after the point string is read only to skip ahead.
                        if (num == 0)
                        {
                            nUser = brN.ReadInt32();
                            sPoint = brN.ReadString();
                            double xx = brN.ReadDouble();
                            double yy = brN.ReadDouble();
                            int iC = brN.ReadInt32();
                            int nH = brN.ReadInt32();
                            int nL = brN.ReadInt32();

                            if (nL > 0)
                            {
                                for (int k = 1; k <= nL; k++)
                                {
                                    double xr = brN.ReadDouble();
                                    double yr = brN.ReadDouble();
                                    int iCr = brN.ReadInt32();
                                }
                            }

                            int n1 = brN.ReadInt32();

                            if (n1 > 0)
                            {
                                for (int k = 1; k <= n1; k++)
                                {

                                    int ixb = brN.ReadInt32();
                                    int iyb = brN.ReadInt32();
                                    int ibs = brN.ReadInt32();
                                }
                            }

                        } // num == 0

                        if (num > 0)
                        {
                            // For positive types, the user number comes after the inscription
                            // string and the point string follows it.
                            int nA = brN.ReadInt32();
                            int nB = brN.ReadInt32();
                            sInscript = brN.ReadString();
                            nUser = brN.ReadInt32();
                            sPoint = brN.ReadString();
                            double xx = brN.ReadDouble();
                            double yy = brN.ReadDouble();
                            int nS = brN.ReadInt32();
                            int nD = brN.ReadInt32();
                        }
                    } // for (int j = 1; j <= nSelect; j++) 
                }
                catch (Exception e)
                {
                    // If the file holds fewer than nSelect records or ends mid-record, the outputs
                    // take whatever was assigned last. They may then mix fields of two records.
                    Console.WriteLine("The Read operation failed as expected.");
                }

                brN.Close();
                fsN.Close();

                sOrder = sSymbPnt;
                // The user number is formatted as plain decimal text, so nUser 42 gives "42".
                sUser = string.Format("{0}", nUser);
                sDescript = sPoint;
                iLong = num;

            }// if (File.Exists(fsymbPnt))

        }
    }
}
