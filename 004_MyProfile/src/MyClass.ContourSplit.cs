/*
 * Edits the contour file in place, and loads saved split points, polygons, lines and inscriptions
 * from binary files into arrays shared across the class. Each contour edit (split, delete,
 * restore, smooth) first finds the record holding the vertex nearest a picked point. It then
 * copies the whole file to a scratch file (fileAdd or ftmpPoly) and rebuilds fileContour from that
 * copy, so fileContour is never read and rewritten at the same time. Point lists are stored as an
 * upper index followed by that many plus one (x, y) pairs, so loops run to the stored index
 * inclusive, and the caller's arrays must fit the longest list. SplitContour returns its split
 * vertex in the form SplitFile mode 1 accepts, with (0, 0) meaning none. PolyInter and PolyLoadFin
 * fill the same FinalPoly arrays from two different file layouts, and record lists and counts are
 * 1-based.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        // Global arrays













        // Split or smooth methods
        public void SplitContour(int iParam, double xSel, double ySel,
            out double xSplit, out double ySplit, double xSpl, double ySpl,
            double[] xtd, double[] ytd, double[] xcn, double[] ycn,
            double[] xa, double[] ya, ref int kSplt, ref double[] xSplt, ref double[] ySplt)
        {
            // Called to split contour: (iParam = 1), (iParam = 2), (iParam = 3)

            xSplit = 0;
            // Three modes share this method. Mode 1 splits the record holding the vertex nearest
            // (xSel, ySel) into two records that share that vertex, and returns the vertex in
            // xSplit/ySplit. Mode 2 saves the whole file to ftmpPoly, deletes that record, and
            // drops the split point closest to either of its ends. Mode 3 copies ftmpPoly back
            // over fileContour. xSplit and ySplit stay 0 whenever no split is made.
            ySplit = 0;
            int a, b, c, d, e;
            double g, h, i, k, l, m, n, p;
            int w, x, y, q, r, s;

            Cursor.Current = Cursors.WaitCursor;

            if (iParam == 1)
            {
                // w will hold the 1-based ordinal of the record with the nearest vertex, and x
                // that vertex's index within the record. m starts as a large sentinel, so the
                // first vertex closer than it replaces it. d counts records as they are read.
                w = 0;
                x = 0;
                m = 9999999.0;
                d = 0;

                // With no contour file there is nothing to split, and both outputs stay 0.
                if (!File.Exists(fileContour))
                {
                    return;
                }

                {
                    FileStream f1 = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
                    BinaryReader f11 = new BinaryReader(f1);

                    // The header is a double that is carried over unchanged, followed by the
                    // record count y.
                    n = f11.ReadDouble();
                    y = f11.ReadInt32();

                    // Save file
                    if (File.Exists(fileAdd))
                    {
                        // The old copy is deleted first because FileMode.CreateNew throws when the
                        // file already exists; every rewrite below follows the same
                        // delete-then-create order.
                        File.Delete(fileAdd);
                    }
                    FileStream f2 = new FileStream(fileAdd, FileMode.CreateNew);
                    BinaryWriter f21 = new BinaryWriter(f2);
                    f21.Write(n);
                    f21.Write(y);

                    // The first pass copies every record verbatim to fileAdd while scanning all
                    // contour vertices for the one nearest the pick. The strict < keeps the first
                    // vertex found on ties, so the earliest record and the lowest index win.
                    for (b = 1; b <= y; b++)
                    {
                        d += 1;
                        // Record layout: the upper index q of the first point list (q+1 points),
                        // then four doubles, two ints, and the upper index c of the contour points
                        // (c+1 points).
                        q = f11.ReadInt32();
                        for (a = 0; a <= q; a++)
                        {
                            xtd[a] = f11.ReadDouble();
                            ytd[a] = f11.ReadDouble();
                        }
                        g = f11.ReadDouble(); p = f11.ReadDouble(); h = f11.ReadDouble(); i = f11.ReadDouble();
                        r = f11.ReadInt32(); s = f11.ReadInt32(); c = f11.ReadInt32();
                        for (a = 0; a <= c; a++)
                        {
                            xcn[a] = f11.ReadDouble();
                            ycn[a] = f11.ReadDouble();

                            k = xcn[a] - xSel;
                            l = ycn[a] - ySel;
                            double dist = Math.Sqrt(k * k + l * l);

                            if (dist < m)
                            {
                                m = dist;
                                w = d;
                                x = a;
                            }
                        }

                        f21.Write(q);
                        for (a = 0; a <= q; a++)
                        {
                            f21.Write(xtd[a]);
                            f21.Write(ytd[a]);
                        }
                        f21.Write(g); f21.Write(p); f21.Write(h); f21.Write(i);
                        f21.Write(r); f21.Write(s); f21.Write(c);
                        for (a = 0; a <= c; a++)
                        {
                            f21.Write(xcn[a]);
                            f21.Write(ycn[a]);
                        }
                    }

                    // The writer and the reader are both closed before fileAdd is reopened, so the
                    // copy is complete on disk and fileContour is free to be deleted.
                    f21.Close();
                    f2.Close();
                    f11.Close();
                    f1.Close();

                    // Write file
                    if (!File.Exists(fileAdd))
                    {
                        return;
                    }
                    FileStream f3 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader f31 = new BinaryReader(f3);

                    // The second pass reads the copy back and rebuilds fileContour. The header
                    // count grows by one because the chosen record becomes two.
                    n = f31.ReadDouble();
                    y = f31.ReadInt32();
                    if (File.Exists(fileContour))
                    {
                        File.Delete(fileContour);
                    }
                    FileStream f4 = new FileStream(fileContour, FileMode.CreateNew);
                    BinaryWriter f41 = new BinaryWriter(f4);

                    f41.Write(n);
                    f41.Write(y + 1);

                    d = 0;
                    for (int rec = 1; rec <= y; rec++)
                    {
                        d += 1;
                        q = f31.ReadInt32();
                        for (a = 0; a <= q; a++)
                        {
                            xtd[a] = f31.ReadDouble();
                            ytd[a] = f31.ReadDouble();
                        }
                        g = f31.ReadDouble(); p = f31.ReadDouble(); h = f31.ReadDouble(); i = f31.ReadDouble();
                        r = f31.ReadInt32(); s = f31.ReadInt32(); c = f31.ReadInt32();
                        for (a = 0; a <= c; a++)
                        {
                            xcn[a] = f31.ReadDouble();
                            ycn[a] = f31.ReadDouble();
                        }

                        // Every record other than the chosen one is written back unchanged.
                        if (d != w)
                        {
                            f41.Write(q);
                            for (a = 0; a <= q; a++)
                            {
                                f41.Write(xtd[a]);
                                f41.Write(ytd[a]);
                            }
                            f41.Write(g); f41.Write(p); f41.Write(h); f41.Write(i);
                            f41.Write(r); f41.Write(s); f41.Write(c);
                            for (a = 0; a <= c; a++)
                            {
                                f41.Write(xcn[a]);
                                f41.Write(ycn[a]);
                            }
                        }
                        else if (d == w)
                        {
                            xSplit = xcn[x];
                            ySplit = ycn[x];

                            // Both new pieces get p, h, i, r and s reset to 0. g and the first
                            // point list (q, xtd, ytd) are copied from the original record into
                            // each piece.
                            p = 0;
                            r = 0;
                            s = 0;
                            h = 0;
                            i = 0;

                            // Piece 1 takes vertices 0..x and piece 2 takes x..c, so the split
                            // vertex appears in both, and e ends as the piece's upper index.
                            // Example: c = 5 and x = 2 give piece 1 with e = 2 (vertices 0 to 2)
                            // and piece 2 with e = 3 (vertices 2 to 5). If x is 0 or c, one piece
                            // is a single vertex.
                            for (b = 1; b <= 2; b++)
                            {
                                e = -1;
                                if (b == 1)
                                {
                                    for (a = 0; a <= x; a++)
                                    {
                                        e += 1;
                                        xa[e] = xcn[a];
                                        ya[e] = ycn[a];
                                    }
                                }
                                if (b == 2)
                                {
                                    for (a = x; a <= c; a++)
                                    {
                                        e += 1;
                                        xa[e] = xcn[a];
                                        ya[e] = ycn[a];
                                    }
                                }

                                f41.Write(q);
                                for (a = 0; a <= q; a++)
                                {
                                    f41.Write(xtd[a]);
                                    f41.Write(ytd[a]);
                                }
                                f41.Write(g); f41.Write(p); f41.Write(h); f41.Write(i);
                                // e is stored in place of c so that a reader loops over exactly
                                // the points written for this piece.
                                f41.Write(r); f41.Write(s); f41.Write(e);
                                for (a = 0; a <= e; a++)
                                {
                                    f41.Write(xa[a]);
                                    f41.Write(ya[a]);
                                }
                            }
                        }
                    }

                    f31.Close();
                    f3.Close();
                    f41.Close();
                    f4.Close();
                }
            }

            // Mode 2 uses the same nearest-vertex search, but the full copy goes to ftmpPoly,
            // which is left on disk for mode 3 to copy back.
            if (iParam == 2)
            {
                w = 0;
                x = 0;
                m = 9999999.0;
                d = 0;

                if (!File.Exists(fileContour))
                {
                    return;
                }

                {
                    FileStream f1 = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
                    BinaryReader f11 = new BinaryReader(f1);

                    n = f11.ReadDouble();
                    y = f11.ReadInt32();

                    // Save file
                    if (File.Exists(ftmpPoly))
                    {
                        File.Delete(ftmpPoly);
                    }
                    FileStream f2 = new FileStream(ftmpPoly, FileMode.CreateNew);
                    BinaryWriter f21 = new BinaryWriter(f2);
                    f21.Write(n);
                    f21.Write(y);

                    // This is the same copy-and-search pass as in mode 1, writing to ftmpPoly
                    // instead of fileAdd.
                    for (b = 1; b <= y; b++)
                    {
                        d += 1;
                        q = f11.ReadInt32();
                        for (a = 0; a <= q; a++)
                        {
                            xtd[a] = f11.ReadDouble();
                            ytd[a] = f11.ReadDouble();
                        }
                        g = f11.ReadDouble(); p = f11.ReadDouble(); h = f11.ReadDouble(); i = f11.ReadDouble();
                        r = f11.ReadInt32(); s = f11.ReadInt32(); c = f11.ReadInt32();
                        for (a = 0; a <= c; a++)
                        {
                            xcn[a] = f11.ReadDouble();
                            ycn[a] = f11.ReadDouble();

                            k = xcn[a] - xSel;
                            l = ycn[a] - ySel;
                            double dist = Math.Sqrt(k * k + l * l);
                            if (dist < m)
                            {
                                m = dist;
                                w = d;
                                x = a;
                            }
                        }

                        f21.Write(q);
                        for (a = 0; a <= q; a++)
                        {
                            f21.Write(xtd[a]);
                            f21.Write(ytd[a]);
                        }
                        f21.Write(g); f21.Write(p); f21.Write(h); f21.Write(i);
                        f21.Write(r); f21.Write(s); f21.Write(c);
                        for (a = 0; a <= c; a++)
                        {
                            f21.Write(xcn[a]);
                            f21.Write(ycn[a]);
                        }
                    }

                    f21.Close();
                    f2.Close();
                    f11.Close();
                    f1.Close();

                    // Write file
                    if (!File.Exists(ftmpPoly))
                    {
                        return;
                    }
                    FileStream f3 = new FileStream(ftmpPoly, FileMode.Open, FileAccess.Read);
                    BinaryReader f31 = new BinaryReader(f3);

                    n = f31.ReadDouble();
                    y = f31.ReadInt32();
                    if (File.Exists(fileContour))
                    {
                        File.Delete(fileContour);
                    }
                    FileStream f4 = new FileStream(fileContour, FileMode.CreateNew);
                    BinaryWriter f41 = new BinaryWriter(f4);

                    f41.Write(n);
                    // The rebuilt file has one record fewer because the chosen record is skipped.
                    f41.Write(y - 1);

                    d = 0;
                    // e stays 0 unless the chosen record is met, and with e = 0 the split-point
                    // cleanup below is skipped.
                    e = 0;
                    for (b = 1; b <= y; b++)
                    {
                        d += 1;
                        q = f31.ReadInt32();
                        for (a = 0; a <= q; a++)
                        {
                            xtd[a] = f31.ReadDouble();
                            ytd[a] = f31.ReadDouble();
                        }
                        g = f31.ReadDouble(); p = f31.ReadDouble(); h = f31.ReadDouble(); i = f31.ReadDouble();
                        r = f31.ReadInt32(); s = f31.ReadInt32(); c = f31.ReadInt32();
                        for (a = 0; a <= c; a++)
                        {
                            xcn[a] = f31.ReadDouble();
                            ycn[a] = f31.ReadDouble();
                        }

                        // The chosen record is not written; its contour points are kept in xa/ya,
                        // with upper index e, for the split-point cleanup.
                        if (d == w)
                        {
                            e = c;
                            for (a = 0; a <= c; a++)
                            {
                                xa[a] = xcn[a];
                                ya[a] = ycn[a];
                            }
                        }
                        else
                        {
                            f41.Write(q);
                            for (a = 0; a <= q; a++)
                            {
                                f41.Write(xtd[a]);
                                f41.Write(ytd[a]);
                            }
                            f41.Write(g); f41.Write(p); f41.Write(h); f41.Write(i);
                            f41.Write(r); f41.Write(s); f41.Write(c);
                            for (a = 0; a <= c; a++)
                            {
                                f41.Write(xcn[a]);
                                f41.Write(ycn[a]);
                            }
                        }
                    }

                    f31.Close();
                    f3.Close();
                    f41.Close();
                    f4.Close();

                    // This runs only when split points exist and the deleted contour has at least
                    // two vertices. Each split point is measured against both ends of the deleted
                    // contour, (xa[0], ya[0]) and (xa[e], ya[e]). The single closest point over
                    // all of them is taken as d.
                    if (kSplt > 0 && e > 0)
                    {
                        m = 9999999.0;
                        d = 0;
                        for (a = 1; a <= kSplt; a++)
                        {
                            k = xSplt[a] - xa[0];
                            l = ySplt[a] - ya[0];
                            double dist = Math.Sqrt(k * k + l * l);
                            if (dist < m)
                            {
                                m = dist;
                                d = a;
                            }

                            k = xSplt[a] - xa[e];
                            l = ySplt[a] - ya[e];
                            dist = Math.Sqrt(k * k + l * l);
                            if (dist < m)
                            {
                                m = dist;
                                d = a;
                            }
                        }

                        // The 1-based split list is compacted in place, skipping entry d, so kSplt
                        // drops by one; if d stayed 0, the list is unchanged. Example: kSplt = 3
                        // and d = 2 move old entry 3 to position 2 and leave kSplt = 2. The change
                        // is in memory only; fileSplit is not rewritten here.
                        e = 0;
                        for (a = 1; a <= kSplt; a++)
                        {
                            if (a != d)
                            {
                                e += 1;
                                xSplt[e] = xSplt[a];
                                ySplt[e] = ySplt[a];
                            }
                        }

                        kSplt = e;
                    }
                }
            }

            // Mode 3 copies ftmpPoly record by record over fileContour, putting back the contents
            // saved there by mode 2 before its deletion. The nearest-vertex search is not used.
            if (iParam == 3)
            {
                xSplit = 0;
                ySplit = 0;

                // Without the saved copy there is nothing to copy back, and fileContour is left as
                // it is.
                if (!File.Exists(ftmpPoly))
                {
                    return;
                }

                // Save file
                FileStream f1 = new FileStream(ftmpPoly, FileMode.Open, FileAccess.Read);
                BinaryReader f11 = new BinaryReader(f1);

                n = f11.ReadDouble();
                y = f11.ReadInt32();
                if (File.Exists(fileContour))
                {
                    File.Delete(fileContour);
                }
                FileStream f2 = new FileStream(fileContour, FileMode.CreateNew);
                BinaryWriter f21 = new BinaryWriter(f2);

                f21.Write(n);
                f21.Write(y);

                d = 0;
                for (b = 1; b <= y; b++)
                {
                    d += 1;
                    q = f11.ReadInt32();
                    for (a = 0; a <= q; a++)
                    {
                        xtd[a] = f11.ReadDouble();
                        ytd[a] = f11.ReadDouble();
                    }
                    g = f11.ReadDouble(); p = f11.ReadDouble(); h = f11.ReadDouble(); i = f11.ReadDouble();
                    r = f11.ReadInt32(); s = f11.ReadInt32(); c = f11.ReadInt32();
                    for (a = 0; a <= c; a++)
                    {
                        xcn[a] = f11.ReadDouble();
                        ycn[a] = f11.ReadDouble();
                    }

                    f21.Write(q);
                    for (a = 0; a <= q; a++)
                    {
                        f21.Write(xtd[a]);
                        f21.Write(ytd[a]);
                    }
                    f21.Write(g); f21.Write(p); f21.Write(h); f21.Write(i);
                    f21.Write(r); f21.Write(s); f21.Write(c);
                    for (a = 0; a <= c; a++)
                    {
                        f21.Write(xcn[a]);
                        f21.Write(ycn[a]);
                    }
                }

                f11.Close();
                f1.Close();
                f21.Close();
                f2.Close();
            }
        }

        /// <summary>
        /// Keeps the list of split points in fileSplit, stored as a count followed by that many (x,
        /// y) pairs and held 1-based in xSpl/ySpl, so index 0 is unused. Mode 1 loads the list,
        /// adds (xSplit, ySplit) if it is new, and saves it; mode 2 only loads; mode 3 only saves
        /// the list as passed in. The arrays must fit the count in the file plus one.
        /// </summary>
        public void SplitFile(int iParam, double xSplit, double ySplit, ref int kSplit, ref double[] xSpl, ref double[] ySpl)
        {
            // Called to split polygon: (iParam = 1), (iParam = 2), (iParam = 3)

            int a;

            if (iParam == 1)
            {
                // A missing file means an empty list.
                kSplit = 0;

                if (File.Exists(fileSplit))
                {
                    FileStream f1 = new FileStream(fileSplit, FileMode.Open, FileAccess.Read);
                    BinaryReader f11 = new BinaryReader(f1);

                    kSplit = f11.ReadInt32();
                    if (kSplit > 0)
                    {
                        for (a = 1; a <= kSplit; a++)
                        {
                            xSpl[a] = f11.ReadDouble();
                            ySpl[a] = f11.ReadDouble();
                        }
                    }

                    f11.Close();
                    f1.Close();
                }

                // A point with either coordinate exactly 0 is not added; this matches the (0, 0)
                // that SplitContour returns when it does not split.
                if (xSplit != 0 && ySplit != 0)
                {
                    int b = 0;

                    // A new point counts as a duplicate when it lies within 0.5 of a stored one.
                    // Example: with (10, 10) stored, (10.3, 10.2) is 0.36 away and is not added,
                    // while (10.4, 10.4) is about 0.57 away and becomes a new entry.
                    if (kSplit > 0)
                    {
                        for (a = 1; a <= kSplit; a++)
                        {
                            double c = xSpl[a] - xSplit;
                            double d = ySpl[a] - ySplit;
                            double e = Math.Sqrt(c * c + d * d);
                            if (e < 0.5)
                            {
                                b += 1;
                                break;
                            }
                        }
                    }

                    if (b == 0)
                    {
                        kSplit += 1;
                        xSpl[kSplit] = xSplit;
                        ySpl[kSplit] = ySplit;
                    }
                }

                // In mode 1 the file is rewritten every time, even when nothing was added.
                if (File.Exists(fileSplit))
                {
                    File.Delete(fileSplit);
                }
                FileStream f2 = new FileStream(fileSplit, FileMode.CreateNew);
                BinaryWriter f21 = new BinaryWriter(f2);

                f21.Write(kSplit);
                if (kSplit > 0)
                {
                    for (a = 1; a <= kSplit; a++)
                    {
                        f21.Write(xSpl[a]);
                        f21.Write(ySpl[a]);
                    }
                }

                f21.Close();
                f2.Close();
            }

            if (iParam == 2)
            {
                kSplit = 0;
                if (File.Exists(fileSplit))
                {
                    FileStream f1 = new FileStream(fileSplit, FileMode.Open, FileAccess.Read);
                    BinaryReader f11 = new BinaryReader(f1);

                    kSplit = f11.ReadInt32();

                    if (kSplit > 0)
                    {
                        for (a = 1; a <= kSplit; a++)
                        {
                            xSpl[a] = f11.ReadDouble();
                            ySpl[a] = f11.ReadDouble();
                        }
                    }

                    f11.Close();
                    f1.Close();
                }
            }

            // Mode 3 writes kSplit points from xSpl/ySpl as they stand, for example after
            // SplitContour mode 2 has removed one in memory.
            if (iParam == 3)
            {
                if (File.Exists(fileSplit))
                {
                    File.Delete(fileSplit);
                }
                FileStream f1 = new FileStream(fileSplit, FileMode.CreateNew);
                BinaryWriter f11 = new BinaryWriter(f1);

                f11.Write(kSplit);
                if (kSplit > 0)
                {
                    for (a = 1; a <= kSplit; a++)
                    {
                        f11.Write(xSpl[a]);
                        f11.Write(ySpl[a]);
                    }
                }

                f11.Close();
                f1.Close();
            }
        }

        /// <summary>
        /// Finds the contour record holding the vertex nearest (xSel, ySel) and rewrites it: mode 1
        /// passes it to BorderPointMerger.Smooth2, mode 2 rebuilds it with
        /// BorderPointMerger.Line_Spl and thins the result. The new points are also returned in
        /// xLin/yLin with upper index kLin, which stays 0 when the file is missing or no record is
        /// chosen. The file is read once to find the record, copied to fileAdd with the change
        /// applied, then copied back over fileContour.
        /// </summary>
        public void SmoothSelect(int iParam, double xSel, double ySel, double[] xtd, double[] ytd,
            double[] xnd, double[] ynd, double[] xta, double[] yta, out int kLin,
            double[] xLin, double[] yLin, int nVertex)
        {
            int a, b, c, d, e;
            double g, h, i;
            int j, k, l;
            double m, n, s;
            double p, q, r;
            double w = 0;

            kLin = 0;
            // m is the minimum spacing of 0.5 kept between successive points when mode 2 thins the
            // spline output.
            m = 0.5;
            h = 0; i = 0; g = 0; n = 0;
            k = 0; l = 0; d = 0;

            Cursor.Current = Cursors.WaitCursor;

            if (!File.Exists(fileContour))
            {
                return;
            }

            // s holds the smallest distance so far and e the 1-based ordinal of its record.
            // Records are counted from 1, so e = 0 never matches one.
            s = 9999999.0;
            e = 0;
            // The streams are declared outside the try so the finally block can close any left
            // open when a read or write throws. On the normal path they are already closed, and
            // closing them again has no effect.
            FileStream f1 = null, f2 = null, f3 = null, f4 = null, f5 = null;
            try
            {
            f1 = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
            BinaryReader f11 = new BinaryReader(f1);

            w = f11.ReadDouble();
            d = f11.ReadInt32();
            // The first pass only locates the record and writes nothing; on ties the earlier
            // record is kept.
            for (int z = 1; z <= d; z++)
            {
                j = f11.ReadInt32();
                for (a = 0; a <= j; a++)
                {
                    xtd[a] = f11.ReadDouble();
                    ytd[a] = f11.ReadDouble();
                }
                i = f11.ReadDouble(); n = f11.ReadDouble(); g = f11.ReadDouble(); h = f11.ReadDouble();
                k = f11.ReadInt32(); l = f11.ReadInt32(); c = f11.ReadInt32();
                for (a = 0; a <= c; a++)
                {
                    xta[a] = f11.ReadDouble();
                    yta[a] = f11.ReadDouble();

                    p = xta[a] - xSel;
                    q = yta[a] - ySel;
                    r = Math.Sqrt(p * p + q * q);
                    if (r < s)
                    {
                        s = r;
                        e = z;
                    }
                }
            }

            f11.Close();
            f1.Close();

            // Write file
            f2 = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
            BinaryReader f21 = new BinaryReader(f2);

            w = f21.ReadDouble();
            d = f21.ReadInt32();
            if (File.Exists(fileAdd))
            {
                File.Delete(fileAdd);
            }
            f3 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter f31 = new BinaryWriter(f3);

            f31.Write(w);
            f31.Write(d);
            for (int z = 1; z <= d; z++)
            {
                j = f21.ReadInt32();
                for (a = 0; a <= j; a++)
                {
                    xtd[a] = f21.ReadDouble();
                    ytd[a] = f21.ReadDouble();
                }

                // The first point list is written before the smoothing call, so any change
                // Line_Spl makes to xtd/ytd does not reach the file.
                f31.Write(j);
                for (a = 0; a <= j; a++)
                {
                    f31.Write(xtd[a]);
                    f31.Write(ytd[a]);
                }
                i = f21.ReadDouble(); n = f21.ReadDouble(); g = f21.ReadDouble(); h = f21.ReadDouble();
                k = f21.ReadInt32(); l = f21.ReadInt32(); c = f21.ReadInt32();
                for (a = 0; a <= c; a++)
                {
                    xta[a] = f21.ReadDouble();
                    yta[a] = f21.ReadDouble();
                }

                if (e == z)
                {
                    if (iParam == 1)
                    {
                        // c is passed by value, so the record keeps its point count, and only the
                        // values Smooth2 leaves in xta/yta are written.
                        BorderPointMerger.Smooth2(j, xtd, ytd, c, xta, yta);
                    }

                    if (iParam == 2)
                    {
                        // Line_Spl sets c to the new upper index and fills xta/yta; xnd, ynd and
                        // nVertex are used only by this call.
                        BorderPointMerger.Line_Spl(j, ref xtd, ref ytd, out c, ref xta, ref yta, ref xnd, ref ynd, nVertex);

                        // Thinning keeps a point only when it lies at least m from the last kept
                        // point. The final point is kept unless it lies within 0.003 of the last
                        // kept point, and point 0 is always kept. Example: x values 0, 0.2, 0.6,
                        // 0.7, 1.0 on one line (c = 4) drop 0.2 and 0.7, leaving 0, 0.6, 1.0 with
                        // c = 2. Lists with c below 2 are left as they are.
                        if (c >= 2)
                        {
                            b = 0;
                            for (a = 1; a <= c; a++)
                            {
                                p = xta[a] - xta[b];
                                q = yta[a] - yta[b];
                                r = Math.Sqrt(p * p + q * q);
                                if (r < m && a < c) continue;
                                if (r < 0.003 && a == c) continue;
                                b += 1;
                                xta[b] = xta[a];
                                yta[b] = yta[a];
                            }

                            c = b;
                        }
                    }
                    // kLin and xLin/yLin match exactly what is written for the record; in a mode
                    // other than 1 or 2, this is the record unchanged.
                    kLin = c;
                    for (a = 0; a <= c; a++)
                    {
                        xLin[a] = xta[a];
                        yLin[a] = yta[a];
                    }
                }

                // For the chosen record, c is now the new upper index, so the record shrinks or
                // grows on disk to match.
                f31.Write(i); f31.Write(n); f31.Write(g); f31.Write(h);
                f31.Write(k); f31.Write(l); f31.Write(c);
                for (a = 0; a <= c; a++)
                {
                    f31.Write(xta[a]);
                    f31.Write(yta[a]);
                }
            }

            f31.Close();
            f3.Close();
            f21.Close();
            f2.Close();

            // Write file
            f4 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader f41 = new BinaryReader(f4);

            w = f41.ReadDouble();
            d = f41.ReadInt32();
            if (File.Exists(fileContour))
            {
                File.Delete(fileContour);
            }
            f5 = new FileStream(fileContour, FileMode.CreateNew);
            BinaryWriter f51 = new BinaryWriter(f5);

            f51.Write(w);
            f51.Write(d);
            for (int z = 1; z <= d; z++)
            {
                j = f41.ReadInt32();
                for (a = 0; a <= j; a++)
                {
                    xtd[a] = f41.ReadDouble();
                    ytd[a] = f41.ReadDouble();
                }
                i = f41.ReadDouble(); n = f41.ReadDouble(); g = f41.ReadDouble(); h = f41.ReadDouble();
                k = f41.ReadInt32(); l = f41.ReadInt32(); c = f41.ReadInt32();
                for (a = 0; a <= c; a++)
                {
                    xta[a] = f41.ReadDouble();
                    yta[a] = f41.ReadDouble();
                }

                f51.Write(j);
                for (a = 0; a <= j; a++)
                {
                    f51.Write(xtd[a]);
                    f51.Write(ytd[a]);
                }
                f51.Write(i); f51.Write(n); f51.Write(g); f51.Write(h);
                f51.Write(k); f51.Write(l); f51.Write(c);
                for (a = 0; a <= c; a++)
                {
                    f51.Write(xta[a]);
                    f51.Write(yta[a]);
                }
            }

            f51.Close();
            f5.Close();
            f41.Close();
            f4.Close();
            }
            finally
            {
                if (f1 != null) f1.Close();
                if (f2 != null) f2.Close();
                if (f3 != null) f3.Close();
                if (f4 != null) f4.Close();
                if (f5 != null) f5.Close();
            }
        }

        /// <summary>
        /// Loads the polygons in faddPoly into the FinalPoly arrays and lists each polygon whose
        /// label point lies inside a polygon that comes before it in the file. A polygon found
        /// inside an even number of earlier polygons cancels out and is dropped, while one found
        /// inside an odd number is kept once. The kept polygons are copied to the Intersect arrays
        /// at their own indices and written to fpolyInter.
        /// </summary>
        public void PolyInter()
        {
            // Called to calculate polygon intersection

            kPoly = 0;
            int a, b, c, d, e;

            // Read
            if (File.Exists(faddPoly))
            {
                FileStream f1 = new FileStream(faddPoly, FileMode.Open, FileAccess.Read);
                BinaryReader f11 = new BinaryReader(f1);
                try
                {
                    try
                    {
                        // Record layout: name, label point, area, then start and end indices into
                        // FinalPolyX/FinalPolyY. The points are read straight into those
                        // positions, so the stored indices decide where each outline lands. This
                        // layout has no legend area or flag fields, unlike fpolyFinal, which
                        // PolyLoadFin reads into the same arrays.
                        kPoly = f11.ReadInt32();
                        for (int z = 1; z <= kPoly; z++)
                        {
                            namePolyFin[z] = f11.ReadString();
                            FinalLabelX[z] = f11.ReadDouble();
                            FinalLabelY[z] = f11.ReadDouble();
                            arCalcFin[z] = f11.ReadDouble();
                            FinalPolyStart[z] = f11.ReadInt32();
                            FinalPolyEnd[z] = f11.ReadInt32();
                            a = FinalPolyStart[z]; b = FinalPolyEnd[z];
                            for (int q = a; q <= b; q++)
                            {
                                FinalPolyX[q] = f11.ReadDouble();
                                FinalPolyY[q] = f11.ReadDouble();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                }
                finally
                {
                    f11.Close();
                    f1.Close();
                }
            }

            // Calculate how many polygons of saved ones are on this polygon
            kInter = 0;

            if (kPoly > 1)
            {
                // Each polygon i except the last is copied to xSpot/ySpot from index 0, with c as
                // its upper index. The label point of every later polygon j is then passed to
                // in_out, and a positive result appends j to nWork (1-based). The same j can be
                // appended once per polygon whose test it passes.
                for (int i = 1; i < kPoly; i++)
                {
                    a = FinalPolyStart[i];
                    b = FinalPolyEnd[i];
                    c = -1;
                    for (int q = a; q <= b; q++)
                    {
                        c++;
                        xSpot[c] = FinalPolyX[q];
                        ySpot[c] = FinalPolyY[q];
                    }

                    d = i + 1;

                    for (int j = d; j <= kPoly; j++)
                    {
                        e = BorderPointMerger.in_out(c, ref xSpot, ref ySpot, FinalLabelX[j], FinalLabelY[j]);

                        if (e > 0)
                        {
                            kInter += 1;
                            nWork[kInter] = j;
                        }
                    }
                }
            }

            // Check overlapping
            if (kInter > 1)
            {
                // Duplicates are cancelled in pairs: each nonzero entry is zeroed together with
                // the next equal entry after it. Example: nWork = {3, 3, 3} becomes {0, 0, 3}, and
                // {5, 5} becomes {0, 0}, so what remains holds each polygon at most once.
                for (int i = 1; i < kInter; i++)
                {
                    if (nWork[i] != 0)
                    {
                        d = i + 1;
                        for (int j = d; j <= kInter; j++)
                        {
                            if (nWork[j] != 0 && nWork[i] == nWork[j])
                            {
                                nWork[i] = 0;
                                nWork[j] = 0;
                            }
                        }
                    }
                }

                // The surviving nonzero entries are moved to the front, keeping their order, and
                // kInter becomes their count.
                d = 0;
                for (int i = 1; i <= kInter; i++)
                {
                    if (nWork[i] != 0)
                    {
                        d += 1;
                        nWork[d] = nWork[i];
                    }
                }

                kInter = d;
            }

            // Write
            if (kInter > 0)
            {
                // fpolyInter is replaced only when at least one polygon remains; with kInter = 0
                // it is neither rewritten nor deleted.
                if (File.Exists(fpolyInter))
                {
                    File.Delete(fpolyInter);
                }
                FileStream f2 = new FileStream(fpolyInter, FileMode.CreateNew);
                BinaryWriter f21 = new BinaryWriter(f2);
                f21.Write(kInter);

                // Polygons are written in file order, not nWork order. Because the remaining
                // entries are distinct, exactly kInter records follow the count. The Intersect
                // arrays are filled at the polygon's own index w, so the slots of skipped polygons
                // keep their earlier contents.
                for (int w = 1; w <= kPoly; w++)
                {
                    d = 0;
                    for (int q = 1; q <= kInter; q++)
                    {
                        if (nWork[q] == w)
                        {
                            d += 1;
                            break;
                        }
                    }

                    if (d == 0)
                    {
                        continue;
                    }

                    nameInter[w] = namePolyFin[w];
                    IntersectLabelX[w] = FinalLabelX[w];
                    IntersectLabelY[w] = FinalLabelY[w];
                    areaInter[w] = arCalcFin[w];
                    InterStartIndex[w] = FinalPolyStart[w];
                    InterEndIndex[w] = FinalPolyEnd[w];

                    f21.Write(namePolyFin[w]);
                    f21.Write(FinalLabelX[w]);
                    f21.Write(FinalLabelY[w]);
                    f21.Write(arCalcFin[w]);
                    f21.Write(FinalPolyStart[w]);
                    f21.Write(FinalPolyEnd[w]);

                    a = FinalPolyStart[w];
                    b = FinalPolyEnd[w];
                    for (int q = a; q <= b; q++)
                    {
                        IntersectX[q] = FinalPolyX[q];
                        IntersectY[q] = FinalPolyY[q];

                        f21.Write(FinalPolyX[q]);
                        f21.Write(FinalPolyY[q]);
                    }
                }

                f21.Close();
                f2.Close();
            }
        }

        /// <summary>
        /// Loads the final lines from flineFinal into the 1-based FinalLine arrays and the related
        /// arrays, with kLineFinal set to 0 when the file is missing. Each record is two ints and
        /// five doubles, then start and end indices. The points go straight into
        /// FinalLineX/FinalLineY from start to end inclusive, so those arrays must reach the
        /// largest end index.
        /// </summary>
        public void LineLoadFin()
        {
            // Called to load final lines from file.

            int a = 0;
            int b = 0;
            kLineFinal = 0;

            if (File.Exists(flineFinal))
            {
                FileStream f1 = new FileStream(flineFinal, FileMode.Open, FileAccess.Read);
                BinaryReader f11 = new BinaryReader(f1);
                try
                {
                    try
                    {
                        kLineFinal = f11.ReadInt32();
                        for (int i = 1; i <= kLineFinal; i++)
                        {
                            nCodeFin[i] = f11.ReadInt32();
                            nLongFin[i] = f11.ReadInt32();
                            FinalLineWidths[i] = f11.ReadDouble();
                            distFin[i] = f11.ReadDouble();
                            FinalLineRadii[i] = f11.ReadDouble();
                            FinalRadiusX[i] = f11.ReadDouble();
                            FinalRadiusY[i] = f11.ReadDouble();
                            FinalLineStart[i] = f11.ReadInt32();
                            FinalLineEnd[i] = f11.ReadInt32();
                            a = FinalLineStart[i];
                            b = FinalLineEnd[i];
                            for (int j = a; j <= b; j++)
                            {
                                FinalLineX[j] = f11.ReadDouble();
                                FinalLineY[j] = f11.ReadDouble();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                }
                finally
                {
                    f11.Close();
                    f1.Close();
                }
            }
        }

        /// <summary>
        /// Loads the final polygons from fpolyFinal into the same FinalPoly, label, name and area
        /// arrays that PolyInter fills, so whichever runs last decides their contents. Compared
        /// with faddPoly, each record here also carries a legend area double and two ints before
        /// the start and end indices.
        /// </summary>
        public void PolyLoadFin()
        {
            // Called to load final polygons from file.
            kPolyFinal = 0;
            if (File.Exists(fpolyFinal))
            {
                int a, b;
                FileStream f1 = new FileStream(fpolyFinal, FileMode.Open, FileAccess.Read);
                BinaryReader f11 = new BinaryReader(f1);
                try
                {
                    try
                    {
                        kPolyFinal = f11.ReadInt32();
                        for (int i = 1; i <= kPolyFinal; i++)
                        {
                            namePolyFin[i] = f11.ReadString();
                            FinalLabelX[i] = f11.ReadDouble();
                            FinalLabelY[i] = f11.ReadDouble();
                            arCalcFin[i] = f11.ReadDouble();
                            FinalPolyLegendArea[i] = f11.ReadDouble();
                            nSymbFin[i] = f11.ReadInt32();
                            PolyHorVerFlags[i] = f11.ReadInt32();
                            FinalPolyStart[i] = f11.ReadInt32();
                            FinalPolyEnd[i] = f11.ReadInt32();
                            a = FinalPolyStart[i]; b = FinalPolyEnd[i];
                            for (int j = a; j <= b; j++)
                            {
                                FinalPolyX[j] = f11.ReadDouble();
                                FinalPolyY[j] = f11.ReadDouble();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                        // kPolyFinal is reset on a read failure so callers see no polygons, though
                        // the arrays may still hold the records read before the failure.
                        kPolyFinal = 0;
                    }
                }
                finally
                {
                    f11.Close();
                    f1.Close();
                }
            }
        }

        /// <summary>
        /// Loads the extra inscriptions from fAddInscr: a count, then for each item a string, a
        /// position and two ints, all held 1-based.
        /// </summary>
        public void AddInscrLoad()
        {
            // Called to load additional inscriptions from file.
            kAddInscript = 0;
            if (File.Exists(fAddInscr))
            {
                FileStream f1 = new FileStream(fAddInscr, FileMode.Open, FileAccess.Read);
                BinaryReader f11 = new BinaryReader(f1);
                try
                {
                    try
                    {
                        kAddInscript = f11.ReadInt32();
                        for (int i = 1; i <= kAddInscript; i++)
                        {
                            sAddInscr[i] = f11.ReadString();
                            xAddInscr[i] = f11.ReadDouble();
                            yAddInscr[i] = f11.ReadDouble();
                            AddInscrHorVer[i] = f11.ReadInt32();
                            nInsCol[i] = f11.ReadInt32();
                        }
                        // A single int after the last item is read into kProjInput, so it lines up
                        // only when the count matches the number of items. If the file ends before
                        // it, the read throws, and kProjInput keeps its previous value.
                        kProjInput = f11.ReadInt32();
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                }
                finally
                {
                    f11.Close();
                    f1.Close();
                }
            }
        }
    }
}
