/*
 * Works on line sets stored as inclusive point ranges k1[i]..k2[i] in shared x/y coordinate
 * arrays, each with a radius where zero or less marks a straight polyline and a positive value an
 * arc. Set numbers start at 1, and packed sets are described by per-set point counts turned into
 * prefix ranges. SelectLine picks the set nearest a point and grows it into a chain: a straight
 * set becomes its chord across the fill contour joined with sets lying on that chord, and an arc
 * is joined with arcs of matching radius and centre. BoundLine keeps contour sides that no other
 * set duplicates as boundaries, BoundDelete removes sets matching those boundaries, LineTopoline
 * splits sets at grid points, and NodeTopology collects nodes. Each method floors tol at 0.003
 * (NodeTopology excepted) and first checks its counts against array bounds through
 * doubleArray/intArray, showing a message and returning when a count is out of range.
 */
using System;
using System.Windows.Forms;


namespace GeneralDll { public partial class SurveyGeometry
{
    /// <summary>
    /// Picks the line set nearest to (xx, yy), returns it as a chain in xp/yp at indices 0..kp,
    /// then grows it according to its radius. xr, yr and dr serve as scratch buffers and are
    /// overwritten. On an early return kp, rd, xrd and yrd stay 0.
    /// </summary>
    public static void SelectLine(double xx, double yy, int kPar, ref double[] xPar, ref double[] yPar, int kLine, ref int[] k1, ref int[] k2, ref double[] Rad,
                                  ref double[] x, ref double[] y, out double rd, out double xrd, out double yrd, out int kp, ref double[] xp, ref double[] yp,
                                  double tol, ref double[] xr, ref double[] yr, ref double[] dr)
    {
        // Ищет совокупность линий ближайшую к точке с координатами xx,yy
        //и формирует новую совокупность линий.
        //Входные параметры:
        //xx (double) - x- координата точки.
        //yy (double) -y -координата точки.
        //kPar (int) - количество координатных пар в параметрическом представлении контура заполнения.
        //xPar - массив х- координат точек параметрического представления контура заполенения.
        //yPar - массив у- координат точек параметрического представления контура заполенения.
        //kLine(int) – количество совокупностей линий.
        //k1 - равенства с номером x начальной и с k2 конечной точкой совок.линий.
        //Rad - радиус(если 0) дуги совокупности линий их дуг и сопряжений.

        //Выходные параметры:
        //rd (double) - радиус указанной можества линий.
        //kp (int) – количество координатных пар(точек) цепочки выделенных линий.
        //xp – массив х- координат точек цепочки выделенных линий.
        //yp – массив у- координат точек цепочки выделенных линий.

        int i, j, k, l, m, n, a, b, c, e;
        int kmin, kminr;
        double smin, sminr;
        double x0, y0, dx, dy, h, teta;
        double teta0, s0, sa, sb, ac, ad, ag2, ar;
        // Holds set numbers from slot 1 on. In the straight stage it lists candidate sets, negated
        // once joined. In the arc stage it lists the sets already in the chain.
        int[] ap = new int[100];

        // teta0 approximates pi, and the angles below are kept in [0, 2*teta0).
        teta0 = 3.1415926;
        kp = 0;
        kmin = 0;
        m = 0;
        n = 0;
        kminr = i = j = k = l = 0;
        a = b = c = e = 0;
        smin = sminr = s0 = sa = sb = 0;
        x0 = y0 = dx = dy = rd = teta = 0;
        h = ac = ad = 0;
        xrd = yrd = 0;

        ag2 = ar = 0;

        // tol is never below 0.003, so endpoint matching always allows at least that gap.
        if (tol < 0.003) tol = 0.003;

        Cursor.Current = Cursors.WaitCursor;

        // nt starts at 999999 and is passed by reference through each array check. kPar is then
        // compared with the bound those calls leave in nt.
        int nt = 999999;
        doubleArray(xPar, ref nt);
        doubleArray(yPar, ref nt);
        doubleArray(x, ref nt);
        doubleArray(y, ref nt);
        doubleArray(xp, ref nt);
        doubleArray(yp, ref nt);
        doubleArray(xr, ref nt);
        doubleArray(yr, ref nt);
        doubleArray(dr, ref nt);

        if (kPar > nt)
        {
            MessageBox.Show("Index array SelectLine");
            return;
        }

        // The per-set arrays get their own bound, which is checked against kLine.
        nt = 999999;
        intArray(k1, ref nt);
        intArray(k2, ref nt);
        doubleArray(Rad, ref nt);

        if (kLine > nt)
        {
            MessageBox.Show("Index array SelectLine");
            return;
        }

        // Large sentinels, so the first real distance always replaces them. Separate minima are
        // kept for straight sets (smin) and arcs (sminr).
        smin = 9.9999999e6;
        sminr = 9.9999999e6;

        //Выбирается ближайшая к точке совокупность линий или дуга.

        for (i = 1; i <= kLine; i++)
        {
            a = k1[i];
            b = k2[i];
            // Straight sets are measured segment by segment. Only segments for which DistPnt
            // reports k > 0 compete, with h taken as the distance.
            if (Rad[i] <= 0)
            {
                for (j = (a + 1); j <= b; j++)
                {
                    DistPnt(xx, yy, x[j - 1], y[j - 1], x[j], y[j], out h, out k, out x0, out y0);
                    if (k > 0 && smin > h)
                    {
                        smin = h;
                        kmin = i;
                    }
                }
            }
            // Arcs are measured by the straight distance from the point to each of their vertices,
            // not to the segments between them.
            if (Rad[i] > 0)
            {
                for (j = a; j <= b; j++)
                {
                    dx = x[j] - xx;
                    dy = y[j] - yy;
                    h = Math.Sqrt(dx * dx + dy * dy);
                    if (sminr > h)
                    {
                        sminr = h;
                        kminr = i;
                    }
                }
            }
        }

        //Выбирается ближайшая к точке xx,yy совокупность линий или дуга.
        if (smin < sminr) n = kmin;
        // A tie leaves n at 0, and the method then returns with kp = 0. This includes the case
        // where no set gave a candidate and both minima remain 9.9999999e6.
        if (sminr < smin) n = kminr;
        if (n <= 0) return;

        //Параметры ближайшей совокупности линий.
        m = n;
        // m keeps the chosen set number, and the arc stage stores it in ap[1] so the set is not
        // joined to itself.
        a = k1[n];
        b = k2[n];
        // A zero rd runs the chord stage below and a positive rd the arc stage. A negative rd runs
        // neither, leaving xp/yp as the raw chosen set.
        rd = Rad[n];


        //Выделение цепочки ближайшей совокупности линий или дуги.
        k = -1;
        // Copies the chosen set into xp/yp from index 0, so kp ends as the last index, one less
        // than the point count. For example, a set with points 5..9 gives kp = 4.
        for (i = a; i <= b; i++)
        {
            k = k + 1;
            xp[k] = x[i];
            yp[k] = y[i];
        }

        kp = k;

        /* Поиск границ контура заполнения*/
        sa = 9.9999999e6;
        // Bounding box of the fill contour (points 0..kPar): sa/sb are the minima and ac/ad the
        // maxima. Its diagonal s0 is long enough that a line of half-length s0 through a point
        // inside the box reaches past the box in both directions.
        sb = 9.9999999e6;
        ac = -9.9999999e6;
        ad = -9.9999999e6;

        for (i = 0; i <= kPar; i++)
        {
            if (xPar[i] < sa) sa = xPar[i];
            if (xPar[i] > ac) ac = xPar[i];
            if (yPar[i] < sb) sb = yPar[i];
            if (yPar[i] > ad) ad = yPar[i];
        }
        dx = ac - sa;
        dy = ad - sb;
        s0 = Math.Sqrt(dx * dx + dy * dy);



        //Ближайшая линия - отрезок: продление его до контура заполнения
        //и сращение хорд, лежащих на полученной линии.
        if (rd == 0)
        {
            // Midpoint and direction of the chosen chain. teta is moved from Atan2's (-pi, pi]
            // into [0, 2*teta0); for example, a chain running straight down (dx = 0, dy = -1)
            // gives -pi/2, which is stored as about 3*pi/2.
            xx = 0.5 * (xp[0] + xp[kp]);
            yy = 0.5 * (yp[0] + yp[kp]);
            dx = xp[kp] - xp[0];
            dy = yp[kp] - yp[0];
            teta = Math.Atan2(dy, dx);
            if (teta < 0) teta += 2 * teta0;
            // ag2 is the normal direction. A test point 0.01 to that side is checked with in_out,
            // and if the result is 0 the point is moved to the opposite side.
            ag2 = teta + 0.5 * teta0;
            if (ag2 >= 2 * teta0) ag2 -= 2 * teta0;
            x0 = xx + 0.01 * Math.Cos(ag2);
            y0 = yy + 0.01 * Math.Sin(ag2);
            k = in_out(kPar, ref xPar, ref yPar, x0, y0);
            if (k == 0)
            {
                ag2 -= teta0;
                if (ag2 < 0) ag2 += 2 * teta0;
                x0 = xx + 0.01 * Math.Cos(ag2);
                y0 = yy + 0.01 * Math.Sin(ag2);
                k = in_out(kPar, ref xPar, ref yPar, x0, y0);
            }
            // sa, sb, ac and ad are reused here to hold the ends of a segment of length 2*s0
            // through x0,y0 along teta.
            sa = x0 - s0 * Math.Cos(teta);
            sb = y0 - s0 * Math.Sin(teta);
            ac = x0 + s0 * Math.Cos(teta);
            ad = y0 + s0 * Math.Sin(teta);
            k = 0;
            // Each contour edge (i-1, i) is intersected with that long segment through TwoLine
            // with c = 1. A result other than (0, 0) counts as a crossing and is stored from index
            // 1 in xr/yr, with its distance from (sa, sb) in dr.
            for (i = 1; i <= kPar; i++)
            {
                c = 1;
                TwoLine(sa, sb, xPar[i - 1], yPar[i - 1], ac, ad, xPar[i], yPar[i], out xx, out yy, c);
                if (xx != 0 || yy != 0)
                {
                    k = k + 1;
                    xr[k] = xx;
                    yr[k] = yy;
                    dx = xx - sa;
                    dy = yy - sb;
                    dr[k] = Math.Sqrt(dx * dx + dy * dy);
                }
            }
            // With fewer than two crossings, the long segment itself becomes the two-point chain.
            if (k < 2)
            {
                kp = 1;
                xp[0] = sa;
                yp[0] = sb;
                xp[1] = ac;
                yp[1] = ad;
            }
            if (k > 1)
            {
                // An odd crossing count is made even by dropping the last crossing found, before
                // sorting; for example, 5 crossings leave 4.
                j = k / 2;
                m = k - 2 * j;
                if (m > 0) k = k - 1;
                // Exchange sort of the crossings by increasing distance from (sa, sb), moving xr,
                // yr and dr together.
                for (i = 1; i < k; i++)
                {
                    m = i + 1;
                    for (j = m; j <= k; j++)
                    {
                        if (dr[i] > dr[j])
                        {
                            xx = xr[i];
                            yy = yr[i];
                            h = dr[i];
                            xr[i] = xr[j];
                            yr[i] = yr[j];
                            dr[i] = dr[j];
                            xr[j] = xx;
                            yr[j] = yy;
                            dr[j] = h;
                        }
                    }
                }
                // Consecutive sorted crossings bound pieces of the long segment. The first pair
                // for which DistPnt reports c > 0 for the test point x0,y0 becomes the chain.
                for (i = 2; i <= k; i++)
                {
                    DistPnt(x0, y0, xr[i - 1], yr[i - 1], xr[i], yr[i], out h, out c, out xx, out yy);
                    if (c > 0)
                    {
                        kp = 1;
                        xp[0] = xr[i - 1];
                        yp[0] = yr[i - 1];
                        xp[1] = xr[i];
                        yp[1] = yr[i];
                        break;
                    }
                }
            }

            /* Выявление ближайшей хорды */
            m = 0;
            // Collects straight sets lying on the chord. A set qualifies when the midpoint of its
            // two end points is within 0.15 of segment xp[0]-xp[1] and DistPnt reports c > 0. The
            // limit 0.15 is fixed and does not follow tol.
            for (i = 1; i <= kLine; i++)
            {
                if (Rad[i] <= 0)
                {
                    a = k1[i];
                    b = k2[i];
                    x0 = 0.5 * (x[a] + x[b]);
                    y0 = 0.5 * (y[a] + y[b]);
                    DistPnt(x0, y0, xp[0], yp[0], xp[1], yp[1], out h, out c, out xx, out yy);
                    if (c > 0 && h < 0.15)
                    {
                        m = m + 1;
                        ap[m] = i;
                    }
                }
            }
            // When exactly one set lies on the chord, the chain is replaced by just that set's two
            // end points.
            if (m == 1)
            {
                j = ap[1];
                a = k1[j];
                b = k2[j];
                kp = 1;
                xp[0] = x[a];
                yp[0] = y[a];
                xp[1] = x[b];
                yp[1] = y[b];
            }
            if (m > 1)
            {
                // With several sets on the chord, the chain restarts from kmin, the nearest
                // straight set found earlier, and that set's entry in ap is negated to mark it
                // used.
                a = k1[kmin];
                b = k2[kmin];
                k = -1;
                for (i = a; i <= b; i++)
                {
                    k = k + 1;
                    xp[k] = x[i];
                    yp[k] = y[i];
                }
                kp = k;
                for (i = 1; i <= m; i++)
                {
                    if (ap[i] == kmin)
                    {
                        ap[i] = -kmin;
                        break;
                    }
                }
                // Runs up to m passes. Each pass tries every entry with ap[j] >= 0 against both
                // chain ends, so a set reachable only through another is attached in a later pass.
                for (i = 1; i <= m; i++)
                {
                    n = 0;
                    for (j = 1; j <= m; j++)
                    {
                        if (ap[j] >= 0)
                        {
                            k = ap[j];
                            a = k1[k];
                            b = k2[k];
                            dx = xp[0] - x[a];
                            dy = yp[0] - y[a];
                            s0 = Math.Sqrt(dx * dx + dy * dy);
                            // Chain start meets the set's start: the chain is reversed into xr/yr
                            // and the set follows from its second point, so the shared point
                            // appears once. For example, chain P0..P2 and set Q0..Q3 with P0 = Q0
                            // give P2,P1,P0,Q1,Q2,Q3 and kp = 5.
                            if (s0 < tol)
                            {
                                k = -1;
                                e = kp + 1;
                                for (l = 0; l <= kp; l++)
                                {
                                    e = e - 1;
                                    k = k + 1;
                                    xr[k] = xp[e];
                                    yr[k] = yp[e];
                                }
                                for (l = a + 1; l <= b; l++)
                                {
                                    k = k + 1;
                                    xr[k] = x[l];
                                    yr[k] = y[l];
                                }
                                kp = k;
                                for (l = 0; l <= kp; l++)
                                {
                                    xp[l] = xr[l];
                                    yp[l] = yr[l];
                                }
                                n = n + 1;
                                // A joined entry becomes -j, which is negative for every j from 1,
                                // so later passes skip it.
                                ap[j] = -j;
                            }
                            else
                            {
                                // Chain start meets the set's end: the whole set comes first, then
                                // the chain from its second point.
                                dx = xp[0] - x[b];
                                dy = yp[0] - y[b];
                                s0 = Math.Sqrt(dx * dx + dy * dy);
                                if (s0 < tol)
                                {
                                    k = -1;
                                    for (l = a; l <= b; l++)
                                    {
                                        k = k + 1;
                                        xr[k] = x[l];
                                        yr[k] = y[l];
                                    }
                                    for (l = 1; l <= kp; l++)
                                    {
                                        k = k + 1;
                                        xr[k] = xp[l];
                                        yr[k] = yp[l];
                                    }
                                    kp = k;
                                    for (l = 0; l <= kp; l++)
                                    {
                                        xp[l] = xr[l];
                                        yp[l] = yr[l];
                                    }
                                    n = n + 1;
                                    ap[j] = -j;
                                }
                                else
                                {
                                    // Chain end meets the set's start: the set is appended in
                                    // place from its second point, with no scratch copy.
                                    dx = xp[kp] - x[a];
                                    dy = yp[kp] - y[a];
                                    s0 = Math.Sqrt(dx * dx + dy * dy);
                                    if (s0 < tol)
                                    {
                                        for (k = a + 1; k <= b; k++)
                                        {
                                            kp = kp + 1;
                                            xp[kp] = x[k];
                                            yp[kp] = y[k];
                                        }
                                        n = n + 1;
                                        ap[j] = -j;
                                    }
                                    else
                                    {
                                        // Chain end meets the set's end: the set is appended
                                        // backwards, from its second-to-last point down to its
                                        // first.
                                        dx = xp[kp] - x[b];
                                        dy = yp[kp] - y[b];
                                        s0 = Math.Sqrt(dx * dx + dy * dy);
                                        if (s0 < tol)
                                        {
                                            e = b;
                                            for (l = a + 1; l <= b; l++)
                                            {
                                                e = e - 1;
                                                kp = kp + 1;
                                                xp[kp] = x[e];
                                                yp[kp] = y[e];
                                            }
                                            n = n + 1;
                                            ap[j] = -j;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A pass that joined nothing ends the merge.
                    if (n == 0) break;
                }
            }
        }




        /* Сращение дуг с общим центром и радиусом. */

        if (rd > 0)
        {
            // GetCentre gives the centre of the chosen arc from its points and radius. It is kept
            // in xrd,yrd as the reference for every candidate centre.
            GetCentre(kp, ref xp, ref yp, rd, out x0, out y0);
            xrd = x0;
            yrd = y0;
            // ap[1..l] lists the sets already in the chain, starting with the chosen set m, so no
            // set is joined twice.
            l = 1;
            ap[l] = m;
            // Runs up to kLine passes over all sets, and returns as soon as a pass joins nothing.
            for (i = 1; i <= kLine; i++)
            {
                n = 0;
                for (j = 1; j <= kLine; j++)
                {
                    k = 0;
                    for (e = 1; e <= l; e++)
                    {
                        if (ap[e] == j)
                        {
                            k++;
                            break;
                        }
                    }
                    if (k <= 0)
                    {
                        // A candidate needs a radius within 0.015 of rd. Its centre, computed from
                        // a copy in xr/yr, must also lie within 0.1 of xrd,yrd. Both limits are
                        // fixed and do not follow tol.
                        ar = Rad[j] - rd;
                        if (Math.Abs(ar) <= 0.015)
                        {


                            a = k1[j];
                            b = k2[j];
                            k = -1;
                            for (m = a; m <= b; m++)
                            {
                                k = k + 1;
                                xr[k] = x[m];
                                yr[k] = y[m];
                            }
                            // k is the last index of the copy, matching how the chain's own centre
                            // was taken with kp.
                            GetCentre(k, ref xr, ref yr, Rad[j], out x0, out y0);


                            dx = xrd - x0;
                            dy = yrd - y0;
                            s0 = Math.Sqrt(dx * dx + dy * dy);
                            if (s0 <= 0.1000)
                            {

                                // Uses the same four end-to-end joins as the straight stage: chain
                                // start against the set's start, then its end, then chain end
                                // against both. A joined set is added to ap.
                                dx = xp[0] - x[a];
                                dy = yp[0] - y[a];
                                s0 = Math.Sqrt(dx * dx + dy * dy);
                                if (s0 < tol)
                                {
                                    k = -1;
                                    e = kp + 1;
                                    for (m = 0; m <= kp; m++)
                                    {
                                        e = e - 1;
                                        k = k + 1;
                                        xr[k] = xp[e];
                                        yr[k] = yp[e];
                                    }
                                    for (m = a + 1; m <= b; m++)
                                    {
                                        k = k + 1;
                                        xr[k] = x[m];
                                        yr[k] = y[m];
                                    }
                                    kp = k;
                                    for (m = 0; m <= kp; m++)
                                    {
                                        xp[m] = xr[m];
                                        yp[m] = yr[m];
                                    }
                                    n = n + 1;
                                    l = l + 1;
                                    ap[l] = j;
                                }
                                else
                                {
                                    dx = xp[0] - x[b];
                                    dy = yp[0] - y[b];
                                    s0 = Math.Sqrt(dx * dx + dy * dy);

                                    if (s0 < tol)
                                    {
                                        k = -1;
                                        for (m = a; m <= b; m++)
                                        {
                                            k = k + 1;
                                            xr[k] = x[m];
                                            yr[k] = y[m];
                                        }
                                        for (m = 1; m <= kp; m++)
                                        {
                                            k = k + 1;
                                            xr[k] = xp[m];
                                            yr[k] = yp[m];
                                        }
                                        kp = k;
                                        for (m = 0; m <= kp; m++)
                                        {
                                            xp[m] = xr[m];
                                            yp[m] = yr[m];
                                        }
                                        n = n + 1;
                                        l = l + 1;
                                        ap[l] = j;
                                    }
                                    else
                                    {
                                        dx = xp[kp] - x[a];
                                        dy = yp[kp] - y[a];
                                        s0 = Math.Sqrt(dx * dx + dy * dy);
                                        if (s0 < tol)
                                        {
                                            for (m = a + 1; m <= b; m++)
                                            {
                                                kp = kp + 1;
                                                xp[kp] = x[m];
                                                yp[kp] = y[m];
                                            }
                                            n = n + 1;
                                            l = l + 1;
                                            ap[l] = j;
                                        }
                                        else
                                        {
                                            dx = xp[kp] - x[b];
                                            dy = yp[kp] - y[b];
                                            s0 = Math.Sqrt(dx * dx + dy * dy);
                                            if (s0 < tol)
                                            {
                                                e = b;
                                                for (m = a + 1; m <= b; m++)
                                                {
                                                    e = e - 1;
                                                    kp = kp + 1;
                                                    xp[kp] = x[e];
                                                    yp[kp] = y[e];
                                                }
                                                n = n + 1;
                                                l = l + 1;
                                                ap[l] = j;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only when a full pass over all sets added nothing.
                if (n == 0) return;

            }
        }

    }





    /// <summary>
    /// Builds boundaries from the first kSide line sets. A side is kept only when no other set has
    /// the same point count, an exactly equal radius and an end-point midpoint within tol. Kept
    /// sides are copied into xBnd/yBnd from index 1, with radius in radBnd and point count in kb.
    /// kb1/kb2 then give each boundary's point range.
    /// </summary>
    public static void BoundLine(int kSide, int kLine, ref double[] radLine, ref int[] k1, ref int[] k2, ref double[] x, ref double[] y,
                                 out int kBnd, ref double[] radBnd, ref int[] kb1, ref int[] kb2, ref double[] xBnd, ref double[] yBnd, ref int[] kb, double tol)
    {
        //Выявляет множество замкнутых контуров разрабатываемой области

        //Входные:
        //kSide (int) - количество пар координат в параметрическом файле.
        //kLine  (int) - количество линий или дуг заполняемого контура.
        //radLine - радиусы дуг параметрического файла.
        //k1 - номера начальных точек в массиве x и y.
        //k2 - номера конечных точек в массиве x и y.
        //x -массив x-координат.
        //y -массив y-координат.

        // Выходные:
        //kBnd (int) - количество границ разрабатываемой области.
        //radBnd - радиусы дуг границ области.
        //kb1  - номер первой точки границы,облоадающей указанным радиусом.
        //kb2  - номер последней точки этой границы.
        //xBnd - x- координаты точек границ области.
        //yBnd - y- координаты точек границ области.
        //kb - количество пар точек в одной границе.

        //tol (double) - точность определения границ.

        int i, j, k, l, m, n, kb1m;
        // ka is the last index written in xBnd/yBnd, shared across all kept sides.
        int ka = 0, kou, kk;
        double x1, y1, x2, y2, dx, dy, s0;

        // kBnd stays 0 when a bound check fails, so the caller sees no boundaries.
        kBnd = 0;

        if (tol < 0.003) tol = 0.003;

        int nt = 999999;
        doubleArray(radLine, ref nt);
        intArray(k1, ref nt);
        intArray(k2, ref nt);

        if (kLine > nt)
        {
            MessageBox.Show("Index array BoundLine");
            return;
        }


        // k2[kLine] is used as the highest point index, which holds when sets are stored in
        // ascending ranges.
        k = k2[kLine];
        nt = 999999;
        doubleArray(x, ref nt);
        doubleArray(y, ref nt);
        doubleArray(xBnd, ref nt);
        doubleArray(yBnd, ref nt);

        if (k > nt)
        {
            MessageBox.Show("Index array BoundLine");
            return;
        }

        nt = 999999;
        doubleArray(radBnd, ref nt);
        intArray(kb, ref nt);
        intArray(kb1, ref nt);
        intArray(kb2, ref nt);

        // Each side is compared with every other set, not only with other sides, so overlap with
        // any line removes it.
        for (i = 1; i <= kLine; i++)
        {
            m = k1[i];
            l = k2[i];
            // Sets are matched by the midpoint of their two end points, their point count and
            // exact radius equality. A reversed copy of a set has the same midpoint and count, so
            // it also matches.
            x1 = 0.5 * (x[m] + x[l]);
            y1 = 0.5 * (y[m] + y[l]);
            kou = l - m + 1;
            k = 0;
            for (j = 1; j <= kLine; j++)
            {
                if (i != j)
                {
                    n = k1[j];
                    kb1m = k2[j];
                    x2 = 0.5 * (x[n] + x[kb1m]);
                    y2 = 0.5 * (y[n] + y[kb1m]);
                    kk = kb1m - n + 1;
                    if (kou == kk)
                    {
                        if (radLine[i] == radLine[j])
                        {
                            dx = x2 - x1;
                            dy = y2 - y1;
                            s0 = Math.Sqrt(dx * dx + dy * dy);
                            if (s0 < tol)
                            {
                                k++;
                                break;
                            }
                        }
                    }
                }
            }
            // Only sets numbered up to kSide can become boundaries; later sets serve only as
            // possible duplicates.
            if (i <= kSide && k == 0)
            {
                k = 0;
                for (j = m; j <= l; j++)
                {
                    k = k + 1;
                    ka = ka + 1;
                    xBnd[ka] = x[j];
                    yBnd[ka] = y[j];
                }
                kBnd = kBnd + 1;

                // nt here is the bound left by the checks on radBnd, kb, kb1 and kb2.
                if (kBnd > nt)
                {
                    MessageBox.Show("Index array BoundLine");
                    kBnd = 0;
                    return;
                }
                radBnd[kBnd] = radLine[i];
                kb[kBnd] = k;
            }
        }

        if (kBnd > 0)
        {
            // Boundaries are packed back to back from index 1. For example, kb = {3, 2} gives kb1
            // = {1, 4} and kb2 = {3, 5}.
            kb1[1] = 1;
            kb2[1] = kb[1];
            if (kBnd > 1)
            {
                for (i = 2; i <= kBnd; i++)
                {
                    kb1[i] = kb2[i - 1] + 1;
                    kb2[i] = kb2[i - 1] + kb[i];
                }
            }
        }
    }






    /// <summary>
    /// Removes every set that matches a boundary by the signature BoundLine uses: same point count,
    /// exactly equal radius and end-point midpoints within tol. x, y and radLine are compacted in
    /// place from index 1, and k1/k2 and kLine are rebuilt. kb is overwritten with the point counts
    /// of the kept sets.
    /// </summary>
    public static void BoundDelete(ref int kLine, ref double[] radLine, ref int[] k1, ref int[] k2, ref double[] x, ref double[] y,
                                  int kBnd, ref double[] radBnd, ref int[] kb1, ref int[] kb2, ref double[] xBnd, ref double[] yBnd, ref int[] kb, double tol)
    {
        double x1, x2, y1, y2, dx, dy, s0;
        int i, j, k, l, m, kb1m, k2m, kou, kk, ka, kpt, kNew;

        kou = 0;
        x1 = x2 = y1 = y2 = 0;
        dx = dy = s0 = 0;
        i = j = k = l = 0;
        m = kb1m = k2m = 0;
        ka = kou = kk = 0;
        kpt = kNew = 0;


        if (tol < 0.003) tol = 0.003;

        int nt = 999999;
        doubleArray(radLine, ref nt);
        intArray(k1, ref nt);
        intArray(k2, ref nt);

        if (kLine > nt)
        {
            MessageBox.Show("Index array BoundDelete");
            return;
        }
        // k2[kLine] serves as the highest point index for the x/y bound check.
        k = k2[kLine];

        nt = 999999;
        doubleArray(x, ref nt);
        doubleArray(y, ref nt);

        if (k > nt)
        {
            MessageBox.Show("Index array BoundDelete");
            return;
        }

        nt = 999999;
        doubleArray(radBnd, ref nt);
        intArray(kb, ref nt);
        intArray(kb1, ref nt);
        intArray(kb2, ref nt);

        if (kBnd > nt)
        {
            MessageBox.Show("Index array BoundDelete");
            return;
        }
        // kb2[kBnd] serves as the last boundary point index for the xBnd/yBnd check.
        k = kb2[kBnd];


        nt = 999999;
        doubleArray(xBnd, ref nt);
        doubleArray(yBnd, ref nt);

        if (k > nt)
        {
            MessageBox.Show("Index array BoundDelete");
            return;
        }


        k = 0;
        // Writing x, y and radLine in place works because the write indices kpt and kNew never
        // pass the read indices j and i, provided the sets occupy ascending ranges starting at 1.
        for (i = 1; i <= kLine; i++)
        {
            m = k1[i];
            l = k2[i];
            x1 = 0.5 * (x[m] + x[l]);
            y1 = 0.5 * (y[m] + y[l]);
            kou = l - m + 1;
            k = 0;
            // The inner loop stops at the first matching boundary, and a match is enough to drop
            // the set.
            for (j = 1; j <= kBnd; j++)
            {
                kb1m = kb1[j];
                k2m = kb2[j];
                x2 = 0.5 * (xBnd[kb1m] + xBnd[k2m]);
                y2 = 0.5 * (yBnd[kb1m] + yBnd[k2m]);
                kk = k2m - kb1m + 1;
                if (kou == kk)
                {
                    if (radLine[i] == radBnd[j])
                    {
                        dx = x2 - x1;
                        dy = y2 - y1;
                        s0 = Math.Sqrt(dx * dx + dy * dy);
                        if (s0 < tol)
                        {
                            k++;
                            break;
                        }
                    }
                }
            }
            // An unmatched set is copied down, and ka counts its points for its new kb entry.
            if (k <= 0)
            {
                ka = 0;
                for (j = m; j <= l; j++)
                {
                    ka++;
                    kpt++;
                    x[kpt] = x[j];
                    y[kpt] = y[j];
                }
                kNew = kNew + 1;
                radLine[kNew] = radLine[i];
                kb[kNew] = ka;
            }
        }
        // With no kept set, k1/k2 keep their old contents but kLine becomes 0.
        if (kNew > 0)
        {
            k1[1] = 1;
            k2[1] = kb[1];
            if (kNew > 1)
            {
                for (i = 2; i <= kNew; i++)
                {
                    k1[i] = k2[i - 1] + 1;
                    k2[i] = k2[i - 1] + kb[i];
                }
            }
        }
        kLine = kNew;
    }




    /// <summary>
    /// Splits line sets at grid points (xpn/ypn, indices 0..kPnt) into a new set list. The list is
    /// written to xLin2/yLin2 with radii rRad2, point counts ktt and ranges kt1/kt2. Straight sets
    /// become two-point segments between neighbouring distinct grid points; arcs are cut at
    /// vertices lying on grid points and keep their original vertices. The input sets are not
    /// written.
    /// </summary>
    public static void LineTopoline(Double tol, int kPnt, ref double[] xpn, ref double[] ypn, ref  int kLine1, ref double[] rRad1, ref int[] k1, ref int[] k2,
                                    ref double[] xLin1, ref double[] yLin1, out int kLine2, ref double[] rRad2, ref int[] kt1, ref int[] kt2,
                                    ref double[] xLin2, ref double[] yLin2, ref int[] ktt, ref int[] indx, ref double[] xd, ref double[] yd, ref double[] rd,
		                            StatusBarPanel panel1)
    {

        //Цена деления ближайшей сетки линий  tol - входной параметр
        //Количество точек пересечений с сеткой kPnt - входной параметр
        //Массивы координат точек пересечений  xpn, ypn - входные параметры
        //Выходные параметры kLine2, rRad2, kt1, kt2, xLin2, yLin2
        //Копируется не исходный нистр данных, а новый.

        int i, j, k, l, m, n, h, p, q, kk;
        // Holds 200 slots at first and is doubled while collecting hits along one straight set.
        int[] ap = new int[200];
        double t, yt, xz, yz;
        double[] ax = new double[200];
        double[] ay = new double[200];
        double xa, ya, xb, yb;
        double dx, dy, s0, s1, xz0, yz0;
        kLine2 = 0;


        t = yt = xz = yz = 0;
        n = m = i = j = k = l = 0;
        h = p = q = kk = 0;
        dx = dy = s0 = s1 = 0;
        xa = ya = xb = yb = 0;
        xz0 = yz0 = 0;

        if (tol < 0.003) tol = 0.003;

        // Grid points, per-set arrays and point arrays get separate bounds, each compared with its
        // own count.
        int jk = 999999;
        doubleArray(xpn, ref jk);
        doubleArray(ypn, ref jk);
        if (kPnt > jk)
        {
            MessageBox.Show("Index array LineTopoline");
            return;
        }

        jk = 999999;
        intArray(k1, ref jk);
        intArray(k2, ref jk);
        intArray(kt1, ref jk);
        intArray(kt2, ref jk);
        intArray(ktt, ref jk);
        intArray(indx, ref jk);
        doubleArray(rRad1, ref jk);
        doubleArray(rRad2, ref jk);
        if (kLine1 > jk)
        {
            MessageBox.Show("Index array LineTopoline");
            return;
        }

        jk = 999999;
        k = k2[kLine1];
        doubleArray(xLin1, ref jk);
        doubleArray(yLin1, ref jk);
        doubleArray(xLin2, ref jk);
        doubleArray(yLin2, ref jk);
        doubleArray(xd, ref jk);
        doubleArray(yd, ref jk);
        doubleArray(rd, ref jk);
        if (k > jk)
        {
            MessageBox.Show("Index array LineTopoline");
            return;
        }


        panel1.Text = "Wait...Line Divide";
        // k is the last index written in xLin2/yLin2, shared across all sets, so output points
        // start at index 1.
        k = 0;

        for (i = 1; i <= kLine1; i++)
        {
            panel1.Text = "Wait..Topology Lines =" + string.Format("{0}", kLine2);
            m = k1[i];
            l = k2[i];
            xa = xLin1[m];
            ya = yLin1[m];
            xb = xLin1[l];
            yb = yLin1[l];
            n = 0;
            // For a straight set, ax/ay[1] hold its start point and ap[kk] the vertex index of
            // each later hit.
            if (rRad1[i] == 0)
            {
                kk = 1;				//Создаем массив точек пересечения линии с сеткой
                ap[kk] = m;
                ax[1] = xa;
                ay[1] = ya;


                // A vertex counts as a hit when it lies within tol of any grid point, and the grid
                // point's coordinates are stored rather than the vertex's. A hit is added only
                // when its index exceeds ap[kk-1] by more than one.
                for (p = (m + 1); p <= l; p++)
                {
                    for (j = 0; j <= kPnt; j++)
                    {
                        dx = xLin1[p] - xpn[j];
                        dy = yLin1[p] - ypn[j];
                        s0 = Math.Sqrt(dx * dx + dy * dy);
                        if (s0 < tol)
                        {
                            h = p - ap[kk - 1];
                            if (h > 1)
                            {
                                kk = kk + 1;
                                // The arrays grow before ap[kk] is written, so index kk always
                                // falls inside them.
                                if (kk >= ap.Length)
                                {
                                    Array.Resize(ref ap, 2 * ap.Length);
                                    Array.Resize(ref ax, 2 * ax.Length);
                                    Array.Resize(ref ay, 2 * ay.Length);
                                }
                                ap[kk] = p;
                                ax[kk] = xpn[j];
                                ay[kk] = ypn[j];
                            }
                        }
                    }
                }

                // A set with no hit after its start produces no output.
                if (kk < 2) continue;


                // Refines each stretch between consecutive hits. The stretch start sits at index 1
                // with distance 0. Every grid point that DistPnt places on the stretch (l > 0 and
                // distance below tol) is gathered in xd/yd with its distance rd from the start,
                // and the stretch end is added last. m and l are reused as loop variables from
                // here on.
                for (q = 2; q <= kk; q++)//Создаем массив точек xd, yd, которые входят во фрагменты линии.
                //Определяем расстояние до точек m до точек xd, yd
                {
                    xz0 = ax[q - 1];
                    yz0 = ay[q - 1];
                    xz = ax[q];
                    yz = ay[q];
                    n = 1;
                    xd[1] = xz0;
                    yd[1] = yz0;
                    rd[1] = 0;
                    for (m = 0; m <= kPnt; m++)
                    {
                        DistPnt(xpn[m], ypn[m], xz0, yz0, xz, yz, out s1, out l, out t, out yt);
                        if (l > 0 && s1 < tol)
                        {
                            n++;
                            indx[n] = n;
                            xd[n] = xpn[m];
                            yd[n] = ypn[m];
                            dx = xpn[m] - xz0;
                            dy = ypn[m] - yz0;
                            rd[n] = Math.Sqrt(dx * dx + dy * dy);
                        }
                    }
                    n++;
                    indx[n] = n;
                    xd[n] = xz;
                    yd[n] = yz;
                    dx = xz - xz0;
                    dy = yz - yz0;
                    rd[n] = Math.Sqrt(dx * dx + dy * dy);
                    // n is always at least 2 here, since both the start and the end were added.
                    if (n >= 2)
                    {
                        // Exchange sort by distance from the stretch start.
                        for (l = 1; l < n; l++)
                        {   //Располагаем точки xd,yd в порядке удаления от точки  xz0,yz0
                            m = l + 1;
                            for (j = m; j <= n; j++)
                            {
                                if (rd[l] > rd[j])
                                {
                                    t = xd[l];
                                    yt = yd[l];
                                    s1 = rd[l];
                                    xd[l] = xd[j];
                                    yd[l] = yd[j];
                                    rd[l] = rd[j];
                                    xd[j] = t;
                                    yd[j] = yt;
                                    rd[j] = s1;
                                }
                            }
                        }
                        // Keeps a point only when its distance is strictly greater than the
                        // previous one, so points at equal distance collapse. For example, rd =
                        // {0, 2, 2, 5} keeps 0, 2 and 5, and n becomes 3.
                        j = 1; //Освобождаем массив xd, yd от дубликатов точек.
                        indx[j] = j;
                        for (m = 2; m <= n; m++)
                        {   //если m-я точка не равная пред=ыдущей присваиваем ей новый j-новый счетчик.
                            s1 = rd[m] - rd[m - 1];
                            if (s1 > 0)
                            {
                                j++;
                                indx[j] = j;
                                xd[j] = xd[m];
                                yd[j] = yd[m];
                                rd[j] = rd[m];
                            }
                        }
                        n = j;	//Число различных точек.
                        // A zero-length stretch collapses to one point here and adds nothing.
                        if (n >= 2)
                        {
                            // Each pair of neighbouring distinct points becomes its own two-point
                            // set with the source radius. For example, 3 distinct points add 2
                            // sets and 4 output points.
                            for (j = 2; j <= n; j++)
                            {
                                k++;
                                xLin2[k] = xd[j - 1];
                                yLin2[k] = yd[j - 1];
                                k++;
                                xLin2[k] = xd[j];
                                yLin2[k] = yd[j];
                                kLine2++;
                                rRad2[kLine2] = rRad1[i];
                                ktt[kLine2] = 2;
                            }
                        }
                    }
                }
            }


            // For an arc set, hits are kept as vertex indices in indx, starting with indx[1] = m,
            // and their grid points in xd/yd.
            if (rRad1[i] > 0)
            {
                panel1.Text = "Wait..Topology Lines =" + string.Format("{0}", kLine2);
                n = 1;
                indx[n] = m;
                xd[1] = xa;
                yd[1] = ya;
                for (p = (m + 1); p <= l; p++)
                {
                    for (j = 0; j <= kPnt; j++)
                    {
                        dx = xLin1[p] - xpn[j];
                        dy = yLin1[p] - ypn[j];
                        s0 = Math.Sqrt(dx * dx + dy * dy);
                        if (s0 < tol)
                        {
                            // Uses the same spacing rule as for straight sets, applied to
                            // indx[n-1].
                            h = p - indx[n - 1];
                            if (h > 1)
                            {
                                n++;
                                indx[n] = p;
                                xd[n] = xpn[j];
                                yd[n] = ypn[j];
                                dx = xpn[j] - xa;
                                dy = ypn[j] - ya;
                                rd[n] = Math.Sqrt(dx * dx + dy * dy);
                            }
                        }
                    }
                }
                // Without any hit, the arc's last vertex is added so the whole arc is emitted as
                // one piece.
                if (n < 2)
                {
                    n++;
                    indx[n] = l;
                    xd[n] = xb;
                    yd[n] = yb;
                }

                // Each piece between consecutive break vertices is kept only if its polyline
                // length reaches tol. The original vertices j..m are copied, so a piece repeats
                // its end vertex as the next piece's start.
                for (q = 2; q <= n; q++)
                {
                    j = indx[q - 1];
                    m = indx[q];
                    s1 = 0;
                    for (l = (j + 1); l <= m; l++)
                    {
                        dx = xLin1[l] - xLin1[l - 1];
                        dy = yLin1[l] - yLin1[l - 1];
                        s0 = Math.Sqrt(dx * dx + dy * dy);
                        s1 = s1 + s0;
                    }
                    if (s1 >= tol)
                    {
                        h = 0;
                        for (l = j; l <= m; l++)
                        {
                            k++;
                            h++;
                            xLin2[k] = xLin1[l];
                            yLin2[k] = yLin1[l];
                        }
                        kLine2++;
                        rRad2[kLine2] = rRad1[i];
                        ktt[kLine2] = h;
                    }
                }

            }
        }
        // kt1/kt2 are prefix ranges over ktt. For example, ktt = {2, 2, 5} gives kt1 = {1, 3, 5}
        // and kt2 = {2, 4, 9}.
        kt1[1] = 1;
        kt2[1] = ktt[1];
        if (kLine2 > 1)
        {
            for (i = 2; i <= kLine2; i++)
            {
                kt1[i] = kt2[i - 1] + 1;
                kt2[i] = kt2[i - 1] + ktt[i];
            }
        }
    }









    /// <summary>
    /// Builds a node list in xNode/yNode. NodeFirst, given xPnt/yPnt and the sets kt1/kt2 over
    /// xWork1/yWork1, supplies the first nodes. NodeTopo supplies further points in xPik/yPik,
    /// which are merged in while skipping any within tolerance of a node already listed. kNode is
    /// the final count and knd is the count NodeTopo reported.
    /// </summary>
    public static void NodeTopology(double tolerance, int kPnt, ref double[] xPnt, ref double[] yPnt, int kNew,
                                    ref int[] kt1, ref int[] kt2, ref double[] xWork1, ref double[] yWork1,
                                    out int kNode, ref double[] xNode, ref double[] yNode, ref  int[] nWork, ref  double[] xDop,
                                    ref double[] yDop, out int knd, ref double[] xPik, ref double[] yPik, StatusBarPanel panel1)
    {
        //Находит конечные точки линий и точки их пересечения.
        int i, j, k, l;
        double a, b, c;

        i = 0;
        j = 0;
        a = 0;
        b = 0;
        c = 0;
        knd = 0;
        kNode = 0;
        panel1.Text = "Wait...Node Topology";

        // Point, set, working and node arrays are bounded separately. ntg for the node arrays is
        // kept for the growth checks during the merge.
        int ntg = 999999;
        doubleArray(xPnt, ref ntg);
        doubleArray(yPnt, ref ntg);
        if (kPnt > ntg)
        {
            MessageBox.Show("Index array NodeTopology");
            return;
        }
        ntg = 999999;
        intArray(kt1, ref ntg);
        intArray(kt2, ref ntg);

        if (kNew > ntg)
        {
            MessageBox.Show("Index array NodeTopology");
            return;
        }
        ntg = 999999;
        // kt2[kNew] serves as the last working point index.
        k = kt2[kNew];
        doubleArray(xWork1, ref ntg);
        doubleArray(yWork1, ref ntg);
        doubleArray(xDop, ref ntg);
        doubleArray(yDop, ref ntg);
        doubleArray(xPik, ref ntg);
        doubleArray(yPik, ref ntg);
        intArray(nWork, ref ntg);

        if (k > ntg)
        {
            MessageBox.Show("Index array NodeTopology");
            return;
        }

        ntg = 999999;
        doubleArray(xNode, ref ntg);
        doubleArray(yNode, ref ntg);

        // NodeFirst fills xNode/yNode and returns its count in i, which stays the running node
        // count through the merge.
        NodeFirst(kPnt, ref xPnt, ref yPnt, kNew, ref kt1, ref kt2, ref xWork1, ref yWork1, out i, ref xNode, ref yNode, tolerance, ref nWork);


        kNode = i; //Узлы, найденные по исходному файлу.

        panel1.Text = "Wait...Node = " + string.Format("{0}", kNode);
        // NodeTopo writes its points to xPik/yPik and their count to knd.
        NodeTopo(kNew, ref kt1, ref kt2, ref xWork1, ref yWork1, out knd, ref xPik, ref yPik, tolerance);

        panel1.Text = "Wait...Node = " + string.Format("{0}", knd);

        // When knd is 0, kNode stays at the NodeFirst count.
        if (knd > 0 && i > 0) //если файл новый и файл исходный не пустой.
        {
            // Each new point is compared with all nodes so far, including those added earlier in
            // this loop. So two NodeTopo points within tolerance of each other yield a single
            // node.
            for (k = 1; k <= knd; k++)
            {
                j = 0;
                for (l = 1; l <= i; l++)
                {
                    a = xNode[l] - xPik[k];
                    b = yNode[l] - yPik[k];
                    c = Math.Sqrt(a * a + b * b);
                    // tolerance is used as given here, with no 0.003 floor.
                    if (c <= tolerance)
                    {
                        j++;
                        break;
                    }
                }
                if (j <= 0)
                {
                    i++;
                    // On overflow the merge stops with a message. kNode then keeps the NodeFirst
                    // count, since it is updated only after the loop.
                    if (i > ntg)
                    {
                        MessageBox.Show("Index array NodeTopology");
                        return;
                    }
                    xNode[i] = xPik[k];
                    yNode[i] = yPik[k];
                }
            }
            kNode = i;
        }

        // With no nodes from NodeFirst, every NodeTopo point is copied without a distance check.
        if (knd > 0 && i == 0) //если файл исходный пустой.
        {
            for (k = 1; k <= knd; k++)
            {
                kNode++;
                if (kNode > ntg)
                {
                    MessageBox.Show("Index array NodeTopology");
                    // On overflow in this path kNode is reset to 0.
                    kNode = 0;
                    return;
                }
                xNode[kNode] = xPik[k];
                yNode[kNode] = yPik[k];
            }
        }
    }
}
}
