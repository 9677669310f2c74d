/*
 * Reshapes a contour made of node segments so that it follows a water profile. Most nodes are
 * raised by the profile height at their x minus a linear term built from the profile's first and
 * last points, and profile x positions are inserted as extra nodes. ProfilGeoUse works in stages
 * that share one output buffer (xNewBord/yNewBord, filled through the counter c) and several index
 * lists. First it finds the segments tied to the profile line's points, then it sorts segments
 * into ordinary ones, short ones at the profile's end x, and near-vertical five-node ones that end
 * on another segment. Ordinary segments are rebuilt first, then attached ones are moved onto their
 * host's new curve, then end segments are resampled, with kBord1/kBord2 rebuilt from per-segment
 * counts in between. Last, matched points are replaced via TwoLine and interior points on or above
 * interior profile points are pulled back below it.
 */
using System;
using System.Windows.Forms;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        //РАСЧЕТ КООРДИНАТ УСЛОВНОГО БРЕГА при ВОД. ПРОФИЛЯ

        static public void ProfilGeoUse(
          int kPntProf      //K-ВО ТОЧЕК В ВОД. ПРОФИЛе
        , double[] xPntProf      //X-ТОЧЕК В ВОД. ПРОФИЛЕ
        , double[] yPntProf      //У-ТОЧЕК В ВОД. ПРОФИЛЕ
        , int kPointLine    //ХАРАКТЕР ЛИНИИ ПРОФИЛЯ 1-ИСТ. БЕРЕГ 2-РАСЧ.ВОЛН.ЛИНИЯ 3-ОЗЕРА
        , double[] xPointLake    //X-ТОЧКИ ЛИНИИ ПРОФИЛЯ
        , double[] yPointLake    //У-ТОЧКИ ЛИНИИ ПРОФИЛЯ
        , int kLineSide	 //K-ВО ОТРЕЗКОВ-ИСХОДНОГО БЕРЕГА
        , int[] kSideLine	 //ИНДЕКС ЭЛ М СОДЕРЖИТ К-ВО УЗЛОВ ПРИНАДЛЕЖАЩИХ СТОРОНЕ 
        , int[] kSide1        // НАЧ УЗЕЛ ОТРЕЗКА
        , int[] kSide2        // КОН УЗЕЛ ОТРЕЗКА
        , double[] xSideLine     //ВЕКТОР x-КООРДИНАТ ЯЧЕЕК
        , double[] ySideLine     //ВЕКТОР y-КООРДИНАТ ЯЧЕЕК
        , out int kNewBord      //ОБЩЕЕ ЧИСЛО ОТРЕЗКОВ В НОВОМ КОНТУРЕ ПОСЛЕ КОРРЕКТИРОВКИ
        , int[] kBord1        //ОТРЕЗКИ-ГЛАВНЫЙ ИНДЕКС N1 
        , int[] kBord2        //ОТРЕЗКИ-ГЛАВНЫЙ ИНДЕКС N2
        , double[] xNewBord      //X-ТОЧЕК КЛ
        , double[] yNewBord     //У-ТОЧЕК КЛ
        , double[] xr, double[] yr, double[] xd, double[] yd, double[] rd)

        {
            // Single-letter integers are reused for different jobs in different stages. Those that
            // carry state between stages are: c, the number of points written to
            // xNewBord/yNewBord; q, the count of nearest segments found for line type 1; r, the
            // segment found touching a profile-line point; l, the count of attached segments; m,
            // the count of end segments; x and y, the counts for the two type 3 searches.
            int i, j, k, l, m, n, x, y, kp, p, q, r, s, w, a, b, c, d, e, g, h;

            double bb = 0d;

            // Fixed-size lists filled from index 1, so 19 entries are usable. bv, bw and bx hold
            // the nearest segments and their closest end node. bs and bt pair an attached segment
            // with the segment its end lies on, and br holds the new index that host receives. bu
            // lists the end segments, and by and bz the segments touching the second profile-line
            // point.
            int[] br = new int[20];
            int[] bs = new int[20];
            int[] bt = new int[20];
            int[] bu = new int[20];
            int[] bv = new int[20];

            double[] bw = new double[20];
            double[] bx = new double[20];
            int[] by = new int[20];
            int[] bz = new int[20];

            double z, aa, @as, al, am, av, ao, ar, az, bf, bg, bh, bi, bj, bk, bl, bm, bn, bo, bp, bq;

            // All working doubles start at zero. bl, bm, bn, bo and bb carry values from the early
            // stages to the last ones, so they must not be reused in between.
            z = aa = @as = al = am = av = ao = ar = az =

            bf = bg = bh = bi = bj = bk = bl = bm = bn = bo = bp = bq = 0d;

            // Assigned at once because it is an out parameter and several capacity checks can
            // return early. It counts the segments of the new contour as they are appended.
            kNewBord = 0;

            // kmax starts very large and is passed by reference to doubleArray for both output
            // arrays. Whatever bound it holds afterwards, less 3, is the limit tested as c > kmax
            // before points are written. The margin of 3 covers the two or three points appended
            // right after a check.
            int kmax = 999999;
            doubleArray(xNewBord, ref kmax);
            doubleArray(yNewBord, ref kmax);
            kmax = kmax - 3;


            x = y = p = r = s = 0;
            w = 0;
            q = 0;

            x = 0;
            y = 0;

            // Only a positive line type triggers these searches. Types 1 and 3 have their own
            // branches, and any other positive value does nothing here.
            if (kPointLine > 0)
            {

                if (kPointLine == 1)
                {
                    // Finds the first segment with either end node within 0.003 of the first
                    // profile-line point and keeps its index in r. If none matches, r stays 0.
                    for (i = 1; i <= kLineSide; i++)
                    {


                        a = kSide1[i];
                        b = kSide2[i];
                        @as = xSideLine[a] - xPointLake[1];
                        av = ySideLine[a] - yPointLake[1];
                        bb = System.Math.Sqrt(@as * @as + av * av);
                        if (bb < 0.003)
                        {
                            r = i;
                            break;
                        }
                        else
                        {
                            @as = xSideLine[b] - xPointLake[1];
                            av = ySideLine[b] - yPointLake[1];
                            bb = System.Math.Sqrt(@as * @as + av * av);
                            if (bb < 0.003)
                            {
                                r = i;
                                break;
                            }
                        }


                    }
                    // The end nodes of segment r go to bl, bm and bn, bo. They are the reference
                    // for the nearest-segment search and are passed again to TwoLine in the last
                    // stage.
                    a = kSide1[r];
                    b = kSide2[r];
                    bl = xSideLine[a];
                    bm = ySideLine[a];
                    bn = xSideLine[b];
                    bo = ySideLine[b];

                    // Runs up to nine rounds. Each round picks, among segments not yet chosen, the
                    // one whose end node DistPnt puts nearest to segment r, and appends it to bv
                    // with that node in bw, bx. Since each round takes the smallest remaining
                    // distance, bv is ordered by non-decreasing distance.
                    for (k = 1; k <= 9; k++)
                    {
                        bf = 9.9999999e+06;
                        w = 0;
                        for (i = 1; i <= kLineSide; i++)
                        {
                            j = 0;
                            // Skips segments already picked in an earlier round.
                            if (q > 0)
                            {
                                for (l = 1; l <= q; l++)
                                {
                                    if (bv[l] == i)
                                    {
                                        j++;
                                        break;
                                    }
                                }
                            }
                            if (j > 0) continue;


                            // Segment r itself and any segment sharing an end node with it (within
                            // 0.003) are left out, so only separate neighbours are candidates.
                            if (r == i) continue;
                            a = kSide1[i];
                            b = kSide2[i];
                            @as = xSideLine[a] - bl;
                            av = ySideLine[a] - bm;
                            bb = System.Math.Sqrt(@as * @as + av * av);
                            if (bb < 0.003) continue;

                            @as = xSideLine[b] - bl;
                            av = ySideLine[b] - bm;
                            bb = System.Math.Sqrt(@as * @as + av * av);
                            if (bb < 0.003) continue;

                            @as = xSideLine[a] - bn;
                            av = ySideLine[a] - bo;
                            bb = System.Math.Sqrt(@as * @as + av * av);
                            if (bb < 0.003) continue;

                            @as = xSideLine[b] - bn;
                            av = ySideLine[b] - bo;
                            bb = System.Math.Sqrt(@as * @as + av * av);
                            if (bb < 0.003) continue;

                            // DistPnt measures each end node against segment r. Only a positive
                            // flag in j counts, and a smaller distance in bg replaces the best so
                            // far. The strict bf > bg keeps the earlier segment on ties.
                            DistPnt(xSideLine[a], ySideLine[a], bl, bm, bn, bo,
                                out bg, out j, out @as, out av);
                            if (j > 0 && bf > bg)
                            {
                                bf = bg;
                                w = i;
                                bp = xSideLine[a];
                                bq = ySideLine[a];
                            }
                            DistPnt(xSideLine[b], ySideLine[b], bl, bm, bn, bo,
                                out bg, out j, out @as, out av);
                            if (j > 0 && bf > bg)
                            {
                                bf = bg;
                                w = i;
                                bp = xSideLine[b];
                                bq = ySideLine[b];
                            }
                        }

                        // No candidate with a positive flag remained, so further rounds would find
                        // nothing either.
                        if (w == 0) break;
                        q++;
                        bv[q] = w;
                        bw[q] = bp;
                        bx[q] = bq;

                    }  //k=1,9


                }  // if(kPointLine.EQ.1)


                // x and y become the counts of the two type 3 searches and stay 0 for other line
                // types.
                x = y = 0;


                // Type 3 uses the second profile-line point with a tighter tolerance of 0.002. The
                // first loop records the first segment touching it in by and r, and the second
                // loop records a different segment touching it in bz and s. Both segments are
                // later reduced to their two end nodes.
                if (kPointLine == 3)
                {

                    for (i = 1; i <= kLineSide; i++)
                    {
                        a = kSide1[i];
                        b = kSide2[i];
                        @as = xSideLine[a] - xPointLake[2];
                        av = ySideLine[a] - yPointLake[2];
                        bb = System.Math.Sqrt(@as * @as + av * av);
                        if (bb < 0.002)
                        {
                            x++;
                            by[x] = i;
                            r = i;
                            break;
                        }
                        else
                        {
                            @as = xSideLine[b] - xPointLake[2];
                            av = ySideLine[b] - yPointLake[2];
                            bb = System.Math.Sqrt(@as * @as + av * av);
                            if (bb < 0.002)
                            {
                                x++;
                                by[x] = i;
                                r = i;
                                break;
                            }
                        }


                    }


                    for (i = 1; i <= kLineSide; i++)
                    {
                        if (i == r) continue;
                        a = kSide1[i];
                        b = kSide2[i];
                        @as = xSideLine[a] - xPointLake[2];
                        av = ySideLine[a] - yPointLake[2];
                        bb = System.Math.Sqrt(@as * @as + av * av);
                        if (bb < 0.002)
                        {
                            y++;
                            bz[y] = i;
                            s = i;
                            break;
                        }
                        else
                        {
                            @as = xSideLine[b] - xPointLake[2];
                            av = ySideLine[b] - yPointLake[2];
                            bb = System.Math.Sqrt(@as * @as + av * av);
                            if (bb < 0.002)
                            {
                                y++;
                                bz[y] = i;
                                s = i;
                                break;
                            }
                        }


                    }



                }  // if(kPointLine.EQ.3)


            }



            // With fewer than three profile points the profile is not used and the contour is
            // copied unchanged: the same segment ranges and nodes 1 up to the last node of the
            // last segment. The searches above then have no effect.
            if (kPntProf < 3)
            {

                kNewBord = kLineSide;

                for (i = 1; i <= kNewBord; i++)
                {
                    kBord1[i] = kSide1[i];
                    kBord2[i] = kSide2[i];
                }

                // The node copy needs room up to the last segment's end node. If that exceeds kmax
                // the method returns with kNewBord already set but no nodes copied.
                c = kSide2[kLineSide];
                if (c > kmax)
                {
                    MessageBox.Show("Index array ProfilGeoUse");
                    return;

                }
                for (i = 1; i <= c; i++)

                {
                    xNewBord[i] = xSideLine[i];
                    yNewBord[i] = ySideLine[i];
                }

                return;
            }


            // z, aa and al, am are the profile's first and last points, and bb is its x span. The
            // term aa + bf·(am−aa)/bb used later rises from aa by the profile's average slope over
            // the offset bf. A zero bb would make these terms infinite or NaN.
            z = xPntProf[1];
            aa = yPntProf[1];
            al = xPntProf[kPntProf];
            am = yPntProf[kPntProf];
            bb = xPntProf[kPntProf] - xPntProf[1];

            // c counts points written to the new arrays, l the attached segments and m the end
            // segments found below.
            c = 0;
            l = 0;
            m = 0;
            for (i = 1; i <= kLineSide; i++)
            {
                a = kSide1[i];
                b = kSide2[i];
                // d is the segment's node count, since a segment's nodes run consecutively from a
                // to b.
                d = b - a + 1;
                // A three-node segment with both end nodes exactly at the profile's first x, or
                // both exactly at its last x, is an end segment. It is listed in bu and rebuilt in
                // its own stage. The test is exact equality, so an end node that differs by
                // rounding does not match.
                if (d == 3)
                {
                    if (xSideLine[a] == z && xSideLine[b] == z)
                    {
                        m++;
                        bu[m] = i;
                        continue;
                    }
                    else
                        if (xSideLine[a] == al && xSideLine[b] == al)
                        {
                            m++;
                            bu[m] = i;
                            continue;
                        }
                }

                // A five-node segment whose ends share x within 0.002 but differ in y by more than
                // 0.002 gets a host search. The host is the first other segment, not itself such a
                // segment, with a piece on which DistPnt places end node b within 0.002. The pair
                // goes into bs, bt, and the segment is later moved with its host instead of being
                // interpolated.
                if (d == 5)
                {
                    @as = System.Math.Abs(xSideLine[a] - xSideLine[b]);
                    av = System.Math.Abs(ySideLine[a] - ySideLine[b]);

                    if (@as < 0.002 && av > 0.002)
                    {
                        for (j = 1; j <= kLineSide; j++)
                        {
                            if (i == j) continue;
                            int h1 = kSide1[j];
                            int h2 = kSide2[j];
                            int h3 = h2 - h1 + 1;
                            if (h3 == 5)
                            {
                                bh = System.Math.Abs(xSideLine[h1] - xSideLine[h2]);
                                bi = System.Math.Abs(ySideLine[h1] - ySideLine[h2]);
                                if (bh < 0.002 && bi > 0.002) continue;
                            }

                            e = 0;

                            for (k = h1 + 1; k <= h2; k++)
                            {
                                bh = xSideLine[k - 1];
                                bi = ySideLine[k - 1];
                                bj = xSideLine[k];
                                bk = ySideLine[k];

                                // d is reused as DistPnt's flag here. The d == 5 test was already
                                // made, and d is recomputed for the next segment.
                                DistPnt(xSideLine[b], ySideLine[b], bh, bi, bj, bk,
                                    out bg, out d, out ao, out ar);
                                if (d > 0 && bg < 0.002)
                                {
                                    e++;
                                    l++;
                                    bs[l] = i;
                                    bt[l] = j;
                                    break;

                                }

                            }  //K=H1+1,H2
                            if (e > 0) break;
                        }
                    }
                }   //  if(d.eq.5)
            }  //i=1,kLineSide

            // Main pass over the original segments in order. Each segment not deferred to a later
            // stage becomes one new segment: its points are appended at c and its point count is
            // stored in kSideLine[kNewBord]. kSideLine is therefore an output, and its incoming
            // values are never read.
            for (i = 1; i <= kLineSide; i++)
            {
                d = 0;
                if (l > 0)
                {
                    for (j = 1; j <= l; j++)
                    {
                        if (bs[j] == i)
                        {
                            d++;
                            break;
                        }
                    }
                }

                // Attached segments are skipped here, so they are appended after every ordinary
                // segment.
                if (d > 0) continue;


                d = 0;
                if (m > 0)
                {
                    for (j = 1; j <= m; j++)
                    {
                        if (bu[j] == i)
                        {
                            d++;
                            break;
                        }
                    }
                }

                // End segments are skipped the same way and handled after the attached ones.
                if (d > 0) continue;


                a = kSide1[i];
                b = kSide2[i];

                // The segment touching the first profile-line point keeps only its two end nodes,
                // unshifted, and drops any inner nodes.
                if (kPointLine == 1 && r == i)
                {

                    // The check comes before the increments, so the margin kept in kmax covers the
                    // two points written.
                    if (c > kmax)
                    {
                        MessageBox.Show("Index array ProfilGeoUse");
                        return;
                    }

                    e = 0;
                    e++;
                    c++;
                    xNewBord[c] = xSideLine[a];
                    yNewBord[c] = ySideLine[a];
                    e++;
                    c++;
                    xNewBord[c] = xSideLine[b];
                    yNewBord[c] = ySideLine[b];
                    kNewBord++;
                    kSideLine[kNewBord] = e;
                    continue;

                }


                // For type 3, a segment found by either search is reduced the same way to its two
                // unshifted end nodes.
                if (kPointLine == 3)
                {
                    d = 0;
                    for (j = 1; j <= x; j++)
                    {
                        r = by[j];
                        if (r == i)
                        {

                            if (c > kmax)
                            {
                                MessageBox.Show("Index array ProfilGeoUse");
                                return;
                            }

                            c++;
                            xNewBord[c] = xSideLine[a];
                            yNewBord[c] = ySideLine[a];
                            c++;
                            xNewBord[c] = xSideLine[b];
                            yNewBord[c] = ySideLine[b];
                            kNewBord++;
                            // The count is set directly to 2, matching the two points just
                            // written.
                            kSideLine[kNewBord] = 2;
                            d++;
                            break;

                        }
                    }

                    if (d > 0) continue;


                    d = 0;

                    for (j = 1; j <= y; j++)
                    {
                        s = bz[j];
                        if (s == i)
                        {
                            if (c > kmax)
                            {
                                MessageBox.Show("Index array ProfilGeoUse");
                                return;
                            }

                            c++;
                            xNewBord[c] = xSideLine[a];
                            yNewBord[c] = ySideLine[a];
                            c++;
                            xNewBord[c] = xSideLine[b];
                            yNewBord[c] = ySideLine[b];
                            kNewBord++;
                            kSideLine[kNewBord] = 2;
                            d++;
                            break;
                        }
                    }

                    if (d > 0) continue;


                } //  if(kPointLine.EQ.3)


                // Each node is shifted into xr, yr. A node within 0.003 of the profile's first or
                // last x is kept as is. Otherwise the profile piece bracketing its x (profile x
                // ascending) gives the height ao, and the node is raised by ao minus the linear
                // term, with bf measured from the piece's left x. A node whose x lies in no piece
                // gets no entry.
                d = b - a + 1;
                g = 0;
                for (j = a; j <= b; j++)
                {
                    @as = System.Math.Abs(xSideLine[j] - xPntProf[1]);
                    if (@as < 0.003)
                    {
                        g++;
                        xr[g] = xSideLine[j];
                        yr[g] = ySideLine[j];
                        continue;
                    }
                    @as = System.Math.Abs(xSideLine[j] - xPntProf[kPntProf]);
                    if (@as < 0.003)
                    {
                        g++;
                        xr[g] = xSideLine[j];
                        yr[g] = ySideLine[j];
                        continue;

                    }

                    for (k = 2; k <= kPntProf; k++)
                    {
                        if (xSideLine[j] >= xPntProf[k - 1] &&
                            xSideLine[j] <= xPntProf[k])
                        {
                            // Example: profile (0,0), (10,2), (20,0) and node (5,1). Piece k = 2
                            // gives bf = 5 and ao = 1. With am − aa = 0, ar = 0, so the node
                            // becomes (5,2).
                            bg = xPntProf[k] - xPntProf[k - 1];
                            az = yPntProf[k] - yPntProf[k - 1];
                            bf = xSideLine[j] - xPntProf[k - 1];
                            ao = yPntProf[k - 1] + bf * az / bg;
                            az = am - aa;
                            ar = aa + bf * az / bb;
                            az = ao - ar;
                            g++;
                            xr[g] = xSideLine[j];
                            yr[g] = ySideLine[j] + az;
                            // For a segment chosen in the nearest-segment search, the interpolated
                            // y is replaced by the stored y of its nearest end node, so all its
                            // interpolated nodes take that one height.
                            if (q <= 0) break;
                            for (n = 1; n <= q; n++)
                            {
                                w = bv[n];
                                bp = bw[n];
                                bq = bx[n];
                                if (i == w)
                                {
                                    yr[g] = bq;
                                    break;
                                }

                            }
                            break;
                        }
                    }
                }   //j=a,b









                // Output for the segment starts at its first shifted node. For each piece from
                // node j−1 to node j, profile points inside the piece are inserted, followed by
                // node j's shifted point. e counts the points written for this segment.
                e = 1;
                c++;
                xNewBord[c] = xr[1];
                yNewBord[c] = yr[1];
                kp = 1;
                for (j = a + 1; j <= b; j++)
                {
                    kp++;
                    bh = xSideLine[j - 1];
                    bi = ySideLine[j - 1];
                    bj = xSideLine[j];
                    bk = ySideLine[j];
                    // bh, bi is the piece's end with the smaller x and bj, bk the other, so the
                    // inside test and interpolation work for pieces running either way. Equal x
                    // also swaps, which leaves the open range empty.
                    if (xSideLine[j - 1] >= xSideLine[j])
                    {
                        bh = xSideLine[j];
                        bi = ySideLine[j];
                        bj = xSideLine[j - 1];
                        bk = ySideLine[j - 1];
                    }
                    h = 0;
                    // A profile point strictly inside the piece and at least 0.1 from both ends
                    // becomes a new point; closer ones are skipped. Its y is the profile height
                    // plus the segment's interpolated y minus the linear term, with bf measured
                    // from bh. These are the same three terms used for nodes, with the profile and
                    // segment roles swapped.
                    for (k = 1; k <= kPntProf; k++)
                    {
                        if (xPntProf[k] > bh &&
                            xPntProf[k] < bj)
                        {
                            @as = xPntProf[k] - bh;
                            if (@as < 0.1) continue;
                            @as = bj - xPntProf[k];
                            if (@as < 0.1) continue;
                            bf = xPntProf[k] - bh;
                            bg = bj - bh;
                            az = bk - bi;
                            ao = bi + bf * az / bg;
                            az = am - aa;
                            ar = aa + bf * az / bb;
                            az = ao - ar;
                            h++;
                            xd[h] = xPntProf[k];
                            yd[h] = yPntProf[k] + az;
                        }
                    }

                    // For type 3 the second profile-line point is inserted the same way, with its
                    // own y as the base.
                    if (kPointLine == 3)
                    {

                        if (xPointLake[2] > bh && xPointLake[2] < bj
                            && xPointLake[2] - bh >= 0.1 && bj - xPointLake[2] >= 0.1)
                        {
                            bf = xPointLake[2] - bh;
                            bg = bj - bh;
                            az = bk - bi;
                            ao = bi + bf * az / bg;
                            az = am - aa;
                            ar = aa + bf * az / bb;
                            az = ao - ar;
                            h++;
                            xd[h] = xPointLake[2];
                            yd[h] = yPointLake[2] + az;
                        }

                    }

                    // A single inserted point is appended directly.
                    if (h == 1)
                    {

                        if (c > kmax)
                        {
                            MessageBox.Show("Index array ProfilGeoUse");
                            return;
                        }

                        e++;
                        c++;
                        xNewBord[c] = xd[1];
                        yNewBord[c] = yd[1];
                    }
                    // Several inserted points are sorted by x distance from node j−1, so they
                    // follow the piece's direction. Example: a piece from x = 30 to x = 10 with
                    // profile points at 15 and 25 gives distances 15 and 5, so 25 is written
                    // first.
                    if (h > 1)
                    {

                        for (k = 1; k <= h; k++)
                        {

                            rd[k] = System.Math.Abs(xd[k] - xSideLine[j - 1]);

                        }





                        // Exchange sort, ascending by rd, that swaps x, y and rd together.
                        for (k = 1; k < h; k++)
                        {
                            d = k + 1;
                            for (n = d; n <= h; n++)
                            {
                                if (rd[k] <= rd[n]) continue;

                                @as = xd[k];
                                av = yd[k];
                                bg = rd[k];
                                xd[k] = xd[n];
                                yd[k] = yd[n];
                                rd[k] = rd[n];
                                xd[n] = @as;
                                yd[n] = av;
                                rd[n] = bg;
                            }
                        }
                        for (k = 1; k <= h; k++)
                        {

                            if (c > kmax)
                            {
                                MessageBox.Show("Index array ProfilGeoUse");
                                return;
                            }

                            e++;
                            c++;

                            xNewBord[c] = xd[k];
                            yNewBord[c] = yd[k];

                        }

                    }  //   if(h.GT.1)


                    // Node j's shifted point closes the piece; kp indexes xr in step with j.
                    e++;
                    c++;
                    xNewBord[c] = xr[kp];
                    yNewBord[c] = yr[kp];



                }  // j=a+1,b



                // The segment is registered with its point count. If it is the host of an attached
                // segment, br records this new index for the attached stage.
                kNewBord++;
                kSideLine[kNewBord] = e;


                if (l > 0)
                {
                    for (j = 1; j <= l; j++)
                    {
                        if (bt[j] == i)
                        {
                            br[j] = kNewBord;
                            break;

                        }
                    }
                }


            }  // for i=1,klineside

            // Point ranges follow from the counts because points were appended consecutively.
            // Segment 1 spans 1..kSideLine[1], and each next segment starts right after the
            // previous end; counts 3 and 4 give ranges 1–3 and 4–7. These ranges are needed now so
            // the attached stage can read its hosts' new points.
            kBord1[1] = 1;
            kBord2[1] = kSideLine[1];

            if (kNewBord > 1)
            {
                for (i = 2; i <= kNewBord; i++)
                {
                    kBord1[i] = kBord2[i - 1] + 1;
                    kBord2[i] = kBord2[i - 1] + kSideLine[i];

                }
            }


            // Each attached segment moves as a whole by one vertical offset, so that end node b
            // lands on its host's new polyline. Attached segments are appended in original index
            // order.
            if (l > 0)
            {

                for (k = 1; k <= kLineSide; k++)
                {
                    d = 0;
                    p = 0;
                    for (j = 1; j <= l; j++)
                    {
                        if (bs[j] == k)
                        {
                            d = bs[j];
                            p = br[j];
                            break;
                        }
                    }

                    if (d == 0) continue;
                    a = kSide1[d];
                    b = kSide2[d];
                    g = kBord1[p];
                    n = kBord2[p];


                    // Finds the host's new piece whose x range (open on the left, closed on the
                    // right) holds node b's x, so only pieces with rising x can match. The host's
                    // y there minus node b's y is the offset for nodes a..b. Example: host points
                    // (2,5), (4,7) and node b (3,4) give ao = 6 and offset 2. If no piece matches,
                    // nothing is appended for this segment.
                    for (i = (g + 1); i <= n; i++)
                    {
                        if (xSideLine[b] > xNewBord[i - 1] && xSideLine[b] <= xNewBord[i])
                        {
                            bf = xSideLine[b] - xNewBord[i - 1];
                            bg = xNewBord[i] - xNewBord[i - 1];
                            az = yNewBord[i] - yNewBord[i - 1];
                            ao = yNewBord[i - 1] + bf * az / bg;
                            az = ao - ySideLine[b];

                            e = 0;
                            for (j = a; j <= b; j++)
                            {

                                if (c > kmax)
                                {
                                    MessageBox.Show("Index array ProfilGeoUse");
                                    return;
                                }

                                e++;
                                c++;
                                xNewBord[c] = xSideLine[j];
                                yNewBord[c] = ySideLine[j] + az;

                            }
                            kNewBord++;
                            kSideLine[kNewBord] = e;
                            break;

                        }

                    }

                } //for k=1,klineside

            } // if(l.GT.0)


            // End segments are resampled at the profile's x positions, then raised using the
            // profile line or the profile. The profile values reread here are the same as when
            // first set.
            if (m > 0)
            {

                z = xPntProf[1];
                aa = yPntProf[1];
                al = xPntProf[kPntProf];
                am = yPntProf[kPntProf];
                bb = xPntProf[kPntProf] - xPntProf[1];
                int yy = 0;
                double y1 = 0d;


                g = 0;
                for (k = 1; k <= kLineSide; k++)
                {
                    d = 0;
                    l = 0;
                    for (j = 1; j <= m; j++)
                    {
                        if (bu[j] == k)
                        {
                            d = bu[j];
                            break;
                        }
                    }

                    if (d == 0) continue;
                    a = kSide1[d];
                    b = kSide2[d];

                    // xd, yd collect node a once, then for each piece the profile x positions
                    // strictly inside it, with y interpolated along the piece, then the piece's
                    // far node. Both first-piece branches add node a, whichever way the piece
                    // runs. Inside points come in profile order, and no 0.1 margin is applied
                    // here.
                    h = 0;
                    for (i = a + 1; i <= b; i++)
                    {
                        yy = 0;
                        bh = xSideLine[i - 1];
                        bi = ySideLine[i - 1];
                        bj = xSideLine[i];
                        bk = ySideLine[i];

                        if (xSideLine[i - 1] > xSideLine[i])
                        {
                            bh = xSideLine[i];
                            bi = ySideLine[i];
                            bj = xSideLine[i - 1];
                            bk = ySideLine[i - 1];
                            yy = 1;
                        }  // if(xSideLine(i-1).GT.xSideLine(i)) THEN

                        if (i == a + 1)
                        {

                            if (yy == 0)
                            {
                                h++;
                                xd[h] = bh;
                                yd[h] = bi;
                            }  //if(yy.EQ.0) THEN

                            if (yy > 0)
                            {
                                h++;
                                xd[h] = bj;
                                yd[h] = bk;
                            }

                        }

                        bg = bj - bh;
                        az = bk - bi;


                        for (j = 1; j <= kPntProf; j++)
                        {
                            if (xPntProf[j] > bh && xPntProf[j] < bj)
                            {
                                bf = xPntProf[j] - bh;
                                h++;
                                xd[h] = xPntProf[j];
                                yd[h] = bi + bf * az / bg;

                            }

                        }  //  j=1,kPntProf

                        if (yy == 0)
                        {
                            h++;
                            xd[h] = bj;
                            yd[h] = bk;
                        }

                        if (yy > 0)
                        {
                            h++;
                            xd[h] = bh;
                            yd[h] = bi;
                        }



                    }  // i=a+1,b

                    // With more than three points, the list is rebuilt as an outward leg sorted by
                    // x followed by a return leg matched to it. n is the first point of smallest x
                    // and p the first of largest x.
                    if (h > 3)
                    {
                        bh = 9.9999999e+06;
                        bj = -9.99999999e+07;
                        n = p = 0;

                        for (i = 1; i <= h; i++)
                        {
                            if (xd[i] < bh)
                            {
                                n = i;
                                bh = xd[i];
                            }

                            if (xd[i] > bj)
                            {
                                p = i;
                                bj = xd[i];
                            }

                        }

                        // When the segment starts at its smallest x, points n..p are sorted by
                        // rising x. Then, walking that leg backwards from its second-to-last
                        // point, the first later point within 0.003 in x is appended for each.
                        // Example: x values 0, 5, 10, 5, 0 give the leg 0, 5, 10 plus return
                        // points at 5 and 0. Return points with no matching x are dropped.
                        if (n == 1)
                        {

                            g = 0;
                            for (i = n; i <= p; i++)
                            {

                                g++;
                                xr[g] = xd[i];
                                yr[g] = yd[i];
                                rd[g] = xd[i] - xd[n];
                            }

                            for (i = 1; i < g; i++)
                            {
                                d = i + 1;
                                for (j = d; j <= g; j++)
                                {
                                    if (rd[i] <= rd[j]) continue;
                                    @as = xr[i];
                                    av = yr[i];
                                    bg = rd[i];
                                    xr[i] = xr[j];
                                    yr[i] = yr[j];
                                    rd[i] = rd[j];
                                    xr[j] = @as;
                                    yr[j] = av;
                                    rd[j] = bg;
                                }
                            }

                            d = g;
                            j = d;

                            for (i = 2; i <= d; i++)
                            {
                                j = j - 1;
                                for (l = (p + 1); l <= h; l++)
                                {
                                    @as = System.Math.Abs(xr[j] - xd[l]);
                                    if (@as < 0.003)
                                    {
                                        g++;
                                        xr[g] = xd[l];
                                        yr[g] = yd[l];
                                        break;

                                    }

                                }
                            }
                            h = g;
                            for (i = 1; i <= h; i++)
                            {
                                xd[i] = xr[i];
                                yd[i] = yr[i];

                            }


                        }  // if(n.eq.1)

                        // Otherwise the leg runs from p to n and is sorted by falling x, and
                        // points after n are matched back the same way. Only points from p onward
                        // are used.
                        if (n > 1)
                        {

                            g = 0;
                            for (i = p; i <= n; i++)
                            {

                                g++;
                                xr[g] = xd[i];
                                yr[g] = yd[i];
                                rd[g] = xd[i] - xd[p];
                            }




                            for (i = 1; i < g; i++)
                            {
                                d = i + 1;
                                for (j = d; j <= g; j++)
                                {
                                    if (rd[i] >= rd[j]) continue;
                                    @as = xr[i];
                                    av = yr[i];
                                    bg = rd[i];
                                    xr[i] = xr[j];
                                    yr[i] = yr[j];
                                    rd[i] = rd[j];
                                    xr[j] = @as;
                                    yr[j] = av;
                                    rd[j] = bg;
                                }
                            }

                            d = g;
                            j = d;

                            for (i = 2; i <= d; i++)
                            {
                                j = j - 1;
                                for (l = (n + 1); l <= h; l++)
                                {
                                    @as = System.Math.Abs(xr[j] - xd[l]);
                                    if (@as < 0.003)
                                    {
                                        g++;
                                        xr[g] = xd[l];
                                        yr[g] = yd[l];
                                        break;

                                    }
                                }
                            }
                            h = g;
                            for (i = 1; i <= h; i++)
                            {
                                xd[i] = xr[i];
                                yd[i] = yr[i];
                            }

                        } // if(n.GT.1)

                    }  // if(h.GT.3)


                    // The first and last points are copied unchanged. Each other point is raised
                    // by the profile-line height at its x (for positive line types), or else the
                    // profile height, minus the linear term with bf measured from the profile's
                    // first x. A point whose x lies in no piece of either line is left out.
                    g = 0;
                    for (i = 1; i <= h; i++)
                    {


                        if (i == 1 || i == h)
                        {

                            g++;
                            xr[g] = xd[i];
                            yr[g] = yd[i];
                        }
                        else
                        {
                            y1 = 0d;

                            // The profile-line arrays are walked with the profile's point count
                            // kPntProf as the bound.
                            if (kPointLine > 0)
                            {
                                for (j = 2; j <= kPntProf; j++)
                                {
                                    if (xd[i] > xPointLake[j - 1] && xd[i] <= xPointLake[j])
                                    {
                                        bg = xPointLake[j] - xPointLake[j - 1];
                                        az = yPointLake[j] - yPointLake[j - 1];
                                        bf = xd[i] - xPointLake[j - 1];
                                        ao = yPointLake[j - 1] + bf * az / bg;
                                        bf = xd[i] - xPntProf[1];
                                        az = am - aa;
                                        ar = aa + bf * az / bb;
                                        az = ao - ar;
                                        y1 = yd[i] + az;
                                        g++;
                                        xr[g] = xd[i];
                                        yr[g] = y1;

                                        break;

                                    }

                                }  // j=2,kPntProf

                            } // if(kPointLine.GT.0)


                            // y1 stays 0 when the profile line gave no value, and the profile is
                            // tried instead. A computed result of exactly 0 is handled the same
                            // way.
                            if (y1 == 0)
                            {
                                for (j = 2; j <= kPntProf; j++)
                                {

                                    if (xd[i] > xPntProf[j - 1] &&
                                        xd[i] <= xPntProf[j])
                                    {
                                        bg = xPntProf[j] - xPntProf[j - 1];
                                        az = yPntProf[j] - yPntProf[j - 1];
                                        bf = xd[i] - xPntProf[j - 1];
                                        ao = yPntProf[j - 1] + bf * az / bg;
                                        bf = xd[i] - xPntProf[1];
                                        az = am - aa;
                                        ar = aa + bf * az / bb;
                                        az = ao - ar;
                                        y1 = yd[i] + az;
                                        g++;
                                        xr[g] = xd[i];
                                        yr[g] = y1;

                                        break;


                                    }
                                }  // j=2,kPntProf

                            }  //  if(y1.EQ.0)


                        }  //  if(i.NE.1.AND.i.NE.h)

                    }  //   do i=1,h



                    // Appends the rebuilt end segment and records its point count; the capacity
                    // check runs before every point.
                    e = 0;
                    for (i = 1; i <= g; i++)
                    {

                        if (c > kmax)
                        {
                            MessageBox.Show("Index array ProfilGeoUse");
                            return;
                        }

                        e++;


                        c++;


                        xNewBord[c] = xr[i];
                        yNewBord[c] = yr[i];


                    }
                    kNewBord++;
                    kSideLine[kNewBord] = e;


                } // do k=1,klineside

            }  // if(m.GT.0)



            // Ranges are rebuilt so that they include the attached and end segments just appended.
            kBord1[1] = 1;
            kBord2[1] = kSideLine[1];

            if (kNewBord > 1)
            {
                for (i = 2; i <= kNewBord; i++)
                {
                    kBord1[i] = kBord2[i - 1] + 1;
                    kBord2[i] = kBord2[i - 1] + kSideLine[i];

                }
            }


            // For each nearest segment from the type 1 search, finds the first new segment whose
            // first or last point lies within 0.003 of the stored end node. That point (index e)
            // is replaced by TwoLine's result.
            if (q > 0)
            {
                for (i = 1; i <= q; i++)
                {
                    w = bv[i];
                    bp = bw[i];
                    bq = bx[i];
                    // Entries whose stored x or y is exactly 0 are skipped.
                    if (bp == 0 || bq == 0) continue;

                    e = 0;
                    for (j = 1; j <= kNewBord; j++)
                    {
                        l = kBord1[j];
                        k = kBord2[j];
                        @as = xNewBord[l] - bp;
                        av = yNewBord[l] - bq;
                        bf = System.Math.Sqrt(@as * @as + av * av);
                        if (bf < 0.003)
                        {
                            e = l;
                            // (bh, bi) is the matched point's neighbour in its segment. The second
                            // point takes the neighbour's y, with x = bb when the segment's other
                            // end sits at x = 0, or x = 0 when it sits at bb. Otherwise bj, bk
                            // keep their earlier values.
                            bh = xNewBord[l + 1];
                            bi = yNewBord[l + 1];

                            if (xNewBord[k] == 0)
                            {
                                bj = bb;
                                bk = bi;
                            }
                            else
                                if (xNewBord[k] == bb)
                                {
                                    bj = 0;
                                    bk = bi;
                                }

                            break;
                        }

                        @as = xNewBord[k] - bp;
                        av = yNewBord[k] - bq;
                        bf = System.Math.Sqrt(@as * @as + av * av);
                        if (bf < 0.003)
                        {
                            e = k;
                            bh = xNewBord[k - 1];
                            bi = yNewBord[k - 1];

                            if (xNewBord[l] == 0)
                            {
                                bj = bb;
                                bk = bi;
                            }
                            else

                                if (xNewBord[l] == bb)
                                {
                                    bj = 0;
                                    bk = bi;
                                }

                            break;


                        }

                    }  // do j=1,kNewBord


                    // TwoLine receives segment r's ends (bl, bm, bn, bo), the neighbour and the
                    // second point, with d set to 1 by reference. Its two outputs overwrite point
                    // e, which is 0 when no segment matched.
                    d = 1;
                    TwoLine(bl, bm, bh, bi, bn, bo,
                        bj, bk, out @as, out av, ref d);
                    xNewBord[e] = @as;
                    yNewBord[e] = av;




                }  // do i=1,q
            }   //if(q.GT.0)




            //     FAIR

            az = 0;

            // Final pass over the new segments that have at least one interior point. If an
            // interior point lies within 0.005 in x of an interior profile point and on or above
            // it, each such point is set to that profile height minus az. Example: profile end
            // (0,5) and segment start (0,4) give az = 1, so an interior point (10,3.5) over
            // profile point (10,3) becomes (10,2).
            for (i = 1; i <= kNewBord; i++)
            {
                l = kBord1[i];
                k = kBord2[i];
                d = k - l;

                if (d >= 2)
                {

                    n = 0;

                    // m is reused here as a profile index; the end-segment count is no longer
                    // needed.
                    for (j = (l + 1); j < k; j++)
                    {
                        for (m = 2; m < kPntProf; m++)
                        {
                            @as = System.Math.Abs(xNewBord[j] - xPntProf[m]);
                            if (@as < 0.005 && yNewBord[j] >= yPntProf[m])
                            {
                                n++;
                                break;
                            }

                        }  // do m=2,kPntProf-1

                        if (n > 0) break;
                    }  // do j=l+1,k-1

                    // az is the profile end's y minus the segment end's y, for an end lying
                    // exactly at the profile's first or last x. The last of the four checks that
                    // holds sets it. If none holds, az keeps its value from an earlier segment,
                    // starting from 0.
                    if (n != 0)
                    {
                        if (xNewBord[l] == xPntProf[1])
                        {
                            az = yPntProf[1] - yNewBord[l];
                        }

                        if (xNewBord[l] == xPntProf[kPntProf])
                        {
                            az = yPntProf[kPntProf] - yNewBord[l];
                        }

                        if (xNewBord[k] == xPntProf[1])
                        {
                            az = yPntProf[1] - yNewBord[k];
                        }

                        if (xNewBord[k] == xPntProf[kPntProf])
                        {
                            az = yPntProf[kPntProf] - yNewBord[k];
                        }

                        for (j = (l + 1); j < k; j++)
                        {
                            for (m = 2; m < kPntProf; m++)
                            {
                                @as = System.Math.Abs(xNewBord[j] - xPntProf[m]);
                                if (@as < 0.005 && yNewBord[j] >= yPntProf[m])
                                {
                                    yNewBord[j] = yPntProf[m] - az;
                                    break;
                                }

                            }

                        }  // do j=l+1,k-1

                    } // if(n.NE.0)


                }  //  if(d.GE.2)

            } // do i=1,kNewBord


        }


    }

}
