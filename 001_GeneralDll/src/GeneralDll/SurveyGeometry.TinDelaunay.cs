/*
 * Builds a triangulated surface from scattered survey points and traces the outer border of a
 * point cloud. TinDelone numbers the points and sorts them by y, then takes row and column
 * coordinates (xLat, yLat), a band half-width alf and square cells from LatToRelief. It
 * triangulates bands of points along each row and then each column, prunes the result with
 * TriangRemove and re-triangulates closed outlines inside each square cell. BorderBuilding walks
 * from the lowest point around the cloud by azimuth to form a chain, then inserts interior points
 * that lie close to long edges; BorderFix runs only that insertion step on a chain the caller
 * supplies. All results go into caller-owned arrays, mostly indexed from 1, while point arrays run
 * from 0 to kPnt inclusive, and progress text goes to the status bar panel.
 */
using System;

namespace GeneralDll
{

	public partial class SurveyGeometry
	{

		/// <summary>
		/// Fills nTre/xTre/yTre/zTre with triangle vertices and returns their last used index in
		/// kTre, which stays 0 on any early return. kPnt and kBord are last indices, not counts.
		/// The remaining arrays are scratch buffers that the helper calls share, so their contents
		/// between steps matter; the overflow checks below compare against maxArray as left by the
		/// calls on nTre and its coordinate arrays.
		/// </summary>
		public static void TinDelone(int kBord, int[] nBord, double[] xBord, double[] yBord, double[] zBord, int kPnt, int[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt, out int kTre, int[] nTre, double[] xTre, double[] yTre, double[] zTre, int[] nTin, double[] xTin, double[] yTin, double[] zTin, int[] kt, int[] kt1, int[] kt2, int[] ntr, double[] xtr, double[] ytr, double[] ztr, int[] nAdd, double[] xAdd, double[] yAdd, double[] zAdd, int[] nDop, double[] xLat, double[] yLat, double[] xp, double[] yp, int[] np1, double[] xp1, double[] yp1, double[] zp1, int[] np2, double[] xp2, double[] yp2, double[] zp2, double[] xv, double[] yv, int[] nv1, double[] xv1, double[] yv1, double[] zv1, int[] nv2, double[] xv2, double[] yv2, double[] zv2, int[] nWork, double[] zWork, double[] xsq, double[] ysq, int[] nRel, double[] xRel, double[] yRel, double[] zRel, double[] xPntFin, double[] yPntFin, System.Windows.Forms.StatusBarPanel panel)
		{
			int k, k1, k2, k3, k4, h;
			int n1, n2, n3, n4;
			int kin, kk, jx, jy, iStart, kFin, nMerge, i1;
			int j;
			double col;
			int[] nBT = new int[10];
			double[] xBT = new double[10];
			double[] yBT = new double[10];
			double[] zBT = new double[10];
			int aa, ab;
			double x, y, z;
			double dx, dz;
			double xx, yy;
			double dL;
			double xmin, xmax, ymin, ymax;
			int nRec = 30;
			int kLat = 0;
			int ka, kSq;
			int iBord, i, n, m;
			double alf;

			kTre = 0;

			int maxArray = 999999;
			intArray(nBord, ref maxArray);
			doubleArray(xBord, ref maxArray);
			doubleArray(yBord, ref maxArray);
			doubleArray(zBord, ref maxArray);

			doubleArray(xPnt, ref maxArray);
			doubleArray(yPnt, ref maxArray);
			doubleArray(zPnt, ref maxArray);
			if (kPnt > maxArray)
			{
				System.Windows.Forms.MessageBox.Show("Index array Delaunay");
				return;
			}

			maxArray = 999999;
			intArray(nTre, ref maxArray);
			doubleArray(xTre, ref maxArray);
			doubleArray(yTre, ref maxArray);
			doubleArray(zTre, ref maxArray);

			panel.Text = "Wait.........SORTING POINTS";
			xmin = 9.9999999E+06;
			ymin = 9.9999999E+06;
			xmax = -9.9999999E+06;
			ymax = -9.9999999E+06;
			for (k1 = 0; k1 <= kPnt; k1++)
			{
				if (xPnt[k1] < xmin)
					xmin = xPnt[k1];
				if (yPnt[k1] < ymin)
					ymin = yPnt[k1];
				if (xPnt[k1] > xmax)
					xmax = xPnt[k1];
				if (yPnt[k1] > ymax)
					ymax = yPnt[k1];
			}

			// Ids are assigned from 1 before the sort, so every point keeps its original number
			// after the reorder below.
			for (k1 = 0; k1 <= kPnt; k1++)
				nPnt[k1] = k1 + 1;

			//Number boundary points
			for (k1 = 0; k1 <= kBord; k1++)
			{
				// A border vertex takes the id and height of the first point within 0.003 of it; a
				// border vertex with no such point keeps whatever nBord and zBord held before.
				for (k2 = 0; k2 <= kPnt; k2++)
				{
					dx = xBord[k1] - xPnt[k2];
					dz = yBord[k1] - yPnt[k2];
					dL = Math.Sqrt(dx * dx + dz * dz);
					if (dL < 0.003)
					{
						nBord[k1] = nPnt[k2];
						zBord[k1] = zPnt[k2];
						break;
					}
				}
			}

			// Lateral points
			LatToRelief(kPnt, xPnt, yPnt, nRec, out kLat, xLat, out ka, yLat, out alf, out kSq, xsq, ysq, panel);

			// Exchange sort into ascending y that moves id, x, y and z together, so each record
			// stays intact; it costs O(kPnt²) comparisons.
			for (k = 0; k < kPnt; k++)
			{
				panel.Text = "Wait.........SORTING POINTS-" + Convert.ToString(k);
				n1 = k + 1;
				for (k1 = n1; k1 <= kPnt; k1++)
				{
					if (yPnt[k] > yPnt[k1])
					{
						n2 = nPnt[k];
						x = xPnt[k];
						y = yPnt[k];
						z = zPnt[k];

						nPnt[k] = nPnt[k1];
						xPnt[k] = xPnt[k1];
						yPnt[k] = yPnt[k1];
						zPnt[k] = zPnt[k1];

						nPnt[k1] = n2;
						xPnt[k1] = x;
						yPnt[k1] = y;
						zPnt[k1] = z;

					}
				}
			}

			xmin = xLat[1];
			xmax = xLat[kLat];
			ymin = yLat[1];
			ymax = yLat[ka];
			// With fewer than two rows there is no row to triangulate, and the method leaves with
			// kTre still 0.
			if (ka < 2)
				return;


			// Triangulation lines
			kin = 0;
			k = 0;
			j = 0;
			// Rows 2 through ka-1 are processed. Each one gathers the points whose y lies within
			// alf of the row value into nAdd..zAdd from index 0, with k2 holding the last index
			// (-1 if none).
			for (k1 = 2; k1 < ka; k1++)
			{
				panel.Text = "Wait.........TIN building-" + Convert.ToString(k1);
				ymin = yLat[k1];
				ymax = yLat[k1];
				k2 = -1;
				y = ymin - alf;
				yy = ymax + alf;
				for (k3 = 0; k3 <= kPnt; k3++)
				{
					if (!(yPnt[k3] < y || yPnt[k3] > yy))
					{
						k2 += 1;
						nAdd[k2] = nPnt[k3];
						xAdd[k2] = xPnt[k3];
						yAdd[k2] = yPnt[k3];
						zAdd[k2] = zPnt[k3];
					}
				}

				BorderX(xmin, ymin, xmax, ymax, kBord, xBord, yBord, k2, nAdd, xAdd, yAdd, zAdd, out k4, nTin, xTin, yTin, zTin, nDop, nWork, zWork);

				// Each row that yields output is recorded twice: its vertices are appended to
				// ntr..ztr, with the vertex count in kt[k], for the column pass to use, and they
				// are also appended to the final triangle list.
				if (k4 > 0)
				{
					k += 1;
					kt[k] = k4;
					for (n = 1; n <= k4; n++)
					{
						j += 1;
						ntr[j] = nTin[n];
						xtr[j] = xTin[n];
						ytr[j] = yTin[n];
						ztr[j] = zTin[n];
					}
					for (n = 1; n <= k4; n++)
					{
						kin += 1;
						if (kin > maxArray)
						{
							System.Windows.Forms.MessageBox.Show("Index array Delaunay");
							return;
						}
						nTre[kin] = nTin[n];
						xTre[kin] = xTin[n];
						yTre[kin] = yTin[n];
						zTre[kin] = zTin[n];
					}
				}
			}

			kTre = kin;
			// Turns the per-row counts into inclusive 1-based ranges inside ntr. For example, kt =
			// {3, 5} gives kt1 = {1, 4} and kt2 = {3, 8}.
			kt1[1] = 1;
			kt2[1] = kt[1];
			if (k > 1)
			{
				for (k1 = 2; k1 <= k; k1++)
				{
					kt1[k1] = kt2[k1 - 1] + 1;
					kt2[k1] = kt2[k1 - 1] + kt[k1];
				}
			}


			if (kLat < 2)
				return;

			// Triangulation orthogonally
			ymin = yLat[1];
			ymax = yLat[ka];
			j = 0;
			// Column pass: same banding as the rows, but on x. TreIntersect receives the row
			// ranges k, kt1, kt2 and ntr..ztr built above, and its kk result feeds BorderY.
			for (k1 = 2; k1 < kLat; k1++)
			{
				panel.Text = "Wait.........TIN building-" + Convert.ToString(k1);
				xmin = xLat[k1];
				xmax = xLat[k1];
				k2 = -1;
				x = xmin - alf;
				xx = xmax + alf;
				for (k3 = 0; k3 <= kPnt; k3++)
				{
					if (!(xPnt[k3] < x || xPnt[k3] > xx))
					{
						k2 += 1;
						nAdd[k2] = nPnt[k3];
						xAdd[k2] = xPnt[k3];
						yAdd[k2] = yPnt[k3];
						zAdd[k2] = zPnt[k3];
					}
				}

				TreIntersect(xmin, ymin, xmax, ymax, kBord, xBord, yBord, k2, nAdd, xAdd, yAdd, zAdd, k, kt1, kt2, ntr, xtr, ytr, ztr, nTin, xTin, yTin, zTin, out kk, xp, yp, np1, xp1, yp1, zp1, np2, xp2, yp2, zp2, xv, yv, nv1, xv1, yv1, zv1, nv2, xv2, yv2, zv2, nWork, zWork);
				BorderY(xmin, ymin, xmax, ymax, k2, nAdd, xAdd, yAdd, zAdd, out k4, nTin, xTin, yTin, zTin, nDop, kk, xp, yp, np1, xp1, yp1, zp1, np2, xp2, yp2, zp2);

				if (k4 > 0)
				{
					for (n = 1; n <= k4; n++)
					{
						kin += 1;
						if (kin > maxArray)
						{
							System.Windows.Forms.MessageBox.Show("Index array Delaunay");
							return;
						}
						nTre[kin] = nTin[n];
						xTre[kin] = xTin[n];
						yTre[kin] = yTin[n];
						zTre[kin] = zTin[n];
					}
				}
			}

			kTre = kin;

			// Triangle removal
			TriangRemove(kBord, xBord, yBord, ref kTre, ref nTre, ref xTre, ref yTre, ref zTre, np1, np2, xp, yp);

			// Squares
			m = kSq / 5;
			if (m > 0)
			{
				j = -4;
				for (i = 1; i <= m; i++)
				{
					panel.Text = "Wait.........TIN building-" + Convert.ToString(i);
					j += 5;
					xmin = xsq[j];
					ymin = ysq[j];
					xmax = xsq[j + 2];
					ymax = ysq[j + 2];

					kk = 0;
					iBord = 0;
					// Collects the border segments whose two ends both fall inside the half-open
					// cell [xmin,xmax) × [ymin,ymax). iBord counts them, and their midpoints go to
					// xp/yp for the edge matching below.
					for (k = 1; k <= kBord; k++)
					{
						if (xBord[k - 1] >= xmin && xBord[k - 1] < xmax && yBord[k - 1] >= ymin && yBord[k - 1] < ymax && xBord[k] >= xmin && xBord[k] < xmax && yBord[k] >= ymin && yBord[k] < ymax)
						{
							iBord += 1;
							kk += 1;
							np1[kk] = nBord[k - 1];
							xp1[kk] = xBord[k - 1];
							yp1[kk] = yBord[k - 1];
							zp1[kk] = zBord[k - 1];
							np2[kk] = nBord[k];
							xp2[kk] = xBord[k];
							yp2[kk] = yBord[k];
							zp2[kk] = zBord[k];
							xp[kk] = 0.5 * (xp1[kk] + xp2[kk]);
							yp[kk] = 0.5 * (yp1[kk] + yp2[kk]);
						}
					}

					// Reads nTre in groups of four entries starting at index 1 (jx = 1, 5, 9, …),
					// uses the first three as corners and repeats the first as BT[4] so that edges
					// 1-2, 2-3 and 3-1 can be walked in one loop.
					h = kTre / 4;
					jx = -3;
					for (jy = 1; jy <= h; jy++)
					{
						jx += 4;
						nBT[1] = nTre[jx];
						xBT[1] = xTre[jx];
						yBT[1] = yTre[jx];
						zBT[1] = zTre[jx];
						nBT[2] = nTre[jx + 1];
						xBT[2] = xTre[jx + 1];
						yBT[2] = yTre[jx + 1];
						zBT[2] = zTre[jx + 1];
						nBT[3] = nTre[jx + 2];
						xBT[3] = xTre[jx + 2];
						yBT[3] = yTre[jx + 2];
						zBT[3] = zTre[jx + 2];
						nBT[4] = nTre[jx];
						xBT[4] = xTre[jx];
						yBT[4] = yTre[jx];
						zBT[4] = zTre[jx];

						for (k1 = 2; k1 <= 4; k1++)
						{
							if (xBT[k1 - 1] >= xmin && xBT[k1 - 1] < xmax && yBT[k1 - 1] >= ymin && yBT[k1 - 1] < ymax && xBT[k1] >= xmin && xBT[k1] < xmax && yBT[k1] >= ymin && yBT[k1] < ymax)
							{

								// Edges are identified by their midpoints within 0.003. First the
								// border midpoints 1..iBord are checked; the search among edges
								// already added (iStart..kk) runs only when no border midpoint
								// matched.
								k2 = 0;
								if (iBord > 0)
								{
									for (n = 1; n <= iBord; n++)
									{
										x = 0.5 * (xBT[k1 - 1] + xBT[k1]);
										y = 0.5 * (yBT[k1 - 1] + yBT[k1]);
										dx = xp[n] - x;
										dz = yp[n] - y;
										dL = Math.Sqrt(dx * dx + dz * dz);
										if (dL < 0.003)
										{
											k2 += 1;
											break;
										}
									}
								}

								n1 = 0;
								iStart = iBord + 1;
								if (k2 == 0 && kk > 0)
								{
									for (n = iStart; n <= kk; n++)
									{
										x = 0.5 * (xBT[k1 - 1] + xBT[k1]);
										y = 0.5 * (yBT[k1 - 1] + yBT[k1]);
										dx = xp[n] - x;
										dz = yp[n] - y;
										dL = Math.Sqrt(dx * dx + dz * dz);
										if (dL < 0.003)
										{
											n1 += 1;
											break;
										}
									}
								}

								// Once one new edge from this triangle is stored, the break stops
								// checking its other edges, so each triangle adds at most one edge
								// per cell.
								if (n1 <= 0)
								{
									kk += 1;
									np1[kk] = nBT[k1 - 1];
									xp1[kk] = xBT[k1 - 1];
									yp1[kk] = yBT[k1 - 1];
									zp1[kk] = zBT[k1 - 1];
									np2[kk] = nBT[k1];
									xp2[kk] = xBT[k1];
									yp2[kk] = yBT[k1];
									zp2[kk] = zBT[k1];
									xp[kk] = 0.5 * (xp1[kk] + xp2[kk]);
									yp[kk] = 0.5 * (yp1[kk] + yp2[kk]);
									break;
								}
							}
						}
					}


					// nDop starts as the identity order, and zWork holds each segment's length
					// before the sides are reduced.
					for (k = 1; k <= kk; k++)
					{
						nDop[k] = k;
						dx = xp1[k] - xp2[k];
						dz = yp1[k] - yp2[k];
						zWork[k] = Math.Sqrt(dx * dx + dz * dz);
					}
					iBord = kk;
					// SidesGvul is repeated until a call leaves kk unchanged, with at most as many
					// rounds as there were segments at the start.
					for (k = 1; k <= iBord; k++)
					{
						n = kk;
						SidesGvul(ref kk, nDop, xp, yp, xp1, yp1, xp2, yp2);
						if (n == kk)
							break;
					}

					// Merge
					nMerge = 0;
					MergeGvul(2, kk, nDop, xp, yp, xp1, yp1, xp2, yp2, out nMerge, kt, kt1, kt2, xLat, yLat, xPntFin, yPntFin, xtr, ytr, nRel, xRel, yRel);

					// Iterates up to kPnt times. Each round turns the current chains (ranges
					// kt1..kt2 into xLat/yLat) into new triangles, and appends any closed outlines
					// found among them to xLat/yLat as the next round's chains.
					if (nMerge != 0)
					{
						for (i1 = 1; i1 <= kPnt; i1++)
						{
							// New chains are appended after the end of the last current range, so
							// the ranges being read are not overwritten.
							k4 = kt2[nMerge];
							k3 = 0;
							for (k = 1; k <= nMerge; k++)
							{
								n1 = kt1[k];
								n2 = kt2[k];
								// Copies a chain into xPntFin from index 0, with kFin as its last
								// index. PolyParallel then builds the polygon xv/yv with k1
								// vertices, and in_out keeps the points it reports as non-zero in
								// xAdd..zAdd.
								kFin = -1;
								for (k1 = n1; k1 <= n2; k1++)
								{
									kFin += 1;
									xPntFin[kFin] = xLat[k1];
									yPntFin[kFin] = yLat[k1];
								}
								col = 0.002;
								PolyParallel(1, col, kFin, xPntFin, yPntFin, out k1, xv, yv);

								n = -1;
								for (k2 = 0; k2 <= kPnt; k2++)
								{
									n1 = in_out(k1, ref xv, ref yv, xPnt[k2], yPnt[k2]);
									if (n1 != 0)
									{
										n += 1;
										xAdd[n] = xPnt[k2];
										yAdd[n] = yPnt[k2];
										zAdd[n] = zPnt[k2];
									}
								}

								// n ≥ 1 means at least two points were kept. Each chain segment
								// becomes a side whose end heights come from a kept point within
								// 0.003, and default to 0 otherwise.
								if (n >= 1)
								{
									kk = 0;
									for (k2 = 1; k2 <= kFin; k2++)
									{
										kk += 1;
										nDop[kk] = k2;
										xp1[kk] = xPntFin[k2 - 1];
										yp1[kk] = yPntFin[k2 - 1];
										zp1[kk] = 0.0D;
										xp2[kk] = xPntFin[k2];
										yp2[kk] = yPntFin[k2];
										zp2[kk] = 0.0D;
										xp[kk] = 0.5 * (xp1[kk] + xp2[kk]);
										yp[kk] = 0.5 * (yp1[kk] + yp2[kk]);

										for (n1 = 0; n1 <= n; n1++)
										{
											dx = xp1[kk] - xAdd[n1];
											dz = yp1[kk] - yAdd[n1];
											dL = Math.Sqrt(dx * dx + dz * dz);
											if (dL < 0.003)
												zp1[kk] = zAdd[n1];
											dx = xp2[kk] - xAdd[n1];
											dz = yp2[kk] - yAdd[n1];
											dL = Math.Sqrt(dx * dx + dz * dz);
											if (dL < 0.003)
												zp2[kk] = zAdd[n1];
										}
									}

									BuildTriangulation(k1, xv, yv, kk, nDop, xp, yp, xp1, yp1, zp1, xp2, yp2, zp2, n, xAdd, yAdd, zAdd, out n4, xTin, yTin, zTin, xv1, yv1, xv2, yv2, zWork, ztr);

									if (n4 != 0)
									{
										// Each new vertex gets the id of the first point within
										// 0.003 of it, or 0 if there is none, before being
										// appended after kTre.
										for (k1 = 1; k1 <= n4; k1++)
										{
											kTre = kTre + 1;
											nTre[kTre] = 0;
											for (k2 = 0; k2 <= kPnt; k2++)
											{
												dx = xTin[k1] - xPnt[k2];
												dz = yTin[k1] - yPnt[k2];
												if (Math.Sqrt(dx * dx + dz * dz) < 0.003)
												{
													nTre[kTre] = nPnt[k2];
													break;
												}
											}
											xTre[kTre] = xTin[k1];
											yTre[kTre] = yTin[k1];
											zTre[kTre] = zTin[k1];
										}

										PolyParallel(2, col, kFin, xPntFin, yPntFin, out k1, xv, yv);

										for (k2 = 1; k2 <= kk; k2++)
											nDop[k2] = k2;

										BuildSidesFromTriangles(n4, xTin, yTin, k1, xv, yv, out kk, nDop, xp, yp, xp1, yp1, xp2, yp2);

										if (kk != 0)
										{
											iBord = kk;
											for (k2 = 1; k2 <= iBord; k2++)
											{
												n1 = kk;
												SidesGvul(ref kk, nDop, xp, yp, xp1, yp1, xp2, yp2);
												if (n1 == kk)
													break;
											}
											for (k2 = 1; k2 <= kk; k2++)
												nDop[k2] = k2;

											n3 = 0;
											MergeGvul(2, kk, nDop, xp, yp, xp1, yp1, xp2, yp2, out n3, ntr, np1, np2, xv1, yv1, xv2, yv2, xtr, ytr, nRel, xRel, yRel);

											// Only merged chains whose first and last points
											// coincide within 0.003 are kept: they are copied into
											// xLat/yLat after k4, and their lengths are stored in
											// kt.
											for (n1 = 1; n1 <= n3; n1++)
											{
												aa = np1[n1];
												ab = np2[n1];
												dx = xv1[aa] - xv1[ab];
												dz = yv1[aa] - yv1[ab];
												dL = Math.Sqrt(dx * dx + dz * dz);

												if (dL < 0.003)
												{
													n2 = 0;
													for (n4 = aa; n4 <= ab; n4++)
													{
														n2 += 1;
														k4 += 1;
														xLat[k4] = xv1[n4];
														yLat[k4] = yv1[n4];
													}
													k3 += 1;
													kt[k3] = n2;
												}
											}
										}
									}
								}
							}


							// When a round produces no closed chain, the loop over kPnt rounds
							// stops early.
							if (k3 == 0)
							{
								break;
							}

							// Rebuilds kt1/kt2 for the new chains so they start right after the
							// previous last range, as at the top of the method. nMerge then
							// becomes the number of new chains.
							kt1[1] = kt2[nMerge] + 1;
							kt2[1] = kt2[nMerge] + kt[1];
							if (k3 > 1)
							{
								for (k = 2; k <= k3; k++)
								{
									kt1[k] = kt2[k - 1] + 1;
									kt2[k] = kt2[k - 1] + kt[k];
								}
							}
							nMerge = k3;
						}
					}
				}
			}

			panel.Text = "Ready..........";
			return;

		}




		/// <summary>
		/// Sorts xPnt/yPnt in place by y (z is not involved). It then traces a border chain in
		/// na/xa/ya, indexed from 1, whose entries in na are indices into the sorted points, and
		/// returns it 0-based in nOut/xOut/yOut with kOut as the last index. kOut stays 0 if the
		/// chain has fewer than three points. xOut/yOut double as scratch space for candidates
		/// while the chain is traced.
		/// </summary>
		public static void BorderBuilding(ref int kPnt, ref double[] xPnt, ref double[] yPnt, out int kOut, double[] xOut, double[] yOut, int[] na, double[] xa, double[] ya, double[] azim, int[] nOut, int[] nIndex, System.Windows.Forms.StatusBarPanel panel)
		{

			int k, n, k1, k2, ia, k3, k4, n2, n3;
			double pl, pi, x, y, x1, y1, x2, y2, xv, yv, alf, d, dl, dx, dz, xmin, ymin, xmax, ymax, xsred, ysred, ps, dlsred, dlSP, dLsred;
			double xp1, yp1, xp2, yp2, xx1, yy1, xx2, yy2;
			int nRec = 30;

			pi = 3.1415926;

			kOut = 0;
			xv = yv = 0.0D;

			panel.Text = "Wait.....Points Sorting";
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			int maxArray = 999999;
			doubleArray(xOut, ref maxArray);
			doubleArray(yOut, ref maxArray);
			doubleArray(xa, ref maxArray);
			doubleArray(ya, ref maxArray);
			doubleArray(azim, ref maxArray);

			xmin = 9.9999999E+06;
			ymin = 9.9999999E+06;
			xmax = -9.9999999E+06;
			ymax = -9.9999999E+06;
			for (k1 = 0; k1 <= kPnt; k1++)
			{
				if (xPnt[k1] < xmin)
					xmin = xPnt[k1];
				if (yPnt[k1] < ymin)
					ymin = yPnt[k1];
				if (xPnt[k1] > xmax)
					xmax = xPnt[k1];
				if (yPnt[k1] > ymax)
					ymax = yPnt[k1];
			}

			// Сортировка по y
			for (k1 = 0; k1 < kPnt; k1++)
			{
				k2 = k1 + 1;
				for (k = k2; k <= kPnt; k++)
				{
					if (yPnt[k1] > yPnt[k])
					{
						x = xPnt[k1];
						y = yPnt[k1];

						xPnt[k1] = xPnt[k];
						yPnt[k1] = yPnt[k];

						xPnt[k] = x;
						yPnt[k] = y;
					}
				}
			}

			// The search radius alf is the side of a square that would hold nRec points at the
			// average density, taking kPnt as the point count. For example, a 100 × 200 extent
			// with kPnt = 600 gives 30·20000/600 = 1000, so alf ≈ 31.6.
			x1 = xmax - xmin;
			y1 = ymax - ymin;
			x2 = x1 * y1;

			// Правило количества точек в окне
			nRec = 30;
			xv = Convert.ToDouble(nRec * x2 / kPnt);
			alf = Math.Sqrt(xv);

			// The trace starts at the first point after the sort, which has the lowest y. The
			// first reference azimuth is 1.5π, which points toward negative y under the Atan2
			// convention.
			k1 = 1;
			na[k1] = 0;
			xa[k1] = xPnt[0];
			ya[k1] = yPnt[0];
			pl = pi + 0.5 * pi;


			k = 1;
			for (n = 0; n <= kPnt; n++)
			{
				panel.Text = "Wait.....Border building-1- " + Convert.ToString(n);

				// While only the start is chosen it is excluded as a candidate. After that the
				// exclusion scan begins at index 2, so the start can be picked again, which is
				// what closes the chain.
				if (k1 > 1)
					k = 2;
				ia = -1;
				for (k2 = 0; k2 <= kPnt; k2++)
				{
					k4 = 0;
					if (k1 > 0)
					{
						for (k3 = k; k3 <= k1; k3++)
						{
							if (na[k3] == k2)
							{
								k4 += 1;
								break;
							}
						}
					}

					if (k4 <= 0)
					{
						n3 = 0;
						// A candidate segment from the current end is tested against every earlier
						// chain segment except the last one, which shares its endpoint. A TwoLine
						// result with both xv and yv non-zero counts as a hit, which rejects the
						// candidate unless the hit lies within 0.003 of the start; either way the
						// scan stops at the first hit.
						if (k1 > 2)
						{
							xp1 = xa[k1];
							yp1 = ya[k1];
							xp2 = xPnt[k2];
							yp2 = yPnt[k2];
							for (k3 = 2; k3 < k1; k3++)
							{
								xx1 = xa[k3 - 1];
								yy1 = ya[k3 - 1];
								xx2 = xa[k3];
								yy2 = ya[k3];
								xv = 0.0D;
								yv = 0.0D;
								k4 = 1;
								TwoLine(xx1, yy1, xp1, yp1, xx2, yy2, xp2, yp2, out xv, out yv, k4);
								if (xv != 0.0D && yv != 0.0D)
								{
									dx = xa[1] - xv;
									dz = ya[1] - yv;
									dl = Math.Sqrt(dx * dx + dz * dz);
									if (dl < 0.003)
									{
										break;
									}
									else
									{
										n3 += 1;
										break;
									}
								}
							}
						}

						if (n3 <= 0)
						{
							dx = xPnt[k2] - xa[k1];
							dz = yPnt[k2] - ya[k1];
							dlsred = Math.Sqrt(dx * dx + dz * dz);
							// Candidates within alf are stored with their azimuth normalised to
							// [0, 2π) for NearLine to choose among.
							if (dlsred <= alf)
							{
								dx = xPnt[k2] - xa[k1];
								dz = yPnt[k2] - ya[k1];

								ps = Math.Atan2(dz, dx);
								if (ps < 0.0D)
									ps += 2.0D * pi;
								ia += 1;
								azim[ia] = ps;
								nIndex[ia] = k2;
								xOut[ia] = xPnt[k2];
								yOut[ia] = yPnt[k2];
							}
						}
					}
				}

				if (ia < 0)
				{
					break;
				}
				NearLine(ia, azim, nIndex, pl, out k3, 1);
				xv = xPnt[k3];
				yv = yPnt[k3];
				k1 += 1;
				na[k1] = k3;
				xa[k1] = xv;
				ya[k1] = yv;
				dx = xa[k1] - xa[1];
				dz = ya[k1] - ya[1];
				dl = Math.Sqrt(dx * dx + dz * dz);
				// The trace ends when the chosen point lies within 0.003 of the start, or earlier
				// when no candidate is left.
				if (dl < 0.003)
				{
					break;
				}
				// The next reference is the azimuth from the new point back to the previous one
				// plus 0.03π, wrapped into [0, 2π). For example, with the previous point due west
				// the azimuth is π and pl becomes 1.03π.
				dx = xa[k1 - 1] - xa[k1];
				dz = ya[k1 - 1] - ya[k1];
				pl = Math.Atan2(dz, dx);
				if (pl < 0.0D)
					pl += 2.0D * pi;
				pl = pl + 0.03D * pi;
				if (pl >= 2.0D * pi)
					pl -= 2.0D * pi;
			}

			// k1 < 4 means at most three chain entries; the method then returns with kOut still 0.
			if (k1 < 4)
			{
				return;
			}

			k3 = -1;
			for (n = 1; n <= k1; n++)
			{
				k3 += 1;
				nOut[k3] = na[n];
				xOut[k3] = xa[n];
				yOut[k3] = ya[n];
			}
			kOut = k3;


			dx = xOut[kOut] - xOut[0];
			dz = yOut[kOut] - yOut[0];
			dl = Math.Sqrt(dx * dx + dz * dz);
			// If the first trace did not return to its start, a second trace runs with NearLine
			// mode 2, and its reference azimuth is the back azimuth minus π/2.
			if (dl > 0.003)
			{
				k1 = 1;
				na[k1] = 0;
				xa[k1] = xPnt[0];
				ya[k1] = yPnt[0];
				pl = pi + 0.5 * pi;


				k = 1;
				for (n = 0; n <= kPnt; n++)
				{
					panel.Text = "Wait.....Border building-2- " + Convert.ToString(n);

					if (k1 > 1)
						k = 2;
					ia = -1;
					for (k2 = 0; k2 <= kPnt; k2++)
					{
						n3 = 0;
						if (k1 > 0)
						{
							for (k3 = k; k3 <= k1; k3++)
							{
								if (na[k3] == k2)
								{
									n3 += 1;
									break;
								}
							}
						}

						if (n3 <= 0)
						{
							k4 = 0;
							if (k1 > 2)
							{
								xp1 = xa[k1];
								yp1 = ya[k1];
								xp2 = xPnt[k2];
								yp2 = yPnt[k2];
								for (k3 = 2; k3 < k1; k3++)
								{
									xx1 = xa[k3 - 1];
									yy1 = ya[k3 - 1];
									xx2 = xa[k3];
									yy2 = ya[k3];
									xv = 0.0D;
									yv = 0.0D;
									n3 = 1;
									TwoLine(xx1, yy1, xp1, yp1, xx2, yy2, xp2, yp2, out xv, out yv, n3);
									if (xv != 0.0D && yv != 0.0D)
									{
										dx = xa[1] - xv;
										dz = ya[1] - yv;
										dl = Math.Sqrt(dx * dx + dz * dz);
										if (dl < 0.003)
										{
											break;
										}
										else
										{
											k4 += 1;
											break;
										}
									}
								}
							}

							if (k4 <= 0)
							{
								dx = xPnt[k2] - xa[k1];
								dz = yPnt[k2] - ya[k1];
								dl = Math.Sqrt(dx * dx + dz * dz);
								if (dl <= alf)
								{
									dx = xPnt[k2] - xa[k1];
									dz = yPnt[k2] - ya[k1];

									ps = Math.Atan2(dz, dx);
									if (ps < 0.0D)
										ps += 2.0D * pi;
									ia += 1;
									azim[ia] = ps;
									nIndex[ia] = k2;
									xOut[ia] = xPnt[k2];
									yOut[ia] = yPnt[k2];
								}
							}
						}
					}

					if (ia < 0)
					{
						break;
					}
					NearLine(ia, azim, nIndex, pl, out k3, 2);
					xv = xPnt[k3];
					yv = yPnt[k3];
					k1 += 1;
					na[k1] = k3;
					xa[k1] = xv;
					ya[k1] = yv;
					dx = xa[k1] - xa[1];
					dz = ya[k1] - ya[1];
					dl = Math.Sqrt(dx * dx + dz * dz);
					if (dl < 0.003)
					{
						break;
					}
					dx = xa[k1 - 1] - xa[k1];
					dz = ya[k1 - 1] - ya[k1];
					pl = Math.Atan2(dz, dx);
					if (pl < 0.0D)
						pl += 2.0D * pi;
					pl -= 0.5D * pi;
					if (pl < 0.0D)
						pl += 2.0D * pi;
				}

				if (k1 < 4)
				{
					return;
				}

				k3 = -1;
				for (n = 1; n <= k1; n++)
				{
					k3 += 1;
					nOut[k3] = na[n];
					xOut[k3] = xa[n];
					yOut[k3] = ya[n];
				}
				kOut = k3;
			}

			k3 = 0;
			nOut[k3] = na[1];
			xOut[k3] = xa[1];
			yOut[k3] = ya[1];
			dx = dz = xv = yv = 0.0D;



			// Refinement runs up to kPnt passes. Each pass rebuilds the chain into nOut, inserting
			// into each edge at most one point that is not on the chain; when a pass inserts
			// nothing, the loop stops.
			for (ia = 1; ia <= kPnt; ia++)
			{
				panel.Text = "Wait.....Border correction " + Convert.ToString(ia);
				k = 0;
				k3 = 0;
				nOut[k3] = na[1];
				xOut[k3] = xa[1];
				yOut[k3] = ya[1];
				for (n = 2; n <= k1; n++)
				{
					xx1 = xa[n - 1];
					yy1 = ya[n - 1];
					xx2 = xa[n];
					yy2 = ya[n];
					dx = xx2 - xx1;
					dz = yy2 - yy1;
					dlSP = Math.Sqrt(dx * dx + dz * dz);
					dlsred = 9.999999E+06;
					k2 = -1;
					for (n2 = 0; n2 <= kPnt; n2++)
					{
						k4 = 0;
						for (n3 = 1; n3 <= k1; n3++)
						{
							if (na[n3] == n2)
							{
								k4 += 1;
								break;
							}
						}

						if (k4 <= 0)
						{
							dx = xPnt[n2] - xx1;
							dz = yPnt[n2] - yy1;
							dl = Math.Sqrt(dx * dx + dz * dz);
							// A candidate must lie within one edge length of both ends and have a
							// non-zero DistPnt flag. Its foot on the edge must also be more than
							// 5% of the edge length away from either end.
							if (dl <= dlSP)
							{
								dx = xPnt[n2] - xx2;
								dz = yPnt[n2] - yy2;
								dl = Math.Sqrt(dx * dx + dz * dz);
								if (dl <= dlSP)
								{
									DistPnt(xPnt[n2], yPnt[n2], xx1, yy1, xx2, yy2, out d, out k4, out xsred, out ysred);
									if (k4 != 0)
									{
										dx = xsred - xx1;
										dz = ysred - yy1;
										dl = Math.Sqrt(dx * dx + dz * dz);
										dx = xsred - xx2;
										dz = ysred - yy2;
										dLsred = Math.Sqrt(dx * dx + dz * dz);
										if (!(dl <= 0.05D * dlSP || dLsred <= 0.05D * dlSP))
										{
											if (dlsred > d)
											{
												dlsred = d;
												k2 = n2;
												xv = xPnt[n2];
												yv = yPnt[n2];
												dx = xsred;
												dz = ysred;
											}
										}
									}
								}
							}
						}
					}

					// The closest such point is inserted only when its distance is under 16% of
					// the edge length. For example, a 10-unit edge accepts a point 1.5 away whose
					// foot lies between 0.5 and 9.5 along the edge.
					if (dlsred < 0.16D * dlSP)
					{
						k += 1;
						k3 += 1;
						if (k3 > maxArray)
						{
							System.Windows.Forms.MessageBox.Show("Index array PolyExterior");
							return;
						}
						nOut[k3] = k2;
						xOut[k3] = xv;
						yOut[k3] = yv;
					}

					k3 += 1;
					if (k3 > maxArray)
					{
						System.Windows.Forms.MessageBox.Show("Index array PolyExterior");
						return;
					}
					nOut[k3] = na[n];
					xOut[k3] = xa[n];
					yOut[k3] = ya[n];
				}

				if (k == 0)
				{
					break;
				}
				else
				{
					// The refined chain is copied back into na/xa/ya from index 1, and k1 becomes
					// its new last index for the next pass.
					k1 = 0;
					for (k = 0; k <= k3; k++)
					{
						k1 += 1;
						if (k1 > maxArray)
						{
							System.Windows.Forms.MessageBox.Show("Index array PolyExterior");
							return;
						}
						na[k1] = nOut[k];
						xa[k1] = xOut[k];
						ya[k1] = yOut[k];
					}
				}
			}

			kOut = k3;
			panel.Text = "Ready...";
		}



		/// <summary>
		/// Refines a chain given 1-based in na/xa/ya with last index ka, using the same edge
		/// insertion as the end of BorderBuilding. Because arrays are references, na/xa/ya are
		/// updated in the caller's arrays too. The result comes back 0-based in nOut/xOut/yOut with
		/// kOut as its last index, and kOut stays 0 when kPnt &lt; 1.
		/// </summary>
		public static void BorderFix(int kPnt, double[] xPnt, double[] yPnt, int ka, int[] na, double[] xa, double[] ya, out int kOut, double[] xOut, double[] yOut, int[] nOut, System.Windows.Forms.StatusBarPanel panel)
		{
			kOut = 0;
			int k2, n, k1, k, n1;
			int k3;
			double xv, yv, dx, dz, dl, dlSP, d, dlsred, dLsred;
			double xx1, yy1, xx2, yy2;
			int i, i1;
			double xsred, ysred;

			xv = yv = 0.0D;

			panel.Text = "Wait.....Points Sorting";
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			int maxArray = 999999;
			doubleArray(xOut, ref maxArray);
			doubleArray(yOut, ref maxArray);
			doubleArray(xa, ref maxArray);
			doubleArray(ya, ref maxArray);

			k3 = 0;
			nOut[k3] = na[1];
			xOut[k3] = xa[1];
			yOut[k3] = ya[1];


			for (k1 = 1; k1 <= kPnt; k1++)
			{
				panel.Text = "Wait.....Border correction " + Convert.ToString(k1);
				k = 0;
				k3 = 0;
				nOut[k3] = na[1];
				xOut[k3] = xa[1];
				yOut[k3] = ya[1];
				for (n = 2; n <= ka; n++)
				{
					xx1 = xa[n - 1];
					yy1 = ya[n - 1];
					xx2 = xa[n];
					yy2 = ya[n];
					dx = xx2 - xx1;
					dz = yy2 - yy1;
					dlSP = Math.Sqrt(dx * dx + dz * dz);
					dlsred = 9.999999E+06;
					k2 = -1;
					for (i = 0; i <= kPnt; i++)
					{
						n1 = 0;
						for (i1 = 1; i1 <= ka; i1++)
						{
							if (na[i1] == i)
							{
								n1 += 1;
								break;
							}
						}

						// na holds point indices, so a point already on the chain is never
						// inserted a second time.
						if (n1 <= 0)
						{
							dx = xPnt[i] - xx1;
							dz = yPnt[i] - yy1;
							dl = Math.Sqrt(dx * dx + dz * dz);
							if (dl <= dlSP)
							{
								dx = xPnt[i] - xx2;
								dz = yPnt[i] - yy2;
								dl = Math.Sqrt(dx * dx + dz * dz);
								if (dl <= dlSP)
								{
									DistPnt(xPnt[i], yPnt[i], xx1, yy1, xx2, yy2, out d, out n1, out xsred, out ysred);
									if (n1 != 0)
									{
										dx = xsred - xx1;
										dz = ysred - yy1;
										dl = Math.Sqrt(dx * dx + dz * dz);
										dx = xsred - xx2;
										dz = ysred - yy2;
										dLsred = Math.Sqrt(dx * dx + dz * dz);
										if (!(dl <= 0.05D * dlSP || dLsred <= 0.05D * dlSP))
										{
											if (dlsred > d)
											{
												dlsred = d;
												k2 = i;
												xv = xPnt[i];
												yv = yPnt[i];
											}
										}
									}
								}
							}
						}
					}

					if (dlsred < 0.16D * dlSP)
					{
						k += 1;
						k3 += 1;
						if (k3 > maxArray)
						{
							System.Windows.Forms.MessageBox.Show("Index array PolyExterior");
							return;
						}
						nOut[k3] = k2;
						xOut[k3] = xv;
						yOut[k3] = yv;
					}

					k3 += 1;
					if (k3 > maxArray)
					{
						System.Windows.Forms.MessageBox.Show("Index array PolyExterior");
						return;
					}
					nOut[k3] = na[n];
					xOut[k3] = xa[n];
					yOut[k3] = ya[n];
				}

				// A pass that inserts no point ends the refinement. Otherwise the new chain
				// replaces na/xa/ya, and ka grows to its length for the next pass.
				if (k == 0)
				{
					break;
				}
				else
				{
					ka = 0;
					for (k = 0; k <= k3; k++)
					{
						ka += 1;
						if (ka > maxArray)
						{
							System.Windows.Forms.MessageBox.Show("Index array PolyExterior");
							return;
						}
						na[ka] = nOut[k];
						xa[ka] = xOut[k];
						ya[ka] = yOut[k];
					}
				}
			}

			kOut = k3;
			panel.Text = "Ready...";
		}
	}

}
