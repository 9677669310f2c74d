/*
 * Menu jobs of the mining form: traverse, points, heights, TIN, contours, grids of differences,
 * merged DTM, cross-sections, mining lines, archive and photogrammetry steps. Each handler first
 * checks the project path and the files it needs. It then calls myMin and MiningGeometry routines
 * in a fixed order, passing data through myMin's shared arrays and binary files. Afterwards it
 * rebuilds the display with ShowClear, AddPoint, AddLine, ShowStatus and WindowCompute. curSurvey
 * decides which file set the Cur properties return, iMouse routes clicks on panel1 to the job that
 * asked for them, and JobPaint draws overlays selected by iCross, kGridShow, iContour and kTin.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
	public partial class MainMining
	{
		//----------------------------------------------------------
		// Traverse from field measurements ("Source Data" file)
		private void Traverse_Click(object sender, EventArgs e)
		{
			// Every step reports failure by a negative iCond, and each later step runs only when
			// the one before succeeded.
			int iCond;
			if (myMin.minPath == "") return;
			myMin.MeasurementInput(out iCond);
			if (iCond < 0 || !File.Exists(myMin.fileSource)) return;
			myMin.FormLine(out iCond);
			if (iCond < 0) return;
			myMin.LineTopology();
			ShowTraverse();
		}
		// adjusted traverse lines (fline.add) and their points
		internal void ShowTraverse()
		{
			// The file holds an Int32 line count, then for each line a skipped Int32, an Int32
			// point count n and n records of name, x, y, z. The points go into the Add arrays from
			// index 1 and are overwritten for each line, so each AddLine gets only its own line's
			// points. Without the file, the view is just cleared.
			ShowClear();
			if (File.Exists(myMin.flineFile))
			{
				FileStream fs = new FileStream(myMin.flineFile, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				int kLines = br.ReadInt32();
				for (int k = 1; k <= kLines; k++)
				{
					br.ReadInt32();
					int n = br.ReadInt32();
					for (int i = 1; i <= n; i++)
					{
						myMin.nameAdd[i] = br.ReadString();
						myMin.xAdd[i] = br.ReadDouble();
						myMin.yAdd[i] = br.ReadDouble();
						myMin.zAdd[i] = br.ReadDouble();
						AddPoint(myMin.xAdd[i], myMin.yAdd[i]);
					}
					AddLine(n, myMin.xAdd, myMin.yAdd);
				}
				br.Close();
				fs.Close();
				ShowStatus("Traverse: " + kLines + " lines, " + (kPnt + 1) + " points");
			}
			WindowCompute();
		}

		//----------------------------------------------------------
		// Current survey: initial (10) or operational (20), as MapMining chooses its files
		int curSurvey = 10;
		/// <summary>
		/// curSurvey 10 selects the finit files and any other value selects the foper files; the
		/// menu handlers only set 10 or 20.
		/// </summary>
		string CurPnt { get { return curSurvey == 10 ? myMin.finitPnt : myMin.foperPnt; } }
		string CurHeig { get { return curSurvey == 10 ? myMin.finitHeight : myMin.foperHeig; } }
		string CurLine { get { return curSurvey == 10 ? myMin.finitLine : myMin.foperLine; } }
		string CurItems { get { return curSurvey == 10 ? myMin.finitItems : myMin.foperItems; } }
		string CurBorder { get { return curSurvey == 10 ? myMin.finitBorder : myMin.foperBorder; } }
		string CurTriang { get { return curSurvey == 10 ? myMin.finitTrian : myMin.foperTrian; } }
		string CurVertex { get { return curSurvey == 10 ? myMin.finitVertex : myMin.foperVert; } }
		string CurHoriz { get { return curSurvey == 10 ? myMin.finitHoriz : myMin.foperHoriz; } }

		private void Initial_Click(object sender, EventArgs e)
		{
			// Only the choice and the menu checks change; the display keeps the old survey until
			// the next job reloads.
			curSurvey = 10;
			menuInitial.Checked = true;
			menuOperate.Checked = false;
		}
		private void Operate_Click(object sender, EventArgs e)
		{
			curSurvey = 20;
			menuInitial.Checked = false;
			menuOperate.Checked = true;
		}

		// work arrays of the DTM methods
		int kTin, kCent, iMouse, kNew;
		/// <summary>
		/// Clicked corners of a new triangle at indices 1 to 3, counted by kNew.
		/// </summary>
		double[] xNew = new double[10], yNew = new double[10];
		/// <summary>
		/// Scratch arrays of 300000 handed to MiningGeometry; Grid_Click and Merge_Click also park
		/// the operational TIN in xPik, yPik and zPik.
		/// </summary>
		int[] nDop1 = new int[300000], nDop2 = new int[300000], nDop3 = new int[300000], nPik = new int[300000];
		double[] xPik = new double[300000], yPik = new double[300000], zPik = new double[300000];
		int[] np1 = new int[300000], np2 = new int[300000], nIndex = new int[300000], na = new int[300000];
		double[] xDop = new double[300000], yDop = new double[300000], zDop = new double[300000];
		double[] xPol = new double[300000], yPol = new double[300000];
		double[] xa = new double[300000], ya = new double[300000], azim = new double[300000];

		//----------------------------------------------------------
		// All points measured from the traverse stations; control lines; photogrammetric control
		private void AllPoints_Click(object sender, EventArgs e)
		{
			// kGeoFin starts at -1 so the first known point lands at index 0, and it runs on
			// across all lines.
			int iCond, kAdd, kGeoFin = -1, kLineGeo;
			if (myMin.minPath == "" || !File.Exists(myMin.flineFile)) return;
			// known points: the adjusted traverse (fline.add); its legs are the lines
			FileStream fs = new FileStream(myMin.flineFile, FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(fs);
			int kLines = br.ReadInt32(), kLeg = 0;
			for (int k = 1; k <= kLines; k++)
			{
				br.ReadInt32();
				int n = br.ReadInt32();
				for (int i = 1; i <= n; i++)
				{
					kGeoFin++;
					myMin.nameFin[kGeoFin] = br.ReadString();
					myMin.xFin[kGeoFin] = br.ReadDouble();
					myMin.yFin[kGeoFin] = br.ReadDouble();
					myMin.zFin[kGeoFin] = br.ReadDouble();
					// A leg joins each point to the one before it on the same line only; the skip
					// at i == 1 keeps a line from joining the previous line's last point. For
					// example, lines of 3 and 2 points give indices 0 to 4 and kLeg = 3.
					if (i == 1) continue;
					kLeg++;
					myMin.namePnt1[kLeg] = myMin.nameFin[kGeoFin - 1];
					myMin.Point1X[kLeg] = myMin.xFin[kGeoFin - 1];
					myMin.Point1Y[kLeg] = myMin.yFin[kGeoFin - 1];
					myMin.namePnt2[kLeg] = myMin.nameFin[kGeoFin];
					myMin.EndX[kLeg] = myMin.xFin[kGeoFin];
					myMin.EndY[kLeg] = myMin.yFin[kGeoFin];
				}
			}
			br.Close();
			fs.Close();
			// kAdd comes back as the last zero-based index of the points written into the Add
			// arrays.
			myMin.AllPointsInput(out iCond, kGeoFin, myMin.nameFin, myMin.xFin, myMin.yFin, myMin.zFin, 0.0,
				out kAdd, myMin.nameAdd, myMin.xAdd, myMin.yAdd, myMin.zAdd, myMin.nUniq);
			if (iCond < 0 || kAdd < 0) return;
			// control points of the traverse (fgeoGeo.xyz) and the legs between them
			FileStream fs1 = new FileStream(myMin.fgeoGeo, FileMode.Open, FileAccess.Read);
			BinaryReader br1 = new BinaryReader(fs1);
			// Layout: Int32 count, then records of name, x, y, z and a skipped Int32, stored from
			// index 1.
			myMin.GeoCount = br1.ReadInt32();
			for (int i = 1; i <= myMin.GeoCount; i++)
			{
				myMin.nameGeo[i] = br1.ReadString();
				myMin.GeoX[i] = br1.ReadDouble();
				myMin.GeoY[i] = br1.ReadDouble();
				myMin.GeoZ[i] = br1.ReadDouble();
				br1.ReadInt32();
			}
			br1.Close();
			fs1.Close();
			// Line k of the kLineGeo selected lines has its ends at 2k-1 and 2k of xWork1 and
			// yWork1, as the drawing loop below reads them.
			myMin.GeoLineSelect(kLeg, myMin.namePnt1, myMin.Point1X, myMin.Point1Y, myMin.namePnt2, myMin.EndX, myMin.EndY,
				myMin.GeoCount, myMin.nameGeo, out kLineGeo, myMin.xWork1, myMin.yWork1);
			myMin.GeoSelect(out iCond);
			// the points become the current survey's points
			for (int i = 0; i <= kAdd; i++)
			{
				// Every point gets codes 1 and 0.
				myMin.namePnt[i] = myMin.nameAdd[i];
				myMin.PointX[i] = myMin.xAdd[i];
				myMin.PointY[i] = myMin.yAdd[i];
				myMin.PointZ[i] = myMin.zAdd[i];
				myMin.nCode1[i] = 1;
				myMin.nCode2[i] = 0;
			}
			// KeepPoints takes the last index and then the count, so kAdd and kAdd + 1.
			KeepPoints(kAdd, kAdd + 1);
			ShowClear();
			for (int i = 0; i <= kAdd; i++) AddPoint(myMin.xAdd[i], myMin.yAdd[i]);
			// Index 0 of each pair array is padding, because AddLine reads from 1.
			for (int k = 1; k <= kLineGeo; k++)
				AddLine(2, new double[] { 0, myMin.xWork1[2 * k - 1], myMin.xWork1[2 * k] },
					new double[] { 0, myMin.yWork1[2 * k - 1], myMin.yWork1[2 * k] });
			ShowStatus("All points: " + (kAdd + 1) + " points, " + kLineGeo + " control lines");
			WindowCompute();
		}
		void KeepPoints(int kPntPlus, int kPntInput)
		{
			// The extents and kHeight are scratch for KeepPntHeig and are dropped on return; only
			// the current survey's point and height file names decide where it works.
			double x1 = 0, y1 = 0, x2 = 0, y2 = 0, z1 = 0, z2 = 0;
			int kHeight = 0;
			MiningGeometry.KeepPntHeig(CurPnt, CurHeig, ref x1, ref y1, ref x2, ref y2, ref z1, ref z2,
				kPntPlus, kPntInput, myMin.namePnt, myMin.PointX, myMin.PointY, myMin.PointZ,
				myMin.nCode1, myMin.nCode2, ref kHeight, myMin.nameHeig, myMin.xHeig, myMin.yHeig, myMin.zHeig);
		}
		//----------------------------------------------------------
		// Points of the current survey from a text file
		private void PointsInput_Click(object sender, EventArgs e)
		{
			int kPntPlus, kPntInput, kHeight, iCond;
			double x1, y1, x2, y2, z1, z2;
			if (myMin.minPath == "") return;
			MiningGeometry.PointsInput(out kPntPlus, out kPntInput, myMin.namePnt, myMin.PointX, myMin.PointY, myMin.PointZ,
				myMin.nCode1, myMin.nCode2, out kHeight, myMin.nameHeig, myMin.xHeig, myMin.yHeig, myMin.zHeig,
				out x1, out y1, out x2, out y2, out z1, out z2, out iCond);
			// A negative kPntPlus means no point was read.
			if (iCond < 0 || kPntPlus < 0) return;
			KeepPoints(kPntPlus, kPntInput);
			// The display is rebuilt from the current survey's point, height and line files.
			LoadProject(CurPnt, CurHeig, CurLine);
			ShowStatus("Points: " + (kPntPlus + 1));
		}
		//----------------------------------------------------------
		// Heights of the current survey sorted, doubles dropped, loaded
		private void Heights_Click(object sender, EventArgs e)
		{
			if (myMin.minPath == "" || !File.Exists(CurHeig)) return;
			// Sorting comes first, then PointHeight loads the heights into xHeig, yHeig and zHeig
			// with kHeight as the last index, so the loop runs 0 to kHeight.
			myMin.HeightSorting(CurHeig, panelJob);
			myMin.PointHeight(CurHeig);
			ShowClear();
			for (int i = 0; i <= myMin.kHeight; i++) AddPoint(myMin.xHeig[i], myMin.yHeig[i]);
			ShowStatus("Heights: " + (myMin.kHeight + 1) + " points");
			WindowCompute();
		}
		//----------------------------------------------------------
		// Border and TIN of the current survey's heights
		private void Tin_Click(object sender, EventArgs e)
		{
			if (myMin.minPath == "" || !File.Exists(CurHeig)) return;
			myMin.PointHeight(CurHeig);
			// Indices 0 to kHeight, so kHeight 3 is four points; fewer stop the job.
			if (myMin.kHeight < 3) return;
			if (!TinOf(myMin.kHeight, myMin.nHeig, myMin.xHeig, myMin.yHeig, myMin.zHeig)) return;
			// Mode 1 is used right after computing and mode 2 before showing, throughout this
			// file.
			myMin.KeepLoadBorder(1, CurBorder);
			myMin.KeepTriang(CurTriang);
			ShowTin();
		}
		internal void ShowTin()
		{
			// Sets kTin as well, so JobPaint draws the triangles. The status counts four entries
			// per triangle: kTriang 40 shows 10 triangles.
			myMin.TriangInput(CurTriang);
			myMin.KeepLoadBorder(2, CurBorder);
			ShowClear();
			kTin = myMin.kTriang;
			for (int i = 1; i <= kTin; i++) AddPoint(myMin.xTre[i], myMin.yTre[i]);
			ShowStatus("TIN: " + kTin / 4 + " triangles, border " + myMin.kBorder + " points");
			WindowCompute();
		}
		private void TreDelete_Click(object sender, EventArgs e)
		{
			// iMouse modes: 1 delete a triangle, 2 add one, 3 split a contour, 0 none.
			iMouse = 1;
			ShowStatus("Click in the triangle to delete");
		}
		private void TreAdd_Click(object sender, EventArgs e)
		{
			iMouse = 2;
			// Restarts the corner count for a new triangle.
			kNew = 0;
			ShowStatus("Click three points of the new triangle");
		}
		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{
			double xCur, yCur;
			// Clicks are ignored while iGraphic is positive or no job waits for one.
			if (iGraphic > 0 || iMouse == 0) return;
			// Turns window pixels into map coordinates with the current scale and origin.
			MiningGeometry.WINtoXY(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xCur, out yCur);
			if (iMouse == 1)
			{
				// Modes 1 and 3 reset iMouse before acting, so the later tests in this handler do
				// not fire on the same click.
				iMouse = 0;
				MiningGeometry.TreDelete(xCur, yCur, ref myMin.kTriang, ref myMin.nTre, ref myMin.xTre,
					ref myMin.yTre, ref myMin.zTre);
				myMin.KeepTriang(CurTriang);
				ShowTin();
			}
			if (iMouse == 3)
			{
				iMouse = 0;
				SplitAt(xCur, yCur);
			}
			if (iMouse == 2)
			{
				kNew++;
				xNew[kNew] = xCur;
				yNew[kNew] = yCur;
				// The first two clicks are only recorded.
				if (kNew < 3) return;
				iMouse = 0;
				// Heights are reloaded so that AddTriangle gets the current survey's height
				// points.
				myMin.PointHeight(CurHeig);
				MiningGeometry.AddTriangle(ref kNew, ref xNew, ref yNew, myMin.kHeight, myMin.xHeig, myMin.yHeig, myMin.zHeig,
					ref myMin.kTriang, ref myMin.nTre, ref myMin.xTre, ref myMin.yTre, ref myMin.zTre);
				myMin.KeepTriang(CurTriang);
				ShowTin();
			}
		}
		// what the jobs draw over the points and lines
		void JobPaint(PaintEventArgs e)
		{
			// Overlays are drawn in this order, so the TIN lies on top of the contours, grid and
			// cross-sections.
			if (iCross > 0)
				myMin.DrawCross(e, scaleToWin, xBegX, yBegY, xBegWin, yBegWin);
			if (kGridShow > 0)
				myMin.DrawPointGrid(e, kGridShow, myMin.xPntGrid, myMin.yPntGrid, myMin.dzGrid,
					scaleToWin, xBegX, yBegY, xBegWin, yBegWin);
			if (iContour > 0 && File.Exists(fShowContour))
				MiningGeometry.ContourDraw(e, fShowContour, myMin.xAdd, myMin.yAdd, myMin.xOut, myMin.yOut,
					scaleToWin, xBegX, yBegY, xBegWin, yBegWin);
			if (kTin > 0)
				MiningGeometry.DrawTre(e, kTin, myMin.xTre, myMin.yTre, kCent, myMin.xCent, myMin.yCent,
					scaleToWin, xBegX, yBegY, xBegWin, yBegWin);
		}

		//----------------------------------------------------------
		// Contours of the current survey's TIN
		int iContour;
		/// <summary>
		/// File of contours JobPaint draws while iContour is positive; ShowContours, ShowGrid and
		/// ShowMerge set it.
		/// </summary>
		string fShowContour = "";
		int[] nd = new int[300000], k1Cont = new int[300000], k2Cont = new int[300000], ktCont = new int[300000];
		double[] xd = new double[300000], yd = new double[300000], xr = new double[300000], yr = new double[300000];
		double[] xdp = new double[300000], ydp = new double[300000], zdp = new double[300000];
		double[] xcs = new double[300000], ycs = new double[300000], zcs = new double[300000];
		double[] zcon = new double[300000], xg = new double[300000], yg = new double[300000];
		double[] xnd = new double[300000], ynd = new double[300000], xta = new double[300000], yta = new double[300000];
		double[] xSpl = new double[10000], ySpl = new double[10000];
		private void Contours_Click(object sender, EventArgs e)
		{
			double sSech, hSect;
			int kzap, kCavei;
			if (myMin.minPath == "" || !File.Exists(CurTriang)) return;
			myMin.TriangInput(CurTriang);
			// Derives the contour interval sSech from the triangle heights; zero ends the job.
			myMin.ContNumber(myMin.kTriang, myMin.zTre, out sSech);
			if (sSech == 0) return;
			// ContSquare's outputs (kzap, zcon, k1Cont, k2Cont, xg, yg) feed ContToDraw, whose
			// output file is CurHoriz; ContoursOf repeats the same pair for other TINs.
			MiningGeometry.ContSquare(sSech, myMin.kTriang, myMin.xTre, myMin.yTre, myMin.zTre, nd, xd, yd,
				xr, yr, xdp, ydp, zdp, xcs, ycs, zcs, out kzap, zcon, k1Cont, k2Cont, ktCont, xg, yg, panelJob);
			MiningGeometry.ContToDraw(myMin.fileAdd, CurHoriz, sSech, kzap, zcon, k1Cont, k2Cont, xg, yg,
				nd, xd, yd, xnd, ynd, xta, yta, myMin.xSel, myMin.ySel, panelJob, 10000);
			// The interval and line count are read back from CurHoriz for the status.
			myMin.ContoursInput(CurHoriz, out hSect, out kCavei);
			ShowContours(CurHoriz);
			ShowStatus("Contours: " + kCavei + " lines, interval " + hSect);
		}
		internal void ShowContours(string fContour)
		{
			ShowTin();
			// ShowTin reloads the display, then kTin 0 stops JobPaint from drawing the triangles
			// over the contours.
			kTin = 0;
			fShowContour = fContour;
			iContour = 1;
			panel1.Invalidate();
		}
		private void SplitContour_Click(object sender, EventArgs e)
		{
			iMouse = 3;
			ShowStatus("Click on the contour to split");
		}
		void SplitAt(double xCur, double yCur)
		{
			int kCont = 0;
			double hSect = 0, xSplit, ySplit;
			// kCont and hSect start at zero. The split position SplitContour returns is passed to
			// SplitFile and to the status, and kSplit counts the split points kept in myMin.
			myMin.SplitContour(1, ref kCont, ref hSect, fShowContour, xCur, yCur, out xSplit, out ySplit,
				0, 0, xd, yd, xnd, ynd, xta, yta, ref myMin.kSplit, ref myMin.SplitX, ref myMin.SplitY);
			myMin.SplitFile(1, xSplit, ySplit, ref myMin.kSplit, ref xSpl, ref ySpl);
			ShowStatus("Contour split at " + xSplit.ToString("F2") + " " + ySplit.ToString("F2") + "; split points " + myMin.kSplit);
			panel1.Invalidate();
		}

		// border (BorderBuilding) and TIN (TinCreate) of points 0..kPnt1 into myMin.xBorder.. and myMin.xTre..
		bool TinOf(int kPnt1, int[] nPnt, double[] xPnt1, double[] yPnt1, double[] zPnt1)
		{
			// BorderBuilding takes its count and coordinates by ref, so it works on copies in kk
			// and xWork and yWork. This leaves kPnt1 and xPnt1 and yPnt1 unchanged for TinCreate.
			int kOut, kSqu, kk = kPnt1;
			for (int i = 0; i <= kPnt1; i++) { myMin.xWork[i] = xPnt1[i]; myMin.yWork[i] = yPnt1[i]; }
			MiningGeometry.BorderBuilding(ref kk, ref myMin.xWork, ref myMin.yWork, out kOut, myMin.xOut, myMin.yOut,
				na, xa, ya, azim, myMin.nOut, nIndex, panelJob);
			// A border with kOut below 3 gives no TIN.
			if (kOut < 3) return false;
			myMin.kBorder = kOut;
			for (int i = 0; i <= kOut; i++) { myMin.xBorder[i] = myMin.xOut[i]; myMin.yBorder[i] = myMin.yOut[i]; }
			// Overwrites myMin's border, Tre, Work, Add and Out arrays, so callers reload or copy
			// what they need beforehand.
			MiningGeometry.TinCreate(myMin.fileAdd, myMin.kBorder, myMin.xBorder, myMin.yBorder,
				kPnt1, nPnt, xPnt1, yPnt1, zPnt1,
				out kSqu, myMin.xWork1, myMin.yWork1, myMin.xWork2, myMin.yWork2, nDop1, nDop2, nDop3, nPik,
				xPik, yPik, zPik, out myMin.kTriang, myMin.nTre, myMin.xTre, myMin.yTre, myMin.zTre,
				myMin.nWork1, myMin.xAdd, myMin.yAdd, myMin.zAdd, myMin.nSour1, myMin.nSour2, myMin.nSpot, myMin.xSpot,
				myMin.ySpot, myMin.zSpot, myMin.xOut, myMin.yOut, myMin.nWork2, np1, np2, xDop, yDop,
				zDop, myMin.nCent, myMin.xCent, myMin.yCent, myMin.zCent, xPol, yPol, myMin.nWork,
				myMin.xWork, myMin.yWork, myMin.zWork, myMin.nParc, myMin.xParc, myMin.yParc, myMin.zParc, myMin.pWork,
				myMin.rWork, myMin.xSel, myMin.ySel, myMin.kMaxTre, panelJob);
			// At four entries per triangle, at least one triangle is required.
			return myMin.kTriang >= 4;
		}
		// contours of a TIN with interval hSect into fContour
		int ContoursOf(double hSect, int kTri, double[] xTri, double[] yTri, double[] zTri, string fContour)
		{
			int kzap;
			MiningGeometry.ContSquare(hSect, kTri, xTri, yTri, zTri, nd, xd, yd,
				xr, yr, xdp, ydp, zdp, xcs, ycs, zcs, out kzap, zcon, k1Cont, k2Cont, ktCont, xg, yg, panelJob);
			MiningGeometry.ContToDraw(myMin.fileAdd, fContour, hSect, kzap, zcon, k1Cont, k2Cont, xg, yg,
				nd, xd, yd, xnd, ynd, xta, yta, myMin.xSel, myMin.ySel, panelJob, 10000);
			// Callers ignore the returned kzap.
			return kzap;
		}
		//----------------------------------------------------------
		// Grid of height differences between the initial and the operational TIN (print task 30)
		int kGridShow, kMergeShow;
		private void Grid_Click(object sender, EventArgs e)
		{
			double shag, hIzo, tol;
			int kx, ky, kPoint;
			// Both TINs are required.
			if (myMin.minPath == "" || !File.Exists(myMin.finitTrian) || !File.Exists(myMin.foperTrian)) return;
			// The operational TIN is read first and copied to xPik, yPik and zPik, because reading
			// the initial TIN refills xTre, yTre and zTre.
			myMin.TriangInput(myMin.foperTrian);
			int kOper = myMin.kTriang;
			for (int i = 1; i <= kOper; i++) { xPik[i] = myMin.xTre[i]; yPik[i] = myMin.yTre[i]; zPik[i] = myMin.zTre[i]; }
			myMin.TriangInput(myMin.finitTrian);
			myMin.KeepLoadBorder(2, myMin.finitBorder);
			// The grid step, isoline interval and tolerance are derived from the initial border
			// and heights.
			MiningGeometry.GridAttribute(myMin.kBorder, myMin.xBorder, myMin.yBorder, myMin.kTriang, myMin.zTre,
				out shag, out hIzo, out tol);
			MiningGeometry.LatGrid(shag, myMin.kBorder, myMin.xBorder, myMin.yBorder, out kx, myMin.xGrid, out ky, myMin.yGrid);
			// Lattice nodes kx by ky over the initial border are compared between the two TINs.
			// Points with their height differences go to xPntGrid, yPntGrid and dzGrid, indexed 0
			// to kPoint.
			MiningGeometry.TinTreCompare(tol, kx, myMin.xGrid, ky, myMin.yGrid, myMin.kTriang, myMin.xTre, myMin.yTre,
				myMin.zTre, kOper, xPik, yPik, zPik, out kPoint, myMin.xPntGrid, myMin.yPntGrid, myMin.dzGrid);
			if (kPoint < 3) { ShowStatus("Grid: no differences"); return; }
			myMin.kPntGrid = kPoint;
			// Points are named 1 to kPoint + 1, each with code 0.
			for (int i = 0; i <= kPoint; i++) { myMin.nameGrid[i] = Convert.ToString(i + 1); myMin.nGrid[i] = 0; }
			myMin.shagGrid = shag; myMin.sSech = hIzo; myMin.tolGrid = tol;
			myMin.kxGrid = kx; myMin.kyGrid = ky;
			myMin.KeepLoadPntGrid(1);
			myMin.KeepLoadInfoGrid(1);
			// The height differences serve as heights, so this TIN and its isolines describe
			// change between the surveys.
			if (TinOf(kPoint, myMin.nGrid, myMin.xPntGrid, myMin.yPntGrid, myMin.dzGrid))
			{
				myMin.kTinGrid = myMin.kTriang;
				for (int i = 1; i <= myMin.kTriang; i++)
				{ myMin.xTinGrid[i] = myMin.xTre[i]; myMin.yTinGrid[i] = myMin.yTre[i]; myMin.zTinGrid[i] = myMin.zTre[i]; }
				myMin.KeepLoadTinGrid(1);
				ContoursOf(hIzo, myMin.kTinGrid, myMin.xTinGrid, myMin.yTinGrid, myMin.zTinGrid, myMin.fIzoline);
			}
			ShowGrid();
		}
		internal void ShowGrid()
		{
			myMin.KeepLoadPntGrid(2);
			myMin.KeepLoadTinGrid(2);
			myMin.KeepLoadInfoGrid(2);
			ShowClear();
			for (int i = 0; i <= myMin.kPntGrid; i++) AddPoint(myMin.xPntGrid[i], myMin.yPntGrid[i]);
			// A non-zero kGridShow makes JobPaint draw the grid values, and the contour overlay
			// switches to the isolines.
			kGridShow = myMin.kPntGrid;
			fShowContour = myMin.fIzoline;
			iContour = 1;
			ShowStatus("Grid: " + (myMin.kPntGrid + 1) + " points, step " + myMin.shagGrid + ", TIN " + myMin.kTinGrid / 4 + " triangles");
			WindowCompute();
		}
		//----------------------------------------------------------
		// Merged DTM: operational TIN inside its border, initial TIN outside (print task 40)
		private void Merge_Click(object sender, EventArgs e)
		{
			int kPoint;
			if (myMin.minPath == "" || !File.Exists(myMin.finitTrian) || !File.Exists(myMin.foperTrian)) return;
			// MergeDtm runs first, but only when the model file exists.
			if (File.Exists(myMin.fileModel)) myMin.MergeDtm();
			myMin.TriangInput(myMin.foperTrian);
			int kOper = myMin.kTriang;
			// The operational TIN and its border are copied aside, because reading the initial TIN
			// and TinOf reuse xTre and xBorder.
			for (int i = 1; i <= kOper; i++) { xPik[i] = myMin.xTre[i]; yPik[i] = myMin.yTre[i]; zPik[i] = myMin.zTre[i]; }
			myMin.KeepLoadBorder(2, myMin.foperBorder);
			myMin.kBordOper = myMin.kBorder;
			for (int i = 0; i <= myMin.kBorder; i++) { myMin.xBordOper[i] = myMin.xBorder[i]; myMin.yBordOper[i] = myMin.yBorder[i]; }
			myMin.TriangInput(myMin.finitTrian);
			// Points inside the operational border come from the operational TIN and the rest from
			// the initial TIN, stored 0 to kPoint.
			MiningGeometry.MergePoints(myMin.kBordOper, myMin.xBordOper, myMin.yBordOper, myMin.kTriang, myMin.xTre,
				myMin.yTre, myMin.zTre, kOper, xPik, yPik, zPik, out kPoint,
				myMin.xPntMerge, myMin.yPntMerge, myMin.zPntMerge);
			if (kPoint < 3) return;
			myMin.kPntMerge = kPoint;
			for (int i = 0; i <= kPoint; i++) { myMin.nameMerge[i] = Convert.ToString(i + 1); myMin.nMerge[i] = 0; }
			myMin.KeepLoadPntMerge(1);
			if (TinOf(kPoint, myMin.nMerge, myMin.xPntMerge, myMin.yPntMerge, myMin.zPntMerge))
			{
				myMin.kTinMerge = myMin.kTriang;
				for (int i = 1; i <= myMin.kTriang; i++)
				{ myMin.xTinMerge[i] = myMin.xTre[i]; myMin.yTinMerge[i] = myMin.yTre[i]; myMin.zTinMerge[i] = myMin.zTre[i]; }
				myMin.KeepLoadTinMerge(1);
				double sSech;
				myMin.ContNumber(myMin.kTinMerge, myMin.zTinMerge, out sSech);
				// Contours are written to fContour only for a positive interval.
				if (sSech > 0) ContoursOf(sSech, myMin.kTinMerge, myMin.xTinMerge, myMin.yTinMerge, myMin.zTinMerge, myMin.fContour);
			}
			myMin.MergeLines(myMin.kBordOper, myMin.xBordOper, myMin.yBordOper);
			ShowMerge();
		}
		internal void ShowMerge()
		{
			myMin.KeepLoadPntMerge(2);
			myMin.KeepLoadTinMerge(2);
			ShowClear();
			for (int i = 0; i <= myMin.kPntMerge; i++) AddPoint(myMin.xPntMerge[i], myMin.yPntMerge[i]);
			myMin.LineLoad(myMin.fMergeLine);
			for (int k = 1; k <= myMin.kLine; k++)
			{
				int n = 0;
				// Line k spans LineStart[k] to LineEnd[k]; it is copied into xr and yr from 1
				// because AddLine reads from 1. For example, LineStart 5 and LineEnd 8 give n = 4.
				for (int i = myMin.LineStart[k]; i <= myMin.LineEnd[k]; i++) { n++; xr[n] = myMin.LineX[i]; yr[n] = myMin.LineY[i]; }
				AddLine(n, xr, yr);
			}
			fShowContour = myMin.fContour;
			iContour = 1;
			ShowStatus("Merged DTM: " + (myMin.kPntMerge + 1) + " points, TIN " + myMin.kTinMerge / 4 + " triangles, " + myMin.kLine + " lines");
			WindowCompute();
		}

		//----------------------------------------------------------
		// Cross-sections over the current survey's TIN, profile of the first, volume of the grid
		int iCross;
		private void Cross_Click(object sender, EventArgs e)
		{
			int kp;
			double hMin, hMax, volMinus = 0, volPlus = 0;
			if (myMin.minPath == "" || !File.Exists(CurTriang)) return;
			// AskValues gives null on cancel; the defaults are azimuth 0 and 10 m spacing.
			string[] sVal = AskValues("Cross-sections", new string[] { "Azimuth, deg", "Spacing, m" }, new string[] { "0", "10" });
			if (sVal == null) return;
			myMin.azCross = Convert.ToDouble(sVal[0]);
			myMin.dCross = Convert.ToDouble(sVal[1]);
			// A spacing of zero or less ends the job before any file is touched.
			if (myMin.dCross <= 0) return;
			myMin.TriangInput(CurTriang);
			myMin.KeepLoadBorder(2, CurBorder);
			// Section lines at the given azimuth and spacing are cut across the border; section k
			// runs from CrossBeg[k] to CrossEnd[k], from index 1.
			MiningGeometry.CrossSection(myMin.azCross, myMin.dCross, myMin.kBorder, myMin.xBorder, myMin.yBorder,
				out myMin.kCrossSect, myMin.nCross, myMin.xCrossBeg, myMin.yCrossBeg, myMin.xCrossEnd, myMin.yCrossEnd,
				xr, yr, xd);
			myMin.KeepLoadCross(1);
			string sOut = "Cross-sections: " + myMin.kCrossSect;
			if (myMin.kCrossSect > 0)
			{
				// Only the first section gets a profile over the TIN.
				MiningGeometry.Profile(myMin.xCrossBeg[1], myMin.yCrossBeg[1], myMin.xCrossEnd[1], myMin.yCrossEnd[1],
					myMin.kTriang, myMin.xTre, myMin.yTre, myMin.zTre, out kp, xdp, ydp, zdp, xcs,
					out hMin, out hMax);
				sOut += "; profile 1: " + kp + " points, h " + hMin.ToString("F2") + " - " + hMax.ToString("F2");
			}
			// The volume needs a saved grid; it splits into a lowering part and a raising part
			// from dzGrid and the grid step.
			if (File.Exists(myMin.fPntGrid) && File.Exists(myMin.fInfoGrid))
			{
				myMin.KeepLoadPntGrid(2);
				myMin.KeepLoadInfoGrid(2);
				MiningGeometry.Volume(myMin.shagGrid, myMin.kPntGrid, myMin.dzGrid, out volMinus, out volPlus);
				sOut += "; volume " + volMinus.ToString("F1") + " / " + volPlus.ToString("F1");
			}
			ShowTin();
			// Set after ShowTin so that JobPaint adds the cross-sections to the TIN.
			iCross = 1;
			ShowStatus(sOut);
		}

		//----------------------------------------------------------
		// Mining lines of the current survey ("Lines' Data" by point names), vertices along them
		private void LinesMining_Click(object sender, EventArgs e)
		{
			int kLine1, iCond, kVertex;
			double sDist;
			if (myMin.minPath == "" || !File.Exists(CurPnt)) return;
			// Loads the current survey's points, which LinesMining matches by name.
			myMin.PointLoad(CurPnt, CurHeig);
			myMin.LinesMining(myMin.kPntPlus, myMin.namePnt, myMin.PointX, myMin.PointY, myMin.PointZ,
				out kLine1, myMin.nLineCode, myMin.nLongRad, myMin.sWidLine, myMin.dstLine, myMin.rRadLine,
				myMin.xRadLine, myMin.yRadLine, myMin.LineStart, myMin.LineEnd, myMin.nameLin, myMin.LineX, myMin.LineY,
				myMin.LineZ, out iCond, myMin.nWork, myMin.nameAdd, myMin.xAdd, myMin.yAdd, myMin.zAdd);
			if (iCond < 0 || kLine1 < 1) return;
			myMin.kLine = kLine1;
			// The lines are saved to the current survey before any vertex is placed.
			myMin.KeepLine(CurLine);
			MiningGeometry.DistanceMining(kLine1, myMin.nLineCode, myMin.LineStart, myMin.LineEnd, myMin.LineX, myMin.LineY,
				myMin.LineZ, out sDist, myMin.rWork);
			// vertices every sDist along the lines; a spacing of 0 (half the vertices or more lie on another line) gives none
			kVertex = 0;
			if (sDist > 0)
				MiningGeometry.VertexPlus(sDist, kLine1, myMin.rRadLine, myMin.LineStart, myMin.LineEnd, myMin.nameLin,
					myMin.LineX, myMin.LineY, myMin.LineZ, myMin.kPntPlus, myMin.PointX, myMin.PointY, myMin.PointZ,
					myMin.xWork, myMin.yWork, myMin.zWork, myMin.pWork, myMin.rWork, myMin.nameWork,
					xDop, yDop, zDop, xPik, yPik, zPik, out kVertex, myMin.nameVert, myMin.xVert, myMin.yVert, myMin.zVert);
			myMin.kVertex = kVertex;
			// The vertices are saved, the display is rebuilt from the survey files, and then the
			// vertices are loaded back and added on top.
			myMin.KeepLoadVertex(1, CurVertex);
			LoadProject(CurPnt, CurHeig, CurLine);
			myMin.KeepLoadVertex(2, CurVertex);
			for (int i = 1; i <= myMin.kVertex; i++) AddPoint(myMin.xVert[i], myMin.yVert[i]);
			ShowStatus("Mining lines: " + kLine1 + ", vertices " + myMin.kVertex);
			WindowCompute();
		}
		//----------------------------------------------------------
		// The project's grid, merged DTM, borders and lines kept as one archive object (print tasks 50, 60)
		private void ArchiveKeep_Click(object sender, EventArgs e)
		{
			int numLoad = 0, kIzoline = 0, kHoriz = 0;
			if (myMin.minPath == "") return;
			// The object name defaults to the current project.
			string[] sVal = AskValues("Archive", new string[] { "Object name" }, new string[] { myMin.curProject });
			if (sVal == null) return;
			string sName = sVal[0];
			double sRel = myMin.RelativeScale, sSech = 0;
			// Loads every saved piece into myMin so that mode 1 archives the project's current
			// state.
			myMin.KeepLoadPntGrid(2);
			myMin.KeepLoadTinGrid(2);
			myMin.KeepLoadInfoGrid(2);
			myMin.KeepLoadPntMerge(2);
			myMin.KeepLoadTinMerge(2);
			// The operational border is loaded first and copied aside, because loading the initial
			// border refills xBorder.
			myMin.KeepLoadBorder(2, myMin.foperBorder);
			myMin.kBordOper = myMin.kBorder;
			for (int i = 0; i <= myMin.kBorder; i++) { myMin.xBordOper[i] = myMin.xBorder[i]; myMin.yBordOper[i] = myMin.yBorder[i]; }
			myMin.KeepLoadBorder(2, myMin.finitBorder);
			myMin.LineLoad(myMin.fMergeLine);
			// kIzoline, kHoriz and sSech go in as zero, and numLoad starts at zero.
			myMin.KeepLoadArchive(1, ref sName, ref myMin.kBorder, ref myMin.kBordOper, ref myMin.shagGrid,
				ref myMin.kPntGrid, ref myMin.kTinGrid, ref myMin.kPntMerge, ref myMin.kTinMerge, ref myMin.kLine,
				myMin.fstoreMining, ref sRel, ref kIzoline, myMin.fIzoline, ref sSech, ref kHoriz, myMin.fContour, ref numLoad);
			ArchiveList();
		}
		void ArchiveList()
		{
			int numLoad = 0, kIzoline = 0, kHoriz = 0, kBord = 0, kBordOp = 0, kPntGrid = 0, kTinGrid = 0, kPntMerge = 0,
				kTinMerge = 0, kLine1 = 0;
			double shag = 0, sRel = 0, sSech = 0;
			string sName = "";
			// the reader writes each object's isolines and contours: into scratch files, not the project's own
			string fIzo = myMin.minPath + "\\farcizo.lin", fCont = myMin.minPath + "\\farccont.lin";
			// Mode 2 fills kArchive and arcName; with two objects the status reads "Archive: 2
			// objects: 1 A, 2 B".
			myMin.KeepLoadArchive(2, ref sName, ref kBord, ref kBordOp, ref shag, ref kPntGrid, ref kTinGrid,
				ref kPntMerge, ref kTinMerge, ref kLine1, myMin.fstoreMining, ref sRel, ref kIzoline, fIzo,
				ref sSech, ref kHoriz, fCont, ref numLoad);
			File.Delete(fIzo);
			File.Delete(fCont);
			string sOut = "Archive: " + myMin.kArchive + " objects";
			for (int i = 1; i <= myMin.kArchive; i++) sOut += (i == 1 ? ": " : ", ") + i + " " + myMin.arcName[i];
			ShowStatus(sOut);
		}
		private void ArchiveRemove_Click(object sender, EventArgs e)
		{
			int numLoad;
			if (myMin.minPath == "" || !File.Exists(myMin.fstoreMining)) return;
			// Listing first refreshes kArchive and arcName.
			ArchiveList();
			if (myMin.kArchive < 1) return;
			// ObjectRemove keeps the objects before the one it is given: it removes the last object
			string[] sVal = AskValues("Remove the last object", new string[] { "Last object" },
				new string[] { myMin.kArchive + " " + myMin.arcName[myMin.kArchive] });
			// Only cancel matters; the text in the box is not used.
			if (sVal == null) return;
			myMin.ObjectRemove(myMin.kArchive, out numLoad);
			ArchiveList();
		}

		//----------------------------------------------------------
		// Photogrammetry, one menu item a step, in the order the files require
		string[] tmpName = new string[20000];
		/// <summary>
		/// Named differences from interior orientation, model joining and control, up to 20000
		/// entries.
		/// </summary>
		double[] xDif = new double[20000], yDif = new double[20000], zDif = new double[20000];
		// camera: a camera file copied into the camera store
		private void Camera_Click(object sender, EventArgs e)
		{
			// Needs the common path, not the project path.
			if (myMin.comPath == "") return;
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Title = "Camera";
			openFileDialog1.Filter = "All files (*.*)|*.*";
			if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
			myMin.CameraCopy(openFileDialog1.FileName, myMin.fstoreCam);
			ShowStatus("Cameras in the store: " + myMin.kCamera);
		}
		// stereo measurements of the strips ("Stereoscopic Data")
		private void StereoInput_Click(object sender, EventArgs e)
		{
			int iCond;
			if (myMin.minPath == "") return;
			myMin.StereoInput(out iCond, 1, myMin.fileAero, myMin.aeroStrip);
			if (iCond < 0 || !File.Exists(myMin.aeroStrip)) return;
			FileStream fs = new FileStream(myMin.aeroStrip, FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(fs);
			// Layout: Int32 strip count, then for each strip an Int32 model count and a skipped
			// Int64. Two strips of 5 and 4 models show as 2 strips, 9 models.
			int kStrip = br.ReadInt32(), kModel = 0;
			for (int i = 1; i <= kStrip; i++) { kModel += br.ReadInt32(); br.ReadInt64(); }
			br.Close();
			fs.Close();
			ShowStatus("Stereo measurements: " + kStrip + " strips, " + kModel + " models");
		}
		// interior orientation by the fiducial marks, photo deformations
		private void Interior_Click(object sender, EventArgs e)
		{
			int iCond, kMod, kInter;
			if (myMin.minPath == "" || !File.Exists(myMin.fileAero)) return;
			myMin.DifInterior(out iCond, out kMod);
			if (iCond < 0) return;
			// kInter differences are returned in tmpName, xDif and yDif; StereoDeform's iCond is
			// not tested.
			myMin.InteriorOrient(out kInter, tmpName, xDif, yDif);
			myMin.StereoDeform(out iCond, myMin.fileAero);
			ShowStatus("Interior orientation: " + kMod + " models, " + kInter + " differences");
		}
		// relative orientation of every model (RelOrient), read back (RelativeOrient)
		private void Relative_Click(object sender, EventArgs e)
		{
			int iCond;
			if (myMin.minPath == "" || !File.Exists(myMin.fileAero)) return;
			// Deleting first makes the file's presence afterwards reflect this run alone.
			if (File.Exists(myMin.frelOrient)) File.Delete(myMin.frelOrient);
			myMin.RelOrient(out iCond);
			ShowStatus("Relative orientation: " + (File.Exists(myMin.frelOrient) ? "models oriented" : "failed"));
		}
		// models (ModelPhoto) joined along the strips (ModelsJoin), shown
		private void Models_Click(object sender, EventArgs e)
		{
			int iCond;
			if (myMin.minPath == "" || !File.Exists(myMin.frelOrient)) return;
			myMin.ModelPhoto(out iCond);
			if (iCond < 0) return;
			myMin.ModelsJoin(out iCond);
			if (iCond < 0) return;
			ShowModels();
		}
		// model points of the joined strips (coord.fot)
		void ShowModels()
		{
			ShowClear();
			int kModel = 0;
			if (File.Exists(myMin.fotoAero))
			{
				FileStream fs = new FileStream(myMin.fotoAero, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				try
				{
					// Records repeat until the end. Each holds a skipped Int32 and Int64, a point
					// count k, three base doubles and then k records of name, x, y, z, where only
					// x and y are drawn.
					while (br.PeekChar() != -1)
					{
						br.ReadInt32(); br.ReadInt64();
						int k = br.ReadInt32();
						double xb = br.ReadDouble(), yb = br.ReadDouble(), zb = br.ReadDouble();
						for (int i = 1; i <= k; i++)
						{
							br.ReadString();
							AddPoint(br.ReadDouble(), br.ReadDouble());
							br.ReadDouble();
						}
						kModel++;
					}
				}
				catch (Exception)
				{
					// A read error ends the loop; the models counted so far are shown.
					Console.WriteLine("The Read operation failed as expected.");
				}
				br.Close();
				fs.Close();
			}
			ShowStatus("Models: " + kModel + " joined, " + (kPnt + 1) + " model points");
			WindowCompute();
		}
		// strips joined into the block, block and strips to the control (geodetic) system
		private void Block_Click(object sender, EventArgs e)
		{
			int iCond, kControl, kPhoto, kRelate, kDiffer;
			double dx, dy, dz;
			if (myMin.minPath == "" || !File.Exists(myMin.fotoStrip)) return;
			myMin.StripsJoin(out iCond);
			if (iCond < 0) return;
			// The steps run strips join, block to geodetic, strips to geodetic, model differences,
			// control differences, and then photo bases; only the first two are tested.
			myMin.BlockToGeo(out iCond, 0);
			if (iCond < 0) return;
			myMin.StripToGeo(out iCond, 0);
			myMin.ModelStripJoin(1, out kDiffer, tmpName, xDif, yDif, zDif);
			myMin.DifControl();
			myMin.LoadControl(2, out kControl, tmpName, xDif, yDif, zDif, out dx, out dy, out dz);
			myMin.RelativeOrient(out kPhoto, myMin.numPhoto, myMin.xsPhoto, myMin.ysPhoto, out kRelate,
				myMin.modLeft, myMin.modRight, myMin.xBase, myMin.yBase);
			// Drawn before the status, so kPnt counts the block points; this status replaces
			// ShowBlock's own.
			ShowBlock();
			ShowStatus("Block: " + (kPnt + 1) + " points, " + kPhoto + " photos, " + kDiffer + " model differences; control " + kControl +
				", mean differences " + dx.ToString("F3") + " " + dy.ToString("F3") + " " + dz.ToString("F3"));
		}
		void ShowBlock()
		{
			ShowClear();
			if (File.Exists(myMin.aeroBlock))
			{
				FileStream fs = new FileStream(myMin.aeroBlock, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				// Layout: six skipped doubles, an Int32 count n, then n records of name, x, y, z.
				for (int i = 1; i <= 6; i++) br.ReadDouble();
				int n = br.ReadInt32();
				for (int i = 1; i <= n; i++)
				{
					br.ReadString();
					AddPoint(br.ReadDouble(), br.ReadDouble());
					br.ReadDouble();
				}
				br.Close();
				fs.Close();
			}
			ShowStatus("Block: " + (kPnt + 1) + " points");
			WindowCompute();
		}
		// control points ("Control Points File") into the project's control file, their differences
		private void Control_Click(object sender, EventArgs e)
		{
			int iCond;
			if (myMin.minPath == "") return;
			myMin.ControlInput(out iCond, myMin.fstoreGeo);
			if (iCond < 0) return;
			myMin.GeoSelect(out iCond);
			// Reports whether GeoSelect left the selection file.
			ShowStatus("Control points stored" + (File.Exists(myMin.fileGeo) ? ", selected for the block" : ""));
		}
		// back computation: photo orientation from the block, stereo to mono measurements
		private void Back_Click(object sender, EventArgs e)
		{
			int iCond;
			if (myMin.minPath == "" || !File.Exists(myMin.aeroBlock)) return;
			// Each step runs only if the one before returned a non-negative iCond.
			myMin.StereoToMono(out iCond);
			if (iCond < 0) return;
			myMin.BackDirect(out iCond, 1);
			if (iCond < 0) return;
			// the photos as BackDirect resected them into the orientation store (InsertModel reads it)
			myMin.BaseOrient();
			ShowStatus("Back computation: photos " + (File.Exists(myMin.aerialPhoto) ? "written" : "missing") +
				", differences " + (File.Exists(myMin.difTarget) ? "written" : "missing"));
		}

		// one stereo model oriented by the block's photos, inserted and merged into the stereo DTM
		private void OneModel_Click(object sender, EventArgs e)
		{
			int iCond;
			if (myMin.minPath == "" || !File.Exists(myMin.aeroBlock)) return;
			// StereoInput copies what it read over the raw measurements (fsource.src) from which Interior orientation
			// restores the strip's: they are kept for the strip
			byte[] source = File.Exists(myMin.aeroSource) ? File.ReadAllBytes(myMin.aeroSource) : null;
			myMin.StereoInput(out iCond, 1, myMin.stereoModel, myMin.modelStrip);
			// Written back whether or not StereoInput succeeded.
			if (source != null) File.WriteAllBytes(myMin.aeroSource, source);
			if (iCond < 0 || !File.Exists(myMin.stereoModel)) return;
			// The chain stops at the first negative iCond; MergeDtm runs only after InsertModel
			// succeeds.
			myMin.OneStereo(out iCond, myMin.modelStrip, myMin.stereoModel, myMin.modelPhoto, myMin.modRelative, myMin.fotoModel);
			if (iCond < 0) return;
			myMin.ModelOrient(out iCond);
			if (iCond < 0) return;
			myMin.InsertModel(out iCond);
			if (iCond < 0) return;
			myMin.MergeDtm();
			ShowStatus("Stereo model: " + (File.Exists(myMin.fileModel) ? "oriented" : "not oriented") +
				", stereo DTM " + (File.Exists(myMin.fbaseDtm) ? "written" : "missing"));
		}
	}
}
