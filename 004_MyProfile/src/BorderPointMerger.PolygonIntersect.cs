/*
 * Clips a polyline against a polygon and chains the clipped pieces into one path, prints profile
 * item patterns and text onto a page, paints geological polygons and symbols into a window, and
 * moves a polygon label to a picked point. Coordinate lists come with a count that is the last
 * point index, so a list holds points 0..count, while per-polygon, per-item and per-label arrays
 * are read from index 1. Every method uses in_out as a point-in-polygon test and passes it that
 * same last-index count. Profile coordinates are turned into pixels either by the page scale or by
 * XYtoWIN before drawing.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        //-------------------------------------------------
        public static void PolyIntersect(int kExt, double[] xExt, double[] yExt,
            int k, double[] x, double[] y,
            out int kd, double[] xd, double[] yd,
            out int kInt, int[] nInt, double[] xInt, double[] yInt)
        {
            // contour line (X,Y)
            // area (Xou,You)

            int i, ik, iExt, iFrom, iTo, iPnt, ip1, m, iHit,
            lt, nop, nFind, ii;
            // Clips the contour x,y (points 0..k, so k segments) against the polygon xExt,yExt
            // (points 0..kExt) and the reverse. xd,yd receive, as start/end pairs from index 1,
            // the contour pieces inside the polygon and the polygon pieces inside the contour.
            // xInt,yInt then receive those pieces chained into one path from index 0, with kInt as
            // its last index and nInt marking the pieces used. The hit buffers hold at most 199
            // entries because slot 0 stays unused.
            int[] nHit = new int[200], n = new int[200];
            double xa, ya, xb, yb, xhit, yhit, dist,
            xOuFrom, yOuFrom, xOuTo, yOuTo;
            // xKol, yKol and dKol collect the hits on one segment at a time, from index 1, with
            // dKol the distance from that segment's start; every segment reuses them.
            double[] dh = new double[200], yhit1 = new double[200], xKol = new double[100],
            yKol = new double[100], dKol = new double[100];

            // These defaults are what the caller gets when no piece is found and there is no
            // containment: kd 0 and kInt -1, an empty chain.
            kd = 0;
            kInt = -1;
            int maxProf = 999999;
            // maxProf is passed by reference to each helper, so its value after these calls, less
            // 3, becomes the limit checked against kInt before writing into xInt,yInt.
            intArray(nInt, ref maxProf);
            doubleArray(xInt, ref maxProf);
            doubleArray(yInt, ref maxProf);
            maxProf -= 3;

            nop = 0;
            // Tests every contour segment against every polygon edge and stores each hit in the
            // next slot from 1. The contour segment number goes into nHit, the polygon edge number
            // into n and the point into dh,yhit1, so both passes below can find the same point
            // from either side.
            for (ik = 1; ik <= k; ik++)
            {
                xa = x[ik - 1]; ya = y[ik - 1];
                xb = x[ik]; yb = y[ik];
                //
                for (iExt = 1; iExt <= kExt; iExt++)
                {
                    double x1 = xExt[iExt - 1]; double y1 = yExt[iExt - 1];
                    double x2 = xExt[iExt]; double y2 = yExt[iExt];

                    // test zero intersection double lines
                    lt = 1;
                    double xint = 0.0, yint = 0.0;
                    // TwoLine gets both segments' endpoints; only an output other than exactly
                    // (0,0) is counted as an intersection.
                    TwoLine(xa, ya, x1, y1, xb, yb, x2, y2, out xint, out yint, ref lt);
                    if (xint != 0.0 || yint != 0.0)
                    {
                        // intersection double lines
                        nop++;
                        nHit[nop] = ik;
                        n[nop] = iExt;
                        dh[nop] = xint;
                        yhit1[nop] = yint;
                    }
                }
            }

            // With no crossings the contour lies wholly inside or wholly outside the polygon, and
            // the code decides which by testing every vertex.
            if (nop == 0)
            {
                // ===================== there is not intersection between 
                // Ou and X => test fully inside or outside Ou for X
                int jFind = -1;
                // jFind starts at -1 so that it equals k only when all k+1 vertices 0..k test
                // inside; for example, k=3 with four inside vertices ends at 3.
                for (iHit = 0; iHit <= k; iHit++)
                {
                    int ind = in_out(kExt, ref xExt, ref yExt, x[iHit], y[iHit]);
                    if (ind > 0)
                        jFind++;
                }
                if (jFind == k)
                {
                    // X inside Ou
                    kInt = k;
                    // kInt is already set to k here, so when k exceeds the limit the message is
                    // shown and the method returns with kInt = k and nothing copied.
                    if (k > maxProf)
                    {
                        MessageBox.Show("Index array PolyIntersect");
                        return;
                    }
                    for (ii = 0; ii <= k; ii++)
                    {
                        xInt[ii] = x[ii];
                        yInt[ii] = y[ii];
                    }
                }
                // A contour lying outside the polygon returns here with kd 0 and kInt -1.
                return;
            }

            // ================== prepare TO RELATION FROM INTER
            kd = 0;
            // Splits each contour segment at its hits and keeps each piece whose midpoint lies
            // inside the polygon, appending both endpoints to xd,yd. Odd indexes hold piece starts
            // and even indexes hold piece ends. Piece ends at hits sit on the polygon edge, so
            // only the midpoint can decide inside or outside.
            for (iPnt = 1; iPnt <= k; iPnt++)
            {
                m = 0;
                // Gathers the hits whose contour segment is iPnt and measures each one's distance
                // from the segment start x[iPnt-1].
                for (iHit = 1; iHit <= nop; iHit++)
                {
                    if (nHit[iHit] == iPnt)
                    {
                        m++; xKol[m] = dh[iHit]; yKol[m] = yhit1[iHit];
                        xhit = dh[iHit] - x[iPnt - 1]; yhit = yhit1[iHit] - y[iPnt - 1];
                        dKol[m] = Math.Sqrt(xhit * xhit + yhit * yhit);
                    }
                }
                //
                if (m == 0)
                {
                    // TO relation 1Pnt for X
                    xOuFrom = 0.5 * (x[iPnt - 1] + x[iPnt]);
                    yOuFrom = 0.5 * (y[iPnt - 1] + y[iPnt]);
                    // With no hit the whole segment is kept or dropped by its midpoint; for
                    // example, (0,0)-(2,0) is tested at (1,0).
                    int jFind = in_out(kExt, ref xExt, ref yExt, xOuFrom, yOuFrom);
                    // test ouside X
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = x[iPnt - 1]; yd[kd] = y[iPnt - 1];
                        kd++; xd[kd] = x[iPnt]; yd[kd] = y[iPnt];
                    }
                    continue;
                }

                // A single hit splits the segment into start-to-hit and hit-to-end, and each part
                // is tested at its own midpoint.
                if (m == 1)
                {
                    xOuFrom = 0.5 * (x[iPnt - 1] + xKol[1]);
                    yOuFrom = 0.5 * (y[iPnt - 1] + yKol[1]);
                    // test OUTSIDE Ou
                    int jFind = in_out(kExt, ref xExt, ref yExt, xOuFrom, yOuFrom);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = x[iPnt - 1]; yd[kd] = y[iPnt - 1];
                        kd++; xd[kd] = xKol[1]; yd[kd] = yKol[1];
                    }

                    xOuFrom = 0.5 * (xKol[1] + x[iPnt]);
                    yOuFrom = 0.5 * (yKol[1] + y[iPnt]);
                    // test OUTSIDE Ou
                    jFind = in_out(kExt, ref xExt, ref yExt, xOuFrom, yOuFrom);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = xKol[1]; yd[kd] = yKol[1];
                        kd++; xd[kd] = x[iPnt]; yd[kd] = y[iPnt];
                    }
                    continue;
                }

                // Several hits give m+1 pieces: start to first hit, between consecutive hits, and
                // last hit to end. Those pieces pair each hit with the next one, so they depend on
                // OrderPnt leaving the hits in order along the segment; OrderPnt receives dKol,
                // the distance from the segment start, along with them.
                if (m > 1)
                {
                    // order points along hor line
                    OrderPnt(m, ref xKol, ref yKol, ref dKol);

                    xOuFrom = 0.5 * (x[iPnt - 1] + xKol[1]);
                    yOuFrom = 0.5 * (y[iPnt - 1] + yKol[1]);
                    int jFind = in_out(kExt, ref xExt, ref yExt, xOuFrom, yOuFrom);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = x[iPnt - 1]; yd[kd] = y[iPnt - 1];
                        kd++; xd[kd] = xKol[1]; yd[kd] = yKol[1];
                    }

                    // The inner pieces run between consecutive hits; for example, three hits give
                    // hit1-hit2 and hit2-hit3 here plus the two end pieces, four in all.
                    for (iFrom = 2; iFrom <= m; iFrom++)
                    {
                        xOuFrom = 0.5 * (xKol[iFrom - 1] + xKol[iFrom]);
                        yOuFrom = 0.5 * (yKol[iFrom - 1] + yKol[iFrom]);
                        jFind = in_out(kExt, ref xExt, ref yExt, xOuFrom, yOuFrom);
                        if (jFind > 0)
                        {
                            kd++; xd[kd] = xKol[iFrom - 1]; yd[kd] = yKol[iFrom - 1];
                            kd++; xd[kd] = xKol[iFrom]; yd[kd] = yKol[iFrom];
                        }
                    }
                    xOuFrom = 0.5 * (xKol[m] + x[iPnt]);
                    yOuFrom = 0.5 * (yKol[m] + y[iPnt]);
                    jFind = in_out(kExt, ref xExt, ref yExt, xOuFrom, yOuFrom);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = xKol[m]; yd[kd] = yKol[m];
                        kd++; xd[kd] = x[iPnt]; yd[kd] = y[iPnt];
                    }
                }
            }
            // ================== prepare FROM RELATION FROM OuJ
            for (iPnt = 1; iPnt <= kExt; iPnt++)
            {
                // Repeats the splitting for each polygon edge. Hits are matched by n instead of
                // nHit, and a piece is kept when its midpoint lies inside the contour, which
                // in_out treats as a polygon through points 0..k. Both passes append to the same
                // xd,yd list, so for a closed contour the pieces together trace the boundary of
                // the shared area.
                m = 0;
                for (iHit = 1; iHit <= nop; iHit++)
                {
                    if (n[iHit] == iPnt)
                    {
                        m++; xKol[m] = dh[iHit]; yKol[m] = yhit1[iHit];
                        xhit = dh[iHit] - xExt[iPnt - 1]; yhit = yhit1[iHit] - yExt[iPnt - 1];
                        dKol[m] = Math.Sqrt(xhit * xhit + yhit * yhit);
                    }
                }
                //
                if (m == 0)
                {
                    // TO relation 1Pnt for X
                    xOuTo = 0.5 * (xExt[iPnt - 1] + xExt[iPnt]);
                    yOuTo = 0.5 * (yExt[iPnt - 1] + yExt[iPnt]);
                    // The test is against the contour itself, so an edge with no hit is kept only
                    // when it lies within the contour.
                    int jFind = in_out(k, ref x, ref y, xOuTo, yOuTo);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = xExt[iPnt - 1]; yd[kd] = yExt[iPnt - 1];
                        kd++; xd[kd] = xExt[iPnt]; yd[kd] = yExt[iPnt];
                    }
                    continue;
                }

                if (m == 1)
                {
                    xOuTo = 0.5 * (xExt[iPnt - 1] + xKol[1]);
                    yOuTo = 0.5 * (yExt[iPnt - 1] + yKol[1]);

                    // test INSIDE X
                    int jFind = in_out(k, ref x, ref y, xOuTo, yOuTo);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = xExt[iPnt - 1]; yd[kd] = yExt[iPnt - 1];
                        kd++; xd[kd] = xKol[1]; yd[kd] = yKol[1];
                    }

                    xOuTo = 0.5 * (xKol[1] + xExt[iPnt]);
                    yOuTo = 0.5 * (yKol[1] + yExt[iPnt]);
                    // test INSIDE X
                    jFind = in_out(k, ref x, ref y, xOuTo, yOuTo);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = xKol[1]; yd[kd] = yKol[1];
                        kd++; xd[kd] = xExt[iPnt]; yd[kd] = yExt[iPnt];
                    }
                    continue;
                }

                if (m > 1)
                {
                    // odrer points along hor line
                    OrderPnt(m, ref xKol, ref yKol, ref dKol);

                    xOuTo = 0.5 * (xExt[iPnt - 1] + xKol[1]);
                    yOuTo = 0.5 * (yExt[iPnt - 1] + yKol[1]);
                    int jFind = in_out(k, ref x, ref y, xOuTo, yOuTo);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = xExt[iPnt - 1]; yd[kd] = yExt[iPnt - 1];
                        kd++; xd[kd] = xKol[1]; yd[kd] = yKol[1];
                    }

                    for (iTo = 2; iTo <= m; iTo++)
                    {
                        xOuTo = 0.5 * (xKol[iTo - 1] + xKol[iTo]);
                        yOuTo = 0.5 * (yKol[iTo - 1] + yKol[iTo]);
                        jFind = in_out(k, ref x, ref y, xOuTo, yOuTo);
                        if (jFind > 0)
                        {
                            kd++; xd[kd] = xKol[iTo - 1]; yd[kd] = yKol[iTo - 1];
                            kd++; xd[kd] = xKol[iTo]; yd[kd] = yKol[iTo];
                        }
                    }
                    xOuTo = 0.5 * (xKol[m] + xExt[iPnt]);
                    yOuTo = 0.5 * (yKol[m] + yExt[iPnt]);
                    jFind = in_out(k, ref x, ref y, xOuTo, yOuTo);
                    if (jFind > 0)
                    {
                        kd++; xd[kd] = xKol[m]; yd[kd] = yKol[m];
                        kd++; xd[kd] = xExt[iPnt]; yd[kd] = yExt[iPnt];
                    }
                }
            }

            // When neither side yields a piece, kInt stays -1 and nothing is chained.
            if (kd == 0)
                return;

            // ORDER VECTORS FROM X prom OXU 

            kInt = kInt + 1;
            // The chain starts with the first stored piece: kInt goes from -1 to 0 and then 1.
            // nInt[1] = 2 marks that piece, known by its end index, as used, and iFrom counts the
            // used pieces.
            xInt[kInt] = xd[1];
            yInt[kInt] = yd[1];

            kInt = kInt + 1;
            xInt[kInt] = xd[2];
            yInt[kInt] = yd[2];
            iFrom = 1;
            nInt[iFrom] = 2;
            // Each pass walks the remaining pieces by their end index iTo (4, 6, ...) and appends
            // any piece that touches the chain end within 0.003, for up to kd passes. One pass can
            // append several pieces, because the chain end moves as pieces are added.
            for (i = 1; i <= kd; i++)
            {
                for (iTo = 4; iTo <= kd; iTo += 2)
                {
                    // forward direction
                    nFind = 0;
                    // A piece already listed in nInt[1..iFrom] is skipped, so no piece is used
                    // twice.
                    for (ip1 = 1; ip1 <= iFrom; ip1++) // during search
                    {
                        if (nInt[ip1] == iTo)
                        {
                            nFind++;
                            break;
                        }
                    }

                    if (nFind <= 0)
                    {
                        // When the chain end matches the piece start within 0.003, the piece end
                        // is appended and the piece is taken forward.
                        xa = xInt[kInt] - xd[iTo - 1]; ya = yInt[kInt] - yd[iTo - 1];
                        dist = Math.Sqrt(xa * xa + ya * ya);

                        if (dist < 0.003)
                        {
                            if (kInt > maxProf)
                            {
                                MessageBox.Show("Index array PolyIntrsect");
                                return;
                            }

                            kInt = kInt + 1;
                            xInt[kInt] = xd[iTo];
                            yInt[kInt] = yd[iTo];

                            iFrom++;
                            nInt[iFrom] = iTo;
                            continue;
                        }
                        // When the chain end matches the piece end, the piece start is appended
                        // instead and the piece is taken backward. For example, with chain end B
                        // and a piece stored as C to D, where D lies within 0.003 of B, C is
                        // appended.
                        xa = xInt[kInt] - xd[iTo]; ya = yInt[kInt] - yd[iTo];
                        dist = Math.Sqrt(xa * xa + ya * ya);
                        if (dist < 0.003)
                        {
                            kInt = kInt + 1;
                            xInt[kInt] = xd[iTo - 1];
                            yInt[kInt] = yd[iTo - 1];

                            iFrom = iFrom + 1;
                            nInt[iFrom] = iTo;
                            continue;
                        }
                    }
                }
                // test DONE CURVE
                xa = xInt[kInt] - xInt[0];
                ya = yInt[kInt] - yInt[0];
                dist = Math.Sqrt(xa * xa + ya * ya);
                if (dist < 0.003)
                    return;
            }
        }

        /// <summary>
        /// Draws the pixel patterns of profile items onto a printed page, items numbered from 1,
        /// skipping type 0. Each item is placed from its profile position (xItm + pikZero along,
        /// yItm up). It is drawn only when its base point falls inside the polygon xp,yp, whose
        /// last index is kp.
        /// </summary>
        public static void PrintItem(System.Drawing.Printing.PrintPageEventArgs e,
            string fitemProf, double pikZero, int kItm,
            int[] nuItm, double[] xItm, double[] yItm, int[] ixSqu, int[] iySqu,
            int[] nColItm, int ixx, int iyy, double hLevel, int kp,
            double[] xp, double[] yp, double pik1, double pik2,
            int iScaleHor, int iScaleVer, double sPixInch,
            SolidBrush[] brColor)
        {
            // kp = PressProf polygon length
            ///   double[] xp, double[] yp = PressProf Polygon
            // ixx, iyy = PressProf UC
            ///            double hLevel = PressProf height level
            ///            double pik1, double pik2 = for scale

            Graphics graph = e.Graphics;
            string sText = "";
            int mm, m, ii;
            double dxdec, dydec, scaleXcm, scaleYcm, dp;
            int i, ir, iwid, ihei, ik, ixp, iyp;
            double xbb, ybb;
            int kk;

            if (kItm == 0)
                return;

            // calculate pic2pix ratio
            scaleXcm = 0.01 * iScaleHor;
            // scaleXcm and scaleYcm are one hundredth of the scale figures; for example, iScaleHor
            // 2000 gives 20, and profile distances are divided by these below.
            scaleYcm = 0.01 * iScaleVer;

            for (int ib = 1; ib <= kItm; ib++)
            {
                // After SelItemProf, the loop below reads m pixels from ixSqu, iySqu and nColItm
                // starting at index 1, and uses ihei and iwid as the item's extent.
                int itp = nuItm[ib];
                if (itp != 0)
                {
                    // show component from metaprofil  
                    SelItemProf(fitemProf, itp, out mm, out iwid, out ihei, out m,
                    ixSqu, iySqu, nColItm, out sText, out kk);

                    // determine PRESS2PROF pixel UC
                    dp = xItm[ib] + pikZero;
                    // The profile is laid out rotated on the page: distance along the profile
                    // moves page y from iyy, and height above hLevel moves page x from ixx, each
                    // through 10.0 / sPixInch. For example, dp - pik1 = 100 with scaleXcm 20 gives
                    // dxdec 5, and sPixInch 0.5 then adds 100 to iyy.
                    dxdec = (dp - pik1) / scaleXcm;
                    iyp = iyy + Convert.ToInt32(10.0 * dxdec / sPixInch); // yPress      
                    dydec = (yItm[ib] - hLevel) / scaleYcm;
                    ixp = ixx + Convert.ToInt32(10.0 * dydec / sPixInch); // xPress 

                    // After these shifts, jk below equals the unshifted page x, so the pattern
                    // grows leftward from it; the in_out test and the white box use the shifted
                    // corner.
                    ixp = ixp - ihei; iyp = iyp + iwid / 2; // basepoint left-center

                    xbb = ixp; ybb = iyp;
                    // Here any nonzero in_out result counts as inside, and only the shifted base
                    // point is tested, not the whole pattern.
                    ir = in_out(kp, ref xp, ref yp, xbb, ybb);

                    if (ir != 0)
                    {
                        // prepare itp area
                        SolidBrush brp = new SolidBrush(Color.White);
                        // The white box, two pixels larger each way and starting a pixel above
                        // iyp, blanks the area before the item's pixels are set.
                        graph.FillRectangle(brp, ixp, iyp - 1, ihei + 2, iwid + 2);

                        // write 1 component from metaprofil
                        int jk = ixp + ihei; int lk = iyp;
                        for (ii = 1; ii <= m; ii++) // along 1 rectangle (or item)
                        {
                            // Pattern axes are swapped for the rotated page: a pixel's iySqu
                            // offset moves left from jk and its ixSqu offset moves down from lk.
                            // Each pixel is drawn as a 1x1 rectangle in brColor[nColItm[ii]].
                            i = jk - iySqu[ii]; ik = lk + ixSqu[ii];

                            kk = nColItm[ii];

                            SolidBrush brItm = brColor[kk];
                            graph.FillRectangle(brItm, i, ik, 1, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints text labels with the same rotated profile-to-page mapping as PrintItem. Label ii,
        /// counted from 1, sits at xTxt[ii] + pikZero along and yTxt[ii] up, with size iTxt[ii]. A
        /// label is drawn only when its anchor point lies inside the polygon xp,yp.
        /// </summary>
        public static void PrintText(System.Drawing.Printing.PrintPageEventArgs e,
            double pikZero, int kTxt, double[] xTxt, double[] yTxt, int[] iTxt, string[] sTxt,
            int ixx, int iyy, double hLevel, int kp,
            double[] xp, double[] yp, double pik1, double pik2,
            int iScaleHor, int iScaleVer, double sPixInch)
        {
            // kp = PressProf polygon length
            ///   double[] xp, double[] yp = PressProf Polygon
            // ixx, iyy = PressProf UC
            ///            double hLevel = PressProf height level
            ///            double pik1, double pik2 = for scale

            Graphics graph = e.Graphics;
            int ii;
            double dxdec, dydec, scaleXcm, scaleYcm, dp;
            int ir, iwid, ihei, nom, ixp, iyp;
            double xbb, ybb;

            if (kTxt == 0)
                return;

            SolidBrush textBrush4 = new SolidBrush(Color.Black);

            // calculate pic2pix ratio
            scaleXcm = 0.01 * iScaleHor;
            scaleYcm = 0.01 * iScaleVer;
            for (ii = 1; ii <= kTxt; ii++)
            {
                dp = xTxt[ii] + pikZero;
                dxdec = (dp - pik1) / scaleXcm;
                iyp = iyy + Convert.ToInt32(10.0 * dxdec / sPixInch); // yPress      

                dydec = (yTxt[ii] - hLevel) / scaleYcm;
                ixp = ixx + Convert.ToInt32(10.0 * dydec / sPixInch); // xPress 

                xbb = ixp; ybb = iyp;
                ir = in_out(kp, ref xp, ref yp, xbb, ybb);

                if (ir != 0)
                {
                    // The blanking box is iTxt wide in x and, in y, the character count times two
                    // thirds of the size, using integer division. For example, size 12 and 5
                    // characters give 5 * (12 - 4) = 40, plus 4, so a 12 by 44 box from (ixp - 12,
                    // iyp).
                    iwid = iTxt[ii]; nom = sTxt[ii].Length;
                    ihei = nom * (iTxt[ii] - iTxt[ii]/3);
                    SolidBrush textBrush = new SolidBrush(Color.White);
                    graph.FillRectangle(textBrush, ixp - iTxt[ii], iyp, iwid, ihei + iTxt[ii]/3);
                    // The string is drawn in black over the white box, a third of the size left of
                    // ixp and 2 pixels above iyp, with 90 passed to RotTextPrevPrint to match text
                    // running along page y.
                    RotTextPrevPrint(e, sTxt[ii], ixp - iTxt[ii]/3, iyp - 2, iTxt[ii], 90, textBrush4, 0);
                }
            }
        }

        // =======================================================================
        // This symbolizes the geological symbols to a WINDOW
        // =======================================================================
        public static void DrawSymbGeo(System.Windows.Forms.PaintEventArgs e,
                                     string fitemProf, 
                             int kPolyLayer, int[] nLab, double[] xLab, double[] yLab,
                             int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
                             int kProfSymb, string[] sProfSymb, int[] nprSign1,
                             int[] nprSign2, int[] nprItem, int[] nprBackCol,
                             double scaleWellToWin, double xWellBegX, double yWellBegY,
                             int xWellBegWin, int yWellBegWin,
                             int kSymbolFull, int[] nPoly, int[] nmItem, double[] xCent, double[] yCent,
                             int[] ixSqu, int[] iySqu, int[] nColItem,
                             SolidBrush[] brColor, Pen[] pnColor,
                             double[] xr, double[] yr)
        {

            // Paints the geological profile into a window in three passes over the same polygons:
            // color fills for labeled polygons, symbol patterns clipped to their polygons, then
            // outlines, each pass drawing over the earlier ones. Polygon ip spans xPol,yPol from
            // kPol1[ip] to kPol2[ip], and XYtoWIN converts each point to window pixels. xr,yr
            // serve as scratch buffers and must hold the largest polygon.
            Graphics graph = e.Graphics;

            string sText = "";
            int m, ii;
            double xs, ys;
            int i, ir, iwid, ihei, ik, mm, nom, j;
            int ixsq, iysq, kk, m1, m2, j1, j2, i1, i2;
            int jHorLine = 0;
            double xExt, yExt, xInt, yInt;

            int nPol;
            int jj = 0;

            // ============================== for geological symbols = MORPH
            // LOOP over geological symbols
            for (int iCuPol = 1; iCuPol <= kPolyLayer; iCuPol++)
            {
                // Only polygons with label 1 or more are filled; their points are copied into
                // xr,yr from index 0, so jj ends as the last index.
                if (nLab[iCuPol] >= 1)
                {
                    // create OU polygon
                    int iFrom = kPol1[iCuPol]; int iTo = kPol2[iCuPol]; jj = -1;
                    for (ii = iFrom; ii <= iTo; ii++)
                    {
                        jj = jj + 1; xr[jj] = xPol[ii]; yr[jj] = yPol[ii];
                    }
                    Point[] pnt1 = new Point[jj + 1];
                    for (int ib = 0; ib <= jj; ib++)
                    {
                        xs = xr[ib]; ys = yr[ib];
                        XYtoWIN(xs, ys, scaleWellToWin, xWellBegX, yWellBegY,
                                xWellBegWin, yWellBegWin, out ixsq, out iysq);
                        pnt1[ib].X = ixsq; pnt1[ib].Y = iysq;
                    }

                    // --------------------------- polygon filling
                    int ic = 0;
                    // The fill color is the nprBackCol of the first symbol whose nprSign1 equals
                    // the label, otherwise of the first whose nprSign2 does; with no match ic
                    // stays 0.
                    for (int io = 1; io <= kProfSymb; io++)
                    {
                        // find used profil symbols
                        if (nprSign1[io] == nLab[iCuPol])
                        {
                            ic = nprBackCol[io];
                            break;
                        }
                    }

                    if (ic == 0)
                    {
                        for (int io = 1; io <= kProfSymb; io++)
                        {
                            // find used profil symbols
                            if (nprSign2[io] == nLab[iCuPol])
                            {
                                ic = nprBackCol[io]; break;
                            }
                        }
                    }

                    // Color 10 paints white, 0 and 1 become brColor[9], other values below 10
                    // index brColor directly, and values above 10 leave the polygon unfilled.
                    if (ic == 10)
                    {
                        SolidBrush brp = new SolidBrush(Color.White);
                        graph.FillPolygon(brp, pnt1);
                    }

                    if (ic < 10)
                    {
                        if (ic == 0 || ic == 1) { ic = 9; }
                        SolidBrush brp = brColor[ic];

                        graph.FillPolygon(brp, pnt1);
                    }
                }
            }

            // ============================== for symbols = MORPH
            if (kSymbolFull > 0)
            {
                // Each symbol io, from 1, has a center xCent,yCent, an item type nmItem and a
                // polygon nPoly that clips its pattern.
                for (int io = 1; io <= kSymbolFull; io++)
                {
                    // all symbols based on polygon symb
                    xs = xCent[io]; ys = yCent[io];

                    // convert Ou to Win, Win coordinates = start for symb center
                    XYtoWIN(xs, ys, scaleWellToWin, xWellBegX, yWellBegY,
                            xWellBegWin, yWellBegWin, out ixsq, out iysq);

                    // find associated profil symbols for squence = igotprof
                    // determine SymbWid; SymbHei; nSymbol; for SymbolFull
                    mm = nmItem[io];
                    SelItemProf(fitemProf, mm, out nom, out iwid, out ihei, out m,
                     ixSqu, iySqu, nColItem, out sText, out kk);

                    // find polygon used when symbolizing
                    nPol = nPoly[io]; // iPol = index of symbol polygon

                    // Here xr,yr receive the symbol polygon already converted to window pixels, so
                    // the per-pixel in_out test below works in the same pixel space as i and j.
                    m1 = kPol1[nPol]; m2 = kPol2[nPol];
                    // fill in extern polygon
                    jj = -1;
                    for (int mi = m1; mi <= m2; mi++)
                    {
                        xExt = xPol[mi]; yExt = yPol[mi];
                        XYtoWIN(xExt, yExt, scaleWellToWin, xWellBegX, yWellBegY,
                                xWellBegWin, yWellBegWin, out i1, out j1);
                        jj = jj + 1; xr[jj] = i1; yr[jj] = j1;
                    }

                    // base point symb center
                    ixsq = ixsq - iwid / 2; iysq = iysq - ihei / 2; // basepoint

                    // The base point is the window center less half the item size; for example,
                    // center (300, 200) with a 40 by 20 item gives (280, 190). Each pattern pixel
                    // is offset from that point and drawn only when it lies inside the polygon, so
                    // a symbol near the edge is cut off at the polygon.
                    for (int ni = 1; ni <= m; ni++) // along 1 rectangle (or item)
                    {
                        i = ixsq + ixSqu[ni]; j = iysq + iySqu[ni];
                        xInt = i; yInt = j;
                        ir = in_out(jj, ref xr, ref yr, xInt, yInt);

                        if (ir != 0)
                        {
                            ik = nColItem[ni];
                            SolidBrush brp = brColor[ik];
                            graph.FillRectangle(brp, i, j, 1, 1);
                        }
                    }
                }
            }
            // ----------------------------- Polygon lines
            for (int ip = 1; ip <= kPolyLayer; ip++)
            {
                // Draws label 0 polygons as a red 2-pixel path and negative labels as a black path
                // whose width is xLab rounded. Labeled polygons are drawn as black 1-pixel
                // segments, converted point by point.
                m1 = kPol1[ip]; m2 = kPol2[ip];

                if (nLab [ip] <1)
                {
                    // =============================== contour
                    jj = -1;
                    for (ii = m1; ii <= m2; ii++)
                    {
                        jj = jj + 1; xr[jj] = xPol[ii]; yr[jj] = yPol[ii];
                    }

                    Point[] pnt1 = new Point[jj + 1];
                    for (int ib = 0; ib <= jj; ib++)
                    {
                        xs = xr[ib]; ys = yr[ib];
                        XYtoWIN(xs, ys, scaleWellToWin, xWellBegX, yWellBegY,
                                xWellBegWin, yWellBegWin, out ixsq, out iysq);
                        pnt1[ib].X = ixsq; pnt1[ib].Y = iysq;
                    }

                  
                    if (nLab[ip] == 0) // overflade contour
                    {
                        Pen pn1 = new Pen(Color.Red, 2);
                        // Lines join consecutive points 0..jj, with no closing segment from the
                        // last point back to the first.
                        for (ii = 1; ii <= jj; ii++)
                        {
                            i1 = pnt1[ii - 1].X; j1 = pnt1[ii - 1].Y;
                            i2 = pnt1[ii].X; j2 = pnt1[ii].Y;
                            graph.DrawLine(pn1, i1, j1, i2, j2);                    
                        }
                    }

                    if (nLab[ip] < 0)
                    {
                        // A width above 5 is reset to 1 and written back into xLab, so the
                        // caller's array keeps it; for example, xLab 7.0 draws 1 pixel wide and
                        // 2.6 draws 3.
                        if (xLab[ip] > 5) { xLab[ip] = 1.0; }
                        jHorLine = Convert.ToInt32(xLab[ip]);

                        Pen pn1 = new Pen(Color.Black, jHorLine);
                        for (ii = 1; ii <= jj; ii++)
                        {
                            i1 = pnt1[ii - 1].X; j1 = pnt1[ii - 1].Y;
                            i2 = pnt1[ii].X; j2 = pnt1[ii].Y;

                            graph.DrawLine(pn1, i1, j1, i2, j2);
                        }                     
                    }
                }
                else
                {
                    for (ii = m1 + 1; ii <= m2; ii++)
                    {
                        xs = xPol[ii - 1]; ys = yPol[ii - 1];
                        // convert UTM Ou to WIN coordinates
                        XYtoWIN(xs, ys, scaleWellToWin, xWellBegX, yWellBegY,
                             xWellBegWin, yWellBegWin, out i1, out j1);
                        xs = xPol[ii]; ys = yPol[ii];
                        // convert UTM Ou to WIN coordinates
                        XYtoWIN(xs, ys, scaleWellToWin, xWellBegX, yWellBegY,
                             xWellBegWin, yWellBegWin, out i2, out j2);
                        Pen pn = new Pen(Color.Black, 1);
                        graph.DrawLine(pn, i1, j1, i2, j2);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the label of the first polygon, in index order, that contains the selected point
        /// to that point, then stops. Polygons labeled 0 are skipped, and nothing changes when no
        /// polygon contains the point. xr,yr receive each tested polygon's points from index 0.
        /// </summary>
        public static void LabelMove(double xSelect, double ySelect,
                             int kPolyLayer, int[] nLab, double[] xLab, double[] yLab,
                             int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
                             double[] xr, double[] yr)
        {
            // =======================================================================
            // Move your label you select
            // =======================================================================

            int ir, jj, m2, m3;

            for (int ie = 1; ie <= kPolyLayer; ++ie)
            {
                if (nLab[ie] != 0)
                {
                    m2 = kPol1[ie]; m3 = kPol2[ie];
                    jj = -1;
                    for (int ii = m2; ii <= m3; ii++)
                    {
                        ++jj; xr[jj] = xPol[ii]; yr[jj] = yPol[ii];
                    }
                    // Only a positive in_out result counts as containing the point here, and jj is
                    // passed as the last point index, as in the other calls.
                    ir = in_out(jj, ref xr, ref yr, xSelect, ySelect);

                    if (ir > 0)
                    { 
                        xLab[ie] = xSelect; yLab[ie] = ySelect;
                        return;
                    }
                }
            }
        }
    }
}
