/*
 * Builds survey point sequences from binary input files in several passes over shared 1-based
 * arrays. LineTopology loads points, paired measurements and grouped profile records, and adds
 * unlisted line ends and pass-through points to the file at fileNode. It then chains the
 * measurements into sequences that end on known points and writes them to fileAdd. Later passes
 * alternate between fileAdd and flineTopo: they extend sequences through profile stations to other
 * known targets, drop repeats, and fill distances, readings, height differences and azimuths from
 * profile records. LineForming runs only when none of the early returns is taken.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyProfile
{
    public partial class MyClass
    {
        #region БЛОК ПРОФИЛЯ
        // ПОСТРОЕНИЕ ТОПОЛОГИИ ЛИНИЙ
        public void LineTopology()
        {
            // The single-letter locals are reused with different meanings in each phase. f and h
            // are match flags or running counts. e counts added points and later ends the chain
            // walk. g counts used measurement lines and later counts distinct sequence signatures.
            // m keeps the profile group count for every later pass.
            int i, j, k, f, h, n, m, e, g, c, p, q, i1, i2;
            double angle = 0;

            e = 0;
            f = 0;
            h = 0;
            k = 0;
            n = 0;
            m = 0;
            // g must start at 0 because the chaining pass treats indLine[1..g] as the list of
            // measurement lines already used.
            g = 0;

            // GeoCount stays 0 when the file at GeoGeoFilePath is absent, so every later lookup
            // against nameGeo is skipped.
            GeoCount = 0;
            if (File.Exists(GeoGeoFilePath))
            {
                FileStream fgeoFile = new FileStream(GeoGeoFilePath, FileMode.Open, FileAccess.Read);
                BinaryReader geoReader = new BinaryReader(fgeoFile);
                // The layout is an Int32 count, then per record a BinaryWriter string, X, Y, Z as
                // doubles and an Int32 code. Arrays are filled from index 1 to match the 1-based
                // loops used throughout.
                GeoCount = geoReader.ReadInt32();
                for (i = 1; i <= GeoCount; i++)
                {
                    nameGeo[i] = geoReader.ReadString();
                    GeoX[i] = geoReader.ReadDouble();
                    GeoY[i] = geoReader.ReadDouble();
                    GeoZ[i] = geoReader.ReadDouble();
                    nGeoCode[i] = geoReader.ReadInt32();
                }
                geoReader.Close();
                fgeoFile.Close();
            }

            // The file at fileNode uses the same layout without the trailing code. kNode is also
            // the append position when points are added further down.
            kNode = 0;
            if (File.Exists(fileNode))
            {
                FileStream fnFile = new FileStream(fileNode, FileMode.Open, FileAccess.Read);
                BinaryReader fnReader = new BinaryReader(fnFile);
                kNode = fnReader.ReadInt32();
                if (kNode > 0)
                {
                    for (i = 1; i <= kNode; i++)
                    {
                        nameNode[i] = fnReader.ReadString();
                        xNode[i] = fnReader.ReadDouble();
                        yNode[i] = fnReader.ReadDouble();
                        zNode[i] = fnReader.ReadDouble();
                    }
                }
                fnReader.Close();
                fnFile.Close();
            }

            // Each measurement record holds two endpoint names with coordinates, followed by an
            // averaged distance, horizontal reading and vertical value. While reading, kAdd
            // collects the distinct endpoint names in first-seen order, with coordinates from the
            // first record that mentions each name.
            kLine = 0;
            kAdd = 0;
            if (File.Exists(fileLine))
            {
                FileStream flFile = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
                BinaryReader flReader = new BinaryReader(flFile);
                kLine = flReader.ReadInt32();
                for (i = 1; i <= kLine; i++)
                {
                    namePnt1[i] = flReader.ReadString();
                    Point1X[i] = flReader.ReadDouble();
                    Point1Y[i] = flReader.ReadDouble();
                    Point1Z[i] = flReader.ReadDouble();
                    namePnt2[i] = flReader.ReadString();
                    Point2X[i] = flReader.ReadDouble();
                    Point2Y[i] = flReader.ReadDouble();
                    Point2Z[i] = flReader.ReadDouble();
                    distAver[i] = flReader.ReadDouble();
                    horAver[i] = flReader.ReadDouble();
                    verAver[i] = flReader.ReadDouble();
                    f = 0;
                    h = 0;
                    // f counts earlier entries equal to the first endpoint and h counts those
                    // equal to the second; a name is appended only while its counter stays 0.
                    // Matching uses string ==, which is exact and case-sensitive. Example: lines
                    // A-B then B-C give A and B from the first record; in the second, B matches so
                    // f is 1 and only C is appended, leaving A, B, C.
                    if (kAdd > 0)
                    {
                        for (j = 1; j <= kAdd; j++)
                        {
                            if (nameAdd[j] == namePnt1[i])
                            {
                                f++;
                            }
                            else
                            {
                                if (nameAdd[j] == namePnt2[i])
                                {
                                    h++;
                                }
                            }
                        }
                    }
                    if (f == 0)
                    {
                        kAdd++;
                        nameAdd[kAdd] = namePnt1[i];
                        xAdd[kAdd] = Point1X[i];
                        yAdd[kAdd] = Point1Y[i];
                        zAdd[kAdd] = Point1Z[i];
                    }
                    if (h == 0)
                    {
                        kAdd++;
                        nameAdd[kAdd] = namePnt2[i];
                        xAdd[kAdd] = Point2X[i];
                        yAdd[kAdd] = Point2Y[i];
                        zAdd[kAdd] = Point2Z[i];
                    }
                }
                flReader.Close();
                flFile.Close();
            }

            // Without measurement lines nothing is written, the file at fileNode is left as read,
            // and LineForming is not reached.
            if (kLine == 0)
            {
                return;
            }

            // ПОИСК КОЛИЧЕСТВА УПОМИНАНИЙ КАЖДОГО пикета В ПРЕПОЯСОВКАХ
            for (i = 1; i <= kAdd; i++)
            {
                // indLine[i] becomes the number of line ends that carry this name. Example: lines
                // A-B and B-C give A 1, B 2, C 1, so A and C are open ends and B is a pass-through
                // point. These counts stay valid only until the chaining pass reuses indLine as
                // its list of used lines.
                indLine[i] = 0;
                for (j = 1; j <= kLine; j++)
                {
                    if (nameAdd[i] == namePnt1[j])
                    {
                        indLine[i] = indLine[i] + 1;
                    }
                    if (nameAdd[i] == namePnt2[j])
                    {
                        indLine[i] = indLine[i] + 1;
                    }
                }
            }

            // ЗАПИСЬ "ЛИШНИХ" ПУНКТОВ В БАЗУ ПУНКТОВ
            for (i = 1; i <= kAdd; i++)
            {
                // A name mentioned fewer than two times is an open line end. It is added to the
                // point list only when the name is in neither nameGeo nor nameNode, and it takes
                // the coordinates read from the measurement file. e counts these additions so that
                // the file is rewritten only when something changed.
                if (indLine[i] < 2)
                {
                    f = 0;
                    for (j = 1; j <= GeoCount; j++)
                    {
                        if (nameAdd[i] == nameGeo[j])
                        {
                            f++;
                            break;
                        }
                    }

                    if (f <= 0)
                    {
                        if (kNode > 0)
                        {
                            for (j = 1; j <= kNode; j++)
                            {
                                if (nameAdd[i] == nameNode[j])
                                {
                                    f++;
                                    break;
                                }
                            }
                        }
                        if (f <= 0)
                        {
                            e++;
                            kNode++;
                            nameNode[kNode] = nameAdd[i];
                            xNode[kNode] = xAdd[i];
                            yNode[kNode] = yAdd[i];
                            zNode[kNode] = zAdd[i];
                        }
                    }
                }
            }

            if (e > 0)
            {
                // The file is deleted first because FileMode.CreateNew throws an IOException when
                // the file already exists. The whole list is rewritten in the count-then-records
                // layout read above: the old entries followed by the new ones.
                if (File.Exists(fileNode))
                {
                    File.Delete(fileNode);
                }
                FileStream fnFile = new FileStream(fileNode, FileMode.CreateNew);
                BinaryWriter fnWriter = new BinaryWriter(fnFile);
                fnWriter.Write(kNode);
                if (kNode > 0)
                {
                    for (i = 1; i <= kNode; i++)
                    {
                        fnWriter.Write(nameNode[i]);
                        fnWriter.Write(xNode[i]);
                        fnWriter.Write(yNode[i]);
                        fnWriter.Write(zNode[i]);
                    }
                }
                fnWriter.Close();
                fnFile.Close();
            }

            // ДОБОР ПРЕПОЯСОВОК ИЗ ПРОФИЛЕЙ ПОВЕРХНОСТИ
            e = 0;
            // e is reset so that the second rewrite reflects only additions made in the profile
            // pass. m stays 0 when fileForm is missing, which ends the method before any sequence
            // is written.
            m = 0;
            if (File.Exists(fileForm))
            {
                FileStream ffFile = new FileStream(fileForm, FileMode.Open, FileAccess.Read);
                BinaryReader ffReader = new BinaryReader(ffFile);
                h = 0;
                // The profile file holds m groups, each an Int32 record count followed by records
                // with station name and X, Y, Z, target name and X, Y, Z, then distance,
                // horizontal and vertical readings. Records are staged in the Line1Points arrays
                // and appended to the flat nameStat arrays. h runs across all groups, so group
                // boundaries survive only through WellPointCount.
                m = ffReader.ReadInt32();
                for (i = 1; i <= m; i++)
                {
                    n = ffReader.ReadInt32();
                    for (j = 1; j <= n; j++)
                    {
                        Line1Points[j] = ffReader.ReadString();
                        x1Pnt[j] = ffReader.ReadDouble();
                        y1Pnt[j] = ffReader.ReadDouble();
                        StartPointZ[j] = ffReader.ReadDouble();
                        EndPointNames[j] = ffReader.ReadString();
                        x2Pnt[j] = ffReader.ReadDouble();
                        y2Pnt[j] = ffReader.ReadDouble();
                        EndPointZ[j] = ffReader.ReadDouble();
                        distDif[j] = ffReader.ReadDouble();
                        HorizontalDifference[j] = ffReader.ReadDouble();
                        VerticalDifference[j] = ffReader.ReadDouble();
                    }
                    // WellPointCount[i] keeps the group size only until the index ranges below are
                    // derived; the chaining pass later reuses this array as scratch for candidate
                    // line numbers.
                    WellPointCount[i] = n;
                    for (k = 1; k <= n; k++)
                    {
                        h++;
                        nameStat[h] = Line1Points[k];
                        xStat[h] = x1Pnt[k];
                        yStat[h] = y1Pnt[k];
                        zStat[h] = StartPointZ[k];
                        namePnt[h] = EndPointNames[k];
                        PointX[h] = x2Pnt[k];
                        PointY[h] = y2Pnt[k];
                        PointZ[h] = EndPointZ[k];
                        distPnt[h] = distDif[k];
                        PointHorizontalAngles[h] = HorizontalDifference[k];
                        PointVerticalAngles[h] = VerticalDifference[k];
                    }
                }
                ffReader.Close();
                ffFile.Close();
            }

            // Without profile groups the method returns here, after the first rewrite of fileNode
            // and before any sequence file is produced.
            if (m == 0)
            {
                return;
            }

            // LineStartIndex and LineEndIndex give each group's inclusive slice of the flat
            // arrays. Example: group sizes 3 and 4 give 1..3 and 4..7. Every later pass copies one
            // slice back into the Line1Points arrays so it can search a single group.
            LineStartIndex[1] = 1;
            LineEndIndex[1] = WellPointCount[1];
            if (m > 1)
            {
            for (j = 2; j <= m; j++)
            {
                LineStartIndex[j] = LineEndIndex[j - 1] + 1;
                LineEndIndex[j] = LineEndIndex[j - 1] + WellPointCount[j];
            }
            }

            for (i = 1; i <= kAdd; i++)
            {
                // A pass-through point (two or more mentions) is added to the stored points unless
                // its name equals the station name of some group's first record or is already in
                // nameNode. The nameGeo list is not consulted in this check.
                if (indLine[i] > 1)
                {
                    f = 0;
                    for (j = 1; j <= m; j++)
                    {
                        k = LineStartIndex[j];
                        if (nameAdd[i] == nameStat[k])
                        {
                            f++;
                            break;
                        }
                    }

                    if (f <= 0)
                    {
                        if (kNode > 0)
                        {
                            for (j = 1; j <= kNode; j++)
                            {
                                if (nameAdd[i] == nameNode[j])
                                {
                                    f++;
                                    break;
                                }
                            }
                        }
                        if (f <= 0)
                        {
                            e++;
                            kNode++;
                            nameNode[kNode] = nameAdd[i];
                            xNode[kNode] = xAdd[i];
                            yNode[kNode] = yAdd[i];
                            zNode[kNode] = zAdd[i];
                        }
                    }
                }
            }

            // This repeats the rewrite of fileNode, and runs only when the profile-based check
            // added a point.
            if (e > 0)
            {
                if (File.Exists(fileNode))
                {
                    File.Delete(fileNode);
                }
                FileStream fnFile = new FileStream(fileNode, FileMode.CreateNew);
                BinaryWriter fnWriter = new BinaryWriter(fnFile);
                fnWriter.Write(kNode);
                if (kNode > 0)
                {
                    for (i = 1; i <= kNode; i++)
                    {
                        fnWriter.Write(nameNode[i]);
                        fnWriter.Write(xNode[i]);
                        fnWriter.Write(yNode[i]);
                        fnWriter.Write(zNode[i]);
                    }
                }
                fnWriter.Close();
                fnFile.Close();
            }

            // The lookup list is rebuilt as every nameGeo point followed by every stored point and
            // copied into nameNode. From here on, nameNode[1..kPlus] is the set of known points,
            // while kNode still counts only the stored ones. A name present in both lists resolves
            // to its nameGeo entry, because every lookup stops at the first match.
            kAdd = GeoCount;
            for (i = 1; i <= GeoCount; i++)
            {
                nameAdd[i] = nameGeo[i];
                xAdd[i] = GeoX[i];
                yAdd[i] = GeoY[i];
                zAdd[i] = GeoZ[i];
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

            // fileAdd is recreated empty. Sequences written to it carry no header, so kLineTopo
            // must count every write for the next pass to read the right number back. Each point
            // record is name, X, Y, Z, distance, horizontal reading, reverse reading, height
            // difference and azimuth.
            if (File.Exists(fileAdd))
            {
                File.Delete(fileAdd);
            }
            FileStream faFile = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter faWriter = new BinaryWriter(faFile);

            kLineTopo = 0;
            DopCount = 0;
            // Each measurement line not yet in indLine[1..g] starts a new sequence, and lines
            // pulled into a sequence are appended to indLine so the outer loop skips them.
            // Membership is a linear scan, so the pass grows with the square of the line count.
            for (i = 1; i <= kLine; i++)
            {
                f = 0;
                if (g > 0)
                {
                    for (j = 1; j <= g; j++)
                    {
                        if (indLine[j] == i)
                        {
                            f++;
                            break;
                        }
                    }
                }

                if (f <= 0)
                {
                    g++;
                    indLine[g] = i;

                    nameBeg = namePnt1[i];
                    nameEnd = namePnt2[i];
                    // When an endpoint name matches a known point, its coordinates are replaced
                    // with the known-point values. The values from the measurement file remain
                    // only for names that are not in nameNode[1..kPlus].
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

                    // f becomes 1 when the second endpoint is a known point. That decides below
                    // whether this line is complete by itself or has to be continued through other
                    // lines.
                    f = 0;
                    for (j = 1; j <= kPlus; j++)
                    {
                        if (namePnt2[i] == nameNode[j])
                        {
                            f++;
                            Point2X[i] = xNode[j];
                            Point2Y[i] = yNode[j];
                            Point2Z[i] = zNode[j];
                            break;
                        }
                    }

                    angle = 0;
                    // The azimuth is computed only when all four planar coordinates are nonzero;
                    // otherwise it stays 0. Atan2 measures from the X axis toward Y, and negative
                    // results get 2 * Pi added. Example: ΔX = 0 and ΔY = 10 give π/2, which is
                    // kept as is; ΔY = -10 gives -π/2, which is shifted.
                    if (Point1X[i] != 0 && Point1Y[i] != 0 && Point2X[i] != 0 && Point2Y[i] != 0)
                    {
                        DeltaX = Point2X[i] - Point1X[i];
                        DeltaY = Point2Y[i] - Point1Y[i];
                            angle = Math.Atan2(DeltaY, DeltaX);
                            if (angle < 0)
                            {
                                angle = angle + 2 * Pi;
                            }
                    }

                    // DopCount is 0 here because every branch below resets it after writing. The
                    // start point carries the line's averaged distance, horizontal reading,
                    // vertical value and azimuth. The end point gets zeros until the final pass
                    // fills them from profile records.
                    DopCount++;
                    nameDop[DopCount] = namePnt1[i];
                    DopX[DopCount] = Point1X[i];
                    DopY[DopCount] = Point1Y[i];
                    DopZ[DopCount] = Point1Z[i];
                    distDop[DopCount] = distAver[i];
                    LinePointHorizontal[DopCount] = horAver[i];
                    LinePointReverse[DopCount] = 0;
                    DopHeightDifference[DopCount] = verAver[i];
                    DopAzimuth[DopCount] = angle;

                    DopCount++;
                    nameDop[DopCount] = namePnt2[i];
                    DopX[DopCount] = Point2X[i];
                    DopY[DopCount] = Point2Y[i];
                    DopZ[DopCount] = Point2Z[i];
                    distDop[DopCount] = 0;
                    LinePointHorizontal[DopCount] = 0;
                    LinePointReverse[DopCount] = 0;
                    DopHeightDifference[DopCount] = 0;
                    DopAzimuth[DopCount] = 0;

                    // ПЕРВЫЙ ПРОХОД ПОИСКА И ОБЪЕДИНЕНИЯ ПРЕПОЯСОВОК
                    // ЕСЛИ ПОСЛЕДУЮЩАЯ ПРЕПОЯСОВКА ПРОДОЛЖАЕТ ТЕКУЩУЮ
                    if (f > 0)
                    {
                        // A line whose second end is a known point is written as a complete
                        // two-point sequence, and kLineTopo counts it.
                        kLineTopo++;
                        faWriter.Write(DopCount);
                        for (j = 1; j <= DopCount; j++)
                        {
                            faWriter.Write(nameDop[j]);
                            faWriter.Write(DopX[j]);
                            faWriter.Write(DopY[j]);
                            faWriter.Write(DopZ[j]);
                            faWriter.Write(distDop[j]);
                            faWriter.Write(LinePointHorizontal[j]);
                            faWriter.Write(LinePointReverse[j]);
                            faWriter.Write(DopHeightDifference[j]);
                            faWriter.Write(DopAzimuth[j]);
                        }
                        DopCount = 0;
                    }
                    else
                    {
                        // c counts continuation lines that end on a known point. This first scan
                        // takes each unused line that starts at nameEnd and whose far end is
                        // known. It refreshes that far end's coordinates and records the line
                        // index in WellPointCount.
                        c = 0;
                        h = 0;
                        for (j = 1; j <= kLine; j++)
                        {
                            f = 0;
                            if (g > 0)
                            {
                                for (k = 1; k <= g; k++)
                                {
                                    if (indLine[k] == j)
                                    {
                                        f++;
                                        break;
                                    }
                                }
                            }
                            if (f <= 0)
                            {
                                if (namePnt1[j] == nameEnd)
                                {
                                    f = 0;
                                    for (k = 1; k <= kPlus; k++)
                                    {
                                        if (namePnt2[j] == nameNode[k])
                                        {
                                            f++;
                                            c++;
                                            Point2X[j] = xNode[k];
                                            Point2Y[j] = yNode[k];
                                            Point2Z[j] = zNode[k];
                                            break;
                                        }
                                    }
                                    if (f > 0)
                                    {
                                        h++;
                                        WellPointCount[h] = j;
                                    }
                                }
                            }
                        }
                        if (h > 0)
                        {
                            for (j = 1; j <= h; j++)
                            {
                                p = WellPointCount[j];
                                // Setting DopCount to 2 keeps the current line's two entries and
                                // appends the continuation's far end, so each continuation gives
                                // its own three-point sequence. Example: A-B with B unknown, plus
                                // B-C and B-D with C and D known, writes A,B,C and A,B,D. Each
                                // line used here is marked in indLine so it never starts or joins
                                // another sequence.
                                DopCount = 2;
                                DopCount++;
                                nameDop[DopCount] = namePnt2[p];
                                DopX[DopCount] = Point2X[p];
                                DopY[DopCount] = Point2Y[p];
                                DopZ[DopCount] = Point2Z[p];
                                distDop[DopCount] = 0;
                                LinePointHorizontal[DopCount] = 0;
                                LinePointReverse[DopCount] = 0;
                                DopHeightDifference[DopCount] = 0;
                                DopAzimuth[DopCount] = 0;
                                g++;
                                indLine[g] = p;
                                kLineTopo++;
                                faWriter.Write(DopCount);
                                for (k = 1; k <= DopCount; k++)
                                {
                                    faWriter.Write(nameDop[k]);
                                    faWriter.Write(DopX[k]);
                                    faWriter.Write(DopY[k]);
                                    faWriter.Write(DopZ[k]);
                                    faWriter.Write(distDop[k]);
                                    faWriter.Write(LinePointHorizontal[k]);
                                    faWriter.Write(LinePointReverse[k]);
                                    faWriter.Write(DopHeightDifference[k]);
                                    faWriter.Write(DopAzimuth[k]);
                                }
                                DopCount = 0;
                            }
                        }
                        // The second scan handles lines recorded in the opposite direction. Their
                        // second end equals nameEnd and their first end is a known point, so that
                        // first end is appended instead.
                        h = 0;
                        for (j = 1; j <= kLine; j++)
                        {
                            f = 0;
                            if (g > 0)
                            {
                                for (k = 1; k <= g; k++)
                                {
                                    if (indLine[k] == j)
                                    {
                                        f++;
                                        break;
                                    }
                                }
                            }
                            if (f <= 0)
                            {
                                if (namePnt2[j] == nameEnd)
                                {
                                    f = 0;
                                    for (k = 1; k <= kPlus; k++)
                                    {
                                        if (namePnt1[j] == nameNode[k])
                                        {
                                            f++;
                                            c++;
                                            Point1X[j] = xNode[k];
                                            Point1Y[j] = yNode[k];
                                            Point1Z[j] = zNode[k];
                                            break;
                                        }
                                    }
                                    if (f > 0)
                                    {
                                        h++;
                                        WellPointCount[h] = j;
                                    }
                                }
                            }
                        }
                        if (h > 0)
                        {
                            for (j = 1; j <= h; j++)
                            {
                                p = WellPointCount[j];
                                DopCount = 2;
                                DopCount++;
                                nameDop[DopCount] = namePnt1[p];
                                DopX[DopCount] = Point1X[p];
                                DopY[DopCount] = Point1Y[p];
                                DopZ[DopCount] = Point1Z[p];
                                distDop[DopCount] = 0;
                                LinePointHorizontal[DopCount] = 0;
                                LinePointReverse[DopCount] = 0;
                                DopHeightDifference[DopCount] = 0;
                                DopAzimuth[DopCount] = 0;
                                g++;
                                indLine[g] = p;
                                kLineTopo++;
                                faWriter.Write(DopCount);
                                for (k = 1; k <= DopCount; k++)
                                {
                                    faWriter.Write(nameDop[k]);
                                    faWriter.Write(DopX[k]);
                                    faWriter.Write(DopY[k]);
                                    faWriter.Write(DopZ[k]);
                                    faWriter.Write(distDop[k]);
                                    faWriter.Write(LinePointHorizontal[k]);
                                    faWriter.Write(LinePointReverse[k]);
                                    faWriter.Write(DopHeightDifference[k]);
                                    faWriter.Write(DopAzimuth[k]);
                                }
                                DopCount = 0;
                            }
                        }

                        // When no single continuation reaches a known point, the chain is walked
                        // forward. Each round appends the far end of every unused line touching
                        // nameEnd, in either direction, with zero measurements, and marks those
                        // lines as used. Example: A-B, B-C and C-K with only A and K known take
                        // two rounds, appending C and then K, and write A,B,C,K.
                        if (c <= 0)
                        {
                            e = 0;
                            while (e == 0)
                            {
                                q = DopCount;
                                for (j = 1; j <= kLine; j++)
                                {
                                    f = 0;
                                    if (g > 0)
                                    {
                                        for (k = 1; k <= g; k++)
                                        {
                                            if (indLine[k] == j)
                                            {
                                                f++;
                                                break;
                                            }
                                        }
                                    }
                                    if (f <= 0)
                                    {
                                        if (namePnt1[j] == nameEnd)
                                        {
                                            DopCount++;
                                            nameDop[DopCount] = namePnt2[j];
                                            DopX[DopCount] = Point2X[j];
                                            DopY[DopCount] = Point2Y[j];
                                            DopZ[DopCount] = Point2Z[j];
                                            distDop[DopCount] = 0;
                                            LinePointHorizontal[DopCount] = 0;
                                            LinePointReverse[DopCount] = 0;
                                            DopHeightDifference[DopCount] = 0;
                                            DopAzimuth[DopCount] = 0;
                                            g++;
                                            indLine[g] = j;
                                        }

                                        if (namePnt2[j] == nameEnd)
                                        {
                                            DopCount++;
                                            nameDop[DopCount] = namePnt1[j];
                                            DopX[DopCount] = Point1X[j];
                                            DopY[DopCount] = Point1Y[j];
                                            DopZ[DopCount] = Point1Z[j];
                                            distDop[DopCount] = 0;
                                            LinePointHorizontal[DopCount] = 0;
                                            LinePointReverse[DopCount] = 0;
                                            DopHeightDifference[DopCount] = 0;
                                            DopAzimuth[DopCount] = 0;
                                            g++;
                                            indLine[g] = j;
                                        }
                                    }
                                }

                                if (DopCount == q)
                                {
                                    DopCount = 0;
                                    break;
                                }

                                // Only the last appended entry is tested. If it is unknown,
                                // nameBeg and nameEnd move to the last two entries and another
                                // round follows. If it is known, the chain is written and e ends
                                // the loop. When several lines touch nameEnd in one round, the
                                // walk continues from whichever was appended last.
                                f = 0;
                                for (j = 1; j <= kPlus; j++)
                                {
                                    if (nameDop[DopCount] == nameNode[j])
                                    {
                                        f++;
                                        break;
                                    }
                                }
                                if (f == 0)
                                {
                                    nameBeg = nameDop[DopCount - 1];
                                    nameEnd = nameDop[DopCount];
                                }
                                else
                                {
                                    e++;
                                    kLineTopo++;
                                    faWriter.Write(DopCount);
                                    for (j = 1; j <= DopCount; j++)
                                    {
                                        faWriter.Write(nameDop[j]);
                                        faWriter.Write(DopX[j]);
                                        faWriter.Write(DopY[j]);
                                        faWriter.Write(DopZ[j]);
                                        faWriter.Write(distDop[j]);
                                        faWriter.Write(LinePointHorizontal[j]);
                                        faWriter.Write(LinePointReverse[j]);
                                        faWriter.Write(DopHeightDifference[j]);
                                        faWriter.Write(DopAzimuth[j]);
                                    }
                                    DopCount = 0;
                                }
                            }
                        }

                    }
                }
            }

            // The writer is closed here because fileAdd is reopened for reading just below.
            faWriter.Close();
            faFile.Close();

            if (!File.Exists(fileAdd))
            {
                return;
            }

            // КРАТНОСТЬ ПЕРЕХОДОВ



            FileStream fFile = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            // This pass reads back the kLineTopo sequences from fileAdd and extends each one
            // backwards from its first point. Results go to flineTopo, again without a header, and
            // kLineDop counts the writes.
            BinaryReader fReader = new BinaryReader(fFile);

            if (File.Exists(flineTopo))
            {
                File.Delete(flineTopo);
            }
            FileStream ftFile = new FileStream(flineTopo, FileMode.CreateNew);
            BinaryWriter ftWriter = new BinaryWriter(ftFile);

            kLineDop = 0;
            for (i = 1; i <= kLineTopo; i++)
            {
                kAdd = fReader.ReadInt32();
                for (j = 1; j <= kAdd; j++)
                {
                    nameAdd[j] = fReader.ReadString();
                    xAdd[j] = fReader.ReadDouble();
                    yAdd[j] = fReader.ReadDouble();
                    zAdd[j] = fReader.ReadDouble();
                    distAdd[j] = fReader.ReadDouble();
                    horAdd[j] = fReader.ReadDouble();
                    revAdd[j] = fReader.ReadDouble();
                    dhAdd[j] = fReader.ReadDouble();
                    azAdd[j] = fReader.ReadDouble();
                }

                h = 0;
                // h counts the alternative known start points found over all profile groups for
                // the current sequence.
                for (k = 1; k <= m; k++)
                {
                    i1 = LineStartIndex[k];
                    i2 = LineEndIndex[k];
                    n = 0;
                    for (f = i1; f <= i2; f++)
                    {
                        n++;
                        Line1Points[n] = nameStat[f];
                        x1Pnt[n] = xStat[f];
                        y1Pnt[n] = yStat[f];
                        StartPointZ[n] = zStat[f];
                        EndPointNames[n] = namePnt[f];
                        x2Pnt[n] = PointX[f];
                        y2Pnt[n] = PointY[f];
                        EndPointZ[n] = PointZ[f];
                        distDif[n] = distPnt[f];
                        HorizontalDifference[n] = PointHorizontalAngles[f];
                        VerticalDifference[n] = PointVerticalAngles[f];
                    }
                    f = 0;
                    // In each group, record f is the reading taken from the sequence's first point
                    // toward its second point. Only a group containing such a record contributes.
                    // Each of its other records whose target is a known point supplies an
                    // alternative start, stored in nameFin with the coordinates from nameNode.
                    for (j = 1; j <= n; j++)
                    {
                        if (Line1Points[j] == nameAdd[1] && EndPointNames[j] == nameAdd[2])
                        {
                            f = j;
                            break;
                        }
                    }

                    if (f>0)
                    {
                        for (j = 1; j <= n; j++)
                        {
                            // The matched record itself is skipped, so the target that the
                            // sequence already has as its second point is not taken from that
                            // record.
                            if (f == j)
                            {
                            }
                            else
                            {
                                for (q = 1; q <= kPlus; q++)
                                {
                                    if (nameNode[q] == EndPointNames[j])
                                    {
                                        h++;
                                        nameFin[h] = nameNode[q];
                                        FinalLineX[h] = xNode[q];
                                        FinalLineY[h] = yNode[q];
                                        zFin[h] = zNode[q];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // With no alternatives, the sequence is copied unchanged. A three-point sequence
                // whose first and third names match is cut to two points, so an out-and-back chain
                // such as B,A,B becomes B,A.
                if (h == 0)
                {
                    DopCount = 0;
                    for (j = 1; j <= kAdd; j++)
                    {
                        DopCount++;
                        nameDop[DopCount] = nameAdd[j];
                        DopX[DopCount] = xAdd[j];
                        DopY[DopCount] = yAdd[j];
                        DopZ[DopCount] = zAdd[j];
                        distDop[DopCount] = distAdd[j];
                        LinePointHorizontal[DopCount] = horAdd[j];
                        LinePointReverse[DopCount] = revAdd[j];
                        DopHeightDifference[DopCount] = dhAdd[j];
                        DopAzimuth[DopCount] = azAdd[j];
                    }

                    if (DopCount == 3)
                    {
                        if (nameDop[1] == nameDop[3])
                        {
                            DopCount = 2;
                        }
                    }
                        kLineDop++;
                        ftWriter.Write(DopCount);
                        for (j = 1; j <= DopCount; j++)
                        {
                            ftWriter.Write(nameDop[j]);
                            ftWriter.Write(DopX[j]);
                            ftWriter.Write(DopY[j]);
                            ftWriter.Write(DopZ[j]);
                            ftWriter.Write(distDop[j]);
                            ftWriter.Write(LinePointHorizontal[j]);
                            ftWriter.Write(LinePointReverse[j]);
                            ftWriter.Write(DopHeightDifference[j]);
                            ftWriter.Write(DopAzimuth[j]);
                        }
                        DopCount = 0;
                }

                // Each alternative becomes a new sequence: the target with zero measurements,
                // followed by the whole original sequence. Example: A,B,K where a group has a
                // record from A toward B and other known targets P and Q gives P,A,B,K and
                // Q,A,B,K; the original is not written on its own. A repeat sighting from A to B
                // turns A,B into B,A,B, which the length-3 check cuts to B,A.
                if (h > 0)
                {
                    DopCount = 0;
                    for (j = 1; j <= h; j++)
                    {
                        DopCount++;
                        nameDop[DopCount] = nameFin[j];
                        DopX[DopCount] = FinalLineX[j];
                        DopY[DopCount] = FinalLineY[j];
                        DopZ[DopCount] = zFin[j];
                        distDop[DopCount] = 0;
                        LinePointHorizontal[DopCount] = 0;
                        LinePointReverse[DopCount] = 0;
                        DopHeightDifference[DopCount] = 0;
                        DopAzimuth[DopCount] = 0;

                        for (k = 1; k <= kAdd; k++)
                        {
                            DopCount++;
                            nameDop[DopCount] = nameAdd[k];
                            DopX[DopCount] = xAdd[k];
                            DopY[DopCount] = yAdd[k];
                            DopZ[DopCount] = zAdd[k];
                            distDop[DopCount] = distAdd[k];
                            LinePointHorizontal[DopCount] = horAdd[k];
                            LinePointReverse[DopCount] = revAdd[k];
                            DopHeightDifference[DopCount] = dhAdd[k];
                            DopAzimuth[DopCount] = azAdd[k];
                        }
                        if (DopCount == 3)
                        {
                            if (nameDop[1] == nameDop[3])
                            {
                                DopCount = 2;
                            }
                        }
                            kLineDop++;
                            ftWriter.Write(DopCount);
                            for (k = 1; k <= DopCount; k++)
                            {
                                ftWriter.Write(nameDop[k]);
                                ftWriter.Write(DopX[k]);
                                ftWriter.Write(DopY[k]);
                                ftWriter.Write(DopZ[k]);
                                ftWriter.Write(distDop[k]);
                                ftWriter.Write(LinePointHorizontal[k]);
                                ftWriter.Write(LinePointReverse[k]);
                                ftWriter.Write(DopHeightDifference[k]);
                                ftWriter.Write(DopAzimuth[k]);
                            }
                            DopCount = 0;
                        
                    }
                }

            }
            // Both streams are closed before flineTopo is reopened for reading and fileAdd is
            // recreated.
            fReader.Close();
            fFile.Close();
            ftWriter.Close();
            ftFile.Close();

            // g now counts distinct sequence signatures kept in namePnt1. namePnt1 is overwritten
            // from index 1, and its measurement line names are not read again in this method.
            g = 0;
            if (!File.Exists(flineTopo))
            {
                return;
            }

            FileStream ftFile1 = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
            BinaryReader ftReader1 = new BinaryReader(ftFile1);

            if (File.Exists(fileAdd))
            {
                File.Delete(fileAdd);
            }
            FileStream faFile1 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter faWriter1 = new BinaryWriter(faFile1);

            kLineTopo = 0;
            for (i = 1; i <= kLineDop; i++)
            {
                // This pass mirrors the previous one at the other end. For each sequence from
                // flineTopo, it looks for a record taken at the last point toward the
                // second-to-last point. Each of that group's other known targets is then appended
                // after the sequence.
                kAdd = ftReader1.ReadInt32();
                for (j = 1; j <= kAdd; j++)
                {
                    nameDop[j] = ftReader1.ReadString();
                    DopX[j] = ftReader1.ReadDouble();
                    DopY[j] = ftReader1.ReadDouble();
                    DopZ[j] = ftReader1.ReadDouble();
                    distDop[j] = ftReader1.ReadDouble();
                    LinePointHorizontal[j] = ftReader1.ReadDouble();
                    LinePointReverse[j] = ftReader1.ReadDouble();
                    DopHeightDifference[j] = ftReader1.ReadDouble();
                    DopAzimuth[j] = ftReader1.ReadDouble();
                }

                // h counts the alternative known end points found over all groups for the current
                // sequence.
                h = 0;
                for (k = 1; k <= m; k++)
                {
                    i1 = LineStartIndex[k];
                    i2 = LineEndIndex[k];
                    n = 0;
                    for (f = i1; f <= i2; f++)
                    {
                        n++;
                        Line1Points[n] = nameStat[f];
                        x1Pnt[n] = xStat[f];
                        y1Pnt[n] = yStat[f];
                        StartPointZ[n] = zStat[f];
                        EndPointNames[n] = namePnt[f];
                        x2Pnt[n] = PointX[f];
                        y2Pnt[n] = PointY[f];
                        EndPointZ[n] = PointZ[f];
                        distDif[n] = distPnt[f];
                        HorizontalDifference[n] = PointHorizontalAngles[f];
                        VerticalDifference[n] = PointVerticalAngles[f];
                    }
                    f = 0;
                    for (j = 1; j <= n; j++)
                    {
                        if (Line1Points[j] == nameDop[kAdd] && EndPointNames[j] == nameDop[kAdd - 1])
                        {
                            f = j;
                            break;
                        }
                    }

                    if (f > 0)
                    {
                        for (j = 1; j <= n; j++)
                        {
                            if (f == j)
                            {
                            }
                            else
                            {
                                for (q = 1; q <= kPlus; q++)
                                {
                                    if (nameNode[q] == EndPointNames[j])
                                    {
                                        h++;
                                        nameFin[h] = nameNode[q];
                                        FinalLineX[h] = xNode[q];
                                        FinalLineY[h] = yNode[q];
                                        zFin[h] = zNode[q];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (h == 0)
                {
                    // DopCount = kAdd keeps the sequence just read, and the same out-and-back trim
                    // applies.
                    DopCount = kAdd;
                        if (DopCount==3)
                        {
                            if (nameDop[1] == nameDop[3])
                            {
                                DopCount = 2;
                            }
                        }
                        // The signature is every point name, each behind its length, concatenated
                        // in order. A sequence whose signature is already in namePnt1[1..g] is
                        // dropped, so an identical
                        // sequence produced from different starts is written only once. A reversed
                        // sequence has a different signature and is kept.
                        sTmp = "";
                        for (j=1;j<=DopCount;j++)
                        {
                            sTmp = sTmp + nameDop[j].Length + ":" + nameDop[j];
                        }
                        f = 0;
                        if (g > 0)
                        {
                            for (j = 1; j <= g; j++)
                            {
                                if (namePnt1[j] == sTmp)
                                {
                                    f++;
                                    break;
                                }
                            }
                        }
                        if (f > 0)
                        {
                            continue;
                        }
                        g++;
                        namePnt1[g] = sTmp;
                        kLineTopo++;
                        faWriter1.Write(DopCount);
                        for (j = 1; j <= DopCount; j++)
                        {
                            faWriter1.Write(nameDop[j]);
                            faWriter1.Write(DopX[j]);
                            faWriter1.Write(DopY[j]);
                            faWriter1.Write(DopZ[j]);
                            faWriter1.Write(distDop[j]);
                            faWriter1.Write(LinePointHorizontal[j]);
                            faWriter1.Write(LinePointReverse[j]);
                            faWriter1.Write(DopHeightDifference[j]);
                            faWriter1.Write(DopAzimuth[j]);
                        }
                        DopCount = 0;


                }
                if (h > 0)
                {
                        c = 0;
                    for (j = 1; j <= h; j++)
                    {
                        // Each alternative is written at index kAdd + 1, overwriting the previous
                        // one, so every result is the original sequence plus one end point.
                        // Example: sequence A,B and a group with records from B toward A and from
                        // B toward known C gives A,B,C. A second record from B toward A gives
                        // A,B,A, which the trim cuts to A,B and the signature check then drops if
                        // A,B was already written.
                        DopCount = kAdd;
                        DopCount++;
                        nameDop[DopCount] = nameFin[j];
                        DopX[DopCount] = FinalLineX[j];
                        DopY[DopCount] = FinalLineY[j];
                        DopZ[DopCount] = zFin[j];
                        distDop[DopCount] = 0;
                        LinePointHorizontal[DopCount] = 0;
                        LinePointReverse[DopCount] = 0;
                        DopHeightDifference[DopCount] = 0;
                        DopAzimuth[DopCount] = 0;

                        if (DopCount == 3)
                        {
                            if (nameDop[1] == nameDop[3])
                            {
                                DopCount = 2;
                            }
                        }
                        sTmp = "";
                        for (k = 1; k <= DopCount; k++)
                        {
                            sTmp = sTmp + nameDop[k].Length + ":" + nameDop[k];
                        }
                        f = 0;
                        if (g > 0)
                        {
                            for (k = 1; k <= g; k++)
                            {
                                if (namePnt1[k] == sTmp)
                                {
                                    f++;
                                    break;
                                }
                            }
                        }
                        if (f > 0)
                        {
                                c++;
                        }
                        else
                        {
                            g++;
                            namePnt1[g] = sTmp;
                            kLineTopo++;
                            faWriter1.Write(DopCount);
                            for (k = 1; k <= DopCount; k++)
                            {
                                faWriter1.Write(nameDop[k]);
                                faWriter1.Write(DopX[k]);
                                faWriter1.Write(DopY[k]);
                                faWriter1.Write(DopZ[k]);
                                faWriter1.Write(distDop[k]);
                                faWriter1.Write(LinePointHorizontal[k]);
                                faWriter1.Write(LinePointReverse[k]);
                                faWriter1.Write(DopHeightDifference[k]);
                                faWriter1.Write(DopAzimuth[k]);
                            }
                            DopCount = 0;
                        }
                    }
                }


            }
            ftReader1.Close();
            ftFile1.Close();
            faWriter1.Close();
            faFile1.Close();

            if (!File.Exists(fileAdd))
            {
                return;
            }

            // The final pass reads the kLineTopo sequences from fileAdd. The count is written as
            // the Int32 header of flineTopo before the loop, because kLineTopo already holds the
            // number written by the previous pass.
            FileStream faFile2 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader faReader2 = new BinaryReader(faFile2);

            if (File.Exists(flineTopo))
            {
                File.Delete(flineTopo);
            }
            FileStream ftFile2 = new FileStream(flineTopo, FileMode.CreateNew);
            BinaryWriter ftWriter2 = new BinaryWriter(ftFile2);

            ftWriter2.Write(kLineTopo);
            for (i = 1; i <= kLineTopo; i++)
            {
                DopCount = faReader2.ReadInt32();
                for (j = 1; j <= DopCount; j++)
                {
                    nameDop[j] = faReader2.ReadString();
                    DopX[j] = faReader2.ReadDouble();
                    DopY[j] = faReader2.ReadDouble();
                    DopZ[j] = faReader2.ReadDouble();
                    distDop[j] = faReader2.ReadDouble();
                    LinePointHorizontal[j] = faReader2.ReadDouble();
                    LinePointReverse[j] = faReader2.ReadDouble();
                    DopHeightDifference[j] = faReader2.ReadDouble();
                    DopAzimuth[j] = faReader2.ReadDouble();
                }

                // Only interior points are processed, since each needs a neighbour on both sides.
                // For point j, groups are searched for a record taken at j toward j-1, then the
                // same group is searched for a record at j toward j+1. The search stops at the
                // first group where both are found. A group holding only the backward record still
                // writes its values, and a later group can overwrite them.
                for (j = 2; j < DopCount; j++)
                {
                    for (k = 1; k <= m; k++)
                    {
                        i1 = LineStartIndex[k];
                        i2 = LineEndIndex[k];
                        n = 0;
                        for (f = i1; f <= i2; f++)
                        {
                            n++;
                            Line1Points[n] = nameStat[f];
                            x1Pnt[n] = xStat[f];
                            y1Pnt[n] = yStat[f];
                            StartPointZ[n] = zStat[f];
                            EndPointNames[n] = namePnt[f];
                            x2Pnt[n] = PointX[f];
                            y2Pnt[n] = PointY[f];
                            EndPointZ[n] = PointZ[f];
                            distDif[n] = distPnt[f];
                            HorizontalDifference[n] = PointHorizontalAngles[f];
                            VerticalDifference[n] = PointVerticalAngles[f];
                        }
                        h = 0;
                        for (f = 1; f <= n; f++)
                        {
                                if (nameDop[j] == Line1Points[f] && nameDop[j-1] == EndPointNames[f])
                                {
                                h++;
                                angle = 0;
                                DeltaX = DopX[j] - DopX[j-1];
                                DeltaY = DopY[j] - DopY[j - 1];
                                angle = Math.Atan2(DeltaY, DeltaX);
                                if (angle < 0)
                                {
                                    angle = angle + 2 * Pi;
                                }
                                // The backward record fills entry j-1 with four values: its
                                // distance, and as the reverse reading the horizontal reading
                                // taken at j toward j-1. The vertical value is negated because it
                                // was measured from j toward j-1, and the azimuth from j-1 to j
                                // comes from coordinates. Example: +1.2 measured from j toward j-1
                                // is stored as -1.2 on j-1. Entry 1 only ever receives these
                                // backward fields, so its horizontal reading stays as read.
                                distDop[j-1] = distDif[f];
                                LinePointReverse[j-1] = HorizontalDifference[f];
                                DopHeightDifference[j-1] = -VerticalDifference[f];
                                DopAzimuth[j-1] = angle;
                                break;
                            }
                        }
                        if (h != 0)
                        {
                            h = 0;
                            for (f = 1; f <= n; f++)
                            {
                                if (nameDop[j] == Line1Points[f] && nameDop[j+1] == EndPointNames[f])
                                {
                                    h++;
                                    angle = 0;
                                    DeltaX = DopX[j+1] - DopX[j];
                                    DeltaY = DopY[j+1] - DopY[j];
                                    angle = Math.Atan2(DeltaY, DeltaX);
                                    if (angle < 0)
                                    {
                                        angle = angle + 2 * Pi;
                                    }
                                    // The forward record fills entry j with its distance,
                                    // horizontal reading and vertical value, plus the azimuth from
                                    // j to j+1. The reverse reading is reset to 0 here and set
                                    // again only when j+1 is itself interior and has a backward
                                    // record. Because of this, j has to run in ascending order.
                                    distDop[j] = distDif[f];
                                    LinePointHorizontal[j] = HorizontalDifference[f];
                                    LinePointReverse[j] = 0;
                                    DopHeightDifference[j] = VerticalDifference[f];
                                    DopAzimuth[j] = angle;
                                    break;
                                }
                            }
                            if (h > 0)
                            {
                                break;
                            }
                        }
                    }
                }

                ftWriter2.Write(DopCount);
                for (j = 1; j <= DopCount; j++)
                {
                    // Before writing, a point whose name appears in nameGeo with a nonzero Z takes
                    // that Z, overriding the measured or stored height. A nameGeo Z of 0 leaves
                    // the existing value.
                    for (k = 1; k <= GeoCount; k++)
                    {
                        if (nameDop[j] == nameGeo[k] && GeoZ[k] != 0)
                        {
                            DopZ[j] = GeoZ[k];
                            break;
                        }
                    }

                    ftWriter2.Write(nameDop[j]);
                    ftWriter2.Write(DopX[j]);
                    ftWriter2.Write(DopY[j]);
                    ftWriter2.Write(DopZ[j]);
                    ftWriter2.Write(distDop[j]);
                    ftWriter2.Write(LinePointHorizontal[j]);
                    ftWriter2.Write(LinePointReverse[j]);
                    ftWriter2.Write(DopHeightDifference[j]);
                    ftWriter2.Write(DopAzimuth[j]);
                }

            }
            // All readers and writers are closed before LineForming is called, so flineTopo is
            // complete on disk when the next step runs.
            ftWriter2.Close();
            ftFile2.Close();
            faReader2.Close();
            faFile2.Close();

            // ПОИСК КРЕСТОВИН И ВНУТРИУГОЛЬНИКОВЫХ ПРЕПОЯСОВОК
            LineForming();
        }
        #endregion
    }
}
