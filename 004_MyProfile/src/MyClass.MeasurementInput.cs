/*
 * Loads a survey measurement text file chosen by the user. Leading lines of three or four elements
 * list known points (name, X, Y, optional Z), and each following line of one or two elements opens
 * a station block (name, optional instrument height) whose remaining lines are observations. Every
 * non-empty line is first buffered in strMeas with header positions kept in indTwo. The known
 * points are then parsed, and each block is checked for doubtful lines and mismatched faces and
 * written as one record to fileSource. Stations without known coordinates that no other station
 * sights are filtered out through fileAdd, and summaries go to GeoGeoFilePath and fileCheck.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// iCond stays 0 when processing completes or stops early because a working file is
        /// missing; it becomes -99 on a cancelled dialog, fewer than two known points, or a zero nL
        /// counter.
        /// </summary>
        public void MeasurementInput(out int iCond)
        {
            string sTemp;               // Input line
            string[] sTemps;            // Line elements from a sting
            int iPoi, iPn;
            int i, j, k, l;
            int ij, ji;
            int m;
            int n;
            int iSta;
            int nP, nC, nT, nS;

            // imax is the limit value handed to BorderPointMerger.ShareString on every split
            // below.
            int imax = 50;               // Maximum limit of source data measurement
            double verti = 0;           // Temporary angle variable

            // Counters shared with the rest of the class are reset so a new load starts from index
            // 1; kStation later counts station blocks and ends as the number of records in
            // fileSource.
            iCond = 0;
            kMeasur = 0;
            kTwo = 0;
            nC = 0;
            kStation = 0;

            // sDiag collects one line per doubtful observation or face mismatch and is shown only
            // if nC ends above zero.
            sDiag = " ";
            // fileAdd is removed up front so the temporary copy used for station deletion never
            // holds data from an earlier run.
            if (File.Exists(fileAdd)) { File.Delete(fileAdd); }

            OpenFileDialog sourceFileDialog = new OpenFileDialog();

            sourceFileDialog.Title = "Source Data";
            sourceFileDialog.Filter = "All files (*.*)|*.*";
            sourceFileDialog.FileName = "";
            sourceFileDialog.FilterIndex = 2;
            sourceFileDialog.RestoreDirectory = true;

            if (sourceFileDialog.ShowDialog() == DialogResult.OK)
            {
                Stream str;
                if ((str = sourceFileDialog.OpenFile()) != null)
                {
                    Cursor.Current = Cursors.WaitCursor; // Turn on mouse pointer 
                    // The file is read through a separate reader by name; the stream from OpenFile
                    // is only closed later.
                    StreamReader sr = new StreamReader(sourceFileDialog.FileName);
                    l = 0;
                    nP = 0;
                    nC = 0;
                    iPn = GeoCount = 0;
                    imax = 50;
                    verti = 0;

                    // First pass: every line with elements is kept in strMeas from index 1, and
                    // each with one or two elements is a station header whose index goes to
                    // indTwo. Example: points A and B, header S1, two observations give
                    // strMeas[1..5] and indTwo[1] = 3.
                    while ((sTemp = sr.ReadLine()) != null)
                    {
                        iPn++;
                        // ShareString fills sTemps from index 1 using the seps separators and
                        // returns the element count in l; a line with l = 0 is skipped.
                        BorderPointMerger.ShareString(sTemp, imax, seps, out l, out sTemps);  // Differ elements of a string
                        if (l != 0)
                        {
                            kMeasur++;
                            strMeas[kMeasur] = sTemp;
                            if (l < 3) { kTwo++; indTwo[kTwo] = kMeasur; }
                        }
                    }
                    sr.Close();
                    // A sentinel one past the last stored line closes the final block; in the
                    // example kTwo becomes 2 and indTwo[2] = 6, so block i runs from indTwo[i-1]
                    // to indTwo[i]-1.
                    kTwo++;
                    indTwo[kTwo] = kMeasur + 1;

                    // Everything before the first header is a known point; in the example GeoCount
                    // = 3 - 1 = 2. With no header at all, the sentinel makes every stored line a
                    // known point.
                    GeoCount = indTwo[1] - 1;

                    // Fewer than two known points ends the method with -99 before fileSource is
                    // written.
                    if (GeoCount < 2) { MessageBox.Show("Basic Points < 2", "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Warning); iCond = -99; str.Close(); return; }
                    // Element 1 is the name, 2 and 3 are X and Y, and Z is read only when exactly
                    // four elements are present, otherwise it stays 0.
                    for (i = 1; i <= GeoCount; i++)
                    {
                        sTemp = strMeas[i];
                        BorderPointMerger.ShareString(sTemp, imax, seps, out l, out sTemps);  // Differ elements of a string
                        if (l != 0)
                        {
                            nameGeo[i] = sTemps[1];
                            GeoX[i] = Convert.ToDouble(sTemps[2]);
                            GeoY[i] = Convert.ToDouble(sTemps[3]);
                            GeoZ[i] = 0;
                            if (l == 4) { GeoZ[i] = Convert.ToDouble(sTemps[4]); }
                        }
                    }
                }
                str.Close();
                // fileSource is recreated; each record is station name, height, observation count
                // k, then per observation name, face, distance, horizontal angle, vertical angle
                // and sight height, the order every later reader depends on.
                if (File.Exists(fileSource)) { File.Delete(fileSource); }

                FileStream fstr = new FileStream(fileSource, FileMode.CreateNew);
                BinaryWriter br = new BinaryWriter(fstr);
                // Block i starts at header line ij and ends at ji, the line before the next header
                // or the sentinel.
                for (i = 2; i <= kTwo; i++)
                {
                    ij = indTwo[i - 1];
                    ji = indTwo[i] - 1;
                    sTemp = strMeas[ij];
                    BorderPointMerger.ShareString(sTemp, imax, seps, out l, out sTemps);  // Differ elements of a string
                    if (l != 0)
                    {
                        statName = sTemps[1];
                        statHeig = 0;
                        // A one-element header gives a height of 0.
                        if (l == 2) { statHeig = Convert.ToDouble(sTemps[2]); }
                        kStation = kStation + 1;
                        nameStat[kStation] = statName;
                        hStat[kStation] = statHeig;
                        xStat[kStation] = 0;
                        yStat[kStation] = 0;
                        zStat[kStation] = 0;
                        // The station takes the coordinates of a known point with the same name,
                        // the last match winning; with no match X, Y and Z stay 0, which the
                        // undefined-station check further down tests for.
                        for (j = 1; j <= GeoCount; j++)
                        {
                            if (nameGeo[j] == statName)
                            {
                                xStat[kStation] = GeoX[j];
                                yStat[kStation] = GeoY[j];
                                zStat[kStation] = GeoZ[j];
                            }
                        }
                        ij = ij + 1;
                        k = 0;
                        for (m = ij; m <= ji; m++)
                        {
                            sTemp = strMeas[m];
                            BorderPointMerger.ShareString(sTemp, imax, seps, out l, out sTemps);  // Differ elements of a string
                            // A line with fewer than five elements is not stored but counted in nC
                            // and echoed into sDiag.
                            if (l < 5) { nC++; sDiag = sDiag + "\n" + "Station " + statName + ": " + sTemp; }
                            else
                            {
                                // Observations are numbered from 1 per station in namePnt and the
                                // parallel arrays, overwriting the previous station's entries.
                                k = k + 1;
                                namePnt[k] = sTemps[1];
                                circPnt[k] = sTemps[2];
                                // With exactly five elements the face becomes "N" and the sight
                                // height is the station height; with six, the sixth element is the
                                // sight height and 0 there again means the station height.
                                if (l == 5) { circPnt[k] = "N"; }
                                distPnt[k] = Convert.ToDouble(sTemps[3]);
                                PointHorizontalAngles[k] = Convert.ToDouble(sTemps[4]);
                                PointVerticalAngles[k] = Convert.ToDouble(sTemps[5]);
                                PointSightHeights[k] = 0;
                                if (l == 5) { PointSightHeights[k] = statHeig; }
                                if (l == 6)
                                {
                                    PointSightHeights[k] = Convert.ToDouble(sTemps[6]);
                                    if (PointSightHeights[k] == 0) { PointSightHeights[k] = statHeig; }
                                }
                            }
                        }
                        if (k > 0)
                        {
                            // this.sTemp is a class field, distinct from the local sTemp, holding
                            // the reference face; it keeps its earlier value when observation 1's
                            // face is not "L", "R" or "N".
                            if (circPnt[1] == "L") { this.sTemp = "L"; }
                            if (circPnt[1] == "R") { this.sTemp = "R"; }
                            if (circPnt[1] == "N") { this.sTemp = "N"; }
                            iPoi = 0;
                            // Odd-numbered observations must all share the face of observation 1;
                            // the first that differs is logged with a question mark.
                            for (m = 1; m <= k; m += 2)
                            {
                                if (circPnt[m] != this.sTemp) { iPoi = m; break; }
                            }
                            if (iPoi > 0) { nC++; sDiag = sDiag + "\n" + "Station " + statName + ": " + namePnt[iPoi] + "  " + circPnt[iPoi] + " ?"; }

                            // The same test for even-numbered observations against observation 2;
                            // with faces L, R, L, L the odd pass passes and observation 4 differs
                            // from R, so it is logged.
                            if (circPnt[2] == "L") { this.sTemp = "L"; }
                            if (circPnt[2] == "R") { this.sTemp = "R"; }
                            if (circPnt[2] == "N") { this.sTemp = "N"; }
                            iPoi = 0;
                            for (m = 2; m <= k; m += 2)
                            {
                                if (circPnt[m] != this.sTemp) { iPoi = m; break; }
                            }
                            if (iPoi > 0) { nC++; sDiag = sDiag + "\n" + "Station " + statName + ": " + namePnt[iPoi] + " " + circPnt[iPoi]; }

                            // Only blocks with at least one stored observation are written to
                            // fileSource.
                            br.Write(statName);
                            br.Write(statHeig);
                            br.Write(k);
                            for (j = 1; j <= k; j++)
                            {
                                br.Write(namePnt[j]);
                                br.Write(circPnt[j]);
                                br.Write(distPnt[j]);
                                // verti keeps the original value because GradToRad writes its
                                // result back into the same array slot by reference; the converted
                                // value is what gets written.
                                verti = PointHorizontalAngles[j];
                                GradToRad(verti, ref PointHorizontalAngles[j]);
                                br.Write(PointHorizontalAngles[j]);
                                verti = PointVerticalAngles[j];
                                GradToRad(verti, ref PointVerticalAngles[j]);
                                br.Write(PointVerticalAngles[j]);
                                br.Write(PointSightHeights[j]);
                            }
                        }
                        else { kStation = kStation - 1; }
                    }
                }
                br.Close();
                fstr.Close();
                // All doubtful lines found while building fileSource are shown in one warning;
                // processing continues regardless.
                if (nC > 0)
                {
                    sDiag = sDiag + "\n" + "                                  ";
                    sDiag = sDiag + "\n" + "REPAIR DATA !";
                    MessageBox.Show(sDiag, "Lines with doubtful data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Output files of later stages are deleted so nothing from an earlier data set
                // survives this load.
                if (File.Exists(fileLine)) { File.Delete(fileLine); }
                if (File.Exists(fileDifer)) { File.Delete(fileDifer); }
                if (File.Exists(fileNode)) { File.Delete(fileNode); }
                if (File.Exists(fileForm)) { File.Delete(fileForm); }
                if (File.Exists(flineTopo)) { File.Delete(flineTopo); }
                if (File.Exists(ferrorNode)) { File.Delete(ferrorNode); }
                if (File.Exists(fgeoPoly)) { File.Delete(fgeoPoly); }
                if (File.Exists(filePoints)) { File.Delete(filePoints); }
                if (File.Exists(flineLine)) { File.Delete(flineLine); }
                if (File.Exists(faddFile)) { File.Delete(faddFile); }
                if (File.Exists(flineFile)) { File.Delete(flineFile); }
                if (File.Exists(fDoubtful)) { File.Delete(fDoubtful); }
                if (File.Exists(fpointFile)) { File.Delete(fpointFile); }
                if (File.Exists(fileCheck)) { File.Delete(fileCheck); }
                if (File.Exists(GeoGeoFilePath)) { File.Delete(GeoGeoFilePath); }
                if (File.Exists(fileInscr)) { File.Delete(fileInscr); }
                if (File.Exists(ftahPoint)) { File.Delete(ftahPoint); }
                if (File.Exists(fGeoInscr)) { File.Delete(fGeoInscr); }
                if (File.Exists(fGeoAll)) { File.Delete(fGeoAll); }

                //  Basic Points File
                FileStream fs = new FileStream(GeoGeoFilePath, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs);
                // The known-point file holds GeoCount, then name, X, Y, Z and code per point;
                // every point loaded here gets code 2.
                bw.Write(GeoCount);
                for (int ig = 1; ig <= GeoCount; ig++)
                {
                    nGeoCode[ig] = 2;
                    bw.Write(nameGeo[ig]);
                    bw.Write(GeoX[ig]);
                    bw.Write(GeoY[ig]);
                    bw.Write(GeoZ[ig]);
                    bw.Write(nGeoCode[ig]);
                }
                bw.Close();
                fs.Close();
                //  Definition whether are all stations defined 
                //  or not
                nP = 0;
                iPoi = 0;
                iSta = 0;
                int nL = -1;
                // A station whose X or Y is still 0 counts as undefined, and fileSource is scanned
                // to see whether another station sights it; nP counts deletions listed in statDel.
                for (m = 1; m <= kStation; m++)
                {
                    if (xStat[m] == 0 || yStat[m] == 0)
                    {
                        if (File.Exists(fileSource) == false) { return; }
                        FileStream fstr1 = new FileStream(fileSource, FileMode.Open, FileAccess.Read);
                        BinaryReader br1 = new BinaryReader(fstr1);
                        if (nL < 0) { nL = 0; }
                        nS = 0;
                        // Every record is read in full even when not needed, since the position of
                        // the next record depends on it.
                        for (i = 1; i <= kStation; i++)
                        {
                            iSta = 0;
                            iPoi = 0;
                            statName = br1.ReadString();
                            statHeig = br1.ReadDouble();
                            // iSta marks a record whose station is a known point and iPoi one with
                            // at least one known target; nL counts records with both, summed over
                            // all these scans.
                            for (j = 1; j <= GeoCount; j++)
                            {
                                if (nameGeo[j] == statName) { iSta = 1; break; }
                            }
                            k = br1.ReadInt32();
                            for (j = 1; j <= k; j++)
                            {
                                namePnt[j] = br1.ReadString();
                                circPnt[j] = br1.ReadString();
                                distPnt[j] = br1.ReadDouble();
                                PointHorizontalAngles[j] = br1.ReadDouble();
                                PointVerticalAngles[j] = br1.ReadDouble();
                                PointSightHeights[j] = br1.ReadDouble();
                                for (n = 1; n <= GeoCount; n++)
                                {
                                    if (nameGeo[n] == namePnt[j]) { iPoi = 1; break; }
                                }
                            }
                            if (iSta > 0 && iPoi > 0) { nL = nL + 1; }
                            // A different station listing station m among its targets sets nS and
                            // ends the scan early, leaving the rest of the file unread.
                            if (nameStat[m] != statName)
                            {
                                nT = 0;
                                for (j = 1; j <= k; j++)
                                {
                                    if (namePnt[j] == nameStat[m]) { nT++; break; }
                                }
                                if (nT > 0) { nS = nS + 1; break; }
                            }
                        }
                        br1.Close();
                        fstr1.Close();
                        // If no other station sights it, the station is recorded in statDel and
                        // reported as deleted.
                        if (nS == 0) { nP++; statDel[nP] = nameStat[m]; sTemp = "Station " + nameStat[m] + " Deleted from Data-Impossible to define coordinates"; MessageBox.Show(sTemp, "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
                    }
                }
                // nL stays -1 when every station is known, so no scan runs. It is only
                // incremented inside the scans for undefined stations; if it is still zero, the
                // method warns and stops with -99 and fileSource keeps every station.
                if (nL == 0) { MessageBox.Show("At least two points with known coordinates which are the ends of one line, have to be present at the initial information", "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Warning); iCond = -99; return; }
                //  Line File
                if (nP > 0)
                {
                    // Deletion takes two copies: fileSource is filtered by name against statDel
                    // into fileAdd, then fileAdd is copied back so later stages keep reading
                    // fileSource.
                    kLine = 0;
                    if (File.Exists(fileSource) == false) { return; }
                    FileStream fstr2 = new FileStream(fileSource, FileMode.Open, FileAccess.Read);
                    BinaryReader br2 = new BinaryReader(fstr2);

                    if (File.Exists(fileAdd)) { File.Delete(fileAdd); }
                    FileStream fstr4 = new FileStream(fileAdd, FileMode.CreateNew);
                    BinaryWriter bw2 = new BinaryWriter(fstr4);
                    for (i = 1; i <= kStation; i++)
                    {
                        statName = br2.ReadString();
                        statHeig = br2.ReadDouble();
                        k = br2.ReadInt32();
                        for (j = 1; j <= k; j++)
                        {
                            namePnt[j] = br2.ReadString();
                            circPnt[j] = br2.ReadString();
                            distPnt[j] = br2.ReadDouble();
                            PointHorizontalAngles[j] = br2.ReadDouble();
                            PointVerticalAngles[j] = br2.ReadDouble();
                            PointSightHeights[j] = br2.ReadDouble();
                        }
                        // nC is reused here as a per-record flag for membership in statDel.
                        nC = 0;
                        for (j = 1; j <= nP; j++)
                        {
                            if (statDel[j] == statName) { nC = nC + 1; break; }
                        }
                        if (nC <= 0)
                        {
                            kLine = kLine + 1;
                            bw2.Write(statName);
                            bw2.Write(statHeig);
                            bw2.Write(k);
                            for (j = 1; j <= k; j++)
                            {
                                bw2.Write(namePnt[j]);
                                bw2.Write(circPnt[j]);
                                bw2.Write(distPnt[j]);
                                bw2.Write(PointHorizontalAngles[j]);
                                bw2.Write(PointVerticalAngles[j]);
                                bw2.Write(PointSightHeights[j]);
                            }
                        }

                    }
                    bw2.Close();
                    fstr4.Close();
                    br2.Close();
                    fstr2.Close();
                    // kStation now equals the number of records kept, which the copy back and the
                    // fileCheck pass need to read the right count.
                    kStation = kLine;

                    if (File.Exists(fileAdd) == false) { return; }
                    FileStream fstr3 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader br3 = new BinaryReader(fstr3);
                    if (File.Exists(fileSource)) { File.Delete(fileSource); }
                    FileStream fstr5 = new FileStream(fileSource, FileMode.CreateNew);
                    BinaryWriter bw3 = new BinaryWriter(fstr5);
                    for (i = 1; i <= kStation; i++)
                    {
                        statName = br3.ReadString();
                        statHeig = br3.ReadDouble();
                        k = br3.ReadInt32();
                        for (j = 1; j <= k; j++)
                        {
                            namePnt[j] = br3.ReadString();
                            circPnt[j] = br3.ReadString();
                            distPnt[j] = br3.ReadDouble();
                            PointHorizontalAngles[j] = br3.ReadDouble();
                            PointVerticalAngles[j] = br3.ReadDouble();
                            PointSightHeights[j] = br3.ReadDouble();
                        }

                        bw3.Write(statName);
                        bw3.Write(statHeig);
                        bw3.Write(k);
                        for (j = 1; j <= k; j++)
                        {
                            bw3.Write(namePnt[j]);
                            bw3.Write(circPnt[j]);
                            bw3.Write(distPnt[j]);
                            bw3.Write(PointHorizontalAngles[j]);
                            bw3.Write(PointVerticalAngles[j]);
                            bw3.Write(PointSightHeights[j]);
                        }

                    }
                    bw3.Close();
                    fstr5.Close();
                    br3.Close();
                    fstr3.Close();
                }

                if (File.Exists(fileSource) == false) { return; }
                FileStream fs4 = new FileStream(fileSource, FileMode.Open, FileAccess.Read);
                BinaryReader br4 = new BinaryReader(fs4);
                if (File.Exists(fileCheck)) { File.Delete(fileCheck); }
                FileStream fs5 = new FileStream(fileCheck, FileMode.CreateNew);
                BinaryWriter bw4 = new BinaryWriter(fs5);

                // fileCheck holds the station count, then per station its name, observation count
                // and each target's name and distance; heights, faces and angles are left out.
                bw4.Write(kStation);
                for (i = 1; i <= kStation; i++)
                {
                    statName = br4.ReadString();
                    statHeig = br4.ReadDouble();
                    k = br4.ReadInt32();
                    for (j = 1; j <= k; j++)
                    {
                        namePnt[j] = br4.ReadString();
                        circPnt[j] = br4.ReadString();
                        distPnt[j] = br4.ReadDouble();
                        PointHorizontalAngles[j] = br4.ReadDouble();
                        PointVerticalAngles[j] = br4.ReadDouble();
                        PointSightHeights[j] = br4.ReadDouble();
                    }

                    bw4.Write(statName);
                    bw4.Write(k);
                    for (j = 1; j <= k; j++)
                    {
                        bw4.Write(namePnt[j]);
                        bw4.Write(distPnt[j]);
                    }
                }
                br4.Close();
                fs4.Close();
                bw4.Close();
                fs5.Close();
                return;
            }
            else
            {
                // A cancelled dialog writes nothing and reports -99.
                iCond = -99;
            }
        }
    }
}
