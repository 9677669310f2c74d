/*
 * Turns raw station observations into averaged traverse lines, checks repeated height differences,
 * then solves coordinates for unknown points and lists the connecting nodes. Each step hands data
 * to the next through binary files. fileSource becomes per-station averages in fileAdd, the face
 * differences go to fileDifer, and fileAdd plus control coordinates becomes fileLine. Repeated
 * passes between fileLine and fileAdd then fill in coordinates, the result is copied to fileForm,
 * and after SelectLine the nodes go to fileNode. All steps share class fields and 1-based arrays,
 * and an X and Y of zero marks a point not yet known.
 */
using System;
using System.Windows.Forms;


//Class-Module MyClass

namespace MyProfile
{
    public partial class MyClass
    {
        //The trailing part of the project Траверс
        //Real points coordinates calculation
        public void FormLine(out Int32 iCond)
        {
            // These indices are reused by every step below; n, m and mm in particular hold counts
            // in one block and loop indices in the next.
            Int32 i, j, k, kk, n, m, mm, jj;
            double sign = 0.0;

            //Compare rows, and obtain the of average results
            iCond = 0;
            Int32 n0 = 0;
            k = n0;
            j = n0;
            i = n0;
            // kAver counts the averaged lines of all stations together, kept in n1Aver, n2Aver and
            // hAver for the repeated-height check further down.
            kAver = 0;

            ///Geodesic Base
            GeoCount = 0;
            // Without the control point file nothing can be placed, so iCond reports -99; every
            // other early return below leaves iCond at 0.
            if (!(System.IO.File.Exists(GeoGeoFilePath)))
            {
                iCond = -99;
                return;
            }

            System.IO.FileStream fs1 = new System.IO.FileStream(GeoGeoFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader R = new System.IO.BinaryReader(fs1);
            // If the file ends early or is malformed, GeoCount is cleared and iCond reports -99,
            // as for a missing file.
            try
            {

                // Layout: a count, then for each control point its name, X, Y, Z and an integer
                // code, stored from index 1.
                GeoCount = R.ReadInt32();
                for (k = 1; k <= GeoCount; k++)
                {
                    nameGeo[k] = R.ReadString();
                    GeoX[k] = R.ReadDouble();
                    GeoY[k] = R.ReadDouble();
                    GeoZ[k] = R.ReadDouble();
                    nGeoCode[k] = R.ReadInt32();
                }
            }
            catch (Exception)
            {
                // A short or malformed control point file cannot be used.
                Console.WriteLine("The Read operation failed.");
                GeoCount = 0;
                iCond = -99;
                return;
            }
            finally
            {
                R.Close();
                fs1.Close();
            }

            ///Source Data
            if (!(System.IO.File.Exists(fileSource)))
            {
                // A missing source file returns with iCond still 0 and nothing written.
                return;
            }
            System.IO.FileStream fs = new System.IO.FileStream(fileSource, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader rd = new System.IO.BinaryReader(fs);

            // fileAdd is rebuilt on every run; CreateNew below throws if the old file is still
            // there, so it is deleted first.
            if (System.IO.File.Exists(fileAdd))
            {
                System.IO.File.Delete(fileAdd);
            }
            System.IO.FileStream fw = new System.IO.FileStream(fileAdd, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter wr = new System.IO.BinaryWriter(fw);

            DifferenceCount = 0;
            Int32 nn = 0;
            // fileSource has no station count of its own, so kStation, set before the call,
            // decides how many blocks are read. Each block is a station name, instrument height
            // and observation count, then per observation the target name, face code, slope
            // distance, horizontal angle, vertical angle and target height, angles in radians as
            // the Pi arithmetic requires.
            for (i = 1; i <= kStation; i++)
            {
                statName = rd.ReadString();
                statHeig = rd.ReadDouble();
                j = rd.ReadInt32();
                for (k = 1; k <= j; k++)
                {
                    namePnt[k] = rd.ReadString();
                    circPnt[k] = rd.ReadString();
                    distPnt[k] = rd.ReadDouble();
                    PointHorizontalAngles[k] = rd.ReadDouble();
                    PointVerticalAngles[k] = rd.ReadDouble();
                    PointSightHeights[k] = rd.ReadDouble();
                }

                // Observations must come in pairs, so an odd count rejects the station: j = 5
                // gives k = 2 and n = 1. Its observations were already read, so the reader stays
                // aligned with the next station, but nothing is written for this one and nn is not
                // raised.
                k = j / 2;
                n = j - 2 * k;
                if (n != 0)
                {
                    sDiag = "Station " + statName + "--The rule of measurements is broken";
                    MessageBox.Show(sDiag, "Source Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    continue;
                }
                m = 0;
                // Each pair is observations k-1 and k; m counts the averaged lines kept for this
                // station.
                for (k = 2; k <= j; k = k + 2)
                {
                    //Check rows established in the shelves
                    if (namePnt[k - 1] != namePnt[k])
                    {
                        // A name mismatch stops the pairing for this station; pairs averaged
                        // before it are still written below.
                        sDiag = "Station " + statName + "--The rule of measurements is broken";
                        MessageBox.Show(sDiag, "Source Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }

                    if (namePnt[k - 1] == namePnt[k])
                    {
                        // The R face reads the same direction shifted by half a turn, so Pi is
                        // taken off the R reading and the result is wrapped into 0..2Pi before it
                        // is averaged with the L reading; the R vertical angle is shifted the same
                        // way.
                        if (circPnt[k - 1] == "L" && circPnt[k] == "R")
                        {
                            HorizontalOffset1 = PointHorizontalAngles[k - 1];
                            HorizontalOffset2 = PointHorizontalAngles[k] - Pi;
                            if (HorizontalOffset2 < 0.0)
                            {
                                HorizontalOffset2 = HorizontalOffset2 + 2.0 * Pi;
                            }
                            Vertical1 = PointVerticalAngles[k - 1];
                            Vertical2 = PointVerticalAngles[k] - Pi;
                        }


                        // Same reduction with the pair stored the other way round, so
                        // HorizontalOffset1 and Vertical1 always hold the L values.
                        if (circPnt[k - 1] == "R" && circPnt[k] == "L")
                        {
                            HorizontalOffset1 = PointHorizontalAngles[k];
                            HorizontalOffset2 = PointHorizontalAngles[k - 1] - Pi;
                            if (HorizontalOffset2 < 0.0)
                            {
                                HorizontalOffset2 = HorizontalOffset2 + 2.0 * Pi;
                            }
                            Vertical1 = PointVerticalAngles[k];
                            Vertical2 = PointVerticalAngles[k - 1] - Pi;
                        }

                        // Two L readings: horizontals are used as read, and the second vertical
                        // becomes Pi minus its reading.
                        if (circPnt[k - 1] == "L" && circPnt[k] == "L")
                        {
                            HorizontalOffset1 = PointHorizontalAngles[k - 1];
                            HorizontalOffset2 = PointHorizontalAngles[k];
                            Vertical1 = PointVerticalAngles[k - 1];
                            Vertical = PointVerticalAngles[k] - 0.5 * Pi;
                            Vertical2 = 0.5 * Pi - Vertical;
                        }

                        // Two R readings: both horizontals lose Pi and are wrapped, the second
                        // vertical loses Pi, and the first vertical becomes 2Pi minus its reading.
                        if (circPnt[k - 1] == "R" && circPnt[k] == "R")
                        {
                            HorizontalOffset1 = PointHorizontalAngles[k - 1] - Pi;
                            if (HorizontalOffset1 < 0.0)
                            {
                                HorizontalOffset1 = HorizontalOffset1 + 2.0 * Pi;
                            }
                            HorizontalOffset2 = PointHorizontalAngles[k] - Pi;
                            if (HorizontalOffset2 < 0.0)
                            {
                                HorizontalOffset2 = HorizontalOffset2 + 2.0 * Pi;
                            }

                            Vertical2 = PointVerticalAngles[k] - Pi;
                            Vertical = PointVerticalAngles[k - 1] - Pi - 0.5 * Pi;
                            Vertical1 = 0.5 * Pi - Vertical;
                        }

                        // Vertical is the mean of the two reduced angles and is kept in verZero;
                        // both angles are then replaced by half their difference and so become
                        // equal, e.g. 1.60 and 1.50 give Vertical 1.55 and 0.05 for each. When the
                        // face codes match none of the four cases, the angle fields still hold the
                        // previous pair's values.
                        Vertical = 0.5 * (Vertical1 + Vertical2);
                        Vertical1 = Vertical1 - Vertical;
                        Vertical2 = Vertical - Vertical2;

                        // Slope distance times the cosine gives the horizontal distance; that
                        // times the tangent gives the rise, and adding the instrument height and
                        // taking off the target height gives the height difference from station to
                        // target.
                        dist1 = distPnt[k - 1] * Math.Cos(Vertical1);
                        dist2 = distPnt[k] * Math.Cos(Vertical2);

                        DeltaZ1 = dist1 * Math.Tan(Vertical1) - PointSightHeights[k - 1] + statHeig;
                        DeltaZ2 = dist2 * Math.Tan(Vertical2) - PointSightHeights[k] + statHeig;

                        // namePnt1, namePnt2 and the three average arrays are per-station buffers
                        // indexed by m, refilled for each station and written to fileAdd below.
                        m++;
                        namePnt1[m] = statName;
                        namePnt2[m] = namePnt[k];

                        distAver[m] = 0.5 * (dist1 + dist2);
                        horAver[m] = 0.5 * (HorizontalOffset1 + HorizontalOffset2);
                        verAver[m] = 0.5 * (DeltaZ1 + DeltaZ2);

                        // The difference arrays run across all stations, indexed by
                        // DifferenceCount, and reach fileDifer only after the doubtful-value
                        // check.
                        DifferenceCount = DifferenceCount + 1;
                        Line1Points[DifferenceCount] = statName;
                        EndPointNames[DifferenceCount] = namePnt[k];

                        // Absolute differences between the two faces of one pair.
                        distDif[DifferenceCount] = Math.Abs(dist1 - dist2);
                        HorizontalDifference[DifferenceCount] = Math.Abs(HorizontalOffset1 - HorizontalOffset2);
                        VerticalDifference[DifferenceCount] = Math.Abs(Vertical1 - Vertical2);
                        HeightDifference[DifferenceCount] = Math.Abs(DeltaZ1 - DeltaZ2);
                        verZero[DifferenceCount] = Vertical;
                    }
                }
                // nn counts stations that passed the parity check, which is the number of blocks
                // in fileAdd; later steps read fileAdd and fileLine with this count.
                nn = nn + 1;
                // Each fileAdd block is the line count, then per line the station name, target
                // name, horizontal distance, horizontal direction and height difference.
                wr.Write(m);

                for (k = 1; k <= m; k++)
                {
                    wr.Write(namePnt1[k]);
                    wr.Write(namePnt2[k]);
                    wr.Write(distAver[k]);
                    wr.Write(horAver[k]);
                    wr.Write(verAver[k]);

                    kAver = kAver + 1;
                    n1Aver[kAver] = namePnt1[k];
                    n2Aver[kAver] = namePnt2[k];
                    hAver[kAver] = verAver[k];
                }
            }
            rd.Close();
            fs.Close();

            wr.Close();
            fw.Close();


            // This block finds lines measured more than once, from either end, and builds one mean
            // height per repeated line; it needs at least two averaged lines.
            kMiddle = 0;
            kzAver = 0;
            DeltaZ1 = 0.0;
            DeltaZSum = 0.0;
            if (kAver > 1)
            {
                for (i = 1; i < kAver; i++)
                {
                    // m counts the measurements in the group started at i, and DeltaZ2 sums the
                    // magnitudes of their heights. Only later entries are scanned, so a line
                    // measured three times starts a group at its first entry with m = 3 and
                    // another at its second with m = 2.
                    m = 1;
                    DeltaZ2 = Math.Abs(hAver[i]);
                    k = i + 1;
                    for (j = k; j <= kAver; j++)
                    {
                        // Same direction measured again. DeltaZ compares magnitudes, because the
                        // sign of a height difference depends on which end the station was.
                        if (n1Aver[i] == n1Aver[j] && n2Aver[i] == n2Aver[j])
                        {
                            DeltaZ = Math.Abs(Math.Abs(hAver[i]) - Math.Abs(hAver[j]));
                            // DeltaZSum holds the largest difference found, not a sum.
                            if (DeltaZ > DeltaZSum)
                            {
                                DeltaZSum = DeltaZ;
                            }
                            // Each matched pair is recorded with its difference for the
                            // doubtful-value report, and DeltaZ1 sums the differences for the
                            // mean.
                            kzAver = kzAver + 1;
                            name1Aver[kzAver] = n1Aver[i];
                            name2Aver[kzAver] = n2Aver[i];
                            dzAver[kzAver] = DeltaZ;
                            DeltaZ1 = DeltaZ1 + DeltaZ;
                            m++;
                            DeltaZ2 = DeltaZ2 + Math.Abs(hAver[j]);
                        }
                        // Same line measured from the other end, so the names are swapped.
                        if (n1Aver[i] == n2Aver[j] && n2Aver[i] == n1Aver[j])
                        {
                            DeltaZ = Math.Abs(Math.Abs(hAver[i]) - Math.Abs(hAver[j]));
                            if (DeltaZ > DeltaZSum)
                            {
                                DeltaZSum = DeltaZ;
                            }
                            kzAver = kzAver + 1;
                            name1Aver[kzAver] = n1Aver[i];
                            name2Aver[kzAver] = n2Aver[i];
                            dzAver[kzAver] = DeltaZ;
                            DeltaZ1 = DeltaZ1 + DeltaZ;
                            m++;
                            DeltaZ2 = DeltaZ2 + Math.Abs(hAver[j]);
                        }
                    }
                    // Mean of the magnitudes: A-B 1.203 and B-A -1.197 give DeltaZ 0.006 and
                    // hMiddle (1.203 + 1.197) / 2 = 1.200. The sign is restored when fileLine is
                    // built.
                    if (m > 1)
                    {
                        kMiddle = kMiddle + 1;
                        n1Middle[kMiddle] = n1Aver[i];
                        n2Middle[kMiddle] = n2Aver[i];
                        hMiddle[kMiddle] = DeltaZ2 / m;
                    }
                }
            }
            // DeltaZ1 becomes the mean difference over all matched pairs.
            DeltaZ1 = DeltaZ1 / kzAver;


            //Doubtful differs
            j = 0;
            sTemp = " ";
            for (i = 1; i <= kzAver; i++)
            {
                // A difference more than twice the mean is flagged: differences 0.002, 0.003 and
                // 0.013 give mean 0.006 and limit 0.012, so only 0.013 is listed.
                if (dzAver[i] > 2.0 * DeltaZ1)
                {
                    j = j + 1;
                    sTmp = name1Aver[i] + "-" + name2Aver[i] + " or "
                        + name2Aver[i] + "-" + name1Aver[i] + "              "
                        + string.Format("{0:F3}", dzAver[i]);
                    sTemp = sTemp + "\n" + sTmp;
                }
            }
            sTemp = sTemp + "\n                                  ";
            sTemp = sTemp + "\nDo you want to continue this process ?";
            // The question appears only when something was flagged. Answering No returns -99
            // before fileDifer and fileLine are written, leaving the fileAdd just built.
            if (j > 0)
            {
                DialogResult res = MessageBox.Show(sTemp, "Check vertical data-doubtful differences of average values", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (res == DialogResult.No)
                {
                    iCond = -99;
                    return;
                }
            }

            ///Write difference
            if (System.IO.File.Exists(fileDifer))
            {
                System.IO.File.Delete(fileDifer);
            }
            // fileDifer is DifferenceCount, then per pair the station and target names, the
            // distance, horizontal, vertical and height differences, and the mean vertical angle.
            System.IO.FileStream wfd = new System.IO.FileStream(fileDifer, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter wd = new System.IO.BinaryWriter(wfd);

            wd.Write(DifferenceCount);
            for (i = 1; i <= DifferenceCount; i++)
            {
                wd.Write(Line1Points[i]);
                wd.Write(EndPointNames[i]);
                wd.Write(distDif[i]);
                wd.Write(HorizontalDifference[i]);
                wd.Write(VerticalDifference[i]);
                wd.Write(HeightDifference[i]);
                wd.Write(verZero[i]);
            }
            wd.Close();
            wfd.Close();

            ///Form Lines file
            if (!(System.IO.File.Exists(fileAdd)))
            {
                return;
            }
            System.IO.FileStream fsa = new System.IO.FileStream(fileAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader ra = new System.IO.BinaryReader(fsa);

            if (System.IO.File.Exists(fileLine))
            {
                System.IO.File.Delete(fileLine);
            }
            System.IO.FileStream fwl = new System.IO.FileStream(fileLine, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter wl = new System.IO.BinaryWriter(fwl);

            // fileLine starts with the same block count as fileAdd, since each fileAdd block is
            // copied into one fileLine block.
            wl.Write(nn);

            for (i = 1; i <= nn; i++)
            {
                j = ra.ReadInt32();
                for (k = 1; k <= j; k++)
                {
                    namePnt1[k] = ra.ReadString();
                    namePnt2[k] = ra.ReadString();
                    distAver[k] = ra.ReadDouble();
                    horAver[k] = ra.ReadDouble();
                    verAver[k] = ra.ReadDouble();
                    // A repeated line takes the mean height from hMiddle with the sign of its own
                    // value, so -1.197 becomes -1.200; a zero height takes hMiddle as positive.
                    // The scan over m does not stop at a match, so when a line belongs to several
                    // groups the last one wins.
                    if (kMiddle > 0)
                    {
                        for (m = 1; m <= kMiddle; m++)
                        {
                            if (namePnt1[k] == n1Middle[m] && namePnt2[k] == n2Middle[m])
                            {
                                if (verAver[k] == 0.0)
                                {
                                    verAver[k] = hMiddle[m];
                                    // This continue only skips the reversed-name test for this m;
                                    // the scan goes on.
                                    continue;
                                }
                                else
                                {
                                    // sign is +1 or -1 here, because zero was handled above.
                                    sign = verAver[k] / Math.Abs(verAver[k]);
                                    verAver[k] = sign * hMiddle[m];
                                }
                            }
                            if (namePnt1[k] == n2Middle[m] && namePnt2[k] == n1Middle[m])
                            {
                                if (verAver[k] == 0.0)
                                {
                                    verAver[k] = hMiddle[m];
                                }
                                else
                                {
                                    sign = verAver[k] / Math.Abs(verAver[k]);
                                    verAver[k] = sign * hMiddle[m];
                                }
                            }
                        }
                    }
                }
                // A fileLine block is the line count, then per line the station name and X, Y, Z,
                // the target name and X, Y, Z, then distance, direction and height. Control points
                // get their coordinates, and every other point gets zeros, which later steps read
                // as unknown.
                wl.Write(j);

                for (k = 1; k <= j; k++)
                {
                    wl.Write(namePnt1[k]);
                    Point1X[k] = 0.0;
                    Point1Y[k] = 0.0;
                    Point1Z[k] = 0.0;
                    m = 0;
                    // Linear search by name over the control points; the first match wins.
                    for (m = 1; m <= GeoCount; m++)
                    {
                        if (namePnt1[k] == nameGeo[m])
                        {
                            Point1X[k] = GeoX[m];
                            Point1Y[k] = GeoY[m];
                            Point1Z[k] = GeoZ[m];
                            m = m + 1;
                            break;
                        }
                    }
                    wl.Write(Point1X[k]);
                    wl.Write(Point1Y[k]);
                    wl.Write(Point1Z[k]);
                    wl.Write(namePnt2[k]);
                    Point2X[k] = 0.0;
                    Point2Y[k] = 0.0;
                    Point2Z[k] = 0.0;
                    for (m = 1; m <= GeoCount; m++)
                    {
                        if (namePnt2[k] == nameGeo[m])
                        {
                            Point2X[k] = GeoX[m];
                            Point2Y[k] = GeoY[m];
                            Point2Z[k] = GeoZ[m];
                            break;
                        }
                    }
                    wl.Write(Point2X[k]);
                    wl.Write(Point2Y[k]);
                    wl.Write(Point2Z[k]);
                    wl.Write(distAver[k]);
                    wl.Write(horAver[k]);
                    wl.Write(verAver[k]);
                }
            }
            ra.Close();
            fsa.Close();

            wl.Close();
            fwl.Close();

            ///Calculate Outline Points
            kAdd = 0;
            nZero = 0;
            kName = 0;
            // Each pass copies fileLine to fileAdd with the computed points filled in and solves
            // what it can. It then copies fileAdd back to fileLine, counting the points still at
            // zero. At most nn passes run, and the loop ends early when nothing is unknown or a
            // pass gains nothing.
            for (kk = 1; kk <= nn; kk++)
            {
                if (!(System.IO.File.Exists(fileLine)))
                {
                    return;
                }
                System.IO.FileStream fsl = new System.IO.FileStream(fileLine, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader rl = new System.IO.BinaryReader(fsl);

                if (System.IO.File.Exists(fileAdd))
                {
                    System.IO.File.Delete(fileAdd);
                }
                System.IO.FileStream fwa = new System.IO.FileStream(fileAdd, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter wa = new System.IO.BinaryWriter(fwa);

                // nn is reread from the same header value, so the pass limit does not change.
                nn = rl.ReadInt32();

                wa.Write(nn);

                for (k = 1; k <= nn; k++)
                {
                    j = rl.ReadInt32();
                    wa.Write(j);
                    // For this station, n counts lines with both ends known, which can orient it;
                    // m counts lines whose station is known; mm counts lines whose target is
                    // known.
                    n = 0;
                    m = 0;
                    mm = 0;


                    for (i = 1; i <= j; i++)
                    {
                        namePnt1[i] = rl.ReadString();
                        Point1X[i] = rl.ReadDouble();
                        Point1Y[i] = rl.ReadDouble();
                        Point1Z[i] = rl.ReadDouble();

                        namePnt2[i] = rl.ReadString();
                        Point2X[i] = rl.ReadDouble();
                        Point2Y[i] = rl.ReadDouble();
                        Point2Z[i] = rl.ReadDouble();

                        distAver[i] = rl.ReadDouble();
                        horAver[i] = rl.ReadDouble();
                        verAver[i] = rl.ReadDouble();

                        // Computed points replace stored coordinates by name. kAdd grows as
                        // stations are solved, so later stations in the same pass already see
                        // earlier results, and for a repeated name the last entry wins. Until the
                        // end of the pass the list can also hold recomputed control points, which
                        // override here too.
                        if (kAdd > 0)
                        {
                            for (Int32 kkk = 1; kkk <= kAdd; kkk++)
                            {
                                if (namePnt1[i] == nameAdd[kkk])
                                {
                                    Point1X[i] = xAdd[kkk];
                                    Point1Y[i] = yAdd[kkk];
                                    Point1Z[i] = zAdd[kkk];
                                }
                                else if (namePnt2[i] == nameAdd[kkk])
                                {
                                    Point2X[i] = xAdd[kkk];
                                    Point2Y[i] = yAdd[kkk];
                                    Point2Z[i] = zAdd[kkk];
                                }
                            }
                        }

                        wa.Write(namePnt1[i]);
                        wa.Write(Point1X[i]);
                        wa.Write(Point1Y[i]);
                        wa.Write(Point1Z[i]);

                        wa.Write(namePnt2[i]);
                        wa.Write(Point2X[i]);
                        wa.Write(Point2Y[i]);
                        wa.Write(Point2Z[i]);

                        wa.Write(distAver[i]);
                        wa.Write(horAver[i]);
                        wa.Write(verAver[i]);

                        // With both ends known, the azimuth from station to target comes from the
                        // coordinates. It is measured from the X axis towards Y and wrapped into
                        // 0..2Pi, matching the Cos for X and Sin for Y used below.
                        if (Point1X[i] != 0.0 && Point1Y[i] != 0.0 && Point2X[i] != 0.0 && Point2Y[i] != 0.0)
                        {
                            n = n + 1;
                            indLine[n] = i;
                            DeltaX = Point2X[i] - Point1X[i];
                            DeltaY = Point2Y[i] - Point1Y[i];
                            azim[n] = Math.Atan2(DeltaY, DeltaX);
                            if (azim[n] < 0.0)
                            {
                                azim[n] = azim[n] + 2.0 * Pi;
                            }
                        }

                        if (Point1X[i] != 0.0 && Point1Y[i] != 0.0)
                        {
                            m = m + 1;
                        }

                        // Known targets are stored from index 1 with their coordinates, measured
                        // distance and direction; nameNode gets the station name each time, so
                        // nameNode[1] names the station.
                        if (Point2X[i] != 0.0 && Point2Y[i] != 0.0)
                        {
                            mm = mm + 1;
                            nameNode[mm] = namePnt1[i];
                            xNode[mm] = Point2X[i];
                            yNode[mm] = Point2Y[i];
                            distDop[mm] = distAver[i];
                            LinePointHorizontal[mm] = horAver[i];
                        }
                    }

                    // An unknown station with no known line from it but at least three known
                    // targets is solved from those targets by Inverse.
                    if (n == 0 && m == 0 && mm > 2)
                    {
                        double xx, yy;
                        // The loop moves the node data down one place so it starts at index 0, and
                        // j ends as mm - 1, the last index, which is what Inverse receives.
                        j = -1;
                        xx = 0.0;
                        yy = 0.0;
                        for (i = 1; i <= mm; i++)
                        {
                            j = j + 1;
                            xNode[j] = xNode[i];
                            yNode[j] = yNode[i];
                            LinePointHorizontal[j] = LinePointHorizontal[i];
                            distDop[j] = distDop[i];
                        }
                        Inverse(j, ref xNode, ref yNode, ref LinePointHorizontal, ref distDop, out xx, out yy);
                        // The result is stored under the station name with height 0.
                        kAdd = kAdd + 1;
                        nameAdd[kAdd] = nameNode[1];
                        xAdd[kAdd] = xx;
                        yAdd[kAdd] = yy;
                        zAdd[kAdd] = 0.0;
                    }
                    else if (n != 0)
                    {
                        // A station with at least one oriented line places every target it
                        // observed by a polar step from each oriented line. The orientation is the
                        // line's azimuth minus its measured direction, so azimuth 0.5 with
                        // directions 1.0 and 1.3 gives dir 0.8, and 100 m adds 69.67 to X and
                        // 71.74 to Y. Known targets are recomputed too, and n oriented lines give
                        // n entries per target, merged further down.
                        jj = 0;
                        for (i = 1; i <= n; i++)
                        {
                            jj = indLine[i];
                            Azimuth = azim[i];
                            dist1 = distAver[jj];
                            HorizontalOffset1 = horAver[jj];
                            // j still holds this station's line count from the block header.
                            for (Int32 kkk = 1; kkk <= j; kkk++)
                            {
                                HorizontalOffset2 = horAver[kkk];
                                if (HorizontalOffset2 < 0.0)
                                {
                                    HorizontalOffset2 = HorizontalOffset2 + 2.0 * Pi;
                                }
                                dir = Azimuth + (HorizontalOffset2 - HorizontalOffset1);
                                // dir is only raised when negative and can exceed 2Pi, which Cos
                                // and Sin accept.
                                if (dir < 0.0)
                                {
                                    dir = dir + 2.0 * Pi;
                                }
                                kAdd = kAdd + 1;
                                nameAdd[kAdd] = namePnt2[kkk];
                                xAdd[kAdd] = Point1X[jj] + distAver[kkk] * Math.Cos(dir);
                                yAdd[kAdd] = Point1Y[jj] + distAver[kkk] * Math.Sin(dir);
                                zAdd[kAdd] = 0.0;
                            }
                        }
                    }
                }
                rl.Close();
                fsl.Close();

                wa.Close();
                fwa.Close();

                // Second half of the pass: fileAdd, now holding the filled-in coordinates, is
                // copied back to fileLine so the next pass starts from it.
                kZero = 0;
                if (!(System.IO.File.Exists(fileAdd)))
                {
                    return;
                }
                System.IO.FileStream fsn = new System.IO.FileStream(fileAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader rn = new System.IO.BinaryReader(fsn);

                if (System.IO.File.Exists(fileLine))
                {
                    System.IO.File.Delete(fileLine);
                }
                System.IO.FileStream fwn = new System.IO.FileStream(fileLine, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter wn = new System.IO.BinaryWriter(fwn);

                nn = rn.ReadInt32();

                wn.Write(nn);

                for (k = 1; k <= nn; k++)
                {
                    j = rn.ReadInt32();
                    wn.Write(j);
                    for (i = 1; i <= j; i++)
                    {
                        namePnt1[i] = rn.ReadString();
                        Point1X[i] = rn.ReadDouble();
                        Point1Y[i] = rn.ReadDouble();
                        Point1Z[i] = rn.ReadDouble();

                        namePnt2[i] = rn.ReadString();
                        Point2X[i] = rn.ReadDouble();
                        Point2Y[i] = rn.ReadDouble();
                        Point2Z[i] = rn.ReadDouble();

                        distAver[i] = rn.ReadDouble();
                        horAver[i] = rn.ReadDouble();
                        verAver[i] = rn.ReadDouble();

                        // A point counts as unknown only when both X and Y are zero. It is counted
                        // once for each line end where it appears, so kZero counts ends rather
                        // than distinct points, and its name is added to nameZero each time.
                        if (Point1X[i] == 0.0 && Point1Y[i] == 0.0)
                        {
                            kZero = kZero + 1;
                            kName = kName + 1;
                            nameZero[kName] = namePnt1[i];
                        }
                        if (Point2X[i] == 0.0 && Point2Y[i] == 0.0)
                        {
                            kZero = kZero + 1;
                            kName = kName + 1;
                            nameZero[kName] = namePnt2[i];
                        }

                        wn.Write(namePnt1[i]);
                        wn.Write(Point1X[i]);
                        wn.Write(Point1Y[i]);
                        wn.Write(Point1Z[i]);

                        wn.Write(namePnt2[i]);
                        wn.Write(Point2X[i]);
                        wn.Write(Point2Y[i]);
                        wn.Write(Point2Z[i]);

                        wn.Write(distAver[i]);
                        wn.Write(horAver[i]);
                        wn.Write(verAver[i]);
                    }
                }
                rn.Close();
                fsn.Close();

                wn.Close();
                fwn.Close();

                if (kAdd > 0)
                {
                    //Remove copies
                    k = 0;
                    // Entries named like a control point are dropped, so later passes never
                    // replace control coordinates with computed ones.
                    for (i = 1; i <= kAdd; i++)
                    {
                        j = 0;
                        for (m = 1; m <= GeoCount; m++)
                        {
                            if (nameAdd[i] == nameGeo[m])
                            {
                                j = j + 1;
                                break;
                            }
                        }
                        if (j <= 0)
                        {
                            k = k + 1;
                            nameAdd[k] = nameAdd[i];
                            xAdd[k] = xAdd[i];
                            yAdd[k] = yAdd[i];
                            zAdd[k] = zAdd[i];
                        }
                    }

                    kAdd = k;

                    //Add copies values
                    if (kAdd > 1)
                    {
                        for (i = 1; i < kAdd; i++)
                        {
                            // -9999.9 in both X and Y marks an entry already merged into an
                            // earlier one; an entry stays live unless both coordinates carry the
                            // mark.
                            if (xAdd[i] != -9999.9 || yAdd[i] != -9999.9)
                            {
                                j = i + 1;
                                k = 1;
                                DeltaX = xAdd[i];
                                DeltaY = yAdd[i];
                                DeltaZ = zAdd[i];
                                // All later live entries with the same name are summed and marked,
                                // and the first one takes the mean, so X estimates 100.02, 100.00
                                // and 99.98 give 100.00.
                                for (m = j; m <= kAdd; m++)
                                {
                                    if (xAdd[m] != -9999.9 || yAdd[m] != -9999.9)
                                    {
                                        if (nameAdd[i] == nameAdd[m])
                                        {
                                            k = k + 1;
                                            DeltaX = DeltaX + xAdd[m];
                                            DeltaY = DeltaY + yAdd[m];
                                            DeltaZ = DeltaZ + zAdd[m];
                                            xAdd[m] = -9999.9;
                                            yAdd[m] = -9999.9;
                                        }
                                    }
                                }
                                xAdd[i] = DeltaX / k;
                                yAdd[i] = DeltaY / k;
                                zAdd[i] = DeltaZ / k;
                            }
                        }
                        //Update file after calculation of copies
                        mm = 0;
                        // Marked entries are squeezed out so that entries 1..kAdd are all live.
                        for (i = 1; i <= kAdd; i++)
                        {
                            if (xAdd[i] != -9999.9 || yAdd[i] != -9999.9)
                            {
                                mm = mm + 1;
                                nameAdd[mm] = nameAdd[i];
                                xAdd[mm] = xAdd[i];
                                yAdd[mm] = yAdd[i];
                                zAdd[mm] = zAdd[i];
                            }
                        }
                        kAdd = mm;
                    }
                }

                // No unknown line ends are left, so the passes stop.
                if (kZero == 0)
                {
                    break;
                }

                // When the unknown count equals the previous pass's, the last pass solved nothing.
                // The names gathered over all passes are then shown and the passes stop; otherwise
                // the count is stored for the next comparison.
                if (numZero[nZero] == kZero)
                {
                    sTmp = "";
                    for (k = 1; k <= kName; k++)
                    {
                        sTmp = sTmp + "\n" + nameZero[k];
                    }
                    MessageBox.Show(sTmp, "Problem of points calculation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                }
                nZero = nZero + 1;
                numZero[nZero] = kZero;
            }


            ///Copy Form Lines file
            if (!(System.IO.File.Exists(fileLine)))
            {
                return;
            }
            // fileForm receives a verbatim copy of the final fileLine, with its station blocks,
            // for the steps after SelectLine.
            System.IO.FileStream fsf = new System.IO.FileStream(fileLine, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader rf = new System.IO.BinaryReader(fsf);

            if (System.IO.File.Exists(fileForm))
            {
                System.IO.File.Delete(fileForm);
            }
            System.IO.FileStream fwf = new System.IO.FileStream(fileForm, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter wf = new System.IO.BinaryWriter(fwf);

            nn = rf.ReadInt32();

            wf.Write(nn);

            for (i = 1; i <= nn; i++)
            {
                j = rf.ReadInt32();
                wf.Write(j);
                for (k = 1; k <= j; k++)
                {
                    namePnt1[k] = rf.ReadString();
                    Point1X[k] = rf.ReadDouble();
                    Point1Y[k] = rf.ReadDouble();
                    Point1Z[k] = rf.ReadDouble();

                    namePnt2[k] = rf.ReadString();
                    Point2X[k] = rf.ReadDouble();
                    Point2Y[k] = rf.ReadDouble();
                    Point2Z[k] = rf.ReadDouble();

                    distAver[k] = rf.ReadDouble();
                    horAver[k] = rf.ReadDouble();
                    verAver[k] = rf.ReadDouble();

                    wf.Write(namePnt1[k]);
                    wf.Write(Point1X[k]);
                    wf.Write(Point1Y[k]);
                    wf.Write(Point1Z[k]);

                    wf.Write(namePnt2[k]);
                    wf.Write(Point2X[k]);
                    wf.Write(Point2Y[k]);
                    wf.Write(Point2Z[k]);

                    wf.Write(distAver[k]);
                    wf.Write(horAver[k]);
                    wf.Write(verAver[k]);
                }
            }
            rf.Close();
            fsf.Close();

            wf.Close();
            fwf.Close();

            ///Points selective
            SelectLine();

            ///Connection node
            kNode = 0;

            // The reads below expect kLine to be set and fileAdd to hold kLine line records with
            // no block counts once SelectLine has run.
            if (!(System.IO.File.Exists(fileAdd)))
            {
                return;
            }
            System.IO.FileStream fsd = new System.IO.FileStream(fileAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader rd1 = new System.IO.BinaryReader(fsd);

            if (System.IO.File.Exists(fileLine))
            {
                System.IO.File.Delete(fileLine);
            }
            System.IO.FileStream fwd = new System.IO.FileStream(fileLine, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter wd1 = new System.IO.BinaryWriter(fwd);

            // fileLine is rewritten as a flat list of kLine lines, and each end name not yet in
            // nameNode is added, so nameNode ends with every distinct point name.
            wd1.Write(kLine);

            for (i = 1; i <= kLine; i++)
            {
                namePnt1[i] = rd1.ReadString();
                Point1X[i] = rd1.ReadDouble();
                Point1Y[i] = rd1.ReadDouble();
                Point1Z[i] = rd1.ReadDouble();

                namePnt2[i] = rd1.ReadString();
                Point2X[i] = rd1.ReadDouble();
                Point2Y[i] = rd1.ReadDouble();
                Point2Z[i] = rd1.ReadDouble();

                distAver[i] = rd1.ReadDouble();
                horAver[i] = rd1.ReadDouble();
                verAver[i] = rd1.ReadDouble();

                wd1.Write(namePnt1[i]);
                wd1.Write(Point1X[i]);
                wd1.Write(Point1Y[i]);
                wd1.Write(Point1Z[i]);

                wd1.Write(namePnt2[i]);
                wd1.Write(Point2X[i]);
                wd1.Write(Point2Y[i]);
                wd1.Write(Point2Z[i]);

                wd1.Write(distAver[i]);
                wd1.Write(horAver[i]);
                wd1.Write(verAver[i]);

                // k and m count how often each end already appears in nameNode; zero means the
                // name is new.
                k = 0;
                m = 0;
                if (kNode > 0)
                {
                    for (j = 1; j <= kNode; j++)
                    {
                        if (namePnt1[i] == nameNode[j])
                        {
                            k = k + 1;
                        }
                        if (namePnt2[i] == nameNode[j])
                        {
                            m = m + 1;
                        }
                    }
                }
                if (k == 0)
                {
                    kNode = kNode + 1;
                    nameNode[kNode] = namePnt1[i];
                }
                if (m == 0)
                {
                    kNode = kNode + 1;
                    nameNode[kNode] = namePnt2[i];
                }
            }

            wd1.Close();
            fwd.Close();

            rd1.Close();
            fsd.Close();

            // Control points are dropped from the list, then indLine counts, for each remaining
            // name, how many lines touch it at either end.
            k = 0;
            if (kNode > 0)
            {
                for (j = 1; j <= kNode; j++)
                {
                    m = 0;
                    for (i = 1; i <= GeoCount; i++)
                    {
                        if (nameNode[j] == nameGeo[i])
                        {
                            m = m + 1;
                            break;
                        }
                    }
                    if (m <= 0)
                    {
                        k = k + 1;
                        nameNode[k] = nameNode[j];
                    }
                }
                kNode = k;
                for (j = 1; j <= kNode; j++)
                {
                    indLine[j] = 0;
                    for (i = 1; i <= kLine; i++)
                    {
                        if (nameNode[j] == namePnt1[i])
                        {
                            indLine[j] = indLine[j] + 1;
                        }
                        if (nameNode[j] == namePnt2[i])
                        {
                            indLine[j] = indLine[j] + 1;
                        }
                    }
                }
            }

            // Only points touched by three or more lines stay as connection nodes, and each takes
            // its coordinates from the first line that names it.
            k = 0;
            if (kNode > 0)
            {
                for (j = 1; j <= kNode; j++)
                {
                    if (indLine[j] >= 3)
                    {
                        k = k + 1;
                        nameNode[k] = nameNode[j];
                    }
                }
                kNode = k;
                for (j = 1; j <= kNode; j++)
                {
                    for (i = 1; i <= kLine; i++)
                    {
                        if (nameNode[j] == namePnt1[i])
                        {
                            xNode[j] = Point1X[i];
                            yNode[j] = Point1Y[i];
                            zNode[j] = Point1Z[i];
                            break;
                        }
                        else if (nameNode[j] == namePnt2[i])
                        {
                            xNode[j] = Point2X[i];
                            yNode[j] = Point2Y[i];
                            zNode[j] = Point2Z[i];
                            break;
                        }
                    }
                }
            }

            ///Copy Files and Create Nodes
            kAdd = 0;
            // kAdd is reused here for stations observed with only one line, read from the
            // per-station blocks of fileForm.
            if (!(System.IO.File.Exists(fileForm)))
            {
                return;
            }
            System.IO.FileStream freid1 = new System.IO.FileStream(fileForm, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader rfid1 = new System.IO.BinaryReader(freid1);

            nn = rfid1.ReadInt32();
            for (kk = 1; kk <= nn; kk++)
            {
                j = rfid1.ReadInt32();
                for (k = 1; k <= j; k++)
                {
                    // The last three values per line are distance, direction and height. They go
                    // into the difference arrays only as buffers, overwriting values that
                    // fileDifer already holds on disk.
                    Line1Points[k] = rfid1.ReadString();
                    x1Pnt[k] = rfid1.ReadDouble();
                    y1Pnt[k] = rfid1.ReadDouble();
                    StartPointZ[k] = rfid1.ReadDouble();

                    EndPointNames[k] = rfid1.ReadString();
                    x2Pnt[k] = rfid1.ReadDouble();
                    y2Pnt[k] = rfid1.ReadDouble();
                    EndPointZ[k] = rfid1.ReadDouble();

                    distDif[k] = rfid1.ReadDouble();
                    HorizontalDifference[k] = rfid1.ReadDouble();
                    VerticalDifference[k] = rfid1.ReadDouble();
                }
                // A block with a single line adds its station with the station's coordinates.
                if (j == 1)
                {
                    kAdd = kAdd + 1;
                    nameAdd[kAdd] = Line1Points[1];
                    xAdd[kAdd] = x1Pnt[1];
                    yAdd[kAdd] = y1Pnt[1];
                    zAdd[kAdd] = StartPointZ[1];
                }
            }
            // Both handles are closed before fileForm is opened again below.
            freid1.Close();
            rfid1.Close();

            if (kAdd > 0)
            {
                //Remove from list
                if (!(System.IO.File.Exists(fileForm)))
                {
                    return;
                }
                System.IO.FileStream freid2 = new System.IO.FileStream(fileForm, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader rfid2 = new System.IO.BinaryReader(freid2);

                nn = rfid2.ReadInt32();
                for (kk = 1; kk <= nn; kk++)
                {
                    j = rfid2.ReadInt32();
                    for (k = 1; k <= j; k++)
                    {
                        Line1Points[k] = rfid2.ReadString();
                        x1Pnt[k] = rfid2.ReadDouble();
                        y1Pnt[k] = rfid2.ReadDouble();
                        StartPointZ[k] = rfid2.ReadDouble();

                        EndPointNames[k] = rfid2.ReadString();
                        x2Pnt[k] = rfid2.ReadDouble();
                        y2Pnt[k] = rfid2.ReadDouble();
                        EndPointZ[k] = rfid2.ReadDouble();

                        distDif[k] = rfid2.ReadDouble();
                        HorizontalDifference[k] = rfid2.ReadDouble();
                        VerticalDifference[k] = rfid2.ReadDouble();
                    }
                    // Any of these stations that also heads a block with more than one line has
                    // its X and Y zeroed, and the compaction below drops it.
                    if (j > 1)
                    {
                        for (k = 1; k <= j; k++)
                        {
                            for (m = 1; m <= kAdd; m++)
                            {
                                if (Line1Points[k] == nameAdd[m])
                                {
                                    xAdd[m] = 0.0;
                                    yAdd[m] = 0.0;
                                }
                            }
                        }
                    }
                }
                freid2.Close();
                rfid2.Close();

                k = 0;
                for (i = 1; i <= kAdd; i++)
                {
                    // Entries whose X and Y are both zero are dropped here.
                    if (xAdd[i] != 0.0 || yAdd[i] != 0.0)
                    {
                        k = k + 1;
                        nameAdd[k] = nameAdd[i];
                        xAdd[k] = xAdd[i];
                        yAdd[k] = yAdd[i];
                        zAdd[k] = zAdd[i];
                    }
                }
                kAdd = k;
            }


            // The remaining single-line stations are appended after the connection nodes.
            if (kAdd > 0)
            {
                for (i = 1; i <= kAdd; i++)
                {
                    kNode = kNode + 1;
                    nameNode[kNode] = nameAdd[i];
                    xNode[kNode] = xAdd[i];
                    yNode[kNode] = yAdd[i];
                    zNode[kNode] = zAdd[i];
                }
            }


            if (System.IO.File.Exists(fileNode))
            {
                System.IO.File.Delete(fileNode);
            }
            System.IO.FileStream fwm = new System.IO.FileStream(fileNode, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter wf1 = new System.IO.BinaryWriter(fwm);

            // fileNode holds the node count, then per node its name and X, Y, Z; the count is
            // written even when it is zero.
            wf1.Write(kNode);

            if (kNode > 0)
            {
                for (i = 1; i <= kNode; i++)
                {
                    wf1.Write(nameNode[i]);
                    wf1.Write(xNode[i]);
                    wf1.Write(yNode[i]);
                    wf1.Write(zNode[i]);
                }
            }

            wf1.Close();
            fwm.Close();
        }
    }
}
