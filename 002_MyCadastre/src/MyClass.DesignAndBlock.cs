/*
 * Persists the cadastre editor's in-memory geometry to binary files and loads it back. The
 * geometry covers project polygons, lines, points and topology, per-action undo snapshots,
 * heights, triangulation, contours, final parcels, the border and vertices. Every method works on
 * the shared arrays and counters of the partial class, mostly with 1-based indices, and keeps each
 * object's vertices in one flat coordinate array addressed by a start/end index pair. Writers
 * delete the target file and recreate it, so each save fully replaces the previous content.
 * Readers catch any exception, log it to the console and keep whatever was read before the
 * failure. BlockSelect ties the parcel files together by matching picked points to parcels and
 * collecting the parcels that fall inside them.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyCadastre
{
    public partial class MyClass
    {  
        /// <summary>
        /// Reads the layout written by KeepPolyProj: a polygon count, then for each polygon its
        /// stored start index, end index, point count and that many X/Y pairs. The vertices are
        /// appended one after another into xPolProj/yPolProj starting at index 1, using xAdd/yAdd
        /// as a per-polygon scratch buffer.
        /// </summary>
        public void PolyProjLoad()
        {
            int iCol = 0;
            // j is the running position in the flat vertex arrays across all polygons, so it is
            // declared outside the polygon loop and never reset.
            int j = 0, k;

            // Reset first so a missing file leaves zero polygons loaded rather than a stale count.
            kPolyProj = 0;
            int n1, n2;
            if (File.Exists(fpolyProj))
            {
                FileStream f = new FileStream(fpolyProj, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                try
                {
                    kPolyProj = reader.ReadInt32();
                    for (int i = 1; i <= kPolyProj; i++)
                    {
                        PolyKey1[i] = reader.ReadInt32();
                        PolyEnd[i] = reader.ReadInt32();
                        n1 = PolyKey1[i];
                        n2 = PolyEnd[i];

                        // The stored point count, not the stored start/end pair, decides how many
                        // coordinates are consumed, so a file whose ranges disagree with the
                        // counts still reads in step.
                        iCol = reader.ReadInt32();
                        PolyPointCount[i] = iCol;
                        for (int q = 1; q <= iCol; q++)
                        {
                            xAdd[q] = reader.ReadDouble();
                            yAdd[q] = reader.ReadDouble();
                            j++;
                            xPolProj[j] = xAdd[q];
                            yPolProj[j] = yAdd[q];
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    reader.Close();
                    f.Close();
                }

                // The stored start/end indices are discarded and rebuilt from the point counts, so
                // the ranges always match the packed order used above. For example, counts 4 and 3
                // give polygon 1 indices 1..4 and polygon 2 indices 5..7.
                if (kPolyProj > 0)
                {
                    PolyKey1[1] = 1;
                    PolyEnd[1] = PolyPointCount[1];
                    if (kPolyProj > 1)
                    {
                        for (k = 2; k <= kPolyProj; k++)
                        {
                            PolyKey1[k] = PolyEnd[k - 1] + 1;
                            PolyEnd[k] = PolyEnd[k - 1] + PolyPointCount[k];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the topology lines: the line count, then for each line its RadTopo value, its
        /// start and end index into xLinTopo/yLinTopo, and the coordinates in that inclusive range.
        /// With no lines it returns before touching the file, so an earlier file on disk is kept.
        /// </summary>
        public void KeepTopoProj()
        {
            int i, k;

            if (kTopoProj == 0)
                return; 
            if (File.Exists(ftopoProj))
                File.Delete(ftopoProj);

            // CreateNew would throw if the file still existed, which is why the delete above must
            // come first.
            FileStream f = new FileStream(ftopoProj, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);

            writer.Write(kTopoProj);

            for (i = 1; i <= kTopoProj; i++)
            {
                writer.Write(RadTopo[i]);
                writer.Write(ProjectTopoKey1[i]);
                writer.Write(ProjectTopoKey2[i]);
                int l1 = ProjectTopoKey1[i];
                int l2 = ProjectTopoKey2[i];
                for (k = l1; k <= l2; k++)
                {
                    writer.Write(xLinTopo[k]);
                    writer.Write(yLinTopo[k]);
                }
            }
            writer.Close();
            f.Close();
        }

        /// <summary>
        /// Saves the project lines with the count followed by, per line, iLongProj, RadProj, the
        /// radius point, the start and end index, then the coordinates from start to end inclusive.
        /// Unlike KeepTopoProj it writes even when kLineProj is zero, leaving a file that holds
        /// only the count 0.
        /// </summary>
        public void KeepProjLine()
        {
            int i, k, l1, l2;

            if (File.Exists(flineProj))
                File.Delete(flineProj);

            FileStream f = new FileStream(flineProj, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);

            writer.Write(kLineProj);
            for (i = 1; i <= kLineProj; i++)
            {
                writer.Write(iLongProj[i]);
                writer.Write(RadProj[i]);
                writer.Write(xRadProj[i]);
                writer.Write(yRadProj[i]);
                writer.Write(LineStartIndex[i]);
                writer.Write(LineEndIndex[i]);
                l1 = LineStartIndex[i];
                l2 = LineEndIndex[i];
                for (k = l1; k <= l2; k++)
                {
                    writer.Write(xLinProj[k]);
                    writer.Write(yLinProj[k]);
                }
            }
            writer.Close();
            f.Close();
        }

        /// <summary>
        /// PointProjCount is the highest zero-based index rather than a count: records
        /// 0..PointProjCount are written, so a value of 2 writes three points, and -1 means no
        /// points.
        /// </summary>
        public void KeepPointProj()
        {
            int i;

            if (File.Exists(fpointProj))
                File.Delete(fpointProj);

            FileStream f = new FileStream(fpointProj, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);

            writer.Write(PointProjCount);
            // For an empty set the file holds only the -1, and kProjInput is written only after at
            // least one point record.
            if (PointProjCount > -1)
            {
                for (i = 0; i <= PointProjCount; i++)
                {
                    writer.Write(nameProj[i]);
                    writer.Write(xProj[i]);
                    writer.Write(yProj[i]);
                    writer.Write(zProj[i]);
                    writer.Write(nProj1[i]);
                    writer.Write(nProj2[i]);
                }
                writer.Write(kProjInput);
            }
            writer.Close();
            f.Close();
        }
        /// <summary>
        /// Writes the layout PolyProjLoad reads, which includes an explicit point count per polygon
        /// that the loader relies on. The vertices of each polygon are first copied from its
        /// start..end range into xAdd/yAdd from index 1.
        /// </summary>
        public void KeepPolyProj()
        {
            int n1 = 0, n2 = 0; int k = 0;
            int t1, t2;
            int i;

            // With no polygons the method returns before deleting, so the previous file is left on
            // disk.
            if (kPolyProj == 0)
                return;

            if (File.Exists(fpolyProj))
                File.Delete(fpolyProj);

            FileStream f = new FileStream(fpolyProj, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);

            writer.Write(kPolyProj);
            for (i = 1; i <= kPolyProj; i++)
            {
                writer.Write(PolyKey1[i]); writer.Write(PolyEnd[i]);
                n1 = PolyKey1[i];
                n2 = PolyEnd[i];
                // k counts the copied vertices and ends as end - start + 1. For start 5 and end 7
                // it writes 3 followed by three X/Y pairs.
                k = 0;
                for (t1 = n1; t1 <= n2; t1++)
                {
                    k++;
                    xAdd[k] = xPolProj[t1];
                    yAdd[k] = yPolProj[t1];
                }
                writer.Write(k);
                for (t2 = 1; t2 <= k; t2++)
                {
                    writer.Write(xAdd[t2]);
                    writer.Write(yAdd[t2]);
                }
            }
            writer.Close();
            f.Close();
        }

        /// <summary>
        /// Writes one cancelled-lines snapshot per action: the file name is flineCancel plus "."
        /// and the action number, so action 3 goes to a file ending in ".3" and earlier actions'
        /// files remain. Each line is stored as its start index, end index and RadCanc value, then
        /// its coordinates in that range.
        /// </summary>
        public void KeepLineCancel(int nAction)
        {
            int n1 = 0, n2 = 0;
            int t1, t2;
            string sTemp = "";
            int i;

            // With no cancelled lines no snapshot file is created or replaced for this action.
            if (kLineCancel == 0)
                return;

            sTemp = flineCancel;
            sTemp = sTemp + "." + String.Format("{0}", nAction);

            if (File.Exists(sTemp))
                File.Delete(sTemp);

            FileStream f = new FileStream(sTemp, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);

            writer.Write(kLineCancel);
            for (i = 1; i <= kLineCancel; i++)
            {
                writer.Write(kLinCanc1[i]);
                writer.Write(kLinCanc2[i]);
                writer.Write(RadCanc[i]);
                n1 = kLinCanc1[i];
                n2 = kLinCanc2[i];
                for (t1 = n1; t1 <= n2; t1++)
                {
                    writer.Write(xLinCanc[t1]);
                    writer.Write(yLinCanc[t1]);
                }
            }
            writer.Close();
            f.Close();
        }

        /// <summary>
        /// Same per-action snapshot scheme and record layout as KeepLineCancel, applied to the new
        /// lines held in kLinNew1/kLinNew2, RadNew and xLinNew/yLinNew.
        /// </summary>
        public void KeepLineNew(int nAction)
        {
            int n1 = 0, n2 = 0;
            int t1, t2;
            string sTemp = "";
            int i;

            if (kLineNew == 0)
                return;

            sTemp = flineNew;
            sTemp = sTemp + "." + String.Format("{0}", nAction);

            if (File.Exists(sTemp))
                File.Delete(sTemp);

            FileStream f = new FileStream(sTemp, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);

            writer.Write(kLineNew);
            for (i = 1; i <= kLineNew; i++)
            {
                writer.Write(kLinNew1[i]);
                writer.Write(kLinNew2[i]);
                writer.Write(RadNew[i]);
                n1 = kLinNew1[i];
                n2 = kLinNew2[i];
                for (t1 = n1; t1 <= n2; t1++)
                {
                    writer.Write(xLinNew[t1]);
                    writer.Write(yLinNew[t1]);
                }
            }
            writer.Close();
            f.Close();
        }

        /// <summary>
        /// Writes the per-action snapshot of cancelled polygons, suffixed with the action number
        /// like the line snapshots. Each record holds only the name, label point and the two area
        /// values, with no vertex coordinates.
        /// </summary>
        public void KeepPolyCancel(int nAction)
        {
            string sTemp = "";
            int i;

            if (kPolyCancel == 0)
                return;

            sTemp = fpolyCancel;
            sTemp = sTemp + "." + String.Format("{0}", nAction);

            if (File.Exists(sTemp))
                File.Delete(sTemp);

            FileStream f = new FileStream(sTemp, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);

            writer.Write(kPolyCancel);
            for (i = 1; i <= kPolyCancel; i++)
            {
                writer.Write(nameCanc[i]);
                writer.Write(xLabCanc[i]);
                writer.Write(yLabCanc[i]);
                writer.Write(aCalcCanc[i]);
                writer.Write(aLegCanc[i]);
            }
            writer.Close();
            f.Close();
        }

        /// <summary>
        /// Restores the polygon state saved for action nPrevAct from factPoly plus "." and the
        /// action number. Per polygon it reads the name, label point, the areaPol and areaLeg
        /// values, the vertex range, the vertices at their stored indices and one integer into the
        /// caller's kPolInside. After the polygons come kInter and kInter pairs for PolyIndex and
        /// indInter.
        /// </summary>
        public void PolyActPrev(ref int[] kPolInside, int nPrevAct)
        {
            int n1 = 0, n2 = 0;
            int t1, t2;
            string sTemp = "";

            sTemp = factPoly;
            sTemp = sTemp + "." + String.Format("{0}", nPrevAct);

            // A missing snapshot leaves kPolyPrev at 0. On a read failure the count already read
            // stays set even though later entries were not filled.
            kPolyPrev = 0;
            if (File.Exists(sTemp))
            {
                FileStream f = new FileStream(sTemp, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                try
                {
                    kPolyPrev = reader.ReadInt32();
                    for (int i = 1; i <= kPolyPrev; i++)
                    {
                        namePoly[i] = reader.ReadString();
                        LabelX[i] = reader.ReadDouble();
                        LabelY[i] = reader.ReadDouble();
                        areaPol[i] = reader.ReadDouble();
                        areaLeg[i] = reader.ReadDouble();
                        kPol1[i] = reader.ReadInt32();
                        kPol2[i] = reader.ReadInt32();
                        n1 = kPol1[i];
                        n2 = kPol2[i];
                        // The vertices are placed at their stored global indices rather than
                        // packed, so the file's start/end values must fit the
                        // PolyPointX/PolyPointY arrays.
                        for (t1 = n1; t1 <= n2; t1++)
                        {
                            PolyPointX[t1] = reader.ReadDouble();
                            PolyPointY[t1] = reader.ReadDouble();
                        }
                        kPolInside[i] = reader.ReadInt32();
                    }
                    kInter = reader.ReadInt32();
                    if (kInter > 0)
                    {
                        for (t2 = 1; t2 <= kInter; t2++)
                        {
                            PolyIndex[t2] = reader.ReadInt32();
                            indInter[t2] = reader.ReadInt32();
                        }
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    reader.Close();
                    f.Close();
                }
            }
        }

        /// <summary>
        /// Removes the last recorded action from the action listing file. Every string record is
        /// loaded into sTemp from index 1, and the line index of each record that splits into
        /// exactly two fields with a number above 10 at field index 1 is stored in nStrok. The file
        /// is then rewritten without the last such marker and all lines after it.
        /// </summary>
        public void KeepListing(string[] sTemp, int[] nStrok)
        {
            string[] strok;
            int iCol;
            int num = 0;
            int tcount = 50;
            int nEm = 0;
            string record = "";
            int stroka = 0;
            int stroka1 = 0;
            int number1 = 0;
            int i;
           
            if (File.Exists(flistAction))
            {
                FileStream f = new FileStream(flistAction, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                try
                {
                    // BinaryReader.ReadString does not return null at end of stream, so the loop
                    // ends when the read throws at end of file and the catch block absorbs it. A
                    // non-numeric second field makes Convert.ToInt32 throw and ends the read the
                    // same way.
                    while ((record = reader.ReadString()) != null)
                    {
                        stroka++;
                        sTemp[stroka] = record;
                        CadastreFileStore.ShareString(record, tcount, seps, out iCol, out strok);
                        if (iCol == 2)
                        {
                            nEm = System.Convert.ToInt32(strok[1]);
                            if (nEm > 10)
                            {
                                number1++;
                                nStrok[number1] = stroka;
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    reader.Close();
                    f.Close();
                }

            }
            // With exactly one marker the whole listing is replaced by a single record "0". With
            // no marker the file is left as it was.
            if (number1 == 1)
            {
                if (File.Exists(flistAction))
                    File.Delete(flistAction);

                FileStream f = new FileStream(flistAction, FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter(f);

                record = "0";
                writer.Write(record);
                writer.Close();
                f.Close();
            }

            if (number1 > 1)
            {
                stroka1 = nStrok[number1] - 1;
                if (File.Exists(flistAction))
                    File.Delete(flistAction);

                FileStream f = new FileStream(flistAction, FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter(f);
                stroka = 1;
                while (stroka <= stroka1)
                {
                    writer.Write(sTemp[stroka]);
                    stroka++;
                }
                writer.Close();
                f.Close();
            }
        }
        /// <summary>
        /// Loads the height points from fileHeight and computes the X, Y and Z extents while
        /// reading. kHeight is the last zero-based index, so kHeight + 1 records are read; a stored
        /// 4 reads records 0..4.
        /// </summary>
        public void PointHeight()
        {
            double dTemp1;
            int i;

            kHeight = 0;
            Cursor.Current = Cursors.WaitCursor;
            // Each minimum starts at a large positive value and each maximum at a large negative
            // one, so the first point read replaces all six.
            xmin = 9.9999999E6;
            ymin = 9.9999999E6;
            xmax = -9.9999999E6;
            ymax = -9.9999999E6;
            zmin = 9.9999999E6;
            zmax = -9.9999999E6;

            if (File.Exists(fileHeight))
            {
                FileStream f = new FileStream(fileHeight, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                try
                {
                    kHeight = reader.ReadInt32();
                    for (i = 0; i <= kHeight; i++)
                    {
                        nameHeig[i] = reader.ReadString();
                        xHeig[i] = reader.ReadDouble();
                        yHeig[i] = reader.ReadDouble();
                        zHeig[i] = reader.ReadDouble();
                        if (xHeig[i] < xmin) xmin = xHeig[i];
                        if (yHeig[i] < ymin) ymin = yHeig[i];
                        if (zHeig[i] < zmin) zmin = zHeig[i];
                        if (xHeig[i] > xmax) xmax = xHeig[i];
                        if (yHeig[i] > ymax) ymax = yHeig[i];
                        if (zHeig[i] > zmax) zmax = zHeig[i];
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // After a failure kHeight is set to 0, but the extents and arrays keep the
                    // values read so far.
                    kHeight = 0;
                }
                finally
                {
                    reader.Close();
                    f.Close();
                }

                // Assigns 1-based sequence numbers, so point 0 gets 1. This runs even after a read
                // failure, where it numbers only point 0.
                for (i = 0; i <= kHeight; i++)
                    nHeig[i] = i + 1;
            }

        }

        /// <summary>
        /// Reads a triangulation point file into nTre/xTre/yTre/zTre from index 1. The four leading
        /// doubles are read only to move past them, and their values are discarded.
        /// </summary>
        public void TriangInput(string fileTrian)
        {
            double dTemp1;
            int i;

            Cursor.Current = Cursors.WaitCursor;
            kTriang = 0;
            if (File.Exists(fileTrian))
            {
                FileStream f = new FileStream(fileTrian, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                try
                {
                    dTemp1 = reader.ReadDouble();
                    dTemp1 = reader.ReadDouble();
                    dTemp1 = reader.ReadDouble();
                    dTemp1 = reader.ReadDouble();
                    kTriang = reader.ReadInt32();
                    for (i = 1; i <= kTriang; i++)
                    {
                        nTre[i] = reader.ReadInt32();
                        xTre[i] = reader.ReadDouble();
                        yTre[i] = reader.ReadDouble();
                        zTre[i] = reader.ReadDouble();
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // Resetting the count on failure makes callers see no points rather than a
                    // partly filled set.
                    kTriang = 0;
                }
                finally
                {
                    reader.Close();
                    f.Close();
                }
            }
        }
        /// <summary>
        /// Loads contours into the flat xCont/yCont arrays after reading the section value hSect
        /// and the contour count. Each contour's stored number is one less than its vertex count,
        /// and its range starts right after the previous contour's end. This depends on kCont2[0]
        /// holding the base offset; with it at 0, values 3 and 2 give ranges 1..4 and 5..7.
        /// </summary>
        public void ContoursInput()
        {
            int i, nCavei;

            Cursor.Current = Cursors.WaitCursor;
            kCavei = 0;
            if (File.Exists(fileContour))
            {
                FileStream f = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                try
                {
                    hSect = reader.ReadDouble();
                    kCavei = reader.ReadInt32();
                    for (int k = 1; k <= kCavei; k++)
                    {
                        nCavei = reader.ReadInt32();
                        kCont1[k] = kCont2[k - 1] + 1;
                        kCont2[k] = kCont2[k - 1] + nCavei + 1;
                        for (int m = kCont1[k]; m <= kCont2[k]; m++)
                        {
                            xCont[m] = reader.ReadDouble();
                            yCont[m] = reader.ReadDouble();
                        }
                        // These four doubles, two integers and the second point list that follow
                        // each contour are read only to keep the stream in step. The list goes
                        // into xAdd/yAdd indices 0..nCavei and is overwritten by the next contour.
                        double dTemp1 = reader.ReadDouble();
                        double dTemp2 = reader.ReadDouble();
                        double dTemp3 = reader.ReadDouble();
                        double dTemp4 = reader.ReadDouble();
                        int iTemp1 = reader.ReadInt32();
                        int iTemp2 = reader.ReadInt32();
                        nCavei = reader.ReadInt32();
                        for (int m = 0; m <= nCavei; m++)
                        {
                            xAdd[m] = reader.ReadDouble();
                            yAdd[m] = reader.ReadDouble();
                        }


                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    reader.Close();
                    f.Close();
                }
            }
        }
        /// <summary>
        /// Handles final-parcel files by mode. Mode 1 writes the Final* arrays and mode 2 writes
        /// the working namePoly/LabelX/areaPol/PolyPoint arrays in the same layout. Mode 3 reads
        /// that layout back into the Final* arrays, so a file from either writer loads as final
        /// parcels. Any other iParam does nothing.
        /// </summary>
        public void LoadKeepPoly(int iParam, string fileName)
        {
            int n1, n2;
            int t1, t2;

            if (iParam == 1)
            {
                // With no parcels the write is skipped and an existing file is kept.
                if (kPoly < 1) return;
                if (File.Exists(fileName))
                    File.Delete(fileName);

                FileStream f = new FileStream(fileName, FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter(f);

                writer.Write(kPoly);
                for (int i = 1; i <= kPoly; i++)
                {
                    writer.Write(namePolyFin[i]);
                    writer.Write(FinalLabelX[i]);
                    writer.Write(FinalLabelY[i]);
                    writer.Write(arCalcFin[i]);
                    writer.Write(FinalPolyKey1[i]);
                    writer.Write(FinalEndIndex[i]);
                    n1 = FinalPolyKey1[i];
                    n2 = FinalEndIndex[i];
                    for (int k = n1; k <= n2; k++)
                    {
                        writer.Write(FinalPolyX[k]);
                        writer.Write(FinalPolyY[k]);
                    }
                }
                writer.Close();
                f.Close();
            }

            if (iParam == 2)
            {
                if (kPoly < 1) return;
                if (File.Exists(fileName))
                    File.Delete(fileName);

                FileStream f = new FileStream(fileName, FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter(f);

                writer.Write(kPoly);
                for (int i = 1; i <= kPoly; i++)
                {
                    writer.Write(namePoly[i]);
                    writer.Write(LabelX[i]);
                    writer.Write(LabelY[i]);
                    writer.Write(areaPol[i]);
                    writer.Write(kPol1[i]);
                    writer.Write(kPol2[i]);
                    n1 = kPol1[i];
                    n2 = kPol2[i];
                    for (int k = n1; k <= n2; k++)
                    {
                        writer.Write(PolyPointX[k]);
                        writer.Write(PolyPointY[k]);
                    }
                }
                writer.Close();
                f.Close();
            }

            if (iParam == 3)
            {
                // kPoly is reset before the existence check, so a missing file reads as zero
                // parcels.
                kPoly = 0;
                if (File.Exists(fileName))
                {
                    FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    BinaryReader reader = new BinaryReader(f);
                    try
                    {
                        kPoly = reader.ReadInt32();
                        for (int i = 1; i <= kPoly; i++)
                        {
                            namePolyFin[i] = reader.ReadString();
                            FinalLabelX[i] = reader.ReadDouble();
                            FinalLabelY[i] = reader.ReadDouble();
                            arCalcFin[i] = reader.ReadDouble();
                            FinalPolyKey1[i] = reader.ReadInt32();
                            FinalEndIndex[i] = reader.ReadInt32();
                            n1 = FinalPolyKey1[i];
                            n2 = FinalEndIndex[i];
                            for (int k = n1; k <= n2; k++)
                            {
                                FinalPolyX[k] = reader.ReadDouble();
                                FinalPolyY[k] = reader.ReadDouble();
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        reader.Close();
                        f.Close();
                    }

                }

            }

        }
        /// <summary>
        /// Mode 1 writes the border and mode 2 reads it back; other values do nothing. kBorder is
        /// the last zero-based vertex index, so kBorder + 1 points follow the sArea and arExter
        /// values.
        /// </summary>
        public void KeepLoadBorder(int iParam)
        {
            int i;

            if (iParam == 1)
            {
                if (File.Exists(fileBorder))
                    File.Delete(fileBorder);

                FileStream f = new FileStream(fileBorder, FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter(f);

                writer.Write(kBorder);
                writer.Write(sArea);
                writer.Write(arExter);
                for (i = 0; i <= kBorder; i++)
                {
                    writer.Write(xBorder[i]);
                    writer.Write(yBorder[i]);
                }
                writer.Close();
                f.Close();
            }
            if (iParam == 2)
            {
                // Zeroing before the existence check means a missing file leaves no border rather
                // than the previous one.
                kBorder = 0;
                if (File.Exists(fileBorder))
                {
                    FileStream f = new FileStream(fileBorder, FileMode.Open, FileAccess.Read);
                    BinaryReader reader = new BinaryReader(f);
                    try
                    {
                        kBorder = reader.ReadInt32();
                        sArea = reader.ReadDouble();
                        arExter = reader.ReadDouble();
                        for (i = 0; i <= kBorder; i++)
                        {
                            xBorder[i] = reader.ReadDouble();
                            yBorder[i] = reader.ReadDouble();
                        }

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        reader.Close();
                        f.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Note the reversed mode numbering compared with KeepLoadBorder: here 1 reads fVertex and
        /// 2 writes it. Vertices are stored from index 1 as number, name and X/Y/Z.
        /// </summary>
        public void VertexLoadKeep(int iParam)
        {
            int tor, i;
            double dTemp1;

            if (iParam == 1)
            {
                kVert = 0;
                if (File.Exists(fVertex))
                {
                    FileStream f = new FileStream(fVertex, FileMode.Open, FileAccess.Read);
                    BinaryReader reader = new BinaryReader(f);
                    try
                    {
                        kVert = reader.ReadInt32();
                        if (kVert > 0)
                        {
                            for (tor = 1; tor <= kVert; tor++)
                            {
                                nVert[tor] = reader.ReadInt32();
                                nameVert[tor] = reader.ReadString();
                                xVert[tor] = reader.ReadDouble();
                                yVert[tor] = reader.ReadDouble();
                                zVert[tor] = reader.ReadDouble();

                            }
                        }

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        reader.Close();
                        f.Close();
                    }
                }
            }
            if (iParam == 2)
            {
                if (File.Exists(fVertex))
                    File.Delete(fVertex);

                FileStream f = new FileStream(fVertex, FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter(f);

                writer.Write(kVert);
                // The count is always written, so an empty vertex set still produces a valid file
                // holding just 0.
                if (kVert > 0)
                {
                    for (i = 1; i <= kVert; i++)
                    {
                        writer.Write(nVert[i]);
                        writer.Write(nameVert[i]);
                        writer.Write(xVert[i]);
                        writer.Write(yVert[i]);
                        writer.Write(zVert[i]);
                    }
                }
                writer.Close();
                f.Close();
            }
        }

        /// <summary>
        /// For each picked point this method finds the final parcel whose label is nearest, appends
        /// that parcel to fileBlock and treats its outline as the selection area. It then collects
        /// every other parcel whose label point in_out reports inside that outline. The collected
        /// parcels go to fpolyInter and the Inter* arrays, and kInter becomes their number. The
        /// parcels file is reread from fileName for every point, and fileAdd serves as a one-parcel
        /// buffer for the current best match.
        /// </summary>
        public void BlockSelect(int kSel, double[] xSel, double[] ySel, string fileName, string fileBlock,
           double[] xa, double[] ya)
        {
            string sTemp = "";
            int i, j, k, l, m, n, t;
            // jTemp holds the collected parcel numbers from index 1, up to t, and grows by
            // doubling when full.
            int[] jTemp = new int[50];
           
            if (kSel == 0)
                return;

            
             double name, nameX, nameY, diag;
             int number, count, tCount;
            // Deleting double points
            if (kSel > 1)
            {
                // Merges picked points closer than 0.1 units to an earlier kept point: a later
                // point at (100.05, 200) after (100, 200) is zeroed. A point at exactly (0, 0)
                // serves as the removed mark, so it is skipped as well.
                for (number = 1; number < kSel; number++)
                {
                    if (xSel[number] != 0 || ySel[number] != 0)
                    {
                        tCount = number + 1;
                        for (count = tCount; count <= kSel; count++)
                        {
                            if (xSel[count] != 0 || ySel[count] != 0)
                            {
                                nameX = xSel[count] - xSel[number];
                                nameY = ySel[count] - ySel[number];
                                diag = Math.Sqrt(nameX * nameX + nameY * nameY);
                                if (diag < 0.1)
                                {
                                    xSel[count] = 0; ySel[count] = 0;
                                }
                            }
                        }
                    }
                }
                // Packs the surviving points to the front from index 1 and shortens kSel to their
                // number, so three points with the middle one removed become two.
                k = 0;
                for (number = 1; number <= kSel; number++)
                {
                    if (xSel[number] != 0 || ySel[number] != 0)
                    {
                        k++;
                        xSel[k] = xSel[number];
                        ySel[k] = ySel[number];
                    }
                }
                kSel = k;
            }

            t = 0; n = 0;
            if (File.Exists(fileBlock))
                File.Delete(fileBlock);

            FileStream f = new FileStream(fileBlock, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(f);
                // The header is the deduplicated point count, while a parcel record follows only
                // for points where the parcels file and fileAdd were present.
                writer.Write(kSel);
            for (int mm = 1; mm <= kSel; mm++)
            {
                // searching nearest parcel for point 
                name = 9.9999999E6;
                if (File.Exists(fileName))
                {
                    FileStream f1 = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    BinaryReader reader = new BinaryReader(f1);
                    try
                    {
                        kPoly = reader.ReadInt32();
                        for (i = 1; i <= kPoly; i++)
                        {
                            namePolyFin[i] = reader.ReadString();
                            FinalLabelX[i] = reader.ReadDouble();
                            FinalLabelY[i] = reader.ReadDouble();
                            arCalcFin[i] = reader.ReadDouble();
                            FinalPolyKey1[i] = reader.ReadInt32();
                            FinalEndIndex[i] = reader.ReadInt32();
                            j = FinalPolyKey1[i];
                            k = FinalEndIndex[i];
                            for (l = j; l <= k; l++)
                            {
                                FinalPolyX[l] = reader.ReadDouble();
                                FinalPolyY[l] = reader.ReadDouble();
                            }
                            nameX = xSel[mm] - FinalLabelX[i];
                            nameY = ySel[mm] - FinalLabelY[i];
                            diag = Math.Sqrt(nameX * nameX + nameY * nameY);
                            // Each closer label rewrites fileAdd with that parcel, so after the
                            // loop it holds the nearest parcel. n keeps that parcel's number for
                            // excluding it later.
                            if (name > diag)
                            {
                                name = diag;
                                n = i;
                                if (File.Exists(fileAdd))
                                    File.Delete(fileAdd);
                                FileStream f2 = new FileStream(fileAdd, FileMode.CreateNew);
                                BinaryWriter writer2 = new BinaryWriter(f2);
                                writer2.Write(namePolyFin[i]);
                                writer2.Write(FinalLabelX[i]);
                                writer2.Write(FinalLabelY[i]);
                                writer2.Write(arCalcFin[i]);
                                writer2.Write(j);
                                writer2.Write(k);
                                for (l = j; l <= k; l++)
                                {
                                    writer2.Write(FinalPolyX[l]);
                                    writer2.Write(FinalPolyY[l]);
                                }
                                writer2.Close();
                                f2.Close();
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        reader.Close();
                        f1.Close();
                    }

                    if (File.Exists(fileAdd))
                    {
                        FileStream f3 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                        BinaryReader reader3 = new BinaryReader(f3);
                        // The fields are read back in the order they were written, so name, nameX
                        // and nameY now carry the label X, label Y and area and are copied
                        // unchanged into the block file.
                        sTemp = reader3.ReadString();
                        name = reader3.ReadDouble();
                        nameX = reader3.ReadDouble();
                        nameY = reader3.ReadDouble();
                        j = reader3.ReadInt32();
                        k = reader3.ReadInt32();
                        for (l = j; l <= k; l++)
                        {
                            FinalPolyX[l] = reader3.ReadDouble();
                            FinalPolyY[l] = reader3.ReadDouble();
                        }
                        reader3.Close();
                        f3.Close();

                        writer.Write(sTemp);
                        writer.Write(name); writer.Write(nameX);
                        writer.Write(nameY);
                        writer.Write(j); writer.Write(k);
                        for (l = j; l <= k; l++)
                        {
                            writer.Write(FinalPolyX[l]);
                            writer.Write(FinalPolyY[l]);
                        }
                       

                        // Copies the nearest parcel's outline into xa/ya from index 0; count ends
                        // as the last index, which is the value passed to in_out.
                        count = -1;
                        for (m = j; m <= k; m++)
                        {
                            count++;
                            xa[count] = FinalPolyX[m];
                            ya[count] = FinalPolyY[m];
                        }

                        // Finding all other parcels which are selected
                        if (File.Exists(fileName))
                        {
                            FileStream f4 = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                            BinaryReader reader4 = new BinaryReader(f4);
                            try
                            {
                                // Only the count is read from this stream; the label points tested
                                // come from the FinalLabelX/FinalLabelY arrays filled during the
                                // nearest-parcel pass above.
                                kPoly = reader4.ReadInt32();
                                for (int ii = 1; ii <= kPoly; ii++)
                                {
                                    if (n != ii)
                                    {
                                        tCount = CadastreFileStore.in_out(count, ref xa, ref ya, FinalLabelX[ii], FinalLabelY[ii]);
                                        // The IndexOf search covers jTemp[1..t], so a parcel
                                        // inside the areas of several picked points is stored
                                        // once. With t at 0 the search range is empty and finds
                                        // nothing.
                                        if (tCount > 0 && Array.IndexOf(jTemp, ii, 1, t) < 0)
                                        {
                                            t++;
                                            if (t >= jTemp.Length) Array.Resize(ref jTemp, jTemp.Length * 2);
                                            jTemp[t] = ii;
                                        }
                                    }

                                }

                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("The Read operation failed as expected.");
                            }
                            finally
                            {
                                reader4.Close();
                                f4.Close();
                            }

                        }// Existing fileName
                    }



                }// Polygons file exist.

            }// main part

            writer.Close();
            f.Close();
            

            // Writes fpolyInter only when some parcel was collected. Parcels are emitted in their
            // numbering order from 1 to kPoly, not in the order they were found.
            if (t > 0)
            {
                if (File.Exists(fpolyInter))
                    File.Delete(fpolyInter);

                FileStream f5 = new FileStream(fpolyInter, FileMode.CreateNew);
                BinaryWriter writer5 = new BinaryWriter(f5);

                writer5.Write(t);
                for (i = 1; i <= kPoly; i++)
                {
                    tCount = 0;
                    for (j = 1; j <= t; j++)
                    {
                        if (jTemp[j] == i)
                        {
                            tCount++; break;
                        }
                    }
                    if (tCount != 0)
                    {
                        // The Inter* arrays are filled at the parcel's own index, so entries for
                        // parcels not collected keep their earlier contents.
                        nameInter[i] = namePolyFin[i];
                        InterLabelX[i] = FinalLabelX[i];
                        InterLabelY[i] = FinalLabelY[i];
                        areaInter[i] = arCalcFin[i];
                        IndexInside1[i] = FinalPolyKey1[i];
                        IndexInside2[i] = FinalEndIndex[i];
                        writer5.Write(namePolyFin[i]);
                        writer5.Write(FinalLabelX[i]);
                        writer5.Write(FinalLabelY[i]);
                        writer5.Write(arCalcFin[i]);
                        writer5.Write(FinalPolyKey1[i]);
                        writer5.Write(FinalEndIndex[i]);

                        j = FinalPolyKey1[i];
                        k = FinalEndIndex[i];
                        for (l = j; l <= k; l++)
                        {
                            writer5.Write(FinalPolyX[l]);
                            writer5.Write(FinalPolyY[l]);
                        }
                    }
                }
                writer5.Close();
                f5.Close();
            }
            // kInter is set even when no parcel was collected, which leaves it at 0 and fpolyInter
            // untouched.
            kInter = t;
        }
    }
}
