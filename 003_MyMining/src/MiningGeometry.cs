/*
 * Utility routines for a mining survey drawing program: array-count clamping, drive listing,
 * string splitting, colour tables, reading and copying binary symbol and item files, map-to-window
 * coordinate transforms, numeric text checks, and pixel-grid creation and painting for a symbol
 * editor. Most arrays are used from index 1, with index 0 left unused, so callers must size them
 * one larger than the count. The binary readers and copiers loop on BinaryReader.ReadString and
 * stop when a read throws at end of stream, which the catch block absorbs. CoorWin produces the
 * scales and origins that XYtoWIN and WINtoXY need, so it must run first. GridCreate fills the
 * pixel arrays that GridDraw then paints.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace MyMining
{
	partial class MiningGeometry : GeneralDll.SurveyGeometry
	{
		/// <summary>
		/// Lowers kArray to nArray.Length when the count is larger and never raises it, so a loop
		/// bounded by kArray stays inside the array; the string and double versions below do the
		/// same.
		/// </summary>
		public static void intArray(int [] nArray,ref int kArray)
		{
			// Limit count to size of array
			if(nArray.Length<kArray){ kArray=nArray.Length;}
		}
		public static void stringArray(string [] sArray,ref int kArray)
		{
			// Limit count to size of array
			if(sArray.Length<kArray){ kArray=sArray.Length;}
		}
		public static void doubleArray(double [] dArray,ref int kArray)
		{
			// Limit count to size of array
			if(dArray.Length<kArray){ kArray=dArray.Length;}
		}
		/// <summary>
		/// Fills sDrive from index 1 with the root names of ready drives that are not CD-ROM and do
		/// not start with A or B; kDrive is the number stored.
		/// </summary>
		public static void DriveList(out int kDrive,out string [] sDrive)
		{
			kDrive=0;
			
			// Get a list of DriveInfo objects
			DriveInfo[] drives = DriveInfo.GetDrives();
			// The array holds at least ten slots and one more than the drive count, so index 0
			// plus every drive fits; the first ten slots are set to empty strings, so unused
			// entries read as "".
			string [] sLine=new string [Math.Max(10,drives.Length+1)];
			sLine[0]="";
			sLine[1]="";
			sLine[2]="";
			sLine[3]="";
			sLine[4]="";
			sLine[5]="";
			sLine[6]="";
			sLine[7]="";
			sLine[8]="";
			sLine[9]="";
			sDrive=sLine;

			// Add each ready drive.
			foreach (DriveInfo drive in drives)
			{
				// Reject floppy Disk drives
				if(drive.Name[0]=='A' || drive.Name[0]=='a' || drive.Name[0]=='B' || drive.Name[0]=='b'){}else
				if(drive.IsReady==true && (drive.DriveType!=DriveType.CDRom))
				{
					// Pre-increment keeps the first accepted drive at index 1 and leaves index 0
					// empty.
					kDrive=kDrive+1;
					sDrive[kDrive]=drive.Name;
				}
			}
		}
		/// <summary>
		/// Splits sLine on seps and returns the non-empty pieces in sPart[1..k], growing sPart as
		/// needed. Example with seps {' '} and kPart 2: "  12 ab  7" trims to "12 ab  7" and splits
		/// to "12","ab","","7"; the empty piece is skipped, sPart grows to length 4, and the result
		/// is k=3 with "12","ab","7" at indices 1 to 3.
		/// </summary>
		public static void ShareString(string sLine, int kPart,char [] seps,out int k,out string [] sPart)
		{
			k=0; 
			sPart=new string [kPart];
			int nChar;
			
			if(kPart<1)
			{MessageBox.Show("Index array ShareString"); return;}
			string [] sDeco=new string [kPart];

			// Trimming first stops leading or trailing separators from producing empty pieces at
			// the ends.
			sLine =sLine.Trim();
			sDeco=sLine.Split(seps);

			foreach(string s in sDeco)
			{
				nChar=s.Length;
				if(nChar!=0 && s!="")
				{
					k=k+1;
					// Resizing to k+1 keeps index k in range, since element 0 is never used.
					if(k>=sPart.Length){Array.Resize(ref sPart,k+1);}
					sPart[k]=s;
				}
			}
		}
		/// <summary>
		/// Fills indices 0 to 15 of both arrays with a brush and a pen of the same colour, so both
		/// arrays need at least 16 entries; indices 0 and 1 are both black. Each call creates new
		/// GDI+ objects that the caller then holds.
		/// </summary>
		public static void SetColour(SolidBrush [] brColor,Pen [] pnColor)
		{
			brColor[0] = new SolidBrush(System.Drawing.Color.Black);
			pnColor[0] = new Pen(System.Drawing.Color.Black);

			brColor[1] = new SolidBrush(System.Drawing.Color.Black);
			pnColor[1] = new Pen(System.Drawing.Color.Black);

			brColor[2] = new SolidBrush(System.Drawing.Color.Red);
			pnColor[2] = new Pen(System.Drawing.Color.Red);

			brColor[3] = new SolidBrush(System.Drawing.Color.Green);
			pnColor[3] = new Pen(System.Drawing.Color.Green);

			brColor[4] = new SolidBrush(System.Drawing.Color.Blue);
			pnColor[4] = new Pen(System.Drawing.Color.Blue);

			brColor[5] = new SolidBrush(System.Drawing.Color.Magenta);
			pnColor[5] = new Pen(System.Drawing.Color.Magenta);

			brColor[6] = new SolidBrush(System.Drawing.Color.Cyan);
			pnColor[6] = new Pen(System.Drawing.Color.Cyan);

			brColor[7] = new SolidBrush(System.Drawing.Color.Yellow);
			pnColor[7] = new Pen(System.Drawing.Color.Yellow);

			brColor[8] = new SolidBrush(System.Drawing.Color.Brown);
			pnColor[8] = new Pen(System.Drawing.Color.Brown);

			brColor[9] = new SolidBrush(System.Drawing.Color.Gray);
			pnColor[9] = new Pen(System.Drawing.Color.Gray);

			brColor[10] = new SolidBrush(System.Drawing.Color.Orange);
			pnColor[10] = new Pen(System.Drawing.Color.Orange);

			brColor[11] = new SolidBrush(System.Drawing.Color.Pink);
			pnColor[11] = new Pen(System.Drawing.Color.Pink);

			brColor[12] = new SolidBrush(System.Drawing.Color.Sienna);
			pnColor[12] = new Pen(System.Drawing.Color.Sienna);

			brColor[13] = new SolidBrush(System.Drawing.Color.Violet);
			pnColor[13] = new Pen(System.Drawing.Color.Violet);

			brColor[14] = new SolidBrush(System.Drawing.Color.Gold);
			pnColor[14] = new Pen(System.Drawing.Color.Gold);

			brColor[15] = new SolidBrush(System.Drawing.Color.Olive);
			pnColor[15] = new Pen(System.Drawing.Color.Olive);
		}
		/// <summary>
		/// Scans a point symbol file and stores, for each record from index 1, the record number
		/// parsed from its leading string, the user number and the height; kSymbPnt is the count. A
		/// record is a string and a code int, then for code 0 an int, string, two doubles, two
		/// ints, a repeat count of double-double-int triples and a repeat count of int triples; for
		/// a positive code two ints, a string, an int, a string, two doubles and two ints. Variable
		/// parts are read only to move past them.
		/// </summary>
		public static void PointSymbLoad(string fsymbPnt,out int kSymbPnt,int [] numRec,
			int [] numUser,int [] heiSymb)
		{	
			string sRead="";
			kSymbPnt=0;
			if(File.Exists(fsymbPnt))
			{
				int sCode;

				FileStream fStr=new FileStream(fsymbPnt,FileMode.Open,FileAccess.Read);
				BinaryReader bnr=new BinaryReader(fStr);
				try
				{
					// Read records until end of file.
					while((sRead=bnr.ReadString())!=null)
					{
						int n,m,rec,user,height,nUse,nUseInscr,kColor,kTypeLine,iColInscr,kDen;
						double xBegSymb,yBegSymb,xDens,yDens;
						// Convert.ToInt32 throws on text that is not an integer, which ends the
						// scan through the catch block with the records counted so far.
						rec=Convert.ToInt32(sRead);
						sCode=bnr.ReadInt32();
						// The user number sits right after the code in both layouts; here it is
						// the first field, while for a positive code it follows two ints and a
						// string.
						if(sCode==0)
						{
							user=bnr.ReadInt32();
							sRead=bnr.ReadString();
							xBegSymb=bnr.ReadDouble();
							yBegSymb=bnr.ReadDouble();
							iColInscr=bnr.ReadInt32();
							height=bnr.ReadInt32();
							nUse=bnr.ReadInt32();
							if(nUse>0)
							{
								for(m=1; m<=nUse; m++)
								{
									xDens=bnr.ReadDouble();
									yDens=bnr.ReadDouble();
									kDen=bnr.ReadInt32();
								}
							}
							nUseInscr=bnr.ReadInt32();
							if(nUseInscr>0)
							{
								for(m=1; m<=nUseInscr; m++)
								{
									iColInscr=bnr.ReadInt32();
									kTypeLine=bnr.ReadInt32();
									n=bnr.ReadInt32();
								}
							}
							kSymbPnt=kSymbPnt+1;
							heiSymb[kSymbPnt]=height;
							numRec[kSymbPnt]=rec;
							numUser[kSymbPnt]=user;
						}
						// Only the code decides which layout follows, so a wrong code misaligns
						// every later read.
						if(sCode>0)
						{
							kColor=bnr.ReadInt32();
							kTypeLine=bnr.ReadInt32();
							sRead=bnr.ReadString();
							user=bnr.ReadInt32();
							sRead=bnr.ReadString();
							xBegSymb=bnr.ReadDouble();
							yBegSymb=bnr.ReadDouble();
							iColInscr=bnr.ReadInt32();
							height=bnr.ReadInt32();
							kSymbPnt=kSymbPnt+1;
							heiSymb[kSymbPnt]=height;
							numRec[kSymbPnt]=rec;
							numUser[kSymbPnt]=user;
						}
					}
				}
				catch(Exception e2)
				{
					// Reaching the end of the stream throws inside ReadString, so this handler is
					// the normal way the loop ends; kSymbPnt keeps the records completed before
					// it.
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					bnr.Close();
					fStr.Close();
				}
			}
		}
		/// <summary>
		/// Reads a line symbol library: a header of two ints (record count and a height value),
		/// then that many fixed-layout records, each stored at index i of the parallel arrays from
		/// 1 upward. Every array must have at least kSymbLine+1 entries.
		/// </summary>
		public static void LineSymbolLoad(string fSymbLine,out int kSymbLine, out int hSymbLine, 
			string [] sSymbLine,int [] x1Line, int [] y1Line, int [] x2Line, int [] y2Line, 
			int [] xDescr, int [] yDescr, int [] x1Dens, int [] y1Dens, 
			int [] x1Sign, int [] y1Sign, int [] x2Sign, int [] y2Sign, int [] n1Sign, int [] n2Sign, 
			int [] iStyle1, int [] iStyle2, int [] iWidth1, int [] iWidth2,
			int [] nColLine, int [] nItem, int [] itemLoc, int [] nBaseSymb,
			string [] sInscr, double [] hInscr, int [] iColInscr, int [] iDensity)
		{	
			kSymbLine=0; hSymbLine=0;
			int i=1;
			if(File.Exists(fSymbLine))
			{
				FileStream fStr=new FileStream(fSymbLine,FileMode.Open,FileAccess.Read);
				BinaryReader bnr=new BinaryReader(fStr);
				try
				{
					// Read records 
					kSymbLine=bnr.ReadInt32();
					// The field order in the loop below is the file layout: a name, 22 ints in the
					// listed order, the inscription string, its double height, then two more ints.
					hSymbLine=bnr.ReadInt32();
					
					for(i=1; i<=kSymbLine; i++)
					{
						sSymbLine[i]=bnr.ReadString();


						x1Line[i]=bnr.ReadInt32();
						y1Line[i]=bnr.ReadInt32();
						x2Line[i]=bnr.ReadInt32();
						y2Line[i]=bnr.ReadInt32();
						xDescr[i]=bnr.ReadInt32();
						yDescr[i]=bnr.ReadInt32();

						x1Dens[i]=bnr.ReadInt32();
						y1Dens[i]=bnr.ReadInt32();
					
						x1Sign[i]=bnr.ReadInt32();
						y1Sign[i]=bnr.ReadInt32();
						x2Sign[i]=bnr.ReadInt32();
						y2Sign[i]=bnr.ReadInt32();
						n1Sign[i]=bnr.ReadInt32();
						n2Sign[i]=bnr.ReadInt32();

						iStyle1[i]=bnr.ReadInt32();
						iStyle2[i]=bnr.ReadInt32();
						iWidth1[i]=bnr.ReadInt32();
						iWidth2[i]=bnr.ReadInt32();
					
						nColLine[i]=bnr.ReadInt32();
						nItem[i]=bnr.ReadInt32();
						itemLoc[i]=bnr.ReadInt32();

						nBaseSymb[i]=bnr.ReadInt32();
					
						sInscr[i]=bnr.ReadString();
						hInscr[i]=bnr.ReadDouble();
						iColInscr[i]=bnr.ReadInt32();
						iDensity[i]=bnr.ReadInt32();
					}
				}
				catch(Exception e2)
				{
					// i is the record being read when the failure happened, so i-1 counts only
					// fully read records; fields of the partial record may already be written into
					// the arrays.
					kSymbLine=i-1;
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					bnr.Close();
					fStr.Close();
				}
			}
		}
		/// <summary>
		/// Copies a point symbol file record by record to fsymbPnt2, reading each field and writing
		/// it back with the same type and order, so the output has the same layout as the one
		/// PointSymbLoad reads. Any existing output file is deleted first.
		/// </summary>
		public static void PointSymbolCopy(string fsymbPnt1,string fsymbPnt2)
		{	
			string sRead1,sRead2,sRead="";
			if(File.Exists(fsymbPnt1))
			{
				int height,rec,kColor,nLine,kTypeLine;
				int xDescr,yDescr,nUse,nUseInscr,kDen,iColInscr,kk;
				int sCode;
				double xBegSymb, yBegSymb,xDens,yDens;

				FileStream fStr1=new FileStream(fsymbPnt1,FileMode.Open,FileAccess.Read);
				BinaryReader bnr1=new BinaryReader(fStr1);
				FileStream fStr2;
				try
				{
					// If deleting or creating the output fails, the already opened input is closed
					// before the exception is rethrown, so no reader stays open.
					if(File.Exists(fsymbPnt2)){File.Delete(fsymbPnt2); }
					fStr2=new FileStream(fsymbPnt2,FileMode.CreateNew);
				}
				catch
				{
					bnr1.Close();
					fStr1.Close();
					throw;
				}
				BinaryWriter bnr2=new BinaryWriter(fStr2);
				try
				{
					// Read records until end of file.
					while((sRead1=bnr1.ReadString())!=null)
					{
						// The leading string and code are written before the branch because both
						// record layouts start with them.
						sCode=bnr1.ReadInt32();
						bnr2.Write(sRead1);
						bnr2.Write(sCode);
						if(sCode==0)
						{
							rec=bnr1.ReadInt32();
							sRead2=bnr1.ReadString();
							xBegSymb=bnr1.ReadDouble();
							yBegSymb=bnr1.ReadDouble();
							iColInscr=bnr1.ReadInt32();
							height=bnr1.ReadInt32();
							nUse=bnr1.ReadInt32();
							bnr2.Write(rec);
							bnr2.Write(sRead2);
							bnr2.Write(xBegSymb);
							bnr2.Write(yBegSymb);
							bnr2.Write(iColInscr);
							bnr2.Write(height);
							bnr2.Write(nUse);
							if(nUse>0)
							{
								for(kk=1; kk<=nUse; kk++)
								{
									xDens=bnr1.ReadDouble();
									yDens=bnr1.ReadDouble();
									kDen=bnr1.ReadInt32();
									bnr2.Write(xDens);
									bnr2.Write(yDens);
									bnr2.Write(kDen);
								}
							}
							nUseInscr=bnr1.ReadInt32();
							bnr2.Write(nUseInscr);
							if(nUseInscr>0)
							{
								for(kk=1; kk<=nUseInscr; kk++)
								{
									xDescr=bnr1.ReadInt32();
									yDescr=bnr1.ReadInt32();
									nLine=bnr1.ReadInt32();
									bnr2.Write(xDescr);
									bnr2.Write(yDescr);
									bnr2.Write(nLine); 
								}
							}
						}
						if(sCode>0)
						{
							kColor=bnr1.ReadInt32();
							kTypeLine=bnr1.ReadInt32();
							sRead2=bnr1.ReadString();
							rec=bnr1.ReadInt32();
							sRead=bnr1.ReadString();
							xBegSymb=bnr1.ReadDouble();
							yBegSymb=bnr1.ReadDouble();
							iColInscr=bnr1.ReadInt32();
							height=bnr1.ReadInt32();
							bnr2.Write(kColor);
							bnr2.Write(kTypeLine);
							bnr2.Write(sRead2);
							bnr2.Write(rec);
							bnr2.Write(sRead);
							bnr2.Write(xBegSymb);
							bnr2.Write(yBegSymb);
							bnr2.Write(iColInscr);
							bnr2.Write(height);
						}
					}
				}
				catch(Exception e2)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					bnr1.Close();
					fStr1.Close();
					bnr2.Close();
					fStr2.Close();
				}
			}
		}
		/// <summary>
		/// Copies a line item file record by record to fitemLine2 with the same field order. A
		/// record is a string and a code; for code 0 two doubles, two ints, a count and that many
		/// int triples; for a positive code two ints, a string, two doubles and two ints.
		/// PolyItemCopy reads and writes the same layout.
		/// </summary>
		public static void LineItemCopy(string fitemLine1,string fitemLine2)
		{	
			string sRead="";
			string sRead1="";
			if(File.Exists(fitemLine1))
			{
				int kType,kTypeLine,nLabel,nLabel2,nn;
				int xDescr,yDescr,kDen,kk;
				int sCode;
				double xBeg, yBeg;

				FileStream fStr1=new FileStream(fitemLine1,FileMode.Open,FileAccess.Read);
				BinaryReader bnr1=new BinaryReader(fStr1);
				FileStream fStr2;
				try
				{
					if(File.Exists(fitemLine2)){File.Delete(fitemLine2); }
					fStr2=new FileStream(fitemLine2,FileMode.CreateNew);
				}
				catch
				{
					bnr1.Close();
					fStr1.Close();
					throw;
				}
				BinaryWriter bnr2=new BinaryWriter(fStr2);
				try
				{
					// Read records until end of file.
					while((sRead1=bnr1.ReadString())!=null)
					{
						sCode=bnr1.ReadInt32();
						bnr2.Write(sRead1);
						bnr2.Write(sCode);


						if(sCode==0)
						{
							xBeg=bnr1.ReadDouble();
							yBeg=bnr1.ReadDouble();
							kTypeLine=bnr1.ReadInt32();
							kType=bnr1.ReadInt32();
							bnr2.Write(xBeg);
							bnr2.Write(yBeg);
							bnr2.Write(kTypeLine);
							bnr2.Write(kType);

							nn=bnr1.ReadInt32();
							bnr2.Write(nn);
							if(nn>0)
							{
								for(kk=1; kk<=nn; kk++)
								{
									xDescr=bnr1.ReadInt32();
									yDescr=bnr1.ReadInt32();
									kDen=bnr1.ReadInt32();
									bnr2.Write(xDescr);
									bnr2.Write(yDescr);
									bnr2.Write(kDen);
								}
							}
						}

						if(sCode>0)
						{
							nLabel=bnr1.ReadInt32();
							nLabel2=bnr1.ReadInt32();
							sRead=bnr1.ReadString();
							xBeg=bnr1.ReadDouble();
							yBeg=bnr1.ReadDouble();
							kTypeLine=bnr1.ReadInt32();
							kType=bnr1.ReadInt32();
							bnr2.Write(nLabel);
							bnr2.Write(nLabel2);
							bnr2.Write(sRead);
							bnr2.Write(xBeg);
							bnr2.Write(yBeg);
							bnr2.Write(kTypeLine);
							bnr2.Write(kType);
						}
					}
				}
				catch(Exception e2)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					bnr1.Close();
					fStr1.Close();
					bnr2.Close();
					fStr2.Close();
				}
			}
		}

		/// <summary>
		/// Same record layout and copy steps as LineItemCopy, applied to polygon item files.
		/// </summary>
		public static void PolyItemCopy(string fitemPoly1,string fitemPoly2)
		{	
			string sRead="";
			string sRead1="";
			if(File.Exists(fitemPoly1))
			{
				int kType,kTypeLine,nLabel,nLabel2,nn;
				int xDescr,yDescr,kDen,kk;
				int sCode;
				double xBeg, yBeg;

				FileStream fStr1=new FileStream(fitemPoly1,FileMode.Open,FileAccess.Read);
				BinaryReader bnr1=new BinaryReader(fStr1);
				FileStream fStr2;
				try
				{
					if(File.Exists(fitemPoly2)){File.Delete(fitemPoly2); }
					fStr2=new FileStream(fitemPoly2,FileMode.CreateNew);
				}
				catch
				{
					bnr1.Close();
					fStr1.Close();
					throw;
				}
				BinaryWriter bnr2=new BinaryWriter(fStr2);
				try
				{

					// Read records until end of file.
					while((sRead1=bnr1.ReadString())!=null)
					{
						sCode=bnr1.ReadInt32();
						bnr2.Write(sRead1);
						bnr2.Write(sCode);
						if(sCode==0)
						{
							xBeg=bnr1.ReadDouble();
							yBeg=bnr1.ReadDouble();
							kTypeLine=bnr1.ReadInt32();
							kType=bnr1.ReadInt32();
							bnr2.Write(xBeg);
							bnr2.Write(yBeg);
							bnr2.Write(kTypeLine);
							bnr2.Write(kType);

							nn=bnr1.ReadInt32();
							bnr2.Write(nn);
							if(nn>0)
							{
								for(kk=1; kk<=nn; kk++)
								{
									xDescr=bnr1.ReadInt32();
									yDescr=bnr1.ReadInt32();
									kDen=bnr1.ReadInt32();
									bnr2.Write(xDescr);
									bnr2.Write(yDescr);
									bnr2.Write(kDen);
								}
							}
						}

						if(sCode>0)
						{
							nLabel=bnr1.ReadInt32();
							nLabel2=bnr1.ReadInt32();
							sRead=bnr1.ReadString();
							xBeg=bnr1.ReadDouble();
							yBeg=bnr1.ReadDouble();
							kTypeLine=bnr1.ReadInt32();
							kType=bnr1.ReadInt32();
							bnr2.Write(nLabel);
							bnr2.Write(nLabel2);
							bnr2.Write(sRead);
							bnr2.Write(xBeg);
							bnr2.Write(yBeg);
							bnr2.Write(kTypeLine);
							bnr2.Write(kType);
						}
					}
				}
				catch(Exception e2)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					bnr1.Close();
					fStr1.Close();
					bnr2.Close();
					fStr2.Close();
				}
			}
		}
		/// <summary>
		/// Fits the map rectangle (x1,y1)-(x2,y2) into 80 percent of the window and centres it,
		/// returning pixels per map unit, map units per pixel and the window position of the map
		/// origin. Example: a 1000x800 window gives Wsc 800, Hsc 640, Wsv 56, Hsv 48; a map 0..400
		/// by 0..200 gives scales 2 and 3.2, so scaleToWin is 2, scaleToGeo 0.5, xBegWin 56 and
		/// yBegWin 568.
		/// </summary>
		public static void CoorWin(double x1,double y1,double x2,double y2,int iWidth,int iHeight,
											out double scaleToWin,out double scaleToGeo,					
											out double xBegX,out double yBegY,
											out double xEndX,out double yEndY,
											out int xBegWin,out int yBegWin,
											out int xEndWin,out int yEndWin,out int iCond)
		{
			int Wsc, Hsc, Wsv, Hsv;
			double scaleW=0;
			double scaleH=0;
			scaleToWin=scaleToGeo=0;
			xBegX=yBegY=xEndX=yEndY=0;
			xBegWin=yBegWin=0;
			xEndWin=yEndWin=0;
			iCond=0;
			
			// Control of data
			if(double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
			{MessageBox.Show("CoorWin-Problem of data"); iCond=-99;return;}
			
			// Map Coordinates
			xBegX=x1;	yBegY=y1;	xEndX=x2;	yEndY=y2;
			
			// Canvas Coordinates  
			Wsc=Convert.ToInt32(0.8*iWidth);	Hsc=Convert.ToInt32(0.8*iHeight);
			// The margins are 7 percent of the usable width and 7.5 percent of the usable height;
			// Convert.ToInt32 rounds, with halves going to the even integer.
			Wsv=Convert.ToInt32(0.07*Wsc);	Hsv=Convert.ToInt32(0.075*Hsc);
			
			// Canvas step scale
			scaleW=Wsc/(x2-x1); scaleH=Hsc/(y2-y1);
			// The smaller of the two axis scales is kept so the whole extent fits in both
			// directions with the same scale on x and y.
			if(scaleW>=scaleH){scaleToWin=scaleH;}
			if(scaleH>scaleW){scaleToWin=scaleW;}

			// Coordinates win
			xEndWin=Convert.ToInt32(Wsv+scaleToWin*(x2-x1));
			yEndWin=Convert.ToInt32(Hsv+scaleToWin*(y2-y1));
			// This yEndWin is only used to derive scaleToGeo; it is replaced by Hsv below, the top
			// pixel row of the map.
			scaleW=(x2-x1)/(xEndWin-Wsv); scaleH=(y2-y1)/(yEndWin-Hsv);
			if(scaleW>=scaleH){scaleToGeo=scaleH;}
			if(scaleH>scaleW){scaleToGeo=scaleW;}

			// coorWin
			xBegWin=Wsv+Convert.ToInt32((Wsc-(x2-x1)*scaleToWin)/2);
			// Window y grows downward, so the map's lower edge y1 maps to the larger pixel value:
			// bottom margin plus height minus half the unused height, 48+640-120=568 in the
			// example.
			yBegWin=Hsv+Hsc-Convert.ToInt32((Hsc-(y2-y1)*scaleToWin)/2);
			yEndWin=Hsv;
		}
		/// <summary>
		/// Converts map coordinates to window pixels with the values from CoorWin; y is subtracted
		/// because window y grows downward. Example: (100,50) with scale 2, origin (56,568) gives
		/// (256,468).
		/// </summary>
		public static void XYtoWIN(double xCur,double yCur,double scaleToWin,double xBegX,double yBegY,
			int xBegWin,int yBegWin,out int xWin,out int yWin)
		{
			xWin=yWin=0;
			if(double.IsNaN(xCur) || double.IsNaN(yCur))
			{MessageBox.Show("Problem of data"); return;}

			xWin=Convert.ToInt32(xBegWin+(xCur-xBegX)*scaleToWin);
			yWin=Convert.ToInt32(yBegWin-(yCur-yBegY)*scaleToWin);
		}
		/// <summary>
		/// Inverse of XYtoWIN using scaleToGeo: pixel (256,468) with scale 0.5 and origin (56,568)
		/// returns (100,50).
		/// </summary>
		public static void WINtoXY(int xWin,int yWin,double scaleToGeo,double xBegX,double yBegY,
			int xBegWin,int yBegWin,out double xCur,out double yCur)
		{
			xCur=yCur=0;
			if(double.IsNaN(scaleToGeo))
			{MessageBox.Show("Problem of data"); return;}

			xCur=xBegX+(xWin-xBegWin)*scaleToGeo;
			yCur=yBegY+(yBegWin-yWin)*scaleToGeo;
		}
		/// <summary>
		/// Sets iCond to -99 unless sText parses as a real number; tText holds the value when iCond
		/// stays 0.
		/// </summary>
		public static void CheckText(string sText,out double tText,out int iCond)
		{	
			// Control of text for real number
			tText=0; iCond=0;
			char chTag='.'; char chMin='-'; char chPlus='+';
			for(int k=0; k<sText.Length; k++)
			{
				// A sign is allowed only as the first character; any later character must be a
				// digit or a dot, so exponents, commas and spaces fail.
				if(k==0 && (sText[k]==chMin || sText[k]==chPlus)){} else
				if(!Char.IsDigit(sText[k]) && sText[k]!=chTag) {iCond=-99; break;}
			}
			if(iCond==0)
			{
				// The character check lets through strings such as "", "-" or "1.2.3"; TryParse
				// with the invariant culture rejects them and reads the dot as the decimal
				// separator regardless of system locale.
				if(!double.TryParse(sText,System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture,out tText)){iCond=-99;}
			}
		}
		/// <summary>
		/// Builds an editing grid for a symbol of wSign by hSign units at sPixel units per cell: kx
		/// and ky line positions in ixPix and iyPix, and kPxy cells stored row by row from index 1
		/// in the four corner arrays. ix1Grid to iy2Grid return the grid bounds. On an early return
		/// the counts stay 0 and the bounds keep their 999999 and -999999 starting values.
		/// </summary>
		public static void GridCreate(int iParam,int iWidth,int iHeight,
			double wSign,double hSign,double sPixel,
			out int kx,int [] ixPix,out int ky,int [] iyPix,out int kPxy,
			double [] x1Pix,double [] y1Pix,double [] x2Pix,double [] y2Pix,
			out int ix1Grid,out int iy1Grid,out int ix2Grid,out int iy2Grid,int pixWid,int pixHei)
		{
			kPxy=0; kx=0; ky=0; ix1Grid=999999; iy1Grid=999999; ix2Grid=-999999; iy2Grid=-999999;
			int i=15,j=15,k=0,m=0,Wsc,Hsc;
			int wPix,hPix,ic,jc;
			double x1,y1,x2,y2;

			// Screen
			Wsc=iWidth/3; Hsc=iHeight/3; 

			// Symbols wider or taller than 90 cells, or over 3600 cells in total, are refused with
			// a warning.
			wPix=Convert.ToInt32(wSign/sPixel); hPix=Convert.ToInt32(hSign/sPixel);
			if(wPix>90 || hPix>90)
			{
				MessageBox.Show("Decrease size of symbol","Grid creation",MessageBoxButtons.OK,MessageBoxIcon.Warning); return;
			}
			if(wPix*hPix>3600)
			{
				MessageBox.Show("Decrease size of symbol","Grid creation",MessageBoxButtons.OK,MessageBoxIcon.Warning); return;
			}
			// The cell size i steps through 13, 11, 9, 7 and stops at the first value whose grid
			// width wPix*i is below a third of the window width, or at 5 if none fits. Example:
			// window width 900 gives 300; with wPix 30, 390 and 330 are too big and 270 fits, so i
			// is 9.
			for(int ii=1; ii<=10; ii++)
			{
				i=i-2;
				if(i==5){break;}
				if(Wsc<=wPix*i){continue;}else {break;}
			}
			for(int jj=1; jj<=10; jj++)
			{
				j=j-2;
				if(j==5){break;}
				if(Hsc<=hPix*j){continue;}else {break;}
			}
			// Both sizes become the smaller one, so cells are square.
			if(i<j){j=i;}
			if(j<i){i=j;}
						
			// X array
			kx=wPix+1;
			// Grid lines are placed right-aligned against pixWid, with a further 10-pixel margin
			// unless iParam is 2, 3 or 4. Example: pixWid 800, kx 31, i 9 gives a first line at
			// 502 and a last at 772.
			ic=pixWid-(kx+1)*i-10;
			if(iParam==2){	ic=pixWid-(kx+1)*i;}
			if(iParam==3){	ic=pixWid-(kx+1)*i;}
			if(iParam==4){	ic=pixWid-(kx+1)*i;}
			ixPix[1]=ic; 
			for(k=2; k<=kx; k++)
			{
				ic=ic+i;
				ixPix[k]=ic;
			}
			// Y array
			ky=hPix+1;
			// Horizontal lines start 20 pixels from the top and step down by j.
			jc=20;
			iyPix[1]=jc; 
			for(m=2; m<=ky; m++)
			{
				jc=jc+j;
				iyPix[m]=jc;
			}

			// Minimum and Maximum value
			for(k=1; k<=kx; k++)
			{
				if(ixPix[k]<ix1Grid){ix1Grid=ixPix[k];}
				if(ixPix[k]>ix2Grid){ix2Grid=ixPix[k];}
			}
			for(m=1; m<=ky; m++)
			{
				if(iyPix[m]<iy1Grid){iy1Grid=iyPix[m];}
				if(iyPix[m]>iy2Grid){iy2Grid=iyPix[m];}
			}

			// Pixels
			for(m=2; m<=ky; m++)
			{
				// Each cell spans two neighbouring lines, so kx-1 by ky-1 cells are produced,
				// wPix*hPix in total.
				y1=1.0*iyPix[m-1]; y2=1.0*iyPix[m];
				for(k=2; k<=kx; k++)
				{
					x1=1.0*ixPix[k-1]; x2=1.0*ixPix[k];
					kPxy=kPxy+1;
					x1Pix[kPxy]=x1; y1Pix[kPxy]=y1; x2Pix[kPxy]=x2; y2Pix[kPxy]=y2;
				}
			}
		}
		/// <summary>
		/// Draws kx vertical grey lines from the first to the last y position and ky horizontal
		/// lines from the first to the last x position, using the arrays from GridCreate; the pen
		/// is disposed after drawing.
		/// </summary>
		public static void GridDraw(System.Windows.Forms.PaintEventArgs e,int kx,int [] ixPix,int ky,int [] iyPix)
		{
			Graphics g=e.Graphics;
			int ix,iy,ix1,iy1;
			Pen penGrid=new Pen(Color.Gray,1);
			
			// Vertical line
			iy=iyPix[1]; iy1=iyPix[ky];
			for(int i=1; i<=kx; i++)
			{
				ix=ixPix[i]; ix1=ixPix[i];
				g.DrawLine(penGrid,ix,iy,ix1,iy1);
			}

			// Horizontal line
			ix=ixPix[1]; ix1=ixPix[kx];
			for(int i=1; i<=ky; i++)
			{
				iy=iyPix[i]; iy1=iyPix[i];
				g.DrawLine(penGrid,ix,iy,ix1,iy1);
			}
			penGrid.Dispose();
		}
		/// <summary>
		/// Rewrites fsymbPnt from fPointPixel, copying exactly kSymbPnt records and replacing the
		/// user number and description of record nSel with iUser and ssDescript. The replacement
		/// applies only when the record's layout matches iLong: code 0 with iLong 0, or a positive
		/// code with iLong above 0.
		/// </summary>
		public static void SymbolUpdate(string fsymbPnt,string fPointPixel,int kSymbPnt,
			int nSel,string sDefault,int iLong,int iUser,string ssDescript)
		{	
			string sRead="";
			string sRead1="";
			string sRead2="";
			if(File.Exists(fPointPixel))
			{
				// The target is deleted before the source is opened, so on failure it is restored
				// below by copying the whole source over it.
				if(File.Exists(fsymbPnt)){File.Delete(fsymbPnt); }
				int height,rec,nLine,nLabel,nLabel2;
				int xDescr,yDescr,nUse,nUseInscr,kDen,iColInscr,kk;
				int sCode;
				double xBegSymb, yBegSymb,xDens,yDens;

				FileStream fStr2=new FileStream(fsymbPnt,FileMode.CreateNew);
				BinaryWriter bnr2=new BinaryWriter(fStr2);
				FileStream fStr1;
				try
				{
					fStr1=new FileStream(fPointPixel,FileMode.Open,FileAccess.Read);
				}
				catch
				{
					bnr2.Close();
					fStr2.Close();
					throw;
				}
				BinaryReader bnr1=new BinaryReader(fStr1);
				bool lFail=false;
				try
				{
					// Read records until end of file.
					for(int ii=1; ii<=kSymbPnt; ii++)
					{
						sRead1=bnr1.ReadString();
						sCode=bnr1.ReadInt32();
						bnr2.Write(sRead1);
						bnr2.Write(sCode);

						if(sCode==0)
						{
							rec=bnr1.ReadInt32();
							sRead=bnr1.ReadString();
							xBegSymb=bnr1.ReadDouble();
							yBegSymb=bnr1.ReadDouble();
							iColInscr=bnr1.ReadInt32();
							height=bnr1.ReadInt32();
							nUse=bnr1.ReadInt32();
							if(ii==nSel && iLong==0)
							{
								rec=iUser;
								sRead=ssDescript;
							}
							bnr2.Write(rec);
							bnr2.Write(sRead);
							bnr2.Write(xBegSymb);
							bnr2.Write(yBegSymb);
							bnr2.Write(iColInscr);
							bnr2.Write(height);
							bnr2.Write(nUse);

							if(nUse>0)
							{
								for(kk=1; kk<=nUse; kk++)
								{
									xDens=bnr1.ReadDouble();
									yDens=bnr1.ReadDouble();
									kDen=bnr1.ReadInt32();
									bnr2.Write(xDens);
									bnr2.Write(yDens);
									bnr2.Write(kDen);
								}
							}
							nUseInscr=bnr1.ReadInt32();
							bnr2.Write(nUseInscr);
							if(nUseInscr>0)
							{
								for(kk=1; kk<=nUseInscr; kk++)
								{
									xDescr=bnr1.ReadInt32();
									yDescr=bnr1.ReadInt32();
									nLine=bnr1.ReadInt32();
									bnr2.Write(xDescr);
									bnr2.Write(yDescr);
									bnr2.Write(nLine);
								}
							}
						}

						if(sCode>0)
						{
							nLabel=bnr1.ReadInt32();
							nLabel2=bnr1.ReadInt32();
							sRead2=bnr1.ReadString();
							rec=bnr1.ReadInt32();
							sRead=bnr1.ReadString();
							xBegSymb=bnr1.ReadDouble();
							yBegSymb=bnr1.ReadDouble();
							iColInscr=bnr1.ReadInt32();
							height=bnr1.ReadInt32();
							if(ii==nSel && iLong>0)
							{	
								rec=iUser;
								sRead=ssDescript;
							}
							bnr2.Write(nLabel);
							bnr2.Write(nLabel2);
							bnr2.Write(sRead2);
							bnr2.Write(rec);
							bnr2.Write(sRead);
							bnr2.Write(xBegSymb);
							bnr2.Write(yBegSymb);
							bnr2.Write(iColInscr);
							bnr2.Write(height);
						}
					}
				}
				catch(Exception e2)
				{
					Console.WriteLine("The Read operation failed as expected.");
					lFail=true;
				}
					bnr1.Close();
					fStr1.Close();
					bnr2.Close();
					fStr2.Close();
				// Both files are closed before the restore copy, since File.Copy cannot overwrite
				// a file that is still open.
				if(lFail)
				{
					File.Copy(fPointPixel,fsymbPnt,true);
					MessageBox.Show("Symbol library update failed","Symbol update",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
			}
		}
		/// <summary>
		/// Fills one rectangle per group of five points in xSqu and ySqu, at each group's first
		/// point (indices 1, 6, 11 and so on) with the brush numCol selects. Width and height come
		/// from the first group only and apply to all; kSqu/5 drops leftover points.
		/// </summary>
		public static void DrawGrid(System.Windows.Forms.PaintEventArgs e,
			int kSqu,double [] xSqu,double [] ySqu,int [] numCol,SolidBrush [] brColor)
		{
			Graphics g=e.Graphics;
			int ix,iy;
			int wid=Convert.ToInt32(xSqu[4]-xSqu[1]);
			int hei=Convert.ToInt32(ySqu[2]-ySqu[1]); 

			int kz=kSqu/5;
			int j=-4;
			int kColor;
			for(int i=1; i<=kz; i++)
			{
				j=j+5;
				ix=Convert.ToInt32(xSqu[j]);
				iy=Convert.ToInt32(ySqu[j]);
				kColor=numCol[j];
				SolidBrush brFill=brColor[kColor];
				g.FillRectangle(brFill,ix,iy,wid,hei);
			}
		}
		/// <summary>
		/// Prints a symbol at (ixh,iyh): first a white background as large as the furthest pixel
		/// offsets, then each pixel as a 1x1 rectangle, in its own colour when iPrintCol is
		/// positive or black when it is 0. Nothing is drawn when kPixel is 0.
		/// </summary>
		public static void Print_SignDraw(System.Drawing.Printing.PrintPageEventArgs e,
			int ixh,int iyh,int kPixel,int [] ixSqu,int [] iySqu,int [] nColor,
			SolidBrush [] brColor,int iPrintCol)
		{
			Graphics g=e.Graphics;
			int ix,iy;
			ix=iy=0;
		
			if(kPixel==0) {return;}
			for(int i=1; i<=kPixel; i++)
			{
				if(ixSqu[i]>ix){ix=ixSqu[i];}
				if(iySqu[i]>iy){iy=iySqu[i];}
			}

			Brush brW=Brushes.White;
			// The background starts one pixel up and left of the origin and covers up to the
			// largest offsets.
			g.FillRectangle(brW,ixh-1,iyh-1,ix+1,iy+1);

			int icolour;
			if(iPrintCol>0)
			{
				for(int i=1; i<=kPixel; i++)
				{
					ix=ixh+ixSqu[i];
					iy=iyh+iySqu[i];
					// Colour indices above 15 fall back to 1, the black entry SetColour fills,
					// since only indices 0 to 15 are set there.
					icolour=nColor[i]; if(icolour>15){icolour=1;}
					SolidBrush br=brColor[icolour];
					g.FillRectangle(br,ix,iy,1,1);
				}
			}
			if(iPrintCol==0)
			{
				for(int i=1; i<=kPixel; i++)
				{
					ix=ixh+ixSqu[i];
					iy=iyh+iySqu[i];
					icolour=nColor[i]; if(icolour>15){icolour=1;}
					Brush br=Brushes.Black;
					g.FillRectangle(br,ix,iy,1,1);
				}
			}
		}
		/// <summary>
		/// Screen version of Print_SignDraw: clears the symbol area to white, then draws every
		/// pixel in its brColor colour. Colour indices are used as given, so each nColor entry must
		/// be a filled index of brColor.
		/// </summary>
		public static void SignDraw(System.Windows.Forms.PaintEventArgs e,int ixh,int iyh,int kPixel,int [] ixSqu,
			int [] iySqu,int [] nColor,SolidBrush [] brColor)
		{
			Graphics g=e.Graphics;
			int ix,iy;
			ix=iy=0;
			for(int i=1; i<=kPixel; i++)
			{
				if(ixSqu[i]>ix){ix=ixSqu[i];}
				if(iySqu[i]>iy){iy=iySqu[i];}
			}
			// With kPixel 0 the offsets stay 0 and only a 1x1 white square at (ixh-1,iyh-1) is
			// filled.
			g.FillRectangle(Brushes.White,ixh-1,iyh-1,ix+1,iy+1);

			int icolour;
			for(int i=1; i<=kPixel; i++)
			{
				ix=ixh+ixSqu[i];
				iy=iyh+iySqu[i];
				icolour=nColor[i];
				SolidBrush br=brColor[icolour];
				g.FillRectangle(br,ix,iy,1,1);
			}
		}
	}
}
