/*
 * Adjusts surveyed traverse lines against known control heights and rewrites the line, misclosure
 * and point files from the result. It loads control nodes from fileNode and every line from
 * flineTopo into flat 1-based station arrays. It then fills unknown station heights from the GeoZ
 * control points and from stations fixed on earlier lines, spreads misclosures along each line,
 * and takes a median-style height for each station that received several heights. Next it reads
 * flineTopo again, passes each line through CalcAngle and CalcLine, and writes fileAdd with the
 * averaged heights. When no nodes remain, it copies fileAdd back over flineTopo, writes control
 * misclosures to ferrorNode and trimmed point lists to fpointFile and flineFile, then calls
 * LineAdjust.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Needs fileNode, flineTopo and the Geo arrays (GeoCount, nameGeo, GeoX, GeoY, GeoZ) set
        /// before the call. It returns early, without reaching LineAdjust, whenever an input or
        /// intermediate file is missing.
        /// </summary>
        public void LineForming()
        {
            // The single-letter counters are reused for unrelated roles in each phase, so a value
            // left in k, m, p or q by one block must not be assumed to mean the same thing in the
            // next.
            int i, j, k, g, h, m, n, p, q, r, s, w, x, kHeight, kAdd, anchor;
            int swapIndex;
            double swapZ;

            // kNode is reset first so that a missing node file leaves it at zero.
            kNode = 0;
            if (File.Exists(fileNode) == false) return;

            FileStream inFile1 = new FileStream(fileNode, FileMode.Open,
                FileAccess.Read);
            BinaryReader reader1 = new BinaryReader(inFile1);

            // Node file layout is an Int32 count, then for each node a string name and X, Y, Z
            // doubles; the arrays are 1-based and must be sized above kNode.
            kNode = reader1.ReadInt32();
            if (kNode > 0)
            {
                for (i = 1; i <= kNode; i++)
                {
                    nameNode[i] = reader1.ReadString();
                    xNode[i] = reader1.ReadDouble();
                    yNode[i] = reader1.ReadDouble();
                    zNode[i] = reader1.ReadDouble();
                }
            }

            reader1.Close();
            inFile1.Close();

            // Without a line file the node data read above stay loaded and kNode keeps its count.
            if (File.Exists(flineTopo) == false) return;

            FileStream inFile2 = new FileStream(flineTopo, FileMode.Open,
                FileAccess.Read);
            BinaryReader reader2 = new BinaryReader(inFile2);

            // Line file layout is an Int32 line count, then per line an Int32 point count and for
            // each point a name plus eight doubles in exactly this order.
            kLineTopo = reader2.ReadInt32();

            k = 0;
            for (i = 1; i <= kLineTopo; i++)
            {
                DopCount = reader2.ReadInt32();
                WellPointCount[i] = DopCount;
                for (j = 1; j <= DopCount; j++)
                {
                    nameDop[j] = reader2.ReadString();
                    DopX[j] = reader2.ReadDouble();
                    DopY[j] = reader2.ReadDouble();
                    DopZ[j] = reader2.ReadDouble();
                    distDop[j] = reader2.ReadDouble();
                    LinePointHorizontal[j] = reader2.ReadDouble();
                    LinePointReverse[j] = reader2.ReadDouble();
                    DopHeightDifference[j] = reader2.ReadDouble();
                    DopAzimuth[j] = reader2.ReadDouble();

                    // k numbers every station across all lines, so nameStat, zStat and hStat hold
                    // the lines back to back; the code below uses hStat[k] as the height
                    // difference from station k to station k+1.
                    k++;
                    nameStat[k] = nameDop[j];
                    zStat[k] = DopZ[j];
                    hStat[k] = DopHeightDifference[j];
                }
            }

            reader2.Close();
            inFile2.Close();

            LineStartIndex[1] = 1;
            LineEndIndex[1] = WellPointCount[1];
            if (kLineTopo > 1)
            {
                for (i = 2; i <= kLineTopo; i++)
                {
                    LineStartIndex[i] = LineEndIndex[i - 1] + 1;
                    LineEndIndex[i] = LineEndIndex[i - 1] + WellPointCount[i];
                }
            }


            // корректировка по известным пунктам

            k = 0;
            // k ends as 1 if any control point has a non-zero height and 0 otherwise; with 0 the
            // whole adjustment and averaging is skipped and kHeight stays 0.
            for (i = 1; i <= GeoCount; i++)
            {
                if (GeoZ[i] != 0.0)
                {
                    k++;
                    break;
                }
            }

            // p counts entries in namePnt, PointZ and numStat, the stations already given heights,
            // which later lines can borrow as known points.
            m = 0; n = 0; p = 0; q = 0; r = 0; s = 0; w = 0; x = 0;
            kHeight = 0;
            if (k > 0)
            {
                // Runs up to kLineTopo passes, so a line left open in one pass can be closed in a
                // later one from stations fixed on other lines; it stops early once no line has a
                // station of unknown height.
                for (i = 1; i <= kLineTopo; i++)
                {
                    s = 0;
                    for (j = 1; j <= kLineTopo; j++)
                    {
                        m = LineStartIndex[j]; n = LineEndIndex[j];
                        // A height of exactly 0.0 means unknown, so only lines with a station of
                        // unknown height are worked on, and s counts them.
                        if (Array.IndexOf(zStat, 0.0, m, n - m + 1) >= 0)
                        {
                            s++;
                            r = 0;
                            // Control heights take priority; r counts how many ends matched a
                            // control point with a non-zero height, and a match with zero height
                            // stops the search without setting anything.
                            for (k = 1; k <= GeoCount; k++)
                            {
                                if (nameStat[m] == nameGeo[k])
                                {
                                    if (GeoZ[k] == 0.0) break;
                                    r++;
                                    zStat[m] = GeoZ[k];
                                    break;
                                }
                            }
                            for (k = 1; k <= GeoCount; k++)
                            {
                                if (nameStat[n] == nameGeo[k])
                                {
                                    if (GeoZ[k] == 0.0) break;
                                    r++;
                                    zStat[n] = GeoZ[k];
                                    break;
                                }
                            }

                            q = 0;
                            // Only when neither end matched control is a height derived on an
                            // earlier line borrowed, tried at the start first and at the end only
                            // if the start found nothing.
                            if (p > 0 && r == 0)
                            {
                                for (k = 1; k <= p; k++)
                                {
                                    if (nameStat[m] == namePnt[k])
                                    {
                                        q++;
                                        zStat[m] = PointZ[k];
                                        break;
                                    }
                                }
                                if (q == 0)
                                {
                                    for (k = 1; k <= p; k++)
                                    {
                                        if (nameStat[n] == namePnt[k])
                                        {
                                            q++;
                                            zStat[n] = PointZ[k];
                                            break;
                                        }
                                    }
                                }
                            }

                            // w and x keep the two match counts because q is reset below to count
                            // changed heights.
                            w = q;
                            x = r;

                            DeltaZ = 0.0;
                            // The measured height sum runs over m through n inclusive and serves
                            // as the misclosure base in the cases below.
                            for (k = m; k <= n; k++) DeltaZ += hStat[k];

                            q = 0;
                            // With no known end, the first interior station matching a non-zero
                            // control height becomes the anchor, and heights are carried forward
                            // to n and backward to m; if none is found the line is left for a
                            // later pass.
                            if (w == 0 && x == 0)
                            {
                                anchor = 0;
                                for (k = m + 1; k < n; k++)
                                {
                                    for (g = 1; g <= GeoCount; g++)
                                    {
                                        if (GeoZ[g] != 0.0 && nameStat[k] == nameGeo[g])
                                        {
                                            anchor = k;
                                            zStat[k] = GeoZ[g];
                                            break;
                                        }
                                    }
                                    if (anchor > 0) break;
                                }

                                if (anchor == 0) continue;
                                for (k = anchor; k < n; k++)
                                {
                                    q++;
                                    // Forward step: the next height is this height plus the
                                    // difference to the next station.
                                    zStat[k + 1] = zStat[k] + hStat[k];
                                }
                                k = anchor;
                                for (h = m; h < anchor; h++)
                                {
                                    q++; k--;
                                    // Backward step: the earlier height is the later height minus
                                    // the difference from the earlier station.
                                    zStat[k] = zStat[k + 1] - hStat[k];
                                }
                            }

                            // With both ends known on an open line, the misclosure (known rise
                            // minus measured sum) is divided by the n - m legs and applied to
                            // every leg before heights are rebuilt from the start, which
                            // overwrites zStat[n]. For example, stations 5..8 form 3 legs and each
                            // leg takes a third of the misclosure.
                            if (zStat[m] != 0.0 && zStat[n] != 0.0 && nameStat[m] != nameStat[n])
                            {
                                DeltaZ1 = zStat[n] - zStat[m];
                                DeltaZ2 = DeltaZ;
                                DeltaZ = DeltaZ1 - DeltaZ2;
                                DeltaZ /= (n - m);
                                for (k = m; k < n; k++)
                                {
                                    q++;
                                    hStat[k] = hStat[k] - DeltaZ;
                                    zStat[k + 1] = zStat[k] + hStat[k];
                                }
                            }

                            // With only the start known, heights are carried forward without
                            // correction.
                            if (zStat[m] != 0.0 && zStat[n] == 0.0)
                            {
                                for (k = m; k < n; k++)
                                {
                                    q++;
                                    zStat[k + 1] = zStat[k] + hStat[k];
                                }
                            }

                            // With only the end known, heights are carried backward from n.
                            if (zStat[m] == 0.0 && zStat[n] != 0.0)
                            {
                                k = n;
                                for (g = m; g < n; g++)
                                {
                                    q++; k--;
                                    zStat[k] = zStat[k + 1] - hStat[k];
                                }
                            }

                            // Start and end share a name, so the line is a loop, and the measured
                            // sum itself is spread over the n - m legs as the misclosure.
                            if (zStat[m] != 0.0 && nameStat[m] == nameStat[n])
                            {
                                DeltaZ /= (n - m);
                                for (k = m; k < n; k++)
                                {
                                    q++;
                                    hStat[k] = hStat[k] - DeltaZ;
                                    zStat[k + 1] = zStat[k] + hStat[k];
                                }
                            }

                            // Any change on this line copies all its stations with line number j
                            // into the known-point list, so one station name can appear there
                            // several times.
                            if (q > 0)
                            {
                                for (k = m; k <= n; k++)
                                {
                                    p++;
                                    numStat[p] = j;
                                    namePnt[p] = nameStat[k];
                                    PointZ[p] = zStat[k];
                                }
                            }
                        }
                    }
                    if (s == 0) break;
                }

                // группирование точек

                m = 0;
                // Gathers the entries of the known-point list by station name. From here
                // LineStartIndex records which entries are already grouped and LineEndIndex holds
                // a group's line numbers, so the line ranges built above are lost.
                for (i = 1; i <= p; i++)
                {
                    r = 0;
                    if (m > 0)
                    {
                        for (j = 1; j <= m; j++)
                        {
                            if (LineStartIndex[j] == i)
                            {
                                r++;
                                break;
                            }
                        }
                    }
                    if (r <= 0)
                    {
                        // Starts a new group with entry i and marks that entry as used.
                        n = 1; LineEndIndex[n] = numStat[i];
                        EndPointNames[n] = namePnt[i]; EndPointZ[n] = PointZ[i];
                        m++; LineStartIndex[m] = i;
                        q = i + 1;
                        for (j = q; j <= p; j++)
                        {
                            s = 0;
                            if (m > 0)
                            {
                                for (k = 1; k <= m; k++)
                                {
                                    if (LineStartIndex[k] == j)
                                    {
                                        s++;
                                        break;
                                    }
                                }
                            }
                            // Any later unused entry with the same name joins the group and is
                            // marked as used.
                            if (s <= 0 && namePnt[i] == namePnt[j])
                            {
                                n++; LineEndIndex[n] = numStat[j];
                                EndPointNames[n] = namePnt[j]; EndPointZ[n] = PointZ[j];
                                m++; LineStartIndex[m] = j;
                            }
                        }

                        if (n > 1)
                        {
                            swapIndex = 0; swapZ = 0.0;
                            // Exchange sort by ascending height; the line numbers move with their
                            // heights, and the names need no swap because they are all equal.
                            for (j = 1; j < n; j++)
                            {
                                q = j + 1;
                                for (k = q; k <= n; k++)
                                {
                                    if (EndPointZ[j] > EndPointZ[k])
                                    {
                                        swapIndex = LineEndIndex[j];
                                        swapZ = EndPointZ[j];
                                        LineEndIndex[j] = LineEndIndex[k];
                                        EndPointZ[j] = EndPointZ[k];
                                        LineEndIndex[k] = swapIndex;
                                        EndPointZ[k] = swapZ;
                                    }
                                }
                            }
                        }

                        // Stores one height per station name: the single value for 1, the mean of
                        // the middle pair for 2 or 4, and the middle value for 3 or 5. Above five
                        // it takes EndPointZ[(n + 1) / 2], so n = 7 gives the fourth lowest and
                        // n = 8 the fourth.
                        kHeight++;
                        Line1Points[kHeight] = EndPointNames[1];
                        StartPointZ[kHeight] = EndPointZ[1];

                        if (n == 2) StartPointZ[kHeight] = 0.5 * (EndPointZ[1] + EndPointZ[2]);
                        if (n == 3) StartPointZ[kHeight] = EndPointZ[2];
                        if (n == 4) StartPointZ[kHeight] = 0.5 * (EndPointZ[2] + EndPointZ[3]);
                        if (n == 5) StartPointZ[kHeight] = EndPointZ[3];
                        if (n > 5)
                        {
                            q = (n + 1) / 2;
                            StartPointZ[kHeight] = EndPointZ[q];
                        }
                    }
                }
            }

            // обработка линий

            if (File.Exists(flineTopo) == false) return;

            // The line file is read a second time because the first pass kept only names and
            // heights in the flat arrays.
            FileStream inFile3 = new FileStream(flineTopo, FileMode.Open,
                FileAccess.Read);
            BinaryReader reader3 = new BinaryReader(inFile3);

            // fileAdd is recreated on each run; its point records hold seven doubles, with the
            // computed angle in place of the two raw readings.
            if (File.Exists(fileAdd) == true) File.Delete(fileAdd);
            FileStream outFile1 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter writer1 = new BinaryWriter(outFile1);

            kLineTopo = reader3.ReadInt32();
            writer1.Write(kLineTopo);

            for (i = 1; i <= kLineTopo; i++)
            {
                DopCount = reader3.ReadInt32();
                DeltaZ = 0.0;


                for (k = 1; k <= DopCount; k++)
                {
                    nameDop[k] = reader3.ReadString();
                    DopX[k] = reader3.ReadDouble();
                    DopY[k] = reader3.ReadDouble();
                    DopZ[k] = reader3.ReadDouble();
                    distDop[k] = reader3.ReadDouble();
                    LinePointHorizontal[k] = reader3.ReadDouble();
                    LinePointReverse[k] = reader3.ReadDouble();
                    DopHeightDifference[k] = reader3.ReadDouble();
                    DopAzimuth[k] = reader3.ReadDouble();
                    DeltaZ += DopHeightDifference[k];
                }

                // DopAngle goes by ref to CalcAngle together with the reverse and horizontal
                // readings and is then written. X, Y and azimuth go by ref to CalcLine and are
                // written as it leaves them.
                CalcAngle(DopCount, ref LinePointReverse, ref LinePointHorizontal, ref DopAngle);
                CalcLine(DopCount, ref DopX, ref DopY, ref distDop, ref DopAngle, ref DopAzimuth);
                writer1.Write(DopCount);
                for (k = 1; k <= DopCount; k++)
                {
                    // A station that received an averaged height takes it in place of its stored
                    // Z, and the first matching name wins.
                    if (kHeight > 0)
                    {
                        for (s = 1; s <= kHeight; s++)
                        {
                            if (nameDop[k] == Line1Points[s])
                            {
                                DopZ[k] = StartPointZ[s];
                                break;
                            }
                        }
                    }
                    writer1.Write(nameDop[k]);
                    writer1.Write(DopX[k]);
                    writer1.Write(DopY[k]);
                    writer1.Write(DopZ[k]);
                    writer1.Write(distDop[k]);
                    writer1.Write(DopAngle[k]);
                    writer1.Write(DopHeightDifference[k]);
                    writer1.Write(DopAzimuth[k]);
                }
            }

            reader3.Close();
            inFile3.Close();

            writer1.Close();
            outFile1.Close();

            // With a single line, the node file is reset to an empty list and kNode to 0, which
            // lets the block below run.
            if (kLineTopo == 1)
            {
                kNode = 0;
                if (File.Exists(fileNode) == true) File.Delete(fileNode);
                FileStream outFile = new FileStream(fileNode, FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter(outFile);

                writer.Write(kNode);

                writer.Close();
                outFile.Close();
            }

            // The remaining outputs are written only when there are no nodes, whether kNode was
            // read as zero from fileNode or was reset above.
            if (kNode == 0)
            {
                if (File.Exists(fileAdd) == false) return;

                FileStream inFile4 = new FileStream(fileAdd, FileMode.Open,
                    FileAccess.Read);
                BinaryReader reader4 = new BinaryReader(inFile4);

                // flineTopo is overwritten with the seven-double records of fileAdd, so afterwards
                // it no longer has the eight-double layout read at the top of this method.
                if (File.Exists(flineTopo) == true) File.Delete(flineTopo);
                FileStream outFile2 = new FileStream(flineTopo, FileMode.CreateNew);
                BinaryWriter writer2 = new BinaryWriter(outFile2);

                kLineTopo = reader4.ReadInt32();
                writer2.Write(kLineTopo);

                if (File.Exists(ferrorNode) == true) File.Delete(ferrorNode);
                FileStream outFile3 = new FileStream(ferrorNode, FileMode.CreateNew);
                BinaryWriter writer3 = new BinaryWriter(outFile3);

                // ferrorNode layout is the line count, then per line a record count kAdd and, for
                // each record, the line number, station name and the X, Y and Z differences.
                writer3.Write(kLineTopo);

                for (i = 1; i <= kLineTopo; i++)
                {
                    kAdd = 0;
                    DopCount = reader4.ReadInt32();
                    for (j = 1; j <= DopCount; j++)
                    {
                        nameDop[j] = reader4.ReadString();
                        DopX[j] = reader4.ReadDouble();
                        DopY[j] = reader4.ReadDouble();
                        DopZ[j] = reader4.ReadDouble();
                        distDop[j] = reader4.ReadDouble();
                        DopAngle[j] = reader4.ReadDouble();
                        DopHeightDifference[j] = reader4.ReadDouble();
                        DopAzimuth[j] = reader4.ReadDouble();
                    }
                    writer2.Write(DopCount);

                    for (j = 1; j <= DopCount; j++)
                    {
                        writer2.Write(nameDop[j]);
                        writer2.Write(DopX[j]);
                        writer2.Write(DopY[j]);
                        writer2.Write(DopZ[j]);
                        writer2.Write(distDop[j]);
                        writer2.Write(DopAngle[j]);
                        writer2.Write(DopHeightDifference[j]);
                        writer2.Write(DopAzimuth[j]);
                    }

                    // The next-to-last station is checked against control first, and the last
                    // station only if that found nothing; every control entry with the same name
                    // adds its own record.
                    m = 0;
                    for (k = 1; k <= GeoCount; k++)
                    {
                        if (nameDop[DopCount - 1] == nameGeo[k])
                        {
                            m++;
                            kAdd++;
                            indLine[kAdd] = i;
                            nameAdd[kAdd] = nameDop[DopCount - 1];
                            // The differences are absolute values, and Z stays 0.0 unless both the
                            // station height and the control height are non-zero.
                            xAdd[kAdd] = Math.Abs(DopX[DopCount - 1] - GeoX[k]);
                            yAdd[kAdd] = Math.Abs(DopY[DopCount - 1] - GeoY[k]);
                            zAdd[kAdd] = 0.0;
                            if (DopZ[DopCount - 1] != 0.0 && GeoZ[k] != 0.0)
                            {
                                zAdd[kAdd] = Math.Abs(DopZ[DopCount - 1] - GeoZ[k]);
                            }
                        }
                    }

                    if (m == 0)
                    {
                        for (k = 1; k <= GeoCount; k++)
                        {
                            if (nameDop[DopCount] == nameGeo[k])
                            {
                                m++;
                                kAdd++;
                                indLine[kAdd] = i;
                                nameAdd[kAdd] = nameDop[DopCount];
                                xAdd[kAdd] = Math.Abs(DopX[DopCount] - GeoX[k]);
                                yAdd[kAdd] = Math.Abs(DopY[DopCount] - GeoY[k]);
                                zAdd[kAdd] = 0.0;
                                if (DopZ[DopCount] != 0.0 && GeoZ[k] != 0.0)
                                {
                                    zAdd[kAdd] = Math.Abs(DopZ[DopCount] - GeoZ[k]);
                                }
                            }
                        }
                    }

                    writer3.Write(kAdd);
                    for (k = 1; k <= kAdd; k++)
                    {
                        writer3.Write(indLine[k]);
                        writer3.Write(nameAdd[k]);
                        writer3.Write(xAdd[k]);
                        writer3.Write(yAdd[k]);
                        writer3.Write(zAdd[k]);
                    }

                }

                reader4.Close();
                inFile4.Close();

                writer2.Close();
                outFile2.Close();

                writer3.Close();
                outFile3.Close();

                if (File.Exists(flineTopo) == false) return;

                FileStream inFile5 = new FileStream(flineTopo, FileMode.Open,
                    FileAccess.Read);
                BinaryReader reader5 = new BinaryReader(inFile5);

                if (File.Exists(fpointFile) == true) File.Delete(fpointFile);
                FileStream outFile4 = new FileStream(fpointFile, FileMode.CreateNew);
                BinaryWriter writer4 = new BinaryWriter(outFile4);

                k = 0;
                kLineTopo = reader5.ReadInt32();

                for (i = 1; i <= kLineTopo; i++)
                {
                    DopCount = reader5.ReadInt32();
                    for (j = 1; j <= DopCount; j++)
                    {
                        nameDop[j] = reader5.ReadString();
                        DopX[j] = reader5.ReadDouble();
                        DopY[j] = reader5.ReadDouble();
                        DopZ[j] = reader5.ReadDouble();
                        distDop[j] = reader5.ReadDouble();
                        DopAngle[j] = reader5.ReadDouble();
                        DopHeightDifference[j] = reader5.ReadDouble();
                        DopAzimuth[j] = reader5.ReadDouble();
                    }

                    m = 0;
                    // Each line is cut at the first control station found from its third point on.
                    // For example, ten points with control at point 5 keep points 1 to 5, while a
                    // line with no such station keeps all its points.
                    if (DopCount > 2)
                    {
                        for (j = 3; j <= DopCount; j++)
                        {
                            for (s = 1; s <= GeoCount; s++)
                            {
                                if (nameDop[j] == nameGeo[s])
                                {
                                    m = j;
                                    break;
                                }
                            }
                            if (m > 0) break;
                        }
                        if (m > 2) DopCount = m;
                    }

                    k++;
                    // fpointFile records hold the line number, the point count, then name, X, Y
                    // and Z per point, with no leading count.
                    writer4.Write(i); writer4.Write(DopCount);
                    for (j = 1; j <= DopCount; j++)
                    {
                        writer4.Write(nameDop[j]);
                        writer4.Write(DopX[j]);
                        writer4.Write(DopY[j]);
                        writer4.Write(DopZ[j]);
                    }
                }

                reader5.Close();
                inFile5.Close();

                writer4.Close();
                outFile4.Close();

                m = 0;

                if (File.Exists(fpointFile) == false) return;

                FileStream inFile6 = new FileStream(fpointFile, FileMode.Open,
                    FileAccess.Read);
                BinaryReader reader6 = new BinaryReader(inFile6);

                if (File.Exists(flineFile) == true) File.Delete(flineFile);
                FileStream outFile5 = new FileStream(flineFile, FileMode.CreateNew);
                BinaryWriter writer5 = new BinaryWriter(outFile5);

                // flineFile repeats the fpointFile records behind a leading count k, the number of
                // lines written above.
                writer5.Write(k);
                for (i = 1; i <= k; i++)
                {
                    m = reader6.ReadInt32();
                    DopCount = reader6.ReadInt32();
                    for (j = 1; j <= DopCount; j++)
                    {
                        nameDop[j] = reader6.ReadString();
                        DopX[j] = reader6.ReadDouble();
                        DopY[j] = reader6.ReadDouble();
                        DopZ[j] = reader6.ReadDouble();
                    }

                    writer5.Write(m);
                    writer5.Write(DopCount);
                    for (j = 1; j <= DopCount; j++)
                    {
                        writer5.Write(nameDop[j]);
                        writer5.Write(DopX[j]);
                        writer5.Write(DopY[j]);
                        writer5.Write(DopZ[j]);
                    }
                }

                reader6.Close();
                inFile6.Close();

                writer5.Close();
                outFile5.Close();
                
            }

            // Runs only when none of the early returns above was taken.
            LineAdjust();
        }
    }
}
