/*
 * Shapes scattered 2-D survey points and polylines into the pieces a surface build needs.
 * Polylines are resampled to an even step that stays within a vertex budget, and a direction
 * search picks the nearest listed line by turning from a start angle. The bordered area is sorted
 * into horizontal strips and vertical parts, with triangles built along every cut, and triangles
 * whose centroid falls outside the border can be dropped afterwards. All results go into
 * caller-supplied arrays: coordinate counts are mostly last indices (0..k), while triangle and
 * part output is filled from index 1 by running counters. When a capacity check fails, a message
 * box is shown and the method returns early.
 */
using System;
using System.Windows.Forms;

namespace MyProfile
{
	partial class BorderPointMerger
	{

/* ПОДПРОГРАММЫ ИНТЕРПОЛЯЦИИ И АППРОКСИМАЦИИ ДВУХМЕРНЫХ ФУНКЦИЙ */

		//---------------------------------------------------------*
		//           БАЗОВЫЙ СПЛАЙН 1-й ст. С ЭКВИД.ШАГОМ          *
		//---------------------------------------------------------*

		/** 
		 * функция аппроксимирует последовательность точек экспериментальных
		 * данных xe[0],ye[0] --- xe[ke],ye[ke] непрерывной кусочно линейной
		 * функцией с равным шагом табуляции, равным shag.        
		 */
		public static void ResampleSpline(ref int ke, ref double[] xe,
			ref double[] ye, double shag, out int k, ref double[] x, ref double[] y,
			ref double[] xr, ref double[] yr, int nVertex)
		{
			// Point counts here are last indices: the input polyline occupies xe[0..ke], and the
			// output ends up in x[0..k] and xe[0..ke].
			double x0, y0, length, seg, minDist, dist, dx, dy;
			int j, kf, m, n = 0, p, q, r = 0;

			// k stays 0 on every early return, so callers can treat 0 as "nothing produced".
			k = 0;
			// A step below 0.05 is raised to 0.05, which also keeps the division by shag in the
			// loop below away from zero.
			if(shag<0.05) shag=0.05;

			//тестирование размерности 
			int limit = 999999;
			// limit goes through doubleArray once for each input array and is then reduced by 2,
			// becoming the largest ke accepted below.
			doubleArray(xe,ref limit);
			doubleArray(ye,ref limit);
			limit -= 2;
			if(ke>limit) { 
				MessageBox.Show("Index array Br_Spln");
				return;
			}
			// The bound is recomputed from the four output arrays; m returned by LineSpln is
			// checked against it.
			limit = 999999;
			doubleArray(x,ref limit);
			doubleArray(y,ref limit);
			doubleArray(xr,ref limit);
			doubleArray(yr,ref limit);
			limit -= 2;

			// The original first vertex is kept, because the closed branch may have to put it back
			// in front of the resampled curve.
			x0 = xe[0]; 
			y0 = ye[0];

			length = 0.0;

			// Sums the lengths of all ke segments. Example: a 3-4-5 triangle walked round and back
			// to its start has length 12.
			for (j = 1; j <= ke; j++) 
			{
				dx = xe[j] - xe[j-1];
				dy = ye[j] - ye[j-1];
				seg = Math.Sqrt(dx*dx+dy*dy);
				length += seg; 
			} // j-loop //

			// The step grows by 0.01 until the rounded vertex count length/shag is at most
			// nVertex. Example: length 10, start 0.05, nVertex 100: the step passes 0.06..0.09 and
			// stops near 0.10, where 10/0.10 gives 100. The step is raised at least once even when
			// the start value already fits.
			do
			{
				shag += 0.01;
				int w = Convert.ToInt32(length/shag);

				if (w <= nVertex) break;

			} while(true);

			// исключить тождественнно равные точки //
			kf = 0;
			// Each vertex is compared with the last vertex kept, not with its neighbour, so a run
			// of short moves is squeezed out even when it adds up to more than shag overall.
			for (j = 1;j <= ke; j++)
			{
				dx = xe[j] - xe[kf];
				dy = ye[j] - ye[kf];
				dist = Math.Sqrt(dx*dx+dy*dy);
				if (dist >= shag)
				{
					kf = kf + 1;
					xe[kf] = xe[j]; 
					ye[kf] = ye[j];
				} // endif //
			} // j-loop //
			// ke now indexes only the thinned vertices, compacted in place over xe/ye.
			ke = kf; 

			// A curve counts as closed when its last kept vertex lies within one step of its
			// first. That end vertex is dropped so LineSpln does not get a duplicate of the start.
			int closed = 0;
			dx = xe[ke]-xe[0];
			dy = ye[ke]-ye[0];
			dist = Math.Sqrt(dx*dx+dy*dy);
			if (dist < shag) 
			{
				ke = ke - 1; 
				closed = 1;
			}

			// LineSpln resamples xe[0..ke] into x[0..m]; closed is passed in, and m comes back as
			// the last output index.
			LineSpln(closed,ref xe,ref ye,ke,ref x,ref y,out m,shag);
			if(m>limit) {
				MessageBox.Show("Index array Br_Spln");
				k=0;
				return;
			}
			k = m;
		
			// The seam of a closed curve is rebuilt by resampling the curve a second time from the
			// dropped end vertex. Samples from that second pass are then appended after the
			// first-pass sample nearest that vertex.
			if (closed > 0)  //замкнутая кривая: linesp создал разомкнутую кривую
			{		 //нужно добавить в x,y точку xe[ke],ye[ke]	
				// n receives the index of the first-pass sample closest to the dropped end vertex;
				// with "<=", the later sample wins a tie.
				minDist = 99999.9;
				for (j = 0; j <= m; j++)
				{
					dx = x[j] - xe[ke];
					dy = y[j] - ye[ke];
					dist = Math.Sqrt(dx*dx+dy*dy);
					if (dist <= minDist)
					{
						minDist = dist; 
						n = j;
					} // endif //
				} // j-loop //

				// xr holds the curve rotated to start at xe[ke], followed by xe[0..ke-1].
				kf = 0;
				xr[kf] = xe[ke]; 
				yr[kf] = ye[ke];

				p = ke - 1;
				for (j = 0; j <= p; j++)
				{
					kf = kf + 1;
					xr[kf] = xe[j]; 
					yr[kf] = ye[j];
				}
				p = kf;

				// Vertices closer than 0.1 to the last kept one are dropped, so the rotation
				// cannot bring in zero-length segments.
				kf = 0;
				for (j = 1; j <= p; j++)
				{
					dx = xr[j] - xr[kf];
					dy = yr[j] - yr[kf];
					dist = Math.Sqrt(dx*dx+dy*dy);
					if (dist >= 0.1) 
					{
						kf = kf + 1;
						xr[kf] = xr[j]; 
						yr[kf] = yr[j];
					} // endif //
				} // j-loop //

				p = kf;

				dx = xr[p] - xr[0];
				dy = yr[p] - yr[0];
				dist = Math.Sqrt(dx*dx+dy*dy);
			
				// The rotated curve also ends next to its start, so that end vertex is dropped
				// before resampling, as above.
				if (dist < shag) p = p - 1;

				// The second resampling overwrites xe/ye. A result with ke of 0 is reported
				// through the same message as a capacity error.
				LineSpln(closed,ref xr,ref yr,p,ref xe,ref ye,out ke,shag);
				if(ke==0) {
					MessageBox.Show("Index array Br_Spln");
					k=0;
					return;
				}
				// xr[1] is the original first vertex xe[0], so r finds the second-pass sample
				// nearest the original start.
				q = 1;
				minDist = 99999.9;
				for (j = 0; j <= ke; j++)
				{
					dx = xe[j] - xr[q];
					dy = ye[j] - yr[q];
					dist = Math.Sqrt(dx*dx+dy*dy);
					if (dist <= minDist)
					{
						minDist = dist;
						r = j;
					} // endif //
				} // j-loop //

				(r)--;
				// r has just been reduced by one, so samples 1..r-1 of the second pass are
				// appended after x[n]. This bridges from the seam to just before the original
				// start without repeating it.
				for (j = q; j <= r; j++)
				{
					n++;
					x[n] = xe[j]; 
					y[n] = ye[j];
				} // j-loop //

				m = n;
				k = n;
				ke = n;

				// When the stitched curve does not begin within a step of the original first
				// vertex, that vertex is put in front and everything shifts up by one. Otherwise
				// the stitched curve is simply copied back to xe.
				dx = x[0] - x0;
				dy = y[0] - y0;
				dist = Math.Sqrt(dx*dx+dy*dy);
				if (dist >= shag)
				{
					xe[0] = x0; 
					ye[0] = y0; 
					kf = 0; 

					for (j = 0; j <= ke; j++)
					{
						kf = kf + 1;
						xe[kf] = x[j]; 
						ye[kf] = y[j];
					} // j-loop //
					ke = kf; 

					m = kf; 
					k = kf;
					for (j = 0; j <= m; j++)
					{
						x[j] = xe[j]; 
						y[j] = ye[j];
					} // j-loop //
				} // endif //

				if (dist < shag)
				{
					for (j = 0; j <= ke; j++)
					{
						xe[j] = x[j]; 
						ye[j] = y[j];
					} // j-loop //
				} // endif //

				// The closed result ends on an exact copy of its first vertex, unless the two
				// already lie within 0.005 of each other.
				dx=xe[ke]-xe[0];
				dy=ye[ke]-ye[0];
				seg=Math.Sqrt(dx*dx+dy*dy);
				if(seg>=0.005) {
					xe[ke]=xe[0];
					ye[ke]=ye[0];
				}
			} // endif s

			else //незамкнутая кривая
			{		
				// Both ends of an open curve are pinned to the original end vertices before
				// thinning.
				x[0] = xe[0]; 
				y[0] = ye[0];
				x[m] = xe[ke]; 
				y[m] = ye[ke];

				// Samples closer than a step to the previous kept one are removed. The last kept
				// sample is then replaced by the original end vertex, so the end survives
				// thinning.
				kf = 0;
				for (j = 1; j <= m; j++)
				{
					dx = x[j] - x[kf];
					dy = y[j] - y[kf];
					dist = Math.Sqrt(dx*dx+dy*dy);
					if (dist >= shag)
					{
						kf = kf + 1;
						x[kf] = x[j]; 
						y[kf] = y[j];
					} // endif //
				} // j-loop //

				x[kf] = xe[ke]; 
				y[kf] = ye[ke];

				// k records the count after this first thinning. The copy in xe is thinned once
				// more below, which can only make ke smaller.
				m = kf;
				k = kf;
				ke = m;
				for (j = 0; j <= ke; j++)
				{
					xe[j] = x[j]; 
					ye[j] = y[j];
				} // j-loop //

				kf = 0;
				for (j = 1; j <= ke; j++)
				{
					dx = xe[j] - xe[kf];
					dy = ye[j] - ye[kf];
					dist = Math.Sqrt(dx*dx+dy*dy);
					if (dist >= shag)
					{
						kf = kf + 1;
						xe[kf] = xe[j];
						ye[kf] = ye[j];
					} // endif //
				} // j-loop //

				ke = kf;
			} // endif
			
		} // ResampleSpline //



		/// <summary>
		/// Starting at dirLine, steps through angles in increments of PI/21600, clockwise for ik 1
		/// and counter-clockwise for ik 2. At each angle the first j whose dirAngle[j] lies within
		/// about one step wins, and nIndex[j] is returned. numLine stays 0 when nothing matches or
		/// ik is any other value.
		/// </summary>
		public static void NearLine(int kDir, double[] dirAngle,
			int[] nIndex, double dirLine, out int numLine, int ik)
		{
			double PI = 3.1415926;
			double PI2 = 2*PI;

			int numlk,i,j;
			double temp,step,hf;

			numLine = 0;

			// 43201 steps of PI/21600 cover the full turn of 2*PI plus one step. The search costs
			// up to 43201*(kDir+1) comparisons.
			numlk = 43200;
			step = PI/21600.0;
			// The tolerance is 1.01 steps, so an angle between two samples is still caught by one
			// of them.
			hf = step+0.01*step;
			temp = dirLine;
  
			if (ik==1)
			{
				// Starting one step back means the first angle tested is dirLine itself.
				temp -= step; // искомый диапазон считаем по часовой стрелке

				for (i = 0; i <= numlk; i++)
				{
					temp += step;
					// Angles are wrapped only into [0, 2*PI), so dirAngle values must use that
					// range to ever match.
					if (temp >= PI2) temp -= PI2;

					for (j = 0; j <= kDir; j++)
					{
						double focus = dirAngle[j]-temp;
						if (Math.Abs(focus) <= hf)
						{
							numLine = nIndex[j];
							return;
						} // endif //
					} // j-loop //
				} // i-loop //
			}

			if (ik==2)
			{
				temp += step; // искомый диапазон считаем против часовой стрелки

				for (i = 0; i<=numlk; i++)
				{
					temp -= step;
					// Going down, the angle wraps below zero back up by 2*PI. Example: 0.00005
					// minus one step of about 0.000145 gives about 6.2831.
					if (temp < 0.0) temp += PI2;

					for (j = 0; j <= kDir; j++)
					{
						double fog = dirAngle[j]-temp;
						if (Math.Abs(fog) <= hf)
						{
							numLine = nIndex[j];
							return;
						} // endif //
					} // j-loop //
				} // i-loop //
			}
		} // NearLine // 

		
		/**
		 *	функция разбивает область на полосы и части и строит треугольники
		 *	вдоль линий разбиения
		 */
		public static void DivideArea(int kBord, double[] xBord,
			double[] yBord, int kPnt, int[] nPnt,
			double[] xPnt, double[] yPnt,
			double[] zPnt, out int kPart,
			double[] xPart1, double[] yPart1,
			double[] xPart2, double[] yPart2,
			int[] kPart1, int[] kPart2, int[] nPart,
			int[] nTch, double[] xTch, double[] yTch, double[] zTch, out int kTin, 
			int[] nTin, double[] xTin, double[] yTin, double[] zTin,
			int[] nTre, double[] xTre, double[] yTre, double[] zTre,
			int[] nt1, int[] nt2, int[] nt,
			double[] xt, double[] yt, double[] zt,
			double[] xAxis, double[] yAxis,
			int[] ktt, int[] kt1, int[] kt2,
			double[] xDop, double[] yDop, StatusBarPanel panel)
		{
			// kFreq is the target number of points per part, and MAX_POINTS sizes the scratch
			// arrays for cut ends and border crossings.
			int MAX_POINTS = 200;
			int kFreq = 60;
			int i, j, k1, axis, part, pass, cnt, idx, iTmp, nDiv, nAxis, kTre, n, kSec, kFound;
			int kGroup, kTch, kCross, perPart, kSeg, q, r, tFirst, tLast;
			int[] numA = new int[MAX_POINTS];
			double[] xA = new double[MAX_POINTS];
			double[] yA = new double[MAX_POINTS];
			double[] zA = new double[MAX_POINTS];
			int[] numB = new int[MAX_POINTS];
			double[] xB = new double[MAX_POINTS];
			double[] yB = new double[MAX_POINTS];
			double[] zB = new double[MAX_POINTS];
			double[] xSec = new double[MAX_POINTS];
			double[] ySec = new double[MAX_POINTS];
			double[] xRect = new double[5];
			double[] yRect = new double[5];
			double[] xSegA = new double[MAX_POINTS];
			double[] ySegA = new double[MAX_POINTS];
			double[] xSegB = new double[MAX_POINTS];
			double[] ySegB = new double[MAX_POINTS];
			double[] xCross = new double[MAX_POINTS];
			double[] yCross = new double[MAX_POINTS];
			double area, cellArea, step, x1, x2, y1, y2, y3, x11, f11, yLow, yHigh, xMin, xMax, xStart;
			double left, bottom, right, top, xb1, yb1, xb2, yb2, dx, dy, gap, signedGap, best, dist, ySecFirst;

			// nPnt/xPnt/yPnt/zPnt hold points 0..kPnt. Triangles (nTin), strip points (nTch) and
			// parts are filled from index 1 by running counters.
			kPart = 0;
			kTin = 0;
			// At least three points are needed; with fewer, both output counts stay 0.
			if (kPnt < 2) return;

			// тестирование размерности массивов
			int LenIndexArray = 999999;
			intArray(nTin, ref LenIndexArray);
			doubleArray(xTin, ref LenIndexArray);
			doubleArray(yTin, ref LenIndexArray);
			doubleArray(zTin, ref LenIndexArray);
			intArray(nTre,ref  LenIndexArray);
			doubleArray(xTre, ref LenIndexArray);
			doubleArray(yTre, ref LenIndexArray);
			doubleArray(zTre, ref LenIndexArray);
			// LenIndexArray passes through the checks for the eight triangle arrays and is then
			// reduced by 4. kTin is checked against it after each append.
			LenIndexArray -=4;

			panel.Text = "Wait.....First Sorting ";

			// первоначальная сортировка точек
			PolyArea(kBord, xBord, yBord, out area);
			// step is the side of a square that holds about kFreq points at the average density.
			// Example: area 10000 and kPnt 600 give cellArea 1000 and a step of about 31.6.
			cellArea = kFreq*area/kPnt;
			step = Math.Sqrt(cellArea);

			// Exchange sort by y, ascending, that carries each point's number, x and z along with
			// it.
			for (i = 0; i < kPnt; i++) 
			{
				for (j = i+1; j <= kPnt; j++) 
				{
					if (yPnt[i] > yPnt[j])
					{
						iTmp = nPnt[i]; 
						x11 = xPnt[i]; 
						y2 = yPnt[i]; 
						f11 = zPnt[i];
						nPnt[i] = nPnt[j]; 
						xPnt[i] = xPnt[j]; 
						yPnt[i] = yPnt[j]; 
						zPnt[i] = zPnt[j];
						nPnt[j] = iTmp; 
						xPnt[j] = x11; 
						yPnt[j] = y2; 
						zPnt[j] = f11;
					} // endif //
				} // j-loop //
			} // i-loop //

			// Point numbers are overwritten with 1..kPnt+1 in sorted order, so numbers passed on
			// later refer to this order.
			for (i = 0; i <= kPnt; i++) nPnt[i] = i+1;

			// задание точек осей //
			y1 = yPnt[0]-1.0;
			// The outer axes lie one unit beyond the lowest and highest y, and the x range is
			// padded by one unit, so no point falls on the frame.
			y3 = yPnt[kPnt]+1.0;
			x1 = 9999999.9; 
			x2 = -9999999.9;

			// определение максимальной и минимальной координат //
			for (i = 0; i <= kPnt; i++)
			{
				if (x1 > xPnt[i]) { x1 = xPnt[i]; }
				if (x2 < xPnt[i]) { x2 = xPnt[i]; }
			} // i-loop //
			x1--; 
			x2++;

			panel.Text = "Wait.....Second Sorting ";

			// определение промежуточных осей //
			kTch = 0; 
			kGroup = 0; 
			nAxis = 1; 
			yAxis[nAxis] = y1; 
			idx = 0;

			// With 201 points or fewer, a single cut near the median y splits the area into two
			// parts.
			if (kPnt <= 200)   // если максимальное число точек <= 200- единственное деление //
			{
				// The cut starts halfway between the two middle points. It moves up to the first
				// gap wider than 0.008, so it never passes through a cluster of equal y.
				idx = kPnt/2-1;
				y2 = 0.5*(yPnt[idx]+yPnt[idx+1]);
				for (pass = 1; pass < kPnt; pass++)
				{
					cnt = 0;
					for (i = idx; i < kPnt; i++)
					{
						gap = yPnt[i+1]-yPnt[i];
						if (gap > 0.008)
						{
							y2 = 0.5*(yPnt[i]+yPnt[i+1]);
							break;
						} // end if //
						if (gap < 0.003) cnt++;
					} // i-loop //
					if (cnt == 0) break;
				} // pass-loop //

				// yAxis then holds y1, the cut y2 and later y3. Every point lies above y1, so all
				// of them are copied into nt/xt/yt/zt.
				nAxis++; 
				yAxis[nAxis] = y2; 
				n = -1;
				for (i = 0; i <= kPnt; i++)
				{
					if (yPnt[i] > yAxis[nAxis-1])
					{
						n++; 
						nt[n] = nPnt[i]; 
						xt[n] = xPnt[i]; 
						yt[n] = yPnt[i]; 
						zt[n] = zPnt[i];
					} // end if //
				} // i-loop //

				left = x1; bottom = y2; right = x2; top = y2;

				panel.Text = "Wait.....Third Sorting ";
				// A zero-height rectangle at y2 is passed so that BorderX triangulates along the
				// cut line. When it returns no triangles, the method returns with no parts.
				BorderX(left, bottom, right, top, kBord, xBord, yBord, n, nt, xt, yt, zt, out kTre, nTre, xTre, yTre, zTre, nt1, nt2, xAxis);
				if (kTre == 0) return;

				TriangRemove(kBord, xBord, yBord, ref kTre, ref nTre, ref xTre, 
					ref yTre, ref zTre, nt1, nt2, xDop, yDop);
				// ktt[g] is the number of triangle entries in group g; kt1/kt2 later give the
				// first and last index of each group in nTin.
				kGroup++; 
				ktt[kGroup] = kTre;
				for (i = 1; i <= kTre; i++)
				{
					kTin = kTin+1; 
					nTin[kTin] = nTre[i]; 
					xTin[kTin] = xTre[i];
					yTin[kTin] = yTre[i]; 
					zTin[kTin] = zTre[i];
					if (kTin > LenIndexArray) 
					{ 
						MessageBox.Show("Index array DivideArea");
						return;
					} // end if //
				} // i-loop //

				// нетреугольные части //
				nAxis = 3; yAxis[nAxis] = y3; kt1[1] = 1; kt2[1] = ktt[1];

				// The two parts are the bands below and above the cut, spanning x1..x2. Only
				// points strictly inside a band are copied into nTch.
				for (part = 1; part <= 2; part++)
				{
					left = x1; right = x2;
					if (part == 1) { bottom = y1; top = y2; }
					if (part == 2) { bottom = y2; top = y3; }

					cnt = 0;
					for (i = 0; i <= n; i++)
					{
						if (yt[i] > bottom && yt[i] < top)
						{
							cnt++; kTch++; 
							nTch[kTch] = nt[i];
							xTch[kTch] = xt[i]; 
							yTch[kTch] = yt[i];
							zTch[kTch] = zt[i];
						} // end if //
					} // i-loop //
					kPart++; nPart[kPart] = cnt;
					xPart1[kPart] = left; yPart1[kPart] = bottom;
					xPart2[kPart] = right; yPart2[kPart] = top;
				} // part-loop //

				// kPart1[p]..kPart2[p] is the range of part p's points in nTch.
				kPart1[1] = 1; kPart2[1] = nPart[1];
				kPart1[2] = kPart2[1]+1; kPart2[2] = kPart2[1]+nPart[2];
				return;
			} // end if //

			// если количество экспериментальных точек > 200 //
			y2 = yPnt[0];
			// Axes are spaced one step apart from the lowest y until one reaches the highest y.
			// The last axis is then moved out to y3.
			do
			{
				y2 = y2+step; 
				nAxis++; 
				yAxis[nAxis] = y2;
			}
			while (y2 < yPnt[kPnt]);

			yAxis[nAxis] = y3; 
			idx = 0;
			// idx counts the points below the second-to-last axis. When fewer than 5 points lie
			// above it, the top strip is merged into the one below.
			for (i = 0; i < kPnt; i++)
			{
				if (yPnt[i] > yAxis[nAxis-1]) break;
				idx++;
			} // i-loop //
			cnt = kPnt-idx;
			if (cnt < 5) { nAxis--; yAxis[nAxis] = y3; }

			// Points within 0.003 of an interior axis are moved to exactly 0.0025 off it, on their
			// own side. Later strip tests use strict comparisons and would otherwise miss a point
			// lying on an axis.
			for (j = 2; j < nAxis; j++)
			{
				yLow = yAxis[j-1]; 
				yHigh = yAxis[j+1]; 
				y2 = yAxis[j];
				for (i = 1; i < kPnt; i++)
				{
					if (yPnt[i] > yLow && yPnt[i] < yHigh)
					{
						signedGap = yPnt[i]-y2;
						gap = Math.Abs(signedGap);
						if (gap > 0.003) continue;
						if (gap < 0.003)
						{
							if (signedGap >= 0.0) yPnt[i] = y2+0.0025;
							if (signedGap < 0.0) yPnt[i] = y2-0.0025;
						} // end if //
					} // end if //
				} // i-loop //
			} // j-loop //

			// Each interior axis is triangulated using the points of the two strips on either side
			// of it. Because the points are sorted by y, the scan stops once yHigh is passed.
			for (j = 2; j < nAxis; j++)
			{
				yLow = yAxis[j-1]; 
				yHigh = yAxis[j+1]; 
				y2 = yAxis[j];
				n = -1;
				for (i = 0; i <= kPnt; i++)
				{
					if (yPnt[i] > yHigh) break;
					if (yPnt[i] > yLow && yPnt[i] < yHigh)
					{
						n++;
						nt[n] = nPnt[i]; 
						xt[n] = xPnt[i]; 
						yt[n] = yPnt[i]; 
						zt[n] = zPnt[i];
					} // end if //
				} // i-loop //
				left = x1; bottom = y2; right = x2; top = y2;

				panel.Text = "Wait.....Points Sorting " + string.Format("{0}", j);
				BorderX(left, bottom, right, top, kBord, xBord, yBord, n, nt, xt, yt, zt, out kTre, nTre, xTre, yTre, zTre, nt1, nt2, xAxis);

				// An axis that yields no triangles adds no group. Groups are later read as
				// kt1[axis-1], which assumes one group per interior axis, in order.
				if (kTre != 0) 
				{
					TriangRemove(kBord, xBord, yBord, ref kTre, ref nTre, ref xTre, 
						ref yTre, ref zTre, nt1, nt2, xDop, yDop);
					kGroup++; 
					ktt[kGroup] = kTre;

					for (i = 1; i <= kTre; i++)
					{
						kTin = kTin+1; 
						nTin[kTin] = nTre[i]; 
						xTin[kTin] = xTre[i];
						yTin[kTin] = yTre[i]; 
						zTin[kTin] = zTre[i];
						if (kTin > LenIndexArray) 
						{ 
							MessageBox.Show("Index array DivideArea");
							return;
						} // end if //
					} // i-loop //
				} // end if //
			} // j-loop //

			// Group ranges are running sums. Example: ktt = {8, 12} gives ranges 1..8 and 9..20.
			kt1[1] = 1;
			kt2[1] = ktt[1];
			if (kGroup > 1)
			{
				for (i = 2; i <= kGroup; i++)
				{
					kt1[i] = kt2[i-1]+1; 
					kt2[i] = kt2[i-1]+ktt[i];
				} // i-loop //
			}

			// определение нетреугольных объединений //

			for (axis = 2; axis <= nAxis; axis++)
			{
				// Each strip between yAxis[axis-1] and yAxis[axis] is split into vertical parts.
				// Its point count is n+1, and its x range is padded by one unit.
				n = -1;
				xMin = 9999999.9; 
				xMax = -9999999.9;

				for (i = 0; i <= kPnt; i++)
				{
					if (yPnt[i] > yAxis[axis-1] && yPnt[i] < yAxis[axis])
					{
						n++;
						nt[n] = nPnt[i]; 
						xt[n] = xPnt[i]; 
						yt[n] = yPnt[i]; 
						zt[n] = zPnt[i];
						if (xPnt[i] < xMin) { xMin = xPnt[i]; }
						if (xPnt[i] > xMax) { xMax = xPnt[i]; }
					} // end if //
				} // i-loop //

				xMin--; 
				xMax++;
			      
				// nDiv is n/kFreq rounded, with a remainder above kFreq/2 rounding up. Example:
				// n=149 gives 2 rem 29, so nDiv is 2; n=151 gives rem 31, so nDiv is 3.
				nDiv = n/kFreq; 
				iTmp = n-nDiv*kFreq;
				idx = kFreq/2;
				if (iTmp > idx) nDiv++;

				// A strip of 0 or 1 divisions becomes a single part bounded by its own point x
				// range.
				if (nDiv == 0 || nDiv == 1)
				{
					cnt = 0;
					for (i = 0; i <= n; i++)
					{
						cnt++; kTch++; 
						nTch[kTch] = nt[i];
						xTch[kTch] = xt[i]; 
						yTch[kTch] = yt[i];
						zTch[kTch] = zt[i];
					} // i-loop //

					kPart++; 
					nPart[kPart] = cnt;
					xPart1[kPart] = xMin; 
					yPart1[kPart] = yAxis[axis-1];
					xPart2[kPart] = xMax; 
					yPart2[kPart] = yAxis[axis];
				} // endif //
				else
				{
					// The strip's points are sorted by x so that each cut can be placed after a
					// fixed number of points.
					for (i = 0; i < n; i++)
					{
						for (j = i+1; j <= n; j++)
						{
							if (xt[i] > xt[j])
							{
								iTmp = nt[i]; 
								x11 = xt[i]; 
								y2 = yt[i]; 
								f11 = zt[i]; 
								nt[i] = nt[j]; 
								xt[i] = xt[j]; 
								yt[i] = yt[j]; 
								zt[i] = zt[j];
								nt[j] = iTmp; 
								xt[j] = x11; yt[j] = y2; zt[j] = f11;
							} // endif //
						} // j-loop //
					} // i-loop //

					// The strip rectangle is closed back to its first corner; 4 is the last index
					// passed to in_out.
					xRect[0] = x1; 
					yRect[0] = yAxis[axis-1];
					xRect[1] = x1; 
					yRect[1] = yAxis[axis];
					xRect[2] = x2; 
					yRect[2] = yAxis[axis];
					xRect[3] = x2; 
					yRect[3] = yAxis[axis-1];
					xRect[4] = xRect[0]; 
					yRect[4] = yRect[0];
					kSeg = 0; 
					q = 0; 
					r = 0;
   
					// Border segment i runs from vertex i-1 to i. A segment is kept in nt2 when
					// either end lies inside the strip rectangle, and only these are tested
					// against cuts.
					for (i = 1; i <= kBord; i++)
					{
						q = in_out(4, ref xRect, ref yRect, xBord[i-1], yBord[i-1]);
						r = in_out(4, ref xRect, ref yRect, xBord[i], yBord[i]);
						if (q > 0 || r > 0) 
						{ 
							kSeg++; nt2[kSeg] = i; 
						} // end if //
					} // i-loop //

					// idx moves forward perPart points per cut. The last part takes everything
					// from the previous cut to xMax.
					perPart = n/nDiv; 
					xStart = xMin; 
					idx = 0;
					xb1 = yb1 = xb2 = yb2 = 0;

					for (part = 1; part <= nDiv; part++)
					{
						bottom = yAxis[axis-1]; 
						top = yAxis[axis];

						if (part == nDiv)
						{
							left = xStart;
							right = xMax; 
							cnt = 0;
							for (i = 0; i <= n; i++)
							{
								if (xt[i] > left && xt[i] < right)
								{
									cnt++; kTch++;
									nTch[kTch] = nt[i]; 
									xTch[kTch] = xt[i];
									yTch[kTch] = yt[i]; 
									zTch[kTch] = zt[i];
								} // end if //
							} // i-loop //

							kPart++; nPart[kPart] = cnt;
							xPart1[kPart] = left; 
							yPart1[kPart] = bottom;
							xPart2[kPart] = right; 
							yPart2[kPart] = top;
							break;
						} // endif //

						kCross = 0; 
						kSec = 0; 
						kFound = 0;
      
						idx += perPart;
      
						// As with the y cut, the cut moves right past points spaced 0.003..0.008
						// apart, to the first gap wider than 0.008.
						x11 = 0.5*(xt[idx]+xt[idx+1]);
						for (pass = 1; pass < n; pass++)
						{
							cnt = 0;
							for (i = idx; i < n; i++)
							{
								gap = xt[i+1]-xt[i];
								if (gap > 0.008)
								{
									x11 = 0.5*(xt[i]+xt[i+1]);
									break;
								} // end if //
								if (gap < 0.003) cnt++;
							} // i-loop //
							if (cnt == 0) break;
						} // pass-loop //

						// The part spans from the previous cut to this one, and the next part
						// starts here.
						left = xStart; 
						xStart = x11; 
						right = x11;

						// точки пересечения линии разбиения с бордюром //

						if (kSeg > 0)
						{
							for (k1 = 1; k1 <= kSeg; k1++)
							{
								r = nt2[k1]; 
								q = r-1;
								xb1 = xBord[q]; yb1 = yBord[q];
								xb2 = xBord[r]; yb2 = yBord[r]; 
								cnt = 1;
								// A vertical cut x=right from bottom to top is intersected with
								// each nearby border segment. Any result with both coordinates
								// nonzero is taken as a crossing.
								TwoLine(right, bottom, xb1, yb1, right, top, xb2, yb2, out x11, out y2, ref cnt);
								if (x11 != 0.0 && y2 != 0.0) 
								{ 
									kCross++; 
									xCross[kCross] = x11; 
									yCross[kCross] = y2;
									xSegA[kCross] = xb1; 
									ySegA[kCross] = yb1;
									xSegB[kCross] = xb2; 
									ySegB[kCross] = yb2;
								} // end if //
							} // k1-loop //
						} // end if //

						// In the lowest strip, one end of the cut is the highest border crossing.
						// The other end is the lowest hit on the triangles built along the strip's
						// top axis.
						if (axis == 2)
						{
							tFirst = kt1[axis-1];
							tLast = kt2[axis-1];
							kSec = 0;
							if (kCross > 0)
							{
								best = 0.0;
								cnt = 0;
								for (i = 1; i <= kCross; i++)
								{
									dist = yCross[i]-bottom;
									if (dist > best) { best = dist; cnt = i; }
								} // i-loop //
								kSec++;
								xSec[kSec] = xCross[cnt];
								ySec[kSec] = yCross[cnt];
								xA[kSec] = xSegA[cnt];
								yA[kSec] = ySegA[cnt];
								xB[kSec] = xSegB[cnt];
								yB[kSec] = ySegB[cnt];
							} // end if //
							// The top axis's triangle group is copied into the nTre buffer so that
							// FindSection sees only those triangles.
							kTre = 0;
							for (i = tFirst; i <= tLast; i++)
							{
								kTre++;
								nTre[kTre] = nTin[i];
								xTre[kTre] = xTin[i];
								yTre[kTre] = yTin[i];
								zTre[kTre] = zTin[i];
							} // i-loop //
							FindSection(right, bottom, right, top, kTre, xTre, yTre, out kFound, xCross, yCross, xSegA, ySegA, xSegB, ySegB);
							if (kFound > 0)
							{
								best = 9999999.9;
								cnt = 0;
								for (i = 1; i <= kFound; i++)
								{
									dist = yCross[i]-bottom;
									if (dist < best) { best = dist; cnt = i; }
								} // i-loop //
								kSec++;
								xSec[kSec] = xCross[cnt];
								ySec[kSec] = yCross[cnt];
								xA[kSec] = xSegA[cnt];
								yA[kSec] = ySegA[cnt];
								xB[kSec] = xSegB[cnt];
								yB[kSec] = ySegB[cnt];
							} // end if //
						} // end if //

						// In a middle strip, the lower end is the highest hit on the bottom axis's
						// triangles and the upper end is the lowest hit on the top axis's
						// triangles.
						if (axis > 2 && axis < nAxis)
						{
							tFirst = kt1[axis-1];
							tLast = kt2[axis-1];
							q = kt1[axis-2];
							r = kt2[axis-2];
							kSec = 0;
							kTre = 0;
							for (i = q; i <= r; i++)
							{
								kTre++;
								nTre[kTre] = nTin[i];
								xTre[kTre] = xTin[i];
								yTre[kTre] = yTin[i];
								zTre[kTre] = zTin[i];
							} // i-loop //
							// FindSection writes its hits into xSec..yB. The chosen hit is copied
							// into slot 1, which is safe because kSec is 1 at that point.
							FindSection(right, bottom, right, top, kTre, xTre, yTre, out kFound, xSec, ySec, xA, yA, xB, yB);
							if (kFound > 0)
							{
								best = 0.0;
								cnt = 0;
								for (i = 1; i <= kFound; i++)
								{
									dist = ySec[i]-bottom;
									if (dist > best) { best = dist; cnt = i; }
								} // i-loop //
								kSec++;
								xSec[kSec] = xSec[cnt];
								ySec[kSec] = ySec[cnt];
								xA[kSec] = xA[cnt];
								yA[kSec] = yA[cnt];
								xB[kSec] = xB[cnt];
								yB[kSec] = yB[cnt];
							} // end if //
							kTre = 0;
							for (i = tFirst; i <= tLast; i++)
							{
								kTre++;
								nTre[kTre] = nTin[i];
								xTre[kTre] = xTin[i];
								yTre[kTre] = yTin[i];
								zTre[kTre] = zTin[i];
							} // i-loop //
							FindSection(right, bottom, right, top, kTre, xTre, yTre, out kFound, xCross, yCross, xSegA, ySegA, xSegB, ySegB);
							if (kFound > 0)
							{
								best = 9999999.9;
								cnt = 0;
								for (i = 1; i <= kFound; i++)
								{
									dist = yCross[i]-bottom;
									if (dist < best) { best = dist; cnt = i; }
								} // i-loop //
								kSec++;
								xSec[kSec] = xCross[cnt];
								ySec[kSec] = yCross[cnt];
								xA[kSec] = xSegA[cnt];
								yA[kSec] = ySegA[cnt];
								xB[kSec] = xSegB[cnt];
								yB[kSec] = ySegB[cnt];
							} // end if //
						} // end if //

						// In the top strip, the lower end comes from the bottom axis's triangles
						// and the upper end from the lowest border crossing.
						if (axis == nAxis)
						{
							q = kt1[axis-2];
							r = kt2[axis-2];
							kSec = 0;
							kTre = 0;
							for (i = q; i <= r; i++)
							{
								kTre++;
								nTre[kTre] = nTin[i];
								xTre[kTre] = xTin[i];
								yTre[kTre] = yTin[i];
								zTre[kTre] = zTin[i];
							} // i-loop //
							FindSection(right, bottom, right, top, kTre, xTre, yTre, out kFound, xSec, ySec, xA, yA, xB, yB);
							if (kFound > 0)
							{
								best = 0.0;
								cnt = 0;
								for (i = 1; i <= kFound; i++)
								{
									dist = ySec[i]-bottom;
									if (dist > best) { best = dist; cnt = i; }
								} // i-loop //
								kSec++;
								xSec[kSec] = xSec[cnt];
								ySec[kSec] = ySec[cnt];
								xA[kSec] = xA[cnt];
								yA[kSec] = yA[cnt];
								xB[kSec] = xB[cnt];
								yB[kSec] = yB[cnt];
							} // end if //
							if (kCross > 0)
							{
								best = 9999999.9;
								cnt = 0;
								for (i = 1; i <= kCross; i++)
								{
									dist = yCross[i]-bottom;
									if (dist < best) { best = dist; cnt = i; }
								} // i-loop //
								kSec++;
								xSec[kSec] = xCross[cnt];
								ySec[kSec] = yCross[cnt];
								xA[kSec] = xSegA[cnt];
								yA[kSec] = ySegA[cnt];
								xB[kSec] = xSegB[cnt];
								yB[kSec] = ySegB[cnt];
							} // end if //
						} // end if //

						// When only one end was found, the first border crossing becomes the other
						// end. The two ends are ordered so that ySec[1] lies below ySec[2].
						if (kSec == 1 && kCross > 0)
						{
							x11 = xCross[1];
							y2 = yCross[1];
							xb1 = xSegA[1];
							yb1 = ySegA[1];
							xb2 = xSegB[1];
							yb2 = ySegB[1];
							ySecFirst = ySec[1];
							if (y2 > ySecFirst)
							{
								kSec++;
								xSec[kSec] = x11;
								ySec[kSec] = y2;
								xA[kSec] = xb1;
								yA[kSec] = yb1;
								xB[kSec] = xb2;
								yB[kSec] = yb2;
							} // end if //
							if (ySecFirst > y2)
							{
								kSec++;
								xCross[kSec] = xSec[1];
								yCross[kSec] = ySec[1];
								xSegA[kSec] = xA[1];
								ySegA[kSec] = yA[1];
								xSegB[kSec] = xB[1];
								ySegB[kSec] = yB[1];
								for (i = 1; i <= kSec; i++)
								{
									xSec[i] = xCross[i];
									ySec[i] = yCross[i];
									xA[i] = xSegA[i];
									yA[i] = ySegA[i];
									xB[i] = xSegB[i];
									yB[i] = ySegB[i];
								} // i-loop //
							} // end if //
						} // end if //

						// Edge endpoints are matched to strip points within 0.003 to recover their
						// point numbers and heights for BorderY.
						if (kSec >= 2) 
						{
							kCross = kSec;
							for (k1 = 1; k1 <= kCross; k1++)
							{
								for (i = 0; i <= n; i++)
								{
									dx = xA[k1]-xt[i];
									dy = yA[k1]-yt[i];
									dist = Math.Sqrt(dx*dx+dy*dy);
									if (dist < 0.003) 
									{
										numA[k1] = nt[i]; 
										zA[k1] = zt[i];
									} // end if //
									dx = xB[k1]-xt[i];
									dy = yB[k1]-yt[i];
									dist = Math.Sqrt(dx*dx+dy*dy);
									if (dist < 0.003)
									{
										numB[k1] = nt[i]; 
										zB[k1] = zt[i];
									} // end if //
								} // i-loop //
							} // k1-loop //

							// сравнить координаты точек линии разбиения, чтобы не дублировать //
							dist = Math.Abs(ySec[1]-ySec[2]);
							// The cut is used only when its lower end lies below its upper end by
							// at least 0.003. Otherwise no triangles or part are recorded here and
							// the points between left and right join no part.
							if (!(dist < 0.003) && !(ySec[1] > ySec[2]))
							{
								panel.Text = "Wait.....Points Sorting " + 
									string.Format("{0}", axis);
								// BorderY triangulates along the cut using the strip's points and
								// the two section ends. Its triangles are appended to nTin after
								// the axis groups.
								BorderY(left, bottom, right, top, n, nt, xt, yt, zt, out kTre, nTre, xTre, yTre, zTre, nt1, kCross,
									xSec, ySec, numA, xA, yA, zA, numB, xB, yB, zB);
								if (kTre > 0)
								{
									for (i = 1; i <= kTre; i++)
									{
										kTin = kTin+1;
										nTin[kTin] = nTre[i];
										xTin[kTin] = xTre[i];
										yTin[kTin] = yTre[i];
										zTin[kTin] = zTre[i];
										if (kTin > LenIndexArray) 
										{ 
											MessageBox.Show("Index array DivideArea"); 
											return;
										} // end if //
									} // i-loop //
								} // end if //

								cnt = 0;
								for (i = 0; i <= n; i++)
								{
									if (xt[i] > left && xt[i] < right)
									{
										cnt++; 
										kTch++; 
										nTch[kTch] = nt[i]; 
										xTch[kTch] = xt[i];
										yTch[kTch] = yt[i]; 
										zTch[kTch] = zt[i];
									} // end if //
								} // i-loop //
								kPart++; 
								nPart[kPart] = cnt;
								xPart1[kPart] = left; 
								yPart1[kPart] = bottom;
								xPart2[kPart] = right; 
								yPart2[kPart] = top;
							} // end if //
						} // endif kSec //
					} // part-loop //
				} // else //
			} // axis-loop //

			// Part ranges in nTch are running sums of nPart, the same way as the group ranges.
			kPart1[1] = 1; 
			kPart2[1] = nPart[1];

			if (kPart > 1)
			{
				for (i = 2; i <= kPart; i++)
				{
					kPart1[i] = kPart2[i-1]+1; 
					kPart2[i] = kPart2[i-1]+nPart[i];
				}
			} // i-loop //
		} // DivideArea //


		/**
		 *	функция оставляет только те треугольники, центр которых лежит
		 *	внутри полигона xBord, yBord
		 */
		public static void TinInBorder(int kBord, double[] xBord, double[] yBord, ref int kTin, int[] nTin, double[] xTin,double[] yTin, double[] zTin)
		{
			// Each triangle in nTin takes four entries: its three vertices, then the first vertex
			// again to close it. Blocks are read from index 1, so kTin/4 triangles are checked and
			// a shorter tail is dropped.
			int i, k, j, l, inside, m;
			int[] num_ = new int[10];
			double[] x_ = new double[10];
			double[] y_ = new double[10];
			double[] z_ = new double[10];

			k = 0; l = kTin/4; j = -3;

			double x00, y00;
			for(i = 1; i <= l; i++)
			{
				j += 4;
				num_[1] = nTin[j];
				x_[1] = xTin[j]; 
				y_[1] = yTin[j]; 
				z_[1] = zTin[j];
				num_[2] = nTin[j+1];
				x_[2] = xTin[j+1]; 
				y_[2] = yTin[j+1]; 
				z_[2] = zTin[j+1];
				num_[3] = nTin[j+2];
				x_[3] = xTin[j+2]; 
				y_[3] = yTin[j+2]; 
				z_[3] = zTin[j+2];
				// The fourth entry is rewritten from the first vertex, not taken from the array.
				num_[4] = nTin[j];
				x_[4] = xTin[j]; 
				y_[4] = yTin[j]; 
				z_[4] = zTin[j];
				// The test point is the centroid. Example: vertices (0,0), (3,0) and (0,3) give
				// (1,1).
				x00 = (x_[1]+x_[2]+x_[3])/3.0;
				y00 = (y_[1]+y_[2]+y_[3])/3.0;
				// Kept triangles are compacted to the front of the same arrays. The write index k
				// never passes the read index j, so no unread block is overwritten.
				inside = in_out(kBord,ref xBord,
					ref yBord,x00,y00);

				if (inside != 0)	// сформированный треугольник находится в области //
				{
					for (m = 1; m <= 4; m++)
					{
						k++; 
						nTin[k] = num_[m];
						xTin[k] = x_[m];
						yTin[k] = y_[m]; zTin[k] = z_[m];
					} // m-loop //
				} // end if //
			} // i-loop //
			kTin = k;
		} // TinInBorder //
	}
}
