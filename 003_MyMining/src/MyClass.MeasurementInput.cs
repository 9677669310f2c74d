/*
 * Reads a survey text file chosen by the user and splits its lines into tokens with seps. The
 * lines before the first short line are known points, and each short line after that starts a
 * station block of observations. Known points fill the nameGeo, GeoX, GeoY and GeoZ arrays and are
 * written to fgeoGeo. Station observations go to fileSource with their angles passed through
 * GradToRad. A station that has no known coordinates and is observed by no other station is
 * dropped by rewriting fileSource through fileAdd. fileCheck then receives each station's
 * observation names and distances.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
	public partial class MyClass
	{
		/// <summary>
		/// Works through shared class fields (strMeas, indTwo, the station and point arrays, and
		/// the file paths), all filled from index 1. iCond ends as -99 on the failures it reports,
		/// and stays 0 otherwise.
		/// </summary>
		public void MeasurementInput (out int iCond)
		{
			Stream myStream;
			// ShareString fills this through its out parameter; tokens are read from index 1, with
			// their count returned in m.
			string[] str= new string[20];
			string strTemp = "", strTemp1;
			int l, i, j, m, k, k1, k2, k3;
			// variables for check formating
			int n1 = 50;
			double d1 = 0.0;

			// kMeasur, kTwo, kStation and k1 are counters; k1 first counts doubtful lines and is
			// reused for other counts later.
			iCond = 0;
			kMeasur = 0;
			kTwo = 0;
			k1 = 0;
			kStation = 0;
			sDiag = " ";

			// fileAdd is only produced later when stations are deleted, so an old copy is removed
			// before any input is read.
			if (File.Exists(fileAdd))
				File.Delete(fileAdd); 

			// read initial information from file
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Title = "Source Data";
			openFileDialog1.Filter = "All files (*.*)|*.*";
			strTemp1="";
			openFileDialog1.FileName = strTemp1;
			openFileDialog1.FilterIndex = 2 ;
			openFileDialog1.RestoreDirectory = true ;

			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				if((myStream = openFileDialog1.OpenFile()) != null)
				{
					Cursor.Current = Cursors.WaitCursor;
					strTemp1=openFileDialog1.FileName;
					StreamReader streamRead=new StreamReader(strTemp1);
					i = 0;
					m = 0;
					GeoCount = 0;
					k = 0;
					n1 = 50;
					d1 = 0.0;

					// First pass: keep every non-empty line in strMeas from index 1, and record in
					// indTwo the positions of lines with one or two tokens, which start station
					// blocks.
					while ((strTemp=streamRead.ReadLine()) != null)
					{
						i++;
						MiningGeometry.ShareString(strTemp,n1,seps,out m,out str);
						if (m != 0)
						{
							kMeasur = kMeasur + 1;
							strMeas [kMeasur] = strTemp;
							if (m < 3)
							{
								kTwo = kTwo + 1;
								indTwo [kTwo] = kMeasur;
							}
						}
					}

					streamRead.Close();
					kTwo = kTwo + 1;
					indTwo [kTwo] = kMeasur + 1;
					
					// Lines before the first header are known points; in the example above
					// GeoCount is 3. If there is no header, the sentinel makes every line a known
					// point and no stations are written.
					GeoCount = indTwo [1] - 1;
					
					if (GeoCount < 2)
					{
						MessageBox.Show ("Basic Points < 2", "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						myStream.Close();
						iCond = -99;
						return;
					}

					// write geodesic information to file
					for (k = 1; k <= GeoCount; k++)
					{
						strTemp = strMeas [k];
						MiningGeometry.ShareString(strTemp,n1,seps,out m, out str);
						if (m != 0)
						{
							// Known point line: name, X, Y and an optional Z; Z stays 0 unless
							// exactly four tokens are present.
							nameGeo [k] = str [1];
							GeoX [k] = Convert.ToDouble (str [2]);
							GeoY [k] = Convert.ToDouble (str [3]);
							GeoZ [k] = 0;

							if (m == 4)
							{
								GeoZ [k] = Convert.ToDouble (str [4]);
							}
						}
					}
				}
				myStream.Close();

				if (File.Exists (fileSource))
					File.Delete (fileSource);		
				// CreateNew throws if the file already exists, which is why the delete comes
				// first; the same pairing is used for every output file below.
				FileStream fstreamWrt = new FileStream (fileSource, FileMode.CreateNew);
				BinaryWriter bwriter = new BinaryWriter (fstreamWrt);
				try
				{

				// write measurements to file
				for (k = 2; k<=kTwo; k++)
				{
					// j is the header line of this block and k2 is its last observation line.
					j = indTwo [k - 1];
					k2 = indTwo [k] - 1;
					strTemp = strMeas [j];
					MiningGeometry.ShareString(strTemp,n1,seps,out m, out str);
					if (m != 0)
					{
						statName = str [1];
						statHeig = 0;
						// A two-token header carries the station height; a one-token header leaves
						// it at 0.
						if (m == 2)
						{
							statHeig = Convert.ToDouble (str [2]);
						}
						kStation = kStation + 1;
						nameStat [kStation] = statName;
						hStat [kStation] = statHeig;
						xStat [kStation] = 0;
						yStat [kStation] = 0;
						zStat [kStation] = 0;

						// Station coordinates come from the known point of the same name. If
						// several match, the last one wins; with no match they stay 0, which the
						// later pass treats as unknown.
						for (l = 1; l <= GeoCount; l++)
						{
							if (nameGeo [l] == statName)
							{
								xStat [kStation] = GeoX [l];
								yStat [kStation] = GeoY [l];
								zStat [kStation] = GeoZ [l];
							}
						}

						j = j + 1;
						i = 0;
                    	for (k3 = j; k3 <= k2; k3++)
						{
							strTemp = strMeas [k3];
							MiningGeometry.ShareString(strTemp,n1,seps,out m, out str);
							// Lines with fewer than five tokens are not taken as observations and
							// are listed in sDiag as doubtful.
							if (m < 5)
							{
								k1 = k1 + 1;
								sDiag = sDiag + "\nStation " + statName + ": " + strTemp;
							}
							else
							{
								// Observation layout: name, circle code, distance, horizontal
								// angle, vertical angle, optional target height. With five tokens,
								// the second token is replaced by "N" and the target height is the
								// station height. With six tokens, a target height of 0 also falls
								// back to the station height.
								i = i + 1;
								namePnt [i] = str [1];
								circPnt [i] = str [2];
								if (m == 5)
								{
									circPnt [i] = "N";
								}
								distPnt [i] = Convert.ToDouble (str [3]);
								PointHorizontal [i] = Convert.ToDouble (str [4]);
								PointVertical [i] = Convert.ToDouble (str [5]);
								vizPnt [i] = 0;

								if (m == 5)
								{
									vizPnt [i] = statHeig;
								}
								if (m == 6)
								{
									vizPnt [i] = Convert.ToDouble (str [6]);
									if (vizPnt [i] == 0)
									{
										vizPnt [i] = statHeig;
									}
								}
							}
						}

		 				if (i > 0)
						{
							// Odd-numbered observations must share the circle code of the first;
							// the first one that differs is reported with a question mark. A code
							// other than L, R or N leaves sTemp at its previous value.
							if (circPnt [1] == "L")
								sTemp = "L";
							if (circPnt [1] == "R")
								sTemp = "R";
							if (circPnt [1] == "N")
								sTemp = "N";

							m = 0;
							for (l = 1; l <= i; l = l + 2)
							{
								if (circPnt [l] != sTemp)
								{
									m = l;
									break;
								}
							}

							if (m > 0)
							{
								k1 = k1 + 1;
								sDiag = sDiag + "\nStation " + statName + ": " + namePnt [m] + "  " + circPnt [m] + " ?";
							}

							// The same check for even-numbered observations against the second
							// one.
							if (circPnt [2] == "L")
								sTemp = "L";
							if (circPnt [2] == "R")
								sTemp = "R";
							if (circPnt [2] == "N")
								sTemp = "N";

							m = 0;
							for (l = 2; l <= i; l = l + 2)
							{
								if (circPnt [l] != sTemp)
								{
									m = l;
									break;
								}
							}

							if (m > 0)
							{
								k1 = k1 + 1;
								sDiag = sDiag + "\nStation " + statName + ": " + namePnt [m] + " " + circPnt [m];
							}

							// fileSource record layout: name, height, observation count, then for
							// each observation its name, code, distance, both angles and target
							// height. Every reader below must consume the fields in this order to
							// stay aligned.
							bwriter.Write (statName);
							bwriter.Write (statHeig);
							bwriter.Write (i);
							for (m = 1; m <= i; m++)
							{
								bwriter.Write (namePnt [m]);
								bwriter.Write (circPnt [m]);
								bwriter.Write (distPnt [m]);
								d1 = PointHorizontal [m];
								// GradToRad writes the converted angle back into the array, so the
								// arrays hold converted values from here on.
								GradToRad (d1, ref PointHorizontal [m]);
								bwriter.Write (PointHorizontal [m]);
								d1 = PointVertical [m];
								GradToRad (d1, ref PointVertical [m]);
								bwriter.Write (PointVertical [m]);
								bwriter.Write (vizPnt [m]);
							}
						}
						else
						{
							// A station with no observation lines is not written and its slot is
							// reused, so kStation equals the number of records in fileSource.
							kStation = kStation - 1;
						}
					}
				}
				}
				finally
				{
				bwriter.Close();
				fstreamWrt.Close();
				}

				// Doubtful lines are only reported; the records already written are kept.
				if (k1 > 0)
				{
					sDiag = sDiag + "\n                                  ";
					sDiag = sDiag + "\nREPAIR DATA !";
					MessageBox.Show (sDiag, "Lines with doubtful data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}

				// delete junk files
				if (File.Exists (fileLine))
					File.Delete (fileLine);
				if (File.Exists (fileDifer))
					File.Delete (fileDifer);
				if (File.Exists (fileNode))
					File.Delete (fileNode);
				if (File.Exists (fileForm))
					File.Delete (fileForm);           
				if (File.Exists (flineTopo))
					File.Delete (flineTopo);
				if (File.Exists (ferrorNode))
					File.Delete (ferrorNode);
				if (File.Exists (fgeoPoly))
					File.Delete (fgeoPoly);
				if (File.Exists (filePoints))
					File.Delete (filePoints);
				if (File.Exists (flineLine))
					File.Delete (flineLine);
				if (File.Exists (faddFile))
					File.Delete (faddFile);
				if (File.Exists (flineFile))
					File.Delete (flineFile);
				if (File.Exists (fDoubtful))
					File.Delete (fDoubtful);
				if (File.Exists (fpointFile))
					File.Delete (fpointFile);
				if (File.Exists (fileCheck))
					File.Delete (fileCheck);
				if (File.Exists (fgeoGeo))
					File.Delete (fgeoGeo);
				if (File.Exists (fileInscr))
					File.Delete (fileInscr);
				if (File.Exists (ftahPoint))
					File.Delete (ftahPoint);
				if (File.Exists (fGeoInscr))
					File.Delete (fGeoInscr);
				if (File.Exists (fGeoAll))
					File.Delete (fGeoAll);

				// fgeoGeo holds the point count, followed by each known point with code 2.
				FileStream fstrGeoWrt = new FileStream (fgeoGeo, FileMode.CreateNew);
				BinaryWriter bwriteGeo = new BinaryWriter (fstrGeoWrt);
				bwriteGeo.Write (GeoCount);

				for (k1 = 1; k1 <= GeoCount; k1++)
				{
					nGeoCode [k1] = 2;
					bwriteGeo.Write (nameGeo [k1]);
					bwriteGeo.Write (GeoX [k1]);
					bwriteGeo.Write (GeoY [k1]);
					bwriteGeo.Write (GeoZ [k1]);
					bwriteGeo.Write (nGeoCode [k1]);
				}
				bwriteGeo.Close();
				fstrGeoWrt.Close();


				//======================================================
				j = 0;
				// k starts at -1, so it stays negative when every station has coordinates. It
				// becomes 0 on the first station without them, and grows for each record where a
				// known station sees a known point. j counts the stations listed for deletion.
				k = -1;
				int n2, n3;
				n2 = 0;
				n3 = 0;
				for (i = 1; i <= kStation; i++)
				{
					// A zero X or Y marks a station whose coordinates were not found among the
					// known points.
					if ((xStat [i] == 0) || (yStat [i] == 0))
					{
						// If fileSource is missing, the method returns with iCond still 0.
						if (File.Exists (fileSource))
						{
							FileStream fstramRed = new FileStream (fileSource, FileMode.Open, FileAccess.Read);
							BinaryReader bread = new BinaryReader (fstramRed);
							if (k < 0)
								k = 0;

							k1 = 0;
							// Each pass rereads fileSource from the start. All observation fields
							// are read even when unused, so the reader stays positioned at the
							// next record.
							for (l = 1; l <= kStation; l++)
							{
								n2 = 0;
								n3 = 0;
								statName = bread.ReadString();
								statHeig = bread.ReadDouble();
								for (m = 1; m <= GeoCount; m++)
								{
									if (nameGeo [m] == statName)
									{
										n2 = n2 + 1;
										break;
									}
								}
								k3 = bread.ReadInt32();
								for (int p = 1; p <= k3; p++)
								{
									namePnt [p] = bread.ReadString();
									circPnt [p] = bread.ReadString();
									distPnt [p] = bread.ReadDouble();
									PointHorizontal [p] = bread.ReadDouble();
									PointVertical [p] = bread.ReadDouble();
									vizPnt [p] = bread.ReadDouble();
									for (m = 1; m <= GeoCount; m++)
									{
										if (nameGeo [m] == namePnt [p])
										{
											n3 = n3 + 1;
											break;
										}
									}
								}
								// n2 is set when the record's station is a known point, and n3
								// counts its observations of known points.
								if ((n2 > 0) && (n3 > 0))
								{
									k = k + 1;
								}

								// The scan stops at the first other station that observes this
								// one. This break also stops later records from being counted into
								// k.
								if (nameStat [i] != statName)
								{
									m = 0;
									for (int y =1;y<=k3;y++)
									{
										if (namePnt [y] == nameStat [i])
										{
											m = m + 1;
											break;
										}
									}
									if (m > 0)
									{
										k1 = k1 + 1;
										break;
									}
								}
							}
							bread.Close();
							fstramRed.Close();
							// No scanned station observes this one, so it is added to statDel and
							// the user is told it is dropped.
							if (k1 == 0)
							{
								j = j + 1;
								statDel [j] = nameStat [i];
								str [1] = "Station " + nameStat [i] + " Deleted from Data-Impossible to define coordinates";
								MessageBox.Show (str [1], "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
						}
						else
							return;
					}
				}

				// k is 0 only when some station lacked coordinates and no scanned record joined a
				// known station to a known point.
				if (k == 0)
				{
					MessageBox.Show ("At least two points with known coordinates" + " which are the ends of one line, have to be present at the initial information", "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					iCond = -99;
					return;
				}

				// Deleted stations are removed by copying the kept records to fileAdd and then
				// copying fileAdd back over fileSource; kStation becomes the kept count.
				if (j > 0)
				{
					kLine = 0;

					if (File.Exists (fileSource))
					{
						FileStream fstRRed = new FileStream (fileSource, FileMode.Open, FileAccess.Read);
						BinaryReader breadR = new BinaryReader (fstRRed);

						if (File.Exists (fileAdd))
							File.Delete (fileAdd);
						FileStream fstaWrt = new FileStream (fileAdd, FileMode.CreateNew);
						BinaryWriter bwriteA = new BinaryWriter (fstaWrt);

						for (l = 1; l <= kStation; l++)
						{
							statName = breadR.ReadString();
							statHeig = breadR.ReadDouble();
							k3 = breadR.ReadInt32();
							for (k = 1; k <= k3; k++)
							{
								namePnt [k] = breadR.ReadString();
								circPnt [k] = breadR.ReadString();
								distPnt [k] = breadR.ReadDouble();
								PointHorizontal [k] = breadR.ReadDouble();
								PointVertical [k] = breadR.ReadDouble();
								vizPnt [k] = breadR.ReadDouble();
							}
							k1 = 0;
							for (m = 1; m <= j; m++)
							{
								// Membership in statDel is tested by station name.
								if (statDel [m] == statName)
								{
									k1 = k1 + 1;
									break;
								}
							}

							if(k1 <= 0)
							{
								kLine = kLine + 1;
								bwriteA.Write (statName);
								bwriteA.Write (statHeig);
								bwriteA.Write (k3);
								for (m = 1; m <= k3; m++)
								{
									bwriteA.Write (namePnt [m]);
									bwriteA.Write (circPnt [m]);
									bwriteA.Write (distPnt [m]);
									bwriteA.Write (PointHorizontal [m]);
									bwriteA.Write (PointVertical [m]);
									bwriteA.Write (vizPnt [m]);
								}
							}
						}
						bwriteA.Close();
						fstaWrt.Close();
						breadR.Close();
						fstRRed.Close();
						kStation = kLine;

						if (File.Exists (fileAdd))
						{
							FileStream fstA = new FileStream (fileAdd, FileMode.Open, FileAccess.Read);
							BinaryReader breadA = new BinaryReader (fstA);

							if (File.Exists (fileSource))
								File.Delete (fileSource);
							FileStream fstrWrt = new FileStream (fileSource, FileMode.CreateNew);
							BinaryWriter bwriteS = new BinaryWriter (fstrWrt);

							for (l = 1; l <= kStation; l++)
							{
								statName = breadA.ReadString();
								statHeig = breadA.ReadDouble();
								k3 = breadA.ReadInt32();
								for (k = 1; k <= k3; k++)
								{
									namePnt [k] = breadA.ReadString();
									circPnt [k] = breadA.ReadString();
									distPnt [k] = breadA.ReadDouble();
									PointHorizontal [k] = breadA.ReadDouble();
									PointVertical [k] = breadA.ReadDouble();
									vizPnt [k] = breadA.ReadDouble();
								}
								bwriteS.Write (statName);
								bwriteS.Write (statHeig);
								bwriteS.Write (k3);
								for (k = 1; k <= k3; k++)
								{
									bwriteS.Write (namePnt [k]);
									bwriteS.Write (circPnt [k]);
									bwriteS.Write (distPnt [k]);
									bwriteS.Write (PointHorizontal [k]);
									bwriteS.Write (PointVertical [k]);
									bwriteS.Write (vizPnt [k]);
								}
							}
							bwriteS.Close();
							fstrWrt.Close();
							breadA.Close();
							fstA.Close();
						}
						else
							return;
					}
				}

				// fileCheck gets the station count, then for each station its name, its
				// observation count, and each observation's name and distance.
				if (File.Exists (fileSource))
				{
					FileStream fstramRead = new FileStream (fileSource, FileMode.Open, FileAccess.Read);
					BinaryReader breadr = new BinaryReader (fstramRead);

					if (File.Exists(fileCheck))
						File.Delete(fileCheck);
					FileStream fstrWrt = new FileStream (fileCheck, FileMode.CreateNew);
					BinaryWriter bwriteC = new BinaryWriter (fstrWrt);

					bwriteC.Write (kStation);
					for (l = 1; l <= kStation; l++)
					{
						statName = breadr.ReadString();
						statHeig = breadr.ReadDouble();
						k3 = breadr.ReadInt32();
						for (k = 1; k <= k3; k++)
						{
							namePnt [k] = breadr.ReadString();
							circPnt [k] = breadr.ReadString();
							distPnt [k] = breadr.ReadDouble();
							PointHorizontal [k] = breadr.ReadDouble();
							PointVertical [k] = breadr.ReadDouble();
							vizPnt [k] = breadr.ReadDouble();
						}

						bwriteC.Write (statName);
						bwriteC.Write (k3);
						for (m = 1; m <= k3; m++)
						{
							bwriteC.Write (namePnt [m]);
							bwriteC.Write (distPnt [m]);
						}
					}
					breadr.Close();
					fstramRead.Close();
					bwriteC.Close();
					fstrWrt.Close();
				}
			}
			else
			{
				// The dialog was cancelled, so nothing is read and no working files are written,
				// though fileAdd may already have been deleted.
				iCond = -99;
				return;
			}
		}
	}
}
