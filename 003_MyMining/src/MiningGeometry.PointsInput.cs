/*
 * Static routines for a mining-geometry model that work on parallel coordinate arrays passed in by
 * the caller. PointsInput reads a text file of survey points into point arrays, merges
 * near-duplicates and computes extents. KeepPntHeig writes those arrays, and the subset with
 * non-zero height, to binary files. AddTriangle snaps a few picked positions onto existing
 * vertices or input points and appends them to a vertex list as a closed ring. LineInBord,
 * DistanceMining and VertexPlus work on polylines given as index ranges k1[i]..k2[i]; the median
 * spacing DistanceMining returns is the kind of value VertexPlus passes on to AddVertex.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
    partial class MiningGeometry
    {
        /// <summary>
        /// Appends a closed ring of up to eight new vertices to the vertex arrays nt/xt/yt/zt,
        /// which are indexed from 1 with kt as their count. Each position in xNew/yNew is snapped
        /// either to the nearest existing vertex, keeping its number, or to the nearest input point
        /// in xp/yp/zp, which then gets a fresh number above every existing one. kt grows by the
        /// kept count plus one, because the first vertex is repeated to close the ring.
        /// </summary>
        public static void AddTriangle(ref int kNew, ref double[] xNew, ref double[] yNew,
            int kp, double[] xp, double[] yp, double[] zp,
            ref int kt, ref int[] nt, ref double[] xt, ref double[] yt, ref double[] zt)
        {

            int k1, k2, kk, kh;
            double dx, dy, d1, d2, dmin;

            // Local working buffers are used from index 1 up, so slot 0 is never read, and the
            // closing repeat of the first vertex also needs a slot.
            int[] ndl = new int[9];
            double[] xdl = new double[9];
            double[] ydl = new double[9];
            double[] zh = new double[9];

            // nt1 starts high and is passed by reference to each helper for the arrays that
            // follow; kNew must not exceed the value they leave, or the method shows a message and
            // stops.
            int nt1 = 999999;

            doubleArray(xNew, ref nt1);
            doubleArray(yNew, ref nt1);
            if (kNew > nt1)
            {
                MessageBox.Show("Index array AddTriangle");
                return;
            }

            // The same bound check, repeated for the input point set and its count kp.
            nt1 = 999999;
            doubleArray(xp, ref nt1);
            doubleArray(yp, ref nt1);
            doubleArray(zp, ref nt1);
            if (kp > nt1)
            {
                MessageBox.Show("Index array AddTriangle");
                return;
            }

            // The same bound check, repeated for the vertex arrays and their count kt.
            nt1 = 999999;
            intArray(nt, ref nt1);
            doubleArray(xt, ref nt1);
            doubleArray(yt, ref nt1);
            doubleArray(zt, ref nt1);
            if (kt > nt1)
            {
                MessageBox.Show("Index array AddTriangle");
                return;
            }

            kh = 0;
            // With fewer than four vertex entries the method returns silently and nothing is
            // added.
            if (kt < 4)
            {
                return;
            }
            // kh becomes the largest vertex number in use, so the numbers handed out later cannot
            // collide with existing ones.
            for (int i = 1; i <= kt; i++)
            {
                if (nt[i] > kh)
                    kh = nt[i];
            }
            k1 = 0;

            // ndl = 0 marks a position that has no vertex number yet; it stays 0 unless the
            // position is snapped to an existing vertex.
            for (int i = 1; i <= kNew; i++)
            {
                k1++;
                ndl[k1] = 0;
                xdl[k1] = xNew[i];
                ydl[k1] = yNew[i];
                zh[k1] = 0.0;
            }

            // For each new position, two nearest-neighbour searches run in plan (x, y only): one
            // over the input points, giving dmin and k2, and one over the existing vertices,
            // giving d2 and kk.
            for (int i = 1; i <= k1; i++)
            {
                // If kp is 0 this loop finds nothing, dmin stays at 999999 and k2 stays 0.
                dmin = 999999.0;
                k2 = 0;
                for (int j = 1; j <= kp; j++)
                {
                    dx = xdl[i] - xp[j];
                    dy = ydl[i] - yp[j];
                    d1 = Math.Sqrt(dx * dx + dy * dy);
                    if (dmin > d1)
                    {
                        dmin = d1;
                        k2 = j;
                    }
                }
                kk = 0;
                d2 = 9999999.0;
                for (int j = 1; j <= kt; j++)
                {
                    dx = xdl[i] - xt[j];
                    dy = ydl[i] - yt[j];
                    d1 = Math.Sqrt(dx * dx + dy * dy);
                    if (d1 < d2)
                    {
                        d2 = d1;
                        kk = j;
                    }
                }
                // A tie goes to the existing vertex: its number, coordinates and height are
                // copied, so the new ring shares that vertex.
                if (d2 <= dmin)
                {
                    ndl[i] = nt[kk];
                    xdl[i] = xt[kk];
                    ydl[i] = yt[kk];
                    zh[i] = zt[kk];
                }

                // Only a strictly closer input point wins; the position then takes that point's
                // coordinates and height but keeps ndl = 0.
                if (dmin < d2)
                {
                    xdl[i] = xp[k2];
                    ydl[i] = yp[k2];
                    zh[i] = zp[k2];
                }
            }

            // Remove  Points
            for (int i = 1; i < k1; i++)
            {
                // A position at exactly (0, 0) counts as removed. Any later position within 0.003
                // of a kept earlier one is zeroed, so two picks that snapped to the same vertex
                // leave one entry.
                if (xdl[i] != 0.0 || ydl[i] != 0.0)
                {
                    k2 = i + 1;
                    for (int j = k2; j <= k1; j++)
                    {
                        if (xdl[j] != 0.0 || ydl[j] != 0.0)
                        {
                            dx = xdl[i] - xdl[j];
                            dy = ydl[i] - ydl[j];
                            d1 = Math.Sqrt(dx * dx + dy * dy);
                            if (d1 < 0.003)
                            {
                                xdl[j] = 0.0;
                                ydl[j] = 0.0;
                            }
                        }
                    }
                }
            }

            // Compression 
            k2 = 0;
            // Kept positions are moved forward in order. Those still numbered 0 get kh + 1, kh + 2
            // and so on; for example, with a largest existing number of 12, two snapped input
            // points become 13 and 14.
            for (int i = 1; i <= k1; i++)
            {
                if (xdl[i] != 0.0 || ydl[i] != 0.0)
                {
                    if (ndl[i] == 0)
                    {
                        kh = kh + 1;
                        ndl[i] = kh;
                    }
                    k2++;
                    ndl[k2] = ndl[i];
                    xdl[k2] = xdl[i];
                    ydl[k2] = ydl[i];
                    zh[k2] = zh[i];
                }
            }

            k1 = k2;

            // Fewer than three distinct positions cannot form a ring, so nothing is appended and
            // kt is left unchanged.
            if (k1 < 3)
            {
                MessageBox.Show("Points were selected < 3", "AddTriangle");
                return;
            }

            // Repeating the first vertex closes the ring: three kept vertices are stored as four
            // entries, with the last equal to the first.
            k1 = k1 + 1;
            ndl[k1] = ndl[1];
            xdl[k1] = xdl[1];
            ydl[k1] = ydl[1];
            zh[k1] = zh[1];

            // Appends the ring after the current last entry. The caller's arrays must have room
            // for kt plus the ring length, because this loop performs no bound check.
            for (int i = 1; i <= k1; i++)
            {
                kt = kt + 1;
                nt[kt] = ndl[i];
                xt[kt] = xdl[i];
                yt[kt] = ydl[i];
                zt[kt] = zh[i];
            }
        }


        /// <summary>
        /// Lets the user pick a text file and reads one point per line into 0-based arrays.
        /// kPntPlus and kPntInput both return the last used index, not a count, and the same holds
        /// for kHeight over the points with non-zero z. iCond is 0 on success, -1 after bad lines
        /// or an overflow, and -99 when the dialog is cancelled. Points closer than 0.1 in plan are
        /// merged, keeping the first one read.
        /// </summary>
        public static void PointsInput(out int kPntPlus, out int kPntInput, string[] namePnt,
            double[] xPnt, double[] yPnt, double[] zPnt,
            int[] nCode1, int[] nCode2, out int kHeight,
            string[] nameHeig, double[] xHeig, double[] yHeig, double[] zHeig,
            out double xmin, out double ymin, out double xmax,
            out double ymax, out double zmin, out double zmax, out int iCond)

        {
            string[] dataString;
            char[] delimiter = new char[] { ' ', ',', '\t' };

            string s = "";
            iCond = 0;
            // -1 is the "no entries" value for these last-index counts; they keep it when the
            // dialog is cancelled or the method returns early.
            kPntPlus = -1;
            kPntInput = -1;
            kHeight = -1;
            // The extents start from opposite sentinels so that the first point overrides both the
            // minimum and the maximum.
            xmin = 9999999.0;
            ymin = 9999999.0;
            zmin = 9999999.0;
            xmax = -9999999.0;
            ymax = -9999999.0;
            zmax = -9999999.0;
            int n, k2, kk, lm, i3;
            string nm, st1;
            double xl, yl, zl;
            // ndm is narrowed by reference through the helpers for every output array, and stores
            // are later checked against it.
            int ndm = 999999;
            doubleArray(xPnt, ref ndm);
            doubleArray(yPnt, ref ndm);
            doubleArray(zPnt, ref ndm);
            doubleArray(xHeig, ref ndm);
            doubleArray(yHeig, ref ndm);
            doubleArray(zHeig, ref ndm);
            intArray(nCode1, ref ndm);
            intArray(nCode2, ref ndm);
            stringArray(namePnt, ref ndm);
            stringArray(nameHeig, ref ndm);

            // Collects the numbers of rejected lines (1-based, counted over all lines read) for
            // the warning shown after reading.
            string s1 = "Lines Number with error: ";

            System.Windows.Forms.OpenFileDialog fileDialog1 = new System.Windows.Forms.OpenFileDialog();

            fileDialog1.Title = "Input Points File";
            fileDialog1.Filter = "All files (*.*)|*.*";
            string fileName = "";
            {
                fileDialog1.FileName = fileName;
                fileDialog1.FilterIndex = 2;
                fileDialog1.RestoreDirectory = true;
            }

            DialogResult result = fileDialog1.ShowDialog();

            if (result == DialogResult.OK)
            {
                Stream fstr;
                if ((fstr = fileDialog1.OpenFile()) != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // The using block covers only the read loop, so the reader, and with it the
                    // opened stream, is disposed when the loop ends or the method returns from
                    // inside it.
                    StreamReader sr = new StreamReader(fstr);

                    n = kk = 0;
                    // k2 is the index of the last stored point; it starts at -1 so that the first
                    // stored point lands at index 0.
                    k2 = -1;
                    kHeight = -1;
                    nm = " ";
                    lm = 0;
                    yl = zl = xl = 0.0;
                    int na = 0;
                    int ndt = 50;
                    using (sr)
                    while ((s = sr.ReadLine()) != null)
                    {
                        i3 = 0;
                        int nct = 0;
                        n++;
                        // Splits the line on space, comma or tab. The tokens are read from
                        // dataString[1] up, and na is compared below as the token count.
                        ShareString(s, ndt, delimiter, out na, out dataString);
                        // Every rejected line follows this same pattern: count it in lm, append
                        // its number to s1, and skip the line. On the eleventh rejection, reading
                        // stops.
                        if (na < 2)
                        {
                            lm++;
                            st1 = System.Convert.ToString(n);
                            s1 += st1;
                            s1 += ",";
                            // The break ends reading, but the lm > 0 check after the loop still
                            // runs, shows the list and sets iCond to -1.
                            if (lm > 10)
                            {
                                iCond = -99;
                                break;
                            }
                            continue;
                        }
                        yl = zl = xl = 0.0;
                        i3 = nct = 0;
                        kk = 0;
                        // The layout is chosen by whether the first token contains a '.'. If it
                        // does, the line has no name and starts with x (kk = 99). Otherwise the
                        // first token is the point name and x follows it.
                        if (dataString[1].IndexOf('.') > -1)
                        {
                            kk = 99;
                            try
                            {
                                xl = System.Convert.ToDouble(dataString[1]);
                            }
                            catch (FormatException)
                            {
                                lm++;
                                st1 = System.Convert.ToString(n);
                                s1 += st1;
                                s1 += ",";
                                if (lm > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            nm = dataString[1];
                        }

                        // Named layout: name x y [z or code1] [code1] [code2]. For example, "P7
                        // 100.5 200.25 12.0 3" gives z = 12.0 and code1 = 3.
                        if (kk == 0)
                        {
                            // x and y must be written with a '.'. A token such as "100" rejects
                            // the line even though it would parse as a number.
                            if (dataString[2].IndexOf('.') > -1)
                            {
                                try
                                {
                                    xl = System.Convert.ToDouble(dataString[2]);
                                }
                                catch (FormatException)
                                {
                                    lm++;
                                    st1 = System.Convert.ToString(n);
                                    s1 += st1;
                                    s1 += ",";
                                    if (lm > 10)
                                    {
                                        iCond = -99;
                                        break;
                                    }
                                    continue;
                                }
                            }
                            else
                            {
                                lm++;
                                st1 = System.Convert.ToString(n);
                                s1 += st1;
                                s1 += ",";
                                if (lm > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }

                            if (dataString[3].IndexOf('.') > -1)
                            {
                                try
                                {
                                    yl = System.Convert.ToDouble(dataString[3]);
                                }
                                catch (FormatException)
                                {
                                    lm++;
                                    st1 = System.Convert.ToString(n);
                                    s1 += st1;
                                    s1 += ",";
                                    if (lm > 10)
                                    {
                                        iCond = -99;
                                        break;
                                    }
                                    continue;
                                }
                            }
                            else
                            {
                                lm++;
                                st1 = System.Convert.ToString(n);
                                s1 += st1;
                                s1 += ",";
                                if (lm > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }

                            // A fourth token with a '.' is read as the height z. Without a '.' it
                            // is read as code1, and a bad integer there silently gives 0, because
                            // this catch takes any exception.
                            if (na > 3)
                            {
                                if (dataString[4].IndexOf('.') > -1)
                                {
                                    try
                                    {
                                        zl = System.Convert.ToDouble(dataString[4]);
                                    }
                                    catch (FormatException)
                                    {
                                        lm++;
                                        st1 = System.Convert.ToString(n);
                                        s1 += st1;
                                        s1 += ",";
                                        if (lm > 10)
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
                                        nct = System.Convert.ToInt32(dataString[4]);
                                    }
                                    catch
                                    {
                                        nct = 0;
                                    }
                                }
                            }
                            // A fifth token must be an integer. It replaces any code read from the
                            // fourth token, and a bad integer gives 0 here instead of rejecting
                            // the line.
                            if (na > 4)
                            {
                                if (dataString[5].IndexOf('.') > -1)
                                {
                                    lm++;
                                    st1 = System.Convert.ToString(n);
                                    s1 += st1;
                                    s1 += ",";
                                    if (lm > 10)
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
                                        nct = System.Convert.ToInt32(dataString[5]);
                                    }
                                    catch (FormatException)
                                    {
                                        nct = 0;
                                    }
                                }
                            }
                            // With six tokens, code1 is taken from the fifth token again and code2
                            // (i3) from the sixth. Either one falls back to 0 if it is not an
                            // integer.
                            if (na > 5)
                            {
                                if (dataString[6].IndexOf('.') > -1)
                                {
                                    lm++;
                                    st1 = System.Convert.ToString(n);
                                    s1 += st1;
                                    s1 += ",";
                                    if (lm > 10)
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
                                        nct = System.Convert.ToInt32(dataString[5]);
                                    }
                                    catch (FormatException)
                                    {
                                        nct = 0;
                                    }
                                    try
                                    {
                                        i3 = System.Convert.ToInt32(dataString[6]);
                                    }
                                    catch (FormatException)
                                    {
                                        i3 = 0;
                                    }
                                }
                            }

                        }

                        if (kk > 0)
                        {
                            nm = System.Convert.ToString(n);
                            if (dataString[1].IndexOf('.') > -1)
                            {
                                xl = System.Convert.ToDouble(dataString[1]);
                            }
                            else
                            {
                                lm++;
                                st1 = System.Convert.ToString(n);
                                s1 += st1;
                                s1 += ",";
                                if (lm > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                            // y must contain a '.' and parse as a double, otherwise the line is
                            // rejected.
                            if (dataString[2].IndexOf('.') == -1 || !double.TryParse(dataString[2], out yl))
                            {
                                lm++;
                                st1 = System.Convert.ToString(n);
                                s1 += st1;
                                s1 += ",";
                                if (lm > 10)
                                {
                                    iCond = -99;
                                    break;
                                }
                                continue;
                            }
                            // A third token that fails the '.'/double test is taken as code1
                            // instead, and z stays 0; if it is not an integer either, the line is
                            // rejected.
                            if (na > 2)
                            {
                                if (dataString[3].IndexOf('.') == -1 || !double.TryParse(dataString[3], out zl))
                                {
                                    try
                                    {
                                        nct = System.Convert.ToInt32(dataString[3]);
                                    }
                                    catch (FormatException)
                                    {
                                        lm++;
                                        st1 = System.Convert.ToString(n);
                                        s1 += st1;
                                        s1 += ",";
                                        if (lm > 10)
                                        {
                                            iCond = -99;
                                            break;
                                        }
                                        continue;
                                    }
                                }
                            }
                            // A fourth token must be an integer without a '.'. It becomes code1
                            // and overrides a code taken from the third token.
                            if (na > 3)
                            {
                                if (dataString[4].IndexOf('.') > -1)
                                {
                                    lm++;
                                    st1 = System.Convert.ToString(n);
                                    s1 += st1;
                                    s1 += ",";
                                    if (lm > 10)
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
                                        nct = System.Convert.ToInt32(dataString[4]);
                                    }
                                    catch (FormatException)
                                    {
                                        lm++;
                                        st1 = System.Convert.ToString(n);
                                        s1 += st1;
                                        s1 += ",";
                                        if (lm > 10)
                                        {
                                            iCond = -99;
                                            break;
                                        }
                                        continue;
                                    }
                                }
                            }
                            if (na > 4)
                            {
                                if (dataString[5].IndexOf('.') > -1)
                                {
                                    lm++;
                                    st1 = System.Convert.ToString(n);
                                    s1 += st1;
                                    s1 += ",";
                                    if (lm > 10)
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
                                        // With five tokens, the fourth token is read as code1 and
                                        // the fifth as code2; a bad integer in either rejects the
                                        // line.
                                        nct = System.Convert.ToInt32(dataString[4]);
                                        i3 = System.Convert.ToInt32(dataString[5]);
                                    }
                                    catch (FormatException)
                                    {
                                        lm++;
                                        st1 = System.Convert.ToString(n);
                                        s1 += st1;
                                        s1 += ",";
                                        if (lm > 10)
                                        {
                                            iCond = -99;
                                            break;
                                        }
                                        continue;
                                    }
                                }
                            }

                        }

                        // Storing past ndm stops the whole input with iCond = -1 and no message;
                        // the points stored so far stay in the arrays, but the counts remain -1.
                        k2++;
                        if (k2 > ndm)
                        {
                            iCond = -1;
                            return;
                        }

                        namePnt[k2] = nm;
                        xPnt[k2] = xl;
                        yPnt[k2] = yl;
                        zPnt[k2] = zl;
                        nCode1[k2] = nct;
                        nCode2[k2] = i3;
                    }
                    // Any rejected line discards the whole result: the warning lists the line
                    // numbers and the method returns with iCond = -1 before merging or extents are
                    // computed.
                    if (lm > 0)
                    {
                        {
                            System.Windows.Forms.MessageBox.Show(s1, "Points File Input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            iCond = -1;
                            return;
                        }
                    }
                    kk = 0;
                    double r2, rdx, rdy;
                    r2 = rdy = rdx = 0.0;

                    // (0, 0) serves as the "removed" mark. Each surviving point zeroes any later
                    // point within 0.1 in plan; for example, (10.00, 5.00) and (10.05, 5.00) are
                    // 0.05 apart, so the second is dropped.
                    for (int i = 0; i < k2; i++)
                    {
                        if (xPnt[i] != 0.0 || yPnt[i] != 0.0)
                        {
                            n = i + 1;
                            kk = n;
                            for (int j = kk; j <= k2; j++)
                            {
                                if (xPnt[j] != 0.0 || yPnt[j] != 0.0)
                                {
                                    rdx = xPnt[j] - xPnt[i];
                                    rdy = yPnt[j] - yPnt[i];
                                    r2 = Math.Sqrt(rdx * rdx + rdy * rdy);
                                    if (r2 < 0.1)
                                    {
                                        xPnt[j] = 0.0;
                                        yPnt[j] = 0.0;
                                    }
                                }
                            }
                        }
                    }
                    // Kept points are moved to the front, and names, heights and both codes move
                    // with their coordinates. A point read at exactly (0, 0) is dropped here as
                    // well.
                    kk = -1;
                    for (int i = 0; i <= k2; i++)
                    {
                        if (xPnt[i] != 0.0 || yPnt[i] != 0.0)
                        {
                            kk++;
                            namePnt[kk] = namePnt[i];
                            xPnt[kk] = xPnt[i];
                            yPnt[kk] = yPnt[i];
                            zPnt[kk] = zPnt[i];
                            nCode1[kk] = nCode1[i];
                            nCode2[kk] = nCode2[i];
                        }
                    }

                    // k2 is now the last kept index, or -1 if nothing survived.
                    k2 = kk;
                    n = 0;
                    // n counts points with non-zero z; z = 0 is treated as "no height" in the
                    // extents and in the height list.
                    for (int i = 0; i <= k2; i++)
                    {
                        if (zPnt[i] != 0.0)
                            n++;
                    }
                    // x and y extents cover every kept point, while z extents cover only points
                    // with a height. With no kept points, all six stay at their sentinels.
                    for (int i = 0; i <= k2; i++)
                    {
                        if (xPnt[i] < xmin) xmin = xPnt[i];
                        if (yPnt[i] < ymin) ymin = yPnt[i];
                        if (n > 0)
                        {
                            if (zPnt[i] != 0.0)
                            {
                                if (zPnt[i] < zmin)
                                    zmin = zPnt[i];
                            }
                        }
                        if (xPnt[i] > xmax) xmax = xPnt[i];
                        if (yPnt[i] > ymax) ymax = yPnt[i];
                        if (n > 0)
                        {
                            if (zPnt[i] != 0.0)
                            {
                                if (zPnt[i] > zmax)
                                    zmax = zPnt[i];
                            }
                        }
                    }
                    // When no point has a height, the z range is reported as 0..0 rather than the
                    // sentinels.
                    if (n == 0)
                    {
                        zmin = 0.0;
                        zmax = 0.0;
                    }

                    // The input count and the "plus" count start equal. The routines that follow
                    // are given both, so the total can later grow past the number of points read.
                    kPntPlus = k2;
                    kPntInput = k2;
                    kHeight = -1;

                    // The height arrays receive, in order, the points whose z is non-zero. kHeight
                    // ends as the last index, or -1 if there are none.
                    for (int i = 0; i <= k2; i++)
                    {
                        if (zPnt[i] != 0.0)
                        {
                            kHeight++;
                            if (kHeight > ndm)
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
            }
            else
            {
                // A cancelled dialog leaves every output at its initial value and iCond at -99.
                iCond = -99;
            }
        }
        /// <summary>
        /// Recomputes the extents from points 0..kPntPlus and writes the points to fCurPnt with
        /// BinaryWriter. It then rebuilds the height arrays from the points with non-zero z and
        /// writes them to fCurHeig. Any reader must use the same field order: kPntPlus, six
        /// extents, then per point name, x, y, z, code1, code2, and finally kPntInput.
        /// </summary>
        public static void KeepPntHeig(string fCurPnt, string fCurHeig, ref double xmin, ref double ymin, ref double xmax,
            ref double ymax, ref double zmin, ref double zmax, int kPntPlus, int kPntInput, string[] namePnt,
            double[] xPnt, double[] yPnt, double[] zPnt, int[] nCode1, int[] nCode2, ref int kHeight,
            string[] nameHeig, double[] xHeig, double[] yHeig, double[] zHeig)
        {

            // Unlike PointsInput, when no point has a non-zero z, zmin and zmax are left at
            // 9999999 and -9999999.
            xmin = 9999999.0;
            ymin = 9999999.0;
            zmin = 9999999.0;
            xmax = -9999999.0;
            ymax = -9999999.0;
            zmax = -9999999.0;
            int n;
            for (n = 0; n <= kPntPlus; n++)
            {
                if (xPnt[n] < xmin) xmin = xPnt[n];
                if (yPnt[n] < ymin) ymin = yPnt[n];
                if (xPnt[n] > xmax) xmax = xPnt[n];
                if (yPnt[n] > ymax) ymax = yPnt[n];
                if (zPnt[n] != 0.0)
                {
                    if (zPnt[n] < zmin)
                        zmin = zPnt[n];
                    if (zPnt[n] > zmax)
                        zmax = zPnt[n];
                }
            }

            // FileMode.CreateNew throws if the file exists, so any old file is deleted first, and
            // the point file is always replaced.
            if (File.Exists(fCurPnt))
            {
                File.Delete(fCurPnt);
            }
            FileStream fstr = new FileStream(fCurPnt, FileMode.CreateNew);
            BinaryWriter fwriter = new BinaryWriter(fstr);

            fwriter.Write(kPntPlus);
            fwriter.Write(xmin);
            fwriter.Write(ymin);
            fwriter.Write(zmin);
            fwriter.Write(xmax);
            fwriter.Write(ymax);
            fwriter.Write(zmax);

            for (int i = 0; i <= kPntPlus; i++)
            {
                fwriter.Write(namePnt[i]);
                fwriter.Write(xPnt[i]);
                fwriter.Write(yPnt[i]);
                fwriter.Write(zPnt[i]);
                fwriter.Write(nCode1[i]);
                fwriter.Write(nCode2[i]);
            }
            // kPntInput is written after the point records, so the reader gets it only after
            // reading all kPntPlus + 1 records.
            fwriter.Write(kPntInput);
            fwriter.Close();
            fstr.Close();

            // The height list is rebuilt from scratch, overwriting the caller's arrays; kHeight
            // ends as the last index of the points with non-zero z.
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

            // The old height file is removed even when no new one is written, so afterwards a
            // height file exists only if this call wrote it.
            if (File.Exists(fCurHeig))
            {
                File.Delete(fCurHeig);
            }
            // kHeight is a last index, so > 3 means at least five height points; with four or
            // fewer, no height file remains.
            if (kHeight > 3)
            {
                FileStream fstr1 = new FileStream(fCurHeig, FileMode.CreateNew);
                BinaryWriter fwriter1 = new BinaryWriter(fstr1);

                fwriter1.Write(kHeight);
                for (int i = 0; i <= kHeight; i++)
                {
                    fwriter1.Write(nameHeig[i]);
                    fwriter1.Write(xHeig[i]);
                    fwriter1.Write(yHeig[i]);
                    fwriter1.Write(zHeig[i]);
                }
                fwriter1.Close();
                fstr1.Close();
            }
        }

        /// <summary>
        /// Collects the midpoints of polyline segments that in_out rates at zero or below for the
        /// border polygon, leaving out midpoints lying within 0.003 of the border. Border vertices
        /// are used as 0..kBord, with edge k running from vertex k-1 to vertex k. The result goes
        /// to xOut/yOut from index 1, with kOut as the count.
        /// </summary>
        public static void LineInBord(int kBord, double[] xBord, double[] yBord,
            int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin, out int kOut, double[] xOut, double[] yOut)
        {

            kOut = 0;

            if (kLine == 0)
            {
                return;
            }

            int n2, k1p, k2p, lm, nz;
            double xp, yp, dp, ak, bi, x1, y1, dx, dy;

            for (int i = 1; i <= kLine; i++)
            {
                k1p = k1[i];
                k2p = k2[i];
                // Line i covers vertices k1[i]..k2[i], so its segments end at indices
                // k1[i]+1..k2[i]; a line with a single vertex gives no segment.
                for (int j = k1p + 1; j <= k2p; j++)
                {
                    // The segment midpoint stands in for the whole segment in the test; for
                    // example, a segment from (0, 0) to (4, 2) is tested at (2, 1).
                    xp = 0.5 * (xLin[j - 1] + xLin[j]);
                    yp = 0.5 * (yLin[j - 1] + yLin[j]);
                    n2 = in_out(kBord, ref xBord, ref yBord, xp, yp);
                    if (n2 <= 0)
                    {
                        nz = 0;
                        // Checks the midpoint against each border edge: first against the edge's
                        // two end vertices, then against the edge itself through DistPnt. Any
                        // distance under 0.003 excludes the midpoint.
                        for (int k = 1; k <= kBord; k++)
                        {
                            x1 = xBord[k - 1];
                            y1 = yBord[k - 1];
                            ak = xBord[k];
                            bi = yBord[k];
                            dx = x1 - xp;
                            dy = y1 - yp;
                            dp = Math.Sqrt(dx * dx + dy * dy);
                            if (dp < 0.003)
                            {
                                nz++;
                                break;
                            }
                            dx = ak - xp;
                            dy = bi - yp;
                            dp = Math.Sqrt(dx * dx + dy * dy);
                            if (dp < 0.003)
                            {
                                nz++;
                                break;
                            }
                            // DistPnt's distance counts only when it returns a non-zero lm
                            // alongside it; with lm = 0, that edge cannot exclude the point.
                            DistPnt(xp, yp, x1, y1, ak, bi, out dp, out lm, out dx, out dy);
                            if (lm != 0 && dp < 0.003)
                            {
                                nz++;
                                break;
                            }
                        }
                        if (nz <= 0)
                        {
                            kOut++;
                            xOut[kOut] = xp;
                            yOut[kOut] = yp;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Finds, for every vertex of every line, the distance to the nearest vertex on any other
        /// line. It sorts these distances ascending in rd (from index 1) and returns their median
        /// as sDist. Only x and y are used.
        /// </summary>
        public static void DistanceMining(int kLine, int[] nCode, int[] k1, int[] k2, double[] xLin, double[] yLin,
            double[] zLin, out double sDist, double[] rd)
        {

            sDist = 0.0;
            int ka, kb, kLast;
            int k, km, kOut = 0;
            double dx, dy, d, dmin;

            int k1p, k2p;
            for (int i = 1; i <= kLine; i++)
            {
                ka = k1[i];
                kb = k2[i];
                for (int j = ka; j <= kb; j++)
                {
                    dmin = 9999999.0;
                    // Vertices of the same line are skipped, so only spacing between different
                    // lines counts. With a single line, every distance stays at the 9999999
                    // sentinel, and so does sDist.
                    for (int kk = 1; kk <= kLine; kk++)
                    {
                        if (i != kk)
                        {
                            k1p = k1[kk];
                            k2p = k2[kk];
                            for (int km1 = k1p; km1 <= k2p; km1++)
                            {
                                dx = xLin[j] - xLin[km1];
                                dy = yLin[j] - yLin[km1];
                                d = Math.Sqrt(dx * dx + dy * dy);
                                if (dmin > d)
                                {
                                    dmin = d;
                                }
                            }
                        }
                    }
                    // rd receives one entry per vertex of every line, so it needs room for the
                    // total vertex count plus one.
                    kOut++;
                    rd[kOut] = dmin;
                }
            }

            // Sort ascending
            for (int i = 1; i < kOut; i++)
            {
                // Exchange sort: after pass i, rd[i] holds the smallest of rd[i..kOut].
                km = i + 1;
                for (int j = km; j <= kOut; j++)
                {
                    if (rd[i] > rd[j])
                    {
                        dmin = rd[i];
                        rd[i] = rd[j];
                        rd[j] = dmin;
                    }
                }
            }
            kLast = kOut;
            // Takes the middle entry, or the lower of the two middle entries for an even count.
            // For example, 5 distances give k = 3 and 4 distances give k = 2.
            k = (kLast + 1) / 2;
            {
                sDist = rd[k];
            }
        }

        /// <summary>
        /// Processes each polyline in turn: its vertices are copied into the Dop buffers from index
        /// 1, and the spacing sDist, the line's own rRadLine value and the point set are passed to
        /// AddVertex. The km positions AddVertex returns in xWork/yWork/zWork are appended to the
        /// vertex arrays from index 1 and named v1, v2, and so on. kVertex returns the total count.
        /// </summary>
        public static void VertexPlus(double sDist, int kLine, double[] rRadLine, int[] k1, int[] k2, string[] nameLin,
            double[] xLin, double[] yLin, double[] zLin, int kPnt, double[] xPnt, double[] yPnt, double[] zPnt,
            double[] xWork, double[] yWork, double[] zWork, double[] pWork, double[] rWork, string[] nameDop,
            double[] xDop, double[] yDop, double[] zDop, double[] xPik, double[] yPik, double[] zPik,
            out int kVertex, string[] nameVert, double[] xVert, double[] yVert, double[] zVert)
        {

            int k1p, k2p, km, kka, kDop, kOur;
            kOur = kVertex = 0;
            kDop = kka = km = k2p = k1p = 0;
            double rp = 0.0;
            for (int i = 1; i <= kLine; i++)
            {
                rp = rRadLine[i];
                k1p = k1[i];
                k2p = k2[i];
                kka = 0;
                // The Dop buffers are reused for every line and filled from index 1 with that
                // line's vertices, kka of them.
                for (int j = k1p; j <= k2p; j++)
                {
                    kka++;
                    nameDop[kka] = nameLin[j];
                    xDop[kka] = xLin[j];
                    yDop[kka] = yLin[j];
                    zDop[kka] = zLin[j];
                }
                // km is the number of positions AddVertex returns for this line; when it is zero,
                // the line adds no vertices.
                AddVertex(sDist, kka, nameDop, xDop, yDop, zDop, rp, kPnt, xPnt, yPnt, zPnt, out km, xWork, yWork, zWork,
                    xPik, yPik, zPik);
                if (km > 0)
                {
                    for (int j = 1; j <= km; j++)
                    {
                        kVertex++;
                        kOur++;
                        // kOur rises with kVertex, so names run on across lines: if the first line
                        // yields 3 vertices, the second line's vertices start at "v4".
                        nameVert[kVertex] = "v" + string.Format("{0}", kOur);
                        xVert[kVertex] = xWork[j];
                        yVert[kVertex] = yWork[j];
                        zVert[kVertex] = zWork[j];
                    }
                }
            }
        }
    }
}
