/*
 * Builds traverse chains out of measured lines, writes them to flineTopo and then calls
 * LineForming. LineTopology first loads known points (fgeoGeo), existing nodes (fileNode) and
 * averaged lines (fileLine), turns some line endpoints into new nodes and rewrites fileNode, and
 * loads per-station observation groups from fileForm. It then links lines end to end into chains
 * that finish at a known point or node and writes them to fileAdd. Two more passes, through
 * flineTopo and then fileAdd, add neighbouring known points observed from a chain's first or last
 * station and drop duplicate chains. A last pass fills interior entries with the matching
 * observations and azimuths and writes flineTopo with a leading count. All data moves through
 * shared 1-based class arrays that are reused for different meanings along the way, so the order
 * of the steps matters.
 */
using System;
using System.IO;

namespace MyMining
{
    public partial class MyClass
    {
        /// <summary>
        /// Takes no arguments and returns nothing; every input and result goes through class fields
        /// and the named files. It returns early, without writing chains or calling LineForming,
        /// when fileLine holds no lines or fileForm holds no groups.
        /// </summary>
        public void LineTopology()
        {
            // d and e act as match counters or flags and are reset before each use. kInd counts
            // the entries of indLine once that array becomes the list of consumed lines. d0 keeps
            // the number of station groups read from fileForm and must not change after that read,
            // because every later pass loops over it.
            int i, j, k, j0, k0, k1j, k2j, it, d = 0, e = 0, ks = 0, d0, kInd = 0;
            double angle;

            // Known points are read first because their names decide below which line ends become
            // nodes and where chains may stop. If the file is missing, GeoCount stays 0 and every
            // later loop over known points is skipped.
            GeoCount = 0;
            if (File.Exists(fgeoGeo))
            {
                // Layout: an int count, then per point a name string, X, Y and Z doubles and an
                // int code. Records go to index 1..GeoCount, so the arrays need GeoCount+1 slots.
                FileStream fs = new FileStream(fgeoGeo, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                GeoCount = br.ReadInt32();
                for (i = 1; i <= GeoCount; i++)
                {
                    nameGeo[i] = br.ReadString();
                    GeoX[i] = br.ReadDouble();
                    GeoY[i] = br.ReadDouble();
                    GeoZ[i] = br.ReadDouble();
                    nGeoCode[i] = br.ReadInt32();
                }
                br.Close();
                fs.Close();
            }
            // Existing nodes fill index 1..kNode with name and XYZ. New nodes found below are
            // appended after them, so this read has to come before both promotion passes.
            kNode = 0;
            if (File.Exists(fileNode))
            {
                FileStream fs0 = new FileStream(fileNode, FileMode.Open, FileAccess.Read);
                BinaryReader br0 = new BinaryReader(fs0);
                kNode = br0.ReadInt32();
                if (kNode > 0)
                {
                    for (k = 1; k <= kNode; k++)
                    {
                        nameNode[k] = br0.ReadString();
                        xNode[k] = br0.ReadDouble();
                        yNode[k] = br0.ReadDouble();
                        zNode[k] = br0.ReadDouble();
                    }
                }
                br0.Close();
                fs0.Close();
            }
            // kAdd collects each distinct endpoint name of the lines, with the coordinates of the
            // first line that mentions it.
            kLine = 0;
            kAdd = 0;
            if (File.Exists(fileLine))
            {
                FileStream fs1 = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
                BinaryReader br1 = new BinaryReader(fs1);
                // Each line record holds the start name and XYZ, the end name and XYZ, then the
                // averaged distance, horizontal and vertical values kept in distAver, horAver and
                // verAver.
                kLine = br1.ReadInt32();
                for (i = 1; i <= kLine; i++)
                {
                    namePnt1[i] = br1.ReadString();
                    Point1X[i] = br1.ReadDouble();
                    Point1Y[i] = br1.ReadDouble();
                    Point1Z[i] = br1.ReadDouble();
                    namePnt2[i] = br1.ReadString();
                    EndX[i] = br1.ReadDouble();
                    EndY[i] = br1.ReadDouble();
                    EndZ[i] = br1.ReadDouble();
                    distAver[i] = br1.ReadDouble();
                    horAver[i] = br1.ReadDouble();
                    verAver[i] = br1.ReadDouble();
                    d = 0;
                    e = 0;
                    // d counts matches of the start name and e matches of the end name among the
                    // endpoints collected so far. Because of the else, a stored name is compared
                    // with the end name only when it differs from the start name.
                    if (kAdd > 0)
                    {
                        for (k = 1; k <= kAdd; k++)
                        {
                            if (nameAdd[k] == namePnt1[i]) d++;
                            else
                            if (nameAdd[k] == namePnt2[i]) e++;
                        }
                    }
                    // A name is appended only while its count is 0. Example: lines A-B then B-C
                    // collect A and B from the first line, then skip B and append C from the
                    // second, giving A, B, C.
                    if (d == 0)
                    {
                        kAdd++;
                        nameAdd[kAdd] = namePnt1[i];
                        xAdd[kAdd] = Point1X[i];
                        yAdd[kAdd] = Point1Y[i];
                        zAdd[kAdd] = Point1Z[i];
                    }
                    if (e == 0)
                    {
                        kAdd++;
                        nameAdd[kAdd] = namePnt2[i];
                        xAdd[kAdd] = EndX[i];
                        yAdd[kAdd] = EndY[i];
                        zAdd[kAdd] = EndZ[i];
                    }
                }
                br1.Close();
                fs1.Close();
            }
            // With no lines there is nothing to link. The points and nodes loaded above stay in
            // the fields and no file is written.
            if (kLine == 0) return;
            // indLine[i] becomes the degree of endpoint i, the number of line ends that carry its
            // name. In the A-B, B-C example A and C get 1 and B gets 2. These values are read only
            // by the two promotion passes, before indLine is reused as the consumed-line list.
            for (i = 1; i <= kAdd; i++)
            {
                indLine[i] = 0;
                for (j = 1; j <= kLine; j++)
                {
                    if (nameAdd[i] == namePnt1[j])
                        indLine[i]++;
                    if (nameAdd[i] == namePnt2[j])
                        indLine[i]++;
                }
            }
            // Endpoints of degree 0 or 1 are line ends that nothing continues from. e counts how
            // many of them are added as nodes.
            e = 0;
            for (i = 1; i <= kAdd; i++)
            {
                // A known point or an existing node with this name is skipped, so no name is added
                // twice. Each remaining endpoint is appended as a node with the coordinates
                // recorded on its line.
                if (indLine[i] >= 2) continue;
                d = 0;
                for (j = 1; j <= GeoCount; j++)
                {
                    if (nameAdd[i] == nameGeo[j])
                    {
                        d++;
                        break;
                    }
                }
                if (d > 0) continue;
                if (kNode > 0)
                {
                    for (j = 1; j <= kNode; j++)
                    {
                        if (nameAdd[i] == nameNode[j])
                        {
                            d++;
                            break;
                        }
                    }
                }
                if (d > 0) continue;
                e++;
                kNode++;
                nameNode[kNode] = nameAdd[i];
                xNode[kNode] = xAdd[i];
                yNode[kNode] = yAdd[i];
                zNode[kNode] = zAdd[i];
            }
            // The node file is rewritten as a whole only when something was added, with the count
            // first and then name and XYZ per node, the same layout that is read above. It is
            // written before the node arrays are overwritten with the merged list further down, so
            // the file holds nodes only.
            if (e > 0)
            {
                if (File.Exists(fileNode)) File.Delete(fileNode);
                FileStream fs13 = new FileStream(fileNode, FileMode.CreateNew);
                BinaryWriter bw13 = new BinaryWriter(fs13);
                bw13.Write(kNode);
                if (kNode > 0)
                {
                    for (k = 1; k <= kNode; k++)
                    {
                        bw13.Write(nameNode[k]);
                        bw13.Write(xNode[k]);
                        bw13.Write(yNode[k]);
                        bw13.Write(zNode[k]);
                    }
                }
                bw13.Close();
                fs13.Close();
            }
            // fileForm holds d0 groups. Each group starts with its record count, followed by
            // records of station name and XYZ, target name and XYZ, then distance, horizontal and
            // vertical values. If the file is missing, d0 stays 0 and the method stops below.
            d0 = 0;
            if (File.Exists(fileForm))
            {
                FileStream fs = new FileStream(fileForm, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                it = 0;
                d0 = br.ReadInt32();
                // Each group is first read into the FirstPoint…DifferenceVertical scratch arrays
                // and then appended to the flat nameStat…PointVertical arrays. The counter it runs
                // on across all groups.
                for (i = 1; i <= d0; i++)
                {
                    d = br.ReadInt32();
                    for (j = 1; j <= d; j++)
                    {
                        FirstPointName[j] = br.ReadString();
                        FirstPointX[j] = br.ReadDouble();
                        FirstPointY[j] = br.ReadDouble();
                        FirstPointZ[j] = br.ReadDouble();
                        EndPointNames[j] = br.ReadString();
                        SecondPointX[j] = br.ReadDouble();
                        SecondPointY[j] = br.ReadDouble();
                        GroupPointElevations[j] = br.ReadDouble();
                        distDif[j] = br.ReadDouble();
                        DifferenceHorizontal[j] = br.ReadDouble();
                        DifferenceVertical[j] = br.ReadDouble();
                    }
                    // LinePointCounts[i] keeps the size of group i. It is needed only to build
                    // LineStart and LineEnd below and is later reused as a scratch list of line
                    // indices.
                    LinePointCounts[i] = d;
                    for (j = 1; j <= d; j++)
                    {
                        it++;
                        nameStat[it] = FirstPointName[j];
                        xStat[it] = FirstPointX[j];
                        yStat[it] = FirstPointY[j];
                        zStat[it] = FirstPointZ[j];
                        namePnt[it] = EndPointNames[j];
                        PointX[it] = SecondPointX[j];
                        PointY[it] = SecondPointY[j];
                        PointZ[it] = GroupPointElevations[j];
                        distPnt[it] = distDif[j];
                        PointHorizontal[it] = DifferenceHorizontal[j];
                        PointVertical[it] = DifferenceVertical[j];
                    }
                }
                br.Close();
                fs.Close();
            }
            // Without station groups there are no observations to attach, so the method stops
            // here. fileNode may already have been rewritten by then.
            if (d0 == 0) return;
            // LineStart and LineEnd give the inclusive range of each group in the flat arrays.
            // Example: group sizes 3 and 2 give group 1 the range 1..3 and group 2 the range 4..5.
            LineStart[1] = 1;
            LineEnd[1] = LinePointCounts[1];
            if (d0 > 1)
            {
                for (i = 2; i <= d0; i++)
                {
                    LineStart[i] = LineEnd[i - 1] + 1;
                    LineEnd[i] = LineEnd[i - 1] + LinePointCounts[i];
                }
            }
            // Endpoints of degree 2 or more are shared by several line ends. Each one becomes a
            // new node unless it is the station of some group's first record or is already a node.
            // Only the first record of each group is compared, and known points are not checked in
            // this pass.
            e = 0;
            for (i = 1; i <= kAdd; i++)
            {
                if (indLine[i] <= 1) continue;
                d = 0;
                for (j = 1; j <= d0; j++)
                {
                    k0 = LineStart[j];
                    if (nameAdd[i] == nameStat[k0])
                    {
                        d++;
                        break;
                    }
                }
                if (d > 0) continue;
                if (kNode > 0)
                {
                    for (k = 1; k <= kNode; k++)
                    {
                        if (nameAdd[i] == nameNode[k])
                        {
                            d++;
                            break;
                        }
                    }
                }
                if (d > 0) continue;
                e++;
                kNode++;
                nameNode[kNode] = nameAdd[i];
                xNode[kNode] = xAdd[i];
                yNode[kNode] = yAdd[i];
                zNode[kNode] = zAdd[i];
            }
            // Same full rewrite as above, this time covering nodes added by both promotion passes.
            if (e > 0)
            {
                if (File.Exists(fileNode)) File.Delete(fileNode);
                FileStream fs13 = new FileStream(fileNode, FileMode.CreateNew);
                BinaryWriter bw13 = new BinaryWriter(fs13);
                bw13.Write(kNode);
                if (kNode > 0)
                {
                    for (k = 1; k <= kNode; k++)
                    {
                        bw13.Write(nameNode[k]);
                        bw13.Write(xNode[k]);
                        bw13.Write(yNode[k]);
                        bw13.Write(zNode[k]);
                    }
                }
                bw13.Close();
                fs13.Close();
            }
            // nameAdd is rebuilt as the known points followed by every node and then copied over
            // the first kPlus node slots. From here on nameNode[1..kPlus] is the lookup of every
            // point a chain may end at, while kNode and fileNode still describe nodes only.
            kAdd = 0;
            if (GeoCount > 0)
            {
                for (i = 1; i <= GeoCount; i++)
                {
                    kAdd++;
                    nameAdd[kAdd] = nameGeo[i];
                    xAdd[kAdd] = GeoX[i];
                    yAdd[kAdd] = GeoY[i];
                    zAdd[kAdd] = GeoZ[i];
                }
            }
            if (kNode > 0)
            {
                for (i = 1; i <= kNode; i++)
                {
                    kAdd++;
                    nameAdd[kAdd] = nameNode[i];
                    xAdd[kAdd] = xNode[i];
                    yAdd[kAdd] = yNode[i];
                    zAdd[kAdd] = zNode[i];
                }
            }
            kPlus = kAdd;
            for (i = 1; i <= kAdd; i++)
            {
                nameNode[i] = nameAdd[i];
                xNode[i] = xAdd[i];
                yNode[i] = yAdd[i];
                zNode[i] = zAdd[i];
            }

            // fileAdd gets chains with no count header. Each chain is written as its entry count
            // followed by entries of name, XYZ, distance, horizontal, reversal, height difference
            // and azimuth. kLineTopo counts the chains so that the reader below knows how many to
            // read.
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            FileStream fs2 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter bw2 = new BinaryWriter(fs2);
            kLineTopo = 0;
            AdditionalCount = 0;
            // Each line not yet consumed seeds a chain. indLine[1..kInd] now lists consumed line
            // indices. Degree values left in slots above kInd are ignored, because only the first
            // kInd slots are searched.
            for (i = 1; i <= kLine; i++)
            {
                d = 0;
                if (kInd > 0)
                {
                    for (j = 1; j <= kInd; j++)
                    {
                        if (indLine[j] == i)
                        {
                            d++;
                            break;
                        }
                    }
                }
                if (d > 0) continue;
                // The seed is marked consumed before any search, so it cannot be picked again as
                // its own continuation.
                kInd++;
                indLine[kInd] = i;
                nameBeg = namePnt1[i];
                nameEnd = namePnt2[i];

                // Each end takes the coordinates of the known point or node with the same name, if
                // one exists. For the end, d records whether such a point was found, and this
                // decides whether the chain is already complete.
                for (j = 1; j <= kPlus; j++)
                {
                    if (namePnt1[i] == nameNode[j])
                    {
                        Point1X[i] = xNode[j];
                        Point1Y[i] = yNode[j];
                        Point1Z[i] = zNode[j];
                        break;
                    }
                }
                
                d = 0;
                for (j = 1; j <= kPlus; j++)
                {
                    if (namePnt2[i] == nameNode[j])
                    {
                        d++;
                        EndX[i] = xNode[j];
                        EndY[i] = yNode[j];
                        EndZ[i] = zNode[j];
                        break;
                    }
                }
                // The azimuth is computed only when all four planar coordinates are nonzero;
                // otherwise it stays 0. Atan2 takes the Y difference first, and negative results
                // are shifted up by 2*Pi. Example: start (10,10) and end (10,5) give Atan2(-5,0) =
                // -π/2, stored as -π/2 + 2*Pi.
                angle = 0d;
                if (Point1X[i] != 0d && Point1Y[i] != 0d && EndX[i] != 0d && EndY[i] != 0d)
                {
                    DeltaX = EndX[i] - Point1X[i];
                    DeltaY = EndY[i] - Point1Y[i];
                    angle = Math.Atan2(DeltaY, DeltaX);
                    if (angle < 0d) angle += 2.0d * Pi;
                }
                // Entry 1 is the seed's start, carrying the line's averaged measurements and the
                // azimuth. Entry 2 is its end with all measurements 0. Reversal is 0 at this stage
                // for both entries.
                AdditionalCount++;
                nameDop[AdditionalCount] = namePnt1[i];
                LinePointX[AdditionalCount] = Point1X[i];
                LinePointY[AdditionalCount] = Point1Y[i];
                LinePointZ[AdditionalCount] = Point1Z[i];
                distDop[AdditionalCount] = distAver[i];
                AdditionalHorizontal[AdditionalCount] = horAver[i];
                AdditionalReversal[AdditionalCount] = 0d;
                LineHeightDiffs[AdditionalCount] = verAver[i];
                LineAzimuths[AdditionalCount] = angle;

                AdditionalCount++;
                nameDop[AdditionalCount] = namePnt2[i];
                LinePointX[AdditionalCount] = EndX[i];
                LinePointY[AdditionalCount] = EndY[i];
                LinePointZ[AdditionalCount] = EndZ[i];
                distDop[AdditionalCount] = 0d;
                AdditionalHorizontal[AdditionalCount] = 0d;
                AdditionalReversal[AdditionalCount] = 0d;
                LineHeightDiffs[AdditionalCount] = 0d;
                LineAzimuths[AdditionalCount] = 0d;
                
                // An end that is a known point or node closes the chain at two entries. The chain
                // is written at once and AdditionalCount is reset before the next seed.
                if (d > 0)
                {
                    kLineTopo++;
                    bw2.Write(AdditionalCount);
                    for (j = 1; j <= AdditionalCount; j++)
                    {
                        bw2.Write(nameDop[j]);
                        bw2.Write(LinePointX[j]);
                        bw2.Write(LinePointY[j]);
                        bw2.Write(LinePointZ[j]);
                        bw2.Write(distDop[j]);
                        bw2.Write(AdditionalHorizontal[j]);
                        bw2.Write(AdditionalReversal[j]);
                        bw2.Write(LineHeightDiffs[j]);
                        bw2.Write(LineAzimuths[j]);
                    }
                    AdditionalCount = 0;
                    continue;
                }
                // Otherwise the seed is branched. This search collects every unconsumed line that
                // starts at the seed's end and finishes at a known point or node, and gives that
                // line the point's end coordinates. e counts matches from both searches, ks counts
                // this search, and LinePointCounts lists the matched line indices.
                e = 0;
                ks = 0;
                for (j = 1; j <= kLine; j++)
                {
                    d = 0;
                    if (kInd > 0)
                    {
                        for (k = 1; k <= kInd; k++)
                        {
                            if (indLine[k] == j)
                            {
                                d++;
                                break;
                            }
                        }
                    }
                    if (d > 0) continue;
                    if (namePnt1[j] != nameEnd) continue;
                    d = 0;
                    for (k = 1; k <= kPlus; k++)
                    {
                        if (namePnt2[j] == nameNode[k])
                        {
                            d++;
                            e++;
                            EndX[j] = xNode[k];
                            EndY[j] = yNode[k];
                            EndZ[j] = zNode[k];
                            break;
                        }
                    }
                    if (d == 0) continue;
                    ks++;
                    LinePointCounts[ks] = j;
                }
                // Each match becomes a separate three-entry chain: the seed's two entries, still
                // held at indices 1 and 2, plus the match's far end with zero measurements.
                // Setting AdditionalCount back to 2 reuses those first two entries for every
                // match. Example: seed A-B with B-C and B-D ending at known points writes A,B,C
                // and A,B,D and marks both lines consumed.
                if (ks > 0)
                {
                    for (j = 1; j <= ks; j++)
                    {
                        j0 = LinePointCounts[j];
                        AdditionalCount = 2;
                        AdditionalCount++;
                        nameDop[AdditionalCount] = namePnt2[j0];
                        LinePointX[AdditionalCount] = EndX[j0];
                        LinePointY[AdditionalCount] = EndY[j0];
                        LinePointZ[AdditionalCount] = EndZ[j0];
                        distDop[AdditionalCount] = 0d;
                        AdditionalHorizontal[AdditionalCount] = 0d;
                        AdditionalReversal[AdditionalCount] = 0d;
                        LineHeightDiffs[AdditionalCount] = 0d;
                        LineAzimuths[AdditionalCount] = 0d;
                        kInd++;
                        indLine[kInd] = j0;
                        kLineTopo++;
                        bw2.Write(AdditionalCount);
                        for (k = 1; k <= AdditionalCount; k++)
                        {
                            bw2.Write(nameDop[k]);
                            bw2.Write(LinePointX[k]);
                            bw2.Write(LinePointY[k]);
                            bw2.Write(LinePointZ[k]);
                            bw2.Write(distDop[k]);
                            bw2.Write(AdditionalHorizontal[k]);
                            bw2.Write(AdditionalReversal[k]);
                            bw2.Write(LineHeightDiffs[k]);
                            bw2.Write(LineAzimuths[k]);
                        }
                        AdditionalCount = 0;
                    }
                }
                // The same search in the other direction: unconsumed lines that end at the seed's
                // end and start at a known point or node. Their start becomes the third entry.
                ks = 0;
                for (j = 1; j <= kLine; j++)
                {
                    d = 0;
                    if (kInd > 0)
                    {
                        for (k = 1; k <= kInd; k++)
                        {
                            if (indLine[k] == j)
                            {
                                d++;
                                break;
                            }
                        }
                    }
                    if (d > 0) continue;
                    if (namePnt2[j] != nameEnd) continue;
                    d = 0;
                    for (k = 1; k <= kPlus; k++)
                    {
                        if (namePnt1[j] == nameNode[k])
                        {
                            d++;
                            e++;
                            Point1X[j] = xNode[k];
                            Point1Y[j] = yNode[k];
                            Point1Z[j] = zNode[k];
                            break;
                        }
                    }
                    if (d == 0) continue;
                    ks++;
                    LinePointCounts[ks] = j;
                }
                if (ks > 0)
                {
                    for (j = 1; j <= ks; j++)
                    {
                        j0 = LinePointCounts[j];
                        AdditionalCount = 2;
                        AdditionalCount++;
                        nameDop[AdditionalCount] = namePnt1[j0];
                        LinePointX[AdditionalCount] = Point1X[j0];
                        LinePointY[AdditionalCount] = Point1Y[j0];
                        LinePointZ[AdditionalCount] = Point1Z[j0];
                        distDop[AdditionalCount] = 0d;
                        AdditionalHorizontal[AdditionalCount] = 0d;
                        AdditionalReversal[AdditionalCount] = 0d;
                        LineHeightDiffs[AdditionalCount] = 0d;
                        LineAzimuths[AdditionalCount] = 0d;
                        kInd++;
                        indLine[kInd] = j0;
                        kLineTopo++;
                        bw2.Write(AdditionalCount);
                        for (k = 1; k <= AdditionalCount; k++)
                        {
                            bw2.Write(nameDop[k]);
                            bw2.Write(LinePointX[k]);
                            bw2.Write(LinePointY[k]);
                            bw2.Write(LinePointZ[k]);
                            bw2.Write(distDop[k]);
                            bw2.Write(AdditionalHorizontal[k]);
                            bw2.Write(AdditionalReversal[k]);
                            bw2.Write(LineHeightDiffs[k]);
                            bw2.Write(LineAzimuths[k]);
                        }
                        AdditionalCount = 0;
                    }
                }
                // Once any branch has been written, the seed is finished. Otherwise the chain is
                // grown one step at a time until it reaches a known point or node, or cannot
                // continue.
                if (e > 0) continue;
                e = 0;
                while (e == 0)
                {
                    // ks holds the length before the pass. Every unconsumed line touching nameEnd,
                    // in either direction, appends its other end with zero measurements and is
                    // marked consumed, so one pass can add more than one entry.
                    ks = AdditionalCount;
                    for (j = 1; j <= kLine; j++)
                    {
                        k2j = 0;
                        if (kInd > 0)
                        {
                            for (k = 1; k <= kInd; k++)
                            {
                                if (indLine[k] == j)
                                {
                                    k2j++;
                                    break;
                                }
                            }
                        }
                        if (k2j > 0) continue;
                        if (namePnt1[j] == nameEnd)
                        {
                            AdditionalCount++;
                            nameDop[AdditionalCount] = namePnt2[j];
                            LinePointX[AdditionalCount] = EndX[j];
                            LinePointY[AdditionalCount] = EndY[j];
                            LinePointZ[AdditionalCount] = EndZ[j];
                            distDop[AdditionalCount] = 0d;
                            AdditionalHorizontal[AdditionalCount] = 0d;
                            AdditionalReversal[AdditionalCount] = 0d;
                            LineHeightDiffs[AdditionalCount] = 0d;
                            LineAzimuths[AdditionalCount] = 0d;
                            kInd++;
                            indLine[kInd] = j;
                        }
                        if (namePnt2[j] == nameEnd)
                        {
                            AdditionalCount++;
                            nameDop[AdditionalCount] = namePnt1[j];
                            LinePointX[AdditionalCount] = Point1X[j];
                            LinePointY[AdditionalCount] = Point1Y[j];
                            LinePointZ[AdditionalCount] = Point1Z[j];
                            distDop[AdditionalCount] = 0d;
                            AdditionalHorizontal[AdditionalCount] = 0d;
                            AdditionalReversal[AdditionalCount] = 0d;
                            LineHeightDiffs[AdditionalCount] = 0d;
                            LineAzimuths[AdditionalCount] = 0d;
                            kInd++;
                            indLine[kInd] = j;
                        }
                    }
                    
                    // A pass that adds nothing means the chain dead-ends at an unknown point. The
                    // chain is dropped without being written, and the lines it used stay consumed.
                    if (AdditionalCount == ks)
                    {
                        AdditionalCount = 0;
                        break;
                    }
                    // Only the last appended name is checked against the known points and nodes.
                    d = 0;
                    for (j = 1; j <= kPlus; j++)
                    {
                        if (nameDop[AdditionalCount] == nameNode[j])
                        {
                            d++;
                            break;
                        }
                    }
                    // If it is not such a point, the last two entries become nameBeg and nameEnd
                    // and the next pass continues from there. If it is, the chain is written and e
                    // = 1 ends the loop.
                    if (d == 0)
                    {
                        nameBeg = nameDop[AdditionalCount - 1];
                        nameEnd = nameDop[AdditionalCount];
                    }
                    else
                    {
                        e = 1;
                        kLineTopo++;
                        bw2.Write(AdditionalCount);
                        for (j = 1; j <= AdditionalCount; j++)
                        {
                            bw2.Write(nameDop[j]);
                            bw2.Write(LinePointX[j]);
                            bw2.Write(LinePointY[j]);
                            bw2.Write(LinePointZ[j]);
                            bw2.Write(distDop[j]);
                            bw2.Write(AdditionalHorizontal[j]);
                            bw2.Write(AdditionalReversal[j]);
                            bw2.Write(LineHeightDiffs[j]);
                            bw2.Write(LineAzimuths[j]);
                        }
                        AdditionalCount = 0;
                    }
                }
            }
            fs2.Close();
            bw2.Close();
            if (!File.Exists(fileAdd)) return;
            // Second pass: each chain is read back from fileAdd and rewritten to flineTopo, which
            // again gets no count header; kLineDop counts the chains written.
            FileStream fs3 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader br3 = new BinaryReader(fs3);

            if (File.Exists(flineTopo)) File.Delete(flineTopo);
            FileStream fs4 = new FileStream(flineTopo, FileMode.CreateNew);
            BinaryWriter bw4 = new BinaryWriter(fs4);
            kLineDop = 0;
            for (i = 1; i <= kLineTopo; i++)
            {
                kAdd = br3.ReadInt32();
                for (j = 1; j <= kAdd; j++)
                {
                    nameAdd[j] = br3.ReadString();
                    xAdd[j] = br3.ReadDouble();
                    yAdd[j] = br3.ReadDouble();
                    zAdd[j] = br3.ReadDouble();
                    distAdd[j] = br3.ReadDouble();
                    horAdd[j] = br3.ReadDouble();
                    revAdd[j] = br3.ReadDouble();
                    dhAdd[j] = br3.ReadDouble();
                    azAdd[j] = br3.ReadDouble();
                }
                // k counts points collected into nameFin for this chain. It is reset once per
                // chain, not per group, so points from several groups add up.
                k = 0;
                // Each group is rebuilt in the scratch arrays from its range in the flat arrays. e
                // becomes the index of the record whose station is the chain's first name and
                // whose target is the second; a group without such a record is skipped.
                for (j = 1; j <= d0; j++)
                {
                    k1j = LineStart[j];
                    k2j = LineEnd[j];
                    d = 0;
                    for (k0 = k1j; k0 <= k2j; k0++)
                    {
                        d++;
                        FirstPointName[d] = nameStat[k0];
                        FirstPointX[d] = xStat[k0];
                        FirstPointY[d] = yStat[k0];
                        FirstPointZ[d] = zStat[k0];
                        EndPointNames[d] = namePnt[k0];
                        SecondPointX[d] = PointX[k0];
                        SecondPointY[d] = PointY[k0];
                        GroupPointElevations[d] = PointZ[k0];
                        distDif[d] = distPnt[k0];
                        DifferenceHorizontal[d] = PointHorizontal[k0];
                        DifferenceVertical[d] = PointVertical[k0];
                    }
                    e = 0;
                    for (k0 = 1; k0 <= d; k0++)
                    {
                        if (FirstPointName[k0] == nameAdd[1] && EndPointNames[k0] == nameAdd[2])
                        {
                            e = k0;
                            break;
                        }
                    }
                    if (e == 0) continue;
                    // From a matching group, every other record whose target is a known point or
                    // node adds that point to nameFin. Only the first lookup hit is used.
                    for (k0 = 1; k0 <= d; k0++)
                    {
                        if (e == k0) continue;
                        for (j0 = 1; j0 <= kPlus; j0++)
                        {
                            if (EndPointNames[k0] != nameNode[j0]) continue;
                            k++;
                            nameFin[k] = nameNode[j0];
                            xFin[k] = xNode[j0];
                            yFin[k] = yNode[j0];
                            zFin[k] = zNode[j0];
                            break;
                        }
                    }
                }
                // With no such neighbour, the chain is copied unchanged.
                if (k == 0)
                {
                    AdditionalCount = 0;
                    for (j = 1; j <= kAdd; j++)
                    {
                        AdditionalCount++;
                        nameDop[AdditionalCount] = nameAdd[j];
                        LinePointX[AdditionalCount] = xAdd[j];
                        LinePointY[AdditionalCount] = yAdd[j];
                        LinePointZ[AdditionalCount] = zAdd[j];
                        distDop[AdditionalCount] = distAdd[j];
                        AdditionalHorizontal[AdditionalCount] = horAdd[j];
                        AdditionalReversal[AdditionalCount] = revAdd[j];
                        LineHeightDiffs[AdditionalCount] = dhAdd[j];
                        LineAzimuths[AdditionalCount] = azAdd[j];
                    }
                    // A three-entry chain whose first and third names are equal is cut to two
                    // entries, dropping the step back to the start.
                    if (AdditionalCount == 3 && nameDop[1] == nameDop[3]) AdditionalCount = 2;
                    kLineDop++;
                    bw4.Write(AdditionalCount);
                    for (j = 1; j <= AdditionalCount; j++)
                    {
                        bw4.Write(nameDop[j]);
                        bw4.Write(LinePointX[j]);
                        bw4.Write(LinePointY[j]);
                        bw4.Write(LinePointZ[j]);
                        bw4.Write(distDop[j]);
                        bw4.Write(AdditionalHorizontal[j]);
                        bw4.Write(AdditionalReversal[j]);
                        bw4.Write(LineHeightDiffs[j]);
                        bw4.Write(LineAzimuths[j]);
                    }
                    AdditionalCount = 0;
                }
                // Otherwise one chain is written per collected point: the point first, with zero
                // measurements, followed by the whole original chain. Example: chain A,B where
                // station A also observed known point K gives K,A,B.
                if (k == 0) continue;
                AdditionalCount = 0;
                for (j = 1; j <= k; j++)
                {
                    AdditionalCount++;
                    nameDop[AdditionalCount] = nameFin[j];
                    LinePointX[AdditionalCount] = xFin[j];
                    LinePointY[AdditionalCount] = yFin[j];
                    LinePointZ[AdditionalCount] = zFin[j];
                    distDop[AdditionalCount] = 0d;
                    AdditionalHorizontal[AdditionalCount] = 0d;
                    AdditionalReversal[AdditionalCount] = 0d;
                    LineHeightDiffs[AdditionalCount] = 0d;
                    LineAzimuths[AdditionalCount] = 0d;
                    for (k0 = 1; k0 <= kAdd; k0++)
                    {
                        AdditionalCount++;
                        nameDop[AdditionalCount] = nameAdd[k0];
                        LinePointX[AdditionalCount] = xAdd[k0];
                        LinePointY[AdditionalCount] = yAdd[k0];
                        LinePointZ[AdditionalCount] = zAdd[k0];
                        distDop[AdditionalCount] = distAdd[k0];
                        AdditionalHorizontal[AdditionalCount] = horAdd[k0];
                        AdditionalReversal[AdditionalCount] = revAdd[k0];
                        LineHeightDiffs[AdditionalCount] = dhAdd[k0];
                        LineAzimuths[AdditionalCount] = azAdd[k0];
                    }
                    // With kAdd = 2 the new chain has three entries. Example: K,A,B where K equals
                    // B is cut to K,A.
                    if (AdditionalCount == 3 && nameDop[1] == nameDop[3]) AdditionalCount = 2;
                    kLineDop++;
                    bw4.Write(AdditionalCount);
                    for (j0 = 1; j0 <= AdditionalCount; j0++)
                    {
                        bw4.Write(nameDop[j0]);
                        bw4.Write(LinePointX[j0]);
                        bw4.Write(LinePointY[j0]);
                        bw4.Write(LinePointZ[j0]);
                        bw4.Write(distDop[j0]);
                        bw4.Write(AdditionalHorizontal[j0]);
                        bw4.Write(AdditionalReversal[j0]);
                        bw4.Write(LineHeightDiffs[j0]);
                        bw4.Write(LineAzimuths[j0]);
                    }
                    AdditionalCount = 0;
                }
            }
            fs3.Close();
            br3.Close();
            fs4.Close();
            bw4.Close();
            // it1 counts the signatures of chains written in this pass. namePnt1 is reused to hold
            // them, which overwrites the line start names read from fileLine.
            int it1 = 0;
            if (!File.Exists(flineTopo)) return;
            // Third pass: chains go from flineTopo back into fileAdd. The groups are now searched
            // for a record whose station is the chain's last name and whose target is the name
            // before it, and the group's other known targets are collected.
            FileStream fs5 = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
            BinaryReader br5 = new BinaryReader(fs5);
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            FileStream fs6 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter bw6 = new BinaryWriter(fs6);
            kLineTopo = 0;
            for (i = 1; i <= kLineDop; i++)
            {
                kAdd = br5.ReadInt32();
                for (j = 1; j <= kAdd; j++)
                {
                    nameDop[j] = br5.ReadString();
                    LinePointX[j] = br5.ReadDouble();
                    LinePointY[j] = br5.ReadDouble();
                    LinePointZ[j] = br5.ReadDouble();
                    distDop[j] = br5.ReadDouble();
                    AdditionalHorizontal[j] = br5.ReadDouble();
                    AdditionalReversal[j] = br5.ReadDouble();
                    LineHeightDiffs[j] = br5.ReadDouble();
                    LineAzimuths[j] = br5.ReadDouble();
                }
                k = 0;
                for (j = 1; j <= d0; j++)
                {
                    k1j = LineStart[j];
                    k2j = LineEnd[j];
                    d = 0;
                    for (k0 = k1j; k0 <= k2j; k0++)
                    {
                        d++;
                        FirstPointName[d] = nameStat[k0];
                        FirstPointX[d] = xStat[k0];
                        FirstPointY[d] = yStat[k0];
                        FirstPointZ[d] = zStat[k0];
                        EndPointNames[d] = namePnt[k0];
                        SecondPointX[d] = PointX[k0];
                        SecondPointY[d] = PointY[k0];
                        GroupPointElevations[d] = PointZ[k0];
                        distDif[d] = distPnt[k0];
                        DifferenceHorizontal[d] = PointHorizontal[k0];
                        DifferenceVertical[d] = PointVertical[k0];
                    }
                    e = 0;
                    for (k0 = 1; k0 <= d; k0++)
                    {
                        if (FirstPointName[k0] == nameDop[kAdd] && EndPointNames[k0] == nameDop[kAdd - 1])
                        {
                            e = k0;
                            break;
                        }
                    }
                    if (e == 0) continue;
                    for (k0 = 1; k0 <= d; k0++)
                    {
                        if (e == k0) continue;
                        for (j0 = 1; j0 <= kPlus; j0++)
                        {
                            if (EndPointNames[k0] != nameNode[j0]) continue;
                            k++;
                            nameFin[k] = nameNode[j0];
                            xFin[k] = xNode[j0];
                            yFin[k] = yNode[j0];
                            zFin[k] = zNode[j0];
                            break;
                        }
                    }
                }
                // Without a neighbour the chain is kept as read, after the same three-entry cut,
                // but only if its signature is new.
                if (k == 0)
                {
                    AdditionalCount = kAdd;
                    if (AdditionalCount == 3 && nameDop[1] == nameDop[3]) AdditionalCount = 2;
                    // The signature joins the names, each prefixed by its length and a colon, so
                    // the boundaries between names stay unambiguous. Example: names AB and C give
                    // 2:AB1:C, while A and BC give 1:A2:BC.
                    sTmp = "";
                    for (j = 1; j <= AdditionalCount; j++)
                        sTmp = sTmp + nameDop[j].Length + ":" + nameDop[j];
                    d = 0;
                    if (it1 > 0)
                    {
                        for (j = 1; j <= it1; j++)
                        {
                            if (namePnt1[j] == sTmp)
                            {
                                d++;
                                break;
                            }
                        }
                    }
                    if (d > 0) continue;
                    it1++;
                    namePnt1[it1] = sTmp;
                    kLineTopo++;
                    bw6.Write(AdditionalCount);
                    for (j = 1; j <= AdditionalCount; j++)
                    {
                        bw6.Write(nameDop[j]);
                        bw6.Write(LinePointX[j]);
                        bw6.Write(LinePointY[j]);
                        bw6.Write(LinePointZ[j]);
                        bw6.Write(distDop[j]);
                        bw6.Write(AdditionalHorizontal[j]);
                        bw6.Write(AdditionalReversal[j]);
                        bw6.Write(LineHeightDiffs[j]);
                        bw6.Write(LineAzimuths[j]);
                    }
                    AdditionalCount = 0;
                }
                // Otherwise each collected point is appended as one extra entry after the chain's
                // last entry, overwriting slot kAdd+1 each time. Every result passes the same cut
                // and signature check, and e counts the duplicates skipped.
                if (k == 0) continue;
                e = 0;
                for (j = 1; j <= k; j++)
                {
                    AdditionalCount = kAdd;
                    AdditionalCount++;
                    nameDop[AdditionalCount] = nameFin[j];
                    LinePointX[AdditionalCount] = xFin[j];
                    LinePointY[AdditionalCount] = yFin[j];
                    LinePointZ[AdditionalCount] = zFin[j];
                    distDop[AdditionalCount] = 0d;
                    AdditionalHorizontal[AdditionalCount] = 0d;
                    AdditionalReversal[AdditionalCount] = 0d;
                    LineHeightDiffs[AdditionalCount] = 0d;
                    LineAzimuths[AdditionalCount] = 0d;
                    // The cut applies here only when the read chain had two entries. Example: A,B
                    // plus K where K equals A becomes A,B.
                    if (AdditionalCount == 3 && nameDop[1] == nameDop[3]) AdditionalCount = 2;
                    sTmp = "";
                    for (k0 = 1; k0 <= AdditionalCount; k0++)
                        sTmp = sTmp + nameDop[k0].Length + ":" + nameDop[k0];
                    d = 0;
                    if (it1 > 0)
                    {
                        for (k0 = 1; k0 <= it1; k0++)
                        {
                            if (namePnt1[k0] == sTmp)
                            {
                                d++;
                                break;
                            }
                        }
                    }
                    if (d > 0)
                    {
                        e++;
                        continue;
                    }
                    it1++;
                    namePnt1[it1] = sTmp;
                    kLineTopo++;
                    bw6.Write(AdditionalCount);
                    for (k0 = 1; k0 <= AdditionalCount; k0++)
                    {
                        bw6.Write(nameDop[k0]);
                        bw6.Write(LinePointX[k0]);
                        bw6.Write(LinePointY[k0]);
                        bw6.Write(LinePointZ[k0]);
                        bw6.Write(distDop[k0]);
                        bw6.Write(AdditionalHorizontal[k0]);
                        bw6.Write(AdditionalReversal[k0]);
                        bw6.Write(LineHeightDiffs[k0]);
                        bw6.Write(LineAzimuths[k0]);
                    }
                    AdditionalCount = 0;
                }
            }
            br5.Close();
            fs5.Close();
            bw6.Close();
            fs6.Close();

            if (!File.Exists(fileAdd)) return;
            FileStream fs7 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            // Last pass: chains are read from fileAdd and written to flineTopo, this time preceded
            // by the chain count kLineTopo.
            BinaryReader br7 = new BinaryReader(fs7);
            if (File.Exists(flineTopo)) File.Delete(flineTopo);
            FileStream fs8 = new FileStream(flineTopo, FileMode.CreateNew);
            BinaryWriter bw8 = new BinaryWriter(fs8);
            bw8.Write(kLineTopo);
            for (i = 1; i <= kLineTopo; i++)
            {
                AdditionalCount = br7.ReadInt32();
                for (j = 1; j <= AdditionalCount; j++)
                {
                    nameDop[j] = br7.ReadString();
                    LinePointX[j] = br7.ReadDouble();
                    LinePointY[j] = br7.ReadDouble();
                    LinePointZ[j] = br7.ReadDouble();
                    distDop[j] = br7.ReadDouble();
                    AdditionalHorizontal[j] = br7.ReadDouble();
                    AdditionalReversal[j] = br7.ReadDouble();
                    LineHeightDiffs[j] = br7.ReadDouble();
                    LineAzimuths[j] = br7.ReadDouble();
                }

                // Only interior entries are worked on, because each needs neighbours on both
                // sides; a two-entry chain passes through unchanged. For each group, the record
                // with station nameDop[j] and target nameDop[j-1] fills entry j-1.
                for (j = 2; j < AdditionalCount; j++)
                {
                    for (k = 1; k <= d0; k++)
                    {
                        k1j = LineStart[k];
                        k2j = LineEnd[k];
                        d = 0;
                        for (k0 = k1j; k0 <= k2j; k0++)
                        {
                            d++;
                            FirstPointName[d] = nameStat[k0];
                            FirstPointX[d] = xStat[k0];
                            FirstPointY[d] = yStat[k0];
                            FirstPointZ[d] = zStat[k0];
                            EndPointNames[d] = namePnt[k0];
                            SecondPointX[d] = PointX[k0];
                            SecondPointY[d] = PointY[k0];
                            GroupPointElevations[d] = PointZ[k0];
                            distDif[d] = distPnt[k0];
                            DifferenceHorizontal[d] = PointHorizontal[k0];
                            DifferenceVertical[d] = PointVertical[k0];
                        }
                        e = 0;
                        for (k0 = 1; k0 <= d; k0++)
                        {
                            if (nameDop[j] == FirstPointName[k0] && nameDop[j - 1] == EndPointNames[k0])
                            {
                                e++;
                                angle = 0d;
                                DeltaX = LinePointX[j] - LinePointX[j - 1];
                                DeltaY = LinePointY[j] - LinePointY[j - 1];
                                angle = Math.Atan2(DeltaY, DeltaX);
                                if (angle < 0d) angle += 2.0d * Pi;
                                // Entry j-1 takes that record's distance, its horizontal value as
                                // reversal, its vertical value negated, and the azimuth from j-1
                                // to j. Example: in chain A,B,C at j = 2, record B→A fills entry
                                // A.
                                distDop[j - 1] = distDif[k0];
                                AdditionalReversal[j - 1] = DifferenceHorizontal[k0];
                                LineHeightDiffs[j - 1] = -DifferenceVertical[k0];
                                LineAzimuths[j - 1] = angle;
                                break;
                            }
                        }
                        // The forward record is looked for only in a group where the backward
                        // record was found. Record B→C then fills entry B with distance,
                        // horizontal value, zero reversal, vertical value and the azimuth from B
                        // to C. Finding both ends the group search for this j; finding only the
                        // backward record moves on to the next group.
                        if (e != 0)
                        {
                            e = 0;
                            for (k0 = 1; k0 <= d; k0++)
                            {
                                if (nameDop[j] == FirstPointName[k0] && nameDop[j + 1] == EndPointNames[k0])
                                {
                                    e++;
                                    angle = 0d;
                                    DeltaX = LinePointX[j + 1] - LinePointX[j];
                                    DeltaY = LinePointY[j + 1] - LinePointY[j];
                                    angle = Math.Atan2(DeltaY, DeltaX);
                                    if (angle < 0d) angle += 2.0d * Pi;
                                    distDop[j] = distDif[k0];
                                    AdditionalHorizontal[j] = DifferenceHorizontal[k0];
                                    AdditionalReversal[j] = 0d;
                                    LineHeightDiffs[j] = DifferenceVertical[k0];
                                    LineAzimuths[j] = angle;
                                    break;
                                }
                            }
                            if (e > 0) break;
                        }
                    }
                }
                bw8.Write(AdditionalCount);
                for (j = 1; j <= AdditionalCount; j++)
                {
                    // Before writing, each entry that names a known point with a nonzero Z takes
                    // that Z. A known point whose Z is 0 leaves the chain's value unchanged.
                    for (k = 1; k <= GeoCount; k++)
                    {
                        if (nameDop[j] == nameGeo[k] && GeoZ[k] != 0d)
                        {
                            LinePointZ[j] = GeoZ[k];
                            break;
                        }
                    }
                    bw8.Write(nameDop[j]);
                    bw8.Write(LinePointX[j]);
                    bw8.Write(LinePointY[j]);
                    bw8.Write(LinePointZ[j]);
                    bw8.Write(distDop[j]);
                    bw8.Write(AdditionalHorizontal[j]);
                    bw8.Write(AdditionalReversal[j]);
                    bw8.Write(LineHeightDiffs[j]);
                    bw8.Write(LineAzimuths[j]);
                }
            }
            bw8.Close();
            fs8.Close();
            br7.Close();
            fs7.Close();

            // LineForming is reached only when no early return happened, and it is called after
            // all the file streams above have been closed.
            LineForming();

        }
    }
}
