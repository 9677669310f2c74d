/*
 * Keeps a binary archive of layer profiles and derives a layer column from one profile.
 * KeepArchLayer saves a profile to the archive. Any archived profile whose two end wells sit at
 * the new one's plan positions is dropped: the survivors and the new profile go to a scratch file,
 * which is then copied back under a fresh count. LoadArchLayer and SelArchProf read the same
 * record layout, either listing every end well or picking one record by position. GeolPoint lists
 * the layers, with thicknesses, that one profile's polygons present along a vertical line, and
 * SortProfSide reorders a second profile file so that profiles sharing wells follow one another.
 * Arrays are used from index 1, except GeolPoint's xd and yd.
 */
using System;
using System.IO;
using System.Windows.Forms;

using MyProfile;

namespace MyProfile
{
    public partial class MyClass
    {
        #region СОХРАНЕНИЕ ПЛАСТОВЫХ ПРОФИЛЕЙ В ОТДЕЛЬНОМ ФАЙЛЕ
        /// <summary>
        /// Record layout shared with LoadArchLayer and SelArchProf: an Int32 count, then per
        /// profile nProcess, the first well's name, x, y, z and s, the same for the second well,
        /// the layer count, and per layer its label, label x and y, first and last vertex index,
        /// and an x,y pair for each index in that range. nLab..yPol describe the new profile; nc,
        /// xc, yc, kp1, kp2, xw and yw are scratch for archived records and must fit the largest
        /// one.
        /// </summary>
        public void KeepArchLayer(string fArchLayer, string fileAdd, string sName1, double x1Well, double y1Well, double z1Well, double s1Well,
                   string sName2, double x2Well, double y2Well, double z2Well, double s2Well,
                   ref int kPolyLayer, int[] nLab, double[] xLab, double[] yLab, ref int[] kPoly1, ref int[] kPoly2,
                   double[] xPol, double[] yPol, int[] kp1, int[] kp2, int[] nc, double[] xc, double[] yc, double[] sc,
                   double[] xw, double[] yw, int nProcess)
        // nProcess - уникальный номер профиля (за один сеанс), для идентификации повторений профиля
        {
            int k1, k2, k, i, j, n1, n2, kPolyArch;
            // kArch is the header count; kDel counts records written to fileAdd, old ones kept
            // plus the new one, and becomes the new header.
            Int32 kArch, kDel, nProcArch;
            double x1, y1, z1, x2, y2, z2, x, y, ss, sss, dist;
            string sProf1, sProf2;

            kArch = 0;
            kDel = 0;
            // With no archive yet the file is created with a count of 1 and only the new profile,
            // so the loop below runs exactly once.
            if (!File.Exists(fArchLayer))// НЕ СУЩЕСТВУЕТ ФАЙЛ С ПРОФИЛЯМИ - СОЗДАЕМ ЕГО
            {
                kArch = 1;
                FileStream fsW = new FileStream(fArchLayer, FileMode.CreateNew);
                BinaryWriter bwW = new BinaryWriter(fsW);

                bwW.Write(kArch);// Кол-во профилей

                for (i = 1; i <= kArch; i++)
                {
                    bwW.Write(nProcess);
                    bwW.Write(sName1);
                    bwW.Write(x1Well);
                    bwW.Write(y1Well);
                    bwW.Write(z1Well);
                    bwW.Write(s1Well);
                    bwW.Write(sName2);
                    bwW.Write(x2Well);
                    bwW.Write(y2Well);
                    bwW.Write(z2Well);
                    bwW.Write(s2Well);
                    bwW.Write(kPolyLayer);
                    // kPolyLayer - Кол-во пластов в профиле

                    for (j = 1; j <= kPolyLayer; j++)
                    {
                        bwW.Write(nLab[j]);// Номера полигонов в профиле
                        bwW.Write(xLab[j]);// Координаты вывода номеров полигонов
                        bwW.Write(yLab[j]);
                        bwW.Write(kPoly1[j]);
                        bwW.Write(kPoly2[j]);
                        // Vertex pairs are written for indices kPoly1[j] through kPoly2[j]
                        // inclusive, so a reader learns how many pairs follow only from these two
                        // stored indices.
                        n1 = kPoly1[j];
                        n2 = kPoly2[j];
                        for (k = n1; k <= n2; k++) // Координаты вершин полигонов
                        {
                            bwW.Write(xPol[k]);
                            bwW.Write(yPol[k]);
                        }
                    }
                }
                fsW.Close();
                bwW.Close();
                return;
            }

            // Existing archive: every record is read, those not matching the new profile's end
            // wells are copied to fileAdd, the new profile is appended, and fileAdd is copied back
            // over fArchLayer.
            if (File.Exists(fArchLayer))// СУЩЕСТВУЕТ
            {
                k1 = k2 = 0;
                kDel = 0;
                FileStream fsR = new FileStream(fArchLayer, FileMode.Open, FileAccess.Read);
                BinaryReader brR = new BinaryReader(fsR);

                // fileAdd is recreated on each call and holds bare records with no count header;
                // kDel carries the count.
                if (File.Exists(fileAdd)) { File.Delete(fileAdd); }
                FileStream fsA = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter bwA = new BinaryWriter(fsA);

                try
                {
                    kArch = brR.ReadInt32();// Кол-во интерпретированных профилей
                    for (i = 1; i <= kArch; i++)
                    {
                        nProcArch = brR.ReadInt32();
                        sProf1 = brR.ReadString();
                        x1 = brR.ReadDouble();
                        y1 = brR.ReadDouble();
                        z1 = brR.ReadDouble();
                        sss = brR.ReadDouble();

                        sProf2 = brR.ReadString();
                        x2 = brR.ReadDouble();
                        y2 = brR.ReadDouble();
                        z2 = brR.ReadDouble();
                        ss = brR.ReadDouble();

                        kPolyArch = brR.ReadInt32();
                        for (j = 1; j <= kPolyArch; j++)
                        {
                            // Archived layers go into the scratch arrays rather than nLab..yPol,
                            // so the new profile's data stays intact while old records are
                            // compared and copied.
                            nc[j] = brR.ReadInt32();
                            xc[j] = brR.ReadDouble();
                            yc[j] = brR.ReadDouble();
                            kp1[j] = brR.ReadInt32();
                            kp2[j] = brR.ReadInt32();
                            n1 = kp1[j];
                            n2 = kp2[j];
                            for (k = n1; k <= n2; k++)
                            {
                                xw[k] = brR.ReadDouble();
                                yw[k] = brR.ReadDouble();
                            }
                        }

                        k1 = 0;
                        // Wells match on plan position alone, within 0.1 in x,y; z and s are not
                        // compared. Example: archived (100, 200) against new (100.06, 200) gives
                        // dist 0.06, a match.
                        x = x1 - x1Well;
                        y = y1 - y1Well;
                        dist = Math.Sqrt(x * x + y * y);
                        if (dist < 0.1) { k1++; }
                        k2 = 0;
                        x = x2 - x2Well;
                        y = y2 - y2Well;
                        dist = Math.Sqrt(x * x + y * y);
                        if (dist < 0.1) { k2++; }
                        // Failing the same-order match, the test is repeated with the new
                        // profile's ends swapped, so a profile stored from well 2 to well 1
                        // matches one from 1 to 2.
                        if (k1 <= 0 || k2 <= 0)
                        {
                            k1 = 0;
                            x = x2 - x1Well;
                            y = y2 - y1Well;
                            dist = Math.Sqrt(x * x + y * y);
                            if (dist < 0.1) { k1++; }
                            k2 = 0;
                            x = x1 - x2Well;
                            y = y1 - y2Well;
                            dist = Math.Sqrt(x * x + y * y);
                            if (dist < 0.1) { k2++; }
                            // A record is kept only when both orders fail; a matching record is
                            // skipped, so re-saving a profile replaces its earlier copy instead of
                            // adding a second one.
                            if (k1 <= 0 || k2 <= 0)
                            {
                                kDel++;
                                bwA.Write(nProcArch);
                                bwA.Write(sProf1);
                                bwA.Write(x1);
                                bwA.Write(y1);
                                bwA.Write(z1);
                                bwA.Write(sss);
                                bwA.Write(sProf2);
                                bwA.Write(x2);
                                bwA.Write(y2);
                                bwA.Write(z2);
                                bwA.Write(ss);
                                bwA.Write(kPolyArch);
                                for (j = 1; j <= kPolyArch; j++)
                                {
                                    bwA.Write(nc[j]);
                                    bwA.Write(xc[j]);
                                    bwA.Write(yc[j]);
                                    bwA.Write(kp1[j]);
                                    bwA.Write(kp2[j]);
                                    n1 = kp1[j];
                                    n2 = kp2[j];
                                    for (k = n1; k <= n2; k++)
                                    {
                                        bwA.Write(xw[k]);
                                        bwA.Write(yw[k]);
                                    }
                                }
                            }
                        }
                    }

                    // The new profile always goes last in fileAdd and therefore last in the
                    // rewritten archive.
                    kDel++;
                    bwA.Write(nProcess);
                    bwA.Write(sName1);
                    bwA.Write(x1Well);
                    bwA.Write(y1Well);
                    bwA.Write(z1Well);
                    bwA.Write(s1Well);
                    bwA.Write(sName2);
                    bwA.Write(x2Well);
                    bwA.Write(y2Well);
                    bwA.Write(z2Well);
                    bwA.Write(s2Well);
                    bwA.Write(kPolyLayer);
                    for (j = 1; j <= kPolyLayer; j++)
                    {
                        bwA.Write(nLab[j]);
                        bwA.Write(xLab[j]);
                        bwA.Write(yLab[j]);
                        bwA.Write(kPoly1[j]);
                        bwA.Write(kPoly2[j]);
                        n1 = kPoly1[j];
                        n2 = kPoly2[j];
                        for (k = n1; k <= n2; k++)
                        {
                            bwA.Write(xPol[k]);
                            bwA.Write(yPol[k]);
                        }
                    }
                }
                catch (Exception) { Console.WriteLine("The Read operation failed as expected."); return; }
                finally
                {
                    // After a read failure the catch prints a message and returns; this block
                    // still closes both files, and the archive stays as it was because the
                    // copy-back below is not reached.
                    fsR.Close();
                    brR.Close();
                    fsA.Close();
                    bwA.Close();
                }

                // Example: an archive of 3 profiles, one sharing the new profile's end wells,
                // gives 2 kept plus 1 new, so the new header is 3.
                kArch = kDel;
                FileStream fsAR = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader brAR = new BinaryReader(fsAR);

                if (File.Exists(fArchLayer)) { File.Delete(fArchLayer); }
                FileStream fsAW = new FileStream(fArchLayer, FileMode.CreateNew);
                BinaryWriter bwAW = new BinaryWriter(fsAW);

                bwAW.Write(kArch);

                for (i = 1; i <= kDel; i++)
                {
                    // The copy-back reuses the by-value parameters as scratch, but kPolyLayer,
                    // kPoly1 and kPoly2 are ref and nLab..yPol belong to the caller, so each
                    // copied record overwrites them.
                    nProcess = brAR.ReadInt32();
                    sName1 = brAR.ReadString();
                    x1Well = brAR.ReadDouble();
                    y1Well = brAR.ReadDouble();
                    z1Well = brAR.ReadDouble();
                    s1Well = brAR.ReadDouble();

                    sName2 = brAR.ReadString();
                    x2Well = brAR.ReadDouble();
                    y2Well = brAR.ReadDouble();
                    z2Well = brAR.ReadDouble();
                    s2Well = brAR.ReadDouble();

                    kPolyLayer = brAR.ReadInt32();

                    bwAW.Write(nProcess);
                    bwAW.Write(sName1);
                    bwAW.Write(x1Well);
                    bwAW.Write(y1Well);
                    bwAW.Write(z1Well);
                    bwAW.Write(s1Well);
                    bwAW.Write(sName2);
                    bwAW.Write(x2Well);
                    bwAW.Write(y2Well);
                    bwAW.Write(z2Well);
                    bwAW.Write(s2Well);
                    bwAW.Write(kPolyLayer);

                    for (j = 1; j <= kPolyLayer; j++)
                    {
                        nLab[j] = brAR.ReadInt32();
                        xLab[j] = brAR.ReadDouble();
                        yLab[j] = brAR.ReadDouble();
                        kPoly1[j] = brAR.ReadInt32();
                        kPoly2[j] = brAR.ReadInt32();
                        n1 = kPoly1[j];
                        n2 = kPoly2[j];
                        for (k = n1; k <= n2; k++)
                        {
                            xPol[k] = brAR.ReadDouble();
                            yPol[k] = brAR.ReadDouble();
                        }

                        bwAW.Write(nLab[j]);
                        bwAW.Write(xLab[j]);
                        bwAW.Write(yLab[j]);
                        bwAW.Write(kPoly1[j]);
                        bwAW.Write(kPoly2[j]);
                        n1 = kPoly1[j];
                        n2 = kPoly2[j];
                        for (k = n1; k <= n2; k++)
                        {
                            bwAW.Write(xPol[k]);
                            bwAW.Write(yPol[k]);
                        }
                    }
                }
                // Since the new profile is copied last, on return the caller's arrays hold it
                // again over its own index ranges; entries outside those ranges may hold values
                // from other archived profiles.
                fsAR.Close();
                brAR.Close();
                fsAW.Close();
                bwAW.Close();
            }
        }
        #endregion СОХРАНЕНИЕ ПЛАСТОВЫХ ПРОФИЛЕЙ В ОТДЕЛЬНОМ ФАЙЛЕ

        #region ЗАГРУЗКА ПЛАСТОВЫХ ПРОФИЛЕЙ ИЗ ОТДЕЛЬНОГО ФАЙЛА
        /// <summary>
        /// Lists both end wells of every archived record as separate entries in nameArch, xArch,
        /// yArch and nProc, so record i fills entries 2i-1 and 2i and kArchProf ends at twice the
        /// record count; a missing file leaves it 0. The layer arrays are overwritten record by
        /// record, ending with the last record's layers, and well z and s are read only to step
        /// past them.
        /// </summary>
        public void LoadArchLayer(string fArchLayer, int[] nLab, double[] xLab, double[] yLab, int[] kPoly1, int[] kPoly2,
                                  double[] xPol, double[] yPol, out int kArchProf, string[] nameArch,
                                  double[] xArch, double[] yArch, int[] nProc)
        {
            kArchProf = 0;
            if (File.Exists(fArchLayer))
            {
                Int32 kArch;
                int n1, j, k, i, kPolyLayer, n, nProcess;
                string sProf1, sProf2;
                double x1, y1, x2, y2, dummy;

                FileStream fsR = new FileStream(fArchLayer, FileMode.Open, FileAccess.Read);
                BinaryReader brR = new BinaryReader(fsR);

                try
                {
                    kArch = brR.ReadInt32();// Кол-во интерпретированных профилей
                    for (i = 1; i <= kArch; i++)
                    {
                        nProcess = brR.ReadInt32();
                        sProf1 = brR.ReadString();
                        x1 = brR.ReadDouble();
                        y1 = brR.ReadDouble();
                        dummy = brR.ReadDouble();
                        dummy = brR.ReadDouble();

                        sProf2 = brR.ReadString();
                        x2 = brR.ReadDouble();
                        y2 = brR.ReadDouble();
                        dummy = brR.ReadDouble();
                        dummy = brR.ReadDouble();

                        kPolyLayer = brR.ReadInt32();
                        for (j = 1; j <= kPolyLayer; j++)
                        {
                            nLab[j] = brR.ReadInt32();
                            xLab[j] = brR.ReadDouble();
                            yLab[j] = brR.ReadDouble();
                            kPoly1[j] = brR.ReadInt32();
                            kPoly2[j] = brR.ReadInt32();
                            n1 = kPoly1[j];
                            n = kPoly2[j];
                            for (k = n1; k <= n; k++)
                            {
                                xPol[k] = brR.ReadDouble();
                                yPol[k] = brR.ReadDouble();
                            }
                        }

                        // Entries are added only after a record's layers are fully read, so after
                        // a read failure kArchProf covers whole records; both entries carry the
                        // record's nProcess, tying the pair to one profile.
                        kArchProf = kArchProf + 1;
                        nameArch[kArchProf] = sProf1;
                        xArch[kArchProf] = x1;
                        yArch[kArchProf] = y1;
                        nProc[kArchProf] = nProcess;

                        kArchProf = kArchProf + 1;
                        nameArch[kArchProf] = sProf2;
                        xArch[kArchProf] = x2;
                        yArch[kArchProf] = y2;
                        nProc[kArchProf] = nProcess;
                    }
                }
                catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
                finally
                {
                    // A read failure only prints a message; entries gathered before it stay in the
                    // output arrays.
                    fsR.Close();
                    brR.Close();
                }
            }
        }
        #endregion ЗАГРУЗКА ПЛАСТОВЫХ ПРОФИЛЕЙ ИЗ ОТДЕЛЬНОГО ФАЙЛА

        #region ВЫБОРКА ПРОФИЛЯ ПО НОМЕРУ В МАССИВЕ ПРОЧИТАННЫХ ПРОФИЛЕЙ
        /// <summary>
        /// Returns the header of the numProf-th archived record, counting from 1, and leaves its
        /// layers in nLab..yPol; record i matches entries 2i-1 and 2i of LoadArchLayer's list. With
        /// a missing file, or numProf below 1 or past the count, every out value keeps its zero
        /// default and kPoly is 0, while the layer arrays may hold the last record read.
        /// </summary>
        public void SelArchProf(string fArchLayer, int numProf, int[] nLab, double[] xLab, double[] yLab, int[] kPoly1, int[] kPoly2,
                                double[] xPol, double[] yPol, out int kPoly, out string sWell1, out double xWell1, out double yWell1,
                                out double zWell1, out double wWell1, out string sWell2, out double xWell2, out double yWell2,
                                out double zWell2, out double wWell2, out int nProcess)
        {
            sWell1 = sWell2 = "";
            xWell1 = yWell1 = 0;
            xWell2 = yWell2 = 0;
            zWell1 = zWell2 = 0;
            wWell1 = wWell2 = 0;
            kPoly = 0;
            int n1, j, k, i, kArch, kPolyLayer, n, nProcArch;
            nProcess = 0;
            string sName1, sName2;
            double x1Well, y1Well, z1Well, s1Well, x2Well, y2Well, z2Well, s2Well;

            if (File.Exists(fArchLayer))
            {
                FileStream fsRP = new FileStream(fArchLayer, FileMode.Open, FileAccess.Read);
                BinaryReader brRP = new BinaryReader(fsRP);

                try
                {
                    kArch = brRP.ReadInt32();// Кол-во интерпретированных профилей
                    for (i = 1; i <= kArch; i++)
                    {
                        nProcArch = brRP.ReadInt32();
                        sName1 = brRP.ReadString();
                        x1Well = brRP.ReadDouble();
                        y1Well = brRP.ReadDouble();
                        z1Well = brRP.ReadDouble();
                        s1Well = brRP.ReadDouble();

                        sName2 = brRP.ReadString();
                        x2Well = brRP.ReadDouble();
                        y2Well = brRP.ReadDouble();
                        z2Well = brRP.ReadDouble();
                        s2Well = brRP.ReadDouble();

                        kPolyLayer = brRP.ReadInt32();
                        // Layers of unwanted records must still be read, since the file has no
                        // index and the next record starts only after them.
                        for (j = 1; j <= kPolyLayer; j++)
                        {
                            nLab[j] = brRP.ReadInt32();
                            xLab[j] = brRP.ReadDouble();
                            yLab[j] = brRP.ReadDouble();
                            kPoly1[j] = brRP.ReadInt32();
                            kPoly2[j] = brRP.ReadInt32();
                            n1 = kPoly1[j];
                            n = kPoly2[j];
                            for (k = n1; k <= n; k++)
                            {
                                xPol[k] = brRP.ReadDouble();
                                yPol[k] = brRP.ReadDouble();
                            }
                        }

                        // The break follows straight after the wanted record's layers were read,
                        // so the arrays hold exactly that record.
                        if (numProf == i)
                        {
                            kPoly = kPolyLayer;
                            nProcess = nProcArch;
                            sWell1 = sName1;
                            xWell1 = x1Well;
                            yWell1 = y1Well;
                            zWell1 = z1Well;
                            wWell1 = s1Well;
                            sWell2 = sName2;
                            xWell2 = x2Well;
                            yWell2 = y2Well;
                            zWell2 = z2Well;
                            wWell2 = s2Well;
                            break;
                        }
                    }
                }
                catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
                finally
                {
                    // After a read failure the out values keep their defaults unless the match
                    // came first.
                    fsRP.Close();
                    brRP.Close();
                }
            }
        }
        #endregion ВЫБОРКА ПРОФИЛЯ ПО НОМЕРУ В МАССИВЕ ПРОЧИТАННЫХ ПРОФИЛЕЙ

        #region ИСТОЧЕНИЕ ГЕОЛОКИГЧЕСКОГО РАЗРЕЗА ПО ЗАДАННОЙ ЛИНИИ
        /// <summary>
        /// Lists the layers a profile's polygons present along a vertical line. Polygons are in
        /// profile coordinates, the section runs from (xh, yh) to (xk, yk), and the distance of
        /// (xPnt, yPnt) from its start places the line. Results: kLayer entries of nLayer (polygon
        /// label) and hLayer (thickness), ordered by decreasing vertical coordinate, and zPnt, the
        /// upper end of the first interval. xd and yd are caller scratch for one polygon, used from
        /// index 0.
        /// </summary>
        public void GeolPoint(double hMin,
                       double xh, double yh, double zh, double wh, double xk, double yk, double zk, double wk,
                       double xPnt, double yPnt,
                       int kPoly, int[] nLab, double[] xLab, double[] yLab, int[] kPoly1, int[] kPoly2, double[] xPol, double[] yPol,
                       out int kLayer, int[] nLayer, double[] hLayer, out double zPnt, out double wPnt,
                       double[] xd, double[] yd)
        {
            int k, k1, k2, i, n1, n, ispol, nec, isp1;
            double x, y, h, s, t, x0, y0, x1, y1, x2y2, s2s1, xmin2, xmax2, ymin2, ymax2;
            double xx1, yy1, xx2, yy2, xt4, yt4, sk, xmin1, s1y2, sp;
            int nek;
            // Fixed 50-slot scratch used from index 1: at most 49 crossings per polygon and 49
            // intervals in all fit.
            int[] nLayP = new int[50];
            double[] xLayP = new double[50];
            double[] yLayP = new double[50];
            double[] yp = new double[50];
            double[] zp = new double[50];
            double[] xpp = new double[50];// Координаты точек пересечения визирной и контура границы пластов
            double[] ypp = new double[50];

            kLayer = 0;
            zPnt = wPnt = 0;
            xmin2 = ymin2 = 9.9999999E+06;
            xmax2 = ymax2 = -9.9999999E+06;
            // The bounding box covers vertices 1 through kPoly2[kPoly], the last index of the last
            // polygon, so the polygons are taken to sit one after another from index 1.
            n1 = kPoly2[kPoly];
            for (k = 1; k <= n1; k++)
            {
                if (xPol[k] < xmin2) { xmin2 = xPol[k]; };
                if (yPol[k] < ymin2) { ymin2 = yPol[k]; };
                if (xPol[k] > xmax2) { xmax2 = xPol[k]; };
                if (yPol[k] > ymax2) { ymax2 = yPol[k]; };
            }

            x2y2 = xmax2 - xmin2;
            s2s1 = ymax2 - ymin2;
            t = Math.Sqrt(x2y2 * x2y2 + s2s1 * s2s1);
            // Only the polygons' horizontal extent is the scale base; the diagonal just above is
            // replaced.
            t = x2y2;
            x = xk - xh;
            y = yk - yh;
            h = Math.Sqrt(x * x + y * y);
            // s is section length over polygon width and turns profile x into distance along the
            // section. Example: a section 1000 long over polygons spanning x 0 to 500 gives s = 2,
            // so a vertex at x 120 maps to 240.
            s = h / t;
            x = xPnt - xh;
            y = yPnt - yh;
            t = Math.Sqrt(x * x + y * y);
            // sk is the point's straight distance from (xh, yh) and becomes the vertical line's x;
            // the point is not projected onto the section.
            sk = t;
            x0 = sk;
            // The vertical line runs 0.1 past the lowest and highest vertex so it spans every
            // polygon.
            y0 = ymin2 - 0.1;
            x1 = sk;
            y1 = ymax2 + 0.1;
            k2 = 0;
            for (k = 1; k <= kPoly; k++)
            {
                k1 = kPoly1[k];
                n1 = kPoly2[k];
                // nek starts at -1 so the first vertex lands at index 0; after the loop it is the
                // last index, one below the vertex count.
                nek = -1;
                for (i = k1; i <= n1; i++)
                {
                    nek++;
                    xd[nek] = xPol[i] * s;
                    yd[nek] = yPol[i];
                }
                if (nek >= 1)
                {
                    xmin1 = 9.9999999E+06;
                    // xmax2 is reused for this polygon's x maximum; the overall box was needed
                    // only for s, y0 and y1.
                    xmax2 = -9.9999999E+06;
                    for (i = 0; i <= nek; i++)
                    {
                        if (xd[i] < xmin1) { xmin1 = xd[i]; }
                        if (xd[i] > xmax2) { xmax2 = xd[i]; }
                    }
                    // A polygon whose scaled x range misses sk cannot be crossed and is skipped.
                    if (sk >= xmin1 && sk <= xmax2)
                    {
                        nec = 0;
                        // Edges join consecutive stored vertices, 0-1 through (nek-1)-nek; no edge
                        // from vertex nek back to 0 is formed here.
                        for (i = 1; i <= nek; i++)
                        {
                            xx1 = xd[i - 1]; yy1 = yd[i - 1];
                            xx2 = xd[i]; yy2 = yd[i];
                            // Vertical edges are skipped, as the vertical line would meet them
                            // along their length rather than at one point.
                            if (xx1 != xx2)
                            {
                                if (xx1 > xx2)
                                {
                                    xx2 = xd[i - 1]; yy2 = yd[i - 1];
                                    xx1 = xd[i]; yy1 = yd[i];
                                }
                                // An edge end within 0.05 of sk is taken as the crossing itself,
                                // without calling the intersection; a vertex shared by two edges
                                // can be recorded once from each.
                                x = Math.Abs(sk - xx1);
                                if (x < 0.05)
                                {
                                    nec += 1; xpp[nec] = xx1; ypp[nec] = yy1;
                                }
                                else
                                {
                                    x = Math.Abs(xx2 - sk);
                                    if (x < 0.05)
                                    {
                                        nec += 1; xpp[nec] = xx2; ypp[nec] = yy2;
                                    }
                                    else
                                    {
                                        isp1 = 1;
                                        // TwoLine meets the vertical line (x0, y0)-(x1, y1) with
                                        // the edge; a result of exactly (0, 0) is treated as no
                                        // crossing.
                                        BorderPointMerger.TwoLine(x0, y0, xx1, yy1, x1, y1, xx2, yy2, out xt4, out yt4, ref isp1);
                                        if (xt4 != 0 || yt4 != 0)
                                        {
                                            nec += 1; xpp[nec] = xt4; ypp[nec] = yt4;
                                        }
                                    }
                                }
                            }
                        }
                        // Сортируем по убываню z
                        if (nec >= 2)
                        {
                            // Exchange sort into decreasing vertical order, so list neighbours
                            // bound consecutive pieces of the vertical line.
                            for (i = 1; i < nec; i++)
                            {
                                isp1 = i + 1;
                                for (n = isp1; n <= nec; n++)
                                {
                                    if (ypp[i] < ypp[n])
                                    {
                                        s1y2 = xpp[i]; s2s1 = ypp[i];
                                        xpp[i] = xpp[n]; ypp[i] = ypp[n];
                                        xpp[n] = s1y2; ypp[n] = s2s1;
                                    }
                                }
                            }

                            // Each piece between neighbouring crossings is tested at its midpoint
                            // and counts for this polygon when in_out returns nonzero. It is
                            // stored with upper end ypp[i-1], lower end ypp[i] and midpoint yp;
                            // crossings at 50 and 30 give midpoint 40.
                            for (i = 2; i <= nec; i++)
                            {
                                xt4 = xpp[i];
                                yt4 = 0.5 * (ypp[i - 1] + ypp[i]);
                                isp1 = BorderPointMerger.in_out(nek, ref xd, ref yd, xt4, yt4);
                                if (isp1 != 0)
                                {
                                    k2 = k2 + 1;
                                    nLayP[k2] = nLab[k];
                                    xLayP[k2] = xpp[i];
                                    yLayP[k2] = ypp[i - 1];
                                    yp[k2] = yt4;
                                    zp[k2] = ypp[i];
                                }
                            }
                        }
                    }
                }
            }

            // Сортиовка массива по убыванию yp[i]
            if (k2 > 1)
            {
                // Intervals from all polygons are sorted together by midpoint, largest first,
                // carrying label, x and both ends along.
                for (i = 1; i < k2; i++)
                {
                    isp1 = i + 1;
                    for (n = isp1; n <= k2; n++)
                    {
                        if (yp[i] < yp[n])
                        {
                            ispol = nLayP[i];
                            xt4 = xLayP[i];
                            yt4 = yLayP[i];
                            sk = zp[i];
                            sp = yp[i];
                            nLayP[i] = nLayP[n];
                            xLayP[i] = xLayP[n];
                            yLayP[i] = yLayP[n];
                            zp[i] = zp[n];
                            yp[i] = yp[n];
                            nLayP[n] = ispol;
                            xLayP[n] = xt4;
                            yLayP[n] = yt4;
                            zp[n] = sk;
                            yp[n] = sp;
                        }
                    }
                }
            }
            // Устранение проблемы с двумя полигонами на одной глубине
            for (i = 2; i <= k2; i++)
            {
                // Same-label neighbours whose upper and lower ends each differ by under 0.003 are
                // one piece found twice; the first is marked with label 0 and dropped by the
                // compaction below, as a real label 0 would be.
                if (nLayP[i - 1] == nLayP[i])
                {
                    xt4 = Math.Abs(yLayP[i - 1] - yLayP[i]);
                    yt4 = Math.Abs(zp[i - 1] - zp[i]);
                    if (xt4 < 0.003 && yt4 < 0.003)
                    {
                        nLayP[i - 1] = 0;
                    }
                }
            }
            // Compaction writes behind the read index, so no entry is overwritten before it is
            // read.
            i = 0;
            for (n = 1; n <= k2; n++)
            {
                if (nLayP[n] != 0)
                {
                    i++;
                    nLayP[i] = nLayP[n];
                    xLayP[i] = xLayP[n];
                    yLayP[i] = yLayP[n];
                    zp[i] = zp[n];
                    yp[i] = yp[n];
                }
            }
            k2 = i;

            // With no intervals this reads slot 1 of the fresh array, so zPnt is 0.
            zPnt = yLayP[1];

            // Ищем толщину пластов
            kLayer = 0;
            for (i = 1; i <= k2; i++)
            {
                // Thickness is upper minus lower end, positive because the upper end comes first
                // in the decreasing order.
                kLayer = kLayer + 1;
                nLayer[kLayer] = nLayP[i];
                hLayer[kLayer] = yLayP[i] - zp[i];
            }

            // Убираем пласты меньше чем hMin
            s = 0;
            for (i = 1; i <= kLayer; i++)
            {
                // A layer at most hMin thick gives its thickness to the next layer, or to the
                // previous one when last; the receiver may then pass it on in turn. Example: 5,
                // 0.3, 4 with hMin 0.5 becomes 5, 4.3. A lone thin layer adds into slot 0 and
                // kLayer drops to 0.
                if (hLayer[i] <= hMin)
                {
                    if (i < kLayer)
                    {
                        s = s + 1;
                        hLayer[i + 1] = hLayer[i + 1] + hLayer[i];
                    }
                    if (i == kLayer)
                    {
                        s = s + 1;
                        hLayer[i - 1] = hLayer[i - 1] + hLayer[i];
                    }
                }
            }
            // Compaction drops every layer still at or below hMin and runs only when some layer
            // was thin.
            if (s > 0)
            {
                n1 = 0;
                for (i = 1; i <= kLayer; i++)
                {
                    if (hLayer[i] > hMin)
                    {
                        n1 = n1 + 1;
                        nLayer[n1] = nLayer[i];
                        hLayer[n1] = hLayer[i];
                    }
                }
                kLayer = n1;
            }

            // Суммируем толщины одинаковых пластов, читающихся рядом
            s = 0;
            // Same-label neighbours merge: thickness moves into the later entry and the earlier
            // one is zeroed, so a run of three collapses into its last. Example: labels 3, 3, 5
            // with 2, 1, 4 become 3, 5 with 3, 4.
            for (i = 2; i <= kLayer; i++)
            {
                if (nLayer[i - 1] == nLayer[i])
                {
                    s = s + 1;
                    hLayer[i] = hLayer[i] + hLayer[i - 1];
                    nLayer[i - 1] = 0;
                }
            }
            if (s > 0)
            {
                n1 = 0;
                for (i = 1; i <= kLayer; i++)
                {
                    if (nLayer[i] != 0)
                    {
                        n1 = n1 + 1;
                        nLayer[n1] = nLayer[i];
                        hLayer[n1] = hLayer[i];
                    }
                }
                kLayer = n1;
            }
        }
        #endregion ИСТОЧЕНИЕ ГЕОЛОКИГЧЕСКОГО РАЗРЕЗА ПО ЗАДАННОЙ ЛИНИИ

        #region ПРОГРАММА СОРТИРОВКИ ПРОФИЛЕЙ ПО ИХ ЦЕПОЧКЕ
        // Программа сортировки профилей по их цепочке
        public void SortProfSide(string fProfSide,
           string fileAdd, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine, double[] xPntProf, double[] yPntProf,
           int[] nPntSign, double[] xPntSign, double[] yPntSign, double[] xPntSide, double[] yPntSide,
           double[] xPointLake, double[] yPointLake, int[] nRec, string[] sWell1, string[] sWell2,
           string[] sRec1, string[] sRec2)
        {
            // Reorders fProfSide so that profiles sharing a well follow one another. Layout: an
            // Int32 count, then per profile two well names and five counted blocks: profile
            // vertices, sign points (number, x, y), break contour, lake contour, and sight lines
            // as first/last index plus vertex pairs. Records go to fileAdd, an order is built by
            // name pairs in sRec1/sRec2, and records are written back from fileAdd in that order.
            // The passed arrays are scratch and end up holding the last record read.
            int kRec, n1, j, k1, k, i, kPolyLayer, n, kSide, kLake, i2;
            Int32 kPro;
            string sProf1, sProf2;
            double ss;
            kRec = 0;
            if (File.Exists(fProfSide))
            {
                int numChain, isp1;
                int kp;

                FileStream fsR = new FileStream(fProfSide, FileMode.Open, FileAccess.Read);
                BinaryReader brR = new BinaryReader(fsR);

                if (File.Exists(fileAdd)) { File.Delete(fileAdd); }
                FileStream fsA = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter bwA = new BinaryWriter(fsA);

                // kp counts records read and indexes sWell1/sWell2 from 1; fileAdd receives the
                // same records without a count header.
                kp = 0;
                kPro = brR.ReadInt32();// Количество профилей
                for (numChain = 1; numChain <= kPro; numChain++)
                {
                    sProf1 = brR.ReadString();
                    sProf2 = brR.ReadString();
                    kp++;
                    sWell1[kp] = sProf1;
                    sWell2[kp] = sProf2;

                    n1 = brR.ReadInt32();// Кол-во вершин в профиле
                    // Each block is a count followed by that many entries; a count of 0 or less
                    // means none follow.
                    if (n1 > 0)
                    {
                        for (i = 1; i <= n1; i++)
                        {
                            xPntProf[i] = brR.ReadDouble();
                            yPntProf[i] = brR.ReadDouble();
                        }
                    }
                    k1 = brR.ReadInt32();// Кол-во вершин знаков
                    if (k1 > 0)
                    {
                        for (i = 1; i <= k1; i++)
                        {
                            nPntSign[i] = brR.ReadInt32();
                            xPntSign[i] = brR.ReadDouble();
                            yPntSign[i] = brR.ReadDouble();
                        }
                    }
                    kSide = brR.ReadInt32();// Кол-во вершин контура разрыва
                    if (kSide > 0)
                    {
                        for (i = 1; i <= kSide; i++)
                        {
                            xPntSide[i] = brR.ReadDouble();
                            yPntSide[i] = brR.ReadDouble();
                        }
                    }
                    kLake = brR.ReadInt32();// Кол-во вершин контура озера
                    if (kLake > 0)
                    {
                        for (i = 1; i <= kLake; i++)
                        {
                            xPointLake[i] = brR.ReadDouble();
                            yPointLake[i] = brR.ReadDouble();
                        }
                    }
                    kPolyLayer = brR.ReadInt32();// Кол-во визирных линий
                    if (kPolyLayer > 0)
                    {
                        for (j = 1; j <= kPolyLayer; j++)
                        {
                            kSide1[j] = brR.ReadInt32();
                            kSide2[j] = brR.ReadInt32();
                            n = kSide1[j];
                            i2 = kSide2[j];
                            for (i = n; i <= i2; i++)
                            {
                                xSideLine[i] = brR.ReadDouble();
                                ySideLine[i] = brR.ReadDouble();
                            }
                        }
                    }

                    // The record is written field for field as read, so fileAdd can be scanned
                    // later with the same reading code.
                    bwA.Write(sProf1);
                    bwA.Write(sProf2);
                    bwA.Write(n1);
                    if (n1 > 0)
                    {
                        for (i = 1; i <= n1; i++)
                        {
                            bwA.Write(xPntProf[i]);
                            bwA.Write(yPntProf[i]);
                        }
                    }
                    bwA.Write(k1);
                    if (k1 > 0)
                    {
                        for (i = 1; i <= k1; i++)
                        {
                            bwA.Write(nPntSign[i]);
                            bwA.Write(xPntSign[i]);
                            bwA.Write(yPntSign[i]);
                        }
                    }
                    bwA.Write(kSide);
                    if (kSide > 0)
                    {
                        for (i = 1; i <= kSide; i++)
                        {
                            bwA.Write(xPntSide[i]);
                            bwA.Write(yPntSide[i]);
                        }
                    }
                    bwA.Write(kLake);
                    if (kLake > 0)
                    {
                        for (i = 1; i <= kLake; i++)
                        {
                            bwA.Write(xPointLake[i]);
                            bwA.Write(yPointLake[i]);
                        }
                    }
                    bwA.Write(kPolyLayer);
                    if (kPolyLayer > 0)
                    {
                        for (j = 1; j <= kPolyLayer; j++)
                        {
                            bwA.Write(kSide1[j]);
                            bwA.Write(kSide2[j]);
                            n = kSide1[j];
                            i2 = kSide2[j];
                            for (i = n; i <= i2; i++)
                            {
                                bwA.Write(xSideLine[i]);
                                bwA.Write(ySideLine[i]);
                            }
                        }
                    }
                }
                fsR.Close(); brR.Close(); fsA.Close(); bwA.Close();
                if (kp == 1) { kRec = 1; sRec1[1] = sWell1[1]; sRec2[1] = sWell2[1]; }
                if (kp > 1)
                {
                    // The chain is built from slot kp+1 upward, starting with the first input
                    // profile, leaving slots 1..kp free for prepended profiles and the final list.
                    kRec = kp + 1;
                    sRec1[kRec] = sWell1[1];
                    sRec2[kRec] = sWell2[1];
                    isp1 = kp + 1;
                    // Forward pass: a profile joins the tail when its first well equals the tail's
                    // second well and its pair is not yet in the chain; rounds repeat until one
                    // adds nothing, at most kp times. Example: inputs A-B, C-A, B-D put A-B in
                    // slot 4 and add B-D at 5; the backward pass puts C-A at 3.
                    for (numChain = 1; numChain <= kp; numChain++)
                    {
                        ss = 0;
                        for (j = 2; j <= kp; j++)
                        {
                            k1 = 0;
                            for (k = isp1; k <= kRec; k++)
                            {
                                if (sRec1[k] == sWell1[j] && sRec2[k] == sWell2[j])
                                {
                                    k1++;
                                    break;
                                }
                            }
                            if (k1 <= 0 && sRec2[kRec] == sWell1[j])
                            {
                                ss = ss + 1;
                                kRec = kRec + 1;
                                sRec1[kRec] = sWell1[j];
                                sRec2[kRec] = sWell2[j];
                            }
                        }
                        if (ss == 0) { break; }
                    }
                    // Backward pass: isp1 steps back to the current head each round, and a profile
                    // whose second well equals the head's first well is written just before it.
                    // kRec rises for each, so the scan below reaches that many slots past the
                    // forward chain's end. A round adding nothing leaves isp1 at the head.
                    isp1 = isp1 + 1;
                    for (numChain = 1; numChain <= kp; numChain++)
                    {
                        ss = 0;
                        isp1 = isp1 - 1;
                        for (j = 2; j <= kp; j++)
                        {
                            if (sRec1[isp1] == sWell2[j])
                            {
                                ss = ss + 1;
                                kRec = kRec + 1;
                                // When several profiles match in one round, each writes this same
                                // slot and the last one stays.
                                sRec1[isp1 - 1] = sWell1[j];
                                sRec2[isp1 - 1] = sWell2[j];
                            }
                        }
                        if (ss == 0) { break; }
                    }
                    // Slots from the head to kRec are copied down into slots 1 upward, keeping a
                    // pair only if it is not yet kept and is one of the input profiles, and
                    // stopping at kp. In the example the head is slot 3, kRec is 6, and the result
                    // is C-A, A-B, B-D.
                    k1 = 0;
                    for (k = isp1; k <= kRec; k++)
                    {
                        if (k1 < kp && !HasRec(sRec1, sRec2, k1, sRec1[k], sRec2[k]) && HasRec(sWell1, sWell2, kp, sRec1[k], sRec2[k]))
                        { k1 = k1 + 1; sRec1[k1] = sRec1[k]; sRec2[k1] = sRec2[k]; }
                    }
                    // Profiles not linked into the chain follow it in input order.
                    for (j = 1; j <= kp; j++)
                    {
                        if (!HasRec(sRec1, sRec2, k1, sWell1[j], sWell2[j])) { k1 = k1 + 1; sRec1[k1] = sWell1[j]; sRec2[k1] = sWell2[j]; }
                    }
                    kRec = kp;
                }

                // Перезаписываем в новом порядке
                if (File.Exists(fProfSide)) { File.Delete(fProfSide); }
                // The original file is deleted and rewritten; its data survives in fileAdd, from
                // which each record is fetched.
                FileStream fsW = new FileStream(fProfSide, FileMode.CreateNew);
                BinaryWriter bwW = new BinaryWriter(fsW);
                // The header kp equals the number of records written below; with no profiles only
                // the header 0 is written.
                bwW.Write(kp);// Общее количество профилей в профилях
                for (j = 1; j <= kRec; j++)
                {
                    // fileAdd is reopened for each output record so every search starts at its
                    // first record; reading stops at the pair matching sRec1[j]/sRec2[j], and if
                    // none matches the last record read is written.
                    fsR = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    brR = new BinaryReader(fsR);
                    n1 = 0; k1 = 0; kSide = 0; kLake = 0; kPolyLayer = 0;
                    sProf1 = sProf2 = "";
                    for (numChain = 1; numChain <= kp; numChain++)
                    {
                        sProf1 = brR.ReadString();
                        sProf2 = brR.ReadString();
                        n1 = brR.ReadInt32();// Кол-во вершин в профиле
                        if (n1 > 0)
                        {
                            for (i = 1; i <= n1; i++)
                            {
                                xPntProf[i] = brR.ReadDouble();
                                yPntProf[i] = brR.ReadDouble();
                            }
                        }
                        k1 = brR.ReadInt32();// Кол-во вершин знаков
                        if (k1 > 0)
                        {
                            for (i = 1; i <= k1; i++)
                            {
                                nPntSign[i] = brR.ReadInt32();
                                xPntSign[i] = brR.ReadDouble();
                                yPntSign[i] = brR.ReadDouble();
                            }
                        }
                        kSide = brR.ReadInt32();// Кол-во вершин контура разрыва
                        if (kSide > 0)
                        {
                            for (i = 1; i <= kSide; i++)
                            {
                                xPntSide[i] = brR.ReadDouble();
                                yPntSide[i] = brR.ReadDouble();
                            }
                        }
                        kLake = brR.ReadInt32();// Кол-во вершин контура озера
                        if (kLake > 0)
                        {
                            for (i = 1; i <= kLake; i++)
                            {
                                xPointLake[i] = brR.ReadDouble();
                                yPointLake[i] = brR.ReadDouble();
                            }
                        }
                        kPolyLayer = brR.ReadInt32();// Кол-во визирных линий
                        if (kPolyLayer > 0)
                        {
                            for (i = 1; i <= kPolyLayer; i++)
                            {
                                kSide1[i] = brR.ReadInt32();
                                kSide2[i] = brR.ReadInt32();
                                n = kSide1[i];
                                i2 = kSide2[i];
                                for (k = n; k <= i2; k++)
                                {
                                    xSideLine[k] = brR.ReadDouble();
                                    ySideLine[k] = brR.ReadDouble();
                                }
                            }
                        }
                        if (sRec1[j] == sProf1 && sRec2[j] == sProf2) { break; }
                    }
                    fsR.Close(); brR.Close();

                    bwW.Write(sProf1);
                    bwW.Write(sProf2);
                    bwW.Write(n1);
                    if (n1 > 0)
                    {
                        for (i = 1; i <= n1; i++)
                        {
                            bwW.Write(xPntProf[i]);
                            bwW.Write(yPntProf[i]);
                        }
                    }
                    bwW.Write(k1);
                    if (k1 > 0)
                    {
                        for (i = 1; i <= k1; i++)
                        {
                            bwW.Write(nPntSign[i]);
                            bwW.Write(xPntSign[i]);
                            bwW.Write(yPntSign[i]);
                        }
                    }
                    bwW.Write(kSide);
                    if (kSide > 0)
                    {
                        for (i = 1; i <= kSide; i++)
                        {
                            bwW.Write(xPntSide[i]);
                            bwW.Write(yPntSide[i]);
                        }
                    }
                    bwW.Write(kLake);
                    if (kLake > 0)
                    {
                        for (i = 1; i <= kLake; i++)
                        {
                            bwW.Write(xPointLake[i]);
                            bwW.Write(yPointLake[i]);
                        }
                    }
                    bwW.Write(kPolyLayer);
                    if (kPolyLayer > 0)
                    {
                        for (i = 1; i <= kPolyLayer; i++)
                        {
                            bwW.Write(kSide1[i]);
                            bwW.Write(kSide2[i]);
                            n = kSide1[i];
                            i2 = kSide2[i];
                            for (k = n; k <= i2; k++)
                            {
                                bwW.Write(xSideLine[k]);
                                bwW.Write(ySideLine[k]);
                            }
                        }
                    }
                }
                fsW.Close(); bwW.Close();
            }
        }
        /// <summary>
        /// True when some slot 1..n of s1/s2 holds exactly the pair (a, b), compared by
        /// case-sensitive string equality; n of 0 or less gives false.
        /// </summary>
        private static bool HasRec(string[] s1, string[] s2, int n, string a, string b)
        {
            for (int m = 1; m <= n; m++) { if (s1[m] == a && s2[m] == b) { return true; } }
            return false;
        }
        #endregion ПРОГРАММА СОРТИРОВКИ ПРОФИЛЕЙ ПО ИХ ЦЕПОЧКЕ
    }
}
