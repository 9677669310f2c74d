/*
 * Turns a surveyor's total-station field file into point coordinates, sorts observed lines into a
 * working file, and draws lines on a printed page. AllPointsInput orients each station on a
 * control point and fills its add arrays with computed points. SelectLine scans the binary line
 * file in three passes, takes coordinates from the control and add fields, and writes each new
 * line once to fileAdd, counting them in kLine. CalcAngle, CalcLine and AdjustLine convert between
 * turning angles, directions and coordinates of a traverse. GeoLineSelect keeps lines with control
 * points at both ends, and PrevPrint_Lines clips and labels lines on the page.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Reads fileLine three times and rebuilds fileAdd from it. The file starts with an Int32
        /// group count, and each group holds an Int32 record count followed by that many records:
        /// start name, start X/Y/Z, end name, end X/Y/Z, then mean distance, horizontal and
        /// vertical values. Every pass skips groups with exactly one record. Each pass takes a
        /// different kind of group, and all three use the same two-way duplicate check. A line
        /// written by an earlier pass therefore suppresses the same pair of names, in either
        /// direction, in later passes.
        /// </summary>
        public void SelectLine()
        {
            // kLine is a field. After the call it holds the number of records written to fileAdd,
            // which always equals kWork.
            kLine = 0;
            int k, kNumPnt, n, kRead, kFind, kWork;
            int kGeoPnt1, kGeoPnt2, kPnt2;

            // kWork is the length of the Line1Points/EndPointNames/distDop list used for duplicate
            // checks. ind is the length of indLine, the list of group numbers already taken by a
            // pass.
            kWork = 0;
            int ind = 0;

            // Returns before fileAdd is touched when there is no line file, so an existing fileAdd
            // is left as it was.
            if (!File.Exists(fileLine)) return;
            FileStream fs1 = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
            BinaryReader binartWork1 = new BinaryReader(fs1);

            // fileAdd is recreated empty on every call. Its writer stays open across all three
            // passes and is closed only at the end.
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            FileStream fs2 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter binartWork2 = new BinaryWriter(fs2);

            // First pass: a group qualifies when at least one start point and at least one end
            // point are control names, but not every end point is.
            kNumPnt = binartWork1.ReadInt32();
            for (n = 1; n <= kNumPnt; n++)
            {
                // Records go into shared 1-based arrays indexed by position within the group.
                // Values left over from a longer earlier group stay beyond index kRead and are not
                // read for this group.
                kRead = binartWork1.ReadInt32();
                for (k = 1; k <= kRead; k++)
                {
                    namePnt1[k] = binartWork1.ReadString();
                    Point1X[k] = binartWork1.ReadDouble();
                    Point1Y[k] = binartWork1.ReadDouble();
                    Point1Z[k] = binartWork1.ReadDouble();
                    namePnt2[k] = binartWork1.ReadString();
                    Point2X[k] = binartWork1.ReadDouble();
                    Point2Y[k] = binartWork1.ReadDouble();
                    Point2Z[k] = binartWork1.ReadDouble();
                    distAver[k] = binartWork1.ReadDouble();
                    horAver[k] = binartWork1.ReadDouble();
                    verAver[k] = binartWork1.ReadDouble();
                }
                // A group with a single record is never used by any pass.
                if (kRead != 1)
                {
                    kFind = 0;
                    // A group whose number is already in indLine is skipped.
                    if (ind > 0)
                    {
                        for (k = 1; k <= ind; k++)
                        {
                            if (indLine[k] == n)
                            {
                                kFind++;
                                break;
                            }
                        }
                    }
                    if (kFind <= 0)
                    {
                        // Each start point whose name matches a control name takes the control
                        // coordinates instead of the file values. kGeoPnt1 counts the matches, and
                        // the break makes the first matching control entry win.
                        kGeoPnt1 = 0;
                        for (k = 1; k <= kRead; k++)
                        {
                            for (int m = 1; m <= GeoCount; m++)
                            {
                                if (namePnt1[k] == nameGeo[m])
                                {
                                    kGeoPnt1++;
                                    Point1X[k] = GeoX[m];
                                    Point1Y[k] = GeoY[m];
                                    Point1Z[k] = GeoZ[m];
                                    break;
                                }
                            }
                        }
                        if (kGeoPnt1 != 0)
                        {
                            // End points are matched the same way, and matching ones take control
                            // coordinates. kGeoPnt2 counts them.
                            kGeoPnt2 = 0;
                            for (k = 1; k <= kRead; k++)
                            {
                                for (int m = 1; m <= GeoCount; m++)
                                {
                                    if (namePnt2[k] == nameGeo[m])
                                    {
                                        kGeoPnt2++;
                                        Point2X[k] = GeoX[m];
                                        Point2Y[k] = GeoY[m];
                                        Point2Z[k] = GeoZ[m];
                                        break;
                                    }
                                }
                            }
                            if (kGeoPnt2 != 0)
                            {
                                // kPnt2 recounts the end points that are control names. The group
                                // goes on only when some end points are not control: for example,
                                // 2 known ends out of 3 records gives 2 < 3.
                                kPnt2 = 0;
                                for (k = 1; k <= kRead; k++)
                                {
                                    for (int m = 1; m <= GeoCount; m++)
                                    {
                                        if (namePnt2[k] == nameGeo[m])
                                        {
                                            kPnt2++;
                                            break;
                                        }
                                    }
                                }

                                if (kPnt2 < kRead)
                                {
                                    // Records the group as taken.
                                    ind++;
                                    indLine[ind] = n;

                                    // In this pass only records whose end point is not a control
                                    // name are written. Records ending on a control point are left
                                    // out.
                                    for (k = 1; k <= kRead; k++)
                                    {
                                        kPnt2 = 0;
                                        for (int m = 1; m <= GeoCount; m++)
                                        {
                                            if (namePnt2[k] == nameGeo[m])
                                            {
                                                kPnt2++;
                                                break;
                                            }
                                        }
                                        if (kPnt2 == 0)
                                        {
                                            // The duplicate check looks the pair up reversed (this
                                            // start against a stored end) and then in stored
                                            // order, so A-B and B-A count as one line.
                                            kFind = 0;
                                            if (kWork > 0)
                                            {
                                                for (int m = 1; m <= kWork; m++)
                                                {
                                                    if (namePnt1[k] == EndPointNames[m] && namePnt2[k] == Line1Points[m])
                                                    {
                                                        kFind++;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (kFind <= 0)
                                            {
                                                kFind = 0;
                                                if (kWork > 0)
                                                {
                                                    for (int m = 1; m <= kWork; m++)
                                                    {
                                                        if (namePnt1[k] == Line1Points[m] && namePnt2[k] == EndPointNames[m])
                                                        {
                                                            kFind++;
                                                            break;
                                                        }
                                                    }
                                                }
                                                // A new line: its names and distance are kept for
                                                // later duplicate checks, and it is counted.
                                                if (kFind <= 0)
                                                {
                                                    kWork++;
                                                    Line1Points[kWork] = namePnt1[k];
                                                    EndPointNames[kWork] = namePnt2[k];
                                                    distDop[kWork] = distAver[k];
                                                    kLine++;

                                                    // Start name and start coordinates are written as
                                                    // they stand, either control values or the values
                                                    // from the file.
                                                    binartWork2.Write(namePnt1[k]);
                                                    binartWork2.Write(Point1X[k]);
                                                    binartWork2.Write(Point1Y[k]);
                                                    binartWork2.Write(Point1Z[k]);
                                                    binartWork2.Write(namePnt2[k]);
                                                    // End coordinates are replaced from the add list by
                                                    // name. There is no break, so with duplicate names
                                                    // the last match wins; with no match the control or
                                                    // file values stay.
                                                    if (kAdd > 0)
                                                    {
                                                        for (int iA = 1; iA <= kAdd; iA++)
                                                        {
                                                            if (namePnt2[k] == nameAdd[iA])
                                                            {
                                                                Point2X[k] = xAdd[iA];
                                                                Point2Y[k] = yAdd[iA];
                                                                Point2Z[k] = zAdd[iA];
                                                            }
                                                        }
                                                    }
                                                    // The written record has the same field order as an
                                                    // input record, though fileAdd carries no count
                                                    // prefix.
                                                    binartWork2.Write(Point2X[k]);
                                                    binartWork2.Write(Point2Y[k]);
                                                    binartWork2.Write(Point2Z[k]);
                                                    binartWork2.Write(distAver[k]);
                                                    binartWork2.Write(horAver[k]);
                                                    binartWork2.Write(verAver[k]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            fs1.Close();
            binartWork1.Close();

            // Second pass: groups with at least one control start point and no control end point.
            // Every non-duplicate record of such a group is written, and end coordinates come from
            // the add list when the name matches.
            FileStream fs3 = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
            BinaryReader binartWork3 = new BinaryReader(fs3);
            kNumPnt = binartWork3.ReadInt32();
            for (int k3 = 1; k3 <= kNumPnt; k3++)
            {
                kRead = binartWork3.ReadInt32();
                for (k = 1; k <= kRead; k++)
                {
                    namePnt1[k] = binartWork3.ReadString();
                    Point1X[k] = binartWork3.ReadDouble();
                    Point1Y[k] = binartWork3.ReadDouble();
                    Point1Z[k] = binartWork3.ReadDouble();
                    namePnt2[k] = binartWork3.ReadString();
                    Point2X[k] = binartWork3.ReadDouble();
                    Point2Y[k] = binartWork3.ReadDouble();
                    Point2Z[k] = binartWork3.ReadDouble();
                    distAver[k] = binartWork3.ReadDouble();
                    horAver[k] = binartWork3.ReadDouble();
                    verAver[k] = binartWork3.ReadDouble();
                }
                // Single-record groups are skipped here as well.
                if (kRead != 1)
                {
                    kFind = 0;
                    if (ind > 0)
                    {
                        for (k = 1; k <= ind; k++)
                        {
                            if (indLine[k] == k3)
                            {
                                kFind++;
                                break;
                            }
                        }
                    }
                    if (kFind <= 0)
                    {
                        // Start points that are control names take control coordinates, as in the
                        // first pass.
                        kGeoPnt1 = 0;
                        for (k = 1; k <= kRead; k++)
                        {
                            for (int m = 1; m <= GeoCount; m++)
                            {
                                if (namePnt1[k] == nameGeo[m])
                                {
                                    kGeoPnt1++;
                                    Point1X[k] = GeoX[m];
                                    Point1Y[k] = GeoY[m];
                                    Point1Z[k] = GeoZ[m];
                                    break;
                                }
                            }
                        }
                        if (kGeoPnt1 != 0)
                        {
                            // This count decides the pass. End points that match also take control
                            // coordinates, but this branch runs only when none matched.
                            kGeoPnt2 = 0;
                            for (k = 1; k <= kRead; k++)
                            {
                                for (int m = 1; m <= GeoCount; m++)
                                {
                                    if (namePnt2[k] == nameGeo[m])
                                    {
                                        kGeoPnt2++;
                                        Point2X[k] = GeoX[m];
                                        Point2Y[k] = GeoY[m];
                                        Point2Z[k] = GeoZ[m];
                                        break;
                                    }
                                }
                            }
                            // kGeoPnt2 <= 0 means no end point in the group is a control name. The
                            // first pass needed at least one, so these two passes never take the
                            // same group.
                            if (kGeoPnt2 <= 0)
                            {
                                ind++;
                                indLine[ind] = k3;

                                // Unlike the first pass, every record of the group is a candidate
                                // here, not only those with non-control ends.
                                for (k = 1; k <= kRead; k++)
                                {
                                    kFind = 0;
                                    if (kWork > 0)
                                    {
                                        for (int m = 1; m <= kWork; m++)
                                        {
                                            if (namePnt1[k] == EndPointNames[m] && namePnt2[k] == Line1Points[m])
                                            {
                                                kFind++;
                                                break;
                                            }
                                        }
                                    }
                                    if (kFind <= 0)
                                    {
                                        kFind = 0;
                                        if (kWork > 0)
                                        {
                                            for (int m = 1; m <= kWork; m++)
                                            {
                                                if (namePnt1[k] == Line1Points[m] && namePnt2[k] == EndPointNames[m])
                                                {
                                                    kFind++;
                                                    break;
                                                }
                                            }
                                        }
                                        // Written only when the pair is in neither direction among
                                        // lines already written by any pass.
                                        if (kFind <= 0)
                                        {
                                            kWork++;
                                            Line1Points[kWork] = namePnt1[k];
                                            EndPointNames[kWork] = namePnt2[k];
                                            distDop[kWork] = distAver[k];
                                            kLine++;
                                            binartWork2.Write(namePnt1[k]);
                                            binartWork2.Write(Point1X[k]);
                                            binartWork2.Write(Point1Y[k]);
                                            binartWork2.Write(Point1Z[k]);
                                            binartWork2.Write(namePnt2[k]);
                                            // As in the first pass, the last add-list entry with
                                            // the end name supplies the end coordinates.
                                            if (kAdd > 0)
                                            {
                                               for (int iA = 1; iA <= kAdd; iA++)
                                               {
                                                    if (namePnt2[k] == nameAdd[iA])
                                                    {
                                                        Point2X[k] = xAdd[iA];
                                                        Point2Y[k] = yAdd[iA];
                                                        Point2Z[k] = zAdd[iA];
                                                    }
                                                }
                                            }
                                            binartWork2.Write(Point2X[k]);
                                            binartWork2.Write(Point2Y[k]);
                                            binartWork2.Write(Point2Z[k]);
                                            binartWork2.Write(distAver[k]);
                                            binartWork2.Write(horAver[k]);
                                            binartWork2.Write(verAver[k]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            fs3.Close();
            binartWork3.Close();

            // Third pass: groups in which no start point is a control name. End points that are
            // control names still take control coordinates below.
            if (!File.Exists(fileLine)) return;
            FileStream fs5 = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
            BinaryReader binartWork5 = new BinaryReader(fs5);
            kNumPnt = binartWork5.ReadInt32();
            for (int k5 = 1; k5 <= kNumPnt; k5++)
            {
                kRead = binartWork5.ReadInt32();
                for (k = 1; k <= kRead; k++)
                {
                    namePnt1[k] = binartWork5.ReadString();
                    Point1X[k] = binartWork5.ReadDouble();
                    Point1Y[k] = binartWork5.ReadDouble();
                    Point1Z[k] = binartWork5.ReadDouble();
                    namePnt2[k] = binartWork5.ReadString();
                    Point2X[k] = binartWork5.ReadDouble();
                    Point2Y[k] = binartWork5.ReadDouble();
                    Point2Z[k] = binartWork5.ReadDouble();
                    distAver[k] = binartWork5.ReadDouble();
                    horAver[k] = binartWork5.ReadDouble();
                    verAver[k] = binartWork5.ReadDouble();
                }
                if (kRead != 1)
                {
                    // Groups already taken by the first two passes cannot reach this pass, because
                    // they had at least one control start point.
                    kFind = 0;
                    if (ind > 0)
                    {
                        for (k = 1; k <= ind; k++)
                        {
                            if (indLine[k] == k5)
                            {
                                kFind++;
                                break;
                            }
                        }
                    }
                    if (kFind <= 0)
                    {
                        kGeoPnt1 = 0;
                        for (k = 1; k <= kRead; k++)
                        {
                            for (int m = 1; m <= GeoCount; m++)
                            {
                                if (namePnt1[k] == nameGeo[m])
                                {
                                    kGeoPnt1++;
                                    Point1X[k] = GeoX[m];
                                    Point1Y[k] = GeoY[m];
                                    Point1Z[k] = GeoZ[m];
                                    break;
                                }
                            }
                        }
                        if (kGeoPnt1 <= 0)
                        {
                            // kGeoPnt2 is kept for the whole group and later decides whether end
                            // coordinates may come from the add list.
                            kGeoPnt2 = 0;
                            for (k = 1; k <= kRead; k++)
                            {
                                for (int m = 1; m <= GeoCount; m++)
                                {
                                    if (namePnt2[k] == nameGeo[m])
                                    {
                                        kGeoPnt2++;
                                        Point2X[k] = GeoX[m];
                                        Point2Y[k] = GeoY[m];
                                        Point2Z[k] = GeoZ[m];
                                        break;
                                    }
                                }
                            }
                            // Every such group is taken, and all its non-duplicate records are
                            // written.
                            ind++;
                            indLine[ind] = k5;

                            for (k = 1; k <= kRead; k++)
                            {
                                // Same two-way duplicate check as in the other passes.
                                kFind = 0;
                                if (kWork > 0)
                                {
                                    for (int m = 1; m <= kWork; m++)
                                    {
                                        if (namePnt1[k] == EndPointNames[m] && namePnt2[k] == Line1Points[m])
                                        {
                                            kFind++;
                                            break;
                                        }
                                    }
                                }
                                if (kFind <= 0)
                                {
                                    kFind = 0;
                                    if (kWork > 0)
                                    {
                                        for (int m = 1; m <= kWork; m++)
                                        {
                                            if (namePnt1[k] == Line1Points[m] && namePnt2[k] == EndPointNames[m])
                                            {
                                                kFind++;
                                                break;
                                            }
                                        }
                                    }
                                    if (kFind <= 0)
                                    {
                                        kWork++;
                                        Line1Points[kWork] = namePnt1[k];
                                        EndPointNames[kWork] = namePnt2[k];
                                        distDop[kWork] = distAver[k];
                                        kLine++;
                                        // Start coordinates always come from the add list when the
                                        // name matches. End coordinates do so only when no end
                                        // point in the whole group matched a control name, so a
                                        // group with any control end keeps control or file values
                                        // for all its end points.
                                        if (kAdd > 0)
                                        {
                                            for (int iA = 1; iA <= kAdd; iA++)
                                            {
                                                if (namePnt1[k] == nameAdd[iA])
                                                {
                                                    Point1X[k] = xAdd[iA];
                                                    Point1Y[k] = yAdd[iA];
                                                    Point1Z[k] = zAdd[iA];
                                                }
                                                if (kGeoPnt2 == 0 && namePnt2[k] == nameAdd[iA])
                                                {
                                                    Point2X[k] = xAdd[iA];
                                                    Point2Y[k] = yAdd[iA];
                                                    Point2Z[k] = zAdd[iA];
                                                }
                                            }
                                        }
                                        // Unlike the earlier passes, both endpoints are fixed
                                        // before anything is written, because the start
                                        // coordinates may change here.
                                        binartWork2.Write(namePnt1[k]);
                                        binartWork2.Write(Point1X[k]);
                                        binartWork2.Write(Point1Y[k]);
                                        binartWork2.Write(Point1Z[k]);
                                        binartWork2.Write(namePnt2[k]);
                                        binartWork2.Write(Point2X[k]);
                                        binartWork2.Write(Point2Y[k]);
                                        binartWork2.Write(Point2Z[k]);
                                        binartWork2.Write(distAver[k]);
                                        binartWork2.Write(horAver[k]);
                                        binartWork2.Write(verAver[k]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            fs5.Close();
            binartWork5.Close();

            // The output is closed only after all three passes have written to it.
            fs2.Close();
            binartWork2.Close();
        }

        /// <summary>
        /// For a traverse of k points, sets ang[kk-1] to hor[kk] minus rev[kk-1] for kk from 2 to
        /// k. It adds one full turn when the difference is negative, which keeps the result in [0,
        /// 2·pi) for differences above -2·pi. With fewer than three points the array is left
        /// untouched, and ang[k] ends as zero. Example: hor[2] = 0.5 and rev[1] = 6.0 give -5.5,
        /// and adding 6.2831852 gives 0.7831852.
        /// </summary>
        public void CalcAngle(int k, ref double[] rev, ref double[] hor, ref double[] ang)
        {
            // pi is the rounded 3.1415926, so a wrapped angle differs from one computed with
            // Math.PI by about 1e-7.
            double pi = 3.1415926;
            int kk;

            if (k < 3) return;
            for (kk = 1; kk <= k; kk++) ang[kk] = 0;
            for (kk = 2; kk <= k; kk++)
            {
                ang[kk - 1] = 0;
                ang[kk - 1] = hor[kk] - rev[kk - 1];
                if (ang[kk - 1] < 0) ang[kk - 1] = ang[kk - 1] + 2 * pi;
            }
        }
        /// <summary>
        /// Computes the first leg's direction from points 1 and 2, then carries directions and
        /// coordinates along the traverse. Directions follow Math.Atan2(dy, dx): they are measured
        /// from +X toward +Y and kept in [0, 2·pi). x and y for points 1 and 2 must be set on
        /// entry. For k of 3 or more, x[2..k] and y[2..k] are overwritten from point 1, dist and
        /// az.
        /// </summary>
        public void CalcLine(int k, ref double[] x, ref double[] y, ref double[] dist, ref double[] ang, ref double[] az)
        {
            double da, pi;
            pi = 3.1415926;
            double h = 0;
            double b = h;
            double a = h;

            a = x[2] - x[1];
            b = y[2] - y[1];
            az[1] = Math.Atan2(b, a);
            if (az[1] < 0) az[1] = az[1] + 2 * pi;
            // With fewer than three points only az[1] is set.
            if (k < 3) return;
            for (int kk = 2; kk <= k; kk++)
            {
                // The next direction is the back direction of the previous leg plus the turning
                // angle at the shared point. Example: az[1] = 0.5 gives da = 0.5 − 3.1415926,
                // wrapped to 3.6415926; with ang[1] = 3.0 the sum 6.6415926 wraps to 0.3584074.
                da = az[kk - 1] - pi;
                if (da < 0) da = da + 2 * pi;
                az[kk] = da + ang[kk - 1];
                if (az[kk] >= (2 * pi)) az[kk] = az[kk] - 2 * pi;
                // Point kk is placed from point kk-1 along the previous leg, so it uses az[kk-1],
                // not the az[kk] just found. Example: x[1] = 100, dist[1] = 10 and az[1] = 0 give
                // x[2] = 110.
                x[kk] = x[kk - 1] + dist[kk - 1] * Math.Cos(az[kk - 1]);
                y[kk] = y[kk - 1] + dist[kk - 1] * Math.Sin(az[kk - 1]);
            }
        }
        /// <summary>
        /// Lets the user pick a text field file and computes coordinates for every observed point.
        /// Each line is split by BorderPointMerger.ShareString with the seps field, and fields are
        /// read from seatch index 1. Fewer than two fields close the current station; two or three
        /// fields are logged as an error. Four or more fields form a station line when no station
        /// is open, and an observation otherwise. Control points are looked up in
        /// nameFin/xFin/yFin/zFin from 0 through kGeoFin. iCond is -99 on cancel, on an unknown
        /// name or after any malformed line.
        /// </summary>
        public void AllPointsInput(out int iCond, int kGeoFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin, double zeroSpot,
                                out int kAdd, string[] nameAdd, double[] xAdd, double[] yAdd, double[] zAdd, int[] nUniq)
        {
            Stream myStream;
            string[] seatch; string strReader = "";

            string s;
            int i, j, k, ind, kk, jj;
            int kSeparator = 0;

            int kCounter = 50;
            double az = 0, azPnt = 0;
            int nStat = 0;
            int kStat = 0;
            double pi = 3.1415926; double hor = 0, yFn, xFn, zFn, xTrg, yTrg;
            zFn = hor; yFn = hor; xFn = hor; xTrg = yTrg = 0;
            // kAdd is the last used index of the add arrays. Starting at -1 puts the first
            // observation at index 0 and leaves -1 when none are read.
            kAdd = -1;
            iCond = 0;
            ind = 0;
            // sDiag collects the numbers of malformed lines, separated by semicolons, for the
            // message shown after reading.
            sDiag = "Lines Number with error: ";
            // Any earlier fileAdd is deleted before the dialog, so a cancelled or failed read
            // leaves no working file.
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Source Data";
            ofd.Filter = @"All files (*.*)|*.*";

            string filnam = ""; ofd.FileName = filnam; ofd.FilterIndex = 2; ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if ((myStream = ofd.OpenFile()) != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    filnam = ofd.FileName;
                    StreamReader sr = new StreamReader(filnam);
                    kk = 0;
                    GeoCount = 0;
                    kAdd = -1;
                    try
                    {
                    while ((strReader = sr.ReadLine()) != null)
                    {
                        kk++;
                        BorderPointMerger.ShareString(strReader, kCounter, seps, out kSeparator, out seatch);
                        // A blank or one-field line closes the open station, so the next full line
                        // is read as a new station.
                        if (kSeparator < 2)
                        {
                            kStat = 0;
                            continue;
                        }
                        // The line number kk counts from 1 and includes blank lines. Reading goes
                        // on after it is logged, so all bad lines are reported together.
                        if (kSeparator < 4)             // No Station or No Targetting Point
                        {
                            ind++;
                            s = Convert.ToString(kk);
                            sDiag += s + ";";
                            continue;
                        }
                        if (kStat == 0)
                        {
                            statName = seatch[1];
                            statHeig = Convert.ToDouble(seatch[2]);
                            s = seatch[3];
                            az = Convert.ToDouble(seatch[4]);
                            GradToRad(az, ref HorizontalOffset1);
                            j = 0; i = 0;
                            // Both searches stop at the first matching name and include index
                            // kGeoFin. The station's X, Y and Z are taken, but only the target's X
                            // and Y.
                            for (k = 0; k <= kGeoFin; k++)
                            {
                                if (nameFin[k] == statName)
                                {
                                    j++;
                                    xFn = xFin[k];
                                    yFn = yFin[k];
                                    zFn = zFin[k];
                                    break;
                                }
                            }
                            for (jj = 0; jj <= kGeoFin; jj++)
                            {
                                if (nameFin[jj] == s)
                                {
                                    i++;
                                    xTrg = xFin[jj];
                                    yTrg = yFin[jj];
                                    break;
                                }
                            }
                            // A missing station or target stops the whole read with iCond -99.
                            // Points added before that stay in the arrays, and kAdd keeps their
                            // last index.
                            if (j == 0)
                            {
                                MessageBox.Show("Didn't find Basic Point", statName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                iCond = -99;
                                return;
                            }
                            if (i == 0)
                            {
                                MessageBox.Show("Didn't find Basic Point", s, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                iCond = -99;
                                return;
                            }
                            // hor is the grid direction from the station to the sighted target,
                            // from +X toward +Y, in [0, 2·pi). Directions of later observations
                            // are turned relative to it.
                            DeltaX = xTrg - xFn;
                            DeltaY = yTrg - yFn;
                            hor = Math.Atan2(DeltaY, DeltaX);
                            if (hor < 0) hor = hor + 2 * pi;
                            // nStat numbers stations from 1. hStat, xStat, yStat and zStat at that
                            // index hold the station used by all following observations.
                            nStat++;
                            nameStat[nStat] = statName;
                            hStat[nStat] = statHeig;
                            xStat[nStat] = xFn;
                            yStat[nStat] = yFn;
                            zStat[nStat] = zFn;
                            // A positive kStat keeps the station open until the next line with
                            // fewer than two fields.
                            kStat++;
                        }
                        else if (kStat > 0)
                        {
                            // Observation line: point name, slope distance, horizontal reading and
                            // vertical reading. An optional fifth field gives the target height,
                            // and a sixth gives nUniq.
                            kAdd++;
                            nameAdd[kAdd] = seatch[1];
                            dist2 = Convert.ToDouble(seatch[2]);
                            az = Convert.ToDouble(seatch[3]);
                            GradToRad(az, ref HorizontalOffset2);
                            az = Convert.ToDouble(seatch[4]);
                            GradToRad(az, ref Vertical2);
                            Vertical = statHeig;
                            // The target height is read only when there are exactly five fields.
                            // With six fields, or a zero value, the instrument height is used, and
                            // the two heights then cancel in zAdd.
                            if (kSeparator == 5) Vertical = Convert.ToDouble(seatch[5]); if (Vertical == 0) Vertical = statHeig;
                            // Vertical1 is the vertical reading less zeroSpot, and dist1 is slope
                            // distance times its cosine. Cos times tan in zAdd is slope distance
                            // times its sine. Example: a station at (1000, 2000, 50), hor 0, a
                            // reading difference of 1.5708, slope distance 100 and Vertical1 0.1
                            // give dist1 99.50. With equal heights the point is at (1000.0,
                            // 2099.5) and about 59.98 high.
                            Vertical1 = Vertical2 - zeroSpot;
                            dist1 = dist2 * Math.Cos(Vertical1);
                            zAdd[kAdd] = zStat[nStat] + dist2 * Math.Cos(Vertical1) * Math.Tan(Vertical1) - Vertical + statHeig;
                            // azPnt is the orientation plus the angle turned from the backsight
                            // reading. It is wrapped only when negative, so it can exceed 2·pi,
                            // which cos and sin accept.
                            azPnt = hor + (HorizontalOffset2 - HorizontalOffset1);
                            if (azPnt < 0) azPnt = azPnt + 2 * pi;
                            xAdd[kAdd] = xStat[nStat] + dist1 * Math.Cos(azPnt);
                            yAdd[kAdd] = yStat[nStat] + dist1 * Math.Sin(azPnt);
                            // nUniq defaults to 0 and is read only when a sixth field is present.
                            nUniq[kAdd] = 0;
                            if (kSeparator == 6) nUniq[kAdd] = Convert.ToInt32(seatch[6]);
                        }
                    }
                    }
                    finally
                    {
                        sr.Close();
                        myStream.Close();
                        Cursor.Current = Cursors.Default;
                    }
                }
                // The stream from OpenFile only tests that the file opens and is closed here. The
                // data are read through the StreamReader opened by file name.
                myStream.Close();
                // Malformed lines are skipped rather than stopping the read. Points from good
                // lines stay in the arrays, but the call still ends with iCond -99.
                if (ind > 0)
                {
                    MessageBox.Show(sDiag, "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -99;
                    return;
                }
            }
            else iCond = -99;
        }
        /// <summary>
        /// Works back from coordinates: for each leg kk from 1 to k-1 it sets dist[kk] and az[kk]
        /// from points kk and kk+1, with the same direction convention as CalcLine. ang[kk] is
        /// az[kk+1] minus the back direction of az[kk], wrapped into [0, 2·pi), which reverses the
        /// step in CalcLine. az[kk+1] is first set from points kk+1 and kk+2; for the last leg it
        /// is read as the caller's array holds it. Example: a leg from (0,0) to (3,4) gives dist 5
        /// and az about 0.9273.
        /// </summary>
        public void AdjustLine(int k, ref string[] namePnt, ref double[] x, ref double[] y, ref double[] dist, ref double[] ang, ref double[] az)
        {
            double a, b, da; double pi = 3.1415926;
            a = 0; b = 0; da = 0;
            for (int kk = 1; kk < k; kk++)
            {
                az[kk] = 0; a = x[kk + 1] - x[kk]; b = y[kk + 1] - y[kk]; dist[kk] = Math.Sqrt(a * a + b * b); az[kk] = Math.Atan2(b, a);
                if (az[kk] < 0) az[kk] = az[kk] + 2 * pi;
                da = az[kk] - pi;
                if (da < 0) da = da + 2 * pi;
                if (kk + 1 < k) { a = x[kk + 2] - x[kk + 1]; b = y[kk + 2] - y[kk + 1]; az[kk + 1] = Math.Atan2(b, a); if (az[kk + 1] < 0) az[kk + 1] = az[kk + 1] + 2 * pi; }
                ang[kk] = az[kk + 1] - da;
                if (ang[kk] < 0) ang[kk] = ang[kk] + 2 * pi;
            }
        }
        /// <summary>
        /// Draws kLine polylines onto the print page, each clipped against the frame given by
        /// xCorner/yCorner[1..5]. Line j uses points k1[j]..k2[j] of xLin/yLin, copied into xta
        /// from index 0, with radLin, xRad and yRad passed to BorderPointMerger.ClipLine. ClipLine
        /// returns in ia the last index of the clipped pieces, or -1 when nothing remains. Each
        /// piece i spans nWork1[i]..nWork2[i] in the xWork1/yWork1 fields. ix and iy are the page
        /// position of corner 2.
        /// </summary>
        public void PrevPrint_Lines(PrintPageEventArgs e, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner, int kLine,
                                   double[] radLin, double[] xRad, double[] yRad, int[] k1, int[] k2, double[] xLin, double[] yLin, double[] xta, double[] yta,
                                   int ix, int iy, int ixPixel, int iyPixel, int iLength)
        {
            double dx, dy, dist;
            int ia, ib, ic, ig, al1 = 0, al2 = 0, am1 = 0, am2 = 0;
            int idel;
            int kk = -1;
            double[] xCor = new double[10];
            double[] yCor = new double[10];
            double grad; double xlen; double y3; double angLin;

            double xRotAngle, yRotAngle, angle;
            int am;
            int al = 0, am0 = 0;
            am = al = am0;
            // With no lines, nothing is drawn and no pen or brush is created.
            if (kLine == 0) return;
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black);
            pen.Width = 1;
            // A page offset is 10·d / grad / sPixInch, with d measured from corner 2, rounded by
            // Convert.ToInt32 to the nearest integer with ties to even. Example: iScaleMap 500
            // gives grad 5, and d = 25 with sPixInch 0.5 gives 10·25/5/0.5 = 100.
            grad = 0.01 * iScaleMap;
            kk = -1;
            // Corners 1 to 5 go to xCor/yCor[0..4], leaving kk at 4, the last index passed to
            // ClipLine.
            for (int jj = 1; jj <= 5; jj++)
            {
                kk++;
                xCor[kk] = xCorner[jj];
                yCor[kk] = yCorner[jj];
            }
            for (int j = 1; j <= kLine; j++)
            {
                angle = radLin[j];
                xRotAngle = xRad[j];
                yRotAngle = yRad[j];
                al = k1[j];
                am = k2[j];
                int kt = -1;
                // kt ends as the last index in xta, which is one less than the number of points.
                for (int i = al; i <= am; i++)
                {
                    kt++;
                    xta[kt] = xLin[i];
                    yta[kt] = yLin[i];
                }
                BorderPointMerger.ClipLine(kk, xCor, yCor, kt, xta, yta, angle, xRotAngle, yRotAngle, out ia, nWork1, nWork2, xWork1, yWork1, nWork, xWork2, yWork2);
                // A line with no part inside the frame is skipped.
                if ((ia == -1) || (ia <= -1)) continue;
                for (int i = 0; i <= ia; i++)
                {
                    al = nWork1[i];
                    am = nWork2[i];
                    for (int jj = al + 1; jj <= am; jj++)
                    {
                        // Page X is ix plus the offset. Page Y is iy minus the offset, because Y
                        // grows upward on the map and downward on the page.
                        dx = xWork1[jj - 1] - xCorner[2];
                        dy = yWork1[jj - 1] - yCorner[2];
                        ib = Convert.ToInt32(10 * dx / grad / sPixInch);
                        ic = Convert.ToInt32(10 * dy / grad / sPixInch);
                        al1 = ix + ib;
                        al2 = iy - ic;
                        dx = xWork1[jj] - xCorner[2];
                        dy = yWork1[jj] - yCorner[2];
                        ib = Convert.ToInt32(10 * dx / grad / sPixInch);
                        ic = Convert.ToInt32(10 * dy / grad / sPixInch);
                        am1 = ix + ib;
                        am2 = iy - ic;

                        Point point1 = new Point(al1, al2);
                        Point point2 = new Point(am1, am2);
                        e.Graphics.DrawLine(pen, point1, point2);
                    }
                    // One label is drawn per clipped piece, not per segment. Its value is the
                    // straight distance between the piece's first and last points, so on a bent
                    // piece it is shorter than the drawn path.
                    if (iLength > 0)
                    {
                        dx = xWork1[am] - xWork1[al];
                        dy = yWork1[am] - yWork1[al];
                        dist = Math.Sqrt(dx * dx + dy * dy);
                        angLin = Math.Atan2(dy, dx);
                        if (angLin < 0) angLin = angLin + 2 * 3.1415926;
                        // The label anchor is the midpoint of that chord, mapped to the page with
                        // the same formula as the line points.
                        xlen = 0.5 * ((xWork1[am]) + (xWork1[al]));
                        y3 = 0.5 * ((yWork1[am]) + (yWork1[al]));
                        dx = xlen - xCorner[2];
                        dy = y3 - yCorner[2];
                        ib = Convert.ToInt32(10 * dx / grad / sPixInch);
                        ic = Convert.ToInt32(10 * dy / grad / sPixInch);
                        al1 = ix + ib;
                        al2 = iy - ic;
                        // The distance is printed with two decimals in the current culture.
                        string lin_dist_txt = string.Format("{0:F2}", dist);
                        // ig is 360 minus the RadGrad value of angLin, and the bands below read it
                        // as a value from 0 to 360.
                        ig = BorderPointMerger.RadGrad(angLin);
                        ig = 360 - ig;
                        idel = 8;
                        // xlen is reused here as the direction perpendicular to the chord, angLin
                        // plus 1.570, wrapped below 2·pi.
                        xlen = angLin + 1.570;
                        if (xlen >= (2 * 3.1415926)) xlen = xlen - 2 * 3.1415926;
                        // The label is moved 6 page units along that perpendicular. The sign
                        // alternates from one 45-unit band of ig to the next, except that 135–180
                        // and 180–225 share the plus sign.
                        if (ig >= 0 && ig <= 45)
                        {
                            am1 = al1 - Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 - Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        if (ig > 45 && ig <= 90)
                        {
                            am1 = al1 + Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 + Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        if (ig > 90 && ig <= 135)
                        {
                            am1 = al1 - Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 - Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        if (ig > 135 && ig <= 180)
                        {
                            am1 = al1 + Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 + Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        if (ig > 180 && ig <= 225)
                        {
                            am1 = al1 + Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 + Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        if (ig > 225 && ig < 270)
                        {
                            am1 = al1 - Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 - Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        if (ig >= 270 && ig < 315)
                        {
                            am1 = al1 + Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 + Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        if (ig >= 315 && ig < 360)
                        {
                            am1 = al1 - Convert.ToInt32(6 * Math.Cos(xlen));
                            am2 = al2 - Convert.ToInt32(6 * Math.Sin(xlen));
                        }
                        // The label text, the offset anchor, idel 8, ig, the brush and 1 are
                        // handed to RotTextPrevPrint.
                        BorderPointMerger.RotTextPrevPrint(e, lin_dist_txt, am1, am2, idel, ig, blackBrush, 1);
                    }
                }
            }
            pen.Dispose();
            blackBrush.Dispose();
        }
        public void GeoLineSelect(int kLine, string[] namePnt1, double[] xPnt1, double[] yPnt1, string[] namePnt2, double[] xPnt2, double[] yPnt2,
                                  int kGeo, string[] nameGeo, out int kLineGeo, double[] xLineGeo, double[] yLineGeo)
        {
            kLineGeo = 0;
            int ik1, ik2, k;
            int kk = 0;
            if (kLine == 0) return;
            for (k = 1; k <= kLine; k++)
            {
                ik1 = 0;
                ik2 = 0;
                // The whole control list is scanned without a break. A match only sets its flag to
                // 1, so duplicate names in nameGeo change nothing.
                for (int m = 1; m <= kGeo; m++)
                {
                    if (namePnt1[k] == nameGeo[m]) ik1 = 1;
                    if (namePnt2[k] == nameGeo[m]) ik2 = 1;
                }
                if (ik1 > 0 && ik2 > 0)
                {
                    kLineGeo = kLineGeo + 1;
                    kk++;
                    xLineGeo[kk] = xPnt1[k];
                    yLineGeo[kk] = yPnt1[k];
                    kk++;
                    xLineGeo[kk] = xPnt2[k];
                    yLineGeo[kk] = yPnt2[k];
                }
            }
            return;
        }
    }

}
