/*
 * Splits and resamples plan polylines against polygon contours, and also provides a label placer,
 * a rotated-text printer and an input dialog. ContourClip and LineInOut test the midpoint of each
 * segment with in_out to decide which stretches of a line lie inside a border. They pack those
 * stretches end to end into output arrays, with a count for each piece and 1-based start and end
 * indices. Line_Spl thins a polyline and calls LineSpln, which fits cubic pieces between vertices
 * and samples them at a fixed step; for a closed line it makes a second pass across the seam.
 * CoordInscr picks a flat stretch of a line for a label, ContTextPrevPrint draws rotated text on a
 * white bar, and FormCreate asks for a radius or distance in a modal dialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace MyMining {
 partial class MiningGeometry{
 //===========================================================
 public static void ContourClip(int k, double[] x, double[] y,
      int kt, double[] xt, double[] yt,
      out int kc, int[] kp, int[] k1, int[] k2,
      double[] xc,  double[] yc){
 //===========================================================
 kc = 0;
 int i, j, m, l, nc, i2;
 double xp,yp;
 // The limit starts large and is passed by ref to doubleArray for each array; if the point count
 // then exceeds it, a message is shown and the method returns with kc still 0.
 int db = 999999;
      doubleArray(x,ref db); doubleArray(y,ref db);
      if(k > db) {
      MessageBox.Show("Index array ContourClip");
      return;
      }
      db = 999999;
      doubleArray(xt,ref db); doubleArray(yt,ref db);
      doubleArray(xc,ref db); doubleArray(yc,ref db);
 if(kt > db) {
 MessageBox.Show("Index array ContourClip");
 return;
 }
      db = 999999;
      intArray(k1,ref db); intArray(k2,ref db); intArray(kp,ref db);
 // nc counts finished runs, l counts points in the current run and m is the last index written
 // into xc, yc, which are filled from index 1.
 nc = 0;
 l = 0;
      m = 0;

for( i=1; i<=kt; i++ ){
xp = 0.5*(xt[i-1] + xt[i]);
yp = 0.5*(yt[i-1] + yt[i]);
// The segment from xt[i-1] to xt[i] is classed by its midpoint; a zero from in_out ends any open
// run, and any other value keeps the segment.
j = in_out(k,ref x,ref y,xp,yp);
if(j == 0 && l > 0) { 
nc = nc + 1;
 if(nc > db) {
 MessageBox.Show("Index array ContourClip");
 return;
 }
kp[nc] = l;
l = 0;
 }
if(j != 0) {
   // Opening a run stores both ends of the segment, so every stored run has at least two points;
   // later segments add only their far end.
   if(l == 0){
   l = l + 1;
   m = m + 1;
 xc[m]= xt[i-1];  yc[m]= yt[i-1];  
   l = l + 1;
   m = m + 1;
 xc[m]= xt[i];  yc[m]= yt[i];  
   }
else if(l > 0){
     l = l + 1;
     m = m + 1;
   xc[m]= xt[i];  yc[m]= yt[i];  
}
}
}

// With fewer than two stored points nothing is reported and kc stays 0.
if(m < 2)return;
// A run still open after the last segment is closed here.
if(l > 0) {
nc = nc + 1;
 if(nc > db) {
 MessageBox.Show("Index array ContourClip");
 return;
 }
kp[nc] = l;
}

kc = nc;
if(nc > 0) {
// Turns run lengths into 1-based ranges, e.g. kp = {3, 4} gives k1 = {1, 4} and k2 = {3, 7}.
k1[1] = 1; k2[1] = kp[1];
if(nc > 1) {
for( i=2; i<=nc; i++ ){
k1[i] = k2[i-1] + 1; 
k2[i] = k2[i-1] + kp[i]; 
}
}
}
 }
//===========================================================
public static void ContTextPrevPrint(System.Drawing.Printing.PrintPageEventArgs e, string tText, int x, int y, int hText, int angle, System.Drawing.SolidBrush iColor, int iParam, int iFont){
//
//"Text Print"
//
 double angleR = 0.0;
 double PI = 3.1415926;
 int rBack,tBack, rForth, tForth;
 System.Drawing.Graphics g;
 g = e.Graphics;
 g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
 System.Drawing.Font fnt1 = new System.Drawing.Font("Verdana", hText, System.Drawing.FontStyle.Bold);
 System.Drawing.Font fnt0 = new System.Drawing.Font("Arial", hText, System.Drawing.FontStyle.Regular);
 System.Drawing.Point point1 = new System.Drawing.Point(x, y);


 // The white bar reaches half the text length times hText on each side of (x, y) along the angle,
 // e.g. "ABCD" with hText 10 at 0 degrees runs from x-20 to x+20.
 angleR = angle*PI/180.0;
 rBack = x - Convert.ToInt32( 0.5*tText.Length*hText*Math.Cos(angleR));
 tBack = y - Convert.ToInt32( 0.5*tText.Length*hText*Math.Sin(angleR));;
 rForth = x + Convert.ToInt32( 0.5*tText.Length*hText*Math.Cos(angleR));
 tForth = y + Convert.ToInt32( 0.5*tText.Length*hText*Math.Sin(angleR));
 System.Drawing.Point pback = new System.Drawing.Point(rBack, tBack);
 System.Drawing.Point pForth = new System.Drawing.Point(rForth, tForth);

 System.Drawing.Pen pn1 = new System.Drawing.Pen(System.Drawing.Brushes.White);
 // Integer division: hText 5 gives a bar 2 wide.
 pn1.Width = hText/2;
 g.DrawLine( pn1, pback, pForth);
 pn1.Dispose();

 // Moving the origin to the anchor before rotating makes the text turn about (x, y); both
 // transforms are undone in reverse order below so the Graphics object is left as it was found.
 g.TranslateTransform((float)point1.X, float.Parse(point1.Y.ToString()));
 g.RotateTransform(angle);
 // iParam 0 puts the text start at the point, 1 centres it, and 2 or more draws only the bar;
 // iFont 1 uses bold Verdana, 2 regular Arial, and any other value draws no text.
 if(iParam < 2) {
 System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoClip);
 if(iParam == 0) { stringFormat.Alignment = System.Drawing.StringAlignment.Near; }	//Near//Center//Far
 if(iParam == 1) { stringFormat.Alignment = System.Drawing.StringAlignment.Center; }	//Near//Center//Far
 stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;

if(iFont == 1) {
 g.DrawString(tText, fnt1, iColor, 0, 0, stringFormat);
}
if(iFont == 2) {
 g.DrawString(tText, fnt0, iColor, 0, 0, stringFormat);
}
 stringFormat.Dispose();
 }
 g.RotateTransform(-angle);
 g.TranslateTransform(-(float)point1.X, -float.Parse(point1.Y.ToString()));
 fnt1.Dispose();
 fnt0.Dispose();
 }
//===========================================================
public static void LineInOut( 
      int kBord, double[] xBord, double[] yBord,
      int k, double[] x, double[] y,
      out int kin, int[] ki, int[] kin1, int[] kin2,
      double[] xin,  double[] yin,
      out int kout, int[] ko, int[] kout1, int[] kout2,
      double[] xout,  double[] yout,
      int[] nd, double[] xd, double[] yd,
      double[] xr, double[] yr ){
//
// Intersection at work
//
int j,ic,nc,n2,i,j1,j2;
// Splits the polyline x, y (points 1..k) against the border polygon xBord, yBord (points 0..kBord)
// into inside pieces packed in xin with counts ki and outside pieces packed in xout with counts
// ko.
double x1,y1,x2,y2,x3,y3,x4,y4,xi,yi,xin1,yin1;
// Crossings found on one segment are gathered here from index 1, so up to nine per segment fit.
double[] xr1 = new double[10];
double[] yr1 = new double[10];
double[] rr = new double[10];
kin = 0; kout = 0;
  ic = 0;
  // Every polyline segment is tested against every border edge with TwoLine; each crossing is
  // recorded with nd set to the index of the segment's end point.
  for( j1=2; j1<=k; j1++){
  x1 = x[j1-1]; y1 = y[j1-1];
  x2 = x[j1]; y2 = y[j1];
  for( j2=1; j2<=kBord; j2++){
  x3 = xBord[j2-1]; y3 = yBord[j2-1];
  x4 = xBord[j2]; y4 = yBord[j2];
  nc = 1;
  TwoLine(x1,y1,x3,y3,x2,y2,x4,y4,
       out xi, out yi, ref nc);
  // A result of exactly (0, 0) is taken as no crossing.
  if(xi != 0 || yi != 0){
  ic = ic + 1;
  nd[ic] = j1;
  xd[ic] = xi; yd[ic] = yi;
      }
    }
  }

n2 = 0;
 i = 0;
 // With no crossings the whole line lies on one side, decided by the midpoint of its first
 // segment, and it is copied unchanged as a single piece of k points.
 if(ic == 0){
   xin1 = 0.5*(x[1] + x[2] );
   yin1 = 0.5*(y[1] + y[2] );
 j = in_out(kBord, ref xBord,
   ref yBord, xin1, yin1);
   if(j > 0){
 kin = kin + 1;
  for( j1=1; j1<=k; j1++ ){
  n2 = n2 + 1;
  xin[n2] = x[j1]; yin[n2] = y[j1];
  }
  ki[kin] = k;
  }
 if(j == 0){
kout = kout + 1;
 for( j1=1; j1<=k; j1++ ){
 n2 = n2 + 1;
xout[n2] = x[j1]; yout[n2] = y[j1];
}
ko[kout] = k;
}
}
 if(ic > 0){
//
// Intersection divide and coef. inside
//
//  Intersection sort ND
//
     if(ic > 1){
      // Orders the crossings by segment index; crossings on the same segment are ordered later by
      // distance.
      for( i = 1; i<ic; i++ ){
      nc = i + 1;
      for( j = nc; j<= ic; j++ ){
       if (nd[i] > nd[j]){
	  n2= nd[i]; xin1= xd[i]; yin1= yd[i]; 
          nd[i] = nd[j]; 
          xd[i] = xd[j];
	  yd[i] = yd[j];
          nd[j] = n2; 
          xd[j] = xin1; 
	  yd[j] = yin1;
 }}}}
//
//  Main Loop
//
 nc = 1;
 // xr, yr rebuild the line from index 1 with each crossing inserted as a vertex, so every segment
 // of the rebuilt line lies on one side of the border.
 xr[nc] = x[1];
 yr[nc] = y[1];

 for( j1=2; j1<=k; j1++ ){
 i = 0;
   for( j2 = 1; j2<=ic; j2++ ){
   if(nd[j2] == j1){
 i = i + 1;
 xr1[i] = xd[j2];
 yr1[i] = yd[j2];
 x3 = xd[j2] - x[j1-1];
 y3 = yd[j2] - y[j1-1];
 rr[i] = Math.Sqrt(x3*x3 + y3*y3);
   }
  }
 // A segment without crossings contributes only its end vertex.
 if(i == 0) {
 nc = nc + 1;
 xr[nc] = x[j1];
 yr[nc] = y[j1];
 continue;
 }
//  Sort
      if(i>1){
      // Sorts this segment's crossings by distance from its start vertex so they are inserted in
      // travel order.
      for( j2 = 1; j2<i; j2++ ){
      n2 = j2 + 1;
      for( j = n2; j<= i; j++ ){
       if (rr[j2] > rr[j]){
	  x1 = xr1[j2]; y1 = yr1[j2]; x3 = rr[j2]; 
          xr1[j2] = xr1[j]; 
          yr1[j2] = yr1[j];
          rr[j2] = rr[j];
          xr1[j] = x1; 
          yr1[j] = y1;
          rr[j] = x3;
         }
   }
  }
 }
//
 for( j2 = 1; j2<=i; j2++ ){
 // A crossing is added only if it lies at least 0.005 from the last stored point and from the
 // segment end, which avoids zero-length pieces when the line crosses at a vertex.
 x3 = xr1[j2] - xr[nc];
 y3 = yr1[j2] - yr[nc] ;
 x4 = Math.Sqrt(x3 * x3 + y3 * y3);
 if(x4 >= .005){
 x3 = xr1[j2] - x[j1] ;
 y3 = yr1[j2] - y[j1] ;
 x4 = Math.Sqrt(x3 * x3 + y3 * y3);
 if(x4 >= .005){
 nc = nc + 1;
 xr[nc] = xr1[j2];
 yr[nc] = yr1[j2];
       }
   }
 }
 // The segment end is added unless a stored point already sits within 0.005 of it.
 x3 = x[j1]  - xr[nc];
 y3 = y[j1]  - yr[nc];
 x4 = Math.Sqrt(x3 * x3 + y3 * y3);
 if(x4 >= .005){
 nc = nc + 1;
 xr[nc] = x[j1];
 yr[nc] = y[j1];
 } 
	  }
//  Select inside the contour
//
//
n2 = 0; i = 0;
// Each rebuilt segment is classed by its midpoint; consecutive inside segments form one piece in
// xin, and a piece closes when an outside segment follows.
for( j1=2; j1<=nc; j1++ ){
xin1 = 0.5*(xr[j1-1] + xr[j1] );
yin1 = 0.5*(yr[j1-1] + yr[j1] );
j = in_out(kBord, ref xBord,
   ref yBord, xin1, yin1);
//Positive part
 if(j == 0 && i > 1) {
 kin = kin + 1;
 ki[kin] = i;
 i = 0;
 }
if(j > 0) {
   if(i == 0){
   n2 = n2 + 1;
   i = i + 1;
 xin[n2]= xr[j1 - 1];  yin[n2]= yr[j1 - 1];  
   n2 = n2 + 1;
   i = i + 1;
 xin[n2]= xr[j1];  yin[n2]= yr[j1];  
   }
else if(i > 0){
 // A segment extends the open piece only when it starts within 0.003 of the last stored point.
 x3 = xin[n2] - xr[j1-1];
 y3 = yin[n2] - yr[j1-1] ;
 x4 = Math.Sqrt(x3 * x3 + y3 * y3);
 if(x4 < .003){
     n2 = n2 + 1;
     i = i + 1;
   xin[n2]= xr[j1];  yin[n2]= yr[j1];  
     }
}
}
 }
//
if(i > 1) {
kin = kin + 1;
ki[kin] = i;
}
// Outside the control
//
n2 = 0; i = 0;
// Same pass as above with the test reversed, collecting the outside pieces into xout and ko.
for( j1=2; j1<=nc; j1++ ){
xin1 = 0.5*(xr[j1-1] + xr[j1] );
yin1 = 0.5*(yr[j1-1] + yr[j1] );
j = in_out(kBord, ref xBord,
   ref yBord, xin1, yin1);
 if(j > 0 && i > 1) {
 kout = kout + 1;
 ko[kout] = i;
 i = 0;
 }
if(j == 0) {
   if(i == 0){
   n2 = n2 + 1;
   i = i + 1;
 xout[n2]= xr[j1 - 1];  
 yout[n2]= yr[j1 - 1];  
   n2 = n2 + 1;
   i = i + 1;
 xout[n2]= xr[j1];  
 yout[n2]= yr[j1];  
   }
else if(i > 0){
 x3 = xout[n2] - xr[j1-1];
 y3 = yout[n2] - yr[j1-1] ;
 x4 = Math.Sqrt(x3 * x3 + y3 * y3);
 if(x4 < .003){
     n2 = n2 + 1;
     i = i + 1;
   xout[n2]= xr[j1];  
   yout[n2]= yr[j1];  
     }
}
}
 }
//
if(i > 1) {
kout = kout + 1;
ko[kout] = i;
}
 }
//
if(kin > 0){
// Converts piece counts into 1-based ranges in the packed arrays, e.g. ki = {2, 5} gives kin1 =
// {1, 3} and kin2 = {2, 7}.
kin1[1] = 1; 
kin2[1] = ki[1];
if(kin > 1) {
for( j1=2; j1<=kin; j1++ ){
kin1[j1] = kin2[j1-1] + 1; 
kin2[j1] = kin2[j1-1] + ki[j1]; 
}}}

if(kout > 0) {
kout1[1] = 1; 
kout2[1] = ko[1];
if(kout > 1) {
for( j1=2; j1<=kout; j1++ ){
kout1[j1] = kout2[j1-1] + 1; 
kout2[j1] = kout2[j1-1] + ko[j1]; 
}}}
}

//=============================================================
public static void CoordInscr(int ks, double[] xs, double[] ys,
       out double xins, out double yins, out double angle, out int j1, out int j2){
//
//  Row 'Scrolling'
//
 double x1,y1,x,y,xp,yp,dist,distN,distC,angResult,PI;
 int i,ic,j,kk,nOut,n;
 // All outputs start at zero and stay so when no window qualifies, leaving j1 and j2 at 0.
 xins = 0.0; yins = 0.0; angle = 0.0; j1 = 0; j2 = 0;
 PI = 3.1415926;
 distN = 9999999.0;
 ic = 1;
 n = 3;
 kk = 2;
 j = 0;
 int kb = 999999; 
 doubleArray(xs,ref kb);
 doubleArray(ys,ref kb);
 if(ks > kb) {
 MessageBox.Show("Index array CoordInscr");
 return;
 }

 int k=0, kEnd=0;
      // Slides a window two steps wide along the line: the first pass has ic = 2, n = 4 and middle
      // point j = 3, and the loop stops once n reaches ks.
      for(i=1; i<=ks; i++ ){
  ic = ic +1;
  n = ic + kk ;
  if(n >= ks){ break;}
  j = (ic+n)/2;
  for(int i1 = ic; i1<=n;  i1++){
  // DistPnt measures the middle point against the chord from xs[ic] to xs[n]; the window with the
  // smallest distance and nOut > 0, that is the flattest one, is kept.
  DistPnt(xs[j], ys[j],
	xs[ic],ys[ic],xs[n],ys[n],out dist,
	 out nOut, out x, out y);
  if(nOut > 0 && distN > dist){
     distN = dist;
     k = ic;
     kEnd = n;
  }
}
}
//
if(kEnd > k ){
  x1 = xs[kEnd] - xs[k];  
  y1 = ys[kEnd] - ys[k];  
  // The chord direction becomes the angle in radians, with 2π added to negative values, and the
  // chord midpoint becomes the anchor.
  angResult = Math.Atan2(y1,x1);
  if(angResult < 0.0){
  angResult = angResult + 2*PI;
  }
   xins = .5*(xs[k] + xs[kEnd]);
   yins = .5*(ys[k] + ys[kEnd]);
   angle = angResult;
     j1 = k;
     j2 = kEnd;
}
//
}
//=============================================================
public static void Line_Spl(int ke, ref double[] xe, ref double[] ye,
  out int k, ref double[] x, ref double[] y, ref double[] xr,
  ref double[] yr, int nVertex){
//
 double xi,yi,ai,bi,ru,ruMin,ruMax,si;
 int i,n,j,it2,n2,j1,k1,N2,j2;
 double shag = 0.7;
 ai = bi =  ru = ruMin = ruMax = xi = yi = ai = si = 0.0;
 it2 = n = n2 = j1 = k1 = N2 = j2 = j = 0;

 k = 0;
 int kb = 999999; 
 doubleArray(xe,ref kb);
 doubleArray(ye,ref kb);
 if(ke > kb) {
 MessageBox.Show("Index array Line_Spl");
 return;
 }
 kb = 999999; 
 doubleArray(x,ref kb);doubleArray(y,ref kb);
 doubleArray(xr,ref kb);doubleArray(yr,ref kb);
 ai = xe[0];
 bi = ye[0];
 ruMin = 0.0;
 // ruMin ends as the total length of the input line.
 for (i = 1; i<=ke; i++ ){
 xi = xe[i] - xe[i-1];
 yi = ye[i] - ye[i-1];
 ruMax = Math.Sqrt(xi*xi + yi*yi);
 ruMin = ruMin + ruMax;
 }

 // Raises the sampling step by 0.05 from 0.75 until the line gives at most nVertex points, e.g.
 // length 100 with nVertex 100 passes 133, 125, 118, 111 and 105 points and stops near a step of
 // 1.0.
 do{
 shag = shag + .05;
 it2 = Convert.ToInt32(ruMin/shag);
 }while( it2 > nVertex );

//
//      Line's rarefaction
 n = 0;
 // Thins the line in place, dropping any vertex closer than 0.1 to the last kept one; ke becomes
 // the last kept index.
 for (i=1; i<=ke; i++ ){
xi = xe[i] - xe[n];
yi = ye[i] - ye[n];
ru = Math.Sqrt(xi*xi + yi*yi);
if(ru < 0.1) {continue;}
n = n + 1;
xe[n] = xe[i];
ye[n] = ye[i];
}
ke = n;
// The end to connect?
xi = xe[ke] - xe[0];
yi = ye[ke] - ye[0];
ru = Math.Sqrt(xi*xi + yi*yi);
// Ends within 0.1 of each other mark a closed line: k1 = 1 tells LineSpln to close it, and the
// repeated end vertex is dropped.
if(ru < .1) {
k1 = 1; ke = ke - 1; 
}
//
LineSpln( k1,ref xe,ref ye, ke,
	ref x, ref y, out n, shag); 
// A zero count from LineSpln ends the method with k = 0.
if(n == 0) {
MessageBox.Show("Index array Line_Spl");
k = 0;
return;
}
//Start End
k = n;
 // Closed line: a second spline is fitted on the ring restarted at its last vertex, and its points
 // replace the first pass near the seam.
 if(k1 > 0){
 // j1 is the first-pass spline point nearest the last vertex; points 0..j1 are kept.
 si = 99999.9;
 for (i= 0; i<=n; i++ ){
     xi = x[i] - xe[ke];
     yi = y[i] - ye[ke] ;
     ru = Math.Sqrt(xi*xi + yi*yi);
     if(ru <= si){
         si = ru;
	 j1 = i;
     }
 }
//  End
 n = 0;
 // Rotates the ring so xr starts at the last vertex, followed by vertices 0..ke-1.
 xr[n] = xe[ke];
 yr[n] = ye[ke] ;
 N2 = ke - 1;
for(i = 0; i<= N2 ; i++ ){
n = n + 1;
xr[n] = xe[i];
yr[n] = ye[i];
}
N2 = n;
//
//      Line's rarefaction
 n = 0;
 for (i=1; i<=N2; i++ ){
xi = xr[i] - xr[n];
yi = yr[i] - yr[n];
ru = Math.Sqrt(xi*xi + yi*yi);
if(ru < 0.1) {continue;}
n = n + 1;
xr[n] = xr[i];
yr[n] = yr[i];
}
N2 = n;
// The end to connect?
xi = xr[N2] - xr[0];
yi = yr[N2] - yr[0];
ru = Math.Sqrt(xi*xi + yi*yi);
if(ru <= .1) {
N2 = N2 - 1;
} 
LineSpln( k1,ref xr,ref yr, N2,
	ref xe, ref ye, out ke, shag); 
if(ke == 0) {
MessageBox.Show("Index array Line_Spl");
k = 0;
return;
}
//
 j2 = 1;
 // j becomes the second-pass point just before the one nearest the original first vertex, and
 // points 1..j are appended after x[j1].
 si = 99999.9;
 for (i= 0; i<=ke; i++ ){
     xi = xe[i] - xr[j2];
     yi = ye[i] - yr[j2] ;
     ru = Math.Sqrt(xi*xi + yi*yi);
     if(ru <= si){
         si = ru;
	 j = i;
     }
 }
 j = j - 1;
 for (i=j2; i<=j; i++ ){
     j1 = j1 + 1;
     x[j1] = xe[i];
     y[j1] = ye[i];
 }
n = j1;
k = j1;
ke = j1;
//
xi = x[0] - ai;
yi = y[0] - bi;
ru = Math.Sqrt(xi*xi + yi*yi);
if(ru >= .03) {
xe[0] = ai;
ye[0] = bi;
n = 0;
for(i = 0; i<=ke; i++ ){
n = n + 1;
xe[n] = x[i];
ye[n] = y[i];
}
ke = n;
k = n;
for(i = 0; i<=n; i++ ){
x[i] = xe[i];
y[i] = ye[i];
}
}
//
if(ru < .03) {
for(i = 0; i<=ke; i++ ){
xe[i] = x[i];
ye[i] = y[i];
}}
//
xi = xe[ke] - xe[0];
yi = ye[ke] - ye[0] ;
ruMax = Math.Sqrt(xi*xi + yi*yi);
// Forces the closed line to end exactly on its start point.
if(ruMax >= .005) {
xe[ke] = xe[0];
ye[ke] = ye[0];

}
return;
}
//
//      Line's start - end add
//
x[0]=xe[0];y[0]=ye[0];
// Open line: pins the spline's ends to the original end vertices.
x[n]=xe[ke];y[n]=ye[ke];

//
//      Line's rarefaction
n2 = 0;
// Keeps only points more than 0.1 from the last kept one, then overwrites the last kept point with
// the end vertex so the end is never lost.
for (i=1; i<=n; i++ ){
xi = x[i] - x[n2];
yi = y[i] - y[n2];
ru = Math.Sqrt(xi*xi + yi*yi);
if(ru > 0.1) {
n2 = n2 + 1;
x[n2] = x[i];
y[n2] = y[i];
}
}

x[n2] = xe[ke];
y[n2] = ye[ke];
n = n2;
k = n;
ke = n;
// xe, ye get the result and are thinned again with the 0.1 rule, while x, y keep the copy whose
// last index is k.
for(i = 0; i<=ke; i++ ){
xe[i] = x[i];
ye[i] = y[i];
}

//
//      Line's rarefaction
n = 0;
for (i=1; i<=ke; i++ ){
xi = xe[i] - xe[n];
yi = ye[i] - ye[n];
ru = Math.Sqrt(xi*xi + yi*yi);
if(ru < 0.1) {continue;}
n = n + 1;
xe[n] = xe[i];
ye[n] = ye[i];
}
ke = n;
}
//=============================================================
public static void LineSpln( int it, ref double[] xb,
			ref double[] yb, int N, 
			ref double[] xt, ref double[] yt, 
			out int kxy, double shag){
//
double xi1,yi1,ruByMax,xinp,xin2,yinp,yin2,p1,p2,w1,w2;
double xi2,yi2;
double ru,v5,v6;
double ruBy,ruNext,si,rx;
int it1,n1,i,j,i3,it2,n;
xinp = yinp = xin2 = yin2 = xi2 = yi2 = ruNext = 0.0;
i3 = 0;
kxy = 0;
int kb = 999999; 
doubleArray(xt,ref kb);doubleArray(yt,ref kb);
// The closing copy needs room at index N+1 in xb; a closed line's last segment then ends on xb[0].
xb[N+1] = xb[0]; yb[N+1] = yb[0];
xi1 = xb[1] - xb[0];
yi1 = yb[1] - yb[0];
ruBy = Math.Sqrt(xi1*xi1 + yi1*yi1); ruByMax = ruBy;
// Open line (it <= 0): the start tangent is extrapolated as 1.25 times the unit direction of the
// first edge minus 0.25 times that of the second, and N segments are drawn.
if(it <= 0) {
xi2 = xb[2] - xb[1];
yi2 = yb[2] - yb[1];
ruNext = Math.Sqrt(xi2*xi2 + yi2*yi2);
xinp = 1.25*xi1/ruBy - .25*(xb[2] - xb[1])/ruNext;
yinp = 1.25*yi1/ruBy - .25*(yb[2] - yb[1])/ruNext;
i3 = N;
}
// Closed line: the start tangent averages the unit directions of the closing edge and the first
// edge, and N+1 segments are drawn.
if( it > 0) {
xi2 = xb[0] - xb[N];
yi2 = yb[0] - yb[N] ;
ruNext = Math.Sqrt(xi2*xi2 + yi2*yi2);
xinp = .5*((xb[0] - xb[N])/ruNext + xi1/ruBy);
yinp = .5*((yb[0] - yb[N])/ruNext + yi1/ruBy);
i3 = N + 1;
}
it1 = - 1;
for( i=1; i<=i3; i++ ){
// Tangent line in the second point
if( i > N ){
// Closing segment: its end tangent averages its own direction and the first edge's direction
// (ruByMax is the first edge length), matching the start tangent so the seam is smooth.
xin2 = .5*(xi1/ruBy*ruByMax + (xb[1]-xb[0]));
yin2 = .5*(yi1/ruBy*ruByMax + (yb[1]-yb[0]));
xin2 = xin2/ruByMax;
yin2 = yin2/ruByMax;
}
// Last segment of an open line: the end tangent is extrapolated like the start one, from the
// current and previous edges.
if(i == N && it == 0) {
xi2 = xb[N-1] - xb[N-2] ;
yi2 = yb[N-1] - yb[N-2] ;
ru = Math.Sqrt(xi2*xi2 + yi2*yi2);
xin2 = 1.25*xi1/ruBy - .25*(xb[N-1]-xb[N-2])/ru;
yin2 = 1.25*yi1/ruBy - .25*(yb[N-1]-yb[N-2])/ru;
}
if(i == N && it > 0) {
xi2 = xb[i+1] - xb[i];
yi2 = yb[i+1] - yb[i];
ruNext = Math.Sqrt(xi2*xi2 + yi2*yi2);
xin2 = .5*(xi1/ruBy + xi2/ruNext);
yin2 = .5*(yi1/ruBy + yi2/ruNext);
}
// Interior vertex: the tangent is the mean of the unit directions of the edges before and after
// it.
if( i < N){
xi2 = xb[i+1] - xb[i];
yi2 = yb[i+1] - yb[i] ;
ruNext = Math.Sqrt(xi2*xi2 + yi2*yi2);
xin2 = .5*(xi1/ruBy + xi2/ruNext);
yin2 = .5*(yi1/ruBy + yi2/ruNext);
}
// Cubic in rx from 0 to sqrt(L), where L is the chord length: v carries the start tangent, and p
// and w make the curve reach xb[i] with end tangent xin2, since p·L^1.5 + w·L + v·sqrt(L) adds up
// to the chord vector.
p2 = (xinp + xin2 - 2.0*xi1/ruBy)/(Math.Sqrt(ruBy));
p1 = (yinp + yin2 - 2.0*yi1/ruBy)/(Math.Sqrt(ruBy));
w2 = 3.0*xi1/ruBy - 2.0*xinp - xin2;
w1 = 3.0*yi1/ruBy - 2.0*yinp - yin2;
v5 = xinp*Math.Sqrt(ruBy);
v6 = yinp*Math.Sqrt(ruBy);
// The number of steps is the chord length over the step size, rounded, with a minimum of one; e.g.
// L = 4 with shag 1 gives rx = 0, 0.5, 1, 1.5.
it2 = Convert.ToInt32(ruBy/shag + .000001);
if(it2 < 1) { it2 = 1; }
si = Math.Sqrt(ruBy)/it2;
n1 = it2 - 1;
// Each segment writes its start but not its end, which is the next segment's start; only the final
// segment also writes its end point.
if(i == i3) { n1 = it2; }
n = n1;
for( j=0; j<=n; j++ ){
rx = j*si;
it1 = it1 + 1;
// it1 is checked against the limit returned through doubleArray for xt, yt, and overflow returns
// kxy = 0.
if(it1 > kb) {
MessageBox.Show("Index array LineSpln");
kxy = 0;
return;
}
xt[it1] =  xb[i-1] +  p2*rx*rx*rx + w2*rx*rx + v5*rx;
yt[it1] = yb[i-1] + p1*rx*rx*rx + w1*rx*rx + v6*rx;
}
// The end tangent and the next edge become the start values of the next segment.
xinp = xin2; yinp = yin2; xi1 = xi2; yi1 = yi2; ruBy = ruNext;
}

// kxy is the index of the last point written, one less than the count.
kxy = it1;
 }
//=========================================================
      public static void FormCreate(int iParam, out int iRadio, out double rRad, out double pRad, out string sForm,
		     out string pForm, string sTmp1, string sTmp2){
      // Outputs are cleared first; they keep entered values only if Confirm closes the dialog.
      iRadio = 0;
      rRad = 0.0;
      pRad = 0.0;
      sForm = "";
      pForm = "";
//
//"Input Data"

      System.Windows.Forms.Form mFormDialog = new System.Windows.Forms.Form();
//
      TextBox mValue = new TextBox();
      mValue.Left=110; mValue.Top=45;
      mValue.Text="0";mValue.Width=70;
//
      mFormDialog.Size = new System.Drawing.Size(230,200);
      mFormDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      mFormDialog.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      mFormDialog.Text = "Input Data";
      mFormDialog.MaximizeBox = false;mFormDialog.MinimizeBox = false;
      mFormDialog.Controls.Add(mValue); 
      mFormDialog.BackColor = System.Drawing.Color.Gold;
//
      System.Windows.Forms.Button mOk = new System.Windows.Forms.Button();
      mOk.Text = "Confirm";
      mOk.Font = new System.Drawing.Font("Arial",10,System.Drawing.FontStyle.Bold);
      mOk.Size = new System.Drawing.Size(80,24);
      mOk.Location=new System.Drawing.Point (15,120);
      mOk.BackColor=System.Drawing.Color.Silver;
      mOk.Visible = true;
      // The buttons' DialogResult closes the modal dialog and sets its result without any event
      // handler.
      mOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      mFormDialog.Controls.Add(mOk);
//
      System.Windows.Forms.Button mCancel = new System.Windows.Forms.Button();
      mCancel.Text = "Cancel";
      mCancel.Font = new System.Drawing.Font("Arial",10,System.Drawing.FontStyle.Bold);
      mCancel.Size = new System.Drawing.Size(80,24);
      mCancel.Location=new System.Drawing.Point (125,120);
      mCancel.BackColor=System.Drawing.Color.Silver;
      mCancel.Visible = true;
      mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      mFormDialog.Controls.Add(mCancel);
//
      System.Windows.Forms.Label mLblTop = new System.Windows.Forms.Label();
      mLblTop.Left = 0;
      mLblTop.Top = 0;
      mLblTop.BackColor=System.Drawing.Color.Yellow;
      mLblTop.Width=225;
      mLblTop.Height=15;
      sTmp2 = "Distance between selected points = " + sTmp1 + " m";
// iParam chooses the wording: 1, 4 and 5 blank the top line, 6 shows the preceding vertex spacing,
// 4 to 6 ask for a distance instead of a radius, and 2 and 3 reset labels below.
if(iParam == 1 || iParam == 4 || iParam == 5) { sTmp2 = "";}
if(iParam == 6) { sTmp2 = "Preceding distance between vertexes = " + sTmp1 + " m";}
      mLblTop.Text = sTmp2;
      mFormDialog.Controls.Add(mLblTop);
//
      System.Windows.Forms.Label mLblCenter = new System.Windows.Forms.Label();
      mLblCenter.Left = 15;
      mLblCenter.Top = 25;
      mLblCenter.BackColor=System.Drawing.Color.Yellow;
      mLblCenter.Width=190;
      mLblCenter.Height=15;
      mLblCenter.Text="Radius must be > then half of Distance";
if(iParam == 1 || iParam == 4 || iParam == 5 || iParam == 6) { mLblCenter.Text="";}
      mFormDialog.Controls.Add(mLblCenter);
//
      System.Windows.Forms.Label mLblBottom = new System.Windows.Forms.Label();
      mLblBottom.Left = 45;
      mLblBottom.Top = 47;
      mLblBottom.BackColor=System.Drawing.Color.Yellow;
      mLblBottom.Width=60;
      mLblBottom.Height=15;
      mLblBottom.Text="Radius,m =";
if(iParam == 4 || iParam == 5 || iParam == 6) { mLblBottom.Text="Dist.,m =";}
      mFormDialog.Controls.Add(mLblBottom);
//
      iRadio = 0;
      System.Windows.Forms.RadioButton mLeft = new System.Windows.Forms.RadioButton();
      System.Windows.Forms.RadioButton mRight = new System.Windows.Forms.RadioButton();
      // iParam 2 adds Left and Right choices with Left preselected; for other values the radio
      // buttons are never checked and iRadio stays 0.
      if(iParam == 2) {
      mLblTop.Text="Set up Distance of new line from selected line";
      mLblCenter.Text="and position of new line: Left or Right ";
      mLblBottom.Text="Dist.,m =";
      mLeft.Top=70; mLeft.Left=45;
      mLeft.Width=60; mLeft.Height=15;
      mLeft.BackColor = System.Drawing.Color.LightGray;
      mLeft.Text="Left"; mLeft.Visible=true; mLeft.Checked=true;
      mFormDialog.Controls.Add(mLeft);
      mRight.Top=70; mRight.Left=120;
      mRight.Width=60; mRight.Height=15;
      mRight.BackColor = System.Drawing.Color.LightGray;
      mRight.Text="Right"; mRight.Visible=true;
      mFormDialog.Controls.Add(mRight);
      }
//
      System.Windows.Forms.Label mLblBottom1 = new System.Windows.Forms.Label();
      TextBox mValue1 = new TextBox();
// iParam 3 adds a second box for the transient radius.
if(iParam == 3) {
mLblBottom.Text="Radius,m =";
      mLblBottom1.Left = 15;
      mLblBottom1.Top = 90;
      mLblBottom1.BackColor=System.Drawing.Color.Yellow;
      mLblBottom1.Width=110;
      mLblBottom1.Height=15;
      mLblBottom1.Text="Transient Radius,m =";
      mFormDialog.Controls.Add(mLblBottom1);
      mValue1.Left=130; mValue1.Top=88;
      mValue1.Text="0";mValue1.Width=70;
      mFormDialog.Controls.Add(mValue1); 
}
      mFormDialog.ShowDialog();
if(mValue.Text == "")mValue.Text="0";
// A blank box is read as 0; text that does not parse also leaves rRad at 0, while sForm keeps the
// raw text.
double.TryParse(mValue.Text, out rRad);
sForm=mValue.Text;
if(iParam == 3) {
// A blank transient radius defaults to half the radius, e.g. a radius of 10 gives "5.00".
if(mValue1.Text == "")mValue1.Text=string.Format("{0:F2}",0.5*rRad);
double.TryParse(mValue1.Text, out pRad);
pForm=mValue1.Text;
}
      if(mLeft.Checked) { iRadio = 1; }
      if(mRight.Checked){ iRadio = 2; }
// Values are returned only on Confirm; closing the dialog any other way clears every output.
if (mFormDialog.DialogResult == System.Windows.Forms.DialogResult.OK){
mFormDialog.Dispose();
return;
}
iRadio = 0;rRad=0.0;pRad=0.0;sForm="";pForm="";
      mFormDialog.Dispose();
}
//===========================================================
}
}
