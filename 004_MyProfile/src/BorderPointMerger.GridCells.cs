/*
 * Geometry for grid cells on a drawing surface. in_out decides whether a point is inside a closed
 * polygon by summing winding angles, and TwoLine intersects two segments. GridLine uses TwoLine to
 * collect every grid cell whose four edges a segment crosses. GridEllipse and GridArc sample a
 * curve into short segments, feed each one to GridLine, and gather the returned cells.
 * GridRectangle lists border or interior cells directly, and GridPixel, RectSelect and
 * SymbolSelect map squares to column/row indices, hit-test clicks and read one symbol record. Cell
 * outputs are stored as five points per cell, corners in the order (x1,y1),(x1,y2),(x2,y2),(x2,y1)
 * and back to the start, with indices starting at 1.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
	partial class BorderPointMerger
	{
		/// <summary>
		/// Returns 1 when (xt,yt) is inside polygon x[0..k], and 0 when it is outside or within
		/// 0.001 of a vertex. It adds up the signed angle each edge sweeps as seen from the point.
		/// Example: for the square (0,0),(1,0),(1,1),(0,1),(0,0) and the point (0.5,0.5), the
		/// angles are 225°, 315°, 45°, 135° and 225°. Each edge adds +90° after wrapping, so the
		/// total is 2π and the result is 1. For the point (2,0.5) the total is 0.
		/// </summary>
		public static int in_out(int k,ref double[] x,ref double[] y,double xt,double yt)
		{
			double x1,y1,a,b,c,d,e,sp,pi;
			int i,j,ip=0;
			double[] w1=new double[1]; double[] w2=new double[1];

			pi=3.1415926;
			sp=2*pi;

			// num_max is passed by reference to doubleArray, and whatever value comes back is the
			// bound that k is checked against.
			int num_max=999999;
			doubleArray(x,ref(num_max));
			doubleArray(y,ref(num_max));
			if (k > num_max)
			{
				MessageBox.Show("Index array in_out") ;return ip;
			}

			// If the last vertex is more than 0.01 from the first, the first vertex is copied to
			// x[k+1]. This closes the ring, so the arrays need one spare slot past k.
			x1=x[0]-x[k];
			y1=y[0]-y[k];
			a=Math.Sqrt(x1*x1+y1*y1);
			if (a > 0.01) 
			{
				k++;
				x[k]=x[0];
				y[k]=y[0];
			}

			j=k-1;
			x1=y[0]-yt;
			y1=x[0]-xt;

			// A point lying on the first or last vertex returns 0 at once. The angle to that
			// vertex would be undefined.
			if(Math.Abs(x1) < 0.001 && Math.Abs(y1) < 0.001)
			{
				ip=0;
				return ip;
			}

			c=(y[k]-yt);
			d=(x[k]-xt);
			if(Math.Abs(c) < 0.001 && Math.Abs(d) < 0.001)
			{
				ip=0;
				return ip;
			}

			// Atan2 is given (dy,dx), and results are shifted into [0,2π). e starts with the
			// closing edge, which is 0 when the ring is exactly closed.
			w1[0]=Math.Atan2(x1,y1);
			if (w1[0] < 0) w1[0]=w1[0]+sp;
			w2[0]=Math.Atan2(c,d);
			if (w2[0] < 0) w2[0]=w2[0]+sp;

			e=w1[0]-w2[0];
			// Loops over edges i→i+1 for i=0..k-1 and again returns 0 when the point touches any
			// vertex.
			for(i=0;i<=j;i++) 
			{
				x1=y[i+1]-yt;
				y1=x[i+1]-xt;
				if(Math.Abs(x1) < 0.001 && Math.Abs(y1) < 0.001)
				{
					ip=0;
					return ip;
				}

				c=(y[i]-yt);
				d=(x[i]-xt);
				if(Math.Abs(c) < 0.001 && Math.Abs(d) < 0.001)
				{
					ip=0;
					return ip;
				}

				w1[0]=Math.Atan2(x1,y1);
				if (w1[0] < 0) w1[0]=w1[0]+sp;
				
				w2[0]=Math.Atan2(c,d);
				if (w2[0] < 0) w2[0]=w2[0]+sp;
				
				b=w1[0]-w2[0];

				// Wraps each edge's turn into (-π,π] so that crossing the 0/2π seam does not add a
				// spurious full turn.
				if (Math.Abs(b) > pi) {
					b=b-sp*Math.Abs(b)/b;
				} 

				e=e+b;
			}

			// A full winding sums to about ±2π in either orientation. The threshold sits just
			// below 2π to absorb rounding and the truncated pi.
			if (Math.Abs(e) > 6.2831) 
				ip=1;

			return ip;

		}

		/// <summary>
		/// For each cell ii=1..kPxy, spanning (x1Pix,y1Pix)-(x2Pix,y2Pix), the segment is tested
		/// against the cell's four edges. Any cell with a crossing is appended to xCell/yCell as
		/// five corner points, so kCell counts points, not cells. iCondish becomes -99 if TwoLine
		/// flags NaN input.
		/// </summary>
		public static void GridLine(int kPxy,double[] x1Pix,double[] y1Pix,double[] x2Pix,double[] y2Pix,double x1Line,double y1Line,double x2Line,double y2Line,out int kCell,double[] xCell,double[] yCell,out int iCondish)
		{
			int i,j,k;
			double xm,ym,leng,x1v,y1v,x2v,y2v,v1,v2;
			iCondish=0;
			kCell=0;
			double[] xcel=new double[10]; double[] ycel=new double[10];

			int num_max=999999;
			doubleArray(xCell,ref(num_max));
			doubleArray(yCell,ref(num_max));
			int num_max2=num_max-10;

			xm=ym=0;
			j=0;
			x1v=x1Line;
			y1v=y1Line;
			x2v=x2Line;
			y2v=y2Line;
			v1=x2v-x1v;
			v2=y2v-y1v;
			leng=Math.Sqrt(v1*v1+v2*v2);
			// Segments shorter than 0.1 return with kCell 0 and no cells.
			if (leng < 0.1) return;
			for(int ii=1;ii<=kPxy;ii++) 
			{
				j=0;k=4;
				xcel[0]=x1Pix[ii];
				ycel[0]=y1Pix[ii];
				xcel[1]=x1Pix[ii];
				ycel[1]=y2Pix[ii];
				xcel[2]=x2Pix[ii];
				ycel[2]=y2Pix[ii];
				xcel[3]=x2Pix[ii];
				ycel[3]=y1Pix[ii];
				xcel[4]=x1Pix[ii];
				ycel[4]=y1Pix[ii];
				for(int jj=1;jj<=k;jj++) 
				{
					x1v=xcel[jj-1];
					y1v=ycel[jj-1];
					x2v=xcel[jj];
					y2v=ycel[jj];
					i=1;
					// The segment is passed as TwoLine's first pair and the cell edge as its
					// second. i=1 selects TwoLine's range-checked mode.
					TwoLine(x1Line,y1Line,x1v,y1v,x2Line,y2Line,x2v,y2v,out(xm),out(ym),ref(i));
					if (i < 0) 
					{
						iCondish=-99;
					}
					else 
					{
						// TwoLine reports "no crossing" as (0,0), so a hit is counted unless
						// both coordinates are zero.
						if(xm != 0 || ym != 0) 
						{
							j++;
						}
					}
				}

				if (j > 0) 
				{
					for(int jj=0;jj<=k;jj++) 
					{
						// num_max2 keeps a margin of 10 slots below the bound returned by
						// doubleArray.
						kCell=kCell+1;
						if(kCell > num_max2)
						{
							MessageBox.Show("Index array GridLine") ;return;
						}
					
						xCell[kCell]=xcel[jj];
						yCell[kCell]=ycel[jj];
					}
				}



			}

		}



		/// <summary>
		/// Converts squares, stored five points each from index 1, into grid column/row indices
		/// relative to (ix1Grid,iy1Grid). Each square also takes its colour from numCol at its
		/// first point. Only kSqu/5 whole groups are read, and results are written from index 1.
		/// </summary>
		public static void  GridPixel(int kSqu,double[] xSqu,double[] ySqu,int[] numCol,out int kPixel,int[] ixSqu,int[] iySqu,int[] nColor,int ix1Grid,int iy1Grid)
		{
			kPixel=0;
			int ib,i,ic,jc,j,k,jx,jy,num_max,num_max2;
			num_max=999999;
			intArray(ixSqu,ref(num_max));
			intArray(iySqu,ref(num_max));
			num_max2=num_max-10;


			// Cell width and height are taken from the first square's corners 1→4 and 1→2. If
			// either is zero, the integer divisions below throw.
			ib=Convert.ToInt32(xSqu[4]-xSqu[1]);
			jc=Convert.ToInt32(ySqu[2]-ySqu[1]);

			// Moves the origin to the centre of the first cell, so a square's centre measures
			// whole cell steps from it.
			ix1Grid=ix1Grid+ib/2;
			iy1Grid=iy1Grid+jc/2;

			k=kSqu/5;
			ic=-4;
			for(int ii=1;ii<=k;ii++) 
			{
				ic=ic+5;
				// Convert.ToInt32 rounds to the nearest integer, with halves going to the even
				// neighbour. Example: ib=10 and the shifted origin is 105. A square whose centre
				// is at 132 gives j=27 and jx=2 with remainder 7. The remainder is greater than 5,
				// so the column becomes 3.
				j=Convert.ToInt32(0.5*(xSqu[ic]+xSqu[ic+2]))-ix1Grid;
				jx=j/ib;
				i=j-ib*jx;
				if(i > ib/2) jx++;

				j=Convert.ToInt32(0.5*(ySqu[ic]+ySqu[ic+2]))-iy1Grid;
				jy=j/jc;
				i=j-jc*jy;
				if(i > jc/2) jy++;

				kPixel=kPixel+1;
				if (kPixel > num_max2) 
				{
					MessageBox.Show("Index array GridPixel") ;return;
				}
				ixSqu[kPixel]=jx;
				iySqu[kPixel]=jy;
				nColor[kPixel]=numCol[ic];
			}
			return;
		}




		/// <summary>
		/// Returns nRect[ii] for the first rectangle ii (from 1) whose outline, of size idx by idy
		/// from corner (xRect,yRect), contains the click. Returns 0 when none does or when the
		/// click is on a corner.
		/// </summary>
		public static void RectSelect(double xSel,double ySel,int kRect,int[] nRect,double[] xRect,double[] yRect,int idx,int idy,out int numRect)
		{
			int k,ip;
			double[] xi=new double[6];
			double[] yi=new double[6];

			numRect=0;

			for(int ii=1;ii<=kRect;ii++) 
			{
				xi[0]=xRect[ii];
				yi[0]=yRect[ii];
				xi[1]=xRect[ii]+1*idx;
				yi[1]=yRect[ii];
				xi[2]=xi[1];
				yi[2]=yi[1]+1*idy;
				xi[3]=xRect[ii];
				yi[3]=yi[2];
				xi[4]=xRect[ii];
				yi[4]=yRect[ii];
				k=4;
				// The outline is already closed (point 4 equals point 0), so in_out does not write
				// past index 4.
				ip=in_out(k,ref(xi),ref(yi),xSel,ySel);
				if(ip != 0) 
				{
					numRect=nRect[ii];
					return;
				}
			}
		}

		/// <summary>
		/// Reads nSelect records in sequence and returns the fields of the last one read. If the
		/// file is missing or nSelect is below 1, the results are empty strings, user "0" and iLong
		/// 0.
		/// </summary>
		public static void SymbolSelect(string fsymbPnt,int  nSelect,out string sOrder,out string sUser,out string sDescript,out int iLong)
		{
			string description="";
			string order="";
			int user=0;
			sOrder="";sUser="";sDescript="";
			int ip=0;
			iLong=0;
			int kGet=0;
			int ix1,iy1,kLine,kPoly;
			double x1,y1;

			if(File.Exists(fsymbPnt))
			{
				FileStream fs = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read); 
				BinaryReader r = new BinaryReader(fs); 
				try
				{
					for(int ii=1;ii<=nSelect;ii++) 
					{
						// Each record starts with a length-prefixed string and an Int32 kGet. kGet
						// selects the record layout, and a negative kGet reads nothing further.
						order=r.ReadString();kGet=r.ReadInt32();
						// kGet 0 reads user, description, two doubles and two ints. It then reads
						// kLine triples of (double,double,int) and kPoly triples of (int,int,int),
						// and those values are discarded.
						if (kGet == 0) 
						{
							user=r.ReadInt32();description=r.ReadString();x1=r.ReadDouble();y1=r.ReadDouble();
							ix1=r.ReadInt32();iy1=r.ReadInt32();
							kLine=r.ReadInt32();
							if(kLine > 0) 
							{
								for(int jj=1;jj<=kLine;jj++) 
								{
									x1=r.ReadDouble();y1=r.ReadDouble();ip=r.ReadInt32();
								}
							}

							kPoly=r.ReadInt32();
							if(kPoly > 0) 
							{
								for(int jj=1;jj<=kPoly;jj++) 
								{
									ix1=r.ReadInt32();iy1=r.ReadInt32();ip=r.ReadInt32();
								}
							}
						}

						// kGet>0 reads two ints, a string, then user, description, two doubles and
						// two ints. The first string is overwritten by the second.
						if(kGet > 0)
						{
							ip=r.ReadInt32();
							ip=r.ReadInt32();
							description=r.ReadString();
							user=r.ReadInt32();description=r.ReadString();x1=r.ReadDouble();y1=r.ReadDouble();
							ix1=r.ReadInt32();iy1=r.ReadInt32();
						}
					}
				}
				catch  (Exception) 
				{
					// Any read failure, such as reaching the end of the file, stops the loop. The
					// values read so far are still returned.
					Console.WriteLine("The Read operation failed as expected.");
				}

				r.Close(); 
				fs.Close(); 

				sOrder=order;
				sUser=String.Format("{0}",user);
				sDescript=description;
				iLong=kGet;

			}
		}

		/// <summary>
		/// Emits cells of the grid bounded by lines ixPix[1..kx] and iyPix[1..ky] as five points
		/// each. Example: kx=ky=3 is a 2×2 grid. iParam 1 emits 8 cells (40 points), with each cell
		/// appearing twice. iParam 2 emits 4 cells. Any other iParam emits nothing.
		/// </summary>
		public static void GridRectangle(int iParam,int kx,int[] ixPix,int ky,int[] iyPix,out int kCell,double[] xCell,double[] yCell)
		{
			kCell=0;
			int ii,i,j,jj,ia,ib,ic,jc;
			int num_max=999999;
			doubleArray(xCell,ref(num_max));
			doubleArray(yCell,ref(num_max));
			int num_max2=num_max-10;

			ia=ib=ic=jc=0;
			// iParam 1 covers the border only: the first and last rows across every column, then
			// the first and last columns down every row. Corner cells repeat.
			if (iParam == 1) 
			{
				for(ii=1;ii<=2;ii++) 
				{
					if (ii == 1) 
					{
						ib=iyPix[1];
						jc=iyPix[2];
					}

					if (ii == 2) 
					{
						ib=iyPix[ky-1];
						jc=iyPix[ky];
					}
					for(i=2;i<=kx;i++) 
					{
						ia=ixPix[i-1];
						ic=ixPix[i];
						kCell=kCell+1;
						if(kCell > num_max2)
						{
							MessageBox.Show("Index array GridRectangle") ;return;
						}
					
						xCell[kCell]=1*ia;
						yCell[kCell]=1*ib;
						kCell=kCell+1;
						xCell[kCell]=1*ia;
						yCell[kCell]=1*jc;
						kCell=kCell+1;
						xCell[kCell]=1*ic;
						yCell[kCell]=1*jc;
						kCell=kCell+1;
						xCell[kCell]=1*ic;
						yCell[kCell]=1*ib;
						kCell=kCell+1;
						xCell[kCell]=1*ia;
						yCell[kCell]=1*ib;
					}
				}

				for(ii=1;ii<=2;ii++) 
				{

					if (ii == 1) 
					{
						ia=ixPix[1];
						ic=ixPix[2];
					}

					if (ii == 2) 
					{
						ia=ixPix[kx-1];
						ic=ixPix[kx];
					}

					for(j=2;j<=ky;j++) 
					{
						ib=iyPix[j-1];
						jc=iyPix[j];
						kCell=kCell+1;
						if(kCell > num_max2)
						{
							MessageBox.Show("Index array GridRectangle") ;return;
						}
						xCell[kCell]=1*ia;
						yCell[kCell]=1*ib;
						kCell=kCell+1;
						xCell[kCell]=1*ia;
						yCell[kCell]=1*jc;
						kCell=kCell+1;
						xCell[kCell]=1*ic;
						yCell[kCell]=1*jc;
						kCell=kCell+1;
						xCell[kCell]=1*ic;
						yCell[kCell]=1*ib;
						kCell=kCell+1;
						xCell[kCell]=1*ia;
						yCell[kCell]=1*ib;
					}
				}

			}



			// iParam 2 covers every cell, row by row.
			if (iParam == 2)
			{
				for(jj=2;jj<=ky;jj++) 
				{
					ib=iyPix[jj-1];
					jc=iyPix[jj];
					for(ii=2;ii<=kx;ii++) 
					{
						ia=ixPix[ii-1];
						ic=ixPix[ii];
						kCell=kCell+1;
						if(kCell > num_max2)
						{
							MessageBox.Show("Index array GridRectangle") ;return;
						}
						xCell[kCell]=1*ia;
						yCell[kCell]=1*ib;
						kCell=kCell+1;
						xCell[kCell]=1*ia;
						yCell[kCell]=1*jc;
						kCell=kCell+1;
						xCell[kCell]=1*ic;
						yCell[kCell]=1*jc;
						kCell=kCell+1;
						xCell[kCell]=1*ic;
						yCell[kCell]=1*ib;
						kCell=kCell+1;
						xCell[kCell]=1*ia;
						yCell[kCell]=1*ib;
					}
				}
			}
		}

		/// <summary>
		/// Traces the ellipse through the centres of the first and last cells and collects the
		/// cells its outline crosses. With iParam 2 it also collects cells whose four corners are
		/// all inside the ellipse. ke receives the number of outline segments, and xr/yr are
		/// scratch space for GridLine.
		/// </summary>
		public static void GridEllipse(int iParam,int kx,int[] ixPix,int ky,int[] iyPix,int  kPxy,double[] x1Pix,double[] y1Pix,double[] x2Pix,double[] y2Pix,out  int kCell,double[] xCell,double[] yCell,out int ke,double[] xe,double[] ye,double[] xr,double[] yr,out  int iCond)
		{
			double x1,y1,x2,y2,xc1,yc1,xc2,yc2,a,b,c,x,y;

			double[] xcel=new double[10];double[] ycel=new double[10];

			iCond=0;
			ke=0;
			kCell=0;
			int k,j,ii;
			int num_max=999999;
			doubleArray(xCell,ref(num_max));
			doubleArray(yCell,ref(num_max));
			doubleArray(xe,ref(num_max));
			doubleArray(ye,ref(num_max));
			int num_max2=num_max-10;

			// The ellipse's bounding box runs from the centre of the first column and row to the
			// centre of the last ones.
			x1=0.5*(ixPix[1]+ixPix[2]);
			y1=0.5*(iyPix[1]+iyPix[2]);
			x2=0.5*(ixPix[kx-1]+ixPix[kx]);
			y2=0.5*(iyPix[ky-1]+iyPix[ky]);

  			x=ixPix[2]-ixPix[1];
			y=iyPix[2]-iyPix[1];
			xe[0]=x1;
			// The starting point is at the first column centre, half a row step below the midpoint
			// of the outer row lines.
			ye[0]=0.5*(iyPix[1]+iyPix[ky])-y/2;

			ke=0;
			// xc1/yc1 are the semi-axes and xc2/yc2 the centre. Samples are spaced one cell width
			// apart in x.
			xc1=0.5*(x2-x1);
			yc1=0.5*(y2-y1);
			xc2=0.5*(x1+x2);
			yc2=0.5*(y1+y2);

			x=1*(ixPix[2]-ixPix[1]);
			// Example: ixPix 0,10,…,50 gives x1=5, x2=45, xc1=20 and k=4. The first loop visits
			// a=-10,0,10,20 on the yc2-b side. The second loop returns through a=10,0,-10,-20 on
			// the yc2+b side, so ke=8.
			k=Convert.ToInt32(2*xc1/x);
			for(ii=1;ii<=k;ii++) 
			{
				a=ii*x-xc1;
				// b equals yc1·√(1−a²/xc1²). If rounding k makes |a| exceed xc1, the result is
				// NaN. TwoLine then flags it, and the method returns with iCond below zero.
				b=Math.Sqrt((xc1*xc1*yc1*yc1-yc1*yc1*a*a)/(xc1*xc1)      );
				ke=ke+1;
				if(ke > num_max2)
				{
					MessageBox.Show("Index array GridEllipse") ;return;
				}
				xe[ke]=xc2+a;
				ye[ke]=yc2-b;
			}


			for(ii=1;ii<=k;ii++) 
			{
				a=xc1-ii*x;
				b=Math.Sqrt((xc1*xc1*yc1*yc1-yc1*yc1*a*a)/(xc1*xc1)      );
				ke=ke+1;
				if(ke > num_max2)
				{
					MessageBox.Show("Index array GridEllipse") ;return;
				}
				xe[ke]=xc2+a;
				ye[ke]=yc2+b;
			}

			j=0;
			// Each consecutive pair of samples goes to GridLine, and its cells are appended. A
			// cell crossed by several pieces appears several times.
			for(ii=1;ii<=ke;ii++) 
			{
				xc1=xe[ii-1];
				yc1=ye[ii-1];
				xc2=xe[ii];
				yc2=ye[ii];
				GridLine(kPxy,x1Pix,y1Pix,x2Pix,y2Pix,xc1,yc1,xc2,yc2,out(j),xr,yr,out(iCond));
				if(iCond < 0) return;
				if (j > 0) 
				{
					for(int jj=1;jj<=j;jj++) 
					{
						kCell=kCell+1;
						if(kCell > num_max2)
						{
							MessageBox.Show("Index array GridEllipse") ;return;
						}
					
						xCell[kCell]=xr[jj];
						yCell[kCell]=yr[jj];
					}
				}
			}

			if (iParam == 2) 
			{
				for(ii=1;ii<=kPxy;ii++) 
				{
					k=4;
					xcel[0]=x1Pix[ii];
					ycel[0]=y1Pix[ii];
					xcel[1]=x1Pix[ii];
					ycel[1]=y2Pix[ii];
					xcel[2]=x2Pix[ii];
					ycel[2]=y2Pix[ii];
					xcel[3]=x2Pix[ii];
					ycel[3]=y1Pix[ii];
					xcel[4]=xcel[0];
					ycel[4]=ycel[0];
					j=0;
					for(int jj=0;jj<k;jj++) 
					{
						// in_out may append xe[0] at xe[ke+1] to close the ring, so xe needs that
						// slot. A corner within 0.001 of a sample counts as outside.
						c=in_out(ke,ref(xe),ref(ye),xcel[jj],ycel[jj]);
						if (c > 0) j++;
					}
					if (j == 4)
					{
						for(int jj=0;jj<=k;jj++) 
						{
							kCell=kCell+1;
							if(kCell > num_max2)
							{
								MessageBox.Show("Index array GridEllipse") ;return;
							}
					
							xCell[kCell]=xcel[jj];
							yCell[kCell]=ycel[jj];
						}
					}
				}
			}

		}

		/// <summary>
		/// Samples a half circle inside the box bounded by the first and last cell centres, then
		/// collects the cells the sampled path crosses, as GridEllipse does. iParam 1 and 2 curve
		/// toward x1 and x2, and iParam 3 and 4 toward y1 and y2. Any other value produces no
		/// segments.
		/// </summary>
		public static void GridArc(int iParam,int kx,int[] ixPix,int ky,int[] iyPix,int kPxy,double[] x1Pix,double[] y1Pix,double[] x2Pix,double[] y2Pix,out int kCell,double[] xCell,double[] yCell,out int ke,double[] xe,double[] ye,double[] xr,double[] yr,out  int iCond)
		{
			double x1,y1,x2,y2,xc11,yc11,xc22,yc22,a,b,e,g,qxc,qyc,qr,x,xc,y,yc;
			int j,jp,kj,ii,kk;

			iCond=0;
			ke=0;
			kCell=0;

			int num_max=999999;
			doubleArray(xCell,ref(num_max));
			doubleArray(yCell,ref(num_max));
			doubleArray(xe,ref(num_max));
			doubleArray(ye,ref(num_max));
			int num_max2=num_max-10;



			x1=0.5*(ixPix[1]+ixPix[2]);
			y1=0.5*(iyPix[1]+iyPix[2]);
			x2=0.5*(ixPix[kx-1]+ixPix[kx]);
			y2=0.5*(iyPix[ky-1]+iyPix[ky]);

			qr=x2-x1;
			qxc=0.5*(x2-x1);
			qyc=0.5*(y2-y1);
			xc=0.5*(x1+x2);
			yc=0.5*(y1+y2);

			qr=1*(ixPix[2]-ixPix[1]);
			j=Convert.ToInt32(qxc/qr);

			// For iParam 1 the circle has radius qyc and centre (x1+qyc, yc), and steps stop once
			// x passes x2. Example: grid 0..60 by 0..40 in steps of 10 gives b=15, a=20 and j=2.
			// The path is (25,34.1), (15,34.1), (5,20), (15,5.9), (25,5.9).
			if (iParam == 1) 
			{
				b=qyc;
				a=x1+b;
				j=Convert.ToInt32(b/qr);
				xr[0]=x1;
				yr[0]=yc;

				kj=0;
				for(ii=1;ii<=j;ii++) 
				{
					x=ii*qr-b;
					y=Math.Sqrt(b*b-x*x);
					e=a+x;
					if (e > x2) break;
					kj++;
					xr[kj]=a+x;
					yr[kj]=yc+y;
				}


				// Reverses the yc+y points from xr into xe so the path runs continuously through
				// (x1,yc) to the yc−y points that follow.
				jp=kj+1;
				for(kk=0;kk<=kj;kk++) 
				{
					jp=jp-1;
					xe[kk]=xr[jp];
					ye[kk]=yr[jp];
				}

				ke=kj;
				for(ii=1;ii<=j;ii++) 
				{
					x=ii*qr-b;
					y=Math.Sqrt(b*b-x*x);
					e=a+x;
					if (e > x2) break;
					ke++;
					if(ke > num_max2)
					{
						MessageBox.Show("Index array GridArc") ;return;
					}
					xe[ke]=a+x;
					ye[ke]=yc-y;
				}
			}

			// Mirror of iParam 1: the centre is (x2−qyc, yc), steps run leftward and stop before
			// x1, and the yc−y points come first.
			if (iParam == 2) 
			{

				b=qyc;
				j=Convert.ToInt32(b/qr);
				a=x2-b;
				xr[0]=x2;
				yr[0]=yc;

				kj=0;
				for(ii=1;ii<=j;ii++) 
				{
					x=b-ii*qr;
					y=Math.Sqrt(b*b-x*x);
					e=a+x;
					if (e < x1) break;
					kj++;
					xr[kj]=a+x;
					yr[kj]=yc-y;
				}

				jp=kj+1;
				for(kk=0;kk<=kj;kk++)
				{
					jp=jp-1;
					xe[kk]=xr[jp];
					ye[kk]=yr[jp];
				}

				ke=kj;
				for(ii=1;ii<=j;ii++) 
				{
					x=b-ii*qr;
					y=Math.Sqrt(b*b-x*x);
					e=a+x;
					if (e < x1) break;
					ke=ke+1;
					if(ke > num_max2)
					{
						MessageBox.Show("Index array GridArc") ;return;
					}
					xe[ke]=a+x;
					ye[ke]=yc+y;
				}
			}

			// Circle of radius qxc centred at (xc, y1+qxc). Points on the y1 side are sampled from
			// the left end, then from the right end, walked back toward the centre.
			if (iParam == 3) 
			{
				a=qxc;
				g=y1+a;
				j=Convert.ToInt32(a/qr);
				xe[0]=x1;
				ye[0]=g;

				ke=0;
				for(ii=1;ii<=j;ii++) 
				{
					x=ii*qr-a;
					y=Math.Sqrt(a*a-x*x);
					ke=ke+1;
			
					xe[ke]=xc+x;
					ye[ke]=g-y;
				}

				b=xe[ke];

				xr[0]=x2;
				yr[0]=g;
				kj=0;
				for(ii=1;ii<=j;ii++) 
				{
					x=a-ii*qr;
					y=Math.Sqrt(a*a-x*x);
					kj++;
					xr[kj]=xc+x;
					yr[kj]=g-y;
				}


				// Only right-hand samples beyond the last left-hand x are appended, so the middle
				// is not repeated.
				jp=kj+1;
				for(kk=0;kk<=kj;kk++) 
				{
					jp=jp-1;
					if (xr[jp] > b) 
					{
						ke=ke+1;
						if(ke > num_max2)
						{
							MessageBox.Show("Index array GridArc") ;return;
						}
						xe[ke]=xr[jp];
						ye[ke]=yr[jp];
					}

				}

				// Drops samples with y above y2 and compacts the rest in place. ke becomes the
				// last kept index, or -1 if none remain.
				j=-1;
				for(ii=0;ii<=ke;ii++) 
				{
					if (!(ye[ii] > y2)) 
					{
						j++;
						xe[j]=xe[ii];
						ye[j]=ye[ii];

					}
				}
				ke=j;
			}

			// Mirror of iParam 3: the centre is (xc, y2−qxc), points lie on the y2 side, and
			// samples below y1 are dropped.
			if (iParam == 4) 
			{
				a=qxc;
				g=y2-a;
				j=Convert.ToInt32(a/qr);
				xe[0]=x1;
				ye[0]=g;

				ke=0;
				for(ii=1;ii<=j;ii++) 
				{
					x=ii*qr-a;
					y=Math.Sqrt(a*a-x*x);
					ke=ke+1;
					if(ke > num_max2)
					{
						MessageBox.Show("Index array GridArc") ;return;
					}
					xe[ke]=xc+x;
					ye[ke]=g+y;
				}

				b=xe[ke];

				xr[0]=x2;
				yr[0]=g;
				kj=0;
				for(ii=1;ii<=j;ii++) 
				{
					x=a-ii*qr;
					y=Math.Sqrt(a*a-x*x);
					kj++;
					xr[kj]=xc+x;
					yr[kj]=g+y;
				}

				jp=kj+1;
				for(kk=0;kk<=kj;kk++) 
				{
					jp=jp-1;
					if (xr[jp] > b) 
					{
						ke=ke+1;
						if(ke > num_max2)
						{
							MessageBox.Show("Index array GridArc") ;return;
						}
						xe[ke]=xr[jp];
						ye[ke]=yr[jp];
					}
				}

				j=-1;
				for(ii=0;ii<=ke;ii++) 
				{
					if (!(ye[ii] < y1)) 
					{
						j++;
						xe[j]=xe[ii];
						ye[j]=ye[ii];

					}
				}
				ke=j;
			}

			j=0;
			for(ii=1;ii<=ke;ii++) 
			{
				xc11=xe[ii-1];
				yc11=ye[ii-1];
				xc22=xe[ii];
				yc22=ye[ii];
				// Pieces with a NaN end, from a square root of a negative value, are skipped
				// instead of passed to GridLine.
				if (!double.IsNaN(xc11) && !double.IsNaN(yc11)
					&& !double.IsNaN(xc22) && !double.IsNaN(yc22)) 
				{
					GridLine(kPxy,x1Pix,y1Pix,x2Pix,y2Pix,xc11,yc11,xc22,yc22,out(j),xr,yr,out(iCond));
					if(iCond < 0) return;
					if (j > 0) 
					{
						for(int jj=1;jj<=j;jj++) 
						{
							kCell=kCell+1;
							if(kCell > num_max2)
							{
								MessageBox.Show("Index array GridArc") ;return;
							}
					
							xCell[kCell]=xr[jj];
							yCell[kCell]=yr[jj];
						}
					}
				}

			}

		}

	}
}
