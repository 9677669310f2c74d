/*
 * Finds a label point inside each polygon outline, and evaluates a short tolerance formula.
 * KeepPolyLabel walks the polygons in order. It collects every later polygon whose vertices all
 * fall inside the current one as an inset and passes both to PolygonLabel. PolygonLabel casts
 * vertical and then horizontal test lines through ParcelIntersect, which returns the pieces of a
 * line that lie inside the outline and outside the insets. TolerFormula strips and checks the
 * formula text, TolerAction splits it into groups, operators and plain items, TolerForm1 and
 * TolerForm2 turn these into numbers, and TolerSum combines them. The geometry methods share
 * caller-owned scratch arrays, mostly indexed from 1, and report an overflow by showing a message
 * box and returning.
 */
using System;
using System.Windows.Forms;

namespace MyProfile
{
	internal partial class BorderPointMerger
	{
		#region Public Methods

		#region ParcelIntersect
		/// <summary>
		/// Edges are read as x[i-1] to x[i] for i = 1..k, so the outline occupies indices 0..k;
		/// inset ring i spans xin[kn1[i]..kn2[i]]. Results go to xp, yp as consecutive pairs from
		/// index 1, with kp1, kp2 pointing at each pair. xr, yr, sr and nr hold candidate points,
		/// and xa, ya are scratch.
		/// </summary>
		public static void ParcelIntersect(double xh, double yh, double xk, double yk, int k, ref double[] x, ref double[] y, int kin, ref int[] kn1, ref int[] kn2, ref double[] xin, ref double[] yin, out int kLin, ref int[] kp1, ref int[] kp2, ref double[] xp, ref double[] yp, ref double[] xr, ref double[] yr, ref double[] sr, ref double[] xa, ref double[] ya, ref int[] nr, double tol)
		{
			// This sub returns the end points of individual segments between two points that lie inside a polygon as defined by an array
			// of points that push around the polygon in the X and Y arrays. The segments are found by first getting all the intersection
			// points between the line being tested and the boundary of the polygon. Next the points are assembled from end points
			// of segments found in part one, plus the end points of any of the polygon boundaries that are contained in their entirety by
			// the line segment. The first pass on these points is used to possibly invalidate any segments that do not agree with the
			// relationship of having the mid point of the segment in the polygon. The "Tol" is an X Y distance tolerance variable that
			// defines the nearness of two points. All of the segments found to be within the boundary are passed back through the XP
			// and YP arrays. kLin is the number of lines.

			const double Pi = 3.1415926;

			// kLin stays 0 when fewer than two crossings are found, and in that case kp1 and kp2
			// are left untouched.
			kLin = 0;

			// Raise the tolerance to the minimum
			if (tol < 0.003)
			{
				tol = 0.003;
			}

			// Check the dimension of the point array and make sure that this does not get exceeded
			int kub;
			// kub starts large and passes through the length checks of xp and yp. The value left,
			// less 2, caps how many result points may be written.
			kub = 999999;
			doubleArray(xp, ref kub);
			doubleArray(yp, ref kub);
			kub = kub - 2;

			// Find all the segments that comprise the boundary of the polygon
			// within the extents of the line and identify the intersection points, and
			// next check any segments of the ins that need to be added to the list

			double xk1 = 0;
			double xk2 = 0;
			double xk3 = 0;

			double yk1 = 0;
			double yk2 = 0;
			double yk3 = 0;

			double Xtemp = 0;
			double Ytemp = 0;

			double DS = 0;

			int k1 = 0;
			int k2 = 0;
			int k3 = 0;
			int k4 = 0;
			int kOut = 0;

			int g = 0;

			int kSegs = 0;
			// Every crossing of the test line with an outline edge is stored together with its
			// distance from the line start (xh, yh). A TwoLine result of exactly (0, 0) is treated
			// as no crossing.
			for (int i = 1; i <= k; i++)
			{
				xk1 = x[i - 1];
				yk1 = y[i - 1];
				xk2 = x[i];
				yk2 = y[i];

				int kk = 1;

				TwoLine(xh, yh, xk1, yk1, xk, yk, xk2, yk2, out Xtemp, out Ytemp, ref kk);

				if (Xtemp != 0 | Ytemp != 0)
				{
					kSegs++;
					nr[kSegs] = 1;
					xr[kSegs] = Xtemp;
					yr[kSegs] = Ytemp;

					Xtemp = Xtemp - xh;
					Ytemp = Ytemp - yh;
					sr[kSegs] = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);
				}
			}

			// Get any insets
			if (kin > 0)
			{
				// Inset edges run from kn1[i] to kn2[i] of xin, yin, so a ring of n points gives
				// n-1 edges.
				for (int i = 1; i <= kin; i++)
				{
					k3 = kn1[i];
					k4 = kn2[i];
					for (int j = k3 + 1; j <= k4; j++)
					{
						xk1 = xin[j - 1];
						yk1 = yin[j - 1];
						xk2 = xin[j];
						yk2 = yin[j];
						int kk = 1;

						TwoLine(xh, yh, xk1, yk1, xk, yk, xk2, yk2, out Xtemp, out Ytemp, ref kk);

						if (Xtemp != 0 | Ytemp != 0)
						{
							kSegs++;
							nr[kSegs] = 1;
							xr[kSegs] = Xtemp;
							yr[kSegs] = Ytemp;

							Xtemp = Xtemp - xh;
							Ytemp = Ytemp - yh;
							sr[kSegs] = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);
						}
					}
				}
			}

			// One crossing, or none, cannot bound a piece.
			if (kSegs < 2)
			{
				return;
			}

			// Sort the results by distance from ohhh xh,yh
			for (int i = 1; i < kSegs; i++)
			{
				// An exchange sort by sr orders the crossings along the line from (xh, yh), so
				// consecutive entries bound the pieces between crossings.
				k1 = i + 1;
				for (int j = k1; j <= kSegs; j++)
				{
					if (sr[i] > sr[j])
					{
						k3 = nr[i];
						DS = sr[i];
						Xtemp = xr[i];
						Ytemp = yr[i];

						nr[i] = nr[j];
						sr[i] = sr[j];
						xr[i] = xr[j];
						yr[i] = yr[j];

						nr[j] = k3;
						sr[j] = DS;
						xr[j] = Xtemp;
						yr[j] = Ytemp;
					}
				}
			}

			// With an odd number of crossings, only the nearest and the farthest are kept, as a
			// single pair. For example, five crossings give k1 = 2 and k2 = 1, kSegs becomes 2,
			// and the farthest point moves into slot 2.
			k1 = kSegs / 2;
			// Check for an even pair
			k2 = kSegs - 2 * k1;
			if (k2 > 0)
			{
				nr[1] = 1;
				xk1 = xr[kSegs];
				yk1 = yr[kSegs];
				kSegs = 2;
				nr[kSegs] = 1;
				xr[kSegs] = xk1;
				yr[kSegs] = yk1;
			}

			// For each piece between consecutive crossings, an outline edge runs along the test
			// line when its midpoint and its points at 25% and 75% of its length all lie on that
			// piece within tol. Its end points are then collected in xa, ya so that they split the
			// piece.
			g = 0;
			for (int j = 2; j <= kSegs; j++)
			{
				// Test each polygon segment and the inset segments for this line segment
				// to see if they sit on top of the line segment - if they do not then the
				// midpoint of the line segment cannot lie in the polygon and is not passed.
				for (int i = 1; i <= k; i++)
				{
					xk1 = x[i - 1] - x[i];
					yk1 = y[i - 1] - y[i];
					DS = Math.Sqrt(xk1 * xk1 + yk1 * yk1);
					// phi is the edge direction from x[i] towards x[i-1], shifted into 0..2π. The
					// shift does not change the cos and sin used below.
					double phi = Math.Atan2(yk1, xk1);
					if (phi<0)
					{
						phi = phi + 2 * Pi;
					}
					xk2 = 0.5 * (x[i] + x[i - 1]);
					yk2 = 0.5 * (y[i] + y[i - 1]);
					
					// This centers the polygon end points
					// Now get end points of another line segment 25% of line segment to left and right of the segment

					xk3 = xk2 + 0.25 * DS * Math.Cos(phi);
					yk3 = yk2 + 0.25 * DS * Math.Sin(phi);

					xk1 = xk2 - 0.25 * DS * Math.Cos(phi);
					yk1 = yk2 - 0.25 * DS * Math.Sin(phi);
					
					// Get the distance from the midpoint of xsegRED,ysegRED to the xsegRED,ysegRED lines segment

					DistPnt(xk2, yk2, xr[j - 1], yr[j - 1], xr[j], yr[j], out DS, out k1, out Xtemp, out Ytemp);

					// Get the distance from the midpoint of the two end points minus and plus .25 of the original line
					// length from xkhji,ykhji to the xsegRED,ysegRED line

					DistPnt(xk3, yk3, xr[j - 1], yr[j - 1], xr[j], yr[j], out xk2, out k3, out Xtemp, out Ytemp);

					DistPnt(xk1, yk1, xr[j - 1], yr[j - 1], xr[j], yr[j], out xk3, out k4, out Xtemp, out Ytemp);

					// All three DistPnt flags must be positive and all three distances below tol.
					if (k1 > 0 && DS < tol && k3 > 0 && xk2 < tol && k4 > 0 && xk3 < tol)
					{
						// Keep this new line for building a polygon array
						g++;
						xa[g] = x[i - 1];
						ya[g] = y[i - 1];
						g++;
						xa[g] = x[i];
						ya[g] = y[i];
					}
				}
			}

			// The same collinearity test is applied to inset edges, and their end points are
			// collected as well.
			if (kin > 0)
			{
				// Test all the potential segments and add the remaining segments to the point list
				for (int j = 2; j <= kSegs; j++)
				{
					for (int i = 1; i <= kin; i++)
					{
						k3 = kn1[i];
						k4 = kn2[i];
						for (int n = k3 + 1; n <= k4; n++)
						{
							xk1 = xin[n - 1];
							yk1 = yin[n - 1];
							xk2 = xin[n];
							yk2 = yin[n];

							Xtemp = xk2 - xk1;
							Ytemp = yk2 - yk1;
							DS = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);

							double phi = Math.Atan2(Ytemp, Xtemp);
							if (phi < 0)
							{
								phi = phi + 2 * Pi;
							}
							xk2 = 0.5 * (xk1 + xk2);
							yk2 = 0.5 * (yk1 + yk2);
							
							// This centers the polygon end points
							//
							// Now get end points of another line segment 25% of line segment to left and right of the segment

							xk1 = xk2 + 0.25 * DS * Math.Cos(phi);
							yk1 = yk2 + 0.25 * DS * Math.Sin(phi);
							xk3 = xk2 - 0.25 * DS * Math.Cos(phi);
							yk3 = yk2 - 0.25 * DS * Math.Sin(phi);
							
							// Get the distance from the midpoint of xsegRED,ysegRED to the xsegRED,ysegRED lines segment

							DistPnt(xk2, yk2, xr[j - 1], yr[j - 1], xr[j], yr[j], out DS, out k1, out Xtemp, out Ytemp);

							// Get the distance from the midpoint of the two end points minus and plus .25 of the original line 
							//  length from xkhji,ykhji to the xsegRED,ysegRED line

							DistPnt(xk1, yk1, xr[j - 1], yr[j - 1], xr[j], yr[j], out xk2, out k3, out Xtemp, out Ytemp);

							DistPnt(xk3, yk3, xr[j - 1], yr[j - 1], xr[j], yr[j], out xk1, out k4, out Xtemp, out Ytemp);

							if (k1 > 0 && DS < tol && k3 > 0 && xk2 < tol && k4 > 0 && xk1 < tol)
							{
								// Keep this new line for building a polygon array
								g++;
								xa[g] = xin[n - 1];
								ya[g] = yin[n - 1];
								g++;
								xa[g] = xin[n];
								ya[g] = yin[n];
							}
						}
					}
				}
			}

			// Add these points to the original realm
			if (g > 0)
			{
				// Collected end points are added with nr = 0 and their distance from (xh, yh).
				// Everything is then re-sorted so these points fall in order between the
				// crossings.
				for (int i = 1; i <= g; i++)
				{
					kSegs++;
					nr[kSegs] = 0;
					xr[kSegs] = xa[i];
					yr[kSegs] = ya[i];

					Xtemp = xr[kSegs] - xh;
					Ytemp = yr[kSegs] - yh;
					sr[kSegs] = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);
				}

				// Sort the results by distance from ohhh xh,yh again
				for (int i = 1; i < kSegs; i++)
				{
					k1 = i + 1;
					for (int j = k1; j <= kSegs; j++)
					{
						if (sr[i] > sr[j])
						{
							k3 = nr[i];
							DS = sr[i];
							Xtemp = xr[i];
							Ytemp = yr[i];

							nr[i] = nr[j];
							sr[i] = sr[j];
							xr[i] = xr[j];
							yr[i] = yr[j];

							nr[j] = k3;
							sr[j] = DS;
							xr[j] = Xtemp;
							yr[j] = Ytemp;
						}
					}
				}
			}

			// Now remove any duplicate segments
			kOut = 0;
			// Each consecutive pair of sorted points is a candidate piece. It is dropped as
			// boundary when an outline edge of the same length within 0.01 has its midpoint on the
			// piece within tol. For example, with tol 0.005, a piece of length 10.004 matches an
			// edge of length 10.0 whose midpoint is 0.001 from it.
			for (int i = 2; i <= kSegs; i++)
			{
				Xtemp = xr[i - 1] - xr[i];
				Ytemp = yr[i - 1] - yr[i];
				double DSx = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);
				double DSy = 0;
				k1 = 0;

				for (int j = 1; j <= k; j++)
				{
					Xtemp = x[j - 1] - x[j];
					Ytemp = y[j - 1] - y[j];
					DSy = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);

					DS = DSy - DSx;
					if (Math.Abs(DS) <= 0.01)
					{
						xk1 = 0.5 * (x[j] + x[j - 1]);
						yk1 = 0.5 * (y[j] + y[j - 1]);
						DistPnt(xk1, yk1, xr[i - 1], yr[i - 1], xr[i], yr[i], out DS, out k2, out Xtemp,
							out Ytemp);
						if (k2 > 0 && DS < tol)
						{
							k1++;
							break;
						}
					}
				}

				if (k1 <= 0)
				{
					// If no outline edge matched, inset edges of the same length within 0.01 are
					// tried, with the same test on the edge midpoint.
					if (kin > 0)
					{
						for (int j = 1; j <= kin; j++)
						{
							k3 = kn1[j];
							k4 = kn2[j];
							for (int l = k3 + 1; l <= k4; l++)
							{
								xk1 = xin[l - 1];
								yk1 = yin[l - 1];
								xk2 = xin[l];
								yk2 = yin[l];

								Xtemp = xk2 - xk1;
								Ytemp = yk2 - yk1;
								DSy = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);

								DS = DSy - DSx;
								if (Math.Abs(DS) <= 0.01)
								{
									xk1 = 0.5 * (xk1 + xk2);
									yk1 = 0.5 * (yk1 + yk2);
									DistPnt(xk1, yk1, xr[i - 1], yr[i - 1], xr[i], yr[i], out DS, out k2,
										out Xtemp, out Ytemp);
									if (k2 > 0 && DS < tol)
									{
										k1++;
										break;
									}
								}
							}
							if (k1 > 0)
							{
								break;
							}
						}
					}

					if (k1 <= 0)
					{
						// Now check the remaining segments for in/out tests to see if their midpoint
						// is in or on the polygon(s) - if so then the segment is part of the final
						// boundary.
						Xtemp = xr[i - 1] - xr[i];
						Ytemp = yr[i - 1] - yr[i];
						DS = Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);

						// Pieces shorter than tol are skipped, which also removes zero-length
						// pieces between repeated points.
						if (DS >= tol)
						{
							k2 = 0;
							
							xk2 = 0.5 * (xr[i - 1] + xr[i]);
							yk2 = 0.5 * (yr[i - 1] + yr[i]);

							// A piece is kept only if its midpoint tests inside the outline (a
							// nonzero in_out result) and inside none of the insets.
							k2 = in_out(k, ref x, ref y, xk2, yk2);

							if (k2 != 0)
							{
								k1 = 0;
								// Check the inset arrays

								if (kin > 0)
								{
									for (int j = 1; j <= kin; j++)
									{
										k3 = kn1[j];
										k4 = kn2[j];
										// Each inset ring is copied into xa, ya from index 0, so g
										// ends as the ring's last index, the form in_out is given
										// here.
										g = -1;
										for (int m = k3; m <= k4; m++)
										{
											g++;
											xa[g] = xin[m];
											ya[g] = yin[m];
										}
										k2 = in_out(g, ref xa, ref ya, xk2, yk2);
										if (k2 > 0)
										{
											k1++;
											break;
										}
									}
								}

								if (k1 <= 0)
								{
									// On overflow of xp, yp a message is shown and the method
									// returns. The pieces already stored are kept, and the pointer
									// set-up below is skipped.
									if (kOut > kub)
									{
										MessageBox.Show("Index array ParcelIntersect");
										return;
									}

									// Save the point pairs as the line segment inside the figure
									kLin = kLin + 1;
									kOut = kOut + 1;

									xp[kOut] = xr[i - 1];
									yp[kOut] = yr[i - 1];
									kOut = kOut + 1;
									xp[kOut] = xr[i];
									yp[kOut] = yr[i];
								}
							}
						}
					}
				}
			}

			// Set up the segment pointer arrays
			kp1[1] = 1;
			kp2[1] = 2;

			if (kLin > 1)
			{
				for (int i = 2; i <= kLin; i++)
				{
					kp1[i] = kp2[i - 1] + 1;
					kp2[i] = kp2[i - 1] + 2;
				}
			}
		}
		#endregion

		/// <summary>
		/// Polygon i is xPol, yPol from kPol1[i] to kPol2[i], for i = 1..kPolAct. Its label goes to
		/// xLab[i], yLab[i], and nameAct[i] is set to i as text. xa, ya, xb, yb, kb, kb1, kb2 and
		/// xd through ze are scratch, overwritten for each polygon or passed on.
		/// </summary>
		public static void KeepPolyLabel(int kPolAct, ref string[] nameAct, ref double[] xLab, ref double[] yLab, ref int[] kPol1, ref int[] kPol2, ref double[] xPol, ref double[] yPol, ref double[] xa, ref double[] ya, ref double[] xb, ref double[] yb, ref double[] xd, ref double[] yd, ref double[] zd, ref double[] xe, ref double[] ye, ref double[] ze, ref int[] kb, ref int[] kb1, ref int[] kb2)
		{
			// This procedure finds a label point for each polygon.
			// The input to the procedure is a series of polygons that are defined by subsets of vectors
			// within the xPol, yPol arrays given by kPol1 and kPol2. Each polygon is compared with the
			// following polygons, and those lying completely within it are passed to PolygonLabel as
			// insets so that the label avoids them.

			int k;
			int kk;
			int knum = 0;
			int kTemp = 0;
			double Xtemp;
			double Ytemp;
			
			int kub;
			// Label and pointer arrays are checked against kPolAct, and coordinate and scratch
			// arrays against the last vertex index kPol2[kPolAct]. If either check fails, a
			// message is shown and no polygon is labelled.
			kub = 999999;
			stringArray(nameAct, ref kub);
			intArray(kPol1, ref kub);
			intArray(kPol2, ref kub);
			intArray(kb1, ref kub);
			intArray(kb2, ref kub);
			intArray(kb, ref kub);
			doubleArray(xLab, ref kub);
			doubleArray(yLab, ref kub);
			kub = kub - 2;
			if (kPolAct > kub)
			{
				MessageBox.Show("Index array KeepPolyLabel");
				return;
			}

			kk = kPol2[kPolAct];
			kub = 999999;
			doubleArray(xPol, ref kub);
			doubleArray(yPol, ref kub);
			doubleArray(xa, ref kub);
			doubleArray(ya, ref kub);
			doubleArray(xb, ref kub);
			doubleArray(yb, ref kub);
			doubleArray(xd, ref kub);
			doubleArray(yd, ref kub);
			doubleArray(zd, ref kub);
			doubleArray(xe, ref kub);
			doubleArray(ye, ref kub);
			doubleArray(ze, ref kub);
			kub = kub - 2;
			if (kk > kub)
			{
				MessageBox.Show("Index array KeepPolyLabel");
				return;
			}

			Cursor.Current = Cursors.WaitCursor;
			kub = 0;
			for (int i = 1; i <= kPolAct; i++)
			{
				nameAct[i] = Convert.ToString(i);
				kTemp = 0;
				kub = 0;
				int kx1 = kPol1[i];
				int kx2 = kPol2[i];

				// This first copy is 0-based, so kk ends as the last index of the ring, the form
				// passed to in_out for the containment test.
				kk = -1;
				for (int j = kx1; j <= kx2; j++)
				{
					kk++;
					xa[kk] = xPol[j];
					ya[kk] = yPol[j];
				}

				// Do the compare only in one direction because if any points are in
				// the extents of the comparing polygon - then there will be conflict
				// between remaining polygons of the current one.

				int kx = i + 1;
				// Only later polygons are tested as insets of polygon i. An earlier polygon that
				// lies inside a later one is therefore not treated as its inset.
				for (int j = kx; j <= kPolAct; j++)
				{
					int kTemp1 = kPol1[j];
					int kTemp2 = kPol2[j];
					k = 0;
					// A polygon counts as inside only if every vertex tests inside, and the loop
					// stops at the first vertex that does not. A polygon with no vertices leaves k
					// at 0 and is not an inset.
					for (int l = kTemp1; l <= kTemp2; l++)
					{
						k = in_out(kk, ref xa, ref ya, xPol[l], yPol[l]);
						if (k == 0)
						{
							break;
						}
					}
					if (k != 0)
					{
						// This polygon lies inside the current one so store its
						// coordinates as an inset for the polygon label
						knum = 0;
						// Inset rings are appended to xb, yb from index 1, with kb[n] holding the
						// point count of the nth inset. kub is reset for each polygon, so every
						// polygon rebuilds the inset lists.
						for (int l = kTemp1; l <= kTemp2; l++)
						{
							knum = knum + 1;
							kub = kub + 1;
							xb[kub] = xPol[l];
							yb[kub] = yPol[l];
						}
						kTemp = kTemp + 1;
						kb[kTemp] = knum;
					}
				}
				
				if (kTemp > 0)
				{
					// Set up the start and end pointers of the inset polygons.
					kb1[1] = 1;
					kb2[1] = kb[1];
					if (kTemp > 1)
					{
						for (int l = 2; l <= kTemp; l++)
						{
							kb1[l] = kb2[l - 1] + 1;
							kb2[l] = kb2[l - 1] + kb[l];
						}
					}
				}
				// Get the points of the actual polygon
				kk = 0;
				for (int l = kx1; l <= kx2; l++)
				{
					kk++;
					xa[kk] = xPol[l];
					ya[kk] = yPol[l];
				}

				// Now call polygon label to set the centroid for each remaining polygon plot

				PolygonLabel(kk, ref xa, ref ya, kTemp, ref kb1, ref kb2, ref xb, ref yb, out Xtemp, out Ytemp, ref xd,
					ref yd, ref zd, ref xe, ref ye, ref ze);

				// If PolygonLabel finds no inside piece, the label is (0, 0).
				xLab[i] = Xtemp;
				yLab[i] = Ytemp;
			}
		}

		/// <summary>
		/// Computes toler from sFormula, substituting A for each A or a; toler stays 0 if any
		/// character outside the approved set remains. The array is compacted in place and a
		/// terminator is written after the last kept character, so it needs a spare slot when no
		/// blanks are removed. For example, with A = 400, "Sqrt(A)/10" evaluates the group to 20
		/// and the number to 10, and TolerSum divides them to give 2.
		/// </summary>
		public static void TolerFormula(ref char[] sFormula, double A, out double toler)
		{
			int i;
			int j;
			int K;
			int k;
			int N;
			int kaTotal;
			int kActRed;
			int ksTotal;
			int kdx;
			int[] red = new int[50];
			int[] red1 = new int[10];
			int[] red2 = new int[10];
			int[] redi = new int[10];
			int[] redc = new int[10];
			int[] rediSpec = new int[10];
			int[] redcSpec = new int[10];
			int[] index = new int[10];
			double[] aDat = new double[10];
			char[] sTemp = new char[50];
			double tempNum;

			tempNum = 0;
			toler = 0;
			
			// Eliminate all chars that are not approved
			K = 0;				// These are the actually defined limits of this range inclusive of the limits)
			// red[0..K] holds the approved character codes, 27 entries in all. K is decremented at
			// the end so that it ends at 26, the last valid index.
			for (i = 40; i <= 43; i++)
			{
				red[K] = i;		//	( ) * +
				K++;
			}
			for (i = 45; i <= 57; i++)
			{
				red[K] = i;		//	- . / and the digits
				K++;
			}
			red[K] = 65;		//	Area in actual ppp
			K++;
			red[K] = 97;		//	area in actual ppp
			K++;
			for (i = 81; i <= 84; i++)
			{
				red[K] = i;		//	Q R S T for Sqrt((stuff))
				K++;
			}
			for (i = 113; i <= 116; i++)
			{
				red[K] = i;		//	q r s t for sqrt((stuff))
				K++;
			}
			K = K - 1;

			N = sFormula.Length;

			// The array is compacted with j as the write position: NUL and blank characters are
			// dropped and later characters shift left. The tail beyond j keeps its old contents
			// until the terminator is written.
			j = -1;
			for (i = 0; i < N; i++)
			{
				char c = sFormula[i];
				int cValue = c;
				// Get rid of blank spaces and "zero chars"
				if (cValue == 0)
				{
					continue;
				}
				if (cValue == 32)
				{
					continue;
				}
				// Since we found a legitamate character we
				// increment the end length of the formula pointer
				// and move the destination character from the source one (j=i)
				j++;
				sFormula[j] = sFormula[i];
			}
			// Get the length of acceptable
			// characters in the sFormula string

			N = j;
			// N is now the last kept index. For an all-blank formula it is -1, so this check is
			// skipped and the terminator lands at index 0.
			for (i = 0; i <= N; i++)
			{
				k = 0;

				char c = sFormula[i];
				int cValue = c;
				for (j = 0; j <= K; j++)
				{
					if (red[j] == cValue)
					{
						k++;
						break;
					}
				}
				// One disallowed character ends evaluation with toler left at 0.
				if (k == 0)
				{
					return;
				}
			}
			N = N + 1;
			if (N >= sFormula.Length) Array.Resize(ref sFormula, N + 1);
			sFormula[N] = '\0';		// Null string terminator

			// TolerAction fills red1, red2 with the start and end of each top-level group, and
			// redi, redc with the position and code of each top-level operator. It fills rediSpec,
			// redcSpec with the start position and code of each plain item.
			TolerAction(N, ref sFormula, out kaTotal, ref red1, ref red2, out kActRed, ref redi, ref redc,
				out ksTotal, ref rediSpec, ref redcSpec);

			// This next portion finds and sets all (stuff) items to
			//  better layout the formula for separate evaluation
			int kaRed = 0;
			if (kaTotal > 0)
			{
				for (i = 1; i <= kaTotal; i++)
				{
					// A group that starts with S or s has a five-character prefix such as Sqrt(
					// before its body, while a plain group's body starts one past its opening
					// parenthesis. The body ends just before the closing parenthesis, is
					// terminated and evaluated by TolerForm2, and is square-rooted in the S form.
					int kstart = red1[i];
					int kend = red2[i];
					K = kstart;
					char c = sFormula[kstart];
					int cValue = c;
					if ((cValue == 83) | (cValue == 115))
					{
						K = kstart + 5;
					}
					if (cValue == 40)
					{
						K = kstart + 1;
					}
					kdx = -1;
					for (j = K; j < kend; j++)
					{
						kdx++;
						sTemp[kdx] = sFormula[j];
					}
					kdx++;
					sTemp[kdx] = '\0';

					TolerForm2(kdx, ref sTemp, A, out tempNum);

					// We have Sqrt of area and actual value for S()
					if ((cValue == 83) | (cValue == 115))
					{
						tempNum = Math.Sqrt(tempNum);
					}
					// Each value is stored with the formula position it came from, so groups,
					// numbers and area terms merge into one ordered list.
					kaRed++;
					index[kaRed] = red1[i];
					aDat[kaRed] = tempNum;
				}
			}
			// This next portion interprets any plain vanilla 
			//  numbers and area indicators
			if (ksTotal > 0)
			{
				for (i = 1; i <= ksTotal; i++)
				{
					// An item that begins with a digit is read up to the first character that is
					// neither a digit nor a point. An item that starts with any other code, apart
					// from A or a, adds no value.
					int cValue = redcSpec[i];
					if ((cValue > 47) & (cValue < 58))
					{
						K = rediSpec[i];
						kdx = -1;
						for (j = K; j <= N; j++)
						{
							char c = sFormula[j];
							int cItem = c;
							if (cItem == 46)
							{
								kdx++;
								sTemp[kdx] = sFormula[j];
								continue;
							}
							if ((cItem < 48) | (cItem > 57))
							{
								break;
							}
							kdx++;
							sTemp[kdx] = sFormula[j];
						}
						kdx++;
						sTemp[kdx] = '\0';

						TolerForm1(kdx, ref sTemp, out tempNum);

						kaRed++;
						index[kaRed] = rediSpec[i];
						aDat[kaRed] = tempNum;
					}
					// We have an area indicator
					if ((cValue == 65) | (cValue == 97))
					{
						kaRed++;
						index[kaRed] = rediSpec[i];
						aDat[kaRed] = A;
					}
				}
			}
			// Order the number group for substitutions with numbers from the string
			for (i = 1; i < kaRed; i++)
			{
				// An exchange sort by position puts aDat in formula order, matching the operator
				// order in redi, redc that TolerSum pairs with it.
				k = i + 1;
				for (j = k; j <= kaRed; j++)
				{
					if (index[i] > index[j])
					{
						int temE = index[i];
						tempNum = aDat[i];
						index[i] = index[j];
						aDat[i] = aDat[j];
						index[j] = temE;
						aDat[j] = tempNum;
					}
				}
			}
			// Get all our pieces to insert in the formula
			TolerSum(kaRed, ref index, ref aDat, kActRed, ref redi, ref redc, out tempNum);
			toler = tempNum;
		}

		/// <summary>
		/// k is the index of the terminator. Groups are found by counting opening and closing
		/// parentheses since the last closed group. When the counts match, a group runs from its
		/// first opening parenthesis to that closing one, so "(2*(A+1))" gives one group spanning
		/// the whole text.
		/// </summary>
		public static void TolerAction(int k, ref char[] sFormula, out int kt, ref int[] k1, ref int[] k2, out int ka,
			ref int[] kai, ref int[] kac, out int ks, ref int[] ksi, ref int[] ksm)
		{
			kt = 0;
			ka = 0;
			ks = 0;

			// This procedure returns the kai() & kac(), indexs and characters of the
			//  actions in the user string sFormula(), as well as the index and character
			//  of all numbers and any S() spec in ksi, ksm() and ks for the number of valid
			//  items returned of numbers or S() spec.

			// Next get all the number (),(S()) specs
			int d = 0;
			int e = 0;

			int i;
			int n;
			int p;
			int g = 0;
			int h = 0;
			int l;

			int kNum;
			int stopY = 0;
			int kActual;

			// Check for start with sign char
			kNum = 0;
			// A leading operator is skipped and not recorded, so "-5" is scanned from the 5 and
			// evaluates to 5.
			char c = sFormula[kNum];
			int cValue = c;
			if ((cValue == 42) | (cValue == 43) | (cValue == 45) | (cValue == 47))
			{
				kNum++;
			}

			for (i = kNum; i <= k; i++)
			{
				c = sFormula[i];
				cValue = c;
				if (cValue == 40)
				{
					d++;
					if (d == 1)
					{
						g = i;
					}
				}

				if (cValue == 41)
				{
					e++;
					if (d == e)
					{
						h = i;
						stopY++;
						k1[stopY] = g;
						// An S or s four characters before the opening parenthesis marks a
						// square-root group, and the group's start moves back to the S. For
						// example, Sqrt( at positions 0 to 4 gives a start of 0. This needs at
						// least four characters before the parenthesis.
						if (g >= 4)
						{
							c = sFormula[g - 4];
							cValue = c;
							if ((cValue == 83) | (cValue == 115))
							{
								k1[stopY] = g - 4;
							}
						}

						k2[stopY] = h;
						d = 0;
						e = 0;
					}
				}
			}
			kt = stopY;

			// Now seek the S'('s, areas, and other individual numbers that may be pre-formatted
			l = 0;
			// The first character after any leading sign is recorded as an item unless it begins a
			// square-root group. A parenthesis recorded here carries a code that later steps
			// ignore.
			c = sFormula[kNum];
			cValue = c;
			// We need to decide if an initial number is not to be picked up in a real formula
			switch (cValue)
			{
				case 83:
					break;
				case 115:
					break;
				default:
					l++;
					ksi[l] = kNum;
					ksm[l] = cValue;
					break;
			}

			kActual = 0;
			// The terminator at k is excluded, so the look-ahead at i + 1 always stays within the
			// text.
			for (i = kNum; i < k; i++)
			{
				c = sFormula[i];
				cValue = c;
				if ((cValue == 42) || (cValue == 43) || (cValue == 45) || (cValue == 47))
				{
					n = 0;
					if (kt > 0)
					{
						// Operators strictly inside a group belong to that group's own evaluation
						// and are skipped here.
						for (p = 1; p <= stopY; p++)
						{
							if (i > k1[p] && i < k2[p])
							{
								n++;
								break;
							}
						}
						if (n > 0)
						{
							continue;
						}
					}

					kActual++;
					kai[kActual] = i;
					kac[kActual] = cValue;

					// Look at the next char - though it will be 
					//  the terminating 0 if there are no others
					if (i < k)
					{
						c = sFormula[i + 1];
						cValue = c;

						// S() and () items are already held
						if ((cValue != 83) && (cValue != 115) && (cValue != 40))
						{
							// We are looking for individual numbers like .5 etc.
							l = l + 1;
							// The position just after the operator is recorded as an item start,
							// with its code. For example, "2*A" records '2' at 0 and 'A' at 2,
							// with '*' as the operator at 1.
							ksi[l] = i + 1;
							ksm[l] = cValue;
						}
					}
				}
			}
			ka = kActual;
			ks = l;
		}

		/// <summary>
		/// Evaluates one group body of length k the same way TolerFormula does, but without the
		/// character checks. Nested groups go to TolerForm3 and are square-rooted in the S form,
		/// digits and area letters become values, and TolerSum combines them. Nested bodies must
		/// fit in the 20-slot sChars, terminator included.
		/// </summary>
		public static void TolerForm2(int k, ref char[] sTemp, double A, out double aNum)
		{
			char c;
			char[] sChars = new char[20];
			int i;
			int j;
			int m;
			int kdx;
			int kTotal;
			int kActRed;
			int ksTotal;
			int j1;
			int j2;
			int j3;
			int[] k1 = new int[10];
			int[] k2 = new int[10];
			int[] kai = new int[10];
			int[] kac = new int[10];
			int[] ksi = new int[10];
			int[] ksm = new int[10];
			int[] index = new int[10];
			double[] aDat = new double[10];
			double tempNum = 0;

			aNum = 0;
			
			TolerAction(k, ref sTemp, out kTotal, ref k1, ref k2, out kActRed, ref kai, ref kac, out ksTotal,
				ref ksi, ref ksm);

			j3 = 0;
			if (kTotal > 0)
			{
				for (i = 1; i <= kTotal; i++)
				{
					j1 = k1[i];
					j2 = k2[i];
					// Body extraction follows TolerFormula: skip five characters for the S form,
					// or one for a plain parenthesis.
					m = j1;
					c = sTemp[j1];
					int cValue = c;
					if ((cValue == 83) | (cValue == 115))
					{
						m = j1 + 5;
					}
					if (cValue == 40)
					{
						m = j1 + 1;
					}
					kdx = -1;
					for (j = m; j < j2; j++)
					{
						kdx++;
						sChars[kdx] = sTemp[j];
					}
					kdx++;
					sChars[kdx] = '\0';

					TolerForm3(kdx, ref sChars, A, out tempNum);

					if ((cValue == 83) | (cValue == 115))
					{
						tempNum = Math.Sqrt(tempNum);
					}
					j3++;
					index[j3] = k1[i];
					aDat[j3] = tempNum;
				}
			}

			if (ksTotal > 0)
			{
				for (i = 1; i <= ksTotal; i++)
				{
					// Only items that start with a digit or an area letter add values.
					int cValue = ksm[i];
					if ((cValue > 47) & (cValue < 58))
					{
						m = ksi[i];
						kdx = -1;
						for (j = m; j <= k; j++)
						{
							c = sTemp[j];
							int cItem = c;
							if (cItem == 46)
							{
								kdx++;
								sChars[kdx] = sTemp[j];
							}
							else
							{
								if ((cItem < 48) | (cItem > 57))
								{
									break;
								}
								kdx++;
								sChars[kdx] = sTemp[j];
							}
						}
						kdx++;
						sChars[kdx] = '\0';

						TolerForm1(kdx, ref sChars, out tempNum);

						j3++;
						index[j3] = ksi[i];
						aDat[j3] = tempNum;
					}
					if ((cValue == 65) | (cValue == 97))
					{
						j3++;
						index[j3] = ksi[i];
						aDat[j3] = A;
					}
				}
			}

			// This is a sort by position. k is no longer needed as a length and is reused here as
			// a loop bound.
			for (i = 1; i < j3; i++)
			{
				k = i + 1;
				for (j = k; j <= j3; j++)
				{
					if (index[i] > index[j])
					{
						int temE = index[i];
						tempNum = aDat[i];
						index[i] = index[j];
						aDat[i] = aDat[j];
						index[j] = temE;
						aDat[j] = tempNum;
					}
				}
			}

			TolerSum(j3, ref index, ref aDat, kActRed, ref kai, ref kac, out tempNum);
			aNum = tempNum;
		}

		public static void TolerForm1(int km, ref char[] sTemp, out double aNum)
		{
			// Convert a char array of numbers to a number
			char[] cArr = new char[10];
			char c;

			int i = 0;
			int k1 = i;
			int j = i;

			aNum = 0;
			
			// Get all chars of Numbers; 0-9 & .
			k1 = -1;
			for (j = 0; j <= km; j++)
			{
				c = sTemp[j];
				i = c;
				if ((i > 47) & (i < 58))
				{
					k1++;
					cArr[k1] = sTemp[j];
				}
				if (i == 46)
				{
					k1++;
					cArr[k1] = sTemp[j];
				}
				if ((i < 46) | (i > 57))
				{
					break;
				}
			}
			k1++;
			cArr[k1] = '\0';
			string lastMile = "";
			for (int ii = 0; ii < cArr.Length; ii++)
			{
				lastMile = lastMile + Convert.ToString(cArr[ii]);
			}
			aNum = Convert.ToDouble(lastMile, System.Globalization.CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
