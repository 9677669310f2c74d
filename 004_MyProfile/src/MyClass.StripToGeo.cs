/*
 * Reads ground control points and per-strip photo points from binary files, checks that there is
 * enough control, and fits each strip and then the whole block to the targets through repeated
 * absolute orientation. StripToGeo works in a fixed order: validate the control, fit strip by
 * strip and write each result back into the shared flat point arrays, then fit the gathered block.
 * During each fit the worst point is dropped when its residual exceeds three times the mean. After
 * the block fit it derives mean residual tolerances and writes the rejected points, the residuals,
 * a copy of the strip differences and the block coordinates. All point arrays are 1-based fields
 * of the partial class.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
		/// <summary>
		/// iCond is set to -1 only when an input check fails and a message has been shown. Every
		/// other return, including the early ones when an orientation step yields no points, leaves
		/// it at 0. nParam 0 or 600 is one of the conditions for outlier rejection.
		/// </summary>
		public void StripToGeo(out int iCond, int nParam)
        {
			int kFile, kFind;
			int i, j, k, l, m = 0, n, p, q, s, y, z;
			int iu, iv, iw, iw1, iv1, yq;
			int kMax;
			double dx, dy, dz;
			double sb, sbMax, td, tx;
			double aa, am, ao, bf;
			string name, nameBase = "", zn = "";
			string st1 = "", st2 = "";
			FileStream sFile = null;
			BinaryReader rFile = null;
			BinaryWriter bFile = null;
			FileStream pxFile = null;
			BinaryReader rxFile = null;
			FileStream pyFile = null;
			BinaryWriter byFile = null;
            iCond = 0;
            int iy = 0;
            int iu1 = 0;
			//===========================
			//  Assign Working Cursor
			//===========================
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			//==========================
			//  Input Control Points
			//==========================
			kFile = 0;
			// Without the control file nothing can be fitted, so the method stops before any other
			// file is opened.
			if (!System.IO.File.Exists(fileGeo))
			{
                System.Windows.Forms.MessageBox.Show("Input Control Points",
                    "Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
                iCond = -1;
                return;
			}
			//===========================
			//  Input Horizontal Control
			//===========================
			kChange = 0;
			nameBase = "";
			y = 0;
			z = 0;
			sFile = new System.IO.FileStream(fileGeo, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			rFile = new System.IO.BinaryReader(sFile);
			try
			{
				// The file holds a count, then a name and X, Y, Z doubles for each point, stored
				// from index 1. A read error shows a message and ends the method with iCond -1.
				kFile = rFile.ReadInt32();
				for (i = 1; i <= kFile; i++)
				{
					geoName[i] = rFile.ReadString();
					GeoX[i] = rFile.ReadDouble();
					GeoY[i] = rFile.ReadDouble();
					GeoZ[i] = rFile.ReadDouble();
					// A coordinate of exactly zero counts as not given. y counts points with
					// planimetric control and z counts points with height, so a full XYZ point
					// counts in both.
					if (GeoX[i] != 0 || GeoY[i] != 0) y++;
					if (GeoZ[i] != 0) z++;
				}
			}
			catch (System.Exception)
			{
				System.Console.WriteLine("The Read operation failed as expected.");
				System.Windows.Forms.MessageBox.Show("Input Control Points",
					"Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Warning);
				iCond = -1;
				return;
			}
			finally
			{
				sFile.Close();
				rFile.Close();
			}
			// The file as a whole must hold at least three horizontal and four vertical controls.
			// The horizontal check runs first, so only one message is ever shown.
			if (y < (3))
			{
                System.Windows.Forms.MessageBox.Show("Horizontal Control Points < 3",
                    "Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
                iCond = -1;
                return;
			}
			else if (z < (4))
			{
                System.Windows.Forms.MessageBox.Show("Vertical Control Points < 4",
                    "Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
                iCond = -1;
                return;
			}
			// Reads per-strip model counts and camera numbers. iy is reused and is overwritten by
			// the photo-strip count below when that file exists.
			if (System.IO.File.Exists(aeroStrip))
			{
				sFile = new System.IO.FileStream(aeroStrip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				rFile = new System.IO.BinaryReader(sFile);
				try
				{
					iy = rFile.ReadInt32();
					for (i = 1; i <= iy; i++)
					{
						kModelStrip[i] = rFile.ReadInt32();
						numCamera[i] = rFile.ReadInt64();
					}
				}
				catch (System.Exception)
				{
					System.Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					rFile.Close();
					sFile.Close();
				}
			}
			//===========================
			//  Initialize
			//===========================
			ToleranceDx[2] = 0;
			ToleranceDy[2] = 0;
			ToleranceDz[2] = 0;
			// kFind is the running index into the flat arrays pntName, xAdd, yAdd and pBlock,
			// which hold the points of all strips one after another.
			kFind = 0;
			if (System.IO.File.Exists(fotoStrip))
			{
				//===========================================
				//  Input Strip Horizontal Control Points
				//===========================================
				sFile = new System.IO.FileStream(fotoStrip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				rFile = new System.IO.BinaryReader(sFile);
				try
				{
					iy = rFile.ReadInt32();
					for (i = 1; i <= iy; i++)
					{
						// Each strip record is an unused leading int, two photo numbers and the
						// point count, followed by that many name/X/Y/Z records.
						rFile.ReadInt32();
						l = rFile.ReadInt32();
						m = rFile.ReadInt32();
						iw = rFile.ReadInt32();
						k1Photo[i] = l;
						k2Photo[i] = m;
						ktPhoto[i] = iw;
						for (j = 1; j <= iw; j++)
						{
							name = rFile.ReadString();
							dx = rFile.ReadDouble();
							dy = rFile.ReadDouble();
							dz = rFile.ReadDouble();
							kFind++;
							pntName[kFind] = name;
							xAdd[kFind] = dx;
							yAdd[kFind] = dy;
							pBlock[kFind] = dz;
						}
					}
				}
				catch (System.Exception)
				{
					System.Console.WriteLine("The Read operation failed as expected.");
					System.Windows.Forms.MessageBox.Show("Input Strip Horizontal Control Points",
						"Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
					iCond = -1;
					return;
				}
				finally
				{
					sFile.Close();
					rFile.Close();
				}
				// kp1Foto and kp2Foto give each strip's first and last index in the flat arrays.
				// For counts of 5 and 7, strip 1 spans 1..5 and strip 2 spans 6..12.
				kp1Foto[1] = 1;
				kp2Foto[1] = ktPhoto[1];
				if (iy > 1)
				{
					for (i = 2; i <= iy; i++)
					{
						kp1Foto[i] = kp2Foto[i - 1] + 1;
						kp2Foto[i] = kp2Foto[i - 1] + ktPhoto[i];
					}
				}
				for (i = 1; i <= iy; i++)
				{
					// y and z now hold this strip's index range and are reused when the fitted
					// points are written back after orientation.
					y = kp1Foto[i];
					z = kp2Foto[i];
					iw = 0;
					for (j = y; j <= z; j++)
					{
						iw++;
						blockName[iw] = pntName[j];
						xBlock[iw] = xAdd[j];
						yBlock[iw] = yAdd[j];
						zBlock[iw] = pBlock[j];
					}
					iu = 0;
					iv = 0;
					kMax = 0;
					// Builds the target list from control points whose name occurs in this strip.
					// iu counts horizontal targets and iv counts vertical ones. Only the three
					// zero patterns tested here are taken, so a point with just one of X or Y set
					// is skipped.
					for (j = 1; j <= kFile; j++)
					{
						for (l = 1; l <= iw; l++)
						{
							if (geoName[j] == blockName[l])
							{
								if (GeoX[j] != 0 && GeoY[j] != 0 && GeoZ[j] != 0)
								{
									iu++;
									iv++;
									kMax++;
									tarName[kMax] = geoName[j];
									TargetX[kMax] = GeoX[j];
									TargetY[kMax] = GeoY[j];
									TargetZ[kMax] = GeoZ[j];
									break;
								}
								else if (GeoX[j] != 0 && GeoY[j] != 0 && GeoZ[j] == 0)
								{
									iu++;
									kMax++;
									tarName[kMax] = geoName[j];
									TargetX[kMax] = GeoX[j];
									TargetY[kMax] = GeoY[j];
									TargetZ[kMax] = GeoZ[j];
									break;
								}
								else if (GeoX[j] == 0 && GeoY[j] == 0 && GeoZ[j] != 0)
								{
									iv++;
									kMax++;
									tarName[kMax] = geoName[j];
									TargetX[kMax] = GeoX[j];
									TargetY[kMax] = GeoY[j];
									TargetZ[kMax] = GeoZ[j];
									break;
								}
							}
						}
					}
					// A lone strip needs at least two horizontal and three vertical targets.
					if (iy == 1)
					{
						if (iu < 2)
						{
                            System.Windows.Forms.MessageBox.Show("Horizontal Control Points < 2",
                                "Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Warning);
                            iCond = -1;
                            return;
						}
						else if (iv < 3)
						{
                            System.Windows.Forms.MessageBox.Show("Vertical Control Points < 3",
                                "Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Warning);
                            iCond = -1;
                            return;
						}
					}
					if (iy > 1)
					{
						if (i == 1)
						{
							if (iu < 2)
							{
                                System.Windows.Forms.MessageBox.Show("In the First Strip Horizontal Control Points < 2",
                                    "Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Warning);
                                iCond = -1;
                                return;
							}
							else if (iv < 3)
							{
                                System.Windows.Forms.MessageBox.Show("In the First Strip Vertical Control Points < 3",
                                    "Aerotriangulation", System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Warning);
                                iCond = -1;
                                return;
							}
						}
						else
						{
							// A later strip that is short of control borrows points it shares with
							// the previous strip, taking that strip's values from the flat arrays,
							// which hold its fitted coordinates once its loop has converged. Names
							// already in the target list are skipped.
							if ((iu < 2) || (iv < 3))
							{
								n = kp1Foto[i - 1];
								p = kp2Foto[i - 1];
								for (j = n; j <= p; j++)
								{
									yq = 0;
									if (kMax > 0)
									{
										for (l = 1; l <= kMax; l++)
										{
											if (tarName[l] == pntName[j])
											{
												yq++;
												break;
											}
										}
									}
									if (yq <= 0)
									{
										for (l = 1; l <= iw; l++)
										{
											if (pntName[j] == blockName[l])
											{
												kMax++;
												tarName[kMax] = pntName[j];
												TargetX[kMax] = xAdd[j];
												TargetY[kMax] = yAdd[j];
												TargetZ[kMax] = pBlock[j];
												break;
											}
										}
									}
								}
							}
						}
					}
					//======================================
					//  Absolute Orientation - First Step
					//======================================
					for (k = 1; k <= 10; k++)
					{
						// Each of at most ten passes fits the strip to the targets. iw1 counts the
						// points rejected in the pass, and a pass with no rejection ends the loop.
						iw1 = 0;
						// AbsOrient returns iu1 transformed points in nameFin and the Final
						// arrays. A count of zero ends the whole method with iCond still 0.
						BorderPointMerger.AbsOrient(kMax, tarName, TargetX, TargetY, TargetZ, iw, blockName, xBlock, yBlock, zBlock, ref namePhoto, ref e1Photo, ref e2Photo, ref fotoName, ref xFoto, ref yFoto, ref zFoto, out iu1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin);
						if (iu1 == 0) return;
						//===========================
						//  Difference Coordinates
						//===========================
						BorderPointMerger.DifCoord(kMax, tarName, TargetX, TargetY, TargetZ, iu1, nameFin, FinalLineX, FinalLineY, zFin, out iv1, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
						if (iv1 == 0) return;
						sbMax = 0;
						sb = 0;
						// sb becomes the mean of sBase, and nameBase becomes the point with the
						// largest value; on a tie the first one is kept.
						for (j = 1; j <= iv1; j++)
						{
							sb += sBase[j];
							if (sBase[j] > sbMax)
							{
								nameBase = tmpName[j];
								sbMax = sBase[j];
							}
						}
						sb = sb / iv1;
						// Rejection needs more than ten targets and nParam 0 or 600. Take ten
						// values of 0.1 and one of 1.0: the mean is about 0.18 and the limit is
						// about 0.55, so the 1.0 point is dropped.
						if (kMax > 10)
						{
							if (nParam == 0 || nParam == 600)
							{
								bf = 3 * sb;
								if (sbMax > bf)
								{
									for (l = 1; l <= iw; l++)
									{
										if (blockName[l] == nameBase)
										{
											m = l;
											break;
										}
									}
									iw1++;
									nChange++;
									zn = System.Convert.ToString(nChange);
									// Prefixing the running counter renames the point, for example
									// to "3_P12", so it no longer matches its target in the next
									// pass. The original name and its residuals are kept in the
									// change arrays.
									st1 = zn + "_" + nameBase;
									blockName[m] = st1;
									kChange++;
									nameChange[kChange] = nameBase;
									for (l = 1; l <= iv1; l++)
									{
										if (tmpName[l] == nameBase)
										{
											m = l;
											break;
										}
									}
									xChange[kChange] = xBase[m];
									yChange[kChange] = yBase[m];
									zChange[kChange] = zBase[m];
								}
							}
						}
						// When nothing was rejected, the fitted points replace this strip's
						// entries in the flat arrays position by position from y. Later strips and
						// the block step then see the fitted coordinates.
						if (iw1 == 0)
						{
							iw1 = 0;
							for (j = y; j <= z; j++)
							{
								iw1++;
								pntName[j] = nameFin[iw1];
								xAdd[j] = FinalLineX[iw1];
								yAdd[j] = FinalLineY[iw1];
								pBlock[j] = zFin[iw1];
							}
							break;
						}
					}
				}
				// Gathers the points of every strip, in flat-array order, into one block list.
				iw = 0;
				for (i = 1; i <= iy; i++)
				{
					y = kp1Foto[i];
					z = kp2Foto[i];
					for (j = y; j <= z; j++)
					{
						iw++;
						blockName[iw] = pntName[j];
						xBlock[iw] = xAdd[j];
						yBlock[iw] = yAdd[j];
						zBlock[iw] = pBlock[j];
					}
				}
				// Rebuilds the targets over the whole block. Unlike the strip step, no minimum
				// count is checked here.
				kMax = 0;
				for (j = 1; j <= kFile; j++)
				{
					for (l = 1; l <= iw; l++)
					{
						if (geoName[j] == blockName[l])
						{
							if (GeoX[j] != 0 && GeoY[j] != 0 && GeoZ[j] != 0)
							{
								kMax++;
								tarName[kMax] = geoName[j];
								TargetX[kMax] = GeoX[j];
								TargetY[kMax] = GeoY[j];
								TargetZ[kMax] = GeoZ[j];
								break;
							}
							else if (GeoX[j] != 0 && GeoY[j] != 0 && GeoZ[j] == 0)
							{
								kMax++;
								tarName[kMax] = geoName[j];
								TargetX[kMax] = GeoX[j];
								TargetY[kMax] = GeoY[j];
								TargetZ[kMax] = GeoZ[j];
								break;
							}
							else if (GeoX[j] == 0 && GeoY[j] == 0 && GeoZ[j] != 0)
							{
								kMax++;
								tarName[kMax] = geoName[j];
								TargetX[kMax] = GeoX[j];
								TargetY[kMax] = GeoY[j];
								TargetZ[kMax] = GeoZ[j];
								break;
							}
						}
					}
				}
				//======================================
				//  Absolute Orientation - Second Step
				//======================================
				s = 0;
				// s becomes 1 once the block has converged and MiddleCoord has run. The next pass
				// then refits those points once and leaves.
				for (q = 1; q <= 10; q++)
				{
					iw1 = 0;
					BorderPointMerger.AbsOrient(kMax, tarName, TargetX, TargetY, TargetZ, iw, blockName, xBlock, yBlock, zBlock, ref namePhoto, ref e1Photo, ref e2Photo, ref fotoName, ref xFoto, ref yFoto, ref zFoto, out iu1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin);
					if (iu1 == 0) return;
					BorderPointMerger.DifCoord(kMax, tarName, TargetX, TargetY, TargetZ, iu1, nameFin, FinalLineX, FinalLineY, zFin, out iv1, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
					if (iv1 == 0) return;
					//===========================
					//  Difference Coordinates
					//===========================
					if (s > 0) break;
					sbMax = 0;
					sb = 0;
					for (j = 1; j <= iv1; j++)
					{
						sb += sBase[j];
						if (sBase[j] > sbMax)
						{
							nameBase = tmpName[j];
							sbMax = sBase[j];
						}
					}
					sb = sb / iv1;
					if (kMax > 10)
					{
						if (nParam == 0 || nParam == 600)
						{
							bf = 3 * sb;
							m = 0;
							if (sbMax > bf)
							{
								for (l = 1; l <= iw; l++)
								{
									if (blockName[l] == nameBase)
									{
										m = l;
										break;
									}
								}
								iw1++;
								nChange++;
								zn = System.Convert.ToString(nChange);
								st2 = zn + "_" + nameBase;
								blockName[m] = st2;
								kChange++;
								nameChange[kChange] = nameBase;
								for (l = 1; l <= iv1; l++)
								{
									if (tmpName[l] == nameBase)
									{
										m = l;
										break;
									}
								}
								xChange[kChange] = xBase[m];
								yChange[kChange] = yBase[m];
								zChange[kChange] = zBase[m];
							}
						}
					}
					// Points whose name contains no '-' are passed to DifModels, and with several
					// strips DifStrips also runs. MiddleCoord then returns iw points in the block
					// arrays, and that count becomes iu1 for the refit.
					if (iw1 == 0)
					{
						m = 0;
						for (j = 1; j <= iu1; j++)
						{
							if (nameFin[j].IndexOf('-') <= -1)
							{
								m++;
								namePhoto[m] = nameFin[j];
								e1Photo[m] = FinalLineX[j];
								e2Photo[m] = FinalLineY[j];
								e3Photo[m] = zFin[j];
							}
						}
						DifModels(m, namePhoto, e1Photo, e2Photo, e3Photo, out k);
						if (iy > 1)
						{
							DifStrips(2, iu1, nameFin, FinalLineX, FinalLineY, zFin, out k);
						}
						//===========================
						//  Middle Coordinates
						//===========================
						BorderPointMerger.MiddleCoord(iu1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, out iw, ref blockName, ref xBlock, ref yBlock, ref zBlock, ref DifIndices);
						if (iw == 0) return;
						iu1 = iw;
						s = 1;
					}
				}
				//=================================
				//  Adding points into polynom
				//=================================
				BorderPointMerger.Polynom(1, kMax, tarName, TargetX, TargetY, TargetZ, iu1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
				BorderPointMerger.Polynom(3, kMax, tarName, TargetX, TargetY, TargetZ, iu1, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo, ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
				BorderPointMerger.DifCoord(kMax, tarName, TargetX, TargetY, TargetZ, iu1, nameFin, FinalLineX, FinalLineY, zFin, out iv1, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
				if (iv1 == 0) return;
				ao = 0;
				am = 0;
				aa = 0;
				// Each tolerance is the mean absolute residual on its axis; for example, dx
				// residuals of 0.2 and -0.4 give 0.3.
				for (i = 1; i <= iv1; i++)
				{
					ao += System.Math.Abs(xBase[i]);
					am += System.Math.Abs(yBase[i]);
					aa += System.Math.Abs(zBase[i]);
				}
				// When every residual is zero, 1e-3 is used instead so the tolerances never come
				// out as zero.
				if (ao == 0 && am == 0 && aa == 0) { ao = 1e-3; am = 1e-3; aa = 1e-3; }
				ToleranceDx[2] = ao / iv1;
				ToleranceDy[2] = am / iv1;
				ToleranceDz[2] = aa / iv1;
				// sumTol[2] and tx are the same length of the slot-2 tolerance vector. td is the
				// length of slot 1, the value the new result is compared against.
				sumTol[2] = System.Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);
				td = System.Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);
				tx = System.Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);
				if (kChange > 0)
				{
					// Removes repeated rejected names, keeping the first occurrence and its
					// residuals, then compacts the list, so A, B, A becomes A, B.
					if (kChange > 1)
					{
						for (i = 1; i < kChange; i++)
						{
						  if (nameChange[i] != "")
						  {
							  for (j = i + 1; j <= kChange; j++)
							  {
								  if (nameChange[j] != "" && nameChange[i] == nameChange[j])
								  {
									  nameChange[j] = "";
								  }
							  }
						  }
						}
						iw = 0;
						for (i = 1; i <= kChange; i++)
						{
							if (nameChange[i] != "")
							{
								iw++;
								nameChange[iw] = nameChange[i];
								xChange[iw] = xChange[i];
								yChange[iw] = yChange[i];
								zChange[iw] = zChange[i];
							}
						}
						kChange = iw;
					}
					// fileDoubt is rewritten only when points were rejected. Its layout is the
					// count, then a name and X, Y, Z residuals for each point.
					sFile = new System.IO.FileStream(fileDoubt, System.IO.FileMode.Create, System.IO.FileAccess.Write);
					bFile = new System.IO.BinaryWriter(sFile);
					bFile.Write(kChange);
					for (i = 1; i <= kChange; i++)
					{
						bFile.Write(nameChange[i]);
						bFile.Write(xChange[i]);
						bFile.Write(yChange[i]);
						bFile.Write(zChange[i]);
					}
					sFile.Close();
					bFile.Close();
				}
				// The files below are written only for a single strip, or when the new tolerance
				// is smaller than the one in slot 1.
				if (iy == 1 || tx < td)
				{
					//=============================================
					//   Difference Coordinates for Calculation Tol
					//=============================================
					sFile = new System.IO.FileStream(difTarget, System.IO.FileMode.Create, System.IO.FileAccess.Write);
					bFile = new System.IO.BinaryWriter(sFile);
					bFile.Write(iv1);
					for (i = 1; i <= iv1; i++)
					{
						bFile.Write(tmpName[i]);
						bFile.Write(xBase[i]);
						bFile.Write(yBase[i]);
						bFile.Write(zBase[i]);
					}
					sFile.Close();
					bFile.Close();
					//===========================================
					//   Difference Coordinates for Other Strips
					//===========================================
					if ((iy > 1 && System.IO.File.Exists(difStrip2) == true))
					{
						pxFile = new System.IO.FileStream(difStrip2, System.IO.FileMode.Open, System.IO.FileAccess.Read);
						rxFile = new System.IO.BinaryReader(pxFile);
						pyFile = new System.IO.FileStream(difStrip, System.IO.FileMode.Create, System.IO.FileAccess.Write);
						byFile = new System.IO.BinaryWriter(pyFile);
						try
						{
							// BinaryReader.ReadString throws at the end of the stream rather than
							// returning null, so the copy ends in the catch. Each record is two
							// strings, a count and that many name/X/Y/Z entries, copied unchanged
							// from difStrip2 to difStrip.
							while ((zn = rxFile.ReadString()) != null)
							{
								st1 = rxFile.ReadString();
								iv1 = rxFile.ReadInt32();
								byFile.Write(zn);
								byFile.Write(st1);
								byFile.Write(iv1);
								if (iv1 > 0)
								{
									for (j = 1; j <= iv1; j++)
									{
										name = rxFile.ReadString();
										dx = rxFile.ReadDouble();
										dy = rxFile.ReadDouble();
										dz = rxFile.ReadDouble();
										byFile.Write(name);
										byFile.Write(dx);
										byFile.Write(dy);
										byFile.Write(dz);
									}
								}
							}
						}
						catch (System.Exception)
						{
							Console.WriteLine("The Read operation failed as expected.");
						}
						finally
						{
							pxFile.Close();
							rxFile.Close();
						}
						pyFile.Close();
						byFile.Close();
					}
					
					//===========================================
					//   XYZ Coordinates for Block Foto
					//===========================================
					xmin = 9.9999999e+6;
					ymin = 9.9999999e+6;
					xmax = -9.9999999e+6;
					ymax = -9.9999999e+6;
					zmin = 9.9999999e+6;
					zmax = -9.9999999e+6;
					for (i = 1; i <= iu1; i++)
					{
						if (FinalLineX[i] < xmin) xmin = FinalLineX[i];
						if (FinalLineX[i] > xmax) xmax = FinalLineX[i];
						if (FinalLineY[i] < ymin) ymin = FinalLineY[i];
						if (FinalLineY[i] > ymax) ymax = FinalLineY[i];
						if (zFin[i] < zmin) zmin = zFin[i];
						if (zFin[i] > zmax) zmax = zFin[i];
					}
					// aeroBlock holds min X, min Y, max X, max Y, min Z and max Z, then the count
					// and a name/X/Y/Z record for every final point.
					sFile = new System.IO.FileStream(aeroBlock, System.IO.FileMode.Create, System.IO.FileAccess.Write);
					bFile = new System.IO.BinaryWriter(sFile);
					bFile.Write(xmin);
					bFile.Write(ymin);
					bFile.Write(xmax);
					bFile.Write(ymax);
					bFile.Write(zmin);
					bFile.Write(zmax);
					bFile.Write(iu1);
					for (i = 1; i <= iu1; i++)
					{
						bFile.Write(nameFin[i]);
						bFile.Write(FinalLineX[i]);
						bFile.Write(FinalLineY[i]);
						bFile.Write(zFin[i]);
					}
					sFile.Close();
					bFile.Close();
				}
			}
        }

	}
}
