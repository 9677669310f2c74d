/*
 * Saves and restores the working state of this partial class as binary files. Writers replace
 * their target file, building it with BinaryWriter from the class's shared arrays. The matching
 * loaders read the same field order back with BinaryReader, report a read failure on the console
 * and keep whatever was read before it. Records are mostly 1-based, and most line and polygon
 * records carry a first and last index into shared coordinate arrays rather than a vertex count.
 * CancPolyFin and CancLineFin join numbered per-action files into one file for their loaders,
 * PointsDesign imports a user-chosen text point file into fpointProj, and FilesRemove clears the
 * listed files.
 */
using System;
using System.IO;

namespace MyCadastre
{
    public partial class MyClass
    {
        /// <summary>
        /// Computes the extents of points 0 through kPntPlus, then rewrites filePnt. X and Y
        /// extents cover every point, but Z extents cover only points whose Z is nonzero, because
        /// zero is treated as no elevation; if no point has a nonzero Z, both Z extents become 0.
        /// The file holds kPntPlus, then xmin, ymin, zmin, xmax, ymax and zmax, then name, x, y, z,
        /// nCode1 and nCode2 for each point, and finally kPntInput.
        /// </summary>
        public void KeepPoint()
        {
            int i, n;

            // Counts points with a nonzero Z. The loop below tests it so that Z extents are
            // gathered only when at least one such point exists.
            int I_ = 0;

            // Seeding the minimums high and the maximums low lets the first point inside ±9999999
            // replace each of them. Example: a single point (5, 7, 0) gives xmin = xmax = 5 and
            // ymin = ymax = 7, and because I_ stays 0 the Z extents are reset to 0 below.
            xmin = +9999999.0;
            ymin = +9999999.0;
            xmax = -9999999.0;
            ymax = -9999999.0;
            zmin = +9999999.0;
            zmax = -9999999.0;

            // The bound is inclusive, so kPntPlus is the highest index and kPntPlus + 1 points are
            // scanned, starting at index 0.
            for (n = 0; n <= kPntPlus; n++)
            {
                if (PointZ[n] != 0)
                    I_++;
            }
            for (n = 0; n <= kPntPlus; n++)
            {
                if (PointX[n] < xmin) xmin = PointX[n];
                if (PointY[n] < ymin) ymin = PointY[n];

                // Zero Z values are skipped for both zmin and zmax. Example: Z values 0, 12.5 and
                // 10 give zmin 10 and zmax 12.5, not 0 and 12.5.
                if (I_ > 0 && PointZ[n] != 0)
                {
                    if (PointZ[n] < zmin)
                        zmin = PointZ[n];
                }

                if (PointX[n] > xmax) xmax = PointX[n];
                if (PointY[n] > ymax) ymax = PointY[n];

                if (I_ > 0 && PointZ[n] != 0)
                {
                    if (PointZ[n] > zmax)
                        zmax = PointZ[n];
                }

            }
            // Without this reset, the Z extents would keep their sentinel values when every Z is
            // zero.
            if (I_ == 0)
            {
                zmin = 0.0;
                zmax = 0.0;
            }

            // The delete is needed because FileMode.CreateNew throws an IOException when the file
            // already exists.
            if (File.Exists(filePnt))
                File.Delete(filePnt);

            FileStream fileStream = new FileStream(filePnt,
                                        FileMode.CreateNew);

            BinaryWriter w = new BinaryWriter(fileStream);

            // The header is the highest index, not a count, so a reader has to read kPntPlus + 1
            // point records.
            w.Write(kPntPlus);

            w.Write(xmin);
            w.Write(ymin);
            w.Write(zmin);
            w.Write(xmax);
            w.Write(ymax);
            w.Write(zmax);

            for (i = 0; i <= kPntPlus; i++)
            {
                w.Write(namePnt[i]);

                w.Write(PointX[i]);
                w.Write(PointY[i]);
                w.Write(PointZ[i]);

                w.Write(nCode1[i]);
                w.Write(nCode2[i]);
            }
            // kPntInput comes after the last point record, so a reader reaches it only after
            // consuming all of them.
            w.Write(kPntInput);

            w.Close();

            fileStream.Close();
        } 
        /// <summary>
        /// Loads the merged cancelled-polygon records that CancPolyFin writes: an int count, then a
        /// length-prefixed string and four doubles per record, stored in slots 1 through
        /// kPolyCancel. The count is zeroed first, so a missing file leaves no records. If the file
        /// is shorter than its header says, the failure goes to the console and kPolyCancel still
        /// holds the header value, so slots past the last complete record keep their previous
        /// contents.
        /// </summary>
        public void CancPolyFinLoad()
        {
                int i;
            kPolyCancel = 0;
            if (File.Exists(fCancPoly))
            {
                FileStream fileStream = new FileStream(fCancPoly,
                                            FileMode.Open, FileAccess.Read);

                BinaryReader reader = new BinaryReader(fileStream);

                // The try covers every read, so a truncated or malformed file ends loading with a
                // console message instead of an exception. The finally block closes the reader and
                // the stream either way.
                try
                {
                    kPolyCancel = reader.ReadInt32();

                    if (kPolyCancel > 0)
                    {
                        for (i = 1; i <= kPolyCancel; i++)
                        {
                            nameCanc[i] = reader.ReadString();
                            xLabCanc[i] = reader.ReadDouble();
                            yLabCanc[i] = reader.ReadDouble();
                            aCalcCanc[i] = reader.ReadDouble();
                            aLegCanc[i] = reader.ReadDouble();
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");

                }
                finally
                {
                    reader.Close();
                    fileStream.Close();
                }
            }
        }
        /// <summary>
        /// Concatenates the records of files fpolyCancel + ".1" through fpolyCancel + "." + nAction
        /// into the 1-based scratch arrays nameDop, xDop, yDop, xOut and yOut. It then rewrites
        /// fCancPoly in the same layout with the combined count, and skips missing numbered files.
        /// Example: nAction = 3, with ".1" holding 2 records, ".2" absent and ".3" holding 1, gives
        /// k2 = 3 and a fCancPoly of 3 records. kPolyCancel ends as 1, the count of the last file
        /// read, not the total.
        /// </summary>
        public void CancPolyFin(int nAction)
        {
            int kDop, nAct, k2;
            string fDop;
            nAct = nAction;
            fDop = "";
            k2 = 0;
            kPolyCancel = 0;
            if (nAct > 0)
            {
                for (kDop = 1; kDop <= nAct; kDop++)
                {
                    fDop = fpolyCancel;
                    // Builds the numbered name, for example fpolyCancel + ".2" when kDop is 2.
                    fDop = fDop + "." + String.Format("{0}", kDop);
                    if (File.Exists(fDop))
                    {
                        FileStream fileStream = new FileStream(fDop,
                                               FileMode.Open, FileAccess.Read);

                        BinaryReader reader = new BinaryReader(fileStream);

                        try
                        {
                            // Each file's records go into the *Canc arrays starting at slot 1,
                            // overwriting the previous file's, so only the Dop copies made below
                            // accumulate.
                            kPolyCancel = reader.ReadInt32();
                            if (kPolyCancel > 0)
                            {
                                for (int i = 1; i <= kPolyCancel; i++)
                                {
                                    nameCanc[i] = reader.ReadString();
                                    xLabCanc[i] = reader.ReadDouble();
                                    yLabCanc[i] = reader.ReadDouble();
                                    aCalcCanc[i] = reader.ReadDouble();
                                    aLegCanc[i] = reader.ReadDouble();
                                    // k2 is never reset between files, so the Dop arrays become a
                                    // running concatenation across all numbered files.
                                    k2++;
                                    nameDop[k2] = nameCanc[i];
                                    xDop[k2] = xLabCanc[i];
                                    yDop[k2] = yLabCanc[i];
                                    xOut[k2] = aCalcCanc[i];
                                    yOut[k2] = aLegCanc[i];
                                }
                            }
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("The Read operation failed as expected.");

                        }
                        finally
                        {
                            reader.Close();
                            fileStream.Close();
                        }
                    }
                }
            }
            // When no record was gathered, fCancPoly is not touched, and a file left from an
            // earlier run stays as it was.
            if (k2 > 0)
            {
                if (File.Exists(fCancPoly))
                    File.Delete(fCancPoly);

                FileStream fileStream1 = new FileStream(fCancPoly,
                                            FileMode.CreateNew);

                BinaryWriter w = new BinaryWriter(fileStream1);

                w.Write(k2);

                for (kDop = 1; kDop <= k2; kDop++)
                {
                    w.Write(nameDop[kDop]);
                    w.Write(xDop[kDop]);
                    w.Write(yDop[kDop]);
                    w.Write(xOut[kDop]);
                    w.Write(yOut[kDop]);
                }
                w.Close();
                fileStream1.Close();
            }
        }
        /// <summary>
        /// Reads fCancLine into the cancelled-line arrays: an int count, then per line its first
        /// and last vertex index, a double radius, and last - first + 1 coordinate pairs. The
        /// indices read from the file decide where the coordinates land in xLinCanc and yLinCanc,
        /// so the file must hold ranges that fit those arrays. CancLineFin writes ranges that start
        /// at 1 and run on without gaps.
        /// </summary>
        public void CancLineFinLoad()
        {
            int k1, k2, i;
            k1 = 0;
            k2 = 0;
            kLineCancel = 0;

            if (File.Exists(fCancLine))
            {
                FileStream fileStream = new FileStream(fCancLine,
                                            FileMode.Open, FileAccess.Read);

                BinaryReader reader = new BinaryReader(fileStream);

                try
                {
                    kLineCancel = reader.ReadInt32();

                    if (kLineCancel > 0)
                    {
                        for (i = 1; i <= kLineCancel; i++)
                        {
                            kLinCanc1[i] = reader.ReadInt32();
                            kLinCanc2[i] = reader.ReadInt32();
                            RadCanc[i] = reader.ReadDouble();
                            k1 = kLinCanc1[i];
                            k2 = kLinCanc2[i];
                            // When the last index is below the first, no coordinates are read for
                            // that line, and the next line's header follows directly.
                            for (int j = k1; j <= k2; j++)
                            {
                                xLinCanc[j] = reader.ReadDouble();
                                yLinCanc[j] = reader.ReadDouble();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");

                }
                finally
                {
                    reader.Close();
                    fileStream.Close();
                }
            }
        }
        /// <summary>
        /// Merges files flineCancel + ".1" through flineCancel + "." + nAction and rewrites
        /// fCancLine. Every vertex read is appended to xDop and yDop at k2, while k1 counts lines
        /// and keeps each line's radius in zDop and its vertex count in nDop3. The ranges read from
        /// the source files are not written out; new ranges into the merged arrays are built from
        /// the counts. Missing numbered files are skipped, and nothing is written when no line was
        /// read.
        /// </summary>
        public void CancLineFin(int nAction)
        {
            int kDop, nAct, k1, k2, i, j, j1, j2, j2_;
            string fDop;

            nAct = nAction;
            fDop = "";

            j1 = 0;
            j2 = 0;
            j2_ = 0;

            k1 = 0;
            k2 = 0;
            kLineCancel = 0;

            if (nAct > 0)
            {
                for (kDop = 1; kDop <= nAct; kDop++)
                {
                    fDop = flineCancel;
                    fDop = fDop + "." + String.Format("{0}", kDop);

                    if (File.Exists(fDop))
                    {
                        FileStream fileStream = new FileStream(fDop,
                                                FileMode.Open, FileAccess.Read);

                        BinaryReader reader = new BinaryReader(fileStream);
                        try
                        {
                            // Each file overwrites kLineCancel, so after the loop it holds only
                            // the last file's line count.
                            kLineCancel = reader.ReadInt32();

                            if (kLineCancel > 0)
                            {
                                for (i = 1; i <= kLineCancel; i++)
                                {
                                    kLinCanc1[i] = reader.ReadInt32();
                                    kLinCanc2[i] = reader.ReadInt32();
                                    RadCanc[i] = reader.ReadDouble();
                                    j1 = kLinCanc1[i];
                                    j2 = kLinCanc2[i];
                                    // j2_ restarts at 0 for each line, so nDop3 gets that line's
                                    // own vertex count, including 0 for a line whose last index is
                                    // below its first.
                                    j2_ = 0;
                                    for (j = j1; j <= j2; j++)
                                    {
                                        xLinCanc[j] = reader.ReadDouble();
                                        yLinCanc[j] = reader.ReadDouble();
                                        j2_++;
                                        // k2 runs across all lines and files, so the merged
                                        // vertices sit at xDop[1..k2] in reading order.
                                        k2++;
                                        xDop[k2] = xLinCanc[j];
                                        yDop[k2] = yLinCanc[j];
                                    }
                                    k1++;
                                    zDop[k1] = RadCanc[i];
                                    nDop3[k1] = j2_;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("The Read operation failed as expected.");

                        }
                        finally
                        {
                            reader.Close();
                            fileStream.Close();
                        }
                    }
                }
            }
            // With no lines read, fCancLine is left as it was.
            if (k1 == 0) return;
            // Ranges are rebuilt from the counts so that each line covers the next block of merged
            // vertices. Example: counts 3, 2 and 4 give ranges [1,3], [4,5] and [6,9], which match
            // where the vertices were appended.
            nDop1[1] = 1;
            nDop2[1] = nDop3[1];
            if (k1 > 1)
            {
                for (int k = 2; k <= k1; k++)
                {
                    nDop1[k] = nDop2[k - 1] + 1;
                    nDop2[k] = nDop2[k - 1] + nDop3[k];
                }
            }
            if (File.Exists(fCancLine))
                File.Delete(fCancLine);
            FileStream fileStream1 = new FileStream(fCancLine,
                                        FileMode.CreateNew);

            BinaryWriter w = new BinaryWriter(fileStream1);

            // The written layout is what CancLineFinLoad reads: the count, then per line the first
            // index, last index and radius, followed by the pairs in that range.
            w.Write(k1);
            for (kDop = 1; kDop <= k1; kDop++)
            {
                w.Write(nDop1[kDop]);
                w.Write(nDop2[kDop]);
                w.Write(zDop[kDop]);
                j1 = nDop1[kDop];
                j2 = nDop2[kDop];
                for (int k = j1; k <= j2; k++)
                {
                    w.Write(xDop[k]);
                    w.Write(yDop[k]);
                }
            }
            w.Close();
            fileStream1.Close();
        }
        public void KeepLine()
        {
            int k1, k2;

            k1 = 0;
            k2 = 0;

            if (File.Exists(fileLine))
                File.Delete(fileLine);

            FileStream fileStream = new FileStream(fileLine,
                                        FileMode.CreateNew);

            BinaryWriter w = new BinaryWriter(fileStream);

            w.Write(kLineInput);

            for (int i = 1; i <= kLineInput; i++)
            {
                w.Write(nLineCode[i]);
                w.Write(nLongRad[i]);
                w.Write(sWidLine[i]);
                w.Write(dstLine[i]);
                w.Write(rRadLine[i]);
                w.Write(xRadLine[i]);
                w.Write(yRadLine[i]);

                w.Write(Index1[i]);
                w.Write(Index2[i]);
                k1 = Index1[i];
                k2 = Index2[i];
                // A line whose Index2 is below Index1 contributes no coordinate pairs.
                for (int j = k1; j <= k2; j++)
                {
                    w.Write(LineX[j]);
                    w.Write(LineY[j]);
                }
            }
            w.Close();

            fileStream.Close();
        } 
        /// <summary>
        /// Deletes each listed file that exists, including the merged cancel files, fsourcePoly and
        /// fpointProj. filePnt is not in the list, so the point file written by KeepPoint survives
        /// this call.
        /// </summary>
        public void FilesRemove()
        {
            if (File.Exists(fileLine))
                File.Delete(fileLine);
            if (File.Exists(flineTopo))
                File.Delete(flineTopo);
            if (File.Exists(filePoly))
                File.Delete(filePoly);

            if (File.Exists(factLine))
                File.Delete(factLine);
            if (File.Exists(factNode))
                File.Delete(factNode);
            if (File.Exists(factPoly))
                File.Delete(factPoly);
            if (File.Exists(fileAction))
                File.Delete(fileAction);

            if (File.Exists(fileDangle))
                File.Delete(fileDangle);
            if (File.Exists(fileExter))
                File.Delete(fileExter);
            if (File.Exists(fileNode))
                File.Delete(fileNode);
            if (File.Exists(fileProcess))
                File.Delete(fileProcess);
            if (File.Exists(fileToler))
                File.Delete(fileToler);
            if (File.Exists(fnodeParc))
                File.Delete(fnodeParc);
            if (File.Exists(fpolyParc))
                File.Delete(fpolyParc);
            if (File.Exists(ftopoParc))
                File.Delete(ftopoParc);
            if (File.Exists(flineFinal))
                File.Delete(flineFinal);
            if (File.Exists(fpolyFinal))
                File.Delete(fpolyFinal);
            if (File.Exists(fpointFinal))
                File.Delete(fpointFinal);
            if (File.Exists(fileContour))
                File.Delete(fileContour);
            if (File.Exists(faddPoly))
                File.Delete(faddPoly);
            if (File.Exists(ftmpPoly))
                File.Delete(ftmpPoly);
            if (File.Exists(fpointInscr))
                File.Delete(fpointInscr);
            if (File.Exists(fInscrFin))
                File.Delete(fInscrFin);
            if (File.Exists(fblockPoly))
                File.Delete(fblockPoly);
            if (File.Exists(fpolyInter))
                File.Delete(fpolyInter);
            if (File.Exists(fileInterval))
                File.Delete(fileInterval);
            if (File.Exists(fileItems))
                File.Delete(fileItems);
            if (File.Exists(fAddInscr))
                File.Delete(fAddInscr);
            if (File.Exists(fileContour))
                File.Delete(fileContour);
            if (File.Exists(fileZminzmax))
                File.Delete(fileZminzmax);
            if (File.Exists(fileTrian))
                File.Delete(fileTrian);
            if (File.Exists(fileSplit))
                File.Delete(fileSplit);

            if (File.Exists(fpointInscr))
                File.Delete(fpointInscr);
            if (File.Exists(fInscrFin))
                File.Delete(fInscrFin);

            if (File.Exists(fpointProj))
                File.Delete(fpointProj);
            if (File.Exists(fnodeProj))
                File.Delete(fnodeProj);
            if (File.Exists(fpolyProj))
                File.Delete(fpolyProj);
            if (File.Exists(flineProj))
                File.Delete(flineProj);
            if (File.Exists(ftopoProj))
                File.Delete(ftopoProj);
            if (File.Exists(flistAction))
                File.Delete(flistAction);

            if (File.Exists(fsourcePoly))
                File.Delete(fsourcePoly);
            if (File.Exists(fCancLine))
                File.Delete(fCancLine);
            if (File.Exists(fCancPoly))
                File.Delete(fCancPoly);
            if (File.Exists(fileBorder))
                File.Delete(fileBorder);
        }
        /// <summary>
        /// Reads fileDangle: an int count, then per item a double into zParc, a first and last
        /// index into IndexInside1 and IndexInside2, and that range's coordinate pairs into
        /// IntersectX and IntersectY. A count of zero or less reads nothing more. kDangle is zeroed
        /// first, so a missing file leaves no items.
        /// </summary>
        public void DangleLoad()
        {
            int k1, k2;
            k1 = 0;
            k2 = 0;

            kDangle = 0;

            if (File.Exists(fileDangle))
            {
                FileStream fileStream = new FileStream(fileDangle,
                                            FileMode.Open, FileAccess.Read);

                BinaryReader reader = new BinaryReader(fileStream);

                try
                {
                    kDangle = reader.ReadInt32();
                    for (int i = 1; i <= kDangle; i++)
                    {
                        zParc[i] = reader.ReadDouble();
                        IndexInside1[i] = reader.ReadInt32();
                        IndexInside2[i] = reader.ReadInt32();
                        k1 = IndexInside1[i];
                        k2 = IndexInside2[i];
                        for (int j = k1; j <= k2; j++)
                        {
                            IntersectX[j] = reader.ReadDouble();
                            IntersectY[j] = reader.ReadDouble();
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");

                }
                finally
                {
                    reader.Close();
                    fileStream.Close();
                }
            }
        }
        public void KeepLineTopo()
        {
            if (kLineTopo == 0)
                return;
            if (File.Exists(flineTopo))
                File.Delete(flineTopo);
            FileStream fileStream = new FileStream(flineTopo,
                                        FileMode.CreateNew);

            BinaryWriter w = new BinaryWriter(fileStream);

            int k = 0;

            w.Write(kLineTopo);

            for (int i = 1; i <= kLineTopo; i++)
            {
                w.Write(radLine[i]);
                w.Write(LineKey1[i]);
                w.Write(LineKey2[i]);
                int j1 = LineKey1[i];
                int j2 = LineKey2[i];
                // Each line's vertices are copied into xDop and yDop from slot 1, overwriting
                // whatever those shared arrays held, such as data left by CancPolyFin or
                // CancLineFin. Example: LineKey1 = 5 and LineKey2 = 8 copy xLine[5..8] to
                // xDop[1..4] and write k = 4.
                k = 0;
                for (int j = j1; j <= j2; j++)
                {
                    k++;
                    xDop[k] = xLine[j];
                    yDop[k] = yLine[j];
                }
                w.Write(k);
                for (int j = 1; j <= k; j++)
                {
                    w.Write(xDop[j]);
                    w.Write(yDop[j]);
                }
            }
            w.Close();

            fileStream.Close();
        }
        /// <summary>
        /// Stores two values, sArea then arExter, which ExterLoad reads back as doubles in that
        /// order.
        /// </summary>
        public void KeepExter()
        {
            if (File.Exists(fileExter))
                File.Delete(fileExter);

            FileStream fileStream = new FileStream(fileExter,
                                        FileMode.CreateNew);

            BinaryWriter w = new BinaryWriter(fileStream);

            w.Write(sArea);
            w.Write(arExter);

            w.Close();
            fileStream.Close();
        } 
        /// <summary>
        /// Writes filePoly for polygons 1 through kPoly, and returns without touching the file when
        /// there are none. Each polygon holds its name, label point, two area values and symbol.
        /// Then come its outer ring range with the PolyPointX and PolyPointY pairs in it, and
        /// kPolyInside[i] inner rings, each with an sInter value, a NodeKey1 and NodeKey2 range and
        /// the xInter and yInter pairs in it.
        /// </summary>
        public void KeepPoly()
        {
            // kRing is the running number of inner rings already written. Inner rings are stored
            // back to back in the sInter and NodeKey arrays in polygon order, so polygon i's rings
            // are the next kPolyInside[i] slots. Example: ring counts 2, 0 and 1 give rings 1 and
            // 2 to polygon 1 and ring 3 to polygon 3.
            int k1, k2, kRing = 0;
            if (kPoly < 1)
                return;
            if (File.Exists(filePoly))
                File.Delete(filePoly);
            FileStream fileStream = new FileStream(filePoly,
                                        FileMode.CreateNew);

            BinaryWriter w = new BinaryWriter(fileStream);

            w.Write(kPoly);

            for (int i = 1; i <= kPoly; i++)
            {
                w.Write(namePoly[i]);

                w.Write(LabelX[i]);
                w.Write(LabelY[i]);

                w.Write(areaPol[i]);
                w.Write(areaLeg[i]);

                w.Write(nSymbPoly[i]);

                w.Write(kPol1[i]);
                w.Write(kPol2[i]);
                k1 = kPol1[i];
                k2 = kPol2[i];
                for (int j = k1; j <= k2; j++)
                {
                    w.Write(PolyPointX[j]);
                    w.Write(PolyPointY[j]);
                }

                w.Write(kPolyInside[i]);
                if (kPolyInside[i] > 0)
                {
                    for (int j = kRing + 1; j <= kRing + kPolyInside[i]; j++)
                    {
                        w.Write(sInter[j]);
                        w.Write(NodeKey1[j]);
                        w.Write(NodeKey2[j]);
                        k1 = NodeKey1[j];
                        k2 = NodeKey2[j];
                        for (int k = k1; k <= k2; k++)
                        {
                            w.Write(xInter[k]);
                            w.Write(yInter[k]);
                        }

                    }
                    kRing = kRing + kPolyInside[i];
                }
            }
            w.Close();

            fileStream.Close();
        } 
        /// <summary>
        /// Reads fsourcePoly when iParam is 1 and writes it when iParam is 2, with the same layout
        /// both ways. The layout is a count, then per polygon its name, label x and y, two areas,
        /// first and last vertex index, and the xSource and ySource pairs in that range. Any other
        /// iParam does nothing.
        /// </summary>
        public void LoadKeepSource(int iParam)
        {
            int j1, j2;
            if (iParam == 1)
            {
                // Zeroed before the existence check, so a missing file leaves no source polygons.
                kPolySource = 0;
                if (File.Exists(fsourcePoly))
                {
                    FileStream fileStream = new FileStream(fsourcePoly,
                                                FileMode.Open, FileAccess.Read);

                    BinaryReader reader = new BinaryReader(fileStream);

                    try
                    {
                        kPolySource = reader.ReadInt32();
                        for (int i = 1; i <= kPolySource; i++)
                        {
                            nameSource[i] = reader.ReadString();
                            xLabSource[i] = reader.ReadDouble();
                            yLabSource[i] = reader.ReadDouble();
                            arCalcSource[i] = reader.ReadDouble();
                            arLegSource[i] = reader.ReadDouble();
                            k1Source[i] = reader.ReadInt32();
                            k2Source[i] = reader.ReadInt32();
                            j1 = k1Source[i];
                            j2 = k2Source[i];
                            for (int j = j1; j <= j2; j++)
                            {
                                xSource[j] = reader.ReadDouble();
                                ySource[j] = reader.ReadDouble();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("The Read operation failed as expected.");

                    }
                    finally
                    {
                        reader.Close();
                        fileStream.Close();
                    }
                }
            }
            if (iParam == 2)
            {
                // With no source polygons, the existing fsourcePoly is kept rather than emptied.
                if (kPolySource < 1)
                    return;
                if (File.Exists(fsourcePoly))
                    File.Delete(fsourcePoly);

                FileStream fileStream = new FileStream(fsourcePoly,
                                            FileMode.CreateNew);

                BinaryWriter w = new BinaryWriter(fileStream);

                w.Write(kPolySource);
                for (int i = 1; i <= kPolySource; i++)
                {
                    w.Write(nameSource[i]);

                    w.Write(xLabSource[i]);
                    w.Write(yLabSource[i]);

                    w.Write(arCalcSource[i]);
                    w.Write(arLegSource[i]);

                    w.Write(k1Source[i]);
                    w.Write(k2Source[i]);
                    j1 = k1Source[i];
                    j2 = k2Source[i];
                    for (int j = j1; j <= j2; j++)
                    {
                        w.Write(xSource[j]);
                        w.Write(ySource[j]);
                    }
                }
                w.Close();
                fileStream.Close();
            }
        }
        /// <summary>
        /// Restores sArea and arExter from fileExter. Unlike the other loaders, it resets nothing
        /// first, so both keep their current values when the file is missing. A file with fewer
        /// than two doubles leaves the unread value unchanged.
        /// </summary>
        public void ExterLoad()
        {
            if (File.Exists(fileExter))
            {
                FileStream fileStream = new FileStream(fileExter,
                                            FileMode.Open, FileAccess.Read);

                BinaryReader reader = new BinaryReader(fileStream);

                try
                {
                    sArea = reader.ReadDouble();
                    arExter = reader.ReadDouble();
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");

                }
                finally
                {
                    reader.Close();
                    fileStream.Close();
                }
            }
        }
        /// <summary>
        /// Always writes fileNode. When kNodeTopo is 0 or less the file holds just that count;
        /// otherwise the count is followed by name, x and y for nodes 1 through kNodeTopo.
        /// </summary>
        public void KeepNode()
        {
            if (File.Exists(fileNode))
                File.Delete(fileNode);

            FileStream fileStream = new FileStream(fileNode,
                                        FileMode.CreateNew);

            BinaryWriter w = new BinaryWriter(fileStream);

            w.Write(kNodeTopo);
            if (kNodeTopo > 0)
            {
                for (int i = 1; i <= kNodeTopo; i++)
                {
                    w.Write(nameNode[i]);
                    w.Write(xNode[i]);
                    w.Write(yNode[i]);
                }
            }
            w.Close();

            fileStream.Close();
        }
        /// <summary>
        /// Imports points from a text file the user picks, storing them from index 0 in the *Proj
        /// arrays. Each line becomes a name, x, y, optional z and up to two integer codes. Close
        /// consecutive points are then dropped, the dependent project files deleted and fpointProj
        /// written. iCond ends as 0 when no line was rejected, -1 when rejected lines were
        /// reported, and -99 when the dialog is not confirmed. After ten skipped bad lines, an
        /// eleventh stops reading, and the method returns after the message without writing.
        /// </summary>
        public void PointsDesign(out int iCond)
        {
            string[] stringFields;
            string sLine = "";
            iCond = 0;

            FilePath();

            int nCond, k, kLine, kDop, kCode1, kCode2;
            string Field1;
            double xDop, yDop, zDop;
            // nMaxim is the highest index the loops below accept. It is passed by ref to the
            // CadastreFileStore calls, so they may change it before those checks use it.
            int nMaxim = 999999;

            CadastreFileStore.stringArray(nameProj, ref nMaxim);
            CadastreFileStore.intArray(nProj1, ref nMaxim);
            CadastreFileStore.intArray(nProj2, ref nMaxim);
            CadastreFileStore.doubleArray(xProj, ref nMaxim);
            CadastreFileStore.doubleArray(yProj, ref nMaxim);
            CadastreFileStore.doubleArray(zProj, ref nMaxim);

            string m;
            // m collects the numbers of rejected lines, each followed by a comma, and is shown
            // once reading ends.
            m = "Lines Number with error: ";

            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.Title = "Input Points File";
            openFileDialog1.Filter = "All files (*.*)|*.*";

            openFileDialog1.FileName = "";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            // If OpenFile yields null, nothing is read or written and iCond stays 0.
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Stream fs = openFileDialog1.OpenFile();
                if (fs != null)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    StreamReader sr = new StreamReader(fs);
                    kLine = nCond = 0;
                    // kDop starts at -1 so that the first accepted point lands at index 0; k
                    // counts rejected lines.
                    kDop = -1;
                    Field1 = " ";
                    k = 0;
                    xDop = yDop = zDop = 0;
                    int kShare1 = 0;
                    int kMode = 50;
                    // The using disposes the reader, and with it the stream from OpenFile, whether
                    // the loop ends at end of file, by break or by return.
                    using (sr)
                    while ((sLine = sr.ReadLine()) != null)
                    {
                        kLine++;

                        // kShare1 is the number of fields found, and the fields are then read from
                        // stringFields[1] upward.
                        CadastreFileStore.ShareString(sLine, kMode, seps, out kShare1, out stringFields);

                        // A line with fewer than 2 or more than 6 fields is rejected. Each
                        // rejection adds the line number to m. The first ten let reading continue,
                        // and the eleventh sets iCond to -99 and stops.
                        if (kShare1 < 2 || kShare1 > 6)
                        {
                            k++;
                            Field1 = System.Convert.ToString(kLine);
                            m += Field1;
                            m += ",";
                            if (k <= 10)
                                continue;
                            iCond = -99;
                            break;
                        }
                        // Values are reset per line, so an optional field missing from this line
                        // cannot inherit the previous line's value.
                        xDop = yDop = zDop = 0;
                        kCode1 = kCode2 = 0;
                        nCond = 0;
                        try
                        {
                        // A '.' in the first field marks a line that starts with coordinates and
                        // has no name; otherwise the first field is the point name. A field counts
                        // as a real number only when it contains '.', so "100" is never taken as a
                        // coordinate.
                        if (stringFields[1].IndexOf('.') > -1)
                        {
                            nCond = 99;
                            xDop = System.Convert.ToDouble(stringFields[1]);
                        }
                        else
                        {
                            Field1 = stringFields[1];
                        }
                        // Named form: name, x and y, then optional fields. Example: fields P1,
                        // 100.5, 200.25, 10.0 and 3 give name P1, x 100.5, y 200.25, z 10.0 and
                        // code1 3.
                        if (nCond == 0)
                        {
                            if (stringFields[2].IndexOf('.') > -1)
                            {
                                xDop = System.Convert.ToDouble(stringFields[2]);
                            }
                            else
                            {
                                k++;
                                Field1 = System.Convert.ToString(kLine);
                                m += Field1;
                                m += ",";
                                if (k <= 10) continue;
                                iCond = -99;
                                break;

                            }
                            if (kShare1 > 2 && stringFields[3].IndexOf('.') > -1)
                            {
                                yDop = System.Convert.ToDouble(stringFields[3]);
                            }
                            else
                            {
                                k++;
                                Field1 = System.Convert.ToString(kLine);
                                m += Field1;
                                m += ",";
                                if (k <= 10) continue;
                                iCond = -99;
                                break;

                            }

                            // Field 4 becomes z if it contains '.', and code1 otherwise.
                            if (kShare1 > 3)
                            {
                                if (stringFields[4].IndexOf('.') > -1)
                                {
                                    zDop = System.Convert.ToDouble(stringFields[4]);
                                }
                                else
                                {
                                    kCode1 = System.Convert.ToInt32(stringFields[4]);
                                }
                            }
                            // Field 5 must be an integer; a real number there rejects the line. It
                            // replaces code1, so with fields name, x, y, z and c, the code comes
                            // from field 5.
                            if (kShare1 > 4)
                            {
                                if (stringFields[5].IndexOf('.') > -1)
                                {
                                    k++;
                                    Field1 = System.Convert.ToString(kLine);
                                    m += Field1;
                                    m += ",";
                                    if (k <= 10) continue;
                                    iCond = -99;
                                    break;

                                }
                                else
                                {
                                    kCode1 = System.Convert.ToInt32(stringFields[5]);
                                }
                            }
                            // With six fields, field 5 becomes code1 and field 6 becomes code2.
                            if (kShare1 > 5)
                            {
                                if (stringFields[6].IndexOf('.') > -1)
                                {
                                    k++;
                                    Field1 = System.Convert.ToString(kLine);
                                    m += Field1;
                                    m += ",";
                                    if (k <= 10) continue;
                                    iCond = -99;
                                    break;

                                }
                                else
                                {
                                    kCode1 = System.Convert.ToInt32(stringFields[5]);
                                    kCode2 = System.Convert.ToInt32(stringFields[6]);
                                }
                            }
                        }
                        if (nCond > 0)
                        {
                            Field1 = System.Convert.ToString(kLine);
                            if (stringFields[1].IndexOf('.') > -1)
                            {
                                xDop = System.Convert.ToDouble(stringFields[1]);
                            }
                            else
                            {
                                k++;
                                Field1 = System.Convert.ToString(kLine);
                                m += Field1;
                                m += ",";
                                if (k <= 10) continue;
                                iCond = -99;
                                break;

                            }
                            if (stringFields[2].IndexOf('.') > -1)
                            {
                                yDop = System.Convert.ToDouble(stringFields[2]);
                            }
                            else
                            {
                                k++;
                                Field1 = System.Convert.ToString(kLine);
                                m += Field1;
                                m += ",";
                                if (k <= 10) continue;
                                iCond = -99;
                                break;
                            }
                            // Field 3 becomes z if it contains '.', and code1 otherwise. Fields 4
                            // and 5 must be integers and, when present, set code1 and code2 in
                            // that order; a sixth field is not read in this form.
                            if (kShare1 > 2)
                            {
                                if (stringFields[3].IndexOf('.') > -1)
                                {
                                    zDop = System.Convert.ToDouble(stringFields[3]);
                                }
                                else
                                {
                                    kCode1 = System.Convert.ToInt32(stringFields[3]);
                                }
                            }
                            if (kShare1 > 3)
                            {
                                if (stringFields[4].IndexOf('.') > -1)
                                {
                                    k++;
                                    Field1 = System.Convert.ToString(kLine);
                                    m += Field1;
                                    m += ",";
                                    if (k <= 10) continue;
                                    iCond = -99;
                                    break;
                                }
                                else
                                {
                                    kCode1 = System.Convert.ToInt32(stringFields[4]);
                                }
                            }
                            if (kShare1 > 4)
                            {
                                if (stringFields[5].IndexOf('.') > -1)
                                {
                                    k++;
                                    Field1 = System.Convert.ToString(kLine);
                                    m += Field1;
                                    m += ",";
                                    if (k <= 10) continue;
                                    iCond = -99;
                                    break;
                                }
                                else
                                {
                                    kCode1 = System.Convert.ToInt32(stringFields[4]);
                                    kCode2 = System.Convert.ToInt32(stringFields[5]);
                                }
                            }
                        }
                        }
                        catch (Exception e) when (e is FormatException || e is OverflowException)
                        {
                            // Only FormatException and OverflowException from the conversions
                            // count as a rejected line here; any other exception leaves the
                            // method.
                            k++;
                            Field1 = System.Convert.ToString(kLine);
                            m += Field1;
                            m += ",";
                            if (k <= 10) continue;
                            iCond = -99;
                            break;
                        }
                        kDop++;
                        // Exceeding nMaxim shows a message and returns without writing, leaving
                        // iCond at its value so far.
                        if (kDop > nMaxim)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array PointsDesign");
                            return;
                        }
                        nameProj[kDop] = Field1;
                        xProj[kDop] = xDop;
                        yProj[kDop] = yDop;
                        zProj[kDop] = zDop;
                        nProj1[kDop] = kCode1;
                        nProj2[kDop] = kCode2;
                    }
                    // Any rejection shows the list of line numbers and sets iCond to -1. This also
                    // replaces the -99 set on the eleventh rejection, and in that case the method
                    // returns here without rewriting fpointProj.
                    if (k > 0)
                    {
                        System.Windows.Forms.MessageBox.Show(m, "Points File Input",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
                        iCond = -1;
                        if (k > 10) return;
                    }
                    // Compacts the points in place by comparing each point only with the last kept
                    // point. A point is dropped when both its planar distance and its Z difference
                    // are under 0.003. Example: (0,0,0), (0.001,0,0) and (5,5,0) keep the first
                    // and third points, the third moving to index 1, and kDop becomes 1. Point 0
                    // is never dropped, and a close point that is separated by another point is
                    // not caught.
                    int kount = 0;
                    double getRes, dxDop, dyDop;
                    getRes = dxDop = dyDop = 0;
                    for (int i = 1; i <= kDop; i++)
                    {
                        dxDop = xProj[kount] - xProj[i];
                        dyDop = yProj[kount] - yProj[i];
                        getRes = System.Math.Sqrt(dxDop * dxDop + dyDop * dyDop);
                        zDop = System.Math.Abs(zProj[kount] - zProj[i]);
                        if (getRes < 3.0E-3 && System.Math.Abs(zDop) < 3.0e-3)
                        {
                            continue;
                        }

                        kount++;
                        if (kount > nMaxim)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array PointsDesign");
                            return;

                        }
                        nameProj[kount] = nameProj[i];
                        xProj[kount] = xProj[i];
                        yProj[kount] = yProj[i];
                        zProj[kount] = zProj[i];
                        nProj1[kount] = nProj1[i];
                        nProj2[kount] = nProj2[i];
                    }
                    kDop = kount;
                    kLine = 0;
                    for (int i = 0; i <= kDop; i++)
                    {
                        if (zProj[i] != 0)
                            kLine++;
                    }
                    // Remove the temporary files
                    if (File.Exists(flineProj))
                        File.Delete(flineProj);
                    if (File.Exists(ftopoProj))
                        File.Delete(ftopoProj);
                    if (File.Exists(fpolyProj))
                        File.Delete(fpolyProj);
                    if (File.Exists(fnodeProj))
                        File.Delete(fnodeProj);
                    AllActionRemove();
                    if (File.Exists(fpointProj))
                        File.Delete(fpointProj);
                    FileStream fileStream = new FileStream(fpointProj,
                                                FileMode.CreateNew);

                    BinaryWriter w = new BinaryWriter(fileStream);

                    // The header is the highest index, the records run from 0 to kDop, and kDop is
                    // written again after them. Unlike filePnt, there is no extents block.
                    w.Write(kDop);
                    for (int i = 0; i <= kDop; i++)
                    {
                        w.Write(nameProj[i]);
                        w.Write(xProj[i]);
                        w.Write(yProj[i]);
                        w.Write(zProj[i]);
                        w.Write(nProj1[i]);
                        w.Write(nProj2[i]);
                    }
                    w.Write(kDop);
                    w.Close();

                    fileStream.Close();
                    return;
                }
            }
            else iCond = -99;
        }
        /// <summary>
        /// Reads fnodeProj: an int count followed by x and y doubles for nodes 1 through kNodeProj.
        /// kNodeProj is zeroed first, so a missing file leaves no nodes. A file shorter than its
        /// count leaves kNodeProj at the header value, with later slots unchanged.
        /// </summary>
        public void NodeProjLoad()
        {
            kNodeProj = 0;

            if (File.Exists(fnodeProj))
            {
                FileStream fileStream = new FileStream(fnodeProj,
                                            FileMode.Open, FileAccess.Read);

                BinaryReader reader = new BinaryReader(fileStream);

                try
                {
                    kNodeProj = reader.ReadInt32();
                    if (kNodeProj > 0)
                    {
                        for (int i = 1; i <= kNodeProj; i++)
                        {
                            xNodeProj[i] = reader.ReadDouble();
                            yNodeProj[i] = reader.ReadDouble();
                        }
                    }

                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");

                }
                finally
                {
                    reader.Close();
                    fileStream.Close();
                }
            }
        }
    }
}
