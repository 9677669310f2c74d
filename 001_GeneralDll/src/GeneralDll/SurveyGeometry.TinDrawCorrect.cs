/*
 * Geometry and drawing routines for a parcel and a triangle list, each stored in flat arrays
 * indexed from 1. PerpendicularMove moves a point around a circle by a step derived from the
 * difference between two areas. It keeps its step direction and scale in ref arguments, so each
 * call builds on the previous one. CenterTre computes triangle centroids, which DrawTre then
 * paints along with the triangle edges, and DrawPoly paints labelled polylines. TreCorrect swaps
 * the shared edge of the two triangles nearest a picked point; the drawing routines skip any point
 * that XYtoWIN maps to (0,0).
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GeneralDll
{
	public partial class SurveyGeometry
	{
		/// <summary>
		/// Moves (xMove, yMove) onto the circle of radius selRad around (xSelRad, ySelRad), after
		/// stepping along the chord azimuth of the selected polyline from the nearer parcel
		/// crossing. iCond is set to 0 first and becomes -99 in three cases: the chord is under 0.1
		/// long, the search line meets the parcel fewer than twice, or no crossing pair brackets
		/// the probe point. iPlusMin and fCoeff carry direction and scale into the next call, and
		/// difArea[numVar] may be rewritten.
		/// </summary>
		public static void PerpendicularMove(ref double xMove, ref double yMove, ref double azVer, double areaInput, double areaSel, double arCalc, int kPar, ref double[] xPar, ref double[] yPar, ref int kSel, ref double[] xSel, ref double[] ySel, double selRad, double xSelRad, double ySelRad, out int iCond, ref double[] xr, ref double[] yr, ref double[] dr, int numVar, double[] difArea, ref int iPlusMin, ref double fCoeff)
		{
			int N = 0;
			int I = 0;
			int K = 0;
			int I1 = 0;
			int NSel = 0;
			double dX = 0.0;
			double dY = 0.0;
			double dL = 0.0;
			double dLs = 0.0;
			double dPlus = 0.0;
			double dMinus = 0.0;
			double dRn = 0.0;
			double dAzTmp = 0.0;
			double dXmax = 0.0;
			double dYmax = 0.0;
			double dXmin = 0.0;
			double dYmin = 0.0;
			double X = 0.0;
			double Y = 0.0;
			double dLsMax = 0.0;
			double BCoef = 0.0;
			int PlusMin = 0;
			double Pi = 0.0;
			double xTmp = 0.0;
			double yTmp = 0.0;
			double AreaCoef = 0.0;
			double fCoeffMove = 0.0;
			
			iCond = 0;
			Pi = 3.1415926d;
			// --------------------------------- Array declarations --------------------------------------
			int Nmax = 999999;
			doubleArray(xPar, ref Nmax);
			doubleArray(yPar, ref Nmax);
			doubleArray(xSel, ref Nmax);
			doubleArray(ySel, ref Nmax);
			doubleArray(xr, ref Nmax);
			doubleArray(yr, ref Nmax);
			doubleArray(dr, ref Nmax);
			doubleArray(difArea, ref Nmax);
			//--------------------------------------------------------------------------------------------
			if (kPar > Nmax) {
				MessageBox.Show("Index array PerpendicularMove");
				return;
			}
			//------ Length of the initial line ---
			dX = xSel[kSel] - xSel[0];
			dY = ySel[kSel] - ySel[0];
			dL = Math.Sqrt(dX * dX + dY * dY);
			if (dL < 0.1d) {
				iCond = (- 99);
				return;
			}
			//------ Length of the initial poly-line; ------
			dLs = 0.0;
			for (I = 1; I <= kSel; I ++) {
				dX = xSel[I] - xSel[I - 1];
				dY = ySel[I] - ySel[I - 1];
				dL = Math.Sqrt(dX * dX + dY * dY);
				dLs = dLs + dL;
			}
			//------ Minimum and maximum values for backoffs in parcel
			dXmin = 9999999.9d;
			dYmin = 9999999.9d;
			dXmax = (- 9999999.9d);
			dYmax = (- 9999999.9d);
			for (I = 0; I <= kPar; I ++) {
				if (xPar[I] < dXmin) {
					dXmin = xPar[I];
				}
				if (xPar[I] > dXmax) {
					dXmax = xPar[I];
				}
				if (yPar[I] < dYmin) {
					dYmin = yPar[I];
				}
				if (yPar[I] > dYmax) {
					dYmax = yPar[I];
				}
			}
			dX = dXmax - dXmin;
			dY = dYmax - dYmin;
			dLsMax = Math.Sqrt(dX * dX + dY * dY);
			//---- Initial Point ----
			X = 0.5d * (xSel[0] + xSel[kSel]);
			Y = 0.5d * (ySel[0] + ySel[kSel]);
			//------ Azimuth of the initial line; ------
			dX = xSel[kSel] - xSel[0];
			dY = ySel[kSel] - ySel[0];
			// The azimuth is normalised to [0, 2*Pi); the final step is taken along it.
			dAzTmp = Math.Atan2(dY, dX);
			if (dAzTmp < 0.0d) {
				dAzTmp = dAzTmp + 2 * Pi;
			}
			//--------------------------------------
			dX = xMove - xSelRad;
			dY = yMove - ySelRad;
			BCoef = Math.Atan2(dY, dX);
			if (BCoef < 0.0d) {
				BCoef = BCoef + 2 * Pi;
			}
			xTmp = xMove - 0.3d * Math.Cos(BCoef);
			yTmp = yMove - 0.3d * Math.Sin(BCoef);
			I = in_out(kPar, ref xPar, ref yPar, xTmp, yTmp);
			if (I == 0) {
				BCoef = BCoef - Pi;
				if (BCoef < 0.0d) {
					BCoef = BCoef + 2.0d * Pi;
				}
				xTmp = xMove - 0.3d * Math.Cos(BCoef);
				yTmp = yMove - 0.3d * Math.Sin(BCoef);
				I = in_out(kPar, ref xPar, ref yPar, xTmp, yTmp);
			}
			//---------------------------------------
			dXmin = xMove - dLsMax * Math.Cos(BCoef);
			dYmin = yMove - dLsMax * Math.Sin(BCoef);
			dXmax = xMove + dLsMax * Math.Cos(BCoef);
			dYmax = yMove + dLsMax * Math.Sin(BCoef);
			K = 0;
			for (I = 1; I <= kPar; I ++) {
				N = 1;
				// A (0,0) result from TwoLine is taken as no crossing with edge I-1..I. Crossings
				// are stored from index 1.
				TwoLine(dXmin, dYmin, xPar[I - 1], yPar[I - 1], dXmax, dYmax, xPar[I], yPar[I], out X, out Y, N);
				if (X != 0.0d || Y != 0.0d) {
					K ++;
					xr[K] = X;
					yr[K] = Y;
					dX = X - dXmin;
					dY = Y - dYmin;
					dr[K] = Math.Sqrt(dX * dX + dY * dY);
				}
			}
			// Fewer than two crossings cannot bracket a span.
			if (K < 2) {
				iCond = (- 99);
				return;
			}
			//---- Arrange array xr, yr, r ----
			for (I = 1; I < K; I ++) {
				NSel = I + 1;
				//------------------
				for (N = NSel; N <= K; N ++) {
					if (dr[I] > dr[N]) {
						X = xr[I];
						Y = yr[I];
						dL = dr[I];
						xr[I] = xr[N];
						yr[I] = yr[N];
						dr[I] = dr[N];
						xr[N] = X;
						yr[N] = Y;
						dr[N] = dL;
						//---
					}
				}
			}
			// With an odd crossing count only the nearest and farthest crossings are kept. For K =
			// 3, point 3 is copied to slot 2 and K becomes 2, while even counts stay as
			// consecutive pairs.
			N = K / 2;
			I1 = K - 2 * N;
			if (I1 > 0) {
				X = xr[K];
				Y = yr[K];
				K = 2;
				xr[K] = X;
				yr[K] = Y;
			}
			//---- Determine interseption point; ----
			I1 = 0;
			for (I = 2; I <= K; I ++) {
				DistPnt(xTmp, yTmp, xr[I - 1], yr[I - 1], xr[I], yr[I], out dL, out N, out X, out Y);
				if (N > 0) {
					I1 = I;
					break;
				}
			}
			if (I1 == 0) {
				iCond = (- 99);
				return;
			}
			// After the swap below, (dXmax, dYmax) is the span end nearer the move point. On a tie
			// no swap happens, so the later crossing is used.
			dXmin = xr[I1 - 1];
			dYmin = yr[I1 - 1];
			dXmax = xr[I1];
			dYmax = yr[I1];
			dX = xMove - dXmin;
			dY = yMove - dYmin;
			dMinus = Math.Sqrt(dX * dX + dY * dY);
			dX = xMove - dXmax;
			dY = yMove - dYmax;
			dPlus = Math.Sqrt(dX * dX + dY * dY);
			//-- Coordinates of the points to make or not to make + or - movement -
			if (dMinus < dPlus) {
				X = dXmin;
				Y = dYmin;
				dXmin = dXmax;
				dYmin = dYmax;
				dXmax = X;
				dYmax = Y;
			}
			//---- Moving preparation; ----
			AreaCoef = Math.Abs(areaInput - areaSel);
			fCoeffMove = fCoeff;
			dL = dLs / kSel;
			//--- taking into consideration selected part difference (Pplus - Pminus)---
			PlusMin = iPlusMin;
			//--------------------------------------
			if (numVar > 1) {
				if (difArea[numVar - 1] < 0.0d && difArea[numVar] < 0.0d && Math.Abs(difArea[numVar]) > Math.Abs(difArea[numVar - 1])) {
					if (iPlusMin == 1)
						PlusMin = 2;
					if (iPlusMin == 2)
						PlusMin = 1;
				}
				if (difArea[numVar - 1] > 0.0d && difArea[numVar] > 0.0d && difArea[numVar] > difArea[numVar - 1]) {
					if (iPlusMin == 1)
						PlusMin = 2;
					if (iPlusMin == 2)
						PlusMin = 1;
				}
				if (difArea[numVar - 1] > 0.0d && difArea[numVar] < 0.0d) {
					difArea[numVar] = difArea[numVar - 1] + 0.001d;
					fCoeff = AreaCoef / areaInput;
					if (iPlusMin == 1) {
						PlusMin = 2;
					}
					if (iPlusMin == 2)
						PlusMin = 1;
				}
				//-------------------
				if (difArea[numVar - 1] < 0.0d && difArea[numVar] > 0.0d) {
					difArea[numVar] = difArea[numVar - 1] + 0.001d;
					fCoeff = AreaCoef / areaInput;
					if (iPlusMin == 1)
						PlusMin = 2;
					if (iPlusMin == 2)
						PlusMin = 1;
				}
				//---
			}
			iPlusMin = PlusMin;
			//---
			if (numVar > 1) {
				dRn = AreaCoef / arCalc;
				dL = dRn * dLs;
			}
			//---
			if (PlusMin == 1) {
				X = dXmax - fCoeffMove * dL * Math.Cos(dAzTmp);
				Y = dYmax - fCoeffMove * dL * Math.Sin(dAzTmp);
			}
			//---
			if (PlusMin == 2) {
				X = dXmax + fCoeffMove * dL * Math.Cos(dAzTmp);
				Y = dYmax + fCoeffMove * dL * Math.Sin(dAzTmp);
			}
			//-----
			dX = X - xSelRad;
			dY = Y - ySelRad;
			azVer = Math.Atan2(dY, dX);
			if (azVer < 0.0d) {
				azVer = azVer + 2 * Pi;
			}
			xMove = xSelRad + selRad * Math.Cos(azVer);
			yMove = ySelRad + selRad * Math.Sin(azVer);
		}
		/// <summary>
		/// Computes the centroid of each triangle record. Records are four points starting at
		/// indices 1, 5, 9 and so on, and only the first three are averaged. Centres are written
		/// from index 1 and counted in kCenter: ktin = 8 gives two centres, and any remainder of
		/// ktin beyond a multiple of 4 is ignored. xCenter and yCenter must already hold enough
		/// slots.
		/// </summary>
		public static void CenterTre(int ktin, double[] xtin, double[] ytin, out int kCenter, double[] xCenter, double[] yCenter)
		{
			int I;
			int J;
			int N;
			double[] Xp = new double[5];
			double[] Yp = new double[5];
			kCenter = 0;
			// --------------------------------- Array declarations --------------------------------------
			int Nmax = 999999;
			doubleArray(xtin, ref Nmax);
			doubleArray(ytin, ref Nmax);
			//--------------------------------------------------------------------------------------------
			if (ktin > Nmax) {
				MessageBox.Show("Index array CenterTre");
				return;
			}
			N = ktin / 4;
			J = - 3;
			for (I = 1; I <= N; I ++) {
				J += 4;
				Xp[1] = xtin[J];
				Yp[1] = ytin[J];
				Xp[2] = xtin[J + 1];
				Yp[2] = ytin[J + 1];
				Xp[3] = xtin[J + 2];
				Yp[3] = ytin[J + 2];
				kCenter = kCenter + 1;
				xCenter[kCenter] = (Xp[1] + Xp[2] + Xp[3]) / 3;
				yCenter[kCenter] = (Yp[1] + Yp[2] + Yp[3]) / 3;
			}
		}
		/// <summary>
		/// Paints each four-point triangle record as segments 1-2, 2-3 and 3-4 in blue, then a 3x3
		/// blue square centred on each centre point 1..kCent. A segment is drawn only when XYtoWIN
		/// gives non-(0,0) for both ends. The second end is converted only after the first passes.
		/// </summary>
		public static void DrawTre(System.Windows.Forms.PaintEventArgs e, int ktin, double[] xtin, double[] ytin, int kCent, double[] xCent, double[] yCent, double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
		{
			var g = e.Graphics;
			int J;
			int J1;
			int N;
			int I1;
			int I2;
			int J2;
			int J3;
			int J4;
			int J5;
			double[] Xp = new double[5];
			double[] Yp = new double[5];
			// -----------------------------------------------------------------------------------------
			Cursor.Current = Cursors.WaitCursor;
			
			// --------------------------------- Array declarations --------------------------------------
			int Nmax = 999999;
			doubleArray(xtin, ref Nmax);
			doubleArray(ytin, ref Nmax);
			//--------------------------------------------------------------------------------------------
			if (ktin > Nmax) {
				MessageBox.Show("Index array DrawTre");
				return;
			}
			// Nmax is reset to its starting value before the centre arrays are checked, as it was
			// for the triangle arrays.
			Nmax = 999999;
			doubleArray(xCent, ref Nmax);
			doubleArray(yCent, ref Nmax);
			if (kCent > Nmax) {
				MessageBox.Show("Index array DrawTre");
				return;
			}
			
			var buf = new SolidBrush(Color.Blue);
			
			var penA = new Pen(Color.Blue);
			
			N = ktin / 4;
			J = - 3;
			for (J1 = 1; J1 <= N; J1 ++) {
				J += 4;
				
				Xp[1] = xtin[J];
				Yp[1] = ytin[J];
				
				Xp[2] = xtin[J + 1];
				Yp[2] = ytin[J + 1];
				//
				Xp[3] = xtin[J + 2];
				Yp[3] = ytin[J + 2];
				//
				Xp[4] = xtin[J + 3];
				Yp[4] = ytin[J + 3];
				
				J4 = 4;
				//
				for (J3 = 2; J3 <= J4; J3 ++) {
					XYtoWIN(Xp[J3 - 1], Yp[J3 - 1], scaleWin, xBeg, yBeg, xWin, yWin, out I1, out I2);
					if (I1 != 0 || I2 != 0) {
						XYtoWIN(Xp[J3], Yp[J3], scaleWin, xBeg, yBeg, xWin, yWin, out J2, out J5);
						if (J2 != 0 || J5 != 0) {
							g.DrawLine(penA, I1, I2, J2, J5);
						}
						
					}
				}
				
			}
			
			//Center
			
			if (kCent > 0) {
				for (J3 = 1; J3 <= kCent; J3 ++) {
					
					XYtoWIN(xCent[J3], yCent[J3], scaleWin, xBeg, yBeg, xWin, yWin, out I1, out I2);
					if (I1 != 0 || I2 != 0) {
						g.FillRectangle(buf, I1 - 1, I2 - 1, 3, 3);
					}
					
				}
				
			}
			penA.Dispose();
			buf.Dispose();
			
		}
		/// <summary>
		/// Draws kPoly labelled polylines. Polyline J3, counted from 1, joins vertices
		/// k1[J3]..k2[J3] of xPol/yPol with consecutive segments. Its label point gets a 4x4
		/// magenta marker, with the name drawn 2 pixels right of and 6 pixels above it. The outline
		/// is drawn only when the label point maps to a non-(0,0) screen position.
		/// </summary>
		public static void DrawPoly(System.Windows.Forms.PaintEventArgs e, int kPoly, string[] namePoly, double[] xLab, double[] yLab, int[] k1, int[] k2, double[] xPol, double[] yPol, double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
		{
			var g = e.Graphics;
			
			int J = 0;
			int J1 = 0;
			int I1;
			int I2;
			int J2 = 0;
			int J3;
			int J4;
			int J5;
			
			//-- Array declaration
			int Nmax = 999999;
			stringArray(namePoly, ref Nmax);
			doubleArray(xLab, ref Nmax);
			doubleArray(yLab, ref Nmax);
			intArray(k1, ref Nmax);
			intArray(k2, ref Nmax);
			if (kPoly > Nmax) {
				MessageBox.Show("Index array DrawPoly");
				return;
			}
			// k2[kPoly], the last vertex index of the last polyline, is the value checked against
			// the vertex arrays.
			int N = k2[kPoly];
			Nmax = 999999;
			doubleArray(xPol, ref Nmax);
			doubleArray(yPol, ref Nmax);
			if (N > Nmax) {
				MessageBox.Show("Index array DrawPoly");
				return;
			}
			var penA = new Pen(Color.Black);
			var buf = new SolidBrush(Color.Magenta);
			var fontLab = new Font(FontFamily.GenericSansSerif, 6f, FontStyle.Bold);
			
			for (J3 = 1; J3 <= kPoly; J3 ++) {
				
				J = k1[J3];
				J1 = k2[J3];
				
				
				XYtoWIN(xLab[J3], yLab[J3], scaleWin, xBeg, yBeg, xWin, yWin, out I1, out I2);
				if (I1 != 0 || I2 != 0) {
					g.FillRectangle(buf, I1 - 2, I2 - 2, 4, 4);
					g.DrawString(namePoly[J3], fontLab, buf, (float) (I1 + 2), (float) (I2 - 6));
					
					// Segments run from k1 to k1+1 up to k2-1 to k2. I1 and I2 are reused for
					// segment starts because the label is already drawn.
					for (J2 = J + 1; J2 <= J1; J2 ++) {
						XYtoWIN(xPol[J2 - 1], yPol[J2 - 1], scaleWin, xBeg, yBeg, xWin, yWin, out I1, out I2);
						if (I1 != 0 || I2 != 0) {
							XYtoWIN(xPol[J2], yPol[J2], scaleWin, xBeg, yBeg, xWin, yWin, out J4, out J5);
							if (J4 != 0 || J5 != 0) {
								g.DrawLine(penA, I1, I2, J4, J5);
							}
							
						}
					}
				}
				
			}
			fontLab.Dispose();
			penA.Dispose();
			buf.Dispose();
		}
		
		/// <summary>
		/// Finds the two triangles whose edges lie nearest (xSelect, ySelect). When those edges
		/// coincide, it replaces the shared edge with the segment joining the two opposite apexes.
		/// ntr holds vertex ids and xtr/ytr/ztr the coordinates, in four-point records from index
		/// 1. Records are rewritten in place and ktr is unchanged; nothing changes unless a shared
		/// edge is found and the proportion test passes.
		/// </summary>
		public static void TreCorrect(double xSelect, double ySelect, ref int ktr, ref int[] ntr, ref double[] xtr, ref double[] ytr, ref double[] ztr)
		{
			// ------------------------------------------------------
			int I;
			int I1;
			int I2;
			int N;
			int K;
			int NCommon;
			int NVert;
			int NLine;
			int ILorig;
			int IMinusOrig;
			int IPlusEnd;
			int IMinusEnd;
			int ITrePlus;
			int ITreMinus;
			int IApexPlus;
			int IApexMinus;
			int IPlus1;
			int IPlus2;
			int IMinus1;
			int IMinus2;
			// ------------------------------------------------------
			double Zmax;
			double D;
			double X;
			double Y;
			double XOrig;
			double YOrig;
			double X1;
			double Y1;
			double XPlusOrig;
			double YPlusOrig;
			double XPlusEnd;
			double YPlusEnd;
			double XMid;
			double YMid;
			double XPlusMid;
			double YPlusMid;
			double XMinusMid;
			double YMinusMid;
			double dX;
			double dY;
			double DL;
			double DPlus;
			double DMinus;
			double DXY;
			double D1;
			double D2;
			// ------------------------------------------------------
			int[] nn = new int[10];
			int[] n2 = new int[10];
			int[] n3 = new int[10];
			double[] x2 = new double[10];
			double[] y2 = new double[10];
			double[] z2 = new double[10];
			double[] x3 = new double[10];
			double[] y3 = new double[10];
			double[] z3 = new double[10];
			double[] x4 = new double[10];
			double[] y4 = new double[10];
			double[] z4 = new double[10];
			Cursor.Current = Cursors.WaitCursor;
			// --------------------------------- Array declarations --------------------------------------
			int Nmax = 999999;
			intArray(ntr, ref Nmax);
			doubleArray(xtr, ref Nmax);
			doubleArray(ytr, ref Nmax);
			doubleArray(ztr, ref Nmax);
			//--------------------------------------------------------------------------------------------
			if (ktr > Nmax) {
				MessageBox.Show("Index array TreCorrect");
				return;
			}
			IPlusEnd = 0;
			IMinusEnd = 0;
			XMid = 0.0d;
			YMid = 0.0d;
			// Zmax is a distance sentinel for the nearest-edge search, not a height.
			Zmax = 9999999.9d;
			ILorig = 0;
			IMinusOrig = 0;
			K = ktr / 4;
			N = - 3;
			XPlusMid = 0.0d;
			YPlusMid = 0.0d;
			ITrePlus = 0;
			// First pass over all records: among edges where DistPnt returns I > 0, the one with
			// the smallest distance picks the plus triangle. Its record start, edge midpoint and
			// four points (copied to n2, x3, y3, z3) are kept.
			for (I1 = 1; I1 <= K; I1 ++) {
				N += 4;
				nn[1] = ntr[N];
				x2[1] = xtr[N];
				y2[1] = ytr[N];
				z2[1] = ztr[N];
				nn[2] = ntr[N + 1];
				x2[2] = xtr[N + 1];
				y2[2] = ytr[N + 1];
				z2[2] = ztr[N + 1];
				nn[3] = ntr[N + 2];
				x2[3] = xtr[N + 2];
				y2[3] = ytr[N + 2];
				z2[3] = ztr[N + 2];
				nn[4] = ntr[N + 3];
				x2[4] = xtr[N + 3];
				y2[4] = ytr[N + 3];
				z2[4] = ztr[N + 3];
				
				NVert = 4;
				for (I2 = 2; I2 <= NVert; I2 ++) {
					DistPnt(xSelect, ySelect, x2[I2 - 1], y2[I2 - 1], x2[I2], y2[I2], out D, out I, out XMid, out YMid);
					if (I > 0 && D < Zmax) {
						Zmax = D;
						ILorig = N;
						ITrePlus = I1;
						XPlusMid = 0.5d * (x2[I2 - 1] + x2[I2]);
						YPlusMid = 0.5d * (y2[I2 - 1] + y2[I2]);
						//--------
						
						n2[1] = nn[1];
						x3[1] = x2[1];
						y3[1] = y2[1];
						z3[1] = z2[1];
						
						n2[2] = nn[2];
						x3[2] = x2[2];
						y3[2] = y2[2];
						z3[2] = z2[2];
						
						n2[3] = nn[3];
						x3[3] = x2[3];
						y3[3] = y2[3];
						z3[3] = z2[3];
						
						n2[4] = nn[4];
						x3[4] = x2[4];
						y3[4] = y2[4];
						z3[4] = z2[4];
						IPlusEnd = 4;
						//============
					}
				}
				
			}
			
			//------------------------------
			Zmax = 9999999.9d;
			N = - 3;
			NCommon = 0;
			XMinusMid = 0.0d;
			YMinusMid = 0.0d;
			ITreMinus = 0;
			for (I1 = 1; I1 <= K; I1 ++) {
				N += 4;
				
				nn[1] = ntr[N];
				x2[1] = xtr[N];
				y2[1] = ytr[N];
				z2[1] = ztr[N];
				
				nn[2] = ntr[N + 1];
				x2[2] = xtr[N + 1];
				y2[2] = ytr[N + 1];
				z2[2] = ztr[N + 1];
				
				nn[3] = ntr[N + 2];
				x2[3] = xtr[N + 2];
				y2[3] = ytr[N + 2];
				z2[3] = ztr[N + 2];
				
				nn[4] = ntr[N + 3];
				x2[4] = xtr[N + 3];
				y2[4] = ytr[N + 3];
				z2[4] = ztr[N + 3];
				
				NVert = 4;
				if (ITrePlus != I1) {
					for (I2 = 2; I2 <= NVert; I2 ++) {
						DistPnt(xSelect, ySelect, x2[I2 - 1], y2[I2 - 1], x2[I2], y2[I2], out D, out I, out XMid, out YMid);
						if (I > 0 && D < Zmax) {
							Zmax = D;
							IMinusOrig = N;
							ITreMinus = I1;
							XMinusMid = 0.5d * (x2[I2 - 1] + x2[I2]);
							YMinusMid = 0.5d * (y2[I2 - 1] + y2[I2]);
							//--------
							
							n3[1] = nn[1];
							x4[1] = x2[1];
							y4[1] = y2[1];
							z4[1] = z2[1];
							
							n3[2] = nn[2];
							x4[2] = x2[2];
							y4[2] = y2[2];
							z4[2] = z2[2];
							
							n3[3] = nn[3];
							x4[3] = x2[3];
							y4[3] = y2[3];
							z4[3] = z2[3];
							
							n3[4] = nn[4];
							x4[4] = x2[4];
							y4[4] = y2[4];
							z4[4] = z2[4];
							IMinusEnd = 4;
							//============
						}
					}
				}
				
			}
			//--------------------------------------
			if (ITrePlus > 0 && ITreMinus > 0) {
				dX = XMinusMid - XPlusMid;
				dY = YMinusMid - YPlusMid;
				DL = Math.Sqrt(dX * dX + dY * dY);
				if (DL < 0.003d) {
					NCommon ++;
				}
			}
			//
			if (NCommon == 0) {
				return;
			}
			
			//----------
			IPlus1 = 0;
			IPlus2 = 0;
			IApexPlus = 0;
			for (I1 = 1; I1 < IPlusEnd; I1 ++) {
				I = 0;
				for (I2 = 1; I2 < IMinusEnd; I2 ++) {
					if (n2[I1] == n3[I2]) {
						I = I1;
						break;
					}
				}
				if (I == 0) {
					IApexPlus = I1;
				} else if (I > 0 && IPlus1 == 0) {
					IPlus1 = I;
				} else if (I > 0 && IPlus1 > 0) {
					IPlus2 = I;
				}
			}
			//---------
			IMinus1 = 0;
			IMinus2 = 0;
			IApexMinus = 0;
			for (I1 = 1; I1 < IMinusEnd; I1 ++) {
				I = 0;
				for (I2 = 1; I2 < IPlusEnd; I2 ++) {
					if (n3[I1] == n2[I2]) {
						I = I1;
						break;
					}
				}
				if (I == 0) {
					IApexMinus = I1;
				} else if (I > 0 && IMinus1 == 0) {
					IMinus1 = I;
				} else if (I > 0 && IMinus1 > 0) {
					IMinus2 = I;
				}
			}
			//----------
			XOrig = x3[IApexPlus];
			YOrig = y3[IApexPlus];
			X1 = x4[IApexMinus];
			Y1 = y4[IApexMinus];
			
			XPlusOrig = x3[IPlus1];
			YPlusOrig = y3[IPlus1];
			XPlusEnd = x3[IPlus2];
			YPlusEnd = y3[IPlus2];
			
			NLine = 1;
			X = 0.0d;
			Y = 0.0d;
			TwoLine(XOrig, YOrig, XPlusOrig, YPlusOrig, X1, Y1, XPlusEnd, YPlusEnd, out X, out Y, NLine);
			if (X != 0.0d && Y != 0.0d) {
				dX = X1 - XOrig;
				dY = Y1 - YOrig;
				DL = Math.Sqrt(dX * dX + dY * dY);
				
				dX = X - XOrig;
				dY = Y - YOrig;
				DPlus = Math.Sqrt(dX * dX + dY * dY);
				
				dX = X1 - X;
				dY = Y1 - Y;
				DMinus = Math.Sqrt(dX * dX + dY * dY);
				
				dX = XPlusEnd - XPlusOrig;
				dY = YPlusEnd - YPlusOrig;
				DXY = Math.Sqrt(dX * dX + dY * dY);
				
				dX = X - XPlusOrig;
				dY = Y - YPlusOrig;
				D1 = Math.Sqrt(dX * dX + dY * dY);
				
				dX = XPlusEnd - X;
				dY = YPlusEnd - Y;
				D2 = Math.Sqrt(dX * dX + dY * dY);
				//-----
				
				if (DPlus > 0.1d * DL && DMinus > 0.1d * DL && D1 > 0.1d * DXY && D2 > 0.1d * DXY) {
					// The plus record becomes (apex+, IPlus1 vertex, apex-, apex+) and the minus
					// record (apex+, IPlus2 vertex, apex-, apex+), so both now share the
					// apex-to-apex edge. Ids and heights are copied with their coordinates.
					ntr[ILorig] = n2[IApexPlus];
					xtr[ILorig] = x3[IApexPlus];
					ytr[ILorig] = y3[IApexPlus];
					ztr[ILorig] = z3[IApexPlus];
					ntr[ILorig + 1] = n2[IPlus1];
					xtr[ILorig + 1] = x3[IPlus1];
					ytr[ILorig + 1] = y3[IPlus1];
					ztr[ILorig + 1] = z3[IPlus1];
					//========
					ntr[ILorig + 2] = n3[IApexMinus];
					xtr[ILorig + 2] = x4[IApexMinus];
					ytr[ILorig + 2] = y4[IApexMinus];
					ztr[ILorig + 2] = z4[IApexMinus];
					ntr[ILorig + 3] = n2[IApexPlus];
					xtr[ILorig + 3] = x3[IApexPlus];
					ytr[ILorig + 3] = y3[IApexPlus];
					ztr[ILorig + 3] = z3[IApexPlus];
					//===================================
					ntr[IMinusOrig] = n2[IApexPlus];
					xtr[IMinusOrig] = x3[IApexPlus];
					ytr[IMinusOrig] = y3[IApexPlus];
					ztr[IMinusOrig] = z3[IApexPlus];
					ntr[IMinusOrig + 1] = n2[IPlus2];
					xtr[IMinusOrig + 1] = x3[IPlus2];
					ytr[IMinusOrig + 1] = y3[IPlus2];
					ztr[IMinusOrig + 1] = z3[IPlus2];
					//============
					ntr[IMinusOrig + 2] = n3[IApexMinus];
					xtr[IMinusOrig + 2] = x4[IApexMinus];
					ytr[IMinusOrig + 2] = y4[IApexMinus];
					ztr[IMinusOrig + 2] = z4[IApexMinus];
					ntr[IMinusOrig + 3] = n2[IApexPlus];
					xtr[IMinusOrig + 3] = x3[IApexPlus];
					ytr[IMinusOrig + 3] = y3[IApexPlus];
					ztr[IMinusOrig + 3] = z3[IApexPlus];
				}
			}
			
		}
		
	}
}
