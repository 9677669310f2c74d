/*
 * Makes the survey lines agree at their shared node points, then writes cleaned line and segment
 * files from them. All data passes through binary files on disk and the class's shared 1-based
 * arrays. LineAdjust averages each node's position over the lines that reach it and logs each
 * line's deviation to ferrorNode. It then snaps line points to node and geo coordinates, runs
 * AdjustLine and re-averages, until line ends stop moving or kNode passes are done. It writes
 * truncated, de-duplicated point lists and calls LineDelete, which drops repeated lines and writes
 * each distinct segment to fgeoPoly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace MyMining {
    public partial class MyClass {
        //-----------------------------------
        public void LineAdjust() {
            // Takes its input from fileNode and fileAdd, plus GeoCount, nameGeo, GeoX, GeoY and
            // GeoZ already held in fields. xNode, yNode and zNode end up holding the final node
            // averages, and fileAdd is rewritten with snapped coordinates.
            double a, b, c; c = 0; b = 0; a = 0;
            kNode = 0;
            // A missing node file ends the method here with kNode already reset to 0, so no line
            // file is touched and LineDelete is not called.
            if (!File.Exists(fileNode)) return;
            FileStream fs1 = new FileStream(fileNode, FileMode.Open, FileAccess.Read);
            BinaryReader br1 = new System.IO.BinaryReader(fs1);
            // fileNode holds an int count followed by that many records of a name string and X, Y,
            // Z doubles, loaded into the 1-based node arrays with index 0 unused.
            kNode = br1.ReadInt32();
            if (kNode > 0) {
                for (int k = 1; k <= kNode; k++) {
                    nameNode[k] = br1.ReadString();
                    xNode[k] = br1.ReadDouble();
                    yNode[k] = br1.ReadDouble();
                    zNode[k] = br1.ReadDouble();
                }
            }
            br1.Close();
            fs1.Close();
            //-------------------------------
            if (kNode > 0) {
                // ferrorNode is recreated here. Its layout is the node count, then per node a
                // count of matching lines followed by that many records of line index, point name,
                // and X, Y and height deviations.
                if (File.Exists(ferrorNode)) File.Delete(ferrorNode);
                FileStream fs2 = new FileStream(ferrorNode, FileMode.CreateNew);
                System.IO.BinaryWriter bw2 = new System.IO.BinaryWriter(fs2);
                bw2.Write(kNode);  // количество узловых точек
                for (int k = 1; k <= kNode; k++) {// для каждой узловой точки
                    // fileAdd is reopened and read in full once per node, since the BinaryReader
                    // only moves forward. If the file is gone, the partly written ferrorNode is
                    // closed and the method returns.
                    if (!File.Exists(fileAdd)) { bw2.Close(); fs2.Close(); return; }
                    FileStream fs4 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader br4 = new System.IO.BinaryReader(fs4);
                    // fileAdd layout: an int line count, then per line an int point count, then
                    // per point a name and seven doubles (X, Y, Z, distance, angle, height
                    // difference, azimuth). These go into scratch arrays that each line
                    // overwrites.
                    kLineTopo = br4.ReadInt32();
                    // Reset per node, so that a and b sum that node's X and Y, zz sums its nonzero
                    // Z values, and kNZ counts how many Z values were nonzero.
                    kAdd = 0; a = 0; b = 0;
                    double zz = 0; int kNZ = 0;
                    for (int k1 = 1; k1 <= kLineTopo; k1++) { //проверить все линии
                        AdditionalCount = br4.ReadInt32();
                        for (int k0 = 1; k0 <= AdditionalCount; k0++) { // и каждую точку
                            nameDop[k0] = br4.ReadString();
                            LinePointX[k0] = br4.ReadDouble(); LinePointY[k0] = br4.ReadDouble(); LinePointZ[k0] = br4.ReadDouble();
                            distDop[k0] = br4.ReadDouble(); LineAngles[k0] = br4.ReadDouble();
                            LineHeightDiffs[k0] = br4.ReadDouble(); LineAzimuths[k0] = br4.ReadDouble();
                        }
                        // проверить только линии привязанные к данной узловой точке
                        if (AdditionalCount >= 3) {// начинать проверку с конца
                            int k2 = AdditionalCount + 1;
                            for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                                k2 = k2 - 1;
                                if (k2 < 3) break;
                                if (nameDop[k2] == nameNode[k]) { // нашли искомую точку
                                    kAdd = kAdd + 1;
                                    indLine[kAdd] = k1;// номер линии						
                                    nameAdd[kAdd] = nameDop[k2];
                                    xAdd[kAdd] = LinePointX[k2]; yAdd[kAdd] = LinePointY[k2]; zAdd[kAdd] = LinePointZ[k2];
                                    a = a + LinePointX[k2]; b = b + LinePointY[k2];
                                    // A zero Z still adds to the X/Y sums but is left out of the
                                    // height average, since zero is treated as no height.
                                    if (LinePointZ[k2] == 0) break;
                                    kNZ = kNZ + 1;
                                    zz = zz + LinePointZ[k2];
                                    break;
                                }
                            }
                        }
                    }
                    br4.Close(); fs4.Close();
                    if (kAdd > 0) {
                        // Example: a node found on three lines at X 10, 12 and 14 gets X 12, and
                        // the deviations written below are 2, 0 and 2. A node with no matching
                        // line keeps its file coordinates.
                        a = a / kAdd; b = b / kAdd;// коррекция узловых точек
                        // If no line gave a nonzero Z, zz stays 0 and the node's Z becomes 0.
                        if (kNZ > 0) zz = zz / kNZ;
                        xNode[k] = a; yNode[k] = b; zNode[k] = zz;
                    }
                    bw2.Write(kAdd);// количество линий с данной точкой
                    for (int k1 = 1; k1 <= kAdd; k1++) {// коррекция вершин полигонов
                        DeltaX = Math.Abs(xAdd[k1] - a);
                        DeltaY = Math.Abs(yAdd[k1] - b);
                        HeightCorrection = 0;
                        // A height deviation is written only when both the line point and the
                        // averaged node have a nonzero Z; otherwise it is 0.
                        if (zAdd[k1] != 0 && zz != 0) HeightCorrection = Math.Abs(zAdd[k1] - zz);
                        bw2.Write(indLine[k1]);
                        bw2.Write(nameAdd[k1]);
                        bw2.Write(DeltaX); bw2.Write(DeltaY); bw2.Write(HeightCorrection);
                    }
                }
                bw2.Close(); fs2.Close();
            }
                //----------------------------------------------- Final correction of topo lines
                for (int k = 1; k <= Math.Max(kNode, 1); k++) {
                    if (!File.Exists(fileAdd)) return;
                    FileStream fs5 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader br5 = new System.IO.BinaryReader(fs5);
                    // The old file is deleted first because FileMode.CreateNew throws if the file
                    // already exists.
                    if (File.Exists(flineTopo)) File.Delete(flineTopo);
                    FileStream fs7 = new FileStream(flineTopo, FileMode.CreateNew);
                    BinaryWriter bw7 = new System.IO.BinaryWriter(fs7);
                    kLineTopo = br5.ReadInt32();
                    bw7.Write(kLineTopo);
                    for (int k1 = 1; k1 <= kLineTopo; k1++) {
                        AdditionalCount = br5.ReadInt32();
                        for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                            nameDop[k0] = br5.ReadString();
                            LinePointX[k0] = br5.ReadDouble(); LinePointY[k0] = br5.ReadDouble(); LinePointZ[k0] = br5.ReadDouble();
                            distDop[k0] = br5.ReadDouble(); LineAngles[k0] = br5.ReadDouble();
                            LineHeightDiffs[k0] = br5.ReadDouble(); LineAzimuths[k0] = br5.ReadDouble();
                            // Node coordinates are applied first and geo coordinates second, so a
                            // name found in both lists ends with the geo position. A zero node or
                            // geo Z replaces X and Y only and keeps the line's own Z.
                            for (int k2 = 1; k2 <= kNode; k2++) {
                                if (nameDop[k0] == nameNode[k2]) {
                                    LinePointX[k0] = xNode[k2]; LinePointY[k0] = yNode[k2];
                                    if (zNode[k2] == 0) break;
                                    LinePointZ[k0] = zNode[k2];
                                    break;
                                }
                            }
                            for (int k2 = 1; k2 <= GeoCount; k2++) {
                                if (nameDop[k0] == nameGeo[k2]) {
                                    LinePointX[k0] = GeoX[k2]; LinePointY[k0] = GeoY[k2];
                                    if (GeoZ[k2] == 0) break;
                                    LinePointZ[k0] = GeoZ[k2];
                                    break;
                                }
                            }
                        }
                        // AdjustLine gets the point count and the name, X, Y, distance, angle and
                        // azimuth arrays by ref. Z and height differences are written back as they
                        // were read.
                        AdjustLine(AdditionalCount, ref nameDop, ref LinePointX, ref LinePointY, ref distDop, ref LineAngles, ref LineAzimuths);
                        bw7.Write(AdditionalCount);
                        for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                            bw7.Write(nameDop[k0]);
                            bw7.Write(LinePointX[k0]); bw7.Write(LinePointY[k0]); bw7.Write(LinePointZ[k0]);
                            bw7.Write(distDop[k0]); bw7.Write(LineAngles[k0]);
                            bw7.Write(LineHeightDiffs[k0]); bw7.Write(LineAzimuths[k0]);
                        }
                    }
                    br5.Close(); fs5.Close(); bw7.Close(); fs7.Close();
                    // kAA counts, across all nodes in this pass, line ends still more than 0.001
                    // horizontally from their node's new average.
                    int kAA = 0;
                    for (int k1 = 1; k1 <= kNode; k1++) {
                        kAdd = 0; a = 0; b = 0;
                        double zs = 0; int kNZ = 0;
                        if (!File.Exists(flineTopo)) return;
                        FileStream fs9 = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
                        BinaryReader br9 = new System.IO.BinaryReader(fs9);
                        kLineTopo = br9.ReadInt32();
                        for (int k2 = 1; k2 <= kLineTopo; k2++) {
                            AdditionalCount = br9.ReadInt32();
                            for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                                nameDop[k0] = br9.ReadString();
                                LinePointX[k0] = br9.ReadDouble(); LinePointY[k0] = br9.ReadDouble(); LinePointZ[k0] = br9.ReadDouble();
                                distDop[k0] = br9.ReadDouble(); LineAngles[k0] = br9.ReadDouble();
                                LineHeightDiffs[k0] = br9.ReadDouble(); LineAzimuths[k0] = br9.ReadDouble();
                            }
                            // Only the last two points of each line are checked here, unlike the
                            // earlier scan of points 3 onwards. A line whose last two points both
                            // carry the node name adds to the average twice.
                            if (nameDop[AdditionalCount - 1] == nameNode[k1]) {
                                kAdd = kAdd + 1; nameAdd[kAdd] = nameDop[AdditionalCount - 1];
                                xAdd[kAdd] = LinePointX[AdditionalCount - 1]; yAdd[kAdd] = LinePointY[AdditionalCount - 1]; zAdd[kAdd] = LinePointZ[AdditionalCount - 1];
                                a = a + LinePointX[AdditionalCount - 1]; b = b + LinePointY[AdditionalCount - 1];
                                if (LinePointZ[AdditionalCount - 1] != 0) { kNZ = kNZ + 1; zs = zs + LinePointZ[AdditionalCount - 1]; }
                            }
                            if (nameDop[AdditionalCount] == nameNode[k1]) {
                                kAdd = kAdd + 1; nameAdd[kAdd] = nameDop[AdditionalCount];
                                xAdd[kAdd] = LinePointX[AdditionalCount]; yAdd[kAdd] = LinePointY[AdditionalCount]; zAdd[kAdd] = LinePointZ[AdditionalCount];
                                a = a + LinePointX[AdditionalCount]; b = b + LinePointY[AdditionalCount];
                                if (LinePointZ[AdditionalCount] != 0) { kNZ = kNZ + 1; zs = zs + LinePointZ[AdditionalCount]; }
                            }
                        }
                        br9.Close();
                        fs9.Close();
                        if (kAdd != 0) {
                            a = a / kAdd; b = b / kAdd;
                            if (kNZ > 0) zs = zs / kNZ;
                            xNode[k1] = a; yNode[k1] = b; zNode[k1] = zs;
                            for (int k3 = 1; k3 <= kAdd; k3++) {
                                DeltaX = Math.Abs(xAdd[k3] - a);
                                DeltaY = Math.Abs(yAdd[k3] - b);
                                // Example: ends at X 5.000 and 5.004 average to 5.002, each 0.002
                                // away. That is above 0.001, so each adds one to kAA and another
                                // pass follows if passes remain.
                                c = Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY);
                                if (c > 0.001) kAA++;
                            }
                        }
                    }
                    //----------------
                    if (!File.Exists(flineTopo)) return;
                    FileStream fs10 = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
                    BinaryReader br10 = new System.IO.BinaryReader(fs10);
                    if (File.Exists(fileAdd)) File.Delete(fileAdd);
                    FileStream fs11 = new FileStream(fileAdd, FileMode.CreateNew);
                    BinaryWriter bw11 = new System.IO.BinaryWriter(fs11);
                    kLineTopo = br10.ReadInt32();
                    bw11.Write(kLineTopo);
                    for (int k1 = 1; k1 <= kLineTopo; k1++) {
                        AdditionalCount = br10.ReadInt32();
                        for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                            nameDop[k0] = br10.ReadString();
                            LinePointX[k0] = br10.ReadDouble(); LinePointY[k0] = br10.ReadDouble(); LinePointZ[k0] = br10.ReadDouble();
                            distDop[k0] = br10.ReadDouble(); LineAngles[k0] = br10.ReadDouble();
                            LineHeightDiffs[k0] = br10.ReadDouble(); LineAzimuths[k0] = br10.ReadDouble();
                            for (int k2 = 1; k2 <= kNode; k2++) {
                                if (nameDop[k0] == nameNode[k2]) {
                                    LinePointX[k0] = xNode[k2]; LinePointY[k0] = yNode[k2];
                                    if (zNode[k2] == 0) break;
                                    LinePointZ[k0] = zNode[k2];
                                    break;
                                }
                            }
                            for (int k2 = 1; k2 <= GeoCount; k2++) {
                                if (nameDop[k0] == nameGeo[k2]) {
                                    LinePointX[k0] = GeoX[k2]; LinePointY[k0] = GeoY[k2];
                                    if (GeoZ[k2] == 0) break;
                                    LinePointZ[k0] = GeoZ[k2];
                                    break;
                                }
                            }
                        }
                        bw11.Write(AdditionalCount);
                        for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                            bw11.Write(nameDop[k0]);
                            bw11.Write(LinePointX[k0]); bw11.Write(LinePointY[k0]); bw11.Write(LinePointZ[k0]);
                            bw11.Write(distDop[k0]); bw11.Write(LineAngles[k0]);
                            bw11.Write(LineHeightDiffs[k0]); bw11.Write(LineAzimuths[k0]);
                        }
                    }
                    br10.Close();
                    fs10.Close(); bw11.Close(); fs11.Close();
                    // Stops once no line end moved; otherwise the loop runs up to kNode passes.
                    if (kAA == 0) break;
                }
                //----------------------------- Get Point List
                if (!File.Exists(fileAdd)) return;
                FileStream fs12 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader br12 = new System.IO.BinaryReader(fs12);
                if (File.Exists(fpointFile)) File.Delete(fpointFile);
                FileStream fs13 = new FileStream(fpointFile, FileMode.CreateNew);
                BinaryWriter bw13 = new System.IO.BinaryWriter(fs13);
                int kLN = 0, kk2 = 0;
                kLineTopo = br12.ReadInt32();
                for (int k1 = 1; k1 <= kLineTopo; k1++) {
                    AdditionalCount = br12.ReadInt32();
                    for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                        nameDop[k0] = br12.ReadString();
                        LinePointX[k0] = br12.ReadDouble(); LinePointY[k0] = br12.ReadDouble(); LinePointZ[k0] = br12.ReadDouble();
                        distDop[k0] = br12.ReadDouble(); LineAngles[k0] = br12.ReadDouble();
                        LineHeightDiffs[k0] = br12.ReadDouble(); LineAzimuths[k0] = br12.ReadDouble();
                    }
                    int kpp = 0;
                    if (AdditionalCount > 2) {
                        // kpp records the first index from 3 on whose name is a node. Any hit is
                        // therefore above 2, and the points after it are dropped.
                        for (int k2 = 3; k2 <= AdditionalCount; k2++) {
                            for (int k3 = 1; k3 <= kNode; k3++) {
                                if (nameDop[k2] == nameNode[k3]) {
                                    kpp = k2;
                                    break;
                                }
                            }
                            if (kpp > 0) break;
                        }
                        if (kpp > 2) AdditionalCount = kpp; // отрезать часть линии до точки первого пересечения с нодовыми точками
                    }
                    // The geo search runs only when no node cut happened. A line with no node or
                    // geo name from index 3 on keeps all its points.
                    if (kpp == 0 && AdditionalCount > 2) { // поиск геологических объектов
                        for (int k2 = 3; k2 <= AdditionalCount; k2++) {
                            for (int k3 = 1; k3 <= GeoCount; k3++) {
                                if (nameDop[k2] == nameGeo[k3]) {
                                    kpp = k2;
                                    break;
                                }
                            }
                            if (kpp > 0) break;
                        }
                        if (kpp > 2) AdditionalCount = kpp; // отрезать часть линии до точки первого пересечения с геологическими объектами
                    }
                    sTmp = "";
                    // The key joins each name's length with the name, so "AB","C" gives "2:AB1:C"
                    // and "A","BC" gives "1:A2:BC", keeping different splits apart. The same names
                    // in reverse order give a different key and are kept.
                    for (int k0 = 1; k0 <= AdditionalCount; k0++) sTmp = sTmp + nameDop[k0].Length + ":" + nameDop[k0];
                    kpp = 0;
                    if (kLN > 0) {
                        // Linear search over all keys stored so far; kpp becomes 1 on the first
                        // equal key.
                        for (int k2 = 1; k2 <= kLN; k2++) if (namePnt[k2] == sTmp) { kpp = kpp + 1; break; } // точка уже есть
                    }
                    if (kpp <= 0) {
                        kLN = kLN + 1; namePnt[kLN] = sTmp; kk2 = kk2 + 1; // новая точка
                        // Each record stores the line's index in fileAdd, the point count, and
                        // name, X, Y, Z per point. There is no leading total, because the count is
                        // known only after every line is processed.
                        bw13.Write(k1); bw13.Write(AdditionalCount);
                        for (int k0 = 1; k0 <= AdditionalCount; k0++) {// сохранить списки точек 
                            bw13.Write(nameDop[k0]);
                            bw13.Write(LinePointX[k0]);
                            bw13.Write(LinePointY[k0]);
                            bw13.Write(LinePointZ[k0]);
                        }
                    }
                }
                br12.Close();
                fs12.Close(); bw13.Close(); fs13.Close();
                if (!File.Exists(fpointFile)) return;
                FileStream fs16 = new FileStream(fpointFile, FileMode.Open, FileAccess.Read);
                BinaryReader br16 = new System.IO.BinaryReader(fs16);
                // flineFile repeats the fpointFile records behind a leading count kk2, which
                // equals the number written above. kLN is reused here to carry each record's line
                // index.
                if (File.Exists(flineFile)) File.Delete(flineFile);
                FileStream fs17 = new FileStream(flineFile, FileMode.CreateNew);
                BinaryWriter bw17 = new System.IO.BinaryWriter(fs17);
                bw17.Write(kk2);
                for (int k1 = 1; k1 <= kk2; k1++) {
                    kLN = br16.ReadInt32();
                    AdditionalCount = br16.ReadInt32();
                    for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                        nameDop[k0] = br16.ReadString();
                        LinePointX[k0] = br16.ReadDouble(); LinePointY[k0] = br16.ReadDouble(); LinePointZ[k0] = br16.ReadDouble();
                    }
                    bw17.Write(kLN);
                    bw17.Write(AdditionalCount);
                    for (int k0 = 1; k0 <= AdditionalCount; k0++) {
                        bw17.Write(nameDop[k0]);
                        bw17.Write(LinePointX[k0]); bw17.Write(LinePointY[k0]); bw17.Write(LinePointZ[k0]);
                    }
                }
                br16.Close();
                fs16.Close(); bw17.Close(); fs17.Close();
            // Reached only when none of the file checks above returned early.
            LineDelete();
        }
        //--------------
       	public void LineDelete() {
            // Loads fileDifer into the difference fields and finds the largest deviation in
            // ferrorNode. Drops lines that repeat an earlier line's point names, then writes the
            // remaining lines' distinct segments to fgeoPoly. Returns with no output when
            // fileDifer or flineTopo is missing.
            double a, b, c; c = 0; b = 0; a = 0;
            double d, e, h; h = 0; e = 0; d = 0;
            if (!File.Exists(fileDifer)) return;
            FileStream fs1 = new FileStream(fileDifer, FileMode.Open, FileAccess.Read);
            BinaryReader br1 = new System.IO.BinaryReader(fs1);
            // fileDifer holds a count, then per entry two names and five doubles, loaded into
            // 1-based arrays.
            DifferenceCount = br1.ReadInt32();
            for (int k = 1; k <= DifferenceCount; k++) {       
                FirstPointName[k] = br1.ReadString(); EndPointNames[k] = br1.ReadString();
                distDif[k] = br1.ReadDouble(); DifferenceHorizontal[k] = br1.ReadDouble(); DifferenceVertical[k] = br1.ReadDouble();
                DifferenceHeight[k] = br1.ReadDouble(); verZero[k] = br1.ReadDouble();
            }
            br1.Close();
            fs1.Close();
            //---------- Список точек с максимальным отклонением
            if (File.Exists(ferrorNode)) {
                FileStream fs2 = new FileStream(ferrorNode, FileMode.Open, FileAccess.Read);
                BinaryReader br2 = new System.IO.BinaryReader(fs2);
                kNode = br2.ReadInt32();
                for (int k = 1; k <= kNode; k++) {
                    kAdd = br2.ReadInt32();
                    for (int k1 = 1; k1 <= kAdd; k1++) {
                        indLine[k1] = br2.ReadInt32();
                        nameAdd[k1] = br2.ReadString();
                        // The three doubles are the X, Y and height deviations LineAdjust wrote to
                        // ferrorNode.
                        xAdd[k1] = br2.ReadDouble(); yAdd[k1] = br2.ReadDouble(); zAdd[k1] = br2.ReadDouble();
                        h = Math.Sqrt(xAdd[k1] * xAdd[k1] + yAdd[k1] * yAdd[k1]);
                        if (h > a) {
                            a = h;
                            b = xAdd[k1]; c = yAdd[k1];
                        }
                    }
                }
                br2.Close();
                fs2.Close();
            }
            //--------------Поиск мертвых полигонов
            if (!File.Exists(flineTopo)) return;
            FileStream fs3 = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
            BinaryReader br3 = new System.IO.BinaryReader(fs3);
            // Copies flineTopo unchanged to fileAdd. Along the way it collects every point name
            // into statDel in file order and each line's point count into LinePointCounts, so
            // lines can be compared by name without rereading the file.
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            FileStream fs4 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter bw4 = new System.IO.BinaryWriter(fs4);
            int kN = 0;
            kLineTopo = br3.ReadInt32();
            bw4.Write(kLineTopo);
            for (int k = 1; k <= kLineTopo; k++) {
                AdditionalCount = br3.ReadInt32();
                bw4.Write(AdditionalCount);
                LinePointCounts[k] = AdditionalCount;
                for (int k1 = 1; k1 <= AdditionalCount; k1++) {
                    nameDop[k1] = br3.ReadString();
                    LinePointX[k1] = br3.ReadDouble(); LinePointY[k1] = br3.ReadDouble(); LinePointZ[k1] = br3.ReadDouble();
                    distDop[k1] = br3.ReadDouble(); LineAngles[k1] = br3.ReadDouble();
                    LineHeightDiffs[k1] = br3.ReadDouble(); LineAzimuths[k1] = br3.ReadDouble();
                    kN = kN + 1;
                    statDel[kN] = nameDop[k1];
                }
                for (int k1 = 1; k1 <= AdditionalCount; k1++) {
                    bw4.Write(nameDop[k1]);
                    bw4.Write(LinePointX[k1]); bw4.Write(LinePointY[k1]); bw4.Write(LinePointZ[k1]);
                    bw4.Write(distDop[k1]); bw4.Write(LineAngles[k1]);
                    bw4.Write(LineHeightDiffs[k1]); bw4.Write(LineAzimuths[k1]);
                }
            }
            br3.Close(); fs3.Close(); bw4.Close(); fs4.Close();
            // LineStart and LineEnd give each line's 1-based range within statDel; counts 4, 3 and
            // 5 give ranges 1-4, 5-7 and 8-12.
            LineStart[1] = 1; LineEnd[1] = LinePointCounts[1];
            if (kLineTopo > 1) {
                for (int k = 2; k <= kLineTopo; k++) {
                    LineStart[k] = LineEnd[k - 1] + 1;
                    LineEnd[k] = LineEnd[k - 1] + LinePointCounts[k];
                }
            }
            // indLine is reused from here as the list of lines to drop, and kN resets its length
            // to 0.
            int kpp = 0, kpc = 0;
            int k5, k6, kt1, kt2, kk1; kk1 = 0; k6 = kk1; k5 = kk1; kt2 = kk1; kt1 = kk1;
            kN = 0;
            if (kLineTopo > 1) {
                // Each unmarked line is compared with every later unmarked line of the same point
                // count. k2 is marked when every name of k occurs somewhere in k2, in any order,
                // so A-B-C and C-B-A match and the earlier line is kept. Marked lines are skipped
                // both as k and as k2.
                for (int k = 1; k < kLineTopo; k++) {
                    kpp = 0;
                    if (kN > 0) {
                        for (int k3 = 1; k3 <= kN; k3++) {
                            if (indLine[k3] == k) { kpp = kpp + 1; break; }
                        }
                    }
                    if (kpp <= 0) {
                        kt2 = LineStart[k]; kt1 = LineEnd[k]; kpp = k + 1;
                        for (int k2 = kpp; k2 <= kLineTopo; k2++) {
                            kpc = 0;
                            if (kN > 0) {
                                for (int k3 = 1; k3 <= kN; k3++) {
                                    if (indLine[k3] == k2) { kpc = kpc + 1; break; }
                                }
                            }
                            if (kpc <= 0) {
                                if (k != k2 && LinePointCounts[k] == LinePointCounts[k2]) {
                                    k5 = LineStart[k2]; k6 = LineEnd[k2]; kpc = 0;
                                    for (int k3 = kt2; k3 <= kt1; k3++) {
                                        for (int k4 = k5; k4 <= k6; k4++) {
                                            if (statDel[k3] == statDel[k4]) { kpc = kpc + 1; break; }
                                        }
                                    }
                                    // kpc counts names of line k found in k2, at most one per name
                                    // of k.
                                    if (kpc == LinePointCounts[k]) {
                                        kN = kN + 1;
                                        indLine[kN] = k2;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            //--------------Поиск и удаление мертвых полигонов													
            if (!File.Exists(fileAdd)) return;
            FileStream fs5 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader br5 = new System.IO.BinaryReader(fs5);
            if (File.Exists(flineTopo)) File.Delete(flineTopo);
            FileStream fs6 = new FileStream(flineTopo, FileMode.CreateNew);
            BinaryWriter bw6 = new System.IO.BinaryWriter(fs6);
            // The header is written before the lines, so it is the original count minus the kN
            // marked lines. Each line is marked at most once, so this equals the number copied
            // below.
            kLineTopo = br5.ReadInt32(); kLine = kLineTopo - kN;
            bw6.Write(kLine);
            for (int k = 1; k <= kLineTopo; k++) {
                AdditionalCount = br5.ReadInt32();
                for (int k1 = 1; k1 <= AdditionalCount; k1++) {
                    nameDop[k1] = br5.ReadString();
                    LinePointX[k1] = br5.ReadDouble(); LinePointY[k1] = br5.ReadDouble(); LinePointZ[k1] = br5.ReadDouble();
                    distDop[k1] = br5.ReadDouble(); LineAngles[k1] = br5.ReadDouble();
                    LineHeightDiffs[k1] = br5.ReadDouble(); LineAzimuths[k1] = br5.ReadDouble();
                }
                kpp = 0;
                if (kN > 0) {
                    for (int k1 = 1; k1 <= kN; k1++) {
                        if (indLine[k1] == k) { kpp = kpp + 1; break; }
                    }
                }
                if (kpp <= 0) {
                    bw6.Write(AdditionalCount);
                    for (int k1 = 1; k1 <= AdditionalCount; k1++) {
                        bw6.Write(nameDop[k1]);
                        bw6.Write(LinePointX[k1]); bw6.Write(LinePointY[k1]); bw6.Write(LinePointZ[k1]);
                        bw6.Write(distDop[k1]); bw6.Write(LineAngles[k1]);
                        bw6.Write(LineHeightDiffs[k1]); bw6.Write(LineAzimuths[k1]);
                    }
                }
            }
            br5.Close();
            fs5.Close();
            bw6.Close();
            fs6.Close();
            //------------- Компоновка топологических сегментов из 1-н топологической линии
            if (!File.Exists(flineTopo)) return;
            FileStream fs7 = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
            BinaryReader br7 = new System.IO.BinaryReader(fs7);
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            FileStream fs8 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter bw8 = new System.IO.BinaryWriter(fs8);
            kAdd = 0;
            kLineDop = 0;
            kLine = br7.ReadInt32();
            for (int k = 1; k <= kLine; k++) {
                AdditionalCount = br7.ReadInt32();
                for (int k1 = 1; k1 <= AdditionalCount; k1++) {
                    nameDop[k1] = br7.ReadString();
                    LinePointX[k1] = br7.ReadDouble(); LinePointY[k1] = br7.ReadDouble(); LinePointZ[k1] = br7.ReadDouble();
                    distDop[k1] = br7.ReadDouble(); LineAngles[k1] = br7.ReadDouble();
                    LineHeightDiffs[k1] = br7.ReadDouble(); LineAzimuths[k1] = br7.ReadDouble();
                }
                for (int k1 = 2; k1 <= AdditionalCount; k1++) {
                    // Example: (0,0)-(2,0) and a later (2,0.02)-(0,0) have midpoints (1,0) and
                    // (1,0.01), 0.01 apart, so the second is skipped. A segment run in the
                    // opposite direction has the same midpoint.
                    d = (LinePointX[k1 - 1] + LinePointX[k1]) * 0.5; e = (LinePointY[k1 - 1] + LinePointY[k1]) * 0.5;
                    kpp = 0;
                    if (kAdd > 0) {
                        for (int k2 = 1; k2 <= kAdd; k2++) {
                            b = xAdd[k2] - d; c = yAdd[k2] - e;
                            h = Math.Sqrt(b * b + c * c);
                            if (h < 0.05) { kpp = kpp + 1; break; }
                        }
                    }
                    if (kpp <= 0) {
                        kAdd = kAdd + 1;
                        xAdd[kAdd] = d; yAdd[kAdd] = e;
                        // The midpoint is stored even when both ends share a name, but such a pair
                        // is not written. kLineDop counts written pairs, each two name/X/Y/Z
                        // records with no header.
                        if (nameDop[k1 - 1] != nameDop[k1]) {
                            kLineDop = kLineDop + 1;
                            bw8.Write(nameDop[k1 - 1]);
                            bw8.Write(LinePointX[k1 - 1]); bw8.Write(LinePointY[k1 - 1]); bw8.Write(LinePointZ[k1 - 1]);
                            bw8.Write(nameDop[k1]);
                            bw8.Write(LinePointX[k1]); bw8.Write(LinePointY[k1]); bw8.Write(LinePointZ[k1]);
                        }
                    }
                }
            }
            br7.Close();
            fs7.Close();
            bw8.Close();
            fs8.Close();
            //--------------
            if (!File.Exists(fileAdd)) return;
            FileStream fs9 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader br9 = new System.IO.BinaryReader(fs9);
            if (File.Exists(fgeoPoly)) File.Delete(fgeoPoly);
            FileStream fs10 = new FileStream(fgeoPoly, FileMode.CreateNew);
            BinaryWriter bw10 = new System.IO.BinaryWriter(fs10);
            // fgeoPoly gets the pair count, then for each pair the number 2 and both points.
            // Geo-named points take the geo X and Y, and the geo Z only when it is nonzero.
            bw10.Write(kLineDop);
            int kPair = 0;
            for (int k = 1; k <= kLineDop; k++) {
                kPair = 2;
                bw10.Write(kPair);
                for (int k1 = 1; k1 <= kPair; k1++) { // сохранение пар точек
                    nameAdd[k1] = br9.ReadString();
                    xAdd[k1] = br9.ReadDouble(); yAdd[k1] = br9.ReadDouble(); zAdd[k1] = br9.ReadDouble();
                    if (GeoCount > 0) {
                         for (int k2 = 1; k2 <= GeoCount; k2++) {
                            if (nameAdd[k1] == nameGeo[k2]) {
                                xAdd[k1] = GeoX[k2]; yAdd[k1] = GeoY[k2];
                                if (GeoZ[k2] == 0) break;
                                zAdd[k1] = GeoZ[k2];
                                break;
                            }
                        }
                    }
                    bw10.Write(nameAdd[k1]);
                    bw10.Write(xAdd[k1]); bw10.Write(yAdd[k1]); bw10.Write(zAdd[k1]);
                }
            }
            br9.Close(); fs9.Close(); bw10.Close(); fs10.Close();
        }
    }
}
