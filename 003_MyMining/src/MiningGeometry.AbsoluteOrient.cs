/*
 * Survey and image-geometry routines. They locate a point from observed angles or distances, sort
 * points, draw rotated labels, convert packed degree-minute-second values to radians, correct
 * image coordinates (mark fitting, radial distortion, earth curvature, refraction), pick an axis
 * pairing for an oriented point set, and list that set's differences from control points. Inverse
 * and AngularResect convert their angles with GradianToRadian; the resection methods then build
 * rays or offsets and hand them to TwoLine or Triangle. Inverse, PhotoCorrect, AbsOrient and
 * DifCoord first pass their arrays to the doubleArray, stringArray or intArray helpers to get a
 * limit, and show a message box and return when a count exceeds it. Other failures leave outputs
 * at zero or set iCond; DifCoord takes arrays shaped like AbsOrient's Fin output.
 */
using System;

namespace MyMining
{
	internal partial class MiningGeometry
	{
		/// <summary>
		/// Locates an unknown point from three directions observed at it toward the known points
		/// (x[i], y[i]), i = 0..2. dir holds packed degree-minute-second readings. The two included
		/// angles between consecutive directions drive line constructions around the base from
		/// point 2 to point 0. The result is the midpoint of two crossings returned by TwoLine.
		/// When a check fails, xt and yt stay 0.
		/// </summary>
		public static void Inverse(double[] x, double[] y, double[] dir, out double xt, out double yt)
		{
			double xCross1 = 0.0;
			double yCross1 = 0.0;
			double xCross2 = 0.0;
			double yCross2 = 0.0;
			double pi;
			double twoPi;
			double baseLength;
			double baseAzimuth;
			double angle1;
			double angle2;
			double[] angles = new double[5];
			double xStart;
			double yStart;
			double xEnd;
			double yEnd;
			double xDir1;
			double yDir1;
			double xDir2;
			double yDir2;
			double dx;
			double dy;
			double dist;
			double azimuth;
			double azimuth2;
			double targetAzimuth;
			double angleSum;
			xt = 0.0;
			yt = 0.0;
			pi = 3.141592654;
			twoPi = 2.0 * pi;
			int lineFlag = 0;
			int index;
			int lastIndex = 2;
			int arrayLength = 999999;
			// The doubleArray calls leave their result in arrayLength. After subtracting 3 it must
			// still be at least 2, the last index read here; otherwise a message box is shown and
			// the method returns with zero outputs.
			doubleArray(x, ref arrayLength);
			doubleArray(y, ref arrayLength);
			doubleArray(dir, ref arrayLength);
			arrayLength -= 3;
			if (lastIndex > arrayLength)
			{
				System.Windows.Forms.MessageBox.Show("Index array Inverse");
				return;
			}
			index = 0;
			while (index <= lastIndex)
			{
				angles[index] = GradianToRadian(dir[index]);
				index++;
			}
			// Readings are made to increase by adding a full turn where they wrap. For example,
			// readings of 350° and 10° become 350° and 370°, so angle1 is 20° rather than −340°.
			if (angles[1] < angles[0])
			{
				angles[1] += twoPi;
			}
			if (angles[2] < angles[1])
			{
				angles[2] += twoPi;
			}
			angle1 = angles[1] - angles[0];
			angle2 = angles[2] - angles[1];
			dx = x[0] - x[2];
			dy = y[0] - y[2];
			dist = System.Math.Sqrt(dx * dx + dy * dy);
			// Points 0 and 2 closer than 0.005 give no usable base, so the method returns with (0,
			// 0).
			if (dist < 0.005)
			{
				return;
			}
			baseAzimuth = System.Math.Atan2(dy, dx);
			if (baseAzimuth < 0.0)
			{
				baseAzimuth += twoPi;
			}
			baseLength = System.Math.Sqrt(dx * dx + dy * dy);
			// When angleSum is exactly pi, neither branch below runs, both crossings stay 0, and
			// the result is (0, 0). The two branches differ only in the azimuths of the first two
			// construction rays; all later steps are the same.
			angleSum = angle1 + angle2;
			if (angleSum > pi)
			{
				xStart = x[0];
				yStart = y[0];
				xEnd = x[2];
				yEnd = y[2];
				// First pass: rays of length baseLength start from point 0 at baseAzimuth + angle2
				// and from point 2 at baseAzimuth + pi − angle1, each folded into [0, 2π). Their
				// TwoLine crossing is a provisional point.
				azimuth = baseAzimuth + angle2;
				if (azimuth >= twoPi)
				{
					azimuth -= twoPi;
				}
				xDir1 = xStart + baseLength * System.Math.Cos(azimuth);
				yDir1 = yStart + baseLength * System.Math.Sin(azimuth);
				azimuth2 = baseAzimuth + pi - angle1;
				if (azimuth2 >= twoPi)
				{
					azimuth2 -= twoPi;
				}
				if (azimuth2 < 0.0)
				{
					azimuth2 += twoPi;
				}
				xDir2 = xEnd + baseLength * System.Math.Cos(azimuth2);
				yDir2 = yEnd + baseLength * System.Math.Sin(azimuth2);
				lineFlag = 0;
				TwoLine(xStart, yStart, xEnd, yEnd, xDir1, yDir1, xDir2, yDir2, out xCross1, out yCross1, ref lineFlag);
				// The direction from the provisional crossing to point 1 sets targetAzimuth. If
				// point 1 lies within 0.005 of that crossing, the method returns with (0, 0).
				dx = x[1] - xCross1;
				dy = y[1] - yCross1;
				dist = System.Math.Sqrt(dx * dx + dy * dy);
				if (dist < 0.005)
				{
					return;
				}
				targetAzimuth = System.Math.Atan2(dy, dx);
				if (targetAzimuth < 0.0)
				{
					targetAzimuth += twoPi;
				}
				// Two refined crossings follow: one built from point 0 using targetAzimuth +
				// angle1, one from point 2 using targetAzimuth − angle2. Both calls pass the
				// provisional crossing and point 1 as TwoLine's other pair of arguments. xCross1
				// is overwritten before xCross2 is computed.
				azimuth = targetAzimuth + angle1;
				if (azimuth > twoPi)
				{
					azimuth -= twoPi;
				}
				xDir1 = xStart - baseLength * System.Math.Cos(azimuth);
				yDir1 = yStart - baseLength * System.Math.Sin(azimuth);
				xEnd = xCross1;
				yEnd = yCross1;
				xDir2 = x[1];
				yDir2 = y[1];
				lineFlag = 0;
				TwoLine(xStart, yStart, xEnd, yEnd, xDir1, yDir1, xDir2, yDir2, out xCross1, out yCross1, ref lineFlag);
				azimuth2 = targetAzimuth - angle2;
				if (azimuth2 < 0.0)
				{
					azimuth2 += twoPi;
				}
				xStart = x[2];
				yStart = y[2];
				xDir1 = xStart - baseLength * System.Math.Cos(azimuth2);
				yDir1 = yStart - baseLength * System.Math.Sin(azimuth2);
				lineFlag = 0;
				TwoLine(xStart, yStart, xEnd, yEnd, xDir1, yDir1, xDir2, yDir2, out xCross2, out yCross2, ref lineFlag);
			}
			// Same procedure for a sum below pi; only the initial azimuths change, to baseAzimuth
			// + angle2 − pi from point 0 and baseAzimuth − angle1 from point 2.
			if (angleSum < pi)
			{
				xStart = x[0];
				yStart = y[0];
				xEnd = x[2];
				yEnd = y[2];
				azimuth = baseAzimuth + angle2 - pi;
				if (azimuth >= twoPi)
				{
					azimuth -= twoPi;
				}
				if (azimuth < 0.0)
				{
					azimuth += twoPi;
				}
				xDir1 = xStart + baseLength * System.Math.Cos(azimuth);
				yDir1 = yStart + baseLength * System.Math.Sin(azimuth);
				azimuth2 = baseAzimuth - angle1;
				if (azimuth2 >= twoPi)
				{
					azimuth2 -= twoPi;
				}
				if (azimuth2 < 0.0)
				{
					azimuth2 += twoPi;
				}
				xDir2 = xEnd + baseLength * System.Math.Cos(azimuth2);
				yDir2 = yEnd + baseLength * System.Math.Sin(azimuth2);
				lineFlag = 0;
				TwoLine(xStart, yStart, xEnd, yEnd, xDir1, yDir1, xDir2, yDir2, out xCross1, out yCross1, ref lineFlag);
				dx = x[1] - xCross1;
				dy = y[1] - yCross1;
				dist = System.Math.Sqrt(dx * dx + dy * dy);
				if (dist < 0.005)
				{
					return;
				}
				targetAzimuth = System.Math.Atan2(dy, dx);
				if (targetAzimuth < 0.0)
				{
					targetAzimuth += twoPi;
				}
				azimuth = targetAzimuth + angle1;
				if (azimuth > twoPi)
				{
					azimuth -= twoPi;
				}
				xDir1 = xStart - baseLength * System.Math.Cos(azimuth);
				yDir1 = yStart - baseLength * System.Math.Sin(azimuth);
				xEnd = xCross1;
				yEnd = yCross1;
				xDir2 = x[1];
				yDir2 = y[1];
				lineFlag = 0;
				TwoLine(xStart, yStart, xEnd, yEnd, xDir1, yDir1, xDir2, yDir2, out xCross1, out yCross1, ref lineFlag);
				azimuth2 = targetAzimuth - angle2;
				if (azimuth2 < 0.0)
				{
					azimuth2 += twoPi;
				}
				xStart = x[2];
				yStart = y[2];
				xDir1 = xStart - baseLength * System.Math.Cos(azimuth2);
				yDir1 = yStart - baseLength * System.Math.Sin(azimuth2);
				lineFlag = 0;
				TwoLine(xStart, yStart, xEnd, yEnd, xDir1, yDir1, xDir2, yDir2, out xCross2, out yCross2, ref lineFlag);
			}
			// Averaging the two refined crossings gives the final point.
			xt = 0.5 * (xCross1 + xCross2);
			yt = 0.5 * (yCross1 + yCross2);
		}

		/// <summary>
		/// Computes a point from the angles ang1 at A (xa, ya) and ang2 at B (xb, yb), both packed
		/// degree-minute-second values measured from the base A→B. With iParam 1 the ray at A turns
		/// toward increasing Atan2 angle; iParam 2 mirrors both rays to the other side of the base.
		/// Any other iParam leaves both ray end points at the origin.
		/// </summary>
		public static void AngularResect(int iParam, double xa, double ya, double xb, double yb, double ang1, double ang2, out double xt, out double yt)
		{
			int lineFlag = 0;
			xt = 0.0;
			yt = 0.0;
			double pi;
			double dx;
			double dy;
			double baseLength;
			double baseAzimuth;
			double azimuth;
			double xCross;
			double yCross;
			double angle1Rad;
			double angle2Rad;
			double xDir1 = 0.0;
			double yDir1 = 0.0;
			double xDir2 = 0.0;
			double yDir2 = 0.0;
			pi = 3.1415926;
			if (double.IsNaN(xa) || double.IsNaN(ya) || double.IsNaN(xb) || double.IsNaN(yb))
			{
				System.Windows.Forms.MessageBox.Show("Problem of data-AngularResect");
				return;
			}
			if (double.IsNaN(ang1) || double.IsNaN(ang2))
			{
				System.Windows.Forms.MessageBox.Show("Problem of data-AngularResect");
				return;
			}
			// A zero angle returns (0, 0) without a message, while NaN in any input shows a
			// message first.
			if (ang1 == 0.0 || ang2 == 0.0)
			{
				return;
			}
			dx = xb - xa;
			dy = yb - ya;
			baseLength = System.Math.Sqrt(dx * dx + dy * dy);
			baseAzimuth = System.Math.Atan2(dy, dx);
			if (baseAzimuth < 0.0)
			{
				baseAzimuth += 2.0 * pi;
			}
			angle1Rad = GradianToRadian(ang1);
			angle2Rad = GradianToRadian(ang2);
			if (iParam == 1)
			{
				// The ray from A runs at baseAzimuth + ang1, and the ray from B at baseAzimuth +
				// pi − ang2, pointing back along the base, so both lie on the same side. Example:
				// A (0, 0), B (10, 0), ang1 = ang2 = 45°: the rays run at 45° and 135° and meet at
				// (5, 5).
				azimuth = baseAzimuth + angle1Rad;
				if (azimuth >= 2.0 * pi)
				{
					azimuth -= 2.0 * pi;
				}
				xDir1 = xa + baseLength * System.Math.Cos(azimuth);
				yDir1 = ya + baseLength * System.Math.Sin(azimuth);
				azimuth = baseAzimuth + pi - angle2Rad;
				if (azimuth >= 2.0 * pi)
				{
					azimuth -= 2.0 * pi;
				}
				if (azimuth < 0.0)
				{
					azimuth += 2.0 * pi;
				}
				xDir2 = xb + baseLength * System.Math.Cos(azimuth);
				yDir2 = yb + baseLength * System.Math.Sin(azimuth);
			}
			if (iParam == 2)
			{
				azimuth = baseAzimuth - angle1Rad;
				if (azimuth < 0.0)
				{
					azimuth += 2.0 * pi;
				}
				xDir1 = xa + baseLength * System.Math.Cos(azimuth);
				yDir1 = ya + baseLength * System.Math.Sin(azimuth);
				azimuth = baseAzimuth - pi + angle2Rad;
				if (azimuth >= 2.0 * pi)
				{
					azimuth -= 2.0 * pi;
				}
				if (azimuth < 0.0)
				{
					azimuth += 2.0 * pi;
				}
				xDir2 = xb + baseLength * System.Math.Cos(azimuth);
				yDir2 = yb + baseLength * System.Math.Sin(azimuth);
			}
			lineFlag = 0;
			// lineFlag is reset to 0 before TwoLine, which takes it by ref; the crossing TwoLine
			// returns becomes the result.
			TwoLine(xa, ya, xb, yb, xDir1, yDir1, xDir2, yDir2, out xCross, out yCross, ref lineFlag);
			xt = xCross;
			yt = yCross;
		}

		/// <summary>
		/// Places a point at distance dist1 from (x1, y1) and dist2 from (x2, y2), i.e. at a
		/// crossing of two circles. Triangle splits the answer into a distance along the base and a
		/// distance perpendicular to it. iParam 1 puts the point on the +90° side of the base
		/// direction and iParam 2 on the −90° side; any other value leaves the perpendicular
		/// azimuth at 0.
		/// </summary>
		public static void LinearResect(int iParam, double x1, double y1, double x2, double y2, double dist1, double dist2, out double xt, out double yt)
		{
			xt = 0.0;
			yt = 0.0;
			double pi;
			double baseLength = 0.0;
			double dx;
			double dy;
			double baseAzimuth;
			double perpAzimuth = 0.0;
			double along;
			double across;
			pi = 3.1415926;
			if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
			{
				System.Windows.Forms.MessageBox.Show("Problem of data-LinearResect");
				return;
			}
			if (double.IsNaN(dist1) || double.IsNaN(dist2))
			{
				System.Windows.Forms.MessageBox.Show("Problem of data-LinearResect");
				return;
			}
			if (dist1 == 0.0 || dist2 == 0.0)
			{
				return;
			}
			dx = x2 - x1;
			dy = y2 - y1;
			baseLength = System.Math.Sqrt(dx * dx + dy * dy);
			baseAzimuth = System.Math.Atan2(dy, dx);
			if (baseAzimuth < 0.0)
			{
				baseAzimuth += 2.0 * pi;
			}
			// If the base is at least the sum of the two distances, the circles cannot meet in two
			// points, so the outputs stay (0, 0).
			if (baseLength >= dist1 + dist2)
			{
				return;
			}
			if (iParam == 1)
			{
				perpAzimuth = baseAzimuth + 0.5 * pi;
				if (perpAzimuth >= 2.0 * pi)
				{
					perpAzimuth -= 2.0 * pi;
				}
			}
			if (iParam == 2)
			{
				perpAzimuth = baseAzimuth - 0.5 * pi;
				if (perpAzimuth < 0.0)
				{
					perpAzimuth += 2.0 * pi;
				}
			}
			// Example: points (0, 0) and (10, 0), dist1 = 6, dist2 = 8, iParam 1. Triangle gives
			// along 3.6 and across 4.8, so the result is (3.6, 4.8), which is 6 from the first
			// point and 8 from the second.
			Triangle(baseLength, dist1, dist2, out along, out across);
			xt = x1 + along * System.Math.Cos(baseAzimuth) + across * System.Math.Cos(perpAzimuth);
			yt = y1 + along * System.Math.Sin(baseAzimuth) + across * System.Math.Sin(perpAzimuth);
		}

		/// <summary>
		/// Sorts entries 0 through k inclusive (k + 1 of them) in ascending order of r with an
		/// exchange sort, moving x and y with each r so the triples stay together. Each outer pass
		/// puts the smallest remaining r at position outer, and equal values are never swapped.
		/// Example: r = {5, 2, 9} with k = 2 becomes {2, 5, 9}.
		/// </summary>
		public static void OrderPnt(int k, ref double[] x, ref double[] y, ref double[] r)
		{
			int outer;
			int inner;
			double tempR;
			double tempX;
			double tempY;
			outer = 0;
			while (outer < k)
			{
				inner = outer + 1;
				while (inner <= k)
				{
					if (r[outer] > r[inner])
					{
						tempR = r[outer];
						tempX = x[outer];
						tempY = y[outer];
						r[outer] = r[inner];
						x[outer] = x[inner];
						y[outer] = y[inner];
						r[inner] = tempR;
						x[inner] = tempX;
						y[inner] = tempY;
					}
					inner++;
				}
				outer++;
			}
		}

		/// <summary>
		/// Draws tText rotated by angle degrees about (x, y), over a white bar drawn in the same
		/// direction. The bar is tText.Length × hText long and hText / 2 wide, using integer
		/// division (hText 5 gives width 2).
		/// </summary>
		public static void RotText(System.Windows.Forms.PaintEventArgs e, string tText, int x, int y, int hText, int angle, System.Drawing.SolidBrush iColor, int iParam)
		{
			double angleRad = 0.0;
			double pi = 3.1415926;
			int xStart;
			int yStart;
			int xEnd;
			int yEnd;
			System.Drawing.Graphics graphics = e.Graphics;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			System.Drawing.Font font = new System.Drawing.Font("Arial", (float)hText, System.Drawing.FontStyle.Regular);
			System.Drawing.Point location = new System.Drawing.Point(x, y);
			// Angles strictly between 90 and 270 are turned by 180 so the text never reads upside
			// down: 100 becomes 280, 200 becomes 20, and 180 becomes 0, while 90 and 270 are kept.
			if (angle > 90 && angle < 180)
			{
				angle += 180;
			}
			if (angle >= 180 && angle < 270)
			{
				angle -= 180;
			}
			angleRad = (double)angle * pi / 180.0;
			// The bar's end points lie half the estimated text width on either side of (x, y)
			// along the rotated direction, with each character taken as hText wide.
			xStart = x - System.Convert.ToInt32(0.5 * (double)tText.Length * (double)hText * System.Math.Cos(angleRad));
			yStart = y - System.Convert.ToInt32(0.5 * (double)tText.Length * (double)hText * System.Math.Sin(angleRad));
			xEnd = x + System.Convert.ToInt32(0.5 * (double)tText.Length * (double)hText * System.Math.Cos(angleRad));
			yEnd = y + System.Convert.ToInt32(0.5 * (double)tText.Length * (double)hText * System.Math.Sin(angleRad));
			System.Drawing.Point startPoint = new System.Drawing.Point(xStart, yStart);
			System.Drawing.Point endPoint = new System.Drawing.Point(xEnd, yEnd);
			System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.White);
			pen.Width = hText / 2;
			graphics.DrawLine(pen, startPoint, endPoint);
			// The origin is moved to (x, y) and rotated, so the string is drawn at (0, 0) in that
			// frame. The two calls after drawing undo these steps in reverse order, returning the
			// Graphics to its previous transform.
			graphics.TranslateTransform((float)location.X, (float)location.Y);
			graphics.RotateTransform((float)angle);
			// iParam 0 starts the text at (x, y), 1 centres it there, and 2 or more draws only the
			// bar. Negative values keep the StringFormat default alignment.
			if (iParam < 2)
			{
				System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoClip);
				if (iParam == 0)
				{
					format.Alignment = System.Drawing.StringAlignment.Near;
				}
				if (iParam == 1)
				{
					format.Alignment = System.Drawing.StringAlignment.Center;
				}
				format.LineAlignment = System.Drawing.StringAlignment.Center;
				graphics.DrawString(tText, font, iColor, 0f, 0f, format);
				format.Dispose();
			}
			graphics.RotateTransform((float)(-angle));
			graphics.TranslateTransform((float)(-location.X), (float)(-location.Y));
			font.Dispose();
			pen.Dispose();
		}

		/// <summary>
		/// Reads the value as packed degrees, minutes and seconds (DDDMMSS.s) and returns radians.
		/// Example: 1234530 gives totalMinutes 12345, degrees 123, minutes 45 and seconds 30, i.e.
		/// 123°45′30″. Seconds keep any fraction, while degrees and minutes are truncated toward
		/// zero.
		/// </summary>
		public static double GradianToRadian(double gra)
		{
			double pi;
			double radPerDegree;
			double radPerMinute;
			double radPerSecond;
			pi = 3.141592654;
			radPerDegree = pi / 180.0;
			radPerMinute = radPerDegree / 60.0;
			radPerSecond = radPerMinute / 60.0;
			long totalMinutes = System.Convert.ToInt32(System.Math.Truncate(0.01 * gra));
			long degrees = System.Convert.ToInt32(System.Math.Truncate(0.0001 * gra));
			double seconds = gra - 100.0 * (double)totalMinutes;
			long minutes = totalMinutes - 100 * degrees;
			return (double)degrees * radPerDegree + (double)minutes * radPerMinute + seconds * radPerSecond;
		}

		/// <summary>
		/// Given side a and the distances b and c from its two ends, returns dLine, the distance
		/// along a from the b end to the foot of the perpendicular, and dPerp, the perpendicular
		/// height. If b + c does not exceed a, both stay 0.
		/// </summary>
		public static void Triangle(double a, double b, double c, out double dLine, out double dPerp)
		{
			double offset = 0.0;
			dLine = 0.0;
			dPerp = 0.0;
			offset = b + c;
			if (offset <= a)
			{
				return;
			}
			// The two conditions are complementary, so exactly one branch runs. With b and c both
			// at most a, the law of cosines gives the foot directly: a 10, b 6, c 8 gives (100 +
			// 36 − 64) / 20 = 3.6.
			if (b <= a && c <= a)
			{
				offset = (a * a + b * b - c * c) / (2.0 * a);
				dLine = offset;
			}
			// This form is algebraically the same value as the first formula. Example: a 3, b 5, c
			// 4 gives offset (25 − 9 − 16) / 6 = 0, dLine 3 and dPerp 4.
			if (b > a || c > a)
			{
				offset = (b * b - a * a - c * c) / (2.0 * a);
				dLine = a + offset;
			}
			dPerp = System.Math.Sqrt(b * b - dLine * dLine);
		}

		/// <summary>
		/// Maps the first k measured points x, y onto the frame of the reference marks xm, ym,
		/// using marks that MonoMark extracts from both sets. iCond is 0 on success, −99 when km or
		/// k exceeds the array limit, −1 for fewer than 4 marks on either side, −2 for a count
		/// other than 4 or 8, and −3 for mismatched types with equal counts. Arrays are used from
		/// index 1, and the local tables hold at most 10 marks.
		/// </summary>
		public static void PhotoCorrect(int km, int[] nm, double[] xm, double[] ym, double xo, double yo, int kMet, int k, ref double[] x, ref double[] y, out int iCond)
		{
			int idx;
			int swapCount;
			int lineFlag;
			int markCount = 0;
			int refMarkCount = 0;
			int[] markIds = new int[11];
			int[] refMarkIds = new int[11];
			int[] pivotRows = new int[11];
			int[] pivotCols = new int[11];
			int markType;
			int refMarkType;
			int order;
			int termCount;
			int mode;
			double[] coefX = new double[11];
			double[] rhsX = new double[11];
			double[] rhsY = new double[11];
			double[] coefY = new double[11];
			double[] normalX = new double[101];
			double[] normalY = new double[101];
			double determinant;
			double xPoint;
			double yPoint;
			double[] tempX = new double[11];
			double[] tempY = new double[11];
			double[] markX = new double[11];
			double[] markY = new double[11];
			double[] refMarkX = new double[11];
			double[] refMarkY = new double[11];
			double[] residualX = new double[11];
			double[] residualY = new double[11];
			iCond = 0;
			mode = 1;
			int limit = 999999;
			doubleArray(xm, ref limit);
			doubleArray(ym, ref limit);
			intArray(nm, ref limit);
			if (km > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array PhotoCorrect");
				iCond = -99;
				return;
			}
			limit = 999999;
			doubleArray(x, ref limit);
			doubleArray(y, ref limit);
			if (k > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array PhotoCorrect");
				iCond = -99;
				return;
			}
			MonoMark(kMet, x, y, out markCount, ref markIds, ref markX, ref markY, out markType);
			MonoMark(km, xm, ym, out refMarkCount, ref refMarkIds, ref refMarkX, ref refMarkY, out refMarkType);
			if (markCount < 4 || refMarkCount < 4)
			{
				iCond = -1;
				return;
			}
			switch (markCount)
			{
			case 4:
			case 8:
				switch (refMarkCount)
				{
				case 4:
				case 8:
				{
					// Mark sets of different type are reduced to four common marks. With types 1
					// and 8, the type-8 set's marks 5..8 are renumbered 1..4; with measured type 8
					// against reference type 4, only the first four measured marks are used.
					if (markType != refMarkType)
					{
						if (markCount == refMarkCount)
						{
							iCond = -3;
							return;
						}
						if (markType == 1 && refMarkType == 8)
						{
							swapCount = 4;
							tempX[1] = refMarkX[5];
							tempY[1] = refMarkY[5];
							tempX[2] = refMarkX[6];
							tempY[2] = refMarkY[6];
							tempX[3] = refMarkX[7];
							tempY[3] = refMarkY[7];
							tempX[4] = refMarkX[8];
							tempY[4] = refMarkY[8];
							refMarkCount = 4;
							idx = 1;
							while (idx <= swapCount)
							{
								refMarkIds[idx] = idx;
								refMarkX[idx] = tempX[idx];
								refMarkY[idx] = tempY[idx];
								idx++;
							}
						}
						if (markType == 8 && refMarkType == 1)
						{
							swapCount = 4;
							tempX[1] = markX[5];
							tempY[1] = markY[5];
							tempX[2] = markX[6];
							tempY[2] = markY[6];
							tempX[3] = markX[7];
							tempY[3] = markY[7];
							tempX[4] = markX[8];
							tempY[4] = markY[8];
							markCount = 4;
							idx = 1;
							while (idx <= swapCount)
							{
								markIds[idx] = idx;
								markX[idx] = tempX[idx];
								markY[idx] = tempY[idx];
								idx++;
							}
						}
						if (markType == 8 && refMarkType == 4)
						{
							markCount = 4;
						}
					}
					double xMark1 = markX[1];
					double yMark1 = markY[1];
					double xMark2 = markX[2];
					double yMark2 = markY[2];
					double xMark3 = markX[3];
					double yMark3 = markY[3];
					double xMark4 = markX[4];
					double yMark4 = markY[4];
					double xShift = 0.0;
					double yShift = 0.0;
					// The point TwoLine returns for marks 1, 3, 2 and 4 (lineFlag 1) becomes the
					// origin: it is subtracted from all k points and from the marks before
					// fitting.
					lineFlag = 1;
					TwoLine(xMark1, yMark1, xMark3, yMark3, xMark2, yMark2, xMark4, yMark4, out xShift, out yShift, ref lineFlag);
					idx = 1;
					while (idx <= k)
					{
						x[idx] -= xShift;
						y[idx] -= yShift;
						idx++;
					}
					idx = 1;
					while (idx <= markCount)
					{
						markX[idx] -= xShift;
						markY[idx] -= yShift;
						idx++;
					}
					// The normal tables (10 × 10 in slots 1..100) and the coefficient vectors are
					// cleared before FactNorm receives them by ref.
					idx = 1;
					while (idx <= 100)
					{
						normalX[idx] = 0.0;
						normalY[idx] = 0.0;
						idx++;
					}
					idx = 1;
					while (idx <= 10)
					{
						coefX[idx] = 0.0;
						coefY[idx] = 0.0;
						idx++;
					}
					// Residuals are mark minus reference plus the offsets xo and yo, and the fit
					// is made to them. order is markCount − 1: 3 for four marks, 7 for eight.
					for (idx = 1; idx <= markCount; idx++)
					{
						residualX[idx] = markX[idx] - refMarkX[idx] + xo;
						residualY[idx] = markY[idx] - refMarkY[idx] + yo;
					}
					order = markCount - 1;
					FactNorm(order, markCount, markX, markY, residualX, ref normalX, ref coefX, out termCount, mode);
					FactNorm(order, markCount, markX, markY, residualY, ref normalY, ref coefY, out termCount, mode);
					// The right-hand sides are the negated coefficient vectors. Minv and Gmprd
					// then produce the fitted coefficients in coefX and coefY from the normal
					// tables and those vectors; determinant is not checked.
					for (idx = 1; idx <= termCount; idx++)
					{
						rhsX[idx] = 0.0 - coefX[idx];
						rhsY[idx] = 0.0 - coefY[idx];
					}
					Minv(ref normalX, termCount, out determinant, ref pivotRows, ref pivotCols);
					Gmprd(normalX, rhsX, ref coefX, termCount, termCount, 1);
					Minv(ref normalY, termCount, out determinant, ref pivotRows, ref pivotCols);
					Gmprd(normalY, rhsY, ref coefY, termCount, termCount, 1);
					idx = 1;
					while (idx <= k)
					{
						// Both corrections are evaluated at the shifted coordinates saved in
						// xPoint and yPoint, so the y correction is not affected by x being
						// updated first. xo and yo are added back along with each correction.
						xPoint = x[idx];
						yPoint = y[idx];
						CoorPnt(termCount, xPoint, yPoint, coefX, out xShift, mode);
						x[idx] = x[idx] + xShift + xo;
						CoorPnt(termCount, xPoint, yPoint, coefY, out yShift, mode);
						y[idx] = y[idx] + yShift + yo;
						idx++;
					}
					idx = 1;
					while (idx <= markCount)
					{
						xPoint = markX[idx];
						yPoint = markY[idx];
						CoorPnt(termCount, xPoint, yPoint, coefX, out xShift, mode);
						markX[idx] = markX[idx] + xShift + xo;
						CoorPnt(termCount, xPoint, yPoint, coefY, out yShift, mode);
						markY[idx] = markY[idx] + yShift + yo;
						idx++;
					}
					for (idx = 1; idx <= markCount; idx++)
					{
						residualX[idx] = markX[idx] - refMarkX[idx] + xo;
						residualY[idx] = markY[idx] - refMarkY[idx] + yo;
					}
					return;
				}
				default:
					iCond = -2;
					return;
				}
			default:
				iCond = -2;
				break;
			}
		}

		/// <summary>
		/// Removes radial distortion by linear interpolation in a table of radii rDist[1..20] and
		/// distortions dDist, with dDist scaled by 0.001. The point moves toward the origin by the
		/// interpolated amount along its own radius. Only the first interval (rDist[i−1], rDist[i]]
		/// containing the radius is used; a radius in no interval leaves the point unchanged.
		/// </summary>
		public static void RadialDist(double[] rDist, double[] dDist, double xp, double yp, out double x, out double y)
		{
			x = xp;
			y = yp;
			int idx;
			double radius = System.Math.Sqrt(xp * xp + yp * yp);
			for (idx = 2; idx <= 20; idx++)
			{
				if (radius > rDist[idx - 1] && radius <= rDist[idx])
				{
					double dx;
					double dy;
					double distortion;
					double lowerDist = 0.001 * dDist[idx - 1];
					double upperDist = 0.001 * dDist[idx];
					// Example: rDist 0 and 50 at indices 1 and 2, with dDist 0 and 10. A radius of
					// 25 gives 0 + 0.01 × 25 / 50 = 0.005, so the point (25, 0) becomes (24.995,
					// 0).
					distortion = lowerDist + (upperDist - lowerDist) * (radius - rDist[idx - 1]) / (rDist[idx] - rDist[idx - 1]);
					dx = xp * distortion / radius;
					dy = yp * distortion / radius;
					x = xp - dx;
					y = yp - dy;
					break;
				}
			}
		}

		/// <summary>
		/// Moves the point toward the image origin along its radius by heightDiff × r³ / (2 ×
		/// earthRadius × foc²), with heights scaled by 0.001. The shift is inward when hs exceeds
		/// hp. Example: r 100, foc 150, hs − hp 1000 gives 1 × 1e6 / (2 × 6372.2 × 22500) ≈ 0.0035.
		/// </summary>
		public static void EarthCurv(double xp, double yp, double foc, double hs, double hp, out double x, out double y)
		{
			double radius;
			double dx;
			double dy;
			double correction;
			double earthRadius = 6372.2;
			double heightDiff = 0.001 * (hs - hp);
			x = xp;
			y = yp;
			radius = System.Math.Sqrt(xp * xp + yp * yp);
			correction = heightDiff * radius * radius * radius / (2.0 * earthRadius * foc * foc);
			dx = xp * correction / radius;
			dy = yp * correction / radius;
			x = xp - dx;
			y = yp - dy;
		}

		/// <summary>
		/// Moves the point outward along its radius by coefficient × (r + r³ / foc²), the opposite
		/// direction to EarthCurv. The coefficient is 1e-6 times the difference between a station
		/// term and a point term, each a rational function of the scaled height. pointTerm is also
		/// divided by stationHeight, so hs must be non-zero.
		/// </summary>
		public static void Refraction(double xp, double yp, double foc, double hs, double hp, out double x, out double y)
		{
			x = xp;
			y = yp;
			double stationHeight = 0.001 * hs;
			double pointHeight = 0.001 * hp;
			double coefficient;
			double radius = System.Math.Sqrt(xp * xp + yp * yp);
			double dx;
			double correction;
			double stationTerm = 2410.0 * stationHeight / (stationHeight * stationHeight - 6.0 * stationHeight + 250.0);
			double pointTerm = 2410.0 * pointHeight * pointHeight / ((pointHeight * pointHeight - 6.0 * pointHeight + 250.0) * stationHeight);
			coefficient = 1E-06 * (stationTerm - pointTerm);
			correction = coefficient * (radius + radius * radius * radius / (foc * foc));
			dx = xp * correction / radius;
			double dy = yp * correction / radius;
			x += dx;
			y += dy;
		}

		/// <summary>
		/// Runs GeoOrient four times, swapping the x and y axes of the control points and the model
		/// points in turn: pass 1 as given, pass 2 control swapped, pass 3 model swapped, pass 4
		/// both. Each pass starts from a fresh copy of the model points and appends its output to
		/// the Fin arrays as a block of kPnt entries. After each pass is scored against the control
		/// points by name, the best block is moved to the front of Fin, with x and y exchanged if
		/// that scored better, and kFin is its length.
		/// </summary>
		public static void AbsOrient(int kGeo, string[] nameGeo, double[] xGeo, double[] yGeo, double[] zGeo, int kPnt, string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt, ref string[] dopName, ref double[] xDop, ref double[] yDop, ref string[] fotoName, ref double[] xFoto, ref double[] yFoto, ref double[] zFoto, out int kFin, ref string[] nameFin, ref double[] xFin, ref double[] yFin, ref double[] zFin)
		{
			int idx;
			int inner;
			int pass;
			int pointCount;
			int firstIndex;
			int lastIndex;
			int orientType;
			int bestPass;
			int finCount;
			int[] passType = new int[10];
			int[] passStart = new int[10];
			int[] passEnd = new int[10];
			double sumDirect;
			double sumSwapped;
			double[] totalDiffs = new double[10];
			double[] planDiffs = new double[10];
			double[] heightDiffs = new double[10];
			pointCount = 0;
			bestPass = 0;
			kFin = 0;
			orientType = 0;
			double dx;
			double dy;
			double dz;
			double planSum;
			double heightSum;
			int limit = 999999;
			stringArray(nameGeo, ref limit);
			doubleArray(xGeo, ref limit);
			doubleArray(yGeo, ref limit);
			doubleArray(zGeo, ref limit);
			if (kGeo > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
				return;
			}
			limit = 999999;
			stringArray(namePnt, ref limit);
			doubleArray(xPnt, ref limit);
			doubleArray(yPnt, ref limit);
			doubleArray(zPnt, ref limit);
			if (kPnt > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
				return;
			}
			limit = 999999;
			stringArray(fotoName, ref limit);
			doubleArray(xFoto, ref limit);
			doubleArray(yFoto, ref limit);
			doubleArray(zFoto, ref limit);
			if (kPnt > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
				return;
			}
			limit = 999999;
			stringArray(dopName, ref limit);
			doubleArray(xDop, ref limit);
			doubleArray(yDop, ref limit);
			if (kPnt > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
				return;
			}
			// The limit left by this group bounds the entries appended below, which need room for
			// 4 × kPnt of them.
			limit = 999999;
			stringArray(nameFin, ref limit);
			doubleArray(xFin, ref limit);
			doubleArray(yFin, ref limit);
			doubleArray(zFin, ref limit);
			finCount = 0;
			for (pass = 1; pass <= 5; pass++)
			{
				// Pass 5 runs no orientation; it picks the pass with the smallest plan-plus-height
				// sum. Because the comparison is strict, the earliest pass wins ties, and
				// orientType takes that pass's axis type.
				if (pass == 5)
				{
					totalDiffs[1] = planDiffs[1] + heightDiffs[1];
					totalDiffs[2] = planDiffs[2] + heightDiffs[2];
					totalDiffs[3] = planDiffs[3] + heightDiffs[3];
					totalDiffs[4] = planDiffs[4] + heightDiffs[4];
					sumDirect = 9999999.0;
					for (idx = 1; idx <= 4; idx++)
					{
						if (totalDiffs[idx] < sumDirect)
						{
							sumDirect = totalDiffs[idx];
							orientType = passType[idx];
							bestPass = idx;
						}
					}
					break;
				}
				pointCount = kPnt;
				for (idx = 1; idx <= kPnt; idx++)
				{
					fotoName[idx] = namePnt[idx];
					xFoto[idx] = xPnt[idx];
					yFoto[idx] = yPnt[idx];
					zFoto[idx] = zPnt[idx];
				}
				if (pass == 1)
				{
					GeoOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, pointCount, ref fotoName, ref xFoto, ref yFoto, ref zFoto, ref dopName, ref xDop, ref yDop);
				}
				if (pass == 2)
				{
					GeoOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, pointCount, ref fotoName, ref xFoto, ref yFoto, ref zFoto, ref dopName, ref xDop, ref yDop);
				}
				if (pass == 3)
				{
					GeoOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, pointCount, ref fotoName, ref yFoto, ref xFoto, ref zFoto, ref dopName, ref xDop, ref yDop);
				}
				if (pass == 4)
				{
					GeoOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, pointCount, ref fotoName, ref yFoto, ref xFoto, ref zFoto, ref dopName, ref xDop, ref yDop);
				}
				for (idx = 1; idx <= pointCount; idx++)
				{
					finCount++;
					if (finCount > limit)
					{
						System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
						return;
					}
					nameFin[finCount] = fotoName[idx];
					xFin[finCount] = xFoto[idx];
					yFin[finCount] = yFoto[idx];
					zFin[finCount] = zFoto[idx];
				}
				// Each matched control point with non-zero plan coordinates adds its plan distance
				// twice: once as is and once with the result's x and y exchanged. The smaller sum
				// decides passType, which is 2 only when the swapped sum is strictly smaller.
				// Control points at (0, 0) are skipped, and only the first model point with the
				// same name is used.
				sumDirect = 0.0;
				sumSwapped = 0.0;
				for (idx = 1; idx <= kGeo; idx++)
				{
					for (inner = 1; inner <= pointCount; inner++)
					{
						if (nameGeo[idx] != fotoName[inner])
						{
							continue;
						}
						if (xGeo[idx] == 0.0 && yGeo[idx] == 0.0)
						{
							break;
						}
						dx = xFoto[inner] - xGeo[idx];
						dy = yFoto[inner] - yGeo[idx];
						sumDirect += System.Math.Sqrt(dx * dx + dy * dy);
						dx = yFoto[inner] - xGeo[idx];
						dy = xFoto[inner] - yGeo[idx];
						sumSwapped += System.Math.Sqrt(dx * dx + dy * dy);
						break;
					}
				}
				// Plan misfits use the better of the two axis readings; if the sums tie, neither
				// branch adds anything. The height misfit |dz| is added for every matched control
				// point with non-zero zGeo, including points whose plan coordinates are zero.
				planSum = 0.0;
				heightSum = 0.0;
				for (idx = 1; idx <= kGeo; idx++)
				{
					for (inner = 1; inner <= pointCount; inner++)
					{
						if (nameGeo[idx] != fotoName[inner])
						{
							continue;
						}
						if (xGeo[idx] != 0.0 || yGeo[idx] != 0.0)
						{
							if (sumDirect < sumSwapped)
							{
								dx = xFoto[inner] - xGeo[idx];
								dy = yFoto[inner] - yGeo[idx];
								planSum += System.Math.Sqrt(dx * dx + dy * dy);
							}
							if (sumSwapped < sumDirect)
							{
								dx = yFoto[inner] - xGeo[idx];
								dy = xFoto[inner] - yGeo[idx];
								planSum += System.Math.Sqrt(dx * dx + dy * dy);
							}
						}
						if (zGeo[idx] == 0.0)
						{
							break;
						}
						dz = zFoto[inner] - zGeo[idx];
						heightSum += System.Math.Sqrt(dz * dz);
						break;
					}
				}
				planDiffs[pass] = planSum;
				heightDiffs[pass] = heightSum;
				passType[pass] = 1;
				if (sumSwapped < sumDirect)
				{
					passType[pass] = 2;
				}
			}
			// The blocks are consecutive: with pointCount 5, the passes occupy 1–5, 6–10, 11–15
			// and 16–20, and bestPass 3 copies 11–15 to 1–5. The source index is never below the
			// destination, so copying forward in place never overwrites entries still to be read.
			passStart[1] = 1;
			passEnd[1] = pointCount;
			for (idx = 2; idx <= 4; idx++)
			{
				passStart[idx] = passEnd[idx - 1] + 1;
				passEnd[idx] = passEnd[idx - 1] + pointCount;
			}
			firstIndex = passStart[bestPass];
			lastIndex = passEnd[bestPass];
			finCount = 0;
			for (idx = firstIndex; idx <= lastIndex; idx++)
			{
				finCount++;
				nameFin[finCount] = nameFin[idx];
				if (orientType == 1)
				{
					xFin[finCount] = xFin[idx];
					yFin[finCount] = yFin[idx];
				}
				// Type 2 stores the block with x and y exchanged, using dy as a temporary because
				// source and destination may be the same slot.
				if (orientType == 2)
				{
					dy = yFin[idx];
					yFin[finCount] = xFin[idx];
					xFin[finCount] = dy;
				}
				zFin[finCount] = zFin[idx];
			}
			kFin = finCount;
		}

		/// <summary>
		/// Lists, for each control point whose name appears in the Fin arrays, the differences Fin
		/// minus control and their length, in control-point order. The form depends on which
		/// control coordinates are non-zero. All three give a 3D difference; x and y without z give
		/// a plan difference with sDz 0; z alone gives a height difference with sDx and sDy 0;
		/// other combinations give no row. Each matching Fin entry produces its own row, because
		/// the inner loop does not stop at the first match.
		/// </summary>
		public static void DifCoord(int kGeo, string[] geoName, double[] xGeo, double[] yGeo, double[] zGeo, int kFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin, out int kDif, ref string[] sName, ref double[] sDx, ref double[] sDy, ref double[] sDz, ref double[] sDif)
		{
			kDif = 0;
			int geoIdx;
			int count = (geoIdx = 0);
			double dx;
			double dy;
			double dz;
			int limit = 999999;
			stringArray(geoName, ref limit);
			doubleArray(xGeo, ref limit);
			doubleArray(yGeo, ref limit);
			doubleArray(zGeo, ref limit);
			if (kGeo > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array DifCoord");
				return;
			}
			limit = 999999;
			stringArray(nameFin, ref limit);
			doubleArray(xFin, ref limit);
			doubleArray(yFin, ref limit);
			doubleArray(zFin, ref limit);
			if (kFin > limit)
			{
				System.Windows.Forms.MessageBox.Show("Index array DifCoord");
				return;
			}
			// The row count is checked against the limit left by the output arrays; on overflow a
			// message box is shown and kDif stays 0.
			limit = 999999;
			stringArray(sName, ref limit);
			doubleArray(sDx, ref limit);
			doubleArray(sDy, ref limit);
			doubleArray(sDz, ref limit);
			doubleArray(sDif, ref limit);
			count = 0;
			for (geoIdx = 1; geoIdx <= kGeo; geoIdx++)
			{
				for (int finIdx = 1; finIdx <= kFin; finIdx++)
				{
					if (geoName[geoIdx] != nameFin[finIdx])
					{
						continue;
					}
					if (xGeo[geoIdx] != 0.0 && yGeo[geoIdx] != 0.0 && zGeo[geoIdx] != 0.0)
					{
						dx = xFin[finIdx] - xGeo[geoIdx];
						dy = yFin[finIdx] - yGeo[geoIdx];
						dz = zFin[finIdx] - zGeo[geoIdx];
						count++;
						if (count > limit)
						{
							System.Windows.Forms.MessageBox.Show("Index array DifCoord");
							return;
						}
						sName[count] = geoName[geoIdx];
						// A zero component is stored as 0.0001, so no stored component of this
						// kind is exactly zero. sDif uses the replaced values: dx 3, dy 4, dz 0
						// gives an sDif just above 5.
						if (dx == 0.0)
						{
							dx = 0.0001;
						}
						if (dy == 0.0)
						{
							dy = 0.0001;
						}
						if (dz == 0.0)
						{
							dz = 0.0001;
						}
						sDx[count] = dx;
						sDy[count] = dy;
						sDz[count] = dz;
						sDif[count] = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
					}
					if (xGeo[geoIdx] != 0.0 && yGeo[geoIdx] != 0.0 && zGeo[geoIdx] == 0.0)
					{
						dx = xFin[finIdx] - xGeo[geoIdx];
						dy = yFin[finIdx] - yGeo[geoIdx];
						count++;
						if (count > limit)
						{
							System.Windows.Forms.MessageBox.Show("Index array DifCoord");
							return;
						}
						sName[count] = geoName[geoIdx];
						if (dx == 0.0)
						{
							dx = 0.0001;
						}
						if (dy == 0.0)
						{
							dy = 0.0001;
						}
						sDx[count] = dx;
						sDy[count] = dy;
						sDz[count] = 0.0;
						sDif[count] = System.Math.Sqrt(dx * dx + dy * dy);
					}
					if (xGeo[geoIdx] == 0.0 && yGeo[geoIdx] == 0.0 && zGeo[geoIdx] != 0.0)
					{
						dz = zFin[finIdx] - zGeo[geoIdx];
						count++;
						if (count > limit)
						{
							System.Windows.Forms.MessageBox.Show("Index array DifCoord");
							return;
						}
						sName[count] = geoName[geoIdx];
						sDx[count] = 0.0;
						sDy[count] = 0.0;
						if (dz == 0.0)
						{
							dz = 0.0001;
						}
						sDz[count] = dz;
						sDif[count] = System.Math.Sqrt(dz * dz);
					}
				}
			}
			kDif = count;
		}
	}
}
