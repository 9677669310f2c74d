/*
 * Splits the points inside a border polygon into rectangular parts of roughly equal point count,
 * and builds triangle ("Tin") points along the part boundaries. DivideArea sorts the points by Y
 * and cuts the area into horizontal strips spaced so that an s-by-s square holds about ITry
 * points. It triangulates along each strip line with BorderX and TriangRemove, then cuts each
 * strip vertically and triangulates each cut with BorderY between ends found by TwoLine and
 * FindSection. Results go into caller-supplied arrays filled from index 1 under the running
 * counters kPart, kTin and kTch, and kPart1/kPart2 and kt1/kt2 give each part's or border's index
 * range. TinInBorder keeps only the Tin triangles whose centroid lies inside the border.
 */
using System;
using System.Windows.Forms;

namespace MyMining
{
	partial class MiningGeometry
	{
		/// <summary>
		/// The point arrays are read at indices 0 through kPnt, so they need kPnt+1 entries; they
		/// are sorted in place, and nPnt is overwritten with new sequence numbers.
		/// </summary>
		public static void DivideArea(int kBord, double[] xBord, double[] yBord,
			int kPnt, int[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt,
			out int kPart, double[] xPart1, double[] yPart1, double[] xPart2, double[] yPart2,
			int[] kPart1, int[] kPart2, int[] nPart, int[] nTch, double[] xTch, double[] yTch, double[] zTch,
			out int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin,
			int[] nTre, double[] xTre, double[] yTre, double[] zTre, int[] nt1, int[] nt2,
			int[] nt, double[] xt, double[] yt, double[] zt,
			double[] xAxis, double[] yAxis, int[] ktt, int[] kt1, int[] kt2,
			double[] xDop, double[] yDop, StatusBarPanel panel)
		{

			int m, n, q, nBord, nTrn, kTch, kp, n1, l1, r1, rx, ib, ib1, ib2, kb1, kb2, lb1, lb2, ks, kc, tmp, jTry, iy;
			int i, j = 0, k, l, kk, k1;
			// These are work buffers for one vertical cut: xxx/yyy hold its end points, xll/yll
			// and xrr/yrr the ends of each crossed segment, and nnn/zzz and nrr/zrr the point
			// numbers and heights matched to those segment ends.
			int[] nnn = new int[200];
			double[] xll = new double[200];
			double[] yll = new double[200];
			double[] zzz = new double[200];
			int[] nrr = new int[200];
			double[] xrr = new double[200];
			double[] yrr = new double[200];
			double[] zrr = new double[200];
			double[] xxx = new double[200];
			double[] yyy = new double[200];
			// xCut/yCut hold the current strip as a closed ring of five vertices, the last
			// repeating the first.
			double[] xCut = new double[5];
			double[] yCut = new double[5];
			double[] xllDr = new double[200];
			double[] yllDr = new double[200];
			double[] xrrDr = new double[200];
			double[] yrrDr = new double[200];
			double[] xCrs = new double[200];
			double[] yCrs = new double[200];

			double xx, yy, zz, xmin, xmax, xx1, xx2, ymin, ymax, zmin, zmax;
			double yy1, yy2;
			double zmi, zma, xmi, xma;
			double dx, dy, dd, xxb, xb1, yb1, xb2, yb2;
			double xtch, ytch, yed;
			double s, ss, summ;

			// s is chosen so that a square of side s holds ITry points at the border's mean point
			// density; ITry grows by 10 after each failed try.
			int ITry = 60; // Norm etalon area is 60
			int kMax = 100;// Number of tryes in the main loop

			// Counts start at zero, so the early return for fewer than two points leaves empty
			// output.
			kPart = 0;
			kTin = 0;
			nTrn = 0;
			//
			if (kPnt < 2) return;
			// Find zmin and zmax;
			panel.Text = "Wait.....First Sorting ";
			// zmi..zma is the height range of the input points, computed once before the tries and
			// used by the final height check.
			zmi = 9999999.9;
			zma = -9999999.9;
			for (i = 0; i < kPnt; i++)
			{
				if (zPnt[i] < zmi) zmi = zPnt[i];
				if (zPnt[i] > zma) zma = zPnt[i];
			}
			// Calculate Polyarea
			PolyArea(kBord, xBord, yBord, out summ);

			// It has 100 tryes to perfect grid evaluation in points number

			for (jTry = 1; jTry <= kMax; jTry++)
			{

				// Each try resets every output counter, so only the last try's output remains in
				// the arrays.
				kPart = 0;
				kTin = 0;
				nTrn = 0;
				// Example: border area summ = 10000, kPnt = 600 and ITry = 60 give ss = 1000 and s
				// ≈ 31.62, so strips are about 31.6 units high.
				ss = ITry * summ / kPnt; // Etalon area: area of border per point multiplied by ITry
				s = Math.Sqrt(ss); // Square Root of Etalon Area
				// Vertical sorting of points. Y-sorting
				for (i = 0; i < kPnt; i++)
				{
					// Exchange sort: each pass over k brings the smallest remaining Y to index i,
					// swapping number, X, Y and Z together so the four arrays stay aligned.
					m = i + 1;
					for (k = m; k <= kPnt; k++)
					{
						if (yPnt[i] <= yPnt[k]) continue;
						tmp = nPnt[i];
						xx = xPnt[i];
						yy = yPnt[i];
						zz = zPnt[i];
						nPnt[i] = nPnt[k];
						xPnt[i] = xPnt[k];
						yPnt[i] = yPnt[k];
						zPnt[i] = zPnt[k];
						nPnt[k] = tmp;
						xPnt[k] = xx;
						yPnt[k] = yy;
						zPnt[k] = zz;
					}
				}
				// Points are renumbered 1..kPnt+1 in Y order, and the original numbers are not
				// kept.
				for (i = 0; i <= kPnt; i++)
				{
					k = i + 1;
					nPnt[i] = k;
				}
				// Padding by 1 puts every point strictly between ymin and ymax; the X padding
				// below does the same for xmin..xmax.
				ymin = yPnt[0] - 1;
				ymax = yPnt[kPnt] + 1;
				//Minimal area quadrate for points searching
				xmin = 9999999.9;
				xmax = -9999999.9;
				for (i = 0; i <= kPnt; i++)
				{
					if (xmin > xPnt[i]) xmin = xPnt[i];
					if (xmax < xPnt[i]) xmax = xPnt[i];
				}
				xmin = xmin - 1;
				xmax = xmax + 1;
				//
				panel.Text = "Wait.....Second Sorting ";
				//
				kTch = 0;
				nBord = 0;
				k = 1;
				yAxis[k] = ymin;
				ib = 0;
				// At most 100 points are cut once, by one horizontal line at yed, into two parts;
				// larger sets take the strip-and-slice path.
				if (kPnt <= 100)
				{
					// Sorting Small Quantity of Points
					// Searching for first coordinate Y for Dividing
					ib = kPnt / 2 - 1;
					yed = 0.5 * (yPnt[ib] + yPnt[ib + 1]);
					// Trying to find surrounding points with minimum distance between
					for (i = 1; i < kPnt; i++)
					{
						// yed moves to the middle of the first gap wider than 0.008 at or above
						// ib, keeping the cut line off the points; with no such gap it stays at
						// the median. ib never changes, so repeats of the outer loop give the same
						// yed.
						j = 0;
						for (l = ib; l < kPnt; l++)
						{
							dy = yPnt[l + 1] - yPnt[l];
							if (dy > 0.008)
							{
								yed = 0.5 * (yPnt[l] + yPnt[l + 1]);
								break;
							}
							if (dy < 0.003) j = j + 1;
						}
						if (j == 0) break;
					}

					// Sorting begins here
					k = k + 1;
					yAxis[k] = yed;
					//				
					k1 = -1;
					// yAxis[1] is ymin, which lies below every point, so every point is copied
					// into the nt..zt work arrays.
					for (i = 0; i <= kPnt; i++)
					{
						if (yPnt[i] > yAxis[k - 1])
						{
							k1 = k1 + 1;
							nt[k1] = nPnt[i];
							xt[k1] = xPnt[i];
							yt[k1] = yPnt[i];
							zt[k1] = zPnt[i];
						}
					}
					//	    Find border points:
					xx1 = xmin;
					yy1 = yed;
					yy2 = yed;
					panel.Text = "Wait.....Third Sorting ";
					// Triangulates along y = yed from xmin to xmax; nTrn is the number of Tin
					// points written to nTre..zTre from index 1.
					BorderX(xx1, yy1,
						xmax, yy2, kBord, xBord, yBord,
						k1, nt, xt, yt, zt, out nTrn, nTre, xTre, yTre, zTre,
						nt1, nt2, xAxis);

					//nTrn - how many points at the border
					if (nTrn == 0) return;
					// Remove cross lines
					TriangRemove(kBord, xBord, yBord, ref nTrn, ref nTre, ref xTre, ref yTre, ref zTre,
						nt1, nt2, xDop, yDop);
					nBord = nBord + 1;
					ktt[nBord] = nTrn;
					for (i = 1; i <= nTrn; i++)
					{
						kTin = kTin + 1; // kTin how many Tin points in all included!
						nTin[kTin] = nTre[i];
						xTin[kTin] = xTre[i];
						yTin[kTin] = yTre[i];
						zTin[kTin] = zTre[i];
					}
					// yAxis now holds ymin, yed and ymax in slots 1 to 3.
					k = 3;
					yAxis[k] = ymax;
					kt1[1] = 1;
					kt2[1] = ktt[1];

					// Part 1 is ymin..yed and part 2 is yed..ymax, both spanning xmin..xmax.
					for (l = 1; l <= 2; l++)
					{
						xx1 = xmin;
						xx2 = xmax;
						if (l == 1)
						{
							yy1 = ymin;
							yy2 = yed;
						}
						if (l == 2)
						{
							yy1 = yed;
							yy2 = ymax;
						}
						//
						j = 0;
						for (i = 0; i <= k1; i++)
						{
							// The bounds are strict, so a point lying exactly on yed goes into
							// neither part.
							if (yt[i] <= yy1 || yt[i] >= yy2) continue;
							j = j + 1;
							kTch = kTch + 1;
							nTch[kTch] = nt[i];
							xTch[kTch] = xt[i];
							yTch[kTch] = yt[i];
							zTch[kTch] = zt[i];
						}
						kPart = kPart + 1;
						//Quantity of points in the part
						nPart[kPart] = j;
						// Lower left corner of the part
						xPart1[kPart] = xx1;
						yPart1[kPart] = yy1;
						// Upper right corner of the part
						xPart2[kPart] = xx2;
						yPart2[kPart] = yy2;

					}
					// These are index ranges in the Tch arrays; for example, nPart = {23, 18}
					// gives 1..23 and 24..41.
					kPart1[1] = 1;
					kPart2[1] = nPart[1];
					kPart1[2] = kPart2[1] + 1;
					kPart2[2] = kPart2[1] + nPart[2];
					return;
				}
				else
				{
					//-----------------------------------------------------
					// Sorting of big quantity of points
					//  First Divide Area
					//-----------------------------------------------------
					// Building of the Y-axis lines dividing the area
					yy1 = yPnt[0];
					// Lines start one step above the lowest point and stop at the first line at or
					// above the highest point, which is then moved to ymax. Strip iy lies between
					// yAxis[iy-1] and yAxis[iy].
					do
					{
						yy1 = yy1 + s;
						k = k + 1;
						yAxis[k] = yy1;
					} while (yy1 < yPnt[kPnt]);
					yAxis[k] = ymax;

					// Count points up to the last but one axis line;
					ib = 0;
					// If fewer than 5 points lie above the last-but-one line, that line is dropped
					// and the top strip merges with the one below.
					for (i = 0; i < kPnt; i++)
					{
						if (yPnt[i] > yAxis[k - 1]) break;
						ib = ib + 1;
					}
					kk = kPnt - ib;
					if (kk < 5)
					{
						k = k - 1;
						yAxis[k] = ymax;
					}

					for (iy = 2; iy < k; iy++)
					{
						yy1 = yAxis[iy - 1];
						yy2 = yAxis[iy + 1];
						yed = yAxis[iy];
						for (i = 1; i < kPnt; i++)
						{
							if (yPnt[i] <= yy1 || yPnt[i] >= yy2) continue;
							//
							dy = yPnt[i] - yed;
							// Both tests skip the same points; only |dy| < 0.003 reaches the move.
							if (Math.Abs(dy) > 0.003) continue;
							if (Math.Abs(dy) >= 0.003) continue;
							if (dy >= 0) yPnt[i] = yed + 0.0025;
							if (dy < 0) yPnt[i] = yed - 0.0025;
						}
					}

					// Gathers the points of both strips touching line iy, between yAxis[iy-1] and
					// yAxis[iy+1]; the break relies on yPnt being sorted.
					for (iy = 2; iy < k; iy++)
					{
						yy1 = yAxis[iy - 1];
						yy2 = yAxis[iy + 1];
						yed = yAxis[iy];
						k1 = -1;
						for (i = 0; i <= kPnt; i++)
						{
							if (yPnt[i] > yy2) break;
							if (yPnt[i] <= yy1 || yPnt[i] >= yy2) continue;
							k1 = k1 + 1;
							nt[k1] = nPnt[i];
							xt[k1] = xPnt[i];
							yt[k1] = yPnt[i];
							zt[k1] = zPnt[i];
						}
						// Border line along the axis
						xx1 = xmin;
						xx2 = xmax;
						yy1 = yed;
						yy2 = yed;
						panel.Text = "Wait.....Points Sorting " + String.Format("{0}", iy);
						BorderX(xx1, yy1,
							xx2, yy2, kBord, xBord, yBord,
							k1, nt, xt, yt, zt, out nTrn, nTre, xTre, yTre, zTre, nt1, nt2, xAxis);


						if (nTrn == 0) continue;
						TriangRemove(kBord, xBord, yBord, ref nTrn, ref nTre, ref xTre, ref yTre, ref zTre,
							nt1, nt2, xDop, yDop);
						// A line with no Tin points gets no border number, so border iy-1 belongs
						// to line yAxis[iy] only while every earlier line produced points; the
						// strip code below reads kt1/kt2 on that basis.
						nBord = nBord + 1;
						ktt[nBord] = nTrn;
						for (i = 1; i <= nTrn; i++)
						{
							kTin = kTin + 1;
							nTin[kTin] = nTre[i];
							xTin[kTin] = xTre[i];
							yTin[kTin] = yTre[i];
							zTin[kTin] = zTre[i];
						}
					}

					// Running ranges: for example, ktt = {12, 9} puts border 1 at Tin indices
					// 1..12 and border 2 at 13..21.
					kt1[1] = 1;
					kt2[1] = ktt[1];
					if (nBord > 1)
					{
						for (i = 2; i <= nBord; i++)
						{
							kt1[i] = kt2[i - 1] + 1;
							kt2[i] = kt2[i - 1] + ktt[i];
						}
					}

					// Each strip's points go to nt..zt with k1 as the last index, and xmi..xma is
					// their X range padded by 1.
					for (iy = 2; iy <= k; iy++)
					{
						k1 = -1;
						xmi = 9999999.9;
						xma = -9999999.9;
						for (i = 0; i <= kPnt; i++)
						{
							if (yPnt[i] <= yAxis[iy - 1]) continue;
							if (yPnt[i] >= yAxis[iy]) continue;
							k1++;
							nt[k1] = nPnt[i];
							xt[k1] = xPnt[i];
							yt[k1] = yPnt[i];
							zt[k1] = zPnt[i];
							if (xPnt[i] < xmi) xmi = xPnt[i];
							if (xPnt[i] > xma) xma = xPnt[i];
						}
						xmi = xmi - 1;
						xma = xma + 1;
						// Searching for number of parts along the X axis

						n = k1 / ITry;
						i = k1 - n * ITry;
						q = ITry / 2;
						if (i > q) n = n + 1;
						// With n of 0 or 1 the strip is one part spanning xmi..xma, and no
						// vertical cut or Tin points are made for it.
						if (n == 0 || n == 1)
						{
							// The whole strip is one part
							j = 0;
							for (i = 0; i <= k1; i++)
							{
								j = j + 1;
								kTch = kTch + 1;
								nTch[kTch] = nt[i];
								xTch[kTch] = xt[i];
								yTch[kTch] = yt[i];
								zTch[kTch] = zt[i];
							}
							kPart = kPart + 1;
							nPart[kPart] = j;
							xPart1[kPart] = xmi;
							yPart1[kPart] = yAxis[iy - 1];
							xPart2[kPart] = xma;
							yPart2[kPart] = yAxis[iy];
						}
						else
						{
							// Sorting of the strip points along X
							for (l = 0; l < k1; l++)
							{
								// The same exchange sort, now by X, lets the slices be taken by
								// index.
								m = l + 1;
								for (kk = m; kk <= k1; kk++)
								{
									if (xt[l] <= xt[kk]) continue;
									tmp = nt[l];
									xx = xt[l];
									yy = yt[l];
									zz = zt[l];
									nt[l] = nt[kk];
									xt[l] = xt[kk];
									yt[l] = yt[kk];
									zt[l] = zt[kk];
									nt[kk] = tmp;
									xt[kk] = xx;
									yt[kk] = yy;
									zt[kk] = zz;
								}
							}

							xCut[0] = xmin;
							yCut[0] = yAxis[iy - 1];
							xCut[1] = xmin;
							yCut[1] = yAxis[iy];
							xCut[2] = xmax;
							yCut[2] = yAxis[iy];
							xCut[3] = xmax;
							yCut[3] = yAxis[iy - 1];
							xCut[4] = xCut[0];
							yCut[4] = yCut[0];
							l1 = 0;
							for (i = 1; i <= kBord; i++)
							{
								// Border segments with an end inside the strip
								r1 = in_out(4, ref xCut, ref yCut, xBord[i - 1], yBord[i - 1]);
								rx = in_out(4, ref xCut, ref yCut, xBord[i], yBord[i]);
								// A border segment i-1..i is kept in nt2 when either end has a
								// positive in_out result against the strip ring; only these
								// segments are tested against the cuts.
								if (r1 <= 0 && rx <= 0) continue;
								l1 = l1 + 1;
								nt2[l1] = i;
							}

							//kp - number of points for one part
							kp = k1 / n;
							xxb = xmi;
							m = 0;
							for (l = 1; l <= n; l++)
							{
								yy1 = yAxis[iy - 1];
								yy2 = yAxis[iy];
								// The last slice runs to xma and takes every remaining point,
								// absorbing the remainder of the integer division.
								if (l == n)
								{
									// The last part reaches the right edge of the strip
									xx1 = xxb;
									xx2 = xma;
									j = 0;
									for (i = 0; i <= k1; i++)
									{
										if (xt[i] <= xx1 || xt[i] >= xx2) continue;
										j = j + 1;
										kTch = kTch + 1;
										nTch[kTch] = nt[i];
										xTch[kTch] = xt[i];
										yTch[kTch] = yt[i];
										zTch[kTch] = zt[i];
									}
									kPart = kPart + 1;
									nPart[kPart] = j;
									xPart1[kPart] = xx1;
									yPart1[kPart] = yy1;
									xPart2[kPart] = xx2;
									yPart2[kPart] = yy2;
									break;
								}
								n1 = 0;
								m = m + kp;
								// The cut starts halfway between point m and the next, then moves
								// to the first gap wider than 0.008 from m on, the same rule as
								// for yed; xxb carries the cut forward as the next slice's left
								// edge.
								dx = 0.5 * (xt[m] + xt[m + 1]); // very important!!!
								// This is significant var (must be double), what define space between borders
								for (i = 1; i < k1; i++)
								{
									kc = 0;
									for (kk = m; kk < k1; kk++)
									{
										dd = xt[kk + 1] - xt[kk];
										if (dd > 0.008) { dx = 0.5 * (xt[kk] + xt[kk + 1]); break; }
										if (dd < 0.003) kc = kc + 1;
									}
									if (kc == 0) break;
								}
								xx1 = xxb;
								xxb = dx;
								xx2 = dx;
								if (l1 > 0)
								{
									for (i = 1; i <= l1; i++)
									{
										ib2 = nt2[i];
										ib1 = ib2 - 1;
										xb1 = xBord[ib1];
										yb1 = yBord[ib1];
										xb2 = xBord[ib2];
										yb2 = yBord[ib2];
										kc = 1;
										TwoLine(xx2, yy1, xb1, yb1, xx2, yy2, xb2, yb2, out xtch, out ytch, ref kc);
										// A crossing with zero X or zero Y counts as no crossing.
										if (xtch == 0 || ytch == 0) continue;
										n1 = n1 + 1;
										xCrs[n1] = xtch;
										yCrs[n1] = ytch;
										xllDr[n1] = xb1;
										yllDr[n1] = yb1;
										xrrDr[n1] = xb2;
										yrrDr[n1] = yb2;
									}
								}
								// The cut's ends are gathered in xxx..yrr, j entries with the
								// lower end first. In the bottom strip the lower end is the
								// highest polygon crossing and the upper end the lowest crossing
								// with the first line's Tin.
								if (iy == 2)
								{
									kb1 = kt1[iy - 1];
									kb2 = kt2[iy - 1];
									j = 0;
									if (n1 > 0)
									{
										dy = 0;
										kc = 0;
										// dy starts at 0, so only crossings above yy1 can win; if
										// none do, kc stays 0 and entry 0 of the buffers is
										// copied.
										for (i = 1; i <= n1; i++)
										{
											dd = yCrs[i] - yy1;
											if (dd <= dy) continue;
											dy = dd;
											kc = i;
										}
										j = j + 1;
										xxx[j] = xCrs[kc];
										yyy[j] = yCrs[kc];
										xll[j] = xllDr[kc];
										yll[j] = yllDr[kc];
										xrr[j] = xrrDr[kc];
										yrr[j] = yrrDr[kc];
									}

									nTrn = 0;
									for (i = kb1; i <= kb2; i++)
									{
										nTrn = nTrn + 1;
										nTre[nTrn] = nTin[i];
										xTre[nTrn] = xTin[i];
										yTre[nTrn] = yTin[i];
										zTre[nTrn] = zTin[i];
									}

									FindSection(xx2, yy1, xx2, yy2, nTrn, xTre, yTre, out ks, xCrs, yCrs, xllDr, yllDr, xrrDr, yrrDr);

									if (ks > 0)
									{
										dy = 9999999.9;
										kc = 0;
										// dy starts very large, so this picks the crossing with
										// the smallest height above yy1.
										for (i = 1; i <= ks; i++)
										{
											dd = yCrs[i] - yy1;
											if (dd >= dy) continue;
											dy = dd;
											kc = i;
										}
										j = j + 1;
										xxx[j] = xCrs[kc];
										yyy[j] = yCrs[kc];
										xll[j] = xllDr[kc];
										yll[j] = yllDr[kc];
										xrr[j] = xrrDr[kc];
										yrr[j] = yrrDr[kc];
									}
								}

								// For inner strips the lower end is the highest crossing with the
								// Tin of the line below (range iy-2), and the upper end the lowest
								// crossing with the Tin of the line above (range iy-1).
								if (iy > 2 && iy < k)
								{
									kb1 = kt1[iy - 1];
									kb2 = kt2[iy - 1];
									lb1 = kt1[iy - 2];
									lb2 = kt2[iy - 2];
									j = 0;
									nTrn = 0;
									for (i = lb1; i <= lb2; i++)
									{
										nTrn = nTrn + 1;
										nTre[nTrn] = nTin[i];
										xTre[nTrn] = xTin[i];
										yTre[nTrn] = yTin[i];
										zTre[nTrn] = zTin[i];
									}

									// FindSection writes straight into xxx..yrr, and the chosen
									// entry is then copied into slot 1.
									FindSection(xx2, yy1, xx2, yy2, nTrn, xTre, yTre, out ks, xxx, yyy, xll, yll, xrr, yrr);

									if (ks > 0)
									{
										dy = 0;
										kc = 0;
										for (i = 1; i <= ks; i++)
										{
											dd = yyy[i] - yy1;
											if (dd <= dy) continue;
											dy = dd;
											kc = i;
										}
										j = j + 1;
										xxx[j] = xxx[kc];
										yyy[j] = yyy[kc];
										xll[j] = xll[kc];
										yll[j] = yll[kc];
										xrr[j] = xrr[kc];
										yrr[j] = yrr[kc];
									}

									nTrn = 0;
									for (i = kb1; i <= kb2; i++)
									{
										nTrn = nTrn + 1;
										nTre[nTrn] = nTin[i];
										xTre[nTrn] = xTin[i];
										yTre[nTrn] = yTin[i];
										zTre[nTrn] = zTin[i];
									}

									FindSection(xx2, yy1, xx2, yy2, nTrn, xTre, yTre, out ks, xCrs, yCrs, xllDr, yllDr, xrrDr, yrrDr);

									if (ks > 0)
									{
										dy = 9999999.9;
										kc = 0;
										for (i = 1; i <= ks; i++)
										{
											dd = yCrs[i] - yy1;
											if (dd >= dy) continue;
											dy = dd;
											kc = i;
										}
										j = j + 1;
										xxx[j] = xCrs[kc];
										yyy[j] = yCrs[kc];
										xll[j] = xllDr[kc];
										yll[j] = yllDr[kc];
										xrr[j] = xrrDr[kc];
										yrr[j] = yrrDr[kc];
									}
								}

								// For the top strip the lower end comes from the line below; xCrs
								// still holds the polygon crossings, and the lowest of them
								// becomes the upper end.
								if (iy == k)
								{
									lb1 = kt1[iy - 2];
									lb2 = kt2[iy - 2];
									j = 0;
									nTrn = 0;
									for (i = lb1; i <= lb2; i++)
									{
										nTrn = nTrn + 1;
										nTre[nTrn] = nTin[i];
										xTre[nTrn] = xTin[i];
										yTre[nTrn] = yTin[i];
										zTre[nTrn] = zTin[i];
									}
									FindSection(xx2, yy1, xx2, yy2, nTrn, xTre, yTre, out ks, xxx, yyy, xll, yll, xrr, yrr);

									if (ks > 0)
									{
										dy = 0;
										kc = 0;
										for (i = 1; i <= ks; i++)
										{
											dd = yyy[i] - yy1;
											if (dd <= dy) continue;
											dy = dd;
											kc = i;
										}
										j = j + 1;
										xxx[j] = xxx[kc];
										yyy[j] = yyy[kc];
										xll[j] = xll[kc];
										yll[j] = yll[kc];
										xrr[j] = xrr[kc];
										yrr[j] = yrr[kc];
									}
									if (n1 > 0)
									{
										dy = 9999999.9;
										kc = 0;
										for (i = 1; i <= n1; i++)
										{
											dd = yCrs[i] - yy1;
											if (dd >= dy) continue;
											dy = dd;
											kc = i;
										}
										j = j + 1;
										xxx[j] = xCrs[kc];
										yyy[j] = yCrs[kc];
										xll[j] = xllDr[kc];
										yll[j] = yllDr[kc];
										xrr[j] = xrrDr[kc];
										yrr[j] = yrrDr[kc];
									}
								}
								// With one end found, the first polygon crossing supplies the
								// other: it is appended if higher, or placed first through the
								// xCrs buffers if lower, so the ends stay in ascending Y. An equal
								// Y adds nothing.
								if (j == 1 && n1 > 0)
								{
									xtch = xCrs[1];
									ytch = yCrs[1];
									xb1 = xllDr[1];
									yb1 = yllDr[1];
									xb2 = xrrDr[1];
									yb2 = yrrDr[1];
									dy = yyy[1];
									if (ytch > dy)
									{
										j = j + 1;
										xxx[j] = xtch;
										yyy[j] = ytch;
										xll[j] = xb1;
										yll[j] = yb1;
										xrr[j] = xb2;
										yrr[j] = yb2;
									}
									if (dy > ytch)
									{
										j = j + 1;
										xCrs[j] = xxx[1];
										yCrs[j] = yyy[1];
										xllDr[j] = xll[1];
										yllDr[j] = yll[1];
										xrrDr[j] = xrr[1];
										yrrDr[j] = yrr[1];
										for (i = 1; i <= j; i++)
										{
											xxx[i] = xCrs[i];
											yyy[i] = yCrs[i];
											xll[i] = xllDr[i];
											yll[i] = yllDr[i];
											xrr[i] = xrrDr[i];
											yrr[i] = yrrDr[i];
										}
									}
								}

								if (j >= 2)
								{
									n1 = j;
									for (i = 1; i <= n1; i++)
									{
										// Segment ends are matched to strip points within 0.003 to
										// get their numbers and heights; without a match a slot
										// keeps its earlier contents.
										for (kk = 0; kk <= k1; kk++)
										{
											dx = xll[i] - xt[kk];
											dy = yll[i] - yt[kk];
											dd = Math.Sqrt(dx * dx + dy * dy);
											if (dd < 0.003)
											{
												nnn[i] = nt[kk];
												zzz[i] = zt[kk];
											}
											dx = xrr[i] - xt[kk];
											dy = yrr[i] - yt[kk];
											dd = Math.Sqrt(dx * dx + dy * dy);
											if (dd < 0.003)
											{
												nrr[i] = nt[kk];
												zrr[i] = zt[kk];
											}
										}
									}
									// BorderY runs only if the lower end lies at least 0.003 below
									// the upper one; otherwise the slice records no part and its
									// points join no part, though xxb has already moved past them.
									dd = Math.Abs(yyy[1] - yyy[2]);
									if (!(dd < 0.003 || yyy[1] > yyy[2]))
									{
										panel.Text = "Wait.....Points Sorting " + String.Format("{0}", iy);

										// The Tin points along this vertical cut are appended
										// after those of the horizontal lines.
										BorderY(xx1, yy1,
											xx2, yy2, k1, nt, xt, yt, zt, out nTrn, nTre, xTre, yTre, zTre,
											nt1, n1, xxx, yyy, nnn, xll, yll, zzz, nrr, xrr, yrr, zrr);

										if (nTrn > 0)
										{
											for (i = 1; i <= nTrn; i++)
											{
												kTin = kTin + 1;
												nTin[kTin] = nTre[i];
												xTin[kTin] = xTre[i];
												yTin[kTin] = yTre[i];
												zTin[kTin] = zTre[i];
											}
										}
										// Part points are those with X strictly between the slice
										// edges.
										j = 0;
										for (i = 0; i <= k1; i++)
										{
											if (xt[i] <= xx1 || xt[i] >= xx2) continue;
											j = j + 1;
											kTch = kTch + 1;
											nTch[kTch] = nt[i];
											xTch[kTch] = xt[i];
											yTch[kTch] = yt[i];
											zTch[kTch] = zt[i];
										}

										kPart = kPart + 1;
										nPart[kPart] = j;
										xPart1[kPart] = xx1;
										yPart1[kPart] = yy1;
										xPart2[kPart] = xx2;
										yPart2[kPart] = yy2;
									}
								}
							}
						} // End of divided area
					}
					// These are the same running Tch ranges as in the two-part case, over all
					// kPart parts.
					kPart1[1] = 1;
					kPart2[1] = nPart[1];
					if (kPart > 1)
					{
						for (i = 2; i <= kPart; i++)
						{
							kPart1[i] = kPart2[i - 1] + 1;
							kPart2[i] = kPart2[i - 1] + nPart[i];
						}
					}
					// Check that the Tin heights lie within the heights of the points
					zmin = 9999999.9;
					zmax = -9999999.9;
					for (i = 1; i <= kTin; i++)
					{
						if (zTin[i] < zmin) zmin = zTin[i];
						if (zTin[i] > zmax) zmax = zTin[i];
					}

					// Success requires every Tin height to lie within zmi..zma; otherwise the next
					// try repeats everything with ITry at 70, 80 and so on. After 100 failed tries
					// the last try's output stays.
					if (zmin >= zmi && zmax <= zma)
					{
						return;
					}
					else
					{
						ITry = ITry + 10; // Try to make number of points in one part = 60, 70, 80,...,
					}
				} // from else


			} // for cicle jTry
		}
		// Keeps only the Tin triangles lying within the Border;

		public static void TinInBorder(int kBord, double[] xBord, double[] yBord, ref int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin)
		{
			// Tin triangles are records of four entries from index 1: three vertices and a copy of
			// the first.
			int i, l, k, kk, r;
			int[] nn = new int[10];
			double[] xx = new double[10];
			double[] yy = new double[10];
			double[] zz = new double[10];
			double xxx, yyy;

			l = 0;
			// Only full records are read, so for example kTin = 10 examines entries 1..8 and drops
			// 9 and 10.
			kk = kTin / 4;
			k = -3;
			for (i = 1; i <= kk; i++)
			{
				k = k + 4;
				nn[1] = nTin[k];
				xx[1] = xTin[k];
				yy[1] = yTin[k];
				zz[1] = zTin[k];
				nn[2] = nTin[k + 1];
				xx[2] = xTin[k + 1];
				yy[2] = yTin[k + 1];
				zz[2] = zTin[k + 1];
				nn[3] = nTin[k + 2];
				xx[3] = xTin[k + 2];
				yy[3] = yTin[k + 2];
				zz[3] = zTin[k + 2];
				// The fourth entry is rebuilt from the first instead of being read from k+3.
				nn[4] = nTin[k];
				xx[4] = xTin[k];
				yy[4] = yTin[k];
				zz[4] = zTin[k];
				xxx = (xx[1] + xx[2] + xx[3]) / 3;
				yyy = (yy[1] + yy[2] + yy[3]) / 3;
				// A triangle whose centroid gives in_out 0 is dropped; kept records are compacted
				// in place, which works because the write index l never runs ahead of the record
				// being read.
				r = in_out(kBord, ref xBord, ref yBord, xxx, yyy);
				if (r == 0) continue;
				for (int kkk = 1; kkk <= 4; kkk++)
				{
					l = l + 1;
					nTin[l] = nn[kkk];
					xTin[l] = xx[kkk];
					yTin[l] = yy[kkk];
					zTin[l] = zz[kkk];
				}
			}
			// kTin becomes four times the number of kept triangles.
			kTin = l;
		}
	}
}
