/*
 * Builds and stores the geometry that links wells into sides and profiles. WellTreSide takes well
 * entries in groups of four and turns them into a table of distinct sides (both end names and
 * coordinates plus the plan midpoint) and one centroid per group. KeepLoadWellTre and KeepLoadSide
 * write those arrays to binary files or read them back, chosen by iParam. LineLoad fills the
 * class's coded polyline fields from fileLine. CheckSideMod tests the segment between two wells
 * against coded polylines given as start/end indices into point arrays, and SelectWell finds two
 * named wells and lays out their layer depths as two vertical columns. KeepSideLayer keeps one
 * record per well pair in a binary file and replaces any record stored earlier for the same pair;
 * counted arrays throughout are filled from index 1 with the count passed alongside them.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// kWellTre is the number of filled entries in wellTre and the three coordinate arrays,
        /// read from index 1; whenever it is nonzero, entries 1 to 3 are read without further
        /// checks. The results are sides at indices 1..kSide of the ten side arrays and centroids
        /// at 1..kCent. The output arrays need room for 3 seeded sides, up to 3 more per group of
        /// four, and one centroid per group.
        /// </summary>
        public void WellTreSide(
            int kWellTre,
            string[] wellTre,
            double[] xWellTre,
            double[] yWellTre,
            double[] zWellTre,
            out int kSide,
            string[] s1Name,
            double[] x1Side,
            double[] y1Side,
            double[] z1Side,
            string[] s2Name,
            double[] x2Side,
            double[] y2Side,
            double[] z2Side,
            double[] xSide,
            double[] ySide,
            out int kCent,
            double[] xCent,
            double[] yCent)
        {
            int i3;
            int iVer;
            int nx1Ver;
            // Scratch copy of the current group's four entries at indices 0..3; indices 4 and 5
            // are not used.
            string[] ss = new string[6];
            double[] xVer = new double[6];
            double[] yVer = new double[6];
            double[] zVer = new double[6];
            double a, b, c;
            int i, j, k;
            kSide = 0;
            kCent = 0;
            // With no entries, both counts stay zero and no output array is touched.
            if (kWellTre == 0)
            {
            }
            else
            {
                // The first three sides are seeded from entries 1-2, 3-2 and 1-3 before any group
                // is scanned, so edges of the first group that join the same points are found as
                // duplicates below and not added a second time.
                kSide = 3;
                s1Name[1] = wellTre[1];
                x1Side[1] = xWellTre[1];
                y1Side[1] = yWellTre[1];
                z1Side[1] = zWellTre[1];
                s2Name[1] = wellTre[2];
                x2Side[1] = xWellTre[2];
                y2Side[1] = yWellTre[2];
                z2Side[1] = zWellTre[2];
                // Each side stores its plan midpoint, which is the only thing the duplicate test
                // compares; the z of each end is kept but plays no part in matching.
                xSide[1] = 0.5 * (xWellTre[1] + xWellTre[2]);
                ySide[1] = 0.5 * (yWellTre[1] + yWellTre[2]);
                //
                s1Name[2] = wellTre[3];
                x1Side[2] = xWellTre[3];
                y1Side[2] = yWellTre[3];
                z1Side[2] = zWellTre[3];
                s2Name[2] = wellTre[2];
                x2Side[2] = xWellTre[2];
                y2Side[2] = yWellTre[2];
                z2Side[2] = zWellTre[2];
                xSide[2] = 0.5 * (xWellTre[3] + xWellTre[2]);
                ySide[2] = 0.5 * (yWellTre[3] + yWellTre[2]);
                //
                s2Name[3] = wellTre[3];
                x2Side[3] = xWellTre[3];
                y2Side[3] = yWellTre[3];
                z2Side[3] = zWellTre[3];
                s1Name[3] = wellTre[1];
                x1Side[3] = xWellTre[1];
                y1Side[3] = yWellTre[1];
                z1Side[3] = zWellTre[1];
                xSide[3] = 0.5 * (xWellTre[1] + xWellTre[3]);
                ySide[3] = 0.5 * (yWellTre[1] + yWellTre[3]);
                //
                i3 = kWellTre / 4;
                // k starts at -3 so the first step of 4 lands on entry 1; later groups start at 5,
                // 9 and so on.
                k = -3;
                for (i = 1; i <= i3; i++)
                {
                    double x13k;
                    double y23k;
                    k = k + 4;
                    ss[0] = wellTre[k];
                    xVer[0] = xWellTre[k];
                    yVer[0] = yWellTre[k];
                    zVer[0] = zWellTre[k];
                    ss[1] = wellTre[k + 1];
                    xVer[1] = xWellTre[k + 1];
                    yVer[1] = yWellTre[k + 1];
                    zVer[1] = zWellTre[k + 1];
                    ss[2] = wellTre[k + 2];
                    xVer[2] = xWellTre[k + 2];
                    yVer[2] = yWellTre[k + 2];
                    zVer[2] = zWellTre[k + 2];
                    ss[3] = wellTre[k + 3];
                    xVer[3] = xWellTre[k + 3];
                    yVer[3] = yWellTre[k + 3];
                    zVer[3] = zWellTre[k + 3];
                    //
                    iVer = 3;
                    // Walks the three edges that join consecutive entries of the group: 0-1, 1-2
                    // and 2-3.
                    for (j = 1; j <= iVer; j++)
                    {
                        // An edge is identified only by its plan midpoint, so its direction does
                        // not matter: A-B and B-A give the same point.
                        x13k = 0.5 * (xVer[j - 1] + xVer[j]);
                        y23k = 0.5 * (yVer[j - 1] + yVer[j]);
                        nx1Ver = 0;
                        int ish;
                        // Linear search over every side kept so far, including sides added earlier
                        // in this same group, so the work grows with the square of the side count.
                        for (ish = 1; ish <= kSide; ish++)
                        {
                            a = xSide[ish] - x13k;
                            b = ySide[ish] - y23k;
                            c = Math.Sqrt(a * a + b * b);
                            // Midpoints closer than 0.003 in plan count as the same side. Example:
                            // edge (0,0)-(2,0) has midpoint (1,0); an existing side with midpoint
                            // (1,0.002) lies 0.002 away, so the edge is not added.
                            if (c < 3.0e-3)
                            {
                                nx1Ver++;
                                break;
                            }
                        }
                        if (nx1Ver <= 0)
                        {
                            // A new side takes entry j-1 as end 1 and entry j as end 2, in the
                            // order the group lists them.
                            kSide = kSide + 1;
                            s1Name[kSide] = ss[j - 1];
                            x1Side[kSide] = xVer[j - 1];
                            y1Side[kSide] = yVer[j - 1];
                            z1Side[kSide] = zVer[j - 1];
                            s2Name[kSide] = ss[j];
                            x2Side[kSide] = xVer[j];
                            y2Side[kSide] = yVer[j];
                            z2Side[kSide] = zVer[j];
                            xSide[kSide] = 0.5 * (xVer[j - 1] + xVer[j]);
                            ySide[kSide] = 0.5 * (yVer[j - 1] + yVer[j]);
                        }
                    }
                    // One centroid per group, averaged from entries 0..2 only; the fourth entry
                    // takes part in the 2-3 edge but not in the centroid. Example: (0,0), (3,0),
                    // (0,3) give (1,1).
                    kCent++;
                    xCent[kCent] = (xVer[0] + xVer[1] + xVer[2]) / 3.0;
                    yCent[kCent] = (yVer[0] + yVer[1] + yVer[2]) / 3.0;
                }
            }
        }

        /// <summary>
        /// iParam 1 writes the centroid and entry arrays to fWellTre, iParam 2 reads them back, and
        /// any other value does nothing. Layout: Int32 kCent, kCent pairs of doubles, Int32 kTre,
        /// then kTre records of a length-prefixed string and three doubles, all through
        /// BinaryWriter/BinaryReader, so both branches must keep the same field order.
        /// </summary>
        public void KeepLoadWellTre(
            int iParam,
            string fWellTre,
            ref int kTre,
            string[] sTre,
            double[] xTre,
            double[] yTre,
            double[] zTre,
            ref int kCent,
            double[] xCent,
            double[] yCent)
        {
            if (iParam == 1)
            {
                // Fewer than four entries writes nothing and leaves any existing file as it was.
                if (kTre < 4)
                {
                }
                else
                {
                    // The old file is deleted first because FileMode.CreateNew throws an
                    // IOException when the file already exists.
                    if (File.Exists(fWellTre))
                    {
                        File.Delete(fWellTre);
                    }
                    FileStream fs2 = new FileStream(fWellTre, FileMode.CreateNew);
                    BinaryWriter Writer2 = new BinaryWriter(fs2);
                    // Centroids go first and entries second; the read branch depends on this
                    // order.
                    Writer2.Write(kCent);
                    int i;
                    for (i = 1; i <= kCent; i++)
                    {
                        Writer2.Write(xCent[i]);
                        Writer2.Write(yCent[i]);
                    }
                    Writer2.Write(kTre);
                    for (i = 1; i <= kTre; i++)
                    {
                        Writer2.Write(sTre[i]);
                        Writer2.Write(xTre[i]);
                        Writer2.Write(yTre[i]);
                        Writer2.Write(zTre[i]);
                    }
                    // Closing the writer flushes it and also closes the underlying stream, so the
                    // following fs2.Close() has nothing left to do.
                    Writer2.Close();
                    fs2.Close();
                }
            }
            if (iParam == 2)
            {
                // kTre is zeroed before the existence check, so a missing file reports no entries;
                // kCent keeps its incoming value in that case.
                kTre = 0;
                if (File.Exists(fWellTre))
                {
                    FileStream fs = new FileStream(fWellTre, FileMode.Open, FileAccess.Read);
                    BinaryReader Reader = new BinaryReader(fs);
                    try
                    {
                        kCent = Reader.ReadInt32();
                        for (int i = 1; i <= kCent; i++)
                        {
                            xCent[i] = Reader.ReadDouble();
                            yCent[i] = Reader.ReadDouble();
                        }
                        kTre = Reader.ReadInt32();
                        // Entry records are read only when more than three were stored, matching
                        // the write side's minimum of four; with a stored count of 1 to 3 the
                        // records are not read and kTre keeps that count.
                        if (kTre > 3)
                        {
                            for (int i = 1; i <= kTre; i++)
                            {
                                sTre[i] = Reader.ReadString();
                                xTre[i] = Reader.ReadDouble();
                                yTre[i] = Reader.ReadDouble();
                                zTre[i] = Reader.ReadDouble();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any read error, such as a truncated file ending in EndOfStreamException,
                        // zeroes both counts; array slots filled before the error keep their new
                        // values.
                        kCent = 0;
                        kTre = 0;
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        fs.Close();
                        Reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Saves (iParam 1) or loads (iParam 2) the side table that WellTreSide produces. Layout:
        /// Int32 kSide, then for each side a string and three doubles for end 1, a string and three
        /// doubles for end 2, and the two midpoint doubles; both branches must keep this order.
        /// </summary>
        public void KeepLoadSide(
            int iParam,
            string fileSide,
            ref int kSide,
            string[] s1Name,
            double[] x1Side,
            double[] y1Side,
            double[] z1Side,
            string[] s2Name,
            double[] x2Side,
            double[] y2Side,
            double[] z2Side,
            double[] xSide,
            double[] ySide)
        {
            // There is no minimum count on this save: kSide = 0 writes a file holding only the
            // count.
            if (iParam == 1)
            {
                // Deleting first is required because FileMode.CreateNew fails on an existing file.
                if (File.Exists(fileSide))
                {
                    File.Delete(fileSide);
                }
                FileStream fs2 = new FileStream(fileSide, FileMode.CreateNew);
                BinaryWriter Writer2 = new BinaryWriter(fs2);
                Writer2.Write(kSide);
                int i;
                for (i = 1; i <= kSide; i++)
                {
                    Writer2.Write(s1Name[i]);
                    Writer2.Write(x1Side[i]);
                    Writer2.Write(y1Side[i]);
                    Writer2.Write(z1Side[i]);
                    Writer2.Write(s2Name[i]);
                    Writer2.Write(x2Side[i]);
                    Writer2.Write(y2Side[i]);
                    Writer2.Write(z2Side[i]);
                    Writer2.Write(xSide[i]);
                    Writer2.Write(ySide[i]);
                }
                Writer2.Close();
                fs2.Close();
            }
            if (iParam == 2)
            {
                // Zeroed first so that a missing file gives an empty side table.
                kSide = 0;
                if (File.Exists(fileSide))
                {
                    FileStream fs = new FileStream(fileSide, FileMode.Open, FileAccess.Read);
                    BinaryReader Reader = new BinaryReader(fs);
                    try
                    {
                        // The stored count becomes the loop bound directly, so every side array
                        // needs at least kSide + 1 slots.
                        kSide = Reader.ReadInt32();
                        for (int i = 1; i <= kSide; i++)
                        {
                            s1Name[i] = Reader.ReadString();
                            x1Side[i] = Reader.ReadDouble();
                            y1Side[i] = Reader.ReadDouble();
                            z1Side[i] = Reader.ReadDouble();
                            s2Name[i] = Reader.ReadString();
                            x2Side[i] = Reader.ReadDouble();
                            y2Side[i] = Reader.ReadDouble();
                            z2Side[i] = Reader.ReadDouble();
                            xSide[i] = Reader.ReadDouble();
                            ySide[i] = Reader.ReadDouble();
                        }
                    }
                    catch (Exception)
                    {
                        // Read errors are only reported on the console; sides read before the
                        // failure stay in the arrays.
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        fs.Close();
                        Reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Sets iCond to 0 or -99 for the segment from well 1 to well 2 against a set of coded
        /// polylines. Line iLin has code nLineCode[iLin] and points k1[iLin]..k2[iLin] in
        /// xLin/yLin; each consecutive point pair is passed with the well segment to
        /// BorderPointMerger.TwoLine, and a nonzero v1 or v2 from that call counts as a hit. Codes
        /// 95 to 99 are handled specially, for the lines and for the wells' layer codes numLay1 and
        /// numLay2.
        /// </summary>
        public void CheckSideMod(int kLineInput,
            int[] k1,
            int[] k2,
            int[] nLineCode,
            double[] xLin,
            double[] yLin,
            int numLay1, double x1Well, double y1Well,
            int numLay2, double x2Well, double y2Well,
            out int iCond)
        {
            iCond = 0;
            int nx1, nx2;

            int iCheck = 0;
            int iLin, iLinb, iLLe, iLLb;
            double x1No, y1No, x2No, y2No;
            double v1, v2;
            int i1;

            nx1 = 0;
            nx2 = 0;
            // nx1 and nx2 flag whether each well's layer code lies in 95..99. Example: numLay1 =
            // 96 sets nx1 = 1, while numLay1 = 100 leaves it 0.
            if (numLay1 > 94 && numLay1 < 100)
            {
                nx1++;
            }
            if (numLay2 > 94 && numLay2 < 100)
            {
                nx2++;
            }
            // Case 1, neither layer code in 95..99: a hit on any line coded 95..99 gives -99, and
            // no hit gives 0.
            if (nx1 == 0 && nx2 == 0)
            {
                iCheck = 0;
                for (iLin = 1; iLin <= kLineInput; iLin++)
                {

                    if (nLineCode[iLin] > 94 && nLineCode[iLin] < 100)
                    {
                        iLLb = k1[iLin];
                        iLLe = k2[iLin];
                        // Segments run from point iLinb-1 to point iLinb, so a line whose start
                        // index equals its end index contributes no segment.
                        for (iLinb = (iLLb + 1); iLinb <= iLLe; iLinb++)
                        {
                            x1No = xLin[iLinb - 1];
                            y1No = yLin[iLinb - 1];
                            x2No = xLin[iLinb];
                            y2No = yLin[iLinb];
                            // i1 is passed by ref, so it is reset to 1 before every call.
                            i1 = 1;
                            MyProfile.BorderPointMerger.TwoLine(x1Well, y1Well, x1No, y1No, x2Well, y2Well, x2No, y2No, out v1, out v2, ref i1);
                            // The first hit ends the whole method; later lines are not tested.
                            if (v1 != 0.0 || v2 != 0.0)
                            {
                                iCond = -99;
                                return;
                            }
                        }
                    }
                }
                // iCheck is not changed in this branch, so the method always returns here and the
                // cases below are not reached.
                if (iCheck == 0)
                {
                    iCond = 0;
                    return;
                }
            }
            // Case 2, both layer codes in 95..99.
            if (nx1 > 0 && nx2 > 0)
            {
                // Same code on both wells: handled like case 1, where any hit on a line coded
                // 95..99 gives -99. Because this branch always returns, the test for unequal codes
                // below runs only when the codes differ.
                if (numLay1 == numLay2)
                {
                    iCheck = 0;
                    for (iLin = 1; iLin <= kLineInput; iLin++)
                    {
                        if (nLineCode[iLin] >= 95 && nLineCode[iLin] <= 99)
                        {
                            iLLb = k1[iLin];
                            iLLe = k2[iLin];
                            for (iLinb = (iLLb + 1); iLinb <= iLLe; iLinb++)
                            {
                                x1No = xLin[iLinb - 1];
                                y1No = yLin[iLinb - 1];
                                x2No = xLin[iLinb];
                                y2No = yLin[iLinb];
                                i1 = 1;
                                MyProfile.BorderPointMerger.TwoLine(x1Well, y1Well, x1No, y1No, x2Well, y2Well, x2No, y2No, out v1, out v2, ref i1);
                                if (v1 != 0.0 || v2 != 0.0)
                                {
                                    iCond = -99;
                                    return;
                                }
                            }
                        }
                    }
                    if (iCheck == 0)
                    {
                        iCond = 0;
                        return;
                    }
                }
                // Different codes: only lines carrying one of the two well codes are tested, and
                // here a hit gives 0 while no hit gives -99, the reverse of case 1. Example:
                // numLay1 = 96 and numLay2 = 97 ignore a line coded 98.
                if (numLay1 != numLay2)
                {
                    iCheck = 0;
                    for (iLin = 1; iLin <= kLineInput; iLin++)
                    {
                        if (nLineCode[iLin] == numLay1 || nLineCode[iLin] == numLay2)
                        {
                            iLLb = k1[iLin];
                            iLLe = k2[iLin];
                            for (iLinb = (iLLb + 1); iLinb <= iLLe; iLinb++)
                            {
                                x1No = xLin[iLinb - 1];
                                y1No = yLin[iLinb - 1];
                                x2No = xLin[iLinb];
                                y2No = yLin[iLinb];
                                i1 = 1;
                                MyProfile.BorderPointMerger.TwoLine(x1Well, y1Well, x1No, y1No, x2Well, y2Well, x2No, y2No, out v1, out v2, ref i1);
                                if (v1 != 0.0 || v2 != 0.0)
                                {
                                    iCheck = 1;
                                    iCond = 0;
                                    return;
                                }
                            }
                        }
                    }
                    if (iCheck == 0)
                    {
                        iCond = -99;
                        return;
                    }
                }
            }
            // Case 3, only well 1's code in 95..99: only lines with exactly that code are tested;
            // a hit gives 0 and no hit gives -99.
            if (nx1 > 0 && nx2 == 0)
            {
                iCheck = 0;
                for (iLin = 1; iLin <= kLineInput; iLin++)
                {
                    if (nLineCode[iLin] == numLay1)
                    {
                        iLLb = k1[iLin];
                        iLLe = k2[iLin];
                        for (iLinb = (iLLb + 1); iLinb <= iLLe; iLinb++)
                        {
                            x1No = xLin[iLinb - 1];
                            y1No = yLin[iLinb - 1];
                            x2No = xLin[iLinb];
                            y2No = yLin[iLinb];
                            i1 = 1;
                            MyProfile.BorderPointMerger.TwoLine(x1Well, y1Well, x1No, y1No, x2Well, y2Well, x2No, y2No, out v1, out v2, ref i1);
                            if (v1 != 0.0 || v2 != 0.0)
                            {
                                iCheck = 1;
                                iCond = 0;
                                return;
                            }
                        }
                    }
                }
                if (iCheck == 0)
                {
                    iCond = -99;
                    return;
                }
            }
            // Case 4 mirrors case 3 for well 2; as the last branch it sets iCond without an
            // explicit return.
            if (nx1 == 0 && nx2 > 0)
            {
                iCheck = 0;
                for (iLin = 1; iLin <= kLineInput; iLin++)
                {
                    if (nLineCode[iLin] == numLay2)
                    {
                        iLLb = k1[iLin];
                        iLLe = k2[iLin];
                        for (iLinb = (iLLb + 1); iLinb <= iLLe; iLinb++)
                        {
                            x1No = xLin[iLinb - 1];
                            y1No = yLin[iLinb - 1];
                            x2No = xLin[iLinb];
                            y2No = yLin[iLinb];
                            i1 = 1;
                            MyProfile.BorderPointMerger.TwoLine(x1Well, y1Well, x1No, y1No, x2Well, y2Well, x2No, y2No, out v1, out v2, ref i1);
                            if (v1 != 0.0 || v2 != 0.0)
                            {
                                iCheck = 1;
                                iCond = 0;
                                return;
                            }
                        }
                    }
                }
                if (iCheck == 0)
                {
                    iCond = -99;
                }
            }
        }

        /// <summary>
        /// Fills the class's line fields from the binary file fileLine. Layout: Int32 count, then
        /// for each line Int32 nLineCode, Int32 nLongRad, five doubles (sWidLine, dstLine,
        /// rRadLine, xRadLine, yRadLine), Int32 start and end index, then one x,y double pair for
        /// every index from start to end inclusive.
        /// </summary>
        public void LineLoad()
        {
            int kLin1, kLin2;
            // kLineInput is reset so that a missing file means no lines; the other fields keep
            // their previous contents.
            kLineInput = 0;
            if (File.Exists(fileLine))
            {
                FileStream fs = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fs);
                try
                {
                    kLineInput = Reader.ReadInt32();
                    // Every field of a line is read in the order the file was written, before the
                    // next line starts; any change to the field list must change the writer of
                    // fileLine too.
                    for (int kh = 1; kh <= kLineInput; kh++)
                    {
                        nLineCode[kh] = Reader.ReadInt32();
                        nLongRad[kh] = Reader.ReadInt32();
                        sWidLine[kh] = Reader.ReadDouble();
                        dstLine[kh] = Reader.ReadDouble();
                        rRadLine[kh] = Reader.ReadDouble();
                        xRadLine[kh] = Reader.ReadDouble();
                        yRadLine[kh] = Reader.ReadDouble();
                        LineStartIndex[kh] = Reader.ReadInt32();
                        LineEndIndex[kh] = Reader.ReadInt32();
                        kLin1 = LineStartIndex[kh];
                        kLin2 = LineEndIndex[kh];
                        // Points go to the indices given in the file rather than being packed, so
                        // all lines share LineX/LineY and the file decides where each line's
                        // points sit. Example: start 1 and end 4 read four points into LineX[1..4]
                        // and LineY[1..4].
                        for (int k = kLin1; k <= kLin2; k++)
                        {
                            LineX[k] = Reader.ReadDouble();
                            LineY[k] = Reader.ReadDouble();
                            // The extents only widen: xmin, xmax, ymin and ymax start from
                            // whatever they held before the call, so the box covers both the
                            // earlier values and the points loaded here.
                            if (LineX[k] < xmin)
                            {
                                xmin = LineX[k];
                            }
                            if (LineX[k] > xmax)
                            {
                                xmax = LineX[k];
                            }
                            if (LineY[k] < ymin)
                            {
                                ymin = LineY[k];
                            }
                            if (LineY[k] > ymax)
                            {
                                ymax = LineY[k];
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // A read failure drops the line count to zero, but points and extents already
                    // read keep their new values.
                    kLineInput = 0;
                }
                finally
                {
                    Reader.Close();
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Finds the wells named sName1 and sName2 in the binary file fileWell and builds two
        /// vertical point columns from their layers. Each record holds a length-prefixed name, x,
        /// y, z, a fourth double returned as s1Soil/s2Soil, an Int32 layer count, then that many
        /// pairs of Int32 code and double thickness. nLayer and hLayer are scratch arrays
        /// overwritten by every record; sName1 and sName2 are only read.
        /// </summary>
        public void SelectWell(
            string fileWell,
            ref string sName1,
            ref string sName2,
            int[] nLayer,
            double[] hLayer,
            out double x1Well,
            out double y1Well,
            out double z1Well,
            out double s1Soil,
            out int k1Layer,
            int[] n1Layer,
            double[] h1Layer,
            out double x2Well,
            out double y2Well,
            out double z2Well,
            out double s2Soil,
            out int k2Layer,
            int[] n2Layer,
            double[] h2Layer,
            out int kPntSide,
            double[] xPntSide,
            double[] yPntSide)
        {
            int ndata = 0;
            string sNames1 = "";
            kPntSide = 0;

            double d0 = 0.0;
            double x2, y2;
            double Soil2;
            double z2;
            double x12;

            x2 = z2 = y2 = x12 = d0;
            Soil2 = d0;

            // Outputs start at zero, so a name absent from the file gives a well at (0,0,0) with
            // no layers.
            x1Well = 0;
            y1Well = 0;
            z1Well = 0;
            s1Soil = 0;
            x2Well = 0;
            y2Well = 0;
            z2Well = 0;
            s2Soil = 0;
            k1Layer = 0;
            k2Layer = 0;

            System.IO.FileStream fs;
            System.IO.BinaryReader readerWell;
            int k1, k2;
            double x12Len, y12Len, rLen;
            if (System.IO.File.Exists(fileWell))
            {
                fs = new System.IO.FileStream(fileWell, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                readerWell = new System.IO.BinaryReader(fs);
                try
                {
                    // BinaryReader.ReadString never returns null; the loop ends when a read past
                    // the end throws EndOfStreamException, which the catch below absorbs and
                    // reports on the console, so every complete read of the file ends through that
                    // path.
                    while ((sNames1 = readerWell.ReadString()) != null)
                    {
                        x2 = readerWell.ReadDouble();
                        y2 = readerWell.ReadDouble();
                        z2 = readerWell.ReadDouble();
                        Soil2 = readerWell.ReadDouble();
                        ndata = readerWell.ReadInt32();
                        // Layers are read into the scratch arrays before the name test so the
                        // stream stays aligned on the next record even when this one does not
                        // match.
                        for (k2 = 1; k2 <= ndata; k2++)
                        {
                            nLayer[k2] = readerWell.ReadInt32();
                            hLayer[k2] = readerWell.ReadDouble();
                        }
                        // A name that occurs more than once keeps its last record; if sName1
                        // equals sName2, both wells get the same record.
                        if (sNames1 == sName1)
                        {
                            x1Well = x2;
                            y1Well = y2;
                            z1Well = z2;
                            s1Soil = Soil2;
                            k1Layer = ndata;
                            for (k1 = 1; k1 <= k1Layer; k1++)
                            {
                                n1Layer[k1] = nLayer[k1];
                                h1Layer[k1] = hLayer[k1];
                            }
                        }

                        if (sNames1 == sName2)
                        {
                            x2Well = x2;
                            y2Well = y2;
                            z2Well = z2;
                            s2Soil = Soil2;
                            k2Layer = ndata;
                            for (k2 = 1; k2 <= k2Layer; k2++)
                            {
                                n2Layer[k2] = nLayer[k2];
                                h2Layer[k2] = hLayer[k2];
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
                    fs.Close();
                    readerWell.Close();
                }
            }

            // rLen is the plan distance between the wells and becomes the x of the second well's
            // column. Example: wells at (0,0) and (30,40) give rLen = 50.
            x12Len = x2Well - x1Well;
            y12Len = y2Well - y1Well;
            rLen = Math.Sqrt(x12Len * x12Len + y12Len * y12Len);
            // Column for well 1 at x = 0: its top at z1Well, then one point per layer at the
            // running depth below it. Example: z1Well = 100 with thicknesses 2 and 3 gives points
            // (0,100), (0,98), (0,95).
            kPntSide = 1;
            xPntSide[kPntSide] = 0.0;
            yPntSide[kPntSide] = z1Well;
            x12 = 0.0;
            for (k1 = 1; k1 <= k1Layer; k1++)
            {
                x12 = x12 + h1Layer[k1];
                kPntSide = kPntSide + 1;
                xPntSide[kPntSide] = 0.0;
                yPntSide[kPntSide] = z1Well - x12;
            }
            // Column for well 2 at x = rLen, built the same way, so kPntSide ends at 2 + k1Layer +
            // k2Layer.
            kPntSide = kPntSide + 1;
            xPntSide[kPntSide] = rLen;
            yPntSide[kPntSide] = z2Well;
            x12 = 0.0;
            for (k2 = 1; k2 <= k2Layer; k2++)
            {
                x12 = x12 + h2Layer[k2];
                kPntSide = kPntSide + 1;
                xPntSide[kPntSide] = rLen;
                yPntSide[kPntSide] = z2Well - x12;
            }
        }

        /// <summary>
        /// Stores the profile data for the well pair sName1/sName2 in fSideLayer, keeping one
        /// record per pair. A record holds the two names, eight x,y pairs from xWellLine/yWellLine
        /// at indices 1..8, then counted sections for profile points, sign points (Int32 plus two
        /// doubles), side points, lake points and side lines (Int32 start and end, then x,y for
        /// each index in that range). The file opens with an Int32 record count, and fileAdd is a
        /// scratch file used to rebuild it.
        /// </summary>
        public void KeepSideLayer(
            string fSideLayer,
            string fileAdd,
            ref int kPntProf,
            double[] xPntProf,
            double[] yPntProf,
            ref int kPntSign,
            int[] nPntSign,
            double[] xPntSign,
            double[] yPntSign,
            ref int kPntSide,
            double[] xPntSide,
            double[] yPntSide,
            ref int kPointLine,
            double[] xPointLake,
            double[] yPointLake,
            ref int kSideTre,
            string sName1,
            string sName2,
            double[] xWellLine,
            double[] yWellLine,
            ref int kLineSide,
            int[] kSide1,
            int[] kSide2,
            double[] xSideLine,
            double[] ySideLine,
            double[] xr,
            double[] yr,
            int[] kr1,
            int[] kr2)
        {
            int y1, y2, y5, y6, ik1, ik2, y7;
            string sa1, sa2;
            // xWell/yWell hold the eight well-line pairs of each stored record at indices 1..8.
            double[] xWell = new double[10];
            double[] yWell = new double[10];
            int y3, y4, y8, y9, y10;
            // Buffers for one stored record's sections, filled from index 1, so each stored
            // section must have at most 99 points to fit.
            double[] x1Prof = new double[100];
            double[] y1Prof = new double[100];
            int[] n1PntSign = new int[100];
            double[] x1PntSign = new double[100];
            double[] y1PntSign = new double[100];
            double[] x1PntSide = new double[100];
            double[] y1PntSide = new double[100];
            int y11, y12;
            double[] x1PointLake = new double[100];
            double[] y1PointLake = new double[100];
            // No file yet: it is created with the current pair as its only record.
            if (!File.Exists(fSideLayer))
            {
                kSideTre = 1;
                FileStream fs2 = new FileStream(fSideLayer, FileMode.CreateNew);
                BinaryWriter Writer2 = new BinaryWriter(fs2);
                Writer2.Write(kSideTre);
                for (int i = 1; i <= kSideTre; i++)
                {
                    Writer2.Write(sName1);
                    Writer2.Write(sName2);
                    // Exactly eight well-line pairs are written, with no count in front, and every
                    // reader below assumes this fixed number.
                    for (int L = 1; L <= 8; L++)
                    {
                        Writer2.Write(xWellLine[L]);
                        Writer2.Write(yWellLine[L]);
                    }
                    Writer2.Write(kPntProf);
                    if (kPntProf > 0)
                    {
                        for (int j = 1; j <= kPntProf; j++)
                        {
                            Writer2.Write(xPntProf[j]);
                            Writer2.Write(yPntProf[j]);
                        }
                    }
                    Writer2.Write(kPntSign);
                    if (kPntSign > 0)
                    {
                        for (int k = 1; k <= kPntSign; k++)
                        {
                            Writer2.Write(nPntSign[k]);
                            Writer2.Write(xPntSign[k]);
                            Writer2.Write(yPntSign[k]);
                        }
                    }
                    Writer2.Write(kPntSide);
                    if (kPntSide > 0)
                    {
                        for (int k = 1; k <= kPntSide; k++)
                        {
                            Writer2.Write(xPntSide[k]);
                            Writer2.Write(yPntSide[k]);
                        }
                    }
                    Writer2.Write(kPointLine);
                    if (kPointLine > 0)
                    {
                        for (int k = 1; k <= kPointLine; k++)
                        {
                            Writer2.Write(xPointLake[k]);
                            Writer2.Write(yPointLake[k]);
                        }
                    }
                    // Side lines are written as their start and end index followed by the points
                    // in that range, so the same index layout comes back when read.
                    Writer2.Write(kLineSide);
                    if (kLineSide > 0)
                    {
                        for (int k = 1; k <= kLineSide; k++)
                        {
                            Writer2.Write(kSide1[k]);
                            Writer2.Write(kSide2[k]);
                            ik1 = kSide1[k];
                            ik2 = kSide2[k];

                            for (int ii = ik1; ii <= ik2; ii++)
                            {
                                Writer2.Write(xSideLine[ii]);
                                Writer2.Write(ySideLine[ii]);
                            }
                        }
                    }
                }
                fs2.Close();
                Writer2.Close();
            }
            else
            {
                // The else branch is reached only when the file exists, so fExist is always true
                // here.
                bool fExist = File.Exists(fSideLayer);
                if (fExist == true)
                {
                    y1 = 0;
                    int y3Well = 0;
                    FileStream fs = new FileStream(fSideLayer, FileMode.Open, FileAccess.Read);
                    BinaryReader Reader = new BinaryReader(fs);
                    // fileAdd receives the kept records without a leading count; the count is
                    // tracked in y3Well and written when fSideLayer is rebuilt.
                    if (File.Exists(fileAdd))
                    {
                        File.Delete(fileAdd);
                    }
                    FileStream fs3 = new FileStream(fileAdd, FileMode.CreateNew);
                    BinaryWriter Writer3 = new BinaryWriter(fs3);
                    // This try has no catch: a read or write error closes all four streams in
                    // finally and then leaves the method with the exception, before fSideLayer is
                    // rebuilt.
                    try
                    {
                    kSideTre = Reader.ReadInt32();
                    // Every stored record is read in full, whether it is kept or not, so the
                    // reader stays aligned on the next record.
                    for (int Hi = 1; Hi <= kSideTre; Hi++)
                    {
                        sa1 = Reader.ReadString();
                        sa2 = Reader.ReadString();
                        for (int L = 1; L <= 8; L++)
                        {
                            xWell[L] = Reader.ReadDouble();
                            yWell[L] = Reader.ReadDouble();
                        }
                        y2 = Reader.ReadInt32();
                        if (y2 > 0)
                        {
                            for (y5 = 1; y5 <= y2; y5++)
                            {
                                x1Prof[y5] = Reader.ReadDouble();
                                y1Prof[y5] = Reader.ReadDouble();
                            }
                        }
                        y3 = Reader.ReadInt32();
                        if (y3 > 0)
                        {
                            for (y6 = 1; y6 <= y3; y6++)
                            {
                                n1PntSign[y6] = Reader.ReadInt32();
                                x1PntSign[y6] = Reader.ReadDouble();
                                y1PntSign[y6] = Reader.ReadDouble();
                            }
                        }
                        y4 = Reader.ReadInt32();
                        if (y4 > 0)
                        {
                            for (ik1 = 1; ik1 <= y4; ik1++)
                            {
                                x1PntSide[ik1] = Reader.ReadDouble();
                                y1PntSide[ik1] = Reader.ReadDouble();
                            }
                        }
                        y5 = Reader.ReadInt32();
                        if (y5 > 0)
                        {
                            for (int k = 1; k <= y5; k++)
                            {
                                x1PointLake[k] = Reader.ReadDouble();
                                y1PointLake[k] = Reader.ReadDouble();
                            }
                        }
                        y6 = Reader.ReadInt32();
                        if (y6 > 0)
                        {
                            for (y7 = 1; y7 <= y6; y7++)
                            {
                                // Side-line sections of stored records are read into the caller's
                                // kr1/kr2/xr/yr arrays, which act as scratch space and end holding
                                // the side lines of the last stored record read.
                                kr1[y7] = Reader.ReadInt32();
                                kr2[y7] = Reader.ReadInt32();
                                ik1 = kr1[y7];
                                ik2 = kr2[y7];

                                for (int ii = ik1; ii <= ik2; ii++)
                                {
                                    xr[ii] = Reader.ReadDouble();
                                    yr[ii] = Reader.ReadDouble();
                                }
                            }
                        }
                        // A stored record matches the current pair in either order. Example: the
                        // pair (W1,W2) matches stored (W1,W2) and (W2,W1), but not (W1,W3).
                        y1 = 0;
                        if (sName1 == sa1 && sName2 == sa2)
                        {
                            y1++;
                        }
                        if (y1 == 0)
                        {
                            if (sName2 == sa1 && sName1 == sa2)
                            {
                                y1++;
                            }
                        }
                        // A matching record is dropped; every other record is copied unchanged to
                        // fileAdd in its original order.
                        if (y1 > 0)
                        {
                        }
                        else
                        {
                            y3Well++;
                            Writer3.Write(sa1);
                            Writer3.Write(sa2);
                            for (ik1 = 1; ik1 <= 8; ik1++)
                            {
                                Writer3.Write(xWell[ik1]);
                                Writer3.Write(yWell[ik1]);
                            }
                            Writer3.Write(y2);
                            if (y2 > 0)
                            {
                                for (ik1 = 1; ik1 <= y2; ik1++)
                                {
                                    Writer3.Write(x1Prof[ik1]);
                                    Writer3.Write(y1Prof[ik1]);
                                }
                            }
                            Writer3.Write(y3);
                            if (y3 > 0)
                            {
                                for (ik2 = 1; ik2 <= y3; ik2++)
                                {
                                    Writer3.Write(n1PntSign[ik2]);
                                    Writer3.Write(x1PntSign[ik2]);
                                    Writer3.Write(y1PntSign[ik2]);
                                }
                            }
                            Writer3.Write(y4);
                            if (y4 > 0)
                            {
                                for (ik1 = 1; ik1 <= y4; ik1++)
                                {
                                    Writer3.Write(x1PntSide[ik1]);
                                    Writer3.Write(y1PntSide[ik1]);
                                }
                            }
                            Writer3.Write(y5);
                            if (y5 > 0)
                            {
                                for (int k = 1; k <= y5; k++)
                                {
                                    Writer3.Write(x1PointLake[k]);
                                    Writer3.Write(y1PointLake[k]);
                                }
                            }
                            Writer3.Write(y6);
                            if (y6 > 0)
                            {
                                for (y7 = 1; y7 <= y6; y7++)
                                {
                                    Writer3.Write(kr1[y7]);
                                    Writer3.Write(kr2[y7]);
                                    ik1 = kr1[y7];
                                    ik2 = kr2[y7];

                                    for (int ii = ik1; ii <= ik2; ii++)
                                    {
                                        Writer3.Write(xr[ii]);
                                        Writer3.Write(yr[ii]);
                                    }
                                }
                            }
                        }
                    }

                    // The current pair is appended last, so a replaced record moves to the end.
                    // Example: stored (W1,W2),(W3,W4) with current (W2,W1) leave fileAdd holding
                    // (W3,W4),(W2,W1) and y3Well = 2.
                    y3Well++;
                    Writer3.Write(sName1);
                    Writer3.Write(sName2);
                    for (y9 = 1; y9 <= 8; y9++)
                    {
                        Writer3.Write(xWellLine[y9]);
                        Writer3.Write(yWellLine[y9]);
                    }
                    Writer3.Write(kPntProf);
                    if (kPntProf > 0)
                    {
                        for (y9 = 1; y9 <= kPntProf; y9++)
                        {
                            Writer3.Write(xPntProf[y9]);
                            Writer3.Write(yPntProf[y9]);
                        }
                    }
                    Writer3.Write(kPntSign);
                    if (kPntSign > 0)
                    {
                        for (y9 = 1; y9 <= kPntSign; y9++)
                        {
                            Writer3.Write(nPntSign[y9]);
                            Writer3.Write(xPntSign[y9]);
                            Writer3.Write(yPntSign[y9]);
                        }
                    }
                    Writer3.Write(kPntSide);
                    if (kPntSide > 0)
                    {
                        for (y9 = 1; y9 <= kPntSide; y9++)
                        {
                            Writer3.Write(xPntSide[y9]);
                            Writer3.Write(yPntSide[y9]);
                        }
                    }
                    Writer3.Write(kPointLine);
                    if (kPointLine > 0)
                    {
                        for (y9 = 1; y9 <= kPointLine; y9++)
                        {
                            Writer3.Write(xPointLake[y9]);
                            Writer3.Write(yPointLake[y9]);
                        }
                    }
                    Writer3.Write(kLineSide);
                    y7 = kLineSide;
                    if (y7 > 0)
                    {
                        for (y8 = 1; y8 <= y7; y8++)
                        {
                            Writer3.Write(kSide1[y8]);
                            Writer3.Write(kSide2[y8]);
                            ik1 = kSide1[y8];
                            ik2 = kSide2[y8];

                            for (int ii = ik1; ii <= ik2; ii++)
                            {
                                Writer3.Write(xSideLine[ii]);
                                Writer3.Write(ySideLine[ii]);
                            }
                        }
                    }
                    }
                    finally
                    {
                    fs.Close();
                    Reader.Close();
                    fs3.Close();
                    Writer3.Close();
                    }
                    // Second pass: the new count goes into a fresh fSideLayer, then each record is
                    // copied over from fileAdd.
                    kSideTre = y3Well;
                    FileStream fs2 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader Reader2 = new BinaryReader(fs2);
                    // fSideLayer is deleted and recreated because FileMode.CreateNew fails on an
                    // existing file.
                    if (File.Exists(fSideLayer))
                    {
                        File.Delete(fSideLayer);
                    }
                    FileStream fs4 = new FileStream(fSideLayer, FileMode.CreateNew);
                    BinaryWriter Writer4 = new BinaryWriter(fs4);
                    Writer4.Write(kSideTre);
                    for (int Hi = 1; Hi <= kSideTre; Hi++)
                    {
                        // The ref parameters are overwritten record by record; since the current
                        // pair is the last record, they finish holding the values that were passed
                        // in.
                        sName1 = Reader2.ReadString();
                        sName2 = Reader2.ReadString();
                        for (int L = 1; L <= 8; L++)
                        {
                            xWellLine[L] = Reader2.ReadDouble();
                            yWellLine[L] = Reader2.ReadDouble();
                        }
                        kPntProf = Reader2.ReadInt32();
                        if (kPntProf > 0)
                        {
                            for (int k = 1; k <= kPntProf; k++)
                            {
                                xPntProf[k] = Reader2.ReadDouble();
                                yPntProf[k] = Reader2.ReadDouble();
                            }
                        }
                        kPntSign = Reader2.ReadInt32();
                        if (kPntSign > 0)
                        {
                            for (int k = 1; k <= kPntSign; k++)
                            {
                                nPntSign[k] = Reader2.ReadInt32();
                                xPntSign[k] = Reader2.ReadDouble();
                                yPntSign[k] = Reader2.ReadDouble();
                            }
                        }
                        kPntSide = Reader2.ReadInt32();
                        if (kPntSide > 0)
                        {
                            for (y10 = 1; y10 <= kPntSide; y10++)
                            {
                                xPntSide[y10] = Reader2.ReadDouble();
                                yPntSide[y10] = Reader2.ReadDouble();
                            }
                        }
                        kPointLine = Reader2.ReadInt32();
                        if (kPointLine > 0)
                        {
                            for (y11 = 1; y11 <= kPointLine; y11++)
                            {
                                xPointLake[y11] = Reader2.ReadDouble();
                                yPointLake[y11] = Reader2.ReadDouble();
                            }
                        }
                        Writer4.Write(sName1);
                        Writer4.Write(sName2);
                        for (y12 = 1; y12 <= 8; y12++)
                        {
                            Writer4.Write(xWellLine[y12]);
                            Writer4.Write(yWellLine[y12]);
                        }
                        Writer4.Write(kPntProf);
                        if (kPntProf > 0)
                        {
                            for (y12 = 1; y12 <= kPntProf; y12++)
                            {
                                Writer4.Write(xPntProf[y12]);
                                Writer4.Write(yPntProf[y12]);
                            }
                        }
                        Writer4.Write(kPntSign);
                        if (kPntSign > 0)
                        {
                            for (y12 = 1; y12 <= kPntSign; y12++)
                            {
                                Writer4.Write(nPntSign[y12]);
                                Writer4.Write(xPntSign[y12]);
                                Writer4.Write(yPntSign[y12]);
                            }
                        }
                        Writer4.Write(kPntSide);
                        if (kPntSide > 0)
                        {
                            for (y12 = 1; y12 <= kPntSide; y12++)
                            {
                                Writer4.Write(xPntSide[y12]);
                                Writer4.Write(yPntSide[y12]);
                            }
                        }
                        Writer4.Write(kPointLine);
                        if (kPointLine > 0)
                        {
                            for (y12 = 1; y12 <= kPointLine; y12++)
                            {
                                Writer4.Write(xPointLake[y12]);
                                Writer4.Write(yPointLake[y12]);
                            }
                        }
                        // Side lines are read from fileAdd and written to fSideLayer index by
                        // index in one pass, keeping the ranges given by kSide1/kSide2.
                        kLineSide = Reader2.ReadInt32();
                        Writer4.Write(kLineSide);
                        if (kLineSide > 0)
                        {
                            for (y12 = 1; y12 <= kLineSide; y12++)
                            {
                                kSide1[y12] = Reader2.ReadInt32();
                                kSide2[y12] = Reader2.ReadInt32();
                                Writer4.Write(kSide1[y12]);
                                Writer4.Write(kSide2[y12]);
                                ik1 = kSide1[y12];
                                ik2 = kSide2[y12];

                                for (int ii = ik1; ii <= ik2; ii++)
                                {
                                    xSideLine[ii] = Reader2.ReadDouble();
                                    ySideLine[ii] = Reader2.ReadDouble();
                                    Writer4.Write(xSideLine[ii]);
                                    Writer4.Write(ySideLine[ii]);
                                }
                            }
                        }
                    }
                    // fileAdd stays on disk after the copy; the next call that finds fSideLayer
                    // deletes and recreates it.
                    fs2.Close();
                    Reader2.Close();
                    fs4.Close();
                    Writer4.Close();
                }
            }
        }
    }
}
