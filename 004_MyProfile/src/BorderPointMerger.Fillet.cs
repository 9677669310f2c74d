/*
 * Builds a circular arc that rounds or bridges two line segments, and draws ordinate, elevation,
 * station and distance bands on a print page. Fillet first decides how the two segments sit. They
 * may share an end, be parallel, cross, or meet only when extended. It then places three points in
 * xt and yt and hands them to Arc_3Pnt, which fills xa and ya and returns a count that becomes kt.
 * Each print method first finds the array indices whose station xp[k] + pikZero lies within 0.01
 * of pik1 and pik2. It then turns station and elevation differences into pixels as 10 * value /
 * sPixInch, after dividing by a scale of iScale/100.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Any exit before an Arc_3Pnt call leaves kt at -1 and Rad, xRad, yRad at zero, so a
        /// caller can tell that no arc was made. xt and yt need at least three elements because
        /// indices 0 to 2 are written. The endpoints are reordered and moved only in local copies,
        /// since they are value parameters.
        /// </summary>
        static public void Fillet
                        (
                        /*variables*/ int nFillet,
                        double x1,    // координаты концов первого отрезка
                        double y1,    // begin point of first line
                        double x2,    // end point of first line
                        double y2,

                        double x3,    // координаты концов второго отрезка
                        double y3,    // begin point of second line
                        double x4,    // end point of second line
                        double y4,

                        int    iLong, // =0 - короткая полилиния; =1 - длинная полилиния
                        double rdd,   // радиус сопряжения

                        /*get*/ out double Rad,   // радиус сопряжения
                        out double xRad,     // х-координата центра сопряжения
                        out double yRad,     // у-координата центра сопряжения
                        out int    kt,  // количество сопрягающих точек

                        /*cording points*/ ref double[] xa, // arc points
                        ref double[] ya,
                        ref double[] xt, // tangent points
                        ref double[] yt
                        )
        {
            int j, kk, kv, kq, kqq;
            double
            Pi, pi2, rs, A, B, C, D, H, H1, rr, Len,
            r, A1, A2, AB, A12,
            xA, yA, xB, yB, xH, yH, xf1, yf1, xf2, yf2, xf3, yf3, xf4, yf4,
            xo, yo, xo1, yo1, xo2, yo2, xoo, yoo, x0, y0;

            Rad = 0.0; xRad = 0.0; yRad = 0.0;

            j = kk = kv = kq = kqq = 0;
            rr = Len = 0.0;
            r = A = B = C = D = A1 = A2 = AB = A12 = rs = 0.0;
            H = H1 = 0.0;
            xA = yA = xB = yB = xH = yH = xf1 = yf1 = xf2 = yf2 = xf3 = yf3 = xf4 = yf4 = 0.0;
            xo = yo = xo1 = yo1 = xo2 = yo2 = xoo = yoo = x0 = y0 = 0.0;

            // Angles below are kept in [0, pi2): an Atan2 result under zero gets pi2 added, and a
            // normal is the direction plus a quarter turn, wrapped back the same way. Example:
            // Atan2 = -Pi/2 becomes 3Pi/2, and its normal 2Pi wraps to 0.
            Pi = 3.1415926; pi2 = 2.0 * Pi; kt = -1;

            #region Distance
            // A1, A2, A12 and AB are the end-to-end distances p1-p3, p2-p3, p1-p4 and p2-p4.
            H = x1 - x3;
            H1 = y1 - y3;
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = x2 - x3;
            H1 = y2 - y3;
            A2 = Math.Sqrt(H * H + H1 * H1);
            H = x1 - x4;
            H1 = y1 - y4;
            A12 = Math.Sqrt(H * H + H1 * H1);
            H = x2 - x4;
            H1 = y2 - y4;
            AB = Math.Sqrt(H * H + H1 * H1);
            #endregion
            #region DistVert 
            // kv counts end pairs closer than 0.05. Each swap moves the touching ends so that the
            // shared vertex becomes p1 and p3, with p2 and p4 as the free ends. The tests use
            // distances measured before any swap, so one swap does not affect the next test.
            kv = 0;
            if (A1 < 0.05)
            {
                kv++;
            }
            if (A2 < 0.05)
            {
                xf4 = x2; yf4 = y2; x2 = x1; y2 = y1;
                x1 = xf4; y1 = yf4; kv++;
            }
            if (A12 < 0.05)
            {
                xf4 = x4; yf4 = y4; x4 = x3; y4 = y3;
                x3 = xf4; y3 = yf4; kv++;
            }
            if (AB < 0.05)
            {
                xf4 = x2; yf4 = y2; x2 = x1; y2 = y1;
                x1 = xf4; y1 = yf4; xf4 = x4; yf4 = y4; x4 = x3; y4 = y3;
                x3 = xf4; y3 = yf4; kv++;
            }
            // Two or more touching pairs give no arc, and one touching pair with a non-positive
            // radius has nothing to round.
            if (kv > 1)
            {
                return;
            }
            if (kv == 1 && rdd <= 0.0)
            {
                return;
            }
            if (kv == 1 && rdd > 0.0)
            {
                // Shared-vertex case: A and B are the directions from the vertex along each
                // segment, and C and D are their normals.
                H = x2 - x1; H1 = y2 - y1;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                A1 = Math.Sqrt(H * H + H1 * H1);
                A = Math.Atan2(H1, H);
                if (A < 0.0)
                {
                    A = A + pi2;
                }
                C = A + 0.5 * Pi; if (C >= pi2)
                {
                    C = C - pi2;
                }

                H = x4 - x3; H1 = y4 - y3;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                A2 = Math.Sqrt(H * H + H1 * H1);
                B = Math.Atan2(H1, H);
                if (B < 0.0)
                {
                    B = B + pi2;
                }
                D = B + 0.5 * Pi; if (D >= pi2)
                {
                    D = D - pi2;
                }

                // The shorter segment is reset to the longer one's length r along its own
                // direction, so p2 and p4 lie equally far from the vertex. The normal lines
                // through them, each given by a second point r along C or D, go to TwoLine, and
                // its output xf3 is used as the centre of a large reference circle.
                if (A1 >= A2)
                {
                    r = A1; x4 = x3 + r * Math.Cos(B);
                    y4 = y3 + r * Math.Sin(B);
                }
                if (A2 > A1)
                {
                    r = A2; x2 = x1 + r * Math.Cos(A);
                    y2 = y1 + r * Math.Sin(A);
                }
                xA = x2 + r * Math.Cos(C);
                yA = y2 + r * Math.Sin(C);
                xB = x4 + r * Math.Cos(D);
                yB = y4 + r * Math.Sin(D); kk = 0;
                TwoLine(x2, y2, x4, y4, xA, yA, xB, yB, out xf3, out yf3, ref kk);

                // AB is the radius of that reference circle, whose tangent length from the vertex
                // is r. By similar triangles, a circle of radius rdd touches at rr = rdd * r / AB.
                // For a right angle r equals AB, so rdd = 2 puts the tangent points 2 units along
                // each segment.
                H = x2 - xf3;
                H1 = y2 - yf3;
                AB = Math.Sqrt(H * H + H1 * H1);
                rr = rdd * r / AB;
                xA = x1 + rr * Math.Cos(A);
                yA = y1 + rr * Math.Sin(A);
                xo = xA + rr * Math.Cos(C);
                yo = yA + rr * Math.Sin(C);

                xB = x3 + rr * Math.Cos(B);
                yB = y3 + rr * Math.Sin(B);
                xf2 = xB + rr * Math.Cos(D);
                yf2 = yB + rr * Math.Sin(D); kk = 0;
                // The normals at the tangent points xA and xB go to TwoLine again, and its output
                // x0, y0 is reported as the centre.
                TwoLine(xA, yA, xB, yB, xo, yo, xf2, yf2, out x0, out y0, ref kk);

                H = xf3 - x1;
                H1 = yf3 - y1;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                // rs points from the vertex toward xf3. The middle arc point is the circle point
                // on the vertex side. A positive iLong takes the opposite point, so the three
                // points describe the long arc instead.
                rs = Math.Atan2(H1, H);
                if (rs < 0.0)
                {
                    rs = rs + pi2;
                }

                xt[0] = xA; yt[0] = yA;
                xt[1] = x0 - rdd * Math.Cos(rs);
                yt[1] = y0 - rdd * Math.Sin(rs);
                if (iLong > 0)
                {
                    xt[1] = x0 + rdd * Math.Cos(rs);
                    yt[1] = y0 + rdd * Math.Sin(rs);
                }
                xt[2] = xB; yt[2] = yB;

                Rad = rdd; xRad = x0; yRad = y0;
                // Arc_3Pnt receives the three points and fills xa and ya; its count j becomes kt.
                // kk goes in as the last TwoLine call left it.
                Arc_3Pnt(xt, yt, out rr, out xf1, out yf1, out j, ref xa, ref ya, ref kk);

                kt = j;
                return;
            }
            #endregion

            // расчет полилинии 
            H = x2 - x1; H1 = y2 - y1;
            // A1 and A2 are the two segment lengths. When they differ by under 0.05, the second
            // segment is stretched by one unit at each end along its direction. Example: two
            // segments of length 5 become 5 and 7.
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = x4 - x3; H1 = y4 - y3;
            A2 = Math.Sqrt(H * H + H1 * H1);
            rr = Math.Abs(A2 - A1);
            #region ShortFillet
            if (rr < 0.05)
            {
                // 1 случай: отрезки достаточно короткие и почти 
                // параллельные. рассчитать arc/bridge fillet 
                rs = Math.Atan2(H1, H);
                if (rs < 0.0)
                {
                    rs = rs + pi2;
                }
                x4 = x4 + Math.Cos(rs);
                y4 = y4 + Math.Sin(rs);
                x3 = x3 - Math.Cos(rs);
                y3 = y3 - Math.Sin(rs);
            }
            // xf1 and xf2 are the midpoints, and rs is the direction from the first to the second.
            // Coincident midpoints end the call.
            xf1 = 0.5 * (x1 + x2);
            yf1 = 0.5 * (y1 + y2);
            xf2 = 0.5 * (x3 + x4);
            yf2 = 0.5 * (y3 + y4);
            H = xf2 - xf1; H1 = yf2 - yf1;
            Len = Math.Sqrt(H * H + H1 * H1);
            if (Len < 0.001)
            {
                return;
            }
            r = Math.Sqrt(H * H + H1 * H1);
            rs = Math.Atan2(H1, H);
            if (rs < 0.0)
            {
                rs = rs + pi2;
            }

            // A1 and A2 measure from p1 and from p2 to the points TwoLine returns for a line in
            // direction rs against the line p3-p4. When the two agree within 0.015, the segments
            // are handled as parallel in cases 3 and 4.
            xA = x1 + Math.Cos(rs);
            yA = y1 + Math.Sin(rs); kk = 0;
            TwoLine(x1, y1, x3, y3, xA, yA, x4, y4, out xf3, out yf3, ref kk);
            H = xf3 - x1;
            H1 = yf3 - y1;
            A1 = Math.Sqrt(H * H + H1 * H1);

            xA = x2 + Math.Cos(rs);
            yA = y2 + Math.Sin(rs); kk = 0;
            TwoLine(x2, y2, x3, y3, xA, yA, x4, y4, out xf3, out yf3, ref kk);
            H = xf3 - x2;
            H1 = yf3 - y2;
            A2 = Math.Sqrt(H * H + H1 * H1);

            rr = Math.Abs(A2 - A1);
            if (rr <= 0.015)
            {
                // 3 случай: рассчитать дуговое сопряжение 
                //           между двумя отрезками
                H = x2 - x1; H1 = y2 - y1;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                A = Math.Atan2(H1, H);
                if (A < 0.0)
                {
                    A = A + pi2;
                }
                C = A + 0.5 * Pi;
                if (C >= pi2)
                {
                    C = C - pi2;
                }

                // xA is p1 moved A1 along the first segment's normal C. TwoLine is called with kk
                // = 1 for the line p1-xA against p3-p4.
                xA = x1 + A1 * Math.Cos(C);
                yA = y1 + A1 * Math.Sin(C);
                kk = 1;
                TwoLine(x1, y1, x3, y3, xA, yA, x4, y4, out xf3, out yf3, ref kk);

                // A result with a zero coordinate is taken as no result, and case 4 is tried
                // instead. Otherwise the arc is a half circle on diameter p1-xf3, with its middle
                // point rr back against A. Example: p1 = (0,0), xf3 = (0,4), A = 0 gives centre
                // (0,2), rr = 2 and middle point (-2,2).
                if (xf3 != 0.0 && yf3 != 0.0)
                {
                    H = xf3 - x1;
                    H1 = yf3 - y1;
                    rr = 0.5 * Math.Sqrt(H * H + H1 * H1);
                    xf1 = 0.5 * (x1 + xf3);
                    yf1 = 0.5 * (y1 + yf3);
                    xt[0] = x1; yt[0] = y1;
                    xt[1] = xf1 - rr * Math.Cos(A);
                    yt[1] = yf1 - rr * Math.Sin(A);
                    xt[2] = xf3; yt[2] = yf3;

                    Rad = rr; xRad = xf1; yRad = yf1;
                    Arc_3Pnt(xt, yt, out rr, out xf1, out yf1, out j, ref xa, ref ya, ref kk);
                    kt = j;
                    return;
                }

                // рассчитать 4 случай

                H = x4 - x3; H1 = y4 - y3;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                B = Math.Atan2(H1, H);
                if (B < 0.0)
                {
                    B = B + pi2;
                }
                D = B + 0.5 * Pi;
                if (D >= pi2)
                {
                    D = D - pi2;
                }
                xB = x3 + A2 * Math.Cos(D);
                yB = y3 + A2 * Math.Sin(D);
                kk = 1;
                TwoLine(x3, y3, x1, y1, xB, yB, x2, y2, out xf3, out yf3, ref kk);

                if (xf3 != 0.0 && yf3 != 0.0)
                {
                    H = xf3 - x3; H1 = yf3 - y3;
                    xf2 = 0.5 * Math.Sqrt(H * H + H1 * H1);
                    xf1 = 0.5 * (x3 + xf3);
                    yf1 = 0.5 * (y3 + yf3);
                    xt[0] = x3; yt[0] = y3;
                    xt[1] = xf1 - xf2 * Math.Cos(B);
                    yt[1] = yf1 - xf2 * Math.Sin(B);
                    xt[2] = xf3; yt[2] = yf3;

                    Rad = xf2; xRad = xf1; yRad = yf1;
                    Arc_3Pnt(xt, yt, out rr, out xf3, out yf3, out j, ref xa, ref ya, ref kk);
                    kt = j;
                    return;
                }
            }
            #endregion

            // General case: xf1, the point TwoLine returns for the full lines p1-p2 and p3-p4,
            // serves as the corner. DistPnt checks it against each segment, and when both of its
            // flags kq and kqq are positive the code runs case 2.
            kk = 0;
            TwoLine(x1, y1, x3, y3, x2, y2, x4, y4, out xf1, out yf1, ref kk);
            DistPnt(xf1, yf1, x1, y1, x2, y2, out xA, out kq, out xf3, out yf3);
            DistPnt(xf1, yf1, x3, y3, x4, y4, out xB, out kqq, out xf3, out yf3);

            if (kq > 0 && kqq > 0 && rdd <= 0.0)
            {
                return;
            }
            if (kq > 0 && kqq > 0 && rdd > 0.0)
            {
                // 2 случай: отрезки короткие и пересекаются 
                //
                H = xf1 - x1; H1 = yf1 - y1;
                A1 = Math.Sqrt(H * H + H1 * H1);
                H = xf1 - x2; H1 = yf1 - y2;
                A2 = Math.Sqrt(H * H + H1 * H1);
                if (A1 <= A2)
                {
                    x1 = xf1; y1 = yf1;
                }
                if (A1 > A2)
                {
                    // the corner becomes the first end, as the arc below starts from x1, y1
                    x2 = x1; y2 = y1;
                    x1 = xf1; y1 = yf1;
                }
                H = xf1 - x3; H1 = yf1 - y3;
                A1 = Math.Sqrt(H * H + H1 * H1);
                H = xf1 - x4; H1 = yf1 - y4;
                A2 = Math.Sqrt(H * H + H1 * H1);
                if (A1 <= A2)
                {
                    x3 = xf1; y3 = yf1;
                }
                if (A1 > A2)
                {
                    x4 = x3; y4 = y3;
                    x3 = xf1; y3 = yf1;
                }

                H = x2 - x1; H1 = y2 - y1;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                A1 = Math.Sqrt(H * H + H1 * H1);
                A = Math.Atan2(H1, H);
                if (A < 0.0)
                {
                    A = A + pi2;
                }
                C = A + 0.5 * Pi; if (C >= pi2)
                {
                    C = C - pi2;
                }

                H = x4 - x3; H1 = y4 - y3;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                A2 = Math.Sqrt(H * H + H1 * H1);
                B = Math.Atan2(H1, H);
                if (B < 0.0)
                {
                    B = B + pi2;
                }
                D = B + 0.5 * Pi; if (D >= pi2)
                {
                    D = D - pi2;
                }

                if (A1 >= A2)
                {
                    r = A1; x4 = x3 + r * Math.Cos(B);
                    y4 = y3 + r * Math.Sin(B);
                }
                if (A2 > A1)
                {
                    r = A2; x2 = x1 + r * Math.Cos(A);
                    y2 = y1 + r * Math.Sin(A);
                }
                xA = x2 + r * Math.Cos(C);
                yA = y2 + r * Math.Sin(C);
                xB = x4 + r * Math.Cos(D);
                yB = y4 + r * Math.Sin(D); kk = 0;
                TwoLine(x2, y2, x4, y4, xA, yA, xB, yB, out xf3, out yf3, ref kk);

                H = x2 - xf3;
                H1 = y2 - yf3;
                AB = Math.Sqrt(H * H + H1 * H1);
                // This uses the same similar-triangle scaling as the shared-vertex branch, so the
                // tangent points sit rr from the corner.
                rr = rdd * r / AB;
                xA = x1 + rr * Math.Cos(A);
                yA = y1 + rr * Math.Sin(A);
                xo = xA + rr * Math.Cos(C);
                yo = yA + rr * Math.Sin(C);

                xB = x3 + rr * Math.Cos(B);
                yB = y3 + rr * Math.Sin(B);
                xf2 = xB + rr * Math.Cos(D);
                yf2 = yB + rr * Math.Sin(D); kk = 0;
                TwoLine(xA, yA, xB, yB, xo, yo, xf2, yf2, out x0, out y0, ref kk);

                H = xf3 - x1;
                H1 = yf3 - y1;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                rs = Math.Atan2(H1, H);
                if (rs < 0.0)
                {
                    rs = rs + pi2;
                }

                xt[0] = xA; yt[0] = yA;
                xt[1] = x0 - rdd * Math.Cos(rs);
                yt[1] = y0 - rdd * Math.Sin(rs);
                if (iLong > 0)
                {
                    xt[1] = x0 + rdd * Math.Cos(rs);
                    yt[1] = y0 + rdd * Math.Sin(rs);
                }
                xt[2] = xB; yt[2] = yB;

                Rad = rdd; xRad = x0; yRad = y0;
                Arc_3Pnt(xt, yt, out rr, out xf1, out yf1, out j, ref xa, ref ya, ref kk);

                kt = j;
                return;
            }

            // 5 случай: скруглить углы: x2y2 и x4y4,если 
            //      отрезки достаточно длинные и не параллельные
            //
            H = xf1 - x1; H1 = yf1 - y1;
            // Each segment is reoriented so that p1 and p3 are the ends nearer the corner and p2,
            // p4 the farther ones.
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = xf1 - x2; H1 = yf1 - y2;
            A2 = Math.Sqrt(H * H + H1 * H1);
            if (A2 < A1)
            {
                H = x2; H1 = y2;
                x2 = x1; y2 = y1;
                x1 = H; y1 = H1;
            }
            H = xf1 - x3; H1 = yf1 - y3;
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = xf1 - x4; H1 = yf1 - y4;
            A2 = Math.Sqrt(H * H + H1 * H1);
            if (A2 < A1)
            {
                H = x4; H1 = y4;
                x4 = x3; y4 = y3;
                x3 = H; y3 = H1;
            }
            // When only the first flag is set, p1 is moved along the first segment to lie as far
            // from the corner as p3. The next block does the converse for the second segment.
            if (kq > 0 && kqq == 0)
            {
                H = x3 - xf1; H1 = y3 - yf1;
                xA = Math.Sqrt(H * H + H1 * H1);
                H = x2 - x1; H1 = y2 - y1;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                xB = Math.Atan2(H1, H);
                if (xB < 0.0)
                {
                    xB = xB + pi2;
                }
                x1 = xf1 + xA * Math.Cos(xB);
                y1 = yf1 + xA * Math.Sin(xB);
            }
            if (kq == 0 && kqq > 0)
            {
                H = x1 - xf1; H1 = y1 - yf1;
                xA = Math.Sqrt(H * H + H1 * H1);
                H = x4 - x3; H1 = y4 - y3;
                Len = Math.Sqrt(H * H + H1 * H1);
                if (Len < 0.001)
                {
                    return;
                }
                xB = Math.Atan2(H1, H);
                if (xB < 0.0)
                {
                    xB = xB + pi2;
                }
                x3 = xf1 + xA * Math.Cos(xB);
                y3 = yf1 + xA * Math.Sin(xB);
            }
            H = x2 - x1; H1 = y2 - y1;
            Len = Math.Sqrt(H * H + H1 * H1);
            if (Len < 0.001)
            {
                return;
            }
            A = Math.Atan2(H1, H);
            if (A < 0.0)
            {
                A = A + pi2;
            }
            C = A + 0.5 * Pi;
            if (C >= pi2)
            {
                C = C - pi2;
            }

            H = x4 - x3; H1 = y4 - y3;
            Len = Math.Sqrt(H * H + H1 * H1);
            if (Len < 0.001)
            {
                return;
            }
            B = Math.Atan2(H1, H);
            if (B < 0.0)
            {
                B = B + pi2;
            }
            D = B + 0.5 * Pi;
            if (D >= pi2)
            {
                D = D - pi2;
            }
            // The nearer ends are pushed out to the larger of the two corner distances, and the
            // farther ends are trimmed to the smaller, with r taking that far distance. Example:
            // near distances 3 and 5 become 5 and 5; far distances 12 and 9 become 9 and 9, with r
            // = 9.
            H = xf1 - x1; H1 = yf1 - y1;
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = xf1 - x3; H1 = yf1 - y3;
            A2 = Math.Sqrt(H * H + H1 * H1);
            if (A1 < A2)
            {
                x1 = xf1 + A2 * Math.Cos(A);
                y1 = yf1 + A2 * Math.Sin(A);
            }
            if (A2 < A1)
            {
                x3 = xf1 + A1 * Math.Cos(B);
                y3 = yf1 + A1 * Math.Sin(B);
            }
            H = xf1 - x2; H1 = yf1 - y2;
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = xf1 - x4; H1 = yf1 - y4;
            A2 = Math.Sqrt(H * H + H1 * H1);
            if (A1 <= A2)    // equal ends must set r too
            {
                r = A1;
                x4 = xf1 + A1 * Math.Cos(B);
                y4 = yf1 + A1 * Math.Sin(B);
            }
            if (A2 < A1)
            {
                r = A2;
                x2 = xf1 + A2 * Math.Cos(A);
                y2 = yf1 + A2 * Math.Sin(A);
            }

            // Normals through p1 and p3 give centre xoo, and xH averages its distances to them as
            // the near-arc radius. The same steps at p2 and p4 give centre xo and radius yH for
            // the far arc.
            xA = x1 + r * Math.Cos(C);
            yA = y1 + r * Math.Sin(C);
            xB = x3 + r * Math.Cos(D);
            yB = y3 + r * Math.Sin(D); kk = 0;
            TwoLine(x1, y1, x3, y3, xA, yA, xB, yB, out xoo, out yoo, ref kk);
            H = x1 - xoo; H1 = y1 - yoo;
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = x3 - xoo; H1 = y3 - yoo;
            A2 = Math.Sqrt(H * H + H1 * H1);
            xH = 0.5 * (A1 + A2);

            xA = x2 + r * Math.Cos(C);
            yA = y2 + r * Math.Sin(C);
            xB = x4 + r * Math.Cos(D);
            yB = y4 + r * Math.Sin(D); kk = 0;
            TwoLine(x2, y2, x4, y4, xA, yA, xB, yB, out xo, out yo, ref kk);
            H = x2 - xo; H1 = y2 - yo;
            A1 = Math.Sqrt(H * H + H1 * H1);
            H = x4 - xo; H1 = y4 - yo;
            A2 = Math.Sqrt(H * H + H1 * H1);
            yH = 0.5 * (A1 + A2);

            // rs is the direction from the corner to the far-arc centre; a far centre lying on the
            // corner ends the call.
            H = xo - xf1; H1 = yo - yf1;
            Len = Math.Sqrt(H * H + H1 * H1);
            if (Len < 0.001)
            {
                return;
            }
            rs = Math.Atan2(H1, H);
            if (rs < 0.0)
            {
                rs = rs + pi2;
            }

            // A zero radius with iLong zero rounds the near ends p1 and p3. The middle point lies
            // on the corner side of circle xoo, or on the opposite side when nFillet is 2.
            if (rdd == 0.0 && iLong == 0)
            {
                xt[0] = x1; yt[0] = y1;
                xt[1] = xoo - xH * Math.Cos(rs);
                yt[1] = yoo - xH * Math.Sin(rs);
                if (nFillet == 2)
                {
                    xt[1] = xoo + xH * Math.Cos(rs);
                    yt[1] = yoo + xH * Math.Sin(rs);
                }
                xt[2] = x3; yt[2] = y3;

                Rad = xH; xRad = xoo; yRad = yoo;
                Arc_3Pnt(xt, yt, out rr, out xf1, out yf1, out j, ref xa, ref ya, ref kk);
                kt = j;
                return;
            }
            // A zero radius with positive iLong joins the far ends p2 and p4 through the side of
            // circle xo away from the corner. nFillet 4 flips this to the corner side.
            if (rdd == 0.0 && iLong > 0)
            {
                xt[0] = x2; yt[0] = y2;
                xt[1] = xo + yH * Math.Cos(rs);
                yt[1] = yo + yH * Math.Sin(rs);
                if (nFillet == 4)
                {
                    xt[1] = xo - yH * Math.Cos(rs);
                    yt[1] = yo - yH * Math.Sin(rs);
                }
                xt[2] = x4; yt[2] = y4;

                Rad = yH; xRad = xo; yRad = yo;
                Arc_3Pnt(xt, yt, out rr, out xf1, out yf1, out j, ref xa, ref ya, ref kk);
                kt = j;
                return;
            }
            // A positive radius scales against the far ends: a circle of radius yH touches at r
            // from the corner, so radius rdd touches at rr = rdd * r / yH. Example: r = 9, yH = 9,
            // rdd = 3 gives rr = 3.
            if (rdd > 0.0)
            {
                rr = rdd * r / yH;

                xA = xf1 + rr * Math.Cos(A);
                yA = yf1 + rr * Math.Sin(A);
                xo1 = xA + r * Math.Cos(C);
                yo1 = yA + r * Math.Sin(C);
                xB = xf1 + rr * Math.Cos(B);
                yB = yf1 + rr * Math.Sin(B);
                xo2 = xB + r * Math.Cos(D);
                yo2 = yB + r * Math.Sin(D); kk = 0;
                // The point TwoLine returns for the normals at xA and xB is reported as the
                // centre, and iLong picks the side for the middle point. A negative rdd matches
                // none of the three branches, so kt stays -1.
                TwoLine(xA, yA, xB, yB, xo1, yo1, xo2, yo2, out xf3, out yf3, ref kk);

                Rad = rdd; xRad = xf3; yRad = yf3;
                xt[0] = xA; yt[0] = yA;
                xt[2] = xB; yt[2] = yB;
                if (iLong == 0)
                {
                    xt[1] = xf3 - rdd * Math.Cos(rs);
                    yt[1] = yf3 - rdd * Math.Sin(rs);
                }
                if (iLong > 0)
                {
                    xt[1] = xf3 + rdd * Math.Cos(rs);
                    yt[1] = yf3 + rdd * Math.Sin(rs);
                }
                Arc_3Pnt(xt, yt, out rr, out xf1, out yf1, out j, ref xa, ref ya, ref kk);
                kt = j;
            }
            return;
        }
        /// <summary>
        /// Draws one horizontal line per point, from ixx out to the point's height above hLevel,
        /// with rows stepping down from iyy by station. It then joins the line tips into a
        /// polyline. xp and yp are read from index 1 to kp, so each needs kp + 1 elements.
        /// </summary>
        static public void PrintOrdinat
                    (
                    PrintPageEventArgs e,
                    double pikZero,
                    double sPixInch,
                    double pik1,
                    double pik2,
                    int ixx,
                    int iyy,
                    double hLevel,
                    int iFont,
                    int iScaleHor,
                    int iScaleVer,
                    int kp,
                    double[] xp,
                    double[] yp,
                    SolidBrush[] brColor,
                    Pen[] pnColor
                    )
        {
            Graphics g = e.Graphics;
            double sx, sy, d, f, ff, fp;
            int i, j, k, x1, x2, y1, y2, xm, ym;

            Pen sp = new Pen(Color.Black);
            sx = 0.01 * iScaleHor; sy = 0.01 * iScaleVer;
            i = j = 0;
            // i and j end as the last indices whose station lies within 0.01 of pik1 and pik2; if
            // none matches, the index stays 0.
            for (k = 1; k <= kp; k++)
            {
                ff = xp[k] + pikZero;
                d = Math.Abs(ff - pik1);
                if (d < 0.01)
                {
                    i = k;
                }
                d = Math.Abs(ff - pik2);
                if (d < 0.01)
                {
                    j = k;
                }
            }
            // start point
            fp = (yp[i] - hLevel) / sy;
            // Example: iScaleVer = 200 gives sy = 2, so a height of 4 above hLevel gives fp = 2.
            // With sPixInch = 0.5, that makes 10 * 2 / 0.5 = 40 pixels.
            x1 = ixx; x2 = ixx + Convert.ToInt32(10.0 * fp / sPixInch);
            y1 = y2 = iyy;
            g.DrawLine(sp, x1, y1, x2, y2);
            // xm and ym keep the previous tip, so each new ordinate is also joined to the one
            // before.
            xm = x2; ym = y2;
            for (k = i + 1; k <= j; k++)
            {
                fp = (yp[k] - hLevel) / sy;
                x1 = ixx; x2 = ixx + Convert.ToInt32(10.0 * fp / sPixInch);
                ff = xp[k] + pikZero;
                // The row offset is the station distance from pik1 divided by sx, converted to
                // pixels the same way.
                f = (ff - pik1) / sx;
                y1 = iyy + Convert.ToInt32(10.0 * f / sPixInch);
                y2 = y1;
                g.DrawLine(sp, x1, y1, x2, y2);
                g.DrawLine(sp, xm, ym, x2, y2);
                xm = x2; ym = y2;
            }
            sp.Dispose();
        }
        /// <summary>
        /// Writes each elevation with two decimals down a column from iy1. Each label gets a
        /// 4-pixel square at ix1 and a 3-pixel one at ix1 + ih, and the rows iy1 and iy2 get
        /// squares in any case.
        /// </summary>
        static public void PrintAltitude
                    (
                    PrintPageEventArgs e,
                    double pikZero,
                    double sPixInch,
                    double pik1,
                    double pik2,
                    int ih,
                    int ix1,
                    int iy1,
                    int ix2,
                    int iy2,
                    int iFont,
                    int iScaleHor,
                    int kp,
                    double[] xp,
                    double[] yp,
                    SolidBrush[] brColor,
                    Pen[] pnColor
                    )
        {
            Graphics g = e.Graphics;
            String ss = "";
            int x, y, x2, y1, y2, k2;
            double sx, p, ff, fp, dy;
            int i, j, k;

            Pen sp = new Pen(Color.Black);
            SolidBrush sb = new SolidBrush(Color.Black);

            sx = 0.01 * iScaleHor;
            i = j = 0;
            for (k = 1; k <= kp; k++)
            {
                ff = xp[k] + pikZero;
                p = Math.Abs(ff - pik1);
                if (p < 0.01)
                {
                    // левый пикет
                    i = k;
                }
                p = Math.Abs(ff - pik2);
                if (p < 0.01)
                {
                    // правый пикет
                    j = k;
                }
            }
            ss = string.Format("{0:F2}", yp[i]);
            x = ix1 + 3;
            RotTextPrevPrint(e, ss, x, iy1, iFont, 0, sb, 0);
            x = ix1;
            y = iy1;
            g.DrawRectangle(sp, x - 2, y - 2, 4, 4);
            x = ix1 + ih; g.DrawRectangle(sp, x - 2, y - 2, 3, 3);
            y = iy2; x = ix1; g.DrawRectangle(sp, x - 2, y - 2, 4, 4);
            x = ix1 + ih; g.DrawRectangle(sp, x - 2, y - 2, 3, 3);
            y1 = iy1;
            fp = pik1;
            // fp is the station of the last labelled point and y1 its row. A point is labelled
            // only if its gap is at least iFont pixels or it is point j, so skipped distances
            // carry into the next gap. Example: with iFont = 12 and two gaps of 8, the first point
            // is skipped and the second is labelled 16 pixels down.
            for (k = i + 1; k <= j; k++)
            {
                ss = string.Format("{0:F2}", yp[k]);
                ff = xp[k] + pikZero;
                dy = (ff - fp) / sx;
                k2 = Convert.ToInt32(10.0 * dy / sPixInch);
                if (k2 >= iFont || k >= j)
                {
                    x = ix1 + 3;
                    y2 = y1 + k2;
                    RotTextPrevPrint(e, ss, x, y2, iFont, 0, sb, 0);
                    x = ix1;
                    g.DrawRectangle(sp, x - 2, y2 - 2, 4, 4);
                    x2 = ix1 + ih;
                    g.DrawRectangle(sp, x2 - 2, y2 - 2, 3, 3);
                    y1 = y1 + Convert.ToInt32(10.0 * dy / sPixInch);
                    // The disposals after the loop are reached only when the loop never gets to j,
                    // as when i >= j.
                    if (k == j)
                    {
                        sp.Dispose();
                        sb.Dispose();
                        return;
                    }
                    fp = ff;
                }
            }
            sp.Dispose();
            sb.Dispose();
        }
        static public void PrintPicket
                    (
                    PrintPageEventArgs e,
                    double pikZero,
                    double sPixInch,
                    double pik1,
                    double pik2,
                    int ih,
                    int ix1,
                    int iy1,
                    int ix2,
                    int iy2,
                    int iFont,
                    int iScaleHor,
                    int kp,
                    double[] xp,
                    double[] yp,
                    SolidBrush[] brColor,
                    Pen[] pnColor
                    )
        {
            Graphics g = e.Graphics;
            String ss = "";
            int x, y, x2, y2;
            double sx, f, fp;
            int m;

            Pen sp = new Pen(Color.Black);
            SolidBrush sb = new SolidBrush(Color.Black);
            sx = 0.01 * iScaleHor;
            // The two band edges are drawn at the pen's default width; the width is raised to 2
            // only for the ticks.
            x = ix1 + ih;
            y = iy1;
            g.DrawLine(sp, ix1, iy1, x, y);
            y = iy2;
            g.DrawLine(sp, ix2, iy2, x, y);
            m = 0;
            y = iy1;
            // fp starts at -100, so the first pass tests 0 and no station below zero is ticked.
            // Example: pik1 = 250 and pik2 = 520 tick 300, 400 and 500 with labels 3, 4 and 5, and
            // the loop stops after testing 600.
            fp = -100.0;
            do
            {
                fp = fp + 100.0;
                if (!(fp < pik1) && !(fp > pik2))
                {
                    m = Convert.ToInt32(0.01 * fp + 0.01);
                    ss = string.Format("{0}", m);
                    f = (fp - pik1) / sx;
                    x = ix1;
                    x2 = x + ih;
                    // The tick row is the station's distance from pik1 divided by sx, in pixels as
                    // in the other print methods.
                    y = iy1 + Convert.ToInt32(10.0 * f / sPixInch);
                    y2 = y;
                    sp.Width = 2.0F;
                    g.DrawLine(sp, x, y, x2, y2);
                    x = ix1 + iFont;
                    RotTextPrevPrint(e, ss, x, y2, iFont, 90, sb, 0);
                }
            } while (fp < pik2);
            sp.Dispose();
            sb.Dispose();
        }
        /// <summary>
        /// Writes, rotated 90 degrees, the rounded distance between labelled points within
        /// pik1..pik2, centred between their rows. It draws a tick across the band at each labelled
        /// point but the last.
        /// </summary>
        static public void PrintDistance
                    (
                    PrintPageEventArgs e,
                    double pikZero,
                    double sPixInch,
                    double pik1,
                    double pik2,
                    int ih,
                    int ix1,
                    int iy1,
                    int ix2,
                    int iy2,
                    int iFont,
                    int iScaleHor,
                    int kp,
                    double[] xp,
                    double[] yp,
                    SolidBrush[] brColor,
                    Pen[] pnColor
                    )
        {
            Graphics g = e.Graphics;
            String ss = "";
            int x, y, x2, y2, k2, kff;
            double sx, f, fp, fp1;
            int j, kk, kp1, kp2;

            Pen sp = new Pen(Color.Black);
            SolidBrush sb = new SolidBrush(Color.Black);
            sx = 0.01 * iScaleHor;
            kp1 = kp2 = 0;
            for (kk = 1; kk <= kp; kk++)
            {
                fp = xp[kk] + pikZero;
                f = Math.Abs(fp - pik1);
                if (f < 0.01)
                {
                    // левый пикет
                    kp1 = kk;
                }
                f = Math.Abs(fp - pik2);
                if (f < 0.01)
                {
                    // правый пикет
                    kp2 = kk;
                }
            }
            x = ix1 + ih;
            y = iy1;
            g.DrawLine(sp, ix1, iy1, x, y);
            y = iy2;
            g.DrawLine(sp, ix2, iy2, x, y);
            j = 0;
            y = iy1;
            fp1 = pik1;
            // fp1 and y are the station and row of the last labelled point. A label needs kff
            // pixels: iFont for one digit, doubled once the distance exceeds 9, and shorter gaps
            // merge into the next. Example: iFont = 10 and a distance of 25 over k2 = 30 pixels
            // give kff = 20, so the text starts 5 pixels below y.
            for (kk = kp1 + 1; kk <= kp2; kk++)
            {
                fp = xp[kk] + pikZero;
                // Convert.ToInt32 rounds half to even, so a distance of 12.5 prints as 12.
                j = Convert.ToInt32(fp - fp1); ss = string.Format("{0}", j);
                f = (fp - fp1) / sx;
                k2 = Convert.ToInt32(10.0 * f / sPixInch);
                kff = iFont;
                if (j > 9)
                {
                    kff = 2 * iFont;
                }
                if (k2 >= kff || kk >= kp2)
                {
                    x = ix1 + iFont + iFont / 2;
                    y2 = y + (k2 - kff) / 2;
                    RotTextPrevPrint(e, ss, x, y2, iFont, 90, sb, 0);
                    x = ix1;
                    x2 = x + ih;
                    y = y + Convert.ToInt32(10.0 * f / sPixInch);
                    y2 = y;
                    // At kp2 the method returns before drawing a tick there.
                    if (kk == kp2)
                    {
                        sp.Dispose();
                        sb.Dispose();
                        return;
                    }
                    g.DrawLine(sp, x, y, x2, y2);
                    fp1 = fp;
                }
            }
            // This point is reached only when the loop never gets to kp2.
            sp.Dispose();
            sb.Dispose();
        }
    }
}
