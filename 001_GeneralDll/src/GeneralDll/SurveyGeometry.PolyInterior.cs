/*
 * Finds spatial relations between polygons and lines whose vertices sit in flat 1-based coordinate
 * arrays, with each item's inclusive vertex range held in a pair of start/end index arrays.
 * PolyInterior works out which polygons lie inside earlier ones and keeps only the direct holes.
 * It then moves each container's label and takes the holes' values off the container's values.
 * FindPolyCancel and NewInPrev filter polygon attribute lists using point-in-polygon tests on
 * label points and comparisons of calculated areas. LineInside and PolyInside move lines or
 * polygons that fall inside a selection outline into separate output sets and compact what
 * remains; PolyInside also appends the selection as a new polygon, and CleanLineTopo drops lines
 * with an unconnected end. Each method first checks its counts against a bound built by the array
 * helpers, and on failure shows a message box and returns.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Polygon j covers vertices k1[j]..k2[j] of x/y, numbered from 1. Outputs: kin containers,
        /// nPol holding their polygon numbers, ktt holding their hole counts, and nPin listing the
        /// holes, sliced by kt1/kt2. Containers get a new label in xPol/yPol, and their zPol and
        /// aLegal have the holes' totals subtracted. xa, ya, xin and yin are scratch.
        /// </summary>
        public static void PolyInterior(int kPoly, ref double[] xPol, ref double[] yPol,
        ref double[] zPol, ref double[] aLegal, ref int[] k1, ref int[] k2,
        ref double[] x, ref double[] y, out int kin, ref int[] nPol, ref int[] kt1,
        ref int[] kt2, ref int[] ktt, ref int[] nPin, ref double[] xin, ref double[] yin,
        ref double[] xa, ref double[] ya, ref double[] xr, ref double[] yr, ref double[] zr,
        ref double[] xd, ref double[] yd, ref double[] zd)
        {
            int i, j, k, m, in1, kk, n1, n2, nIn;
            int i1, i2, np, n3, n4, nn;
            // Scratch lists of polygon numbers, with at least kPoly + 1 slots so they can be
            // indexed from 1 to kPoly. nd1 can grow further below.
            int[] nd = new int[Math.Max(100, kPoly + 1)];
            int[] nd1 = new int[Math.Max(100, kPoly + 1)];
            int[] ndi = new int[Math.Max(100, kPoly + 1)];
            int nCount = 0, nCount1 = 0;
            double zb = 0, al = 0, xg, yg;

            kk = 0;
            nn = 0;
            n4 = 0;
            n3 = 0;
            in1 = 0;
            // kin is zeroed before the bound checks, so an early return reports no containers.
            kin = 0;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // bbb is passed by reference through every helper, and the value it ends with is the
            // limit kPoly must not exceed. The vertex arrays are checked separately below, against
            // the last vertex index k2[kPoly].
            int bbb = 999999;
            doubleArray(xPol, ref bbb);
            doubleArray(yPol, ref bbb);
            doubleArray(zPol, ref bbb);
            doubleArray(aLegal, ref bbb);
            intArray(k1, ref bbb);
            intArray(k2, ref bbb);
            intArray(nPol, ref bbb);
            intArray(kt1, ref bbb);
            intArray(kt2, ref bbb);
            intArray(ktt, ref bbb);

            if (kPoly > bbb)
            {
                MessageBox.Show("Index array 1-PolyInterior");
                return;
            }

            nn = k2[kPoly];
            bbb = 999999;
            doubleArray(x, ref bbb);
            doubleArray(y, ref bbb);
            intArray(nPin, ref bbb);
            doubleArray(xin, ref bbb);
            doubleArray(yin, ref bbb);
            doubleArray(xa, ref bbb);
            doubleArray(ya, ref bbb);
            doubleArray(xr, ref bbb);
            doubleArray(yr, ref bbb);
            doubleArray(zr, ref bbb);
            doubleArray(xd, ref bbb);
            doubleArray(yd, ref bbb);
            doubleArray(zd, ref bbb);

            if (nn > bbb)
            {
                MessageBox.Show("Index array 2-PolyInterior");
                return;
            }

            // nn is reused here as the running write position in nPin.
            nn = 0;
            for (j = 1; j <= kPoly - 1; j++)
            {
                // Starting np at -1 fills xa/ya from index 0, so np ends as the last index, which
                // is the form in_out takes.
                np = -1;
                i1 = k1[j];          //внешний
                i2 = k2[j];
                for (i = i1; i <= i2; i++)
                {
                    np++;
                    xa[np] = x[i];
                    ya[np] = y[i];
                }
                nCount = 0;
                // Only polygons after j are tested, so a contained polygon must come later in the
                // list than its container.
                for (m = j + 1; m <= kPoly; m++)
                {
                    n3 = k1[m];        //внутренний
                    n4 = k2[m];
                    in1 = 0;
                    for (i = n3; i <= n4; i++)
                    {
                        // A polygon counts as inside only if every one of its vertices is inside.
                        // The loop stops at the first vertex that in_out reports as outside (0).
                        in1 = in_out(np, ref xa, ref ya, x[i], y[i]);
                        if (in1 == 0)
                            break;
                    }
                    // If a polygon's vertex range is empty, in1 keeps its 0 and the polygon is not
                    // recorded.
                    if (in1 != 0)
                    {
                        nCount++;
                        nd[nCount] = m;
                    }
                }
                if (nCount != 0)
                {
                    nCount1 = 0;
                    // This loop looks for polygons nested inside j's children, in other words
                    // deeper levels. The last polygon is skipped because no polygon comes after
                    // it.
                    for (m = j + 1; m < kPoly; m++)
                    {
                        in1 = 0;
                        for (k = 1; k <= nCount; k++)
                        {
                            if (nd[k] == m)
                            {
                                in1++;
                                break;
                            }
                        }
                        if (in1 != 0)
                        {
                            np = -1;
                            i1 = k1[m];          //внешний
                            i2 = k2[m];
                            for (i = i1; i <= i2; i++)
                            {
                                np++;
                                xa[np] = x[i];
                                ya[np] = y[i];
                            }
                            for (i = m + 1; i <= kPoly; i++)
                            {
                                n1 = k1[i];        //внутренний
                                n2 = k2[i];
                                in1 = 0;
                                for (k = n1; k <= n2; k++)
                                {
                                    in1 = in_out(np, ref xa, ref ya, x[k], y[k]);
                                    if (in1 == 0)
                                        break;
                                }
                                if (in1 != 0)
                                {
                                    nCount1++;
                                    // nd1 can collect the same polygon several times, once per
                                    // child that holds it, so it is doubled when full rather than
                                    // capped at kPoly.
                                    if (nCount1 >= nd1.Length)
                                        Array.Resize(ref nd1, nd1.Length * 2);
                                    nd1[nCount1] = i;
                                }
                            }
                        }
                    }
                    // If nothing is nested deeper, every polygon found inside j is a direct hole
                    // of j.
                    if (nCount1 == 0)
                    {
                        kin = kin + 1;
                        nPol[kin] = j;
                        ktt[kin] = nCount;
                        for (i = 1; i <= nCount; i++)
                        {
                            nn = nn + 1;
                            nPin[nn] = nd[i];
                        }
                    }
                    else
                    {
                        // This step removes grandchildren. Example: j contains 3 and 5, and 5 lies
                        // inside 3, so nd = {3,5} and nd1 = {5}. Entry 5 is zeroed, and the
                        // compaction below leaves nd = {3}.
                        for (i = 1; i <= nCount; i++)
                        {
                            for (k = 1; k <= nCount1; k++)
                            {
                                if (nd[i] == nd1[k])
                                {
                                    nd[i] = 0;
                                }
                            }
                        }
                        in1 = 0;
                        for (i = 1; i <= nCount; i++)
                        {
                            if (nd[i] != 0)
                            {
                                in1 = in1 + 1;
                                nd[in1] = nd[i];
                            }
                        }
                        nCount = in1;
                        if (nCount != 0)
                        {
                            kin = kin + 1;
                            nPol[kin] = j;
                            ktt[kin] = nCount;
                            for (i = 1; i <= nCount; i++)
                            {
                                nn = nn + 1;
                                nPin[nn] = nd[i];
                            }
                        }
                    }
                }
            }

            // When no container is found, the method returns and xPol, yPol, zPol and aLegal are
            // left untouched.
            if (kin == 0)
                return;

            // This turns the counts into inclusive slices of nPin. Example: ktt = 2,1,3 gives
            // slices 1..2, 3..3 and 4..6.
            kt1[1] = 1;
            kt2[1] = ktt[1];
            if (kin > 1)
            {
                for (i = 2; i <= kin; i++)
                {
                    kt1[i] = kt2[i - 1] + 1;
                    kt2[i] = kt2[i - 1] + ktt[i];
                }
            }
            // Each polygon that has an entry in nPol is processed once, and kk is the number of
            // that entry.
            for (i = 1; i <= kPoly; i++)
            {
                in1 = 0;
                for (k = 1; k <= kin; k++)
                {
                    if (nPol[k] == i)
                    {
                        in1 ++;
                        kk = k;
                        break;
                    }
                }
                if (in1 == 0)
                    continue;
                i1 = k1[i];          //внешний
                i2 = k2[i];
                // Here np starts at 0, so the outer ring sits in xa/ya at 1..np and np is the
                // vertex count. This differs from the 0-based copies that in_out uses.
                np = 0;
                for (j = i1; j <= i2; j++)
                {
                    np++;
                    xa[np] = x[j];
                    ya[np] = y[j];
                }
                n3 = kt1[kk];
                n4 = kt2[kk];
                nIn = 0;
                nn = 0;
                zb = 0; al = 0;
                for (j = n3; j <= n4; j++)
                {
                    // This linear search matches the hole number so that its vertices, zPol and
                    // aLegal can be read.
                    for (k = 1; k <= kPoly; k++)
                    {
                        if (nPin[j] == k)
                        {
                            zb = zb + zPol[k];
                            al = al + aLegal[k];
                            n1 = k1[k];          //внешний
                            n2 = k2[k];
                            nIn++;
                            // ndi records how many vertices each hole has, so the holes can be
                            // sliced out of the concatenated xin/yin.
                            ndi[nIn] = n2 - n1 + 1;
                            for (m = n1; m <= n2; m++)
                            {
                                nn++;
                                xin[nn] = x[m];
                                yin[nn] = y[m];
                            }
                            break;
                        }
                    }
                }
                if (nn != 0)
                {
                    // nd and nd1 are reused as start/end offsets of each hole in xin. Example:
                    // holes of 4 and 6 vertices give 1..4 and 5..10.
                    nd[1] = 1;
                    nd1[1] = ndi[1];
                    if (nIn > 1)
                    {
                        for (j = 2; j <= nIn; j++)
                        {
                            nd[j] = nd1[j - 1] + 1;
                            nd1[j] = nd1[j - 1] + ndi[j];
                        }
                    }
                    // PolygonLabel receives the outer ring and the holes, and its xg/yg become the
                    // container's new label point.
                    PolygonLabel(np, ref xa, ref ya, nIn, ref nd, ref nd1, ref xin, ref
                        yin, out xg, out yg, ref xr, ref yr, ref zr, ref xd, ref yd, ref zd);

                    xPol[i] = xg;
                    yPol[i] = yg;
                    // The holes' zPol and aLegal totals are removed from the container's own
                    // values.
                    zPol[i] = zPol[i] - zb;
                    aLegal[i] = aLegal[i] - al;
                }
            }
        }

        /// <summary>
        /// Keeps the set-1 polygons that have no counterpart in set 2 and copies their name, label
        /// and areas into the outputs. Vertices are not copied. kPol returns how many were kept.
        /// </summary>
        public static void FindPolyCancel(int kPoly1, ref string[] sName1, ref double[] xLab1,
ref double[] yLab1, ref double[] arCalc1, ref double[] arLeg1, ref int[] kPol1, ref int[] kPol2,
ref double[] xPol1, ref double[] yPol1, int kPoly2, ref string[] sName2,
 ref double[] xLab2, ref double[] yLab2, ref double[] arCalc2, ref double[] arLeg2,
 ref int[] kPop1, ref int[] kPop2, ref double[] xPol2, ref double[] yPol2,
 out int kPol, ref string[] sName, ref double[] xLab, ref double[] yLab, ref double[] aCalc,
 ref double[] aLeg, ref double[] xa, ref double[] ya)
        {
            int i, j, i1, i2, np, in1, in2;
            double ad;
            kPol = 0;

            int bb = 999999;
            stringArray(sName1, ref bb);
            doubleArray(xLab1, ref bb);
            doubleArray(yLab1, ref bb);
            doubleArray(arCalc1, ref bb);
            doubleArray(arLeg1, ref bb);
            intArray(kPol1, ref bb);
            intArray(kPol2, ref bb);
            stringArray(sName2, ref bb);
            doubleArray(xLab2, ref bb);
            doubleArray(yLab2, ref bb);
            doubleArray(arCalc2, ref bb);
            doubleArray(arLeg2, ref bb);
            intArray(kPop1, ref bb);
            intArray(kPop2, ref bb);
            stringArray(sName, ref bb);
            doubleArray(xLab, ref bb);
            doubleArray(yLab, ref bb);
            doubleArray(aCalc, ref bb);
            doubleArray(aLeg, ref bb);
            if (kPoly1 > bb)
            {
                MessageBox.Show("Index array FindPolyCancel");
                return;
            }
            // The vertex arrays are checked against the last vertex index of set 1 only.
            int nPoly = kPol2[kPoly1];
            bb = 999999;
            doubleArray(xPol1, ref bb);
            doubleArray(yPol1, ref bb);
            doubleArray(xPol2, ref bb);
            doubleArray(yPol2, ref bb);
            doubleArray(xa, ref bb);
            doubleArray(ya, ref bb);
            if (nPoly > bb)
            {
                MessageBox.Show("Index array FindPolyCancel");
                return;
            }
            for (i = 1; i <= kPoly1; i++)
            {
                i1 = kPol1[i];
                i2 = kPol2[i];
                // Polygon i is copied into xa/ya from index 0, so np is the last index, as in_out
                // expects.
                np = -1;
                for (j = i1; j <= i2; j++)
                {
                    np++;
                    xa[np] = xPol1[j];
                    ya[np] = yPol1[j];
                }
                in2 = 0;
                for (j = 1; j <= kPoly2; j++)
                {
                    // A set-2 polygon is a candidate when its label point lies inside polygon i.
                    in1 = in_out(np, ref xa, ref ya, xLab2[j], yLab2[j]);
                    if (in1 > 0)
                    {
                        ad = Math.Abs(arCalc1[i] - arCalc2[j]);
                        // A match also needs the two calculated areas to differ by less than 0.02.
                        // For example, 10.005 and 10.02 match, and 10.00 and 10.03 do not.
                        if (ad < 0.02)
                        {
                            in2++;
                            break;
                        }
                    }
                }
                // A polygon is copied only when no set-2 label satisfied both tests.
                if (in2 <= 0)
                {
                    kPol = kPol + 1;
                    sName[kPol] = sName1[i];
                    xLab[kPol] = xLab1[i];
                    yLab[kPol] = yLab1[i];
                    aCalc[kPol] = arCalc1[i];
                    aLeg[kPol] = arLeg1[i];
                }
            }
        }
        /// <summary>
        /// Keeps each new polygon whose label lies inside outline x/y (last index k) and whose
        /// calculated area is strictly below arDat. The arrays are not passed by ref, but their
        /// elements are written, so the caller sees the copied entries.
        /// </summary>
        public static void NewInPrev(double arDat, int k, double[] x, double[] y, int kNew,
            string[] nameNew, double[] xLabNew, double[] yLabNew, double[] aCalcNew,
            double[] aLegNew, out int kPol, string[] namePol, double[] xLab, double[] yLab,
            double[] arCalc, double[] arLeg)
        {
            int i, j, kp;
            kp = 0;
            // kPol is set before the bound checks, so an early return reports 0.
            kPol = kp;
            int nn = 999999;
            stringArray(nameNew, ref nn);
            doubleArray(xLabNew, ref nn);
            doubleArray(yLabNew, ref nn);
            doubleArray(aCalcNew, ref nn);
            doubleArray(aLegNew, ref nn);
            stringArray(namePol, ref nn);
            doubleArray(xLab, ref nn);
            doubleArray(yLab, ref nn);
            doubleArray(arCalc, ref nn);
            doubleArray(arLeg, ref nn);
            if (kNew > nn)
            {
                MessageBox.Show("Index array NewInPrev");
                return;
            }
            nn = 999999;
            doubleArray(x, ref nn);
            doubleArray(y, ref nn);
            if (k > nn)
            {
                MessageBox.Show("Index array NewInPrev");
                return;
            }
            j = 0;
            for (i = 1; i <= kNew; i++)
            {
                j = in_out(k, ref x, ref y, xLabNew[i], yLabNew[i]);
                // Example with arDat = 50: an inside label with area 30 is kept, and areas of 50
                // or 60 are dropped.
                if (j > 0 && arDat > aCalcNew[i])
                {
                    kp = kp + 1;
                    namePol[kp] = nameNew[i];
                    xLab[kp] = xLabNew[i];
                    yLab[kp] = yLabNew[i];
                    arCalc[kp] = aCalcNew[i];
                    arLeg[kp] = aLegNew[i];
                }
            }
            kPol = kp;
        }


        /// <summary>
        /// Moves every line that reaches inside the selection (a polygon, or an arc when radSel
        /// &gt; 0) from xLine/yLine into xLinInt/yLinInt. The remaining lines are compacted in
        /// place, and kLine, kLine1, kLine2 and rRad are rewritten. nd, kpp, xa, ya, xd and yd are
        /// scratch.
        /// </summary>
        public static void LineInside(int kSel, ref double[] xSel, ref double[] ySel, ref double radSel,
        ref double xRadSel, ref double yRadSel, ref int kLine, ref double[] rRad, ref int[] kLine1, ref
        int[] kLine2, ref double[] xLine, ref double[] yLine, out int kLinInt, ref double[] rRadInt, ref
        int[] kLinInt1, ref int[] kLinInt2, ref double[] xLinInt, ref double[] yLinInt,
        ref double[] xa, ref double[] ya, ref int[] nd, ref int[] kpp, ref double[] xd, ref double[] yd)

        {
            int i, j, i1, i2, in1, i3, im;
            int kPar = 0;
            double pi = 3.1415926;
            double x = 0, xc = 0; double dl = 0;
            double vx, vy, s, hx, hy, xp, yp;
            int nf = 0, im1;
            // ad is the offset distance used to build the test outline from the selection.
            double d, ad = 0.1;

            kLinInt = 0;
            im = 0;
            dl = 0;
            int nn = 999999;
            doubleArray(rRad, ref nn);
            doubleArray(rRadInt, ref nn);
            intArray(kLine1, ref nn);
            intArray(kLine2, ref nn);
            intArray(kLinInt1, ref nn);
            intArray(kLinInt2, ref nn);
            intArray(nd, ref nn);
            intArray(kpp, ref nn);

            if (kLine > nn)
            {
                MessageBox.Show("Index array LineInside");
                return;
            }

            nn = 999999;
            i2 = kLine2[kLine];
            doubleArray(xLine, ref nn);
            doubleArray(yLine, ref nn);
            doubleArray(xLinInt, ref nn);
            doubleArray(yLinInt, ref nn);
            doubleArray(xa, ref nn);
            doubleArray(ya, ref nn);
            doubleArray(xd, ref nn);
            doubleArray(yd, ref nn);

            if (i2 > nn)
            {
                MessageBox.Show("Index array LineInside");
                return;
            }

            nn = 999999;
            doubleArray(xSel, ref nn);
            doubleArray(ySel, ref nn);

            if (kSel > nn)
            {
                MessageBox.Show("Index array LineInside");
                return;
            }

            i2 = 0;
            // For a straight-edged selection, the longest edge is used to find which side is the
            // interior. Edge i runs from vertex i-1 to vertex i.
            if (radSel == 0)
            {
                for (i = 1; i <= kSel; i++)
                {
                    vx = xSel[i] - xSel[i - 1];
                    vy = ySel[i] - ySel[i - 1];
                    s = Math.Sqrt(vx * vx + vy * vy);
                    if (s > dl)
                    {
                        dl = s;
                        im = i;
                    }
                }
                vx = xSel[im] - xSel[im - 1];
                vy = ySel[im] - ySel[im - 1];
                // The edge direction is brought into [0, 2π), and xc is that direction turned by a
                // quarter turn, wrapped into the same range.
                x = Math.Atan2(vy, vx);
                if (x < 0)
                    x = x + 2 * pi;
                xc = x + 0.5 * pi;
                if (xc >= 2 * pi)
                    xc = xc - 2 * pi;
                // The probe point lies a distance ad from the edge's midpoint along the
                // perpendicular. If in_out reports it outside, it is mirrored to the other side of
                // the edge.
                hx = 0.5 * (xSel[im] + xSel[im - 1]);
                hy = 0.5 * (ySel[im] + ySel[im - 1]);
                xp = hx + ad * Math.Cos(xc);
                yp = hy + ad * Math.Sin(xc);
                im = in_out(kSel, ref xSel, ref ySel, xp, yp);
                if (im == 0)
                {
                    xp = hx - ad * Math.Cos(xc);
                    yp = hy - ad * Math.Sin(xc);
                }
                // ParallelLine gets the interior probe point and the offset. Its xa/ya with kPar
                // form the outline used for every containment test below.
                ParallelLine(xp, yp, ad, kSel, ref xSel, ref ySel, out kPar, ref xa, ref ya);
            }
            if (radSel > 0)
            {
                // For an arc selection, the radius is reduced by ad before ParallelArcCircle
                // builds the test outline.
                d = radSel - ad;
                ParallelArcCircle(kSel, ref xSel, ref ySel, ref d, ref xRadSel,
                ref yRadSel, out kPar, ref xa, ref ya, out dl, out hx, out hy, ref xd, ref yd);
            }
            nf = 0;
            i2 = 0;
            for (i = 1; i <= kLine; i++)
            {
                i1 = kLine1[i];
                i3 = kLine2[i];
                im = 0;
                for (j = i1; j <= i3; j++)
                {
                    hx = xLine[j];
                    hy = yLine[j];
                    // A line counts as inside as soon as any one of its vertices is inside, and
                    // the whole line is then moved.
                    im = in_out(kPar, ref xa, ref ya, hx, hy);
                    if (im > 0)
                        break;
                }
                if (im == 0)
                {
                    in1 = i3 - i1;
                    // A two-point line with both ends outside is also tested at its midpoint,
                    // which catches a segment that crosses the outline.
                    if (in1 == 1)
                    {
                        hx = 0.5 * (xLine[i1] + xLine[i3]);
                        hy = 0.5 * (yLine[i1] + yLine[i3]);
                        im = in_out(kPar, ref xa, ref ya, hx, hy);
                    }
                }
                if (im > 0)
                {
                    // nd records the moved line numbers, so that the second pass can leave them
                    // out.
                    nf = nf + 1;
                    nd[nf] = i;
                    im1 = 0;
                    for (j = i1; j <= i3; j++)
                    {
                        i2 = i2 + 1;
                        im1++;
                        xLinInt[i2] = xLine[j];
                        yLinInt[i2] = yLine[j];
                    }
                    kLinInt = kLinInt + 1;
                    kpp[kLinInt] = im1;
                    rRadInt[kLinInt] = rRad[i];
                }
            }
            if (nf == 0)
                return;

            // This builds inclusive slices of xLinInt from the per-line counts in kpp. It must run
            // before kpp is reused for the remaining lines.
            kLinInt1[1] = 1;
            kLinInt2[1] = kpp[1];
            if (kLinInt > 0)
            {
                for (i = 2; i <= kLinInt; i++)
                {
                    kLinInt1[i] = kLinInt2[i - 1] + 1;
                    kLinInt2[i] = kLinInt2[i - 1] + kpp[i];
                }
            }

            i2 = 0;
            im = 0;
            // This compacts the lines that were not moved into the front of xLine/yLine. The write
            // position i2 never passes the read position j, so points are not overwritten before
            // they are read.
            for (i = 1; i <= kLine; i++)
            {
                im1 = 0;
                for (j = 1; j <= nf; j++)
                {
                    if (nd[j] == i)
                    {
                        im1++;
                        break;
                    }
                }
                if (im1 <= 0)
                {
                    i1 = kLine1[i];
                    i3 = kLine2[i];
                    im1 = 0;
                    for (j = i1; j <= i3; j++)
                    {
                        i2++;
                        im1++;
                        xLine[i2] = xLine[j];
                        yLine[i2] = yLine[j];
                    }
                    im++;
                    kpp[im] = im1;
                    rRad[im] = rRad[i];
                }
            }
            // kLine and its offsets now describe only the lines that stayed.
            kLine = im;
            kLine1[1] = 1;
            kLine2[1] = kpp[1];
            if (im > 1)
            {
                for (i = 2; i <= im; i++)
                {
                    kLine1[i] = kLine2[i - 1] + 1;
                    kLine2[i] = kLine2[i - 1] + kpp[i];
                }
            }
        }

        /// <summary>
        /// Removes every line whose start or end point does not meet an end point within tol,
        /// counting its own. Survivors are compacted in place in xLine, yLine and rRad, and k1/k2
        /// are rebuilt from the counts in kt. xd/yd are scratch.
        /// </summary>
        public static void CleanLineTopo(ref int kLine, ref int[] k1, ref int[] k2,
ref double[] rRad, ref double[] xLine, ref double[] yLine, ref int[] kt,
ref double[] xd, ref double[] yd, double tol)
        {
            // The matching distance is never smaller than 0.003.
            if (tol < 0.003)
                tol = 0.003;
            int i, j, i1, i2, im, k;
            double dx, dy, dd;

            int mm = 999999;
            intArray(k1, ref mm);
            intArray(k2, ref mm);
            intArray(kt, ref mm);
            doubleArray(rRad, ref mm);
            if (kLine > mm)
            {
                MessageBox.Show("Index array CleanLineTopo");
                return;
            }

            mm = 999999;
            i2 = k2[kLine];
            doubleArray(xLine, ref mm);
            doubleArray(yLine, ref mm);
            doubleArray(xd, ref mm);
            doubleArray(yd, ref mm);
            if (i2 > mm)
            {
                MessageBox.Show("Index array CleanLineTopo");
                return;
            }
            i2 = 0;
            j = 0;
            // This collects both end points of every line, so j ends at 2 × kLine.
            for (i = 1; i <= kLine; i++)
            {
                i1 = k1[i];
                k = k2[i];
                j++;
                xd[j] = xLine[i1];
                yd[j] = yLine[i1];
                j++;
                xd[j] = xLine[k];
                yd[j] = yLine[k];
            }
            im = 0;
            i2 = 0;
            for (i = 1; i <= kLine; i++)
            {
                i1 = k1[i];
                k = k2[i];
                int n1 = 0;
                // The point's own entry is always within tol, so a count of 2 or more means at
                // least one other end point meets it. A line whose start and end coincide also
                // reaches 2, so closed loops survive.
                for (int n0 = 1; n0 <= j; n0++)
                {
                    dx = xLine[i1] - xd[n0];
                    dy = yLine[i1] - yd[n0];
                    dd = Math.Sqrt(dx * dx + dy * dy);
                    if (dd < tol)
                        n1++;
                }
                // Example: a start at (0,0) with another line's end at (0,0.001) gives a count of
                // 2 and passes, while an isolated start gives 1 and the line is dropped.
                if (n1 >= 2)
                {
                    n1 = 0;
                    for (int n0 = 1; n0 <= j; n0++)
                    {
                        dx = xLine[k] - xd[n0];
                        dy = yLine[k] - yd[n0];
                        dd = Math.Sqrt(dx * dx + dy * dy);
                        if (dd < tol)
                            n1++;
                    }
                    // Only one pass is made. The counts use every original line, so a line that
                    // touched only dropped lines is still kept.
                    if (n1 >= 2)
                    {
                        im++;
                        rRad[im] = rRad[i];
                        int n3 = 0;
                        // In-place compaction: the write index i2 stays at or behind the read
                        // index n0.
                        for (int n0 = i1; n0 <= k; n0++)
                        {
                            i2++;
                            n3++;
                            xLine[i2] = xLine[n0];
                            yLine[i2] = yLine[n0];
                        }
                        kt[im] = n3;
                    }
                }
            }
            kLine = im;
            // When no line survives, the method returns before k1/k2 are rebuilt.
            if (im == 0)
                return;
            k1[1] = 1;
            k2[1] = kt[1];
            if (kLine > 1)
            {
                for (i = 2; i <= kLine; i++)
                {
                    k1[i] = k2[i - 1] + 1;
                    k2[i] = k2[i - 1] + kt[i];
                }
            }
        }


        /// <summary>
        /// Moves the polygons whose label lies inside the selection outline (points 0..kSel) into
        /// the Int outputs and compacts the remaining polygons in place. When at least one polygon
        /// moved, it then appends the selection itself as a new unnamed polygon.
        /// </summary>
        public static void PolyInside(int kSel, ref double[] xSel, ref double[] ySel,
        ref int kPoly, ref string[] namePol, ref double[] xLab, ref double[] yLab,
        ref double[] arCalc, ref double[] arLeg, ref int[] kPol1, ref int[] kPol2,
        ref double[] xPol, ref double[] yPol, out int kPolInt, ref string[] nameCanc,
        ref double[] xInt, ref double[] yInt, ref double[] arIntCalc, ref double[] arIntLeg,
        ref int[] kInt1, ref int[] kInt2, ref double[] xPolInt, ref double[] yPolInt, ref int[] nd, ref int[] kpp)
        {
            int i, j, i1, i2, in1, in2, np, nf, kk;
            double sx, sxx, cx, cy;
            kPolInt = 0;
            nf = 0;
            np = 0;

            int mm = 999999;
            doubleArray(xSel, ref mm);
            doubleArray(ySel, ref mm);
            if (kSel > mm)
            {
                MessageBox.Show("Index array PolyInside");
                return;
            }

            mm = 999999;
            stringArray(namePol, ref mm);
            doubleArray(xLab, ref mm);
            doubleArray(yLab, ref mm);
            doubleArray(arCalc, ref mm);
            doubleArray(arLeg, ref mm);
            intArray(kPol1, ref mm);
            intArray(kPol2, ref mm);
            stringArray(nameCanc, ref mm);
            doubleArray(xInt, ref mm);
            doubleArray(yInt, ref mm);
            doubleArray(arIntCalc, ref mm);
            doubleArray(arIntLeg, ref mm);
            intArray(kInt1, ref mm);
            intArray(kInt2, ref mm);
            intArray(nd, ref mm);
            intArray(kpp, ref mm);
            if (kPoly > mm)
            {
                MessageBox.Show("Index array PolyInside");
                return;
            }

            i2 = kPol2[kPoly];
            mm = 999999;
            doubleArray(xPol, ref mm);
            doubleArray(yPol, ref mm);
            doubleArray(xPolInt, ref mm);
            doubleArray(yPolInt, ref mm);
            if (i2 > mm)
            {
                MessageBox.Show("Index array PolyInside");
                return;
            }
            i2 = 0;
            // The selection's kSel + 1 points are copied into xInt/yInt from index 1, so i2 ends
            // as the point count.
            for (i = 0; i <= kSel; i++)
            {
                i2++;
                xInt[i2] = xSel[i];
                yInt[i2] = ySel[i];
            }
            // PolyLabel1 and PolyArea1 give the new polygon's label (cx, cy) and calculated area
            // (sx). They must run before xInt, yInt, xPolInt and arIntCalc are overwritten by the
            // loop below.
            PolyLabel1(i2, ref xInt, ref yInt, ref xPolInt, ref yPolInt, ref arIntCalc,
                out cx, out cy);
            PolyArea1(i2, xInt, yInt, out sx);

            np = 0;
            for (i = 1; i <= kPoly; i++)
            {
                i1 = kPol1[i];
                i2 = kPol2[i];
                // Whether a polygon is inside is decided by its label point alone, not by its
                // vertices.
                in1 = in_out(kSel, ref xSel, ref ySel, xLab[i], yLab[i]);
                if (in1 > 0)
                {
                    nf++;
                    nd[nf] = i;
                    in2 = 0;
                    for (j = i1; j <= i2; j++)
                    {
                        np++;
                        in2++;
                        xPolInt[np] = xPol[j];
                        yPolInt[np] = yPol[j];
                    }
                    kPolInt = kPolInt + 1;
                    kpp[kPolInt] = in2;
                    nameCanc[kPolInt] = namePol[i];
                    xInt[kPolInt] = xLab[i];
                    yInt[kPolInt] = yLab[i];
                    arIntCalc[kPolInt] = arCalc[i];
                    arIntLeg[kPolInt] = arLeg[i];
                }
            }
            // This builds inclusive vertex slices of xPolInt from kpp, before kpp is reused for
            // the kept polygons.
            if (kPolInt > 0)
            {
                kInt1[1] = 1;
                kInt2[1] = kpp[1];
                if (kPolInt > 1)
                {
                    for (i = 2; i <= kPolInt; i++)
                    {
                        kInt1[i] = kInt2[i - 1] + 1;
                        kInt2[i] = kInt2[i - 1] + kpp[i];
                    }
                }
            }

            // With nothing moved, the polygon set stays as it was and the selection is not
            // appended.
            if (nf > 0)
            {
                np = 0;
                kk = 0;
                for (i = 1; i <= kPoly; i++)
                {
                    in1 = 0;
                    for (j = 1; j <= nf; j++)
                    {
                        if (nd[j] == i)
                        {
                            in1++;
                            break;
                        }
                    }
                    if (in1 <= 0)
                    {
                        i1 = kPol1[i];
                        i2 = kPol2[i];
                        in2 = 0;
                        for (j = i1; j <= i2; j++)
                        {
                            np++;
                            in2++;
                            // In-place compaction: np never passes j, so earlier kept vertices do
                            // not overwrite unread ones.
                            xPol[np] = xPol[j];
                            yPol[np] = yPol[j];
                        }
                        kk++;
                        namePol[kk] = namePol[i];
                        xLab[kk] = xLab[i];
                        yLab[kk] = yLab[i];
                        arCalc[kk] = arCalc[i];
                        arLeg[kk] = arLeg[i];
                        kpp[kk] = in2;
                    }
                }
                kPoly = kk;
                if (kk > 0)
                {
                    kPol1[1] = 1;
                    kPol2[1] = kpp[1];
                    if (kk > 1)
                    {
                        for (i = 2; i <= kk; i++)
                        {
                            kPol1[i] = kPol2[i - 1] + 1;
                            kPol2[i] = kPol2[i - 1] + kpp[i];
                        }
                    }
                }

                // The new polygon's legal area is the sum of the legal areas of the polygons it
                // replaces.
                sxx = 0;
                if (kPolInt > 0)
                {
                    for (i = 1; i <= kPolInt; i++)
                    {
                        sxx = sxx + arIntLeg[i];
                    }
                }

                // The selection's vertices are appended after the last kept vertex.
                i2 = kPol2[kPoly];
                in2 = 0;
                for (i = 0; i <= kSel; i++)
                {
                    in2++;
                    i2++;
                    xPol[i2] = xSel[i];
                    yPol[i2] = ySel[i];
                }
                // The selection becomes the last polygon. Its label and calculated area come from
                // PolyLabel1 and PolyArea1, and its name is empty.
                kPoly = kPoly + 1;
                kPol1[kPoly] = kPol2[kPoly - 1] + 1;
                kPol2[kPoly] = kPol2[kPoly - 1] + in2;
                namePol[kPoly] = string.Empty;
                xLab[kPoly] = cx;
                yLab[kPoly] = cy;
                arCalc[kPoly] = sx;
                arLeg[kPoly] = sxx;
            }
        }


    }
}
