/*
 * Runs the SurveyGeometry routines, and one from MyMining, on small hand-built inputs and checks
 * each result against a value worked out by hand. Coordinate and index arrays mostly start at slot
 * 1 with slot 0 left unused, though some routines take 0-based rings. Many calls also take
 * preallocated work arrays by ref, which have to be large enough for what the routine writes.
 * Calls that open a modal dialog or message box are wrapped in helpers that start a WinForms timer
 * first. The timer's Tick fills in, confirms or closes the topmost open form so the blocking call
 * can return. The topology tests chain LineTopoline, NodeTopology, LineDivide, RemoveDoubleLine
 * and DangleDelete, feeding each stage's output arrays into the next.
 */
using System;
using System.Linq;
using GeneralDll;
using Xunit;

/// <summary>
/// Every fact builds its own arrays, so facts share no state; only the culture switch at 387
/// touches the thread, and it is restored in a finally block.
/// </summary>
public class GeneralDllTests
{
    [Fact]
    public void PlaneGeometry_SquareInOutAndArea()
    {
        // A closed 0-based square: vertices 0..4 run (0,0),(10,0),(10,10),(0,10),(0,0), with one
        // extra zero slot at the end.
        double[] x = { 0, 10, 10, 0, 0, 0 };
        double[] y = { 0, 0, 10, 10, 0, 0 };
        // The centre (5,5) is inside and gives 1; (15,5) lies right of the side x = 10 and gives
        // 0.
        Assert.Equal(1, SurveyGeometry.in_out(4, ref x, ref y, 5, 5));
        Assert.Equal(0, SurveyGeometry.in_out(4, ref x, ref y, 15, 5));
        // By the shoelace rule the 10 by 10 square gives 100.
        SurveyGeometry.PolyArea(4, x, y, out double area);
        Assert.Equal(100.0, area, 6);
    }

    [Fact]
    public void PlaneGeometry_OpenRingVertexRuleAreaAndOneBasedArea()
    {
        // open ring: in_out closes it itself; a vertex counts as outside for in_out, inside for InOut
        double[] x = { 0, 10, 10, 0, 0, 0 };
        double[] y = { 0, 0, 10, 10, 0, 0 };
        // InOut with count 3 reads only vertices 0..3 of the same arrays, so the ring is not
        // closed in the data; the centre is still inside and (-1,5) is not.
        Assert.Equal(1, SurveyGeometry.InOut(3, ref x, ref y, 5, 5));
        Assert.Equal(0, SurveyGeometry.InOut(3, ref x, ref y, -1, 5));
        // (10,10) is vertex 2 itself: in_out reports it as outside and InOut as inside, so callers
        // must pick the routine that matches how they want boundary points handled.
        Assert.Equal(0, SurveyGeometry.in_out(4, ref x, ref y, 10, 10));
        Assert.Equal(1, SurveyGeometry.InOut(4, ref x, ref y, 10, 10));
        // triangle, unclosed, 0-based: area 0.5*4*3 = 6
        SurveyGeometry.PolyArea(2, new double[] { 0, 4, 0 }, new double[] { 0, 0, 3 }, out double a0);
        Assert.Equal(6.0, a0, 6);
        // L shape, 1-based and closed: 10x10 minus 5x5 = 75
        double[] lx = { 0, 0, 10, 10, 5, 5, 0, 0 };
        double[] ly = { 0, 0, 0, 5, 5, 10, 10, 0 };
        // PolyArea1 reads indices 1..7, (0,0),(10,0),(10,5),(5,5),(5,10),(0,10),(0,0), and skips
        // slot 0.
        SurveyGeometry.PolyArea1(7, lx, ly, out double a1);
        Assert.Equal(75.0, a1, 6);
    }

    [Fact]
    public void PlaneGeometry_TwoLineCrossingSegmentsExtendedAndParallel()
    {
        // segment (0,0)-(10,10) and (0,10)-(10,0): arguments interleaved p1, p3, p2, p4
        SurveyGeometry.TwoLine(0, 0, 0, 10, 10, 10, 10, 0, out double xm, out double ym, 1);
        Assert.Equal(5.0, xm, 6); Assert.Equal(5.0, ym, 6);
        // segments that do not reach each other: 0,0 for ip=1, the crossing of the lines for ip=0
        SurveyGeometry.TwoLine(0, 0, 6, 1, 2, 0, 6, 3, out xm, out ym, 1);
        // With ip = 1 only a crossing on both segments counts, so (6,0) is rejected and 0,0 comes
        // back.
        Assert.Equal(0.0, xm); Assert.Equal(0.0, ym);
        // With ip = 0 the infinite lines are intersected, so the point is (6,0).
        SurveyGeometry.TwoLine(0, 0, 6, 1, 2, 0, 6, 3, out xm, out ym, 0);
        Assert.Equal(6.0, xm, 6); Assert.Equal(0.0, ym, 6);
        // parallel lines do not cross
        SurveyGeometry.TwoLine(0, 0, 0, 5, 10, 0, 10, 5, out xm, out ym, 1);
        Assert.Equal(0.0, xm); Assert.Equal(0.0, ym);
        // This overload takes ip by ref, so the same variable both chooses the mode and carries a
        // status back.
        int ip = 1;
        SurveyGeometry.TwoLine(0, 0, 0, 10, 10, 10, 10, 0, out xm, out ym, ref ip);
        Assert.Equal(5.0, xm, 6); Assert.Equal(5.0, ym, 6);
        // A NaN coordinate is reported through ip as -99.
        SurveyGeometry.TwoLine(double.NaN, 0, 0, 10, 10, 10, 10, 0, out xm, out ym, ref ip);
        Assert.Equal(-99, ip);
    }

    [Fact]
    public void PlaneGeometry_DistPntFootInsideAndOutsideSegment()
    {
        // The foot of (4,3) on the segment (0,0)-(10,0) is (4,0), which is inside the segment, so
        // ip is 1 and the distance is 3.
        SurveyGeometry.DistPnt(4, 3, 0, 0, 10, 0, out double dist, out int ip, out double xp, out double yp);
        Assert.Equal(1, ip); Assert.Equal(3.0, dist, 6);
        Assert.Equal(4.0, xp, 6); Assert.Equal(0.0, yp, 6);
        // For (15,3) the foot (15,0) lies beyond the end (10,0), so ip is 0.
        SurveyGeometry.DistPnt(15, 3, 0, 0, 10, 0, out dist, out ip, out xp, out yp);
        Assert.Equal(0, ip);
    }

    [Fact]
    public void PlaneGeometry_PolygonLabelAvoidsHole()
    {
        // outer square 100..110 (1-based, closed), hole 101..106 x 101..109: the widest free piece is 106..110
        double[] x = { 100, 100, 110, 110, 100, 100 };
        double[] y = { 100, 100, 100, 110, 110, 100 };
        // The hole is 1-based in its own arrays: k1[1] = 1 and k2[1] = 5 select indices 1..5.
        double[] xin = { 0, 101, 106, 106, 101, 101 };
        double[] yin = { 0, 101, 101, 109, 109, 101 };
        int[] k1 = { 0, 1 }, k2 = { 0, 5 };
        // Six 200-slot work arrays for the label search; the routine writes into them and the test
        // does not read them back.
        double[] w1 = new double[200], w2 = new double[200], w3 = new double[200], w4 = new double[200], w5 = new double[200], w6 = new double[200];
        // With one hole, the free x ranges at mid-height are 100..101 and 106..110; the widest is
        // 106..110, so the label goes to its middle x = 108 at y = 105.
        SurveyGeometry.PolygonLabel(5, ref x, ref y, 1, ref k1, ref k2, ref xin, ref yin, out double xl, out double yl,
            ref w1, ref w2, ref w3, ref w4, ref w5, ref w6);
        Assert.Equal(108.0, xl, 6); Assert.Equal(105.0, yl, 6);
        // With the hole count 0 the hole arrays are ignored and the label is the square's centre
        // (105,105).
        SurveyGeometry.PolygonLabel(5, ref x, ref y, 0, ref k1, ref k2, ref xin, ref yin, out xl, out yl,
            ref w1, ref w2, ref w3, ref w4, ref w5, ref w6);
        Assert.Equal(105.0, xl, 6); Assert.Equal(105.0, yl, 6);
    }

    [Fact]
    public void WindowTransform_CoorWinXYtoWINAndBack()
    {
        // 100 x 50 m into 1000 x 800 px: working field 800 x 640, margins 56/48, x decides the scale (8 px/m)
        SurveyGeometry.CoorWin(0, 0, 100, 50, 1000, 800, out double sWin, out double sGeo, out double xb, out double yb,
            out double xe, out double ye, out int xbw, out int ybw, out int xew, out int yew, out int iCond);
        Assert.Equal(8.0, sWin, 9); Assert.Equal(0.125, sGeo, 9); Assert.Equal(0, iCond);
        // The x range runs from pixel 56 to 56 + 100*8 = 856. ybw = 568 is the pixel row for y =
        // 0, because pixel rows grow downward.
        Assert.Equal(56, xbw); Assert.Equal(568, ybw); Assert.Equal(856, xew);
        // (100,50) maps to x 56 + 100*8 = 856 and row 568 - 50*8 = 168, so higher y gives a
        // smaller row.
        SurveyGeometry.XYtoWIN(100, 50, sWin, xb, yb, xbw, ybw, out int xw, out int yw);
        Assert.Equal(856, xw); Assert.Equal(168, yw);
        // WindowToGeo reverses this with sGeo: (856 - 56)*0.125 = 100 and (568 - 168)*0.125 = 50.
        SurveyGeometry.WindowToGeo(xw, yw, sGeo, xb, yb, xbw, ybw, out double xg, out double yg);
        Assert.Equal(100.0, xg, 9); Assert.Equal(50.0, yg, 9);
    }

    [Fact]
    public void Cogo_PerpendicularResectionsAndInverse()
    {
        // base 100,100 -> 110,100; side 1 lies at the base azimuth + 90 deg, side 2 at - 90 deg
        SurveyGeometry.Perpendicular(1, 100, 100, 110, 100, 4, 3, out double xt, out double yt);
        Assert.Equal(104.0, xt, 5); Assert.Equal(103.0, yt, 5);
        // angles as DDDMMSS: 45 deg at both ends
        SurveyGeometry.AngularResect(2, 100, 100, 110, 100, 450000, 450000, out xt, out yt);
        Assert.Equal(105.0, xt, 5); Assert.Equal(95.0, yt, 5);
        // 3-4-5 triangle with the right angle at the second point (distance from the first > base)
        SurveyGeometry.LinearResect(1, 100, 100, 103, 100, 5, 4, out xt, out yt);
        Assert.Equal(103.0, xt, 5); Assert.Equal(104.0, yt, 5);
        // √50 from both ends of a 10 m base gives an apex 5 m off the midpoint, on side 2 at y =
        // 95.
        SurveyGeometry.LinearResect(2, 100, 100, 110, 100, Math.Sqrt(50), Math.Sqrt(50), out xt, out yt);
        Assert.Equal(105.0, xt, 5); Assert.Equal(95.0, yt, 5);
        // distances too short for a triangle: no point
        SurveyGeometry.LinearResect(1, 100, 100, 110, 100, 4, 5, out xt, out yt);
        Assert.Equal(0.0, xt);
        // resection from (100,100): clockwise readings 0, 90, 225 deg (DDDMMSS) to three known points
        SurveyGeometry.Inverse(new double[] { 110, 100, 90 }, new double[] { 100, 80, 110 },
            new double[] { 100000, 1000000, 2350000 }, out xt, out yt);
        Assert.Equal(100.0, xt, 5); Assert.Equal(100.0, yt, 5);
        // angle sum under 180 deg takes the other branch
        SurveyGeometry.Inverse(new double[] { 120, 110, 100 }, new double[] { 100, 90, 80 },
            new double[] { 0, 450000, 900000 }, out xt, out yt);
        Assert.Equal(100.0, xt, 5); Assert.Equal(100.0, yt, 5);
        // directions (radians) and distances to three points
        double[] x = { 110, 100, 80, 0, 0 }, y = { 100, 110, 100, 0, 0 };
        double[] dir = { 0, Math.PI / 2, Math.PI, 0, 0 }, rs = { 10, 10, 20, 0, 0 };
        SurveyGeometry.GeoInverse(2, ref x, ref y, ref dir, ref rs, out xt, out yt);
        Assert.Equal(100.0, xt, 5); Assert.Equal(100.0, yt, 5);
        // foot on the nearest side of a polyline
        double[] px = { 100, 110, 110, 100 }, py = { 100, 100, 110, 110 };
        // (112,104) is nearest side 2, (110,100)-(110,110). The foot is (110,104), and the side's
        // azimuth is PI/2 because it runs along +y.
        SurveyGeometry.PerpToLine(112, 104, 3, ref px, ref py, out xt, out yt, out double az, out int side);
        Assert.Equal(2, side); Assert.Equal(110.0, xt, 5); Assert.Equal(104.0, yt, 5);
        Assert.Equal(Math.PI / 2, az, 5);
    }

    [Fact]
    public void LineGeometry_FilletsArcsTangentsCircleParallelAndLengthen()
    {
        // The arc arrays hold up to 3000 points; xt and yt receive the few tangent and key points
        // the fillet routines report.
        double[] xa = new double[3000], ya = new double[3000], xt = new double[10], yt = new double[10];
        // corner (100,100) of the lines to (100,120) and (120,100), radius 5: centre (105,105)
        SurveyGeometry.Fillet(1, 100, 100, 100, 120, 100, 100, 120, 100, 0, 5, out double r, out double xc, out double yc,
            out int kt, ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(5.0, r, 6); Assert.Equal(105.0, xc, 5); Assert.Equal(105.0, yc, 5);
        Assert.Equal(100.0, xa[0], 5); Assert.Equal(105.0, ya[0], 5);
        Assert.Equal(105.0, xa[kt], 5); Assert.Equal(100.0, ya[kt], 5);
        // the same corner with the lines stopping short of it
        SurveyGeometry.Fillet(1, 100, 120, 100, 103, 103, 100, 120, 100, 0, 5, out r, out xc, out yc,
            out kt, ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(5.0, r, 6); Assert.Equal(105.0, xc, 5); Assert.Equal(105.0, yc, 5);
        // arc 1 m from the corner along the bisector: radius 1/(sqrt2 - 1)
        SurveyGeometry.FilletBisect(100, 120, 100, 100, 120, 100, 100, 100, 1, out r, out xc, out yc, out kt,
            ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(1 / (Math.Sqrt(2) - 1), r, 5); Assert.Equal(100 + r, xc, 5);
        // xt[1] is the point 1 m along the bisector, at 100 + 1/√2 in both x and y.
        Assert.Equal(100 + Math.Sqrt(0.5), xt[1], 5);
        // the same corner with the near ends 3 m and 10 m short of it: the same arc
        SurveyGeometry.FilletBisect(100, 120, 100, 103, 120, 100, 110, 100, 1, out r, out xc, out yc, out kt,
            ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(1 / (Math.Sqrt(2) - 1), r, 5); Assert.Equal(100 + r, xc, 5); Assert.Equal(100 + r, yc, 5);
        // arc through three points
        double[] x3 = { 100, 110, 120, 0, 0 }, y3 = { 100, 110, 100, 0, 0 };
        int il = 0;
        SurveyGeometry.Arc_3Pnt(x3, y3, out r, out xc, out yc, out kt, ref xa, ref ya, ref il);
        Assert.Equal(10.0, r, 5); Assert.Equal(110.0, xc, 5); Assert.Equal(100.0, yc, 5);
        // The arc ends exactly at the third point and passes through the top of the circle at y =
        // 110.
        Assert.Equal(120.0, xa[kt]); Assert.Contains(110.0, ya);
        // centre of an arc of radius 10 whose chord (20.01) is a little longer than its diameter: the chord's middle
        double[] ax = { 100, 110, 120.01 }, ay = { 100, 110, 100 };
        // The half chord 10.005 is longer than the radius 10, so no circle fits, and the chord's
        // midpoint (110.005,100) comes back as the centre.
        SurveyGeometry.GetCentre(2, ref ax, ref ay, 10, out xc, out yc);
        Assert.Equal(110.005, xc, 6); Assert.Equal(100.0, yc, 6);
        // arc of radius 20 enclosing two circles of radius 5 (type 1), touching them from outside (type 2)
        SurveyGeometry.ArcTangent(1, 20, 5, 100, 100, 5, 120, 100, out double xA, out double yA, out double xh, out double yh,
            out double xk, out double yk);
        Assert.Equal(110.0, xA, 2); Assert.Equal(100 + Math.Sqrt(125), yA, 2);
        // The contact on the first circle lies 5 m from (100,100), away from the arc centre. Its x
        // offset is 5 times the unit component -10/15.
        Assert.Equal(100 - 5 * 10 / 15.0, xh, 2);
        // Touching from outside: the arc centre is 20 + 5 = 25 from each circle centre, so its
        // height is √(25² - 10²) = √525.
        SurveyGeometry.ArcTangent(2, 20, 5, 100, 100, 5, 120, 100, out xA, out yA, out xh, out yh, out xk, out yk);
        Assert.Equal(110.0, xA, 2); Assert.Equal(100 + Math.Sqrt(525), yA, 2);
        // too small a radius to enclose both
        SurveyGeometry.ArcTangent(1, 10, 5, 100, 100, 5, 120, 100, out xA, out yA, out xh, out yh, out xk, out yk);
        Assert.Equal(0.0, xA);
        // full circle
        double[] w1 = new double[10], w2 = new double[10];
        // The two 10-slot work arrays are enough here. The circle comes back as more than 100
        // points, with the last repeating the first so the ring is closed.
        SurveyGeometry.Circle_Rad(10, 100, 100, out kt, ref xa, ref ya, ref w1, ref w2);
        Assert.True(kt > 100);
        for (int i = 0; i <= kt; i++)
            Assert.Equal(10.0, Math.Sqrt((xa[i] - 100) * (xa[i] - 100) + (ya[i] - 100) * (ya[i] - 100)), 4);
        Assert.Equal(xa[0], xa[kt]); Assert.Equal(ya[0], ya[kt]);
        // parallel at 2 m on the side of the picked point
        double[] px = { 100, 110, 110, 0, 0 }, py = { 100, 100, 110, 0, 0 };
        double[] qx = new double[10], qy = new double[10];
        // (105,105) lies inside the corner, so the parallel runs 2 m toward it: y = 102 on the
        // first leg and x = 108 on the second, meeting at (108,102).
        SurveyGeometry.ParallelLine(105, 105, 2, 2, ref px, ref py, out int k2, ref qx, ref qy);
        Assert.Equal(2, k2);
        Assert.Equal(102.0, qy[0], 5); Assert.Equal(108.0, qx[1], 5); Assert.Equal(102.0, qy[1], 5); Assert.Equal(108.0, qx[2], 5);
        // (105,95) lies on the other side, so the offsets go to y = 98 and x = 112.
        SurveyGeometry.ParallelLine(105, 95, 2, 2, ref px, ref py, out k2, ref qx, ref qy);
        Assert.Equal(98.0, qy[0], 5); Assert.Equal(112.0, qx[2], 5);
        // a line running down x = 100 (from y 110 to 100): a point on either side takes the parallel to its own side
        double[] vx = { 100, 100, 0 }, vy = { 110, 100, 0 };
        // The line runs south from (100,110) to (100,100). A point at x = 103 gets the parallel at
        // x = 102, and one at x = 97 gets x = 98.
        SurveyGeometry.ParallelLine(103, 105, 2, 1, ref vx, ref vy, out k2, ref qx, ref qy);
        Assert.Equal(102.0, qx[0], 5); Assert.Equal(102.0, qx[1], 5);
        SurveyGeometry.ParallelLine(97, 105, 2, 1, ref vx, ref vy, out k2, ref qx, ref qy);
        Assert.Equal(98.0, qx[0], 5); Assert.Equal(98.0, qx[1], 5);
        // the same at x = 6000000 with the point 2 mm to the left, where the direction to it comes out just above 0
        // and the line's normal just under the full turn
        vx = new double[] { 6000000, 6000000, 0 }; vy = new double[] { 6000010, 6000000, 0 };
        // The expected offset is +2 to x = 6000002, the same side the point at x = 103 chose in
        // the small-coordinate case.
        SurveyGeometry.ParallelLine(6000000.002, 6000005, 2, 1, ref vx, ref vy, out k2, ref qx, ref qy);
        Assert.Equal(6000002.0, qx[0], 5); Assert.Equal(6000002.0, qx[1], 5);
        // the foot of the perpendicular from a point to a line
        SurveyGeometry.PntLine(105, 103, 100, 100, 110, 100, out double xf, out double yf);
        Assert.Equal(105.0, xf, 5); Assert.Equal(100.0, yf, 5);
        // The foot of (97,104) on the line x = 100 is (100,104); which way the line runs makes no
        // difference.
        SurveyGeometry.PntLine(97, 104, 100, 110, 100, 100, out xf, out yf);
        Assert.Equal(100.0, xf, 5); Assert.Equal(104.0, yf, 5);
        MyMining.MiningGeometry.PntLine(105, 103, 100, 100, 110, 100, out xf, out yf);   // MyMining's copy
        Assert.Equal(105.0, xf, 5); Assert.Equal(100.0, yf, 5);
        // lengthen the end (105,100) of line 1 up to line 2 at x = 110
        int[] k1 = { 0, 1, 3 }, kk2 = { 0, 2, 4 };
        double[] rd0 = new double[3], xr0 = new double[3], yr0 = new double[3];
        double[] lx = { 0, 100, 105, 110, 110 }, ly = { 0, 100, 100, 95, 105 };
        double[] xp = new double[20], yp = new double[20], xr = new double[20], yr = new double[20];
        SurveyGeometry.LengthenLine(104.5, 100.5, 2, ref k1, ref kk2, ref rd0, ref xr0, ref yr0, ref lx, ref ly,
            out double rd, out double xrd, out double yrd, out int kp, ref xp, ref yp, ref xr, ref yr, out double xs, out double ys);
        Assert.Equal(1, kp); Assert.Equal(105.0, xp[0], 5); Assert.Equal(110.0, xs, 5); Assert.Equal(100.0, ys, 5);
    }

    static string Lines(int kLine, int[] k1, int[] k2, double[] x, double[] y)
    {
        var sb = new System.Text.StringBuilder();
        for (int i = 1; i <= kLine; i++)
        {
            sb.Append('[');
            for (int j = k1[i]; j <= k2[i]; j++) sb.Append(x[j]).Append(',').Append(y[j]).Append(j < k2[i] ? " " : "");
            sb.Append(']');
        }
        return sb.ToString();
    }

    [Fact]
    public void CadastreTopology_SplitNodeDivideDoubleAndDangle()
    {
        // rectangle 100..120 x 100..110 as one closed line, a divider at x=108 with a dangle from (108,105),
        // a diagonal crossing divider and dangle between points, and the rectangle's right side drawn twice
        const int N = 500;
        // A panel that is on no form; the topology routines take it as an argument.
        var panel = new System.Windows.Forms.StatusBarPanel();
        // These are points 0..7: the rectangle's corners, the divider's ends (108,100) and
        // (108,110), and the dangle's ends (108,105) and (111,105). kPnt is the last index, 7.
        double[] px = { 100, 120, 120, 100, 108, 108, 108, 111 }, py = { 100, 100, 110, 110, 100, 110, 105, 105 };
        double[] xl = new double[N], yl = new double[N], rr = new double[N];
        // From index 1: the closed rectangle at 1..5, the divider at 6..7, the dangle at 8..9, the
        // diagonal (100,100)-(120,110) at 10..11, and the repeated right side at 12..13.
        double[] lx = { 0, 100, 120, 120, 100, 100, 108, 108, 108, 111, 100, 120, 120, 120 };
        double[] ly = { 0, 100, 100, 110, 110, 100, 100, 110, 105, 105, 100, 110, 100, 110 };
        // The short literals are copied into N-slot arrays because the routines write more entries
        // than the input has.
        lx.CopyTo(xl, 0); ly.CopyTo(yl, 0);
        int[] k1 = new int[N], k2 = new int[N];
        int[] b1 = { 0, 1, 6, 8, 10, 12 }, b2 = { 0, 5, 7, 9, 11, 13 };
        b1.CopyTo(k1, 0); b2.CopyTo(k2, 0);
        double[] xpn = new double[N], ypn = new double[N];
        px.CopyTo(xpn, 0); py.CopyTo(ypn, 0);
        int kLine = 5, kPnt = px.Length - 1;
        double[] pW = new double[N], rW = new double[N], xW1 = new double[N], yW1 = new double[N], xW = new double[N], yW = new double[N], zW = new double[N];
        double[] xN = new double[N], yN = new double[N], xD = new double[N], yD = new double[N], xP = new double[N], yP = new double[N];
        int[] kt1 = new int[N], kt2 = new int[N], n1 = new int[N], n2 = new int[N], nW = new int[N], nD1 = new int[N], nD2 = new int[N];
        // lines are cut at the points lying on them
        SurveyGeometry.LineTopoline(0.01, kPnt, ref xpn, ref ypn, ref kLine, ref rr, ref k1, ref k2, ref xl, ref yl,
            out int g, ref pW, ref kt1, ref kt2, ref xW1, ref yW1, ref n1, ref n2, ref xW, ref yW, ref zW, panel);
        Assert.Equal(11, g);
        // nodes: ends met by several lines and the two crossings without a point
        SurveyGeometry.NodeTopology(0.01, kPnt, ref xpn, ref ypn, g, ref kt1, ref kt2, ref xW1, ref yW1, out int kNode,
            ref xN, ref yN, ref nW, ref xD, ref yD, out int kCross, ref xP, ref yP, panel);
        Assert.Equal(2, kCross);
        Assert.Equal(108.0, xP[1], 6); Assert.Equal(104.0, yP[1], 6); Assert.Equal(110.0, xP[2], 6); Assert.Equal(105.0, yP[2], 6);
        Assert.Equal(8, kNode);
        // lines are divided at the nodes, with no zero-length piece where a node is a line's end
        SurveyGeometry.LineDivide(g, ref pW, ref kt1, ref kt2, ref xW1, ref yW1, kNode, ref xN, ref yN, out int e,
            ref rW, ref k1, ref k2, ref nW, ref xl, ref yl, 0.01, panel);
        Assert.Equal("[100,100 108,100][108,100 120,100][120,100 120,110][120,110 108,110][108,110 100,110][100,110 100,100]"
            + "[108,100 108,104][108,104 108,105][108,105 108,110][108,105 110,105][110,105 111,105]"
            + "[100,100 108,104][108,104 110,105][110,105 120,110][120,100 120,110]", Lines(e, k1, k2, xl, yl));
        kLine = e;
        // The two copies of (120,100)-(120,110) merge, leaving 14 lines.
        SurveyGeometry.RemoveDoubleLine(0.01, ref kLine, ref rW, ref k1, ref k2, ref xl, ref yl, out int b, ref pW,
            ref n1, ref n2, ref xW, ref yW, ref xD, ref yD, ref nW, ref nD1, ref nD2, panel);
        Assert.Equal(14, kLine);
        Assert.DoesNotContain("[120,100 120,110][120,100 120,110]", Lines(kLine, k1, k2, xl, yl));
        double[] x2 = new double[N], y2 = new double[N], rd2 = new double[N];
        // The piece (110,105)-(111,105) has a free end at (111,105), so it is removed as the one
        // dangle, leaving 13.
        SurveyGeometry.DangleDelete(kLine, ref rW, ref k1, ref k2, ref xl, ref yl, out int kL2, ref rd2, ref kt1, ref kt2,
            ref x2, ref y2, 0.01, out int kDan, ref nW, ref n1);
        Assert.Equal(1, kDan); Assert.Equal(13, kL2);
        Assert.DoesNotContain("111,105", Lines(kL2, kt1, kt2, x2, y2));
    }

    [Fact]
    public void CadastreTopology_PolyInteriorSubtractsIslandAndLabelsOutsideIt()
    {
        const int N = 200;
        double[] x = new double[N], y = new double[N];
        // x and y hold three closed 1-based rings: a 100 m square at 1..5, a 20 m square at
        // 140..160 inside it at 6..10, and a separate 10 m square at 300..310 at 11..15.
        new double[] { 0, 100, 200, 200, 100, 100, 140, 160, 160, 140, 140, 300, 310, 310, 300, 300 }.CopyTo(x, 0);
        new double[] { 0, 100, 100, 200, 200, 100, 140, 140, 160, 160, 140, 100, 100, 110, 110, 100 }.CopyTo(y, 0);
        int[] k1 = { 0, 1, 6, 11 }, k2 = { 0, 5, 10, 15 };
        Array.Resize(ref k1, N); Array.Resize(ref k2, N);
        double[] xPol = new double[N], yPol = new double[N], zPol = new double[N], aL = new double[N];
        // zPol holds each ring's area (10000, 400, 100); aL holds a second area figure per ring.
        zPol[1] = 10000; zPol[2] = 400; zPol[3] = 100; aL[1] = 10010; aL[2] = 401; aL[3] = 100;
        int[] nPol = new int[N], kt1 = new int[N], kt2 = new int[N], ktt = new int[N], nPin = new int[N];
        double[] xin = new double[N], yin = new double[N], xa = new double[N], ya = new double[N], xr = new double[N],
            yr = new double[N], zr = new double[N], xd = new double[N], yd = new double[N], zd = new double[N];
        // Polygon 2 lies inside polygon 1, so it is taken out: zPol[1] = 10000 - 400 = 9600 and
        // aL[1] = 10010 - 401 = 9609. Polygon 3 touches neither and keeps 100.
        SurveyGeometry.PolyInterior(3, ref xPol, ref yPol, ref zPol, ref aL, ref k1, ref k2, ref x, ref y, out int kin,
            ref nPol, ref kt1, ref kt2, ref ktt, ref nPin, ref xin, ref yin, ref xa, ref ya, ref xr, ref yr, ref zr, ref xd, ref yd, ref zd);
        // One interior relation is found: polygon 1 holds polygon 2.
        Assert.Equal(1, kin); Assert.Equal(1, nPol[1]); Assert.Equal(2, nPin[1]);
        Assert.Equal(9600.0, zPol[1], 6); Assert.Equal(9609.0, aL[1], 6); Assert.Equal(100.0, zPol[3], 6);
        // At mid-height y = 150 the island leaves 100..140 and 160..200, both 40 wide. The label
        // goes to the middle of the first, x = 120.
        Assert.Equal(120.0, xPol[1], 6); Assert.Equal(150.0, yPol[1], 6);
    }

    [Fact]
    public void ParcelSubdivision_ParallelPerpendicularAndEqualArea()
    {
        const int N = 200;
        double[] x = new double[N], y = new double[N];
        // The parcel is a 0-based closed rectangle 100..120 by 100..110 at indices 0..4.
        new double[] { 100, 120, 120, 100, 100 }.CopyTo(x, 0);
        new double[] { 100, 100, 110, 110, 100 }.CopyTo(y, 0);
        double[] xin = new double[N], yin = new double[N];
        // The inner parcel is the square 104..106 at 1-based indices 1..5, chosen by kn1[1] = 1
        // and kn2[1] = 5.
        new double[] { 0, 104, 106, 106, 104, 104 }.CopyTo(xin, 0);
        new double[] { 0, 104, 104, 106, 106, 104 }.CopyTo(yin, 0);
        int[] kn1 = new int[N], kn2 = new int[N]; kn1[1] = 1; kn2[1] = 5;
        double[] oR = new double[N], xp = new double[N], yp = new double[N], xr = new double[N], yr = new double[N],
            sr = new double[N], xa = new double[N], ya = new double[N];
        int[] kp1 = new int[N], kp2 = new int[N], nr = new int[N];
        // a straight cut through (105,105) along x is broken by the inner parcel 104..106
        SurveyGeometry.ParallelParcel(105, 105, 0, 4, ref x, ref y, 1, ref kn1, ref kn2, ref xin, ref yin, 0, 0, 0,
            out int kLin, ref oR, ref kp1, ref kp2, ref xp, ref yp, ref xr, ref yr, ref sr, ref xa, ref ya);
        Assert.Equal(2, kLin); Assert.Equal(0.0, oR[1]);
        // The pieces' ends are stored one after another from xp[1]: 100-104, then 106-120.
        Assert.Equal(new[] { 100.0, 104, 106, 120 }, new[] { xp[1], xp[2], xp[3], xp[4] });
        // an arc cut of radius 8 about the corner (100,100)
        SurveyGeometry.ParallelParcel(108, 100, 0, 4, ref x, ref y, 0, ref kn1, ref kn2, ref xin, ref yin, 1, 100, 100,
            out kLin, ref oR, ref kp1, ref kp2, ref xp, ref yp, ref xr, ref yr, ref sr, ref xa, ref ya);
        Assert.Equal(1, kLin); Assert.Equal(8.0, oR[1], 6);
        for (int i = kp1[1]; i <= kp2[1]; i++)
            Assert.Equal(8.0, Math.Sqrt((xp[i] - 100) * (xp[i] - 100) + (yp[i] - 100) * (yp[i] - 100)), 2);
        Assert.Equal(108.0, xp[kp1[1]], 2); Assert.Equal(108.0, yp[kp2[1]], 2);
        // perpendicular cut through (110,105) across the parcel
        SurveyGeometry.PerpendicularParcel(110, 105, Math.PI / 2, 4, ref x, ref y, 0, ref kn1, ref kn2, ref xin, ref yin,
            0, 0, 0, out kLin, ref oR, ref kp1, ref kp2, ref xp, ref yp, ref xr, ref yr, ref sr, ref xa, ref ya, ref nr, 0.005);
        Assert.Equal(1, kLin);
        Assert.Equal(110.0, xp[1], 6); Assert.Equal(100.0, yp[1], 6); Assert.Equal(110.0, xp[2], 6); Assert.Equal(110.0, yp[2], 6);
        // three thirds of 1 ha rounded to 0.01 ha: the missing 0.01 goes to the first parcel
        double[] ac = { 0, 3333.333, 3333.333, 3333.334, 0, 0 }, al = { 0, 3333.333, 3333.333, 3333.334, 0, 0 };
        double[] dC = new double[6], dL = new double[6];
        SurveyGeometry.Equal_Area(2, 2, 10000, 10000, 3, ac, al, dC, dL);
        Assert.Equal(0.34, dC[1], 9); Assert.Equal(0.33, dC[2], 9); Assert.Equal(0.33, dC[3], 9); Assert.Equal(0.34, dL[1], 9);
    }

    /// <summary>
    /// Copies the formula into a 50-char buffer. The rest of the buffer stays '\0', unlike the
    /// exact-length array used at 372.
    /// </summary>
    static double Toler(string f, double a)
    {
        char[] s = new char[50];
        f.CopyTo(0, s, 0, f.Length);
        SurveyGeometry.TolerFormula(ref s, a, out double t);
        return t;
    }

    [Fact]
    public void ToleranceFormulas_PrecedenceParenthesesRootAndBadSymbols()
    {
        // 0.08*√400 + 0.2*400 = 0.08*20 + 80 = 81.6.
        Assert.Equal(81.6, Toler("0.08*SQRT(A)+0.2*A", 400), 9);
        Assert.Equal(4.0, Toler("sqrt(A)", 16), 9);
        // The root covers the whole bracket: 3*√(5 + 44) = 3*7 = 21.
        Assert.Equal(21.0, Toler("3*SQRT(A+44)", 5), 9);
        Assert.Equal(205.0, Toler("2*A+5", 100), 9);
        // Multiplication goes first: 1 + 6 + 4 = 11, not (1 + 2)*3 + 4 = 13.
        Assert.Equal(11.0, Toler("1+2*3+4", 0), 9);
        Assert.Equal(24.0, Toler("2 * 3 * 4", 0), 9);
        // Division runs left to right: (8/2)/2 = 2, not 8/(2/2) = 8.
        Assert.Equal(2.0, Toler("8/2/2", 0), 9);
        // Subtraction runs left to right: (10 - 2) - 3 = 5, not 11.
        Assert.Equal(5.0, Toler("10-2-3", 0), 9);
        Assert.Equal(202.0, Toler("(A+1)*2", 100), 9);
        Assert.Equal(300.0, Toler("A*(1+2)", 100), 9);
        Assert.Equal(10.0, Toler("2*(SQRT(A)+1)", 16), 9);
        // (3 + 1)/(3 - 1) = 4/2 = 2.
        Assert.Equal(2.0, Toler("(A+1)/(A-1)", 3), 9);
        // a symbol outside the formula alphabet gives no tolerance
        Assert.Equal(0.0, Toler("2*X", 1));
        // a formula array with no room after its last character
        char[] whole = "2*A+5".ToCharArray();
        SurveyGeometry.TolerFormula(ref whole, 100, out double tw);
        Assert.Equal(205.0, tw, 9);
        // the parts: brackets, operators outside them and the values that follow the operators
        char[] f = "2*(A+1)\0".ToCharArray();
        int[] k1 = new int[10], k2 = new int[10], kai = new int[10], kac = new int[10], ksi = new int[10], ksm = new int[10];
        SurveyGeometry.TolerAction(7, ref f, out int kt, ref k1, ref k2, out int ka, ref kai, ref kac, out int ks, ref ksi, ref ksm);
        // There is one bracket pair; the opening bracket is at index 2 and the closing one at
        // index 6.
        Assert.Equal(1, kt); Assert.Equal(2, k1[1]); Assert.Equal(6, k2[1]);
        // One operator, '*', lies outside the brackets. It is stored in an int slot, and the char
        // literal compares as its code.
        Assert.Equal(1, ka); Assert.Equal('*', kac[1]);
        // One value follows an operator-free start: it begins at index 0 and is the character '2'.
        Assert.Equal(1, ks); Assert.Equal(0, ksi[1]); Assert.Equal('2', ksm[1]);
        char[] num = "12.5*\0".ToCharArray();
        // TolerForm1 reads the number up to the operator, 12.5.
        SurveyGeometry.TolerForm1(5, ref num, out double v);
        Assert.Equal(12.5, v);
        // where the system's decimal separator is a comma, the point is still the decimal point
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // Under de-DE the culture's decimal separator is a comma. The finally block restores the
        // thread culture so later tests are not affected.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { num = "12.5*\0".ToCharArray(); SurveyGeometry.TolerForm1(5, ref num, out v); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        Assert.Equal(12.5, v);
        // With A = 4, each of TolerForm2, 3 and 4 should give 4 + 2*3 = 10. A fresh array goes
        // into each call so every routine starts from the same text, whatever the previous call
        // left in it.
        char[] e = "A+2*3\0".ToCharArray();
        SurveyGeometry.TolerForm2(5, ref e, 4, out v); Assert.Equal(10.0, v);
        e = "A+2*3\0".ToCharArray();
        SurveyGeometry.TolerForm3(5, ref e, 4, out v); Assert.Equal(10.0, v);
        e = "A+2*3\0".ToCharArray();
        SurveyGeometry.TolerForm4(5, ref e, 4, out v); Assert.Equal(10.0, v);
    }

    [Fact]
    public void VolumeProfileAndCrossSections()
    {
        const int N = 100;
        // Each value is multiplied by the 2 by 2 cell, 4 m², and negatives and positives are
        // summed apart: -0.3*4 = -1.2 and 0.5*4 = 2.0. The zero adds to neither.
        SurveyGeometry.Volume(2, 2, new double[] { -0.3, 0.5, 0 }, out double vMinus, out double vPlus);
        Assert.Equal(-1.2, vMinus, 9); Assert.Equal(2.0, vPlus, 9);
        // plane z = x/10 over 100..120 x 100..110 as two triangles (four slots each from index 1)
        double[] xT = { 0, 100, 120, 120, 100, 100, 120, 100, 100 }, yT = { 0, 100, 100, 110, 100, 100, 110, 110, 100 };
        double[] zT = { 0, 10, 12, 12, 10, 10, 12, 10, 10 };
        double[] xp = new double[N], yp = new double[N], zp = new double[N], rp = new double[N];
        // Along y = 105 from x 95 to 125, profile points fall at x = 100, 110 and 120. Their
        // distances from the start are 5, 15 and 25, and their heights are 10, 11 and 12. The
        // stretch before x = 100 lies off the surface and yields nothing.
        SurveyGeometry.Profile(95, 105, 125, 105, 8, xT, yT, zT, out int kp, xp, yp, zp, rp, out double hMin, out double hMax);
        Assert.Equal(3, kp);
        Assert.Equal(new[] { 5.0, 15, 25 }, new[] { rp[1], rp[2], rp[3] });
        Assert.Equal(new[] { 10.0, 11, 12 }, new[] { Math.Round(zp[1], 6), Math.Round(zp[2], 6), Math.Round(zp[3], 6) });
        Assert.Equal(10.0, hMin, 6); Assert.Equal(12.0, hMax, 6);
        // sections along x (azimuth 0) every 2 m across the same rectangle, ends pushed 5 m out
        int[] nC = new int[N];
        double[] xb = new double[N], yb = new double[N], xe = new double[N], ye = new double[N], xr = new double[N], yr = new double[N], dr = new double[N];
        // Sections at azimuth 0 every 2 m across the 10 m height give five lines at y = 109, 107,
        // 105, 103 and 101, each running from x 95 to 125, 5 m beyond the rectangle.
        SurveyGeometry.CrossSection(0, 2, 4, new double[] { 100, 120, 120, 100, 100 }, new double[] { 100, 100, 110, 110, 100 },
            out int kc, nC, xb, yb, xe, ye, xr, yr, dr);
        Assert.Equal(5, kc);
        Assert.Equal(new[] { 109.0, 107, 105, 103, 101 }, new[] { yb[1], yb[2], yb[3], yb[4], yb[5] }.Select(v => Math.Round(v, 6)));
        Assert.Equal(95.0, xb[1], 6); Assert.Equal(125.0, xe[1], 6);
        // ground flat at 10, then a pit 2 deep and 10 wide: 10 m2 between the two profiles
        int[] k1 = { 0, 1, 4 }, k2 = { 0, 3, 8 };
        double[] cx = { 0, 100, 110, 120, 100, 105, 110, 115, 120 }, cy = new double[9], cz = { 0, 10, 10, 10, 10, 10, 8, 10, 10 };
        for (int i = 1; i <= 8; i++) cy[i] = 100;
        double[] w1 = new double[N], w2 = new double[N], w3 = new double[N], w4 = new double[N], w5 = new double[N], w6 = new double[N], w7 = new double[N], w8 = new double[N];
        SurveyGeometry.CrossArea(1, 2, k1, k2, cx, cy, cz, w1, w2, w3, w4, w5, w6, out int kOut, w7, w8, out double area);
        Assert.Equal(10.0, area, 6);
    }

    [Fact]
    public void LeastSquares_MinvGmprdAndSingularMatrix()
    {
        // [[4,7],[2,6]] stored column by column; inverse 1/10 [[6,-7],[-2,4]]
        double[] a = { 0, 4, 2, 7, 6 };
        int[] l = new int[5], m = new int[5];
        SurveyGeometry.Minv(ref a, 2, out double d, ref l, ref m);
        Assert.Equal(1.0, d);
        // The inverse 1/10 [[6,-7],[-2,4]] comes back in the same column order: 0.6, -0.2, -0.7,
        // 0.4.
        Assert.Equal(new[] { 0.6, -0.2, -0.7, 0.4 }, new[] { a[1], a[2], a[3], a[4] }.Select(v => Math.Round(v, 12)));
        double[] r = new double[3];
        // In column order [[1,2],[3,4]] times (5,6) gives 1*5 + 2*6 = 17 and 3*5 + 4*6 = 39.
        SurveyGeometry.Gmprd(new double[] { 0, 1, 3, 2, 4 }, new double[] { 0, 5, 6 }, ref r, 2, 2, 1);
        Assert.Equal(17.0, r[1]); Assert.Equal(39.0, r[2]);
        // The rows of [[1,2],[2,4]] are proportional, so there is no inverse and d comes back 0.
        double[] sing = { 0, 1, 2, 2, 4 };
        SurveyGeometry.Minv(ref sing, 2, out d, ref l, ref m);
        Assert.Equal(0.0, d);
    }

    [Fact]
    public void Photogrammetry_IntersectionAbsoluteOrientationAndPolynom()
    {
        const int N = 50;
        double fk = 100;
        // two level photos at (0,0,1000) and (500,0,1000): x = fk*dX/H, y = fk*dY/H
        double[] xl = { 0, 20, 100 * 300 / 980.0 }, yl = { 0, 10, -5000 / 980.0 }, xr = { 0, -30, -20000 / 980.0 }, yr = { 0, 10, -5000 / 980.0 };
        double[] X = new double[3], Y = new double[3], Z = new double[3];
        // Each camera gets its position and three zero angles, and the 2 is the number of points.
        SurveyGeometry.DirectResection(fk, 0, 0, 1000, 0, 0, 0, 500, 0, 1000, 0, 0, 0, 2, xl, yl, xr, yr, ref X, ref Y, ref Z);
        Assert.Equal(200.0, X[1], 6); Assert.Equal(100.0, Y[1], 6); Assert.Equal(0.0, Z[1], 6);
        Assert.Equal(300.0, X[2], 6); Assert.Equal(-50.0, Y[2], 6); Assert.Equal(20.0, Z[2], 6);
        // model = ground turned 30 deg, halved and shifted; four control points bring all five back
        string[] gn = new string[N], pn = new string[N];
        new[] { "", "A", "B", "C", "D" }.CopyTo(gn, 0); new[] { "", "A", "B", "C", "D", "E" }.CopyTo(pn, 0);
        double[] cx = new double[N], cy = new double[N], cz = new double[N];
        double[] PX = { 0, 1000, 1200, 1150, 980, 1100 }, PY = { 0, 2000, 2050, 2250, 2200, 2100 }, PZ = { 0, 100, 110, 120, 105, 108 };
        Array.Copy(PX, cx, 5); Array.Copy(PY, cy, 5); Array.Copy(PZ, cz, 5);
        double[] mx = new double[N], my = new double[N], mz = new double[N];
        // The model is the ground turned 30 deg about (1000,2000), scaled by 0.5 and shifted by
        // (10,20,5). Only A to D are given as control, and E has to be carried over.
        double t = Math.PI / 6;
        for (int i = 1; i <= 5; i++)
        {
            double dx = PX[i] - 1000, dy = PY[i] - 2000;
            mx[i] = 0.5 * (Math.Cos(t) * dx - Math.Sin(t) * dy) + 10;
            my[i] = 0.5 * (Math.Sin(t) * dx + Math.Cos(t) * dy) + 20;
            mz[i] = 0.5 * (PZ[i] - 100) + 5;
        }
        string[] dn = new string[N], fn = new string[N], nf = new string[N];
        double[] xd = new double[N], yd = new double[N], xf = new double[N], yf = new double[N], zf = new double[N];
        double[] xF = new double[N], yF = new double[N], zF = new double[N];
        SurveyGeometry.AbsOrient(4, gn, cx, cy, cz, 5, pn, mx, my, mz, ref dn, ref xd, ref yd, ref fn, ref xf, ref yf, ref zf,
            out int kFin, ref nf, ref xF, ref yF, ref zF);
        // All five model points come out in ground coordinates, E included as the fifth.
        Assert.Equal(5, kFin); Assert.Equal("E", nf[5]);
        for (int i = 1; i <= 5; i++) { Assert.Equal(PX[i], xF[i], 3); Assert.Equal(PY[i], yF[i], 3); Assert.Equal(PZ[i], zF[i], 3); }
        // the same through ModOrient (ModelOrient applies AbsItems' shift as it comes)
        SurveyGeometry.ModOrient(4, gn, cx, cy, cz, 5, pn, mx, my, mz, ref dn, ref xd, ref yd, ref fn, ref xf, ref yf, ref zf,
            out kFin, ref nf, ref xF, ref yF, ref zF);
        Assert.Equal(5, kFin);
        for (int i = 1; i <= 5; i++) { Assert.Equal(PX[i], xF[i], 3); Assert.Equal(PY[i], yF[i], 3); Assert.Equal(PZ[i], zF[i], 3); }
        // AbsItems alone (model y before x), turned about (20,10,5), from a start 10 off the shift and 5% off the scale
        SurveyGeometry.AbsItems(4, gn, cx, cy, cz, 5, pn, my, mx, mz, 1.9, 990, 2010, 95, 20, 10, 5, out double e1, out double e2,
            out double e3, out double xs, out double ys, out double zs, out double sc);
        Assert.Equal(new[] { 0, 0, Math.Round(-t, 6), 1000, 2000, 100, 2 }, new[] { e1, e2, e3, xs, ys, zs, sc }.Select(v => Math.Round(v, 6)));
        // a small linear distortion is taken out by the plan (1) and height (3) polynomials
        for (int i = 1; i <= 5; i++) { xF[i] = xF[i] * 1.001 + 0.5; yF[i] = yF[i] - 0.3 + 0.0005 * xF[i]; zF[i] = zF[i] + 0.2; }
        // Eleven N-slot work arrays for Polynom.
        double[][] w = new double[11][];
        for (int i = 0; i < 11; i++) w[i] = new double[N];
        // iParam runs 1 then 3, the plan pass and then the height pass.
        for (int iParam = 1; iParam <= 3; iParam += 2)
            SurveyGeometry.Polynom(iParam, 4, gn, cx, cy, cz, kFin, ref nf, ref xF, ref yF, ref zF, ref w[0], ref w[1], ref w[2],
                ref w[3], ref w[4], ref w[5], ref w[6], ref w[7], ref w[8], ref w[9], ref w[10]);
        for (int i = 1; i <= 5; i++) { Assert.Equal(PX[i], xF[i], 3); Assert.Equal(PY[i], yF[i], 3); Assert.Equal(PZ[i], zF[i], 3); }
    }

    // Closes every message box from a timer while the call's modal loop runs; returns how many.
    static int CloseDialogsDuring(Action act)
    {
        // The Tick handler runs on the UI thread; the modal loop inside act keeps pumping
        // messages, so the ticks fire while act is blocked.
        int closed = 0;
        var t = new System.Windows.Forms.Timer { Interval = 300 };
        t.Tick += (s, e) =>
        {
            var forms = System.Windows.Forms.Application.OpenForms;
            // The loop counts down because closing a form removes it from OpenForms, and going
            // down keeps the remaining indices valid.
            for (int i = forms.Count - 1; i >= 0; i--)
                if (forms[i].GetType().Name.Contains("MessageBox")) { forms[i].Close(); closed++; }
        };
        t.Start();
        // The timer is stopped and disposed even if act throws, so it cannot close the dialogs of
        // a later test.
        try { act(); } finally { t.Stop(); t.Dispose(); }
        return closed;
    }

    [Fact]
    public void SymbolCatalogues_NamesAndLayoutRows()
    {
        string[] sp = new string[40], sl = new string[20], so = new string[20];
        SurveyGeometry.DescribePnt(out int kPnt, sp);
        SurveyGeometry.DescribeLine(out int kLine, sl);
        SurveyGeometry.DescribePoly(out int kPoly, so);
        // There are 37 point symbols, 15 line symbols and 9 polygon kinds, each numbered from 1.
        Assert.Equal(37, kPnt); Assert.Equal("Benchmark", sp[6]);
        Assert.Equal(15, kLine); Assert.Equal("Parcel's boundary", sl[1]);
        Assert.Equal(9, kPoly); Assert.Equal("Registered Parcel", so[1]);
        // one row per symbol, 1.5 symbol heights apart, sample / signs / colour columns to the right
        int[][] p = new int[11][];
        for (int i = 0; i < 11; i++) p[i] = new int[40];
        // With a symbol height of 10, the rows lie 1.5*10 = 15 apart from 35 down, so row 37 sits
        // at 35 + 37*15.
        SurveyGeometry.CoordSymb(10, 20, 10, kPnt, ref p[0], ref p[1], ref p[2], ref p[3], ref p[4], ref p[5], ref p[6], ref p[7],
            ref p[8], ref p[9], ref p[10]);
        Assert.Equal(35, p[1][0]); Assert.Equal(35 + 37 * 15, p[1][37]); Assert.Equal(300, p[2][5]); Assert.Equal(5, p[8][5]);
        int[][] q = new int[27][];
        for (int i = 0; i < 27; i++) q[i] = new int[20];
        double[] dDist = new double[20], distLine = new double[20];
        string[] ins = new string[20];
        // Line symbol rows lie 12 apart from 20, so row 15 sits at 20 + 15*12, and the sample
        // column starts at 110.
        SurveyGeometry.CoordSymbLine(10, 20, 110, 0, 12, kLine, ref q[0], ref q[1], ref q[2], ref q[3], ref q[4], ref q[5], ref q[6],
            ref q[7], ref q[8], ref q[9], ref q[10], ref q[11], ref q[12], ref q[13], ref q[14], ref dDist, ref q[15], ref q[16],
            ref q[17], ref q[18], ref q[19], ref q[20], ref q[21], ref q[22], ref q[23], ref q[24], ref q[25], ref q[26], ref ins, ref distLine);
        Assert.Equal(20, q[1][0]); Assert.Equal(20 + 15 * 12, q[1][15]); Assert.Equal(110, q[2][3]);
        Assert.Equal(13, q[25][3]); Assert.Equal(3, q[22][3]); Assert.Equal(30.0, dDist[3]);
        int[][] r = new int[19][];
        for (int i = 0; i < 19; i++) r[i] = new int[20];
        // Polygon rows use the same 12-unit spacing, and the first two label texts come back as
        // "abcd" and "".
        SurveyGeometry.CoordSymbPoly(10, 20, 110, 0, 12, kPoly, ref r[0], ref r[1], ref r[2], ref r[3], ref r[4], ref r[5], ref r[6],
            ref r[7], ref r[8], ref r[9], ref r[10], ref r[11], ref r[12], ref r[13], ref r[14], ref r[15], ref r[16], ref r[17], ref ins);
        Assert.Equal(20 + 9 * 12, r[1][9]); Assert.Equal(120, r[2][9]); Assert.Equal("abcd", ins[0]); Assert.Equal("", ins[1]);
        // too small an array: a message, and nothing filled
        int k = -1;
        Assert.Equal(1, CloseDialogsDuring(() => SurveyGeometry.DescribePnt(out k, new string[10])));
        Assert.Equal(0, k);
    }

    [Fact]
    public void Utilities_SplitDrivesAnglesAreasColours()
    {
        // Leading, trailing and repeated separators give no empty parts. The three parts fill
        // slots 1..3 and k is 3.
        SurveyGeometry.ShareString("  P1, 100.5\t200 ", 10, new[] { ' ', ',', '\t' }, out int k, out string[] part);
        Assert.Equal(3, k); Assert.Equal(new[] { "P1", "100.5", "200" }, new[] { part[1], part[2], part[3] });
        // as many pieces as parts asked for: the last still has its slot
        SurveyGeometry.ShareString("P1 100.5 200", 3, new[] { ' ' }, out k, out part);
        Assert.Equal(3, k); Assert.Equal("200", part[3]);
        SurveyGeometry.DriveList(out int kDrive, out string[] drives);
        // The test expects at least one drive, with "/" among them.
        Assert.True(kDrive >= 1); Assert.Contains("/", drives);
        // radians to whole degrees (rounded to the minute first), DD.MMSS to radians
        Assert.Equal(90, SurveyGeometry.RadGrad(Math.PI / 2));
        Assert.Equal(-45, SurveyGeometry.RadGrad(-Math.PI / 4));
        // 1 rad is 57.2958 deg, or 57 deg 17.7 min, which rounds to 57 deg 18 min and then to
        // whole degrees as 57.
        Assert.Equal(57, SurveyGeometry.RadGrad(1.0));
        double rad = 0;
        // DD.MM as 45.3 means 45 deg 30 min, or 45.5 deg. The test converts back with the same
        // truncated constant 3.1415926.
        SurveyGeometry.GradToRad(45.3, ref rad);
        Assert.Equal(45.5, rad * 180 / 3.1415926, 6);
        // 30.153 means 30 deg 15 min 30 sec.
        SurveyGeometry.GradToRad(30.153, ref rad);
        Assert.Equal(30 + 15 / 60.0 + 30 / 3600.0, rad * 180 / 3.1415926, 6);
        // Code 2 gives hectares (20000/10000 = 2). Code 3 gives acres, at 4046.85642 m² per acre.
        // Code 4 divides by 1000, and code 1 keeps square metres.
        SurveyGeometry.AreaConvert(20000, 2, out double a); Assert.Equal(2.0, a, 9);
        SurveyGeometry.AreaConvert(4046.85642, 3, out a); Assert.Equal(1.0, a, 9);
        SurveyGeometry.AreaConvert(1500, 4, out a); Assert.Equal(1.5, a, 9);
        SurveyGeometry.AreaConvert(1500, 1, out a); Assert.Equal(1500.0, a, 9);
        var br = new System.Drawing.SolidBrush[16];
        var pn = new System.Drawing.Pen[16];
        // Sixteen brushes and pens are filled; slot 2 is red and slot 15 olive.
        SurveyGeometry.SetColour(br, pn);
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), br[2].Color.ToArgb());
        Assert.Equal(System.Drawing.Color.Olive.ToArgb(), pn[15].Color.ToArgb());
    }

    // Answers the OpenFileDialog of the call with the given file, from a timer.
    static void OpenFileDuring(string file, Action act)
    {
        var t = new System.Windows.Forms.Timer { Interval = 300 };
        t.Tick += (s, e) =>
        {
            var forms = System.Windows.Forms.Application.OpenForms;
            // Ticks keep coming until the dialog is open. The timer is then stopped so the file is
            // entered only once.
            if (forms.Count == 0) return;
            t.Stop();
            var f = forms[forms.Count - 1];
            // The empty combo box takes the file path, and the Open button confirms it.
            f.Controls.OfType<System.Windows.Forms.ComboBox>().First(c => c.Text == "").Text = file;
            f.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == "Open").PerformClick();
        };
        t.Start();
        try { act(); } finally { t.Stop(); t.Dispose(); }
    }

    [Fact]
    public void PointFile_InputFromTextAndSaveForPointLoad()
    {
        // A fresh directory under the temp path, so parallel or repeated runs do not share files.
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "g001b_pts_" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(dir);
        string txt = System.IO.Path.Combine(dir, "pts.txt");
        // named and unnamed lines, with and without z and codes; P6 lies within 0.1 of P1 and is dropped
        System.IO.File.WriteAllText(txt, "P1 100.0 200.0 50.5 5 7\nP2 110.0,200.0\t3\n120.0 210.0 52.0\nP4 130.0 220.0 5 7\n"
            + "140.0 230.0 4 6\nP6 100.05 200.05 9.0\n");
        const int N = 20;
        string[] nm = new string[N], nh = new string[N];
        double[] x = new double[N], y = new double[N], z = new double[N], xh = new double[N], yh = new double[N], zh = new double[N];
        int[] c1 = new int[N], c2 = new int[N];
        int kp = 0, ki = 0, kh = 0, ic = 0;
        double xmin = 0, ymin = 0, zmin = 0, xmax = 0, ymax = 0, zmax = 0;
        OpenFileDuring(txt, () => SurveyGeometry.PointsInput(out kp, out ki, nm, x, y, z, c1, c2, out kh, nh, xh, yh, zh,
            out xmin, out ymin, out xmax, out ymax, out zmin, out zmax, out ic));
        Assert.Equal(0, ic); Assert.Equal(4, kp); Assert.Equal(4, ki); Assert.Equal(1, kh);
        // Unnamed lines take their line number as the name: "3" and "5".
        Assert.Equal(new[] { "P1", "P2", "3", "P4", "5" }, nm.Take(5));
        Assert.Equal(new[] { 100.0, 110, 120, 130, 140 }, x.Take(5));
        Assert.Equal(new[] { 50.5, 0, 52, 0, 0 }, z.Take(5));
        Assert.Equal(new[] { 5, 3, 0, 5, 4 }, c1.Take(5));
        Assert.Equal(new[] { 7, 0, 0, 7, 6 }, c2.Take(5));
        // The z range 50.5..52 ignores the zero heights.
        Assert.Equal(new[] { 100.0, 200, 140, 230, 50.5, 52 }, new[] { xmin, ymin, xmax, ymax, zmin, zmax });
        Assert.Equal("3", nh[1]);
        // saved in the layout 002's PointLoad reads; too few heights: no heights file, a stale one goes
        string fp = System.IO.Path.Combine(dir, "pnt.dat"), fh = System.IO.Path.Combine(dir, "heig.dat");
        System.IO.File.WriteAllText(fh, "stale");
        // Only two heights are known, so no heights file is written, and the stale one is deleted.
        SurveyGeometry.KeepPntHeig(fp, fh, ref xmin, ref ymin, ref xmax, ref ymax, ref zmin, ref zmax, kp, ki, nm, x, y, z,
            c1, c2, ref kh, nh, xh, yh, zh);
        Assert.False(System.IO.File.Exists(fh));
        using (var br = new System.IO.BinaryReader(System.IO.File.OpenRead(fp)))
        {
            // The layout is a point count, six doubles (xmin, ymin, zmin, xmax, ymax, zmax), then
            // each point's name, x, y, z and two codes. A second count closes the file.
            Assert.Equal(4, br.ReadInt32());
            Assert.Equal(new[] { 100.0, 200, 50.5, 140, 230, 52 }, Enumerable.Range(0, 6).Select(_ => br.ReadDouble()));
            for (int i = 0; i <= 4; i++)
            {
                Assert.Equal(nm[i], br.ReadString());
                Assert.Equal(new[] { x[i], y[i], z[i] }, new[] { br.ReadDouble(), br.ReadDouble(), br.ReadDouble() });
                Assert.Equal(new[] { c1[i], c2[i] }, new[] { br.ReadInt32(), br.ReadInt32() });
            }
            Assert.Equal(4, br.ReadInt32());
            Assert.Equal(br.BaseStream.Length, br.BaseStream.Position);
        }
        // five points with z: the heights file holds them
        for (int i = 0; i <= 4; i++) z[i] = 50 + i;
        SurveyGeometry.KeepPntHeig(fp, fh, ref xmin, ref ymin, ref xmax, ref ymax, ref zmin, ref zmax, kp, ki, nm, x, y, z,
            c1, c2, ref kh, nh, xh, yh, zh);
        Assert.Equal(4, kh); Assert.Equal(50.0, zmin); Assert.Equal(54.0, zmax);
        using (var br = new System.IO.BinaryReader(System.IO.File.OpenRead(fh)))
        {
            // The heights file starts with its count, followed by each height's name, x, y and z.
            Assert.Equal(4, br.ReadInt32());
            Assert.Equal("P1", br.ReadString());
            Assert.Equal(new[] { 100.0, 200, 50 }, new[] { br.ReadDouble(), br.ReadDouble(), br.ReadDouble() });
        }
        System.IO.Directory.Delete(dir, true);
    }

    // Fills the call's dialog from a timer and presses the named button; returns the dialog's label texts.
    static string AnswerForm(string[] boxes, int radio, string button, Action act)
    {
        // Stays null if the dialog never opens.
        string labels = null;
        var t = new System.Windows.Forms.Timer { Interval = 300 };
        t.Tick += (s, e) =>
        {
            var forms = System.Windows.Forms.Application.OpenForms;
            if (forms.Count == 0) return;
            t.Stop();
            var f = forms[forms.Count - 1];
            labels = string.Join("|", f.Controls.OfType<System.Windows.Forms.Label>().Select(l => l.Text));
            // Boxes are filled top to bottom, since the order of the Controls collection need not
            // follow the layout.
            var tb = f.Controls.OfType<System.Windows.Forms.TextBox>().OrderBy(c => c.Top).ToArray();
            for (int i = 0; i < boxes.Length; i++) tb[i].Text = boxes[i];
            var rb = f.Controls.OfType<System.Windows.Forms.RadioButton>().ToArray();
            // radio counts from 1; 0 leaves the dialog's own default choice.
            if (radio > 0) rb[radio - 1].Checked = true;
            f.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == button).PerformClick();
        };
        t.Start();
        try { act(); } finally { t.Stop(); t.Dispose(); }
        return labels;
    }

    [Fact]
    public void RadiusDistanceDialog_EachKindConfirmedAndCancelled()
    {
        int iRadio = -1; double rRad = -1, pRad = -1; string sForm = null, pForm = null;
        // 1: radius only
        string labels = AnswerForm(new[] { "25.5" }, 0, "Confirm",
            () => SurveyGeometry.FormCreate(1, out iRadio, out rRad, out pRad, out sForm, out pForm, "12.5", ""));
        Assert.Equal("||Radius,m =", labels);
        Assert.Equal(25.5, rRad); Assert.Equal("25.5", sForm); Assert.Equal(0, iRadio); Assert.Equal(0.0, pRad);
        // 2: distance of a parallel line, on the right
        labels = AnswerForm(new[] { "3" }, 2, "Confirm",
            () => SurveyGeometry.FormCreate(2, out iRadio, out rRad, out pRad, out sForm, out pForm, "12.5", ""));
        Assert.StartsWith("Set up Distance of new line", labels);
        Assert.Equal(3.0, rRad); Assert.Equal(2, iRadio);
        // With no radio touched, iRadio comes back 1.
        labels = AnswerForm(new[] { "3" }, 0, "Confirm",
            () => SurveyGeometry.FormCreate(2, out iRadio, out rRad, out pRad, out sForm, out pForm, "12.5", ""));
        Assert.Equal(1, iRadio);
        // 3: radius and transient radius; an empty transient radius becomes half the radius
        labels = AnswerForm(new[] { "40", "" }, 0, "Confirm",
            () => SurveyGeometry.FormCreate(3, out iRadio, out rRad, out pRad, out sForm, out pForm, "12.5", ""));
        Assert.Equal("Distance between selected points = 12.5 m|Radius must be > then half of Distance|Radius,m =|Transient Radius,m =", labels);
        Assert.Equal(40.0, rRad); Assert.Equal(20.0, pRad); Assert.Equal("20.00", pForm);
        // 4 and 5: a distance; 6: a distance with the preceding one shown
        for (int iParam = 4; iParam <= 6; iParam++)
        {
            // A copy per pass, because the lambda runs later and all passes share the loop
            // variable.
            int ip = iParam;
            labels = AnswerForm(new[] { "7.25" }, 0, "Confirm",
                () => SurveyGeometry.FormCreate(ip, out iRadio, out rRad, out pRad, out sForm, out pForm, "12.5", ""));
            Assert.Equal(ip == 6 ? "Preceding distance between vertexes = 12.5 m||Dist.,m =" : "||Dist.,m =", labels);
            Assert.Equal(7.25, rRad); Assert.Equal("7.25", sForm);
        }
        // an empty box reads as 0; Cancel returns nothing
        AnswerForm(new[] { "" }, 0, "Confirm",
            () => SurveyGeometry.FormCreate(1, out iRadio, out rRad, out pRad, out sForm, out pForm, "", ""));
        Assert.Equal(0.0, rRad); Assert.Equal("0", sForm);
        // Cancel discards the typed 9 and 4 and returns zero and empty outputs.
        AnswerForm(new[] { "9", "4" }, 0, "Cancel",
            () => SurveyGeometry.FormCreate(3, out iRadio, out rRad, out pRad, out sForm, out pForm, "12.5", ""));
        Assert.Equal(0.0, rRad); Assert.Equal(0.0, pRad); Assert.Equal("", sForm); Assert.Equal("", pForm);
    }

    [Fact]
    public void BadInput_MessageAndNoResult()
    {
        // ic and d start at 5 and 1, so the checks show the outputs really were written after the
        // bad input.
        int ic = 5;
        double d = 1;
        // The NaN x gives one message box, iCond -99 and a zero scale.
        Assert.Equal(1, CloseDialogsDuring(() => SurveyGeometry.CoorWin(double.NaN, 0, 100, 50, 1000, 800, out d, out _, out _,
            out _, out _, out _, out _, out _, out _, out _, out ic)));
        Assert.Equal(-99, ic); Assert.Equal(0.0, d);
        double xm = 1, ym = 1;
        // The overload that takes ip by value shows one message box for NaN and returns 0,0.
        Assert.Equal(1, CloseDialogsDuring(() => SurveyGeometry.TwoLine(double.NaN, 0, 0, 10, 10, 10, 10, 0, out xm, out ym, 1)));
        Assert.Equal(0.0, xm); Assert.Equal(0.0, ym);
        // Arc_3Pnt needs room for five points in x, y
        int kt = -1, il = 0;
        double[] xa = new double[100], ya = new double[100];
        // Three-slot arrays give one message box and kt = 0.
        Assert.Equal(1, CloseDialogsDuring(() => SurveyGeometry.Arc_3Pnt(new double[] { 100, 110, 120 }, new double[] { 100, 110, 100 },
            out _, out _, out _, out kt, ref xa, ref ya, ref il)));
        Assert.Equal(0, kt);
    }

    [Fact]
    public void Fillet_ParallelCrossingAndUngivenRadius()
    {
        double[] xa = new double[3000], ya = new double[3000], xt = new double[10], yt = new double[10];
        // The lines y = 100 and y = 110 are parallel and 10 apart. With no radius given, the
        // radius is half the gap, 5, and the centre (100,105) sits at their left ends.
        SurveyGeometry.Fillet(1, 100, 100, 120, 100, 100, 110, 120, 110, 0, 0, out double r, out double xc, out double yc,
            out int kt, ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(5.0, r, 6); Assert.Equal(100.0, xc, 5); Assert.Equal(105.0, yc, 5);
        // xt[1] is the far point of the half circle, 5 m beyond the ends at (95,105).
        Assert.Equal(95.0, xt[1], 5); Assert.Equal(105.0, yt[1], 5);
        Assert.Equal(100.0, xa[0], 5); Assert.Equal(100.0, ya[0], 5); Assert.Equal(110.0, ya[kt], 5);
        // crossing lines, given in either direction: the longer parts are kept and rounded off at the corner
        foreach (var l in new[] { new double[] { 100, 120, 100, 95, 95, 100, 120, 100 }, new double[] { 100, 95, 100, 120, 120, 100, 95, 100 } })
        {
            SurveyGeometry.Fillet(1, l[0], l[1], l[2], l[3], l[4], l[5], l[6], l[7], 0, 5, out r, out xc, out yc,
                out kt, ref xa, ref ya, ref xt, ref yt);
            Assert.Equal(5.0, r, 6); Assert.Equal(105.0, xc, 5); Assert.Equal(105.0, yc, 5);
            Assert.Equal(100.0, xt[0], 5); Assert.Equal(105.0, yt[0], 5); Assert.Equal(105.0, xt[2], 5); Assert.Equal(100.0, yt[2], 5);
        }
        // one line runs past the corner, the other stops 3 m short; both far ends 20 m away
        SurveyGeometry.Fillet(1, 100, 95, 100, 120, 103, 100, 120, 100, 0, 5, out r, out xc, out yc, out kt, ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(5.0, r, 6); Assert.Equal(105.0, xc, 5); Assert.Equal(105.0, yc, 5); Assert.Equal(105.0, yt[0], 5);
        // no radius given: the arc touches the line end farther from the corner (5 m)
        SurveyGeometry.Fillet(1, 100, 120, 100, 103, 105, 100, 120, 100, 0, 0, out r, out xc, out yc, out kt, ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(5.0, r, 5); Assert.Equal(105.0, xc, 5); Assert.Equal(105.0, yc, 5);
    }

    [Fact]
    public void PointFile_CancelledDialogAndRejectedLines()
    {
        const int N = 20;
        string[] nm = new string[N], nh = new string[N];
        double[] x = new double[N], y = new double[N], z = new double[N], xh = new double[N], yh = new double[N], zh = new double[N];
        int[] c1 = new int[N], c2 = new int[N];
        int kp = 0, ki = 0, kh = 0, ic = 0;
        // With no text boxes to fill, the dialog is just cancelled: ic is -99 and kp -1.
        AnswerForm(new string[0], 0, "Cancel", () => SurveyGeometry.PointsInput(out kp, out ki, nm, x, y, z, c1, c2, out kh,
            nh, xh, yh, zh, out _, out _, out _, out _, out _, out _, out ic));
        Assert.Equal(-99, ic); Assert.Equal(-1, kp);
        // a coordinate without a decimal point and a one-word line reject the whole file, with a warning
        string txt = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "g001b_bad_" + Guid.NewGuid().ToString("N") + ".txt");
        // The x value 110 has no decimal point, and "lonely" has one word. Either rejects the
        // file.
        System.IO.File.WriteAllText(txt, "P1 100.0 200.0\nP2 110 200.0\nlonely\n");
        int boxes = 0;
        // OpenFileDuring answers the file dialog, and then the inner timer closes the warning box
        // that follows.
        OpenFileDuring(txt, () => boxes = CloseDialogsDuring(() => SurveyGeometry.PointsInput(out kp, out ki, nm, x, y, z, c1, c2,
            out kh, nh, xh, yh, zh, out _, out _, out _, out _, out _, out _, out ic)));
        System.IO.File.Delete(txt);
        Assert.Equal(1, boxes); Assert.Equal(-1, ic); Assert.Equal(-1, kp);
    }

    [Fact]
    public void PointFile_UnnamedLinesWithWordCodeAndBadZ()
    {
        const int N = 20;
        string[] nm = new string[N], nh = new string[N];
        double[] x = new double[N], y = new double[N], z = new double[N], xh = new double[N], yh = new double[N], zh = new double[N];
        int[] c1 = new int[N], c2 = new int[N];
        int kp = 0, ki = 0, kh = 0, ic = 0;
        // unnamed lines: a code that is a word reads as 0, as in the named layout
        string txt = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "g001b_word_" + Guid.NewGuid().ToString("N") + ".txt");
        // A code that is not a number reads as 0. "5" counts as a code, not a z, because it has no
        // point, while "1.5" is read as z.
        System.IO.File.WriteAllText(txt, "100.0 200.0 5 abc\n110.0 210.0 1.5 x2\n120.0 220.0 k7\n");
        OpenFileDuring(txt, () => SurveyGeometry.PointsInput(out kp, out ki, nm, x, y, z, c1, c2, out kh, nh, xh, yh, zh,
            out _, out _, out _, out _, out _, out _, out ic));
        // Three points are kept, indices 0..2, named by their line numbers.
        Assert.Equal(0, ic); Assert.Equal(2, kp);
        Assert.Equal(new[] { "1", "2", "3" }, nm.Take(3));
        Assert.Equal(new[] { 0, 1.5, 0 }, z.Take(3));
        Assert.Equal(new[] { 5, 0, 0 }, c1.Take(3)); Assert.Equal(new[] { 0, 0, 0 }, c2.Take(3));
        // a z with a decimal point that is no number rejects the file, with a warning
        System.IO.File.WriteAllText(txt, "100.0 200.0 1.5\n110.0 210.0 1.2.3\n");
        int boxes = 0;
        OpenFileDuring(txt, () => boxes = CloseDialogsDuring(() => SurveyGeometry.PointsInput(out kp, out ki, nm, x, y, z, c1, c2,
            out kh, nh, xh, yh, zh, out _, out _, out _, out _, out _, out _, out ic)));
        System.IO.File.Delete(txt);
        Assert.Equal(1, boxes); Assert.Equal(-1, ic); Assert.Equal(-1, kp);
    }

    [Fact]
    public void CadastreTopology_PolylineAndArcKeepTheirVerticesWhenCut()
    {
        const int N = 100;
        var panel = new System.Windows.Forms.StatusBarPanel();
        // polyline (100,100)-(110,100)-(110,110)-(120,110) with nodes inside segments 1 and 2, on a vertex and at the end
        double[] x = new double[N], y = new double[N];
        // One polyline at indices 1..4: (100,100),(110,100),(110,110),(120,110).
        new double[] { 0, 100, 110, 110, 120 }.CopyTo(x, 0); new double[] { 0, 100, 100, 110, 110 }.CopyTo(y, 0);
        int[] k1 = new int[N], k2 = new int[N]; k1[1] = 1; k2[1] = 4;
        double[] rad = new double[N], xnd = new double[N], ynd = new double[N];
        // The nodes lie inside segment 2 at (110,105), at the end (120,110), inside segment 1 at
        // (105,100), and on the vertex (110,100).
        new double[] { 0, 110, 120, 105, 110 }.CopyTo(xnd, 0); new double[] { 0, 105, 110, 100, 100 }.CopyTo(ynd, 0);
        double[] rN = new double[N], xn = new double[N], yn = new double[N];
        int[] kn1 = new int[N], kn2 = new int[N], kn = new int[N];
        SurveyGeometry.LineDivide(1, ref rad, ref k1, ref k2, ref x, ref y, 4, ref xnd, ref ynd, out int kNew, ref rN,
            ref kn1, ref kn2, ref kn, ref xn, ref yn, 0.01, panel);
        // The cuts at (105,100), (110,100) and (110,105) make four pieces. The last keeps the
        // vertex (110,110). The node at the end adds no zero-length piece.
        Assert.Equal("[100,100 105,100][105,100 110,100][110,100 110,105][110,105 110,110 120,110]", Lines(kNew, kn1, kn2, xn, yn));
        // an arc (radius > 0) is cut only at the points on its vertices and keeps its radius
        new double[] { 0, 100, 105, 110, 115, 120 }.CopyTo(x, 0); new double[] { 0, 100, 103, 104, 103, 100 }.CopyTo(y, 0);
        k1[1] = 1; k2[1] = 5; rad[1] = 50;
        int kL = 1;
        double[] px = new double[N], py = new double[N];
        new double[] { 100, 110, 120 }.CopyTo(px, 0); new double[] { 100, 104, 100 }.CopyTo(py, 0);
        double[] pW = new double[N], xW1 = new double[N], yW1 = new double[N], xW = new double[N], yW = new double[N], zW = new double[N];
        int[] kt1 = new int[N], kt2 = new int[N], n1 = new int[N], n2 = new int[N];
        SurveyGeometry.LineTopoline(0.01, 2, ref px, ref py, ref kL, ref rad, ref k1, ref k2, ref x, ref y, out int g, ref pW,
            ref kt1, ref kt2, ref xW1, ref yW1, ref n1, ref n2, ref xW, ref yW, ref zW, panel);
        // The arc is cut only at (110,104), and both halves keep their inner vertices.
        Assert.Equal("[100,100 105,103 110,104][110,104 115,103 120,100]", Lines(g, kt1, kt2, xW1, yW1));
        // The second piece keeps the radius 50.
        Assert.Equal(50.0, pW[2]);
    }

    [Fact]
    public void CadastreTopology_LineWithManyNodesIsCutAtEach()
    {
        const int N = 1000;
        var panel = new System.Windows.Forms.StatusBarPanel();
        // a line (100,100)-(400,100) with 250 nodes on it, one every metre from x = 101
        double[] x = new double[N], y = new double[N], rad = new double[N], xnd = new double[N], ynd = new double[N];
        x[1] = 100; y[1] = 100; x[2] = 400; y[2] = 100;
        int[] k1 = new int[N], k2 = new int[N]; k1[1] = 1; k2[1] = 2;
        // The nodes lie at x = 101..350, one per metre; nodes 1..250 leave x 350..400 as the last
        // piece.
        for (int i = 1; i <= 250; i++) { xnd[i] = 100 + i; ynd[i] = 100; }
        double[] rN = new double[N], xn = new double[N], yn = new double[N];
        int[] kn1 = new int[N], kn2 = new int[N], kn = new int[N];
        SurveyGeometry.LineDivide(1, ref rad, ref k1, ref k2, ref x, ref y, 250, ref xnd, ref ynd, out int kNew, ref rN,
            ref kn1, ref kn2, ref kn, ref xn, ref yn, 0.01, panel);
        // 250 cuts give 251 pieces, from 100-101 up to 350-400.
        Assert.Equal(251, kNew);
        Assert.Equal(100.0, xn[kn1[1]]); Assert.Equal(101.0, xn[kn2[1]]);
        Assert.Equal(350.0, xn[kn1[251]]); Assert.Equal(400.0, xn[kn2[251]]);
    }

    [Fact]
    public void Photogrammetry_TiltedPhotoAndMirroredModel()
    {
        const int N = 50;
        // image coordinates of five points seen from (50,-30,1000) with angles 0.02, -0.03, 0.1
        double fk = 100;
        // The direction cosines for the three angles are used below to build exact image
        // coordinates.
        SurveyGeometry.DirCosin(0.02, -0.03, 0.1, out double a1, out double a2, out double a3, out double b1, out double b2,
            out double b3, out double c1, out double c2, out double c3);
        double[] gx = { 0, 100, -200, 150, -120, 30 }, gy = { 0, 120, 80, -160, -90, 10 }, gz = { 0, 10, 0, 20, 5, 15 };
        double[] it = new double[6], jt = new double[6];
        for (int k = 1; k <= 5; k++)
        {
            // m, n and p are the ground offsets from the camera. The collinearity equations divide
            // the two rotated components by the third, w.
            double m = gx[k] - 50, n = gy[k] + 30, p = gz[k] - 1000, w = a3 * m + b3 * n + c3 * p;
            it[k] = -fk * (a1 * m + b1 * n + c1 * p) / w;
            jt[k] = -fk * (a2 * m + b2 * n + c2 * p) / w;
        }
        // Initial guess: zero angles and a position 50, 30 and 100 away from the true one.
        double e1 = 0, e2 = 0, e3 = 0, xs = 0, ys = 0, zs = 900;
        SurveyGeometry.InverseResection(fk, 5, ref gx, ref gy, ref gz, it, jt, ref e1, ref e2, ref e3, ref xs, ref ys, ref zs,
            out double o1, out double o2, out double o3, out double xo, out double yo, out double zo, out int kpr);
        Assert.Equal(50.0, xo, 4); Assert.Equal(-30.0, yo, 4); Assert.Equal(1000.0, zo, 4);
        Assert.Equal(0.02, o1, 6); Assert.Equal(-0.03, o2, 6); Assert.Equal(0.1, o3, 6);
        // gx is passed by ref, yet the ground coordinates come back unchanged.
        Assert.Equal(100.0, gx[1]);
        // a model with x and y exchanged (a mirror): the swapped variant is chosen
        string[] gn = new string[N], pn = new string[N];
        new[] { "", "A", "B", "C", "D" }.CopyTo(gn, 0); new[] { "", "A", "B", "C", "D", "E" }.CopyTo(pn, 0);
        double[] PX = { 0, 1000, 1200, 1150, 980, 1100 }, PY = { 0, 2000, 2050, 2250, 2200, 2100 }, PZ = { 0, 100, 110, 120, 105, 108 };
        double[] cx = new double[N], cy = new double[N], cz = new double[N];
        Array.Copy(PX, cx, 5); Array.Copy(PY, cy, 5); Array.Copy(PZ, cz, 5);
        double[] mx = new double[N], my = new double[N], mz = new double[N];
        // Here the model swaps x and y, with no turn, a scale of 0.5 and a shift of (10,20,5).
        for (int i = 1; i <= 5; i++) { my[i] = 0.5 * (PX[i] - 1000) + 10; mx[i] = 0.5 * (PY[i] - 2000) + 20; mz[i] = 0.5 * (PZ[i] - 100) + 5; }
        string[] dn = new string[N], fn = new string[N], nf = new string[N];
        double[] xd = new double[N], yd = new double[N], xf = new double[N], yf = new double[N], zf = new double[N];
        double[] xF = new double[N], yF = new double[N], zF = new double[N];
        SurveyGeometry.AbsOrient(4, gn, cx, cy, cz, 5, pn, mx, my, mz, ref dn, ref xd, ref yd, ref fn, ref xf, ref yf, ref zf,
            out int kFin, ref nf, ref xF, ref yF, ref zF);
        Assert.Equal(5, kFin);
        for (int i = 1; i <= 5; i++) { Assert.Equal(PX[i], xF[i], 3); Assert.Equal(PY[i], yF[i], 3); Assert.Equal(PZ[i], zF[i], 3); }
    }

    [Fact]
    public void ParcelSubdivision_CircleInsideCutMissingAndRoundedSumTooBig()
    {
        const int N = 2000;
        double[] x = new double[N], y = new double[N], xin = new double[N], yin = new double[N];
        new double[] { 100, 120, 120, 100, 100 }.CopyTo(x, 0); new double[] { 100, 100, 110, 110, 100 }.CopyTo(y, 0);
        int[] kn1 = new int[N], kn2 = new int[N], kp1 = new int[N], kp2 = new int[N];
        double[] oR = new double[N], xp = new double[N], yp = new double[N], xr = new double[N], yr = new double[N],
            sr = new double[N], xa = new double[N], ya = new double[N];
        // a circle of radius 2 about (110,105) lies wholly inside: two half circles
        SurveyGeometry.ParallelParcel(112, 105, 0, 4, ref x, ref y, 0, ref kn1, ref kn2, ref xin, ref yin, 1, 110, 105,
            out int kLin, ref oR, ref kp1, ref kp2, ref xp, ref yp, ref xr, ref yr, ref sr, ref xa, ref ya);
        // The circle of radius 2 about (110,105) touches no side, so it comes back as two half
        // circles. Each ends where the other begins.
        Assert.Equal(2, kLin); Assert.Equal(2.0, oR[1], 6); Assert.Equal(2.0, oR[2], 6);
        Assert.Equal(xp[kp2[1]], xp[kp1[2]]); Assert.Equal(xp[kp1[1]], xp[kp2[2]]);
        // an arc about (95,105) starting outside: one piece from the bottom to the top side, two around an inner parcel
        SurveyGeometry.ParallelParcel(103, 105, 0, 4, ref x, ref y, 0, ref kn1, ref kn2, ref xin, ref yin, 1, 95, 105,
            out kLin, ref oR, ref kp1, ref kp2, ref xp, ref yp, ref xr, ref yr, ref sr, ref xa, ref ya);
        // The arc of radius 8 about (95,105) meets y = 100 where the offset is √(64 - 25) = √39,
        // at x 101.24, inside the parcel. The top side y = 110 is symmetric.
        double xs = 95 + Math.Sqrt(39);
        Assert.Equal(1, kLin); Assert.Equal(8.0, oR[1], 6);
        Assert.Equal(xs, xp[kp1[1]], 2); Assert.Equal(100.0, yp[kp1[1]], 6); Assert.Equal(xs, xp[kp2[1]], 2); Assert.Equal(110.0, yp[kp2[1]], 6);
        new double[] { 0, 102, 104, 104, 102, 102 }.CopyTo(xin, 0); new double[] { 0, 104, 104, 106, 106, 104 }.CopyTo(yin, 0);
        kn1[1] = 1; kn2[1] = 5;
        // The inner square 102..104 by 104..106 catches the arc at x = 95 + √63, about 102.94, at
        // y = 104 and y = 106. The arc breaks into two pieces there.
        SurveyGeometry.ParallelParcel(103, 105, 0, 4, ref x, ref y, 1, ref kn1, ref kn2, ref xin, ref yin, 1, 95, 105,
            out kLin, ref oR, ref kp1, ref kp2, ref xp, ref yp, ref xr, ref yr, ref sr, ref xa, ref ya);
        Assert.Equal(2, kLin);
        Assert.Equal(104.0, yp[kp2[1]], 6); Assert.Equal(106.0, yp[kp1[2]], 6);
        // a cut that misses the parcel
        SurveyGeometry.ParallelParcel(130, 105, Math.PI / 2, 4, ref x, ref y, 0, ref kn1, ref kn2, ref xin, ref yin, 0, 0, 0,
            out kLin, ref oR, ref kp1, ref kp2, ref xp, ref yp, ref xr, ref yr, ref sr, ref xa, ref ya);
        Assert.Equal(0, kLin);
        // rounded parcels sum to 1.01 ha: 0.01 comes off the first
        double[] ac = { 0, 3350, 3350, 3300, 0, 0 }, dC = new double[6], dL = new double[6];
        SurveyGeometry.Equal_Area(2, 2, 10000, 10000, 3, ac, (double[])ac.Clone(), dC, dL);
        Assert.Equal(new[] { 0.33, 0.34, 0.33 }, new[] { dC[1], dC[2], dC[3] }.Select(v => Math.Round(v, 9)));
    }

    [Fact]
    public void LengthenLine_ArcRunsOnAlongItsCircleToTheNextLine()
    {
        const int N = 400;
        int[] k1 = new int[N], k2 = new int[N];
        double[] rd0 = new double[N], xr0 = new double[N], yr0 = new double[N], x = new double[N], y = new double[N];
        // upper half circle about (105,100), radius 5, from (100,100) to (110,100); a line x = 108 below it
        int n = 0;
        // 21 points from angle PI down to 0: from (100,100) over (105,105) to (110,100).
        for (int i = 0; i <= 20; i++) { n++; x[n] = 105 + 5 * Math.Cos(Math.PI * (1 - i / 20.0)); y[n] = 100 + 5 * Math.Sin(Math.PI * (1 - i / 20.0)); }
        k1[1] = 1; k2[1] = n; rd0[1] = 5; xr0[1] = 105; yr0[1] = 100;
        x[n + 1] = 108; y[n + 1] = 90; x[n + 2] = 108; y[n + 2] = 99; k1[2] = n + 1; k2[2] = n + 2;
        double[] xp = new double[N], yp = new double[N], xr = new double[N], yr = new double[N];
        // The pick (110.2,100.2) is nearest the arc's end (110,100). The extension follows the
        // circle, whose centre and radius come back in xrd, yrd and rd.
        SurveyGeometry.LengthenLine(110.2, 100.2, 2, ref k1, ref k2, ref rd0, ref xr0, ref yr0, ref x, ref y, out double rd,
            out double xrd, out double yrd, out int kp, ref xp, ref yp, ref xr, ref yr, out double xs, out double ys);
        Assert.Equal(5.0, rd, 5); Assert.Equal(105.0, xrd, 5); Assert.Equal(100.0, yrd, 5);
        Assert.Equal(110.0, xp[0], 6); Assert.Equal(100.0, yp[0], 6);
        // On the circle, x = 108 gives y - 100 = ±√(25 - 9) = ±4. The lower point (108,96) is the
        // one that reaches the line.
        Assert.Equal(108.0, xs, 3); Assert.Equal(96.0, ys, 2);
        for (int i = 0; i <= kp; i++) Assert.Equal(5.0, Math.Sqrt((xp[i] - 105) * (xp[i] - 105) + (yp[i] - 100) * (yp[i] - 100)), 2);
    }

    [Fact]
    public void CadastreTopology_DangleChainGoesPieceByPiece()
    {
        const int N = 100;
        double[] x = new double[N], y = new double[N], rd = new double[N];
        int[] k1 = new int[N], k2 = new int[N];
        // a triangle and a two-piece tail from its corner (100,100)
        double[][] l = { new double[] { 100, 100, 110, 100 }, new double[] { 110, 100, 105, 110 }, new double[] { 105, 110, 100, 100 },
            new double[] { 100, 100, 95, 95 }, new double[] { 95, 95, 90, 95 } };
        for (int i = 0; i < 5; i++)
        {
            k1[i + 1] = 2 * i + 1; k2[i + 1] = 2 * i + 2;
            x[2 * i + 1] = l[i][0]; y[2 * i + 1] = l[i][1]; x[2 * i + 2] = l[i][2]; y[2 * i + 2] = l[i][3];
        }
        double[] x2 = new double[N], y2 = new double[N], rd2 = new double[N];
        int[] kt1 = new int[N], kt2 = new int[N], nLin = new int[N], ktt = new int[N];
        SurveyGeometry.DangleDelete(5, ref rd, ref k1, ref k2, ref x, ref y, out int kL2, ref rd2, ref kt1, ref kt2, ref x2, ref y2,
            0.01, out int kDan, ref nLin, ref ktt);
        // Only piece 5 has a free end at first. Removing it frees (95,95), so piece 4 goes next.
        // nLin records them in that order.
        Assert.Equal(2, kDan); Assert.Equal(new[] { 5, 4 }, new[] { nLin[1], nLin[2] });
        Assert.Equal("[100,100 110,100][110,100 105,110][105,110 100,100]", Lines(kL2, kt1, kt2, x2, y2));
    }

    [Fact]
    public void PointFile_UnnamedLineWithMalformedY_IsRejectedNotThrown()
    {
        const int N = 20;
        string[] nm = new string[N], nh = new string[N];
        double[] x = new double[N], y = new double[N], z = new double[N], xh = new double[N], yh = new double[N], zh = new double[N];
        int[] c1 = new int[N], c2 = new int[N];
        int kp = 0, ki = 0, kh = 0, ic = 0, boxes = 0;
        // unnamed layout: a y with a decimal point that is no number is a bad line, like a bad z
        string txt = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "g001b_bady_" + Guid.NewGuid().ToString("N") + ".txt");
        // "210.5x" has a decimal point but is not a number. One warning appears and the file is
        // rejected without an exception.
        System.IO.File.WriteAllText(txt, "100.0 200.0 1.5\n110.0 210.5x 1.2\n");
        OpenFileDuring(txt, () => boxes = CloseDialogsDuring(() => SurveyGeometry.PointsInput(out kp, out ki, nm, x, y, z, c1, c2,
            out kh, nh, xh, yh, zh, out _, out _, out _, out _, out _, out _, out ic)));
        System.IO.File.Delete(txt);
        Assert.Equal(1, boxes); Assert.Equal(-1, ic); Assert.Equal(-1, kp);
    }
}
