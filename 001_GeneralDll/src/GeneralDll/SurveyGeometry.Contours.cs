/*
 * Contour and editing routines over flat parallel arrays indexed from 1, where each group of four
 * consecutive entries (number, x, y, z) is read as one closed cell. ContSquare cuts those cells at
 * regular z levels, links the crossing segments into polylines and writes them end to end into
 * xg/yg, with per-polyline counts and index ranges. TreDelete removes cells at a picked point and
 * AddTriangle appends a closed cell, so both change the arrays ContSquare reads. AxisMax
 * separately groups points into grid cells or strips. Each routine passes its arrays with indMax
 * to doubleArray/intArray and returns when a count exceeds the resulting limit.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
	public partial class SurveyGeometry
	{
		/// <summary>
		/// Builds contours at levels -500 + i*sRel. On return, xg/yg hold every polyline's points
		/// end to end from index 1. kt[c] holds the point count of polyline c, zcon[c] its level,
		/// and k1[c]/k2[c] its first and last index in xg; kzap is the number of polylines. The
		/// caller supplies nd, xd, yd, xr, yr, xdp, ydp, zdp, xcs, ycs and zcs as scratch space,
		/// and nd is overwritten.
		/// </summary>
		public static void ContSquare(double sRel, int ktr, double[] xtr, double[] ytr, double[] ztr, int[] nd, double[] xd, double[] yd,
											  double[] xr, double[] yr, double[] xdp, double[] ydp, double[] zdp, double[] xcs, double[] ycs, double[] zcs,
											  out int kzap, double[] zcon, int[] k1, int[] k2, int[] kt, double[] xg, double[] yg, StatusBarPanel panel1)
		{
			int i,j,k,kt1,kc,l,ks,kv,m,n,n1,np,mp,r,v,jv,x,y,j1;
			double zmn,zmx,z0,px,py,px1,py1,z1,z2,alp,com,vx,wy,al1,ug,ymx,ypr,ypo,yp;
			double[] xi=new double[10];
			double[] yi=new double[10];
			double[] zi=new double[10];

			kzap=0;
			
			// A step below 0.1 gives no contours; kzap is already 0, so the caller sees an empty
			// result.
			if(sRel<0.1)
				return;

			Cursor.Current=Cursors.WaitCursor;
			double pi=3.141592600;

			j=0;
			k=0;
			l=0;
			z1=z2=0.0;
			px=py=px1=py1=ypr=ypo=0.0;

			// After these calls indMax bounds ktr; a count above it shows a message and stops
			// before any cell is read.
			int indMax=999999;
			doubleArray(xtr,ref indMax);
			doubleArray(ytr,ref indMax);
			doubleArray(ztr,ref indMax);
			intArray(nd,ref indMax);
			if(ktr>indMax)
			{
				MessageBox.Show("Index array 1-ContSquareMax");
				return;
			}

			// The limit is recomputed here because it also bounds k, the running write position
			// into xg/yg.
			indMax=999999;
			doubleArray(xg,ref indMax);
			doubleArray(yg,ref indMax);

			zmn=9.9999999E+6;
			zmx=-9.9999999E+6;

			for(kt1=1;kt1<=ktr;kt1++)
			{
				if(ztr[kt1]<zmn)
					zmn=ztr[kt1];

				if(ztr[kt1]>zmx)
					zmx=ztr[kt1];
			}

			// Levels lie strictly between the lowest and highest z, and a level equal to the
			// maximum is skipped. Example: sRel 1 with z from 10.2 to 13.5 gives levels 11, 12 and
			// 13 in zcs[1..3].
			z0=-500.0;
			kc=0;

			for(i=1;i<=100000;i++)
			{
				z0+=sRel;
				if(z0>=zmx)
					break;

				if(z0>zmn)
				{
					kc++;
					zcs[kc]=z0;
				}
			}
			
			if(kc==0)
				return;

			panel1.Text="Wait...Contours Forming";
			k=0;
			kzap=0;
			
			// Each level is handled on its own: crossing segments are collected from all cells
			// first, then linked into polylines.
			for(ks=1;ks<=kc;ks++)
			{
				kv=0;
				jv=-3;
				// Cells are read as groups of four entries starting at index 1, and a remainder of
				// ktr/4 is ignored. x indexes vertex copies in xdp from 0, four per crossed cell.
				m=ktr/4;
				x=-1;

				for(kt1=1;kt1<=m;kt1++)
				{
					jv+=4;
					xi[1]=xtr[jv];
					yi[1]=ytr[jv];
					zi[1]=ztr[jv];
					xi[2]=xtr[jv+1];
					yi[2]=ytr[jv+1];
					zi[2]=ztr[jv+1];
					xi[3]=xtr[jv+2];
					yi[3]=ytr[jv+2];
					zi[3]=ztr[jv+2];
					xi[4]=xtr[jv+3];
					yi[4]=ytr[jv+3];
					zi[4]=ztr[jv+3];
					n=4;

					// Vertices within 0.05*sRel of the level are pushed away from it, so no vertex
					// equals the level and the strict test below sees a clean crossing. Example:
					// sRel 1, level 12, vertex 12.03 becomes 12.08.
					for(i=1;i<=n;i++)
					{
						z0=zi[i]-zcs[ks];
						if(Math.Abs(z0)<0.05*sRel)
						{
							if(z0>=0)
								zi[i]=zi[i]+0.05*sRel;
		
							if(z0<0)
								zi[i]=zi[i]-0.05*sRel;
						}
					}

					r=0;

					// Edges run 1-2, 2-3 and 3-4; when the fourth entry repeats the first, this
					// walks a closed triangle. The endpoints are ordered so that z1 is the lower
					// value.
					for(i=2;i<=n;i++)
					{
						if(zi[i-1]!=zi[i])
						{
							if(zi[i-1]>zi[i])
							{
								px=xi[i];
								py=yi[i];
								z1=zi[i];
								px1=xi[i-1];
								py1=yi[i-1];
								z2=zi[i-1];
							}

							if(zi[i-1]<zi[i])
							{
								px=xi[i-1];
								py=yi[i-1];
								z1=zi[i-1];
								px1=xi[i];
								py1=yi[i];
								z2=zi[i];
							}
						
							if((zcs[ks]>z1)&&(zcs[ks]<z2))
							{
								r++;
								vx=px1-px;
								wy=py1-py;
								al1=Math.Sqrt(vx*vx+wy*wy);
								com=Math.Atan2(wy,vx);

								if(com<0.0)
									com=com+2.0*pi;

								z0=zcs[ks]-z1;
								kv++;
								nd[kv]=kt1;
								// The point moves from the lower end toward the higher end by the
								// fraction (level - z1)/(z2 - z1), since al1*cos(com) is just vx.
								// Example: lower end at x 0, z 10 and higher end at x 10, z 14
								// give x 5 for level 12.
								xd[kv]=px+al1*Math.Cos(com)*z0/(z2-z1);
								yd[kv]=py+al1*Math.Sin(com)*z0/(z2-z1);

								// Crossings are stored in pairs per cell, so entries 2p-1 and 2p
								// form one segment. On the second crossing the cell's four
								// vertices are saved in xdp so that the orientation step can test
								// against the cell.
								if(r==2)
								{
									x++;
									xdp[x]=xi[1];
									ydp[x]=yi[1];
									zdp[x]=zi[1];
									x++;
									xdp[x]=xi[2];
									ydp[x]=yi[2];
									zdp[x]=zi[2];
									x++;
									xdp[x]=xi[3];
									ydp[x]=yi[3];
									zdp[x]=zi[3];
									x++;
									xdp[x]=xi[4];
									ydp[x]=yi[4];
									zdp[x]=zi[4];
								}
							}
						}
					}
				}

				// Each pass of the jv loop extracts one polyline and removes its segments,
				// stopping when fewer than three entries remain.
				if(kv>=3)
				{
					for(v=kv,jv=1;jv<=v;jv++)
					{
						if(kv<3)
							break;

						m=kv;
						mp=0;
	
						// Looks for a segment end that touches no other segment within 0.001. Such
						// an end starts an open chain, so the chain is walked in one direction
						// from there.
						for(np=2;np<=m;np+=2)
						{
							r=0;
							px=xd[np-1];
							py=yd[np-1];
							px1=xd[np];
							py1=yd[np];

							for(i=2;i<=kv;i+=2)
							{
								if(np!=i)
								{
									vx=px-xd[i-1];
									wy=py-yd[i-1];
									al1=Math.Sqrt(vx*vx+wy*wy);

									if(al1<0.001)
									{
										r++;
										break;
									}
									vx=px-xd[i];
									wy=py-yd[i];
									al1=Math.Sqrt(vx*vx+wy*wy);

									if(al1<0.001)
									{
										r++;
										break;
									}
								}
							}

							if(r==0)
							{
								mp=2;
								nd[np-1]=nd[np]=0;

								xr[1]=px;
								yr[1]=py;
								xr[2]=px1;
								yr[2]=py1;
								break;
							}

							r=0;

							for(i=2;i<=kv;i+=2)
							{
								if(np!=i)
								{
									vx=px1-xd[i-1];
									wy=py1-yd[i-1];
									al1=Math.Sqrt(vx*vx+wy*wy);

									if(al1<0.001)
									{
										r++;
										break;
									}
									vx=px1-xd[i];
									wy=py1-yd[i];
									al1=Math.Sqrt(vx*vx+wy*wy);

									if(al1<0.001)
									{
										r++;
										break;
									}
								}
							}

							// Here the far end is the free one, so the walk starts from it and
							// heads toward px.
							if(r==0)
							{
								mp=2;
								nd[np-1]=nd[np]=0;
								xr[1]=px1;
								yr[1]=py1;
								xr[2]=px;
								yr[2]=py;
								break;
							}
						}

						// No free end exists, so every remaining chain is closed and the walk
						// starts from the first remaining segment.
						if(mp==0)
						{
							mp=2;
							nd[1]=nd[2]=0;
							xr[1]=xd[1];
							yr[1]=yd[1];
							xr[2]=xd[2];
							yr[2]=yd[2];
						}

						m=kv;

						// The chain grows from its last point xr[mp]. An unused segment (a pair
						// whose nd values are not both 0) with an end within 0.001 is appended by
						// its other end and marked used. At most kv sweeps are made, and a sweep
						// with no match ends the polyline.
						for(kt1=1;kt1<=m;kt1++)
						{
							r=0;

							for(i=2;i<=kv;i+=2)
							{
								if(nd[i-1]!=0||nd[i]!=0)
								{
									vx=xr[mp]-xd[i-1];
									wy=yr[mp]-yd[i-1];
									al1=Math.Sqrt(vx*vx+wy*wy);

									if(al1<0.001)
									{
										r++;
										nd[i-1]=0;
										nd[i]=0;
										mp++;
										xr[mp]=xd[i];
										yr[mp]=yd[i];
									}
									else
									{
										vx=xr[mp]-xd[i];
										wy=yr[mp]-yd[i];
										al1=Math.Sqrt(vx*vx+wy*wy);

										if(al1<0.001)
										{
											r++;
											nd[i-1]=0;
											nd[i]=0;
											mp++;
											xr[mp]=xd[i-1];
											yr[mp]=yd[i-1];
										}
									}
								}
							}

							// Orientation: the saved cells are scanned for the first one that
							// in_out reports as containing a midpoint of the chain's segments,
							// using three corners.
							if(r==0&&mp>1)
							{
								y=(x+1)/4;
								j=-4;
								yp=0.0;

								for(n1=1;n1<=y;n1++)
								{
									j+=4;
									xi[0]=xdp[j];
									yi[0]=ydp[j];
									zi[0]=zdp[j];
									xi[1]=xdp[j+1];
									yi[1]=ydp[j+1];
									zi[1]=zdp[j+1];
									xi[2]=xdp[j+2];
									yi[2]=ydp[j+2];
									zi[2]=zdp[j+2];
									xi[3]=xdp[j+3];
									yi[3]=ydp[j+3];
									zi[3]=zdp[j+3];
									n=3;
									r=0;

									for(i=2;i<=mp;i++)
									{
										ypr=0.5*(xr[i]+xr[i-1]);
										ypo=0.5*(yr[i]+yr[i-1]);
										r=in_out(n,ref xi,ref yi,ypr,ypo);

										if(r>0){
											r=i;
											break;
										}
									}

									if(r>0)
									{
										vx=xr[r]-xr[r-1];
										wy=yr[r]-yr[r-1];
										com=Math.Atan2(wy,vx);

										if(com<0.0)
											com=com+2.0*pi;

										// ug is the segment direction turned by +90 degrees, so
										// (px,py) lies 0.2 to the left of the midpoint and
										// (px1,py1) 0.2 to the right. zmx and zmn are reused here
										// because the level range is no longer needed.
										ug=com+0.5*pi;

										if(ug>=2.0*pi)
											ug=ug-2.0*pi;

										px=ypr+0.2*Math.Cos(ug);
										py=ypo+0.2*Math.Sin(ug);
										px1=ypr-0.2*Math.Cos(ug);
										py1=ypo-0.2*Math.Sin(ug);
										Treyg(xi,yi,zi,px,py,out zmx);
										Treyg(xi,yi,zi,px1,py1,out zmn);

										// The difference counts only when both Treyg results are
										// non-zero. If no cell gives one, yp stays 0 and the
										// walked order is kept.
										if(zmx!=0.0&&zmn!=0.0)
										{
											yp=zmx-zmn;
											break;
										}
									}
								}

								if(yp>=0.0)
								{
									l=0;

									for(j1=1;j1<=mp;j1++)
									{
										l++;
										xcs[l]=xr[j1];
										ycs[l]=yr[j1];
									}
								}

								// A negative left-minus-right difference reverses the chain, so
								// wherever yp was measured, the left side has the larger Treyg
								// value.
								if(yp<0.0)
								{
									l=0;
									i=mp+1;

									for(j1=1;j1<=mp;j1++)
									{
										i--;
										l++;
										xcs[l]=xr[i];
										ycs[l]=yr[i];
									}
								}

								// Points within 0.005 of the last kept point are dropped, but the
								// final point is always kept. The first point moves to index 0,
								// leaving indices 0..l.
								j1=0;
								xcs[0]=xcs[1];
								ycs[0]=ycs[1];

								for(i=2;i<=l;i++)
								{
									vx=xcs[i]-xcs[j1];
									wy=ycs[i]-ycs[j1];
									al1=Math.Sqrt(vx*vx+wy*wy);

									if(al1<0.005)
									{
										if(i==l)
										{
											j1++;
											xcs[j1]=xcs[i];
											ycs[j1]=ycs[i];
										}
									}
									else
									{
										j1++;
										xcs[j1]=xcs[i];
										ycs[j1]=ycs[i];
									}
								}

								l=j1;
								j1=0;

								// All l+1 points are appended after the earlier polylines, with k
								// running on across levels.
								for(i=0;i<=l;i++)
								{
									j1++;
									k++;
									if(k>indMax)
									{
										MessageBox.Show("Index array 2-ContSquareMax");
										kzap=0;
										return;
									}
									xg[k]=xcs[i];
									yg[k]=ycs[i];
								}
								
								kzap=kzap+1;
								kt[kzap]=j1;
								zcon[kzap]=zcs[ks];
								panel1.Text="Wait..Contours = "+kzap;
								j1=0;

								// Unused segments are compacted to the front for the next pass.
								// Cell numbers start at 1, so a pair of zeros marks a used
								// segment.
								for(np=2;np<=kv;np+=2)
								{
									if(nd[np-1]!=0||nd[np]!=0)
									{
										j1++;
										nd[j1]=nd[np-1];
										xd[j1]=xd[np-1];
										yd[j1]=yd[np-1];
										j1++;
										nd[j1]=nd[np];
										xd[j1]=xd[np];
										yd[j1]=yd[np];
									}
								}

								kv=j1;
								break;
							}
						}
					}
				}
			}

			// Turns the counts into index ranges. Example: kt 5 and 3 give k1 1 and 6 and k2 5 and
			// 8.
			k1[1]=1;
			k2[1]=kt[1];

			if(kzap>1)
			{
				for(i=2;i<=kzap;i++)
				{
					k1[i]=k2[i-1]+1;
					k2[i]=k2[i-1]+kt[i];
				}
			}
		}

		/// <summary>
		/// Deletes cells in place and lowers kt. Every cell that in_out reports as containing the
		/// picked point is removed. Only when no cell contains it is the single cell whose first
		/// three vertices have the nearest centroid removed instead.
		/// </summary>
		public static void TreDelete(double xSelect, double ySelect, ref int kt, ref int[] nt, ref double[] xt, ref double[] yt, ref double[] zt)
		{
			Cursor.Current=Cursors.WaitCursor;
			double p,q,r,x,y;
			p=q=r=x=y=0.0;

			int indMax=999999;
			intArray(nt,ref indMax);
			doubleArray(xt,ref indMax);
			doubleArray(yt,ref indMax);
			doubleArray(zt,ref indMax);
			if(kt>indMax)
			{
				MessageBox.Show("Index array TreDelete");
				return;
			}

			int k1,j,jt,i3;
			int[] nx=new int[5];
			double[] xx=new double[5];
			double[] yx=new double[5];
			double[] zx=new double[5];
			int m=kt/4;
			int j1=-3;
			int j2=0;
			j=0;

			for(i3=1;i3<=m;i3++)
			{
				j1+=4;
				nx[0]=nt[j1];
				xx[0]=xt[j1];
				yx[0]=yt[j1];
				zx[0]=zt[j1];
				nx[1]=nt[j1+1];
				xx[1]=xt[j1+1];
				yx[1]=yt[j1+1];
				zx[1]=zt[j1+1];
				nx[2]=nt[j1+2];
				xx[2]=xt[j1+2];
				yx[2]=yt[j1+2];
				zx[2]=zt[j1+2];
				nx[3]=nt[j1+3];
				xx[3]=xt[j1+3];
				yx[3]=yt[j1+3];
				zx[3]=zt[j1+3];
				jt=3;
				k1=in_out(jt,ref xx,ref yx,xSelect,ySelect);

				if(k1>0)
					j++;
				else
				{
					j2++;
					nt[j2]=nx[0];
					xt[j2]=xx[0];
					yt[j2]=yx[0];
					zt[j2]=zx[0];
					j2++;
					nt[j2]=nx[1];
					xt[j2]=xx[1];
					yt[j2]=yx[1];
					zt[j2]=zx[1];
					j2++;
					nt[j2]=nx[2];
					xt[j2]=xx[2];
					yt[j2]=yx[2];
					zt[j2]=zx[2];
					j2++;
					nt[j2]=nx[3];
					xt[j2]=xx[3];
					yt[j2]=yx[3];
					zt[j2]=zx[3];
				}
			}

			kt=j2;

			// A cell was removed, so the nearest-centroid fallback is skipped. Otherwise the
			// arrays are unchanged and m still matches them.
			if(j>0)
				return;

			y=9.9999999E+6;
			j=0;
			j1=-3;

			for(i3=1;i3<=m;i3++)
			{
				j1+=4;
				xx[1]=xt[j1];
				yx[1]=yt[j1];
				xx[2]=xt[j1+1];
				yx[2]=yt[j1+1];
				xx[3]=xt[j1+2];
				yx[3]=yt[j1+2];
				// Example: the vertices (0,0), (3,0) and (0,3) give the centroid (1,1).
				p=(xx[1]+xx[2]+xx[3])/3.0;
				q=(yx[1]+yx[2]+yx[3])/3.0;
				r=xSelect-p;
				x=ySelect-q;
				p=Math.Sqrt(r*r+x*x);

				if(p<y)
				{
					y=p;
					j=j1;
				}
			}

			m=kt/4;
			j1=-3;
			j2=0;

			for(i3=1;i3<=m;i3++)
			{
				j1+=4;
				nx[0]=nt[j1];
				xx[0]=xt[j1];
				yx[0]=yt[j1];
				zx[0]=zt[j1];
				nx[1]=nt[j1+1];
				xx[1]=xt[j1+1];
				yx[1]=yt[j1+1];
				zx[1]=zt[j1+1];
				nx[2]=nt[j1+2];
				xx[2]=xt[j1+2];
				yx[2]=yt[j1+2];
				zx[2]=zt[j1+2];
				nx[3]=nt[j1+3];
				xx[3]=xt[j1+3];
				yx[3]=yt[j1+3];
				zx[3]=zt[j1+3];

				// j is the start index of the nearest cell; with no cells it stays 0 and nothing
				// is removed.
				if(j!=j1)
				{
					j2++;
					nt[j2]=nx[0];
					xt[j2]=xx[0];
					yt[j2]=yx[0];
					zt[j2]=zx[0];
					j2++;
					nt[j2]=nx[1];
					xt[j2]=xx[1];
					yt[j2]=yx[1];
					zt[j2]=zx[1];
					j2++;
					nt[j2]=nx[2];
					xt[j2]=xx[2];
					yt[j2]=yx[2];
					zt[j2]=zx[2];
					j2++;
					nt[j2]=nx[3];
					xt[j2]=xx[3];
					yt[j2]=yx[3];
					zt[j2]=zx[3];
				}
			}

			kt=j2;
		}


		/// <summary>
		/// Appends one closed cell built from the kNew picked points. Each pick snaps either to the
		/// nearest existing cell vertex, keeping its number from nt, or to the nearest of the kp
		/// points, which then gets a fresh number above the current maximum.
		/// </summary>
		public static void AddTriangle(ref int kNew, ref double[] xNew, ref double[] yNew, int kp,
									   double[] xp, double[] yp, double[] zp,
									   ref int kt, ref int[] nt, ref double[] xt, ref double[] yt, ref double[] zt)
		{
			int i,j,k,l,m,n;
			double x,y,r,rmin,rt;
			rmin=0.0;
			
			int[] nxx=new int[9];
			double[] xxx=new double[9];
			double[] yxx=new double[9];
			double[] zxx=new double[9];

			int indMax=999999;
			doubleArray(xNew,ref indMax);
			doubleArray(yNew,ref indMax);
			if(kNew>indMax)
			{
				MessageBox.Show("Index array AddTriangle");
				return;
			}

			indMax=999999;
			doubleArray(xp,ref indMax);
			doubleArray(yp,ref indMax);
			doubleArray(zp,ref indMax);
			if(kp>indMax)
			{
				MessageBox.Show("Index array AddTriangle");
				return;
			}

			indMax=999999;
			intArray(nt,ref indMax);
			doubleArray(xt,ref indMax);
			doubleArray(yt,ref indMax);
			doubleArray(zt,ref indMax);
			if(kt>indMax)
			{
				MessageBox.Show("Index array AddTriangle");
				return;
			}

			m=0;
		
			// At least one existing cell is needed; m becomes the highest vertex number in use.
			if(kt<4)
				return;

			for(i=1;i<=kt;i++)
			{
				if(nt[i]>m)
					m=nt[i];
			}

			n=0;

			for(i=1;i<=kNew;i++)
			{
				n++;
				nxx[n]=0;
				xxx[n]=xNew[i];
				yxx[n]=yNew[i];
				zxx[n]=0.0;
			}
		
			for(i=1;i<=n;i++)
			{
				rmin=999999.0;
				j=0;
			
				for(k=1;k<=kp;k++)
				{
					x=xxx[i]-xp[k];
					y=yxx[i]-yp[k];
					r=Math.Sqrt(x*x+y*y);

					if(rmin>r)
					{
						rmin=r;
						j=k;
					}
				}

				l=0;
				rt=9.9999999E+6;
			
				for(k=1;k<=kt;k++)
				{
					x=xxx[i]-xt[k];
					y=yxx[i]-yt[k];
					r=Math.Sqrt(x*x+y*y);
					
					if(r<rt)
					{
						rt=r;
						l=k;
					}
				}
			
				// Ties go to the cell vertex. When a kp point is strictly closer, its coordinates
				// and z are taken and nxx stays 0, marking a new vertex.
				if(rt<=rmin)
				{
					nxx[i]=nt[l];
					xxx[i]=xt[l];
					yxx[i]=yt[l];
					zxx[i]=zt[l];
				}
			
				if(rmin<rt)
				{
					xxx[i]=xp[j];
					yxx[i]=yp[j];
					zxx[i]=zp[j];
				}
			}


			// Snapped points within 0.003 of an earlier one are set to (0,0), which the following
			// loops treat as removed.
			for(i=1;i<n;i++)
			{
				if(xxx[i]!=0.0||yxx[i]!=0.0)
				{
					j=i+1;

					for(k=j;k<=n;k++)
					{
						if(xxx[k]!=0.0||yxx[k]!=0.0)
						{
							x=xxx[i]-xxx[k];
							y=yxx[i]-yxx[k];
							r=Math.Sqrt(x*x+y*y);

							if(r<0.003)
							{
								xxx[k]=0.0;
								yxx[k]=0.0;
							}
						}
					}
				}
			}

			j=0;

			// Survivors are compacted and new vertices are numbered m+1, m+2 and so on in pick
			// order. Example: a maximum nt of 40 with two new picks gives 41 and 42.
			for(i=1;i<=n;i++)
			{
				if(xxx[i]!=0.0||yxx[i]!=0.0)
				{
					if(nxx[i]==0)
					{
						m++;
						nxx[i]=m;
					}

					j++;
					nxx[j]=nxx[i];
					xxx[j]=xxx[i];
					yxx[j]=yxx[i];
					zxx[j]=zxx[i];
				}
			}
		
			n=j;
		
			if(n<3)
			{
				MessageBox.Show("Points were selected < 3","AddTriangle");
				return;
			}
		
			// The first point is repeated at the end to close the cell, so a triangle takes four
			// entries.
			n++;
			nxx[n]=nxx[1];
			xxx[n]=xxx[1];
			yxx[n]=yxx[1];
			zxx[n]=zxx[1];

			for(i=1;i<=n;i++)
			{
				kt=kt+1;
				nt[kt]=nxx[i];
				xt[kt]=xxx[i];
				yt[kt]=yxx[i];
				zt[kt]=zxx[i];
			}
		}


		/// <summary>
		/// Groups points 0..kPnt inside the box. It picks a column width r and a row height v,
		/// shifts them so that no grid line passes within 0.003 of a point coordinate, fills the
		/// cells, and shrinks the size while nonempty cells average at least 2*kPntIn points.
		/// Results are axis lines in xAxis/yAxis and groups in sqPnt*, with counts in sqPntkt and
		/// index ranges in sqPntk1/sqPntk2.
		/// </summary>
		public static void AxisMax(int kPntIn, double x1, double y1, double x2, double y2, int kPnt,
								   int[] npn, double[] xpn, double[] ypn, double[] zpn, out int kxAxis, double[] xAxis,
								   double[] yax1, double[] yax2, out int kyAxis, double[] yAxis, double[] xax1, double[] xax2,
								   out int kSqu, double[] sqPntx1, double[] sqPnty1, double[] sqPntx2, double[] sqPnty2,
								   int[] sqPntk1, int[] sqPntk2, int[] sqPntkt, int[] sqPntnt, double[] sqPntx, double[] sqPnty,
								   double[] sqPntz, StatusBarPanel panel1)
		{
			panel1.Text="Wait...Points Sorting";
			Cursor.Current=Cursors.WaitCursor;
			kxAxis=0;
			kyAxis=0;
			kSqu=0;

			int indMax=999999;
			intArray(npn,ref indMax);
			doubleArray(xpn,ref indMax);
			doubleArray(ypn,ref indMax);
			doubleArray(zpn,ref indMax);
			if(kPnt>indMax)
			{
				MessageBox.Show("Index array TreDelete");
				return;
			}

			int i,j,k,l,m,n,n2,it,nx;
			double q,r,v,w,x,y,z,q1,qq,qq1,qq2,qq3;
			r=v=0.0;
			l=0;
			qq2=x2-x1;
			qq3=y2-y1;
			// The box grows by 0.2 on each side, so points on its edges fall inside the cells.
			x1=x1-0.2;
			y1=y1-0.2;
			x2=x2+0.2;
			y2=y2+0.2;

			// In either branch r and v both become half of the longer expanded side. Example: a 10
			// by 4 box expands to 10.4 by 4.4, giving r = v = 5.2.
			if(qq2>=qq3)
			{
				q=(x2-x1)/(y2-y1);
				r=0.5*(x2-x1);
				v=q*0.5*(y2-y1);
			}
		
			if(qq2<qq3)
			{
				q=(y2-y1)/(x2-x1);
				v=0.5*(y2-y1);
				r=q*0.5*(x2-x1);
			}
		
			if(kPnt<kPntIn)
			{
				qq=0.5*(x2-x1);
				qq1=0.5*(y2-y1);
			
				if(qq<=qq1)
				{
					r=qq1;
					v=qq1;
				}
			
				if(qq>qq1)
				{
					r=qq;
					v=qq;
				}
			}

			for(it=1;it<=500;it++)
			{
				// The subtraction makes the first trial use r unchanged. r then grows in 0.001
				// steps until every line x1 + n*r up to x2 is at least 0.003 from every point x.
				r-=0.001;

				for(j=1;j<=5000;j++)
				{
					y=x1;
					r+=0.001;
					m=0;

					for(n=1;n<=5000;n++)
					{
						y+=r;
						if(y>x2)
							break;

						n2=0;

						for(k=0;k<=kPnt;k++)
						{
							qq=y-xpn[k];

							if(Math.Abs(qq)<0.003)
							{
								n2++;
								break;
							}
						}

						if(n2>0)
						{
							m++;
							break;
						}
					}

					if(m==0)
						break;
				}

				kxAxis=0;
				j=0;
				w=x1-r;
				y=x1;
				indMax=999999;
				doubleArray(xAxis,ref indMax);
				doubleArray(yax1,ref indMax);
				doubleArray(yax2,ref indMax);

				// Column i covers (x1+(i-1)r, x1+ir], and a line is recorded at each inner
				// boundary below x2. j counts columns from the left up to the first empty one.
				for(i=1;i<=50000;i++)
				{
					w+=r;
					y+=r;
	
					if((i>1)&&(w<x2))
					{
						kxAxis=kxAxis+1;

						if(kxAxis>indMax)
						{
							kxAxis=0;
							return;
						}

						xAxis[kxAxis]=w;
						yax1[kxAxis]=y1;
						yax2[kxAxis]=y2;
					}

					k=0;

					for(n=0;n<=kPnt;n++)
					{
						if(xpn[n]>w&&xpn[n]<=y)
						{
							k++;
							break;
						}
					}

					if(k==0)
						break;

					j++;
				}

				// With a single column, one axis is placed at the box middle and moved right in
				// 0.001 steps until no point x lies within 0.003 of it.
				if(j==1)
				{
					qq=0.5*(x1+x2);
					qq-=0.001;

					for(i=1;i<=5000;i++)
					{
						qq+=0.001;
						m=0;

						for(n=0;n<=kPnt;n++)
						{
							qq1=qq-xpn[n];

							if(Math.Abs(qq1)<0.003)
							{
								m++;
								break;
							}
						}

						if(m==0)
							break;
					}

					kxAxis=1;
					xAxis[kxAxis]=qq;
					yax1[kxAxis]=y1;
					yax2[kxAxis]=y2;
				}

				// The same search finds the row height v against the point y values, counting k
				// rows.
				v-=0.001;
	
				for(i=1;i<=5000;i++)
				{
					q=y1;
					v+=0.001;
					m=0;
	
					for(n=1;n<=5000;n++)
					{
						q+=v;
						if(q>y2)
							break;
	
						n2=0;
		
						for(k=0;k<=kPnt;k++)
						{
							qq=q-ypn[k];
		
							if(Math.Abs(qq)<0.003)
							{
								n2++;
								break;
							}
						}
		
						if(n2>0)
						{
							m++;
							break;
						}
					}
	
					if(m==0)
						break;
				}

				kyAxis=0;
				k=0;
				x=y1-v;
				y=y1;
				indMax=999999;
				doubleArray(yAxis,ref indMax);
				doubleArray(xax1,ref indMax);
				doubleArray(xax2,ref indMax);

				for(i=1;i<=50000;i++)
				{
					x+=v;
					y+=v;

					if((i>1)&&(x<y2))
					{
						kyAxis=kyAxis+1;

						if(kyAxis>indMax)
						{
							kyAxis=0;
							return;
						}

						yAxis[kyAxis]=x;
						xax1[kyAxis]=x1;
						xax2[kyAxis]=x2;
					}

					n2=0;
	
					for(n=0;n<=kPnt;n++)
					{
						if(ypn[n]>x&&ypn[n]<=y)
						{
							n2++;
							break;
						}
					}

					if(n2==0)
						break;

					k++;
				}

				if(k==1)
				{
					qq=0.5*(y1+y2);
					qq-=0.001;
	
					for(i=1;i<=5000;i++)
					{
						qq+=0.001;
						m=0;
	
						for(n=0;n<=kPnt;n++)
						{
							qq1=qq-ypn[n];
	
							if(Math.Abs(qq1)<0.003)
							{
								m++;
								break;
							}
						}
	
						if(m==0)
							break;
					}

					kyAxis=1;
					yAxis[kyAxis]=qq;
					xax1[kyAxis]=x1;
					xax2[kyAxis]=x2;
				}

				indMax=999999;
				doubleArray(sqPntx1,ref indMax);
				doubleArray(sqPnty1,ref indMax);
				doubleArray(sqPntx2,ref indMax);
				doubleArray(sqPnty2,ref indMax);
				nx=0;
				x=y1-v;
				y=y1;

				// Builds all j by k cells row by row, each stored as lower-left (w,x) and
				// upper-right (z,y).
				for(i=1;i<=k;i++)
				{
					x+=v;
					y+=v;
					w=x1-r;
					z=x1;

					for(n=1;n<=j;n++)
					{
						w+=r;
						z+=r;
						nx++;

						if(nx>indMax)
							return;

						sqPntx1[nx]=w;
						sqPnty1[nx]=x;
						sqPntx2[nx]=z;
						sqPnty2[nx]=y;
					}
				}

				m=0;
				l=0;
				indMax=999999;
				intArray(sqPntnt,ref indMax);
				doubleArray(sqPntx,ref indMax);
				doubleArray(sqPnty,ref indMax);
				doubleArray(sqPntz,ref indMax);
	
				// A point belongs to a cell when it is strictly above the lower bounds and at most
				// the upper bounds, so a point on a shared line lands in one cell only. Empty
				// cells are dropped by compacting kept cells to the front.
				for(i=1;i<=nx;i++)
				{
					w=sqPntx1[i];
					x=sqPnty1[i];
					z=sqPntx2[i];
					y=sqPnty2[i];
					n2=0;
	
					for(n=0;n<=kPnt;n++)
					{
						if(xpn[n]>w&&xpn[n]<=z&&ypn[n]>x&&ypn[n]<=y)
						{
							n2++;
							m++;

							if(m>indMax)
								return;

							sqPntnt[m]=npn[n];
							sqPntx[m]=xpn[n];
							sqPnty[m]=ypn[n];
							sqPntz[m]=zpn[n];
						}
					}

					if(n2>0)
					{
						l++;
						sqPntkt[l]=n2;
						sqPntx1[l]=w;
						sqPnty1[l]=x;
						sqPntx2[l]=z;
						sqPnty2[l]=y;
					}
				}

				panel1.Text="Sorting Group="+l;
				k=0;
				m=0;

				if(l!=0)
				{
					for(i=1;i<=l;i++)
					{
						k+=sqPntkt[i];

						if(sqPntkt[i]>2*kPntIn)
							m++;
					}

					// Example: kPntIn 10 with 450 points in 10 cells gives n = 4, so r is halved
					// and then cut by a quarter, turning 5.2 into 1.95. An n of 2 or 3 cuts by a
					// quarter only, and an n below 2 ends the loop.
					j=k/l;
					n=j/kPntIn;

					if(n<2)
						break;

					if(n>=4)
					{
						r=0.5*r;
						v=0.5*v;
					}

					if(n>=2)
					{
						r=r-0.25*r;
						v=v-0.25*v;
					}
				}
			}

			sqPntk1[1]=1;
			sqPntk2[1]=sqPntkt[1];

			if(l>1)
			{
				for(i=2;i<=l;i++)
				{
					sqPntk1[i]=sqPntk2[i-1]+1;
					sqPntk2[i]=sqPntk2[i-1]+sqPntkt[i];
				}
			}

			kSqu=l;
			nx=0;
			l=0;
			k=0;

			// When any y axis line exists, the grid groups are replaced by full-width horizontal
			// strips between consecutive axes. The first strip starts just below y1 and the last
			// reaches y2+0.1.
			if(kyAxis>0)
			{
				x=0.0;
				z=0.0;

				for(i=1;i<=kyAxis;i++)
				{
					if(i==1)
					{
						x=y1-0.01;
						z=yAxis[i];
					}

					if(i>1)
					{
						x=yAxis[i-1];
						z=yAxis[i];
					}

					k=0;
	
					for(j=0;j<=kPnt;j++)
					{
						if(ypn[j]>x&&ypn[j]<=z)
						{
							k++;
							nx++;
							sqPntnt[nx]=npn[j];
							sqPntx[nx]=xpn[j];
							sqPnty[nx]=ypn[j];
							sqPntz[nx]=zpn[j];
						}
					}

					if(k>0)
					{
						l++;
						sqPntkt[l]=k;
						sqPntx1[l]=x1-0.1;
						sqPnty1[l]=x;
						sqPntx2[l]=x2+0.1;
						sqPnty2[l]=z;
					}
				}

				x=yAxis[kyAxis];
				z=y2+0.1;
				k=0;

				for(j=0;j<=kPnt;j++)
				{
					if(ypn[j]>x&&ypn[j]<=z)
					{
						k++;
						nx++;
						sqPntnt[nx]=npn[j];
						sqPntx[nx]=xpn[j];
						sqPnty[nx]=ypn[j];
						sqPntz[nx]=zpn[j];
					}
				}

				if(k>0)
				{
					l++;
					sqPntkt[l]=k;
					sqPntx1[l]=x1-0.1;
					sqPnty1[l]=x;
					sqPntx2[l]=x2+0.1;
					sqPnty2[l]=z;
				}

				sqPntk1[1]=1;
				sqPntk2[1]=sqPntkt[1];

				if(l>1)
				{
					for(i=2;i<=l;i++)
					{
						sqPntk1[i]=sqPntk2[i-1]+1;
						sqPntk2[i]=sqPntk2[i-1]+sqPntkt[i];
					}
				}

				kSqu=l;
			}
		}
	}
}
