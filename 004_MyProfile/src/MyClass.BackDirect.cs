/*
 * Runs an iterative aerial triangulation over a photo block held in shared fields of MyClass.
 * BackDirect loads control points, block point coordinates, photo orientations and measurements,
 * model counts per strip and model point measurements from binary files. It then alternates
 * per-photo resection and per-model intersection for at most 298 passes; each pass feeds its block
 * coordinates into the next, scores them against control and rewrites the block and photo files
 * whenever the score improves. The best stored block is then reloaded, passed twice through
 * BorderPointMerger.Polynom, compared with control again, and written back only when this mode's
 * mean residual beats every other recorded mode. All arrays are indexed from 1.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// iCond is set to -1 only when the control points or a required input file are missing, or
        /// when the photo file cannot be read whole; every other exit, including the early returns
        /// after a failed resection or an empty
        /// merge, leaves it at 0. numXYZ picks the residuals that are scored: 1 uses X, Y and Z, 2
        /// only X and Y, 3 only Z. It also picks which ToleranceDx/Dy/Dz slot (3, 4 or 5) receives
        /// this run's result.
        /// </summary>
        public void BackDirect(out int iCond, int numXYZ)
        {
            // Many of these locals are reused for unrelated quantities in different stages. For
            // example, axldif and atldif hold band widths, edge differences, distances and
            // residual sums in turn, so check the nearest assignment before reading one.
            int i, j, k, m, n, r, s, w, x, y;
            int p = 0;
            int k1, k2, iPhoto, jPhoto, iModel, photoNum, nPoints, resectionStatus;
            int nGeo, nLeft, nRight, iStrip, nStripModels, nModelPoints, leftPhoto, rightPhoto;
            int bestApprox = 0;
            int nBlock = 0, nPhotos = 0, nStrips = 0, variant = 0;
            double foc = 0, xo, yo, e1 = 0, e2 = 0, e3 = 0, xs, ys, zs, xde;
            double e1New, e2New, e3New, xsNew, ysNew, zsNew;
            double e1Right = 0, e2Right = 0, e3Right = 0;
            double xsLeft = 0, ysLeft = 0, zsLeft = 0, xsRight = 0, ysRight = 0, zsRight = 0;
            double xts, xtbl, xsat, xtbl1, xpvt, xpnd, xfps, xfpbl;
            double xfu = 0, xfv = 0, xfw = 0, xfx = 0;
            double xfp, xfq, xfr, xfs, xfy, xfz, yfc, yfd;
            double axldif = 0, ayldif = 0, azdif, atldif = 0, arrdif = 0, ayrdif = 0, byrdif = 0, amcmxry, bmcmxry;
            double xm = 0, ym = 0, bestSum, sumDif = 0;
            double xl, yl, xr, yr;
            string str = "";
            string str1 = "";

            // The wait cursor is set again before each BorderPointMerger call so it stays up
            // through the long loop.
            Cursor.Current = Cursors.WaitCursor;
            iCond = 0;
            // This mode's tolerance slot is cleared first, so a run that ends early leaves 0
            // there, and a 0 slot is skipped in the final comparison.
            if (numXYZ == 1)
            {
                ToleranceDx[3] = 0; ToleranceDy[3] = 0; ToleranceDz[3] = 0;
            }
            if (numXYZ == 2)
            {
                ToleranceDx[4] = 0; ToleranceDy[4] = 0; ToleranceDz[4] = 0;
            }
            if (numXYZ == 3)
            {
                ToleranceDx[5] = 0; ToleranceDy[5] = 0; ToleranceDz[5] = 0;
            }
            s = 0;
            w = 0;
            x = 0;
            nGeo = 0;
            // The control file holds an Int32 count, then a string name and X, Y, Z doubles per
            // point. A zero coordinate means that coordinate is not given; s, w and x count points
            // with all three, with X and Y only, and with Z only.
            if (File.Exists(fileGeo) == true)
            {
                FileStream fStr = new FileStream(fileGeo, FileMode.Open, FileAccess.Read);
                BinaryReader bReader = new BinaryReader(fStr);
                try
                {
                    k = bReader.ReadInt32();
                    for (i = 1; i <= k; i++)
                    {
                        geoName[i] = bReader.ReadString();
                        GeoX[i] = bReader.ReadDouble();
                        GeoY[i] = bReader.ReadDouble();
                        GeoZ[i] = bReader.ReadDouble();
                        nGeo = i;
                        if (GeoX[i] != 0 && GeoY[i] != 0 && GeoZ[i] != 0)
                        {
                            s = s + 1; // Input all coordinates
                        }
                        if (GeoX[i] != 0 && GeoY[i] != 0 && GeoZ[i] == 0)
                        {
                            w = w + 1; // Input 2 coordinates (X,Y)
                        }
                        if (GeoX[i] == 0 && GeoY[i] == 0 && GeoZ[i] != 0)
                        {
                            x = x + 1; // Input alone coordinate Z
                        }
                    }
                }
                catch (Exception)
                {
                    // A read failure stops reading at that point and keeps the entries read so
                    // far, while nGeo counts only the entries read whole.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fStr.Close();
                    bReader.Close();
                }
            }
            // nGeo of 0 covers both a missing control file and an empty or unreadable header.
            if (nGeo == 0)
            {
                MessageBox.Show("Input Control Points", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                iCond = -1;
                return;
            }
            if (!File.Exists(aeroBlock))
            {
                MessageBox.Show("Beginning values of coordinates points are absent", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                iCond = -1;
                return;
            }
            // The block file holds six doubles (min X, min Y, max X, max Y, min Z, max Z), an
            // Int32 point count, then a name and X, Y, Z per point. The same layout is written
            // back at the end of the method, and it also holds the photo stations under negated
            // photo numbers.
            FileStream fStream = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
            BinaryReader binRd = new BinaryReader(fStream);
            try
            {
                xmin = binRd.ReadDouble();
                ymin = binRd.ReadDouble();
                xmax = binRd.ReadDouble();
                ymax = binRd.ReadDouble();
                zmin = binRd.ReadDouble();
                zmax = binRd.ReadDouble();
                k = binRd.ReadInt32();
                for (i = 1; i <= k; i++)
                {
                    nameBlock[i] = binRd.ReadString();
                    xBlock[i] = binRd.ReadDouble();
                    yBlock[i] = binRd.ReadDouble();
                    zBlock[i] = binRd.ReadDouble();
                    nBlock = i;
                }
            }
            catch (Exception)
            {
                Console.WriteLine("The Read operation failed as expected.");
            }
            finally
            {
                fStream.Close();
                binRd.Close();
            }
            if (!File.Exists(aerialPhoto))
            {
                MessageBox.Show("Aerial photos file isn't created", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                iCond = -1;
                return;
            }
            FileStream fsr1 = new FileStream(aerialPhoto, FileMode.Open, FileAccess.Read);
            BinaryReader bdr1 = new BinaryReader(fsr1);
            try
            {
                // Per photo the file holds its number, ktPhoto, the index range k1..k2 of its
                // measured points, foc, xo, yo, xs, ys, zs, e1, e2, e3, the variant and the two
                // mirror offsets. These are followed by k2-k1+1 name/x/y triples.
                nPhotos = bdr1.ReadInt32();
                for (iPhoto = 1; iPhoto <= nPhotos; iPhoto++)
                {
                    numPhoto[iPhoto] = bdr1.ReadInt32();
                    ktPhoto[iPhoto] = bdr1.ReadInt32();
                    k1Photo[iPhoto] = bdr1.ReadInt32();
                    k2Photo[iPhoto] = bdr1.ReadInt32();
                    focPhoto[iPhoto] = bdr1.ReadDouble();
                    xoPhoto[iPhoto] = bdr1.ReadDouble();
                    yoPhoto[iPhoto] = bdr1.ReadDouble();
                    xsPhoto[iPhoto] = bdr1.ReadDouble();
                    ysPhoto[iPhoto] = bdr1.ReadDouble();
                    zsPhoto[iPhoto] = bdr1.ReadDouble();
                    e1Photo[iPhoto] = bdr1.ReadDouble();
                    e2Photo[iPhoto] = bdr1.ReadDouble();
                    e3Photo[iPhoto] = bdr1.ReadDouble();
                    iVariantPhoto[iPhoto] = bdr1.ReadInt32();
                    xMovePhoto[iPhoto] = bdr1.ReadDouble();
                    yMovePhoto[iPhoto] = bdr1.ReadDouble();

                    k1 = k1Photo[iPhoto];
                    k2 = k2Photo[iPhoto];
                    // Measured points go into the shared namePhoto, xPhoto and yPhoto arrays at
                    // the photo's own k1..k2 indices, so overlapping ranges of two photos would
                    // overwrite each other.
                    for (i = k1; i <= k2; i++)
                    {
                        namePhoto[i] = bdr1.ReadString();
                        xPhoto[i] = bdr1.ReadDouble();
                        yPhoto[i] = bdr1.ReadDouble();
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
                fsr1.Close();
                bdr1.Close();
            }
            if (!File.Exists(aeroStrip))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                iCond = -1;
                return;
            }
            FileStream fsr2 = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
            BinaryReader bdr2 = new BinaryReader(fsr2);
            try
            {
                // The strip file holds a count, then per strip its model count and an Int64
                // numCamera; only the model counts steer the reading of frelOrient.
                nStrips = bdr2.ReadInt32();
                for (i = 1; i <= nStrips; i++)
                {
                    kModelStrip[i] = bdr2.ReadInt32();
                    numCamera[i] = bdr2.ReadInt64();
                }
            }
            catch (Exception)
            {
                Console.WriteLine("The Read operation failed as expected.");
            }
            finally
            {
                fsr2.Close();
                bdr2.Close();
            }
            if (!File.Exists(frelOrient))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                iCond = -1;
                return;
            }
            // m counts model points across all models and n counts models. pntName, xLeft, yLeft,
            // xRight and yRight therefore form one flat list, while modLeft, modRight and modPoint
            // are indexed by the running model number.
            m = 0;
            n = 0;
            FileStream fsr4 = new FileStream(frelOrient, FileMode.Open, FileAccess.Read);
            BinaryReader bdr4 = new BinaryReader(fsr4);
            try
            {
                for (iStrip = 1; iStrip <= nStrips; iStrip++)
                {
                    nStripModels = kModelStrip[iStrip];
                    for (j = 1; j <= nStripModels; j++)
                    {
                        n = n + 1;
                        numModel[j] = bdr4.ReadInt64();
                        leftPhoto = bdr4.ReadInt32();
                        rightPhoto = bdr4.ReadInt32();
                        // The orientation doubles in each model record are read only to stay
                        // aligned with the record layout; the intersection later takes
                        // orientations from the photo arrays instead.
                        e1 = bdr4.ReadDouble();
                        e3 = bdr4.ReadDouble();
                        e1Right = bdr4.ReadDouble();
                        e2Right = bdr4.ReadDouble();
                        e3Right = bdr4.ReadDouble();
                        bdr4.ReadDouble();
                        bdr4.ReadDouble();
                        bdr4.ReadDouble();
                        xo = bdr4.ReadDouble();
                        yo = bdr4.ReadDouble();
                        // Each model record ends with nModelPoints entries of a name plus left and
                        // right photo coordinates.
                        nModelPoints = bdr4.ReadInt32();
                        modLeft[n] = leftPhoto;
                        modRight[n] = rightPhoto;
                        modPoint[n] = nModelPoints;
                        for (i = 1; i <= nModelPoints; i++)
                        {
                            str = bdr4.ReadString();
                            xl = bdr4.ReadDouble();
                            yl = bdr4.ReadDouble();
                            xr = bdr4.ReadDouble();
                            yr = bdr4.ReadDouble();
                            m = m + 1;
                            pntName[m] = str;
                            xLeft[m] = xl;
                            yLeft[m] = yl;
                            xRight[m] = xr;
                            yRight[m] = yr;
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
                fsr4.Close();
                bdr4.Close();
            }
            // kp1Foto and kp2Foto turn the per-model point counts into index ranges in the flat
            // list. With modPoint 5 and 3, model 1 spans 1..5 and model 2 spans 6..8.
            kp1Foto[1] = 1;
            kp2Foto[1] = modPoint[1];
            if (n > 1)
            {
                for (i = 2; i <= n; i++)
                {
                    kp1Foto[i] = kp2Foto[i - 1] + 1;
                    kp2Foto[i] = kp2Foto[i - 1] + modPoint[i];
                }
            }
            //$Q Search aerophotos' tryhead
            bestSum = 9.9999999E+06;
            // Each pass first resects every photo from the current block coordinates, then
            // intersects every model from the new photo parameters. It then merges and stores the
            // block coordinates and scores them against control. Block coordinates changed in one
            // pass are the input of the next, so the passes are not independent.
            for (y = 1; y <= 300; y++)
            {
                for (iPhoto = 1; iPhoto <= nPhotos; iPhoto++)
                {
                    // Each photo starts unswapped (variant 1) and unmirrored (xm and ym of 0); a
                    // zero offset is read everywhere as no mirror.
                    xm = 0;
                    ym = 0;
                    variant = 1;
                    k1 = k1Photo[iPhoto];
                    k2 = k2Photo[iPhoto];
                    photoNum = numPhoto[iPhoto];
                    foc = focPhoto[iPhoto];
                    xo = xoPhoto[iPhoto];
                    yo = yoPhoto[iPhoto];
                    e1 = e1Photo[iPhoto];
                    e2 = e2Photo[iPhoto];
                    e3 = e3Photo[iPhoto];
                    xs = xsPhoto[iPhoto];
                    ys = ysPhoto[iPhoto];
                    zs = zsPhoto[iPhoto];
                    nPoints = 0;
                    // Each measured photo point is paired with the first block point of the same
                    // name. Photo points with no block match are dropped, and nPoints counts the
                    // kept ones.
                    for (i = k1; i <= k2; i++)
                    {
                        for (j = 1; j <= nBlock; j++)
                        {
                            if (namePhoto[i] == nameBlock[j])
                            {
                                nPoints = nPoints + 1;
                                nameFin[nPoints] = namePhoto[i];
                                FinalLineX[nPoints] = xBlock[j];
                                FinalLineY[nPoints] = yBlock[j];
                                zFin[nPoints] = zBlock[j];
                                xFoto[nPoints] = xPhoto[i];
                                yFoto[nPoints] = yPhoto[i];
                                break;
                            }
                        }
                    }
                    // Control values replace the block values of matched points. X and Y are
                    // replaced together when either is nonzero, and Z when it is nonzero, so a
                    // zero control coordinate leaves the block value in place.
                    for (i = 1; i <= nPoints; i++)
                    {
                        for (j = 1; j <= nGeo; j++)
                        {
                            if (nameFin[i] == geoName[j])
                            {
                                if (GeoX[j] != 0 || GeoY[j] != 0)
                                {
                                    FinalLineX[i] = GeoX[j];
                                    FinalLineY[i] = GeoY[j];
                                }
                                if (GeoZ[j] != 0)
                                {
                                    zFin[i] = GeoZ[j];
                                }
                                break;
                            }
                        }
                    }
                    //$Q Does aerophotos lay horizontally,vertically or tilt
                    xts = 999999.9;
                    xtbl = -9.9999999E+06;
                    // xts and xtbl become the smallest and largest photo x among the matched
                    // points.
                    for (i = 1; i <= nPoints; i++)
                    {
                        if (xFoto[i] < xts)
                        {
                            xts = xFoto[i];
                        }
                        if (xFoto[i] > xtbl)
                        {
                            xtbl = xFoto[i];
                        }
                    }
                    // The photo x range is split into thirds, with 0.1 of slack at the outer ends.
                    // For x from -90 to 90, axldif is 60, the left band is (-90.1, -30) and the
                    // right band is (30, 90.1). Points in each band are copied with their block
                    // and photo coordinates.
                    axldif = (xtbl - xts) / 3;
                    xsat = xts - 0.1;
                    xtbl1 = xts + axldif;
                    xpvt = xtbl - axldif;
                    xpnd = xtbl + 0.1;
                    nLeft = 0;
                    nRight = 0;
                    for (i = 1; i <= nPoints; i++)
                    {
                        if (xFoto[i] > xsat && xFoto[i] < xtbl1)
                        {
                            nLeft = nLeft + 1;
                            xAdd[nLeft] = FinalLineX[i];
                            yAdd[nLeft] = FinalLineY[i];
                            xlBlock[nLeft] = xFoto[i];
                            ylBlock[nLeft] = yFoto[i];
                        }
                        if (xFoto[i] > xpvt && xFoto[i] < xpnd)
                        {
                            nRight = nRight + 1;
                            xRes[nRight] = FinalLineX[i];
                            yRes[nRight] = FinalLineY[i];
                            xrBlock[nRight] = xFoto[i];
                            yrBlock[nRight] = yFoto[i];
                        }
                    }
                    //! Left aerophoto
                    xfps = 9.9999999E+06;
                    xfpbl = -9.9999999E+06;
                    xfp = 0;
                    xfq = 0;
                    xfr = 0;
                    xfs = 0;
                    // Along the left band, the points with the lowest and highest photo y are
                    // found. axldif and ayldif become the block X and Y change between them,
                    // atldif the photo y span, and xfp, xfr and xfq, xfs the bottom and top block
                    // coordinates. With fewer than two points xfp..xfs stay 0 and the differences
                    // keep earlier values.
                    if (nLeft > 1)
                    {
                        for (i = 1; i <= nLeft; i++)
                        {
                            if (ylBlock[i] < xfps)
                            {
                                xfps = ylBlock[i];
                                xfu = xAdd[i];
                                xfv = yAdd[i];
                            }
                            if (ylBlock[i] > xfpbl)
                            {
                                xfpbl = ylBlock[i];
                                xfw = xAdd[i];
                                xfx = yAdd[i];
                            }
                        }
                        xfp = xfu;
                        xfq = xfw;
                        xfr = xfv;
                        xfs = xfx;
                        axldif = xfw - xfu;
                        ayldif = xfx - xfv;
                        atldif = xfpbl - xfps;
                    }
                    //! Right aerophoto
                    xfps = 9.9999999E+06;
                    xfpbl = -9.9999999E+06;
                    xfy = 0;
                    xfz = 0;
                    yfc = 0;
                    yfd = 0;
                    // The same search runs on the right band. ayrdif and byrdif are the block X
                    // and Y change between its lowest and highest photo y, arrdif its photo y
                    // span, and xfy, yfc and xfz, yfd its bottom and top block coordinates.
                    if (nRight > 1)
                    {
                        for (i = 1; i <= nRight; i++)
                        {
                            if (yrBlock[i] < xfps)
                            {
                                xfps = yrBlock[i];
                                xfu = xRes[i];
                                xfv = yRes[i];
                            }
                            if (yrBlock[i] > xfpbl)
                            {
                                xfpbl = yrBlock[i];
                                xfw = xRes[i];
                                xfx = yRes[i];
                            }
                        }
                        xfy = xfu;
                        xfz = xfw;
                        yfc = xfv;
                        yfd = xfx;
                        ayrdif = xfw - xfu;
                        byrdif = xfx - xfv;
                        arrdif = xfpbl - xfps;
                    }
                    // When block X changes more than block Y along both edges, X and Y are swapped
                    // for all points and for the station, and variant 2 records this so results
                    // can be swapped back. For example, a left edge from (100, 50) to (300, 60)
                    // gives axldif 200, which beats ayldif 10.
                    if (System.Math.Abs(axldif) > System.Math.Abs(ayldif) && System.Math.Abs(ayrdif) > System.Math.Abs(byrdif))
                    {
                        variant = 2;
                        for (i = 1; i <= nPoints; i++)
                        {
                            xde = FinalLineX[i];
                            FinalLineX[i] = FinalLineY[i];
                            FinalLineY[i] = xde;
                        }
                        xde = xs;
                        xs = ys;
                        ys = xde;
                    }
                    //$Qaep Aerophotos' left edge
                    xts = 999999.9;
                    xtbl = -9.9999999E+06;
                    // The bands and edge values are recomputed because the swap changed the block
                    // coordinates they came from; photo coordinates and band membership stay the
                    // same.
                    for (i = 1; i <= nPoints; i++)
                    {
                        if (xFoto[i] < xts)
                        {
                            xts = xFoto[i];
                        }
                        if (xFoto[i] > xtbl)
                        {
                            xtbl = xFoto[i];
                        }
                    }
                    axldif = (xtbl - xts) / 3;
                    xsat = xts - 0.1;
                    xtbl1 = xts + axldif;
                    xpvt = xtbl - axldif;
                    xpnd = xtbl + 0.1;
                    nLeft = 0;
                    nRight = 0;
                    for (i = 1; i <= nPoints; i++)
                    {
                        if (xFoto[i] > xsat && xFoto[i] < xtbl1)
                        {
                            nLeft = nLeft + 1;
                            xAdd[nLeft] = FinalLineX[i];
                            yAdd[nLeft] = FinalLineY[i];
                            xlBlock[nLeft] = xFoto[i];
                            ylBlock[nLeft] = yFoto[i];
                        }
                        if (xFoto[i] > xpvt && xFoto[i] < xpnd)
                        {
                            nRight = nRight + 1;
                            xRes[nRight] = FinalLineX[i];
                            yRes[nRight] = FinalLineY[i];
                            xrBlock[nRight] = xFoto[i];
                            yrBlock[nRight] = yFoto[i];
                        }
                    }
                    //$Qaep Left aerophoto
                    xfps = 9.9999999E+06;
                    xfpbl = -9.9999999E+06;
                    xfp = 0;
                    xfq = 0;
                    xfr = 0;
                    xfs = 0;
                    if (nLeft > 1)
                    {
                        for (i = 1; i <= nLeft; i++)
                        {
                            if (ylBlock[i] < xfps)
                            {
                                xfps = ylBlock[i];
                                xfu = xAdd[i];
                                xfv = yAdd[i];
                            }
                            if (ylBlock[i] > xfpbl)
                            {
                                xfpbl = ylBlock[i];
                                xfw = xAdd[i];
                                xfx = yAdd[i];
                            }
                        }
                        xfp = xfu;
                        xfq = xfw;
                        xfr = xfv;
                        xfs = xfx;
                        axldif = xfw - xfu;
                        ayldif = xfx - xfv;
                        atldif = xfpbl - xfps;
                    }
                    //$Qaep Right aerophoto
                    xfps = 9.9999999E+06;
                    xfpbl = -9.9999999E+06;
                    xfy = 0;
                    xfz = 0;
                    yfc = 0;
                    yfd = 0;
                    if (nRight > 1)
                    {
                        for (i = 1; i <= nRight; i++)
                        {
                            if (yrBlock[i] < xfps)
                            {
                                xfps = yrBlock[i];
                                xfu = xRes[i];
                                xfv = yRes[i];
                            }
                            if (yrBlock[i] > xfpbl)
                            {
                                xfpbl = yrBlock[i];
                                xfw = xRes[i];
                                xfx = yRes[i];
                            }
                        }
                        xfy = xfu;
                        xfz = xfw;
                        yfc = xfv;
                        yfd = xfx;
                        ayrdif = xfw - xfu;
                        byrdif = xfx - xfv;
                        arrdif = xfpbl - xfps;
                    }
                    // The edge with the larger photo y span decides the mirroring. If the block
                    // axis that changes most along it runs downward as photo y grows, that axis is
                    // mirrored about the station. Then, if the right edge lies below the left edge
                    // in the other axis at both ends, the other axis is mirrored too.
                    if (atldif >= arrdif)
                    {
                        if (System.Math.Abs(axldif) > System.Math.Abs(ayldif))
                        {
                            if (axldif < 0)
                            {
                                // xm takes the station X, and each X becomes 2*xm - X, with
                                // xlBlock as scratch. With xs 500, an X of 520 becomes 480.
                                xm = xs;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    xlBlock[i] = FinalLineX[i] - xm;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineX[i] = xm - xlBlock[i];
                                }
                            }
                            amcmxry = yfc - xfr;
                            bmcmxry = yfd - xfs;
                            if (amcmxry < 0 && bmcmxry < 0)
                            {
                                // Same reflection in Y, about the station's ys.
                                ym = ys;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    ylBlock[i] = FinalLineY[i] - ym;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineY[i] = ym - ylBlock[i];
                                }
                            }
                        }
                        // Here the left edge runs mainly along Y, so its Y direction decides the Y
                        // mirror and the across-edge X comparison decides the X mirror.
                        if (System.Math.Abs(ayldif) > System.Math.Abs(axldif))
                        {
                            if (ayldif < 0)
                            {
                                ym = ys;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    ylBlock[i] = FinalLineY[i] - ym;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineY[i] = ym - ylBlock[i];
                                }
                            }
                            amcmxry = xfy - xfp;
                            bmcmxry = xfz - xfq;
                            if (amcmxry < 0 && bmcmxry < 0)
                            {
                                xm = xs;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    xlBlock[i] = FinalLineX[i] - xm;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineX[i] = xm - xlBlock[i];
                                }
                            }
                        }
                    }
                    // The same tests run on the right edge when its photo y span is the larger
                    // one; equal spans go to the left edge above.
                    if (atldif < arrdif)
                    {
                        if (System.Math.Abs(ayrdif) > System.Math.Abs(byrdif))
                        {
                            if (ayrdif < 0)
                            {
                                xm = xs;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    xlBlock[i] = FinalLineX[i] - xm;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineX[i] = xm - xlBlock[i];
                                }
                            }
                            amcmxry = yfc - xfr;
                            bmcmxry = yfd - xfs;
                            if (amcmxry < 0 && bmcmxry < 0)
                            {
                                ym = ys;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    ylBlock[i] = FinalLineY[i] - ym;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineY[i] = ym - ylBlock[i];
                                }
                            }
                        }
                        if (System.Math.Abs(byrdif) > System.Math.Abs(ayrdif))
                        {
                            if (byrdif < 0)
                            {
                                ym = ys;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    ylBlock[i] = FinalLineY[i] - ym;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineY[i] = ym - ylBlock[i];
                                }
                            }
                            amcmxry = xfy - xfp;
                            bmcmxry = xfz - xfq;
                            if (amcmxry < 0 && bmcmxry < 0)
                            {
                                xm = xs;
                                for (i = 1; i <= nPoints; i++)
                                {
                                    xlBlock[i] = FinalLineX[i] - xm;
                                }
                                for (i = 1; i <= nPoints; i++)
                                {
                                    FinalLineX[i] = xm - xlBlock[i];
                                }
                            }
                        }
                    }
                    // The offsets and variant are stored per photo so that the intersection stage
                    // and the saved photo file can repeat the same transform.
                    xMovePhoto[iPhoto] = xm;
                    yMovePhoto[iPhoto] = ym;
                    iVariantPhoto[iPhoto] = variant;
                    // xm was taken from xs itself, so this reflection leaves xs unchanged whenever
                    // mirroring was applied.
                    if (xm != 0)
                    {
                        axldif = xs - xm;
                        xs = xm - axldif;
                    }
                    if (ym != 0)
                    {
                        ayldif = ys - ym;
                        ys = ym - ayldif;
                    }
                    Cursor.Current = Cursors.WaitCursor;
                    // The resection works on the swapped and mirrored point set, starting from the
                    // stored orientation, and returns the new orientation in the New outputs;
                    // FinalLineX, FinalLineY and zFin are passed by ref.
                    BorderPointMerger.InverseResection(foc, nPoints, ref FinalLineX, ref FinalLineY, ref zFin, xFoto, yFoto, ref e1, ref e2, ref e3,
                     ref xs, ref ys, ref zs, out e1New, out e2New, out e3New, out xsNew, out ysNew, out zsNew, out resectionStatus);
                    // An all-zero new position ends the whole method, with iCond still 0 and the
                    // files from earlier improved passes left as written.
                    if (xsNew == 0 && ysNew == 0 && zsNew == 0)
                        return;
                    // The new position is reflected back out of the mirrored frame; with xm 1000,
                    // an xsNew of 1003 becomes 997.
                    if (xm != 0)
                    {
                        axldif = xsNew - xm;
                        xsNew = xm - axldif;
                    }
                    if (ym != 0)
                    {
                        ayldif = ysNew - ym;
                        ysNew = ym - ayldif;
                    }
                    xsPhoto[iPhoto] = xsNew;
                    ysPhoto[iPhoto] = ysNew;
                    // Stored positions go back to the unswapped axis order.
                    if (variant == 2)
                    {
                        xsPhoto[iPhoto] = ysNew;
                        ysPhoto[iPhoto] = xsNew;
                    }
                    zsPhoto[iPhoto] = zsNew;
                    focPhoto[iPhoto] = foc;
                    xoPhoto[iPhoto] = xo;
                    yoPhoto[iPhoto] = yo;
                    e1Photo[iPhoto] = e1New;
                    e2Photo[iPhoto] = e2New;
                    e3Photo[iPhoto] = e3New;
                    // The photo's own station appears in the block under its negated number, so
                    // photo 12 is looked up as "-12"; m is reused here only as scratch.
                    m = -photoNum;
                    str1 = Convert.ToString(m);
                    for (j = 1; j <= nBlock; j++)
                    {
                        if (str1 == nameBlock[j])
                        {
                            // Both orders of the new position are compared with the stored one,
                            // and the closer order is written. Stored (300, 700) against new (700,
                            // 300) gives atldif about 566 and arrdif 0, so the swapped order is
                            // kept.
                            axldif = xBlock[j] - xsNew;
                            ayldif = yBlock[j] - ysNew;
                            atldif = System.Math.Sqrt(axldif * axldif + ayldif * ayldif);
                            axldif = xBlock[j] - ysNew;
                            ayldif = yBlock[j] - xsNew;
                            arrdif = System.Math.Sqrt(axldif * axldif + ayldif * ayldif);
                            xBlock[j] = xsNew;
                            yBlock[j] = ysNew;
                            if (arrdif < atldif)
                            {
                                xBlock[j] = ysNew;
                                yBlock[j] = xsNew;
                            }
                            zBlock[j] = zsNew;
                            break;
                        }
                    }
                }
                //$Q Compose common file with points' final coordinates
                m = 0;
                // Each model's points are copied from the flat list into xlBlock..yrBlock, with
                // names in blockName, and then intersected from the model's left and right photos.
                // m counts intersected points across all models, so a point seen in several models
                // appears several times.
                for (iModel = 1; iModel <= n; iModel++)
                {
                    k1 = kp1Foto[iModel];
                    k2 = kp2Foto[iModel];
                    nModelPoints = 0;
                    for (i = k1; i <= k2; i++)
                    {
                        nModelPoints = nModelPoints + 1;
                        blockName[nModelPoints] = pntName[i];
                        xlBlock[nModelPoints] = xLeft[i];
                        ylBlock[nModelPoints] = yLeft[i];
                        xrBlock[nModelPoints] = xRight[i];
                        yrBlock[nModelPoints] = yRight[i];
                    }
                    leftPhoto = modLeft[iModel];
                    rightPhoto = modRight[iModel];
                    // xm, ym and variant are assigned on every iteration until the left photo
                    // matches, so they end up holding the left photo's values. They then govern
                    // the swap and mirroring of both stations.
                    for (jPhoto = 1; jPhoto <= nPhotos; jPhoto++)
                    {
                        photoNum = numPhoto[jPhoto];
                        xm = xMovePhoto[jPhoto];
                        ym = yMovePhoto[jPhoto];
                        variant = iVariantPhoto[jPhoto];
                        if (leftPhoto == photoNum)
                        {
                            xsLeft = xsPhoto[jPhoto];
                            ysLeft = ysPhoto[jPhoto];
                            // Stored positions are in the unswapped order, so variant 2 swaps them
                            // back into the frame the resection used.
                            if (variant == 2)
                            {
                                ysLeft = xsPhoto[jPhoto];
                                xsLeft = ysPhoto[jPhoto];
                            }
                            foc = focPhoto[jPhoto];
                            xo = xoPhoto[jPhoto];
                            yo = yoPhoto[jPhoto];
                            zsLeft = zsPhoto[jPhoto];
                            e1 = e1Photo[jPhoto];
                            e2 = e2Photo[jPhoto];
                            e3 = e3Photo[jPhoto];
                            break;
                        }
                    }
                    for (jPhoto = 1; jPhoto <= nPhotos; jPhoto++)
                    {
                        photoNum = numPhoto[jPhoto];
                        if (rightPhoto == photoNum)
                        {
                            xsRight = xsPhoto[jPhoto];
                            ysRight = ysPhoto[jPhoto];
                            if (variant == 2)
                            {
                                ysRight = xsPhoto[jPhoto];
                                xsRight = ysPhoto[jPhoto];
                            }
                            foc = focPhoto[jPhoto];
                            xo = xoPhoto[jPhoto];
                            yo = yoPhoto[jPhoto];
                            zsRight = zsPhoto[jPhoto];
                            e1Right = e1Photo[jPhoto];
                            e2Right = e2Photo[jPhoto];
                            e3Right = e3Photo[jPhoto];
                            break;
                        }
                    }
                    // Both stations are reflected into the mirrored frame before intersection,
                    // reversing the reflection applied when they were stored.
                    if (xm != 0)
                    {
                        axldif = xsLeft - xm;
                        xsLeft = xm - axldif;
                        axldif = xsRight - xm;
                        xsRight = xm - axldif;
                    }
                    if (ym != 0)
                    {
                        ayldif = ysLeft - ym;
                        ysLeft = ym - ayldif;
                        ayldif = ysRight - ym;
                        ysRight = ym - ayldif;
                    }
                    Cursor.Current = Cursors.WaitCursor;
                    // DirectResection fills FinalLineX, FinalLineY and zFin for the model's
                    // points from both stations and orientations. The single foc passed comes from
                    // the right photo's entry when that photo is found.
                    BorderPointMerger.DirectResection(foc, xsLeft, ysLeft, zsLeft, e1, e2, e3,
                     xsRight, ysRight, zsRight, e1Right, e2Right, e3Right, nModelPoints, xlBlock, ylBlock, xrBlock, yrBlock,
                     ref FinalLineX, ref FinalLineY, ref zFin);
                    // The intersected points are reflected back out of the mirrored frame with the
                    // same 2*xm - X rule.
                    if (xm != 0)
                    {
                        for (i = 1; i <= nModelPoints; i++)
                        {
                            xAdd[i] = FinalLineX[i] - xm;
                        }
                        for (i = 1; i <= nModelPoints; i++)
                        {
                            FinalLineX[i] = xm - xAdd[i];
                        }
                    }
                    if (ym != 0)
                    {
                        for (i = 1; i <= nModelPoints; i++)
                        {
                            yAdd[i] = FinalLineY[i] - ym;
                        }
                        for (i = 1; i <= nModelPoints; i++)
                        {
                            FinalLineY[i] = ym - yAdd[i];
                        }
                    }
                    // Two-photo coordinates, swapped back out of the model's frame for variant 2
                    for (i = 1; i <= nModelPoints; i++)
                    {
                        m = m + 1;
                        fotoName[m] = blockName[i];
                        xBase[m] = FinalLineX[i];
                        yBase[m] = FinalLineY[i];
                        if (variant == 2)
                        {
                            xBase[m] = FinalLineY[i];
                            yBase[m] = FinalLineX[i];
                        }
                        zBase[m] = zFin[i];
                    }
                }
                // Coordinates averaging
                BorderPointMerger.MiddleCoord(m, ref fotoName, ref xBase, ref yBase, ref zBase, out p,
                                   ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, ref DifIndices);
                // MiddleCoord leaves p merged points in nameFin, FinalLineX, FinalLineY and
                // zFin, as the copy below reads them; with none, the method ends with iCond 0.
                if (p == 0)
                    return;
                // Merged coordinates overwrite the block points of the same name, and block points
                // absent from the merge keep their values for the next pass.
                for (i = 1; i <= nBlock; i++)
                {
                    for (j = 1; j <= p; j++)
                    {
                        if (nameBlock[i] == nameFin[j])
                        {
                            xBlock[i] = FinalLineX[j];
                            yBlock[i] = FinalLineY[j];
                            zBlock[i] = zFin[j];
                            break;
                        }
                    }
                }
                // Differences between geodetic and photogrammetric coordinates's elements
                BorderPointMerger.DifCoord(nGeo, geoName, GeoX, GeoY, GeoZ, nBlock, nameBlock, xBlock, yBlock, zBlock, out s, 
                                ref tmpName1, ref FinalLineX, ref FinalLineY, ref zFin, ref sBase);
                // DifCoord matches control against the block by name and leaves s matched points.
                // As read below, their coordinate differences sit in FinalLineX, FinalLineY and
                // zFin, which now hold residuals rather than coordinates.
                if (s == 0)
                    return;
                axldif = 0;
                ayldif = 0;
                azdif = 0;
                // The absolute residuals are summed per axis, and sumDif then takes the axes
                // chosen by numXYZ. For any other numXYZ it keeps its last value, which is 0 on
                // the first pass, so that pass is saved and the loop stops.
                if (s > 0)
                {
                    for (i = 1; i <= s; i++)
                    {
                        axldif = axldif + System.Math.Abs(FinalLineX[i]);
                        ayldif = ayldif + System.Math.Abs(FinalLineY[i]);
                        azdif = azdif + System.Math.Abs(zFin[i]);
                    }
                }
                if (numXYZ == 1)
                {
                    sumDif = axldif + ayldif + azdif;
                }
                if (numXYZ == 2)
                {
                    sumDif = axldif + ayldif;
                }
                if (numXYZ == 3)
                {
                    sumDif = azdif;
                }
                // Only a strictly smaller score replaces the best, so among equal scores the
                // earliest pass is kept; bestApprox records its pass number.
                if (bestSum > sumDif)
                {
                    bestSum = sumDif;
                    bestApprox = y;
                    // Block points output
                    if (File.Exists(fileAdd) == true)
                    {
                        File.Delete(fileAdd);
                    }
                    // fileAdd holds the block points of the best pass so far as count, name, X, Y,
                    // Z. It is deleted first because FileMode.CreateNew throws on an existing
                    // file.
                    FileStream fStr1 = new FileStream(fileAdd, FileMode.CreateNew);
                    BinaryWriter bWrite1 = new BinaryWriter(fStr1);
                    bWrite1.Write(nBlock);
                    for (i = 1; i <= nBlock; i++)
                    {
                        bWrite1.Write(nameBlock[i]);
                        bWrite1.Write(xBlock[i]);
                        bWrite1.Write(yBlock[i]);
                        bWrite1.Write(zBlock[i]);
                    }
                    bWrite1.Close();
                    fStr1.Close();
                    // Aerophotos' parameters output
                    if (File.Exists(aerialPhoto))
                    {
                        File.Delete(aerialPhoto);
                    }
                    // The photo file read at the start is overwritten with the current photo
                    // parameters, so it holds those of the best pass so far, mirror offsets and
                    // variants included.
                    FileStream fsw1 = new FileStream(aerialPhoto, FileMode.CreateNew);
                    BinaryWriter bwr1 = new BinaryWriter(fsw1);
                    bwr1.Write(nPhotos);
                    for (iPhoto = 1; iPhoto <= nPhotos; iPhoto++)
                    {
                        bwr1.Write(numPhoto[iPhoto]);
                        bwr1.Write(ktPhoto[iPhoto]);
                        bwr1.Write(k1Photo[iPhoto]);
                        bwr1.Write(k2Photo[iPhoto]);
                        bwr1.Write(focPhoto[iPhoto]);
                        bwr1.Write(xoPhoto[iPhoto]);
                        bwr1.Write(yoPhoto[iPhoto]);
                        bwr1.Write(xsPhoto[iPhoto]);
                        bwr1.Write(ysPhoto[iPhoto]);
                        bwr1.Write(zsPhoto[iPhoto]);
                        bwr1.Write(e1Photo[iPhoto]);
                        bwr1.Write(e2Photo[iPhoto]);
                        bwr1.Write(e3Photo[iPhoto]);
                        bwr1.Write(iVariantPhoto[iPhoto]);
                        bwr1.Write(xMovePhoto[iPhoto]);
                        bwr1.Write(yMovePhoto[iPhoto]);
                        k1 = k1Photo[iPhoto];
                        k2 = k2Photo[iPhoto];
                        for (i = k1; i <= k2; i++)
                        {
                            bwr1.Write(namePhoto[i]);
                            bwr1.Write(xPhoto[i]);
                            bwr1.Write(yPhoto[i]);
                        }
                    }
                    bwr1.Close();
                    fsw1.Close();
                }
                // The loop stops once the score is practically zero; y == 298 caps the run at 298
                // passes.
                if (sumDif < 0.001 || y == 298)
                {
                    break;
                }
            }
            // numApprox is the best pass number, or 0 when no pass scored below the initial
            // 9.9999999E+06.
            numApprox = bestApprox;
            // Output of points coordinates with best tryhead of aerophotos
            if (File.Exists(fileAdd))
            {
                // The best pass's block points are read back so that the stages below work on them
                // rather than on the last pass; p becomes their count.
                FileStream fStr = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader bReader1 = new BinaryReader(fStr);
                try
                {
                    p = bReader1.ReadInt32();
                    for (i = 1; i <= p; i++)
                    {
                        nameFin[i] = bReader1.ReadString();
                        FinalLineX[i] = bReader1.ReadDouble();
                        FinalLineY[i] = bReader1.ReadDouble();
                        zFin[i] = bReader1.ReadDouble();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    bReader1.Close();
                    fStr.Close();
                }
            }

            // Transform photopoints' system by geodetic data
            BorderPointMerger.Polynom(1, nGeo, geoName, GeoX, GeoY, GeoZ, p, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin,
                            ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase,
                            ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
            // Polynom runs twice on the reloaded points, first with 1 and then with 3, each time
            // with the control points. FinalLineX, FinalLineY, zFin, the photo parameter arrays,
            // xBase, yBase, zBase, xAdd and yAdd are all passed by ref.
            BorderPointMerger.Polynom(3, nGeo, geoName, GeoX, GeoY, GeoZ, p, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin,
                            ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase, 
                            ref  xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
            // The transformed points are compared with control again. r matched points come back
            // with names in tmpName and differences in xBase, yBase and zBase, and if none match
            // the method ends.
            BorderPointMerger.DifCoord(nGeo, geoName, GeoX, GeoY, GeoZ, p, nameFin, FinalLineX, FinalLineY, zFin, out r, 
                            ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
            if (r == 0)
                return;

            // Dispersion
            axldif = 0;
            ayldif = 0;
            azdif = 0;
            if (r > 0)
            {
                for (i = 1; i <= r; i++)
                {
                    axldif = axldif + System.Math.Abs(xBase[i]);
                    ayldif = ayldif + System.Math.Abs(yBase[i]);
                    azdif = azdif + System.Math.Abs(zBase[i]);
                }
            }
            // All-zero sums are raised to 0.0001 so that this mode's tolerance stays nonzero and
            // can still be chosen below; with r of 4, each axis then records 0.000025.
            if (axldif == 0 && ayldif == 0 && azdif == 0)
            {
                axldif = 0.0001;
                ayldif = 0.0001;
                azdif = 0.0001;
            }
            // The mean absolute residual per axis goes into slot 3, 4 or 5 according to numXYZ;
            // slots 1 and 2 are read here but not written.
            if (numXYZ == 1)
            {
                ToleranceDx[3] = axldif / r; ToleranceDy[3] = ayldif / r; ToleranceDz[3] = azdif / r;
            }
            if (numXYZ == 2)
            {
                ToleranceDx[4] = axldif / r; ToleranceDy[4] = ayldif / r; ToleranceDz[4] = azdif / r;
            }
            if (numXYZ == 3)
            {
                ToleranceDx[5] = axldif / r; ToleranceDy[5] = ayldif / r; ToleranceDz[5] = azdif / r;
            }
            // sumTol is the length of each slot's mean residual vector, so 0.3, 0.4 and 0 give
            // 0.5.
            sumTol[1] = System.Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);
            sumTol[2] = System.Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);
            sumTol[3] = System.Math.Sqrt(ToleranceDx[3] * ToleranceDx[3] + ToleranceDy[3] * ToleranceDy[3] + ToleranceDz[3] * ToleranceDz[3]);
            sumTol[4] = System.Math.Sqrt(ToleranceDx[4] * ToleranceDx[4] + ToleranceDy[4] * ToleranceDy[4] + ToleranceDz[4] * ToleranceDz[4]);
            sumTol[5] = System.Math.Sqrt(ToleranceDx[5] * ToleranceDx[5] + ToleranceDy[5] * ToleranceDy[5] + ToleranceDz[5] * ToleranceDz[5]);
            // y is reused to hold the slot with the smallest nonzero length. Unset slots of 0 are
            // skipped, and ties keep the lower slot.
            y = 0;
            bestSum = 9.9999999E+06;
            for (i = 1; i <= 5; i++)
            {
                if (sumTol[i] != 0 && sumTol[i] < bestSum)
                {
                    bestSum = sumTol[i];
                    y = i;
                }
            }
            // k is set only when this run's own slot is the overall best; for example, numXYZ 2
            // wins only if slot 4 is the smallest. Otherwise nothing below is written, and the
            // earlier difference and block files stay as they are.
            k = 0;
            if (numXYZ == 1 && y == 3)
            {
                k = 1;
            }
            if (numXYZ == 2 && y == 4)
            {
                k = 2;
            }
            if (numXYZ == 3 && y == 5)
            {
                k = 3;
            }
            // Differences output
            if (k > 0)
            {
                if (File.Exists(difTarget) == true)
                {
                    File.Delete(difTarget);
                }
                // difTarget gets r records, each a control point name with its X, Y and Z
                // differences after the transformation.
                FileStream fStr1 = new FileStream(difTarget, FileMode.CreateNew);
                BinaryWriter bWrite = new BinaryWriter(fStr1);
                bWrite.Write(r);
                for (i = 1; i <= r; i++)
                {
                    bWrite.Write(tmpName[i]);
                    bWrite.Write(xBase[i]);
                    bWrite.Write(yBase[i]);
                    bWrite.Write(zBase[i]);
                }
                bWrite.Close();
                // Block points output
                xmin = 9.9999999E+06;
                ymin = 9.9999999E+06;
                xmax = -9.9999999E+06;
                ymax = -9.9999999E+06;
                zmin = 9.9999999E+06;
                zmax = -9.9999999E+06;
                // The extents for the block file header are recomputed from the final points,
                // starting from sentinels so that any real coordinate replaces them.
                for (i = 1; i <= p; i++)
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
                // The block file read at the start is replaced by the final points, so a later
                // call starts from these coordinates.
                if (File.Exists(aeroBlock) == true)
                {
                    File.Delete(aeroBlock);
                }
                FileStream fStr12 = new FileStream(aeroBlock, FileMode.CreateNew);
                BinaryWriter bWrite11 = new BinaryWriter(fStr12);
                bWrite11.Write(xmin);
                bWrite11.Write(ymin);
                bWrite11.Write(xmax);
                bWrite11.Write(ymax);
                bWrite11.Write(zmin);
                bWrite11.Write(zmax);
                bWrite11.Write(p);
                for (i = 1; i <= p; i++)
                {
                    bWrite11.Write(nameFin[i]);
                    bWrite11.Write(FinalLineX[i]);
                    bWrite11.Write(FinalLineY[i]);
                    bWrite11.Write(zFin[i]);
                }
                bWrite11.Close();
            }
        }
    }
}
