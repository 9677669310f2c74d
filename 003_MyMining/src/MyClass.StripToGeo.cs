/*
 * Fits photogrammetric strip coordinates to ground control. It reads control points, strip
 * descriptions and per-strip point coordinates from binary files, then fits each strip in turn to
 * its control, borrowing already-fitted points from the previous strip when a strip has too little
 * control. After that it fits the merged block in one go. Both stages loop up to ten times over
 * MiningGeometry.AbsOrient and DifCoord; when there are more than ten targets and nParam is 0 or
 * 600, each pass may drop the worst target. Data moves between stages through the class's shared
 * arrays and ends in the doubt, residual, strip-difference and block files.
 */
using System;
using System.IO;
using System.Windows.Forms;
namespace MyMining
{
	public partial class MyClass
	{
		// strip aero to ground
		public void StripToGeo(out Int32 iCond, Int32 nParam)
		{
			// Loop counters are reused for unrelated purposes below, and ic also carries found
			// indexes between steps.
			Int32 i, ia, ib, ic = 0, im;
			// kFRead is a running count that is reused three times: all points read, then the
			// points of the current strip, then the points of the whole block.
			Int32 kFRead;
			Int32 kControl;
			// kXYControl first counts control points with a nonzero Z. Inside the strip loop it
			// counts matched points with X and Y set, while kXZYControl counts matched points with
			// Z set.
			Int32 kXYControl;
			Int32 kXZYControl;
			Int32 kStrip;
			// nSerch is the number of filled entries (from index 1) in
			// tarName/TargetX/TargetY/TargetZ, the targets passed to AbsOrient and DifCoord.
			Int32 nSerch;
			Int32 nFotoAll;
			Int32 nDifTarget;
			Int32 nDifStrip;
			Int32 k1;
			Int32 k2;
			Int32 kp1;
			Int32 kp2;
            Int32 nCntr;
            Int32 kLoop;
            Int32 sumLoop;
            Int32 kCond;
			Double vv;
			Double x1;
			Double y1;
			Double z1;
			Double sumX;
			Double sumY;
			Double sumZ;
			Double valueBase;
			Double valueTarget;
			Double sXY;
			Double sXZY;
			string sName;
			string chName;
			string blName;
			string obName1;
			string obName2;
			// tmpChange holds the name of the target with the largest residual found in the latest
			// pass.
			string tmpChange = "";
			FileStream fsStrip2;
			BinaryReader brStrip2;
			FileStream fsStrip3;
			BinaryWriter bwStrip3;

			// iCond becomes -1 when a check or required read fails. The returns taken after an
			// empty AbsOrient, DifCoord or MiddleCoord result leave it at 0.
			iCond = 0;
			kStrip = 0;
			nFotoAll = 0;

			Cursor.Current = Cursors.WaitCursor;

			nCntr = 0;

			// read Control points
			if (File.Exists(fileGeo) == false)
			{
				MessageBox.Show("Input Control Points", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				iCond = -1;
				return;
			}

			// kChange counts rejected targets across both fitting stages, so fileDoubt lists only
			// this run's rejections.
			kChange = 0;
			kControl = 0;
			kXYControl = 0;

			// fileGeo holds an Int32 count, then for each point a length-prefixed name and three
			// doubles X, Y, Z, stored here from index 1.
			FileStream fs = new FileStream(fileGeo, FileMode.Open, FileAccess.Read); 
			BinaryReader br = new BinaryReader(fs); 

			try 
			{
				nCntr = br.ReadInt32();

                for (i = 1; i <= nCntr; i++)
				{
					geoName[i] = br.ReadString();
					GeoX[i] = br.ReadDouble();
					GeoY[i] = br.ReadDouble();
					GeoZ[i] = br.ReadDouble();

					// Zero marks a missing coordinate, so a point with all three values set counts
					// both as horizontal and as height control.
					if (GeoX[i] != 0.0 || GeoY[i] != 0.0)
					{
						kControl = kControl + 1;
					}
					if (GeoZ[i] != 0.0)
					{
						kXYControl = kXYControl + 1;
					}
				}
			}
			catch (Exception ex) 
			{
				// The finally block still closes the file before the method returns -1.
				Console.WriteLine("The Read operation failed as expected."); 
				iCond = -1;
				return;
			}
			finally 
			{
				fs.Close();
				br.Close();
			}

			// The whole set needs at least three horizontal and four height points before any
			// fitting starts.
			if (kControl < 3)
			{
				MessageBox.Show("Horizontal Control Points < 3", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				iCond = -1;
				return;
			}

			if (kXYControl < 4)
			{
				MessageBox.Show("Vertical Control Points < 4", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				iCond = -1;
				return;
			}

			// read Strip 
			if (File.Exists(aeroStrip) == true)
			{
				// aeroStrip holds a strip count, then an Int32 and an Int64 per strip. A failed
				// read here is only logged, and kStrip is overwritten anyway if fotoStrip exists.
				FileStream fs1 = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
				BinaryReader br1 = new BinaryReader(fs1);

				try
				{
					kStrip = br1.ReadInt32();

					for (i = 1; i <= kStrip; i++)
					{
						kModelStrip[i] = br1.ReadInt32();
						numCamera[i] = br1.ReadInt64();
					}
				}

				catch (Exception ex)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					br1.Close();
					fs1.Close();
				}
			}

			// The stage-2 tolerances are cleared first, so a run that returns early leaves them at
			// zero. Index 1 holds the base values compared at the end.
			ToleranceDx[2] = 0.0;
			ToleranceDy[2] = 0.0;
			ToleranceDz[2] = 0.0;

			kFRead = 0;
			
			if (File.Exists(fotoStrip) == true)
			{
				// fotoStrip holds a strip count. Each strip has four Int32 values (the first is
				// skipped) followed by that many name/x/y/z records, and all strips' points are
				// packed one after another into pntName/xAdd/yAdd/pBlock.
				FileStream fs2 = new FileStream(fotoStrip, FileMode.Open, FileAccess.Read); 
				BinaryReader br2 = new BinaryReader(fs2); 

				try 
				{
					kStrip = br2.ReadInt32();

                    for (i = 1; i <= kStrip; i++)
					{
						br2.ReadInt32();
						ia = br2.ReadInt32();
						ic = br2.ReadInt32();
						// The fourth Int32 (ib) is this strip's point count and drives the inner
						// loop. ic is stored before being reused as that loop's counter.
						ib = br2.ReadInt32();

						k1Photo[i] = ia;
						k2Photo[i] = ic;
						ktPhoto[i] = ib;

                        for (ic = 1; ic <= ib; ic++)
						{
							sName = br2.ReadString();
							x1 = br2.ReadDouble();
							y1 = br2.ReadDouble();
							z1 = br2.ReadDouble();

							kFRead = kFRead + 1;
							pntName[kFRead] = sName;
						    xAdd[kFRead] = x1;
							yAdd[kFRead] = y1;
							pBlock[kFRead] = z1;
						}
					}
				}
				catch (Exception ex) 
				{
					Console.WriteLine("The Read operation failed as expected."); 
					iCond = -1;
					return;
				}
				finally 
				{ 
					br2.Close(); 
					fs2.Close(); 
				}

				// kp1Foto/kp2Foto give each strip's inclusive index range in the packed arrays.
				// For example, ktPhoto values 5 and 3 give ranges 1..5 and 6..8.
				kp1Foto[1] = 1;
				kp2Foto[1] = ktPhoto[1];

				if (kStrip > 1)
				{
					for (i = 2; i <= kStrip; i++)
					{
						kp1Foto[i] = kp2Foto[i - 1] + 1;
						kp2Foto[i] = kp2Foto[i - 1] + ktPhoto[i];
					}
				}

				// Strips are fitted in order because a strip short of control borrows points from
				// the previous strip after that strip's fitted coordinates have been written back.
				for (ia = 1; ia <= kStrip; ia++)
				{
					k1 = kp1Foto[ia];
                    k2 = kp2Foto[ia];

                    // The current strip is copied, from index 1, into the working block arrays
                    // that AbsOrient fits.
                    kFRead = 0;

					for (i = k1; i <= k2; i++)
					{
						kFRead = kFRead + 1;
                        blockName[kFRead] = pntName[i];
                        xBlock[kFRead] = xAdd[i];
						yBlock[kFRead] = yAdd[i];
						zBlock[kFRead] = pBlock[i];
					}

                    nSerch = 0;
                    kXYControl = 0;
                    kXZYControl = 0;

                    // Each control point takes the first block point with the same name. It is
                    // classified by which coordinates are nonzero, and a point with only one of X
                    // and Y set matches no branch and is not made a target.
                    for (i = 1; i <= nCntr; i++)
                    {
                        for (ic = 1; ic <= kFRead; ic++)
						{
							if (geoName[i] == blockName[ic])
							{
								if (GeoX[i] != 0.0 && GeoY[i] != 0.0 && GeoZ[i] != 0.0)
								{
									kXYControl++;
									kXZYControl++;
									nSerch++;
									tarName[nSerch] = geoName[i];
									TargetX[nSerch] = GeoX[i];
									TargetY[nSerch] = GeoY[i];
									TargetZ[nSerch] = GeoZ[i];
									break;
								}
								else if (GeoX[i] != 0.0 && GeoY[i] != 0.0 && GeoZ[i] == 0.0)
								{
									kXYControl++;
									nSerch++;
									tarName[nSerch] = geoName[i];
									TargetX[nSerch] = GeoX[i];
									TargetY[nSerch] = GeoY[i];
									TargetZ[nSerch] = GeoZ[i];
									break;
								}
								else if (GeoX[i] == 0.0 && GeoY[i] == 0.0 && GeoZ[i] != 0.0)
								{
									kXZYControl++;
									nSerch++;
									tarName[nSerch] = geoName[i];
									TargetX[nSerch] = GeoX[i];
									TargetY[nSerch] = GeoY[i];
									TargetZ[nSerch] = GeoZ[i];
									break;
								}
							}
						}
					}

					// A lone strip must carry two horizontal and three height points by itself.
					if (kStrip == 1)
					{
						if (kXYControl < 2)
						{
							MessageBox.Show("Horizontal Control Points < 2", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							iCond = -1;
							return;
						}
						if (kXZYControl < 3)
						{
							MessageBox.Show("Vertical Control Points < 3", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							iCond = -1;
							return;
						}
					}

					// Only the first of several strips must meet the minimums itself. Because a
					// first strip that passes never reaches the borrowing below, borrowing starts
					// at the second strip, where ia - 1 is valid.
					if (kStrip > 1)
					{
						if (ia == 1)
						{
							if (kXYControl < 2)
							{
								MessageBox.Show("In the First Strip Horizontal Control Points < 2", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								iCond = -1;
								return;
							}
							if (kXZYControl < 3)
							{
								MessageBox.Show("In the First Strip Vertical Control Points < 3", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								iCond = -1;
								return;
							}
						}

						if (kXYControl < 2 || kXZYControl < 3)
						{
							// Points of the previous strip, already holding fitted coordinates,
							// become extra targets when their name also occurs in the current
							// strip and is not a target yet. This ties the strip to its neighbour.
							kp1 = kp1Foto[ia - 1];
							kp2 = kp2Foto[ia - 1];

							for (i = kp1; i <= kp2; i++)
							{
								kCond = 0;
								if (nSerch > 0)
								{
                                    for (ib = 1; ib <= nSerch; ib++)
                                    {
                                        if (tarName[ib] == pntName[i])
                                        {
                                            kCond = kCond + 1;
                                            break;
                                        }
                                    }
                                }

								if (kCond <= 0)
								{
									for (im = 1; im <= kFRead; im++)
									{
										if (pntName[i] == blockName[im])
										{
											nSerch = nSerch + 1;
											tarName[nSerch] = pntName[i];
											TargetX[nSerch] = xAdd[i];
											TargetY[nSerch] = yAdd[i];
											TargetZ[nSerch] = pBlock[i];
											break;
										}
									}
								}
							}
						}
					}

                    // Each of at most ten passes either rejects one target and refits, or accepts
                    // the fit and stops.
                    sumLoop = 10;

                    for (kLoop = 1; kLoop <= sumLoop; kLoop++)
                    {
                        kCond = 0;

                        // AbsOrient fits the block onto the targets and returns nFotoAll fitted
                        // points in nameFin/xFin/yFin/zFin. A count of zero ends the method.
                        MiningGeometry.AbsOrient(nSerch, tarName, TargetX, TargetY, TargetZ, kFRead, blockName, xBlock, yBlock, zBlock, ref namePhoto, ref e1Photo, ref e2Photo, ref fotoName, ref xFoto, ref yFoto, ref zFoto, out nFotoAll, ref nameFin, ref xFin, ref yFin, ref zFin);
                        if (nFotoAll == 0)
                            return;

                        // difference coordinates control points
                        MiningGeometry.DifCoord(nSerch, tarName, TargetX, TargetY, TargetZ, nFotoAll, nameFin, xFin, yFin, zFin, out nDifTarget, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
                        // DifCoord returns per-target residuals in tmpName/xBase/yBase/zBase and a
                        // per-target value in sBase, which is used here as the residual size.
                        if (nDifTarget == 0)
                            return;

                        // One pass finds the mean sBase (sXY) and the largest one (vv) with its
                        // name.
                        vv = 0.0;
                        sXY = 0.0;

                        for (i = 1; i <= nDifTarget; i++)
                        {
                            sXY = sXY + sBase[i];
                            if (sBase[i] > vv)
                            {
                                tmpChange = tmpName[i];
                                vv = sBase[i];
                            }
                        }

                        sXY = sXY / (Double)nDifTarget;

                        // Rejection applies only with more than ten targets and nParam 0 or 600.
                        // For example, eleven residuals of 0.1 plus one of 1.0 give a mean of
                        // 2.1/12 = 0.175; since 1.0 > 3 × 0.175 = 0.525, that target is dropped.
                        if (nSerch > 10)
                        {
                            if (nParam == 0 || nParam == 600)
                            {
                                x1 = 3.0 * sXY;
                                if (vv > x1)
                                {
                                    // delete control points with big difference
                                    for (i = 1; i <= kFRead; i++)
                                    {
                                        if (blockName[i] == tmpChange)
                                        {
                                            ic = i;
                                            break;
                                        }
                                    }

                                    kCond = kCond + 1;

                                    // The block point is renamed to "<nChange>_<name>", such as
                                    // "3_P17", so it no longer matches its target name and the
                                    // next AbsOrient pass leaves it out. nChange is not reset in
                                    // this method, so prefixes keep increasing.
                                    nChange = nChange + 1;
                                    chName = System.Convert.ToString(nChange);
                                    blName = chName + "_" + tmpChange;
                                    blockName[ic] = blName;

                                    kChange = kChange + 1;
                                    // The rejected name and its residuals are kept for fileDoubt.
                                    nameChange[kChange] = tmpChange;
                                    for (i = 1; i <= nDifTarget; i++)
                                    {
                                        if (tmpName[i] == tmpChange)
                                        {
                                            ic = i;
                                            break;
                                        }
                                    }
                                    xChange[kChange] = xBase[ic];
                                    yChange[kChange] = yBase[ic];
                                    zChange[kChange] = zBase[ic];
                                }
                            }
                        }

                        // When a pass rejects nothing, the fitted points are copied by position
                        // over the strip's range, nameFin[1] to pntName[k1] and so on, which
                        // assumes AbsOrient returns them in block order. If all ten passes reject,
                        // the strip keeps its input coordinates.
                        if (kCond == 0)
                        {
                            ic = 0;
                            for (i = k1; i <= k2; i++)
                            {
                                ic = ic + 1;
                                pntName[i] = nameFin[ic];
                                xAdd[i] = xFin[ic];
                                yAdd[i] = yFin[ic];
                                pBlock[i] = zFin[ic];
                            }

                            break;
                        }
                    }
				}

                // The whole block is rebuilt from the packed arrays, which now hold each accepted
                // strip's fitted coordinates.
                kFRead = 0;
                for (ia = 1; ia <= kStrip; ia++)
                {
                    kp1 = kp1Foto[ia];
                    kp2 = kp2Foto[ia];

                    for (i = kp1; i <= kp2; i++)
                    {
                        kFRead = kFRead + 1;
                        blockName[kFRead] = pntName[i];
                        xBlock[kFRead] = xAdd[i];
                        yBlock[kFRead] = yAdd[i];
                        zBlock[kFRead] = pBlock[i];
                    }
                }

                // Targets are rebuilt from all control points found anywhere in the block, using
                // the same classification but without the minimum checks.
                nSerch = 0;
                for (i = 1; i <= nCntr; i++)
                {
                    for (ic = 1; ic <= kFRead; ic++)
                    {
                        if (geoName[i] == blockName[ic])
                        {
                            if (GeoX[i] != 0.0 && GeoY[i] != 0.0 && GeoZ[i] != 0.0)
                            {
                                nSerch = nSerch + 1;
                                tarName[nSerch] = geoName[i];
                                TargetX[nSerch] = GeoX[i];
                                TargetY[nSerch] = GeoY[i];
                                TargetZ[nSerch] = GeoZ[i];
                                break;
                            }
                            else if (GeoX[i] != 0.0 && GeoY[i] != 0.0 && GeoZ[i] == 0.0)
                            {
                                nSerch = nSerch + 1;
                                tarName[nSerch] = geoName[i];
                                TargetX[nSerch] = GeoX[i];
                                TargetY[nSerch] = GeoY[i];
                                TargetZ[nSerch] = GeoZ[i];
                                break;
                            }
                            else if (GeoX[i] == 0.0 && GeoY[i] == 0.0 && GeoZ[i] != 0.0)
                            {
                                nSerch = nSerch + 1;
                                tarName[nSerch] = geoName[i];
                                TargetX[nSerch] = GeoX[i];
                                TargetY[nSerch] = GeoY[i];
                                TargetZ[nSerch] = GeoZ[i];
                                break;
                            }
                        }
                    }
                }

                // Here kCond is a finish flag and kp1 counts this pass's rejections. After the
                // block is merged, kCond is 1, so the next pass refits once on the merged block,
                // runs DifCoord and then breaks.
                kCond = 0;
                sumLoop = 10;
                for (kLoop = 1; kLoop <= sumLoop; kLoop++)
                {
                    kp1 = 0;

                    MiningGeometry.AbsOrient(nSerch, tarName, TargetX, TargetY, TargetZ, kFRead, blockName, xBlock, yBlock, zBlock, ref namePhoto, ref e1Photo, ref e2Photo, ref fotoName, ref xFoto, ref yFoto, ref zFoto, out nFotoAll, ref nameFin, ref xFin, ref yFin, ref zFin);
                    if (nFotoAll == 0)
                        return;

                    // difference coordinates control points
                    MiningGeometry.DifCoord(nSerch, tarName, TargetX, TargetY, TargetZ, nFotoAll, nameFin, xFin, yFin, zFin, out nDifTarget, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
                    if (nDifTarget == 0)
                        return;

                    if (kCond > 0)
                        break;

                    vv = 0.0;
                    sXZY = 0.0;

                    for (i = 1; i <= nDifTarget; i++)
                    {
                        sXZY = sXZY + sBase[i];
                        if (sBase[i] > vv)
                        {
                            tmpChange = tmpName[i];
                            vv = sBase[i];
                        }
                    }

                    sXZY = sXZY / nDifTarget;

                    // The same three-times-the-mean rule as in the strip stage decides rejection
                    // here.
                    if (nSerch > 10)
                    {
                        if (nParam == 0 || nParam == 600)
                        {
                            x1 = 3.0 * sXZY;
                            ic = 0;
                            if (vv > x1)
                            {
                                // delete control points with big difference
                                for (i = 1; i <= kFRead; i++)
                                {
                                    if (blockName[i] == tmpChange)
                                    {
                                        ic = i;
                                        break;
                                    }
                                }

                                kp1 = kp1 + 1;

                                nChange = nChange + 1;
                                chName = System.Convert.ToString(nChange);
                                blName = chName + "_" + tmpChange;
                                blockName[ic] = blName;

                                kChange = kChange + 1;
                                nameChange[kChange] = tmpChange;
                                for (i = 1; i <= nDifTarget; i++)
                                {
                                    if (tmpName[i] == tmpChange)
                                    {
                                        ic = i;
                                        break;
                                    }
                                }
                                xChange[kChange] = xBase[ic];
                                yChange[kChange] = yBase[ic];
                                zChange[kChange] = zBase[ic];
                            }
                        }
                    }

                    // This pass rejected nothing, so the fit is accepted and followed by the
                    // comparison and merge steps.
                    if (kp1 == 0)
                    {
                        ic = 0;
                        for (i = 1; i <= nFotoAll; i++)
                        {
                            // Fitted points whose name contains '-' are left out of the list
                            // passed to DifModels, and ic ends as that list's length.
                            if (nameFin[i].IndexOf('-') > -1)
                                continue;

                            ic = ic + 1;
                            namePhoto[ic] = nameFin[i];
                            e1Photo[ic] = xFin[i];
                            e2Photo[ic] = yFin[i];
                            e3Photo[ic] = zFin[i];
                        }

                        DifModels(ic, namePhoto, e1Photo, e2Photo, e3Photo, out nDifStrip);
                        if (kStrip > 1)
                        {
                            // DifStrips is called, with first argument 2, only when there is more
                            // than one strip.
                            DifStrips(2, nFotoAll, nameFin, xFin, yFin, zFin, out nDifStrip);
                        }

                        // MiddleCoord turns the fitted points into kFRead points in
                        // blockName/xBlock/yBlock/zBlock, which become the block for the final
                        // AbsOrient pass. Zero points ends the method.
                        MiningGeometry.MiddleCoord(nFotoAll, ref nameFin, ref xFin, ref yFin, ref zFin, out kFRead, ref blockName, ref xBlock, ref yBlock, ref zBlock, ref DifCounts);
                        if (kFRead == 0)
                            return;

                        nFotoAll = kFRead;

                        kCond = 1;
                    }
                }

                // connecting coordinates
                MiningGeometry.Polynom(1, nSerch, tarName, TargetX, TargetY, TargetZ, nFotoAll, ref nameFin, ref xFin, ref yFin, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);

                // Polynom runs with mode 3 after mode 1 on the same ref arrays. The DifCoord call
                // below measures the targets against what these calls leave in
                // nameFin/xFin/yFin/zFin.
                MiningGeometry.Polynom(3, nSerch, tarName, TargetX, TargetY, TargetZ, nFotoAll, ref nameFin, ref xFin, ref yFin, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);

                // difference coordinates control points
                MiningGeometry.DifCoord(nSerch, tarName, TargetX, TargetY, TargetZ, nFotoAll, nameFin, xFin, yFin, zFin, out nDifTarget, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
                if (nDifTarget == 0)
                    return;

                // Each tolerance is the mean absolute residual on its axis. For example, x
                // residuals 0.2 and -0.4 give sumX 0.6 and ToleranceDx[2] 0.3.
                sumX = 0.0;
                sumY = 0.0;
                sumZ = 0.0;

                for (i = 1; i <= nDifTarget; i++)
                {
                    sumX = sumX + Math.Abs(xBase[i]);
                    sumY = sumY + Math.Abs(yBase[i]);
                    sumZ = sumZ + Math.Abs(zBase[i]);
                }

                // An exact zero fit is replaced by 0.001 per axis so the tolerance is not zero;
                // with four targets each tolerance becomes 0.00025.
                if (sumX == 0.0 && sumY == 0.0 && sumZ == 0.0)
                {
                    sumX = 0.001;
                    sumY = 0.001;
                    sumZ = 0.001;
                }

                ToleranceDx[2] = sumX / nDifTarget;
                ToleranceDy[2] = sumY / nDifTarget;
                ToleranceDz[2] = sumZ / nDifTarget;
                sumTol[2] = Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);

                // valueBase is the length of the stage-1 tolerance vector set outside this method.
                // valueTarget equals sumTol[2].
                valueBase = Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);
                valueTarget = Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);

                if (kChange > 0)
                {
                    Int32 nLast = 0;
                    // Later duplicate names are blanked and the list is then compacted, keeping
                    // the first occurrence's residuals. For example, A, B, A, C becomes A, B, C
                    // with kChange 3.
                    if (kChange > 1)
                    {
                        for (i = 1; i < kChange; i++)
                        {
                            if (nameChange[i] != "")
                            {
                                nLast = i + 1;
                                for (ic = nLast; ic <= kChange; ic++)
                                {
                                    if (nameChange[ic] != "" && nameChange[i] == nameChange[ic])
                                    {
                                        nameChange[ic] = "";
                                    }
                                }
                            }
                        }

                        ic = 0;
                        for (i = 1; i <= kChange; i++)
                        {
                            if (nameChange[i] != "")
                            {
                                ic = ic + 1;
                                nameChange[ic] = nameChange[i];
                                xChange[ic] = xChange[i];
                                yChange[ic] = yChange[i];
                                zChange[ic] = zChange[i];
                            }
                        }

                        kChange = ic;
                    }

                    // write changes 
                    if (File.Exists(fileDoubt) == true)
                    {
                        // The old file is deleted because FileMode.CreateNew throws if the file
                        // already exists.
                        File.Delete(fileDoubt);
                    }

                    FileStream fsChange = new FileStream(fileDoubt, System.IO.FileMode.CreateNew);
                    BinaryWriter bwChange = new BinaryWriter(fsChange);

                    // fileDoubt holds an Int32 count, then a name, x, y, z record for each
                    // rejected point. It is written whether or not the results below are kept.
                    bwChange.Write(kChange);
                    for (i = 1; i <= kChange; i++)
                    {
                        bwChange.Write(nameChange[i]);
                        bwChange.Write(xChange[i]);
                        bwChange.Write(yChange[i]);
                        bwChange.Write(zChange[i]);
                    }

                    fsChange.Close(); 
                    bwChange.Close(); 
                }

                // Results are written only for a single strip or when the new tolerance vector is
                // shorter than the base one. Otherwise the previous output files are left
                // untouched.
                if (kStrip == 1 || valueTarget < valueBase)
                {
                    // write control points 
                    if (File.Exists(difTarget) == true)
                    {
                        File.Delete(difTarget);
                    }

                    FileStream fsTarget = new FileStream(difTarget, System.IO.FileMode.CreateNew);
                    BinaryWriter bwTarget = new BinaryWriter(fsTarget);

                    // difTarget holds an Int32 count, then a name and residual x, y, z for each
                    // target.
                    bwTarget.Write(nDifTarget);
                    for (i = 1; i <= nDifTarget; i++)
                    {
                        bwTarget.Write(tmpName[i]);
                        bwTarget.Write(xBase[i]);
                        bwTarget.Write(yBase[i]);
                        bwTarget.Write(zBase[i]);
                    }

                    fsTarget.Close(); 
                    bwTarget.Close(); 

                    // copy difStrip2 in difStrip
                    if (kStrip > 1 && File.Exists(difStrip2))
                    {
                        // difStrip2 is copied record by record into difStrip: two names, an Int32
                        // count, then that many name/x/y/z records. ReadString throws at end of
                        // stream instead of returning null, so the copy ends in the catch, which
                        // only logs.
                        fsStrip2 = new FileStream(difStrip2, FileMode.Open, FileAccess.Read);
                        brStrip2 = new BinaryReader(fsStrip2);

                        try
                        {
                            if (File.Exists(difStrip) == true)
                            {
                                File.Delete(difStrip);
                            }

                            // If the output cannot be created, the reader is closed before the
                            // exception is rethrown.
                            fsStrip3 = new FileStream(difStrip, System.IO.FileMode.CreateNew);
                        }
                        catch
                        {
                            brStrip2.Close();
                            fsStrip2.Close();
                            throw;
                        }
                        bwStrip3 = new BinaryWriter(fsStrip3);

                        try
                        {
                            while ((obName1 = brStrip2.ReadString()) != null)
                            {
                                obName2 = brStrip2.ReadString();
                                nDifTarget = brStrip2.ReadInt32();
                                bwStrip3.Write(obName1);
                                bwStrip3.Write(obName2);
                                bwStrip3.Write(nDifTarget);
                                if (nDifTarget > 0)
                                {
                                    for (i = 1; i <= nDifTarget; i++)
                                    {
                                        sName = brStrip2.ReadString();
                                        x1 = brStrip2.ReadDouble();
                                        y1 = brStrip2.ReadDouble();
                                        z1 = brStrip2.ReadDouble();
                                        bwStrip3.Write(sName);
                                        bwStrip3.Write(x1);
                                        bwStrip3.Write(y1);
                                        bwStrip3.Write(z1);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("The Read operation failed as expected.");
                        }
                        finally
                        {
                            fsStrip2.Close(); 
                            brStrip2.Close(); 
                        }

                        fsStrip3.Close(); 
                        bwStrip3.Close(); 
                    }

                    // limitation
                    xmin = 9999999.9;
                    ymin = 9999999.9;
                    xmax = -9999999.9;
                    ymax = -9999999.9;
                    zmin = 9999999.9;
                    zmax = -9999999.9;
                    // The class fields xmin to zmax become the extent of the final fitted points.
                    // They start from ±9999999.9, so the first point replaces them.
                    for (i = 1; i <= nFotoAll; i++)
                    {
                        if (xFin[i] < xmin)
                            xmin = xFin[i];
                        if (xFin[i] > xmax)
                            xmax = xFin[i];
                        if (yFin[i] < ymin)
                            ymin = yFin[i];
                        if (yFin[i] > ymax)
                            ymax = yFin[i];
                        if (zFin[i] < zmin)
                            zmin = zFin[i];
                        if (zFin[i] > zmax)
                            zmax = zFin[i];
                    }

                    if (File.Exists(aeroBlock) == true)
                    {
                        File.Delete(aeroBlock);
                    }

                    // aeroBlock holds the six bounds (xmin, ymin, xmax, ymax, zmin, zmax), then an
                    // Int32 count and a name, x, y, z record for each fitted point.
                    FileStream fsnameFin = new FileStream(aeroBlock, System.IO.FileMode.CreateNew);
                    BinaryWriter bwnameFin = new BinaryWriter(fsnameFin);

                    bwnameFin.Write(xmin);
                    bwnameFin.Write(ymin);
                    bwnameFin.Write(xmax);
                    bwnameFin.Write(ymax);
                    bwnameFin.Write(zmin);
                    bwnameFin.Write(zmax);

                    // write all Strips
                    bwnameFin.Write(nFotoAll);
                    for (i = 1; i <= nFotoAll; i++)
                    {
                        bwnameFin.Write(nameFin[i]);
                        bwnameFin.Write(xFin[i]);
                        bwnameFin.Write(yFin[i]);
                        bwnameFin.Write(zFin[i]);
                    }

                    fsnameFin.Close(); 
                    bwnameFin.Close(); 
                }
			}
		}
	}
}
