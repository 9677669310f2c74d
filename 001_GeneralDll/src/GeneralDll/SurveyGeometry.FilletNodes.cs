/*
 * Holds geometry, labelling and drawing helpers for parcel design. Fillet takes two sides, AB from
 * (x1,y1) to (x2,y2) and CD from (x3,y3) to (x4,y4), and works out an arc between them. It puts
 * three points of that arc in xt/yt and passes them to Arc_3Pnt, and returns the radius, the
 * center and the arc point count. NameNode and NameActNode name numbered nodes by matching them to
 * named points within 0.003. ActionMessage turns coded action entries into a numbered text list.
 * DrawNode, DrawNodeAct and ParcelSelect work on the same 1-based arrays, and most first check the
 * array sizes through stringArray/doubleArray before indexing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GeneralDll { public partial class SurveyGeometry
{

    // Filling polygon with 3 sides by line Parallel a selected side. 

    public static void Fillet(int nFillet, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4,
        int iLong, double rdd, out double Rad, out double xRad, out double yRad, out int kt, ref double[] xa, ref double[] ya, ref double[] xt, ref double[] yt)
    {
        // Fillet's output arc has radius Rad and center (xRad, yRad), and its points go to xa/ya
        // through Arc_3Pnt, whose point count becomes kt. A positive rdd asks for that exact
        // radius; a zero rdd takes the radius from the side ends themselves. xt and yt must have
        // at least three slots. Every early return leaves kt at -1 and Rad, xRad, yRad at zero, so
        // callers can test kt to see whether an arc was made.
        int i, j, k, l;
        double PI, PI2, ux, ux1, ux2, uy, ux4, uy4, t1, t2, r, r1, uDist;
        double x, y, xx, yy, xNew, yNew, xOld, yOld, a1, b, c1, ud, uu, uud;
        double xp, yp, xpp, ypp, p, p0, h, s1, s2, d12, d23, theta, alpha, beta;

        // -1 marks that no arc was produced.
        kt = -1;

        // Angles below are kept in the range [0, PI2) by adding or subtracting PI2 after Atan2 or
        // after turning by 90 degrees.
        PI = 3.1415926;
        PI2 = PI * 2.0;

        Rad = 0.0;
        xRad = 0.0;
        yRad = 0.0;

        i = j = k = l = 0;

        x = y = xx = yy = xNew = yNew = xOld = yOld = 0.0;

        a1 = b = c1 = ud = uu = uud = 0.0;

        xp = yp = xpp = ypp = p = p0 = 0.0;

        h = s1 = s2 = d12 = d23 = theta = alpha = beta = 0.0;

        ux = ux1 = ux2 = uy = ux4 = uy4 = t1 = t2 = r = r1 = uDist = 0.0;

        //-----------------------------------------

        ux = x1 - x3;
        // The four end-to-end distances P1–P3, P2–P3, P1–P4 and P2–P4 show whether the two sides
        // share an endpoint, using a tolerance of 0.05.
        uy = y1 - y3;
        d12 = Math.Sqrt(ux * ux + uy * uy);

        ux = x2 - x3;
        uy = y2 - y3;
        d23 = Math.Sqrt(ux * ux + uy * uy);

        ux = x1 - x4;
        uy = y1 - y4;
        ux4 = Math.Sqrt(ux * ux + uy * uy);

        ux = x2 - x4;
        uy = y2 - y4;
        uy4 = Math.Sqrt(ux * ux + uy * uy);

        // no fillet 

        j = 0;

        // j counts coincident end pairs. Each swap below moves the shared end to index 1 on AB and
        // index 3 on CD, so later code can treat (x1,y1) = (x3,y3) as the corner. For example, if
        // P2 sits on P4, both sides are reversed.
        if (d12 < 0.05)
        {
            j = j + 1;
        }

        if (d23 < 0.05)
        {
            uu = x2;
            uud = y2;
            x2 = x1;
            y2 = y1;
            x1 = uu;
            y1 = uud;
            j = j + 1;
        }

        if (ux4 < 0.05)
        {
            uu = x4;
            uud = y4;
            x4 = x3;
            y4 = y3;
            x3 = uu;
            y3 = uud;
            j = j + 1;
        }

        if (uy4 < 0.05)
        {
            uu = x2;
            uud = y2;
            x2 = x1;
            y2 = y1;
            x1 = uu;
            y1 = uud;
            uu = x4;
            uud = y4;
            x4 = x3;
            y4 = y3;
            x3 = uu;
            y3 = uud;
            j = j + 1;
        }

        // More than one coincidence, as when both sides are the same segment (P1 on P3 and P2 on
        // P4), gives no fillet.
        if (j > 1)
        {
            return;
        }

        // A shared corner with no requested radius leaves nothing to cut.
        if (j == 1 && rdd <= 0.0)
        {
            return;
        }

        if (j == 1 && rdd > 0.0)
        {
            // Shared-corner fillet of radius rdd. t1 and t2 are the directions of the sides away
            // from the corner, and alpha and beta are those directions turned by 90 degrees.
            ux = x2 - x1;
            uy = y2 - y1;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            d12 = Math.Sqrt(ux * ux + uy * uy);
            t1 = Math.Atan2(uy, ux);
            if (t1 < 0.0)
            {
                t1 = t1 + PI2;
            }
            alpha = t1 + 0.5 * PI;
            if (alpha >= PI2)
            {
                alpha = alpha - PI2;
            }
            ux = x4 - x3;
            uy = y4 - y3;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            d23 = Math.Sqrt(ux * ux + uy * uy);
            t2 = Math.Atan2(uy, ux);
            if (t2 < 0.0)
            {
                t2 = t2 + PI2;
            }
            beta = t2 + 0.5 * PI;
            if (beta >= PI2)
            {
                beta = beta - PI2;
            }

            // coordinates of H

            if (d12 >= d23)
            {
                // The shorter side is lengthened along its own direction to the longer length h.
                // Both far ends then lie at the same distance from the corner, where one circle
                // can touch both sides.
                h = d12;
                x4 = x3 + h * Math.Cos(t2);
                y4 = y3 + h * Math.Sin(t2);
            }
            if (d23 > d12)
            {
                h = d23;
                x2 = x1 + h * Math.Cos(t1);
                y2 = y1 + h * Math.Sin(t1);
            }

            // coordinates of G

            xNew = x2 + h * Math.Cos(alpha);
            yNew = y2 + h * Math.Sin(alpha);
            xOld = x4 + h * Math.Cos(beta);
            yOld = y4 + h * Math.Sin(beta);

            j = 0;

            // TwoLine takes the first points of both lines and then their second points. Here it
            // crosses the perpendicular at (x2,y2) with the perpendicular at (x4,y4), giving the
            // center (x,y) of the circle tangent to both sides at distance h from the corner. s1
            // is that circle's radius.
            TwoLine(x2, y2, x4, y4, xNew, yNew, xOld, yOld, out x, out y, j);

            ux = x2 - x;
            uy = y2 - y;
            s1 = Math.Sqrt(ux * ux + uy * uy);

            // Similar triangles scale the tangent length to radius rdd. For example, h = 10, s1 =
            // 5 and rdd = 2 give s2 = 4.
            s2 = rdd * h / s1;

            // new G and H 

            xNew = x1 + s2 * Math.Cos(t1);
            // The tangent points lie s2 from the corner. a1,b and c1,ud are second points on the
            // perpendiculars there, and the crossing of those perpendiculars is the fillet center
            // (xx,yy).
            yNew = y1 + s2 * Math.Sin(t1);
            a1 = xNew + s2 * Math.Cos(alpha);
            b = yNew + s2 * Math.Sin(alpha);
            xOld = x3 + s2 * Math.Cos(t2);
            yOld = y3 + s2 * Math.Sin(t2);
            c1 = xOld + s2 * Math.Cos(beta);
            ud = yOld + s2 * Math.Sin(beta);

            // coordinates of center

            j = 0;
            TwoLine(xNew, yNew, xOld, yOld, a1, b, c1, ud, out xx, out yy, j);

            // Both centers lie on the bisector of the corner, so theta points from the corner
            // along it. The middle point xt[1] is therefore the arc point nearest the corner, or
            // the far point when iLong is positive.
            ux = x - x1;
            uy = y - y1;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            theta = Math.Atan2(uy, ux);
            if (theta < 0.0)
            {
                theta = theta + PI2;
            }
            // Linear cut 
            xt[0] = xNew;
            yt[0] = yNew;
            xt[1] = xx - rdd * Math.Cos(theta);
            yt[1] = yy - rdd * Math.Sin(theta);
            if (iLong > 0)
            {
                xt[1] = xx + rdd * Math.Cos(theta);
                yt[1] = yy + rdd * Math.Sin(theta);
            }
            xt[2] = xOld;
            yt[2] = yOld;

            // Rad and its center describe the fitted arc; xt/yt hold its start, middle and end.
            Rad = rdd;
            xRad = xx;
            yRad = yy;

            // Arc array

            Arc_3Pnt(xt, yt, out s2, out xp, out yp, out i, ref xa, ref ya, ref j);
            // Arc_3Pnt's count output is the only thing that turns kt from -1 into a result.
            kt = i;

            return;
        }

        // From here on, AB and CD do not share an end. When their lengths differ by less than
        // 0.05, CD is extended by one unit at each end along its own direction, so its length
        // grows by 2.
        ux = x2 - x1;
        uy = y2 - y1;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        ux = x4 - x3;
        uy = y4 - y3;
        d23 = Math.Sqrt(ux * ux + uy * uy);

        s2 = Math.Abs(d23 - d12);
        if (s2 < 0.05)
        {
            theta = Math.Atan2(uy, ux);
            if (theta < 0.0)
            {
                theta = theta + PI2;
            }
            x4 = x4 + Math.Cos(theta);
            y4 = y4 + Math.Sin(theta);
            x3 = x3 - Math.Cos(theta);
            y3 = y3 - Math.Sin(theta);
        }

        // Line A

        x = 0.5 * (x1 + x2);
        // theta is the direction from the midpoint of AB to the midpoint of CD.
        y = 0.5 * (y1 + y2);
        xx = 0.5 * (x3 + x4);
        yy = 0.5 * (y3 + y4);

        ux = xx - x;
        uy = yy - y;
        uDist = Math.Sqrt(ux * ux + uy * uy);
        if (uDist < 0.001)
        {
            return;
        }

        h = Math.Sqrt(ux * ux + uy * uy);
        theta = Math.Atan2(uy, ux);
        if (theta < 0.0)
        {
            theta = theta + PI2;
        }

        // Lines through P1 and through P2 in direction theta are crossed with line CD, and d12 and
        // d23 are the two distances along that direction. When they match within 0.015, AB is
        // parallel to CD.
        xNew = x1 + Math.Cos(theta);
        yNew = y1 + Math.Sin(theta);
        j = 0;
        TwoLine(x1, y1, x3, y3, xNew, yNew, x4, y4, out a1, out b, j);

        ux = a1 - x1;
        uy = b - y1;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        xNew = x2 + Math.Cos(theta);
        yNew = y2 + Math.Sin(theta);
        j = 0;
        TwoLine(x2, y2, x3, y3, xNew, yNew, x4, y4, out a1, out b, j);
        ux = a1 - x2;
        uy = b - y2;
        d23 = Math.Sqrt(ux * ux + uy * uy);
        s2 = Math.Abs(d23 - d12);

        // equivalent fillet if parallelogram

        if (s2 <= 0.015)
        {
            // Parallel case. The perpendicular from P1, of length d12, is crossed with CD using
            // flag 1, and the result is used only when both of its coordinates are nonzero. The
            // arc is then a half circle whose diameter runs from P1 to that foot. Its middle point
            // is offset by r against the direction of AB.
            ux = x2 - x1;
            uy = y2 - y1;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            t1 = Math.Atan2(uy, ux);
            if (t1 < 0.0)
            {
                t1 = t1 + PI2;
            }
            alpha = t1 + 0.5 * PI;
            if (alpha >= PI2)
            {
                alpha = alpha - PI2;
            }
            xNew = x1 + d12 * Math.Cos(alpha);
            yNew = y1 + d12 * Math.Sin(alpha);
            j = 1;
            TwoLine(x1, y1, x3, y3, xNew, yNew, x4, y4, out a1, out b, j);
            if (a1 != 0.0 && b != 0.0)
            {
                ux = a1 - x1;
                uy = b - y1;
                r = 0.5 * Math.Sqrt(ux * ux + uy * uy);
                xx = 0.5 * (x1 + a1);
                yy = 0.5 * (y1 + b);
                xt[0] = x1;
                yt[0] = y1;
                xt[1] = xx - r * Math.Cos(t1);
                yt[1] = yy - r * Math.Sin(t1);
                xt[2] = a1;
                yt[2] = b;
                Rad = r;
                xRad = xx;
                yRad = yy;
                Arc_3Pnt(xt, yt, out s2, out xp, out yp, out i, ref xa, ref ya, ref j);
                kt = i;
                return;
            }
            // Otherwise the same half circle is tried from P3 toward line AB, with length d23 and
            // the direction of CD. If both attempts give a zero coordinate, control falls through
            // to the general case below.
            ux = x4 - x3;
            uy = y4 - y3;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            t2 = Math.Atan2(uy, ux);
            if (t2 < 0.0)
            {
                t2 = t2 + PI2;
            }
            beta = t2 + 0.5 * PI;
            if (beta >= PI2)
            {
                beta = beta - PI2;
            }
            xNew = x3 + d23 * Math.Cos(beta);
            yNew = y3 + d23 * Math.Sin(beta);
            j = 1;
            TwoLine(x3, y3, x1, y1, xNew, yNew, x2, y2, out c1, out ud, j);
            if (c1 != 0.0 && ud != 0.0)
            {
                ux = c1 - x3;
                uy = ud - y3;
                r1 = 0.5 * Math.Sqrt(ux * ux + uy * uy);
                xx = 0.5 * (x3 + c1);
                yy = 0.5 * (y3 + ud);
                xt[0] = x3;
                yt[0] = y3;
                xt[1] = xx - r1 * Math.Cos(t2);
                yt[1] = yy - r1 * Math.Sin(t2);
                xt[2] = c1;
                yt[2] = ud;
                Rad = r1;
                xRad = xx;
                yRad = yy;
                Arc_3Pnt(xt, yt, out s2, out xp, out yp, out i, ref xa, ref ya, ref j);
                kt = i;
                return;
            }
        }

        // Sides are not parallel
        // Point of their intersection 

        j = 0;
        // (xp,yp) is where lines AB and CD cross. DistPnt then tests this point against each side,
        // and its flags k and l select the branches below.
        TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out xp, out yp, j);

        // Does intersecting of the sides occur in one of the vertices

        DistPnt(xp, yp, x1, y1, x2, y2, out p, out k, out xpp, out ypp);
        DistPnt(xp, yp, x3, y3, x4, y4, out p0, out l, out xpp, out ypp);

        // no cut 

        if (k > 0 && l > 0 && rdd <= 0)
        {
            return;
        }

        // With both flags set, a non-positive rdd has already returned above. For rdd > 0, the end
        // of each side nearer the crossing is replaced by the crossing, and the far end stays as
        // the second end. Both sides then start at the corner, and the rest repeats the
        // shared-corner fillet.
        if (k > 0 && l > 0 && rdd > 0.0)
        {
            ux = xp - x1;
            uy = yp - y1;
            d12 = Math.Sqrt(ux * ux + uy * uy);
            ux = xp - x2;
            uy = yp - y2;
            d23 = Math.Sqrt(ux * ux + uy * uy);
            if (d12 <= d23)
            {
                x1 = xp;
                y1 = yp;
            }
            if (d12 > d23)
            {
                // the corner becomes the first end, as the arc below starts from x1, y1
                x2 = x1;
                y2 = y1;
                x1 = xp;
                y1 = yp;
            }

            ux = xp - x3;
            uy = yp - y3;
            d12 = Math.Sqrt(ux * ux + uy * uy);
            ux = xp - x4;
            uy = yp - y4;
            d23 = Math.Sqrt(ux * ux + uy * uy);
            if (d12 <= d23)
            {
                x3 = xp;
                y3 = yp;
            }
            if (d12 > d23)
            {
                x4 = x3;
                y4 = y3;
                x3 = xp;
                y3 = yp;
            }

            ux = x2 - x1;
            uy = y2 - y1;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            d12 = Math.Sqrt(ux * ux + uy * uy);
            t1 = Math.Atan2(uy, ux);
            if (t1 < 0.0)
            {
                t1 = t1 + PI2;
            }
            alpha = t1 + 0.5 * PI;
            if (alpha >= PI2)
            {
                alpha = alpha - PI2;
            }
            ux = x4 - x3;
            uy = y4 - y3;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            d23 = Math.Sqrt(ux * ux + uy * uy);
            t2 = Math.Atan2(uy, ux);
            if (t2 < 0.0)
            {
                t2 = t2 + PI2;
            }
            beta = t2 + 0.5 * PI;
            if (beta >= PI2)
            {
                beta = beta - PI2;
            }

            // coordinates of H

            if (d12 >= d23)
            {
                h = d12;
                x4 = x3 + h * Math.Cos(t2);
                y4 = y3 + h * Math.Sin(t2);
            }
            if (d23 > d12)
            {
                h = d23;
                x2 = x1 + h * Math.Cos(t1);
                y2 = y1 + h * Math.Sin(t1);
            }

            // coordinates of G

            xNew = x2 + h * Math.Cos(alpha);
            yNew = y2 + h * Math.Sin(alpha);
            xOld = x4 + h * Math.Cos(beta);
            yOld = y4 + h * Math.Sin(beta);

            j = 0;

            TwoLine(x2, y2, x4, y4, xNew, yNew, xOld, yOld, out x, out y, j);

            ux = x2 - x;
            uy = y2 - y;
            s1 = Math.Sqrt(ux * ux + uy * uy);

            // The same similar-triangle scaling gives the tangent length for radius rdd.
            s2 = rdd * h / s1;

            // new G and H 

            xNew = x1 + s2 * Math.Cos(t1);
            yNew = y1 + s2 * Math.Sin(t1);
            a1 = xNew + s2 * Math.Cos(alpha);
            b = yNew + s2 * Math.Sin(alpha);
            xOld = x3 + s2 * Math.Cos(t2);
            yOld = y3 + s2 * Math.Sin(t2);
            c1 = xOld + s2 * Math.Cos(beta);
            ud = yOld + s2 * Math.Sin(beta);

            // coordinates of center

            j = 0;
            TwoLine(xNew, yNew, xOld, yOld, a1, b, c1, ud, out xx, out yy, j);

            ux = x - x1;
            uy = y - y1;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            theta = Math.Atan2(uy, ux);
            if (theta < 0.0)
            {
                theta = theta + PI2;
            }
            // Linear cut 
            xt[0] = xNew;
            yt[0] = yNew;
            xt[1] = xx - rdd * Math.Cos(theta);
            yt[1] = yy - rdd * Math.Sin(theta);
            if (iLong > 0)
            {
                xt[1] = xx + rdd * Math.Cos(theta);
                yt[1] = yy + rdd * Math.Sin(theta);
            }
            xt[2] = xOld;
            yt[2] = yOld;

            Rad = rdd;
            xRad = xx;
            yRad = yy;

            // Arc array

            Arc_3Pnt(xt, yt, out s2, out xp, out yp, out i, ref xa, ref ya, ref j);
            kt = i;

            return;
        }

        // In the remaining case each side is reoriented so that its first end, (x1,y1) or (x3,y3),
        // is the one nearer the crossing. ux and uy serve only as swap temporaries here.
        ux = xp - x1;
        uy = yp - y1;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        ux = xp - x2;
        uy = yp - y2;
        d23 = Math.Sqrt(ux * ux + uy * uy);

        if (d23 < d12)
        {
            ux = x2;
            uy = y2;
            x2 = x1;
            y2 = y1;
            x1 = ux;
            y1 = uy;
        }
        ux = xp - x3;
        uy = yp - y3;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        ux = xp - x4;
        uy = yp - y4;
        d23 = Math.Sqrt(ux * ux + uy * uy);

        if (d23 < d12)
        {
            ux = x4;
            uy = y4;
            x4 = x3;
            y4 = y3;
            x3 = ux;
            y3 = uy;
        }

        //  Vertex A

        if (k > 0 && l == 0)
        {
            // Only k set: P1 is moved along AB to the same distance from the crossing as P3.
            ux = x3 - xp;
            uy = y3 - yp;
            ux1 = Math.Sqrt(ux * ux + uy * uy);

            ux = x2 - x1;
            uy = y2 - y1;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            ux2 = Math.Atan2(uy, ux);
            if (ux2 < 0.0)
            {
                ux2 = ux2 + PI2;
            }
            x1 = xp + ux1 * Math.Cos(ux2);
            y1 = yp + ux1 * Math.Sin(ux2);
        }

        //  Vertex D

        if (k == 0 && l > 0)
        {
            // Only l set: P3 is moved along CD to P1's distance from the crossing.
            ux = x1 - xp;
            uy = y1 - yp;
            ux1 = Math.Sqrt(ux * ux + uy * uy);
            ux = x4 - x3;
            uy = y4 - y3;
            uDist = Math.Sqrt(ux * ux + uy * uy);
            if (uDist < 0.001)
            {
                return;
            }
            ux2 = Math.Atan2(uy, ux);
            if (ux2 < 0.0)
            {
                ux2 = ux2 + PI2;
            }
            x3 = xp + ux1 * Math.Cos(ux2);
            y3 = yp + ux1 * Math.Sin(ux2);
        }

        // Vector AB 

        ux = x2 - x1;
        // t1 is the direction of AB and alpha its normal. t2 and beta below are the same for CD.
        uy = y2 - y1;
        uDist = Math.Sqrt(ux * ux + uy * uy);
        if (uDist < 0.001)
        {
            return;
        }
        t1 = Math.Atan2(uy, ux);
        if (t1 < 0.0)
        {
            t1 = t1 + PI2;
        }
        alpha = t1 + 0.5 * PI;
        if (alpha >= PI2)
        {
            alpha = alpha - PI2;
        }

        // Vector CD 

        ux = x4 - x3;
        uy = y4 - y3;
        uDist = Math.Sqrt(ux * ux + uy * uy);
        if (uDist < 0.001)
        {
            return;
        }
        t2 = Math.Atan2(uy, ux);
        if (t2 < 0.0)
        {
            t2 = t2 + PI2;
        }
        beta = t2 + 0.5 * PI;
        if (beta >= PI2)
        {
            beta = beta - PI2;
        }

        // The minimal length of cut

        ux = xp - x1;
        // The nearer ends are evened out by pushing the closer one outward along its side. For
        // example, with d12 = 3 and d23 = 5, P1 moves to distance 5, so P1 and P3 end equidistant
        // from the crossing. Equal distances change nothing.
        uy = yp - y1;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        ux = xp - x3;
        uy = yp - y3;
        d23 = Math.Sqrt(ux * ux + uy * uy);
        if (d12 < d23)
        {
            s1 = d23;
            x1 = xp + d23 * Math.Cos(t1);
            y1 = yp + d23 * Math.Sin(t1);
        }
        if (d23 < d12)
        {
            s1 = d12;
            x3 = xp + d12 * Math.Cos(t2);
            y3 = yp + d12 * Math.Sin(t2);
        }

        // The far ends go the other way: the farther one is pulled in to the nearer one's distance
        // h, so P2 and P4 also end equidistant.
        ux = xp - x2;
        uy = yp - y2;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        ux = xp - x4;
        uy = yp - y4;
        d23 = Math.Sqrt(ux * ux + uy * uy);
        if (d12 <= d23)    // equal ends must set h too
        {
            h = d12;
            x4 = xp + d12 * Math.Cos(t2);
            y4 = yp + d12 * Math.Sin(t2);
        }
        if (d23 < d12)
        {
            h = d23;
            x2 = xp + d23 * Math.Cos(t1);
            y2 = yp + d23 * Math.Sin(t1);
        }

        // Second vertices of vectors of cuttingLine

        xNew = x1 + h * Math.Cos(alpha);
        yNew = y1 + h * Math.Sin(alpha);
        xOld = x3 + h * Math.Cos(beta);
        yOld = y3 + h * Math.Sin(beta);

        // The perpendiculars at P1 and P3 cross at (x,y), the center of the circle tangent at
        // those points; h only sets a second point on each line. r averages the two center
        // distances, which match for an exact tangent circle.
        j = 0;
        TwoLine(x1, y1, x3, y3, xNew, yNew, xOld, yOld, out x, out y, j);

        ux = x1 - x;
        uy = y1 - y;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        ux = x3 - x;
        uy = y3 - y;
        d23 = Math.Sqrt(ux * ux + uy * uy);
        r = 0.5 * (d12 + d23);

        // The same construction at P2 and P4 gives the outer circle's center (xx,yy) and radius
        // r1.
        a1 = x2 + h * Math.Cos(alpha);
        b = y2 + h * Math.Sin(alpha);
        c1 = x4 + h * Math.Cos(beta);
        ud = y4 + h * Math.Sin(beta);

        j = 0;
        TwoLine(x2, y2, x4, y4, a1, b, c1, ud, out xx, out yy, j);

        ux = x2 - xx;
        uy = y2 - yy;
        d12 = Math.Sqrt(ux * ux + uy * uy);
        ux = x4 - xx;
        uy = y4 - yy;
        d23 = Math.Sqrt(ux * ux + uy * uy);
        r1 = 0.5 * (d12 + d23);

        // The radius of the line of Cut 

        ux = xx - xp;
        // theta runs from the crossing toward the outer center along the bisector, and it orients
        // each arc's middle point below.
        uy = yy - yp;
        uDist = Math.Sqrt(ux * ux + uy * uy);
        if (uDist < 0.001)
        {
            return;
        }
        theta = Math.Atan2(uy, ux);
        if (theta < 0.0)
        {
            theta = theta + PI2;
        }

        // Linear cut

        if (rdd == 0.0 && iLong == 0)
        {
            // With rdd zero and iLong zero, the arc runs through the inner points P1 and P3 around
            // (x,y). Its middle point is on the corner side, or on the opposite side when nFillet
            // is 2.
            xt[0] = x1;
            yt[0] = y1;
            xt[1] = x - r * Math.Cos(theta);
            yt[1] = y - r * Math.Sin(theta);
            if (nFillet == 2)
            {
                xt[1] = x + r * Math.Cos(theta);
                yt[1] = y + r * Math.Sin(theta);
            }
            xt[2] = x3;
            yt[2] = y3;

            Rad = r;
            xRad = x;
            yRad = y;

            Arc_3Pnt(xt, yt, out s2, out xp, out yp, out i, ref xa, ref ya, ref j);
            kt = i;

            return;
        }
        if (rdd == 0.0 && iLong > 0)
        {
            // With rdd zero and iLong positive, the arc runs through the outer points P2 and P4
            // around (xx,yy). Its middle point lies away from the corner, unless nFillet is 4.
            xt[0] = x2;
            yt[0] = y2;
            xt[1] = xx + r1 * Math.Cos(theta);
            yt[1] = yy + r1 * Math.Sin(theta);
            if (nFillet == 4)
            {
                xt[1] = xx - r1 * Math.Cos(theta);
                yt[1] = yy - r1 * Math.Sin(theta);
            }
            xt[2] = x4;
            yt[2] = y4;

            Rad = r1;
            xRad = xx;
            yRad = yy;

            Arc_3Pnt(xt, yt, out s2, out xp, out yp, out i, ref xa, ref ya, ref j);
            kt = i;
            return;
        }

        // A positive rdd scales the outer tangent length h by rdd/r1. For example, h = 8, r1 = 4
        // and rdd = 1 put the tangent points 2 from the crossing. A negative rdd reaches none of
        // these branches and leaves kt at -1.
        if (rdd > 0.0)
        {
            // Vertices of vector AB

            s2 = rdd * h / r1;
            xNew = xp + s2 * Math.Cos(t1);
            yNew = yp + s2 * Math.Sin(t1);
            a1 = xNew + h * Math.Cos(alpha);
            b = yNew + h * Math.Sin(alpha);

            // Vertices of vector CD

            xOld = xp + s2 * Math.Cos(t2);
            yOld = yp + s2 * Math.Sin(t2);
            c1 = xOld + h * Math.Cos(beta);
            ud = yOld + h * Math.Sin(beta);

            // Center of New Line of Cut 

            j = 0;
            // The crossing of the two perpendiculars is the fillet center. It overwrites xp and
            // yp, which no longer hold the side crossing after this line.
            TwoLine(xNew, yNew, xOld, yOld, a1, b, c1, ud, out xp, out yp, j);
            Rad = rdd;
            xRad = xp;
            yRad = yp;

            xt[0] = xNew;
            yt[0] = yNew;
            xt[2] = xOld;
            yt[2] = yOld;
            // iLong 0 puts the middle point between the center and the corner, and a positive
            // iLong puts it on the far side.
            if (iLong == 0)
            {
                xt[1] = xp - rdd * Math.Cos(theta);
                yt[1] = yp - rdd * Math.Sin(theta);
            }
            if (iLong > 0)
            {
                xt[1] = xp + rdd * Math.Cos(theta);
                yt[1] = yp + rdd * Math.Sin(theta);
            }
            Arc_3Pnt(xt, yt, out s2, out xp, out yp, out i, ref xa, ref ya, ref j);
            kt = i;
        }

        return;
    }

    // Naming Action Nodes 

    public static void NameNode(int num, int kPnt, string[] namePnt, double[] xPnt, double[] yPnt,
        ref int kNode, ref string[] nameNode, ref double[] xNode, ref double[] yNode)
    {
        // NameNode names nodes 1..kNode, with points indexed 0..kPnt. A node within 0.003 of a
        // point takes that point's name. Otherwise it takes the next number after num. num is a
        // copy, so the caller's counter is unchanged: with num = 100 and two unmatched nodes,
        // those nodes become "101" and "102".
        int i, j;
        double u, c, v;

        u = 0.0;
        v = 0.0;
        c = 0.0;

        // With no nodes nothing is named. A negative count also runs no loop.
        if (kNode == 0)
        {
            return;
        }

        for (i = 1; i <= kNode; i++)
        {
            j = 0;
            for (int k = 0; k <= kPnt; k++)
            {
                u = xNode[i] - xPnt[k];
                v = yNode[i] - yPnt[k];
                c = Math.Sqrt(u * u + v * v);
                // The first point found within tolerance wins, even if a closer point comes later.
                if (c < 0.003)
                {
                    j = j + 1;
                    nameNode[i] = namePnt[k];
                    break;
                }
            }
            if (j == 0)
            {
                num = num + 1;
                nameNode[i] = String.Format("{0}", num);
            }
        }
        return;
    }

    /// <summary>
    /// Every node first gets "no" plus its index ("no1", "no2", ...). Then any node within 0.003 of
    /// a point takes that point's name instead. With no point list (kPnt &lt; 0) the defaults stay.
    /// </summary>
    public static void NameActNode(int kPnt, string[] namePnt, double[] xPnt, double[] yPnt,
        ref int kNode, ref string[] nameNode, ref double[] xNode, ref double[] yNode)
    {
        int i;
        double u, c, v;

        u = 0.0;
        v = 0.0;
        c = 0.0;

        if (kNode == 0)
        {
            return;
        }

        for (i = 1; i <= kNode; i++)
        {
            nameNode[i] = "no" + String.Format("{0}", i);
        }
        if (kPnt < 0)
        {
            return;
        }

        for (i = 1; i <= kNode; i++)
        {
            for (int k = 0; k <= kPnt; k++)
            {
                u = xNode[i] - xPnt[k];
                v = yNode[i] - yPnt[k];
                c = Math.Sqrt(u * u + v * v);
                if (c < 0.003)
                {
                    nameNode[i] = namePnt[k];
                    break;
                }
            }
        }
        return;
    }

    // Naming action


    public static void ActionMessage(int k, string[] sMess, out string sMessOut)
    {
        // ActionMessage builds newline-joined text: a heading line, then one numbered line for
        // each entry 1..k of sMess that splits into exactly two tokens on spaces or commas. The
        // integer second token chooses the text.
        int n, m, s, ii, jj;
        char[] sep = { ' ', ',' };
        string[] ar;
        string sIn;

        m = 0;
        n = 50;
        s = 0;

        jj = 0;

        string[] sMessage = new string[20];

        sMessOut = "";


        // kSS starts high and is passed to stringArray. If k exceeds the kSS that comes back, a
        // message box is shown and the output stays empty.
        int kSS = 999999;
        stringArray(sMess, ref kSS);
        if (k > kSS)
        {
            MessageBox.Show("Index array ActionMessage");
            return;
        }

        sMessage[0] = "              The following Actions were taken with the Parcels :";
        sMessage[1] = "Dividing of separate Parcel by known area(sq.m) between chosen side and a line Parallel to it";
        sMessage[2] = "Dividing of separate Parcel by known distance(m) between chosen side and a line Parallel to it";
        sMessage[3] = "Dividing of separate Parcel by known Percent(%) of Parcel's area between chosen side and a line Parallel to it";
        sMessage[4] = "Dividing of separate Parcel by known area(sq.m) to the left a Perpendicular to the chosen side";
        sMessage[5] = "Dividing of separate Parcel by halving selected Line with a Perpendicular";
        sMessage[6] = "Dividing of separate Parcel by known Percent(%) of Parcel's area to the left a Perpendicular to the chosen side";
        sMessage[7] = "Dividing of Parcels using all Lines of Design";
        sMessage[8] = "Dividing of Parcels using any(opened or closed) selected Line from Design";
        sMessage[9] = "Dividing and Merging of Parcels using closed selected Line from Design";
        sMessage[10] = "Merging of some selected neighbour Parcels";
        sMessage[11] = "Merging of all neighbour Parcels";
        sMessage[12] = "Removing of selected Inner Parcel";

        sMessOut = sMessOut + "\n" + sMessage[0];

        jj = 0;
        // Entries start at index 1. An entry that yields no tokens ends the method and keeps the
        // text built so far. Entries with other token counts, or with unknown codes, are skipped
        // without using up a number.
        for (ii = 1; ii <= k; ii++)
        {
            sIn = sMess[ii];
            ShareString(sIn, n, sep, out m, out ar);
            if (m == 0)
            {
                return;
            }
            if (m == 2)
            {
                // Convert.ToInt32 throws when the second token is not an integer. Codes 210–290 in
                // steps of 10 map to texts 1–9, 310 and 320 to 10 and 11, and 410 to 12. For
                // example, codes 220 then 410 yield "1." plus text 2 and "2." plus text 12.
                s = Convert.ToInt32(ar[1]);

                if (s == 210)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[1];
                }
                if (s == 220)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[2];
                }
                if (s == 230)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[3];
                }
                if (s == 240)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[4];
                }
                if (s == 250)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[5];
                }
                if (s == 260)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[6];
                }
                if (s == 270)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[7];
                }
                if (s == 280)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[8];
                }
                if (s == 290)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[9];
                }
                if (s == 310)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[10];
                }
                if (s == 320)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[11];
                }
                if (s == 410)
                {
                    jj = jj + 1;
                    sMessOut = sMessOut + "\n" + String.Format("{0}", jj) + "." + sMessage[12];
                }
            }
        }
        return;
    }

    // DrawNode

    public static void DrawNodeAct(PaintEventArgs e, int kNodeAct, string[] nameNodeAct, double[] xNodeAct, double[] yNodeAct,
        double scaleToWin, double xBegX, double yBegY,
        int xBegWin, int yBegWin)
    {
        // DrawNodeAct draws nodes 1..kNodeAct on the paint event's Graphics as magenta squares
        // with their names beside them, mapping world coordinates to the window through XYtoWIN
        // with the given scale and origins.
        Graphics g = e.Graphics;

        int yWin, xWin, KK;

        xWin = yWin = 0;

        KK = 7;

        if (kNodeAct <= 0)
        {
            return;
        }

        int kSS = 999999;
        // All three arrays are passed through the size checks with the same kSS, and drawing stops
        // with a message when kNodeAct exceeds the kSS that comes back.
        stringArray(nameNodeAct, ref kSS);
        doubleArray(xNodeAct, ref kSS);
        doubleArray(yNodeAct, ref kSS);
        if (kNodeAct > kSS)
        {
            MessageBox.Show("Index array DrawNodeAct");
            return;
        }

        SolidBrush aBrush1 = new SolidBrush(Color.Magenta);
        // The font family name here is "Bold", at size KK = 7.
        Font aFont1 = new Font("Bold", KK);

        for (int ilk = 1; ilk <= kNodeAct; ilk++)   // Nodes of parcels of design
        {
            XYtoWIN(xNodeAct[ilk], yNodeAct[ilk], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xWin, out yWin);

            // A window position of (0,0) from XYtoWIN is not drawn.
            if (xWin != 0 || yWin != 0)
            {
                // The square spans xWin-2 to xWin+2. The label starts KK/2 = 3 pixels to the right
                // (integer division) and 5 pixels up.
                g.FillRectangle(aBrush1, xWin - 2, yWin - 2, 5, 5);
                g.DrawString(nameNodeAct[ilk],
                              aFont1,
                              aBrush1,
                              xWin + KK / 2, yWin - KK + 2);
            }
        }
        // The brush and font are created once per call and disposed after the loop. The Graphics
        // object belongs to the paint event and is not disposed here.
        aFont1.Dispose();
        aBrush1.Dispose();
        return;
    }

    /// <summary>
    /// DrawNode has the same size check, mapping and layout as DrawNodeAct, but draws nodes
    /// 1..kNode in cyan.
    /// </summary>
    public static void DrawNode(PaintEventArgs e, int kNode, string[] nameNode, double[] xNode, double[] yNode,
        double scaleToWin, double xBegX, double yBegY,
        int xBegWin, int yBegWin)
    {
        Graphics g = e.Graphics;

        int yWin, xWin, KK;

        xWin = yWin = 0;

        KK = 7;

        if (kNode <= 0)
        {
            return;
        }

        int kSS = 999999;
        stringArray(nameNode, ref kSS);
        doubleArray(xNode, ref kSS);
        doubleArray(yNode, ref kSS);
        if (kNode > kSS)
        {
            MessageBox.Show("Index array DrawNode");
            return;
        }

        SolidBrush aBrush1 = new SolidBrush(Color.Cyan);
        Font aFont1 = new Font("Bold", KK);

        for (int ilk = 1; ilk <= kNode; ilk++)   // Nodes of parcels of design
        {
            XYtoWIN(xNode[ilk], yNode[ilk], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xWin, out yWin);

            if (xWin != 0 || yWin != 0)
            {
                g.FillRectangle(aBrush1, xWin - 2, yWin - 2, 5, 5);
                g.DrawString(nameNode[ilk],
                              aFont1,
                              aBrush1,
                              xWin + KK / 2, yWin - KK + 2);
            }
        }
        aFont1.Dispose();
        aBrush1.Dispose();
        return;
    }

    // Selecting  Parcels 


    public static void ParcelSelect(double xCur, double yCur, int kPoly, ref string[] namePoly, ref double[] xLab, ref double[] yLab,
        ref double[] areaCalc, ref double[] areaLeg,
        out string sName, out double sCalc, out double sLeg, out int indPoly)
    {
        // ParcelSelect returns the namePoly, areaCalc and areaLeg entries of the parcel whose
        // label point (xLab, yLab) is nearest the cursor, scanning parcels 1..kPoly. The ref
        // arrays are only read.
        int k;
        double d, a, c, v;

        sName = "";
        sCalc = 0.0;
        sLeg = 0.0;
        indPoly = 0;

        d = 0.0;
        a = 0.0;
        c = 0.0;
        v = 0.0;

        int kSS = 999999;
        stringArray(namePoly, ref kSS);
        doubleArray(xLab, ref kSS);
        doubleArray(yLab, ref kSS);
        doubleArray(areaCalc, ref kSS);
        doubleArray(areaLeg, ref kSS);
        if (kPoly > kSS)
        {
            MessageBox.Show("Index array ParcelSelect");
            return;
        }

        // Labels farther than 9.9999999e+06 from the cursor are never chosen. The strict
        // comparison keeps the first of equally near labels.
        d = 9.9999999e+06;

        for (k = 1; k <= kPoly; k++)
        {
            a = xLab[k] - xCur;
            c = yLab[k] - yCur;
            v = Math.Sqrt(a * a + c * c);
            if (d > v)
            {
                d = v;
                indPoly = k;
            }
        }

        // If no parcel was chosen, because kPoly < 1 or every label is too far, indPoly stays 0
        // and element 0 of each array is returned.
        sName = namePoly[indPoly];
        sCalc = areaCalc[indPoly];
        sLeg = areaLeg[indPoly];

        return;
    }
}
}
