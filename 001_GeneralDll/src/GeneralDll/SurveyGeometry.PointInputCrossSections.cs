/*
 * Loads surveyed points from a delimited text file chosen in a dialog, drops any point within 0.1
 * of an earlier one, and derives the elevation subset and the extents. It saves both sets as
 * binary files and draws or measures cross-sections formed by successive profiles. PointsInput
 * fills caller-allocated arrays, and KeepPntHeig writes them out. The section routines take each
 * profile as the index range kp1[t]..kp2[t] into shared coordinate arrays and turn it into
 * height/distance pairs. Each pair of profiles is merged, clipped and outlined by CrossPoly, which
 * Cross_PrevPrint draws from and CrossArea measures. Counts are passed as last used indices, and
 * profile work arrays are 1-based.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;

namespace GeneralDll { public partial class SurveyGeometry
{
    /// <summary>
    /// Reads one point per line into caller-allocated arrays, which must be large enough for the
    /// whole file. Every out count is a last used index, so -1 means nothing was stored; for
    /// example, three accepted points give kPntInput = kPntPlus = 2. iCond stays 0 on success, is
    /// -99 when the dialog is cancelled, and is -1 when any line was rejected or an array limit was
    /// passed. Points whose z is nonzero are also copied to the Heig arrays.
    /// </summary>
    public static void PointsInput(out int kPntPlus, out int kPntInput, string[] namePnt,
    double[] xPnt, double[] yPnt, double[] zPnt, int[] nCode1, int[] nCode2, 
    out int kHeight, string[] nameHeig, double[] xHeig, double[] yHeig, double[] zHeig,
    out double xmin, out double ymin, out double xmax, out double ymax, out double zmin,
    out double zmax, out int iCond)

    {
        char[] cSplit = { ' ', ',', '\t' };
        string[] arrayRead;
        string sFirstLine = "";
        string ss;
        int k, kInput, kCount, nprimo, nread1, nread2;
        string sname;
        double x, zz;
        iCond = 0;
        kPntPlus = -1;
        kPntInput = -1;
        kHeight = -1;
        // The extents start at sentinels, so the first value that lies inside plus or minus
        // 9999999 replaces them.
        xmin = 9999999.0;
        ymin = 9999999.0;
        zmin = 9999999.0;
        xmax = -9999999.0;
        ymax = -9999999.0;
        zmax = -9999999.0;
        // kDim is passed by ref to the array helpers and from then on is the highest index the
        // read may write. A point beyond it ends the read with iCond = -1.
        int kDim = 999999;
        stringArray(namePnt, ref kDim);
        stringArray(nameHeig, ref kDim);
        intArray(nCode1, ref kDim);
        intArray(nCode2, ref kDim);
        doubleArray(xPnt, ref kDim);
        doubleArray(yPnt, ref kDim);
        doubleArray(zPnt, ref kDim);
        doubleArray(xHeig, ref kDim);
        doubleArray(yHeig, ref kDim);
        doubleArray(zHeig, ref kDim);
        // Collects the numbers of rejected lines, separated by commas, for the warning shown after
        // the read.
        string sback = "Lines Number with error: ";
        OpenFileDialog openDialog = new OpenFileDialog();
        openDialog.Title = "Input Points File";
        openDialog.Filter = "All files (*.*)|*.*";
        string odfile = "";
        openDialog.FileName = odfile;
        openDialog.FilterIndex = 2;
        openDialog.RestoreDirectory = true;
        // The rest runs only after the user confirms a file. Cancelling sets iCond = -99 and
        // leaves every count at -1.
        if (openDialog.ShowDialog() == DialogResult.OK)
        {
            Stream fsOpen = openDialog.OpenFile();
            if (fsOpen != null)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                odfile = openDialog.FileName;
                StreamReader sr = new StreamReader(fsOpen);
                // k is the 1-based number of the line just read; it labels rejected lines and
                // becomes the name of an unnamed point. kInput is the index of the last stored
                // point, and kCount counts rejected lines.
                k = nprimo = 0;
                kInput = -1;
                kHeight = -1;
                sname = " ";
                kCount = 0;
                double z3 = x = zz = 0.0;
                //========= Input into points arrays =========================
                int nreadMax = 50;
                int kread = 0;
                // Each pass either stores the line at kInput + 1 or rejects it, appending k to
                // sback. The eleventh rejection stops the loop with iCond = -99, which the check
                // after the loop turns into -1.
                while ((sFirstLine = sr.ReadLine()) != null)
                {
                    nread1 = 0;
                    nread2 = 0;
                    k++;
                    // Fields are used from index 1 on, and field n is read only after a check of
                    // kread > n - 1, so kread is treated as the last filled index.
                    ShareString(sFirstLine, nreadMax, cSplit, out kread, out arrayRead);      //cSplit: array containing the splitting characters
                    // A line with fewer than two fields, such as a blank line or a single word,
                    // cannot hold a point and counts as an error.
                    if (kread < 2)
                    {
                        kCount++;
                        ss = Convert.ToString(k);
                        sback = sback + ss;
                        sback = sback + ",";
                        if (kCount > 10)
                        {
                            iCond = -99;
                            break;
                        }
                        continue;
                    }
                    // Values are reset for each line, so fields a short line lacks are stored as
                    // 0. A missing z stays 0.0, which marks the point as having no elevation, and
                    // missing codes become 0.
                    x = zz = z3 = 0.0;
                    nread1 = nread2 = 0;
                    nprimo = 0;
                    // A numeric value is first searched for, then the name
                    if (arrayRead[1].IndexOf('.') > -1)
                    {   // A numeric value is first searched for 
                        nprimo = 99;
                        try
                        {
                            z3 = Convert.ToDouble(arrayRead[1]);
                        }
                        catch (System.FormatException)
                        {
                            kCount++;
                            ss = Convert.ToString(k);
                            sback = sback + ss;
                            sback = sback + ",";
                            if (kCount > 10)
                            {
                                iCond = -99;
                                break;
                            }
                            continue;
                        }

                    }
                    else
                    {
                        sname = arrayRead[1];
                    }
                    // Named layout: name, x, y, then either z (written with '.') or a code,
                    // followed by optional codes. Both x and y must contain '.', otherwise the
                    // line is rejected.
                    if (nprimo == 0)
                    {  // name present
                        if (arrayRead[2].IndexOf('.') > -1)
                        {
                            try
                            {
                                z3 = Convert.ToDouble(arrayRead[2]);
                            }
                            catch (System.FormatException)
                            {
                                kCount++;
                                ss = Convert.ToString(k);
                                sback = sback + ss;
                                sback = sback + ",";
                                if (kCount > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            kCount++;
                            ss = Convert.ToString(k);
                            sback = sback + ss;
                            sback = sback + ",";
                            if (kCount > 10)
                            {
                                iCond = -99;
                                break;
                            }
                            continue;
                        }
                        if (kread > 2 && arrayRead[3].IndexOf('.') > -1)
                        {
                            try
                            {
                                zz = Convert.ToDouble(arrayRead[3]);
                            }
                            catch (System.FormatException)
                            {
                                kCount++;
                                ss = Convert.ToString(k);
                                sback = sback + ss;
                                sback = sback + ",";
                                if (kCount > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }

                        }
                        else
                        {
                            kCount++;
                            ss = Convert.ToString(k);
                            sback = sback + ss;
                            sback = sback + ",";
                            if (kCount > 10)
                            {
                                iCond = -99;
                                break;
                            }
                            continue;
                        }
                        // Field 4 is taken as z when it contains '.', otherwise as the first code.
                        // A code that does not parse becomes 0 instead of rejecting the line.
                        if (kread > 3)
                        {
                            if (arrayRead[4].IndexOf('.') > -1)
                            {
                                try
                                {
                                    x = Convert.ToDouble(arrayRead[4]);
                                }
                                catch (System.FormatException)
                                {
                                    kCount++;
                                    ss = Convert.ToString(k);
                                    sback = sback + ss;
                                    sback = sback + ",";
                                    if (kCount > 10)
                                    {
                                        iCond = -99;
                                        break;
                                    }
                                    continue;
                                }
                            }
                            else
                            {
                                try
                                {
                                    nread1 = Convert.ToInt32(arrayRead[4]);
                                }
                                catch
                                {
                                    nread1 = 0;
                                }

                            }
                        }
                        // A decimal value in field 5 rejects the line, since from this position on
                        // only integer codes are read.
                        if (kread > 4)
                        {
                            if (arrayRead[5].IndexOf('.') > -1)
                            {
                                kCount++;
                                ss = Convert.ToString(k);
                                sback = sback + ss;
                                sback = sback + ",";
                                if (kCount > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    if (arrayRead[4].IndexOf('.') > -1) nread1 = Convert.ToInt32(arrayRead[5]);
                                    else nread2 = Convert.ToInt32(arrayRead[5]);   // field 4 was the first code
                                }
                                catch (System.FormatException)
                                {
                                    nread1 = 0;
                                }

                            }
                        }
                        // With six or more fields, nread1 is read from field 5 and nread2 from
                        // field 6, each falling back to 0 when it does not parse.
                        if (kread > 5)
                        {
                            if (arrayRead[6].IndexOf('.') > -1)
                            {
                                kCount++;
                                ss = Convert.ToString(k);
                                sback = sback + ss;
                                sback = sback + ",";
                                if (kCount > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    nread1 = Convert.ToInt32(arrayRead[5]);
                                }
                                catch (System.FormatException)
                                {
                                    nread1 = 0;
                                }
                                try
                                {
                                    nread2 = Convert.ToInt32(arrayRead[6]);
                                }
                                catch (System.FormatException)
                                {
                                    nread2 = 0;
                                }
                            }
                        }
                    }
                    // Unnamed layout, one field to the left of the named one: x, y, an optional z
                    // or code, then codes. The point name becomes the line number, so the tenth
                    // line of the file yields the name 10.
                    if (nprimo > 0)
                    {   // number present instead of name
                        sname = Convert.ToString(k);
                        if (arrayRead[1].IndexOf('.') > -1)
                        {
                            z3 = Convert.ToDouble(arrayRead[1]);
                        }
                        else
                        {
                            kCount++;
                            ss = Convert.ToString(k);
                            sback = sback + ss;
                            sback = sback + ",";
                            if (kCount > 10)
                            {
                                iCond = -99;
                                break;
                            }
                            continue;
                        }
                        if (arrayRead[2].IndexOf('.') > -1)
                        {
                            try
                            {
                                zz = Convert.ToDouble(arrayRead[2]);
                            }
                            catch (System.FormatException)
                            {
                                kCount++;
                                ss = Convert.ToString(k);
                                sback = sback + ss;
                                sback = sback + ",";
                                if (kCount > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            kCount++;
                            ss = Convert.ToString(k);
                            sback = sback + ss;
                            sback = sback + ",";
                            if (kCount > 10)
                            {
                                iCond = -99;
                                break;
                            }
                            continue;
                        }
                        if (kread > 2)
                        {
                            if (arrayRead[3].IndexOf('.') > -1)
                            {
                                try
                                {
                                    x = Convert.ToDouble(arrayRead[3]);
                                }
                                catch (System.FormatException)
                                {
                                    kCount++;
                                    ss = Convert.ToString(k);
                                    sback = sback + ss;
                                    sback = sback + ",";
                                    if (kCount > 10)
                                    {
                                        iCond = -99;
                                        break;
                                    }
                                    continue;
                                }
                            }
                            else
                            {
                                try
                                {
                                    nread1 = Convert.ToInt32(arrayRead[3]);
                                }
                                catch (System.FormatException)
                                {
                                    nread1 = 0;
                                }
                            }
                        }
                        if (kread > 3)
                        {
                            if (arrayRead[4].IndexOf('.') > -1)
                            {
                                kCount++;
                                ss = Convert.ToString(k);
                                sback = sback + ss;
                                sback = sback + ",";
                                if (kCount > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    if (arrayRead[3].IndexOf('.') > -1) nread1 = Convert.ToInt32(arrayRead[4]);
                                    else nread2 = Convert.ToInt32(arrayRead[4]);   // field 3 was the first code
                                }
                                catch (System.FormatException)
                                {
                                    // the code that does not parse stays 0
                                }
                            }
                        }
                        if (kread > 4)
                        {
                            if (arrayRead[5].IndexOf('.') > -1)
                            {
                                kCount++;
                                ss = Convert.ToString(k);
                                sback = sback + ss;
                                sback = sback + ",";
                                if (kCount > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    nread1 = Convert.ToInt32(arrayRead[4]);
                                }
                                catch (System.FormatException)
                                {
                                    nread1 = 0;
                                }
                                try
                                {
                                    nread2 = Convert.ToInt32(arrayRead[5]);
                                }
                                catch (System.FormatException)
                                {
                                    nread2 = 0;
                                }
                            }
                        }
                    }
                    //=============================================  Input into arrays 
                    kInput++;
                    // kInput may reach kDim but not exceed it. A further point returns with iCond
                    // = -1, and kPntPlus and kPntInput are still -1 because they are assigned only
                    // after compaction.
                    if (kInput > kDim)
                    {
                        iCond = -1;
                        sr.Close();
                        return;
                    }
                    // z3 goes to xPnt, zz to yPnt and x to zPnt, matching the order in which the
                    // fields were parsed above.
                    namePnt[kInput] = sname;
                    xPnt[kInput] = z3;
                    yPnt[kInput] = zz;
                    zPnt[kInput] = x;
                    nCode1[kInput] = nread1;
                    nCode2[kInput] = nread2;
                }

                sr.Close();
                // Any rejected line, even after the early stop, discards the whole read. The
                // warning lists the line numbers, and iCond becomes -1 with all counts still -1.
                if (kCount > 0)
                {
                    System.Windows.Forms.MessageBox.Show(sback, "Points File Input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }

                // Delete coincident points
                int kM = 0;
                double dx = 0.0, dy = 0.0, distance = 0.0;
                // Every later point closer than 0.1 in plan to an earlier surviving point is
                // marked by setting its x and y to 0.0, so the first occurrence wins. For example,
                // (100.00, 200.00) followed by (100.05, 200.05) lies 0.0707 away, so the second
                // point is marked. Marked points are skipped as references, so in a chain of
                // points 0.08 apart only the neighbour of each surviving point is removed.
                for (int i = 0; i < kInput; i++)
                {
                    if (xPnt[i] == 0.0 && yPnt[i] == 0.0)
                    {
                        continue;
                    }
                    nprimo = i + 1;
                    kM = nprimo;
                    for (; kM <= kInput; kM++)
                    {
                        if (xPnt[kM] == 0.0 && yPnt[kM] == 0.0)
                        {
                            continue;
                        }
                        dx = xPnt[kM] - xPnt[i];
                        dy = yPnt[kM] - yPnt[i];
                        distance = Math.Sqrt(dx * dx + dy * dy);
                        if (distance < 0.1)
                        {
                            xPnt[kM] = 0.0;
                            yPnt[kM] = 0.0;
                        }
                    }
                }
                kM = -1;
                // Compaction keeps the surviving points in file order. A point read at exactly (0,
                // 0) looks the same as a marked one and is dropped too.
                for (int i = 0; i <= kInput; i++)
                {
                    if (xPnt[i] == 0.0 && yPnt[i] == 0.0)
                    {
                        continue;
                    }
                    kM++;
                    namePnt[kM] = namePnt[i];
                    xPnt[kM] = xPnt[i];
                    yPnt[kM] = yPnt[i];
                    zPnt[kM] = zPnt[i];
                    nCode1[kM] = nCode1[i];
                    nCode2[kM] = nCode2[i];
                }
                kInput = kM;
                // nprimo is reused here as the number of points with a nonzero z; zero means the
                // file carries no elevations.
                nprimo = 0;
                for (int i = 0; i <= kInput; i++)
                {
                    if (zPnt[i] != 0.0)
                    {
                        nprimo++;
                    }
                }
                // Compute maximum and minimum x,y,z coordinates section
                for (int i = 0; i <= kInput; i++)
                {
                    if (xPnt[i] < xmin)
                    {
                        xmin = xPnt[i];
                    }
                    if (yPnt[i] < ymin)
                    {
                        ymin = yPnt[i];
                    }
                    if (nprimo > 0 && zPnt[i] != 0.0 && zPnt[i] < zmin)
                    {
                        zmin = zPnt[i];
                    }
                    if (xPnt[i] > xmax)
                    {
                        xmax = xPnt[i];
                    }
                    if (yPnt[i] > ymax)
                    {
                        ymax = yPnt[i];
                    }
                    if (nprimo > 0 && zPnt[i] != 0.0 && zPnt[i] > zmax)
                    {
                        zmax = zPnt[i];
                    }
                }
                // With no elevations the height sentinels would remain, so both are set to 0.0.
                if (nprimo == 0)
                {
                    zmin = 0.0;  //The input file is 2D  
                    zmax = 0.0;
                }

                // Both point counts start equal. kPntPlus is the range that KeepPntHeig scans and
                // saves, and kPntInput is written after the points.
                kPntPlus = kInput;
                kPntInput = kInput;
                kHeight = -1;
                // Elevated points are copied in order, so index h of the Heig arrays is the h-th
                // point with a nonzero z, not the point at index h.
                for (int i = 0; i <= kInput; i++)
                {
                    if (zPnt[i] != 0)
                    {
                        kHeight++;

                        if (kHeight > kDim)
                        {
                            MessageBox.Show("Index array PointsInput");
                            iCond = -1;
                            return;
                        }
                        nameHeig[kHeight] = namePnt[i];
                        xHeig[kHeight] = xPnt[i];
                        yHeig[kHeight] = yPnt[i];
                        zHeig[kHeight] = zPnt[i];
                    }
                }
            }
            return;
        }
        else
        {
            iCond = -99;
        }

    } // PointsInput()

    /// <summary>
    /// Saves the point arrays and their elevation subset as two binary files, and as a side effect
    /// refreshes the extents and the Heig arrays. Indices run from 0 to kPntPlus, which must be
    /// valid in every point array. Existing files are deleted first because FileMode.CreateNew
    /// throws when the file already exists.
    /// </summary>
    public static void KeepPntHeig(string fCurPnt, string fCurHeig, ref double xmin, 
    ref double ymin, ref double xmax, ref double ymax, ref double zmin,
    ref double zmax, int kPntPlus, int kPntInput, string[] namePnt,
    double[] xPnt, double[] yPnt, double[] zPnt, int[] nCode1, int[] nCode2, 
    ref int kHeight, string[] nameHeig, double[] xHeig, double[] yHeig, double[] zHeig)

    {
        // The extents are recomputed from scratch. Unlike in PointsInput, they are not reset to 0
        // when no point has a nonzero z, so the sentinels 9999999 and -9999999 are then saved as
        // zmin and zmax.
        xmin = 9999999.0;
        ymin = 9999999.0;
        zmin = 9999999.0;
        xmax = -9999999.0;
        ymax = -9999999.0;
        zmax = -9999999.0;
        int k;
        for (k = 0; k <= kPntPlus; k++)
        {
            if (xPnt[k] < xmin)
            {
                xmin = xPnt[k];
            }
            if (yPnt[k] < ymin)
            {
                ymin = yPnt[k];
            }
            if (xPnt[k] > xmax)
            {
                xmax = xPnt[k];
            }
            if (yPnt[k] > ymax)
            {
                ymax = yPnt[k];
            }
            if (zPnt[k] != 0.0)
            {
                if (zPnt[k] < zmin)
                {
                    zmin = zPnt[k];
                }
                if (zPnt[k] > zmax)
                {
                    zmax = zPnt[k];
                }
            }
        }

        if (File.Exists(fCurPnt))
        {
            File.Delete(fCurPnt);
        }

        // A reader must follow this order: an int last index; six doubles xmin, ymin, zmin, xmax,
        // ymax, zmax; then for each point a length-prefixed string, three doubles and two ints;
        // and finally int kPntInput. BinaryWriter writes the numbers little-endian.
        FileStream filePnt = new FileStream(fCurPnt, FileMode.CreateNew);
        BinaryWriter outStream = new BinaryWriter(filePnt);
        outStream.Write(kPntPlus);
        outStream.Write(xmin);
        outStream.Write(ymin);
        outStream.Write(zmin);
        outStream.Write(xmax);
        outStream.Write(ymax);
        outStream.Write(zmax);
        for (int i = 0; i <= kPntPlus; i++)
        {
            outStream.Write(namePnt[i]);
            outStream.Write(xPnt[i]);
            outStream.Write(yPnt[i]);
            outStream.Write(zPnt[i]);

            outStream.Write(nCode1[i]);
            outStream.Write(nCode2[i]);
        }
        outStream.Write(kPntInput);
        outStream.Close();
        filePnt.Close();

        // The height arrays are rebuilt from z != 0 so they match the points just saved; they must
        // be sized for the number of elevated points.
        kHeight = -1;
        for (int i = 0; i <= kPntPlus; i++)
        {
            if (zPnt[i] != 0.0)
            {
                kHeight++;
                nameHeig[kHeight] = namePnt[i];
                xHeig[kHeight] = xPnt[i];
                yHeig[kHeight] = yPnt[i];
                zHeig[kHeight] = zPnt[i];
            }
        }
        // The old heights file is removed even when no new one is written, so a stale file never
        // outlives a set with too few elevations.
        if (File.Exists(fCurHeig))
        {
            File.Delete(fCurHeig);
        }
        // kHeight is a last index, so kHeight > 3 requires at least five elevated points before
        // the file is written. Its layout is an int last index, then name, x, y and z for each
        // point.
        if (kHeight > 3)
        {
            FileStream fileHeight = new FileStream(fCurHeig, FileMode.CreateNew);
            BinaryWriter outStreamH = new BinaryWriter(fileHeight);
            outStreamH.Write(kHeight);
            for (int i = 0; i <= kHeight; i++)
            {
                outStreamH.Write(nameHeig[i]);
                outStreamH.Write(xHeig[i]);
                outStreamH.Write(yHeig[i]);
                outStreamH.Write(zHeig[i]);
            }
            outStreamH.Close();
            fileHeight.Close();
        }
        return;

    } // KeepPntHeig() 

    /// <summary>
    /// Draws one cross-section page. Each profile t from 1 to kProf is the point run kp1[t]..kp2[t]
    /// of xp, yp, zp, turned into height/distance pairs. Distance along the section runs down the
    /// page, scaled by scaleHor, and height runs to the right, scaled by scaleVert; both scales are
    /// returned by ref. From profile 2 on, the current profile is merged with the previous one and
    /// clipped so it never lies above it. CrossPoly then outlines where they differ, and offsets
    /// inside that outline are labelled.
    /// </summary>
    public static void Cross_PrevPrint(PrintPageEventArgs e, double sPixInch, double distMax,
    ref double scaleHor, double heiMin, double heiMax, ref double scaleVert, 
    int ixBeg, int iyBeg, int ixPixel, int iyPixel, int nCross, int kProf, int[] kp1, int[] kp2, 
    double[] xp, double[] yp, double[] zp, double[] xr, double[] yr, 
    double[] xd, double[] yd, double[] px, double[] py,
    out int kOut, double[] xOut, double[] yOut)

    {
        Graphics g1 = e.Graphics;
        int kh, i, k, ixp, iyp, ixr, iyr, kr, kp, kd, kcrr, kw, kTrace, kc, kleft, kright;
        int ixBase, ixRight, ixLabel, iyLabel, kPrev, kIn;
        double dist;
        double dx, dy, dz;
        double dfound, dd, dStep, XInt, XInt1;
        double disMin = 9999999.0;
        double disMax = -9999999.0;
        double heiGap = heiMax - heiMin;
        kPrev = 0;
        kOut = 0;
        // These are pixels per metre on each axis. For example, iyPixel 1040 with distMax 50 gives
        // scaleHor = (1040 - 40) / 50 = 20, and ixPixel 700 with heiMax - heiMin = 10 gives
        // scaleVert = (700 - 200) / 10 = 50.
        scaleHor = (iyPixel - 40) / distMax;
        scaleVert = (ixPixel - 200) / heiGap;
        ixp = ixBeg + 100;
        iyp = iyBeg + 20;
        ixr = ixp + System.Convert.ToInt32(heiGap * scaleVert);
        iyr = iyp;
        // ixBase works out to ixBeg + ixPixel - 100, up to rounding: the right edge of the height
        // band, where the highest point of the first profile is drawn.
        ixBase = ixr;
        // Cross-section title 
        string sp = "";
        // kh is the label font size and also serves as the text-height unit, in pixels, for
        // spacing labels and rows.
        kh = 8;
        sp = "Cross-section  " + string.Format("{0}", nCross) + " - " + string.Format("{0}", nCross);
        Font fCrossBacu = new Font("Arial", kh, FontStyle.Regular);
        SolidBrush mySolidBrush = new SolidBrush(Color.Black);
        kleft = ixBeg + ixPixel + 15;
        kright = 12;
        RotTextPrevPrint(e, sp, kleft, iyp, kright, 90, mySolidBrush, 0);
        //=============================================================
        g1.DrawRectangle(new Pen(Color.Black, 2), ixBeg, iyBeg, ixPixel, iyPixel);
        fCrossBacu = new Font("Arial", kh, FontStyle.Regular);
        //=================== Search out maximum and minimum height  in section  ========================== 
        kp = kp1[1];
        kd = kp2[1];
        dx = xp[kd] - xp[kp];
        dy = yp[kd] - yp[kp];
        dist = Math.Sqrt(dx * dx + dy * dy);
        for (i = kp; i <= kd; i++)
        {
            if (zp[i] < disMin)
            {
                disMin = zp[i];
            }
            if (zp[i] > disMax)
            {
                disMax = zp[i];
            }
        }
        // dz is how far the first profile climbs above its starting height. Every profile starts
        // at ixBase - dz * scaleVert, so the first profile's peak lands on ixBase, and later
        // profiles start at the same x as if they began at the first profile's starting height.
        dz = disMax - zp[kp];
        ixp = ixBeg + 50;
        iyp = iyBeg + 20;
        ixr = ixp;
        iyr = iyp + System.Convert.ToInt32(dist * scaleHor);
        // A reference line at ixBeg + 50 runs down the page for the first profile's straight-line
        // length and is labelled at its midpoint.
        g1.DrawLine(new Pen(Color.Black, 2), ixp, iyp, ixr, iyr);
        // Print distance along section
        kleft = ixr - kh - kh / 2;
        ixp = (iyp + iyr) / 2;
        sp = string.Format("{0:F2}", dist) + " m";
        RotTextPrevPrint(e, sp, kleft, ixp, kright, 90, mySolidBrush, 0);
        // ixRight is the label column for the first profile. kleft, which is 32 px when kh = 8, is
        // both the width of the left labels and the smallest offset width that is drawn.
        ixRight = ixBeg + ixPixel - 60;
        kleft = 4 * kh;
        for (kTrace = 1; kTrace <= kProf; kTrace++)
        {
            kw = 0;
            // From profile 2 on, xd and yd end up holding the stored previous profile from px and
            // py, with kw = kPrev vertices. The raw previous points copied first are overwritten
            // from index 1 to kPrev.
            if (kTrace > 1)
            {
                kp = kp1[kTrace - 1];
                kd = kp2[kTrace - 1];
                for (kc = kp; kc <= kd; kc++)
                {
                    dx = xp[kc] - xp[kp];
                    dy = yp[kc] - yp[kp];
                    dist = Math.Sqrt(dx * dx + dy * dy);
                    kw++;
                    xd[kw] = zp[kc];
                    yd[kw] = dist;
                }
                kw = kPrev;
                for (i = 1; i <= kPrev; i++)
                {
                    xd[i] = px[i];
                    yd[i] = py[i];
                }
            }
            kp = kp1[kTrace];
            kd = kp2[kTrace];
            kr = 0;
            // Current profile as 1-based pairs: xr is the height and yr is the horizontal distance
            // from the profile's first point.
            for (kc = kp; kc <= kd; kc++)
            {
                dx = xp[kc] - xp[kp];
                dy = yp[kc] - yp[kp];
                dist = Math.Sqrt(dx * dx + dy * dy);
                kr++;
                xr[kr] = zp[kc];
                yr[kr] = dist;
            }
            if (kTrace > 1)
            {
                //===========================================================  
                kcrr = kr;
                // New vertexes search out
                for (k = 1; k <= kw; k++)    // greater  previous profile 
                {
                    XInt = 0.0;
                    for (kc = 2; kc <= kr; kc++)  // search out height on profile 
                    {
                        // Linear interpolation on the segment that contains the distance. For
                        // example, the segment (2.0 m, 10.0) to (4.0 m, 12.0) at 3.0 m gives 10.0
                        // + 1.0 * 2.0 / 2.0 = 11.0, and a segment shorter than 0.05 m takes its
                        // far height. XInt = 0.0 is the not-found flag, so a real height of
                        // exactly 0 counts as not found.
                        if (yd[k] >= yr[kc - 1] && yd[k] <= yr[kc])
                        {
                            dfound = Math.Abs(yr[kc] - yr[kc - 1]);
                            dd = yd[k] - yr[kc - 1];
                            dx = xr[kc] - xr[kc - 1];
                            if (dfound <= 0.05)
                            {
                                XInt = xr[kc];
                            }
                            else
                            {
                                XInt = xr[kc - 1] + dd * dx / dfound;
                            }
                            break;
                        }
                    }
                    if (XInt != 0.0)
                    {  // r profile above previous profile 
                        // Only a previous vertex that lies below the current profile is appended;
                        // for example, previous 10.2 against an interpolated current 10.8 is
                        // appended.
                        if (XInt > xd[k])
                        {
                            kcrr++;
                            xr[kcrr] = xd[k];
                            yr[kcrr] = yd[k];
                        }
                    }
                }
                // kcrr: number of points in interpolated profile
                //========================  Sort on y   kcrr=number of points in re-ordered profile =========
                kr = kcrr;
                // An exchange sort by distance moves the appended vertices into place. kr now
                // counts the current plus appended vertices, so xr and yr must hold both profiles'
                // vertex counts plus one.
                for (k = 1; k < kr; k++)
                {
                    kc = k + 1;
                    for (int kj = kc; kj <= kr; kj++)
                    {   // bubble sort
                        if (yr[k] > yr[kj])
                        {
                            dx = xr[k];
                            dy = yr[k];
                            xr[k] = xr[kj];
                            yr[k] = yr[kj];
                            xr[kj] = dx;
                            yr[kj] = dy;
                        }
                    }
                }
                // ===================   Profile interpolated    ==============================================
                for (i = 1; i <= kr; i++)
                {
                    XInt = 0.0;
                    for (k = 2; k <= kw; k++)
                    {
                        if (yr[i] >= yd[k - 1] && yr[i] <= yd[k])
                        {
                            dfound = Math.Abs(yd[k] - yd[k - 1]);
                            dd = yr[i] - yd[k - 1];
                            dx = xd[k] - xd[k - 1];
                            if (dfound <= 0.05)
                            {
                                XInt = xd[k];
                            }
                            else
                            {
                                XInt = xd[k - 1] + dd * dx / dfound;
                            }
                            break;
                        }
                    }
                    if (XInt != 0.0)
                    {  // r higher than d 
                        if (xr[i] > XInt)
                        {
                            xr[i] = XInt;
                        }
                    }
                }
                // kOut, xOut and yOut receive the outline of the stretch where the profiles
                // differ, which in_out uses when the offsets are labelled.
                CrossPoly(kw, xd, yd, kr, xr, yr, out kOut, xOut, yOut);
            }
            //  Store profile in px, py 
            kPrev = kr;
            for (i = 1; i <= kr; i++)
            {
                px[i] = xr[i];
                py[i] = yr[i];
            }
            ////=====================   Draw section ========================================
            ixp = ixBase - System.Convert.ToInt32(dz * scaleVert);
            iyp = iyBeg + 20;
            Point[] npoints = new Point[kr];
            k = -1;
            for (kp = 2; kp <= kr; kp++)
            {
                dy = yr[kp] - yr[kp - 1];
                dx = xr[kp] - xr[kp - 1];
                ixr = ixp + System.Convert.ToInt32(dx * scaleVert);
                iyr = iyp + System.Convert.ToInt32(dy * scaleHor);
                k = k + 1;
                npoints[k].X = ixp;
                npoints[k].Y = iyp;
                ixp = ixr;
                iyp = iyr;
                if (kr == kp)
                {
                    k++;
                    npoints[k].X = ixp;
                    npoints[k].Y = iyp;
                }
            }
            g1.DrawLines(new Pen(Color.Black, 3), npoints);
            // Drop points closer than the label height 
            dfound = (kh + kh / 2) / scaleHor;
            kp = 1;
            xr[kp] = xr[1];
            yr[kp] = yr[1];
            for (kc = 2; kc <= kr; kc++)
            {
                dist = Math.Abs(yr[kc] - yr[kp]);
                if (dist >= dfound)
                {
                    kp++;
                    xr[kp] = xr[kc];
                    yr[kp] = yr[kc];
                }
            }
            xr[kp] = xr[kr];
            yr[kp] = yr[kr];
            kr = kp;
            //Profile lines
            ixp = ixBase - System.Convert.ToInt32(dz * scaleVert);
            iyp = iyBeg + 20;
            // Label rows use the thinned vertices. The first profile gets a leader to ixRight,
            // each vertex height, and the segment distance dy beside it; the last profile gets its
            // heights at the left of the frame. A single profile gets both sides.
            for (kc = 2; kc <= kr; kc++)
            {
                dy = yr[kc] - yr[kc - 1];
                dx = xr[kc] - xr[kc - 1];
                ixr = ixp + System.Convert.ToInt32(dx * scaleVert);
                iyr = iyp + System.Convert.ToInt32(dy * scaleHor);
                if (kTrace == 1)
                {
                    g1.DrawLine(new Pen(Color.Black, 1), ixp + 10, iyp, ixRight, iyp);
                    sp = string.Format("{0:F2}", xr[kc - 1]);
                    g1.DrawString(sp, fCrossBacu, Brushes.Black, ixRight + 5, iyp - kh / 2 - 1);
                    if (kc == kr)
                    {
                        g1.DrawLine(new Pen(Color.Black, 1), ixr + 10, iyr, ixRight, iyr);
                        sp = string.Format("{0:F2}", xr[kc]);
                        g1.DrawString(sp, fCrossBacu, Brushes.Black, ixRight + 5, iyr - kh / 2 - 1);
                    }
                    ixLabel = ixRight - 3 * kleft / 4;
                    iyLabel = (iyp + iyr) / 2 - kh / 2 - 2;
                    sp = string.Format("{0:F2}", dy);
                    g1.DrawString(sp, fCrossBacu, Brushes.Black, ixLabel, iyLabel);
                }
                if (kTrace == kProf)
                {
                    g1.DrawLine(new Pen(Color.Black, 1), ixBeg + 60 + kleft, iyp, ixp - 10, iyp);
                    sp = string.Format("{0:F2}", xr[kc - 1]);
                    g1.DrawString(sp, fCrossBacu, Brushes.Black, ixBeg + 55, iyp - kh / 2 - 1);
                    if (kc == kr)
                    {
                        g1.DrawLine(new Pen(Color.Black, 1), ixBeg + 60 + kleft, iyr, ixr - 10, iyr);
                        sp = string.Format("{0:F2}", xr[kc]);
                        g1.DrawString(sp, fCrossBacu, Brushes.Black, ixBeg + 55, iyr - kh / 2 - 1);
                    }
                }
                ixp = ixr;
                iyp = iyr;
            } // end profile lines
              // draw offsets between the two profiles
            if (kTrace > 1)
            {
                // Offset rows are spaced 2 kh pixels down the page, so dStep = 16 / scaleHor
                // metres, or 0.8 m at 20 px/m. kd rows cover the thinned current profile up to its
                // final distance yr[kr], rounded by Convert.ToInt32.
                dStep = 2 * kh / scaleHor;
                ixp = ixBase - System.Convert.ToInt32(dz * scaleVert);
                iyp = iyBeg + 20;
                dist = 0.0;
                kd = Convert.ToInt32(yr[kr] / dStep);
                for (k = 1; k <= kd; k++)
                {
                    dist = dist + dStep;
                    iyp = iyp + 2 * kh;
                    // At each row the previous height (XInt) and the current height (XInt1) are
                    // interpolated; both must be found, with 0.0 again meaning not found.
                    XInt = 0.0;
                    for (kc = 2; kc <= kw; kc++)
                    {
                        if (dist > yd[kc - 1] && dist <= yd[kc])
                        {
                            dfound = Math.Abs(yd[kc] - yd[kc - 1]);
                            dd = dist - yd[kc - 1];
                            dx = xd[kc] - xd[kc - 1];
                            if (dfound <= 0.05)
                            {
                                XInt = xd[kc];
                            }
                            else
                            {
                                XInt = xd[kc - 1] + dd * dx / dfound;
                            }
                            break;
                        }
                    }
                    if (XInt != 0)
                    {
                        XInt1 = 0.0;
                        for (kc = 2; kc <= kr; kc++)
                        {
                            if (dist > yr[kc - 1] && dist <= yr[kc])
                            {
                                dfound = Math.Abs(yr[kc] - yr[kc - 1]);
                                dd = dist - yr[kc - 1];
                                dx = xr[kc] - xr[kc - 1];
                                if (dfound <= 0.05)
                                {
                                    XInt1 = xr[kc];
                                }
                                else
                                {
                                    XInt1 = xr[kc - 1] + dd * dx / dfound;
                                }
                                break;
                            }
                        }
                        if (XInt1 != 0)
                        {
                            // The midpoint height and the row distance form the test point. A
                            // nonzero in_out result is taken as inside the CrossPoly outline, so
                            // rows where the profiles coincide get no label.
                            dy = 0.5 * (XInt + XInt1);
                            // check whether the point lies inside the boundary
                            kIn = in_out(kOut, ref xOut, ref yOut, dy, dist);
                            if (kIn != 0)
                            { // point inside 
                                // dd is the height change between the two surveys, ticked on the
                                // previous profile's line at this row. It is labelled only when
                                // its width in pixels exceeds kleft: at scaleVert 50, 0.8 m gives
                                // 40 px and is drawn, while 0.5 m gives 25 px and is not.
                                dd = Math.Abs(XInt - XInt1);
                                iyr = System.Convert.ToInt32(dd * scaleVert);
                                dx = XInt - xd[1];
                                ixr = ixp + System.Convert.ToInt32(dx * scaleVert);
                                if (iyr > kleft)
                                {
                                    g1.DrawLine(new Pen(Color.Black, 1), ixr, iyp, ixr - 5, iyp);
                                    sp = string.Format("{0:F2}", dd);
                                    g1.DrawString(sp, fCrossBacu, Brushes.Black, ixr - kleft, iyp - kh / 2 - 2);
                                }
                            }
                        }
                    }
                }  // end for offsets
            }
        }
    } // Cross_PrevPrint

    /// <summary>
    /// Finds where the current profile r (kr vertices) departs from the previous profile d (kd
    /// vertices) and writes the outline of that stretch to xOut and yOut from index 0, with kOut as
    /// its last index. Both profiles are 1-based height/distance pairs sorted by distance. A vertex
    /// departs when its height differs by at least 0.1 from the other profile interpolated at its
    /// distance.
    /// </summary>
    public static void CrossPoly(int kd, double[] xd, double[] yd, int kr, double[] xr, double[] yr,
    out int kOut, double[] xOut, double[] yOut)

    {
        int rFirst, rLast, dFirst, dLast, kc, j;
        double height, dx, dy, dl;
        kOut = -1;
        // First vertex of the current profile departing from the previous one
        rFirst = 0;
        for (kc = 1; kc <= kr; kc++)
        {
            height = 0.0;
            for (j = 2; j <= kd; j++)
            {
                if (yr[kc] > yd[j - 1] && yr[kc] <= yd[j])
                {
                    dx = xd[j] - xd[j - 1];
                    dy = yd[j] - yd[j - 1];
                    dl = yr[kc] - yd[j - 1];
                    if (dy <= 0.05)
                    {
                        height = xd[j];
                    }
                    else
                    {
                        height = xd[j - 1] + dx * dl / dy;
                    }
                    break;
                }
            }
            // A vertex outside the other profile's distance range keeps height 0.0 and never
            // counts as departing.
            if (height != 0.0 && Math.Abs(xr[kc] - height) >= 0.1)
            {
                rFirst = kc > 1 ? kc - 1 : kc;
                break;
            }
        }
        // First vertex of the previous profile departing from the current one
        dFirst = 0;
        // dFirst applies the same rule from the previous profile's side, interpolating heights on
        // r.
        for (kc = 1; kc <= kd; kc++)
        {
            height = 0.0;
            for (j = 2; j <= kr; j++)
            {
                if (yd[kc] > yr[j - 1] && yd[kc] <= yr[j])
                {
                    dx = xr[j] - xr[j - 1];
                    dy = yr[j] - yr[j - 1];
                    dl = yd[kc] - yr[j - 1];
                    if (dy <= 0.05)
                    {
                        height = xr[j];
                    }
                    else
                    {
                        height = xr[j - 1] + dx * dl / dy;
                    }
                    break;
                }
            }
            if (height != 0.0 && Math.Abs(xd[kc] - height) >= 0.1)
            {
                dFirst = kc > 1 ? kc - 1 : kc;
                break;
            }
        }
        // Last vertex of the current profile departing from the previous one
        rLast = 0;
        // rLast and dLast scan from the end and then step one vertex forward, so the outline also
        // closes on a matching vertex.
        for (kc = kr; kc >= 1; kc--)
        {
            height = 0.0;
            for (j = 2; j <= kd; j++)
            {
                if (yr[kc] > yd[j - 1] && yr[kc] <= yd[j])
                {
                    dx = xd[j] - xd[j - 1];
                    dy = yd[j] - yd[j - 1];
                    dl = yr[kc] - yd[j - 1];
                    if (dy <= 0.05)
                    {
                        height = xd[j];
                    }
                    else
                    {
                        height = xd[j - 1] + dx * dl / dy;
                    }
                    break;
                }
            }
            if (height != 0.0 && Math.Abs(xr[kc] - height) >= 0.1)
            {
                rLast = kc < kr ? kc + 1 : kc;
                break;
            }
        }
        // Last vertex of the previous profile departing from the current one
        dLast = 0;
        for (kc = kd; kc >= 1; kc--)
        {
            height = 0.0;
            for (j = 2; j <= kr; j++)
            {
                if (yd[kc] > yr[j - 1] && yd[kc] <= yr[j])
                {
                    dx = xr[j] - xr[j - 1];
                    dy = yr[j] - yr[j - 1];
                    dl = yd[kc] - yr[j - 1];
                    if (dy <= 0.05)
                    {
                        height = xr[j];
                    }
                    else
                    {
                        height = xr[j - 1] + dx * dl / dy;
                    }
                    break;
                }
            }
            if (height != 0.0 && Math.Abs(xd[kc] - height) >= 0.1)
            {
                dLast = kc < kd ? kc + 1 : kc;
                break;
            }
        }
        // Polygon: previous profile forward, current profile backward
        for (kc = dFirst; kc <= dLast; kc++)
        {
            kOut++;
            xOut[kOut] = xd[kc];
            yOut[kOut] = yd[kc];
        }
        for (kc = rLast; kc >= rFirst; kc--)
        {
            kOut++;
            xOut[kOut] = xr[kc];
            yOut[kOut] = yr[kc];
        }
    } // CrossPoly

    /// <summary>
    /// Sums the outline areas over each pair of successive profiles, which are merged, clipped and
    /// passed to CrossPoly as in Cross_PrevPrint but with no drawing or thinning. AreaCross is the
    /// total of the PolyArea results. kOut, xOut and yOut keep the outline of the last pair passed
    /// to CrossPoly. With a single profile nothing is compared and AreaCross stays 0.
    /// </summary>
    public static void CrossArea(int nCross, int kProf, int[] kp1, int[] kp2, double[] xp, double[] yp, double[] zp,
    double[] xr, double[] yr, double[] xd, double[] yd, double[] px, double[] py, out int kOut, double[] xOut, double[] yOut,
    out double AreaCross)
  
    {
        int kCross, kw, ip, in1, in2, k;
        double dist, addmax, dlength, dx, dy;
        double XInt, dxx;
        kCross = 0;
        kOut = 0;
        AreaCross = 0.0;    // output
        for (ip = 1; ip <= kProf; ip++)
        {
            kw = 0;
            // kCross still holds the size of the stored previous profile, so it becomes kw before
            // being reset for the current profile.
            if (ip > 1)
            {
                kw = kCross;
                for (int j = 1; j <= kCross; j++)
                { // update of unchanged profile
                    xd[j] = px[j];
                    yd[j] = py[j];
                }
            }
            in1 = kp1[ip];
            in2 = kp2[ip];
            kCross = 0;
            // Raw current profile: xr is the height and yr the horizontal distance from the point
            // at kp1[ip].
            for (k = in1; k <= in2; k++)
            {
                dx = xp[k] - xp[in1];
                dy = yp[k] - yp[in1];
                dist = Math.Sqrt(dx * dx + dy * dy);    //dist to next point 
                kCross++;
                xr[kCross] = zp[k];
                yr[kCross] = dist;
            }
            // if ip=1 -> xr contains updated profile 
            if (ip > 1)
            {
                // Previous vertices below the current profile are appended, so kCross can grow to
                // the current count plus kw; xr and yr must hold that many plus one.
                int kcr = kCross;  // kcr updated 
                for (int i = 1; i <= kw; i++)
                {//  greater  previous profile 
                    XInt = 0.0;
                    for (int j = 2; j <= kCross; j++)
                    {  // search out height on profile 
                        if (yd[i] >= yr[j - 1] && yd[i] <= yr[j])
                        {
                            addmax = Math.Abs(yr[j] - yr[j - 1]);
                            dlength = yd[i] - yr[j - 1];
                            dx = xr[j] - xr[j - 1];
                            if (addmax <= 0.05)
                            {
                                XInt = xr[j];
                            }
                            else
                            {
                                XInt = xr[j - 1] + dlength * dx / addmax;
                            }
                            break;
                        }
                    }
                    if (XInt != 0.0)
                    {  // r profile to the right or previous profile 
                        if (XInt > xd[i])
                        {
                            kcr = kcr + 1;
                            xr[kcr] = xd[i];
                            yr[kcr] = yd[i];
                        }
                    }
                }
                kCross = kcr; // kcr updated number of points in interpolated profile
                              // Sort profile ; kCross=number of points in re-ordered profile
                for (int i = 1; i < kCross; i++)
                {
                    kcr = i + 1;
                    for (int j = kcr; j <= kCross; j++)
                    {
                        if (yr[i] > yr[j])
                        {
                            dx = xr[i];
                            dy = yr[i];
                            xr[i] = xr[j];
                            yr[i] = yr[j];
                            xr[j] = dx;
                            yr[j] = dy;
                        }
                    }
                }
                // Interpolate profile
                for (int i = 1; i <= kCross; i++)
                {
                    XInt = 0.0;
                    for (int j = 2; j <= kw; j++)
                    {
                        if (yr[i] >= yd[j - 1] && yr[i] <= yd[j])
                        {
                            addmax = Math.Abs(yd[j] - yd[j - 1]);
                            dlength = yr[i] - yd[j - 1];
                            dx = xd[j] - xd[j - 1];
                            if (addmax <= 0.05)
                            {
                                XInt = xd[j];
                            }
                            else
                            {
                                XInt = xd[j - 1] + dlength * dx / addmax;
                            }
                            break;
                        }
                    }
                    if (XInt != 0.0)
                    {  // r higher than d 
                        if (xr[i] > XInt)
                        {
                            xr[i] = XInt;
                        }
                    }
                }
                CrossPoly(kw, xd, yd, kCross, xr, yr, out kOut, xOut, yOut);
                // Check conection points
                if (kOut >= 2)
                {
                    PolyArea(kOut, xOut, yOut, out dxx);
                    AreaCross = AreaCross + dxx;
                }
            }
            //  Store previous cross profile 
            kw = kCross;
            for (int i = 1; i <= kw; i++)
            {
                px[i] = xr[i];
                py[i] = yr[i];
            }
        }
        return;
    }  // CrossArea()
}
}
