/*
 * Refines contour and triangulated-surface data that is kept in plain arrays and binary files.
 * SmoothChange reads a contour file record by record, smooths or re-splines one polyline of each
 * record and writes the result to a second file. It then copies that file back over the first, so
 * the caller sees the change in place. TinCorrect walks triangles stored four slots apiece in
 * xTin/yTin/zTin and pairs each with the neighbour across its best-shaped side; it flips the
 * shared diagonal through NewDiagonal when a surface fitted to nearby points agrees better with
 * the other diagonal. VertexAdd inserts midpoints into section lines wherever another network
 * point crowds them, appends each new vertex to the point set so later tests see it, and rebuilds
 * the packed line arrays.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// iParam 1 runs Smooth2 on each record, iParam 2 runs Line_Spl and then thins its output,
        /// and any other value copies the records unchanged. xtd/ytd must hold kt2+1 points and
        /// xta/yta n+1 points of the largest record, because every record is read into them by
        /// index from 0. A missing fCont makes the method return after it has set only the status
        /// text and cursor.
        /// </summary>
        public static void SmoothChange(string fAdd, string  fCont, int iParam, double [] xtd, double [] ytd, double [] xnd, double [] ynd, double [] xta, double [] yta, StatusBarPanel panel1, int nVertex)
        {
            int i, k, n;
            double d, x0, y0, x1, y1, xx, yy;
            int i1, kt2, kol_op;
            int kol_period, ost_period;
            d = 0.5;
            int kVert = 0;
            kol_op = 0;
            double dSN;

            switch (iParam)
            {
                case 1:
                    panel1.Text = "Smoothness Lessen";
                    break;
                case 2:
                    panel1.Text = "Smoothness Raise";
                    break;
            }
            Cursor.Current = Cursors.WaitCursor;


            if (File.Exists(fCont) == false)
                return;
            // Record layout, shared by both passes: a double dSN and an int kol_op once, then for
            // each record an int kt2, kt2+1 (x,y) pairs, four doubles x1, y1, xx, yy, the ints
            // kVert, i1, n, and n+1 (x,y) pairs.
            FileStream f = new FileStream(fCont, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(f);
            dSN = reader.ReadDouble();
            kol_op = reader.ReadInt32();
            // fAdd is deleted first because FileMode.CreateNew throws an IOException when the file
            // already exists; its old content is always lost.
            if (File.Exists(fAdd) == true)
                File.Delete(fAdd);
            FileStream fw = new FileStream(fAdd, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(fw);
            // The header is copied as read; the record count stays kol_op because every record is
            // written exactly once.
            writer.Write(dSN);
            writer.Write(kol_op);

            for (k=1; k <= kol_op; k++)
            {
                // The first polyline is written to fAdd at once, before Smooth2 or Line_Spl run,
                // so only the second polyline (xta/yta with count n) carries the processed result
                // into the file.
                kt2 = reader.ReadInt32();
                for (i=0; i<=kt2; i++)
                {
                    xtd[i] = reader.ReadDouble();
                    ytd[i] = reader.ReadDouble();
                }
                writer.Write(kt2);
                for (i = 0; i <= kt2; i++)
                {
                    writer.Write(xtd[i]);
                    writer.Write(ytd[i]);
                }
                // These record fields are kept and written back after processing; of the ints,
                // only i1 and n can change.
                x1 = reader.ReadDouble(); y1 = reader.ReadDouble(); xx = reader.ReadDouble(); yy = reader.ReadDouble();
                kVert = reader.ReadInt32(); i1 = reader.ReadInt32(); n = reader.ReadInt32();
                for (i = 0; i <= n; i++)
                {
                    xta[i] = reader.ReadDouble();
                    yta[i] = reader.ReadDouble();
                }
                if (iParam == 1)
                    Smooth2(kt2, xtd, ytd, n, xta, yta);
                if (iParam == 2)
                {
                    // Line_Spl sets n and refills xta/yta. With n below 2 the thinning is skipped,
                    // so the spline output is written as it is and i1 keeps the value read from
                    // the file.
                    Line_Spl(kt2, ref xtd, ref ytd, out n, ref xta, ref yta, ref xnd, ref ynd, nVertex);
                    if (n < 2)
                        goto WriteRecord;
                    // Thinning in place: i1 is the index of the last kept point and point 0 is
                    // always kept. An inner point is kept only at 0.5 or more from the last kept
                    // one, and the final point is kept unless it lies within 0.003 of it. Example:
                    // kept 0 at x=0 and points at 0.2, 0.6, 0.601 give skip, keep (i1=1), skip, so
                    // n becomes 1.
                    i1 = 0;
                    for (i=1; i <= n; i++)
                    {
                        x0 = xta[i] - xta[i1];
                        y0 = yta[i] - yta[i1];
                        d = Math.Sqrt(x0 * x0 + y0 * y0);
                        if (d < 0.5 && i < n)
                            continue;
                        if (d < 0.003 && i == n)
                            continue;
                        i1++;
                        xta[i1] = xta[i];
                        yta[i1] = yta[i];
                    }
                    // After thinning, n and the i1 written below are both the index of the last
                    // kept point.
                    n = i1;
                }
            WriteRecord:
                kol_period = k / 50;
                ost_period = k - kol_period * 50;
                if (ost_period == 0)
                    panel1.Text = "Wait...Contours = " + String.Format("{0}", k);
                writer.Write(x1);
                writer.Write(y1);
                writer.Write(xx);
                writer.Write(yy);
                writer.Write(kVert);
                writer.Write(i1);
                writer.Write(n);
                for (i = 0; i <= n; i++)
                {
                    writer.Write(xta[i]);
                    writer.Write(yta[i]);
                }

            }
            // Both files are closed here because fAdd is reopened for reading and fCont is deleted
            // and rewritten just below.
            writer.Close();
            fw.Close();
            reader.Close();
            f.Close();

            // The second pass copies fAdd back over fCont in the same layout without changing any
            // value, so fCont ends with the processed data and fAdd keeps an identical copy.
            FileStream f2 = new FileStream(fAdd, FileMode.Open, FileAccess.Read);
            BinaryReader reader2 = new BinaryReader(f2);
            dSN = reader2.ReadDouble();
            kol_op = reader2.ReadInt32();
            if (File.Exists(fCont) == true)
                File.Delete(fCont);
            FileStream fw2 = new FileStream(fCont, FileMode.CreateNew);
            BinaryWriter writer2 = new BinaryWriter(fw2);
            writer2.Write(dSN);
            writer2.Write(kol_op);

                        
            // The caller's arrays serve only as buffers here; after return they hold the last
            // record's points.
            for (k = 1; k <= kol_op; k++)
            {
                kt2 = reader2.ReadInt32();
                for (i = 0; i <= kt2; i++)
                {
                    xtd[i] = reader2.ReadDouble(); ytd[i] = reader2.ReadDouble();
                }
                x1 = reader2.ReadDouble(); y1 = reader2.ReadDouble(); xx = reader2.ReadDouble(); yy = reader2.ReadDouble();
                kVert = reader2.ReadInt32(); i1 = reader2.ReadInt32(); n = reader2.ReadInt32();
                for (i = 0; i <= n; i++)
                {
                    xta[i] = reader2.ReadDouble(); yta[i] = reader2.ReadDouble();
                }
                writer2.Write(kt2);
                for (i = 0; i <= kt2; i++)
                {
                    writer2.Write(xtd[i]);
                    writer2.Write(ytd[i]);
                }
                writer2.Write(x1);
                writer2.Write(y1);
                writer2.Write(xx);
                writer2.Write(yy);
                writer2.Write(kVert);
                writer2.Write(i1);
                writer2.Write(n);
                for (i = 0; i <= n; i++)
                {
                    writer2.Write(xta[i]);
                    writer2.Write(yta[i]);
                }
            }
            writer2.Close();
            fw2.Close();
            reader2.Close();
            f2.Close();




        }

        /// <summary>
        /// iParam 1 judges a flip at the crossing point of the two diagonals, iParam 2 at the
        /// quadrangle's centre. sRel sets the smallest height disagreement (sRel/3) between the
        /// diagonals before a flip is weighed at all. kChange counts calls to NewDiagonal. x, y, z
        /// are scratch space filled from index 1 with three entries per triangle touching the
        /// quadrangle. ds is passed through to Spl_apro and EvaluatePoint.
        /// </summary>
        public static void TinCorrect(int iParam, double sRel, ref int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin,
            double[] x, double[] y, double[] z, double[] ds, out int kChange)
        {
            int i1, i2, i3, i4, i5, iNb, iTop, kTop2, iBreak, kBreak, k1, k2, k8, iT, iRes, nUA, nPnt;
            double[] xUA = new double[10];
            double[] yUA = new double[10];
            double[] zUA = new double[10];
            double[] xP = new double[10];
            double[] yP = new double[10];
            double[] zP = new double[10];
            double[] xTop = new double[10];
            double[] yTop = new double[10];
            double[] zTop = new double[10];
            double[] xXT = new double[5];
            double[] yXT = new double[5];
            double[] zXT = new double[5];
            double dS, dS1, dS2, dS3, dS4, dS5, dS7, dS8, dS9, xT, yT, xOpp, yOpp, zOpp, xApex, yApex, zApex,
                xBeg, yBeg, zBeg, xEnd, yEnd, zEnd, xFoot, yFoot, xNb, yNb, zNb, zTest, zTest1, xCen, yCen, zOld, zNew, zSurf;
            // sWidth is the smallest accepted ratio of the shorter to the longer piece when a
            // point splits a segment; 0.2 rejects any split closer to an end than one sixth of the
            // length.
            double dT = 0.01, sWidth = 0.2;
            // Example: sRel 0.9 gives sRes 0.3, the minimum gap between the two diagonal heights
            // at their crossing.
            double sRes = sRel / 3;
            double xShift, yShift, zShift;
            const int TLMax = 30;
            // Fixed 30 by 30 work tables handed to Spl_apro and reused by EvaluatePoint.
            int[,] nTL = new int[TLMax, TLMax];
            double[,] xTL = new double[TLMax, TLMax];

            kChange = 0;
            xOpp = yOpp = zOpp = 0;
            xCen = yCen = zOld = zNew = 0;
            xApex = yApex = zApex = 0;
            xNb = yNb = zNb = 0;
            xFoot = yFoot = zSurf = 0;
            k2 = kBreak = iBreak = 0;
            xT = yT = 0;
            xBeg = yBeg = xEnd = yEnd = 0;
            zBeg = zEnd = 0;


            // Triangle t occupies slots 4t-3 to 4t-1, so i5 steps 1, 5, 9 and so on; the fourth
            // slot is not read here. kTin 12 gives 3 triangles. kTop2 is fixed once, so changes
            // NewDiagonal makes to kTin do not change the loop count.
            kTop2 = kTin / 4;
            i5 = -3;
            k1 = 0;
            // searching of the two TIN-triangles that have mutual common strait line
            for (i1 = 1; i1 <= kTop2; i1++)
            {
                i5 = i5 + 4;
                xUA[1] = xTin[i5];
                yUA[1] = yTin[i5];
                zUA[1] = zTin[i5];
                xUA[2] = xTin[i5 + 1];
                yUA[2] = yTin[i5 + 1];
                zUA[2] = zTin[i5 + 1];
                xUA[3] = xTin[i5 + 2];
                yUA[3] = yTin[i5 + 2];
                zUA[3] = zTin[i5 + 2];
                // Repeating vertex 1 as entry 4 closes the ring, so side i3 always runs from entry
                // i3-1 to entry i3 for i3 = 2..4.
                xUA[4] = xTin[i5];
                yUA[4] = yTin[i5];
                zUA[4] = zTin[i5];
                // dS9 holds the best split ratio for this triangle; if no side gives k2 > 0 it
                // stays 0 and the triangle is skipped.
                dS9 = 0;

                for (i3 = 2; i3 <= 4; i3++)
                {
                    if (i3 == 2)
                    {
                        // 1-2
                        xOpp = xUA[3];
                        yOpp = yUA[3];
                        zOpp = zUA[3];
                    }
                    if (i3 == 3)
                    {
                        // 2-3
                        xOpp = xUA[1];
                        yOpp = yUA[1];
                        zOpp = zUA[1];
                    }
                    if (i3 == 4)
                    {
                        // 3-1
                        xOpp = xUA[2];
                        yOpp = yUA[2];
                        zOpp = zUA[2];
                    }
                    // Distance from the opposite vertex to TIN-triangle side xUA[i3-1], yUA[i3-1] --> xUA[i3], yUA[i3]
                    DistPnt(xOpp, yOpp, xUA[i3 - 1], yUA[i3 - 1], xUA[i3], yUA[i3], out dS, out k2, out xT, out yT);
                    if (k2 > 0)
                    {
                        // proportion in which the foot point divides the side
                        dS1 = xT - xUA[i3 - 1];
                        dS2 = yT - yUA[i3 - 1];
                        dS3 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                        dS1 = xT - xUA[i3];
                        dS2 = yT - yUA[i3];
                        dS4 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                        // The ratio is 1 when the foot is mid-side and falls toward 0 near an end.
                        // Example: on a side of length 10 with the foot 4 from the start, dS3 4
                        // and dS4 6 give 0.667.
                        if (dS3 >= dS4) dS = dS4 / dS3;
                        if (dS4 > dS3) dS = dS3 / dS4;
                        if (dS > dS9)
                        {
                            // index of the chosen TIN-triangle
                            k1 = i5;
                            // best proportion of the side division
                            dS9 = dS;
                            // vertex not lying on the side
                            xApex = xOpp;
                            yApex = yOpp;
                            zApex = zOpp;
                            // vertices of the common side
                            xBeg = xUA[i3 - 1];
                            yBeg = yUA[i3 - 1];
                            zBeg = zUA[i3 - 1];
                            xEnd = xUA[i3];
                            yEnd = yUA[i3];
                            zEnd = zUA[i3];
                            xFoot = xT;
                            yFoot = yT;
                        }
                    }
                }
                // Only triangles whose opposite vertex projects well inside one of its sides go on
                // to the neighbour test.
                if (dS9 >= sWidth)
                {
                    // When the qualifying triangle is the last one, the method returns at this
                    // point without looking for its neighbour.
                    if (i1 == kTop2)
                        return;
                    // searching of the neighbouring triangle that shares the chosen side
                    kBreak = 0;
                    // Only the first other triangle with a side passing within 0.003 of the foot
                    // point is taken; its vertex opposite that side becomes xNb, the fourth corner
                    // of the quadrangle.
                    iNb = -3;
                    for (i2 = 1; i2 <= kTop2; i2++)
                    {
                        iNb = iNb + 4;
                        if (iNb != k1)
                        {
                            xTop[1] = xTin[iNb];
                            yTop[1] = yTin[iNb];
                            zTop[1] = zTin[iNb];
                            xTop[2] = xTin[iNb + 1];
                            yTop[2] = yTin[iNb + 1];
                            zTop[2] = zTin[iNb + 1];
                            xTop[3] = xTin[iNb + 2];
                            yTop[3] = yTin[iNb + 2];
                            zTop[3] = zTin[iNb + 2];
                            xTop[4] = xTin[iNb];
                            yTop[4] = yTin[iNb];
                            zTop[4] = zTin[iNb];
                            // k2 is reused as a hit flag for this candidate; a hit needs DistPnt
                            // to report iBreak > 0 together with a distance below 0.003.
                            k2 = 0;
                            for (i4 = 2; i4 <= 4; i4++)
                            {
                                if (i4 == 2)
                                {
                                    xOpp = xTop[3];
                                    yOpp = yTop[3];
                                    zOpp = zTop[3];
                                }
                                if (i4 == 3)
                                {
                                    xOpp = xTop[1];
                                    yOpp = yTop[1];
                                    zOpp = zTop[1];
                                }
                                if (i4 == 4)
                                {
                                    xOpp = xTop[2];
                                    yOpp = yTop[2];
                                    zOpp = zTop[2];
                                }
                                DistPnt(xFoot, yFoot, xTop[i4 - 1], yTop[i4 - 1], xTop[i4], yTop[i4], out dS, out iBreak, out xT, out yT);
                                if (iBreak > 0 && dS < 0.003)
                                {
                                    k2++;
                                    xNb = xOpp;
                                    yNb = yOpp;
                                    zNb = zOpp;
                                    break;
                                }
                            }
                            if (k2 > 0)
                            {
                                kBreak++;
                                break;
                            }
                        }
                    }
                    if (kBreak != 0)
                    {
                        // crossing of the common side with the other diagonal
                        k2 = 1;
                        // k2 is set before it is passed by ref. A crossing returned at exactly
                        // (0,0) is treated as no crossing.
                        TwoLine(xBeg, yBeg, xApex, yApex, xEnd, yEnd, xNb, yNb, out xFoot, out yFoot, ref k2);
                        if (xFoot != 0 || yFoot != 0)
                        {
                            // proportion in which the crossing divides the common side
                            dS = 0;
                            dS1 = xBeg - xFoot;
                            dS2 = yBeg - yFoot;
                            dS3 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                            dS1 = xEnd - xFoot;
                            dS2 = yEnd - yFoot;
                            dS4 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                            // Both ratios must reach sWidth. Two diagonals that cross inside both
                            // segments make a convex quadrangle, so either diagonal then splits it
                            // into two proper triangles.
                            if (dS3 >= dS4)
                            {
                                dS = dS4 / dS3;
                            }
                            if (dS4 > dS3)
                            {
                                dS = dS3 / dS4;
                            }
                            if (dS >= sWidth)
                            {
                                // proportion in which the crossing divides the other diagonal
                                dS1 = xApex - xFoot;
                                dS2 = yApex - yFoot;
                                dS3 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                dS1 = xNb - xFoot;
                                dS2 = yNb - yFoot;
                                dS4 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                if (dS3 >= dS4)
                                {
                                    dS = dS4 / dS3;
                                }
                                if (dS4 > dS3)
                                {
                                    dS = dS3 / dS4;
                                }
                                if (dS >= sWidth)
                                {
                                    // height of the crossing point on the common side
                                    dS1 = xEnd - xBeg;
                                    dS2 = yEnd - yBeg;
                                    dS = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                    dS1 = xFoot - xBeg;
                                    dS2 = yFoot - yBeg;
                                    dS9 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                    // Linear interpolation along the current common side. Example:
                                    // zBeg 10, zEnd 20, side length 4 and crossing 3 from Beg give
                                    // 10 + 3·10/4 = 17.5.
                                    zTest1 = zBeg + dS9 * (zEnd - zBeg) / dS;
                                    // height of the crossing point on the other diagonal
                                    dS1 = xNb - xApex;
                                    dS2 = yNb - yApex;
                                    dS = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                    dS1 = xFoot - xApex;
                                    dS2 = yFoot - yApex;
                                    dS9 = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                    // The same interpolation along Apex to Nb, the diagonal a flip
                                    // would create.
                                    zTest = zApex + dS9 * (zNb - zApex) / dS;
                                    dS5 = Math.Abs(zTest1 - zTest);
                                    // The two diagonals must disagree by at least sRes at the
                                    // crossing before any surface fit is done.
                                    if (dS5 >= sRes)
                                    {
                                        // quadrangle made of the two triangles
                                        iTop = 4;
                                        // Corners are in ring order Beg, Apex, End, Nb, so the
                                        // current diagonal is P1–P3 and the other is P2–P4.
                                        xP[1] = xBeg; yP[1] = yBeg; zP[1] = zBeg;
                                        xP[2] = xApex; yP[2] = yApex; zP[2] = zApex;
                                        xP[3] = xEnd; yP[3] = yEnd; zP[3] = zEnd;
                                        xP[4] = xNb; yP[4] = yNb; zP[4] = zNb;
                                        // The centre is the mean of the four corners, not the
                                        // crossing point.
                                        xCen = (xP[1] + xP[2] + xP[3] + xP[4]) / 4;
                                        yCen = (yP[1] + yP[2] + yP[3] + yP[4]) / 4;
                                        xXT[0] = xUA[1]; yXT[0] = yUA[1]; zXT[0] = zUA[1];
                                        xXT[1] = xUA[2]; yXT[1] = yUA[2]; zXT[1] = zUA[2];
                                        xXT[2] = xUA[3]; yXT[2] = yUA[3]; zXT[2] = zUA[3];
                                        xXT[3] = xUA[4]; yXT[3] = yUA[4]; zXT[3] = zUA[4];
                                        // Zero marks "not found". The current triangle is tried
                                        // first and the neighbour only if zOld is still 0, so a
                                        // height of exactly 0 also leads to the second try.
                                        zOld = 0;
                                        // point xCen, yCen in polygon?
                                        k2 = in_out(3, ref xXT, ref yXT, xCen, yCen);
                                        if (k2 > 0)
                                        {
                                            // find zOld
                                            Treyg(xXT, yXT, zXT, xCen, yCen, out zOld);
                                        }
                                        xXT[0] = xTop[1]; yXT[0] = yTop[1]; zXT[0] = zTop[1];
                                        xXT[1] = xTop[2]; yXT[1] = yTop[2]; zXT[1] = zTop[2];
                                        xXT[2] = xTop[3]; yXT[2] = yTop[3]; zXT[2] = zTop[3];
                                        xXT[3] = xTop[4]; yXT[3] = yTop[4]; zXT[3] = zTop[4];
                                        if (zOld == 0)
                                        {
                                            k2 = in_out(3, ref xXT, ref yXT, xCen, yCen);
                                            if (k2 > 0)
                                            {
                                                Treyg(xXT, yXT, zXT, xCen, yCen, out zOld);
                                            }
                                        }
                                        // triangles built on the other diagonal
                                        xXT[0] = xApex; yXT[0] = yApex; zXT[0] = zApex;
                                        xXT[1] = xNb; yXT[1] = yNb; zXT[1] = zNb;
                                        xXT[2] = xEnd; yXT[2] = yEnd; zXT[2] = zEnd;
                                        xXT[3] = xApex; yXT[3] = yApex; zXT[3] = zApex;
                                        zNew = 0;
                                        k2 = in_out(3, ref xXT, ref yXT, xCen, yCen);
                                        if (k2 > 0)
                                        {
                                            // find zNew
                                            Treyg(xXT, yXT, zXT, xCen, yCen, out zNew);
                                        }
                                        xXT[0] = xBeg; yXT[0] = yBeg; zXT[0] = zBeg;
                                        xXT[1] = xNb; yXT[1] = yNb; zXT[1] = zNb;
                                        xXT[2] = xApex; yXT[2] = yApex; zXT[2] = zApex;
                                        xXT[3] = xBeg; yXT[3] = yBeg; zXT[3] = zBeg;
                                        if (zNew == 0)
                                        {
                                            k2 = in_out(3, ref xXT, ref yXT, xCen, yCen);
                                            if (k2 > 0)
                                            {
                                                Treyg(xXT, yXT, zXT, xCen, yCen, out zNew);
                                            }
                                        }
                                        // points of all triangles touching the quadrangle
                                        nPnt = 0;
                                        iNb = -3;
                                        for (i2 = 1; i2 <= kTop2; i2++)
                                        {
                                            iNb = iNb + 4;
                                            xUA[1] = xTin[iNb];
                                            yUA[1] = yTin[iNb];
                                            zUA[1] = zTin[iNb];
                                            xUA[2] = xTin[iNb + 1];
                                            yUA[2] = yTin[iNb + 1];
                                            zUA[2] = zTin[iNb + 1];
                                            xUA[3] = xTin[iNb + 2];
                                            yUA[3] = yTin[iNb + 2];
                                            zUA[3] = zTin[iNb + 2];
                                            xUA[4] = xTin[iNb];
                                            yUA[4] = yTin[iNb];
                                            zUA[4] = zTin[iNb];
                                            k2 = 0;
                                            for (i3 = 1; i3 <= 3; i3++)
                                            {
                                                for (i4 = 1; i4 <= iTop; i4++)
                                                {
                                                    dS1 = xUA[i3] - xP[i4];
                                                    dS2 = yUA[i3] - yP[i4];
                                                    dS = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                                    if (dS < 0.003)
                                                    {
                                                        k2++; break;
                                                    }

                                                }
                                                if (k2 > 0) break;
                                            }
                                            if (k2 != 0)
                                                for (i3 = 1; i3 <= 3; i3++)
                                                {
                                                    nPnt++;
                                                    x[nPnt] = xUA[i3]; y[nPnt] = yUA[i3]; z[nPnt] = zUA[i3];
                                                }
                                        }
                                        // removal of coincident points
                                        for (i3 = 1; i3 < nPnt; i3++)
                                        {
                                            if (x[i3] != 0 || y[i3] != 0)
                                            {
                                                k2 = i3 + 1;
                                                for (i4 = k2; i4 <= nPnt; i4++)
                                                {
                                                    if (x[i4] != 0 || y[i4] != 0)
                                                    {
                                                        dS1 = x[i3] - x[i4];
                                                        dS2 = y[i3] - y[i4];
                                                        dS = Math.Sqrt(dS1 * dS1 + dS2 * dS2);
                                                        if (dS < 0.003)
                                                        {
                                                            x[i4] = 0; y[i4] = 0;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Compaction keeps the first copy of each point in order,
                                        // renumbered from 1, and nPnt becomes the count kept.
                                        i4 = 0;
                                        for (i3 = 1; i3 <= nPnt; i3++)
                                        {
                                            if (x[i3] != 0 || y[i3] != 0)
                                            {
                                                i4++;
                                                x[i4] = x[i3];
                                                y[i4] = y[i3];
                                                z[i4] = z[i3];
                                            }
                                        }
                                        nPnt = i4;
                                        // The shifts, counters and dS7/dS8 are filled by Spl_apro
                                        // and passed on to EvaluatePoint. The fit works in shifted
                                        // coordinates, so query points subtract xShift/yShift and
                                        // results add zShift back.
                                        xShift = yShift = zShift = 0;
                                        k8 = iT = iRes = nUA = 0;
                                        dS7 = dS8 = 0;
                                        // obtain approx. polynom for surface area from the collected points
                                        Spl_apro(ref nPnt, ref x, ref y, ref z, ref dT, ref xShift, ref yShift, ref zShift, ref nTL, ref xTL, ref nUA, ref iRes, ref iT, ref k8, ref dS7, ref dS8, ref ds);

                                        // At the crossing point, the height each diagonal
                                        // interpolates is compared with the fitted surface.
                                        // Example: zTest1 17.5, zTest 15, zSurf 15.5 give 2
                                        // against 0.5, so the diagonal is flipped.
                                        if (iParam == 1)
                                        {
                                            xT = xFoot - xShift;
                                            yT = yFoot - yShift;
                                            EvaluatePoint(nPnt, ref xT, ref yT, ref nUA, ref iT, ref iRes, ref k8, ref nTL, ref xTL, ref dS7, ref dS8, ref zSurf, ref ds);
                                            zSurf = zSurf + zShift;
                                            dS9 = Math.Abs(zTest1 - zSurf);
                                            dS = Math.Abs(zTest - zSurf);
                                            if (dS < dS9)
                                            {
                                                kChange++;
                                                // Triangles are read from xTin on every pass, so any
                                                // change NewDiagonal makes there is seen by the
                                                // triangles still to be checked.
                                                NewDiagonal(xFoot, yFoot, ref kTin, nTin, xTin, yTin, zTin);
                                            }
                                        }
                                        // At the centre, the triangle heights of the old and new
                                        // diagonals are compared with the fitted surface; a tie
                                        // keeps the current diagonal.
                                        if (iParam == 2)
                                        {
                                            xT = xCen - xShift;
                                            yT = yCen - yShift;
                                            EvaluatePoint(nPnt, ref xT, ref yT, ref nUA, ref iT, ref iRes, ref k8, ref nTL, ref xTL, ref dS7, ref dS8, ref zSurf, ref ds);
                                            zSurf = zSurf + zShift;
                                            dS9 = Math.Abs(zOld - zSurf);
                                            dS = Math.Abs(zNew - zSurf);
                                            if (dS < dS9)
                                            {
                                                kChange++;
                                                NewDiagonal(xFoot, yFoot, ref kTin, nTin, xTin, yTin, zTin);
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




        /// <summary>
        /// Line i occupies k1[i] to k2[i] in xLin/yLin. A positive radLine[i] gets midpoints
        /// between its points that match network points; other lines get midpoints of segments that
        /// network points crowd. Up to kCycle passes run, with 0 meaning 1, and a pass that adds
        /// nothing ends the method. New vertices go to xVert/yVert/zVert from index 1, with kVert
        /// counting them over all passes, and are appended to xPnt/yPnt/zPnt after kPnt.
        /// radDop/xDop/yDop/nDop stage the rebuilt lines.
        /// </summary>
        public static void VertexAdd(int kCycle, int kLine, int[] k1, int[] k2, double[] radLine, double[] xLin, double[] yLin,
           int kPnt, double[] xPnt, double[] yPnt, double[] zPnt, out int kVert, double[] xVert, double[] yVert, double[] zVert,
            double[] xr, double[] yr, double[] zr, int[] nr, double[] radDop, double[] xDop, double[] yDop, int[] nDop)
        {
            //xVert, yVert, zVert -- массив вершин новых сечений

            int i, j, k, idPnt1, idPnt2, prD, i1, i2, n1, k3, kol_line, prL;
            double dist, otD, x11, y11, x22, y22, dS, x0, y0, x1, y1;

            kVert = 0;

            // number of iteration cycles
            if (kCycle == 0) kCycle = 1;

            // N1 is passed through doubleArray for each vertex array and then lowered by 3. kVert
            // is checked against it before each addition; on overflow a message box is shown and
            // the method returns with the arrays as filled so far.
            int N1 = 999999;
            doubleArray(xVert, ref N1);
            doubleArray(yVert, ref N1);
            doubleArray(zVert, ref N1);
            N1 = N1 - 3;

            for (int iCycle = 1; iCycle <= kCycle; iCycle++)
            {
                // kol_line counts vertices added in this pass over all lines; it decides whether
                // the lines are rebuilt.
                kol_line = 0;

                // recalculation of all section
                for (int iCurLine = 1; iCurLine <= kLine; iCurLine++)
                {
                    idPnt1 = k1[iCurLine];
                    idPnt2 = k2[iCurLine];
                    // copy current section/section for working array
                    i1 = 0;
                    for (i = idPnt1; i <= idPnt2; i++)
                    {
                        i1++;
                        xr[i1] = xLin[i];
                        yr[i1] = yLin[i];
                        zr[i1] = 0;
                    }


                    // an ordinary section
                    if (radLine[iCurLine] > 0)
                    {
                        i2 = 0;

                        // put coordinate for working array points go to the works with the with the ordinary section
                        for (i = 1; i <= i1; i++)
                        {
                            // Network points run from index 0 to kPnt. kPnt grows as vertices are
                            // added, so later lines also match against them.
                            for (j = 0; j <= kPnt; j++)
                            {
                                x11 = xr[i] - xPnt[j];
                                y11 = yr[i] - yPnt[j];
                                dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                if (dist < 0.003)
                                {
                                    // nr lists, in order, the positions of line points that
                                    // coincide with a network point, and i2 counts them.
                                    zr[i] = zPnt[j]; i2++; nr[i2] = i; break;
                                }
                            }
                        }
                        // section for vertex addition
                        for (i = 2; i <= i2; i++)
                        {
                            // point numbers of the working array between which we work outside
                            prD = nr[i - 1];
                            n1 = nr[i];
                            // assume that between them in an array there are intermediate points
                            i1 = n1 - prD;
                            // if the quantity of step sections >= 7
                            if (i1 >= 7)
                            {
                                // the index of the intermediate point
                                i1 = (prD + n1) / 2;
                                // its coordinates
                                x22 = xr[i1];
                                y22 = yr[i1];
                                // approximate height assuming that the points are in the grid unit
                                otD = 0.5 * (zr[prD] + zr[n1]);
                                // distance from the intermediate point to the first point
                                x11 = x22 - xr[prD];
                                y11 = y22 - yr[prD];
                                // twice that distance is the search radius
                                dist = 2 * Math.Sqrt(x11 * x11 + y11 * y11);
                                // we will check whether or not to be on the borders of already existing grid unit
                                // for the first and the second point we use the interval points
                                i1 = 0;
                                // cycle of inspection of network points of the triangle
                                for (j = 0; j <= kPnt; j++)
                                {
                                    x11 = xr[prD] - xPnt[j];
                                    y11 = yr[prD] - yPnt[j];
                                    dS = Math.Sqrt(x11 * x11 + y11 * y11);
                                    if (dS < 0.003) continue;

                                    x11 = xr[n1] - xPnt[j];
                                    y11 = yr[n1] - yPnt[j];
                                    dS = Math.Sqrt(x11 * x11 + y11 * y11);
                                    if (dS < 0.003) continue;

                                    x11 = x22 - xPnt[j];
                                    y11 = y22 - yPnt[j];
                                    dS = Math.Sqrt(x11 * x11 + y11 * y11);
                                    if (dS >= dist) continue;
                                    i1++; break;
                                }
                                // another network point lies within the search radius, so the vertex is added
                                if (i1 > 0)
                                {
                                    if (kVert > N1)
                                    {
                                        MessageBox.Show("Index array VertexAdd");
                                        return;
                                    }
                                    kol_line++;
                                    kVert++;
                                    xVert[kVert] = x22;
                                    yVert[kVert] = y22;
                                    zVert[kVert] = otD;
                                    // new point included
                                    kPnt++;
                                    xPnt[kPnt] = x22;
                                    yPnt[kPnt] = y22;
                                    zPnt[kPnt] = otD;
                                }
                            }
                        }
                    }
                    // start of section
                    else
                    {
                        // TIN network height
                        for (i = 1; i <= i1; i++)
                        {
                            // Each line point takes the height of a coincident network point if
                            // one exists.
                            for (j = 0; j <= kPnt; j++)
                            {
                                x11 = xr[i] - xPnt[j];
                                y11 = yr[i] - yPnt[j];
                                dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                if (dist < 0.003)
                                {
                                    zr[i] = zPnt[j]; break;
                                }
                            }
                            // When no coincident point is found, or its height is 0, the nearest
                            // network point supplies the height; the 9.9999999E+6 start lets any
                            // closer point win.
                            if (zr[i] == 0)
                            {
                                dS = 9.9999999E+6;
                                for (j = 0; j <= kPnt; j++)
                                {
                                    x11 = xr[i] - xPnt[j];
                                    y11 = yr[i] - yPnt[j];
                                    dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                    if (dist < dS)
                                    {
                                        dS = dist;
                                        zr[i] = zPnt[j];
                                    }
                                }
                            }
                        }
                        // cycle of vertices

                        for (i = 2; i <= i1; i++)
                        {
                            // Candidate vertex is the segment midpoint, with the mean height of
                            // its two ends.
                            x22 = 0.5 * (xr[i - 1] + xr[i]);
                            y22 = 0.5 * (yr[i - 1] + yr[i]);
                            otD = 0.5 * (zr[i - 1] + zr[i]);
                            // calculation of distance between points
                            x11 = xr[i] - xr[i - 1];
                            y11 = yr[i] - yr[i - 1];
                            // dS is half the segment length, so the test is whether a network
                            // point other than the two ends lies strictly inside the circle whose
                            // diameter is the segment. Example: for (0,0)–(4,0), a point at (2,1)
                            // is 1 from (2,0), which is less than 2, so (2,0) is added.
                            dS = 0.5 * Math.Sqrt(x11 * x11 + y11 * y11);
                            i2 = 0;
                            for (j = 0; j <= kPnt; j++)
                            {
                                x11 = xr[i - 1] - xPnt[j];
                                y11 = yr[i - 1] - yPnt[j];
                                dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                if (dist < 0.003) continue;
                                x11 = xr[i] - xPnt[j];
                                y11 = yr[i] - yPnt[j];
                                dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                if (dist < 0.003) continue;
                                x11 = x22 - xPnt[j];
                                y11 = y22 - yPnt[j];
                                dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                if (dist >= dS) continue;
                                i2++; break;
                            }
                            if (i2 != 0)
                            {
                                if (kVert > N1)
                                {
                                    MessageBox.Show("Index array VertexAdd");
                                    return;
                                }
                                kol_line++;
                                kVert++;
                                xVert[kVert] = x22;
                                yVert[kVert] = y22;
                                zVert[kVert] = otD;
                                kPnt++;
                                xPnt[kPnt] = x22;
                                yPnt[kPnt] = y22;
                                zPnt[kPnt] = otD;
                            }
                        }
                    }
                }
                // A pass that adds no vertex returns here, skipping the rebuild and any remaining
                // passes.
                if (kol_line == 0) return;
                // k3 is the running write position in xDop/yDop over all lines, so the rebuilt
                // lines are packed back to back from index 1.
                k3 = 0;
                for (k = 1; k <= kLine; k++)
                {
                    // cleaning of all arrays and their filling up
                    idPnt1 = k1[k];
                    idPnt2 = k2[k];
                    radDop[k] = radLine[k];

                    // ordinary streamline
                    if (radLine[k] > 0)
                    {
                        i2 = 0;
                        for (j = idPnt1; j <= idPnt2; j++)
                        {
                            i2++;
                            k3++;
                            xDop[k3] = xLin[j];
                            yDop[k3] = yLin[j];
                        }
                        nDop[k] = i2;
                    }
                    // stream line
                    else
                    {
                        i2 = 1;
                        xr[i2] = xLin[idPnt1];
                        yr[i2] = yLin[idPnt1];
                        // new vertices at a cross-streamline
                        for (j = idPnt1 + 1; j <= idPnt2; j++)
                        {
                            x1 = xLin[j - 1];
                            y1 = yLin[j - 1];
                            x0 = xLin[j];
                            y0 = yLin[j];

                            // xVert holds the vertices from every pass; those already in the line
                            // coincide with segment ends and are skipped. Only the first remaining
                            // one within 0.003 of the segment (DistPnt prL > 0) is inserted at its
                            // foot point, so each segment gains at most one vertex per rebuild.
                            for (i = 1; i <= kVert; i++)
                            {
                                x11 = xVert[i] - x1;
                                y11 = yVert[i] - y1;
                                dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                if (dist < 0.003) continue;
                                x11 = xVert[i] - x0;
                                y11 = yVert[i] - y0;
                                dist = Math.Sqrt(x11 * x11 + y11 * y11);
                                if (dist < 0.003) continue;
                                DistPnt(xVert[i], yVert[i], x1, y1, x0, y0, out dS, out prL, out x22, out y22);
                                if (prL > 0 && dS < 0.003)
                                {
                                    i2++;
                                    xr[i2] = x22;
                                    yr[i2] = y22;
                                    break;
                                }
                            }
                            // The segment's end point is always written after any inserted vertex,
                            // so every original point survives.
                            i2++;
                            xr[i2] = x0;
                            yr[i2] = y0;
                        }
                        nDop[k] = i2;
                        // write new section
                        for (i = 1; i <= i2; i++)
                        {
                            k3++;
                            xDop[k3] = xr[i];
                            yDop[k3] = yr[i];
                        }
                    }
                }
                if (k3 > 0)
                {
                    // copy substituted(replaced) array
                    for (i = 1; i <= k3; i++)
                    {
                        xLin[i] = xDop[i];
                        yLin[i] = yDop[i];
                    }
                    // the left and right indices for the first section form the array of indices of replaced arrays
                    k1[1] = 1;
                    k2[1] = nDop[1];
                    radLine[1] = radDop[1];

                    if (kLine > 1)
                    {

                        for (i = 2; i <= kLine; i++)
                        {
                            k1[i] = k2[i - 1] + 1;
                            k2[i] = k2[i - 1] + nDop[i];
                            radLine[i] = radDop[i];
                        }
                    }
                }
            }
        }

    }
}
