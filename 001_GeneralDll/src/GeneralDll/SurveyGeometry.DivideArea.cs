/*
 * Cuts y-sorted survey points into horizontal bands of about equal height, then builds edges along
 * each band boundary with BorderX and TriangRemove. Each band is then cut into vertical columns of
 * about kp points, and each column cut gets edges from BorderY. A column cut's lower and upper
 * ends come from crossings with the area border or with the edges of the neighbouring horizontal
 * cuts. Results go into caller-supplied arrays filled from index 1: edges into nTin..zTin, with
 * each cut's range in kt1/kt2, and part points into nTch..zTch, with each part's range in
 * kPart1/kPart2 and its rectangle in xPart1..yPart2. VertexPlus and DistanceMining work on lines
 * k1..k2 and share no state with DivideArea.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
namespace GeneralDll
{
	public partial class SurveyGeometry
	{
		/// <summary>
		/// Reads points at indices 0 through kPnt, so the point arrays need kPnt+1 entries, and it
		/// reorders and edits them in place. nt..zt, nTre..zTre, nt1 and nt2 are scratch reused
		/// between steps. With fewer than three points (kPnt < 2) it returns with kPart and kTin both zero.
		/// </summary>
		public static void	DivideArea	(int kBord, double[] xBord, double[] yBord,
										 int kPnt, int[] nPnt, double[] xPnt, double[] yPnt, double[] zPnt,
								     out int kPart, double[] xPart1, double[] yPart1, double[] xPart2, double[] yPart2, int[] kPart1, int[] kPart2, int[] nPart, 
									 int[] nTch, double[] xTch, double[] yTch, double[] zTch,
								     out int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin,
								     int[] nTre, double[] xTre, double[] yTre, double[] zTre, 
									 int[] nt1, int[] nt2, int[] nt, double[] xt, double[] yt, double[] zt, 
									 double[] xAxis,	double[] yAxis, int[] ktt, int[] kt1, int[] kt2, 
								double[] xDop, double[] yDop, StatusBarPanel panel)
		{
			int	i,j,k,l,m,n,p,q,r,v,w,x,y;
			int c, d, h, nn, ns, t, pos, cnt;
			double	xx,yy,zz;
			// Per column end (slot 1 lower, slot 2 upper): the crossing point goes in xt3/yt3, the
			// crossed segment's two ends in xp3/yp3 and xq3/yq3, and their point numbers and z in
			// np3/zp3 and nq3/zq3.
			int[] np3 = new int [100];
			double[] xp3 = new double[100];
			double[] yp3 = new double[100];
			double[] zp3 = new double[100];
			int[] nq3 = new int [100];
			double[] xq3 = new double[100];
			double[] yq3 = new double[100];
			double[] zq3 = new double[100];
			double[] xt3 = new double[100];
			double[] yt3 = new double[100];
			double[] xx0 = new double[5];
			double[] yy0 = new double[5];

			// Raw crossings before one is chosen: the point goes in ax3m/ay3m and the ends of the
			// crossed segment in xc3/yc3 and bx3m/by3m.
			double[] xc3 = new double[100];
			double[] yc3 = new double[100];
			double[] ax3m = new double[100];
			double[] ay3m = new double[100];
			double[] bx3m = new double[100];
			double[] by3m = new double[100];

			double	x1,y1,x2,y2;
			double	xb1,yb1,xb2,yb2;
			double	dx,dy,dist;

			double	rw, dm;
			double	rx, ry, rz, ry1, ry2, rw1, rw2, rt;
		
			// Target number of points per column; it also sets the band height.
			int kp = 60;

// Инициализации
			kTin  = 0;
			kPart = 0;
			if (kPnt<2)
				return;
// Сортируем точки по возрастанию y
			panel.Text = "Wait.....First Sorting ";
			PolyArea(kBord, xBord, yBord, out dm);
			// Band height is ry12 = sqrt(kp*dm/kPnt); with dm = 10000 and kPnt = 600, rx1 = 1000
			// and ry12 ≈ 31.6.
			double rx1=kp*dm/kPnt;
			double ry12=System.Math.Sqrt(rx1);
			// Exchange sort by ascending y over indices 0..kPnt, moving number, x and z with y, so
			// index kPnt ends up as the highest point.
			for (i=0;i<kPnt;i++)
			{
				j=i+1;
				for (k=j;k<kPnt+1;k++)
				{
					if (yPnt[i]>yPnt[k])
					{
						l=nPnt[i]; rx=xPnt[i]; ry=yPnt[i]; rz=zPnt[i];
						nPnt[i]=nPnt[k]; xPnt[i]=xPnt[k]; yPnt[i]=yPnt[k]; zPnt[i]=zPnt[k];
						nPnt[k]=l; xPnt[k]=rx; yPnt[k]=ry; zPnt[k]=rz;
					}
				}
			}
			ry=yPnt[0]+ry12;
			// The sorted points 0..kPnt are renumbered 1..kPnt+1, and these numbers are what the
			// edge and part arrays receive.
			for (i=0;i<kPnt+1;i++)
			{
				j=i+1;
				nPnt[i]=j;
			}
			// The y range is widened by 1 on each side so that strict comparisons against the
			// outer boundaries still take the lowest and highest point.
			ry1=yPnt[0]-1;
			ry2=yPnt[kPnt]+1;
			// Min and max x start from ±9.9999999E+06 and are then widened by 1; they are the ends
			// of every horizontal cut.
			rw1=9.9999999E+06;
			rw2=-rw1;
			for (k=0;k<kPnt+1;k++)
			{
				if (rw1>xPnt[k])
					rw1=xPnt[k];
				if (rw2<xPnt[k])
					rw2=xPnt[k];
			}
			rw1=rw1-1;
			rw2=rw2+1;
// Основные операция
// Формируем массив границ по области определения
			panel.Text = "Wait.....Second Sorting ";
			n=0;
			m=0;
			i=1;
			// yAxis holds band boundaries from index 1 upward; yAxis[1] lies below every point.
			yAxis[i]=ry1;
			k=0;
// Особый случай
// Если точек <= 100
			if (kPnt<=100)
			{
				// Two bands only: the cut starts midway between the two middle points, e.g.
				// between yPnt[4] and yPnt[5] when kPnt = 10.
				k=kPnt/2-1;
				ry=(float)0.5*(yPnt[k]+yPnt[k+1]);
				for (nn=1;nn<kPnt;nn++)
				{
					cnt=0;
					// Moves the cut up to the first y gap wider than 0.008 from index k, so it
					// passes between points: for y = 5.000, 5.002, 6.0 the gaps are 0.002 and
					// 0.998, giving ry = 5.501. The outer loop ends once a pass met no gap below
					// 0.003 before the chosen one.
					for (l=k;l<kPnt;l++)
					{
						rw=yPnt[l+1]-yPnt[l];
						if (rw>0.008000)
						{
							ry=(float)0.5*(yPnt[l]+yPnt[l+1]);
							break;
						}
						if (rw<0.003000)
							cnt++;
					}
					if (cnt==0)
						break;
				}
				i=i+1;
				yAxis[i]=ry;
				j=-1;
				// Every point lies above yAxis[1], so all of them are copied to nt..zt, and j ends
				// as the last filled index.
				for (k=0;k<kPnt+1;k++)
				{
					if (yPnt[k]>yAxis[i-1])
					{
						j++;
						nt[j]=nPnt[k];
						xt[j]=xPnt[k];
						yt[j]=yPnt[k];
						zt[j]=zPnt[k];
					}
				}
			
// Получение массива ребер (3 точки - прямая и две границы)
				x1=rw1;
				y1=ry;
				x2=rw2;
				y2=ry;
				panel.Text = "Wait.....Third Sorting ";
				// BorderX fills h entries of nTre..zTre for the horizontal cut at ry; with none,
				// the method returns before any part is written.
				BorderX(x1, y1, x2, y2, kBord, xBord, yBord, 
				j, nt, xt, yt, zt, 
				out h, nTre, xTre, yTre, zTre, nt1, nt2, xAxis);
				if (h==0)
					return;
// Удаление дальних точек в треугольниках
				TriangRemove(kBord, xBord, yBord, ref h, ref nTre, ref xTre, ref yTre, ref zTre, nt1, nt2, xDop, yDop);
				
// Заполнение массива всех ребер
				m++;
				// ktt[m] counts the entries this cut adds; kt1/kt2 later give the first and last
				// nTin index of each cut.
				ktt[m]=h;
				for (i=1;i<=h;i++)
				{
					kTin=kTin+1;
					nTin[kTin]=nTre[i];
					xTin[kTin]=xTre[i];
					yTin[kTin]=yTre[i];
					zTin[kTin]=zTre[i];
				}
			
				i=3;
				yAxis[i]=ry2;
				kt1[1]=1;
				kt2[1]=ktt[1];

// Выделение точек под границей и формирование допольнительного массива
				for (l=1;l<3;l++)
				{
					x1=rw1;
					x2=rw2;
					if (l==1)
					{
						y1=ry1;
						y2=ry;
					}
					if (l==2)
					{
						y1=ry;
						y2=ry2;
					}
					cnt=0;
					for (k=0;k<j+1;k++)
					{
						if (yt[k]>y1 && yt[k]<y2)
						{
							cnt++;
							n++;
							nTch[n]=nt[k];
							xTch[n]=xt[k];
							yTch[n]=yt[k];
							zTch[n]=zt[k];
						}
					}
					kPart=kPart+1;
					nPart[kPart]=cnt;
					xPart1[kPart]=x1;
					yPart1[kPart]=y1;
					xPart2[kPart]=x2;
					yPart2[kPart]=y2;
				}
				// Нумерация отрезков
				kPart1[1]=1;
				kPart2[1]=nPart[1];
				kPart1[2]=kPart2[1]+1;
				kPart2[2]=kPart2[1]+nPart[2];
				return;
			}
			// Если точек > 100
			// Деление на области 
			ry=yPnt[0];
			do
			{
				i=i+1;
				ry=ry+ry12;
				yAxis[i]=ry;
			}
			while (ry<yPnt[kPnt]);
			yAxis[i]=ry2;
			// Counts points up to the second-last boundary; if fewer than five lie above it, that
			// boundary gives way to ry2 and the top two bands merge.
			k=0;
			for (l=0;l<kPnt;l++)
			{
				if (yPnt[l]>yAxis[i-1])
					break;
				k++;
			}
			cnt=kPnt-k;
			if (cnt<5)
			{
				i=i-1;
				yAxis[i]=ry2;
			}
// Сдвигаем координаты, которые лежат на границе выделенной области
			for (k=2;k<i;k++)
			{			
				yy=yAxis[k-1];
				zz=yAxis[k+1];
				ry=yAxis[k];
				for (l=1;l<kPnt;l++)
				{
					if (yPnt[l]>yy && yPnt[l]<zz)
					{
						rw=yPnt[l]-ry;
						if (System.Math.Abs(rw)>0.003)
							continue;
						if (System.Math.Abs(rw)<0.003)
						{
							if (rw>=0)
								yPnt[l]=ry+0.002500;
							if (rw<0)
								yPnt[l]=ry-0.002500;
						}
					}
				}
			}
		// Основной цикл, выделение точек выделенной области 
			for (k=2;k<i;k++)
			{
				yy=yAxis[k-1];
				zz=yAxis[k+1];
				ry=yAxis[k];
				j=-1;
				for (l=0;l<kPnt+1;l++)
				{
					if (yPnt[l]>zz)
						break;
					if (yPnt[l]>yy && yPnt[l]<zz)
					{
						j++;
						nt[j]=nPnt[l];
						xt[j]=xPnt[l];
						yt[j]=yPnt[l];
						zt[j]=zPnt[l];
					}
				}
// Получение массива ребер (3 точки - прямая и две границы)
				x1=rw1;
				y1=ry;
				x2=rw2;
				y2=ry;
				panel.Text = "Wait.....Points Sorting "+String.Format("{0}",k);
				BorderX(x1, y1, x2, y2, kBord, xBord, yBord, 
				j, nt, xt, yt, zt, 
				out h, nTre, xTre, yTre, zTre, nt1, nt2, xAxis);
				// A cut with h = 0 adds no ktt entry, so m counts only cuts that produced entries.
				if (h!=0)
				{
					// Удаление дальних точек в треугольниках
					TriangRemove(kBord, xBord, yBord, ref h, ref nTre, ref xTre, ref yTre, ref zTre, nt1, nt2, xDop, yDop);
				// Заполнение массива всех ребер
					m++;
					ktt[m]=h;
					for (j=1;j<h+1;j++)
					{
						kTin=kTin+1;
						nTin[kTin]=nTre[j];
						xTin[kTin]=xTre[j];
						yTin[kTin]=yTre[j];
						zTin[kTin]=zTre[j];
					}
				}
			}

// Смещение ребер
			kt1[1]=1;
			kt2[1]=ktt[1];
			if (m>1)
			{
				for (j=2;j<m+1;j++)
				{
					kt1[j]=kt2[j-1]+1;
					kt2[j]=kt2[j-1]+ktt[j];
				}
			}
			// Выделение точек под границей и формирование допольнительного массива
			for (k=2;k<i+1;k++)
			{
				j=-1;
				ry1=9.9999999E+06;
				ry2=-ry1;
				for (l=0;l<kPnt+1;l++)
				{
					if (yPnt[l]>yAxis[k-1] && yPnt[l]<yAxis[k])
					{
						j++;
						nt[j]=nPnt[l];
						xt[j]=xPnt[l];
						yt[j]=yPnt[l];
						zt[j]=zPnt[l];
						if (xPnt[l]<ry1)
							ry1=xPnt[l];
						if (xPnt[l]>ry2)
							ry2=xPnt[l];
					}
				}
				ry1=ry1-1;
				ry2=ry2+1;
				// j is the band's point count minus one. j = 100 gives d = 1 with remainder 40 >
				// 30, so d = 2; j = 149 gives d = 2 with remainder 29, so it stays 2.
				d=j/kp;
				c=j-d*kp;
				dm=(float)kp/2;
				if (c>dm)
					d++;
				// With zero or one column, the whole band becomes one part bounded by its own x
				// range.
				if (d==0 || d==1)
				{
					cnt=0;
					for (l=0;l<j+1;l++)
					{
						cnt++;
						n++;
						nTch[n]=nt[l];
						xTch[n]=xt[l];
						yTch[n]=yt[l];
						zTch[n]=zt[l];
					}
					kPart=kPart+1;
					nPart[kPart]=cnt;
					xPart1[kPart]=ry1;
					yPart1[kPart]=yAxis[k-1];
					xPart2[kPart]=ry2;
					yPart2[kPart]=yAxis[k];
				} // Только одна колонка на данном участке
				else
				{
		// Сортируем точки по возрастанию x
					for (l=0;l<j;l++)
					{
						nn=l+1;
						for (m=nn;m<j+1;m++)
						{
							if (xt[l]>xt[m])
							{
								c=nt[l]; rx=xt[l]; ry=yt[l]; rz=zt[l];
								nt[l]=nt[m]; xt[l]=xt[m]; yt[l]=yt[m]; zt[l]=zt[m];
								nt[m]=c; xt[m]=rx; yt[m]=ry; zt[m]=rz;
							}
						}
					}
					// Closed rectangle over the band and the full x range; a border segment is
					// kept in nt2 by its end index when in_out finds either end inside.
					xx0[0]=rw1; yy0[0]=yAxis[k-1];
 					xx0[1]=rw1; yy0[1]=yAxis[k];
					xx0[2]=rw2; yy0[2]=yAxis[k];
					xx0[3]=rw2; yy0[3]=yAxis[k-1];
					xx0[4]=xx0[0]; yy0[4]=yy0[0];
					r=0;
					v=0;
					w=0;
					for (l=1;l<kBord+1;l++)
					{
						v=in_out(4, ref xx0, ref yy0, xBord[l-1], yBord[l-1]);
						w=in_out(4, ref xx0, ref yy0, xBord[l], yBord[l]);
						if (v>0 || w>0)
						{
							r++;
							nt2[r]=l;
						}
					}
					// q points per column, with pos stepping through the x-sorted points; the last
					// column runs from the previous cut to ry2 and ends the loop.
					q=j/d;
					xx=ry1;
					pos=0;
					for (nn=1;nn<d+1;nn++)
					{
						y1=yAxis[k-1];
						y2=yAxis[k];
						if (nn==d)
						{
							x1=xx;
							x2=ry2;
							cnt=0;
							for (t=0;t<j+1;t++)
							{
								if (xt[t]>x1 && xt[t]<x2)
								{
									cnt++;
									n++;
									nTch[n]=nt[t];
									xTch[n]=xt[t];
									yTch[n]=yt[t];
									zTch[n]=zt[t];
								}
							}
							kPart=kPart+1;
							nPart[kPart]=cnt;
							xPart1[kPart]=x1;
							yPart1[kPart]=y1;
							xPart2[kPart]=x2;
							yPart2[kPart]=y2;
							break;
						}
						p=0;
						ns=0;
						l=0;

						pos=pos+q;
						// The vertical cut starts between xt[pos] and xt[pos+1] and moves right to
						// the first x gap above 0.008, as in the y case.
						rx=0.5*(xt[pos]+xt[pos+1]);
						for (m=1;m<j;m++)
						{
							cnt=0;
							for (t=pos;t<j;t++)
							{
								rt=xt[t+1]-xt[t];
								if (rt>0.008000)
								{
									rx=0.5*(xt[t]+xt[t+1]);
									break;
								}
								if (rt<0.003000)
									cnt++;
							}
							if (cnt==0)
								break;
						}			
						// x1 is the previous cut or the band's left edge, x2 is this cut, and xx
						// carries x2 to the next column.
						x1=xx;
						xx=rx;
						x2=rx;
						// A TwoLine result with rx or ry equal to zero counts as no crossing.
						if (r>0)
						{
							for (t=1;t<r+1;t++)
							{
								w=nt2[t];
								v=w-1;
								xb1=xBord[v];
								yb1=yBord[v];
								xb2=xBord[w];
								yb2=yBord[w];
								TwoLine(x2, y1, xb1, yb1, x2, y2, xb2, yb2, out rx, out ry, 1);
								if (rx!=0 && ry!=0)
								{
									p++;
									ax3m[p]=rx;
									ay3m[p]=ry;
									xc3[p]=xb1;
									yc3[p]=yb1;
									bx3m[p]=xb2;
									by3m[p]=yb2;
								}
							}
						}
						// Bottom band: the lower end is the highest border crossing, and the upper
						// end is the lowest crossing with the edges of the cut above (kt range
						// k-1), which FindSection writes into the same buffers.
						if (k==2)
						{
							x=kt1[k-1];
							y=kt2[k-1];
							ns=0;
							if (p>0)
							{
								rt=0;
								cnt=0;
								for (t=1;t<p+1;t++)
								{
									rw=ay3m[t]-y1;
									if (rw>rt)
									{
										rt=rw;
										cnt=t;
									}
								}
								ns++;
								xt3[ns]=ax3m[cnt];
								yt3[ns]=ay3m[cnt];
								xp3[ns]=xc3[cnt];
								yp3[ns]=yc3[cnt];
								xq3[ns]=bx3m[cnt];
								yq3[ns]=by3m[cnt];
							}
							h=0;
							for (t=x;t<y+1;t++)
							{
								h++;
								nTre[h]=nTin[t];
								xTre[h]=xTin[t];
								yTre[h]=yTin[t];
								zTre[h]=zTin[t];
							}
							FindSection(x2, y1, x2, y2, h, xTre, yTre, out l, ax3m, ay3m, xc3, yc3, bx3m, by3m);
							if (l>0)
							{
								rt=9.9999999E+06;
								cnt=0;
								for (t=1;t<l+1;t++)
								{
									rw=ay3m[t]-y1;
									if (rw<rt)
									{
										rt=rw;
										cnt=t;
									}
								}
								ns++;
								xt3[ns]=ax3m[cnt];
								yt3[ns]=ay3m[cnt];
								xp3[ns]=xc3[cnt];
								yp3[ns]=yc3[cnt];
								xq3[ns]=bx3m[cnt];
								yq3[ns]=by3m[cnt];
							}
						}
						// Middle band: the lower end is the highest crossing with the edges of the
						// cut below (kt range k-2), copied into slot 1, and the upper end is the
						// lowest crossing with the cut above.
						if (k>2 && k<i)
						{
							x=kt1[k-1];
							y=kt2[k-1];
							v=kt1[k-2];
							w=kt2[k-2];
							ns=0;
							h=0;
							for (t=v;t<w+1;t++)
							{
								h++;
								nTre[h]=nTin[t];
								xTre[h]=xTin[t];
								yTre[h]=yTin[t];
								zTre[h]=zTin[t];
							}
							FindSection(x2, y1, x2, y2, h, xTre, yTre, out l, xt3, yt3, xp3, yp3, xq3, yq3);
							if (l>0)
							{
								rt=0;
								cnt=0;
								for (t=1;t<l+1;t++)
								{
									rw=yt3[t]-y1;
									if (rw>rt)
									{
										rt=rw;
										cnt=t;
									}
								}
								ns++;
								xt3[ns]=xt3[cnt];
								yt3[ns]=yt3[cnt];
								xp3[ns]=xp3[cnt];
								yp3[ns]=yp3[cnt];
								xq3[ns]=xq3[cnt];
								yq3[ns]=yq3[cnt];
							}
							h=0;
							for (t=x;t<y+1;t++)
							{
								h++;
								nTre[h]=nTin[t];
								xTre[h]=xTin[t];
								yTre[h]=yTin[t];
								zTre[h]=zTin[t];
							}
							FindSection(x2, y1, x2, y2, h, xTre, yTre, out l, ax3m, ay3m, xc3, yc3, bx3m, by3m);
							if (l>0)
							{
								rt=9.9999999E+06;
								cnt=0;
								for (t=1;t<l+1;t++)
								{
									rw=ay3m[t]-y1;
									if (rw<rt)
									{
										rt=rw;
										cnt=t;
									}
								}
								ns++;
								xt3[ns]=ax3m[cnt];
								yt3[ns]=ay3m[cnt];
								xp3[ns]=xc3[cnt];
								yp3[ns]=yc3[cnt];
								xq3[ns]=bx3m[cnt];
								yq3[ns]=by3m[cnt];
							}
						}
						// Top band: the lower end comes from the cut below, and the upper end is
						// the lowest of the border crossings.
						if (k==i)
						{
							v=kt1[k-2];
							w=kt2[k-2];
							ns=0;
							h=0;
							for (t=v;t<w+1;t++)
							{
								h++;
								nTre[h]=nTin[t];
								xTre[h]=xTin[t];
								yTre[h]=yTin[t];
								zTre[h]=zTin[t];
							}
							FindSection(x2, y1, x2, y2, h, xTre, yTre, out l, xt3, yt3, xp3, yp3, xq3, yq3);
							if (l>0)
							{
								rt=0;
								cnt=0;
								for (t=1;t<l+1;t++)
								{
									rw=yt3[t]-y1;
									if (rw>rt)
									{
										rt=rw;
										cnt=t;
									}
								}
								ns++;
								xt3[ns]=xt3[cnt];
								yt3[ns]=yt3[cnt];
								xp3[ns]=xp3[cnt];
								yp3[ns]=yp3[cnt];
								xq3[ns]=xq3[cnt];
								yq3[ns]=yq3[cnt];
							}
							if (p>0)
							{
								rt=9.9999999E+06;
								cnt=0;
								for (t=1;t<p+1;t++)
								{
									rw=ay3m[t]-y1;
									if (rw<rt)
									{
										rt=rw;
										cnt=t;
									}
								}
								ns++;
								xt3[ns]=ax3m[cnt];
								yt3[ns]=ay3m[cnt];
								xp3[ns]=xc3[cnt];
								yp3[ns]=yc3[cnt];
								xq3[ns]=bx3m[cnt];
								yq3[ns]=by3m[cnt];
							}
						}
						// With only one end found, the first entry of the ax3m buffers supplies
						// the other, placed so that slot 1 stays the lower end.
						if (ns==1 && p>0)
						{
							rx=ax3m[1];
							ry=ay3m[1];
							xb1=xc3[1];
							yb1=yc3[1];
							xb2=bx3m[1];
							yb2=by3m[1];
							rt=yt3[1];
							if (ry>rt)
							{
								ns++;
								xt3[ns]=rx;
								yt3[ns]=ry;
								xp3[ns]=xb1;
								yp3[ns]=yb1;
								xq3[ns]=xb2;
								yq3[ns]=yb2;
							}
							if (rt>ry)
							{
								ns++;
								ax3m[ns]=xt3[1];
								ay3m[ns]=yt3[1];
								xc3[ns]=xp3[1];
								yc3[ns]=yp3[1];
								bx3m[ns]=xq3[1];
								by3m[ns]=yq3[1];
								for (t=1;t<ns+1;t++)
								{
									xt3[t]=ax3m[t];
									yt3[t]=ay3m[t];
									xp3[t]=xc3[t];
									yp3[t]=yc3[t];
									xq3[t]=bx3m[t];
									yq3[t]=by3m[t];
								}
							}
						}
						if (ns>=2)
						{
							p=ns;
							for (t=1;t<p+1;t++)
							{
								// Segment ends are matched to band points within 0.003 to take
								// their number and z; an unmatched end keeps what np3..zq3 held
								// before.
								for (m=0;m<j+1;m++)
								{
									dx=xp3[t]-xt[m];
									dy=yp3[t]-yt[m];
									dist=System.Math.Sqrt(dx*dx+dy*dy);
									if (dist<0.003)
									{
										np3[t]=nt[m];
										zp3[t]=zt[m];
									}
									dx=xq3[t]-xt[m];
									dy=yq3[t]-yt[m];
									dist=System.Math.Sqrt(dx*dx+dy*dy);
									if (dist<0.003)
									{
										nq3[t]=nt[m];
										zq3[t]=zt[m];
									}
								}
							}
							dist=System.Math.Abs(yt3[1]-yt3[2]);
							// BorderY runs only when the ends are at least 0.003 apart and the
							// lower one comes first. A column that fails this adds neither edges
							// nor a part, so its points are never copied to nTch.
							if (dist>=0.003000 && yt3[1]<=yt3[2])
							{
								panel.Text = "Wait.....Points Sorting "+String.Format("{0}",k);
								BorderY(x1, y1, x2, y2, j, nt, xt, yt, zt, 
								out h, nTre, xTre, yTre, zTre, nt1, p, xt3, yt3, np3, xp3, yp3, zp3, nq3, xq3, yq3, zq3);
								if (h>0)
								{
									for (t=1;t<h+1;t++)
									{
										kTin=kTin+1;
										nTin[kTin]=nTre[t];
										xTin[kTin]=xTre[t];
										yTin[kTin]=yTre[t];
										zTin[kTin]=zTre[t];
									}
								}
								cnt=0;
								for (t=0;t<j+1;t++)
								{
									if (xt[t]>x1 && xt[t]<x2)
									{
										cnt++;
										n++;
										nTch[n]=nt[t];
										xTch[n]=xt[t];
										yTch[n]=yt[t];
										zTch[n]=zt[t];
									}
								}
								kPart=kPart+1;
								nPart[kPart]=cnt;
								xPart1[kPart]=x1;
								yPart1[kPart]=y1;
								xPart2[kPart]=x2;
								yPart2[kPart]=y2;
							}
						}
					}
				}
			}
// Нумерация отрезков
			kPart1[1]=1;
			kPart2[1]=nPart[1];
			if (kPart>1)
			{
				for (i=2;i<kPart+1;i++)
				{
					kPart1[i]=kPart2[i-1]+1;
					kPart2[i]=kPart2[i-1]+nPart[i];
				}
			}
		}
		/// <summary>
		/// For each line k, copies its points k1[k]..k2[k] into nameDop..zDop from index 1, and
		/// AddVertex returns n vertices in xWork..zWork for radius rRadLine[k]. These are appended
		/// to the vert arrays with names v1, v2, … numbered in one sequence across lines, and
		/// kVertex ends as the total.
		/// </summary>
		public static void VertexPlus(double sDist, int kLine, double[] rRadLine, int[] k1, int[] k2, string[] nameLin, double[] xLin, double[] yLin, double[] zLin,
									 int kPnt, double[] xPnt, double[] yPnt, double[] zPnt, double[] xWork, double[] yWork, double[] zWork, double[] pWork, double[] rWork, 
									 string[] nameDop, double[] xDop, double[] yDop, double[] zDop, double[] xPik, double[] yPik, double[] zPik, 
									 out int kVertex, string[] nameVert, double[] xVert, double[] yVert, double[] zVert)
		{
			int m=0;
			int j,k;
			int n=m, kk=m, l=m, first=m, last=m;
			double range=0.000000E+00;
// Начальная инициализация
			kVertex=0;
			for (k=1;k<kLine+1;k++)
			{
				range=rRadLine[k];
				first=k1[k];
				last=k2[k];
				j=0;
				for (l=first;l<last+1;l++)
				{
					j++;
					nameDop[j]=nameLin[l];
					xDop[j]=xLin[l];
					yDop[j]=yLin[l];
					zDop[j]=zLin[l];
				}
				AddVertex(sDist, j, nameDop, xDop, yDop, zDop, range, kPnt, xPnt, yPnt, zPnt,
						  out n, xWork, yWork, zWork, xPik, yPik, zPik);
				if (n>0)
				{
					for (j=1;j<n+1;j++)
					{
						kVertex=kVertex+1;
						kk=kk+1;
						String ss = "v";
							ss +=  String.Format("{0}",kk);
						nameVert[kVertex]=ss;
						xVert[kVertex]=xWork[j];
						yVert[kVertex]=yWork[j];
						zVert[kVertex]=zWork[j];
					}
				}
			}
		}
	
		
		public static void DistanceMining(int kLine, int[] nCode, int[] k1, int[] k2, double[] xLin, double[] yLin, double[] zLin, out double sDist, double[] rd)
		{
// Инициализация
			sDist=0;
			int i, j, k, l, m, n, kk=0;
			double rr, rw, dist, dmin;
// Нахождение всех расстояний
			for (i=1;i<=kLine;i++)
			{
				k=k1[i];
				l=k2[i];
// точка на линии
				for (j=k;j<l+1;j++)
				{
					dmin=9.9999999E+06;
					for (m=1;m<kLine+1;m++)
					{
						if (i!=m)
						{
							n=k1[m];
							// k is reused here, but the loop over j is bounded by l, so the points
							// visited on line i do not change.
							k=k2[m];
// точка на линии
							for (int p=n;p<k+1;p++)
							{
								rr=xLin[j]-xLin[p];
								rw=yLin[j]-yLin[p];
								dist=System.Math.Sqrt(rr*rr+rw*rw);
								if (dist<dmin)
									dmin=dist;
							}
						}
					}
					kk=kk+1;
					rd[kk]=dmin;
				}
			}
// Сортировка радиусов
			for (i=1;i<kk;i++)
			{
				l=i+1;
				for (j=l;j<=kk;j++)
				{
					if (rd[i]>rd[j])
					{
						dist=rd[i];
						rd[i]=rd[j];
						rd[j]=dist;
					}
				}
			}
// Выбор среднего радиуса 
			n=(kk+1)/2;
			sDist=rd[n];
		}
	}
}
