/*
 * Provides geometry and printing helpers for survey maps. ClipLine cuts a polyline against a
 * polygon outline: it classifies points with in_out, finds crossings with TwoLine and orders each
 * segment's crossings with OrderPnt. It writes the kept pieces as index ranges into shared output
 * arrays. Print_LineStyle maps map coordinates to page pixels relative to a corner point and draws
 * solid, dashed or dash-dot lines, while the small Print_ methods draw fixed-size glyphs offset
 * below a pixel position. Equal_Area converts part areas with AreaConvert, rounds them through
 * Precision_Set, then spreads the rounding difference against given totals over the parts one
 * last-digit step at a time.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Clips the polyline x/y (points 0..k) against the outline xp/yp (vertices 0..kp, where
        /// edge iq joins vertex iq-1 to vertex iq) and writes the kept points to xl/yl. Piece i
        /// spans xl[k1[i]]..xl[k2[i]], and kl receives the last piece index, or -1 when nothing is
        /// kept or a buffer check fails. ind, xr and yr are filled with every crossing found, keyed
        /// by the end index of the polyline segment. A positive rad selects a vertex-only mode that
        /// computes no crossings.
        /// </summary>
        public static void ClipLine(int kp, double[] xp, double[] yp, int k,
             double[] x, double[] y, double rad, double xrd, double yrd, out int kl,
             int[] k1, int[] k2, double[] xl, double[] yl, int[] ind, double[] xr, double[] yr)
        {
            double xa, ya, xb, yb, xe1, ye1, xe2, ye2, xm, ym;
            int ip, iq, kCross, pos, kPnt, kPiece, kOut, posA, posB, kSeg;
            // Per-segment crossing buffers: nxr/nyr hold the crossings on the current segment and
            // dis holds their distance from its start point. At most 100 crossings on one segment
            // fit; one more throws IndexOutOfRangeException.
            double[] nxr = new double[100];
            double[] nyr = new double[100];
            double sdis1, sdis2;
            double[] dis = new double[100];


            xm = 0.0;
            ym = 0.0;
            // kl stays -1 unless a piece is closed. kOut is the last written slot of xl/yl and is
            // shared by every branch below, so each appended point lands right after the previous
            // one.
            kl = -1;
            kOut = -1;
            // mA starts far above any realistic length and is passed by ref through doubleArray
            // and intArray for each output buffer before k is compared with it. If k is above the
            // resulting mA, a message is shown and the method returns with kl = -1.
            int mA = 999999;
            doubleArray(x, ref mA);
            doubleArray(y, ref mA);
            doubleArray(xl, ref mA);
            doubleArray(yl, ref mA);
            doubleArray(xr, ref mA);
            doubleArray(yr, ref mA);
            intArray(ind, ref mA);
            if (k > mA)
            {
                MessageBox.Show("Index array ClipLine");
                kl = -1;
                return;
            }

            // A second limit is built from k1 and k2 alone, and every place that opens a new piece
            // compares kPiece against this one.
            mA = 999999;
            intArray(k1, ref mA);
            intArray(k2, ref mA);
            // kPnt is the index of the last point in the run being collected (-1 means no open
            // run). When a run closes, its piece gets k2 = k1 + kPnt, so kPnt + 1 is the point
            // count. kPiece is the index of the last closed piece.
            kPnt = -1;
            kPiece = -1;
            // Vertex-only mode: each vertex is classified with in_out, where a result above zero
            // keeps it and zero drops it. Because no crossing points exist here, each run is
            // padded with the neighbouring dropped vertex at both ends. Example: vertices dropped,
            // kept, kept, dropped give one piece of all four points, with k1 = 0 and k2 = 3.
            if (rad > 0)
            {
                for (ip = 0; ip <= k; ip++)
                {
                    pos = in_out(kp, ref xp, ref yp, x[ip], y[ip]);
                    if (pos == 0)
                    {
                        // A dropped vertex that follows an open run is appended as the run's
                        // closing point before the piece is recorded.
                        if (kPnt >= 0)
                        {
                            kPnt = kPnt + 1;
                            kOut = kOut + 1;
                            xl[kOut] = x[ip];
                            yl[kOut] = y[ip];
                            kPiece = kPiece + 1;
                            if (kPiece > mA)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }

                            // The first piece starts at slot 0; each later piece starts one slot
                            // after the previous piece's last slot.
                            if (kPiece == 0)
                            {
                                k1[kPiece] = 0;
                                k2[kPiece] = kPnt;
                            }

                            if (kPiece > 0)
                            {
                                k1[kPiece] = k2[kPiece - 1] + 1;
                                k2[kPiece] = k1[kPiece] + kPnt;
                            }
                        }

                        // A dropped vertex ends any run, whether or not a piece was just closed.
                        kPnt = -1;
                    }

                    if (pos > 0)
                    {
                        // Start of a run at ip > 0: the preceding dropped vertex is written first
                        // so the piece reaches across the boundary. At ip = 0 there is no
                        // predecessor, so the run begins at vertex 0 itself.
                        if (kPnt < 0 && ip > 0)
                        {
                            kPnt = kPnt + 1;
                            kOut = kOut + 1;
                            xl[kOut] = x[ip - 1];
                            yl[kOut] = y[ip - 1];
                        }

                        kPnt = kPnt + 1;
                        kOut = kOut + 1;
                        xl[kOut] = x[ip];
                        yl[kOut] = y[ip];
                    }
                }

                // A run still open at the last vertex becomes a piece only if it has two or more
                // points (kPnt > 0). A lone kept vertex yields no piece.
                if (kPnt > 0)
                {
                    kPiece = kPiece + 1;
                    if (kPiece > mA)
                    {
                        MessageBox.Show("Index array ClipLine");
                        kl = -1;
                        return;
                    }

                    if (kPiece == 0)
                    {
                        k1[kPiece] = 0;
                        k2[kPiece] = kPnt;
                    }

                    if (kPiece > 0)
                    {
                        k1[kPiece] = k2[kPiece - 1] + 1;
                        k2[kPiece] = k1[kPiece] + kPnt;
                    }
                }

                kPnt = -1;
                kl = kPiece;
                return;
            }

            // Crossing search: every polyline segment ip-1..ip is tested against every outline
            // edge with TwoLine, and a result with both xm and ym nonzero is stored as a crossing.
            // Entries are appended in discovery order, so one segment can own several entries in
            // ind/xr/yr.
            kCross = -1;
            for (ip = 1; ip <= k; ip++)
            {
                xa = x[ip - 1];
                ya = y[ip - 1];
                xb = x[ip];
                yb = y[ip];
                for (iq = 1; iq <= kp; iq++)
                {
                    xe1 = xp[iq - 1];
                    ye1 = yp[iq - 1];
                    xe2 = xp[iq];
                    ye2 = yp[iq];
                    pos = 1;
                    TwoLine(xa, ya, xe1, ye1, xb, yb, xe2, ye2, out xm, out ym, pos);
                    if (xm != 0.0 && ym != 0.0)
                    {
                        kCross = kCross + 1;
                        ind[kCross] = ip;
                        xr[kCross] = xm;
                        yr[kCross] = ym;
                    }
                }
            }

            // No crossings at all: vertices are counted by class, posA for dropped and posB for
            // kept, so the whole line can be decided at once.
            if (kCross < 0)
            {
                posA = 0;
                posB = 0;
                for (ip = 0; ip <= k; ip++)
                {
                    pos = in_out(kp, ref xp, ref yp, x[ip], y[ip]);
                    if (pos == 0)
                    {
                        posA = posA + 1;
                    }

                    if (pos > 0)
                    {
                        posB = posB + 1;
                    }
                }

                // All vertices are dropped, so the method returns with kl still -1.
                if (posA > 0 && posB == 0)
                {
                    return;
                }

                // All vertices are kept, so the whole polyline is copied as the single piece 0..k.
                // A mix of classes with no crossings falls through to the segment pass below.
                if (posA == 0 && posB > 0)
                {
                    kl = 0;
                    k1[0] = 0;
                    k2[0] = k;
                    for (ip = 0; ip <= k; ip++)
                    {
                        xl[ip] = x[ip];
                        yl[ip] = y[ip];
                    }

                    return;
                }
            }

            // Segment pass: each segment a→b is split at its own crossings, and each sub-span is
            // kept or dropped by testing its midpoint with in_out; a and b are classified
            // directly. kPnt is not reset between segments, so a run left open by one segment is
            // extended by the next.
            kPnt = -1;
            kPiece = -1;
            for (ip = 1; ip <= k; ip++)
            {
                xa = x[ip - 1];
                ya = y[ip - 1];
                xb = x[ip];
                yb = y[ip];
                // kSeg is the last index of this segment's crossings: -1 for none, 0 for one,
                // above 0 for several.
                kSeg = -1;
                for (iq = 0; iq <= kCross; iq++)
                {
                    // Crossings belong to this segment when their ind entry equals ip. Their
                    // distance from a is kept in dis for sorting.
                    if (ind[iq] == ip)
                    {
                        kSeg = kSeg + 1;
                        nxr[kSeg] = xr[iq];
                        nyr[kSeg] = yr[iq];
                        sdis1 = xr[iq] - xa;
                        sdis2 = yr[iq] - ya;
                        dis[kSeg] = Math.Sqrt(sdis1 * sdis1 + sdis2 * sdis2);
                    }
                }

                // Sorting by distance from a puts the crossings in the order they occur along a→b;
                // a single crossing needs no sort. Example: crossings at distances 7 and 3 are
                // swapped, so the one at 3 bounds the first sub-span.
                if (kSeg > 0)
                {
                    OrderPnt(kSeg, ref nxr, ref nyr, ref dis);
                }

                // The endpoint classes pick one of the four cases below, each testing a different
                // combination of above-zero and zero results.
                posA = in_out(kp, ref xp, ref yp, xa, ya);
                posB = in_out(kp, ref xp, ref yp, xb, yb);
                // Both ends are kept.
                if (posA > 0 && posB > 0)
                {
                    // With zero or one crossing, the crossing is not used. a and b are appended,
                    // and the run, including any points carried in from earlier segments, is
                    // closed as a piece.
                    if (kSeg <= 0)
                    {
                        kPnt = kPnt + 1;
                        kOut = kOut + 1;
                        xl[kOut] = xa;
                        yl[kOut] = ya;
                        kPnt = kPnt + 1;
                        kOut = kOut + 1;
                        xl[kOut] = xb;
                        yl[kOut] = yb;
                        kPiece = kPiece + 1;
                        if (kPiece > mA)
                        {
                            MessageBox.Show("Index array ClipLine");
                            kl = -1;
                            return;
                        }

                        if (kPiece == 0)
                        {
                            k1[kPiece] = 0;
                            k2[kPiece] = kPnt;
                        }

                        if (kPiece > 0)
                        {
                            k1[kPiece] = k2[kPiece - 1] + 1;
                            k2[kPiece] = k1[kPiece] + kPnt;
                        }

                        kPnt = -1;
                    }

                    // Several crossings: the spans a→c0, c(i-1)→c(i) and c(last)→b are walked in
                    // order for iq = 0 to kSeg + 1. A kept span appends both its endpoints, so
                    // adjacent kept spans repeat the shared crossing, and a dropped span closes
                    // the open run. Example with crossings c0 and c1: a→c0 kept, c0→c1 dropped and
                    // c1→b kept give a closed piece a,c0 and an open run c1,b left for the next
                    // segment.
                    if (kSeg > 0)
                    {
                        for (iq = 0; iq <= kSeg + 1; iq++)
                        {
                            if (iq == 0)
                            {
                                xm = 0.5 * (xa + nxr[iq]);
                                ym = 0.5 * (ya + nyr[iq]);
                            }

                            if (iq > 0 && iq <= kSeg)
                            {
                                xm = 0.5 * (nxr[iq - 1] + nxr[iq]);
                                ym = 0.5 * (nyr[iq - 1] + nyr[iq]);
                            }

                            if (iq == kSeg + 1)
                            {
                                xm = 0.5 * (nxr[iq - 1] + xb);
                                ym = 0.5 * (nyr[iq - 1] + yb);
                            }

                            // Each span's class is taken from its midpoint alone.
                            pos = in_out(kp, ref xp, ref yp, xm, ym);
                            if (pos > 0)
                            {
                                if (iq == 0)
                                {
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = xa;
                                    yl[kOut] = ya;
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq];
                                    yl[kOut] = nyr[iq];
                                }

                                if (iq > 0 && iq <= kSeg)
                                {
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq - 1];
                                    yl[kOut] = nyr[iq - 1];
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq];
                                    yl[kOut] = nyr[iq];
                                }

                                if (iq == kSeg + 1)
                                {
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq - 1];
                                    yl[kOut] = nyr[iq - 1];
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = xb;
                                    yl[kOut] = yb;
                                }
                            }

                            // On a dropped span, a run of two or more points becomes a piece; a
                            // shorter run is discarded by the reset.
                            if (pos == 0)
                            {
                                if (kPnt > 0)
                                {
                                    kPiece = kPiece + 1;
                                    if (kPiece > mA)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kPiece == 0)
                                    {
                                        k1[kPiece] = 0;
                                        k2[kPiece] = kPnt;
                                    }

                                    if (kPiece > 0)
                                    {
                                        k1[kPiece] = k2[kPiece - 1] + 1;
                                        k2[kPiece] = k1[kPiece] + kPnt;
                                    }
                                }

                                kPnt = -1;
                            }
                        }
                    }
                } // if ab && ac

                // Start kept, end dropped.
                if (posA > 0 && posB == 0)
                {
                    // No crossing: the pending run count is reset and nothing is appended for this
                    // segment.
                    if (kSeg < 0)
                    {
                        kPnt = -1;
                    }

                    // One crossing: if the span a→c0 tests kept, a and c0 are appended to the
                    // current run and the run is closed as a piece.
                    if (kSeg == 0)
                    {
                        xm = 0.5 * (xa + nxr[0]);
                        ym = 0.5 * (ya + nyr[0]);
                        pos = in_out(kp, ref xp, ref yp, xm, ym);
                        if (pos > 0)
                        {
                            kPnt = kPnt + 1;
                            kOut = kOut + 1;
                            xl[kOut] = xa;
                            yl[kOut] = ya;
                            kPnt = kPnt + 1;
                            kOut = kOut + 1;
                            xl[kOut] = nxr[0];
                            yl[kOut] = nyr[0];
                            kPiece = kPiece + 1;
                            if (kPiece > mA)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }

                            if (kPiece == 0)
                            {
                                k1[kPiece] = 0;
                                k2[kPiece] = kPnt;
                            }

                            if (kPiece > 0)
                            {
                                k1[kPiece] = k2[kPiece - 1] + 1;
                                k2[kPiece] = k1[kPiece] + kPnt;
                            }

                            kPnt = -1;
                        }
                    }

                    // Several crossings: the spans a→c0 and each c(i-1)→c(i) are tested, but the
                    // last span c(kSeg)→b is not examined. Each kept span is appended to the
                    // current run, which is then closed right away, so a run carried in joins the
                    // first kept span.
                    if (kSeg > 0)
                    {
                        for (iq = 0; iq <= kSeg; iq++)
                        {
                            if (iq == 0)
                            {
                                xm = 0.5 * (xa + nxr[iq]);
                                ym = 0.5 * (ya + nyr[iq]);
                            }

                            if (iq > 0 && iq <= kSeg)
                            {
                                xm = 0.5 * (nxr[iq - 1] + nxr[iq]);
                                ym = 0.5 * (nyr[iq - 1] + nyr[iq]);
                            }

                            pos = in_out(kp, ref xp, ref yp, xm, ym);
                            if (pos > 0)
                            {
                                if (iq == 0)
                                {
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = xa;
                                    yl[kOut] = ya;
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq];
                                    yl[kOut] = nyr[iq];
                                    kPiece = kPiece + 1;
                                    if (kPiece == 0)
                                    {
                                        k1[kPiece] = 0;
                                        k2[kPiece] = kPnt;
                                    }

                                    if (kPiece > 0)
                                    {
                                        k1[kPiece] = k2[kPiece - 1] + 1;
                                        k2[kPiece] = k1[kPiece] + kPnt;
                                    }

                                    kPnt = -1;
                                }

                                if (iq > 0 && iq <= kSeg)
                                {
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq - 1];
                                    yl[kOut] = nyr[iq - 1];
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq];
                                    yl[kOut] = nyr[iq];
                                    kPiece = kPiece + 1;
                                    if (kPiece > mA)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kPiece == 0)
                                    {
                                        k1[kPiece] = 0;
                                        k2[kPiece] = kPnt;
                                    }

                                    if (kPiece > 0)
                                    {
                                        k1[kPiece] = k2[kPiece - 1] + 1;
                                        k2[kPiece] = k1[kPiece] + kPnt;
                                    }

                                    kPnt = -1;
                                }
                            }
                        }
                    }
                } // if ab && ac

                // Start dropped, end kept.
                if (posA == 0 && posB > 0)
                {
                    // No crossing: the run count is reset and the rest of this iteration is
                    // skipped.
                    if (kSeg < 0)
                    {
                        kPnt = -1;
                        continue;
                    }

                    // One crossing: the span c0→b counts as kept for any nonzero in_out result.
                    // When it passes, c0 and b are appended and closed as a piece.
                    if (kSeg == 0)
                    {
                        xm = 0.5 * (nxr[0] + xb);
                        ym = 0.5 * (nyr[0] + yb);
                        pos = in_out(kp, ref xp, ref yp, xm, ym);
                        if (pos != 0)
                        {
                            kPnt = kPnt + 1;
                            kOut = kOut + 1;
                            xl[kOut] = nxr[0];
                            yl[kOut] = nyr[0];
                            kPnt = kPnt + 1;
                            kOut = kOut + 1;
                            xl[kOut] = xb;
                            yl[kOut] = yb;
                            kPiece = kPiece + 1;
                            if (kPiece > mA)
                            {
                                MessageBox.Show("Index array ClipLine");
                                kl = -1;
                                return;
                            }

                            if (kPiece == 0)
                            {
                                k1[kPiece] = 0;
                                k2[kPiece] = kPnt;
                            }

                            if (kPiece > 0)
                            {
                                k1[kPiece] = k2[kPiece - 1] + 1;
                                k2[kPiece] = k1[kPiece] + kPnt;
                            }

                            kPnt = -1;
                        }
                    }

                    // Several crossings: iq runs from 1 to kSeg. For iq below kSeg, the span
                    // between crossings iq-1 and iq is tested; at iq == kSeg, the span from
                    // crossing kSeg to b is tested. With kSeg = 1, only c1→b is examined. Each
                    // kept span is closed as a piece.
                    if (kSeg > 0)
                    {
                        for (iq = 1; iq <= kSeg; iq++)
                        {
                            if (iq > 0 && iq < kSeg)
                            {
                                xm = 0.5 * (nxr[iq - 1] + nxr[iq]);
                                ym = 0.5 * (nyr[iq - 1] + nyr[iq]);
                            }

                            if (iq == kSeg)
                            {
                                xm = 0.5 * (nxr[iq] + xb);
                                ym = 0.5 * (nyr[iq] + yb);
                            }

                            pos = in_out(kp, ref xp, ref yp, xm, ym);
                            if (pos > 0)
                            {
                                if (iq > 0 && iq < kSeg)
                                {
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq - 1];
                                    yl[kOut] = nyr[iq - 1];
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq];
                                    yl[kOut] = nyr[iq];
                                    kPiece = kPiece + 1;
                                    if (kPiece > mA)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kPiece == 0)
                                    {
                                        k1[kPiece] = 0;
                                        k2[kPiece] = kPnt;
                                    }

                                    if (kPiece > 0)
                                    {
                                        k1[kPiece] = k2[kPiece - 1] + 1;
                                        k2[kPiece] = k1[kPiece] + kPnt;
                                    }

                                    kPnt = -1;
                                }

                                if (iq == kSeg)
                                {
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = nxr[iq];
                                    yl[kOut] = nyr[iq];
                                    kPnt = kPnt + 1;
                                    kOut = kOut + 1;
                                    xl[kOut] = xb;
                                    yl[kOut] = yb;
                                    kPiece = kPiece + 1;
                                    if (kPiece > mA)
                                    {
                                        MessageBox.Show("Index array ClipLine");
                                        kl = -1;
                                        return;
                                    }

                                    if (kPiece == 0)
                                    {
                                        k1[kPiece] = 0;
                                        k2[kPiece] = kPnt;
                                    }

                                    if (kPiece > 0)
                                    {
                                        k1[kPiece] = k2[kPiece - 1] + 1;
                                        k2[kPiece] = k1[kPiece] + kPnt;
                                    }

                                    kPnt = -1;
                                }
                            }
                        }
                    }
                } // if ab && ac

                // Both ends dropped: only spans between consecutive crossings can be kept, and
                // each kept one is closed as a piece. With zero or one crossing, nothing is
                // appended.
                if (posA == 0 && posB == 0)
                {
                    if (kSeg > 0 && kSeg > 0)
                    {
                        for (iq = 1; iq <= kSeg; iq++)
                        {
                            xm = 0.5 * (nxr[iq - 1] + nxr[iq]);
                            ym = 0.5 * (nyr[iq - 1] + nyr[iq]);
                            pos = in_out(kp, ref xp, ref yp, xm, ym);
                            if (pos > 0)
                            {
                                kPnt = kPnt + 1;
                                kOut = kOut + 1;
                                xl[kOut] = nxr[iq - 1];
                                yl[kOut] = nyr[iq - 1];
                                kPnt = kPnt + 1;
                                kOut = kOut + 1;
                                xl[kOut] = nxr[iq];
                                yl[kOut] = nyr[iq];
                                kPiece = kPiece + 1;
                                if (kPiece > mA)
                                {
                                    MessageBox.Show("Index array ClipLine");
                                    kl = -1;
                                    return;
                                }

                                if (kPiece == 0)
                                {
                                    k1[kPiece] = 0;
                                    k2[kPiece] = kPnt;
                                }

                                if (kPiece > 0)
                                {
                                    k1[kPiece] = k2[kPiece - 1] + 1;
                                    k2[kPiece] = k1[kPiece] + kPnt;
                                }

                                kPnt = -1;
                            }
                        }
                    }
                } // if ab && ac
            } // for ip

            // After the last segment, an open run of two or more points becomes the final piece.
            if (kPnt > 0)
            {
                kPiece = kPiece + 1;
                if (kPiece > mA)
                {
                    MessageBox.Show("Index array ClipLine");
                    kl = -1;
                    return;
                }

                if (kPiece == 0)
                {
                    k1[kPiece] = 0;
                    k2[kPiece] = kPnt;
                }

                if (kPiece > 0)
                {
                    k1[kPiece] = k2[kPiece - 1] + 1;
                    k2[kPiece] = k1[kPiece] + kPnt;
                }
            }

            // kl is the index of the last piece, so the piece count is kl + 1; -1 means none.
            kl = kPiece;
        }

        /// <summary>
        /// Draws the polyline x/y (points 0..k) on a print page in one of styles 8 to 14. Each map
        /// point is placed at pixel (ix, iy) plus 10 × its offset from (xCorner[2], yCorner[2]) /
        /// pPi / sPixInch, with the y offset subtracted because page y grows downward. Dash and gap
        /// lengths are in map units along each segment, and every segment restarts its pattern at
        /// its own first point. The caller's pen is changed in place.
        /// </summary>
        public static void Print_LineStyle(PrintPageEventArgs e, double sPixInch, int iScaleMap,
            double[] xCorner, double[] yCorner,
            System.Drawing.Pen jColor, int iStyle, int iWid, int k, double[] x, double[] y, int ix, int iy)
        {
            int px1, py1, px2, py2;
            double xs, ys, ye, xe;
            double dLen = 0.0;
            double sStep = 0.0;
            double sStep2 = 0.0;
            double dx, dy, d1, t, disp;
            double dDeg = 3.1415926;

            // Styles outside 8..14 draw nothing.
            if (iStyle < 8 || iStyle > 14)
            {
                return;
            }

            // pPi is 0.01 × iScaleMap and, together with sPixInch, divides map offsets into
            // pixels. Example: iScaleMap = 500, sPixInch = 1 and an offset of 50 give 10 × 50 / 5
            // / 1 = 100 pixels.
            double pPi = 0.01 * iScaleMap;
            // The pen is forced solid first, so a dash style already set on it does not carry into
            // styles 8 to 13.
            jColor.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            // Dash parameters in map units: dLen is the long dash, sStep is the gap after each
            // dash, and sStep2 is the short dash of styles 12 and 13. Style 10 draws 8-long dashes
            // with 1.1 gaps; style 11 draws 4-long dashes with 0.7 gaps.
            if (iStyle == 10)
            {
                sStep2 = 0;
                dLen = 8;
                sStep = 1.1;
            }

            if (iStyle == 11)
            {
                sStep2 = 0;
                dLen = 4;
                sStep = 0.7;
            }

            // Style 12 draws long dash 8, gap 1, short dash 4, gap 1; style 13 is the same with a
            // 0.3 short dash, which prints close to a dot.
            if (iStyle == 12)
            {
                dLen = 8;
                sStep = 1;
                sStep2 = 4;
            }

            if (iStyle == 13)
            {
                dLen = 8;
                sStep = 1;
                sStep2 = 0.3;
            }

            // Styles 8, 9 and 14 draw each segment as one stroke.
            if (iStyle == 8 || iStyle == 9 || iStyle == 14)
            {
                sStep2 = 0;
                dLen = 30;
                sStep = 0;
            }

            py1 = 0;
            py2 = py1;
            px2 = py1;
            px1 = py1;
            double dZero = 0.0;
            t = dZero;
            disp = dZero;
            d1 = dZero;
            dy = dZero;
            dx = dZero;
            double dStart = 0.0;
            xe = dStart;
            ye = dStart;
            ys = dStart;
            xs = dStart;

            // The pen width is set once for all segments. Style 14 sets it to 2 on its first
            // segment, and it stays 2 on return.
            jColor.Width = iWid;
            for (int number = 1; number <= k; number++)
            {
                dx = x[number] - x[number - 1];
                dy = y[number] - y[number - 1];
                // Segment length d1 and direction t are computed here. t is moved from (-π, π]
                // into [0, 2π) using dDeg as π, and only its sine and cosine are used to step
                // along the segment.
                d1 = Math.Sqrt(dx * dx + dy * dy);
                t = Math.Atan2(dy, dx);
                if (t < 0)
                {
                    t = t + 2 * dDeg;
                }

                // Styles 8 and 9 draw one solid line per segment.
                if (iStyle == 8 || iStyle == 9)
                {
                    dx = x[number - 1] - xCorner[2];
                    dy = y[number - 1] - yCorner[2];
                    // Convert.ToInt32 rounds to the nearest integer, sending halves to the even
                    // neighbour.
                    int ii = Convert.ToInt32(10 * dx / pPi / sPixInch);
                    int jj = Convert.ToInt32(10 * dy / pPi / sPixInch);
                    px1 = ix + ii;
                    py1 = iy - jj;
                    dx = x[number] - xCorner[2];
                    dy = y[number] - yCorner[2];
                    int i1 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                    int j1 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                    px2 = ix + i1;
                    py2 = iy - j1;
                    e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                }

                // Styles 10 and 11 draw a dashed line.
                if (iStyle == 10 || iStyle == 11)
                {
                    xs = x[number - 1];
                    ys = y[number - 1];
                    disp = 0;

                    // A segment no longer than one dash is drawn whole.
                    if (d1 <= dLen)
                    {
                        xe = x[number];
                        ye = y[number];
                        dx = xs - xCorner[2];
                        dy = ys - yCorner[2];
                        int i1 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int j1 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px1 = ix + i1;
                        py1 = iy - j1;
                        dx = xe - xCorner[2];
                        dy = ye - yCorner[2];
                        int k9 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int l9 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px2 = ix + k9;
                        py2 = iy - l9;
                        e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                        continue;
                    }

                    // disp tracks the distance along the segment and xs/ys the current dash start.
                    // Each pass draws a dash ending dLen further on, or at the segment end if that
                    // comes first, then skips a gap of sStep. Example for style 10 on a 20-long
                    // segment: dashes 0–8, 9.1–17.1 and 18.2–20 are drawn, then disp = 27.3 ends
                    // the loop.
                    do
                    {
                        disp = disp + dLen;
                        if (disp < d1)
                        {
                            xe = xs + dLen * Math.Cos(t);
                            ye = ys + dLen * Math.Sin(t);
                        }

                        if (disp >= d1)
                        {
                            xe = x[number];
                            ye = y[number];
                        }

                        dx = xs - xCorner[2];
                        dy = ys - yCorner[2];
                        int k1 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int l1 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px1 = ix + k1;
                        py1 = iy - l1;
                        dx = xe - xCorner[2];
                        dy = ye - yCorner[2];
                        int m1 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int n1 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px2 = ix + m1;
                        py2 = iy - n1;
                        e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                        xs = xe + sStep * Math.Cos(t);
                        ys = ye + sStep * Math.Sin(t);
                        disp = disp + sStep;
                    } while (disp < d1);
                }

                // Styles 12 and 13 repeat long dash, gap, short dash, gap.
                if (iStyle == 12 || iStyle == 13)
                {
                    xs = x[number - 1];
                    ys = y[number - 1];
                    disp = 0;

                    if (d1 <= dLen)
                    {
                        xe = x[number];
                        ye = y[number];
                        dx = xs - xCorner[2];
                        dy = ys - yCorner[2];
                        int i6 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int j6 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px1 = ix + i6;
                        py1 = iy - j6;
                        dx = xe - xCorner[2];
                        dy = ye - yCorner[2];
                        int k6 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int l6 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px2 = ix + k6;
                        py2 = iy - l6;
                        e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                        continue;
                    }

                    // Example for style 12 on a 20-long segment: long dash 0–8, gap to 9, short
                    // dash 9–13, gap to 14, long dash clamped to 14–20, and then disp = 21 breaks
                    // out.
                    do
                    {
                        disp = disp + dLen;
                        if (disp < d1)
                        {
                            xe = xs + dLen * Math.Cos(t);
                            ye = ys + dLen * Math.Sin(t);
                        }

                        if (disp >= d1)
                        {
                            xe = x[number];
                            ye = y[number];
                        }

                        dx = xs - xCorner[2];
                        dy = ys - yCorner[2];
                        int i6 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int j6 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px1 = ix + i6;
                        py1 = iy - j6;
                        dx = xe - xCorner[2];
                        dy = ye - yCorner[2];
                        int k6 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                        int l6 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                        px2 = ix + k6;
                        py2 = iy - l6;
                        e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                        xs = xe + sStep * Math.Cos(t);
                        ys = ye + sStep * Math.Sin(t);
                        disp = disp + sStep;
                        // The segment ended inside the gap after the long dash, so no short dash
                        // is drawn.
                        if (disp >= d1)
                        {
                            break;
                        }

                        // disp now measures to the end of the short dash. If that is still before
                        // the segment end, the short dash is drawn and xs moves past the following
                        // gap.
                        disp = disp + sStep2;
                        if (disp < d1)
                        {
                            xe = xs + sStep2 * Math.Cos(t);
                            ye = ys + sStep2 * Math.Sin(t);
                            dx = xs - xCorner[2];
                            dy = ys - yCorner[2];
                            int m1 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                            int n1 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                            px1 = ix + m1;
                            py1 = iy - n1;
                            dx = xe - xCorner[2];
                            dy = ye - yCorner[2];
                            int m2 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                            int n2 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                            px2 = ix + m2;
                            py2 = iy - n2;
                            e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                            xs = xe + sStep * Math.Cos(t);
                            ys = ye + sStep * Math.Sin(t);
                            disp = disp + sStep;
                        }

                        // Once disp has passed the segment end after the short-dash step, a final
                        // stroke is drawn from the current xs/ys to the segment's last point.
                        if (disp >= d1)
                        {
                            xe = x[number];
                            ye = y[number];
                            dx = xs - xCorner[2];
                            dy = ys - yCorner[2];
                            int m3 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                            int n3 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                            px1 = ix + m3;
                            py1 = iy - n3;
                            dx = xe - xCorner[2];
                            dy = ye - yCorner[2];
                            int m4 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                            int n4 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                            px2 = ix + m4;
                            py2 = iy - n4;
                            e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                        }
                    } while (disp < d1);
                }

                // Style 14 draws one line per segment with pen width 2 and a custom pattern of 1
                // on, 2 off, repeated. Dash pattern lengths scale with the pen width, and
                // assigning DashPattern switches the pen to a custom dash style.
                if (iStyle == 14)
                {
                    dx = x[number - 1] - xCorner[2];
                    dy = y[number - 1] - yCorner[2];
                    int i2 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                    int j2 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                    px1 = ix + i2;
                    py1 = iy - j2;
                    dx = x[number] - xCorner[2];
                    dy = y[number] - yCorner[2];
                    int i3 = Convert.ToInt32(10 * dx / pPi / sPixInch);
                    int j3 = Convert.ToInt32(10 * dy / pPi / sPixInch);
                    px2 = ix + i3;
                    py2 = iy - j3;
                    jColor.Width = 2;
                    float[] myPattern = new float[4];
                    myPattern[0] = 1;
                    myPattern[1] = 2;
                    myPattern[2] = 1;
                    myPattern[3] = 2;
                    jColor.DashPattern = myPattern;
                    e.Graphics.DrawLine(jColor, px1, py1, px2, py2);
                }
            } // for number

            // The pen is left solid for the caller, but its width is not restored.
            jColor.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        }

        /// <summary>
        /// Sorts entries 0..k ascending by r, where k is the last index and not a count, swapping x
        /// and y along so each point keeps its distance. Each position ia is compared with every
        /// later ib and swapped when larger. Example: r = {5, 2, 3} with k = 2 becomes {2, 5, 3}
        /// after ia = 0 and {2, 3, 5} after ia = 1.
        /// </summary>
        public static void OrderPnt(int k,
            ref double[] x, ref double[] y, ref double[] r)
        {
            int iZero = 0;
            int ia, ib;
            int ic = iZero;
            ib = iZero;
            ia = iZero;
            double rTmp;
            double xTmp, yTmp;
            double dZero = 0.0;
            yTmp = dZero;
            xTmp = dZero;
            rTmp = dZero;

            for (ia = 0; ia < k; ia++)
            {
                ic = ia + 1;
                for (ib = ic; ib <= k; ib++)
                {
                    if (r[ia] > r[ib])
                    {
                        rTmp = r[ia];
                        xTmp = x[ia];
                        yTmp = y[ia];
                        r[ia] = r[ib];
                        x[ia] = x[ib];
                        y[ia] = y[ib];
                        r[ib] = rTmp;
                        x[ib] = xTmp;
                        y[ib] = yTmp;
                    }
                }
            }
        }

        /// <summary>
        /// Draws tText with its layout starting at (ix, iy), using a font requested by the family
        /// name "Bold" at size hText. The font and string format are created and disposed on every
        /// call; the brush belongs to the caller and is not disposed.
        /// </summary>
        public static void Print_Vertical(PrintPageEventArgs e, string tText, int ix, int iy, int hText,
            SolidBrush dBrush)
        {
            Graphics graphics = e.Graphics;
            using (Font nvFont =
                new Font("Bold",
                    hText))
            using (StringFormat sFormat = new StringFormat())
            {
                // DirectionVertical makes each text line run top to bottom instead of left to
                // right.
                sFormat.FormatFlags |= StringFormatFlags.DirectionVertical;

                graphics.DrawString(tText, nvFont, dBrush, ix, iy, sFormat);
            }
        }

        /// <summary>
        /// Draws a small tree glyph: a 4-wide base line, a trunk rising 8 from its centre, and
        /// three circles of diameter 4 at the top. All offsets are fixed in the page graphics'
        /// units, and only jColor is used for drawing.
        /// </summary>
        public static void Print_Maple(PrintPageEventArgs e, int x, int y, SolidBrush iColor, System.Drawing.Pen jColor)
        {
            Graphics graphics = e.Graphics;
            int iShift = 10;
            int iHalf = 3;
            int iSize = 4;
            int xc = x;
            // The base sits iShift + iHalf = 13 below y and runs from xc - 2 to xc + 2; the trunk
            // then rises 2 × iSize = 8 to yc - 8.
            int yc = y + iShift + iHalf;
            int x1 = xc - (iSize / 2);
            int y1 = yc;
            int x2 = xc + (iSize / 2);
            int y2 = yc;
            Point p1 = new Point(x1, y1);
            Point p2 = new Point(x2, y2);
            graphics.DrawLine(jColor, p1, p2);
            x1 = xc;
            y1 = yc;
            x2 = xc;
            y2 = yc - 2 * iSize;
            p1 = new Point(x1, y1);
            p2 = new Point(x2, y2);
            graphics.DrawLine(jColor, p1, p2);
            // The circle centres are the top at (xc, yc - 9) and the sides at (xc ± 3, yc - 5).
            // iHalf / 2 is integer division, so it contributes 1.
            x1 = xc;
            y1 = yc - iHalf;
            y1 = y1 - (2 * iHalf);
            x2 = xc + iHalf;
            y2 = yc + (iHalf / 2);
            y2 = y2 - (2 * iHalf);
            int x3 = xc - iHalf;
            int y3 = y2;
            graphics.DrawEllipse(jColor, x1 - (iSize / 2), y1 - (iSize / 2), iSize, iSize);
            graphics.DrawEllipse(jColor, x2 - (iSize / 2), y2 - (iSize / 2), iSize, iSize);
            graphics.DrawEllipse(jColor, x3 - (iSize / 2), y3 - (iSize / 2), iSize, iSize);
        }

        /// <summary>
        /// Draws the same base and trunk as Print_Maple, topped by a closed arrowhead outline
        /// instead of circles.
        /// </summary>
        public static void Print_Pine(PrintPageEventArgs e, int x, int y, SolidBrush iColor, System.Drawing.Pen jColor)
        {
            Graphics graphics = e.Graphics;
            int iShift = 10;
            int iHalf = 3;
            int iSize = 4;
            int xc = x;
            int yc = y + iShift + iHalf;
            int x1 = xc - (iSize / 2);
            int y1 = yc;
            int x2 = xc + (iSize / 2);
            int y2 = yc;
            Point p1 = new Point(x1, y1);
            Point p2 = new Point(x2, y2);
            graphics.DrawLine(jColor, p1, p2);
            x1 = xc;
            y1 = yc;
            x2 = xc;
            y2 = yc - 2 * iSize;
            p1 = new Point(x1, y1);
            p2 = new Point(x2, y2);
            graphics.DrawLine(jColor, p1, p2);
            // The five points repeat the first point last so DrawLines closes the shape: tip (xc,
            // yc - 8), left (xc - 3, yc - 3), notch (xc, yc - 4) and right (xc + 3, yc - 3).
            Point[] mPoints = new Point[5];
            mPoints[0].X = xc;
            mPoints[0].Y = yc - 2 * iSize;
            mPoints[1].X = xc - iHalf;
            mPoints[1].Y = yc - iHalf;
            mPoints[2].X = xc;
            mPoints[2].Y = yc - iSize;
            mPoints[3].X = xc + iHalf;
            mPoints[3].Y = yc - iHalf;
            mPoints[4].X = xc;
            mPoints[4].Y = yc - 2 * iSize;
            graphics.DrawLines(jColor, mPoints);
        }

        /// <summary>
        /// Draws three circles of diameter 4 with no trunk, around yc = y + 10: the top at (xc, yc
        /// - 3) and the sides at (xc ± 3, yc + 1), where iHalf / 2 is integer 1.
        /// </summary>
        public static void Print_Bush(PrintPageEventArgs e, int x, int y, SolidBrush iColor, System.Drawing.Pen jColor)
        {
            Graphics graphics = e.Graphics;
            int iShift = 10;
            int iHalf = 3;
            int iSize = 4;
            int xc = x;
            int yc = y + iShift;
            int x1 = xc;
            int y1 = yc - iHalf;
            int x2 = xc + iHalf;
            int y2 = yc + (iHalf / 2);
            int x3 = xc - iHalf;
            int y3 = y2;
            graphics.DrawEllipse(jColor, x1 - iSize / 2, y1 - iSize / 2, iSize, iSize);
            graphics.DrawEllipse(jColor, x2 - iSize / 2, y2 - iSize / 2, iSize, iSize);
            graphics.DrawEllipse(jColor, x3 - iSize / 2, y3 - iSize / 2, iSize, iSize);
        }

        /// <summary>
        /// Converts and rounds the areas of parts 1..kPolFin into dCalc and dLeg; index 0 is not
        /// touched. It then nudges those values so their sums match the rounded totals sArea and
        /// arExter. The difference is counted in units of the last kept digit and removed one unit
        /// at a time, cycling over the parts from part 1. arLegFin is modified in place wherever it
        /// is within 0.0005 of arCalcFin.
        /// </summary>
        public static void Equal_Area(int iSquare, int iPrecision, double sArea, double arExter,
            int kPolFin, double[] arCalcFin, double[] arLegFin, double[] dCalc, double[] dLeg)
        {
            string sTmp = "";
            string sTmpLeg = "";
            int kOst;
            double sArCalcFin, sArLegFin, sSumLeg, sCalc, sLeg, sResult;
            int k1 = 0;
            double sSumCorr = 0.0;
            double sdCorr = 0.0;
            double sMain = sArea;
            double sAdd = arExter;
            int ii, iSum, iSumLeg, ii1, ii2, kk;
            int kCorr = 0;
            double sSumCalc = 0.0;
            sSumLeg = sSumCalc = 0.0;
            ii = iSum = iSumLeg = ii1 = ii2 = kk = 0;

            // Выполняются проверки размерностей переменных
            int mA = 999999;
            doubleArray(arCalcFin, ref mA);
            doubleArray(arLegFin, ref mA);
            doubleArray(dCalc, ref mA);
            doubleArray(dLeg, ref mA);
            if (kPolFin > mA)
            {
                MessageBox.Show("Index array Equal_Area");
                return;
            }

            // k1 = 10^iPrecision turns rounded values into whole counts of the last digit, and
            // sdCorr is that digit's size. iPrecision 5 leaves k1 = 0 here, so every count is 0
            // and no correction is applied.
            if (iPrecision == 1)
            {
                k1 = 10;
                sdCorr = 0.1;
            }

            if (iPrecision == 2)
            {
                k1 = 100;
                sdCorr = 0.01;
            }

            if (iPrecision == 3)
            {
                k1 = 1000;
                sdCorr = 0.001;
            }

            if (iPrecision == 4)
            {
                k1 = 10000;
                sdCorr = 0.0001;
            }

            // The totals go through the same conversion and rounding as the parts, so both sides
            // of the later comparison carry the same rounding.
            AreaConvert(sMain, iSquare, out sResult); // Конвертация
            Precision_Set(iPrecision, sResult, out sTmp, out sMain); // Округление
            AreaConvert(sAdd, iSquare, out sResult);
            Precision_Set(iPrecision, sResult, out sTmpLeg, out sAdd);

            for (int number = 1; number <= kPolFin; number++)
            {
                // Values this close before conversion are made equal, so both columns convert and
                // round to the same digits.
                sArCalcFin = Math.Abs(arCalcFin[number] - arLegFin[number]);
                if (sArCalcFin < 0.0005)
                {
                    arLegFin[number] = arCalcFin[number];
                }

                AreaConvert(arCalcFin[number], iSquare, out sCalc);
                AreaConvert(arLegFin[number], iSquare, out sLeg);
                Precision_Set(iPrecision, sCalc, out sTmp, out sArCalcFin);
                sCalc = sArCalcFin;
                Precision_Set(iPrecision, sLeg, out sTmpLeg, out sArLegFin);
                sLeg = sArLegFin;
                dCalc[number] = sCalc;
                dLeg[number] = sLeg;
                sSumCalc = sSumCalc + sCalc;
                sSumLeg = sSumLeg + sLeg;
            } // конец number

            // The sums are rounded again because adding rounded doubles can leave binary residue
            // beyond the last digit.
            Precision_Set(iPrecision, sSumCalc, out sTmp, out sArCalcFin);
            sSumCalc = sArCalcFin;
            Precision_Set(iPrecision, sSumLeg, out sTmpLeg, out sArLegFin);
            sSumLeg = sArLegFin; // округление сумм

            // Correction runs only when the rounded sum of parts is within 0.1 of the rounded
            // total; a larger gap is left as is. The same check also decides whether the dLeg
            // column below is corrected.
            sSumCorr = Math.Abs(sSumCalc - sMain);
            if (sSumCorr < 0.1)
            {
                // Convert.ToInt32 rounds to the nearest integer, so a product such as 1001.9999999
                // still gives the whole count 1002.
                ii1 = Convert.ToInt32(k1 * sMain);
                ii2 = Convert.ToInt32(k1 * sAdd);
                iSum = Convert.ToInt32(k1 * sSumCalc);
                iSumLeg = Convert.ToInt32(k1 * sSumLeg);
                // kOst is the number of last-digit units by which the parts exceed the total.
                // Example with iPrecision 2: a total of 10.00 and parts 3.34, 3.34, 3.34 give 1002
                // − 1000 = 2, so parts 1 and 2 drop to 3.33 and the sum becomes 10.00.
                kOst = iSum - ii1;

                if (kOst > 0)
                {
                    kk = 0;
                    // The inner loop takes one unit from each part in turn and stops after kOst
                    // units. If kOst exceeds kPolFin, the outer loop starts again at part 1; with
                    // kOst = 5 and three parts, parts 1 and 2 lose two units and part 3 loses one.
                    for (ii = 1; ii <= kOst; ii++)
                    {
                        for (kCorr = 1; kCorr <= kPolFin; kCorr++)
                        {
                            kk = kk + 1;
                            dCalc[kCorr] = dCalc[kCorr] - sdCorr;
                            if (kk == kOst)
                            {
                                break;
                            }
                        }

                        if (kk == kOst)
                        {
                            break;
                        }
                    }
                }

                // When the parts fall short of the total, the same cycle adds units instead.
                if (kOst < 0)
                {
                    kOst = ii1 - iSum;
                    kk = 0;
                    for (ii = 1; ii <= kOst; ii++)
                    {
                        for (kCorr = 1; kCorr <= kPolFin; kCorr++)
                        {
                            kk = kk + 1;
                            dCalc[kCorr] = dCalc[kCorr] + sdCorr;
                            if (kk == kOst)
                            {
                                break;
                            }
                        }

                        if (kk == kOst)
                        {
                            break;
                        }
                    }
                }

                // The dLeg column is balanced against arExter the same way, using its own counts
                // iSumLeg and ii2.
                kOst = iSumLeg - ii2;

                if (kOst > 0)
                {
                    kk = 0;
                    for (ii = 1; ii <= kOst; ii++)
                    {
                        for (kCorr = 1; kCorr <= kPolFin; kCorr++)
                        {
                            kk = kk + 1;
                            dLeg[kCorr] = dLeg[kCorr] - sdCorr;
                            if (kk == kOst)
                            {
                                break;
                            }
                        }

                        if (kk == kOst)
                        {
                            break;
                        }
                    }
                }

                if (kOst < 0)
                {
                    kOst = ii2 - iSumLeg;
                    kk = 0;
                    for (ii = 1; ii <= kOst; ii++)
                    {
                        for (kCorr = 1; kCorr <= kPolFin; kCorr++)
                        {
                            kk = kk + 1;
                            dLeg[kCorr] = dLeg[kCorr] + sdCorr;
                            if (kk == kOst)
                            {
                                break;
                            }
                        }

                        if (kk == kOst)
                        {
                            break;
                        }
                    }
                }
            } // if sSumCorr
        }

        /// <summary>
        /// Draws an X of two diagonals, 6 wide and 6 high, centred at (x, y + 10).
        /// </summary>
        public static void Print_X(PrintPageEventArgs e, int x, int y, SolidBrush iColor, System.Drawing.Pen jColor)
        {
            Graphics graphics = e.Graphics;
            int iShift = 10;
            int iSize = 6;
            int xc = x;
            int yc = y + iShift;
            int x1 = xc - (iSize / 2);
            int y1 = yc - (iSize / 2);
            int x2 = xc + (iSize / 2);
            int y2 = yc + (iSize / 2);
            Point p1 = new Point(x1, y1);
            Point p2 = new Point(x2, y2);
            graphics.DrawLine(jColor, p1, p2);
            x1 = xc - (iSize / 2);
            y1 = yc + (iSize / 2);
            x2 = xc + (iSize / 2);
            y2 = yc - (iSize / 2);
            Point p3 = new Point(x1, y1);
            Point p4 = new Point(x2, y2);
            graphics.DrawLine(jColor, p3, p4);
        }

        /// <summary>
        /// Divides an area by the constant chosen by iParam: 1 keeps it, 2 uses 10000, 3 uses
        /// 4046.856420 and 4 uses 1000. Any other iParam yields 0. Example: 25000 with iParam 2
        /// gives 2.5.
        /// </summary>
        public static void AreaConvert(double aMetre, int iParam, out double aConv)
        {
            aConv = 0.0;
            double s1 = 10000.0;
            double s2 = 4046.856420;
            double s3 = 1000.0;
            if (iParam == 1)
            {
                aConv = aMetre;
            }

            if (iParam == 2)
            {
                aConv = aMetre / s1;
            }

            if (iParam == 3)
            {
                aConv = aMetre / s2;
            }

            if (iParam == 4)
            {
                aConv = aMetre / s3;
            }
        }

        /// <summary>
        /// Rounds ar to iPrecision decimals (1 to 5) by formatting it with the F specifier and
        /// parsing the text back, returning both the text and the value. Example: 2.3456 with
        /// iPrecision 2 gives "2.35" and 2.35.
        /// </summary>
        public static void Precision_Set(int iPrecision, double ar, out string sTmp, out double sar)
        {
            sTmp = "";
            sar = 0.0;
            if (iPrecision == 1)
            {
                sTmp = string.Format("{0:F1}", ar);
            }

            if (iPrecision == 2)
            {
                sTmp = string.Format("{0:F2}", ar);
            }

            if (iPrecision == 3)
            {
                sTmp = string.Format("{0:F3}", ar);
            }

            if (iPrecision == 4)
            {
                sTmp = string.Format("{0:F4}", ar);
            }

            if (iPrecision == 5)
            {
                sTmp = string.Format("{0:F5}", ar);
            }

            sar = Convert.ToDouble(sTmp);
        }
    }
}
