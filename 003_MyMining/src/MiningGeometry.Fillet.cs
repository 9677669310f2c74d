/*
 * Builds circular arcs that join two line segments, draws a selected polyline, and sums grid
 * volumes. Both fillet methods use the TwoLine point of the two segments as the corner and measure
 * each segment's ends from it. They then work out a centre and radius and put three arc points
 * (start, middle, end) in xt/yt. Arc_3Pnt turns those points into xa/ya and sets kt. Rad and
 * (xRad, yRad) return the radius and centre, and callers must give xt/yt at least three elements.
 * DrawSelLine maps world points to the window through XYtoWIN, and Volume multiplies grid heights
 * by the cell area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyMining
{
	partial class MiningGeometry
	{
  		/// <summary>
  		/// Fillets two segments so that the arc's middle point lies at distance bisec from their
  		/// corner along the bisector. The radius is not an input: it follows from the angle between
  		/// the segments and from bisec.
  		/// </summary>
  		public static void FilletBisect(double x1, double y1, double x2, double y2, double x3, double y3, double x4, 
										double y4, double bisec, out double Rad, out double xRad, out double yRad, out int kt, 
										ref double[] xa, ref double[] ya, ref double[] xt, ref double[] yt)
		{
			int nTw;
			double PI, PIx2, h, xntr, yntr, xw, yw, rad1, rad2, aa, ang2, bx, by,
				xxTw, yyTw, ax1, ay1, bx1, by1, cx1, cy1, dx1, dy1, x01, y01, angbb, angaa, xx, yy, dLenT,
				angArc1, angArc2;

		    Rad = xRad = yRad = 0.0;
			xntr = yntr = xw = yw = rad1 = rad2 = aa = ang2 = bx = by = 0.0;
		    xxTw = yyTw = ax1 = ay1 = bx1 = by1 = cx1 = cy1 = dx1 = dy1 = x01 = y01 = angbb = angaa = xx = yy = 0.0;
		    dLenT = 0.0; angArc1 = angArc2 = 0.0;

			PI = 3.1415926; PIx2 = 2.0 * PI;
			// kt is set only by Arc_3Pnt, so every early return leaves kt at -1 and Rad, xRad,
			// yRad at 0.
			kt = -1;
			if(bisec <= 0.0) return;
			// переподчиняем координаты точек
			nTw = 0;
			// xw,yw is treated below as the corner of the two segments. Ends are then swapped so
			// that (x1,y1) and (x3,y3) are each segment's end nearer that corner.
			TwoLine(x1,y1,x3,y3,x2,y2,x4,y4,out xw, out yw, ref nTw);
		    xx = x1 - xw; yy = y1 - yw;
		    dLenT = Math.Sqrt(xx*xx+yy*yy);
			xx = x2 - xw; yy = y2 - yw;
		    angArc2 = Math.Sqrt(xx*xx+yy*yy);
		    if(angArc2 < dLenT)
			{
				 xxTw = x1; yyTw = y1;
			     x1 = x2; y1 = y2;
			     x2 = xxTw; y2 = yyTw;
			}

		    xx = x3 - xw; yy = y3 - yw;
		    dLenT = Math.Sqrt(xx*xx+yy*yy);
			xx = x4 - xw; yy = y4 - yw;
		    angArc2 = Math.Sqrt(xx*xx+yy*yy);
		    if(angArc2 < dLenT)
			{
				 xxTw = x3; yyTw = y3;
			     x3 = x4; y3 = y4;
			     x4 = xxTw; y4 = yyTw;
			}
			// вычисляем направления проводимой линии
		    xx = x2 - x1; yy = y2 - y1;
		    h = Math.Sqrt(xx*xx+yy*yy);
		    if(h < 0.001) return;
		    // angbb points from the near end to the far end, away from the corner, and angaa is
		    // its normal turned by a quarter turn. ang2 and aa play the same roles for the second
		    // segment.
		    angbb = Math.Atan2(yy,xx);
			if(angbb < 0.0) angbb += PIx2;
		    angaa = angbb + 0.5*PI; if(angaa >= PIx2) angaa -= PIx2;
		                                        
		    xx = x4 - x3; yy = y4 - y3;
		    h = Math.Sqrt(xx*xx+yy*yy);
		    if(h < 0.001) return;
		    ang2 = Math.Atan2(yy,xx);
			if(ang2 < 0.0) ang2 += PIx2;
		    aa = ang2 + 0.5*PI; if(aa >= PIx2) aa -= PIx2;
			// первые приближения координат сопрягающей дуги - радиального отрезка в подчиненной системе координат
		    ax1 = xw + bisec*Math.Cos(angbb); ay1 = yw + bisec*Math.Sin(angbb);
		    bx1 = xw + bisec*Math.Cos(ang2);  by1 = yw + bisec*Math.Sin(ang2);
		    // The points at distance bisec along both segments coincide when the segments leave
		    // the corner in the same direction, so no bisector exists.
		    xx = ax1 - bx1; yy = ay1 - by1;  h = Math.Sqrt(xx*xx+yy*yy);
			if( h < 0.01) return;
			xntr = 0.5*(ax1 + bx1);
			yntr = 0.5*(ay1 + by1);
			xx = xntr - xw; yy = yntr - yw;
			// The direction from the corner to the midpoint of ax1 and bx1 is the bisector. xntr
			// is then placed on it at distance bisec from the corner.
			ang2 = Math.Atan2(yy,xx);
			if(ang2 < 0.0) ang2 += PIx2;
			xntr = xw + bisec*Math.Cos(ang2);   yntr = yw + bisec*Math.Sin(ang2);
			cx1 = xntr + bisec*Math.Cos(angaa); cy1 = yntr + bisec*Math.Sin(angaa);
			nTw = 0;
			TwoLine(x1,y1,cx1,cy1,x2,y2,xntr,yntr, out x01, out y01, ref nTw);
		    xx = xntr - x01; yy = yntr - y01;
		    rad1 = Math.Sqrt(xx*xx+yy*yy);
			dx1 = xntr + bisec*Math.Cos(aa); dy1 = yntr + bisec*Math.Sin(aa);
			nTw = 0;
			TwoLine(x3,y3,dx1,dy1,x4,y4,xntr,yntr, out bx, out by, ref nTw);
		    xx = xntr - bx; yy = yntr - by;
		    rad2 = Math.Sqrt(xx*xx+yy*yy);

		    // A centre at distance d on the bisector lies d*s from each line, where s = xx/bisec.
		    // The arc's nearest point to the corner is then d - r = d(1-s). Setting that to bisec
		    // gives r = bisec*xx/(bisec-xx). For a right angle with bisec = 1, xx = 0.7071 and r =
		    // 2.414, so the centre is at 3.414 and the arc passes at 1 from the corner.
		    xx = 0.5*(rad1+rad2); 
		    rad2 = bisec*xx/(bisec-xx);
		    // The centre lies at bisec+radius along the bisector. Perpendicular feet from it onto
		    // each line give the tangent points x01,y01 and bx,by. The radius is the average of
		    // the two distances to those points.
		    cx1 = xw + (bisec+rad2)*Math.Cos(ang2); cy1 = yw + (bisec+rad2)*Math.Sin(ang2);
			dx1 = cx1 + bisec*Math.Cos(angaa); dy1 = cy1 + bisec*Math.Sin(angaa);
			nTw = 0;
			TwoLine(x1,y1,cx1,cy1,x2,y2,dx1,dy1, out x01, out y01, ref nTw);
		    xx = cx1 - x01; yy = cy1 - y01;
		    rad1 = Math.Sqrt(xx*xx+yy*yy);
			dx1 = cx1 + bisec*Math.Cos(aa); dy1 = cy1 + bisec*Math.Sin(aa);
			nTw = 0;
			TwoLine(x3,y3,cx1,cy1,x4,y4,dx1,dy1, out bx, out by, ref nTw);
		    xx = cx1 - bx; yy = cy1 - by;
		    rad2 = Math.Sqrt(xx*xx+yy*yy);
		    rad2 = 0.5*(rad1+rad2);
			xt[0] = x01; yt[0] = y01;
			// The middle point is one radius back from the centre toward the corner, which puts it
			// at distance bisec from the corner.
			xt[1] = cx1 - rad2*Math.Cos(ang2);
			yt[1] = cy1 - rad2*Math.Sin(ang2);
			xt[2] = bx; yt[2] = by;
			Rad = rad2; xRad = cx1; yRad = cy1;
		    Arc_3Pnt(xt,yt,out rad1, out angArc1, out angArc2, out kt, ref  xa, ref ya, ref  nTw);
		} // end of  FilletBisect

  		/// <summary>
  		/// Fillets two segments. With rdd &gt; 0 the arc has radius rdd; with rdd == 0 the radius
  		/// comes from where the segments end. iLong and nFillet pick which side of the centre the
  		/// middle point lies on. Segments sharing an end, crossing segments and parallel segments
  		/// each have their own branch. A negative rdd reaches none of the final branches, so kt
  		/// stays -1.
  		/// </summary>
  		public static void Fillet(int nFillet,  double x1, double y1, double x2, double y2, double x3, double y3, double x4, 
									double y4, int iLong, double rdd, out double Rad, out double xRad, out double yRad, out  int kt, 
									ref double[] xa, ref double[] ya, ref double[] xt, 
				                    ref double[] yt)
		{
			int nTw, isovpad;
			int k12, k34;
			double PI, PIx2, xntr, yntr, xw, yw, rad2, cx, cy,
				ax1, ay1, bx1, by1, cx1, cy1, dx1, dy1, x01, y01, xx, yy, angArc1, angArc2;
		    double x13, y13, x24, y24, x42, y42, dl13, dl24, dl31, dl42;
			double xdob, ydob, xntr1, yntr1, xntr22, yntr22, dpr1, dpr2, angy, angdob;
		    double azt, xAddAngEnd, yAddAngEnd;
			double ang11, ang22, ang12, ang34, cx2, cy2, cx12, cy12, addLen;
		    Rad = xRad = yRad = 0.0;
			nTw = k12 = k34 = 0;
			ax1 = ay1 = bx1 = by1 = 0.0;
			xntr = yntr = xw = yw = rad2 = 0.0;
		    cx1 = cy1 = dx1 = dy1 = x01 = y01 = xx = yy = 0.0;
			cx12 = cy12 = cx2 = cy2 = cx = cy = 0.0;
		    angArc1 = angArc2 = ang11 = ang22 = ang12 = ang34 = xdob = ydob = 0.0;
			xntr1 = yntr1 = xntr22 = yntr22 = dpr1 = dpr2 = angy = angdob = 0.0;
		    azt = xAddAngEnd = yAddAngEnd = 0.0;
			addLen = 0.0;

			PI = 3.1415926; PIx2 = 2.0 * PI;
			kt = -1;
		    x13 = x1 - x3; y13 = y1 - y3;
		    dl13 = Math.Sqrt(x13*x13 + y13*y13); // первоначальные размссточния длины вершин 1,3
		    x13 = x2 - x3; y13 = y2 - y3;
		    dl31 = Math.Sqrt(x13*x13 + y13*y13); // первоначальные вершин 2,3
		    xx = x1 - x4; yy = y1 - y4;
		    dl42 = Math.Sqrt(xx*xx + yy*yy); // первоначальные вершин 1,4
		    x24 = x2 - x4; y24 = y2 - y4;
		    dl24 = Math.Sqrt(x24*x24 + y24*y24); // первоначальные вершин 2,4
			//  учет сомнительных первоначально заданных линий
		    isovpad = 0;
		    if(dl13 < 0.05) isovpad++;
		    if(dl31 < 0.05) 
			{
				  xAddAngEnd = x2; yAddAngEnd = y2; x2 = x1; y2 = y1; x1 = xAddAngEnd; y1 = yAddAngEnd;
				  isovpad++;
			}
		    if(dl42 < 0.05) 
			{
				xAddAngEnd = x4; yAddAngEnd = y4; x4 = x3; y4 = y3; x3 = xAddAngEnd; y3 = yAddAngEnd;
				isovpad++;
			}
		    if(dl24 < 0.05) 
			{
				xAddAngEnd = x2; yAddAngEnd = y2; x2 = x1; y2 = y1; x1 = xAddAngEnd; y1 = yAddAngEnd;
				xAddAngEnd = x4; yAddAngEnd = y4; x4 = x3; y4 = y3; x3 = xAddAngEnd; y3 = yAddAngEnd;
				isovpad++;
			}
		    // Two or more coinciding pairs make the segments degenerate. A single shared end needs
		    // rdd to fix the radius.
		    if(isovpad > 1) return;
		    if(isovpad == 1 && rdd <= 0.0) return;
		    if(isovpad == 1 && rdd > 0.0) // две вырожденные в точку и сопрягаемая линия с обоих концов
		    {
		        x24 = x2 - x1; y24 = y2 - y1;  angdob = Math.Sqrt(x24*x24 + y24*y24); if(angdob < 0.001) return;
		        x42 = x4 - x3; y42 = y4 - y3;  angy = Math.Sqrt(x42*x42 + y42*y42);   if(angy < 0.001) return;
		        dl24 = Math.Sqrt(x24*x24 + y24*y24);
		        ang11 = Math.Atan2(y24,x24); if(ang11 < 0.0) ang11 += PIx2;
		        ang22 = ang11 + 0.5*PI; if(ang22 >= PIx2) ang22 -= PIx2;
		        dl42 = Math.Sqrt(x42*x42 + y42*y42);
		        ang12 = Math.Atan2(y42,x42); if(ang12 < 0.0) ang12 += PIx2;
		        ang34 = ang12 + 0.5*PI; if(ang34 >= PIx2) ang34 -= PIx2;
		        // The shorter segment is stretched along its own direction to the longer length
		        // addLen, so both far ends are equally far from the shared corner.
		        if(dl24 >= dl42) 
		        {
		            addLen = dl24;
		            x4 = x3 + addLen*Math.Cos(ang12);
		            y4 = y3 + addLen*Math.Sin(ang12);
		        }
		        if(dl42 > dl24) 
		        {
		            addLen = dl42;
		            x2 = x1 + addLen*Math.Cos(ang11);
		            y2 = y1 + addLen*Math.Sin(ang11);
		        }
		        // The normals at the far ends meet at the centre of the circle tangent to both
		        // lines at distance addLen from the corner. dl24 is that circle's radius.
		        cx1 = x2 + addLen*Math.Cos(ang22); cy1 = y2 + addLen*Math.Sin(ang22);
		        cx12 = x4 + addLen*Math.Cos(ang34); cy12 = y4 + addLen*Math.Sin(ang34);
				nTw = 0;
				TwoLine(x2,y2,x4,y4,cx1,cy1,cx12,cy12, out cx, out cy, ref nTw);
		        x24 = x2 - cx;  y24 = y2 - cy;
		        dl24 = Math.Sqrt(x24*x24+y24*y24);
		        // The tangent distance grows in step with the radius, so radius rdd needs tangent
		        // distance rdd*addLen/dl24. For a right angle with addLen = 1, dl24 = 1, and rdd =
		        // 2 gives tangent points 2 from the corner.
		        rad2 = rdd*addLen/dl24;
		        cx1 = x1 + rad2*Math.Cos(ang11);
		        cy1 = y1 + rad2*Math.Sin(ang11);
		        ax1 = cx1 + rad2*Math.Cos(ang22);
		        ay1 = cy1 + rad2*Math.Sin(ang22);
		        bx1 = x3 + rad2*Math.Cos(ang12);
		        by1 = y3 + rad2*Math.Sin(ang12);
		        dx1 = bx1 + rad2*Math.Cos(ang34);
		        dy1 = by1 + rad2*Math.Sin(ang34);
				nTw = 0;
				// The normals through the two tangent points cx1 and bx1 meet at x01,y01, the
				// centre of the rdd arc.
				TwoLine(cx1,cy1,bx1,by1,ax1,ay1,dx1,dy1, out x01, out y01, ref nTw);
				x24 = cx - x1; y24 = cy - y1;
				xdob = Math.Sqrt(x24*x24+y24*y24);
				if(xdob < 0.001) return;
				// angdob is the bisector direction from the corner toward the larger circle's
				// centre.
				angdob = Math.Atan2(y24,x24); if(angdob < 0.0) angdob += PIx2;
				xt[0] = cx1; yt[0] = cy1;
				// The middle point is normally on the corner side of the centre. iLong > 0 moves
				// it to the far side, so Arc_3Pnt traces the other way around.
				xt[1] = x01 - rdd*Math.Cos(angdob);
				yt[1] = y01 - rdd*Math.Sin(angdob);
				if(iLong > 0)
				{ 
					  xt[1] = x01 + rdd*Math.Cos(angdob);
				      yt[1] = y01 + rdd*Math.Sin(angdob);
				}
				xt[2] = bx1; yt[2] = by1;
				Rad = rdd; xRad = x01; yRad = y01;
		        Arc_3Pnt(xt,yt,out angArc2, out angArc1, out xdob, out kt, ref xa, ref ya, ref  nTw);
		        return;
		    }
		    x24 = x2 - x1; y24 = y2 - y1;
		    dl24 = Math.Sqrt(x24*x24 + y24*y24); // длина линии 1,2
		    x42 = x4 - x3; y42 = y4 - y3;
		    dl42 = Math.Sqrt(x42*x42 + y42*y42); // длина линии 3,4
			// если длины отличаются меньше чем на 0.05, удлиняем линию 3,4 с обоих концов
		    if(Math.Abs(dl42-dl24) < 0.05)
			{
				angy = Math.Atan2(y42,x42);
				if(angy < 0.0) angy += PIx2;
				x4 += Math.Cos(angy); y4 += Math.Sin(angy);
				x3 -= Math.Cos(angy); y3 -= Math.Sin(angy);
			}
		    // The segment midpoints give a direction, angdob, used to test whether the segments
		    // are parallel.
		    xntr = 0.5*(x1+x2);
			yntr = 0.5*(y1+y2);
		    xdob = 0.5*(x3+x4);
			ydob = 0.5*(y3+y4);
		    x24 = xdob - xntr; y24 = ydob - yntr; 
		    dl24 = Math.Sqrt(x24*x24 + y24*y24);
			if(dl24 < 0.001) return;
			addLen = Math.Sqrt(x24*x24 + y24*y24);
			angdob = Math.Atan2(y24,x24);
			if(angdob < 0.0) angdob += PIx2;
			angy = angdob;
			xntr1 = x1 + Math.Cos(angy); yntr1 = y1 + Math.Sin(angy); // первое приближение
			nTw = 0;
			TwoLine(x1,y1,x3,y3,xntr1,yntr1,x4,y4,out ax1,out ay1,ref nTw);
		    x13 = x1 - ax1; y13 = y1 - ay1; 
		    dl13 = Math.Sqrt(x13*x13 + y13*y13);
		    xntr1 = x2 + Math.Cos(angy); yntr1 = y2 + Math.Sin(angy);
			nTw = 0;
			TwoLine(x2,y2,x3,y3,xntr1,yntr1,x4,y4,out ax1,out ay1,ref nTw);
		    x13 = x2 - ax1; y13 = y2 - ay1; 
		    dl31 = Math.Sqrt(x13*x13 + y13*y13);
		    dl42 = Math.Abs(dl31-dl13);
		    if(dl42 <= 0.015) 
		    {
				x24 = x2 - x1; y24 = y2 - y1; 
		        dl24 = Math.Sqrt(x24*x24 + y24*y24);
		        if(dl24 < 0.001) return;
		        ang22 = Math.Atan2(y24,x24); if(ang22 < 0.0) ang22 += PIx2;
		        ang34 = ang22 + 0.5*PI; if(ang34 >= PIx2) ang34 -= PIx2;
		        xntr1 = x1 + dl13*Math.Cos(ang34); yntr1 = y1 + dl13*Math.Sin(ang34);
				nTw = 1;
		        TwoLine(x1,y1,x3,y3,xntr1,yntr1,x4,y4,out ax1,out ay1,ref nTw);
		        if(ax1 != 0.0 && ay1 != 0.0) 
		        {
		            x13 = ax1 - x1; y13 = ay1 - y1;
		            dl31 = 0.5*Math.Sqrt(x13*x13 + y13*y13);
		            xntr = 0.5*(x1+ax1); yntr = 0.5*(y1+ay1);
		            xt[0] = x1; yt[0] = y1;
		            xt[1] = xntr - dl31*Math.Cos(ang22);
		            yt[1] = yntr - dl31*Math.Sin(ang22);
		            xt[2] = ax1; yt[2] = ay1;
		            Rad = dl31; xRad = xntr; yRad = yntr;
		            Arc_3Pnt(xt,yt,out dl13, out angArc1, out angArc2, out kt, ref xa, ref ya, ref nTw);
		            return;
		        }
		        x42 = x4 - x3; y42 = y4 - y3;
		        dl42 = Math.Sqrt(x42*x42 + y42*y42);
		        if(dl42 < 0.001) return;
		        ang12 = Math.Atan2(y42,x42); if(ang12 < 0.0) ang12 += PIx2;
		        ang34 = ang12 + 0.5*PI; if(ang34 >= PIx2) ang34 -= PIx2;
		        bx1 = x3 + dl31*Math.Cos(ang34); by1 = y3 + dl31*Math.Sin(ang34);
				nTw = 1;
				TwoLine(x3,y3,x1,y1,bx1,by1,x2,y2,out cx1,out cy1,ref nTw);
		        if(cx1 != 0.0 && cy1 != 0.0) 
		        {
		            x13 = cx1 - x3; y13 = cy1 - y3;
		            dl42 = 0.5*Math.Sqrt(x13*x13 + y13*y13);
		            xntr = 0.5*(x3+cx1); yntr = 0.5*(y3+cy1);
		            xt[0] = x3; yt[0] = y3;
		            xt[1] = xntr - dl42*Math.Cos(ang12);
		            yt[1] = yntr - dl42*Math.Sin(ang12);
		            xt[2] = cx1; yt[2] = cy1;
		            Rad = dl42; xRad = xntr; yRad = yntr;
		            Arc_3Pnt(xt,yt,out dl13, out angArc1, out angArc2, out kt, ref xa, ref ya, ref nTw);
		            return;
		        }
		    } 
			nTw = 0;
		    // xw,yw is the corner where the two lines meet.
		    TwoLine(x1,y1,x3,y3,x2,y2,x4,y4,out xw,out yw,ref nTw);
			// тут возникает потенциальное пересечение вырожденых в отрезок отнтсительно сопрягаемой линии с создающих ее сторон
			DistPnt(xw,yw,x1,y1,x2,y2,out cx1,out k12,out xdob,out ydob);
			DistPnt(xw,yw,x3,y3,x4,y4,out cy1,out k34,out xdob,out ydob);
			// When DistPnt reports k12 > 0 and k34 > 0, a radius is required.
			if(k12 > 0 && k34 > 0 && rdd <= 0.0) return;
			if(k12 > 0 && k34 > 0 && rdd > 0.0)
			{
				xx = xw - x1; yy = yw - y1;
				dl13 = Math.Sqrt(xx*xx+yy*yy);
				xx = xw - x2; yy = yw - y2;
				dl31 = Math.Sqrt(xx*xx+yy*yy);
				// On each line the corner replaces the end nearer to it, and the farther end is
				// kept as the second point.
				if(dl13 <= dl31) { x1 = xw; y1 = yw; }
				if(dl13 > dl31) { x2 = x1; y2 = y1; x1 = xw; y1 = yw; } // the corner becomes the first end: the arc starts from x1, y1
				xx = xw - x3; yy = yw - y3;
				dl13 = Math.Sqrt(xx*xx+yy*yy);
				xx = xw - x4; yy = yw - y4;
				dl31 = Math.Sqrt(xx*xx+yy*yy);
				if(dl13 <= dl31) { x3 = xw; y3 = yw; }
				if(dl13 > dl31) { x4 = x3; y4 = y3; x3 = xw; y3 = yw; }
			    // From here this repeats the shared-end construction above, with the corner as P1
			    // and P3.
			    x24 = x2 - x1; y24 = y2 - y1;
				angdob = Math.Sqrt(x24*x24 + y24*y24); 
				if(angdob < 0.001) return;
				dl24 = Math.Sqrt(x24*x24 + y24*y24);
				ang11 = Math.Atan2(y24,x24); if(ang11 < 0.0) ang11 += PIx2;
				ang22 = ang11 + 0.5*PI; if(ang22 >= PIx2) ang22 -= PIx2;
				x42 = x4 - x3; y42 = y4 - y3;
				angdob = Math.Sqrt(x42*x42 + y42*y42); 
				if(angdob < 0.001) return;
				dl42 = Math.Sqrt(x42*x42 + y42*y42);
				ang12 = Math.Atan2(y42,x42); if(ang12 < 0.0) ang12 += PIx2;
				ang34 = ang12 + 0.5*PI; if(ang34 >= PIx2) ang34 -= PIx2;
				if(dl24 >= dl42) 
				{
					addLen = dl24;
					x4 = x3 + addLen*Math.Cos(ang12);
					y4 = y3 + addLen*Math.Sin(ang12);
				}
				if(dl42 > dl24) 
				{
					addLen = dl42;
					x2 = x1 + addLen*Math.Cos(ang11);
					y2 = y1 + addLen*Math.Sin(ang11);
				}
				cx1 = x2 + addLen*Math.Cos(ang22); cy1 = y2 + addLen*Math.Sin(ang22);
				cx12 = x4 + addLen*Math.Cos(ang34); cy12 = y4 + addLen*Math.Sin(ang34);
				nTw = 0;
				TwoLine(x2,y2,x4,y4,cx1,cy1,cx12,cy12,out cx,out cy, ref nTw);
	            x24 = x2 - cx; y24 = y2 - cy;
	            dl24 = Math.Sqrt(x24*x24+y24*y24);
	            rad2 = rdd*addLen/dl24;
	            cx1 = x1 + rad2*Math.Cos(ang11);
	            cy1 = y1 + rad2*Math.Sin(ang11);
	            ax1 = cx1 + rad2*Math.Cos(ang22);
	            ay1 = cy1 + rad2*Math.Sin(ang22);
	            bx1 = x3 + rad2*Math.Cos(ang12);
	            by1 = y3 + rad2*Math.Sin(ang12);
	            dx1 = bx1 + rad2*Math.Cos(ang34);
	            dy1 = by1 + rad2*Math.Sin(ang34);
				nTw = 0;
				TwoLine(cx1,cy1,bx1,by1,ax1,ay1,dx1,dy1, out x01, out y01, ref nTw);
				x24 = cx - x1; y24 = cy - y1;
				xdob =  Math.Sqrt(x24*x24+y24*y24);
				if(xdob < 0.001) return;
				angdob = Math.Atan2(y24,x24); if(angdob < 0.0) angdob += PIx2;
				xt[0] = cx1; yt[0] = cy1;
				xt[1] = x01 - rdd*Math.Cos(angdob);
				yt[1] = y01 - rdd*Math.Sin(angdob);
				if(iLong > 0)
				{
				     xt[1] = x01 + rdd*Math.Cos(angdob);
				     yt[1] = y01 + rdd*Math.Sin(angdob);
				}
				xt[2] = bx1; yt[2] = by1;
				Rad = rdd; xRad = x01; yRad = y01;
		        Arc_3Pnt(xt,yt,out angArc1, out angArc2, out xdob, out kt, ref xa, ref ya, ref nTw);
		        return;
		    }
		    x24 = xw - x1; y24 = yw - y1;
		    dl24 = Math.Sqrt(x24*x24+y24*y24);
		    x24 = xw - x2; y24 = yw - y2;
		    dl31 = Math.Sqrt(x24*x24+y24*y24);
		    // The ends are swapped so P1 and P3 are the ends nearer the corner.
		    if(dl31 < dl24) 
		    {
		        x42 = x2; y42 = y2;
		        x2 = x1; y2 = y1;
		        x1 = x42; y1 = y42;
		    }
		    x24 = xw - x3; y24 = yw - y3;
		    dl24 = Math.Sqrt(x24*x24+y24*y24);
		    x24 = xw - x4; y24 = yw - y4;
		    dl31 = Math.Sqrt(x24*x24+y24*y24);
		    if(dl31 < dl24) 
		    {
		        x42 = x4; y42 = y4;
		        x4 = x3; y4 = y3;
		        x3 = x42; y3 = y42;
		    }
		    if(k12 > 0 && k34 == 0) 
		    {
		        // match point to line being filleted
				x13 = x3 - xw; y13 = y3 - yw;
		        cx1 = Math.Sqrt(x13*x13 + y13*y13);
		        // get angle of line 12 to dicern new 1 pnt
		        x24 = x2 - x1; y24 = y2 - y1; 
		        dl24 = Math.Sqrt(x24*x24 + y24*y24);
		        if(dl24 < 0.001) return;
		        xntr = Math.Atan2(y24,x24); if(xntr < 0.0) xntr += PIx2;
		        x1 = xw + cx1*Math.Cos(xntr);
		        y1 = yw + cx1*Math.Sin(xntr);
		    }
		    if(k12 == 0 && k34 > 0) 
		    {
		        x24 = x1 - xw; y24 = y1 - yw;
		        cy1 = Math.Sqrt(x24*x24 + y24*y24);
		        x42 = x4 - x3; y42 = y4 - y3;
		        dl42 = Math.Sqrt(x42*x42 + y42*y42);
		        if(dl42 < 0.001) return;
		        ang12 = Math.Atan2(y42,x42); if(ang12 < 0.0) ang12 += PIx2;
		        x3 = xw + cy1*Math.Cos(ang12);
		        y3 = yw + cy1*Math.Sin(ang12);
		    }
		    x24 = x2 - x1; y24 = y2 - y1; 
		    dl24 = Math.Sqrt(x24*x24 + y24*y24);
		    if(dl24 < 0.001) return;
		    ang11 = Math.Atan2(y24,x24); if(ang11 < 0.0) ang11 += PIx2;
		    ang22 = ang11 + 0.5*PI; if(ang22 >= PIx2) ang22 -= PIx2;
		    x42 = x4 - x3; y42 = y4 - y3;
		    dl42 = Math.Sqrt(x42*x42 + y42*y42);
		    if(dl42 < 0.001) return;
		    ang12 = Math.Atan2(y42,x42); if(ang12 < 0.0) ang12 += PIx2;
		    ang34 = ang12 + 0.5*PI; if(ang34 >= PIx2) ang34 -= PIx2;
		    x13 = xw - x1; y13 = yw - y1;
		    dl13 = Math.Sqrt(x13*x13 + y13*y13); // расстояние от вершины до точки 1
		    x24 = xw - x3; y24 = yw - y3;
		    dl42 = Math.Sqrt(x24*x24 + y24*y24); // расстояние от вершины до точки 3
		    // The nearer of P1 and P3 is pushed out to the other's distance from the corner, so
		    // the near ends are equidistant.
		    if(dl13 < dl42) 
		    {
		        x1 = xw + dl42*Math.Cos(ang11);
		        y1 = yw + dl42*Math.Sin(ang11);
		    }
		    if(dl42 < dl13) 
		    {
		        x3 = xw + dl13*Math.Cos(ang12);
		        y3 = yw + dl13*Math.Sin(ang12);
		    }
		    x24 = xw - x2; y24 = yw - y2;
		    dl24 = Math.Sqrt(x24*x24 + y24*y24); // расстояние от вершины до точки 2
		    x13 = xw - x4;
			y13 = yw - y4;
		    dl31 = Math.Sqrt(x13*x13 + y13*y13); // расстояние от вершины до точки 4
		    // The farther of P2 and P4 is pulled in to the nearer one's distance, which is stored
		    // as addLen. On a tie, P4 is moved onto the same distance.
		    if(dl24 <= dl31) 
		    {
		        addLen = dl24;
		        x4 = xw + dl24*Math.Cos(ang12);
		        y4 = yw + dl24*Math.Sin(ang12);
		    }
		    if(dl31 < dl24) 
		    {
		        addLen = dl31;
		        x2 = xw + dl31*Math.Cos(ang11);
		        y2 = yw + dl31*Math.Sin(ang11);
		    }
		    // The normals at P1 and P3 meet at xntr,yntr, the centre of the circle tangent at the
		    // near ends. dpr1 is the average of its two radii. xntr22 and dpr2 come from the far
		    // ends P2 and P4 in the same way.
		    cx1 = x1 + addLen*Math.Cos(ang22); cy1 = y1 + addLen*Math.Sin(ang22);
		    ax1 = x3 + addLen*Math.Cos(ang34); ay1 = y3 + addLen*Math.Sin(ang34);
			nTw = 0;
			TwoLine(x1,y1,x3,y3,cx1,cy1,ax1,ay1, out xntr, out yntr, ref nTw);
		    x13 = x1 - xntr; y13 = y1 - yntr;
		    dl13 = Math.Sqrt(x13*x13 + y13*y13);
		    x24 = x3 - xntr; y24 = y3 - yntr;
		    dl42 = Math.Sqrt(x24*x24 + y24*y24);
		    dpr1 = 0.5*(dl13 + dl42);
		    cx2 = x2 + addLen*Math.Cos(ang22); cy2 = y2 + addLen*Math.Sin(ang22);
		    bx1 = x4 + addLen*Math.Cos(ang34); by1 = y4 + addLen*Math.Sin(ang34);
			nTw = 0;
			TwoLine(x2,y2,x4,y4,cx2,cy2,bx1,by1,out xntr22,out yntr22, ref nTw);
		    x13 = x2 - xntr22; y13 = y2 - yntr22;
		    dl13 = Math.Sqrt(x13*x13 + y13*y13);
		    x24 = x4 - xntr22; y24 = y4 - yntr22;
		    dl42 = Math.Sqrt(x24*x24 + y24*y24);
		    dpr2 = 0.5*(dl13 + dl42);
		    x24 = xntr22 - xw; y24 = yntr22 - yw;
		    dl24 = Math.Sqrt(x24*x24 + y24*y24);
		    if(dl24 < 0.001) return;
		    // angdob is the bisector direction from the corner to the far-end circle's centre.
		    angdob = Math.Atan2(y24,x24); if(angdob < 0.0) angdob += PIx2;
		    // With rdd == 0 and iLong == 0, the arc touches the near ends and its middle point is
		    // on the corner side. nFillet == 2 moves the middle point to the other side.
		    if(rdd == 0.0 && iLong == 0) 
		    {
		        xt[0] = x1; yt[0] = y1;
		        xt[1] = xntr - dpr1*Math.Cos(angdob);
		        yt[1] = yntr - dpr1*Math.Sin(angdob);
		        if(nFillet == 2) 
		        {
		            xt[1] = xntr + dpr1*Math.Cos(angdob);
		            yt[1] = yntr + dpr1*Math.Sin(angdob);
		        }
		        xt[2] = x3; yt[2] = y3;
		        Rad = dpr1; xRad = xntr; yRad = yntr;
		        Arc_3Pnt(xt,yt,out angArc1,out azt,out xAddAngEnd,out kt, ref xa, ref ya, ref nTw);
		        return;
		    }
		    // With rdd == 0 and iLong > 0, the arc touches the far ends and its middle point is
		    // away from the corner. nFillet == 4 moves the middle point to the corner side.
		    if(rdd == 0.0 && iLong > 0) 
		    {
		        xt[0] = x2; yt[0] = y2;
		        xt[1] = xntr22 + dpr2*Math.Cos(angdob);
		        yt[1] = yntr22 + dpr2*Math.Sin(angdob);
		        if(nFillet == 4) 
		        {
		            xt[1] = xntr22 - dpr2*Math.Cos(angdob);
		            yt[1] = yntr22 - dpr2*Math.Sin(angdob);
		        }
		        xt[2] = x4; yt[2] = y4;
		        Rad = dpr2; xRad = xntr22; yRad = yntr22;
		        Arc_3Pnt(xt,yt,out angArc1,out azt,out xAddAngEnd,out kt, ref xa, ref ya, ref nTw);
		        return;
		    }
		    if(rdd > 0.0) 
		    {
		        // The far-end circle has tangent distance addLen for radius dpr2, so radius rdd
		        // needs rdd*addLen/dpr2. In a right angle with addLen = 4 and dpr2 = 4, rdd = 2
		        // places the tangent points 2 from the corner.
		        rad2 = rdd*addLen/dpr2;
		        cx1 = xw + rad2*Math.Cos(ang11); cy1 = yw + rad2*Math.Sin(ang11);
		        cx2 = cx1 + addLen*Math.Cos(ang22); cy2 = cy1 + addLen*Math.Sin(ang22);
		        cx12 = xw + rad2*Math.Cos(ang12); cy12 = yw + rad2*Math.Sin(ang12);
		        bx1 = cx12 + addLen*Math.Cos(ang34); by1 = cy12 + addLen*Math.Sin(ang34);
				nTw = 0;
				// xw,yw are overwritten here with the arc centre, which is no longer the corner.
				TwoLine(cx1,cy1,cx12,cy12,cx2,cy2,bx1,by1,out xw,out yw, ref nTw);
		        Rad = rdd; xRad = xw; yRad = yw;
		        xt[0] = cx1; yt[0] = cy1;
		        xt[2] = cx12; yt[2] = cy12;
		        // Only iLong == 0 and iLong > 0 set the middle point.
		        if(iLong == 0) 
		        {
		            xt[1] = xw - rdd*Math.Cos(angdob);
		            yt[1] = yw - rdd*Math.Sin(angdob);
		        }
		        if(iLong > 0) 
		        {
		            xt[1] = xw + rdd*Math.Cos(angdob);
		            yt[1] = yw + rdd*Math.Sin(angdob);
		        }
		        Arc_3Pnt(xt,yt,out rad2,out angArc1,out angArc2,out kt, ref xa, ref ya, ref nTw);
		    }
		} // end of Fillet

  		/// <summary>
  		/// Draws the kSel+1 points of xLin/yLin as a gold polyline in window coordinates.
  		/// </summary>
  		public static void DrawSelLine(System.Windows.Forms.PaintEventArgs e, int kSel, ref double[] xLin, ref double[] yLin, double scaleWin,
			double xBeg, double yBeg, int xWin, int yWin)
		{
			Graphics gp = e.Graphics;
			int xx, yy;
			xx = yy = 0;
			// kSel >= 1 guarantees at least two points for DrawLines.
			if(kSel < 1) return;
			int dimVar = 999999;
			// dimVar starts high and goes through doubleArray for both arrays. A kSel above the
			// resulting value shows a message and draws nothing.
			doubleArray(xLin, ref dimVar); // для массива не выше размерности
			doubleArray(yLin, ref dimVar); // вектора ошибки
			if(kSel > dimVar) 
			{
				MessageBox.Show("Index array DrawSelLine");
			    return;
			}
			Point[] apT = new Point[kSel+1];  // одномерный массив точек
			int j;
			for (j = 0; j <= kSel; j++) 
			{ xx = 0; yy = 0;
			  XYtoWIN(xLin[j], yLin[j], scaleWin, xBeg, yBeg,xWin, yWin,out xx, out yy);   // массив точек на экран или в файл
			  // A point that XYtoWIN maps to (0,0) keeps the array's default of (0,0).
			  if(xx != 0 || yy != 0) { apT[j].X = xx; apT[j].Y = yy; }  // переносим рассчитанные точки
			}
			using (Pen penSel = new Pen(Color.Gold, 1))
				gp.DrawLines(penSel, apT);
			return;
		} // end of DrawSelLine

		/// <summary>
		/// Adds up the height of each grid cell times the cell area, keeping cut (negative) and
		/// fill (positive) apart. dzGrid needs kPntGrid+1 entries, and zero heights add nothing.
		/// With step 2 and heights -0.5, 1.5, 0, VolMinus is -2 and VolPlus is 6.
		/// </summary>
		public static void Volume(double shagGrid, int kPntGrid, double[] dzGrid, out double VolMinus, out double VolPlus)
		{
		    VolMinus = 0.0;
		    VolPlus = 0.0;
		    double din = shagGrid*shagGrid;
		    for(int j=0; j <= kPntGrid; j++)  // по числу точек
		    {
		        if(dzGrid[j] < 0.0)
				{
		               double w = din*dzGrid[j];
		               VolMinus += w;
		        }
				if(dzGrid[j] > 0.0)
				{
		               double w = din*dzGrid[j];
		               VolPlus += w;
		        }
		    }
		} // end of Volume
	}// end of calss
}// end of namespace
