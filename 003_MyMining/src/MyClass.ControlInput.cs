/*
 * Loads control points (a name plus one to three coordinates per line) from a user-chosen text
 * file, saves them in a binary point store, and later builds the control-point set for the current
 * model block. ControlInput checks every line, fills tarName and TargetX/Y/Z from index 1, deletes
 * the listed result files, merges in the existing store records when the target file is fstoreGeo,
 * and rewrites the target file. Each binary point file holds an Int32 count followed by, for each
 * point, a string and three doubles. GeoSelect reads that same layout back from fstoreGeo and
 * currentGeo, keeps only the points whose names appear in the block's models, and writes the
 * chosen set to fileGeo and fallGeo. Both methods report status through iCond: 0 on success, -99
 * or -1 on failure.
 */
namespace MyMining
{
    public partial class MyClass
    {

        //=================================
        public void ControlInput(out int iCond, string currentFile)
        {
            string str;
            FilePath();
            iCond = 0;
            // minArray starts high and is passed by ref to the MiningGeometry helpers together
            // with tarName and the three Target arrays; it then serves as the upper limit for h in
            // both fill loops.
            minArray = 999999;
            MiningGeometry.stringArray(tarName, ref minArray);
            MiningGeometry.doubleArray(TargetX, ref minArray);
            MiningGeometry.doubleArray(TargetY, ref minArray);
            MiningGeometry.doubleArray(TargetZ, ref minArray);
            System.IO.Stream myStream = null;
            // Collects the numbers of rejected lines and is shown as one message after reading
            // ends.
            string strFileName = "Lines Number with error: ";
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Title = "Control Points File";
            openFileDialog1.Filter = "All files (*.*)|*.*";
            string fileName = "";
            openFileDialog1.FileName = fileName;
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;
            // Only space and comma separate fields; tab is not in this set.
            const string delim = " ,";
            char[] delimiters = delim.ToCharArray();
            int Countline, h;
            string zap;
            string ss2;
            int NomLine;
            double XPt, YPt, ZPt;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Countline = 0;
                if ((myStream = openFileDialog1.OpenFile()) != null)
                {
                    System.Windows.Forms.Cursor myCursor;
                    myCursor = System.Windows.Forms.Cursors.WaitCursor;
                    System.Windows.Forms.Cursor.Current = myCursor;
                    fileName = openFileDialog1.FileName;
                    System.IO.StreamReader objReader = new System.IO.StreamReader(fileName);
                    h = 0;
                    // h counts accepted points and is their 1-based index in tarName/TargetX/Y/Z;
                    // NomLine counts rejected lines.
                    NomLine = 0; zap = " ";
                    // These start at zero, so the first accepted line cannot be a two-field line
                    // (see the XPt test below).
                    ZPt = 0; YPt = ZPt; XPt = ZPt;
                    const int MAXSWMASS = 50;
                    string[] s2;
                    int k;
                    while ((str = objReader.ReadLine()) != null)
                    {
                        Countline = Countline + 1;
                        // k is the number of fields found, and they are read from s2[1] to s2[k]:
                        // field 1 is the point name and fields 2 to k are numbers.
                        MiningGeometry.ShareString(str, MAXSWMASS, delimiters, out k, out s2);
                        // Only two, three or four fields are valid; for example "P1 10" has 2, "P1
                        // 10 20" has 3 and "P1 10 20 5" has 4.
                        if (k < 2 || k > 4)
                        {
                            NomLine = NomLine + 1;
                            ss2 = System.Convert.ToString(Countline);
                            strFileName = strFileName + ss2;
                            strFileName = strFileName + "-Inadmissible symbol(maybe 'Tab'),";
                            // The first bad line is recorded and reading goes on; a second one
                            // sets -99 and stops reading. In both cases NomLine > 0 later rejects
                            // the whole file.
                            if (NomLine > 1)
                            {
                                iCond = -99; break;
                            }
                        }
                        else
                        {
                            // A two-field line is counted as bad when XPt, which holds the X of
                            // the last accepted line or 0 at the start, is zero.
                            if (k == 2 && XPt == 0)
                            {
                                NomLine = NomLine + 1;
                                ss2 = System.Convert.ToString(Countline);
                                strFileName = strFileName + ss2;
                                strFileName = strFileName + ",";
                                if (NomLine > 1)
                                { iCond = -99; break; }
                            }
                            else
                            {
                                zap = s2[1];
                                try
                                {
                                // Two fields give a height-only point (0, 0, Z); three give a
                                // planar point (X, Y, 0); four give a full point.
                                if (k == 2) { XPt = 0; YPt = 0; ZPt = System.Convert.ToDouble(s2[2]); }
                                if (k == 3) { XPt = System.Convert.ToDouble(s2[2]); YPt = System.Convert.ToDouble(s2[3]); ZPt = 0; }
                                if (k == 4) { XPt = System.Convert.ToDouble(s2[2]); YPt = System.Convert.ToDouble(s2[3]); ZPt = System.Convert.ToDouble(s2[4]); }
                                }
                                catch (System.FormatException)
                                {
                                    // A field that is not a number counts as a bad line, and
                                    // continue skips storing it, so h does not advance.
                                    NomLine = NomLine + 1;
                                    ss2 = System.Convert.ToString(Countline);
                                    strFileName = strFileName + ss2;
                                    strFileName = strFileName + ",";
                                    if (NomLine > 1)
                                    { iCond = -99; break; }
                                    continue;
                                }
                                h = h + 1;
                                // If the point count passes minArray, reading stops with no file
                                // written, and iCond stays 0.
                                if (h > minArray)
                                {
                                    objReader.Close();
                                    myStream.Close();
                                    System.Windows.Forms.MessageBox.Show("Index array ControlInput");
                                    return;
                                }
                                tarName[h] = zap;
                                TargetX[h] = XPt;
                                TargetY[h] = YPt;
                                TargetZ[h] = ZPt;
                            }
                        }
                    }
                    objReader.Close();
                    myStream.Close();
                    // This test comes before the NomLine test, so a file in which no line was
                    // accepted reports "File is Empty" instead of the list of line numbers.
                    if (h == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("File is Empty", "Fill up Control Points Store", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        iCond = -99;
                        return;
                    }
                    if (NomLine > 0)
                    {
                        System.Windows.Forms.MessageBox.Show(strFileName, "Fill up Control Points Store", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        iCond = -99;
                        return;
                    }
                    else
                    {       //если ввод из файла  удалим результаты 
                        // Removes the result files named by these fields after control input is
                        // accepted, so none of them are left over from earlier points.
                        if (System.IO.File.Exists(frelOrient)) System.IO.File.Delete(frelOrient);
                        if (System.IO.File.Exists(fotoAero)) System.IO.File.Delete(fotoAero);
                        if (System.IO.File.Exists(aeroBlock)) System.IO.File.Delete(aeroBlock);
                        if (System.IO.File.Exists(freeBlock)) System.IO.File.Delete(freeBlock);
                        if (System.IO.File.Exists(monoPhoto)) System.IO.File.Delete(monoPhoto);
                        if (System.IO.File.Exists(difMeasure)) System.IO.File.Delete(difMeasure);
                        if (System.IO.File.Exists(difModel)) System.IO.File.Delete(difModel);
                        if (System.IO.File.Exists(difStrip)) System.IO.File.Delete(difStrip);
                        if (System.IO.File.Exists(difTarget)) System.IO.File.Delete(difTarget);
                        if (System.IO.File.Exists(difControl)) System.IO.File.Delete(difControl);
                        if (System.IO.File.Exists(curControl)) System.IO.File.Delete(curControl);
                        if (System.IO.File.Exists(aerialPhoto)) System.IO.File.Delete(aerialPhoto);
                        if (System.IO.File.Exists(fotoStrip)) System.IO.File.Delete(fotoStrip);
                        if (System.IO.File.Exists(fileGeo)) System.IO.File.Delete(fileGeo);
                        if (System.IO.File.Exists(fallGeo)) System.IO.File.Delete(fallGeo);
                        if (System.IO.File.Exists(difStrip1)) System.IO.File.Delete(difStrip1);
                        if (System.IO.File.Exists(difStrip2)) System.IO.File.Delete(difStrip2);
                        if (System.IO.File.Exists(fileDoubt)) System.IO.File.Delete(fileDoubt);
                        if (System.IO.File.Exists(modRelative)) System.IO.File.Delete(modRelative);
                        if (System.IO.File.Exists(fotoModel)) System.IO.File.Delete(fotoModel);
                        if (System.IO.File.Exists(modelPhoto)) System.IO.File.Delete(modelPhoto);
                        if (System.IO.File.Exists(fileModel)) System.IO.File.Delete(fileModel);
                        if (System.IO.File.Exists(fGeoModel)) System.IO.File.Delete(fGeoModel);
                        //Добавим опорные точки из хранилища
                        if (currentFile == fstoreGeo)
                        {
                            // When the target is the full store, its existing records are appended
                            // after the points just read, so the rewritten store keeps both. Names
                            // are not compared, so a point present in both appears twice.
                            int count = 0;
                            if (System.IO.File.Exists(currentFile))
                            {
                                System.IO.FileStream fs = new System.IO.FileStream(currentFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                                System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                                try
                                {
                                    // If a read fails partway, count keeps the header value, and
                                    // the slots that were not read keep whatever nameGeo/GeoX/Y/Z
                                    // held before.
                                    count = br.ReadInt32();
                                    for (int i = 1; i <= count; i++)
                                    {
                                        nameGeo[i] = br.ReadString();
                                        GeoX[i] = br.ReadDouble();
                                        GeoY[i] = br.ReadDouble();
                                        GeoZ[i] = br.ReadDouble();
                                    }
                                }
                                catch (System.Exception)
                                { System.Console.WriteLine("The Read operation failed as expected."); }
                                finally
                                { br.Close(); fs.Close(); }
                            }
                            if (count > 0)
                            {
                                for (int i = 1; i <= count; i++)
                                {
                                    // Uses the same limit as the text loop; going past it returns
                                    // before the target file is deleted or rewritten.
                                    h = h + 1;
                                    if (h > minArray)
                                    {
                                        System.Windows.Forms.MessageBox.Show("Index array ControlInput");
                                        return;
                                    }
                                    tarName[h] = nameGeo[i];
                                    TargetX[h] = GeoX[i];
                                    TargetY[h] = GeoY[i];
                                    TargetZ[h] = GeoZ[i];
                                }
                            }
                        }
                        // If this delete fails and the file remains, FileMode.CreateNew below
                        // throws an IOException because the file already exists.
                        try
                        { if (System.IO.File.Exists(currentFile)) { System.IO.File.Delete(currentFile); } }
                        catch (System.Exception)
                        { System.Console.WriteLine("The Delete operation failed as expected."); }

                        System.IO.FileStream fs2 = new System.IO.FileStream(currentFile, System.IO.FileMode.CreateNew);
                        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs2);


                        // Writes the same layout that GeoSelect and the store-merge step read: an
                        // Int32 count, then a string and X, Y, Z doubles for each point.
                        bw.Write(h);
                        for (int i = 1; i <= h; i++)
                        {
                            bw.Write(tarName[i]);
                            bw.Write(TargetX[i]);
                            bw.Write(TargetY[i]);
                            bw.Write(TargetZ[i]);
                        }

                        fs2.Close(); bw.Close();
                        return;
                    }
                }
            }
            else { iCond = -99; return; }
        }
        //==============================================================
        public void GeoSelect(out int iCond)
        {//выделение опорных точек только  по имени (fileGeo) из полного хранилища(fstoreGeo)
            // Several counters are reused. s1 first holds the strip count from aeroStrip and later
            // the planar-point count from the store; s2 holds per-model and per-file record
            // counts; s3 holds models per strip and later the height-point count from the store.
            int i, j, k, L, m, n, s1, s2, s3, s4;
            string st1;
            double xx, yy, zz;
            iCond = 0;
            s4 = 0; L = 0; m = 0; n = 0; k = 0; j = 0; i = 0;
            s1 = 0; s2 = 0; s3 = 0;
            double XPt = 0, YPt = 0, ZPt = 0;
            // aeroStrip layout: an Int32 strip count, then for each strip an Int32 model count
            // (kModelStrip) and an Int64 (numCamera).
            if (System.IO.File.Exists(aeroStrip))
            {
                System.IO.FileStream fs = new System.IO.FileStream(aeroStrip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                try
                {
                    s1 = br.ReadInt32();
                    for (i = 1; i <= s1; i++)
                    {
                        kModelStrip[i] = br.ReadInt32();
                        numCamera[i] = br.ReadInt64();
                    }
                }
                catch (System.Exception)
                { System.Console.WriteLine("The Read operation failed as expected."); }
                finally
                { br.Close(); fs.Close(); }
            }
            // Reading fileAero depends on s1 and kModelStrip from aeroStrip; if aeroStrip is
            // missing, s1 stays 0 and no models are read.
            if (System.IO.File.Exists(fileAero))
            {
                System.IO.FileStream fs = new System.IO.FileStream(fileAero, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                try
                {
                    for (j = 1; j <= s1; j++)
                    {
                        s3 = kModelStrip[j];// модели
                        for (i = 1; i <= s3; i++)
                        {
                            // The per-model arrays restart at index 1 for every strip, so each
                            // strip overwrites the previous one. Only pntName builds up across the
                            // whole block.
                            numModel[i] = br.ReadInt64();	// для элементов добавлены Int32
                            modLeft[i] = br.ReadInt32();
                            modRight[i] = br.ReadInt32();
                            modMark[i] = br.ReadInt32();
                            modPoint[i] = br.ReadInt32();
                            s2 = modPoint[i];//Total name //
                            for (k = 1; k <= s2; k++)
                            {
                                st1 = br.ReadString();
                                xx = br.ReadDouble();
                                yy = br.ReadDouble();
                                zz = br.ReadDouble();
                                // The fourth double in each point record is read only to move past
                                // it.
                                br.ReadDouble(); ;//Number                                    
                                // The first modMark[i] records of a model are skipped and only the
                                // names after them are collected; for example, modMark = 2 and
                                // modPoint = 5 add records 3, 4 and 5, so L grows by 3.
                                if (k > modMark[i])
                                {//Name points
                                    L = L + 1;
                                    pntName[L] = st1;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                { System.Console.WriteLine("The Read operation failed as expected."); }
                finally
                { br.Close(); fs.Close(); }

            }
            //из точек блока связанных моделей
            if (L == 0)
            {//для фототриангуляции 
                // With no point names in the block, the method returns with iCond 0 and leaves
                // fileGeo and fallGeo unchanged.
                return;
            }
            else
            { //выбираем только опорные точки в блоке моделей
                m = 0;
                s1 = 0;
                s3 = 0;
                if (System.IO.File.Exists(fstoreGeo))
                {
                    System.IO.FileStream fs = new System.IO.FileStream(fstoreGeo, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                    try
                    {
                        // Reads the store in the layout that ControlInput writes.
                        s2 = br.ReadInt32(); ;//размер массива
                        for (i = 1; i <= s2; i++)
                        {
                            st1 = br.ReadString();
                            XPt = br.ReadDouble();
                            YPt = br.ReadDouble();
                            ZPt = br.ReadDouble();
                            // The break makes each store record count at most once, even if its
                            // name is repeated in pntName.
                            for (k = 1; k <= L; k++)
                            {
                                if (pntName[k] == st1)
                                {
                                    m = m + 1;
                                    tarName[m] = st1;
                                    TargetX[m] = XPt;
                                    TargetY[m] = YPt;
                                    TargetZ[m] = ZPt;
                                    // s1 counts points with planar coordinates and s3 counts
                                    // points with height. For example, (10, 20, 5) adds to both,
                                    // (0, 0, 7) adds only to s3, (10, 0, 0) adds only to s1, and
                                    // (0, 0, 0) adds to neither.
                                    if (XPt != 0 || YPt != 0)
                                    {
                                        s1 = s1 + 1;
                                        if (ZPt != 0) { s3 = s3 + 1; }
                                    }
                                    else if (XPt == 0 && YPt == 0 && ZPt != 0) { s3 = s3 + 1; }
                                    break;
                                }
                            }
                        }

                    }
                    catch (System.Exception)
                    { System.Console.WriteLine("The Read operation failed as expected."); }
                    finally
                    { br.Close(); fs.Close(); }
                }
                //geo current
                n = 0;
                j = 0;
                s4 = 0;
                // Gives the same selection and counting for the current project's points: n
                // selected, j planar, s4 with height. Results go to geoName and GeoX/Y/Z.
                if (System.IO.File.Exists(currentGeo))
                {
                    System.IO.FileStream fs = new System.IO.FileStream(currentGeo, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                    try
                    {
                        s2 = br.ReadInt32(); ;//размер массива
                        for (i = 1; i <= s2; i++)
                        {
                            st1 = br.ReadString();
                            XPt = br.ReadDouble();
                            YPt = br.ReadDouble();
                            ZPt = br.ReadDouble();
                            for (k = 1; k <= L; k++)
                            {
                                if (pntName[k] == st1)
                                {
                                    n = n + 1;
                                    geoName[n] = st1;
                                    GeoX[n] = XPt;
                                    GeoY[n] = YPt;
                                    GeoZ[n] = ZPt;
                                    if (XPt != 0 || YPt != 0)
                                    {
                                        j = j + 1;
                                        if (ZPt != 0) { s4 = s4 + 1; }
                                    }
                                    else if (XPt == 0 && YPt == 0 && ZPt != 0) { s4 = s4 + 1; }
                                    break;
                                }
                            }
                        }

                    }
                    catch (System.Exception)
                    { System.Console.WriteLine("The Read operation failed as expected."); }
                    finally
                    { br.Close(); fs.Close(); }

                }
                // The current set is used if it has more than 3 points, more than 2 planar points
                // and more than 3 points with height. Since s4 can never be larger than n, s4 > 3
                // already means n > 3.
                if (n > 3 && j > 2 && s4 > 3)
                {//если нет опорных точек в файле проекта (есть только в режиме одно-фототриангуляции)
                    //это сумма  плоскостных точек и точек с высотами
                    //либо это сумма точек полученная интерактивно
                    //более жесткое условие -по сравнению с общ файлом (лишние точки в файле проекта "–")
                    //fileGeo склад. граф.файла , fallGeo интерактив(файл проекта для reweb)
                    if (System.IO.File.Exists(fileGeo)) System.IO.File.Delete(fileGeo);
                    // fileGeo and fallGeo receive identical contents.
                    System.IO.FileStream fsw = new System.IO.FileStream(fileGeo, System.IO.FileMode.CreateNew);
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fsw);
                    bw.Write(n);
                    for (i = 1; i <= n; i++)
                    {
                        bw.Write(geoName[i]);
                        bw.Write(GeoX[i]);
                        bw.Write(GeoY[i]);
                        bw.Write(GeoZ[i]);
                    }
                    bw.Close();
                    fsw.Close();
                    //fall
                    if (System.IO.File.Exists(fallGeo)) System.IO.File.Delete(fallGeo);
                    System.IO.FileStream fsw1 = new System.IO.FileStream(fallGeo, System.IO.FileMode.CreateNew);
                    System.IO.BinaryWriter bw1 = new System.IO.BinaryWriter(fsw1);
                    bw1.Write(n);
                    for (i = 1; i <= n; i++)
                    {
                        bw1.Write(geoName[i]);
                        bw1.Write(GeoX[i]);
                        bw1.Write(GeoY[i]);
                        bw1.Write(GeoZ[i]);
                    }
                    bw1.Close();
                    fsw1.Close();

                }
                // The store set overwrites the files when it meets the same thresholds and either
                // has more points than the current set or the current set failed its test. Because
                // s4 ≤ n, n < 4 means s4 < 4, so any failure of the test above is covered.
                // Example: n = 5, j = 3, s4 = 4 and m = 8, s1 = 6, s3 = 5 gives the store set;
                // with m = 5 the current set stays.
                if (m > 3 && s1 > 2 && s3 > 3 && (m > n || j < 3 || s4 < 4))
                {//плоскостные точки+точки с высотами + превосходство полной совокупности над точками в файле "–"
                    if (System.IO.File.Exists(fileGeo)) System.IO.File.Delete(fileGeo);
                    System.IO.FileStream fsw = new System.IO.FileStream(fileGeo, System.IO.FileMode.CreateNew);
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fsw);
                    bw.Write(m);
                    for (i = 1; i <= m; i++)
                    {
                        bw.Write(tarName[i]);
                        bw.Write(TargetX[i]);
                        bw.Write(TargetY[i]);
                        bw.Write(TargetZ[i]);
                    }
                    bw.Close();
                    fsw.Close();
                    //fall
                    if (System.IO.File.Exists(fallGeo)) System.IO.File.Delete(fallGeo);
                    System.IO.FileStream fsw1 = new System.IO.FileStream(fallGeo, System.IO.FileMode.CreateNew);
                    System.IO.BinaryWriter bw1 = new System.IO.BinaryWriter(fsw1);
                    bw1.Write(m);
                    for (i = 1; i <= m; i++)
                    {
                        bw1.Write(tarName[i]);
                        bw1.Write(TargetX[i]);
                        bw1.Write(TargetY[i]);
                        bw1.Write(TargetZ[i]);
                    }
                    bw1.Close();
                    fsw1.Close();                   
                }

                    // Only when both sets have fewer than 4 points is iCond set to -1. If a set
                    // has enough points but fails the planar or height thresholds, no file is
                    // written and iCond stays 0.
                    if (m < 4 && n<4)
                    {
                        System.Windows.Forms.MessageBox.Show("Contol points isn't enough.Add to Store or Input for Current Project", "Control Points", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        iCond = -1;

                    }
            }
        }
    }
}
