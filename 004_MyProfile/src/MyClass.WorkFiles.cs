/*
 * Reads and writes the binary working files of a terrain model, moving data between files named by
 * shared fields and the shared arrays of the partial class. LoadStore and ModelSelect read a DTM
 * file of point chains, fill the point arrays and compute coordinate ranges. They then write three
 * derived files: all points, points with non-zero height, and inscription positions; PointHeight
 * later reads the height file back. The other methods are paired savers and loaders, often one
 * method switched by iParam, that write a count and then records and read them back in the same
 * order, so a layout change on one side must be made on the other too.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
  public partial class MyClass
  {

    //*******************************************************************
    //                          LoadStore
    //*******************************************************************
    public void LoadStore(string fileDtm, out int iCond, out int kModel, int[] nLeft, int[] nRight)
    {
      int n = 0;
      int n2;
      int key = n;
      n2 = n;
      // Both out values must be assigned before any return. iCond stays 0 on success, and kModel
      // counts the chain records read.
      iCond = 0;
      kModel = 0;
      double xs = 0.0;
      double ys = 0.0;
      double zs = 0.0;
      string name = "";
      // kPnt0 starts at -1 so the first point lands at index 0. It ends as the last used index,
      // one less than the point count.
      int kPnt0 = -1;
      // Ranges start from opposite sentinels, so a first point with coordinates inside
      // ±9.9999999e+6 replaces both min and max.
      xmin = 9.9999999e+6;
      ymin = 9.9999999e+6;
      xmax = -9.9999999e+6;
      ymax = -9.9999999e+6;
      zmin = 9.9999999e+6;
      zmax = -9.9999999e+6;
      // kHeight is the last used index in the work arrays; -1 means none yet.
      kHeight = -1;

      //-------------------------------------------
      //           Upload DTM
      //
      //    chain name;number neigh;neigh names
      //                x,y,z
      //
      //-------------------------------------------

      if (File.Exists(fileDtm))
      {
        // The file is opened read-only. Reader and stream are closed in the finally block whether
        // reading ends on the zero key or on an exception.
        FileStream fs = new FileStream(fileDtm, FileMode.Open, FileAccess.Read);
        BinaryReader dr = new BinaryReader(fs);

        try
        {
          // These six header values are read only to move past the header; the chain records start
          // after them.
          double xLuCorner = dr.ReadDouble();
          double yLuCorner = dr.ReadDouble();
          double xLdCorner = dr.ReadDouble();
          double yLdCorner = dr.ReadDouble();
          double xRdCorner = dr.ReadDouble();
          double yRdCorner = dr.ReadDouble();

          // Each pass reads one chain record: key, second integer, point count, then that many
          // name/x/y/z entries. A key of 0 ends the loop. If the file ends without it, the read
          // past the end throws, and the catch below ends reading and keeps what was loaded.
          for (; ; )
          {

            key = dr.ReadInt32();                                  //key

            if (key == 0) break;

            // kModel is incremented before storing, so nLeft and nRight are filled from index 1.
            // Example: a first record with key 7, second value 9 and n 3 stores nLeft[1]=7 and
            // nRight[1]=9, and puts its points at indices 0..2.
            n2 = dr.ReadInt32();
            kModel++;
            nLeft[kModel] = key;
            nRight[kModel] = n2;
            n = dr.ReadInt32();

            // Points from every chain go into the same arrays in file order. An n of 0 or less
            // adds no points for that record.
            for (int k = 1; k <= n; k++)
            {
              name = dr.ReadString();                //point name

              xs = dr.ReadDouble();                  //xl
              ys = dr.ReadDouble();                  //yl
              zs = dr.ReadDouble();                  //z

              // Code fields are reset to 0 for every loaded point, clearing any earlier values at
              // those indices.
              kPnt0++; namePnt[kPnt0] = name; PointX[kPnt0] = xs; PointY[kPnt0] = ys; PointZ[kPnt0] = zs;
              nCode1[kPnt0] = 0; nCode2[kPnt0] = 0;

              // The ranges here include points whose z equals 0, unlike ModelSelect, which skips
              // zero heights for the z range.
              if (xs < xmin) xmin = xs; if (xs > xmax) xmax = xs;
              if (ys < ymin) ymin = ys; if (ys > ymax) ymax = ys;
              if (zs < zmin) zmin = zs; if (zs > zmax) zmax = zs;
            }//end for (int k = 1; k <= n; k++)

          }//end for(;;)
        }//end try 
        catch (Exception e)
        {
          // Any read failure, including reaching the end of the stream, is only logged. Points
          // already stored remain and processing continues.
          Console.WriteLine("The Read operation failed as expected.");
        }//end catch
        finally
        {
          dr.Close();
          fs.Close();
        }//end finally
      }//end if(File.Exists(fileDtm)) 

      // kPnt0 still at -1 means no point was read, because the file is absent or held no points.
      // The caller gets iCond -99 and a warning box, and no output file is rewritten.
      if (kPnt0 < 0)
      {
        iCond = -99;
        MessageBox.Show("Data is absent", "DTM Store", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      //-----------------------------------------------
      //             Write Points File
      //-----------------------------------------------

      if (File.Exists(filePnt)) File.Delete(filePnt);

      // CreateNew fails if the file exists, which is why any old file is deleted first.
      FileStream fs0 = new FileStream(filePnt, FileMode.CreateNew);
      BinaryWriter dr0 = new BinaryWriter(fs0);
      // Points file layout: last index, the six range values with the three mins before the three
      // maxes, one record per point, then the last index again.
      dr0.Write(kPnt0);

      dr0.Write(xmin);
      dr0.Write(ymin);
      dr0.Write(zmin);
      dr0.Write(xmax);
      dr0.Write(ymax);
      dr0.Write(zmax);

      // The bound is inclusive because kPnt0 is an index, so kPnt0 + 1 records are written.
      for (int k = 0; k <= kPnt0; k++)
      {
        dr0.Write(namePnt[k]);            //point name
        dr0.Write(PointX[k]);               //xl
        dr0.Write(PointY[k]);               //yl
        dr0.Write(PointZ[k]);               //z
        dr0.Write(nCode1[k]);
        dr0.Write(nCode2[k]);
        //-------------------------------------------
        //     Working point to write
        //-------------------------------------------
        if (PointZ[k] != 0.0)
        {
          // Only points with non-zero z are copied into the work arrays, so a z of exactly 0
          // counts as no height. kHeight ends as the last work index.
          kHeight++;
          nameWork[kHeight] = namePnt[k];
          xWork[kHeight] = PointX[k];
          yWork[kHeight] = PointY[k];
          zWork[kHeight] = PointZ[k];
        }
      }//end for(int k = 0; k <= kPnt0; k++)

      dr0.Write(kPnt0);

      dr0.Close();
      fs0.Close();

      //----------------------------------------------------
      //           Write Working File
      //----------------------------------------------------

      if (kHeight > 4)
      {
        // The height file is written only when kHeight > 4, that is at least six points with
        // non-zero z; otherwise any existing file is left unchanged. Example: six such points give
        // kHeight 5 and the file is written, five give 4 and it is skipped. Its layout (last
        // index, then name/x/y/z) is what PointHeight reads.
        if (File.Exists(fileHeight)) File.Delete(fileHeight);

        FileStream fs1 = new FileStream(fileHeight, FileMode.CreateNew);
        BinaryWriter dr1 = new BinaryWriter(fs1);
        dr1.Write(kHeight);

        for (int k = 0; k <= kHeight; k++)
        {
          dr1.Write(nameWork[k]);        //point name
          dr1.Write(xWork[k]);           //xl
          dr1.Write(yWork[k]);           //yl
          dr1.Write(zWork[k]);           //z
        }

        dr1.Close();
        fs1.Close();
      }
      Cursor.Current = Cursors.WaitCursor;
      //-----------------------------------------------
      //     Common points for Radd and DTM
      //-----------------------------------------------
      kPntPlus = kPnt0;

      // The inscription file holds each point's x, y and a flag, with kPntPlus as the last index.
      // Flags and the xPntInscr/yPntInscr copies are reset from the points just loaded, replacing
      // earlier inscription state.
      if (File.Exists(fpointInscr)) File.Delete(fpointInscr);

      FileStream fs2 = new FileStream(fpointInscr, FileMode.CreateNew);
      BinaryWriter dr2 = new BinaryWriter(fs2);
      dr2.Write(kPntPlus);

      for (int k = 0; k <= kPntPlus; k++)
      {
        xPntInscr[k] = PointX[k];
        yPntInscr[k] = PointY[k];
        InscriptionHorVerFlags[k] = 0;
        dr2.Write(PointX[k]);
        dr2.Write(PointY[k]);
        dr2.Write(InscriptionHorVerFlags[k]);
      }//end for (int k = 0; k <= kPntPlus; k++)

      dr2.Close();
      fs2.Close();

    }//end LoadStore


    //*******************************************************************
    //                          ModelSelect
    //*******************************************************************
    public void ModelSelect(string fileDtm, out int iCond, int idModel, ref int kPnt)
    {
      // Unlike LoadStore, kPnt is passed by reference and new points are appended after its
      // current value. A caller starting from -1 gets them at index 0; one starting higher keeps
      // the earlier points.
      int n = 0;
      iCond = 0;
      int iSign;
      double xs = 0.0;
      double ys = 0.0;
      double zs = 0.0;
      string name = "";
      // jCount numbers the chain records from 1 as they are read; iCount counts the points taken
      // from the selected record.
      int jCount = 0;
      int iCount = 0;
      xmin = 9.9999999e+6;
      ymin = 9.9999999e+6;
      xmax = -9.9999999e+6;
      ymax = -9.9999999e+6;
      zmin = 9.9999999e+6;
      zmax = -9.9999999e+6;
      kHeight = -1;

      //-------------------------------------------
      //           Upload DTM
      //
      //    chain name;number neigh;neigh names
      //                x,y,z
      //
      //-------------------------------------------

      if (File.Exists(fileDtm))
      {
        FileStream fs = new FileStream(fileDtm, FileMode.Open, FileAccess.Read);
        BinaryReader dr = new BinaryReader(fs);

        try
        {
          double xLuCorner = dr.ReadDouble();
          double yLuCorner = dr.ReadDouble();
          double xLdCorner = dr.ReadDouble();
          double yLdCorner = dr.ReadDouble();
          double xRdCorner = dr.ReadDouble();
          double yRdCorner = dr.ReadDouble();

          for (; ; )
          {
            // Same record layout and end rule as LoadStore: the first integer is the key and 0
            // ends the list. The key itself is not kept here.
            if (dr.ReadInt32() == 0) break;

            //--------------------------
            // iSign != 0, model selected
            //--------------------------
            jCount++;
            iSign = 0;
            // Only the record whose 1-based position equals idModel is selected. Example: idModel
            // 2 skips the first record's points, takes the second's and skips any later ones.
            // Skipped records are still read in full so the stream stays aligned on the next
            // record.
            if (jCount == idModel) iSign++;

            // The second integer is read and discarded to keep the stream aligned.
            dr.ReadInt32();
            n = dr.ReadInt32();

            for (int k = 1; k <= n; k++)
            {
              name = dr.ReadString();                //point name
              xs = dr.ReadDouble();                  //xl
              ys = dr.ReadDouble();                  //yl
              zs = dr.ReadDouble();                  //z
              if (iSign != 0)                        //model is selected          
              {
                iCount++;
                kPnt++; namePnt[kPnt] = name; PointX[kPnt] = xs; PointY[kPnt] = ys; PointZ[kPnt] = zs;
                // Loaded points get their code fields reset to 0, as in LoadStore.
                nCode1[kPnt] = 0; nCode2[kPnt] = 0;
              }
            }//end for (int k = 1; k <= n; k++)

          }//end for(;;)
        }//end try 
        catch (Exception e)
        {
          Console.WriteLine("The Read operation failed as expected.");
        }//end catch
        finally
        {
          dr.Close();
          fs.Close();
        }//end finally
      }//end if(File.Exists(fileDtm)) 

      // No points from the selected record gives iCond -99 and a warning, and no file is written.
      // This covers an idModel out of range and a missing file; kPnt is then left as passed.
      if (iCount <= 0)
      {
        iCond = -99;
        MessageBox.Show("Data is absent", "DTM Store", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // Ranges are computed after loading, over all indices 0..kPnt, including points present
      // before the call. The z range takes only non-zero heights, so if every z is 0, zmin and
      // zmax keep their sentinels and are written as such.
      for (int k = 0; k <= kPnt; k++)
      {
        if (PointX[k] < xmin) xmin = PointX[k]; if (PointX[k] > xmax) xmax = PointX[k];
        if (PointY[k] < ymin) ymin = PointY[k]; if (PointY[k] > ymax) ymax = PointY[k];

        if (PointZ[k] != 0.0)
        {
          if (PointZ[k] < zmin) zmin = PointZ[k];
          if (PointZ[k] > zmax) zmax = PointZ[k];
        }//end if(PointZ[k] != 0.0)               
      }//end for (int k = 0; k <= kPnt; k++)

      //-----------------------------------------------
      //             Write Points File
      //-----------------------------------------------

      if (File.Exists(filePnt)) File.Delete(filePnt);

      // The points file layout matches LoadStore's: last index, ranges, records, then the last
      // index again.
      FileStream fs0 = new FileStream(filePnt, FileMode.CreateNew);
      BinaryWriter dr0 = new BinaryWriter(fs0);
      dr0.Write(kPnt);

      dr0.Write(xmin);
      dr0.Write(ymin);
      dr0.Write(zmin);
      dr0.Write(xmax);
      dr0.Write(ymax);
      dr0.Write(zmax);

      for (int k = 0; k <= kPnt; k++)
      {
        dr0.Write(namePnt[k]);            //point name
        dr0.Write(PointX[k]);               //xl
        dr0.Write(PointY[k]);               //yl
        dr0.Write(PointZ[k]);               //z
        dr0.Write(nCode1[k]);
        dr0.Write(nCode2[k]);
        //-------------------------------------------
        //     Working point to write
        //-------------------------------------------
        if (PointZ[k] != 0.0)
        {
          kHeight++;
          nameWork[kHeight] = namePnt[k];
          xWork[kHeight] = PointX[k];
          yWork[kHeight] = PointY[k];
          zWork[kHeight] = PointZ[k];
        }
      }//end for(int k = 0; k <= kPnt; k++)

      dr0.Write(kPnt);

      dr0.Close();
      fs0.Close();

      //----------------------------------------------------
      //           Write Working File
      //----------------------------------------------------

      if (kHeight > 3)
      {
        // Here the threshold is kHeight > 3, at least five points with non-zero z, one fewer than
        // LoadStore requires.
        if (File.Exists(fileHeight)) File.Delete(fileHeight);

        FileStream fs1 = new FileStream(fileHeight, FileMode.CreateNew);
        BinaryWriter dr1 = new BinaryWriter(fs1);
        dr1.Write(kHeight);

        for (int k = 0; k <= kHeight; k++)
        {
          dr1.Write(nameWork[k]);        //point name
          dr1.Write(xWork[k]);           //xl
          dr1.Write(yWork[k]);           //yl
          dr1.Write(zWork[k]);           //z
        }

        dr1.Close();
        fs1.Close();
      }
      Cursor.Current = Cursors.WaitCursor;
      //-----------------------------------------------
      //     Common points for Radd and DTM
      //-----------------------------------------------
      kPntPlus = kPnt;

      // The inscription file and the xPntInscr/yPntInscr arrays are rebuilt from all points, as at
      // the end of LoadStore.
      if (File.Exists(fpointInscr)) File.Delete(fpointInscr);

      FileStream fs2 = new FileStream(fpointInscr, FileMode.CreateNew);
      BinaryWriter dr2 = new BinaryWriter(fs2);
      dr2.Write(kPntPlus);

      for (int k = 0; k <= kPntPlus; k++)
      {
        xPntInscr[k] = PointX[k];
        yPntInscr[k] = PointY[k];
        InscriptionHorVerFlags[k] = 0;
        dr2.Write(PointX[k]);
        dr2.Write(PointY[k]);
        dr2.Write(InscriptionHorVerFlags[k]);
      }//end for (int k = 0; k <= kPntPlus; k++)

      dr2.Close();
      fs2.Close();
    }//end ModelSelect

    //****************************************************
    //                  LoadPntSour
    //****************************************************
    public void LoadPntSour()
    {
      // kPntSource stays 0 when the file is absent. If a later record fails, it keeps the count
      // read from the file.
      kPntSource = 0;

      if (File.Exists(fsourcePnt))
      {
        FileStream fs = new FileStream(fsourcePnt, FileMode.Open, FileAccess.Read);
        BinaryReader dr = new BinaryReader(fs);

        try
        {
          kPntSource = dr.ReadInt32();

          // The stored count is treated as the last index, so kPntSource + 1 records are read into
          // 0-based arrays. Each record is a name, three doubles and two integers; a read failure
          // stops loading and keeps the earlier records.
          for (int i = 0; i <= kPntSource; i++)
          {
            nameSour[i] = dr.ReadString();
            xSour[i] = dr.ReadDouble();
            ySour[i] = dr.ReadDouble();
            zSour[i] = dr.ReadDouble();
            nSour1[i] = dr.ReadInt32();
            nSour2[i] = dr.ReadInt32();
          }//end for (int i = 0; i <= kPntSource; i++)
        }//end try

        catch (Exception e)
        {
          Console.WriteLine("The Read operation failed as expected.");
        }
        finally
        {
          dr.Close();
          fs.Close();
        }
      }

    }//end LoadPntSour

    //*************************************************************
    //                      ItemLoadKeep
    //*************************************************************
    public void ItemLoadKeep(int iParam)
    {

      //*******************************************************************
      //               Load Coords of Sections
      //*******************************************************************
      if (iParam == 1)
      {
        // iParam 1 loads section coordinates and iParam 2 saves them; any other value does
        // nothing. Both use the same layout: a count, then per section two integers and three
        // doubles.
        kItemCoord = 0;
        if (File.Exists(flineItem))
        {

          FileStream fs = new FileStream(flineItem, FileMode.Open, FileAccess.Read);
          BinaryReader dr = new BinaryReader(fs);

          try
          {

            kItemCoord = dr.ReadInt32();

            if (kItemCoord > 0)
            {
              // Records go into 1-based arrays, filling indices 1..kItemCoord. A count of 0 or
              // less reads nothing more.
              for (int iCount = 1; iCount <= kItemCoord; iCount++)
              {
                numSign[iCount] = dr.ReadInt32();
                numItem[iCount] = dr.ReadInt32();
                xItem[iCount] = dr.ReadDouble();
                yItem[iCount] = dr.ReadDouble();
                azItem[iCount] = dr.ReadDouble();
              }//end for iCount
            }//end if kItemCoord > 0

          }//end try

          catch (Exception e)
          {
            Console.WriteLine("The Read operation failed as expected.");
            // Unlike most loaders here, a failed read resets the count to 0, so code driven by
            // kItemCoord ignores partly read entries.
            kItemCoord = 0;
          }
          finally
          {
            dr.Close();
            fs.Close();
          }
        }//end if File.Exists(flineItem)

      }//end if(iParam==1)

      //*******************************************************************
      //               Keep Coords of sections
      //*******************************************************************
      if (iParam == 2)
      {
        // Saving always rewrites the file, even with a count of 0; the file then holds only that
        // count.
        if (File.Exists(flineItem)) File.Delete(flineItem);

        FileStream fs = new FileStream(flineItem, FileMode.CreateNew);
        BinaryWriter dr = new BinaryWriter(fs);

        dr.Write(kItemCoord);

        if (kItemCoord > 0)
        {
          for (int iCount = 1; iCount <= kItemCoord; iCount++)
          {
            dr.Write(numSign[iCount]);
            dr.Write(numItem[iCount]);
            dr.Write(xItem[iCount]);
            dr.Write(yItem[iCount]);
            dr.Write(azItem[iCount]);
          }//end for iCount
        }//end if kItemCoord > 0

        dr.Close();
        fs.Close();
      }//end if(iParam==2)

    }//end ItemLoadKeep


    //--------------------------------------
    //           KeepLine
    //--------------------------------------
    public void KeepLine()
    {
      int k13 = 0;
      int k23 = 0;

      // Writes each input line in 1..kLineInput: first the line count, then per line seven
      // attribute values, its start and end indices into the shared LineX/LineY arrays, and the
      // vertices in that inclusive range.
      if (File.Exists(fileLine)) File.Delete(fileLine);

      FileStream fs = new FileStream(fileLine, FileMode.CreateNew);
      BinaryWriter dr = new BinaryWriter(fs);

      dr.Write(kLineInput);

      for (int i = 1; i <= kLineInput; i++)
      {
        dr.Write(nLineCode[i]);       //0-WAY 1-DITCH
        dr.Write(nLongRad[i]);
        dr.Write(sWidLine[i]);        //0-auto(x,), input(+)   
        dr.Write(dstLine[i]);
        dr.Write(rRadLine[i]);        //curve radius of curvature 
        dr.Write(xRadLine[i]);        //xyk - semi-axis vertical      
        dr.Write(yRadLine[i]);        //xyk - semi-axis huriwental         
        dr.Write(LineStartIndex[i]);  //1-st point from the chain
        dr.Write(LineEndIndex[i]);  //2-nd point from the chain

        k13 = LineStartIndex[i];
        k23 = LineEndIndex[i];

        // Each line owns a contiguous vertex range: start 5 and end 8 writes four x/y pairs, and
        // an end below the start writes none. A reader must use the two stored indices to know how
        // many pairs follow.
        for (int k = k13; k <= k23; k++)
        {
          dr.Write(LineX[k]);
          dr.Write(LineY[k]);
        }
      }//end for(int i = 1; i <= kLineInput; i++)

      dr.Close();
      fs.Close();

    }//end KeepLine


    //----------------------------------------
    //                   DangleLoad
    //----------------------------------------
    public void DangleLoad()
    {
      // kDangle is reset to 0 so a missing file leaves no dangles. On a read failure the count
      // read from the file stays, even if some records were not loaded.
      kDangle = 0;

      if (File.Exists(fileDangle))
      {
        int k1 = 0;
        int k2 = 0;

        FileStream fs = new FileStream(fileDangle, FileMode.Open, FileAccess.Read);
        BinaryReader dr = new BinaryReader(fs);

        try
        {
          kDangle = dr.ReadInt32();

          for (int i = 1; i <= kDangle; i++)
          {
            zParc[i] = dr.ReadDouble();  //Attribute dangle   
            InterStartIndex[i] = dr.ReadInt32();     //1-st dangle point from the chain
            InterEndIndex[i] = dr.ReadInt32();     //2-nd dangle point from the chain

            k1 = InterStartIndex[i];
            k2 = InterEndIndex[i];

            // Points are stored at the indices given in the file, not packed from 0, so
            // IntersectX/IntersectY positions follow the file's start and end values. Example:
            // start 10 and end 12 fill indices 10, 11 and 12.
            for (int j = k1; j <= k2; j++)
            {
              IntersectX[j] = dr.ReadDouble();      //Interpolation points  
              IntersectY[j] = dr.ReadDouble();
            }//end for (int j = k1; j <= k2; j++)         
          }//end for (int i = 1; i <= kDangle; i++)
        }//end try 

        catch (Exception e)
        {
          Console.WriteLine("The Read operation failed as expected.");
        }
        finally
        {
          dr.Close();
          fs.Close();
        }
      }//end Load dangle points
    }//end DangleLoad


    //--------------------------------------
    //           KeepLineTopo
    //--------------------------------------
    public void KeepLineTopo()
    {
      // With no lines the method returns before touching the file, so an older file stays in
      // place.
      if (kLineTopo == 0) return;

      if (File.Exists(flineTopo)) File.Delete(flineTopo);

      FileStream fs = new FileStream(flineTopo, FileMode.CreateNew);
      BinaryWriter dr = new BinaryWriter(fs);

      int kCount = 0;

      dr.Write(kLineTopo);

      for (int i = 1; i <= kLineTopo; i++)
      {
        dr.Write(radLine[i]);
        dr.Write(LineFirstKey[i]);
        dr.Write(LineSecondKey[i]);

        // xLine and zPik values over the line's inclusive range are copied into DopX/DopY from
        // index 1, and that count is written before them; a range of 4..6 gives count 3. DopX and
        // DopY are overwritten for each line.
        int k1 = LineFirstKey[i];
        int k2 = LineSecondKey[i];
        kCount = 0;
        for (int j = k1; j <= k2; j++)
        {
          kCount++;
          DopX[kCount] = xLine[j];
          DopY[kCount] = zPik[j];
        }//end for (int j = k1; j <= k2; j++)

        dr.Write(kCount);
        for (int k = 1; k <= kCount; k++)
        {
          dr.Write(DopX[k]);
          dr.Write(DopY[k]);
        }
      }//end for (int i = 1; i <= kLineTopo; i++)

      dr.Close();
      fs.Close();
    }//end KeepLineTopo

    //-------------------------
    //        KeepExter
    //-------------------------
    public void KeepExter()
    {
      // Writes sArea, then arExter; ExterLoad reads them back in that order.
      if (File.Exists(fileExter)) File.Delete(fileExter);

      FileStream fs = new FileStream(fileExter, FileMode.CreateNew);
      BinaryWriter dr = new BinaryWriter(fs);

      dr.Write(sArea);
      dr.Write(arExter);

      dr.Close();
      fs.Close();
    }//end KeepExter

    //--------------------------------------
    //           KeepPoly
    //--------------------------------------
    public void KeepPoly()
    {
      // With fewer than one polygon nothing is written and any old file is kept.
      if (kPoly < 1) return;

      //---------------------------
      //     Write a file
      //---------------------------
      if (File.Exists(filePoly)) File.Delete(filePoly);
      int k1, k2;
      FileStream fs = new FileStream(filePoly, FileMode.CreateNew);
      BinaryWriter dr = new BinaryWriter(fs);

      // Layout: the polygon count, then per polygon its name, label x and y, two areas, symbol,
      // start and end indices, the vertices in that inclusive range, and an intersection block.
      dr.Write(kPoly);

      for (int i = 1; i <= kPoly; i++)
      {
        dr.Write(namePoly[i]);       //polygone name
        dr.Write(LabelX[i]);           //the label position
        dr.Write(LabelY[i]);
        dr.Write(areaPol[i]);         //the polygone area, ga
        dr.Write(areaLeg[i]);          //the polygone area for the legend, ga
        dr.Write(nSymbPoly[i]);       //sign of the polygone
        dr.Write(PolygonStart[i]);             //points polygone
        dr.Write(PolygonEnd[i]);

        k1 = PolygonStart[i];
        k2 = PolygonEnd[i];

        for (int k = k1; k <= k2; k++)
        {
          dr.Write(PolygonX[k]);
          dr.Write(PolygonY[k]);
        }

        //------------------------
        //     inter polygone
        //------------------------
        dr.Write(kInter);
        // The intersection block does not depend on the polygon index. kInter and every group
        // 1..kInter are written after each polygon record, each group as its value, start and end
        // indices and the x/y pairs in that range. A reader therefore has to consume the same
        // block after every polygon.
        if (kInter > 0)
        {
          for (int j = 1; j <= kInter; j++)
          {
            dr.Write(sInter[j]);
            dr.Write(IntersectionStart[j]);
            dr.Write(IntersectionEnd[j]);

            k1 = IntersectionStart[j];
            k2 = IntersectionEnd[j];

            for (int ki = k1; ki <= k2; ki++)
            {
              dr.Write(xInter[ki]);
              dr.Write(yInter[ki]);
            }//end for (int ki = k1; ki <= k2; ki++)
          }//end for(int j = 1; j <= kInter; j++)
        }//end if(kInter >0)
      }//end for(int i = 1; i <= kPoly; i++)

      dr.Close();
      fs.Close();
    }//KeepPoly

    //------------------------------------------------------------
    //                         LoadKeepSource
    //------------------------------------------------------------

    public void LoadKeepSource(int iParam)
    {
      //--------------------------
      //     Take a file
      //--------------------------
      if (iParam == 1)
      {
        // iParam 1 loads source polygons and iParam 2 saves them in the same layout. That layout
        // is the count, then per polygon a name, four doubles, start and end indices, and the x/y
        // pairs for that range, stored at those same indices.
        kPolySource = 0;
        if (File.Exists(fsourcePoly))
        {
          FileStream fs = new FileStream(fsourcePoly, FileMode.Open, FileAccess.Read);
          BinaryReader dr = new BinaryReader(fs);

          try
          {
            kPolySource = dr.ReadInt32();

            for (int i = 1; i <= kPolySource; i++)
            {
              nameSource[i] = dr.ReadString();     //polygone name
              xLabSource[i] = dr.ReadDouble();      //the label position
              yLabSource[i] = dr.ReadDouble();
              arCalcSource[i] = dr.ReadDouble();      //the polygone area, ga
              arLegSource[i] = dr.ReadDouble();       //the polygone area for the legend, ga
              k1Source[i] = dr.ReadInt32();           //initial point   
              k2Source[i] = dr.ReadInt32();           //final point of polygone

              int k1 = k1Source[i]; int k2 = k2Source[i];

              for (int j = k1; j <= k2; j++)
              {
                xSource[j] = dr.ReadDouble();
                ySource[j] = dr.ReadDouble();
              }//end for(int j = k1; j <= k2; j++)
            }//end for(int i = 1; i <= kPolySource; i++)
          }//end try

          catch (Exception e)
          {
            Console.WriteLine("The Read operation failed as expected.");
          }
          finally
          {
            dr.Close();
            fs.Close();
          }
        }//end if(File.Exists(fsourcePoly))
      }//end if(iParam==1)
      //--------------------------
      //     Keep a file
      //--------------------------
      if (iParam == 2)
      {
        // Saving is skipped when there are no source polygons, leaving any existing file
        // unchanged.
        if (kPolySource < 1) return;
        if (File.Exists(fsourcePoly)) File.Delete(fsourcePoly);

        FileStream fs = new FileStream(fsourcePoly, FileMode.CreateNew);
        BinaryWriter dr = new BinaryWriter(fs);

        dr.Write(kPolySource);

        for (int i = 1; i <= kPolySource; i++)
        {
          dr.Write(nameSource[i]);       //polygone name
          dr.Write(xLabSource[i]);           //the label position
          dr.Write(yLabSource[i]);
          dr.Write(arCalcSource[i]);         //the polygone area, ga
          dr.Write(arLegSource[i]);          //the polygone area for the legend, ga
          dr.Write(k1Source[i]);             //points polygone
          dr.Write(k2Source[i]);

          int k1 = k1Source[i];
          int k2 = k2Source[i];

          for (int k = k1; k <= k2; k++)
          {
            dr.Write(xSource[k]);
            dr.Write(ySource[k]);
          }//end for (int k = k1; k <= k2; k++)
        }//end for(int i = 1; i <= kPolySource; i++)

        dr.Close();
        fs.Close();
      }//end if(iParam==2)
    }//end LoadKeepSource

    //-------------------------
    //         ExterLoad
    //-------------------------
    public void ExterLoad()
    {
      // If the file is missing or the read fails, sArea and arExter keep their current values. A
      // failure after the first double updates sArea but not arExter.
      if (File.Exists(fileExter))
      {
        FileStream fs = new FileStream(fileExter, FileMode.Open, FileAccess.Read);
        BinaryReader dr = new BinaryReader(fs);

        try
        {
          sArea = dr.ReadDouble();
          arExter = dr.ReadDouble();
        }//end try

        catch (Exception e)
        {
          Console.WriteLine("The Read operation failed as expected.");
        }
        finally
        {
          dr.Close();
          fs.Close();
        }
      }//end if(File.Exists(fileExter))
    }//end ExterLoad

    //--------------------------------------
    //           KeepNode
    //--------------------------------------
    public void KeepNode()
    {
      // The file is always rewritten; with kNodeTopo of 0 or less it holds only the count. Node
      // records are name, x and y for indices 1..kNodeTopo.
      if (File.Exists(fileNode)) File.Delete(fileNode);

      FileStream fs = new FileStream(fileNode, FileMode.CreateNew);
      BinaryWriter dr = new BinaryWriter(fs);

      dr.Write(kNodeTopo);

      if (kNodeTopo > 0)
      {
        for (int i = 1; i <= kNodeTopo; i++)
        {
          dr.Write(nameNode[i]);       //node name
          dr.Write(xNode[i]);          //position
          dr.Write(yNode[i]); ;
        }
      }//end if(kNodeTopo >0)

      dr.Close();
      fs.Close();
    }//end KeepNode

    //--------------------------------------
    //           PointHeight
    //--------------------------------------
    public void PointHeight()
    {
      // Reads the height file written by LoadStore or ModelSelect into the
      // nameHeig/xHeig/yHeig/zHeig arrays and recomputes all six ranges from it. kHeight starts at
      // 0 here, so a missing file leaves it at 0 rather than -1.
      kHeight = 0;

      Cursor.Current = Cursors.WaitCursor;

      //-------------------------------
      //        Min, Max points
      //-------------------------------
      xmin = 9.9999999e+6;
      ymin = 9.9999999e+6;
      xmax = -9.9999999e+6;
      ymax = -9.9999999e+6;
      zmin = 9.9999999e+6;
      zmax = -9.9999999e+6;

      if (File.Exists(fileHeight))
      {
        FileStream fs = new FileStream(fileHeight, FileMode.Open, FileAccess.Read);
        BinaryReader dr = new BinaryReader(fs);

        try
        {
          // The stored value is the last index, so indices 0..kHeight are read.
          kHeight = dr.ReadInt32();

          for (int i = 0; i <= kHeight; i++)
          {
            nameHeig[i] = dr.ReadString();
            xHeig[i] = dr.ReadDouble();
            yHeig[i] = dr.ReadDouble();
            zHeig[i] = dr.ReadDouble();

            if (xHeig[i] < xmin) xmin = xHeig[i]; if (yHeig[i] < ymin) ymin = yHeig[i];
            if (zHeig[i] < zmin) zmin = zHeig[i]; if (xHeig[i] > xmax) xmax = xHeig[i];
            if (yHeig[i] > ymax) ymax = yHeig[i]; if (zHeig[i] > zmax) zmax = zHeig[i];
          }
        }//end try

        catch (Exception e)
        {
          Console.WriteLine("The Read operation failed as expected.");
          // On a read failure kHeight is set to 0. The ranges keep any values from points read
          // before the failure.
          kHeight = 0;
        }
        finally
        {
          fs.Close();
          dr.Close();
        }

        // Each height point gets a 1-based number: kHeight 3 gives nHeig values 1, 2, 3, 4 for
        // indices 0..3. After a failed read this still sets nHeig[0] to 1.
        for (int i = 0; i <= kHeight; i++)
        {
          nHeig[i] = i + 1;
        }//end for
      }//end if(File.Exists(fileHeight))
    }//end PointHeight

    //**********************************************************************
    //                            KeepTriang
    //**********************************************************************
    public void KeepTriang(string fileTrian, double x1, double y1, double x2, double y2,
                           int kTre, int[] nTre, double[] xTre, double[] yTre, double[] zTre)
    {
      // Fewer than four points writes nothing and keeps any old file.
      if (kTre < 4) return;  //cannot be

      if (File.Exists(fileTrian)) File.Delete(fileTrian);
      FileStream fs = new FileStream(fileTrian, FileMode.CreateNew);
      BinaryWriter dr = new BinaryWriter(fs);

      // Layout: the four double arguments, the point count, then per point one integer and x, y,
      // z. The points come from indices 1..kTre of the passed arrays, which must hold at least
      // kTre + 1 elements.
      dr.Write(x1);
      dr.Write(y1);
      dr.Write(x2);
      dr.Write(y2);
      dr.Write(kTre);

      for (int i = 1; i <= kTre; i++)
      {
        dr.Write(nTre[i]);         //sign of point
        dr.Write(xTre[i]);
        dr.Write(yTre[i]);
        dr.Write(zTre[i]);
      }

      dr.Close();
      fs.Close();
    }//end KeepTriang

    //------------------------------
    //       LoadKeepPoly
    //-------------------------------
    public void LoadKeepPoly(int iParam, string fileName)
    {
      int k1, k2;
      //--------------------------
      //     Keep a file
      //--------------------------
      if (iParam == 1)
      {
        // iParam 1 saves the Final polygon arrays and iParam 2 the current polygon arrays, both in
        // one layout: count, then name, label x and y, area, start and end index, and the x/y
        // pairs in that range. Both are skipped when kPoly is below 1, and both use kPoly as the
        // count.
        if (kPoly < 1) return;

        if (File.Exists(fileName)) File.Delete(fileName); ;
        FileStream fs = new FileStream(fileName, FileMode.CreateNew);
        BinaryWriter dr = new BinaryWriter(fs);

        dr.Write(kPoly);

        for (int i = 1; i <= kPoly; i++)
        {

          dr.Write(namePolyFin[i]);       //polygone name
          dr.Write(FinalLabelX[i]);           //the label position
          dr.Write(FinalLabelY[i]);
          dr.Write(arCalcFin[i]);         //the polygone area, ga

          dr.Write(FinalPolyStart[i]);             //points polygone
          dr.Write(FinalPolyEnd[i]);

          k1 = FinalPolyStart[i];
          k2 = FinalPolyEnd[i];

          for (int k = k1; k <= k2; k++)
          {
            dr.Write(FinalPolyX[k]);
            dr.Write(FinalPolyY[k]);
          }//end for (int k = k1; k <= k2; k++)
        }//end for(int i = 1; i <= kPoly; i++)

        dr.Close();
        fs.Close();
      }//end if(iParam==1)
      //--------------------------
      //     Keep a file
      //--------------------------
      if (iParam == 2)
      {
        if (kPoly < 1) return;

        if (File.Exists(fileName)) File.Delete(fileName); ;
        FileStream fs = new FileStream(fileName, FileMode.CreateNew);
        BinaryWriter dr = new BinaryWriter(fs);

        dr.Write(kPoly);

        for (int i = 1; i <= kPoly; i++)
        {

          // Unlike KeepPoly, this layout leaves out the legend area, the symbol and the
          // intersection block, so the iParam 3 branch can read the file.
          dr.Write(namePoly[i]);       //polygone name
          dr.Write(LabelX[i]);           //the label position
          dr.Write(LabelY[i]);
          dr.Write(areaPol[i]);         //the polygone area, ga

          dr.Write(PolygonStart[i]);             //points polygone
          dr.Write(PolygonEnd[i]);

          k1 = PolygonStart[i];
          k2 = PolygonEnd[i];

          for (int k = k1; k <= k2; k++)
          {
            dr.Write(PolygonX[k]);
            dr.Write(PolygonY[k]);
          }//end for (int k = k1; k <= k2; k++)
        }//end for(int i = 1; i <= kPoly; i++)

        dr.Close();
        fs.Close();
      }//end if(iParam==2)
      //--------------------------
      //     Take a file
      //--------------------------
      if (iParam == 3)
      {
        // iParam 3 loads into the Final arrays and overwrites the shared kPoly, which the save
        // branches and KeepPoly also use as their count. A missing file leaves kPoly at 0.
        kPoly = 0;
        if (File.Exists(fileName))
        {
          FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
          BinaryReader dr = new BinaryReader(fs);

          try
          {
            kPoly = dr.ReadInt32();

            for (int i = 1; i <= kPoly; i++)
            {
              namePolyFin[i] = dr.ReadString();     //polygone name
              FinalLabelX[i] = dr.ReadDouble();      //the label position
              FinalLabelY[i] = dr.ReadDouble();
              arCalcFin[i] = dr.ReadDouble();      //the polygone area, ga

              FinalPolyStart[i] = dr.ReadInt32();           //initial point   
              FinalPolyEnd[i] = dr.ReadInt32();           //final point of polygone

              k1 = FinalPolyStart[i]; k2 = FinalPolyEnd[i];

              // Vertices are stored at the indices read from the file, so ranges written by either
              // save branch land at the same positions.
              for (int j = k1; j <= k2; j++)
              {
                FinalPolyX[j] = dr.ReadDouble();
                FinalPolyY[j] = dr.ReadDouble();
              }//end for(int j = k1; j <= k2; j++)
            }//end for(int i = 1; i <= kPoly; i++)
          }//end try
          catch (Exception e)
          {
            Console.WriteLine("The Read operation failed as expected.");
          }
          finally
          {
            dr.Close();
            fs.Close();
          }
        }//end if(File.Exists(fileName))
      }//end if(iParam==3)
    }//end LoadKeepPoly

    //--------------------------------------
    //           KeepLoadBorder
    //--------------------------------------
    public void KeepLoadBorder(int iParam)
    {
      // iParam 1 saves and iParam 2 loads the border. The layout is the count, sArea, arExter,
      // then points 0..kBorder inclusive, so kBorder + 1 pairs. Loading also replaces sArea and
      // arExter, the same fields KeepExter and ExterLoad handle.
      if (iParam == 1)
      {
        if (File.Exists(fileBorder)) File.Delete(fileBorder);

        FileStream fs = new FileStream(fileBorder, FileMode.CreateNew);
        BinaryWriter dr = new BinaryWriter(fs);

        dr.Write(kBorder);
        dr.Write(sArea);
        dr.Write(arExter);
        for (int i = 0; i <= kBorder; i++)
        {
          dr.Write(xBorder[i]);
          dr.Write(yBorder[i]);
        }

        dr.Close();
        fs.Close();
      }//end if(iParam == 1)

      if (iParam == 2)
      {
        // A missing file leaves kBorder at 0 and sArea/arExter unchanged.
        kBorder = 0;

        if (File.Exists(fileBorder))
        {
          FileStream fs = new FileStream(fileBorder, FileMode.Open, FileAccess.Read);
          BinaryReader dr = new BinaryReader(fs);

          try
          {
            kBorder = dr.ReadInt32();
            sArea = dr.ReadDouble();
            arExter = dr.ReadDouble();
            for (int i = 0; i <= kBorder; i++)
            {
              xBorder[i] = dr.ReadDouble();
              yBorder[i] = dr.ReadDouble();
            }
          }//end try
          catch (Exception e)
          {
            Console.WriteLine("The Read operation failed as expected.");
          }
          finally
          {
            dr.Close();
            fs.Close();
          }
        }//end if(File.Exists(fileBorder))
      }//end if(iParam == 2)
    }//end KeepLoadBorder

    //--------------------------------------
    //           VertexLoadKeep
    //--------------------------------------
    public void VertexLoadKeep(int iParam)
    {
      //*******************************************************************
      //               Load vertices
      //*******************************************************************
      if (iParam == 1)
      {
        // iParam 1 loads and iParam 2 saves vertices in 1-based arrays. Each record is an integer,
        // a name, then x, y, z, in that order on both sides.
        kVert = 0;
        if (File.Exists(fVertex))
        {

          FileStream fs = new FileStream(fVertex, FileMode.Open, FileAccess.Read);
          BinaryReader dr = new BinaryReader(fs);

          try
          {

            kVert = dr.ReadInt32();

            if (kVert > 0)
            {
              for (int kc = 1; kc <= kVert; kc++)
              {
                nVert[kc] = dr.ReadInt32();
                nameVert[kc] = dr.ReadString();

                xVert[kc] = dr.ReadDouble();
                yVert[kc] = dr.ReadDouble();
                zVert[kc] = dr.ReadDouble();
              }//end for kc
            }//end if kVert > 0

          }//end try

          catch (Exception e)
          {
            Console.WriteLine("The Read operation failed as expected.");
          }
          finally
          {
            dr.Close();
            fs.Close();
          }
        }//end if File.Exists(fVertex)

      }//end if(iParam==1)

      //*******************************************************************
      //               Keep vertices
      //*******************************************************************
      if (iParam == 2)
      {
        // The file is always rewritten; with kVert of 0 or less it holds only the count.
        if (File.Exists(fVertex)) File.Delete(fVertex);

        FileStream fs = new FileStream(fVertex, FileMode.CreateNew);
        BinaryWriter dr = new BinaryWriter(fs);

        dr.Write(kVert);

        if (kVert > 0)
        {
          for (int kc = 1; kc <= kVert; kc++)
          {
            dr.Write(nVert[kc]);
            dr.Write(nameVert[kc]);

            dr.Write(xVert[kc]);
            dr.Write(yVert[kc]);
            dr.Write(zVert[kc]);
          }//end for kc
        }//end if kVert > 0

        dr.Close();
        fs.Close();
      }//end if(iParam==2)

    }//end VertexLoadKeep
  }
}
