/*
 * Places symbol positions inside labelled polygons, saves and loads point lists and labelled
 * top-line data in binary files, derives well positions from groups of four points, and appends
 * well records to a binary file. FullItemCoor first measures all labelled polygons to turn window
 * pixels into world units. It then sweeps each polygon with vertical scan lines and hands every
 * accepted position to KeepSymbFull. SelectWellTre reads groups of four entries from the
 * sWellTre/xWellTre/yWellTre arrays, calls LoadWell to test corner wells, and fills the kw output
 * arrays from index 1. The Keep* methods share one convention: counts come first, and arrays are
 * used from index 1.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Polygon k uses the vertices xPol/yPol[kPol1[k]..kPol2[k]], with k running from 1 to
        /// kPolyLayer. Its label nLab[k] selects a profile symbol. The symbol's size sets a grid
        /// step, and each column of the grid is cut against the polygon edges. The inside stretches
        /// of each column are then filled with symbol centres. xr and yr must hold the largest
        /// polygon, because they are overwritten for each polygon.
        /// </summary>
        public void FullItemCoor(string fitemProf, string fSymbFull, string fileAdd,
            int kPolyLayer, int[]nLab, double[]xLab, double[]yLab, int[]kPol1, int[]kPol2, double[]xPol, double[]yPol,
            int kProfSymb, string[]sProfSymb, int[]nprSign1, int[]nprSign2, int[]nprItem, double[]kOneProf,
            int xBegWin, int yBegWin, int xEndWin, int yEndWin, int[]ixSqu,int[]iySqu, int[]nColItem,
            double[]xr, double[]yr, int[]ipx, int[]ipy, int[]ipc, double relWell)
        {
            string SCol = "";
            int i, L, k, kk, m, n, mCol, nCol, mcc, jj, kSym, iTypeSym, xs, ys;
            int kEqu = 0;
            double[] iX = new double[20]; double[] iY = new double[20];
            double xxc, X, Y, YTop, dx, dy, X1, X2, Y1, Y2, xOther, yOther, xMaxPol, yMaxPol;
            double abSym, bx, by, dz, YY, xp, yp;
            double xS, yS, xMin, yMin, xMax, yMax;
            int kPoint = 0; int io,jo,iUshCol;
            jj = 0;
            xp = yp = 0.0;
            double dykPlus,dxkPlus,ddx,ddkSym;
            ddx = ddkSym = 0.0;
            // These sentinels make the first vertex replace both the minimum and the maximum.
            // Coordinates beyond ±9.9999999E6 would not register.
            xMin = 9.9999999E6; yMin = 9.9999999E6; xMax = -9.9999999E6; yMax = -9.9999999E6;
            //Найти максимальные и минимальные координаты полигонов
            for (k = 1; k <= kPolyLayer; k++)
            {
                // Unlabelled polygons are skipped here as well as in the fill loop, so the extent
                // covers only the polygons that get filled.
                if (nLab[k] == 0) { continue; }
                kk = kPol1[k];
                L = kPol2[k];
                for (i = kk; i <= L; i++)
                {
                    if (xPol[i] < xMin) { xMin = xPol[i]; }
                    if (xPol[i] > xMax) { xMax = xPol[i]; }
                    if (yPol[i] < yMin) { yMin = yPol[i]; }
                    if (yPol[i] > yMax) { yMax = yPol[i]; }
                }
            }
            // This gives world units per window pixel. For example, an extent of 1000 over a
            // 500-pixel width gives 2.0. The vertical ratio uses yBegWin − yEndWin, so the
            // window's y values run the opposite way to the world's.
            dxkPlus = (xMax - xMin) / (double)(xEndWin - xBegWin);
            dykPlus = (yMax - yMin) / (double)(yBegWin - yEndWin);
            //страница цикла по полигонам
            for (k = 1; k <= kPolyLayer; k++)
            {
                if (nLab[k] == 0) { continue; }
                kk = kPol1[k];
                L = kPol2[k];
                // m ends as the index of the last copied vertex, which is the vertex count minus
                // one. It stays −1 if kPol1 exceeds kPol2.
                m = -1;
                for (i = kk; i <= L; i++)
                {
                    m++;
                    xr[m] = xPol[i];
                    yr[m] = yPol[i];
                }
                kPoint = 0;
                for (mcc = 1; mcc <= kProfSymb; mcc++)
                {
                    if (nprSign1[mcc] != nLab[k]) { continue; }
                    kPoint = nprItem[mcc];
                    // Convert.ToInt32 rounds a double to the nearest integer, with ties going to
                    // even. So 2.5 becomes 2 and 3.5 becomes 4.
                    kEqu = System.Convert.ToInt32(kOneProf[mcc]);
                    break;
                }
                if (kPoint == 0)
                {
                    for (mcc = 1; mcc <= kProfSymb; mcc++)
                    {
                        if (nprSign2[mcc] != nLab[k]) { continue; }
                        kPoint = nprItem[mcc];
                        kEqu = System.Convert.ToInt32(kOneProf[mcc]);
                        break;
                    }
                }
                if (kPoint == 0) { continue; }
                // This returns the symbol's mCol/nCol size, which is used below as pixels, along
                // with its type, through out parameters.
                BorderPointMerger.SelItemProf(fitemProf, kPoint, out kSym, out mCol, out nCol, out iTypeSym, 
                    ixSqu, iySqu, nColItem, out SCol, out iUshCol);
                // kEqu selects the spacing factor: 0 or 1 give 2.0, 2 gives 1.5, 3 gives 1.0, 4
                // gives 0.5 and 5 gives 0. Any other value keeps ddx from the previous polygon,
                // which starts at 0.
                if (kEqu == 0 || kEqu == 1) { ddx = 2.0; }
                if (kEqu == 2) { ddx = 1.5; }
                if (kEqu == 3) { ddx = 1.0; }
                if (kEqu == 4) { ddx = 0.5; }
                if (kEqu == 5) { ddx = 0.0; }
                // The step is the symbol size plus ddx gaps, converted to world units. For
                // example, mCol=10, ddx=2 and dxkPlus=2 give dx=(10+20)×2=60.
                dx = (mCol + ddx * mCol) * dxkPlus;
                dy = (nCol + ddx * nCol) * dykPlus;
                // With no gap, the step shrinks by 3.5% in x and 24% in y. For example, 20 becomes
                // 19.3 and 15.2, so the symbols overlap slightly.
                if (ddx == 0.0) { dx = dx - 0.035 * dx; dy = dy - 0.24 * dy; }
                xOther = 9.9999999E6; yOther = 9.9999999E6;
                xMaxPol = -9.9999999E6; yMaxPol = -9.9999999E6;
                //уточнить габариты полигона
                for (i = 0; i <= m; i++)
                {
                    if (xr[i] < xOther) { xOther = xr[i]; }
                    if (yr[i] < yOther) { yOther = yr[i]; }
                    if (xr[i] > xMaxPol) { xMaxPol = xr[i]; }
                    if (yr[i] > yMaxPol) { yMaxPol = yr[i]; }
                }
                abSym = yMaxPol - yOther;
                // X starts one step to the left. The first scan line xxc is therefore
                // xOther−0.5·dx, and later lines follow every dx. The sweep stops once xxc reaches
                // xMaxPol.
                X = xOther - dx;
                do
                {
                    X = X + dx;
                    xxc = X - 0.5 * dx;
                    // The scan segment reaches 0.1 beyond the polygon's box at both ends, so it
                    // crosses every edge that spans it vertically.
                    Y = yOther - 0.1;
                    YTop = yMaxPol + 0.1;
                    jj = 0;
                    // Only edges between consecutive stored vertices, from i−1 to i, are tested.
                    // No edge from the last vertex back to the first is formed here.
                    for (i = 1; i <= m; i++)
                    {
                        X1 = xr[i - 1];
                        Y1 = yr[i - 1];
                        X2 = xr[i];
                        Y2 = yr[i];
                        jo = 1;
                        BorderPointMerger.TwoLine(xxc, Y, X1, Y1, xxc, YTop, X2, Y2, out bx, out by, ref jo);
                        // A returned (0,0) counts as no crossing.
                        if (bx == 0.0 && by == 0.0) { continue; }
                        jj = jj + 1;
                        if (jj >= iX.Length) { Array.Resize(ref iX, iX.Length * 2); Array.Resize(ref iY, iY.Length * 2); }
                        iX[jj] = bx;
                        iY[jj] = by;
                    }
                    // In a do-while, continue jumps to the condition, so an empty column still
                    // advances toward xMaxPol.
                    if (jj < 1) { continue; }
                    if (jj > 1)
                    {
                        // This exchange sort puts the crossings in ascending y over indices 1..jj,
                        // moving each x with its y. Consecutive pairs then bound the stretches
                        // between crossings.
                        for (i = 1; i < jj; i++)
                        {
                            kk = i + 1;
                            for (L = kk; L <= jj; L++)
                            {
                                if (iY[i] <= iY[L]) { continue; }
                                xS = iX[i];
                                yS = iY[i];
                                iX[i] = iX[L];
                                iY[i] = iY[L];
                                iX[L] = xS;
                                iY[L] = yS;
                            }
                        }
                    }
                    // Each pair of neighbouring crossings is tested at its midpoint with in_out. A
                    // zero result skips the pair. dz is the stretch's length in symbol heights:
                    // crossings at 100 and 130 with dy=20 give dz=1.5.
                    for (i = 2; i <= jj; i++)
                    {
                        X1 = xxc;
                        Y1 = 0.5 * (iY[i - 1] + iY[i]);
                        io = BorderPointMerger.in_out(m, ref xr, ref yr, X1, Y1);
                        if (io == 0) { continue; }
                        dz = (iY[i] - iY[i - 1]) / dy;
                        // A stretch no longer than one step gets a single symbol at its midpoint.
                        // The x value is divided by relWell before it is stored.
                        if (dz <= 1.0) 
                        { 
                            xp = X1 / relWell;
                            yp = Y1;
                            xs = ys = 0;
                            KeepSymbFull(fSymbFull, fileAdd, k, kPoint, xp, yp, xs, ys, iTypeSym, ixSqu, iySqu, nColItem, ipx, ipy, ipc);
                        }
                        // With no gap, centres sit at the lower crossing and then every dy above
                        // it. For a=100, b=150, dy=20, YY goes 90→110→130→150, writing centres at
                        // 100, 120 and 140. A centre is written unless both probe points, YY
                        // before and after the step, give zero from in_out.
                        if (dz > 1.0 && ddx == 0.0)
                        {
                            YY = iY[i - 1] - 0.5 * dy;
                            do
                            {
                                jo = BorderPointMerger.in_out(m, ref xr, ref yr, X1, YY);
                                YY = YY + dy;
                                Y1 = YY - 0.5 * dy;
                                io = BorderPointMerger.in_out(m, ref xr, ref yr, X1, YY);
                                if (io == 0 && jo == 0)
                                { continue; }
                                xp = X1 / relWell;
                                yp =  Y1;
                                xs = ys = 0;
                                KeepSymbFull(fSymbFull, fileAdd, k, kPoint, xp, yp, xs, ys, iTypeSym, ixSqu, iySqu, nColItem, ipx, ipy, ipc);

                            } while (YY < iY[i]);
                        }
                        // With gaps, n is dz rounded, and the leftover length is split evenly at
                        // both ends so the column is centred. For a=100, b=170, dy=20: dz=3.5,
                        // n=4, ddkSym=−5, YY starts at 95, and the centres are 105, 125, 145 and
                        // 165.
                        if (dz > 1.0 && ddx > 0.0)
                        {
                            n = Convert.ToInt32(dz);
                            abSym = iY[i] - iY[i - 1];
                            ddkSym = 0.5 * (abSym - (double)n * dy);
                            YY = iY[i - 1] + ddkSym;
                            do
                            {
                                jo = BorderPointMerger.in_out(m, ref xr, ref yr, X1, YY);
                                YY = YY + dy;
                                Y1 = YY - 0.5 * dy;
                                io = BorderPointMerger.in_out(m, ref xr, ref yr, X1, YY);
                                if (io == 0 && jo == 0)
                                { continue; }
                                xp = X1 / relWell;
                                yp = Y1;
                                xs = ys = 0;
                                KeepSymbFull(fSymbFull, fileAdd, k, kPoint, xp, yp, xs, ys, iTypeSym, ixSqu, iySqu, nColItem, ipx, ipy, ipc);

                            } while (YY < iY[i]);
                        }
                    }
                }
                while (xxc < xMaxPol);
            }
        }
        /// <summary>
        /// iParam 1 saves and iParam 2 loads. The file holds an Int32 count followed by that many
        /// x,y double pairs taken from index 1. Saving does nothing when kSelRad is below 2;
        /// otherwise it replaces any existing file.
        /// </summary>
        public void KeepLoadRad(int iParam, string fRadius, ref int kSelRad, double[] xSelRad, double[] ySelRad)
        {        
            if (iParam == 1)
            {
                if (kSelRad < 2) { return; }
                if (System.IO.File.Exists(fRadius)) { System.IO.File.Delete(fRadius); }
                System.IO.FileStream outFile = new System.IO.FileStream(fRadius, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter stwriter = new System.IO.BinaryWriter(outFile);
                stwriter.Write(kSelRad);
                if (kSelRad > 0)
                {
                    for (int i = 1; i <= kSelRad; i++) { stwriter.Write(xSelRad[i]); stwriter.Write(ySelRad[i]); }
                }
                stwriter.Close();
                outFile.Close();
            }
            if (iParam == 2)
            {
                // The count is reset first, so a missing file loads as zero points.
                kSelRad = 0;
                if (System.IO.File.Exists(fRadius))
                {
                    FileStream FsRead = new FileStream(fRadius, FileMode.Open, FileAccess.Read);
                    BinaryReader stRead = new BinaryReader(FsRead);
                    try
                    {
                        kSelRad = stRead.ReadInt32();
                        // Points are read only when the count exceeds 1, into indices 1..kSelRad.
                        // The arrays must therefore be longer than the stored count.
                        if (kSelRad > 1)
                        {
                            for (int i = 1; i <= kSelRad; i++)
                            {
                                xSelRad[i] = stRead.ReadDouble();
                                ySelRad[i] = stRead.ReadDouble();
                            }
                        }
                    }
                    catch (Exception s)
                    {
                        // A read failure is only printed. kSelRad keeps whatever count was read
                        // before the failure, even if some of the points were not filled.
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        FsRead.Close();
                        stRead.Close();
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The file layout is an Int32 kTop, then per entry a length-prefixed string and four
        /// doubles (x, y, z, r). After that come an Int32 k and k x,y double pairs, all from index
        /// 1. iParam 1 writes this layout and iParam 2 reads it back.
        /// </summary>
        public void KeepLoadTop(int iParam, string fTopLine, 
            ref int kTop, string[] sTop, double[] xTop, double[] yTop, double[] zTop, double[] rTop, ref int k, double[] x, double[] y)
        {
            if (iParam == 1)
            {
                // Saving needs at least two entries, so files written here always store kTop of 2
                // or more. That matches the load branch, which reads entries only when kTop
                // exceeds 1.
                if (kTop < 2) { return; }
                if (System.IO.File.Exists(fTopLine)) { System.IO.File.Delete(fTopLine); }
                    System.IO.FileStream outFile = new System.IO.FileStream(fTopLine, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter stwriter = new System.IO.BinaryWriter(outFile);
                // The finally block closes the writer and stream even when a write throws,
                // although the file may then be left partly written.
                try
                {
                stwriter.Write(kTop);
                for (int i = 1; i <= kTop; i++)
                {
                    stwriter.Write(sTop[i]); stwriter.Write(xTop[i]); stwriter.Write(yTop[i]); stwriter.Write(zTop[i]); stwriter.Write(rTop[i]);
                }
                stwriter.Write(k);
                if (k > 0)
                {
                    for (int i = 1; i <= k; i++) { stwriter.Write(x[i]); stwriter.Write(y[i]);}
                }
                }
                finally
                {
                stwriter.Close();
                outFile.Close();
                }
            }
            if (iParam == 2)
            {
                // Both counts are reset, so a missing file yields empty data.
                kTop = 0; k = 0;
                if (System.IO.File.Exists(fTopLine))
                {
                    FileStream FsRead = new FileStream(fTopLine, FileMode.Open, FileAccess.Read);
                    BinaryReader stRead = new BinaryReader(FsRead);
                    try
                    {
                        kTop = stRead.ReadInt32();
                        if (kTop > 1)
                        {
                            for (int i = 1; i <= kTop; i++)
                            {
                                sTop[i] = stRead.ReadString(); xTop[i] = stRead.ReadDouble(); yTop[i] =stRead.ReadDouble(); zTop[i] = stRead.ReadDouble();
                                rTop[i] = stRead.ReadDouble();
                            }
                        }
                        // The second count follows the entry block directly. If the entries were
                        // skipped because kTop was 1 or less, this read would take the next bytes
                        // as k.
                        k = stRead.ReadInt32();
                        if (k > 0)
                        {
                            for (int i = 1; i <= k; i++)
                            {
                                x[i] = stRead.ReadDouble(); y[i] = stRead.ReadDouble(); 
                            }
                        }
                    }
                    catch (Exception s)
                    {
                        // As in KeepLoadRad, a failure leaves the counts read so far and is only
                        // printed.
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        FsRead.Close();
                        stRead.Close();
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Point groups are read as four consecutive entries of sWellTre/xWellTre/yWellTre; group n
        /// starts at index 4n−3. Only entries 0–2 act as corners for distance and projection.
        /// iParam 1 assigns one position per point xv/yv[1..kv]. iParam 2 collects crossings of the
        /// polyline xv/yv with the edges of each group. Results go to sWall/sw1/sw2/xw/yw[1..kw],
        /// and points outside every group go to xNot/yNot[1..kNot].
        /// </summary>
        public void SelectWellTre(string fileWell, int iParam, double distMin, int kv, double[] xv, double[] yv, string[] listWell, double[] xWell,
            double[] yWell, double[] zWell, int[] nLayer, double[] hLayer,
            int kWellTre, string[] sWellTre, double[] xWellTre, double[] yWellTre,
            out int kw, string[] sWall, string[] sw1, string[] sw2, double[] xw, double[] yw, out int kNot, double[] xNot, double[] yNot)
        {
            int i, k, j, jj, L, li;
            double dr, x, y, x0, y0, r1, r2, r3, r4;
            string[] sTre = new string[10];
            double[] xTre = new double[10];
            double[] yTre = new double[10];
            double pi = 3.1415926;
            string wellName = "";
            string sNameWell = "";
            int kPrisWell;
            kNot = 0;
            k = 0;
            double xt = 0.0;
            double yt = 0.0;
            double xa = 0.0;
            double ya = 0.0;
            double xb = 0.0;
            double yb = 0.0;
            double xc = 0.0;
            double yc = 0.0;
            double xBest = 0.0;
            double yBest = 0.0;
            double xOne = 0.0;
            double yOne = 0.0;
            double zOne = 0.0;
            double subSoil = 0.0;
            double distPoint = 0.0;
            r1 = r2 = 0.0;
            j = 0;
            kw = 0;
            li = 0;
            LoadWell(fileWell, wellName, out i, listWell, xWell, yWell, zWell, ref sNameWell,
                    ref xOne, ref yOne, ref zOne, ref subSoil, ref k, nLayer, hLayer);

            //в позицию ближ.секторного скв

            if (iParam == 1)
            {
                for (int aa1 = 1; aa1 <= kv; aa1++)
                {
                    // Starting i at −3 and adding 4 visits indices 1, 5, 9 and so on. For example,
                    // bb1=2 reads entries 5..8.
                    i = -3;
                    L = 0;
                    for (int bb1 = 1; bb1 <= kWellTre; bb1++)   //цикл по секторным трестам
                    {
                        i = i + 4;
                        sTre[0] = sWellTre[i];
                        xTre[0] = xWellTre[i];
                        yTre[0] = yWellTre[i];
                        sTre[1] = sWellTre[i + 1];
                        xTre[1] = xWellTre[i + 1];
                        yTre[1] = yWellTre[i + 1];
                        sTre[2] = sWellTre[i + 2];
                        xTre[2] = xWellTre[i + 2];
                        yTre[2] = yWellTre[i + 2];
                        sTre[3] = sWellTre[i + 3];
                        xTre[3] = xWellTre[i + 3];
                        yTre[3] = yWellTre[i + 3];
                        j = 3;
                        // The search stops at the first group for which InOut returns a positive
                        // value for the point. L stays 0 if no group qualifies.
                        L = BorderPointMerger.InOut(j, ref xTre, ref yTre, xv[aa1], yv[aa1]);
                        if (L > 0) { break; }
                    }
                    if (L == 0)
                    {
                        kNot = kNot + 1;
                        xNot[kNot] = xv[aa1];
                        yNot[kNot] = yv[aa1];
                        continue;
                    }
                    // This finds the nearest of the three corners. If it lies within distMin, the
                    // point keeps its own coordinates, and the corner's name fills all three name
                    // slots.
                    r4 = 9.9999999E6;
                    L = 0;
                    for (int kk = 0; kk < j; kk++)
                    {
                        xt = xv[aa1] - xTre[kk];
                        yt = yv[aa1] - yTre[kk];
                        distPoint = Math.Sqrt(xt * xt + yt * yt);
                        if (r4 <= distPoint) { continue; }
                        r4 = distPoint;
                        L = kk;
                    }
                    if (r4 < distMin)
                    {
                        kw = kw + 1;
                        sWall[kw] = sTre[L];
                        sw1[kw] = sTre[L];
                        sw2[kw] = sTre[L];
                        xw[kw] = xv[aa1];
                        yw[kw] = yv[aa1];
                        continue;
                    }
                    // dr is 1.5 times the longest of edges 0–1, 1–2 and 2–3. That makes a ray from
                    // a corner long enough to reach the opposite side.
                    dr = 0.0;
                    for (int kk = 1; kk <= j; kk++)
                    {
                        xt = xTre[kk] - xTre[kk - 1];
                        yt = yTre[kk] - yTre[kk - 1];
                        r4 = Math.Sqrt(xt * xt + yt * yt);
                        if (r4 > dr) { dr = r4; }
                    }
                    dr = dr + 0.5 * dr;
                    kPrisWell = 0;
                    // Each corner's name is passed to LoadWell, and nLayer[1] is then checked. The
                    // search stops at the first corner whose value lies in 95..99.
                    for (int kk = 0; kk < j; kk++)
                    {
                        wellName = sTre[kk];
                        LoadWell(fileWell, wellName, out i, listWell, xWell, yWell, zWell, ref sNameWell,
                            ref xOne, ref yOne, ref zOne, ref subSoil, ref k, nLayer, hLayer);
                        if (nLayer[1] <= 94 || nLayer[1] >= 100) { continue; }
                        kPrisWell = kPrisWell + 1;
                        break;
                    }
                    // No corner qualifies, so all three are tried. A ray of length dr runs from
                    // each corner toward the point and is cut against the side formed by the other
                    // two entries. The nearest cut wins.
                    if (kPrisWell == 0)
                    {
                        r4 = 9.9999999E6;
                        L = -1;
                        for (int kk = 0; kk < j; kk++)
                        {
                            xt = xv[aa1] - xTre[kk];
                            yt = yv[aa1] - yTre[kk];
                            r3 = Math.Atan2(yt, xt);
                            // Atan2 gives −π..π, and the result is shifted to 0..2π. Cos and sin
                            // give the same direction either way.
                            if (r3 < 0.0) { r3 = r3 + 2.0 * pi; }
                            r1 = xTre[kk];
                            r2 = yTre[kk];
                            xt = xTre[kk] + dr * Math.Cos(r3);
                            yt = yTre[kk] + dr * Math.Sin(r3);
                            if (kk < 2)
                            {
                                xa = xTre[kk + 1];
                                ya = yTre[kk + 1];
                                xb = xTre[kk + 2];
                                yb = yTre[kk + 2];
                            }
                            if (kk == 2)
                            {
                                xa = xTre[0];
                                ya = yTre[0];
                                xb = xTre[1];
                                yb = yTre[1];
                            }
                            li = 1;
                            BorderPointMerger.TwoLine(r1, r2, xa, ya, xt, yt, xb, yb, out xc, out yc, ref li);
                            // A (0,0) result means no cut, and that corner is ignored. If no
                            // corner yields a cut, L stays −1 and the point gets no entry.
                            if (xc != 0.0 || yc != 0.0)
                            {
                                xt = xTre[kk] - xc;
                                yt = yTre[kk] - yc;
                                distPoint = Math.Sqrt(xt * xt + yt * yt);
                                if (r4 <= distPoint) { continue; }
                                r4 = distPoint;
                                L = kk;
                                xBest = xc;
                                yBest = yc;
                            }
                        }
                        if (L < 0) { continue; }
                        kw = kw + 1;
                        sWall[kw] = sTre[L];
                        xw[kw] = xBest;
                        yw[kw] = yBest;
                        if (L < 2) { sw1[kw] = sTre[L + 1]; sw2[kw] = sTre[L + 2]; }
                        if (L == 2) { sw1[kw] = sTre[0]; sw2[kw] = sTre[1]; }
                        continue;
                    }
                    // This is the same projection as above, but only corners whose loaded
                    // nLayer[1] lies in 95..99 are allowed to win.
                    if (kPrisWell > 0)
                    {
                        r4 = 9.9999999E6;
                        L = -1;
                        for (int kk = 0; kk < j; kk++)
                        {
                            wellName = sTre[kk];
                            LoadWell(fileWell, wellName, out i, listWell, xWell, yWell, zWell, ref sNameWell,
                                ref xOne, ref yOne, ref zOne, ref subSoil, ref k, nLayer, hLayer);
                            if (nLayer[1] < 95 || nLayer[1] > 99) { continue; }
                            xt = xv[aa1] - xTre[kk];
                            yt = yv[aa1] - yTre[kk];
                            r3 = Math.Atan2(yt, xt);
                            if (r3 < 0.0) { r3 = r3 + 2.0 * pi; }
                            r1 = xTre[kk];
                            r2 = yTre[kk];
                            xt = xTre[kk] + dr * Math.Cos(r3);
                            yt = yTre[kk] + dr * Math.Sin(r3);
                            if (kk < 2)
                            {
                                xa = xTre[kk + 1];
                                ya = yTre[kk + 1];
                                xb = xTre[kk + 2];
                                yb = yTre[kk + 2];
                            }
                            if (kk == 2)
                            {
                                xa = xTre[0];
                                ya = yTre[0];
                                xb = xTre[1];
                                yb = yTre[1];
                            }
                            li = 1;
                            BorderPointMerger.TwoLine(r1, r2, xa, ya, xt, yt, xb, yb, out xc, out yc, ref li);
                            if (xc != 0.0 || yc != 0.0)
                            {
                                xt = xTre[kk] - xc;
                                yt = yTre[kk] - yc;
                                distPoint = Math.Sqrt(xt * xt + yt * yt);
                                if (r4 <= distPoint) { continue; }
                                r4 = distPoint;
                                L = kk;
                                xBest = xc;
                                yBest = yc;
                            }
                        }
                        if (L < 0) { continue; }
                        kw = kw + 1;
                        sWall[kw] = sTre[L];
                        xw[kw] = xBest;
                        yw[kw] = yBest;
                        if (L < 2) { sw1[kw] = sTre[L + 1]; sw2[kw] = sTre[L + 2]; }
                        if (L == 2) { sw1[kw] = sTre[0]; sw2[kw] = sTre[1]; }
                    }
                }
            }
            if (iParam == 2)
            {
                // Each polyline segment runs from point kk−1 to point kk. It is tested against
                // edges 0–1, 1–2 and 2–3 of every group, with no early exit.
                for (int kk = 2; kk <= kv; kk++)
                {
                    i = -3;
                    for (int n = 1; n <= kWellTre; n++)   //цикл по секторным трестам
                    {
                        i = i + 4;
                        sTre[0] = sWellTre[i];
                        xTre[0] = xWellTre[i];
                        yTre[0] = yWellTre[i];
                        sTre[1] = sWellTre[i + 1];
                        xTre[1] = xWellTre[i + 1];
                        yTre[1] = yWellTre[i + 1];
                        sTre[2] = sWellTre[i + 2];
                        xTre[2] = xWellTre[i + 2];
                        yTre[2] = yWellTre[i + 2];
                        sTre[3] = sWellTre[i + 3];
                        xTre[3] = xWellTre[i + 3];
                        yTre[3] = yWellTre[i + 3];
                        j = 3;
                        x0 = xv[kk - 1];
                        y0 = yv[kk - 1];
                        x = xv[kk];
                        y = yv[kk];
                        xBest = yBest = 0.0;
                        for (int n1 = 1; n1 <= j; n1++)
                        {
                            xb = xTre[n1 - 1];
                            yb = yTre[n1 - 1];
                            xc = xTre[n1];
                            yc = yTre[n1];
                            li = 1;
                            // The cut is written back into xb and yc, overwriting the edge start
                            // and end values that were read just above. (0,0) means the segment
                            // and edge do not cross.
                            BorderPointMerger.TwoLine(x0, y0, xb, yb, x, y, xc, yc, out xb, out yc, ref li);
                            if (xb == 0.0 && yc == 0.0) { continue; }
                            jj = 0;
                            if (kw > 0)
                            {
                                // A crossing within 0.005 of any point already stored in this call
                                // is dropped. kw starts at 0 here, so duplicates are checked only
                                // within this run.
                                for (int n2 = 1; n2 <= kw; n2++)
                                {
                                    xt = xw[n2] - xb;
                                    yt = yw[n2] - yc;
                                    distPoint = Math.Sqrt(xt * xt + yt * yt);
                                    if (distPoint >= 0.005) { continue; }
                                    jj = jj + 1; break;
                                }
                            }
                            if (jj > 0) { continue; }
                            // The entry stores the two edge endpoint names in sw1 and sw2. sWall
                            // is not set in this branch.
                            kw = kw + 1;
                            sw1[kw] = sTre[n1 - 1];
                            sw2[kw] = sTre[n1];
                            xw[kw] = xb;
                            yw[kw] = yc;
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Appends one record: a length-prefixed name, x, y, z and subSoil as doubles, an Int32
        /// kLayer, and kLayer pairs of Int32 layer and double height from index 1. Records have no
        /// leading count, so a reader has to read them until end of file.
        /// </summary>
        public void KeepWellGeo(string fProfGeo, string wellName, double xWell, double yWell, double zWell, double subSoil, int kLayer, int[] nLayer, double[] hLayer)
        {
            if (System.IO.File.Exists(fProfGeo))
            {
                System.IO.FileStream outFile = new System.IO.FileStream(fProfGeo, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                System.IO.BinaryWriter stwriter = new System.IO.BinaryWriter(outFile);
                // The length before the record is saved so that a failed write can cut the file
                // back to it, rather than leave half a record.
                long startPos = outFile.Length;
                try
                {
                    stwriter.Write(wellName);
                    stwriter.Write(xWell); stwriter.Write(yWell); stwriter.Write(zWell); stwriter.Write(subSoil);
                    stwriter.Write(kLayer);
                    for (int i = 1; i <= kLayer; i++)
                    {
                        stwriter.Write((int)nLayer[i]);
                        stwriter.Write(hLayer[i]);
                    }
                }
                catch (Exception s)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    outFile.SetLength(startPos);
                }
                outFile.Close();
                stwriter.Close();
            }
            // The first branch leaves the file in place, so this second branch runs only when the
            // file was absent at the start. Exactly one record is written per call.
            if (!System.IO.File.Exists(fProfGeo))
            {
                System.IO.FileStream outFile = new System.IO.FileStream(fProfGeo, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter stwriter = new System.IO.BinaryWriter(outFile);
                long startPos = outFile.Length;
                try
                {
                    stwriter.Write(wellName);
                    stwriter.Write(xWell); stwriter.Write(yWell); stwriter.Write(zWell); stwriter.Write(subSoil);
                    stwriter.Write(kLayer);
                    for (int i = 1; i <= kLayer; i++)
                    {
                        stwriter.Write((int)nLayer[i]);
                        stwriter.Write(hLayer[i]);
                    }
                }
                catch (Exception s)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    outFile.SetLength(startPos);
                }
                outFile.Close();
                stwriter.Close();
            }
        }
    }
}
