/*
 * Builds the program's file paths from drive-root marker files, and reads, writes and edits binary
 * symbol-description and item files whose records sit in class-level arrays at index 1 onward.
 * FilePath must run before FilesRemove, because that method deletes files through path fields that
 * only FilePath sets. The symbol files share one layout: an int record count, an int height, then
 * that many records with a fixed field order. The code that reads and the code that writes a given
 * kind of file must keep that order identical. Read failures are written to the console, and the
 * loaders then trim the count to the records they read in full.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
	public partial class MyClass
	{
		public int kVert;
		public int kSymbLine, kPolySymb, kItemPoly, kProfSymb;
		public int kItemProf;
		public int kSymbPnt;
		public int kPntPlus;
		public int kTriang;
		public int kPntInput;
		public double xmin, ymin, xmax, ymax, zmin, zmax;
		public int kHeight;
		public int kLine, kItemCoord, kBorder, kVertex, kSplit;
		public int kCrossSect;
		public double azCross;
		public double dCross;
		public int kPntGrid, kPntMerge;
		public double hSect;
		public int kAdd;
		public int kxGrid, kyGrid;
		public double shagGrid, tolGrid, RelativeScale, sSech;
		public int kTinGrid;
		public int kTinMerge;
		public int kArchive;
		public int kBordOper;
		/// <summary>
		/// Drive roots filled by MiningGeometry.DriveList; FilePath reads only indices 1 to kDrive.
		/// </summary>
		string[] sDrive = new string[255];
		int kDrive;
		public int GeoCount, FinalGeoCount;
		public int TacheometryCount, kMeasur, kTwo;
		public int kStation;
		public double statHeig;
		public int kAver, DifferenceCount;
		public double HorAngle1, HorAngle2, VerAngle, VerAngle1, VerAngle2;
		public double dist1, dist2;
		public double EndElevationDiff, HeightDiff2, HeightDiffTotal;
		public int kMiddle, kzAver;
		public double HeightCorrection;
		public int nZero, kName;
		public double DeltaX, DeltaY;
		public double Azimuth, dir;
		public int kZero, kNode, kPlus, AdditionalCount;
		public int kLineTopo, kLineDop;
		public long nMod;
		public int nLeft, nRight;
		private double xMod1, yMod1, xMod2, yMod2;
		private double zMod1, zMod2;
		public int kCamera, kChange, nChange;
		public int numApprox;
		private int mColor;

		/// <summary>
		/// Works in three stages. It takes the symbol folder from the first drive root whose
		/// BrSymbol\brDrive.drv can be read, then the common folder from BrMining\brdrv.dat, then
		/// the project number from brproj.dat in that folder. The project folder is comPath +
		/// "BrProj" + number. It returns early if no brdrv.dat is found, if reading it fails, or if
		/// the project number is missing or zero; the fields that would have been set later keep
		/// their earlier values.
		/// </summary>
		public void FilePath()
		{
			MiningGeometry.DriveList(out kDrive, out sDrive);

			tmpSymb = "";
			// Starts at 1 to match how the drive list is indexed. If no drive has the marker, the
			// symbol paths below are never assigned.
			for (int m1 = 1; m1 <= kDrive; m1++) {
				tmpSymb = sDrive[m1] + "BrSymbol\\brDrive.drv";
				if ((File.Exists(tmpSymb))) {
					var fst = new FileStream(tmpSymb, FileMode.Open, FileAccess.Read);
					var bnr = new BinaryReader(fst);
					try {
						pathSymbol = bnr.ReadString();
					} catch (Exception e) {
						Console.WriteLine("The Read operation failed as expected.");
						// A failed read moves on to the next drive; the finally block still closes
						// this drive's reader first.
						continue;
					} finally {
						bnr.Close();
						fst.Close();
					}
					fsymbPnt = pathSymbol + "brsymb.pnt";
					fsymbLine = pathSymbol + "brsymb.lin";
					fsymbPoly = pathSymbol + "brsymb.pol";
					fitemLine = pathSymbol + "britem.lin";
					fitemPoly = pathSymbol + "britem.pol";
					fsymbProf = pathSymbol + "brsymb.crs";
					fitemProf = pathSymbol + "britem.crs";
					// The first readable marker wins, so drive order decides which symbol folder
					// is used.
					break;
				}
			}

			tmpStr = "";
			// When no drive has the file, tmpStr ends up holding the last candidate, which is why
			// existence is tested again after the loop.
			for (int m1 = 1; m1 <= kDrive; m1++) {
				tmpStr = (sDrive[m1] + "BrMining\\brdrv.dat");
				if ((File.Exists(tmpStr))) {
					break;
				}
			}

			if (!(File.Exists(tmpStr))) {
				return;
			}
			var fst9 = new FileStream(tmpStr, FileMode.Open, FileAccess.Read);
			var bnr10 = new BinaryReader(fst9);
			try {
				// The names below are joined straight onto this string, so the stored path must
				// already end with a separator.
				comPath = bnr10.ReadString();
			} catch (Exception e) {
				Console.WriteLine("The Read operation failed as expected.");
				return;
			} finally {
				bnr10.Close();
				fst9.Close();
			}
			fAllProj = (comPath + "brall.dat");
			fileProj = (comPath + "brproj.dat");
			fileAdd = (comPath + "bradd.dat");
			fileProcess = (comPath + "fproc.pro");
			filePixel = (comPath + "fpixel.dat");
			ftmpPoly = (comPath + "ftmp.pol");
			fPntLine = (comPath + "fpntline.dat");
			fstoreMining = (comPath + "brmining.dat");
			fileCross = (comPath + "brcross.dat");
			fmainProc = (comPath + "fmain.pro");
			fProblem = (comPath + "brProblem");
			fPointPixel = comPath + "brpix.pnt";
			fPolyPixel = comPath + "brpix.pol";
			fLinePixel = comPath + "brpix.lin";
			fstoreCam = comPath + "brcamera.dat";
			fbaseOrient = comPath + "brorient.dat";
			fbaseDtm = comPath + "brdtm.dat";
			fstoreGeo = comPath + "brgeo.dat";
			filePixel = comPath + "fpixel.dat";
			fProblem = comPath + "brProblem";
			fPntLine = comPath + "fpntline.dat";
			fileControl = comPath + "fcontr.pro";
			fArchive = comPath + "brarchive.arh";
			fArchLayer = comPath + "brarchlay.arh";
			aeroBlock = comPath + "block.geo";

			// kProj stays 0 if brproj.dat is absent, cannot be read, or its first string is empty.
			// Any of these stops the method before the project paths are built.
			int kProj = 0;
			if ((File.Exists(fileProj))) {
				var fst30 = new FileStream(fileProj, FileMode.Open, FileAccess.Read);
				var bnr31 = new BinaryReader(fst30);
				try {
					sTmp = bnr31.ReadString();
					curProject = bnr31.ReadString();
					fst30.Close();
					bnr31.Close();

					if (sTmp != "") {
						// Text that is not a number makes Convert.ToInt32 throw; the catch takes
						// it and kProj stays 0.
						kProj = Convert.ToInt32(sTmp);
					}
				} catch (Exception e) {
					Console.WriteLine("The Read operation failed as expected.");
				} finally {
					fst30.Close();
					bnr31.Close();
				}
			}


			if (kProj == 0) {
				return;
			}
			// The folder name uses the stored text, not the parsed number; for example, a stored
			// "3" gives comPath + "BrProj3".
			curDirect = ("BrProj" + sTmp);
			minPath = (comPath + curDirect);

			// A failure to create the folder is only logged, and the paths below are assigned
			// anyway.
			try {
				if (!Directory.Exists(minPath)) {
					Directory.CreateDirectory((minPath));
				}
			} catch (Exception e) {
				Console.WriteLine("The create operation failed.");
			}
			// minPath has no trailing separator, so each name here starts with a backslash.
			fpointInscr = (minPath + "\\fpntInscr.pnt");
			finitPnt = (minPath + "\\fInitPnt.pnt");
			finitLine = (minPath + "\\fInitLine.lin");
			finitHeight = (minPath + "\\finitHeight.pnt");
			finitInscr = (minPath + "\\finitInscr.pnt");
			finitBorder = (minPath + "\\fInitBorder.lin");
			finitDist = (minPath + "\\finitDist.dat");
			finitTrian = (minPath + "\\finitTrian.tin");
			finitVertex = (minPath + "\\finitVertex.pnt");
			finitHoriz = (minPath + "\\finitHoriz.lin");
			fIzoline = (minPath + "\\fizoline.lin");
			fContour = (minPath + "\\fcontour.lin");
			fPntGrid = (minPath + "\\fpntgrid.pnt");
			fTinGrid = (minPath + "\\ftingrid.tin");
			fMergePnt = (minPath + "\\fmerge.pnt");
			fMergeTin = (minPath + "\\fmerge.tin");
			fMergeLine = (minPath + "\\fmerge.lin");
			fMergeInscr = (minPath + "\\finscr.mrg");
			fInfoGrid = (minPath + "\\finfogrid.dat");
			foperBorder = (minPath + "\\foperbord.lin");
			foperPnt = (minPath + "\\foperate.pnt");
			foperItems = (minPath + "\\foperate.itm");
			foperLine = (minPath + "\\foperate.lin");
			foperHeig = (minPath + "\\foperate.hgt");
			foperInscr = (minPath + "\\foperins.pnt");
			foperTrian = (minPath + "\\fopertin.tin");
			foperDist = (minPath + "\\foperdist.dat");
			foperVert = (minPath + "\\fopervert.pnt");
			foperHoriz = (minPath + "\\foperhor.lin");
			fileSplit = (minPath + "\\fsplit.pnt");
			finitItems = (minPath + "\\finitItem.itm");
			fileNode = (minPath + "\\fnode.nod");
			flineTopo = (minPath + "\\fline.top");
			fileLine = (minPath + "\\dtm.lin");
			fileGeo = (minPath + "\\fgeo.xyz");
			fgeoGeo = (minPath + "\\fgeoGeo.xyz");
			fGeoAll = (minPath + "\\fgeoall.pnt");
			filePoints = (minPath + "\\fpoint.pnt");
			flineLine = (minPath + "\\fline.pnt");
			fcalcPoint = (minPath + "\\fcalc.pnt");
			fileInscr = (minPath + "\\finscr.pnt");
			ftahPoint = (minPath + "\\ftah.pnt");
			fileDifer = (minPath + "\\fdifer.dif");
			fileCheck = (minPath + "\\fcheck.lin");
			fDoubtful = (minPath + "\\fdoubt.lin");
			fileSource = (minPath + "\\fsource.mea");
			fileForm = (minPath + "\\fform.lin");
			ferrorNode = (minPath + "\\ferror.nod");
			fpointFile = (minPath + "\\fpoint.add");
			flineFile = (minPath + "\\fline.add");
			fileAero = (minPath + "\\measure.mea");
			aeroStrip = (minPath + "\\strip.fot");
			aeroSource = (minPath + "\\fsource.src");
			difMeasure = (minPath + "\\difmea.dif");
			fotoStrip = (minPath + "\\fstrip.fot");
			freeBlock = (minPath + "\\frblock.fot");
			fileDoubt = (minPath + "\\fdoubt.dat");
			difModel = (minPath + "\\difmodel.dif");
			difTarget = (minPath + "\\diftarg.dif");
			fotoAero = (minPath + "\\coord.fot");
			difStrip = (minPath + "\\difstrip.dif");
			difStrip1 = (minPath + "\\difstrip1.dif");
			difStrip2 = (minPath + "\\difstrip2.dif");
			aerialPhoto = (minPath + "\\fmono.mea");
			frelOrient = (minPath + "\\forient.rel");
			curControl = (minPath + "\\curcontr.xyz");
			difControl = (minPath + "\\difcontr.dif");
			monoPhoto = (minPath + "\\filemono.mea");
			fallGeo = (minPath + "\\fallgeo.xyz");
			modRelative = (minPath + "\\fvzaim.mod");
			fotoModel = (minPath + "\\fotomod.mod");
			modelPhoto = (minPath + "\\fmodmono.mod");
			fGeoModel = (minPath + "\\fgeomod.xyz");
			stereoModel = (minPath + "\\fmodel.mea");
			modelStrip = (minPath + "\\modstrip.mod");
			fileModel = (minPath + "\\fmodel.mod");
			currentGeo = (minPath + "\\curgeo.xyz");
			fileNode = (minPath + "\\fnode.nod");
			flineTopo = (minPath + "\\fline.top");
			fGeoInscr = (minPath + "\\finscr.geo");
			fgeoPoly = (minPath + "\\fgeoPoly.pol");
			fgeoLine = (minPath + "\\geodtm.lin");
			fgeoNode = (minPath + "\\fgeonode.nod");
		}


		/// <summary>
		/// Layout per record: one string and then fifteen ints, stored at index m1 in the
		/// polygon-symbol arrays. When the file is absent, both outputs are 0. The arrays must be
		/// longer than the stored count. An index past their end throws, and the catch below treats
		/// it like a truncated file.
		/// </summary>
		public void PolySymbolLoad(string fileSymbPoly, out int kPolySymb, out int hSymbPoly)
		{

			kPolySymb = 0;
			hSymbPoly = 0;
			if ((File.Exists(fileSymbPoly))) {
				var fst = new FileStream(fileSymbPoly, FileMode.Open, FileAccess.Read);
				var bnr = new BinaryReader(fst);
				int m1 = 1;
				try {
					kPolySymb = bnr.ReadInt32();
					hSymbPoly = bnr.ReadInt32();
					for (m1 = 1; m1 <= kPolySymb; m1++) {
						sPolySymb[m1] = bnr.ReadString();
						npSign1[m1] = bnr.ReadInt32();
						xpSign1[m1] = bnr.ReadInt32();
						ypSign1[m1] = bnr.ReadInt32();
						xpSymb[m1] = bnr.ReadInt32();
						ypSymb[m1] = bnr.ReadInt32();
						npItem[m1] = bnr.ReadInt32();
						xpItem[m1] = bnr.ReadInt32();
						ypItem[m1] = bnr.ReadInt32();
						xpDescr[m1] = bnr.ReadInt32();
						ypDescr[m1] = bnr.ReadInt32();
						npSign2[m1] = bnr.ReadInt32();
						xpSign2[m1] = bnr.ReadInt32();
						ypSign2[m1] = bnr.ReadInt32();
						nBackCol[m1] = bnr.ReadInt32();
						nOneSymb[m1] = bnr.ReadInt32();
					}
				} catch (Exception e) {
					Console.WriteLine("The Read operation failed as expected.");
					// m1 is the record that was being read when the failure happened, so the count
					// becomes the number of complete records. For example, a header count of 10
					// with a failure inside record 4 gives 3, and a failure inside the header
					// gives 0.
					kPolySymb = m1 - 1;
				} finally {
					bnr.Close();
					fst.Close();
				}
			}
		}


		/// <summary>
		/// Deletes four working files through paths that FilePath sets. Each delete is guarded by
		/// an existence check, so missing files are skipped.
		/// </summary>
		public void FilesRemove()
		{
			if ((File.Exists(fileLine))) {
				File.Delete((fileLine));
			}
			if ((File.Exists(fileProcess))) {
				File.Delete((fileProcess));
			}
			if ((File.Exists(finitInscr))) {
				File.Delete((finitInscr));
			}
			if ((File.Exists(finitBorder))) {
				File.Delete((finitBorder));
			}
		}


		/// <summary>
		/// Deletes every file directly inside curDir and then the folder itself. Directory.Delete
		/// without the recursive flag needs an empty folder, so a remaining subfolder makes it
		/// throw to the caller.
		/// </summary>
		public void DeleteProject(string curDir)
		{
			if ((Directory.Exists(curDir))) {
				nameFiles = Directory.GetFiles((curDir));
				// Length is never below zero, so this branch runs for every existing folder; an
				// empty folder gives zero passes.
				if (nameFiles.Length > - 1) {
					for (int m1 = 0; m1 <= nameFiles.Length - 1; m1++) {
						if ((File.Exists(nameFiles[m1]))) {
							File.Delete((nameFiles[m1]));
						}
					}
				} else if (nameFiles.Length > - 1) {
					MessageBox.Show("Manually delete", curDir);
					return;
				}
			}
			if ((Directory.Exists(curDir))) {
				Directory.Delete((curDir));
			}
		}


		/// <summary>
		/// Reads every record from the source into the shared polygon-symbol arrays, then writes
		/// them to the destination in the same order. As a side effect, the arrays end up holding
		/// the source's records. The source is opened before the destination is touched.
		/// </summary>
		public void PolySymbolCopy(string fsymbPoly1, string fsymbPoly2)
		{
			if ((File.Exists(fsymbPoly1))) {
				int nSymb = 0;
				int hSymbPoly = 0;
				var fst = new FileStream(fsymbPoly1, FileMode.Open, FileAccess.Read);
				var bnr = new BinaryReader(fst);

				// Removing the old destination is required, because FileMode.CreateNew throws if
				// the file already exists.
				if ((File.Exists(fsymbPoly2))) {
					File.Delete((fsymbPoly2));
				}
				var fst40 = new FileStream(fsymbPoly2, FileMode.CreateNew);
				var bnr41 = new BinaryWriter(fst40);

				try {
					nSymb = bnr.ReadInt32();
					hSymbPoly = bnr.ReadInt32();
					for (int m1 = 1; m1 <= nSymb; m1++) {
						sPolySymb[m1] = bnr.ReadString();
						npSign1[m1] = bnr.ReadInt32();
						xpSign1[m1] = bnr.ReadInt32();
						ypSign1[m1] = bnr.ReadInt32();
						xpSymb[m1] = bnr.ReadInt32();
						ypSymb[m1] = bnr.ReadInt32();
						npItem[m1] = bnr.ReadInt32();
						xpItem[m1] = bnr.ReadInt32();
						ypItem[m1] = bnr.ReadInt32();
						xpDescr[m1] = bnr.ReadInt32();
						ypDescr[m1] = bnr.ReadInt32();
						npSign2[m1] = bnr.ReadInt32();
						xpSign2[m1] = bnr.ReadInt32();
						ypSign2[m1] = bnr.ReadInt32();
						nBackCol[m1] = bnr.ReadInt32();
						nOneSymb[m1] = bnr.ReadInt32();
					}
					bnr41.Write((int) nSymb);
					bnr41.Write((int) hSymbPoly);
					for (int m1 = 1; m1 <= nSymb; m1++) {
						bnr41.Write((string) sPolySymb[m1]);
						bnr41.Write((int) npSign1[m1]);
						bnr41.Write((int) xpSign1[m1]);
						bnr41.Write((int) ypSign1[m1]);
						bnr41.Write((int) xpSymb[m1]);
						bnr41.Write((int) ypSymb[m1]);
						bnr41.Write((int) npItem[m1]);
						bnr41.Write((int) xpItem[m1]);
						bnr41.Write((int) ypItem[m1]);
						bnr41.Write((int) xpDescr[m1]);
						bnr41.Write((int) ypDescr[m1]);
						bnr41.Write((int) npSign2[m1]);
						bnr41.Write((int) xpSign2[m1]);
						bnr41.Write((int) ypSign2[m1]);
						bnr41.Write((int) nBackCol[m1]);
						bnr41.Write((int) nOneSymb[m1]);
					}
				} catch (Exception e) {
					Console.WriteLine("The Read operation failed as expected.");
					// The writer is closed before the partial destination is deleted, because an
					// open handle blocks deletion. The second Close in finally has no further
					// effect.
					bnr41.Close(); fst40.Close();
					File.Delete(fsymbPoly2);
					// Rethrows with the original stack, so callers see the real cause after
					// cleanup.
					throw;
				} finally {
					bnr.Close();
					fst.Close();
					bnr41.Close();
					fst40.Close();
				}
			}
		}


		/// <summary>
		/// Follows the same read-all-then-write pattern as PolySymbolCopy, using the line-symbol
		/// arrays. Each record is a string, twenty-two ints, a string, a double and two ints, in
		/// this order on both sides.
		/// </summary>
		public void LineSymbolCopy(string fsymbLine1, string fsymbLine2)
		{

			if ((File.Exists(fsymbLine1))) {
				int nSymb = 0;
				int hSymbLine = 0;
				var fst = new FileStream(fsymbLine1, FileMode.Open, FileAccess.Read);
				var bnr = new BinaryReader(fst);

				if ((File.Exists(fsymbLine2))) {
					File.Delete((fsymbLine2));
				}
				// Created only after any old copy is deleted, because CreateNew refuses an
				// existing file.
				var fst42 = new FileStream(fsymbLine2, FileMode.CreateNew);
				var bnr43 = new BinaryWriter(fst42);

				try {
					nSymb = bnr.ReadInt32();
					hSymbLine = bnr.ReadInt32();
					for (int m1 = 1; m1 <= nSymb; m1++) {
						sSymbLine[m1] = bnr.ReadString();
						x1Line[m1] = bnr.ReadInt32();
						y1Line[m1] = bnr.ReadInt32();
						x2Line[m1] = bnr.ReadInt32();
						y2Line[m1] = bnr.ReadInt32();
						xDescr[m1] = bnr.ReadInt32();
						yDescr[m1] = bnr.ReadInt32();
						x1Dens[m1] = bnr.ReadInt32();
						y1Dens[m1] = bnr.ReadInt32();
						x1Sign[m1] = bnr.ReadInt32();
						y1Sign[m1] = bnr.ReadInt32();
						x2Sign[m1] = bnr.ReadInt32();
						y2Sign[m1] = bnr.ReadInt32();
						n1Sign[m1] = bnr.ReadInt32();
						n2Sign[m1] = bnr.ReadInt32();
						iStyle1[m1] = bnr.ReadInt32();
						iStyle2[m1] = bnr.ReadInt32();
						iWidth1[m1] = bnr.ReadInt32();
						iWidth2[m1] = bnr.ReadInt32();
						nColLine[m1] = bnr.ReadInt32();
						nItem[m1] = bnr.ReadInt32();
						itemLoc[m1] = bnr.ReadInt32();
						nBaseSymb[m1] = bnr.ReadInt32();
						sInscr[m1] = bnr.ReadString();
						hInscr[m1] = bnr.ReadDouble();
						iColInscr[m1] = bnr.ReadInt32();
						iDensity[m1] = bnr.ReadInt32();
					}
					bnr43.Write((int) nSymb);
					bnr43.Write((int) hSymbLine);
					for (int m1 = 1; m1 <= nSymb; m1++) {
						bnr43.Write((string) sSymbLine[m1]);
						bnr43.Write((int) x1Line[m1]);
						bnr43.Write((int) y1Line[m1]);
						bnr43.Write((int) x2Line[m1]);
						bnr43.Write((int) y2Line[m1]);
						bnr43.Write((int) xDescr[m1]);
						bnr43.Write((int) yDescr[m1]);
						bnr43.Write((int) x1Dens[m1]);
						bnr43.Write((int) y1Dens[m1]);
						bnr43.Write((int) x1Sign[m1]);
						bnr43.Write((int) y1Sign[m1]);
						bnr43.Write((int) x2Sign[m1]);
						bnr43.Write((int) y2Sign[m1]);
						bnr43.Write((int) n1Sign[m1]);
						bnr43.Write((int) n2Sign[m1]);
						bnr43.Write((int) iStyle1[m1]);
						bnr43.Write((int) iStyle2[m1]);
						bnr43.Write((int) iWidth1[m1]);
						bnr43.Write((int) iWidth2[m1]);
						bnr43.Write((int) nColLine[m1]);
						bnr43.Write((int) nItem[m1]);
						bnr43.Write((int) itemLoc[m1]);
						bnr43.Write((int) nBaseSymb[m1]);
						bnr43.Write((string) sInscr[m1]);
						bnr43.Write((double) hInscr[m1]);
						bnr43.Write((int) iColInscr[m1]);
						bnr43.Write((int) iDensity[m1]);
					}
				} catch (Exception e) {
					Console.WriteLine("The Read operation failed as expected.");
					bnr43.Close(); fst42.Close();
					// A destination that failed partway is removed so that no truncated symbol
					// file remains, and the error goes on to the caller.
					File.Delete(fsymbLine2);
					throw;
				} finally {
					bnr.Close();
					fst.Close();
					bnr43.Close();
					fst42.Close();
				}
			}
		}


		/// <summary>
		/// Fills five built-in profile symbols at indices 1 to 5 of the caller's arrays. The
		/// entries differ only in nprSign1 (1 to 5) and nprSign2 (95 to 99). Only symbProf is
		/// checked: MiningGeometry.stringArray returns a value in n, and a value below 9 aborts
		/// with a message. The other arrays must also reach index 5.
		/// </summary>
		public void ProfDescription(out int kProfSymb, string[] symbProf, int[] nprSign1, int[] nprItem, int[] nprSign2, int[] nprBackCol, int[] nprTxtCol, double[] hprFont, string[] sprInscr, double[] kOneProf)
		{
			kProfSymb = 0;
			int n = 999999;
			MiningGeometry.stringArray(symbProf, ref n);
			if ((n < 9)) {
				MessageBox.Show("Index array DescribeProf");
				return;
			}
			//  Symbol N 1
			symbProf[1] = "User's description";
			nprSign1[1] = 1;
			nprItem[1] = 0;
			nprSign2[1] = 95;
			nprBackCol[1] = 10;
			nprTxtCol[1] = 0;
			hprFont[1] = 2;
			sprInscr[1] = "abcd";
			kOneProf[1] = 5;
			//  Symbol N 2
			symbProf[2] = "User's description";
			nprSign1[2] = 2;
			nprItem[2] = 0;
			nprSign2[2] = 96;
			nprBackCol[2] = 10;
			nprTxtCol[2] = 0;
			hprFont[2] = 2;
			sprInscr[2] = "abcd";
			kOneProf[2] = 5;
			//  Symbol N 3
			symbProf[3] = "User's description";
			nprSign1[3] = 3;
			nprItem[3] = 0;
			nprSign2[3] = 97;
			nprBackCol[3] = 10;
			nprTxtCol[3] = 0;
			hprFont[3] = 2;
			sprInscr[3] = "abcd";
			kOneProf[3] = 5;
			//  Symbol N 4
			symbProf[4] = "User's description";
			nprSign1[4] = 4;
			nprItem[4] = 0;
			nprSign2[4] = 98;
			nprBackCol[4] = 10;
			nprTxtCol[4] = 0;
			hprFont[4] = 2;
			sprInscr[4] = "abcd";
			kOneProf[4] = 5;
			//  Symbol N 5
			symbProf[5] = "User's description";
			nprSign1[5] = 5;
			nprItem[5] = 0;
			nprSign2[5] = 99;
			nprBackCol[5] = 10;
			nprTxtCol[5] = 0;
			hprFont[5] = 2;
			sprInscr[5] = "abcd";
			kOneProf[5] = 5;
			// The count is set only at the end, so the early return leaves it at 0.
			kProfSymb = 5;
		}


		/// <summary>
		/// Puts one row per symbol. yCoord starts one step above yBegin, so the first row lands
		/// exactly on yBegin. With yBegin 20 and hSymbol 15, rows fall at 20, 35 and 50. The x
		/// columns are fixed at 5, 30, 80, 120 and 275. The limit n comes from
		/// MiningGeometry.intArray on the symbol arrays, and a count above it aborts.
		/// </summary>
		public void ProfSymbCoord(int yBegin, int hSymbol, int kProfSymb, ref int[] xprSign1, ref int[] yprSign1, ref int[] xprSymbol, ref int[] yprSymbol, ref int[] xprItem, ref int[] yprItem, ref int[] xprDescr, ref int[] yprDescr, ref int[] xprSign2, ref int[] yprSign2)
		{
			int yCoord = yBegin - hSymbol;
			int n = 999999;
			MiningGeometry.intArray(xprSymbol, ref n);
			MiningGeometry.intArray(yprSymbol, ref n);
			if ((kProfSymb > n)) {
				MessageBox.Show("Index array ProfSymbCoord");
				return;
			}
			for (int m1 = 1; m1 <= kProfSymb; m1++) {
				yCoord = yCoord + hSymbol;
				xprSign1[m1] = 5;
				yprSign1[m1] = yCoord;
				xprSymbol[m1] = 30;
				yprSymbol[m1] = yCoord;
				xprItem[m1] = 80;
				yprItem[m1] = yCoord;
				xprDescr[m1] = 120;
				yprDescr[m1] = yCoord;
				xprSign2[m1] = 275;
				yprSign2[m1] = yCoord;
			}
		}


		/// <summary>
		/// Writes the profile-symbol file from the class fields, not from arrays passed in. Field
		/// order matches ProfSymbolLoad: a string, fifteen ints, a double, a string and a double.
		/// Any old file is deleted first so that CreateNew succeeds. There is no catch, so a write
		/// error reaches the caller after finally closes the streams.
		/// </summary>
		public void ProfSymbolKeep(int kProfSymb, string fileSymbProf, int hSymbProf)
		{
			if ((File.Exists(fileSymbProf))) {
				File.Delete((fileSymbProf));
			}
			var fst = new FileStream(fileSymbProf, FileMode.CreateNew);
			var bnr = new BinaryWriter(fst);
			try {
			bnr.Write((int) kProfSymb);
			bnr.Write((int) hSymbProf);
			for (int m1 = 1; m1 <= kProfSymb; m1++) {
				// Every inscription is reset to this fixed text before it is written, so the file
				// and the array both hold it whatever was there before.
				sprInscr[m1] = "abcd";
				bnr.Write((string) sProfSymb[m1]);
				bnr.Write((int) nprSign1[m1]);
				bnr.Write((int) xprSign1[m1]);
				bnr.Write((int) yprSign1[m1]);
				bnr.Write((int) xprSymb[m1]);
				bnr.Write((int) yprSymb[m1]);
				bnr.Write((int) nprItem[m1]);
				bnr.Write((int) xprItem[m1]);
				bnr.Write((int) yprItem[m1]);
				bnr.Write((int) xprDescr[m1]);
				bnr.Write((int) yprDescr[m1]);
				bnr.Write((int) nprSign2[m1]);
				bnr.Write((int) xprSign2[m1]);
				bnr.Write((int) yprSign2[m1]);
				bnr.Write((int) nprBackCol[m1]);
				bnr.Write((int) nprTxtCol[m1]);
				bnr.Write((double) hprFont[m1]);
				bnr.Write((string) sprInscr[m1]);
				bnr.Write((double) kOneProf[m1]);
			}
			} finally {
				bnr.Close();
				fst.Close();
			}
		}


		/// <summary>
		/// kProfSymb is passed by ref, so when the file is absent the caller's count stays as it
		/// was, while hSymbProf becomes 0.
		/// </summary>
		public void ProfSymbolLoad(ref int kProfSymb, string fileSymbProf, out int hSymbProf)
		{

			hSymbProf = 0;

			if ((File.Exists(fileSymbProf))) {
				var fst = new FileStream(fileSymbProf, FileMode.Open, FileAccess.Read);
				var bnr = new BinaryReader(fst);
				int m1 = 1;
				try {
					kProfSymb = bnr.ReadInt32();
					hSymbProf = bnr.ReadInt32();
					for (m1 = 1; m1 <= kProfSymb; m1++) {
						sProfSymb[m1] = bnr.ReadString();
						nprSign1[m1] = bnr.ReadInt32();
						xprSign1[m1] = bnr.ReadInt32();
						yprSign1[m1] = bnr.ReadInt32();
						xprSymb[m1] = bnr.ReadInt32();
						yprSymb[m1] = bnr.ReadInt32();
						nprItem[m1] = bnr.ReadInt32();
						xprItem[m1] = bnr.ReadInt32();
						yprItem[m1] = bnr.ReadInt32();
						xprDescr[m1] = bnr.ReadInt32();
						yprDescr[m1] = bnr.ReadInt32();
						nprSign2[m1] = bnr.ReadInt32();
						xprSign2[m1] = bnr.ReadInt32();
						yprSign2[m1] = bnr.ReadInt32();
						nprBackCol[m1] = bnr.ReadInt32();
						nprTxtCol[m1] = bnr.ReadInt32();
						hprFont[m1] = bnr.ReadDouble();
						sprInscr[m1] = bnr.ReadString();
						kOneProf[m1] = bnr.ReadDouble();
					}
				} catch (Exception e) {
					Console.WriteLine("The Read operation failed as expected.");
					// Trims the count to the records read in full, in the same way as
					// PolySymbolLoad.
					kProfSymb = m1 - 1;
				} finally {
					bnr.Close();
					fst.Close();
				}
			}
		}


		/// <summary>
		/// Recomputes only the y values and leaves x as it is, using two columns chosen by
		/// xprSign1. Entries below 300 go in column one and entries above 300 in column two, and
		/// each column starts again at yBegin. For example, x values of 5, 5 and 320 with yBegin 20
		/// and hSymbol 15 give y values of 20, 35 and 20. An entry at exactly 300 keeps its old y.
		/// </summary>
		public void ChangeProfCoord(int yBegin, int hSymbol, int kProfSymb, ref int[] xprSign1, ref int[] yprSign1, ref int[] xprSymbol, ref int[] yprSymbol, ref int[] xprItem, ref int[] yprItem, ref int[] xprDescr, ref int[] yprDescr, ref int[] xprSign2, ref int[] yprSign2)
		{
			int yCoord = yBegin - hSymbol;
			int n = 999999;
			MiningGeometry.intArray(xprSymbol, ref n);
			MiningGeometry.intArray(yprSymbol, ref n);
			if ((kProfSymb > n)) {
				MessageBox.Show("Index array PolySymbCoord");
				return;
			}

			// information about profile symbols
			// first stage for columns number 1
			for (int m1 = 1; m1 <= kProfSymb; m1++) {
				if ((xprSign1[m1] < 300)) {
					yCoord = yCoord + hSymbol;
					yprSign1[m1] = yCoord;
					yprSymbol[m1] = yCoord;
					yprItem[m1] = yCoord;
					yprDescr[m1] = yCoord;
					yprSign2[m1] = yCoord;
				}
			}
			// Resetting here makes the second column line up with the top of the first.
			yCoord = yBegin - hSymbol;
			// information about profile symbols
			// second stage for columns number 2
			for (int m1 = 1; m1 <= kProfSymb; m1++) {
				if ((xprSign1[m1] > 300)) {
					yCoord = yCoord + hSymbol;
					yprSign1[m1] = yCoord;
					yprSymbol[m1] = yCoord;
					yprItem[m1] = yCoord;
					yprDescr[m1] = yCoord;
					yprSign2[m1] = yCoord;
				}
			}
		}


		/// <summary>
		/// Drops the last item by rewriting fitemProf from the first kItemProf minus 1 records of
		/// filePixel. For example, 4 items become 3 copied records. With one item or none, the file
		/// is deleted and the count set to 0. If filePixel is missing, nothing changes. fitemProf
		/// is deleted before filePixel is opened, so the two paths must differ.
		/// </summary>
		public void ProfLastItem(ref int kItemProf, string fitemProf, string filePixel)
		{


			//  remove last feature
			int kItem = kItemProf;
			string sInscr = "";
			string sTmp22 = "";
			kItem = kItemProf;
			if ((kItem <= 1)) {
				if ((File.Exists(fitemProf))) {
					File.Delete((fitemProf));
				}
				kItemProf = 0;
				return;
			}
			if ((File.Exists(filePixel))) {
				kItem = kItemProf - 1;
				if ((File.Exists(fitemProf))) {
					File.Delete((fitemProf));
				}
				int nObj;
				int iModi;
				int ix;
				int iy;
				int iColor;
				int jj;
				int kPix;

				double ddd;
				double d1;
				double x1;
				double y1;

				var fst = new FileStream(fitemProf, FileMode.CreateNew);
				var bnr = new BinaryWriter(fst);
				var fst58 = new FileStream(filePixel, FileMode.Open, FileAccess.Read);
				var bnr59 = new BinaryReader(fst58);

				try {
					for (int m1 = 1; m1 <= kItem; m1++) {
						sTmp22 = bnr59.ReadString();
						nObj = bnr59.ReadInt32();
						bnr.Write((string) sTmp22);
						bnr.Write((int) nObj);
						// Kind-0 record: two doubles and two ints, then one more int giving the
						// number of int triples that follow.
						if ((nObj == 0)) {
							x1 = bnr59.ReadDouble();
							y1 = bnr59.ReadDouble();
							jj = bnr59.ReadInt32();
							kPix = bnr59.ReadInt32();
							bnr.Write((double) x1);
							bnr.Write((double) y1);
							bnr.Write((int) jj);
							bnr.Write((int) kPix);

							kPix = bnr59.ReadInt32();
							bnr.Write((int) kPix);
							if ((kPix > 0)) {
								for (int m2 = 1; m2 <= kPix; m2++) {
									iModi = bnr59.ReadInt32();
									iColor = bnr59.ReadInt32();
									ix = bnr59.ReadInt32();
									bnr.Write((int) iModi);
									bnr.Write((int) iColor);
									bnr.Write((int) ix);
								}
							}
						}
						// Positive kind: two ints, a string, two doubles and two ints. A negative
						// kind copies only the string and the kind.
						if ((nObj > 0)) {
							ix = bnr59.ReadInt32();
							iy = bnr59.ReadInt32();
							sInscr = bnr59.ReadString();
							ddd = bnr59.ReadDouble();
							d1 = bnr59.ReadDouble();
							jj = bnr59.ReadInt32();
							kPix = bnr59.ReadInt32();
							bnr.Write((int) ix);
							bnr.Write((int) iy);
							bnr.Write((string) sInscr);
							bnr.Write((double) ddd);
							bnr.Write((double) d1);
							bnr.Write((int) jj);
							bnr.Write((int) kPix);
						}
					}
				} catch (Exception e) {
					Console.WriteLine("The Read operation failed as expected.");
				}
				bnr59.Close();
				fst58.Close();
				bnr.Close();
				fst.Close();
				// The count is lowered even when the catch ran, so it can exceed the number of
				// records actually written.
				kItemProf = kItem;
			}
		}


		/// <summary>
		/// Reads records 1 to nSelect in sequence, overwriting the outputs as it goes, so the
		/// values returned come from record nSelect. Outputs its kind does not set keep values from
		/// earlier records. For example, kPix from an earlier polyline survives when the selected
		/// record is text. An nSelect of 0 returns all defaults.
		/// </summary>
		public void SelItemLine(string fitemLine, int nSelect, out int iLong, out int iWid, out int iHei, out int kPix, int[] ixSqu, int[] iySqu, int[] nColor, out string sTxt, out int mClr)
		{
			iLong = 0;
			iWid = 0;
			iHei = 0;
			kPix = 0;
			mClr = 0;
			sTxt = "";
			if ((nSelect == 0)) {
				return;
			}
			if ((File.Exists(fitemLine))) {
				var fst = new FileStream(fitemLine, FileMode.Open, FileAccess.Read);
				var bnr = new BinaryReader(fst);

				try {
					for (int m1 = 1; m1 <= nSelect; m1++) {
						bnr.ReadString();
						iLong = bnr.ReadInt32();
						if ((iLong == 0)) {
							// polyline
							bnr.ReadDouble();
							bnr.ReadDouble();
							iWid = bnr.ReadInt32();
							iHei = bnr.ReadInt32();
							kPix = bnr.ReadInt32();
							if ((kPix > 0)) {
								for (int m2 = 1; m2 <= kPix; m2++) {
									// Pixel triples fill the caller's arrays from index 1, so each
									// array must be longer than kPix.
									ixSqu[m2] = bnr.ReadInt32();
									iySqu[m2] = bnr.ReadInt32();
									nColor[m2] = bnr.ReadInt32();
								}
							}
						}
						if ((iLong > 0)) {
							// text
							bnr.ReadInt32();
							mClr = bnr.ReadInt32();
							sTxt = bnr.ReadString();
							bnr.ReadDouble();
							bnr.ReadDouble();
							iWid = bnr.ReadInt32();
							iHei = bnr.ReadInt32();
						}
					}
				} catch (Exception e) {
					// After a failed read, the outputs keep whatever was read before the failure,
					// and the streams are still closed below.
					Console.WriteLine("The Read operation failed as expected.");
				}
				bnr.Close();
				fst.Close();
			}
		}
	}
}
