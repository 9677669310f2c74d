/*
 * Saves the class's shared survey arrays to binary files, reads them back, and draws point sets on
 * a form. Each KeepLoad method takes iParam 1 to write its counts and arrays with BinaryWriter and
 * 2 to read them back with BinaryReader in the same field order, so the writing and reading halves
 * of a method must be changed together. KeepLoadArchive appends one named object per save call.
 * When loading, it reads the objects one after another into the same arrays and rebuilds the
 * isoline and section files from each object's last two blocks. ContoursInput reads a file with
 * that isoline and section record layout. PointsDraw turns point coordinates into window pixels
 * and paints markers, layer symbols, and name or elevation labels.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;                           //for Files
using System.Runtime.InteropServices;      // for DllImport
using System.Xml;                          //using Net Schema
using System.Globalization;                //for CultureInfo

namespace MyMining
{
    public partial class MyClass
    {
        //Точки сетки  Keeping PointsGrid
        public void KeepLoadPntGrid(int iParam)
        {
            // Mode 1 writes the grid points and mode 2 reads them; any other iParam does nothing.
            // Both halves use one layout: an Int32 count, then for each index from 0 to the count
            // inclusive a string name, three doubles and an Int32. A count of 3 therefore stores
            // four records.
            if (iParam == 1)   // save to file
            {
                // A count below 1 returns before the delete, so an existing file from an earlier
                // save is kept rather than emptied.
                if (kPntGrid < 1)
                {
                    return;
                }    
                // Deleting first lets the CreateNew mode below succeed, because CreateNew throws
                // when the file already exists.
                if (File.Exists(fPntGrid))
                {
                    File.Delete(fPntGrid);
                }
                FileStream fs = new FileStream(fPntGrid, FileMode.CreateNew);
                //Создаем бинарный файл для точек
                BinaryWriter w = new BinaryWriter(fs);
                // The count goes first because the reader needs it to know how many records
                // follow.
                w.Write(kPntGrid);
                //Запись координат точек
                for (int i = 0; i <= kPntGrid; i++)
                {
                    w.Write(nameGrid[i]);
                    w.Write(xPntGrid[i]);
                    w.Write(yPntGrid[i]);
                    w.Write(dzGrid[i]);
                    w.Write(nGrid[i]);
                }
                // Closing the writer flushes its buffered data to the file before the stream
                // itself is closed.
                w.Close();
                fs.Close();
            } //iParam==1
            if (iParam == 2)   //read from files to arrays
            {
                // The count is cleared before the existence check, so a missing file gives zero
                // points while the arrays keep their old contents.
                kPntGrid = 0;
                if (File.Exists(fPntGrid))
                {
                    FileStream fs = new FileStream(fPntGrid, FileMode.Open, FileAccess.Read);
                    BinaryReader r = new BinaryReader(fs);
                    //Если существует файл с координатами точек
                    kPntGrid = r.ReadInt32();
                    // Reads indices 0 to kPntGrid inclusive to match the writer. The arrays need
                    // at least kPntGrid + 1 elements, or an IndexOutOfRangeException is thrown,
                    // and a truncated file throws EndOfStreamException; neither is caught here.
                    for (int i = 0; i <= kPntGrid; i++)
                    {
                       nameGrid[i] = r.ReadString();
                       xPntGrid[i] = r.ReadDouble();
                       yPntGrid[i] = r.ReadDouble();
                       dzGrid[i] = r.ReadDouble();
                       nGrid[i] = r.ReadInt32();
                    }
                    r.Close();
                    fs.Close();
                } //File.Exists
            } //iParam==2
        }  //KeepLoadPntGrid

        public void ContoursInput(string fCurContour, out double hSect, out int kCavei)
        {
            // The out values are set before anything else, so the caller gets 0 and 0.0 when the
            // file is missing.
            kCavei = 0;
            hSect = 0.0;
            if (File.Exists(fCurContour))
            {
      FileStream fs = new FileStream(fCurContour, FileMode.Open, FileAccess.Read);
      BinaryReader r = new BinaryReader(fs);
      try
      {
            // Layout: a double and an Int32 item count, then per item a point block, four doubles,
            // two Int32 values and a second point block. This is the same record shape
            // KeepLoadArchive writes into the isoline and section files.
            hSect = r.ReadDouble();
            kCavei = r.ReadInt32();
            int kk;
            // Items are counted from 1, so kCavei 2 reads two items and kCavei 0 or less reads
            // none.
            for (int k = 1; k <= kCavei; k++)
            {
            kk = r.ReadInt32();
            // Each point block holds kk + 1 pairs at indices 0 to kk. They overwrite xAdd and yAdd
            // from index 0, so after the loop only the last block read remains there.
            for (int i = 0; i <= kk; i++)
            {
            xAdd[i] = r.ReadDouble();
            yAdd[i] = r.ReadDouble();
            } //i
            // These four doubles and two Int32 values are read only to move the stream to the next
            // point block; their values are discarded.
            r.ReadDouble();
            r.ReadDouble();
            r.ReadDouble();
            r.ReadDouble();
            r.ReadInt32();
            r.ReadInt32();
            // The second block reuses kk and the same arrays, replacing the points just read.
            kk = r.ReadInt32();
            for (int i = 0; i <= kk; i++)
            {
            xAdd[i] = r.ReadDouble();
            yAdd[i] = r.ReadDouble();
            } //i
            } // for (int k = 1;
      }
      catch (Exception ex)
      {
            // On a failed read, such as EndOfStreamException on a short file, the message is
            // printed and hSect and kCavei keep whatever was read before the failure.
            Console.WriteLine("The Read operation failed as expected.");
      }
      finally
      {
            // Runs whether or not reading failed, so the file handle is always released.
            r.Close();
            fs.Close();
      }
            }
        }  //void ContoursInput

        //Регулярная сеть Keeping RegularGrid
        public void KeepLoadTinGrid(int iParam)
        {
            // Same scheme as the grid points, but the vertices are 1-based: an Int32 count, then
            // count triples of doubles at indices 1 to count. Index 0 is neither written nor read.
            if (iParam == 1)   // save to file
            {
                // Networks with fewer than 4 vertices are not saved, and any earlier file stays in
                // place.
                if (kTinGrid < 4)
                {
                    return;
                }
                if (File.Exists(fTinGrid))
                {
                    File.Delete(fTinGrid);
                }
                FileStream fs = new FileStream(fTinGrid, FileMode.CreateNew);
                //Создаем бинарный файл для сети
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(kTinGrid);
                //Запись координат вершин сети
                for (int i = 1; i <= kTinGrid; i++)
                {
                    w.Write(xTinGrid[i]);
                    w.Write(yTinGrid[i]);
                    w.Write(zTinGrid[i]);
                }
                w.Close();
                fs.Close();
            } //iParam==1
            if (iParam == 2)   //read from files to arrays
            {
                // Cleared first so that a missing file yields an empty network.
                kTinGrid = 0;
                if (File.Exists(fTinGrid))
                {
                    FileStream fs = new FileStream(fTinGrid, FileMode.Open, FileAccess.Read);
                    BinaryReader r = new BinaryReader(fs);
                    //Если существует файл с координатами вершин сети
                    kTinGrid = r.ReadInt32();
                    // Example: a stored count of 5 reads 15 doubles into indices 1 to 5.
                    for (int i = 1; i <= kTinGrid; i++)
                    {
                       xTinGrid[i] = r.ReadDouble();
                       yTinGrid[i] = r.ReadDouble();
                       zTinGrid[i] = r.ReadDouble();
                    }
                    r.Close();
                    fs.Close();
                } //File.Exists
            } //iParam==2
        }  //KeepLoadTinGrid

        //Точки перепечатки Keeping PointsMerge
        public void KeepLoadPntMerge(int iParam)
        {
            // Same layout as KeepLoadPntGrid, but the third double comes from zPntMerge and the
            // file is fMergePnt. Records run from index 0 to kPntMerge inclusive.
            if (iParam == 1)   // save to file
            {
                // A count below 1 saves nothing and leaves any existing file as it was.
                if (kPntMerge < 1)
                {
                    return;
                }
                if (File.Exists(fMergePnt))
                {
                    File.Delete(fMergePnt);
                }
                FileStream fs = new FileStream(fMergePnt, FileMode.CreateNew);
                //Создаем бинарный файл для точек
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(kPntMerge);
                //Запись координат точек
                for (int i = 0; i <= kPntMerge; i++)
                {
                    w.Write(nameMerge[i]);
                    w.Write(xPntMerge[i]);
                    w.Write(yPntMerge[i]);
                    w.Write(zPntMerge[i]);
                    w.Write(nMerge[i]);
                }
                w.Close();
                fs.Close();
            } //iParam==1
            if (iParam == 2)   //read from files to arrays
            {
                // A missing file leaves kPntMerge at 0.
                kPntMerge = 0;
                if (File.Exists(fMergePnt))
                {
                    FileStream fs = new FileStream(fMergePnt, FileMode.Open, FileAccess.Read);
                    BinaryReader r = new BinaryReader(fs);
                    //Если существует файл с координатами точек
                    kPntMerge = r.ReadInt32();
                    for (int i = 0; i <= kPntMerge; i++)
                    {
                       nameMerge[i] = r.ReadString();
                       xPntMerge[i] = r.ReadDouble();
                       yPntMerge[i] = r.ReadDouble();
                       zPntMerge[i] = r.ReadDouble();
                       nMerge[i] = r.ReadInt32();
                    }
                    r.Close();
                    fs.Close();
                } //File.Exists
            } //iParam==2
        }  //KeepLoadPntMerge

        //Регулярная сеть Keeping Tin for Merge
        public void KeepLoadTinMerge(int iParam)
        {
            // Same 1-based triple layout as KeepLoadTinGrid, using the merge arrays and fMergeTin.
            if (iParam == 1)   // save to file
            {
                // Below 4 vertices nothing is saved, and the previous file is kept.
                if (kTinMerge < 4)
                {
                    return;
                }
                if (File.Exists(fMergeTin))
                {
                    File.Delete(fMergeTin);
                }
                FileStream fs = new FileStream(fMergeTin, FileMode.CreateNew);
                //Создаем бинарный файл для сети
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(kTinMerge);
                //Запись координат вершин сети
                for (int i = 1; i <= kTinMerge; i++)
                {
                    w.Write(xTinMerge[i]);
                    w.Write(yTinMerge[i]);
                    w.Write(zTinMerge[i]);
                }
                w.Close();
                fs.Close();
            } //iParam==1
            if (iParam == 2)   //read from files to arrays
            {
                // Cleared before the check, so a missing file means no vertices.
                kTinMerge = 0;
                if (File.Exists(fMergeTin))
                {
                    FileStream fs = new FileStream(fMergeTin, FileMode.Open, FileAccess.Read);
                    BinaryReader r = new BinaryReader(fs);
                    //Если существует файл с координатами вершин сети
                    kTinMerge = r.ReadInt32();
                    for (int i = 1; i <= kTinMerge; i++)
                    {
                       xTinMerge[i] = r.ReadDouble();
                       yTinMerge[i] = r.ReadDouble();
                       zTinMerge[i] = r.ReadDouble();
                    }
                    r.Close();
                    fs.Close();
                } //File.Exists
            } //iParam==2
        }  //KeepLoadTinMerge

        //Keeping Archive for OffLine work
        public void KeepLoadArchive(int iParam, ref string sNameArch, ref int kBorder, ref int kBordOper,
                            ref double shagGrid, ref int kPntGrid, ref int kTinGrid, 
                            ref int kPntMerge, ref int kTinMerge, ref int kLine, string fArchMinin,
                            ref double sRel, ref int kIzoline, string fileIzoline,
                            ref double sSech, ref int kHoriz, string fileHorizontal,
                            ref int numLoad)
        {
            // Scratch values that hold one record's fields while the record is copied between the
            // side files and the archive.
            int  kLin1, kLin2, kk, nLin;
            double Azim, D, Hprj, lnDepth;
            // kArchive is the class's object counter. It is reset in both modes and counts objects
            // only while loading.
            kArchive = 0;

            // Saving appends one object in this order: name, shagGrid, sRel, sSech, then
            // count-prefixed blocks for the border, operating border, grid points, grid network,
            // merge points, merge network and lines, and finally the isoline and section blocks.
            // The ref parameters named like class members, such as kPntGrid and kTinGrid, hide
            // those members here. The counts therefore come from the caller's arguments while the
            // arrays are the class's own.
            if (iParam == 1)   // save to file
            {
                // Append creates the file when it is missing and otherwise writes after the
                // existing objects, so two save calls store two objects that the loader reads in
                // that order.
                FileStream fs = new FileStream(fArchMinin, FileMode.Append);
                //Создаем бинарный файл для присоединения
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(sNameArch);
                w.Write(shagGrid);
                w.Write(sRel);
                w.Write(sSech);

                w.Write(kBorder);
                // A zero or negative count writes only the count. A positive one writes points 0
                // to kBorder inclusive, so kBorder 4 writes five x,y pairs.
                if (kBorder > 0)
                {
                    for (int i = 0; i <= kBorder; i++)
                    {
                        w.Write(xBorder[i]);
                        w.Write(yBorder[i]);
                    }
                }  //kBorder>0

                w.Write(kBordOper);
                if (kBordOper > 0)
                {
                    for (int i = 0; i <= kBordOper; i++)
                    {
                        w.Write(xBordOper[i]);
                        w.Write(yBordOper[i]);
                    }
                }  //kBordOper>0

                // Point blocks are guarded by count > 0, so a count of 0 stores no record at index
                // 0, and the loader uses the same test.
                w.Write(kPntGrid);
                if (kPntGrid > 0)
                {
                    for (int i = 0; i <= kPntGrid; i++)
                    {
                        w.Write(nameGrid[i]);
                        w.Write(xPntGrid[i]);
                        w.Write(yPntGrid[i]);
                        w.Write(dzGrid[i]);
                        w.Write(nGrid[i]);
                    }
                }  //kPntGrid>0

                w.Write(kTinGrid);
                if (kTinGrid > 0)
                {
                    // Networks are 1-based here, as in KeepLoadTinGrid, unlike the 0-based point
                    // blocks above.
                    for (int i = 1; i <= kTinGrid; i++)
                    {
                         w.Write(xTinGrid[i]);
                         w.Write(yTinGrid[i]);
                         w.Write(zTinGrid[i]);
                    }
                }  //kTinGrid>0

                w.Write(kPntMerge);
                if (kPntMerge > 0)
                {
                    for (int i = 0; i <= kPntMerge; i++)
                    {
                        w.Write(nameMerge[i]);
                        w.Write(xPntMerge[i]);
                        w.Write(yPntMerge[i]);
                        w.Write(zPntMerge[i]);
                        w.Write(nMerge[i]);
                    }
                }  //kPntMerge>0

                w.Write(kTinMerge);
                if (kTinMerge > 0)
                {
                    for (int i = 1; i <= kTinMerge; i++)
                    {
                       w.Write(xTinMerge[i]);
                       w.Write(yTinMerge[i]);
                       w.Write(zTinMerge[i]);
                    }
                }  //kTinMerge>0

                w.Write(kLine);
                if (kLine > 0)
                {
                    // Each line writes its attributes nLineCode through yRadLine, then its
                    // LineStart and LineEnd, then the points between them inclusive. The points
                    // sit in the shared LineX, LineY and LineZ arrays, so LineStart 5 and LineEnd
                    // 8 writes points 5 to 8, which is four records of a name and three doubles.
                    for (nLin = 1; nLin <= kLine; nLin++)
                    {
                        w.Write(nLineCode[nLin]);
                        w.Write(nLongRad[nLin]);
                        w.Write(sWidLine[nLin]);
                        w.Write(dstLine[nLin]);
                        w.Write(rRadLine[nLin]);
                        w.Write(xRadLine[nLin]);
                        w.Write(yRadLine[nLin]);
                        w.Write(LineStart[nLin]);
                        w.Write(LineEnd[nLin]);
                        kLin1 = LineStart[nLin];
                        kLin2 = LineEnd[nLin];
                        for (int i = kLin1; i <= kLin2; i++)
                        {
                            w.Write(nameLin[i]);
                            w.Write(LineX[i]);
                            w.Write(LineY[i]);
                            w.Write(LineZ[i]);
                        }
                    }
                }  //kLine>0

                //Изолинии
                if (File.Exists(fileIzoline))
                {
      // The isoline file is copied field by field. Its sRel and kIzoline replace the caller's ref
      // values, so after saving the caller sees what the file held, even though the header already
      // stored the caller's earlier sRel.
      FileStream fr = new FileStream(fileIzoline, FileMode.Open, FileAccess.Read);
      BinaryReader r = new BinaryReader(fr);
      try
      {
                sRel = r.ReadDouble();
                kIzoline = r.ReadInt32();
                w.Write(sRel);
                w.Write(kIzoline);
                // Each isoline record has kk and kk + 1 x,y pairs, four doubles, two Int32 values,
                // then another count and its count + 1 pairs. The same order is written to the
                // archive and read back by the loader.
                if (kIzoline > 0)
                {
                    for (nLin = 1; nLin <= kIzoline; nLin++)
                    {
                        kk = r.ReadInt32();
                        for (int i = 0; i <= kk; i++)
                        {
                            LinePointX[i] = r.ReadDouble();
                            LinePointY[i] = r.ReadDouble();
                        }
                        // The points are read into LinePointX and LinePointY before being written,
                        // so those class arrays are overwritten with this record's points.
                        w.Write(kk);
                        for (int i = 0; i <= kk; i++)
                        {
                            w.Write(LinePointX[i]);
                            w.Write(LinePointY[i]);
                        }
                        Azim = r.ReadDouble();
                        D = r.ReadDouble();
                        Hprj = r.ReadDouble();
                        lnDepth = r.ReadDouble();
                        kLin1 = r.ReadInt32();
                        kLin2 = r.ReadInt32();
                        kk = r.ReadInt32();
                        w.Write(Azim);
                        w.Write(D);
                        w.Write(Hprj);
                        w.Write(lnDepth);
                        w.Write(kLin1);
                        w.Write(kLin2);
                        w.Write(kk);
                        for (int i = 0; i <= kk; i++)
                        {
                            // xOut and yOut are overwritten the same way, so after saving they
                            // hold the last record's second block.
                            xOut[i] = r.ReadDouble();
                            yOut[i] = r.ReadDouble();
                        }
                        for (int i = 0; i <= kk; i++)
                        {
                            w.Write(xOut[i]);
                            w.Write(yOut[i]);
                        }
                    }
                }  //kIzoline > 0
      }
      catch (Exception ex)
      {
            // After a read failure the message is printed and saving continues with the section
            // block.
            Console.WriteLine("The Read operation failed as expected.");
      }
      finally
      {
            r.Close();
            fr.Close();
      }
                }  // File.Exists(fileIzoline)
                else { w.Write(sRel); w.Write(0); }   // an empty block: the reader reads both blocks

                //Геологические сечения
                if (File.Exists(fileHorizontal))
                {
      // Copied the same way as the isolines; sSech and kHoriz take the file's values and are
      // returned to the caller.
      FileStream fr = new FileStream(fileHorizontal, FileMode.Open, FileAccess.Read);
      BinaryReader r = new BinaryReader(fr);
      try
      {
                sSech = r.ReadDouble();
                kHoriz = r.ReadInt32();
                w.Write(sSech);
                w.Write(kHoriz);
                if (kHoriz > 0)
                {
                    for (nLin = 1; nLin <= kHoriz; nLin++)
                    {
                        kk = r.ReadInt32();
                        for (int i = 0; i <= kk; i++)
                        {
                            LinePointX[i] = r.ReadDouble();
                            LinePointY[i] = r.ReadDouble();
                        }
                        w.Write(kk);
                        for (int i = 0; i <= kk; i++)
                        {
                            w.Write(LinePointX[i]);
                            w.Write(LinePointY[i]);
                        }
                        Azim = r.ReadDouble();
                        D = r.ReadDouble();
                        Hprj = r.ReadDouble();
                        lnDepth = r.ReadDouble();
                        kLin1 = r.ReadInt32();
                        kLin2 = r.ReadInt32();
                        kk = r.ReadInt32();
                        w.Write(Azim);
                        w.Write(D);
                        w.Write(Hprj);
                        w.Write(lnDepth);
                        w.Write(kLin1);
                        w.Write(kLin2);
                        // Here kk is written after the points are read instead of before, but the
                        // fields still reach the archive in the same order as in the isoline
                        // block.
                        for (int i = 0; i <= kk; i++)
                        {
                            xOut[i] = r.ReadDouble();
                            yOut[i] = r.ReadDouble();
                        }
                        w.Write(kk);
                        for (int i = 0; i <= kk; i++)
                        {
                            w.Write(xOut[i]);
                            w.Write(yOut[i]);
                        }
                    }
                }  //kHoriz > 0
      }
      catch (Exception ex)
      {
            Console.WriteLine("The Read operation failed as expected.");
      }
      finally
      {
            r.Close();
            fr.Close();
      }
                }  // File.Exists(fileHorizontal)
                else { w.Write(sSech); w.Write(0); }
                // Closing the writer flushes the appended object to the archive.
                w.Close();         //Применить к BinaryWiter
                fs.Close();        //Применить к FileStream
            } //iParam==1
            // Loading reads the objects in turn into the same class arrays and ref parameters, so
            // each object overwrites the previous one and only the last object read remains. Names
            // go to arcName at 1-based positions: after three objects, arcName[1] to arcName[3]
            // are set and kArchive is 3.
            if (iParam == 2)   //read from files to arrays
            {
                // These counts and scales are zeroed so that a missing archive leaves empty data.
                // kBorder, kBordOper, shagGrid and sNameArch keep the caller's values in that
                // case.
                kPntGrid = 0;
                kTinGrid = 0;
                kPntMerge = 0;
                kTinMerge = 0;
                kLine = 0;
                kIzoline = 0;
                kHoriz = 0;
                sRel = 0.0;
                sSech = 0.0;

                if (File.Exists(fArchMinin))
                {
                    FileStream fs = new FileStream(fArchMinin, FileMode.Open, FileAccess.Read);
                    //Открываем бинарный файл для архива
                    BinaryReader r = new BinaryReader(fs);
      try
      {
                //Считывание информации для каждого объекта
                while (r.PeekChar() != -1)
                {
                kArchive++;                        //Новый объект
                sNameArch = r.ReadString();        //Считать имя объекта
                // arcName needs a slot for every object read, so with numLoad 0 it must be as
                // large as the number of objects in the archive.
                arcName[kArchive] = sNameArch;
                shagGrid = r.ReadDouble();
                sRel = r.ReadDouble();
                sSech = r.ReadDouble();

                // The reads below must follow the save branch field for field. One extra or
                // missing read shifts every later value, including the following objects.
                kBorder = r.ReadInt32();
                if (kBorder > 0)
                {
                    for (int i = 0; i <= kBorder; i++)
                    {
                        xBorder[i] = r.ReadDouble();
                        yBorder[i] = r.ReadDouble();
                    }
                }
                kBordOper = r.ReadInt32();
                if (kBordOper > 0)
                {
                    for (int i = 0; i <= kBordOper; i++)
                    {
                        xBordOper[i] = r.ReadDouble();
                        yBordOper[i] = r.ReadDouble();
                    }
                }

                kPntGrid = r.ReadInt32();
                if (kPntGrid > 0)
                {
                    for (int i = 0; i <= kPntGrid; i++)
                    {
                        nameGrid[i] = r.ReadString();
                        xPntGrid[i] = r.ReadDouble();
                        yPntGrid[i] = r.ReadDouble();
                        dzGrid[i] = r.ReadDouble();
                        nGrid[i] = r.ReadInt32();
                    }
                }

                kTinGrid = r.ReadInt32();
                if (kTinGrid > 0)
                {
                    for (int i = 1; i <= kTinGrid; i++)
                    {
                        xTinGrid[i] = r.ReadDouble();
                        yTinGrid[i] = r.ReadDouble();
                        zTinGrid[i] = r.ReadDouble();
                    }
                }

                kPntMerge = r.ReadInt32();
                if (kPntMerge > 0)
                {
                    for (int i = 0; i <= kPntMerge; i++)
                    {
                        nameMerge[i] = r.ReadString();
                        xPntMerge[i] = r.ReadDouble();
                        yPntMerge[i] = r.ReadDouble();
                        zPntMerge[i] = r.ReadDouble();
                        nMerge[i] = r.ReadInt32();
                    }
                }

                kTinMerge = r.ReadInt32();
                if (kTinMerge > 0)
                {
                    for (int i = 1; i <= kTinMerge; i++)
                    {
                        xTinMerge[i] = r.ReadDouble();
                        yTinMerge[i] = r.ReadDouble();
                        zTinMerge[i] = r.ReadDouble();
                    }
                }

                kLine = r.ReadInt32();
                if (kLine > 0)
                {
                    for (nLin = 1; nLin <= kLine; nLin++)
                    {
                        nLineCode[nLin] = r.ReadInt32();
                        nLongRad[nLin] = r.ReadInt32();
                        sWidLine[nLin] = r.ReadDouble();
                        dstLine[nLin] = r.ReadDouble();
                        rRadLine[nLin] = r.ReadDouble();
                        xRadLine[nLin] = r.ReadDouble();
                        yRadLine[nLin] = r.ReadDouble();
                        LineStart[nLin] = r.ReadInt32();
                        LineEnd[nLin] = r.ReadInt32();
                        kLin1 = LineStart[nLin];
                        kLin2 = LineEnd[nLin];
                        // Points are read into LineX, LineY and LineZ at the stored indices, so
                        // every stored LineEnd must fit within those arrays.
                        for (int i = kLin1; i <= kLin2; i++)
                        {
                            nameLin[i] = r.ReadString();
                            LineX[i] = r.ReadDouble();
                            LineY[i] = r.ReadDouble();
                            LineZ[i] = r.ReadDouble();
                        }
                    }
                }

                // Создание файла с информацией об изолинии в поддиректории
      if (File.Exists(fileIzoline) == true)
      {
      // The isoline file is rebuilt for every object, so after loading it holds the block of the
      // last object read. A later save copies that block back into the archive.
      File.Delete(fileIzoline);
      }
      FileStream fcs1 = new FileStream(fileIzoline, FileMode.CreateNew);
      //Создаем бинарный файл для изолиний
      BinaryWriter w1 = new BinaryWriter(fcs1);

      try
      {
                // This block is the one the save branch wrote, either copied from the isoline file
                // or written as an sRel, 0 pair when the file did not exist.
                sRel = r.ReadDouble();
                kIzoline = r.ReadInt32();
                w1.Write(sRel);
                w1.Write(kIzoline);
                if (kIzoline > 0)
                {
                    for (nLin = 1; nLin <= kIzoline; nLin++)
                    {
                        kk = r.ReadInt32();
                        for (int i = 0; i <= kk; i++)
                        {
                            LinePointX[i] = r.ReadDouble();
                            LinePointY[i] = r.ReadDouble();
                        }
                        w1.Write(kk);
                        for (int i = 0; i <= kk; i++)
                        {
                            w1.Write(LinePointX[i]);
                            w1.Write(LinePointY[i]);
                        }
                        Azim = r.ReadDouble();
                        D = r.ReadDouble();
                        Hprj = r.ReadDouble();
                        lnDepth = r.ReadDouble();
                        kLin1 = r.ReadInt32();
                        kLin2 = r.ReadInt32();
                        w1.Write(Azim);
                        w1.Write(D);
                        w1.Write(Hprj);
                        w1.Write(lnDepth);
                        w1.Write(kLin1);
                        w1.Write(kLin2);
                        kk = r.ReadInt32();
                        for (int i = 0; i <= kk; i++)
                        {
                            xOut[i] = r.ReadDouble();
                            yOut[i] = r.ReadDouble();
                        }
                        w1.Write(kk);
                        for (int i = 0; i <= kk; i++)
                        {
                            w1.Write(xOut[i]);
                            w1.Write(yOut[i]);
                        }
                    }
                }
      }
      catch (Exception ex)
      {
            Console.WriteLine("The Read operation failed as expected.");
      }
      finally
      {
            // Closed even after a read failure, so whatever was copied before the failure stays in
            // the file and reading moves on to the section block.
            w1.Close();
            fcs1.Close();
      }

                // Создание файла с информацией о геологическом сечении
      if (File.Exists(fileHorizontal) == true)
      {
      // Rebuilt per object in the same way, so it ends up holding the last object's section block.
      File.Delete(fileHorizontal);
      }
      FileStream fcs2 = new FileStream(fileHorizontal, FileMode.CreateNew);
      //Создаем бинарный файл для геологического сечения
      BinaryWriter w2 = new BinaryWriter(fcs2);
      try
      {
                sSech = r.ReadDouble();
                kHoriz = r.ReadInt32();
                w2.Write(sSech);
                w2.Write(kHoriz);
                // No kHoriz > 0 test is needed here, because a count of 0 or less skips the loop
                // and the file then holds only sSech and the count.
                for (nLin = 1; nLin <= kHoriz; nLin++)
                {
                kk = r.ReadInt32();
                for (int i = 0; i <= kk; i++)
                {
                    LinePointX[i] = r.ReadDouble();
                    LinePointY[i] = r.ReadDouble();
                }
                w2.Write(kk);
                for (int i = 0; i <= kk; i++)
                {
                    w2.Write(LinePointX[i]);
                    w2.Write(LinePointY[i]);
                }
                Azim = r.ReadDouble();
                D = r.ReadDouble();
                Hprj = r.ReadDouble();
                lnDepth = r.ReadDouble();
                kLin1 = r.ReadInt32();
                kLin2 = r.ReadInt32();
                kk = r.ReadInt32();
                w2.Write(Azim);
                w2.Write(D);
                w2.Write(Hprj);
                w2.Write(lnDepth);
                w2.Write(kLin1);
                w2.Write(kLin2);
                for (int i = 0; i <= kk; i++)
                {
                    xOut[i] = r.ReadDouble();
                    yOut[i] = r.ReadDouble();
                }
                w2.Write(kk);
                for (int i = 0; i <= kk; i++)
                {
                    w2.Write(xOut[i]);
                    w2.Write(yOut[i]);
                }
                }
      }
      catch (Exception ex)
      {
            Console.WriteLine("The Read operation failed as expected.");
      }
      finally
      {
            w2.Close();
            fcs2.Close();
      }

                    // A numLoad above 0 stops after that object. numLoad 2 on a five-object
                    // archive leaves the arrays and side files holding object 2 and kArchive at 2.
                    // A numLoad of 0 or less, or one larger than the object count, reads to the
                    // end and keeps the last object.
                    if (numLoad > 0)
                    {
                        if (kArchive == numLoad) break;
                    }
          } //while (r.PeekChar() != -1)
      }
      catch (Exception ex)
      {
            // A failure outside the block copies, such as an archive that ends mid-object, ends
            // loading with the data read up to that point.
            Console.WriteLine("The Read operation failed as expected.");      }
      finally 
      { 
            // Releases the archive whether the loop ended normally, by numLoad, or by an
            // exception.
            r.Close();          
            fs.Close();
      }
                }  //File.Exists(fArchMinin)
            } //iParam==2
        }  //KeepLoadArchive

        //Keeping Cross Sections 
        public void KeepLoadCross(int iParam)
        {
            // Unlike the other methods, saving has no minimum count. The file is always rewritten
            // with kBorder, kTriang, kCrossSect, azCross and dCross, even when every count is
            // zero.
            if (iParam == 1)   // save to file
            {
                if (File.Exists(fileCross))
                {
                    File.Delete(fileCross);
                }
                FileStream fs = new FileStream(fileCross, FileMode.CreateNew);
                //Создаем бинарный файл для Cross-сечений
                BinaryWriter w = new BinaryWriter(fs);

                w.Write(kBorder);
                if (kBorder > 0)
                {
                    for (int i = 0; i <= kBorder; i++)
                    {
                        w.Write(xBorder[i]);
                        w.Write(yBorder[i]);
                    }
                }  //kBorder>0

                w.Write(kTriang);
                // The count is written even when it is 1 to 3, but the vertices only when it
                // exceeds 3. The reader applies the same test, so the stream stays aligned.
                if (kTriang > 3)
                {
                    for (int i = 1; i <= kTriang; i++)
                    {
                         w.Write(xTre[i]);
                         w.Write(yTre[i]);
                         w.Write(zTre[i]);
                    }
                }  //kTriang>3

                // azCross and dCross sit between the count and the records, so they are stored
                // even when there are no sections.
                w.Write(kCrossSect);
                w.Write(azCross);
                w.Write(dCross);
                if (kCrossSect > 0)
                {
                    // Section records are 1-based, each an nCross value read back as Int32 and
                    // four doubles for the begin and end points.
                    for (int i = 1; i <= kCrossSect; i++)
                    {
                         w.Write(nCross[i]);
                         w.Write(xCrossBeg[i]);
                         w.Write(yCrossBeg[i]);
                         w.Write(xCrossEnd[i]);
                         w.Write(yCrossEnd[i]);
                    }
                }  //kCrossSect>0

                w.Close();
                fs.Close();
            } //iParam==1
            if (iParam == 2)   //read from files to arrays
            {
                // No count is reset here, so a missing file leaves the previous kBorder, kTriang
                // and kCrossSect in place.
                if (File.Exists(fileCross))
                {
                    FileStream fs = new FileStream(fileCross, FileMode.Open, FileAccess.Read);
                    BinaryReader r = new BinaryReader(fs);
      try
      {

                    //Считывание информации из файла
                kBorder = r.ReadInt32();
                if (kBorder > 0)
                {
                    for (int i = 0; i <= kBorder; i++)
                    {
                        xBorder[i] = r.ReadDouble();
                        yBorder[i] = r.ReadDouble();
                    }
                }
                kTriang = r.ReadInt32();
                if (kTriang > 3)
                {
                    for (int i = 1; i <= kTriang; i++)
                    {
                        xTre[i] = r.ReadDouble();
                        yTre[i] = r.ReadDouble();
                        zTre[i] = r.ReadDouble();
                    }
                }
                kCrossSect = r.ReadInt32();
                azCross = r.ReadDouble();
                dCross = r.ReadDouble();
                if (kCrossSect > 0)
                {
                   for (int i = 1; i <= kCrossSect; i++)
                    {
                        nCross[i] = r.ReadInt32();
                        xCrossBeg[i] = r.ReadDouble();
                        yCrossBeg[i] = r.ReadDouble();
                        xCrossEnd[i] = r.ReadDouble();
                        yCrossEnd[i] = r.ReadDouble();
                   }
                }  // kCrossSect

      }
      catch (Exception ex)
      {
            // A short or damaged file stops reading at the failing field and keeps everything read
            // before it.
            Console.WriteLine("The Read operation failed as expected.");      
      }
      finally 
      { 
            r.Close();          
            fs.Close();
      }
        }  //File.Exists(fileCross)
            } //iParam==2
        }  //KeepLoadCross

        //-----------points -----------------------
        public void PointsDraw(PaintEventArgs e, int iParam, int kPnt, string[] namePnt, double[] xPnt, double[] yPnt,
                               double[] zPnt, double[] xPntInscr, double[] yPntInscr, int[] iHorVerPnt, double scaleWin,
                               double xBeg, double yBeg, int xWin, int yWin,
                               int[] nCode1, int[] nCode2,
                               int kSymbPnt, int[] numRec, int[] numbUser, int[] ixSqu, int[] iySqu, int[] nColor,
                               SolidBrush[] brCol, Pen[] pnCol)
        {
            Graphics G = e.Graphics;

            string sut;
            string place1;
            int iX = 0;
            int iY = 0;
            // Label size in points. The label offsets below are derived from it with integer
            // division: iX + 7 / 2 gives iX + 3, and iY - 7 + 2 gives iY - 5.
            int sizeFont = 7;
            int nLayer = 0;
            int i1, k1, k2, k, nn, xW, yW;
            string TextNotes = "";
            int ddd1 = 0;
            // nn, xW and yW start at 0. Only SelSymbPnt refreshes them, and only for points with a
            // positive layer code.
            nn = ddd1;  yW = ddd1;  xW = ddd1;

            // kPnt is the last used index, so 0 still draws one point and only a negative value
            // draws nothing.
            if (kPnt < 0)
            {
                return;
            }
            SolidBrush brushBlack = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black);   // to DRAW a point
            pen.Width = 1;
            // The brush, pen and font are created on every call and disposed before each return.
            Font fntLabel = new Font("Bold", sizeFont);

            // Mode -2 draws nothing and only releases the objects.
            if (iParam == -2)
            {
                brushBlack.Dispose(); pen.Dispose(); fntLabel.Dispose();
                return;
            }
            // Mode -1 draws markers and layer symbols only, using a 2 by 2 square and no labels.
            // Other modes use a 3 by 3 square and add labels: 0 adds names and positive values add
            // elevations.
            if (iParam == -1)
            {
                    for (int kPntAll = 0; kPntAll <= kPnt; kPntAll++)
                    {
                        //Перевод в оконные координаты
                        MiningGeometry.XYtoWIN(xPnt[kPntAll], yPnt[kPntAll], scaleWin, xBeg, yBeg, xWin, yWin, out iX, out iY);
                        // A window position of 0,0 is taken to mean outside the window, and the
                        // point is skipped with no marker, symbol or label.
                        if (iX == 0 && iY == 0) continue;   //За пределами окна

                        G.FillRectangle(brushBlack, iX - 1, iY - 1, 2, 2);   //Изобразим точку

                        nLayer = 0;   //Нумерация слоев начинается с 1
                        // Only positive codes in nCode1 select a symbol layer. Zero or negative
                        // codes leave nLayer at 0, and only the bare marker is drawn.
                        if (nCode1[kPntAll] > 0) nLayer = nCode1[kPntAll];
 
                        if (nLayer > 0)   // Нарисуем символы
                        {
                            // xW and yW from SelSymbPnt are used as the symbol's width and height.
                            // An nn of 0 draws through SignDraw with k, and a positive nn draws
                            // TextNotes through DrawText with yW.
                            SelSymbPnt(fsymbPnt, nLayer, kSymbPnt, numRec, numbUser, out nn,
                                       out xW, out yW, out place1, out k, ixSqu, iySqu, nColor, out TextNotes, out i1);
                            // Centres the symbol on the point: with iX 100, iY 50, xW 10 and yW 8,
                            // the symbol's corner is at 95, 46.
                            k1 = iX - xW / 2;  // Отсдвинуть на половину по горизонтали
                            k2 = iY - yW / 2;
                            if (nn == 0) MiningGeometry.SignDraw(e, k1, k2, k, ixSqu, iySqu, nColor, brColor);
                            if (nn > 0)  MiningGeometry.DrawText(e, TextNotes, yW, k1, k2, i1, brColor);
                        }
                    }
            } //Print symbols
            else
            {
                for (int kPntAll = 0; kPntAll <= kPnt; kPntAll++)
                {
                    //Перевод в оконные координаты
                    MiningGeometry.XYtoWIN(xPnt[kPntAll], yPnt[kPntAll], scaleWin, xBeg, yBeg, xWin, yWin, out iX, out iY);
                    if (iX == 0 && iY == 0) continue;   //За пределами окна

                    G.FillRectangle(brushBlack, iX - 2, iY - 2, 3, 3);   //Изобразим точку

                    nLayer = 0;   //Нумерация слоев начинается с 1
                    if (nCode1[kPntAll] > 0) nLayer = nCode1[kPntAll];
 
                    if (nLayer > 0)   // Если код больше нуля, то нарисуем символы
                    {
                        SelSymbPnt(fsymbPnt, nLayer, kSymbPnt, numRec, numbUser, out nn,
                                   out xW, out yW, out place1, out k, ixSqu, iySqu, nColor, out TextNotes, out i1);
                        k1 = iX - xW / 2;  // Отсдвинуть на половину по горизонтали
                        k2 = iY - yW / 2;
                        if (nn == 0) MiningGeometry.SignDraw(e, k1, k2, k, ixSqu, iySqu, nColor, brColor);
                        if (nn > 0)  MiningGeometry.DrawText(e, TextNotes, yW, k1, k2, i1, brColor);
                    }
                    if (iParam == 0)
                    {
                        // Labels go at the separate inscription coordinates, not at the point. If
                        // those fall outside the window, only the label is skipped, because the
                        // marker and symbol are already drawn.
                        MiningGeometry.XYtoWIN(xPntInscr[kPntAll], yPntInscr[kPntAll], scaleWin, xBeg, yBeg, xWin, yWin, out iX, out iY);
                        if (iX == 0 && iY == 0) continue;

                        //Вывод названия точки (горизонт., наклонный, вертикальный шрифт)
                        if (nLayer > 0)
                        {
                            // With a symbol, a horizontal name starts half a symbol to the right
                            // of and above the inscription point. When iHorVerPnt is positive or
                            // the symbol is text, the name is drawn rotated 270 degrees instead.
                            if (iHorVerPnt[kPntAll] == 0 && nn == 0)  // горизонт. шрифт
                                G.DrawString(namePnt[kPntAll], fntLabel, brushBlack, (float)(iX + xW / 2), (float)(iY - yW / 2));
                            if (iHorVerPnt[kPntAll] > 0 || nn > 0)  //остальные шрифты
                                MiningGeometry.RotText(e, namePnt[kPntAll], iX, iY - 3, sizeFont, 270, brushBlack, 0);
                        }
                        else
                        {
                            // Without a symbol, the horizontal offsets come from the font size
                            // alone.
                            if (iHorVerPnt[kPntAll] == 0)  // горизонт. шрифт 
                                G.DrawString(namePnt[kPntAll], fntLabel, brushBlack, (float)(iX + sizeFont / 2), (float)(iY - sizeFont + 2));
                            if (iHorVerPnt[kPntAll] > 0)  //остальные шрифты
                                MiningGeometry.RotText(e, namePnt[kPntAll], iX, iY - sizeFont / 2, sizeFont, 270, brushBlack, 0);
                        }
                    }  //iParam == 0

                    if (iParam > 0)
                    {
                        // Elevation labels use the same inscription position and the same
                        // outside-window test as names.
                        MiningGeometry.XYtoWIN(xPntInscr[kPntAll], yPntInscr[kPntAll], scaleWin, xBeg, yBeg, xWin, yWin, out iX, out iY);
                        if (iX == 0 && iY== 0) continue;

                        //Вывод высоты точки под отметкой в соотв. шрифте
                        sut = string.Format("{0:F2}", zPnt[kPntAll]);
                        // sut has two decimals and uses the current culture, so 123.456 becomes
                        // 123.46 with that culture's separator. An elevation of exactly 0 gets no
                        // label.
                        if (nLayer > 0 && zPnt[kPntAll] != 0)  //горизонт., наклонный, вертикальный шрифт
                        {
                            if (iHorVerPnt[kPntAll] == 0 && nn == 0)  // горизонт. шрифт 
                                G.DrawString(sut, fntLabel, brushBlack, (float)(iX + xW / 2), (float)(iY - sizeFont + 2));
                            if (iHorVerPnt[kPntAll] > 0 || nn > 0)  //остальные шрифты
                                MiningGeometry.RotText(e, sut, iX, iY - 3, sizeFont, 270, brushBlack, 0);
                        }
                        if (nLayer == 0 && zPnt[kPntAll] != 0)
                        {
                            if (iHorVerPnt[kPntAll] == 0)  // горизонт. шрифт 
                                G.DrawString(sut, fntLabel, brushBlack, (float)(iX + sizeFont / 2), (float)(iY - sizeFont + 2));
                            if (iHorVerPnt[kPntAll] > 0)  //остальные шрифты
                                MiningGeometry.RotText(e, sut, iX, iY - sizeFont / 2, sizeFont, 270, brushBlack, 0);
                        }
                    }  //iParam > 0
                }  //kPntAll
            }
            // Releases the drawing objects for every mode except -2, which released them earlier.
            brushBlack.Dispose(); pen.Dispose(); fntLabel.Dispose();
        }  //PointsDraw
    }//MyClass
}//namespace
