/*
 * Reads and writes records in a fixed binary layout made of strings, doubles and counted runs of
 * ints and coordinate pairs, using BinaryReader and BinaryWriter. LoadNetSide works in three modes
 * picked by iParam. Mode 1 collects the distinct record names from a source file. Mode 2 copies
 * the records whose name matches into a second file and lists their "first-second" well keys. Mode
 * 3 finds one record in that second file by such a key. KeepLoadProcess saves or restores a single
 * snapshot in a similar but differently ordered layout. Every array is filled from index 1, so
 * each must be at least one longer than the largest count stored in the file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
	public partial class MyClass
	{



        //---------------------------
        public void LoadNetSide(int iParam, string fNetSide, string fileAdd, string datName,
                                ref string sName1, ref double x1Well, ref double y1Well, ref double z1Well, 
                                ref double w1Well, ref int k1Layer, int[] n1Layer, double[] h1Layer,
                                ref string sName2, ref double x2Well, ref double y2Well, ref double z2Well, 
                                ref double w2Well, ref int k2Layer, int[] n2Layer, double[] h2Layer,
                                ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine,
                                ref int kPntProf, double[] xPntProf, double[] yPntProf,
                                ref int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign,
                                ref int kPntSide, double[] xPntSide, double[] yPntSide,
                                ref int kPointLine, double[] xPointLake, double[] yPointLake, out int kRec, string[] nameRec)
        {
            // Every record has the same layout: a name; a first well block (string, four doubles,
            // a layer count, then int/double pairs); a second well block of the same shape; a
            // segment count with index ranges and points; then counted profile pairs, sign triples
            // (int, x, y), side pairs and lake pairs. The ref outputs are overwritten on every
            // record read, so after a scan they hold the last record read (or the matched one in
            // mode 3).
            int k, kk, k1;

            string name;
            // Holds the "sName1-sName2" key built for each record in mode 3, where it is compared
            // against datName.
            string name1 = "";

            // kRec starts at zero in every call. Modes 1 and 2 count up from it as they fill
            // nameRec, while mode 3 and any other iParam leave it at zero.
            kRec = 0;
            // Mode 1 scans the whole source file and builds in nameRec[1..kRec] the list of
            // distinct record names, in first-seen order. Nothing is done if the file does not
            // exist.
            if (iParam == 1 && System.IO.File.Exists(fNetSide))
            {
                FileStream fsRead = new FileStream(fNetSide, FileMode.Open, FileAccess.Read);
                BinaryReader brRead = new BinaryReader(fsRead);
                try
                {
                    // BinaryReader.ReadString never returns null, so this loop ends only when a
                    // read throws, normally at end of file. The catch below absorbs that
                    // exception.
                    while ((name = brRead.ReadString()) != null)
                    {
                        // k1 is a found flag. The linear scan over nameRec[1..kRec] sets it when
                        // the name is already listed, so the name is added only once. For example,
                        // names A, B, A give kRec = 2 with nameRec[1] = "A" and nameRec[2] = "B".
                        k1 = 0;
                        if (kRec > 0)
                        {
                            for (int i = 1; i <= kRec; i++)
                            {
                                if (nameRec[i] == name)
                                {
                                    k1++;
                                    break;
                                }
                            }
                        }
                        if (k1 == 0)
                        {
                            // Incrementing before storing keeps nameRec 1-based, with slot 0
                            // unused. nameRec must therefore hold at least one more slot than the
                            // number of distinct names.
                            kRec++;
                            nameRec[kRec] = name;
                        }
                        // The rest of the record still has to be read even though mode 1 keeps
                        // only the name. Skipping any field would misalign the next ReadString.
                        sName1 = brRead.ReadString();
                        x1Well = brRead.ReadDouble();
                        y1Well = brRead.ReadDouble();
                        z1Well = brRead.ReadDouble();
                        w1Well = brRead.ReadDouble();
                        k1Layer = brRead.ReadInt32();
                        // Each layer entry is an int followed by a double, stored at indexes
                        // 1..k1Layer. A count of zero or less means no entries follow.
                        if (k1Layer > 0)
                        {
                            for (int i = 1; i <= k1Layer; i++)
                            {
                                n1Layer[i] = brRead.ReadInt32();
                                h1Layer[i] = brRead.ReadDouble();
                            }
                        }
                        sName2 = brRead.ReadString();
                        x2Well = brRead.ReadDouble();
                        y2Well = brRead.ReadDouble();
                        z2Well = brRead.ReadDouble();
                        w2Well = brRead.ReadDouble();
                        k2Layer = brRead.ReadInt32();
                        if (k2Layer > 0)
                        {
                            for (int i = 1; i <= k2Layer; i++)
                            {
                                n2Layer[i] = brRead.ReadInt32();
                                h2Layer[i] = brRead.ReadDouble();
                            }
                        }
                        // Each segment stores its own first and last index into
                        // xSideLine/ySideLine, followed by exactly that many points. For example,
                        // kSide1 = 5 and kSide2 = 7 read three pairs into indexes 5, 6 and 7.
                        // Segments can therefore leave gaps or overwrite one another in the shared
                        // arrays.
                        kLineSide = brRead.ReadInt32();
                        if (kLineSide > 0)
                        {
                            for (int m = 1; m <= kLineSide; m++)
                            {
                                kSide1[m] = brRead.ReadInt32();
                                kSide2[m] = brRead.ReadInt32();
                                k = kSide1[m];
                                kk = kSide2[m];
                                // If kSide2 is less than kSide1, no points follow for that
                                // segment.
                                for (int i = k; i <= kk; i++)
                                {
                                    xSideLine[i] = brRead.ReadDouble();
                                    ySideLine[i] = brRead.ReadDouble();
                                }
                            }
                        }
                        kPntProf = brRead.ReadInt32();
                        if (kPntProf > 0)
                        {
                            for (int i = 1; i <= kPntProf; i++)
                            {
                                xPntProf[i] = brRead.ReadDouble();
                                yPntProf[i] = brRead.ReadDouble();
                            }
                        }
                        // Sign entries are triples in the order int, x, y, unlike the plain x, y
                        // pairs around them.
                        kPntSign = brRead.ReadInt32();
                        if (kPntSign > 0)
                        {
                            for (int i = 1; i <= kPntSign; i++)
                            {
                                nPntSign[i] = brRead.ReadInt32();
                                xPntSign[i] = brRead.ReadDouble();
                                yPntSign[i] = brRead.ReadDouble();
                            }
                        }
                        kPntSide = brRead.ReadInt32();
                        if (kPntSide > 0)
                        {
                            for (int i = 1; i <= kPntSide; i++)
                            {
                                xPntSide[i] = brRead.ReadDouble();
                                yPntSide[i] = brRead.ReadDouble();
                            }
                        }
                        // Lake points come last in the record. After them the next ReadString
                        // starts the following record.
                        kPointLine = brRead.ReadInt32();
                        if (kPointLine > 0)
                        {
                            for (int i = 1; i <= kPointLine; i++)
                            {
                                xPointLake[i] = brRead.ReadDouble();
                                yPointLake[i] = brRead.ReadDouble();
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Reached at end of file as well as on a real read error. The ref outputs keep
                    // whatever was read last, which may be a partially read record if the file is
                    // truncated.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Closing the FileStream first and then the reader is harmless, because
                    // closing the reader closes the same stream again.
                    fsRead.Close();
                    brRead.Close();
                }
            }

            // Mode 2 copies only the records whose name equals datName from fNetSide into fileAdd.
            // It records in nameRec the "sName1-sName2" key of each copied record, so mode 3 can
            // later pick one of them.
            if (iParam == 2 && System.IO.File.Exists(fNetSide))
            {
                // FileMode.CreateNew throws if the file exists, so any previous fileAdd is deleted
                // first. A new file is created even when no record matches.
                if (System.IO.File.Exists(fileAdd))
                {
                    System.IO.File.Delete(fileAdd);
                }
                // Create a new file.
                FileStream fsNewFile = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter bwNewFile = new BinaryWriter(fsNewFile);

                FileStream fsRead = new FileStream(fNetSide, FileMode.Open, FileAccess.Read);
                BinaryReader brRead = new BinaryReader(fsRead);
                try
                {
                    // Every field of every record is read whatever its name, so that the stream
                    // stays positioned at the start of the next record.
                    while ((name = brRead.ReadString()) != null)
                    {
                        sName1 = brRead.ReadString();
                        x1Well = brRead.ReadDouble();
                        y1Well = brRead.ReadDouble();
                        z1Well = brRead.ReadDouble();
                        w1Well = brRead.ReadDouble();
                        k1Layer = brRead.ReadInt32();
                        if (k1Layer > 0)
                        {
                            for (int i = 1; i <= k1Layer; i++)
                            {
                                n1Layer[i] = brRead.ReadInt32();
                                h1Layer[i] = brRead.ReadDouble();
                            }
                        }
                        sName2 = brRead.ReadString();
                        x2Well = brRead.ReadDouble();
                        y2Well = brRead.ReadDouble();
                        z2Well = brRead.ReadDouble();
                        w2Well = brRead.ReadDouble();
                        k2Layer = brRead.ReadInt32();
                        if (k2Layer > 0)
                        {
                            for (int i = 1; i <= k2Layer; i++)
                            {
                                n2Layer[i] = brRead.ReadInt32();
                                h2Layer[i] = brRead.ReadDouble();
                            }
                        }
                        kLineSide = brRead.ReadInt32();
                        if (kLineSide > 0)
                        {
                            for (int m = 1; m <= kLineSide; m++)
                            {
                                kSide1[m] = brRead.ReadInt32();
                                kSide2[m] = brRead.ReadInt32();
                                k = kSide1[m];
                                kk = kSide2[m];
                                for (int i = k; i <= kk; i++)
                                {
                                    xSideLine[i] = brRead.ReadDouble();
                                    ySideLine[i] = brRead.ReadDouble();
                                }
                            }
                        }
                        kPntProf = brRead.ReadInt32();
                        if (kPntProf > 0)
                        {
                            for (int i = 1; i <= kPntProf; i++)
                            {
                                xPntProf[i] = brRead.ReadDouble();
                                yPntProf[i] = brRead.ReadDouble();
                            }
                        }
                        kPntSign = brRead.ReadInt32();
                        if (kPntSign > 0)
                        {
                            for (int i = 1; i <= kPntSign; i++)
                            {
                                nPntSign[i] = brRead.ReadInt32();
                                xPntSign[i] = brRead.ReadDouble();
                                yPntSign[i] = brRead.ReadDouble();
                            }
                        }
                        kPntSide = brRead.ReadInt32();
                        if (kPntSide > 0)
                        {
                            for (int i = 1; i <= kPntSide; i++)
                            {
                                xPntSide[i] = brRead.ReadDouble();
                                yPntSide[i] = brRead.ReadDouble();
                            }
                        }
                        kPointLine = brRead.ReadInt32();
                        if (kPointLine > 0)
                        {
                            for (int i = 1; i <= kPointLine; i++)
                            {
                                xPointLake[i] = brRead.ReadDouble();
                                yPointLake[i] = brRead.ReadDouble();
                            }
                        }

                        // Matching is on the record name, not on the well names. Each match adds
                        // an entry to nameRec without a duplicate check. For example, a matching
                        // record with wells "W1" and "W2" adds "W1-W2".
                        if (name == datName)
                        {
                            kRec++;
                            nameRec[kRec] = sName1 + "-" + sName2;

                            // The record is written back field for field in exactly the order it
                            // was read. This keeps fileAdd readable by the same loop, which mode 3
                            // relies on.
                            bwNewFile.Write(name);
                            bwNewFile.Write(sName1);
                            bwNewFile.Write(x1Well);
                            bwNewFile.Write(y1Well);
                            bwNewFile.Write(z1Well);
                            bwNewFile.Write(w1Well);
                            bwNewFile.Write(k1Layer);
                            if (k1Layer > 0)
                            {
                                for (int i = 1; i <= k1Layer; i++)
                                {
                                    bwNewFile.Write(n1Layer[i]);
                                    bwNewFile.Write(h1Layer[i]);
                                }
                            }
                            bwNewFile.Write(sName2);
                            bwNewFile.Write(x2Well);
                            bwNewFile.Write(y2Well);
                            bwNewFile.Write(z2Well);
                            bwNewFile.Write(w2Well);
                            bwNewFile.Write(k2Layer);
                            if (k2Layer > 0)
                            {
                                for (int i = 1; i <= k2Layer; i++)
                                {
                                    bwNewFile.Write(n2Layer[i]);
                                    bwNewFile.Write(h2Layer[i]);
                                }
                            }
                            bwNewFile.Write(kLineSide);
                            if (kLineSide > 0)
                            {
                                // Only the points from kSide1 to kSide2 of each segment are
                                // written, matching how they were read.
                                for (int m = 1; m <= kLineSide; m++)
                                {
                                    bwNewFile.Write(kSide1[m]);
                                    bwNewFile.Write(kSide2[m]);
                                    k = kSide1[m];
                                    kk = kSide2[m];
                                    for (int i = k; i <= kk; i++)
                                    {
                                        bwNewFile.Write(xSideLine[i]);
                                        bwNewFile.Write(ySideLine[i]);
                                    }
                                }
                            }
                            bwNewFile.Write(kPntProf);
                            if (kPntProf > 0)
                            {
                                for (int i = 1; i <= kPntProf; i++)
                                {
                                    bwNewFile.Write(xPntProf[i]);
                                    bwNewFile.Write(yPntProf[i]);
                                }
                            }
                            bwNewFile.Write(kPntSign);
                            if (kPntSign > 0)
                            {
                                for (int i = 1; i <= kPntSign; i++)
                                {
                                    bwNewFile.Write(nPntSign[i]);
                                    bwNewFile.Write(xPntSign[i]);
                                    bwNewFile.Write(yPntSign[i]);
                                }
                            }
                            bwNewFile.Write(kPntSide);
                            if (kPntSide > 0)
                            {
                                for (int i = 1; i <= kPntSide; i++)
                                {
                                    bwNewFile.Write(xPntSide[i]);
                                    bwNewFile.Write(yPntSide[i]);
                                }
                            }
                            bwNewFile.Write(kPointLine);
                            if (kPointLine > 0)
                            {
                                for (int i = 1; i <= kPointLine; i++)
                                {
                                    bwNewFile.Write(xPointLake[i]);
                                    bwNewFile.Write(yPointLake[i]);
                                }
                            }
                        }

                    }
                }
                catch (System.Exception)
                {
                    // End of the source file ends the copy here. Records already written stay in
                    // fileAdd because the writer is closed in finally.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // The output file is closed along with the source, which flushes the copied
                    // records to disk.
                    fsRead.Close();
                    brRead.Close();
                    fsNewFile.Close();
                    bwNewFile.Close();
                }
            }

            // Mode 3 reads fileAdd, the file written by mode 2, with no existence check, and looks
            // for the first record whose "sName1-sName2" key equals datName.
            if (iParam == 3)
            {
                FileStream fsRead = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader brRead = new BinaryReader(fsRead);
                try
                {
                    while ((name = brRead.ReadString()) != null)
                    {
                        sName1 = brRead.ReadString();
                        x1Well = brRead.ReadDouble();
                        y1Well = brRead.ReadDouble();
                        z1Well = brRead.ReadDouble();
                        w1Well = brRead.ReadDouble();
                        k1Layer = brRead.ReadInt32();
                        if (k1Layer > 0)
                        {
                            for (int i = 1; i <= k1Layer; i++)
                            {
                                n1Layer[i] = brRead.ReadInt32();
                                h1Layer[i] = brRead.ReadDouble();
                            }
                        }
                        sName2 = brRead.ReadString();
                        x2Well = brRead.ReadDouble();
                        y2Well = brRead.ReadDouble();
                        z2Well = brRead.ReadDouble();
                        w2Well = brRead.ReadDouble();
                        k2Layer = brRead.ReadInt32();
                        if (k2Layer > 0)
                        {
                            for (int i = 1; i <= k2Layer; i++)
                            {
                                n2Layer[i] = brRead.ReadInt32();
                                h2Layer[i] = brRead.ReadDouble();
                            }
                        }
                        kLineSide = brRead.ReadInt32();
                        if (kLineSide > 0)
                        {
                            for (int m = 1; m <= kLineSide; m++)
                            {
                                kSide1[m] = brRead.ReadInt32();
                                kSide2[m] = brRead.ReadInt32();
                                k = kSide1[m];
                                kk = kSide2[m];
                                for (int i = k; i <= kk; i++)
                                {
                                    xSideLine[i] = brRead.ReadDouble();
                                    ySideLine[i] = brRead.ReadDouble();
                                }
                            }
                        }
                        kPntProf = brRead.ReadInt32();
                        if (kPntProf > 0)
                        {
                            for (int i = 1; i <= kPntProf; i++)
                            {
                                xPntProf[i] = brRead.ReadDouble();
                                yPntProf[i] = brRead.ReadDouble();
                            }
                        }
                        kPntSign = brRead.ReadInt32();
                        if (kPntSign > 0)
                        {
                            for (int i = 1; i <= kPntSign; i++)
                            {
                                nPntSign[i] = brRead.ReadInt32();
                                xPntSign[i] = brRead.ReadDouble();
                                yPntSign[i] = brRead.ReadDouble();
                            }
                        }
                        kPntSide = brRead.ReadInt32();
                        if (kPntSide > 0)
                        {
                            for (int i = 1; i <= kPntSide; i++)
                            {
                                xPntSide[i] = brRead.ReadDouble();
                                yPntSide[i] = brRead.ReadDouble();
                            }
                        }
                        kPointLine = brRead.ReadInt32();
                        if (kPointLine > 0)
                        {
                            for (int i = 1; i <= kPointLine; i++)
                            {
                                xPointLake[i] = brRead.ReadDouble();
                                yPointLake[i] = brRead.ReadDouble();
                            }
                        }

                        // The key is built the same way mode 2 builds the entries of nameRec. For
                        // example, sName1 "W1" and sName2 "W2" give "W1-W2", so passing a nameRec
                        // entry as datName finds that record.
                        name1 = sName1 + "-" + sName2;
                        if (name1 == datName)
                        {
                            // Breaking right after the match leaves every ref output holding the
                            // matched record, and the normal path skips the reset in the catch.
                            break;
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Reaching the end of file means no record matched. The names and all counts
                    // are cleared so callers see an empty result, but the coordinate doubles keep
                    // the last record read.
                    Console.WriteLine("The Read operation failed as expected.");
                    sName1 = sName2 = "";
                    k1Layer = k2Layer = kLineSide = kPntProf = kPntSign = kPntSide = kPointLine = 0;
                }
                finally
                {
                    // Runs on both the found and the not-found path.
                    fsRead.Close();
                    brRead.Close();
                }

            }



        }

        /// <summary>
        /// Saves (iParam 1) or restores (iParam 2) one snapshot to fileName. The snapshot holds an
        /// input point, two well blocks without the fourth double, then profile pairs, side pairs,
        /// sign triples and the index-ranged segments, in that order. The order differs from the
        /// LoadNetSide record, so files of the two kinds are not interchangeable.
        /// </summary>
        public void KeepLoadProcess(int iParam, string fileName, ref double xInput, ref double yInput, ref string sName1,
                                      ref double x1Well, ref double y1Well, ref double z1Well, ref int k1Layer, int[] n1Layer, 
                                      double[] h1Layer, ref string sName2, ref double x2Well, ref double y2Well, ref double z2Well, 
                                      ref int k2Layer, int[] n2Layer, double[] h2Layer, ref int kPntProf, double[] xPntProf, double[] yPntProf,
                                      ref int kPntSide, double[] xPntSide, double[] yPntSide, ref int kPntSign, int[] nPntSign, 
                                      double[] xPntSign, double[] yPntSign, ref int kLineSide, int[] kSide1, int[] kSide2, 
                                      double[] xSideLine, double[] ySideLine)
        {
            int i1, j1;

            // Mode 1 writes the snapshot. Arrays are read from index 1 up to each count.
            if (iParam == 1)
            {
                // FileMode.CreateNew fails on an existing file, so the old snapshot is removed
                // first.
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                }
                // Create a new file.
                FileStream fsNewFile = new FileStream(fileName, FileMode.CreateNew);
                BinaryWriter bwNewFile = new BinaryWriter(fsNewFile);

                bwNewFile.Write(xInput);
                bwNewFile.Write(yInput);
                bwNewFile.Write(sName1);
                bwNewFile.Write(x1Well);
                bwNewFile.Write(y1Well);
                bwNewFile.Write(z1Well);
                bwNewFile.Write(k1Layer);
                // No positive-count guard is needed here, because the loop body does not run when
                // k1Layer is zero or negative.
                for (int i = 1; i <= k1Layer; i++)
                {
                    bwNewFile.Write(n1Layer[i]);
                    bwNewFile.Write(h1Layer[i]);
                }
                bwNewFile.Write(sName2);
                bwNewFile.Write(x2Well);
                bwNewFile.Write(y2Well);
                bwNewFile.Write(z2Well);
                bwNewFile.Write(k2Layer);
                for (int i = 1; i <= k2Layer; i++)
                {
                    bwNewFile.Write(n2Layer[i]);
                    bwNewFile.Write(h2Layer[i]);
                }
                
                // Side points are written before sign points here, the reverse of the LoadNetSide
                // record order.
                bwNewFile.Write(kPntProf);
                if (kPntProf > 0)
                {
                    for (int i = 1; i <= kPntProf; i++)
                    {
                        bwNewFile.Write(xPntProf[i]);
                        bwNewFile.Write(yPntProf[i]);
                    }
                }
                bwNewFile.Write(kPntSide);
                if (kPntSide > 0)
                {
                    for (int i = 1; i <= kPntSide; i++)
                    {
                        bwNewFile.Write(xPntSide[i]);
                        bwNewFile.Write(yPntSide[i]);
                    }
                }
                bwNewFile.Write(kPntSign);
                if (kPntSign > 0)
                {
                    for (int i = 1; i <= kPntSign; i++)
                    {
                        bwNewFile.Write(nPntSign[i]);
                        bwNewFile.Write(xPntSign[i]);
                        bwNewFile.Write(yPntSign[i]);
                    }
                }
                // Segments go last. Each one carries its own index range into xSideLine/ySideLine,
                // exactly as in LoadNetSide.
                bwNewFile.Write(kLineSide);
                for (int i = 1; i <= kLineSide; i++)
                {
                    bwNewFile.Write(kSide1[i]);
                    bwNewFile.Write(kSide2[i]);
                    i1 = kSide1[i];
                    j1 = kSide2[i];
                    for (int j = i1; j <= j1; j++)
                    {
                        bwNewFile.Write(xSideLine[j]);
                        bwNewFile.Write(ySideLine[j]);
                    }
                }

                // Closing the stream flushes everything written, so the snapshot is complete on
                // disk once this method returns.
                fsNewFile.Close();
                bwNewFile.Close();
            }

            // Mode 2 restores the snapshot in the exact order mode 1 wrote it.
            if (iParam == 2 )
            {
                // The input point, names, well coordinates and three of the counts are reset
                // before reading, so a missing file yields empty values. k1Layer, k2Layer and
                // kLineSide are not reset here, so they keep the caller's values if the file is
                // absent.
                xInput = 0;
                yInput = 0;
                sName1 = "";
                sName2 = "";
                x1Well = 0;
                y1Well = 0;
                z1Well = 0;
                x2Well = 0; 
                y2Well = 0; 
                z2Well = 0;
                kPntProf = 0;
                kPntSide = kPntSign = 0;
                                 
                // If the file does not exist, the reset values above are the whole result.
                if (System.IO.File.Exists(fileName))
                {
                    FileStream fsRead = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    BinaryReader brRead = new BinaryReader(fsRead);
                    try
                    {
                        // Any change to the field order here has to be matched in mode 1, or every
                        // later field will be misread.
                        xInput = brRead.ReadDouble();
                        yInput = brRead.ReadDouble();
                        sName1 = brRead.ReadString();
                        x1Well = brRead.ReadDouble(); 
                        y1Well = brRead.ReadDouble(); 
                        z1Well = brRead.ReadDouble();
                        k1Layer = brRead.ReadInt32();
                        for (int i = 1; i <= k1Layer; i++)
                        {
                            n1Layer[i] = brRead.ReadInt32();
                            h1Layer[i] = brRead.ReadDouble();
                        }
                        sName2 = brRead.ReadString();
                        x2Well = brRead.ReadDouble();
                        y2Well = brRead.ReadDouble();
                        z2Well = brRead.ReadDouble();
                        k2Layer = brRead.ReadInt32();
                        for (int i = 1; i <= k2Layer; i++)
                        {
                            n2Layer[i] = brRead.ReadInt32();
                            h2Layer[i] = brRead.ReadDouble();
                        }
                        kPntProf = brRead.ReadInt32();
                        if (kPntProf > 0)
                        {
                            for (int i = 1; i <= kPntProf; i++)
                            {
                                xPntProf[i] = brRead.ReadDouble();
                                yPntProf[i] = brRead.ReadDouble();
                            }
                        }
                        kPntSide = brRead.ReadInt32();
                        if (kPntSide > 0)
                        {
                            for (int i = 1; i <= kPntSide; i++)
                            {
                                xPntSide[i] = brRead.ReadDouble();
                                yPntSide[i] = brRead.ReadDouble();
                            }
                        }
                        kPntSign = brRead.ReadInt32();
                        if (kPntSign > 0)
                        {
                            for (int i = 1; i <= kPntSign; i++)
                            {
                                nPntSign[i] = brRead.ReadInt32();
                                xPntSign[i] = brRead.ReadDouble();
                                yPntSign[i] = brRead.ReadDouble();
                            }
                        }
                        // Each segment's points are read into the index range stored just before
                        // them. For example, kSide1 = 1 and kSide2 = 4 fill indexes 1 to 4.
                        kLineSide = brRead.ReadInt32();
                        for (int i = 1; i <= kLineSide; i++)
                        {
                            kSide1[i] = brRead.ReadInt32();
                            kSide2[i] = brRead.ReadInt32();
                            i1 = kSide1[i];
                            j1 = kSide2[i];
                            for (int j = i1; j <= j1; j++)
                            {
                                xSideLine[j] = brRead.ReadDouble();
                                ySideLine[j] = brRead.ReadDouble();
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // On a short or damaged file, all counts drop to zero so callers iterate
                        // over nothing. Scalars and array slots read before the failure keep their
                        // values.
                        Console.WriteLine("The Read operation failed.");
                        k1Layer = k2Layer = kLineSide = 0;
                        kPntProf = kPntSide = kPntSign = 0;
                    }
                    finally
                    {
                        // Runs whether or not the read succeeded, so the file is never left open
                        // by this method.
                        fsRead.Close();
                        brRead.Close();
                    }
                }

            
            }

        }

	}

}
