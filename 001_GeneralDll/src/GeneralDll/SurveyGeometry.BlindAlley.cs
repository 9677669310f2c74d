/*
 * Plans a turning path into a dead end between two wall segments, and fits an arc to the corner of
 * two edges. BlindAlley orders the walls, finds an axis point between them, trims them to equal
 * half-widths and writes ten path points. FilletBisect finds the corner, sizes a circle from a
 * distance along the bisector and writes three arc points. Both use TwoLine for line meeting
 * points, return early with kt at -1 on degenerate input, and keep angles in radians within [0,
 * 2π).
 */
using System;
using System.Windows.Forms;
namespace GeneralDll
{
	public partial class SurveyGeometry
	{
/// <summary>
/// xt and yt need at least ten elements, since indices 0 to 9 are written before kt becomes 9.
/// </summary>
public static void BlindAlley(double xSel, double ySel,  double x1, double y1, double x2, double y2,double x3, double y3, double x4, double y4, double rRad, double pRad, out int kt, ref double[] xt, ref double[] yt)

{    //to be used when the robot is to make a single turn (180 degrees) into a blind alley
    //(x1,y1),(x2,y2) - ends of the proximal blind alley wall
    //(x3,y3),(x4,y4) - ends of the distal blind alley wall
    //rRad - blind alley radius
    //pRad - path radius - for the robot to avoid obstacles
    //xt,yt - path coordinates
    //kt>=0 - number of points in the path
    //kt<0 - problem detected    
int j;
double AngPi=0,w=0,d=0,d1=0,d2=0,r11=0;
double x=0,y=0,xr=0,yr=0;
double xu=0,yu=0,r1=0,r2=0;
double xa=0,ya=0;
double xdd=0,ydd=0,xpp=0,ypp=0;
double ab1=0,ab2=0,ap1=0,ap2=0,ap=0,ow=0;
double xp=0,yp=0;
// kt stays -1 until the last line, so every early return reports a problem.
kt=-1; AngPi=3.1415926; w=2.0*AngPi;
d=xSel-x1;
d1=ySel-y1;
d2=System.Math.Sqrt(d*d+d1*d1);
d=xSel-x2;
d1=ySel-y2;
r11=System.Math.Sqrt(d*d+d1*d1);
// After the swap, (x1,y1) is the proximal end nearer the selected point.
if(d2>r11){xp=x1;yp=y1;x1=x2;y1=y2;x2=xp;y2=yp;} //x,y swap
d=x2-x1;
d1=y2-y1;
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
ab1=System.Math.Atan2(d1,d);
if(ab1<0.0) ab1=ab1+w;
d=x1-x3;
d1=y1-y3;
d2=System.Math.Sqrt(d*d+d1*d1);
d=x1-x4;
d1=y1-y4;
r11=System.Math.Sqrt(d*d+d1*d1);
// After the swap, (x3,y3) is the distal end nearer (x1,y1); the two near ends form the alley
// opening.
if(d2>r11){xp=x3;yp=y3;x3=x4;y3=y4;x4=xp;y4=yp;} //x,y swap 
d=x2-x1;
d1=y2-y1;
d2=System.Math.Sqrt(d*d+d1*d1);//distance between 2 points
d=x4-x3;
d1=y4-y3;
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
ab2=System.Math.Atan2(d1,d) ;
if(ab2<0.0) ab2=ab2+w;
xdd=0.5*(x1+x2);
ydd=0.5*(y1+y2);
// Each wall's +90 degree normal, with points one proximal length from the midpoint giving second
// points for lines.
xpp=ab1+0.5*AngPi;
if(xpp>=w) xpp=xpp-w;
ypp=ab2+0.5*AngPi;
if(ypp>=w) ypp=ypp-w;
x=xdd+d2*System.Math.Cos(xpp);
y=ydd+d2*System.Math.Sin(xpp);
xr=xdd+d2*System.Math.Cos(ypp);
yr=ydd+d2*System.Math.Sin(ypp);
ow=0.005;
j=0;
// (xu,yu) is where the proximal normal through the midpoint meets the distal wall line; (r1,r2)
// uses the distal normal instead.
TwoLine(xdd,ydd,x3,y3,x,y,x4,y4,out xu,out yu,j);
j=0;
TwoLine(xdd,ydd,x3,y3,xr,yr,x4,y4,out r1,out r2,j);
d=r1-xu;
d1=r2-yu;
ap2=System.Math.Sqrt(d*d+d1*d1);
// Wall points under 0.005 apart mean parallel walls: the axis point (xa,ya) averages the midpoint
// with both wall points.
if(ap2<=ow)
{
	xp=0.5*(xdd+xu);
	yp=0.5*(ydd+yu);
	xa=0.5*(xdd+r1);
	ya=0.5*(ydd+r2);
	xa=0.5*(xa+xp);
	ya=0.5*(ya+yp);
	r1=0.5*(xu+r1);
	r2=0.5*(yu+r2);
	d=xa-xdd;
	d1=ya-ydd;
	if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
	xpp=System.Math.Atan2(d1,d);
	if(xpp<0.0) xpp=xpp+w;
	d=xa-r1;
	d1=ya-r2;
	if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
	ypp=System.Math.Atan2(d1,d);
	if(ypp<0.0) ypp=ypp+w;
}
if(ap2>ow)
{
	d=xu-xdd;
	d1=yu-ydd;
	if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
	xpp=System.Math.Atan2(d1,d);
	if(xpp<0.0) xpp=xpp+w;
	d2=System.Math.Sqrt(d*d+d1*d1);
	d=xdd-r1;
	d1=ydd-r2;
	if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
	ypp=System.Math.Atan2(d1,d);
	if(ypp<0.0) ypp=ypp+w;
	r11=System.Math.Sqrt(d*d+d1*d1);
	// ap = d2·r11/(d2+r11), so 4 and 4 give 2; the axis point lies ap toward (xu,yu), and the
	// distal foot is placed ap back from it.
	ap=d2*r11/(d2+r11);
	xa=xdd+ap*System.Math.Cos(xpp);
	ya=ydd+ap*System.Math.Sin(xpp);
	r1=xa-ap*System.Math.Cos(ypp);
	r2=ya-ap*System.Math.Sin(ypp);
}

d=x1-xdd;
d1=y1-ydd;
d2=System.Math.Sqrt(d*d+d1*d1);
d=x3-r1;
d1=y3-r2;
r11=System.Math.Sqrt(d*d+d1*d1);
// The shorter half-width wins, moving one near end so both sit ap from their wall's centre point.
if(d2<=r11)
{
	ap=d2;
	x3=r1-ap*System.Math.Cos(ab2);
	y3=r2-ap*System.Math.Sin(ab2);
}
if(d2>r11)
{
	ap=r11;
	x1=xdd-ap*System.Math.Cos(ab1);
	y1=ydd-ap*System.Math.Sin(ab1);
}
d=x3-x1;
d1=y3-y1;
r11=System.Math.Sqrt(d*d+d1*d1);
d2=rRad+pRad;
// Only an opening narrower than rRad+pRad goes on; otherwise kt stays -1.
if(d2<=r11) return;

if(ap2<=ow)
{
	xdd=0.5*(x1+x3);
	ydd=0.5*(y1+y3);
}
if(ap2>ow)
{
	x=x1+ap*System.Math.Cos(xpp);
	y=y1+ap*System.Math.Sin(xpp);
	xr=x3+ap*System.Math.Cos(ypp);
	yr=y3+ap*System.Math.Sin(ypp);
	j=0;
	// For non-parallel walls the opening centre is where lines along the two normals from the near
	// ends meet.
	TwoLine(x1,y1,x3,y3,x,y,xr,yr,out xdd,out ydd,j);
}
d=xdd-xa;
d1=ydd-ya;
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
// ap1, from the axis point toward the opening centre, is the heading for stepping and for the last
// point.
ap1=System.Math.Atan2(d1,d);
if(ap1<0.0) ap1=ap1+w;
d=x1-xdd;
d1=y1-ydd;
d2=System.Math.Sqrt(d*d+d1*d1);
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
xpp=System.Math.Atan2(d1,d);
if(xpp<0.0) xpp=xpp+w;
d=x3-xdd;
d1=y3-ydd;
r11=System.Math.Sqrt(d*d+d1*d1);
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
ypp=System.Math.Atan2(d1,d);
if(ypp<0.0) ypp=ypp+w;
// (x,y) and (xr,yr) lie pRad beyond the mean half-width on each side and become xt[0] and xt[1].
ap=0.5*(d2+r11);
x=xdd+(ap+pRad)*System.Math.Cos(xpp);
y=ydd+(ap+pRad)*System.Math.Sin(xpp);
xr=xdd+(ap+pRad)*System.Math.Cos(ypp);
yr=ydd+(ap+pRad)*System.Math.Sin(ypp);
xt[0]=x;yt[0]=y;
xt[1]=xr;yt[1]=yr;
xp=0.5*(x1+x3);
yp=0.5*(y1+y3);
d2=rRad+pRad;
// Steps 0.001 at a time along ap1 until the point is at least rRad+pRad from (x,y).
do
{
xp=xp+0.001*System.Math.Cos(ap1);
yp=yp+0.001*System.Math.Sin(ap1);
d=xp-x;
d1=yp-y;
r11=System.Math.Sqrt(d*d+d1*d1);
}
while(r11<d2);
xt[2]=xp;yt[2]=yp;
d=xp-x;
d1=yp-y;
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
xpp=System.Math.Atan2(d1,d);
if(xpp<0.0) xpp=xpp+w;
xt[3]=x1;yt[3]=y1;
// xt[3] to xt[5] run from the proximal near end to the point pRad from (x,y) toward xt[2]; xt[4]
// is pRad from (x,y) toward their midpoint.
xt[5]=x+pRad*System.Math.Cos(xpp);
yt[5]=y+pRad*System.Math.Sin(xpp);
xdd=0.5*(xt[3]+xt[5]);
ydd=0.5*(yt[3]+yt[5]);
d=xdd-x;
d1=ydd-y;
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
ab1=System.Math.Atan2(d1,d);
if(ab1<0.0) ab1=ab1+w;
xt[4]=x+pRad*System.Math.Cos(ab1);
yt[4]=y+pRad*System.Math.Sin(ab1);
d=xp-xr;
d1=yp-yr;
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
ypp=System.Math.Atan2(d1,d);
if(ypp<0.0) ypp=ypp+w;
// The same construction around (xr,yr) from the distal near end fills xt[6] to xt[8].
xt[6]=x3;yt[6]=y3;
xt[8]=xr+pRad*System.Math.Cos(ypp);
yt[8]=yr+pRad*System.Math.Sin(ypp);
xa=0.5*(xt[6]+xt[8]);
ya=0.5*(yt[6]+yt[8]);
d=xa-xr;
d1=ya-yr;
if(System.Math.Abs(d)<0.001 && System.Math.Abs(d1)<0.001) return;
ab2=System.Math.Atan2(d1,d);
if(ab2<0.0) ab2=ab2+w;
xt[7]=xr+pRad*System.Math.Cos(ab2);
yt[7]=yr+pRad*System.Math.Sin(ab2);
xt[9]=xp+rRad*System.Math.Cos(ap1);
yt[9]=yp+rRad*System.Math.Sin(ap1);
kt=9;
}
/// <summary>
/// bisec must be positive; on any early return Rad, xRad and yRad stay zero and kt -1.
/// </summary>
public static void FilletBisect(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, double bisec, out double Rad,out double xRad,out double yRad,out int kt,ref double[] xa,ref double[] ya,ref double[] xt,ref double[] yt) 
{
Rad=0.0;xRad=0.0;yRad=0.0;
int j=0,k=0;
double d=0,d1=0,d3=0,d4=0,d7=0;
double x=0,y=0,x11=0,y11=0,x12=0,y12=0,x21=0,y21=0,x22=0,y22=0;
double alp1=0,alp2=0,bet1=0,bet2=0,del2=0; //angles
double ra1=0,rap=0;
double AngPi=0.0,w=0.0;
double xp=0,yp=0;
kt=-1;
if(bisec<=0.0) return;
AngPi=3.1415926;
w=2.0*AngPi;
j=0;
// (xp,yp) is the corner where the edge lines meet; each edge is then reordered so its first end is
// nearer it.
TwoLine(x1,y1,x3,y3,x2,y2,x4,y4,out xp,out yp,j);
d=x1-xp;
d1=y1-yp;
d3=System.Math.Sqrt(d*d+d1*d1);
d=x2-xp;
d1=y2-yp;
d4=System.Math.Sqrt(d*d+d1*d1);
if(d4<d3)
{
	d=x1;d1=y1;
	x1=x2;y1=y2;
	x2=d;y2=d1;
}
d=x3-xp;
d1=y3-yp;
d3=System.Math.Sqrt(d*d+d1*d1);
d=x4-xp;
d1=y4-yp;
d4=System.Math.Sqrt(d*d+d1*d1);
if(d4<d3) 
{
	d=x3;d1=y3;
	x3=x4;y3=y4;
	x4=d;y4=d1;
}
d=x2-x1;
d1=y2-y1;
d7=System.Math.Sqrt(d*d+d1*d1);
if(d7<0.001) return;
alp1=System.Math.Atan2(d1,d);
if(alp1<0.0) alp1=alp1+w;
alp2=alp1+0.5*AngPi;
if(alp2>=w) alp2=alp2-w;
d=x4-x3;
d1=y4-y3;
d7=System.Math.Sqrt(d*d+d1*d1);
if(d7<0.001) return;
bet1=System.Math.Atan2(d1,d);
if(bet1<0.0) bet1=bet1+w;
bet2=bet1+0.5*AngPi;
if(bet2>=w) bet2=bet2-w;
x11=xp+bisec*System.Math.Cos(alp1);
y11=yp+bisec*System.Math.Sin(alp1);
x21=xp+bisec*System.Math.Cos(bet1);
y21=yp+bisec*System.Math.Sin(bet1);
d=x11-x21;
d1=y11-y21;
d7=System.Math.Sqrt(d*d+d1*d1);
// Points bisec along each edge lying within 0.01 of each other give no bisector direction.
if(d7<0.01) return;
x=0.5*(x11+x21);
y=0.5*(y11+y21);
d=x-xp;
d1=y-yp;
del2=System.Math.Atan2(d1,d);
if(del2<0.0) del2=del2+w;
x12=xp+bisec*System.Math.Cos(del2);
y12=yp+bisec*System.Math.Sin(del2);
x22=x12+bisec*System.Math.Cos(alp2);
y22=y12+bisec*System.Math.Sin(alp2);
j=0;
// d3 and d4 are distances from the point bisec along the bisector to each edge.
TwoLine(x1,y1,x22,y22,x2,y2,x12,y12,out x11,out y11,j);
d=x12-x11;
d1=y12-y11;
d3=System.Math.Sqrt(d*d+d1*d1);
x22=x12+bisec*System.Math.Cos(bet2);
y22=y12+bisec*System.Math.Sin(bet2);
j=0;
TwoLine(x3,y3,x22,y22,x4,y4,x12,y12,out x21,out y21,j);
d=x12-x21;
d1=y12-y21;
d4=System.Math.Sqrt(d*d+d1*d1);
rap=0.5*(d3+d4);
// With s = rap/bisec, a centre bisec+ra1 = bisec/(1-s) out has radius ra1, so the arc passes bisec
// from the corner; a right angle with bisec 1 gives ra1 ≈ 2.414.
ra1=bisec*rap/(bisec-rap);
x22=xp+(bisec+ra1)*System.Math.Cos(del2);
y22=yp+(bisec+ra1)*System.Math.Sin(del2);
x12=x22+bisec*System.Math.Cos(alp2);
y12=y22+bisec*System.Math.Sin(alp2);
j=0;
TwoLine(x1,y1,x22,y22,x2,y2,x12,y12,out x11,out y11,j);
d=x22-x11;
d1=y22-y11;
d3=System.Math.Sqrt(d*d+d1*d1);
x12=x22+bisec*System.Math.Cos(bet2);
y12=y22+bisec*System.Math.Sin(bet2);
j=0;
TwoLine(x3,y3,x22,y22,x4,y4,x12,y12,out x21,out y21,j);
d=x22-x21;
d1=y22-y21;
d4=System.Math.Sqrt(d*d+d1*d1);
rap=0.5*(d3+d4);
xt[0]=x11;yt[0]=y11;
// Tangent point, arc point on the bisector, tangent point.
xt[1]=x22-rap*System.Math.Cos(del2);
yt[1]=y22-rap*System.Math.Sin(del2);
xt[2]=x21;yt[2]=y21;
Rad=rap;
xRad=x22;yRad=y22;
// xa, ya and the count copied to kt come from Arc_3Pnt.
Arc_3Pnt(xt,yt,out alp2,out xp,out yp,out k,ref xa,ref ya,ref j);

kt=k;
}}
}
