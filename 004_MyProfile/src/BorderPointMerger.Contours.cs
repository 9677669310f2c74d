/*
 * Turns a triangulated surface, read as groups of four records per triangle (AddTriangle writes
 * the fourth record as a copy of the first), into contour lines, and also edits that surface.
 * ContSquare slices every triangle at each level, chains the slices into lines and orients each
 * line by sampling heights on both sides. It packs all lines into shared xg/yg arrays, with
 * per-line start and end indices in k1/k2. ContToDraw consumes those ranges: it thins, reshapes
 * and smooths each line, picks label positions, and writes records first to a scratch file and
 * then, behind a header, to the contour file. TreDelete and AddTriangle change the same
 * four-record arrays in place, by removing a triangle or appending a snapped closed ring.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
internal partial class BorderPointMerger
{
    /// <summary>
    /// Builds contour lines for every level step sRel between the lowest and highest z. It outputs
    /// kzap lines; line n occupies xg/yg from k1[n] to k2[n], with kt[n] points at level zcon[n].
    /// The arrays nd, xd, yd, xr, yr, xdp, ydp, zdp, xcs, ycs and zcs are scratch or level buffers
    /// that the caller must size. Arrays are used from index 1, except xdp/ydp/zdp and xcs/ycs,
    /// which also use index 0.
    /// </summary>
    public static void ContSquare(double sRel, int ktr, double[] xtr, double[] ytr, double[] ztr, int[] nd,
                                  double[] xd, double[] yd, double[] xr, double[] yr, double[] xdp, double[] ydp,
                                  double[] zdp, double[] xcs, double[] ycs, double[] zcs, out int kzap, double[] zcon,
                                  int[] k1, int[] k2, int[] kt, double[] xg, double[] yg, StatusBarPanel panel1)
    {
        double pi = 3.1415926;
        int kr = 0;
        int js = 0;
        double x1 = 0, y1 = 0, z1 = 0;
        double x2 = 0, y2 = 0, z2 = 0;
        double xxc = 0, yyc = 0;
        double xy, yy1, xy1, yy2, xy2, xy3, xy4, xy5, xy6, dst, fi, ffi, dzz, dzr;
        double[] xx = new double[10];
        double[] yy = new double[10];
        double[] zz = new double[10];
        kzap = 0;
        // A step below 0.1 returns with kzap still 0, so no lines are produced.
        if (sRel < 0.1)
        {
            return;
        }
        Cursor.Current = Cursors.WaitCursor;
        // kst starts high and is passed through each array call; the result minus 4 is the limit
        // that ktr must not exceed.
        int kst = 999999;
        doubleArray(xtr, ref kst);
        doubleArray(ytr, ref kst);
        doubleArray(ztr, ref kst);
        intArray(nd, ref kst);
        kst -= 4;
        if (ktr > kst)
        {
            MessageBox.Show(@"Index array 1-ContSquareMax");
            return;
        }
        // The same kind of bound, now for the output arrays; it is checked against the running
        // point count js each time a line point is stored.
        kst = 999999;
        doubleArray(xg, ref kst);
        doubleArray(yg, ref kst);
        kst -= 4;
        // Search ztr
        double zst = 9.9999999E+06;
        double zf = -9.9999999E+06;
        // Min and max over all records, including the repeated closing vertex; only levels
        // strictly between them can cross a triangle.
        for (int k = 1; k <= ktr; k++)
        {
            if (ztr[k] < zst)
            {
                zst = ztr[k];
            }
            if (ztr[k] > zf)
            {
                zf = ztr[k];
            }
        }
        // Line levels
        double z = -500.0;
        int nr = 0;
        // Levels are -500 + i*sRel, kept only when strictly between zst and zf. Example: sRel = 1,
        // zst = 10.3 and zf = 13.7 give zcs[1..3] = 11, 12, 13. Levels at or below -500 are never
        // produced, and the loop stops at the first level that reaches zf.
        for (long i = 1; i <= 100000; i++)
        {
            z = z + sRel;
            if (z >= zf)
            {
                break;
            }
            if (z > zst)
            {
                nr++;
                zcs[nr] = z;
            }
        }
        // No level lies strictly inside the height range, so no line can cross any triangle.
        if (nr == 0)
        {
            return;
        }
        panel1.Text = @"Wait...Contours Forming";
        js = 0;
        kzap = 0;
        // Loop by levels
        for (int kz = 1; kz <= nr; kz++)
        {
            // Per level: kn counts crossing points in xd/yd, two per crossed triangle, so a
            // segment is the pair at indices 2m-1 and 2m. nd holds each point's triangle number
            // (always at least 1), and jp is the last used index of xdp, where crossed triangles
            // are copied for the orientation test.
            int kn = 0;
            int jr = -3;
            // ktr / 4 triangles; records beyond the last multiple of four are ignored.
            int kx = ktr / 4;
            int jp = -1;
            // Loop by triangles
            for (int kk = 1; kk <= kx; kk++)
            {
                jr = jr + 4;
                xx[1] = xtr[jr];
                yy[1] = ytr[jr];
                zz[1] = ztr[jr];
                xx[2] = xtr[jr + 1];
                yy[2] = ytr[jr + 1];
                zz[2] = ztr[jr + 1];
                xx[3] = xtr[jr + 2];
                yy[3] = ytr[jr + 2];
                zz[3] = ztr[jr + 2];
                xx[4] = xtr[jr + 3];
                yy[4] = ytr[jr + 3];
                zz[4] = ztr[jr + 3];
                int nz = 4;
                // A vertex within 0.05*sRel of the level is pushed 0.05*sRel away from it, up if
                // at or above and down if below. This keeps vertices off the level, so a crossed
                // triangle has exactly two crossed edges. Example: sRel = 1, level 12, z = 11.98
                // gives dzz = -0.02, and z becomes 11.93. Only the local copy changes, and that
                // copy is what zdp later stores.
                for (int i = 1; i <= nz; i++)
                {
                    dzz = zz[i] - zcs[kz];
                    if (Math.Abs(dzz) < 0.05 * sRel)
                    {
                        if (dzz >= 0)
                        {
                            zz[i] = zz[i] + 0.05 * sRel;
                        }
                        if (dzz < 0)
                        {
                            zz[i] = zz[i] - 0.05 * sRel;
                        }
                    }
                }
                int js1 = 0;
                // Edges 1-2, 2-3 and 3-4, where record 4 closes the triangle. Each edge is ordered
                // low to high, and edges with equal ends are skipped because the level cannot lie
                // strictly between them.
                for (int i = 2; i <= nz; i++)
                {
                    if (zz[i - 1] != zz[i])
                    {
                        if (zz[i - 1] > zz[i])
                        {
                            x1 = xx[i];
                            y1 = yy[i];
                            z1 = zz[i];
                            x2 = xx[i - 1];
                            y2 = yy[i - 1];
                            z2 = zz[i - 1];
                        }
                        if (zz[i - 1] < zz[i])
                        {
                            x1 = xx[i - 1];
                            y1 = yy[i - 1];
                            z1 = zz[i - 1];
                            x2 = xx[i];
                            y2 = yy[i];
                            z2 = zz[i];
                        }
                        // Linear interpolation along the edge; dst*cos(fi) and dst*sin(fi) are
                        // just the x and y differences. Example: z1 = 10 at (0,0) and z2 = 14 at
                        // (4,0) at level 12 give the point (2,0).
                        if (zcs[kz] > z1 && zcs[kz] < z2)
                        {
                            js1 = js1 + 1;
                            xy = x2 - x1;
                            yy1 = y2 - y1;
                            dst = Math.Sqrt(xy * xy + yy1 * yy1);
                            fi = Math.Atan2(yy1, xy);
                            if (fi < 0)
                            {
                                fi = fi + 2.0 * pi;
                            }
                            dzz = zcs[kz] - z1;
                            kn++;
                            nd[kn] = kk;
                            xd[kn] = x1 + dst * Math.Cos(fi) * dzz / (z2 - z1);
                            yd[kn] = y1 + dst * Math.Sin(fi) * dzz / (z2 - z1);
                            // On the second crossing, the whole triangle with its shifted z values
                            // is appended as four records to xdp/ydp/zdp, starting at index 0; the
                            // orientation step later searches these.
                            if (js1 == 2)
                            {
                                jp = jp + 1;
                                xdp[jp] = xx[1];
                                ydp[jp] = yy[1];
                                zdp[jp] = zz[1];
                                jp = jp + 1;
                                xdp[jp] = xx[2];
                                ydp[jp] = yy[2];
                                zdp[jp] = zz[2];
                                jp = jp + 1;
                                xdp[jp] = xx[3];
                                ydp[jp] = yy[3];
                                zdp[jp] = zz[3];
                                jp = jp + 1;
                                xdp[jp] = xx[4];
                                ydp[jp] = yy[4];
                                zdp[jp] = zz[4];
                            }
                        }
                    }
                }
            }
            // A lone segment (kn = 2) is dropped. With two or more, each kj pass pulls out one
            // connected line, marks its segments used and compacts the rest, so one level yields
            // at most nR lines.
            if (kn >= 3)
            {
                int nR = kn;
                for (int kj = 1; kj <= nR; kj++)
                {
                    if (kn < 3)
                    {
                        break;
                    }
                    int nz = kn;
                    int jz = 0;
                    int js1 = 0;
                    // Looks for an open end: a segment endpoint that lies within 0.001 of no
                    // endpoint of any other segment. Starting there lets the chain walk the whole
                    // open line in one direction.
                    for (int i = 2; i <= nz; i = i + 2)
                    {
                        js1 = 0;
                        xy = xd[i - 1];
                        yy1 = yd[i - 1];
                        xy1 = xd[i];
                        yy2 = yd[i];

                        for (int k = 2; k <= kn; k = k + 2)
                        {
                            if (i == k)
                            {
                            }
                            else
                            {
                                xy4 = xy - xd[k - 1];
                                xy5 = yy1 - yd[k - 1];
                                xy6 = Math.Sqrt(xy4 * xy4 + xy5 * xy5);
                                if (xy6 < .001)
                                {
                                    js1 = js1 + 1;
                                    break;
                                }
                                xy4 = xy - xd[k];
                                xy5 = yy1 - yd[k];
                                xy6 = Math.Sqrt(xy4 * xy4 + xy5 * xy5);
                                if (xy6 < .001)
                                {
                                    js1 = js1 + 1;
                                    break;
                                }
                            }
                        }
                        // The first endpoint is free, so the line starts at it and continues to
                        // its partner. nd = 0 marks the segment used, since stored triangle
                        // numbers are never 0.
                        if (js1 == 0)
                        {
                            jz = 2;
                            nd[i - 1] = 0;
                            nd[i] = 0;
                            xr[1] = xy;
                            yr[1] = yy1;
                            xr[2] = xy1;
                            yr[2] = yy2;
                            break;
                        }

                        js1 = 0;
                        for (int k = 2; k <= kn; k = k + 2)
                        {
                            if (i == k)
                            {
                            }
                            else
                            {
                                xy4 = xy1 - xd[k - 1];
                                xy5 = yy2 - yd[k - 1];
                                xy6 = Math.Sqrt(xy4 * xy4 + xy5 * xy5);
                                if (xy6 < .001)
                                {
                                    js1 = js1 + 1;
                                    break;
                                }
                                xy4 = xy1 - xd[k];
                                xy5 = yy2 - yd[k];
                                xy6 = Math.Sqrt(xy4 * xy4 + xy5 * xy5);
                                if (xy6 < .001)
                                {
                                    js1 = js1 + 1;
                                    break;
                                }
                            }
                        }
                        // The second endpoint is free, so the segment is taken in reverse.
                        if (js1 == 0)
                        {
                            jz = 2;
                            nd[i - 1] = 0;
                            nd[i] = 0;
                            xr[1] = xy1;
                            yr[1] = yy2;
                            xr[2] = xy;
                            yr[2] = yy1;

                            break;
                        }
                    }

                    // No free end anywhere means only closed loops remain; any start closes back
                    // on itself, so the first segment is used.
                    if (jz == 0)
                    {
                        jz = 2;
                        nd[1] = 0;
                        nd[2] = 0;
                        xr[1] = xd[1];
                        yr[1] = yd[1];
                        xr[2] = xd[2];
                        yr[2] = yd[2];
                    }

                    nz = kn;
                    // Each pass appends every unused segment whose endpoint meets the tail xr[jz],
                    // adding its other endpoint. One pass can add several, because the scan
                    // continues with the new tail. A pass that adds nothing ends the line, and for
                    // a closed loop the last segment brings the tail back onto xr[1].
                    for (int i = 1; i <= nz; i++)
                    {
                        js1 = 0;
                        for (int k = 2; k <= kn; k = k + 2)
                        {
                            if (nd[k - 1] != 0 || nd[k] != 0)
                            {
                                xy4 = xr[jz] - xd[k - 1];
                                xy5 = yr[jz] - yd[k - 1];
                                xy6 = Math.Sqrt(xy4 * xy4 + xy5 * xy5);
                                if (xy6 < .001)
                                {
                                    js1 = js1 + 1;
                                    nd[k - 1] = 0;
                                    nd[k] = 0;
                                    jz = jz + 1;
                                    xr[jz] = xd[k];
                                    yr[jz] = yd[k];
                                }
                                else
                                {
                                    xy4 = xr[jz] - xd[k];
                                    xy5 = yr[jz] - yd[k];
                                    xy6 = Math.Sqrt(xy4 * xy4 + xy5 * xy5);
                                    if (xy6 < .001)
                                    {
                                        js1 = js1 + 1;
                                        nd[k - 1] = 0;
                                        nd[k] = 0;
                                        jz = jz + 1;
                                        xr[jz] = xd[k - 1];
                                        yr[jz] = yd[k - 1];
                                    }
                                }
                            }
                        }
                        if (js1 == 0 && jz > 1)
                        {
                            // Definition direction of line
                            int izr = (jp + 1) / 4;
                            // The first saved triangle that contains the midpoint of a line
                            // segment (a positive in_out result) decides the direction. Two points
                            // are taken on opposite sides of that segment along its left normal
                            // and passed to Treyg. dzr takes z1 - z2 only when both results are
                            // nonzero; otherwise the next triangle is tried.
                            jr = -4;
                            dzr = 0.0;
                            for (int j = 1; j <= izr; j++)
                            {
                                jr = jr + 4;
                                xx[0] = xdp[jr];
                                yy[0] = ydp[jr];
                                zz[0] = zdp[jr];
                                xx[1] = xdp[jr + 1];
                                yy[1] = ydp[jr + 1];
                                zz[1] = zdp[jr + 1];
                                xx[2] = xdp[jr + 2];
                                yy[2] = ydp[jr + 2];
                                zz[2] = zdp[jr + 2];
                                xx[3] = xdp[jr + 3];
                                yy[3] = ydp[jr + 3];
                                zz[3] = zdp[jr + 3];
                                int nP = 3;
                                js1 = 0;
                                for (int k = 2; k <= jz; k++)
                                {
                                    xxc = 0.5 * (xr[k] + xr[k - 1]);
                                    yyc = 0.5 * (yr[k] + yr[k - 1]);
                                    js1 = in_out(nP, ref xx, ref yy, xxc, yyc);
                                    if (js1 > 0)
                                    {
                                        js1 = k;
                                        break;
                                    }
                                }
                                if (js1 > 0)
                                {
                                    xy = xr[js1] - xr[js1 - 1];
                                    xy1 = yr[js1] - yr[js1 - 1];
                                    fi = Math.Atan2(xy1, xy);
                                    if (fi < 0)
                                    {
                                        fi = fi + 2.0 * pi;
                                    }
                                    // ffi is the segment direction turned 90 degrees
                                    // counterclockwise, to the left when walking from xr[js1-1] to
                                    // xr[js1]. So xy,xy1 lie on the left side and xy2,xy3 on the
                                    // right.
                                    ffi = fi + 0.5 * pi;
                                    if (ffi >= 2.0 * pi)
                                    {
                                        ffi = ffi - 2.0 * pi;
                                    }
                                    xy = xxc + 0.2 * Math.Cos(ffi);
                                    xy1 = yyc + 0.2 * Math.Sin(ffi);
                                    xy2 = xxc - 0.2 * Math.Cos(ffi);
                                    xy3 = yyc - 0.2 * Math.Sin(ffi);
                                    Treyg(xx, yy, zz, xy, xy1, out z1);
                                    Treyg(xx, yy, zz, xy2, xy3, out z2);
                                    if (z1 != 0 && z2 != 0)
                                    {
                                        dzr = z1 - z2;
                                        break;
                                    }
                                }
                            }

                            // dzr < 0 means the left side is lower, so the points are copied in
                            // reverse, leaving the higher side to the left of the walking
                            // direction. If no triangle gave a result, dzr stays 0 and the order
                            // is kept.
                            if (dzr < 0)
                            {
                                // Invert
                                kr = 0;
                                js1 = jz + 1;
                                for (int k = 1; k <= jz; k++)
                                {
                                    js1 = js1 - 1;
                                    kr = kr + 1;
                                    xcs[kr] = xr[js1];
                                    ycs[kr] = yr[js1];
                                }
                            }

                            if (dzr >= 0)
                            {
                                kr = 0;
                                for (int k = 1; k <= jz; k++)
                                {
                                    kr = kr + 1;
                                    xcs[kr] = xr[k];
                                    ycs[kr] = yr[k];
                                }
                            }
                            // Drops points closer than 0.005 to the last kept one. The first point
                            // stays at index 0 and kept points are written from index 1, so the
                            // line ends up in xcs[0..kr]. The last point is kept even when close,
                            // so a closed loop still ends on its start. Example: for A, B, C with
                            // B 0.001 from A, B is skipped and the line is A, C with kr = 1.
                            js1 = 0;
                            xcs[0] = xcs[1];
                            ycs[0] = ycs[1];
                            for (int k = 2; k <= kr; k++)
                            {
                                xy = xcs[k] - xcs[js1];
                                xy1 = ycs[k] - ycs[js1];
                                xy2 = Math.Sqrt(xy * xy + xy1 * xy1);
                                if (xy2 < .005)
                                {
                                    // Checking closure
                                    if (k == kr)
                                    {
                                        js1 = js1 + 1;
                                        xcs[js1] = xcs[k];
                                        ycs[js1] = ycs[k];
                                    }
                                }
                                else
                                {
                                    js1 = js1 + 1;
                                    xcs[js1] = xcs[k];
                                    ycs[js1] = ycs[k];
                                }
                            }
                            kr = js1;
                            js1 = 0;
                            // The kr + 1 points are appended to xg/yg after all earlier lines; js
                            // runs across all levels, and overrunning kst aborts with kzap reset
                            // to 0.
                            for (int k = 0; k <= kr; k++)
                            {
                                js1 = js1 + 1;
                                js = js + 1;
                                if (js > kst)
                                {
                                    MessageBox.Show(@"Index array 2-ContSquareMax");
                                    kzap = 0;
                                    return;
                                }
                                xg[js] = xcs[k];
                                yg[js] = ycs[k];
                            }
                            // kt and zcon record each line's point count and level in the same
                            // order the lines were appended.
                            kzap = kzap + 1;
                            kt[kzap] = js1;
                            zcon[kzap] = zcs[kz];
                            panel1.Text = @"Wait..Contours = " + string.Format("{0}", kzap);
                            // Unused segments (nd not 0 at either end) move to the front of
                            // nd/xd/yd in pairs, and kn shrinks to their count, so the next kj
                            // pass sees only what remains.
                            js1 = 0;
                            for (int k = 2; k <= nz; k = k + 2)
                            {
                                if (nd[k - 1] != 0 || nd[k] != 0)
                                {
                                    js1 = js1 + 1;
                                    nd[js1] = nd[k - 1];
                                    xd[js1] = xd[k - 1];
                                    yd[js1] = yd[k - 1];
                                    js1 = js1 + 1;
                                    nd[js1] = nd[k];
                                    xd[js1] = xd[k];
                                    yd[js1] = yd[k];
                                }
                            }
                            nz = js1;
                            kn = js1;
                            break;
                        }
                    }
                }
            }
        }
        // k1/k2 turn point counts into 1-based inclusive ranges in xg/yg. Example: kt = 5, 3 gives
        // k1 = 1, 6 and k2 = 5, 8.
        k1[1] = 1;
        k2[1] = kt[1];
        if (kzap > 1)
        {
            for (int i = 2; i <= kzap; i++)
            {
                k1[i] = k2[i - 1] + 1;
                k2[i] = k2[i - 1] + kt[i];
            }
        }
    }

    /// <summary>
    /// For each of the kCont lines from ContSquare, thins the points, passes them through NewLine,
    /// Line_Spl and Smooth1, and picks a label place for lines on a label level. Records go to
    /// fileAdd, a scratch file, and are then copied into fCurContour after a header of hSect and
    /// the record count. xtd, ytd, ntd, xnd, ynd, xta, yta, xSel and ySel are caller-sized work
    /// arrays used from index 0.
    /// </summary>
    public static void ContToDraw(string fileAdd, string fCurContour, double hSect, int kCont, double[] zcon,
                                  int[] k1, int[] k2, double[] xg, double[] yg, int[] ntd, double[] xtd, double[] ytd,
                                  double[] xnd, double[] ynd, double[] xta, double[] yta, double[] xSel, double[] ySel,
                                  StatusBarPanel panel1, int nVertex)
    {
        // hsm = 0.5 is the minimum spacing between kept points in every thinning step; ksm counts
        // the records written.
        double hsm = .5;
        int ksm = 0;
        double z = 0;
        int ns = 0;
        int ns1 = 0;
        double xInscr = 0, yInscr = 0, xcoord = 0, ycoord = 0, ypoint = 0;
        int icontLine = 0;
        int icontPoint = 0;
        int js = 0;
        double x = 0;
        double dzz = 0;
        panel1.Text = @"Smoothing Contours";
        // ft is the labelled-level interval: 10 steps for 0.1; 5 steps for 0.2, 1, 2, 10 and 20; 4
        // steps for 0.25, 0.5, 5 and 25. The comparisons are exact, and other hSect values leave
        // ft at 0. Example: hSect = 1 gives ft = 5, so levels 5, 10, 15 and so on get labels.
        double ft = 0;
        if (hSect == .1)
        {
            ft = 10.0 * hSect;
        }
        if (hSect == .2 | hSect == 1 | hSect == 2 | hSect == 10 | hSect == 20)
        {
            ft = 5.0 * hSect;
        }
        if (hSect == .25 | hSect == .5 | hSect == 5 | hSect == 25)
        {
            ft = 4.0 * hSect;
        }
        // The scratch file is deleted and created anew so it holds only this run's records.
        if (System.IO.File.Exists(fileAdd))
        {
            System.IO.File.Delete(fileAdd);
        }
        FileStream fWrite = new FileStream(fileAdd, FileMode.CreateNew);
        BinaryWriter bWrite = new BinaryWriter(fWrite);
        try
        {

        for (int k = 1; k <= kCont; k++)
        {
            int j1 = k1[k];
            int j2 = k2[k];
            z = zcon[k];
            ns = -1;
            // The line's points are copied to xtd from index 0, so ns ends as the point count
            // minus 1; lines with fewer than three points are skipped.
            for (int i = j1; i <= j2; i++)
            {
                ns = ns + 1;
                xtd[ns] = xg[i];
                ytd[ns] = yg[i];
            }
            if (!(ns < 2))
            {
                // Keeps a point only when it is at least hsm from the last kept point; the first
                // point always stays.
                int jt = 0;
                for (int i = 1; i <= ns; i++)
                {
                    dzz = xtd[i] - xtd[jt];
                    double dzr = ytd[i] - ytd[jt];
                    double d = Math.Sqrt(dzz*dzz + dzr*dzr);
                    if (d >= hsm)
                    {
                        jt = jt + 1;
                        xtd[jt] = xtd[i];
                        ytd[jt] = ytd[i];
                    }
                }
                ns = jt;
                if (!(ns < 2))
                {
                    // Lines with six or more points (ns > 4) go through NewLine, which fills
                    // xSel/ySel with ns1 as the last index; a result under 1 skips the line.
                    // Shorter lines are copied to xSel unchanged.
                    if (ns > 4)
                    {
                        NewLine(ref ns, xtd, ytd, ntd, xnd, ynd, xta, yta, out ns1, xSel, ySel);
                        if (ns1 < 1)
                        {
                            continue;
                        }
                    }
                    if (ns < 5)
                    {
                        ns1 = ns;
                        for (int i = 0; i <= ns1; i++)
                        {
                            xSel[i] = xtd[i];
                            ySel[i] = ytd[i];
                        }
                    }
                    // Exclude close pairs
                    jt = 0;
                    // Thins the selected points again with hsm and copies them back to xtd/ytd;
                    // these are the points stored first in each record.
                    for (int i = 1; i <= ns1; i++)
                    {
                        dzz = xSel[i] - xSel[jt];
                        double d = ySel[i] - ySel[jt];
                        double d1 = Math.Sqrt(dzz*dzz + d*d);
                        if (d1 >= hsm)
                        {
                            jt = jt + 1;
                            xSel[jt] = xSel[i];
                            ySel[jt] = ySel[i];
                        }
                    }
                    ns1 = jt;
                    ns = ns1;
                    for (int i = 0; i <= ns; i++)
                    {
                        xtd[i] = xSel[i];
                        ytd[i] = ySel[i];
                    }
                    if (ns1 >= 2)
                    {
                        // Line_Spl fills xta/yta from the ns1 + 1 control points and sets ns as
                        // their last index; fewer than three result points skip the record.
                        Line_Spl(ns1, ref xSel, ref ySel, out ns, ref xta, ref yta, ref xnd, ref ynd, nVertex);
                        if (ns >= 2)
                        {
                            // Thins the curve with hsm but always considers the last point, so the
                            // line still reaches its end. The last point is dropped only when it
                            // lies within 0.003 of the last kept one, which avoids a duplicate
                            // closing point.
                            jt = 0;
                            for (int i = 1; i <= ns; i++)
                            {
                                dzz = xta[i] - xta[jt];
                                double d = yta[i] - yta[jt];
                                double d1 = Math.Sqrt(dzz*dzz + d*d);
                                if (d1 >= hsm | i == ns)
                                {
                                    if (!(d1 < 0.003 & i == ns))
                                    {
                                        jt = jt + 1;
                                        xta[jt] = xta[i];
                                        yta[jt] = yta[i];
                                    }
                                }
                            }
                            ns = jt;
                            Smooth1(hSect, ns1, xtd, ytd, ns, xta, yta);
                            // Labeling of contours
                            xcoord = 0;
                            ycoord = 0;
                            ypoint = 0;
                            icontLine = 0;
                            icontPoint = 0;
                            xInscr = 0.0;
                            yInscr = 0.0;
                            // A line is labelled only when z is within 0.01 of a multiple of ft.
                            // Example: with ft = 5, z = 15 gives js = 3 and dzz = 0, so it is
                            // labelled. z = 16 gives js = 3 and dzz = 1, so it is not, and the
                            // label fields are written as 0.
                            js = ft > 0 ? Convert.ToInt32(z/ft + 0.00001) : 0;
                            dzz = z - js*ft;
                            if (ft > 0 && Math.Abs(dzz) < 0.01)
                            {
                                CoordInscr(ns, xta, yta, out xInscr, out yInscr, out ypoint, out icontLine,
                                           out icontPoint);
                                xcoord = xInscr;
                                ycoord = yInscr;
                                js = Convert.ToInt32(z + .000001);
                            }
                            ksm = ksm + 1;
                            // Record layout: int ns1, then ns1 + 1 pairs (x, y) of control points;
                            // doubles z, ypoint, xcoord, ycoord; ints icontLine, icontPoint; int
                            // ns, then ns + 1 pairs of curve points. The copy loop below reads
                            // exactly this order.
                            bWrite.Write(ns1);
                            for (int i = 0; i <= ns1; i++)
                            {
                                bWrite.Write(xtd[i]);
                                bWrite.Write(ytd[i]);
                            }
                            bWrite.Write(z);
                            bWrite.Write(ypoint);
                            bWrite.Write(xcoord);
                            bWrite.Write(ycoord);
                            bWrite.Write(icontLine);
                            bWrite.Write(icontPoint);
                            bWrite.Write(ns);
                            for (int i = 0; i <= ns; i++)
                            {
                                bWrite.Write(xta[i]);
                                bWrite.Write(yta[i]);
                            }
                        }
                    }
                }
            }
        }
        }
        finally
        {
            bWrite.Close();
            fWrite.Close();
        }
        // If no line produced a record, fCurContour is left untouched.
        if (ksm == 0)
        {
            return;
        }
        // kCont is a by-value parameter, so this only sets how many records are copied below.
        kCont = ksm;
        // Writing to disk *.cnt
        if (System.IO.File.Exists(fCurContour))
        {
            System.IO.File.Delete(fCurContour);
        }
        FileStream fileStream = new FileStream(fCurContour, FileMode.CreateNew);
        BinaryWriter binaryWrite = new BinaryWriter(fileStream);
        // The contour file holds the step and the record count, then each scratch record field by
        // field in the same layout; the second double read into x is the ypoint value.
        binaryWrite.Write(hSect);
        binaryWrite.Write(kCont);
        FileStream fileRead = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
        BinaryReader binaryRead = new BinaryReader(fileRead);
        try
        {
            for (int i = 1; i <= kCont; i++)
            {
                ns = binaryRead.ReadInt32();
                for (int j = 0; j <= ns; j++)
                {
                    xtd[j] = binaryRead.ReadDouble();
                    ytd[j] = binaryRead.ReadDouble();
                }
                z = binaryRead.ReadDouble();
                x = binaryRead.ReadDouble();
                xcoord = binaryRead.ReadDouble();
                ycoord = binaryRead.ReadDouble();
                icontLine = binaryRead.ReadInt32();
                icontPoint = binaryRead.ReadInt32();
                ns1 = binaryRead.ReadInt32();
                for (int j = 0; j <= ns1; j++)
                {
                    xta[j] = binaryRead.ReadDouble();
                    yta[j] = binaryRead.ReadDouble();
                }
                binaryWrite.Write(ns);
                for (int j = 0; j <= ns; j++)
                {
                    binaryWrite.Write(xtd[j]);
                    binaryWrite.Write(ytd[j]);
                }
                binaryWrite.Write(z);
                binaryWrite.Write(x);
                binaryWrite.Write(xcoord);
                binaryWrite.Write(ycoord);
                binaryWrite.Write(icontLine);
                binaryWrite.Write(icontPoint);

                binaryWrite.Write(ns1);
                for (int j = 0; j <= ns1; j++)
                {
                    binaryWrite.Write(xta[j]);
                    binaryWrite.Write(yta[j]);
                }
            }
        }
        catch (Exception)
        {
            // A read failure stops the copy and prints to the console, leaving the records already
            // written in place; the finally block closes all four streams either way.
            System.Console.WriteLine(@"The Read operation failed as expected.");
        }
        finally
        {
            binaryWrite.Close();
            fileStream.Close();
            binaryRead.Close();
            fileRead.Close();
        }
    }

    /// <summary>
    /// Removes from the four-record triangle arrays every triangle that contains (xSelect,
    /// ySelect); if none does, it removes the triangle whose centroid is nearest. kt is set to the
    /// new record count.
    /// </summary>
    public static void TreDelete(double xSelect, double ySelect, ref int kt, ref int[] nt, ref double[] xt,
                                 ref double[] yt, ref double[] zt)
    {
        int j = 0;
        int jf = 0;
        double dst = 0;
        double dzz = 0;
        double x = 0;
        double y = 0;
        double xc = 0;
        double yc = 0;
        int[] nd = new int[5];
        double[] xd = new double[5];
        double[] yd = new double[5];
        double[] zd = new double[5];
        // Ntr - triangle vertex numbers
        // Xtr - x-coordinates
        // Ytr - y-coordinates
        // Ztr - z-coordinates
        // xSelect,ySelect - coordinates of pointed place
        Cursor.Current = Cursors.WaitCursor;
        //Deleting triangles in which there was a pointing
        int kst = 999999;
        intArray(nt, ref kst);
        doubleArray(xt, ref kst);
        doubleArray(yt, ref kst);
        doubleArray(zt, ref kst);
        if (kt > kst)
        {
            MessageBox.Show(@"Index array TreDelete");
            return;
        }
        // kt / 4 triangles, compacted in place. Each triangle's four records are copied to
        // nd/xd/yd/zd before any write, and the write index j never passes the read index, so no
        // unread record is overwritten.
        int nz = kt/4;
        int jr = -3;
        j = 0;
        int jz = 0;
        for (int i = 1; i <= nz; i++)
        {
            jr = jr + 4;
            nd[0] = nt[jr];
            xd[0] = xt[jr];
            yd[0] = yt[jr];
            zd[0] = zt[jr];
            nd[1] = nt[jr + 1];
            xd[1] = xt[jr + 1];
            yd[1] = yt[jr + 1];
            zd[1] = zt[jr + 1];
            nd[2] = nt[jr + 2];
            xd[2] = xt[jr + 2];
            yd[2] = yt[jr + 2];
            zd[2] = zt[jr + 2];
            nd[3] = nt[jr + 3];
            xd[3] = xt[jr + 3];
            yd[3] = yt[jr + 3];
            zd[3] = zt[jr + 3];
            int nP = 3;
            // A positive in_out result marks the triangle as hit, and it is dropped by not copying
            // it.
            jf = in_out(nP, ref xd, ref yd, xSelect, ySelect);
            if (jf > 0)
            {
                jz = jz + 1;
            }
            else
            {
                j = j + 1;
                nt[j] = nd[0];
                xt[j] = xd[0];
                yt[j] = yd[0];
                zt[j] = zd[0];
                j = j + 1;
                nt[j] = nd[1];
                xt[j] = xd[1];
                yt[j] = yd[1];
                zt[j] = zd[1];
                j = j + 1;
                nt[j] = nd[2];
                xt[j] = xd[2];
                yt[j] = yd[2];
                zt[j] = zd[2];
                j = j + 1;
                nt[j] = nd[3];
                xt[j] = xd[3];
                yt[j] = yd[3];
                zt[j] = zd[3];
            }
        }
        // When any triangle was hit, that removal is the whole edit. Otherwise every triangle was
        // copied onto its own place, so the arrays are unchanged and the second pass can reread
        // them.
        kt = j;
        if (jz > 0)
        {
            return;
        }
        // Pointing outside the triangles
        dzz = 9.9999999E+06;
        // The centroid comes from the first three records of each triangle; for example, (0,0),
        // (3,0) and (0,3) give (1,1). jz keeps the start index jr of the nearest one, and the
        // strict < keeps the first on ties.
        jz = 0;
        jr = -3;
        for (int i = 1; i <= nz; i++)
        {
            jr = jr + 4;
            xd[1] = xt[jr];
            yd[1] = yt[jr];
            xd[2] = xt[jr + 1];
            yd[2] = yt[jr + 1];
            xd[3] = xt[jr + 2];
            yd[3] = yt[jr + 2];
            xc = (xd[1] + xd[2] + xd[3]) / 3.0;
            yc = (yd[1] + yd[2] + yd[3]) / 3.0;
            x = xSelect - xc;
            y = ySelect - yc;
            dst = Math.Sqrt(x * x + y * y);
            if (dst < dzz)
            {
                dzz = dst;
                jz = jr;
            }
        }
        // Deleting the nearest triangle
        jr = -3;
        // Copies every triangle except the one starting at jz; with no triangles, jz stays 0,
        // which matches no jr.
        j = 0;
        for (int i = 1; i <= nz; i++)
        {
            jr = jr + 4;
            nd[0] = nt[jr];
            xd[0] = xt[jr];
            yd[0] = yt[jr];
            zd[0] = zt[jr];
            nd[1] = nt[jr + 1];
            xd[1] = xt[jr + 1];
            yd[1] = yt[jr + 1];
            zd[1] = zt[jr + 1];
            nd[2] = nt[jr + 2];
            xd[2] = xt[jr + 2];
            yd[2] = yt[jr + 2];
            zd[2] = zt[jr + 2];
            nd[3] = nt[jr + 3];
            xd[3] = xt[jr + 3];
            yd[3] = yt[jr + 3];
            zd[3] = zt[jr + 3];
            if (jz != jr)
            {
                j = j + 1;
                nt[j] = nd[0];
                xt[j] = xd[0];
                yt[j] = yd[0];
                zt[j] = zd[0];
                j = j + 1;
                nt[j] = nd[1];
                xt[j] = xd[1];
                yt[j] = yd[1];
                zt[j] = zd[1];
                j = j + 1;
                nt[j] = nd[2];
                xt[j] = xd[2];
                yt[j] = yd[2];
                zt[j] = zd[2];
                j = j + 1;
                nt[j] = nd[3];
                xt[j] = xd[3];
                yt[j] = yd[3];
                zt[j] = zd[3];
            }
        }
        kt = j;
    }

    /// <summary>
    /// Appends a closed ring built from the kNew points of xNew/yNew. Each point is snapped to the
    /// nearest triangulation record or to the nearest of the kp candidate points xp/yp/zp, and near
    /// duplicates are removed. Unsnapped points get new vertex numbers, and the ring is appended to
    /// nt/xt/yt/zt with its first point repeated, so kt grows by the ring length. Three distinct
    /// points give the four-record layout of one triangle.
    /// </summary>
    public static void AddTriangle(ref int kNew, ref double[] xNew, ref double[] yNew, int kp, double[] xp, double[] yp,
                                   double[] zp, ref int kt, ref int[] nt, ref double[] xt, ref double[] yt, ref double[] zt)
    {
        int j = 0;
        int nw = 0;
        int nt1 = 0;
        double dst = 0, dzz = 0, zst = 0, kw = 0, d = 0;
        int jktr = 0;
        // Index 0 is unused, so these hold at most eight entries, and the closing copy of the
        // first point needs one of them.
        int[] nd = new int[9];
        double[] xd = new double[9];
        double[] yd = new double[9];
        double[] zd = new double[9];
        // kNew - new loaded boundary number.  
        // xNew,yNew - coordinates of the new bounding contour
        // kp - number points of bounding contour
        // xp,yp - coordinates of bounding contour
        // Ktr - number points triangulation
        // Ntr – array unique numbers points triangulation
        // xtr,ytr - cartesian coordinates
        // ztr - z-coordinates  
        int kst = 999999;
        doubleArray(xNew, ref kst);
        doubleArray(yNew, ref kst);
        kst = kst - 5;
        if (kNew > kst)
        {
            MessageBox.Show(@"Index array AddTriangle");
            return;
        }
        kst = 999999;
        doubleArray(xp, ref kst);
        doubleArray(yp, ref kst);
        doubleArray(zp, ref kst);
        kst = kst - 5;
        if (kp > kst)
        {
            MessageBox.Show(@"Index array AddTriangle");
            return;
        }
        kst = 999999;
        intArray(nt, ref kst);
        doubleArray(xt, ref kst);
        doubleArray(yt, ref kst);
        doubleArray(zt, ref kst);
        kst = kst - 5;
        if (kt > kst)
        {
            MessageBox.Show(@"Index array AddTriangle");
            return;
        }
        jktr = 0;
        // Fewer than four records means there is no triangle to snap to.
        if (kt < 4)
        {
            return;
        }
        // jktr becomes the highest vertex number in use; new vertices are numbered from jktr + 1.
        for (int i = 1; i <= kt; i++)
        {
            if (nt[i] > jktr)
            {
                jktr = nt[i];
            }
        }
        j = 0;
        // nd = 0 marks a point as not tied to an existing vertex, and zd starts at 0.
        for (int i = 1; i <= kNew; i++)
        {
            j = j + 1;
            nd[j] = 0;
            xd[j] = xNew[i];
            yd[j] = yNew[i];
            zd[j] = 0.0;
        }
        // zst and nw are the distance to, and index of, the nearest candidate point.
        for (int i = 1; i <= j; i++)
        {
            zst = 999999.0;
            nw = 0;
            for (int k = 1; k <= kp; k++)
            {
                dzz = xd[i] - xp[k];
                dst = yd[i] - yp[k];
                d = Math.Sqrt(dzz * dzz + dst * dst);
                if (zst > d)
                {
                    zst = d;
                    nw = k;
                }
            }
            // Definition of distance to the nearest triangulation vertex
            nt1 = 0;
            // kw and nt1 are the distance to, and index of, the nearest triangulation record.
            kw = 9.9999999E+06;
            for (int k = 1; k <= kt; k++)
            {
                dzz = xd[i] - xt[k];
                dst = yd[i] - yt[k];
                d = Math.Sqrt(dzz*dzz + dst*dst);
                if (d < kw)
                {
                    kw = d;
                    nt1 = k;
                }
            }
            // The closer source wins; a tie goes to the triangulation vertex, whose number is
            // kept. Example: a point 0.3 from a vertex and 0.1 from a candidate takes the
            // candidate's x, y and z and stays numbered 0.
            if (kw <= zst)
            {
                nd[i] = nt[nt1];
                xd[i] = xt[nt1];
                yd[i] = yt[nt1];
                zd[i] = zt[nt1];
            }
            if (zst < kw)
            {
                xd[i] = xp[nw];
                yd[i] = yp[nw];
                zd[i] = zp[nw];
            }
        }
        // Exclude close pairs
        for (int i = 1; i < j; i++)
        {
            // Any later point within 0.003 of an earlier one is marked dropped by setting it to
            // (0,0). Points already at (0,0) are skipped as dropped, here and in the next loop.
            if (xd[i] == 0 & yd[i] == 0)
            {
            }
            else
            {
                nw = i + 1;
                for (int k = nw; k <= j; k++)
                {
                    if (xd[k] == 0 & yd[k] == 0)
                    {
                    }
                    else
                    {
                        dzz = xd[i] - xd[k];
                        dst = yd[i] - yd[k];
                        d = Math.Sqrt(dzz*dzz + dst*dst);
                        if (d < 0.003)
                        {
                            xd[k] = 0;
                            yd[k] = 0;
                        }
                    }
                }
            }
        }
        // Continuing exclusion of close pairs + sets the point before the triangulation begins
        int ns1 = 0;
        // Surviving points that were not snapped to a vertex get new numbers jktr + 1, jktr + 2
        // and so on. All survivors move to the front in order, and ns1 becomes their count.
        for (int i = 1; i <= j; i++)
        {
            if (xd[i] == 0 & yd[i] == 0)
            {
            }
            else
            {
                if (nd[i] == 0)
                {
                    jktr = jktr + 1;
                    nd[i] = jktr;
                }
                ns1 = ns1 + 1;
                nd[ns1] = nd[i];
                xd[ns1] = xd[i];
                yd[ns1] = yd[i];
                zd[ns1] = zd[i];
            }
        }
        j = ns1;
        // A closed ring needs at least three distinct points.
        if (j < 3)
        {
            MessageBox.Show(@"Points were selected < 3", @"AddTriangle");
            return;
        }
        // The first point is repeated at the end to close the ring, matching the closing fourth
        // record of the triangle layout.
        j = j + 1;
        nd[j] = nd[1];
        xd[j] = xd[1];
        yd[j] = yd[1];
        zd[j] = zd[1];
        // Write to Tr[k]
        for (int i = 1; i <= j; i++)
        {
            // The bound is checked before each append; hitting it returns with the records already
            // appended kept and counted in kt.
            if (kt > kst)
            {
                MessageBox.Show(@"Index array AddTriangle");
                return;
            }
            kt = kt + 1;
            nt[kt] = nd[i];
            xt[kt] = xd[i];
            yt[kt] = yd[i];
            zt[kt] = zd[i];
        }
    }
}
}
