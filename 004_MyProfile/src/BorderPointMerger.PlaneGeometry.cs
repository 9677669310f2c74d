/*
 * Prints a map sheet, splits points into sheets, proposes a point name and computes points by
 * plane geometry, all as static methods that share no state. BoundPage writes sheet corners into
 * 1-based arrays numbered 1 bottom-left, 2 top-left, 3 top-right and 4 bottom-right, which is the
 * numbering Page_PrevPrint reads for one sheet. Size problems are reported with a MessageBox, and
 * the method then returns with its outputs at their defaults. The geometry methods keep angles in
 * radians within [0, 2π), build construction lines and intersect them through TwoLine.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace MyProfile
{
    internal partial class BorderPointMerger
    {
		/// <summary>
		/// Draws one sheet on the print page: the page number, a frame of ixPixel by iyPixel pixels
		/// at (ix, iy), four corner coordinate labels, labelled ticks at round coordinates inside
		/// the sheet, and the scale text. Index 0 of the corner arrays is not read.
		/// </summary>
		public static void Page_PrevPrint(PrintPageEventArgs e, double sPixInch, int iScaleMap,
		double[] xCorner, double[] yCorner, int ix, int iy, int ixPixel, int iyPixel, int nPage)
		{
			Graphics g = e.Graphics;
            int jy, kx, ky;
			double step_line, gap_line;
			double temp;
			double x, dist;
			double dist1;
			int ji;
			gap_line = 0.0;
			// step_line grows with the scale denominator; at 1:1000 it is 10.
			step_line = 0.01 * iScaleMap;
			int nsize1;
			nsize1 = 999999;
			doubleArray(xCorner, ref nsize1);
			doubleArray(yCorner, ref nsize1);
			// Stops with a message when the bound left by doubleArray is below 5, because corners
			// 1 to 4 are read.
			if (nsize1 < 5) { MessageBox.Show("Index array Page_PrevPrint"); return; }
			// gap_line is the number of step_line units between ticks. It is 10 for the 1-2-5
			// scale series and 8 for the 125 series, so both 1:1000 (10 × 10) and 1:1250 (12.5 ×
			// 8) give a tick every 100 map units.
			switch (iScaleMap)
			{
				case 100:
				case 200:
				case 500:
				case 1000:
				case 2000:
				case 5000:
				case 10000:
				case 20000:
					gap_line = 10.0; break;
			}
			switch (iScaleMap)
			{
				case 125:
				case 250:
				case 625:
				case 1250:
				case 2500:
				case 6250:
				case 12500:
					gap_line = 8.0; break;
			}
			string s = "";
			s = "Page  " + string.Format("{0}", nPage);
			System.Drawing.Font font = new Font("Arial", 12, FontStyle.Regular);
			g.DrawString(s, font, Brushes.Black, 370, 10);
			Pen framePen = new Pen(Color.Black, 2);
			g.DrawRectangle(framePen, ix, iy, ixPixel, iyPixel);
			framePen.Dispose();
			int isize = 10;
			font.Dispose();
			font = new Font("Arial", isize, FontStyle.Regular);
			// Northing labels go left of the frame at the bottom and top for corners 1 and 2, then
			// right of it at the top and bottom for corners 3 and 4.
			s = string.Format("{0}", yCorner[1]);
			int jx = ix - 5 * isize - isize / 2;
			jy = iy + iyPixel - isize;
			g.DrawString(s, font, Brushes.Black, jx, jy);
			s = string.Format("{0}", yCorner[2]);
			jx = ix - 5 * isize - isize / 2;
			jy = iy - isize;
			g.DrawString(s, font, Brushes.Black, jx, jy);
			s = string.Format("{0}", yCorner[3]);
			jx = ix + ixPixel + isize / 2;
			jy = iy - isize;
			g.DrawString(s, font, Brushes.Black, jx, jy);
			s = string.Format("{0}", yCorner[4]);
			jx = ix + ixPixel + isize / 2;
			jy = iy + iyPixel - isize;
			g.DrawString(s, font, Brushes.Black, jx, jy);
			SolidBrush aBrush = new SolidBrush(Color.Black);
			// Easting labels go to RotTextPrevPrint with 270, six font sizes below the bottom edge
			// for corners 1 and 4 and at the top edge for corners 2 and 3.
			s = string.Format("{0}", xCorner[1]);
			jx = ix + isize / 4;
			jy = iy + iyPixel + 6 * isize;
			RotTextPrevPrint(e, s, jx, jy, isize, 270, aBrush, 0);
			s = string.Format("{0}", xCorner[2]);
			jx = ix + isize / 4;
			jy = iy;
			RotTextPrevPrint(e, s, jx, jy, isize, 270, aBrush, 0);
			s = string.Format("{0}", xCorner[3]);
			jx = ix + ixPixel + isize / 4;
			jy = iy;
			RotTextPrevPrint(e, s, jx, jy, isize, 270, aBrush, 0);
			s = string.Format("{0}", xCorner[4]);
			jx = ix + ixPixel + isize / 4;
			jy = iy + iyPixel + 6 * isize;
			RotTextPrevPrint(e, s, jx, jy, isize, 270, aBrush, 0);
			dist = gap_line * step_line;
			Pen tickPen = new Pen(Color.Black, 3);
			// Ticks start from -10000000 and advance in whole steps, so with a step of 100 they
			// land on multiples of 100. For yCorner[1] 5230 and yCorner[2] 5530 the loop draws
			// 5300, 5400 and 5500 and stops at 5600; values equal to a corner are skipped.
			dist1 = -10000000.0;
			do
			{
				dist1 += dist;
				if (dist <= 0 || dist1 >= yCorner[2]) { break;}
				if (dist1 > yCorner[1])
				{
					s = string.Format("{0}", dist1);
					temp = dist1 - yCorner[1];
					// Pixel offset up from the bottom edge is 10·temp/step_line/sPixInch; at
					// 1:1000 a tick 70 units above the corner gives 70/sPixInch.
					jy = Convert.ToInt32(10.0 * temp / step_line / sPixInch);
					jx = ix - 5 * isize - isize / 2;
					ky = iy + iyPixel - jy - isize;
					g.DrawString(s, font, Brushes.Black, jx, ky);
					ky = iy + iyPixel - jy;
					kx = ix + 10;
					ji = ky;
					// Each tick is 10 pixels long, pointing inward from the left edge, with a
					// mirrored label and tick at the right edge.
					g.DrawLine(tickPen, ix, ky, kx, ji);
					jx = ix + ixPixel + isize / 2;
					ky = iy + iyPixel - jy - isize;
					g.DrawString(s, font, Brushes.Black, jx, ky);
					jx = ix + ixPixel;
					ky = iy + iyPixel - jy;
					kx = ix + ixPixel - 10;
					ji = ky;
					g.DrawLine(tickPen, jx, ky, kx, ji);
				}
			}
			while (dist1 < yCorner[2]);
			dist = gap_line * step_line;
			x = -10000000.0;
			do
			{
				x += dist;
				if (dist <= 0 || x >= xCorner[4]) { break;}
				if (x > xCorner[1])
				{
					s = string.Format("{0}", x);
					temp = x - xCorner[1];
					// Uses the same pixel formula as the northing ticks, measured rightward from
					// the left edge, with ticks pointing inward from the bottom and top edges.
					ji = Convert.ToInt32(10.0 * temp / step_line / sPixInch);
					jx = ix + ji + isize / 4;
					jy = iy + iyPixel + 6 * isize;
					RotTextPrevPrint(e, s, jx, jy, isize, 270, aBrush, 0);
					jx = ix + ji;
					jy = iy + iyPixel;
					ky = ix + ji;
					kx = iy + iyPixel - 10;
					g.DrawLine(tickPen, jx, jy, ky, kx);
					jx = ix + ji + isize / 4;
					jy = iy;
					RotTextPrevPrint(e, s, jx, jy, isize, 270, aBrush, 0);
					jx = ix + ji;
					jy = iy;
					ky = ix + ji;
					kx = iy + 10;
					g.DrawLine(tickPen, jx, jy, ky, kx);
				}
			}
			while (x < xCorner[4]);
			s = "Scale 1 : " + string.Format("{0}", iScaleMap);
			font.Dispose();
			font = new Font("Arial", 12, FontStyle.Regular);
			g.DrawString(s, font, Brushes.Black, 350, iy + iyPixel + 6 * isize);
			font.Dispose();
			aBrush.Dispose();
			tickPen.Dispose();
			return;
		}

		/// <summary>
		/// Lays a grid of sheets over the bounding box of points 0..kPnt, each xPage by yPage times
		/// 0.01·mapScale map units, so 1:1000 with xPage 50 gives sheets 500 units wide. kPage
		/// returns how many sheets hold at least one point; their corners fill indices 1..kPage.
		/// </summary>
		public static void BoundPage(int mapScale, int kPnt, double[] xPnt,double[] yPnt,
		int xPage, int yPage, out int kPage, double[] x1,double[] y1,double[] x2,double[] y2,
		double[] x3,double[] y3,double[] x4,double[] y4)
		{
			kPage = 0;
			int i, j, k, ix, iy, ki, kel, iel, ky, l, ll;
			int xRectPage = xPage;
			int yRectPage = yPage;
			double dd, xleft, ybelow, gapleft, gapbelow, xRight, yabove, xCell;
			double xCoord, temp1, temp2;
			int nsize1;
			nsize1 = 999999;
			doubleArray(xPnt, ref nsize1);
			doubleArray(yPnt, ref nsize1);
			if (kPnt > nsize1) { MessageBox.Show("Index array BoundPage"); return; }
			nsize1 = 999999;
			doubleArray(x1, ref nsize1); doubleArray(y1, ref nsize1); doubleArray(x2, ref nsize1);
			doubleArray(y2, ref nsize1); doubleArray(x3, ref nsize1); doubleArray(y3, ref nsize1);
			doubleArray(x4, ref nsize1); doubleArray(y4, ref nsize1);
			gapleft = 0.01 * mapScale;
			xCoord = 9999999.9;
			ybelow = 9999999.9;
			xRight = -9999999.9;
			yabove = -9999999.9;
			// kPnt is the last index, not a count.
			for (i = 0; i <= kPnt; i++)
			{
				if (xPnt[i] < xCoord) { xCoord = xPnt[i]; }
				if (xPnt[i] > xRight) { xRight = xPnt[i]; }
				if (yPnt[i] < ybelow) { ybelow = yPnt[i]; }
				if (yPnt[i] > yabove) { yabove = yPnt[i]; }
			}
			dd = gapleft * xRectPage;
			// The origin snaps down to a multiple of 10 with a 10-unit margin: a minimum x of
			// 1234.5 gives 123.45, which Convert.ToInt32 rounds to 123, so xleft is 1220.
			ix = Convert.ToInt32(0.1 * xCoord + 0.000001);
			xleft = 10.0 * ix - 10.0;
			ki = 0;
			temp1 = xleft;
			// Counts columns until the right edge reaches the largest x, and the do-while always
			// yields at least one. With xleft 1220, dd 500 and a maximum x of 2100, the edges are
			// 1720 and 2220, so ki is 2.
			do
			{
				temp1 += dd;
				ki++;
			}
			while (temp1 < xRight);
			gapbelow = gapleft * yRectPage;
			iy = Convert.ToInt32(0.1 * ybelow + 0.000001);
			ybelow = 10.0 * iy - 10.0;
			kel = 0;
			temp2 = ybelow;
			do
			{
				temp2 += gapbelow;
				kel++;
			}
			while (temp2 < yabove);
			k = 0;
			// Starts one row low so that the first pass lands on the bottom row. Cells are
			// numbered row by row from the bottom, left to right within a row.
			ybelow -= gapbelow;
			for (j = 1; j <= kel; j++)
			{
				ybelow += gapbelow;
				xCell = xleft - dd;
				for (i = 1; i <= ki; i++)
				{
					xCell += dd;
					k++;
					if (k > nsize1) { MessageBox.Show("Index array BoundPage"); return; }
					x1[k] = xCell;
					y1[k] = ybelow;
					x2[k] = xCell;
					y2[k] = ybelow + gapbelow;
					x3[k] = xCell + dd;
					y3[k] = ybelow + gapbelow;
					x4[k] = xCell + dd;
					y4[k] = ybelow;
				}
			}
			ky = 0;
			// Compacts the list in place, keeping only cells that contain a point. Bounds are
			// inclusive, so a point on a shared edge keeps both neighbouring cells. ky never
			// passes l, so no untested cell is overwritten.
			for (l = 1; l <= k; l++)
			{
				iel = 0;
				for (ll = 0; ll <= kPnt; ll++)
				{
					if (xPnt[ll] >= x1[l] && xPnt[ll] <= x4[l] && yPnt[ll] >= y1[l] &&
					yPnt[ll] <= y2[l]) { iel++; break; }
				}
				if (iel > 0)
				{
					ky++;
					x1[ky] = x1[l];
					y1[ky] = y1[l];
					x2[ky] = x2[l];
					y2[ky] = y2[l];
					x3[ky] = x3[l];
					y3[ky] = y3[l];
					x4[ky] = x4[l];
					y4[ky] = y4[l];
				}
			}
			k = ky;
			kPage = k;
			return;
		}

		/// <summary>
		/// Pulls every digit out of each name and joins them, takes the largest of these numbers
		/// and returns one more in both nName and sName. For the names 101, P12a3 and B the values
		/// are 101 and 123, so the result is 124; with no digits anywhere it returns 999. A
		/// negative kPnt leaves -9999999 and an empty string.
		/// </summary>
		public static void NewPointName(int kPnt, string[] pntName, out int nName, out string sName)
		{
			int n, k, i, j;
			string s, st;
			nName = -9999999;
			sName = "";
			if (kPnt < 0) { return; }
			int nsize1;
			nsize1 = 999999;
			stringArray(pntName, ref nsize1);
			nsize1 = nsize1 - 3;
			if (kPnt > nsize1) { MessageBox.Show("Index array NewPointName"); return; }
			for (i = 0; i <= kPnt; i++)
			{
				if (pntName[i] == "") { continue; }
				s = "";
				// The prefix adds no digits, so s and k come from pntName[i] alone; k ends at the
				// digit count minus one.
				st = "aa" + pntName[i];
				k = -1;
				for (j = 0; j <= st.Length - 1; j++)
				{
					if (char.IsDigit(st[j]))
					{
						k++;
						s += st[j];
					}
				}
				if (s == "" || k < 0) { continue; }
				// A digit run too large for int is skipped.
				if (!int.TryParse(s, out n)) { continue; }
				if (n > nName) { nName = n; }
			}
			if (nName < 0) { nName = 998; }
			nName++;
			sName = Convert.ToString(nName);
			return;
		}

		/// <summary>
		/// Works inside the parcel polygon xPar/yPar (vertices 0..kPar, edges from j-1 to j)
		/// against the selected polyline xSel/ySel (0..kSel). It builds a line square to the
		/// selection and a point near where that construction meets the boundary, returned in
		/// xPoint and yPoint, with xMove/yMove as a helper point and azHor/azVer as angles in
		/// radians. selRad at or below zero works from the parcel's own crossings; above zero it
		/// works from crossings with the selection. xr, yr and dr are 1-based and carry the hits
		/// out, and early returns leave the outputs at zero.
		/// </summary>
		public static void FirstPerpendicular(int iParam,double arDat,double arParc,int kPar,
		ref double[] xPar,ref double[] yPar,ref int kSel,ref double[] xSel,ref double[] ySel,double selRad,
		double xSelRad,double ySelRad,out double xMove,out double yMove,out double xPoint,out double yPoint,
		out double azHor,out double azVer,ref double[] xr,ref double[] yr,ref double[] dr)
		{
			int i, j, k, l;
			double x, y, dist, dmin, temp, temp1;
			double x1, y1;
			double xleft, xRight, yabove, ybelow;
			double angle, angle1, iel, ScrDist;
			int in_out1, iel1;
			x = y = temp1 = angle1 = 0.0;
			xMove = 0.0; yMove = 0.0; xPoint = 0.0; yPoint = 0.0; azHor = 0.0; azVer = 0.0;
			double Pi = 3.1415926;
			Cursor.Current = Cursors.WaitCursor;
			int nsize1;
			nsize1 = 999999;
			doubleArray(xPar, ref nsize1); doubleArray(yPar, ref nsize1);
			doubleArray(xSel, ref nsize1); doubleArray(ySel, ref nsize1);
			doubleArray(xr, ref nsize1); doubleArray(yr, ref nsize1); doubleArray(dr, ref nsize1);
			if (kPar > nsize1) { MessageBox.Show("Index array FirstPerpendicular"); return; }
			i = 0;
			double ax, ay, bx;
			ax = ay = bx = 0.0;
			double vecX, vecY, vecDir;
			vecX = vecY = vecDir = 0.0;
			xleft = 9999999.9;
			ybelow = 9999999.9;
			xRight = -9999999.9;
			yabove = -9999999.9;
			for (l = 0; l <= kPar; l++)
			{
				if (xPar[l] < xleft) { xleft = xPar[l]; }
				if (xPar[l] > xRight) { xRight = xPar[l]; }
				if (yPar[l] < ybelow) { ybelow = yPar[l]; }
				if (yPar[l] > yabove) { yabove = yPar[l]; }
			}
			ax = xRight - xleft;
			ay = yabove - ybelow;
			// bx, the diagonal of the parcel's bounding box, is the half-length of every
			// construction line, so each line spans the whole parcel.
			bx = Math.Sqrt(ax * ax + ay * ay);
			if (selRad <= 0)
			{
				// The chord from the first to the last selected point gives the midpoint and
				// direction; the normal is turned +π/2 from it.
				x = 0.5 * (xSel[0] + xSel[kSel]);
				y = 0.5 * (ySel[0] + ySel[kSel]);
				ax = xSel[kSel] - xSel[0];
				ay = ySel[kSel] - ySel[0];
				vecDir = Math.Atan2(ay, ax);
				if (vecDir < 0.0) { vecDir = vecDir + 2 * Pi; }
				angle = vecDir + 0.5 * Pi;
				if (angle >=  2 * Pi) { angle -= 2 * Pi; }
				// A probe 0.02 units back along the normal picks the side. When in_out returns 0
				// for it, the normal is reversed and the probe is retested.
				vecX = x - 0.02 * Math.Cos(angle);
				vecY = y - 0.02 * Math.Sin(angle);
				in_out1 = in_out(kPar, ref xPar, ref yPar, vecX, vecY);
				if (in_out1 == 0)
				{
					angle -= Pi;
					if (angle < 0.0) { angle += 2 * Pi; }
					vecX = x - 0.02 * Math.Cos(angle);
					vecY = y - 0.02 * Math.Sin(angle);
					in_out1 = in_out(kPar, ref xPar, ref yPar, vecX, vecY);
				}
				xleft = x - bx * Math.Cos(angle);
				ybelow = y - bx * Math.Sin(angle);
				xRight = x + bx * Math.Cos(angle);
				yabove = y + bx * Math.Sin(angle);
				i = 0;
				for (j = 1; j <= kPar; j++)
				{
					in_out1 = 1;
					// TwoLine calls pass two lines interleaved: the first and third point pairs
					// form one line, the second and fourth the other. A result of exactly (0,0) is
					// treated as no crossing.
					TwoLine(xleft, ybelow, xPar[j - 1], yPar[j - 1], xRight, yabove, xPar[j], yPar[j],
					out x1, out y1, ref in_out1);
					if (x1 != 0 || y1 != 0)
					{
						i++;
						xr[i] = x1;
						yr[i] = y1;
						ax = x1 - xleft;
						ay = y1 - ybelow;
						// dr is the distance from the line's start and orders the crossings along
						// the normal.
						dr[i] = Math.Sqrt(ax * ax + ay * ay);
					}
				}
				if (i < 2) { return; }
				if (i > 1)
				{
					// Exchange sort of hits 1..i by dr in ascending order, moving xr and yr along
					// with dr.
					for (j = 1; j <= i - 1; j++)
					{
						k = j + 1;
						for (l = k; l <= i; l++)
						{
							if (dr[j] > dr[l])
							{
								x1 = xr[j];
								y1 = yr[j];
								iel = dr[j];
								xr[j] = xr[l];
								yr[j] = yr[l];
								dr[j] = dr[l];
								xr[l] = x1;
								yr[l] = y1;
								dr[l] = iel;
							}
						}
					}
					// With an odd number of hits, only the nearest and the farthest are kept, as
					// hits 1 and 2.
					k = i / 2;
					l = i - 2 * k;
					if (l > 0)
					{
						x1 = xr[i];
						y1 = yr[i];
						i = 2;
						xr[i] = x1;
						yr[i] = y1;
					}
					k = 0;
					// Takes the first consecutive pair of hits for which DistPnt returns a
					// positive flag against the probe; if none does, the method returns with all
					// outputs at zero.
					for (j = 2; j <= i; j++)
					{
						DistPnt(vecX, vecY, xr[j - 1], yr[j - 1], xr[j], yr[j], out dmin, out in_out1, out x1, out y1);
						if (in_out1 > 0) { k = j; break; }
					}
					if (k == 0) { return; }
					// xMove is the midpoint of that pair, and angle1 is its direction from the
					// chord midpoint. A line from xMove square to angle1 is cut against every
					// edge, and the hit nearest xMove is kept in xr[1].
					xMove = 0.5 * (xr[k - 1] + xr[k]);
					yMove = 0.5 * (yr[k - 1] + yr[k]);
					ax = xMove - x;
					ay = yMove - y;
					angle1 = Math.Atan2(ay, ax);
					if (angle1 < 0.0) { angle1 += 2 * Pi; }
					angle = angle1 + 0.5 * Pi;
					if (angle >= 2 * Pi) { angle -= 2 * Pi; }
					xleft = xMove + bx * Math.Cos(angle);
					ybelow = yMove + bx * Math.Sin(angle);
					i = 0;
					dmin = 9999999.9;
					for (j = 1; j <= kPar; j++)
					{
						k = 1;
						TwoLine(xleft, ybelow, xPar[j - 1], yPar[j - 1], xMove, yMove, xPar[j], yPar[j],
						out x1, out y1, ref k);
						if (x1 != 0 || y1 != 0)
						{
							ax = xMove - x1;
							ay = yMove - y1;
							dist = Math.Sqrt(ax * ax + ay * ay);
							if (dist < dmin) { dmin = dist; i = 1; xr[i] = x1; yr[i] = y1; }
						}
					}
					ax = xMove - xr[1];
					ay = yMove - yr[1];
					angle = Math.Atan2(ay, ax);
					if (angle < 0.0) { angle += 2 * Pi; }
					// The point is set 0.1 units in from that boundary hit, toward xMove; azHor is
					// this direction and azVer is angle1.
					xPoint = xr[1] + 0.1 * Math.Cos(angle);
					yPoint = yr[1] + 0.1 * Math.Sin(angle);
					k = in_out(kPar, ref xPar, ref yPar, xPoint, yPoint);
				}
				azHor = angle;
				azVer = angle1;
				return;
			}
			if (selRad > 0)
			{
				// In this mode dist and temp first hold the chord midpoint. The normal line is cut
				// against the selection, and only its first crossing (x, y) is kept.
				dist = 0.5 * (xSel[0] + xSel[kSel]);
				temp = 0.5 * (ySel[0] + ySel[kSel]);
				ax = xSel[kSel] - xSel[0];
				ay = ySel[kSel] - ySel[0];
				vecDir = Math.Atan2(ay, ax);
				if (vecDir < 0.0) { vecDir = vecDir + 2 * Pi; }
				angle = vecDir + 0.5 * Pi;
				if (angle >= 2 * Pi) { angle -= 2 * Pi; }
				xleft = dist - bx * Math.Cos(angle);
				ybelow = temp - bx * Math.Sin(angle);
				xRight = dist + bx * Math.Cos(angle);
				yabove = temp + bx * Math.Sin(angle);
				i = 0;
				for (j = 1; j <= kSel; j++)
				{
					in_out1 = 1;
					TwoLine(xleft, ybelow, xSel[j - 1], ySel[j - 1], xRight, yabove, xSel[j], ySel[j],
					out x, out y, ref in_out1);
					if (x != 0 || y != 0) { i++; break; }
				}
				// xMove sits 0.01 units off that crossing, on the side where in_out does not
				// return 0.
				xMove = x - 0.01 * Math.Cos(angle);
				yMove = y - 0.01 * Math.Sin(angle);
				in_out1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
				if (in_out1 == 0)
				{
					angle -= Pi;
					if (angle < 0.0) { angle += 2 * Pi; }
					xMove = x - 0.01 * Math.Cos(angle);
					yMove = y - 0.01 * Math.Sin(angle);
					in_out1 = in_out(kPar, ref xPar, ref yPar, xMove, yMove);
				}
				ax = dist - x;
				ay = temp - y;
				// A test point is placed 90% of the way from the crossing back to the chord
				// midpoint, and dist and temp now hold it.
				ScrDist = Math.Sqrt(ax * ax + ay * ay);
				angle = Math.Atan2(ay, ax);
				if (angle < 0.0) { angle = angle + 2.0 * Pi; }
				dist = x + 0.9 * ScrDist * Math.Cos(angle);
				temp = y + 0.9 * ScrDist * Math.Sin(angle);
				temp1 = vecDir;
				iel1 = in_out(kPar, ref xPar, ref yPar, dist, temp);
				// If the test point is outside, the parcel-edge hit nearest xMove along angle −
				// π/2 goes to xr[1].
				if (iel1 == 0)
				{
					temp1 = angle - 0.5 * Pi;
					if (temp1 < 0.0) { temp1 = temp1 + 2.0 * Pi; }
					xRight = xMove + bx * Math.Cos(temp1);
					yabove = yMove + bx * Math.Sin(temp1);
					i = 0;
					dmin = 9999999.9;
					for (j = 1; j <= kPar; j++)
					{
						in_out1 = 1;
						TwoLine(xMove ,yMove, xPar[j - 1], yPar[j - 1], xRight, yabove, xPar[j], yPar[j],
						out x, out y, ref in_out1);
						if (x != 0 || y != 0)
						{
							ax = x - xMove;
							ay = y - yMove;
							dist = Math.Sqrt(ax * ax + ay * ay);
							if (dist < dmin) { dmin = dist; i = 1; xr[i] = x; yr[i] = y; }
						}
					}
				}
				// If the test point is inside, the crossings of a line from it along angle + π/2
				// with the selection are stored from xr[1] on.
				if (iel1 > 0)
				{
					temp1 = angle + 0.5 * Pi;
					if (temp1 >= 2 * Pi) { temp1 -= 2 * Pi; }
					xRight = dist + bx * Math.Cos(temp1);
					yabove = temp + bx * Math.Sin(temp1);
					i = 0;
					for (j = 1; j <= kSel; j++)
					{
						k = 1;
						TwoLine(dist, temp, xSel[j - 1], ySel[j - 1], xRight, yabove, xSel[j], ySel[j],
						out x, out y, ref k);
						if (x != 0 || y != 0) { i++; xr[i] = x; yr[i] = y; }
					}
				}
				// The point is set 0.15 units back from xr[1] against temp1; azHor returns temp1
				// and azVer the direction from the crossing to the chord midpoint.
				xPoint = xr[1] - 0.15 * Math.Cos(temp1);
				yPoint = yr[1] - 0.15 * Math.Sin(temp1);
				azHor = temp1;
				azVer = angle;
				return;
			}
		}

		/// <summary>
		/// Walks dist1 from (x1, y1) toward (x2, y2), then dist2 square to the baseline: left when
		/// iParam is 1, right when it is 2. From (0,0) toward (10,0) with dist1 4 and dist2 3,
		/// iParam 1 gives (4, 3) and iParam 2 gives (4, −3). Any other iParam leaves angle1 at 0,
		/// so dist2 adds along the baseline. NaN input or two zero distances leave (0,0).
		/// </summary>
		public static void Perpendicular(int iParam, double x1, double y1, double x2, double y2,
		double dist1, double dist2, out double xt, out double yt)
		{
			xt = 0.0;
			yt = 0.0;
			double ax, ay, angle, angle1, dist, angleY;
			dist = angle1 = 0.0;
			double now = 0.0;
			angle1 = now;
			angle = now;
			ay = now;
			ax = now;
			double Pi = 3.1415926;
			if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
			{
				MessageBox.Show("Problem of data-Perpendicular"); return;
			}
			if (double.IsNaN(dist1) || double.IsNaN(dist2))
			{
				MessageBox.Show("Problem of data-Perpendicular"); return;
			}
			if (dist1 == 0 && dist2 == 0) { return; }
			ax=x2 - x1;
			ay=y2 - y1;
			angle=Math.Atan2(ay,ax);
			if (angle<0) { angle += 2 * Pi; }
			if (iParam==1)
			{
				angle1 = angle + 0.5 * Pi;
				if (angle1 >=  2 * Pi) { angle1 -= 2 * Pi; }
			}
			if (iParam==2)
			{
				angle1 = angle - 0.5 * Pi;
				if (angle1 < 0.0) { angle1 += 2 * Pi; }
			}
			// dist and angleY hold the foot point on the baseline.
			dist=x1 + dist1 * Math.Cos(angle);
			angleY = y1 + dist1 * Math.Sin(angle);
			xt = dist + dist2 * Math.Cos(angle1);
			yt = angleY + dist2 * Math.Sin(angle1);
			return;
		}

		/// <summary>
		/// Locates a station from directions dir[0..2], observed there to the known points 0..2 and
		/// passed through GradToRadian. The result is the mean of two intersections, n1,m1 and
		/// n2,m2, built around an auxiliary point. Outputs stay 0 when points 0 and 2 lie within
		/// 0.005 of each other, when the auxiliary point lies within 0.005 of point 1, or when
		/// alpha is exactly π, because neither branch runs then.
		/// </summary>
		public static void Inverse(double[] x, double[] y, double[] dir,
		out double xt, out double yt)
		{
			double d1, cp, angle, angle1, angle2, alpha, alpha1, alpha2;
			double x1, y1, dr, dr1, n1, m1, n2, m2;
			double[] direc = new double[5];
			angle1 = angle2 = alpha1 = alpha2 = 0.0;
			x1 = y1 = n1 = m1 = n2 = m2 = 0.0;
			xt = 0.0;
			yt = 0.0;
			double Pi = 3.141592654;
			int k, m, n;
			m = n = 0;
			k = 2;
			int nsize1;
			nsize1 = 999999;
			doubleArray(x, ref nsize1); doubleArray(y, ref nsize1); doubleArray(dir, ref nsize1);
			nsize1 = nsize1 - 3;
			// Needs the bound from doubleArray, minus 3, to be at least 2.
			if (k > nsize1) { MessageBox.Show("Index array Inverse"); return; }
			m = 0;
			for (; m <= k; m++)
			{
				direc[m] = GradToRadian(dir[m]);
			}
			// Unwraps the directions so each one exceeds the one before: radians 5.9, 0.2 and 0.9
			// become 5.9, 6.483 and 7.183, giving alpha1 ≈ 0.583 between rays 0 and 1 and alpha2 =
			// 0.7 between rays 1 and 2.
			if (direc[1] < direc[0]) { direc[1] = direc[1] + 2 * Pi; }
			if (direc[2] < direc[1]) { direc[2] = direc[2] + 2 * Pi; }
			alpha1 = direc[1] - direc[0];
			alpha2 = direc[2] - direc[1];
			double bx, by;
			bx = x[0] - x[2];
			by = y[0] - y[2];
			double gap = Math.Sqrt(bx * bx + by * by);
			if (gap < 0.005) { return; }
			// angle is the bearing from point 2 to point 0, and cp is their distance, used as the
			// length of every construction ray.
			angle = Math.Atan2(by, bx);
			if (angle < 0.0) { angle += 2 * Pi; }
			cp = Math.Sqrt(bx * bx + by * by);
			alpha = alpha2 + alpha1;
			double dx, dy, ex, ey, fx, fy, gx, gy;
			// For a total above π, rays from point 0 at angle + alpha2 and from point 2 at angle +
			// π − alpha1 cross at the auxiliary point (x1, y1).
			if (alpha > Pi)
			{
				dx = x[0];
				dy = y[0];
				ex = x[2];
				ey = y[2];
				angle2 = angle + alpha2;
				if (angle2 >= 2 * Pi) { angle2 -= 2 * Pi; }
				fx = dx + cp * Math.Cos(angle2);
				fy = dy + cp * Math.Sin(angle2);
				angle1 = angle + Pi - alpha1;
				if (angle1 >=  2 * Pi) { angle1 -= 2 * Pi; }
				if (angle1 < 0.0) { angle1 += 2 * Pi; }
				gx = ex + cp * Math.Cos(angle1);
				gy = ey + cp * Math.Sin(angle1);
				n = 0;
				TwoLine(dx, dy, ex, ey, fx, fy, gx, gy, out x1, out y1, ref n);
				dr = x[1] - x1;
				dr1 = y[1] - y1;
				d1 = Math.Sqrt(dr * dr + dr1 * dr1);
				if (d1 < 0.005) { return; }
				// The line through the auxiliary point and point 1 is then cut by a line from
				// point 0 along angle1 + alpha1 and by one from point 2 along angle1 − alpha2.
				angle1 = Math.Atan2(dr1, dr);
				if (angle1 < 0.0) { angle1 += 2 * Pi; }
				angle2 = angle1 + alpha1;
				if (angle2 >  2 * Pi) { angle2 -= 2 * Pi; }
				fx = dx - cp * Math.Cos(angle2);
				fy = dy - cp * Math.Sin(angle2);
				ex = x1;
				ey = y1;
				gx = x[1];
				gy = y[1];
				n = 0;
				TwoLine(dx, dy, ex, ey, fx, fy, gx, gy, out n1, out m1, ref n);
				angle2 = angle1 - alpha2;
				if (angle2 < 0.0) { angle2 += 2 * Pi; }
				dx = x[2];
				dy = y[2];
				fx = dx - cp * Math.Cos(angle2);
				fy = dy - cp * Math.Sin(angle2);
				n = 0;
				TwoLine(dx, dy, ex, ey, fx, fy, gx, gy, out n2, out m2, ref n);
			}
			// For a total below π, the same construction uses rays at angle + alpha2 − π from
			// point 0 and angle − alpha1 from point 2.
			if (alpha < Pi)
			{
				dx = x[0];
				dy = y[0];
				ex = x[2];
				ey = y[2];
				angle2 = angle + alpha2 - Pi;
				if (angle2 >=  2 * Pi) { angle2 -= 2 * Pi; }
				if (angle2 < 0.0) { angle2 += 2 * Pi; }
				fx = dx + cp * Math.Cos(angle2);
				fy = dy + cp * Math.Sin(angle2);
				angle1 = angle - alpha1;
				if (angle1 >= 2 * Pi) { angle1 -= 2 * Pi; }
				if (angle1 < 0.0) { angle1 += 2 * Pi; }
				gx = ex + cp * Math.Cos(angle1);
				gy = ey + cp * Math.Sin(angle1);
				n = 0;
				TwoLine(dx, dy, ex, ey, fx, fy, gx, gy, out x1, out y1, ref n);
				dr = x[1] - x1;
				dr1 = y[1] - y1;
				d1 = Math.Sqrt(dr * dr + dr1 * dr1);
				if (d1 < 0.005) { return; }
				angle1 = Math.Atan2(dr1, dr);
				if (angle1 < 0.0) { angle1 += 2 * Pi; }
				angle2 = angle1 + alpha1;
				if (angle2 >  2 * Pi) { angle2 -= 2 * Pi; }
				fx = dx - cp * Math.Cos(angle2);
				fy = dy - cp * Math.Sin(angle2);
				ex = x1;
				ey = y1;
				gx = x[1];
				gy = y[1];
				n = 0;
				TwoLine(dx, dy, ex, ey, fx, fy, gx, gy, out n1, out m1, ref n);
				angle2 = angle1 - alpha2;
				if (angle2 < 0.0) { angle2 += 2 * Pi; }
				dx = x[2];
				dy = y[2];
				fx = dx - cp * Math.Cos(angle2);
				fy = dy - cp * Math.Sin(angle2);
				n = 0;
				TwoLine(dx, dy, ex, ey, fx, fy, gx, gy, out n2, out m2, ref n);
			}
			xt = 0.5 * (n1 + n2);
			yt = 0.5 * (m1 + m2);
			return;
		}
		/// <summary>
		/// Intersects rays from known points A and B, turned by ang1 at A and ang2 at B from the
		/// baseline after GradToRadian. iParam 1 places the point left of A→B and iParam 2 places
		/// it right. With A (0,0), B (10,0) and both angles 45° after conversion, iParam 1 aims A's
		/// ray at 45° and B's at 135°, and they meet at (5, 5). A zero or NaN angle leaves (0,0).
		/// </summary>
		public static void AngularResect(int iParam, double xa, double ya, double xb, double yb,
		double ang1, double ang2, out double xt, out double yt)
		{
			int i = 0;
			xt = 0.0;
			yt = 0.0;
			double Pi = 3.1415926;
			double alpha, angle, gap, gap2, alpha2, t1, t2;
			double x1, y1, x2, y2;
			x1 = y1 = x2 = y2 = 0.0;
			if (double.IsNaN(xa) || double.IsNaN(ya) || double.IsNaN(xb) || double.IsNaN(yb))
			{
				MessageBox.Show("Problem of data-AngularResect");
				return;
			}
			if (double.IsNaN(ang1) || double.IsNaN(ang2))
			{
				MessageBox.Show("Problem of data-AngularResect"); return;
			}
			if (ang1 == 0 || ang2 == 0) { return; }
			double bx, by;
			bx = xb - xa;
			by = yb - ya;
			// The baseline length gap is reused as the length of both rays.
			gap = Math.Sqrt(bx * bx + by * by);
			alpha = Math.Atan2(by, bx);
			if (alpha < 0.0) { alpha += 2 * Pi; }
			gap2 = GradToRadian(ang1);
			alpha2 = GradToRadian(ang2);
			if (iParam == 1)
			{
				angle = alpha + gap2;
				if (angle >=  2 * Pi) { angle -= 2 * Pi; }
				x1 = xa + gap * Math.Cos(angle);
				y1 = ya + gap * Math.Sin(angle);
				angle = alpha + Pi - alpha2;
				if (angle >= 2 * Pi) { angle -= 2 * Pi; }
				if (angle < 0.0) { angle += 2 * Pi; }
				x2 = xb + gap * Math.Cos(angle);
				y2 = yb + gap * Math.Sin(angle);
			}
			if (iParam == 2)
			{
				angle = alpha - gap2;
				if (angle < 0.0) { angle += 2 * Pi; }
				x1 = xa + gap * Math.Cos(angle);
				y1 = ya + gap * Math.Sin(angle);
				angle = alpha - Pi + alpha2;
				if (angle >= 2 * Pi) { angle -= 2 * Pi; }
				if (angle < 0.0) { angle += 2 * Pi; }
				x2 = xb + gap * Math.Cos(angle);
				y2 = yb + gap * Math.Sin(angle);
			}
			i = 0;
			// The lines passed are A to (x1, y1) and B to (x2, y2).
			TwoLine(xa, ya, xb, yb, x1, y1, x2, y2, out t1, out t2, ref i);
			xt = t1;
			yt = t2;
		}

		/// <summary>
		/// Places a point dist1 from (x1, y1) and dist2 from (x2, y2), left of the baseline for
		/// iParam 1 and right for iParam 2. It leaves (0,0) on NaN, on a zero distance, or when the
		/// baseline is at least dist1 + dist2 so that no triangle forms: a base of 10 with
		/// distances 4 and 6 stops here.
		/// </summary>
		public static void LinearResect(int iParam, double x1, double y1, double x2, double y2,
		double dist1, double dist2, out double xt, out double yt)
		{
			xt = 0.0;
			yt = 0.0;
			double ax, ay, angle, angle1, distp;
			angle1 = angle = 0.0;
			double now = 0.0;
			distp = now;
			ay = now;
			ax = now;
			double Pi = 3.1415926;
			if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
			{
				MessageBox.Show("Problem of data-LinearResect");
				return;
			}
			if (double.IsNaN(dist1) || double.IsNaN(dist2))
			{
				MessageBox.Show("Problem of data-LinearResect");
				return;
			}
			if (dist1 == 0 || dist2 == 0) { return; }
			ax = x2 - x1;
			ay = y2 - y1;
			distp = Math.Sqrt(ax * ax + ay * ay);
			angle = Math.Atan2(ay, ax);
			if (angle < 0.0) { angle += 2 * Pi; }
			if (distp >= dist1 + dist2) { return; }
			if (iParam == 1)
			{
				angle1 = angle + 0.5 * Pi;
				if (angle1 >=  2 * Pi) { angle1 = angle1 - 2 * Pi; }
			}
			if (iParam == 2)
			{
				angle1 = angle - 0.5 * Pi;
				if (angle1 < 0.0) { angle1 += 2 * Pi; }
			}
			// Triangle's two outputs are applied as ax along the baseline and ay along the normal
			// from (x1, y1).
			Triangle(distp, dist1, dist2, out ax, out ay);
			xt = x1 + ax * Math.Cos(angle) + ay * Math.Cos(angle1);
			yt = y1 + ax * Math.Sin(angle) + ay * Math.Sin(angle1);
		}
    }
}
