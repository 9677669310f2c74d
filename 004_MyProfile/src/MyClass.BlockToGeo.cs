/*
 * Reads control points, the strip layout and free-block model points from binary files, then
 * adjusts the block in up to ten passes and writes residuals, the adjusted block and flagged
 * points back to binary files. All three methods work through shared class fields such as xBase,
 * yBase, zBase, xFoto, fotoName, kp1Foto, kp2Foto and ktPhoto, and they overwrite those buffers
 * freely. A caller must not rely on those buffers holding the same values after any of the calls.
 * BlockToGeo calls DifModels and DifStrips in its averaging pass and hands the shared arrays to
 * BorderPointMerger routines. Every array is filled from index 1, so index 0 is never part of a
 * counted range. The file path fields must be set before BlockToGeo runs.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// iCond becomes -1 only when the control file is missing or cannot be read in full, or too
        /// few horizontal or vertical points are found. Every other early return, such as a single strip or an empty result
        /// from AbsOrient or DifCoord, leaves it at 0. nParam allows a worst point to be flagged
        /// only when it is 0 or 600.
        /// </summary>
        public void BlockToGeo(out int iCond, int nParam)
        {
            int i, j, k, kt, kc, ktr, m, mc, mm, kFin, kFin1, j1;
            double amax, dd, xt, yt, zt;

            string name1 = "";
            string name2 = "";
            // iCond is set to 0 first, so every return that does not go through a warning reports
            // success.
            iCond = 0;
            mm = 0;
            kFin1 = 0;

            // The wait cursor covers all the file reading and the passes below.
            Cursor.Current = Cursors.WaitCursor;
                // Read ControlPoints
            // ------------------------

            kt = 0;
                // The control file holds an Int32 count, then for each record a string name and
                // three doubles X, Y, Z, stored from index 1.
                if (!File.Exists(fileGeo))
                {
                    MessageBox.Show("Input Control Points", "Aerotriangulation",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }
                // kChange restarts at zero, so the flagged-point list holds only points flagged
                // during this call.
                kChange = 0;
                k = 0;
                kc = 0;
                FileStream fs = new FileStream(fileGeo, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);

                try
                {
                    kt = r.ReadInt32();
                    for (i = 1; i <= kt; i++)
                    {
                        geoName[i] = r.ReadString();
                        GeoX[i] = r.ReadDouble();
                        GeoY[i] = r.ReadDouble();
                        GeoZ[i] = r.ReadDouble();
                        // k counts records with any nonzero plan coordinate and kc counts nonzero
                        // heights, so a record such as (0, 0, 50) counts as vertical only. For
                        // example, records (100, 200, 0) and (0, 0, 50) give k = 1 and kc = 1.
                        if (GeoX[i] != 0 || GeoY[i] != 0)
                        {
                            k++;
                        }
                        if (GeoZ[i] != 0)
                        {
                            kc++;
                        }
                    } //for (i = 1; i <= kt; i++)
                }
                catch (Exception)
                {
                    // After a read error the control file holds fewer records than its header
                    // count, so the method warns and stops here.
                    Console.WriteLine("The Read operation failed as expected.");
                    MessageBox.Show("Control Points file is incomplete", "Aerotriangulation",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }
                finally
                {
                    fs.Close();
                    r.Close();
                }

                // At least three plan points and four height points are required before any
                // matching is tried.
                if (k < 3)
                {
                    MessageBox.Show("Horizontal Control Points < 3", "Aerotriangulation",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }
                if (kc < 4)
                {
                    MessageBox.Show("Vertical Control Points < 4", "Aerotriangulation",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }
            // Read Model Overlapping

                FileStream ys;
                BinaryReader y_r;
                // The strip file holds an Int32 strip count, then for each strip an Int32 model
                // count and an Int64 camera number. If the file is absent, mm stays 0.
                if (File.Exists(aeroStrip))
                {
                    ys = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                    y_r = new BinaryReader(ys);
                    try
                    {
                        mm = y_r.ReadInt32();
                        for (i = 1; i <= mm; i++)
                        {
                            kModelStrip[i] = y_r.ReadInt32();
                            numCamera[i] = y_r.ReadInt64();
                        } //for (i = 1; i <= mm; i++)
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        y_r.Close();
                        ys.Close();
                    }
                }
                // The tolerances are zeroed first, so a caller sees zero tolerances whenever the
                // method returns before they are computed.
                ToleranceDx[1] = 0;
                ToleranceDy[1] = 0;
                ToleranceDz[1] = 0;
                // With a single strip the method stops here with iCond 0 and writes no output
                // files.
                if (mm == 1)
                {
                    return;
               }

                // Read BlockModels;

                kFin = 0;
                FileStream bs;
                BinaryReader b_r;

                // The free block holds a model count, then for each model four Int32 values
                // followed by the points in the index range kp1Foto..kp2Foto inclusive, each a
                // name and three doubles.
                if (File.Exists(freeBlock))
                {
                    bs = new FileStream(freeBlock, FileMode.Open, FileAccess.Read);
                    b_r = new BinaryReader(bs);
                    try
                    {
                        mm = b_r.ReadInt32();

                        for (j = 1; j <= mm; j++)
                        {
                            k1Photo[j] = b_r.ReadInt32();
                            k2Photo[j] = b_r.ReadInt32();
                            kp1Foto[j] = b_r.ReadInt32();
                            kp2Foto[j] = b_r.ReadInt32();
                            m = kp1Foto[j];
                            mc = kp2Foto[j];
                            // kFin takes the last model's upper index, so it covers every point
                            // only when the model ranges follow one another in ascending order.
                            kFin = mc;
                            for (i = m; i <= mc; i++)
                            {
                                blockName[i] = b_r.ReadString();
                                xBlock[i] = b_r.ReadDouble();
                                yBlock[i] = b_r.ReadDouble();
                                zBlock[i] = b_r.ReadDouble();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        bs.Close();
                        b_r.Close();
                    }
            }

            // iterations:
                
                int iRange, flag;

                // flag becomes 1 after an averaging pass. The next pass then recounts, reruns
                // AbsOrient and DifCoord on the averaged data and breaks before any point can be
                // flagged. For example: in pass 1 nothing is flagged, so the block is averaged; in
                // pass 2 the fit is recomputed and the loop exits.
                flag = 0;
                double b0;

                int KK;
                string NKC;

                // Each pass either flags one outlying point (mm becomes 1) and repeats, or
                // averages the block and sets flag for one final fit.
                for (iRange = 1; iRange <= 10; iRange++)
                {
                    k = 0;
                    kc = 0;

                    // Only control points whose name also appears among the block points are
                    // counted, and only the first matching block point is used. A match with zero
                    // height adds to the plan count only.
                    for (i = 1; i <= kt; i++)
                    {
                        for (j1 = 1; j1 <= kFin; j1++)
                        {
                            if (geoName[i] == blockName[j1])
                            {
                                if (GeoX[i] != 0 || GeoY[i] != 0)
                                {
                                    k++;
                                }
                                if (GeoZ[i] == 0) break;
                                kc++;
                                break;
                            }
                        }
                    }
                
                    // The counts are checked again on every pass because a flagged block point is
                    // renamed and no longer matches its control name. Each rejection therefore
                    // shrinks the counts, and these checks stop the passes once too few matches
                    // remain.
                    if (k < 3)
                    {
                        MessageBox.Show("Horizontal Control Points < 3", "Aerotriangulation",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        iCond = -1;
                        return;
                    }
                    if (kc < 4)
                    {
                        MessageBox.Show("Vertical Control Points < 4", "Aerotriangulation",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        iCond = -1;
                        return;
                    }
                    // mm now counts points flagged in this pass; zero sends the pass to the
                    // averaging branch.
                    mm = 0;
                    // AbsOrient returns its point count in kFin1 and fills nameFin and the Final
                    // arrays. A zero count ends the method with iCond 0 and no output files.
                    BorderPointMerger.AbsOrient(kt, geoName, GeoX, GeoY, GeoZ, kFin, blockName, xBlock, yBlock, zBlock,
                        ref namePhoto, ref e1Photo, ref e2Photo, ref fotoName,
                        ref xFoto, ref yFoto, ref zFoto, out kFin1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin);

                
                    if (kFin1 == 0)
                    {
                        return;
                    }
                    // DifCoord returns ktr entries in tmpName, xBase, yBase, zBase and sBase. The
                    // sBase values are compared and averaged below to find the worst point.
                    BorderPointMerger.DifCoord(kt, geoName, GeoX, GeoY, GeoZ, kFin1, nameFin, FinalLineX, FinalLineY, zFin, out ktr,
                        ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

                    if (ktr == 0)
                    {
                        return;
                    }
                    // The break comes after the recomputation, so the Final arrays and the
                    // residuals hold the last fit when the loop exits.
                    if (flag > 0)
                        break;

                    // amax keeps the first largest sBase and dd becomes the mean. For example,
                    // sBase values 1, 1, 1, 1, 10 give dd = 2.8, b0 = 8.4 and amax = 10, so that
                    // point is flagged. Values 1, 2, 9 give b0 = 12, so nothing is flagged.
                    amax = 0;
                    dd = 0;
                    for  (i = 1; i <= ktr; i++)
                    {
                        dd += sBase[i];
                        if (sBase[i] > amax)
                        {
                            name1 = tmpName[i];
                            amax = sBase[i];
                        }
                    }
                    dd /= ktr;
                    // Flagging needs more than ten control records and nParam 0 or 600. In every
                    // other case the pass goes straight to averaging.
                    if (kt > 10)
                    {
                        if (nParam == 0 || nParam == 600)
                        {
			                b0 = 3 * dd;
			                m = 0;
			                if (amax > b0)
                            {
				                for ( i = 1; i <= kFin; i++)
				                {
				                    if (blockName[i] == name1)
				                    {
						                m = i;
						                break;
				                    }
				                }
				                mm++;
				                // nChange is not reset in this method, so the prefixes keep rising
				                // across calls. When nChange reaches 3, a point named P17 becomes
				                // 3_P17 and stops matching its control record.
				                nChange++;
				                NKC = System.Convert.ToString(nChange);
				                name2 = NKC + "_" + name1;
				                blockName[m] = name2;

				                // The flagged name is kept together with the values DifCoord
				                // returned at that name's position, and these are later written to
				                // the doubt file.
				                kChange++;
				                nameChange[kChange] = name1;
				                for ( i = 1; i <= ktr; i++)
				                {
				                    if (tmpName[i] == name1)
				                    {
						                m = i;
						                break;
				                    }
				                }
				                xChange[kChange] = xBase[m];
				                yChange[kChange] = yBase[m];
				                zChange[kChange] = zBase[m];
                            }
                        }
                    }
                    // Averaging branch: names containing a hyphen are left out of the list passed
                    // to DifModels, while DifStrips and MiddleCoord receive the full nameFin list.
                    if (mm == 0)
                    {
		                m = 0;
		                for ( i = 1; i <= kFin1; i++)
		                {
		                   if (nameFin[i].IndexOf('-') <= -1)
		                    {
		                        m++;
		                        namePhoto[m] = nameFin[i];
		                        e1Photo[m] = FinalLineX[i];
		                        e2Photo[m] = FinalLineY[i];
		                        e3Photo[m] = zFin[i];
		                    }
		                }
                        
                        // The flag values that DifModels and DifStrips return are overwritten a
                        // few lines later. These calls matter for the difference files they write.
                        DifModels(m, namePhoto, e1Photo, e2Photo, e3Photo, out flag);
		          
                        DifStrips(1, kFin1, nameFin, FinalLineX, FinalLineY, zFin, out flag);
                        // MiddleCoord returns a new count in KK and rewrites both the Final arrays
                        // and the block arrays. Setting kFin and kFin1 to KK makes the next pass
                        // match and fit the merged points.
                        BorderPointMerger.MiddleCoord(kFin1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, out KK, ref blockName, ref xBlock, ref yBlock, ref zBlock, ref DifIndices);
                        if (KK == 0) { return; }
                        kFin = KK;
                        kFin1 = KK;
                        flag = 1;
                    }
                    
                } // for (iRange = 1; iRange <= 10; iRange++)


                // The two polynomial passes, with parameters 1 and then 3, run only when no point
                // was flagged at any time during the call.
                if (kChange == 0 )
                {
                        BorderPointMerger.Polynom(1, kt, geoName, GeoX, GeoY, GeoZ, kFin1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo,
                            ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);

                        BorderPointMerger.Polynom(3, kt, geoName, GeoX, GeoY, GeoZ, kFin1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo,
                            ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
                  
                }

            // DifCoord runs once more on the final coordinates, so the residuals written below
            // match the block that is written out.
            BorderPointMerger.DifCoord(kt, geoName, GeoX, GeoY, GeoZ, kFin1, nameFin, FinalLineX, FinalLineY, zFin, out ktr,
                ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

                if (ktr == 0)
                {
                    return;
                }
                // Each tolerance is the mean absolute residual on its axis. For example, xBase
                // values 0.2 and -0.4 give xt = 0.6 and ToleranceDx = 0.3. When every residual is
                // zero, each sum becomes 0.0001, so each tolerance is 0.0001 / ktr.
                xt = 0;
                yt = 0;
                zt = 0;

                for ( i = 1; i <= ktr; i++)
                {
                    xt += Math.Abs(xBase[i]);
                    yt += Math.Abs(yBase[i]);
                    zt += Math.Abs(zBase[i]);
                }
                if (xt == 0 && yt == 0 && zt == 0)
                {
                    xt = 0.0001;
                    yt = 0.0001;
                    zt = 0.0001;
                }
                ToleranceDx[1] = xt / ktr;
                ToleranceDy[1] = yt / ktr;
                ToleranceDz[1] = zt / ktr;




                // sumTol is the length of the tolerance vector. For example, tolerances 0.3, 0.4
                // and 0 give 0.5.
                sumTol[1] = Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);

                // Record files

                if (File.Exists(difTarget))
                    File.Delete(difTarget);
                // The residual file holds an Int32 count, then a name and three doubles for each
                // control point.
                FileStream kred = new FileStream(difTarget, FileMode.CreateNew);
                BinaryWriter kr = new BinaryWriter(kred);
                kr.Write(ktr);
                for (i = 1; i <= ktr; i++)
                {
                    kr.Write(tmpName[i]);
                    kr.Write(xBase[i]);
                    kr.Write(yBase[i]);
                    kr.Write(zBase[i]);
                }
                kr.Close();
                kred.Close();

                // These start values are replaced by the first point unless all coordinates lie
                // beyond them.
                xmin = 9.9999999e+006;
                ymin = 9.9999999e+006;
                xmax = -9.9999999e+006;
                ymax = -9.9999999e+006;
                zmin = 9.9999999e+006;
                zmax = -9.9999999e+006;

                for (i = 1; i <= kFin1; i++)
                {
                    if (FinalLineX[i] < xmin)
                    {
                        xmin = FinalLineX[i];
                    }
                    if (FinalLineX[i] > xmax)
                    {
                        xmax = FinalLineX[i];
                    }
                    if (FinalLineY[i] < ymin)
                    {
                        ymin = FinalLineY[i];
                    }
                    if (FinalLineY[i] > ymax)
                    {
                        ymax = FinalLineY[i];
                    }
                    if (zFin[i] < zmin)
                    {
                        zmin = zFin[i];
                    }
                    if (zFin[i] > zmax)
                    {
                        zmax = zFin[i];
                    }
                }

                if (File.Exists(aeroBlock))
                    File.Delete(aeroBlock);
                // The block file holds six doubles in the order xmin, ymin, xmax, ymax, zmin,
                // zmax, then an Int32 count and a name with three doubles for each point.
                FileStream ked = new FileStream(aeroBlock, FileMode.CreateNew);
                BinaryWriter kdre = new BinaryWriter(ked);
                kdre.Write(xmin);
                kdre.Write(ymin);
                kdre.Write(xmax);
                kdre.Write(ymax);
                kdre.Write(zmin);
                kdre.Write(zmax);
                kdre.Write(kFin1);
                for (i = 1; i <= kFin1; i++)
                {
                    kdre.Write(nameFin[i]);
                    kdre.Write(FinalLineX[i]);
                    kdre.Write(FinalLineY[i]);
                    kdre.Write(zFin[i]);
                }
                ked.Close();
                kdre.Close();
                int mCnge;

                // Duplicate names are removed: the pair loop blanks every later repeat and keeps
                // the first entry's values, and the compaction moves the survivors to the front in
                // their original order. For example, A, B, A becomes A, B, blank and then A, B
                // with kChange = 2. An entry whose name is empty is dropped as well.
                if (kChange > 0)
                {
                    mCnge = 0;
                    if (kChange > 1)
                    {
                        for (i = 1; i < kChange; i++)
                        {
                            if (nameChange[i] == "")
                            {
                                continue;
                            }
                            mCnge = i + 1;
                            for (j = mCnge; j <= kChange; j++)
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
                        j = 0;
                        for (i = 1; i <= kChange; i++)
                        {
                            if (nameChange[i] == "")
                            {
                                continue;
                            }
                            j++;
                            nameChange[j] = nameChange[i];
                            xChange[j] = xChange[i];
                            yChange[j] = yChange[i];
                            zChange[j] = zChange[i];
                        }
                        kChange = j;
                    }
                                // record FileCntrlr
                    if (File.Exists(fileDoubt))
                        File.Delete(fileDoubt);
                    FileStream kvc = new FileStream(fileDoubt, FileMode.CreateNew);
                    BinaryWriter kvcr = new BinaryWriter(kvc);
                    kvcr.Write(kChange);
                    for (i = 1; i <= kChange; i++)
                    {
                        kvcr.Write(nameChange[i]);
                        kvcr.Write(xChange[i]);
                        kvcr.Write(yChange[i]);
                        kvcr.Write(zChange[i]);
                    }
                    kvc.Close();
                    kvcr.Close();


                }
        }

        /// <summary>
        /// Compares the coordinates of points shared by each pair of consecutive models and writes
        /// the differences. kFin serves only for the zero test. The input arrays are read by the
        /// positions that the fotoAero layout gives, so their order must match that file's point
        /// order. iCond is -1 only when kFin is zero.
        /// </summary>
        public void DifModels(int kFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin, out int iCond)
        {
            int i, j, k, kFinStrip, kFoto, m1, m2, m3, m4, k1, m, mStrip;
            double x, y, z;

            string name1 = "";
            iCond = 0;
            mStrip = 0;
            if (kFin == 0)
            {
                iCond = -1;
                return;
            }

            // Permanent files Creation

            if (File.Exists(difModel))
                File.Delete(difModel);
            // A file holding only a zero count is written first, so every early return below
            // leaves a difModel file holding nothing but that header.
            FileStream vs = new FileStream(difModel, FileMode.CreateNew);
            BinaryWriter vr = new BinaryWriter(vs);
            kFinStrip = 0;
            vr.Write(kFinStrip);
            vs.Close();
            vr.Close();

            FileStream ys;
            BinaryReader y_r;
            if (File.Exists(aeroStrip))
            {
                ys = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                y_r = new BinaryReader(ys);
                try
                {
                    mStrip = y_r.ReadInt32();
                    for (i = 1; i <= mStrip; i++)
                    {
                        kModelStrip[i] = y_r.ReadInt32();
                        numCamera[i] = y_r.ReadInt64();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    y_r.Close();
                    ys.Close();
                }
            }

            // One strip with one model leaves nothing to compare.
            if (mStrip == 1 && kModelStrip[1] == 1)
            {
                return;
            }

            // Information from FotoAero

            k = 0;

            FileStream fa;
            BinaryReader fa_r;
            // For each model, fotoAero holds a skipped Int32, an Int64 model number, an Int32
            // point count and three doubles, followed by that many points. The points of all
            // strips are appended one after another from index 1, and ktPhoto records each model's
            // point count.
            if (File.Exists(fotoAero))
            {
                fa = new FileStream(fotoAero, FileMode.Open, FileAccess.Read);
                fa_r = new BinaryReader(fa);
                try
                {
                    kFinStrip = 0;
                    for (m = 1; m <= mStrip; m++)
                    {
                        m1 = kModelStrip[m];
                        for (j = 1; j <= m1; j++)
                        {
                            fa_r.ReadInt32();
                            // numModel restarts its index in every strip, so nFotoModel copies the
                            // model number onto each point as it is read.
                            numModel[j] = fa_r.ReadInt64();
                            k1 = fa_r.ReadInt32();

                            xBase[j] = fa_r.ReadDouble();
                            yBase[j] = fa_r.ReadDouble();
                            zBase[j] = fa_r.ReadDouble();
                            for (i = 1; i <= k1; i++)
                            {
                                name1 = fa_r.ReadString();
                                x = fa_r.ReadDouble();
                                y = fa_r.ReadDouble();
                                z = fa_r.ReadDouble();

                                k++;
                                nFotoModel[k] = numModel[j];
                                fotoName[k] = name1;
                                xFoto[k] = x;
                                yFoto[k] = y;
                                zFoto[k] = z;
                            }

                            kFinStrip++;
                            ktPhoto[kFinStrip] = k1;

                        } //for (j = 1; j <= m1; j++)
                    } //for (m = 1; m <= mStrip; m++)

                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fa_r.Close();
                    fa.Close();
                }
            } //if (File.Exists(fotoAero))

            // Without any points from fotoAero the file keeps its zero header.
            if (k == 0)
            {
                return;
            }

            // The index ranges are running sums of the model counts. For example, ktPhoto values
            // 4, 3, 5 give ranges 1-4, 5-7 and 8-12.
            kp1Foto[1] = 1;
            kp2Foto[1] = ktPhoto[1];

            if (kFinStrip > 1)
            {
                for (m = 2; m <= kFinStrip; m++)
                {
                    kp1Foto[m] = kp2Foto[m - 1] + 1;
                    kp2Foto[m] = kp2Foto[m - 1] + ktPhoto[m];
                }
            }
            // The coordinates read from fotoAero are replaced by the passed-in ones at the same
            // positions, while the names read from the file are kept.
            for (m = 1; m <= kFinStrip; m++)
            {
                m1 = kp1Foto[m];
                m2 = kp2Foto[m];
                for (i = m1; i <= m2; i++)
                {
                    xFoto[i] = xFin[i];
                    yFoto[i] = yFin[i];
                    zFoto[i] = zFin[i];
                }
            }
            if (File.Exists(difModel))
                File.Delete(difModel);
            FileStream fds = new FileStream(difModel, FileMode.CreateNew);
            BinaryWriter fdr = new BinaryWriter(fds);

            // Each model is paired with the next one across the whole sequence, strip boundaries
            // included. Each point of the earlier model takes its first namesake in the later
            // model, and the difference is later minus earlier. For example, (10, 20, 5) and
            // (10.3, 19.8, 5.1) give (0.3, -0.2, 0.1).
            for (j = 2; j <= kFinStrip; j++)
            {
                m1 = kp1Foto[j - 1];
                m2 = kp2Foto[j - 1];
                m3 = kp1Foto[j];
                m4 = kp2Foto[j];
                kFoto = 0;
                for (i = m1; i <= m2; i++)
                {
                    for (m = m3; m <= m4; m++)
                    {
                        if (fotoName[i] == fotoName[m])
                        {
                            kFoto++;
                            nameTmp1[kFoto] = fotoName[i];
                            xBase[kFoto] = xFoto[m] - xFoto[i];
                            yBase[kFoto] = yFoto[m] - yFoto[i];
                            zBase[kFoto] = zFoto[m] - zFoto[i];
                            break;
                        }
                    }
                    
                }
                // A pair is written only when it shares at least one point. Each record holds both
                // Int64 model numbers, an Int32 count and the named differences, and no overall
                // count comes before the records.
                if (kFoto != 0)
                {
                    fdr.Write(nFotoModel[m1]);
                    fdr.Write(nFotoModel[m3]);
                    fdr.Write(kFoto);
                    for (i = 1; i <= kFoto; i++)
                    {
                        fdr.Write(nameTmp1[i]);
                        fdr.Write(xBase[i]);
                        fdr.Write(yBase[i]);
                        fdr.Write(zBase[i]);
                    }
                }
            }
            fdr.Close();
            fds.Close();
        }

        /// <summary>
        /// Compares the points shared by consecutive strips, labelling each strip by its first and
        /// last numbers. iParam 1 writes identical records to difStrip and difStrip1, and iParam 2
        /// writes to difStrip2. Any other value leaves difStrip holding only a zero count. iCond is
        /// -1 only when kFin is zero.
        /// </summary>
        public void DifStrips(int iParam, int kFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin, out int iCond)
        {
            int i, j, k, j1, j2, k1, m1, m2, m3, m4, m, mStrip, kFotoStrip, kFotoCount;
            double x, y, z;

            string name1, nameFirst, nameLast = "";
            string nameFoto = "";

            iCond = 0;
            mStrip = 0;
            if (kFin == 0)
            {
                iCond = -1;
                return;
            }

            // Permanent files Creation

            if (File.Exists(difStrip))
                File.Delete(difStrip);
            // A file holding only a zero count is written first. It stays that way unless iParam
            // is 1, which recreates the file without that header.
            FileStream ds = new FileStream(difStrip, FileMode.CreateNew);
            BinaryWriter dr = new BinaryWriter(ds);
            kFotoStrip = 0;
            dr.Write(kFotoStrip);
            ds.Close();
            dr.Close();

            k = 0;
            // For each strip, fotoStrip holds a skipped Int32, the first and last numbers, a point
            // count and the points. Numbers 3 and 7 give the label 3-7, which is stored with every
            // point of that strip.
            if (File.Exists(fotoStrip))
            {
                FileStream fa = new FileStream(fotoStrip, FileMode.Open, FileAccess.Read);
                BinaryReader fa_r = new BinaryReader(fa);
                try
                {
                    mStrip = fa_r.ReadInt32();

                    kFotoStrip = 0;
                    for (m = 1; m <= mStrip; m++)
                    {
                        fa_r.ReadInt32();   // celNom
                        j1 = fa_r.ReadInt32();    // firstNom
                        j2 = fa_r.ReadInt32();    // lastNom
                        k1 = fa_r.ReadInt32();
                        nameFirst = System.Convert.ToString(j1);
                        nameLast = System.Convert.ToString(j2);
                        name1 = nameFirst + "-" + nameLast;
                        for (j = 1; j <= k1; j++)
                        {
                            nameFoto = fa_r.ReadString();
                            x = fa_r.ReadDouble();
                            y = fa_r.ReadDouble();
                            z = fa_r.ReadDouble();

                            k++;
                            tmpName1[k] = name1;
                            fotoName[k] = nameFoto;
                            xFoto[k] = x;
                            yFoto[k] = y;
                            zFoto[k] = z;
                        }

                        kFotoStrip++;
                        ktPhoto[kFotoStrip] = k1;
                    } //for (m = 1; m <= mStrip; m++)
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fa.Close();
                    fa_r.Close();
                }
            }

            // As in DifModels, running sums of ktPhoto give each strip's index range.
            kp1Foto[1] = 1;
            kp2Foto[1] = ktPhoto[1];

            if (kFotoStrip > 1)
            {
                for (m = 2; m <= kFotoStrip; m++)
                {
                    kp1Foto[m] = kp2Foto[m - 1] + 1;
                    kp2Foto[m] = kp2Foto[m - 1] + ktPhoto[m];
                }
            }

            // The coordinates from fotoStrip are replaced by the passed-in ones at the same
            // positions, so kFin's arrays must follow fotoStrip's point order.
            for (m = 1; m <= kFotoStrip; m++)
            {
                m1 = kp1Foto[m];
                m2 = kp2Foto[m];
                for (i = m1; i <= m2; i++)
                {
                    xFoto[i] = xFin[i];
                    yFoto[i] = yFin[i];
                    zFoto[i] = zFin[i];
                }
            }

            if (iParam == 1)
            {
                if (File.Exists(difStrip))
                    File.Delete(difStrip);
                FileStream fds1 = new FileStream(difStrip, FileMode.CreateNew);
                BinaryWriter fdr1 = new BinaryWriter(fds1);

                if (File.Exists(difStrip1))
                    File.Delete(difStrip1);
                FileStream fds2 = new FileStream(difStrip1, FileMode.CreateNew);
                BinaryWriter fdr2 = new BinaryWriter(fds2);

                // Each strip is paired with the next one. Every point takes its first namesake in
                // the next strip, and the difference is later minus earlier.
                for (j = 2; j <= kFotoStrip; j++)
                {
                    m1 = kp1Foto[j - 1];
                    m2 = kp2Foto[j - 1];
                    m3 = kp1Foto[j];
                    m4 = kp2Foto[j];
                    kFotoCount = 0;
                    for (i = m1; i <= m2; i++)
                    {
                        for (m = m3; m <= m4; m++)
                        {
                            if (fotoName[i] == fotoName[m])
                            {
                                kFotoCount++;
                                nameTmp1[kFotoCount] = fotoName[i];
                                xBase[kFotoCount] = xFoto[m] - xFoto[i];
                                yBase[kFotoCount] = yFoto[m] - yFoto[i];
                                zBase[kFotoCount] = zFoto[m] - zFoto[i];
                                break;
                            }
                        }
                    }
                    if (kFotoCount != 0)
                    {

                        // The label of a strip's first point stands for the whole strip, since
                        // every point in it carries the same label. Both files receive the same
                        // bytes.
                        fdr2.Write(tmpName1[m1]);
                        fdr2.Write(tmpName1[m3]);
                        fdr2.Write(kFotoCount);
                        for (i = 1; i <= kFotoCount; i++)
                        {
                            fdr2.Write(nameTmp1[i]);
                            fdr2.Write(xBase[i]);
                            fdr2.Write(yBase[i]);
                            fdr2.Write(zBase[i]);
                        }
                        fdr1.Write(tmpName1[m1]);
                        fdr1.Write(tmpName1[m3]);
                        fdr1.Write(kFotoCount);
                        for (i = 1; i <= kFotoCount; i++)
                        {
                            fdr1.Write(nameTmp1[i]);
                            fdr1.Write(xBase[i]);
                            fdr1.Write(yBase[i]);
                            fdr1.Write(zBase[i]);
                        }
                    }
                }
                fds1.Close();
                fdr1.Close();
                fds2.Close();
                fdr2.Close();
            }
            // iParam 2 uses the same pairing and record layout but writes only to difStrip2, and
            // it leaves difStrip at its zero header.
            if (iParam == 2)
            {
                if (File.Exists(difStrip2))
                    File.Delete(difStrip2);
                FileStream fds1 = new FileStream(difStrip2, FileMode.CreateNew);
                BinaryWriter fdr1 = new BinaryWriter(fds1);

                for (j = 2; j <= kFotoStrip; j++)
                {
                    m1 = kp1Foto[j - 1];
                    m2 = kp2Foto[j - 1];
                    m3 = kp1Foto[j];
                    m4 = kp2Foto[j];
                    kFotoCount = 0;
                    for (i = m1; i <= m2; i++)
                    {
                        for (m = m3; m <= m4; m++)
                        {
                            if (fotoName[i] == fotoName[m])
                            {
                                kFotoCount++;
                                nameTmp1[kFotoCount] = fotoName[i];
                                xBase[kFotoCount] = xFoto[m] - xFoto[i];
                                yBase[kFotoCount] = yFoto[m] - yFoto[i];
                                zBase[kFotoCount] = zFoto[m] - zFoto[i];
                                break;
                            }
                        }
                    }

                    if (kFotoCount != 0)
                    {
                        fdr1.Write(tmpName1[m1]);
                        fdr1.Write(tmpName1[m3]);
                        fdr1.Write(kFotoCount);
                        for (i = 1; i <= kFotoCount; i++)
                        {
                            fdr1.Write(nameTmp1[i]);
                            fdr1.Write(xBase[i]);
                            fdr1.Write(yBase[i]);
                            fdr1.Write(zBase[i]);
                        }
                    }
                }
                fds1.Close();
                fdr1.Close();
            }
        }
    }
}
