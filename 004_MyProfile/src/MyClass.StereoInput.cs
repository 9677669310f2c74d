/*
 * Turns a text file of stereo point measurements into binary model and strip files, and reads
 * several binary result files back into caller arrays. StereoInput parses the text line by line
 * into the shared pntName, xLeft, yLeft, xRight and yRight arrays. It writes each finished model
 * to the scratch file fileAdd, copies those models to curModel, writes the per-strip model counts
 * to curStrip and finally copies curModel to aeroSource. ParallaxToCoord must run only after
 * curStrip and curModel exist, because it takes its record counts from curStrip; it rewrites
 * curModel by way of fileAdd. The other methods read difMeasure, aeroBlock, frelOrient, difModel
 * or difStrip and return a count, with the caller's arrays filled from index 1.
 */
using System;
using System.Windows.Forms;
using System.IO;
namespace MyProfile
{
	public partial class MyClass
	{   
		//-----------------------
		// StereoInput
		//-----------------------
		public void StereoInput(out int iCond, int iKindMeasure, string curModel, string curStrip)
		{
			Stream myStream;
			string[] StrArray;
			string sLine="";
			// minArray starts high and is passed by ref to the array helpers; afterwards it is the
			// upper bound on points per model in the nPoints check below.
			minArray = 999999;
            iCond = 0;
            BorderPointMerger.stringArray(pntName, ref minArray);
            BorderPointMerger.doubleArray(xLeft, ref minArray);
            BorderPointMerger.doubleArray(yLeft, ref minArray);
            BorderPointMerger.doubleArray(xRight, ref minArray);
            BorderPointMerger.doubleArray(yRight, ref minArray);
            // Called before fileAdd and the other path fields are used below.
            FilePath(); 
            // LineAll counts lines within the current block and is reset to 0 after each model or
            // strip end, so LineAll == 1 marks a header line. iNumber counts consecutive
            // terminator lines, iCount counts models in the current strip and nNiter counts
            // strips.
            int LineAll, nNiter, nNumber, iErr, iCount, nPoints, iNm, iNumInd, iPnt, iNumber, kFiz, nFid, iInter;
			long iCode;
			string curWrn, intWrn;
			double dX,dY,dX1,dY1;
            // Collects every problem found so that all of them are shown in one message after the
            // read.
            string mistakeLine = "Lines Number with error: ";
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Title="Stereoscopic Data";
			openFileDialog1.Filter="All files (*.*)|*.*";
			string inputDir = "";
			openFileDialog1.FileName=inputDir;
			openFileDialog1.FilterIndex = 2;
			openFileDialog1.RestoreDirectory=true;
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// fileAdd is recreated empty on every run; it holds the accepted models in order
				// until they are copied to curModel.
				if(File.Exists(fileAdd)) File.Delete(fileAdd);
				FileStream fileAdd1=new FileStream(fileAdd,FileMode.CreateNew);
				BinaryWriter fileAdd1w=new BinaryWriter(fileAdd1);
				if ((myStream = openFileDialog1.OpenFile()) != null)
				{
					Cursor.Current = Cursors.WaitCursor;
					inputDir = openFileDialog1.FileName;
					StreamReader srInput = new StreamReader(inputDir);
					nNumber=0; iErr=0; nNiter=0; iNumInd=0; LineAll=0; iCode=0; iNumber=0; nFid=0;
					intWrn=" "; dX=0; dX1=0; dY=0; dY1=0; nPoints=0; iCount=0; iNm=0; iPnt=0; iInter=0; kFiz=0;
                    char[] charsToTrim = {' ', ','};
                    while ((sLine = srInput.ReadLine()) != null)
					{
						LineAll++;
                        // Each line must split into exactly five fields, used as StrArray[1] to
                        // StrArray[5]: a name or code, then left x, y and right x, y. Any other
                        // field count is an error.
                        BorderPointMerger.ShareString(sLine, 50, charsToTrim, out iNumInd, out StrArray);
						if(iNumInd != 5)
						{
							iErr++;
							// Bad line numbers are appended as "3,7,"; after the eleventh error
							// the read stops with iCond set to -99.
							curWrn = System.Convert.ToString(LineAll);
							mistakeLine = mistakeLine+curWrn;
							mistakeLine = mistakeLine+",";
							if(iErr > 10) {iCond=-99; break;}
							continue;
						}
						// The first line of a block is a header whose first field is the model
						// code.
						if(LineAll == 1)
						{
							if(!long.TryParse(StrArray[1], out iCode))
							{
								iErr++;
								curWrn = System.Convert.ToString(LineAll);
								mistakeLine = mistakeLine+curWrn;
								mistakeLine = mistakeLine+",";
								if(iErr > 10) {iCond=-99; break;}
								continue;
							}
							// A header with code 0 or less that comes right after a model was
							// closed (iNumber 1) ends the strip: the strip's model count goes into
							// kModelStrip and the counters restart for the next strip.
							if(iNumber == 1 && iCode <= 0)
							{
								nNiter++;
								kModelStrip[nNiter]=iCount;
								LineAll=0;
								iCount=0;
								iNumber=0;
								kFiz=0; nPoints=0;
							}
							else
							{
								// Codes from 1 to 10000 are rejected. Any other code is split into
								// iNm = code / 10000 and iPnt = code % 10000, so 120034 gives iNm
								// 12 and iPnt 34. A code of 0 or less that does not follow a
								// closed model also lands in this split, giving iNm 0 and an iPnt
								// of 0 or less.
								if(iCode > 0 && iCode <= 10000)
								{
									iErr++;
									curWrn = System.Convert.ToString(LineAll);
									mistakeLine=mistakeLine+curWrn;
									mistakeLine=mistakeLine+",";
									if(iErr > 10) {iCond=-99; break;}
									continue;
								}
								else
								{
                                    // Clearing iNumber means a later header with code 0 ends a
                                    // strip only if a model has been closed just before it.
                                    iNumber = 0;
                                    iNm = (int)(iCode / 10000);
                                    iPnt = (int)(iCode - (10000 * iNm));
								}
							}
						}
						else
						{
							// Point lines: field 1 is the point name, and fields 2 to 5 are the
							// coordinates.
							nNumber=0;
							if(LineAll > 1)
							{
								sLine=StrArray[1];
								iNumInd=0;
								// nNumber decides between a point and a terminator. A name
								// containing '-' is parsed as an integer, so "-1" gives -1, a
								// terminator. An all-digit name is parsed as is, so "0" is a
								// terminator. A name with any other non-digit, such as "A12", is
								// forced to 9999 and is always a point.
								for(int i=0;i<sLine.Length;i++)
								{
									if(sLine.IndexOf('-') > -1) break;
									if(!Char.IsDigit(sLine[i])){iNumInd++; break;}
								}
								if(iNumInd == 0 && !int.TryParse(StrArray[1], out nNumber)) nNumber = 9999;
								if(iNumInd > 0) nNumber = 9999;
								if(!double.TryParse(StrArray[2], out dX) || !double.TryParse(StrArray[3], out dY) ||
									!double.TryParse(StrArray[4], out dX1) || !double.TryParse(StrArray[5], out dY1))
								{
									iErr++;
									curWrn = System.Convert.ToString(LineAll);
									mistakeLine = mistakeLine+curWrn;
									mistakeLine = mistakeLine+",";
									if(iErr > 10) {iCond=-99; break;}
									continue;
								}
							}
							if(nNumber > 0)
							{
								iNumber=0;
								// Points whose four coordinates are all zero are dropped and not
								// counted.
								if(dX != 0 || dY != 0 || dX1 !=0 || dY1 !=0)
								{
									nPoints++;
									// Stops reading when a model has more points than minArray
									// allows. This does not raise iErr, so the steps after the
									// loop still run with what was read.
									if(nPoints > minArray) {MessageBox.Show("Index array StereoInput"); break;}
									// pntName keeps the text of field 1, not the parsed nNumber.
									pntName[nPoints]=sLine;
									xLeft[nPoints]=dX;
									yLeft[nPoints]=dY;
									xRight[nPoints]=dX1;
									yRight[nPoints]=dY1;
								}
							}
							// A line with a name of 0 or less closes the model. iNumber rises with
							// each consecutive terminator, and only the first one writes the
							// model.
							if(nNumber <= 0)
							{
								iNumber++;
								// Counts leading fiducials among the first eight stored points. A
								// point counts if its name is all digits, equals 1..8, 1000..8000
								// or 10000..80000, and has a non-zero coordinate. Counting stops
								// at the first point that fails, so names 1, 2, 3, 4, 101 give
								// kFiz 4.
								for(int iFid=1; iFid<=8; iFid++)
								{
									intWrn=pntName[iFid];
									iNumInd=0;
									for(int i=0;i<intWrn.Length;i++)
									{
										if(intWrn.IndexOf('-') > -1) break;
										if(!Char.IsDigit(intWrn[i])){iNumInd++; break;}
									}
									if(iNumInd > 0) break;
									if(!int.TryParse(pntName[iFid], out nFid)) break;
									iNumInd=0;
									for(int i=1; i<=8; i++) 
									{
										if(nFid == i || nFid == i*1000 || nFid == i*10000)
										{
											if(xLeft[iFid] != 0 || yLeft[iFid] != 0 || xRight[iFid] != 0 || yRight[iFid] != 0)
											{
												kFiz++; iNumInd++;
												break;
											}
										}
									}
									if(iNumInd == 0) break;
								}
								// Only 0, 4 or 8 fiducials are accepted.
								if(kFiz != 0 && kFiz != 4 && kFiz != 8)
								{
									iErr++;
									mistakeLine += "Model "+System.Convert.ToString(iCode);
                                    mistakeLine += "-Possible mistake: Point, which follows after fiducials, has not relevant name.";
                                    mistakeLine += ",";
                                    if (iErr > 10) { iCond = -99; break; } else continue;
								}
								// At least six non-fiducial points are required; 8 fiducials with
								// 5 further points fails this check.
								if(nPoints - kFiz < 6)
								{
									iErr++;
									mistakeLine += "Model "+System.Convert.ToString(iCode);
                                    mistakeLine += "-Possible mistake: Point, which follows after fiducials, has not relevant name.";
                                    mistakeLine += ",";
                                    if (iErr > 10) { iCond = -99; break; } else continue;
								}
								// Model record layout in fileAdd: the code as Int64, then iNm,
								// iPnt, kFiz and nPoints as Int32, then for each point the name
								// string and four doubles. Every reader below depends on this
								// exact order.
								if(iNumber == 1)
								{
									iCount++;
									fileAdd1w.Write(iCode);
									fileAdd1w.Write(iNm);
									fileAdd1w.Write(iPnt);
									fileAdd1w.Write(kFiz);
									fileAdd1w.Write(nPoints);
									for(int iP=1; iP<=nPoints; iP++)
                                    {
										fileAdd1w.Write(pntName[iP]);
										fileAdd1w.Write(xLeft[iP]);
										fileAdd1w.Write(yLeft[iP]);
										fileAdd1w.Write(xRight[iP]);
										fileAdd1w.Write(yRight[iP]);
									}
									// Resetting LineAll to 0 makes the next line a header again.
									LineAll=0;
									kFiz=0; nPoints=0;
								}
							}
						}
					}
					myStream.Close();
					srInput.Close();
					fileAdd1w.Close();
					fileAdd1.Close();
					// Any recorded error abandons the run here with iCond -1, which also replaces
					// the -99 set at the error limit. curModel and curStrip are left as they were,
					// although fileAdd already holds the models read.
					if(iErr > 0)
					{
						MessageBox.Show(mistakeLine, "StereoScopic Input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						iCond=-1;
						return;
					}
					// The last strip needs no closing marker; its open model count is stored here.
					if(iCount > 0)
					{
						nNiter++;
						kModelStrip[nNiter] = iCount;
					}
					// Loading into fileAero deletes every result file built from earlier input.
					// Loading into stereoModel deletes only the model-level subset, so that no
					// result from older input remains next to the new models.
					if(curModel == fileAero)
					{
						if(File.Exists(frelOrient)) File.Delete(frelOrient);
						if(File.Exists(fotoAero)) File.Delete(fotoAero);
						if(File.Exists(aeroBlock)) File.Delete(aeroBlock);
						if(File.Exists(freeBlock)) File.Delete(freeBlock);
						if(File.Exists(monoPhoto)) File.Delete(monoPhoto);
						if(File.Exists(difMeasure)) File.Delete(difMeasure);
						if(File.Exists(difModel)) File.Delete(difModel);
						if(File.Exists(difStrip)) File.Delete(difStrip);
						if(File.Exists(difTarget)) File.Delete(difTarget);
						if(File.Exists(difControl)) File.Delete(difControl);
						if(File.Exists(curControl)) File.Delete(curControl);
						if(File.Exists(aerialPhoto)) File.Delete(aerialPhoto);
						if(File.Exists(aeroStrip)) File.Delete(aeroStrip);
						if(File.Exists(fotoStrip)) File.Delete(fotoStrip);
						if(File.Exists(fileGeo)) File.Delete(fileGeo);
						if(File.Exists(fallGeo)) File.Delete(fallGeo);
						if(File.Exists(difStrip1)) File.Delete(difStrip1);
						if(File.Exists(difStrip2)) File.Delete(difStrip2);
						if(File.Exists(fileDoubt)) File.Delete(fileDoubt);
						if(File.Exists(modRelative)) File.Delete(modRelative);
						if(File.Exists(fotoModel)) File.Delete(fotoModel);
						if(File.Exists(modelPhoto)) File.Delete(modelPhoto);
						if(File.Exists(fileModel)) File.Delete(fileModel);
						if(File.Exists(fGeoModel)) File.Delete(fGeoModel);
						if(File.Exists(aeroSource)) File.Delete(aeroSource);
					}
					if(curModel == stereoModel)
					{
						if(File.Exists(modRelative)) File.Delete(modRelative);
						if(File.Exists(fotoModel)) File.Delete(fotoModel);
						if(File.Exists(modelPhoto)) File.Delete(modelPhoto);
						if(File.Exists(fileModel)) File.Delete(fileModel);
						if(File.Exists(fGeoModel)) File.Delete(fGeoModel);
						if(File.Exists(aeroSource)) File.Delete(aeroSource);
					}
					if(File.Exists(fileAdd))
					{
						//-------------
						// Create load models data to files
						// from fileAdd
						//-------------
						FileStream read1 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
						// Copies fileAdd into curModel record by record. kModelStrip gives the
						// number of records in each strip, so these counts must match what was
						// written. The fourth Int32, read into iInter, is kFiz.
						BinaryReader read1r = new BinaryReader(read1);
						if(File.Exists(curModel)) File.Delete(curModel);
						FileStream write1=new FileStream(curModel,FileMode.CreateNew);
						BinaryWriter write1w=new BinaryWriter(write1);
						try
						{
							for(int i=1; i<=nNiter; i++)
							{
								iCount=kModelStrip[i];
								for(int j=1; j<=iCount; j++)
								{
									iCode=read1r.ReadInt64();
									iNm=read1r.ReadInt32();
									iPnt=read1r.ReadInt32();
									iInter=read1r.ReadInt32();
									nPoints=read1r.ReadInt32();
									for(int l=1; l<=nPoints; l++)
									{
                                        pntName[l] = read1r.ReadString();
                                        xLeft[l] = read1r.ReadDouble();
                                        yLeft[l] = read1r.ReadDouble();
                                        xRight[l] = read1r.ReadDouble();
                                        yRight[l] = read1r.ReadDouble();
									}	
									write1w.Write(iCode);
									write1w.Write(iNm);
									write1w.Write(iPnt);
									write1w.Write(iInter);
									write1w.Write(nPoints);
									for(int l=1; l<=nPoints; l++)
									{
										write1w.Write(pntName[l]);
										write1w.Write(xLeft[l]);
										write1w.Write(yLeft[l]);
										write1w.Write(xRight[l]);
										write1w.Write(yRight[l]);
									}
								}
							}
						}
						catch(Exception e)
						{
							// A read failure only stops the copy; the records already written stay
							// in curModel.
							System.Console.WriteLine("The Read operation failed as expected.");
						}
						finally
						{
							read1.Close();
							read1r.Close();
						}
						write1.Close();
						write1w.Close();
					}
					//--------------
					// Create File curStrip
					//--------------
					if(File.Exists(curStrip)) File.Delete(curStrip);
					FileStream write2=new FileStream(curStrip,FileMode.CreateNew);
					BinaryWriter write2w=new BinaryWriter(write2);
					// curStrip layout: the strip count, then for each strip its model count and
					// its numCamera value, which is always 0 here. ParallaxToCoord reads numCamera
					// back with ReadInt64.
					write2w.Write(nNiter);
					for(int i=1; i<=nNiter; i++)
					{
						numCamera[i]=0;
						write2w.Write(kModelStrip[i]);
						write2w.Write(numCamera[i]);
					}
					write2.Close();
					write2w.Close();
					// Measurement kinds above 1 pass every model through
					// BorderPointMerger.Fiducial and rewrite curModel before the copy below.
					if(iKindMeasure > 1) ParallaxToCoord(iKindMeasure, curModel, curStrip);
					if(File.Exists(curModel))
					{
						// aeroSource receives a record-for-record copy of the final curModel,
						// after any conversion.
						FileStream read2 = new FileStream(curModel, FileMode.Open, FileAccess.Read);
						BinaryReader read2r = new BinaryReader(read2);
						if(File.Exists(aeroSource)) File.Delete(aeroSource);
						FileStream write3=new FileStream(aeroSource,FileMode.CreateNew);
						BinaryWriter write3w=new BinaryWriter(write3);
						try
						{
							for(int i=1; i<=nNiter; i++)
							{
								iCount=kModelStrip[i];
								for(int j=1; j<=iCount; j++)
								{
									iCode=read2r.ReadInt64();
									iNm=read2r.ReadInt32();
									iPnt=read2r.ReadInt32();
									iInter=read2r.ReadInt32();
									nPoints=read2r.ReadInt32();
									for(int l=1; l<=nPoints; l++)
									{
                                        pntName[l] = read2r.ReadString();
                                        xLeft[l] = read2r.ReadDouble();
                                        yLeft[l] = read2r.ReadDouble();
                                        xRight[l] = read2r.ReadDouble();
                                        yRight[l] = read2r.ReadDouble();
									}	
									write3w.Write(iCode);
									write3w.Write(iNm);
									write3w.Write(iPnt);
									write3w.Write(iInter);
									write3w.Write(nPoints);
									for(int l=1; l<=nPoints; l++)
									{
										write3w.Write(pntName[l]);
										write3w.Write(xLeft[l]);
										write3w.Write(yLeft[l]);
										write3w.Write(xRight[l]);
										write3w.Write(yRight[l]);
									}
								}
							}
						}
						catch(Exception e)
						{
							System.Console.WriteLine("The Read operation failed as expected.");
						}
						finally
						{
							read2.Close();
							read2r.Close();
						}
						write3.Close();
						write3w.Close();
						return;
					}
				}
			}
			else iCond=-99;
		}
		
		//-----------------------
		// ParallaxToCoord
		//-----------------------
		public void ParallaxToCoord(int iParam, string curModel, string curStrip)
		{
			// Any call order is fine as long as curStrip and curModel were both written by
			// StereoInput, because the record counts come from curStrip.
			FilePath();
			int kPoint, iInter, nModel, nStrip1;
			int c1, kFiz;
			long iCode;
			int nNiter = 0;
			if(File.Exists(curStrip))
			{
				FileStream read = new FileStream(curStrip, FileMode.Open, FileAccess.Read);
				BinaryReader readr = new BinaryReader(read);
				try
				{
					// If curStrip is missing or unreadable, nNiter stays 0 and the loops below
					// read no records.
					nNiter=readr.ReadInt32();
					for(c1=1; c1<=nNiter; c1++)
					{
						kModelStrip[c1]=readr.ReadInt32();
						// numCamera is read as an Int64, matching the 8-byte value StereoInput
						// writes.
						numCamera[c1]=readr.ReadInt64();
					}
				}
                catch (Exception e)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					readr.Close();
					read.Close();
				}
			}
			// Pass one reads each model from curModel, converts it and writes it to fileAdd. A
			// file cannot be rewritten while it is being read, so fileAdd serves as scratch space.
			if(File.Exists(curModel))
			{
				FileStream read1 = new FileStream(curModel, FileMode.Open, FileAccess.Read);
				BinaryReader read1r = new BinaryReader(read1);
				if(File.Exists(fileAdd)) File.Delete(fileAdd);
				FileStream write1=new FileStream(fileAdd,FileMode.CreateNew);
				BinaryWriter write1w=new BinaryWriter(write1);
				try
				{
					for(int i=1; i<=nNiter; i++)
					{
						nStrip1=kModelStrip[i];
						for(int j=1; j<=nStrip1; j++)
						{
							// These names differ from StereoInput's, but the order is the same:
							// nModel holds iNm and iInter holds iPnt.
							iCode=read1r.ReadInt64();
							nModel=read1r.ReadInt32();
							iInter=read1r.ReadInt32();
							kFiz=read1r.ReadInt32();
							kPoint=read1r.ReadInt32();
							for(int l=1; l<=kPoint; l++)
							{
                                pntName[l] = read1r.ReadString();
                                xLeft[l] = read1r.ReadDouble();
                                yLeft[l] = read1r.ReadDouble();
                                xRight[l] = read1r.ReadDouble();
                                yRight[l] = read1r.ReadDouble();
							}
							// Fiducial receives the point and fiducial counts, along with the four
							// coordinate arrays by ref; the values left in those arrays are the
							// ones written.
							BorderPointMerger.Fiducial(iParam, kPoint, kFiz, ref xLeft, ref yLeft, ref xRight, ref yRight);
							write1w.Write(iCode);
							write1w.Write(nModel);
							write1w.Write(iInter);
							write1w.Write(kFiz);
							write1w.Write(kPoint);
							for(int l=1; l<=kPoint; l++)
							{
								write1w.Write(pntName[l]);
								write1w.Write(xLeft[l]);
								write1w.Write(yLeft[l]);
								write1w.Write(xRight[l]);
								write1w.Write(yRight[l]);
							}
						}
					}
				}
				catch(Exception e)
				{
					System.Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					read1.Close();
					read1r.Close();
				}
				write1.Close();
				write1w.Close();
			}
			// Pass two copies fileAdd back over curModel, so curModel ends with the converted
			// coordinates and fileAdd keeps a copy of them.
			if(File.Exists(fileAdd))
			{
				FileStream read2 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
				BinaryReader read2r = new BinaryReader(read2);
				if(File.Exists(curModel)) File.Delete(curModel);
				FileStream write2=new FileStream(curModel,FileMode.CreateNew);
				BinaryWriter write2w=new BinaryWriter(write2);
				try
				{
					for(int i=1; i<=nNiter; i++)
					{
						nStrip1=kModelStrip[i];
						for(int j=1; j<=nStrip1; j++)
						{
							iCode=read2r.ReadInt64();
							nModel=read2r.ReadInt32();
							iInter=read2r.ReadInt32();
							kFiz=read2r.ReadInt32();
							kPoint=read2r.ReadInt32();
							for(int l=1; l<=kPoint; l++)
							{
                                pntName[l] = read2r.ReadString();
                                xLeft[l] = read2r.ReadDouble();
                                yLeft[l] = read2r.ReadDouble();
                                xRight[l] = read2r.ReadDouble();
                                yRight[l] = read2r.ReadDouble();
							}
							write2w.Write(iCode);
							write2w.Write(nModel);
							write2w.Write(iInter);
							write2w.Write(kFiz);
							write2w.Write(kPoint);
							for(int l=1; l<=kPoint; l++)
							{
								write2w.Write(pntName[l]);
								write2w.Write(xLeft[l]);
								write2w.Write(yLeft[l]);
								write2w.Write(xRight[l]);
								write2w.Write(yRight[l]);
							}
						}
					}
				}
				catch(Exception e)
				{
					System.Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					read2.Close();
					read2r.Close();
				}
				write2.Close();
				write2w.Close();
			}
		}

		//-----------------------
		// InteriorOrient
		//-----------------------
		public void InteriorOrient(out int kInter, string[] tmpName, double[] xDif, double[] yDif)
		{
			int nTmp, kFiz;
            double dX, dY;
			string gName="";
			kInter = 0;
			kFiz = 0;
			nTmp = 0;
			if(File.Exists(difMeasure))
			{
				FileStream read = new FileStream(difMeasure, FileMode.Open, FileAccess.Read);
				BinaryReader readr = new BinaryReader(read);
				try
				{
					// difMeasure groups: an Int32 count, two skipped Int64 values, then count
					// entries of a name and two doubles, appended to the caller arrays from index
					// 1. A count of 0 ends the read, and a negative count is passed over with
					// nothing more consumed. The caller's arrays must hold every entry.
					while((kFiz = readr.ReadInt32()) != 0)
					{
						if(kFiz > 0)
						{
							readr.ReadInt64();
							readr.ReadInt64();
							for(int i=1; i<=kFiz; i++)
							{
                                gName = readr.ReadString();
                                dX = readr.ReadDouble();
                                dY = readr.ReadDouble();
								nTmp++;
								tmpName[nTmp]=gName;
								xDif[nTmp]=dX;
								yDif[nTmp]=dY;
							}
						}
					}
				}
				catch(Exception e)
				{
					System.Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					read.Close();
					readr.Close();
				}
			}
			// nTmp rises only after all three values of an entry are read, so after a read failure
			// kInter counts only complete entries; it is 0 when difMeasure is missing.
			kInter=nTmp;
		}
		//-----------------------
		// RelativeOrient
		//-----------------------
		public void RelativeOrient(out int kPhoto, int[] numPhoto, double[] xsPhoto, double[] ysPhoto,
			out int kRelate, int[] modLeft, int[] modRight, double[] xBase, double[] yBase)
		{
			int curModL, curModR, kForm, nTmp;
			string gName="";
            double xEXT, yEXT, omEXT, phiEXT, kapREL, xBAS, yBAS;
			kPhoto = 0;
			kRelate = 0;
			nTmp = 0;
			curModL=0;
			kForm=0;
			if(File.Exists(aeroBlock))
			{
				FileStream read = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
				BinaryReader readr = new BinaryReader(read);
				try
				{
					// aeroBlock layout: six leading doubles are skipped, then a count and that
					// many records of a name and x, y, z, which fill the shared blockName, xBlock,
					// yBlock and zBlock fields.
					readr.ReadDouble();
					readr.ReadDouble();
					readr.ReadDouble();
					readr.ReadDouble();
					readr.ReadDouble();
					readr.ReadDouble();
					kForm=readr.ReadInt32();
					for(int i=1; i<=kForm; i++)
					{
                        blockName[i] = readr.ReadString();
                        xBlock[i] = readr.ReadDouble();
                        yBlock[i] = readr.ReadDouble();
                        zBlock[i] = readr.ReadDouble();
						gName=blockName[i];
						// Only names containing '-' are taken as photos. The dashes are trimmed
						// from both ends and the rest is parsed, so "-15" gives photo 15. A dash
						// inside the name, as in "1-5", stays, and the conversion throws, which
						// ends the read.
						if(gName.IndexOf('-') > -1)
						{
							gName=gName.Trim('-');
							numPhoto[nTmp+1]=System.Convert.ToInt32(gName);
							nTmp++;
							xsPhoto[nTmp]=xBlock[i];
							ysPhoto[nTmp]=yBlock[i];
						}
					}
				}
				catch(Exception e)
				{
					System.Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					read.Close();
					readr.Close();
				}
			}
			kPhoto=nTmp;
			// With no block records, or no aeroBlock, kRelate stays 0 and frelOrient is not read.
			if(kForm <= 0) return;
			nTmp=0;
			if(File.Exists(frelOrient))
			{
				FileStream read = new FileStream(frelOrient, FileMode.Open, FileAccess.Read);
				BinaryReader readr = new BinaryReader(read);
				try
				{
					// Each frelOrient record starts with a non-zero Int64, and a zero ends the
					// list. After the left and right model numbers come seven doubles, of which
					// the sixth and seventh are kept as the base. Then three doubles are skipped,
					// followed by a point count and points that overwrite the shared pntName and
					// coordinate arrays.
					while(readr.ReadInt64() != 0)
					{
						curModL=readr.ReadInt32();
						curModR=readr.ReadInt32();
						omEXT=readr.ReadDouble();
						phiEXT=readr.ReadDouble();
						kapREL=readr.ReadDouble();
						xEXT=readr.ReadDouble();
						yEXT=readr.ReadDouble();
						xBAS=readr.ReadDouble();
						yBAS=readr.ReadDouble();
						readr.ReadDouble();
						readr.ReadDouble();
						readr.ReadDouble();
                        kForm = readr.ReadInt32();
						for(int i=1; i<=kForm; i++)
						{
                            pntName[i] = readr.ReadString();
                            xLeft[i] = readr.ReadDouble();
                            yLeft[i] = readr.ReadDouble();
                            xRight[i] = readr.ReadDouble();
                            yRight[i] = readr.ReadDouble();
						}
						nTmp++;
						modLeft[nTmp]=curModL;
						modRight[nTmp]=curModR;
						xBase[nTmp]=xBAS;
						yBase[nTmp]=yBAS;
					}
				}
				catch(Exception e)
				{
					System.Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					read.Close();
					readr.Close();
				}
				// kRelate is set only when frelOrient exists; otherwise the initial 0 remains.
				kRelate = nTmp;
			}
		}
		//-----------------------
		// ModelStripJoin
		//-----------------------
		public void ModelStripJoin(int iParam, out int kDiffer, string[] tmpName, double[] xBase, double[] yBase, double[] zBase)
		{
			int kModel, nTmp;
			string gName="";
            double xBAS, yBAS, zBAS;
			kDiffer = 0;
			nTmp = 0;
			// iParam 1 reads difModel and iParam 2 reads difStrip; any other value returns kDiffer
			// 0 with the arrays untouched.
			if(iParam == 1)
			{
				if(File.Exists(difModel))
				{
					FileStream read = new FileStream(difModel, FileMode.Open, FileAccess.Read);
					BinaryReader readr = new BinaryReader(read);
					try
					{
						// difModel records: a non-zero Int64 starts each record and 0 ends the
						// list. A second Int64 is skipped, then comes a count and that many
						// entries of a name and x, y, z, appended from index 1.
						while(readr.ReadInt64() != 0)
						{
							readr.ReadInt64();
							kModel=readr.ReadInt32();
							if(kModel > 0)
							{
								for(int i=1; i<=kModel; i++)
								{
                                    gName = readr.ReadString();
                                    xBAS = readr.ReadDouble();
                                    yBAS = readr.ReadDouble();
                                    zBAS = readr.ReadDouble();
									nTmp++;
									tmpName[nTmp]=gName;
									xBase[nTmp]=xBAS;
									yBase[nTmp]=yBAS;
									zBase[nTmp]=zBAS;
								}
							}
						}
					}
					catch(Exception e)
					{
						System.Console.WriteLine("The Read operation failed as expected.");
					}
					finally
					{
						read.Close();
						readr.Close();
					}
				}
				kDiffer = nTmp;
			}
			if(iParam == 2)
			{
				if(File.Exists(difStrip))
				{
					FileStream read = new FileStream(difStrip, FileMode.Open, FileAccess.Read);
					BinaryReader readr = new BinaryReader(read);
					try
					{
                        // difStrip records start with two strings instead of two Int64 values.
                        // BinaryReader.ReadString throws at the end of the stream instead of
                        // returning null, so this loop ends in the catch below, which keeps every
                        // entry already read.
                        while (readr.ReadString() != null)
						{
							readr.ReadString();
                            kModel = readr.ReadInt32();
							if(kModel > 0)
							{
								for(int i=1; i<=kModel; i++)
								{
                                    gName = readr.ReadString();
                                    xBAS = readr.ReadDouble();
                                    yBAS = readr.ReadDouble();
                                    zBAS = readr.ReadDouble();
									nTmp++;
									tmpName[nTmp]=gName;
									xBase[nTmp]=xBAS;
									yBase[nTmp]=yBAS;
									zBase[nTmp]=zBAS;
								}
							}
						}
					}
					catch(Exception e)
					{
						System.Console.WriteLine("The Read operation failed as expected.");
					}
					finally
					{
						read.Close();
						readr.Close();
					}
				}
				kDiffer = nTmp;
			}
		}
	} //---------- End Class -------------
} //-----------End MyProfile-------
