using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
		/// <summary>
		/// Returns in xpol, ypol a point inside the outline x[1..k], y[1..k] that avoids the kin
		/// inset rings stored in xin, yin from k1[i] to k2[i]. ParcelIntersect also reads x[0] as
		/// the start of the first edge. xr, yr, zr, xd and yd go to ParcelIntersect as scratch and
		/// are overwritten. If no vertical test line yields an inside segment, both outputs stay 0.
		/// </summary>
		public static void PolygonLabel(int k, ref double[] x, ref double[] y, int kin, ref int[] k1, ref int[] k2, ref double[] xin, ref double[] yin, out double xpol, out double ypol, ref double[] xr, ref double[] yr, ref double[] zr, ref double[] xd, ref double[] yd, ref double[] zd)
		{
			// This procedure uses the method of centers to ensure a label placement
			//  inside the polygon boundary.  Basically, you horizontally segment the
			//  polygon.  Find the mid points of all segments that are inside the polygon.
			//  The longest segment found is extended to the polygon boundary on both
			//  sides, and the mid points is the label point.  The search of segment are 
			//  is limited to an X ray through the center of the X extents of the polygon
			//  which should speed up the calculations
			
			double A, B, C, D, dtemp, Xmax, Xmin, Ymax, Ymin, DX, DS, Xnew, DSEG, Xlab, Ylab;
			// This point-nearness tolerance is handed to ParcelIntersect, which raises any value
			// below 0.003 to 0.003.
			double DStol = 0.005;			// This value will probably work for most plottings
			// The following values can be increased if room is needed and the
			//  limit arrays are imposed on the call for z, ZA, ZB
			
			int karr;
			int kpntr;
			int kLtemp = 0;
			// Working buffers for ParcelIntersect: red1 and red2 receive each inside piece's start
			// and end index into xsegRED and ysegRED, and nsegRed is its sort scratch.
			// ParcelIntersect caps its writes by the length of xsegRED and ysegRED.
			int[] nsegRed = new int[200];
			int[] red1 = new int[200];
			int[] red2 = new int[200];
			double[] xsegRED = new double[200];
			double[] ysegRED = new double[200];

			C = B = A = 0;
			DS = DX = 0;
			C = B = A = 0;
			Xlab = Ylab = 0;
			xpol = 0;
			ypol = 0;
			
			// The extents start from a large sentinel so that any vertex inside that range
			// replaces it on the first pass.
			dtemp = 9.9999999E+06;
			Xmin = dtemp;
			Ymin = dtemp;
			Xmax = -dtemp;
			Ymax = -dtemp;
			for (int q = 1; q <= k; q++)
			{
				if (x[q] < Xmin)
				{
					Xmin = x[q];
				}
				if (x[q] > Xmax)
				{
					Xmax = x[q];
				}
				if (y[q] < Ymin)
				{
					Ymin = y[q];
				}
				if (y[q] > Ymax)
				{
					Ymax = y[q];
				}
			}
			Ylab = Ymax - Ymin;
			Xlab = Xmax - Xmin;
			
			// The vertical test lines run from one unit below the outline to one unit above it, so
			// both ends of each line start outside.
			B = Ymin - 1;
			D = Ymax + 1;
			Xlab = Xmax - Xmin;
			Xnew = 0.5 * (Xmin + Xmax);
			
			// Scan lines start 40% of the width left of centre and step by 4% of the width 19
			// times, so they fall from 36% left to 36% right of centre. For example, extents
			// 0..100 give Xnew 50, A starting at 10, DX 4, and lines at x = 14, 18, ..., 86.
			A = Xnew - 0.4 * Xlab;
			C = Xnew + 0.4 * Xlab;
			DX = 0.04 * Xlab;
			DSEG = 0;
			for (int t = 1; t < 20; t++)
			{
				A = A + DX;
				// Setting C equal to A makes the test line vertical.
				C = A;
				kLtemp = 0;
				DS = 0;
				// ParcelIntersect overwrites red1, red2, xsegRED and ysegRED on every call, so
				// each line's pieces must be read before the next call.
				ParcelIntersect(A, B, C, D, k, ref x, ref y, kin, ref k1, ref k2, ref xin, ref yin, out kLtemp, ref red1, ref red2, ref xsegRED, ref ysegRED, ref xr, ref yr, ref zr, ref xd, ref yd, ref nsegRed, DStol);

				// Only the midpoint of the longest inside piece over all vertical lines is kept.
				// On equal lengths the earlier piece wins, because the comparison is strict.
				if (kLtemp != 0)
				{
					for (int r = 1; r <= kLtemp; r++)
					{
						karr = red1[r];
						kpntr = red2[r];
						Xlab = xsegRED[kpntr] - xsegRED[karr];
						Ylab = ysegRED[kpntr] - ysegRED[karr];
						DS = Math.Sqrt(Xlab * Xlab + Ylab * Ylab);
						if (DS > DSEG)
						{
							DSEG = DS;
							xpol = 0.5 * (xsegRED[kpntr] + xsegRED[karr]);
							ypol = 0.5 * (ysegRED[kpntr] + ysegRED[karr]);
						}
					}
				}
			}
			
			// Find where the label lines meet the polygon boundary.

			A = Xmin - 1;
			// Second pass: a horizontal line through ypol, reaching past both x extents,
			// re-centres the label along the inside piece that holds it.
			C = Xmax + 1;
			B = ypol;
			D = B;
			kLtemp = 0;
			DS = 0;

			ParcelIntersect(A, B, C, D, k, ref x, ref y, kin, ref k1, ref k2, ref xin, ref yin, out kLtemp, ref red1, ref red2, ref xsegRED, ref ysegRED, ref xr, ref yr, ref zr, ref xd, ref yd, ref nsegRed, DStol);
			
			// With no horizontal pieces, the point from the vertical pass is returned as it is.
			if (kLtemp == 0)
			{
				return;
			}

			for (int s = 1; s <= kLtemp; s++)
			{
				karr = red1[s];
				kpntr = red2[s];
				
				int m = 0;
				// The first piece for which DistPnt sets m above zero for the current label point
				// supplies the new horizontal midpoint. If no piece does, the vertical-pass point
				// stays.
				DistPnt(xpol, ypol, xsegRED[karr], ysegRED[karr], xsegRED[kpntr], ysegRED[kpntr], out DS, out m, out Xlab,
					out Ylab);
				if (m > 0)
				{
					xpol = 0.5 * (xsegRED[kpntr] + xsegRED[karr]);
					ypol = 0.5 * (ysegRED[kpntr] + ysegRED[karr]);
					break;
				}
			}
		}

		/// <summary>
		/// aDat[1..knum] holds values in formula order and kac[1..ka] the operators, with operator
		/// i between values i and i+1. Each * or / is applied first, left to right, its result
		/// taking the place of its right-hand value, and a zero divisor leaves the dividend as it
		/// is. The values left are kept by position over ind and aDat, and * and / are removed
		/// from kai, kac. Then the + and - are applied left to right.
		/// </summary>
		public static void TolerSum(int knum, ref int[] ind, ref double[] aDat, int ka, 
			ref int[] kai, ref int[] kac, out double toler)
		{
			// This procedure takes the number marker array and applies the * and / number group markers
			// and then applies the + and - portions of the entire expression

			int kRedkai;
			toler = 0;
			int i;
			int j;
			int[] indx = new int[10];
			int[] mitch = new int[10];
			double[] aMitch = new double[10];
			int k;
			int kator;
			double tempo;
			double tempN;

			tempN = tempo = 0;

			kRedkai = 0;
			kator = 0;
			// indx lists every value consumed by * or /; for example, 2*3*4 leaves 6 and then 24
			// in place of values 2 and 3, with values 1 and 2 marked as consumed.
			for (i = 1; i <= ka; i++)
			{
				if (kac[i] == 42)
				{
					aDat[i + 1] = aDat[i] * aDat[i + 1];
					kRedkai++;
					indx[kRedkai] = i;
					kator++;
				}

				if (kac[i] == 47)
				{
					aDat[i + 1] = aDat[i + 1] != 0 ? aDat[i] / aDat[i + 1] : aDat[i];
					kRedkai++;
					indx[kRedkai] = i;
					kator++;
				}
			}

			if (kator > 0)
			{
				// Values not consumed by * or / are carried over with their own position as their
				// order key.
				kator = 0;
				for (i = 1; i <= knum; i++)
				{
					j = 0;
					for (k = 1; k <= kRedkai; k++)
					{
						if (indx[k] == i)
						{
							j++;
							break;
						}
					}
					if (j == 0)
					{
						kator++;
						aMitch[kator] = aDat[i];
						mitch[kator] = i;
					}
				}

				if (kator > 1)
				{
					// Re-order the values by their position in the formula
					for (i = 1; i < kator; i++)
					{
						k = i + 1;
						for (j = k; j <= kator; j++)
						{
							if (mitch[i] > mitch[j])
							{
								int temw = mitch[i];
								tempN = aMitch[i];
								mitch[i] = mitch[j];
								aMitch[i] = aMitch[j];
								mitch[j] = temw;
								aMitch[j] = tempN;
							}
						}
					}
				}

				// Move data into the primary arrays for other number insert
				knum = kator;
				// From here on, aDat and kai, kac describe the reduced formula, and the caller
				// sees these changed arrays.
				for (i = 1; i <= kator; i++)
				{
					ind[i] = mitch[i];
					aDat[i] = aMitch[i];
				}

				// Remove the *,/ from the list of actions
				kator = 0;
				// The operator lists are compacted so that only + and - remain, in their original
				// order and aligned with the reduced values.
				for (i = 1; i <= ka; i++)
				{
					if ((kac[i] != 42) & (kac[i] != 47))
					{
						kator++;
						kai[kator] = kai[i];
						kac[kator] = kac[i];
					}
				}
				ka = kator;
			}

			// Don't assume that knum is larger than 1 - it may be none after eliminations
			if (knum == 1)
			{
				// A single remaining value is the result. For example, "4" alone gives 4, and
				// "A*2" with A = 100 reduces to one value, 200. With no values and no operators,
				// the total stays 0.
				toler = aDat[1];
				return;
			}

			tempo = knum > 0 ? aDat[1] : 0;
			// For example, "1.5+2-1" gives aDat = 1.5, 2, 1 and the operators + and -, so the
			// total is 2.5.
			for (i = 1; i <= ka; i++)
			{
				if (kac[i] == 43)
				{
					tempo = tempo + aDat[i + 1];
				}
				if (kac[i] == 45)
				{
					tempo = tempo - aDat[i + 1];
				}
			}
			toler = tempo;
		}

        /// <summary>
        /// Input vertices are x1/y1[0..k1], so k1 is the number of segments. The output gets one
        /// point per vertex: the start and end vertices are moved Dist along their segment's
        /// normal, and each inner vertex is moved to where the two neighbouring offset edges meet.
        /// k2 returns the last index written: -1 if the first bounds check fails and 0 if a later
        /// one does. Segments shorter than 0.001 in both axes produce no point, so k2 can be below
        /// k1.
        /// </summary>
        public static void ParallelLine(double xSel, double ySel, double Dist,
   int k1, ref double[] x1, ref double[] y1, out int k2, ref double[] x2, ref double[] y2)
        {

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l; double m; double n; double p; double q; double r;
            double s; double w; double x; double y; double z; double aa; double al; double am;
            double ao; double ar;
            int jj; int kr; int av; int az; int bb;

            bb = 0;
            c = 0.0;
            b = 0.0;
            a = 0.0;
            i = 0.0;
            h = 0.0;
            g = 0.0;
            e = 0.0;
            d = 0.0;
            r = 0.0;
            q = 0.0;
            p = 0.0;
            n = 0.0;
            m = 0.0;
            l = 0.0;
            y = 0.0;
            x = 0.0;
            w = 0.0;
            s = 0.0;
            ar = 0.0;
            ao = 0.0;
            am = 0.0;
            al = 0.0;
            aa = 0.0;
            z = 0.0;
            // j holds π to seven places and k a full turn; every angle below is normalised into
            // [0, k).
            j = 3.1415926;
            k = 2.0 * j;
            k2 = -1;
            az = -1;
            av = 0;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // find right start point ////////////////////////
            int kMax = 999999;
            // kMax starts high and is passed through doubleArray for both input arrays; after
            // subtracting 2 it must not be below k1, since the loops read x1[k1].
            doubleArray(x1, ref kMax);
            doubleArray(y1, ref kMax);
            kMax = kMax - 2;
            if (k1 > kMax)
            {
                System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                return;
            }
            else
            {
                // The same kind of bound is taken for the output arrays, and every write to x2/y2
                // below is checked against it before storing.
                kMax = 999999;
                doubleArray(x2, ref kMax);
                doubleArray(y2, ref kMax);
                kMax = kMax - 2;
                // q holds the smallest c found so far. Only segments where DistPnt reports kr > 0
                // and a positive c below q are used, so the side is judged from the segment with
                // the smallest positive c.
                q = 99999.9;
                for (jj = 1; jj <= k1; jj++)
                {
                    s = x1[jj - 1];
                    w = y1[jj - 1];
                    x = x1[jj];
                    y = y1[jj];
                    DistPnt(xSel, ySel, s, w, x, y,
                        out c, out kr, out ao, out ar);
                    if (kr > 0 && c > 0.0 && c < q)
                    {
                        q = c;
                        a = x - s;
                        b = y - w;
                        // check case (x,y)=(s,w)
                        if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                            continue;
                        d = Math.Atan2(b, a);
                        if (d < 0.0)
                            d = d + k;

                        // (l, m) is the foot of the perpendicular from the picked point to this
                        // segment's line; e is the direction from that foot to the picked point.
                        PntLine(xSel, ySel, s, w, x, y,
                                out l, out m);
                        a = xSel - l;
                        b = ySel - m;
                        // check case (xSel,ySel)=(l,m)
                        if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                            continue;
                        e = Math.Atan2(b, a);
                        if (e < 0.0)
                            e = e + k;
                        // g is the segment's left-hand normal d + π/2, and h is the unsigned
                        // difference between g and e, taken the short way round, in [0, π].
                        g = d + 0.5 * j;
                        if (g >= k)
                            g = g - k;

                        if (e >= g)
                            h = e - g;
                        if (g > e)
                            h = g - e;
                        if (h > j)
                            h = k - h;
                    }
                }
            }

            // av selects the normal used for every offset. Example: a segment along +x has d = 0
            // and g = π/2. A point above gives e = π/2, h = 0 and av = 0, so offsets use d + π/2.
            // A point below gives e = 3π/2, h = π and av = 1, so offsets use d − π/2. If no
            // segment qualified, h stays 0 and av stays 0.
            if (h > 0.5 * j)
                av = 1;

            // move parallel line ////////////////////////////
            for (jj = 1; jj <= k1; jj++)
            {
                s = x1[jj - 1];
                w = y1[jj - 1];

                x = x1[jj];
                y = y1[jj];

                a = x - s;
                b = y - w;
                // check case (x,y)=(s,w)
                if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                    continue;
                d = Math.Atan2(b, a);
                if (d < 0.0)
                    d = d + k;
                // e is the offset normal of segment jj, on the side chosen by av.
                if (av == 0)
                {
                    e = d + 0.5 * j;
                    if (e >= k)
                        e = e - k;
                }

                if (av > 0)
                {
                    e = d - 0.5 * j;
                    if (e < 0.0)
                        e = e + k;
                }

                // The first segment contributes its start vertex moved Dist along e; it is written
                // before any corner point so x2 keeps vertex order.
                if (jj == 1)
                {
                    az = az + 1;
                    if (az > kMax)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                        k2 = 0;
                        return;
                    }
                    x2[az] = x1[jj - 1] + Dist * Math.Cos(e);
                    y2[az] = y1[jj - 1] + Dist * Math.Sin(e);
                }

                // The last segment contributes its end vertex moved along its own normal; with k1
                // = 1 the same segment writes both the start and end points.
                if (jj == k1)
                {
                    az = az + 1;
                    if (az > kMax)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                        k2 = 0;
                        return;
                    }
                    x2[az] = x1[jj] + Dist * Math.Cos(e);
                    y2[az] = y1[jj] + Dist * Math.Sin(e);
                }

                // For an inner vertex jj, h is the normal of the following segment, and the output
                // point joins the offset edges of segments jj and jj+1.
                if (jj < k1)
                {
                    a = x1[jj + 1] - x1[jj];
                    b = y1[jj + 1] - y1[jj];
                    // check case point jj+1 = point jj
                    if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                        continue;
                    g = Math.Atan2(b, a);
                    if (g < 0.0)
                        g = g + k;
                    if (av == 0)
                    {
                        h = g + 0.5 * j;
                        if (h >= k)
                            h = h - k;
                    }
                    if (av > 0)
                    {
                        h = g - 0.5 * j;
                        if (h < 0.0)
                            h = h + k;
                    }
                    // (z, aa) and (al, am) are vertex jj moved Dist along the normals of the
                    // incoming and outgoing segments.
                    z = x1[jj] + Dist * Math.Cos(e);
                    aa = y1[jj] + Dist * Math.Sin(e);
                    al = x1[jj] + Dist * Math.Cos(h);
                    am = y1[jj] + Dist * Math.Sin(h);
                    a = al - z;
                    b = am - aa;
                    q = Math.Sqrt(a * a + b * b);
                    // When the two offset points coincide, both segments share a direction and the
                    // plain offset point is already the corner.
                    if (q < 0.001)
                    {
                        az = az + 1;
                        if (az > kMax)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                            k2 = 0;
                            return;
                        }
                        x2[az] = x1[jj] + Dist * Math.Cos(e);
                        y2[az] = y1[jj] + Dist * Math.Sin(e);
                    }
                    else
                    {
                        // Otherwise the corner lies on the bisector through the midpoint (n, p) of
                        // the two offset points.
                        n = 0.5 * (z + al);
                        p = 0.5 * (aa + am);
                        // (a, b) runs from the vertex to that midpoint. It is zero when the two
                        // normals point opposite ways, where no corner can be formed, and the
                        // vertex then gets no output point.
                        a = n - x1[jj];
                        b = p - y1[jj];
                        // check case (n,p) = point jj
                        if (Math.Abs(a) < 0.001 && Math.Abs(b) < 0.001)
                            continue;
                        r = Math.Sqrt(a * a + b * b);
                        i = Math.Atan2(b, a);
                        if (i < 0.0)
                            i = i + k;
                        // For normals that differ by θ, r equals Dist·cos(θ/2), so Dist²/r =
                        // Dist/cos(θ/2) reaches the crossing of the two offset edges. Example: a
                        // 90° turn with Dist = 1 gives r ≈ 0.7071 and q ≈ 1.414.
                        q = Dist * Dist / r;
                        az = az + 1;
                        if (az > kMax)
                        {
                            System.Windows.Forms.MessageBox.Show("Index array ParallelLine");
                            k2 = 0;
                            return;
                        }
                        x2[az] = x1[jj] + q * Math.Cos(i);
                        y2[az] = y1[jj] + q * Math.Sin(i);
                    }

                }
            }

            // k2 is set before the closing step, which rewrites points but adds none.
            k2 = az;
            // First and last input vertices within 0.1 of each other mark a closed line. Both
            // output ends are then replaced by the crossing of the first and last offset edges, so
            // the offset closes in a corner.
            a = x1[k1] - x1[0];
            b = y1[k1] - y1[0];
            q = Math.Sqrt(a * a + b * b);
            if (q < 0.1)
            {
                s = x2[0];
                w = y2[0];
                x = x2[1];
                y = y2[1];

                z = x2[az];
                aa = y2[az];
                al = x2[az - 1];
                am = y2[az - 1];

                bb = 0;
                // TwoLine takes its points interleaved: line one's first point, line two's first,
                // line one's second, line two's second, as in PntLine and Circle_3Pnt. Here line
                // one is x2[0]–x2[1] and line two is x2[az]–x2[az−1].
                TwoLine(s, w, z, aa, x, y, al, am, out l, out m,
                     ref bb);
                x2[0] = l;
                y2[0] = m;
                x2[az] = l;
                y2[az] = m;
            }
        }

        /// <summary>
        /// Builds an arc of radius Rad from (xh, yh) to (xk, yk). The centre lies on the chord's
        /// perpendicular bisector, i = √(Rad² − h²) from the midpoint, where h is half the chord.
        /// iLong 0 puts it to the left of the chord direction, iLong 1 to the right, and any other
        /// value leaves it at (0, 0). The centre returns in xRad/yRad, the arc in xWork/yWork with
        /// kWork from Arc_3Pnt, and start, middle and end in xa/ya.
        /// </summary>
        public static void Arc_2Pnt(double xh, double yh, double xk, double yk,
double Rad, ref double xRad, ref double yRad, out int kWork,
ref double[] xWork, ref double[] yWork,
ref int iLong, ref double[] xa, ref double[] ya)
        {

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l;
            double[] xp = new double[5];
            double[] yp = new double[5];
            double p; double q; double r;
            int kWork2; int it; int i1; int i2;

            double z;
            z = 0.0;
            l = 3.1415926;
            i2 = 0;
            i1 = 0;
            it = 0;
            kWork = 0;
            j = k = 0.0;

            a = xk - xh;
            b = yk - yh;
            h = 0.5 * Math.Sqrt(a * a + b * b);
            // A radius no longer than half the chord cannot span both points, so no arc is made
            // and the centre is reset to (0, 0).
            if (Rad <= h)
            {
                kWork = 0;
                xRad = 0.0;
                yRad = 0.0;
                return;
            }

            // Coincident end points return with kWork 0 and xRad/yRad unchanged.
            z = Math.Sqrt(a * a + b * b);
            if (z < 0.001)
                return;

            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * l;

            c = 0.5 * (xh + xk);
            d = 0.5 * (yh + yk);
            g = e + 0.5 * l;
            if (g >= 2.0 * l)
                g = g - 2.0 * l;
            i = Math.Sqrt(Rad * Rad - h * h);
            if (iLong == 0)
            {
                j = c + i * Math.Cos(g);
                k = d + i * Math.Sin(g);
            }
            if (iLong == 1)
            {
                j = c - i * Math.Cos(g);
                k = d - i * Math.Sin(g);
            }
            xRad = j;
            yRad = k;
            c = j;
            d = k;
            // The middle point is Rad from the centre, opposite the direction g. Example: chord 8
            // (h = 4) and Rad = 5 give i = 3. With iLong 0 the middle point lies 2 from the chord
            // midpoint, away from the centre, which gives the short arc. With iLong 1 it lies 8
            // away on the centre's side, which gives the long arc.
            xp[1] = j - Rad * Math.Cos(g);
            yp[1] = k - Rad * Math.Sin(g);
            xp[0] = xh;
            yp[0] = yh;
            xp[2] = xk;
            yp[2] = yk;
            // Arc_3Pnt traces the arc through start, middle and end into xWork/yWork;
            // a kWork2 of 0 returns with kWork still 0.
            Arc_3Pnt(xp, yp, out p, out q, out r,
            out kWork2, ref xWork, ref yWork, ref it);
            if (kWork2 == 0)
                return;

            // maximum index in xWork and yWork
            int kMax = 999999;
            doubleArray(xWork, ref kMax);
            doubleArray(yWork, ref kMax);
            kMax = kMax - 2;
            // If kWork2 exceeds the work arrays' bound less 2, the arc is dropped and kWork reset
            // to 0.
            if (kWork2 > kMax)
            {
                System.Windows.Forms.MessageBox.Show("Index array Arc_2Pnt");
                kWork = 0;
                return;
            }
            kWork = kWork2;
            // The work point nearest the computed middle point, searched over indices 0 to
            // kWork2−1, is moved onto it so the middle point lies exactly on the polyline.
            i = 999999.9;
            for (int f = 0; f < kWork2; f++)
            {
                a = xWork[f] - xp[1];
                b = yWork[f] - yp[1];
                h = Math.Sqrt(a * a + b * b);
                if (h < i)
                {
                    i = h;
                    i1 = f;
                }
            }
            xWork[i1] = xp[1];
            yWork[i1] = yp[1];
            xa[0] = xh;
            ya[0] = yh;
            xa[1] = xp[1];
            ya[1] = yp[1];
            xa[2] = xk;
            ya[2] = yk;
        }

        /// <summary>
        /// Builds a full circle of radius Rad about (xRad, yRad). It places three points in xa/ya
        /// at π/4, π/4 + 2π/3 and π/4 + 4π/3, then lets Circle_3Pnt trace the polyline into
        /// xWork/yWork. kWork is the last index, or 0 when xa/ya are too small or Circle_3Pnt
        /// fails. Circle_3Pnt may swap xa[1] and xa[2].
        /// </summary>
        public static void Circle_Rad(double Rad, double xRad, double yRad, out int kWork,
                                ref double[] xWork, ref double[] yWork,
                                ref double[] xa, ref double[] ya)
        {
            double a; double b; double c; double d; double e; double g;
            int f;
            double h;
            g = 0.0;
            e = 0.0;
            d = 0.0;
            c = 0.0;
            b = 0.0;
            a = 0.0;

            kWork = 0;

            // maximum index in xa and ya
            int kMax = 999999;
            doubleArray(xa, ref kMax);
            doubleArray(ya, ref kMax);
            kMax = kMax - 3;
            if (kMax < 2)
            {
                System.Windows.Forms.MessageBox.Show("Index array Circle_rad");
                return;
            }

            h = 3.1415926;
            // g is a third of a turn, so the three points are spread evenly around the circle.
            g = 2.0 * h / 3.0;
            a = h / 4.0;
            xa[0] = xRad + Rad * Math.Cos(a);
            ya[0] = yRad + Rad * Math.Sin(a);
            a = a + g;
            xa[1] = xRad + Rad * Math.Cos(a);
            ya[1] = yRad + Rad * Math.Sin(a);
            a = a + g;
            xa[2] = xRad + Rad * Math.Cos(a);
            ya[2] = yRad + Rad * Math.Sin(a);
            // d, e and c receive Circle_3Pnt's radius and centre, which go unused here since both
            // are already known.
            Circle_3Pnt(xa, ya, out d, out e, out c,
                        out f, ref xWork, ref yWork);
            if (f == 0)
            {
                System.Windows.Forms.MessageBox.Show("Index array Circle_rad");
                return;
            }
            kWork = f;
        }

        /// <summary>
        /// Finds the circle through x/y[0..2] and traces it as a closed polyline in
        /// xWork/yWork[0..kWork]. The centre is the crossing of the perpendicular bisectors of
        /// p0–p1 and p1–p2, and the radius is the mean of the three centre distances. The trace
        /// runs from p0 by increasing angle back to p0. Coincident neighbouring points or a centre
        /// on p0 return with kWork 0; in the latter case xRad/yRad are already set.
        /// </summary>
        public static void Circle_3Pnt(
        double[] x, double[] y, out double Rad, out double xRad, out double yRad,
        out int kWork, ref double[] xWork, ref double[] yWork)


        {

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l; double m; double n; double p; double q; double r;
            double s; double w; double z;
            double aa; double al; double am; double ao;
            int ja; int jj; int jw; int jz;
            int k1; int k2; int Lt;

            ao = 0.0;
            am = 0.0;
            al = 0.0;
            aa = 0.0;
            z = 0.0;
            w = 0.0;
            s = 0.0;
            r = 0.0;
            q = 0.0;
            d = 0.0;
            c = 0.0;
            b = 0.0;
            a = 0.0;
            p = 0.0;
            i = 0.0;
            h = 0.0;
            g = 0.0;
            e = 0.0;
            m = 0.0;
            l = 0.0;
            k = 0.0;
            j = 0.0;
            Lt = 0;
            jz = 0;
            jw = 0;
            k2 = 0;
            k1 = 0;
            n = 3.1415926;
            Rad = 0.0;
            xRad = 0.0;
            yRad = 0.0;
            kWork = 0;

            // maximum index in input arrays //////////////////
            int kMax = 999999;
            doubleArray(x, ref kMax);
            doubleArray(y, ref kMax);
            // The input arrays must hold indices 0 to 2.
            if (kMax < 2)
            {
                System.Windows.Forms.MessageBox.Show("Index array Circle_3Pnt");
                return;
            }

            // maximum index in output arrays //////////////////
            kMax = 999999;
            doubleArray(xWork, ref kMax);
            doubleArray(yWork, ref kMax);
            kMax = kMax - 3;

            // check case {x[0],y[0]}=={x[1],y[1]}
            a = x[1] - x[0];
            b = y[1] - y[0];
            ao = Math.Sqrt(a * a + b * b);
            if (ao < 0.001)
                return;

            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * n;
            // (q, r)–(s, w) is the bisector of p0–p1: a segment through the chord midpoint along
            // its normal g, reaching h = |p2 − p0| each way.
            c = 0.5 * (x[0] + x[1]);
            d = 0.5 * (y[0] + y[1]);
            g = e + 0.5 * n;
            if (g >= 2.0 * n)
                g = g - 2.0 * n;
            a = x[2] - x[0];
            b = y[2] - y[0];
            h = Math.Sqrt(a * a + b * b);
            q = c + h * Math.Cos(g);
            r = d + h * Math.Sin(g);
            s = c - h * Math.Cos(g);
            w = d - h * Math.Sin(g);

            a = x[2] - x[1];
            b = y[2] - y[1];
            // check case {x[1],y[1]}=={x[2],y[2]}
            ao = Math.Sqrt(a * a + b * b);
            if (ao < 0.001)
                return;

            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * n;
            // (z, aa)–(al, am) is the bisector of p1–p2, built the same way with the same
            // half-length h.
            c = 0.5 * (x[1] + x[2]);
            d = 0.5 * (y[1] + y[2]);
            g = e + 0.5 * n;
            if (g >= 2.0 * n)
                g = g - 2.0 * n;
            z = c + h * Math.Cos(g);
            aa = d + h * Math.Sin(g);
            al = c - h * Math.Cos(g);
            am = d - h * Math.Sin(g);
            Lt = 0;
            // TwoLine crosses the two bisectors, giving the centre (c, d).
            TwoLine(q, r, z, aa, s, w, al, am, out c, out d,
                     ref Lt);
            xRad = c;
            yRad = d;
            // check case (xRad,yRad)==(x[0],y[0])
            a = x[0] - c;
            b = y[0] - d;
            ao = Math.Sqrt(a * a + b * b);
            if (ao < 0.001)
                return;

            // e is the angle of p0 seen from the centre; the trace starts there.
            e = Math.Atan2(b, a);
            if (e < 0.0)
                e = e + 2.0 * n;
            j = Math.Sqrt(a * a + b * b);
            a = x[1] - c;
            b = y[1] - d;
            k = Math.Sqrt(a * a + b * b);
            a = x[2] - c;
            b = y[2] - d;
            l = Math.Sqrt(a * a + b * b);

            h = (j + k + l) / 3.0;
            Rad = h;

            // p is the circumference. The step i starts at 0.195, but the do-while adds 0.005
            // before its first test, so the smallest step is 0.2. It then grows by 0.005 until the
            // point count ja fits the work bound. Example: Rad = 10 gives p ≈ 62.83 and ja = 314
            // at step 0.2; with a bound of 200 the step grows to 0.315, giving ja = 199.
            p = 2 * n * h;

            // minimal step
            i = 0.195;
            ja = Convert.ToInt32(p / i + 0.000001);
            do
            {
                i = i + 0.005;
                ja = Convert.ToInt32(p / i + 0.000001);
            } while (ja > kMax);

            // m is the angular step. Points 1 to ja go round by increasing angle from p0, and
            // index ja is then overwritten with p0 so the polyline closes exactly.
            m = 2.0 * n / ja;
            xWork[0] = x[0];
            yWork[0] = y[0];
            g = e;
            for (jj = 1; jj <= ja; jj++)
            {
                g = g + m;
                if (g >= 2.0 * n)
                    g = g - 2.0 * n;
                xWork[jj] = c + h * Math.Cos(g);
                yWork[jj] = d + h * Math.Sin(g);
            }

            xWork[ja] = x[0];
            yWork[ja] = y[0];
            kWork = ja;

            // x[1], y[1]
            i = 999999.9;
            for (int f = 0; f < ja; f++)
            {
                a = xWork[f] - x[1];
                b = yWork[f] - y[1];
                h = Math.Sqrt(a * a + b * b);
                if (h < i)
                {
                    i = h;
                    jz = f;
                }
            }
            xWork[jz] = x[1];
            yWork[jz] = y[1];

            // x[2], y[2]
            i = 999999.9;
            for (int f = 0; f < ja; f++)
            {
                a = xWork[f] - x[2];
                b = yWork[f] - y[2];
                h = Math.Sqrt(a * a + b * b);
                if (h < i)
                {
                    i = h;
                    jw = f;
                }
            }
            xWork[jw] = x[2];
            yWork[jw] = y[2];

            // the same direction?
            if (jw < jz)
            {
                // If p2 landed at a lower index than p1, the two are swapped in the caller's x/y
                // so that x/y[0..2] follow the traced direction.
                c = x[2];
                d = y[2];
                x[2] = x[1];
                y[2] = y[1];
                x[1] = c;
                y[1] = d;
            }

        }

        /// <summary>
        /// Returns in (xm, ym) the foot of the perpendicular from (xx, yy) to the line through (x1,
        /// y1) and (x2, y2). It returns (0, 0) when those two points lie within 0.001 of each other
        /// in both axes.
        /// </summary>
        public static void PntLine(double xx, double yy, double x1, double y1, double x2, double y2,
         out double xm, out double ym)
        {

            // /////////////////////////////////////////////
            // The point normally to the line from the point
            // /////////////////////////////////////////////

            double a; double b; double c; double d; double e; double g; double h; double i;
            double j; double k; double l; double m; double n;
            int jw;
            jw = 0;
            e = 0.0;
            d = 0.0;
            c = 0.0;
            b = 0.0;
            a = 0.0;
            i = 0.0;
            h = 0.0;
            k = 0.0;
            j = 0.0;
            l = 0.0;
            xm = 0.0;
            ym = 0.0;
            m = 3.1415926;
            n = 2.0 * m;

            h = x1 - xx;
            i = y1 - yy;
            j = Math.Sqrt(h * h + i * i);
            h = x2 - xx;
            i = y2 - yy;
            k = Math.Sqrt(h * h + i * i);
            // l, the larger distance from (xx, yy) to either end point, sets how far the crossing
            // line reaches; the distance to the line itself is never larger.
            if (j >= k)
                l = j;
            if (k > j)
                l = k;

            h = x2 - x1;
            i = y2 - y1;
            if (Math.Abs(h) < 0.001 && Math.Abs(i) < 0.001)
                return;
            e = Math.Atan2(i, h);
            if (e < 0.0)
                e = e + n;
            // g is the line's normal; (a, b) and (c, d) are placed on either side of (xx, yy)
            // using g and l, and TwoLine crosses that line with the given one.
            g = e + 0.5 * m;
            if (g >= n)
                g = g - n;
            a = xx - (l + 1.0) * Math.Cos(g);
            b = yy - (l + 1.0) * Math.Sin(g);
            c = xx + (l + 1.0) * Math.Cos(g);
            d = yy + (l + 1.0) * Math.Sin(g);

            jw = 0;
            TwoLine(x1, y1, a, b, x2, y2, c, d, out j, out k,
                    ref jw);
            xm = j;
            ym = k;

        }

        // ----------------------------------------------
        public static void PolyArea1(int k, double[] x, double[] y, out double sArea)
        {
            int i, j;
            i = j = 0;
            double d, ht, htt;
            double px, py, q, t, t1;
            t = t1 = q = 0.0;
            //----------------------------
            px = x[k] - x[1];
            py = y[k] - y[1];
            d = Math.Sqrt(px * px + py * py);
            if (d < 0.1) i = k - 1;
            if (d >= 0.1) i = k;
            ht = htt = 0.0;
            // The vertices' mean (ht, htt) is subtracted before the products are formed. This
            // shift does not change the area but keeps the products small when the coordinates are
            // large.
            for (j = 1; j <= i; j++)
            {
                ht = ht + x[j];
                htt = htt + y[j];
            }
            ht = ht / i;
            htt = htt / i;
            t = 0.0;
            // Each vertex adds x_j·(y_next − y_prev), with the first and last vertices wrapping
            // around. For the unit square (0,0), (1,0), (1,1), (0,1), (0,0), i is 4, the mean is
            // (0.5, 0.5), each term is 0.5, t is 2 and the area is 1.
            for (j = 1; j <= i; j++)
            {
                px = x[j] - ht;
                if (j == 1)
                {
                    py = y[j + 1] - htt;
                    q = y[i] - htt;
                }
                if (j > 1 && j < i)
                {
                    py = y[j + 1] - htt;
                    q = y[j - 1] - htt;
                }
                if (j == i)
                {
                    py = y[1] - htt;
                    q = y[i - 1] - htt;
                }
                t = t + px * (py - q);
            }
            // Taking the absolute value makes the result the same for clockwise and
            // counter-clockwise point order.
            sArea = 0.5 * Math.Abs(t);
        }

        static public void PolyArea(int k, double[] x, double[] y, out double sArea)
        {
            int i, l;
            i = l = 0;
            double cArea = 0.0, p, ff, fom, ffp, fp1, fp2;
            double xm = 0.0;
            fp1 = fp2 = xm;
            fom = x[k] - x[0]; ffp = y[k] - y[0];
            ff = Math.Sqrt(fom * fom + ffp * ffp);
            if (ff < 0.1)
            {
                i = k - 1;
            }
            if (ff >= 0.1)
            {
                i = k;
            }
            xm = 0.0;
            ffp = 0.0;
            for (l = 0; l <= i; l++)
            {
                xm = xm + x[l];
                ffp = ffp + y[l];
            }
            xm = xm / i;
            ffp = ffp / i;
            p = 0.0;
            for (l = 0; l <= i; l++)
            {
                fom = x[l] - xm;
                if (l == 0)
                {
                    fp1 = y[l + 1] - ffp; fp2 = y[i] - ffp;
                }
                if (l > 0 && l < i)
                {
                    fp1 = y[l + 1] - ffp; fp2 = y[l - 1] - ffp;
                }
                if (l == i)
                {
                    fp1 = y[0] - ffp; fp2 = y[i - 1] - ffp;
                }
                p = p + fom * (fp1 - fp2);
            }
            cArea = 0.5 * Math.Abs(p);
            sArea = cArea;
        }

        public static void BorderY(double xh, double yh, double xk, double yk, Int32 kPnt, Int32[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt, out Int32 kTin, Int32[] nTin, double[] xTin, double[] yTin, double[] zTin, Int32[] nDop, Int32 kp, double[] xp, double[] yp, Int32[] np1, double[] xp1, double[] yp1, double[] zp1, Int32[] np2, double[] xp2, double[] yp2, double[] zp2)
        {
            int a, b, c, d, e, f, g, h, i, j, t;
            double k, l, m, n, w, x, y, z, aa, al, am, ao, ar, @as, av, az, bb, bf, bg, bh;

            // Slots 1-4 hold the working triangle: 1 and 2 are the current base edge, 3 is the
            // chosen apex and 4 is a copy of 1 that closes the ring on output.
            int[] nTriang = new int[10];
            double[] xTriang = new double[10];
            double[] yTriang = new double[10];
            double[] zTriang = new double[10];

            double p, q, bs = 0, xmin, ymin, xmax, ymax;

            int h1, h2;

            // nSkan is the number of scattered points expected inside one search square when the
            // radius bs is derived below; nOut is passed by reference to TwoLine and set to 1
            // before each call.
            int nOut = 0, nSkan = 30;

            // kTin stays 0 until the last line, so an early return on overflow reports no entries
            // even though some were already written.
            kTin = 0;
            int nLim = 999999;

            // Each helper receives nLim by reference, and the value left after the four calls caps
            // the write index e below.
            intArray(nTin, ref nLim);
            doubleArray(xTin, ref nLim);
            doubleArray(yTin, ref nLim);
            doubleArray(zTin, ref nLim);

            // The margin matters because e is tested before it is incremented and a triangle takes
            // four entries.
            nLim = nLim - 5;

            // The bounding box covers points 0..kPnt inclusive, that is, kPnt+1 entries.
            xmin = 9.9999999e+6;
            ymin = 9.9999999e+6;
            xmax = -9.9999999e+6;
            ymax = -9.9999999e+6;
            for (a = 0; a <= kPnt; a++)
            {
                if (xPnt[a] < xmin) xmin = xPnt[a];
                if (yPnt[a] < ymin) ymin = yPnt[a];
                if (xPnt[a] > xmax) xmax = xPnt[a];
                if (yPnt[a] > ymax) ymax = yPnt[a];
            }
            // bs is the side of a square that would hold nSkan points at the average density: for
            // a 100 x 50 box with kPnt 150, ao is 5000, am is 30*5000/150 = 1000 and bs is about
            // 31.6. A kPnt of zero makes the quotient infinite or NaN.
            aa = xmax - xmin;
            al = ymax - ymin;
            ao = aa * al;
            am = Convert.ToDouble(nSkan * ao / kPnt);
            bs = Math.Sqrt(am);
            // If the y span of the section points, yp[kp] - yp[1], is larger than bs, bs becomes
            // that span less 1; a span of 40 against 31.6 gives a bs of 39.
            am = yp[kp] - yp[1];
            if (am > bs)
            {
                bs = am - 1.0;
            }

            //         WorkWithRight = 2
            //         WorkWithLeft = 3

            int WorkWithRight = 2, WorkWithLeft = 3;
            p = 0;
            q = 0;

            // e is the running 1-based write index into the output arrays and g is the count of
            // node numbers stored in nDop; both carry over across all sections. d holds 2
            // (WorkWithRight) while no apex is found and 3 (WorkWithLeft, the apex slot) once one
            // is.
            d = 0;
            e = 0;
            g = 0;
            // Sections come in pairs: a-1 and a index matching entries of xp/yp and of the two
            // bank arrays, so kp is expected to cover whole pairs. h1 and h2 are the bank node
            // numbers at the closing end.
            for (a = WorkWithRight; a <= kp; a = a + 2)
            {
                h1 = np1[a];
                h2 = np2[a];

                // bg, bh mark how far along the section the front has moved; w, x and y, z hold
                // the fixed ends of the segment from point a-1 to point a. The first base edge is
                // the bank pair at a-1.
                bg = xp[a - 1];
                bh = yp[a - 1];
                w = xp[a - 1];
                x = yp[a - 1];
                y = xp[a];
                z = yp[a];

                //      bank

                nTriang[1] = np1[a - 1];
                xTriang[1] = xp1[a - 1];
                yTriang[1] = yp1[a - 1];
                zTriang[1] = zp1[a - 1];
                nTriang[2] = np2[a - 1];
                xTriang[2] = xp2[a - 1];
                yTriang[2] = yp2[a - 1];
                zTriang[2] = zp2[a - 1];

                // h and i stay 0 until an apex lands on h1 or h2; after that, h holds the other
                // end node and i holds the one that was reached.
                h = 0;
                i = 0;
                // b only bounds the number of triangles tried in one section, and the breaks below
                // end it early. If no apex is found, nothing changes and the next pass repeats the
                // same scan.
                for (b = 0; b <= kPnt; b++)
                {
                    // ar is the squared base length used in the law of cosines; am restarts as a
                    // large sentinel so that the first valid candidate always wins.
                    aa = xTriang[2] - xTriang[1];
                    al = yTriang[2] - yTriang[1];
                    ar = aa * aa + al * al;
                    am = 9.9999999e+006;
                    d = WorkWithRight;
                    for (c = 0; c <= kPnt; c++)
                    {
                        // A cheap x-window around the front rejects far points before any
                        // distances are computed.
                        aa = xPnt[c] - bg;
                        if (Math.Abs(aa) > bs) continue;

                        // Points whose node number already sits in nDop[1..g] are skipped, so a
                        // node that has served as a base vertex is never chosen as an apex.
                        nOut = 0;
                        if (g > 0)
                        {
                            for (j = 1; j <= g; j++)
                            {
                                if (nDop[j] == nPnt[c])
                                {
                                    nOut = nOut + 1;
                                    break;
                                }
                            }
                        }
                        if (nOut > 0) continue;

                        // Both distances must be within bs. A point exactly on a base vertex gives
                        // 0/0 in the cosine below, and that NaN fails the comparison, so the point
                        // is skipped.
                        aa = xPnt[c] - xTriang[1];
                        al = yPnt[c] - yTriang[1];
                        @as = aa * aa + al * al;       //  NODE - P1
                        bb = Math.Sqrt(@as);

                        aa = xPnt[c] - xTriang[2];
                        al = yPnt[c] - yTriang[2];
                        av = aa * aa + al * al;       // NODE - P2
                        bf = Math.Sqrt(av);

                        if (bb > bs) continue;
                        if (bf > bs) continue;

                        // The existing signature note names p, q as the crossing point. A
                        // candidate is dropped when either TwoLine call returns a nonzero q at or
                        // below bh, the y position the front has already reached.
                        nOut = 1;
                        //             TwoLine (x1,y1,       x2,y2,                                x3,y3,   x4,y4, xs,ys, nout)
                        //                     bank1(first)  bank2(second)                         bank(first)  end of the bank
                        TwoLine(xTriang[1], yTriang[1], w, yh, xPnt[c], yPnt[c], y, yk, out p, out q, ref nOut);
                        if (q != 0 && q <= bh) continue;

                        nOut = 1;
                        TwoLine(xTriang[2], yTriang[2], w, yh, xPnt[c], yPnt[c], y, yk, out p, out q, ref nOut);
                        if (q != 0 && q <= bh) continue;

                        // az is the cosine of the angle at the candidate opposite the base; the
                        // smallest cosine is the widest angle. For base (0,0)-(2,0), candidate
                        // (1,1) gives (2+2-4)/(2*2) = 0 and candidate (1,3) gives (10+10-4)/20 =
                        // 0.8, so (1,1) is kept.
                        az = (@as + av - ar) / (2 * bb * bf);

                        if (!(az < am)) continue;
                        am = az;
                        // Reaching this line means an apex was found; slot 3 is overwritten
                        // whenever a wider angle appears later in the scan.
                        d = WorkWithLeft;

                        nTriang[d] = nPnt[c];
                        xTriang[d] = xPnt[c];
                        yTriang[d] = yPnt[c];
                        zTriang[d] = zPnt[c];
                    }
                    // Both base vertices go into nDop, which keeps them from being picked as
                    // apexes in this section or any later one.
                    if (d >= WorkWithLeft)
                    {
                        g = g + 1;
                        nDop[g] = nTriang[1];

                        g = g + 1;
                        nDop[g] = nTriang[2];

                        //      bank

                        d = 4;
                        // Slot 4 repeats slot 1, so each triangle is stored as four consecutive
                        // entries forming a closed ring, and readers step through the output in
                        // blocks of four.
                        nTriang[d] = nTriang[1];
                        xTriang[d] = xTriang[1];
                        yTriang[d] = yTriang[1];
                        zTriang[d] = zTriang[1];
                        for (c = 1; c <= d; c++)
                        {
                            // The bound is tested before the increment. On overflow the method
                            // returns without setting kTin.
                            if (e > nLim)
                            {
                                MessageBox.Show("Index array BorderY");
                                return;
                            }
                            e = e + 1;
                            nTin[e] = nTriang[c];
                            xTin[e] = xTriang[c];
                            yTin[e] = yTriang[c];
                            zTin[e] = zTriang[c];
                        }

                        // Once an end node has been reached (h is set), the method tries to close
                        // the section onto the bank pair at a.
                        if (h > 0)
                        {
                            // If the apex is the other end node h, the last triangle is built on
                            // the edge p1[a]-p2[a]. Of sides 1-3 and 2-3, the one whose midpoint
                            // is nearer that edge's midpoint gives up its non-apex vertex as the
                            // third corner.
                            if (nTriang[WorkWithLeft] == h)
                            {
                                p = 0.5 * (xp1[a] + xp2[a]);  // middle of the bank triangle
                                q = 0.5 * (yp1[a] + yp2[a]);

                                k = 0.5 * (xTriang[1] + xTriang[3]);  // first side of the island triangle
                                l = 0.5 * (yTriang[1] + yTriang[3]);

                                // A side whose midpoint lies within 0.003 of the edge midpoint
                                // already is that edge, so the section ends without another
                                // triangle.
                                aa = k - p;                         //  check of closeness
                                al = l - q;
                                am = Math.Sqrt(aa * aa + al * al);
                                if (am < 0.003) break;

                                n = 0.5 * (xTriang[2] + xTriang[3]);  // second side of the island triangle
                                m = 0.5 * (yTriang[2] + yTriang[3]);
                                aa = n - p;
                                al = m - q;
                                ao = Math.Sqrt(aa * aa + al * al);
                                if (ao < 0.003) break;

                                // If am equals ao, neither branch runs and the current triangle is
                                // written again as it stands.
                                if (am < ao)
                                {
                                    // The vertex is saved first because slots 1 and 2 are about to
                                    // be overwritten with the bank pair at a.
                                    f = nTriang[1];
                                    k = xTriang[1];
                                    l = yTriang[1];
                                    m = zTriang[1];

                                    nTriang[1] = np1[a];
                                    xTriang[1] = xp1[a];
                                    yTriang[1] = yp1[a];
                                    zTriang[1] = zp1[a];
                                    nTriang[2] = np2[a];
                                    xTriang[2] = xp2[a];
                                    yTriang[2] = yp2[a];
                                    zTriang[2] = zp2[a];
                                    nTriang[3] = f;
                                    xTriang[3] = k;
                                    yTriang[3] = l;
                                    zTriang[3] = m;
                                }
                                if (ao < am)
                                {
                                    f = nTriang[2];
                                    n = xTriang[2];
                                    m = yTriang[2];
                                    av = zTriang[2];

                                    nTriang[1] = np1[a];
                                    xTriang[1] = xp1[a];
                                    yTriang[1] = yp1[a];
                                    zTriang[1] = zp1[a];
                                    nTriang[2] = np2[a];
                                    xTriang[2] = xp2[a];
                                    yTriang[2] = yp2[a];
                                    zTriang[2] = zp2[a];

                                    nTriang[3] = f;
                                    xTriang[3] = n;
                                    yTriang[3] = m;
                                    zTriang[3] = av;
                                }
                                nTriang[4] = nTriang[1];
                                xTriang[4] = xTriang[1];
                                yTriang[4] = yTriang[1];
                                zTriang[4] = zTriang[1];
                                d = 4;
                                for (c = 1; c <= d; c++)
                                {
                                    if (e > nLim)
                                    {
                                        MessageBox.Show("Index array BorderY");
                                        return;
                                    }
                                    e = e + 1;
                                    nTin[e] = nTriang[c];
                                    xTin[e] = xTriang[c];
                                    yTin[e] = yTriang[c];
                                    zTin[e] = zTriang[c];
                                }
                                break;
                            }

                            // Otherwise, when the vertex that reached end node i is still a base
                            // vertex, TwoLine is tried on the lines from p1[a] and p2[a] to the
                            // other two vertices. If p and q come back nonzero, the triangle
                            // becomes p1[a], the remaining vertex and p2[a]. j counts such
                            // rebuilds, and a rebuild writes the triangle over the one just written
                            // (whose apex lay past p1[a]-p2[a]) and ends the section.
                            j = 0;
                            k = xp1[a];
                            l = yp1[a];
                            n = xp2[a];
                            m = yp2[a];
                            if (nTriang[1] == i)
                            {
                                nOut = 1;
                                TwoLine(k, l, xTriang[2], yTriang[2], n, m, xTriang[3], yTriang[3], out p, out q, ref nOut);
                                if (p != 0 && q != 0)
                                {
                                    j = j + 1;
                                    nTriang[1] = np1[a];
                                    xTriang[1] = xp1[a];
                                    yTriang[1] = yp1[a];
                                    zTriang[1] = zp1[a];
                                    nTriang[3] = np2[a];
                                    xTriang[3] = xp2[a];
                                    yTriang[3] = yp2[a];
                                    zTriang[3] = zp2[a];
                                }

                            }
                            if (nTriang[2] == i)
                            {
                                nOut = 1;
                                TwoLine(k, l, xTriang[1], yTriang[1], n, m, xTriang[3], yTriang[3], out p, out q, ref nOut);
                                if (p != 0 && q != 0)
                                {
                                    j = j + 1;
                                    nTriang[2] = np1[a];
                                    xTriang[2] = xp1[a];
                                    yTriang[2] = yp1[a];
                                    zTriang[2] = zp1[a];
                                    nTriang[3] = np2[a];
                                    xTriang[3] = xp2[a];
                                    yTriang[3] = yp2[a];
                                    zTriang[3] = zp2[a];
                                }
                            }
                            if (j > 0)
                            {
                                e = e - 4;
                                nTriang[4] = nTriang[1];
                                xTriang[4] = xTriang[1];
                                yTriang[4] = yTriang[1];
                                zTriang[4] = zTriang[1];
                                d = 4;
                                for (c = 1; c <= d; c++)
                                {
                                    if (e > nLim)
                                    {
                                        MessageBox.Show("Index array BorderY");
                                        return;
                                    }
                                    e = e + 1;
                                    nTin[e] = nTriang[c];
                                    xTin[e] = xTriang[c];
                                    yTin[e] = yTriang[c];
                                    zTin[e] = zTriang[c];
                                }
                                break;
                            }
                        }

                        // h and i are set only once per section, by the first apex equal to h1 or
                        // h2.
                        if (h == 0)
                        {
                            if (nTriang[3] == h1)
                            {
                                h = h2;
                                i = h1;
                            }
                            if (nTriang[3] == h2)
                            {
                                h = h1;
                                i = h2;
                            }
                        }

                        // Both base vertices are saved because the new base keeps one of them
                        // together with the apex.
                        f = nTriang[1];
                        k = xTriang[1];
                        l = yTriang[1];
                        m = zTriang[1];

                        t = nTriang[2];
                        n = xTriang[2];
                        av = yTriang[2];
                        az = zTriang[2];

                        // The front advances by crossing side 1-3, or failing that side 2-3, with
                        // the segment from w,x to y,z. A crossing at or beyond z ends the section,
                        // and a crossing past bh moves the front there and makes that side the new
                        // base.
                        nOut = 1;

                        TwoLine(k, l, w, x, xTriang[3], yTriang[3], y, z, out p, out q, ref nOut);
                        if (q >= z) break;
                        if (p != 0 && q != 0)
                        {
                            // If side 1-3 crosses at or behind bh, nothing changes and side 2-3 is
                            // not tried.
                            if (!(q <= bh))
                            {
                                bg = p;
                                bh = q;
                                nTriang[1] = f;
                                xTriang[1] = k;
                                yTriang[1] = l;
                                zTriang[1] = m;
                                nTriang[2] = nTriang[3];
                                xTriang[2] = xTriang[3];
                                yTriang[2] = yTriang[3];
                                zTriang[2] = zTriang[3];
                            }
                        }
                        else
                        {
                            nOut = 1;
                            TwoLine(n, av, w, x, xTriang[3], yTriang[3], y, z, out p, out q, ref nOut);
                            if (q >= z) break;
                            if (p != 0 && q != 0)
                            {
                                if (!(q <= bh))
                                {
                                    bg = p;
                                    bh = q;
                                    nTriang[1] = t;
                                    xTriang[1] = n;
                                    yTriang[1] = av;
                                    zTriang[1] = az;
                                    nTriang[2] = nTriang[3];
                                    xTriang[2] = xTriang[3];
                                    yTriang[2] = yTriang[3];
                                    zTriang[2] = zTriang[3];
                                }
                            }
                        }
                    }
                }
            }
            // kTin is the count of entries written, four per triangle, indexed 1..kTin.
            kTin = e;
        }

        public static void NodeFirst(Int32 kPnt, ref double[] xpn, ref double[] ypn, Int32 kLin, ref Int32[] k1, ref Int32[] k2, ref double[] x, ref double[] y, out Int32 kn, ref double[] xn, ref double[] yn, double tol, ref Int32[] nLine)
        {
            int k2temp = 0, k1temp = 0, a, b;
            double xtmp, ytmp, dlt = 0;
            ytmp = xtmp = dlt = 0;
            //
            //     START
            //
            //-----Sizes array

            a = a = 0;
            // kn counts the selected nodes, which are stored 1-based in xn/yn.
            kn = 0;
            // The matching tolerance never drops below 0.003.
            if (tol < 0.003)
                tol = 0.003;
            // nLim is passed by reference to the helpers, and that value less 2 caps kn.
            int nLim = 999999;
            doubleArray(xn, ref nLim);
            doubleArray(yn, ref nLim);

            nLim = nLim - 2;

            // numbers of nodes for each of digitazed pointes

            for (a = 0; a <= kPnt; a++)
            {
                nLine[a] = 0;
                for (b = 1; b <= kLin; b++)
                {
                    k1temp = k1[b];
                    k2temp = k2[b];
                    xtmp = xpn[a] - x[k1temp];
                    ytmp = ypn[a] - y[k1temp];
                    dlt = Math.Sqrt(xtmp * xtmp + ytmp * ytmp);
                    if (dlt < tol)
                        nLine[a] = nLine[a] + 1;
                    xtmp = xpn[a] - x[k2temp];
                    ytmp = ypn[a] - y[k2temp];
                    dlt = Math.Sqrt(xtmp * xtmp + ytmp * ytmp);
                    if (dlt < tol)
                        nLine[a] = nLine[a] + 1;
                }
            }

            // select only nodes of lines
            for (a = 0; a <= kPnt; a++)
            {
                // Only points touched by three or more line ends are kept: three lines meeting at
                // one point give 3 and are kept, while a point where one line ends and another
                // starts gives 2 and is dropped.
                if (nLine[a] > 2)
                {
                    // On overflow the method returns with kn holding the nodes selected so far.
                    if (kn > nLim)
                    {
                        MessageBox.Show("Index array NodeFirst");
                        return;
                    }

                    kn = kn + 1;
                    xn[kn] = xpn[a];
                    yn[kn] = ypn[a];


                }
            }
        }

		public static void NodeTopo(int kLin, ref int[] k1, ref int[] k2, ref double[] x, ref double[] y,
            out int knd, ref double[] xnd, ref double[] ynd, double tol     )

        {
            int i, iCond, ip, j, k, kEnd;
            int m, p, q;
            int db1, db2, dc1, dc2;
            double da, du, dv;
            double dx, dx1, dx2, dx3, dx4, dxp;
            double dy, dy1, dy2, dy3, dy4, dyp;

			knd = 0;
            Cursor.Current = Cursors.WaitCursor;
            if (tol < 0.003) { tol = 0.003; }
            kEnd = 999999;
            doubleArray(xnd, ref kEnd);
            doubleArray(ynd, ref kEnd);
			kEnd = kEnd - 2;

		//   find intersections lines                    

			for (j = 1; j <= kLin; j++)
			{
				db1 = k1[j];
				db2 = k2[j];
				for (k = db1 + 1; k <= db2; k++)
				{
					dx1 = x[k - 1];
					dy1 = y[k - 1];
					dx2 = x[k];
					dy2 = y[k];
					for (m = 1; m <= kLin; m++) {
						if (j != m)
						{
							dc1 = k1[m];
							dc2 = k2[m];
							dx = x[db1] - x[dc1];
							dy = y[db1] - y[dc1];
							da = Math.Sqrt(dx * dx + dy * dy);
							if (da >= tol)
							{
								dx = x[db1] - x[dc2];
								dy = y[db1] - y[dc2];
								da = Math.Sqrt(dx * dx + dy * dy);
								if (da >= tol)
								{
									dx = x[db2] - x[dc1];
									dy = y[db2] - y[dc1];
									da = Math.Sqrt(dx * dx + dy * dy);
									if (da >= tol)
									{
										dx = x[db2] - x[dc2];
										dy = y[db2] - y[dc2];
										da = Math.Sqrt(dx * dx + dy * dy);
										if (da >= tol)
										{
											for (p = dc1 + 1; p <= dc2; p++)
											{
												dx3 = x[p - 1];
												dy3 = y[p - 1];
												dx4 = x[p];
												dy4 = y[p];
												i = 1;
												dxp = 0;
												dyp = 0;
												TwoLine(dx1, dy1, dx3, dy3, dx2, dy2, dx4, dy4, out dxp, out dyp, ref i);
												if (dxp != 0 || dyp != 0)
												{
													i = 0;
													if (knd > 0)
													{
														for (q = 1; q <= knd; q++)
														{
															dx = xnd[q] - dxp;
															dy = ynd[q] - dyp;
															da = Math.Sqrt(dx * dx + dy * dy);
															if (da < tol)
															{
																i = i + 1;
																break;
															}
														}
													}
													if (i <= 0)
													{
														if (knd > kEnd)
														{
															MessageBox.Show("Index array NodeTopo");
															return;
														}
														knd = knd + 1;
														xnd[knd] = dxp;
														ynd[knd] = dyp;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

		//    find end points of lines

			for (j = 1; j <= kLin; j++)
			{
				db1 = k1[j];
				db2 = k2[j];
				for (k = db1 + 1; k <= db2; k++)
				{
					dx1 = x[k - 1];
					dy1 = y[k - 1];
					dx2 = x[k];
					dy2 = y[k];
					for (m = 1; m <= kLin; m++)
					{
						if (j != m)
						{
							dc1 = k1[m];
							dc2 = k2[m];
							dx = dx1 - x[dc1];
							dy = dy1 - y[dc1];
							da = Math.Sqrt(dx * dx + dy * dy);
							if (da >= tol)
							{
								dx = dx2 - x[dc1];
								dy = dy2 - y[dc1];
								da = Math.Sqrt(dx * dx + dy * dy);
								if (da >= tol)
								{
									dx = dx1 - x[dc2];
									dy = dy1 - y[dc2];
									da = Math.Sqrt(dx * dx + dy * dy);
									if (da >= tol)
									{
										dx = dx2 - x[dc2];
										dy = dy2 - y[dc2];
										da = Math.Sqrt(dx * dx + dy * dy);
										if (da >= tol)
										{
											dxp = x[dc1];
											dyp = y[dc1];
											DistPnt(dxp, dyp, dx1, dy1, dx2, dy2, out da, out ip, out du, out dv);
											if (ip > 0)
											{
												if (da < tol)
												{
													iCond = 0;
													if (knd > 0)
													{
														for (q = 1; q <= knd; q++)
														{
															dx = xnd[q] - du;
															dy = ynd[q] - dv;
															da = Math.Sqrt(dx * dx + dy * dy);
															if (da < tol)
															{
																iCond = iCond + 1;
																break;
															}
														}
													}
													if (iCond == 0)
													{
														if (knd > kEnd)
														{
															MessageBox.Show("Index array NodeTopo");
															return;
														}
														knd = knd + 1;
														xnd[knd] = du;
														ynd[knd] = dv;
														x[dc1] = du;
														y[dc1] = dv;
													}
												}
											}
											dxp = x[dc2];
											dyp = y[dc2];
											DistPnt(dxp, dyp, dx1, dy1, dx2, dy2, out da, out ip, out du, out dv);
											if (ip > 0)
											{
												if (da < tol)
												{
													iCond = 0;
													if (knd > 0)
													{
														for (q = 1; q <= knd; q++)
														{
															dx = xnd[q] - du;
															dy = ynd[q] - dv;
															da = Math.Sqrt(dx * dx + dy * dy);
															if (da < tol)
															{
																iCond = iCond + 1;
																break;
															}
														}
													}
													if (iCond == 0)
													{
														if (knd > kEnd)
														{
															MessageBox.Show("Index array NodeTopo");
															return;
														}
														knd = knd + 1;
														xnd[knd] = du;
														ynd[knd] = dv;
														x[dc2] = du;
														y[dc2] = dv;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
        }

		public static void Arc_3Pnt(double[] x, double[] y, out double Rad, out double xRad, out double yRad, out int kWork, ref double[] xWork, ref double[] yWork, ref int iLong)
        {

            double da, db, dc, dd, de, dalpha, dh, dp, dpi, dpi_2, da1, da2, da3, dx2, dy2, uK;
            double dx1, dx3, dx4, dy1, dy3, dy4, dxc, dyc, dxcn1, dxcn2, dycn1, dycn2, alpha_inc;
            double dCos, dSin;
            int iCond;
            int i;
            int iIn;
            int iEnd;

	//     if 3 points are defined write arc in array

            dpi = 3.1415926;
            dpi_2 = 2 * dpi;
			Rad = xRad = yRad = uK = 0;
			kWork = 0;
			iEnd = 999999;
			doubleArray(x, ref iEnd);
			doubleArray(y, ref iEnd);
			iEnd = iEnd - 3;
			if (iEnd < 2) {
				MessageBox.Show("Index array Arc_3Pnt");
				return;
			}
			iEnd = 999999;
			doubleArray(xWork, ref iEnd);
			doubleArray(yWork, ref iEnd);
			iEnd = iEnd - 5;
			da = x[1] - x[0];
			db = y[1] - y[0];
			uK = Math.Sqrt(da * da + db * db);
			if (uK < 0.001) {
				return;
			}
			dalpha = Math.Atan2(db, da);
			if (dalpha < 0)
			{
				dalpha = dalpha + 2 * dpi;
			}
            dxc = 0.5 * (x[0] + x[1]);
            dyc = 0.5 * (y[0] + y[1]);
            dd = dalpha + 0.5 * dpi;
			if (dd >= dpi_2) {
				dd = dd - dpi_2;
			}
			da = x[2] - x[0];
			db = y[2] - y[0];
            dp = Math.Sqrt(da * da + db * db);
			dCos = Math.Cos(dd);
            dSin = Math.Sin(dd);
			dxcn1 = dxc + dp * dCos;
			dycn1 = dyc + dp * dSin;
			dxcn2 = dxc - dp * dCos;
			dycn2 = dyc - dp * dSin;

			da = x[2] - x[1];
			db = y[2] - y[1];
			uK = Math.Sqrt(da * da + db * db);
			if (uK < 0.001)
			{
				return;
			}
			dalpha = Math.Atan2(db, da);
			if (dalpha < 0)
			{
				dalpha = dalpha + 2 * dpi;
			}
			dxc = 0.5 * (x[1] + x[2]);
			dyc = 0.5 * (y[1] + y[2]);
			dd = dalpha + 0.5 * dpi;
			if (dd >= dpi_2)
			{
				dd = dd - dpi_2;
			}

			dCos = Math.Cos(dd);
			dSin = Math.Sin(dd);
			double dxcf1 = dxc + dp * dCos;
			double dycf1 = dyc + dp * dSin;
			double dxcf2 = dxc - dp * dCos;
			double dycf2 = dyc - dp * dSin;


			// First Find the centre of the arc

			iIn = 0;
			TwoLine(dxcn1, dycn1, dxcf1, dycf1, dxcn2, dycn2, dxcf2, dycf2, out dxc, out dyc, ref iIn);
			xRad = dxc;
			yRad = dyc;

			da = x[0] - dxc;
            db = y[0] - dyc;
			uK = Math.Sqrt(da * da + db * db);
			if (uK < 0.001) {
				return;
			}
			dalpha = Math.Atan2(db, da);
			if (dalpha < 0)
			{
				dalpha = dalpha + 2 * dpi;
			}
			da1 = Math.Sqrt(da * da + db * db);
			da = x[1] - dxc;
			db = y[1] - dyc;
			da2 = Math.Sqrt(da * da + db * db);
			da = x[2] - dxc;
			db = y[2] - dyc;
			da3 = Math.Sqrt(da * da + db * db);
			dp = (da1 + da2 + da3) / 3;
            Rad = dp;

			i = 2;
			iIn = in_out(i, ref x, ref y, dxc, dyc);
            iLong = iIn;
            dh = 0;
            if (iIn > 0) {
				dh = 2 * dpi * dp;
			}
            if (iIn == 0) {
				dh = dpi * dp;
			}
			alpha_inc = 0.195;
			if (dh < 2 * alpha_inc)
			{
				alpha_inc = 0.25 * dh;
			}
            for (;;) {
				alpha_inc = alpha_inc + 0.005;
			    iCond = (int)(dh / alpha_inc + 0.000001);
			    dd = alpha_inc / dp;
				if (iCond <= 2000)
                {
                    break;
                }
             }

			// Detect orientation of arc

			de = dd;
			dc = dalpha + dd;
			dx1 = x[0];
			dy1 = y[0];
			dx2 = x[1];
			dy2 = y[1];
			dx3 = dxc;
			dy3 = dyc;
			dx4 = dxc + 2 * dp * Math.Cos(dc);
			dy4 = dyc + 2 * dp * Math.Sin(dc);
			i = 1;
			TwoLine(dx1, dy1, dx3, dy3, dx2, dy2, dx4, dy4, out da, out db, ref i);
            if (da == 0 && db == 0) {
                de = -dd;
            }

			dh = 0;
			i = 0;
            xWork[0] = x[0];
            yWork[0] = y[0];
            for (;;) {
				dh = dh + 1;
				dc = dalpha + dh * de;
				i = i + 1;
                if (i > iEnd) {
                    MessageBox.Show("Index array Arc_3Pnt");
                    kWork = 0;
                    return;
                }
                xWork[i] = dxc + dp * Math.Cos(dc);
                yWork[i] = dyc + dp * Math.Sin(dc);
                da = x[2] - xWork[i];
                db = y[2] - yWork[i];
                da1 = Math.Sqrt(da * da + db * db);
                if (da1 <= 0.5 * alpha_inc) {
                    break;
                }
            }
            xWork[i] = x[2];
            yWork[i] = y[2];
            kWork = i;

			// Find index array Data of x[1]

			alpha_inc = 999999.9;
			for (int c = 0; c < i; c++)
			{
				da = xWork[c] - x[1];
				db = yWork[c] - y[1];
				da1 = Math.Sqrt(da * da + db * db);
				if (da1 < alpha_inc)
				{
					alpha_inc = da1;
					iIn = c;
				}
			}
			xWork[iIn] = x[1];
			yWork[iIn] = y[1];
		}

		public static void SelIntersect(double xh, double yh, double xk, double yk, double xv, double yv,
			int kSel, double[] xs1, double[] ys1, double[] xs2, double[] ys2,
			out int ip, out double xp, out double yp)
        {
			ip = 0;
			xp = yp = 0;
			int i;
			double da, db, dc, dd, de, dsik;
			double dx, dy, da1, db1, dz, xpnt, ypnt;
			for (int j = 1; j <= kSel; j++)
			{
				da = xs1[j];
				db = ys1[j];
				dc = xs2[j];
				dd = ys2[j];
				de = xh;
				dsik = yh;
				xpnt = xv;
				ypnt = yv;
				i = 1;
				dx = 0;
				dy = 0;
				TwoLine(da, db, de, dsik, dc, dd, xpnt, ypnt, out dx, out dy, ref i);
				if (dx != 0 || dy != 0)
				{
					da1 = da - dx;
					db1 = db - dy;
					dz = Math.Sqrt(da1 * da1 + db1 * db1);
					if (dz >= 0.003)
					{
						da1 = dc - dx;
						db1 = dd - dy;
						dz = Math.Sqrt(da1 * da1 + db1 * db1);
						if (dz >= 0.003)
						{
							da1 = de - dx;
							db1 = dsik - dy;
							dz = Math.Sqrt(da1 * da1 + db1 * db1);
							if (dz >= 0.003)
							{
								da1 = xpnt - dx;
								db1 = ypnt - dy;
								dz = Math.Sqrt(da1 * da1 + db1 * db1);
								if (dz >= 0.003)
								{
									ip = 1;
									xp = dx;
									yp = dy;
									break;
								}
							}
						}
					}
				}
			}

			if (ip > 0)	{ return; }

			for (int j = 1; j <= kSel; j++)
			{
				da = xs1[j];
				db = ys1[j];
				dc = xs2[j];
				dd = ys2[j];
				de = xk;
				dsik = yk;
				xpnt = xv;
				ypnt = yv;
				i = 1;
				dx = 0;
				dy = 0;
				TwoLine(da, db, de, dsik, dc, dd, xpnt, ypnt, out dx, out dy, ref i);
				if (dx != 0 || dy != 0)
				{
					da1 = da - dx;
					db1 = db - dy;
					dz = Math.Sqrt(da1 * da1 + db1 * db1);
					if (dz >= 0.003)
					{
						da1 = dc - dx;
						db1 = dd - dy;
						dz = Math.Sqrt(da1 * da1 + db1 * db1);
						if (dz >= 0.003)
						{
							da1 = de - dx;
							db1 = dsik - dy;
							dz = Math.Sqrt(da1 * da1 + db1 * db1);
							if (dz >= 0.003)
							{
								da1 = xpnt - dx;
								db1 = ypnt - dy;
								dz = Math.Sqrt(da1 * da1 + db1 * db1);
								if (dz >= 0.003)
								{
									ip = 1;
									xp = dx;
									yp = dy;
									return;
								}
							}
						}
					}
				}
			}
		}

   /// <summary>
   /// Исключить треугольники вне обрамления и совпадающие треугольники
   /// </summary>
   public static void TriangRemove(int kBord, double[] xBord, double[] yBord,
                                   ref int kTre, ref int[] nTre, ref double[] xTre, ref double[] yTre, ref double[] zTre,
                                   int[] nDop1, int[] nDop2, double[] xDop, double[] yDop)
   {
      int inside, kTri, i, j, l, n, kDel, kCentr, kDupl;
      double xc, yc, dx, dy, ds;

      kTri = kTre / 4;
      l = -3;
      kDel = 0;
      kCentr = 0;

      //Определить центры треугольников и исключить лежащие вне обрамления
      for (i = 1; i <= kTri; i++)
      {
         l = l + 4;
         xc = (xTre[l] + xTre[l + 1] + xTre[l + 2]) / 3.0;
         yc = (yTre[l] + yTre[l + 1] + yTre[l + 2]) / 3.0;

         kCentr++;
         nDop1[kCentr] = l;
         xDop[kCentr] = xc;
         yDop[kCentr] = yc;

         inside = in_out(kBord, ref xBord, ref yBord, xc, yc);
         if (inside == 0)
         {
            kDel++;
            nTre[l] = 0;
            nTre[l + 1] = 0;
            nTre[l + 2] = 0;
            nTre[l + 3] = 0;
         }
      }

      //Найти совпадающие треугольники
      kDupl = 0;
      for (i = 1; i < kCentr; i++)
      {
         if (xDop[i] == 0 && yDop[i] == 0)
            continue;

         for (j = i + 1; j <= kCentr; j++)
         {
            if (xDop[j] == 0 && yDop[j] == 0)
               continue;

            dx = xDop[i] - xDop[j];
            dy = yDop[i] - yDop[j];
            ds = Math.Sqrt(dx * dx + dy * dy);

            if (ds < 0.003)
            {
               kDupl++;
               nDop2[kDupl] = nDop1[j];
               xDop[j] = 0;
               yDop[j] = 0;
            }
         }
      }

      if (kDel == 0 && kDupl == 0)
         return;

      //Исключить совпадающие треугольники
      if (kDupl > 0)
      {
         l = -3;
         for (i = 1; i <= kTri; i++)
         {
            l = l + 4;
            inside = 0;
            for (j = 1; j <= kDupl; j++)
            {
               if (nDop2[j] == l)
               {
                  inside++;
                  break;
               }
            }

            if (inside > 0)
            {
               nTre[l] = 0;
               nTre[l + 1] = 0;
               nTre[l + 2] = 0;
               nTre[l + 3] = 0;
            }
         }
      }

      //Уплотнить массивы
      n = 0;
      l = -3;
      for (i = 1; i <= kTri; i++)
      {
         l = l + 4;
         if (nTre[l] != 0 || nTre[l + 1] != 0 || nTre[l + 2] != 0 || nTre[l + 3] != 0)
         {
            for (j = 0; j < 4; j++)
            {
               n++;
               nTre[n] = nTre[l + j];
               xTre[n] = xTre[l + j];
               yTre[n] = yTre[l + j];
               zTre[n] = zTre[l + j];
            }
         }
      }

      kTre = n;
   }

		/// <summary>
		/// Intersects segment (x1,y1)-(x2,y2) with segment (x3,y3)-(x4,y4). The argument order is
		/// interleaved. The result is (xm,ym), and (0,0) means no crossing. ip=-99 flags NaN input.
		/// ip=0 returns the crossing of the infinite lines without range checks.
		/// </summary>
		public static void TwoLine(double x1,double y1,double x3,double y3,double x2,double y2,double x4,double y4,out double xm,out double ym,ref int ip)
		{
			double x21,y21,x12,y12,xx1,xx2,xx3,xx4,yy1,yy2,yy3,yy4;
			double zx34,zx21,xbot,ztop,ybot,yfirst,xfirst,xxx,rnum;
			double x11,x12x,y11,y12x;
			int il=0;
			xm=ym=0;

			if (double.IsNaN(x1) || double.IsNaN(y1)
				|| double.IsNaN(x2) || double.IsNaN(y2)
				|| double.IsNaN(x3) || double.IsNaN(y3)
				|| double.IsNaN(x4) || double.IsNaN(y4)) 
			{
				ip=-99;
				return;
			}

			xx1=xx2=xx3=xx4=yy1=yy2=yy3=yy4=0;
			xbot=ztop=ybot=yfirst=0;
			double pi=3.1415926;

			x12=x3-x1;
			y12=y3-y1;
			x11=Math.Sqrt(x12*x12+y12*y12);

			x12=x4-x1;
			y12=y4-y1;
			x12x=Math.Sqrt(x12*x12+y12*y12);

			x12=x3-x2;
			y12=y3-y2;
			y11=Math.Sqrt(x12*x12+y12*y12);

			x12=x4-x2;
			y12=y4-y2;
			y12x=Math.Sqrt(x12*x12+y12*y12);

			// Counts endpoint pairs, one from each segment, that lie closer than 0.003. Two or
			// more close pairs means the segments share both ends or one segment is a point, and
			// the method returns (0,0).
			il=0;
			if (x11 < 0.003) il++;
			if (x12x < 0.003) il++;
			if (y11 < 0.003) il++;
			if (y12x < 0.003) il++;

			if (il > 1) 
			{
				xm=0;
				ym=0;
				return;
			}
			xx4=0;
			yy4=0;
			// All points are shifted so their average is the origin, which keeps the cross-product
			// terms small. The result is shifted back before it is returned.
			xx1=x1+x2+x3+x4;
			yy1=y1+y2+y3+y4;
			xx1=xx1/4;
			yy1=yy1/4;
			x1=x1-xx1;
			x2=x2-xx1;
			x3=x3-xx1;
			x4=x4-xx1;
			y1=y1-yy1;
			y2=y2-yy1;
			y3=y3-yy1;
			y4=y4-yy1;
			xx2=x3-x4;
			xx3=x2-x1;
			yy2=y3-y4;
			yy3=y2-y1;
			// These lines apply the two-line determinant formula. Example: (0,0)-(2,2) and
			// (0,2)-(2,0) have average (1,1). xx4=0, yy4=0 and xfirst=8, which gives the crossing
			// (0,0) in shifted coordinates, or (1,1) after the shift back.
			xx4=y1*x2-x1*y2;
			yy4=x3*y4-x4*y3;
			rnum=xx2*xx4-xx3*yy4;
			xfirst=xx3*yy2-xx2*yy3;
			// A near-zero denominator, from parallel or nearly parallel lines, is replaced by
			// 0.0001 so the division stays finite.
			if (Math.Abs(xfirst) < 0.0001) xfirst=0.0001;
			xxx=rnum/xfirst;
			rnum=yy2*xx4-yy3*yy4;
			xx4=xxx;
			yy4=rnum/xfirst;
			if (ip == 0)
			{
				xx4=xx4+xx1;
				yy4=yy4+yy1;
				xm=xx4;
				ym=yy4;
				x1=x1+xx1;
				x2=x2+xx1;
				x3=x3+xx1;
				x4=x4+xx1;
				y1=y1+yy1;
				y2=y2+yy1;
				y3=y3+yy1;
				y4=y4+yy1;
				return;
			}
			// A zero-length segment after the shift yields no crossing.
			if (x1 == x2 && y1 == y2) 
			{
				xx4=0;yy4=0;
				xm=xx4;
				ym=yy4;
				x1=x1+xx1;
				x2=x2+xx1;
				x3=x3+xx1;
				x4=x4+xx1;
				y1=y1+yy1;
				y2=y2+yy1;
				y3=y3+yy1;
				y4=y4+yy1;
				return;
			}
			if (x3 == x4 && y3 == y4) 
			{
				xx4=0;yy4=0;
				xm=xx4;
				ym=yy4;
				x1=x1+xx1;
				x2=x2+xx1;
				x3=x3+xx1;
				x4=x4+xx1;
				y1=y1+yy1;
				y2=y2+yy1;
				y3=y3+yy1;
				y4=y4+yy1;
				return;
			}
			// Compares the two direction angles modulo π. An exact match means the lines are
			// parallel and gives no crossing.
			x21=x2-x1;
			y21=y2-y1;
			zx21=Math.Atan2(y21,x21);
			if (zx21 < 0) zx21=zx21+2*pi;
			x21=x4-x3;
			y21=y4-y3;
			zx34=Math.Atan2(y21,x21);
			if (zx34 < 0) zx34=zx34+2*pi;
			if (zx21 > zx34) 
			{
				zx21=zx21-pi;
				if (zx21 == zx34) 
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			if (zx34 > zx21) 
			{
				zx34=zx34-pi;
				if (zx21 == zx34) 
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			// The crossing must lie within the x-extent of each non-vertical segment. Vertical
			// segments are tested on y instead, below.
			if (x2 != x1) 
			{
				if (x2 > x1) 
				{
					xbot=x1;
					ztop=x2;
				}
				if (x2 < x1) 
				{
					xbot=x2;
					ztop=x1;
				}
				if (xx4 < xbot || xx4 > ztop) 
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			if (x4 != x3) 
			{
				if (x4 > x3) 
				{
					xbot=x3;
					ztop=x4;
				}
				if (x4 < x3) 
				{
					xbot=x4;
					ztop=x3;
				}
				if (xx4 < xbot || xx4 > ztop) 
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			if (x2 == x1) 
			{
				if (y2 > y1) 
				{
					ybot=y1;
					yfirst=y2;
				}
				if (y2 < y1) 
				{
					ybot=y2;
					yfirst=y1;
				}
				if (yy4 < ybot || yy4 > yfirst)
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			if (x4 == x3) 
			{
				if (y4 > y3) 
				{
					ybot=y3;
					yfirst=y4;
				}
				if (y4 < y3) 
				{
					ybot=y4;
					yfirst=y3;
				}
				if (yy4 < ybot || yy4 > yfirst)
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}

			// A second pass checks the y-extent of non-vertical segments and the x-extent of
			// horizontal ones. A point passing every check lies on both segments.
			if (y2 != y1) 
			{
				if (y2 > y1) 
				{
					ybot=y1;
					yfirst=y2;
				}
				if (y2 < y1) 
				{
					ybot=y2;
					yfirst=y1;
				}
				if (yy4 < ybot || yy4 > yfirst)
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			if (y4 != y3) 
			{
				if (y4 > y3) 
				{
					ybot=y3;
					yfirst=y4;
				}
				if (y4 < y3) 
				{
					ybot=y4;
					yfirst=y3;
				}
				if (yy4 < ybot || yy4 > yfirst)
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			if (y2 == y1) 
			{
				if (x2 > x1) 
				{
					xbot=x1;
					ztop=x2;
				}
				if (x2 < x1) 
				{
					xbot=x2;
					ztop=x1;
				}
				if (xx4 < xbot || xx4 > ztop) 
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			if (y4 == y3) 
			{
				if (x4 > x3) 
				{
					xbot=x3;
					ztop=x4;
				}
				if (x4 < x3) 
				{
					xbot=x4;
					ztop=x3;
				}
				if (xx4 < xbot || xx4 > ztop) 
				{
					xx4=0;yy4=0;
					xm=xx4;
					ym=yy4;
					x1=x1+xx1;
					x2=x2+xx1;
					x3=x3+xx1;
					x4=x4+xx1;
					y1=y1+yy1;
					y2=y2+yy1;
					y3=y3+yy1;
					y4=y4+yy1;
					return;
				}
			}
			xx4=xx4+xx1;
			yy4=yy4+yy1;
			x1=x1+xx1;
			x2=x2+xx1;
			x3=x3+xx1;
			x4=x4+xx1;
			y1=y1+yy1;
			y2=y2+yy1;
			y3=y3+yy1;
			y4=y4+yy1;

			xm=xx4;
			ym=yy4;
		}

        /// <summary>
        /// DirCosin
        /// </summary>
        public static void DirCosin(double a, double w, double xp,
            out double a1, out double a2, out double a3,
            out double b1, out double b2, out double b3,
            out double c1, out double c2, out double c3)
        {
            double asin = Math.Sin(a);
            double wsin = Math.Sin(w);
            double acos = Math.Cos(a);
            double wcos = Math.Cos(w);
            double xsin = Math.Sin(xp);
            double xcos = Math.Cos(xp);

            a1 = acos * xcos - asin * wsin * xsin;
            a2 = -acos * xsin - asin * wsin * xcos;
            a3 = -asin * wcos;
            b1 = wcos * xsin;
            b2 = wcos * xcos;
            b3 = -wsin;
            c1 = asin * xcos + acos * wsin * xsin;
            c2 = -asin * xsin + acos * wsin * xcos;
            c3 = acos * wcos;
        }

    }
}
