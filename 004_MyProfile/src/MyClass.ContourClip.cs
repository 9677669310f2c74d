/*
 * Selects polygons and clips contour lines against them, passing data between routines through
 * binary files and shared class arrays. BlockSelect matches each picked point to the polygon whose
 * label is nearest, writes those polygons to a block file, and gathers the other polygons whose
 * labels fall inside the last match. ClipContour either clips every contour against the polygons
 * in one of two ways, or merges two contour files. NewInscript recomputes some contour header
 * values at a regular spacing. The contour files use one record layout, so records can be copied
 * between them in a loop.
 */
namespace MyProfile
{
using System;
using System.Windows.Forms;
using System.IO;
public partial class MyClass
{
/// <summary>
/// Picks, for each of the kSel points in the 1-based xSel/ySel, the polygon in fileName whose label
/// is nearest. It writes each match to fileBlock and leaves the last match in xa/ya. It then stores
/// in fpolyInter, and in the Inter arrays, every other polygon whose label lies inside a matched
/// polygon. kInter ends as their count. xSel and ySel are changed in place.
/// </summary>
public void BlockSelect(int kSel, double[] xSel, double[] ySel, string fileName, string fileBlock, double[] xa, double[] ya)
{
string savename;
int ii;
int i, j, ipr, kPr, ifir, ila, kk, jSel, istate;
int[] locInter = new int[50];
double rmind, dist, xc, yc;
// With no points, the method returns before touching any file, and kInter keeps its old value.
if(kSel == 0) 
    {
    return;
    }
// Removes near-duplicate picks: a later point within 0.1 of an earlier kept point is zeroed. For
// example, (5,5), (5.05,5) and (9,9) leave (5,5) and (9,9). A point at exactly (0,0) counts as
// removed too. Index kSel must exist in both arrays.
if(kSel > 1)
    {
    for(j = 1; j < kSel; j++)
        {
        if(xSel[j] != 0.0 ||  ySel[j] != 0.0)
            {
            ii = j + 1;
            for(jSel = ii; jSel <= kSel; jSel++)
                {
                if(xSel[jSel] != 0.0 || ySel[jSel] != 0.0)
                    {
                    xc = xSel[jSel] - xSel[j];
                    yc = ySel[jSel] - ySel[j];
                    rmind = Math.Sqrt(xc*xc + yc*yc);
                    if(rmind < 0.1) 
                        {
                        xSel[jSel] = 0.0;
                        ySel[jSel] = 0.0;
                        }
                    }
                }
            }
        }
    // Packs the surviving points into slots 1..ifir in order, so the loop below sees no gaps.
    ifir = 0;    
    for(j = 1; j <= kSel; j++)
        {
        if(xSel[j] != 0.0 ||  ySel[j] != 0.0)
            {
            ifir = ifir + 1;
            xSel[ifir] = xSel[j];
            ySel[ifir] = ySel[j];
            }
        }
    kSel = ifir;
    }
// ipr keeps the index of the nearest polygon across iterations; the second pass below uses it to
// skip that polygon.
kPr = 0;
ipr = 0;
// fileBlock is rebuilt from scratch, and its header is the deduplicated kSel count. A record
// follows only when fileAdd exists after the search.
if(File.Exists(fileBlock))
    {
    File.Delete(fileBlock);
    }
FileStream fsz = new FileStream(fileBlock, FileMode.CreateNew);
BinaryWriter bwz = new BinaryWriter(fsz);
bwz.Write(kSel);
for (int jk = 1; jk <= kSel; jk++)  
    {
    // Sentinel distance, so the first polygon read always becomes the first candidate.
    rmind = 9.9999999E+6;
    // The whole of fileName is re-read for every selected point, which reloads the shared Final*
    // arrays each time.
    if(File.Exists(fileName))
		{
		FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		BinaryReader br = new BinaryReader(fs);
		try {
			kPoly = br.ReadInt32();
			 for (i = 1; i <= kPoly; i++)  
			        {
			        namePolyFin[i] = br.ReadString();
			        FinalLabelX[i] = br.ReadDouble();
			        FinalLabelY[i] = br.ReadDouble();
			        arCalcFin[i] = br.ReadDouble();
			        FinalPolyStart[i] = br.ReadInt32();
			        FinalPolyEnd[i] = br.ReadInt32();
			        ifir = FinalPolyStart[i];
			        ila = FinalPolyEnd[i];
			        for (j = ifir; j <= ila; j++)  
				        {
				        FinalPolyX[j] = br.ReadDouble();
				        FinalPolyY[j] = br.ReadDouble();
	                        }
			        xc = xSel[jk] - FinalLabelX[i];
			        yc = ySel[jk] - FinalLabelY[i];
			        dist = Math.Sqrt(xc*xc + yc*yc);
			        // Only a strictly smaller distance replaces the candidate, so on a tie the
			        // earlier polygon wins. fileAdd is rewritten each time a nearer label appears,
			        // so after the scan it holds the nearest polygon.
			        if(dist < rmind) 
				        {
				        rmind = dist;
				        ipr = i;
				        if(File.Exists(fileAdd))
					        {
					        File.Delete(fileAdd);
					        }
				        FileStream fz = new FileStream(fileAdd, FileMode.CreateNew);
				        BinaryWriter bz = new BinaryWriter(fz);
				        bz.Write(namePolyFin[i]);
				        bz.Write(FinalLabelX[i]);
				        bz.Write(FinalLabelY[i]);
				        bz.Write(arCalcFin[i]);
				        bz.Write(ifir);
				        bz.Write(ila);
				        for (j = ifir; j <= ila; j++)  
					        {
						bz.Write(FinalPolyX[j]);
						bz.Write(FinalPolyY[j]);
						}
					bz.Close();
				        fz.Close();
				        }
			        }	
		} catch (Exception)	{
			Console.WriteLine("The Read operation failed as expected.");
		} finally {
			br.Close();
		        fs.Close();
			}
    // Reads back the winning polygon. Its label goes into xc and yc, and its area field goes into
    // rmind. These are copied unchanged into the fileBlock record.
    if(File.Exists(fileAdd))
		{
FileStream fsz2 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
BinaryReader brz2 = new BinaryReader(fsz2);
savename = brz2.ReadString();
xc = brz2.ReadDouble();
yc = brz2.ReadDouble();
rmind = brz2.ReadDouble();
	            ifir = brz2.ReadInt32();
	            ila = brz2.ReadInt32();
	            for (j = ifir; j <= ila; j++)  
                        {
		            FinalPolyX[j] = brz2.ReadDouble();
		            FinalPolyY[j] = brz2.ReadDouble();
		            }
brz2.Close();
fsz2.Close();
// the selected contour is now in FinalPolyX and FinalPolyY
        bwz.Write(savename);
        bwz.Write(xc);
        bwz.Write(yc);
        bwz.Write(rmind);
        bwz.Write(ifir);
        bwz.Write(ila);
        for (j = ifir; j <= ila; j++)  
            {
            bwz.Write(FinalPolyX[j]);
	            bwz.Write(FinalPolyY[j]);
            }
// transfer FinalPolyX to xa
    kk = -1;
        // Copies the chosen outline to xa/ya from index 0. kk ends at the last index, one less
        // than the point count, and in_out below takes it in that form.
        for (j = ifir; j <= ila; j++)  
	    {
    	    kk = kk + 1;
    	    xa[kk] = FinalPolyX[j];
    	    ya[kk] = FinalPolyY[j];
            }
// find the other polygons whose labels lie inside the selected contour
	        if(File.Exists(fileName))
			{
			// Only the polygon count is read from the file here. The label coordinates tested come
			// from the arrays loaded in the first pass.
			FileStream fsi = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			BinaryReader bri = new BinaryReader(fsi);
				try {
				        kPoly = bri.ReadInt32();
					        for (i = 1; i <= kPoly; i++)  
					        {
					        if(ipr != i)
							{
						        // A label counts when in_out returns a positive value. IndexOf
						        // searches locInter[1..kPr], so a polygon found for several points
						        // is stored once. Slot 0 is never used, and doubling the array
						        // keeps index kPr valid past 50 entries.
						        istate = BorderPointMerger.in_out(kk, ref xa, ref ya, FinalLabelX[i], FinalLabelY[i]);
						        if(istate > 0 && Array.IndexOf(locInter, i, 1, kPr) < 0)
						        {
							        kPr = kPr + 1;
							        if(kPr >= locInter.Length) Array.Resize(ref locInter, locInter.Length * 2);
							        locInter[kPr] = i;
							        }
							}
						}
			            } catch (Exception)	{
			                Console.WriteLine("The Read operation failed as expected.");
			            } finally {
			                bri.Close();
			                fsi.Close();
			                }
			}
		}
		}
    }
bwz.Close();
fsz.Close();
// Records go out in polygon-number order, not in the order they were found. The Inter arrays are
// filled at the polygon's own index.
if(kPr > 0) 
    {
    if(File.Exists(fpolyInter))
        {
        File.Delete(fpolyInter);
        }
    FileStream fsv = new FileStream(fpolyInter, FileMode.CreateNew);
    BinaryWriter bwv = new BinaryWriter(fsv);
    bwv.Write(kPr);
    // The test over locInter relies on the Final* arrays and kPoly still holding the last load of
    // fileName.
    for (i = 1; i <= kPoly; i++)  
        {
        ipr = 0;
        for (j = 1; j <= kPr; j++)  
            {
            if(locInter[j] == i)
                { 
                ipr = ipr + 1;
                break;
                }
            }
        if(ipr != 0) 
	        {
	            nameInter[i] = namePolyFin[i];
	            IntersectLabelX[i] = FinalLabelX[i];
	            IntersectLabelY[i] = FinalLabelY[i];
	            areaInter[i] = arCalcFin[i];
	            InterStartIndex[i] = FinalPolyStart[i];
	            InterEndIndex[i] = FinalPolyEnd[i];
	            bwv.Write(namePolyFin[i]);
	            bwv.Write(FinalLabelX[i]);
	            bwv.Write(FinalLabelY[i]);
	            bwv.Write(arCalcFin[i]);
	            bwv.Write(FinalPolyStart[i]);
	            bwv.Write(FinalPolyEnd[i]);
	            ifir = FinalPolyStart[i];
	            ila = FinalPolyEnd[i];
	            for (j = ifir; j <= ila; j++)  
		            {
		            bwv.Write(FinalPolyX[j]);
		            bwv.Write(FinalPolyY[j]);
		            }
	        }
	     }
	bwv.Close();
	fsv.Close();
     }
// Set even when nothing was found, so kInter becomes 0 in that case.
kInter = kPr;
}
/// <summary>
/// Clips contours against polygons and writes the results to fileCont, or, when iParam is 3, merges
/// contour files. kCavei takes the new record count, unless that count is zero. The cursor is set
/// to the wait cursor first.
/// </summary>
public void ClipContour(int iParam, string fileName, string fileCont, double[] xtd, double[] ytd, double[] xta, double[] yta, StatusBarPanel panel1)
{
int iini, iend, kdisc, nrr, ifir, ila, nnar, j, kk, kPt, kRead, nOut;
int kCaveiI;
double step, ax, ay, xc, yc;
kCaveiI = 0;
step = 0.0;
Cursor.Current = Cursors.WaitCursor;
// Mode 1 clips every contour against all polygons in fileName at once through Clip_Line.
if(iParam == 1)
{
kPoly = 0;
if(File.Exists(fileName))
	{
	FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
	BinaryReader br = new BinaryReader(fs);
	try {
		kPoly = br.ReadInt32();
			for (int i = 1; i <= kPoly; i++)
				{
					namePolyFin[i] = br.ReadString();
					FinalLabelX[i] = br.ReadDouble();
					FinalLabelY[i] = br.ReadDouble();
					arCalcFin[i] = br.ReadDouble();
					FinalPolyStart[i] = br.ReadInt32();
					FinalPolyEnd[i] = br.ReadInt32();
					ifir = FinalPolyStart[i];
					ila = FinalPolyEnd[i];
					for (j = ifir; j <= ila; j++)
						{
						FinalPolyX[j] = br.ReadDouble();
						FinalPolyY[j] = br.ReadDouble();
						}
				}
	} catch (Exception) {
		Console.WriteLine("The Read operation failed as expected.");
	} finally {
		br.Close();
		fs.Close();
		}
	}
// Reads the fileContour field, not the fileCont parameter. Each record holds nrr, then nrr+1
// xtd/ytd pairs, four doubles, iini, iend and nnar, then nnar+1 xta/yta pairs. Both counts are
// last indices.
if(File.Exists(fileContour))
	{
	if(File.Exists(fileAdd))
		{
		File.Delete(fileAdd);
		}
	FileStream fsw = new FileStream(fileAdd, FileMode.CreateNew);
	BinaryWriter bw = new BinaryWriter(fsw);
	FileStream fs = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);
	try {
		step = br.ReadDouble();
		kRead = br.ReadInt32();
		for (int i = 1; i <= kRead; i++)
                        {
			nrr = br.ReadInt32();
			for (j = 0; j <= nrr; j++)
				{
				xtd[j] = br.ReadDouble();
				ytd[j] = br.ReadDouble();
				}
			ax = br.ReadDouble();
			ay = br.ReadDouble();
			xc = br.ReadDouble();
			yc = br.ReadDouble();
			iini = br.ReadInt32();
			iend = br.ReadInt32();
			nnar = br.ReadInt32();
			for (int js = 0; js <= nnar; js++)
				{
				xta[js] = br.ReadDouble();
				yta[js] = br.ReadDouble();
				}
			// Clip_Line returns kdisc pieces. Piece p runs from nWork1[p] to nWork2[p] in
			// xWork1/yWork1.
			BorderPointMerger.Clip_Line(1, kPoly, FinalPolyStart, FinalPolyEnd, FinalPolyX, FinalPolyY, nnar, xta, yta, out kdisc, nWork, nWork1, nWork2, xWork1, yWork1, out nOut, xWork2, yWork2);
			if(kdisc != 0)
                        	{
				panel1.Text = "Wait...Contours = " + $"{i}";
				kCaveiI = kCaveiI + kdisc;
				// Each piece becomes a full record. The record repeats the source contour's nrr
				// points and four header doubles, takes the piece bounds as iini/iend, and stores
				// the piece points from index 0 with kk as their last index.
				for (int ipr = 1; ipr <= kdisc; ipr++)
					{
					bw.Write(nrr);
					for (j = 0; j <= nrr; j++)
						{
						bw.Write(xtd[j]);
						bw.Write(ytd[j]);
						}
					bw.Write(ax);
					bw.Write(ay);
					bw.Write(xc);
					bw.Write(yc);
					iini = nWork1[ipr];
					iend = nWork2[ipr];
					bw.Write(iini);
					bw.Write(iend);
					kk = -1;
					for (j = iini; j <= iend; j++)
						{
						kk = kk + 1;
						xAdd[kk] = xWork1[j];
						yAdd[kk] = yWork1[j];
						}
					bw.Write(kk);
					for (j = 0; j <= kk; j++)
						{
						bw.Write(xAdd[j]);
						bw.Write(yAdd[j]);
						}
					}
                        	}
			}
	} catch (Exception) {
	Console.WriteLine("The Read operation failed as expected.");
	} finally {
	br.Close();
        fs.Close();
	bw.Close();
        fsw.Close();
		}
	}
	// With no pieces, the method returns. fileCont and kCavei keep their previous contents.
	if(kCaveiI == 0) 
		{
		 return;
		 }
	kCavei = kCaveiI;
	// Records in fileAdd have no header, so fileCont gets step from fileContour and the piece
	// count written ahead of the copied records.
	if(File.Exists(fileAdd))
		{
		if(File.Exists(fileCont))
			{
			File.Delete(fileCont);
			}
		FileStream fsw = new FileStream(fileCont, FileMode.CreateNew);
		BinaryWriter bw = new BinaryWriter(fsw);
		bw.Write(step);
		bw.Write(kCaveiI);
		FileStream fs = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
        	BinaryReader br = new BinaryReader(fs);
		try {
			for (int i = 1; i <= kCaveiI; i++)
                        	{
				nrr = br.ReadInt32();
				for (j = 0; j <= nrr; j++)
					{
					xtd[j] = br.ReadDouble();
					ytd[j] = br.ReadDouble();
					}
				ax = br.ReadDouble();
				ay = br.ReadDouble();
				xc = br.ReadDouble();
				yc = br.ReadDouble();
				iini = br.ReadInt32();
				iend = br.ReadInt32();
				nnar = br.ReadInt32();
				for (j = 0; j <= nnar; j++)
					{
					xta[j] = br.ReadDouble();
					yta[j] = br.ReadDouble();
					}
				bw.Write(nrr);
				for (j = 0; j <= nrr; j++)
				{
				bw.Write(xtd[j]);
				bw.Write(ytd[j]);
				}
				bw.Write(ax);
				bw.Write(ay);
				bw.Write(xc);
				bw.Write(yc);
				bw.Write(iini);
				bw.Write(iend);		
				bw.Write(nnar);
				for (j = 0; j <= nnar; j++)
				{
				bw.Write(xta[j]);
				bw.Write(yta[j]);
				}
			}
		} catch (Exception)	{
			Console.WriteLine("The Read operation failed as expected.");
		} finally {
		bw.Close();
		fsw.Close();
		br.Close();
		fs.Close();
		}
	}
}
// Mode 2 clips the contours against one polygon at a time through ContourClip. Output is grouped
// by polygon, then by contour.
if(iParam == 2)
{
	kPoly = 0;
	kCaveiI = 0;
	if(File.Exists(fileName))
		{
		FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		BinaryReader br = new BinaryReader(fs);
		if(File.Exists(fileAdd))
			{
			File.Delete(fileAdd);
			}
		FileStream fsw = new FileStream(fileAdd, FileMode.CreateNew);
		BinaryWriter bw = new BinaryWriter(fsw);
		try {
			kPoly = br.ReadInt32();
				for (int i = 1; i <= kPoly; i++)
					{
					namePolyFin[i] = br.ReadString();
					FinalLabelX[i] = br.ReadDouble();
					FinalLabelY[i] = br.ReadDouble();
					arCalcFin[i] = br.ReadDouble();
					FinalPolyStart[i] = br.ReadInt32();
					FinalPolyEnd[i] = br.ReadInt32();
					ifir = FinalPolyStart[i];
					ila = FinalPolyEnd[i];
					// Copies the polygon outline to xWork from 0. kPt ends as its last index.
					kPt = -1;
					for (j = ifir; j <= ila; j++)
						{
						FinalPolyX[j] = br.ReadDouble();
						FinalPolyY[j] = br.ReadDouble();
						kPt = kPt + 1;
						xWork[kPt] = FinalPolyX[j];
						yWork[kPt] = FinalPolyY[j];
						}
					// fileContour is reopened and read in full for every polygon, so step ends
					// with the value from the last read.
					if(File.Exists(fileContour))
						{
						FileStream fs2 = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
        					BinaryReader br2 = new BinaryReader(fs2);
	
						step = br2.ReadDouble();
						kRead = br2.ReadInt32();
						for (int k = 1; k <= kRead; k++)
                        				{
							nrr = br2.ReadInt32();
							for (j = 0; j <= nrr; j++)
								{
								xtd[j] = br2.ReadDouble();
								ytd[j] = br2.ReadDouble();
								}
							ax = br2.ReadDouble();
							ay = br2.ReadDouble();
							xc = br2.ReadDouble();
							yc = br2.ReadDouble();
							iini = br2.ReadInt32();
							iend = br2.ReadInt32();
							nnar = br2.ReadInt32();
							for (j = 0; j <= nnar; j++)
								{
								xta[j] = br2.ReadDouble();
								yta[j] = br2.ReadDouble();
								}
								// Results come back in the same nWork1/nWork2/xWork1/yWork1 form
								// as Clip_Line, so the record-writing loop matches mode 1.
								BorderPointMerger.ContourClip(kPt, xWork, yWork, nnar, xta, yta, out kdisc, nWork, nWork1, nWork2, xWork1, yWork1);
								if(kdisc != 0)
	                        						{
									kCaveiI = kCaveiI + kdisc;
									for (int ipr = 1; ipr <= kdisc; ipr++)
										{
										bw.Write(nrr);
										for (j = 0; j <= nrr; j++)
											{
											bw.Write(xtd[j]);
											bw.Write(ytd[j]);
											}
										bw.Write(ax);
										bw.Write(ay);
										bw.Write(xc);
										bw.Write(yc);
										iini = nWork1[ipr];
										iend = nWork2[ipr];
											bw.Write(iini);
											bw.Write(iend);
										kk = -1;
										for (j = iini; j <= iend; j++)
											{
											kk = kk + 1;
											xAdd[kk] = xWork1[j];
											yAdd[kk] = yWork1[j];
											}
										bw.Write(kk);
										for (j = 0; j <= kk; j++)
											{
											bw.Write(xAdd[j]);
											bw.Write(yAdd[j]);
											}
										}
	                        						}
		
	                        				}
			br2.Close();
        		fs2.Close();
						}
					}
		} catch (Exception) {
			Console.WriteLine("The Read operation failed as expected.");
		} finally {
		br.Close();
		fs.Close();
		}
		bw.Close();
		fsw.Close();
		}
	if(kCaveiI == 0) 
		{
		 return;
		 }
	kCavei = kCaveiI;
	if(File.Exists(fileAdd))
		{
		if(File.Exists(fileCont))
			{
			File.Delete(fileCont);
			}
		FileStream fsw = new FileStream(fileCont, FileMode.CreateNew);
		BinaryWriter bw = new BinaryWriter(fsw);
		bw.Write(step);
		bw.Write(kCaveiI);
		FileStream fs = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
        	BinaryReader br = new BinaryReader(fs);
		try {
			for (int i = 1; i <= kCaveiI; i++)
                        	{
				nrr = br.ReadInt32();
				for (j = 0; j <= nrr; j++)
					{
					xtd[j] = br.ReadDouble();
					ytd[j] = br.ReadDouble();
					}
				ax = br.ReadDouble();
				ay = br.ReadDouble();
				xc = br.ReadDouble();
				yc = br.ReadDouble();
				iini = br.ReadInt32();
				iend = br.ReadInt32();
				nnar = br.ReadInt32();
				for (j = 0; j <= nnar; j++)
					{
					xta[j] = br.ReadDouble();
					yta[j] = br.ReadDouble();
					}
				bw.Write(nrr);
				for (j = 0; j <= nrr; j++)
				{
				bw.Write(xtd[j]);
				bw.Write(ytd[j]);
				}
				bw.Write(ax);
				bw.Write(ay);
				bw.Write(xc);
				bw.Write(yc);
				bw.Write(iini);
				bw.Write(iend);		
				bw.Write(nnar);
				for (j = 0; j <= nnar; j++)
				{
				bw.Write(xta[j]);
				bw.Write(yta[j]);
				}
			}
		} catch (Exception) {
			Console.WriteLine("The Read operation failed as expected.");
		} finally {
		bw.Close();
		fsw.Close();
		br.Close();
		fs.Close();
		}
	}
}
// Mode 3 joins the records of fileName and fileCont, both in headed contour format, and writes
// them back into fileName. fileCont is left as it was.
if(iParam == 3)
	{
	FileStream fs = null;
	BinaryReader br = null;
	kCaveiI = 0;
	if(File.Exists(fileAdd))
		{
		File.Delete(fileAdd);
		}
	FileStream fsw = new FileStream(fileAdd, FileMode.CreateNew);
	BinaryWriter bw = new BinaryWriter(fsw);
	if(File.Exists(fileName))
		{
		fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		br = new BinaryReader(fs);
			step = br.ReadDouble();
			iend = br.ReadInt32();
			// The header counts of the two files are added, so the merged header equals the number
			// of copied records.
			kCaveiI = kCaveiI + iend;
			for (int i = 1; i <= iend; i++)
				{
					nrr = br.ReadInt32();
					for (j = 0; j <= nrr; j++)
						{
						xtd[j] = br.ReadDouble();
						ytd[j] = br.ReadDouble();
						}
					ax = br.ReadDouble();
					ay = br.ReadDouble();
					xc = br.ReadDouble();
					yc = br.ReadDouble();
					iini = br.ReadInt32();
					ila = br.ReadInt32();
					kk = br.ReadInt32();
					for (j = 0; j <= kk; j++)
						{
						xta[j] = br.ReadDouble();
						yta[j] = br.ReadDouble();
						}
					bw.Write(nrr);
					for (j = 0; j <= nrr; j++)
						{
						bw.Write(xtd[j]);
						bw.Write(ytd[j]);
						}
					bw.Write(ax);
					bw.Write(ay);
					bw.Write(xc);
					bw.Write(yc);
					bw.Write(iini);
					bw.Write(ila);
					bw.Write(kk);	
					for (j = 0; j <= kk; j++)
						{
						bw.Write(xta[j]);
						bw.Write(yta[j]);
						}
				}
			br.Close();
			fs.Close();
	}
	// When fileCont exists, its step replaces the step read from fileName.
	if(File.Exists(fileCont))
		{
		fs = new FileStream(fileCont, FileMode.Open, FileAccess.Read);
		br = new BinaryReader(fs);
			step = br.ReadDouble();
			iend = br.ReadInt32();
			kCaveiI = kCaveiI + iend;
			for (int i = 1; i <= iend; i++)
				{
					nrr = br.ReadInt32();
					for (j = 0; j <= nrr; j++)
						{
						xtd[j] = br.ReadDouble();
						ytd[j] = br.ReadDouble();
						}
					ax = br.ReadDouble();
					ay = br.ReadDouble();
					xc = br.ReadDouble();
					yc = br.ReadDouble();
					iini = br.ReadInt32();
					ila = br.ReadInt32();
					kk = br.ReadInt32();
					for (j = 0; j <= kk; j++)
						{
						xta[j] = br.ReadDouble();
						yta[j] = br.ReadDouble();
						}
					bw.Write(nrr);
					for (j = 0; j <= nrr; j++)
						{
						bw.Write(xtd[j]);
						bw.Write(ytd[j]);
						}
					bw.Write(ax);
					bw.Write(ay);
					bw.Write(xc);
					bw.Write(yc);
					bw.Write(iini);
					bw.Write(ila);
					bw.Write(kk);	
					for (j = 0; j <= kk; j++)
						{
						bw.Write(xta[j]);
						bw.Write(yta[j]);
						}
				}
			br.Close();
			fs.Close();
	}
	bw.Close();
	fsw.Close();
	// When both files are missing or empty, fileName is not rewritten.
	if(kCaveiI == 0) 
		{
		 return;
		 }
	kCavei = kCaveiI;
	// fileName is deleted and rebuilt with one header followed by every record gathered in
	// fileAdd.
	if(File.Exists(fileAdd))
		{
		if(File.Exists(fileName))
			{
			File.Delete(fileName);
			}
		FileStream fsw2 = new FileStream(fileName, FileMode.CreateNew);
		BinaryWriter bw2 = new BinaryWriter(fsw2);
		bw2.Write(step);
		bw2.Write(kCaveiI);
		FileStream fs2 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
        	BinaryReader br2 = new BinaryReader(fs2);
			for (int i = 1; i <= kCaveiI; i++)
				{
					nrr = br2.ReadInt32();
					for (j = 0; j <= nrr; j++)
						{
						xtd[j] = br2.ReadDouble();
						ytd[j] = br2.ReadDouble();
						}
					ax = br2.ReadDouble();
					ay = br2.ReadDouble();
					xc = br2.ReadDouble();
					yc = br2.ReadDouble();
					iini = br2.ReadInt32();
					ila = br2.ReadInt32();
					kk = br2.ReadInt32();
					for (j = 0; j <= kk; j++)
						{
						xta[j] = br2.ReadDouble();
						yta[j] = br2.ReadDouble();
						}
					bw2.Write(nrr);
					for (j = 0; j <= nrr; j++)
						{
						bw2.Write(xtd[j]);
						bw2.Write(ytd[j]);
						}
					bw2.Write(ax);
					bw2.Write(ay);
					bw2.Write(xc);
					bw2.Write(yc);
					bw2.Write(iini);
					bw2.Write(ila);
					bw2.Write(kk);	
					for (j = 0; j <= kk; j++)
						{
						bw2.Write(xta[j]);
						bw2.Write(yta[j]);
						}
				}
			bw2.Close();
			fsw2.Close();
		br2.Close();
		fs2.Close();
		}
	}
}
/// <summary>
/// Recomputes the values stored in some records of fileCont after ContoursInput runs. It routes the
/// data through fileAdd, then copies the result back into fileCont.
/// </summary>
public void NewInscript(string fileCont, double[] xtd, double[] ytd, double[] xta, double[] yta)
{
int nrr, iini, iend, nnar, j, ic1, ic2;
int kCaveiI;
double step, cmax, cx, cy, stepp, xxc, xc, yc;
Cursor.Current = Cursors.WaitCursor;
kCaveiI = 0;
ContoursInput();
// When kCavei is zero after ContoursInput, fileContour and fileAdd are both deleted and fileCont
// is left as it was.
if(kCavei == 0) 
    {
    if(File.Exists(fileContour))
        {
        File.Delete(fileContour);
        }
    if(File.Exists(fileAdd))
        {
        File.Delete(fileAdd);
        }
	return;
    }
step = 0.0;
if(File.Exists(fileCont))
{
FileStream fs = new FileStream(fileCont, FileMode.Open, FileAccess.Read);
BinaryReader br = new BinaryReader(fs);
FileStream fsw = null;
BinaryWriter bw = null;
try
{
step = br.ReadDouble();
kCaveiI = br.ReadInt32();
// Unlike in ClipContour, fileAdd here starts with the step and count header. The copy-back below
// reads it in that form.
if(File.Exists(fileAdd))
    {
    File.Delete(fileAdd);
    }
fsw = new FileStream(fileAdd, FileMode.CreateNew);
bw = new BinaryWriter(fsw);
bw.Write(step);
bw.Write(kCaveiI);
cmax = 0.0;
if(step == 0.1) 
    {
    cmax = 10.0 * step;
    }
if(step == 0.2 || step == 1.0 || step == 2.0 || step == 10.0 || step == 20.0)
    {
    cmax = 5.0 * step;
    }
if(step == 0.25 || step == 0.5 || step == 5.0 || step == 25)
    {
    cmax = 4.0 * step;
    }
for (int i = 1; i <= kCaveiI; i++)
    {
    nrr = br.ReadInt32();
    for (j = 0; j <= nrr; j++)
		{
		xtd[j] = br.ReadDouble();
		ytd[j] = br.ReadDouble();
		}
    cx = br.ReadDouble();
    cy = br.ReadDouble();
    xc = br.ReadDouble();
    yc = br.ReadDouble();
    iini = br.ReadInt32();
    iend = br.ReadInt32();
    nnar = br.ReadInt32();
    for (j = 0; j <= nnar; j++)
		{
		xta[j] = br.ReadDouble();
		yta[j] = br.ReadDouble();
		}
    // Rounds cx/cmax to the nearest whole multiple. With cmax 2.0, cx 6.0 gives 3.00001, rounded
    // to 3, so xxc is 0. cx 5.0 gives 2.50001, rounded to 3, so xxc is -1.
    stepp = cmax != 0.0 ? Convert.ToInt32(cx/cmax + 1E-5) : 0;
    xxc = cx - stepp*cmax;
    // Only records whose cx lies within 0.01 of a multiple of cmax are recomputed. CoordInscr
    // replaces xc, yc and the second header value cy from the record's points, and ic1 and ic2 are
    // not used.
    if(cmax != 0.0 && Math.Abs(xxc) < 0.01)
		{
		BorderPointMerger.CoordInscr(nnar, xta, yta, out xc, out yc, out cy, out ic1, out ic2);
		}
		// Every record is written, changed or not, so the count in the header stays correct.
		bw.Write(nrr);
		for (j = 0; j <= nrr; j++)
		{
		bw.Write(xtd[j]);
		bw.Write(ytd[j]);
		}
		bw.Write(cx);
		bw.Write(cy);
		bw.Write(xc);
		bw.Write(yc);
		bw.Write(iini);
		bw.Write(iend);		
		bw.Write(nnar);
		for (j = 0; j <= nnar; j++)
		{
		bw.Write(xta[j]);
		bw.Write(yta[j]);
		}
    }
}
finally
{
br.Close();
fs.Close();
if(bw != null)
    bw.Close();
if(fsw != null)
    fsw.Close();
}
} 
// Replaces fileCont with the contents of fileAdd. step and the count are written before fileAdd's
// own header is read, so those two values come from the first pass.
if(File.Exists(fileAdd))
    {
    if(File.Exists(fileCont))
        {
        File.Delete(fileCont);
        }
FileStream fsw = new FileStream(fileCont, FileMode.CreateNew);
BinaryWriter bw = new BinaryWriter(fsw);
bw.Write(step);
bw.Write(kCaveiI);
FileStream fs = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
BinaryReader br = new BinaryReader(fs);
step = br.ReadDouble();
kCaveiI = br.ReadInt32();
for (int i = 1; i <= kCaveiI; i++)
    {
    nrr = br.ReadInt32();
    for (j = 0; j <= nrr; j++)
		{
		xtd[j] = br.ReadDouble();
		ytd[j] = br.ReadDouble();
		}
    cx = br.ReadDouble();
    cy = br.ReadDouble();
    xc = br.ReadDouble();
    yc = br.ReadDouble();
    iini = br.ReadInt32();
    iend = br.ReadInt32();
    nnar = br.ReadInt32();
    for (j = 0; j <= nnar; j++)
		{
		xta[j] = br.ReadDouble();
		yta[j] = br.ReadDouble();
		}

		bw.Write(nrr);
		for (j = 0; j <= nrr; j++)
		{
		bw.Write(xtd[j]);
		bw.Write(ytd[j]);
		}
		bw.Write(cx);
		bw.Write(cy);
		bw.Write(xc);
		bw.Write(yc);
		bw.Write(iini);
		bw.Write(iend);		
		bw.Write(nnar);
		for (j = 0; j <= nnar; j++)
		{
		bw.Write(xta[j]);
		bw.Write(yta[j]);
		}
    }
br.Close();
fs.Close();
bw.Close();
fsw.Close();
}
}
}
}
