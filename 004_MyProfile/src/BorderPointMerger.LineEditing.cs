/*
 * Supports interactive editing of a set of profile lines held in shared arrays: line j (numbered
 * from 1) owns points k1[j]..k2[j] of x and y, and Rad[j] > 0 marks a curved line whose center is
 * xRad[j], yRad[j]. The helpers are independent static methods that a caller runs against the same
 * arrays. They locate the line, segment or end nearest a picked point (xx, yy), delete a line and
 * repack the arrays, lengthen a straight line or reshape an arc until it meets another line, and
 * solve for an arc of given radius tangent to two circles. Results are usually handed back as a
 * 0-based copy of one line in xp, yp with kp as the last index. Each method first compares its
 * indices with the array checks and, on failure, shows a message and returns with its outputs
 * still at their zero defaults.
 */
using System;
using System.Windows.Forms;
namespace MyProfile
{
	partial class BorderPointMerger
	{
		/// <summary>
		/// Straight lines are scored by the nearest perpendicular foot that lands on one of their
		/// segments, and curved lines by their nearest vertex. The winner is returned as indLine,
		/// together with its arc data and its points copied into xp, yp. xs, ys and az only ever
		/// come from straight lines, and xr, yr serve as 1-based scratch space.
		/// </summary>
		static public void FindLine(double xx, double yy, int kLine, ref int[] k1, ref int[] k2, ref double[] Rad, ref double[] xRad, ref double[] yRad, ref double[] x, ref double[] y, out double rd, out double xrd, out double yrd, out int kp, ref double[] xp, ref double[] yp, ref double[] xr, ref double[] yr, out double xs, out double ys, out double az, out int indLine)
		{
			int first, last, onSeg, best, count, limit;
			double db, Pi, x1, x2, y1, y2, dist, lineMin, xPerp, yPerp, xNear, yNear, tBot, tTop, Len;
			double xBeg, yBeg, xEnd, yEnd;
			Pi = 3.1415926;
			kp = 0;
			indLine = 0;
			xs = ys = az = 0.0;
			yrd = rd = xrd = 0.0;
			db = dist = lineMin = xPerp = yPerp = xNear = yNear = tBot = tTop = Len = 0.0;
			x1 = y1 = x2 = y2 = xBeg = yBeg = xEnd = yEnd = 0.0;
			best = count = onSeg = last = first = 0;
			//
			//  check array sizes
			limit = 999999;
			intArray(k1, ref limit);
			intArray(k2, ref limit);
			doubleArray(Rad, ref limit);
			doubleArray(xRad, ref limit);
			doubleArray(yRad, ref limit);
			if (kLine > limit)
			{
				MessageBox.Show("Index array FindLine");
				return;
			}
			count = k2[kLine];
			limit = 999999;
			doubleArray(x, ref limit);
			doubleArray(y, ref limit);
			if (count > limit)
			{
				MessageBox.Show("Index array FindLine");
				return;
			}
			limit = 999999;
			doubleArray(xp, ref limit);
			doubleArray(yp, ref limit);
			doubleArray(xr, ref limit);
			doubleArray(yr, ref limit);
			// The copy loops below stop with a message as soon as their index passes this reduced
			// limit.
			limit = limit - 2;
			// db holds the best distance over all lines; best stays 0 when no line beats it, and
			// then nothing is copied out.
			db = 9.9999999E6;
			//
			// find distance to closest feature line and end perp
			for (int j = 1; j <= kLine; j++)
			{
				first = k1[j];
				last = k2[j];
				count = 0;
				//
				//  copy points
				for (int i = first; i <= last; i++)
				{
					count++;
					if (count > limit)
					{
						MessageBox.Show("Index array FindLine");
						return;
					}
					xr[count] = x[i];
					yr[count] = y[i];
				}
				if (Rad[j] <= 0.0)
				{ //  straight line
					lineMin = 999999.9;
					for (int i = 2; i <= count; i++)
					{
						// Only perpendiculars that land on the segment (onSeg > 0) count, so a
						// pick beyond both ends of every segment leaves lineMin at 999999.9.
						DistPnt(xx, yy, xr[i - 1], yr[i - 1], xr[i], yr[i], out dist, out onSeg, out xPerp, out yPerp);
						if (lineMin > dist && onSeg > 0)
						{
							lineMin = dist;
							xNear = xPerp;
							yNear = yPerp;
							x1 = xr[i - 1];
							y1 = yr[i - 1];
							x2 = xr[i];
							y2 = yr[i];
							tBot = x2 - x1;
							tTop = y2 - y1;
							Len = Math.Sqrt(tBot * tBot + tTop * tTop);
							// When the hit segment is shorter than 0.1, its direction is taken
							// across a neighbour so that az does not come from a near-zero vector.
							// The span runs from the vertex before it, or, for the first segment,
							// to the vertex after it.
							if (Len < 0.1)
							{
								if (i > 2)
								{
									x1 = xr[i - 2];
									y1 = yr[i - 2];
									x2 = xr[i];
									y2 = yr[i];
								}
								else if (i < count)
								{
									x1 = xr[i - 1];
									y1 = yr[i - 1];
									x2 = xr[i + 1];
									y2 = yr[i + 1];
								}
							}
						}
					}
					if (db > lineMin && lineMin < 999999.9)
					{
						db = lineMin;
						best = j;
						xs = xNear;
						ys = yNear;
						xBeg = x1;
						yBeg = y1;
						xEnd = x2;
						yEnd = y2;
					}
					//
					//  perp point angle
					tBot = xEnd - xBeg;
					tTop = yEnd - yBeg;
					az = Math.Atan2(tTop, tBot);
					if (az < 0.0)
						az = az + 2.0 * Pi;
				}
				//
				//  find closest point of curved lines
				if (Rad[j] > 0.0)
				{ //  curved line
					// A curved line is scored by its nearest vertex rather than by a
					// perpendicular, and it leaves xs, ys and az untouched.
					lineMin = 999999.9;
					for (int i = 1; i <= count; i++)
					{
						tBot = xr[i] - xx;
						tTop = yr[i] - yy;
						dist = Math.Sqrt(tBot * tBot + tTop * tTop);
						if (lineMin > dist)
							lineMin = dist;
					}
					if (db > lineMin)
					{
						db = lineMin;
						best = j;
					}
				}
			}
			if (best > 0)
			{
				//
				//   closest line to point
				indLine = best;
				first = k1[best];
				last = k2[best];
				rd = Rad[best];
				xrd = xRad[best];
				yrd = yRad[best];
				// Starting at -1 makes the output 0-based: for k1 = 5 and k2 = 8 the points go to
				// xp[0..3] and kp = 3.
				count = -1;
				for (int i = first; i <= last; i++)
				{
					count++;
					if (count > limit)
					{
						MessageBox.Show("Index array FindLine");
						return;
					}
					xp[count] = x[i];
					yp[count] = y[i];
				}
				kp = count;
			}
		}
		/// <summary>
		/// Treats x[0..k], y[0..k] as one polyline in which segment i runs from point i-1 to point
		/// i. It returns the foot of the nearest on-segment perpendicular in xs, ys, the end index
		/// of that segment in indSide, and the segment's direction in az. If no foot lands on any
		/// segment, indSide, xs and ys stay 0, and az is 0 because Atan2(0, 0) is 0.
		/// </summary>
		static public void PerpToLine(double xx, double yy, int k, ref double[] x, ref double[] y, out double xs, out double ys, out double az, out int indSide)
		{
			int onSeg;
			double Len, db, xPerp, yPerp, dist, tBot, tTop, y2, y1, x2, x1;
			double Pi = 3.1415926;
			indSide = 0;
			xs = ys = az = 0.0;
			tBot = Len = 0.0;
			db = xPerp = yPerp = dist = tBot = tTop = y2 = y1 = x2 = x1 = 0.0;
			onSeg = 0;
			int limit = 999999;
			doubleArray(x, ref limit);
			doubleArray(y, ref limit);
			if (k > limit)
			{
				MessageBox.Show("Index array PerpToLine");
				return;
			}
			//
			// find distance to closest feature line and end perp
			db = 9.9999999E6;
			//
			//  find closest line to point
			for (int i = 1; i <= k; i++)
			{
				DistPnt(xx, yy, x[i - 1], y[i - 1], x[i], y[i], out dist, out onSeg, out xPerp, out yPerp);
				if (db > dist && onSeg > 0)
				{
					indSide = i;
					db = dist;
					xs = xPerp;
					ys = yPerp;
					y2 = y[i];
					y1 = y[i - 1];
					x2 = x[i];
					x1 = x[i - 1];
					Len = x2 - x1;
					Len = Math.Sqrt(Len * Len + (y2 - y1) * (y2 - y1));
					// A segment shorter than 0.1 takes its direction from x[i-2] to x[i]. For i =
					// 1 it takes it from x[0] to x[2] instead, provided k > 1.
					if (Len < 0.1)
					{
						if (i > 1)
						{
							y2 = y[i];
							y1 = y[i - 2];
							x2 = x[i];
							x1 = x[i - 2];
						}
						else
						{
							if (i < k)
							{
								y2 = y[i + 1];
								y1 = y[i - 1];
								x2 = x[i + 1];
								x1 = x[i - 1];
							}
						}
					}
				}
				// Computed on every pass from the best segment so far, so the final az belongs to
				// segment indSide.
				tBot = x2 - x1;
				tTop = y2 - y1;
				az = Math.Atan2(tTop, tBot);
				if (az < 0.0)
				{
					az += 2.0 * Pi;
				}
			}
		}
		static public void LineDelete(int indLine, ref int kLine, ref int[] k1, ref int[] k2, ref int[] kt, ref int[] nCode, ref int[] nLong, ref double[] rWidth, ref double[] Rad, ref double[] xRad, ref double[] yRad, ref double[] x, ref double[] y, ref double[] z, out int kLin, ref double[] xp, ref double[] yp, ref double[] zp)
		{
			int count, first, last, num, limit;
			count = first = last = num = limit = kLin = 0;
			limit = 999999;
			intArray(k1, ref limit);
			intArray(k2, ref limit);
			intArray(kt, ref limit);
			intArray(nCode, ref limit);
			intArray(nLong, ref limit);
			doubleArray(Rad, ref limit);
			doubleArray(rWidth, ref limit);
			doubleArray(xRad, ref limit);
			doubleArray(yRad, ref limit);
			limit = limit - 2;
			// If either size check fails, a message is shown and nothing is changed, except that
			// kLin is 0.
			if (kLine > limit)
			{
				MessageBox.Show("Index array LineDelete");
				return;
			}
			limit = 999999;
			count = k2[kLine];
			doubleArray(x, ref limit);
			doubleArray(y, ref limit);
			doubleArray(z, ref limit);
			doubleArray(xp, ref limit);
			doubleArray(yp, ref limit);
			doubleArray(zp, ref limit);
			limit = limit - 3;
			if (count > limit)
			{
				MessageBox.Show("Index array LineDelete");
				return;
			}
			count = 0;
			//
			//  stash all but this line
			for (int j = 1; j <= kLine; j++)
			{
				// Attributes are compacted in place. This works because kLin never exceeds j, so
				// each entry is read before any later write can reach it. An indLine outside
				// 1..kLine removes nothing and only repacks.
				if (j != indLine)
				{
					kLin++;
					nCode[kLin] = nCode[j];
					nLong[kLin] = nLong[j];
					rWidth[kLin] = rWidth[j];
					Rad[kLin] = Rad[j];
					xRad[kLin] = xRad[j];
					yRad[kLin] = yRad[j];
					first = k1[j];
					last = k2[j];
					num = 0;
					for (int i = first; i <= last; i++)
					{
						num++;
						// count runs across all kept lines, so their points land contiguously in
						// xp from index 1, while kt records each kept line's point count.
						count++;
						xp[count] = x[i];
						yp[count] = y[i];
						zp[count] = z[i];
					}
					kt[kLin] = num;
				}
			}
			//
			//  redo line indices
			kLine = kLin;
			// The ranges are rebuilt only after the loop because the loop reads the old k1 and k2.
			// For example, kt[1] = 3 and kt[2] = 4 give k1 = {1, 4} and k2 = {3, 7}.
			k1[1] = 1;
			k2[1] = kt[1];
			if (kLin > 1)
			{
				for (int j = 2; j <= kLin; j++)
				{
					k1[j] = k2[j - 1] + 1;
					k2[j] = k2[j - 1] + kt[j];
				}
			}
			//
			//  put back pts
			for (int j = 1; j <= count; j++)
			{
				x[j] = xp[j];
				y[j] = yp[j];
				z[j] = zp[j];
			}
		}
		/// <summary>
		/// Computes two candidate edits and keeps the one whose end lies nearer the pick. The first
		/// extends the nearest straight line end along its own direction to the closest crossing
		/// with another line, giving a two-point result. The second redraws the nearest arc through
		/// its ends and the point opposite its middle, then clips it at the crossing nearest its
		/// picked end. The result is returned in xp[0..kp], with rd, xrd and yrd set to zero for a
		/// straight result or to the arc's values otherwise.
		/// </summary>
		static public void LengthenLine(double xx, double yy, int kLine, ref int[] k1, ref int[] k2, ref double[] Rad, ref double[] xRad, ref double[] yRad, ref double[] x, ref double[] y, out double rd, out double xrd, out double yrd, out int kp, ref double[] xp, ref double[] yp, ref double[] xr, ref double[] yr, out double xs, out double ys)
		{
			int first, last, flag, nPts, mid, nArc, limit;
			double dist, distMin, dist1, dist2, distNearest, distTan, distArc, distClip, hh, kk;
			double xEnd, yEnd, x1, y1, x2, y2, xa, ya, xb, yb, xTan, yTan, rExt, xExt, yExt;
			double[] xList = new double[5];
			double[] yList = new double[5];
			double Xmin, Ymin, Xmax, Ymax, Len, len1, r, rTan, rMax;
			int indNearest, indArc, indTan;
			int wrk = 0;
			double Pi = 3.1415926;
			kp = 0;
			xs = ys = 0.0;
			dist = distMin = dist1 = dist2 = distNearest = distTan = distArc = distClip = hh = kk = 0.0;
			xEnd = yEnd = x1 = y1 = x2 = y2 = 0.0;
			xa = ya = xb = yb = xTan = yTan = 0.0;
			rExt = xExt = yExt = 0.0;
			rd = xrd = yrd = Len = len1 = r = rTan = rMax = 0.0;
			first = last = flag = nPts = mid = nArc = 0;
			indNearest = indArc = indTan = 0;
			//
			//  check array sizes
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			limit = 999999;
			intArray(k1, ref limit);
			intArray(k2, ref limit);
			doubleArray(Rad, ref limit);
			doubleArray(xRad, ref limit);
			doubleArray(yRad, ref limit);
			limit = limit - 3;
			if (kLine > limit)
			{
				MessageBox.Show("Index array LengthenLine");
				return;
			}
			limit = 999999;
			nPts = k2[kLine];
			doubleArray(x, ref limit);
			doubleArray(y, ref limit);
			doubleArray(xp, ref limit);
			doubleArray(yp, ref limit);
			doubleArray(xr, ref limit);
			doubleArray(yr, ref limit);
			limit = limit - 2;
			if (nPts > limit)
			{
				MessageBox.Show("Index array LengthenLine");
				return;
			}
			//
			//  get box enclose
			nPts = 0;
			Xmin = 9.9999999E6;
			Ymin = 9.9999999E6;
			Xmax = -9.9999999E6;
			Ymax = -9.9999999E6;
			for (int j = 1; j <= kLine; j++)
			{
				first = k1[j];
				last = k2[j];
				for (int i = first; i <= last; i++)
				{
					if (x[i] < Xmin)
						Xmin = x[i];
					if (y[i] < Ymin)
						Ymin = y[i];
					if (x[i] > Xmax)
						Xmax = x[i];
					if (y[i] > Ymax)
						Ymax = y[i];
				}
			}
			xExt = Xmax - Xmin;
			yExt = Ymax - Ymin;
			rExt = Math.Sqrt(xExt * xExt + yExt * yExt);
			dist1 = 9.9999999E6;
			dist2 = 9.9999999E6;
			distMin = 9.9999999E6;
			indNearest = 0;
			//
			//  find ends of lines closest to point
			//  choose only straight lines (flowlines and polygons)
			for (int j = 1; j <= kLine; j++)
			{
				// Here "straight" means Rad <= 1.0, which is a looser test than the Rad <= 0.0
				// that FindLine uses.
				if (Rad[j] > 1.0)
					continue;
				first = k1[j];
				last = k2[j];
				xExt = x[first] - xx;
				yExt = y[first] - yy;
				dist = Math.Sqrt(xExt * xExt + yExt * yExt);
				// dist1 and dist2 are running minima that carry over between lines. As a result,
				// distNearest is the smallest end distance seen so far, and indNearest moves only
				// when the current line lowers it, which leaves it on the line with the nearest
				// end overall.
				if (dist1 > dist)
					dist1 = dist;
				xExt = x[last] - xx;
				yExt = y[last] - yy;
				dist = Math.Sqrt(xExt * xExt + yExt * yExt);
				if (dist2 > dist)
					dist2 = dist;
				if (dist1 <= dist2)
					distNearest = dist1;
				if (dist2 < dist1)
					distNearest = dist2;
				if (distMin > distNearest)
				{
					distMin = distNearest;
					indNearest = j;
				}
			}
			//
			//  end of line edits
			if (indNearest > 0)
			{
				first = k1[indNearest];
				last = k2[indNearest];
				rd = 0.0;
				xrd = 0.0;
				yrd = 0.0;
				xExt = x[first] - xx;
				yExt = y[first] - yy;
				dist1 = Math.Sqrt(xExt * xExt + yExt * yExt);
				xExt = x[last] - xx;
				yExt = y[last] - yy;
				dist2 = Math.Sqrt(xExt * xExt + yExt * yExt);
				// rTan points from the neighbouring vertex out through the chosen end; ties pick
				// the first point. For example, an end at (0,0) with the next vertex at (1,0)
				// gives Atan2(0, -1) = π, so the probe runs toward -x.
				if (dist1 <= dist2)
				{
					xEnd = x[first];
					yEnd = y[first];
					xExt = xEnd - x[first + 1];
					yExt = yEnd - y[first + 1];
					rTan = Math.Atan2(yExt, xExt);
					if (rTan < 0.0)
					{
						rTan += 2.0 * Pi;
					}
				}
				if (dist2 < dist1)
				{
					xEnd = x[last];
					yEnd = y[last];
					xExt = xEnd - x[last - 1];
					yExt = yEnd - y[last - 1];
					rTan = Math.Atan2(yExt, xExt);
					if (rTan < 0.0)
					{
						rTan += 2.0 * Pi;
					}
				}
				//
				//  find lines tangent to line
				x1 = xEnd;
				y1 = yEnd;
				// The probe segment starts at the line end and runs rExt along rTan.
				x2 = x1 + rExt * Math.Cos(rTan);
				y2 = y1 + rExt * Math.Sin(rTan);
				distTan = 9.9999999E6;
				for (int j = 1; j <= kLine; j++)
				{
					if (j == indNearest)
						continue;
					first = k1[j];
					last = k2[j];
					x2 = x1 + rExt * Math.Cos(rTan);
					y2 = y1 + rExt * Math.Sin(rTan);
					//
					//  find maximum radius of curved line
					if (Rad[j] > 0.0)
					{
						rMax = 0.0;
						for (int i = first; i <= last; i++)
						{
							xExt = x[i] - xEnd;
							yExt = y[i] - yEnd;
							dist = Math.Sqrt(xExt * xExt + yExt * yExt);
							if (dist > rMax)
								rMax = dist;
						}
						if (rMax > 0.0)
						{
							x2 = xEnd + rMax * Math.Cos(rTan);
							y2 = yEnd + rMax * Math.Sin(rTan);
						}
					}
					for (int i = first + 1; i <= last; i++)
					{
						xa = x[i - 1];
						ya = y[i - 1];
						xb = x[i];
						yb = y[i];
						flag = 1;
						// A result of exactly (0,0) is read as no crossing. Among the real
						// crossings, the one nearest the line end becomes xTan, yTan.
						TwoLine(x1, y1, xa, ya, x2, y2, xb, yb, out hh, out kk, ref flag);
						if (hh != 0.0 || kk != 0.0)
						{
							xExt = hh - xEnd;
							yExt = kk - yEnd;
							dist = Math.Sqrt(xExt * xExt + yExt * yExt);
							if (dist < distTan)
							{
								distTan = dist;
								xTan = hh;
								yTan = kk;
							}
						}
					}
				}
			}
			//
			//  find nearest curved line end
			distArc = 9.9999999E6;
			dist1 = 9.9999999E6;
			dist2 = 9.9999999E6;
			indArc = 0;
			// Uses the same running-minimum scheme as the straight scan, but only for lines with
			// Rad > 1.0 and skipping indNearest.
			for (int j = 1; j <= kLine; j++)
			{
				if (Rad[j] <= 1.0)
					continue;
				if (j == indNearest)
					continue;
				first = k1[j];
				last = k2[j];
				xExt = x[first] - xx;
				yExt = y[first] - yy;
				dist = Math.Sqrt(xExt * xExt + yExt * yExt);
				if (dist1 > dist)
					dist1 = dist;
				xExt = x[last] - xx;
				yExt = y[last] - yy;
				dist = Math.Sqrt(xExt * xExt + yExt * yExt);
				if (dist2 > dist)
					dist2 = dist;
				if (dist1 <= dist2)
					distNearest = dist1;
				if (dist2 < dist1)
					distNearest = dist2;
				if (distArc > distNearest)
				{
					distArc = distNearest;
					indArc = j;
				}
			}
			//
			//  extend arc to line
			if (indArc > 0)
			{
				first = k1[indArc];
				last = k2[indArc];
				rd = Rad[indArc];
				xrd = xRad[indArc];
				yrd = yRad[indArc];
				// The arc is copied 0-based into xr[0..nPts] so that in_out can see its points.
				nPts = -1;
				for (int i = first; i <= last; i++)
				{
					nPts++;
					xr[nPts] = x[i];
					yr[nPts] = y[i];
				}
				flag = in_out(nPts, ref xr, ref yr, xrd, yrd);
				//
				//  radii check
				xExt = x[last] - x[first];
				yExt = y[last] - y[first];
				Len = Math.Sqrt(xExt * xExt + yExt * yExt);
				len1 = Math.Abs(2.0 * rd - Len);
				wrk = 0;
				if ((len1 > 0.001) && (flag == 0))
					wrk = 1;
				//
				//  choose end
				xExt = x[first] - xx;
				yExt = y[first] - yy;
				dist1 = Math.Sqrt(xExt * xExt + yExt * yExt);
				xExt = x[last] - xx;
				yExt = y[last] - yy;
				dist2 = Math.Sqrt(xExt * xExt + yExt * yExt);
				// xList[0] is the end nearer the pick and xList[2] is the other end; on a tie, the
				// first point counts as nearer.
				if (dist1 <= dist2)
				{
					xList[0] = x[first];
					yList[0] = y[first];
					xList[2] = x[last];
					yList[2] = y[last];
				}
				if (dist2 < dist1)
				{
					xList[0] = x[last];
					yList[0] = y[last];
					xList[2] = x[first];
					yList[2] = y[first];
				}
				//
				//  mid point on arc
				mid = (first + last) / 2;
				xs = x[mid];
				ys = y[mid];
				xExt = xrd - xs;
				yExt = yrd - ys;
				r = Math.Atan2(yExt, xExt);
				if (r < 0.0)
				{
					r += 2.0 * Pi;
				}
				xList[1] = xrd + rd * Math.Cos(r);
				yList[1] = yrd + rd * Math.Sin(r);
				flag = wrk;
				// This call overwrites rd, xrd, yrd and xr, yr, and the loops below read
				// xr[0..nArc] as the new arc.
				Arc_3Pnt(xList, yList, out rd, out xrd, out yrd, out nArc, ref xr, ref yr, ref flag);
				wrk = flag;
				//
				//  clip arc to closest line
				distClip = 9.9999999E6;
				indTan = 0;
				for (int j = 1; j <= kLine; j++)
				{
					if (j == indArc)
						continue;
					first = k1[j];
					last = k2[j];
					for (int i = first + 1; i <= last; i++)
					{
						xa = x[i - 1];
						ya = y[i - 1];
						xb = x[i];
						yb = y[i];
						for (int k = 1; k <= nArc; k++)
						{
							x1 = xr[k - 1];
							y1 = yr[k - 1];
							x2 = xr[k];
							y2 = yr[k];
							flag = 1;
							TwoLine(x1, y1, xa, ya, x2, y2, xb, yb, out hh, out kk, ref flag);
							if (hh != 0.0 || kk != 0.0)
							{
								xExt = xList[0] - hh;
								yExt = yList[0] - kk;
								dist = Math.Sqrt(xExt * xExt + yExt * yExt);
								if (dist < distClip)
								{
									distClip = dist;
									indTan = k;
									xs = hh;
									ys = kk;
								}
							}
						}
					}
				}
				// The crossing replaces xr[indTan], and points after it are dropped. An indTan of
				// 0, from no crossing, leaves xp and kp as they were.
				if (indTan > 0)
				{
					kp = indTan;
					xr[indTan] = xs;
					yr[indTan] = ys;
					for (int i = 0; i <= kp; i++)
					{
						xp[i] = xr[i];
						yp[i] = yr[i];
					}
					xs = xp[kp];
					ys = yp[kp];
				}
			}
			//
			//  no straight line end found
			if (indNearest == 0)
				return;
			//
			//  extend straight line to tangent point
			if (distMin < distArc && (xTan != 0.0 || yTan != 0.0))
			{
				kp = 1;
				xp[0] = xEnd;
				yp[0] = yEnd;
				xp[1] = xTan;
				yp[1] = yTan;
				rd = 0.0;
				xrd = 0.0;
				yrd = 0.0;
				xs = xTan;
				ys = yTan;
			}
		}
		/// <summary>
		/// Searches for the center of an arc of radius RadArc that touches two circles, returning
		/// that center and the two touch points. iType 1 makes the arc enclose both circles,
		/// touching their far sides, while iType 2 keeps it outside both, touching their near
		/// sides. Centers closer than 0.001, an arc that is too small, another iType or a failure
		/// to converge all leave every output zero.
		/// </summary>
		static public void ArcTangent(int iType, double RadArc, double Rad1, double xc1, double yc1, double Rad2, double xc2, double yc2, out double xArc, out double yArc, out double xh, out double yh, out double xk, out double yk)
		{
			double x1, x2, y1, y2, Len, sep, Pi, twoPi, rTan, mid, xCen, yCen;
			double ri, rj, diffij, diffik, ai, aj;
			int numTry;
			Pi = 3.1415926;
			twoPi = 2.0 * Pi;
			x1 = y1 = x2 = y2 = Len = sep = rTan = mid = xCen = yCen = 0.0;
			ri = rj = diffij = diffik = ai = aj = 0.0;
			numTry = 0;
			xArc = yArc = 0.0;
			xh = yh = xk = yk = 0.0;
			x1 = xc2 - xc1;
			y1 = yc2 - yc1;
			Len = Math.Sqrt(x1 * x1 + y1 * y1);
			if (Len < 0.001)
				return;
			//  angle between centers
			rTan = Math.Atan2(y1, x1);
			if (rTan < 0.0)
				rTan += twoPi;
			if (iType == 1)
			{
				// sep spans from the far side of circle 1 to the far side of circle 2 along the
				// line of centers, and the arc's diameter must cover it.
				sep = Math.Sqrt(x1 * x1 + y1 * y1) + Rad1 + Rad2;
				if (RadArc < 0.5 * sep)
					return;
				// Only exact equality takes this branch; values that are merely close go to the
				// search instead. For c1 = (0,0), Rad1 = 1, c2 = (4,0), Rad2 = 1 and RadArc = 3,
				// sep = 6, so h = (-1,0), k = (5,0) and the center is (2,0).
				if (sep == 2.0 * RadArc)
				{
					x1 = xc1 - Rad1 * Math.Cos(rTan);
					y1 = yc1 - Rad1 * Math.Sin(rTan);
					x2 = xc2 + Rad2 * Math.Cos(rTan);
					y2 = yc2 + Rad2 * Math.Sin(rTan);
					xh = x1;
					yh = y1;
					xk = x2;
					yk = y2;
					xArc = 0.5 * (x1 + x2);
					yArc = 0.5 * (y1 + y2);
					return;
				}
				x1 = 0.5 * (xc1 + xc2);
				y1 = 0.5 * (yc1 + yc2);
				// The search starts from the midpoint of the centers, moved RadArc/2 at a right
				// angle to the line joining them.
				mid = rTan + 0.5 * Pi;
				if (mid >= twoPi)
				{
					mid -= twoPi;
				}
				//  point on perpendicular bisector
				xCen = x1 + 0.5 * RadArc * Math.Cos(mid);
				yCen = y1 + 0.5 * RadArc * Math.Sin(mid);
				// Convert.ToInt32 rounds to the nearest integer, so RadArc = 3 gives 30 and the
				// loop makes 31 passes.
				numTry = Convert.ToInt32(10.0 * RadArc + 1.0E-6);
				for (int i = 0; i <= numTry; i++)
				{
					//   angle of arc center to middle c1
					x1 = xc1 - xCen;
					y1 = yc1 - yCen;
					Len = Math.Sqrt(x1 * x1 + y1 * y1);
					if (Len < 0.001)
						continue;
					ai = Math.Atan2(y1, x1);
					if (ai < 0.0)
					{
						ai += twoPi;
					}
					//   distance to circle
					ri = Math.Sqrt(x1 * x1 + y1 * y1) + Rad1;
					//   angle of arc center to middle c2
					x1 = xc2 - xCen;
					y1 = yc2 - yCen;
					Len = Math.Sqrt(x1 * x1 + y1 * y1);
					if (Len < 0.001)
						continue;
					aj = Math.Atan2(y1, x1);
					if (aj < 0.0)
					{
						aj += twoPi;
					}
					//   distance to circle
					rj = Math.Sqrt(x1 * x1 + y1 * y1) + Rad2;
					//   center on arc, got soln
					diffij = Math.Abs(ri - rj);
					// A solution is accepted when ri and rj agree within 0.002 and their mean is
					// within 0.002 of RadArc. The touch points then lie along ai and aj.
					if (diffij < 0.002)
					{
						diffik = Math.Abs(RadArc - 0.5 * (ri + rj));
						if (diffik < 0.002)
						{
							xh = xc1 + Rad1 * Math.Cos(ai);
							yh = yc1 + Rad1 * Math.Sin(ai);
							xk = xc2 + Rad2 * Math.Cos(aj);
							yk = yc2 + Rad2 * Math.Sin(aj);
							xArc = xCen;
							yArc = yCen;
							return;
						}
						//  slide center to common center
						if (ri > RadArc)
						{
							diffij = ri - RadArc;
							xCen = xCen + diffij * Math.Cos(ai);
							yCen = yCen + diffij * Math.Sin(ai);
						}
						if (ri < RadArc)
						{
							diffij = RadArc - ri;
							xCen = xCen - diffij * Math.Cos(ai);
							yCen = yCen - diffij * Math.Sin(ai);
						}
						if (rj > RadArc)
						{
							diffij = rj - RadArc;
							xCen = xCen + diffij * Math.Cos(aj);
							yCen = yCen + diffij * Math.Sin(aj);
						}
						if (rj < RadArc)
						{
							diffij = RadArc - rj;
							xCen = xCen - diffij * Math.Cos(aj);
							yCen = yCen - diffij * Math.Sin(aj);
						}
					}
					//   move center to match desired arc
					else
					{
						if (ri > RadArc)
						{
							diffij = ri - RadArc;
							xCen = xCen + diffij * Math.Cos(ai);
							yCen = yCen + diffij * Math.Sin(ai);
						}
						if (ri < RadArc)
						{
							diffij = RadArc - ri;
							xCen = xCen - diffij * Math.Cos(ai);
							yCen = yCen - diffij * Math.Sin(ai);
						}
						if (rj > RadArc)
						{
							diffij = rj - RadArc;
							xCen = xCen + diffij * Math.Cos(aj);
							yCen = yCen + diffij * Math.Sin(aj);
						}
						if (rj < RadArc)
						{
							diffij = RadArc - rj;
							xCen = xCen - diffij * Math.Cos(aj);
							yCen = yCen - diffij * Math.Sin(aj);
						}
					}
				}
			}
			if (iType == 2)
			{
				// x1 and y1 still hold c2 - c1 here. sep is the gap between the circles: for c1 =
				// (0,0), c2 = (6,0) and radii of 1, sep = 4, and RadArc = 2 gives h = (1,0), k =
				// (5,0) and a center at (3,0).
				sep = Math.Sqrt(x1 * x1 + y1 * y1) - Rad1 - Rad2;
				if (RadArc < 0.5 * sep)
					return;
				if (sep == 2.0 * RadArc)
				{
					x1 = xc1 + Rad1 * Math.Cos(rTan);
					y1 = yc1 + Rad1 * Math.Sin(rTan);
					x2 = xc2 - Rad2 * Math.Cos(rTan);
					y2 = yc2 - Rad2 * Math.Sin(rTan);
					xh = x1;
					yh = y1;
					xk = x2;
					yk = y2;
					xArc = 0.5 * (x1 + x2);
					yArc = 0.5 * (y1 + y2);
					return;
				}
				x1 = 0.5 * (xc1 + xc2);
				y1 = 0.5 * (yc1 + yc2);
				mid = rTan + 0.5 * Pi;
				if (mid >= twoPi)
				{
					mid -= twoPi;
				}
				//  point on perpendicular bisector
				xCen = x1 + 0.5 * RadArc * Math.Cos(mid);
				yCen = y1 + 0.5 * RadArc * Math.Sin(mid);
				numTry = Convert.ToInt32(10.0 * RadArc + 1.0E-6);
				for (int i = 0; i <= numTry; i++)
				{
					//   angle of arc center to middle c1
					x1 = xc1 - xCen;
					y1 = yc1 - yCen;
					Len = Math.Sqrt(x1 * x1 + y1 * y1);
					if (Len < 0.001)
						continue;
					ai = Math.Atan2(y1, x1);
					if (ai < 0.0)
					{
						ai += twoPi;
					}
					//   distance to circle
					ri = Math.Sqrt(x1 * x1 + y1 * y1) - Rad1;
					//   angle of arc center to middle c2
					x1 = xc2 - xCen;
					y1 = yc2 - yCen;
					Len = Math.Sqrt(x1 * x1 + y1 * y1);
					if (Len < 0.001)
						continue;
					aj = Math.Atan2(y1, x1);
					if (aj < 0.0)
					{
						aj += twoPi;
					}
					//   distance to circle
					rj = Math.Sqrt(x1 * x1 + y1 * y1) - Rad2;
					//   center on arc, got soln
					diffij = Math.Abs(ri - rj);
					if (diffij < 0.002)
					{
						diffik = Math.Abs(RadArc - 0.5 * (ri + rj));
						if (diffik < 0.002)
						{
							// The touch points lie on each circle's side that faces the arc
							// center, opposite ai and aj.
							xh = xc1 - Rad1 * Math.Cos(ai);
							yh = yc1 - Rad1 * Math.Sin(ai);
							xk = xc2 - Rad2 * Math.Cos(aj);
							yk = yc2 - Rad2 * Math.Sin(aj);
							xArc = xCen;
							yArc = yCen;
							return;
						}
						//  slide center to common center
						if (ri > RadArc)
						{
							diffij = ri - RadArc;
							xCen = xCen + diffij * Math.Cos(ai);
							yCen = yCen + diffij * Math.Sin(ai);
						}
						if (ri < RadArc)
						{
							diffij = RadArc - ri;
							xCen = xCen - diffij * Math.Cos(ai);
							yCen = yCen - diffij * Math.Sin(ai);
						}
						if (rj > RadArc)
						{
							diffij = rj - RadArc;
							xCen = xCen + diffij * Math.Cos(aj);
							yCen = yCen + diffij * Math.Sin(aj);
						}
						if (rj < RadArc)
						{
							diffij = RadArc - rj;
							xCen = xCen - diffij * Math.Cos(aj);
							yCen = yCen - diffij * Math.Sin(aj);
						}
					}
					//   move center to match desired arc
					else
					{
						if (ri > RadArc)
						{
							diffij = ri - RadArc;
							xCen = xCen + diffij * Math.Cos(ai);
							yCen = yCen + diffij * Math.Sin(ai);
						}
						if (ri < RadArc)
						{
							diffij = RadArc - ri;
							xCen = xCen - diffij * Math.Cos(ai);
							yCen = yCen - diffij * Math.Sin(ai);
						}
						if (rj > RadArc)
						{
							diffij = rj - RadArc;
							xCen = xCen + diffij * Math.Cos(aj);
							yCen = yCen + diffij * Math.Sin(aj);
						}
						if (rj < RadArc)
						{
							diffij = RadArc - rj;
							xCen = xCen - diffij * Math.Cos(aj);
							yCen = yCen - diffij * Math.Sin(aj);
						}
					}
				}
			}
		}
		/// <summary>
		/// Finds the line whose first or last point lies nearest the pick and copies it 0-based
		/// into xp[0..kp]. indLine is that line, and nInd is the index in xp of the nearer end.
		/// </summary>
		static public void FindEndLine(double xx, double yy, int kLine, ref int[] k1, ref int[] k2, ref double[] x, ref double[] y, out int kp, ref double[] xp, ref double[] yp, out int indLine, out int nInd)
		{
			int first, last, nPts, limit;
			double dist, distMin;
			double x2, y2;
			int indNearest;
			kp = 0;
			indLine = 0;
			nInd = 0;
			dist = distMin = 0.0;
			x2 = y2 = 0.0;
			indNearest = 0;
			nPts = last = first = 0;
			//
			//  check array sizes
			limit = 999999;
			intArray(k1, ref limit);
			intArray(k2, ref limit);
			if (kLine > limit)
			{
				MessageBox.Show("Index array FindEndLine");
				return;
			}
			limit = 999999;
			nPts = k2[kLine];
			doubleArray(x, ref limit);
			doubleArray(y, ref limit);
			doubleArray(xp, ref limit);
			doubleArray(yp, ref limit);
			if (nPts > limit)
			{
				MessageBox.Show("Index array FindEndLine");
				return;
			}
			nPts = 0;
			distMin = 9.9999999E6;
			//
			//  find ends of lines closest to point
			for (int j = 1; j <= kLine; j++)
			{
				first = k1[j];
				last = k2[j];
				x2 = x[first] - xx;
				y2 = y[first] - yy;
				dist = Math.Sqrt(x2 * x2 + y2 * y2);
				// Strict comparisons mean that on a tie the earlier line wins, and within a line
				// the first point wins.
				if (distMin > dist)
				{
					distMin = dist;
					indNearest = j;
				}
				x2 = x[last] - xx;
				y2 = y[last] - yy;
				dist = Math.Sqrt(x2 * x2 + y2 * y2);
				if (distMin > dist)
				{
					distMin = dist;
					indNearest = j;
				}
			}
			//
			//  find closest vertex
			if (indNearest > 0)
			{
				indLine = indNearest;
				first = k1[indNearest];
				last = k2[indNearest];
				nPts = -1;
				for (int i = first; i <= last; i++)
				{
					nPts++;
					xp[nPts] = x[i];
					yp[nPts] = y[i];
				}
				kp = nPts;
				x2 = xp[0] - xx;
				y2 = yp[0] - yy;
				dist = Math.Sqrt(x2 * x2 + y2 * y2);
				x2 = xp[nPts] - xx;
				y2 = yp[nPts] - yy;
				distMin = Math.Sqrt(x2 * x2 + y2 * y2);
				// nInd stays 0 when the first point is nearer or equally near, and becomes kp only
				// when the last point is strictly nearer.
				nInd = 0;
				if (distMin < dist)
					nInd = kp;
			}
		}
	}
}
