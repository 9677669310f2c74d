/*
 * Traces figure outlines over a pixel grid and collects the grid points each outline passes
 * through. The figures are semicircular arcs, triangles, a hexagon, single and concentric circles,
 * and a triangle with an inner circle. GridArc, GridTriangle, GridHexagon, ConcentricCircle and
 * TriangleCircle derive a box from the centres of the first and last grid steps in ixPix/iyPix and
 * build a vertex list in xe/ye. GridLine turns each consecutive vertex pair into points, which are
 * appended one-based to xCell/yCell with kCell as the count. xr/yr serve as scratch space both for
 * half-built arcs and for GridLine output, and some modes also add whole cells whose corners pass
 * in_out. UpSign and DownSign instead shift rows of rectangle y-values by one row spacing.
 */
using System;

namespace MyMining
{
    internal partial class MiningGeometry
    {
		/// <summary>
		/// Builds a semicircular arc in the grid box and grids it. iParam 1 and 2 use half the box
		/// height as radius and bulge toward x1 or x2. iParam 3 and 4 use half the width and bulge
		/// toward y1 or y2. Any other iParam leaves ke at 0, so no edge is gridded and kCell stays
		/// 0. It returns early, keeping the counts reached so far, when the capacity bound is
		/// passed or GridLine gives a negative iCond.
		/// </summary>
		public static void GridArc( int iParam , int kx , int[] ixPix , int ky , int[] iyPix ,
			int kPxy , Double[] x1Pix , Double[] y1Pix , Double[] x2Pix , Double[] y2Pix , 
			out int kCell , Double[] xCell , Double[] yCell , out int ke , 
			Double[] xe , Double[] ye , Double[] xr , Double[] yr , out int iCond )
		{
			iCond = 0;
			ke    = 0;
			kCell = 0;	

			Double x1,y1,x2,y2; 
			Double xc,yc;
			Double xm,ym;
			Double x,y,dx;                   
			Double xp,dxx;
			Double zq,yz,rez;
			int i,k,ik,js,ic,ju;
			
			int ncel=999999;
			// ncel goes to doubleArray by reference for each buffer, and its final value less a
			// margin of 10 becomes iarray. iarray is the highest index the guarded writes below
			// may reach.
			doubleArray(xCell,ref ncel);
			doubleArray(yCell,ref ncel);
			doubleArray(xe,ref ncel);
			doubleArray(ye,ref ncel);
			int iarray=ncel-10;
		
			// The box runs from the middle of the first grid step to the middle of the last one.
			// This needs one-based arrays with at least two entries.
			x1 = 0.5*(ixPix[1]+ixPix[2]);     
			y1 = 0.5*(iyPix[1]+iyPix[2]); 

			x2 = 0.5*(ixPix[kx-1]+ixPix[kx]);     
			y2 = 0.5*(iyPix[ky-1]+iyPix[ky]);

			xc = 0.5*(x2-x1);
			yc = 0.5*(y2-y1);
			xm = 0.5*(x1+x2);
			ym = 0.5*(y1+y2); 

			// The step between the first two x entries serves as the sampling step on both axes.
			// Each mode recomputes i before using it.
			x = 1.0*(ixPix[2] - ixPix[1])  ;
			i =Convert.ToInt32(xc/x);
//-----------------------------------------
			if ( iParam == 1 ) 
			{
				// The radius is half the box height and the centre is (x1 + radius, ym). Example:
				// yc = 10 and step 2 give i = 5, zq = -8, -6, -4, -2, 0 and rez = 6, 8, 9.17,
				// 9.80, 10. The samples walk from the x1 point to the point of largest y.
				yz = yc;
				xp = x1+yz;
				i = Convert.ToInt32(yz/x);
				xr[0] = x1; yr[0] = ym;
				ik = 0;
				for ( js = 1 ; js <= i ; js ++ )
				{
					zq = js*x-yz;
					rez = Math.Sqrt(yz*yz-zq*zq);
					dx  = xp + zq;
					// Sampling stops once a point would pass x2, which happens when the box is
					// narrower than the radius.
					if ( dx > x2 ) break;
					ik ++;
					xr[ik] = xp + zq;
					yr[ik] = ym + rez;
				}
				// Copies the ik+1 points into xe in reverse, so the outline starts at the far end
				// of this quarter and runs back to the x1 point.
				ju = ik + 1;
				for ( ic = 0 ; ic <= ik ; ic ++ )
				{
					ju --;
					xe[ic] = xr[ju];
					ye[ic] = yr[ju];
				}
				ke = ik;
				// Repeats the same x positions with rez subtracted, mirroring the first quarter
				// across ym.
				for ( js = 1 ; js <= i ; js ++ ) 
				{
					zq = js*x-yz;
					rez = Math.Sqrt(yz*yz-zq*zq);
					dx = xp + zq;
					if ( dx > x2 ) break;
					ke ++;
					if ( ke > iarray )
					{
						System.Windows.Forms.MessageBox.Show("Index array GridArc");
						return;
					}
					xe[ke] = xp + zq;
					ye[ke] = ym - rez;
				}
			}
//-----------------------------------------
			if ( iParam == 2 ) 
			{
				// Mirror of mode 1: the centre is at x2 - radius and zq runs from radius - step
				// toward 0. The first quarter takes ym - rez and the second ym + rez, and sampling
				// stops if a point would pass x1.
				yz = yc;
				i = Convert.ToInt32(yz/x);
				xp = x2 - yz;
				xr[0] = x2; yr[0] = ym;
				ik = 0;
				for ( js = 1 ; js <= i ; js ++ ) 
				{
					zq = yz-js*x;
					rez = Math.Sqrt(yz*yz-zq*zq);
					dx = xp + zq;
					if ( dx < x1 ) break;
					ik ++;
					xr[ik] = xp + zq;
					yr[ik] = ym - rez;
				}
				ju = ik + 1;
				for ( ic = 0 ; ic <= ik; ic ++ ) 
				{
					ju --;
					xe[ic] = xr[ju];
					ye[ic] = yr[ju];
				}
				ke = ik;
				for ( js = 1 ; js <= i ; js ++ ) 
				{
					zq = yz-js*x;
					rez = Math.Sqrt(yz*yz-zq*zq);
					dx = xp + zq;
					if ( dx < x1 ) break;
					ke ++;
					if ( ke > iarray )
					{
						System.Windows.Forms.MessageBox.Show("Index array GridArc");
						return;
					}
					xe[ke] = xp + zq;
					ye[ke] = ym + rez;
				}
			}
//-----------------------------------------
			if ( iParam == 3 ) 
			{
				// The radius is half the box width and the centre lies one radius from y1 at xm,
				// so the arc's extreme point lands on y1. This first quarter walks from the x1
				// point toward xm on the side of smaller y.
				zq  = xc; 
				y   = y1+zq;
				i = Convert.ToInt32(zq/x) ;
				xe[0] = x1; ye[0] = y;
				ke    = 0;
				for ( js = 1 ; js <= i ; js ++ )
				{
					dx = js*x - zq;
					yz = Math.Sqrt(zq*zq-dx*dx);
					ke ++;
					xe[ke] = xm + dx;
					ye[ke] = y - yz;
				}
				// dxx keeps the last x of the first quarter. The second quarter, built from x2
				// toward xm, is appended only where its x exceeds dxx, so a shared point at xm is
				// not stored twice. Example: xc = 10 and step 4 give i = 2 (Convert.ToInt32 rounds
				// 2.5 to even), so the quarters end at xm - 2 and xm + 2 and both are kept.
				dxx=xe[ke];
				xr[0] = x2; yr[0] = y;
				ik    = 0;
				for ( js = 1 ; js <= i ; js ++ ) 
				{
					dx = zq - js*x;
					yz = Math.Sqrt(zq*zq-dx*dx);
					ik ++;
					xr[ik] = xm + dx;
					yr[ik] = y - yz;
				}
				ju = ik + 1;
				for ( ic = 0 ; ic <= ik ; ic ++ ) 
				{
					ju --;
					if ( xr[ju] > dxx ) 
					{
						ke ++;
						if ( ke > iarray )
						{
							System.Windows.Forms.MessageBox.Show("Index array GridArc");
							return;
						}
						xe[ke] = xr[ju];
						ye[ke] = yr[ju];
					}
				}
	//
				i = -1;
				// Compacts xe/ye in place, in order, dropping vertices whose y exceeds y2. This
				// only trims when the box is shorter than the radius. NaN vertices survive the
				// negated test and are skipped later. ke becomes -1 if nothing is kept.
				for ( js = 0 ; js <= ke ; js ++ ) 
				{
					if ( !(ye[js] > y2) ) 
					{
						i ++;
						xe[i] = xe[js];
						ye[i] = ye[js];
					}
				}
				ke = i;
			}
//-------------------------------------
			if ( iParam == 4 ) 
			{
				// Mode 4 mirrors mode 3 toward y2: the centre lies one radius below y2, points
				// take y + yz, and the trim drops vertices below y1.
				zq  = xc; 
				y   = y2-zq;
				i = Convert.ToInt32(zq/x) ;
				xe[0] = x1; ye[0] = y;
				ke    = 0;
				for ( js = 1 ; js <= i ; js ++ )
				{
					dx = js*x - zq;
					yz = Math.Sqrt(zq*zq-dx*dx);
					ke ++;
					if ( ke > iarray )
					{
						System.Windows.Forms.MessageBox.Show("Index array GridArc");
						return;
					}
					xe[ke] = xm + dx;
					ye[ke] = y + yz;
				}
				dxx=xe[ke];
				xr[0] = x2; yr[0] = y;
				ik    = 0;
				for ( js = 1 ; js <= i ; js ++ ) 
				{
					dx = zq - js*x;
					yz = Math.Sqrt(zq*zq-dx*dx);
					ik ++;
					xr[ik] = xm + dx;
					yr[ik] = y + yz;
				}
				ju = ik + 1;
				for ( ic = 0 ; ic <= ik ; ic ++ ) 
				{
					ju --;
					if ( xr[ju] > dxx ) 
					{
						ke ++;
						if ( ke > iarray )
						{
							System.Windows.Forms.MessageBox.Show("Index array GridArc");
							return;
						}
						xe[ke] = xr[ju];
						ye[ke] = yr[ju];
					}
				}
	//
				i = -1;
				for ( js = 0 ; js <= ke ; js ++ ) 
				{
					if ( !(ye[js] < y1) ) 
					{
						i ++;
						xe[i] = xe[js];
						ye[i] = ye[js];
					}
				}
				ke = i;
			}
//-----------------------------------------
			ik = 0;
			// Math.Sqrt of a negative argument gives NaN, which happens when a sample lies farther
			// from the centre than the radius. Such edges are skipped instead of being gridded.
			for ( js = 1 ; js <= ke  ; js ++ ) 
			{
				x1 = xe[js-1];
				y1 = ye[js-1];
				x2 = xe[js];
				y2 = ye[js];
				if ( Double.IsNaN(x1) || Double.IsNaN(y1) ||
						Double.IsNaN(x2) || Double.IsNaN(y2) ) 
				{
					continue;
				}
				// GridLine returns its points one-based in xr/yr, overwriting the arc scratch
				// data, which is no longer needed. A negative iCond ends the method with the
				// points gathered so far.
				GridLine (kPxy,x1Pix,y1Pix,x2Pix,y2Pix ,x1,y1,x2,y2, out ik, xr , yr , out iCond );
				if (iCond < 0 ) return;
				if ( ik > 0 )
				{
					for ( k = 1 ; k <= ik ; k ++ )
					{
						// xCell/yCell are filled from index 1, and index 0 is not written here.
						kCell = kCell + 1;
						if ( kCell > iarray )
						{
							System.Windows.Forms.MessageBox.Show("Index array GridArc");
							return;
						}
						xCell[kCell] = xr[k];
						yCell[kCell] = yr[k];
					}
				}
			}
		}
		//=======================================================================
		public static void GridTriangle ( int iParam , int kx , int[] ixPix , int ky , int[] iyPix ,
			int kPxy , Double[] x1Pix , Double[] y1Pix , 
				Double[] x2Pix , Double[] y2Pix , 
			out int kCell , Double[] xCell , Double[] yCell , out int ke , 
			Double[] xe , Double[] ye , Double[] xr , Double[] yr , 
			out int iCond) 
		{
			// Builds one of four isosceles triangles in the grid box and grids its edges. iParam
			// 1/2 put the base on x1 with the apex at (x2, mid y); 3/4 put the base on x2 with the
			// apex on x1. iParam 5/6 put the base on y1 with the apex at (mid x, y2); 7/8 put the
			// base on y2 with the apex on y1. Even values also add grid cells lying wholly inside,
			// and any other value leaves ke at 0 and produces nothing.
			Double x1,y1,x2,y2;
			Double[] xx = new Double [10];
			Double[] yy = new Double [10];
			int i,j,k,inOut;
			iCond = 0;
			ke    = 0;
			kCell = 0;

			int ncel = 999999;
			doubleArray(xCell,ref ncel);
			doubleArray(yCell,ref ncel);
			doubleArray(xe,ref ncel);
			doubleArray(ye,ref ncel);
			int iarray = ncel -10;
//
			x1 = 0.5 * (ixPix[1]+ixPix[2]);
			y1 = 0.5 * (iyPix[1]+iyPix[2]);
			x2 = 0.5 * (ixPix[kx-1]+ixPix[kx]);
			y2 = 0.5 * (iyPix[ky-1]+iyPix[ky]);
			if ( iParam == 1 || iParam == 2 ) 
			{
				// Each case stores four vertices, the last repeating the first, giving ke = 3
				// edges and a closed ring for both GridLine and in_out.
				ke = 3;
				xe[0] = x1; ye[0] = y1;
				xe[1] = x2; ye[1] = 0.5 * (y1 + y2);
				xe[2] = x1; ye[2] = y2;
				xe[3] = x1; ye[3] = y1;
			}
			if ( iParam == 3 || iParam == 4) 
			{
				ke = 3;
				xe[0] = x1; ye[0] = 0.5 * (y1 + y2);
				xe[1] = x2; ye[1] = y1;
				xe[2] = x2; ye[2] = y2;
				xe[3] = x1; ye[3] = 0.5 * (y1 + y2);
			}
			if ( iParam == 5 || iParam == 6) 
			{
				ke = 3;
				xe[0] = x1; ye[0] = y1;
				xe[1] = x2; ye[1] = y1;
				xe[2] = 0.5 * (x1 + x2); ye[2] = y2;
				xe[3] = x1; ye[3] = y1;
			}
			if ( iParam == 7 || iParam == 8) 
			{
				ke = 3;
				xe[0] = x1; ye[0] = y2;
				xe[1] = 0.5 * (x1 + x2); ye[1] = y1;
				xe[2] = x2; ye[2] = y2;
				xe[3] = x1; ye[3] = y2;
			}
//Cell coordinates
			j =0;
			for ( i = 1 ; i <= ke  ; i ++ ) 
			{
				x1 = xe[i-1];
				y1 = ye[i-1];
				x2 = xe[i];
				y2 = ye[i];
				GridLine (kPxy,x1Pix,y1Pix,x2Pix,y2Pix ,x1,y1,x2,y2, out j, xr , yr , out iCond );
				if (iCond < 0 ) return;
				if ( j > 0 )
				{
					for ( k = 1 ; k <= j ; k ++ )
					{
						kCell = kCell + 1;
						if ( kCell > iarray )
						{
							System.Windows.Forms.MessageBox.Show("Index array GridTriangle");
							return;
						}
						xCell[kCell] = xr[k];
						yCell[kCell] = yr[k];
					}
				}
			}
			// For the even modes, each of the kPxy one-based cells becomes a closed five-point
			// ring. The cell is kept only when all four corners get a positive in_out result
			// against the triangle. Each kept cell appends exactly 5 entries to xCell/yCell.
			if ( iParam == 2 || iParam == 4 || iParam == 6  || iParam == 8  )
			{ 
				for ( i = 1 ; i <= kPxy  ; i ++ ) 
				{
					k = 4;
					xx[0] = x1Pix[i]; yy[0] = y1Pix[i];
					xx[1] = x1Pix[i]; yy[1] = y2Pix[i];
					xx[2] = x2Pix[i]; yy[2] = y2Pix[i];
					xx[3] = x2Pix[i]; yy[3] = y1Pix[i];
					xx[4] = xx[0]; yy[4] = yy[0];
					j = 0;
					for ( k = 0 ; k < 4 ; k ++ ) 
					{
						inOut = in_out (ke,ref xe,ref ye,xx[k] ,yy[k] );
						if ( inOut > 0 ) j ++;
					}
					if ( j == 4 )
					{
						for ( k = 0 ; k <= 4 ; k ++ ) 
						{
							kCell = kCell + 1;
							if ( kCell > iarray )
							{
								System.Windows.Forms.MessageBox.Show("Index array GridTriangle");
								return;
							}
							xCell[kCell] = xx[k];
							yCell[kCell] = yy[k];
						}
					}			
				}
			}
			return;
		}//end GridTriangle
		//-----------------------------------------------------------------------------------
		public static void GridHexagon ( int iParam , int kx , int[] ixPix , int ky , int[] iyPix ,
			int kPxy , Double[] x1Pix , Double[] y1Pix , Double[] x2Pix , Double[] y2Pix , 
			out int kCell , Double[] xCell , Double[] yCell , out int ke , Double[] xe , 
			Double[] ye , Double[] xr , Double[] yr , out int iCond ) 
		{	
			// Grids a hexagon fitted to the square part of the grid box, then optionally its
			// interior cells. The longer side is first cut to the shorter one's length before
			// Hexagon builds the outline. iParam 2 adds whole interior cells as in GridTriangle's
			// even modes, and any other value draws the outline only.
			Double x1,x2,y1,y2,dx,dy,shag;
			Double[] xx = new Double [10];
			Double[] yy = new Double [10];
			int i,j,k,jk,jj,ii;
			iCond = 0;
			ke    = 0;
			kCell = 0;

			int ncel = 999999;
			doubleArray(xCell,ref ncel);
			doubleArray(yCell,ref ncel);
			doubleArray(xe,ref ncel);
			doubleArray(ye,ref ncel);
			int iarray = ncel -10;
		//
			x1 = 0.5 * (ixPix[1]+ixPix[2]);
			y1 = 0.5 * (iyPix[1]+iyPix[2]);
			x2 = 0.5 * (ixPix[kx-1]+ixPix[kx]);
			y2 = 0.5 * (iyPix[ky-1]+iyPix[ky]);

			dx = x2 - x1;
			dy = y2 - y1;
			shag = 1.0*(ixPix[2]-ixPix[1])  ;
			// Squaring the box: dx = 40 and dy = 30 move x2 to x1 + 30.
			if ( dx > dy ) x2 = x1 + dy ; 
			if ( dy > dx ) y2 = y1 + dx ; 
			// Hexagon normally returns ke = 6 with seven points, the last equal to the first, so
			// six edges are gridded.
			Hexagon (x1,y1,x2,y2,shag, out ke,xe,ye);
			jk=0;
			for  ( k = 1 ; k <= (ke) ; k ++ ) 
			{
				x1 = xe[k-1];
				y1 = ye[k-1];
				x2 = xe[k];
				y2 = ye[k];
				GridLine (kPxy,x1Pix,y1Pix,x2Pix,y2Pix ,x1,y1,x2,y2, out jk, xr ,yr , out iCond );
				if (iCond < 0 ) return;
				if ( jk > 0 )
				{
					for ( ii = 1 ; ii <= jk ; ii ++ )
					{
						kCell = kCell + 1;
						if ( kCell > iarray )
						{
							System.Windows.Forms.MessageBox.Show("Index array GridHexagon");
							return;
						}
						xCell[kCell] = xr[ii];
						yCell[kCell] = yr[ii];
					}
				}
			}
			if ( iParam == 2 ) 
			{
				for  ( i = 1 ; i <= (kPxy) ; i ++ ) 
				{
					jj = 4;
					xx[0] = x1Pix[i]; yy[0] = y1Pix[i];
					xx[1] = x1Pix[i]; yy[1] = y2Pix[i];
					xx[2] = x2Pix[i]; yy[2] = y2Pix[i];
					xx[3] = x2Pix[i]; yy[3] = y1Pix[i];
					xx[4] = xx[0]; yy[4] = yy[0];

					j = 0;
					for ( k = 0 ; k < jj ; k ++ ) 
					{
						jk = in_out (ke,ref xe,ref ye,xx[k], yy[k]);
						if ( jk > 0 ) j ++ ; 
					}	
					if ( j == 4 )
					{
						for ( k = 0 ; k <= jj ; k ++ ) 
						{
							kCell = kCell + 1;
							if ( kCell > iarray )
							{
								System.Windows.Forms.MessageBox.Show("Index array GridHexagon");
								return;
							}
							xCell[kCell] = xx[k];
							yCell[kCell] = yy[k];
						}
					}			
				}
			}
			return;
		}//end GridHexagon
//		---------------------------------
		
		//============================================================    
		public static void Hexagon ( Double x1 , Double y1 , Double x2 , Double y2 , 
			Double shag , out int ke , Double[] xe , Double[] ye) 
		{
			// Builds a hexagon with edges on y1 and y2 and side vertices at mid height on x1 and
			// x2. With w = x2 - x1, the top and bottom edges are dx = w/2 - shag long and inset dy
			// = w/4 + shag/2 from each side. Example: w = 40 and shag = 4 give dx = 16 and dy =
			// 12, so the top edge spans x1 + 12 to x1 + 28. If shag exceeds w/2, dx is negative
			// and those edges run backwards.
			ke = 0;
			Double a,b,c,d,dx,dy;
			int iarray= 999999;
			doubleArray(xe,ref iarray);
			doubleArray(ye,ref iarray);
			int iarra2 = iarray - 10;
			dx = 0.5*(x2-x1) - shag;
			dy = 0.5*(x2-x1-dx);
			xe[0] = x1 + dy;
			ye[0] = y2;
			ke = ke + 1 ; 
			// The capacity check runs once, and the outline uses indices 0 to 6.
			if ( ke > iarra2 )
			{
				System.Windows.Forms.MessageBox.Show("Index array Hexagon");
				return;
			}
			xe[ke] = xe[0] + dx ;
			ye[ke] = y2;
			ke = ke + 1;
			xe[ke] = x2;
			ye[ke] = 0.5*(y1+y2);
			// a and c are the x ends of the bottom edge on y1, written from the x2 side back
			// toward x1 so the ring keeps one direction of travel.
			a = xe[0];
			b = y1;
			c = a + dx;
			d = y1;
			ke = ke + 1;
			xe[ke] = c;
			ye[ke] = d;
			ke = ke + 1;
			xe[ke] = a;
			ye[ke] = b;
			ke = ke + 1;
			xe[ke] = x1;
			ye[ke] = 0.5*(y1+y2);
			ke = ke + 1;
			xe[ke] = xe[0];
			ye[ke] = ye[0];
		}//end Hexagon    
		//-----------------------------------
		//=================================================================
		public static void ConcentricCircle ( int kx , int[] ixPix , int ky , int[] iyPix ,
			int kPxy , Double[] x1Pix , Double[] y1Pix , Double[] x2Pix , Double[] y2Pix , 
			out int kCell , Double[] xCell , Double[] yCell , out int ke , 
			Double[] xe , Double[] ye , Double[] xr , Double[] yr , 
			Double[] xd , Double[] yd , out int iCond ) 
		{
			// Grids two circles with a shared centre. The outer circle fills the squared grid box.
			// The inner box has its corners halfway between the outermost grid entries and that
			// centre, so its diameter is roughly half the outer one. Outer points fill xCell first
			// and inner points, returned in xd/yd, are appended after them. A failing GridCircle
			// sets iCond to -99 without stopping the second pass, and ke/xe/ye end up holding the
			// inner outline.
			Double x1,y1,x2,y2,b1=0,b2=0,shag;
			Double d1,d2;
			int k,ilr,iud;
			iCond = 0;
			ke    = 0;
			kCell = 0;

			int ilr1 = 0;
			int ncel=999999;
			doubleArray(xCell,ref ncel);
			doubleArray(yCell,ref ncel);
			doubleArray(xe,ref ncel);
			doubleArray(ye,ref ncel);
			int iarray = ncel -10;
		//
			x1 = 0.5 * (ixPix[1]+ixPix[2]);
			y1 = 0.5 * (iyPix[1]+iyPix[2]);
			x2 = 0.5 * (ixPix[kx-1]+ixPix[kx]);
			y2 = 0.5 * (iyPix[ky-1]+iyPix[ky]);
			shag = 1.0 * (ixPix[2] - ixPix[1])  ;
			d1 = x2 - x1;
			d2 = y2 - y1;
			if ( d1 > d2 ) x2 = x1 + d2;
			if ( d2 > d1 ) y2 = y1 + d1;
			// b1, b2 are the centre of the squared box, which differs from the original box's
			// centre when its sides differ.
			b1 = 0.5 * (x1+x2);
			b2 = 0.5 * (y1+y2);
			GridCircle (x1,y1,x2,y2,shag, kPxy,x1Pix,y1Pix,x2Pix,y2Pix, out kCell,xCell,yCell , 
					out ke, xe, ye,xr,yr , out ilr);
			if (ilr < 0 ) iCond = -99;
			// The inner box uses ixPix[1] and ixPix[kx] rather than the step centres used for the
			// outer box.
			x1 = 0.5 * (ixPix[1]+b1);
			y1 = 0.5 * (iyPix[1]+b2);
			x2 = 0.5 * (ixPix[kx]+b1);
			y2 = 0.5 * (iyPix[ky]+b2);
			GridCircle (x1,y1,x2,y2,shag,kPxy,x1Pix,y1Pix,x2Pix,y2Pix,out iud,xd,yd,
					out ke,xe,ye,xr,yr,out  ilr1);
			if (ilr1 < 0 ) iCond = -99;
			if ( iud > 0 )
			{
				for ( k = 1 ; k <= iud ; k ++ ) 
				{
					kCell = kCell + 1;
					if ( kCell > iarray )
					{
						System.Windows.Forms.MessageBox.Show("Index array ConcentricCircle");
						return;
					}
					xCell[kCell] = xd[k];
					yCell[kCell] = yd[k];
				}
			}
			return;
		}//end ConcentricCircle  
		//------------------------------
		public static void TriangleCircle ( int kx , int[] ixPix , int ky , int[] iyPix ,
			int kPxy , Double[] x1Pix , Double[] y1Pix , Double[] x2Pix , Double[] y2Pix , 
			out int kCell , Double[] xCell , Double[] yCell , out int ke , Double[] xe , 
			Double[] ye , Double[] xr , Double[] yr , Double[] xDat , Double[] yDat , 
			out int iCond ) 
		{
			// Grids a triangle with its base on y2 and its apex at (mid x, y1), then a circle
			// inside it. The centre is found by stepping from the base midpoint toward y1, one
			// shag at a time. Stepping stops once the distance travelled exceeds the perpendicular
			// distance to the left side. The resulting centre and radius approximate a circle
			// touching the base and that side.
			Double x1,y1,x2,y2,xc,yc,shag;
			Double x,y,dist,dp,xp,yp;
			Double[] xx = new Double [10];
			Double[] yy = new Double [10];
			int js,ik;
			iCond = 0;
			ke    = 0;
			kCell = 0;

			x1 = 0.5 * (ixPix[1]+ixPix[2]);
			y1 = 0.5 * (iyPix[1]+iyPix[2]);
			x2 = 0.5 * (ixPix[kx-1]+ixPix[kx]);
			y2 = 0.5 * (iyPix[ky-1]+iyPix[ky]);
			shag = 1.0*(ixPix[2] - ixPix[1])  ;
			int ip;
			int ks = 3;
			int iz;
			int k;
		
			xx[0] = x1; yy[0] = y2;
			xx[1] = 0.5 * (x1 + x2); yy[1] = y1;
			xx[2] = x2; yy[2] = y2;
			xx[3] = x1; yy[3] = y2;

			xc = 0.5 * (x1 + x2);
			yc = y2;
		//distance from top apex to center
			dist = 0;
			xp = xc;
			yp = yc;
			// At most ky - 1 steps are taken. If the stop condition never holds, dist ends at (ky
			// - 1)*shag.
			for ( ik = 1 ; ik < ky ; ik++ ) 
			{	
				yp = yp - shag;
				dist = dist + shag;
				DistPnt (xp,yp,xx[0],yy[0],xx[1],yy[1],
					out dp,out ip,out x,out y);
				// DistPnt reports ip > 0 only when its computed point lies inside the ring built
				// around the side, so test points past the side's ends do not stop the search.
				if ( (ip > 0) && (dist > dp) ) break;

			}
			// Backs off one step: the radius becomes the distance before the break, and the centre
			// moves half a step back toward the base. Example: shag 2 with a break at dist 10
			// gives radius 8 and a centre 9 from y2.
			dist = dist - shag ;
			xc = xp;
			yc = yp + 0.5*shag;
//ring`s segment
			iz = 0;
			// Grids the three triangle edges first, then the circle's points are appended to the
			// same xCell arrays.
			for ( js = 1 ; js <= ks ; js ++ )
			{
				x1 = xx[js-1];
				y1 = yy[js-1];
				x2 = xx[js];
				y2 = yy[js];
				GridLine (kPxy,x1Pix,y1Pix,x2Pix,y2Pix, 
					x1,y1,x2,y2, out iz, xr,yr,out iCond);
				if (iCond < 0 ) return;
				if ( iz > 0 )
				{
					for ( k = 1 ; k <= iz ; k ++ )
					{
						kCell = kCell + 1;
						xCell[kCell] = xr[k];
						yCell[kCell] = yr[k];
					}
				}
			}
//form circle
			CircleRad(dist,xc,yc,shag,
				kPxy,x1Pix,y1Pix,x2Pix,y2Pix, 
				out iz, xr,yr, out ke , xe , ye , 
				xDat,yDat, out iCond);
			// iCond here comes from CircleRad alone, which sets -99 when any circle vertex is NaN.
			if (iCond < 0 ) return;
			if ( iz > 0 )
			{
				for ( k = 1 ; k <= iz ; k ++ )
				{
					kCell = kCell + 1;
					xCell[kCell] = xr[k];
					yCell[kCell] = yr[k];
				}
			}

		}//end TriangleCircle   
		//============================================================
		//sign for small well
		//===================
		public static void UpSign (int kRect , Double[] yRect ,
			int pixHei , out int iCond ) 
		{
			// Detects rows in the one-based yRect list and shifts every entry back by one row
			// spacing when the last row comes within that spacing of pixHei. iCond is 99 when the
			// shift is applied and 0 when the values are left alone.
			Double dy;
			int k,ik,jy,jtemp,ii,i;
			int iy,jr,ikr,iyr,jt;
			iCond = 99;
			dy = 0;
			// k counts the leading entries whose rounded y differs from yRect[1] by at most 2, and
			// the scan stops at the first larger jump. Example: y = 10, 10, 11, 20, ... gives k =
			// 3.
			k = 1;
			jy = Convert.ToInt32(yRect[1]);
			for ( ik = 2 ; ik <= kRect ; ik ++ ) 
			{
				jtemp = Convert.ToInt32(yRect[ik]);
				if ( jy == jtemp ) 
				{
					k = k + 1;
				}
				else
				{
					if ( jy > jtemp ) dy = jy - jtemp;
					if ( jtemp > jy ) dy = jtemp - jy;
					if ( dy > 2 ) break ;
					k = k + 1;
				}
			}
		//
			jtemp = Convert.ToInt32(yRect[k+1]);
			dy = jtemp - jy;
			// iy is the row count, rounded up for a short last row: kRect = 10 and k = 4 give iy =
			// 3.
			iy = kRect/k;
			jy = kRect -   iy*k;
			if (jy > 0 )
			{
				iy = iy+ 1;
			}
			// After this loop ii = 1 + (iy - 1)*k, the first index of the last row, which is 9 for
			// kRect = 10 and k = 4.
			ii = -k+1;
			for ( jy = 1 ; jy <= iy ; jy ++ ) 
			{
				ii = ii + k;
			}
			jtemp = Convert.ToInt32(yRect[ii]);
			if ( jtemp < pixHei-dy ) 
			{
				iCond = 0;
				return;
			}
			ii = -k+1;
		//Creating Sign
			jr  = k;
			// Shifts each row starting at ii, continuing until the index is a multiple of k (the
			// row end) or reaches kRect. This covers a short last row too.
			for ( iyr = 1 ; iyr <= iy ; iyr ++ ) 
			{
				ii = ii + k;
				ikr = ii;
				yRect[ii] = yRect[ii] - 1.0*dy;
				if ( ii == kRect ) break ;
				for ( jt = 1 ; jt < jr ; jt ++ ) 
				{
					ikr = ikr + 1;
					yRect[ikr] = yRect[ikr] - 1.0*dy;
					if ( ikr == kRect ) break ;
					jtemp = ikr / k;
					i = ikr - jtemp*k  ;
					if ( i == 0 ) break ;
				}
			}
			return;
		}//end UpSign
		//=======================================================
		public static void DownSign (int kRect , Double[] yRect , out int iCond ) 
		{
			// Uses the same row detection as UpSign, but shifts by +dy and only when the first
			// entry's rounded y is below 5. iCond 99 means shifted and 0 means unchanged.
			Double dy;
			int k,ik,jy,jtemp,ii,i;
			int iy,ikr,iyr,jr,jt;
			iCond = 99;
			dy = 0;
			k = 1;
			jy = Convert.ToInt32(yRect[1]);
			for ( ik = 2 ; ik <= kRect ; ik ++ ) 
			{
				jtemp = Convert.ToInt32(yRect[ik]);
				if ( jy == jtemp ) 
				{
					k = k + 1;
				}
				else
				{
					if ( jy > jtemp ) dy = jy - jtemp;
					if ( jtemp > jy ) dy = jtemp - jy;
					if ( dy > 2 ) break ;
					k = k + 1;
				}
			}
		//
			jtemp = Convert.ToInt32(yRect[k+1]);
			dy = jtemp - jy;
			iy = kRect/k;
			jy = kRect -   iy*k;
			if (jy > 0 )
			{
				iy = iy+ 1;
			}
			jtemp = Convert.ToInt32(yRect[1]);
			if (jtemp >= 5 )
			{
				iCond = 0;
				return;
			}
		//Creating Sign
			jr  = k;
			// Walks rows as UpSign does, returning as soon as a row starts at kRect.
			ii = -k+1;
			for ( iyr = 1 ; iyr <= iy ; iyr ++ ) 
			{
				ii = ii + k;
				ikr = ii;
				yRect[ii] = yRect[ii] + 1.0*dy;
				if ( ii == kRect ) return ;
				for ( jt = 1 ; jt < jr ; jt ++ ) 
				{
					ikr = ikr + 1;
					yRect[ikr] = yRect[ikr] + 1.0*dy;
					if ( ikr == kRect ) break ;
					jtemp = ikr / k;
					i = ikr - jtemp*k  ;
					if ( i == 0 ) break ;
				}
			}	
		}//end DownSign
		//============================================================
		public static void GridCircle ( Double x1 , Double y1 , Double x2 , Double y2 , 
			Double shag , int kPxy , Double[] x1Pix , Double[] y1Pix , Double[] x2Pix ,
			Double[] y2Pix , out int kCell , Double[] xCell , Double[] yCell , out int ke , 
			Double[] xe , Double[] ye , Double[] xr , 
			Double[] yr,out int iCond ) 
		{
			// Grids a polygon approximating the circle inscribed in the squared box. The ring
			// starts near the point of largest y and passes the x1 point, the side of smaller y
			// and the x2 point, then ends near where it began. NaN edges and negative GridLine
			// results set iCond, but unlike GridArc the loop goes on.
			iCond = 0;
			ke    = 0;
			kCell = 0;	
			Double a,b,c,d,x,dx,dy;
			int i,k,ik,js,ic,ju;

			int ncel=999999;
			doubleArray(xCell,ref ncel);
			doubleArray(yCell,ref ncel);
			doubleArray(xe,ref ncel);
			doubleArray(ye,ref ncel);
			int iarray=ncel-10;
		
			dx = x2 - x1;
			dy = y2 - y1;
			if ( dx > dy ) x2 = x1 + dy ;
			if ( dy > dx ) y2 = y1 + dx ;
			x = 0.5*(x2-x1);
			a = 0.5*(x1+x2);
			b = 0.5*(y1+y2);
			// Vertices sit one shag apart in x from x1. With radius 10 and shag 4, i = round(2.5)
			// = 2, giving offsets -6 and -2, so each quarter stops short of the centre line.
			i =Convert.ToInt32(x/shag);
			xr[0] = x1; yr[0] = b;
			ik = 0;
			for ( js = 1 ; js <= i ; js ++ )
			{
				d = js*shag-x;
				c  = Math.Sqrt(x*x-d*d);
				ik ++;
				xr[ik] = a + d;
				yr[ik] = b + c;
			}
			ju = ik + 1;
			for ( ic = 0 ; ic <= ik ; ic ++ ) 
			{
				ju --;
				xe[ic] = xr[ju];
				ye[ic] = yr[ju];
			}
			ke = ik;
			for ( js = 1 ; js <= i ; js ++ ) 
			{
				d = js*shag-x;
				c = Math.Sqrt(x*x-d*d);
				ke ++;
				if ( ke > iarray )
				{
					System.Windows.Forms.MessageBox.Show("Index array GridCircle");
					return;
				}
				xe[ke] = a + d;
				ye[ke] = b - c;
			}
			// Keeps only vertices whose x does not pass the centre a, in order, so samples pushed
			// past it by rounding up are dropped.
			ju = -1;
			for ( js = 0 ; js <= ke ; js ++ ) 
			{
				if ( !(xe[js] > a) ) 
				{
					ju ++;
					xe[ju] = xe[js];
					ye[ju] = ye[js];
				}
			}
			ke = ju;
			// dx holds the x of the last left-side vertex. Right-side vertices, built from the x2
			// point toward the centre, are appended only beyond it, which avoids a duplicate at
			// the centre line.
			dx = xe[ke];
			xr[0] = x2; yr[0] = b;
			ik = 0;
			for ( js = 1 ; js <= i ; js ++ ) 
			{
				d = x - js*shag;
				c  = Math.Sqrt(x*x-d*d);
				ik ++;
				xr[ik] = a + d;
				yr[ik] = b - c;
			}
			ju = ik + 1;
			for ( ic = 0 ; ic <= ik ; ic ++ ) 
			{
				ju --;
				if ( xr[ju] > dx ) 
				{
					ke ++;
					if ( ke > iarray )
					{
						System.Windows.Forms.MessageBox.Show("Index array GridCircle");
						return;
					}
					xe[ke] = xr[ju];
					ye[ke] = yr[ju];
				}
			}
			// The last quarter runs from near x2 toward the centre line, so the ring ends at the
			// mirror image of its first vertex, at a + 2 against a - 2 in the example above.
			for ( js = 1 ; js <= i ; js ++ ) 
			{
				d = x - js*shag;
				c = Math.Sqrt(x*x-d*d);
				ke ++;
				if ( ke > iarray )
				{
					System.Windows.Forms.MessageBox.Show("Index array GridCircle");
					return;
				}
				xe[ke] = a + d;
				ye[ke] = b + c;
			}
			ik =0;
			for ( js = 1 ; js <= ke  ; js ++ ) 
			{
				x1 = xe[js-1];
				y1 = ye[js-1];
				x2 = xe[js];
				y2 = ye[js];
				if ( Double.IsNaN(x1) || Double.IsNaN(y1) ||
					Double.IsNaN(x2) || Double.IsNaN(y2) ) 
				{
					iCond = -99;
					continue;
				}
				int lc;
				GridLine (kPxy,x1Pix,y1Pix,x2Pix,y2Pix ,x1,y1,x2,y2, out ik, xr , yr , out lc );
				if ( lc < 0 ) iCond = lc;
				if ( ik > 0 )
				{
					for ( k = 1 ; k <= ik ; k ++ )
					{
						kCell = kCell + 1;
						if ( kCell > iarray )
						{
							System.Windows.Forms.MessageBox.Show("Index array GridArc");
							return;
						}
						xCell[kCell] = xr[k];
						yCell[kCell] = yr[k];
					}
				}
			}
			return;
		}//end GridCircle
		//-----------------------------------
		public static void DistPnt (Double xx ,Double yy , Double x1 , Double y1 , 
			Double x2 , Double y2 , out Double dist , out int ip , out Double xp , 
			out Double  yp ) 
		{
	
			// Measures the distance from (xx, yy) to the point TwoLine returns for the segment and
			// a perpendicular line through (xx, yy). ip = 1 and dist are set only when that point
			// lies inside the ring formed by the segment ends and the perpendicular's ends.
			// Otherwise both stay 0, while xp, yp still hold TwoLine's point.
			Double a,b,c,d,e,h,i,j,k,l,m,n,p,q,r;
			int t;
			Double[] x = new Double[6];
			Double[] y = new Double[6];
			xp = 0;
			yp = 0;
			int np = 4;
			e = 0;
			dist = e;
			ip = 0;
			j = e;
			i = e;
			h = e;
			d = e;
			c = e;
			b = e;
			a = e;
			k = e;
			l = e;
			m = e;
			n = e;
			p = e;
			// q and r approximate π and 2π. The perpendicular angle j is the segment's direction
			// plus a quarter turn, wrapped into [0, r).
			q=3.1415926;
			r=6.2831852;
			k = x1-xx;
			l = y1-yy;
			m = Math.Sqrt(k*k+l*l);
			k = x2-xx;
			l = y2-yy;
			n = Math.Sqrt(k*k+l*l);
			if ( m >= n ) p = m;
			if ( n > m ) p =n;
			k = x2-x1;
			l = y2-y1;
			// A segment shorter than 0.001 in both x and y returns dist 0 and ip 0, with xp, yp at
			// 0.
			if ( Math.Abs(k) < 0.001 && Math.Abs(l) < 0.001) return;
			i = Math.Atan2(l,k);
			if ( i < 0 ) i= i+ r;
			j = i + 0.5*q ;
			if (j >= r ) j = j - r ;
			// (a, b) and (c, d) lie p from the point on either side. Since p is at least the
			// distance to either end, it is at least the distance to the segment's line, so the
			// perpendicular reaches it.
			a = xx - p*Math.Cos(j) ;
			b = yy - p*Math.Sin(j);
			c = xx + p*Math.Cos(j) ;
			d = yy + p*Math.Sin(j);
			t=1;
			TwoLine (x1,y1,a,b,x2,y2,c,d, out e,out h,ref t);
			xp = e;
			yp = h;
			x[0] = x1; y[0] = y1;
			x[1] = a; y[1] = b;
			x[2] = x2; y[2] = y2;
			x[3] = c; y[3] = d;
			x[4] = x1; y[4] = y1;
			t=in_out (np,ref x,ref y , e , h);
			if (t==0)
			{
				return;	 
			}
			k = e - xx;
			l = h - yy;
			dist = Math.Sqrt(k*k+l*l);
			ip = 1;
			return;
		}//end DistPnt    
		//========================================================
		public static void CircleRad(Double rad ,Double xo ,Double yo ,Double shag ,
			int kPxy , Double[] x1Pix , Double[] y1Pix , Double[] x2Pix , 
			Double[] y2Pix , out int kCell , Double[] xCell , Double[] yCell , out int ke , 
			Double[] xe , Double[] ye ,Double[] xr , Double[] yr,out int iCond ) 
		{

			// Samples a circle of radius rad about (xo, yo) starting at angle 0 and stepping by
			// rs, then grids each edge. i is the edge count, about the circumference over shag:
			// rad 8 and shag 2 give round(25.13) = 25 edges, with the last vertex back near the
			// start. If i rounds to 0, rs is infinite and nothing is added.
			Double a,b,c,d,z,rs;
			Double r = 3.1415926;
			iCond = 0;
			kCell = 0;
			int i,k,p;

			int nse =999999;
			doubleArray(xe,ref nse);
			doubleArray(ye,ref nse);
			// nse less 2 bounds ke. The check comes before the increment, so ke can reach nse + 1.
			nse = nse - 2;
			i =Convert.ToInt32(2.0*r*rad/shag);
			rs = 2.0*r/i;
			z = 0;
			ke = 0;
			xe[0] = xo + rad;
			ye[0] = yo;
			for ( k = 1 ; k <= i ; k ++ ) 
			{
				if ( ke > nse )
				{
					System.Windows.Forms.MessageBox.Show("Index array CircleRad");
					return;
				}
				z = z + rs;
				ke ++;
				xe[ke] = xo + rad*Math.Cos(z);
				ye[ke] = yo + rad*Math.Sin(z);
			}
			// i is reused as the edge index. A NaN vertex sets iCond to -99 and skips its edge,
			// and a negative GridLine result is kept in iCond while later edges are still gridded.
			for  ( i = 1 ; i <= ke  ; i ++ ) 
			{
				a = xe[i-1];
				b = ye[i-1];
				c = xe[i];
				d = ye[i];
				if ( Double.IsNaN(a) || Double.IsNaN(b) ||
					Double.IsNaN(c) || Double.IsNaN(d) ) 
				{
					iCond = -99;
					continue;
				}
				int lc;
				GridLine (kPxy,x1Pix,y1Pix,x2Pix,y2Pix ,a,b,c,d, out k, xr , yr , out lc );
				if ( lc < 0 ) iCond = lc;
				if ( k > 0 )
				{
					for ( p = 1 ; p <= k ; p ++ )
					{
						kCell = kCell + 1;
						xCell[kCell] = xr[p];
						yCell[kCell] = yr[p];
					}
				}
			}
			return;
		}//end CircleRad
	}//end MiningGeometry
}//end Name Space
