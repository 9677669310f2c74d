/*
 * Turns a clicked point, a line segment, a rectangle of grid lines or an inscribed ellipse into a
 * list of grid cells, and also picks a rectangle under a point and reads one record from a binary
 * symbol file. Cell outputs are appended from index 1 as five-point closed rings in the order
 * (x1,y1),(x1,y2),(x2,y2),(x2,y1),(x1,y1), and the count comes back in an out parameter. in_out,
 * an angle-sum inside test, is shared by GridChange, GridPoint, RectSelect and GridEllipse;
 * GridLine relies on TwoLine for crossings, and GridEllipse calls GridLine along its outline.
 * Output limits are n less ten after doubleArray or intArray; on overflow a message box is shown
 * and the method returns with its count one past the limit.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
	internal partial class MiningGeometry
	{	//---------------------------------------------------------------
		/// <summary>
		/// Removes from the 1-based square list every five-point block whose ring contains (xDown,
		/// yDown), compacting xSqu, ySqu and numCol in place and lowering kSqu; iCond returns how
		/// many blocks were removed and ind receives their indices from ind[1].
		/// </summary>
		public static void GridChange( ref int kSqu, 
			ref double[] xSqu, ref double[] ySqu, 
			ref int[] numCol, double xDown, double yDown,
			int[] ind , out int iCond)
		{
			int i, j, k, kout, kol;
			double[] x = new double[10], y = new double[10];

			// Test polygon squares and ex. dots with external dots +
			iCond = 0;
			// kSqu must be a multiple of five; j starts at -4 so the first pass adds five and
			// reads the block at 1..5, the next at 6..10, and so on.
			i = kSqu / 5;
			j = -4;
			kol = 0;
			for (int ii = 1; ii <= i; ii++)
			{
				j += 5;
				x[0] = xSqu[j];
				y[0] = ySqu[j];
				x[1] = xSqu[j + 1];
				y[1] = ySqu[j + 1];
				x[2] = xSqu[j + 2];
				y[2] = ySqu[j + 2];
				x[3] = xSqu[j + 3];
				y[3] = ySqu[j + 3];
				x[4] = xSqu[j + 4];
				y[4] = ySqu[j + 4];
				k = 4;
				// If this block is not closed, in_out writes a closing vertex at x[5] and y[5],
				// which the ten-slot local arrays leave room for.
				kout = in_out(k, ref x, ref y, xDown, yDown);
				if (kout > 0)
				{
					kol++;
					ind[kol] = j;
					kol++;
					ind[kol] = j + 1;
					kol++;
					ind[kol] = j + 2;
					kol++;
					ind[kol] = j + 3;
					kol++;
					ind[kol] = j + 4;
					iCond = iCond + 1;
				}
			}

			// Exclude special points
			i = 0;
			if (kol > 0)
			{
				// Keeps each point whose index is not in ind. Example: kSqu 15 with the click in
				// the second block gives ind[1..5] = 6..10, so points 11..15 move down to 6..10
				// and kSqu becomes 10.
				for (int ik = 1; ik <= kSqu; ik++)
				{
					kout = 0;
					j = 1;
					for (; j <= kol; j++)
					{
						if (ind[j] == ik)
						{
							kout++;
							break;
						}
					}
					if (kout <= 0)
					{
						i++;
						xSqu[i] = xSqu[ik];
						ySqu[i] = ySqu[ik];
						numCol[i] = numCol[ik];
					}
				}
				// When nothing was hit, kol stays 0 and the arrays and kSqu are left unchanged.
				kSqu = i;
			}

		}
		//---------------------------------------------------------------
		public static void GridPoint( int kPxy, 
			double[] x1Pix, double[] y1Pix,
			double[] x2Pix, double[] y2Pix,	 
			double xt, double yt, out int kCell, 
			double[] xCell, double[] yCell )
		{
			int i, k, l, n;
			double[] x = new double[10], y = new double[10];

			// Finds the first pixel rectangle (x1Pix..x2Pix, y1Pix..y2Pix, 1-based up to kPxy)
			// that contains (xt, yt) and writes its five-point ring to xCell and yCell, so kCell
			// ends as 5, or 0 when no pixel contains the point.
			kCell = 0;
			n = 999999;
			doubleArray(xCell, ref n);
			doubleArray(yCell, ref n);
			int maxCell = n - 10;
			
			k = 0;
			for (i = 1; i <= kPxy; i++)
			{
				l = 4;
				x[0] = x1Pix[i];
				y[0] = y1Pix[i];
				x[1] = x1Pix[i];
				y[1] = y2Pix[i];
				x[2] = x2Pix[i];
				y[2] = y2Pix[i];
				x[3] = x2Pix[i];
				y[3] = y1Pix[i];
				x[4] = x1Pix[i];
				y[4] = y1Pix[i];
				k = in_out (l, ref x, ref  y, xt, yt); 
				if ( k > 0 )
				{
					for (int ii = 0; ii <= l; ii++)
					{
						kCell = kCell + 1;    
						if ( kCell > maxCell )
						{
							MessageBox.Show("Index array GridLine");
							return;                
						}
						xCell[kCell] = x[ii];
						yCell[kCell] = y[ii];
					}
					// Only the first matching pixel is taken, even when rectangles overlap.
					break;	// go out from cycle on pixel
				}				 
			}
		}
		//---------------------------------------------------------------

		// determinate point inside or outside polygons
		public static int in_out( int k, ref double[] x, ref double[] y, 
			double xt, double yt)
		{
			// Returns 1 when (xt, yt) is inside the ring x[0..k] by summing the signed angles each
			// edge subtends at the point, and 0 otherwise or when the point lies within 0.001 of a
			// vertex.
			double steps2d, stepAngle, xv, yv, xw, yw, xv1, yw1, xt0, yt0;
			double fmax;
			int j, k1;
			double Pi = 3.1415926;

			int iin=0;
			fmax = 2.0 * Pi;   // Angle = 360 degree

			// Test array units
			int n = 999999;
			doubleArray(x, ref n);
			doubleArray(y, ref n);
			// k is the index of the last vertex, so the ring holds k+1 points.
			if ( k > n )
			{
				MessageBox.Show("Index array in_out");
				return iin;
			}

			xv = x[0] - x[k];
			yv = y[0] - y[k];
			steps2d = Math.Sqrt(xv * xv + yv * yv);

			// closing polygons check ! 
			if (steps2d > 0.01) 
			{
				// An open ring is closed by copying vertex 0 to index k+1 of the caller's arrays,
				// so those arrays need one spare slot past k.
				k++;
				x[k] = x[0];
				y[k] = y[0];
			}
			k1 = k - 1;

			// A test point on the first or last vertex counts as outside, as do vertices inside
			// the loop below.
			yv = y[0] - yt;
			xv = x[0] - xt;
			yw = y[k] - yt;
			xw = x[k] - xt;
			//  test point crosses with edges 
			if (Math.Abs(yv) < 0.001 && Math.Abs(xv) < 0.001)
			{
				iin = 0;
				return iin;
			}
			if (Math.Abs(yw) < 0.001 && Math.Abs(xw) < 0.001)
			{
				iin = 0;
				return iin;
			}
			// start boundery cross
			xv1 = Math.Atan2(yv, xv);
			if (xv1 < 0.0)
			{
				xv1 += fmax;
			}
			yw1 = Math.Atan2(yw, xw);
			if (yw1 < 0.0)
			{
				yw1 += fmax;
			}
			// The start value is the angle between the first and last vertices, which is zero once
			// the ring is closed.
			steps2d = xv1 - yw1;

			for (j = 0; j <= k1; j++)
			{
				yv = y[j + 1] - yt;
				xv = x[j + 1] - xt;
				yw = y[j] - yt;
				xw = x[j] - xt;
				if (Math.Abs(yv) < 0.001 && Math.Abs(xv) < 0.001)
				{
					iin = 0;
					return iin;
				}
				if (Math.Abs(yw) < 0.001 && Math.Abs(xw) < 0.001)
				{
					iin = 0;
					return iin;
				}
				xt0 = Math.Atan2(yv, xv);
				if (xt0 < 0.0)
				{
					xt0 += fmax;
				}
				yt0 = Math.Atan2(yw, xw);
				if (yt0 < 0.0)
				{
					yt0 += fmax;
				}
				//  angle between ii+1 and ii
				stepAngle = xt0 - yt0;
				// correct angle (phase) 
				if (Math.Abs(stepAngle) > Pi)
				{
					// Each step is wrapped into -Pi..Pi, so a raw 300° step is taken as -60°.
					stepAngle -= fmax * Math.Abs(stepAngle) / stepAngle;
				}

				// summ angles between sides
				steps2d += stepAngle;
			}

			// point internal if sum of angles is 360 degree 	
			if (Math.Abs(steps2d) > 6.2831)
			{
				// Example: the centre of a square sees each of its four edges under 90°, so the
				// sum is about 6.28318 and passes the 6.2831 limit; a point outside sums to about
				// 0.
				iin = 1;
			}
			return iin;
		}
		//----------------------------------------------------------------
		public static void GridLine( int kPxy, 
			double[] x1Pix, double[] y1Pix,
			double[] x2Pix, double[] y2Pix,	 
			double x1Line, double y1Line,
			double x2Line, double y2Line,
			out int kCell, double[] xCell, double[] yCell , 
			out int iCondish)
		
		{
			// Collects the five-point rings of every pixel rectangle that the segment
			// (x1Line,y1Line)-(x2Line,y2Line) crosses. iCondish becomes -99 when TwoLine reports
			// NaN input, though the scan goes on.
			double xm, ym;
			int i, i1, j, l, n;
			double[] x = new double[10], y = new double[10];
			double x1, x2, x3, x4, y1, y2, y3, y4;

			// Clear result
			iCondish = 0;
			kCell = 0;
			n = 999999;
			doubleArray(xCell, ref n);
			doubleArray(yCell, ref n);
			int maxCell = n - 10;
			xm = ym = 0.0;
			int numPix = 0;
			x1 = x1Line;
			y1 = y1Line;
			x2 = x2Line;
			y2 = y2Line;

			double x21Line = x2 - x1;
			double y21Line = y2 - y1;
			double dist12Line = Math.Sqrt(x21Line * x21Line + y21Line * y21Line);

			// A segment shorter than 0.1 yields no cells at all.
			if (dist12Line < 0.1)
			{ 
				// Length line < 0.1
				return;
			}
			
			for (int ii1 = 1; ii1 <= kPxy; ii1++)		
			{                                     
				numPix = 0;
				l = 4;
				x[0] = x1Pix[ii1];
				y[0] = y1Pix[ii1];
				x[1] = x1Pix[ii1];
				y[1] = y2Pix[ii1];
				x[2] = x2Pix[ii1];
				y[2] = y2Pix[ii1];
				x[3] = x2Pix[ii1];
				y[3] = y1Pix[ii1];
				x[4] = x1Pix[ii1];
				y[4] = y1Pix[ii1];

				for (i = 1; i <= l; i++)
				{
					x3 = x[i - 1];
					y3 = y[i - 1];
					x4 = x[i];
					y4 = y[i];
					i1 = 1; 				// intersect line segments
					// The argument order puts the segment as TwoLine's first line, P1-P2, and the
					// pixel edge from vertex i-1 to vertex i as its second line, P3-P4; i1 = 1
					// asks for the bounded, on-both-segments check.
					TwoLine (x1, y1, x3, y3, x2, y2, x4, y4, out xm, out ym, ref i1);					
					if (i1 < 0)
					{
						// Undefined coordinates
						iCondish = -99;
					}				
					else if (xm != 0.0 || ym != 0.0)
					{
						// TwoLine returns (0,0) for "no crossing", so only a point other than the
						// origin is counted here.
						numPix++;
					}
				}

				if (numPix > 0)		// cross line and pixel 	
				{
					// A crossed pixel is added once, however many of its four edges were hit.
					for (j = 0; j <= l; j++)
					{
						kCell = kCell + 1;    
						if ( kCell > maxCell )
						{
							MessageBox.Show("Index array GridLine");
							return;
						}
						xCell[kCell] = x[j];
						yCell[kCell] = y[j];
					}
				}
			}
		}			  
		//---------------------------------------------------------------
		// Find intersection point
		public static void TwoLine(double x1, double y1,
			double x3, double y3, double x2, double y2,
			double x4, double y4, out  double xm, out double ym, 
			ref int ip)
		{
			// Intersects the line through P1 and P2 with the line through P3 and P4, writing the
			// point to xm, ym; (0,0) means no usable intersection. ip 0 returns the point of the
			// infinite lines, any other value also requires the point to lie on both segments, and
			// ip is set to -99 for NaN input.
			double w, w1, x21, y21;
			double yw, yh, xex, yex, x3x1, y3y1, x4x2, y4y2;
			double Pi1;
			double teta21, teta43, yrp, yrm, xrp, xrm;
			double xa, ya, detx, dety;
			int nclose;

			xm = ym = 0.0;
			// Test arguments
			if (double.IsNaN(x1) || double.IsNaN(y1) || 
				double.IsNaN(x2) || double.IsNaN(y2) || 
				double.IsNaN(x3) || double.IsNaN(y3) ||
				double.IsNaN(x4) || double.IsNaN(y4))
			{
				// Any NaN coordinate leaves xm, ym at 0 and ip at -99.
				ip = -99;
				return;
			}

			xa = ya = 0.0;
			teta43 = teta21 = detx = dety = 0.0;
			yh = xrm = yw = w1 = w = 0.0;
			Pi1 = 3.1415926;
			
			x21 = x3 - x1;
			y21 = y3 - y1;
			// The distances are from P3 to P1, P4 to P1, P3 to P2 and P4 to P2; more than one of
			// them under 0.003 means the endpoints nearly coincide, and (0,0) is returned.
			x3x1 = Math.Sqrt(x21 * x21 + y21 * y21);
			x21 = x4 - x1;
			y21 = y4 - y1;
			x4x2 = Math.Sqrt(x21 * x21 + y21 * y21);
			x21 = x3 - x2;
			y21 = y3 - y2;
			y3y1 = Math.Sqrt(x21 * x21 + y21 * y21);
			x21 = x4 - x2;
			y21 = y4 - y2;
			y4y2 = Math.Sqrt(x21 * x21 + y21 * y21);

			nclose = 0;				// 0 - no intersect points coinside 
			
			// check close points on lines
			if (x3x1 < 0.003) 
				nclose++;
			if (x4x2 < 0.003) 
				nclose++;		
			if (y3y1 < 0.003) 
				nclose++;		
			if (y4y2 < 0.003) 
				nclose++;		
			
			if ( nclose > 1 )
			{
				xm = 0.0;
				ym = 0.0;
				return;
			}
			xex = 0.0;
			yex = 0.0;
			// Shift to average point   
			xa = (x1 + x2 + x3 + x4) / 4.0;
			ya = (y1 + y2 + y3 + y4) / 4.0;
			// The points are shifted so their average is the origin, which keeps the products in
			// the determinants small; the result is shifted back by xa, ya.
			x1 -= xa;
			x2 -= xa;
			x3 -= xa;
			x4 -= xa;
			y1 -= ya;
			y2 -= ya;
			y3 -= ya;
			y4 -= ya;

			// Cramer's rule for the two lines. Example: (0,0)-(2,2) against (0,2)-(2,0) shifts to
			// (-1,-1),(1,1),(-1,1),(1,-1); both numerators are 0 and dety is 8, so the point is
			// (0,0) shifted back to (1,1).
			w = x3 - x4;
			w1 = x2 - x1;
			yw = y3 - y4;
			yrp = y2 - y1;
			yrm = y1 * x2 - x1 * y2;
			xrp = x3 * y4 - x4 * y3;
			detx = w * yrm - w1 * xrp;
			dety = w1 * yw - w * yrp;

			if (Math.Abs(dety) < 0.0001) 
				dety = 0.0001;

			// A near-zero denominator is replaced by 0.0001 so the division stays finite.
			xex = detx / dety;
			detx = yw * yrm - yrp * xrp;
			yex = detx / dety;

			// With ip 0 the line intersection is returned without any range checks.
			if (ip == 0)
			{
				xex += xa;
				yex += ya;
				xm = xex;
				ym = yex;
				x1 += xa;
				x2 += xa;
				x3 += xa;
				x4 += xa;
				y1 += ya;
				y2 += ya;
				y3 += ya;
				y4 += ya;
				return;
			}
			// A zero-length segment has no direction, so (0,0) is returned.
			if (x1 == x2 && y1 == y2)
			{
				xex = 0.0;
				yex = 0.0;
				xm = xex;
				ym = yex;
				x1 += xa;
				x2 += xa;
				x3 += xa;
				x4 += xa;
				y1 += ya;
				y2 += ya;
				y3 += ya;
				y4 += ya;
				return;
			}		  
			if (x3 == x4 && y3 == y4)
			{
				xex = 0.0;
				yex = 0.0;
				xm = xex;
				ym = yex;
				x1 += xa;
				x2 += xa;
				x3 += xa;
				x4 += xa;
				y1 += ya;
				y2 += ya;
				y3 += ya;
				y4 += ya;
				return;
			}		  
			// Directions are measured in 0..2Pi; subtracting Pi1 from the larger one makes
			// opposite directions equal, and those exact matches return (0,0).
			x21 = x2 - x1;
			y21 = y2 - y1;
			teta21 = Math.Atan2(y21,x21);
			if (teta21 < 0.0)  
			{
				teta21 += (2.0 * Pi1);
			}

			x21 = x4 - x3;
			y21 = y4 - y3;
			teta43 = Math.Atan2(y21,x21);
			if (teta43 < 0.0)  
			{
				teta43 += (2.0 * Pi1);
			}

			// Parallel lines region
			if (teta21 > teta43)
			{
				teta21 -= Pi1;
				if (teta21 == teta43)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}
			if (teta43 > teta21)
			{
				teta43 -= Pi1;
				if (teta21 == teta43)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}
			// Range on x, line 1
			if (x2 != x1)
			{
				// The remaining checks require the point to lie within the x and y extent of both
				// segments; any one that fails returns (0,0).
				if (x2 > x1)
				{
					xrm = x1;
					xrp = x2;
				}
				if (x2 < x1)
				{
					xrm = x2;
					xrp = x1;
				}
				if (xex < xrm || xex > xrp)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// Range on x, line 2
			if (x4 != x3)
			{
				if (x4 > x3)
				{
					xrm = x3;
					xrp = x4;
				}
				if (x4 < x3)
				{
					xrm = x4;
					xrp = x3;
				}
				if (xex < xrm || xex > xrp)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// Vertical line 1
			if (x2 == x1)
			{
				if (y2 > y1)
				{
					yw = y1;
					yh = y2;
				}
				if (y2 < y1)
				{
					yw = y2;
					yh = y1;
				}
				if (yex < yw || yex > yh)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// Vertical line 2
			if ( x4 == x3)
			{
				if (y4 > y3)
				{
					yw = y3;
					yh = y4;
				}
				if (y4 < y3)
				{
					yw = y4;
					yh = y3;
				}
				if (yex < yw || yex > yh)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// Range on y, line 1
			if (y2 != y1)
			{
				if (y2 > y1)
				{ 
					yw = y1;
					yh = y2;
				}
				if (y2 < y1)
				{
					yw = y2;
					yh = y1;
				}
				if (yex < yw || yex > yh)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// Range on y, line 2
			if (y4 != y3)
			{
				if (y4 > y3)
				{
					yw = y3;
					yh = y4;
				}
				if (y4 < y3)
				{
					yw = y4;
					yh = y3;
				}
				if (yex < yw || yex > yh)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// Horizontal line 1
			if (y2 == y1)
			{
				if (x2 > x1)
				{ 
					xrm = x1;
					xrp = x2;
				}
				if (x2 < x1)
				{
					xrm = x2;
					xrp = x1;
				}
				if (xex < xrm || xex > xrp)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// Horizontal line 2
			if ( y4 == y3)
			{
				if (x4 > x3)
				{
					xrm = x3;
					xrp = x4;
				}
				if (x4 < x3)
				{
					xrm = x4;
					xrp = x3;
				}
				if (xex < xrm || xex > xrp)
				{
					xex = 0.0;
					yex = 0.0;
					xm = xex;
					ym = yex;
					x1 += xa;
					x2 += xa;
					x3 += xa;
					x4 += xa;
					y1 += ya;
					y2 += ya;
					y3 += ya;
					y4 += ya;
					return;
				}
			}

			// The point is shifted back from the averaged origin before it is returned.
			xex += xa;
			yex += ya;
			x1 += xa;
			x2 += xa;
			x3 += xa;
			x4 += xa;
			y1 += ya;
			y2 += ya;
			y3 += ya;
			y4 += ya;
			xm = xex;
			ym = yex;
		}
		//----------------------------------------------------------
		public static void GridPixel( int kSqu, 
			double[] xSqu, double[] ySqu, int[] numCol,
			out int kPixel, int[] ixSqu, int[] iySqu, int[] nColor, 
			int ix1Grid, int iy1Grid )
		{
			// Converts squares (five points each, 1-based) into integer grid indices ixSqu, iySqu
			// and colours nColor, one entry per square; the pixel size is read from the first
			// square and the grid origin is (ix1Grid, iy1Grid).
			kPixel = 0;
		    // Form real pixel coordinates
			int i, j, k, l, k1, l1, ix, iy, ix0, iy0, irest;
			double xp1, xp2, yp1, yp2;
			int n = 999999;
			intArray(ixSqu, ref n);
			intArray(iySqu, ref n);
			int maxPix = n - 10;
			
			// Width is taken as the x span from point 1 to point 4 and height as the y span from
			// point 1 to point 2 of the first square, rounded to integers; the first square must
			// have nonzero sizes, or the integer divisions below throw.
			xp2 = xSqu[4];
			xp1 = xSqu[1];
			yp2 = ySqu[2];
			yp1 = ySqu[1];
			i = System.Convert.ToInt32(xp2 - xp1);	// width pixel
			j = System.Convert.ToInt32(yp2 - yp1);	// height pixel

			// shift to grid origin + half pixel
			ix0 = ix1Grid + i / 2;
			iy0 = iy1Grid + j / 2;
			
			// Convert sizes in new system to pixel
			k = kSqu / 5;
			l = -4;
			ix = iy = 0;
 
			for (int ii= 1; ii <= k; ii++)
			{
				l += 5;
				// Each square's centre comes from its opposite corners l and l+2. Example: width
				// 10, ix1Grid 0 gives ix0 5; a square from x 20 to 30 has centre 25, k1 20, ix 2
				// and remainder 0, so ix stays 2.
				k1 = System.Convert.ToInt32(0.5 * (xSqu[l] + xSqu[l + 2])) - ix0;
				l1 = System.Convert.ToInt32(0.5 * (ySqu[l] + ySqu[l + 2])) - iy0;
				// Integer division truncates toward zero, so for a negative k1 the remainder is
				// negative and never triggers the round-up.
				ix = k1 / i;
				irest = k1 - i * ix;
				if (irest > i / 2)
				{
					ix++;
				}
				iy = l1 / j;
				irest = l1 - j * iy;
				if (irest > j / 2)
				{
					iy++ ;
				}
				kPixel = kPixel + 1; 
				if ( kPixel > maxPix )
				{
					MessageBox.Show("Index array GridPixel");
					return ;                
				}
				ixSqu[kPixel] = ix;
				iySqu[kPixel] = iy;
				// Each square's colour is taken from its first point.
				nColor[kPixel] = numCol[l];
			}			  
		}
		//-----------------------------------------------------
		public static void RectSelect(double xSel, double ySel, 
			int kRect, int[] nRect, double[] xRect, double[] yRect,	
			int idx, int idy, out int numRect)
		{
			// Returns in numRect the nRect number of the first rectangle, lower-left corner
			// (xRect, yRect) and size idx by idy, that contains (xSel, ySel), or 0 when none does.
			int kout;
			double[] x = new double[6], y = new double[6];

			// The ring is built already closed, so in_out does not write past index 4 of the
			// six-slot arrays.
			numRect = 0;
			for(int ii = 1; ii <= kRect; ii++)
			{
				x[0] = xRect[ii];
				y[0] = yRect[ii];
				x[1] = xRect[ii] + 1.0 * idx;
				y[1] = yRect[ii];		
				x[2] = x[1];
				y[2] = y[1] + 1.0 * idy;	
				x[3] = xRect[ii];
				y[3] = y[2];		
				x[4] = xRect[ii];
				y[4] = yRect[ii];		
				int k = 4;
				kout = in_out(k, ref x, ref y, xSel, ySel);
				if (kout != 0)
				{
					numRect = nRect[ii];
					break;
				}
			}
		}
		//-----------------------------------------
		public static void SymbolSelect(string fsymbPnt, int nSelect, 
			out string sOrder, out string sUser, out string sDescript, 
			out int iLong)
		
		{
			// Reads records in sequence from the binary symbol file and returns the fields of the
			// nSelect-th record; if the file is missing all outputs stay empty and iLong is 0.
			string sDesc = "";
			string sOrd = "";
			sOrder = "";
			sUser = "";
			sDescript = "";
			
			int i, l, nUser, n;
			nUser = 0;
			iLong = 0;
			l = 0;
			
			if ( File.Exists(fsymbPnt) ) 
			{		
				FileStream fsource = new FileStream (fsymbPnt, 
					FileMode.Open, FileAccess.Read);				
				BinaryReader fbin = new BinaryReader(fsource);
				 
				try
				{
					for ( int ii = 1; ii <= nSelect; ii++ )
					{
						// Each record starts with a length-prefixed string and an int type l; type
						// 0 carries user, description, two doubles, two ints, a counted list of
						// (double, double, int) and a counted list of three ints, while type above
						// 0 carries two ints and a string before user, description, two doubles
						// and two ints.
						sOrd = fbin.ReadString();
						l = fbin.ReadInt32();
						if ( l == 0 )
						{
							nUser = fbin.ReadInt32();
							sDesc = fbin.ReadString();
							fbin.ReadDouble();
							fbin.ReadDouble();
							fbin.ReadInt32();
							fbin.ReadInt32();	
							i = fbin.ReadInt32();
							if (i > 0)
							{ 
								for(int ik = 1; ik <= i; ik++) 
								{
									fbin.ReadDouble();
									fbin.ReadDouble();
									fbin.ReadInt32();
								}
							}					
							n= fbin.ReadInt32();
							if ( n> 0 )
							{
								for(int jk = 1; jk <= n; jk++) 
								{	  
									fbin.ReadInt32();
									fbin.ReadInt32();
									fbin.ReadInt32();
								}
							}
						}
						// A negative type reads nothing more, so the next record is read straight
						// after it.
						if (l > 0) // Symbol find
						{ 
							fbin.ReadInt32();
							fbin.ReadInt32();
							fbin.ReadString();
							nUser = fbin.ReadInt32();
							sDesc = fbin.ReadString();
							fbin.ReadDouble();
							fbin.ReadDouble();
							fbin.ReadInt32();
							fbin.ReadInt32();															
						}	
						
					}		// End reading loop
				}				
				catch (System.Exception )
					{
						// A read past the end of the file stops the loop; the outputs then hold
						// whatever the last read set.
						Console.WriteLine("The Read operation failed as expected.");
					}

				fbin.Close();
				fsource.Close();

				// The user number is returned as its decimal string, and iLong returns the record
				// type.
				sOrder =sOrd;
				sUser = String.Format ("{0}", nUser);
				sDescript = sDesc;
				iLong = l;
			}
		}
		//------------------------------------------------------
		public static void GridRectangle(int iParam, 
			int kx, int[] ixPix, int ky, int[] iyPix, 
			out int kCell ,double[] xCell, double[] yCell )
		{
			// Builds five-point cell rings from the grid lines ixPix[1..kx] and iyPix[1..ky].
			// iParam 1 gives only the border cells and iParam 2 every cell; any other value leaves
			// kCell at 0.
			kCell = 0; 
			int k1, k2, kx1, kx2;
			int n = 999999;
			doubleArray(xCell, ref n);
			doubleArray(yCell, ref n);
			int maxCell = n - 10;
			kx2 = 0;
			kx1 = kx2;
			k2 = kx2;
			k1 = kx2;
			
			if ( iParam == 1 )
			{
				// lines with horizontal coordinate change
				for (int ii = 1; ii <= 2; ii++)           
				{                              
					// The first and last rows span every column, then the first and last columns
					// span every row, so each corner cell appears twice. Example: kx 4, ky 3 gives
					// 3 + 3 + 2 + 2 = 10 cells, or 50 points.
					if (ii == 1 )
					{
						// First row
						k1 = iyPix[1];
						k2 = iyPix[2];
					}
					if (ii == 2 )
					{
						// Last row
						k1 = iyPix[ky - 1];
						k2 = iyPix[ky];
					}
					for (int j = 2; j <= kx; j++)
					{
						kx1 = ixPix[j - 1];
						kx2 = ixPix[j];
						// Only the first of the five writes is checked; the ten-slot reserve under
						// n covers the other four.
						kCell = kCell + 1;    
						if ( kCell > maxCell )
						{
							MessageBox.Show("Index array GridRectangle");
							return;                
						}
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k1;
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k2;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx2;
						yCell[kCell] = 1.0 * k2;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx2;
						yCell[kCell] = 1.0 * k1;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k1;                                                  						
					}
				}
				// lines with vertical coordinate change
				for (int ii1 = 1; ii1 <= 2; ii1++)               
				{                
					if (ii1 == 1 )
					{
						// First column
						kx1 = ixPix[1];
						kx2 = ixPix[2];
					}
					if (ii1 == 2 )
					{
						// Last column
						kx1 = ixPix[kx - 1];
						kx2 = ixPix[kx];
					}
					for (int j = 2; j <= ky; j++)
					{
						k1 = iyPix[j - 1];
						k2 = iyPix[j];
						
						kCell = kCell + 1;    
						if ( kCell > maxCell )
						{
							MessageBox.Show("Index array GridRectangle");
							return;                
						}
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k1;
						
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k2;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx2;
						yCell[kCell] = 1.0 * k2;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx2;
						yCell[kCell] = 1.0 * k1;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k1;                                                  
					}
				}				
			}		  
			if ( iParam == 2 )
			{
				// Full grid
				for (int j = 2; j <= ky; j++)
				{
					// Rows run outermost, so cells are added row by row; kx 4 and ky 3 give 6
					// cells and kCell 30.
					k1 = iyPix[j - 1];
					k2 = iyPix[j];
					for (int i = 2; i <= kx; i++)
					{
						kx1 = ixPix[i - 1];
						kx2 = ixPix[i];
						
						kCell = kCell + 1;    
						if ( kCell > maxCell )
						{
							MessageBox.Show("Index array GridRectangle");
							return;                
						}
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k1;						   
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k2;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx2;
						yCell[kCell] = 1.0 * k2;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx2;
						yCell[kCell] = 1.0 * k1;                                                  
						kCell = kCell + 1;    
						xCell[kCell] = 1.0 * kx1;
						yCell[kCell] = 1.0 * k1;                                                  
					}
				}             					
			}
		}
		//-----------------------------------------------------
		public static void GridEllipse(int iParam, int kx, int[] ixPix,
			int ky, int[] iyPix, int kPxy, double[] x1Pix, double[] y1Pix,
			double[] x2Pix, double[] y2Pix,	out int kCell, 
			double[] xCell, double[] yCell, out int ke, double[] xe, double[] ye,
			double[] xr, double[] yr, out int iCond)
		{
			// Approximates the ellipse inscribed between the centres of the first and last grid
			// columns and rows as a closed polygon xe, ye[0..ke], gathers via GridLine the pixels
			// its edges cross, and with iParam 2 also adds pixels whose four corners are all
			// inside it. xr and yr are scratch arrays for GridLine's output, and iCond carries
			// GridLine's status.
			int r1, i, l, l1;
			double hx, x0, y0;
			double x1, x2, y1, y2;
			double x01, y01, x02, y02, xp, yp;
			double[] xv = new double[10], yv = new double[10];

			// Clear result
			iCond = 0;
			ke = 0;
			kCell = 0;
			int n = 999999;
			doubleArray(xCell, ref n);
			doubleArray(yCell, ref n);
			doubleArray(xe, ref n);
			doubleArray(ye, ref n);
			int maxCell = n - 10;
			
			// The centres of the first and last columns and rows bound the ellipse, so it runs to
			// the middle of the outer cells.
			x01 = 0.5 * (double) (ixPix[1] + ixPix[2]);
			y01 = 0.5 * (double) (iyPix[1] + iyPix[2]);
			x02 = 0.5 * (double) (ixPix[kx - 1] + ixPix[kx]);
			y02 = 0.5 * (double) (iyPix[ky - 1] + iyPix[ky]);
			
			ke = 0; 
			xe[0] = x01;
			ye[0] = 0.5 * (double) (iyPix[1] + iyPix[ky]);
			// xp and yp are the semi-axes and x0, y0 the centre; xe[0] is the leftmost point, with
			// its y taken midway between the outer grid lines.
			xp = 0.5 * (x02 - x01);
			yp = 0.5 * (y02 - y01);
			x0 = 0.5 * (x01 + x02);
			y0 = 0.5 * (y01 + y02);
			
			hx = (ixPix[2] - ixPix[1]) * 1.0;
			// Example: ixPix 0,10,20,30,40 (kx 5) gives x01 5, x02 35, xp 15, hx 10 and r1 3, so
			// the lower half steps x1 through -5, 5, 15.
			r1 = System.Convert.ToInt32(2.0 * xp / hx);
			for(int ii = 1; ii <= r1; ii++)
			{
				x1 = ii * hx - xp;
				// The lower half uses y = yp·sqrt(1 − x1²/xp²) below the centre; when 2·xp/hx is
				// not a whole number x1 can pass xp and this yields NaN.
				y1 = Math.Sqrt((xp * xp * yp * yp - yp * yp * x1 * x1) / (xp * xp));
				ke = ke + 1;    
				if ( ke > maxCell )
				{
					MessageBox.Show("Index array GridEllipse");
					return;                
				}
				xe[ke] = x0 + x1;
				ye[ke] = y0 - y1;
			}
			// The upper half steps back from right to left; in the example x1 runs 5, -5, -15, so
			// xe[6] lands on x01 and the polygon returns to its start.
			for(int ii = 1; ii <= r1; ii++)
			{
				x1 = xp - ii * hx;
				y1 = Math.Sqrt((xp * xp * yp * yp - yp * yp * x1 * x1) / (xp * xp));
				ke = ke + 1;    
				if ( ke > maxCell )
				{
					MessageBox.Show("Index array GridEllipse");
					return;                
				}
				xe[ke] = x0 + x1;
				ye[ke] = y0 + y1;
			}
			
			// Line cross ellipse
			l = 0;
			// Each polygon edge from point ii-1 to ii is handed to GridLine, and its cells are
			// appended; a pixel crossed by several edges is added more than once.
			for(int ii = 1; ii <= ke; ii++)
			{
				x1 = xe[ii - 1];
				y1 = ye[ii - 1];
				x2 = xe[ii];
				y2 = ye[ii];
				
				GridLine(kPxy, x1Pix, y1Pix, x2Pix, y2Pix, 
					x1, y1, x2, y2, out l, xr, yr, out iCond);
				// A NaN vertex makes GridLine report -99, and the method stops at that edge with
				// the cells gathered so far.
				if (iCond < 0)
				{
					return;
				}
				
				if ( l > 0 )
				{
					for (int j = 1; j <= l; j++)
					{
						kCell = kCell + 1;    
						if ( kCell > maxCell )
						{
							MessageBox.Show("Index array GridEllipse");
							return;                
						}
						xCell[kCell] = xr[j];
						yCell[kCell] = yr[j];
					}
				}
			}

			if ( iParam == 2 )
			{
				for(int ii = 1; ii <= kPxy; ii++)
				{
					l = 4;
					xv[0] = x1Pix[ii];
					yv[0] = y1Pix[ii];
					xv[1] = x1Pix[ii];
					yv[1] = y2Pix[ii];
					xv[2] = x2Pix[ii];
					yv[2] = y2Pix[ii];
					xv[3] = x2Pix[ii];
					yv[3] = y1Pix[ii];
					xv[4] = xv[0];
					yv[4] = yv[0];
					l1 = 0;
					for (int i1 = 0; i1 < l; i1++)
					{
						// in_out closes the ellipse polygon at index ke+1 of xe and ye if its ends
						// differ by more than 0.01.
						i = in_out(ke, ref xe, ref ye, xv[i1], yv[i1]);
						if ( i > 0 )
						{
							l1++;
						}
					}

					// Totally inside ellipse
					if ( l1 == 4 )
					{
						// A pixel is added only when all four corners are inside; pixels that
						// straddle the outline come only from the crossing pass above.
						for (int i1 = 0; i1<= l; i1++)
						{
							kCell = kCell + 1;    
							if ( kCell > maxCell )
							{
								MessageBox.Show("Index array GridEllipse");
								return;                
							}
							xCell[kCell] = xv[i1];
							yCell[kCell] = yv[i1];
						}
					}
				}
			}
		}
	}
}
