/*
 * Validates a set of control points, then repeatedly orients block points against them through
 * MiningGeometry and writes the resulting coordinates and residual files. BlockToGeo reads the
 * control file, strip counts and block points into shared 1-based field arrays, then runs up to
 * ten passes of AbsOrient and DifCoord. A pass can rename its worst-fitting block point so that
 * later name matching no longer pairs it. A pass that renames nothing calls DifModels and
 * DifStrips, rebuilds the block with MiddleCoord and ends the loop one pass later. DifModels and
 * DifStrips share one pattern: they flatten per-photo point lists into index ranges, replace
 * coordinates with the caller's arrays, and write differences of same-named points between
 * neighbouring photos or strips.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
    public partial class MyClass
    {
        /// <summary>
        /// Sets iCond to -1 on any failure and to 0 otherwise, including the early return when the
        /// strip file holds exactly one entry. Results go to shared fields and to the files
        /// difTarget, aeroBlock and, when points were renamed, fileDoubt. Only nParam values 0 and
        /// 600 enable rejecting a worst-fitting point.
        /// </summary>
        public void BlockToGeo(out int iCond, int nParam)
        {
            int k, i, j, kGeo, kp, kFin, kDif, n, nRow;
            int nCond, iParam, l, m, w, kMiddle, kError;
            double x, y, z, r, s, u;
            string tmpName2 = "";

            iCond = 0;
            n = 0;
            kFin = 0;
            Cursor.Current = Cursors.WaitCursor;

            kGeo = 0;

            // The control file is required; without it nothing is read or written.
            if (!File.Exists(fileGeo))
            {
                System.Windows.Forms.MessageBox.Show("Input Control Points", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }

            // kChange counts the points recorded as renamed during this call. nChange, used for
            // the rename prefix, is not reset in this method, so its numbers continue from earlier
            // calls.
            kChange = 0;
            l = 0;
            m = 0;

            FileStream fileStreamIn1 = new FileStream(fileGeo, FileMode.Open, FileAccess.Read);

            BinaryReader binaryReader = new BinaryReader(fileStreamIn1);

            try
            {
                // Layout: an Int32 count, then for each point a length-prefixed string and three
                // doubles. Arrays are filled from index 1, so index 0 is unused.
                kGeo = binaryReader.ReadInt32();

                for (i = 1; i <= kGeo; i++)
                {
                    geoName[i] = binaryReader.ReadString();
                    GeoX[i] = binaryReader.ReadDouble();
                    GeoY[i] = binaryReader.ReadDouble();
                    GeoZ[i] = binaryReader.ReadDouble();
                    // A zero coordinate means the value is absent: a point counts as horizontal if
                    // X or Y is nonzero and as a height point if Z is nonzero. For example, (0, 0,
                    // 120) counts only as a height point.
                    if (GeoX[i] != 0 || GeoY[i] != 0) { l = l + 1; }
                    if (GeoZ[i] != 0) { m = m + 1; }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("The Read operation failed as expected.");
                iCond = -1;
                return;
            }
            finally
            {
                fileStreamIn1.Close();
                binaryReader.Close();
            }

            // These counts cover the whole control file. Inside the loop they are recounted using
            // only points whose names match block points.
            if (l < 3)
            {
                System.Windows.Forms.MessageBox.Show("Horizontal Control Points < 3", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }

            if (m < 4)
            {
                System.Windows.Forms.MessageBox.Show("Vertical Control Points < 4", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }

            // The strip file is optional, and a read error here is only logged. n keeps the count
            // read from its first field, even if the point reads after it failed.
            if (File.Exists(aeroStrip))
            {
                FileStream fileStreamIn2 = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);

                BinaryReader binaryReader2 = new BinaryReader(fileStreamIn2);

                try
                {
                    n = binaryReader2.ReadInt32();

                    for (i = 1; i <= n; i++)
                    {
                        kModelStrip[i] = binaryReader2.ReadInt32();
                        numCamera[i] = binaryReader2.ReadInt64();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    binaryReader2.Close();
                    fileStreamIn2.Close();
                }
            }

            // The tolerance is cleared before the single-strip return, so that return leaves a
            // zero tolerance.
            ToleranceDx[1] = 0.0; ToleranceDy[1] = 0.0; ToleranceDz[1] = 0.0;

            // With a single strip entry the method returns with iCond 0 and writes no file.
            if (n == 1)
            {
                return;
            }

            kp = 0;

            if (File.Exists(freeBlock))
            {
                FileStream fileStreamIn3 = new FileStream(freeBlock, FileMode.Open, FileAccess.Read);

                BinaryReader binaryReader3 = new BinaryReader(fileStreamIn3);

                try
                {
                    // n is reused as the group count. Each group holds two Int32 values, then the
                    // first and last index of its point range, then the points in that range. kp
                    // ends as the upper bound of the last group read, so it covers every point
                    // only when ranges are stored in ascending order.
                    n = binaryReader3.ReadInt32();

                    for (k = 1; k <= n; k++)
                    {
                        k1Photo[k] = binaryReader3.ReadInt32();
                        k2Photo[k] = binaryReader3.ReadInt32();
                        kp1Foto[k] = binaryReader3.ReadInt32();
                        kp2Foto[k] = binaryReader3.ReadInt32();

                        j = kp1Foto[k];
                        nRow = kp2Foto[k];
                        kp = nRow;

                        for (i = j; i <= nRow; i++)
                        {
                            blockName[i] = binaryReader3.ReadString();
                            xBlock[i] = binaryReader3.ReadDouble();
                            yBlock[i] = binaryReader3.ReadDouble();
                            zBlock[i] = binaryReader3.ReadDouble();
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    iCond = -1;
                    return;
                }
                finally
                {
                    fileStreamIn3.Close();
                    binaryReader3.Close();
                }
            }

            // kError is set to 1 after a pass that renamed nothing. The next pass then refreshes
            // AbsOrient and DifCoord results before leaving the loop.
            kError = 0;

            // There are at most ten passes, and each pass renames at most one point.
            for (iParam = 1; iParam <= 10; iParam++)
            {
                l = 0;
                m = 0;

                // Control points are matched to block points by exact name. A renamed block point
                // therefore drops out of these counts in later passes, and the checks below can
                // then fail.
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kp; j++)
                    {
                        if (geoName[i] == blockName[j])
                        {
                            if (GeoX[i] != 0 || GeoY[i] != 0) { l = l + 1; }
                            // Only the first matching block name counts. A matched point with Z
                            // equal to zero adds to the horizontal count only.
                            if (GeoZ[i] == 0) { break; }
                            m = m + 1;
                            break;
                        }
                    }
                }

                if (l < 3)
                {
                    System.Windows.Forms.MessageBox.Show("Horizontal Control Points < 3", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }

                if (m < 4)
                {
                    System.Windows.Forms.MessageBox.Show("Vertical Control Points < 4", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }

                w = 0;

                // AbsOrient returns in kFin the number of points it placed in nameFin, xFin, yFin
                // and zFin. A zero count aborts the method.
                MiningGeometry.AbsOrient(kGeo, geoName, GeoX, GeoY, GeoZ, kp, blockName, xBlock, yBlock, zBlock, ref namePhoto, ref e1Photo, ref e2Photo,
                                       ref fotoName, ref xFoto, ref yFoto, ref zFoto, out kFin, ref nameFin, ref xFin, ref yFin, ref zFin);

                if (kFin == 0)
                {
                    iCond = -1;
                    return;
                }

                // DifCoord fills tmpName, xBase, yBase, zBase and sBase for kDif points. These
                // values drive outlier rejection here, and the final call supplies the tolerance
                // averages.
                MiningGeometry.DifCoord(kGeo, geoName, GeoX, GeoY, GeoZ, kFin, nameFin, xFin, yFin, zFin, out kDif, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

                if (kDif == 0)
                {
                    iCond = -1;
                    return;
                }

                // The check comes after AbsOrient and DifCoord, so the final pass still refreshes
                // kFin and the shared arrays before leaving.
                if (kError > 0)
                {
                    break;
                }

                // r becomes the mean of sBase, and s becomes the largest sBase value, with
                // tmpName2 as its name. For example, values 0.1, 0.2 and 1.5 give r = 0.6 and s =
                // 1.5. The limit u = 1.8 then exceeds s, so nothing is renamed.
                s = 0.0; r = 0.0;

                for (i = 1; i <= kDif; i++)
                {
                    r = r + sBase[i];
                    // The comparison is strict, so on ties the first name is kept. If no value
                    // exceeds 0, tmpName2 keeps its previous value.
                    if (sBase[i] > s)
                    {
                        tmpName2 = tmpName[i];
                        s = sBase[i];
                    }
                }

                r = r / kDif;

                // Rejection applies only with more than ten control points and nParam 0 or 600.
                // Otherwise w stays 0 and the first pass goes directly to the rebuild branch.
                if (kGeo > 10)
                {
                    if (nParam == 0 || nParam == 600)
                    {
                        u = 3.0 * r;

                        kMiddle = 0;

                        if (s > u)
                        {
                            // This finds the block point with the worst name. If no block name
                            // matches, kMiddle stays 0 and index 0 is renamed.
                            for (i = 1; i <= kp; i++)
                            {
                                if (blockName[i] == tmpName2)
                                {
                                    kMiddle = i;
                                    break;
                                }
                            }

                            w++;

                            nChange += 1;

                            // The new name gets a numeric prefix; with nChange going from 2 to 3,
                            // "P7" becomes "3_P7". The point then no longer matches its control
                            // name in the next pass.
                            string name = Convert.ToString(nChange) + "_" + tmpName2;
                            blockName[kMiddle] = name;

                            kChange += 1;

                            // The original name is recorded together with its DifCoord values.
                            // kMiddle is reused as an index into tmpName to locate them.
                            nameChange[kChange] = tmpName2;

                            for (i = 1; i <= kDif; i++)
                            {
                                if (tmpName[i] == tmpName2)
                                {
                                    kMiddle = i;
                                    break;
                                }
                            }

                            xChange[kChange] = xBase[kMiddle];
                            yChange[kChange] = yBase[kMiddle];
                            zChange[kChange] = zBase[kMiddle];
                        }
                    }
                }

                // No point was renamed in this pass, so the current results are passed on and the
                // block is rebuilt.
                if (w == 0)
                {
                    kMiddle = 0;

                    for (i = 1; i <= kFin; i++)
                    {
                        // IndexOf returns -1 when there is no hyphen, so only names without '-'
                        // are copied into the photo arrays. This matches the "a-b" labels that
                        // DifStrips builds.
                        if (nameFin[i].IndexOf('-') <= -1)
                        {
                            kMiddle += 1;
                            namePhoto[kMiddle] = nameFin[i];
                            e1Photo[kMiddle] = xFin[i];
                            e2Photo[kMiddle] = yFin[i];
                            e3Photo[kMiddle] = zFin[i];
                        }
                    }

                    // The nCond results of DifModels and DifStrips are not checked.
                    DifModels(kMiddle, namePhoto, e1Photo, e2Photo, e3Photo, out nCond);

                    DifStrips(1, kFin, nameFin, xFin, yFin, zFin, out nCond);

                    // MiddleCoord replaces the block arrays and kp. kFin takes the new count, so
                    // the next pass orients this rebuilt set.
                    MiningGeometry.MiddleCoord(kFin, ref nameFin, ref xFin, ref yFin, ref zFin, out kp, ref blockName, ref xBlock, ref yBlock, ref zBlock, ref DifCounts);

                    if (kp == 0)
                    {
                        iCond = -1;
                        return;
                    }

                    kFin = kp;

                    kError = 1;
                }
            }

            // Polynom is called with 1 and then with 3, and only when no point was renamed during
            // this call.
            if (kChange == 0)
            {
                MiningGeometry.Polynom(1, kGeo, geoName, GeoX, GeoY, GeoZ, kFin, ref nameFin, ref xFin, ref yFin, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo,
                               ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
                MiningGeometry.Polynom(3, kGeo, geoName, GeoX, GeoY, GeoZ, kFin, ref nameFin, ref xFin, ref yFin, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo,
                               ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
            }

            // The final DifCoord run compares the latest nameFin coordinates with the control
            // points and supplies the values for the tolerances and difTarget.
            MiningGeometry.DifCoord(kGeo, geoName, GeoX, GeoY, GeoZ, kFin, nameFin, xFin, yFin, zFin, out kDif, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

            if (kDif == 0)
            {
                iCond = -1;
                return;
            }

            x = 0.0; y = 0.0; z = 0.0;

            for (i = 1; i <= kDif; i++)
            {
                x = x + Math.Abs(xBase[i]);
                y = y + Math.Abs(yBase[i]);
                z = z + Math.Abs(zBase[i]);
            }

            // When every difference is zero, small values are used so that the tolerances are
            // never zero.
            if (x == 0.0 && y == 0.0 && z == 0.0)
            {
                x = 0.0001; y = 0.0001; z = 0.0001;
            }

            // Each tolerance is the mean absolute difference; four points whose absolute X
            // differences sum to 0.8 give ToleranceDx 0.2. With tolerances 0.2, 0.2 and 0.1,
            // sumTol is sqrt(0.09) = 0.3.
            ToleranceDx[1] = x / kDif;
            ToleranceDy[1] = y / kDif;
            ToleranceDz[1] = z / kDif;
            sumTol[1] = Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);

            // The old file is deleted first because FileMode.CreateNew throws if the file exists.
            if (File.Exists(difTarget))
            {
                File.Delete(difTarget);
            }

            // The layout matches the control file: an Int32 count, then a name and three doubles
            // for each point.
            FileStream fileStreamOut = new FileStream(difTarget, FileMode.CreateNew);

            BinaryWriter binaryWriter = new BinaryWriter(fileStreamOut);

            binaryWriter.Write(kDif);

            for (i = 1; i <= kDif; i++)
            {
                binaryWriter.Write(tmpName[i]);
                binaryWriter.Write(xBase[i]);
                binaryWriter.Write(yBase[i]);
                binaryWriter.Write(zBase[i]);
            }

            binaryWriter.Close();
            fileStreamOut.Close();

            // These sentinel values start the bounds, so any point within ±9.9999999e6 replaces
            // them.
            xmin = 9.9999999e6;
            ymin = 9.9999999e6;
            xmax = -9.9999999e6;
            ymax = -9.9999999e6;
            zmin = 9.9999999e6;
            zmax = -9.9999999e6;

            for (i = 1; i <= kFin; i++)
            {
                if (xFin[i] < xmin) xmin = xFin[i];
                if (xFin[i] > xmax) xmax = xFin[i];

                if (yFin[i] < ymin) ymin = yFin[i];
                if (yFin[i] > ymax) ymax = yFin[i];

                if (zFin[i] < zmin) zmin = zFin[i];
                if (zFin[i] > zmax) zmax = zFin[i];
            }

            if (File.Exists(aeroBlock))
            {
                File.Delete(aeroBlock);
            }

            // Layout: xmin, ymin, xmax, ymax, zmin and zmax as doubles, an Int32 point count, then
            // a name and three doubles for each point.
            FileStream fileStreamAero = new FileStream(aeroBlock, FileMode.CreateNew);

            BinaryWriter binaryWriterAero = new BinaryWriter(fileStreamAero);

            binaryWriterAero.Write(xmin);
            binaryWriterAero.Write(ymin);
            binaryWriterAero.Write(xmax);
            binaryWriterAero.Write(ymax);
            binaryWriterAero.Write(zmin);
            binaryWriterAero.Write(zmax);
            binaryWriterAero.Write(kFin);

            for (i = 1; i <= kFin; i++)
            {
                binaryWriterAero.Write(nameFin[i]);
                binaryWriterAero.Write(xFin[i]);
                binaryWriterAero.Write(yFin[i]);
                binaryWriterAero.Write(zFin[i]);
            }

            fileStreamAero.Close();
            binaryWriterAero.Close();

            if (kChange > 0)
            {
                kMiddle = 0;

                if (kChange > 1)
                {
                    // Later duplicates of a name are blanked, so the first occurrence and its
                    // coordinates are kept. For example, A, B, A becomes A, B, "".
                    for (i = 1; i < kChange; i++)
                    {
                        if (nameChange[i] == "")
                        {
                            continue;
                        }

                        kMiddle = i + 1;

                        for (j = kMiddle; j <= kChange; j++)
                        {
                            if (nameChange[j] == "")
                            {
                                continue;
                            }

                            if (nameChange[i] == nameChange[j])
                            {
                                nameChange[j] = "";
                            }
                        }
                    }

                    k = 0;

                    // Non-blank entries are compacted in place; A, B, "" leaves kChange = 2. Since
                    // k never exceeds i, each entry is read before it can be overwritten.
                    for (i = 1; i <= kChange; i++)
                    {
                        if (nameChange[i] == "")
                        {
                            continue;
                        }

                        k += 1;

                        nameChange[k] = nameChange[i];
                        xChange[k] = xChange[i];
                        yChange[k] = yChange[i];
                        zChange[k] = zChange[i];
                    }

                    kChange = k;
                }

                // When nothing was renamed, this file is neither written nor deleted by this
                // method.
                if (File.Exists(fileDoubt))
                {
                    File.Delete(fileDoubt);
                }

                FileStream fileStreamGeo = new FileStream(fileDoubt, FileMode.CreateNew);

                BinaryWriter binaryWriterGeo = new BinaryWriter(fileStreamGeo);

                binaryWriterGeo.Write(kChange);

                for (i = 1; i <= kChange; i++)
                {
                    binaryWriterGeo.Write(nameChange[i]);
                    binaryWriterGeo.Write(xChange[i]);
                    binaryWriterGeo.Write(yChange[i]);
                    binaryWriterGeo.Write(zChange[i]);
                }

                fileStreamGeo.Close();
                binaryWriterGeo.Close();
            }
        }

        /// <summary>
        /// Writes differences between consecutive photos for points that share a name. Coordinates
        /// come from the caller's arrays, indexed in the flattened order of the photo file. iCond
        /// is -1 when kFin is 0 or when the photo file cannot be read.
        /// </summary>
        public void DifModels(int kFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin, out int iCond)
        {
            int i, j, k, kp, nFoto, nf, nf1, nf2;
            int nf01, nf02, nf11, nf12, kvf, kFoto, kModel;
            double xj, yj, zj;
            string tmpName = "";

            iCond = 0;
            kModel = 0;

            if (kFin == 0)
            {
                iCond = -1;
                return;
            }

            // A file holding only a zero count is written first, so every early return below
            // leaves a valid empty result.
            if (File.Exists(difModel))
            {
                File.Delete(difModel);
            }

            FileStream fileDifMod1 = new FileStream(difModel, FileMode.CreateNew);

            BinaryWriter fileBMod1 = new BinaryWriter(fileDifMod1);

            kFoto = 0;

            fileBMod1.Write(kFoto);

            fileDifMod1.Close();
            fileBMod1.Close();

            if (File.Exists(aeroStrip))
            {
                FileStream fileStrip = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);

                BinaryReader fileBStrip = new BinaryReader(fileStrip);

                try
                {
                    // kModel entries each give the number of photos in one strip, and these counts
                    // drive the reading of the photo file.
                    kModel = fileBStrip.ReadInt32();

                    for (i = 1; i <= kModel; i++)
                    {
                        kModelStrip[i] = fileBStrip.ReadInt32();
                        numCamera[i] = fileBStrip.ReadInt64();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fileBStrip.Close();
                    fileStrip.Close();
                }
            }

            // A single strip with a single photo has no neighbour to compare, so the zero-count
            // file remains.
            if (kModel == 1 && kModelStrip[1] == 1)
            {
                return;
            }

            kvf = 0;

            if (File.Exists(fotoAero))
            {
                FileStream fileFm = new FileStream(fotoAero, FileMode.Open, FileAccess.Read);

                BinaryReader fileBfm = new BinaryReader(fileFm);

                // For each photo the file stores: an Int32 that is discarded, because k is
                // overwritten below; an Int64 photo id; a point count; three doubles read into
                // xBase; and then the points. Points from all strips are appended in order to one
                // flat list, and nFotoModel tags each point with its photo id.
                try
                {
                    kFoto = 0;

                    for (j = 1; j <= kModel; j++)
                    {
                        nFoto = kModelStrip[j];

                        for (i = 1; i <= nFoto; i++)
                        {
                            k = fileBfm.ReadInt32();
                            numModel[i] = fileBfm.ReadInt64();

                            kp = fileBfm.ReadInt32();

                            xBase[i] = fileBfm.ReadDouble();
                            yBase[i] = fileBfm.ReadDouble();
                            zBase[i] = fileBfm.ReadDouble();

                            for (k = 1; k <= kp; k++)
                            {
                                tmpName = fileBfm.ReadString();

                                xj = fileBfm.ReadDouble();
                                yj = fileBfm.ReadDouble();
                                zj = fileBfm.ReadDouble();

                                kvf += 1;

                                nFotoModel[kvf] = numModel[i];

                                fotoName[kvf] = tmpName;

                                xFoto[kvf] = xj;
                                yFoto[kvf] = yj;
                                zFoto[kvf] = zj;
                            }

                            // kFoto counts photos across all strips, and ktPhoto stores the point
                            // count of each photo.
                            kFoto += 1;

                            ktPhoto[kFoto] = kp;
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    iCond = -1;
                    return;
                }
                finally
                {
                    fileBfm.Close();
                    fileFm.Close();
                }
            }

            // When there are no points, the method returns with iCond 0 and leaves the zero-count
            // file.
            if (kvf == 0)
            {
                return;
            }

            // Each photo's points form a contiguous range of the flat list, built as a running
            // sum. Point counts 3, 4 and 2 give the ranges 1–3, 4–7 and 8–9.
            kp1Foto[1] = 1;
            kp2Foto[1] = ktPhoto[1];

            if (kFoto > 1)
            {
                for (i = 2; i <= kFoto; i++)
                {
                    kp1Foto[i] = kp2Foto[i - 1] + 1;
                    kp2Foto[i] = kp2Foto[i - 1] + ktPhoto[i];
                }
            }

            // The coordinates read from the file are replaced by the caller's values at the same
            // flat index, while the names are kept. The caller's arrays must therefore follow the
            // same order and reach index kp2Foto[kFoto].
            for (i = 1; i <= kFoto; i++)
            {
                nf1 = kp1Foto[i];
                nf2 = kp2Foto[i];
                for (k = nf1; k <= nf2; k++)
                {
                    xFoto[k] = xFin[k];
                    yFoto[k] = yFin[k];
                    zFoto[k] = zFin[k];
                }
            }

            if (File.Exists(difModel))
            {
                File.Delete(difModel);
            }

            // Each record holds two Int64 photo ids, an Int32 count k, then k entries of a name
            // and three doubles. No leading total count is written.
            FileStream fileDifMod = new FileStream(difModel, FileMode.CreateNew);

            BinaryWriter fileBMod = new BinaryWriter(fileDifMod);

            // Only photos that are adjacent in the flat list are compared, and that list runs
            // across strip boundaries.
            for (i = 2; i <= kFoto; i++)
            {
                nf01 = kp1Foto[i - 1];
                nf02 = kp2Foto[i - 1];
                nf11 = kp1Foto[i];
                nf12 = kp2Foto[i];

                k = 0;

                for (nf = nf01; nf <= nf02; nf++)
                {
                    for (nf1 = nf11; nf1 <= nf12; nf1++)
                    {
                        // The first same-named point in the later photo is used, and the
                        // difference is later minus earlier. For example, (100, 200, 50) followed
                        // by (100.3, 199.8, 50.1) gives 0.3, -0.2, 0.1.
                        if (fotoName[nf] == fotoName[nf1])
                        {
                            k += 1;
                            nameTmp1[k] = fotoName[nf];
                            xBase[k] = xFoto[nf1] - xFoto[nf];
                            yBase[k] = yFoto[nf1] - yFoto[nf];
                            zBase[k] = zFoto[nf1] - zFoto[nf];
                            break;
                        }
                    }
                }

                // A photo pair with no common point produces no record.
                if (k == 0)
                {
                    continue;
                }

                fileBMod.Write(nFotoModel[nf01]);
                fileBMod.Write(nFotoModel[nf11]);
                fileBMod.Write(k);

                for (nf = 1; nf <= k; nf++)
                {
                    fileBMod.Write(nameTmp1[nf]);
                    fileBMod.Write(xBase[nf]);
                    fileBMod.Write(yBase[nf]);
                    fileBMod.Write(zBase[nf]);
                }
            }

            fileBMod.Close();
            fileDifMod.Close();
        }

        /// <summary>
        /// Builds per-strip point lists and writes differences of same-named points between
        /// consecutive strips. iParam 1 writes identical records to difStrip and difStrip1, and
        /// iParam 2 writes them to difStrip2. Any other value leaves only the zero-count difStrip.
        /// iCond is -1 when kFin is 0 or when the strip file cannot be read.
        /// </summary>
        public void DifStrips(int iParam, int kFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin, out int iCond)
        {
            int i, j, k, n, nf, nf1, nf2;
            int nf01, nf02, nf11, nf12, ns1, ns2, kvf, kFoto;
            int kFm, kc;
            double xj, yj, zj;
            string tmpName = "", s1 = "", s2 = "", stripName = "";

            iCond = 0;
            kFm = 0;

            if (kFin == 0)
            {
                iCond = -1;
                return;
            }

            // difStrip is reset to a single zero count, so early returns and iParam values other
            // than 1 leave that placeholder.
            if (File.Exists(difStrip))
            {
                File.Delete(difStrip);
            }

            FileStream fileDifStrip = new FileStream(difStrip, FileMode.CreateNew);

            BinaryWriter fileBStrip = new BinaryWriter(fileDifStrip);

            kFoto = 0;
            fileBStrip.Write(kFoto);

            fileDifStrip.Close();
            fileBStrip.Close();

            kvf = 0;

            if (File.Exists(fotoStrip))
            {
                FileStream fileFm = new FileStream(fotoStrip, FileMode.Open, FileAccess.Read);

                BinaryReader fileBfm = new BinaryReader(fileFm);

                try
                {
                    // Layout: an Int32 strip count, then for each strip an Int32 that is
                    // discarded, two Int32 values joined into a label, a point count, and that
                    // many points. For example, 2 and 3 give the label "2-3", which is stored with
                    // every point of the strip.
                    kFm = fileBfm.ReadInt32();

                    kFoto = 0;

                    for (j = 1; j <= kFm; j++)
                    {
                        n = fileBfm.ReadInt32();

                        ns1 = fileBfm.ReadInt32();
                        ns2 = fileBfm.ReadInt32();

                        kc = fileBfm.ReadInt32();

                        s1 = Convert.ToString(ns1);
                        s2 = Convert.ToString(ns2);
                        stripName = s1 + "-" + s2;

                        for (i = 1; i <= kc; i++)
                        {
                            tmpName = fileBfm.ReadString();

                            xj = fileBfm.ReadDouble();
                            yj = fileBfm.ReadDouble();
                            zj = fileBfm.ReadDouble();

                            kvf += 1;

                            tmpName1[kvf] = stripName;

                            fotoName[kvf] = tmpName;

                            xFoto[kvf] = xj;
                            yFoto[kvf] = yj;
                            zFoto[kvf] = zj;
                        }

                        kFoto += 1;

                        ktPhoto[kFoto] = kc;
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    iCond = -1;
                    return;
                }
                finally
                {
                    fileFm.Close();
                    fileBfm.Close();
                }
            }

            // These are the same running-sum ranges as in DifModels. When the strip file is
            // missing, kFoto is 0 and none of the loops below run.
            kp1Foto[1] = 1;
            kp2Foto[1] = ktPhoto[1];

            if (kFoto > 1)
            {
                for (i = 2; i <= kFoto; i++)
                {
                    kp1Foto[i] = kp2Foto[i - 1] + 1;
                    kp2Foto[i] = kp2Foto[i - 1] + ktPhoto[i];
                }
            }

            for (i = 1; i <= kFoto; i++)
            {
                nf1 = kp1Foto[i];
                nf2 = kp2Foto[i];
                for (k = nf1; k <= nf2; k++)
                {
                    // As in DifModels, only the coordinates are replaced by the caller's values at
                    // each flat index; names and strip labels come from the file.
                    xFoto[k] = xFin[k];
                    yFoto[k] = yFin[k];
                    zFoto[k] = zFin[k];
                }
            }

            // The zero-count placeholder is replaced, and the new difStrip holds records with no
            // leading count. With kFoto 0 the file ends up empty.
            if (iParam == 1)
            {
                if (File.Exists(difStrip))
                {
                    File.Delete(difStrip);
                }

                fileDifStrip = new FileStream(difStrip, FileMode.CreateNew);

                fileBStrip = new BinaryWriter(fileDifStrip);

                if (File.Exists(difStrip1))
                {
                    File.Delete(difStrip1);
                }

                FileStream fileDifSt = new FileStream(difStrip1, FileMode.CreateNew);

                BinaryWriter fileBSt = new BinaryWriter(fileDifSt);

                for (i = 2; i <= kFoto; i++)
                {
                    nf01 = kp1Foto[i - 1];
                    nf02 = kp2Foto[i - 1];
                    nf11 = kp1Foto[i];
                    nf12 = kp2Foto[i];

                    k = 0;

                    for (nf = nf01; nf <= nf02; nf++)
                    {
                        for (nf1 = nf11; nf1 <= nf12; nf1++)
                        {
                            if (fotoName[nf] == fotoName[nf1])
                            {
                                k += 1;
                                nameTmp1[k] = fotoName[nf];
                                xBase[k] = xFoto[nf1] - xFoto[nf];
                                yBase[k] = yFoto[nf1] - yFoto[nf];
                                zBase[k] = zFoto[nf1] - zFoto[nf];
                                break;
                            }
                        }
                    }

                    if (k == 0)
                    {
                        continue;
                    }

                    // Records carry the two strip labels in place of photo ids: two strings, an
                    // Int32 count, then the entries.
                    fileBSt.Write(tmpName1[nf01]);
                    fileBSt.Write(tmpName1[nf11]);
                    fileBSt.Write(k);

                    for (nf = 1; nf <= k; nf++)
                    {
                        fileBSt.Write(nameTmp1[nf]);
                        fileBSt.Write(xBase[nf]);
                        fileBSt.Write(yBase[nf]);
                        fileBSt.Write(zBase[nf]);
                    }

                    // The same record goes to difStrip, so after iParam 1 the two files hold
                    // identical records.
                    fileBStrip.Write(tmpName1[nf01]);
                    fileBStrip.Write(tmpName1[nf11]);
                    fileBStrip.Write(k);

                    for (nf = 1; nf <= k; nf++)
                    {
                        fileBStrip.Write(nameTmp1[nf]);
                        fileBStrip.Write(xBase[nf]);
                        fileBStrip.Write(yBase[nf]);
                        fileBStrip.Write(zBase[nf]);
                    }
                }

                fileDifStrip.Close();
                fileBStrip.Close();
                fileDifSt.Close();
                fileBSt.Close();
            }

            // With iParam 2, difStrip keeps the zero-count placeholder written at the start.
            if (iParam == 2)
            {
                if (File.Exists(difStrip2))
                {
                    File.Delete(difStrip2);
                }

                FileStream fileDifSt = new FileStream(difStrip2, FileMode.CreateNew);

                BinaryWriter fileBSt = new BinaryWriter(fileDifSt);

                for (i = 2; i <= kFoto; i++)
                {
                    nf01 = kp1Foto[i - 1];
                    nf02 = kp2Foto[i - 1];
                    nf11 = kp1Foto[i];
                    nf12 = kp2Foto[i];

                    k = 0;

                    for (nf = nf01; nf <= nf02; nf++)
                    {
                        for (nf1 = nf11; nf1 <= nf12; nf1++)
                        {
                            if (fotoName[nf] == fotoName[nf1])
                            {
                                k += 1;
                                nameTmp1[k] = fotoName[nf];
                                xBase[k] = xFoto[nf1] - xFoto[nf];
                                yBase[k] = yFoto[nf1] - yFoto[nf];
                                zBase[k] = zFoto[nf1] - zFoto[nf];
                                break;
                            }
                        }
                    }

                    if (k == 0)
                    {
                        continue;
                    }

                    fileBSt.Write(tmpName1[nf01]);
                    fileBSt.Write(tmpName1[nf11]);
                    fileBSt.Write(k);

                    for (nf = 1; nf <= k; nf++)
                    {
                        fileBSt.Write(nameTmp1[nf]);
                        fileBSt.Write(xBase[nf]);
                        fileBSt.Write(yBase[nf]);
                        fileBSt.Write(zBase[nf]);
                    }
                }

                fileDifSt.Close();
                fileBSt.Close();
            }
        }
    }
}
