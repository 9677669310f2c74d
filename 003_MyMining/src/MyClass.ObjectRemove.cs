/*
 * Reads, rewrites and draws the binary files and shared arrays of this partial class. MergeLines
 * clips each line of one file against a boundary polygon, appends the lines of a second file
 * unchanged, numbers all their points in one run of shared arrays and saves the result.
 * ObjectRemove cuts the archive store down to the records before a given one by copying them
 * through the scratch file fileAdd; NewInscript rewrites some coordinates of a caller-named file
 * through that same scratch file. DrawPoint and LineDraw paint points and polylines onto a
 * Graphics surface through MiningGeometry.XYtoWIN. The file methods use class fields as working
 * storage, so each call overwrites what an earlier call left there.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace MyMining
{
    public partial class MyClass
    {

        /// <summary>
        /// Paints a 2 by 2 black square, covering pixels x - 1 and x in each direction, for each
        /// point from index 0 through kPnt inclusive, so the arrays need kPnt + 1 entries and a
        /// kPnt of 0 still draws one point.
        /// </summary>
        public void DrawPoint(PaintEventArgs e, int kPnt,
           double[] xPnt, double[] yPnt, double scaleToWin,
           double xBegX, double yBegY, int xBegWin, int yBegWin)
        {
            Graphics g = e.Graphics;
            int x = 0, y = 0;

            // A negative kPnt means there are no points; returning here also skips creating the
            // brush.
            if (kPnt < 0)
                return;

            // One brush serves every square and is released when the loop ends.
            using (SolidBrush sb = new SolidBrush(Color.Black))
            for (int i = 0; i <= kPnt; i++)
            {
                // XYtoWIN maps world coordinates to window pixels from the scale, the world origin
                // (xBegX, yBegY) and the window origin (xBegWin, yBegWin).
                MiningGeometry.XYtoWIN(xPnt[i], yPnt[i], scaleToWin, xBegX, yBegY,
                    xBegWin, yBegWin, out x, out y);
                // A mapped result of exactly (0, 0) is taken to mean the point has no window
                // position, and it is skipped.
                if (x == 0 && y == 0)
                    continue;
                g.FillRectangle(sb, (int)(x - 1), (int)(y - 1), 2, 2);
            }
        }

        /// <summary>
        /// Builds the merged line set in the class's line arrays and writes it to fMergeLine. Lines
        /// from finitLine are clipped against the polygon (kBordOper, xBordOper, yBordOper), and
        /// each piece that remains becomes a line of its own; lines from foperLine are appended as
        /// they are. Points go into nameLin, LineX, LineY and LineZ from index 1 with no gaps, and
        /// line n's point count goes into LinePointCounts[n], which the last pass turns into
        /// LineStart and LineEnd.
        /// </summary>
        public void MergeLines(int kBordOper, double[] xBordOper, double[] yBordOper)
        {
            string s = "";
            // Resetting kLine drops any lines already held in the shared arrays; they are rebuilt
            // from the two files.
            kLine = 0;

            // i is the running point index shared by both input files; it is raised before each
            // store, so the first point lands at index 1.
            int n1 = 0, n2 = 0, i = 0, j = 0, k1, k2, k, l, m, m1, m2, m3, k3;
            int mOut = 0, kSeg = 0;
            double s1, s2, r1, x1, y1, r2, x2, y2, r, x, y, z, dx, dy, d;
            FileStream fLine;
            BinaryReader reader;

            // A missing finitLine is not an error; the method then goes on with foperLine alone.
            if (System.IO.File.Exists(finitLine))
            {
                fLine = new FileStream(finitLine, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                reader = new BinaryReader(fLine);

                try
                {
                    // Input layout: a line count, then for each line two ints, five doubles, a
                    // start and an end index, and end - start + 1 points of name, x, y and z. Only
                    // the difference between the two indices is used here.
                    k1 = reader.ReadInt32();
                    for (k = 1; k <= k1; k++)
                    {
                        m1 = reader.ReadInt32();
                        m2 = reader.ReadInt32();
                        s1 = reader.ReadDouble();
                        s2 = reader.ReadDouble();
                        r1 = reader.ReadDouble();
                        x1 = reader.ReadDouble();
                        y1 = reader.ReadDouble();
                        n1 = reader.ReadInt32();
                        n2 = reader.ReadInt32();
                        // The source points are loaded 1-based into nameAdd, xAdd, yAdd and zAdd,
                        // with m ending as their count; for n1 = 5 and n2 = 9 that gives m = 5.
                        m = 0;
                        for (l = n1; l <= n2; l++)
                        {
                            s = reader.ReadString();
                            x = reader.ReadDouble();
                            y = reader.ReadDouble();
                            z = reader.ReadDouble();
                            m += 1;
                            nameAdd[m] = s;
                            xAdd[m] = x;
                            yAdd[m] = y;
                            zAdd[m] = z;
                        }
                        mOut = 0;
                        kSeg = 0;
                        // LineInOut clips the m-point line against the boundary polygon and
                        // reports kSeg pieces; piece l spans indices nWork1[l] through nWork2[l]
                        // of xWork2 and yWork2, which the loop below reads.
                        MiningGeometry.LineInOut(kBordOper, xBordOper, yBordOper, m, xAdd, yAdd,
                            out mOut, AdditionalCount2, nDop1, nDop2, xWork1, yWork1, out kSeg, nDop3, nWork1, nWork2,
                            xWork2, yWork2, nWork, xWork, yWork, LinePointX, LinePointY);
                        // A line with no piece inside the boundary adds nothing to the output.
                        if (kSeg <= 0)
                            continue;
                        // Points of all pieces go into the same run of arrays, and j counts the
                        // points of the current piece only.
                        for (l = 1; l <= kSeg; l++)
                        {
                            j = 0;
                            k2 = nWork1[l];
                            k3 = nWork2[l];
                            for (int kp = k2; kp <= k3; kp++)
                            {
                                j += 1;
                                i += 1;
                                // Each clipped point starts out named "v" with zero height and
                                // then takes the name and height of any source point within 0.003
                                // of it; when several are that close, the last one in source order
                                // wins.
                                nameLin[i] = "v";
                                LineX[i] = xWork2[kp];
                                LineY[i] = yWork2[kp];
                                LineZ[i] = 0.0;
                                for (int mm = 1; mm <= m; mm++)
                                {
                                    dx = xAdd[mm] - LineX[i];
                                    dy = yAdd[mm] - LineY[i];
                                    // The distance is measured in plan, x and y only, so height
                                    // plays no part in the match. Example: a clipped point 0.002
                                    // east of source point 4 takes point 4's name and z.
                                    d = Math.Sqrt(dx * dx + dy * dy);
                                    if (d < 0.003)
                                    {
                                        nameLin[i] = nameAdd[mm];
                                        LineZ[i] = zAdd[mm];
                                    }

                                }
                            }
                            // Every piece becomes a separate line carrying the source line's two
                            // ints and five doubles, with j points.
                            kLine += 1;
                            nLineCode[kLine] = m1;
                            nLongRad[kLine] = m2;
                            sWidLine[kLine] = s1;
                            dstLine[kLine] = s2;
                            rRadLine[kLine] = r1;
                            xRadLine[kLine] = x1;
                            yRadLine[kLine] = y1;
                            LinePointCounts[kLine] = j;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any read failure, including a file shorter than its counts say, ends reading
                    // of finitLine; pieces already finished stay in the arrays because kLine only
                    // grows after a piece's points are stored.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    reader.Close();
                    fLine.Close();
                }
            }
            // Lines in foperLine use the same record layout and are copied without clipping, names
            // and heights included.
            if (System.IO.File.Exists(foperLine))
            {
                fLine = new FileStream(foperLine, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                reader = new BinaryReader(fLine);
                // kDone holds the number of lines fully read; kLine is raised before a record's
                // points are read, so the catch below rolls it back and a record cut short by the
                // end of the file is dropped.
                int kDone = kLine;

                try
                {
                    k1 = reader.ReadInt32();
                    for (k = 1; k <= k1; k++)
                    {
                        m1 = reader.ReadInt32();
                        m2 = reader.ReadInt32();
                        s1 = reader.ReadDouble();
                        s2 = reader.ReadDouble();
                        r1 = reader.ReadDouble();
                        x1 = reader.ReadDouble();
                        y1 = reader.ReadDouble();
                        n1 = reader.ReadInt32();
                        n2 = reader.ReadInt32();
                        kLine += 1;
                        nLineCode[kLine] = m1;
                        nLongRad[kLine] = m2;
                        sWidLine[kLine] = s1;
                        dstLine[kLine] = s2;
                        rRadLine[kLine] = r1;
                        xRadLine[kLine] = x1;
                        yRadLine[kLine] = y1;
                        j = 0;

                        for (l = n1; l <= n2; l++)
                        {
                            j = j + 1;
                            s = reader.ReadString();
                            x = reader.ReadDouble();
                            y = reader.ReadDouble();
                            z = reader.ReadDouble();
                            i += 1;
                            nameLin[i] = s;
                            LineX[i] = x;
                            LineY[i] = y;
                            LineZ[i] = z;
                        }
                        LinePointCounts[kLine] = j;
                        kDone = kLine;
                    }
                }
                catch (Exception e)
                {
                    kLine = kDone;
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    reader.Close();
                    fLine.Close();
                }
            }
            // With no lines the method returns before touching fMergeLine, so a merge file from an
            // earlier call is left as it was.
            if (kLine == 0)
                return;

            // LineStart and LineEnd are rebuilt from the counts as consecutive 1-based ranges,
            // matching the order in which points were stored. Example: counts 3, 4 and 2 give
            // ranges 1-3, 4-7 and 8-9.
            LineStart[1] = 1;
            LineEnd[1] = LinePointCounts[1];
            if (kLine > 1)
            {
                for (int n = 2; n <= kLine; n++)
                {
                    LineStart[n] = LineEnd[n - 1] + 1;
                    LineEnd[n] = LineEnd[n - 1] + LinePointCounts[n];
                }
            }

            // The old file is deleted first because FileMode.CreateNew throws if the file already
            // exists.
            if (System.IO.File.Exists(fMergeLine))
                System.IO.File.Delete(fMergeLine);

            var fout = new FileStream(fMergeLine, System.IO.FileMode.CreateNew);
            var writer = new BinaryWriter(fout);
            // Output keeps the input record layout, with LineStart and LineEnd in the two index
            // slots, so each record still reads back as end - start + 1 points.
            writer.Write(kLine);
            for (int nn = 1; nn <= kLine; nn++)
            {
                writer.Write(nLineCode[nn]);
                writer.Write(nLongRad[nn]);
                writer.Write(sWidLine[nn]);
                writer.Write(dstLine[nn]);
                writer.Write(rRadLine[nn]);
                writer.Write(xRadLine[nn]);
                writer.Write(yRadLine[nn]);
                writer.Write(LineStart[nn]);
                writer.Write(LineEnd[nn]);
                n1 = LineStart[nn];
                n2 = LineEnd[nn];
                for (int nnn = n1; nnn <= n2; nnn++)
                {
                    writer.Write(nameLin[nnn]);
                    writer.Write(LineX[nnn]);
                    writer.Write(LineY[nnn]);
                    writer.Write(LineZ[nnn]);
                }
            }
            writer.Close();
            fout.Close();
        }

        /// <summary>
        /// Cuts the archive file fstoreMining down to its first kArchive - 1 records, dropping
        /// record kArchive and all after it. Those records are copied to fileAdd, fstoreMining is
        /// deleted and the records are copied back, with numLoad returning how many were kept. With
        /// kArchive of 1 or less, or no store file, fstoreMining ends up empty. Every record passes
        /// through the class fields, which are left holding the last record copied.
        /// </summary>
        public void ObjectRemove(int kArchive, out int numLoad)
        {
            numLoad = 0;
            // CreateNew below fails if fileAdd already exists, hence the delete.
            if (System.IO.File.Exists(fileAdd))
                System.IO.File.Delete(fileAdd);

            int k, n1, n2, n3, m;
            double d1, d2, d3, d4;
            var fout1 = new FileStream(fileAdd, System.IO.FileMode.CreateNew);
            var writer1 = new BinaryWriter(fout1);

            FileStream fin = null;
            BinaryReader reader = null;

            try
            {
            if (System.IO.File.Exists(fstoreMining))
            {
                fin = new FileStream(fstoreMining, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                reader = new BinaryReader(fin);

                // The loop stops before reading record kArchive, so that record and all later ones
                // never reach fileAdd. A read past the end of the store throws out of the method
                // after the finally block, before fstoreMining is rewritten.
                for (int l = 1; l < kArchive; l++)
                {
                    numLoad += 1;
                    // записать в файл fileAdd
                    sNameArch = reader.ReadString();
                    shagGrid = reader.ReadDouble();
                    RelativeScale = reader.ReadDouble();
                    sSech = reader.ReadDouble();
                    kBorder = reader.ReadInt32();
                    // Boundary points are stored 0-based, kBorder + 1 of them; a count of zero or
                    // less is followed by no coordinates at all.
                    if (kBorder > 0)
                    {
                        for (int i = 0; i <= kBorder; i++)
                        {
                            xBorder[i] = reader.ReadDouble();
                            yBorder[i] = reader.ReadDouble();
                        }
                    }
                    kBordOper = reader.ReadInt32();
                    if (kBordOper > 0)
                    {
                        for (int i = 0; i <= kBordOper; i++)
                        {
                            xBordOper[i] = reader.ReadDouble();
                            yBordOper[i] = reader.ReadDouble();
                        }
                    }
                    // The grid count is read before the header is written, but its points only
                    // afterwards, so the output keeps the byte order of the input.
                    kPntGrid = reader.ReadInt32();
                    writer1.Write(sNameArch);
                    writer1.Write(shagGrid);
                    writer1.Write(RelativeScale);
                    writer1.Write(sSech);
                    writer1.Write(kBorder);
                    if (kBorder > 0)
                    {
                        for (int i = 0; i <= kBorder; i++)
                        {
                            writer1.Write(xBorder[i]);
                            writer1.Write(yBorder[i]);
                        }
                    }
                    writer1.Write(kBordOper);
                    if (kBordOper > 0)
                    {
                        for (int i = 0; i <= kBordOper; i++)
                        {
                            writer1.Write(xBordOper[i]);
                            writer1.Write(yBordOper[i]);
                        }
                    }
                    writer1.Write(kPntGrid);
                    if (kPntGrid > 0)
                    {
                        // Grid and merge point lists run from index 0 to their count inclusive, so
                        // a count of n means n + 1 entries, each a name, three doubles and an int.
                        for (int i = 0; i <= kPntGrid; i++)
                        {
                            nameGrid[i] = reader.ReadString();
                            xPntGrid[i] = reader.ReadDouble();
                            yPntGrid[i] = reader.ReadDouble();
                            dzGrid[i] = reader.ReadDouble();
                            nGrid[i] = reader.ReadInt32();
                        }
                        for (int i = 0; i <= kPntGrid; i++)
                        {
                            writer1.Write(nameGrid[i]);
                            writer1.Write(xPntGrid[i]);
                            writer1.Write(yPntGrid[i]);
                            writer1.Write(dzGrid[i]);
                            writer1.Write(nGrid[i]);
                        }
                    }
                    // TIN lists run from index 1 to their count, so a count of n means exactly n
                    // x, y, z triples; the copy must keep this difference from the 0-based lists
                    // to stay in step with the file.
                    kTinGrid = reader.ReadInt32();
                    writer1.Write(kTinGrid);
                    if (kTinGrid > 0)
                    {
                        for (int i = 1; i <= kTinGrid; i++)
                        {
                            xTinGrid[i] = reader.ReadDouble();
                            yTinGrid[i] = reader.ReadDouble();
                            zTinGrid[i] = reader.ReadDouble();
                        }
                        for (int i = 1; i <= kTinGrid; i++)
                        {
                            writer1.Write(xTinGrid[i]);
                            writer1.Write(yTinGrid[i]);
                            writer1.Write(zTinGrid[i]);
                        }
                    }

                    kPntMerge = reader.ReadInt32();
                    writer1.Write(kPntMerge);
                    if (kPntMerge > 0)
                    {
                        for (int i = 0; i <= kPntMerge; i++)
                        {
                            nameMerge[i] = reader.ReadString();
                            xPntMerge[i] = reader.ReadDouble();
                            yPntMerge[i] = reader.ReadDouble();
                            zPntMerge[i] = reader.ReadDouble();
                            nMerge[i] = reader.ReadInt32();
                        }
                        for (int i = 0; i <= kPntMerge; i++)
                        {
                            writer1.Write(nameMerge[i]);
                            writer1.Write(xPntMerge[i]);
                            writer1.Write(yPntMerge[i]);
                            writer1.Write(zPntMerge[i]);
                            writer1.Write(nMerge[i]);
                        }
                    }
                    kTinMerge = reader.ReadInt32();
                    writer1.Write(kTinMerge);
                    if (kTinMerge > 0)
                    {
                        for (int i = 1; i <= kTinMerge; i++)
                        {
                            xTinMerge[i] = reader.ReadDouble();
                            yTinMerge[i] = reader.ReadDouble();
                            zTinMerge[i] = reader.ReadDouble();
                        }
                        for (int i = 1; i <= kTinMerge; i++)
                        {
                            writer1.Write(xTinMerge[i]);
                            writer1.Write(yTinMerge[i]);
                            writer1.Write(zTinMerge[i]);
                        }
                    }
                    // Each record's lines overwrite the shared line arrays, including LineStart
                    // and LineEnd; a line's point range comes from the start and end stored with
                    // it.
                    kLine = reader.ReadInt32();
                    writer1.Write(kLine);
                    if (kLine > 0)
                    {
                        for (int i = 1; i <= kLine; i++)
                        {
                            nLineCode[i] = reader.ReadInt32();
                            nLongRad[i] = reader.ReadInt32();
                            sWidLine[i] = reader.ReadDouble();
                            dstLine[i] = reader.ReadDouble();
                            rRadLine[i] = reader.ReadDouble();
                            xRadLine[i] = reader.ReadDouble();
                            yRadLine[i] = reader.ReadDouble();
                            LineStart[i] = reader.ReadInt32();
                            LineEnd[i] = reader.ReadInt32();
                            writer1.Write(nLineCode[i]);
                            writer1.Write(nLongRad[i]);
                            writer1.Write(sWidLine[i]);
                            writer1.Write(dstLine[i]);
                            writer1.Write(rRadLine[i]);
                            writer1.Write(xRadLine[i]);
                            writer1.Write(yRadLine[i]);
                            writer1.Write(LineStart[i]);
                            writer1.Write(LineEnd[i]);
                            n1 = LineStart[i];
                            n2 = LineEnd[i];
                            for (int j = n1; j <= n2; j++)
                            {
                                nameLin[j] = reader.ReadString();
                                LineX[j] = reader.ReadDouble();
                                LineY[j] = reader.ReadDouble();
                                LineZ[j] = reader.ReadDouble();
                            }
                            for (int j = n1; j <= n2; j++)
                            {
                                writer1.Write(nameLin[j]);
                                writer1.Write(LineX[j]);
                                writer1.Write(LineY[j]);
                                writer1.Write(LineZ[j]);
                            }
                        }
                    }
                    // Two blocks of the same shape follow: a double, a count m, and m entries each
                    // holding an n3 + 1 point list, four doubles, two ints and a k + 1 point list.
                    hSect = reader.ReadDouble();
                    m = reader.ReadInt32();
                    writer1.Write(hSect);
                    writer1.Write(m);
                    if (m > 0)
                    {
                        for (int l1 = 1; l1 <= m; l1++)
                        {
                            n3 = reader.ReadInt32();
                            for (int l2 = 0; l2 <= n3; l2++)
                            {
                                LinePointX[l2] = reader.ReadDouble();
                                LinePointY[l2] = reader.ReadDouble();
                            }
                            writer1.Write(n3);
                            for (int l2 = 0; l2 <= n3; l2++)
                            {
                                writer1.Write(LinePointX[l2]);
                                writer1.Write(LinePointY[l2]);
                            }

                            // The four doubles are read and written in the same d1, d3, d2, d4
                            // order, so their bytes pass through unchanged.
                            d1 = reader.ReadDouble();
                            d3 = reader.ReadDouble();
                            d2 = reader.ReadDouble();
                            d4 = reader.ReadDouble();
                            n1 = reader.ReadInt32();
                            n2 = reader.ReadInt32();

                            writer1.Write(d1);
                            writer1.Write(d3);
                            writer1.Write(d2);
                            writer1.Write(d4);
                            writer1.Write(n1);
                            writer1.Write(n2);

                            k = reader.ReadInt32();
                            for (int l2 = 0; l2 <= k; l2++)
                            {
                                xOut[l2] = reader.ReadDouble();
                                yOut[l2] = reader.ReadDouble();
                            }
                            writer1.Write(k);
                            for (int l2 = 0; l2 <= k; l2++)
                            {
                                writer1.Write(xOut[l2]);
                                writer1.Write(yOut[l2]);
                            }

                        }
                    }

                    hSect = reader.ReadDouble();
                    m = reader.ReadInt32();
                    writer1.Write(hSect);
                    writer1.Write(m);
                    if (m > 0)
                    {
                        for (int l1 = 1; l1 <= m; l1++)
                        {
                            n3 = reader.ReadInt32();
                            for (int l2 = 0; l2 <= n3; l2++)
                            {
                                LinePointX[l2] = reader.ReadDouble();
                                LinePointY[l2] = reader.ReadDouble();
                            }
                            writer1.Write(n3);
                            for (int l2 = 0; l2 <= n3; l2++)
                            {
                                writer1.Write(LinePointX[l2]);
                                writer1.Write(LinePointY[l2]);
                            }

                            d1 = reader.ReadDouble();
                            d3 = reader.ReadDouble();
                            d2 = reader.ReadDouble();
                            d4 = reader.ReadDouble();
                            n1 = reader.ReadInt32();
                            n2 = reader.ReadInt32();

                            writer1.Write(d1);
                            writer1.Write(d3);
                            writer1.Write(d2);
                            writer1.Write(d4);
                            writer1.Write(n1);
                            writer1.Write(n2);

                            k = reader.ReadInt32();
                            for (int l2 = 0; l2 <= k; l2++)
                            {
                                xOut[l2] = reader.ReadDouble();
                                yOut[l2] = reader.ReadDouble();
                            }

                            writer1.Write(k);
                            for (int l2 = 0; l2 <= k; l2++)
                            {
                                writer1.Write(xOut[l2]);
                                writer1.Write(yOut[l2]);
                            }
                        }
                    }
                }
                // Closing again in the finally block below has no further effect.
                reader.Close();
                fin.Close();
            }
            }
            finally
            {
                // The finally block closes both files even when a read fails, and the exception
                // then leaves the method with fstoreMining not yet rewritten.
                if (reader != null)
                    reader.Close();
                if (fin != null)
                    fin.Close();
                writer1.Close();
                fout1.Close();
            }

            // записать в fstoreMining
            if (System.IO.File.Exists(fstoreMining))
                System.IO.File.Delete(fstoreMining);
            // fstoreMining was deleted just above, so CreateNew can succeed; from here until the
            // copy ends the kept records exist only in fileAdd.
            var fout = new FileStream(fstoreMining, System.IO.FileMode.CreateNew);
            var writer = new BinaryWriter(fout);
            //записать как есть
            if (System.IO.File.Exists(fileAdd))
            {
                FileStream fin1 = new FileStream(fileAdd, System.IO.FileMode.Open,
                          System.IO.FileAccess.Read);
                BinaryReader reader1 = new BinaryReader(fin1);

                // Exactly numLoad records are copied back, the count taken from the first pass
                // rather than from the length of fileAdd.
                for (int ioo = 1; ioo <= numLoad; ioo++)
                {
                    sNameArch = reader1.ReadString();
                    shagGrid = reader1.ReadDouble();
                    RelativeScale = reader1.ReadDouble();
                    sSech = reader1.ReadDouble();
                    kBorder = reader1.ReadInt32();
                    if (kBorder > 0)
                    {
                        for (int i = 0; i <= kBorder; i++)
                        {
                            xBorder[i] = reader1.ReadDouble();
                            yBorder[i] = reader1.ReadDouble();
                        }
                    }
                    kBordOper = reader1.ReadInt32();
                    if (kBordOper > 0)
                    {
                        for (int i = 0; i <= kBordOper; i++)
                        {
                            xBordOper[i] = reader1.ReadDouble();
                            yBordOper[i] = reader1.ReadDouble();
                        }
                    }
                    kPntGrid = reader1.ReadInt32();
                    writer.Write(sNameArch);
                    writer.Write(shagGrid);
                    writer.Write(RelativeScale);
                    writer.Write(sSech);
                    writer.Write(kBorder);
                    if (kBorder > 0)
                    {
                        for (int i = 0; i <= kBorder; i++)
                        {
                            writer.Write(xBorder[i]);
                            writer.Write(yBorder[i]);
                        }
                    }
                    writer.Write(kBordOper);
                    if (kBordOper > 0)
                    {
                        for (int i = 0; i <= kBordOper; i++)
                        {
                            writer.Write(xBordOper[i]);
                            writer.Write(yBordOper[i]);
                        }
                    }
                    writer.Write(kPntGrid);
                    if (kPntGrid > 0)
                    {
                        for (int i = 0; i <= kPntGrid; i++)
                        {
                            nameGrid[i] = reader1.ReadString();
                            xPntGrid[i] = reader1.ReadDouble();
                            yPntGrid[i] = reader1.ReadDouble();
                            dzGrid[i] = reader1.ReadDouble();
                            nGrid[i] = reader1.ReadInt32();
                        }
                        for (int i = 0; i <= kPntGrid; i++)
                        {
                            writer.Write(nameGrid[i]);
                            writer.Write(xPntGrid[i]);
                            writer.Write(yPntGrid[i]);
                            writer.Write(dzGrid[i]);
                            writer.Write(nGrid[i]);
                        }
                    }
                    kTinGrid = reader1.ReadInt32();
                    writer.Write(kTinGrid);
                    if (kTinGrid > 0)
                    {
                        for (int i = 1; i <= kTinGrid; i++)
                        {
                            xTinGrid[i] = reader1.ReadDouble();
                            yTinGrid[i] = reader1.ReadDouble();
                            zTinGrid[i] = reader1.ReadDouble();
                        }
                        for (int i = 1; i <= kTinGrid; i++)
                        {
                            writer.Write(xTinGrid[i]);
                            writer.Write(yTinGrid[i]);
                            writer.Write(zTinGrid[i]);
                        }
                    }

                    kPntMerge = reader1.ReadInt32();
                    writer.Write(kPntMerge);
                    if (kPntMerge > 0)
                    {
                        for (int i = 0; i <= kPntMerge; i++)
                        {
                            nameMerge[i] = reader1.ReadString();
                            xPntMerge[i] = reader1.ReadDouble();
                            yPntMerge[i] = reader1.ReadDouble();
                            zPntMerge[i] = reader1.ReadDouble();
                            nMerge[i] = reader1.ReadInt32();
                        }
                        for (int i = 0; i <= kPntMerge; i++)
                        {
                            writer.Write(nameMerge[i]);
                            writer.Write(xPntMerge[i]);
                            writer.Write(yPntMerge[i]);
                            writer.Write(zPntMerge[i]);
                            writer.Write(nMerge[i]);
                        }
                    }
                    kTinMerge = reader1.ReadInt32();
                    writer.Write(kTinMerge);
                    if (kTinMerge > 0)
                    {
                        for (int i = 1; i <= kTinMerge; i++)
                        {
                            xTinMerge[i] = reader1.ReadDouble();
                            yTinMerge[i] = reader1.ReadDouble();
                            zTinMerge[i] = reader1.ReadDouble();
                        }
                        for (int i = 1; i <= kTinMerge; i++)
                        {
                            writer.Write(xTinMerge[i]);
                            writer.Write(yTinMerge[i]);
                            writer.Write(zTinMerge[i]);
                        }
                    }
                    kLine = reader1.ReadInt32();
                    writer.Write(kLine);
                    if (kLine > 0)
                    {
                        for (int i = 1; i <= kLine; i++)
                        {
                            nLineCode[i] = reader1.ReadInt32();
                            nLongRad[i] = reader1.ReadInt32();
                            sWidLine[i] = reader1.ReadDouble();
                            dstLine[i] = reader1.ReadDouble();
                            rRadLine[i] = reader1.ReadDouble();
                            xRadLine[i] = reader1.ReadDouble();
                            yRadLine[i] = reader1.ReadDouble();
                            LineStart[i] = reader1.ReadInt32();
                            LineEnd[i] = reader1.ReadInt32();
                            writer.Write(nLineCode[i]);
                            writer.Write(nLongRad[i]);
                            writer.Write(sWidLine[i]);
                            writer.Write(dstLine[i]);
                            writer.Write(rRadLine[i]);
                            writer.Write(xRadLine[i]);
                            writer.Write(yRadLine[i]);
                            writer.Write(LineStart[i]);
                            writer.Write(LineEnd[i]);
                            n1 = LineStart[i];
                            n2 = LineEnd[i];
                            for (int j = n1; j <= n2; j++)
                            {
                                nameLin[j] = reader1.ReadString();
                                LineX[j] = reader1.ReadDouble();
                                LineY[j] = reader1.ReadDouble();
                                LineZ[j] = reader1.ReadDouble();
                            }
                            for (int j = n1; j <= n2; j++)
                            {
                                writer.Write(nameLin[j]);
                                writer.Write(LineX[j]);
                                writer.Write(LineY[j]);
                                writer.Write(LineZ[j]);
                            }
                        }
                    }
                    hSect = reader1.ReadDouble();
                    m = reader1.ReadInt32();
                    writer.Write(hSect);
                    writer.Write(m);
                    // Unlike the first pass these loops have no m > 0 guard; a zero or negative m
                    // runs them zero times, with the same result.
                    for (int l1 = 1; l1 <= m; l1++)
                    {
                        n3 = reader1.ReadInt32();
                        for (int l2 = 0; l2 <= n3; l2++)
                        {
                            LinePointX[l2] = reader1.ReadDouble();
                            LinePointY[l2] = reader1.ReadDouble();
                        }
                        writer.Write(n3);
                        for (int l2 = 0; l2 <= n3; l2++)
                        {
                            writer.Write(LinePointX[l2]);
                            writer.Write(LinePointY[l2]);
                        }

                        d1 = reader1.ReadDouble();
                        d3 = reader1.ReadDouble();
                        d2 = reader1.ReadDouble();
                        d4 = reader1.ReadDouble();
                        n1 = reader1.ReadInt32();
                        n2 = reader1.ReadInt32();

                        writer.Write(d1);
                        writer.Write(d3);
                        writer.Write(d2);
                        writer.Write(d4);
                        writer.Write(n1);
                        writer.Write(n2);

                        k = reader1.ReadInt32();
                        for (int l2 = 0; l2 <= k; l2++)
                        {
                            xOut[l2] = reader1.ReadDouble();
                            yOut[l2] = reader1.ReadDouble();
                        }
                        writer.Write(k);
                        for (int l2 = 0; l2 <= k; l2++)
                        {
                            writer.Write(xOut[l2]);
                            writer.Write(yOut[l2]);
                        }
                    }

                    hSect = reader1.ReadDouble();
                    m = reader1.ReadInt32();
                    writer.Write(hSect);
                    writer.Write(m);
                    for (int l1 = 1; l1 <= m; l1++)
                    {
                        n3 = reader1.ReadInt32();
                        for (int l2 = 0; l2 <= n3; l2++)
                        {
                            LinePointX[l2] = reader1.ReadDouble();
                            LinePointY[l2] = reader1.ReadDouble();
                        }
                        writer.Write(n3);
                        for (int l2 = 0; l2 <= n3; l2++)
                        {
                            writer.Write(LinePointX[l2]);
                            writer.Write(LinePointY[l2]);
                        }

                        d1 = reader1.ReadDouble();
                        d3 = reader1.ReadDouble();
                        d2 = reader1.ReadDouble();
                        d4 = reader1.ReadDouble();
                        n1 = reader1.ReadInt32();
                        n2 = reader1.ReadInt32();

                        writer.Write(d1);
                        writer.Write(d3);
                        writer.Write(d2);
                        writer.Write(d4);
                        writer.Write(n1);
                        writer.Write(n2);

                        k = reader1.ReadInt32();
                        for (int l2 = 0; l2 <= k; l2++)
                        {
                            xOut[l2] = reader1.ReadDouble();
                            yOut[l2] = reader1.ReadDouble();
                        }

                        writer.Write(k);
                        for (int l2 = 0; l2 <= k; l2++)
                        {
                            writer.Write(xOut[l2]);
                            writer.Write(yOut[l2]);
                        }
                    }
                }
                reader1.Close();
                fin1.Close();
            }
            writer.Close();
            fout.Close();
         }

        /// <summary>
        /// Rewrites fileCont, replacing y1, x2 and y2 of each record whose x1 lies on a multiple of
        /// a step derived from the header value wx, and copying every other record unchanged. The
        /// result goes to fileAdd first and is then copied back over fileCont. xtd, ytd, xta and
        /// yta are caller-supplied buffers that must hold the longest point list in the file.
        /// </summary>
        public void NewInscript(string fileCont, double[] xtd, double[] ytd,
            double[] xta, double[] yta)
        {
            int k, i, j, k1;
            double wx = 0.0;

            k1 = 0;
            Cursor.Current = Cursors.WaitCursor;

            if (System.IO.File.Exists(fileCont))
            {
                FileStream fin = new FileStream(fileCont, System.IO.FileMode.Open,
                          System.IO.FileAccess.Read);
                BinaryReader reader = new BinaryReader(fin);
                FileStream fout = null;
                BinaryWriter writer = null;
                try
                {

                // The header, the double wx and the record count k1, is copied to fileAdd before
                // any record.
                wx = reader.ReadDouble();
                k1 = reader.ReadInt32();

                if (System.IO.File.Exists(fileAdd))
                    System.IO.File.Delete(fileAdd);
                fout = new FileStream(fileAdd, System.IO.FileMode.CreateNew);
                writer = new BinaryWriter(fout);
                writer.Write(wx);
                writer.Write(k1);
                // sh is the step x1 must be a multiple of, chosen by exact double comparison of
                // wx: 0.1 gives 1; 0.2, 1, 2, 10 and 20 give five times wx; 0.25, 0.5, 5 and 25
                // give four times wx. Any other wx leaves sh at 0 and no record is changed.
                double sh = 0.0;
                if (wx == 0.1)
                    sh = 10.0 * wx;
                if (wx == 0.2 || wx == 1.0 || wx == 2.0 || wx == 10.0 || wx == 20.0)
                    sh = 5.0 * wx;
                if (wx == 0.25 || wx == 0.5 || wx == 5.0 || wx == 25.0)
                    sh = 4.0 * wx;

                double dy, dx, yco, proc;
                int id1, id2;
                for (int ko = 1; ko <= k1; ko++)
                {
                    // Record layout: an n1 + 1 point list, four doubles, three ints and an n4 + 1
                    // point list, each point an x, y pair.
                    int n1 = reader.ReadInt32();
                    for (int l = 0; l <= n1; l++)
                    {
                        xtd[l] = reader.ReadDouble();
                        ytd[l] = reader.ReadDouble();
                    }
                    double x1 = reader.ReadDouble();
                    double y1 = reader.ReadDouble();
                    double x2 = reader.ReadDouble();
                    double y2 = reader.ReadDouble();
                    int n2 = reader.ReadInt32();
                    int n3 = reader.ReadInt32();
                    int n4 = reader.ReadInt32();
                    for (int l = 0; l <= n4; l++)
                    {
                        xta[l] = reader.ReadDouble();
                        yta[l] = reader.ReadDouble();
                    }
                    // id1 is x1 / sh rounded to the nearest integer; the 0.00001 pushes exact
                    // halves upward, which Convert.ToInt32 would otherwise round to the even
                    // integer. Example: sh = 5 and x1 = 15 give id1 = 3 and proc = 0, so the
                    // record is recomputed; x1 = 12 gives id1 = 2 and proc = 2, so it is not.
                    id1 = sh != 0.0 ? Convert.ToInt32((x1 / sh) + 0.00001) : 0;
                    proc = x1 - id1 * sh;
                    // When x1 is within 0.01 of a multiple of sh, CoordInscr works from the n4 + 1
                    // point list in xta and yta; its outputs replace y1, x2 and y2.
                    if (sh != 0.0 && Math.Abs(proc) < 0.01)
                    {
                        MiningGeometry.CoordInscr(n4, xta, yta, out dx, out yco, out y1,
                            out id1, out id2);
                        x2 = dx;
                        y2 = yco;
                    }
                    // The record is written in the layout it was read in, with only y1, x2 and y2
                    // possibly changed.
                    writer.Write(n1);
                    for (int l = 0; l <= n1; l++)
                    {
                        writer.Write(xtd[l]);
                        writer.Write(ytd[l]);
                    }
                    writer.Write(x1);
                    writer.Write(y1);
                    writer.Write(x2);
                    writer.Write(y2);
                    writer.Write(n2);
                    writer.Write(n3);
                    writer.Write(n4);
                    for (int l = 0; l <= n4; l++)
                    {
                        writer.Write(xta[l]);
                        writer.Write(yta[l]);
                    }
                }
                }
                finally
                {
                // reader and fin are always closed; writer and fout only once creating fileAdd was
                // reached.
                reader.Close();
                fin.Close();
                if (writer != null)
                    writer.Close();
                if (fout != null)
                    fout.Close();
                }
            }

            //  снова записать в fileCont
            if (System.IO.File.Exists(fileAdd))
            {
                // The copy back runs whenever fileAdd exists and replaces fileCont with its
                // contents.
                if (System.IO.File.Exists(fileCont))
                    System.IO.File.Delete(fileCont);
                var fout = new FileStream(fileCont, System.IO.FileMode.CreateNew);
                var writer = new BinaryWriter(fout);
                // wx and k1 still hold the values read from fileCont; reading them again from
                // fileAdd just moves the reader past its header.
                writer.Write(wx);
                writer.Write(k1);

                FileStream fin = new FileStream(fileAdd, System.IO.FileMode.Open,
                          System.IO.FileAccess.Read);
                BinaryReader reader = new BinaryReader(fin);

                wx = reader.ReadDouble();
                k1 = reader.ReadInt32();

                // Records are copied exactly as read; this pass changes nothing.
                for (int ko = 1; ko <= k1; ko++)
                {
                    int n1 = reader.ReadInt32();
                    for (int l = 0; l <= n1; l++)
                    {
                        xtd[l] = reader.ReadDouble();
                        ytd[l] = reader.ReadDouble();
                    }
                    double x1 = reader.ReadDouble();
                    double y1 = reader.ReadDouble();
                    double x2 = reader.ReadDouble();
                    double y2 = reader.ReadDouble();
                    int n2 = reader.ReadInt32();
                    int n3 = reader.ReadInt32();
                    int n4 = reader.ReadInt32();
                    for (int l = 0; l <= n4; l++)
                    {
                        xta[l] = reader.ReadDouble();
                        yta[l] = reader.ReadDouble();
                    }

                    writer.Write(n1);
                    for (int l = 0; l <= n1; l++)
                    {
                        writer.Write(xtd[l]);
                        writer.Write(ytd[l]);
                    }
                    writer.Write(x1);
                    writer.Write(y1);
                    writer.Write(x2);
                    writer.Write(y2);
                    writer.Write(n2);
                    writer.Write(n3);
                    writer.Write(n4);
                    for (int l = 0; l <= n4; l++)
                    {
                        writer.Write(xta[l]);
                        writer.Write(yta[l]);
                    }
                }
                reader.Close();
                fin.Close();
                writer.Close();
                fout.Close();
            }
        }
        /// <summary>
        /// Draws kLine polylines, line n joining consecutive points from index k1[n] through k2[n]
        /// of xLin and yLin, with lines numbered from 1. The kLine parameter hides the class field
        /// of the same name, so the count always comes from the caller. A line whose range holds a
        /// single point draws nothing.
        /// </summary>
        public void LineDraw(PaintEventArgs e, int kLine,
            int[] k1, int[] k2, double[] xLin, double[] yLin,
            double scaleWin, double xBeg, double yBeg, int xWin, int yWin, int iPar)
        {
            // вывод массива линий в графическое окно 
            Graphics g = e.Graphics;
            int k, i, j, wk1, wk2;
            int x0 = 0, y0 = 0, y1, x1, y2, x2;

            // The pen comes from the shared pnColor table and is changed in place, to width 1 here
            // and to a solid dash style below, so those settings stay on it for later users.
            Pen p = pnColor[iPar];
            p.Width = 1;
            if (kLine <= 0)
                return;
            for (int n = 1; n <= kLine; n++)
            {
                wk1 = k1[n];
                wk2 = k2[n];
                // Segment j joins point j - 1 to point j; both ends are mapped each time, so every
                // inner point is converted twice.
                for (j = (wk1 + 1); j <= wk2; j++)
                {
                    MiningGeometry.XYtoWIN(xLin[j - 1], yLin[j - 1], scaleWin, xBeg, yBeg,
                      xWin, yWin, out x0, out y0);
                    // As in DrawPoint, an end that maps to (0, 0) drops the whole segment, leaving
                    // a gap in the line.
                    if (x0 == 0 && y0 == 0)
                        continue;
                    MiningGeometry.XYtoWIN(xLin[j], yLin[j], scaleWin, xBeg, yBeg,
                      xWin, yWin, out x1, out y1);
                    if (x1 == 0 && y1 == 0)
                        continue;
                    Point p0 = new Point(x0, y0);
                    Point p1 = new Point(x1, y1);
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    g.DrawLine(p, p0, p1);
                }
            }
        }
    }
}
