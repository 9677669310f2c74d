/*
 * Saves and restores numbered snapshots of the cadastral working state as binary files. It also
 * loads the project's line, polygon, inscription and height-point files into the partial class's
 * shared arrays, which are mostly one-based. KeepActionZero copies the live lines, polygons and
 * nodes into the parallel "Act" arrays and finds which polygon labels lie inside larger polygons.
 * It then hands off to KeepTopoAct, KeepPolyAct and KeepNodeAct, each writing a file named from
 * its base path plus "." and the action number, which the matching *ActLoad method reads back in
 * the same field order. Because BinaryReader has no record markers, each writer and reader pair
 * must agree field by field. The remaining methods copy symbol files, delete project or action
 * files, and sort and thin the height-point file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyCadastre
{
    public partial class MyClass
    {
        // ------------------Keep action zero --------------------
        public void KeepActionZero()
        {
            // Takes the snapshot written under the number held in the nAction field. d is only the
            // zero threshold that the counts are compared against. kL is reused: first as the
            // running packed index for line points, later as the last ring index of each polygon.
            int d = 0;

            int k1, k2, kL, kInOut;
            kL = k1 = k2 = d;

            // Reset first, so that with no lines loaded kLineAct stays zero and no line file is
            // written for this action.
            kLineAct = 0;
            if (kLineTopo > d)
            {
                kLineAct = kLineTopo;

                // Radius and key range of each line are copied unchanged, while the points are
                // packed into xLineAct from slot 1 in line order. KeepTopoAct later writes them by
                // the copied key range. For example, lines with keys 1..3 and 4..5 fill slots 1-5.
                for (int k = 1; k <= kLineTopo; k++)
                {
                    radAct[k] = radLine[k];

                    kActLine1[k] = LineKey1[k];
                    kActLine2[k] = LineKey2[k];

                    k1 = LineKey1[k];
                    k2 = LineKey2[k];
                    // A line whose end key is below its start key contributes no points and leaves
                    // kL unchanged.
                    for (int l = k1; l <= k2; l++)
                    {
                        kL = kL + 1;
                        xLineAct[kL] = xLine[l];
                        yLineAct[kL] = yLine[l];
                    }

                }
                // Called only when lines exist; the action number comes from the nAction field,
                // not from a parameter of this method.
                KeepTopoAct(nAction);
            }

            kPolyAct = 0;
            if (kPoly > d)
            {
                kPolyAct = kPoly;

                // Polygon points keep their own indices, so each polygon's kPol1..kPol2 range
                // addresses the same slots in xPolyAct as in PolyPointX.
                for (int k = 1; k <= kPolyAct; k++)
                {
                    nameAct[k] = namePoly[k];
                    xAct[k] = LabelX[k];
                    yAct[k] = LabelY[k];
                    aActCalc[k] = areaPol[k];
                    aActLeg[k] = areaLeg[k];

                    kActPoly1[k] = kPol1[k];
                    kActPoly2[k] = kPol2[k];
                    k1 = kPol1[k];
                    k2 = kPol2[k];
                    for (int l = k1; l <= k2; l++)
                    {
                        xPolyAct[l] = PolyPointX[l];
                        yPolyAct[l] = PolyPointY[l];
                    }
                }
                // Second pass records nesting. For each polygon k, every other polygon l with a
                // smaller calculated area whose label point tests inside k's ring is counted in
                // kPolyActInt[k] and stored as the pair (k, l). If polygon 3 has area 100 and
                // polygon 5 has area 20 with its label inside 3, one pair slot holds 3 and 5.
                // Every pair is compared, so cost grows with the square of kPolyAct.
                kIntAct = 0;

                for (int k = 1; k <= kPolyAct; k++)
                {

                    // The ring is copied into xOut/yOut from index 0, leaving kL as the last
                    // filled index, which in_out receives as its bound; keys 10..14 give indices
                    // 0..4 and kL = 4.
                    kL = -1;
                    k1 = kActPoly1[k];
                    k2 = kActPoly2[k];
                    for (int l = k1; l <= k2; l++)
                    {
                        kL = kL + 1;
                        xOut[kL] = xPolyAct[l];
                        yOut[kL] = yPolyAct[l];
                    }
                    // Reset per polygon before counting, so a polygon with no smaller label inside
                    // it keeps zero.
                    kPolyActInt[k] = d;
                    for (int l = 1; l <= kPolyAct; l++)
                    {
                        if (k != l)
                        {
                            // Only strictly smaller polygons are tested, so a polygon is never
                            // recorded inside itself, and two polygons of equal area are never
                            // recorded as nested in each other.
                            if (aActCalc[l] < aActCalc[k])
                            {
                                // A positive result from in_out is counted as the label lying
                                // inside the ring.
                                kInOut = CadastreFileStore.in_out(kL, ref xOut, ref yOut, xAct[l], yAct[l]);
                                if (kInOut > 0)
                                {

                                    kPolyActInt[k] = kPolyActInt[k] + 1;
                                    kIntAct = kIntAct + 1;
                                    kIndexAct1[kIntAct] = k;
                                    kIndexAct2[kIntAct] = l;
                                }
                            }
                        }
                    }
                }
                // Written only when at least one polygon exists; the nesting pairs go into the
                // same file after the polygons.
                KeepPolyAct(nAction);
            }

            kNodeAct = 0;
            if (kNodeTopo > d)
            {
                kNodeAct = kNodeTopo;
                for (int k = 1; k <= kNodeAct; k++)
                {
                    nameNodeAct[k] = nameNode[k];
                    xNodeAct[k] = xNode[k];
                    yNodeAct[k] = yNode[k];
                }

            }
            // Called even with no nodes; KeepNodeAct then returns without touching the disk, so a
            // node file saved earlier under the same number stays in place.
            KeepNodeAct(nAction);

        }

        // -------------- Запись параметров линейных объектов в Act-файл --------------
        public void KeepTopoAct(int nAction)
        {
            string facttS;
            facttS = "";

            // An empty line set writes nothing and leaves any existing file of this number
            // untouched.
            if (kLineAct == 0) return;

            // The file name is the base line path plus a dot and the action number; action 7 gives
            // factLine followed by ".7".
            facttS = factLine;
            facttS = facttS + "." + string.Format("{0}", nAction);
            // Deleted first because FileMode.CreateNew throws when the file already exists.
            if (File.Exists(facttS)) File.Delete(facttS);
            FileStream fileout = new FileStream(facttS, FileMode.CreateNew);
            BinaryWriter binwr = new BinaryWriter(fileout);
            // Layout: line count, then for each line the radius, start key, end key and end -
            // start + 1 coordinate pairs, the order TopoActLoad reads back.
            binwr.Write(kLineAct);

            for (int k = 1; k <= kLineAct; k++)
            {
                binwr.Write(radAct[k]);
                binwr.Write(kActLine1[k]);
                binwr.Write(kActLine2[k]);

                int n1 = kActLine1[k];
                int n2 = kActLine2[k];

                for (int n = n1; n <= n2; n++)
                {
                    binwr.Write(xLineAct[n]);
                    binwr.Write(yLineAct[n]);
                }

            }
            binwr.Close(); fileout.Close();
        }

        // -------------- Запись параметров полигонов в Act-файл --------------
        public void KeepPolyAct(int nAction)
        {
            int k1, k2, k;
            k1 = k2 = k = 0;
            string facttS;
            facttS = "";

            // No polygons means no file is written for this action.
            if (kPolyAct == 0) return;

            facttS = factPoly;
            facttS = facttS + "." + string.Format("{0}", nAction);
            if (File.Exists(facttS)) File.Delete(facttS);
            FileStream fileout = new FileStream(facttS, FileMode.CreateNew);
            BinaryWriter binwr = new BinaryWriter(fileout);

            // Layout per polygon: name, label x and y, calculated area, legal area, start and end
            // keys, the key range's points, then that polygon's nested count.
            binwr.Write(kPolyAct);

            for (int n = 1; n <= kPolyAct; n++)
            {
                binwr.Write(nameAct[n]);
                binwr.Write(xAct[n]);
                binwr.Write(yAct[n]);
                binwr.Write(aActCalc[n]);
                binwr.Write(aActLeg[n]);
                binwr.Write(kActPoly1[n]);
                binwr.Write(kActPoly2[n]);

                k1 = kActPoly1[n];
                k2 = kActPoly2[n];

                for (k = k1; k <= k2; k++)
                {
                    binwr.Write(xPolyAct[k]);
                    binwr.Write(yPolyAct[k]);
                }
                binwr.Write(kPolyActInt[n]);
            }


            // kIntAct is written even when zero, because PolyActLoad reads it unconditionally
            // after the last polygon.
            binwr.Write(kIntAct);
            if (kIntAct > 0)
            {
                // Each nesting pair is the outer polygon index followed by the inner one, as built
                // in KeepActionZero.
                for (int n = 1; n <= kIntAct; n++)
                {
                    binwr.Write(kIndexAct1[n]);
                    binwr.Write(kIndexAct2[n]);
                }
            }

            binwr.Close(); fileout.Close();
        }

        // -------------- Запись параметров узлов в Act-файл --------------
        public void KeepNodeAct(int nAction)
        {
            string facttS;
            facttS = "";

            // As with lines, a zero count writes nothing and keeps any older file of the same
            // number.
            if (kNodeAct == 0) return;

            facttS = factNode;
            facttS = facttS + "." + string.Format("{0}", nAction);
            if (File.Exists(facttS)) File.Delete(facttS);
            FileStream fileout = new FileStream(facttS, FileMode.CreateNew);
            BinaryWriter binwr = new BinaryWriter(fileout);

            // Layout: node count, then name, x and y for each node, as NodeActLoad expects.
            binwr.Write(kNodeAct);

            if (kNodeAct > 0)
            {
                for (int k = 1; k <= kNodeAct; k++)
                {
                    binwr.Write(nameNodeAct[k]);
                    binwr.Write(xNodeAct[k]);
                    binwr.Write(yNodeAct[k]);
                }
            }


            binwr.Close(); fileout.Close();
        }


        // ------------------ToolStripMenuItem.Действие---New-------------
        public void NodeActLoad(int nAction)
        {
            string facttS;
            facttS = "";

            // Reads the node file KeepNodeAct wrote for this action number. A missing file leaves
            // kNodeAct at zero.
            facttS = factNode;
            facttS = facttS + "." + string.Format("{0}", nAction);

            kNodeAct = 0;
            if (File.Exists(facttS))
            {
                FileStream fileint = new FileStream(facttS, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    // The count drives the loop directly; records are stored from index 1 to match
                    // the writer.
                    kNodeAct = Reader.ReadInt32();
                    if (kNodeAct > 0)
                    {
                        for (int k = 1; k <= kNodeAct; k++)
                        {
                            nameNodeAct[k] = Reader.ReadString();
                            xNodeAct[k] = Reader.ReadDouble();
                            yNodeAct[k] = Reader.ReadDouble();
                        }
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // A read error such as a truncated file zeroes the count, though the arrays
                    // may already hold the nodes read before the failure.
                    kNodeAct = 0;
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }

            }

        }

        // ------------------ToolStripMenuItem.ЗагрузитьТопологиюДелОбъекты---New-------------
        public void TopoActLoad(int nAction)
        {
            string facttS;
            facttS = "";

            // Mirrors KeepTopoAct: count, then for each line the radius, key range and points. A
            // missing file leaves kLineAct at zero.
            facttS = factLine;
            facttS = facttS + "." + string.Format("{0}", nAction);

            kLineAct = 0;
            if (File.Exists(facttS))
            {
                FileStream fileint = new FileStream(facttS, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    kLineAct = Reader.ReadInt32();
                    for (int k = 1; k <= kLineAct; k++)
                    {
                        radAct[k] = Reader.ReadDouble();
                        kActLine1[k] = Reader.ReadInt32();
                        kActLine2[k] = Reader.ReadInt32();
                        int n1 = kActLine1[k];
                        int n2 = kActLine2[k];
                        // Points are stored at the indices named by each key range, so the
                        // reloaded arrays use the same slots that were written.
                        for (int n = n1; n <= n2; n++)
                        {
                            xLineAct[n] = Reader.ReadDouble();
                            yLineAct[n] = Reader.ReadDouble();
                        }
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }
        }

        // ------------------ToolStripMenuItem.ЗагрузитьЭкспликацииДелТЗПоляоМ---New-------------
        public void PolyActLoad(int nAction)
        {
            int k1, k2, k;
            k1 = k2 = k = 0;
            string facttS;
            facttS = "";

            // Mirrors KeepPolyAct field for field, including the trailing nesting pairs. A missing
            // file leaves kPolyAct at zero.
            facttS = factPoly;
            facttS = facttS + "." + string.Format("{0}", nAction);

            kPolyAct = 0;
            if (File.Exists(facttS))
            {
                FileStream fileint = new FileStream(facttS, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    kPolyAct = Reader.ReadInt32();
                    for (int n = 1; n <= kPolyAct; n++)
                    {
                        nameAct[n] = Reader.ReadString();
                        xAct[n] = Reader.ReadDouble();
                        yAct[n] = Reader.ReadDouble();
                        aActCalc[n] = Reader.ReadDouble();
                        aActLeg[n] = Reader.ReadDouble();
                        kActPoly1[n] = Reader.ReadInt32();
                        kActPoly2[n] = Reader.ReadInt32();
                        k1 = kActPoly1[n];
                        k2 = kActPoly2[n];

                        for (k = k1; k <= k2; k++)
                        {
                            xPolyAct[k] = Reader.ReadDouble();
                            yPolyAct[k] = Reader.ReadDouble();
                        }
                        // The nested count follows each polygon's points, matching its position in
                        // the writer.
                        kPolyActInt[n] = Reader.ReadInt32();
                    }
                    // Read after all polygons; pairs are only read when it is positive.
                    kIntAct = Reader.ReadInt32();
                    if (kIntAct > 0)
                    {
                        for (int n = 1; n <= kIntAct; n++)
                        {
                            kIndexAct1[n] = Reader.ReadInt32();
                            kIndexAct2[n] = Reader.ReadInt32();
                        }
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // On a read error both counts are zeroed, so nothing half-read is reached
                    // through them.
                    kPolyAct = 0;
                    kIntAct = 0;
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }
        }

        // ------------------ToolStripMenuItem.ЗагрузитьОтменныеЭкспликацииДелТЗ---New-------------
        public void PolyCancelLoad(int nAction)
        {
            string facttS;
            facttS = "";

            // Reads the fpolyCancel file for this action: a count, then for each record a name,
            // label x and y, calculated area and legal area, with no boundary points.
            facttS = fpolyCancel;
            facttS = facttS + "." + string.Format("{0}", nAction);

            kPolyCancel = 0;
            if (File.Exists(facttS))
            {
                FileStream fileint = new FileStream(facttS, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    kPolyCancel = Reader.ReadInt32();
                    if (kPolyCancel > 0)
                    {
                        for (int k = 1; k <= kPolyCancel; k++)
                        {
                            nameCanc[k] = Reader.ReadString();
                            xLabCanc[k] = Reader.ReadDouble();
                            yLabCanc[k] = Reader.ReadDouble();
                            aCalcCanc[k] = Reader.ReadDouble();
                            aLegCanc[k] = Reader.ReadDouble();
                        }
                    }

                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }
        }

        // ------------------ToolStripMenuItem.ЗагрузитьОтменныеТопологииДЕЛТЗ---New-------------
        public void LineCancelLoad(int nAction)
        {
            int k1, k2, k;
            k1 = k2 = k = 0;
            string facttS;
            facttS = "";

            // Records here hold the start and end keys before the radius, the reverse of the line
            // Act file, so this layout and TopoActLoad's cannot read each other's files.
            facttS = flineCancel;
            facttS = facttS + "." + string.Format("{0}", nAction);

            kLineCancel = 0;
            if (File.Exists(facttS))
            {
                FileStream fileint = new FileStream(facttS, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    kLineCancel = Reader.ReadInt32();
                    if (kLineCancel > 0)
                    {
                        for (int n = 1; n <= kLineCancel; n++)
                        {

                            kLinCanc1[n] = Reader.ReadInt32();
                            kLinCanc2[n] = Reader.ReadInt32();
                            RadCanc[n] = Reader.ReadDouble();
                            k1 = kLinCanc1[n];
                            k2 = kLinCanc2[n];
                            // Points land at the indices given by the key range; overlapping
                            // ranges from two records would overwrite each other.
                            for (k = k1; k <= k2; k++)
                            {
                                xLinCanc[k] = Reader.ReadDouble();
                                yLinCanc[k] = Reader.ReadDouble();
                            }


                        }
                    }

                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }
        }

        // ------------------ Загрузить Вновьсозданные линии клика правой кнопки мыши---------New-------------
        public void LineNewLoad(int nAction)
        {
            int k1, k2, k;
            k1 = k2 = k = 0;
            string facttS;
            facttS = "";

            // Same record layout as LineCancelLoad (keys, radius, points), filling the kLinNew,
            // RadNew and xLinNew/yLinNew arrays from the flineNew file of this action.
            facttS = flineNew;
            facttS = facttS + "." + string.Format("{0}", nAction);

            kLineNew = 0;
            if (File.Exists(facttS))
            {
                FileStream fileint = new FileStream(facttS, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    kLineNew = Reader.ReadInt32();
                    if (kLineNew > 0)
                    {
                        for (int n = 1; n <= kLineNew; n++)
                        {

                            kLinNew1[n] = Reader.ReadInt32();
                            kLinNew2[n] = Reader.ReadInt32();
                            RadNew[n] = Reader.ReadDouble();
                            k1 = kLinNew1[n];
                            k2 = kLinNew2[n];
                            for (k = k1; k <= k2; k++)
                            {
                                xLinNew[k] = Reader.ReadDouble();
                                yLinNew[k] = Reader.ReadDouble();
                            }

                        }
                    }

                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }
        }

        // ------------------ToolStripMenuItem.Загрузка ТопологииИсходныеДанные-----------
        public void LineTopoLoad()
        {
            int k1, k2, k;
            k1 = k2 = k = 0;
            // The count is reset before the existence check, so a missing flineTopo file means no
            // lines.
            kLineTopo = 0;

            if (File.Exists(flineTopo))
            {
                FileStream fileint = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);

                try
                {
                    // Layout: count, then for each line the radius, two keys, an explicit point
                    // count and that many coordinate pairs.
                    kLineTopo = Reader.ReadInt32();

                    for (int n = 1; n <= kLineTopo; n++)
                    {
                        radLine[n] = Reader.ReadDouble();
                        LineKey1[n] = Reader.ReadInt32();
                        LineKey2[n] = Reader.ReadInt32();
                        // The stored point count, not the key range, decides how many pairs are
                        // read for the line.
                        k = Reader.ReadInt32();

                        for (int i = 1; i <= k; i++)
                        {
                            // xDop only holds the current line's points and is overwritten by the
                            // next line.
                            xDop[i] = Reader.ReadDouble();
                            yDop[i] = Reader.ReadDouble();
                            // k1 runs across all lines, so xLine is filled without gaps from index
                            // 1: lines of 3 and 2 points occupy slots 1-3 and 4-5. KeepActionZero
                            // later reads xLine by LineKey1..LineKey2.
                            k1 = k1 + 1;
                            xLine[k1] = xDop[i];
                            yLine[k1] = yDop[i];
                        }
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    kLineTopo = 0;
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }
        }

        // ------------------ToolStripMenuItem.ЗагрузкаДелТЗКадПоляги ---------
        public void PolygonLoad(ref int[] kPolInside )
        { 
            // kRing counts the inner records read so far across all polygons, so each one gets its
            // own slot.
            int k1, k2, k, kRing = 0;
            k1 = k2 = k = 0;
            kPoly = 0;

            if (File.Exists(filePoly))
            {
                FileStream fileint = new FileStream(filePoly, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);

                try
                {
                    // Layout per polygon: name, label x and y, calculated area, legal area, symbol
                    // number, key range with its points, then an inner-record count followed by
                    // those records.
                    kPoly = Reader.ReadInt32();

                    for (int n = 1; n <= kPoly; n++)
                    {
                        namePoly[n] = Reader.ReadString();
                        LabelX[n] = Reader.ReadDouble();
                        LabelY[n] = Reader.ReadDouble();
                        areaPol[n] = Reader.ReadDouble();
                        areaLeg[n] = Reader.ReadDouble();
                        nSymbPoly[n] = Reader.ReadInt32();
                        kPol1[n] = Reader.ReadInt32();
                        kPol2[n] = Reader.ReadInt32();
                        k1 = kPol1[n];
                        k2 = kPol2[n];

                        for (k = k1; k <= k2; k++)
                        {
                            PolyPointX[k] = Reader.ReadDouble();
                            PolyPointY[k] = Reader.ReadDouble();
                        }

                        // kInter is a class field, so after loading it holds only the last
                        // polygon's inner count. Per-polygon counts go into the caller's
                        // kPolInside, which must be longer than kPoly; otherwise the resulting
                        // index error is caught and kPoly becomes zero.
                        kInter = Reader.ReadInt32();
                        kPolInside[n] = kInter;
                        if (kInter > 0)
                        {
                            // Inner records are numbered consecutively across polygons: if polygon
                            // 1 has 2 and polygon 2 has 1, they take slots 1-2 and 3. Each record
                            // is a double, a key range and the points in that range.
                            for (int i = kRing + 1; i <= kRing + kInter; i++)
                            {
                                sInter[i] = Reader.ReadDouble();
                                NodeKey1[i] = Reader.ReadInt32();
                                NodeKey2[i] = Reader.ReadInt32();
                                k1 = NodeKey1[i];
                                k2 = NodeKey2[i];
                                for (k = k1; k <= k2; k++)
                                {
                                    xInter[k] = Reader.ReadDouble();
                                    yInter[k] = Reader.ReadDouble();
                                }
                            }
                            kRing = kRing + kInter;
                        }
                    }
                }

                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // A read error zeroes kPoly, but kPolInside and the shared arrays keep
                    // whatever was read before the failure.
                    kPoly = 0;
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }
        }

        // -------------ToolStripMenuItem.ЗагрузкаДополнительныхНадПланиАТПД---------------------

        public void AddInscrLoad()
        {
            // Layout: count, then for each inscription its text, x, y and two integers, followed
            // by one more integer.
            kAddInscript = 0;
            if (File.Exists(fAddInscr))
            {
                FileStream fileint = new FileStream(fAddInscr, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    kAddInscript = Reader.ReadInt32();
                    for (int n = 1; n <= kAddInscript; n++)
                    {
                        sAddInscr[n] = Reader.ReadString();
                        xAddInscr[n] = Reader.ReadDouble();
                        yAddInscr[n] = Reader.ReadDouble();
                        HorVerNumbers[n] = Reader.ReadInt32();
                        nInsCol[n] = Reader.ReadInt32();
                    }
                    // This single integer after the last record is stored in kProjInput.
                    kProjInput = Reader.ReadInt32();
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }

            }
        }

        // ------------------ToolStripMenuItem.УдалитьНовыйПроект---New-------------
        public void DeleteProject(string curDir)
        {
            // Delete project
            if (Directory.Exists(curDir))
            {
                // The file list is kept in the nameFiles field; only files directly inside the
                // folder are listed.
                nameFiles = Directory.GetFiles(curDir);

                if (nameFiles.Length > -1)
                {
                    for (int n = 0; n < nameFiles.Length; n++)
                    {
                        if (File.Exists(nameFiles[n])) File.Delete(nameFiles[n]);
                    }
                }
            }
            // Directory.Delete without the recursive flag throws IOException if the folder still
            // contains a subfolder, since only its files were removed above.
            if (Directory.Exists(curDir)) Directory.Delete(curDir);
        }

        // ------------------ToolStripMenuItem.CopyPolySymbol ---New-------------
        public void PolySymbolCopy(string fsymbPoly1, string fsymbPoly2)
        {
            // Copies a polygon symbol file by reading every record into the shared symbol arrays
            // and then writing them to the second path, so those arrays end up holding the
            // source's contents. A missing source does nothing and leaves the destination as it
            // was.
            if (File.Exists(fsymbPoly1))
            {
                int ktS, kSs;

                FileStream fileint = new FileStream(fsymbPoly1, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);

                // Open file for output
                if (File.Exists(fsymbPoly2)) File.Delete(fsymbPoly2);
                // The destination is created before any reading, so a read error leaves an empty
                // file, which the catch block then deletes.
                FileStream fileout = new FileStream(fsymbPoly2, FileMode.CreateNew);
                BinaryWriter binwr = new BinaryWriter(fileout);

                try
                {
                    // Header: record count, then a second integer copied through unchanged. Each
                    // record is one string followed by fifteen integers.
                    ktS = Reader.ReadInt32();
                    kSs = Reader.ReadInt32();

                    for (int k = 1; k <= ktS; k++)
                    {
                        sPolySymb[k] = Reader.ReadString();

                        npSign1[k] = Reader.ReadInt32();
                        xpSign1[k] = Reader.ReadInt32();
                        ypSign1[k] = Reader.ReadInt32();

                        xpSymb[k] = Reader.ReadInt32();
                        ypSymb[k] = Reader.ReadInt32();

                        npItem[k] = Reader.ReadInt32();
                        xpItem[k] = Reader.ReadInt32();
                        ypItem[k] = Reader.ReadInt32();

                        xpDescr[k] = Reader.ReadInt32();
                        ypDescr[k] = Reader.ReadInt32();

                        npSign2[k] = Reader.ReadInt32();
                        xpSign2[k] = Reader.ReadInt32();
                        ypSign2[k] = Reader.ReadInt32();

                        nBackCol[k] = Reader.ReadInt32();

                        nOneSymb[k] = Reader.ReadInt32();
                    }

                    // Writing starts only after the whole source has been read.
                    binwr.Write(ktS);
                    binwr.Write(kSs);

                    for (int k = 1; k <= ktS; k++)
                    {
                        binwr.Write(sPolySymb[k]);

                        binwr.Write(npSign1[k]);
                        binwr.Write(xpSign1[k]);
                        binwr.Write(ypSign1[k]);

                        binwr.Write(xpSymb[k]);
                        binwr.Write(ypSymb[k]);

                        binwr.Write(npItem[k]);
                        binwr.Write(xpItem[k]);
                        binwr.Write(ypItem[k]);

                        binwr.Write(xpDescr[k]);
                        binwr.Write(ypDescr[k]);

                        binwr.Write(npSign2[k]);
                        binwr.Write(xpSign2[k]);
                        binwr.Write(ypSign2[k]);

                        binwr.Write(nBackCol[k]);

                        binwr.Write(nOneSymb[k]);

                    }
                }
                catch (Exception exc)
                {
                    // On any read or write error the output is closed and deleted so no partial
                    // copy remains, and the exception is rethrown; the finally block still closes
                    // the reader.
                    Console.WriteLine("The Read operation failed as expected.");
                    binwr.Close(); fileout.Close();
                    File.Delete(fsymbPoly2);
                    throw;
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                    binwr.Close(); fileout.Close();
                }
            }

        }

        // ------------------ToolStripMenuItem.CopyLineSymbol ---New-------------
        public void LineSymbolCopy(string fsymbLine1, string fsymbLine2)
        {

            // Same read-all-then-write copy as PolySymbolCopy, for line symbols, again leaving the
            // shared line symbol arrays filled with the source's records.
            if (File.Exists(fsymbLine1))
            {
                int kLs, kSs;

                FileStream fileint = new FileStream(fsymbLine1, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);

                // Open file for output
                if (File.Exists(fsymbLine2)) File.Delete(fsymbLine2);
                FileStream fileout = new FileStream(fsymbLine2, FileMode.CreateNew);
                BinaryWriter binwr = new BinaryWriter(fileout);

                try
                {
                    // Header: count plus a pass-through integer. Each record is a name string,
                    // integer positions and style values, an inscription string with a double
                    // height, and two final integers.
                    kLs = Reader.ReadInt32();
                    kSs = Reader.ReadInt32();
                    for (int k = 1; k <= kLs; k++)
                    {
                        sSymbLine[k] = Reader.ReadString();
                        x1Line[k] = Reader.ReadInt32();
                        y1Line[k] = Reader.ReadInt32();
                        x2Line[k] = Reader.ReadInt32();
                        y2Line[k] = Reader.ReadInt32();

                        xDescr[k] = Reader.ReadInt32();
                        yDescr[k] = Reader.ReadInt32();

                        x1Dens[k] = Reader.ReadInt32();
                        y1Dens[k] = Reader.ReadInt32();

                        x1Sign[k] = Reader.ReadInt32();
                        y1Sign[k] = Reader.ReadInt32();

                        x2Sign[k] = Reader.ReadInt32();
                        y2Sign[k] = Reader.ReadInt32();

                        n1Sign[k] = Reader.ReadInt32();
                        n2Sign[k] = Reader.ReadInt32();
                        iStyle1[k] = Reader.ReadInt32();
                        iStyle2[k] = Reader.ReadInt32();

                        iWidth1[k] = Reader.ReadInt32();
                        iWidth2[k] = Reader.ReadInt32();

                        nColLine[k] = Reader.ReadInt32();

                        nItem[k] = Reader.ReadInt32();
                        itemLoc[k] = Reader.ReadInt32();

                        nBaseSymb[k] = Reader.ReadInt32();

                        sInscr[k] = Reader.ReadString();
                        hInscr[k] = Reader.ReadDouble();

                        iColInscr[k] = Reader.ReadInt32();

                        iDensity[k] = Reader.ReadInt32();

                    }

                    binwr.Write(kLs);
                    binwr.Write(kSs);
                    for (int k = 1; k <= kLs; k++)
                    {
                        binwr.Write(sSymbLine[k]);
                        binwr.Write(x1Line[k]);
                        binwr.Write(y1Line[k]);
                        binwr.Write(x2Line[k]);
                        binwr.Write(y2Line[k]);

                        binwr.Write(xDescr[k]);
                        binwr.Write(yDescr[k]);

                        binwr.Write(x1Dens[k]);
                        binwr.Write(y1Dens[k]);

                        binwr.Write(x1Sign[k]);
                        binwr.Write(y1Sign[k]);

                        binwr.Write(x2Sign[k]);
                        binwr.Write(y2Sign[k]);

                        binwr.Write(n1Sign[k]);
                        binwr.Write(n2Sign[k]);
                        binwr.Write(iStyle1[k]);
                        binwr.Write(iStyle2[k]);

                        binwr.Write(iWidth1[k]);
                        binwr.Write(iWidth2[k]);

                        binwr.Write(nColLine[k]);

                        binwr.Write(nItem[k]);
                        binwr.Write(itemLoc[k]);

                        binwr.Write(nBaseSymb[k]);

                        binwr.Write(sInscr[k]);
                        binwr.Write(hInscr[k]);

                        binwr.Write(iColInscr[k]);

                        binwr.Write(iDensity[k]);

                    }
                }
                catch (Exception exc)
                {
                    // As in PolySymbolCopy, a failure removes the half-written destination and
                    // rethrows to the caller.
                    Console.WriteLine("The Read operation failed as expected.");
                    binwr.Close(); fileout.Close();
                    File.Delete(fsymbLine2);
                    throw;
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                    binwr.Close();
                    fileout.Close();
                }
            }
        }

        // ------------------ToolStripMenuItem. Удалениефайлов Act ---New-------------
        public void  AllActionRemove()
        {
            string facttS;
            facttS = "";
            int kCount = 0;
            // Removes the action list file first, then scans the numbered files.
            if (File.Exists(fileAction)) File.Delete(fileAction);

            // For each action number 0 through 100, deletes whichever of the nine per-action files
            // exist; files with higher numbers are not touched.
            for (int k = 0; k <= 100; k++)
            {
                kCount = 0;

                facttS = factNode;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = factLine;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = factPoly;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = factLin;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = factPol;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = flineCancel;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = fpolyCancel;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = flineNew;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                facttS = fpolyNew;
                facttS = facttS + "." + string.Format("{0}", k);
                if (File.Exists(facttS))
                {
                    kCount = kCount + 1;
                    File.Delete(facttS);
                }

                if (kCount == 0) continue;
            }
        }

        // ----------------------- Сортировка и чистка пунктов нивелирования --------------------
        public void HeightSorting()
        {
            string hNameS;
            double hx, hy, newx, newy, newhd, d, hz;
            int k;
            k = 0;

            // Zero until a file is read, so with no height file only slot 0 is numbered below.
            kHeight = 0;
            Cursor.Current = Cursors.WaitCursor;

            // Загрузка отметок 
            xmin = 9.9999999e06;
            // Together with xmin above, each bound starts at the opposite extreme so that the
            // first point read sets both its min and max.
            ymin = 9.9999999e06;
            xmax = -9.9999999e06;
            ymax = -9.9999999e06;
            zmin = 9.9999999e06;
            zmax = -9.9999999e06;

            if (File.Exists(fileHeight))
            {
                FileStream fileint = new FileStream(fileHeight, FileMode.Open, FileAccess.Read);
                BinaryReader Reader = new BinaryReader(fileint);
                try
                {
                    // The header holds the last index, not the count: records 0 through kHeight
                    // are read, so a value of 3 means four points.
                    kHeight = Reader.ReadInt32();

                    for (int n = 0; n <= kHeight; n++)
                    {
                        nameHeig[n] = Reader.ReadString();
                        xHeig[n] = Reader.ReadDouble();
                        yHeig[n] = Reader.ReadDouble();
                        zHeig[n] = Reader.ReadDouble();

                        // Bounds are taken from all loaded points before cleaning, and removing
                        // near-duplicates cannot widen them.
                        if (xHeig[n] < xmin) xmin = xHeig[n];
                        if (yHeig[n] < ymin) ymin = yHeig[n];
                        if (zHeig[n] < zmin) zmin = zHeig[n];
                        if (xHeig[n] > xmax) xmax = xHeig[n];
                        if (yHeig[n] > ymax) ymax = yHeig[n];
                        if (zHeig[n] > zmax) zmax = zHeig[n];
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // A read error resets kHeight, which also skips sorting and rewriting; the
                    // bounds may already reflect the points read before the failure.
                    kHeight = 0;
                }
                finally
                {
                    Reader.Close(); fileint.Close();
                }
            }

            // Sorting and cleaning run only when kHeight > 2, i.e. at least four points; smaller
            // sets are left as read and the file is not rewritten.
            if (kHeight > 2)
            {
                int k1, k2;
                k1 = k2 = 0;
                // Exchange sort by ascending y: slot k1 is swapped with any later point of smaller
                // y, so each pass leaves the smallest remaining y in k1. Equal y values are not
                // swapped. Cost grows with the square of the point count.
                for (k1 = 0; k1 < kHeight; k1++)
                {
                    k2 = k1 + 1;
                    for (k = k2; k <= kHeight; k++)
                    {
                        if (yHeig[k1] > yHeig[k])
                        {
                            hNameS = nameHeig[k1];
                            hx = xHeig[k1];
                            hy = yHeig[k1];
                            hz = zHeig[k1];
                            nameHeig[k1] = nameHeig[k];
                            xHeig[k1] = xHeig[k];
                            yHeig[k1] = yHeig[k];
                            zHeig[k1] = zHeig[k];
                            nameHeig[k] = hNameS;
                            xHeig[k] = hx;
                            yHeig[k] = hy;
                            zHeig[k] = hz;
                        }
                    }
                }

                // cleaning 
                k1 = 0;
                // Thins near duplicates: point k is kept only if it lies at least 0.05
                // horizontally from the last kept point or differs from it in height by at least
                // 0.05. Kept (100.00, 200.00, z 15.30) and next (100.02, 200.03, z 15.31) give a
                // distance of about 0.036 and a height difference of 0.01, so the next point is
                // dropped. Only neighbours in y order are compared.
                for (k = 1; k <= kHeight; k++)
                {
                    newx = xHeig[k1] - xHeig[k];
                    newy = yHeig[k1] - yHeig[k];
                    newhd = Math.Sqrt(newx * newx + newy * newy);

                    d = Math.Abs(zHeig[k1] - zHeig[k]);

                    if (newhd >= 0.05 || d >= 0.05)
                    {
                        // Kept points are moved down in place, so slot 0 always survives and k1
                        // ends as the last kept index.
                        k1 = k1 + 1;
                        nameHeig[k1] = nameHeig[k];
                        xHeig[k1] = xHeig[k];
                        yHeig[k1] = yHeig[k];
                        zHeig[k1] = zHeig[k];
                    }
                }
                // Keeps the file's last-index convention for the header written below.
                kHeight = k1;

                // Write height file
                if (File.Exists(fileHeight)) File.Delete(fileHeight);
                // Rewritten in the same layout it was read in, so a later call reads the cleaned
                // set.
                FileStream fileoutp = new FileStream(fileHeight, FileMode.CreateNew);
                BinaryWriter binwr = new BinaryWriter(fileoutp);

                binwr.Write(kHeight);

                for (int n = 0; n <= kHeight; n++)
                {
                    binwr.Write(nameHeig[n]);
                    binwr.Write(xHeig[n]);
                    binwr.Write(yHeig[n]);
                    binwr.Write(zHeig[n]);
                }

                binwr.Close(); fileoutp.Close();
            }

            // считать номер в список нивелирных точек - nHeig[n]
            for (int n = 0; n <= kHeight; n++)
            {
                // Points get one-based sequence numbers in y-sorted order, slot 0 receiving 1.
                nHeig[n] = n + 1;
            }
        }

        // -------------- Запись заявок на пункты в файл --------------
        public void KeepPntSour()
        {
            // Writes the point source list with the same last-index convention as the height file:
            // kPntSource, then records 0 through kPntSource, each with name, x, y, z and the
            // values in nSour1 and nSour2. Any existing file is deleted first because CreateNew
            // would fail on it.
            if (File.Exists(fsourcePnt)) File.Delete(fsourcePnt);
            FileStream fileout = new FileStream(fsourcePnt, FileMode.CreateNew);
            BinaryWriter binwr = new BinaryWriter(fileout);

            binwr.Write(kPntSource);
            for (int n = 0; n <= kPntSource; n++)
            {
                binwr.Write(nameSour[n]);
                binwr.Write(xSour[n]);
                binwr.Write(ySour[n]);
                binwr.Write(zSour[n]);

                binwr.Write(nSour1[n]);
                binwr.Write(nSour2[n]);
            }

            binwr.Close(); fileout.Close();
        }


    }
}
