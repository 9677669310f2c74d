/*
 * Draws a printed profile of line features clipped to a corridor around a section line, labels
 * where they cross it, and tests triangles for flatness or overlap with a stored set. PrintGeoLine
 * builds a corridor rectangle around the segment and clips each line to it with ClipLine. It
 * measures the kept points against border segments with DistPnt and draws them, then finds
 * crossings with TwoLine and writes number and description labels through RotTextPrevPrint and
 * ShareString. PrintIntersect labels one segment's crossing and records label positions in caller
 * arrays. CheckTriang and CheckTriangleInTin report their result through iCond.
 */
using System;
using System.Windows.Forms;



namespace MyProfile
{
    partial class BorderPointMerger
    {


		//==========     NodeTopo     ==========


		//==========     Arc_3Pnt     ==========


		//==========     PrintGeoLine     ==========

		public static void PrintGeoLine(System.Drawing.Printing.PrintPageEventArgs e,
			double efk, double pik1, double pik2, double x1, double y1, double x2, double y2,
			int kLin, int[] nLineCode, int[] k1, int[] k2, double[] xLin, double[] yLin,
			int kSymbLine, string[] sDescr, int[] nSign,
			int ix1, int iy1, int ix2, int iy2, double pikBeg, double sPixInch, int iScaleHor,
			int ih, int iFont, int kb, double[] xb, double[] yb, double[] xf, double[] yf,
			int[] kd1, int[] kd2, double[] xd, double[] yd, int[] nr, double[] xr, double[] yr
			)
        {
			System.Drawing.Graphics g = e.Graphics;
            int i;
            int i50 = 50;
            char[] sss = { '/' };
            string[] dText = new string[i50];
            string sDummy = "";
            double xxx1, xxx2, yyy1, yyy2;
            double xp, yp, dx, dy, da, db, dd, dz, d1, d2;
            double[] xx = new double[10];
            double[] yy = new double[10];
            double pi = 3.1415926;

            System.Drawing.Pen p1 = new System.Drawing.Pen(System.Drawing.Color.Black);
			System.Drawing.SolidBrush sb1 = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			System.Drawing.SolidBrush sb2 = new System.Drawing.SolidBrush(System.Drawing.Color.White);

			dx = x2 - x1;
            dy = y2 - y1;
            // The section length is shortened by 0.1 so the corridor ends stop just short of both
            // endpoints.
            db = Math.Sqrt(dx * dx + dy * dy) - 0.1;

            // The direction angle is moved into [0, 2π), and d1 is the perpendicular direction,
            // also kept in that range.
            dz = Math.Atan2(dy, dx);
            if (dz < 0)
            {
                dz = dz + 2 * pi;
            }
            d1 = dz + 0.5 * pi;
            if (d1 > 2 * pi)
            {
                d1 = d1 - 2 * pi;
            }

            // The shortened segment is centred on the midpoint, so 0.05 is trimmed from each end.
            xp = 0.5 * (x1 + x2);
            yp = 0.5 * (y1 + y2);
            xxx1 = xp - 0.5 * db * Math.Cos(dz);
            yyy1 = yp - 0.5 * db * Math.Sin(dz);
            xxx2 = xp + 0.5 * db * Math.Cos(dz);
            yyy2 = yp + 0.5 * db * Math.Sin(dz);

            dx = xb[3] - xb[0];
            dy = yb[3] - yb[0];

            // The corridor width is the distance from xb[0] to xb[3], less 0.1; each side of the
            // segment gets half of it.
            da = Math.Sqrt(dx * dx + dy * dy) - 0.1;
            // The four corners form a rectangle around the shortened segment, and xx[4] repeats
            // xx[0] to close it. i = 4 is the last vertex index passed to ClipLine.
            xx[0] = xxx1 + 0.5 * da * Math.Cos(d1);
            yy[0] = yyy1 + 0.5 * da * Math.Sin(d1);
            xx[1] = xxx2 + 0.5 * da * Math.Cos(d1);
            yy[1] = yyy2 + 0.5 * da * Math.Sin(d1);
            xx[2] = xxx2 - 0.5 * da * Math.Cos(d1);
            yy[2] = yyy2 - 0.5 * da * Math.Sin(d1);
            xx[3] = xxx1 - 0.5* da * Math.Cos(d1);
            yy[3] = yyy1 - 0.5* da * Math.Sin(d1);
            xx[4] = xx[0];
            yy[4] = yy[0];
            i = 4;

            // Horizontal scale divisor: iScaleHor = 1000 gives d2 = 10.
            d2 = 0.01 * (double)iScaleHor;
			int itemp = ix1;
			int itempy1 = iy1;
			int itempy2 = iy2;
			// Lines are numbered from 1, and k1[m]..k2[m] is an inclusive index range into
			// xLin/yLin.
			for (int m = 1; m <= kLin; m++)
			{
				int iMinor = k1[m];
				int iMajor = k2[m];
				int jj = -1;
				for (int j = iMinor; j <= iMajor; j++)		//  Build temporary arrays xf and yf
				{
					jj = jj + 1;
					xf[jj] = xLin[j];
					yf[jj] = yLin[j];
				}
				// jj is the last filled index in xf/yf, not a count. ClipLine writes pieces as
				// inclusive ranges kd1[j]..kd2[j] into xd/yd, with nIntersect the last piece
				// index.
				ClipLine(i, xx, yy, jj, xf, yf, 0.0, 0.0, 0.0, out int nIntersect, kd1, kd2, xd, yd, nr, xr, yr);
				if (nIntersect >= 0)
				{
					for (int j = 0; j <= nIntersect; j++)
					{
						iMinor = kd1[j];
						iMajor = kd2[j];
						int n = 0;
						for (int k = iMinor; k <= iMajor; k++)
						{
							xxx1 = xb[kb - 1];
							yyy1 = yb[kb - 1];
							xxx2 = xb[kb];
							yyy2 = yb[kb];
							// Each clipped point is measured against the last border segment (kb-1
							// to kb) and the one before it (kb-2 to kb-1). The first result gives
							// the along-section offset and the second the across distance.
							DistPnt(xd[k], yd[k], xxx1, yyy1, xxx2, yyy2, out da, out int ip, out xp, out yp);
							xxx1 = xb[kb - 2];
							yyy1 = yb[kb - 2];
							xxx2 = xb[kb - 1];
							yyy2 = yb[kb - 1];
							DistPnt(xd[k], yd[k], xxx1, yyy1, xxx2, yyy2, out db, out int in_pnt, out xp, out yp);
							// A point is kept only when both DistPnt calls report a positive flag.
							// n starts at 1, so xr/yr are filled from index 1 and overwrite what
							// ClipLine left there.
							if (ip > 0 && in_pnt > 0)
							{
								n = n + 1;
								xr[n] = pikBeg + da;
								yr[n] = db;
							}
						}
						if (n > 1)
						{
							// Consecutive kept points become page segments, with the across
							// distance on the horizontal axis and the chainage on the vertical
							// axis. Example: yr = 50, d2 = 10, sPixInch = 1 gives a horizontal
							// value of ix1 + 50.
							for (int k = 2; k <= n; k++)
							{
								dx = yr[k - 1];
								dx = dx / d2;
								iMinor = itemp + System.Convert.ToInt32(10 * dx / sPixInch);
								dx= yr[k];
								dx = dx / d2;
								iMajor = itemp + System.Convert.ToInt32(10 * dx / sPixInch);
								dy = xr[k - 1];
								dy = dy - pik1;
								dy = dy / d2;
								int i1 = itempy1 + System.Convert.ToInt32(10 * dy / sPixInch);
								dy = xr[k];
								dy = dy - pik1;
								dy = dy / d2;
								int i2 = itempy1 + System.Convert.ToInt32(10 * dy / sPixInch);
								// Only the lower page limit iy2 is checked, and only for the
								// segment's second end.
								if (i2 <= itempy2)
								{
									p1.Width = 1;
									g.DrawLine(p1, iMinor, i1, iMajor, i2);
								}
							}
						}
					}
					// Second pass: each clipped segment is intersected with the section line to
					// place a chainage label.
					for (int j = 0; j <= nIntersect; j++)
					{
						iMinor = kd1[j];
						iMajor = kd2[j];
						for (int k = iMinor + 1; k <= iMajor; k++)
						{
						    xxx1 = xd[k - 1];
						    yyy1 = yd[k - 1];
						    xxx2 = xd[k];
						    yyy2 = yd[k];
						    int ic = 1;
						    TwoLine(x1, y1, xxx1, yyy1, x2, y2, xxx2, yyy2, out xp, out yp, ref ic);
						    // An intersection at exactly (0, 0) is treated as no crossing.
						    if (xp != 0 || yp != 0)
						    {
						        dx = xp - x1;
						        dy = yp - y1;
						        da = Math.Sqrt(dx * dx + dy * dy);
						        xp = pikBeg + da;
						        // Convert.ToInt32 rounds, so the quotient can round up and leave a
						        // negative remainder, which +100 corrects. Example: da = 1275
						        // gives ic1 = 13 and dd = -25, so dd becomes 75.
						        int ic1 = System.Convert.ToInt32(0.01 * da);
						        dd = da - ic1 * 100;
						        if (dd < 0)
						        {
						            dd = dd + 100;
						        }
						        ic = System.Convert.ToInt32(dd + 0.001);
						        int itempx = itemp + ih / 2;
						        dy = xp - pik1;
						        dy = dy / d2;
						        int itempy = itempy1 + System.Convert.ToInt32(10 * dy / sPixInch);
						        sDummy = string.Format("{0}", ic);
						        // A white box is filled first so the rotated number prints over a
						        // blank background.
						        g.FillRectangle(sb2, itempx - iFont - iFont / 2, itempy - iFont, iFont + iFont / 2, 2 * iFont);
                                RotTextPrevPrint(e, sDummy, itempx - iFont / 2, itempy - iFont, iFont, 90, sb1, 0);
                                // The first symbol whose nSign matches the line code supplies the
                                // description. ShareString splits it at '/', and the element at
                                // the index it returns is printed unrotated below the number.
                                for (int l = 1; l <= kSymbLine; l++) {
                                    if (nLineCode[m]==nSign[l]) { 
									   ShareString(sDescr[l], i50, sss, out int iii, out dText);
                                       sDummy = dText[iii];
                                       RotTextPrevPrint(e, sDummy, itempx, itempy + iFont / 2, iFont, 0, sb1, 0);
								       break;
							        }
                                }
							}
                        }
                    }
                }
            }
            p1.Dispose();
            sb1.Dispose();
            sb2.Dispose();
		}


        //==========     PrintIntersect     ==========


        public static void PrintIntersect(System.Drawing.Printing.PrintPageEventArgs e,
            int kSymbLine, string[] sDescr, int[] nSign, int lineCode,
            double xr1, double yr1, double xr2, double yr2, int ix, int iy,
            int iFont, ref int kys, int[] iys, int[] nps)
        {
            System.Drawing.Graphics g = e.Graphics;
            int iii, j;
            int i50 = 50;
            char[] c50 = { '/' };
            string[] dText = new string[i50];
            string sDummy;
            double dd, dRest;
            System.Drawing.SolidBrush sb1 = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			System.Drawing.SolidBrush sb2 = new System.Drawing.SolidBrush(System.Drawing.Color.White);

			sDummy = "";
            dRest = 0;
            // A label is printed only when the segment's y value changes sign, here going from
            // non-positive to positive.
            if (yr1 <= 0 && yr2 > 0)
            {
                for (j = 1; j <= kSymbLine; j++)
                {
                    if (lineCode == nSign[j])
                   {
                        ShareString(sDescr[j], i50, c50, out iii, out dText);
                        sDummy = dText[iii];
                       RotTextPrevPrint(e, sDummy, ix, iy + iFont / 2, iFont, 0, sb1, 0);
                       break;
                    }
                }
                // The crossing chainage is taken from whichever end lies closer to y = 0.
                dd = xr1;
                if (Math.Abs(yr1) > yr2)
                {
                    dd = xr2;
                }
                iii = System.Convert.ToInt32(0.01 * dd);
                dRest = dd - iii * 100;
                if (dRest < 0)
                {
                    dRest = dRest + 100;
                }
                iii = System.Convert.ToInt32(dRest + 0.001);
                // At most 13 labels are recorded. kys is incremented before storing, so iys and
                // nps need index 13 to be valid.
                if (kys < 13)
                {
                    kys = kys + 1;
                    iys[kys] = iy;
                    nps[kys] = iii;
                }
            }
            // Opposite crossing direction; the description is placed a further half font height
            // lower.
            if (yr2 <= 0 && yr1 > 0)
            {
                for (j = 1; j <= kSymbLine; j++)
                {
                    if (lineCode == nSign[j])
                    {
                        ShareString(sDescr[j], i50, c50, out iii, out dText);
                        sDummy = dText[iii];
                        RotTextPrevPrint(e, sDummy, ix, iy + iFont, iFont, 0, sb1, 0);
                        break;
                    }
                }
                dd = xr2;
                if (Math.Abs(yr2) > yr1)
                {
                    dd = xr1;
                }
                iii = System.Convert.ToInt32(0.01 * dd);
                dRest = dd - iii * 100;
                if (dRest < 0)
                {
                    dRest = dRest + 100;
                }
                iii = System.Convert.ToInt32(dRest + 0.001);
                if (kys < 13)
                {
                    kys = kys + 1;
                    iys[kys] = iy;
                    nps[kys] = iii;
                }
            }
            sb1.Dispose();
            sb2.Dispose();
        }


		//==========     CheckTriang     ==========

		public static void CheckTriang(double xa, double ya, double xb, double yb, double xc, double yc, out int iCond, out double h)
        {

            int ii4 = 4;
            int i, j, k;
            double da, db, dc, dd, d1, d2, da1, db1, dz, dz1;
            double[] wx = new double[ii4 + 1];
            double[] wy = new double[ii4 + 1];

            iCond = 0;
            h = 0;
			j = 0;
			d1 = d2 = 0;
			da1 = db1 = dz = dz1 = 0;
			dd = dc = 0;
			db = da = 0;
			wx[1] = xa;
			wy[1] = ya;
			wx[2] = xb;
			wy[2] = yb;
			wx[3] = xc;
			wy[3] = yc;
			wx[4] = xa;
			wy[4] = ya;
			dd = 0;
			// The triangle is closed by repeating vertex a at index 4. The loop finds the longest
			// side, and j marks the index of that side's end vertex. On equal lengths the first
			// side wins because the test is strict.
			for (i = 2; i <= ii4; i++)
			{
				da = wx[i] - wx[i - 1];
				db = wy[i] - wy[i - 1];
				dc = Math.Sqrt(da * da + db * db);
				if (dc > dd)
				{
					dd = dc;
					j = i;
					d1 = wx[i - 1];
					d2 = wy[i - 1];
					db1 = wx[i];
					dz1 = wy[i];
				}
			}
			// The vertex opposite the longest side is chosen: j = 2 is side a-b, so c; j = 3 is
			// b-c, so a; j = 4 is c-a, so b. If every side has zero length, j stays 0 and all
			// points passed to DistPnt stay zero.
			if (j == 2)
			{
				k = 3;
				da1 = wx[k];
                dz = wy[k];
			}
			if (j == 3)
			{
				k = 1;
				da1 = wx[k];
                dz = wy[k];
            }
            if (j == 4)
            {
                k = 2;
                da1 = wx[k];
                dz = wy[k];
            }
			// h is the first output of DistPnt for the opposite vertex against the longest side. A
			// value below 0.004 marks the triangle as too flat.
			DistPnt(da1, dz, d1, d2, db1, dz1, out h, out k, out da, out db);
			if (h < 0.004)
            {
                iCond=1;
            }
		}


		//==========     SelIntersect     ==========


		//==========     CheckTriangleInTin     ==========

		 public static void CheckTriangleInTin(double x1, double y1, double x2, double y2, double x3, double y3,
			 int kTin, double[] xTin, double[] yTin, out int iCond)
        {
			int i4 = 4;
			int i, j, k;
			double dxc, dyc, d1, d2;
			double[] wx1 = new double[i4 + 1];
			double[] wy1 = new double[i4 + 1];
			double[] wx2 = new double[i4 + 1];
			double[] wy2 = new double[i4 + 1];

			iCond = 0;
			// Fewer than four stored values cannot hold one triangle, so iCond stays 0.
			if (kTin < 4) {
				return;
			}
			wx2[0] = x1;
            wy2[0] = y1;
            wx2[1] = x2;
            wy2[1] = y2;
            wx2[2] = x3;
            wy2[2] = y3;
            wx2[3] = x1;
            wy2[3] = y1;
            dxc = (x1 + x2 + x3) / 3;
            dyc = (y1 + y2 + y3) / 3;
            // Stored triangles take four slots each, starting at index 1. Slots j..j+2 are read as
            // vertices, and kTin / 4 gives the number of triangles.
            i = kTin / 4;
            j = -3;
            for (k = 1; k <= i; k++)
            {
                j = j + 4;
                wx1[0] = xTin[j];
                wy1[0] = yTin[j];
                wx1[1] = xTin[j + 1];
                wy1[1] = yTin[j + 1];
                wx1[2] = xTin[j + 2];
                wy1[2] = yTin[j + 2];
                wx1[3] = xTin[j];
                wy1[3] = yTin[j];
                // Overlap is found by testing each triangle's centroid against the other triangle.
                // The first hit sets iCond = 1 and ends the search.
                int in_index = in_out(3, ref wx1, ref wy1, dxc, dyc);
				if (in_index > 0) {
					iCond = 1;
					return;
				}
				d1 = (wx1[0] + wx1[1] + wx1[2]) / 3;
				d2 = (wy1[0] + wy1[1] + wy1[2]) / 3;
                in_index = in_out(3, ref wx2, ref wy2, d1, d2);
				if (in_index > 0) {
					iCond = 1;
					return;
				}
            }
		}

	}   // End Class
}   // End namespace
