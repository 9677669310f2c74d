/*
 * Photogrammetric routines for one or two images, plus a point-drawing routine and two conversion
 * helpers. InverseResection iterates a least-squares adjustment: it builds normal equations per
 * control point with FormMatrix, solves them with Minv and Gmprd, and adds the corrections to the
 * camera position and angles. DirectResection intersects rays from two camera stations to get
 * ground coordinates. Fiducial calls StereoMark to put fiducial marks into numbered slots, derives
 * offsets from them with TwoLine, and shifts the measured coordinates. GeoDraw paints points,
 * symbols and labels, and GradToRad and Scale_PrevPrint convert angles and print-preview sizes.
 * All point arrays are indexed from 1, except in GeoDraw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace GeneralDll
{
	public partial class SurveyGeometry
	{
		public static void InverseResection(double fk, int kt, ref double[] x, ref double[] y, ref double[] z,
			double[] xt, double[] yt, ref double e1, ref double e2, ref double e3, ref double xs,
			ref double ys, ref double zs, out double ee1, out double ee2, out double ee3,
			out double xss, out double yss, out double zss, out int kpr)
		{
			double[] a = new double[10];
			double[] b = new double[10];
			double[] c = new double[40];
			int[] d = new int[10];
			int[] e = new int[10];
			int h,j,k,l;
			double m,n,p,q,r,v,w,aa,ab,ac,ad,ae,af,ag,ah,ai,aj,ak,al,am,an,ao,ap,aq,ar,aaS;
			ee1=0; ee2=0;ee3=0;xss=0;yss=0;zss=0;kpr=0;

			// Each array is passed to doubleArray with maxt, and kt is then checked against the
			// resulting maxt. If kt exceeds it, a message is shown and the method returns with all
			// outputs left at zero.
			int maxt = 999999;
			doubleArray(x,ref maxt);
			doubleArray(y,ref maxt);
			doubleArray(z,ref maxt);
			doubleArray(xt,ref maxt);
			doubleArray(xt,ref maxt);

			if(kt > maxt)
			{
				MessageBox.Show("Index array InverseResection"); return;
			}
			// Only x and y are moved to their centroid; z stays as given. For example, x[1]=100
			// and x[2]=200 give ar=150 and shifted values -50 and 50. The camera x and y move by
			// the same amount, so the adjustment runs in the shifted frame.
			ar=0; aaS=0;
			for(k=1; k<=kt; k++)
			{
				ar=ar+x[k];
				aaS=aaS+y[k];
			}
			ar=ar/kt; aaS=aaS/kt;
			for(k=1; k<=kt; k++)
			{
				x[k]=x[k]-ar;
				y[k]=y[k]-aaS;
			}
			xs=xs-ar;
			ys=ys-aaS;

			ee1=0;
			ee2=0;
			ee3=0;
			xss=xs;
			yss=ys;
			zss=zs;
			kpr=0;
			// At most 20 Gauss-Newton passes are made, and kpr records how many ran. The sums in b
			// and c must be cleared at the start of each pass, or the normal equations of earlier
			// passes would pile up.
			for(h=1; h<=20; h++)
			{
				kpr=h;
				for(j=1; j<=9; j++)
				{
					b[j]=0;
				}
				for(j=1; j<=39; j++)
				{
					c[j]=0;
				}
				DirCosin(e1, e2, e3, out ad, out ae, out af, out ag, out ah, out ai, out aj, out ak, out al);
				for(k=1; k<=kt; k++)
				{
					m=x[k]-xs;
					n=y[k]-ys;
					p=z[k]-zs;

					// Rotated components of the point-to-camera vector give the computed image
					// coordinates ab (x) and ac (y), scaled by -fk over the depth term aa.
					w=ad*m+ag*n+aj*p;
					aa=af*m+ai*n+al*p;
					ab=-fk*w/aa;
					w=ae*m+ah*n+ak*p;
					ac=-fk*w/aa;

					// a[1..6] holds one observation row: partials for the three position and three
					// angle unknowns. q is the computed image x minus the measured image x, and
					// FormMatrix adds the row to c and b.
					a[1]=(ad*fk+af*xt[k])/aa;
					a[2]=(ag*fk+ai*xt[k])/aa;
					a[3]=(aj*fk+al*xt[k])/aa;
					am=fk*(aj*m-ad*p)/aa;
					an=xt[k]*(al*m-af*p)/aa;
					a[4]=am+an;
					am=Math.Sin(e3); an=Math.Cos(e2); ao=Math.Sin(e2); ap=n*ai*ao/(aa*an); aq=n*an/aa;
					a[5]=-fk*am+xt[k]*(ao-ap+aq);
					a[6]=yt[k];
					q=ab-xt[k];
					FormMatrix(a, ref c ,q, ref b, 6, 0.01);
			
					// Same row for the image y observation, with -xt[k] as the partial for the
					// sixth unknown.
					a[1]=(ae*fk+af*yt[k])/aa;
					a[2]=(ah*fk+ai*yt[k])/aa;
					a[3]=(ak*fk+al*yt[k])/aa;
					am=fk*(ak*m-ae*p)/aa;
					an=yt[k]*(al*m-af*p)/aa;
					a[4]=am+an;
					am=Math.Cos(e3); an=Math.Cos(e2); ao=Math.Sin(e2); ap=n*ai*ao/(aa*an); aq=n*an/aa;
					a[5]=-fk*am+yt[k]*(ao-ap+aq);
					a[6]=-xt[k];
					q=ac-yt[k];
					FormMatrix(a, ref c, q, ref b, 6, 0.01);
				}
				// The right-hand side is negated, c is inverted in place, and c times a gives the
				// six corrections in b[1..6].
				for(j=1; j<=6; j++)
				{
					a[j]=-b[j];
				}
				Minv(ref c, 6, out r, ref d, ref e);
				Gmprd(c,a,ref b, 6, 6, 1);
				xs=xs+b[1];
				ys=ys+b[2];
				zs=zs+b[3];
				e1=e1+b[4];
				e2=e2+b[5];
				e3=e3+b[6];

				// The loop stops only when every position correction is at most 0.001 and every
				// angle correction is at most 0.00002. For example, b[1..3]=0.0005 with
				// b[6]=0.00003 still runs another pass.
				l=0;
				for(j=1; j<=3; j++)
				{
					v=b[j];
					if(Math.Abs(v) > 0.001){l=1; break;}
				}
				if(l <= 0)
				{
					l=0;
					for(j=4; j<=6; j++)
					{
						v=b[j];
						if(Math.Abs(v) > 0.00002){l=1; break;}
					}
					if(l == 0){break;}
				}
			}

			// Adds the centroid back to the camera position and to the control points, so the
			// caller's x and y arrays leave in their original frame.
			xs=xs+ar;
			ys=ys+aaS;
			ee1=e1;
			ee2=e2;
			ee3=e3;
			xss=xs;
			yss=ys;
			zss=zs;
			for(k=1; k<=kt; k++)
			{
				x[k]=x[k]+ar;
				y[k]=y[k]+aaS;
			}
			return;
		}

		public static void DirectResection(double fk,double xs1,double ys1,double zs1,
			double e1, double e2, double e3, double xs2, double ys2, double zs2,
			double f1, double f2, double f3, int kt, double[] xl, double[] yl, double[] xp,
			double[] yp, ref double[] x, ref double[] y, ref double[] z)
		{
			double a,b,c,d,e,h,j,k,l,m,n,p,q,r,v,w,aa,ab,ac,ad,ae,af,ag,ah,ai,aj;
			int ak;

			int maxt = 999999;
			doubleArray(xl,ref maxt);
			doubleArray(yl,ref maxt);
			doubleArray(xp,ref maxt);
			doubleArray(yp,ref maxt);
			doubleArray(x,ref maxt);
			doubleArray(y,ref maxt);
			doubleArray(z,ref maxt);

			if(kt > maxt)
			{
				MessageBox.Show("Index array DirectResection");
				return;
			}
			// Only the x and z base components between the two stations are used. aj scales the
			// first ray so that it meets the second one. When ag equals ai, the divisor in aj is
			// zero and the coordinates are not finite.
			ac=xs2-xs1;
			ad=zs2-zs1;
			DirCosin(e1,e2,e3,out a,out b,out c,out d,out e,out h,out j,out k,out l);
			DirCosin(f1,f2,f3,out m,out n,out p,out q,out r,out v,out w,out aa,out ab);
			for(ak=1; ak<=kt; ak++)
			{
				// ag and ah are the ratios of the first image's ray, from its angles; ai is the x
				// ratio of the second image's ray.
				ae=j*xl[ak]+k*yl[ak]-l*fk;
				af=a*xl[ak]+b*yl[ak]-c*fk;
				ag=-fk*af/ae;
				af=d*xl[ak]+e*yl[ak]-h*fk;
				ah=-fk*af/ae;
				ae=w*xp[ak]+aa*yp[ak]-ab*fk;
				af=m*xp[ak]+n*yp[ak]-p*fk;
				ai=-fk*af/ae;
				aj=(ac*fk+ai*ad)/(fk*(ag-ai));
				// Each ground point lies at the first station plus aj times the ray (ag, ah, -fk).
				x[ak]=xs1+aj*ag;
				y[ak]=ys1+aj*ah;
				z[ak]=zs1-aj*fk;
			}
			return;
		}

		public static void Fiducial(int iParam, int k, int kMark, ref double[] x, ref double[]y,
			ref double[] p, ref double[] q)
		{
			int a,b;
			int[] c = new int[10];
			double[] aj = new double[10];
			double[] ak = new double[10];
			double[] al = new double[10];
			double[] am = new double[10];
			double d,e,h,j,l,m,n,r,v,w,z,aa,ab,ac,ad,ae,af,ag,ah,ai;

			a=0;b=0;j=0;h=0;e=0;d=0;
			r=0;n=0;m=0;l=0;
			aa=0;z=0;w=0;v=0;
			ae=0;ad=0;ac=0;ab=0;
			ai=0;ah=0;ag=0;af=0;

			int maxt = 999999;
			doubleArray(x,ref maxt);
			doubleArray(y,ref maxt);
			doubleArray(p,ref maxt);
			doubleArray(q,ref maxt);

			if(k > maxt)
			{
				MessageBox.Show("Index array Fiducial"); return;
			}

			// Only 4 or 8 marks get a centring offset. For any other count, af..ai stay zero and
			// the loop only forms the differences.
			if(kMark == 4 || kMark == 8)
			{
				StereoMark(kMark,x,y,p,q,out a, ref c, ref aj, ref ak, ref al, ref am);
				// aj/ak hold x,y of mark slots 1–4 from StereoMark, and al/am hold the matching
				// p,q. The second set of coordinates is the x,y minus the p,q. With iParam 3 the y
				// value uses the sum ak+am instead, and the difference uses ak alone.
				d=aj[1];
				e=ak[1];
				v=aj[1]-al[1];
				ab=ak[1]-am[1];
				if(iParam == 3)
				{
					e=ak[1]+am[1];
					ab=ak[1];
				}
				h=aj[2];
				j=ak[2];
				w=aj[2]-al[2];
				ac=ak[2]-am[2];
				if(iParam == 3)
				{
					j=ak[2]+am[2];
					ac=ak[2];
				}
				l=aj[3];
				m=ak[3];
				z=aj[3]-al[3];
				ad=ak[3]-am[3];
				if(iParam == 3)
				{
					m=ak[3]+am[3];
					ad=ak[3];
				}
				n=aj[4];
				r=ak[4];
				aa=aj[4]-al[4];
				ae=ak[4]-am[4];
				if(iParam == 3)
				{
					r=ak[4]+am[4];
					ae=ak[4];
				}
				af=0; ag=0;
				b=1;
				// TwoLine is given slots 1 and 3 with slots 2 and 4, and returns af,ag. The second
				// call does the same on the differenced values and returns ah,ai.
				TwoLine(d,e,l,m,h,j,n,r,out af,out ag,b);
				ah=0; ai=0;
				b=1;
				TwoLine(v,ab,z,ad,w,ac,aa,ae,out ah,out ai,b);
			}
			else
			{
				af=0; ag=0; ah=0; ai=0;
			}

			for(int i=1; i<=k; i++)
			{
				// p must be computed before x is shifted, because it uses the raw x. For example,
				// x=10, p=4, af=1 and ah=0.5 give p=5.5 and x=9.
				p[i]=x[i]-p[i];
				x[i]=x[i]-af;
				p[i]=p[i]-ah;

				q[i]=y[i]-q[i];
				y[i]=y[i]-ag;
				q[i]=q[i]-ai;

				// Recombines y and q. For example, y=10, q=3, ag=1 and ai=0.5 first give q=6.5 and
				// y=9, then y=14.5 and q=8.5.
				if(iParam == 3)
				{
					e=y[i];
					ab=q[i];
					y[i]=e+ab-ag;
					q[i]=e-ai;
				}
			}
			return;
		}

		public static void StereoMark(int kMark, double[] x, double[] y, double[] p,double[] q,
			out int kLab, ref int[] nm, ref double[] xm, ref double[] ym, ref double[] pm, ref double[] qm)
		{
			int a,b,c,d,e,h;
			double j,k,l,m,n,r,v,w,z;
			double[] aa = new double[10];
			double[] ab = new double[10];
			double[] ac = new double[10];
			double[] ad = new double[10];

			h=0; e=0; d=0; c=0; b=0; a=0;
			n=0; m=0; l=0;
			z=0; w=0; v=0; r=0;
			// j and k start as sentinels for the minimum and maximum x over the first kMark marks.
			j=9999999; k=-9999999;

			for(a=1; a<=kMark; a++)
			{
				if(x[a] < j){j=x[a];}
				if(x[a] > k){k=x[a];}
			}

			// The x range is split into three open bands, each a quarter of the range wide: around
			// the minimum, around the maximum, and the middle between them.
			l=(k-j)/4;
			e=0;
			for(c=1; c<=3; c++)
			{
				if(c == 1){r=j-l; v=j+l;}
				if(c == 2){r=k-l; v=k+l;}
				if(c == 3){r=j+l; v=k-l;}
				h=0;
				for(a=1; a<=kMark; a++)
				{
					if(x[a] > r && x[a] < v)
					{
						h++;
						aa[h]=x[a];
						ab[h]=y[a];
						ac[h]=p[a];
						ad[h]=q[a];
					}
				}
				if(h == 1)
				{
					if(c == 1 ){e=1; nm[e]=1; xm[e]=aa[1]; ym[e]=ab[1]; pm[e]=ac[1]; qm[e]=ad[1];}
					if(c == 2 ){e=2; nm[e]=2; xm[e]=aa[1]; ym[e]=ab[1]; pm[e]=ac[1]; qm[e]=ad[1];}
				}

				// The points in a band are sorted by ascending y, and their rank then decides the
				// slot.
				if(h > 1)
				{
					for(a=1; a<h; a++)
					{
						d=a+1;
						for(b=d; b<=h; b++)
						{
							if(ab[a] > ab[b])
							{
								m=aa[a];
								n=ab[a];
								w=ac[a];
								z=ad[a];
								aa[a]=aa[b];
								ab[a]=ab[b];
								ac[a]=ac[b];
								ad[a]=ad[b];
								aa[b]=m;
								ab[b]=n;
								ac[b]=w;
								ad[b]=z;
							}
						}
					}

					// In the minimum band, two points go to slots 1 (lower y) and 3. Three points
					// go to 1, 5 and 3 by rising y. e tracks the highest slot assigned.
					if(c == 1)
					{
						if(h == 2)
						{
							nm[1]=1; xm[1]=aa[1]; ym[1]=ab[1]; pm[1]=ac[1]; qm[1]=ad[1];
							e=3; nm[3]=3; xm[3]=aa[2]; ym[3]=ab[2]; pm[3]=ac[2]; qm[3]=ad[2];
						}
						if(h == 3)
						{
							nm[1]=1; xm[1]=aa[1]; ym[1]=ab[1]; pm[1]=ac[1]; qm[1]=ad[1];
							e=5; nm[5]=5; xm[5]=aa[2]; ym[5]=ab[2]; pm[5]=ac[2]; qm[5]=ad[2];
							nm[3]=3; xm[3]=aa[3]; ym[3]=ab[3]; pm[3]=ac[3]; qm[3]=ad[3];
						}
					}

					// In the maximum band, the order is reversed: two points go to slots 2 (higher
					// y) and 4. Three points go to 2, 6 and 4 by falling y.
					if(c == 2)
					{
						if(h == 2)
						{
							nm[2]=2; xm[2]=aa[2]; ym[2]=ab[2]; pm[2]=ac[2]; qm[2]=ad[2];
							e=4; nm[4]=4; xm[4]=aa[1]; ym[4]=ab[1]; pm[4]=ac[1]; qm[4]=ad[1];
						}
						if(h == 3)
						{
							nm[2]=2; xm[2]=aa[3]; ym[2]=ab[3]; pm[2]=ac[3]; qm[2]=ad[3];
							e=6; nm[6]=6; xm[6]=aa[2]; ym[6]=ab[2]; pm[6]=ac[2]; qm[6]=ad[2];
							nm[4]=4; xm[4]=aa[1]; ym[4]=ab[1]; pm[4]=ac[1]; qm[4]=ad[1];
						}
					}

					// Middle points are placed only in pairs. After one point on the maximum side
					// (e=2) they fill slots 3 and 4; after three (e=6) they fill slots 7 and 8.
					// For example, marks at x=0,0,100,100 give slots 1,3 then 2,4 and kLab=4.
					if(c == 3)
					{
						if(h == 2)
						{
							if(e == 2)
							{
								nm[3]=3; xm[3]=aa[1]; ym[3]=ab[1]; pm[3]=ac[1]; qm[3]=ad[1];
								e=4; nm[4]=4; xm[4]=aa[2]; ym[4]=ab[2]; pm[4]=ac[2]; qm[4]=ad[2];
							}
							if(e == 6)
							{
								nm[7]=7; xm[7]=aa[1]; ym[7]=ab[1]; pm[7]=ac[1]; qm[7]=ad[1];
								e=8; nm[8]=8; xm[8]=aa[2]; ym[8]=ab[2]; pm[8]=ac[2]; qm[8]=ad[2];
							}
						}
					}
				}
			}
			kLab=e;
		}

		public static void GeoDraw(PaintEventArgs e, int iParam, int kPnt, string [] namePnt,
			double[] xPnt, double[] yPnt, double[] zPnt, double[] xPntInscr, double[] yPntInscr,
			int[] iHorVerPnt, int kGeo, string[] nameGeo, double scaleWin, double xBeg,
			double yBeg, int xWin, int yWin, int kSymb, int[] nSign1, int[] nSign2,
			int[] nCode1, int[] nCode2, int[] nColor, SolidBrush[] brCol, Pen[] pnCol)
		{
			Graphics g = e.Graphics;
			string aa="",bb="";
			int a=0,b=0,c=0;
			int nSize = 6;
			int nSizeDelta = 10;
			int nSym = 0;
			int nCl = 0;
			int nFlag = 0;
			int nSizeSign = 4;

			// The point loop runs from 0 to kPnt inclusive, so each point array needs kPnt+1
			// entries. nameGeo is read from 1 to kGeo.
			if(kPnt <= 0) return;

			SolidBrush brBlack = new SolidBrush(Color.Black);
			SolidBrush brSym = new SolidBrush(Color.Black);
			// brSym and pn2 are later replaced by entries of brCol and pnCol. The *Own copies keep
			// the objects created here, so the finally block disposes only those and not the
			// caller's brushes and pens.
			SolidBrush brSymOwn = brSym;

			SolidBrush brRed = new SolidBrush(Color.Red);
			Pen pn2 = new Pen(Color.Black);
			Pen pn2Own = pn2;
			pn2.Width=1;
			Pen pnWhite = new Pen(Color.White);
			Font fntBold = new Font("Bold",nSize);

			try
			{
			for(int n=0; n<=kPnt; n++)
			{
				nFlag=0;
				// nFlag becomes 1 when the point's name appears in nameGeo. Such points get a
				// larger red square and red labels.
				if(kGeo > 0)
				{
					for(int j=1; j<=kGeo; j++)
					{
						if(namePnt[n] == nameGeo[j])
						{
							nFlag=nFlag+1;
							break;
						}
					}
				}
				if(double.IsNaN(xPnt[n]) || double.IsNaN(yPnt[n]))
				{
					MessageBox.Show("Check Data"); return;
				}
				XYtoWIN(xPnt[n],yPnt[n],scaleWin,xBeg,yBeg,xWin,yWin, out a, out b);
				// A window position of (0,0) from XYtoWIN is taken as not visible, and the point
				// is skipped.
				if(a != 0 || b != 0)
				{
				if(nFlag == 0)
					{
						g.FillRectangle(brBlack, a-nSizeSign/2,b-nSizeSign/2,nSizeSign,nSizeSign);
					}
					if(nFlag > 0)
					{
						g.FillRectangle(brRed, a-nSize/2,b-nSize/2,nSize,nSize);
						g.DrawRectangle(pnWhite, a-1,b-1,2,2);
					}

				
					nCl=0;
					if(nCode1[n] > 0)
					{
						// A code with no matching symbol (nSym < 0) is counted in c and its name
						// added to bb. Otherwise the symbol is drawn 10 pixels above the point in
						// its color, and that color sets the pen width of the caller's pen to 1.
						SelPntCode(nCode1[n], kSymb, nSign1, nSign2, out nSym);
						if(nSym < 0)
						{
							c=c+1; bb=bb+namePnt[n]+",";
						}
						if(nSym >= 0)
						{
							nCl=nColor[nSym];
							brSym=brCol[nCl]; pn2=pnCol[nCl]; pn2.Width=1;
							DrawSymbol(nSym, a,b-nSizeDelta,e, brSym, pn2);
						}
					}

					if(nCode2[n] > 0)
					{
						SelPntCode(nCode2[n], kSymb, nSign1, nSign2, out nSym);
						if(nSym < 0)
						{
							c=c+1; bb=bb+namePnt[n]+",";
						}
						if(nSym >= 0)
						{
							nCl=nColor[nSym];
							brSym=brCol[nCl]; pn2=pnCol[nCl]; pn2.Width=1;
							DrawSymbol(nSym, a,b-nSizeDelta,e, brSym, pn2);
						}
					}

					// iParam 0 labels the point with its name. A positive iParam labels it with z
					// to two decimals, which is skipped when z is 0. The label is offset nSize (6)
					// pixels when a colored symbol was drawn and nSize/2 (3) pixels otherwise. A
					// positive iHorVerPnt draws it rotated 270 degrees.
					if(iParam == 0)
					{
						if(double.IsNaN(xPntInscr[n]) || double.IsNaN(yPntInscr[n]))
						{
							MessageBox.Show("Check Data");  return;
						}
						XYtoWIN(xPntInscr[n],yPntInscr[n],scaleWin,xBeg,yBeg,xWin,yWin,out a, out b);
						if(a == 0 && b == 0){continue;}
						if(nCl > 0)
						{
							if(nFlag == 0)
							{
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(namePnt[n], fntBold,brBlack,
										a+nSize, b-nSize+2);
								}
				
								if(iHorVerPnt[n] > 0)
								{
									RotText(e, namePnt[n], a, b-(nSize/2), nSize, 270, brBlack, 0);
								}
							}
							if(nFlag > 0)
							{
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(namePnt[n], fntBold,brRed,
										a+nSize, b-nSize+2);
								}
				
								if(iHorVerPnt[n] > 0)
								{
									RotText(e, namePnt[n], a, b-(nSize/2), nSize, 270, brRed, 0);
								}
							}
						}

// if no color symbol:
						if(nCl == 0)
						{
							if(nFlag == 0)
							{
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(namePnt[n], fntBold,brBlack,
										a+nSize/2, b-nSize+2);
								}
				
								if(iHorVerPnt[n] > 0)
								{
									RotText(e, namePnt[n], a, b-(nSize/2), nSize, 270, brBlack, 0);
								}
							}
							if(nFlag > 0)
							{
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(namePnt[n], fntBold,brRed,
										a+nSize/2, b-nSize+2);
								}
				
								if(iHorVerPnt[n] > 0)
								{
									RotText(e, namePnt[n], a, b-(nSize/2), nSize, 270, brRed, 0);
								}
							}
						}
					}

					if(iParam > 0)
					{
						if(double.IsNaN(xPntInscr[n]) || double.IsNaN(yPntInscr[n]))
						{
							MessageBox.Show("Check Data"); return;
						}
						XYtoWIN(xPntInscr[n],yPntInscr[n],scaleWin,xBeg,yBeg,xWin,yWin,out a, out b);
						if(a == 0 && b == 0){continue;}
						aa=string.Format("{0:F2}",zPnt[n]);
						if(nCl > 0)
						{
							if(nFlag == 0 && zPnt[n] != 0)
							{
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(aa, fntBold,brBlack,
										a+nSize, b-nSize+2);
								}
				
								if(iHorVerPnt[n] > 0)
								{
									RotText(e, aa, a, b-(nSize/2), nSize, 270, brBlack, 0);
								}
							}
							if(nFlag > 0 && zPnt[n] != 0)
							{
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(aa, fntBold,brRed,
										a+nSize, b-nSize+2);
								}
				
								if(iHorVerPnt[n] > 0)
								{
									RotText(e, aa, a, b-(nSize/2), nSize, 270, brRed, 0);
								}
							}
						}

// if no color symbol:
						if(nCl == 0)
						{
							if(nFlag == 0 && zPnt[n] != 0)
							{
				
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(aa, fntBold,brBlack,
										a+nSize/2, b-nSize+2);
								}

								if(iHorVerPnt[n] > 0)
								{
									RotText(e, aa, a, b-(nSize/2), nSize, 270, brBlack, 0);
								}
							}
							if(nFlag > 0 && zPnt[n] != 0)
							{
				
								if(iHorVerPnt[n] == 0)
								{
									g.DrawString(aa, fntBold,brRed,
										a+nSize/2, b-nSize+2);
								}

								if(iHorVerPnt[n] > 0)
								{
									RotText(e, aa, a, b-(nSize/2), nSize, 270, brRed, 0);
								}
							}
						}
					}
				}
			}
			}
			finally
			{
				brBlack.Dispose();
				brSymOwn.Dispose();
				brRed.Dispose();
				pn2Own.Dispose();
				pnWhite.Dispose();
				fntBold.Dispose();
			}
		}

		/// <summary>
		/// The input is packed as degrees.minutesseconds. For example, 12.3045 gives grad1=12,
		/// r1=3045, grad2=30 and r2=45, which is 12°30'45". A negative value gives all three parts
		/// negative, so the sum keeps its sign.
		/// </summary>
		public static void GradToRad(double grad, ref double rad)
		{
			double pi = 3.14159260;
			int grad1, grad2;
			double a1,a2,a3;

			a1=pi/180;
			a2=pi/10800;
			a3=pi/648000;

			grad1=(int)(grad);
			// Rounding to 6 places keeps a value such as 3044.9999… from truncating to 44 minutes.
			double r1 = Math.Round(10000.0*(grad-1.0*grad1), 6);
			grad2=(int)(0.01*r1);
			double r2 = r1-100.0*grad2;

			rad=grad1*a1+grad2*a2+r2*a3;
		}

		public static void Scale_PrevPrint(double sPixInch, int dxSheet, int dySheet,
			int dxPage, int dyPage, out int ix, out int iy, out int ixPixel, out int iyPixel)
		{
			// The page size is multiplied by 10 and divided by sPixInch. The margin is half the
			// sheet size left over, cut by an eighth in x and a quarter in y using integer
			// division. For example, sPixInch=10, dxSheet=3000 and dxPage=200 give ixPixel=200 and
			// ix=50-6=44.
			ixPixel=Convert.ToInt32(10*dxPage/sPixInch);
			iyPixel=Convert.ToInt32(10*dyPage/sPixInch);
			ix=Convert.ToInt32(0.5*(dxSheet-10*dxPage)/sPixInch);
			iy=Convert.ToInt32(0.5*(dySheet-10*dyPage)/sPixInch);
			ix=ix-ix/8;
			iy=iy-iy/4;
		}

	}
}
