/*
 * Static plane-geometry routines for polygons, line segments and triangle records. PolyLabel1 and
 * ParcelIntersect both cut a polygon with a line through TwoLine, sort the crossings by distance
 * along that line and test the gaps between neighbouring crossings with in_out. PolyLabel1 keeps
 * the widest accepted gap as a label point, while ParcelIntersect returns the gaps accepted for
 * the outer polygon and for no inner ring, dropping gaps that run along an edge. CheckDirect,
 * SecondTre and FindSection read triangles stored as four consecutive points per record starting
 * at index 1, so record m spans indices 4m-3 to 4m. SecondTre grows new triangles outward from
 * seed edges and appends them in that same layout. Output arrays are filled in place, so callers
 * must size them for the largest count the loops can reach.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Finds a label point for polygon x,y by crossing it with a horizontal line at the
        /// mid-height of its bounding box and taking the midpoint of the widest crossing gap that
        /// in_out accepts. xr, yr and dr are scratch arrays that receive the crossings from index
        /// 0, so they need room for one entry per edge. If no gap qualifies, xc and yc stay 0.
        /// </summary>
        public static void PolyLabel1(int k, ref double[] x, ref double[] y, ref double[] xr, ref double[] yr, ref double[] dr, out double xc, out double yc)
        {
            xc=0;
            yc=0;
            int i,j,l,n,kc1;
            double x1,y1,x2,y2,xmax,xmin,ymax,ymin;
            double dx,dy,dd,x_min,x_max,y_min,y0,x0,xx0,yy0,rmax,d0;

            // Sentinels of about ±1e7 start the bounding box; it is taken over indices 1 to k, so
            // index 0 takes no part in it.
            xmin=9.9999999e+06;
            xmax=-9.9999999e+06;
            ymin=9.9999999e+06;
            ymax=-9.9999999e+06;
            for(i=1;i<=k;i++)
            {
                if(x[i]<xmin) xmin=x[i];
                if(x[i]>xmax)xmax=x[i];
                if(y[i]<ymin)ymin=y[i];
                if(y[i]>ymax)ymax=y[i];
            }
            // The scan line is padded 0.1 beyond the box on both sides so edges at the extreme x
            // values are still crossed.
            x_min = xmin-0.1;
            x_max = xmax+0.1;
            // y0 and y_min hold the same mid-height value, so the line handed to TwoLine from
            // (x_min,y0) to (x_max,y_min) is horizontal.
            y0=0.5f*(ymin+ymax);
            y_min = 0.5f*(ymin+ymax);
            // kc1 is the index of the last stored crossing, so -1 means none and the arrays fill
            // from 0.
            kc1=-1;
            // Edges run from point i-1 to point i for i from 2 to k; edges shorter than 0.001 are
            // skipped, and a TwoLine result of exactly (0,0) counts as no crossing.
            for(i=2;i<=k;i++)
            {
                x1 = x[i-1];
                y1 = y[i-1];
                x2 = x[i];
                y2 = y[i];
                dx = x2-x1;
                dy = y2-y1;
                dd = Math.Sqrt(dx*dx+dy*dy);
                if(dd>=0.001)
                {
                    l=1;
                    TwoLine(x_min,y0,x1,y1,x_max,y_min,x2,y2,out xx0,out yy0,l);
                    if(xx0!=0 || yy0!=0)
                    {
                        kc1=kc1+1;
                        xr[kc1]=xx0;
                        yr[kc1]=yy0;
                        // dr is the distance from the left end of the scan line, so sorting by it
                        // orders the crossings from left to right.
                        dx=xx0-x_min;
                        dy=yy0-y0;
                        dr[kc1]=Math.Sqrt(dx*dx+dy*dy);
                    }
                }
            }
            // Exchange sort ascending by dr, carrying xr and yr along; x0, y0 and rmax serve as
            // swap temporaries, so y0 no longer holds the scan height after this loop.
            for(i=0;i<kc1;i++)
            {
                j=i+1;
                for(n=j;n<=kc1;n++)
                    if(dr[i]>dr[n])
                    {
                        rmax=dr[i];
                        x0=xr[i];
                        y0=yr[i];
                        dr[i]=dr[n];
                        xr[i]=xr[n];
                        yr[i]=yr[n];
                        dr[n]=rmax;
                        xr[n]=x0;
                        yr[n]=y0;
                    }
            }
            d0=0;
            // Each pair of neighbouring crossings bounds a gap whose midpoint is tested with
            // in_out; the widest gap with a positive result wins. Example: crossings at dr 2, 5, 9
            // and 10 give gaps 3, 4 and 1; if only the first and third midpoints test positive,
            // the label lands in the middle of the 2-to-5 gap, even though the 5-to-9 gap is
            // wider.
            for(i=1;i<=kc1;i++)
            {
                x0=0.5f*(xr[i-1]+xr[i]);
                y0=0.5f*(yr[i-1]+yr[i]);
                j=in_out(k,ref x,ref y,x0,y0);
                if(j>0)
                {
                    rmax=dr[i]-dr[i-1];
                    // Strict comparison keeps the first of several equally wide gaps.
                    if(rmax>d0)
                    {
                        d0=rmax;
                        xc=x0;
                        yc=y0;
                    }
                }
            }
            return;
        }


        /// <summary>
        /// Walks from dirLine in steps of d1, upward for ik 1 or downward for ik 2, wrapping around
        /// the circle, and returns the nIndex entry of the first dirAngle (indices 0 to kDir)
        /// within alpha of the current angle. numLine stays 0 when nothing matches or when ik is
        /// any other value.
        /// </summary>
        public static void NearLine(int kDir, double[] dirAngle, int[] nIndex,
            double dirLine, out int numLine, int ik)
        {
            numLine = 0;
            int ik1,k2,km;
            double d1,del,alpha,dangle=1,pi=3.1415926,rho=2*pi;

            // d1 = pi/21600, about 1.454e-4 radians; alpha is d1 plus 1%, so any direction within
            // just over one step of the current angle matches and neighbouring steps overlap.
            d1 = pi/21600.0;
            alpha = d1+0.01*d1;
            // km = 43200 steps of d1 add up to 43200*pi/21600 = 2*pi, so one full turn is scanned
            // (43201 iterations counting step 0).
            km = 12*60*60;
            del = dirLine;
            // Backing off one step first makes the first tested angle dirLine itself.
            if(ik==1)
            {
                del = del-d1;
                for(ik1=0;ik1<=km;ik1++)
                {
                    del = del+d1;
                    // The difference to dirAngle is not wrapped, so a match relies on dirAngle and
                    // del both lying in the range 0 to rho.
                    if(del>=rho)del = del-rho;
                    for(k2=0;k2<=kDir;k2++)
                    {
                        dangle = dirAngle[k2]-del;
                        if(Math.Abs(dangle)<=alpha)
                        {
                            numLine = nIndex[k2];
                            return;
                        }
                    }
                }
            }
            if(ik==2)
            {
                // Mirror of the ik 1 case: start one step ahead, then walk down, adding rho once
                // the angle drops below zero.
                del = del+d1;
                for(ik1=0;ik1<=km;ik1++)
                {
                    del = del-d1;
                    if(del<0)del = del+rho;
                    for(k2=0;k2<=kDir;k2++)
                    {
                        dangle = dirAngle[k2]-del;
                        if(Math.Abs(dangle)<=alpha)
                        {
                            numLine = nIndex[k2];
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Cuts segment (xh,yh)-(xk,yk) by the outer polygon x,y and by kin inner rings, ring inc
        /// being xin/yin indices kn1[inc] to kn2[inc]. Kept pieces go to xp, yp as pairs, with kLin
        /// their count and kp1/kp2 their index ranges. xr, yr, sr, nr, xa and ya are 1-based
        /// scratch arrays that must hold every crossing plus two entries per edge lying along the
        /// segment. With fewer than two crossings it returns with kLin 0 and kp1/kp2 untouched.
        /// </summary>
        public static void ParcelIntersect
            (double xh, double yh, double xk, double yk, int k, ref double[] x,
            ref double[] y, int kin, ref int[] kn1, ref int[] kn2, ref double[] xin,
            ref double[] yin, out int kLin, ref int[] kp1,
            ref int[] kp2, ref double[] xp, ref double[] yp,
            ref double[] xr, ref double[] yr, ref double[] sr, ref double[] xa,
            ref double[] ya, ref int[] nr, double tol)
        {
            int jh, jk, krr, ih, ktr, i, j, l, kr1, ln;
            int inc, inc1, in1, in2, in3, in4, in5, in6;
            double x1, y1, x2, y2, xr1, yr1, xx0, yy0, a0, xn2, yn2, xn3, yn3;
            double t0, t1, xn1, yn1, d0, dx, dy, dd, ab2, ac2, bc2;
            double pi=3.1415926;
            double dir;
            //
            jh = 0;
            jk = 0;
            krr = 0;
            ih = 0;
            ktr = 0;
            i=j=l=0;
            inc = 0;
            inc1 = 0;
            kr1 = 0;
            in1 = 0;
            in2 = 0;
            in3 = 0;
            in4 = 0;
            in5 = 0;
            in6 = 0;
            ln = 0;
            //
            x1 = 0;
            y1 = 0;
            x2 = 0;
            y2 = 0;
            xr1 = 0;
            yr1 = 0;
            xx0 = 0;
            yy0 = 0;
            a0 = 0;
            xn2 = 0;
            yn2 = 0;
            xn3 = 0;
            yn3 = 0;
            t0 = 0;
            t1 = 0;
            xn1 = 0;
            yn1 = 0;
            d0 = 0;
            dx = 0;
            dy = 0;
            dd = 0;
            ab2 = 0;
            ac2 = 0;
            bc2 = 0;
            dir=0;
            //
            kLin=0;
            // tol is raised to at least 0.003 for every distance test below.
            if(tol<0.003) tol=0.003;
            kr1=0;
            // Outer edges run from i-1 to i for i 1..k; each crossing is stored with nr 1 and its
            // distance sr from (xh,yh), and a TwoLine result of exactly (0,0) counts as no
            // crossing.
            for(i=1;i<=k;i++)
            {
                xn1 = x[i-1];
                yn1 = y[i-1];
                xn2 = x[i];
                yn2 = y[i];
                l=1;
                TwoLine(xh,yh,xn1,yn1,xk,yk,xn2,yn2,out xx0,out yy0,l);
                if(xx0!=0 || yy0!=0)
                {
                    kr1=kr1+1;
                    nr[kr1]=1;
                    xr[kr1]=xx0;
                    yr[kr1]=yy0;
                    x1=xx0-xh;
                    y1=yy0-yh;
                    sr[kr1]=Math.Sqrt((double)(x1*x1+y1*y1));
                }
            }
            if(kin>0)
            {
                for(inc=1;inc<=kin;inc++)
                {
                    in1=kn1[inc];
                    in2=kn2[inc];
                    // Ring edges stay inside each ring's own index range, so no edge joins the end
                    // of one ring to the start of the next.
                    for(ih=in1+1;ih<=in2;ih++)
                    {
                        xn1 = xin[ih-1];
                        yn1 = yin[ih-1];
                        xn2 = xin[ih];
                        yn2 = yin[ih];
                        l=1;
                        TwoLine(xh,yh,xn1,yn1,xk,yk,xn2,yn2,out xx0,out yy0,l);
                        if(xx0!=0 || yy0!=0)
                        {
                            kr1=kr1+1;
                            nr[kr1]=1;
                            xr[kr1]=xx0;
                            yr[kr1]=yy0;
                            x1=xx0-xh;
                            y1=yy0-yh;
                            sr[kr1]=Math.Sqrt((double)(x1*x1+y1*y1));
                        }
                    }
                }
            }
            if(kr1<2)return;
            // Sort every crossing by distance from (xh,yh) so that neighbours in the list bound
            // consecutive pieces of the segment.
            for(i=1;i<kr1;i++)
            {
                j=i+1;
                for(l=j;l<=kr1;l++)
                {
                    if(sr[i]>sr[l])
                    {
                        ih=nr[i];t0=sr[i];x1=xr[i];y1=yr[i];
                        nr[i]=nr[l];sr[i]=sr[l];xr[i]=xr[l];yr[i]=yr[l];
                        nr[l]=ih;sr[l]=t0;xr[l]=x1;yr[l]=y1;
                    }
                }
            }
            // With an odd crossing count the list is cut down to the nearest and the farthest
            // crossing. Example: 3 sorted crossings become entry 1 (unchanged) and entry 2 (the
            // old entry 3).
            j=kr1/2;
            i=kr1-(2*j);
            if(i>0)
            {
                nr[1]=1;
                xx0=xr[kr1];
                yy0=yr[kr1];
                kr1=2;
                nr[kr1]=1;xr[kr1]=xx0;yr[kr1]=yy0;
            }
            // Finds outer edges lying along a piece between neighbouring crossings: an edge counts
            // when its midpoint and its points one quarter and three quarters along it all get a
            // positive DistPnt flag and a distance below tol. Both ends of such an edge go to xa,
            // ya.
            jh=0;
            for(ln=2;ln<=kr1;ln++)
            {
                for(inc1=1;inc1<=k;inc1++)
                {
                    x1=x[inc1-1]-x[inc1];
                    y1=y[inc1-1]-y[inc1];
                    t0=Math.Sqrt((double)(x1*x1+y1*y1));
                    // dir points from point inc1 back to inc1-1; its sense does not matter because
                    // the two test points sit symmetrically about the midpoint.
                    dir = Math.Atan2(y1,x1);
                    if(dir<0)dir +=2f*pi;
                    xx0=0.5f*(x[inc1]+x[inc1-1]);
                    yy0=0.5f*(y[inc1]+y[inc1-1]);
                    xn1=xx0+0.25f*t0*Math.Cos(dir);
                    yn1=yy0+0.25f*t0*Math.Sin(dir);
                    xn2=xx0-0.25f*t0*Math.Cos(dir);
                    yn2=yy0-0.25f*t0*Math.Sin(dir);
                    DistPnt(xx0,yy0,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out d0,out j,out a0,out t1);
                    DistPnt(xn1,yn1,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out t0,out in1,out a0,out t1);
                    DistPnt(xn2,yn2,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out t1,out in2,out a0,out dd);
                    if(j>0 && d0<tol && in1>0 && t0<tol && in2>0 && t1<tol)
                    {
                        jh=jh+1;
                        xa[jh]=x[inc1-1];
                        ya[jh]=y[inc1-1];
                        jh=jh+1;
                        xa[jh]=x[inc1];
                        ya[jh]=y[inc1];
                    }
                }
            }
            // Same test for ring edges, here with the direction running forward along the ring,
            // which gives the same pair of test points.
            if(kin>0)
            {
                for(ln=2;ln<=kr1;ln++)
                {
                    for(inc1=1;inc1<=kin;inc1++)
                    {
                        in1=kn1[inc1];
                        in2=kn2[inc1];
                        for(ih=in1+1;ih<=in2;ih++)
                        {
                            xn1=xin[ih-1];
                            yn1=yin[ih-1];
                            xn2=xin[ih];
                            yn2=yin[ih];
                            x1=xn2-xn1;
                            y1=yn2-yn1;
                            t0=Math.Sqrt((double)(x1*x1+y1*y1));
                            dir = Math.Atan2(y1,x1);
                            if(dir<0)dir +=2f*pi;
                            xx0=0.5f*(xn1+xn2);
                            yy0=0.5f*(yn1+yn2);
                            xn1=xx0+0.25f*t0*Math.Cos(dir);
                            yn1=yy0+0.25f*t0*Math.Sin(dir);
                            xn2=xx0-0.25f*t0*Math.Cos(dir);
                            yn2=yy0-0.25f*t0*Math.Sin(dir);
                            DistPnt(xx0,yy0,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out d0,out j,out a0,out t1);
                            DistPnt(xn1,yn1,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out t0,out in3,out a0,out t1);
                            DistPnt(xn2,yn2,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out t1,out in4,out a0,out dd);
                            if(j>0 && d0<tol && in3>0 && t0<tol && in4>0 && t1<tol)
                            {
                                jh=jh+1;
                                xa[jh]=xin[ih-1];
                                ya[jh]=yin[ih-1];
                                jh=jh+1;
                                xa[jh]=xin[ih];
                                ya[jh]=yin[ih];
                            }
                        }
                    }
                }
            }
            // Endpoints of edges lying along the segment are added with nr 0 and the list is
            // re-sorted, so they fall between the crossings by distance and split the pieces
            // there.
            if(jh>0)
            {
                for(j=1;j<=jh;j++)
                {
                    kr1=kr1+1;
                    nr[kr1]=0;
                    xr[kr1]=xa[j];
                    yr[kr1]=ya[j];
                    x1=xr[kr1]-xh;
                    y1=yr[kr1]-yh;
                    sr[kr1]=Math.Sqrt((double)(x1*x1+y1*y1));
                }
                for(i=1;i<kr1;i++)
                {
                    j=i+1;
                    for(l=j;l<=kr1;l++)
                    {
                        if(sr[i]>sr[l])
                        {
                            ih=nr[i];t0=sr[i];x1=xr[i];y1=yr[i];
                            nr[i]=nr[l];sr[i]=sr[l];xr[i]=xr[l];yr[i]=yr[l];
                            nr[l]=ih;sr[l]=t0;xr[l]=x1;yr[l]=y1;
                        }
                    }
                }
            }
            // Builds the output: each neighbouring pair ln-1, ln is a candidate piece. It is
            // dropped when an outer edge of the same length, within 0.01, has its midpoint within
            // tol of it, meaning the piece coincides with that edge.
            kLin=0;
            jk=0;
            for (ln = 2;ln <= kr1;ln++)
            {
                x1 = xr[ln-1]-xr[ln];
                y1 = yr[ln-1]-yr[ln];
                t1 = Math.Sqrt((double)(x1*x1+y1*y1));
                ih = 0;
                for (inc1 = 1;  inc1 <= k;  inc1++)
                {
                    x1 = x[inc1-1]-x[inc1];
                    y1 = y[inc1-1]-y[inc1];
                    t0 = Math.Sqrt((double)(x1*x1+y1*y1));
                    if (Math.Abs(t0 - t1) <= 0.01)
                    {
                        xx0 = 0.5f*(x[inc1]+x[inc1-1]);
                        yy0 = 0.5f*(y[inc1]+y[inc1-1]);
                        DistPnt(xx0,yy0,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out d0,out j,out a0,out dd);
                        if (j>0 && d0 < tol)
                        {
                            ih++;
                            break;
                        }
                    }
                }
                // The same edge match against ring edges; the outer break leaves the ring loop as
                // soon as a match is found.
                if (ih <= 0)
                {

                    if (kin > 0)
                        for (inc1 = 1;  inc1 <= kin;  inc1++)
                        {
                            in1 = kn1[inc1];
                            in2 = kn2[inc1];
                            for (inc = in1+1; inc <= in2; inc++)
                            {
                                xn1 = xin[inc-1];
                                yn1 = yin[inc-1];
                                xn2 = xin[inc];
                                yn2 = yin[inc];
                                x1 = xn2-xn1;
                                y1 = yn2-yn1;
                                t0 = Math.Sqrt((double)(x1*x1+y1*y1));
                                if (Math.Abs(t0 - t1) <= 0.01)
                                {
                                    xx0 = 0.5f*(xn1+xn2);
                                    yy0 = 0.5f*(yn1+yn2);
                                    DistPnt(xx0,yy0,xr[ln-1],yr[ln-1],xr[ln],yr[ln],out d0,out j,out a0,out dd);
                                    if (j>0 && d0 < tol)
                                    {
                                        ih++;
                                        break;
                                    }
                                }
                            }
                            if (ih > 0)
                                break;
                        }
                    // A remaining piece is kept only if it is at least tol long, its midpoint gets
                    // a nonzero in_out result for the outer polygon, and a positive result for
                    // none of the rings.
                    if (ih <= 0)
                    {
                        x1 = xr[ln-1]-xr[ln];
                        y1 = yr[ln-1]-yr[ln];
                        d0 = Math.Sqrt((double)(x1*x1+y1*y1));
                        if (d0 >= tol)
                        {
                            xx0 = 0.5f*(xr[ln-1]+xr[ln]);
                            yy0 = 0.5f*(yr[ln-1]+yr[ln]);
                            j = in_out(k, ref x, ref y, xx0, yy0);
                            if (j!=0)
                            {
                                ih=0;
                                // Each ring is copied to xa, ya from index 0 and in_out receives
                                // jh = kn2-kn1 as its count; this overwrites the edge endpoints
                                // held in xa, ya earlier, which were already copied into xr, yr.
                                if (kin>0)
                                {
                                    for(inc1=1;inc1<=kin;inc1++)
                                    {
                                        in1=kn1[inc1];
                                        in2=kn2[inc1];
                                        jh=-1;
                                        for(inc=in1;inc<=in2;inc++)
                                        {
                                            jh=jh+1;
                                            xa[jh]=xin[inc];
                                            ya[jh]=yin[inc];
                                        }
                                        j=in_out(jh,ref xa,ref ya,xx0,yy0);
                                        if(j>0)
                                        {
                                            ih++;
                                            break;
                                        }
                                    }
                                }
                                if (ih <= 0)
                                {
                                    // Pieces are stored as consecutive pairs in xp, yp starting at
                                    // index 1.
                                    kLin = kLin+1;
                                    jk=jk+1;
                                    xp[jk]=xr[ln-1];
                                    yp[jk]=yr[ln-1];
                                    jk=jk+1;
                                    xp[jk]=xr[ln];
                                    yp[jk]=yr[ln];
                                }
                            }
                        }
                    }
                }
            }
            // Piece i spans xp indices kp1[i] = 2i-1 to kp2[i] = 2i; for kLin 3 that gives 1-2,
            // 3-4 and 5-6. Entry 1 is set even when kLin is 0.
            kp1[1]=1;kp2[1]=2;
            if(kLin>1)
            {
                for(i=2;i<=kLin;i++)
                {
                    kp1[i]=kp2[i-1]+1;
                    kp2[i]=kp2[i-1]+2;
                }
            }
        }

        /// <summary>
        /// Reverses the polyline xc,yc (points 0 to kc) in place when the z value to its right
        /// exceeds the one to its left, both sampled at the middle of its longest segment. z comes
        /// from the 4-point records in xtr, ytr, ztr; xd and yd are scratch arrays of at least kc+1
        /// entries. Nothing changes when kc &lt; 2, when either side gets no z, or when the right
        /// side is not higher.
        /// </summary>
        public static void CheckDirect(int ktr, double[] xtr, double[] ytr, double[] ztr,
            int kc, ref double[] xc, ref double[] yc, double[] xd, double[] yd)
        {
            int j,k,l,n,kj,kl,n1,n2,nk,nl;
            double x0,y0,xtr0,ytr0,ztr0,d0,dx,dy,dd,xk,yk,xl,yl,zk,zl;
            double[] xn = new double[5];
            double[] yn = new double[5];
            double[] zn = new double[5];
            double pi=3.1415926,dir;
            xk=0;
            xl=0.0f;
            yk=0.0f;
            yl=0.0f;
            zk=0f;
            zl=0f;
            if(kc<2)return;
            d0=0;
            nk=0;
            // nk ends as the index of the end point of the longest segment; ties keep the earlier
            // segment.
            for(k=1;k<=kc;k++)
            {
                dx=xc[k]-xc[k-1];
                dy=yc[k]-yc[k-1];
                dd=Math.Sqrt((double)(dx*dx+dy*dy));
                if(dd>d0)
                {
                    d0=dd;nk=k;
                }
            }
            dx=xc[nk]-xc[nk-1];
            dy=yc[nk]-yc[nk-1];
            // Turning the segment direction by -90 degrees points to its right, so probes 0.1
            // either side of the midpoint give xk,yk on the right and xl,yl on the left.
            dir = Math.Atan2(dy,dx);
            if(dir<0)dir +=2f*pi;
            dir = dir-0.5*pi;
            if(dir<0)dir +=2f*pi;
            x0=0.5*(xc[nk]+xc[nk-1]);
            y0=0.5*(yc[nk]+yc[nk-1]);
            xk=x0+0.1*Math.Cos(dir);
            yk=y0+0.1*Math.Sin(dir);
            xl=x0-0.1*Math.Cos(dir);
            yl=y0-0.1*Math.Sin(dir);
            n1=-3;
            // Records start at index 1 and step by 4, and in_out gets the count 3 over xn[0..3];
            // nk is reused for its result. Treyg fills zk or zl for a probe inside the record, and
            // the search stops once both are nonzero, so a z of exactly 0 reads as not found.
            for(j=1;j<=ktr/4;j++)
            {
                n1=n1+4;
                xn[0]=xtr[n1];
                yn[0]=ytr[n1];
                zn[0]=ztr[n1];
                xn[1]=xtr[n1+1];
                yn[1]=ytr[n1+1];
                zn[1]=ztr[n1+1];
                xn[2]=xtr[n1+2];
                yn[2]=ytr[n1+2];
                zn[2]=ztr[n1+2];
                xn[3]=xtr[n1+3];
                yn[3]=ytr[n1+3];
                zn[3]=ztr[n1+3];
                kj=3;
                nk=in_out(kj,ref xn,ref yn,xk,yk);
                if(nk>0)Treyg(xn,yn,zn,xk,yk,out zk);
                nk=in_out(kj,ref xn,ref yn,xl,yl);
                if(nk>0)Treyg(xn,yn,zn,xl,yl,out zl);
                if(zk!=0 && zl!=0)break;
            }
            // Only zk greater than zl reaches the reversal.
            if(zk==0 || zl==0)return;
            if(zk==zl)return;
            if(zk<zl)return;
            // Reverse through xd, yd with xd[j] = xc[kc-j], so for kc 2 the order 0,1,2 becomes
            // 2,1,0, then copy back into xc, yc.
            n1=kc+1;
            for(j=0;j<=kc;j++)
            {
                n1=n1-1;
                xd[j]=xc[n1];
                yd[j]=yc[n1];
            }
            for(j=0;j<=kc;j++)
            {
                xc[j]=xd[j];
                yc[j]=yd[j];
            }
        }


       /// <summary>
       /// Grows triangles outward from seed edges. The ktin entries of ntin, xtin, ytin, ztin are
       /// deduplicated, seeds are edges whose ends both lie inside polygon xg,yg, and each round
       /// attaches to each seed the point of xt,yt,zt that passes the checks and sees it under the
       /// widest angle. New records are appended to xtin, ytin, ztin, and kti returns the final
       /// entry count.
       /// </summary>
       public static void SecondTre
            (int kg, double[] xg, double[] yg, int kt, int[] nt,
            double[] xt, double[] yt, double[] zt, int ktin, int[] ntin,
            double[] xtin, double[] ytin, double[] ztin, out int kti,
            double[] tPntxc, double[] tPntyc, int[] nth, double[] xth,
            double[] yth, double[] zth, int[] ntk, double[] xtk, double[] ytk,
            double[] ztk, int[] ind, double[] xnd, double[] ynd, double[] znd,
            double[] xcs, double[] ycs, int[] ntd,
            double[] xtd, double[] ytd, double[] ztd, double[] xn1,
            double[] yn1, double[] xn2, double[] yn2,
            StatusBarPanel panel)
       {
           int j,k,l,nl,kj,kk,KK,i,i3,ik,kti0,kt0,kth,kMax;
           int n,n1,n2,n3,kPnt,krr,kp,kc;
           int[] index= new int[5];
           double[] xn= new double[5];
           double[] yn= new double[5];
           double[] zn= new double[5];
           double x1,y1,xx1,yy1,t0,t1,t2,t3,t4,alpha,cosa,s0,s1;
           double x=0;
           double y=0;
           //
           kti=0;
           Cursor.Current=(Cursors.WaitCursor);
           //
           kMax = 999999;
           doubleArray(xg,ref kMax);
           doubleArray(yg,ref kMax);
           if(kg>kMax){
               MessageBox.Show("Index array SecondTre");return;
           }
           kMax = 999999;
           intArray(nt,ref kMax);
           doubleArray(xt,ref kMax);
           doubleArray(yt,ref kMax);
           doubleArray(zt,ref kMax);
           if(kt>kMax){
               MessageBox.Show("Index array SecondTre");return;
           }
           kMax = 999999;
           intArray(ntin,ref kMax);
           doubleArray(xtin,ref kMax);
           doubleArray(ytin,ref kMax);
           doubleArray(ztin,ref kMax);
           if(ktin>kMax){
               MessageBox.Show("Index array SecondTre");return;
           }
           kp=0;
           kPnt=0;
           l=0;
           kth=0;
           // First pass over 4-point records starting at index 1: a record whose centroid of its
           // first three points lies within 0.003 of an earlier kept one is dropped, and kept
           // records are compacted forward from index 1 through l. Writes never pass the record
           // being read, so the later reads of xtin[n] still see its own values.
           kc = ktin/4;
           n=-3;
           for (k = 1; k <= kc; k++)
           {
               kp = kp+1;
               n=n+4;
               index[1]=ntin[n];xn[1]=xtin[n];yn[1]=ytin[n];zn[1]=ztin[n];
               index[2]=ntin[n+1];xn[2]=xtin[n+1];yn[2]=ytin[n+1];zn[2]=ztin[n+1];
               index[3]=ntin[n+2];xn[3]=xtin[n+2];yn[3]=ytin[n+2];zn[3]=ztin[n+2];
               index[4]=ntin[n+3];xn[4]=xtin[n+3];yn[4]=ytin[n+3];zn[4]=ztin[n+3];
               kj=4;
               i=0;
               if (kPnt > 0)
               {
                   xx1 = (xtin[n]+xtin[n+1]+xtin[n+2])/3.0;
                   yy1 = (ytin[n]+ytin[n+1]+ytin[n+2])/3.0;
                   for (j = 1;  j <= kPnt;  j++)
                   {
                       x = tPntxc[j]-xx1;
                       y = tPntyc[j]-yy1;
                       t0 = Math.Sqrt((double)(x*x+y*y));
                       if (t0 < 0.003)
                       {
                           i++;
                           break;
                       }
                   }
               }
               if (i <= 0)
               {
                   for (j = 1; j <= kj; j++)
                   {
                       l = l+1;
                       if (l > kMax)
                       {
                           MessageBox.Show("Index array SecondTre");return;
                       }
                       ntin[l] = index[j];
                       xtin[l] = xn[j];
                       ytin[l] = yn[j];
                       ztin[l] = zn[j];
                   }
                   kPnt = kPnt+1;
                   tPntxc[kPnt]=(xtin[n]+xtin[n+1]+xtin[n+2])/3.0;
                   tPntyc[kPnt]=(ytin[n]+ytin[n+1]+ytin[n+2])/3.0;
                   // The first of edges 1-2, 2-3 and 3-4 whose ends both get a positive in_out
                   // result against xg,yg becomes a seed: nth/xth/yth/zth hold its start,
                   // ntk/xtk/ytk/ztk its end, ind/xnd/ynd the record point off that edge (point 2
                   // for edge 3-4) and xcs/ycs its midpoint.
                   n1=in_out(kg,ref xg,ref yg,xtin[n],ytin[n]);
                   n2=in_out(kg,ref xg,ref yg,xtin[n+1],ytin[n+1]);
                   if (n1>0 && n2>0)
                   {
                       kth=kth+1;
                       nth[kth] = ntin[n];xth[kth] = xtin[n];yth[kth] = ytin[n];zth[kth] = ztin[n];
                       ntk[kth] = ntin[n+1];xtk[kth] = xtin[n+1];ytk[kth] = ytin[n+1];ztk[kth] = ztin[n+1];
                       ind[kth] = ntin[n+2];xnd[kth] = xtin[n+2];ynd[kth] = ytin[n+2];
                       xcs[kth]= 0.5f*(xtin[n]+xtin[n+1]);
                       ycs[kth]= 0.5f*(ytin[n]+ytin[n+1]);
                   }else
                   {
                       n1=in_out(kg,ref xg,ref yg,xtin[n+1],ytin[n+1]);
                       n2=in_out(kg,ref xg,ref yg,xtin[n+2],ytin[n+2]);
                       if (n1 > 0 && n2 > 0)
                       {
                           kth=kth+1;
                           nth[kth] = ntin[n+1];xth[kth] = xtin[n+1];yth[kth] = ytin[n+1];zth[kth] = ztin[n+1];
                           ntk[kth] = ntin[n+2];xtk[kth] = xtin[n+2];ytk[kth] = ytin[n+2];ztk[kth] = ztin[n+2];
                           ind[kth] = ntin[n+3];xnd[kth] = xtin[n+3];ynd[kth] = ytin[n+3];
                           xcs[kth]= 0.5*(xtin[n+1]+xtin[n+2]);
                           ycs[kth]= 0.5*(ytin[n+1]+ytin[n+2]);
                       }else
                       {
                           n1=in_out(kg,ref xg,ref yg,xtin[n+2],ytin[n+2]);
                           n2=in_out(kg,ref xg,ref yg,xtin[n+3],ytin[n+3]);
                           if (n1 > 0 && n2 > 0)
                           {
                               kth=kth+1;
                               nth[kth] = ntin[n+2];xth[kth] = xtin[n+2];yth[kth] = ytin[n+2];zth[kth] = ztin[n+2];
                               ntk[kth] = ntin[n+3];xtk[kth] = xtin[n+3];ytk[kth] = ytin[n+3];ztk[kth] = ztin[n+3];
                               ind[kth] = ntin[n+1];xnd[kth] = xtin[n+1];ynd[kth] = ytin[n+1];
                               xcs[kth]= 0.5*(xtin[n+2]+xtin[n+3]);
                               ycs[kth]= 0.5*(ytin[n+2]+ytin[n+3]);
                           }
                       }
                   }
               }
           }
           // ktin now counts the kept entries, so new records are appended right after them.
           ktin=l;
           kti=ktin;
           // kt0 counts the edge list in ind and xnd..ytd that SelIntersect checks; it is zeroed
           // only here, so edges from earlier rounds stay in the list. The number of rounds is
           // capped at kt.
           kt0=0;
           for (n3 = 1; n3 <= kt;  n3++)
           {
               // Each round first appends the current seeds to that edge list.
               for (l = 1; l <= kth; l++)
               {
                   kt0=kt0+1;
                   ind[kt0]= kt0;
                   xnd[kt0]= xth[l];
                   ynd[kt0]= yth[l];
                   xtd[kt0]= xtk[l];
                   ytd[kt0]= ytk[l];
                   xcs[kt0]= 0.5f*(xth[l]+xtk[l]);
                   ycs[kt0]= 0.5f*(yth[l]+ytk[l]);
               }
               KK=0;kk=0;
               for(l=1;l<=kth;l++)
               {
                   // A seed whose ids are both zero is skipped; the ids of each seed are zeroed as
                   // soon as it is taken.
                   if(nth[l]!=0 || ntk[l]!=0)
                   {
                       kj=2;
                       index[1]=nth[l];
                       xn[1]=xth[l];
                       yn[1]=yth[l];
                       zn[1]=zth[l];
                       index[2]=ntk[l];
                       xn[2]=xtk[l];
                       yn[2]=ytk[l];
                       zn[2]=ztk[l];
                       nth[l]=0;
                       ntk[l]=0;
                       xx1 = xn[2]-xn[1];
                       yy1 = yn[2]-yn[1];
                       t0 = xx1*xx1+yy1*yy1;
                       // cosa starts far above any cosine so the first acceptable point is taken.
                       // A candidate must get krr <= 0 from CheckTriang, from SelIntersect against
                       // the edge list and from TinInTin against the records so far, and lie at
                       // least 0.003 from both seed ends.
                       cosa=9.9999999e+06;
                       for(k=1;k<=kt;k++)
                       {
                           CheckTriang(xn[1],yn[1],xn[2],yn[2],xt[k],yt[k],out krr,out double hTri);
                           if(krr<=0)
                           {
                               SelIntersect(xn[1],yn[1],xn[2],yn[2],xt[k],yt[k],kt0,xnd,ynd,xtd,ytd,out krr,out x1,out y1);
                               if(krr<=0)
                               {
                                   TinInTin(xn[1],yn[1],xn[2],yn[2],xt[k],yt[k],ktin,xtin,ytin,out krr);
                                   if(krr<=0)
                                   {
                                       xx1 = xt[k]-xn[1];
                                       yy1 = yt[k]-yn[1];
                                       t1 = xx1*xx1+yy1*yy1;
                                       t2 = Math.Sqrt((double)t1);
                                       if(t2>=0.003)
                                       {
                                           xx1 = xt[k]-xn[2];
                                           yy1 = yt[k]-yn[2];
                                           t3 = xx1*xx1+yy1*yy1;
                                           t4 = Math.Sqrt((double)t3);
                                           if(t4>=0.003)
                                           {
                                               // Law of cosines at the candidate: t0, t1 and t3 are
                                               // squared lengths of the seed and of the two sides
                                               // to the candidate, so alpha is the cosine of the
                                               // angle there and the smallest cosine is the widest
                                               // angle. Example: seed (0,0)-(2,0) gives alpha 0 for
                                               // point (1,1) and 0.8 for (1,3), so (1,1) wins.
                                               alpha = (t1+t3-t0)/(2f*t2*t4);
                                               if(alpha<cosa)
                                               {
                                                   cosa = alpha;
                                                   kj=3;xn[kj]=xt[k];yn[kj]=yt[k];zn[kj]=zt[k];
                                               }
                                           }
                                       }
                                   }
                               }
                           }
                       }
                       // A point was found: the record is closed by repeating corner 1 as corner
                       // 4, and its new sides 1-3 and 2-3 are added to the edge list.
                       if(kj>=3)
                       {
                           KK=KK+1;
                           kj=4;
                           xn[kj]=xn[1];yn[kj]=yn[1];zn[kj]=zn[1];
                           kt0=kt0+1;
                           ind[kt0]=kt0;
                           xnd[kt0]=xn[1];ynd[kt0]=yn[1];znd[kt0]=zn[1];
                           xtd[kt0]=xn[3];ytd[kt0]=yn[3];ztd[kt0]=zn[3];
                           xcs[kt0]=0.5f*(xn[1]+xn[3]);ycs[kt0]=0.5f*(yn[1]+yn[3]);
                           // A new side whose midpoint lies within 0.003 of a seed's midpoint
                           // meets that seed, which is then marked consumed; otherwise the side is
                           // queued in xn1, yn1, xn2, yn2 as a front edge for the next round.
                           krr=0;
                           for(k=1;k<=kth;k++)
                           {
                               x1 = 0.5f*(xth[k]+xtk[k]);
                               y1 = 0.5f*(yth[k]+ytk[k]);
                               xx1 = xcs[kt0]-x1;
                               yy1 = ycs[kt0]-y1;
                               t0 = Math.Sqrt((double)(xx1*xx1+yy1*yy1));
                               if(t0<0.003)
                               {
                                   krr=krr+1;
                                   nth[k]=0;ntk[k]=0;
                                   break;
                               }
                           }
                           if(krr==0)
                           {
                               kk=kk+1;
                               xn1[kk] = xnd[kt0];yn1[kk] = ynd[kt0];
                               xn2[kk] = xtd[kt0];yn2[kk] = ytd[kt0];
                           }
                           kt0=kt0+1;
                           ind[kt0]=kt0;
                           xnd[kt0]=xn[2];ynd[kt0]=yn[2];znd[kt0]=zn[2];
                           xtd[kt0]=xn[3];ytd[kt0]=yn[3];ztd[kt0]=zn[3];
                           xcs[kt0]=0.5f*(xn[2]+xn[3]);ycs[kt0]=0.5f*(yn[2]+yn[3]);
                           krr=0;
                           for(k=1;k<=kth;k++)
                           {
                               x1 = 0.5f*(xth[k]+xtk[k]);
                               y1 = 0.5f*(yth[k]+ytk[k]);
                               xx1 = xcs[kt0]-x1;
                               yy1 = ycs[kt0]-y1;
                               t0 = Math.Sqrt((double)(xx1*xx1+yy1*yy1));
                               if(t0<0.003)
                               {
                                   krr=krr+1;
                                   nth[k]=0;ntk[k]=0;
                                   break;
                               }
                           }
                           if(krr==0)
                           {
                               kk=kk+1;
                               xn1[kk] = xnd[kt0];yn1[kk] = ynd[kt0];
                               xn2[kk] = xtd[kt0];yn2[kk] = ytd[kt0];
                           }
                           // Appends the four corners as one record; kp counts records for the
                           // status text.
                           for(k=1;k<=kj;k++)
                           {
                               ktin=ktin+1;
                               if(ktin>=kMax){
                                   MessageBox.Show("Index array SecondTre");return;
                               }
                               xtin[ktin]=xn[k];
                               ytin[ktin]=yn[k];
                               ztin[ktin]=zn[k];
                           }
                           kp=kp+1;
                           panel.Text = "Wait..Model of Relief "+string.Format("{0}",kp);

                       }
                   }
               }
               // Stops when the round created no triangle or queued no front edge.
               if(KK==0 || kk==0)break;
               // A queued side whose midpoint matches another's within 0.003 is dropped together
               // with every match rather than kept once; the rest are compacted. Example: sides A,
               // B and A', with A' matching A, leave only B.
               if(kk>1)
               {
                   for(k=1;k<=kk;k++)ind[k]=k;
                   for(k=1;k<kk;k++)
                   {
                       if(ind[k]!=0)
                       {
                           s0 = 0.5f*(xn1[k]+xn2[k]);
                           t0 = 0.5f*(yn1[k]+yn2[k]);
                           KK=k+1;
                           krr=0;
                           for(n=KK;n<=kk;n++)
                           {
                               if(ind[n]!=0)
                               {
                                   s1 = 0.5f*(xn1[n]+xn2[n]);
                                   t1 = 0.5f*(yn1[n]+yn2[n]);
                                   xx1 = s0-s1;
                                   yy1 = t0-t1;
                                   t2 = Math.Sqrt((double)(xx1*xx1+yy1*yy1));
                                   if(t2<0.003)
                                   {
                                       krr=krr+1;
                                       ind[n]=0;
                                   }
                               }
                           }
                           if(krr!=0)ind[k]=0;
                       }
                   }
                   krr=0;
                   for(k=1;k<=kk;k++)
                   {
                       if(ind[k]!=0)
                       {
                           krr = krr+1;
                           xn1[krr] = xn1[k];yn1[krr] = yn1[k];
                           xn2[krr] = xn2[k];yn2[krr] = yn2[k];
                       }
                   }
                   kk=krr;
               }
               if(kk==0)break;
               // Surviving sides become the next round's seeds; ids and z are copied from any xt
               // point within 0.003 of an end.
               kth=kk;
               for(k=1;k<=kk;k++)
               {
                   ind[k]= k;
                   xth[k] = xn1[k];yth[k] = yn1[k];
                   xtk[k] = xn2[k];ytk[k] = yn2[k];
                   xcs[k] = 0.5*(xth[k]+xtk[k]);
                   ycs[k] = 0.5*(yth[k]+ytk[k]);
               }
               for(l=1;l<=kth;l++)
               {
                   for(k=1;k<=kt;k++)
                   {
                       x1 = xth[l]-xt[k];
                       y1 = yth[l]-yt[k];
                       t0 = Math.Sqrt((double)(x1*x1+y1*y1));
                       if(t0<0.003)
                       {
                           nth[l]=nt[k];zth[l]=zt[k];
                       }
                       x1 = xtk[l]-xt[k];
                       y1 = ytk[l]-yt[k];
                       t0 = Math.Sqrt((double)(x1*x1+y1*y1));
                       if(t0<0.003)
                       {
                           ntk[l]=nt[k];ztk[l]=zt[k];
                       }
                   }
               }
           }
           kti=ktin;
           return;
       }

       /// <summary>
       /// Collects crossings of segment (x1,y1)-(x2,y2) with edges 1-2, 2-3 and 3-4 of each 4-point
       /// record in xTin, yTin. A crossing within 0.003 of one already stored, as where records
       /// share an edge, is kept once, and each stored crossing keeps its edge ends in xs1/ys1 and
       /// xs2/ys2. Results are 1-based in the order found, with kSect their count.
       /// </summary>
       public static void FindSection(double x1, double y1, double x2, double y2,
           int kTin, double[] xTin, double[] yTin, out int kSect,
           double[] xs, double[] ys, double[] xs1, double[] ys1, double[] xs2, double[] ys2)
        {
            int j,i,kc,n,n1,n2,n3,n4,n5,n6,k;
            double xx1,yy1,xx2,yy2,xx3,yy3,xx4,yy4,xx0,yy0,xk,yk,t0,t1,t2;
            double[] xn=new double[5];
            double[] yn=new double[5];
            j=0;i=0;kc=0;n=0;n1=n2=n3=n4=n5=n6=0;
            xx2=yy2=xx3=yy3=xx4=yy4=xx0=yy0=xk=yk=t0=t1=t2=0;
            kSect=0;
            kc=kTin/4;
            n=-3;
            kSect=0;
            for(j=1;j<=kc;j++)
            {
                n=n+4;
                xn[1]=xTin[n];
                yn[1]=yTin[n];
                xn[2]=xTin[n+1];
                yn[2]=yTin[n+1];
                xn[3]=xTin[n+2];
                yn[3]=yTin[n+2];
                xn[4]=xTin[n+3];
                yn[4]=yTin[n+3];
                for(i=2;i<=4;i++)
                {
                    xx3 = xn[i-1];
                    yy3 = yn[i-1];
                    xx4 = xn[i];
                    yy4 = yn[i];
                    n1=1;
                    TwoLine(x1,y1,xx3,yy3,x2,y2,xx4,yy4,out xx0,out yy0,n1);
                    // A TwoLine result of exactly (0,0) counts as no crossing; n1 is then reused
                    // to count duplicates among the stored points.
                    if(xx0!=0 || yy0!=0)
                    {
                        n1=0;
                        if(kSect>0)
                        {
                            for(k=1;k<=kSect;k++)
                            {
                                xx2 = xs[k]-xx0;
                                yy2 = ys[k]-yy0;
                                t0 = Math.Sqrt((double)(xx2*xx2+yy2*yy2));
                                if(t0<0.003)
                                {
                                    n1=n1+1;
                                    break;
                                }
                            }
                        }
                        if(n1<=0)
                        {
                            kSect=kSect+1;
                            xs[kSect]=xx0;ys[kSect]=yy0;
                            xs1[kSect]=xx3;ys1[kSect]=yy3;
                            xs2[kSect]=xx4;ys2[kSect]=yy4;
                        }
                    }
                }
            }
            return;
        }
    }
}
