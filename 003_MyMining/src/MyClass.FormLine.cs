/*
 * Averages paired two-face survey observations into station-to-target lines, fills in unknown
 * point coordinates, and writes the results to several binary files whose paths and working arrays
 * are fields of MyClass. FormLine first loads the known points from fgeoGeo, then averages each
 * observation pair per station from fileSource into fileAdd and records the face differences for
 * fileDifer. Height differences measured more than once for the same point pair are compared,
 * shown to the user when doubtful, and replaced by their mean magnitude. Repeated passes over
 * fileLine and fileAdd then compute missing coordinates until none remain or a pass makes no
 * progress, and the final lines and node points go to fileForm, fileLine and fileNode. iCond is
 * -99 when fgeoGeo or fileSource is missing, the known-point read fails or the user stops; every
 * other return leaves it 0.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace MyMining
{
    public partial class MyClass
    {
        //*************************************************
        //*    FormLine()
        //*************************************************
        public void FormLine(out int iCond)
        {
            // eps only ever holds a sign, +1 or -1, taken from an averaged height difference
            // further down.
            double eps = 0.0;
            // Loops in this method count from 1, so slot 0 of the shared arrays is written only by
            // the resection shift further down.
            int kk, km, k, ii, jj, ll, kdif, kGroup, kLines, iter;
            double ex, ey;

            iCond = 0;
            // kAver and GeoCount are counters that the loops below extend from these starting
            // values.
            kAver = 0;
            GeoCount = 0;
            if (!File.Exists(fgeoGeo))
            {
                iCond = -99;
                return;
            }

            FileStream fstrGeo = new FileStream(fgeoGeo, System.IO.FileMode.Open, FileAccess.Read);
            BinaryReader brdGeo = new BinaryReader(fstrGeo);
            try
            {
                // fgeoGeo layout: an Int32 count, then per point a name, X, Y, Z and an Int32
                // nGeoCode, stored from index 1.
                GeoCount = brdGeo.ReadInt32();
                for (ii = 1; ii <= GeoCount; ii++)
                {
                    nameGeo[ii] = brdGeo.ReadString();
                    GeoX[ii] = brdGeo.ReadDouble();
                    GeoY[ii] = brdGeo.ReadDouble();
                    GeoZ[ii] = brdGeo.ReadDouble();
                    nGeoCode[ii] = brdGeo.ReadInt32();
                }
            }
            catch (Exception)
            {
                // Any read error, including a count larger than the records present, ends the
                // method with iCond -99; the finally block still closes both streams.
                Console.WriteLine("The Read operation failed as expected.");
                iCond = -99;
                return;
            }
            finally
            {
                brdGeo.Close();
                fstrGeo.Close();
            }

            // fileAdd is deleted and recreated so no earlier contents remain; CreateNew would
            // throw if it still existed.
            if (!File.Exists(fileSource)) { iCond = -99; return; }
            FileStream fstrSource = new FileStream(fileSource, System.IO.FileMode.Open, FileAccess.Read);
            BinaryReader brdSource = new BinaryReader(fstrSource);
            if (File.Exists(fileAdd)) { File.Delete(fileAdd); }
            FileStream fstrAdd = new FileStream(fileAdd, System.IO.FileMode.CreateNew);
            BinaryWriter bwrAdd = new BinaryWriter(fstrAdd);
            try
            {
            // DifferenceCount grows by one per averaged pair over all stations; kGroup grows by
            // one per station whose observation count is even.
            DifferenceCount = 0;
            kGroup = 0;
            // kStation sets how many station blocks are read; the reads start directly with a
            // station name, so a value larger than the blocks present ends in an end-of-stream
            // exception.
            for (ii = 1; ii <= kStation; ii++)
            {
                // Each station block is a name, statHeig, an Int32 count kk, then kk records of
                // target name, circle tag, slope distance, horizontal reading, vertical reading
                // and a sixth double kept in vizPnt.
                statName = brdSource.ReadString();
                statHeig = brdSource.ReadDouble();
                kk = brdSource.ReadInt32();
                for (jj = 1; jj <= kk; jj++)
                {
                    namePnt[jj] = brdSource.ReadString();
                    circPnt[jj] = brdSource.ReadString();
                    distPnt[jj] = brdSource.ReadDouble();
                    PointHorizontal[jj] = brdSource.ReadDouble();
                    PointVertical[jj] = brdSource.ReadDouble();
                    vizPnt[jj] = brdSource.ReadDouble();
                }
                // km and k compute kk mod 2: kk 7 gives km 3 and k 1, so an odd count is reported
                // and that station writes no group at all.
                km = kk / 2;
                k = kk - 2 * km;
                if (k != 0)
                {
                    sDiag = "Station " + statName + "--The rule of measurements is broken";
                    MessageBox.Show(sDiag, "Source Data",
                          MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    km = 0;
                    // Readings must come in consecutive pairs on the same target; jj steps 2, 4,
                    // ... and checks slot jj-1 against jj. A name mismatch is reported and stops
                    // reading pairs, but the pairs averaged before it are still stored.
                    for (jj = 2; jj <= kk; jj += 2)
                    {
                        if (namePnt[jj - 1] != namePnt[jj])
                        {
                            sDiag = "Station " + statName +
                                  "--The rule of measurements is broken";
                            MessageBox.Show(sDiag, "Source Data",
                                  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);                            
                            break;
                        }

                        //*************************************************
                        //*  namePnt[jj - 1] == namePnt[jj]
                        //*************************************************
                        if (namePnt[jj - 1] == namePnt[jj])
                        {
                            // L then R: the right-face readings are turned back by Pi and the
                            // direction wrapped into [0, 2Pi); a right reading of 4.2 gives about
                            // 1.06, and 0.5 gives 0.5 - Pi + 2Pi, about 3.64.
                            if (circPnt[jj - 1] == "L" && circPnt[jj] == "R")
                            {
                                HorAngle1 = PointHorizontal[jj - 1];
                                HorAngle2 = PointHorizontal[jj] - Pi;
                                if (HorAngle2 < 0.0) { HorAngle2 = HorAngle2 + 2.0 * Pi; }
                                VerAngle1 = PointVertical[jj - 1];
                                VerAngle2 = PointVertical[jj] - Pi;
                            }
                            // Same reduction when the right face came first, so the left-face
                            // values always end up in HorAngle1 and VerAngle1.
                            if (circPnt[jj - 1] == "R" && circPnt[jj] == "L")
                            {
                                HorAngle1 = PointHorizontal[jj];
                                HorAngle2 = PointHorizontal[jj - 1] - Pi;
                                if (HorAngle2 < 0.0) { HorAngle2 = HorAngle2 + 2.0 * Pi; }
                                VerAngle1 = PointVertical[jj];
                                VerAngle2 = PointVertical[jj - 1] - Pi;
                            }

                            // Two left faces: directions are kept as read, and VerAngle2 becomes
                            // Pi minus the second vertical reading, so 1.5 gives about 1.64.
                            if (circPnt[jj - 1] == "L" && circPnt[jj] == "L")
                            {
                                HorAngle1 = PointHorizontal[jj - 1];
                                HorAngle2 = PointHorizontal[jj];
                                VerAngle1 = PointVertical[jj - 1];
                                VerAngle = PointVertical[jj] - 0.5 * Pi;
                                VerAngle2 = 0.5 * Pi - VerAngle;
                            }
                            // Two right faces: both directions are turned back by Pi and wrapped,
                            // VerAngle2 is the second vertical reading minus Pi, and VerAngle1
                            // becomes 2Pi minus the first reading.
                            if (circPnt[jj - 1] == "R" && circPnt[jj] == "R")
                            {
                                HorAngle1 = PointHorizontal[jj - 1] - Pi;
                                if (HorAngle1 < 0.0) { HorAngle1 = HorAngle1 + 2.0 * Pi; }
                                HorAngle2 = PointHorizontal[jj] - Pi;
                                if (HorAngle2 < 0.0) { HorAngle2 = HorAngle2 + 2.0 * Pi; }
                                VerAngle2 = PointVertical[jj] - Pi;
                                VerAngle = PointVertical[jj - 1] - Pi - 0.5 * Pi;
                                VerAngle1 = 0.5 * Pi - VerAngle;
                            }
                            // The two vertical values are centred on their mean, after which both
                            // equal half of their original difference: 0.20 and 0.10 give a mean
                            // 0.15 and 0.05 for each; the mean is kept in verZero below.
                            VerAngle = 0.5 * (VerAngle1 + VerAngle2);
                            VerAngle1 = VerAngle1 - VerAngle;
                            VerAngle2 = VerAngle - VerAngle2;
                            // Horizontal distance is slope distance times the cosine of the
                            // reduced angle: 100 at 0.05 rad gives 99.875.
                            dist1 = distPnt[jj - 1] * Math.Cos(VerAngle1);
                            dist2 = distPnt[jj] * Math.Cos(VerAngle2);
                            // Height difference is horizontal distance times tan of the angle,
                            // plus statHeig, minus that reading's vizPnt: 99.875 times tan 0.05 is
                            // about 5.00, so statHeig 1.5 and vizPnt 1.7 give about 4.80.
                            EndElevationDiff = dist1 * Math.Tan(VerAngle1) - vizPnt[jj - 1] + statHeig;
                            HeightDiff2 = dist2 * Math.Tan(VerAngle2) - vizPnt[jj] + statHeig;

                            // The station name becomes the start and the target the end of each
                            // line, carrying the means of the two faces for distance, direction
                            // and height difference.
                            km = km + 1;
                            namePnt1[km] = statName;
                            namePnt2[km] = namePnt[jj];
                            distAver[km] = 0.5 * (dist1 + dist2);
                            horAver[km] = 0.5 * (HorAngle1 + HorAngle2);
                            verAver[km] = 0.5 * (EndElevationDiff + HeightDiff2);

                            // One difference record per pair goes into arrays spanning all
                            // stations; these are what fileDifer receives below.
                            DifferenceCount = DifferenceCount + 1;
                            FirstPointName[DifferenceCount] = statName;
                            EndPointNames[DifferenceCount] = namePnt[jj];
                            distDif[DifferenceCount] = Math.Abs(dist1 - dist2);
                            DifferenceHorizontal[DifferenceCount] = Math.Abs(HorAngle1 - HorAngle2);
                            DifferenceVertical[DifferenceCount] = Math.Abs(VerAngle1 - VerAngle2);
                            DifferenceHeight[DifferenceCount] = Math.Abs(EndElevationDiff - HeightDiff2);
                            verZero[DifferenceCount] = VerAngle;
                        }
                    }

                    //*************************************************
                    //*     Store
                    //*************************************************
                    kGroup = kGroup + 1;
                    // First fileAdd layout: per group an Int32 pair count, then per pair two names
                    // and three doubles. Each stored pair is also appended to n1Aver, n2Aver and
                    // hAver for the repeated-height check.
                    bwrAdd.Write(km);
                    for (jj = 1; jj <= km; jj++)
                    {
                        bwrAdd.Write(namePnt1[jj]);
                        bwrAdd.Write(namePnt2[jj]);
                        bwrAdd.Write(distAver[jj]);
                        bwrAdd.Write(horAver[jj]);
                        bwrAdd.Write(verAver[jj]);
                        kAver = kAver + 1;
                        n1Aver[kAver] = namePnt1[jj];
                        n2Aver[kAver] = namePnt2[jj];
                        hAver[kAver] = verAver[jj];
                    }
                }
            }
            }
            finally
            {
                // No catch here: a read or write failure closes all four streams and then
                // propagates out of FormLine.
                brdSource.Close();
                fstrSource.Close();
                bwrAdd.Close();
                fstrAdd.Close();
            }

            // Looks for point pairs whose height difference was stored more than once, in the same
            // or the reverse direction, and compares magnitudes so that a forward and a reverse
            // value can match.
            kMiddle = 0;
            kzAver = 0;
            EndElevationDiff = 0.0;
            HeightDiffTotal = 0.0;
            if (kAver > 1)
            {
                for (ii = 1; ii < kAver; ii++)
                {
                    // k counts entry ii plus each later match and HeightDiff2 sums their
                    // magnitudes, giving hMiddle: A-B at 1.20 and B-A at -1.18 give a discrepancy
                    // 0.02 and hMiddle 1.19.
                    k = 1;
                    HeightDiff2 = Math.Abs(hAver[ii]);
                    km = ii + 1;
                    for (jj = km; jj <= kAver; jj++)
                    {
                        // HeightDiffTotal keeps the largest discrepancy, EndElevationDiff their
                        // sum, and each discrepancy is logged under the names of entry ii.
                        if (n1Aver[ii] == n1Aver[jj] && n2Aver[ii] == n2Aver[jj])
                        {
                            HeightCorrection = Math.Abs(Math.Abs(hAver[ii]) - Math.Abs(hAver[jj]));
                            if (HeightCorrection > HeightDiffTotal) { HeightDiffTotal = HeightCorrection; }
                            kzAver = kzAver + 1;
                            name1Aver[kzAver] = n1Aver[ii];
                            name2Aver[kzAver] = n2Aver[ii];
                            dzAver[kzAver] = HeightCorrection;
                            EndElevationDiff = EndElevationDiff + HeightCorrection;
                            k = k + 1;
                            HeightDiff2 = HeightDiff2 + Math.Abs(hAver[jj]);
                        }

                        // Reverse-direction repeat, handled the same way as a same-direction one.
                        if (n1Aver[ii] == n2Aver[jj] && n2Aver[ii] == n1Aver[jj])
                        {
                            HeightCorrection = Math.Abs(Math.Abs(hAver[ii]) - Math.Abs(hAver[jj]));
                            if (HeightCorrection > HeightDiffTotal) { HeightDiffTotal = HeightCorrection; }
                            kzAver = kzAver + 1;
                            name1Aver[kzAver] = n1Aver[ii];
                            name2Aver[kzAver] = n2Aver[ii];
                            dzAver[kzAver] = HeightCorrection;
                            EndElevationDiff = EndElevationDiff + HeightCorrection;
                            k = k + 1;
                            HeightDiff2 = HeightDiff2 + Math.Abs(hAver[jj]);
                        }
                    }
                    // Only entries with at least one later repeat get a mean; a pair seen three
                    // times yields entries for its first and second occurrence, as each compares
                    // only with those after it.
                    if (k > 1)
                    {
                        kMiddle = kMiddle + 1;
                        n1Middle[kMiddle] = n1Aver[ii];
                        n2Middle[kMiddle] = n2Aver[ii];
                        hMiddle[kMiddle] = HeightDiff2 / k;
                    }
                }
            }
            // EndElevationDiff becomes the mean discrepancy. With no repeats kzAver is 0, so this
            // is 0.0/0, NaN for a double, and the loop below has nothing to check.
            EndElevationDiff = EndElevationDiff / kzAver;

            k = 0;
            sTemp = " ";
            for (ii = 1; ii <= kzAver; ii++)
            {
                // A discrepancy above twice the mean is listed: with a mean 0.010, 0.035 is
                // flagged and 0.015 is not.
                if (dzAver[ii] > 2.0 * EndElevationDiff)
                {
                    k = k + 1;
                    sTmp = name1Aver[ii] + "-" + name2Aver[ii] + " or " +
                    name2Aver[ii] + "-" + name1Aver[ii] + "              " +
                    string.Format("{0:F3}", dzAver[ii]);
                    sTemp = sTemp + "\n" + sTmp;
                }
            }

            sTemp = sTemp + "\n                                  ";
            sTemp = sTemp + "\nDo you want to continue this process ?";
            // The dialog appears only when something was flagged; answering No returns with iCond
            // -99 after fileAdd has been written but before fileDifer.
            if (k > 0)
            {
                DialogResult result;
                result = MessageBox.Show(sTemp, 
                    "Check vertical data-doubtful differences of average values",
                                   MessageBoxButtons.YesNo,
                                   MessageBoxIcon.Exclamation);
                if (result == DialogResult.No) { iCond = - 99; return; }
            }

            //*******************************************************
            //***
            //***          Store MyMining.dif
            //***
            //*******************************************************
            if (File.Exists(fileDifer)) { File.Delete(fileDifer); }
            FileStream fstrDifer = new FileStream(fileDifer, System.IO.FileMode.CreateNew);
            BinaryWriter bwrDifer = new BinaryWriter(fstrDifer);
            // fileDifer layout: an Int32 count, then per pair both names and five doubles:
            // distance, direction, vertical and height differences and the mean vertical reading.
            bwrDifer.Write(DifferenceCount);
            for (ii = 1; ii <= DifferenceCount; ii++)
            {
                bwrDifer.Write(FirstPointName[ii]);
                bwrDifer.Write(EndPointNames[ii]);
                bwrDifer.Write(distDif[ii]);
                bwrDifer.Write(DifferenceHorizontal[ii]);
                bwrDifer.Write(DifferenceVertical[ii]);
                bwrDifer.Write(DifferenceHeight[ii]);
                bwrDifer.Write(verZero[ii]);
            }
            bwrDifer.Close();
            fstrDifer.Close();
            
            //*******************************************************
            //***
            //***         Establish all observed points
            //***
            //*******************************************************
            if (!File.Exists(fileAdd)) { return; }
            // Re-reads the grouped averages and writes fileLine in the eleven-field layout used by
            // every later pass: start name, X, Y, Z, end name, X, Y, Z, distance, direction,
            // height difference, after the group count and each group's record count.
            FileStream fstrAdd1 = new FileStream(fileAdd, System.IO.FileMode.Open, FileAccess.Read);
            BinaryReader brdAdd = new BinaryReader(fstrAdd1);
            if (File.Exists(fileLine)) { File.Delete(fileLine); }
            FileStream fstrLine = new FileStream(fileLine,  System.IO.FileMode.CreateNew);
            BinaryWriter bwrLine = new BinaryWriter(fstrLine);
            // kGroup here equals the number of groups written to fileAdd above, which the reads
            // below rely on.
            bwrLine.Write(kGroup);
            for (ii = 1; ii <= kGroup; ii++)
            {
                kk = brdAdd.ReadInt32();
                for (jj = 1; jj <= kk; jj++)
                {
                    namePnt1[jj] = brdAdd.ReadString();
                    namePnt2[jj] = brdAdd.ReadString();
                    distAver[jj] = brdAdd.ReadDouble();
                    horAver[jj] = brdAdd.ReadDouble();
                    verAver[jj] = brdAdd.ReadDouble();
                    // Each stored height difference takes hMiddle of its pair while keeping its
                    // own sign through eps, so -1.18 becomes -1.19; a zero value takes hMiddle as
                    // positive. When several hMiddle entries match, the last one wins.
                    if (kMiddle > 0)
                    {
                        for (k = 1; k <= kMiddle; k++)
                        {
                            if (namePnt1[jj] == n1Middle[k] && 
                                namePnt2[jj] == n2Middle[k])
                            {
                                if (verAver[jj] == 0.0)
                                {
                                    verAver[jj] = hMiddle[k];
                                    // continue skips only the reversed-name test for this k; the
                                    // scan over later hMiddle entries goes on.
                                    continue;
                                }
                                else
                                {
                                    eps = verAver[jj] / Math.Abs(verAver[jj]);
                                    verAver[jj] = eps * hMiddle[k];
                                }
                            }
                            if ((namePnt1[jj] == n2Middle[k]) && (namePnt2[jj] == n1Middle[k]))
                            {
                                if (verAver[jj] == 0.0)
                                {
                                    verAver[jj] = hMiddle[k];
                                }
                                else
                                {
                                    eps = verAver[jj] / Math.Abs(verAver[jj]);
                                    verAver[jj] = eps * hMiddle[k];
                                }
                            }
                        }
                    }
                }

                bwrLine.Write(kk);
                for (jj = 1; jj <= kk; jj++)
                {
                    bwrLine.Write(namePnt1[jj]);
                    // Coordinates start at 0 and are taken from the first known point with the
                    // same name; an end left at 0,0 is what later passes treat as unknown.
                    Point1X[jj] = 0.0;
                    Point1Y[jj] = 0.0;
                    Point1Z[jj] = 0.0;
                    k = 0;
                    for (ll = 1; ll <= GeoCount; ll++)
                    {
                        if (namePnt1[jj] == nameGeo[ll])
                        {
                            Point1X[jj] = GeoX[ll];
                            Point1Y[jj] = GeoY[ll];
                            Point1Z[jj] = GeoZ[ll];
                            k = k + 1;
                            break;
                        }
                    }
                    bwrLine.Write(Point1X[jj]);
                    bwrLine.Write(Point1Y[jj]);
                    bwrLine.Write(Point1Z[jj]);
                    bwrLine.Write(namePnt2[jj]);
                    EndX[jj] = 0.0;
                    EndY[jj] = 0.0;
                    EndZ[jj] = 0.0;
                    for (ll = 1; ll <= GeoCount; ll++)
                    {
                        if (namePnt2[jj] == nameGeo[ll])
                        {
                            EndX[jj] = GeoX[ll];
                            EndY[jj] = GeoY[ll];
                            EndZ[jj] = GeoZ[ll];
                            break;
                        }
                    }
                    bwrLine.Write(EndX[jj]);
                    bwrLine.Write(EndY[jj]);
                    bwrLine.Write(EndZ[jj]);
                    bwrLine.Write(distAver[jj]);
                    bwrLine.Write(horAver[jj]);
                    bwrLine.Write(verAver[jj]);
                }
            }
            brdAdd.Close();
            fstrAdd1.Close();
            bwrLine.Close();
            fstrLine.Close();

            // Iterative fill-in: each pass copies fileLine to fileAdd while applying points
            // computed so far, derives new points, copies fileAdd back to fileLine while counting
            // unknown ends, and merges the new points. At most kGroup passes run, and kAdd, nZero
            // and kName carry over between passes.
            kAdd = 0;
            nZero = 0;
            kName = 0;
            for (iter = 1; iter <= kGroup; iter++)
            {
                // Each pass reopens fileLine as written by the previous pass; if it is missing the
                // method returns with iCond still 0.
                if (!File.Exists(fileLine)) { return; }
                FileStream fstrLine1 = new FileStream(fileLine, System.IO.FileMode.Open, FileAccess.Read);
                BinaryReader brdLine = new BinaryReader(fstrLine1);
                if (File.Exists(fileAdd)) { File.Delete(fileAdd); }
                FileStream fstrAdd2 = new FileStream(fileAdd, System.IO.FileMode.CreateNew);
                BinaryWriter bwrAdd1 = new BinaryWriter(fstrAdd2);
                // kGroup is reassigned from the file header, which holds the same value the loop
                // condition already uses.
                kGroup = brdLine.ReadInt32();
                bwrAdd1.Write(kGroup);
                for (jj = 1; jj <= kGroup; jj++)
                {
                    kk = brdLine.ReadInt32();
                    bwrAdd1.Write(kk);
                    // Per group, km counts records with a known start, kdif collects records with
                    // a known end together with the end coordinates, distance and direction, and
                    // kLines lists records with both ends known, with their azimuths.
                    km = 0; kdif = 0; kLines = 0;
                    for (ii = 1; ii <= kk; ii++)
                    {
                        namePnt1[ii] = brdLine.ReadString();
                        Point1X[ii] = brdLine.ReadDouble();
                        Point1Y[ii] = brdLine.ReadDouble();
                        Point1Z[ii] = brdLine.ReadDouble();
                        namePnt2[ii] = brdLine.ReadString();
                        EndX[ii] = brdLine.ReadDouble();
                        EndY[ii] = brdLine.ReadDouble();
                        EndZ[ii] = brdLine.ReadDouble();
                        distAver[ii] = brdLine.ReadDouble();
                        horAver[ii] = brdLine.ReadDouble();
                        verAver[ii] = brdLine.ReadDouble();
                        if (kAdd > 0)
                        {
                            // Points computed in earlier passes replace coordinates by name;
                            // because of the else, one entry sets at most one end of a record.
                            for (k = 1; k <= kAdd; k++)
                            {
                                if (namePnt1[ii] == nameAdd[k])
                                {
                                    Point1X[ii] = xAdd[k];
                                    Point1Y[ii] = yAdd[k];
                                    Point1Z[ii] = zAdd[k];
                                }
                                else if (namePnt2[ii] == nameAdd[k])
                                {
                                    EndX[ii] = xAdd[k];
                                    EndY[ii] = yAdd[k];
                                    EndZ[ii] = zAdd[k];
                                }
                            }
                        }
                        bwrAdd1.Write(namePnt1[ii]);
                        bwrAdd1.Write(Point1X[ii]);
                        bwrAdd1.Write(Point1Y[ii]);
                        bwrAdd1.Write(Point1Z[ii]);
                        bwrAdd1.Write(namePnt2[ii]);
                        bwrAdd1.Write(EndX[ii]);
                        bwrAdd1.Write(EndY[ii]);
                        bwrAdd1.Write(EndZ[ii]);
                        bwrAdd1.Write(distAver[ii]);
                        bwrAdd1.Write(horAver[ii]);
                        bwrAdd1.Write(verAver[ii]);
                        // A point counts as known only when both X and Y are nonzero. The azimuth
                        // is Atan2(dY, dX) moved into [0, 2Pi): dX -1 and dY 0 give Pi.
                        if (Point1X[ii] != 0.0 && Point1Y[ii] != 0.0 &&
                            EndX[ii] != 0.0 && EndY[ii] != 0.0)
                        {
                            kLines = kLines + 1;
                            indLine[kLines] = ii;
                            DeltaX = EndX[ii] - Point1X[ii];
                            DeltaY = EndY[ii] - Point1Y[ii];
                            azim[kLines] = Math.Atan2(DeltaY, DeltaX);
                            if (azim[kLines] < 0.0) { azim[kLines] = azim[kLines] + 2.0 * Pi; }
                        }
                        if (Point1X[ii] != 0.0 && Point1Y[ii] != 0.0) { km = km + 1; }
                        if (EndX[ii] != 0.0 && EndY[ii] != 0.0)
                        {
                            kdif = kdif + 1;
                            nameNode[kdif] = namePnt1[ii];
                            xNode[kdif] = EndX[ii];
                            yNode[kdif] = EndY[ii];
                            distDop[kdif] = distAver[ii];
                            AdditionalHorizontal[kdif] = horAver[ii];
                        }
                    }
                    // No known start and more than two known ends: the collected data are shifted
                    // down one slot to start at 0, and k, which ends at kdif minus one, is passed
                    // with the arrays to Inverse. ex and ey are stored with Z 0 under nameNode[1],
                    // which was not shifted.
                    if (kLines == 0 && km == 0 && kdif > 2)
                    {
                        ex = 0.0;
                        ey = 0.0;
                        k = -1;
                        for (ii = 1; ii <= kdif; ii++)
                        {
                            k = k + 1;
                            xNode[k] = xNode[ii];
                            yNode[k] = yNode[ii];
                            AdditionalHorizontal[k] = AdditionalHorizontal[ii];
                            distDop[k] = distDop[ii];
                        }
                        Inverse(k, ref xNode, ref yNode, ref AdditionalHorizontal, ref distDop, out ex, out ey);
                        kAdd = kAdd + 1;
                        nameAdd[kAdd] = nameNode[1];
                        xAdd[kAdd] = ex;
                        yAdd[kAdd] = ey;
                        zAdd[kAdd] = 0.0;
                    }

                    else if (kLines != 0)
                    {
                        // Each line with both ends known orients the whole group: a record's
                        // direction is the line's azimuth plus its reading minus the line's
                        // reading. Azimuth 0.5, line reading 1.0, other reading 1.8 and distance
                        // 100 give direction 1.3 and offsets of about +26.75 in X and +96.36 in Y.
                        // Every known line adds its own estimate, with Z 0.
                        k = 0;
                        for (ii = 1; ii <= kLines; ii++)
                        {
                            k = indLine[ii];
                            Azimuth = azim[ii];
                            dist1 = distAver[k];
                            HorAngle1 = horAver[k];
                            for (ll = 1; ll <= kk; ll++)
                            {
                                HorAngle2 = horAver[ll];
                                if (HorAngle2 < 0.0) { HorAngle2 = HorAngle2 + 2.0 * Pi; }
                                dir = Azimuth + (HorAngle2 - HorAngle1);
                                if (dir < 0.0) { dir = dir + 2.0 * Pi; }
                                kAdd = kAdd + 1;
                                nameAdd[kAdd] = namePnt2[ll];
                                xAdd[kAdd] = Point1X[k] + distAver[ll] * Math.Cos(dir);
                                yAdd[kAdd] = Point1Y[k] + distAver[ll] * Math.Sin(dir);
                                zAdd[kAdd] = 0.0;
                            }
                        }
                    }
                }
                brdLine.Close();
                fstrLine1.Close();
                bwrAdd1.Close();
                fstrAdd2.Close();
                // kZero counts the ends still unknown in this pass's output.
                kZero = 0;

                // Copies fileAdd back to fileLine unchanged; here an end counts as unknown only
                // when both X and Y are 0. kName is not reset per pass, so names from every pass
                // accumulate in nameZero.
                if (!File.Exists(fileAdd)) { return; }
                FileStream fstrAdd3 = new FileStream(fileAdd, System.IO.FileMode.Open, FileAccess.Read);
                BinaryReader brdAdd1 = new BinaryReader(fstrAdd3);
                if (File.Exists(fileLine)) { File.Delete(fileLine); }

                FileStream fstrLine2 = new FileStream(fileLine, System.IO.FileMode.CreateNew);
                BinaryWriter bwrLine1 = new BinaryWriter(fstrLine2);
                kGroup = brdAdd1.ReadInt32();
                bwrLine1.Write(kGroup);
                for (jj = 1; jj <= kGroup; jj++)
                {
                    kk = brdAdd1.ReadInt32();
                    bwrLine1.Write(kk);
                    for (ii = 1; ii <= kk; ii++)
                    {
                        namePnt1[ii] = brdAdd1.ReadString();
                        Point1X[ii] = brdAdd1.ReadDouble();
                        Point1Y[ii] = brdAdd1.ReadDouble();
                        Point1Z[ii] = brdAdd1.ReadDouble();
                        namePnt2[ii] = brdAdd1.ReadString();
                        EndX[ii] = brdAdd1.ReadDouble();
                        EndY[ii] = brdAdd1.ReadDouble();
                        EndZ[ii] = brdAdd1.ReadDouble();
                        distAver[ii] = brdAdd1.ReadDouble();
                        horAver[ii] = brdAdd1.ReadDouble();
                        verAver[ii] = brdAdd1.ReadDouble();
                        if (Point1X[ii] == 0.0 && Point1Y[ii] == 0.0)
                        {
                            kZero = kZero + 1;
                            kName++;
                            nameZero[kName] = namePnt1[ii];
                        }
                        if (EndX[ii] == 0.0 && EndY[ii] == 0.0)
                        {
                            kZero = kZero + 1;
                            kName++;
                            nameZero[kName] = namePnt2[ii];
                        }
                        bwrLine1.Write(namePnt1[ii]);
                        bwrLine1.Write(Point1X[ii]);
                        bwrLine1.Write(Point1Y[ii]);
                        bwrLine1.Write(Point1Z[ii]);
                        bwrLine1.Write(namePnt2[ii]);
                        bwrLine1.Write(EndX[ii]);
                        bwrLine1.Write(EndY[ii]);
                        bwrLine1.Write(EndZ[ii]);
                        bwrLine1.Write(distAver[ii]);
                        bwrLine1.Write(horAver[ii]);
                        bwrLine1.Write(verAver[ii]);
                    }
                }
                brdAdd1.Close();
                fstrAdd3.Close();
                bwrLine1.Close();
                fstrLine2.Close();
                // Computed points whose names are in the known list are dropped, then repeats of
                // one name are averaged, with -9999.9 in both X and Y marking a merged entry: P at
                // (100.0, 200.0) and (100.2, 199.8) becomes one P at (100.1, 199.9).
                if (kAdd > 0)
                {
                    kdif = 0;
                    for (k = 1; k <= kAdd; k++)
                    {
                        km = 0;
                        for (jj = 1; jj <= GeoCount; jj++)
                        {
                            if (nameAdd[k] == nameGeo[jj])
                            {
                                km = km + 1;
                                break;
                            }
                        }
                        if (km <= 0)
                        {
                            kdif = kdif + 1;
                            nameAdd[kdif] = nameAdd[k];
                            xAdd[kdif] = xAdd[k];
                            yAdd[kdif] = yAdd[k];
                            zAdd[kdif] = zAdd[k];
                        }
                    }
                    kAdd = kdif;
                    if (kAdd > 1)
                    {
                        for (ii = 1; ii < kAdd; ii++)
                        {
                            // Entries already merged are skipped; jj counts the entry itself plus
                            // each later one of the same name, and DeltaX, DeltaY and
                            // HeightCorrection serve as running sums.
                            if (xAdd[ii] != -9999.9 || yAdd[ii] != -9999.9)
                            {
                                k = ii + 1;
                                jj = 1;
                                DeltaX = xAdd[ii];
                                DeltaY = yAdd[ii];
                                HeightCorrection = zAdd[ii];
                                for (km = k; km <= kAdd; km++)
                                {
                                    if (xAdd[km] != -9999.9 || yAdd[km] != -9999.9)
                                    {
                                        if (nameAdd[ii] == nameAdd[km])
                                        {
                                            jj = jj + 1;
                                            DeltaX = DeltaX + xAdd[km];
                                            DeltaY = DeltaY + yAdd[km];
                                            HeightCorrection = HeightCorrection + zAdd[km];
                                            xAdd[km] = -9999.9;
                                            yAdd[km] = -9999.9;
                                        }
                                    }
                                }
                                xAdd[ii] = DeltaX / jj;
                                yAdd[ii] = DeltaY / jj;
                                zAdd[ii] = HeightCorrection / jj;
                            }
                        }

                        // Removes the merged entries, keeping the first occurrences in their
                        // order.
                        kdif = 0;
                        for (ii = 1; ii <= kAdd; ii++)
                        {
                            if (xAdd[ii] != -9999.9 || yAdd[ii] != -9999.9)
                            {
                                kdif = kdif + 1;
                                nameAdd[kdif] = nameAdd[ii];
                                xAdd[kdif] = xAdd[ii];
                                yAdd[kdif] = yAdd[ii];
                                zAdd[kdif] = zAdd[ii];
                            }
                        }
                        kAdd = kdif;
                    }
                }
                // With every end known the loop stops. If the unknown count equals the one stored
                // after the previous pass, nothing was gained, so the accumulated names are shown
                // and the loop stops. On the first pass nZero is 0 and numZero[0] is compared, a
                // slot this method never writes.
                if (kZero == 0) { break; }
                if (numZero[nZero] == kZero)
                {
                    sTmp = "";
                    for (jj = 1; jj <= kName; jj++)
                    {
                        sTmp = sTmp + "\n" + nameZero[jj];
                    }
                    MessageBox.Show(sTmp, 
                        "Problem of points calculation",
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Exclamation);
                    break;
                }
                nZero = nZero + 1;
                numZero[nZero] = kZero;
            }
            // fileForm receives a verbatim copy of the final fileLine before SelectLine runs.
            if (!File.Exists(fileLine)) { return; }
            FileStream fstrLine3 = new FileStream(fileLine, System.IO.FileMode.Open, FileAccess.Read);
            BinaryReader brdLine1 = new BinaryReader(fstrLine3);
            if (File.Exists(fileForm)) { File.Delete(fileForm); }
            FileStream fstrForm = new FileStream(fileForm, System.IO.FileMode.CreateNew);
            BinaryWriter bwrForm = new BinaryWriter(fstrForm);
            km = brdLine1.ReadInt32();
            bwrForm.Write(km);
            for (jj = 1; jj <= km; jj++)
            {
                kk = brdLine1.ReadInt32();
                bwrForm.Write(kk);
                for (ii = 1; ii <= kk; ii++)
                {
                    namePnt1[ii] = brdLine1.ReadString();
                    Point1X[ii] = brdLine1.ReadDouble();
                    Point1Y[ii] = brdLine1.ReadDouble();
                    Point1Z[ii] = brdLine1.ReadDouble();
                    namePnt2[ii] = brdLine1.ReadString();
                    EndX[ii] = brdLine1.ReadDouble();
                    EndY[ii] = brdLine1.ReadDouble();
                    EndZ[ii] = brdLine1.ReadDouble();
                    distAver[ii] = brdLine1.ReadDouble();
                    horAver[ii] = brdLine1.ReadDouble();
                    verAver[ii] = brdLine1.ReadDouble();
                    bwrForm.Write(namePnt1[ii]);
                    bwrForm.Write(Point1X[ii]);
                    bwrForm.Write(Point1Y[ii]);
                    bwrForm.Write(Point1Z[ii]);
                    bwrForm.Write(namePnt2[ii]);
                    bwrForm.Write(EndX[ii]);
                    bwrForm.Write(EndY[ii]);
                    bwrForm.Write(EndZ[ii]);
                    bwrForm.Write(distAver[ii]);
                    bwrForm.Write(horAver[ii]);
                    bwrForm.Write(verAver[ii]);
                }
            }
            brdLine1.Close();
            fstrLine3.Close();
            bwrForm.Close();
            fstrForm.Close();
            // What follows reads fileAdd as kLine eleven-field records with no leading count, so
            // fileAdd and kLine must be in that form when SelectLine returns.
            SelectLine();
            kNode = 0;

            if (!File.Exists(fileAdd)) { return; }
            FileStream fstrAdd4 = new FileStream(fileAdd, System.IO.FileMode.Open, FileAccess.Read);
            BinaryReader brdAdd2 = new BinaryReader(fstrAdd4);
            if (File.Exists(fileLine)) { File.Delete(fileLine); }

            FileStream fstrLine4 = new FileStream(fileLine, System.IO.FileMode.CreateNew);
            BinaryWriter bwrLine2 = new BinaryWriter(fstrLine4);
            // fileLine is rebuilt as a single run of kLine records, and nameNode collects each
            // distinct start and end name once.
            bwrLine2.Write(kLine);
            for (ii = 1; ii <= kLine; ii++)
            {
                namePnt1[ii] = brdAdd2.ReadString();
                Point1X[ii] = brdAdd2.ReadDouble();
                Point1Y[ii] = brdAdd2.ReadDouble();
                Point1Z[ii] = brdAdd2.ReadDouble();
                namePnt2[ii] = brdAdd2.ReadString();
                EndX[ii] = brdAdd2.ReadDouble();
                EndY[ii] = brdAdd2.ReadDouble();
                EndZ[ii] = brdAdd2.ReadDouble();
                distAver[ii] = brdAdd2.ReadDouble();
                horAver[ii] = brdAdd2.ReadDouble();
                verAver[ii] = brdAdd2.ReadDouble();
                bwrLine2.Write(namePnt1[ii]);
                bwrLine2.Write(Point1X[ii]);
                bwrLine2.Write(Point1Y[ii]);
                bwrLine2.Write(Point1Z[ii]);
                bwrLine2.Write(namePnt2[ii]);
                bwrLine2.Write(EndX[ii]);
                bwrLine2.Write(EndY[ii]);
                bwrLine2.Write(EndZ[ii]);
                bwrLine2.Write(distAver[ii]);
                bwrLine2.Write(horAver[ii]);
                bwrLine2.Write(verAver[ii]);

                k = 0; kk = 0;
                if (kNode > 0)
                {
                    for (jj = 1; jj <= kNode; jj++)
                    {
                        if (namePnt1[ii] == nameNode[jj]) { k = k + 1; }
                        if (namePnt2[ii] == nameNode[jj]) { kk = kk + 1; }
                    }
                }
                if (k == 0)
                {
                    kNode++;
                    nameNode[kNode] = namePnt1[ii];
                }
                if (kk == 0)
                {
                    kNode++;
                    nameNode[kNode] = namePnt2[ii];
                }
            }
            bwrLine2.Close();
            fstrLine4.Close();
            brdAdd2.Close();
            fstrAdd4.Close();

            // Names in the known list are dropped; indLine then counts how many line ends each
            // remaining name has across the kLine records.
            k = 0;
            if (kNode > 0)
            {
                for (jj = 1; jj <= kNode; jj++)
                {
                    km = 0;
                    for (kk = 1; kk <= GeoCount; kk++)
                    {
                        if (nameNode[jj] == nameGeo[kk])
                        {
                            km = km + 1;
                            break;
                        }
                    }
                    if (km <= 0)
                    {
                        k = k + 1;
                        nameNode[k] = nameNode[jj];
                    }
                }
                kNode = k;
                for (ii = 1; ii <= kNode; ii++)
                {
                    indLine[ii] = 0;
                    for (jj = 1; jj <= kLine; jj++)
                    {
                        if (nameNode[ii] == namePnt1[jj])
                        {
                            indLine[ii] = indLine[ii] + 1;
                        }
                        if (nameNode[ii] == namePnt2[jj])
                        {
                            indLine[ii] = indLine[ii] + 1;
                        }
                    }
                }
            }
            // Only names with three or more line ends stay as nodes, each taking coordinates from
            // the first record in which it appears as start or end.
            k = 0;
            if (kNode > 0)
            {
                for (ii = 1; ii <= kNode; ii++)
                {
                    if (indLine[ii] >= 3)
                    {
                        k = k + 1;
                        nameNode[k] = nameNode[ii];
                    }
                }
                kNode = k;
                for (ii = 1; ii <= kNode; ii++)
                {
                    for (jj = 1; jj <= kLine; jj++)
                    {
                        if (nameNode[ii] == namePnt1[jj])
                        {
                            xNode[ii] = Point1X[jj];
                            yNode[ii] = Point1Y[jj];
                            zNode[ii] = Point1Z[jj];
                            break;
                        }
                        if (nameNode[ii] == namePnt2[jj])
                        {
                            xNode[ii] = EndX[jj];
                            yNode[ii] = EndY[jj];
                            zNode[ii] = EndZ[jj];
                            break;
                        }
                    }
                }
            }
            // From fileForm, a group with exactly one record offers its start point and
            // coordinates as an extra node. FirstPointName, EndPointNames, distDif and the other
            // arrays here are reused as scratch for the eleven fields.
            kAdd = 0;

            if (!File.Exists(fileForm)) { return; }
            FileStream fstrForm1 = new FileStream(fileForm, System.IO.FileMode.Open, FileAccess.Read);
            BinaryReader brdForm = new BinaryReader(fstrForm1);
            km = brdForm.ReadInt32();
            for (ii = 1; ii <= km; ii++)
            {
                kk = brdForm.ReadInt32();
                for (jj = 1; jj <= kk; jj++)
                {
                    FirstPointName[jj] = brdForm.ReadString();
                    FirstPointX[jj] = brdForm.ReadDouble();
                    FirstPointY[jj] = brdForm.ReadDouble();
                    FirstPointZ[jj] = brdForm.ReadDouble();
                    EndPointNames[jj] = brdForm.ReadString();
                    SecondPointX[jj] = brdForm.ReadDouble();
                    SecondPointY[jj] = brdForm.ReadDouble();
                    GroupPointElevations[jj] = brdForm.ReadDouble();
                    distDif[jj] = brdForm.ReadDouble();
                    DifferenceHorizontal[jj] = brdForm.ReadDouble();
                    DifferenceVertical[jj] = brdForm.ReadDouble();
                }
                if (kk == 1)
                {
                    kAdd = kAdd + 1;
                    nameAdd[kAdd] = FirstPointName[1];
                    xAdd[kAdd] = FirstPointX[1];
                    yAdd[kAdd] = FirstPointY[1];
                    zAdd[kAdd] = FirstPointZ[1];
                }
            }
            brdForm.Close();
            fstrForm1.Close();

            // A second read drops any candidate that is the start of a record in a group with more
            // than one record by zeroing its X and Y; the compaction then also drops a candidate
            // whose coordinates were 0,0 to begin with.
            if (kAdd > 0)
            {
                if (!File.Exists(fileForm)) { return; }
                FileStream fstrForm2 = new FileStream(fileForm, System.IO.FileMode.Open, FileAccess.Read);
                BinaryReader brdForm1 = new BinaryReader(fstrForm2);
                km = brdForm1.ReadInt32();
                for (ii = 1; ii <= km; ii++)
                {
                    kk = brdForm1.ReadInt32();
                    for (jj = 1; jj <= kk; jj++)
                    {
                        FirstPointName[jj] = brdForm1.ReadString();
                        FirstPointX[jj] = brdForm1.ReadDouble();
                        FirstPointY[jj] = brdForm1.ReadDouble();
                        FirstPointZ[jj] = brdForm1.ReadDouble();
                        EndPointNames[jj] = brdForm1.ReadString();
                        SecondPointX[jj] = brdForm1.ReadDouble();
                        SecondPointY[jj] = brdForm1.ReadDouble();
                        GroupPointElevations[jj] = brdForm1.ReadDouble();
                        distDif[jj] = brdForm1.ReadDouble();
                        DifferenceHorizontal[jj] = brdForm1.ReadDouble();
                        DifferenceVertical[jj] = brdForm1.ReadDouble();
                    }
                    if (kk > 1)
                    {
                        for (ll = 1; ll <= kk; ll++)
                        {
                            for (jj = 1; jj <= kAdd; jj++)
                            {
                                if (FirstPointName[ll] == nameAdd[jj])
                                {
                                    xAdd[jj] = 0.0;
                                    yAdd[jj] = 0.0;
                                }
                            }
                        }
                    }
                }
                brdForm1.Close();
                fstrForm2.Close();

                kdif = 0;
                for (ii = 1; ii <= kAdd; ii++)
                {
                    if (xAdd[ii] != 0.0 || yAdd[ii] != 0.0)
                    {
                        kdif = kdif + 1;
                        nameAdd[kdif] = nameAdd[ii];
                        xAdd[kdif] = xAdd[ii];
                        yAdd[kdif] = yAdd[ii];
                        zAdd[kdif] = zAdd[ii];
                    }
                }
                kAdd = kdif;
            }

            // Remaining candidates are appended after the nodes with three or more line ends.
            if (kAdd > 0)
            {
                for (ii = 1; ii <= kAdd; ii++)
                {
                    kNode++;
                    nameNode[kNode] = nameAdd[ii];
                    xNode[kNode] = xAdd[ii];
                    yNode[kNode] = yAdd[ii];
                    zNode[kNode] = zAdd[ii];
                }
            }
            // fileNode layout: an Int32 kNode, then per node a name, X, Y and Z; a zero count
            // writes only the header.
            if (File.Exists(fileNode)) { File.Delete(fileNode); }
            FileStream fstrNode = new FileStream(fileNode, System.IO.FileMode.CreateNew);
            BinaryWriter bwrNode = new BinaryWriter(fstrNode);
            bwrNode.Write(kNode);
            if (kNode > 0)
            {
                for (ii = 1; ii <= kNode; ii++)
                {
                    bwrNode.Write(nameNode[ii]);
                    bwrNode.Write(xNode[ii]);
                    bwrNode.Write(yNode[ii]);
                    bwrNode.Write(zNode[ii]);
                }
            }
            bwrNode.Close();
            fstrNode.Close();
        }
    }
}
