/*
 * Builds and merges point models for a stereo pair. It exchanges data through binary files and
 * through 1-based arrays and fields that the class shares. ModelOrient matches block points to
 * photo points by name and substitutes geodetic coordinates where they exist. It then writes the
 * control points to fGeoModel, runs the MiningGeometry orientation and transform steps, and stores
 * per-axis discrepancy sums in slot 1 of ToleranceDx/Dy/Dz before writing fileModel. InsertModel
 * computes a second model by direct resection and measures it against the points in fGeoModel. It
 * overwrites fileModel only when its summed discrepancy is no larger than the one in slot 1, so
 * ModelOrient's results must be in place first for that comparison to mean anything. MergeDtm
 * appends fileModel's points to the base DTM file and replaces any earlier record for the same
 * photo pair. PointSymbLoad is independent: it fills caller-supplied arrays from a symbol file.
 */
using System;
using System.Windows.Forms;

using System.IO;

namespace MyMining
{
    public partial class MyClass
    {

        /// <summary>
        /// Reads geodetic, block and photo point files, orients the model against the named control
        /// points, records the per-axis discrepancy sums in slot 1 of the tolerance arrays and
        /// writes the hyphen-free model points with their extents to fileModel; iCond is set to 0
        /// on every path, including each early return.
        /// </summary>
        public void ModelOrient(out Int32 iCond)
        {
            iCond = 0;
            // Slot 1 is reset first, so an early return leaves all three sums at 0, while a run
            // that reaches the end always stores a positive value.
            ToleranceDx[1] = 0;
            ToleranceDy[1] = 0;
            ToleranceDz[1] = 0;
            Int32 i, k, nFin;

// Read geo file
            Int32 nEgeo = 0;
            // Geo file layout: an Int32 count, then for each point a length-prefixed name and X,
            // Y, Z doubles, stored from index 1 so index 0 stays unused.
            if (File.Exists(fileGeo))
            {
                FileStream fa = new FileStream(fileGeo, FileMode.Open, FileAccess.Read);
// Create a byte reader.
                BinaryReader b=new BinaryReader(fa);
                // Read the data.
                try
                {
                    nEgeo = b.ReadInt32();
                    for (i = 1; i <= nEgeo; i++)
                    {
                        geoName[i] = b.ReadString();
                        GeoX[i] = b.ReadDouble();
                        GeoY[i] = b.ReadDouble();
                        GeoZ[i] = b.ReadDouble();
                    }
                }
                catch (Exception)
                {
                    // Any read failure discards the whole geo list, so a partly read file behaves
                    // like a missing one and the method returns just below.
                    nEgeo = 0;
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    fa.Close();
                    b.Close();
                }
            }
// If there is no geo file
            if (nEgeo == 0)
            {
                // Without geodetic points nothing is written, and fGeoModel and fileModel keep
                // their previous contents.
                return;
            }

//Read geo aero block file
            Int32 nxBlock = 0;
            // Block file layout: six doubles stored into the xmin, ymin, xmax, ymax, zmin, zmax
            // fields, an Int32 count, then name and X, Y, Z per point.
            if (File.Exists(aeroBlock))
            {
                FileStream fb = new FileStream (aeroBlock, FileMode.Open, FileAccess.Read);
                // Create a byte reader.
                BinaryReader b = new BinaryReader(fb);
                // Read the data.
                try
                {
                    xmin = b.ReadDouble();
                    ymin = b.ReadDouble();
                    xmax = b.ReadDouble();
                    ymax = b.ReadDouble();
                    zmin = b.ReadDouble();
                    zmax = b.ReadDouble();
                    nxBlock = b.ReadInt32();
                    for (i = 1; i <= nxBlock; i++)
                    {
                        blockName[i] = b.ReadString();
                        xBlock[i] = b.ReadDouble();
                        yBlock[i] = b.ReadDouble();
                        zBlock[i] = b.ReadDouble();
                    }
                }
                catch (Exception)
                {
                    // Unlike the geo read, the count is not reset here, so if the failure happens
                    // after nxBlock was read the method continues with that count.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    fb.Close();
                    b.Close();
                }
            }
// If there is no geo block
            if(nxBlock == 0)
            {
                return;
            }

// Photo names reading
            Int32 nFoto = 0;
            // Photo model file layout: four Int32 header values, an Int32 count, then name and X,
            // Y, Z per photo point.
            if (File.Exists(fotoModel))
            {
                FileStream fa = new FileStream(fotoModel, FileMode.Open, FileAccess.Read);
// Create a byte reader.
                BinaryReader b=new BinaryReader(fa);
                // Read the data.
                try
                {
// Reading header
                    b.ReadInt32();
                    // The header values are read only to move the reader past them to the count.
                    b.ReadInt32();
                    b.ReadInt32();
                    b.ReadInt32();
                    nFoto = b.ReadInt32();
                    for (i = 1; i <= nFoto; i++)
                    {
                        fotoName[i] = b.ReadString();
                        xFoto[i] = b.ReadDouble();
                        yFoto[i] = b.ReadDouble();
                        zFoto[i] = b.ReadDouble();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    fa.Close();
                    b.Close();
                }
            }
// If there are no photo points
            if(nFoto == 0)
            {
                return;
            }

// Select common points
            Int32 nTarget = 0;
            // For each photo point, the first block point with the same name and no hyphen becomes
            // a target, and break stops the search. Example: photo names A, B-1, C against block
            // names C, A, B-1 give targets A then C, in photo order.
            for (k = 1; k <= nFoto; k++)
            {
                for (i = 1; i <= nxBlock; i++)
                {
                    // IndexOf returns -1 when there is no '-', so hyphenated names never take part
                    // as control points.
                    if (blockName[i].IndexOf('-') <= -1 && blockName[i] == fotoName[k])
                    {
                        nTarget += 1;
                        tarName[nTarget] = blockName[i];
                        TargetX[nTarget] = xBlock[i];
                        TargetY[nTarget] = yBlock[i];
                        TargetZ[nTarget] = zBlock[i];
                        break;
                    }
                }
            }

// When the number of reference points is insufficient
            if (nTarget < 4)
            {
                // At least four matched points are required; with three or fewer the method stops
                // before fGeoModel is written.
                return;
            }

// Replace of coords of geo points
            if (nTarget > 0 && nEgeo > 0)
            {
                // Targets take geodetic coordinates where names match, with zero treated as
                // absent: X and Y are replaced only as a pair when both are nonzero, and Z on its
                // own. Example: a geo point (100, 0, 50) keeps the block X and Y but takes Z = 50.
                // The inner loop has no break, so with duplicate geo names the last match wins.
                for (i = 1; i <= nTarget; i++)
                {
                    for( k = 1; k <= nEgeo; k++)
                    {
                        if (tarName[i] == geoName[k])
                        {
                            if (GeoX[k] != 0 && GeoY[k] != 0)
                            {
                                TargetX[i] = GeoX[k];
                                TargetY[i] = GeoY[k];
                            }
                            if(GeoZ[k] != 0)
                            {
                                TargetZ[i] = GeoZ[k];
                            }
                        }
                    }
                }
            }

// Write geodesy file
            if (File.Exists(fGeoModel))
            {
                // FileMode.CreateNew throws if the file exists, so any old copy is deleted first.
                File.Delete(fGeoModel);
            }
            FileStream f=new FileStream(fGeoModel, FileMode.CreateNew);
            BinaryWriter w=new BinaryWriter(f);
            // fGeoModel uses the same layout as the geo file: a count, then name and X, Y, Z.
            // InsertModel reads it back as its control points.
            w.Write(nTarget);
            for (i = 1; i <= nTarget; i++)
            {
                w.Write(tarName[i]);
                w.Write(TargetX[i]);
                w.Write(TargetY[i]);
                w.Write(TargetZ[i]);
            }
            f.Close();
            w.Close();

// Absolute orientation of stereomodel
            MiningGeometry.AbsOrient(nTarget, tarName, TargetX, TargetY, TargetZ, nFoto, fotoName,
                xFoto, yFoto, zFoto, ref tmpName1, ref e1Photo, ref e2Photo,
                ref tmpName2, ref xBase, ref yBase, ref zBase, out nFin,
                ref nameFin, ref xFin, ref yFin, ref zFin);

            // AbsOrient reports the number of oriented points through nFin; zero ends the method
            // with the tolerances still at 0.
            if (nFin == 0)
            {
                return;
            }

// Transform the model to given geodetic points
            MiningGeometry.Polynom(1, nTarget, tarName, TargetX, TargetY, TargetZ, nFin, ref nameFin, ref xFin, ref yFin, 
                ref zFin, ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase,
                ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
            // Both Polynom calls share the same ref arrays, so the second call, with 3 as its
            // first argument, sees whatever the first call, with 1, left in them.
            MiningGeometry.Polynom(3, nTarget, tarName, TargetX, TargetY, TargetZ, nFin, ref nameFin, ref xFin, ref yFin, 
                ref zFin, ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase,
                ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);

// Search of differences
            MiningGeometry.DifCoord(nTarget, tarName, TargetX, TargetY, TargetZ, nFin, nameFin, xFin, yFin, zFin,
                out k, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

            // DifCoord returns in k how many point differences it placed in xBase, yBase and
            // zBase; these class arrays also served as AbsOrient and Polynom arguments above.
            if (k == 0)
            {
                return;
            }

// Sum of absolute differences
            Double difx = 0, dify = 0, difz = 0;
            // Each axis accumulates the sum of absolute differences. Example: x differences 0.2
            // and -0.3 give difx = 0.5. A zero sum is raised to 0.00001, so a finished run never
            // stores exactly 0.
            if (k > 0)
            {
                for (i = 1; i <= k; i++)
                {
                    difx = difx + Math.Abs(xBase[i]);
		            dify = dify + Math.Abs(yBase[i]);
		            difz = difz + Math.Abs(zBase[i]);
                }
                if(difx == 0)
                {
                    difx = 0.00001;
                }
                if(dify == 0)
                {
                    dify = 0.00001;
                }
                if(difz == 0)
                {
                    difz = 0.00001;
                }
            }

            // Slot 1 holds this method's result. InsertModel fills slot 2 and keeps its own model
            // only if its vector length is not greater.
            ToleranceDx[1] = difx;
            ToleranceDy[1] = dify;
            ToleranceDz[1] = difz;

// Write model
            k = 0;
            // Compacts the oriented points in place and drops hyphenated names. Because k never
            // exceeds i, a write never overtakes a read. Example: P1, P1-a, P2 become P1, P2 with
            // k = 2.
            for (i = 1; i <= nFin; i++)
            {
                if (nameFin[i].IndexOf('-') <= -1)
                {
                    k += 1;
                    nameFin[k] = nameFin[i];
                    xFin[k] = xFin[i];
                    yFin[k] = yFin[i];
                    zFin[k] = zFin[i];
                }
            }
            // From here on, i holds the compacted point count that is written to the file.
            i = k;
            // The extents start from ±9.9999999e6 sentinels. With no points left, the sentinels
            // themselves are written, and a coordinate beyond that magnitude leaves its bound at
            // the sentinel.
            xMod1 = 9.9999999e6;
            yMod1 = 9.9999999e6;
            xMod2 = -9.9999999e6;
            yMod2 = -9.9999999e6;
            zMod1 = 9.9999999e6;
            zMod2 = -9.9999999e6;
            for (k = 1; k <= i; k++)
            {
                if (xFin[k] < xMod1)
                {
                    xMod1 = xFin[k];
                }
                if (xFin[k] > xMod2)
                {
                    xMod2 = xFin[k];
                }
                if (yFin[k] < yMod1)
                {
                    yMod1 = yFin[k];
                }
                if (yFin[k] > yMod2)
                {
                    yMod2 = yFin[k];
                }
                if (zFin[k] < zMod1)
                {
                    zMod1 = zFin[k];
                }
                if (zFin[k] > zMod2)
                {
                    zMod2 = zFin[k];
                }
            }
            if (File.Exists(fileModel))
            {
                File.Delete(fileModel);
            }
            // fileModel layout: modLeft[1] and modRight[1] as Int32, six doubles (xmin, ymin,
            // xmax, ymax, zmin, zmax), an Int32 count, then name and X, Y, Z. InsertModel writes
            // the same layout and MergeDtm reads it.
            FileStream f1=new FileStream(fileModel, FileMode.CreateNew);
            BinaryWriter w1=new BinaryWriter(f1);
            w1.Write(modLeft[1]);
            w1.Write(modRight[1]);
            w1.Write(xMod1);
            w1.Write(yMod1);
            w1.Write(xMod2);
            w1.Write(yMod2);
            w1.Write(zMod1);
            w1.Write(zMod2);
            w1.Write(i);
            for (k = 1; k <= i; k++)
            {
                w1.Write(nameFin[k]);
                w1.Write(xFin[k]);
                w1.Write(yFin[k]);
                w1.Write(zFin[k]);
            }
            f1.Close();
            w1.Close();
        }

        /// <summary>
        /// Intersects the measured stereo point pairs using the orientation of the left and right
        /// photos, measures the result against the control points in fGeoModel, and overwrites
        /// fileModel only when its discrepancy is no larger than ModelOrient's. iCond becomes -1
        /// only on the paths that show a warning.
        /// </summary>
        public void InsertModel(out Int32 iCond)
        {
            iCond = 0;
            Int32 k, n, i, j, k2, k3;
            Int32 nFoto = 0, kStrip, kCam1, kCam2;
            Int32 iVariant = 0;
            Double z1, z2, z3, z4, z5;
            Double xMove = 0, yMove = 0;
            Double foc1 = 0, X1 = 0, Y1 = 0, Z1 = 0, kappa1 = 0, fi1 = 0, psi1 = 0;
            Double X2 = 0, Y2 = 0, Z2 = 0, kappa2 = 0, fi2 = 0, psi2 = 0;
            ToleranceDx[2] = 0;
            ToleranceDy[2] = 0;
            ToleranceDz[2] = 0;

// Check orientation file
            if(!File.Exists(fbaseOrient))
            {
                // Without orientation data the method stops at once with iCond = -1, and slot 2 of
                // the tolerances stays 0.
                MessageBox.Show("Orientation Data is absent", "Insert Model", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }

// Read orientation file
            if (File.Exists(fbaseOrient))
            {
                // Orientation file layout: an Int32 count, then per photo an Int32 number and
                // doubles for focal length, xo, yo, centre X, Y, Z and angles e1, e2, e3, followed
                // by an Int32 variant and two doubles for the x and y shift.
                FileStream fa = new FileStream(fbaseOrient, FileMode.Open, FileAccess.Read);
// Create a byte reader.
                BinaryReader b = new BinaryReader(fa);
                // Read the data.
                try
                {
                    nFoto = b.ReadInt32();
                    for (i = 1; i <= nFoto; i++)
                    {
                        numPhoto[i] = b.ReadInt32();
                        focPhoto[i] = b.ReadDouble();
                        xoPhoto[i] = b.ReadDouble();
                        yoPhoto[i] = b.ReadDouble();
                        xsPhoto[i] = b.ReadDouble();
                        ysPhoto[i] = b.ReadDouble();
                        zsPhoto[i] = b.ReadDouble();
                        e1Photo[i] = b.ReadDouble();
                        e2Photo[i] = b.ReadDouble();
                        e3Photo[i] = b.ReadDouble();
                        iVariantPhoto[i] = b.ReadInt32();
                        xMovePhoto[i] = b.ReadDouble();
                        yMovePhoto[i] = b.ReadDouble();
                    }
                }
                catch (Exception)
                {
                    // A failed read zeroes nFoto, so neither photo can be found and the method
                    // ends at the warning below.
                    nFoto = 0;
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    fa.Close();
                    b.Close();
                }
            }
// Read model strips
            n = 0;
            // Strip file layout: an Int32 strip count, then per strip an Int32 model count and an
            // Int64 camera number. The model counts are summed into n.
            if (File.Exists(modelStrip))
            {
                FileStream fb = new FileStream(modelStrip, FileMode.Open, FileAccess.Read);
// Create a byte reader.
                BinaryReader b = new BinaryReader(fb);
// Read the data.
                try
                {
                    kStrip = b.ReadInt32();
                    for (i = 1; i <= kStrip; i++)
                    {
                        kModelStrip[i] = b.ReadInt32();
                        numCamera[i] = b.ReadInt64();
                        n = n + kModelStrip[i];
                    }

                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    fb.Close();
                    b.Close();
                }
                // The check uses whatever sum was reached, even after a failed read, and refuses
                // to continue with more than one model in total. When the file is missing, the
                // check is skipped.
                if(n > 1)
                {
                    MessageBox.Show ("More than one model", "Insert Model", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -1;
                    return;
                }
            }
            // j is the number of measured point pairs. It stays 0 when stereoModel is missing or
            // fails before its count, and in that case nothing is written at the end.
            j = 0;

// Read san file
            if (File.Exists(stereoModel))
            {
                // Stereo model file layout: an Int64 model number, Int32 left photo, right photo,
                // mark and point count, then per point a name and four doubles for the left x, y
                // and right x, y image coordinates.
                FileStream fc = new FileStream(stereoModel, FileMode.Open, FileAccess.Read);

// Create a byte reader.
                BinaryReader b = new BinaryReader(fc);
// Read the data.
                try
                {
                    numModel[1] = b.ReadInt64();
                    modLeft[1] = b.ReadInt32();
                    modRight[1] = b.ReadInt32();
                    modMark[1] = b.ReadInt32();
                    modPoint[1] = b.ReadInt32();
                    j = modPoint[1];
                    for (i = 1; i <= j; i++)
                    {
                        pntName[i] = b.ReadString();
                        xLeft[i] = b.ReadDouble();
                        yLeft[i] = b.ReadDouble();
                        xRight[i] = b.ReadDouble();
                        yRight[i] = b.ReadDouble();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    fc.Close();
                    b.Close();
                }
            }
            // The photo numbers come from modLeft[1] and modRight[1], which keep their earlier
            // values if stereoModel was not read.
            k2 = modLeft[1];
            k3 = modRight[1];
// Select and initial setting of orientation elements of origin stereomodel
            kCam1 = 0;
            // The first photo whose number matches the left id supplies the left centre, angles
            // and focal length, and break makes the first match win.
            for (n = 1; n <= nFoto; n++)
            {
                k = numPhoto[n];
                if (k2 == k)
                {
                    kCam1++;
                    X1 = xsPhoto[n];
                    Y1 = ysPhoto[n];
                    Z1 = zsPhoto[n];
                    kappa1 = e1Photo[n];
                    fi1 = e2Photo[n];
                    psi1 = e3Photo[n];
                    foc1 = focPhoto[n];
                    xMove = xMovePhoto[n];
                    yMove = yMovePhoto[n];
                    iVariant = iVariantPhoto[n];
                    break;
                }
            }
// Select orientation elements of attached stereomodel
            kCam2 = 0;
            // The right photo's shift and variant overwrite those taken from the left photo, so
            // the right photo's values drive the transforms below.
            for (n = 1; n <= nFoto; n++)
            {
                k = numPhoto[n];
                if (k3 == k)
                {
                    kCam2++;
                    X2 = xsPhoto[n];
                    Y2 = ysPhoto[n];
                    Z2 = zsPhoto[n];
                    kappa2 = e1Photo[n];
                    fi2 = e2Photo[n];
                    psi2 = e3Photo[n];
                    xMove = xMovePhoto[n];
                    yMove = yMovePhoto[n];
                    iVariant = iVariantPhoto[n];
                    break;
                }
            }
            // Both photos must be present in the orientation data; otherwise a warning is shown
            // and iCond becomes -1.
            if (kCam1 == 0 || kCam2 == 0)
            {
                MessageBox.Show("Orientation Data is absent", "Insert Model", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }
// Calculating of initial setting flight heights of photographing centers
            if (iVariant == 2)
            {
                // With variant 2, the X and Y of both centres are swapped, using z1 as a
                // temporary. The swap is undone on the results after the resection.
                z1 = X1;
                X1 = Y1;
                Y1 = z1;
                z1 = X2;
                X2 = Y2;
                Y2 = z1;
            }
            if (xMove != 0)
            {
                // Reflects X about xMove: X' = xMove - (X - xMove) = 2·xMove - X. Example: xMove =
                // 100 and X = 130 give 70. The same reflection applied again restores the value.
                z1 = X1 - xMove;
                X1 = xMove - z1;
                z1 = X2 - xMove;
                X2 = xMove - z1;
            }
            if (yMove != 0)
            {
                // Reflects Y about yMove in the same way; a shift of zero means no reflection.
                z2 = Y1 - yMove;
                Y1 = yMove - z2;
                z2 = Y2 - yMove;
                Y2 = yMove - z2;
            }
// Direct spatial resection of photographing centers for stereomodel pair
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // DirectResection receives only the left photo's focal length, both centres and angle
            // sets, and the j measured pairs, and fills xFin, yFin and zFin for those points.
            MiningGeometry.DirectResection (foc1, X1, Y1, Z1,
                kappa1, fi1, psi1, 
                X2, Y2, Z2, kappa2, fi2, psi2, 
                j, xLeft, yLeft, xRight, yRight, ref xFin, ref yFin, ref zFin);
// Inverse M-ts
            if (xMove != 0)
            {
                // The transforms are undone in reverse order, reflection first and then the swap.
                // xAdd temporarily holds each offset from xMove before the point is mirrored back.
                for (i = 1; i <= j; i++)
                {
                    xAdd[i] = xFin[i] - xMove;
                }
                for (i = 1; i <= j; i++)
                {
                    xFin[i] = xMove - xAdd[i];
                }
            }
            if (yMove != 0)
            {
                // yAdd plays the same temporary role for the Y reflection.
                for (i = 1; i <= j; i++)
                {
                    yAdd[i] = yFin[i] - yMove;
                }
                for (i = 1; i <= j; i++)
                {
                    yFin[i] = yMove - yAdd[i];
                }
            }
            // Swaps X and Y back for variant 2, which restores the axis order used by the control
            // points.
            for (i = 1; i <= j; i++)
            {
                if (iVariant == 2)
                {
                    z1 = xFin[i];
                    z2 = yFin[i];
                    xFin[i] = z2;
                    yFin[i] = z1;
                }
            }

// Reading of geodesic coordinates of points for aerographing area
            n = 0;
            // Reads back the control points that ModelOrient wrote to fGeoModel, with n as their
            // count.
            if (File.Exists(fGeoModel))
            {
                FileStream fd = new FileStream(fGeoModel, FileMode.Open, FileAccess.Read);

// Create a byte reader.
                BinaryReader b = new BinaryReader(fd);

// Read the data.
                try
                {
                    n = b.ReadInt32();
                    for (i = 1; i <= n; i++)
                    {
                        tarName[i] = b.ReadString();
                        TargetX[i] = b.ReadDouble();
                        TargetY[i] = b.ReadDouble();
                        TargetZ[i] = b.ReadDouble();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    fd.Close();
                    b.Close();
                }
            }

// If there are common points with geodesic coordinates
            z1 = 0;
            z2 = 0;
            z3 = 0;
            // With no control points, all three sums stay 0, so z5 = 0 is never greater than z4
            // and the new model is written whenever j > 0.
            if (n > 0)
            {
                // DifCoord pairs control points with computed points through the names in pntName
                // and returns the number of pairs in k.
                MiningGeometry.DifCoord(n, tarName, TargetX, TargetY, TargetZ, j, pntName, xFin, yFin, zFin,
                    out k, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

                // Without common points the method returns: slot 2 keeps the zeros set at the
                // start and fileModel is left unchanged.
                if (k == 0)
                {
                    return;
                }
                if (k > 0)
                {
                    for (i = 1; i <= k; i++)
                    {
                        z1 = z1 + Math.Abs(xBase[i]);
		                z2 = z2 + Math.Abs(yBase[i]);
		                z3 = z3 + Math.Abs(zBase[i]);
                    }
                }
                // As in ModelOrient, a zero sum is raised to 0.00001.
                if(z1 == 0)
                {
                    z1 = 0.00001;
                }
                if(z2 == 0)
                {
                    z2 = 0.00001;
                }
                if(z3 == 0)
                {
                    z3 = 0.00001;
                }
            }
            ToleranceDx[2] = z1;
            ToleranceDy[2] = z2;
            ToleranceDz[2] = z3;

// Select an accurate model
            z4 = Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);
            z5 = Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);
            if (z5 <= z4)
            {
                if (j > 0)
                {
// Write stereomodel to file
                    k = 0;
                    // Drops hyphenated points exactly as ModelOrient does, compacting in place so
                    // the later write sees j hyphen-free points.
                    for (i = 1; i <= j; i++)
                    {
                        if (pntName[i].IndexOf('-') <= -1)
                        {
                            k += 1;
                            pntName[k] = pntName[i];
                            xFin[k] = xFin[i];
                            yFin[k] = yFin[i];
                            zFin[k] = zFin[i];
                        }
                    }
                    j = k;
                    xMod1 = 9.9999999e6;
                    yMod1 = 9.9999999e6;
                    xMod2 = -9.9999999e6;
                    yMod2 = -9.9999999e6;
                    zMod1 = 9.9999999e6;
                    zMod2 = -9.9999999e6;
                    for (i = 1; i <= j; i++)
                    {
                        if (xFin[i] < xMod1)
                        {
                            xMod1 = xFin[i];
                        }
                        if (xFin[i] > xMod2)
                        {
                            xMod2 = xFin[i];
                        }
                        if (yFin[i] < yMod1)
                        {
                            yMod1 = yFin[i];
                        }
                        if (yFin[i] > yMod2)
                        {
                            yMod2 = yFin[i];
                        }
                        if (zFin[i] < zMod1)
                        {
                            zMod1 = zFin[i];
                        }
                        if (zFin[i] > zMod2)
                        {
                            zMod2 = zFin[i];
                        }
                    }
                    if(File.Exists(fileModel))
                    {
                        File.Delete(fileModel);
                    }
                    // Writes the same layout as ModelOrient, so MergeDtm reads either result the
                    // same way.
                    FileStream f1 = new FileStream(fileModel, FileMode.CreateNew);
                    BinaryWriter w1 = new BinaryWriter(f1);
                    w1.Write(modLeft[1]);
                    w1.Write(modRight[1]);
                    w1.Write(xMod1);
                    w1.Write(yMod1);
                    w1.Write(xMod2);
                    w1.Write(yMod2);
                    w1.Write(zMod1);
                    w1.Write(zMod2);
                    w1.Write(j);
                    for (i = 1; i <= j; i++)
                    {
                        w1.Write(pntName[i]);
                        w1.Write(xFin[i]);
                        w1.Write(yFin[i]);
                        w1.Write(zFin[i]);
                    }
                    w1.Close();
                    f1.Close();
                }
            }
        }

        /// <summary>
        /// Merges fileModel into the base DTM. Base records for other photo pairs are staged in
        /// fileAdd, fbaseDtm is then rebuilt with new extents, the kept records and the new model
        /// appended last, and any earlier record for the same pair in either order is dropped.
        /// </summary>
        public void MergeDtm()
        {
            Int32 k, k1, m, kModel, kDtm, nBlock;
            kModel = 0;
            kDtm = 0;
            // The extents are rebuilt from scratch over the new model's points and the kept base
            // records; the extents stored in the old header are read only to be skipped.
            xMod1 = 9.9999999e6;
            yMod1 = 9.9999999e6;
            xMod2 = -9.9999999e6;
            yMod2 = -9.9999999e6;
            zMod1 = 9.9999999e6;
            zMod2 = -9.9999999e6;
// Read new model
            Int32 i;
            Int32 n = 0;
            Double z1, z2, xBase, yBase, zBase, cosWx, cosWy, cosWz;
            if (File.Exists(fileModel))
            {
                FileStream fa = new FileStream(fileModel, FileMode.Open, FileAccess.Read);
// Create a byte reader.
                BinaryReader b = new BinaryReader(fa);
                // Read the data.
                try
                {
                    // The two Int32 values are the pair ids written into fileModel, and they
                    // identify the record that this model replaces.
                    kModel = b.ReadInt32();
                    kDtm = b.ReadInt32();
                    xBase = b.ReadDouble();
                    yBase = b.ReadDouble();
                    zBase = b.ReadDouble();
                    cosWx = b.ReadDouble();
                    cosWy = b.ReadDouble();
                    cosWz = b.ReadDouble();
                    n = b.ReadInt32();
                    for (i = 1; i <= n; i++)
                    {
                        nameFin[i] = b.ReadString();
                        xFin[i] = b.ReadDouble();
                        yFin[i] = b.ReadDouble();
                        zFin[i] = b.ReadDouble();
                        // Extents grow while points are read, so a partial read still yields
                        // bounds for the points already read.
                        if (xFin[i] < xMod1)
                        {
                            xMod1 = xFin[i];
                        }
                        if (xFin[i] > xMod2)
                        {
                            xMod2 = xFin[i];
                        }
                        if (yFin[i] < yMod1)
                        {
                            yMod1 = yFin[i];
                        }
                        if (yFin[i] > yMod2)
                        {
                            yMod2 = yFin[i];
                        }
                        if (zFin[i] < zMod1)
                        {
                            zMod1 = zFin[i];
                        }
                        if (zFin[i] > zMod2)
                        {
                            zMod2 = zFin[i];
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    b.Close();
                    fa.Close();
                }
            }
            // With no model points, neither fileAdd nor the base DTM is touched.
            if (n == 0)
            {
                return;
            }
            // The staging file must not exist, because it is opened with CreateNew.
            if (File.Exists(fileAdd))
            {
                File.Delete(fileAdd);
            }
// If base DTM exists, read it and copy base models, 
// which doesn't coincide with the loaded one
            Int32 kDtm0;
            // kDtm0 counts the base records copied to fileAdd and tells the rebuild exactly how
            // many to copy back.
            kDtm0 = 0;
            // Base DTM layout: six extent doubles, then records of Int32 first id, Int32 second
            // id, Int32 count and the points. The files written below carry no 0 terminator, so
            // this loop normally ends when ReadInt32 passes the end of the file and the exception
            // is caught.
            if (File.Exists(fbaseDtm))
            {
                FileStream fc = new FileStream(fbaseDtm, FileMode.Open, FileAccess.Read);
                BinaryReader b = new BinaryReader(fc);
                FileStream f = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter w = new BinaryWriter(f);
                try
                {
                    z1 = b.ReadDouble();
                    z2 = b.ReadDouble();
                    xBase = b.ReadDouble();
                    yBase = b.ReadDouble();
                    zBase = b.ReadDouble();
                    cosWx = b.ReadDouble();
                    w.Write(z1);
                    w.Write(z2);
                    w.Write(xBase);
                    w.Write(yBase);
                    w.Write(zBase);
                    w.Write(cosWx);
                    while ((k = b.ReadInt32()) != 0)
                    {
                        k1 = b.ReadInt32();
                        nBlock = b.ReadInt32();
                        for (i = 1; i <= nBlock; i++)
                        {
                            blockName[i] = b.ReadString();
                            xBlock[i] = b.ReadDouble();
                            yBlock[i] = b.ReadDouble();
                            zBlock[i] = b.ReadDouble();
                        }
                        // A record is kept only if its id pair differs from the new one in both
                        // orders. Example: loading (12, 13) drops records (12, 13) and (13, 12)
                        // but keeps (13, 14).
                        if (kModel != k || kDtm != k1)
                        {
                            if( kModel != k1 || kDtm != k)
                            {
                                // Points of kept records widen the same extents as the new model.
                                kDtm0++;
                                w.Write(k);
                                w.Write(k1);
                                w.Write(nBlock);
                                for (i = 1; i <= nBlock; i++)
                                {
                                    w.Write(blockName[i]);
                                    w.Write(xBlock[i]);
                                    w.Write(yBlock[i]);
                                    w.Write(zBlock[i]);
                                    if (xBlock[i] < xMod1)
                                    {
                                        xMod1 = xBlock[i];
                                    }
                                    if (xBlock[i] > xMod2)
                                    {
                                        xMod2 = xBlock[i];
                                    }
                                    if (yBlock[i] < yMod1)
                                    {
                                        yMod1 = yBlock[i];
                                    }
                                    if (yBlock[i] > yMod2)
                                    {
                                        yMod2 = yBlock[i];
                                    }
                                    if (zBlock[i] < zMod1)
                                    {
                                        zMod1 = zBlock[i];
                                    }
                                    if (zBlock[i] > zMod2)
                                    {
                                        zMod2 = zBlock[i];
                                    }
                                }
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
                    // Close the file.
                    b.Close();
                    fc.Close();
                }
                f.Close();
                w.Close();
            }
            // fileAdd is opened before fbaseDtm is deleted, so the kept records survive the
            // rebuild.
            if (kDtm0 > 0)
            {
// Take away previous dtm file
                FileStream fa = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);

// Create a byte reader.
                BinaryReader b = new BinaryReader(fa);

                if (File.Exists(fbaseDtm))
                {
                    File.Delete(fbaseDtm);
                }
// Writing
                FileStream f = new FileStream(fbaseDtm, FileMode.CreateNew);
                BinaryWriter w = new BinaryWriter(f);
                try
                {
                    w.Write(xMod1);
                    w.Write(yMod1);
                    w.Write(xMod2);
                    w.Write(yMod2);
                    w.Write(zMod1);
                    w.Write(zMod2);
                    // Skips the old header copied into fileAdd; the new extents were already
                    // written above.
                    z1 = b.ReadDouble();
                    z2 = b.ReadDouble();
                    xBase = b.ReadDouble();
                    yBase = b.ReadDouble();
                    zBase = b.ReadDouble();
                    cosWx = b.ReadDouble();
                    // Copies exactly kDtm0 records, so this pass does not rely on reaching the end
                    // of the file.
                    for (m = 1; m <= kDtm0; m++)
                    {
                        k = b.ReadInt32();
                        k1 = b.ReadInt32();
                        nBlock = b.ReadInt32();
                        for (i = 1; i <= nBlock; i++)
                        {
                            blockName[i] = b.ReadString();
                            xBlock[i] = b.ReadDouble();
                            yBlock[i] = b.ReadDouble();
                            zBlock[i] = b.ReadDouble();
                        }
                        w.Write(k);
                        w.Write(k1);
                        w.Write(nBlock);
                        for (i = 1; i <= nBlock; i++)
                        {
                            w.Write(blockName[i]);
                            w.Write(xBlock[i]);
                            w.Write(yBlock[i]);
                            w.Write(zBlock[i]);
                        }
                    }
                    // The new model is appended as the last record, in the same record layout.
                    w.Write(kModel);
                    w.Write(kDtm);
                    w.Write(n);
                    for (i = 1; i <= n; i++)
                    {
                        w.Write(nameFin[i]);
                        w.Write(xFin[i]);
                        w.Write(yFin[i]);
                        w.Write(zFin[i]);
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    b.Close();
                    fa.Close();
                }
                f.Close();
                w.Close();
            }
            else
            {
                // This branch covers a missing base DTM or one whose records all matched the
                // loaded pair; the base then holds only the new model and its extents.
                if (kDtm0 == 0)
                {
// Если мат. модель с заданными левым и правым кадрами  ни разу не грузилась
// writing
                    if(File.Exists(fbaseDtm))
                    {
                        File.Delete(fbaseDtm);
                    }
                    FileStream f = new FileStream(fbaseDtm, FileMode.CreateNew);
                    BinaryWriter w = new BinaryWriter(f);
                    w.Write(xMod1);
                    w.Write(yMod1);
                    w.Write(xMod2);
                    w.Write(yMod2);
                    w.Write(zMod1);
                    w.Write(zMod2);
                    w.Write(kModel);
                    w.Write(kDtm);
                    w.Write(n);
                    for (i = 1; i <= n; i++)
                    {
                        w.Write(nameFin[i]);
                        w.Write(xFin[i]);
                        w.Write(yFin[i]);
                        w.Write(zFin[i]);
                    }
                    w.Close();
                    f.Close();
                }
            }
        }

        /// <summary>
        /// Fills numRec, numUser and heiSymb from index 1, one entry per symbol record, and returns
        /// the number of entries in kSymbPnt. The caller's arrays must be large enough for every
        /// record.
        /// </summary>
        public void PointSymbLoad (string fsymbPnt, out Int32 kSymbPnt, Int32[] numRec, Int32[] numUser, Int32[] heiSymb)
        {
        string recString = "";
            Int32 NFirst, nType;
            kSymbPnt = 0;
            if (File.Exists(fsymbPnt))
            {
                FileStream fa = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);
// Create a byte reader.
                BinaryReader b = new BinaryReader(fa);
// Read the data.
                try
                {
        // ReadString throws at the end of the stream instead of returning null, so the loop ends
        // through the catch below, and the entries already stored remain with kSymbPnt counting
        // them.
        while ( (recString = b.ReadString ()) != null)
        {
            // The record number is stored as a string. Text that is not numeric throws a
            // FormatException, which ends loading at that record.
            NFirst = Convert.ToInt32(recString);
            nType = b.ReadInt32();
// активный символ
            if( nType == 0 )
            {
                // Type 0 records store iHeight, the record number and kUser. Their line and point
                // sub-entries are read only to move the reader past them.
                Int32 kUser;
                Int32 iHeight;
                Int32 iNLine, iNPoint;
                kUser = b.ReadInt32();
                string sName = b.ReadString();
                Double DdX = b.ReadDouble();
                Double DdY = b.ReadDouble();
                Int32 kAngelMode = b.ReadInt32();
                iHeight = b.ReadInt32();
                iNLine = b.ReadInt32();
                int i;
                // A count of zero or less reads no sub-entries, so the record ends right after
                // that count.
                if(iNLine > 0)
                {
                    for (i=1;i<=iNLine;i++)
                    {
                        Double DdDx = b.ReadDouble();
                        Double DdDy = b.ReadDouble();
                        Int32 iWidth = b.ReadInt32();
                    }
                }
                iNPoint = b.ReadInt32();
                if(iNPoint > 0)
                {
                    for (i=1;i<=iNPoint;i++)
                    {
                        Int32 iNEgl = b.ReadInt32();
                        Int32 iNClr = b.ReadInt32();
                        Int32 iXcol = b.ReadInt32();
                    }
                }
// записываем в массивы
                kSymbPnt += 1;
                heiSymb[kSymbPnt] = iHeight;
                numRec[kSymbPnt] = NFirst;
                numUser[kSymbPnt] = kUser;
            }
// составной символ
            if(nType > 0)
            {
                // Records with a positive type store nElementar in heiSymb and Icode in numUser. A
                // negative type matches neither branch, so only the number and type are consumed
                // before the next record is read.
                Int32 nElementar = b.ReadInt32();
                b.ReadInt32();
                string sUserString = b.ReadString ();
                Int32 Icode = b.ReadInt32();
                string sName = b.ReadString ();
                Double DdX = b.ReadDouble();
                Double DdY = b.ReadDouble();
                Int32 MlParts = b.ReadInt32();
                Int32 iHeight = b.ReadInt32();
// записываем в массивы
                kSymbPnt += 1;
                heiSymb[kSymbPnt] = nElementar;
                numRec[kSymbPnt] = NFirst;
                numUser[kSymbPnt] = Icode;
            }
        }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    // Close the file.
                    b.Close();
                    fa.Close();
                }
            }

        }
    }
}
