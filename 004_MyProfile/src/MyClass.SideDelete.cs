/*
 * Deletes one border line from one record of a binary layer file and rewrites the file. The line
 * to delete is the one nearest a selected point, and the record is the one whose name pair
 * matches. Both methods make a first pass that copies every non-matching record into a temporary
 * file and remembers the position of the matching one. A second pass rereads the file up to that
 * position and appends the matched record with the nearest line dropped and the remaining lines
 * renumbered. A final pass writes the record count and copies the temporary records back over the
 * original file. The two record layouts differ only in the eight coordinate pairs that
 * LineSideDelete records carry after their names, and the caller's arrays serve as 1-based buffers
 * that keep the last record read.
 */
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// fSideLayer starts with an Int32 record count. Each record holds two strings, eight
        /// double pairs, three counted blocks of (x, y) pairs with a counted block of (Int32, x, y)
        /// triples between the first and second, and a counted block of border lines. Each border
        /// line is stored as an Int32 start, an Int32 end and the coordinate pairs for that
        /// inclusive range. All arrays are used from index 1, so each must be longer than the
        /// largest count or index stored in the file. When fSideLayer does not exist, only the four
        /// out counts are set, to zero.
        /// </summary>
        public void LineSideDelete(string fSideLayer, string fileAdd, double xSel, double ySel, out int kPntProf, double[] xPntProf, double[] yPntProf, out int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign, out int kPntSide, double[] xPntSide, double[] yPntSide, out int kPointLine, double[] xPointLake, double[] yPointLake, ref int kSideTre, string sName1, string sName2, double[] xWellLine, double[] yWellLine, ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine, double[] xr, double[] yr, int[] kr1, int[] kr2, int[] krr)
        {
            int m1, m2, k1, k2, kNpoint, kIzm, kPnt, i, j, m, nLineSide;
            string stName1, stName2;
            double mDist, mmDist, dDist, sAlf;
            // These hold the eight pairs of the record being read, at indices 1 to 8.
            double[] qWellLine = new double[10];
            double[] rWellLine = new double[10];
            // Out parameters need a value on every path, including the missing-file path where
            // nothing else happens.
            kPntProf = 0; kPntSign = 0; kPntSide = 0; kPointLine = 0; ;
            if (System.IO.File.Exists(fSideLayer))
            {
                // kIzm stays 0 unless some record's names match; m counts the records written to
                // the temporary file and later becomes the new record count.
                k1 = 0; kIzm = 0; m = 0;
                System.IO.FileStream filePnt = new System.IO.FileStream(fSideLayer, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader PntInFile = new System.IO.BinaryReader(filePnt);
                // The old temporary file is removed first because FileMode.CreateNew throws when
                // the file already exists.
                if (System.IO.File.Exists(fileAdd))
                {
                    System.IO.File.Delete(fileAdd);
                }
                System.IO.FileStream fileOutAdd = new System.IO.FileStream(fileAdd, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter OutIstAdd = new System.IO.BinaryWriter(fileOutAdd);
                // This header count decides how many records the loop below reads; a count of zero
                // or less skips the loop.
                kSideTre = PntInFile.ReadInt32();//Количество скважин
                // Every record is read in full, even one that will be dropped, because records
                // vary in length and the next record starts only after the last border-line point.
                for (i = 1; i <= kSideTre; i++)
                {
                    stName1 = PntInFile.ReadString();
                    stName2 = PntInFile.ReadString();
                    for (k1 = 1; k1 <= 8; k1++)
                    {
                        qWellLine[k1] = PntInFile.ReadDouble();
                        rWellLine[k1] = PntInFile.ReadDouble();
                    }
                    // Each block is a count followed by that many entries; a count of zero or less
                    // means no entries follow and nothing is read.
                    kPntProf = PntInFile.ReadInt32();
                    if (kPntProf > 0)
                    {
                        for (k1 = 1; k1 <= kPntProf; k1++)
                        {
                            xPntProf[k1] = PntInFile.ReadDouble();
                            yPntProf[k1] = PntInFile.ReadDouble();
                        }
                    }
                    kPntSign = PntInFile.ReadInt32();
                    if (kPntSign > 0)
                    {
                        for (k1 = 1; k1 <= kPntSign; k1++)
                        {
                            nPntSign[k1] = PntInFile.ReadInt32();
                            xPntSign[k1] = PntInFile.ReadDouble();
                            yPntSign[k1] = PntInFile.ReadDouble();
                        }
                    }
                    kPntSide = PntInFile.ReadInt32();
                    if (kPntSide > 0)
                    {
                        for (k1 = 1; k1 <= kPntSide; k1++)
                        {
                            xPntSide[k1] = PntInFile.ReadDouble();
                            yPntSide[k1] = PntInFile.ReadDouble();
                        }
                    }
                    kPointLine = PntInFile.ReadInt32();
                    if (kPointLine > 0)
                    {
                        for (k1 = 1; k1 <= kPointLine; k1++)
                        {
                            xPointLake[k1] = PntInFile.ReadDouble();
                            yPointLake[k1] = PntInFile.ReadDouble();
                        }
                    }
                    // The border-line block follows the four point blocks and is read last.
                    nLineSide = PntInFile.ReadInt32();//Количество бортовых линий
                    if (nLineSide > 0)
                    {
                        for (k2 = 1; k2 <= nLineSide; k2++)
                        {
                            // The two values are used as an inclusive index range into xr and yr
                            // rather than as a length: kr1 = 4, kr2 = 8 reads five points into
                            // xr[4] to xr[8].
                            kr1[k2] = PntInFile.ReadInt32();
                            kr2[k2] = PntInFile.ReadInt32();//Количество точек одной бортовой линии
                            m1 = kr1[k2]; m2 = kr2[k2];
                            for (j = m1; j <= m2; j++)
                            {
                                xr[j] = PntInFile.ReadDouble(); yr[j] = PntInFile.ReadDouble();
                            }
                        }
                    }
                    // Names match in either order: sName1 = "A", sName2 = "B" matches a stored
                    // pair ("A", "B") or ("B", "A").
                    k1 = 0;
                    if (sName1 == stName1 && sName2 == stName2)
                    {
                        k1++;
                    }
                    if (k1 == 0 && sName2 == stName1 && sName1 == stName2)
                    {
                        k1++;
                    }
                    if (k1 > 0)
                    {
                        // kIzm keeps the 1-based position of the match; if several records match,
                        // it ends up holding the last one, and none of them is copied here.
                        kIzm = i;
                    }
                    else if (k1 == 0)
                    {
                        // Non-matching records are copied in the same layout they were read in; no
                        // count goes at the start of the temporary file because the final count m
                        // is known only after the loop.
                        m++;
                        OutIstAdd.Write(stName1);
                        OutIstAdd.Write(stName2);
                        for (k1 = 1; k1 <= 8; k1++)
                        {
                            OutIstAdd.Write(qWellLine[k1]);
                            OutIstAdd.Write(rWellLine[k1]);
                        }
                        OutIstAdd.Write(kPntProf);
                        if (kPntProf > 0)
                        {
                            for (k1 = 1; k1 <= kPntProf; k1++)
                            {
                                OutIstAdd.Write(xPntProf[k1]);
                                OutIstAdd.Write(yPntProf[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSign);
                        if (kPntSign > 0)
                        {
                            for (k1 = 1; k1 <= kPntSign; k1++)
                            {
                                OutIstAdd.Write(nPntSign[k1]);
                                OutIstAdd.Write(xPntSign[k1]);
                                OutIstAdd.Write(yPntSign[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSide);
                        if (kPntSide > 0)
                        {
                            for (k1 = 1; k1 <= kPntSide; k1++)
                            {
                                OutIstAdd.Write(xPntSide[k1]);
                                OutIstAdd.Write(yPntSide[k1]);
                            }
                        }
                        OutIstAdd.Write(kPointLine);
                        if (kPointLine > 0)
                        {
                            for (k1 = 1; k1 <= kPointLine; k1++)
                            {
                                OutIstAdd.Write(xPointLake[k1]);
                                OutIstAdd.Write(yPointLake[k1]);
                            }
                        }
                        OutIstAdd.Write(nLineSide);
                        if (nLineSide > 0)
                        {//Количество бортовых линий
                            for (k2 = 1; k2 <= nLineSide; k2++)
                            {
                                OutIstAdd.Write(kr1[k2]);
                                OutIstAdd.Write(kr2[k2]);
                                m1 = kr1[k2]; m2 = kr2[k2];
                                for (j = m1; j <= m2; j++)
                                {//Цикл вывода точек в одной бортовой линии
                                    OutIstAdd.Write(xr[j]);
                                    OutIstAdd.Write(yr[j]);
                                }
                            }
                        }
                    }

                }
                filePnt.Close();
                PntInFile.Close();
                // These resets have effect only on the path where kIzm is 0, where the values are
                // not used again.
                nLineSide = 0;
                stName1 = stName2 = "";

                //Проект считан, бортовая линия для удаления найдена и она под номером kIzm

                if (kIzm > 0)
                {
                    // The buffers were overwritten by every later record during the first pass, so
                    // the file is reopened and read from the start through record kIzm, leaving
                    // exactly that record's contents in the arrays.
                    System.IO.FileStream fileIzm = new System.IO.FileStream(fSideLayer, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.IO.BinaryReader IzmInFile = new System.IO.BinaryReader(fileIzm);
                    // The count is read again only to move past the header.
                    kSideTre = IzmInFile.ReadInt32();
                    for (i = 1; i <= kIzm; i++)
                    {
                        stName1 = IzmInFile.ReadString();
                        stName2 = IzmInFile.ReadString();
                        for (k1 = 1; k1 <= 8; k1++)
                        {
                            qWellLine[k1] = IzmInFile.ReadDouble();
                            rWellLine[k1] = IzmInFile.ReadDouble();
                        }
                        kPntProf = IzmInFile.ReadInt32();
                        if (kPntProf > 0)
                        {
                            for (k1 = 1; k1 <= kPntProf; k1++)
                            {
                                xPntProf[k1] = IzmInFile.ReadDouble();
                                yPntProf[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        kPntSign = IzmInFile.ReadInt32();
                        if (kPntSign > 0)
                        {
                            for (k1 = 1; k1 <= kPntSign; k1++)
                            {
                                nPntSign[k1] = IzmInFile.ReadInt32();
                                xPntSign[k1] = IzmInFile.ReadDouble();
                                yPntSign[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        kPntSide = IzmInFile.ReadInt32();
                        if (kPntSide > 0)
                        {
                            for (k1 = 1; k1 <= kPntSide; k1++)
                            {
                                xPntSide[k1] = IzmInFile.ReadDouble();
                                yPntSide[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        kPointLine = IzmInFile.ReadInt32();
                        if (kPointLine > 0)
                        {
                            for (k1 = 1; k1 <= kPointLine; k1++)
                            {
                                xPointLake[k1] = IzmInFile.ReadDouble();
                                yPointLake[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        nLineSide = IzmInFile.ReadInt32();
                        if (nLineSide > 0)
                        {
                            for (k2 = 1; k2 <= nLineSide; k2++)
                            {
                                kr1[k2] = IzmInFile.ReadInt32();
                                kr2[k2] = IzmInFile.ReadInt32();
                                m1 = kr1[k2]; m2 = kr2[k2];
                                for (j = m1; j <= m2; j++)
                                {
                                    xr[j] = IzmInFile.ReadDouble(); yr[j] = IzmInFile.ReadDouble();
                                }
                            }
                        }
                    }
                    fileIzm.Close();
                    IzmInFile.Close();

                    // At this point nLineSide, kr1, kr2, xr and yr describe the matched record's
                    // border lines.
                    if (nLineSide >= 0)
                    {
                        // The edited record is appended after all unmatched records, so it ends up
                        // last in the rewritten file, and m counts it.
                        m++;
                        OutIstAdd.Write(stName1);
                        OutIstAdd.Write(stName2);
                        for (k1 = 1; k1 <= 8; k1++)
                        {
                            OutIstAdd.Write(qWellLine[k1]);
                            OutIstAdd.Write(rWellLine[k1]);
                        }
                        OutIstAdd.Write(kPntProf);
                        if (kPntProf > 0)
                        {
                            for (k1 = 1; k1 <= kPntProf; k1++)
                            {
                                OutIstAdd.Write(xPntProf[k1]);
                                OutIstAdd.Write(yPntProf[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSign);
                        if (kPntSign > 0)
                        {
                            for (k1 = 1; k1 <= kPntSign; k1++)
                            {
                                OutIstAdd.Write(nPntSign[k1]);
                                OutIstAdd.Write(xPntSign[k1]);
                                OutIstAdd.Write(yPntSign[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSide);
                        if (kPntSide > 0)
                        {
                            for (k1 = 1; k1 <= kPntSide; k1++)
                            {
                                OutIstAdd.Write(xPntSide[k1]);
                                OutIstAdd.Write(yPntSide[k1]);
                            }
                        }
                        OutIstAdd.Write(kPointLine);
                        if (kPointLine > 0)
                        {
                            for (k1 = 1; k1 <= kPointLine; k1++)
                            {
                                OutIstAdd.Write(xPointLake[k1]);
                                OutIstAdd.Write(yPointLake[k1]);
                            }
                        }

                        // The nearest-line search starts from 9999999.0 as an upper bound, so a
                        // segment is taken only when its distance is smaller than every earlier
                        // one.
                        mDist = 9999999.0;
                        // If no segment qualifies, kNpoint stays 0, no j equals it below, and
                        // every line is kept and only renumbered.
                        kNpoint = 0;
                        // Each line is walked as consecutive segments (k1 − 1, k1) inside its
                        // kr1..kr2 range; a line with a single point has no segment and cannot be
                        // chosen.
                        for (j = 1; j <= nLineSide; j++)
                        {
                            m1 = kr1[j];
                            m2 = kr2[j];
                            for (k1 = m1 + 1; k1 <= m2; k1++)
                            {
                                // DistPnt takes the selected point and the two segment ends and
                                // returns a distance in mmDist and a flag in k2; only segments
                                // with a positive flag compete.
                                BorderPointMerger.DistPnt(xSel, ySel, xr[k1 - 1], yr[k1 - 1], xr[k1], yr[k1], out mmDist, out k2, out dDist, out sAlf);
                                if (k2 > 0)
                                {
                                    if (mDist > mmDist)
                                    {
                                        mDist = mmDist;
                                        kNpoint = j;
                                    }
                                }
                            }
                        }
                        //Удаление бортовой линии kNpoint
                        kPnt = 0; kLineSide = 0;
                        // The surviving lines are packed one after another into xSideLine and
                        // ySideLine from index 1, and krr keeps each survivor's point count in
                        // order.
                        for (j = 1; j <= nLineSide; j++)
                        {
                            if (j != kNpoint)
                            {
                                m1 = kr1[j];
                                m2 = kr2[j];
                                k1 = 0;
                                for (k2 = m1; k2 <= m2; k2++)
                                {
                                    kPnt++;
                                    k1++;
                                    xSideLine[kPnt] = xr[k2];
                                    ySideLine[kPnt] = yr[k2];
                                }
                                kLineSide = kLineSide + 1;
                                krr[kLineSide] = k1;
                            }
                        }
                        // The survivor count is written before the ranges, matching the order in
                        // which the border-line block is read.
                        OutIstAdd.Write(kLineSide);
                        if (kLineSide > 0)
                        {
                            // Ranges are rebuilt from the counts to match the packed positions:
                            // survivors of 3, 5 and 2 points get ranges 1..3, 4..8 and 9..10.
                            kSide1[1] = 1;
                            kSide2[1] = krr[1];
                            if (kLineSide > 1)
                            {
                                for (k2 = 2; k2 <= kLineSide; k2++)
                                {
                                    kSide1[k2] = kSide2[k2 - 1] + 1;
                                    kSide2[k2] = kSide2[k2 - 1] + krr[k2];
                                }
                            }
                            // Each surviving line is written as its new start, its new end and its
                            // points, the same layout that is read at the start of each
                            // border-line block.
                            for (k2 = 1; k2 <= kLineSide; k2++)
                            {
                                OutIstAdd.Write(kSide1[k2]);
                                OutIstAdd.Write(kSide2[k2]);
                                m1 = kSide1[k2];
                                m2 = kSide2[k2];
                                for (j = m1; j <= m2; j++)
                                {
                                    OutIstAdd.Write(xSideLine[j]);
                                    OutIstAdd.Write(ySideLine[j]);
                                }
                            }
                        }
                    }
                }
                // The temporary writer must be closed, which flushes it, before the same file is
                // opened for reading below.
                fileOutAdd.Close();
                OutIstAdd.Close();


                // The new count covers the unmatched records plus the edited one when there was a
                // match; through the ref parameter the caller also receives it.
                kSideTre = m;//Сохраняем количество скважин
                //Записываем считанный  обратно из файла временного в первоначальный

                System.IO.FileStream fileInAdd = new System.IO.FileStream(fileAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // This reader walks the records of the temporary file, which start directly with
                // the first record's names.
                System.IO.BinaryReader inInAdd = new System.IO.BinaryReader(fileInAdd);
                if (System.IO.File.Exists(fSideLayer))
                {
                    System.IO.File.Delete(fSideLayer);
                }
                System.IO.FileStream OutInPnt = new System.IO.FileStream(fSideLayer, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter OutPntInAdd = new System.IO.BinaryWriter(OutInPnt);
                OutPntInAdd.Write(kSideTre);
                // Each record is read from the temporary file and written unchanged to the
                // recreated original.
                for (i = 1; i <= kSideTre; i++)
                {
                    // sName1 and sName2 are value parameters reused as buffers here, so the
                    // caller's strings are not changed; xWellLine and yWellLine receive the eight
                    // pairs of each record.
                    sName1 = inInAdd.ReadString();
                    sName2 = inInAdd.ReadString();
                    for (k1 = 1; k1 <= 8; k1++)
                    {
                        xWellLine[k1] = inInAdd.ReadDouble();
                        yWellLine[k1] = inInAdd.ReadDouble();
                    }
                    // After this loop, every count and array holds the values of the last record
                    // copied, which is the edited record when there was a match.
                    kPntProf = inInAdd.ReadInt32();
                    if (kPntProf > 0)
                    {
                        for (k1 = 1; k1 <= kPntProf; k1++)
                        {
                            xPntProf[k1] = inInAdd.ReadDouble();
                            yPntProf[k1] = inInAdd.ReadDouble();
                        }
                    }
                    kPntSign = inInAdd.ReadInt32();
                    if (kPntSign > 0)
                    {
                        for (k1 = 1; k1 <= kPntSign; k1++)
                        {
                            nPntSign[k1] = inInAdd.ReadInt32();
                            xPntSign[k1] = inInAdd.ReadDouble();
                            yPntSign[k1] = inInAdd.ReadDouble();
                        }
                    }
                    kPntSide = inInAdd.ReadInt32();
                    if (kPntSide > 0)
                    {
                        for (k1 = 1; k1 <= kPntSide; k1++)
                        {
                            xPntSide[k1] = inInAdd.ReadDouble();
                            yPntSide[k1] = inInAdd.ReadDouble();
                        }
                    }
                    kPointLine = inInAdd.ReadInt32();
                    if (kPointLine > 0)
                    {
                        for (k1 = 1; k1 <= kPointLine; k1++)
                        {
                            xPointLake[k1] = inInAdd.ReadDouble();
                            yPointLake[k1] = inInAdd.ReadDouble();
                        }
                    }
                    OutPntInAdd.Write(sName1);
                    OutPntInAdd.Write(sName2);
                    for (k1 = 1; k1 <= 8; k1++)
                    {
                        OutPntInAdd.Write(xWellLine[k1]);
                        OutPntInAdd.Write(yWellLine[k1]);
                    }
                    OutPntInAdd.Write(kPntProf);
                    if (kPntProf > 0)
                    {
                        for (k1 = 1; k1 <= kPntProf; k1++)
                        {
                            OutPntInAdd.Write(xPntProf[k1]);
                            OutPntInAdd.Write(yPntProf[k1]);
                        }
                    }
                    OutPntInAdd.Write(kPntSign);
                    if (kPntSign > 0)
                    {
                        for (k1 = 1; k1 <= kPntSign; k1++)
                        {
                            OutPntInAdd.Write(nPntSign[k1]);
                            OutPntInAdd.Write(xPntSign[k1]);
                            OutPntInAdd.Write(yPntSign[k1]);
                        }
                    }
                    OutPntInAdd.Write(kPntSide);
                    if (kPntSide > 0)
                    {
                        for (k1 = 1; k1 <= kPntSide; k1++)
                        {
                            OutPntInAdd.Write(xPntSide[k1]);
                            OutPntInAdd.Write(yPntSide[k1]);
                        }
                    }
                    OutPntInAdd.Write(kPointLine);
                    if (kPointLine > 0)
                    {
                        for (k1 = 1; k1 <= kPointLine; k1++)
                        {
                            OutPntInAdd.Write(xPointLake[k1]);
                            OutPntInAdd.Write(yPointLake[k1]);
                        }
                    }
                    // Line ranges are copied as stored and not renumbered again; kLineSide, kSide1
                    // and kSide2 are left holding the last record's values for the caller.
                    kLineSide = inInAdd.ReadInt32();
                    OutPntInAdd.Write(kLineSide);
                    if (kLineSide > 0)
                    {//Количество бортовых линий
                        for (k2 = 1; k2 <= kLineSide; k2++)
                        {
                            kSide1[k2] = inInAdd.ReadInt32();
                            kSide2[k2] = inInAdd.ReadInt32();
                            OutPntInAdd.Write(kSide1[k2]);
                            OutPntInAdd.Write(kSide2[k2]);//Количество точек одной бортовой линии
                            m1 = kSide1[k2]; m2 = kSide2[k2];
                            for (j = m1; j <= m2; j++)
                            {
                                xSideLine[j] = inInAdd.ReadDouble();
                                ySideLine[j] = inInAdd.ReadDouble();
                                OutPntInAdd.Write(xSideLine[j]);
                                OutPntInAdd.Write(ySideLine[j]);
                            }
                        }
                    }
                }
                // The temporary file is closed but not deleted, so it stays on disk until the next
                // call removes it.
                fileInAdd.Close();
                inInAdd.Close();
                OutInPnt.Close();
                OutPntInAdd.Close();
            }
        }
        /// <summary>
        /// ProfBordDelete does the same work as LineSideDelete on fProfSide, whose records have no
        /// eight coordinate pairs after the names, only the two strings, the four counted point
        /// blocks and the border lines. The record count stays in the local kt1 and is not returned
        /// to the caller. When fProfSide does not exist, only the four out counts are set, to zero.
        /// </summary>
        public void ProfBordDelete(string fProfSide, double xSel, double ySel, string sName1, string sName2, ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine, out int kPntProf, double[] xPntProf, double[] yPntProf, out int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign, out int kPntSide, double[] xPntSide, double[] yPntSide, out int kPointLine, double[] xPointLake, double[] yPointLake, double[] xr, double[] yr, int[] kr1, int[] kr2, int[] krr)
        {
            int m1, m2, k1, k2, kIzm, kNpoint, kPnt, kt1, i, j, m, nLineSide;
            string stName1, stName2;
            double mDist, mmDist, dDist, sAlf;
            // kt1 is local, so the profile count read or rewritten here never reaches the caller.
            kt1 = 0; kPntProf = 0; kPntSign = 0; kPntSide = 0; kPointLine = 0; ;
            if (System.IO.File.Exists(fProfSide))
            {
                // kIzm stays 0 unless some record's names match; m counts the records written to
                // the temporary file.
                k1 = 0; kIzm = 0; m = 0;
                System.IO.FileStream filePnt = new System.IO.FileStream(fProfSide, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader PntInFile = new System.IO.BinaryReader(filePnt);
                // fileAdd is not a parameter of this method; it comes from the enclosing class,
                // and its value at call time names the temporary file. The old temporary file is
                // deleted because CreateNew would throw otherwise.
                if (System.IO.File.Exists(fileAdd))
                {
                    System.IO.File.Delete(fileAdd);
                }

                System.IO.FileStream fileOutAdd = new System.IO.FileStream(fileAdd, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter OutIstAdd = new System.IO.BinaryWriter(fileOutAdd);
                kt1 = PntInFile.ReadInt32();//количество профилей
                // Every record is read in full because records vary in length and only reading all
                // of one reaches the next.
                for (i = 1; i <= kt1; i++)
                {
                    stName1 = PntInFile.ReadString();
                    stName2 = PntInFile.ReadString();
                    // Each block is a count followed by that many entries; zero or less reads
                    // nothing.
                    kPntProf = PntInFile.ReadInt32();
                    if (kPntProf > 0)
                    {
                        for (k1 = 1; k1 <= kPntProf; k1++)
                        {
                            xPntProf[k1] = PntInFile.ReadDouble();
                            yPntProf[k1] = PntInFile.ReadDouble();
                        }
                    }
                    kPntSign = PntInFile.ReadInt32();
                    if (kPntSign > 0)
                    {
                        for (k1 = 1; k1 <= kPntSign; k1++)
                        {
                            nPntSign[k1] = PntInFile.ReadInt32();
                            xPntSign[k1] = PntInFile.ReadDouble();
                            yPntSign[k1] = PntInFile.ReadDouble();
                        }
                    }
                    kPntSide = PntInFile.ReadInt32();
                    if (kPntSide > 0)
                    {
                        for (k1 = 1; k1 <= kPntSide; k1++)
                        {
                            xPntSide[k1] = PntInFile.ReadDouble();
                            yPntSide[k1] = PntInFile.ReadDouble();
                        }
                    }
                    kPointLine = PntInFile.ReadInt32();
                    if (kPointLine > 0)
                    {
                        for (k1 = 1; k1 <= kPointLine; k1++)
                        {
                            xPointLake[k1] = PntInFile.ReadDouble();
                            yPointLake[k1] = PntInFile.ReadDouble();
                        }
                    }
                    nLineSide = PntInFile.ReadInt32();//Количество бортовых линий
                    if (nLineSide > 0)
                    {
                        for (k2 = 1; k2 <= nLineSide; k2++)
                        {
                            // The two values are used as an inclusive index range into xr and yr:
                            // kr1 = 1, kr2 = 3 reads three points.
                            kr1[k2] = PntInFile.ReadInt32();
                            kr2[k2] = PntInFile.ReadInt32();//Количество точек одной бортовой линии
                            m1 = kr1[k2]; m2 = kr2[k2];
                            for (j = m1; j <= m2; j++)
                            {
                                xr[j] = PntInFile.ReadDouble(); yr[j] = PntInFile.ReadDouble();
                            }
                        }
                    }
                    k1 = 0;
                    // Names match in either order, as in LineSideDelete.
                    if (sName1 == stName1 && sName2 == stName2)
                    {
                        k1++;
                    }
                    if (k1 == 0 && sName2 == stName1 && sName1 == stName2)
                    {
                        k1++;
                    }
                    if (k1 > 0)
                    {
                        // If several records match, kIzm keeps the last position, and no matching
                        // record is copied here.
                        kIzm = i;
                    }
                    else if (k1 == 0)
                    {
                        // Non-matching records go to the temporary file unchanged and without a
                        // leading count, since the final count is known only later.
                        m++;
                        OutIstAdd.Write(stName1);
                        OutIstAdd.Write(stName2);
                        OutIstAdd.Write(kPntProf);
                        if (kPntProf > 0)
                        {
                            for (k1 = 1; k1 <= kPntProf; k1++)
                            {
                                OutIstAdd.Write(xPntProf[k1]);
                                OutIstAdd.Write(yPntProf[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSign);
                        if (kPntSign > 0)
                        {
                            for (k1 = 1; k1 <= kPntSign; k1++)
                            {
                                OutIstAdd.Write(nPntSign[k1]);
                                OutIstAdd.Write(xPntSign[k1]);
                                OutIstAdd.Write(yPntSign[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSide);
                        if (kPntSide > 0)
                        {
                            for (k1 = 1; k1 <= kPntSide; k1++)
                            {
                                OutIstAdd.Write(xPntSide[k1]);
                                OutIstAdd.Write(yPntSide[k1]);
                            }
                        }
                        OutIstAdd.Write(kPointLine);
                        if (kPointLine > 0)
                        {
                            for (k1 = 1; k1 <= kPointLine; k1++)
                            {
                                OutIstAdd.Write(xPointLake[k1]);
                                OutIstAdd.Write(yPointLake[k1]);
                            }
                        }
                        OutIstAdd.Write(nLineSide);
                        if (nLineSide > 0)
                        {//Количество бортовых линий
                            for (k2 = 1; k2 <= nLineSide; k2++)
                            {
                                OutIstAdd.Write(kr1[k2]);
                                OutIstAdd.Write(kr2[k2]);
                                m1 = kr1[k2]; m2 = kr2[k2];
                                for (j = m1; j <= m2; j++)
                                {//Цикл вывода точек в одной бортовой линии
                                    OutIstAdd.Write(xr[j]);
                                    OutIstAdd.Write(yr[j]);
                                }
                            }
                        }
                    }

                }
                filePnt.Close();
                PntInFile.Close();
                nLineSide = 0;
                stName1 = stName2 = "";

                //Проект считан, бортовая линия для удаления найдена и она под номером kIzm

                if (kIzm > 0)
                {
                    // The buffers now hold the last record of the file, so the file is read again
                    // from the start through record kIzm to recover the matched record.
                    System.IO.FileStream fileIzm = new System.IO.FileStream(fProfSide, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.IO.BinaryReader IzmInFile = new System.IO.BinaryReader(fileIzm);
                    // The count is read again only to move past the header.
                    kt1 = IzmInFile.ReadInt32();
                    for (i = 1; i <= kIzm; i++)
                    {
                        stName1 = IzmInFile.ReadString();
                        stName2 = IzmInFile.ReadString();
                        kPntProf = IzmInFile.ReadInt32();
                        if (kPntProf > 0)
                        {
                            for (k1 = 1; k1 <= kPntProf; k1++)
                            {
                                xPntProf[k1] = IzmInFile.ReadDouble();
                                yPntProf[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        kPntSign = IzmInFile.ReadInt32();
                        if (kPntSign > 0)
                        {
                            for (k1 = 1; k1 <= kPntSign; k1++)
                            {
                                nPntSign[k1] = IzmInFile.ReadInt32();
                                xPntSign[k1] = IzmInFile.ReadDouble();
                                yPntSign[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        kPntSide = IzmInFile.ReadInt32();
                        if (kPntSide > 0)
                        {
                            for (k1 = 1; k1 <= kPntSide; k1++)
                            {
                                xPntSide[k1] = IzmInFile.ReadDouble();
                                yPntSide[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        kPointLine = IzmInFile.ReadInt32();
                        if (kPointLine > 0)
                        {
                            for (k1 = 1; k1 <= kPointLine; k1++)
                            {
                                xPointLake[k1] = IzmInFile.ReadDouble();
                                yPointLake[k1] = IzmInFile.ReadDouble();
                            }
                        }
                        nLineSide = IzmInFile.ReadInt32();
                        if (nLineSide > 0)
                        {
                            for (k2 = 1; k2 <= nLineSide; k2++)
                            {
                                kr1[k2] = IzmInFile.ReadInt32();
                                kr2[k2] = IzmInFile.ReadInt32();
                                m1 = kr1[k2]; m2 = kr2[k2];
                                for (j = m1; j <= m2; j++)
                                {
                                    xr[j] = IzmInFile.ReadDouble(); yr[j] = IzmInFile.ReadDouble();
                                }
                            }
                        }
                    }
                    fileIzm.Close();
                    IzmInFile.Close();

                    // nLineSide, kr1, kr2, xr and yr now describe the matched record's border
                    // lines.
                    if (nLineSide >= 0)
                    {
                        // The edited record is appended after the copied ones, so it becomes the
                        // last record of the rewritten file.
                        m++;
                        OutIstAdd.Write(stName1);
                        OutIstAdd.Write(stName2);
                        OutIstAdd.Write(kPntProf);
                        if (kPntProf > 0)
                        {
                            for (k1 = 1; k1 <= kPntProf; k1++)
                            {
                                OutIstAdd.Write(xPntProf[k1]);
                                OutIstAdd.Write(yPntProf[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSign);
                        if (kPntSign > 0)
                        {
                            for (k1 = 1; k1 <= kPntSign; k1++)
                            {
                                OutIstAdd.Write(nPntSign[k1]);
                                OutIstAdd.Write(xPntSign[k1]);
                                OutIstAdd.Write(yPntSign[k1]);
                            }
                        }
                        OutIstAdd.Write(kPntSide);
                        if (kPntSide > 0)
                        {
                            for (k1 = 1; k1 <= kPntSide; k1++)
                            {
                                OutIstAdd.Write(xPntSide[k1]);
                                OutIstAdd.Write(yPntSide[k1]);
                            }
                        }
                        OutIstAdd.Write(kPointLine);
                        if (kPointLine > 0)
                        {
                            for (k1 = 1; k1 <= kPointLine; k1++)
                            {
                                OutIstAdd.Write(xPointLake[k1]);
                                OutIstAdd.Write(yPointLake[k1]);
                            }
                        }

                        // The nearest-line search starts with 9999999.0 as an upper bound; a
                        // segment replaces the current best only with a strictly smaller distance.
                        mDist = 9999999.0;
                        // kNpoint stays 0 when no segment qualifies, and then every line is kept.
                        kNpoint = 0;
                        for (j = 1; j <= nLineSide; j++)
                        {
                            m1 = kr1[j];
                            m2 = kr2[j];
                            for (k1 = m1 + 1; k1 <= m2; k1++)
                            {
                                // Only segments for which DistPnt returns a positive flag in k2
                                // take part; their distance comes back in mmDist.
                                BorderPointMerger.DistPnt(xSel, ySel, xr[k1 - 1], yr[k1 - 1], xr[k1], yr[k1], out mmDist, out k2, out dDist, out sAlf);
                                if (k2 > 0)
                                {
                                    if (mDist > mmDist)
                                    {
                                        mDist = mmDist;
                                        kNpoint = j;
                                    }
                                }
                            }
                        }
                        //Удаление бортовой линии kNpoint
                        kPnt = 0; kLineSide = 0;
                        // Surviving lines are packed contiguously into xSideLine and ySideLine,
                        // and krr keeps their point counts.
                        for (j = 1; j <= nLineSide; j++)
                        {
                            if (j != kNpoint)
                            {
                                m1 = kr1[j];
                                m2 = kr2[j];
                                k1 = 0;
                                for (k2 = m1; k2 <= m2; k2++)
                                {
                                    kPnt++;
                                    k1++;
                                    xSideLine[kPnt] = xr[k2];
                                    ySideLine[kPnt] = yr[k2];
                                }
                                kLineSide = kLineSide + 1;
                                krr[kLineSide] = k1;
                            }
                        }
                        OutIstAdd.Write(kLineSide);
                        if (kLineSide > 0)
                        {
                            // New ranges follow from the counts: survivors of 4 and 2 points get
                            // 1..4 and 5..6.
                            kSide1[1] = 1;
                            kSide2[1] = krr[1];
                            if (kLineSide > 1)
                            {
                                for (k2 = 2; k2 <= kLineSide; k2++)
                                {
                                    kSide1[k2] = kSide2[k2 - 1] + 1;
                                    kSide2[k2] = kSide2[k2 - 1] + krr[k2];
                                }
                            }
                            // Each surviving line is written as its new start, its new end and its
                            // points.
                            for (k2 = 1; k2 <= kLineSide; k2++)
                            {
                                OutIstAdd.Write(kSide1[k2]);
                                OutIstAdd.Write(kSide2[k2]);
                                m1 = kSide1[k2];
                                m2 = kSide2[k2];
                                for (j = m1; j <= m2; j++)
                                {
                                    OutIstAdd.Write(xSideLine[j]);
                                    OutIstAdd.Write(ySideLine[j]);
                                }
                            }
                        }
                    }
                }
                // Closing the writer flushes the temporary file before it is reopened for reading.
                fileOutAdd.Close();
                OutIstAdd.Close();


                // m counts the unmatched records plus the edited one when there was a match.
                kt1 = m;//Сохраняем количество профилей
                //Записываем считанный  обратно из файла временного в первоначальный

                System.IO.FileStream fileInAdd = new System.IO.FileStream(fileAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader inInAdd = new System.IO.BinaryReader(fileInAdd);
                if (System.IO.File.Exists(fProfSide))
                {
                    System.IO.File.Delete(fProfSide);
                }
                System.IO.FileStream OutInPnt = new System.IO.FileStream(fProfSide, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter OutPntInAdd = new System.IO.BinaryWriter(OutInPnt);
                OutPntInAdd.Write(kt1);
                // Each record is read from the temporary file and written unchanged to the
                // recreated original.
                for (i = 1; i <= kt1; i++)
                {
                    // sName1 and sName2 are value parameters reused as buffers, so the caller's
                    // strings are unaffected.
                    sName1 = inInAdd.ReadString();
                    sName2 = inInAdd.ReadString();
                    kPntProf = inInAdd.ReadInt32();
                    if (kPntProf > 0)
                    {
                        for (k1 = 1; k1 <= kPntProf; k1++)
                        {
                            xPntProf[k1] = inInAdd.ReadDouble();
                            yPntProf[k1] = inInAdd.ReadDouble();
                        }
                    }
                    kPntSign = inInAdd.ReadInt32();
                    if (kPntSign > 0)
                    {
                        for (k1 = 1; k1 <= kPntSign; k1++)
                        {
                            nPntSign[k1] = inInAdd.ReadInt32();
                            xPntSign[k1] = inInAdd.ReadDouble();
                            yPntSign[k1] = inInAdd.ReadDouble();
                        }
                    }
                    kPntSide = inInAdd.ReadInt32();
                    if (kPntSide > 0)
                    {
                        for (k1 = 1; k1 <= kPntSide; k1++)
                        {
                            xPntSide[k1] = inInAdd.ReadDouble();
                            yPntSide[k1] = inInAdd.ReadDouble();
                        }
                    }
                    kPointLine = inInAdd.ReadInt32();
                    if (kPointLine > 0)
                    {
                        for (k1 = 1; k1 <= kPointLine; k1++)
                        {
                            xPointLake[k1] = inInAdd.ReadDouble();
                            yPointLake[k1] = inInAdd.ReadDouble();
                        }
                    }
                    OutPntInAdd.Write(sName1);
                    OutPntInAdd.Write(sName2);
                    OutPntInAdd.Write(kPntProf);
                    if (kPntProf > 0)
                    {
                        for (k1 = 1; k1 <= kPntProf; k1++)
                        {
                            OutPntInAdd.Write(xPntProf[k1]);
                            OutPntInAdd.Write(yPntProf[k1]);
                        }
                    }
                    OutPntInAdd.Write(kPntSign);
                    if (kPntSign > 0)
                    {
                        for (k1 = 1; k1 <= kPntSign; k1++)
                        {
                            OutPntInAdd.Write(nPntSign[k1]);
                            OutPntInAdd.Write(xPntSign[k1]);
                            OutPntInAdd.Write(yPntSign[k1]);
                        }
                    }
                    OutPntInAdd.Write(kPntSide);
                    if (kPntSide > 0)
                    {
                        for (k1 = 1; k1 <= kPntSide; k1++)
                        {
                            OutPntInAdd.Write(xPntSide[k1]);
                            OutPntInAdd.Write(yPntSide[k1]);
                        }
                    }
                    OutPntInAdd.Write(kPointLine);
                    if (kPointLine > 0)
                    {
                        for (k1 = 1; k1 <= kPointLine; k1++)
                        {
                            OutPntInAdd.Write(xPointLake[k1]);
                            OutPntInAdd.Write(yPointLake[k1]);
                        }
                    }
                    // Line ranges are copied as stored; kLineSide, kSide1 and kSide2 are left
                    // holding the last record's values for the caller.
                    kLineSide = inInAdd.ReadInt32();
                    OutPntInAdd.Write(kLineSide);
                    if (kLineSide > 0)
                    {//Количество бортовых линий
                        for (k2 = 1; k2 <= kLineSide; k2++)
                        {
                            kSide1[k2] = inInAdd.ReadInt32();
                            kSide2[k2] = inInAdd.ReadInt32();
                            OutPntInAdd.Write(kSide1[k2]);
                            OutPntInAdd.Write(kSide2[k2]);//Количество точек одной бортовой линии
                            m1 = kSide1[k2]; m2 = kSide2[k2];
                            for (j = m1; j <= m2; j++)
                            {
                                xSideLine[j] = inInAdd.ReadDouble();
                                ySideLine[j] = inInAdd.ReadDouble();
                                OutPntInAdd.Write(xSideLine[j]);
                                OutPntInAdd.Write(ySideLine[j]);
                            }
                        }
                    }
                }
                // The temporary file is left on disk; the next call deletes it before reuse.
                fileInAdd.Close();
                inInAdd.Close();
                OutInPnt.Close();
                OutPntInAdd.Close();
            }
        }
    }
}
