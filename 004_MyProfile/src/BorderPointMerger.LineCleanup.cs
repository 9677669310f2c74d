/*
 * Splits drawn lines where they meet points of a soft base, removes line segments that two lines
 * share, repeatedly drops lines with a free end, and computes the area of a closed polygon. All
 * routines use 1-based coordinate arrays (index 0 unused), and line i occupies points k1[i]..k2[i]
 * with one radius value per line. Each routine packs the points it keeps into output arrays
 * starting at index 1. It stores a point count per output line, then rebuilds start and end ranges
 * by running sums of those counts. Point matching uses a distance tolerance that is raised to at
 * least 0.003.
 */
using System;
using System.Windows.Forms;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Splits every line at the knd soft-base points (xnd, ynd). It writes the pieces packed
        /// into xn/yn, with per-piece point counts in kn, ranges in kn1/kn2 and each piece's radius
        /// copied from its source line into rNew. kNew is the number of pieces. When knd is 0,
        /// every line is copied through unchanged as one piece.
        /// </summary>
        public static void LineDivide(int kLin, ref double[] rad, ref int[] k1, ref int[] k2, ref double[] x, ref double[] y,
                            int knd, ref double[] xnd, ref double[] ynd, out int kNew, ref double[] rNew, ref int[] kn1, 
                            ref int[] kn2, ref int[] kn, ref double[] xn, ref double[] yn, double tol)
        {
            //Деление всех линий на мягком основании
            int[] ktr = new int[Math.Max(200, knd + 4)];
            double[] xTra = new double[Math.Max(200, knd + 4)];
            double[] yTra = new double[Math.Max(200, knd + 4)];
            double[] rTra = new double[Math.Max(200, knd + 4)];

            int s, w, ss, nn, kk, kT, kG;
            kG = kT = nn = kk = ss = w = s = 0;
            double r, rr, qq, z, zz, dz, h, hh, hr, zt, ztt, ddz, d;
            d = ddz = dz = zt = ztt = zz = z = qq = rr = r = hr = hh = h = 0.0;
            double dd, ddd, x1, y1, x2, y2, xp, yp, dx2, dy2, dz1;
            dd = ddd = x1 = y1 = x2 = y2 = xp = yp = dx2 = dy2 = dz1 = 0.0;
            kNew = 0;
            Cursor.Current = Cursors.WaitCursor;
            //--------------------------------------
            if (tol < 0.003) tol = 0.003;
            //--------------------------------------
            // Обнуляем массивы перед работой с ними
            int nPnt = 999999;
            doubleArray(xnd, ref nPnt);
            doubleArray(ynd, ref nPnt);
            if (knd > nPnt - 2) // -2 из-за треугольника 3-х точек надо 4 точки
            { MessageBox.Show("Index array LineDivide"); return; }
            //-------------------------
            nPnt = 999999;
            intArray(k1, ref nPnt);
            intArray(k2, ref nPnt);
            intArray(kn1, ref nPnt);
            intArray(kn2, ref nPnt);
            doubleArray(rad, ref nPnt);
            doubleArray(rNew, ref nPnt);
            if (kLin > nPnt - 2) // -2 из-за треугольника 3-х точек надо 4 точки
            { MessageBox.Show("Index array LineDivide"); return; }
            //-------------------------
            nPnt = 999999;
            // k2[kLin] is the last point index of the last line, which is the highest index read
            // from x and y. That is why it is checked against the limit. ss is then reset and
            // reused as the write position in xn/yn.
            ss = k2[kLin];
            doubleArray(x, ref nPnt);
            doubleArray(y, ref nPnt);
            doubleArray(xn, ref nPnt);
            doubleArray(yn, ref nPnt);
            if (ss > nPnt - 4) // -4 из-за double переднего крыла
            { MessageBox.Show("Index array LineDivide"); return; }
            //--------------------------------------
            // найдем точки пересечения с линией мягкого основания
            // будет одна точка
            // или на линии мягкого основания
            // будут две точки
            // или полностью на линиии мягкого основания
            // будет 'тьма' точек
            // и будем эти точки будем добавлять в массив линии портала
            ss = 0;
            for (int i = 1; i <= kLin; i++)
            {
                s = k1[i];
                w = k2[i];

                // With no base points, the line's vertices are appended as they are, and r counts
                // them to give the piece length.
                if (knd == 0)
                {
                    // обработка абсолютно твердых линий
                    r = 0;
                    for (int jj = s; jj <= w; jj++)
                    {
                        r = r + 1;
                        ss = ss + 1;
                        xn[ss] = x[jj];
                        yn[ss] = y[jj];
                    }
                    kNew = kNew + 1;
                    kn[kNew] = (int)r;
                    rNew[kNew] = rad[i];
                    continue;
                }
                //---------------------------------------
                // добавляем точки пересечения в массивы линии портала
                nn = 1;
                kT = 1;
                ktr[nn] = s;
                xTra[nn] = x[s];
                yTra[nn] = y[s];
                rTra[nn] = 0;
                if (knd > 0)
                {
                    for (int jj = s + 1; jj <= w; jj++)
                    {
                        // The segment being tested runs from vertex jj-1 (x1, y1) to vertex jj
                        // (x2, y2).
                        kT = jj - 1;
                        x1 = x[kT];
                        y1 = y[kT];
                        kT = jj;
                        x2 = x[kT];
                        y2 = y[kT];

                        // First pass: a base point within tol of the segment's end vertex becomes
                        // a split point, with ktr = jj and the base point's own coordinates. It is
                        // skipped when an already recorded point lies within tol of that vertex,
                        // so a vertex shared by two segments is not recorded twice.
                        for (int jk = 1; jk <= knd; jk++)
                        {
                            h = xnd[jk] - x2;
                            hh = ynd[jk] - y2;
                            hr = Math.Sqrt(h * h + hh * hh);
                            if (hr < tol)
                            {
                                kk = 0;
                                for (int jm = 1; jm <= nn; jm++)
                                {
                                    z = x2 - xTra[jm];
                                    zz = y2 - yTra[jm];
                                    zt = Math.Sqrt(z * z + zz * zz);
                                    if (zt < tol)
                                    {
                                        kk = kk + 1;
                                        break;
                                    }
                                }
                                if (kk <= 0)
                                {
                                    nn = nn + 1;
                                    ktr[nn] = jj;
                                    xTra[nn] = xnd[jk];
                                    yTra[nn] = ynd[jk];
                                    h = x[s] - xTra[nn];
                                    hh = y[s] - yTra[nn];
                                    rTra[nn] = Math.Sqrt(h * h + hh * hh);
                                }
                            }
                        }
                        // Second pass: DistPnt is called for each base point and segment, and the
                        // point is accepted only when kG > 0 and dd < tol. The duplicate test uses
                        // the returned xp, yp, while the stored coordinates are those of the base
                        // point itself.
                        for (int jk = 1; jk <= knd; jk++)
                        {
                            DistPnt(xnd[jk], ynd[jk], x1, y1, x2, y2, out dd, out kG, out xp, out yp);
                            if (kG > 0 && dd < tol)
                            {
                                kk = 0;
                                for (int jm = 1; jm <= nn; jm++)
                                {
                                    z = xp - xTra[jm];
                                    zz = yp - yTra[jm];
                                    zt = Math.Sqrt(z * z + zz * zz);
                                    if (zt < tol)
                                    {
                                        kk = kk + 1;
                                        break;
                                    }
                                }
                                if (kk <= 0)
                                {
                                    nn = nn + 1;
                                    ktr[nn] = jj;
                                    xTra[nn] = xnd[jk];
                                    yTra[nn] = ynd[jk];
                                    h = x[s] - xTra[nn];
                                    hh = y[s] - yTra[nn];
                                    rTra[nn] = Math.Sqrt(h * h + hh * hh);
                                }
                            }
                        }
                    }
                    // The line's end vertex is appended as a final split point unless a
                    // recorded point (not only the last) already lies within tol of it.
                    hr = 9999999.9;
                    for (int jm = 1; jm <= nn; jm++)
                    {
                        h = x[w] - xTra[jm];
                        hh = y[w] - yTra[jm];
                        hr = Math.Min(hr, Math.Sqrt(h * h + hh * hh));
                    }
                    if (hr >= tol)
                    {
                        nn = nn + 1;
                        ktr[nn] = w;
                        xTra[nn] = x[w];
                        yTra[nn] = y[w];
                        h = x[s] - xTra[nn];
                        hh = y[s] - yTra[nn];
                        rTra[nn] = Math.Sqrt(h * h + hh * hh);
                    }
                    // nn stays 1 only when no split point was found and the end vertex is within
                    // tol of the first vertex, as with a closed line. Such a line is copied whole.
                    if (nn < 2)
                    {
                        // это линия портала полностью лежит на грунте
                        r = 0;
                        for (int jj = s; jj <= w; jj++)
                        {
                            r = r + 1;
                            ss = ss + 1;
                            xn[ss] = x[jj];
                            yn[ss] = y[jj];
                        }
                        kNew = kNew + 1;
                        kn[kNew] = (int)r;
                        rNew[kNew] = rad[i];
                    }
                    if (nn > 1)
                    {
                        // упорядочевание точек новой линии по возрастанию индекса точки исходной линии
                        // возрастание радиуса кривизны должно быть в одну сторону
                        kk = w - s;
                        // For a one-segment line, the points are ordered by distance from the
                        // first vertex. For example, distances 0, 5.0 and 2.0 become 0, 2.0, 5.0.
                        if (kk == 1)
                        {
                            for (int jj = 1; jj < nn; jj++)
                            {
                                for (kT = jj + 1; kT <= nn; kT++)
                                {
                                    if (rTra[jj] > rTra[kT])
                                    {
                                        kk = ktr[jj];
                                        x1 = xTra[jj];
                                        y1 = yTra[jj];
                                        dz1 = rTra[jj];
                                        ktr[jj] = ktr[kT];
                                        xTra[jj] = xTra[kT];
                                        yTra[jj] = yTra[kT];
                                        rTra[jj] = rTra[kT];
                                        ktr[kT] = kk;
                                        xTra[kT] = x1;
                                        yTra[kT] = y1;
                                        rTra[kT] = dz1;
                                    }
                                }
                            }
                        }
                        // Split points are ordered by ktr, the index of the segment they lie on. A
                        // second exchange pass then orders points with equal ktr by rTra. For
                        // example, two points on the segment ending at vertex 4, at distances 2.0
                        // and 1.5, end up as 1.5 then 2.0.
                        if (kk > 1)
                        {
                            for (int jj = 1; jj < nn; jj++)
                            {
                                for (kT = jj + 1; kT <= nn; kT++)
                                {
                                    if (ktr[jj] > ktr[kT])
                                    {
                                        kk = ktr[jj];
                                        x1 = xTra[jj];
                                        y1 = yTra[jj];
                                        dz1 = rTra[jj];
                                        ktr[jj] = ktr[kT];
                                        xTra[jj] = xTra[kT];
                                        yTra[jj] = yTra[kT];
                                        rTra[jj] = rTra[kT];
                                        ktr[kT] = kk;
                                        xTra[kT] = x1;
                                        yTra[kT] = y1;
                                        rTra[kT] = dz1;
                                    }
                                }
                            }
                            for (int jj = 1; jj < nn; jj++)
                            {
                                for (kT = jj + 1; kT <= nn; kT++)
                                {
                                    if (ktr[jj] == ktr[kT] && rTra[jj] > rTra[kT])
                                    {
                                        kk = ktr[jj];
                                        x1 = xTra[jj];
                                        y1 = yTra[jj];
                                        dz1 = rTra[jj];
                                        ktr[jj] = ktr[kT];
                                        xTra[jj] = xTra[kT];
                                        yTra[jj] = yTra[kT];
                                        rTra[jj] = rTra[kT];
                                        ktr[kT] = kk;
                                        xTra[kT] = x1;
                                        yTra[kT] = y1;
                                        rTra[kT] = dz1;
                                    }
                                }
                            }
                        }
                        // Sorting can leave a point other than the line's end as the last entry.
                        // If that entry is not within tol of x[w], y[w], the end vertex is
                        // appended again so the last piece reaches the line's end.
                        kk = w - s;
                        h = xTra[nn] - x[w];
                        hh = yTra[nn] - y[w];
                        hr = Math.Sqrt(h * h + hh * hh);
                        if (hr >= tol)
                        {
                            nn = nn + 1;
                            ktr[nn] = w;
                            xTra[nn] = x[w];
                            yTra[nn] = y[w];
                            h = x[s] - xTra[nn];
                            hh = y[s] - yTra[nn];
                            rTra[nn] = Math.Sqrt(h * h + hh * hh);
                        }
                        // Each consecutive pair of split points, jj-1 and jj, becomes one output
                        // piece, and every piece gets the source line's radius rad[i].
                        for (int jj = 2; jj <= nn; jj++)
                        {
                            kk = w - s;
                            // A one-segment line has no inner vertices, so each piece is just its
                            // two split points.
                            if (kk == 1)
                            {
                                r = 1;
                                ss = ss + 1;
                                xn[ss] = xTra[jj - 1];
                                yn[ss] = yTra[jj - 1];
                                r = r + 1;
                                ss = ss + 1;
                                xn[ss] = xTra[jj];
                                yn[ss] = yTra[jj];
                                kNew = kNew + 1;
                                kn[kNew] = (int)r;
                                rNew[kNew] = rad[i];
                            }
                            if (kk > 1)
                            {
                                kk = ktr[jj - 1];
                                kT = ktr[jj];
                                r = 1;
                                ss = ss + 1;
                                xn[ss] = xTra[jj - 1];
                                yn[ss] = yTra[jj - 1];

                                // Source vertices from the first recorded segment index up to the
                                // second are copied: a split point inside a segment carries the
                                // index of the segment's end vertex, which comes next. For example,
                                // with ktr values 3 and 6, vertices 3, 4 and 5 are copied. A vertex
                                // within tol of the last written point (a split point on the vertex
                                // itself) is skipped.
                                if (kT > kk)
                                {
                                    for (int jk = kk; jk < kT; jk++)
                                    {
                                        h = xn[ss] - x[jk];
                                        hh = yn[ss] - y[jk];
                                        hr = Math.Sqrt(h * h + hh * hh);
                                        if (hr >= tol)
                                        {
                                            r = r + 1;
                                            ss = ss + 1;
                                            xn[ss] = x[jk];
                                            yn[ss] = y[jk];
                                        }
                                    }
                                }
                                h = xn[ss] - xTra[jj];
                                hh = yn[ss] - yTra[jj];
                                hr = Math.Sqrt(h * h + hh * hh);
                                // When the last written point is within tol of the closing split
                                // point, that point is overwritten rather than followed by a
                                // near-duplicate. This keeps the piece from ending in two
                                // coincident points.
                                if (hr <= tol)
                                {
                                    // последняя точка практически совпадает с переменной точкой
                                    xn[ss] = xTra[jj];
                                    yn[ss] = yTra[jj];
                                }
                                if (hr > tol)
                                {
                                    // добавляем непосредственно одну пересечения с шаблоном
                                    r = r + 1;
                                    ss = ss + 1;
                                    xn[ss] = xTra[jj];
                                    yn[ss] = yTra[jj];
                                }
                                kNew = kNew + 1;
                                kn[kNew] = (int)r;
                                rNew[kNew] = rad[i];
                            }
                        }
                    }
                }
            }
            //--------------------------
            kn1[1] = 1;
            kn2[1] = kn[1];
            if (kNew > 1)
            {
                for (int jj = 2; jj <= kNew; jj++)
                {
                    kn1[jj] = kn2[jj - 1] + 1;
                    kn2[jj] = kn2[jj - 1] + kn[jj];
                }
            }
            //--------------------------
        }
        /// <summary>
        /// Finds segments whose midpoints coincide within tol and cuts the later copy out of its
        /// line, splitting that line where the cut falls. The result replaces xLin/yLin, k1/k2 and
        /// kLine. kn1/kn2 are used as scratch lists of removed segments, not as ranges.
        /// </summary>
        public static void RemoveDoubleLine(double tol, ref int kLine, ref double[] rRad, ref int[] k1, ref int[] k2,
                                    ref double[] xLin, ref double[] yLin, out int kNew, ref double[] rNew,
                                    ref int[] kt1, ref int[] kt2, ref double[] xNew, ref double[] yNew, ref double[] xDop, ref double[] yDop,
                                    ref int[] ktt, ref int[] kn1, ref int[] kn2)
        {
            int s, w, ss, kk, ps;
            ps = kk = ss = w = s = 0;
            int nn, mm, kLog;
            nn = mm = kLog = 0;
            double x1, y1, dz1;
            x1 = y1 = dz1 = 0.0;
            kNew = 0;
            //--------------------------------------
            if (tol < 0.003) tol = 0.003;
            //------------------------------------------------------------
            // Обнуляем массивы перед работой с ними
            int nPnt = 999999;
            intArray(k1, ref nPnt);
            intArray(k2, ref nPnt);
            intArray(kn1, ref nPnt);
            intArray(kn2, ref nPnt);
            intArray(kt1, ref nPnt);
            intArray(kt2, ref nPnt);
            intArray(ktt, ref nPnt);
            doubleArray(rRad, ref nPnt);
            doubleArray(rNew, ref nPnt);
            if (kLine > nPnt)
            { MessageBox.Show("Index array RemoveDoubleLine"); return; }
            //-------------------------
            nPnt = 999999;
            ss = k2[kLine];
            doubleArray(xLin, ref nPnt);
            doubleArray(yLin, ref nPnt);
            doubleArray(xNew, ref nPnt);
            doubleArray(yNew, ref nPnt);
            doubleArray(xDop, ref nPnt);
            doubleArray(yDop, ref nPnt);
            // Three indices are kept in reserve, and this reduced limit is also checked before
            // every write into xNew below.
            nPnt = nPnt - 3;
            if (ss > nPnt)//-3 из-за формулы линия лежит не на объекте с тремя равными такими же точками
            { MessageBox.Show("Index array RemoveDoubleLine"); return; }
            //--------------------------------------
            nn = 0;
            for (int i = 1; i <= kLine; i++)
            {
                s = k1[i];
                w = k2[i];
                for (int jj = s + 1; jj <= w; jj++)
                {
                    nn = nn + 1;
                    xDop[nn] = 0.5 * (xLin[jj - 1] + xLin[jj]);
                    yDop[nn] = 0.5 * (yLin[jj - 1] + yLin[jj]);
                    kt1[nn] = i;
                    kt2[nn] = jj;
                }
            }
            //--------------------
            mm = 0;
            // Every pair of midpoints is compared. Because the midpoint is the same whichever way
            // a segment is drawn, a segment traced in reverse also matches. Only the later entry
            // jj is recorded in kn1/kn2, so the earlier copy of a shared segment is kept.
            for (int i = 1; i < nn; i++)
            {
                for (int jj = i + 1; jj <= nn; jj++)
                {
                    x1 = xDop[i] - xDop[jj];
                    y1 = yDop[i] - yDop[jj];
                    dz1 = Math.Sqrt(x1 * x1 + y1 * y1);
                    if (dz1 < tol)
                    {
                        mm = mm + 1;
                        kn1[mm] = kt1[jj];
                        kn2[mm] = kt2[jj];
                    }
                }
            }
            // When no duplicates exist, the routine returns with kNew at 0 and xLin/yLin, k1/k2
            // and kLine as they were. xDop/yDop and kt1/kt2 have already been overwritten by this
            // point.
            if (mm == 0) return;
            ss = 0;//это кол-во старых точек
            for (int i = 1; i <= kLine; i++)
            {
                s = k1[i];
                w = k2[i];
                kk = 0;
                // kk becomes nonzero when line i appears as the line of one of the first mm
                // recorded entries.
                for (int jj = 1; jj <= mm; jj++)
                {
                    if (kn1[jj] == i)//если true, то в этой линии i есть совпадающие точки
                    {
                        kk = kk + 1;
                        break;
                    }
                }
                // A line with no removed segment is copied whole, and its point count is stored in
                // ktt.
                if (kk == 0)//если 0, то не нет совпадающих точек в данной линии
                {
                    nn = 0;
                    for (int jj = s; jj <= w; jj++)
                    {
                        if (ss > nPnt)//-3 из-за формулы линия лежит не на объекте с тремя равными такими же точками
                        { MessageBox.Show("Index array RemoveDoubleLine"); return; }
                        nn = nn + 1;
                        ss = ss + 1;
                        xNew[ss] = xLin[jj];//переносим точки не копиях массивов с которыми нужно будет работать
                        yNew[ss] = yLin[jj];
                    }
                    kNew = kNew + 1;
                    rNew[kNew] = rRad[i];
                    ktt[kNew] = nn;
                }
                if (kk > 0)
                {
                    // The vertices are walked in order while xDop/yDop, whose midpoints are no
                    // longer needed, are reused as a buffer for the chain being built. Point
                    // indices are global across lines, so matching kn2 alone identifies a removed
                    // segment inside this line.
                    nn = 0;
                    for (int jj = s; jj <= w; jj++)
                    {
                        ps = 0;
                        for (int jk = 1; jk <= mm; jk++)
                        {
                            if (kn2[jk] == jj)//если sk>0, то точки в линии i для сравнении имеют совпадающие в линии kn1[j]
                            {
                                ps = ps + 1;
                                break;
                            }
                        }
                        if (ps == 0)//если 0, то нет совпадающих точек в данной линии
                        {
                            nn++;
                            xDop[nn] = xLin[jj];
                            yDop[nn] = yLin[jj];
                        }

                        // Reaching the end vertex of a removed segment closes the current chain.
                        // For example, with points 10..14 and segment 12–13 removed, points 10,
                        // 11, 12 are flushed as one line, the buffer restarts at 13, and 13, 14
                        // form a second line.
                        if (ps > 0)//точки в линии i имеют совпадающие в каком то другом линии
                        {
                            // A buffer holding a single point is replaced instead of flushed, so
                            // one-point lines are never emitted.
                            if (nn == 1)
                            {
                                xDop[nn] = xLin[jj];
                                yDop[nn] = yLin[jj];
                            }
                            if (nn > 1)
                            {

                                kLog = 0;
                                for (int jm = 1; jm <= nn; jm++)
                                {
                                    if (ss > nPnt)//-3 из-за формулы линия лежит не на объекте с тремя равными такими же точками
                                    { MessageBox.Show("Index array RemoveDoubleLine"); return; }
                                    kLog = kLog + 1;
                                    ss = ss + 1;
                                    xNew[ss] = xDop[jm];
                                    yNew[ss] = yDop[jm];
                                }
                                kNew = kNew + 1;
                                rNew[kNew] = rRad[i];
                                ktt[kNew] = kLog;
                                nn = 1;
                                xDop[nn] = xLin[jj];
                                yDop[nn] = yLin[jj];
                            }
                        }
                    }
                    // The chain left in the buffer after the last vertex is flushed as a final
                    // line if it has at least two points.
                    if (nn > 1)
                    {
                        kLog = 0;
                        for (int jm = 1; jm <= nn; jm++)
                        {
                            if (ss > nPnt)//-3 из-за формулы линия лежит не на объекте с тремя равными такими же точками
                            { MessageBox.Show("Index array RemoveDoubleLine"); return; }
                            kLog = kLog + 1;
                            ss = ss + 1;
                            xNew[ss] = xDop[jm];
                            yNew[ss] = yDop[jm];
                        }
                        kNew = kNew + 1;
                        rNew[kNew] = rRad[i];
                        ktt[kNew] = kLog;
                    }
                }
            }
            kLine = kNew;// количество новых линий с одной точкой совпадающей c последующей и предыдущей
            k1[1] = 1;
            k2[1] = ktt[1];
            if (kLine > 1)
            {
                for (int i = 2; i <= kLine; i++)
                {
                    k1[i] = k2[i - 1] + 1;
                    k2[i] = k2[i - 1] + ktt[i];
                }
            }
            //-----------------------------------
            // Копируем первоначальные массивы
            //-----------------------
            for (int i = 1; i <= kLine; i++)
            {
                s = k1[i];
                w = k2[i];

                for (int jj = s; jj <= w; jj++)
                {
                    xLin[jj] = xNew[jj];
                    yLin[jj] = yNew[jj];
                }
            }
        }
        // -----------------------------------------------------------------
        public static void DangleDelete(int kLine1, ref double[] rd1, ref int[] k1, ref int[] k2, ref double[] x1, ref double[] y1,
                                out int kLine2, ref double[] rd2, ref int[] kt1, ref int[] kt2, ref double[] x2, ref double[] y2,
                                double tol, out int kDan, ref int[] nLin, ref int[] ktt)
        {
            int s, w, s2, w2, ss, jj, sk;
            int nn, lDan;
            double x, y, d;
            kLine2 = 0;
            kDan = 0;
            sk = jj = ss = w = s = w2 = s2 = 0;
            nn = lDan = 0;
            x = y = d = 0.0;
            //--------------------------------------
            // проверяем на корректность заданного input tol
            if (tol < 0.003) tol = 0.003;

            // Обнуляем обязательно следующие массивы
            int nPnt = 999999;
            doubleArray(x1, ref nPnt);
            doubleArray(y1, ref nPnt);
            doubleArray(x2, ref nPnt);
            doubleArray(y2, ref nPnt);
            nPnt = nPnt - 3;
            if (k2[kLine1] > nPnt)//-3 из-за формулы линия лежит не на объекте с тремя равными такими же точками
            { MessageBox.Show("Index array DangleDelete"); return; }
            //-----------------------------------
            for (; ; )
            {
                sk = 0;
                for (int i = 1; i <= kLine1; i++)
                {
                    jj = 0;
                    // Lines already marked are skipped, so each line is marked at most once.
                    if (kDan > 0)
                    {
                        for (int jm = 1; jm <= kDan; jm++)
                        {
                            if (nLin[jm] == i)
                            {
                                jj = jj + 1;
                                break;
                            }
                        }
                    }
                    if (jj <= 0)
                    {
                        s = k1[i];
                        w = k2[i];
                        x = x1[s] - x1[w];
                        y = y1[s] - y1[w];
                        d = Math.Sqrt(x * x + y * y);
                        // A line whose first and last points are within tol of each other, such as
                        // a closed loop, is never marked.
                        if (d >= tol)
                        {
                            nn = 0;
                            lDan = 0;
                            // nn counts ends of other unmarked lines within tol of this line's
                            // start, and lDan counts those within tol of its end. Both ends of
                            // each other line are tested against both ends of this one.
                            for (int j = 1; j <= kLine1; j++)
                            {
                                if (i != j)
                                { // исключаем проверяемую на висячесть линию
                                    jj = 0;
                                    if (kDan > 0)
                                    { // исключаем при поиске висячие линии
                                        for (int jm = 1; jm <= kDan; jm++)
                                        {
                                            if (nLin[jm] == j)
                                            {
                                                jj = jj + 1;
                                                break;
                                            }
                                        }
                                    }
                                    if (jj <= 0)
                                    {
                                        s2 = k1[j];
                                        w2 = k2[j];
                                        x = x1[s] - x1[s2];
                                        y = y1[s] - y1[s2];
                                        d = Math.Sqrt(x * x + y * y);
                                        if (d < tol) nn = nn + 1;

                                        x = x1[s] - x1[w2];
                                        y = y1[s] - y1[w2];
                                        d = Math.Sqrt(x * x + y * y);
                                        if (d < tol) nn = nn + 1;

                                        x = x1[w] - x1[s2];
                                        y = y1[w] - y1[s2];
                                        d = Math.Sqrt(x * x + y * y);
                                        if (d < tol) lDan = lDan + 1;

                                        x = x1[w] - x1[w2];
                                        y = y1[w] - y1[w2];
                                        d = Math.Sqrt(x * x + y * y);
                                        if (d < tol) lDan = lDan + 1;
                                    }
                                }
                            }
                            // A line is marked when either of its ends touches nothing. Lines
                            // marked earlier in the same pass are already excluded when later
                            // lines are checked.
                            if (nn == 0 || lDan == 0)
                            {
                                // logic 'or'  должна быть но может быть и 'and'
                                sk = sk + 1;
                                kDan = kDan + 1;
                                nLin[kDan] = i;
                            }
                        }
                    }
                }
                // The loop stops once a full pass marks no new line.
                if (sk <= 0) break;
            }

            ss = 0;//это кол-во старых точек
            // Unmarked lines are copied in their original order, and each line's count goes into
            // ktt.
            for (int i = 1; i <= kLine1; i++)
            {
                s = k1[i];
                w = k2[i];
                nn = 0;
                if (kDan > 0)
                {
                    for (int jm = 1; jm <= kDan; jm++)
                    {
                        if (nLin[jm] == i)//если true, то в этой линии i висячая
                        {
                            nn = nn + 1;
                            break;
                        }
                    }
                }
                if (nn <= 0)
                {
                    nn = 0;
                    for (int jk = s; jk <= w; jk++)
                    {
                        ss = ss + 1;
                        nn = nn + 1;
                        x2[ss] = x1[jk];
                        y2[ss] = y1[jk];
                        if (ss > nPnt)//-3 из-за формулы линия лежит не на объекте с тремя равными такими же точками
                        { MessageBox.Show("Index array DangleDelete"); return; }
                    }
                    kLine2 = kLine2 + 1;
                    rd2[kLine2] = rd1[i];
                    ktt[kLine2] = nn;
                }
            }
            // The output ranges are running sums of ktt, as in the other routines.
            kt1[1] = 1;
            kt2[1] = ktt[1];
            if (kLine2 > 1)
            {
                for (int i = 2; i <= kLine2; i++)
                {
                    kt1[i] = kt2[i - 1] + 1;
                    kt2[i] = kt2[i - 1] + ktt[i];
                }
            }
        }
    }
}
