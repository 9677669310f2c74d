/*
 * Merges and prepares binary orientation data for aerial stereo photographs. Files are exchanged
 * through BinaryReader/BinaryWriter, with file names and 1-based arrays held as shared fields of
 * the partial class. RelOrient reads the strip list and measured image points, finds each strip's
 * camera in the camera store, runs MiningGeometry.Relative on every stereo pair and writes one
 * orientation record per pair. OneStereo does the same for a single pair; it also writes a
 * two-photo parameter file and a file of model coordinates built with MiningGeometry.Ftmod and
 * Basis. BaseOrient merges a photo-block file into the base-orientation file and rewrites that
 * file. Fields carry no tags or per-record lengths, so every reader must consume them in exactly
 * the written order and take counts from where the writer put them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace MyMining
{
    public partial class MyClass
    {
        /* --------------------------------------------------------------
        *               Процедура BaseOrient соединяет параметры внешнего
        * "одинарного" базиса и блок фототриангуляции
        * ----------------------------------------------------------------*/
        public void BaseOrient()
        {
            // Arrays here are 1-based: every loop starts at index 1, so index 0 of the shared
            // arrays is not used. The photo arrays must hold index num, and the point arrays the
            // largest k2.
            int i, j, k, k1, k2, imod, n1, n2, kki,  ii1;

            // num counts photos in aerialPhoto. ifoto counts base records copied unchanged to
            // fileAdd, and ifo counts base records replaced by block data; together they give the
            // record count of fileAdd.
            int num = 0, ifoto = 0, ifo;
            double foc, x0, y0, xs, ys, zs, a1, a2, a3, xm, ym;

            // Параметры блока снимков
            if (File.Exists(aerialPhoto))
            {
                // First pass loads every block photo into the shared photo arrays. Each record is
                // number, kt, k1 and k2 (Int32), nine doubles, an Int32 and two doubles, followed
                // by k2-k1+1 triples of a name and x, y.
                FileStream fs1 = new FileStream(aerialPhoto, FileMode.Open, FileAccess.Read);
                BinaryReader br1 = new BinaryReader(fs1);
                try
                {

                    num = br1.ReadInt32();
                    for (i = 1; i <= num; i++)
                    {
                        numPhoto[i] = br1.ReadInt32();
                        ktPhoto[i] = br1.ReadInt32();
                        k1Photo[i] = br1.ReadInt32();
                        k2Photo[i] = br1.ReadInt32();
                        focPhoto[i] = br1.ReadDouble();
                        xoPhoto[i] = br1.ReadDouble();
                        yoPhoto[i] = br1.ReadDouble();
                        xsPhoto[i] = br1.ReadDouble();
                        ysPhoto[i] = br1.ReadDouble();
                        zsPhoto[i] = br1.ReadDouble();
                        e1Photo[i] = br1.ReadDouble();
                        e2Photo[i] = br1.ReadDouble();
                        e3Photo[i] = br1.ReadDouble();
                        iVariantPhoto[i] = br1.ReadInt32();
                        xMovePhoto[i] = br1.ReadDouble();
                        yMovePhoto[i] = br1.ReadDouble();

                        // Point indices k1..k2 run across the whole block, so each photo's points
                        // fill their own slice of namePhoto/xPhoto/yPhoto; k1 > k2 reads no
                        // points.
                        n1 = k1Photo[i];
                        n2 = k2Photo[i];
                        for (j = n1; j <= n2; j++)
                        {
                            namePhoto[j] = br1.ReadString();
                            xPhoto[j] = br1.ReadDouble();
                            yPhoto[j] = br1.ReadDouble();
                        }
                    }
                }
                catch (Exception)
                {
                    // A truncated or unreadable file sets num to 0, so the method stops at the
                    // check below before any output file is touched.
                    Console.WriteLine("The Read operation failed as expected.");
                    num = 0;
                }
                finally
                {
                    fs1.Close();
                    br1.Close();
                };
            }
            // Nothing is merged when aerialPhoto is missing, has a count of 0 or fails to read.
            if (num == 0) return;

            // Параметры блока снимков с присоедиененным "одинарным" базисом
            if (File.Exists(fileAdd)) File.Delete(fileAdd);
            // fileAdd is rebuilt from scratch and holds bare records with no count, which is why
            // the record count is tracked in ii1 and written as a header at the end.
            ii1 = 0;
            ifo = 0;
            kki = 0;
            if (File.Exists(fbaseOrient))
            {
                // Second pass walks the existing base-orientation records: Int32, nine doubles,
                // Int32, two doubles. A photo record without its point list has the same byte
                // layout, so either kind can be written in a record's place.
                FileStream fs = new FileStream(fbaseOrient, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                if (File.Exists(fileAdd)) File.Delete(fileAdd);
                FileStream fs1 = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter bw1 = new BinaryWriter(fs1);
                try
                {
                    // ii1 first holds the base file's record count; it is reassigned once
                    // fileAdd's total is known.
                    ii1 = br.ReadInt32();
                    for (i = 1; i <= ii1; i++)
                    {
                        imod = br.ReadInt32();
                        xs = br.ReadDouble();
                        ys = br.ReadDouble();
                        zs = br.ReadDouble();
                        a1 = br.ReadDouble();
                        a2 = br.ReadDouble();
                        a3 = br.ReadDouble();
                        x0 = br.ReadDouble();
                        y0 = br.ReadDouble();
                        foc = br.ReadDouble();
                        k = br.ReadInt32();
                        xm = br.ReadDouble();
                        ym = br.ReadDouble();

                        // Linear search for the record's model number among the block photos. kki
                        // stays 0 when no photo has that number, and the first match wins if
                        // numbers repeat.
                        kki = 0;
                        for (j = 1; j <= num; j++)
                        {
                            if (numPhoto[j] == imod)
                            {
                                kki = j;
                                break;
                            }
                        }

                        // Unmatched base record: copied to fileAdd field for field.
                        if (kki == 0)
                        {
                            ifoto++;
                            bw1.Write(imod);
                            bw1.Write(xs);
                            bw1.Write(ys);
                            bw1.Write(zs);
                            bw1.Write(a1);
                            bw1.Write(a2);
                            bw1.Write(a3);
                            bw1.Write(x0);
                            bw1.Write(y0);
                            bw1.Write(foc);
                            bw1.Write(k);
                            bw1.Write(xm);
                            bw1.Write(ym);
                        }

                        // Matched: the block's values replace the base record, and the number is
                        // kept in DifCounts so the third pass does not append that photo again.
                        // Example: base records 6 and 9 with block photos 5, 6, 7 give ifo = 1,
                        // DifCounts[1] = 6 and ifoto = 1.
                        if (kki > 0)
                        {
                            ifo++;
                            DifCounts[ifo] = numPhoto[kki];
                            bw1.Write(numPhoto[kki]);
                            bw1.Write(focPhoto[kki]);
                            bw1.Write(xoPhoto[kki]);
                            bw1.Write(yoPhoto[kki]);
                            bw1.Write(xsPhoto[kki]);
                            bw1.Write(ysPhoto[kki]);
                            bw1.Write(zsPhoto[kki]);
                            bw1.Write(e1Photo[kki]);
                            bw1.Write(e2Photo[kki]);
                            bw1.Write(e3Photo[kki]);
                            bw1.Write(iVariantPhoto[kki]);
                            bw1.Write(xMovePhoto[kki]);
                            bw1.Write(yMovePhoto[kki]);
                        }
                    }
                }
                catch (Exception)
                {
                    // A read error ends this pass. Records already written stay in fileAdd, and
                    // the counters cover only records whose fields were all read, because each
                    // counter rises after the reads.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fs.Close();
                    br.Close();
                }
                fs1.Close();
                bw1.Close();
            }


            // Параметры блока снимков дополненный
            ii1 = ifoto + ifo;
            // ii1 starts at the number of records already in fileAdd and grows with each appended
            // photo, so it ends as the total the final copy must read. If fbaseOrient was absent,
            // fileAdd does not exist yet and FileMode.Append creates it, so the result holds only
            // the block photos.
            if (File.Exists(aerialPhoto))
            {
               // Third pass rereads aerialPhoto and appends each photo whose number is not in
               // DifCounts. Variables receive fields in file order (xs gets the value the first
               // pass put in focPhoto, and so on). They are written back in that order, the same
               // order used for matched records above.
               FileStream fs1 = new FileStream(aerialPhoto, FileMode.Open, FileAccess.Read);
               BinaryReader br1 = new BinaryReader(fs1);
               FileStream iStream1 = new FileStream(fileAdd, FileMode.Append, FileAccess.Write);
               BinaryWriter bw = new BinaryWriter(iStream1);
               try
               {
                   num = br1.ReadInt32();
                   for (i = 1; i <= num; i++)
                   {
                       imod = br1.ReadInt32();
                       // kt is skipped, but k1 and k2 are kept because the point list must be
                       // consumed to reach the next photo; it refills namePhoto/xPhoto/yPhoto at
                       // the same indices as the first pass.
                       br1.ReadInt32();
                       k1 = br1.ReadInt32();
                       k2 = br1.ReadInt32();
                       xs = br1.ReadDouble();
                       ys = br1.ReadDouble();
                       zs = br1.ReadDouble();
                       a1 = br1.ReadDouble();
                       a2 = br1.ReadDouble();
                       a3 = br1.ReadDouble();
                       x0 = br1.ReadDouble();
                       y0 = br1.ReadDouble();
                       foc = br1.ReadDouble();
                       k = br1.ReadInt32();
                       xm = br1.ReadDouble();
                       ym = br1.ReadDouble();

                       for (j = k1; j <= k2; j++)
                       {
                           namePhoto[j] = br1.ReadString();
                           xPhoto[j] = br1.ReadDouble();
                           yPhoto[j] = br1.ReadDouble();
                       }

                       kki = 0;
                       // DifCounts is searched only up to ifo, so entries beyond that index left
                       // from earlier calls have no effect.
                       if (ifo > 0)
                       {
                           for (j = 1; j <= ifo; j++)
                           {
                               if (DifCounts[j] == imod)
                               {
                                   kki = j;
                                   break;
                               }
                           }
                       }

                       // Continuing the example, photos 5 and 7 are appended and ii1 goes from 2
                       // to 4; photo 6 is skipped because DifCounts[1] = 6.
                       if (kki == 0)
                       {
                           ii1++;
                           bw.Write(imod);
                           bw.Write(xs);
                           bw.Write(ys);
                           bw.Write(zs);
                           bw.Write(a1);
                           bw.Write(a2);
                           bw.Write(a3);
                           bw.Write(x0);
                           bw.Write(y0);
                           bw.Write(foc);
                           bw.Write(k);
                           bw.Write(xm);
                           bw.Write(ym);
                       }

                   }
               }
               catch (Exception)
               {
                   // On a read error the photos appended so far remain in fileAdd, and ii1 counts
                   // exactly those.
                   Console.WriteLine("The Read operation failed as expected.");
               }
               finally
               {
                   fs1.Close();
                   br1.Close();
               };
               iStream1.Close();
               bw.Close();
            }


            // Final step copies fileAdd into a new fbaseOrient in the layout the second pass
            // reads, with ii1 as the leading count. Point lists are not carried over. For base
            // records in order 6, 9, the example ends as count 4, then records 6 (block values),
            // 9, 5, 7.
            if (File.Exists(fileAdd))
            {
                FileStream fs1 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader br1 = new BinaryReader(fs1);
                if (File.Exists(fbaseOrient)) File.Delete(fbaseOrient);
                FileStream fs = new FileStream(fbaseOrient, FileMode.CreateNew);
                BinaryWriter bw1 = new BinaryWriter(fs);
                try
                {
                    // The count is written first because fileAdd has none; the loop reads exactly
                    // ii1 records back from it.
                    bw1.Write(ii1);
                    for (i = 1; i <= ii1; i++)
                    {
                        imod = br1.ReadInt32();
                        xs = br1.ReadDouble();
                        ys = br1.ReadDouble();
                        zs = br1.ReadDouble();
                        a1 = br1.ReadDouble();
                        a2 = br1.ReadDouble();
                        a3 = br1.ReadDouble();
                        x0 = br1.ReadDouble();
                        y0 = br1.ReadDouble();
                        foc = br1.ReadDouble();
                        k = br1.ReadInt32();
                        xm = br1.ReadDouble();
                        ym = br1.ReadDouble();

                        bw1.Write(imod);
                        bw1.Write(xs);
                        bw1.Write(ys);
                        bw1.Write(zs);
                        bw1.Write(a1);
                        bw1.Write(a2);
                        bw1.Write(a3);
                        bw1.Write(x0);
                        bw1.Write(y0);
                        bw1.Write(foc);
                        bw1.Write(k);
                        bw1.Write(xm);
                        bw1.Write(ym);
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fs1.Close();
                    br1.Close();
                }
                fs.Close();
                bw1.Close();
            }
        }


        /*------------------------------------------------------------
        *       Процедура OneStereo для подготовки данных по одному 
        *      стереопарам для этапов:
        *         1) выполнения взаимного ориентирования "одинарной" модели
        *         2) фототриангуляции "одионарной" модели
        * -----------------------------------------------------------*/
        public void OneStereo(out int iCond, string curStrip, string curAero, string curPhoto, string curOrient, 
            string curFoto)
        {
            // iCond is set to -1 when the strip file is missing or unreadable, holds more than one
            // record, or the orientation pass hits a read error. The two zero-result exits below
            // return with iCond still 0.
            int isum, imod, i, ii, nk, nk1, nk2, kbb, ibloc, i0, ik, i01, kk, kk1, kk2, kobs, ii1;
            Int32 irightfoto, ileftfoto, nmod, ip;
            Int64 numm;
            double foc = 0, xc, yc, a1, a2, a3, omega, kappa, xstart, ystart, zstart, 
                xBaz, yBaz, zBaz, x00=0, y00=0, fcos;
            // Local string buffers for the camera store, grown below when kCamera needs more room.
            string[] fcam1 = new string[10];
            string[] fcam2 = new string[10];
            string[] fcam3 = new string[10];
            string[] fmark1 = new string[10];
            string[] fmark2 = new string[10];
            string[] fmark3 = new string[22];
            string[] fmark4 = new string[22];
            double[] fpoin2 = new double[22];
            double[] fpoin3 = new double[22];

            iCond = 0;
            numm = 0;
            
            isum = 0;

            // ik, irightfoto, ileftfoto and nmod start at 0, and foc, x00, y00 are 0. If curAero
            // is missing, the photo file is still written with two photos, no points and zero
            // camera values.
            int ii11 = 0;
            ik = ii11;
            
            irightfoto = ii11;
            ileftfoto = ii11;
            nmod = ii11;
            

            // Проверка существования файла с маршрутами фотографий
            if (!File.Exists(curStrip))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }
            
            // The strip file holds nmod, then per model a record count (Int32) and a camera number
            // (Int64) that is matched against the camera store below.
            FileStream fs0 = new FileStream(curStrip, FileMode.Open, FileAccess.Read);
            BinaryReader br0 = new BinaryReader(fs0);
            try
            {
                // Количество стереомоделей в текущем маршруте
                nmod = br0.ReadInt32();

                // Чтение маршрутов и присвоение номеров 
                for (imod = 1; imod <= nmod; imod++)
                {
                    // Количество фотоснимков в стереомодели
                    kModelStrip[imod] = br0.ReadInt32();

                    // Номера левых и правых фотографий в одной стереомодели
                    numCamera[imod] = br0.ReadInt64();
                    // isum totals the records over all models. This method handles at most one
                    // stereo pair, so a total above 1 is rejected after the file is closed.
                    isum = isum + kModelStrip[imod]; 
                }
            }
            catch (Exception)
            {
                // The finally block still runs on these returns and closes the strip file.
                Console.WriteLine("The Read operation failed as expected.");
                iCond = -1;
                return;
            }
            finally
            {
                fs0.Close();
                br0.Close();
            };
            if (isum > 1)
            {
                MessageBox.Show("More than one model", "Aerotriangulation", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }

            // Параметры камеры из файла результатов измерения изображений
            if (File.Exists(curAero))
            {
                // First curAero pass: collects the camera constants and the measured points of the
                // single pair.
                FileStream fs = new FileStream(curAero, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                try
                {
                    for (i0 = 1; i0 <= nmod; i0++)
                    {
                        // Количество точек в одной стереомодели
                        kbb = kModelStrip[i0];

                        // The camera store is reopened for each model and read only as far as the
                        // camera whose number equals numCamera for that model. Values are strings
                        // parsed with Convert, which uses the current culture for doubles. Layout:
                        // camera count, then per camera seven strings for numCam, nameCam,
                        // CameraFocalLength, CameraPrincipalX, CameraPrincipalY, markCam and
                        // CameraDistortionCounts, followed by that many mark triples and
                        // distortion pairs.
                        FileStream fs1 = new FileStream(fstoreCam, FileMode.Open, FileAccess.Read);
                        BinaryReader br1 = new BinaryReader(fs1);
                        try
                        {
                            kCamera = Convert.ToInt32(br1.ReadString());
                            // Buffers grow to kCamera + 1 so the 1-based index kCamera fits.
                            // CameraFieldsGrow gets the same count before the shared camera arrays
                            // are filled.
                            if (kCamera >= fcam1.Length)
                            {
                                Array.Resize(ref fcam1, kCamera + 1); Array.Resize(ref fcam2, kCamera + 1);
                                Array.Resize(ref fcam3, kCamera + 1); Array.Resize(ref fmark1, kCamera + 1);
                                Array.Resize(ref fmark2, kCamera + 1);
                            }
                            if (kCamera >= fmark3.Length)
                            {
                                Array.Resize(ref fmark3, kCamera + 1); Array.Resize(ref fmark4, kCamera + 1);
                            }
                            CameraFieldsGrow(kCamera);
                            for (i = 1; i <= kCamera; i++)
                            {

                                fcam1[i] = br1.ReadString();
                                fcam2[i] = br1.ReadString();
                                fcam3[i] = br1.ReadString();
                                fmark1[i] = br1.ReadString();
                                fmark2[i] = br1.ReadString();
                                fmark3[i] = br1.ReadString();
                                fmark4[i] = br1.ReadString();
                                
                                numCam[i] = Convert.ToInt32(fcam1[i]);
                                nameCam[i] = fcam2[i];
                                CameraFocalLength[i] = Convert.ToDouble(fcam3[i]);
                                CameraPrincipalX[i] = Convert.ToDouble(fmark1[i]);
                                CameraPrincipalY[i] = Convert.ToDouble(fmark2[i]);
                                markCam[i] = Convert.ToInt32(fmark3[i]);
                                CameraDistortionCounts[i] = Convert.ToInt32(fmark4[i]);

                                nk = Convert.ToInt32(fmark3[i]);
                                nk1 = Convert.ToInt32(fmark4[i]);

                                // Mark entries reuse fcam1..fcam3 from index 1 and overwrite
                                // earlier strings. Results are unaffected because each camera's
                                // strings are converted before the next camera is read.
                                if (nk > 0)
                                {
                                    for (i01 = 1; i01 <= nk; i01++)
                                    {

                                        fcam1[i01] = br1.ReadString();
                                        fcam2[i01] = br1.ReadString();
                                        fcam3[i01] = br1.ReadString();

                                        nMark[i01] = Convert.ToInt32(fcam1[i01]);
                                        xMark[i01] = Convert.ToDouble(fcam2[i01]);
                                        yMark[i01] = Convert.ToDouble(fcam3[i01]);
                                    }
                                }

                                if (nk1 > 0)
                                {
                                    for (i01 = 1; i01 <= nk1; i01++)
                                    {
                                        fmark3[i01] = br1.ReadString();
                                        fmark4[i01] = br1.ReadString();

                                        fpoin2[i01] = Convert.ToDouble(fmark3[i01]);
                                        fpoin3[i01] = Convert.ToDouble(fmark4[i01]);
                                    }
                                }

                                // On a match, the camera's principal point and focal length are
                                // taken and reading stops. With no match, x00, y00 and foc keep
                                // their previous values (0 on the first model).
                                if (numCamera[i0] == numCam[i])
                                {
                                    x00 = CameraPrincipalX[i];
                                    y00 = CameraPrincipalY[i];
                                    foc = CameraFocalLength[i];
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("The Read operation failed as expected.");
                        }
                        finally
                        {
                            fs1.Close();
                            br1.Close();
                        }
                        // Номера левых и правых фотографий в одной стереомодели
                        ip = 1;
                        // Reads kbb point records. Each is an Int64 model number, four Int32
                        // values (two photo numbers, a third value skipped here, the point count),
                        // then per point a name and left and right image x, y. With isum ≤ 1, at
                        // most one record is read, so ik and the photo numbers afterwards belong
                        // to it.
                        while (ip <= kbb)
                        {
                            numm = br.ReadInt64();

                            irightfoto = br.ReadInt32();
                            ileftfoto = br.ReadInt32();
                            br.ReadInt32();

                            ik = br.ReadInt32();
                            ii = 1;
                            while (ii <= ik)
                            {
                                pntName[ii] = br.ReadString();
                                xLeft[ii] = br.ReadDouble();
                                yLeft[ii] = br.ReadDouble();
                                xRight[ii] = br.ReadDouble();
                                yRight[ii] = br.ReadDouble();
                                ii = ii + 1;
                            }


                            ip = ip + 1;
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fs.Close();
                    br.Close();
                }
            }
            
            // Параметры ориентирующихся фотографий для каждого маршрута
            int iii1 = 2;
            // Builds a two-photo block. Photo 1 gets the record's first photo number (read into
            // irightfoto here, as modLeft in the orientation pass) and photo 2 the second. Both
            // share one camera, and their point slices follow each other: with ik = 6, photo 1
            // spans 1..6 and photo 2 spans 7..12.
            numPhoto[1] = irightfoto;
            focPhoto[1] = foc;
            xoPhoto[1] = x00;
            yoPhoto[1] = y00;
            ktPhoto[1] = ik;
            k1Photo[1] = 1;
            k2Photo[1] = ik;
            numPhoto[2] = ileftfoto;
            focPhoto[2] = foc;
            xoPhoto[2] = x00;
            yoPhoto[2] = y00;
            ktPhoto[2] = ik;
            k1Photo[2] = k2Photo[1] + 1;
            k2Photo[2] = k2Photo[1] + ik;

            // Запись параметров снимков в файл
            if (File.Exists(curPhoto)) File.Delete(curPhoto);
            // curPhoto is written in the photo-block layout BaseOrient reads: a count of 2, then
            // per photo the header fields, six zero doubles, a zero variant and zero shifts,
            // followed by kt points. Photo 1 gets the left image coordinates and photo 2 the right
            // ones.
            FileStream fs2 = new FileStream(curPhoto, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(fs2);

            bw.Write(iii1);
            for (i = 1; i <= iii1; i++)
            {
                bw.Write(numPhoto[i]);
                bw.Write(ktPhoto[i]);
                bw.Write(k1Photo[i]);
                bw.Write(k2Photo[i]);
                bw.Write(focPhoto[i]);
                bw.Write(xoPhoto[i]);
                bw.Write(yoPhoto[i]);
                // The shared arrays are zeroed as well as written, so later code sees the same
                // values as the file.
                xsPhoto[i] = 0.0;
                ysPhoto[i] = 0.0;
                zsPhoto[i] = 0.0;
                e1Photo[i] = 0.0;
                e2Photo[i] = 0.0;
                e3Photo[i] = 0.0;

                bw.Write(xsPhoto[i]);
                bw.Write(ysPhoto[i]);
                bw.Write(zsPhoto[i]);
                bw.Write(e1Photo[i]);
                bw.Write(e2Photo[i]);
                bw.Write(e3Photo[i]);

                iVariantPhoto[i] = 0;
                xMovePhoto[i] = 0.0;
                yMovePhoto[i] = 0.0;

                bw.Write(iVariantPhoto[i]);
                bw.Write(xMovePhoto[i]);
                bw.Write(yMovePhoto[i]);

                kk = ktPhoto[i];
                if (i == 1)
                {
                    kk1 = 1;
                    while (kk1 <= kk)
                    {
                        bw.Write(pntName[kk1]);
                        bw.Write(xLeft[kk1]);
                        bw.Write(yLeft[kk1]);
                        kk1 = kk1 + 1;
                    }

                }
                if (i == 2)
                {
                    kk2 = 1;
                    while (kk2 <= kk)
                    {
                        bw.Write(pntName[kk2]);
                        bw.Write(xRight[kk2]);
                        bw.Write(yRight[kk2]);
                        kk2 = kk2 + 1;
                    }
                }
            }
            
            bw.Close();
            fs2.Close();

            
            // Параметры стереопар "левая-правая" для каждого маршрута
            if (File.Exists(curAero))
            {
                // Second curAero pass, from the start of the file: computes relative orientation
                // per pair and writes curOrient. curOrient has no leading count, so its readers
                // take the record count from kModelStrip.
                FileStream fs = new FileStream(curAero, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                if (File.Exists(curOrient)) File.Delete(curOrient);
                FileStream fs1 = new FileStream(curOrient, FileMode.CreateNew);
                BinaryWriter bw1 = new BinaryWriter(fs1);
                try
                {
                    for (i0 = 1; i0 <= nmod; i0++)
                    {
                        // kbb comes from the strip file; curAero has no counts between models, so
                        // these counts must match its records.
                        kbb = kModelStrip[i0];
                        for (ibloc = 1; ibloc <= kbb; ibloc++)
                        {

                            // Same record layout as the first pass. Here the first two Int32
                            // values go to modLeft and modRight, and the third, modMark, is the
                            // number of leading points left out of the orientation.
                            numModel[ibloc] = br.ReadInt64();
                            modLeft[ibloc] = br.ReadInt32();
                            modRight[ibloc] = br.ReadInt32();
                            modMark[ibloc] = br.ReadInt32();
                            modPoint[ibloc] = br.ReadInt32();
                            numm = numModel[ibloc];
                            ileftfoto = modLeft[ibloc];
                            irightfoto = modRight[ibloc];
                            nk2 = modPoint[ibloc];
                            kobs = 0;
                            ii = 1;
                            while (ii <= nk2)
                            {
                                pntName[ii] = br.ReadString();
                                xLeft[ii] = br.ReadDouble();
                                yLeft[ii] = br.ReadDouble();
                                xRight[ii] = br.ReadDouble();
                                yRight[ii] = br.ReadDouble();

                                // Only points after the first modMark are used. With modPoint = 10
                                // and modMark = 4, points 5..10 become block entries 1..6 and kobs
                                // = 6.
                                if (ii > modMark[ibloc])
                                {
                                    kobs++;
                                    nameBlock[kobs] = pntName[ii];
                                    xlBlock[kobs] = xLeft[ii];
                                    ylBlock[kobs] = yLeft[ii];
                                    xrBlock[kobs] = xRight[ii];
                                    yrBlock[kobs] = yRight[ii];
                                }
                                ii = ii + 1;
                            }
                            // Вычисление параметров взаимного ориентирования стереопары
                            MiningGeometry.Relative(foc, kobs, xlBlock, ylBlock, xrBlock, yrBlock, out a1, out a2,
                                out a3, out omega, out kappa, remPar, out xBaz, out yBaz);
                            // a1, a2, a3 and omega all exactly zero is treated as no solution: the
                            // writer is closed and the method returns with iCond still 0. The
                            // finally block closes the reader, and curOrient keeps only earlier
                            // records.
                            if (a1 == 0.0 && a2 == 0.0 && a3 == 0.0 && omega == 0.0)
                            {
                                bw1.Close();
                                return;
                            }

                            // curOrient record: Int64 model number, left and right photo numbers,
                            // then ten doubles (the five Relative results, xBaz, yBaz, focal
                            // length, principal x and y). The point count and kobs points of a
                            // name plus four coordinates follow.
                            bw1.Write(numm);
                            bw1.Write(ileftfoto);
                            bw1.Write(irightfoto);
                            bw1.Write(a1);
                            bw1.Write(a2);
                            bw1.Write(a3);
                            bw1.Write(omega);
                            bw1.Write(kappa);
                            bw1.Write(xBaz);
                            bw1.Write(yBaz);
                            bw1.Write(foc);
                            bw1.Write(x00);
                            bw1.Write(y00);
                            bw1.Write(kobs);

                            ii = 1;
                            while (ii <= kobs)
                            {
                                bw1.Write(nameBlock[ii]);
                                bw1.Write(xlBlock[ii]);
                                bw1.Write(ylBlock[ii]);
                                bw1.Write(xrBlock[ii]);
                                bw1.Write(yrBlock[ii]);
                                ii = ii + 1;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A read error here ends the method with iCond = -1, before the
                    // model-coordinate step.
                    Console.WriteLine("The Read operation failed as expected.");
                    bw1.Close();
                    iCond = -1;
                    return;
                }
                finally
                {
                    fs.Close();
                    br.Close();
                }
                bw1.Close();
                fs1.Close();
            }


            // Вычисление параметров ориентирования одинарной модели
            if (File.Exists(curOrient))
            {
                // Third step rereads curOrient and writes curFoto. curFoto starts with nmod, then
                // per model its index, the record-1 photo numbers, a point count and named x, y, z
                // coordinates.
                FileStream fs = new FileStream(curOrient, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                if (File.Exists(curFoto)) File.Delete(curFoto);
                FileStream fs1 = new FileStream(curFoto, FileMode.CreateNew);
                BinaryWriter bw1 = new BinaryWriter(fs1);
                try
                {
                    bw1.Write(nmod);
                    for (i0 = 1; i0 <= nmod; i0++)
                    {
                        kbb = kModelStrip[i0];
                       for (ibloc = 1; ibloc <= kbb; ibloc++)
                        {
                            // The stored model number is skipped; numModel[ibloc] below takes
                            // numm, the last value read in the previous pass.
                            br.ReadInt64();
                            ileftfoto = br.ReadInt32();
                            irightfoto = br.ReadInt32();
                            a1 = br.ReadDouble();
                            a2 = br.ReadDouble();
                            a3 = br.ReadDouble();
                            omega = br.ReadDouble();
                            kappa = br.ReadDouble();
                            xBaz = br.ReadDouble();
                            yBaz = br.ReadDouble();
                            foc = br.ReadDouble();
                            x00 = br.ReadDouble();
                            y00 = br.ReadDouble();

                            ik = br.ReadInt32();

                            ii = 1;
                            while (ii <= ik)
                            {
                                pntName[ii] = br.ReadString();
                                xLeft[ii] = br.ReadDouble();
                                yLeft[ii] = br.ReadDouble();
                                xRight[ii] = br.ReadDouble();
                                yRight[ii] = br.ReadDouble();
                                ii = ii + 1;
                            }
                            numModel[ibloc] = numm;
                            modLeft[ibloc] = ileftfoto;
                            modRight[ibloc] = irightfoto;

                            // Ftmod gets a fixed xc of 1000 and yc of 0 along with the orientation
                            // values and image coordinates. It also gets the shared
                            // xBase/yBase/zBase, xFoto/yFoto/zFoto and factCos fields by ref, and
                            // the next step reads element ibloc of xBase, yBase and zBase.
                            xc = 1000.0;
                            yc = 0.0;
                            MiningGeometry.Ftmod(ibloc, foc, xc, a1, yc, a2, a3, omega,
                                kappa, ik, xLeft, yLeft, xRight, yRight, ref xBase,
                                ref yBase, ref zBase, ref xFoto, ref yFoto, ref zFoto, ref factCos);

                            // Вычисление координат точек на базе       
                            ii1 = 1;
                            // Basis gets the origin 0,0,0, fcos 1, the base components just read
                            // and the point range 1..ik. Its a1, a2, a3 outputs replace the
                            // orientation values and become the second base point.
                            kk2 = ik;
                            xstart = 0.0;
                            ystart = 0.0;
                            zstart = 0.0;
                            fcos = 1.0;
                            xBaz = xBase[ibloc];
                            yBaz = yBase[ibloc];
                            zBaz = zBase[ibloc];
                            MiningGeometry.Basis(xstart, ystart, zstart, out a1, out a2,
                                out a3, xBaz, yBaz, zBaz, fcos, ii1, kk2, xFoto, yFoto, zFoto,
                                ref xBlock, ref yBlock, ref zBlock);
                            // An all-zero Basis result ends the method with iCond 0; curFoto then
                            // holds only the models written before this one.
                            if (a1 == 0.0 && a2 == 0.0 && a3 == 0.0) { bw1.Close(); return; }
                            
                            // Формирование имен точек на базе 
                            ik++;
                            // Two points are appended after the measured ones, named by the
                            // negated photo numbers. For modLeft 17 and modRight 18, entry ik+1 is
                            // "-17" at the origin and entry ik+2 is "-18" at (a1, a2, a3); ik
                            // grows by 2.
                            nk = -modLeft[ibloc];
                            pntName[ik] = Convert.ToString(nk);
                            xBlock[ik] = xstart;
                            yBlock[ik] = ystart;
                            zBlock[ik] = zstart;
                            ik++;
                            nk = -modRight[ibloc];
                            pntName[ik] = Convert.ToString(nk);
                            xBlock[ik] = a1;
                            yBlock[ik] = a2;
                            zBlock[ik] = a3;
                        }
                       // The model is written after its records: index i0, the photo numbers
                       // stored for record 1, then ik and points 1..ik. With kbb = 1, as this
                       // method allows, that is the one pair just processed.
                       bw1.Write(i0);
                       bw1.Write(modLeft[1]);
                       bw1.Write(modRight[1]);
                       bw1.Write(ik);

                       ii = 1;
                       while (ii <= ik)
                       {
                           bw1.Write(pntName[ii]);
                           bw1.Write(xBlock[ii]);
                           bw1.Write(yBlock[ii]);
                           bw1.Write(zBlock[ii]);
                           ii = ii + 1;
                       }
                    }
                }
                catch (Exception)
                {
                    // Read errors here are only printed; iCond is not changed.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    br.Close();
                    fs.Close();
                }
                bw1.Close();
                fs1.Close();
            }
        }

        // Процедура RelOrient подготавливает данные для этапа 
        // взаимного ориентирования
        public void RelOrient(out int iCond)
        {
            // iCond is 0 on completion and -1 only when the main pass throws. A missing strip file
            // leaves kstrip at 0, so only an empty frelOrient is created when fileAero exists.
            iCond = 0;
            double xBaz, yBaz;
            int jmod;
            int kstrip;

            int ifmod, ici, i, j, i01;
            int ii, nk, nk1, nk2;
            
            string[] fcam1 = new string[10];
            string[] fcam2 = new string[10];
            string[] fcam3 = new string[10];
            string[] fmark1 = new string[10];
            string[] fmark2 = new string[10];
            string[] fmark3 = new string[22];
            string[] fmark4 = new string[22];

            String fpoin;
            double[] fpoin2 = new double[22];
            double[] fpoin3 = new double[22];

            // romg..romg3 first hold one point's four image coordinates and are then overwritten
            // by the Relative results; romg4 receives the fifth result.
            double romg, romg1, romg2, romg3, romg4;
            double x00 = 0, y00 = 0, foc = 0;

            kstrip = 0;

            // aeroStrip has the same layout as OneStereo's strip file (strip count, then per strip
            // an Int32 model count and an Int64 camera number), but no limit is placed on the
            // counts.
            if (File.Exists(aeroStrip))
            {
                FileStream fs = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    kstrip = br.ReadInt32();
                    for (ifmod = 1; ifmod <= kstrip; ifmod++)
                    {
                        kModelStrip[ifmod] = br.ReadInt32();
                        numCamera[ifmod] = br.ReadInt64();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    br.Close();
                    fs.Close();
                }
            }

            if (File.Exists(fileAero))
            {
                // fileAero is read straight through all strips, so the counts in kModelStrip must
                // match its records exactly. frelOrient gets one record per model, with no leading
                // count.
                FileStream fs = new FileStream(fileAero, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                if (File.Exists(frelOrient)) File.Delete(frelOrient);
                FileStream fs1 = new FileStream(frelOrient, FileMode.CreateNew);
                BinaryWriter bw1 = new BinaryWriter(fs1);
                try
                {
                    for (jmod = 1; jmod <= kstrip; jmod++)
                    {
                        ici = kModelStrip[jmod];

                        // The camera store is reread for each strip and scanned up to the camera
                        // matching that strip's numCamera. With no match, x00, y00 and foc keep
                        // the previous strip's values (0 for the first).
                        FileStream fs2 = new FileStream(fstoreCam, FileMode.Open, FileAccess.Read);
                        BinaryReader br1 = new BinaryReader(fs2);
                        try
                        {
                            kCamera = Convert.ToInt32(br1.ReadString());
                            if (kCamera >= fcam1.Length)
                            {
                                Array.Resize(ref fcam1, kCamera + 1); Array.Resize(ref fcam2, kCamera + 1);
                                Array.Resize(ref fcam3, kCamera + 1); Array.Resize(ref fmark1, kCamera + 1);
                                Array.Resize(ref fmark2, kCamera + 1);
                            }
                            if (kCamera >= fmark3.Length)
                            {
                                Array.Resize(ref fmark3, kCamera + 1); Array.Resize(ref fmark4, kCamera + 1);
                            }
                            CameraFieldsGrow(kCamera);
                            for (i = 1; i <= kCamera; i++)
                            {

                                fcam1[i] = br1.ReadString();
                                fcam2[i] = br1.ReadString();
                                fcam3[i] = br1.ReadString();
                                fmark1[i] = br1.ReadString();
                                fmark2[i] = br1.ReadString();
                                fmark3[i] = br1.ReadString();
                                fmark4[i] = br1.ReadString();

                                numCam[i] = Convert.ToInt32(fcam1[i]);
                                nameCam[i] = fcam2[i];
                                CameraFocalLength[i] = Convert.ToDouble(fcam3[i]);
                                CameraPrincipalX[i] = Convert.ToDouble(fmark1[i]);
                                CameraPrincipalY[i] = Convert.ToDouble(fmark2[i]);
                                markCam[i] = Convert.ToInt32(fmark3[i]);
                                CameraDistortionCounts[i] = Convert.ToInt32(fmark4[i]);

                                nk = Convert.ToInt32(fmark3[i]);
                                nk1 = Convert.ToInt32(fmark4[i]);

                                if (nk > 0)
                                {
                                    for (i01 = 1; i01 <= nk; i01++)
                                    {

                                        fcam1[i01] = br1.ReadString();
                                        fcam2[i01] = br1.ReadString();
                                        fcam3[i01] = br1.ReadString();

                                        nMark[i01] = Convert.ToInt32(fcam1[i01]);
                                        xMark[i01] = Convert.ToDouble(fcam2[i01]);
                                        yMark[i01] = Convert.ToDouble(fcam3[i01]);
                                    }
                                }

                                if (nk1 > 0)
                                {
                                    for (i01 = 1; i01 <= nk1; i01++)
                                    {
                                        fmark3[i01] = br1.ReadString();
                                        fmark4[i01] = br1.ReadString();

                                        fpoin2[i01] = Convert.ToDouble(fmark3[i01]);
                                        fpoin3[i01] = Convert.ToDouble(fmark4[i01]);
                                    }
                                }

                                if (numCamera[jmod] == numCam[i])
                                {
                                    x00 = CameraPrincipalX[i];
                                    y00 = CameraPrincipalY[i];
                                    foc = CameraFocalLength[i];
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("The Read operation failed as expected.");
                        }
                        finally
                        {
                            fs2.Close();
                            br1.Close();
                        }

                        // Per-model arrays are indexed by j from 1 in every strip, so each strip
                        // overwrites the previous strip's entries.
                        for (j = 1; j <= ici; j++)
                        {
                            numModel[j] = br.ReadInt64();
                            modLeft[j] = br.ReadInt32();
                            modRight[j] = br.ReadInt32();
                            modMark[j] = br.ReadInt32();
                            modPoint[j] = br.ReadInt32();
                            nk2 = modPoint[j];
                            int kobs = 0;
                            for (ii = 1; ii <= nk2; ii++)
                            {
                                fpoin = br.ReadString();

                                romg = br.ReadDouble();
                                romg1 = br.ReadDouble();
                                romg2 = br.ReadDouble();
                                romg3 = br.ReadDouble();

                                // Points after the first modMark are packed into
                                // pntName/xLeft/yLeft/xRight/yRight from index 1. kobs, their
                                // number, is what Relative receives.
                                if (ii > modMark[j])
                                {
                                    kobs++;
                                    pntName[kobs] = fpoin;
                                    xLeft[kobs] = romg;
                                    yLeft[kobs] = romg1;
                                    xRight[kobs] = romg2;
                                    yRight[kobs] = romg3;
                                }
                            }

                            MiningGeometry.Relative(foc, kobs, xLeft, yLeft, xRight, yRight, out romg, out romg1,
                                out romg2, out romg3, out romg4, remPar, out xBaz, out yBaz);
                            // An all-zero romg..romg3 stops the whole run and closes the reader.
                            // The finally block closes the writer, so frelOrient keeps the records
                            // written so far and iCond stays 0.
                            if (romg == 0.0 && romg1 == 0.0 && romg2 == 0.0 && romg3 == 0.0)
                            {
                                br.Close();
                                return;
                            }

                            // The record layout matches OneStereo's curOrient: Int64 model number,
                            // two photo numbers, ten doubles, kobs and kobs named points with four
                            // coordinates.
                            bw1.Write(numModel[j]);
                            bw1.Write(modLeft[j]);
                            bw1.Write(modRight[j]);
                            bw1.Write(romg);
                            bw1.Write(romg1);
                            bw1.Write(romg2);
                            bw1.Write(romg3);
                            bw1.Write(romg4);
                            bw1.Write(xBaz);
                            bw1.Write(yBaz);
                            bw1.Write(foc);
                            bw1.Write(x00);
                            bw1.Write(y00);
                            bw1.Write(kobs);

                            ii = 1;
                            while (ii <= kobs)
                            {
                                bw1.Write(pntName[ii]);
                                bw1.Write(xLeft[ii]);
                                bw1.Write(yLeft[ii]);
                                bw1.Write(xRight[ii]);
                                bw1.Write(yRight[ii]);
                                ii = ii + 1;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A read error ends the run with iCond = -1. The writer is closed in finally
                    // and the reader right after.
                    Console.WriteLine("The Read operation failed as expected.");
                    iCond = -1;
                }
                finally
                {
                    fs1.Close();
                    bw1.Close();
                }
                fs.Close();
                br.Close();

            }
        }
    }
}
